/*
 * Runs a spider boss that hangs from a vine anchor. Start looks up the managers and scene script,
 * then Enter lowers the anchor and starts two endless sway coroutines. The head script calls
 * TakeDamage on each hit. Each accepted hit removes a life and either starts Explode, when no
 * lives are left, or starts Escape. Escape lifts the boss away and spawns a fresh copy, handing it
 * the remaining Lives and the names of severed legs through ApplyDamageFromPreviousRound. Leg
 * scripts report cut legs through LegSevered and bullets through BulletHitLeg, and TakeDamage
 * rejects those bullets for up to 8 seconds. Scene score and car-spawn events only trigger sounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PumpkinSpider : MonoBehaviour
{
    /// <summary>
    /// Starts at _maxLives (3), drops by one per accepted hit and is carried over to a respawned
    /// copy.
    /// </summary>
    public int Lives { get; private set; }

    public GameObject dmgLayer1;
    public GameObject dmgLayer2;
    public GameObject vineAttachPoint;
    public Transform head;
    public GameObject fieryExplosionPrefab;
    public GameObject pumpkinBitsExplosionPrefab;

    private GameManager _gman;
    private BaseScene _sceneScript;
    private AudioManager _audioMan;
    private Transform _transform;
    /// <summary>
    /// Set at the start of Escape and never cleared; while true, damage is refused and both sway
    /// coroutines pause.
    /// </summary>
    private bool _escaping;
    private int _maxLives = 3;
    /// <summary>
    /// Names of cut-off leg objects; a respawned copy matches them against its child transform
    /// names.
    /// </summary>
    private HashSet<string> _severedLegs = new HashSet<string>();
    /// <summary>
    /// Bullets that already hit a leg; TakeDamage returns false for any bullet in this list.
    /// </summary>
    private List<GameObject> _ignoreBullets = new List<GameObject>();
    /// <summary>
    /// Time of the last idle sound, used to keep at least 2 seconds between idle sounds.
    /// </summary>
    private float _previousBossSoundPlaytime;
    /// <summary>
    /// True while a chainsaw clip is playing, so that only one plays at a time.
    /// </summary>
    private bool _chainsawSoundPlaying;

    /// <summary>
    /// Lives must be set here and not in Start: Escape calls ApplyDamageFromPreviousRound right
    /// after Instantiate, which has run Awake but not yet Start, so an assignment in Start would
    /// undo the carried-over lives.
    /// </summary>
    private void Awake()
    {
        _transform = transform;
        Lives = _maxLives;
    }

    // Start is called before the first frame update
    void Start()
    {
        _gman = SingletonBase<GameManager>.Instance;
        _audioMan = SingletonBase<AudioManager>.Instance;
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();

        StartCoroutine(Enter());
    }

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable keeps the static scene events from
    /// calling a disabled or destroyed boss.
    /// </summary>
    private void OnEnable()
    {
        BaseScene.PlayerScored += PlayerScored;
        BaseScene.CarAdded += CarSpawned;
    }

    private void OnDisable()
    {
        BaseScene.PlayerScored -= PlayerScored;
        BaseScene.CarAdded -= CarSpawned;
    }

    // Update is called once per frame
    void Update()
    {
        // Drops deactivated bullets from the ignore list.
        for (int i = 0; i < _ignoreBullets.Count; i++)
        {
            if (!_ignoreBullets[i].activeSelf)
            {
                _ignoreBullets.Remove(_ignoreBullets[i]);
            }
        }
    }

    public bool IsEscaping()
    {
        return _escaping;
    }

    /// <summary>
    /// Returns true only when a life was actually taken; the head uses that to play hit feedback.
    /// Traced from 3 lives: a hit gives 2 and starts Escape, the copy keeps 2, the next hit gives 1
    /// and escapes again, and the hit after that gives 0 and starts Explode.
    /// </summary>
    public bool TakeDamage(Collision2D coll)
    {
        if (_escaping || Lives <= 0 || _sceneScript.roundOver)
        {
            return false;
        }

        if (_ignoreBullets.Contains(coll.gameObject))
        {
            return false;
        }

        _audioMan.PlayRandomFXOneShot(new string[] { "halloween_Pumpkin_Hit1", "halloween_Pumpkin_Hit2" });

        Lives--;
        ShowDamageLayer(Lives);

        if (Lives <= 0)
        {
            _audioMan.FXPlayOneShot("halloween_Spider_Death_Scream");

            // Once the boss dies, the helmet of the first car belonging to player 1 is made
            // immune.
            foreach (var c in _sceneScript.cars)
            {
                if (c.GetPlayer() == 1)
                {
                    c.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet = true;

                    break;
                }
            }
            
            StartCoroutine(Explode());
        }
        else
        {
            _audioMan.PlayRandomFXOneShot(new string[] { "halloween_Spider_Hit1", "halloween_Spider_Hit2" });

            StartCoroutine(Escape());
        }
        
        return true;
    }

    public void LegSevered(string legName)
    {
        _severedLegs.Add(legName);
    }

    /// <summary>
    /// Runs on the respawned copy. The copy takes the same HashSet object as the previous boss. For
    /// each name it destroys the first child transform with that name, and names that match no
    /// child are skipped.
    /// </summary>
    public void ApplyDamageFromPreviousRound(int lives, HashSet<string> severedLegs)
    {
        Lives = lives;
        ShowDamageLayer(lives);

        _severedLegs = severedLegs;

        Transform[] bossParts = gameObject.GetComponentsInChildren<Transform>();

        foreach (var s in severedLegs)
        {
            foreach (var p in bossParts)
            {
                if (p.name.Equals(s))
                {
                    Destroy(p.gameObject);

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Each bullet is added only once; its own coroutine removes it again after 8 seconds if it is
    /// still listed.
    /// </summary>
    public void BulletHitLeg(GameObject bullet)
    {
        if (!_ignoreBullets.Contains(bullet))
        {
            _ignoreBullets.Add(bullet);

            StartCoroutine(RemoveBulletFromIgnoreList(bullet));
        }
    }

    IEnumerator RemoveBulletFromIgnoreList(GameObject bullet)
    {
        yield return new WaitForSeconds(8f);

        if (_ignoreBullets.Contains(bullet))
        {
            _ignoreBullets.Remove(bullet);
        }
    }

    /// <summary>
    /// Both layers are hidden first: 2 lives shows layer 1, 1 or fewer shows layer 2, and 3 or more
    /// shows neither.
    /// </summary>
    private void ShowDamageLayer(int lives)
    {
        dmgLayer1.SetActive(false);
        dmgLayer2.SetActive(false);

        if (lives <= 1)
        {
            dmgLayer2.SetActive(true);
        }
        else if (lives <= 2)
        {
            dmgLayer1.SetActive(true);
        }
    }

    IEnumerator Enter()
    {
        yield return new WaitForSeconds(1f); // This delay gives time to the legs' behaviors on Start to initialise the correct values

        // The intro sound plays only at full lives, so a respawn that carries damage enters
        // silently.
        if (Lives == _maxLives)
        {
            _audioMan.FXPlayOneShot("halloween_Spider_Intro");
        }

        yield return new WaitForSeconds(2f);

        _audioMan.FXPlayOneShot("halloween_Spider_Down", 0.8f);
        
        // Lowers the anchor 160 units in 1-unit steps about every 0.016 seconds.
        for (int i = 0; i < 160; i++)
        {
            vineAttachPoint.transform.position += new Vector3(0f, -1f, 0f);
            yield return new WaitForSeconds(0.016f);
        }

        // Sways 60 units horizontally and 30 units (0.25 × 120) vertically, each on its own
        // timing.
        StartCoroutine(MoveBackAndForth(new Vector3(1f, 0f, 0f), 60));
        StartCoroutine(MoveBackAndForth(new Vector3(0f, 0.25f, 0f), 120));
    }

    /// <summary>
    /// Moves `amount` steps in one direction, reverses, then pauses 4 seconds, forever. For
    /// example, with (1,0,0) and 60 it goes 60 right, waits, then 60 left. While escaping it waits
    /// frame by frame, and a sweep cut short by escaping still flips the direction.
    /// </summary>
    IEnumerator MoveBackAndForth(Vector3 step, int amount)
    {
        int dir = 1;
        while (true)
        {
            while (_escaping)
            {
                yield return 0;
            }

            for (int i = 0; i < amount; i++)
            {
                if (_escaping)
                {
                    break;
                }

                vineAttachPoint.transform.position += dir * step;
                yield return new WaitForSeconds(0.016f);
            }

            dir = dir * -1;

            yield return new WaitForSeconds(4f);
        }
    }

    /// <summary>
    /// Order matters: damage and sway stop first. After 2 seconds the leg hinge limits are freed.
    /// Then the vine anchor's parent rises 450 units (150 steps of 3). After 2 more seconds a copy
    /// is spawned, unless the round is over, and only then is this boss destroyed.
    /// </summary>
    IEnumerator Escape()
    {
        _escaping = true;
        yield return new WaitForSeconds(2f);

        var legScripts = GetComponentsInChildren<PumpkinSpiderLegBehavior>();
        foreach (var l in legScripts)
        {
            l.RemoveLimits();
        }
        _audioMan.FXPlayOneShot("halloween_Spider Up", 0.8f);

        for (int i = 0; i < 150; i++)
        {
            vineAttachPoint.transform.parent.position += new Vector3(0f, 3f, 0f);
            yield return new WaitForSeconds(0.016f);
        }

        yield return new WaitForSeconds(2f);

        if (!_sceneScript.roundOver) // This is needed so that in case the boss gets respawned, it respawns with the correct number of lives
        {
            var bossPrefab = Resources.Load<GameObject>("SceneObjects/PumpkinSpider");

            if (bossPrefab != null)
            {
                // The copy appears at a fixed point (-30, 250) under the same parent, and its own
                // Enter lowers it again.
                GameObject boss = Instantiate(bossPrefab, new Vector3(-30, 250, 0), Quaternion.identity);
                boss.transform.parent = transform.parent;

                PumpkinSpider bossSpider = boss.GetComponent<PumpkinSpider>();
                bossSpider.ApplyDamageFromPreviousRound(this.Lives, this._severedLegs);
            }
        }

        Destroy(gameObject);
    }

    private void ShowExplosion()
    {
        // Each extra explosion lands at a random offset of up to 40 units on each axis around the
        // head.
        GameObject exp = Instantiate(fieryExplosionPrefab, head.position + new Vector3(Random.Range(-40f, 40f), Random.Range(-40f, 40f), 0), Quaternion.identity);
        exp.transform.parent = _transform.parent;

        _audioMan.FXPlayOneShot("mine_explosion3", 1f, Random.Range(0.7f, 1f));
    }

    /// <summary>
    /// The head is kinematic while it shakes. Ten waves, each after a random 0.1–0.5 second wait,
    /// each add an explosion and disable the joints of up to 3 legs not yet severed. Twenty quick
    /// explosions 0.05 seconds apart follow. The shake then stops, the head becomes dynamic again,
    /// pumpkin bits burst, and the KillBoss mission condition rises by 1 before the boss is
    /// destroyed.
    /// </summary>
    IEnumerator Explode()
    {
        Rigidbody2D headRB = head.GetComponent<Rigidbody2D>();
        headRB.isKinematic = true;

        var shakeRoutine = StartCoroutine(Shake());

        GameObject firstExplosion = Instantiate(fieryExplosionPrefab, head.position, Quaternion.identity);
        firstExplosion.transform.parent = _transform.parent;

        // The leg list is captured once, before any joints are disabled.
        var legScripts = GetComponentsInChildren<PumpkinSpiderLegBehavior>();
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));

            ShowExplosion();

            int severedLegs = 0;

            for (int j = 0; j < legScripts.Length; j++)
            {
                if (!legScripts[j].Severed)
                {
                    legScripts[j].DisableJoint();
                    severedLegs++;

                    if (severedLegs >= 3)
                    {
                        break;
                    }
                }
            }
        }

        for (int i = 0; i < 20; i++)
        {
            yield return new WaitForSeconds(0.05f);

            ShowExplosion();
        }

        StopCoroutine(shakeRoutine);

        headRB.isKinematic = false;

        GameObject bitsPrefab = Instantiate(pumpkinBitsExplosionPrefab, head.position, Quaternion.identity);
        var pumpkinBits = bitsPrefab.GetComponent<ParticleSystem>();

        pumpkinBits.Play();

        SingletonBase<MissionManager>.Instance.IncreaseConditionTypeBy(Utils.EndConditionType.KillBoss, 1);

        Destroy(gameObject);
    }

    /// <summary>
    /// Each cycle moves the head 3 units right and 3 left over six frames, so there is no net
    /// drift.
    /// </summary>
    IEnumerator Shake()
    {
        while (true)
        {
            head.transform.position += new Vector3(1f, 0f, 0);
            yield return null;

            head.transform.position += new Vector3(1f, 0f, 0);
            yield return null;

            head.transform.position += new Vector3(1f, 0f, 0);
            yield return null;

            head.transform.position += new Vector3(-1f, 0f, 0);
            yield return null;

            head.transform.position += new Vector3(-1f, 0f, 0);
            yield return null;

            head.transform.position += new Vector3(-1f, 0f, 0);
            yield return null;
        }
    }

    /// <summary>
    /// A score by player 2 plays the win sound after 0.4 seconds; a score by player 1 only gets a
    /// chance at an idle sound.
    /// </summary>
    void PlayerScored(int player, int score, bool playerWon)
    {
        if (player == 2)
        {
            StartCoroutine(PlaySpiderWinSound());
        }
        else if (player == 1)
        {
            TryPlayRandomBossSound();
        } 
    }

    void CarSpawned(CarBehavior car)
    {
        // There can be only 2 cars on the scene at the same time so players won't clash when the audio pool for enemy spawn is exhausted

        if (_audioMan != null && car.GetPlayer() == 2)
        {
            // Only cars of player 2 trigger a spawn sound. The null check covers events that
            // arrive after OnEnable but before Start has set _audioMan.
            _audioMan.PlayRandomFXOneShot(new string[] { "halloween_Enemy_Spawn1",
                                                 "halloween_Enemy_Spawn2",
                                                 "halloween_Enemy_Spawn3"}, 0.4f);
        }
    }

    IEnumerator PlaySpiderWinSound()
    {
        yield return new WaitForSeconds(0.4f);

        _audioMan.FXPlayOneShot("halloween_Spider_Wins");
    }

    public void TryPlayRandomBossSound()
    {
        // The integer Range(0, 8) returns 0–7, giving a 1 in 8 chance, and it applies only if more
        // than 2 seconds have passed since the last idle sound.
        if (UnityEngine.Random.Range(0, 8) == 0 && Time.time - _previousBossSoundPlaytime > 2f)
        {
            _audioMan.PlayRandomFXOneShot(new string[] { "halloween_Spider_Idle1",
                                                 "halloween_Spider_Idle2",
                                                 "halloween_Spider_Idle3",
                                                 "halloween_Spider_Idle4",
                                                 "halloween_Spider_Idle5"});

            _previousBossSoundPlaytime = Time.time;
        }
    }

    public void TryToPlayChainsawSound()
    {
        if (!_chainsawSoundPlaying)
        {
            StartCoroutine(PlayChainsawSound());
        }
    }

    IEnumerator PlayChainsawSound()
    {
        _chainsawSoundPlaying = true;

        string[] chainsawAudioFiles = new string[] { "halloween_Chainsaw1", "halloween_Chainsaw2", "halloween_Chainsaw3", "halloween_Chainsaw4"};
        // Rounding a float in 0–3 gives an index from 0 to 3.
        string randomAudio = chainsawAudioFiles[Mathf.RoundToInt(UnityEngine.Random.Range(0f, chainsawAudioFiles.Length - 1f))];

        // An unknown clip name plays nothing and clears the flag at once.
        if (_audioMan.audioEntries.ContainsKey(randomAudio))
        {
            float audioLength = _audioMan.audioEntries[randomAudio].length;

            _audioMan.FXPlayOneShot(randomAudio);

            // we're keeping this lower than the actual audio file's length so that there is constantly some audio going on
            yield return new WaitForSeconds(audioLength * 0.8f);
        }

        _chainsawSoundPlaying = false;
    }
}
