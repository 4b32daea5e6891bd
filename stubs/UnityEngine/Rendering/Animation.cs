// Stand-in for the Unity engine: Animator (parameters and current state kept, nothing animated), its controllers and clips.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Keeps its parameters and the state last played. No transition runs and no property is animated;
	/// the state's normalized time follows game time against the length of the controller clip named like the state.</summary>
	public sealed class Animator : Behaviour
	{
		[NonSerialized] Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
		[NonSerialized] bool m_HasState;
		[NonSerialized] string m_StateName;
		[NonSerialized] int m_StateHash;
		[NonSerialized] float m_StateStart;
		[NonSerialized] float m_StateOffset;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;

		public static int StringToHash(string name) { return Crc32(name ?? ""); }

		public void SetBool(string name, bool value) { m_Parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_Parameters[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return m_Parameters.TryGetValue(id, out object v) && v is bool b && b; }
		/// <summary>Sets the trigger; nothing consumes it, so it stays set (GetBool reads it) until ResetTrigger.</summary>
		public void SetTrigger(string name) { m_Parameters[StringToHash(name)] = true; }
		public void ResetTrigger(string name) { m_Parameters[StringToHash(name)] = false; }

		/// <summary>Starts the named state (or the state with that hash) at the given normalized time; -1 keeps the current time.</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			EnterState(stateName, StringToHash(stateName), normalizedTime);
		}
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			bool same = m_HasState && (stateNameHash == m_StateHash || stateNameHash == StringToHash(LayerPrefix + m_StateName));
			EnterState(same ? m_StateName : null, same ? m_StateHash : stateNameHash, normalizedTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			string name = m_HasState ? m_StateName : DefaultStateName();
			int hash = m_HasState ? m_StateHash : StringToHash(name ?? "");
			float length = ClipLength(name);
			float t = m_HasState ? m_StateOffset * length + (Time.time - m_StateStart) * speed : Time.time * speed;
			return new AnimatorStateInfo(name, hash, length, length > 0f ? t / length : 0f);
		}

		const string LayerPrefix = "Base Layer.";

		void EnterState(string name, int hash, float normalizedTime)
		{
			float keep = m_HasState && float.IsNegativeInfinity(normalizedTime) && hash == m_StateHash ? GetCurrentAnimatorStateInfo(0).normalizedTime : 0f;
			m_HasState = true;
			m_StateName = name;
			m_StateHash = hash;
			m_StateStart = Time.time;
			m_StateOffset = float.IsNegativeInfinity(normalizedTime) || normalizedTime < 0f ? keep : normalizedTime;
		}

		string DefaultStateName()
		{
			AnimationClip[] clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
			return clips != null && clips.Length > 0 && clips[0] != null ? clips[0].name : null;
		}

		float ClipLength(string stateName)
		{
			if (stateName == null || runtimeAnimatorController == null) return 0f;
			foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
				if (clip != null && clip.name == stateName) return clip.length;
			return 0f;
		}

		static uint[] s_Table;
		static int Crc32(string text)
		{
			if (s_Table == null)
			{
				var table = new uint[256];
				for (uint i = 0; i < 256; i++)
				{
					uint c = i;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[i] = c;
				}
				s_Table = table;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(text)) crc = s_Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return unchecked((int)~crc);
		}

		internal static int FullPathHash(string stateName) { return StringToHash(LayerPrefix + stateName); }
	}

	public struct AnimatorStateInfo
	{
		readonly string m_Name;
		readonly int m_Hash;
		readonly float m_Length, m_NormalizedTime;

		internal AnimatorStateInfo(string name, int hash, float length, float normalizedTime)
		{
			m_Name = name; m_Hash = hash; m_Length = length; m_NormalizedTime = normalizedTime;
		}

		/// <summary>True for the state's name or its "Layer.State" path.</summary>
		public bool IsName(string name)
		{
			if (m_Name != null) return name == m_Name || name == "Base Layer." + m_Name;
			return Animator.StringToHash(name) == m_Hash || Animator.FullPathHash(name) == m_Hash;
		}
		public int fullPathHash { get { return m_Name != null ? Animator.FullPathHash(m_Name) : m_Hash; } }
		public float length { get { return m_Length; } }
		public float normalizedTime { get { return m_NormalizedTime; } }
	}

	/// <summary>An animator controller asset: only the clips it uses are kept.</summary>
	public class RuntimeAnimatorController : Object
	{
		[SerializeField] AnimationClip[] m_Clips = new AnimationClip[0];
		public RuntimeAnimatorController() { }
		/// <summary>The first clip stands for the default state.</summary>
		public RuntimeAnimatorController(params AnimationClip[] clips) { m_Clips = clips ?? new AnimationClip[0]; }
		public AnimationClip[] animationClips { get { return m_Clips; } }
	}

	public sealed class AnimatorOverrideController : RuntimeAnimatorController
	{
		public AnimatorOverrideController() { }
		public AnimatorOverrideController(params AnimationClip[] clips) : base(clips) { }
	}

	public sealed class AnimationClip : Object
	{
		public AnimationClip() { }
		public float length { get; set; }
	}
}
