/*
 * A two-state button enum and serializable structs that pair a rarity or mission theme with the
 * sprites used to draw calendar slots and mission cards. Because the structs are marked
 * System.Serializable, their fields can be set in the Unity Inspector, where the Header attributes
 * group them.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;

public enum ButtonStateID
{
		Available		= 0,
		NotAvailable	= 1
}

[System.Serializable]
public struct DACalendarSlotSprites
{
	/// <summary>
	/// Identifies which rarity these default and selected sprite sets belong to.
	/// </summary>
	public Rarity rarity;

	[Header("Default Sprite State")]
	public Sprite defaultSprite;	
	public SpriteState defaultSpriteState;

	[Header("Selected Sprite State")]
	public Sprite selectedSprite;	
	public SpriteState selectedSpriteState;
}

[System.Serializable]
public struct DaCalendarSlotMissionThemeSprites
{
    /// <summary>
    /// Identifies which mission theme this icon belongs to.
    /// </summary>
    public MissionTheme missionTheme;
	public Sprite missionThemeIcon;
}

[System.Serializable]
public struct DailyMissionCardTheme
{
	/// <summary>
	/// Each theme carries a normal card background and an epic variant.
	/// </summary>
	public MissionTheme missionTheme;
	public Sprite cardBackground;
	public Sprite epicCardBackground;
}
