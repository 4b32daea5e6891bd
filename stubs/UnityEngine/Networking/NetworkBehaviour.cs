// Stand-in for the Unity engine: NetworkIdentity (a networked object's id and roles) and NetworkBehaviour (its synced state).
using System;
using System.Reflection;

namespace UnityEngine.Networking
{
	/// <summary>Gives a GameObject its network id and roles once the server spawns it.</summary>
	[DisallowMultipleComponent]
	public sealed class NetworkIdentity : MonoBehaviour
	{
		[SerializeField] bool m_LocalPlayerAuthority;
		[SerializeField] internal NetworkHash128 m_AssetId;
		[NonSerialized] internal NetworkInstanceId m_NetId;
		[NonSerialized] internal bool m_IsServer;
		[NonSerialized] internal bool m_HasAuthority;
		[NonSerialized] internal bool m_IsLocalPlayer;
		[NonSerialized] internal short m_PlayerControllerId = -1;

		public NetworkInstanceId netId { get { return m_NetId; } }
		/// <summary>Whether the owning client, not the server, has authority over this object when it is a player.</summary>
		public bool localPlayerAuthority { get { return m_LocalPlayerAuthority; } set { m_LocalPlayerAuthority = value; } }

		internal bool isServer { get { return m_IsServer && NetworkServer.active; } }

		/// <summary>On the server, serializes the scripts whose SyncVars changed once their send interval has passed and clears
		/// their dirty bits. The bytes would go to remote clients; in this one process only the host's own client exists,
		/// and it shares the server's objects, so nothing is sent.</summary>
		void LateUpdate()
		{
			if (!isServer) return;
			foreach (NetworkBehaviour b in GetComponents<NetworkBehaviour>())
			{
				if (b.m_SyncVarDirtyBits == 0 || Time.time - b.m_LastSendTime < b.SendInterval()) continue;
				var writer = new NetworkWriter();
				if (!b.OnSerialize(writer, false)) continue;
				b.m_LastSendTime = Time.time;
				b.m_SyncVarDirtyBits = 0;
			}
		}

		void OnDestroy() { NetworkServer.Forget(this); }
	}

	/// <summary>Base of scripts on networked objects: roles, synced variables and their serialization.</summary>
	[RequireComponent(typeof(NetworkIdentity))]
	public class NetworkBehaviour : MonoBehaviour
	{
		[NonSerialized] internal uint m_SyncVarDirtyBits;
		[NonSerialized] internal float m_LastSendTime;
		[NonSerialized] NetworkIdentity m_Identity;

		internal NetworkIdentity identity
		{
			get
			{
				if (m_Identity == null) m_Identity = GetComponent<NetworkIdentity>();
				if (m_Identity == null) Debug.LogError("There is no NetworkIdentity on this object. Please add one.");
				return m_Identity;
			}
		}

		public bool isServer { get { NetworkIdentity id = identity; return id != null && id.isServer; } }
		public bool isLocalPlayer { get { NetworkIdentity id = identity; return id != null && id.m_IsLocalPlayer; } }
		public bool hasAuthority { get { NetworkIdentity id = identity; return id != null && id.m_HasAuthority; } }

		protected uint syncVarDirtyBits { get { return m_SyncVarDirtyBits; } }

		/// <summary>The setter of a [SyncVar] field: stores a changed value and marks its bit dirty.</summary>
		protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
		{
			bool changed = value == null ? fieldValue != null : !value.Equals(fieldValue);
			if (!changed) return;
			m_SyncVarDirtyBits |= dirtyBit;
			fieldValue = value;
		}

		/// <summary>Writes the synced state; by default an empty dirty mask. Returns whether anything changed.</summary>
		public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
		{
			if (!initialState) writer.WritePackedUInt32(0);
			return false;
		}

		/// <summary>Reads what OnSerialize wrote.</summary>
		public virtual void OnDeserialize(NetworkReader reader, bool initialState)
		{
			if (!initialState) reader.ReadPackedUInt32();
		}

		/// <summary>Called on the host's client side when the object is spawned.</summary>
		internal virtual void OnStartClient() { }

		internal float SendInterval()
		{
			var settings = GetType().GetCustomAttribute<NetworkSettingsAttribute>(true);
			return settings != null ? settings.sendInterval : 0.1f;
		}
	}
}
