/*
 * Shows a car's particles only while the throttle input points the chosen way: forward means input
 * below -0.1 and backward above 0.1, so small input inside the ±0.1 band shows nothing. Without
 * useAlphaFade it switches start color alpha and trails instantly; with it, alpha ramps between
 * minAlpha and maxAlpha.
 */
using UnityEngine;

public class controlParticlesByGasPedal : MonoBehaviour {

	public CarBehavior car;
	
	private ParticleSystem _particleSystem;
	private ParticleSystem.EmissionModule _particles;
	public bool forward=true;
	public bool backward;
	private Color _origcolor;
	
	public bool useAlphaFade;
	public float minAlpha;
	public float maxAlpha = 1f;
	private float _alpha;
	public float appearSpeed = 1f;
	public float fadeSpeed = 1f;
	private ParticleSystem.TrailModule _trails;
	private bool _hasTrails;
	
	
	// Use this for initialization
	void Start () {
		_particleSystem = GetComponent<ParticleSystem>();
		_origcolor = _particleSystem.startColor;

        // Falls back to a CarBehavior on a parent and removes this component if none exists, since
        // Update reads its input.
        if (car == null)
        {
            car = GetComponentInParent<CarBehavior>();
            if (car == null)
            {
                Debug.LogError("PARTICLE SCRIPT CANNOT FIND CAR BEHAVIOUR! MAAAAARKO!", null);
                Destroy(this);
                return;
            }
        }
		
		// Trails are switched only when the renderer has a trail material.
		if (GetComponent<ParticleSystemRenderer> ().trailMaterial != null) {
			_trails = _particleSystem.trails;
			_hasTrails = true;
		}
		
		// For player 2 the directions are swapped, so the same settings follow the opposite input
		// sign.
		if (car.GetPlayer() == 2) {
			bool tmp = backward;
			backward = forward;
			forward = tmp;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!useAlphaFade) {
			if (forward && car.Input < -0.1f || backward && car.Input > 0.1f) {
				_particleSystem.startColor = new Color(_origcolor.r, _origcolor.g, _origcolor.b, _origcolor.a);
				if (_hasTrails)
					_trails.enabled = true;
			}
			else {
				_particleSystem.startColor = new Color(_origcolor.r, _origcolor.g, _origcolor.b, 0);
				if (_hasTrails)
					_trails.enabled = false;
			}
		}
		else {
			if (forward && car.Input < -0.1f || backward && car.Input > 0.1f) {
				LerpAlpha(1);
			}
			else {
				LerpAlpha(-1);
			}
		}
	}
	
	/// <summary>
	/// Alpha moves by a fixed rate, not a lerp: e.g. appearSpeed 1 raises it from 0 to maxAlpha 1
	/// in one second; trails are not touched in this mode.
	/// </summary>
	void LerpAlpha(int dir) {
		//if going to make visible
		if (dir == 1) {
			_alpha += Time.deltaTime * appearSpeed;
			_alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
		}
		else {
			_alpha -= Time.deltaTime * fadeSpeed;
			_alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
		}
		
		_particleSystem.startColor = new Color(_origcolor.r, _origcolor.g, _origcolor.b, _alpha);
	}
}
