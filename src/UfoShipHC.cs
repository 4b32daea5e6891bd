/*
 * Drives a networked UFO that drops from above the level to its anchor origo, then sways sideways
 * and up and down along sine waves run by two coroutines. With isEvilUfo set it is a boss: it
 * fires a timed downward laser and loses one of 3 hp per bullet hit. After a surviving hit it
 * retreats upward for six seconds and redescends; on the last hit it falls, explodes and credits a
 * KillBoss condition. Update, the coroutines and the collision handler coordinate through shared
 * flags, and the server syncs origo and the start side through two dirty bits.
 */
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;
using Utils;

public partial class UfoShipHC : NetworkBehaviour
{

    public GameObject beamObj;
    public bool isEvilUfo;
    public float verticalAmplitude;
    public float horizontalAmplitude;
    public float verticalSpeed;
    public float horizontalSpeed;
    public float initialDescentSpeed;
    public ParticleSystem smokeParticleSystem;

    public GameObject	laserContainer;
    public GameObject	laserBeamTop;
    public GameObject	laser;
    public GameObject	laserChargingEffect;
    public GameObject	laserGroundHitEffect;
    public GameObject	explosionPrefab;
	public PolygonCollider2D polyCollider;

    /// <summary>
    /// Anchor point that the UFO descends to and sways around; synced with dirty bit 1.
    /// </summary>
    [SyncVar]
    private Vector3 origo;
    [SyncVar]
    private bool _startLeft;
    private Transform _transform;
    private bool _moveInSequenceFinished;
    private bool _landingSoundPlayed;
    private bool shooting;
    private bool laserChargeVisible;
    private int movementState;
    private int hp;
    private bool falling;
    private float hidingTime;
    /// <summary>
    /// Set by VerticalMovement once a retreat has lasted six seconds; Update consumes it to restart
    /// the entry sequence.
    /// </summary>
    private bool stopAllCoroutines;
    /// <summary>
    /// Set after each bullet hit and cleared when the next descent reaches origo.
    /// </summary>
    private bool immune;
    private bool exploding;
    private float explosionTimer;
    private float explosionAngle;
    private float explosionCount;
    private ParticleSystem _damageParticles;

    public GameObject ufoBossExplosionTrail;
    public GameObject crashSmoke;
    public GameObject ufoBossExplosionParticles;
    public GameObject ufoBossDamage;

    private void Awake()
    {
        _transform = transform;

        // Only the server, or a game without an active client, picks these values; the property
        // setters also mark them dirty for syncing.
        if (!NetworkClient.active || NetworkServer.active)
        {
            var startLeft = Random.Range(0, 2);
            Network_startLeft = startLeft == 0 ? true : false;
            Networkorigo = _transform.position;
        }

        // Every instance starts 30 units above half the level height and descends to origo in
        // Update.
        _transform.position = new Vector3(origo.x, GlobalConstants.LevelHeightInPixels / 2f + 30f, origo.z);
        if(beamObj)
            beamObj.SetActive(false);

        if (isEvilUfo)
        {
            // With three hp, the first two bullet hits trigger a retreat and the third destroys
            // the boss.
            hp = 3;
            MissionManager mm = SingletonBase<MissionManager>.Instance;
            mm.Mission.UseAlternativeCarPool = false;
            mm.Mission.UseCustomSpawnInterval = false;

            _damageParticles = Instantiate(ufoBossDamage).GetComponent<ParticleSystem>();
            _damageParticles.transform.parent = transform;
            // Parked far off at x 1000 and stopped until a hit moves it to the impact point.
            _damageParticles.transform.position = new Vector3(1000, 0, 0);
            _damageParticles.Stop();
        }
    }

    private void OnDisable()
    {
        if (beamObj)
            beamObj.SetActive(false);
    }

    /// <summary>
    /// With the default of 16, the laser shows while the timer runs from 16 down to 8, nothing
    /// shows until 2.4, and the charge effect runs until 0, when it fires again. Because
    /// shootingTimer starts at 8, the first shot comes 8 seconds into ShootingPattern.
    /// </summary>
    public float shootDelay = 16f;
    public float shootingTimer = 8f;
    private float explosionRadius = 20f;
    /// <summary>
    /// False while the boss retreats after a hit, which switches VerticalMovement to its hiding
    /// motion.
    /// </summary>
    private bool continuousTime = true;

