/*
 * Boots the game session and holds player-wide state derived from saved data, such as level and
 * XP, the daily challenge, region, the active match ids and menu order. Start runs once, half a
 * second of real time after the first frame, and calls the setup steps in a fixed order, ending
 * with InitCompleted set true. Separate coroutines then wait for network time, save the session
 * length every five seconds and report the previous session's analytics. Item grants go through
 * AddItemToPlayersCollection, which saves, can sync to Playfab, recomputes level and raises
 * OnPlayerDataChange. Player data is read through the PlayerDataManager singleton on each use, and
 * PlayerPrefs keys carry flags and counters between launches.
 */
using UnityEngine;
using UnityEngine.Profiling;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;
using System;
using Random = UnityEngine.Random;

/// <summary>
/// Other classes reach this object through SingletonBase&lt;GameManager&gt;.Instance. OnAwake sets
/// the defaults and Start performs the ordered startup, so members that read player data are only
/// reliable once InitCompleted is true.
/// </summary>
public class GameManager : SingletonBase<GameManager>
{
	public delegate void DoOnPlayerDataChange();
	/// <summary>
	/// Starts with an empty delegate, so raising the event never finds it null.
	/// NotifyPlayerDataChange raises it after each item grant that asks for notification.
	/// </summary>
	public event DoOnPlayerDataChange OnPlayerDataChange = delegate { };

	public bool debugVersion;
	public bool randomItemsDisabledInDebug;
	public bool overrideSuddenDeathTimeInDebug;
	public float suddenDeathTime;
	public DAThemeTemplate defaultTheme;
	/// <summary>
	/// Menu order to rebuild when returning to the menus. StoreMenuStack rewrites it bottom-first.
	/// It starts as the main menu alone.
	/// </summary>
	public List<Utils.Menus> initialMenuOrder = new List<Utils.Menus>() {Utils.Menus.Main};
	public enum MultiplayerMode { Normal, Football };
	/// <summary>
	/// Shop sections; CurrentIapTarget holds one as lower-case text ("normal", "special"). The hot
	/// wheels tab's text is "hotwheelsTab", which callers write out.
	/// </summary>
	public enum IAPTarget { Normal, Special, HotwheelsTab };
	public MultiplayerSettings multiplayerSettings;
	public Utils.GameMode selectedGameMode;
	public Utils.MatchType lastGameMode;
	public bool adWatched;
	public bool showFPSCounter = true;
    /// <summary>
    /// Set in OnAwake and also created lazily by the TimeManager property. HasInternetConnection
    /// and TimeManagerAvailable read this field directly, so they report false before either of
    /// those has run.
    /// </summary>
    private TimeManager _timeManager;
    public Serializer.DailyChallenge CurrentDailyChallenge
    {
        get { return SingletonBase<PlayerDataManager>.Instance.PlayerData.dailyChallenge; }
    }
    /// <summary>
    /// Maps a campaign name to the country codes it runs in. In ShouldShowCampaign the code "ALL"
    /// matches every player.
    /// </summary>
    public Dictionary<string, HashSet<string>> activeCampaigns = new Dictionary<string, HashSet<string>>();

	[SerializeField] CountryCodes _playerRegion;

	/// <summary>
	/// Set to true near the end of Start, after all the managers except Playfab have been
	/// initialized.
	/// </summary>
	[HideInInspector] public bool InitCompleted = false;

    public Serializer.MissionPool CurrentMissionPool
    {
        get;
        set;
    }
    public Utils.MissionType currentMissionType { get; set; }
	[HideInInspector] public bool showGaragePopup = true;
	[HideInInspector] public bool showPrizeMachinePopup = true;
	public float lastPlaySessionTimeUpdate;
	/// <summary>
	/// Creates the TimeManager on first read if OnAwake has not done so yet, so this property never
	/// returns null.
	/// </summary>
	public TimeManager TimeManager
	{
	    get
        {
            if(_timeManager == null)
                _timeManager = new TimeManager(this);
            return _timeManager;
        }
	    private set { _timeManager = value; }
	}
	private System.DateTime _selectedDailyMission;
	public System.DateTime SelectedDailyMission
	{
		// While the field holds default(DateTime), the first read fills it with the current server
		// or device time. Assigning default makes the next read reset it to that moment.
		get
		{
			if(_selectedDailyMission == default(System.DateTime))
				_selectedDailyMission = GetServerOrDeviceTime();

		    return _selectedDailyMission;
		}
		set { _selectedDailyMission = value; }
	}

	private System.DateTime _selectedEventMission;
	public System.DateTime SelectedEventMission
	{
		// Same lazy rule as SelectedDailyMission: a default value is replaced by the current time
		// on the next read.
		get
		{
			if(_selectedEventMission == default(System.DateTime))
				_selectedEventMission = GetServerOrDeviceTime();

			return _selectedEventMission;
		}
		set { _selectedEventMission = value; }
	}
	/// <summary>
	/// Set at Start and set again once network time and Playfab login are both ready, in
	/// PollNetworkTimeRoutine.
	/// </summary>
	public System.DateTime today;
	public System.DateTime dailyMissionDate;

	private AchievementManager _achievementManager = new AchievementManager();
	public AchievementManager AchievementManager { get { return _achievementManager; } }
	private Utils.PromotionManager _promotionManager = new Utils.PromotionManager();
	public Utils.PromotionManager PromotionManager { get { return _promotionManager; } }
	private EveryplayManager _everyplayManager = new EveryplayManager();
	public EveryplayManager EveryplayManager { get { return _everyplayManager; } }
	private PlayfabManager _playfabManager = new PlayfabManager();
	public PlayfabManager PlayfabManager { get { return _playfabManager; } }
	private IAPManager _iapManager = new IAPManager();
	public IAPManager IAPManager { get { return _iapManager; } }

	private SuperstarDataObjects _superstarDataObjects = new SuperstarDataObjects();
	[HideInInspector] public Utils.Scenes activeScene;
	private int _activeLevel;
	private int _activeP1Car;
	private int _activeP2Car;
	private int _activeP1Helmet;
	private int _activeP2Helmet;

	[HideInInspector] public string CurrentIapTarget = "normal";
	private IAPShopMenu _iapShopMenu;

	/// <summary>
	/// -1 means not yet computed. Reading PlayerLevel or PlayerXP while its value is negative runs
	/// RefreshPlayerLevel, and each refresh sets both values.
	/// </summary>
	private int _playerLevel = -1;
	/// <summary>
	/// The setter is private, so only RefreshPlayerLevel changes the level.
	/// </summary>
	public int PlayerLevel
	{
	    get
        {
            if (_playerLevel < 0)
            {
                RefreshPlayerLevel();
            }
	        return _playerLevel;
        }
	    private set { _playerLevel = value; }
	}

    private int _playerXP = -1;
    /// <summary>
    /// Holds the rarity-based total from GetPlayerXp, not an amount earned in matches.
    /// </summary>
    public int PlayerXP
    {
        get
        {
            if (_playerXP < 0)
            {
                RefreshPlayerLevel();
            }
            return _playerXP;
        }
        private set { _playerXP = value; }
    }

	public int footballScore1;
	public int footballScore2;
	public int footballCrossPromoCounter;

	public struct DAStoreInfo
	{
		public string currentStoreVersion;
		public bool updateAvailable;
	}
	/// <summary>
	/// Filled by GetStoreVersion.OnFinished. It stays at its default unless the store check ran and
	/// succeeded.
	/// </summary>
	public DAStoreInfo daStoreInfo;
    public int secondsSurvided;
	public bool showRateUsPopup;
	/// <summary>
	/// Counts consecutive wins for the rate-us popup. It only changes while that popup has not been
	/// shown yet.
	/// </summary>
	public int winStreak;

	public bool randomMirrorMatchesOn;

	/// <summary>
	/// Plain holder for the current multiplayer session. OnAwake replaces it with a fresh instance.
	/// </summary>
	public class MultiplayerSettings
	{
		public Multiplayer player;
		public bool isHost;
		public int hostID;
		public MultiplayerMode multiplayerMode;
	}

