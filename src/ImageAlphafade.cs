/*
 * Drives an Image's alpha in one of two modes. PingPong swings it continuously between minAlpha
 * and maxAlpha. FadeOut takes it once from its current value to 0 after a delay. Assigning FadeOut
 * resets the timers and captures the start alpha, which Update then counts down.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAlphafade : MonoBehaviour
{
    public enum Mode
    {
        PingPong,
        FadeOut
    }

    public float minAlpha;
    public float maxAlpha = 1f;
    public float fadeDuration = 1f;
    public float fadeDurationVariance;
    public float waitTime = 1f;
    public float fadeTime = 1f;
    private Image _image;
    private float _alpha;
    private Color _origColor;
    private Mode _fadeMode = Mode.PingPong;
    private float _fadeTimer = 0f;
    private float _waitTimer = 0;
    private float _startFadeTime = 0;
    private float _startAlpha = 0;
   
    public Mode FadeMode
    {
        get
        {
            return _fadeMode;
        }
        set
        {
            _fadeMode = value ;
            if (_fadeMode == Mode.FadeOut)
            {
                // Each assignment of FadeOut restarts the wait and the fade. The start alpha falls
                // back to 1 when Awake has not yet cached the Image.
                _waitTimer = waitTime;
                _fadeTimer = fadeTime;
                _startFadeTime = fadeTime;
                if(_image != null)
                {
                    _startAlpha = _image.color.a;
                }
                else
                {
                    _startAlpha = 1;
                }
            }
        }
    }

    private Renderer _renderer;

    void Awake()
    {
        // Randomized once per instance so several images drift out of step.
        fadeDuration += Random.Range(-fadeDurationVariance, fadeDurationVariance);
        _image = GetComponent<Image>();
        _origColor = _image.color;
    }
    
    void Update()
    {
        if(_fadeMode == Mode.PingPong)
        {
            // With fadeDuration 1 and Time.time 1.25, PingPong gives 0.75, putting alpha three
            // quarters of the way from minAlpha to maxAlpha.
            float lerpPercentage = Mathf.PingPong(Time.time, fadeDuration) / fadeDuration;
            _alpha = Mathf.Lerp(minAlpha, maxAlpha, lerpPercentage);
            Color color = _image.color;
            _image.color = new Color(color.r, color.g, color.b, _alpha);
        } 
        else if(_fadeMode == Mode.FadeOut)
        {
            if(_waitTimer > 0)
            {
                _waitTimer -= Time.deltaTime;
            }
            else if(_fadeTimer > 0)
            {
                _fadeTimer -= Time.deltaTime;
                if(_fadeTimer < 0)
                {
                    _fadeTimer = 0;
                }
                // The fade is linear: a start alpha of 0.8, fadeTime 1 and 0.25 s left gives 0.2.
                // Alpha then stays at 0.
                _alpha = (_fadeTimer / _startFadeTime) * _startAlpha;
                Color color = _image.color;
                _image.color = new Color(color.r, color.g, color.b, _alpha);
            }
        }
    }
}
