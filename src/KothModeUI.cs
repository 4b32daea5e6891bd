/*
 * Runs this mode's score HUD and its end-of-round and end-of-game screens from BaseScene's scoring
 * and game-state events. Start chooses between a plain score with high score and a
 * "collected/required" count for item-collection missions. A round end fills the final score label
 * and sets up the replay bar. A game end shows the level or mission name, saves a beaten high
 * score, and slides SliderPanel bars to positions that depend on whether EveryplayManager is
 * enabled and whether the mission is complete. The score is taken from player 1 only and compared
 * with the high score loaded when the game starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class KothModeUI : MonoBehaviour
{
	public GameObject sliderPanel;
	public GameObject levelName;
	public GameObject score;
	public GameObject highScore;
	public GameObject finalScore;

	public GameObject highScoreBase;

	private LocalizationManager lman;

	private Text _levelNameLabel;
	private Text _scoreLabel;
	private Text _highScoreLabel;
	private Text _finalScoreLabel;

	private SliderPanel _sliderPanelScript;
	private BaseScene _sceneScript;

	/// <summary>
	/// Loaded per level id on GameStarted and compared with _currentScore at round and game end.
	/// </summary>
	private int _currentHighScore;
	/// <summary>
	/// Player 1's latest total from PlayerScored, reset to 0 on RoundStarted.
	/// </summary>
	private int _currentScore;
	private GameManager _gman;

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

	void Awake()
	{
		_levelNameLabel = levelName.GetComponent<Text>();
		_scoreLabel = score.GetComponent<Text>();
		_highScoreLabel = highScore.GetComponent<Text>();
		_finalScoreLabel = finalScore.GetComponent<Text>();

		// Stays hidden until the first round ends.
		finalScore.SetActive(false);
	}

	void Start()
	{
		lman = SingletonBase<LocalizationManager>.Instance;
		_gman = SingletonBase<GameManager>.Instance;

		// The BaseScene found here supplies the level id, the level name key, replay playback and
		// the replay-reward flag.
		_sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
		_sliderPanelScript = sliderPanel.GetComponent<SliderPanel>();

		levelName.SetActive(false);
		// Item-collection missions show progress such as "0/5" and hide the high score; all other
		// cases show a plain count beside the high score.
		if (SingletonBase<MissionManager>.Instance.Mission == null ||
			!SingletonBase<MissionManager>.Instance.Mission.WinByCollectingItems)
		{
			_scoreLabel.text = "0";
			highScoreBase.SetActive(true);
		}
		else
		{
			highScoreBase.SetActive(false);
			_scoreLabel.text = "0/" + SingletonBase<MissionManager>.Instance.Mission.ItemsToCollect;
		}
	}

	private void GameStateChanged(GameStateEvent gameStateEvent)
	{
		switch (gameStateEvent)
		{
			case GameStateEvent.RoundStarted:
				_currentScore = 0;
				score.SetActive(true);
				_scoreLabel.text = "0";
				break;

			// A mission that is complete wins over a new high score. A new high score keeps its
			// own label and skips the score text below.
			case GameStateEvent.RoundEnded:
				if (SingletonBase<MissionManager>.Instance.Mission != null
					&& SingletonBase<MissionManager>.Instance.IsCurrentlyComplete(null))
				{
					_finalScoreLabel.text = lman.GetString("mission_complete");
					_finalScoreLabel.color = new Color32(67, 167, 248, 255);
				}
				else
				{
					// Only missions that allow high scores, or play with no mission, can get the
					// new-high-score label, e.g. high 12 and score 15.
					bool isNewHighScore = false;
					if (SingletonBase<MissionManager>.Instance.Mission == null ||
						SingletonBase<MissionManager>.Instance.Mission.AllowsHighscore)
					{
						if (_currentScore > _currentHighScore)
						{
							_finalScoreLabel.text = lman.GetString("new_high_score");
							_finalScoreLabel.color = new Color32(67, 167, 248, 255);
							isNewHighScore = true;
						}
					}

					// A score of 0 and a positive score share text logic but get different colors.
					if (!isNewHighScore && _currentScore == 0)
					{
						// Probably a time survival mission
						bool isTimedWinMission = (SingletonBase<MissionManager>.Instance.Mission != null
													&& SingletonBase<MissionManager>.Instance.Mission.WinByTime
													&& SingletonBase<MissionManager>.Instance.Mission.PlayerToWinByTime == 1);

						if (isTimedWinMission)
							_finalScoreLabel.text = lman.GetFormattedString("x_seconds_survived", _gman.secondsSurvided.ToString());
						else
							_finalScoreLabel.text = lman.GetString("your_score") + " " + _currentScore;

						_finalScoreLabel.color = new Color32(255, 44, 51, 255);
					}
					else if (!isNewHighScore)
					{
						// Probably a time survival mission
						bool isTimedWinMission = (SingletonBase<MissionManager>.Instance.Mission != null
													&& SingletonBase<MissionManager>.Instance.Mission.WinByTime
													&& SingletonBase<MissionManager>.Instance.Mission.PlayerToWinByTime == 1);

						if (isTimedWinMission)
							_finalScoreLabel.text = lman.GetFormattedString("x_seconds_survived", _gman.secondsSurvided.ToString());
						else
							_finalScoreLabel.text = lman.GetString("your_score") + " " + _currentScore;

						_finalScoreLabel.color = new Color32(67, 167, 248, 255);
					}
				}

				finalScore.SetActive(true);
				// The replay bar is set up again at every round end with PlayReplay as its action.
				_sliderPanelScript.viewReplayBar.badge.SetActive(false);

				Debug.Log("replay android");
				_sliderPanelScript.viewReplayBar.Init(
					string.Empty,
					lman.GetString("watch_replay"),
					PlayReplay);

				// The replay bar slides in only when EveryplayManager is enabled. A completed
				// mission puts it at position0, resets the replay reward and shows the coin panel
				// while hiding the ad bar; otherwise it goes to position1.
				if (_gman.EveryplayManager.IsEnabled)
				{
					if (SingletonBase<MissionManager>.Instance.Mission != null
					    && SingletonBase<MissionManager>.Instance.IsCurrentlyComplete(null))
					{
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar,
							SliderPanel.Animations.slideInFromLeft,
							0.5f,
							_sliderPanelScript.position0));
						_sceneScript.rewardedReplayWatched = false;
						_sliderPanelScript.viewReplayBar.GetComponent<ReplayReward>().coinRewardPanel.gameObject.SetActive(true);

						_sliderPanelScript.ToggleWatchAdBar(false);
					}
					else
					{
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar,
							SliderPanel.Animations.slideInFromLeft,
							0.5f,
							_sliderPanelScript.position1));
					}
				}
				break;

			case GameStateEvent.GameStarted:
				levelName.SetActive(false);
				// Read when the game starts, so a record saved at the end of this game takes
				// effect next game.
				_currentHighScore = _gman.GetKothHighScoreForLevel(_sceneScript.Level.id);
				_highScoreLabel.text = _currentHighScore.ToString();
				break;

			case GameStateEvent.GameEnded:
				score.SetActive(false);
				// Mission games show the mission's name key and other games the level's name key.
				if (SingletonBase<MissionManager>.Instance.Mission != null)
				{
					_levelNameLabel.text = lman.GetString(SingletonBase<MissionManager>.Instance.Mission.MissionName);
				}
				else
				{
					_levelNameLabel.text = lman.GetString(_sceneScript.Level.nameKey);
				}

				levelName.SetActive(true);

				// A completed mission shows the reward bar at position4 beside the replay bar when
				// EveryplayManager is enabled, or alone at position3 when it is not.
				if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.IsCurrentlyComplete(null))
				{
					_sliderPanelScript.missionCompleteBar.Init(
						string.Empty,
						lman.GetString("choose_reward"));
					if (_gman.EveryplayManager.IsEnabled)
					{
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar,
							SliderPanel.Animations.slideInFromLeft,
							0.5f,
							_sliderPanelScript.position0));
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.missionCompleteBar,
							SliderPanel.Animations.slideInFromRight,
							0.7f,
							_sliderPanelScript.position4));
					}
					else
					{
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.missionCompleteBar,
							SliderPanel.Animations.slideInFromRight,
							0.7f,
							_sliderPanelScript.position3));
					}
				}
				else
				{
					// The high score is saved only here at game end, e.g. high 12 and score 15
					// stores 15 with the label's line breaks turned into spaces. Missions that
					// disallow high scores leave the score bar uninitialized here.
					if (SingletonBase<MissionManager>.Instance.Mission == null ||
						SingletonBase<MissionManager>.Instance.Mission.AllowsHighscore)
					{
						if (_currentScore > _currentHighScore)
						{
							_gman.SetKothHighScoreForLevel(_sceneScript.Level.id, _currentScore);
							_sliderPanelScript.scoreBar.Init(_currentScore.ToString(), lman.GetStringAndReplaceOccurences("new_high_score", "\n", " "));
						}
						else
						{
							// Probably a time survival mission
							bool isTimedWinMission = (SingletonBase<MissionManager>.Instance.Mission != null
													&& SingletonBase<MissionManager>.Instance.Mission.WinByTime
													&& SingletonBase<MissionManager>.Instance.Mission.PlayerToWinByTime == 1);

							if (isTimedWinMission)
								_sliderPanelScript.scoreBar.Init(_gman.secondsSurvided.ToString(), lman.GetFormattedString("x_seconds_survived", _gman.secondsSurvided.ToString()));
							else
								_sliderPanelScript.scoreBar.Init(_currentScore.ToString(), lman.GetString("your_score"));
						}
					}

					// Shows a rewarded ad and then loads the Menu scene.
					_sliderPanelScript.watchAdBar.Init(
						string.Empty,
						SingletonBase<LocalizationManager>.Instance.GetString("earn_coins"),
						() =>
						{
							SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.Coins, "Endscreen", 50);
							SceneManager.LoadScene("Menu");
						});

					_sliderPanelScript.buyFromStoreBar.Init(
						string.Empty,
						SingletonBase<LocalizationManager>.Instance.GetString("get_hot_wheels_content"),
						() =>
						{
							Debug.Log("Go to store");

							// Sets the target tab and queues the IAP shop menu before loading
							// Menu, so the menu opens on the store.
							_gman.CurrentIapTarget = "hotwheelsTab";
							_gman.initialMenuOrder.Add(Utils.Menus.IAPShop);
							SceneManager.LoadScene("Menu");
						});

					// With EveryplayManager enabled the score bar goes to position5 and the side
					// bar to position3; when it is disabled they go to position4 and position2.
					if (_gman.EveryplayManager.IsEnabled)
					{
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.scoreBar,
							SliderPanel.Animations.slideInFromLeft,
							0.9f,
							_sliderPanelScript.position5));

						if (SingletonBase<MissionManager>.Instance.Mission != null &&
							SingletonBase<MissionManager>.Instance.Mission.IsSuperstarMission)
						{
							//superstar mission
							if (DriveAheadStoreAssets.IsHotwheelsEventActive() && !DriveAheadStoreAssets.OwnAllHotwheelsContent())
							{
								_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.buyFromStoreBar,
									SliderPanel.Animations.slideInFromRight,
									0.7f,
									_sliderPanelScript.position3));
								break;
							}
						}

						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.watchAdBar,
							SliderPanel.Animations.slideInFromRight,
							0.7f,
							_sliderPanelScript.position3));
					}
					else
					{
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.scoreBar,
							SliderPanel.Animations.slideInFromLeft,
							0.9f,
							_sliderPanelScript.position4));

						if (SingletonBase<MissionManager>.Instance.Mission != null &&
							SingletonBase<MissionManager>.Instance.Mission.IsSuperstarMission)
						{
							//superstar mission
							if (DriveAheadStoreAssets.IsHotwheelsEventActive() && !DriveAheadStoreAssets.OwnAllHotwheelsContent())
							{
								_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.buyFromStoreBar,
									SliderPanel.Animations.slideInFromRight,
									0.7f,
									_sliderPanelScript.position2));
								break;
							}
						}

						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.watchAdBar,
							SliderPanel.Animations.slideInFromRight,
							0.7f,
							_sliderPanelScript.position2));
					}
				}

				break;
		}
	}

	private void PlayReplay()
	{
		_sceneScript.PlayReplay();

		// After the replay starts, the coin reward panel is hidden.
		_sliderPanelScript.viewReplayBar.GetComponent<ReplayReward>().coinRewardPanel.gameObject.SetActive(false);
	}

	void PlayerScored(int player, int score, bool playerWon)
	{
		// Only player 1 counts, and the event's score replaces the current total rather than
		// adding to it.
		if (player == 1)
		{
			if (SingletonBase<MissionManager>.Instance.Mission == null ||
				!SingletonBase<MissionManager>.Instance.Mission.WinByCollectingItems)
			{
				_currentScore = score;
				_scoreLabel.text = _currentScore.ToString();
			}
			else
			{
				_currentScore = score;
				_scoreLabel.text = _currentScore + "/" + SingletonBase<MissionManager>.Instance.Mission.ItemsToCollect;
			}
		}
	}

}
