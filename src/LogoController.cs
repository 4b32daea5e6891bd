/*
 * Shows and hides a logo by running scale animations from a ScaleAnimationEffect on the same
 * object. A WobbleAnimationEffect coroutine runs while the object is enabled. Setting IsActive
 * stops any running scale animation and starts the matching one; the T key toggles it.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public partial class LogoController : MonoBehaviour
{
    public bool IsActive
    {
        get
        {
            return _isActive;
        }
        set
        {
            // The animation restarts even when the value is unchanged.
            _isActive = value;
            if(value)
            {
                ShowLogo();
            }
            else
            {
                HideLogo();
            }
        }
    }

    private IEnumerator _animation;
    private IEnumerator _wobbleAnimation;
    private bool _isActive = true;
    private Vector3 _origScale;
    private void Awake()
    {
        // Captured before any animation changes the scale, and used as the target for both
        // directions.
        _origScale = GetComponent<Transform>().localScale;
    }
    
    private void OnEnable()
    {
        if(_wobbleAnimation != null)
        {
            StopCoroutine(_wobbleAnimation);
        }
        // The wobble enumerator is created once and reused, so re-enabling resumes it from where
        // it stopped rather than from its start.
        if(_wobbleAnimation == null)
        {
            _wobbleAnimation = GetComponent<WobbleAnimationEffect>().GetWobbleAnimation();
        }
        StartCoroutine(_wobbleAnimation);
    }
    
    private void OnDisable()
    {
        if(_wobbleAnimation != null)
        {
            StopCoroutine(_wobbleAnimation);
        }
    }
       
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.T))
        {
            Debug.Log("pressed t", null);
            IsActive = !IsActive;
        }
    }
    
    private void ShowLogo()
    {
        Debug.Log("animating logo in", null);
        if(_animation != null)
        {
            StopCoroutine(_animation);
        }
        _animation = GetComponent<ScaleAnimationEffect>().GetScaleInAnimation(_origScale);
        StartCoroutine(_animation);
    }
    
    private void HideLogo()
    {
        Debug.Log("animataing logo out", null);
        if(_animation != null)
        {
            StopCoroutine(_animation);
        }
        _animation = GetComponent<ScaleAnimationEffect>().GetScaleOutAnimation(_origScale, false);
        StartCoroutine(_animation);
    }
}
