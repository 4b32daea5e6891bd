// Stand-in for the Tapjoy Unity plugin: the pieces src's TapjoyUnityInit wires up (scene hooks and engine callbacks); nothing happens with them.
namespace TapjoyUnity
{
	public delegate TResult TapjoyFunc<TResult>();
	public delegate TResult TapjoyFunc<T, TResult>(T arg);
}

namespace TapjoyUnity.Internal
{
	using TapjoyUnity.Internal.UnityCompat;

	/// <summary>Installs the Android API binding; there is no device here, so nothing is bound.</summary>
	public static class ApiBindingAndroid
	{
		public static void Install() { }
	}

	/// <summary>What the plugin asks the engine for (set by TapjoyUnityInit) and the scene events it is told about (ignored).</summary>
	public static class UnityDependency
	{
		public static TapjoyFunc<int> sceneCount;
		public static TapjoyFunc<SceneCompat> GetActiveScene;
		public static TapjoyFunc<int, SceneCompat> GetSceneAt;
		public static TapjoyFunc<object, string> ToJson;

		public static void OnActiveSceneChanged(SceneCompat oldScene, SceneCompat newScene) { }
		public static void OnSceneLoaded(SceneCompat scene, int loadMode) { }
		public static void OnSceneUnloaded(SceneCompat scene) { }
	}
}

namespace TapjoyUnity.Internal.UnityCompat
{
	/// <summary>A copy of a scene's fields.</summary>
	public struct SceneCompat
	{
		public readonly object scene;
		public readonly bool valid;
		public readonly int buildIndex;
		public readonly string name;
		public readonly string path;

		public SceneCompat(object scene, bool valid, int buildIndex, string name, string path)
		{
			this.scene = scene;
			this.valid = valid;
			this.buildIndex = buildIndex;
			this.name = name;
			this.path = path;
		}
	}
}
