/*
 * Runs a two-player networked match on top of BaseScene: the host picks levels, spawns both cars
 * and drives the round countdown, while the client follows the calls the server sends. Start
 * records whether this instance is the server. On the host it then waits for all players to
 * initialize, pools their level lists and restarts the round. RestartRound spawns the cars: it
 * asks clients to prepare, waits for each client's readyForCars flag, network-spawns the cars, and
 * then either runs CountdownToUnpause or unpauses at once. The client listens for countdown ticks
 * through Multiplayer events, and both sides listen for pause toggles. A packet-rate poll pauses
 * play when nothing arrives from the peer.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Utils;
using CoroutineUtils = Utils.CoroutineUtils;
using Object = UnityEngine.Object;

public class MultiplayerScene : BaseScene
{
    /// <summary>
    /// Number of wins that ends the match. HandleHits compares each score with it by equality right
    /// after incrementing, so with 5 the fifth win finishes the match.
    /// </summary>
    public int winLimit
        = 5;

    private int p1Score;
    private int p2Score;

    /// <summary>
    /// Captured once in Start from NetworkServer.active; several methods below check
    /// NetworkServer.active directly instead.
    /// </summary>
    private bool isHost = false;
    /// <summary>
    /// Set by WaitForPlayersAndRetry and sent to clients with the next round-preparation call in
    /// SpawnCars, which clears it right after, so only one round is marked as a retry.
    /// </summary>
    private bool isRetry = false;

    /// <summary>
    /// True for the first round of a match and again after a retry. CountdownToUnpause clears it
    /// when it ends, so later rounds unpause without a countdown.
    /// </summary>
    private bool _showCountdown = true;

    private int _loadedLevel;
    /// <summary>
    /// Distinct union of the levels every player reported, built on the host in
    /// WaitForClientsAndRestartRound and handed to the base class through GetAvailableLevels; on a
    /// client it is never assigned.
    /// </summary>
    private int[] availableLevels;
    private GameObject _thisIsYouIndicator;
    private int currentTestLevel;

    public delegate void CountdownEventHandler(int secondsLeft);

    /// <summary>
    /// Raised with the whole seconds left and then with -1 when the countdown ends; on the host the
    /// values come from CountdownToUnpause, on a client from server ticks.
    /// </summary>
    public static event CountdownEventHandler CountdownTick;

    public bool WaitForPlayers { get; set; }

    protected override void Start()
    {
        SingletonBase<MatchSettings>.Instance.demoMode = false;
        isHost = NetworkServer.active;

        _thisIsYouIndicator = Instantiate(Resources.Load<GameObject>("SceneObjects/ThisIsYou"),
                                          Vector3.zero,
                                          Quaternion.identity);
        if (!isHost)
        {
            // The client's background is flipped in LoadLevelBackground, and the indicator is
            // mirrored on x to match.
            _thisIsYouIndicator.transform.localScale = new Vector3(-1f, 1f, 1f);
        }

        _thisIsYouIndicator.SetActive(false);

        if (isHost)
        {
            Debug.LogWarning("MultiplayerScene: Start() ishost " + isHost);
            SingletonBase<MatchSettings>.Instance.level = 0;
        }

        Initialize();
        
        if (isHost)
        {
            StartCoroutine(WaitForClientsAndRestartRound());
        }

        // Runs on both host and client for the life of the scene; it never exits its loop.
        StartCoroutine(TrackPacketRate());
    }

    public override void Retry()
    {
        StartCoroutine(WaitForPlayersAndRetry());
    }

    /// <summary>
    /// When WaitForPlayers is set, polls once per frame until every player has readyToPlay, then
    /// clears the flag. It then pauses, re-enables the countdown, zeroes both scores, logs a
    /// GameStarted analytics event with the cause "Retry" and finally defers to the base Retry.
    /// </summary>
    private IEnumerator WaitForPlayersAndRetry()
    {
        if (WaitForPlayers)
        {
            var clientsReadyToPlay = false;
            while (!clientsReadyToPlay)
            {
                yield return null;
                clientsReadyToPlay = !MyNetworkManager.Players.Where(x => !x.readyToPlay).Any();
            }

            WaitForPlayers = false;
        }
        Pause();
        isRetry = true;
        _showCountdown = true;

        p1Score = 0;
        p2Score = 0;

        var fireBaseArgs = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>>();
        fireBaseArgs.Add(new System.Collections.Generic.KeyValuePair<string, object>("game_id", _gman.GenerateMatchID()));
        fireBaseArgs.Add(new System.Collections.Generic.KeyValuePair<string, object>("game_mode", "Wifi"));
        fireBaseArgs.Add(new System.Collections.Generic.KeyValuePair<string, object>("game_start_cause", "Retry"));
        fireBaseArgs.Add(new System.Collections.Generic.KeyValuePair<string, object>("last_game_mode", _gman.lastGameMode.ToString()));
        AnalyticsController.GenericAnalyticsEvent("GameStarted", fireBaseArgs, 0, true);
        base.Retry();
    }

    public void ClientLoadNewLevel()
    {
        RestartRound();
    }

    /// <summary>
    /// Picks the local player's car: player 1 on the server, player 2 on a client. If that car is
    /// found, shows the indicator 25 units above its helmet with the localized "you" text; with no
    /// matching car nothing is shown.
    /// </summary>
    private void ShowPlayerIndicator()
    {
        var cr = (CarBehavior)null;

        for (int i = 0; i < cars.Count; i++)
        {
            if (NetworkServer.active && cars[i].GetPlayer() == 1)
            {
                cr = cars[i];
                break;
            }
            if (!NetworkServer.active && cars[i].GetPlayer() == 2)
            {
                cr = cars[i];
                break;
            }
        }

        if (cr != null)
        {
            _thisIsYouIndicator.SetActive(true);
            _thisIsYouIndicator.transform.position = cr.Helmet.transform.position + new Vector3(0, 25, 0);
            _thisIsYouIndicator.GetComponent<MeshRenderer>().sortingLayerName = "ForeGround";
            _thisIsYouIndicator.GetComponent<TextMesh>().text = SingletonBase<LocalizationManager>.Instance.GetString("you") + "\n▼";
        }
    }

    /// <summary>
    /// Host-only. Waits for every player to initialize, then takes the distinct union of their
    /// level lists (for example {1,2,3} and {2,4} give {1,2,3,4}), restarts the round and pauses
    /// until the countdown releases play.
    /// </summary>
    IEnumerator WaitForClientsAndRestartRound()
    {
        yield return MyNetworkManager.WaitForPlayersToInitialize();
        availableLevels = MyNetworkManager.Players.SelectMany(x => x.availableLevels).Distinct().ToArray();
        RestartRound();
        Pause();
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // Only a pure client takes countdown ticks from the server, because the host produces its
        // own in CountdownToUnpause. OnDisable removes the handler under the same condition.
        if (!NetworkServer.active)
        {
           Multiplayer.CountdownTickFromServer += CountdownTickFromServer;
        }
        Multiplayer.ServerToggledPause += ServerToggledPause;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        if (!NetworkServer.active)
        {
            Multiplayer.CountdownTickFromServer -= CountdownTickFromServer;
        }
        Multiplayer.ServerToggledPause -= ServerToggledPause;
    }

    /// <summary>
    /// When a client app goes to the background, it tells the host through a command that the
    /// opponent paused.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused && !NetworkServer.active)
        {
            _gman.multiplayerSettings.player.CallCmdOpponentToggledPause(true);
            Debug.Log("OnApplicationPause");
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Every 0.1 s of unscaled time, reads the packet-received rate for the peer connection, and
    /// each zero reading adds 0.1 s to the silence counter. After more than about half a second of
    /// silence, and unless the round is over, it pauses, remembering whether the game was already
    /// paused. When packets arrive again it unpauses only if it caused the pause itself.
    /// </summary>
    private IEnumerator TrackPacketRate()
    {
        var hostID = _gman.multiplayerSettings.hostID;

        int connectionID;
        if (NetworkServer.active)
        {
            // The host treats entry 1 of the server's connection list as the peer, and a client
            // uses the connection of its first client.
            connectionID = NetworkServer.connections[1].connectionId;
        }
        else
        {
            connectionID = NetworkClient.allClients[0].connection.connectionId;
        }
            
        var pollRate = .1f;
        var pauseAfterIfNoPackets = .5f;
        var timeSinceLastReceived = 0f;
        var gameWasAlreadyPaused = false;
        var pausedDueToPacketLoss = false;
        while (true)
        {
            if (NetworkClient.active)
            {
                byte error;
                var rate = NetworkTransport.GetPacketReceivedRate(hostID, connectionID, out error);
                if (rate == 0) timeSinceLastReceived += pollRate;
                else
                {
                    if (pausedDueToPacketLoss && !gameWasAlreadyPaused)
                        Unpause();
                    pausedDueToPacketLoss = false;
                    timeSinceLastReceived = 0;
                }
                    
                if (!pausedDueToPacketLoss && timeSinceLastReceived > pauseAfterIfNoPackets && !roundOver)
                {
                    gameWasAlreadyPaused = _paused;
                    pausedDueToPacketLoss = true;
                    if (!gameWasAlreadyPaused)
                        Pause();
                }
            }

            // Waits in unscaled time, so polling keeps its pace whatever Time.timeScale is.
            yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(pollRate));
        }
    }

    /// <summary>
    /// Only the host asks the base class for sudden-death types. It sends the Spikes and Water
    /// entries to each client as their integer values, and returns null on both sides instead of
    /// the base list.
    /// </summary>
    protected override System.Collections.Generic.List<SuddenDeathType> HandleSuddenDeath()
    {
        System.Collections.Generic.IEnumerable<SuddenDeathType> suddenDeaths = null;
        if (isHost)
        {
            suddenDeaths = base.HandleSuddenDeath();
        }

        if (suddenDeaths != null && suddenDeaths.Count() > 0)
        {
            int[] tileTypes = suddenDeaths.Where(x => x == SuddenDeathType.Spikes || x == SuddenDeathType.Water).Cast<int>().ToArray();

            foreach (var player in MyNetworkManager.ClientPlayers)
            {
                if (player != null)
                {
                    player.CallRpcActivateSuddenDeah(tileTypes);
                }
            }
        }

        return null;
    }

    protected override void RestartRound()
    {
        base.RestartRound();
        
        if (isHost)
        {
            StartCoroutine(SpawnCars());
        }

    }

    /// <summary>
    /// Loads the car for playerNumber, indexing Players with playerNumber-1, so the number is
    /// 1-based. It adds a NetworkIdentity with local player authority and an AdvancedSyncTransform,
    /// then registers the car as a spawnable prefab under the hash parsed from "Car" plus the
    /// number.
    /// </summary>
    private CarBehavior initializeCar(int carID, int helmetID, int playerNumber, Vector3 spawnPosition)
    {
        var behavior = LoadCar(carID, helmetID, playerNumber, false, spawnPosition, MyNetworkManager.Players[playerNumber-1]);
        var car = behavior.gameObject;

        NetworkIdentity networkIdentity = car.AddComponent<NetworkIdentity>();
        networkIdentity.localPlayerAuthority = true;
        var syncTransform = car.AddComponent<AdvancedSyncTransform>();

        ClientScene.RegisterPrefab(car, NetworkHash128.Parse("Car" + playerNumber));
        syncTransform.playerNumber = playerNumber;
        
        return behavior;
    }

    protected override int[] GetAvailableLevels()
    {
        return availableLevels;
    }

    /// <summary>
    /// For each player in order, picks a random car from that player's available cars and a random
    /// helmet, then builds the car at the P1 or P2 spawn point. It sends every client the level id,
    /// both car ids, both helmets and the retry flag, reading indices 0 and 1, so it expects
    /// exactly two players. It then waits for all clients to be ready, network-spawns the cars, and
    /// either starts the countdown or unpauses.
    /// </summary>
    private IEnumerator SpawnCars()
    {
        bool multiplayersReady = false;

        var multiplayers = MyNetworkManager.Players;

        var cars = new System.Collections.Generic.List<CarBehavior>();
        var helmets = new System.Collections.Generic.List<int>();
        for (var i = 0; i < multiplayers.Count; i++)
        {
            var multiplayer = multiplayers[i];
            var playerNo = i + 1;
            var multiplayerAvailableCars
                = new System.Collections.Generic.List<CarContentInfoScriptable>();
            for (var j = 0; j < multiplayer.availableCars.Length; j++)
            {
                multiplayerAvailableCars.Add(SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(multiplayer.availableCars[j]));
            }

            var car =
                GetRandomCarFromPool(multiplayerAvailableCars.ToArray(), 1);
            var carId = car.ID;
            var helmet =
                multiplayer.availableHelmets[
                    UnityEngine.Random.Range(0, multiplayer.availableHelmets.Count())];
            var spawnPosition = playerNo == 1 ? Level.SpawnPositionP1 : Level.SpawnPositionP2;
            var carInstance = initializeCar(carId, helmet, playerNo, spawnPosition);
            cars.Add(carInstance);
            helmets.Add(helmet);
        }

        MyNetworkManager.ClientPlayers.ForEach(x => x.CallRpcPrepareClientForRound(Level.id, false, cars[0].id, cars[1].id, helmets[0], helmets[1], isRetry));
        isRetry = false;
        while (!multiplayersReady)
        {
            yield return null;

            multiplayersReady =
                !MyNetworkManager.ClientPlayers.Where(x => !x.readyForCars).Any();
        }

        // Resets the flags so the next round's SpawnCars waits for fresh readiness.
        MyNetworkManager.Players.ForEach(x => x.readyForCars = false);

        cars.ForEach(x => NetworkServer.Spawn(x.gameObject));

        if (_showCountdown)
        {
            Pause();
            ShowPlayerIndicator();
            _gman.multiplayerSettings.player.CallRpcTogglePause(true);
            // Starting at 3.99 makes the floor show 3, 2, 1 and 0, each for about a second; 3
            // lasts 0.99 s.
            StartCoroutine(CountdownToUnpause(3.99f));
        }
        else
        {
            _gman.multiplayerSettings.player.CallRpcTogglePause(false);
            Unpause();
        }
    }

    /// <summary>
    /// Subtracts unscaled frame time from n and raises the local tick with floor(n) every frame. On
    /// the server, each new whole second is sent to clients once. Reaching 0 unpauses, hides the
    /// indicator and tells clients to unpause, so play resumes during the second shown as 0. When n
    /// reaches zero or below, -1 is sent and raised to mark the end.
    /// </summary>
    private IEnumerator CountdownToUnpause(float n)
    {
        int previousTimeLeft = -1;

        while (n > 0)
        {
            int timeLeft = (int)Mathf.Floor(n);
            if (previousTimeLeft != timeLeft)
            {
                if (NetworkServer.active)
                {
                    _gman.multiplayerSettings.player.CallRpcServerCountdownTick(timeLeft);
                    previousTimeLeft = timeLeft;
                    if (timeLeft == 0)
                    {
                        Unpause();
                        _thisIsYouIndicator.SetActive(false);
                        _gman.multiplayerSettings.player.CallRpcTogglePause(false);
                    }
                }
            }

            OnCountdownTick(timeLeft);

            yield return null;

            // Frames with an unscaled delta of a second or more are not counted, so one long stall
            // does not skip the countdown.
            if (Time.unscaledDeltaTime < 1)
                n -= Time.unscaledDeltaTime;
        }

        _gman.multiplayerSettings.player.CallRpcServerCountdownTick(-1);
        OnCountdownTick(-1);
        _showCountdown = false;
    }

    protected void OnCountdownTick(int secondsLeft)
    {
        if (CountdownTick != null)
        {
            CountdownTick(secondsLeft);
        }
    }

    private void CountdownTickFromServer(int timeLeft)
    {
        OnCountdownTick(timeLeft);
    }

    /// <summary>
    /// Ignored once the round is over. A pause shows the player indicator and a resume hides it.
    /// </summary>
    void ServerToggledPause(bool toggle)
    {
        if (roundOver)
            return;
        if (toggle)
        {
            ShowPlayerIndicator();
            Pause();
        }
        else
        {
            _thisIsYouIndicator.SetActive(false);
            Unpause();
        }
    }


    /// <summary>
    /// Counts a two-player game only when neither side is AI, then saves the game even when
    /// statistics are null.
    /// </summary>
    protected override void UpdatePlayerStatistics()
    {
        base.UpdatePlayerStatistics();

        var stats = SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics;
        if (stats != null)
        {
            if (!SingletonBase<MatchSettings>.Instance.p1AIOn && !SingletonBase<MatchSettings>.Instance.p2AIOn)
            {
                stats.GamesPlayed2PScore += 1;
            }
        }
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
    }

    /// <summary>
    /// After base loading, scans the level for objects with a NetworkTag. The host gives each a
    /// SyncTransform seeded with its starting z rotation and a NetworkIdentity, registers it under
    /// a hash parsed from its tag and spawns it. The client destroys its local copies, so it keeps
    /// only what the server spawns. Returns the requested id, not the base result.
    /// </summary>
    protected override int LoadLevel(int levelId)
    {
        base.LoadLevel(levelId);

        var networkTags = Level.GetComponentsInChildren<Transform>();
        foreach (var networkTag in networkTags)
        {
            var tag = networkTag.GetComponent<NetworkTag>();
            if (tag != null)
            {
                if (isHost)
                {
                    var syncTransform = networkTag.gameObject.AddComponent<SyncTransform>();
                    syncTransform.NetworkoriginalRotation = networkTag.transform.rotation.eulerAngles.z;
                    networkTag.gameObject.AddComponent<NetworkIdentity>();
                    var name = tag.Tag;
                    ClientScene.RegisterPrefab(networkTag.gameObject, NetworkHash128.Parse(name));
                    NetworkServer.Spawn(networkTag.gameObject);
                }
                else
                {
                    Destroy(networkTag.gameObject);
                }
            }
        }

        return levelId;
    }

    /// <summary>
    /// Only the host scores the hit; it then sends each player the hit with the helmet's position,
    /// and clients apply it through ClientHelmetHit.
    /// </summary>
    public override void HelmetHit(int player, bool ai, GameObject helmet)
    {
        if (isHost)
        {
            base.HelmetHit(player, ai, helmet);
            MyNetworkManager.Players.ForEach(
                x => x.CallRpcHelmetHit(player, helmet.transform.position));
        }
    }

    public void ClientHelmetHit(int player, bool ai, GameObject helmet)
    {
        base.HelmetHit(player, ai, helmet);
    }

    /// <summary>
    /// The host destroys the cars across the network, while both sides empty the local list.
    /// </summary>
    protected override void CleanUpCars()
    {
        if (isHost)
        {
            foreach (var car in cars)
            {
                NetworkServer.Destroy(car.gameObject);
            }
        }

        cars.Clear();
    }

    /// <summary>
    /// Does nothing until a helmet-hit flag is set. If both helmets are hit the round is a tie: no
    /// score changes and it never finishes the match. If helmet 1 is hit, player 2 scores; for
    /// example, 4 becomes 5, which finishes the match when winLimit is 5. Result strings are from
    /// player 1's view, then the round ends and sudden death stops.
    /// </summary>
    protected override void HandleHits()
    {
        if (!_helmet1Hit && !_helmet2Hit)
            return;
        var roundFinished = false;
        var gameWinner = "undefined";
        if (_helmet1Hit && _helmet2Hit)
        {
            OnPlayerScored(0, p2Score, roundFinished);
            gameWinner = "tie";
        }
        else if (_helmet1Hit)
        {
            p2Score++;
            roundFinished = p2Score == winLimit;
            OnPlayerScored(2, p2Score, roundFinished);
            gameWinner = "lose";
        }
        else if (_helmet2Hit)
        {
            p1Score++;
            roundFinished = p1Score == winLimit;
            OnPlayerScored(1, p1Score, roundFinished);
            gameWinner = "win";
        }
        
        EndRound(roundFinished, gameWinner);
        Level.StopSuddenDeath();
    }

    protected override ArenaBackground LoadLevelBackground(Arena arena)
    {
        var background = base.LoadLevelBackground(arena);

        // Only the client flips the background.
        if (!NetworkServer.active)
        {
            background = MultiplayerUtilities.FlipBackground(background);
        }

        return background;
    }
}
