/*
 * Loops a sprite animation on the object's UI Image while the object is enabled. Each TimedFrame's
 * sprite is held for its time in seconds, and playback wraps to the first frame after the last.
 */
using UnityEngine;
using System.Collections;

public class CollectionAnimatedSlot : MonoBehaviour
{
    public TimedFrame[] animationFrames;
    private IEnumerator _animationRoutine;

    private void OnEnable()
    {
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
        }
        _animationRoutine = AnimationRoutine();
        StartCoroutine(_animationRoutine);
    }

    private void OnDisable()
    {
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
            _animationRoutine = null;
        }
    }

    private IEnumerator AnimationRoutine()
    {
        UnityEngine.UI.Image imageComponent = GetComponent<UnityEngine.UI.Image>();
        int currentFrame = 0;

        while (true)
        {
            imageComponent.sprite = animationFrames[currentFrame].frame;
            // WaitForSeconds uses scaled time, so the animation pauses while Time.timeScale is
            // zero.
            yield return new WaitForSeconds(animationFrames[currentFrame].time);
            currentFrame++;
            if (currentFrame >= animationFrames.Length)
            {
                currentFrame = 0;
            }
        }
    }
}
