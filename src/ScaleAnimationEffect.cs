/*
 * Supplies coroutines that scale this object in or out by sampling easing curves over time, either
 * uniformly or as multiples of a given original scale. Callers get the enumerator from a public
 * getter and run it themselves. Scaling in first activates the object; scaling out can deactivate
 * it when it ends. Every scale is multiplied by a factor that Start sets to 0.8 when GameManager
 * reports an extra-wide screen, so a routine that runs before Start uses a factor of 1.
 */
using System.Collections;
using UnityEngine;

public class ScaleAnimationEffect : MonoBehaviour
{
    public AnimationCurve scaleInEasing;
    public AnimationCurve scaleOutEasing;
    public float scaleInSpeed = 1f;
    public float scaleOutSpeed = 1f;

    private float iPhoneXScale = 1f;

    private bool _forceDeviceModel;
    
    private void Start()
    {
	    if (SingletonBase<GameManager>.Instance.IsExtraWideScreen())
	    {
		    iPhoneXScale = 0.8f;
	    }
    }
	
    public IEnumerator GetScaleInAnimation()
    {
        return ScaleInAnimationRoutine();
    }
    
    public IEnumerator GetScaleInAnimation(Vector3 origScale)
	{
		return ScaleInAnimationRoutine(origScale);
	}
    
    public IEnumerator GetScaleOutAnimation(bool deactivateOnceDone = false)
	{
		return ScaleOutAnimationRoutine(deactivateOnceDone);
	}
    
    public IEnumerator GetScaleOutAnimation(Vector3 origScale, bool deactivateOnceDone = false)
	{
		return ScaleOutAnimationRoutine(origScale, deactivateOnceDone);
	}

    private IEnumerator ScaleInAnimationRoutine()
    {
        gameObject.SetActive(true); 
        Transform myTransform = transform;
        
        float progress = 0;
        while (progress <= 1)
        {
            // Progress grows by scaleInSpeed per second, so a speed of 2 takes about half a
            // second. The loop continues while progress is at most 1, so the last curve sample
            // lands slightly past 1.
            progress += Time.deltaTime * scaleInSpeed;
            float scale = scaleInEasing.Evaluate(progress) * iPhoneXScale;
            myTransform.localScale = new Vector3(scale, scale, scale);
            // Each step waits until the end of the frame before computing the next scale.
            yield return new WaitForEndOfFrame();             
        }
    }
	
	private IEnumerator ScaleInAnimationRoutine(Vector3 origScale)
	{
		gameObject.SetActive(true); 
		Transform myTransform = transform;

		float progress = 0;
		while (progress <= 1)
		{
			progress += Time.deltaTime * scaleInSpeed;
			float scale = scaleInEasing.Evaluate(progress) * iPhoneXScale;
			// Each axis of origScale is multiplied by the same eased factor; for example, (2, 1,
			// 1) at a factor of 0.5 gives (1, 0.5, 0.5).
			myTransform.localScale = new Vector3(origScale.x * scale, origScale.y * scale, origScale.z * scale);
			yield return new WaitForEndOfFrame(); 			
		}
	}

    private IEnumerator ScaleOutAnimationRoutine(bool deactivateOnceDone)
    {
	    Transform myTransform = transform;

        float progress = 1;
	    while (progress >= 0)
	    {
            // Progress counts down from 1, and the loop ends once it drops below 0, so the curve
            // is read from its end back to its start.
            progress -= Time.deltaTime * scaleOutSpeed;
            float scale = scaleOutEasing.Evaluate(progress) * iPhoneXScale;
            myTransform.localScale = new Vector3(scale, scale, scale);
            yield return new WaitForEndOfFrame(); 			
        }

		if (deactivateOnceDone)
		{
		    // The object is deactivated only after the final scale has been applied.
		    gameObject.SetActive(false);
		}
    }

	private IEnumerator ScaleOutAnimationRoutine(Vector3 origScale, bool deactivateOnceDone)
	{
		Transform myTransform = transform;

		float progress = 1;
		while (progress >= 0)
		{
			progress -= Time.deltaTime * scaleOutSpeed;
			float scale = scaleOutEasing.Evaluate(progress) * iPhoneXScale;
			myTransform.localScale = new Vector3(origScale.x * scale, origScale.y * scale, origScale.z * scale);
			yield return new WaitForEndOfFrame(); 
		}

		if (deactivateOnceDone)
		{
			gameObject.SetActive(false);
		}
	}
}
