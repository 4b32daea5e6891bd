/*
 * Mission selection screen with normal and hardcore mode buttons. On entry it shows the buttons
 * only for the listed stadium pools and disables the button of the mode already shown. It may also
 * switch to hardcore after two seconds once every regular mission is complete. Switching flips the
 * mission cards edge-on, swaps their content, then turns them back. PlaySelectedMission records
 * analytics, configures the match and loads the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static StaticDataObjects;
using Serializer;
using Utils;


public class MissionMenu : MenuScreenBase
{
	public Text titleText;
	public Text coinText;
	public Text keyText;

	public Button normalModeButton;
	public Button hardcoreModeButton;
    public Transform scrollViewMissions;

    /// <summary>
    /// Degrees added or removed per card per frame; from 0 a card reaches 90 after ten frames.
    /// </summary>
    float rotationSpeed = 9;
    bool rotatingRight = false;
    bool rotatingLeft = false;
    /// <summary>
    /// Angle before the latest step back, used to spot when localEulerAngles wraps past zero.
    /// </summary>
    float lastAngle = 0f;
    /// <summary>
    /// Mode to apply when the cards reach 90 degrees, and the one that decides which button is
    /// re-enabled once they return.
    /// </summary>
    bool hardcoreActive = false;

    /// <summary>
    /// Pre-select the last open mission and set up the mode buttons.
    /// </summary>
    public override void WillEnterMenu()
    {
        base.WillEnterMenu();
        bool validStadium = false;
        var stadium = GameManager.Instance.CurrentMissionPool;
        // Only these stadium pools show mode buttons, and only they can trigger the automatic
        // hardcore switch below.
        if (stadium.id == MissionPoolType.ClassicStadium || stadium.id == MissionPoolType.HalloweenStadium || stadium.id == MissionPoolType.DinosaursStadium 
            || stadium.id == MissionPoolType.ChristmasStadium || stadium.id == MissionPoolType.RobotsStadium 
            || stadium.id == MissionPoolType.MotordromeStadium || stadium.id == MissionPoolType.AliensStadium || stadium.id == MissionPoolType.SummerStadium)
        //  main
        {
            normalModeButton.gameObject.SetActive(true);
            hardcoreModeButton.gameObject.SetActive(true);
            validStadium = true;
        }
        else
        {
            normalModeButton.gameObject.SetActive(false);
            hardcoreModeButton.gameObject.SetActive(false);
        }

        var missionsView = FindObjectOfType<MissionRingView>();
        // The button for the mode currently on display is disabled, so only the other mode can be
        // picked.
        if (missionsView.hardcoreMissionsOn)
        {
            hardcoreModeButton.interactable = false;
	        normalModeButton.interactable = true;
        }
        else
        {
            hardcoreModeButton.interactable = true;
	        normalModeButton.interactable = false;
        }

	    missionsView.MoveToLastOpenMission();

        bool hardcoreButtonAvailable = false;
	    // Starts true, so a stadium with no regular missions counts as completed.
	    bool regularCompleted = true;
	    RuntimeMission[] regularMissions = MissionManager.Instance.StadiumManager.GetStadiumMissions(stadium.id);
	    for (int i = 0; i < regularMissions.Length; ++i)
	    {
		    if (!MissionManager.Instance.IsMissionCompleted(regularMissions[i].MissionID))
		    {
			    regularCompleted = false;
			    break;
		    }
	    }
		
	    hardcoreButtonAvailable = regularCompleted;
	
	    // The automatic switch needs all regular missions complete, at most one hardcore mission
	    // unlocked, hardcore not already on, a current mission that is complete, and a listed
	    // stadium.
	    if (hardcoreButtonAvailable && 
	        stadium.hardcoreMissionsUnlocked <= 1 && 
	        !missionsView.hardcoreMissionsOn && 
	        MissionManager.Instance.Mission != null && 
	        MissionManager.Instance.IsCurrentlyComplete() &&
            validStadium)
	    {
		    // Delayed by a coroutine, which stops if this object is deactivated before the two
		    // seconds pass.
		    StartCoroutine(ShowHCMissionsAfterSeconds(2));
	    }
    }

	private IEnumerator ShowHCMissionsAfterSeconds(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		showHardcoreMissions();
	}

	public override void DidEnterMenu()
    {
        base.DidEnterMenu();
    }

    public override void Show()
    {
        base.Show();
        keyText.text = PlayerDataManager.Instance.PlayerData.keys.ToString();
    }

    public void IAPOnClick()
    {
        MenuHandlerScript.TransitionToNextScreen(Menus.IAPShop);
    }

    public void showHardcoreMissions(){
	
	    var stadium = GameManager.Instance.CurrentMissionPool;

	    // Completion is rechecked because this public method can be reached without
	    // WillEnterMenu's checks; ALL_MISSIONS_OPEN bypasses it, and otherwise an info popup
	    // explains the requirement.
	    bool hardcoreButtonAvailable = true;
	    RuntimeMission[] regularMissions = MissionManager.Instance.StadiumManager.GetStadiumMissions(stadium.id);
	    for (int i = 0; i < regularMissions.Length; ++i)
	    {
		    if (!MissionManager.Instance.IsMissionCompleted(regularMissions[i].MissionID))
		    {
			    hardcoreButtonAvailable = false;
			    break;
		    }
	    }

	    if (MissionRingView.ALL_MISSIONS_OPEN || hardcoreButtonAvailable)
	    {
		    // Only starts the flip; Update applies hardcoreActive to the ring view when the cards
		    // reach 90 degrees.
		    rotatingRight = true;
		    hardcoreModeButton.interactable = false;
		    hardcoreActive = true;
	    }
	    else
	    {
		    ShowHardcoreInfoPopUp();
	    }
    }

    public void showNormalMissions(){
	    // Same flip as the hardcore switch, with hardcoreActive false so the ring view returns to
	    // normal missions.
	    rotatingRight = true;
	    normalModeButton.interactable = false;
	    hardcoreActive = false;

    }

    protected override void Update()
    {
        base.Update();

        if (rotatingRight)
        {
            foreach (Transform missionCard in scrollViewMissions)
            {
                missionCard.localEulerAngles = new Vector3(missionCard.localEulerAngles.x, missionCard.localEulerAngles.y + rotationSpeed, missionCard.localEulerAngles.z);

                // At 90 degrees the cards are edge-on, so the mission content is refreshed while
                // it cannot be seen; the turn back starts in this same frame because the left
                // branch below runs right after.
                if(missionCard.localEulerAngles.y >= 90)
                {
                    missionCard.localEulerAngles = new Vector3(missionCard.localEulerAngles.x, 90, missionCard.localEulerAngles.z);
                    rotatingRight = false;
                    rotatingLeft = true;
                    MissionRingView missionsView = FindObjectOfType<MissionRingView>();
                    missionsView.hardcoreMissionsOn = hardcoreActive;
                    missionsView.RefreshCardsWithoutMovingToBeginning();

                }
            }
        }

        if (rotatingLeft)
        {
            foreach (Transform missionCard in scrollViewMissions)
            {
                lastAngle = missionCard.localEulerAngles.y;

                missionCard.localEulerAngles = new Vector3(missionCard.localEulerAngles.x, missionCard.localEulerAngles.y - rotationSpeed, missionCard.localEulerAngles.z);

                // Stepping below zero makes localEulerAngles report about 351, larger than the
                // previous angle, so the card is snapped to 0; at speed 9 from 90 this happens on
                // the step after reaching 0.
                if (lastAngle < missionCard.localEulerAngles.y)
                {
                    missionCard.localEulerAngles = new Vector3(missionCard.localEulerAngles.x, 0, missionCard.localEulerAngles.z);
                    rotatingLeft = false;
                    // Re-enables the button for the mode not on display; the button for the mode
                    // just chosen stays disabled.
                    if (hardcoreActive)
                    {
                        normalModeButton.interactable = true;
                    }
                    else
                    {
                        hardcoreModeButton.interactable = true;
                    }
                }
            }
        }
    }

    public void PlaySelectedMission()
    {
	    // A locked current mission blocks play unless ALL_MISSIONS_OPEN is set; a null mission
	    // passes this check and is caught below.
	    if (MissionManager.Instance.Mission != null && GameManager.Instance.IsMissionLocked(MissionManager.Instance.Mission.MissionID) && !MissionRingView.ALL_MISSIONS_OPEN)
	    {
		    return;
	    }
        GameManager.Instance.currentMissionType = MissionType.Campaign;

        MatchSettings.Instance.useMultipleCars = false;

        RuntimeMission mission = MissionManager.Instance.Mission;
        if (mission == null)
        {
            Debug.LogError("Mission missing");
            return;
        }

	    // Analytics
	    List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>> 
	    {
		    new KeyValuePair<string, object>("game_id", GameManager.Instance.GenerateMatchID()), // each match has a unique id
		    new KeyValuePair<string, object>("game_mode", "Campaign mission"), 
		    new KeyValuePair<string, object>("game_start_cause", "Menu"),
		    new KeyValuePair<string, object>("last_game_mode", GameManager.Instance.lastGameMode.ToString()),
		    new KeyValuePair<string, object>("mission_number", MissionManager.Instance.GetSequentialMissionNumber(mission).ToString()),
		    new KeyValuePair<string, object>("mission_name", mission.MissionName),
		    new KeyValuePair<string, object>("stadium_name", mission.MissionPoolType.ToString()),
		    new KeyValuePair<string, object>("stadium_difficulty", mission.IsHardCoreVersion ? "hardcore" : "normal"),
		    new KeyValuePair<string, object>("mission_goal_type", mission.MissionDescrption),
		    new KeyValuePair<string, object>("mission_goal_target", mission.MissionDescriptionReplaceStrings != null && mission.MissionDescriptionReplaceStrings.Length > 0 ? mission.MissionDescriptionReplaceStrings[0] : "-")
	    };
	    // mission_goal_target above falls back to - when there are no replacement strings.
	    AnalyticsController.GenericAnalyticsEvent("GameStarted", parameters, 0, true);

	    // Player one is human and player two is AI, and the demo mode set in the menu's Start is
	    // turned off for the real match.
	    MatchSettings.Instance.p1AIOn = false;
        MatchSettings.Instance.p2AIOn = true;

        MatchSettings.Instance.demoMode = false;

		// LoadScene completes in a later frame, so activeScene is set before the game scene
		// actually starts.
		SceneManager.LoadScene("Game");
        
		GameManager.Instance.activeScene = Scenes.Main;
    }

    public void ShowHardcoreInfoPopUp()
    {
        // Info popup with one callback that only closes it.
        Popup popup = MenuHandlerScript.GetPopup(Popups.Info);
        Popup.BtnDelegate ok_del = () => { popup.Hide(); };
        popup.Init(LocalizationManager.Instance.GetString("hardcore"), LocalizationManager.Instance.GetString("complete_mission_pool_to_open_hc"), string.Empty, string.Empty, string.Empty, null, default(Vector2), ok_del);
        MenuHandlerScript.ShowPopup(popup);
    }

}
