// Stand-in for the Unity engine: Application (data path from the environment, Quit ends the frame loop, a per-install advertising id), Debug and Screen.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>The environment variable that points persistentDataPath at a folder.</summary>
		public const string DataPathVariable = "UNITY_PERSISTENT_DATA_PATH";

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

		public static event LogCallback logMessageReceived;

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable(DataPathVariable);
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		/// <summary>
		/// Always LinuxPlayer here, whatever the host; Unity reports the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Fixed values in this stub, where Unity reads the version and identifier from the build's
		/// player settings.
		/// </summary>
		public static string version { get { return "1.0"; } }
		public static string identifier { get { return "com.example.game"; } }
		/// <summary>
		/// Always English, unlike Unity, which reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static void Quit()
		{
			Engine.SendApplicationMessage("OnApplicationQuit");
			Engine.QuitRequested = true;
		}
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		/// <summary>Answers on a later frame, as an Android device does: this install's advertising id (made once and kept under persistentDataPath), tracking enabled, no error.</summary>
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback callback)
		{
			string path = Path.Combine(persistentDataPath, "advertising-identifier");
			if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString());
			string id = File.ReadAllText(path);
			Engine.NextFrame(() => callback(id, true, ""));
			return true;
		}

		/// <summary>
		/// The stack trace passed on is always empty, while Unity supplies one to
		/// logMessageReceived.
		/// </summary>
		internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
	}

	public static class Debug
	{
		/// <summary>False unless the environment variable UNITY_DEBUG_BUILD is 1.</summary>
		public static bool isDebugBuild { get { return Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD") == "1"; } }

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : type + ": ";
			Console.WriteLine(prefix + text);
			Application.RaiseLog(text, "", type);
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context object is ignored here; Unity uses it to point at the object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
		/// <summary>
		/// Does nothing here; Unity pauses the editor.
		/// </summary>
		public static void Break() { }
	}

	public static class Screen
	{
		/// <summary>
		/// Settable in this stub, whereas Unity's Screen.width and height are read-only.
		/// </summary>
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}
}
