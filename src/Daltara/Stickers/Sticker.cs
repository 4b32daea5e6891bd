using System.Collections.Generic;
using UnityEngine;

namespace Daltara.Stickers
{
	/// <summary>
	/// Sticker asset that holds all frames for one sticker animation
	/// </summary>
	public class Sticker : ScriptableObject
	{
		public string Name;
		public int Repetitions;
		public int Index;
		public List<Texture2D> Frames;

		//Anything lower than 15 on iOS will create stutter in the animation. Don't change this.
		public int Fps = 15;
		public bool Sequence;

		/// <summary>
		/// Copy stickerdata over to this Sticker from given object
		/// </summary>
		/// <param name="sticker">The sticker that should be copied</param>
		/// <param name="i">Index</param>
		public void CopyFrom(Sticker sticker, int i)
		{
			// Sets both the Unity object name and Name so they match.
			name = sticker.Name;
			Name = sticker.Name;
			Fps = sticker.Fps;
			Repetitions = sticker.Repetitions;
			// Index comes from the caller and is not copied from the source sticker.
			Index = i;
			Sequence = sticker.Sequence;
			// Shares the source's list instead of copying it, so changes to the list show in both
			// stickers.
			Frames = sticker.Frames;
		}
	}
}
