// Stand-in for the Unity engine: the Java bridge as a device on which no other app is installed: the activity and its package manager exist, other calls do nothing and answer default values.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		internal string className { get; }

		/// <summary>Does nothing: there is no Java here.</summary>
		public void Call(string methodName, params object[] args) { }
		/// <summary>The package manager for getPackageManager; else default(T) (null for objects and strings): no other app is installed,
		/// so getLaunchIntentForPackage answers null.</summary>
		public T Call<T>(string methodName, params object[] args) { return methodName == "getPackageManager" ? (T)(object)new AndroidJavaObject("android.content.pm.PackageManager") : default(T); }
		/// <summary>Does nothing: there is no Java here.</summary>
		public void CallStatic(string methodName, params object[] args) { }
		/// <summary>default(T) (null for objects and strings): there is no Java here.</summary>
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		/// <summary>default(T): there is no Java here.</summary>
		public T Get<T>(string fieldName) { return default(T); }
		/// <summary>The running activity for UnityPlayer.currentActivity; else default(T).</summary>
		public T GetStatic<T>(string fieldName) { return fieldName == "currentActivity" ? (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity") : default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
