/*
 * Fades a trail renderer's material alpha in while the parent car's throttle is held and out when
 * released, clamped between minAlpha and maxAlpha.
 */
using UnityEngine;

public class ToggleTrailRendererAlpha : MonoBehaviour {
	public float maxAlpha = 1.0f;
	public float speed = 1.0f;
	public bool toggleOnlyForward;
	public float minAlpha;
	private float _alpha;
	private CarBehavior _car;
	private TrailRenderer _trailRenderer;
	private Color _origColor;

	// Use this for initialization
	void Awake () {
		_car = GetComponentInParent<CarBehavior>();
		_trailRenderer = GetComponent<TrailRenderer>();
		_origColor = _trailRenderer.material.color;
	}
	
	// Update is called once per frame
	void Update () {
		float input = _car.Input;
		if(toggleOnlyForward) {
			// Player 1's forward is input below -0.1; every other player's is above 0.1.
			if(_car.GetPlayer() == 1) {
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
			_alpha += Time.deltaTime * speed;
			_alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
		}
		else {
			_alpha -= Time.deltaTime * speed;
			_alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
		}
		// RGB always comes from the material colour read in Awake; only alpha changes.
		_trailRenderer.material.color = new Color(_origColor.r, _origColor.g, _origColor.b, _alpha);
	}
}
