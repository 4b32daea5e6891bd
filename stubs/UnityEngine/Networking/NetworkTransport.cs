// Stand-in for the Unity engine: the low-level NetworkTransport (hosts, broadcast discovery, connections) inside this one process.
// Nothing is bound to a real socket: a broadcast reaches the other hosts of this process that listen on its port with the same
// credentials, a connection reaches a host of this process on that port, and any other address never answers.
using System;
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
	public enum QosType
	{
		Unreliable = 0, UnreliableFragmented = 1, UnreliableSequenced = 2, Reliable = 3, ReliableFragmented = 4, ReliableSequenced = 5,
		StateUpdate = 6, ReliableStateUpdate = 7, AllCostDelivery = 8, UnreliableFragmentedSequenced = 9, ReliableFragmentedSequenced = 10
	}

	public enum NetworkError
	{
		Ok = 0, WrongHost = 1, WrongConnection = 2, WrongChannel = 3, NoResources = 4, BadMessage = 5, Timeout = 6, MessageToLong = 7,
		WrongOperation = 8, VersionMismatch = 9, CRCMismatch = 10, DNSFailure = 11, UsageError = 12
	}

	public enum NetworkEventType { DataEvent = 0, ConnectEvent = 1, DisconnectEvent = 2, Nothing = 3, BroadcastEvent = 4 }

	public class ConnectionConfig
	{
		readonly List<QosType> m_Channels = new List<QosType>();

		/// <summary>Adds a channel with the quality of service; returns its id.</summary>
		public byte AddChannel(QosType value)
		{
			if (m_Channels.Count > 255) throw new ArgumentOutOfRangeException("Channels Count should be less than 256");
			m_Channels.Add(value);
			return (byte)(m_Channels.Count - 1);
		}
	}

	public class HostTopology
	{
		internal readonly ConnectionConfig m_Config;
		internal readonly int m_MaxDefaultConnections;

		public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections)
		{
			if (defaultConfig == null) throw new NullReferenceException("config is not defined");
			if (maxDefaultConnections <= 0) throw new ArgumentOutOfRangeException("maxDefaultConnections", "Number of connections should be > 0");
			if (maxDefaultConnections >= 65535) throw new ArgumentOutOfRangeException("maxDefaultConnections", "Number of connections should be < 65535");
			m_Config = defaultConfig;
			m_MaxDefaultConnections = maxDefaultConnections;
		}
	}

	public static class NetworkTransport
	{
		sealed class Peer
		{
			public readonly string address; public readonly int port;
			/// <summary>Packets that Receive handed out for the connection since its rate was last read, and when that was.</summary>
			public int received; public float lastRead = Time.realtimeSinceStartup;
			public Peer(string address, int port) { this.address = address; this.port = port; }
		}

		sealed class Host
		{
			public int id, port, nextConnection;
			public bool hasCredentials;
			public int key, version, subversion;
			public readonly Dictionary<int, Peer> connections = new Dictionary<int, Peer>();
			public byte[] lastBroadcast = new byte[0];
			public string lastBroadcastAddress = "";
			public int lastBroadcastPort;
		}

		sealed class Event
		{
			public int hostId, connectionId, port;
			public NetworkEventType type;
			public NetworkError error;
			public float due;
			public byte[] message;
			public string address;
		}

		sealed class Broadcast
		{
			public int hostId, port, key, version, subversion;
			public byte[] message;
			public float interval, next;
		}

		/// <summary>This machine's address as the transport reports it.</summary>
		const string LocalAddress = "::ffff:127.0.0.1";
		const int MaxBroadcastSize = 1024;
		/// <summary>Seconds until an unanswered connection attempt is given up: a connect timeout of 2000 ms, 10 attempts.</summary>
		internal const float ConnectTimeout = 20f;

		static bool s_Started;
		static readonly SortedDictionary<int, Host> s_Hosts = new SortedDictionary<int, Host>();
		static readonly List<Event> s_Events = new List<Event>();
		static Broadcast s_Broadcast;
		static int s_NextEphemeralPort = 49152;

		public static bool IsStarted { get { return s_Started; } }

		public static void Init() { s_Started = true; }

		public static void Shutdown()
		{
			s_Started = false;
			s_Hosts.Clear();
			s_Events.Clear();
			s_Broadcast = null;
		}

		/// <summary>Opens a host on the port (0: a free port is chosen); -1 if the port is taken or the transport is not started.</summary>
		public static int AddHost(HostTopology topology, int port)
		{
			if (!s_Started)
			{
				Debug.LogError("NetworkTransport.AddHost: the transport is not initialized; call NetworkTransport.Init first");
				return -1;
			}
			if (port != 0 && PortTaken(port)) return -1;
			if (port == 0) { do port = s_NextEphemeralPort++; while (PortTaken(port)); }
			int id = 0;
			while (s_Hosts.ContainsKey(id)) id++;
			s_Hosts[id] = new Host { id = id, port = port };
			return id;
		}

		static bool PortTaken(int port)
		{
			foreach (Host h in s_Hosts.Values) if (h.port == port) return true;
			return false;
		}

		public static bool RemoveHost(int hostId)
		{
			s_Events.RemoveAll(e => e.hostId == hostId);
			return s_Hosts.Remove(hostId);
		}

		/// <summary>Broadcasts the message from the host to the port every timeout milliseconds, until stopped.</summary>
		public static bool StartBroadcastDiscovery(int hostId, int broadcastPort, int key, int version, int subversion, byte[] buffer, int size, int timeout, out byte error)
		{
			if (!s_Hosts.ContainsKey(hostId)) { error = (byte)NetworkError.WrongHost; return false; }
			if (s_Broadcast != null) { error = (byte)NetworkError.WrongOperation; return false; }
			if (size > MaxBroadcastSize) { error = (byte)NetworkError.MessageToLong; return false; }
			var message = new byte[size];
			Array.Copy(buffer, message, size);
			s_Broadcast = new Broadcast
			{
				hostId = hostId, port = broadcastPort, key = key, version = version, subversion = subversion,
				message = message, interval = timeout / 1000f, next = Time.realtimeSinceStartup
			};
			error = (byte)NetworkError.Ok;
			return true;
		}

		public static void StopBroadcastDiscovery() { s_Broadcast = null; }
		public static bool IsBroadcastDiscoveryRunning() { return s_Broadcast != null; }

		/// <summary>The host accepts only broadcasts with these credentials.</summary>
		public static void SetBroadcastCredentials(int hostId, int key, int version, int subversion, out byte error)
		{
			if (!s_Hosts.TryGetValue(hostId, out Host host)) { error = (byte)NetworkError.WrongHost; return; }
			host.hasCredentials = true;
			host.key = key; host.version = version; host.subversion = subversion;
			error = (byte)NetworkError.Ok;
		}

		/// <summary>Sends the running broadcast when it is due to every other host on its port with matching credentials.</summary>
		static void Pump()
		{
			Broadcast b = s_Broadcast;
			float now = Time.realtimeSinceStartup;
			if (b == null || now < b.next || !s_Hosts.TryGetValue(b.hostId, out Host sender)) return;
			b.next = now + b.interval;
			foreach (Host h in s_Hosts.Values)
				if (h != sender && h.port == b.port && h.hasCredentials && h.key == b.key && h.version == b.version && h.subversion == b.subversion)
					s_Events.Add(new Event { hostId = h.id, type = NetworkEventType.BroadcastEvent, due = now, message = b.message, address = LocalAddress, port = sender.port });
		}

		/// <summary>Takes the next event of any host. A broadcast's message and sender are then read with GetBroadcastConnectionMessage/Info.</summary>
		public static NetworkEventType Receive(out int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
		{
			Pump();
			hostId = -1; connectionId = 0; channelId = 0; receivedSize = 0; error = (byte)NetworkError.Ok;
			float now = Time.realtimeSinceStartup;
			int i = s_Events.FindIndex(ev => ev.due <= now);
			if (i < 0) return NetworkEventType.Nothing;
			Event e = s_Events[i];
			s_Events.RemoveAt(i);
			hostId = e.hostId; connectionId = e.connectionId; error = (byte)e.error;
			Host host = s_Hosts[e.hostId];
			if (e.type == NetworkEventType.BroadcastEvent)
			{
				host.lastBroadcast = e.message;
				host.lastBroadcastAddress = e.address;
				host.lastBroadcastPort = e.port;
			}
			else if (host.connections.TryGetValue(e.connectionId, out Peer peer)) peer.received++;
			if (e.type == NetworkEventType.DisconnectEvent) host.connections.Remove(e.connectionId);
			return e.type;
		}

		public static void GetBroadcastConnectionMessage(int hostId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
		{
			receivedSize = 0;
			if (!s_Hosts.TryGetValue(hostId, out Host host)) { error = (byte)NetworkError.WrongHost; return; }
			if (host.lastBroadcast.Length > bufferSize) { error = (byte)NetworkError.MessageToLong; return; }
			Array.Copy(host.lastBroadcast, buffer, host.lastBroadcast.Length);
			receivedSize = host.lastBroadcast.Length;
			error = (byte)NetworkError.Ok;
		}

		public static void GetBroadcastConnectionInfo(int hostId, out string address, out int port, out byte error)
		{
			address = ""; port = 0;
			if (!s_Hosts.TryGetValue(hostId, out Host host)) { error = (byte)NetworkError.WrongHost; return; }
			address = host.lastBroadcastAddress;
			port = host.lastBroadcastPort;
			error = (byte)NetworkError.Ok;
		}

		/// <summary>Starts a connection from the host. A host of this process on that port gets a ConnectEvent and so does this
		/// one; any other address never answers, and a DisconnectEvent (Timeout) follows after the connect timeout.</summary>
		public static int Connect(int hostId, string address, int port, int exceptionConnectionId, out byte error)
		{
			if (!s_Hosts.TryGetValue(hostId, out Host host)) { error = (byte)NetworkError.WrongHost; return 0; }
			int id = ++host.nextConnection;
			float now = Time.realtimeSinceStartup;
			Host target = null;
			if (address == LocalAddress || address == "127.0.0.1" || address == "localhost" || address == "::1")
				foreach (Host h in s_Hosts.Values) if (h != host && h.port == port) target = h;
			if (target != null)
			{
				int peerId = ++target.nextConnection;
				host.connections[id] = new Peer(LocalAddress, target.port);
				target.connections[peerId] = new Peer(LocalAddress, host.port);
				s_Events.Add(new Event { hostId = target.id, connectionId = peerId, type = NetworkEventType.ConnectEvent, due = now });
				s_Events.Add(new Event { hostId = host.id, connectionId = id, type = NetworkEventType.ConnectEvent, due = now });
			}
			else s_Events.Add(new Event { hostId = host.id, connectionId = id, type = NetworkEventType.DisconnectEvent, error = NetworkError.Timeout, due = now + ConnectTimeout });
			error = (byte)NetworkError.Ok;
			return id;
		}

		public static void GetConnectionInfo(int hostId, int connectionId, out string address, out int port, out NetworkID network, out NodeID dstNode, out byte error)
		{
			address = ""; port = 0; network = NetworkID.Invalid; dstNode = NodeID.Invalid;
			if (!s_Hosts.TryGetValue(hostId, out Host host)) { error = (byte)NetworkError.WrongHost; return; }
			if (!host.connections.TryGetValue(connectionId, out Peer peer)) { error = (byte)NetworkError.WrongConnection; return; }
			address = peer.address;
			port = peer.port;
			error = (byte)NetworkError.Ok;
		}

		/// <summary>Packets per second the connection received since its rate was last read (rounded up, so 0 only when none came).</summary>
		public static int GetPacketReceivedRate(int hostId, int connectionId, out byte error)
		{
			if (!s_Hosts.TryGetValue(hostId, out Host host)) { error = (byte)NetworkError.WrongHost; return 0; }
			if (!host.connections.TryGetValue(connectionId, out Peer peer)) { error = (byte)NetworkError.WrongConnection; return 0; }
			error = (byte)NetworkError.Ok;
			float now = Time.realtimeSinceStartup;
			int rate = (int)Math.Ceiling(peer.received / Math.Max(now - peer.lastRead, 0.001f));
			peer.received = 0; peer.lastRead = now;
			return rate;
		}
	}
}
