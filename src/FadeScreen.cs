/*
 * Fades a full-screen Image in or out by setting its alpha from fadeEasingCurve. Callers get the
 * IEnumerator and run it as a coroutine themselves. Fading in activates the object first, and
 * fading out deactivates it after the last step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FadeScreen : MonoBehaviour
{

    public AnimationCurve fadeEasingCurve;
    public float fadeEasingSpeed;

    private Image _background;

    public bool IsActive
    {
        get {
            return gameObject.activeInHierarchy; 
        }
        set {
            gameObject.SetActive(value);
        }
    }

    public IEnumerator GetFadeInAnimation()
	{
		
		return FadeBackgroundRoutine(1);
	}
	
	public IEnumerator GetFadeOutAnimation()
	{
        return FadeBackgroundRoutine(-1);
	}

    

    /// <summary>
    /// Fades the overlay. direction > 0 -> fade in, direction <= 0 -> fade out
    /// </summary>
    /// <returns>The overlay routine.</returns>
    /// <param name="direction">Direction.</param>
    private IEnumerator FadeBackgroundRoutine(int direction)
    {
        if (_background == null)
        {
            _background = GetComponent<Image>();
        }
        
        bool process = true;
        // Only alpha changes; the RGB values stay as they were when the fade started.
        Color origColor = _background.color;
        
        if (direction < 0)
        {
            float progress = 1f;
            
            while (process)
            {
                // Progress moves by deltaTime times fadeEasingSpeed each frame, so a speed of 2
                // finishes in about half a second. The curve maps progress to alpha and can be
                // evaluated slightly past 0 or 1 on the last step.
                progress -= Time.deltaTime * fadeEasingSpeed;
                float alpha = fadeEasingCurve.Evaluate(progress);
                _background.color = new Color(origColor.r, origColor.g, origColor.b, alpha);
                
                if (progress <= 0f)
                {
                    process = false;
                    
                }
                
                // The final alpha is set before this last wait, so the object is deactivated one
                // frame after the end value shows.
                yield return new WaitForEndOfFrame();
            }
            _background.gameObject.SetActive(false);
        }
        else
        {
            _background.gameObject.SetActive(true);
            float progress = 0f;
            
            while (process)
            {
                progress += Time.deltaTime * fadeEasingSpeed;
                float alpha = fadeEasingCurve.Evaluate(progress);
                _background.color = new Color(origColor.r, origColor.g, origColor.b, alpha);
                
                if (progress >= 1f)
                {
                    process = false;
                }
                
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
