/*
 * Fires pooled projectiles from bulletSpawnPosition. Start builds the pools and starts a loop that
 * waits initialDelay, then fires a type-1 shot every timeBetweenShots plus up to half a second
 * while _isShooting is true. ShootMissiles and ShootSnowballs run salvos that clear _isShooting
 * for their duration and set it again when they finish. Overlapping salvos and ToggleShooting
 * calls all share that one flag.
 */
using UnityEngine;
using System.Collections;
using Utils;

public class krampusGun : MonoBehaviour
{
	private DynamicGameObjectPool _bulletPool;
	private DynamicGameObjectPool _bulletPool2;
	public Transform bulletSpawnPosition;
	public GameObject bullet;
	public GameObject bullet2;
	public float bulletVelocity = 7000f;
	public float timeBetweenShots = 1.5f;
	public float initialDelay = 2f;

	private Transform _transform;

	private DynamicGameObjectPool _bulletSmokePool;
	public DynamicGameObjectPool _bulletImpactSmokePool;

	public GameObject blueBulletImpactSmokePrefab;

	private bool _isShooting = true;
	public ParticleSystem turretSmoke;

	private CarBehavior _carBehavior;

	private void Start()
	{
		_carBehavior = gameObject.GetComponentInParent<CarBehavior>();
		_transform = transform;
        _bulletPool = new DynamicGameObjectPool(bullet, 20, 1, _transform);
		_bulletPool2 = new DynamicGameObjectPool(bullet2, 20, 1, _transform);
		_bulletImpactSmokePool = new DynamicGameObjectPool(blueBulletImpactSmokePrefab, 20, 1, _transform);
		StartCoroutine(FireBullet());
    }

	public void ToggleShooting(bool toggle)
	{
		_isShooting = toggle;
	}
	
	private IEnumerator FireBullet()
    {
	    yield return new WaitForSeconds(initialDelay);

	    while (true)
	    {
		    if (_isShooting)
		    {
			    ShootBullet(1, Random.Range(100f, 200f));
		    }

		    yield return new WaitForSeconds(timeBetweenShots + Random.Range(0f, .5f));
	    }
    }



    /// <summary>
    /// Type 0 takes a projectile from the first pool and plays one of two thrust sounds; any other
    /// type takes one from the second pool.
    /// </summary>
    private void ShootBullet(int type = 0, float force = 300f)
	{
		GameObject krampusMissile;
		
		if(type == 0)
		{
			krampusMissile = _bulletPool.AcquireObject();
			SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[]{"robotboss_RocketThrust_2", "robotboss_RocketThrust_3"});
		}
		else
		{
			krampusMissile = _bulletPool2.AcquireObject();
		}


		BulletBehaviour bullet = krampusMissile.GetComponent<BulletBehaviour>();
		
		krampusMissile.transform.position = bulletSpawnPosition.position;

		// The velocity points along the spawn point's right axis, multiplied by its x scale and by
		// force. For example, right (1,0) with scale -1 and force 300 gives (-300, 0).
		Vector2 velocity = bulletSpawnPosition.localScale.x * bulletSpawnPosition.right * force;

		bullet.SetBulletVelocity(velocity);
	}

	public void ShootMissiles()
	{
		StartCoroutine(DoSalvo());
	}

	private IEnumerator DoSalvo()
	{
		_isShooting = false;
		// Fires five type-0 shots about 0.3 to 0.4 seconds apart, so a salvo lasts roughly 1.5 to
		// 2 seconds.
		int shots = 5;
		while (shots > 0)
		{
			shots--;
			ShootBullet(0, 300f);
			yield return new WaitForSeconds(.3f + Random.Range(0f, 0.1f));
		}
		_isShooting = true;
	}

	public void ShootSnowballs()
	{
		StartCoroutine(SnowballSalvo());
	}
	
	private IEnumerator SnowballSalvo()
	{
		_isShooting = false;
		// Fires thirty type-1 shots 0.1 to 0.2 seconds apart, each with a random force between 50
		// and 150.
		int shots = 30;
		while (shots > 0)
		{
			shots--;
			ShootBullet(1, Random.Range(50f, 150f));
			yield return new WaitForSeconds(.1f + Random.Range(0f, 0.1f));
		}
		_isShooting = true;
	}

}
