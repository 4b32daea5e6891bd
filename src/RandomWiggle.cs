/*
 * Twists the body with a torque of fixed size in a random direction, at random intervals.
 */
using UnityEngine;
using System.Collections;

public class RandomWiggle : MonoBehaviour
{
	private Rigidbody2D _rb;

	public float _wiggleForce = 70000f;

	public float frequence = 2;

	void Start ()
	{
		_rb = GetComponent<Rigidbody2D>();
		_wiggleForce *= _rb.mass;

		StartCoroutine(Wiggle());
	}

	IEnumerator Wiggle()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(0.5f, 0.5f + frequence));

			// The integer Random.Range(0, 2) returns 0 or 1, so each direction is chosen half the
			// time.
			float force = Random.Range(0, 2) == 0 ? -_wiggleForce : _wiggleForce;
			_rb.AddTorque(force);
		}
	}
}
