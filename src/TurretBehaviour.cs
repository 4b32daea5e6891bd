/*
 * Fires bullets from a car-mounted turret on a timer for as long as its car is alive. It runs only
 * on a server or offline: `Awake` disables it on a pure client, so `Start` never runs there.
 * `Start` builds bullet and impact-smoke pools, picking blue or red prefabs by the sign of the
 * turret's x scale, and starts the `FireBullet` loop. Each shot applies recoil and plays smoke. It
 * then takes a bullet from the pool, sets its owner, position and velocity, and plays the sound.
 * On the server it also records the spawn data and spawns the bullet over the network, then raises
 * `OnTurretShoot`.
 */
using UnityEngine;
using Utils;
using System.Collections;
using UnityEngine.Networking;

public class TurretBehaviour : MonoBehaviour {

	public delegate void DoOnTurretShoot();
	/// <summary>
	/// It starts with an empty handler, so raising it needs no subscribers.
	/// </summary>
	public event DoOnTurretShoot OnTurretShoot = delegate { };

	[SerializeField] private AmmoID _ammoToUse;
	public GameObject blueBulletPrefab;
	public GameObject blueBulletImpactSmokePrefab;
	public ParticleSystem turretSmoke;
	public ParticleSystem secondaryTurretSmoke;
	public GameObject bulletSmokePrefab;
	public float bulletVelocity;
	public float initialDelay = 1f;
	public float timeBetweenShots = 0.5f;
	public string cannonSoundName;
	public float recoilForce;
	public bool randomizeFireDir;
	public Transform[] randomFireDirections;

	[SerializeField] private ParticleEffectID _impactSmoke = ParticleEffectID.FireworkImpactSmoke;

	private DynamicGameObjectPool _bulletPool;
	private DynamicGameObjectPool _bulletSmokePool;
    /// <summary>
    /// Stays null when no particle-effect info is found for `_impactSmoke`.
    /// </summary>
    public DynamicGameObjectPool _bulletImpactSmokePool;
	private Transform _transform;
	private CarBehavior _carBehavior;
	private Rigidbody2D _parentRigidBody2D;
	public GameObject[] bulletsIgnoreCollisions;

	void Awake() {
		if (NetworkClient.active && !NetworkServer.active)
		{
			enabled = false;
			return;
		}

		_transform = GetComponent<Transform>();
		_carBehavior = gameObject.GetComponentInParent<CarBehavior>();
		_parentRigidBody2D = GetComponentInParent<Rigidbody2D>();
	}

	void Start() {
		
		AmmoContentInfoScriptable ammoInfo = ResourceManagerMono.Instance.GetAmmoInfo(_ammoToUse);
		ParticleEffectContentInfoScriptable impactSmoke = ResourceManagerMono.Instance.GetParticleEffectInfo(_impactSmoke);
		// Impact smoke is pooled under the owning car's transform, not under the turret.
		Transform cars = gameObject.GetComponentInParent<CarBehavior>().gameObject.transform;

		// Turrets with a positive x scale use the blue prefabs; mirrored turrets use the red ones.
		if (transform.localScale.x > 0) {
			_bulletPool = new DynamicGameObjectPool(ammoInfo.BluePrefab, 10, 1, _transform);

			if(impactSmoke != null)
            {
				_bulletImpactSmokePool = new DynamicGameObjectPool(impactSmoke.BluePrefab, 5, 1, cars);
			}
		}
		else {
			_bulletPool = new DynamicGameObjectPool(ammoInfo.RedPrefab, 5, 1, _transform);

            if (impactSmoke != null)
            {
                _bulletImpactSmokePool = new DynamicGameObjectPool(impactSmoke.RedPrefab, 5, 1, cars);
            }
        }

		StartCoroutine(FireBullet());
	}

	IEnumerator FireBullet() {
        // The first shot comes after `initialDelay` plus 0–1 s of random delay, for example 1 +
        // 0.4 = 1.4 s.
        yield return new WaitForSeconds(initialDelay + Random.Range(0.0f, 1.0f));
        // `alive` is checked only once per shot, so one last shot can still follow the car's death
        // during a wait.
        while (_carBehavior.alive) {

			// The recoil points opposite the firing direction; multiplying by the x scale flips it
			// for mirrored turrets.
			_parentRigidBody2D.AddForce(-(_transform.localScale.x * _transform.right) * recoilForce, ForceMode2D.Impulse);

			if (turretSmoke != null)
				turretSmoke.Play ();

			if (secondaryTurretSmoke != null)
				secondaryTurretSmoke.Play();

			GameObject _bulletObject = _bulletPool.AcquireObject();

			BulletBehaviour _bulletBehavior = _bulletObject.GetComponent<BulletBehaviour>();

			_bulletObject.GetComponent<BulletBehaviour>().owner = _carBehavior;
			Vector3 fireVelocity;

            if (randomizeFireDir)
            {
				// The integer overload of `Random.Range` excludes the maximum, so any element of
				// the array can be picked.
				Transform randomDirection = randomFireDirections[Random.Range(0, randomFireDirections.Length)];

				_bulletObject.transform.position = randomDirection.position;
				// Random-direction shots add the parent body's velocity; straight shots use the
				// muzzle velocity alone.
				fireVelocity = randomDirection.localScale.x * randomDirection.right * bulletVelocity + new Vector3(_parentRigidBody2D.velocity.x, _parentRigidBody2D.velocity.y, 0);
				_bulletBehavior.SetBulletVelocity(fireVelocity);
			}
			else
            {
				_bulletObject.transform.position = _transform.position;

				fireVelocity = _transform.localScale.x * _transform.right * bulletVelocity;
				_bulletBehavior.SetBulletVelocity(fireVelocity);
			}

			if (!MatchSettings.Instance.demoMode)
			{
				AudioManager.Instance.FXPlayOneShot(cannonSoundName);
			}

			if (NetworkServer.active)
            {
				// The start position, rotation and velocity are stored on the bullet before
				// `NetworkServer.Spawn`, so clients can rebuild its path.
				_bulletBehavior.NetworkoriginalPosition = _bulletObject.transform.position;
				_bulletBehavior.NetworkoriginalRotation = _bulletObject.transform.rotation.z;
				_bulletBehavior.NetworkoriginalVelocity = fireVelocity;
                ClientScene.RegisterPrefab(_bulletObject, NetworkHash128.Parse("BlueBullet"));
                // Spawn Missile
                NetworkServer.Spawn(_bulletObject);
            }

            if (OnTurretShoot != null)
                OnTurretShoot();

			// The gap between shots is `timeBetweenShots` plus 0–1 s, which with the default 0.5
			// gives 0.5–1.5 s.
			yield return new WaitForSeconds(timeBetweenShots + Random.Range(0.0f, 1.0f));
		}
	}
}
