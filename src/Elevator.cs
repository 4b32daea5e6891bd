/*
 * Pushes its body along forceDirection while the body's squared speed is below speed. It also
 * wraps the body between plus and minus limits.y: rising past the top teleports it just inside the
 * bottom, and falling past the bottom teleports it just inside the top.
 */
using UnityEngine;

public partial class Elevator : MonoBehaviour {

	public float ascensionForce = 10000;
	public float speed = 10;
	public Vector2 limits;
	public Vector2 forceDirection;

	private Rigidbody2D _rigidbody;
	private Transform _transform;

	void Awake () {
		_rigidbody = GetComponent<Rigidbody2D>();
		_transform = GetComponent<Transform>();
	}
	
	void Update () {
		if (_transform.position.y > limits.y) {
			// The 0.1 offset lands inside the range, so the next Update does not wrap the body
			// straight back.
			TeleportToPosition(
				new Vector3(_transform.position.x, -limits.y + 0.1f, 0f)
				);
		} else if (_transform.position.y < -limits.y) {
			TeleportToPosition(
				new Vector3(_transform.position.x, limits.y - 0.1f, 0f)
				);
		}
	}

	void TeleportToPosition(Vector3 newPosition) {
		_rigidbody.isKinematic = true;
		_transform.position = newPosition;
		_rigidbody.isKinematic = false;
	}

	void FixedUpdate () {
		if (_rigidbody.velocity.sqrMagnitude < speed) {
			_rigidbody.AddForce(forceDirection * ascensionForce);
		}
	}
}
