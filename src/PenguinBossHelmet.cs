/*
 * Controls the penguin boss's helmet as a HelmetBehavior. When player 1 owns it, it acts as an
 * ordinary vehicle with doubled tyre speed and one hit point; otherwise it is the boss with six.
 * On the boss, each KillPlayer call removes a hit point unless _immune is set, and the remaining
 * count picks a reaction: damage sprites and an arm swing, a phase change that blows off the body
 * and hands control to the head, short immunity windows, or a final explosion that reports the
 * kill. setForceField ties the shield's alpha to _immune, and each reaction raises the shield and
 * lowers it after a delay, so hits inside that window are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PenguinBossHelmet : HelmetBehavior {
	public GameObject energyShield;
	
	public GameObject explosionPrefab;
	public GameObject energyShieldDamage;
	public Rigidbody2D beakTop;
	public Rigidbody2D beakBottom;

	public PenguinBossArm arm;
	public PenguinBossHead head;

	public ParticleSystem damageShards;
	public ParticleSystem damagePenguins;
	public ParticleSystem damageSmoke;

	/// <summary>
	/// Six hit points mean six hits on the boss: the count goes 5, 4, 3, 2, 1 and then 0, where the
	/// boss explodes.
	/// </summary>
	private int _maxHp = 6;
	private int _hp = 1;

	private bool _isBoss = false;

	private bool _immune = false;

	private bool _exploding = false;

	private GameManager gman;

	private Transform _transform;

	public GameObject[] destructibleParts;
	public GameObject[] destructiblePartsHead;
	public GameObject bodyExplosion;
	public GameObject headExplosion;
	public Transform headExplosionPosition;
	public Transform bodyExplosionPosition;
	public SpriteRenderer bodySprite;
	public Sprite DamagedBody1;
	public Sprite DamagedBody2;
	public SpriteRenderer headSprite;
	public Sprite DamagedHead1;
	public Sprite DamagedHead2;
	public Transform damagedBodyAnimated;

	private float _explosionRadius;
	private float _explosionAngle;
	private int _explosionCount = 0;
	private float _explosionTimer = 0;
	private int _maxNumberOfExplosions = 12;
	private float _originalMinionSpawnTime = 5f;
	private float _minionSpawntimer = 5f;

	protected override void Start() {
		base.Start();
		this.gman = SingletonBase<GameManager>.Instance;
		this.setForceField();
		this._transform = this.transform;
		// Player 1 drives this helmet as a normal car; any other player value makes it the boss.
		if (_car.GetPlayer() == 1) {
			_car.tyreAngularVelocity *= 2f;
			this._hp = 1;
		} else {
			this._hp = this._maxHp;
			this._isBoss = true;
		}

		Invoke("Laugh", 0.25f);
	}

	protected override void Update() {
		base.Update();
		// Outside the band from -100 to 100 on x, forcedDirection is set by the side that was
		// crossed; inside the band the last value stays.
		if (_transform.position.x > 100) {
			_car.forcedDirection = 1;
		}
		if (_transform.position.x < -100) {
			_car.forcedDirection = -1;
		}
	}

	private void Laugh() {
		AudioManager.Instance.PlayRandomFXOneShot(new string[] { "penguinboss_laugh1", "penguinboss_laugh2", "penguinboss_laugh3" });
	}

	public override void KillPlayer() {
		// The immunity check comes first, so even a player-owned helmet ignores kills while its
		// shield flag is up.
		if (this._immune) {
			return;
		}
		if (!this._isBoss) {
			base.KillPlayer();
			return;
		}
		// For example, the first hit takes the count from 6 to 5, which switches to the first
		// damaged sprites and swings the arm in the default direction.
		this._hp--;
		switch (this._hp) {
			case 5:
				this.bodySprite.sprite = this.DamagedBody1;
				this.headSprite.sprite = this.DamagedHead1;
				this.StartCoroutine(this.DoSwingWithArm());
				break;
			case 4:
				this.damagedBodyAnimated.gameObject.SetActive(true);
				this.headSprite.sprite = this.DamagedHead2;
				this.StartCoroutine(this.DoSwingWithArm(-1));
				break;
			case 3:
				this.StartCoroutine(this.ChangePhase());
				break;
			case 2:
				StartCoroutine(SecondPhaseImmunity());
				break;
			case 1:
				StartCoroutine(SecondPhaseImmunity());
				break;
			case 0:
				this.StartCoroutine(this.Explode());
				break;
			// Any other count, such as a negative one, does nothing.
			default:
				return;
		}
	}

	private IEnumerator SecondPhaseImmunity() {
		this.setForceField(true);

		AudioManager.Instance.PlayRandomFXOneShot(new string[] { "robotboss_EyeHit1", "robotboss_EyeHit2" });
		AudioManager.Instance.PlayRandomFXOneShot(new string[] { "penguinboss_damage" });
		// With the collider off for the 4 s window, nothing can touch the helmet while the shield
		// is shown.
		this.GetComponent<PolygonCollider2D>().enabled = false;
		Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreen();
		if (this.energyShieldDamage != null) {
			Instantiate(this.energyShieldDamage, transform.position, Quaternion.identity);
		}

		yield return new WaitForSeconds(4f);
		this.setForceField();
		this.GetComponent<PolygonCollider2D>().enabled = true;
	}

	private IEnumerator DoSwingWithArm(int direction = 1) {
		this.setForceField(true);

		AudioManager.Instance.PlayRandomFXOneShot(new string[] { "robotboss_EyeHit1", "robotboss_EyeHit2" });
		AudioManager.Instance.PlayRandomFXOneShot(new string[] { "penguinboss_damage" });
		this.damageShards.Play();
		this.damagePenguins.Play();
		this.damageSmoke.Play();
		Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreen();
		if (this.energyShieldDamage != null) {
			Instantiate(this.energyShieldDamage, transform.position, Quaternion.identity);
		}
		this.arm.chargeSwing(direction);
		// The shield stays up for 9.5 s, presumably covering the arm's charge and swing.
		yield return new WaitForSeconds(9.5f);
		this.setForceField();
	}

	private IEnumerator ChangePhase() {
		// Zeroing drive, torque and forced direction holds the boss still while the body blows
		// apart.
		_car.tyreAngularVelocity = 0f;
		_car.bodyTorqueFactorAir = 0;
		_car.bodyTorqueFactorGround = 0;
		_car.forcedDirection = 0;

		this.setForceField(true);
		// Player 1's helmet is made immune for the whole phase change and cleared again at its
		// end.
		this.SetPlayerImmunity(true);
		
		AudioManager.Instance.PlayRandomFXOneShot(new string[] { "robotboss_EyeHit1", "robotboss_EyeHit2" });
		AudioManager.Instance.PlayRandomFXOneShot(new string[] { "penguinboss_damage" });
		Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreenWithCustomStrength(5f, 44f, 1.5f, 1);

		// Twenty explosions 0.15 s apart take 3 s; each is placed 20 to 100 units below the helmet
		// and parented to the helmet's parent, so it does not follow the helmet.
		for (int i = 20; i > 0; i--) {
			Vector3 explosionPosition = this._transform.position + new Vector3(Random.Range(-40f, 40f), Random.Range(-20f, -100f));
			GameObject _tmpExplosion = (GameObject)Instantiate(explosionPrefab, explosionPosition, Quaternion.identity);
			_tmpExplosion.transform.parent = this._transform.parent;
			AudioManager.Instance.FXPlayOneShot("mine_explosion3", 1f, Random.Range(0.7f, 1f));
			yield return new WaitForSeconds(0.15f);
		}

		Instantiate(this.bodyExplosion, this.bodyExplosionPosition.position, Quaternion.identity);

		AudioManager.Instance.FXPlayOneShot("Explo_Medium_Vehicle4", 2f, Random.Range(0.7f, 1f));
		AudioManager.Instance.FXPlayOneShot("Firework_explosion_big", 2f, Random.Range(0.7f, 1f));
		Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreenWithCustomStrength(1.5f,66f,9.5f,0);
		foreach (GameObject destructibleLimb in this.destructibleParts) {
			destructibleLimb.SetActive(false);
		}

		// The head takes over from here; StartPhaseTwo ignores repeat calls.
		this.head.StartPhaseTwo();

		yield return new WaitForSeconds(10f);

		this.setForceField();

		this.SetPlayerImmunity(false);
	}

	private void SetPlayerImmunity(bool immunity) {
		// Only the first car owned by player 1 is changed.
		BaseScene sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
		foreach (CarBehavior tmpCar in sceneScript.cars) {
			if (tmpCar.GetPlayer() == 1) {
				tmpCar.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet = immunity;
				break;
			}
		}
	}

	private IEnumerator Explode() {
		this.SetPlayerImmunity(true);
		// _immune is set directly and never cleared, so KillPlayer returns early for the rest of
		// the fight.
		this._immune = true;

		this.head.DestroyEye();
		this.head.stopMoving();
		this.head.StartShaking();

		Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreenWithCustomStrength(5f, 44f, 1.5f, 1);
		AudioManager.Instance.PlayRandomFXOneShot(new string[] { "penguinboss_damage" });

		for (int i = 20; i > 0; i--) {
			Vector3 explosionPosition = this._transform.position + new Vector3(Random.Range(-40f, 40f), Random.Range(-40f, 0));
			GameObject _tmpExplosion = (GameObject)Instantiate(this.explosionPrefab, explosionPosition, Quaternion.identity);
			_tmpExplosion.transform.parent = this._transform.parent;
			AudioManager.Instance.FXPlayOneShot("mine_explosion3", 1f, Random.Range(0.7f, 1f));
			yield return new WaitForSeconds(0.15f);
		}

		Instantiate(this.headExplosion, this.headExplosionPosition.position, Quaternion.identity);

		yield return new WaitForSeconds(0.8f);

		Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreenWithCustomStrength(2f, 33f, 15f, 0);
		AudioManager.Instance.FXPlayOneShot("Explo_Medium_Vehicle4", 2f, Random.Range(0.7f, 1f));
		AudioManager.Instance.PlayRandomFXOneShot(new string[] { "penguinboss_death" });

		foreach (GameObject destructibleLimb in this.destructiblePartsHead) {
			destructibleLimb.SetActive(false);
		}

		//Explode surrounding enemies
		Vector3 origin = this._transform.position;
		// Every collider within 200 units with a Rigidbody2D is pushed away from the helmet.
		Collider2D[] Cols = Physics2D.OverlapCircleAll(origin, 200);
		foreach (Collider2D obj in Cols) {
			Rigidbody2D rb = obj.GetComponent<Rigidbody2D>();
			if (rb != null) {
				Vector2 dir = rb.position - (Vector2)this._transform.position;
				float magnitude = dir.magnitude;
				dir = new Vector2(dir.x, dir.y);
				dir = dir.normalized * magnitude;
				// The impulse is 18000 × mass, divided by the physics step ratio and then by
				// distance; anything closer than 50 counts as 20. For example, mass 1 at distance
				// 100 with equal steps gets 180, and mass 1 at distance 30 gets 900.
				float dist = dir.magnitude < 50f ? 20f : dir.magnitude;
				float forceAmount = 18000f * rb.mass / (Time.fixedDeltaTime / Utils.GlobalConstants.FixedDeltaTime) / dist; //Scales the maximum attraction to the mass ratio and the mass
				Vector2 force = dir.normalized * forceAmount;

				rb.AddForce(force, ForceMode2D.Impulse);
			}
		}

		// Hides every direct child of the helmet once the blast has been applied.
		foreach (Transform child in this._transform) {
			child.gameObject.SetActive(false);
		}

		yield return new WaitForSeconds(4f);
		// The kill is reported to the mission manager 4 s after the final blast.
		SingletonBase<MissionManager>.Instance.IncreaseConditionTypeBy(Utils.EndConditionType.KillBoss, 1);
	}
	/// <summary>
	/// Calling with no argument hides the shield and clears _immune; passing true shows it at full
	/// alpha and sets _immune, keeping the shield's RGB.
	/// </summary>
	private void setForceField(bool active = false) {
		if (active) {
			Color colorRef = this.energyShield.GetComponent<SpriteRenderer>().color;
			this.energyShield.GetComponent<SpriteRenderer>().color = new Color(colorRef.r, colorRef.g, colorRef.b, 1);
			this._immune = true;
		}
		else {
			Color colorRef = this.energyShield.GetComponent<SpriteRenderer>().color;
			this.energyShield.GetComponent<SpriteRenderer>().color = new Color(colorRef.r, colorRef.g, colorRef.b, 0);
			this._immune = false;
		}
	}
}
