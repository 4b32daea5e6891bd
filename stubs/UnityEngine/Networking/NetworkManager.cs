// Stand-in for the Unity engine: NetworkManager, NetworkLobbyManager and NetworkLobbyPlayer — starting and stopping the host,
// server or client, the lobby's ready check and the change to the play scene, all inside this one process.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
	public class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;
		/// <summary>The scene the server last switched everyone to.</summary>
		public static string networkSceneName = "";

		public bool dontDestroyOnLoad { get; set; } = true;
		public string networkAddress { get; set; } = "localhost";
		public int networkPort { get; set; } = 7777;
		public int maxConnections { get; set; } = 4;
		public GameObject playerPrefab { get; set; }
		public bool autoCreatePlayer { get; set; } = true;
		public string onlineScene { get; set; } = "";
		public string offlineScene { get; set; } = "";

		[NonSerialized] internal NetworkClient client;
		[NonSerialized] bool m_IsNetworkActive;
		[NonSerialized] bool m_ClientLoadedScene;
		[NonSerialized] NetworkConnection m_ClientReadyConnection;

		public bool isNetworkActive { get { return m_IsNetworkActive; } }

		void Awake()
		{
			if (singleton == this) return;
			if (dontDestroyOnLoad)
			{
				if (singleton != null)
				{
					Debug.Log("Multiple NetworkManagers detected in the scene. Only one NetworkManager can exist at a time. The duplicate NetworkManager will not be used.");
					Destroy(gameObject);
					return;
				}
				DontDestroyOnLoad(gameObject);
			}
			singleton = this;
		}

		void Update() { NetworkClient.UpdateClients(); }

		/// <summary>Starts the server and the host's own client, connected to it as connection 0. Null if the server could not start.</summary>
		public NetworkClient StartHost()
		{
			OnStartHost();
			if (!StartServer()) return null;
			networkAddress = "localhost";
			m_ClientLoadedScene = false;
			client = new NetworkClient();
			client.ConnectLocalServer();
			OnServerConnect(client.connection);
			OnStartClient(client);
			ClientConnected(client.connection);
			return client;
		}

		bool StartServer()
		{
			OnStartServer();
			if (!NetworkServer.Listen(networkPort, maxConnections))
			{
				Debug.LogError("StartServer listen failed.");
				return false;
			}
			NetworkServer.s_Manager = this;
			m_IsNetworkActive = true;
			string loaded = SceneManager.GetActiveScene().name;
			if (!string.IsNullOrEmpty(onlineScene) && onlineScene != loaded && onlineScene != offlineScene) ServerChangeScene(onlineScene);
			return true;
		}

		/// <summary>Starts a client that connects to networkAddress. No other device is reachable from this process, so the attempt
		/// ends in a disconnect after the connect timeout.</summary>
		public NetworkClient StartClient()
		{
			m_IsNetworkActive = true;
			client = new NetworkClient();
			if (string.IsNullOrEmpty(networkAddress))
			{
				Debug.LogError("Must set the Network Address field in the manager");
				return null;
			}
			m_ClientLoadedScene = false;
			client.m_OnDisconnect = OnClientDisconnect;
			client.Connect(networkAddress, networkPort);
			OnStartClient(client);
			return client;
		}

		public void StopHost()
		{
			OnStopHost();
			StopServer();
			StopClient();
		}

		void StopServer()
		{
			if (!NetworkServer.active) return;
			OnStopServer();
			NetworkServer.Shutdown();
			m_IsNetworkActive = false;
			ClientChangeScene(offlineScene);
		}

		/// <summary>Stops the client: the objects it knows are removed and the offline scene (if any) is loaded.</summary>
		public void StopClient()
		{
			OnStopClient();
			ClientScene.DestroyAllClientObjects();
			if (client != null)
			{
				client.Shutdown();
				client = null;
			}
			m_IsNetworkActive = false;
			ClientChangeScene(offlineScene);
		}

		void ClientChangeScene(string sceneName)
		{
			if (string.IsNullOrEmpty(sceneName) || SceneManager.GetActiveScene().name == sceneName) return;
			networkSceneName = sceneName;
			SceneManager.LoadScene(sceneName);
		}

		/// <summary>The local client's connect message: when an online scene is still loading, it waits for the load.</summary>
		void ClientConnected(NetworkConnection conn)
		{
			string loaded = SceneManager.GetActiveScene().name;
			if (string.IsNullOrEmpty(onlineScene) || onlineScene == offlineScene || onlineScene == loaded)
			{
				m_ClientLoadedScene = false;
				OnClientConnect(conn);
			}
			else m_ClientReadyConnection = conn;
		}

		/// <summary>Makes every client not ready and loads the scene on the server (the next frame); the host's client shares it.
		/// When it has loaded, the server's and the clients' scene-changed steps run.</summary>
		public virtual void ServerChangeScene(string newSceneName)
		{
			if (string.IsNullOrEmpty(newSceneName))
			{
				Debug.LogError("ServerChangeScene empty scene name");
				return;
			}
			NetworkServer.SetAllClientsNotReady();
			networkSceneName = newSceneName;
			AsyncOperation load = SceneManager.LoadSceneAsync(newSceneName);
			if (load != null) load.completed += op =>
			{
				try { FinishLoadScene(); }
				catch (Exception e) { Debug.LogException(e); }
			};
		}

		void FinishLoadScene()
		{
			if (this == null) return;
			if (client != null && m_ClientReadyConnection != null)
			{
				m_ClientLoadedScene = true;
				NetworkConnection conn = m_ClientReadyConnection;
				m_ClientReadyConnection = null;
				OnClientConnect(conn);
			}
			if (NetworkServer.active) OnServerSceneChanged(networkSceneName);
			if (client != null && client.isConnected) OnClientSceneChanged(client.connection);
		}

		internal int numPlayers
		{
			get
			{
				int n = 0;
				foreach (NetworkConnection conn in NetworkServer.connections)
					if (conn != null) foreach (PlayerController p in conn.playerControllers) if (p.gameObject != null) n++;
				return n;
			}
		}

		internal virtual void OnStartHost() { }
		internal virtual void OnStartServer() { }
		internal virtual void OnStartClient(NetworkClient client) { }
		internal virtual void OnStopHost() { }
		internal virtual void OnStopServer() { }
		internal virtual void OnStopClient() { }
		internal virtual void OnServerConnect(NetworkConnection conn) { }
		internal virtual void OnServerSceneChanged(string sceneName) { }
		internal virtual void OnServerReady(NetworkConnection conn) { NetworkServer.SetClientReady(conn); }

		internal virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			if (playerPrefab == null)
			{
				Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
				return;
			}
			if (playerPrefab.GetComponent<NetworkIdentity>() == null)
			{
				Debug.LogError("The PlayerPrefab does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab.");
				return;
			}
			NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab, Vector3.zero, Quaternion.identity), playerControllerId);
		}

		internal virtual void OnClientConnect(NetworkConnection conn)
		{
			if (m_ClientLoadedScene) return;
			ClientScene.Ready(conn);
			if (autoCreatePlayer) ClientScene.AddPlayer(0);
		}

		internal virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }

		internal virtual void OnClientSceneChanged(NetworkConnection conn)
		{
			ClientScene.Ready(conn);
			if (!autoCreatePlayer) return;
			foreach (PlayerController p in ClientScene.localPlayers)
				if (p.gameObject != null) return;
			ClientScene.AddPlayer(0);
		}
	}

	/// <summary>A NetworkManager with a lobby: each client gets a lobby player; when all are ready the server changes to the play
	/// scene, where each lobby player is replaced by a game player.</summary>
	public class NetworkLobbyManager : NetworkManager
	{
		public NetworkLobbyPlayer lobbyPlayerPrefab { get; set; }
		public GameObject gamePlayerPrefab { get; set; }
		public string lobbyScene { get; set; } = "";
		public string playScene { get; set; } = "";
		public int minPlayers { get; set; }
		public int maxPlayers { get; set; } = 4;

		[NonSerialized] internal NetworkLobbyPlayer[] lobbySlots = new NetworkLobbyPlayer[0];

		public virtual void OnLobbyStartHost() { }
		public virtual void OnLobbyStopHost() { }
		public virtual void OnLobbyStartClient(NetworkClient lobbyClient) { }
		public virtual void OnLobbyStopClient() { }
		public virtual void OnLobbyClientConnect(NetworkConnection conn) { }
		public virtual void OnLobbyClientDisconnect(NetworkConnection conn) { }
		public virtual void OnLobbyServerDisconnect(NetworkConnection conn) { }
		public virtual void OnLobbyClientSceneChanged(NetworkConnection conn) { }
		public virtual GameObject OnLobbyServerCreateLobbyPlayer(NetworkConnection conn, short playerControllerId) { return null; }
		public virtual GameObject OnLobbyServerCreateGamePlayer(NetworkConnection conn, short playerControllerId) { return null; }
		/// <summary>Called on the server when a game player has been made for a lobby player; false keeps the lobby player.</summary>
		public virtual bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer) { return true; }
		/// <summary>Called on the server when every lobby player is ready: changes to the play scene.</summary>
		public virtual void OnLobbyServerPlayersReady() { ServerChangeScene(playScene); }

		bool InLobbyScene { get { return SceneManager.GetActiveScene().name == lobbyScene; } }

		internal override void OnStartHost() { OnLobbyStartHost(); }
		internal override void OnStopHost() { OnLobbyStopHost(); }
		internal override void OnStartClient(NetworkClient lobbyClient) { OnLobbyStartClient(lobbyClient); }
		internal override void OnStopClient() { OnLobbyStopClient(); }
		internal override void OnStopServer() { Array.Clear(lobbySlots, 0, lobbySlots.Length); }

		internal override void OnStartServer()
		{
			if (string.IsNullOrEmpty(lobbyScene))
			{
				Debug.LogError("NetworkLobbyManager LobbyScene is empty. Set the LobbyScene in the inspector for the NetworkLobbyMangaer");
				return;
			}
			if (string.IsNullOrEmpty(playScene))
			{
				Debug.LogError("NetworkLobbyManager PlayScene is empty. Set the PlayScene in the inspector for the NetworkLobbyMangaer");
				return;
			}
			if (lobbySlots.Length == 0) lobbySlots = new NetworkLobbyPlayer[maxPlayers];
		}

		internal override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			if (!InLobbyScene || numPlayers >= maxPlayers) return;
			int slot = -1;
			for (int i = 0; i < lobbySlots.Length && slot < 0; i++) if (lobbySlots[i] == null) slot = i;
			if (slot < 0)
			{
				Debug.LogError("NetworkLobbyManager no space for more players");
				return;
			}
			GameObject lobbyObject = OnLobbyServerCreateLobbyPlayer(conn, playerControllerId);
			if (lobbyObject == null) lobbyObject = Instantiate(lobbyPlayerPrefab.gameObject, Vector3.zero, Quaternion.identity);
			NetworkLobbyPlayer lobbyPlayer = lobbyObject.GetComponent<NetworkLobbyPlayer>();
			lobbyPlayer.slot = (byte)slot;
			lobbySlots[slot] = lobbyPlayer;
			NetworkServer.AddPlayerForConnection(conn, lobbyObject, playerControllerId);
		}

		internal override void OnServerReady(NetworkConnection conn)
		{
			base.OnServerReady(conn);
			if (InLobbyScene) return;
			foreach (PlayerController p in conn.playerControllers.ToArray())
				if (p.gameObject != null && p.gameObject.GetComponent<NetworkLobbyPlayer>() != null) SceneLoadedForPlayer(conn, p.gameObject);
		}

		/// <summary>In the play scene: makes the game player for a lobby player and gives it the lobby player's place.</summary>
		void SceneLoadedForPlayer(NetworkConnection conn, GameObject lobbyObject)
		{
			short playerControllerId = lobbyObject.GetComponent<NetworkIdentity>().m_PlayerControllerId;
			GameObject gamePlayer = OnLobbyServerCreateGamePlayer(conn, playerControllerId);
			if (gamePlayer == null) gamePlayer = Instantiate(gamePlayerPrefab, Vector3.zero, Quaternion.identity);
			if (!OnLobbyServerSceneLoadedForPlayer(lobbyObject, gamePlayer)) return;
			NetworkServer.ReplacePlayerForConnection(conn, gamePlayer, playerControllerId);
		}

		internal override void OnClientConnect(NetworkConnection conn)
		{
			OnLobbyClientConnect(conn);
			ResetReady();
			base.OnClientConnect(conn);
		}

		internal override void OnClientDisconnect(NetworkConnection conn) { OnLobbyClientDisconnect(conn); }

		internal override void OnClientSceneChanged(NetworkConnection conn)
		{
			if (InLobbyScene && client != null && client.isConnected) ResetReady();
			base.OnClientSceneChanged(conn);
			OnLobbyClientSceneChanged(conn);
		}

		void ResetReady()
		{
			foreach (NetworkLobbyPlayer p in lobbySlots) if (p != null) p.readyToBegin = false;
		}

		/// <summary>The server's handling of a lobby player's ready message.</summary>
		internal void ReadyToBegin(NetworkConnection conn, short playerControllerId, bool ready)
		{
			PlayerController p = conn.GetPlayerController(playerControllerId);
			NetworkLobbyPlayer lobbyPlayer = p != null && p.gameObject != null ? p.gameObject.GetComponent<NetworkLobbyPlayer>() : null;
			if (lobbyPlayer == null)
			{
				Debug.LogError("NetworkLobbyManager OnServerReadyToBeginMessage invalid playerControllerId " + playerControllerId);
				return;
			}
			lobbyPlayer.readyToBegin = ready;
			CheckReadyToBegin();
		}

		/// <summary>When every lobby player is ready (and at least minPlayers are), OnLobbyServerPlayersReady runs.</summary>
		internal void CheckReadyToBegin()
		{
			if (!InLobbyScene) return;
			int players = 0, ready = 0;
			foreach (NetworkConnection conn in NetworkServer.connections)
			{
				if (conn == null) continue;
				foreach (PlayerController p in conn.playerControllers)
				{
					NetworkLobbyPlayer lobbyPlayer = p.gameObject != null ? p.gameObject.GetComponent<NetworkLobbyPlayer>() : null;
					if (lobbyPlayer == null) continue;
					players++;
					if (lobbyPlayer.readyToBegin) ready++;
				}
			}
			if (minPlayers > 0 && ready < minPlayers) return;
			if (ready < players) return;
			OnLobbyServerPlayersReady();
		}
	}

	/// <summary>A client's player object while in the lobby.</summary>
	public class NetworkLobbyPlayer : NetworkBehaviour
	{
		[NonSerialized] internal byte slot;
		[NonSerialized] internal bool readyToBegin;

		internal override void OnStartClient()
		{
			var lobby = singletonLobby;
			if (lobby == null)
			{
				Debug.LogError("LobbyPlayer could not find a NetworkLobbyManager. The LobbyPlayer requires a NetworkLobbyManager object to function. Make sure that there is one in the scene.");
				return;
			}
			if (slot < lobby.lobbySlots.Length) lobby.lobbySlots[slot] = this;
			readyToBegin = false;
		}

		static NetworkLobbyManager singletonLobby { get { return NetworkManager.singleton as NetworkLobbyManager; } }

		/// <summary>Tells the server this player is ready; when all lobby players are, the lobby manager's OnLobbyServerPlayersReady runs.</summary>
		public void SendReadyToBeginMessage()
		{
			NetworkLobbyManager lobby = singletonLobby;
			if (lobby == null || lobby.client == null || !lobby.client.isConnected) return;
			if (NetworkServer.active && lobby.client.connection == NetworkServer.s_LocalConnection)
				lobby.ReadyToBegin(lobby.client.connection, identity.m_PlayerControllerId, true);
		}
	}
}
