/*
 * Spins the object each frame by speed times multiplier times frame time, can flip the direction
 * at random, and takes its speed from a RotateAroundMovement when one is assigned.
 */
using UnityEngine;

public class RotationMovement : MonoBehaviour
{
    public float speed;
    public float multiplier = 1f;
    public bool randomizeDirection;
    public RotateAroundMovement parentMovement;

    [HideInInspector]
    public Transform _transform;

    void Awake()
    {
        _transform = GetComponent<Transform>();
        if (randomizeDirection && Random.Range(0, 2) == 0)
        {
            speed = -speed;
        }
    }

    void Start()
    {
        if (parentMovement != null)
        {
            // Start runs after Awake, so a linked parent's speed replaces any random flip made in
            // Awake.
            speed = parentMovement.speed;
        }
    }

    void Update()
    {
        _transform.Rotate(_transform.forward * speed * multiplier * Time.deltaTime);
    }
}
