/*
 * Grows a UI element with collected coins: each IncreaseSize call adds sizeIncreasePerCoin and
 * Update shrinks it back, keeping the factor between minSize and maxSize times the original size.
 */
using UnityEngine;

public partial class CoinSize : MonoBehaviour {
	
	private RectTransform _transform;
	private Vector2 _origSize;
	
	public float minSize = 1f;
	public float maxSize = 2f;
	public float sizeIncreasePerCoin = .1f;
	public float sizeDecreasePerSecond = 1f;
	
	private float _size = 1f;
	
	void Start () {
		_transform = GetComponent<RectTransform>();
		_size = minSize;
		_origSize = _transform.rect.size;
	}
	
	void Update () {
		// Unscaled time keeps it shrinking at any time scale; with defaults, five coins reach 1.5
		// and settle back to 1 after half a second.
		_size -= sizeDecreasePerSecond * Time.unscaledDeltaTime;
		_size = Mathf.Clamp(_size, minSize, maxSize);
		_transform.sizeDelta = _origSize * _size;
	}
	
	public void IncreaseSize() {
		_size += sizeIncreasePerCoin;
	}
	
}
