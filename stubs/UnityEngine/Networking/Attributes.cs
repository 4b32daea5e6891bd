// Stand-in for the Unity engine: the UNET attributes that mark synced fields, commands, RPCs and a script's network settings.
using System;

namespace UnityEngine.Networking
{
	/// <summary>Channel and send interval of a NetworkBehaviour's state updates.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class NetworkSettingsAttribute : Attribute
	{
		public int channel = 0;
		public float sendInterval = 0.1f;
	}

	/// <summary>A field whose value the server sends to clients.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SyncVarAttribute : Attribute { }

	/// <summary>A method a client calls to run it on the server.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class CommandAttribute : Attribute { }

	/// <summary>A method the server calls to run it on every client.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class ClientRpcAttribute : Attribute { }

	/// <summary>A method meant to run only on the server.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class ServerAttribute : Attribute { }
}
