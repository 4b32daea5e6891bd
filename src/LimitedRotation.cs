/*
 * Swings the object's z rotation back and forth within plus or minus limit degrees of its starting
 * angle, with the motion shaped by the curve.
 */
using UnityEngine;

public class LimitedRotation : MonoBehaviour
{

	public AnimationCurve curve;
	
	public float limit = 20f;
	public float speed = 25f;
	
	private float currentRot;

	private Transform _t;

	private float startRot;

	// Use this for initialization
	void Start ()
	{
		_t = transform;
		startRot = _t.rotation.eulerAngles.z;
	}
	
	// Update is called once per frame
	void Update ()
	{
		currentRot += Time.deltaTime * speed;
		
		Vector3 nowCurrentRot = _t.rotation.eulerAngles;
		// With limit 20, PingPong runs from 0 to 40 and back, and dividing by 40 gives 0 to 1. A
		// curve value of 0.5 maps to 0.5 * 40 - 20 = 0, which is the start angle.
		nowCurrentRot.z = curve.Evaluate( Mathf.PingPong(currentRot, limit * 2f) / (limit * 2f) ) * (limit * 2f) - limit;
		nowCurrentRot.z += startRot;
		
		// apply our rotation
		_t.rotation = Quaternion.Euler(nowCurrentRot);
	}
}
