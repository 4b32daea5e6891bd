/*
 * Pushes the body along its local up axis at slightly random intervals for as long as the
 * component runs.
 */
using UnityEngine;
using System.Collections;

public class randomForce : MonoBehaviour {

	private Rigidbody2D _r;

	public float force = 10000f;

	public float frequence = 1;
	
	private Transform _transform;

	// Use this for initialization
	void Start ()
	{
		_r = GetComponent<Rigidbody2D>();
		_transform = transform;

		StartCoroutine(bounce());
	}

	private IEnumerator bounce()
	{
		while (true)
		{
			// Each wait is frequence plus up to 0.25 s, so 1 to 1.25 s with the default value.
			yield return new WaitForSeconds(frequence + Random.Range(0, 0.25f));
			_r.AddForce(transform.up * _r.mass * Random.Range(force / 2, force));
		}
	}
}
