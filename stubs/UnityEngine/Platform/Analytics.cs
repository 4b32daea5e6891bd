// Stand-in for the Unity engine: Unity Analytics' settings (nothing is sent from here).
namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>Kept; nothing is tracked here either way.</summary>
		public static bool limitUserTracking { get; set; }

		internal static void Reset() { limitUserTracking = false; }
	}
}
