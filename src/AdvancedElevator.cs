/*
 * Drives a Rigidbody2D toward the target velocity in speed by pushing with a fixed force each
 * physics step, while Update keeps it inside limits. In oneDirection mode it teleports to the
 * opposite edge once past a limit; in twoDirections mode it reverses the matching speed component,
 * and after failSafeTime seconds without any reversal it reverses both.
 */
using UnityEngine;
using System;

public partial class AdvancedElevator : MonoBehaviour {

	[Serializable]
	public class Limits {
		public float bottom;
		public float top;
		public float left;
		public float right;
	}

	public enum ElevatorMovementType
	{
		oneDirection,
		twoDirections
	};
	public float ascensionForce = 10000f;
	Rigidbody2D _rigidbody;
	Transform _transform;
	public ElevatorMovementType movement;
	public Limits limits;
	public Vector2 speed;
	public float failSafeTime = 5f;
	float _lastFlip;

	public AdvancedElevator () {
		speed = new Vector2(0, 20);
	}
	
	void Awake () {
		_rigidbody = GetComponent<Rigidbody2D>();
		_transform = GetComponent<Transform>();
		_lastFlip = Time.time;
	}
	
	void Update () {
		if (movement == ElevatorMovementType.oneDirection) {
			// An axis whose two limits are both zero is left unwrapped.
			if (limits.top != 0 || limits.bottom != 0) {
				if (_transform.position.y > limits.top) {
					TeleportToPosition(new Vector3(_transform.position.x, limits.bottom + 0.1f, 0));
				} else if (_transform.position.y < limits.bottom) {
					TeleportToPosition(new Vector3(_transform.position.x, limits.top - 0.1f, 0));
				}
			}
			if (limits.right != 0 || limits.left != 0) {
				if (_transform.position.x > limits.right) {
					TeleportToPosition(new Vector3(limits.left + 0.1f, _transform.position.y, 0));
				} else if (_transform.position.x < limits.left) {
					TeleportToPosition(new Vector3(limits.right - 0.1f, _transform.position.y, 0));
				}
			}
		}

		if (movement == ElevatorMovementType.twoDirections) {
			// The sign check stops the speed from flipping back every frame while the body is
			// still past the limit.
			if (_transform.position.y > limits.top && speed.y > 0) {
				speed.y = -speed.y;
				_lastFlip = Time.time;
			}
			if (_transform.position.y < limits.bottom && speed.y < 0) {
				speed.y = -speed.y;
				_lastFlip = Time.time;
			}
			if (_transform.position.x > limits.right && speed.x > 0) {
				speed.x = -speed.x;
				_lastFlip = Time.time;
			}
			if (_transform.position.x < limits.left && speed.x < 0) {
				speed.x = -speed.x;
				_lastFlip = Time.time;
			}
			// With failSafeTime 5, an elevator that goes more than 5 seconds without a reversal
			// reverses both axes.
			if (Time.time > _lastFlip + failSafeTime) {
				speed.x = -speed.x;
				speed.y = -speed.y;
				_lastFlip = Time.time;
			}
		}
	}

	void TeleportToPosition (Vector3 newPostion) {
		_rigidbody.isKinematic = true;
		_transform.position = newPostion;
		_rigidbody.isKinematic = false;
	}
	
	void FixedUpdate () {
		// Full ascensionForce is applied every step in one direction or the other, so velocity
		// oscillates around speed rather than settling on it.
		if (_rigidbody.velocity.y > speed.y) {
			_rigidbody.AddForce(Vector2.down * ascensionForce);
		} else {
			_rigidbody.AddForce(Vector2.up * ascensionForce);
		} if (_rigidbody.velocity.x > speed.x) {
			_rigidbody.AddForce(Vector2.left * ascensionForce);
		} else {
			_rigidbody.AddForce(Vector2.right * ascensionForce);
		}
	}
}
