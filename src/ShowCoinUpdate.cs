/*
 * Shows a signed coin amount on a Text, then grows it from minSize to maxSize while fading the
 * text and its CircleOutline to transparent. Awake caches both components and their colors, so
 * both must sit on this object and Awake must run before Show or Reset. Show sets the label and
 * restarts the ShowCounter coroutine by name. Reset stops it and leaves the label at minSize,
 * fully transparent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShowCoinUpdate : MonoBehaviour
{
    private Text _text;
    private CircleOutline _circleOutline;
    private Color _color;
    private Color _outlineColor;
    public float minSize = 1f;
    public float maxSize = 2f;
    public float secondsToScaleSize = 2f;
    public float secondsToFade = 1f;
    public float startFadingAtSize = 1.5f;

	private void Awake()
    {
        _text = GetComponent<Text>();
        _circleOutline = GetComponent<CircleOutline>();
        _color = _text.color;
        _outlineColor = _circleOutline.effectColor;
    }

    public void Show(int amount = 0)
    {
        // A zero amount or a disabled component leaves the label unchanged.
        if (amount == 0 || !isActiveAndEnabled)
            return;

        if (amount > 0)
            _text.text = "+" + amount;
        else
            _text.text = string.Empty + amount;

        // Stopping first restarts the animation from minSize rather than running two copies that
        // fight over scale and alpha.
        StopCoroutine("ShowCounter");
        StartCoroutine("ShowCounter");
    }

    public void Reset()
    {
        if (_text == null || _circleOutline == null || !isActiveAndEnabled)
            return;

        StopCoroutine("ShowCounter");

        Vector3 newScale = new Vector3(minSize, minSize, minSize);
        _text.rectTransform.localScale = newScale;
        _color.a = 0f;
        _outlineColor.a = 0f;
        _text.color = _color;
        _circleOutline.effectColor = _outlineColor;
    }

    private IEnumerator ShowCounter()
    {
        float range = maxSize - minSize;
        _color = _text.color;
        _outlineColor = _circleOutline.effectColor;
        _color.a = 1f;
        _outlineColor.a = 1f;
        _text.color = _color;
        _circleOutline.effectColor = _outlineColor;
        float i = _text.transform.localScale.x;
        Vector3 scale = new Vector3(minSize, minSize, minSize);
        _text.rectTransform.localScale = scale;
        i = minSize;
        while (i < maxSize)
        {
            // Scale rises by range per secondsToScaleSize seconds; with the defaults, range is 1,
            // so scale climbs 0.5 per second.
            i += Time.deltaTime * (range / secondsToScaleSize);
            scale.x = scale.y = scale.z = i;
            _text.rectTransform.localScale = scale;

            if (i > startFadingAtSize)
            {
                _color = _text.color;
                _outlineColor = _circleOutline.effectColor;
                // With the defaults, alpha drops 1 per second, and scale needs one second to go
                // from 1.5 to 2, so alpha reaches about zero at the end.
                _color.a -= (Time.deltaTime * (range / secondsToFade));
                _outlineColor.a -= (Time.deltaTime * (range / secondsToFade));
                _text.color = _color;
                _circleOutline.effectColor = _outlineColor;
            }

            yield return null;
        }

        // The last frame's step can overshoot maxSize and leave some alpha, so the end state is
        // set exactly.
        scale.x = scale.y = scale.z = maxSize;
        _text.rectTransform.localScale = scale;
        _color.a = 0f;
        _outlineColor.a = 0f;
        _text.color = _color;
        _circleOutline.effectColor = _outlineColor;
    }
}
