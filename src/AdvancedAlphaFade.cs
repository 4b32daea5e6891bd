/*
 * Loops a SpriteRenderer's alpha forever between minAlpha and maxAlpha in a coroutine: hold
 * hidden, ramp up, hold visible, ramp down, keeping the RGB of the starting color.
 */
using System.Collections;
using UnityEngine;

public class AdvancedAlphaFade : MonoBehaviour {

	public float fadeOutTime = 1f;
	public float waitAsHidden = 1f;
	public float fadeInTime = 1f;
	public float waitAsVisible;
	public float maxAlpha = 1f;
	public float minAlpha = 0f;
	public bool startVisible;
	SpriteRenderer _spriteRenderer;
	float _alpha;
	Color _origColor;

	void Start () {
		if (GetComponent<SpriteRenderer>() == null) {
			return;
		}
		_spriteRenderer = GetComponent<SpriteRenderer>();
		// A sprite already below 0.01 alpha never starts the loop.
		if (_spriteRenderer.color.a < 0.01f) {
			return;
		}
		_origColor = _spriteRenderer.color;
		StartCoroutine(fade());
	}

	IEnumerator fade () {
		while (true) {
			if (!startVisible) {
				_alpha = minAlpha;
				updateAlpha();

				yield return new WaitForSeconds(waitAsHidden);

				while (_alpha < maxAlpha) {
					// Rises by deltaTime/fadeOutTime per frame, so going from 0 to 1 with
					// fadeOutTime 2 takes about 2 seconds and may overshoot maxAlpha slightly.
					_alpha += Time.deltaTime / fadeOutTime;
					updateAlpha();
					yield return null;
				}
			}
			startVisible = false;
			_alpha = maxAlpha;
			updateAlpha();

			yield return new WaitForSeconds(waitAsVisible);

			while (_alpha > minAlpha) {
				_alpha -= Time.deltaTime / fadeInTime;
				updateAlpha();
				yield return null;
			}
		}
	}

	void updateAlpha () {
		_spriteRenderer.color = new Color(_origColor.r, _origColor.g, _origColor.b, _alpha);
	}
}
