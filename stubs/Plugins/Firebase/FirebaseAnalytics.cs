// Stand-in for Firebase Analytics: events and user properties kept in memory and logged; nothing is sent.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
	/// <summary>Logs events and user properties while collection is enabled (the default).</summary>
	public static class FirebaseAnalytics
	{
		static bool s_CollectionEnabled = true;
		static readonly List<KeyValuePair<string, IReadOnlyDictionary<string, object>>> s_Events = new List<KeyValuePair<string, IReadOnlyDictionary<string, object>>>();
		static readonly Dictionary<string, string> s_UserProperties = new Dictionary<string, string>();

		/// <summary>The events logged so far, oldest first: name and parameters (name to string, long or double).</summary>
		public static IReadOnlyList<KeyValuePair<string, IReadOnlyDictionary<string, object>>> LoggedEvents { get { return s_Events.AsReadOnly(); } }
		/// <summary>The user properties currently set.</summary>
		public static IReadOnlyDictionary<string, string> UserProperties { get { return new ReadOnlyDictionary<string, string>(s_UserProperties); } }

		/// <summary>While disabled, events and user properties are dropped.</summary>
		public static void SetAnalyticsCollectionEnabled(bool enabled)
		{
			s_CollectionEnabled = enabled;
			Debug.Log("[Firebase Analytics] collection " + (enabled ? "enabled" : "disabled"));
		}

		/// <summary>Sets the user property; a null value clears it.</summary>
		public static void SetUserProperty(string name, string property)
		{
			if (!s_CollectionEnabled) return;
			if (property == null) s_UserProperties.Remove(name); else s_UserProperties[name] = property;
			Debug.Log("[Firebase Analytics] user property " + name + " = " + (property ?? "(cleared)"));
		}

		public static void LogEvent(string name, params Parameter[] parameters)
		{
			if (!s_CollectionEnabled) return;
			var values = new Dictionary<string, object>();
			foreach (Parameter p in parameters ?? new Parameter[0])
				if (p != null) values[p.m_Name] = p.m_Value;
			s_Events.Add(new KeyValuePair<string, IReadOnlyDictionary<string, object>>(name, new ReadOnlyDictionary<string, object>(values)));
			Debug.Log("[Firebase Analytics] event " + name + " {" + string.Join(", ", values.Select(kv => kv.Key + "=" + kv.Value)) + "}");
		}
	}

	/// <summary>An event parameter: a name with a string, integer (long) or floating-point (double) value.</summary>
	public class Parameter
	{
		internal readonly string m_Name;
		internal readonly object m_Value;

		public Parameter(string parameterName, string parameterValue) { m_Name = parameterName; m_Value = parameterValue; }
		public Parameter(string parameterName, long parameterValue) { m_Name = parameterName; m_Value = parameterValue; }
		public Parameter(string parameterName, double parameterValue) { m_Name = parameterName; m_Value = parameterValue; }
	}
}
