/*
 * Locks the stabilator body upright with frozen rotation whenever the car lands, and frees it when
 * the car leaves the ground. _grounded remembers the last state, so each change is handled once.
 */
using UnityEngine;
using Utils;

public class TurnOffStabilator : MonoBehaviour 
{
	public CarBehavior 		_carBehaviour;
	public Rigidbody2D			_stabilator;
	private bool 				_grounded;

	// Use this for initialization
	void Start () 
	{
		// Because the flag is seeded from the current state, a car that starts grounded is not
		// locked until it has left the ground and landed again.
		_grounded = _carBehaviour.IsOnGround();
		print(_grounded);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!_grounded && _carBehaviour.IsOnGround ()) 
		{
			_stabilator.transform.rotation = Quaternion.identity;
			_stabilator.constraints = RigidbodyConstraints2D.FreezeRotation;
			_grounded = true;
		} 
		if (_grounded && !_carBehaviour.IsOnGround ()) 
		{
			_stabilator.constraints = RigidbodyConstraints2D.None;
			_grounded = false;
		}
	}
}
