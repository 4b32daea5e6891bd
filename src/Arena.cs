/*
 * Configures one arena level and runs its sudden-death hazards. Awake turns the Inspector delay
 * pairs into a lookup, finds spawn, light and minion points among the direct children, and may
 * mirror the level and swap the two player spawns. Start then builds one sudden-death component
 * per configured type; the current mission can replace the types and the water type first. After
 * Start, a caller repeatedly passes a countdown to TryActivateSuddenDeath, which fires each type
 * once its delayed timer reaches zero, and can later retract, stop or reset them all. Spawn
 * queries pass the stored positions through every sudden death, so each one can drop the positions
 * it blocks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class Arena : MonoBehaviour {
    public int id = -1;

    public string nameKey = string.Empty;

    public int price;
    public Rarity rarity;

    /// <summary>
    /// Defaults to a single entry holding the enum's default value. Start may replace the whole
    /// array with the mission's list, and TryActivateSuddenDeath iterates whichever array is
    /// current.
    /// </summary>
    public Utils.SuddenDeathType[] suddenDeathTypes = { new Utils.SuddenDeathType() };
    public SuddenDeathWater.WaterType suddenDeathWaterType;
    public float minWaterHeight = Utils.GlobalConstants.DefaultMinWaterLevel;
    public float maxWaterHeight = Utils.GlobalConstants.DefaultMaxWaterLevel;

    public bool overrideSuddenDeathTime = false;
    public float suddenDeathTime = 10;


    /// <summary>
    /// Inspector pair that gives one sudden-death type an extra delay. Awake copies each pair into
    /// _suddenDeathDelays, and listing the same type twice makes Dictionary.Add throw.
    /// </summary>
    [System.Serializable]
    public class SuddenDeathDelay {
        public Utils.SuddenDeathType suddenDeathType;
        public float delay;
    }

    public SuddenDeathDelay[] suddenDeathDelays;


    public Utils.LevelTheme theme;
    public Utils.LevelType type;
    public Utils.GroundType groundType;

    public Utils.LevelMirroringType mirroringType = Utils.LevelMirroringType.None;

    public bool allowedInKothMode = true;
    public bool allowedInMultiplayer;

    public Utils.UnlockedBy unlockedBy;
    public Utils.LevelCameraPosition cameraPosition;

    public bool allowSpawningAbovePlayer;
    public bool onlySpawnAwayFromPlayer;
    public bool randomizeSpawnPositionsInMultiplayer;

    public bool useForeground = true;

    private Transform _spawn1;
    private Transform _spawn2;

    public GameObject lightPrefab;
    private GameObject lightObj;
    /// <summary>
    /// Holds one component per entry of suddenDeathTypes, in the same order, and is created in
    /// Start. It stays null until then, so the retract, stop, reset and free-spawn methods need
    /// Start to have run.
    /// </summary>
    private ISuddenDeath[] _suddenDeaths;

    /// <summary>
    /// Types already fired. TryActivateSuddenDeath skips them, and Retract, Stop and Reset clear
    /// the list so the types can fire again.
    /// </summary>
    private List<Utils.SuddenDeathType> _activeSuddenDeaths = new List<Utils.SuddenDeathType>();
    private Dictionary<Utils.SuddenDeathType, float> _suddenDeathDelays = new Dictionary<Utils.SuddenDeathType, float>();
    public bool useMinionSpawnPoints = false;

    /// <summary>
    /// Set on the first activation and not cleared by any method here, so the alarm sounds once per
    /// arena instance.
    /// </summary>
    private bool _suddenDeathAlarmPlayed;
    private BaseScene _baseScene;

    public GameObject ItemSpawnerHolder = null;

    public Vector3 SpawnPositionP1 { get { return _spawn1.transform.position; } private set { } }
    public Vector3 SpawnPositionP2 { get { return _spawn2.transform.position; } private set { } }

    public bool allowedInChina = true;
    public float customGravityMultiplier = 1.0f;

    /// <summary>
    /// Filled in the hierarchy order of the children during Awake; that order decides which
    /// position each index returns.
    /// </summary>
    List<Vector3> _spawnPositions = new List<Vector3>();
    List<Vector3> _minionSpawnPositions = new List<Vector3>();
    Vector3 _lightSpawnPosition = new Vector3(0, 0, 0); //Default;

    /// <summary>
    /// Override theme of arena in Training mode. (Forced, Override etc.)
    /// </summary>
    public bool overrideLevelTheme;
    /// <summary>
    /// Set theme of arena in Training mode.
    /// </summary>
    public Utils.LevelTheme customTheme;
    /// <summary>
    /// Set forground of arena Training mode.
    /// </summary>
    public string overrideForeGround = string.Empty;
    [SerializeField]
    private ArenaForeGroundID _overrideForeGround;
    public ArenaForeGroundID OverrideForeground {
        get { return _overrideForeGround; }
    }

    public RestrictedArenaEntry[] _regionalRestrictions;

    public DAThemeTemplate exclusiveToThemeTemplate;

    [SerializeField]
    private ParticleSystem[] ArenaTriggerableSpecialEffects;

    [Header("Football arenas has invulnerable helmets in classic mode")]
    public bool isFootballArena;

    private void Awake() {
        foreach (var pair in suddenDeathDelays) {
            _suddenDeathDelays.Add(pair.suddenDeathType, pair.delay);
        }

        _baseScene = FindObjectOfType<BaseScene>();

        // Mirroring happens here only offline; with a network client active, nothing is mirrored
        // in this method. It runs before the child scan, so the positions collected below already
        // reflect the flipped scale.
        if (_baseScene.LevelMirrored && mirroringType == Utils.LevelMirroringType.Rotate) {
            if (NetworkClient.active) {
                if (NetworkServer.active) {
                    // Do nothing as this is done in the BaseScene, and needs to be done after
                    // spawn positions has been collected.
                }
            } else {
                MirrorLevelByRotation();
            }
        }

        // Only direct children are scanned. Spawn1 and Spawn2 are kept as transforms as well as
        // positions, while any other name starting with Spawn, except Spawners, adds a position
        // only. With several LightSpawn children, the last one's position is kept.
        foreach (Transform child in transform) {
            if (child.name.Equals("Spawn1")) {
                _spawn1 = child;
                _spawnPositions.Add(child.transform.position);
            } else if (child.name.Equals("Spawn2")) {
                _spawn2 = child;
                _spawnPositions.Add(child.transform.position);
            } else if (child.name.StartsWith("Spawn") && child.name != "Spawners") {
                _spawnPositions.Add(child.transform.position);
            } else if (child.name.StartsWith("LightSpawn")) {
                _lightSpawnPosition = child.position;
            } else if (child.name.StartsWith("MinionSpawn")) {
                _minionSpawnPositions.Add(child.transform.position);
            }
        }

        // The swap moves only the two transforms. _spawnPositions was filled above, so index-based
        // and free-spawn queries still see the unswapped positions, while SpawnPositionP1 and P2
        // read the swapped ones.
        if (_baseScene.LevelMirrored && mirroringType == Utils.LevelMirroringType.Rotate && !NetworkClient.active) {
            // Swap spawn1 and spawn2 positions so players get the opposite helmet color
            //  and respectively island.
            Vector3 spawn1Temp = _spawn1.position;
            _spawn1.position = _spawn2.position;
            _spawn2.position = spawn1Temp;
        }
    }

    private void Start() {
        // Override sudden death type and delay for the mission.
        RuntimeMission mission = SingletonBase<MissionManager>.Instance.Mission;
        if (mission != null && mission.UseCustomWaterType) {
            suddenDeathWaterType = mission.WaterType;
        }

        // A null or empty mission list keeps the arena's own types.
        if (mission != null && mission.SuddenDeathEnums != null && mission.SuddenDeathEnums.Length > 0) {
            suddenDeathTypes = mission.SuddenDeathEnums;
        }

        // Components are added after the mission override, so this array matches the types that
        // TryActivateSuddenDeath will iterate.
        _suddenDeaths = new ISuddenDeath[suddenDeathTypes.Length];

        for (int i = 0; i < suddenDeathTypes.Length; i++) {
            Debug.Log("Add sudden death " + suddenDeathTypes[i]);
            _suddenDeaths[i] = AddSuddenDeath(suddenDeathTypes[i]);
        }
    }

    /// <summary>
    /// Sets the x scale to -1 rather than negating it, so repeated calls still leave the level
    /// mirrored only once. The light, when present, is mirrored by negating its world z.
    /// </summary>
    public void MirrorLevelByRotation() {
        transform.localScale = new Vector3(-1f, transform.localScale.y, transform.localScale.z);

        if (lightObj != null) {
            Vector3 ppos = lightObj.transform.position;
            lightObj.transform.position = new Vector3(ppos.x, ppos.y, -ppos.z);
        }
    }

    public string GetLevelType() {
        return type.ToString();
    }

    /// <summary>
    /// Each type that is not yet active fires when the countdown plus its delay is at most zero.
    /// Example: with a delay of 5, a timer of -3 gives 2 and the type waits, while -5 gives 0 and
    /// it fires; a type with no delay fires at 0. Returns only the types fired in this call, in
    /// array order.
    /// </summary>
    public List<Utils.SuddenDeathType> TryActivateSuddenDeath(float suddenDeathTimer) {
        var suddenDeathsActivated = new List<Utils.SuddenDeathType>();
        foreach (var suddenDeathType in suddenDeathTypes) {
            if (_activeSuddenDeaths.Contains(suddenDeathType)) continue;

            float timer = suddenDeathTimer;
            if (_suddenDeathDelays.ContainsKey(suddenDeathType)) {
                float delay = 0;
                _suddenDeathDelays.TryGetValue(suddenDeathType, out delay);
                timer += delay;
            }

            if (timer <= 0) {

                if (!_suddenDeathAlarmPlayed) {
                    SingletonBase<AudioManager>.Instance.FXPlayOneShot("alarm3", 0.5f, 1.0f, 0f);
                    _suddenDeathAlarmPlayed = true;
                }

                ActivateSuddenDeath(suddenDeathType);
                suddenDeathsActivated.Add(suddenDeathType);
            }
        }
        return suddenDeathsActivated;
    }

    /// <summary>
    /// Invokes only the first component whose type matches, then records the type as active. If
    /// none matches, nothing is recorded, so TryActivateSuddenDeath tries that type again on its
    /// next call.
    /// </summary>
    public void ActivateSuddenDeath(Utils.SuddenDeathType type) {
        if (_suddenDeaths == null) {
            return;
        }

        Debug.Log("Activate sudden death");

        if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled()) {
            SingletonBase<GameManager>.Instance.EveryplayManager.metadata.suddenDeathActivations += 1;
        }


        foreach (var suddenDeath in _suddenDeaths) {
            if (suddenDeath.GetSuddenDeathType().Equals(type)) {
                suddenDeath.Invoke();
                _activeSuddenDeaths.Add(type);
                break;
            }
        }

    }

    public void PlayArenaEffects() {
        foreach (ParticleSystem pe in ArenaTriggerableSpecialEffects) {
            if (pe != null) {
                pe.Play();
            }
        }
    }

    /// <summary>
    /// Applies to every component, whether or not it was activated, then clears the active list.
    /// StopSuddenDeath and ResetSuddenDeath follow the same pattern.
    /// </summary>
    public void RetractSuddenDeath(bool fastRetract = false) {
        foreach (var suddenDeath in _suddenDeaths) {
            suddenDeath.Retract(fastRetract);
        }
        _activeSuddenDeaths.Clear();
    }

    public void StopSuddenDeath() {
        foreach (var suddenDeath in _suddenDeaths) {
            suddenDeath.Stop();
        }
        _activeSuddenDeaths.Clear();
    }

    public void ResetSuddenDeath() {
        foreach (var suddenDeath in _suddenDeaths) {
            suddenDeath.Reset();
        }
        _activeSuddenDeaths.Clear();
    }

    /// <summary>
    /// Any out-of-range index, negative or too large, falls back to index 0. With no spawn children
    /// the list is empty, and that lookup throws ArgumentOutOfRangeException.
    /// </summary>
    public Vector3 GetSpawnPositionByIndex(int index) {
        if (index < 0 || index >= _spawnPositions.Count) {
            return _spawnPositions[0];
        }
        return _spawnPositions[index];
    }

    /// <summary>
    /// Starts from a copy and feeds it through each sudden death in order, each receiving the
    /// previous one's result. The stored list itself is never passed to them.
    /// </summary>
    public List<Vector3> GetFreeSpawnPositions() {
        var freeSpawnPositions = new List<Vector3>(_spawnPositions);
        foreach (var suddenDeath in _suddenDeaths) {
            freeSpawnPositions = suddenDeath.GetFreeSpawnPositions(freeSpawnPositions);
        }
        return freeSpawnPositions;
    }

    /// <summary>
    /// Runs the same chain over the minion points; with no MinionSpawn children it starts from an
    /// empty list.
    /// </summary>
    public List<Vector3> GetFreeMinionSpawnPositions() {
        var freeSpawnPositions = new List<Vector3>(_minionSpawnPositions);
        foreach (var suddenDeath in _suddenDeaths) {
            freeSpawnPositions = suddenDeath.GetFreeSpawnPositions(freeSpawnPositions);
        }
        return freeSpawnPositions;
    }

    /// <summary>
    /// Water and StaticWater return the component that AddComponent created. The other cases look
    /// theirs up with GetComponent, which returns the first component of that type on the object.
    /// Unknown types log errors and fall back to water.
    /// </summary>
    private ISuddenDeath AddSuddenDeath(Utils.SuddenDeathType type) {
        switch (type) {
            case Utils.SuddenDeathType.Water:
                return gameObject.AddComponent<SuddenDeathWater>();
            case Utils.SuddenDeathType.Asteroids:
                gameObject.AddComponent<SuddenDeathAsteroids>();
                return GetComponent<SuddenDeathAsteroids>();
            case Utils.SuddenDeathType.Spikes:
                gameObject.AddComponent<SuddenDeathSpikes>();
                return GetComponent<SuddenDeathSpikes>();
            case Utils.SuddenDeathType.StaticWater: {
                    SuddenDeathWater water = gameObject.AddComponent<SuddenDeathWater>();
                    water.isStatic = true;
                    return water;
                }
            case Utils.SuddenDeathType.Volcano:
                gameObject.AddComponent<SuddenDeathVolcano>();
                return GetComponent<SuddenDeathVolcano>();
            case Utils.SuddenDeathType.Cows:
                gameObject.AddComponent<SuddenDeathCows>();
                return GetComponent<SuddenDeathCows>();
            case Utils.SuddenDeathType.Football:
                gameObject.AddComponent<SuddenDeathFootball>();
                return GetComponent<SuddenDeathFootball>();
            case Utils.SuddenDeathType.Mine:
                gameObject.AddComponent<SuddenDeathMines>();
                return GetComponent<SuddenDeathMines>();
            case Utils.SuddenDeathType.Tyres:
                gameObject.AddComponent<SuddenDeathTyres>();
                return GetComponent<SuddenDeathTyres>();
            case Utils.SuddenDeathType.RandomItems:
                gameObject.AddComponent<SuddenDeathRandomItems>();
                return GetComponent<SuddenDeathRandomItems>();
            case Utils.SuddenDeathType.Penguins:
                gameObject.AddComponent<SuddenDeathPenguins>();
                return GetComponent<SuddenDeathPenguins>();
            case Utils.SuddenDeathType.Rockets:
                gameObject.AddComponent<SuddenDeathRockets>();
                return GetComponent<SuddenDeathRockets>();
            case Utils.SuddenDeathType.Lanterns:
                gameObject.AddComponent<SuddenDeathLanterns>();
                return GetComponent<SuddenDeathLanterns>();
            case Utils.SuddenDeathType.BurningTyres:
                gameObject.AddComponent<SuddenDeathBurningTyres>();
                return GetComponent<SuddenDeathBurningTyres>();
            default:
                Debug.LogError("Unsupported SuddenDeath Type: " + type.ToString());
                Debug.LogError("Adding water instead..");

                gameObject.AddComponent<SuddenDeathWater>();
                return GetComponent<SuddenDeathWater>();
        }
    }
}
