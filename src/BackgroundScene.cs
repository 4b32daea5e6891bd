/*
 * Runs an unattended AI match as a menu background: it chooses an arena and the helmet and car
 * pools from the active theme, the inspector or the current mission pool, then loads two opening
 * cars. Start or PlayBGScene does the setup: camera, background screen, RestartRound, then the
 * first cars at the level's spawn points. Each frame, Update removes cars whose AI helmets were
 * hit and counts down to spawning a car for the side with fewer cars. It also eases the camera
 * toward the height chosen by MoveCamera.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundScene : BaseScene
{
    public ParticleSystem menuHelmetHitEffect;

    public HelmetID[] sceneHelmets;

    public CarID[] sceneCars;

    /// <summary>
    /// The y the camera eases toward; _cameraStartPosition below holds the y at which the current
    /// move began.
    /// </summary>
    private float _cameraTargetPosition;

    private float _cameraStartPosition;

    private float _originalCameraHeight;

    /// <summary>
    /// Time spent in the current camera move. It starts at zero, so for the first cameraMoveTime
    /// seconds Update eases the camera from y 0 (the default start) to _originalCameraHeight.
    /// </summary>
    private float _cameraTimer;

    /// <summary>
    /// The arena id actually loaded: bgLevelID, unless Start's mission-pool switch replaces it.
    /// </summary>
    private int _level;

    public int bgLevelID = 7;

    public float cameraMoveTime = 0.3f;

    public Utils.GameMode gameMode = Utils.GameMode.Koth;

    /// <summary>
    /// Counts down to the next spawn, so the first one comes after 3 seconds. It is reset to
    /// _spawnInterval, or to a shorter retry delay by SpawnCar.
    /// </summary>
    private float _spawnTimer = 3f;

    private float _spawnInterval = 3f;

    private float _noOpponentsLeftSpawnDelay = 1f;

    protected override void Start()
    {
        _gman = SingletonBase<GameManager>.Instance;
        SingletonBase<MissionManager>.Instance.SetNoMission();
        DAThemeTemplate theme = _gman.ThemeManager.Theme;
        // A theme replaces the inspector values. Both pools must be non-empty: Random.Range(0, 0)
        // returns 0, and indexing an empty array would throw.
        if (_gman.ThemeManager.HasTheme)
        {
            bgLevelID = (int)theme.bgArena;
            sceneHelmets = theme.bgHelmets;
            sceneCars = theme.bgCars;
        }
        _level = bgLevelID;
        // Pool types missing from the switch keep _level at bgLevelID.
        if (_gman.CurrentMissionPool != null)
        {
            switch (_gman.CurrentMissionPool.id)
            {
                case Serializer.MissionPoolType.ClassicStadium:
                    _level = 1;
                    break;
                case Serializer.MissionPoolType.DinosaursStadium:
                    _level = 77;
                    break;
                case Serializer.MissionPoolType.AliensStadium:
                    _level = 41;
                    break;
                case Serializer.MissionPoolType.HalloweenStadium:
                    _level = 54;
                    break;
                case Serializer.MissionPoolType.ChristmasStadium:
                    _level = 61;
                    break;
                case Serializer.MissionPoolType.MotordromeStadium:
                    _level = 52;
                    break;
                case Serializer.MissionPoolType.RobotsStadium:
                    _level = 99;
                    break;
                case Serializer.MissionPoolType.SummerStadium:
                    _level = 137;
                    break;
            }
        }
        SingletonBase<MatchSettings>.Instance.gameMode = gameMode;
        SingletonBase<MatchSettings>.Instance.demoMode = true;
        _originalFixedDeltaTime = Utils.GlobalConstants.FixedDeltaTime;
        helmetHitEffect = menuHelmetHitEffect;
        _levelCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        // Resting camera height, e.g. a level height of 1000 and a target ortho height of 300 give
        // 500 - 300 = 200.
        _originalCameraHeight = Utils.GlobalConstants.LevelHeightInPixels / 2f - _levelCamera.GetComponent<CameraResizer>().TargetOrthoHeight();
        _cameraHeight = _originalCameraHeight;
        _cameraTargetPosition = _originalCameraHeight;
        _bgScreenObj = (GameObject)Instantiate(Resources.Load("Scene/BgScreen"), Vector3.zero, Quaternion.identity);
        _bgScreenScript = _bgScreenObj.transform.Find("BgScreenCamera").GetComponent<BgScreen>();
        RestartRound();
        // Each car and helmet is picked independently, so the two opening cars can differ.
        // PlayBGScene and LoadBGCars use one pick for both sides.
        int rHelmetIndex = UnityEngine.Random.Range(0, sceneHelmets.Length);
        int rCarIndex = UnityEngine.Random.Range(0, sceneCars.Length);
        int rHelmetIndex2 = UnityEngine.Random.Range(0, sceneHelmets.Length);
        int rCarIndex2 = UnityEngine.Random.Range(0, sceneCars.Length);
        LoadCar((int)sceneCars[rCarIndex], (int)sceneHelmets[rHelmetIndex], 1, true, Level.SpawnPositionP1);
        LoadCar((int)sceneCars[rCarIndex2], (int)sceneHelmets[rHelmetIndex2], 2, true, Level.SpawnPositionP2);
    }

    /// <summary>
    /// Moving up targets (half level height + ortho height) * 2, e.g. (500 + 300) * 2 = 1600. The
    /// timer reset makes Update ease the camera from its current y over cameraMoveTime.
    /// </summary>
    public void MoveCamera(bool up)
    {
        if (up)
        {
            _cameraTargetPosition = (Utils.GlobalConstants.LevelHeightInPixels / 2f + _levelCamera.GetComponent<CameraResizer>().TargetOrthoHeight()) * 2f;
        }
        else
        {
            _cameraTargetPosition = _originalCameraHeight;
        }
        _cameraStartPosition = _levelCamera.transform.position.y;
        _cameraTimer = 0f;
    }

    protected override void LoadLevel()
    {
        // Builds the chosen arena and puts the background screen at the arena background's screen
        // position. It adds spike walls at x -275 and 275, parented to the level object so they
        // move and are destroyed with it.
        LoadLevel(_level);
        _arenaBackgroundScript = LoadLevelBackground(Level);
        _bgScreenObj.transform.position = _arenaBackgroundScript.GetScreenPosition();
        GameObject spikeWallLeft = Instantiate(SingletonBase<ResourceManagerMono>.Instance.GetArenaElementInfo(ArenaElementID.LeftSpikeWall).Prefab, new Vector3(-275f, 0f, 0f), Quaternion.identity);
        spikeWallLeft.transform.parent = Level.gameObject.transform;
        GameObject spikeWallRight = Instantiate(SingletonBase<ResourceManagerMono>.Instance.GetArenaElementInfo(ArenaElementID.RightSpikeWall).Prefab, new Vector3(275f, 0f, 0f), Quaternion.identity);
        spikeWallRight.transform.parent = Level.gameObject.transform;
        if (SingletonBase<MissionManager>.Instance.Mission != null)
        {
            LoadLevelForeground(SingletonBase<MissionManager>.Instance.Mission.ForegroundId);
        }
        else if (Level.useForeground)
        {
            LoadLevelForeground(Level.OverrideForeground);
        }
    }

    protected override void Update()
    {
        // Hits gathered since the last frame are handled before the flags and list are cleared, so
        // each hit is processed once.
        HandleHits();
        _helmet1Hit = false;
        _helmet2Hit = false;
        _aiHelmetsHit.Clear();
        // In Football the timer never runs down, so no further cars spawn.
        if (SingletonBase<MatchSettings>.Instance.gameMode != Utils.GameMode.Football)
        {
            _spawnTimer -= Time.deltaTime;
        }
        if (_spawnTimer <= 0f)
        {
            _spawnTimer = _spawnInterval;
            // Counts cars per side; the side with fewer cars gets the next one. For example, 2 vs
            // 1 spawns for player 2, while a 1 vs 1 tie spawns for player 1.
            int loadedPlayer1s = 0;
            int loadedPlayer2s = 0;
            foreach (CarBehavior car in cars)
            {
                if (car.GetPlayer() == 2)
                {
                    loadedPlayer2s++;
                }
                else if (car.GetPlayer() == 1)
                {
                    loadedPlayer1s++;
                }
            }
            if (loadedPlayer1s > loadedPlayer2s)
            {
                SpawnCar(2);
            }
            else
            {
                SpawnCar(1);
            }
        }
        // Linear easing, e.g. start 0, target 200, cameraMoveTime 0.3 and timer 0.15 give y = 100.
        // The last step snaps exactly to the target so the camera never overshoots.
        if (_cameraTimer < cameraMoveTime)
        {
            _cameraTimer += Time.deltaTime;
            if (_cameraTimer >= cameraMoveTime)
            {
                _levelCamera.transform.position = new Vector3(_levelCamera.transform.position.x, _cameraTargetPosition, _levelCamera.transform.position.z);
                _cameraHeight = _cameraTargetPosition;
            }
            else
            {
                float yValue = _cameraStartPosition + _cameraTimer / cameraMoveTime * (_cameraTargetPosition - _cameraStartPosition);
                _levelCamera.transform.position = new Vector3(_levelCamera.transform.position.x, yValue, _levelCamera.transform.position.z);
                _cameraHeight = yValue;
            }
        }
    }

    protected override void HandleHits()
    {
        // Each hit AI helmet's parent is treated as the car's container, which is passed to
        // RemoveCar with 1f.
        if (_aiHelmetsHit.Count > 0)
        {
            foreach (GameObject ai in _aiHelmetsHit)
            {
                GameObject containerGo = ai.transform.parent.gameObject;
                RemoveCar(containerGo, 1f);
            }
        }
    }

    /// <summary>
    /// Only restarts the round; no cars are loaded here.
    /// </summary>
    public override void Retry()
    {
        RestartRound();
    }

    /// <summary>
    /// One random pick is used for both sides, so the two cars match.
    /// </summary>
    public void LoadBGCars()
    {
        int rHelmetIndex = UnityEngine.Random.Range(0, sceneHelmets.Length);
        int rCarIndex = UnityEngine.Random.Range(0, sceneCars.Length);
        LoadCar((int)sceneCars[rCarIndex], (int)sceneHelmets[rHelmetIndex], 1, true, Level.SpawnPositionP1);
        LoadCar((int)sceneCars[rCarIndex], (int)sceneHelmets[rHelmetIndex], 2, true, Level.SpawnPositionP2);
    }

    /// <summary>
    /// Loads car id 0 with helmet id 0 on both sides.
    /// </summary>
    public void LoadRandomCars()
    {
        LoadCar(0, 0, 1, true, Level.SpawnPositionP1);
        LoadCar(0, 0, 2, true, Level.SpawnPositionP2);
    }

    /// <summary>
    /// Repeats Start's setup. The gameMode parameter, not the field, goes to MatchSettings. With a
    /// theme, only bgLevelID changes and _level keeps its current value; without one, _level takes
    /// bgLevelID. No mission-pool override is applied here.
    /// </summary>
    public void PlayBGScene(int arenaID, Utils.GameMode gameMode, HelmetID[] helmets, CarID[] cars)
    {
        _gman = SingletonBase<GameManager>.Instance;
        DAThemeTemplate theme = _gman.ThemeManager.Theme;
        if (_gman.ThemeManager.HasTheme)
        {
            bgLevelID = (int)theme.bgArena;
            sceneHelmets = theme.bgHelmets;
            sceneCars = theme.bgCars;
        }
        else
        {
            _level = bgLevelID;
        }
        SingletonBase<MatchSettings>.Instance.gameMode = gameMode;
        SingletonBase<MatchSettings>.Instance.demoMode = true;
        SingletonBase<MissionManager>.Instance.SetNoMission();
        _originalFixedDeltaTime = Utils.GlobalConstants.FixedDeltaTime;
        helmetHitEffect = menuHelmetHitEffect;
        _levelCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        _originalCameraHeight = Utils.GlobalConstants.LevelHeightInPixels / 2f - _levelCamera.GetComponent<CameraResizer>().TargetOrthoHeight();
        _cameraHeight = _originalCameraHeight;
        _cameraTargetPosition = _originalCameraHeight;
        _bgScreenObj = (GameObject)Instantiate(Resources.Load("Scene/BgScreen"), Vector3.zero, Quaternion.identity);
        _bgScreenScript = _bgScreenObj.transform.Find("BgScreenCamera").GetComponent<BgScreen>();
        RestartRound();
        int rHelmetIndex = UnityEngine.Random.Range(0, sceneHelmets.Length);
        int rCarIndex = UnityEngine.Random.Range(0, sceneCars.Length);
        LoadCar((int)sceneCars[rCarIndex], (int)sceneHelmets[rHelmetIndex], 1, true, Level.SpawnPositionP1);
        LoadCar((int)sceneCars[rCarIndex], (int)sceneHelmets[rHelmetIndex], 2, true, Level.SpawnPositionP2);
    }

    private void SpawnCar(int player)
    {
        // When no level is loaded yet, a retry is scheduled in 0.5 seconds.
        List<Vector3> potentialSpawnPositions = new List<Vector3>();
        if (Level == null)
        {
            _spawnTimer = 0.5f;
            return;
        }
        // 512 is the bitmask for layer 9, so a free spawn position is kept only if no collider on
        // that layer lies within 50 units of it.
        int layerMask = 512;
        foreach (Vector3 position in Level.GetFreeSpawnPositions())
        {
            if (Physics2D.OverlapCircleAll(position, 50f, layerMask).Length == 0)
            {
                potentialSpawnPositions.Add(position);
            }
        }
        // When every position is blocked, another try follows in 1 second instead of the full
        // interval.
        if (potentialSpawnPositions.Count == 0)
        {
            _spawnTimer = 1f;
            return;
        }
        int rPositionIndex = UnityEngine.Random.Range(0, potentialSpawnPositions.Count);
        // Values of player other than 1 or 2 spawn nothing, though the timer has already been
        // reset.
        if (player == 1)
        {
            int rHelmetIndex = UnityEngine.Random.Range(0, sceneHelmets.Length);
            int rCarIndex = UnityEngine.Random.Range(0, sceneCars.Length);
            LoadCar((int)sceneCars[rCarIndex], (int)sceneHelmets[rHelmetIndex], 1, true, potentialSpawnPositions[rPositionIndex]);
        }
        else if (player == 2)
        {
            int rHelmetIndex = UnityEngine.Random.Range(0, sceneHelmets.Length);
            int rCarIndex = UnityEngine.Random.Range(0, sceneCars.Length);
            LoadCar((int)sceneCars[rCarIndex], (int)sceneHelmets[rHelmetIndex], 2, true, potentialSpawnPositions[rPositionIndex]);
        }
    }
}
