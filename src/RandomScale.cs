/*
 * Pulses this object's x and y scale. A coroutine started on enable counts down a wait, scales
 * from scaleMinTarget up toward scaleMaxTarget along an AnimationCurve, scales back down over the
 * same time, then picks the next wait. Update writes the current value to localScale with z held
 * at 1, and disabling stops the coroutine. The scale starts at zero, so the object stays shrunk to
 * nothing until the first pulse begins.
 */
using System.Collections;
using UnityEngine;

using Random = UnityEngine.Random;

public class RandomScale : MonoBehaviour {

    public float speedMultiplier = 1f;
    public bool random = true;
    public AnimationCurve curve;

    private float _scale = 0f;
    private float _timer = 0.3f;

    public float minTimeToNextScale = 0.1f;
    public float maxTimeToNextScale = 1f;
    public float minScaleTime = 0.3f;
    public float maxScaleTime = 0.7f;

    public float scaleMinTarget = 0f;
    public float scaleMaxTarget = 1f;

    private bool _dirty = true;

    void Start()
    {
    }

    void OnEnable()
    {
        StartCoroutine(Tick());
    }

    void Update ()
    {
        if (_dirty)
        {
            transform.localScale = new Vector3(_scale, _scale, 1f);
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
            _timer -= Time.deltaTime * speedMultiplier;
            if (_timer <= 0)
            {
                // Pick time to scale in
                float maxTime;
                if (random)
                {
                    // With random set, each half of the pulse lasts half a value drawn from
                    // [minScaleTime, maxScaleTime]; otherwise it lasts maxScaleTime in full.
                    maxTime = Random.Range(minScaleTime, maxScaleTime) / 2f; // Divided by half so it doesn't take so long...
                }
                else
                {
                    maxTime = maxScaleTime;
                }

                _timer = maxTime;
                while (_timer > 0)
                {
                    _timer -= Time.deltaTime * speedMultiplier;
                    // The curve is sampled at progress 0 to 1; with targets 0 and 2 and a curve
                    // value of 0.5, the scale is 1. Min keeps the result at or below
                    // scaleMaxTarget.
                    _scale = Mathf.Min(scaleMinTarget + curve.Evaluate(1 - (_timer / maxTime)) * (scaleMaxTarget - scaleMinTarget), scaleMaxTarget);
                    _dirty = true;
                    yield return null;                    
                }

                // Halfway there - scale back out
                _timer = maxTime;
                while (_timer > 0)
                {
                    _timer -= Time.deltaTime * speedMultiplier;
                    // Sampling at timer/maxTime reads the curve backwards from 1 to 0, and Max
                    // keeps the result at or above scaleMinTarget.
                    _scale = Mathf.Max(scaleMinTarget + curve.Evaluate(_timer / maxTime)*(scaleMaxTarget - scaleMinTarget), scaleMinTarget);
                    _dirty = true;
                    yield return null;                                        
                }

                // Reset random timer
                if (random)
                {
                    // The wait before the next pulse is drawn from [minTimeToNextScale,
                    // maxTimeToNextScale] when random is on, and is otherwise always the maximum.
                    _timer = Random.Range(minTimeToNextScale, maxTimeToNextScale);
                }
                else
                {
                    _timer = maxTimeToNextScale;
                }
            }

            yield return null;
        }
    }
}
