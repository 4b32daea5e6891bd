/*
 * Makes a 2D body hop forever: a coroutine repeatedly waits a slightly randomized interval, then
 * pushes up and applies a torque whose sign alternates.
 */
using System.Collections;
using UnityEngine;

public class LowRiderBounce : MonoBehaviour
{
    private Rigidbody2D _rb;

    public float _wiggleForce = 70000f;

    public float frequence = 2f;

    private float dir = 1;

    void Start()
    {
        _rb = GetComponent<Rigidbody2D>();

        // Scaling by mass keeps the resulting acceleration the same whatever the body weighs.
        _wiggleForce *= _rb.mass;

        StartCoroutine(Bounce());
    }

    IEnumerator Bounce()
    {
        while (true)
        {
            yield return new WaitForSeconds(frequence + Random.Range(0f, .1f));

            _rb.AddForce(Vector2.up*_wiggleForce);

            // dir starts at 1, so the first torque is negative, the next positive, and so on.
            dir = -dir;

            _rb.AddTorque(_wiggleForce *8f* dir);
        }
    }
}
