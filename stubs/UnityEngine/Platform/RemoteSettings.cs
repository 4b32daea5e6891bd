// Stand-in for the Unity engine: RemoteSettings with no server: no key exists, every getter answers its default, ForceUpdate raises Updated on the next frame.
namespace UnityEngine
{
	public static class RemoteSettings
	{
		public delegate void UpdatedEventHandler();
		/// <summary>Raised when a fetch completes (here: the frame after ForceUpdate).</summary>
		public static event UpdatedEventHandler Updated;

		/// <summary>Raises Updated on the next frame.</summary>
		public static void ForceUpdate() { StandInPump.NextFrame(() => Updated?.Invoke()); }

		/// <summary>False: no settings came from a server.</summary>
		public static bool HasKey(string key) { return false; }
		public static int GetInt(string key, int defaultValue = 0) { return defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return defaultValue; }
		public static bool GetBool(string key, bool defaultValue = false) { return defaultValue; }

		internal static void Reset() { Updated = null; }
	}
}
