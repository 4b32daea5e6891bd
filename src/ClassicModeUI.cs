/*
 * Drives the match HUD for classic mode: score stars per player, the score, win, tie and mission
 * messages, the spinner that marks the latest star, and the end-of-game panel of sliding bars. It
 * listens to the static BaseScene events PlayerScored and GameStateChanged while enabled. Awake
 * swaps every per-player field when the instance is a pure network client, so later code reads
 * "p1" and "blue" as whichever side those swapped fields now hold. Awake only needs inspector
 * fields, but Start fetches the singletons and scene script that PlayerScored and ShowSliders
 * need. GameEnded leads either to an ad offer followed by the sliders, or straight to the sliders.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public partial class ClassicModeUI : MonoBehaviour {
	public GameObject sliderPanel;

	/// <summary>
	/// The score stars and the blank ("Blanc") placeholders are paired by index: lighting a score
	/// star hides the blank at the same index, and ResetScores restores every pair.
	/// </summary>
	public GameObject[] p1BlancStars;
	public GameObject[] p1ScoreStars;
	public GameObject[] p2BlancStars;
	public GameObject[] p2ScoreStars;
	public GameObject scoreText;
	public GameObject winText;
	public GameObject redSpinner;
	public GameOverOffer _gameOverOffer;
	public GameObject blueSpinner;
	
	private Animator _myAnimator;
	private SliderPanel _sliderPanelScript;
	private LocalizationManager _lman;
	private BaseScene _sceneScript;
	private GameManager _gman;
	/// <summary>
	/// Anchored positions of the gray star groups, captured in Awake and written back on
	/// GameStarted, because the "MoveStars" animation moves these groups at game end.
	/// </summary>
	private Vector2 blueStarOrigAnchors;
	private Vector2 redStarOrigAnchors;

	/// <summary>
	/// Localization keys rather than display text; Awake may swap them, so each holds the key for
	/// whichever side its field now refers to.
	/// </summary>
	private string blueWinsText = "blue_wins";
	private string blueScoresText = "blue_scores";
	private string redWinsText = "red_wins";
	private string redScoresText = "red_scores";
	
	private Color p1Color = new Color32(67,167,248,255);
	private Color p2Color = new Color32(255,44,51,255);

	/// <summary>
	/// Subscribing in OnEnable and unsubscribing in OnDisable keeps the static events from calling
	/// into a disabled or destroyed HUD.
	/// </summary>
	void OnEnable()
	{
		BaseScene.PlayerScored += PlayerScored;
		BaseScene.GameStateChanged += GameStateChanged;
	}

	void OnDisable()
	{
		BaseScene.PlayerScored -= PlayerScored;
		BaseScene.GameStateChanged -= GameStateChanged;
	}
	
	// Use this for initialization
	void Awake () {
		// True only on a client that is not also the server (not the host). Stars, text keys,
		// colors and spinners are all swapped together so the blue and red fields stay consistent
		// with each other.
		if ((!NetworkServer.active) && (NetworkClient.active)) {
			var tempStars = p1BlancStars;
			p1BlancStars = p2BlancStars;
			p2BlancStars = tempStars;
			tempStars = p1ScoreStars;
			p1ScoreStars = p2ScoreStars;
			p2ScoreStars = tempStars;
			
			var temp = blueWinsText;
			blueWinsText = redWinsText;
			redWinsText = temp;
			
			temp = blueScoresText;
			blueScoresText = redScoresText;
			redScoresText = temp;
			
			Color c = p1Color;
			p1Color = p2Color;
			p2Color = c;

			GameObject spinner = blueSpinner;
			blueSpinner = redSpinner;
			redSpinner = spinner;
		}
		
		_myAnimator = GetComponent<Animator>();
	
		scoreText.SetActive(false);
		winText.SetActive(false);

		ResetScores();
		
		// Read after ResetScores, before any animation has run, so these are the resting
		// positions.
		blueStarOrigAnchors = GameObject.Find("P1GrayStars").GetComponent<RectTransform>().anchoredPosition;
		redStarOrigAnchors = GameObject.Find("P2GrayStars").GetComponent<RectTransform>().anchoredPosition;

	}
	
	// Use this for initialization
	void Start () {
		// These lookups happen in Start, not Awake, so the singletons and the scene manager object
		// exist by then; handlers that run before Start would find these fields unset.
		_gman = GameManager.Instance;
		_lman = LocalizationManager.Instance;
		_sliderPanelScript = sliderPanel.GetComponent<SliderPanel>();
		_sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
	}

	void GameStateChanged(GameStateEvent gameStateEvent)
	{
		switch (gameStateEvent) {
			case GameStateEvent.RoundStarted:
				// Spinners mark the star just scored between rounds and are hidden again when play
				// resumes.
				redSpinner.SetActive(false);
				blueSpinner.SetActive(false);
				break;
			case GameStateEvent.RoundEnded:

				break;
			case GameStateEvent.GameStarted:
				// Puts the HUD back to its fresh state for a new game: no stars lit, animator flag
				// cleared, and gray star groups back at the positions captured in Awake.
				ResetScores();
				_myAnimator.SetBool("MoveStars", false);
				GameObject.Find("P1GrayStars").GetComponent<RectTransform>().anchoredPosition = blueStarOrigAnchors;
				GameObject.Find("P2GrayStars").GetComponent<RectTransform>().anchoredPosition = redStarOrigAnchors;
				break;
			case GameStateEvent.GameEnded:
				// The offer is shown only when all five hold: no mission, an AI opponent,
				// internet, an ad ready, and a classic win; otherwise the sliders come up at once.
				if (MissionManager.Instance.Mission == null && MatchSettings.Instance.p2AIOn && GameManager.Instance.TimeManager.HasInternetConnectivity() && AdsHelper.Instance.IsAdReady() && PlayerDataManager.Instance.wonClassic) {
					StartCoroutine(ShowOffer());
				} else {
					ShowSliders();
				}
				 break;
		}
	}
	
	private IEnumerator ShowOffer () {
		// Realtime wait, so the two-second delay still passes when Time.timeScale is zero.
		yield return new WaitForSecondsRealtime(2f);
		// ShowSliders is handed over as the callback, so the slider panel comes after the offer
		// instead of alongside it.
		_gameOverOffer.Show(() => {
			ShowSliders();
		});
	}
	
	void ShowSliders () {

		_myAnimator.SetBool("MoveStars", true);

		// Slot for the final bar. It starts at position3 and is moved to position5 or position4
		// depending on which bars are placed above it.
		Vector3 lastSlidePosition = _sliderPanelScript.position3;

		Slider.BtnDelegate watchReplayCallback;

		if (ResourceManagerMono.Instance.IsEveryplayEnabled()) {
			watchReplayCallback = PlayReplay;
			_sliderPanelScript.viewReplayBar.Init("", _lman.GetString("watch_replay"), watchReplayCallback);
		}

		// Multiplayer adds nothing beyond the star animation and the replay bar setup above.
		if (MatchSettings.Instance.gameMode == Utils.GameMode.Multiplayer) {

		} else if (MissionManager.Instance.Mission != null && MissionManager.Instance.IsCurrentlyComplete(null)) {
			_sliderPanelScript.missionCompleteBar.Init("", _lman.GetString("choose_reward"), null);

			if (_gman.EveryplayManager.IsEnabled) {
				// With replay enabled the replay bar takes the top slot (position0) and the
				// mission bar goes to position4; without it the mission bar alone sits at
				// position3.
				_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar, SliderPanel.Animations.slideInFromLeft, 0.5f, _sliderPanelScript.position0));
				_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.missionCompleteBar, SliderPanel.Animations.slideInFromRight, 0.7f, _sliderPanelScript.position4));


				// Clears the replay reward flag and shows the coin reward panel, so a reward can
				// be earned from this replay; PlayReplay hides the panel again.
				_sceneScript.rewardedReplayWatched = false;
				_sliderPanelScript.viewReplayBar.GetComponent<ReplayReward>().coinRewardPanel.gameObject.SetActive(true);
			} else {
				_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.missionCompleteBar, SliderPanel.Animations.slideInFromRight, 0.7f, _sliderPanelScript.position3));	
			}

		} else {

			if (ResourceManagerMono.Instance.IsAdsEnabled() && PlayerDataManager.Instance.IsTutorialCompleted()) {
				// Shows a rewarded ad for 50 coins tagged "Endscreen", then loads the Menu scene.
				Slider.BtnDelegate watchAdCallback = delegate() {
					AdsHelper.Instance.ShowRewardedAd(Utils.AdRewardType.Coins, "Endscreen", 50);
					SceneManager.LoadScene("Menu");
				};
				_sliderPanelScript.watchAdBar.Init("", _lman.GetString("earn_coins"), watchAdCallback);
			}

			Slider.BtnDelegate buyFromStoreCallback = delegate() {
				// Sets the shop tab to open and queues the IAP shop menu before loading Menu, so
				// the menu scene can open straight into the shop.
				_gman.CurrentIapTarget = "hotwheelsTab";
				_gman.initialMenuOrder.Add(Utils.Menus.IAPShop);
				SceneManager.LoadScene("Menu");
			};
			_sliderPanelScript.buyFromStoreBar.Init("", LocalizationManager.Instance.GetString("get_hot_wheels_content"), buyFromStoreCallback);

	
			// Layout when both replay and ads are enabled: replay bar at position1, optional store
			// bar at position3, final bar at position5.
			if (_gman.EveryplayManager.IsEnabled && ResourceManagerMono.Instance.IsAdsEnabled()) {
				_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar, SliderPanel.Animations.slideInFromLeft, 0.9f, _sliderPanelScript.position1));

				if(MissionManager.Instance.Mission != null) {
					if(MissionManager.Instance.Mission.IsSuperstarMission) {
						// The store bar is offered only on a superstar mission while the event is
						// active and the player does not yet own all of its content.
						if (DriveAheadStoreAssets.IsHotwheelsEventActive() && !DriveAheadStoreAssets.OwnAllHotwheelsContent()) {
							_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.buyFromStoreBar, SliderPanel.Animations.slideInFromRight, 0.7f, _sliderPanelScript.position3));
						}
					}
				}

				lastSlidePosition = _sliderPanelScript.position5;
			} else if (!ResourceManagerMono.Instance.IsAdsEnabled() && !ResourceManagerMono.Instance.IsEveryplayEnabled()){
				_sliderPanelScript.watchAdBar.gameObject.SetActive(false);
				_sliderPanelScript.viewReplayBar.gameObject.SetActive(false);
			} else {
				if(MissionManager.Instance.Mission != null) {
					if(MissionManager.Instance.Mission.IsSuperstarMission) {
						if (DriveAheadStoreAssets.IsHotwheelsEventActive()  && !DriveAheadStoreAssets.OwnAllHotwheelsContent()) {
							_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.buyFromStoreBar, SliderPanel.Animations.slideInFromRight, 0.7f, _sliderPanelScript.position2));
						}
					}
				}

				// Without the replay bar, the store bar moves up to position2 and the final bar to
				// position4.
				lastSlidePosition = _sliderPanelScript.position4;
				
				if (PlayerDataManager.Instance.IsTutorialCompleted()) {
					_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.winPrizesBar, SliderPanel.Animations.slideInFromLeft, 0.5f, lastSlidePosition));
				}
			}
			
			Slider.BtnDelegate buyAndEarnCallback = _sceneScript.OnClickWinPrizesSlider;

			_sliderPanelScript.winPrizesBar.Init("", _lman.GetString("win_prizes"), buyAndEarnCallback);

			// GetInt returns 1 when the key is missing, so a player with no saved
			// "tutorialCompleted" value still gets the win-prizes bar slid in.
			if (PlayerPrefs.GetInt("tutorialCompleted", 1) == 1 ) {
				_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.winPrizesBar, SliderPanel.Animations.slideInFromLeft, 0.5f, lastSlidePosition));
			}
		}
	}
	
	public void PlayerScored(int player, int score, bool playerWon) {
		// Scores are 1-based, so score 1 maps to star 0; out-of-range scores light no star.
		int index = score - 1;

		Text scoreTextText = scoreText.GetComponent<Text>();
		Text winTextText = winText.GetComponent<Text>();
			
		// A win that completes the current mission takes priority over the normal blue or red
		// messages and always lights a star from p1ScoreStars.
		if (playerWon && MissionManager.Instance.Mission != null && MissionManager.Instance.IsCurrentlyComplete()) {
			scoreTextText.text = _lman.GetString("mission_complete");
			scoreTextText.color = new Color32(67,167,248,255);
			scoreText.SetActive(true);



			// Enable star
			if (index >= 0 && index < p1ScoreStars.Length) {
				p1ScoreStars[index].SetActive(true);
				p1ScoreStars[index].GetComponent<Animator>().SetTrigger("Run");
			}

		} else if (player == 0) {
			scoreTextText.text = _lman.GetString("tie");
			scoreTextText.color = new Color32(115,223,74,255);
			scoreText.SetActive(true);
		} else if (player == 1) {
			
			if (playerWon) {
				winTextText.text = _lman.GetString(blueWinsText);
				winTextText.color = p1Color;
				winText.SetActive(true);
			}
			else {
				scoreTextText.text = _lman.GetString(blueScoresText);
				scoreTextText.color = p1Color;
				scoreText.SetActive(true);
			}
			
			if (index >= 0 && index < p1ScoreStars.Length) {
				// Star order runs opposite for the two sides. With 3 stars and score 1, on the
				// host player 1 lights star 0 and player 2 lights star 2; on a pure client player
				// 1 lights star 2 and player 2 lights star 0.
				int starIndex = (!NetworkServer.active && NetworkClient.active) ? p1BlancStars.Length - 1 - index
					 : index;
				
				p1ScoreStars[starIndex].SetActive(true);
				p1BlancStars[starIndex].SetActive(false);

				p1ScoreStars[starIndex].GetComponent<Animator>().SetTrigger("Run");
			}
			
		} else if (player == 2) {

			GameManager _gman = GameManager.Instance;

			// A failed mission replaces red's score or win message with "whoops".
			if (MissionManager.Instance.Mission != null && MissionManager.Instance.HasFailed()) {
				scoreTextText.text = _lman.GetString("whoops");
				scoreTextText.color = new Color32(255,44,51,255);
				scoreText.SetActive(true);
			}
			else if (playerWon) {
				winTextText.text = _lman.GetString(redWinsText);
				winTextText.color = p2Color;
				winText.SetActive(true);
			}
			else {
				scoreTextText.text = _lman.GetString(redScoresText);
				scoreTextText.color = p2Color;
				scoreText.SetActive(true);
			}
			
			if (index >= 0 && index < p2ScoreStars.Length) {
				int starIndex = (!NetworkServer.active && NetworkClient.active) ? index 
					: p2BlancStars.Length - 1 - index;

				p2ScoreStars[starIndex].SetActive(true);
				p2BlancStars[starIndex].SetActive(false);

				p2ScoreStars[starIndex].GetComponent<Animator>().SetTrigger("Run");
			}
			
		}
		
		// A score that does not win the game invites a replay outside multiplayer and moves the
		// matching spinner onto the star just lit, using the same index rule as above.
		if (!playerWon) {
			if (MatchSettings.Instance.gameMode != Utils.GameMode.Multiplayer && _gman.EveryplayManager.IsEnabled ){
				Slider.BtnDelegate watchReplayCallback = _sceneScript.PlayReplay;
				_sliderPanelScript.viewReplayBar.Init("", _lman.GetString("watch_replay"), watchReplayCallback);
				_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar, SliderPanel.Animations.slideInFromLeft, 0.5f, _sliderPanelScript.position1));
			}

			if (player == 1) {
				int starIndex = (!NetworkServer.active && NetworkClient.active) ? p1BlancStars.Length - 1 - index
					: index;
				
				ShowSpinnerAtPosition(blueSpinner, p1ScoreStars[starIndex].transform.position);
			} else if (player == 2) {
				int starIndex = (!NetworkServer.active && NetworkClient.active) ? index 
					: p2BlancStars.Length - 1 - index;

				ShowSpinnerAtPosition(redSpinner, p2ScoreStars[starIndex].transform.position);
			}
		}
					
	}

	/// <summary>
	/// Tutorial version of scoring: always player 1's stars and blue spinner, with the same 1-based
	/// index and client mirroring as PlayerScored.
	/// </summary>
	public void PlayerScoredTutorial(int score) {
		int index = score - 1;

		Text scoreTextText = scoreText.GetComponent<Text>();
		Text winTextText = winText.GetComponent<Text>();
		
		int starIndex = (!NetworkServer.active && NetworkClient.active) ? p1BlancStars.Length - 1 - index
			: index;

		// Enable star
		if (index >= 0 && index < p1ScoreStars.Length) {
			p1ScoreStars[starIndex].SetActive(true);
			p1BlancStars[starIndex].SetActive(false);
			p1ScoreStars[starIndex].GetComponent<Animator>().SetTrigger("Run");
		}


		ShowSpinnerAtPosition(blueSpinner, p1ScoreStars[starIndex].transform.position);
	}

	void ShowSpinnerAtPosition(GameObject spinner, Vector3 position) {
		spinner.transform.position = position;
		spinner.SetActive(true);
	}

	/// <summary>
	/// Once the replay starts, the coin reward panel that ShowSliders enabled is hidden.
	/// </summary>
	void PlayReplay() {
		_sceneScript.PlayReplay();

		_sliderPanelScript.viewReplayBar.GetComponent<ReplayReward>().coinRewardPanel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// All score stars off and all blank placeholders on; both Awake and GameStarted rely on this.
	/// </summary>
	void ResetScores() {
		foreach (GameObject star in p1ScoreStars) {
			star.SetActive(false);
		}
		
		foreach (GameObject star in p2ScoreStars) {
			star.SetActive(false);
		}
		
		foreach (GameObject star in p1BlancStars) {
			star.SetActive(true);
		}
		
		foreach (GameObject star in p2BlancStars) {
			star.SetActive(true);
		}
	}
}
