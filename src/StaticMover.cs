using UnityEngine;

public partial class StaticMover : MonoBehaviour {

	public Vector3 velocity;

	Transform _transform;
	
	// Use this for initialization
	void Start () {
		_transform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Translate defaults to local space, so velocity follows the object's rotation, in units
		// per second.
		_transform.Translate (velocity * Time.deltaTime);
	}
}
