using System.Collections;
using UnityEngine;

namespace Utils
{
	public static class CoroutineUtils
	{
		/// <summary>
		/// Waits the given seconds of real time, so the wait is the same in slow motion and while
		/// the game is paused with timeScale 0. Run it with StartCoroutine.
		/// </summary>
		public static IEnumerator WaitForUnscaledSeconds(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds;
			while (Time.realtimeSinceStartup < end)
			{
				yield return null;
			}
		}
	}
}
