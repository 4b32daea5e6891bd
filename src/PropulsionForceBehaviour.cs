/*
 * Pushes a rigidbody along its facing axis while the car's input points forward for its player,
 * with an optional push the other way. Player 1 counts as forward below -0.1 and player 2 above
 * 0.1, and player 2's force direction is mirrored. All forces are scaled by the x scale captured
 * at Start.
 */
using UnityEngine;

public class PropulsionForceBehaviour : MonoBehaviour {

	private CarBehavior _car;
	private Rigidbody2D _rigidBody2D;
	private Transform _transform;
	public float propulsionForce = 100.0f;
	public bool UsePropulsionToBothDirections;
	public bool UseGradualPropulsion;
	public AnimationCurve GradualPropulsionCurve;
	private float propulsionStart;
	private float _scale = 1.0f;
	private bool propulsionOn;
	public float TimeReachFullPropulsion = 1.0f;

	private void Awake() {
		_car = GetComponentInParent<CarBehavior>();
		_rigidBody2D = GetComponent<Rigidbody2D>();
		_transform = GetComponent<Transform>();
	}

	private void Start() {
		_scale = _transform.localScale.x;
	}

	private void FixedUpdate() {
		float t = _car.Input;
		if((_car.GetPlayer() == 1 && t < -0.1f) || (_car.GetPlayer() == 2 && t > 0.1f)){
			//propulsion force in right direction:
			Vector3 _forceDir = _transform.right;
			if(_car.GetPlayer() == 2){
				_forceDir = -_transform.right;
			}

			if (UseGradualPropulsion)
			{
				if (!propulsionOn)
				{
					propulsionOn = true;
					propulsionStart = Time.time;
				}							
				// Gradual mode ramps with the time since the input began. For example, with
				// TimeReachFullPropulsion 1 and 0.5 seconds held, the curve is evaluated at 0.5.
				// Releasing the input resets the start time.
				float remapValue = Mathf.Clamp01((Time.time - propulsionStart)/TimeReachFullPropulsion);
				_rigidBody2D.AddForce(_scale * _forceDir * propulsionForce * GradualPropulsionCurve.Evaluate(remapValue),ForceMode2D.Force);
			}
			else _rigidBody2D.AddForce(_scale * _forceDir * propulsionForce,ForceMode2D.Force);
		}
		else
			propulsionOn = false;


		if(UsePropulsionToBothDirections == true){
			Vector3 _forceDir = -_transform.right;
			if(_car.GetPlayer() == 2){
				_forceDir = _transform.right;
			}
			// The 0.1 dead zone applies on both sides, so input between -0.1 and 0.1 pushes
			// neither way.
			if((_car.GetPlayer() == 1 && t > 0.1f) || (_car.GetPlayer() == 2 && t < -0.1f)){
				_rigidBody2D.AddForce(_scale * _forceDir * propulsionForce,ForceMode2D.Force);
			}
		}		
	}
}
