/*
 * Drives the score and end-of-match display for a two-player match from the BaseScene PlayerScored
 * and GameStateChanged events, which it listens to only while enabled. On a client that is not
 * also the server, Awake swaps every player-1 and player-2 field (stars, text keys, colours,
 * spinners) before anything reads them, so the "p1" and "blue" fields then point at the other
 * side's objects. PlayerScored lights the star for the new score, shows a score or win message,
 * and on a plain goal places a spinner on that star for Update to fade out. When the game ends,
 * the game mode, mission state, ads and campaign flags decide which slider bars slide in and at
 * which slots.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public partial class FootballModeUI : MonoBehaviour
{
	public GameObject sliderPanel;

	/// <summary>
	/// Unlit stars; only their Length is read, to mirror star indices when counting from the far
	/// end.
	/// </summary>
	public GameObject[] p1BlancStars;
	/// <summary>
	/// Lit stars, indexed by score minus one; ResetScores hides all of them.
	/// </summary>
	public GameObject[] p1ScoreStars;

	public GameObject[] p2BlancStars;
	public GameObject[] p2ScoreStars;

	public GameObject scoreText;
	public GameObject winText;

	public GameObject redSpinner;
	public GameObject blueSpinner;

	private Animator _myAnimator;

	public Image prizesImage;
	public SoundButton prizesSoundButton;
	public Sprite daSportsLogo;

	private SliderPanel _sliderPanelScript;
	private LocalizationManager _lman;
	private BaseScene _sceneScript;
	private GameManager _gman;
	/// <summary>
	/// Anchored positions of the two gray-star groups, captured in Awake and put back on
	/// GameStarted.
	/// </summary>
	private Vector2 blueStarOrigAnchors;
	private Vector2 redStarOrigAnchors;

	/// <summary>
	/// Shared with Update: ShowSpinnerAtPosition sets both fields and Update fades _activeSpinner
	/// while _fadeOutSpinner is true.
	/// </summary>
	private GameObject _activeSpinner;
	private bool _fadeOutSpinner;

	/// <summary>
	/// Localization keys rather than display text; Awake swaps the blue and red pairs on a client.
	/// </summary>
	string blueWinsText = "blue_wins";
	string blueScoresText = "blue_scores";
	string redWinsText = "red_wins";
	string redScoresText = "red_scores";

	Color p1Color = new Color32(67, 167, 248, 255);
	Color p2Color = new Color32(255, 44, 51, 255);

	void OnEnable() {
		BaseScene.PlayerScored += PlayerScored;
		BaseScene.GameStateChanged += GameStateChanged;
	}

	void OnDisable() {
		BaseScene.PlayerScored -= PlayerScored;
		BaseScene.GameStateChanged -= GameStateChanged;
	}

	void Awake() {
		// A client that is not the server swaps the two sides. This runs before ResetScores, which
		// clears both arrays, so the order does not change what is hidden.
		if(!NetworkServer.active && NetworkClient.active) {
			GameObject[] tempP1BlancStars = p1BlancStars;
			p1BlancStars = p2BlancStars;
			p2BlancStars = tempP1BlancStars;

			GameObject[] tempP1Score = p1ScoreStars;
			p1ScoreStars = p2ScoreStars;
			p2ScoreStars = tempP1Score;

			string tempP1ScoreText = blueWinsText;
			blueWinsText = redWinsText;
			redWinsText = tempP1ScoreText;

			string tempP2ScoreText = blueScoresText;
			blueScoresText = redScoresText;
			redScoresText = tempP2ScoreText;
		
			Color tempP1Col = p1Color;
			p1Color = p2Color;
			p2Color = tempP1Col;

			GameObject tempP1Spinner = blueSpinner;
			blueSpinner = redSpinner;
			redSpinner = tempP1Spinner;
		}
		
		_myAnimator = GetComponent<Animator>();
		scoreText.SetActive(false);
		winText.SetActive(false);
		ResetScores();
		// Both star groups are found by name; if either object is missing, GetComponent is called
		// on null and Awake throws.
		blueStarOrigAnchors = GameObject.Find("P1GrayStars").GetComponent<RectTransform>().anchoredPosition;
		redStarOrigAnchors = GameObject.Find("P2GrayStars").GetComponent<RectTransform>().anchoredPosition;
	}

	void Start () {
		_lman = LocalizationManager.Instance;
		_gman = GameManager.Instance;
		_sliderPanelScript = sliderPanel.GetComponent<SliderPanel>();
		_sceneScript = GameObject.Find (Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
	}

	void GameStateChanged(GameStateEvent gameStateEvent) {
		switch(gameStateEvent) {
			case GameStateEvent.RoundStarted:
				// reset spinners
				redSpinner.SetActive(false);
				blueSpinner.SetActive(false);
				break;
			case GameStateEvent.RoundEnded:
				break;
			case GameStateEvent.GameStarted:
				ResetScores();
				// Clears the MoveStars flag set at GameEnded and puts both star groups back at the
				// positions captured in Awake.
				_myAnimator.SetBool("MoveStars", false);
				GameObject.Find("P1GrayStars").GetComponent<RectTransform>().anchoredPosition = blueStarOrigAnchors;
				GameObject.Find("P2GrayStars").GetComponent<RectTransform>().anchoredPosition = redStarOrigAnchors;
				break;
			case GameStateEvent.GameEnded:
				_myAnimator.SetBool("MoveStars", true);

				// firstPos is the slot for the prize bar and moves down as other bars take slots.
				// For example, when the manager is enabled, the replay bar goes to position1, the
				// ad bar to position3 and the prize bar to position5.
				Vector3 firstPos = _sliderPanelScript.position3;
				Slider.BtnDelegate watchReplayCallback = _sceneScript.PlayReplay;
				// The replay bar is set up in every branch, but it only slides in where a branch
				// below runs it.
				_sliderPanelScript.viewReplayBar.Init(string.Empty, _lman.GetString("watch_replay"), watchReplayCallback);

				var matchSettings = SingletonBase<MatchSettings>.Instance;
				// In Multiplayer mode no bar slides in.
				if(matchSettings.gameMode == Utils.GameMode.Multiplayer) {
				}
				else if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.IsCurrentlyComplete()) {
					//COMPLETED MISSION
					_sliderPanelScript.missionCompleteBar.Init(string.Empty, _lman.GetString("choose_reward"), null);
					// With a completed mission, the replay bar slides to position0 at 0.5 s and
					// the mission bar to position4 at 0.7 s. Without the manager, the mission bar
					// goes alone to position3.
					if(_gman.EveryplayManager.IsEnabled) {
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar, SliderPanel.Animations.slideInFromLeft, 0.5f, _sliderPanelScript.position0));
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.missionCompleteBar, SliderPanel.Animations.slideInFromRight, 0.7f, _sliderPanelScript.position4));
					}
					else {
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.missionCompleteBar, SliderPanel.Animations.slideInFromRight, 0.7f, _sliderPanelScript.position3));
					}
				}
				else {
					// The ad bar is initialised only when ads are enabled. Its button requests a
					// 50-coin rewarded ad tagged "Endscreen".
					if(SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled()) {
						Slider.BtnDelegate rewardedAdButton = () => {
							Debug.Log("WATCH AD!");

							SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.Coins, "Endscreen", 50);
						};
						_sliderPanelScript.watchAdBar.Init(string.Empty, _lman.GetString("earn_coins"), rewardedAdButton);
					}

					if(_gman.EveryplayManager.IsEnabled) {
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar, SliderPanel.Animations.slideInFromLeft, 1.5f, _sliderPanelScript.position1));
						if(SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled()) {
							_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.watchAdBar, SliderPanel.Animations.slideInFromRight, 1.7f, _sliderPanelScript.position3));
						}
						firstPos = _sliderPanelScript.position5;
					}
					else if(!SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled() && !SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled()) {
						_sliderPanelScript.watchAdBar.gameObject.SetActive(false);
						_sliderPanelScript.viewReplayBar.gameObject.SetActive(false);
					}
					else {
						// This branch runs when the manager is off but one of the resource flags
						// is on. The ad bar goes to position2 and the prize bar moves to
						// position4.
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.watchAdBar, SliderPanel.Animations.slideInFromRight, 1.7f, _sliderPanelScript.position2));
						firstPos = _sliderPanelScript.position4;
					}

					// When the campaign is shown, the prize bar opens an external page whose link
					// varies with whether player 2 is AI, and the prize image is swapped.
					if(_gman.ShouldShowCampaign("SportsEndscreen")) {
						Slider.BtnDelegate sportsButton = () => {
							Debug.Log("Directing to da sports page...");

							if(SingletonBase<MatchSettings>.Instance.p2AIOn) {
								Application.OpenURL("https://app.appsflyer.com/com.example.sportsgame?pid=cross_promo&c=kickoff_scr1P");
							}
							else {
								Application.OpenURL("https://app.appsflyer.com/com.example.sportsgame?pid=cross_promo&c=kickoff_scr2P");
							}
						};
						_sliderPanelScript.winPrizesBar.Init(string.Empty, _lman.GetString("get_driveahead_sports"), sportsButton);
						prizesImage.sprite = daSportsLogo;
						prizesImage.SetNativeSize();
						// SetNativeSize sizes the image to the sprite's pixels, so this scale must
						// come after it to shrink the result.
						prizesImage.rectTransform.localScale = new Vector3(0.15f, 0.15f, 1f);
						prizesSoundButton.transition = Selectable.Transition.ColorTint;
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.winPrizesBar, SliderPanel.Animations.slideInFromLeft, 1.9f, firstPos));
					}
					else {
						Slider.BtnDelegate prizesBtn = _sceneScript.OnClickWinPrizesSlider;
						_sliderPanelScript.winPrizesBar.Init(string.Empty, _lman.GetString("win_prizes"), prizesBtn);
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.winPrizesBar, SliderPanel.Animations.slideInFromLeft, 1.9f, firstPos));
					}
				}
				break;
		}
	}

	void PlayerScored(int player, int score, bool playerWon) {
		// score is the count after this goal, so the first goal (score 1) lights index 0.
		int index = score - 1;

		Text scoreTextText = scoreText.GetComponent<Text>();
		Text winTextText = winText.GetComponent<Text>();

		if (player == 1) {
			if(playerWon) {
				winTextText.text = _lman.GetString(blueWinsText);
				winTextText.color = p1Color;
				winText.SetActive(true);
				
			}
			else {
				scoreTextText.text = _lman.GetString(blueScoresText);
				scoreTextText.color = p1Color;
				scoreText.SetActive(true);
			}

			// On a client, player 1's stars are counted from the end. With 5 stars, score 2 gives
			// index 1 and starIndex 3.
			int starIndex = (!NetworkServer.active && NetworkClient.active) ? p1BlancStars.Length - 1 - index : index;
			if (index >= 0 && index < p1ScoreStars.Length) {
				p1ScoreStars[starIndex].SetActive(true);
				p1ScoreStars[starIndex].GetComponent<Animator>().SetTrigger("Run");
			}
		}
		else if (player == 2) {
			var gman = GameManager.Instance;
			// While an active mission has failed, a player-2 goal shows the "whoops" text in place
			// of the score or win message.
			if (SingletonBase<MissionManager>.Instance.Mission != null 
				                && SingletonBase<MissionManager>.Instance.HasFailed()) {
				// ugly hotfix
				scoreTextText.text = _lman.GetString("whoops");
				scoreTextText.color = p2Color;
				scoreText.SetActive(true);
			}
			else if(playerWon) {
				winTextText.text = _lman.GetString(redWinsText);
				winTextText.color = p2Color;
				winText.SetActive(true);
				
			}
			else  {
				scoreTextText.text = _lman.GetString(redScoresText);
				scoreTextText.color = p2Color;
				scoreText.SetActive(true);
			}
						
			// Player 2 is mirrored the other way: the host counts from the end and a client counts
			// from the start.
			int starIndex = (!NetworkServer.active && NetworkClient.active) ? index : p2BlancStars.Length - 1 - index;
			if (index >= 0 && index < p2ScoreStars.Length) {
				p2ScoreStars[starIndex].SetActive(true);
				p2ScoreStars[starIndex].GetComponent<Animator>().SetTrigger("Run");
			}
		}

		// This hides only the score text, two seconds later; the win text stays up.
		Invoke("HideScoreText", 2);

		// On a goal that does not win, the replay bar is offered outside the Multiplayer and
		// Football modes, and a spinner is placed on the star just lit.
		if(!playerWon) {
			if(SingletonBase<MatchSettings>.Instance.gameMode != Utils.GameMode.Multiplayer && SingletonBase<MatchSettings>.Instance.gameMode != Utils.GameMode.Football) {
				Slider.BtnDelegate watchReplayCallback = _sceneScript.PlayReplay;
				_sliderPanelScript.viewReplayBar.Init(string.Empty, _lman.GetString("watch_replay"), watchReplayCallback);
				_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar, SliderPanel.Animations.slideInFromLeft, 0.5f, _sliderPanelScript.position1));
			}

			if(player == 1) {
				int starIndex = (!NetworkServer.active && NetworkClient.active) ? p1BlancStars.Length - 1 - index : index;
				// The star index is recomputed the same way as above so that the spinner lands on
				// the lit star.
				ShowSpinnerAtPosition(blueSpinner, p1ScoreStars[starIndex].transform.position);
			}
			else if (player == 2) {
				int starIndex = (!NetworkServer.active && NetworkClient.active) ? index : p2BlancStars.Length - 1 - index;
				ShowSpinnerAtPosition(redSpinner, p2ScoreStars[starIndex].transform.position);
			}
		}
	}

	/// <summary>
	/// Resets the spinner to full opacity and starts the fade. A later call replaces
	/// _activeSpinner, so only the newest spinner is faded.
	/// </summary>
	void ShowSpinnerAtPosition(GameObject spinner, Vector3 position) {
		spinner.transform.position = position;
		spinner.SetActive(true);
		_activeSpinner = spinner;

		Image AImage = _activeSpinner.GetComponent<Image>();
		AImage.color = new Color(1f, 1f, 1f, 1f);
		_fadeOutSpinner = true;
	}

	void HideScoreText() {
		scoreText.SetActive(false);
	}

	void Update() {
		if(_fadeOutSpinner) {
			Image AImage = _activeSpinner.GetComponent<Image>();
			if(AImage != null) {
				// Alpha drops by 0.005 each frame, so a fade from 1 takes about 200 frames, which
				// is about 3.3 s at 60 fps. The colour is rebuilt as white, so any tint is
				// dropped.
				AImage.color = new Color(1f, 1f, 1f, AImage.color.a - 0.005f);
			    if(AImage.color.a <= 0f) {
			        _activeSpinner.SetActive(false);
			        _fadeOutSpinner = false;
			    }
			}
		}
	}

	/// <summary>
	/// Hides only the lit stars on both sides; the unlit stars stay visible.
	/// </summary>
	void ResetScores() {
		foreach (GameObject ps in p1ScoreStars) {
			ps.SetActive(false);
		}
		foreach (GameObject ps in p2ScoreStars) {
			ps.SetActive(false);
		}
	}
}
