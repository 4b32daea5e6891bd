using UnityEngine;

public class LockRotation : MonoBehaviour
{
	private Quaternion _rotation;
    private Transform _transform;

    void Start () {
        // Captured at start; every frame resets to it, overriding parent or physics rotation.
        _rotation = transform.rotation;
		_transform = transform;
	}

    // Update is called once per frame
    void Update () {
		_transform.rotation = _rotation;
    }
}
