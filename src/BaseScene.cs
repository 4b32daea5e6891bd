/*
 * Runs one match scene: loads an arena with background, foreground and spike walls, spawns cars,
 * counts down sudden-death and mission timers, tracks kill streaks and pickups, and after each
 * round restarts, retries or ends the game. Start runs Initialize, RestartRound and Pause in that
 * order, so the first round waits at time scale 0 until StartGame. Each Update hands the frame's
 * helmet hits to the HandleHits hook, advances timers only while unpaused and steers a background
 * camera. EndRound enters slow motion and schedules the next step with Invoke. Static events
 * report cars, scores, timers and state changes, and a set mission overrides level, cars, gravity
 * and camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;

public class BaseScene : MonoBehaviour
{
	/// <summary>
	/// The static events below use these delegates; the matching On... helpers check for
	/// subscribers before raising them.
	/// </summary>
	public delegate void CarAddedEventHandler(CarBehavior car);

	public delegate void CarRemovedEventHandler(CarBehavior car);

	public delegate void GameStateChangedEventHandler(GameStateEvent gameStateEvent);

	public delegate void MissionTimerEventHandler(int secondsLeft);

	public delegate void PlayerScoredEventHandler(int player, int score, bool playerWon);

	public delegate void SuddenDeathTimerEventHandler(int secondsLeft);

	/// <summary>
	/// Spawned at the helmet's position on every HelmetHit call, so it must be assigned before the
	/// first hit.
	/// </summary>
	[HideInInspector]
	public ParticleSystem helmetHitEffect;

	/// <summary>
	/// Set by EndRound and cleared by RestartRound; while true the sudden-death countdown stops and
	/// the mission timer can't end the round a second time.
	/// </summary>
	[HideInInspector]
	public bool roundOver;

	[HideInInspector]
	public Arena Level;

	/// <summary>
	/// Time scale during end-of-round slow motion, e.g. 0.25 for quarter speed; Initialize turns 0
	/// into 1 because StartSlowMotion divides by it and a zero scale would freeze the game.
	/// </summary>
	public float slowmotionSpeed;

	/// <summary>
	/// Real seconds between a round's end and the next step; EndRound multiplies it by
	/// slowmotionSpeed because Invoke counts scaled time.
	/// </summary>
	public float newRoundDelay;

	/// <summary>
	/// True when player 1's helmet was hit since the last Update; HandleHits reads it and Update
	/// then clears it, so each hit is seen for one frame only.
	/// </summary>
	protected bool _helmet1Hit;

	protected bool _helmet2Hit;

	/// <summary>
	/// AI helmets hit since the last Update, cleared together with the two flags above.
	/// </summary>
	protected List<GameObject> _aiHelmetsHit;

	protected GameObject _helmet1HitGameObject;

	protected GameObject _helmet2HitGameObject;

	protected bool _paused;

	/// <summary>
	/// Seconds left before sudden death; set at round start and counted down in HandleSuddenDeath,
	/// going negative once it passes zero.
	/// </summary>
	protected float _suddenDeathTimer;

	/// <summary>
	/// Seconds of mission play this round; it advances only while a mission is set, and in RaidBoss
	/// only while its event is running.
	/// </summary>
	protected float _gameTimer;

	protected ScoreCounter _scoreCounter;

	protected GameManager _gman;

	protected ArenaBackground _arenaBackgroundScript;

	protected List<GameObject> _arenaForeGroundObjects;

	protected GameObject _bgScreenObj;

	protected BgScreen _bgScreenScript;

	protected float _originalFixedDeltaTime;

	/// <summary>
	/// Remembers slow motion across a pause, so Unpause restores the slow time scale instead of
	/// full speed.
	/// </summary>
	private bool _slowMotionActive;

	protected bool _missionTimerEnabled;

	/// <summary>
	/// Value of _gameTimer at which a win-by-time mission ends the round; AddToGameTimer pushes it
	/// later.
	/// </summary>
	protected float _missionEndTime;

	protected int _itemsCollected;

	/// <summary>
	/// Downward gravity for non-mission rounds; missions set their own in SetMissionBasedSettings.
	/// </summary>
	protected const float _defaultGravity = -150f;

	protected Camera _levelCamera;

	protected int _currentGameDifficulty;

	/// <summary>
	/// Camera y for Fixed levels, computed once in Initialize and reused every round.
	/// </summary>
	protected float _cameraHeight;

	/// <summary>
	/// Hits chained with less than streakTimeLimit seconds between them; RestartRound resets it to
	/// 0.
	/// </summary>
	private int killStreak;

	private float previousKill;

	/// <summary>
	/// Hits chained within massKillTimeLimit seconds of each other; reset to 0 each round.
	/// </summary>
	private int massKill;

	private float previousMassKill;

	/// <summary>
	/// When true, SetDefaultSuddenDeathSettings leaves _suddenDeathTimer alone, so a mission's
	/// value survives the later default calls in RestartRound.
	/// </summary>
	private bool MissionChangedSuddenDeathTime;

	private bool MissionChangedCamera;

	private bool _suddenDeathActivated;

	private float _roundTime;

	private float _matchTime;

	private float _roundTimeLongest;

	/// <summary>
	/// Starts at a large sentinel so the first finished round always becomes the shortest;
	/// ResetMatchAnalytics restores it.
	/// </summary>
	private float _roundTimeShortest = 1000000f;

	private int _enemiesSpawned;

	private int _enemiesDied;

	private int _enemiesSpawnedTotal;

	private int _enemiesDiedTotal;

	private int _playerSpawnedAmount;

	private int _roundsWon;

	private int _roundsLost;

	private int _playerScore;

	private FramesPerSecond _fps;

	/// <summary>
	/// Real seconds left before UpdateBgScreen moves the background camera to its next target.
	/// </summary>
	private float _timeUntilCameraTargetChange;

	/// <summary>
	/// Position in the background camera's cycle: 0 is the whole scene, then the ball in Football,
	/// or the player 1 and player 2 cars otherwise.
	/// </summary>
	private int _cameraTarget;

	private GameObject _cameraTarget1;

	private GameObject _cameraTarget2;

	private bool _hasPriorityTarget;

	/// <summary>
	/// Set by RestartRound so the first unpaused Update of a round tries once to play back recorded
	/// footage.
	/// </summary>
	private bool _viewRecording;

	private int _matchLength = 5;

	private float streakTimeLimit = 3f;

	private float massKillTimeLimit = 1f;

	/// <summary>
	/// While false, the next PlayReplay grants a coin reward; it starts true, so no reward is given
	/// until something clears it.
	/// </summary>
	[HideInInspector]
	public bool rewardedReplayWatched = true;

	/// <summary>
	/// Cars currently in the round; LoadCar adds, RemoveCar and CleanUpCars remove, and the
	/// background camera and GetCarByTeam search it.
	/// </summary>
	public List<CarBehavior> cars { get; private set; }

	public bool LevelMirrored { get; set; }

	/// <summary>
	/// The events are static, so listeners subscribe to the class rather than to a particular scene
	/// instance.
	/// </summary>
	public static event PlayerScoredEventHandler PlayerScored;

	public static event GameStateChangedEventHandler GameStateChanged;

	public static event CarAddedEventHandler CarAdded;

	public static event CarRemovedEventHandler CarRemoved;

	public static event SuddenDeathTimerEventHandler SuddenDeathTimerTick;

	public static event MissionTimerEventHandler MissionTimerTick;

	/// <summary>
	/// Defaults to 5; only subclasses can change it.
	/// </summary>
	public int MatchLength
	{
		get
		{
			return _matchLength;
		}
		protected set
		{
			_matchLength = value;
		}
	}

	/// <summary>
	/// The lists are created here so they exist before Start's first RestartRound calls
	/// CleanUpScene and before any hit or car load.
	/// </summary>
	protected virtual void Awake()
	{
		cars = new List<CarBehavior>(2);
		_aiHelmetsHit = new List<GameObject>();
		_arenaForeGroundObjects = new List<GameObject>();
	}

	/// <summary>
	/// Initialize must come first, since RestartRound uses the game manager, camera and background
	/// screen it sets up; the final Pause holds the first round at time scale 0 until StartGame.
	/// </summary>
	protected virtual void Start()
	{
		Initialize();
		RestartRound();
		Pause();
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	protected virtual void Initialize()
	{
		_gman = SingletonBase<GameManager>.Instance;
		_originalFixedDeltaTime = GlobalConstants.FixedDeltaTime;
		_levelCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		// Half the level height minus the camera's target orthographic height; e.g. a level 1000
		// high with a target of 300 gives 500 − 300 = 200.
		_cameraHeight = GlobalConstants.LevelHeightInPixels / 2f - _levelCamera.GetComponent<CameraResizer>().TargetOrthoHeight();
		if (slowmotionSpeed == 0f)
		{
			slowmotionSpeed = 1f;
		}
		// The background screen is created once per scene and reused by every round; LoadLevel
		// only moves it to each new background's screen position.
		_bgScreenObj = (GameObject)Object.Instantiate(Resources.Load("Scene/BgScreen"), Vector3.zero, Quaternion.identity);
		_bgScreenScript = _bgScreenObj.transform.Find("BgScreenCamera").GetComponent<BgScreen>();
	}

	protected virtual void Update()
	{
		// _fps exists only after StartGame, so frames before the match starts are not sampled.
		if (_fps != null)
		{
			_fps.UpdateFPS();
		}
		// Hits gathered by HelmetHit since the last frame go to the HandleHits hook and are then
		// cleared, so the next frame starts empty.
		HandleHits();
		_helmet1Hit = false;
		_helmet2Hit = false;
		_aiHelmetsHit.Clear();
		// Sudden death runs before the pause check, but it counts Time.deltaTime, which is 0 while
		// paused, so its timer stays still then.
		HandleSuddenDeath();
		// A time scale of 0 means paused: the round, match and mission timers and the background
		// camera all hold.
		if (!(Time.timeScale == 0f))
		{
			_roundTime += Time.deltaTime;
			_matchTime += Time.deltaTime;
			// Dividing by the time scale turns scaled time into real seconds, so the background
			// camera keeps its pace during slow motion; e.g. 0.005 scaled at scale 0.25 is 0.02
			// real.
			UpdateBgScreen(Time.deltaTime / Time.timeScale);
			int num = 0;
			if (_missionTimerEnabled)
			{
				// Whole seconds left are read before and after _gameTimer advances, so a tick
				// fires only when the floor changes: with end time 60, a timer moving from 2.98 to
				// 3.01 turns 57 into 56 and sends 56.
				num = (int)Mathf.Floor(_missionEndTime - _gameTimer);
			}
			// The mission clock runs only while a mission is set; a RaidBoss mission also needs
			// its event running.
			if (SingletonBase<MissionManager>.Instance.Mission != null && (SingletonBase<MissionManager>.Instance.Mission.GameMode != GameMode.RaidBoss || SingletonBase<MissionManager>.Instance.IsEventRunning))
			{
				_gameTimer += Time.deltaTime;
			}
			if (!_missionTimerEnabled)
			{
				return;
			}
			int num2 = (int)Mathf.Floor(_missionEndTime - _gameTimer);
			if (num2 != num)
			{
				MissionTimerTick(num2);
				// At zero or below the round ends once, since EndRound sets roundOver;
				// PlayerToWinByTime picks the winner, 1 counting a won round and 2 a lost one,
				// while any other value ends nothing.
				if (num2 <= 0 && !roundOver)
				{
					if (SingletonBase<MissionManager>.Instance.Mission.PlayerToWinByTime == 1)
					{
						IncreaseMissionEndCondition(EndConditionType.WinRounds, 1);
						PlayerScored(1, 0, true);
						EndRound(true, "won");
					}
					else if (SingletonBase<MissionManager>.Instance.Mission.PlayerToWinByTime == 2)
					{
						IncreaseMissionEndCondition(EndConditionType.LoseRounds, 1);
						PlayerScored(2, 0, true);
						EndRound(true, "lose");
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns null when sudden death doesn't apply (football modes, or a mission with it disabled)
	/// or the round is over. Otherwise it counts the timer down, ticks on each whole-second change
	/// and returns what Level.TryActivateSuddenDeath gives for the time left, or an empty list with
	/// no level. Virtual, so subclasses can act on the returned list.
	/// </summary>
	protected virtual List<SuddenDeathType> HandleSuddenDeath()
	{
		if (SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Football)
		{
			return null;
		}
		if (SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Multiplayer && SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)
		{
			return null;
		}
		if (SingletonBase<MissionManager>.Instance.Mission != null && !SingletonBase<MissionManager>.Instance.Mission.SuddenDeathEnabled)
		{
			return null;
		}
		List<SuddenDeathType> result = null;
		if (!roundOver)
		{
			int num = (int)Mathf.Floor(_suddenDeathTimer);
			_suddenDeathTimer -= Time.deltaTime;
			int num2 = (int)Mathf.Floor(_suddenDeathTimer);
			if (num2 != num && SuddenDeathTimerTick != null)
			{
				SuddenDeathTimerTick(num2);
			}
			if (Level == null)
			{
				result = new List<SuddenDeathType>();
			}
			else
			{
				result = Level.TryActivateSuddenDeath(_suddenDeathTimer);
			}
			// _suddenDeathActivated only feeds the round analytics in EndRound and stays true
			// until RestartRound.
			if (_suddenDeathTimer <= 0f)
			{
				_suddenDeathActivated = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Records a hit for this frame and updates the streak counters. AI hits count as enemy deaths;
	/// a non-AI hit stores the helmet object for side 1, and for side 2 in every other case.
	/// </summary>
	public virtual void HelmetHit(int player, bool ai, GameObject helmet)
	{
		Object.Instantiate(helmetHitEffect, helmet.transform.position, Quaternion.identity);
		if (player == 1)
		{
			_helmet1Hit = true;
		}
		else if (player == 2)
		{
			_helmet2Hit = true;
		}
		if (ai)
		{
			_aiHelmetsHit.Add(helmet);
			_enemiesDied++;
			_enemiesDiedTotal++;
		}
		else if (player == 1)
		{
			_helmet1HitGameObject = helmet;
		}
		else
		{
			_helmet2HitGameObject = helmet;
		}
		// A hit within streakTimeLimit (3 s) of the previous one, or the round's first hit,
		// extends the streak; otherwise it restarts at 1. E.g. hits at 10, 12 and 14.5 s make a
		// streak of 3, and a hit at 18 s resets it to 1 because 18 is not below 17.5.
		if (Time.time < previousKill + streakTimeLimit || killStreak == 0)
		{
			previousKill = Time.time;
			killStreak++;
			// The recording metadata keeps a streak only when it beats the stored value, so it
			// holds the highest seen.
			if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled() && SingletonBase<GameManager>.Instance.EveryplayManager.metadata.killStreak < killStreak)
			{
				SingletonBase<GameManager>.Instance.EveryplayManager.metadata.killStreak = killStreak;
			}
		}
		else
		{
			killStreak = 1;
			previousKill = Time.time;
		}
		// Mass kills follow the same rule with a 1 s window, e.g. hits at 5.0 and 5.6 s count 2,
		// and a third at 6.8 s starts again at 1.
		if (Time.time < previousMassKill + massKillTimeLimit || massKill == 0)
		{
			previousMassKill = Time.time;
			massKill++;
			if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled() && SingletonBase<GameManager>.Instance.EveryplayManager.metadata.massKill < massKill)
			{
				SingletonBase<GameManager>.Instance.EveryplayManager.metadata.massKill = massKill;
			}
		}
		else
		{
			massKill = 1;
			previousMassKill = Time.time;
		}
	}

	/// <summary>
	/// Counts pickups. In a collect-items mission, reaching ItemsToCollect wins the round for
	/// player 1, and a lower count only reports the new score; outside such missions it just
	/// counts.
	/// </summary>
	public void ItemCollected(GameObject item)
	{
		_itemsCollected++;
		if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.WinByCollectingItems && SingletonBase<MissionManager>.Instance.Mission.ItemsToCollect <= _itemsCollected)
		{
			IncreaseMissionEndCondition(EndConditionType.WinRounds, 1);
			PlayerScored(1, _itemsCollected, true);
			EndRound(true, "win");
		}
		else if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.WinByCollectingItems)
		{
			PlayerScored(1, _itemsCollected, false);
		}
	}

	/// <summary>
	/// Sends a replay analytics event, grants 10 coins and saves once while rewardedReplayWatched
	/// is false, then plays the last recording.
	/// </summary>
	public void PlayReplay()
	{
		List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>
		{
			new KeyValuePair<string, object>("replay_type", "own")
		};
		AnalyticsController.GenericAnalyticsEvent("replay_watched", list, 0f);
		if (!rewardedReplayWatched)
		{
			SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(10, CoinSinkOrSource.ReplayWatched);
			SingletonBase<PlayerDataManager>.Instance.SaveGame();
			SingletonBase<GameManager>.Instance.PlayFlyingCoins(10);
			rewardedReplayWatched = true;
		}
		SingletonBase<GameManager>.Instance.EveryplayManager.PlayLastRecording();
	}

	/// <summary>
	/// Leaves the paused state that Start puts the scene in. The FPS counter is created here, so
	/// frame statistics cover only the match.
	/// </summary>
	public void StartGame()
	{
        Debug.Log("Game started");
        _fps = new FramesPerSecond();
		ResetMatchAnalytics();
		OnGameStateChanged(GameStateEvent.GameStarted);
		// A P1Car of 0 is skipped; LoadCar treats car id 0 as a request for a random car.
		if (SingletonBase<MatchSettings>.Instance.P1Car != 0)
		{
			Serializer.Statistics statistics = SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics;
			if (statistics != null)
			{
				statistics.IncreasePlayTimesToCar(SingletonBase<MatchSettings>.Instance.P1Car);
				SingletonBase<PlayerDataManager>.Instance.SaveGame();
			}
		}
		Unpause();
		if (!SingletonBase<MatchSettings>.Instance.demoMode && SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
		{
			SingletonBase<GameManager>.Instance.EveryplayManager.StartRecording();
		}
	}

	/// <summary>
	/// Clears per-match totals; EndRound calls it after sending GameEnded, so the next match counts
	/// afresh.
	/// </summary>
	private void ResetMatchAnalytics()
	{
		_roundsWon = 0;
		_roundsLost = 0;
		_playerScore = 0;
		_enemiesDiedTotal = 0;
		_enemiesSpawnedTotal = 1;
		_matchTime = 0f;
		_roundTimeShortest = 1000000f;
		_roundTimeLongest = 0f;
		if (_fps != null)
		{
			_fps.ResetFPSCounter();
		}
	}

	/// <summary>
	/// A zero time scale stops physics, Invoke timers and WaitForSeconds coroutines; recording is
	/// paused outside demo mode, and effects are muted only when the sound setting is on.
	/// </summary>
	public void Pause()
	{
		_paused = true;
		Time.timeScale = 0f;
		if (!SingletonBase<MatchSettings>.Instance.demoMode && SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
		{
			SingletonBase<GameManager>.Instance.EveryplayManager.PauseRecording();
		}
		if (PlayerPrefs.GetInt("SoundFXEnabled") == 1)
		{
			SingletonBase<AudioManager>.Instance.MuteFX();
		}
	}

	/// <summary>
	/// Restores whichever time scale was active before the pause, slow motion or full speed.
	/// </summary>
	public void Unpause()
	{
		_paused = false;
		if (_slowMotionActive)
		{
			StartSlowMotion();
		}
		else
		{
			StopSlowMotion();
		}
		if (!SingletonBase<MatchSettings>.Instance.demoMode && SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
		{
			SingletonBase<GameManager>.Instance.EveryplayManager.PauseRecording(false);
		}
		if (PlayerPrefs.GetInt("SoundFXEnabled") == 1)
		{
			SingletonBase<AudioManager>.Instance.UnMuteFX();
		}
	}

	/// <summary>
	/// Restarts the round in place: boss cars are put back for RaidBoss, play and interstitial
	/// counters are updated, recording stops, GameStarted is raised and RestartRound rebuilds the
	/// arena. EndRound also schedules it with Invoke by name, so renaming it breaks that path.
	/// </summary>
	public virtual void Retry()
	{
		if (SingletonBase<PlayerDataManager>.Instance.GetBossCars().Length > 0 && SingletonBase<MatchSettings>.Instance.gameMode == GameMode.RaidBoss)
		{
			SingletonBase<MatchSettings>.Instance.SetP1Cars(SingletonBase<PlayerDataManager>.Instance.GetBossCars());
		}
		if (SingletonBase<AdsHelper>.Instance.IsAdReady() && SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Koth && SingletonBase<MissionManager>.Instance.Mission == null)
		{
			SingletonBase<PlayerDataManager>.Instance.PlayerData.interstitialCounter++;
			SingletonBase<PlayerDataManager>.Instance.SaveGame();
		}
		if (SingletonBase<MatchSettings>.Instance.P1Car != 0)
		{
			Serializer.Statistics statistics = SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics;
			if (statistics != null)
			{
				statistics.IncreasePlayTimesToCar(SingletonBase<MatchSettings>.Instance.P1Car);
				SingletonBase<PlayerDataManager>.Instance.SaveGame();
			}
		}
		if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
		{
			SingletonBase<GameManager>.Instance.EveryplayManager.StopRecording();
		}
		OnGameStateChanged(GameStateEvent.GameStarted);
		RestartRound();
		// RestartRound's StopSlowMotion already sets the time scale to 1, but Unpause also clears
		// _paused, resumes recording and unmutes effects.
		if (_paused)
		{
			Unpause();
		}
	}

	/// <summary>
	/// StopSlowMotion is needed because Time.timeScale and fixedDeltaTime are global and carry over
	/// into the menu scene; it also undoes a pause's zero scale.
	/// </summary>
	public virtual void Back()
	{
		if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
		{
			SingletonBase<GameManager>.Instance.EveryplayManager.StopRecording();
		}
		StopSlowMotion();
		if (TutorialSteps.CurrentStep is PlayClassicMatch)
		{
			PlayerPrefs.SetInt("tutorialPhase", 2);
		}
		if (SingletonBase<AdsHelper>.Instance.IsAdReady() && SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Koth && SingletonBase<MissionManager>.Instance.Mission == null)
		{
			SingletonBase<PlayerDataManager>.Instance.PlayerData.interstitialCounter++;
			SingletonBase<PlayerDataManager>.Instance.SaveGame();
		}
		SingletonBase<GameManager>.Instance.activeScene = Scenes.Menu;
		SceneManager.LoadScene("Menu");
	}

	/// <summary>
	/// Queues the menus to open, main then prize machine, and loads the menu with normal time
	/// restored.
	/// </summary>
	public void OnClickWinPrizesSlider()
	{
		GameManager instance = SingletonBase<GameManager>.Instance;
		instance.initialMenuOrder.Clear();
		instance.initialMenuOrder.Add(Menus.Main);
		instance.initialMenuOrder.Add(Menus.PrizeMachine);
		StopSlowMotion();
		SceneManager.LoadScene("Menu");
		SingletonBase<GameManager>.Instance.activeScene = Scenes.Menu;
	}

	/// <summary>
	/// Player 1's score is kept for analytics only when someone is subscribed to PlayerScored.
	/// </summary>
	protected void OnPlayerScored(int player, int score, bool playerWon)
	{
		if (PlayerScored != null)
		{
			PlayerScored(player, score, playerWon);
			if (player == 1)
			{
				_playerScore = score;
			}
		}
	}

	protected void OnGameStateChanged(GameStateEvent gameStateEvent)
	{
		if (GameStateChanged != null)
		{
			GameStateChanged(gameStateEvent);
		}
	}

	protected void OnCarAdded(CarBehavior car)
	{
		if (CarAdded != null)
		{
			CarAdded(car);
		}
	}

	protected void OnCarRemoved(CarBehavior car)
	{
		if (CarRemoved != null)
		{
			CarRemoved(car);
		}
	}

	protected void OnSuddenDeathTimerTick(int secondsLeft)
	{
		if (SuddenDeathTimerTick != null)
		{
			SuddenDeathTimerTick(secondsLeft);
		}
	}

	protected void OnMissionTimerTick(int secondsLeft)
	{
		if (MissionTimerTick != null)
		{
			MissionTimerTick(secondsLeft);
		}
	}

	/// <summary>
	/// Instantiates the chosen arena at the origin, stores it in Level and returns the id actually
	/// used, which differs from levelId when 0 asked for a random one.
	/// </summary>
	protected virtual int LoadLevel(int levelId)
	{
		Arena levelByID = GetLevelByID(levelId);
		Debug.LogWarning("LoadLevel: GetLevelByID " + levelId + ", result was null " + (levelByID == null));
		string name = "Level" + levelByID.id;
		Level = (Arena)Object.Instantiate(levelByID, new Vector3(0f, 0f, 0f), Quaternion.identity);
		_scoreCounter = Object.FindObjectOfType<ScoreCounter>();
		return levelByID.id;
	}

	/// <summary>
	/// An id of 0 picks at random from GetAvailableLevels. A coin flip then selects the mirrored
	/// prefab, falling back to the normal one when the arena has none; LevelMirrored records which
	/// was used, and RestartRound reads it to flip collectables.
	/// </summary>
	protected Arena GetLevelByID(int levelId)
	{
		Arena result = null;
		// The flip happens before the id is resolved, but it only matters when the arena has a
		// mirrored prefab.
		bool useMirrored = Random.value < 0.5f;
		if (levelId == 0)
		{
			int[] availableLevels = GetAvailableLevels();
			levelId = availableLevels[Random.Range(0, availableLevels.Length)];
			Debug.Log("Random level: " + levelId);
		}
		ArenaContentInfoScriptable arenaContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(levelId);
		if (useMirrored)
		{
			if (arenaContentInfo.MirroredPrefab != null)
			{
				result = arenaContentInfo.MirroredPrefab.GetComponent<Arena>();
				LevelMirrored = true;
			}
			else
			{
				result = arenaContentInfo.Prefab.GetComponent<Arena>();
				LevelMirrored = false;
			}
		}
		else
		{
			result = arenaContentInfo.Prefab.GetComponent<Arena>();
			LevelMirrored = false;
		}
		_gman.SetActiveLevel(levelId);
		return result;
	}

	/// <summary>
	/// Open levels whose content info exists, and in Koth only those marked AllowedInKoth, in the
	/// order of the open-level set.
	/// </summary>
	protected virtual int[] GetAvailableLevels()
	{
		List<int> list = new List<int>();
		bool isKoth = SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Koth;
		int[] array = new int[SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Count];
		SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.CopyTo(array);
		for (int i = 0; i < array.Length; i++)
		{
			ArenaContentInfoScriptable arenaContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(array[i]);
			if (!(arenaContentInfo == null) && (!isKoth || arenaContentInfo.AllowedInKoth))
			{
				list.Add(arenaContentInfo.ID);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// A mission's custom theme replaces the arena's; each theme maps to one background id, and any
	/// unlisted theme uses the default.
	/// </summary>
	protected virtual ArenaBackground LoadLevelBackground(Arena arena)
	{
		GameObject original = null;
		string text = "ArenaBackground";
		LevelTheme levelTheme = arena.theme;
		ArenaBackgroundID backgroundid = ArenaBackgroundID.Default;
		if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.UseCustomLevelTheme)
		{
			levelTheme = SingletonBase<MissionManager>.Instance.Mission.CustomLevelTheme;
		}
		switch (levelTheme)
		{
		case LevelTheme.Default:
			text = "ArenaBackground";
			backgroundid = ArenaBackgroundID.Default;
			break;
		case LevelTheme.Halloween:
			text = "ArenaBackgroundHalloween";
			backgroundid = ArenaBackgroundID.Halloween;
			break;
		case LevelTheme.Winter:
			text = "ArenaBackgroundWinter";
			backgroundid = ArenaBackgroundID.Winter;
			break;
		case LevelTheme.Motordrome:
			text = "ArenaBackgroundMotordrome";
			backgroundid = ArenaBackgroundID.Motordrome;
			break;
		case LevelTheme.Dinosaurs:
			text = "ArenaBackgroundDinosaurs";
			backgroundid = ArenaBackgroundID.Dinosaur;
			break;
		case LevelTheme.Robots:
			text = "ArenaBackgroundRobots";
			backgroundid = ArenaBackgroundID.Robots;
			break;
		case LevelTheme.Football:
			text = "ArenaBackgroundFootball";
			backgroundid = ArenaBackgroundID.Football;
			break;
		case LevelTheme.China:
			text = "ArenaBackgroundChina";
			backgroundid = ArenaBackgroundID.China;
			break;
		case LevelTheme.ChinaNight:
			text = "ArenaBackgroundChinaNight";
			backgroundid = ArenaBackgroundID.ChinaNight;
			break;
		case LevelTheme.Summer2017:
			text = "ArenaBackgroundSummer2017";
			backgroundid = ArenaBackgroundID.Summer_2017;
			break;
		case LevelTheme.HotWheels:
			text = "ArenaBackgroundHotWheels";
			backgroundid = ArenaBackgroundID.HotWheels;
			break;
		default:
			text = "ArenaBackground";
			backgroundid = ArenaBackgroundID.Default;
			break;
		}
		original = SingletonBase<ResourceManagerMono>.Instance.GetArenaBackground(backgroundid);
		return Object.Instantiate(original.GetComponent<ArenaBackground>(), Vector3.zero, Quaternion.identity);
	}

	/// <summary>
	/// Foreground id 0 means none; spawned foregrounds go into _arenaForeGroundObjects so
	/// CleanUpScene can destroy them.
	/// </summary>
	protected void LoadLevelForeground(ArenaForeGroundID arenaForegroundID)
	{
		if (arenaForegroundID != 0)
		{
			GameObject original = SingletonBase<ResourceManagerMono>.Instance.GetArenaForeground(arenaForegroundID);
			_arenaForeGroundObjects.Add(Object.Instantiate(original, Vector3.zero, Quaternion.identity));
		}
	}

	/// <summary>
	/// Counts spawns for analytics before delegating: an AI on side 2 is an enemy, a human on side
	/// 1 a player spawn, and other pairs are not counted.
	/// </summary>
	protected virtual CarBehavior LoadCar(int carID, int helmetID, int player, bool ai, Vector3 spawnPosition)
	{
		if (player == 2 && ai)
		{
			_enemiesSpawned++;
			_enemiesSpawnedTotal++;
		}
		else if (player == 1 && !ai)
		{
			_playerSpawnedAmount++;
		}
		return LoadCar(carID, helmetID, player, ai, spawnPosition, null);
	}

	/// <summary>
	/// Resolves random ids, then spawns and registers a car. Car id 0 draws from the player's open
	/// cars, skipping event-only ones, and helmet id 0 draws any open helmet. Side 2 uses the red
	/// prefab.
	/// </summary>
	protected virtual CarBehavior LoadCar(int carID, int helmetID, int player, bool ai, Vector3 spawnPosition, Multiplayer multiplayer)
	{
		CarContentInfoScriptable carContentInfoScriptable = null;
		if (carID == 0)
		{
			Utils.SerializableSet<int> openCarIds = SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds;
			int[] array = new int[openCarIds.Count];
			openCarIds.CopyTo(array);
			CarContentInfoScriptable[] carContentInfos = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfos(array);
			carContentInfoScriptable = GetRandomCarFromPool(carContentInfos, player);
			carID = carContentInfoScriptable.ID;
		}
		else
		{
			carContentInfoScriptable = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carID);
		}
		if (helmetID == 0)
		{
			Utils.SerializableSet<int> openHelmetIds = SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds;
			int[] array2 = new int[openHelmetIds.Count];
			openHelmetIds.CopyTo(array2);
			helmetID = array2[Random.Range(0, array2.Length)];
		}
		GameObject obj = (player != 2) ? Object.Instantiate(carContentInfoScriptable.Prefab, spawnPosition, Quaternion.identity) : Object.Instantiate(carContentInfoScriptable.RedPrefab, spawnPosition, Quaternion.identity);
		CarBehavior component = obj.GetComponent<CarBehavior>();
		component.InitCar(player, helmetID, ai, multiplayer);
		if (SingletonBase<MissionManager>.Instance.Mission != null && ((SingletonBase<MissionManager>.Instance.Mission.UseInvisibleCarForP1 && player == 1) || (SingletonBase<MissionManager>.Instance.Mission.UseInvisibleCarForP2 && player == 2)))
		{
			// Each direct child except the helmet gets a fade: visible for 1 s, fading over 1 s to
			// 5 % alpha, then hidden for 999 s, so the car stays nearly invisible for the round
			// while its helmet remains visible.
			foreach (Transform item in component.transform)
			{
				if (item.name != "Helmet")
				{
					AdvancedAlphaFade advancedAlphaFade = item.gameObject.AddComponent<AdvancedAlphaFade>();
					advancedAlphaFade.waitAsVisible = 1f;
					advancedAlphaFade.fadeOutTime = 1f;
					advancedAlphaFade.waitAsHidden = 999f;
					advancedAlphaFade.fadeInTime = 1.5f;
					advancedAlphaFade.maxAlpha = 1f;
					advancedAlphaFade.minAlpha = 0.05f;
					advancedAlphaFade.startVisible = true;
				}
			}
		}
		// The car is listed and announced before its ids are recorded as active;
		// SendRestartRoundAnalytics later reads those ids.
		cars.Add(component);
		OnCarAdded(component);
		if (player == 1)
		{
			_gman.SetActiveP1Car(carID);
			_gman.SetActiveP1Helmet(helmetID);
		}
		else if (player == 2)
		{
			_gman.SetActiveP2Car(carID);
			_gman.SetActiveP2Helmet(helmetID);
		}
		return component;
	}

	/// <summary>
	/// Draws uniformly and redraws while the pick is event-only, so the pool must hold at least one
	/// other car for the loop to finish.
	/// </summary>
	protected CarContentInfoScriptable GetRandomCarFromPool(CarContentInfoScriptable[] pool, int player = 1)
	{
		int num = Random.Range(0, pool.Length);
		for (CarContentInfoScriptable result = pool[num]; result.GameAvailibility == UnlockedBy.EventOnly; result = pool[num])
		{
			num = Random.Range(0, pool.Length);
		}
		return pool[num];
	}

	/// <summary>
	/// Fades the car, drops it from cars and announces the removal at once, then destroys it 0.7 s
	/// later. Parenting it under Level means destroying the level in CleanUpScene takes it too if a
	/// restart comes first.
	/// </summary>
	protected virtual void RemoveCar(GameObject car, float delay)
	{
		CarBehavior component = car.GetComponent<CarBehavior>();
		component.FadeOut(0.4f, 0.3f);
		cars.Remove(component);
		OnCarRemoved(component);
		car.transform.parent = Level.transform;
		Object.Destroy(car, 0.7f);
	}

	/// <summary>
	/// Ends the current round: marks it over, points the background camera at player 1's helmet or
	/// the whole scene, enters slow motion, sends analytics and chooses what follows. matchResult
	/// feeds analytics, and only the exact strings win and lose count toward rounds won or lost.
	/// </summary>
	protected void EndRound(bool gameOver, string matchResult = "undefined")
	{
		Debug.Log("EndRound()");
		roundOver = true;
		CarBehavior carByTeam = GetCarByTeam(1);
		if (carByTeam != null)
		{
			_bgScreenScript.FollowTransform(carByTeam.Helmet.transform);
		}
		else
		{
			_bgScreenScript.ViewWholeScene();
		}
		if (SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Koth)
		{
			_gman.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.SurviveTime, (int)_gameTimer);
		}
		OnGameStateChanged(GameStateEvent.RoundEnded);
		StartSlowMotion();
		List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
		list.Add(new KeyValuePair<string, object>("game_id", SingletonBase<GameManager>.Instance.MatchId));
		list.Add(new KeyValuePair<string, object>("result", matchResult));
		list.Add(new KeyValuePair<string, object>("sudden_death_triggered", _suddenDeathActivated.ToString()));
		list.Add(new KeyValuePair<string, object>("round_duration", _roundTime.ToString()));
		list.Add(new KeyValuePair<string, object>("enemies_spawned", _enemiesSpawned.ToString()));
		list.Add(new KeyValuePair<string, object>("enemies_died", _enemiesDied.ToString()));
		list.Add(new KeyValuePair<string, object>("spawned", _playerSpawnedAmount.ToString()));
		AnalyticsController.GenericAnalyticsEvent("RoundEnded", list, 0f);
		if (_roundTime > _roundTimeLongest)
		{
			_roundTimeLongest = _roundTime;
		}
		if (_roundTime < _roundTimeShortest)
		{
			_roundTimeShortest = _roundTime;
		}
		if (matchResult.Equals("win"))
		{
			_roundsWon++;
		}
		else if (matchResult.Equals("lose"))
		{
			_roundsLost++;
		}
		// Match analytics go out when the game is over, when a Koth round ends with a player score
		// of 0, or on every RaidBoss round; the totals are then reset.
		if (gameOver || (SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Koth && _playerScore == 0) || SingletonBase<MatchSettings>.Instance.gameMode == GameMode.RaidBoss)
		{
			string text = string.Empty;
			string text2 = string.Empty;
			if (_fps != null)
			{
				text = _fps.GetAverageFPS().ToString();
				text2 = _fps.GetMinFPS().ToString();
			}
			List<KeyValuePair<string, object>> list2 = new List<KeyValuePair<string, object>>();
			list2.Add(new KeyValuePair<string, object>("game_id", SingletonBase<GameManager>.Instance.MatchId));
			list2.Add(new KeyValuePair<string, object>("rounds_won", _roundsWon.ToString()));
			list2.Add(new KeyValuePair<string, object>("rounds_lost", _roundsLost.ToString()));
			list2.Add(new KeyValuePair<string, object>("result", matchResult));
			list2.Add(new KeyValuePair<string, object>("score", _playerScore.ToString()));
			list2.Add(new KeyValuePair<string, object>("enemies_spawned", _enemiesSpawnedTotal.ToString()));
			list2.Add(new KeyValuePair<string, object>("enemies_defeated", _enemiesDiedTotal.ToString()));
			list2.Add(new KeyValuePair<string, object>("average_fps", text));
			list2.Add(new KeyValuePair<string, object>("min_fps", text2));
			list2.Add(new KeyValuePair<string, object>("duration", _matchTime.ToString()));
			list2.Add(new KeyValuePair<string, object>("duration_lowest", _roundTimeShortest.ToString()));
			list2.Add(new KeyValuePair<string, object>("duration_highest", _roundTimeLongest.ToString()));
			List<KeyValuePair<string, object>> payload = list2;
			AnalyticsController.GenericAnalyticsEvent("GameEnded", payload, 0f);
			ResetMatchAnalytics();
		}
		// A finished game goes to Retry when a non-RaidBoss mission has failed, else to EndGame;
		// an unfinished RaidBoss game also ends, a failed mission retries, and anything else
		// restarts the round. Delays are scaled because Invoke uses game time, e.g. 4 × 0.25 = 1
		// scaled second, still 4 real seconds.
		if (gameOver)
		{
			if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.HasFailed() && SingletonBase<MatchSettings>.Instance.gameMode != GameMode.RaidBoss)
			{
				Invoke("Retry", newRoundDelay * slowmotionSpeed);
			}
			else
			{
				EndGame();
			}
		}
		else if (SingletonBase<MatchSettings>.Instance.gameMode == GameMode.RaidBoss)
		{
			EndGame();
		}
		else if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.HasFailed())
		{
			Invoke("Retry", newRoundDelay * slowmotionSpeed);
		}
		else
		{
			Invoke("RestartRound", newRoundDelay * slowmotionSpeed);
		}
		if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
		{
			// Game time is stored in milliseconds, and recording stops after a quarter of the
			// round delay.
			_gman.EveryplayManager.metadata.gameTime = (int)(_gameTimer * 1000f);
			_gman.EveryplayManager.StopRecording(newRoundDelay * slowmotionSpeed / 4f);
		}
		SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[4]
		{
			"hitsound1",
			"hitsound2",
			"hitsound3",
			"hitsound4"
		}, 2f);
		SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot("CrowdSad", "Crowd_Goal_01", "Crowd_Goal_02", "Crowd_Miss_01");
	}

	/// <summary>
	/// Resets the mission manager only when a mission is set.
	/// </summary>
	protected void ResetMission()
	{
		if (SingletonBase<MissionManager>.Instance.Mission == null)
		{
			return;
		}
		SingletonBase<MissionManager>.Instance.Reset();
	}

	/// <summary>
	/// Builds a fresh round: per-round counters reset, the old arena and cars are destroyed,
	/// RoundStarted is raised and time returns to normal before the level loads. EndRound also
	/// reaches it by name through Invoke.
	/// </summary>
	protected virtual void RestartRound()
	{
		Debug.Log("Restart Round");
		_roundTime = 0f;
		_enemiesSpawned = 0;
		_enemiesDied = 0;
		_playerSpawnedAmount = 0;
		CleanUpScene();
		roundOver = false;
		_viewRecording = true;
		_gameTimer = 0f;
		killStreak = 0;
		massKill = 0;
		_suddenDeathActivated = false;
		// Cleared here so SetDefaultSuddenDeathSettings applies the defaults unless this round's
		// mission overrides them.
		MissionChangedSuddenDeathTime = false;
		SingletonBase<MatchSettings>.Instance.ResetCarIndexes();
		OnGameStateChanged(GameStateEvent.RoundStarted);
		StopSlowMotion();
		_currentGameDifficulty = SingletonBase<PlayerDataManager>.Instance.PlayerData.gameDifficulty;
		if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled() && !SingletonBase<MatchSettings>.Instance.demoMode)
		{
			SingletonBase<GameManager>.Instance.EveryplayManager.StartRecording();
		}
		SingletonBase<AudioManager>.Instance.SetEffectFloat("ambientVol", 0f);
		if (SingletonBase<MissionManager>.Instance.Mission == null)
		{
			LoadLevel();
			SetCameraDefaultSettings();
			SetDefaultSuddenDeathSettings();
			// Non-mission rounds reset gravity because a previous mission may have changed it.
			Physics2D.gravity = new Vector2(0f, _defaultGravity);
		}
		else
		{
			Debug.Log("THIS IS A MiSSioN");
			// Mission settings come before LoadLevel because they write the level id into
			// MatchSettings, which LoadLevel reads.
			SetMissionBasedSettings();
			LoadLevel();
			GameObject[] array = null;
			RuntimeMission mission = SingletonBase<MissionManager>.Instance.Mission;
			if (mission.CollectableLayouts != null && mission.CollectableLayouts.Length > 0)
			{
				for (int i = 0; i < mission.CollectableLayouts.Length; i++)
				{
					if (mission.CollectableLayouts[i] == null)
					{
						Debug.Log("Null element " + i);
					}
				}
				int num = Mathf.Min(0, mission.CollectableLayouts.Length - 1);
				GameObject gameObject = (GameObject)Object.Instantiate(Resources.Load("SceneObjects/ObjectLayouts/" + mission.CollectableLayouts[num]), Vector3.zero, Quaternion.identity);
				Object original = Resources.Load("Level Items/" + mission.CollectableObject);
				// One collectable is spawned at each child position of the layout, and the layout
				// is destroyed afterwards since only its positions are used.
				array = new GameObject[gameObject.transform.childCount];
				int num2 = 0;
				foreach (Transform item in gameObject.transform)
				{
					GameObject gameObject2 = (GameObject)Object.Instantiate(original, item.position, Quaternion.identity);
					array[num2] = gameObject2;
					num2++;
				}
				Object.Destroy(gameObject);
				// In-order missions hand the spawned collectables to a CollectableHandler on this
				// object.
				if (mission.CollectablesSpawnInOrder)
				{
					base.gameObject.AddComponent<CollectableHandler>().collectables = array;
				}
			}
			// An overriding mission sets both the timer and the flag, so the later
			// SetDefaultSuddenDeathSettings calls leave the timer alone.
			if (mission.OverrideSuddenDeathTime)
			{
				_suddenDeathTimer = mission.SuddenDeathTime;
				MissionChangedSuddenDeathTime = true;
				Debug.Log("Overriding SD timer !!!!!");
			}
			else
			{
				SetDefaultSuddenDeathSettings();
				Debug.Log("SD TIMER: " + _suddenDeathTimer);
			}
			// Listeners receive a first sudden-death value, and the flag set here keeps the
			// default call below from replacing the timer.
			if (SuddenDeathTimerTick != null)
			{
				SuddenDeathTimerTick((int)mission.SuddenDeathTime);
				MissionChangedSuddenDeathTime = true;
			}
			if (array != null)
			{
				for (int j = 0; j < array.Length; j++)
				{
					// Collectables are parented to the level so CleanUpScene destroys them with
					// it; on a mirrored level their x is negated to match, e.g. x 120 becomes
					// −120.
					if (!(array[j] == null))
					{
						array[j].transform.parent = Level.gameObject.transform;
						if (LevelMirrored)
						{
							array[j].transform.position = new Vector3(0f - array[j].transform.position.x, array[j].transform.position.y, array[j].transform.position.z);
						}
					}
				}
			}
			// Camera defaults come first so the mission's anchoring and flip are applied on top of
			// them.
			SetCameraDefaultSettings();
			SetDefaultSuddenDeathSettings();
			MissionBasedCameraSettings();
			// A mission's own item spawner layout replaces the level's spawner holder, which is
			// disabled rather than destroyed; the new layout is parented to the level so it is
			// removed along with it.
			if (Level.ItemSpawnerHolder != null && SingletonBase<MissionManager>.Instance.Mission.CustomItemSpawnerLayout != null)
			{
				Level.ItemSpawnerHolder.SetActive(false);
				GameObject gameObject3 = (GameObject)Object.Instantiate(Resources.Load("SceneObjects/ObjectLayouts/" + SingletonBase<MissionManager>.Instance.Mission.CustomItemSpawnerLayout.name), Vector3.zero, Quaternion.identity);
				gameObject3.transform.SetParent(Level.transform);
			}
		}
		StartCoroutine(SendRestartRoundAnalytics());
	}

	/// <summary>
	/// Waits 0.3 s of scaled time, so after Start's Pause it sends only once the game is unpaused;
	/// the active car, helmet and level ids are read at that point. Enum.GetName gives null for ids
	/// that have no enum name.
	/// </summary>
	private IEnumerator<WaitForSeconds> SendRestartRoundAnalytics()
	{
		yield return new WaitForSeconds(0.3f);
		if (!SingletonBase<MatchSettings>.Instance.demoMode)
		{
			string enemyVehicleName = string.Empty;
			// Without P2 cars the enemy vehicle is sent as an empty string.
			if (SingletonBase<MatchSettings>.Instance.GetP2Cars().Count > 0)
			{
				enemyVehicleName = System.Enum.GetName(typeof(CarID), SingletonBase<GameManager>.Instance.GetActiveP2CarId());
			}
			AnalyticsController.GenericAnalyticsEvent("RoundStarted", new List<KeyValuePair<string, object>>
			{
				new KeyValuePair<string, object>("game_id", SingletonBase<GameManager>.Instance.MatchId),
				new KeyValuePair<string, object>("enemy_vehicle_name", enemyVehicleName),
				new KeyValuePair<string, object>("player_vehicle_name", System.Enum.GetName(typeof(CarID), SingletonBase<GameManager>.Instance.GetActiveP1CarId())),
				new KeyValuePair<string, object>("map_name", System.Enum.GetName(typeof(LevelID), SingletonBase<GameManager>.Instance.GetActiveLevelId())),
				new KeyValuePair<string, object>("player_helmet_name", System.Enum.GetName(typeof(HelmetID), SingletonBase<GameManager>.Instance.GetActiveP1HelmetId())),
				new KeyValuePair<string, object>("enemy_helmet_name", System.Enum.GetName(typeof(HelmetID), SingletonBase<GameManager>.Instance.GetActiveP2HelmetId()))
			}, 0f);
		}
	}

	/// <summary>
	/// Loads the arena from MatchSettings.level, its themed background, and spike walls at x = −275
	/// and 275 parented to the level. A mission's foreground id wins even when it is 0, which loads
	/// none; without a mission the level's own override is used only when it asks for one.
	/// </summary>
	protected virtual void LoadLevel()
	{
		LoadLevel(SingletonBase<MatchSettings>.Instance.level);
		_arenaBackgroundScript = LoadLevelBackground(Level);
		// The shared background screen moves to the new background's screen position.
		_bgScreenObj.transform.position = _arenaBackgroundScript.GetScreenPosition();
		GameObject gameObject = Object.Instantiate(SingletonBase<ResourceManagerMono>.Instance.GetArenaElementInfo(ArenaElementID.LeftSpikeWall).Prefab, new Vector3(-275f, 0f, 0f), Quaternion.identity);
		gameObject.transform.parent = Level.gameObject.transform;
		GameObject gameObject2 = Object.Instantiate(SingletonBase<ResourceManagerMono>.Instance.GetArenaElementInfo(ArenaElementID.RightSpikeWall).Prefab, new Vector3(275f, 0f, 0f), Quaternion.identity);
		gameObject2.transform.parent = Level.gameObject.transform;
		if (SingletonBase<MissionManager>.Instance.Mission != null)
		{
			LoadLevelForeground(SingletonBase<MissionManager>.Instance.Mission.ForegroundId);
		}
		else if (Level.useForeground)
		{
			LoadLevelForeground(Level.OverrideForeground);
		}
	}

	/// <summary>
	/// Picks at random among the level's free spawn positions that have no car, helmet or floating
	/// vehicle within 50 units; returns Vector3.zero when there is no level or every position is
	/// blocked.
	/// </summary>
	protected Vector3 GetFreeSpawnPoint()
	{
		List<Vector3> list = new List<Vector3>();
		if (Level == null)
		{
			return Vector3.zero;
		}
		// One bit per layer is combined; e.g. layers 8, 9 and 10 would give 256 + 512 + 1024 =
		// 1792.
		int layerMask = (1 << LayerMask.NameToLayer("Cars")) | (1 << LayerMask.NameToLayer("Helmets")) | (1 << LayerMask.NameToLayer("FloatingVehicle"));
		Vector3[] freeSpawnPositions = Level.GetFreeSpawnPositions().ToArray();
		foreach (Vector3 vector in freeSpawnPositions)
		{
			if (Physics2D.OverlapCircleAll((Vector2)vector, 50f, layerMask).Length == 0)
			{
				list.Add(vector);
			}
		}
		if (list.Count == 0)
		{
			return Vector3.zero;
		}
		int index = Random.Range(0, list.Count);
		return list[index];
	}

	protected Vector3 GetSpawnPositionByIndex(int index)
	{
		return Level.GetSpawnPositionByIndex(index);
	}

	/// <summary>
	/// Undoes mission camera changes: detaches the camera, resets its rotation and places it for
	/// Fixed or Motordrome levels, while other camera positions keep x and y. z −10 keeps it in
	/// front of the 2D scene; e.g. _cameraHeight 200 gives y 200 for Fixed and −66 for Motordrome.
	/// </summary>
	protected void SetCameraDefaultSettings()
	{
		_levelCamera.transform.parent = null;
		if (Level.cameraPosition == LevelCameraPosition.Fixed)
		{
			_levelCamera.transform.position = new Vector3(0f, _cameraHeight, -10f);
		}
		else if (Level.cameraPosition == LevelCameraPosition.Motordrome)
		{
			_levelCamera.transform.position = new Vector3(0f, (0f - _cameraHeight) * 0.33f, -10f);
		}
		_levelCamera.transform.rotation = Quaternion.identity;
	}

	/// <summary>
	/// Unless a mission set it, the timer comes from the game manager's debug value in debug builds
	/// when that override is on, else the level's override, else the game manager default. Level
	/// must already be loaded.
	/// </summary>
	protected void SetDefaultSuddenDeathSettings()
	{
		if (!MissionChangedSuddenDeathTime)
		{
			if (_gman.overrideSuddenDeathTimeInDebug && Debug.isDebugBuild)
			{
				_suddenDeathTimer = _gman.suddenDeathTime;
				Debug.Log("Sudden death: DEBUG");
			}
			else if (Level.overrideSuddenDeathTime)
			{
				_suddenDeathTimer = Level.suddenDeathTime;
				Debug.Log("Sudden death: LEVEL");
			}
			else
			{
				_suddenDeathTimer = _gman.suddenDeathTime;
				Debug.Log("Sudden death: GAMEMANAGER");
			}
		}
		else
		{
			Debug.Log("Sudden death: MiSSioN");
		}
	}

	/// <summary>
	/// Copies the mission's choices into MatchSettings before the level loads: game mode, a random
	/// level from its pool, P1 and P2 cars and helmets, the win-by-time clock, gravity and an
	/// optional light beam. Empty pools write 0, which GetLevelByID and LoadCar treat as random.
	/// </summary>
	private void SetMissionBasedSettings()
	{
		RuntimeMission mission = SingletonBase<MissionManager>.Instance.Mission;
		MatchSettings instance = SingletonBase<MatchSettings>.Instance;
		instance.gameMode = mission.GameMode;
		if (mission.GameMode == GameMode.Koth)
		{
			SingletonBase<MissionManager>.Instance.Reset();
		}
		_itemsCollected = 0;
		// The P2 pool index restarts at 0 each round, so in-order missions begin with the first
		// car and helmet.
		mission.P2PoolIndex = 0;
		int num = 0;
		if (mission.LevelPool == null || mission.LevelPool.Length == 0)
		{
			instance.level = 0;
		}
		else
		{
			num = Random.Range(0, mission.LevelPool.Length);
			instance.level = (int)mission.LevelPool[num];
		}
		// When the player picks several cars, P1's cars already in MatchSettings are kept.
		if (mission.UseMultipleCarsSelectedByPlayer)
		{
		}
		else if (mission.CarPoolP1 == null || mission.CarPoolP1.Length == 0)
		{
			// new int[1] holds a single 0, which LoadCar resolves to a random car.
			instance.SetP1Cars(new int[1]);
		}
		else
		{
			instance.SetP1Cars(new int[1]
			{
				(int)mission.CarPoolP1[Random.Range(0, mission.CarPoolP1.Length)]
			});
		}
		if (mission.CarPoolP2 == null || mission.CarPoolP2.Length == 0)
		{
			instance.SetP2Cars(new int[1]);
		}
		else if (mission.SummonP2CarsAndHelmetsInOrder && mission.CarPoolP2 != null && mission.CarPoolP2.Length > 0)
		{
			instance.SetP2Cars(new int[1]
			{
				(int)mission.CarPoolP2[mission.P2PoolIndex]
			});
		}
		else
		{
			instance.SetP2Cars(new int[1]
			{
				(int)mission.CarPoolP2[Random.Range(0, mission.CarPoolP2.Length)]
			});
		}
		if (mission.HelmetPoolP1 != null && mission.HelmetPoolP1.Length > 0)
		{
			instance.p1Helmet = (int)mission.HelmetPoolP1[Random.Range(0, mission.HelmetPoolP1.Length)];
		}
		else
		{
			instance.p1Helmet = 0;
		}
		if (mission.HelmetPoolP2 != null && mission.HelmetPoolP2.Length > 0)
		{
			if (mission.SummonP2CarsAndHelmetsInOrder)
			{
				instance.p2Helmet = (int)mission.HelmetPoolP2[mission.P2PoolIndex];
			}
			else
			{
				instance.p2Helmet = (int)mission.HelmetPoolP2[Random.Range(0, mission.HelmetPoolP2.Length)];
			}
		}
		else
		{
			instance.p2Helmet = 0;
		}
		_missionTimerEnabled = mission.WinByTime;
		_missionEndTime = mission.WinTime;
		// Listeners receive the full time at once, before any tick from Update.
		if (_missionTimerEnabled && MissionTimerTick != null)
		{
			MissionTimerTick((int)_missionEndTime);
		}
		// Gravity is global physics state; non-mission rounds restore the default in RestartRound.
		Physics2D.gravity = new Vector2(0f, mission.Gravity);
		if (mission.HeadLightsOn)
		{
			Object.Instantiate(Resources.Load("Effects/BeamOfLight"), Vector3.zero, Quaternion.identity);
		}
	}

	/// <summary>
	/// Anchors the camera to the level's first child named DromeParts so it turns with it, at local
	/// position (0, 0, −10); with no such child the parent becomes null and that local position is
	/// the world position. An upside-down mission adds 180° to the z rotation.
	/// </summary>
	private void MissionBasedCameraSettings()
	{
		RuntimeMission mission = SingletonBase<MissionManager>.Instance.Mission;
		if (mission.AnchorCameraToRotatingLevel)
		{
			Transform transform = null;
			foreach (Transform item in Level.transform)
			{
				if (item.name == "DromeParts")
				{
					transform = item;
					break;
				}
			}
			_levelCamera.transform.parent = transform;
			_levelCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
		}
		if (mission.UpsideDownCamera)
		{
			Vector3 eulerAngles = _levelCamera.transform.rotation.eulerAngles;
			eulerAngles.z += 180f;
			_levelCamera.transform.eulerAngles = eulerAngles;
		}
	}

	/// <summary>
	/// Raises GameEnded, then runs the UpdatePlayerStatistics hook that subclasses fill in.
	/// </summary>
	protected virtual void EndGame()
	{
		OnGameStateChanged(GameStateEvent.GameEnded);
		UpdatePlayerStatistics();
		Debug.Log("Game ended!");
	}

	/// <summary>
	/// Destroys the round's cars, arena and background; foreground slots are nulled rather than
	/// removed.
	/// </summary>
	protected void CleanUpScene()
	{
		CleanUpCars();
		if (Level != null)
		{
			Object.Destroy(Level.gameObject);
			Level = null;
		}
		if (_arenaBackgroundScript != null)
		{
			Object.Destroy(_arenaBackgroundScript.gameObject);
			_arenaBackgroundScript = null;
		}
		for (int i = 0; i < _arenaForeGroundObjects.Count; i++)
		{
			if (_arenaForeGroundObjects[i] != null)
			{
				Object.Destroy(_arenaForeGroundObjects[i]);
			}
			_arenaForeGroundObjects[i] = null;
		}
	}

	/// <summary>
	/// Destroys every listed car and empties the list, without raising CarRemoved.
	/// </summary>
	protected virtual void CleanUpCars()
	{
		foreach (CarBehavior car in cars)
		{
			Object.Destroy(car.gameObject);
		}
		cars.Clear();
	}

	/// <summary>
	/// Steers the background camera, with dt in real seconds. On a round's first frame it may play
	/// recorded footage and hold for its length; a helmet above half the level height takes
	/// priority for 1 s; otherwise the target cycles every 3 s.
	/// </summary>
	private void UpdateBgScreen(float dt)
	{
		if (_viewRecording)
		{
			if (_bgScreenScript.CanShowRecording())
			{
				_bgScreenScript.StartPlayback();
				_timeUntilCameraTargetChange = _bgScreenScript.GetRecordingDuration();
				Debug.Log("Playing recorded footage for " + _timeUntilCameraTargetChange + " Seconds");
			}
			_viewRecording = false;
		}
		if (cars.Count == 0)
		{
			return;
		}
		CarBehavior carBehavior = null;
		Vector3 highestHelmetPosition = Vector3.zero;
		// The search starts from y 0, so only helmets above 0 can be chosen; e.g. helmets at −20
		// and 40 pick the one at 40.
		foreach (CarBehavior car in cars)
		{
			if (car.Helmet != null && car.Helmet.position.y > highestHelmetPosition.y)
			{
				highestHelmetPosition = car.Helmet.position;
				carBehavior = car;
			}
		}
		if (highestHelmetPosition.y > GlobalConstants.LevelHeightInPixels / 2f)
		{
			_hasPriorityTarget = true;
			_timeUntilCameraTargetChange = 1f;
			_bgScreenScript.FollowTransform(carBehavior.Helmet.transform);
		}
		_timeUntilCameraTargetChange -= dt;
		// Football alternates between the whole scene and the ball; other modes cycle through
		// whole scene, player 1 and player 2, e.g. index 2 becomes 3, wraps to 0 and shows the
		// whole scene.
		if (_timeUntilCameraTargetChange <= 0f)
		{
			_timeUntilCameraTargetChange = 3f;
			_cameraTarget++;
			if (SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Football)
			{
				// The score counter is looked up again when missing, since the ball comes from it.
				if (_scoreCounter == null)
				{
					_scoreCounter = Object.FindObjectOfType<ScoreCounter>();
				}
				if (_cameraTarget > 1)
				{
					_cameraTarget = 0;
				}
				if (_cameraTarget == 0)
				{
					_bgScreenScript.ViewWholeScene();
				}
				else if (_cameraTarget == 1 && _scoreCounter != null)
				{
					GameObject ball = _scoreCounter.ball;
					if (ball != null)
					{
						_bgScreenScript.FollowTransform(ball.transform);
					}
				}
			}
			else
			{
				if (_cameraTarget > 2)
				{
					_cameraTarget = 0;
				}
				if (_cameraTarget == 0)
				{
					_bgScreenScript.ViewWholeScene();
				}
				else if (_cameraTarget == 1)
				{
					CarBehavior carByTeam = GetCarByTeam(1);
					if (carByTeam != null)
					{
						_bgScreenScript.FollowTransform(carByTeam.Helmet.transform);
					}
				}
				else if (_cameraTarget == 2)
				{
					CarBehavior carByTeam2 = GetCarByTeam(2);
					if (carByTeam2 != null)
					{
						_bgScreenScript.FollowTransform(carByTeam2.Helmet.transform);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the first listed car whose player number matches, or null.
	/// </summary>
	private CarBehavior GetCarByTeam(int team)
	{
		foreach (CarBehavior car in cars)
		{
			if (car.GetPlayer() == team)
			{
				return car;
			}
		}
		return null;
	}

	/// <summary>
	/// Scales game time and shrinks the physics step by the same factor, so physics runs the same
	/// number of steps per real second; e.g. speed 0.25 makes the step a quarter of
	/// GlobalConstants.FixedDeltaTime.
	/// </summary>
	protected void StartSlowMotion()
	{
		_slowMotionActive = true;
		Time.timeScale = slowmotionSpeed;
		Time.fixedDeltaTime = GlobalConstants.FixedDeltaTime / (1f / slowmotionSpeed);
	}

	/// <summary>
	/// Returns to full speed and the normal physics step; this also clears a pause's zero scale.
	/// </summary>
	protected void StopSlowMotion()
	{
		_slowMotionActive = false;
		Time.timeScale = 1f;
		Time.fixedDeltaTime = GlobalConstants.FixedDeltaTime;
	}

	/// <summary>
	/// Hook called every Update with this frame's hit flags and AI helmets; empty here.
	/// </summary>
	protected virtual void HandleHits()
	{
	}

	/// <summary>
	/// Hook run by EndGame; empty here.
	/// </summary>
	protected virtual void UpdatePlayerStatistics()
	{
	}

	/// <summary>
	/// Adds amount to a condition on the current mission and on the current daily challenge, each
	/// only when present. The daily challenge uses its own enum, mapped case by case by name, and a
	/// type not listed falls back to WinGames.
	/// </summary>
	public void IncreaseMissionEndCondition(EndConditionType type, int amount)
	{
		GameManager instance = SingletonBase<GameManager>.Instance;
		if (SingletonBase<MissionManager>.Instance.Mission != null)
		{
			SingletonBase<MissionManager>.Instance.IncreaseConditionTypeBy(type, amount);
		}
		if (instance.CurrentDailyChallenge != null)
		{
			Serializer.Mission.EndConditionType type2 = Serializer.Mission.EndConditionType.WinGames;
			switch (type)
			{
			case EndConditionType.AllWinConditions:
				type2 = Serializer.Mission.EndConditionType.AllWinConditions;
				break;
			case EndConditionType.AllLossConditions:
				type2 = Serializer.Mission.EndConditionType.AllLossConditions;
				break;
			case EndConditionType.AllConditions:
				type2 = Serializer.Mission.EndConditionType.AllConditions;
				break;
			case EndConditionType.WinRounds:
				type2 = Serializer.Mission.EndConditionType.WinRounds;
				break;
			case EndConditionType.LoseRounds:
				type2 = Serializer.Mission.EndConditionType.LoseRounds;
				break;
			case EndConditionType.WinGames:
				type2 = Serializer.Mission.EndConditionType.WinGames;
				break;
			case EndConditionType.LoseGames:
				type2 = Serializer.Mission.EndConditionType.LoseGames;
				break;
			case EndConditionType.CollectItems:
				type2 = Serializer.Mission.EndConditionType.CollectItems;
				break;
			case EndConditionType.KothScore:
				type2 = Serializer.Mission.EndConditionType.KothScore;
				break;
			case EndConditionType.KillBoss:
				type2 = Serializer.Mission.EndConditionType.KillBoss;
				break;
			case EndConditionType.KillSpecificEnemy:
				type2 = Serializer.Mission.EndConditionType.KillSpecificEnemy;
				break;
			case EndConditionType.SmashHelmets:
				type2 = Serializer.Mission.EndConditionType.SmashHelmets;
				break;
			case EndConditionType.HeadShots:
				type2 = Serializer.Mission.EndConditionType.HeadShots;
				break;
			case EndConditionType.WaterKills:
				type2 = Serializer.Mission.EndConditionType.WaterKills;
				break;
			case EndConditionType.SawbladeKills:
				type2 = Serializer.Mission.EndConditionType.SawbladeKills;
				break;
			case EndConditionType.FlawlessVictories:
				type2 = Serializer.Mission.EndConditionType.FlawlessVictories;
				break;
			case EndConditionType.CompleteMissions:
				type2 = Serializer.Mission.EndConditionType.CompleteMissions;
				break;
			case EndConditionType.LoseItems:
				type2 = Serializer.Mission.EndConditionType.LoseItems;
				break;
			case EndConditionType.FootballGoals:
				type2 = Serializer.Mission.EndConditionType.FootballGoals;
				break;
			case EndConditionType.FootballOpponentGoals:
				type2 = Serializer.Mission.EndConditionType.FootballOpponentGoals;
				break;
			}
			instance.CurrentDailyChallenge.IncreaseConditionTypeBy(type2, amount);
		}
	}

	/// <summary>
	/// Same routing and mapping as IncreaseMissionEndCondition, but calls SetConditionTypeUpTo on
	/// each target instead of adding.
	/// </summary>
	public void SetMissionEndConditionUpTo(EndConditionType type, int amount)
	{
		GameManager instance = SingletonBase<GameManager>.Instance;
		if (SingletonBase<MissionManager>.Instance.Mission != null)
		{
			SingletonBase<MissionManager>.Instance.SetConditionTypeUpTo(type, amount);
		}
		if (instance.CurrentDailyChallenge != null)
		{
			Serializer.Mission.EndConditionType type2 = Serializer.Mission.EndConditionType.WinGames;
			switch (type)
			{
			case EndConditionType.AllWinConditions:
				type2 = Serializer.Mission.EndConditionType.AllWinConditions;
				break;
			case EndConditionType.AllLossConditions:
				type2 = Serializer.Mission.EndConditionType.AllLossConditions;
				break;
			case EndConditionType.AllConditions:
				type2 = Serializer.Mission.EndConditionType.AllConditions;
				break;
			case EndConditionType.WinRounds:
				type2 = Serializer.Mission.EndConditionType.WinRounds;
				break;
			case EndConditionType.LoseRounds:
				type2 = Serializer.Mission.EndConditionType.LoseRounds;
				break;
			case EndConditionType.WinGames:
				type2 = Serializer.Mission.EndConditionType.WinGames;
				break;
			case EndConditionType.LoseGames:
				type2 = Serializer.Mission.EndConditionType.LoseGames;
				break;
			case EndConditionType.CollectItems:
				type2 = Serializer.Mission.EndConditionType.CollectItems;
				break;
			case EndConditionType.KothScore:
				type2 = Serializer.Mission.EndConditionType.KothScore;
				break;
			case EndConditionType.KillBoss:
				type2 = Serializer.Mission.EndConditionType.KillBoss;
				break;
			case EndConditionType.KillSpecificEnemy:
				type2 = Serializer.Mission.EndConditionType.KillSpecificEnemy;
				break;
			case EndConditionType.SmashHelmets:
				type2 = Serializer.Mission.EndConditionType.SmashHelmets;
				break;
			case EndConditionType.HeadShots:
				type2 = Serializer.Mission.EndConditionType.HeadShots;
				break;
			case EndConditionType.WaterKills:
				type2 = Serializer.Mission.EndConditionType.WaterKills;
				break;
			case EndConditionType.SawbladeKills:
				type2 = Serializer.Mission.EndConditionType.SawbladeKills;
				break;
			case EndConditionType.FlawlessVictories:
				type2 = Serializer.Mission.EndConditionType.FlawlessVictories;
				break;
			case EndConditionType.CompleteMissions:
				type2 = Serializer.Mission.EndConditionType.CompleteMissions;
				break;
			case EndConditionType.LoseItems:
				type2 = Serializer.Mission.EndConditionType.LoseItems;
				break;
			case EndConditionType.FootballGoals:
				type2 = Serializer.Mission.EndConditionType.FootballGoals;
				break;
			case EndConditionType.FootballOpponentGoals:
				type2 = Serializer.Mission.EndConditionType.FootballOpponentGoals;
				break;
			}
			instance.CurrentDailyChallenge.SetConditionTypeUpTo(type2, amount);
		}
	}

	/// <summary>
	/// Adds to _missionEndTime, so the countdown gains time: with an end of 60, adding 10 makes the
	/// next tick show 10 more seconds left.
	/// </summary>
	public void AddToGameTimer(int add)
	{
		_missionEndTime += add;
	}
}
