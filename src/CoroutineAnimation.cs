/*
 * Plays a one-shot UI tween that can drive CanvasGroup alpha, uniform scale, z rotation and an
 * offset slide from curves sampled by a shared 0–1 progress value. The run starts on Start when
 * runAtStart is set, or from RunAnimation, or when a caller starts the enumerator from
 * GetAnimation. Each frame advances a timer, maps it to progress (reversed runs 1 to 0), applies
 * each enabled channel, and waits for the end of the frame. The object can start hidden and be
 * destroyed once the run completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CoroutineAnimation : MonoBehaviour {
    /// <summary>
    /// Duration of one run in seconds; the timer drops by deltaTime / easingtime each frame.
    /// </summary>
    public float easingtime = .5f;
    public bool useAlphaCurve;
    public AnimationCurve alphaCurve;
    public bool useScaleCurve;
    public AnimationCurve scaleCurve;
    public float rotationMultiplier;
    public AnimationCurve rotationCurve;
    /// <summary>
    /// A nonzero value on either axis enables the slide, which needs a RectTransform on this
    /// object.
    /// </summary>
    public float horizontalMovement;
    public float verticalMovement;
    public AnimationCurve movementCurve;

    private Transform _transform;
    public bool runAtStart;
    public bool destroyWhenFinished;
    public bool hiddenAtBeginning;
    public bool playAttachedParticleSystems;
    void Awake()
    {
        if(hiddenAtBeginning)
            gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        if(runAtStart)
        {
            StartCoroutine(animation());
        }
    }

    /// <summary>
    /// Returns a fresh forward-playing enumerator without starting it, so the caller must run it.
    /// </summary>
    public IEnumerator GetAnimation()
    {
        return animation();
    }

    public void RunAnimation(bool reversed = false)
    {
        StartCoroutine(animation(reversed));
    }

    IEnumerator animation(bool reversed = false)
    {
        _transform = transform;
        RectTransform rect = GetComponent<RectTransform>();

        if(playAttachedParticleSystems)
            GetComponent<ParticleSystem>().Play();

        Vector3 move = Vector3.zero;
        Vector3 startpos = Vector3.zero;
        if(horizontalMovement != 0f || verticalMovement != 0f)
        {
            // The start is the current position minus the offset, so a movement curve value of 1
            // lands back on the position the element had when the run began.
            startpos = rect.localPosition - new Vector3(horizontalMovement, verticalMovement, 0);
            move = new Vector3(horizontalMovement, verticalMovement, 0);
        }

        CanvasGroup alphaGroup = null;
        float startAlpha = 1f;
        if (GetComponent<CanvasGroup>() != null)
        {
            alphaGroup = GetComponent<CanvasGroup>();
            startAlpha = alphaGroup.alpha;
        }

        float timer = 1f;
        while (timer > 0)
        {
            // With easingtime 0.5, a 0.02 s frame takes 0.04 off the timer, so 1 reaches 0 in
            // about 25 frames.
            timer -= Time.deltaTime / easingtime;

            float progress = 0;

            if (reversed)
            {
                progress = timer;
            }
            else
            {
                progress = 1f - timer;
            }

            // The last frame can push the timer below 0, so progress is clamped and ends at
            // exactly 1 forward or 0 reversed.
            if (progress < 0)
                progress = 0;
            if (progress > 1)
                progress = 1;

            if (alphaGroup != null && useAlphaCurve)
            {
                float a = alphaCurve.Evaluate(progress);
                alphaGroup.alpha = a;
            }
            if (useScaleCurve)
            {
                float s = scaleCurve.Evaluate(progress);
                _transform.localScale = new Vector3(s, s, s);
            }
            if (rotationMultiplier != 0)
            {
                // Keeps the existing x and y angles and replaces only z.
                Vector3 r = _transform.rotation.eulerAngles;
                r.z = rotationCurve.Evaluate(progress) * rotationMultiplier;
                _transform.rotation = Quaternion.Euler(r);
            }
            if(horizontalMovement != 0 || verticalMovement != 0)
            {
                Vector3 actualOffset = move * movementCurve.Evaluate(progress);
                Vector3 newPosition = startpos + actualOffset;

                rect.localPosition = newPosition;

            }

            yield return new WaitForEndOfFrame();

        }

        if (destroyWhenFinished)
        {
            Destroy(gameObject);
        }
    }
}
