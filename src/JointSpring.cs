using UnityEngine;


// You know what? This works and I don't know why it works better than the physics spring thing, so fuck it.
public class JointSpring : MonoBehaviour {

	private HingeJoint2D _joint;
	private Rigidbody2D _body;
	private CarBehavior _car;
	
	private void Start() {
		_joint = GetComponent<HingeJoint2D>();
		_body = GetComponent<Rigidbody2D>();
		_car = GetComponentInParent<CarBehavior>();
	}

	/// <summary>
	/// Applies a quadratic restoring torque only while the hinge angle lies outside its limits.
	/// </summary>
	private void FixedUpdate () {
		float distance = 0f;
		
		// Need to do this as min/max limits do not correspond to angle when facing right due to body rotation
		float min = Mathf.Min(_joint.limits.max, _joint.limits.min);
		float max = Mathf.Max (_joint.limits.max, _joint.limits.min);

		// get angle from hinge
		if(_joint.jointAngle > max) {
			distance = _joint.jointAngle -  max;
		} else if(_joint.jointAngle < min) {
			distance = _joint.jointAngle - min;
		}
		
		// Calculate spring torque only when over or below the joints limits
		if(distance != 0) {//"constant" * x^2 =  torque
			// Player 2's car is mirrored, so the torque direction flips.
			if(_car.GetPlayer() == 2) {
				distance = -distance;
			}
			// Signed square: an overshoot of 5 degrees gives 5*5*2500 = 62500, clamped to at most
			// 400000.
			float torque = Mathf.Sign(distance) *distance*distance*2500;
			torque = Mathf.Sign(torque) *Mathf.Min (Mathf.Abs(torque), 400000);
			_body.AddTorque(torque);
			if(torque > 1000) {
				Debug.Log("Distance: " + distance + " Force: " + torque);
			}
		}
	}
}
