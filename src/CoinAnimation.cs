/*
 * Makes a UI coin bob vertically while isAnimating is set, sampling scaleEasing at Time.time times
 * shakeSpeed each frame. StartShaking runs it for shakeTime seconds, and stopping puts the coin
 * back at the local position captured in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class CoinAnimation : MonoBehaviour {
	
    private RectTransform _transform;
    private Image _image;
    private Vector3 _defaultPosition;
    private Vector3 _animationPosition;
    private Vector2 _origSize;
	
	public float shakeSpeed = 10f;
	public float jumpSize = 50f;
	public float shakeTime = 2.5f;
	public AnimationCurve scaleEasing;
	
	public bool isAnimating = true;
	
    void Awake() {
        _transform = GetComponent<RectTransform>();
        _defaultPosition = _transform.localPosition;
        _image = GetComponent<Image>();
		_origSize = _transform.rect.size;
    }
	
	public void SetShaking(bool toggle) {
		isAnimating = toggle;
		if (!isAnimating)
			_transform.localPosition = _defaultPosition;
	}
	
	public void StartShaking() {
		isAnimating = true;
		Invoke("StopShaking", shakeTime);
	}
	
	public void StopShaking() {
		isAnimating = false;
		_transform.localPosition = _defaultPosition;
	}
	
	void Update() {
		if (isAnimating) {
			float t = scaleEasing.Evaluate(Time.time * shakeSpeed);
			
			_animationPosition = _defaultPosition;
			// A curve value of 1 is the resting spot; e.g. t 0.5 with jumpSize 50 lowers the coin
			// by 25.
			_animationPosition.y += (t - 1f) * jumpSize;
			
			_transform.localPosition = _animationPosition;
		}
	}
	
	
}
