// Stand-in for the Unity engine: UnityEvent and its runtime listeners (no persistent, inspector-made calls exist here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] readonly List<Delegate> m_Listeners = new List<Delegate>();
		[NonSerialized] readonly Dictionary<int, UnityEventCallState> m_PersistentStates = new Dictionary<int, UnityEventCallState>();

		/// <summary>Always 0: the stand-in has no listeners set up in the inspector.</summary>
		public int GetPersistentEventCount() { return 0; }
		/// <summary>Kept for the persistent listener at that index; there are none, so nothing else changes.</summary>
		public void SetPersistentListenerState(int index, UnityEventCallState state) { m_PersistentStates[index] = state; }
		/// <summary>Removes the listeners added at run time.</summary>
		public void RemoveAllListeners() { m_Listeners.Clear(); }

		internal void Add(Delegate d) { if (d != null) m_Listeners.Add(d); }
		internal void Remove(Delegate d) { int i = m_Listeners.LastIndexOf(d); if (i >= 0) m_Listeners.RemoveAt(i); }

		/// <summary>Calls a snapshot of the listeners; an exception in one is logged and the others still run.</summary>
		internal void InvokeAll(Action<Delegate> call)
		{
			foreach (Delegate d in m_Listeners.ToArray())
			{
				try { call(d); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { InvokeAll(d => ((UnityAction)d)()); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { InvokeAll(d => ((UnityAction<T0>)d)(arg0)); }
	}
}
