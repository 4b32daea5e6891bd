/*
 * Bounces any colliding object that has a Rigidbody2D along the trampoline's up axis.
 */
using UnityEngine;

public class Trampoline : MonoBehaviour
{
    public ParticleSystem	bounceParticles;
    public float			power = 100;

    void OnCollisionEnter2D (Collision2D coll)
    {
        if (coll.gameObject.GetComponent<Rigidbody2D>() != null)
        {
            Rigidbody2D rigidbody = coll.gameObject.GetComponent<Rigidbody2D>();
            // Scaling the impulse by mass gives every body the same velocity change, equal to
            // power.
            rigidbody.AddForce (transform.up * rigidbody.mass * power, ForceMode2D.Impulse);
        }
    }
}
