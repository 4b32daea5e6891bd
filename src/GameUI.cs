/*
 * Runs the in-match HUD: it shows the panels for the current mode, turns touch buttons into
 * steering input, and handles pause, back, retry and game-over screens. Awake hides most panels
 * and shows the tutorial view. Start then turns on the mode panels and picks the control panel
 * that pause, unpause and round events toggle. Touch buttons feed two virtual horizontal axes that
 * are registered in OnEnable and removed in OnDisable. Scene state events and the Android back key
 * arrive through static events subscribed in OnEnable. Pause, back and retry all act on the scene
 * script, which is found by object name and cached.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Utils;

public class GameUI : MonoBehaviour
{
   	/// <summary>
   	/// These are static, and Awake resets both to these values, so a change made elsewhere lasts
   	/// only until the next GameUI wakes.
   	/// </summary>
   	public static string P1HorizontalVirtualAxisName = "HorizontalP1";
	public static string P2HorizontalVirtualAxisName = "HorizontalP2";

    public GameObject panel1PControls;
    public GameObject panel2PControls;
    public GameObject panelMultiplayerControlsBlue;
    public GameObject panelMultiplayerControlsRed;
    public GameObject panelTvOS;
    public GameObject panelClassicModeUI;
    public GameObject panelKothModeUI;
    public GameObject panelMissionModeUI;
    public GameObject panelDailyChallengeUI;
    public GameObject panelRaidBossUI;
    public GameObject panelPauseMenu;
    public GameObject panelGameOverMenu;
    public GameObject panelSliders;
    public GameObject tutorialView;
    public GameObject multiplayerInfoScreen;
    public GameObject resumeButton;
    public GameObject coinCounter;

	public GameObject retryButton;

	// Local references
	private HudUI _hudUiScript;
	/// <summary>
	/// The control panel chosen in Start for this match. Unpause and single-player retry restore it
	/// as the visible panel.
	/// </summary>
	private GameObject _activeControlPanel;
	/// <summary>
	/// Whatever panel should be visible right now: the control panel, or the pause menu while
	/// paused. Round start and end events toggle this field, so a round ending while paused hides
	/// the pause menu, not the controls.
	/// </summary>
	private GameObject _currentPanel;

    //VirtualAxis'
	private CrossPlatformInputManager.VirtualAxis _p1HorizontalVirtualAxis;
	private CrossPlatformInputManager.VirtualAxis _p2HorizontalVirtualAxis;

	// Keeping state of buttons
	private bool _btnP1LeftDown;
	/// <summary>
	/// The flags for each player's held buttons let a release fall back to the other direction if
	/// that button is still down.
	/// </summary>
	private bool _btnP1RightDown;
	private bool _btnP2LeftDown;
	private bool _btnP2RightDown;

	// Keep track of whether the game is paused or not
	private bool _pauseMenuVisible;

	// Local scripts
	private BaseScene _sceneScript;
	/// <summary>
	/// The lookup runs on first access and again on any later access while the cached value is
	/// null. Every pause, retry and back path goes through here.
	/// </summary>
	private BaseScene SceneScript {
		get {
			if (_sceneScript == null) {
				// The base scene script should always be on the Game GameObject
				_sceneScript = GameObject.Find (Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene> ();
			}
			return _sceneScript;
		}
	}

	/// <summary>
	/// Each enable creates and registers fresh axes. This pairs them with the Remove calls in
	/// OnDisable, so enabling and disabling the UI again rebuilds the axes. It also clears
	/// GameManager's adWatched flag every time the UI is enabled.
	/// </summary>
	void OnEnable ()
	{
		//Listening to mobile controllers adn game manager events
		_p1HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis (P1HorizontalVirtualAxisName);
		CrossPlatformInputManager.RegisterVirtualAxis (_p1HorizontalVirtualAxis);

		_p2HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis (P2HorizontalVirtualAxisName);
		CrossPlatformInputManager.RegisterVirtualAxis (_p2HorizontalVirtualAxis);

		BaseScene.GameStateChanged += GameStateChanged;
		InputManager.KeyDown += OnKeyDown;

        GameManager.Instance.adWatched = false;
    
    }

    /// <summary>
    /// The events are static, so without unsubscribing they would keep calling into this component
    /// after it is disabled.
    /// </summary>
    void OnDisable ()
	{
		//Remove listeners for this object
		BaseScene.GameStateChanged -= GameStateChanged;
		InputManager.KeyDown -= OnKeyDown;
		_p1HorizontalVirtualAxis.Remove ();
		_p2HorizontalVirtualAxis.Remove ();
	}
    
    /// <summary>
    /// Awake runs before Start, so the match opens with controls and mode panels hidden and the
    /// tutorial view up. That view stays until OnTutorialButtonClick, or Submit in Update,
    /// dismisses it and starts the game. The TutorialOn flag is set only when ResourceManagerMono
    /// reports that feature enabled.
    /// </summary>
    void Awake ()
    {
        HideAllPanels ();

        if (ResourceManagerMono.Instance.IsEveryplayEnabled ())
        {
            GameManager.Instance.EveryplayManager.TutorialOn = true;
        }

        tutorialView.SetActive (true);
        panelSliders.SetActive (true);
        
      	P1HorizontalVirtualAxisName = "HorizontalP1";
		P2HorizontalVirtualAxisName = "HorizontalP2";


    }

    void Start ()
	{
		// HudUI must be on a child object. It is used only for showing and hiding the pause text.
		_hudUiScript = GetComponentInChildren<HudUI> ();

		GameManager gameManager = GameManager.Instance;

		// An active mission overrides the match's game mode. The switch below, and every later
		// check of MatchSettings.gameMode, then sees the mission's mode.
		if(MissionManager.Instance.Mission!=null)
		{
			MatchSettings.Instance.gameMode = MissionManager.Instance.Mission.GameMode;
		}

		switch (MatchSettings.Instance.gameMode) {
		case GameMode.Classic:
			panelClassicModeUI.SetActive (true);
			break;
		case GameMode.Koth:
			panelKothModeUI.SetActive (true);
			break;
		case GameMode.Multiplayer:
			// Multiplayer skips the tutorial view and reuses the classic mode panel.
			tutorialView.SetActive (false);

            if (ResourceManagerMono.Instance.IsEveryplayEnabled ())
            {
                GameManager.Instance.EveryplayManager.TutorialOn = false;
            }

			panelClassicModeUI.SetActive (true);
			break;
		case GameMode.RaidBoss:
			panelRaidBossUI.SetActive (true);
			break;
		default:
			break;
		}

		if(MissionManager.Instance.Mission!=null)
		{
			panelMissionModeUI.SetActive(true);
		}

        panelDailyChallengeUI.SetActive(true);

		// This chooses the control panel without activating it; the RoundStarted event later turns
		// on _currentPanel. In multiplayer the host (NetworkServer.active) gets the blue panel and
		// a client the red one. Otherwise an AI second player means one-player controls, and
		// anything else means two-player controls.
		if (MatchSettings.Instance.gameMode == GameMode.Multiplayer) {
			if (NetworkServer.active) {
				_activeControlPanel = panelMultiplayerControlsBlue;
				_currentPanel = panelMultiplayerControlsBlue;
			} else {
				_activeControlPanel = panelMultiplayerControlsRed;
				_currentPanel = panelMultiplayerControlsRed;
			}
		} else {
			if(MatchSettings.Instance.p2AIOn == true ){
				_activeControlPanel = panel1PControls;
				_currentPanel = panel1PControls;
			}
			else{
				_activeControlPanel = panel2PControls;
				_currentPanel = panel2PControls;
			}
		}
	}
    
    void Update () {

        // Submit dismisses the tutorial view just like tapping its button. It does nothing once
        // the view is hidden.
        if(Input.GetButtonDown("Submit"))
        {
            if(tutorialView.activeInHierarchy)
            {
                OnTutorialButtonClick();
                Debug.Log("Pressed A");
            }
        }

		// Check if pause has been pressed
		if (Input.GetButtonDown ("Pause") && !panelGameOverMenu.activeInHierarchy && !tutorialView.activeInHierarchy ) {
			// The pause toggle is ignored while the game-over menu or tutorial view is showing.
			// Whether the pause menu is currently visible decides which way it toggles.
			if (panelPauseMenu.activeInHierarchy) { //Unpause
                OnClickUnpause ();
			} else { //Pause
                OnClickPause ();
			}
		}
     
	}

    /// <summary>
    /// If the counter is hidden, it is shown and a coroutine hides it again after three seconds. If
    /// it is already visible, for example on the game-over screen, it stays up with no timer. The
    /// amount goes to the CoinCounterAnimation on the child named "CoinCount" only when that child
    /// exists.
    /// </summary>
    public void PlayFlyingCoins(int amount = 0, bool playCoins = true)
    {
        Debug.Log("#GameUI: Play Flying coins. Amount: "+amount);

        if(!coinCounter.activeInHierarchy)
        {
            coinCounter.SetActive(true);
            StartCoroutine(HideCoinCounter());
        }
        if(coinCounter.transform.Find("CoinCount") != null) coinCounter.transform.Find("CoinCount").GetComponent<CoinCounterAnimation>().PlayCoins(amount, playCoins);
    }

    IEnumerator HideCoinCounter()
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so the counter still hides on time even
        // if the game's time is slowed or stopped.
        yield return new WaitForSecondsRealtime(3);
        
        coinCounter.SetActive(false);
     
    }

    void OnApplicationPause (bool pause)
	{
		// Going to the background pauses only during live play. It does not pause on the game-over
		// menu, with the tutorial view up, after a round is over, or in the scene named
		// "Tutorial".
		if (pause && !panelGameOverMenu.activeInHierarchy  && !tutorialView.activeInHierarchy && !SceneScript.roundOver)
        {
			if (!SceneManager.GetActiveScene().name.Equals("Tutorial")) {
				OnClickPause ();
			}
		}
	}

	/// <summary>
	/// The pause menu becomes _currentPanel, so round events now toggle it instead of the controls.
	/// The mission popup appears for missions except raid boss. The daily challenge popup appears
	/// only in a non-mission one-player match that has a current challenge.
	/// </summary>
	public void OnClickPause ()
	{
		_activeControlPanel.SetActive (false);
		panelPauseMenu.SetActive (true);

		_currentPanel = panelPauseMenu;
		SceneScript.Pause ();
		_pauseMenuVisible = true;
		_hudUiScript.ShowPauseText ();

        GameManager gameManager = GameManager.Instance;

        if (MissionManager.Instance.Mission != null &&
			gameManager.selectedGameMode != GameMode.RaidBoss)
        {
			panelMissionModeUI.GetComponent<MissionModeUI> ().ShowMissionPopup ();
		}

        if (MissionManager.Instance.Mission == null &&
            MatchSettings.Instance.p2AIOn == true &&
            gameManager.CurrentDailyChallenge != null &&
            gameManager.selectedGameMode != GameMode.RaidBoss)
        {
            panelDailyChallengeUI.GetComponent<DailyChallengeUI>().ShowPopup();
        }

        if (MatchSettings.Instance.gameMode == GameMode.RaidBoss)
        {
            // Retry is hidden during raid boss, and nothing in this class turns it back on.
            retryButton.SetActive(false);
        }
    }

	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key. So sound effects are unmuted only when
	/// SoundFXEnabled was explicitly saved as 1.
	/// </summary>
	public void OnClickBack ()
	{
		SceneScript.Back ();
        if (PlayerPrefs.GetInt("SoundFXEnabled")==1)
        {
            AudioManager.Instance.UnMuteFX();
        }
    }


	/// <summary>
	/// This undoes OnClickPause. The daily challenge popup is hidden whether or not pausing showed
	/// it.
	/// </summary>
	public void OnClickUnpause ()
	{		
		panelPauseMenu.SetActive (false);
		
		_activeControlPanel.SetActive (true);

		_currentPanel = _activeControlPanel;
		SceneScript.Unpause ();
		_pauseMenuVisible = false;
		_hudUiScript.HidePauseText ();

        GameManager gameManager = GameManager.Instance;

        if (MissionManager.Instance.Mission != null)
        {
			panelMissionModeUI.GetComponent<MissionModeUI> ().HideMissionPopup ();
		}
        panelDailyChallengeUI.GetComponent<DailyChallengeUI>().HidePopup();
    }

	/// <summary>
	/// The back key first advances any open dialog. It then toggles pause only during live play. It
	/// does nothing in multiplayer, while the tutorial view is up, in a TutorialScene, or once
	/// SceneScript.roundOver is true; the empty roundOver branch below covers the game-over menu
	/// case.
	/// </summary>
	void OnAndroidBackButtonClick ()
	{
		if (DADialogManager.Instance != null)
		{
			DADialogManager.Instance.NextDialog();
		}

		//No on android back button option if in multiplayer game
		if (MatchSettings.Instance.gameMode == GameMode.Multiplayer) {
			return;
		}

        if (tutorialView.activeInHierarchy)
        {
            return;
        }

        if (!panelGameOverMenu.activeInHierarchy  && SceneScript.roundOver) {
			return;
		}

        if (SceneScript is TutorialScene)
        {
            return;
        }

        if(SceneScript.roundOver)
        {
        }
        else
        {
            if (!_pauseMenuVisible)
            {
                //Pause if not paused
                OnClickPause();
            }
            else if (_pauseMenuVisible)
            {
                //Unpause if paused
                OnClickUnpause();
            }
        }	
	}

	//Starts a new game when players select restart in the GameOverView
	public void OnClickRetry ()
	{
        GameManager gameManager = GameManager.Instance;

		RuntimeMission runtimeMission = MissionManager.Instance.Mission;
		if(runtimeMission!=null)
		{
			// Each mission type builds its own payload and game mode name; campaign missions also
			// add mission number, stadium and difficulty. For mission_goal_target, a null or empty
			// replace-string array is logged as "-", otherwise its first element. A mission type
			// outside the three listed leaves parameters null when the event is sent.
			List<KeyValuePair<string, object> > parameters = null;
			string gameModeName = string.Empty;

			//Calendar mission
			if(gameManager.currentMissionType == MissionType.Calendar)
			{
				gameModeName = "Calendar mission";
				parameters = new List<KeyValuePair<string, object> > ()
				{ 
					new KeyValuePair<string, object> ("game_id", SingletonBase<GameManager>.Instance.GenerateMatchID()),
					new KeyValuePair<string, object> ("game_mode", gameModeName),
					new KeyValuePair<string, object> ("game_start_cause", "Retry"),
					new KeyValuePair<string, object> ("last_game_mode", SingletonBase<GameManager>.Instance.lastGameMode.ToString ()),
					new KeyValuePair<string, object> ("mission_name", runtimeMission.MissionName),
					new KeyValuePair<string, object> ("mission_goal_type", runtimeMission.MissionDescrption),
                    new KeyValuePair<string, object>("mission_goal_target", (runtimeMission.MissionDescriptionReplaceStrings != null && runtimeMission.MissionDescriptionReplaceStrings.Length > 0) ? runtimeMission.MissionDescriptionReplaceStrings[0] : "-")
                };
			}

			//Tutorial mission
			else if(gameManager.currentMissionType == MissionType.Tutorial)
			{
				gameModeName = "Tutorial mission";
				parameters = new List<KeyValuePair<string, object> > ()
				{ 
					new KeyValuePair<string, object> ("game_id", SingletonBase<GameManager>.Instance.GenerateMatchID()),
					new KeyValuePair<string, object> ("game_mode", gameModeName),
					new KeyValuePair<string, object> ("game_start_cause", "Retry"),
					new KeyValuePair<string, object> ("last_game_mode", SingletonBase<GameManager>.Instance.lastGameMode.ToString ()),
					new KeyValuePair<string, object> ("mission_name", runtimeMission.MissionName),
					new KeyValuePair<string, object> ("mission_goal_type", runtimeMission.MissionDescrption),
                    new KeyValuePair<string, object>("mission_goal_target", (runtimeMission.MissionDescriptionReplaceStrings != null && runtimeMission.MissionDescriptionReplaceStrings.Length > 0) ? runtimeMission.MissionDescriptionReplaceStrings[0] : "-")
                };
			}

			//Campaign mission
			else if(gameManager.currentMissionType == MissionType.Campaign)
			{
				gameModeName = "Campaign mission";
				parameters = new List<KeyValuePair<string, object> > ()
				{ 
					new KeyValuePair<string, object> ("game_id", SingletonBase<GameManager>.Instance.GenerateMatchID()),
					new KeyValuePair<string, object> ("game_mode", gameModeName),
					new KeyValuePair<string, object> ("game_start_cause", "Retry"),
					new KeyValuePair<string, object> ("last_game_mode", SingletonBase<GameManager>.Instance.lastGameMode.ToString ()),
					new KeyValuePair<string, object> ("mission_number",  MissionManager.Instance.GetSequentialMissionNumber(runtimeMission).ToString()),
					new KeyValuePair<string, object> ("mission_name", runtimeMission.MissionName),
					new KeyValuePair<string, object> ("stadium_name", runtimeMission.MissionPoolType.ToString()),
					new KeyValuePair<string, object> ("stadium_difficulty", runtimeMission.IsHardCoreVersion?"hardcore":"normal"),
					new KeyValuePair<string, object> ("mission_goal_type", runtimeMission.MissionDescrption),
                    new KeyValuePair<string, object>("mission_goal_target", (runtimeMission.MissionDescriptionReplaceStrings != null && runtimeMission.MissionDescriptionReplaceStrings.Length > 0) ? runtimeMission.MissionDescriptionReplaceStrings[0] : "-")
                };
			}

			AnalyticsController.GenericAnalyticsEvent("GameStarted", parameters);

			if(gameManager.selectedGameMode!=GameMode.RaidBoss)
			{
				panelMissionModeUI.GetComponent<MissionModeUI>().ShowMissionPopUp(false);
			}
		}
		else
		{
			// Names for matches without a mission: with an AI second player, KOTH and Classic get
			// "1P" names and any other mode leaves the name empty (raid boss, for example).
			// Without AI the name is always "2P Classic".
			string gameModeName = string.Empty;
			if (MatchSettings.Instance.p2AIOn)
			{
				if (MatchSettings.Instance.gameMode == GameMode.Koth)
				{
					gameModeName = "1P KOTH";
				}
				else if (MatchSettings.Instance.gameMode == GameMode.Classic)
				{
					gameModeName = "1P Classic";
				}
			}
			else
			{
				gameModeName = "2P Classic";
			}
			// A selection of 0 is logged as "random". Other values are cast to CarID, LevelID or
			// HelmetID, and Enum.ToString prints the bare number for a value with no matching
			// member.
			var parameters = new List<KeyValuePair<string, object> > ()
			{ 
				new KeyValuePair<string, object> ("game_id", SingletonBase<GameManager>.Instance.GenerateMatchID()),
				new KeyValuePair<string, object> ("game_mode", gameModeName),
				new KeyValuePair<string, object> ("game_start_cause", "Retry"),
				new KeyValuePair<string, object> ("last_game_mode", SingletonBase<GameManager>.Instance.lastGameMode.ToString ()),
                new KeyValuePair<string, object> ("vehicle_selection", MatchSettings.Instance.P1Car == 0 ? "random" : ((CarID)MatchSettings.Instance.P1Car).ToString()),
				new KeyValuePair<string, object> ("arena_selection", MatchSettings.Instance.level == 0 ? "random" : ((LevelID)MatchSettings.Instance.level).ToString()),
				new KeyValuePair<string, object> ("helmet_selection", MatchSettings.Instance.p1Helmet == 0 ? "random" : ((HelmetID)MatchSettings.Instance.p1Helmet).ToString()),
			};
			AnalyticsController.GenericAnalyticsEvent("GameStarted", parameters);
		}

        if (MissionManager.Instance.Mission == null &&
            MatchSettings.Instance.p2AIOn == true &&
            gameManager.CurrentDailyChallenge != null &&
            gameManager.selectedGameMode != GameMode.RaidBoss)
        {
            panelDailyChallengeUI.GetComponent<DailyChallengeUI>().ShowPopup();
        }

        if (MatchSettings.Instance.gameMode == GameMode.Multiplayer) {
			//Don't start a new game in multiplayer, 
			//instead set player to ready and wait for the scores to be displayed
			//This is done to prevent multiple powerups from showing up on the map
			//when another player retries earlier

			if (gameManager.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football) {
				((MultiplayerFootballScene)SceneScript).WaitForPlayers = true;

			} else {
				((MultiplayerScene)SceneScript).WaitForPlayers = true;
			}
			// The local flag is set first. Then the host sends the change through the Rpc call and
			// a client through the Cmd call, the same host/client split used in Start. The
			// GameStarted event later sets the flag back to false.
			gameManager.multiplayerSettings.player.readyToPlay = true;
			if (NetworkServer.active) {
				gameManager.multiplayerSettings.player.CallRpcSetReadyToPlay (true);
			} else {
				gameManager.multiplayerSettings.player.CallCmdSetReadyToPlay (true);
			}


            multiplayerInfoScreen.SetActive(true);
			multiplayerInfoScreen.GetComponent<MultiplayerInfoScreen>().ShowReadyToReplayScreen();
			panelGameOverMenu.SetActive(false);
            coinCounter.SetActive(false);

        } else {
			// In single-player, retry shows the tutorial view again, so the next game waits for
			// OnTutorialButtonClick. The control panel goes back to being _currentPanel.
			panelPauseMenu.SetActive (false);
			_hudUiScript.HidePauseText ();

            tutorialView.SetActive(true);

            if (ResourceManagerMono.Instance.IsEveryplayEnabled ())
            {
                GameManager.Instance.EveryplayManager.TutorialOn = true;
            }
            
            _activeControlPanel.SetActive (true);
			_currentPanel = _activeControlPanel;
		}
		// Retry is followed at once by Pause, so the scene stays paused until something such as
		// OnTutorialButtonClick calls StartGame.
		SceneScript.Retry ();
		SceneScript.Pause ();
	}

	public void OnClickSetup ()
	{
        OnClickBack ();
	}


	//Buttons for mobile player controlls
	public void OnBtnDownP1Left ()
	{
		_btnP1LeftDown = true;
		// A press sets the axis at once, so when both buttons are held the most recent press
		// decides the direction.
		_p1HorizontalVirtualAxis.Update (-1);
	}
	public void OnBtnUpP1Left ()
	{
		// Release falls back to the other button if it is still held. Example: hold left (-1),
		// press right (+1), release right, and the axis returns to -1 because the left flag is
		// still true.
		_btnP1LeftDown = false;
		if (_btnP1RightDown) {
			_p1HorizontalVirtualAxis.Update (1);
		} else {
			_p1HorizontalVirtualAxis.Update (0);
		}
		
	}

	public void OnBtnDownP1Right ()
	{
		_btnP1RightDown = true;
		_p1HorizontalVirtualAxis.Update (1);
	}
	public void OnBtnUpP1Right ()
	{
		_btnP1RightDown = false;
		if (_btnP1LeftDown) {
			_p1HorizontalVirtualAxis.Update (-1);
		} else {
			_p1HorizontalVirtualAxis.Update (0);
		}
	}

	/// <summary>
	/// Player two's buttons follow the same rules, using their own axis and flags.
	/// </summary>
	public void OnBtnDownP2Left ()
	{
		_btnP2LeftDown = true;
		_p2HorizontalVirtualAxis.Update (-1);
	}
	public void OnBtnUpP2Left ()
	{
		_btnP2LeftDown = false;
		if (_btnP2RightDown) {
			_p2HorizontalVirtualAxis.Update (1);
		} else {
			_p2HorizontalVirtualAxis.Update (0);
		}
	}

	public void OnBtnDownP2Right ()
	{
		_btnP2RightDown = true;
		_p2HorizontalVirtualAxis.Update (1);
	}
	public void OnBtnUpP2Right ()
	{
		_btnP2RightDown = false;
		if (_btnP2LeftDown) {
			_p2HorizontalVirtualAxis.Update (-1);
		} else {
			_p2HorizontalVirtualAxis.Update (0);
		}
	}

	/// <summary>
	/// Hides the tutorial view, starts the game in the scene script, and closes any mission or
	/// daily challenge popup that pause or retry opened.
	/// </summary>
	public void OnTutorialButtonClick()
	{
        if (ResourceManagerMono.Instance.IsEveryplayEnabled ())
        {
            GameManager.Instance.EveryplayManager.TutorialOn = false;
        }

        tutorialView.SetActive (false);
		SceneScript.StartGame();

		GameManager gameManager = GameManager.Instance;
		if (MissionManager.Instance.Mission != null)
		{
			panelMissionModeUI.GetComponent<MissionModeUI> ().HideMissionPopup ();
		}
        panelDailyChallengeUI.GetComponent<DailyChallengeUI>().HidePopup();
    }

	//Helpers
	private void ResetControls ()
	{
		// When the controls panel is hidden at round end, any button still held would leave its
		// axis value and flag set. Zeroing everything here means the next round starts with no
		// steering input.
		_p1HorizontalVirtualAxis.Update(0);
		_p2HorizontalVirtualAxis.Update(0);
		_btnP1LeftDown = false;
		_btnP1RightDown = false;
		_btnP2LeftDown = false;
		_btnP2RightDown = false;
	}

	//Called when the game mode changes state
	private void GameStateChanged (GameStateEvent gameStateEvent)
	{
		// Round start and end only show or hide _currentPanel. GameStarted clears the game-over
		// and multiplayer screens and sets the player's ready flag, which OnClickRetry raised,
		// back to false. GameEnded shows the game-over menu and coin counter.
		switch (gameStateEvent) {
		case GameStateEvent.RoundStarted:
			_currentPanel.SetActive (true);//Remember to enable the views again
			break;
		case GameStateEvent.RoundEnded:
			_currentPanel.SetActive (false);//Disable control views when round is over
			ResetControls ();//Reset the controls when round ends
			break;
		case GameStateEvent.GameStarted:
			panelGameOverMenu.SetActive (false);
            coinCounter.SetActive(false);
			multiplayerInfoScreen.SetActive (false);

			if (MatchSettings.Instance.gameMode == GameMode.Multiplayer && GameManager.Instance.multiplayerSettings.player != null) {
				if (NetworkServer.active) {
					GameManager.Instance.multiplayerSettings.player.readyToPlay = false;
					GameManager.Instance.multiplayerSettings.player.CallRpcSetReadyToPlay (false);
				} else {
					GameManager.Instance.multiplayerSettings.player.readyToPlay = false;
					GameManager.Instance.multiplayerSettings.player.CallCmdSetReadyToPlay (false);
				}
			}
			break;
		case GameStateEvent.GameEnded:

			panelGameOverMenu.SetActive (true);
            coinCounter.SetActive(true);
            
			_currentPanel.SetActive (false);
			//If we are playing football, disable the setup button and slow down animations for the buttons
			if (SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Football) {				
				Transform setupButton = panelGameOverMenu.transform.Find ("Buttons").Find("Setup");
				setupButton.gameObject.SetActive (false);
				panelPauseMenu.SetActive (false);
				panel1PControls.SetActive (false);
				panel2PControls.SetActive (false);
				panelGameOverMenu.transform.Find ("Buttons").GetComponent<Animator> ().speed = 0.3f;
				ResetControls ();
			}

			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Only the Android back key is handled; every other key is ignored.
	/// </summary>
	void OnKeyDown (InputManager.Keys key)
	{
		//Back button
		if (key == InputManager.Keys.AndroidBackButton) {
			OnAndroidBackButtonClick ();
		}
	}

    /// <summary>
    /// The multiplayer control panels, mission and daily challenge panels, and the multiplayer info
    /// screen are not touched here. They keep the active state saved in the scene until later code
    /// changes it.
    /// </summary>
    void HideAllPanels()
    {
        panel1PControls.SetActive(false);
        panel2PControls.SetActive(false);
        panelPauseMenu.SetActive(false);
        panelGameOverMenu.SetActive(false);
        panelClassicModeUI.SetActive(false);
        panelKothModeUI.SetActive(false);
        panelSliders.SetActive(false);
        panelRaidBossUI.SetActive(false);
        coinCounter.SetActive(false);

    }

  
}
