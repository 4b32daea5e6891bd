/*
 * Drives a flying saucer that descends from above the level to a synced anchor point, then sways
 * around that point along sine curves. Setting isEvilUfo turns it into a boss with three hit
 * points. The boss also runs a repeating laser cycle that kills any helmet under the beam, and
 * retreats upward after each non-fatal hit. Retreat works through flags shared between the
 * collision handler, the movement coroutines and Update, which later restarts the descent. The
 * anchor and the start side are written on the server, or when no client is active, and are
 * carried to clients by the dirty-bit serializer at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class UfoShip : NetworkBehaviour 
{
    public GameObject beamObj;
    public bool isEvilUfo;
    public float verticalAmplitude;
    public float horizontalAmplitude;
    public float verticalSpeed;
    public float horizontalSpeed;
    public float initialDescentSpeed;
    public ParticleSystem smokeParticleSystem;

    public GameObject laserContainer;
    public GameObject laserBeamTop;
    public GameObject laser;
    public GameObject laserChargingEffect;
    public GameObject laserGroundHitEffect;
    public GameObject explosionPrefab;
    public PolygonCollider2D polyCollider;

    /// <summary>
    /// Never read or written by the shown code.
    /// </summary>
    private bool _destroy;
    /// <summary>
    /// Anchor point of all movement: the descent targets it, and both sway coroutines add their
    /// offsets to it.
    /// </summary>
    [SyncVar] private Vector3 origo;
    [SyncVar] private bool _startLeft;

    private Transform _transform;
    private bool _moveInSequenceFinished;
    private bool _landingSoundPlayed;

    bool shooting;
    /// <summary>
    /// Full length of one laser cycle in seconds. The beam stays on for the first half, and
    /// charging starts 2.4 seconds before the next shot.
    /// </summary>
    private float shootDelay = 16f;
    /// <summary>
    /// Starts at half of shootDelay, so the first shot fires 8 seconds after ShootingPattern
    /// starts, with the charge effect showing from 5.6 seconds.
    /// </summary>
    private float shootingTimer = 8f;

    private float explosionRadius = 20f;
    /// <summary>
    /// When false, VerticalMovement switches to its retreat mode, which climbs and widens until the
    /// timed restart.
    /// </summary>
    private bool continuousTime = true;
    bool laserChargeVisible;

    int movementState;

    private int hp;
    private bool falling;

    private float hidingTime;

    /// <summary>
    /// Set from the retreat coroutine and consumed in Update, which does the actual stopping and
    /// reset.
    /// </summary>
    private bool stopAllCoroutines;

    /// <summary>
    /// Set after every counted hit and cleared only when a new descent reaches origo, so each
    /// appearance can take at most one hit.
    /// </summary>
    private bool immune;

    private bool exploding;
    private float explosionTimer;
    private float explosionAngle;
    private float explosionCount;

    public GameObject ufoBossExplosionTrail;
    public GameObject crashSmoke;
    public GameObject ufoBossExplosionParticles;

    public GameObject ufoBossDamage;
    ParticleSystem _damageParticles;

    private void Awake()
    {   
        _transform = transform;
        // Only the server, or a game with no active client, picks the start side and anchor;
        // clients rely on the synced values.
        if (!NetworkClient.active || NetworkServer.active)
	    {
			int startLeft = UnityEngine.Random.Range (0, 2);
			// Range(0, 2) on ints returns 0 or 1, giving an even chance of either side.
			Network_startLeft = startLeft == 0 ? true : false;
             Networkorigo = _transform.position;
        }

        // Places the ship 30 units above half the level height, at the anchor's x and z, so Update
        // can fly it down.
        _transform.position = new Vector3(origo.x, Utils.GlobalConstants.LevelHeightInPixels / 2f + 30f, origo.z);

       
        if (beamObj)
        {
            beamObj.SetActive(false);
        }

        if (isEvilUfo)
        {
            hp = 3;
            GameManager gm = GameManager.Instance;
            if(MissionManager.Instance.Mission != null)
            {
                MissionManager.Instance.Mission.UseAlternativeCarPool = false;
                MissionManager.Instance.Mission.UseCustomSpawnInterval = false;
            }
            
            _damageParticles = GameObject.Instantiate(ufoBossDamage).GetComponent<ParticleSystem>();
            _damageParticles.transform.parent = this.transform;
            // Parked far away and stopped until a hit moves it next to the impact.
            _damageParticles.transform.position = new Vector3(1000f, 0f,0f);
            _damageParticles.Stop();
        }
    }

    private void OnDisable()
    {
        if (beamObj)
        {
            beamObj.SetActive(false);
        }
    }

    private void Update()
    {
        // Skips all work while time is frozen, so the descent and the timers do not advance.
        if (Time.timeScale == 0)
            return;

        if (!_landingSoundPlayed)
        {
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("ufo_approaching", 0.35f, 1f, 0f, false);
            _landingSoundPlayed = true;
        }

        if (!_moveInSequenceFinished)
        {
            // MoveTowards lands exactly on origo, so the Equals check below becomes true once the
            // ship arrives.
            _transform.position = Vector3.MoveTowards(_transform.position, origo, Time.deltaTime * initialDescentSpeed);

            if (_transform.position.Equals(origo))
            {
                if (beamObj)
                {
                    beamObj.SetActive(true);
                    SingletonBase<AudioManager>.Instance.FXPlayOneShot("ufo_open_beam", 0.05f, 1f, 0f, false);
                }
                StartCoroutine(HorizontalMovement());
                StartCoroutine(VerticalMovement());
                _moveInSequenceFinished = true;

                if (isEvilUfo)
                {
                    immune = false;
                    if (MissionManager.Instance.Mission != null)
                    {
                        MissionManager.Instance.Mission.UseAlternativeCarPool = false;
                        MissionManager.Instance.Mission.UseCustomSpawnInterval = false;
                    }
                    
                    SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[]{"AlienRobot_Laugh1","AlienRobot_Laugh2","AlienRobot_Laugh3"});
                    StartCoroutine(ShootingPattern());
                }
                
            }
        }

        // Placed after the descent block, so a restart begins the new descent on the next frame,
        // from wherever the ship is. The amplitude goes back to 10 for the new appearance.
        if (stopAllCoroutines)
        {
            stopAllCoroutines = false;
            hidingTime = 0;
            continuousTime = true;
            verticalAmplitude = 10f;
            _moveInSequenceFinished = false;
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// Vertical sway. The phase starts at PI, where the sine is 0, so the ship starts at origo.y
    /// and first dips down. In retreat mode the phase runs three times faster but freezes once the
    /// sine passes 0.8. While the sine is positive the amplitude grows by 60 per second up to 300,
    /// lifting the ship well above its anchor. After 6 seconds it asks Update for a restart.
    /// </summary>
    IEnumerator VerticalMovement()
    {
        float verticalTime = Mathf.PI;
        float verticalValue;
        while (true)
        {
            if (continuousTime)
            {               
                verticalTime += Time.deltaTime * verticalSpeed;               
            }
            else
            {
                if (Mathf.Sin(verticalTime) > 0.8f)
                {
                    
                }
                else
                    verticalTime += Time.deltaTime * verticalSpeed * 3;
                if (Mathf.Sin(verticalTime) > 0 && verticalAmplitude < 300)
                {
                    verticalAmplitude += Time.deltaTime * 60;
                }

                hidingTime += Time.deltaTime;

                if(hidingTime > 6f)
                {
                    stopAllCoroutines = true;
                }
            }
            verticalValue = Mathf.Sin(verticalTime) * verticalAmplitude;
            _transform.position =
                new Vector3(_transform.position.x, origo.y + verticalValue, 0);
            yield return 0;
        }
    }

    /// <summary>
    /// Horizontal sway. A start phase of PI instead of 0 mirrors the path, so the ship first heads
    /// the other way.
    /// </summary>
    IEnumerator HorizontalMovement()
    {
        float horizontalTime = _startLeft ? Mathf.PI : 0;

        float horizontalValue;

        while (true)
        {
            horizontalTime += Time.deltaTime * horizontalSpeed;
            horizontalValue = Mathf.Sin(horizontalTime) * horizontalAmplitude;
            _transform.position =
                new Vector3(origo.x + horizontalValue, _transform.position.y, 0);

            yield return 0;
        }
    }

    /// <summary>
    /// Each frame the timer drops and at most one branch runs, checked in this order: hide the beam
    /// at half the delay, show the charge effect at 2.4 seconds, fire at 0 and reset to 16.
    /// Example: after firing, the timer reads 16, the beam hides at 8, charging shows at 2.4, and
    /// the next shot fires at 0.
    /// </summary>
    IEnumerator ShootingPattern()
    {
        while (true)
        {
            shootingTimer -= Time.deltaTime;
            if (shootingTimer <= shootDelay/2 && shooting)
            {
                HideLaser();                
            }   
            else if (shootingTimer <= 2.4f && !laserChargeVisible)
            {
                ShowPreShootingEffect();
            }
            else if (shootingTimer <= 0 && !shooting)
            {
                HidePreShootinEffect();
                ShowLaser();                
                shootingTimer = shootDelay;                
            }
           
            if(shooting)
            {
                // Measures straight down from the beam top to the first collider, then fits the
                // beam to that gap. It is placed at the midpoint, its y scale is set to the
                // distance, and the hit effect sits 5 units above the hit point.
                RaycastHit2D hit = Physics2D.Raycast(laserBeamTop.transform.position, Vector2.down);
                           
                if(hit.collider != null)
                {
                    float distance = Mathf.Abs(hit.point.y - laserBeamTop.transform.position.y);
                    laser.transform.position =new Vector3(laser.transform.position.x,laserBeamTop.transform.position.y - distance/2,0);
                    laser.transform.localScale = new Vector3(laser.transform.localScale.x, distance, 1f);
                    laserGroundHitEffect.transform.position = new Vector2(laserBeamTop.transform.position.x, laserBeamTop.transform.position.y - distance + 5);
                    HelmetBehavior helmet = hit.collider.gameObject.GetComponent<HelmetBehavior>();
                    if(helmet != null)
                    {
                        helmet.KillPlayer();
                    }
                }
            }
            yield return 0;
        }
    }


    void OnCollisionEnter2D(Collision2D coll)
    {
        // Counts a bullet only on a boss that has hit points left and is not immune. Every counted
        // hit resets the laser, so the next shot comes a full 16 seconds later.
        if (isEvilUfo && !immune && coll.gameObject.CompareTag("Bullet") && hp > 0)
        {
            Debug.Log("Ufo took a hit");
            hp--;
            HideLaser();
            HidePreShootinEffect();
            shootingTimer = shootDelay;
            GameObject obj = Instantiate(explosionPrefab, coll.transform.position, Quaternion.identity);
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("Explo_Small_LargeEnergyRifle", 1f, 1f, 0f, false);
            if(hp > 0)
            {
                SingletonBase<AudioManager>.Instance.FXPlayOneShot("AlienRobot_Hurt", 1f, 1f, 0f, false);
                Vector3 bulletPos = coll.transform.position;
                Vector3 shipPos = transform.position;
                Vector3 dir = bulletPos - shipPos;
                
                
                // Places the damage smoke 10% of the way from the bullet toward the ship's centre.
                _damageParticles.transform.position = bulletPos + 0.1f * (shipPos - bulletPos);
                _damageParticles.Play();
                if (MissionManager.Instance.Mission != null)
                {
                    MissionManager.Instance.Mission.UseAlternativeCarPool = true;
                    MissionManager.Instance.Mission.UseCustomSpawnInterval = true;
                }
                
                // Sends the ship into retreat; the mission overrides set above stay on until the
                // next descent finishes.
                continuousTime = false;
            }
            else
            {
                // Final hit: clears the retreat state and stops the sway and laser coroutines. It
                // then hands the ship to physics with light gravity, a spin, and a sideways
                // impulse of mass times minus x over 5, which pushes it toward x = 0.
                stopAllCoroutines = false;
                hidingTime = 0;
                continuousTime = true;
                verticalAmplitude = 10f;
                StopAllCoroutines();
                Rigidbody2D rb = GetComponent<Rigidbody2D>();
                rb.isKinematic = false;
                rb.gravityScale = 0.2f;
                rb.AddTorque(rb.mass * 800);
                Vector2 forza = Vector2.zero;
                forza.x = -_transform.position.x;
                rb.AddForce(rb.mass * forza / 5 , ForceMode2D.Impulse);
                _transform.gameObject.layer = 21;
               
                StartCoroutine(Explode());
               
                
            }
            immune = true;
        }
        else if (isEvilUfo && coll.gameObject.tag.Equals("Ground"))
        {
            if(!exploding)
            {
                SingletonBase<AudioManager>.Instance.FXPlayOneShot("Explo_Medium_Vehicle4", 1f, 1f, 0f, false);
            }
            exploding = true;
            
        }
        
        
    }

   
    /// <summary>
    /// Makes the helmet of the first car whose GetPlayer() returns 1 immune, then spawns explosions
    /// 0.15 seconds apart. This stops after 60 of them, about 9 seconds, or earlier once the ship
    /// sinks to y = -150. It then throws 10 debris pieces with random upward impulses and plays the
    /// burst particles. After 3 more seconds it counts one KillBoss toward the mission.
    /// </summary>
    IEnumerator Explode()
    {
        BaseScene _levelController = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();            
        foreach (CarBehavior car in _levelController.cars)
        {
            if(car.GetPlayer() == 1)
            {
                car.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet = true;
                break;
            }
        }
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("robotboss_RoBossShutDown", 1f, 1f, 0f, false);
        crashSmoke.SetActive(true);
        int counter = 60;
        while (counter > 0 && _transform.position.y > -150)
        {
            counter--;
            Vector3 pos = _transform.position + new Vector3(UnityEngine.Random.Range(-40f, 40f),UnityEngine.Random.Range(-20f, 20f),0);
            GameObject expl = (GameObject)Instantiate(explosionPrefab, pos , Quaternion.identity);
            expl.transform.parent = _transform.parent;
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_explosion3", 1f, UnityEngine.Random.Range(0.7f,1f), 0f, false);
            yield return new WaitForSeconds(.15f);
        }
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("Explo_Medium_Vehicle4", 2f, UnityEngine.Random.Range(0.7f, 1f), 0f, false);
        int counter2 = 10;
        while (counter2 > 0)
        {
            counter2--;

            Vector3 posn = _transform.position;
            posn = new Vector3(posn.x + UnityEngine.Random.Range(-20f, 20f), posn.y, posn.z);

            GameObject litter = Instantiate(ufoBossExplosionTrail, posn, Quaternion.identity);
            litter.transform.parent = _transform;
            Rigidbody2D rb = litter.GetComponent<Rigidbody2D>();

            
            rb.AddForce(new Vector2(UnityEngine.Random.Range(-9000f, 9000f), UnityEngine.Random.Range(30000, 60000)), ForceMode2D.Impulse);
        }

        ParticleSystem partikle = Instantiate(ufoBossExplosionParticles, _transform.position, Quaternion.Euler(new Vector3(-90, 0, 0))).GetComponent<ParticleSystem>();
        partikle.transform.parent = _transform;
        partikle.Play();

        yield return new WaitForSeconds(3);
        MissionManager.Instance.IncreaseConditionTypeBy(Utils.EndConditionType.KillBoss, 1) ;
    }
    

    private void HidePreShootinEffect()
    {
        laserChargingEffect.SetActive(false);
        laserChargeVisible = false;
    }

    private void ShowPreShootingEffect()
    {
        laserChargingEffect.SetActive(true);
        laserChargeVisible = true;
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("LaserBeam_Charge_Loop1", 0.35f, 1f, 0f, false);
    }

    private void HideLaser()
    {
        laserContainer.SetActive(false);
        shooting = false;
    }

    private void ShowLaser()
    {
        laserContainer.SetActive(true);
        shooting = true;
    }
	void UNetVersion ()
	{
	}

	/// <summary>
	/// Setter marks dirty bit 1, which OnSerialize uses to send origo.
	/// </summary>
	public Vector3 Networkorigo {
		get {
			return origo;
		}
		[param: System.Runtime.InteropServices.In]
		set {
			SetSyncVar (value, ref origo, 1u);
		}
	}

	/// <summary>
	/// Setter marks dirty bit 2 for _startLeft.
	/// </summary>
	public bool Network_startLeft {
		get {
			return _startLeft;
		}
		[param: System.Runtime.InteropServices.In]
		set {
			SetSyncVar (value, ref _startLeft, 2u);
		}
	}

	/// <summary>
	/// A full sync writes both values with no mask. Otherwise the dirty mask is written once,
	/// followed only by the changed values, and the return value tells whether anything changed.
	/// For example, when only _startLeft changed, the bits are 2, so the output is the mask 2
	/// followed by the bool.
	/// </summary>
	public override bool OnSerialize (NetworkWriter writer, bool forceAll)
	{
		if (forceAll) {
			writer.Write (origo);
			writer.Write (_startLeft);
			return true;
		}
		bool flag = false;
		if ((syncVarDirtyBits & 1u) != 0u) {
			if (!flag) {
				writer.WritePackedUInt32 (syncVarDirtyBits);
				flag = true;
			}
			writer.Write (origo);
		}
		if ((syncVarDirtyBits & 2u) != 0u) {
			if (!flag) {
				writer.WritePackedUInt32 (syncVarDirtyBits);
				flag = true;
			}
			writer.Write (_startLeft);
		}
		if (!flag) {
			writer.WritePackedUInt32 (syncVarDirtyBits);
		}
		return flag;
	}

	/// <summary>
	/// Must read in the same order OnSerialize writes: both values on the initial state, otherwise
	/// the mask and then only the flagged values.
	/// </summary>
	public override void OnDeserialize (NetworkReader reader, bool initialState)
	{
		if (initialState) {
			origo = reader.ReadVector3 ();
			_startLeft = reader.ReadBoolean ();
			return;
		}
		int num = (int)reader.ReadPackedUInt32 ();
		if ((num & 1) != 0) {
			origo = reader.ReadVector3 ();
		}
		if ((num & 2) != 0) {
			_startLeft = reader.ReadBoolean ();
		}
	}
}
