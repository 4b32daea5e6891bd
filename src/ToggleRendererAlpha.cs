/*
 * Fades a sprite in while the parent car's throttle is held and out when released, moving alpha
 * between minAlpha and maxAlpha at speed per second.
 */
using UnityEngine;

public class ToggleRendererAlpha : MonoBehaviour {
	public float maxAlpha = 1.0f;
	public float speed = 1.0f;
	public bool toggleOnlyForward;
	public float minAlpha;
	private float _alpha;
	private CarBehavior _car;
	private SpriteRenderer _spriteRenderer;
	private Color _origColor;

	// Use this for initialization
	void Awake () {
		_car = GetComponentInParent<CarBehavior>();
		_spriteRenderer = GetComponent<SpriteRenderer>();
		_origColor = _spriteRenderer.color;
	}
	
	// Update is called once per frame
	void Update () {
		float input = _car.Input;
		if(toggleOnlyForward) {
			if(_car.GetPlayer() == 1) {
				// Player 1's forward is input below -0.1; every other player's is above 0.1.
				if(input < -0.1) {
					LerpAlpha(1);
				}
				else {
					LerpAlpha(-1);
				}
			}
			else {
				if(input > 0.1) {
					LerpAlpha(1);
				}
				else {
					LerpAlpha(-1);
				}
			}
			
		}
		else {
			if(input < -0.1 || input > 0.1) {
				LerpAlpha(1);
			}
			else {
				LerpAlpha(-1);
			}
		}
	}

	void LerpAlpha(int dir) {
		if(dir == 1) {
			// At speed 2 a full fade from 0 to 1 takes 0.5 s; _alpha starts at 0 and is clamped up
			// to minAlpha on the first frame.
			_alpha += Time.deltaTime * speed;
			_alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
		}
		else {
			_alpha -= Time.deltaTime * speed;
			_alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
		}
		// RGB comes from the colour saved in Awake, so other changes to it are overwritten every
		// frame.
		_spriteRenderer.color = new Color(_origColor.r, _origColor.g, _origColor.b, _alpha);
	}
}
