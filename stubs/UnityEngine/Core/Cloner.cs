// Stand-in for the Unity engine: Instantiate's copy of an object tree, its serialized fields, references inside the tree re-pointed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Assembly s_Engine = typeof(Object).Assembly;
		sealed class Skip { }
		static readonly object s_Skip = new Skip();

		sealed class RefComparer : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (ReferenceEquals(original, null) || original.m_Destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>(new RefComparer());
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = original is ScriptableObject ? ScriptableObject.CreateInstance(original.GetType()) : (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = CreateTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			root.name = source.name + "(Clone)";
			Transform t = root.transform;
			if (parent != null)
			{
				t.SetParent(parent, worldPositionStays);
				root.m_Scene = parent.root.gameObject.m_Scene;
			}
			if (position.HasValue) t.position = position.Value;
			if (rotation.HasValue) t.rotation = rotation.Value;
			if (Engine.BuildingScene == null || (parent != null && !parent.gameObject.m_Dormant)) Engine.Wake(root);
			return map[original];
		}

		static GameObject CreateTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, true);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.m_ActiveSelf = source.m_ActiveSelf;
			map[source] = copy;
			foreach (Component c in source.m_Components)
			{
				if (c.m_Destroyed) continue;
				map[c] = c is Transform ? (c is RectTransform ? copy.AddComponentDormant(typeof(RectTransform)) : copy.transform) : copy.AddComponentDormant(c.GetType());
			}
			foreach (Transform child in source.transform.m_Children)
			{
				GameObject childCopy = CreateTree(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f)) continue;
					object value = CloneValue(f.GetValue(from), map, depth);
					if (value != s_Skip) f.SetValue(to, value);
				}
			}
		}

		/// <summary>What loading a scene gives the serialized fields the inspector left unassigned: empty strings, arrays
		/// and lists, and a new instance of a serializable class; object references stay null.</summary>
		internal static void FillSerializedDefaults(object target, int depth = 0)
		{
			for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				if (t.Assembly == s_Engine) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f) || f.GetValue(target) != null) continue;
					object value = SerializedDefault(f.FieldType, depth);
					if (value != null) f.SetValue(target, value);
				}
			}
		}

		static object SerializedDefault(Type type, int depth)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray) return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			if (depth > 6 || !type.IsClass || type.IsAbstract || typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)
				|| !type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly
				|| type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return null;
			object value = Activator.CreateInstance(type, true);
			FillSerializedDefaults(value, depth + 1);
			return value;
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsLiteral) return false;
			if (f.DeclaringType.Assembly == s_Engine) return true;
			return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null reference stays null in the copy. Unity's serializer does not keep null for
			// such fields, so after its Instantiate a null string, array or List field comes back
			// empty, and a null field of a serializable class comes back as a new instance.
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type type = value.GetType();
			if (type.IsValueType || value is string) return value;
			if (depth > 10) return s_Skip;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object v = CloneValue(array.GetValue(i), map, depth + 1);
					copy.SetValue(v == s_Skip ? null : v, i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object v = CloneValue(item, map, depth + 1);
					copy.Add(v == s_Skip ? null : v);
				}
				return copy;
			}
			if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly || value is Delegate)
				return s_Skip;
			object clone = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, clone, map, depth + 1);
			return clone;
		}
	}
}
