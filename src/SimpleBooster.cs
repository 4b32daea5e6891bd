using UnityEngine;

/// <summary>
/// Simple object that boosts a rigidbody with constant force.
/// </summary>
/// <remarks>
/// Created for Drive Ahead! core.
/// </remarks>

public class SimpleBooster : MonoBehaviour {
	
	/**
	 * Variables
	 */
	
	Transform _t;										// Cached transform
	
	public float boosterForce = 100;					// Force that is added to rigidbodies / second
	
	
	/**
	 * Methods
	 */
	
	void Start ( )
	{
		_t = transform;
	}

    /// <summary>
    /// Runs on every physics step while contact lasts, so the push continues as long as objects
    /// touch.
    /// </summary>
    void OnCollisionStay2D ( Collision2D coll )
    {
        Rigidbody2D rigidBody = coll.gameObject.GetComponent<Rigidbody2D>();
        if (rigidBody == null) return;
        // Uses the booster's local right axis, so rotating the booster turns the push.
        Vector2 boostDir = _t.right;

        // A car part passes the push to the car Body, scaled by the touched part's mass.
        if (coll.gameObject.GetComponentInParent<CarBehavior> ()) {
			Debug.Log ("addind force to car body");
			coll.gameObject.GetComponentInParent<CarBehavior>().Body.AddForce(boostDir * rigidBody.mass * boosterForce * Time.deltaTime);
		} else {
			Debug.Log ("addind force to item");
			rigidBody.AddForce(boostDir * rigidBody.mass * boosterForce * Time.deltaTime);
		}
    }
}
