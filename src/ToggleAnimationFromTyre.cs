/*
 * Sets a sibling frame animation's interval from a tyre's spin: faster spin, shorter interval.
 */
using UnityEngine;

public class ToggleAnimationFromTyre : MonoBehaviour {
	public Transform tyre;
	private Rigidbody2D _tyre;
	private SimpleFrameAnimation _animator;
	public float speed = 1.0f;
	public float minTime;
	private float _alpha;

	void Awake () {
		_animator = GetComponent<SimpleFrameAnimation>();
		_tyre = tyre.GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () {
		float alpha = _tyre.angularVelocity / 100;
		alpha *= speed;
		if(alpha < 0) {
			alpha = -alpha;
		}
		// At 500 degrees per second and speed 1 the interval is 1/5 = 0.2; a stopped tyre gives
		// infinity, which clamps to 1 and becomes 999.
		_alpha = 1.0f / alpha;
		_alpha = Mathf.Clamp(_alpha, minTime, 1.0f);
		if(_alpha > 0.9f) {
			_alpha = 999;
		}
		_animator.timeBetweenFrames = _alpha;
	}
}
