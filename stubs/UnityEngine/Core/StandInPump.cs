// Stand-in for the Unity engine: a hidden, kept-alive object whose Update runs work on the main thread between script callbacks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Runs queued work on the main thread, once per frame during the Update phase (web results, store, sign-in and remote-settings callbacks).</summary>
	internal sealed class StandInPump : MonoBehaviour
	{
		static StandInPump s_Instance;
		[NonSerialized] readonly List<Func<bool>> m_Work = new List<Func<bool>>();

		static StandInPump Instance
		{
			get
			{
				if (s_Instance == null)
				{
					var go = new GameObject("[Engine stand-in pump]") { hideFlags = HideFlags.HideAndDontSave };
					DontDestroyOnLoad(go);
					s_Instance = go.AddComponent<StandInPump>();
					if (go.m_Dormant) Engine.Wake(go);
				}
				return s_Instance;
			}
		}

		/// <summary>Runs the action once, on the next frame.</summary>
		internal static void NextFrame(Action action)
		{
			int queuedIn = Time.frameCount;
			Instance.m_Work.Add(() => { if (Time.frameCount == queuedIn) return false; action(); return true; });
		}

		/// <summary>Calls the poll every frame until it answers true.</summary>
		internal static void Poll(Func<bool> poll) { Instance.m_Work.Add(poll); }

		void Update()
		{
			foreach (Func<bool> work in m_Work.ToArray())
			{
				bool finished = true;
				try { finished = work(); }
				catch (Exception e) { Debug.LogException(e); }
				if (finished) m_Work.Remove(work);
			}
		}
	}
}
