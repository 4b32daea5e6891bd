/*
 * Turns a car into a boss that survives several hits. The car for player 1 is never a boss: it
 * gets faster tyres and, unless its `_immuneHelmet` is set, dies at once through the base class. A
 * boss takes three hits. Each hit before the last raises a shield that blocks further hits, turns
 * on minion spawning and runs `PhaseOne`, which launches the car on its thrusters and later
 * restores it. The last hit starts `Explode`, which spins the car, blows its parts apart and
 * reports a boss kill to `MissionManager`. A boss also slows its first descent with `Landing` and,
 * in mission version 10, hops now and then through `SmallJump`.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TentaKrampusHelmetBehaviour : HelmetBehavior
{
	private ParticleSystem _particleSystem;

	public GameObject blueStars;
	public GameObject explosionSparks;

	public GameObject energyShield;

	public GameObject explosionPrefab;
	public GameObject smokeTrail;
	public GameObject blastWave;
    public GameObject damageSmoke1;
    public GameObject damageSmoke2;

    /// <summary>
    /// Hits left. `KillPlayer` lowers it by one per counted hit, values 2 and 1 pick the damage
    /// smoke, 0 starts `Explode` and stops `SmallJump` from running.
    /// </summary>
    private int _hp = 3;
	/// <summary>
	/// True while the shield is up, and for good once the last hit lands, so `KillPlayer` ignores
	/// any hit in those states.
	/// </summary>
	private bool _immune;
	private bool _exploding;
	private float _explosionRadius;
	private float _explosionAngle;
	private int _explosionCount;
	private int _maxNumberOfExplosions = 12;
	private float _explosionTimer;

	// flight
	public Transform carBody;
	private GameObject _carGameObject;
	public Transform carTop;
	public krampusGun[] guns;
	public ParticleSystem[] thrusters;
	private GameManager gman;
    private bool _isJumping;
    private float _originalMinionSpawnTime = 5f;
    private float _minionSpawntimer = 5f;
    public bool isBossKrampus = true;

    protected override void Start()
	{
		base.Start();

		// Player 1's car plays the ordinary car with 1.6 times its tyre speed, so none of the boss
		// behaviour starts for it.
		if(_car.GetPlayer() == 1)
		{
			isBossKrampus = false;
			_car.tyreAngularVelocity *= 1.6f;
		}

		// `Explode` walks the children of this parent object to free and scatter the car's pieces.
		_carGameObject = transform.parent.gameObject;
		gman = GameManager.Instance;

		// The shield starts invisible (alpha 0) and with no collider; `EnableEnergyShield` and
		// `DisableEnergyShield` switch the collider and alpha together.
		energyShield.GetComponent<Collider2D>().enabled = false;
		var shieldColor = energyShield.GetComponent<SpriteRenderer>().color;
		energyShield.GetComponent<SpriteRenderer>().color = new Color(shieldColor.r,shieldColor.g,shieldColor.b,0);

		// Minion spawning stays off until `PhaseOne` turns it on through `SpawningMinions`.
		if (MissionManager.Instance.Mission != null)
		{
			MissionManager.Instance.Mission.UseAlternativeCarPool = false;
			MissionManager.Instance.Mission.UseCustomSpawnInterval = false;
		}

		// boost
		foreach (ParticleSystem system in thrusters)
		{
			var e = system.emission;
			e.enabled = false;
		}

		// landing script
		if(isBossKrampus)
		{
			StartCoroutine(Landing());
            if (MissionManager.Instance.Mission.MissionVersion == 10)
            {
                // First hop after 12 s, then one every 8 s; `SmallJump` skips any hop while a big
                // jump runs, while airborne or once `_hp` is 0.
                InvokeRepeating("DoSmallJump", 12f, 8f);
            }
        }
    }

	private void OnCollisionEnter2D(Collision2D collision)
	{
		//If krampus hits missile
		BulletBehaviour bullet = collision.gameObject.GetComponent<BulletBehaviour>();
		// Bullets whose owner has the same player number as this car are ignored, so the car's own
		// shots don't hit it.
		if (bullet != null && bullet.owner.GetPlayer() == _car.GetPlayer())
		{
			return;
		}

		// `Explode` sets this on player 1's helmet, so player 1 takes no damage once the boss is
		// going down.
		if (_immuneHelmet)
		{
			return;
		}

		base.OnCollisionEnter2D(collision);
	}

	/// <summary>
	/// This controls all of krampus phase
	/// </summary>
	public override void KillPlayer()
    {
		if(!isBossKrampus && !_immuneHelmet)
		{
			base.KillPlayer();
			return;
		}

		if (_immune)
		{
			return;
		}

		// Example with `_hp` 3: the first hit gives 2 (shield, smoke 1, `PhaseOne`), the second
		// gives 1 (shield, smoke 2, `PhaseOne`), the third gives 0 (`Explode`). Blue stars spawn
		// on every counted hit.
		_hp--;

		Instantiate(blueStars, transform.position, Quaternion.identity);

		if (_hp <= 0)
		{
			_immune = true;
			StartCoroutine(Explode());
		}
		else
		{
			// turn on shield
			EnableEnergyShield();

			AudioManager.Instance.PlayRandomFXOneShot(new[] { "robotboss_EyeHit1", "robotboss_EyeHit2" }, 1f, 1f, 0.0f);

			// second phase
			if (_hp == 2)
            {
				StartCoroutine(PhaseOne());
                damageSmoke1.SetActive(true);
            }

			if (_hp == 1)
			{
				StartCoroutine(PhaseOne());
                damageSmoke2.SetActive(true);
            }
		}
	}

	// main function for phase one
	IEnumerator PhaseOne()
	{
		// wait a while
		SpawningMinions(true);
		// Timeline from the hit: minions on at 0 s, jump and tyres stopped at 1 s, minions off at
		// 5 s, tyres restored at 9 s, shield down at 11 s, so the boss can be hit again.
		yield return new WaitForSeconds(1);

		// jump up
		StartCoroutine(Jump());

		// The tyre speed is kept here so it can be restored 8 seconds later.
		float tempTyreVelocity = _car.tyreAngularVelocity;
		_car.tyreAngularVelocity = 0;

        yield return new WaitForSeconds(4);
        SpawningMinions(false);

        yield return new WaitForSeconds(4);
        _car.tyreAngularVelocity = tempTyreVelocity;
		yield return new WaitForSeconds(2);

		// disable shield
		DisableEnergyShield();
	}

	private void DoSmallJump()
    {
		StartCoroutine(SmallJump());
    }

	IEnumerator SmallJump()
	{
		if(_isJumping)
		{
			yield break;
		}

		if (!_car.IsOnGround())
        {
            yield break;
        }

		if(_hp == 0)
        {
			yield break;
        }

		// The air torque factor is zeroed for the 0.8 s boost and put back afterwards.
		float bt = _car.bodyTorqueFactorAir;
		_car.bodyTorqueFactorAir = 0;

		// thruster effect
		foreach (ParticleSystem system in thrusters)
		{
			var e = system.emission;
			e.enabled = true;
		}

		// `RocketThrust` is stopped after 0.8 s, so a small hop gets only a short burst, while
		// `Jump` keeps it running for 3.5 s.
		Coroutine thrust = StartCoroutine(RocketThrust());

		yield return new WaitForSeconds(0.8f);

		// disable booster effect
		foreach (ParticleSystem system in thrusters)
		{
			var e = system.emission;
			e.enabled = false;
		}

		StopCoroutine(thrust);
		_car.bodyTorqueFactorAir = bt;
    }

	IEnumerator Jump()
	{
		// Only `Jump` sets `_isJumping`, so a second big jump or a `SmallJump` cannot start during
		// the 3.5 s flight.
		if(_isJumping)
        {
			yield break;
        }

		Coroutine thrust = StartCoroutine(RocketThrust());

		// thruster effect
		_isJumping = true;
		foreach (ParticleSystem system in thrusters)
		{
			var e = system.emission;
			e.enabled = true;
		}
		yield return new WaitForSeconds(3.5f);

		StopCoroutine(thrust);
		_isJumping = false;

		// disable booster effect
		foreach (ParticleSystem system in thrusters)
		{
			var e = system.emission;
			e.enabled = false;
		}
	}

	IEnumerator Landing()
	{
		// slow down falling
		float bt = _car.bodyTorqueFactorAir;
		_car.bodyTorqueFactorAir = 0;

		Rigidbody2D carTopRB = carTop.GetComponent<Rigidbody2D>();

		// boost
		foreach (ParticleSystem system in thrusters)
		{
			var e = system.emission;
			e.enabled = true;
		}

		// While the top is above y 59, an upward push of mass × 30000 × deltaTime is added each
		// frame. For example, mass 2 at 60 fps gives about 1000 per frame, which brakes the fall
		// until the car gets low.
		while(carTop.position.y > 59)
		{
			carTopRB.AddForce(new Vector2(0, carTopRB.mass * 30000 * Time.deltaTime));
			yield return null;
        }

		// disable thruster
		foreach (ParticleSystem system in thrusters)
		{
			var e = system.emission;
			e.enabled = false;
		}

		_car.bodyTorqueFactorAir = bt;
	}

	/// <summary>
	/// Pushes the top upward while it is below y 230. Below 120 units/s it accelerates; at or above
	/// that it zeroes the vertical velocity, so the speed rises and resets. It ends on its own at y
	/// 230 or when the caller stops it, and does nothing without `carTop`.
	/// </summary>
	IEnumerator RocketThrust()
	{
		if(carTop != null)
        {
			Rigidbody2D carTopRB = carTop.GetComponent<Rigidbody2D>();
			while (carTopRB.position.y < 230)
			{
				// thrust
				if(carTopRB.velocity.y < 120)
					carTopRB.AddForce(new Vector2(0, carTopRB.mass * 90000 * Time.deltaTime));
				else
				{
					Vector2 velo = carTopRB.velocity;
					velo.y = 0;
					carTopRB.velocity = velo;
				}
                yield return null;
            }
        }
    }

	IEnumerator DeathSpin()
	{
		Rigidbody2D carTopRB = carTop.GetComponent<Rigidbody2D>();
		Rigidbody2D carBodyRB = carBody.GetComponent<Rigidbody2D>();

		// direction of torque
		float dir = -1;
		// The spin direction depends on which side of x = 0 the top is on.
		if (carTop.position.x > 0)
			dir = 1;

		// This never ends on its own; `Explode` stops it after the burst of explosions.
		while (true)
		{
			// angle up
			Vector2 force = carTop.transform.up * Time.deltaTime * carTopRB.mass * 90000;
			carTopRB.AddForce(force);

			// spin
			carBodyRB.AddTorque(carTopRB.mass * 680000 * Time.deltaTime * dir);
			carTopRB.AddTorque(carTopRB.mass * 680000 * Time.deltaTime * dir);
			yield return null;
		}
	}

	private void SpawningMinions(bool toggle)
	{
		// Both mission flags are set together, and calls with no mission do nothing.
		if(MissionManager.Instance.Mission != null)
        {
			MissionManager.Instance.Mission.UseAlternativeCarPool = toggle;
			MissionManager.Instance.Mission.UseCustomSpawnInterval = toggle;
		}
	}

	private void EnableEnergyShield()
	{
		energyShield.GetComponent<Collider2D>().enabled = true;
		var shieldColor = energyShield.GetComponent<SpriteRenderer>().color;
		energyShield.GetComponent<SpriteRenderer>().color = new Color(shieldColor.r, shieldColor.g, shieldColor.b, 1);
		_immune = true;
		_minionSpawntimer = _originalMinionSpawnTime;
	}

	private void DisableEnergyShield()
	{
		energyShield.GetComponent<Collider2D>().enabled = false;
		var shieldColor = energyShield.GetComponent<SpriteRenderer>().color;
		energyShield.GetComponent<SpriteRenderer>().color = new Color(shieldColor.r, shieldColor.g, shieldColor.b, 0);
		_immune = false;
	}

	IEnumerator Explode()
	{
		// make the player immune
		BaseScene scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
		foreach (CarBehavior carsInBaseScene in scene.cars)
		{
			if (carsInBaseScene.GetPlayer()== 1)
			{
				carsInBaseScene.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet = true;

				if(carsInBaseScene.Helmet.GetComponent<TentaKrampusHelmetBehaviour>() != null)
                {
                    carsInBaseScene.Helmet.GetComponent<TentaKrampusHelmetBehaviour>()._immuneHelmet = true;
                }
				break;
            }
        }

		// With tyre speed and both torque factors zeroed, only the forces from `DeathSpin` and the
		// explosions move the car.
		_car.tyreAngularVelocity = 0;
		_car.bodyTorqueFactorAir = 0;
		_car.bodyTorqueFactorGround = 0;

		AudioManager.Instance.FXPlayOneShot("robotboss_RoBossShutDown");

		Coroutine deathSpin = StartCoroutine(DeathSpin());

		foreach (ParticleSystem system in thrusters)
		{
			var e = system.emission;
			e.enabled = true;
		}

		// 20 explosions, 0.15 s apart (about 3 s in all). Each one lands at a random offset within
		// ±30 in x and −10..30 in y of the body, and is parented under the body's parent.
		int count = 20;

		while(count > 0)
		{
			count--;
			Vector3 boomPos = carBody.position + new Vector3(Random.Range(-30.0f, 30.0f), Random.Range(-10.0f, 30.0f));
			GameObject boom = Instantiate(explosionPrefab, boomPos, Quaternion.identity) as GameObject;
			boom.transform.parent = carBody.parent;

			AudioManager.Instance.FXPlayOneShot("mine_explosion3",1, Random.Range(0.7f, 1.0f));

			yield return new WaitForSeconds(0.15f);
		}

		damageSmoke1.SetActive(false);
		damageSmoke2.SetActive(false);

		StopCoroutine(deathSpin);

		foreach (ParticleSystem system in thrusters)
		{
			var e = system.emission;
			e.enabled = false;
		}

		AudioManager.Instance.FXPlayOneShot("Explo_Medium_Vehicle4", 2, Random.Range(0.7f, 1.0f));

		// The final blast point lies 15 units along the body's up direction.
		Vector3 explosionPos = carBody.position + carBody.transform.up * 15;

		Instantiate(explosionSparks, explosionPos, Quaternion.identity);
		Instantiate(blastWave, explosionPos, Quaternion.identity);

		// pieces fly
		foreach (Transform item in _carGameObject.transform)
		{
			GameObject child = item.gameObject;

			// disable hinge and spring
			if (child.GetComponent<HingeJoint2D>() && (child.name != "Helmet"))
				child.GetComponent<HingeJoint2D>().enabled = false;
			if (child.GetComponent<SpringJoint2D>())
				child.GetComponent<SpringJoint2D>().enabled = false;

			Rigidbody2D childRb = child.GetComponent<Rigidbody2D>();

			// pieces fly
			if (childRb != null)
			{
				Vector2 dir = explosionPos - child.transform.position;
				dir = dir.normalized;
				childRb.AddForce(-dir * childRb.mass * 220, ForceMode2D.Impulse);
			}
		}

		// smoke
		count = 6;
		while (count > 0)
		{
			count--;
			Vector3 smokeSpawnPos = carBody.position;
			smokeSpawnPos.x += Random.Range(-20f, 20f);

			GameObject smoke = Instantiate(smokeTrail, smokeSpawnPos, Quaternion.identity);
			smoke.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-15000f, 15000f), Random.Range(0, 40000)), ForceMode2D.Impulse);
		}

		// The boss kill is reported to the mission 5 s after the final blast.
		yield return new WaitForSeconds(5);

		MissionManager.Instance.IncreaseConditionTypeBy(Utils.EndConditionType.KillBoss);
	}
}
