/*
 * Shows a renderer only while the parent car's throttle is past a 0.1 dead zone, limited to
 * forward when toggleOnlyForward is set: negative input for player 1, positive for others.
 */
using UnityEngine;

public class ToggleRendererEffect : MonoBehaviour {
	public bool toggleOnlyForward;
	private CarBehavior _car;
	private Renderer _renderer;

	// Use this for initialization
	void Start () {
		_car = GetComponentInParent<CarBehavior>();
		_renderer = GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
		float input = _car.Input;
		if(toggleOnlyForward) {
			if(_car.GetPlayer() == 1) {
				if(input < -0.1) {
					// enabled is written only when its state must change.
					if(!_renderer.enabled) {
						_renderer.enabled = true;
					}
				}
				else {
					if(_renderer.enabled) {
						_renderer.enabled = false;
					}
				}
			}
			else {
				if(input > 0.1) {
					if(!_renderer.enabled) {
						_renderer.enabled = true;
					}
				}
				else {
					if(_renderer.enabled) {
						_renderer.enabled = false;
					}
				}
			}
		}
		else {
			if(input < -0.1f || input > 0.1f) {
				if(!_renderer.enabled) {
					_renderer.enabled = true;
				}
			}
			else {
				if(_renderer.enabled) {
					_renderer.enabled = false;
				}
			}
		}
	}
}
