// Stand-in for the Unity engine: AudioSource, AudioClip and the audio mixer as data holders (play state kept, nothing is heard).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	/// <summary>Keeps its settings and play state. Playback runs on real (unscaled) time: a clip that does not loop
	/// stops by itself once its length, divided by the pitch, has passed. A disabled or inactive source is not playing.</summary>
	public sealed class AudioSource : Behaviour
	{
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_Start;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float panStereo { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || clip == null || !Active) return false;
				if (loop || pitch == 0f) return true;
				return (Time.unscaledTime - m_Start) * Mathf.Abs(pitch) < clip.length;
			}
		}

		bool Active { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

		public void Play()
		{
			if (clip == null || !Active) return;
			m_Playing = true;
			m_Start = Time.unscaledTime;
		}
		public void Stop() { m_Playing = false; }
		/// <summary>Plays the clip over whatever plays; it does not change isPlaying or clip.</summary>
		public void PlayOneShot(AudioClip clip) { }
	}

	public sealed class AudioClip : Object
	{
		public int samples { get; private set; }
		[SerializeField] int m_Channels = 1;
		public int frequency { get; private set; } = 44100;
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, m_Channels = channels, frequency = frequency };
		}
	}
}

namespace UnityEngine.Audio
{
	/// <summary>A mixer asset: its groups (children of "Master") and the values of its exposed parameters.</summary>
	public sealed class AudioMixer : Object
	{
		[SerializeField] AudioMixerGroup[] m_Groups;
		[SerializeField] List<string> m_ParameterNames = new List<string>();
		[SerializeField] List<float> m_ParameterValues = new List<float>();

		/// <summary>A mixer with a "Master" group and the named groups under it.</summary>
		public AudioMixer(params string[] groupNames)
		{
			var groups = new List<AudioMixerGroup> { new AudioMixerGroup("Master", "Master") };
			foreach (string g in groupNames ?? new string[0])
				if (g != "Master") groups.Add(new AudioMixerGroup(g, "Master/" + g));
			m_Groups = groups.ToArray();
		}

		/// <summary>The groups whose path ("Master/FX") contains the given sub-path.</summary>
		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			var found = new List<AudioMixerGroup>();
			foreach (AudioMixerGroup g in m_Groups)
				if (string.IsNullOrEmpty(subPath) || g.m_Path.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) >= 0) found.Add(g);
			return found.ToArray();
		}

		/// <summary>Sets an exposed parameter; every name counts as exposed here.</summary>
		public bool SetFloat(string name, float value)
		{
			int i = m_ParameterNames.IndexOf(name);
			if (i < 0) { m_ParameterNames.Add(name); m_ParameterValues.Add(value); }
			else m_ParameterValues[i] = value;
			return true;
		}

		/// <summary>The value last set for the parameter; false if it was never set.</summary>
		public bool GetFloat(string name, out float value)
		{
			int i = m_ParameterNames.IndexOf(name);
			value = i < 0 ? 0f : m_ParameterValues[i];
			return i >= 0;
		}
	}

	public sealed class AudioMixerGroup : Object
	{
		[NonSerialized] internal string m_Path;
		internal AudioMixerGroup(string name, string path) { this.name = name; m_Path = path; }
	}
}
