// Stand-in for the Unity engine: ParticleSystem, its modules and ParticleSystemRenderer as data holders (play state kept, no particle simulated).
using System;

namespace UnityEngine
{
	/// <summary>Keeps its settings and its play state; no particle is ever simulated, so particleCount stays 0.
	/// Playing runs on game time: a system that does not loop stops by itself once duration plus the start lifetime has passed.</summary>
	public sealed class ParticleSystem : Component
	{
		// Settings (copied by Instantiate).
		[SerializeField] float m_Duration = 5f;
		[SerializeField] bool m_Loop = true;
		[SerializeField] MinMaxCurve m_StartSpeed = 5f;
		[SerializeField] MinMaxCurve m_StartSize = 1f;
		[SerializeField] MinMaxCurve m_StartLifetime = 5f;
		[SerializeField] MinMaxGradient m_StartColor = Color.white;
		[SerializeField] int m_MaxParticles = 1000;
		[SerializeField] bool m_EmissionEnabled = true;
		[SerializeField] MinMaxCurve m_RateOverTime = 10f;
		[SerializeField] bool m_TrailsEnabled;

		// Play state.
		[NonSerialized] bool m_Playing;
		[NonSerialized] bool m_Paused;
		[NonSerialized] float m_Elapsed;    // seconds of playback before m_Since
		[NonSerialized] float m_Since;      // Time.time when the clock last resumed

		float Elapsed { get { return m_Elapsed + (m_Playing && !m_Paused ? Time.time - m_Since : 0f); } }
		bool Finished { get { return !m_Loop && Elapsed >= m_Duration + m_StartLifetime.constantMax; } }

		public bool isPlaying { get { return m_Playing && !m_Paused && !Finished; } }
		public int particleCount { get { return 0; } }
		public float time
		{
			get { float t = Elapsed; return m_Loop && m_Duration > 0f ? t % m_Duration : Mathf.Min(t, m_Duration); }
			set { m_Elapsed = value; m_Since = Time.time; }
		}

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public TrailModule trails { get { return new TrailModule(this); } }

		// The properties the engine kept from before the modules.
		public float duration { get { return m_Duration; } }
		public float startSpeed { get { return m_StartSpeed.constant; } set { m_StartSpeed = value; } }
		public float startSize { get { return m_StartSize.constant; } set { m_StartSize = value; } }
		public float startLifetime { get { return m_StartLifetime.constant; } set { m_StartLifetime = value; } }
		public Color startColor { get { return m_StartColor.color; } set { m_StartColor = value; } }
		public int maxParticles { get { return m_MaxParticles; } set { m_MaxParticles = Math.Max(0, value); } }
		public bool enableEmission { get { return m_EmissionEnabled; } set { m_EmissionEnabled = value; } }
		public float emissionRate { get { return m_RateOverTime.constant; } set { m_RateOverTime = value; } }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (ps.isPlaying) continue;
				if (!ps.m_Playing || ps.Finished) ps.m_Elapsed = 0f;
				ps.m_Playing = true;
				ps.m_Paused = false;
				ps.m_Since = Time.time;
			}
		}

		/// <summary>
		/// Resets the clock, so IsAlive turns false at once. In Unity the default stop only halts
		/// emission, and the system stays alive while emitted particles remain.
		/// </summary>
		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) { ps.m_Playing = ps.m_Paused = false; ps.m_Elapsed = 0f; }
		}

		/// <summary>
		/// Emits nothing here, unlike Unity, where Emit spawns count particles at once.
		/// </summary>
		public void Emit(int count) { }

		/// <summary>Moves the playback clock on by t seconds and leaves the system paused, as the engine does.</summary>
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				float start = restart ? 0f : ps.Elapsed;
				ps.m_Playing = ps.m_Paused = true;
				ps.m_Elapsed = start + t;
			}
		}

		public bool IsAlive(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				if (ps.m_Playing && !ps.Finished) return true;
			return false;
		}

		/// <summary>
		/// Gives 0 and fills nothing in this stub. In Unity it copies the live particles into the
		/// array and returns how many it copied.
		/// </summary>
		public int GetParticles(Particle[] particles) { return 0; }
		/// <summary>
		/// Ignored here. Unity replaces the live particles with the first size entries.
		/// </summary>
		public void SetParticles(Particle[] particles, int size) { }

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren && gameObject != null ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		public struct MainModule
		{
			readonly ParticleSystem m_System;
			internal MainModule(ParticleSystem system) { m_System = system; }
			public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = Mathf.Max(0.05f, value); } }
			public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
			/// <summary>False makes the system stop by itself after duration plus the start lifetime.</summary>
			public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem m_System;
			internal EmissionModule(ParticleSystem system) { m_System = system; }
			public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
			public MinMaxCurve rate { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value; } }
		}

		public struct TrailModule
		{
			readonly ParticleSystem m_System;
			internal TrailModule(ParticleSystem system) { m_System = system; }
			public bool enabled { get { return m_System.m_TrailsEnabled; } set { m_System.m_TrailsEnabled = value; } }
		}

		[Serializable]
		public struct MinMaxCurve
		{
			public float constantMax, curveMultiplier;
			public MinMaxCurve(float constant) { constantMax = constant; curveMultiplier = 1f; }
			public float constant { get { return constantMax; } set { constantMax = value; } }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		[Serializable]
		public struct MinMaxGradient
		{
			public Color color;
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float rotation { get; set; }
			public float remainingLifetime { get; set; }
		}
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
		public Material trailMaterial { get; set; }
	}
}
