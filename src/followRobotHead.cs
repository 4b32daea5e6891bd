/*
 * Copies the target's world position onto this object every frame; rotation is left untouched.
 */
using UnityEngine;

public class followRobotHead : MonoBehaviour
{
    public Transform target;
    private Transform _transform;
    void Start()
    {
        _transform = transform;
    }

    void Update()
    {
        _transform.position = target.position;
    }
}
