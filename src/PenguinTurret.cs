using System.Collections;
using UnityEngine;

/// <summary>
/// Charges, fires and recoils on a loop for as long as this component's object stays active.
/// </summary>
public class PenguinTurret : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem chargeAnimation;

    [SerializeField]
    private GameObject bulletPrefab;

    [SerializeField]
    private Rigidbody2D parentRigidBody;

    private Transform _transform;

    [SerializeField]
    private float initialDelay = 3;

    [SerializeField]
    private float delayBetweenShots = 2;

    [SerializeField]
    private float randomDelay = 0.25f;

    [SerializeField]
    private float chargeTime = 0.8f;

    [SerializeField]
    private float bulletVelocity = 100;

    [SerializeField]
    private float recoil = 100;

    void Start()
    {
        _transform = transform;
        StartCoroutine(FireBullet());
    }

    /// <summary>
    /// Random.Range(0, randomDelay) adds up to randomDelay seconds to each wait, so turrets with
    /// the same settings drift out of step.
    /// </summary>
    IEnumerator FireBullet()
    {
        // Wait for set amount of seconds before firing (initial delay)
        yield return new WaitForSeconds(initialDelay + Random.Range(0, randomDelay));

        // A negative localScale.x mirrors both the shot and the recoil. Recoil is multiplied by
        // mass, so the parent's speed change is the same whatever its mass.
        while (true)
        {
            // Play charge effect
            if (chargeAnimation != null)
                chargeAnimation.Play();

            // Wait for charge
            yield return new WaitForSeconds(chargeTime);

            // Make the cannon tilt on shooting 
            parentRigidBody.AddForce(-(_transform.localScale.x * _transform.right) * recoil * parentRigidBody.mass, ForceMode2D.Impulse);

            // Instantiate bullet from prefab
            GameObject bullet = Instantiate(bulletPrefab, _transform.position, _transform.rotation);
            // Add force to the bullet on fire
            Vector2 velocityVector2 = _transform.localScale.x * _transform.right * bulletVelocity;
            // The prefab needs a Rigidbody2D. This impulse is not scaled by mass, so the bullet's
            // speed depends on the prefab's mass.
            bullet.GetComponent<Rigidbody2D>().AddForce(velocityVector2, ForceMode2D.Impulse);

            AudioManager.Instance.FXPlayOneShot("EXPLOSION", false);


            // Wait for to charge again until the cannon fires
            yield return new WaitForSeconds(delayBetweenShots + Random.Range(0, randomDelay));
        }
    }
}