    // Update is called once per frame
    void Update()
    {
        if (Time.timeScale == 0)
            return;

        if (!_landingSoundPlayed)
        {
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("ufo_approaching", 0.35f);
            _landingSoundPlayed = true;
        }

        if (!_moveInSequenceFinished)
        {
            // MoveTowards returns origo exactly once the remaining distance fits in one step, so
            // the exact Equals check below does become true.
            _transform.position = Vector3.MoveTowards(_transform.position, origo, Time.deltaTime * initialDescentSpeed);
            if (_transform.position.Equals(origo))
            {
                if(beamObj)
                {
                    beamObj.SetActive(true);
                    SingletonBase<AudioManager>.Instance.FXPlayOneShot("ufo_open_beam", 0.05f);
                }
                // Each frame the vertical coroutine writes only y and the horizontal one only x,
                // so the two waves combine.
                StartCoroutine(HorizontalMovement());
                StartCoroutine(VerticalMovement());
                _moveInSequenceFinished = true;

                if(isEvilUfo)
                {
                    // The boss becomes hittable again after each descent, and the mission flags
                    // set during a retreat are switched back off.
                    immune = false;
                    var gameManager = SingletonBase<GameManager>.Instance;
                    MissionManager mm = SingletonBase<MissionManager>.Instance;
                    mm.Mission.UseAlternativeCarPool = false;
                    mm.Mission.UseCustomSpawnInterval = false;

                    SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot("AlienRobot_Laugh1", "AlienRobot_Laugh2", "AlienRobot_Laugh3");

                    StartCoroutine(ShootingPattern());
                }
            }
        }

        // This runs after the descent block. On the frame the flag is seen, every coroutine stops
        // and the entry sequence is re-armed, so the next frame starts a new descent from the
        // current position back to origo, which restarts movement and shooting.
        if(stopAllCoroutines)
        {
            stopAllCoroutines = false;
            hidingTime = 0;
            continuousTime = true;
            verticalAmplitude = 10;
            _moveInSequenceFinished = false;
            StopAllCoroutines();
        }
        
    }

    private IEnumerator VerticalMovement()
    {
        // Starting at PI puts sin at 0, so the UFO begins at origo.y and first moves down.
        var t = Mathf.PI;
        while(true)
        {

            if(continuousTime)
            {
                t += Time.deltaTime * verticalSpeed;
            }
            else
            {
                // During a retreat the phase advances three times faster but stops once sin
                // exceeds 0.8, parking the UFO near the top of its swing.
                if(Mathf.Sin(t) > 0.8f)
                {
                }
                else
                {
                    t += Time.deltaTime * verticalSpeed * 3;
                }
                
                // While above origo the swing also widens by 60 per second until it passes 300.
                // From 10 that takes about (300 - 10) / 60 = 4.8 s, and with sin held near 0.8 the
                // UFO ends about 240 above origo.
                if(Mathf.Sin(t) > 0 && verticalAmplitude < 300)
                {
                    verticalAmplitude += Time.deltaTime * 60;
                }
                hidingTime += Time.deltaTime;

                // After six seconds of retreat, this flag makes Update stop the coroutines and
                // start the redescent.
                if(hidingTime > 6)
                {
                    stopAllCoroutines = true;
                }
            }
            
            float v = Mathf.Sin(t) * verticalAmplitude;
            _transform.position = new Vector3(_transform.position.x, origo.y + v, 0);
            yield return 0;
        }
    }

    private IEnumerator HorizontalMovement()
    {
        float t;
        // Phases 0 and PI both start at origo.x, but sin rises from 0 and falls from PI, so a true
        // _startLeft moves left first.
        if (_startLeft)
        {
            t = Mathf.PI;
        }
        else
        {
            t = 0;
        }
        

        while(true)
        {
            t += Time.deltaTime * horizontalSpeed;
            float v = Mathf.Sin(t) * horizontalAmplitude;
            _transform.position = new Vector3(origo.x + v, _transform.position.y, 0);
            yield return 0;
        }
    }

