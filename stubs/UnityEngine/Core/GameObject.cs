// Stand-in for the Unity engine: GameObject, its components, activation and lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_Dormant;
		[NonSerialized] internal SceneData m_Scene;
		[NonSerialized] Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components) : this(name, false, components) { }

		internal GameObject(string name, bool dormant, params Type[] components)
		{
			this.name = name;
			m_Dormant = dormant || Engine.BuildingScene != null;
			m_Scene = Engine.BuildingScene ?? Engine.ActiveSceneData;
			bool rect = components.Contains(typeof(RectTransform));
			m_Transform = rect ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.Register(this);
			foreach (Type t in components)
				if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
			if (!m_Dormant) Engine.RefreshActivation(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return !m_Destroyed && m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); } }
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool isStatic { get; set; }
		public SceneManagement.Scene scene { get { return new SceneManagement.Scene(transform.root.gameObject.m_Scene); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.RefreshActivation(this);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform))
				return type == typeof(RectTransform) ? ReplaceTransformWithRect() : m_Transform;
			if (type.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(type) != null)
			{
				Debug.LogWarning("Can't add component '" + type.Name + "' to " + name + " because such a component is already added to the game object!");
				return null;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			if (Engine.BuildingScene != null) Cloner.FillSerializedDefaults(c);
			m_Components.Add(c);
			if (type.IsSubclassOf(typeof(MonoBehaviour))) Engine.Register((MonoBehaviour)c);
			if (!m_Dormant) Engine.RefreshActivation(this);
			return c;
		}

		internal Component AddComponentDormant(Type type)
		{
			Component c = type == typeof(RectTransform) ? ReplaceTransformWithRect() : type == typeof(Transform) ? m_Transform : (Component)Activator.CreateInstance(type, true);
			if (c is Transform) return c;
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour mb) Engine.Register(mb);
			return c;
		}

		RectTransform ReplaceTransformWithRect()
		{
			if (m_Transform is RectTransform r) return r;
			var rect = new RectTransform();
			rect.m_GameObject = this;
			m_Transform.CopyTo(rect);
			m_Components[0] = rect;
			m_Transform = rect;
			return rect;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type) { return m_Components.FirstOrDefault(c => c.GetType().Name == type); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
		public Component[] GetComponents(Type type) { return m_Components.Where(type.IsInstanceOfType).ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return ComponentsInChildren(type, includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return ComponentsInChildren(type, includeInactive).ToArray(); }

		internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) yield return c;
			foreach (Transform child in m_Transform.m_Children.ToArray())
				foreach (Component c in child.gameObject.ComponentsInChildren(type, includeInactive))
					yield return c;
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		/// <summary>
		/// Inactive objects are searched too. Unity's overload without includeInactive returns only
		/// components found on active objects.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		/// <summary>
		/// includeInactive is ignored, so components of inactive objects are always returned. In
		/// Unity the default false leaves them out.
		/// </summary>
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (Transform t = m_Transform; t != null; t = t.parent)
				list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (MonoBehaviour mb in m_Components.OfType<MonoBehaviour>().ToArray())
				received |= Engine.SendMessage(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		/// <summary>
		/// options is ignored, so finding no receiver logs no error even with RequireReceiver.
		/// Unity logs one in that case.
		/// </summary>
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (MonoBehaviour mb in ComponentsInChildren(typeof(MonoBehaviour), false).ToArray())
				Engine.SendMessage((MonoBehaviour)mb, methodName, parameter);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in Engine.AllGameObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
				{
					Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		/// <summary>
		/// No list of defined tags is kept, so an unknown tag gives null here. Unity throws for a
		/// tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.AllGameObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		/// <summary>
		/// Only a MeshRenderer is added. Unity's primitive also gets a MeshFilter and a collider.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString(), typeof(MeshRenderer)); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
