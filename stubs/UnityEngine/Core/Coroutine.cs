// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal string m_MethodName;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Waiting;
		internal float m_WaitUntil;
		internal bool m_Done;
		int m_YieldFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Root = routine;
			m_Stack.Push(routine);
		}

		internal void Stop()
		{
			m_Done = true;
			m_Owner.m_Coroutines.Remove(this);
		}

		/// <summary>True when the coroutine may run on in the given phase.</summary>
		internal bool Ready(Engine.Phase phase)
		{
			object w = m_Waiting;
			if (phase != Engine.Phase.EndOfFrame && Time.frameCount <= m_YieldFrame) return false;
			if (w == null) return phase == Engine.Phase.Update;
			if (w is WaitForEndOfFrame) return phase == Engine.Phase.EndOfFrame;
			if (w is WaitForFixedUpdate) return phase == Engine.Phase.FixedUpdate;
			if (phase != Engine.Phase.Update) return false;
			if (w is WaitForSeconds) return Time.time >= m_WaitUntil;
			if (w is Coroutine c) return c.m_Done;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		internal void Step()
		{
			m_Waiting = null;
			while (!m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e, m_Owner);
					Stop();
					return;
				}
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					m_Stack.Push(nested);
					continue;
				}
				m_Waiting = y;
				m_YieldFrame = Time.frameCount;
				if (y is WaitForSeconds ws) m_WaitUntil = Time.time + ws.m_Seconds;
				return;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_Until = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (m_Until < 0f) m_Until = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup < m_Until) return true;
				m_Until = -1f;
				return false;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal Action m_Activate;
		internal bool m_Done;
		internal float m_Progress;
		internal bool m_Scheduled;

		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Progress; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
		/// <summary>
		/// Handlers run only from Complete, so a handler added after the operation has finished is
		/// never called. Unity calls such a handler at once.
		/// </summary>
		public event Action<AsyncOperation> completed;

		internal void Complete()
		{
			m_Progress = 1f;
			m_Done = true;
			completed?.Invoke(this);
		}
	}
}
