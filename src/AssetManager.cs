/*
 * Indexes the Inspector-assigned spriteReferences by name during OnAwake so GetSprite can find
 * them; on a duplicate name the first sprite is kept.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;

/// <summary>
/// Should be used when referencing visual assets
/// </summary>
public class AssetManager : SingletonBase<AssetManager>
{
	public Sprite[] spriteReferences;

	private Dictionary<string, Sprite> spritesDictionary;

	protected override void OnAwake()
	{
		Sprite[] sprites = spriteReferences;

		spritesDictionary = new Dictionary<string, Sprite>(sprites.Length);

		for (int i = 0; i < sprites.Length; i++)
		{
			if (!spritesDictionary.ContainsKey(sprites[i].name))
			{
				spritesDictionary.Add(sprites[i].name, sprites[i]);
			}
			else
			{
				Debug.LogError("ERROR!: dictionary already has entry for " + sprites[i].name);
				// Pauses the editor on a duplicate name.
				Debug.Break();
			}
		}
	}

	public Sprite GetSprite(string spriteName)
	{
		// Throws KeyNotFoundException for names not in spriteReferences.
		return spritesDictionary[spriteName];
	}
}
