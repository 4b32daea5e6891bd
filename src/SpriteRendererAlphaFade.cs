/*
 * Drives a sprite's alpha in one of two modes. PingPong, the default, swings alpha between
 * minAlpha and 1 from global time; assigning FadeMode = FadeOut arms a one-shot fade that waits
 * waitTime, then drops alpha linearly to zero over fadeTime.
 */
using UnityEngine;

public class SpriteRendererAlphaFade : MonoBehaviour {
	public float minAlpha;
	public float fadeDuration = 1.0f;
	public float fadeDurationVariance;
	public float waitTime = 1.0f;
	public float fadeTime = 1.0f;
	private SpriteRenderer _spriteRenderer;
	private float _alpha;
	private Color _origColor;
	private Mode _fadeMode;
	private float _fadeTimer;
	private float _waitTimer;
	private float _startFadeTime;
	private float _startAlpha;
	private Renderer _renderer;

	public enum Mode {
		PingPong,
		FadeOut
	}

	public Mode FadeMode {
		get {
			return _fadeMode;
		}
		set {
			_fadeMode = value;
			// Only FadeOut resets state: timers restart and the current alpha becomes the fade's
			// start, or 1 if Awake has not yet found the renderer.
			if(FadeMode == Mode.FadeOut) {
				_waitTimer = waitTime;
				_fadeTimer = fadeTime;
				_startFadeTime = fadeTime;
				if(_spriteRenderer != null) {
					_startAlpha = _spriteRenderer.color.a;
				}
				else {
					_startAlpha = 1.0f;
				}
			}
		}
	}

	void Awake () {
		// Each instance gets its own duration within plus or minus the variance, so copies drift
		// out of step.
		fadeDuration += Random.Range(-fadeDurationVariance, fadeDurationVariance);
		_spriteRenderer = GetComponent<SpriteRenderer>();
		_origColor = _spriteRenderer.color;
	}
	
	// Update is called once per frame
	void Update () {
		if(_fadeMode == Mode.PingPong) {
			float t = Mathf.PingPong(Time.time, fadeDuration) / fadeDuration;
			_alpha = Mathf.Lerp(minAlpha, 1.0f, t);
			Color currentColor = _spriteRenderer.color;
			_spriteRenderer.color = new Color(currentColor.r, currentColor.g, currentColor.b, _alpha);
		}
		else if(_fadeMode == Mode.FadeOut) {
			if(_waitTimer > 0.0f) {
				_waitTimer -= Time.deltaTime;
			}
			else if(_fadeTimer > 0.0f) {
				_fadeTimer -= Time.deltaTime;
				if(_fadeTimer < 0.0f) {
					_fadeTimer = 0.0f;
				}
				// With fadeTime 1 and start alpha 0.8, after 0.25 s of fading the timer is 0.75
				// and alpha 0.6.
				_alpha = _fadeTimer / _startFadeTime * _startAlpha;
				Color currentColor = _spriteRenderer.color;
				_spriteRenderer.color = new Color(currentColor.r, currentColor.g, currentColor.b, _alpha);
			}
		}
	}
}
