using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hands out fade coroutines for a Graphic on the same object.
/// </summary>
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
        // Nothing sets process to false and there is no yield inside the loop, so running this
        // coroutine freezes the frame.
        while(process)
        {
            time += Time.deltaTime;
        }
        yield return null;
    }
    
    private IEnumerator FadeInAnimation()
    {
        yield return null;
    }
}
