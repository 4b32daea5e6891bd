/*
 * Drives a raid boss helmet whose health lives in the shared PlayerDataManager raid boss record.
 * Each accepted hit removes one health and plays hit stars; every third hit adds a 15 s shield, 15
 * s of rocket thrust and a minion spawn after 3 s, while other hits give a 3 s shield. When health
 * reaches zero the boss becomes immune, explodes, and after 4 s records the boss kill before
 * running the base kill. In the last three seconds of mission time the boss shields itself and
 * thrusts.
 */
using UnityEngine;
using System.Collections;

public class DragonMonsterHelmetBehaviour : HelmetBehavior
{
    public RocketThrust rocketThrust;
    public MinionSpawner minionSpawner;
    public EnergyShield energyShield;
    public BossExplosion bossExplosion;
    public GameObject hitStars;
    private int _hp { get { return PlayerDataManager.Instance.RaidBossInfo.health; } }
    private int _hitsTaken;
    private bool _immune;
    /// <summary>
    /// Counts down from the mission's WinTime.
    /// </summary>
    private float _playTime;


    protected override void Start()
    {
        base.Start();
        _hitsTaken = 0;
        _immune = false;
        _playTime = MissionManager.Instance.Mission.WinTime;
    }

    protected override void Update()
    {
        base.Update();
        _playTime -= Time.deltaTime;
        // Fires once, since _immune then stays set.
        if (_playTime < 3f && !_immune && PlayerDataManager.Instance.RaidBossInfo.health > 0)
        {
            _immune = true;
            energyShield.EnableEnergyShield(10f);
            rocketThrust.StartRocketThrust(false);
        } 
    }

    public override void KillPlayer()
    {
        // Hits are ignored while shielded, after the final immunity, or once health is gone.
        if (energyShield.IsImmune() || _immune || PlayerDataManager.Instance.RaidBossInfo.health <= 0)
        {
            return;
        }
        PlayerDataManager.Instance.RaidBossInfo.DecreaseHealth(1);
        if (_hp <= 0)
        {
            _immune = true;
            StartCoroutine(EndMissionVictory());
            return;
        }
        _hitsTaken++;
        ParticleSystem hit = GameObject.Instantiate(hitStars, this.transform.position, Quaternion.Euler(new Vector3(0f, 0f, 0f))).GetComponent<ParticleSystem>();
        hit.Play();
        // Hits 3, 6, 9 and so on take the strong response.
        if (_hitsTaken % 3 == 0)
        {
            rocketThrust.StartRocketThrust(false);
            StartCoroutine(StopRocketThrust());
            StartCoroutine(SpawnMinionsWithDelay());
            energyShield.EnableEnergyShield(15f);
        }
        else {
            energyShield.EnableEnergyShield(3f);
        }
        
    }

    IEnumerator StopRocketThrust()
    {
        yield return new WaitForSeconds(15f);
        rocketThrust.StopRocketThrust();
    }

    IEnumerator SpawnMinionsWithDelay()
    {
        yield return new WaitForSeconds(3f);
        minionSpawner.SpawnMinions(true);
    }

    IEnumerator EndMissionVictory()
    {
        bossExplosion.StartExplosion();
        yield return new WaitForSeconds(4f);
        MissionManager.Instance.IncreaseConditionTypeBy(Utils.EndConditionType.KillBoss, 1);
        PlayerDataManager.Instance.RaidBossDefeated();
        base.KillPlayer();
    }
}
