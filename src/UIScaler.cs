/*
 * Each time it is enabled, stretches this RectTransform's width, height or both to match the
 * sizeDelta of a canvas. If no canvas is assigned, it uses the parent canvas.
 */
using UnityEngine;

public class UIScaler : MonoBehaviour {
    public Canvas canvas;
    public bool fillWidth;
    public bool fillHeight;

    RectTransform _rectTransform;
    float _canvasHeight;
    float _canvasWidth;

    void Awake () {
        _rectTransform = gameObject.GetComponent<RectTransform>();
	}

    void OnEnable () {
        if (canvas == null)
            canvas = GetComponentInParent<Canvas>();

        // Mathf.Abs keeps the sizes non-negative. The sizes are read only on enable, so a later
        // canvas resize takes effect at the next enable.
        _canvasHeight = Mathf.Abs(canvas.GetComponent<RectTransform>().sizeDelta.y);
        _canvasWidth = Mathf.Abs(canvas.GetComponent<RectTransform>().sizeDelta.x);


        if (fillHeight)
            FillCanvasHeight();

        if (fillWidth)
            FillCanvasWidth();
    }

    void FillCanvasWidth() {
        Vector2 v = new Vector2(_canvasWidth, _rectTransform.sizeDelta.y);
        _rectTransform.sizeDelta = v;
    }

    void FillCanvasHeight() {
        Vector2 v = new Vector2(_rectTransform.sizeDelta.x, _canvasHeight);
        _rectTransform.sizeDelta = v;
    }
}
