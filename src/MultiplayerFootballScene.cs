/*
 * Runs a networked two-player football match on top of FootballScene, where the server drives the
 * rounds and clients mirror them. On the server, Start waits for players to initialize and
 * restarts the round. RestartRound then spawns cars in a coroutine, and the pause that follows
 * lasts until that coroutine unpauses once every client reports readyForCars. On clients, level
 * objects tagged Football are destroyed in favour of the server's spawned copies. Red and blue
 * sprites are swapped and the background is flipped. Goals on the server are forwarded to clients
 * by RPC, and a client applies the score and effects locally.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Utils;

public class MultiplayerFootballScene : FootballScene
{
    /// <summary>
    /// Read by WaitForPlayersAndRetry: when true, Retry blocks until every player is readyToPlay,
    /// then the flag is cleared.
    /// </summary>
    public bool WaitForPlayers { get; set; }

    protected override void Awake() {
        // Sets football as the multiplayer mode before the base Awake runs.
        SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode = GameManager.MultiplayerMode.Football;
        base.Awake();
    }

    protected override void Start()
    {
        // Only the server starts the round flow here; clients restart through ClientLoadNewLevel.
        Initialize();
        if (NetworkServer.active) {
            StartCoroutine(WaitForClientsAndRestartRound());
        }
    }

    IEnumerator WaitForClientsAndRestartRound()
    {
        yield return MyNetworkManager.WaitForPlayersToInitialize();
        // RestartRound only starts SpawnCars and returns, so the Pause below holds until SpawnCars
        // calls Unpause.
        RestartRound();
        Pause();
    }

    public override void Retry() {
        // Pending explode and hide-ball coroutines are stopped so they cannot act after the retry.
        if (_explodeWithDelayRoutine != null) {
            StopCoroutine(_explodeWithDelayRoutine);
        }
        if (_hideBallWithDelayRoutine != null) {
            StopCoroutine(_hideBallWithDelayRoutine);
        }
        StartCoroutine(WaitForPlayersAndRetry());
    }

    IEnumerator WaitForPlayersAndRetry() {
        if (WaitForPlayers) {
            //wait for all players to be ready to play again
            bool clientsReadyToPlay = false;
            while (!clientsReadyToPlay) {   
                // Yielding before checking means at least one frame passes; with no players, Any
                // is false and the loop ends after that frame.
                yield return null;
                clientsReadyToPlay = !MyNetworkManager.Players.Where(x => !x.readyToPlay).Any();
            }
            WaitForPlayers = false;
        }

        base.Retry();
    }

    public void ClientLoadNewLevel() {
        RestartRound();
    }

    IEnumerator SpawnCars()
    {
        bool clientsReadyToPlay = false;

        var players = MyNetworkManager.Players;

        List<CarBehavior> cars = new List<CarBehavior>();
        List<int> helmets = new List<int>();

        // Player index i becomes player number i + 1; player 1 uses the P1 spawn and every other
        // player the P2 spawn.
        for (int i = 0; i < players.Count; ++i)
        {
            var player = players[i];
            int playerNumber = i + 1;

            int carID = (int)CarID.soccershoe;
            // The integer overload of Random.Range excludes its maximum, so helmets come from 940
            // to 965.
            int helmetID = UnityEngine.Random.Range(940,966);

            Vector3 spawnPosition;
            if(playerNumber == 1)
                spawnPosition = Level.SpawnPositionP1;
            else
                spawnPosition = Level.SpawnPositionP2;

            var car = initializeCar(carID, helmetID, playerNumber, spawnPosition);
            cars.Add(car);
            helmets.Add(helmetID);
        }

        // The RPC reads cars[0] and cars[1], so this expects at least two players.
        MyNetworkManager.ClientPlayers.ForEach(x => x.CallRpcPrepareClientForRound(Level.id, false, cars[0].id, cars[1].id, helmets[0], helmets[1], false));

        while (!clientsReadyToPlay)
        {
            yield return null;
            // Polled once per frame until every client player has set readyForCars.
            clientsReadyToPlay = !MyNetworkManager.ClientPlayers.Where(x => !x.readyForCars).Any();
        }

        // The flag is reset on all players so the next round waits for fresh confirmations.
        MyNetworkManager.Players.ForEach(x => x.readyForCars = false);

        cars.ForEach(x => NetworkServer.Spawn(x.gameObject));

        Unpause();
    }


    CarBehavior initializeCar(int carID, int helmetID, int playerNumber, Vector3 spawnPosition) {
        // The car is owned by the player at index playerNumber - 1. It gets a NetworkIdentity with
        // local player authority and a sync transform, and is registered under an asset id built
        // from the player number.
        var car = LoadCar(carID, helmetID, playerNumber, false, spawnPosition, MyNetworkManager.Players[playerNumber-1]);
        GameObject obj = car.gameObject;
        var networkComp = obj.AddComponent<NetworkIdentity>();
        networkComp.localPlayerAuthority = true;
        var networkTransform = obj.AddComponent<AdvancedSyncTransform>();
        ClientScene.RegisterPrefab(obj, NetworkHash128.Parse("Car" + playerNumber));
        networkTransform.playerNumber = playerNumber;
        return car;
    }


    public override void CarOutOfBounds(Transform car)
    {
        if (NetworkServer.active) {
            // The respawn coroutine runs up to its first yield immediately, so it reads the car's
            // player number before RemoveCar destroys the car.
            StartCoroutine(TryToSpawn(car));
            RemoveCar(car.gameObject);
        }
    }

    protected override void RemoveCar(GameObject car, float delay = 0.0f)
    {
        // The delay parameter is ignored. The car leaves the cars list, listeners are told, and
        // the object is destroyed on all clients.
        var ccar = car.GetComponent<CarBehavior>();
        cars.Remove(ccar);
        OnCarRemoved(ccar);

        NetworkServer.Destroy(car);
    }

    protected override int LoadLevel(int levelId)
    {
        base.LoadLevel(levelId);
        // Every transform in the level is visited, including the level root itself.
        foreach (var child in Level.GetComponentsInChildren<Transform>())
        {
            
            var tag = child.GetComponent<NetworkTag>();
            if (tag != null && tag.Tag == "Football")
            {
                if (NetworkServer.active)
                {
                    AdvancedSyncTransform networkTransform = child.gameObject.AddComponent<AdvancedSyncTransform>();
                    // The current z rotation is stored as the synced transform's original
                    // rotation.
                    networkTransform.NetworkoriginalRotation = child.transform.rotation.eulerAngles.z;
                    var ni	= child.gameObject.AddComponent<NetworkIdentity>();

                    string spawnString = tag.Tag;
                    // The tag text is parsed as the asset id, so clients can match the spawned
                    // ball.
                    ClientScene.RegisterPrefab(child.gameObject, NetworkHash128.Parse(spawnString));

                    NetworkServer.Spawn(child.gameObject);
                }
                else
                {
                    Destroy(child.gameObject);
                }
            }

            if (!NetworkServer.active) {
                var sr = child.GetComponent<SpriteRenderer>();
                if (sr != null) {
                    string newSpriteName = string.Empty;
                    Sprite newSprite = null;

                    // A sprite whose name contains "blue" is replaced by the asset with "blue"
                    // changed to "red", and the reverse for "red". The X flip applies only when
                    // that asset is found.
                    if (sr.sprite.name.Contains("blue")) {
                        newSpriteName = sr.sprite.name.Replace("blue", "red");
                        newSprite = SingletonBase<AssetManager>.Instance.GetSprite(newSpriteName);
                    } else if (sr.sprite.name.Contains("red")) {
                        newSpriteName = sr.sprite.name.Replace("red", "blue");
                        newSprite = SingletonBase<AssetManager>.Instance.GetSprite(newSpriteName);
                    }

                    if (newSprite != null) {
                        sr.sprite = newSprite;
                        sr.flipX = !sr.flipX;
                    }
                }
            }
        }
        // The requested id is returned as given, not the base call's result.
        return levelId;
    }

    protected override void RestartRound() {
        if(SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled()) {
            ShowInterstitial();
        }

        RestartRoundWithoutSpawning();
        HandleFootballSoundReset();
        // Only the server spawns cars; clients receive them through network spawning.
        if (NetworkServer.active) {
            StartCoroutine(SpawnCars());
        }
    }

    protected override void HandleHits()
    {
        // At most one goal is handled per call, player 1 first. A score at or above MatchLength
        // ends the game before OnPlayerScored is told it was the last goal.
        if (_p1Goal) {
            bool lastGoal = false;
            if (SingletonBase<GameManager>.Instance.footballScore1 >= MatchLength) {
                lastGoal = true;
                EndGame();
            }
            OnPlayerScored(1, SingletonBase<GameManager>.Instance.footballScore1, lastGoal);
            _p1Goal = false;
        } else if (_p2Goal) {
            bool lastGoal = false;
            if (SingletonBase<GameManager>.Instance.footballScore2 >= MatchLength) {
                lastGoal = true;
                EndGame();
            }
            OnPlayerScored(2, SingletonBase<GameManager>.Instance.footballScore2, lastGoal);
            _p2Goal = false;
        }
    }

    IEnumerator TryToSpawn(Transform car)
    {
        float radius = 30f;

        // Waits while any car, helmet, floating vehicle or football collider lies within 30 units
        // of the spawn point. It checks every 0.3 unscaled seconds, so slow motion does not
        // lengthen the wait.
        int layerMask = (1 << LayerMask.NameToLayer("Cars") | 1 << LayerMask.NameToLayer("Helmets") | 1 << LayerMask.NameToLayer("FloatingVehicle") | 1 << LayerMask.NameToLayer("Football"));

        // Respawned cars use the match settings' car and helmet ids, and any player other than 1
        // respawns as player 2.
        int carID = SingletonBase<MatchSettings>.Instance.P1Car;
        int carID2 = SingletonBase<MatchSettings>.Instance.P2Car;

        int helmetID = SingletonBase<MatchSettings>.Instance.p1Helmet;
        int helmetID2 = SingletonBase<MatchSettings>.Instance.p2Helmet;

        int player = car.GetComponent<CarBehavior>().GetPlayer();

        Vector3 spawnPosition;
        if(player == 1)
            spawnPosition = Level.SpawnPositionP1;
        else
            spawnPosition = Level.SpawnPositionP2;

        while (Physics2D.OverlapCircleAll(spawnPosition, radius, layerMask).Length != 0)
        {
            yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.3f));
        }

        CarBehavior newCar;
        if(player == 1)
            newCar = initializeCar(carID, helmetID, 1, spawnPosition);
        else
            newCar = initializeCar(carID2, helmetID2, 2, spawnPosition);
        NetworkServer.Spawn(newCar.gameObject);
    }

    // Background
	protected override ArenaBackground LoadLevelBackground(Arena arena)
	{
        ArenaBackground ab = base.LoadLevelBackground(arena);

        // Clients see the background flipped relative to the server.
        if(!NetworkServer.active) {
            ab = MultiplayerUtilities.FlipBackground(ab);
        }

        return ab;
	}

    #region Network Related

    public override void GoalScored(int player)
    {
        // A pure client replays the goal locally: score, goal flag, counter, ball explosion after
        // 0.3 s and sound. The server or host sends the RPC, then runs the base handling.
        if (!NetworkServer.active && NetworkClient.active) {

            if(player == 1)
                SingletonBase<GameManager>.Instance.footballScore1++;
            else if (player == 2)
                SingletonBase<GameManager>.Instance.footballScore2++;

            if (player == 1) {
                _p1Goal = true;
            } else if (player == 2) {
                _p2Goal = true;
            }
            _scoreCounter.ScoreForPlayer(player);
            _explodeWithDelayRoutine = StartCoroutine(ExplodeBallWithDelay(0.3f));
            PlayGoalSoundEffects();
        } else {
            SingletonBase<GameManager>.Instance.multiplayerSettings.player.CallRpcFootballGoalScored(player);
            base.GoalScored(player);
        }
    }

    protected override void ShowInterstitial() {
        // This scene's interstitial is a rewarded ad with no reward type.
        SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.None, "wifi soccer");
    }

    #endregion
}
