/*
 * Runs a robot boss fight as a chain of coroutines. The boss's parts slide down into view, and
 * each hit that TakeDamage accepts sends the visible parts flying upward, runs a sweeper across
 * the screen, then brings in the next set of parts chosen by the remaining Lives. The private
 * _escaping flag ties the cycle together: TakeDamage sets it and refuses further hits while it is
 * set, Enter loops abort when they see it, and EnterAll clears it only after its opening wait.
 * When Lives reaches zero, Explode replaces the cycle with a slowed-time death sequence that ends
 * by reporting a boss kill to the MissionManager. Start needs the scene manager object to exist,
 * since it looks it up by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class MasterComputer : MonoBehaviour
{
    private Transform _transform;

    private GameManager _gman;
    private BaseScene _sceneScript;
    private AudioManager _audioMan;
    private CarBehavior _playerCar;
    public Transform level;
  
    public robotBossEye iris;
    public GameObject eyeDamaged1;
    public GameObject eyeDamaged2;
    /// <summary>
    /// Indexed directly by the coroutines: 0 appears in every phase, 1–2 only at three lives, 3–4
    /// at two, 5–8 at one, and 9 is the sweeper used between phases, so the array needs at least
    /// ten entries.
    /// </summary>
    public Transform[] robotParts;
    /// <summary>
    /// Starting hit count; EnterAll and EscapeAll pick their parts purely from the current Lives
    /// value (3, 2 or 1).
    /// </summary>
    int _maxLives = 3;
    public int Lives { get; private set; }

    private DynamicGameObjectPool _bombPool;
    public GameObject bomb;
    public Transform bombContainer;
    public Transform bombSpawnPoint;
    public Transform head;
    public GameObject bossExplosion1;
    public GameObject bossImplosion;
    public GameObject fieryExplosionPrefab;
    public GameObject afterGlowParticles;
    public GameObject _smoke1;
    public GameObject _smoke2;

    public AnimationCurve generalEnterTween;
    public AnimationCurve sawEnterTween;
    public AnimationCurve sweeperEnterTween;
    public AnimationCurve escapeTween;
    public AnimationCurve sweeperBottomTween;

    

	private void Awake () 
	{
		_transform = transform;
        // Set in Awake so Lives is already 3 before Start launches EnterAll, which tests it.
        Lives = _maxLives;
    }

    private void Start()
    {
        _gman = GameManager.Instance;
        _audioMan = AudioManager.Instance;
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
        LocatePlayer();
        // Parts start hidden; Enter and DoSweep activate each one when its move begins.
        foreach (Transform part in robotParts)
        {
            if(part != null)
            {
                part.gameObject.SetActive(false);
            }
        }

        _bombPool = new DynamicGameObjectPool(bomb, 10, 1, bombContainer);
        // Starts the first phase after a 2 second delay; at full lives EnterAll plays the power-on
        // sound before that wait.
        StartCoroutine(EnterAll(2f));
    }

    /// <summary>
    /// Keeps the first car whose GetPlayer() is 1; if none matches, _playerCar stays null.
    /// </summary>
    void LocatePlayer()
    {
        foreach (CarBehavior pc in _sceneScript.cars)
        {
            if (pc.GetPlayer() == 1)
            {
                _playerCar = pc;
                break;
            }
        }
    }

   /// <summary>
   /// Brings in the part set for the current Lives. Each Enter call waits its own delay, so at
   /// three lives part 1 drops first, part 2 at 0.5 s and part 0 at 2 s. The final 5 second wait
   /// only delays the end of this coroutine.
   /// </summary>
   private IEnumerator EnterAll(float wait = 0f)
	{
        if(Lives == 3)
        {
            _audioMan.FXPlayOneShot("robotboss_RoBossTurnOn", 1.5f);
        }
        yield return new WaitForSeconds(wait);
        // Hits stay refused from the TakeDamage call that set this flag until this point, across
        // the escape and the sweep.
        _escaping = false;

       if(Lives == 3)
       {
            StartCoroutine(Enter(robotParts[0], 2f, 1.5f));
            StartCoroutine(Enter(robotParts[1], 0f, 1.5f));
            StartCoroutine(Enter(robotParts[2], .5f, 1.5f, true));
       }

        if (Lives == 2)
        {
            _audioMan.FXPlayOneShot("robotboss_RoboIn", 1f);
            StartCoroutine(Enter(robotParts[0], 2f, 1.5f));
            StartCoroutine(Enter(robotParts[3], 0f, 1.5f, true));
            StartCoroutine(Enter(robotParts[4], 1f, 1.5f, true));
        }

        if (Lives == 1)
        {
            _audioMan.FXPlayOneShot("robotboss_RoboIn", 1f);
            StartCoroutine(Enter(robotParts[5], 0f, 1.5f, true));
            StartCoroutine(Enter(robotParts[6], 0.5f, 1.5f, true));
            StartCoroutine(Enter(robotParts[7], 1.5f, 1.5f));
            StartCoroutine(Enter(robotParts[8], 2f, 1.5f));
            StartCoroutine(Enter(robotParts[0], 2.5f, 1.5f));
        }

       yield return new WaitForSeconds(5f);
	}

    /// <summary>
    /// Follows an accepted hit: after 1.5 s, each active part leaves with a random extra delay
    /// stacked on the previous one (0 to 1 s each) and a speed between 2 and 3; 4 s later the
    /// sweeper runs, to the right (+1) at two lives and to the left otherwise.
    /// </summary>
    IEnumerator EscapeAll()
    {
        yield return new WaitForSeconds(1.5f);

        float waitTime = 0f;
        foreach (Transform part in robotParts)
        {
            // escape all that are visible!
            if(part != null && part.gameObject.active)
            {
                StartCoroutine(Escape(part, waitTime, 2f + UnityEngine.Random.Range(0, 1f)));
                waitTime += UnityEngine.Random.Range(0, 1f);
            }
        }

        yield return new WaitForSeconds(4f);

        if(Lives == 2)
        {
            StartCoroutine(DoSweep(robotParts[9], 1));
        }
        else
        {
            StartCoroutine(DoSweep(robotParts[9], -1));
        }
    }

    /// <summary>
    /// Arm mechanics are turned off before the wait so the part stops acting while it lingers.
    /// </summary>
    IEnumerator Escape(Transform part, float wait = 2f, float speed = 1f)
    {
        if(part.GetComponent<ArmController>())
        {
            part.GetComponent<ArmController>().ToggleArmMechanics(false);
        }
        yield return new WaitForSeconds(wait);

        if(part.name == "head_attachpoint")
        {
            _audioMan.FXPlayOneShot("robotboss_RoboIn", 1f);
        }

        // Progress t runs from 1 past 180 and the part rises by each step of t, so it travels
        // about 179 units up; x is reset every frame to the start x plus a random ±1, giving a
        // jitter rather than a drift.
        float startX = part.position.x;
        float t = 1;
        while (t <= 180)
        {
            float delta = Time.deltaTime * 50 * speed;
            delta *= escapeTween.Evaluate(t / 180);
            t = t + delta;
            Vector3 partPos = part.position;
            partPos.x = startX + UnityEngine.Random.Range(-1f, 1f);
            partPos.y += delta;
            part.position = partPos;
            yield return 0;
        }

        part.gameObject.SetActive(false);
    }

    /// <summary>
    /// Mirror of Escape: the part moves down by each step of t. At 60 fps and speed 1.5 a step is
    /// 0.0167 × 50 × 1.5 ≈ 1.25 times the curve value, so with the curve at 1 the drop takes about
    /// 143 frames. A curve that returns zero holds both t and the part still.
    /// </summary>
    IEnumerator Enter(Transform part, float wait = 2f, float speed = 1f, bool easedMovement = false)
    {
        yield return new WaitForSeconds(wait);
        part.gameObject.SetActive(true);

        float startX = part.position.x;
        float t = 1;
        while (t <= 180)
        {
            // If a hit lands mid-entry the part stops where it is with its arm mechanics still
            // off, and EscapeAll removes it as an active part.
            if (_escaping)
            {
                yield break;
            }
            float delta = Time.deltaTime * 50 * speed;
            if (easedMovement)
            {
                delta *= sawEnterTween.Evaluate(t / 180);
            }
            else
            {
                delta *= generalEnterTween.Evaluate(t / 180);
            }
            t = t + delta;
            Vector3 partPos = part.position;
            partPos.y -= delta;
            part.position = partPos;
            yield return 0;
        }

        // Arm controllers are switched on only after the full descent.
        if (part.GetComponent<ArmController>())
        {
            part.GetComponent<ArmController>().ToggleArmMechanics(true);
        }
    }

    /// <summary>
    /// Three stages on a fixed speed factor of 1.7: drop about 229 units, slide about 340 units
    /// along x in the direction dir, then rise about 230 units. It ends by starting EnterAll with
    /// no delay, which resumes the cycle for the new Lives.
    /// </summary>
    IEnumerator DoSweep(Transform part, int dir = 1)
    {
        part.gameObject.SetActive(true);
        float startX = part.position.x;
        _audioMan.FXPlayOneShot("robotboss_RoboIn", 1f);
        float t = 1;
        while (t <= 230)
        {
            float delta = Time.deltaTime * 50 * 1.7f;
            delta *= sweeperEnterTween.Evaluate(t / 230);
            t = t + delta;
            Vector3 partPos = part.position;
            partPos.y -= delta;
            part.position = partPos;
            yield return 0;
        }
        t = 0;
        while (t <= 340)
        {
            float delta = Time.deltaTime * 50 * 1.7f;
            delta *= sweeperBottomTween.Evaluate(t / 340);
            t = t + delta;
            Vector3 partPos = part.position;
            partPos.x += delta * dir;
            part.position = partPos;
            yield return 0;
        }
        t = 0;
        while (t <= 230)
        {
            float delta = Time.deltaTime * 50 * 1.7f;
            delta *= escapeTween.Evaluate(t / 230);
            t = t + delta;
            Vector3 partPos = part.position;
            partPos.y += delta;
            part.position = partPos;
            yield return 0;
        }

        part.gameObject.SetActive(false);

        StartCoroutine(EnterAll());
    }

    public bool debugmode;
    bool _escaping;

    /// <summary>
    /// Returns true only when the hit counts. _escaping is set before anything else, so a second
    /// hit arriving while the escape runs is refused instead of starting a second set of
    /// coroutines.
    /// </summary>
    public bool TakeDamage()
    {
        if (_escaping || Lives <= 0)
        {
            return false;
        }

        _escaping = true;
        _audioMan.PlayRandomFXOneShot(new string[]{
            "robotboss_EyeHit1", "robotboss_EyeHit2"}, 1f);

        // The first hit drops 3 to 2, showing eyeDamaged1 and smoke1; the second drops to 1,
        // showing eyeDamaged2 and smoke2; the third reaches 0 and starts Explode.
        Lives--;
        ShowDamageLayer(Lives);
        iris.TakeDamage();
        if (Lives == 2)
        {
            _smoke1.SetActive(true);
        }
        if (Lives == 1)
        {
            _smoke2.SetActive(true);
        }

        if (Lives <= 0)
        {
            // on death, make player immune so they dont move him
            foreach (CarBehavior pc in _sceneScript.cars)
            {
                if(pc.GetPlayer() == 1)
                {
                    pc.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet = true;
                    break;
                }
            }
            StartCoroutine(Explode());
        }
        else
        {
            StartCoroutine(EscapeAll());
        }
        return true;
    }

    /// <summary>
    /// Spawns up to 50 fiery explosions within ±40 units of the head, one every 0.15 scaled seconds
    /// (7.5 s at normal time), each parented to this object's parent; Explode stops it early once
    /// time has slowed.
    /// </summary>
    IEnumerator SmallExplosions()
    {
        int _explosionsMax = 50;
        while(_explosionsMax > 0)
        {
            _explosionsMax--;
            Vector3 explosionPos = head.position + new Vector3(UnityEngine.Random.Range(-40f, 40f), UnityEngine.Random.Range(-40f, 40f), 0);

            GameObject go = Instantiate(fieryExplosionPrefab, explosionPos, Quaternion.identity);
            go.transform.parent = _transform.parent;
            _audioMan.FXPlayOneShot("mine_explosion3", 1, UnityEngine.Random.Range(0.7f, 1f));
            yield return new WaitForSeconds(0.15f);
        }
    }

    /// <summary>
    /// Moves the head 3 units right and back over six frames, so each cycle ends where it began; it
    /// loops until stopped.
    /// </summary>
    IEnumerator ShakeHead()
    {
        while (true)
        {
            head.transform.position += new Vector3(1, 0, 0);
            yield return null;
            head.transform.position += new Vector3(1, 0, 0);

            yield return null;
            head.transform.position += new Vector3(1, 0, 0);

            yield return null;
            head.transform.position += new Vector3(-1, 0, 0);

            yield return null;
            head.transform.position += new Vector3(-1, 0, 0);

            yield return null;
            head.transform.position += new Vector3(-1, 0, 0);

            yield return null;
        }
    }

    IEnumerator Explode()
    {
        // on death, make player immune so they dont move him
        foreach (CarBehavior pc in _sceneScript.cars)
        {
            if (pc.GetPlayer() == 1)
            {
                pc.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet = true;
                break;
            }
        }

        // go through and stop a lot of our robot functionality
        Transform[] parts = robotParts;
        foreach(Transform part in parts)
        {
            if(part != null && part.GetComponent<ArmController>())
            {
                part.GetComponent<ArmController>().ToggleArmMechanics(false);
            }
        }

        iris.TakeDamage();

        yield return new WaitForSeconds(.5f);

        // Making the head kinematic keeps physics from moving it while ShakeHead offsets it by
        // hand.
        head.GetComponent<Rigidbody2D>().isKinematic = true;
        robotParts[0].GetComponent<RobotBossMovingArm>().ToggleMoving(false);
        Coroutine explosions = StartCoroutine(SmallExplosions());
        Coroutine shakeHead = StartCoroutine(ShakeHead());

        yield return new WaitForSeconds(2.5f);
        bool done = false;
        while (!done)
        {
            // slow down time a bit!
            float scale = Time.timeScale - (Time.unscaledDeltaTime * 0.4f);
            if(scale <= .2f)
            {
                scale = .2f;
                done = true;
            }
            Time.timeScale = scale;
            yield return 0;
        }
        StopCoroutine(explosions);
        _audioMan.PlayRandomFXOneShot(new string[]{
            "robotboss_FinalExplo"}, 2f);
        // Real-time wait, since a scaled wait would last five times longer at a time scale of 0.2.
        yield return new WaitForSecondsRealtime(2.5f);

        done = false;
        while (!done)
        {
            // slow time back
            float scale = Time.timeScale + Time.unscaledDeltaTime;
            if (scale >= 1)
            {
                scale = 1;
                done = true;
            }
            Time.timeScale = scale;
        }

        // Physics is returned to the head before the burst and before its spring joint is released
        // below.
        head.GetComponent<Rigidbody2D>().isKinematic = false;

        // Eight explosions are spawned in one frame within ±30 units of the head.
        int exMax = 8;
        while (exMax > 0)
        {
            exMax--;
            Vector3 explosionPos = head.position + new Vector3(UnityEngine.Random.Range(-30f, 30f), UnityEngine.Random.Range(-30f, 30f), 0);

            GameObject go = Instantiate(fieryExplosionPrefab, explosionPos, Quaternion.identity);
            go.transform.parent = _transform.parent;
        }
        head.gameObject.SetActive(false);
        _smoke1.SetActive(false);
        _smoke2.SetActive(false);
        ParticleSystem explosion = Instantiate(bossExplosion1, head.position, Quaternion.identity).GetComponent<ParticleSystem>();
        explosion.Play();

        // send odd parts flying
        Transform[] childParts = robotParts;
        // Only active parts are broken up; hinges are disabled so their children are no longer
        // held.
        foreach(Transform part in childParts)
        {
            if(part.gameObject.active)
            {
                if (part.GetComponent<HingeJoint2D>())
                {
                    part.GetComponent<HingeJoint2D>().enabled = false;
                }

                foreach (Transform childPart in part.transform)
                {
                    print(childPart.name);
                    if (childPart.GetComponent<HingeJoint2D>())
                    {
                        childPart.GetComponent<HingeJoint2D>().enabled = false;
                    }

                    if (childPart.GetComponent<Rigidbody2D>())
                    {
                        // The impulse points away from the head and grows with mass: a child of
                        // mass 2 gets 2 × 150 = 300 along that direction, plus a random torque
                        // within ±1000.
                        Vector2 directionFromHead = head.position - childPart.position;
                        float mass = childPart.GetComponent<Rigidbody2D>().mass;
                        directionFromHead = -directionFromHead.normalized * mass;
                        print(directionFromHead);
                        childPart.GetComponent<Rigidbody2D>().AddForce(directionFromHead * 150f, ForceMode2D.Impulse);
                        childPart.GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-mass * 500, mass * 500), ForceMode2D.Impulse);
                    }
               }
            }

        }

        head.GetComponent<SpringJoint2D>().enabled = false;
        _audioMan.PlayRandomFXOneShot(new string[]{
            "robotboss_RoBossShutDown"}, 1f);
        yield return new WaitForSeconds(1f);

        ParticleSystem afterGlow = Instantiate(afterGlowParticles, Vector3.zero, Quaternion.identity).GetComponent<ParticleSystem>();
        afterGlow.Play();

        yield return new WaitForSeconds(3f);

        // The kill is reported only after the shutdown sound and the afterglow waits.
        SingletonBase<MissionManager>.Instance.IncreaseConditionTypeBy(EndConditionType.KillBoss, 1);
    }

    /// <summary>
    /// Shows at most one damage overlay: none at 3 lives, eyeDamaged1 at 2, eyeDamaged2 at 1 or
    /// less.
    /// </summary>
    void ShowDamageLayer(int lives)
    {
        eyeDamaged1.SetActive(false);
        eyeDamaged2.SetActive(false);

        if(lives <= 1)
        {
            eyeDamaged2.SetActive(true);
        }
        else if (lives <= 2)
        {
            eyeDamaged1.SetActive(true);
        }
    }
}
