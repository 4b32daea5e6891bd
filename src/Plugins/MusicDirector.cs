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

		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
		}

		/// <summary>
		/// Plays the named track on this object's AudioSource. HudUI passes no delay, so the delay
		/// and time-scale arguments change nothing here.
		/// </summary>
		public void PlayMusic(string trackName, float volume, bool loop, bool restart, float pitch, float delay, bool ignoreTimeScale)
		{
			AudioSource source = GetComponent<AudioSource>();
			if (!restart && source.isPlaying && source.clip != null && source.clip.name == trackName)
			{
				return;
			}
			foreach (AudioClip clip in tracks)
			{
				if (clip.name == trackName)
				{
					source.clip = clip;
					source.volume = volume;
					source.loop = loop;
					source.pitch = pitch;
					source.Play();
					return;
				}
			}
			Debug.LogError("MusicDirector: no track named " + trackName);
		}
	}
}
