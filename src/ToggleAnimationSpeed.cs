/*
 * Shortens a parent car's frame animation interval while throttle is held and lengthens it when
 * released, moving it between minTime and maxTime at speed per second.
 */
using UnityEngine;

public class ToggleAnimationSpeed : MonoBehaviour {
	public float maxTime = 1.0f;
	public float speed = 1.0f;
	public bool toggleOnlyForward;
	public float minTime;
	private float _alpha;
	private CarBehavior _car;
	private SpriteRenderer _spriteRenderer;
	private Color _origColor;
	private SimpleFrameAnimation _animator;

	// Use this for initialization
	void Awake () {
		_car = GetComponentInParent<CarBehavior>();
		_animator = GetComponent<SimpleFrameAnimation>();
	}
	
	// Update is called once per frame
	void Update () {
		float input = _car.Input;
		// With toggleOnlyForward, player 1 counts only input below -0.1 and other players only
		// input above 0.1; otherwise either direction past 0.1 counts.
		if(toggleOnlyForward) {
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
			// Held input lowers the interval: at speed 1, going from 1 to 0.2 takes 0.8 s.
			_alpha -= Time.deltaTime * speed;
			_alpha = Mathf.Clamp(_alpha, minTime, maxTime);
		}
		else {
			_alpha += Time.deltaTime * speed;
			_alpha = Mathf.Clamp(_alpha, minTime, maxTime);
		}
		_animator.timeBetweenFrames = _alpha;
	}
}
