/*
 * Fires bullets from a car-mounted turret on a repeating timer for as long as the owning car is
 * alive. Awake disables the component on a client that is not also the server, so firing happens
 * only on the host or offline. Start picks blue or red bullet and impact-smoke pools from the
 * turret's horizontal scale, then launches the firing coroutine. Each shot recoils the car, takes
 * a pooled bullet, tags it with the owning car and sets its position and velocity. When hosting it
 * also spawns the bullet over the network, and every shot raises the shoot event.
 */
using UnityEngine;
using System.Collections;

public class KrampusTurretBehaviour : MonoBehaviour {

	[SerializeField] private AmmoID _ammoToUse;
	[SerializeField] private ParticleEffectID _particleEffect;
	public GameObject blueBulletPrefab;
	public GameObject blueBulletImpactSmokePrefab;
	public ParticleSystem turretSmoke;
	public GameObject bulletSmokePrefab;
	public float bulletVelocity;
	
	/// <summary>
	/// Starts with an empty handler, so having no subscribers is fine.
	/// </summary>
	public event DoOnTurretShoot OnTurretShoot = () => { };
	public delegate void DoOnTurretShoot();
	
	public string cannonSoundName;
	
	public float initialDelay = 1.0f;
	public float timeBetweenShots = 0.5f;
	public float randomDelay = 0.5f;
	public float recoilForce;
	public float soundVolume = 0.5f;

	public bool randomizeFireDir;
	public Transform[] randomFireDirections;

	private Utils.DynamicGameObjectPool _bulletPool;
	private Utils.DynamicGameObjectPool _bulletSmokePool;
	public Utils.DynamicGameObjectPool _bulletImpactSmokePool;
	
	private Transform _transform;
	private CarBehavior _carBehavior;
	private Rigidbody2D _parentRigidBody2D;

	public GameObject[] bulletsIgnoreCollisions;

	private void Awake() {
		// Returning here leaves the cached references unset. Disabling also means Unity never
		// calls Start, so the firing coroutine never starts on such a client.
		if (UnityEngine.Networking.NetworkClient.active && !UnityEngine.Networking.NetworkServer.active) {
			enabled = false;
			return;
		}
		_transform = GetComponent<Transform>();
		_carBehavior = gameObject.GetComponentInParent<CarBehavior>();
		_parentRigidBody2D = GetComponentInParent<Rigidbody2D>();
	}

	private void Start() {
		AmmoContentInfoScriptable ammo = ResourceManagerMono.Instance.GetAmmoInfo(_ammoToUse);

		Transform carTransform = GetComponentInParent<CarBehavior>().gameObject.transform;

		//Get the bullet prefab depending on the scale
		if(_transform.localScale.x > 0) { //right
			_bulletPool = new Utils.DynamicGameObjectPool(ammo.BluePrefab, 10, 1, _transform);
			_bulletImpactSmokePool = new Utils.DynamicGameObjectPool(blueBulletImpactSmokePrefab, 10, 1, carTransform);
		} else { //left
			string bulletName = blueBulletPrefab.name.Replace("Blue", "Red");
			GameObject redBulletPrefab = Resources.Load<GameObject>("Car Prefab Parts/" + bulletName);
			_bulletPool = new Utils.DynamicGameObjectPool(ammo.RedPrefab, 10, 1, _transform);
			string impactSmokeName = blueBulletImpactSmokePrefab.name.Replace("Blue", "Red");
			GameObject redImpactSmokePrefab = Resources.Load<GameObject>("Car Prefab Parts/" + impactSmokeName);
			// The red impact smoke is found by replacing Blue with Red in the blue prefab's name,
			// so a matching prefab must exist under that resource folder.
			_bulletImpactSmokePool = new Utils.DynamicGameObjectPool(redImpactSmokePrefab, 10, 1, carTransform);
		}

		StartCoroutine(FireBullet());
	}

	private IEnumerator FireBullet() {
		// The first shot waits the initial delay plus up to one random extra second, which
		// staggers turrets that start together.
		yield return new WaitForSeconds(initialDelay + Random.Range(0f, 1f));

		// The alive flag is checked once per shot, so the loop ends at the first wake-up after the
		// car dies. The recoil impulse pushes opposite the barrel direction, which is scale x
		// times the turret's right axis.
		while(_carBehavior.alive) {
			//Properly recoil, if the vehicle wants to
			_parentRigidBody2D.AddForce(-(_transform.localScale.x * _transform.right) * recoilForce, ForceMode2D.Impulse);

			if (turretSmoke != null)
				turretSmoke.Play();

			//Create a bullet, and set the network hash if we are the host
			GameObject bullet = _bulletPool.AcquireObject();
			BulletBehaviour behavior = bullet.GetComponent<BulletBehaviour>();
			behavior.owner = this._carBehavior;

			if(randomizeFireDir) {
				Transform fireDir = randomFireDirections[Random.Range(0, randomFireDirections.Length)];
				bullet.transform.position = fireDir.position;
				// Random fire points add the car's current velocity, so these bullets inherit the
				// car's motion; the straight shot below does not.
				Vector3 fireVelocity = fireDir.localScale.x * fireDir.right * bulletVelocity + new Vector3(_parentRigidBody2D.velocity.x, _parentRigidBody2D.velocity.y, 0);
				behavior.SetBulletVelocity(fireVelocity);
			} else {
				bullet.transform.position = _transform.position;
				// Multiplying by scale x flips the shot for a left-facing turret. For example,
				// scale -1 with bulletVelocity 20 gives -20 along the turret's right axis.
				Vector3 fireVelocity = _transform.localScale.x * _transform.right * bulletVelocity;
				behavior.SetBulletVelocity(fireVelocity);
			}

			//Networking Stuffs goes here!
			if (UnityEngine.Networking.NetworkServer.active) {

				//Spawn the GameObject
				behavior.NetworkoriginalPosition = bullet.transform.position;
				behavior.NetworkoriginalRotation = bullet.transform.rotation.z;
				behavior.NetworkoriginalVelocity = behavior.GetBulletVelocity();
				
				//Register it with the ClientScene
				UnityEngine.Networking.ClientScene.RegisterPrefab(bullet, UnityEngine.Networking.NetworkHash128.Parse("BlueBullet"));

				UnityEngine.Networking.NetworkServer.Spawn(bullet);

			}

			if (OnTurretShoot != null)
				OnTurretShoot();

			// The wait between shots is timeBetweenShots plus a random 0 to randomDelay; with the
			// defaults that is 0.5 to 1 second.
			yield return new WaitForSeconds(timeBetweenShots + Random.Range(0f, randomDelay));
		}
	}
}
