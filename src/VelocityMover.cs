/*
 * Moves a Rigidbody2D back and forth horizontally at a constant speed between its starting x and
 * that x plus distance. Update flips the direction at each bound, and FixedUpdate sets the
 * velocity.
 */
using UnityEngine;

public partial class VelocityMover : MonoBehaviour {
	[SerializeField] private float speed = 20f;
	[SerializeField] private float distance = 600f;
	[SerializeField] private bool randomDirection;
	[SerializeField] private bool startRight;

	private Rigidbody2D rigidBody;
	private float direction = 1;
	private Vector3 startPosition;
	
	// Use this for initialization
	void Start () {
		rigidBody		= GetComponent<Rigidbody2D>();
		startPosition	= transform.position;
		// The object starts at the right bound when startRight is set, or with a 50 percent chance
		// when randomDirection is set. Because direction is still 1, it first drifts past the
		// bound, and then Update reverses it.
		if((randomDirection && Random.Range(0, 100) < 50) || startRight) {
			transform.position += new Vector3(distance, 0, 0);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(direction > 0) {
			// Direction reverses only after x has passed a bound, so the object slightly
			// overshoots each end by up to one frame of movement.
			if(transform.position.x > (startPosition.x + distance)) {
				direction = -1;
			}
		}
		if(direction < 0) {
			if(transform.position.x < (startPosition.x)) {
				direction = 1;
			}
		}
	}

	void FixedUpdate()
	{
		// Sets the velocity on every physics step, which overrides any horizontal or vertical
		// change from collisions.
		rigidBody.velocity = new Vector2(speed * direction, 0);
	}
}
