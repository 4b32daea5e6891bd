// Stand-in for Unity Standard Assets CrossPlatformInput: named virtual axes that scripts register, update and read.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, VirtualAxis> s_Axes = new Dictionary<string, VirtualAxis>();

		/// <summary>Registers the axis under its name; a name already registered keeps its axis (and an error is logged).</summary>
		public static void RegisterVirtualAxis(VirtualAxis axis)
		{
			if (s_Axes.ContainsKey(axis.name)) Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
			else s_Axes.Add(axis.name, axis);
		}

		/// <summary>The value last given to the registered axis of that name, 0 if none is registered.</summary>
		public static float GetAxis(string name)
		{
			return s_Axes.TryGetValue(name, out VirtualAxis axis) ? axis.GetValue : 0f;
		}

		public class VirtualAxis
		{
			float m_Value;

			public string name { get; private set; }

			public VirtualAxis(string name) { this.name = name; }

			/// <summary>Unregisters whichever axis is registered under this name.</summary>
			public void Remove() { s_Axes.Remove(name); }

			public void Update(float value) { m_Value = value; }

			public float GetValue { get { return m_Value; } }
		}
	}
}
