using UnityEngine;
using UnityEngine.Networking;

public partial class RotateAroundMovement : MonoBehaviour 
{
	public float speed = 5.0f;
    public bool randomizeDirection;
    public float startingRotation;
    public Vector3 point;

    private Transform _transform;

    void Awake()
    {
        // Make sure these rotation objects are animated the same for each client for multi if on beach party
        if (!NetworkClient.active)
        {
            if (randomizeDirection && Random.Range(0, 2) == 0)
            {
                speed = -speed;
            }
        }

        _transform = GetComponent<Transform>();
        // The starting rotation is applied once around point before any per-frame motion.
        _transform.RotateAround(point, Vector3.forward, startingRotation);
    }

	void Update () 
    {
        // Rotates around the point the gameobject was created at
        _transform.RotateAround(point, Vector3.forward, speed * Time.deltaTime);
	}
}