	/// <summary>
	/// These setters and the getters below only store and return the chosen ids. Nothing here
	/// checks the ids against owned items.
	/// </summary>
	public void SetActiveLevel(int id)
	{
		_activeLevel = id;
	}
	public void SetActiveP1Car(int id)
	{
		_activeP1Car = id;
	}
	public void SetActiveP2Car(int id)
	{
		_activeP2Car = id;
	}
	public void SetActiveP1Helmet(int id)
	{
		_activeP1Helmet = id;
	}
	public void SetActiveP2Helmet(int id)
	{
		_activeP2Helmet = id;
	}

	public int GetActiveLevelId()
	{
		return _activeLevel;
	}
	public int GetActiveP1CarId()
	{
		return _activeP1Car;
	}
	public int GetActiveP2CarId()
	{
		return _activeP2Car;
	}
	public int GetActiveP1HelmetId()
	{
		return _activeP1Helmet;
	}
	public int GetActiveP2HelmetId()
	{
		return _activeP2Helmet;
	}

    private string matchId;
    public string MatchId
    {
        get { return matchId; }
    }

	public CountryCodes PlayerRegion
	{
		get
        {
            return _playerRegion;
        }
		private set
        {
            _playerRegion = value;
        }
	}

	/// <summary>
	/// Has no effect outside debug builds. Release builds keep the region that CheckGeoLocation
	/// derived from saved data.
	/// </summary>
	public void SetPlayerRegion(CountryCodes region)
	{
		if (Debug.isDebugBuild)
		{
			PlayerRegion = region;
		}
	}

	/// <summary>
	/// Runs before Start: it sets the menu scene, hooks scene changes, caps the frame rate at 60
	/// and creates the TimeManager. Start's time lookups depend on that TimeManager.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake ();

		activeScene = Utils.Scenes.Menu;
		// OnDestroy removes this handler again.
		SceneManager.activeSceneChanged += OnActiveSceneChanged;
		Application.targetFrameRate = 60;

		multiplayerSettings = new MultiplayerSettings ();

