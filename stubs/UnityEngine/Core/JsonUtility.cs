// Stand-in for the Unity engine: JsonUtility over System.Text.Json, with public and [SerializeField] fields as the engine serializes them.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_Options = Create(false);
		static readonly JsonSerializerOptions s_Pretty = Create(true);

		static JsonSerializerOptions Create(bool indented)
		{
			var resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(UnityFields);
			return new JsonSerializerOptions { WriteIndented = indented, TypeInfoResolver = resolver, IncludeFields = true, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
		}

		static void UnityFields(JsonTypeInfo info)
		{
			// Dictionaries, lists and other non-object kinds keep System.Text.Json's default
			// handling here, so a Dictionary is written and read, unlike Unity's JsonUtility,
			// which skips dictionary fields.
			if (info.Kind != JsonTypeInfoKind.Object) return;
			info.Properties.Clear();
			for (Type t = info.Type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Fields holding a UnityEngine.Object are dropped entirely here, unlike Unity,
					// which writes such references as instance IDs.
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					FieldInfo field = f;
					JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
					p.Get = field.GetValue;
					p.Set = field.SetValue;
					info.Properties.Add(p);
				}
			}
		}

		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_Pretty : s_Options);
		}
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			return JsonSerializer.Deserialize(json, type, s_Options);
		}
	}
}
