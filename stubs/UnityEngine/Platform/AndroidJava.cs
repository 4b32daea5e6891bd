// Stand-in for the Unity engine: the Java bridge, with no Java on this host: objects can be made, calls do nothing and answer default values.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		internal string className { get; }

		/// <summary>Does nothing: there is no Java here.</summary>
		public void Call(string methodName, params object[] args) { }
		/// <summary>default(T) (null for objects and strings): there is no Java here.</summary>
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		/// <summary>Does nothing: there is no Java here.</summary>
		public void CallStatic(string methodName, params object[] args) { }
		/// <summary>default(T) (null for objects and strings): there is no Java here.</summary>
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		/// <summary>default(T): there is no Java here.</summary>
		public T Get<T>(string fieldName) { return default(T); }
		/// <summary>default(T): there is no Java here.</summary>
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
