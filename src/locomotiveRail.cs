/*
 * Moves this object around a circle of radius distance centered on its parent, advancing the angle
 * with the tyre's spin.
 */
using UnityEngine;

public class locomotiveRail : MonoBehaviour
{
    public Rigidbody2D tyre;

    private Transform _transform;

    private float _currentRotation;

    public float speed = 10f;
    public float distance = 3f;

    void Start()
    {
        _transform = transform;
    }

    void Update()
    {
        // angularVelocity is in degrees per second but the result is used as radians per second:
        // 360 with speed 10 gives 36.
        var rotation = tyre.angularVelocity/100f*speed;

        _currentRotation += Time.deltaTime * rotation;

        Vector2 position = _transform.parent.position;
        position += new Vector2(Mathf.Cos(_currentRotation), Mathf.Sin(_currentRotation)) * distance;

        _transform.position = position;
        
        
    }
}
