using UnityEngine;

/// <summary>
/// Object that applies constant force to get to designated height.
/// Movement is based on animation curve data.
/// </summary>
/// <remarks>
/// Created for Drive Ahead! core
/// </remarks>

public class SmoothElevator : MonoBehaviour {
	
	/**
	 * Variables
	 */
	
	// Editor values
	public AnimationCurve movementCurve;	// Movement

	public float range = 130;				// Maximum distance from base
	public float cycleTime = 4;				// Time in seconds
	public float force = 10000;				// Force to apply to move to target height

	// Runtime values
	float _targetPosition;					// Point to reach at given time
	
	Rigidbody2D _rigidbody;
	Transform _transform;

	float _startTime;
	float _startPosition;
	
	
	/**
	 * Methods
	 */
	
	void Awake () {
		
		_rigidbody = GetComponent<Rigidbody2D>();
		_transform = GetComponent<Transform>();

		// The cycle is timed from Awake, not from when the object is enabled.
		_startTime = Time.time;
		_startPosition = _transform.position.y;
	}
    

	void Update ()
	{
		// Elapsed time divided by cycleTime picks the curve point, and the curve's wrap mode sets
		// what happens past 1. At 2 s with cycleTime 4, a value of 0.5 gives 65 units.
		float currentYMovement = movementCurve.Evaluate ((Time.time - _startTime) / cycleTime) * range;
		_targetPosition = _startPosition + currentYMovement;
	}
	

	void FixedUpdate ()
	{
		
		// Above 40 units/s, double force brakes on top of the target force below.
		if (_rigidbody.velocity.y > 40)
		{
			_rigidbody.AddForce (Vector2.down * force * _rigidbody.mass * 2);
		}
		if (_rigidbody.velocity.y < -40)
		{
			_rigidbody.AddForce (Vector2.up * force * _rigidbody.mass * 2);
		}
		
		// The target push never drops to zero, so the body swings around the target. Scaling by
		// mass gives every body the same acceleration.
		if (_transform.position.y > _targetPosition)
		{
			_rigidbody.AddForce (Vector2.down * force * _rigidbody.mass);
		}
		else
		{
			_rigidbody.AddForce (Vector2.up * force * _rigidbody.mass);
		}
	}
}
