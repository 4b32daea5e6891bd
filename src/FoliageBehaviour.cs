/*
 * Shoves the foliage along with anything leaving its trigger, based on the leaving body's
 * velocity.
 */
using UnityEngine;

public class FoliageBehaviour : MonoBehaviour
{
    private Rigidbody2D _rigidbody;
    public float additionalForce = 10000f;

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    void OnTriggerExit2D(Collider2D other)
    {
        Rigidbody2D otherRigidbody = other.gameObject.GetComponent<Rigidbody2D>();
        if(otherRigidbody != null)
        {
            Vector2 otherVelocity = otherRigidbody.velocity;
            // A velocity of (2, 0) with the default 10000 gives a force of (20000, 0).
            _rigidbody.AddForce(otherVelocity * additionalForce);
        }
    }
}
