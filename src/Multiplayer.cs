/*
 * A per-player networked object for a two-player match built on UnityEngine.Networking. On a
 * client that owns it, Start registers spawn handlers so that cars, level items, scene objects,
 * bullets and sudden-death projectiles spawned by the server are built locally from Resources,
 * then sends the player's unlocked content to the server. The server drives each round through the
 * Call wrappers at the end: RpcPrepareClientForRound stores the car and helmet ids and loads the
 * level, the client answers with CmdReadyForCars, and only then do the SpawnCar handlers read
 * those stored ids. Update turns the steering axis into -1, 0 or 1 and sends it across only when
 * it changes. Static events pass server signals such as the countdown, pause, readiness and the
 * sudden-death timer on to other scripts.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityStandardAssets.CrossPlatformInput;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Every command and RPC of this behaviour is sent on channel 0 of the connection's channel
/// configuration.
/// </summary>
[NetworkSettings(channel = 0)]
public class Multiplayer : NetworkBehaviour
{
    #region Delegates
    /// <summary>
    /// Signatures of the static events below; each carries the value received over the network, or
    /// nothing.
    /// </summary>
    public delegate void CountdownTickFromServerEventHandler(int timeLeft);
    public delegate void OpponentDisconnectedEventHandler();
    public delegate void OpponentReadyEventHandler();
    public delegate void ServerToggledPauseEventHandler(bool toggle);
    public delegate void StartSuddenDeathTimerEventHandler(int timer);
    #endregion

    #region Events
    /// <summary>
    /// Static, so listeners subscribe without a reference to any instance; they are raised only
    /// through the On helpers near the end, which skip the call when there are no subscribers.
    /// </summary>
    public static event CountdownTickFromServerEventHandler CountdownTickFromServer;
    public static event StartSuddenDeathTimerEventHandler StartSuddenDeathTimer;
    public static event OpponentDisconnectedEventHandler OpponentDisconnected;
    public static event OpponentReadyEventHandler OpponentReady;
    public static event ServerToggledPauseEventHandler ServerToggledPause;
    #endregion

    #region Data
    /// <summary>
    /// Steering of this player as -1, 0 or 1. The owner sets it from the axis in Update; the
    /// server's copy is set by CmdSetControls and the clients' copies by RpcSetControls.
    /// </summary>
    public float input;

    /// <summary>
    /// Written by CmdSetReadyToPlay on the server and by RpcSetReadyToPlay on clients.
    /// </summary>
    public bool readyToPlay;

    /// <summary>
    /// Starts false in Start and is set on the server by CmdReadyForCars once the client has loaded
    /// the round's level.
    /// </summary>
    public bool readyForCars;

    /// <summary>
    /// Always set together with readyForCars by CmdReadyForCars.
    /// </summary>
    public bool readyForLevelItems;

    /// <summary>
    /// On the owner this becomes true at the end of Start; on the server's copy of a client's
    /// object it is set by CmdClientInitialized.
    /// </summary>
    public bool isInitialized;

    /// <summary>
    /// Filled on the owner by InitializeUnlockedItems; the client sends all three arrays to the
    /// server through CmdClientInitialized.
    /// </summary>
    public int[] availableCars;

    public int[] availableHelmets;

    public int[] availableLevels;
    /// <summary>
    /// Both are fetched from the same scene-manager object in Start. Either one is null when that
    /// object lacks the component, so UnspawnCar checks both before use.
    /// </summary>
    MultiplayerScene _sceneScript;
    MultiplayerFootballScene _footballSceneScript;

    /// <summary>
    /// Stored by RpcPrepareClientForRound and read later by SpawnCar1 and SpawnCar2, so the round
    /// RPC must reach the client before the server spawns the cars.
    /// </summary>
    int _car1id;
    int _car2id;

    /// <summary>
    /// Helmet ids for players 1 and 2, stored and read in the same way as the car ids.
    /// </summary>
    int _helmet1ID;
    int _helmet2ID;

    /// <summary>
    /// The sync component of each car built by SpawnCar1 or SpawnCar2; RegisterHelmetHit averages
    /// over it.
    /// </summary>
    List<SyncTransform> playerCarSyncers = new List<SyncTransform>();

    float _carSyncInterval;

    /// <summary>
    /// The input value last sent over the network; Update compares against it so it sends only on
    /// change.
    /// </summary>
    int _oldInput;
    #endregion

    #region Public methods
    //Lifetime

    // Use this for initialization
    void Start()
    {
        //Set self as 'network player'
        //the root of a player
        if (!isServer)
        {
            // On a peer that is not the server, the instance without authority is the host's
            // player object, so it is recorded as HostPlayer.
            if (!hasAuthority)
            {
                MyNetworkManager.HostPlayer = this;
            }

            // On such a peer every player instance goes into Players, whatever its authority.
            MyNetworkManager.Players.Add(this);
        }

        // Reset here so the server does not treat this player as ready until CmdReadyForCars
        // arrives.
        readyForCars = false;
        //For finding level
        _sceneScript =
            GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<MultiplayerScene>();

        // Only one of the two components is used for a round, chosen by multiplayerMode in
        // RpcPrepareClientForRound and the car spawners.
        _footballSceneScript =
            GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<MultiplayerFootballScene>();

        //For person with authority, only
        if (hasAuthority)
        {
            //For retrieving the lastest part selection settings
            SingletonBase<GameManager>.Instance.multiplayerSettings.player = this;
            // Must run before CmdClientInitialized below, which sends the arrays filled here.
            InitializeUnlockedItems();

            if (!isServer)
            {
                // The camera flipper is enabled only on a pure client, never on the host.
                CameraFlipper cameraFlipper =
                    Camera.main.GetComponent<CameraFlipper>();

                cameraFlipper.enabled = true;

                // Cars use fixed asset ids; the handlers choose the actual prefab from the ids
                // stored by the round RPC. Car2 uses the red prefab.
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("Car1"), SpawnCar1, UnspawnCar);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("Car2"), SpawnCar2, UnspawnCar);

                //Level Item Prefabs

                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/Mine"),
                    SpawnLevelObject, DoNotUnspawn);
                // Mine above is registered with DoNotUnspawn, so the client's copy stays when the
                // server unspawns it. This entry and the rest use GenericUnspawn and destroy the
                // copy. Every level item is built by SpawnLevelObject, which must have a branch
                // for each id listed here.
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/LooseTyreBig"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/LooseTyreSmall"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/Ramp"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/Penguin"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/WoodenBoxLarge"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/WoodenBoxSmall"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/Cone"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/SnowBallLarge"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/SnowBallSmall"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/DinoBone"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/DinoSkull"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/SteelDrum"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/BeamPlatform"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/BeamPlatformPull"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/BoosterLeft"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/BoosterRight"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/BoosterTwoSided"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/BeachBall"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/NavalMine"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/LooseTyreSideways"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/TyrePile"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/RampRocket"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/FireworkCannon"),
                    SpawnLevelObject, GenericUnspawn);
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("LevelObject/ProbCow"),
                    SpawnLevelObject, GenericUnspawn);

                //Scene Object Prefabs

                GameObject ufoPrefab = (GameObject) Resources.Load("SceneObjects/Ufo");
                // The Ufo is registered by the prefab's own asset id, so the library instantiates
                // it with no custom handler.
                ClientScene.RegisterPrefab(ufoPrefab);

                // Maps each network tag to a Resources path. The asset id is parsed from the enum
                // name, so the server must spawn these objects under ids made from the same names.
                Dictionary<NetworkTag.eTag, string> sceneObjectDictionary =
                    new Dictionary<NetworkTag.eTag, string>()
                {
                    { NetworkTag.eTag.GirderTinyFront, "SceneObjects/GirderTinyFront" },
                    { NetworkTag.eTag.GirderSmallFront, "SceneObjects/GirderSmallFront" },
                    { NetworkTag.eTag.GirderSmallFrontHinged, "SceneObjects/GirderSmallFrontHinged" },
                    { NetworkTag.eTag.GirderMediumFront, "SceneObjects/GirderMediumFront" },
                    { NetworkTag.eTag.Windmill, "SceneObjects/Windmill" },
                    { NetworkTag.eTag.CowLeg, "SceneObjects/cow_leg_blue" },
                    { NetworkTag.eTag.CowHead, "SceneObjects/cow_head_blue" },
                    { NetworkTag.eTag.CowBody, "SceneObjects/cow_body_blue" },
                    { NetworkTag.eTag.CowLeg2, "SceneObjects/cow_leg_blue_2" },
                    { NetworkTag.eTag.CowHead2, "SceneObjects/cow_head_blue_2" },
                    { NetworkTag.eTag.CowBody2, "SceneObjects/cow_body_blue_2" },
                    { NetworkTag.eTag.IcebergSmallSnow, "SceneObjects/IcebergSmallSnow" },
                    { NetworkTag.eTag.IcebergBigSnow, "SceneObjects/IcebergBigSnow" },
                    { NetworkTag.eTag.IcebergRampRight, "SceneObjects/IcebergRampRight" },
                    { NetworkTag.eTag.IcebergRampLeft, "SceneObjects/IcebergRampLeft" },
                    { NetworkTag.eTag.IceRaftRegular, "SceneObjects/IceRaftRegular" },
                    { NetworkTag.eTag.GraveStoneSkull, "SceneObjects/GravestoneSkull" },
                    { NetworkTag.eTag.GraveStoneTall, "SceneObjects/GravestoneTall" },
                    { NetworkTag.eTag.GraveStoneStoneCross, "SceneObjects/GravestoneStoneCross" },
                    { NetworkTag.eTag.GraveStoneHeavyCross, "SceneObjects/GravestoneHeavyCross" },
                    { NetworkTag.eTag.SaucerWindow, "SceneObjects/SaucerWindow" },
                    { NetworkTag.eTag.Coconut, "SceneObjects/coconut" },
                    { NetworkTag.eTag.DinosaurEgg, "SceneObjects/DinosaurEgg" }
                };

                foreach (KeyValuePair<NetworkTag.eTag, string> entry in sceneObjectDictionary)
                {
                    // path is declared inside the loop body, so each delegate below captures the
                    // path of its own entry.
                    string path = entry.Value;
                    string tagName = entry.Key.ToString();

                    SpawnDelegate spawnDelegate = delegate (Vector3 position, NetworkHash128 assetId)
                    {
                        // false selects a plain SyncTransform in SpawnPrefab.
                        return SpawnPrefab(position, assetId, path, false);
                    };

                    ClientScene.RegisterSpawnHandler(
                        NetworkHash128.Parse(tagName), spawnDelegate, GenericUnspawn);
                }

                // The football alone is spawned with an AdvancedSyncTransform.
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse(NetworkTag.eTag.Football.ToString()),
                    delegate (Vector3 position, NetworkHash128 assetId)
                    {
                        return SpawnPrefab(position, assetId, "SceneObjects/Football", true);

                    }, GenericUnspawn);

                // Bullets are registered by each prefab's own asset id, so the server spawns them
                // from the prefabs themselves.
                AmmoContentInfoScriptable[] ammoInfos = SingletonBase<ResourceManagerMono>.Instance.GetAmmoInfos();
                foreach (var ammo in ammoInfos)
                {
                    GameObject bullet = ammo.BluePrefab;

                    // The closure captures this entry's prefab and info; SpawnBullet then builds
                    // the opposite colour, so a blue bullet from the server appears red here.
                    SpawnDelegate spawnDelegate = (position, assetId) => SpawnBullet(position, assetId, bullet, ammo);
                    ClientScene.RegisterPrefab(bullet, spawnDelegate, DoNotUnspawn);

                    // When both colours share one prefab, the single registration above covers it,
                    // and the swap in SpawnBullet leaves that prefab unchanged.
                    if (ammo.RedPrefab != ammo.BluePrefab)
                    {
                        spawnDelegate = (position, assetId) => SpawnBullet(position, assetId, ammo.RedPrefab, ammo);
                        ClientScene.RegisterPrefab(ammo.RedPrefab, spawnDelegate, DoNotUnspawn);
                    }
                    
                }

                //Sudden Deaths
                Dictionary<string, string> suddenDeathDictionary = new Dictionary<string, string>()
                {
                    {SuddenDeathAsteroids.ShowerType.Asteroids.ToString(), "Sudden Death Prefabs/Asteroid"},
                    {SuddenDeathAsteroids.ShowerType.Cows.ToString(), "Sudden Death Prefabs/CowAsteroid"},
                    {SuddenDeathVolcano.ShowerType.Volcano.ToString(), "Sudden Death Prefabs/VolcanoAsteroid"}
                };

                // The asset id is "Asteroid" plus the enum name; for example the Cows entry
                // registers "AsteroidCows" and loads the CowAsteroid prefab.
                foreach (KeyValuePair<string, string> pair in suddenDeathDictionary)
                {
                    string spawnPrefabName = pair.Key;
                    string path = pair.Value;

                    SpawnDelegate spawnDelegate = delegate (Vector3 position, NetworkHash128 assetId)
                    {
                        return SpawnAsteroid(position, assetId, path);
                    };

                    ClientScene.RegisterSpawnHandler(NetworkHash128.Parse("Asteroid" + spawnPrefabName),
                        spawnDelegate, GenericUnspawn);
                }

                //Sync Rotation Object
                ClientScene.RegisterSpawnHandler(
                    NetworkHash128.Parse("SyncRotation"), SpawnRotationSyncer, GenericUnspawn);

                // The server's copy of this object stores these lists and marks itself
                // initialized.
                CmdClientInitialized(availableCars, availableHelmets, availableLevels);
            }

            // Set for any instance with authority, host or client, once setup is done.
            isInitialized = true;
        }
    }

    void InitializeUnlockedItems()
    {
        // Every open helmet id is offered, with no filtering.
        Utils.SerializableSet<int> helmets = SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds;
        availableHelmets = new int[helmets.Count];
        helmets.CopyTo(availableHelmets);

        // Levels are all arenas enabled for multiplayer, with no check against what the player has
        // unlocked.
        ArenaContentInfoScriptable[] arenas =
            SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfosForMultiplayer();
        availableLevels = new int[arenas.Length];
        for (int i = 0; i < arenas.Length; i++)
        {
            availableLevels[i] = arenas[i].ID;
        }

        // Open cars are kept only when their definition has allowedInWifi set.
        availableCars = SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds
            .Where(x => SingletonBase<GameManager>.Instance.GetCar(x).allowedInWifi).ToArray();
    }

    // Update is called once per frame
    void Update()
    {
        //For local player, read keyboard input
        if (hasAuthority)
        {
            // Only the sign of the axis is kept; for example 0.3 becomes 1, -0.01 becomes -1 and 0
            // stays 0.
            var horizontalInput = CrossPlatformInputManager.GetAxis(GameUI.P1HorizontalVirtualAxisName);

            if (horizontalInput < 0)
            {
                input = -1;
            }
            else if (horizontalInput > 0)
            {
                input = 1;
            }
            else
            {
                input = 0;
            }

            // Sends only on a change, so holding a direction costs one message instead of one per
            // frame.
            if ((int) input != _oldInput)
            {
                if (isServer)
                {
                    // The host sets the value on every client's copy of its own object.
                    RpcSetControls((int) input);
                }
                else
                {
                    // A client's value is negated before the server stores it; pressing right (1)
                    // on the client arrives at the server as -1.
                    CmdSetControls((-1)*(int) input);
                }

                _oldInput = (int) input;
            }
        }
    }

    [ClientRpc]
    public void RpcPrepareClientForRound(
        int levelID, bool mirrored, int car1, int car2, int helmet1, int helmet2, bool isRetry)
    {
        // Only the owning instance acts; the ids are stored first so the car spawn handlers that
        // run later read this round's values.
        if (hasAuthority)
        {
            _car1id = car1;
            _car2id = car2;

            _helmet1ID = helmet1;
            _helmet2ID = helmet2;

            SingletonBase<MatchSettings>.Instance.level = levelID;

            // A retry goes through _sceneScript even in football mode; otherwise the mode picks
            // which scene script loads the level.
            if (isRetry)
            {
                _sceneScript.Retry();
            }
            else if (SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)
            {
                _footballSceneScript.ClientLoadNewLevel();
            }
            else
            {
                _sceneScript.ClientLoadNewLevel();
            }

            // Mirroring always acts on _sceneScript.Level, after the level has been loaded.
            if (mirrored)
            {
                _sceneScript.Level.MirrorLevelByRotation();
            }

            // Tells the server this client has the level loaded; the server then sets readyForCars
            // and readyForLevelItems.
            CmdReadyForCars();
        }
    }

    [ClientRpc]
    public void RpcHelmetHit(int player, Vector2 position)
    {
        // The hit is replayed only on a pure client, by the owning instance.
        if (!isServer)
        {
            if (hasAuthority)
            {
                StartCoroutine(RegisterHelmetHit(player, position));
            }
        }
    }

    IEnumerator RegisterHelmetHit(int player, Vector2 position)
    {
        // The delay averages (1 - networkFrameDone) * 0.1 seconds over the car syncers. With
        // values 0.5 and 0 that gives (0.05 + 0.1) / 2 = 0.075 seconds.
        float sum = 0;

        foreach (SyncTransform transform in playerCarSyncers)
        {
            sum += (1-transform.networkFrameDone)*0.1f;
        }

        float average = sum/playerCarSyncers.Count;
        yield return new WaitForSeconds(average);

        // An empty object is created only to carry the hit position into ClientHelmetHit.
        GameObject tempHelmet = new GameObject();
        tempHelmet.transform.position = position;

        _sceneScript.ClientHelmetHit(player, false, tempHelmet);
    }

    [ClientRpc]
    public void RpcTriggerMine(NetworkInstanceId netId)
    {
        // The mine is looked up by its network id; when this peer has no such object, nothing
        // happens.
        GameObject localMine = ClientScene.FindLocalObject(netId);
        if (localMine != null)
        {
            localMine.GetComponent<Mine>().Trigger();
        }
    }
    #endregion

    #region Private methods
    //Spawn Handlers

    GameObject SpawnCar1(Vector3 position, NetworkHash128 assetId)
    {
        // Player 1 gets the car's default prefab and helmet 1; the ids come from the last
        // RpcPrepareClientForRound.
        GameObject car = Instantiate(SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(_car1id).Prefab,
            position, Quaternion.identity);
        CarBehavior carB = car.GetComponent<CarBehavior>();
        carB.SetPlayer(1, _helmet1ID, 2);
        carB.Multiplayer = this;

        // The network and sync components are added at runtime; the car's sync component is also
        // kept for the helmet-hit delay.
        car.AddComponent<NetworkIdentity>();
        AdvancedSyncTransform syncTransformScript = car.AddComponent<AdvancedSyncTransform>();
        // Only player 1's syncer gets an explicit playerNumber; SpawnCar2 leaves its default.
        syncTransformScript.playerNumber = 1;
        playerCarSyncers.Add(syncTransformScript);

        // The mode decides which scene script's car list receives the car.
        if (SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)
        {
            _footballSceneScript.cars.Add(carB);
        }
        else
        {
            _sceneScript.cars.Add(carB);
        }
        return car;
    }

    GameObject SpawnCar2(Vector3 position, NetworkHash128 assetId)
    {
        // Same steps as SpawnCar1, but with the red prefab, car 2's id and helmet 2.
        GameObject car = Instantiate(SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(_car2id).RedPrefab,
            position, Quaternion.identity);
        CarBehavior carB = car.GetComponent<CarBehavior>();
        carB.SetPlayer(2, _helmet2ID, 1);
        carB.Multiplayer = this;

        car.AddComponent<NetworkIdentity>();
        AdvancedSyncTransform syncTransformScript = car.AddComponent<AdvancedSyncTransform>();
        playerCarSyncers.Add(syncTransformScript);

        if (SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)
        {
            _footballSceneScript.cars.Add(carB);
        }
        else
        {
            _sceneScript.cars.Add(carB);
        }
        return car;
    }

    GameObject SpawnLevelObject(Vector3 position, NetworkHash128 assetId)
    {
        GameObject asset = null;

        // Each branch compares the incoming id with one registered id. None of them returns early,
        // but the ids differ, so at most one assignment takes effect.
        if (NetworkHash128.Parse("LevelObject/Penguin").Equals(assetId))
            asset = (GameObject) Resources.Load("Level Items/Penguin");

        if (NetworkHash128.Parse("LevelObject/Ramp").Equals(assetId))
            asset = (GameObject) Resources.Load("Level Items/Ramp");

        if (NetworkHash128.Parse("LevelObject/LooseTyreSmall").Equals(assetId))
            asset = (GameObject) Resources.Load("Level Items/LooseTyreSmall");

        if (NetworkHash128.Parse("LevelObject/LooseTyreBig").Equals(assetId))
            asset = (GameObject) Resources.Load("Level Items/LooseTyreBig");

        if (NetworkHash128.Parse("LevelObject/Mine").Equals(assetId))
            asset = (GameObject) Resources.Load("Level Items/Mine");

        if (NetworkHash128.Parse("LevelObject/WoodenBoxLarge").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/WoodenBoxLarge");

        if (NetworkHash128.Parse("LevelObject/WoodenBoxSmall").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/WoodenBoxSmall");       

        if (NetworkHash128.Parse("LevelObject/Cone").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/Cone");

        if (NetworkHash128.Parse("LevelObject/SnowBallLarge").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/SnowBallLarge");

        if (NetworkHash128.Parse("LevelObject/SnowBallSmall").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/SnowBallSmall");

        if (NetworkHash128.Parse("LevelObject/DinoBone").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/DinoBone");

        if (NetworkHash128.Parse("LevelObject/DinoSkull").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/DinoSkull");

        if (NetworkHash128.Parse("LevelObject/SteelDrum").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/SteelDrum");

        if (NetworkHash128.Parse("LevelObject/BeamPlatform").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/BeamPlatform");

        if (NetworkHash128.Parse("LevelObject/BeamPlatformPull").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/BeamPlatformPull");

        if (NetworkHash128.Parse("LevelObject/BoosterLeft").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/BoosterLeft");

        if (NetworkHash128.Parse("LevelObject/BoosterRight").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/BoosterRight");

        if (NetworkHash128.Parse("LevelObject/BoosterTwoSided").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/BoosterTwoSided");

        if (NetworkHash128.Parse("LevelObject/BeachBall").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/BeachBall");

        if (NetworkHash128.Parse("LevelObject/NavalMine").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/NavalMine");

        if (NetworkHash128.Parse("LevelObject/LooseTyreSideways").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/LooseTyreSideways");

        if (NetworkHash128.Parse("LevelObject/TyrePile").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/TyrePile");

        if (NetworkHash128.Parse("LevelObject/RampRocket").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/RampRocket");

        if (NetworkHash128.Parse("LevelObject/FireworkCannon").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/FireworkCannon");

        if (NetworkHash128.Parse("LevelObject/ProbCow").Equals(assetId))
            asset = (GameObject)Resources.Load("Level Items/ProbCow");

        // Each id registered to this handler in Start has a branch above, so asset is set for
        // every item the client expects.
        GameObject spawn = Instantiate(asset,
            position, Quaternion.identity);

        spawn.AddComponent<NetworkIdentity>();
        spawn.AddComponent<SyncTransform>();
        // Parented to the level at once, without waiting for Level as SpawnPrefab does.
        spawn.transform.parent = _sceneScript.Level.transform;
        return spawn;
    }

    GameObject SpawnPrefab(Vector3 position, NetworkHash128 assetId, string assetPath, bool advanced)
    {
        GameObject asset = (GameObject)Resources.Load(assetPath);
        GameObject spawn = Instantiate(asset, position, Quaternion.identity);
        // The coroutine polls each frame until _sceneScript.Level exists, so an object that
        // arrives before its level still ends up under it.
        StartCoroutine(SetObjectToLevelChild(spawn));

        spawn.AddComponent<NetworkIdentity>();
        
        // advanced is true only for the football.
        if (advanced)
        {
            spawn.AddComponent<AdvancedSyncTransform>();
        }
        else
        {
            spawn.AddComponent<SyncTransform>();
        }

        return spawn;
    }

    IEnumerator SetObjectToLevelChild(GameObject obj)
    {
        // Waits a frame at a time; when Level is already set, the parent is assigned on the
        // coroutine's first step.
        while (_sceneScript.Level == null)
        {
            yield return null;
        }

        obj.transform.parent = _sceneScript.Level.transform;

    }

    GameObject SpawnUfo(Vector3 position, NetworkHash128 assetId)
    {
        GameObject asset = (GameObject)Resources.Load("SceneObjects/Ufo");
        GameObject spawn = Instantiate(asset, position, Quaternion.identity);
        return spawn;
    }

    GameObject SpawnBullet(Vector3 position, NetworkHash128 assetId, GameObject ammoPrefab, AmmoContentInfoScriptable ammo)
    {
        // Swaps colours so the client shows the opposite prefab from the one the server spawned; a
        // prefab that is neither colour is used as is.
        if (ammoPrefab == ammo.BluePrefab)
            ammoPrefab = ammo.RedPrefab;
        else if (ammoPrefab == ammo.RedPrefab)
            ammoPrefab = ammo.BluePrefab;

        GameObject spawn = Instantiate(ammoPrefab, position, Quaternion.identity);

        return spawn;
    }

    GameObject SpawnAsteroid(Vector3 position, NetworkHash128 assetId, string path)
    {
        GameObject asset = (GameObject) Resources.Load(path);
        GameObject spawn = Instantiate(asset, position, Quaternion.identity);

        // Built like a non-advanced SpawnPrefab object but never parented to the level.
        spawn.AddComponent<NetworkIdentity>();
        spawn.AddComponent<SyncTransform>();

        return spawn;
    }

    GameObject SpawnRotationSyncer(Vector3 position, NetworkHash128 assetId)
    {
        // The position argument is ignored; the syncer is always placed at the origin.
        GameObject asset = (GameObject) Instantiate(Resources.Load("Level Items/SyncRotation"), Vector3.zero, Quaternion.identity);
        asset.AddComponent<NetworkIdentity>();
        asset.AddComponent<SyncConstant>();
        return asset;
    }

    //Unspawn handlers 
    void GenericUnspawn(GameObject spawned)
    {
        // Used by scene objects, level items other than the mine, asteroids and the rotation
        // syncer.
        Destroy(spawned);
    }

    /// <summary>
    /// Cars are removed from both the regular scene list and the football scene list.
    /// </summary>
    void UnspawnCar(GameObject car)
    {
        CarBehavior carBehavior = car.GetComponent<CarBehavior>();

        // Each list is touched only if its component was found in Start; the mode is not checked.
        if (_sceneScript != null)
        {
            
            _sceneScript.cars.Remove(carBehavior);
        }

        if (_footballSceneScript != null)
        {
            _footballSceneScript.cars.Remove(carBehavior);
        }

        

        Destroy(car);
    }

    void DeferredUnspawn(GameObject spawned)
    {
        SyncTransform sync = spawned.GetComponent<SyncTransform>();
        Destroy(spawned, sync.transmitInterval);
    }

    /// <summary>
    /// Leaves the local copy in place when the server unspawns it; used for the mine and for
    /// bullets.
    /// </summary>
    void DoNotUnspawn(GameObject spawned){}

    [Command]
    void CmdSetControls(int input)
    {
        // Runs on the server for the client's player; the value arrives already negated by Update.
        this.input = input;
    }

    [ClientRpc]
    void RpcSetControls(int input)
    {
        // Runs on every client's copy of the host's player and sets the value the host sent.
        this.input = input;
    }

    [Command]
    void CmdReadyForCars()
    {
        // The server can now treat this client as ready for both cars and level items.
        readyForCars = true;
        readyForLevelItems = true;
    }

    [Command]
    void CmdClientInitialized(int[] availableCars, int[] availableHelmets, int[] availableLevels)
    {
        // Runs on the server and overwrites its copy's lists with what the client sent from
        // InitializeUnlockedItems.
        this.availableCars = availableCars;
        this.availableHelmets = availableHelmets;
        this.availableLevels = availableLevels;
        this.isInitialized = true;
    }

    [ClientRpc]
    public void RpcActivateSuddenDeah(int[] suddenDeaths)
    {
        // Each int is cast to a sudden-death type and activated in order; an empty array activates
        // nothing.
        foreach (var suddenDeath in suddenDeaths)
        {
            _sceneScript.Level.ActivateSuddenDeath((Utils.SuddenDeathType) suddenDeath);
        }
    }

    [Command]
    public void CmdSetReadyToPlay(bool ready)
    {
        this.readyToPlay = ready;

        // On the host, the instance without authority is the client's player, so the host hears
        // that its opponent is ready.
        if (!hasAuthority)
        {
            OnOpponentReady();
        }
    }

    [ClientRpc]
    public void RpcSetReadyToPlay(bool ready)
    {
        this.readyToPlay = ready;

        // On a client the host's player lacks authority, so the client learns its opponent is
        // ready; its own object only stores the flag.
        if (!this.hasAuthority)
        {
            OnOpponentReady();
        }
    }

    [ClientRpc]
    public void RpcTogglePause(bool toggle)
    {
        // Only the non-owning instance raises the pause event, so a peer reacts to the pause that
        // the other side sent.
        if (!this.hasAuthority)
        {
            OnServerToggledPause(toggle);
        }
    }

    [ClientRpc]
    public void RpcServerCountdownTick(int timeLeft)
    {
        // No authority check: the event is raised on every peer that receives this object's RPC.
        OnServerCountdownTick(timeLeft);
    }

    [ClientRpc]
    public void RpcStartSuddenDeathCountdown(int timer)
    {
        // Raised only on the non-owning instance, as with the pause RPC.
        if (!this.hasAuthority)
        {
            OnStartSuddenDeathTimer(timer);
        }
    }

    [ClientRpc]
    public void RpcOpponentLeft(bool gameWasOver)
    {
        // The reason is written to the shared disconnection info; gameWasOver separates leaving
        // after the end from leaving mid-game.
        if (!this.hasAuthority)
        {
            if (gameWasOver)
            {
                MyNetworkManager.disconnectionInfo.error = MultiplayerErrors.OpponentLeft;
            }
            else
            {
                MyNetworkManager.disconnectionInfo.error = MultiplayerErrors.OpponentLeftMidGame;
            }
        }
    }

    [Command]
    public void CmdOpponentLeft(bool gameWasOver)
    {
        // Records the same reasons on the server, with no authority check.
        if (gameWasOver)
        {
            MyNetworkManager.disconnectionInfo.error = MultiplayerErrors.OpponentLeft;
        }
        else
        {
            MyNetworkManager.disconnectionInfo.error = MultiplayerErrors.OpponentLeftMidGame;
        }
    }

    [Command]
    public void CmdOpponentToggledPause(bool paused)
    {
    }

    [ClientRpc]
    public void RpcFootballGoalScored(int player)
    {
        // Only the non-owning instance reports the goal, so a goal is not counted twice on the
        // peer that sent it.
        if (!this.hasAuthority)
        {
            _footballSceneScript.GoalScored(player);
        }
    }
    #endregion

    #region Protected methods

    protected void OnServerCountdownTick(int timeLeft)
    {
        // The null check stops a call when nothing is subscribed; the other On helpers below
        // follow the same pattern.
        if (CountdownTickFromServer != null)
        {
            CountdownTickFromServer(timeLeft);
        }
    }

    void OnServerToggledPause(bool toggle)
    {
        if (ServerToggledPause != null)
        {
            ServerToggledPause(toggle);
        }
    }

    void OnOpponentReady()
    {
        if (OpponentReady != null)
        {
            OpponentReady();
        }
    }

    void OnStartSuddenDeathTimer(int timer)
    {
        if (StartSuddenDeathTimer != null)
        {
            StartSuddenDeathTimer(timer);
        }
    }
    #endregion

    #region Network calls
    // The calls other scripts make to reach the RPCs and commands above. Here the host is both
    // server and client, so an RPC runs on this same instance and a command reaches the server
    // instance, which is this one too.

    public void CallRpcPrepareClientForRound(
        int levelID, bool mirrored, int car1, int car2, int helmet1, int helmet2, bool isRetry)
    {
        // The arguments pass through in the same order, so car1 and helmet1 become the ids that
        // SpawnCar1 later reads.
        RpcPrepareClientForRound(levelID, mirrored, car1, car2, helmet1, helmet2, isRetry);
    }

    public void CallRpcHelmetHit(int player, Vector2 position)
    {
        RpcHelmetHit(player, position);
    }

    public void CallRpcTriggerMine(NetworkInstanceId netId)
    {
        RpcTriggerMine(netId);
    }

    public void CallRpcActivateSuddenDeah(int[] suddenDeaths)
    {
        RpcActivateSuddenDeah(suddenDeaths);
    }

    public void CallCmdSetReadyToPlay(bool ready)
    {
        // Called on the owning client, so the flag reaches the server's copy of this player.
        CmdSetReadyToPlay(ready);
    }

    public void CallRpcSetReadyToPlay(bool ready)
    {
        // Called on the host, so the flag reaches every client's copy of the host's player.
        RpcSetReadyToPlay(ready);
    }

    public void CallRpcTogglePause(bool toggle)
    {
        RpcTogglePause(toggle);
    }

    public void CallRpcServerCountdownTick(int timeLeft)
    {
        // Each call sends one tick; every receiving peer raises CountdownTickFromServer with the
        // same timeLeft.
        RpcServerCountdownTick(timeLeft);
    }

    public void CallRpcStartSuddenDeathCountdown(int timer)
    {
        RpcStartSuddenDeathCountdown(timer);
    }

    public void CallRpcOpponentLeft(bool gameWasOver)
    {
        RpcOpponentLeft(gameWasOver);
    }

    public void CallCmdOpponentLeft(bool gameWasOver)
    {
        // Lets a client report the reason for a departure to the server.
        CmdOpponentLeft(gameWasOver);
    }

    public void CallCmdOpponentToggledPause(bool paused)
    {
        CmdOpponentToggledPause(paused);
    }

    public void CallRpcFootballGoalScored(int player)
    {
        // The player number is passed through unchanged to GoalScored on the other peer.
        RpcFootballGoalScored(player);
    }
    #endregion

}
