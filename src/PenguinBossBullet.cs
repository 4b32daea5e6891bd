/*
 * Projectile that knocks back what it hits, releases its particle child, shakes the camera and
 * destroys itself. A bullet that hits nothing is destroyed after 8 seconds.
 */
using UnityEngine;

public class PenguinBossBullet : MonoBehaviour
{

    public Transform particlesTransform;

    void Start () {
        // In case it doesn't hit anything, destroy itself.
        Destroy(gameObject, 8f);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.rigidbody != null)
        {
            // The impulse is 1000 along the bullet's direction of travel, whatever its speed.
            other.rigidbody.AddForce(GetComponent<Rigidbody2D>().velocity.normalized * 1000f, ForceMode2D.Impulse);
        }

        particlesTransform.gameObject.SetActive(true);
        // Unparenting lets the particles outlive the destroyed bullet.
        particlesTransform.SetParent(null);
        Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreenWithCustomStrength(0.25f, 66, 1.5f);

        Destroy(gameObject);
    }
}
