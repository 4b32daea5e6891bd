/*
 * Tilts the object once at startup by adding a random z-angle between minAngle and maxAngle to its
 * current rotation.
 */
using UnityEngine;

public class RampAngleRandom : MonoBehaviour {
	public float minAngle;
	public float maxAngle;

	// Use this for initialization
	void Start () {
		Vector3 temp = transform.rotation.eulerAngles;
		temp.z += Random.Range(minAngle, maxAngle);

		transform.rotation = Quaternion.Euler(temp);
	}
}