		// Create a new instance of the time manager
		this._timeManager = new TimeManager(this);
		// Records the game time when the play session timer starts.
		this.lastPlaySessionTimeUpdate = Time.time;
	}

    private ThemeManager _themeManager;
    /// <summary>
    /// Built on first read from defaultTheme. Start uses it to stop theme polling.
    /// </summary>
    public ThemeManager ThemeManager
    {
        get
        {
            if (_themeManager == null)
                _themeManager = new ThemeManager(defaultTheme);
            return _themeManager;
        }
        private set { _themeManager = value; }
    }

    /// <summary>
    /// Format "N" gives 32 hex digits without hyphens. MatchId returns this id until the next call
    /// replaces it.
    /// </summary>
    public string GenerateMatchID()
    {
        matchId = Guid.NewGuid().ToString("N");
        return matchId;
    }

	/// <summary>
	/// Runs as a coroutine. Everything after the wait comes half a second of real time later, and
	/// the calls follow in order, because later steps read state the earlier ones set up.
	/// </summary>
	private IEnumerator Start()
	{
		// dailyMissionDate starts equal to the time read once at launch.
		today = GetServerOrDeviceTime();
		dailyMissionDate = today;

		// Uses real time, so a Time.timeScale of zero does not hold up startup.
		yield return new WaitForSecondsRealtime(.5f);

		ThemeManager.StopPollingTheme();

        Profiler.BeginSample("game manager");
		Debug.Log("Profiler begin, frame " + Time.frameCount);

        // Reading PlayerLevel inside UpdateDailyChallenge triggers the first XP computation if
        // nothing has done so yet.
        UpdateDailyChallenge();

        CheckGeoLocation();

		// Runs after the region check and before RefreshPlayerLevel below. The final refresh
		// therefore counts any re-granted items, although AddItemToPlayersCollection already
		// refreshes after each one.
		GiveMissedRewards();

		StartCoroutine(PollNetworkTimeRoutine());

		InitSettings();
		// The store page is only fetched on a local-area connection, so a mobile data connection
		// never starts the download.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			StartCoroutine (CheckStoreForUpdates ());
		}

		_promotionManager.Initialize ();
		_superstarDataObjects.Initialize ();
		// Achievements initialize only while the LogInEnabled flag is missing or 0. Update keeps
		// that flag at 0 exactly while the social user is authenticated.
		if( !PlayerPrefs.HasKey("LogInEnabled") || PlayerPrefs.GetInt("LogInEnabled") == 0 ) {
			_achievementManager.Initialize ();
		}
		// Everyplay starts only when the resource manager reports it enabled. InitSettings writes
		// -1 for that setting on devices below the year-class limit.
		if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled ()) {
			_everyplayManager.Initialize ();
		}
		_iapManager.Initialize ();
		// Runs two seconds later, so the previous session's SessionLength is read before
		// SaveSessionData begins overwriting it.
		StartCoroutine (HandleSessionDataAnalytics ());
		RefreshPlayerLevel ();

		// Set before the Playfab step, so code waiting on InitCompleted can run before Playfab has
		// been initialized.
		InitCompleted = true;
		Profiler.EndSample();

	    // Playfab is only initialized once the tutorial has been completed. PollNetworkTimeRoutine
	    // keeps waiting for a Playfab login until then.
	    if (SingletonBase<PlayerDataManager>.instance.IsTutorialCompleted())
	    {
	        _playfabManager.Initialize();
	    }

	}

	/// <summary>
	/// Starts the clear, register and schedule sequence of HandleLocalNotifications. Nothing in
	/// Start calls it, so callers choose when it runs.
	/// </summary>
	public void InitNotifications()
	{
		StartCoroutine (HandleLocalNotifications ());
	}

	/// <summary>
	/// Reports the previous launch: the SessionLength it had saved, plus one match counter per
	/// MatchType name that OnActiveSceneChanged incremented. It then resets the values and starts
	/// saving the current session.
	/// </summary>
	private IEnumerator HandleSessionDataAnalytics()
	{
		yield return new WaitForSecondsRealtime (2f);
		// The session count goes up once per launch, two seconds after Start's wait.
		SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.IncreaseSessionCount ();
		// Each MatchType name is also a PlayerPrefs key. The entry "NA" is skipped below.
		string[] matchTypeStrings = Enum.GetNames (typeof(Utils.MatchType));
		List<KeyValuePair<string, object>> args = new List<KeyValuePair<string, object>> {
			new KeyValuePair<string, object> ("Session_duration", (int) PlayerPrefs.GetFloat ("SessionLength"))
		};
		for (int i = 0; i < matchTypeStrings.Length; i++) {
			if (matchTypeStrings [i].Equals ("NA"))
				continue;

			Debug.Log ("Sending last session analytics. Matches played - " + matchTypeStrings [i] + " - " + PlayerPrefs.GetInt (matchTypeStrings [i]));
			args.Add (new KeyValuePair<string, object> ("Matches_played_" + matchTypeStrings [i], PlayerPrefs.GetInt (matchTypeStrings [i])));
		}

		// The 0f argument and the flag are passed through to AnalyticsController unchanged.
		AnalyticsController.GenericAnalyticsEvent ("SessionEnded", args, 0f, true);

		//Reset session analytics
		PlayerPrefs.SetFloat ("SessionLength", 0f);
		for (int i = 0; i < matchTypeStrings.Length; i++) {
			PlayerPrefs.SetFloat (matchTypeStrings [i], 0f);
		}
		// Saving begins only after the reset, so SessionLength from here on describes this
		// session.
		StartCoroutine (SaveSessionData ());
	}

	/// <summary>
	/// Sums rarity points over owned cars, arenas and helmets, skipping the starter ids in
	/// GlobalConstants. Common is worth 2, Rare 3, Legendary and Achievement 4, and Tournament,
	/// Boss and IAP 0. Example: one non-starter Rare car plus two Common helmets gives 3 + 2 + 2 =
	/// 7. Ids with no content are logged and skipped instead of failing.
	/// </summary>
	public int GetPlayerXp()
    {
        int xp = 0;

        foreach (int id in SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds)
        {
            var isStarterCar = false;
            // Linear scan over the starter list. A match skips the item, so starter content never
            // adds XP.
            for (int starterCarsCounter = 0; starterCarsCounter < Utils.GlobalConstants.startCars.Length; starterCarsCounter++)
            {
                if (id == Utils.GlobalConstants.startCars[starterCarsCounter])
                    isStarterCar = true;
            }
            if (isStarterCar)
                continue;

            // GetCar returns null for an unknown id or a missing Prefab.
            CarBehavior temp = GetCar(id);
            if (temp == null)
            {
                Debug.LogError("GetPlayerXp, no car found with id " + id);
                continue;
            }
            // A rarity missing from this chain adds nothing, the same as the zero-valued ones.
            if (temp.rarity == Rarity.Common)
                xp += 2;
            else if (temp.rarity == Rarity.Rare)
                xp += 3;
            else if (temp.rarity == Rarity.Legendary)
                xp += 4;
            else if (temp.rarity == Rarity.Achievement)
                xp += 4;
            else if (temp.rarity == Rarity.Tournament)
                xp += 0;
            else if (temp.rarity == Rarity.Boss)
                xp += 0;
            else if (temp.rarity == Rarity.IAP)
                xp += 0;
        }

        // Arenas use the same point scale, read through ArenaContentInfoScriptable.Rarity.
        foreach (int id in SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds)
        {
            bool IsStarterArena = false;
            for (int starterArenaCounter = 0; starterArenaCounter < Utils.GlobalConstants.startArenas.Length; starterArenaCounter++)
            {
                if (id == Utils.GlobalConstants.startArenas[starterArenaCounter])
                    IsStarterArena = true;
            }
            if (IsStarterArena)
                continue;

            ArenaContentInfoScriptable temp = GetLevel(id);
            if (temp == null)
            {
                Debug.LogError("GetPlayerXp, no arena found with id " + id);
                continue;
            }
            if (temp.Rarity == Rarity.Common)
                xp += 2;
            else if (temp.Rarity == Rarity.Rare)
                xp += 3;
            else if (temp.Rarity == Rarity.Legendary)
                xp += 4;
            else if (temp.Rarity == Rarity.Achievement)
                xp += 4;
            else if (temp.Rarity == Rarity.Tournament)
                xp += 0;
            else if (temp.Rarity == Rarity.Boss)
                xp += 0;
            else if (temp.Rarity == Rarity.IAP)
                xp += 0;
        }

        // Helmets use the same point scale and skip the startHelmets list.
        foreach (int id in SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds)
        {
            bool IsStarterHelmet = false;
            for (int starterHelmetCounter = 0; starterHelmetCounter < Utils.GlobalConstants.startHelmets.Length; starterHelmetCounter++)
            {
                if (id == Utils.GlobalConstants.startHelmets[starterHelmetCounter])
                    IsStarterHelmet = true;
            }
            if (IsStarterHelmet)
                continue;

            ContentInfoScriptable temp = GetHelmet(id);
            if (temp == null)
            {
                Debug.LogError("GetPlayerXp, no helmet found with id " + id);
                continue;
            }
            if (temp.Rarity == Rarity.Common)
                xp += 2;
            else if (temp.Rarity == Rarity.Rare)
                xp += 3;
            else if (temp.Rarity == Rarity.Legendary)
                xp += 4;
            else if (temp.Rarity == Rarity.Achievement)
                xp += 4;
            else if (temp.Rarity == Rarity.Tournament)
                xp += 0;
            else if (temp.Rarity == Rarity.Boss)
                xp += 0;
            else if (temp.Rarity == Rarity.IAP)
                xp += 0;
        }
        return xp;
    }

	/// <summary>
	/// Builds a 25-entry threshold table on each call. Level 0 needs 0 and level 1 needs 8. Levels
	/// 2 to 5 need 8 + 2^level, which gives 12, 16, 24 and 40. From level 6 on, each step adds 75:
	/// 83, 158, 233, and so on up to 1433 at level 24. A level outside 0 to 24 throws
	/// IndexOutOfRangeException.
	/// </summary>
	public int GetRequiredXpForLevel(int level)
	{
		int numberOfLevels = 25;
		int xpDifference = 75;
		int levelThreshold = 6;
		int xpDiffAtFirstLevel = 8;
		int[] arr = new int[numberOfLevels];

		arr[0] = 0;
		arr[1] = xpDiffAtFirstLevel;

        // With i from 2 to 5, Math.Pow gives 4, 8, 16 and 32, all exact when cast to int.
        for(int i = 2; i < levelThreshold; i++)
            arr[i] = xpDiffAtFirstLevel + (int)System.Math.Pow (2, i);

		int difference = 1;
		// difference starts at 1 at level 6, so level 6 is 8 + 75 = 83.
		for(int i = levelThreshold; i < numberOfLevels; i++)
		{
			arr[i] = xpDiffAtFirstLevel + difference * xpDifference;
			difference++;
		}

        return arr [level];
    }

    /// <summary>
    /// Scans from level 20 down and keeps the first threshold the XP reaches, so the level tops out
    /// at 20 even though the table goes to 24. Example: 100 XP fails every level from 20 down to 7
    /// (which needs 158) and stops at 6 (which needs 83).
    /// </summary>
    public void RefreshPlayerLevel()
    {
        int lvl = 0;
        int xp = GetPlayerXp();

        // Each step rebuilds the table inside GetRequiredXpForLevel. At most 21 lookups are made,
        // and 0 XP ends at level 0.
        for (int i = 20; i >= 0; --i)
        {
            if (xp >= GetRequiredXpForLevel(i))
            {
                lvl = i;
                break;
            }
        }
        PlayerLevel = lvl;
        PlayerXP = xp;
    }

    /// <summary>
    /// Keeps LogInEnabled equal to 0 exactly while the social user is authenticated and 1
    /// otherwise, and saves the game whenever the flag changes. The check runs every frame.
    /// </summary>
    void Update()
    {
        if (Social.localUser.authenticated != (PlayerPrefs.GetInt("LogInEnabled") == 0))
        {
            if (PlayerPrefs.GetInt("LogInEnabled") == 0)
                PlayerPrefs.SetInt("LogInEnabled", 1);
            else
                PlayerPrefs.SetInt("LogInEnabled", 0);
            SingletonBase<PlayerDataManager>.Instance.SaveGame();
        }
    }

    /// <summary>
    /// Runs at startup. For every mission id stored in MissionSaves, it grants any item reward the
    /// player does not own yet, queues a popup for it and completes boss achievements. It then
    /// back-fills mission statistics and the casino achievement values.
    /// </summary>
    private void GiveMissedRewards()
    {
        int hardCoreCounter = 0;
        int superstarCounter = 0;

        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves != null)
        {
            foreach (var missionId in SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves.Keys)
            {
                // Ids that no longer resolve to a mission are skipped and add nothing to the
                // counters.
                var mission = SingletonBase<MissionManager>.Instance.GetMission(missionId);
                if (mission == null)
                    continue;
                foreach (var reward in mission.Rewards)
                {
                    // The ownership checks make the grant idempotent: an item already held is
                    // neither added nor shown again.
                    if (reward.type == Utils.RewardType.Helmet
                        && !SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(reward.value))
                    {
                        AddItemToPlayersCollection(Utils.ItemType.Helmet, reward.value, true, true, true, "MissionReward");
                        SingletonBase<PlayerDataManager>.Instance.PlayerData.pendingAchievementPopups.Add(new StaticDataObjects.AchievementItem(Utils.ItemType.Helmet, reward.value, mission.MissionDescrption));
                    }
                    else if (reward.type == Utils.RewardType.Car
                        && !SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(reward.value))
                    {
                        AddItemToPlayersCollection(Utils.ItemType.Car, reward.value, true, true, true, "MissionReward");
                        SingletonBase<PlayerDataManager>.Instance.PlayerData.pendingAchievementPopups.Add(new StaticDataObjects.AchievementItem(Utils.ItemType.Car, reward.value, mission.MissionDescrption));
                    }
                    else if (reward.type == Utils.RewardType.Level
                        && !SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(reward.value))
                    {
                        AddItemToPlayersCollection(Utils.ItemType.Level, reward.value, true, true, true, "MissionReward");
                        SingletonBase<PlayerDataManager>.Instance.PlayerData.pendingAchievementPopups.Add(new StaticDataObjects.AchievementItem(Utils.ItemType.Level, reward.value, mission.MissionDescrption));
                    }
                    // Boss achievements are completed again on every launch. Whether repeats
                    // matter is up to AchievementManager.
                    if (reward.type == Utils.RewardType.BossAchievement)
                    {
                        _achievementManager.CompleteAchievementType(AchievementManager.AchievementType.DefeatBoss, reward.value);
                    }
                }
                if (mission.IsHardCoreVersion)
                    hardCoreCounter++;
                if (mission.IsSuperstarMission)
                    superstarCounter++;
            }
        }

        // Statistics are only filled when they are still 0, so counts already recorded are never
        // lowered or overwritten.
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.HardcoreMissionCompleted == 0 && hardCoreCounter > 0)
            SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.HardcoreMissionCompleted = hardCoreCounter;
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.superstarMissionCompleted == 0 && superstarCounter > 0)
            SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.SuperStarMissionCompleted = superstarCounter;

        // The casino achievements are derived from owned totals: all items minus 15, and each type
        // minus 5.
        int itemCounter = (SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Count
            + SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Count
            + SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Count)
            - 15;
        SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.WinItemsFromCasino, itemCounter);
        SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.WinArenasFromCasino, SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Count - 5);
        SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.WinCarsFromCasino, SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Count - 5);
        SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.WinHelmetsFromCasino, SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Count - 5);
    }

    /// <summary>
    /// Callers that pass notifyPlayerDataChange as false to AddItemToPlayersCollection can call
    /// this once after a batch of grants.
    /// </summary>
    public void NotifyPlayerDataChange()
    {
        if (OnPlayerDataChange != null)
        {
            OnPlayerDataChange();
        }
    }

    /// <summary>
    /// Generate a new daily challenge, based on the player's level.
    /// </summary>
    public void UpdateDailyChallenge(bool forceRefresh = false)
    {
        // Is there already an active challenge?
        if (!forceRefresh && SingletonBase<PlayerDataManager>.Instance.PlayerData.dailyChallenge != null && SingletonBase<PlayerDataManager>.Instance.PlayerData.dailyChallenge.deadline.CompareTo(GetServerOrDeviceTime()) > 0)
        {
            // A challenge whose deadline is still in the future is kept unless forceRefresh is
            // set.
            return;
        }
        // No daily challenge if player level is below 1
        else if (PlayerLevel < 1)
        {
            // Below level 1 the history is cleared as well, so the two fixed challenges are served
            // again once the player reaches level 1.
            SingletonBase<PlayerDataManager>.Instance.PlayerData.previousDailyChallenges.Clear();
            SingletonBase<PlayerDataManager>.Instance.PlayerData.dailyChallenge = null;
            return;
        }

        Serializer.DailyChallenge challenge = null;
        // Fixed mission for first run.
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.previousDailyChallenges.Count < 2)
        {
            // With an empty history the player gets entry 2, and with one entry in the history
            // entry 0. Each call appends to previousDailyChallenges, so from the third call on the
            // pick is random.
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.previousDailyChallenges.Count == 0)
                challenge = StaticDataObjects.DailyChallenges[2].instantiatedChallenge();
            else
                challenge = StaticDataObjects.DailyChallenges[0].instantiatedChallenge();
        }
        else
        {
            // Select a new random challenge that has not been completed in the last few days (if possible).
            int counter = 0;
            // A random pick is rerolled while it is not completable, and then while it was
            // completed among the last five challenges. From attempt 100 on, both tests are
            // bypassed, so the loop always ends.
            for (; ; counter++)
            {
                // Picks a template. The chosen one is instantiated below before it is stored.
                challenge = StaticDataObjects.DailyChallenges[Random.Range(0, StaticDataObjects.DailyChallenges.Length - 1)];

                bool completable = false;
                // Owning at least one car listed in ShootingCarIds makes a challenge that needs a
                // shooting car completable.
                if (challenge.shootingCarRequired)
                {
                    foreach(int carId in SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds)
                    {
                        if (StaticDataObjects.ShootingCarIds.Contains(carId))
                        {
                            completable = true;
                            break;
                        }
                    }
                }

                // Reaching completedChallengesRequired also marks the challenge completable,
                // whether or not the shooting-car test passed.
                if (SingletonBase<PlayerDataManager>.Instance.PlayerData.completedDailyChallenges.Count >= challenge.completedChallengesRequired)
                    completable = true;

                if (!completable && counter < 100)
                {
                    continue;
                }

                challenge = challenge.instantiatedChallenge();
                // Compares IdKey against the last five entries of completedDailyChallenges.
                if (!ChallengeCompletedRecently(challenge, 5) || counter >= 100)
                {
                    break;
                }
            }
        }
        // The deadline is midnight at the start of the next day of the server or device date.
        // Example: a challenge set at 15:00 expires at 00:00 the next day.
        challenge.deadline = GetServerOrDeviceTime().Date.AddDays(1);
        SingletonBase<PlayerDataManager>.Instance.PlayerData.previousDailyChallenges.Add(challenge.IdKey());
        SingletonBase<PlayerDataManager>.Instance.PlayerData.dailyChallenge = challenge;
    }

    /// <summary>
    /// Tells wheter or not the same challenge has been completed in the last X days.
    /// Mainly used to prevent two challenges with equal names showing up.
    /// </summary>
    /// <param name="challenge">Challenge to test</param>
    /// <param name="sampleSize">Minimum length of days</param>
    /// <returns>True if challenge completed within X days, else false</returns>
    public bool ChallengeCompletedRecently(Serializer.DailyChallenge challenge, int sampleSize)
    {
        string newChallengeId = challenge.IdKey();

        // Only the last sampleSize entries are checked. Example: with 7 completed and a sampleSize
        // of 5, indexes 2 to 6 are compared, and an empty list returns false.
        for(int i = Mathf.Max(0, SingletonBase<PlayerDataManager>.Instance.PlayerData.completedDailyChallenges.Count - sampleSize); i < SingletonBase<PlayerDataManager>.Instance.PlayerData.completedDailyChallenges.Count; i++)
        {
            string completedChallengeId = SingletonBase<PlayerDataManager>.Instance.PlayerData.completedDailyChallenges[i];

            if (newChallengeId.Equals(completedChallengeId))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the number of completed challenges of the same type.
    /// </summary>
    /// <param name="challengeDescriptionKey">Description key to test</param>
    /// <returns>Amount of challenges with same description type</returns>
    public int ChallengeTypeCompletionCount(string challengeDescriptionKey)
    {
		// A null list counts as zero completions.
		if (SingletonBase<PlayerDataManager>.Instance.PlayerData.completedDailyChallenges == null)
		{
			return 0;
		}
        int counter = 0;

        foreach (var completedChallenge in SingletonBase<PlayerDataManager>.Instance.PlayerData.completedDailyChallenges)
        {
            // The part before the first '%' is the description key. Example: "key%3" yields "key",
            // and an entry with no '%' is compared whole.
            string[] split = completedChallenge.Split('%');
            string currDescKey = split[0];

            if (currDescKey.Equals(challengeDescriptionKey))
            {
                counter++;
            }
        }

        return counter;
    }

    /// <summary>
    /// Returns false until the TimeManager exists, without creating it.
    /// </summary>
    public bool HasInternetConnection()
    {
        if (_timeManager == null)  return false;
        return _timeManager.HasInternetConnectivity();
    }

    public DateTime GetRawServerTime()
    {
        return _timeManager.GetRawServerTime();
    }

    public bool TimeManagerAvailable()
    {
        return !(_timeManager == null);
    }

    /// <summary>
    /// Debug builds always use the device's local clock. Other builds ask the TimeManager, which is
    /// created on demand.
    /// </summary>
    public DateTime GetServerOrDeviceTime()
    {
        if (Debug.isDebugBuild)
            return System.DateTime.Now;
        return TimeManager.GetServerOrDeviceTime();
    }

	/// <summary>
	/// Returns 0 when there is no score table or no entry for the level.
	/// </summary>
	public int GetKothHighScoreForLevel(int levelID)
	{
		if (SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores != null)
		{
			if (SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores.ContainsKey(levelID))
			{
				return SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores[levelID];
			}
			else
				return 0;
		}
		else
			return 0;
	}

	/// <summary>
	/// Overwrites the entry without comparing, so callers decide whether the score is higher.
	/// Nothing is stored or saved when the table is null.
	/// </summary>
	public void SetKothHighScoreForLevel(int levelID, int newHighScore)
	{
		if (SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores != null)
		{
			if (SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores.ContainsKey(levelID))
			{
				SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores[levelID] = newHighScore;
			}
			else
				SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores.Add(levelID, newHighScore);
			SingletonBase<PlayerDataManager>.Instance.SaveGame();
		}
	}

    /// <summary>
    /// Order matters: the item is added to player data first, then the game is optionally saved,
    /// then the item is optionally sent to the Playfab character. After that the level is
    /// recomputed so it counts the new item, and listeners are notified last. An item type other
    /// than Car, Helmet or Level returns before anything changes.
    /// </summary>
    public void AddItemToPlayersCollection(Utils.ItemType itemType, int itemID, bool syncToPlayfab = false, bool saveGame = true, bool notifyPlayerDataChange = true, string source = "", string productId = "")
    {
        string typeName, charId, prefixToRemove;

        switch (itemType)
        {
            case Utils.ItemType.Car:
                SingletonBase<PlayerDataManager>.Instance.AddCarToPlayer(itemID, source, productId);
                typeName = "Cars";
                charId = PlayfabManager.CarCharacterID;
                // The type name, character id and this prefix are passed together to
                // TryGiveItemsToCharacter for the item's store id.
                prefixToRemove = "driveahead.items.cars.";
                break;
            case Utils.ItemType.Helmet:
                SingletonBase<PlayerDataManager>.Instance.AddHelmetToPlayer(itemID, source, productId);
                typeName = "Helmets";
                charId = PlayfabManager.HelmetCharacterID;
                prefixToRemove = "driveahead.items.helmets.";
                break;
            case Utils.ItemType.Level:
                SingletonBase<PlayerDataManager>.Instance.AddArenaToPlayer(itemID, source, productId);
                typeName = "Levels";
                charId = PlayfabManager.LevelCharacterID;
                prefixToRemove = "driveahead.items.levels.";
                break;
            default:
                return;
        }

        if (saveGame)
            SingletonBase<PlayerDataManager>.Instance.SaveGame();

        if (syncToPlayfab)
        {
            // Playfab receives a one-element array holding only this item.
            int[] itemIds = { itemID };
            PlayfabManager.TryGiveItemsToCharacter(typeName, charId, itemIds, prefixToRemove);
        }

        RefreshPlayerLevel();

        if (notifyPlayerDataChange)
        {
            NotifyPlayerDataChange();
        }
    }

    public Serializer.SaleIAP GetSaleIapObject()
    {
        return SingletonBase<PlayerDataManager>.Instance.PlayerData.saleIAP;
    }

    /// <summary>
    /// Returns 2 when helmet id 999 is owned and 1 otherwise. GiveRewards applies it to coin
    /// rewards only.
    /// </summary>
    public int GetRewardMultiplier()
    {
        int multiplier = 1;
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(999))
            multiplier *= 2;
        return multiplier;
    }

    /// <summary>
    /// Converts serialized mission rewards to Reward objects type by type and passes them to the
    /// other overload. A type without a case here keeps Reward's default type.
    /// </summary>
    public void GiveRewards(Serializer.Mission.Reward[] rewards, bool giveCoins, string descriptionKey = "")
    {
        Reward[] newRewards = new Reward[rewards.Length];

        for(int i = 0; i < rewards.Length; i++)
        {
            Reward newReward = new Reward();
            newReward.value = rewards[i].value;
            switch (rewards[i].type)
            {
                case Serializer.Mission.RewardType.Coins:
                    newReward.type = Utils.RewardType.Coins;
                    break;
                case Serializer.Mission.RewardType.Car:
                    newReward.type = Utils.RewardType.Car;
                    break;
                case Serializer.Mission.RewardType.Level:
                    newReward.type = Utils.RewardType.Level;
                    break;
                case Serializer.Mission.RewardType.Helmet:
                    newReward.type = Utils.RewardType.Helmet;
                    break;
                case Serializer.Mission.RewardType.Keys:
                    newReward.type = Utils.RewardType.Keys;
                    break;
                case Serializer.Mission.RewardType.BossAchievement:
                    newReward.type = Utils.RewardType.BossAchievement;
                    break;
                case Serializer.Mission.RewardType.CoinsWithAdReward:
                    newReward.type = Utils.RewardType.CoinsWithAdReward;
                    break;
                case Serializer.Mission.RewardType.CoinsByRarity:
                    newReward.type = Utils.RewardType.CoinsByRarity;
                    break;
            }
            newRewards[i] = newReward;
        }

        GiveRewards(newRewards, giveCoins, descriptionKey);
    }

    /// <summary>
    /// Coins are paid only when giveCoins is true and are multiplied by GetRewardMultiplier. Keys
    /// are always paid. Items already owned are skipped, and new ones are granted through
    /// AddItemToPlayersCollection with a queued popup. Boss rewards complete the achievement. Other
    /// types, such as CoinsWithAdReward and CoinsByRarity, match no branch here.
    /// </summary>
    public void GiveRewards(Reward[] rewards, bool giveCoins, string descriptionKey = "")
    {
        foreach (Reward reward in rewards)
        {
            if (reward.type == Utils.RewardType.Coins && giveCoins)
            {
                SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(reward.value * GetRewardMultiplier(), Utils.CoinSinkOrSource.MissionReward);
            }
			else if (reward.type == Utils.RewardType.Keys)
			{
				SingletonBase<PlayerDataManager>.Instance.PlayerData.AddKeys(reward.value, "MissionReward");
			}
            else if (reward.type == Utils.RewardType.Car)
            {
                if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(reward.value))
                {
                    AddItemToPlayersCollection(Utils.ItemType.Car, reward.value, true, true, true, "MissionReward");
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.pendingAchievementPopups.Add(new StaticDataObjects.AchievementItem(Utils.ItemType.Car, reward.value, descriptionKey));
                }
            }
            else if (reward.type == Utils.RewardType.Level)
            {
                if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(reward.value))
                {
                    AddItemToPlayersCollection(Utils.ItemType.Level, reward.value, true, true, true, "MissionReward");
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.pendingAchievementPopups.Add(new StaticDataObjects.AchievementItem(Utils.ItemType.Level, reward.value, descriptionKey));
                }
            }
            else if (reward.type == Utils.RewardType.Helmet)
            {
                if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(reward.value))
                {
                    AddItemToPlayersCollection(Utils.ItemType.Helmet, reward.value, true, true, true, "MissionReward");
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.pendingAchievementPopups.Add(new StaticDataObjects.AchievementItem(Utils.ItemType.Helmet, reward.value, descriptionKey));
                }
            }
            else if (reward.type == Utils.RewardType.BossAchievement)
            {
                this.AchievementManager.CompleteAchievementType(AchievementManager.AchievementType.DefeatBoss, reward.value);
            }
        }
    }

	/// <summary>
	/// Tracks the streak only until the popup has been shown. The popup is flagged after at least
	/// 20 one-player scored games and three wins in a row.
	/// </summary>
	public void HandleRateUsPopupWinstreak(bool matchWon)
	{
		if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.rateUsPopupShown) {
			winStreak = matchWon ? winStreak + 1 : 0;
			if (SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.GamesPlayed1PScore >= 20 && winStreak >= 3)
				showRateUsPopup = true;
		}
	}

    /// <summary>
    /// Collects the ids of all content of the given type that unlocks through the given method,
    /// whether owned or not. An item type without a case returns an empty set.
    /// </summary>
    public HashSet<int> GetAllUnlockableItems(Utils.ItemType itemType, Utils.UnlockedBy unlockedBy)
    {
        HashSet<int> result = new HashSet<int>();

        switch (itemType)
        {
            case Utils.ItemType.Car:
                CarContentInfoScriptable[] cars = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfos(new Utils.UnlockedBy[] { unlockedBy });
                for (int i = 0; i < cars.Length; i++)
                {
                    result.Add(cars[i].ID);
                }
                break;
            case Utils.ItemType.Helmet:
                HelmetContentInfoScriptable[] helmets = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfos(new Utils.UnlockedBy[] { unlockedBy });
                for (int i = 0; i < helmets.Length; i++)
                {
                    result.Add(helmets[i].ID);
                }
                break;
            case Utils.ItemType.Level:
                ArenaContentInfoScriptable[] levels = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfos(new Utils.UnlockedBy[] { unlockedBy });
                for (int i = 0; i < levels.Length; i++)
                {
                    result.Add(levels[i].ID);
                }
                break;
            default:
                break;
        }

        return result;
    }

    /// <summary>
    /// Gives the unlockable ids the player already owns. Example: unlockable {1, 2, 3} with owned
    /// {2, 5} gives {2}.
    /// </summary>
    public HashSet<int> GetUnlockedItems(Utils.ItemType itemType, Utils.UnlockedBy unlockedBy)
    {
        HashSet<int> result = GetAllUnlockableItems(itemType, unlockedBy);
        switch (itemType)
        {
            case Utils.ItemType.Car:
                result.IntersectWith(SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds);
                break;
            case Utils.ItemType.Helmet:
                result.IntersectWith(SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds);
                break;
            case Utils.ItemType.Level:
                result.IntersectWith(SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds);
                break;
            default:
                break;
        }

        return result;
    }

    /// <summary>
    /// Gives the unlockable ids the player does not own. Example: unlockable {1, 2, 3} with owned
    /// {2, 5} gives {1, 3}.
    /// </summary>
    public HashSet<int> GetLockedItems(Utils.ItemType itemType, Utils.UnlockedBy unlockedBy)
    {
        HashSet<int> result = new HashSet<int>();

        switch (itemType)
        {
            case Utils.ItemType.Car:
                CarContentInfoScriptable[] cars = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfos(new Utils.UnlockedBy[] { unlockedBy } );
                for(int i = 0; i < cars.Length; i++)
                {
                    // Null entries are skipped for cars only.
                    if (cars[i] != null)
                        result.Add(cars[i].ID);
                }
                result.ExceptWith(SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds);
                return result;
            case Utils.ItemType.Level:
                ArenaContentInfoScriptable[] levels = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfos(new Utils.UnlockedBy[] { unlockedBy } );
                for (int i = 0; i < levels.Length; i++)
                {
                    result.Add(levels[i].ID);
                }
                result.ExceptWith(SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds);
                return result;
            case Utils.ItemType.Helmet:
                HelmetContentInfoScriptable[] helmets = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfos(new Utils.UnlockedBy[] { unlockedBy } );
                for(int i = 0; i < helmets.Length; i++)
                {
                    result.Add(helmets[i].ID);
                }
                result.ExceptWith(SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds);
                return result;
            default:
                return result;
        }
    }

	/// <summary>
	/// Grants every locked achievement item whose condition is met now and returns the matching
	/// conditions so the caller can show them.
	/// </summary>
	public List<StaticDataObjects.AchievementCondition> UnlockItems(Utils.ItemType itemType)
    {
		HashSet<int> toBeUnlocked = GetLockedItems(itemType, Utils.UnlockedBy.Achievement);
		int[] toBeUnlockedArray = new int[toBeUnlocked.Count];
		toBeUnlocked.CopyTo(toBeUnlockedArray);
        StaticDataObjects.AchievementCondition[] conditions = StaticDataObjects.achievementConditions;

		List<StaticDataObjects.AchievementCondition> instantUnlocks = new List<StaticDataObjects.AchievementCondition>();

		for (int i = 0; i < toBeUnlockedArray.Length; i++)
        {
            for (int j = 0; j < conditions.Length; j++)
            {
				// An item can appear in several conditions. Each condition that matches and is met
				// adds the item and is returned.
				if (toBeUnlockedArray[i] == conditions[j].itemToBeUnlockedID && CheckAchievementCondition(conditions[j].achievementConditionType, conditions[j].itemIDForCondition, conditions[j].valueToAchieve))
				{
					AddItemToPlayersCollection(itemType, toBeUnlockedArray[i], true, true, true, "Achievement");
					instantUnlocks.Add(conditions[j]);
				}
			}
        }
        return instantUnlocks;
    }

	/// <summary>
	/// Returns null for an unknown id or content without a Prefab. Otherwise it returns the
	/// CarBehavior on the Prefab, not on a spawned instance.
	/// </summary>
	public CarBehavior GetCar(int carId)
	{
		// A missing car id returns null.
		var carInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carId);
		if (carInfo == null || carInfo.Prefab == null)
			return null;
		return carInfo.Prefab.GetComponent<CarBehavior>();
	}

	public ArenaContentInfoScriptable GetLevel(int levelId)
	{
	    return SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(levelId);
	}

	public ContentInfoScriptable GetHelmet(int helmetId)
	{
	    return SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetId);
	}

	/// <summary>
	/// Each condition is met when the statistic is at least valueToAchieve. itemToTestAgainst is
	/// not read, and any unlisted condition type returns false.
	/// </summary>
	public bool CheckAchievementCondition(Utils.AchievementConditionType achievementConditionType, int itemToTestAgainst, int valueToAchieve)
    {
        switch(achievementConditionType)
        {
            case Utils.AchievementConditionType.FlawlessVictories:
                return SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.FlawlessVictories >= valueToAchieve;
            case Utils.AchievementConditionType.GamesPlayed1PScore:
                return SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.GamesPlayed1PScore >= valueToAchieve;
            case Utils.AchievementConditionType.GamesPlayed2PScore:
                return SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.GamesPlayed2PScore >= valueToAchieve;
            case Utils.AchievementConditionType.MissionsCompleted:
                return SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.MissionCompleted >= valueToAchieve;
            case Utils.AchievementConditionType.SuperStarMissionsCompleted:
                return SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.superstarMissionCompleted >= valueToAchieve;
            default:
                return false;
        }
    }

    /// <summary>
    /// A mission counts as locked when it cannot be found, when its pool is missing, or when its
    /// position in the pool is at or beyond the unlocked count. Hardcore versions use
    /// hardcoreMissionsUnlocked instead. Example: with missionsUnlocked at 3, the mission at index
    /// 2 is open and the one at index 3 is locked.
    /// </summary>
    public bool IsMissionLocked(int MissionID)
    {
        RuntimeMission mission = SingletonBase<MissionManager>.Instance.GetMission(MissionID);
        if (mission == null)
            return true;

        Serializer.MissionPool missionPool = null;
        foreach (Serializer.MissionPool serializableMissionPool in SingletonBase<PlayerDataManager>.Instance.PlayerData.missionPools)
        {
            if (serializableMissionPool.id == mission.MissionPoolType)
            {
                missionPool = serializableMissionPool;
                break;
            }
        }

        if (missionPool == null)
        {
            Debug.LogError("Mission pool not found for mission " + mission.MissionName);
            return true;
        }

        int levelCounter = 0;
        // levelCounter is the zero-based position of the pool entry, and a normal mission and its
        // hardcore version share that position.
        foreach (var lvl in missionPool.missions)
        {
            if (lvl.MissionID == mission.MissionID)
            {
                if (levelCounter >= missionPool.missionsUnlocked)
                    return true;
                else
                    return false;
            }
            else if (lvl.HardcoreVersion != null && lvl.HardcoreVersion.MissionID == mission.MissionID)
            {
                if (levelCounter >= missionPool.hardcoreMissionsUnlocked)
                    return true;
                else
                    return false;
            }
            levelCounter++;
        }
        Debug.LogError("Mission " + mission.MissionName + " not found in pool " + missionPool.nameKey);
        return true;
    }

	/// <summary>
	/// Resets the region and then takes it from the saved country code. When no code is saved, it
	/// uses the PlayerPrefs "countryCode" string, copies it into player data and saves the game. If
	/// that string is empty as well, the region stays None.
	/// </summary>
	private void CheckGeoLocation()
	{
		PlayerRegion = CountryCodes.None;
		if (SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode == null)
		{
			string possibleCode = PlayerPrefs.GetString("countryCode");
			if (possibleCode != null && !possibleCode.Equals(string.Empty))
			{
				SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode = possibleCode;
				PlayerRegion = HelperMethods.StringToCountryCode(possibleCode);
				SingletonBase<PlayerDataManager>.Instance.SaveGame();
			}
		}
		else
		{
			PlayerRegion = HelperMethods.StringToCountryCode(SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode);
		}
	}

    public Dictionary<string, string> GetYoutubeContent()
    {
        return _playfabManager.youtubeContent;
    }

    /// <summary>
    /// Unknown campaigns are hidden and "ALL" shows the campaign to everyone. Otherwise the
    /// player's saved country code must be in the set, and a missing code hides the campaign.
    /// </summary>
    public bool ShouldShowCampaign (string campaignName)
    {
        if (!activeCampaigns.ContainsKey(campaignName))
        {
            return false;
        }

        HashSet<string> countryCodes = activeCampaigns[campaignName];

        if (countryCodes.Contains("ALL"))
        {
            return true;
        }
        
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode == null)
        {
            return false;
        }

        if (countryCodes.Contains(SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks fixed id lists for cars and levels. Helmets and other types never match.
    /// </summary>
    public bool IsHotWheelsContent(int id, Utils.ItemType itemType)
    {
        switch (itemType)
        {
            case Utils.ItemType.Car:
                if (id == 163 ||
                    id == 165 ||
                    id == 164 ||
                    id == 166 ||
                    id == 162 ||
                    id == 173 ||
                    id == 174 ||
                    id == 176 ||
                    id == 175)
                    return true;
                else
                    return false;
            case Utils.ItemType.Helmet:
                return false;
            case Utils.ItemType.Level:
                if (id == 145 ||
                    id == 142 ||
                    id == 143 ||
                    id == 141 ||
                    id == 144)
                    return true;
                else
                    return false;
            default:
                return false;
        }
    }

	/// <summary>
	/// Runs for the rest of the app's life, writing the real time since startup every five seconds.
	/// The last value written before exit is what the next launch reports.
	/// </summary>
	private IEnumerator SaveSessionData()
	{
		while(true)
		{
            PlayerPrefs.SetFloat("SessionLength", Time.realtimeSinceStartup);
            PlayerPrefs.Save();
            yield return new WaitForSecondsRealtime(5f);
		}
	}

	/// <summary>
	/// On entering the "Game" scene, it records the match type in lastGameMode, increments that
	/// type's PlayerPrefs counter for next launch's analytics, and may show the sponsor popup
	/// followed by an interstitial ad.
	/// </summary>
	private void OnActiveSceneChanged(Scene from, Scene to)
	{
		Debug.Log ("Active scene changed from " + from.name + " to " + to.name);

        // Store session analytics data
        if (to.name.Equals("Game"))
        {
            RuntimeMission mission = SingletonBase<MissionManager>.Instance.Mission;
            if (mission != null)
            {
                // The mission type decides the match type, and a RaidBoss mission overrides it.
                // Without a mission the selected game mode decides, and a mode not listed keeps
                // the previous lastGameMode.
                if (currentMissionType == Utils.MissionType.Calendar)
                    lastGameMode = Utils.MatchType.CalendarMission;
                else if (currentMissionType == Utils.MissionType.Campaign)
                    lastGameMode = Utils.MatchType.CampaignMission;
                else if (currentMissionType == Utils.MissionType.Tutorial)
                    lastGameMode = Utils.MatchType.Classic;

                if (mission.GameMode == Utils.GameMode.RaidBoss)
                    lastGameMode = Utils.MatchType.RaidBoss;
            }
            else if (selectedGameMode == Utils.GameMode.Classic)
                lastGameMode = Utils.MatchType.Classic;
            else if (selectedGameMode == Utils.GameMode.Koth)
                lastGameMode = Utils.MatchType.Koth;
            else if (selectedGameMode == Utils.GameMode.Multiplayer)
                lastGameMode = Utils.MatchType.Wifi;

            // The key is the MatchType name, which HandleSessionDataAnalytics reads back as a
            // counter.
            var matchesCount = PlayerPrefs.GetInt(lastGameMode.ToString(), 0);
            PlayerPrefs.SetInt(lastGameMode.ToString(), matchesCount + 1);
            Debug.Log("Updated session analytics. " + lastGameMode.ToString() + " - " + (matchesCount+1));

            // Lets a closed interstitial remove the sponsor popup before the four-second timer
            // does.
            AdsHelper.InterstitialClosed += CloseSponsorPopup;

            if (SingletonBase<AdsHelper>.Instance.IsTimeToShowInterstitial())
            {
                ShowSponsorPopup();
                StartCoroutine(ShowInterstitial());
            }
        }
	}

    /// <summary>
    /// Waits 3.5 seconds of real time, so the sponsor popup is visible first. The popup closes on
    /// its own at four seconds.
    /// </summary>
    private IEnumerator ShowInterstitial()
    {
        yield return new WaitForSecondsRealtime(3.5f);
        SingletonBase<AdsHelper>.Instance.ShowInterstitial(Utils.AdRewardType.Coins,
            "SceneChange",
            Utils.GlobalConstants.INTERSTITIAL_COIN_REWARD);
    }

    private GameObject _sponsorPopup;
    /// <summary>
    /// Needs an active object named "Canvas" in the scene. The prefab is loaded from Resources and
    /// parented under it.
    /// </summary>
    private void ShowSponsorPopup()
    {
        var canvasTransform = GameObject.Find("Canvas").transform;
        _sponsorPopup = (GameObject)Instantiate(Resources.Load("Menus/InterstitialPopup"), Vector3.zero, Quaternion.identity, canvasTransform);

        StartCoroutine(CloseSponsorPopupWithDelay());
    }

    /// <summary>
    /// Removes the popup after four seconds unless InterstitialClosed has already removed it.
    /// </summary>
    private IEnumerator CloseSponsorPopupWithDelay()
    {
        yield return new WaitForSecondsRealtime(4f);
        if(_sponsorPopup != null)
            CloseSponsorPopup();
    }

    private void CloseSponsorPopup()
    {
        Destroy(_sponsorPopup);
    }

    /// <summary>
    /// When the login flag is missing or 0 and the user is not authenticated, it stores 1 before
    /// quitting. It then shuts down the TimeManager.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (!PlayerPrefs.HasKey("LogInEnabled") || PlayerPrefs.GetInt("LogInEnabled") == 0)
        {
            if (!Social.localUser.authenticated)
            {
                PlayerPrefs.SetInt("LogInEnabled", 1);
                Debug.Log("Do not ask for log in again");
            }
        }
        float sessionTime = Time.realtimeSinceStartup;
        Debug.Log("Application quitting");
        Debug.Log("session time: " + sessionTime + " seconds");
        _timeManager.Destroy();
        SendPlayerStateAnalytics();
    }

    /// <summary>
    /// Only the moment of pausing sends analytics; resuming does nothing.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SendPlayerStateAnalytics();
        }
    }

    private void SendPlayerStateAnalytics()
    {
    }

    /// <summary>
    /// Shows coins awarded from a mission once the next scene loads, then clears the pending amount
    /// so they are not shown again.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if(SingletonBase<PlayerDataManager>.Instance.coinsAwardedFromMission != 0)
        {
            PlayFlyingCoins(SingletonBase<PlayerDataManager>.Instance.coinsAwardedFromMission, true);
            SingletonBase<PlayerDataManager>.Instance.coinsAwardedFromMission = 0;
        }
    }

	/// <summary>
	/// Forwards the animation to a MenuHandler and/or GameUI on the "Canvas" object and clears the
	/// pending mission coins after each forward. Nothing happens if no Canvas is found.
	/// </summary>
	public void PlayFlyingCoins(int amount = 0, bool playCoins = true)
	{
		if (GameObject.Find ("Canvas") != null)
		{
			GameObject canvas = GameObject.Find("Canvas");
			if (canvas.GetComponent<MenuHandler>() != null)
			{
				canvas.GetComponent<MenuHandler>().PlayFlyingCoins(amount, playCoins);
                SingletonBase<PlayerDataManager>.Instance.coinsAwardedFromMission = 0;
			}

			if (canvas.GetComponent<GameUI>() != null)
			{
				canvas.GetComponent<GameUI>().PlayFlyingCoins(amount, playCoins);
                SingletonBase<PlayerDataManager>.Instance.coinsAwardedFromMission = 0;
			}
		}
	}

	/// <summary>
	/// Finds the shop through the Canvas's MenuHandler on the first successful lookup and caches
	/// it. It returns null while no MenuHandler is found.
	/// </summary>
	public IAPShopMenu GetIapShopMenu()
	{
		if (_iapShopMenu == null)
		{
			GameObject canvas = GameObject.Find ("Canvas");
			if (canvas.GetComponent<MenuHandler> () != null) {
				MenuHandler menuHandler = canvas.GetComponent<MenuHandler> ();
				_iapShopMenu = menuHandler.iapShopMenuObj.GetComponent<IAPShopMenu> ();
			}
		}
		return _iapShopMenu;
	}

	/// <summary>
	/// Copying a Stack reverses its order, so popping the copy yields the original's bottom first.
	/// Example: Main pushed and then Shop is stored as [Main, Shop]. An empty stack stores [Main].
	/// </summary>
	public void StoreMenuStack(Stack<Utils.Menus> oldStack)
	{
		initialMenuOrder.Clear ();

		if (oldStack.Count < 1) {
			initialMenuOrder.Add (Utils.Menus.Main);
		} else {
			Stack<Utils.Menus> tempStack = new Stack<Utils.Menus>(oldStack);
			int oldStackCount = oldStack.Count;
			for (int i = 0; i < oldStackCount; i++) {
				initialMenuOrder.Add (tempStack.Pop ());
			}
		}
	}

	/// <summary>
	/// Clears, registers and schedules notifications, one frame apart.
	/// </summary>
	private IEnumerator HandleLocalNotifications()
	{
		// Clear all delayed local notifications
		NotificationHandler.ClearNotifications ();
		yield return null;

		NotificationHandler.RegisterForNotifications ();
		yield return null;

		// Schedule delayed local notifications
		NotificationHandler.SetNotifications ();
	}

	/// <summary>
	/// Writes each default only when its key is absent, so choices the player has made survive
	/// later launches.
	/// </summary>
	private void InitSettings()
	{
		if (!PlayerPrefs.HasKey ("MusicEnabled")) {
			PlayerPrefs.SetInt ("MusicEnabled", 1);
		}
		if (!PlayerPrefs.HasKey ("SoundFXEnabled")) {
			PlayerPrefs.SetInt ("SoundFXEnabled", 1);
		}
		if (!PlayerPrefs.HasKey ("RandomObjectsEnabled")) {
			PlayerPrefs.SetInt ("RandomObjectsEnabled", 1);
		}
		if (!PlayerPrefs.HasKey ("EveryplayEnabled")) {
			// Year classes below 2013 store -1 for Everyplay, and all other devices store 1.
			int everyplayCompatibilityLevel =  AndroidYearClass.GetAndroidYearClass();
			if(everyplayCompatibilityLevel < 2013)
			{
				//Disable Everyplay for all those under a certain compatibility level
				PlayerPrefs.SetInt("EveryplayEnabled", -1);
			} else {
				PlayerPrefs.SetInt("EveryplayEnabled", 1);
			}
		}
	}

	/// <summary>
	/// Starts the background job and waits for it to finish. The results are applied in OnFinished.
	/// </summary>
	private IEnumerator CheckStoreForUpdates()
	{
		GetStoreVersion getStoreVersionJob = new GetStoreVersion ();
		getStoreVersionJob.Start ();
		yield return StartCoroutine (getStoreVersionJob.WaitFor ());
	}

	/// <summary>
	/// Returns false on every device; no device check is made.
	/// </summary>
	public bool DeviceCanHandleFullScreenBlur()
	{
		return false;
	}

	/// <summary>
	/// Returns false on every device; no device check is made.
	/// </summary>
	public bool DeviceCanHandleNormalMaps()
	{
		return false;
	}

	/// <summary>
	/// Invoke finds the method by its name string, so renaming StopEveryplayRecording breaks this
	/// call silently.
	/// </summary>
	public void StopEveryplayRecordingAfterDelay(float delay)
	{
		Invoke ("StopEveryplayRecording", delay);
	}

	private void StopEveryplayRecording()
	{
		if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled ()) {
			_everyplayManager.StopRecording ();
		}
	}

    private void OnDestroy()
    {
        Debug.LogWarning("Game manager is destroyed!");
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    }

    /// <summary>
    /// Cuts the version before the character that precedes 'b'. Example: "2.1.0-b12" has 'b' at
    /// index 6, so the result is "2.1.0". Without a 'b' the whole string is returned.
    /// </summary>
    public static string CurrentBundleVersionWithoutBuildNumber()
    {
        string[] parts = CurrentBundleVersion.version.Split('.');
        int bPosition = CurrentBundleVersion.version.IndexOf('b');
        string versionNumber = string.Empty;
        if (bPosition > -1)
        {
            versionNumber = CurrentBundleVersion.version.Substring(0, bPosition - 1);
        }
        else
        {
            versionNumber = CurrentBundleVersion.version;
        }

        return versionNumber;
    }

    /// <summary>
    /// Fetches the store listing on a worker job and reads the listed version from it. OnFinished
    /// then records the version and whether an update is available.
    /// </summary>
    public class GetStoreVersion : ThreadedJob {

		/// <summary>
		/// Starts as the running version, so a page with no version match yields no update.
		/// </summary>
		private string _storeVersion = GameManager.CurrentBundleVersionWithoutBuildNumber();
		private string _error = string.Empty;

		/// <summary>
		/// Downloads the page. A WebException or NotSupportedException stores a message and returns
		/// early, and OnFinished logs that message instead of recording a version.
		/// </summary>
		protected override void ThreadFunction() {
			WebClient client = new WebClient();
			string html = string.Empty;
			string url = "https://play.google.com/store/apps/details?id=com.pribevik.driveahead&hl=en";
			try
			{
				html = client.DownloadString(url);
			}
			catch (WebException)
			{
				_error = "Error downloading the resource: " + url;
				return;
			}
			catch (NotSupportedException)
			{
				_error = "WebClient.DownloadString doesn't support calling simultaneously from multiple threads";
				return;
			}

			// Takes the shortest text between "softwareVersion"> and the next '<', trimmed.
			Regex regexVersion = new Regex("\"softwareVersion\">(.*?)<");
			Match matchVersion = regexVersion.Match(html);
			if (matchVersion.Success) {
				_storeVersion = matchVersion.Groups[1].ToString();
				_storeVersion = _storeVersion.Trim ();
			}
		}

		/// <summary>
		/// Writes the version even when it is not a valid version string. updateAvailable is only
		/// set when the store version is valid and newer than the running one, and it is never
		/// cleared here.
		/// </summary>
		protected override void OnFinished() {
			if (!_error.Equals (string.Empty)) {
				Debug.LogError (_error);
				return;
			}

			SingletonBase<GameManager>.Instance.daStoreInfo.currentStoreVersion = _storeVersion;
			if (PlayerDataManager.IsVersionStringValid (_storeVersion)) {
				if (PlayerDataManager.VersionIsOlderThan (GameManager.CurrentBundleVersionWithoutBuildNumber (), _storeVersion)) {
					SingletonBase<GameManager>.Instance.daStoreInfo.updateAvailable = true;
				}
			}
			Debug.Log ("Store version: " + _storeVersion);
		}

	}

    /// <summary>
    /// Checks once per frame until network time has been acquired and Playfab login has succeeded.
    /// It then refreshes today, starts the theme query a single time and ends.
    /// </summary>
    private IEnumerator PollNetworkTimeRoutine()
    {
        bool poll = true;
        while (poll)
        {
            if(SingletonBase<GameManager>.Instance.TimeManager.NetworkTimeAquired && this.PlayfabManager.LoginSuccesful)
            {
                today = GetServerOrDeviceTime();
                this.PlayfabManager.StartGameThemeQuery();
                poll = false;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// True when width divided by height is above 2. Example: 2340 × 1080 gives 2.17 and is true,
    /// while 1920 × 1080 gives 1.78 and is false.
    /// </summary>
    public bool IsExtraWideScreen()
    {
        float r = (float)Screen.width / (float)Screen.height;
        if (r > 2f)
            return true;
        else
            return false;
    }
}
