/*
 * Serializable pair linking a theme name string to its sprite.
 */
using UnityEngine;
using System;

[Serializable]
public struct ThemedImageEntry
{
	public String theme;
    public Sprite themedSprite;
}
