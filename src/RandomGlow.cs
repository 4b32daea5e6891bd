/*
 * Pulses a UI Image's alpha. A coroutine started on enable counts down a wait, fades the glow from
 * glowMinTarget up toward glowMaxTarget, fades it back down over the same time, then picks the
 * next wait. Update copies the current glow into the image color, and disabling stops the
 * coroutine. The timer is a field, so it keeps its value across a disable and the new coroutine
 * resumes counting from it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RandomGlow : MonoBehaviour {

    public float speedMultiplier = 1f;
    public bool random = true;

    private float _glow = 0f;
    private float _timer = 0.3f;

    public float minTimeToNextGlow = 0.1f;
    public float maxTimeToNextGlow = 1f;
    public float minGlowTime = 0.3f;
    public float maxGlowTime = 0.7f;

    public float glowMinTarget = 0f;
    public float glowMaxTarget = 1f;

    protected Image _image;

    private bool _dirty = true;

    void Start()
    {
        _image = GetComponent<Image>();
    }

    void OnEnable()
    {
        StartCoroutine(Tick());
    }

    void Update ()
    {
        if (_dirty)
        {
            _image.color = new Color(1, 1, 1, _glow);
        }
    }
    
    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator Tick()
    {
        while (true)
        {
            // All timing is scaled by speedMultiplier; a value of 2 halves every wait and fade.
            _timer -= Time.deltaTime * speedMultiplier;
            if (_timer <= 0)
            {
                // Pick time to glow in
                float maxTime;
                if (random)
                {
                    // With random set, each fade takes half a value drawn from [minGlowTime,
                    // maxGlowTime], so the defaults give 0.15 to 0.35 seconds each way; the other
                    // branch uses maxGlowTime in full.
                    maxTime = Random.Range(minGlowTime, maxGlowTime) / 2f; // Divided by half so it doesn't take so long...
                }
                else
                {
                    maxTime = maxGlowTime;
                }

                _timer = maxTime;
                while (_timer > 0)
                {
                    _timer -= Time.deltaTime * speedMultiplier;
                    // Progress 1 - timer/maxTime rises from 0 to 1; with targets 0 and 1 and a
                    // quarter of the time left, the glow is 0.75. On the last step the timer goes
                    // negative, and Min caps the result at 1.
                    _glow = Mathf.Min(glowMinTarget + (1 - _timer / maxTime) * (glowMaxTarget - glowMinTarget), 1f);
                    _dirty = true;
                    yield return null;                    
                }

                // Halfway there - glow back out
                _timer = maxTime;
                while (_timer > 0)
                {
                    _timer -= Time.deltaTime * speedMultiplier;
                    // This uses the same ratio reversed, and Max keeps the final, negative-timer
                    // step from dropping below glowMinTarget.
                    _glow = Mathf.Max(glowMinTarget + (_timer / maxTime)*(glowMaxTarget - glowMinTarget), glowMinTarget);
                    _dirty = true;
                    yield return null;                                        
                }

                // Reset random timer
                if (random)
                {
                    // The wait before the next pulse is drawn from [minTimeToNextGlow,
                    // maxTimeToNextGlow], or is always the maximum when random is off.
                    _timer = Random.Range(minTimeToNextGlow, maxTimeToNextGlow);
                }
                else
                {
                    _timer = maxTimeToNextGlow;
                }
            }

            yield return null;
        }
    }
}
