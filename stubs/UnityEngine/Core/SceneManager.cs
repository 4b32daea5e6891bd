// Stand-in for the Unity engine: scenes, built from the table the host registers, loaded at the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
	internal sealed class SceneData
	{
		public readonly string name;
		public readonly int buildIndex;
		public readonly Action build;
		public bool loaded;
		public SceneData(string name, int buildIndex, Action build) { this.name = name; this.buildIndex = buildIndex; this.build = build; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal readonly SceneData m_Data;
		internal Scene(SceneData data) { m_Data = data; }

		public string name { get { return m_Data?.name; } }
		public int buildIndex { get { return m_Data != null ? m_Data.buildIndex : -1; } }
		/// <summary>
		/// The path is always built as Assets/Scenes/&lt;name&gt;.unity here, unlike Unity, which
		/// reports the scene asset's real path.
		/// </summary>
		public string path { get { return m_Data == null ? "" : "Assets/Scenes/" + m_Data.name + ".unity"; } }
		public int handle { get { return m_Data == null ? 0 : m_Data.GetHashCode(); } }
		public bool IsValid() { return m_Data != null; }
		public GameObject[] GetRootGameObjects() { return m_Data == null ? new GameObject[0] : Engine.RootsOf(m_Data).ToArray(); }
		public static bool operator ==(Scene a, Scene b) { return a.m_Data == b.m_Data; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Data != b.m_Data; }
		public override bool Equals(object o) { return o is Scene s && s == this; }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		static readonly List<SceneData> s_Table = new List<SceneData>();
		static readonly List<KeyValuePair<SceneData, AsyncOperation>> s_Pending = new List<KeyValuePair<SceneData, AsyncOperation>>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		/// <summary>
		/// Fixed at 1 here even after additive loads, unlike Unity, which counts every loaded
		/// scene.
		/// </summary>
		public static int sceneCount { get { return 1; } }

		internal static void Register(SceneData scene)
		{
			s_Table.RemoveAll(s => s.buildIndex == scene.buildIndex);
			s_Table.Add(scene);
		}

		internal static void Clear()
		{
			s_Table.Clear();
			s_Pending.Clear();
			sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
		}

		public static Scene GetActiveScene() { return new Scene(Engine.ActiveSceneData); }
		/// <summary>
		/// The index is ignored and the active scene comes back here, unlike Unity, which returns
		/// the scene at that index and throws for an out-of-range one.
		/// </summary>
		public static Scene GetSceneAt(int index) { return GetActiveScene(); }

		static SceneData Find(string name)
		{
			SceneData s = s_Table.FirstOrDefault(d => d.name.Equals(name, StringComparison.OrdinalIgnoreCase));
			if (s == null) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			return s;
		}
		static SceneData Find(int index)
		{
			SceneData s = s_Table.FirstOrDefault(d => d.buildIndex == index);
			if (s == null) Debug.LogError("Cannot load scene: Invalid scene build index " + index);
			return s;
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(Find(sceneName), mode); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(Find(sceneBuildIndex), mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(Find(sceneName), mode); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Queue(Find(sceneBuildIndex), mode); }

		static AsyncOperation Queue(SceneData scene, LoadSceneMode mode)
		{
			if (scene == null) return null;
			var op = new AsyncOperation();
			op.m_Activate = () => Load(scene, mode);
			s_Pending.Add(new KeyValuePair<SceneData, AsyncOperation>(scene, op));
			return op;
		}

		/// <summary>Called at the start of each frame: a queued load reaches 0.9, then takes effect once its activation is allowed.</summary>
		internal static void ProcessPending()
		{
			foreach (var p in s_Pending.ToArray())
			{
				AsyncOperation op = p.Value;
				// Progress jumps from its start straight to 0.9 on the first processed frame,
				// unlike Unity, where progress rises over the frames the load takes.
				if (op.m_Progress < 0.9f) { op.m_Progress = 0.9f; if (!op.allowSceneActivation) continue; }
				if (!op.allowSceneActivation) continue;
				s_Pending.Remove(p);
				op.m_Activate();
				op.Complete();
			}
		}

		static void Load(SceneData scene, LoadSceneMode mode)
		{
			SceneData old = Engine.ActiveSceneData;
			if (mode == LoadSceneMode.Single)
			{
				Engine.UnloadScene(old);
				old.loaded = false;
				sceneUnloaded?.Invoke(new Scene(old));
				Engine.ActiveSceneData = scene;
			}
			Engine.BuildingScene = scene;
			try { scene.build?.Invoke(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { Engine.BuildingScene = null; }
			scene.loaded = true;
			foreach (GameObject root in Engine.RootsOf(scene)) Engine.Wake(root);
			sceneLoaded?.Invoke(new Scene(scene), mode);
			if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(new Scene(old), new Scene(scene));
		}
	}
}
