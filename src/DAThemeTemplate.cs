/*
 * Holds one visual theme's settings as a Unity asset that designers create from the Assets menu
 * and fill in through the Inspector. It covers the arena, helmet and car IDs for a background demo
 * scene and for the theme's own content, and sprites for the regular calendar, the event calendar,
 * the new mission bubble, the prize machine and its gift boxes. It also holds two weighting
 * options. It has no methods, so everything here is plain data.
 */
using UnityEngine;
using Utils;


[CreateAssetMenu(fileName = "ThemeTemplate", menuName = "ThemeTemplate")]
public class DAThemeTemplate : ScriptableObject
{
	/// <summary>
	/// Starts empty rather than null, so a template with no name set still gives a usable string.
	/// </summary>
	public string themeName = string.Empty;

	[Header("Background Demo Scene")]
	public LevelID bgArena;
	public HelmetID[] bgHelmets;
	public CarID[] bgCars;

	[Header("Theme content")]
	public LevelID[] contentArenas;
	public HelmetID[] contentHelmets;
	public CarID[] contentCars;

	[Header("New Mission Bubble")]
	public Sprite newMissionBubble;
	public Sprite newMissionDecoration;

	[Header("Calendar Graphics")]
	public Sprite calendarTitleBackground;
	public Sprite calendarBackground;
	public Sprite calendarCloseButtonUp;
	public Sprite calendarCloseButtonDown;

	[Header("Calendar Mission Slot")]
	public Sprite calendarMissionSlotIcon;
	public Sprite calendarMissionSlotUp;
	public Sprite calendarMissionSlotDown;
	public Sprite calendarEmptySlot;

	[Header("Calendar Mission Card")]
	public Sprite calendarMissionCard;
	public Sprite calendarGoldenMissionCard;

	[Header("Calendar Button")]
	public Sprite calendarMainButtonDown;
	public Sprite calendarMainButtonUp;

	[Header("Event Calendar Graphics")]
	public Sprite eventCalendarTitleBackground;
	public Sprite eventCalendarBackground;
	public Sprite eventCalendarCloseButtonUp;
	public Sprite eventCalendarCloseButtonDown;

	[Header("Event Calendar Mission Slot")]
	public Sprite eventCalendarMissionSlotIcon;
	public Sprite eventCalendarMissionSlotUp;
	public Sprite eventCalendarMissionSlotDown;
	public Sprite eventCalendarEmptySlot;

	[Header("Event Calendar Mission Card")]
	public Sprite eventCalendarMissionCard;
	public Sprite eventCalendarGoldenMissionCard;

	[Header("Event Calendar Button")]
	public Sprite eventCalendarMainButtonDown;
	public Sprite eventCalendarMainButtonUp;

	[Header("Prize Machine")]
	public Sprite prizeMachineBody;
	public Sprite prizeMachineSlot;
	public Sprite prizeMachineBackPiece;
	public Sprite prizeMachinePopUpTitle;
	public Sprite prizeMachineThemeInfo;

	[Header("Prize Machine has improved change to give this theme")]
	public Utils.LevelTheme weightedTheme;
	/// <summary>
	/// Off by default. changeMultiplier defaults to 3 and, like weightedTheme, is plain data with
	/// no logic in this class.
	/// </summary>
	public bool useWeightedTheme = false;
	public int changeMultiplier = 3;

	[Header("Prize Machine Themed Gift Boxes - Common")]
	public Sprite CommonCarBox;
	public Sprite CommonHelmetBox;
	public Sprite CommonLevelBox;

	[Header("Prize Machine Themed Gift Boxes - Rare")]
	public Sprite RareCarBox;
	public Sprite RareHelmetBox;
	public Sprite RareLevelBox;

	[Header("Prize Machine Themed Gift Boxes - Legendary")]
	public Sprite LegendaryCarBox;
	public Sprite LegandaryHelmetBox;
	public Sprite LegandaryLevelBox;

	[Header("Collection prizing for weighted theme")]
	public bool useMultipliedCost = false;
	public int costMultiplier = 2;
}
