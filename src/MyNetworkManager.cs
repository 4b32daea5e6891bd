/*
 * Extends the lobby manager to keep static lists of spawned game players, set multiplayer state on
 * the game's shared singletons, and handle disconnections. On the server, each created game player
 * goes into Players, and also into ClientPlayers when it belongs to a remote connection.
 * AllPlayersLoaded and WaitForPlayersToInitialize let callers wait until at least two players
 * exist and each one reports isInitialized. The disconnect callbacks fill in the static
 * disconnectionInfo and then stop the client or host, and the stop callbacks reset the lists and
 * multiplayer settings through Init. NetworkProblemsDetected raises a flag that stays true until a
 * set time has passed since the latest report.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System.Linq;
using System;

public class MyNetworkManager : NetworkLobbyManager
{
    /// <summary>
    /// The lists are static, so they can be read without an instance; Init replaces them with new
    /// lists, so any reference taken before that still points at the old contents.
    /// </summary>
    static List<Multiplayer> players = new List<Multiplayer>();
    static List<Multiplayer> clientPlayers = new List<Multiplayer>();

    public static DisconnectionInfo disconnectionInfo;

    /// <summary>
    /// Seconds the network-problem flag stays raised after the most recent report.
    /// </summary>
    [SerializeField] private float networkProblemFlagDisplayTime = 3f;

    private static Multiplayer hostPlayer;

    private bool networkProblemsDetected;
    private float networkProblemTimer;

    public static List<Multiplayer> Players
    {
        get { return players; }
    }

    public static List<Multiplayer> ClientPlayers
    {
        get { return clientPlayers; }
    }

    public static Multiplayer HostPlayer
    {
        get { return hostPlayer; }
        set { hostPlayer = value; }
    }

    public override void OnLobbyStartHost()
    {
        base.OnLobbyStartHost();

        GameManager.Instance.multiplayerSettings.isHost = true;
    }

    public override void OnLobbyStartClient(NetworkClient client)
    {
        base.OnLobbyStartClient(client);
        MatchSettings.Instance.gameMode = Utils.GameMode.Multiplayer;
    }

    public override void OnLobbyClientSceneChanged(NetworkConnection conn)
    {
        base.OnLobbyClientSceneChanged(conn);

        if (NetworkManager.networkSceneName.Equals("Game"))
        {
            GameManager.Instance.activeScene = Utils.Scenes.Main;
        }
        else if (NetworkManager.networkSceneName.Equals("Menu"))
        {
        }
    }

    public static bool AllPlayersLoaded()
    {
        // Fewer than two players always gives false; for example, two players with only one
        // initialized gives 1 < 2, which is also false.
        if (players.Count < 2 || players.Where(x => x.isInitialized).Count() < players.Count)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Meant to run as a coroutine: it checks once per frame and finishes on the first frame where
    /// AllPlayersLoaded returns true.
    /// </summary>
    public static IEnumerator WaitForPlayersToInitialize()
    {
        while (!AllPlayersLoaded())
        {
            yield return null;
        }
    }

    public override GameObject OnLobbyServerCreateGamePlayer(NetworkConnection conn, short playerControllerId)
    {
        GameObject gamePlayer = Instantiate(gamePlayerPrefab, Vector3.zero, Quaternion.identity);

        Multiplayer player = gamePlayer.GetComponent<Multiplayer>();

        players.Add(player);

        // In UNET the host's local connection has id 0, so only remote players are added to
        // ClientPlayers.
        if (conn.connectionId > 0)
        {
            clientPlayers.Add(player);
        }

        return gamePlayer;
    }

    public override GameObject OnLobbyServerCreateLobbyPlayer(NetworkConnection conn, short playerControllerId)
    {
        GameObject lobbyPlayer = Instantiate(lobbyPlayerPrefab.gameObject);

        return lobbyPlayer;
    }

    public override void OnLobbyClientConnect(NetworkConnection conn)
    {
        base.OnLobbyClientConnect(conn);
    }

    private void StopSearching()
    {
        GameManager.Instance.GetComponent<NetworkConnector>().StopMatchmaking(force: true);
    }

    public override void OnLobbyClientDisconnect(NetworkConnection conn)
    {

        DisconnectionHappened();
        singleton.StopClient();
    }

    public override void OnLobbyServerDisconnect(NetworkConnection conn)
    {
        DisconnectionHappened();
        singleton.StopHost();
    }

    public override void OnLobbyStopHost()
    {
        Init();
    }

    public override void OnLobbyStopClient()
    {
        Init();
    }

    /// <summary>
    /// Runs when either the host or the client stops, so the next session starts with empty player
    /// lists and default multiplayer settings.
    /// </summary>
    private void Init()
    {
        players = new List<Multiplayer>();
        clientPlayers = new List<Multiplayer>();
        GameManager.Instance.multiplayerSettings = new GameManager.MultiplayerSettings();
    }

    private void DisconnectionHappened()
    {
        if (!disconnectionInfo.disconnectedMyself)
        {
            GameManager gm = GameManager.Instance;
        }

        StopSearching();

        // Any error other than the two opponent-left cases is replaced with NetworkProblem.
        if (disconnectionInfo.error != MultiplayerErrors.OpponentLeft && disconnectionInfo.error != MultiplayerErrors.OpponentLeftMidGame)
        {
            disconnectionInfo.error = MultiplayerErrors.NetworkProblem;
        }

        // This is read before StopHost is called in the server callback, so it still shows whether
        // this side was hosting.
        disconnectionInfo.wasHost = NetworkServer.active;
    }

    public bool NetworkProblemsDetected
    {
        get { return networkProblemsDetected; }
        // Assigning false does nothing, because the flag clears only when the timer runs out.
        // While the flag is already raised, a report restarts the timer instead of starting a
        // second coroutine.
        set
        {
            if (value == true)
            {
                if (networkProblemsDetected)
                {
                    networkProblemTimer = networkProblemFlagDisplayTime;
                }
                else
                {
                    StartCoroutine(RaiseNetworkProblemFlag());
                }
            }
        }
    }

    IEnumerator RaiseNetworkProblemFlag()
    {
        networkProblemTimer = networkProblemFlagDisplayTime;

        networkProblemsDetected = true;

        while (networkProblemTimer > 0)
        {
            yield return null;
            // At 60 fps with the default 3 seconds, this subtracts about 0.0167 per frame, so the
            // flag clears after about 180 frames.
            networkProblemTimer -= Time.deltaTime;
        }

        networkProblemsDetected = false;
    }
}
