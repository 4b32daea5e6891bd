/*
 * Spins a 2D rigidbody at a set angular velocity, optionally with random sign, random speed and
 * random start delay, and reapplies that velocity every physics step once the delay has passed.
 */
using UnityEngine;

public class Torquetor : MonoBehaviour {
	public float angularVelocity = 100.0f;
	public float minAngularVelocity;
	public float maxAngularVelocity = 0.0f;
	private Rigidbody2D _rigidbody2D;
	public bool randomDirection = true;
	public float startDelay;
	public float minStartDelay;
	public float maxStartDelay;
	private float _startTime;

	void Awake () {
		_rigidbody2D = GetComponent<Rigidbody2D>();
		if(randomDirection) {
			if(Random.Range(0.0f, 1.0f) > 0.5f) {
				angularVelocity *= -1;
			}
		}
	}

	void Start() {
		if(minStartDelay > 0.0f || maxStartDelay > 0.0f) {
			startDelay = Random.Range(minStartDelay, maxStartDelay);
		}
		if(minAngularVelocity > 0.0f || maxAngularVelocity > 0.0f) {
			// A random speed range replaces the value outright, including any sign flip made in
			// Awake.
			angularVelocity = Random.Range(minAngularVelocity, maxAngularVelocity);
		}
		_startTime = Time.time;
		// With no delay the spin starts at once instead of waiting for FixedUpdate.
		if(startDelay == 0.0f) {
			_rigidbody2D.angularVelocity = angularVelocity;
		}
	}

	void FixedUpdate() {
		if(Time.time > _startTime + startDelay) {
			_rigidbody2D.angularVelocity = angularVelocity;
		}
	}
}