    private IEnumerator ShootingPattern()
    {
        while(true)
        {
            shootingTimer -= Time.deltaTime;

            // The else-if order allows one state change per frame: hide the laser halfway through
            // the delay, show the charge effect at 2.4, then fire at 0 and reset the timer.
            if(shootingTimer <= shootDelay/2 && shooting)
            {
                HideLaser();

            }
            else if(shootingTimer <= 2.4f && !laserChargeVisible)
            {
                ShowPreShootingEffect();
            }
            else if(shootingTimer <= 0 && !shooting)
            {
                HidePreShootinEffect();
                ShowLaser();
                shootingTimer = shootDelay;
            }
            if(shooting)
            {
                // While the laser is on, it is stretched each frame from laserBeamTop down to
                // whatever the ray hits first. If the ray hits nothing, the laser keeps its last
                // size.
                RaycastHit2D	hit = Physics2D.Raycast (laserBeamTop.transform.position, Vector2.down);

                if(hit.collider != null)
                {

                    // Example: a top at y 200 and a hit at y 50 give distance 150, the laser
                    // centred at y 125 with y scale 150, and the ground effect at y 55.
                    float distance = Mathf.Abs(hit.point.y - laserBeamTop.transform.position.y);
                    laser.transform.position = new Vector3(laser.transform.position.x, laserBeamTop.transform.position.y - distance/2, 0);
                    laser.transform.localScale = new Vector3(laser.transform.localScale.x, distance, 1);
                    laserGroundHitEffect.transform.position = new Vector2(laserBeamTop.transform.position.x, laserBeamTop.transform.position.y - distance + 5f);

                    HelmetBehavior hb = hit.collider.gameObject.GetComponent<HelmetBehavior>();
                    if(hb != null)
                    {
                        hb.KillPlayer();
                    }
                }
            }
            yield return 0;
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // Bullets count only for the boss, only while it is not immune and still has hp.
        if (isEvilUfo && !immune && coll.gameObject.CompareTag("Bullet") && hp > 0)
        {
            Debug.Log("Ufo took a hit");
            hp--;
            // Every hit cancels the laser and the charge and restarts the full shot delay.
            HideLaser ();
            HidePreShootinEffect ();
            shootingTimer = shootDelay;
            var explosion = Instantiate(explosionPrefab, coll.transform.position, Quaternion.identity);
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("Explo_Small_LargeEnergyRifle");

            if (hp > 0)
            {
                SingletonBase<AudioManager>.Instance.FXPlayOneShot("AlienRobot_Hurt");

                Vector3 bulletPosition = coll.transform.position;
                Vector3 ufoPosition = transform.position;

                Vector3 distance = bulletPosition - ufoPosition;

                // Places the damage particles 10 percent of the way from the bullet toward the UFO
                // centre: a bullet at (100, 0) and a UFO at (0, 0) give (90, 0).
                _damageParticles.transform.position = bulletPosition + (0.1f * (ufoPosition - bulletPosition));
                _damageParticles.Play();

                GameManager gameManager = SingletonBase<GameManager>.Instance;
                MissionManager mm = SingletonBase<MissionManager>.Instance;
                // These mission flags stay on through the retreat and are cleared when the boss
                // finishes its next descent.
                mm.Mission.UseAlternativeCarPool = true;
                mm.Mission.UseCustomSpawnInterval = true;
                continuousTime = false;
            }
            else
            {
                // With the flag cleared here and VerticalMovement stopped, nothing can make Update
                // stop the Explode coroutine started below.
                stopAllCoroutines = false;
                hidingTime = 0;
                continuousTime = true;
                verticalAmplitude = 10;
                StopAllCoroutines();

                Rigidbody2D	rigidbody = GetComponent<Rigidbody2D>();
                // The falling boss becomes a dynamic body with light gravity and spins. It also
                // gets an impulse toward x 0 whose velocity change is -x/5, so at x 150 it is -30.
                rigidbody.isKinematic = false;
                rigidbody.gravityScale = 0.2f;
                rigidbody.AddTorque(rigidbody.mass * 800f);
                Vector2 direction = Vector2.zero;
                direction.x = -_transform.position.x;
                rigidbody.AddForce(rigidbody.mass * direction/5, ForceMode2D.Impulse);

                _transform.gameObject.layer = 21;
                StartCoroutine(Explode());
            }
            // Set after every hit, including the last, so further bullets are ignored until the
            // next descent clears it.
            immune = true;
        }
        else if(isEvilUfo && coll.gameObject.tag.Equals("Ground"))
        {
            if(!exploding)
            {
                SingletonBase<AudioManager>.Instance.FXPlayOneShot("Explo_Medium_Vehicle4");
            }
                

            exploding = true;
        }
	}

    private IEnumerator Explode()
    {
        // Finds the scene controller by name and sets _immuneHelmet on the helmet of the first car
        // whose GetPlayer returns 1.
        var levelController = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();

        foreach (CarBehavior car in levelController.cars)
        {
            if (car.GetPlayer() == 1)
            {
                car.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet = true;
                break;
            }
        }

        SingletonBase<AudioManager>.Instance.FXPlayOneShot("robotboss_RoBossShutDown");
        

        crashSmoke.SetActive(true);

        // Up to 60 small blasts go off, one every 0.15 s (9 s at most), scattered within 40 units
        // sideways and 20 vertically. The loop ends early once the UFO falls to y -150.
        var explosionCount = 60;
        while (explosionCount > 0 && _transform.position.y > -150)
        {
            explosionCount--;
            var explosionPosition = _transform.position + new Vector3(Random.Range(-40f, 40f), Random.Range(-20f, 20f), 0);
            var explosion = Instantiate(explosionPrefab, explosionPosition, Quaternion.identity);
            explosion.transform.parent = _transform.parent;
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_explosion3", 1f, Random.Range(0.7f, 1f));
            yield return new WaitForSeconds(0.15f);
        }

        SingletonBase<AudioManager>.Instance.FXPlayOneShot("Explo_Medium_Vehicle4", 2f, Random.Range(0.7f, 1f));

        // Ten debris trails are parented to the UFO and thrown upward. The y range uses the
        // integer Random.Range, so it runs from 30000 to 59999.
        var ufoExplosionTrailCount = 10;

        while (ufoExplosionTrailCount > 0)
        {
            ufoExplosionTrailCount--;
            var explosionPosition = _transform.position;
            explosionPosition.x += Random.Range(-20f, 20f);
            var ufobossexplosiontrail = Instantiate(ufoBossExplosionTrail, explosionPosition, Quaternion.identity);
            ufobossexplosiontrail.transform.parent = _transform;
            ufobossexplosiontrail.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-9000f, 9000f), Random.Range(30000, 60000)), ForceMode2D.Impulse);
        }

        //Large explosion prefab
        var ufobossexplosionparticles = Instantiate(ufoBossExplosionParticles, _transform.position, Quaternion.Euler(new Vector3(-90, 0, 0)));
        var particleSystemBoom = ufobossexplosionparticles.GetComponent<ParticleSystem>();
        ufobossexplosionparticles.transform.parent = _transform;
        particleSystemBoom.Play();

        yield return new WaitForSeconds(3);

        var gameManager = SingletonBase<GameManager>.Instance;
        SingletonBase<MissionManager>.Instance.IncreaseConditionTypeBy(EndConditionType.KillBoss, 1);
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
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("LaserBeam_Charge_Loop1", 0.35f);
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

    public Vector3 Networkorigo
    {
        get
        {
            return origo;
        }

        [param: In]
        set
        {
            // SetSyncVar stores the value and marks dirty bit 1, so the next OnSerialize sends
            // origo.
            SetSyncVar(value, ref origo, 1u);
        }
    }

    public bool Network_startLeft
    {
        get
        {
            return _startLeft;
        }

        [param: In]
        set
        {
            SetSyncVar(value, ref _startLeft, 2u);
        }
    }

    /// <summary>
    /// Initial sends (forceAll) write both values with no mask. Otherwise the dirty mask is written
    /// once, before the first changed value, followed by the changed values in bit order. With
    /// nothing dirty the mask is still written and false is returned.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(origo);
            writer.Write(_startLeft);
            return true;
        }
        bool flag = false;
        if ((syncVarDirtyBits & 1u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(origo);
        }
        if ((syncVarDirtyBits & 2u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(_startLeft);
        }
        if (!flag)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        // Reads must follow the writer's order, origo first and then _startLeft. Example: mask 2
        // skips origo and reads only the bool.
        if (initialState)
        {
            origo = reader.ReadVector3();
            _startLeft = reader.ReadBoolean();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            origo = reader.ReadVector3();
        }
        if ((num & 2) != 0)
        {
            _startLeft = reader.ReadBoolean();
        }
    }

    private void UNetVersion()
    {
    }
}
