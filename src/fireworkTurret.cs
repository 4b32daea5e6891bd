/*
 * Fires pooled rockets from a spawn point in a coroutine that OnEnable starts, with a random extra
 * 0 to 1 s added to the first delay and to every gap between shots, and plays one of two thrust
 * sounds per shot.
 */
using System.Collections;
using System.Collections.Generic;
using Utils;
using UnityEngine;



public class fireworkTurret : MonoBehaviour
{
    public Transform spawnPoint;
    private DynamicGameObjectPool _bulletPool;
    public GameObject bullet;
    private Transform _transform;
    public float rotationSpeed = 10.0f;
    public float bulletVelocity = 7000.0f;
    public float timeBetweenShots = 1.5f;
    public float lifeTime = 1.5f;
    public float initialDelay = 1.0f;
    public GameObject explosion;
    private CarBehavior _carBehavior;
    

    void OnEnable()
    {

        _transform = transform;

        _bulletPool = new DynamicGameObjectPool(bullet, 10, 1, _transform);

        StartCoroutine(FireBullet());
    }
    IEnumerator FireBullet()
    {
        yield return new WaitForSeconds(initialDelay + Random.Range(0f, 1f));

        // The loop has no exit; it ends only when Unity stops the coroutine, such as when the
        // object is disabled.
        while (true)
        {
            var myBullet = _bulletPool.AcquireObject();
            chineseRocket rocket = myBullet.GetComponent<chineseRocket>();
            myBullet.transform.position = spawnPoint.position;
            // The sign of localScale.x sets the direction: at scale.x of -1 and the default
            // velocity the rocket gets 7000 along -right.
            Vector3 bulletVelocityVector = (_transform.localScale.x * _transform.right) * bulletVelocity;
            rocket.SetBulletVelocity(bulletVelocityVector, lifeTime);
            AudioManager.Instance.PlayRandomFXOneShot(new[] { "robotboss_RocketThrust_2", "robotboss_RocketThrust_3" },0.3f,1.0f,0);
            yield return new WaitForSeconds(timeBetweenShots + Random.Range(0f, 1f));
        }
    }
}
