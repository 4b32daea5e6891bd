/*
 * Picks the shown sprite by evaluating frameCurve at the speed-scaled elapsed time and rounding
 * the result to a frame index.
 */
using UnityEngine;

public class CurveFrameAnimation : MonoBehaviour
{
    public float speed = 1f;
    public AnimationCurve frameCurve;
    public Sprite[] _frames;
    private SpriteRenderer _spriteRenderer;
    private int _activeFrame = 0;
    private float _timer = 0;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        _timer += Time.deltaTime * speed;
        // Mathf.Round sends halves to the even integer, so 2.5 gives frame 2. Results outside the
        // array are clamped to its ends.
        int currentFrame = (int)Mathf.Round(frameCurve.Evaluate(_timer));
        if(_activeFrame != currentFrame)
        {
            currentFrame = Mathf.Clamp(currentFrame, 0, _frames.Length - 1);
            _activeFrame = currentFrame;
            _spriteRenderer.sprite = _frames[currentFrame];
        }
    }
}
