using UnityEngine;

public class StaticRotator : MonoBehaviour {

	public float speed = 50f;
	public bool randomDirection = false;
	
	Transform _transform;
	
	// Use this for initialization
	void Start () {
		_transform = transform;
		if ( randomDirection )
		{
			// The integer maximum is exclusive, so 0 to 49 out of 0 to 99 flips the direction with
			// even odds.
			if ( Random.Range ( 0, 100 ) < 50 )
			{
				speed = -speed;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 zMovement = Vector3.zero;
		// Speed is in degrees per second around local Z.
		zMovement.z = speed * Time.deltaTime;
		_transform.Rotate ( zMovement );
	}
}
