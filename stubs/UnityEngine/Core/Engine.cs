// Stand-in for the Unity engine: the frame loop that the host and the tests drive, and the bookkeeping behind it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Runs frames: starts, fixed updates, updates, coroutines, invokes, late updates and destruction, as the engine's player loop does.</summary>
	public static class Engine
	{
		internal enum Phase { FixedUpdate, Update, EndOfFrame }

		internal sealed class InvokeEntry
		{
			public readonly string method;
			public float due;
			public readonly float repeat;
			public InvokeEntry(string method, float due, float repeat) { this.method = method; this.due = due; this.repeat = repeat; }
		}

		static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Object> s_Loose = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		static float s_FixedAccumulator;

		internal static readonly SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad", -1, null) { loaded = true };
		internal static SceneData ActiveSceneData = new SceneData("", -1, null) { loaded = true };
		internal static SceneData BuildingScene;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Registers a scene of the build: its name, its build index and the code that creates its root objects.</summary>
		public static void RegisterScene(int buildIndex, string name, Action build) { SceneManagement.SceneManager.Register(new SceneData(name, buildIndex, build)); }

		/// <summary>Registers an object that Resources.Load returns for the given path.</summary>
		public static void RegisterResource(string path, Object obj) { Resources.s_Registered[path] = obj; }

		/// <summary>Runs the action on the main thread at a later frame: how the outside SDKs' stand-ins answer their callers.</summary>
		public static void NextFrame(Action action) { StandInPump.NextFrame(action); }

		/// <summary>Runs frames of the given length until the given seconds of game time (unscaled) have passed or Application.Quit was called.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			float end = Time.unscaledTime + seconds;
			while (!QuitRequested && Time.unscaledTime < end) Step(deltaTime);
		}

		/// <summary>Runs the given number of frames.</summary>
		public static void Frames(int count, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < count && !QuitRequested; i++) Step(deltaTime);
		}

		/// <summary>Runs one frame of the given length.</summary>
		public static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			SceneManagement.SceneManager.ProcessPending();
			RunStarts();
			s_FixedAccumulator += Time.deltaTime;
			while (Time.fixedDeltaTime > 0f && s_FixedAccumulator >= Time.fixedDeltaTime)
			{
				s_FixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedTimeStep = true;
				Broadcast("FixedUpdate");
				RunCoroutines(Phase.FixedUpdate);
				Time.inFixedTimeStep = false;
			}
			Broadcast("Update");
			RunInvokes();
			RunCoroutines(Phase.Update);
			Broadcast("LateUpdate");
			RunCoroutines(Phase.EndOfFrame);
			ProcessDestroyQueue();
		}

		/// <summary>Destroys every object and forgets scenes, resources and time: a fresh engine for the next test.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_GameObjects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
			s_GameObjects.Clear(); s_Behaviours.Clear(); s_Loose.Clear(); s_DestroyQueue.Clear();
			SceneManagement.SceneManager.Clear();
			Resources.s_Registered.Clear();
			ActiveSceneData = new SceneData("", -1, null) { loaded = true };
			QuitRequested = false;
			s_FixedAccumulator = 0f;
			Time.Reset();
			PlayerPrefs.Reload();
			PhysicsAndPlatformState.Reset();
			Networking.NetworkStatics.Reset();
			Input.ResetInputAxes();
		}

		internal static void Register(GameObject go) { s_GameObjects.Add(go); }
		internal static void Register(MonoBehaviour mb) { s_Behaviours.Add(mb); }
		internal static void RegisterLoose(Object o) { s_Loose.Add(o); }
		internal static IEnumerable<GameObject> AllGameObjects() { return s_GameObjects.Where(g => !g.m_Destroyed).ToArray(); }
		internal static IEnumerable<Object> LooseObjects() { return s_Loose.Where(o => !o.m_Destroyed).ToArray(); }

		internal static MethodInfo FindMethod(Type type, string name)
		{
			var key = (type, name);
			if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
				if (found != null) break;
			}
			s_Methods[key] = found;
			return found;
		}

		/// <summary>Calls a message on an object if its script has it; an exception is logged and the frame goes on.</summary>
		internal static object Message(object target, string name, object arg = null)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException, target as Object); }
			return null;
		}

		internal static bool SendMessage(MonoBehaviour mb, string name, object arg)
		{
			if (FindMethod(mb.GetType(), name) == null) return false;
			Message(mb, name, arg);
			return true;
		}

		/// <summary>Brings Awake, OnEnable and OnDisable up to date for an object's tree after its activation changed.</summary>
		internal static void RefreshActivation(GameObject go)
		{
			if (go.m_Dormant || go.m_Destroyed) return;
			bool active = go.activeInHierarchy;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is Behaviour b) || c.m_Destroyed) continue;
				if (active && !b.m_Awoken)
				{
					b.m_Awoken = true;
					if (c is MonoBehaviour) Message(c, "Awake");
				}
				bool shouldRun = active && b.enabled && !go.m_Destroyed && b.m_Awoken;
				if (shouldRun && !b.m_EnabledState)
				{
					b.m_EnabledState = true;
					if (c is MonoBehaviour) Message(c, "OnEnable");
				}
				else if (!shouldRun && b.m_EnabledState)
				{
					b.m_EnabledState = false;
					if (c is MonoBehaviour) Message(c, "OnDisable");
				}
				if (!active && c is MonoBehaviour mb) mb.StopAllCoroutines();
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				RefreshActivation(child.gameObject);
		}

		/// <summary>Wakes a tree that was built dormant (a clone or a scene's objects).</summary>
		internal static void Wake(GameObject root)
		{
			foreach (Transform t in Descendants(root.transform)) t.gameObject.m_Dormant = false;
			RefreshActivation(root);
		}

		internal static IEnumerable<Transform> Descendants(Transform t)
		{
			yield return t;
			foreach (Transform c in t.m_Children.ToArray())
				foreach (Transform d in Descendants(c)) yield return d;
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 8; pass++)
			{
				// An object due to be destroyed this frame (as one that destroys itself in Awake) gets no Start, hence no later message.
				var pending = s_Behaviours.Where(b => !b.m_Started && b.m_EnabledState && !b.m_Destroyed && !s_DestroyQueue.Any(p => p.Value <= Time.time && (p.Key == b || p.Key == b.gameObject))).ToArray();
				if (pending.Length == 0) return;
				foreach (MonoBehaviour mb in pending)
				{
					if (mb.m_Started || !mb.m_EnabledState || mb.m_Destroyed) continue;
					mb.m_Started = true;
					object r = Message(mb, "Start");
					if (r is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_Started && mb.m_EnabledState && !mb.m_Destroyed) Message(mb, message);
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || mb.m_Invokes.Count == 0) continue;
				foreach (InvokeEntry entry in mb.m_Invokes.ToArray())
				{
					if (Time.time < entry.due || !mb.m_Invokes.Contains(entry)) continue;
					if (entry.repeat > 0f) entry.due += entry.repeat; else mb.m_Invokes.Remove(entry);
					if (FindMethod(mb.GetType(), entry.method) == null) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + entry.method + " couldn't be called.");
					else if (mb.m_EnabledState || entry.repeat <= 0f) Message(mb, entry.method);
				}
			}
		}

		static void RunCoroutines(Phase phase)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || mb.m_Coroutines.Count == 0) continue;
				foreach (Coroutine co in mb.m_Coroutines.ToArray())
					if (!co.m_Done && co.Ready(phase)) co.Step();
			}
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void ProcessDestroyQueue()
		{
			var due = s_DestroyQueue.Where(p => p.Value <= Time.time).ToArray();
			foreach (var p in due) s_DestroyQueue.Remove(p);
			foreach (var p in due) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) { go.m_ActiveSelf = false; RefreshActivation(go); go.m_ActiveSelf = true; }
				foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
				if (go.transform.parent != null) go.transform.parent.m_Children.Remove(go.transform);
				go.m_Destroyed = true;
				s_GameObjects.Remove(go);
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject?.m_Components.Remove(c);
			}
			else
			{
				if (obj is ScriptableObject) Message(obj, "OnDisable");
				if (obj is ScriptableObject) Message(obj, "OnDestroy");
				obj.m_Destroyed = true;
				s_Loose.Remove(obj);
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			if (c is Behaviour b)
			{
				if (b.m_EnabledState) { b.m_EnabledState = false; if (c is MonoBehaviour) Message(c, "OnDisable"); }
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					mb.m_Invokes.Clear();
					if (b.m_Awoken) Message(c, "OnDestroy");
					s_Behaviours.Remove(mb);
				}
			}
			c.m_Destroyed = true;
		}

		/// <summary>Destroys the root objects of a scene, those kept with DontDestroyOnLoad aside.</summary>
		internal static void UnloadScene(SceneData scene)
		{
			foreach (GameObject go in s_GameObjects.Where(g => g.transform.parent == null && g.m_Scene == scene).ToArray())
				DestroyNow(go);
		}

		internal static IEnumerable<GameObject> RootsOf(SceneData scene)
		{
			return s_GameObjects.Where(g => !g.m_Destroyed && g.transform.parent == null && g.m_Scene == scene).ToArray();
		}

		/// <summary>Sends OnApplicationPause or OnApplicationQuit to every script.</summary>
		public static void SendApplicationMessage(string message, object arg = null)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed) Message(mb, message, arg);
		}
	}
}
