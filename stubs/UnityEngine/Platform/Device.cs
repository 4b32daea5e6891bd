// Stand-in for the Unity engine: the system clipboard (kept in memory) and the iOS device's advertising identifier (none here).
namespace UnityEngine
{
	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}
}

namespace UnityEngine.iOS
{
	public static class Device
	{
		public static bool advertisingTrackingEnabled { get { return false; } }
		public static string advertisingIdentifier { get { return null; } }
	}
}
