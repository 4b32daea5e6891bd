/*
 * Hands out fade coroutines for a caller to run with StartCoroutine; each call returns a new,
 * independent iterator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeAnimation : MonoBehaviour
{
    [SerializeField]
    private float _fadeInDuration;
    
    [SerializeField]
    private AnimationCurve _fadeInEasing;
    
    [SerializeField]
    private AnimationCurve _fadeOutEasing;

    public IEnumerator GetFadeOutAnimation()
    {
        return FadeOutAnimation();
    }
    
    public IEnumerator GetFadeInAnimation()
    {
        return FadeInAnimation();
    }
    
    private IEnumerator FadeOutAnimation()
    {
        Graphic graphic = GetComponent<Graphic>();
        Color origColor = graphic.color;
        float time = 0;
        bool process = true;
        // The loop runs one step per frame until the end of the fade-out easing curve is reached.
        float endTime = _fadeOutEasing.length > 0 ? _fadeOutEasing[_fadeOutEasing.length - 1].time : 0f;
        while(process)
        {
            time += Time.deltaTime;
            // The loop ends on the first frame where elapsed time reaches the curve's last key
            // time; with an empty curve it runs a single frame.
            process = time < endTime;
            yield return null;
        }
        yield return null;
    }
    
    private IEnumerator FadeInAnimation()
    {
        // Yields once and finishes on the next frame.
        yield return null;
    }
}
