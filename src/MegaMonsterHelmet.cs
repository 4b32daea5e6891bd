/*
 * Lets a car's helmet absorb hits instead of dying at once. Start hides the shield, stops the
 * particles and sets one hit point, or three plus boss mode when the current mission has
 * MissionVersion 1. KillPlayer ignores hits while _immune is set; a non-final hit shows the shield
 * and runs TakeDamage, which drives the car in a forced direction and then lowers the shield
 * again. The final hit either calls the base kill or, for the boss, runs Explode, which blows the
 * car apart and reports a KillBoss condition to MissionManager.
 */
using System.Collections;
using UnityEngine;

public class MegaMonsterHelmet : HelmetBehavior
{
    /// <summary>
    /// Hit points used only in boss mode; otherwise a single hit is fatal.
    /// </summary>
    private int _maxHp = 3;
    private int _hp = 1;

    public GameObject energyShield;
    public GameObject explosionPrefab;
    public GameObject blueStars;
    public ParticleSystem sparksParticles;
    public ParticleSystem smokeParticles;

    /// <summary>
    /// Cached emission modules; toggling their enabled flag starts and stops the sparks and smoke.
    /// </summary>
    private ParticleSystem.EmissionModule _sparks;
    private ParticleSystem.EmissionModule _smoke;

    public GameObject megaMonsterExplosion;
    private bool _isBoss = false;

    /// <summary>
    /// While true, KillPlayer returns at once; setForceField sets and clears it, and the boss
    /// explosion sets it for good.
    /// </summary>
    private bool _immune = false;

    private GameManager gman;

    private bool _exploding = false;

    private float _originalMinionSpawnTime = 5f;

    private float _minionSpawntimer = 5f;

    private Transform _transform;

    private float _explosionRadius;
    private float _explosionAngle;

    private int _explosionCount;

    private float _explosionTimer;

    private int _maxNumberOfExplosions = 12;
    

    protected override void Start()
    {
        base.Start();

        gman = GameManager.Instance;

        setForceField();

        _sparks = sparksParticles.emission;
        _smoke = smokeParticles.emission;

        _sparks.enabled = false;
        _smoke.enabled = false;

        _transform = transform;

        // Default of one hit, raised to _maxHp below for boss missions.
        _hp = 1;

        // The car whose GetPlayer() is 1 gets 30% more tyre angular velocity.
        if (_car.GetPlayer() == 1)
        {
            _car.tyreAngularVelocity *= 1.3f;
        }

        if (MissionManager.Instance.Mission != null && MissionManager.Instance.Mission.MissionVersion == 1)
        {
            _hp = _maxHp;

            _isBoss = true;
        }
    }

    public override void KillPlayer()
    {
        if (_immune) return;

        var gm = GameManager.Instance;

        _hp--;

        if (_hp <= 0)
        {
            if (_isBoss)
            {
                // Set before the coroutine so hits during the multi-second explosion sequence are
                // ignored.
                _immune = true;

                StartCoroutine(Explode());
            }
            else
            {
                base.KillPlayer();
            }
        }
        else
        {
            // Shield and immunity stay on until TakeDamage finishes, about six seconds later.
            setForceField(true);

            if (blueStars != null)
                Instantiate(blueStars, transform.position, Quaternion.identity);

            // Boss starts at 3: first hit leaves 2 and drives direction 1, second leaves 1 and
            // drives -1, third reaches 0 and explodes.
            StartCoroutine(TakeDamage(_hp == 2 ? 1 : -1));
        }
    }

