/*
 * Mode-selection hub: each click handler sets MatchSettings AI flags and the game mode, then moves
 * to the next menu. For the classic and superstar modes a one-time cross-promotion popup can take
 * over, and the navigation then happens from its buttons instead. On entry a daily guide is shown
 * or hidden, and after entry the mode buttons are locked or relabelled by player level. Event
 * stadium entry can first grant monthly tickets and walk through a five-popup info chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModeSelectionMenu : MenuScreenBase
{
	[SerializeField]
	private GameObject missionButton;

	[SerializeField]
	private GameObject kothButton;

	[SerializeField]
	private GameObject dailyTrialButton;

	[SerializeField]
	private GameObject eventButton;

	[SerializeField]
	private GameObject eventStadiumButton;

	[SerializeField]
	private Text missionButtonText;

	[SerializeField]
	private Text kothButtonText;

	[SerializeField]
	private Text dailyTrialButtonText;

	[SerializeField]
	private Text eventButtonText;

	[SerializeField]
	private Text eventStadiumButtonText;

	[SerializeField]
	private GameObject missionButtonDisabled;

	[SerializeField]
	private GameObject kothButtonDisabled;

	[SerializeField]
	private GameObject dailyTrialButtonDisabled;

	[SerializeField]
	private GameObject eventButtonDisabled;

	[SerializeField]
	private GameObject eventStadiumButtonDisabled;

	[SerializeField]
	private GameObject _dailyMissionGuide;

	[SerializeField]
	private GameObject _dailyMissionFirstTimeGuide;

	private const bool DISABLE_MISSION_POOL_MENU = false;

	protected override void Awake()
	{
		base.Awake();
	}

	public override void WillEnterMenu()
	{
		// The daily guide appears when level is at least 4, today's date is after the last
		// superstar stadium visit and at least one helmet was smashed; removing the seen marker
		// lets it show again.
		if (SingletonBase<GameManager>.Instance.PlayerLevel >= 4 && SingletonBase<GameManager>.Instance.GetServerOrDeviceTime().Date > SingletonBase<PlayerDataManager>.Instance.PlayerData.superstarStadiumLastVisitDate.Date && SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.HelmetSmashed > 0)
		{
			_dailyMissionGuide.SetActive(true);
			SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Remove("DailyMissionGuide");
		}
		else
		{
			_dailyMissionGuide.SetActive(false);
		}
		// The first-time guide wins: while it is active in the hierarchy, the daily guide stays
		// hidden.
		if (_dailyMissionFirstTimeGuide.activeInHierarchy)
		{
			_dailyMissionGuide.SetActive(false);
		}
	}

	public override void DidEnterMenu()
	{
		base.DidEnterMenu();
		LockButtonsBehindPlayerLevel();
	}

	/// <summary>
	/// Thresholds: missions need level 2, king of the hill 3 and the daily trial 4. The locked
	/// label shows a number one above the threshold, so at level 1 the mission button reads 3.
	/// </summary>
	private void LockButtonsBehindPlayerLevel()
	{
		int playerLevel = SingletonBase<GameManager>.Instance.PlayerLevel;
		if (playerLevel < 2)
		{
			missionButton.GetComponent<SoundButton>().interactable = false;
			missionButtonText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("opens_at_level_x", 3.ToString());
		}
		else
		{
			missionButton.GetComponent<SoundButton>().interactable = true;
			missionButtonText.text = SingletonBase<LocalizationManager>.Instance.GetString("mission_stadiums");
		}
		if (playerLevel < 4)
		{
			dailyTrialButton.GetComponent<SoundButton>().interactable = false;
			dailyTrialButtonText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("opens_at_level_x", 5.ToString());
		}
		else
		{
			dailyTrialButton.GetComponent<SoundButton>().interactable = true;
			dailyTrialButtonText.text = SingletonBase<LocalizationManager>.Instance.GetString("superstar_stadium");
		}
		if (playerLevel < 3)
		{
			kothButton.GetComponent<SoundButton>().interactable = false;
			kothButtonText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("opens_at_level_x", 4.ToString());
		}
		else
		{
			kothButton.GetComponent<SoundButton>().interactable = true;
			kothButtonText.text = SingletonBase<LocalizationManager>.Instance.GetString("king_of_the_hill");
		}
		// Disabled overlays are optional and only toggled when assigned, using the same
		// thresholds.
		if (missionButtonDisabled != null)
		{
			missionButtonDisabled.SetActive(playerLevel < 2);
		}
		if (kothButtonDisabled != null)
		{
			kothButtonDisabled.SetActive(playerLevel < 3);
		}
		if (dailyTrialButtonDisabled != null)
		{
			dailyTrialButtonDisabled.SetActive(playerLevel < 4);
		}
	}

	public void OnClickClassic1P()
	{
		// One player against AI: player two is AI-controlled.
		SingletonBase<MatchSettings>.Instance.p1AIOn = false;
		SingletonBase<MatchSettings>.Instance.p2AIOn = true;
		_gman.selectedGameMode = Utils.GameMode.Classic;
		// When the promo popup is shown it performs the transition itself, so this one is skipped
		// to avoid a double move.
		if (!InitDASportsCrossPromo(Utils.Menus.CarSelection))
		{
			MenuHandlerScript.TransitionToNextScreen(Utils.Menus.CarSelection);
		}
		// The tutorial step advances whichever path was taken.
		if (TutorialSteps.CurrentStep != null)
		{
			TutorialSteps.CurrentStep.NextPhase();
		}
	}

	public void OnClickClassic2P()
	{
		SingletonBase<MatchSettings>.Instance.p1AIOn = false;
		SingletonBase<MatchSettings>.Instance.p2AIOn = false;
		_gman.selectedGameMode = Utils.GameMode.Classic;
		if (!InitDASportsCrossPromo(Utils.Menus.ModeSelection2P))
		{
			MenuHandlerScript.TransitionToNextScreen(Utils.Menus.ModeSelection2P);
		}
		// Marks the Wi-Fi two-player guide as seen whichever path was taken.
		SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add("Wifi2PGuide");
	}

	public void OnClickEventStadium()
	{
		// Sets one player versus AI but leaves selectedGameMode unchanged.
		SingletonBase<MatchSettings>.Instance.p1AIOn = false;
		SingletonBase<MatchSettings>.Instance.p2AIOn = true;
		// Once the initial-ticket time has passed, tickets are granted, that time moves to next
		// month and the game is saved before any popup shows, so the grant is stored even if the
		// player leaves the popups early.
		if (SingletonBase<PlayerDataManager>.Instance.GetEventInitialTicketsAvailableTime() < SingletonBase<GameManager>.Instance.GetServerOrDeviceTime())
		{
			int eventCalendarInitialTickets = SingletonBase<RemoteSettingsManager>.Instance.EventCalendarInitialTickets;
			SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(eventCalendarInitialTickets, Utils.EventCurrencySinkOrSource.InitialCalendarCurrency, string.Empty);
			SingletonBase<PlayerDataManager>.Instance.MoveInitialTicketAvailableTimeToNextMonth();
			SingletonBase<PlayerDataManager>.Instance.SaveGame();
			Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup1);
			Popup popup2 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup2);
			Popup popup3 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup3);
			Popup popup4 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup4);
			Popup popup5 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup5);
			// Popups are chained: each button hides its popup and shows the next; the fifth opens
			// either the event calendar or, through its second button, the IAP shop with target
			// special.
			Popup.BtnDelegate onClick1 = delegate
			{
				popup.Hide();
				MenuHandlerScript.ShowPopup(popup2, false);
			};
			Popup.BtnDelegate onClick2 = delegate
			{
				popup2.Hide();
				MenuHandlerScript.ShowPopup(popup3, false);
			};
			Popup.BtnDelegate onClick3 = delegate
			{
				popup3.Hide();
				MenuHandlerScript.ShowPopup(popup4, false);
			};
			Popup.BtnDelegate onClick4 = delegate
			{
				popup4.Hide();
				MenuHandlerScript.ShowPopup(popup5, false);
			};
			Popup.BtnDelegate onClick5 = delegate
			{
				MenuHandlerScript.TransitionToNextScreen(Utils.Menus.EventCalendar);
				popup5.Hide();
			};
			Popup.BtnDelegate btn2Clicked = delegate
			{
				SingletonBase<GameManager>.Instance.CurrentIapTarget = "special";
				MenuHandlerScript.TransitionToNextScreen(Utils.Menus.IAPShop);
				popup5.Hide();
			};
			popup.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), onClick1, null, -1f);
			popup2.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), onClick2, null, -1f);
			popup3.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), onClick3, null, -1f);
			popup4.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), onClick4, null, -1f);
			// Only the fifth popup gets a second button handler.
			popup5.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), onClick5, btn2Clicked, -1f);
			MenuHandlerScript.ShowPopup(popup, false);
		}
		else
		{
			// Before the ticket time, the calendar opens directly.
			MenuHandlerScript.TransitionToNextScreen(Utils.Menus.EventCalendar);
		}
	}

	public void OnClickSuperstarStadium()
	{
		SingletonBase<MatchSettings>.Instance.p1AIOn = false;
		SingletonBase<MatchSettings>.Instance.p2AIOn = true;
		if (!InitDASportsCrossPromo(Utils.Menus.SuperstarStadium))
		{
			MenuHandlerScript.TransitionToNextScreen(Utils.Menus.SuperstarStadium);
		}
	}

	/// <summary>
	/// Returns true when it shows the cross-promotion popup, meaning the popup's buttons will move
	/// to nextMenu and the caller must not. It shows at most once per save: only when the campaign
	/// is active, the seen marker is absent and this is not the first run, and the marker is saved
	/// before the popup is shown.
	/// </summary>
	private bool InitDASportsCrossPromo(Utils.Menus nextMenu)
	{
		if (_gman.ShouldShowCampaign("SportsPopup") && !SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains("da_sports_cross_promo") && !SingletonBase<PlayerDataManager>.Instance.FirstRun)
		{
			Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.DaSportsCrossPromo);
			SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add("da_sports_cross_promo");
			SingletonBase<PlayerDataManager>.Instance.SaveGame();
			// Accepting logs a CrossPromoClickedSports event tagged Popup, opens the store page,
			// then continues to nextMenu just as dismissing does.
			Popup.BtnDelegate onClick = delegate
			{
				List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>
				{
					new KeyValuePair<string, object>("Country_code", SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode),
					new KeyValuePair<string, object>("From", "Popup")
				};
				AnalyticsController.GenericAnalyticsEvent("CrossPromoClickedSports", list, 0f, true);
				Application.OpenURL("https://itunes.apple.com/us/app/drive-ahead!-sports/id1135354652?mt=8");
				popup.Hide();
				MenuHandlerScript.TransitionToNextScreen(nextMenu);
			};
			Popup.BtnDelegate btn2Clicked = delegate
			{
				popup.Hide();
				MenuHandlerScript.TransitionToNextScreen(nextMenu);
			};
			popup.Init(string.Empty, SingletonBase<LocalizationManager>.Instance.GetString("soccer_matches_are_kicking_off"), string.Empty, string.Empty, string.Empty, null, default(Vector2), onClick, btn2Clicked, -1f);
			MenuHandlerScript.ShowPopup(popup, true);
			return true;
		}
		return false;
	}

	public void OnClickMission()
	{
		SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add("DinosaurPoolGuide01");
		// Records the pool guide as seen before moving to the mission menu.
		TransitionToNextScreen(Utils.Menus.MissionMenu);
	}

	public void OnClickKingOfTheHill()
	{
		// Sets both the selected mode and MatchSettings.gameMode; p1AIOn keeps whatever value
		// earlier handlers left.
		_gman.selectedGameMode = Utils.GameMode.Koth;
		SingletonBase<MatchSettings>.Instance.gameMode = Utils.GameMode.Koth;
		SingletonBase<MatchSettings>.Instance.p2AIOn = true;
		TransitionToNextScreen(Utils.Menus.CarSelection);
	}

	public void OnClickSports()
	{
		List<KeyValuePair<string, object>> properties = new List<KeyValuePair<string, object>>
		{
			new KeyValuePair<string, object>("Country_code", SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode),
			new KeyValuePair<string, object>("From", "ModeSelectionMenu")
		};
		// The From value tags which screen the click came from; the promo popup sends the same
		// event name.
		AnalyticsController.GenericAnalyticsEvent("CrossPromoClickedSports", properties, 0f, true);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveaheadsports");
	}

	public void OnClickRaidBoss()
	{
		Debug.Log("Raid boss");
		// Navigates without changing any mode or AI settings.
		MenuHandlerScript.TransitionToNextScreen(Utils.Menus.RaidBoss);
	}
}
