using System.Collections;
using UnityEngine;

namespace Plugins
{
	/// <summary>
	/// Adaptive music player: plays named tracks from its inspector list on its own AudioSource and
	/// is told how many sudden-death seconds remain. instance is set by the first MusicDirector to
	/// wake; nothing in the game creates one, so instance stays null and HudUI skips its calls.
	/// </summary>
	public class MusicDirector : MonoBehaviour
	{
		public static MusicDirector instance;

		/// <summary>
		/// Seconds left before sudden death, as counted down by the HUD.
		/// </summary>
		public uint suddenDeathTimerSecondsLeft;

		public AudioClip[] tracks;

		private AudioSource _source;
		private string _currentTrack;

		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
			_source = GetComponent<AudioSource>();
			if (_source == null)
			{
				_source = gameObject.AddComponent<AudioSource>();
			}
		}

		private void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		/// <summary>
		/// Plays the track named trackName after delay seconds (real seconds when ignoreTimeScale).
		/// The track already playing goes on unless restart is set.
		/// </summary>
		public void PlayMusic(string trackName, float volume, bool loop, bool restart, float pitch, float delay, bool ignoreTimeScale)
		{
			if (!restart && trackName == _currentTrack && _source.isPlaying)
			{
				return;
			}

			AudioClip clip = null;
			for (int i = 0; tracks != null && i < tracks.Length; i++)
			{
				if (tracks[i] != null && tracks[i].name == trackName)
				{
					clip = tracks[i];
					break;
				}
			}
			if (clip == null)
			{
				Debug.LogError("MusicDirector: no track named " + trackName);
				return;
			}

			StopAllCoroutines();
			StartCoroutine(Play(clip, volume, loop, pitch, delay, ignoreTimeScale));
		}

		private IEnumerator Play(AudioClip clip, float volume, bool loop, float pitch, float delay, bool ignoreTimeScale)
		{
			if (delay > 0f)
			{
				if (ignoreTimeScale)
					yield return new WaitForSecondsRealtime(delay);
				else
					yield return new WaitForSeconds(delay);
			}
			_source.Stop();
			_source.clip = clip;
			_source.volume = volume;
			_source.loop = loop;
			_source.pitch = pitch;
			_source.Play();
			_currentTrack = clip.name;
		}
	}
}
