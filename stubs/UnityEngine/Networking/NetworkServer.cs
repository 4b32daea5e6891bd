// Stand-in for the Unity engine: NetworkConnection, NetworkServer, NetworkClient and ClientScene in one process, where the host is
// server and client at once: messages between the host's client and its server are delivered at once, and no socket is opened.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
	public delegate GameObject SpawnDelegate(Vector3 position, NetworkHash128 assetId);
	public delegate void UnSpawnDelegate(GameObject spawned);

	/// <summary>A link between a client and the server; the host's own client is connection 0.</summary>
	public class NetworkConnection
	{
		internal readonly string address;
		internal bool isReady;
		internal readonly List<PlayerController> playerControllers = new List<PlayerController>();

		internal NetworkConnection(int connectionId, string address) { this.connectionId = connectionId; this.address = address; }

		public int connectionId { get; }

		internal PlayerController GetPlayerController(short playerControllerId)
		{
			return playerControllers.Find(p => p.playerControllerId == playerControllerId);
		}
	}

	/// <summary>A player object of a connection, by its player controller id.</summary>
	internal sealed class PlayerController
	{
		public GameObject gameObject;
		public readonly short playerControllerId;
		public PlayerController(GameObject gameObject, short playerControllerId) { this.gameObject = gameObject; this.playerControllerId = playerControllerId; }
	}

	public static class NetworkServer
	{
		static bool s_Active;
		static int s_HostId = -1;
		static uint s_NextNetId = 1;
		static readonly List<NetworkConnection> s_Connections = new List<NetworkConnection>();
		static readonly Dictionary<NetworkInstanceId, NetworkIdentity> s_Objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
		internal static NetworkConnection s_LocalConnection;
		/// <summary>The manager whose server handles the messages of the host's client.</summary>
		internal static NetworkManager s_Manager;

		public static bool active { get { return s_Active; } }
		/// <summary>Connections by id: the host's own client at 0, remote clients from 1 (none can reach this process).</summary>
		public static ReadOnlyCollection<NetworkConnection> connections { get { return s_Connections.AsReadOnly(); } }

		/// <summary>Opens a transport host on the port (nothing is bound to a real socket).</summary>
		internal static bool Listen(int port, int maxConnections)
		{
			if (!NetworkTransport.IsStarted) NetworkTransport.Init();
			var config = new ConnectionConfig();
			config.AddChannel(QosType.ReliableSequenced);
			config.AddChannel(QosType.Unreliable);
			s_HostId = NetworkTransport.AddHost(new HostTopology(config, Math.Max(1, maxConnections)), port);
			if (s_HostId == -1) return false;
			s_Active = true;
			return true;
		}

		internal static void Shutdown()
		{
			if (s_HostId != -1) NetworkTransport.RemoveHost(s_HostId);
			s_HostId = -1;
			s_Active = false;
			s_Connections.Clear();
			s_Objects.Clear();
			s_LocalConnection = null;
			s_Manager = null;
		}

		internal static NetworkConnection AddLocalClient()
		{
			s_LocalConnection = new NetworkConnection(0, "localClient");
			if (s_Connections.Count == 0) s_Connections.Add(s_LocalConnection); else s_Connections[0] = s_LocalConnection;
			return s_LocalConnection;
		}

		internal static void RemoveLocalClient()
		{
			s_Connections.Remove(s_LocalConnection);
			s_LocalConnection = null;
		}

		/// <summary>Gives the object a netId and the server role; the host's client shares the object, so it is a client object too.</summary>
		public static void Spawn(GameObject obj)
		{
			if (!s_Active)
			{
				Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
				return;
			}
			NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
			if (id == null)
			{
				Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
				return;
			}
			if (!id.m_NetId.IsEmpty && s_Objects.TryGetValue(id.m_NetId, out NetworkIdentity known) && ReferenceEquals(known, id)) return;
			id.m_NetId = new NetworkInstanceId(s_NextNetId++);
			id.m_IsServer = true;
			id.m_HasAuthority = !id.localPlayerAuthority;
			s_Objects[id.m_NetId] = id;
			if (s_LocalConnection != null && ClientScene.s_Connection == s_LocalConnection)
			{
				ClientScene.s_Objects[id.m_NetId] = id;
				foreach (NetworkBehaviour b in obj.GetComponents<NetworkBehaviour>()) b.OnStartClient();
			}
		}

		/// <summary>Unspawns the object on every client and destroys it.</summary>
		public static void Destroy(GameObject obj)
		{
			NetworkIdentity id = IdentityOf(obj);
			if (id == null) return;
			Forget(id);
			Object.Destroy(obj);
		}

		/// <summary>Unspawns the object on every client; the server's object stays.</summary>
		public static void UnSpawn(GameObject obj)
		{
			NetworkIdentity id = IdentityOf(obj);
			if (id != null) Forget(id);
		}

		static NetworkIdentity IdentityOf(GameObject obj)
		{
			if (obj == null) return null;
			NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
			if (id == null) Debug.LogError("UNET failure. GameObject doesn't have NetworkIdentity.");
			return id;
		}

		internal static void Forget(NetworkIdentity id)
		{
			if (s_Objects.TryGetValue(id.m_NetId, out NetworkIdentity known) && ReferenceEquals(known, id)) s_Objects.Remove(id.m_NetId);
			if (ClientScene.s_Objects.TryGetValue(id.m_NetId, out known) && ReferenceEquals(known, id)) ClientScene.s_Objects.Remove(id.m_NetId);
		}

		internal static void SetClientReady(NetworkConnection conn) { conn.isReady = true; }

		internal static void SetAllClientsNotReady()
		{
			foreach (NetworkConnection conn in s_Connections)
			{
				if (conn == null || !conn.isReady) continue;
				conn.isReady = false;
				if (conn == s_LocalConnection) ClientScene.SetNotReady();
			}
		}

		internal static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			NetworkIdentity id = player.GetComponent<NetworkIdentity>();
			if (id == null)
			{
				Debug.LogError("AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player);
				return false;
			}
			PlayerController existing = conn.GetPlayerController(playerControllerId);
			if (existing != null && existing.gameObject != null)
			{
				Debug.LogError("AddPlayer: player object already exists for playerControllerId of " + playerControllerId);
				return false;
			}
			if (existing != null) existing.gameObject = player;
			else conn.playerControllers.Add(new PlayerController(player, playerControllerId));
			FinishPlayer(conn, id, playerControllerId);
			return true;
		}

		internal static bool ReplacePlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			NetworkIdentity id = player.GetComponent<NetworkIdentity>();
			if (id == null)
			{
				Debug.LogError("ReplacePlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player);
				return false;
			}
			PlayerController existing = conn.GetPlayerController(playerControllerId);
			if (existing == null) conn.playerControllers.Add(new PlayerController(player, playerControllerId));
			else
			{
				NetworkIdentity previous = existing.gameObject != null ? existing.gameObject.GetComponent<NetworkIdentity>() : null;
				if (previous != null) previous.m_IsLocalPlayer = false;
				existing.gameObject = player;
			}
			FinishPlayer(conn, id, playerControllerId);
			return true;
		}

		static void FinishPlayer(NetworkConnection conn, NetworkIdentity id, short playerControllerId)
		{
			id.m_PlayerControllerId = playerControllerId;
			Spawn(id.gameObject);
			if (conn != s_LocalConnection) return;
			id.m_IsLocalPlayer = true;
			id.m_HasAuthority = true;
		}
	}

	public class NetworkClient
	{
		static readonly List<NetworkClient> s_Clients = new List<NetworkClient>();
		static bool s_Active;

		NetworkConnection m_Connection;
		bool m_IsLocal;
		internal bool isConnected;
		float m_ConnectDeadline = -1f;
		/// <summary>The manager's disconnect handler.</summary>
		internal Action<NetworkConnection> m_OnDisconnect;

		internal NetworkClient() { s_Clients.Add(this); }

		public static bool active { get { return s_Active; } }
		public static List<NetworkClient> allClients { get { return s_Clients; } }
		public NetworkConnection connection { get { return m_Connection; } }

		/// <summary>Connects to a server elsewhere. No other device can be reached from this process, so the attempt times out.</summary>
		internal void Connect(string address, int port)
		{
			m_Connection = new NetworkConnection(1, address);
			s_Active = true;
			m_ConnectDeadline = Time.realtimeSinceStartup + NetworkTransport.ConnectTimeout;
		}

		/// <summary>The host's client: connection 0 to the server of this process.</summary>
		internal void ConnectLocalServer()
		{
			m_IsLocal = true;
			m_Connection = NetworkServer.AddLocalClient();
			ClientScene.s_Connection = m_Connection;
			isConnected = true;
			s_Active = true;
		}

		internal void Shutdown()
		{
			if (m_IsLocal && NetworkServer.s_LocalConnection == m_Connection) NetworkServer.RemoveLocalClient();
			if (ClientScene.s_Connection == m_Connection) ClientScene.Shutdown();
			isConnected = false;
			m_ConnectDeadline = -1f;
			s_Clients.Remove(this);
			if (s_Clients.Count == 0) s_Active = false;
		}

		/// <summary>Reports connection attempts that timed out.</summary>
		internal static void UpdateClients()
		{
			foreach (NetworkClient c in s_Clients.ToArray())
			{
				if (c.m_ConnectDeadline < 0f || Time.realtimeSinceStartup < c.m_ConnectDeadline) continue;
				c.m_ConnectDeadline = -1f;
				c.m_OnDisconnect?.Invoke(c.m_Connection);
			}
		}
	}

	/// <summary>Forgets all networking state of the process (for Engine.Reset): transport, server, clients, client scene, manager.</summary>
	internal static class NetworkStatics
	{
		internal static void Reset()
		{
			NetworkServer.Shutdown();
			foreach (NetworkClient c in NetworkClient.allClients.ToArray()) c.Shutdown();
			ClientScene.Reset();
			NetworkTransport.Shutdown();
			NetworkManager.singleton = null;
			NetworkManager.networkSceneName = "";
		}
	}

	public static class ClientScene
	{
		internal static NetworkConnection s_Connection;
		static bool s_IsReady;
		internal static readonly Dictionary<NetworkInstanceId, NetworkIdentity> s_Objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
		static readonly Dictionary<NetworkHash128, GameObject> s_Prefabs = new Dictionary<NetworkHash128, GameObject>();
		static readonly Dictionary<NetworkHash128, SpawnDelegate> s_SpawnHandlers = new Dictionary<NetworkHash128, SpawnDelegate>();
		static readonly Dictionary<NetworkHash128, UnSpawnDelegate> s_UnspawnHandlers = new Dictionary<NetworkHash128, UnSpawnDelegate>();

		static NetworkIdentity PrefabIdentity(GameObject prefab)
		{
			NetworkIdentity id = prefab.GetComponent<NetworkIdentity>();
			if (id == null) Debug.LogError("Could not register '" + prefab.name + "' since it contains no NetworkIdentity component");
			return id;
		}

		/// <summary>Registers a prefab under its asset id, for spawn messages from a server elsewhere.</summary>
		public static void RegisterPrefab(GameObject prefab)
		{
			NetworkIdentity id = PrefabIdentity(prefab);
			if (id != null) s_Prefabs[id.m_AssetId] = prefab;
		}

		/// <summary>Gives the object the asset id (when it has none yet) and registers it under it.</summary>
		public static void RegisterPrefab(GameObject prefab, NetworkHash128 newAssetId)
		{
			NetworkIdentity id = PrefabIdentity(prefab);
			if (id == null) return;
			if (!id.m_AssetId.IsValid() || id.m_AssetId.Equals(newAssetId)) id.m_AssetId = newAssetId;
			else Debug.LogWarning("SetDynamicAssetId object already has an assetId <" + id.m_AssetId + ">");
			s_Prefabs[id.m_AssetId] = prefab;
		}

		public static void RegisterPrefab(GameObject prefab, SpawnDelegate spawnHandler, UnSpawnDelegate unspawnHandler)
		{
			NetworkIdentity id = PrefabIdentity(prefab);
			if (id == null) return;
			if (!id.m_AssetId.IsValid())
			{
				Debug.LogError("RegisterPrefab game object " + prefab.name + " has no prefab. Use RegisterSpawnHandler() instead?");
				return;
			}
			RegisterSpawnHandler(id.m_AssetId, spawnHandler, unspawnHandler);
		}

		/// <summary>Registers the functions that make and remove this client's copy of objects with the asset id.</summary>
		public static void RegisterSpawnHandler(NetworkHash128 assetId, SpawnDelegate spawnHandler, UnSpawnDelegate unspawnHandler)
		{
			if (spawnHandler == null || unspawnHandler == null)
			{
				Debug.LogError("RegisterSpawnHandler custom spawn function null for " + assetId);
				return;
			}
			s_SpawnHandlers[assetId] = spawnHandler;
			s_UnspawnHandlers[assetId] = unspawnHandler;
		}

		/// <summary>The client's object with the netId, or null.</summary>
		public static GameObject FindLocalObject(NetworkInstanceId netId)
		{
			return s_Objects.TryGetValue(netId, out NetworkIdentity id) && id != null ? id.gameObject : null;
		}

		internal static List<PlayerController> localPlayers { get { return s_Connection != null ? s_Connection.playerControllers : new List<PlayerController>(); } }

		/// <summary>Tells the server this client has loaded the scene and can receive objects.</summary>
		internal static bool Ready(NetworkConnection conn)
		{
			if (s_IsReady)
			{
				Debug.LogError("A connection has already been set as ready. There can only be one.");
				return false;
			}
			s_IsReady = true;
			if (NetworkServer.active && conn == NetworkServer.s_LocalConnection && NetworkServer.s_Manager != null)
				NetworkServer.s_Manager.OnServerReady(conn);
			return true;
		}

		internal static void SetNotReady() { s_IsReady = false; }

		/// <summary>Asks the server for a player object.</summary>
		internal static bool AddPlayer(short playerControllerId)
		{
			if (!s_IsReady)
			{
				Debug.LogError("Must call AddPlayer() with a connection the first time to become ready.");
				return false;
			}
			PlayerController existing = s_Connection.GetPlayerController(playerControllerId);
			if (existing != null && existing.gameObject != null)
			{
				Debug.LogError("ClientScene::AddPlayer: playerControllerId of " + playerControllerId + " already in use.");
				return false;
			}
			if (NetworkServer.active && s_Connection == NetworkServer.s_LocalConnection && NetworkServer.s_Manager != null)
				NetworkServer.s_Manager.OnServerAddPlayer(s_Connection, playerControllerId);
			return true;
		}

		/// <summary>Removes every object this client knows: by its unspawn handler if it has one, else destroyed.</summary>
		internal static void DestroyAllClientObjects()
		{
			foreach (NetworkIdentity id in new List<NetworkIdentity>(s_Objects.Values))
			{
				if (id == null) continue;
				if (id.m_AssetId.IsValid() && s_UnspawnHandlers.TryGetValue(id.m_AssetId, out UnSpawnDelegate unspawn)) unspawn(id.gameObject);
				else Object.Destroy(id.gameObject);
			}
			s_Objects.Clear();
		}

		internal static void Shutdown()
		{
			s_Connection = null;
			s_IsReady = false;
			s_Objects.Clear();
		}

		internal static void Reset()
		{
			Shutdown();
			s_Prefabs.Clear();
			s_SpawnHandlers.Clear();
			s_UnspawnHandlers.Clear();
		}
	}
}
