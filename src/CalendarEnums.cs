/*
 * Numeric identifiers for the calendar and event screens' UI pieces, and the display states of a
 * calendar slot. All values are explicit and run without gaps from 0 to 43.
 */
using UnityEngine;

public enum CalendarUIElementID
{
		TitleHeadline		= 0,
		Background			= 1,
		CloseButtonUp 		= 2,
		CloseButtonDown 	= 3,
		CalendarSlotEmpty 	= 4,

		CalendarDefaultSlotUp 		= 5,
		CalendarDefaultSlotDown 	= 6,
		CalendarDefaultSlotIcon  	= 7,
		CalendarDefaultGoldenIcon  	= 8,
		CalendarMissionCard			= 9,
		CalendarGoldenMissionCard	= 10,

		NewMissionBubble 			= 11,
		CalendarMainButtonUp 		= 12,
		CalendarMainButtonDown 		= 13,
		NewMissionDecoration		= 14,

		//Event prize machine and its covers
		PrizeMachineBody 			= 15,
		PrizeMachineSlot 			= 16,
		PrizeMachineBackPiece		= 17,

		//These are the boxes that will be outside the prize machine and that are part of the awarded prize
		CommonCarBox 				= 18,
		CommonHelmetBox 			= 19,
		CommonLevelBox 				= 20,
		RareCarBox 					= 21,
		RareHelmetBox 				= 22,
		RareLevelBox 				= 23,
		LegendaryCarBox 			= 24,
		LegandaryHelmetBox 			= 25,
		LegandaryLevelBox 			= 26,
		PrizeMachinePopUpTitle 		= 27,
		PrizeMachineThemeInfo 		= 28,

		//Event after free roam
		EventTitleHeadline 				= 29,
		/// <summary>
		/// Each Event entry from 29 to 39 sits exactly 29 above its plain calendar counterpart, so
		/// EventBackground is 30 and Background is 1.
		/// </summary>
		EventBackground 				= 30,
		EventCloseButtonUp 				= 31,
		EventCloseButtonDown 			= 32,
		EventCalendarSlotEmpty 			= 33,
		EventCalendarDefaultSlotUp 		= 34,
		EventCalendarDefaultSlotDown 	= 35,
		EventCalendarDefaultSlotIcon  	= 36,
		EventCalendarDefaultGoldenIcon  = 37,
		EventCalendarMissionCard		= 38,
		EventCalendarGoldenMissionCard	= 39,

		/// <summary>
		/// The four overlay variants combine normal or urgent with daily or weekly, using values 40
		/// to 43.
		/// </summary>
		OverlayNormalDaily				= 40,
		OverlayNormalWeekly				= 41,
		OverlayUrgentDaily				= 42,
		OverlayUrgentWeekly				= 43
}

/// <summary>
/// States a single calendar slot can be in, numbered 0 to 4.
/// </summary>
public enum CalendarSlotState
{
	Available		= 0,
	Disabled 		= 1,
	NotAvailable 	= 2,
	VideoLocked		= 3,
	Selected		= 4
}