    private IEnumerator TakeDamage(int dir)
    {
        _sparks.enabled = true;
        _smoke.enabled = true;

        yield return new WaitForSeconds(.5f);

        // Values are saved after the half-second delay and restored afterwards, so the car returns
        // to the settings it had when the forced drive began.
        var bodyTorqueTemp = _car.bodyTorqueFactorGround;
        var velocityTemp = _car.tyreAngularVelocity;
        _car.forcedDirection = dir;
        // Zero ground torque and 2.2 times tyre speed make the car bolt in the forced direction
        // for four seconds.
        _car.bodyTorqueFactorGround = 0;
        _car.tyreAngularVelocity *= 2.2f;

        yield return new WaitForSeconds(4);

        _car.forcedDirection = 0;
        _car.bodyTorqueFactorGround = bodyTorqueTemp;
        _car.tyreAngularVelocity = velocityTemp;

        _sparks.enabled = false;
        _smoke.enabled = false;

        yield return new WaitForSeconds(1.5f);

        // The extra 1.5 seconds keep the car immune just after it regains control.
        setForceField();
    }

    IEnumerator Explode()
    {
        // The scene manager is looked up only to reach its list of cars.
        var scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();

        foreach (var car in scene.cars)
        {
            if (car.GetPlayer() == 1)
            {
                // Only the first car with GetPlayer() equal to 1 gets _immuneHelmet set.
                car.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet = true;
                break;
            }
        }

        // Zeroing drive and torque stops the boss car from moving on its own during the sequence.
        _car.tyreAngularVelocity = 0f;
        _car.bodyTorqueFactorAir = 0f;
        _car.bodyTorqueFactorGround = 0f;

        // Twenty blasts 0.15 seconds apart take about three seconds, each up to 40 units to either
        // side and up to 40 below the helmet.
        for (var i = 20; i > 0; i--)
        {
            var randomPos = _transform.position +
                            new Vector3(Random.Range(-40f, 40f), Random.Range(-40f, 0f), 0);

            var explosion1 = Instantiate(explosionPrefab, randomPos, Quaternion.identity);

            explosion1.transform.parent = _transform.parent;

            AudioManager.Instance.FXPlayOneShot("mine_explosion3", 1,
                Random.Range(.7f, 1f), 0, false);

            yield return new WaitForSeconds(.15f);
        }


        for (var i = 2; i > 0; i--)
        {
            Instantiate(megaMonsterExplosion, _transform.position - new Vector3(0, 40, 0),
                Quaternion.identity);

            var explodingObject = _car.gameObject;

            foreach (Transform t in explodingObject.transform)
            {
                GameObject o = t.gameObject;

                // Joints are released so the parts fall apart, except a hinge on the child named
                // Helmet, which stays attached.
                if (o.GetComponent<HingeJoint2D>() && o.name != "Helmet")
                {
                    o.GetComponent<HingeJoint2D>().enabled = false;
                }

                if (o.GetComponent<SpringJoint2D>())
                {
                    o.GetComponent<SpringJoint2D>().enabled = false;
                }

                if (o.GetComponent<WheelJoint2D>())
                {
                    o.GetComponent<WheelJoint2D>().enabled = false;
                }

                var rb = o.GetComponent<Rigidbody2D>();

                if (rb != null)
                {
                    // After the 80-unit shift and negation the impulse points from a spot 80 below
                    // the helmet toward the part, flinging parts outward and upward; multiplying
                    // by mass gives every part the same 200 units/s change in velocity.
                    Vector2 dir = _transform.position - o.transform.position;
                    dir.y = dir.y - 80f;

                    dir = dir.normalized;

                    rb.AddForce(-dir * rb.mass * 200f, ForceMode2D.Impulse);
                }
            }

            yield return new WaitForSeconds(.4f);
        }

        // The KillBoss condition is counted only after the debris has had three seconds to fly.
        yield return new WaitForSeconds(3f);

        MissionManager.Instance.IncreaseConditionTypeBy(Utils.EndConditionType.KillBoss, 1);
    }

    /// <summary>
    /// Shows the shield at full alpha and sets immunity when active is true, otherwise makes it
    /// transparent and clears immunity.
    /// </summary>
    private void setForceField(bool active = false)
    {
        if (active)
        {
            var c = energyShield.GetComponent<SpriteRenderer>().color;
            energyShield.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, 1);
            _immune = true;
        }
        else
        {
            var c = energyShield.GetComponent<SpriteRenderer>().color;
            energyShield.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, 0);
            _immune = false;
        }
    }
}
