/*
 * Animates a thumbnail Image: a coroutine scales the thumb along one curve while fading a
 * background Image along another. The background is the second Image in this object's hierarchy
 * and is looked up the first time the animation runs. Callers get the routine from
 * GetThumbAnimation and must start it themselves.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ThumbBehaviour : MonoBehaviour {
    public AnimationCurve scaleCurve;
    public AnimationCurve fadeCurve;
    public float animationSpeed;
    private Image fadeBackground;

    public Sprite ThumbImage
    {
        get { return GetComponent<Image>().sprite; }
        set
        {
            var imgComponent = GetComponent<Image>();
            imgComponent.sprite = value;
            // SetNativeSize resizes the rect to the new sprite's pixel size.
            imgComponent.SetNativeSize();
        }
    }

    private void InitThumb()
    {
        fadeBackground = GetComponentsInChildren<Image>()[1];
    }

    public IEnumerator GetThumbAnimation()
    {
        return ThumbAnimatorRoutine();
    }

    public void SetThumbImageSize(Vector2 size)
    {
        var rt = GetComponent<RectTransform>();
        var sprite = GetComponent<Image>().sprite;
        // The size is a multiplier on the sprite's pixel size. For example, scale 2 on a 100 by 50
        // sprite gives 200 by 100.
        rt.sizeDelta = new Vector2(size.x * sprite.rect.width, size.y * sprite.rect.height);
    }

    private IEnumerator ThumbAnimatorRoutine()
    {
        if (fadeBackground == null)
        {
            InitThumb();
        }
        var thumbTransform = transform;
        var fadeColor = fadeBackground.color;
        float unscale = 0;
        while (unscale <= 1)
        {
            // unscale grows by deltaTime times animationSpeed each frame, so at speed 2 the loop
            // runs for about half a second. The alpha is forced to 0 once the loop ends.
            unscale += Time.deltaTime * animationSpeed;
            var thumbScale = scaleCurve.Evaluate(unscale);
            var alpha = fadeCurve.Evaluate(unscale);
            thumbTransform.localScale = new Vector3(thumbScale, thumbScale, thumbScale);
            var backgroundAlpha = fadeBackground.color;
            fadeBackground.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, alpha);
            yield return new WaitForEndOfFrame();
        }
        fadeBackground.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, 0);
    }
}
