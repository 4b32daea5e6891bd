/*
 * Tracks the mission being played, its end-condition counters and a countdown event timer, and
 * records completions in the player's saved data. SetUp makes a RuntimeMission current;
 * IncreaseConditionTypeBy and SetConditionTypeUpTo then move its EndCondition counters, and
 * reaching a threshold leads to CompleteMission or Reset. CompleteMission writes a
 * MissionDataObject save, updates statistics, unlocks the next slot of the mission's pool through
 * UnlockNextStadiumMission and then clears the current mission. Missions are found by ID in a
 * dictionary built on first use from stadium, calendar, boss and tutorial layouts, and calendar
 * missions get IDs derived from their date. Coin reward totals depend on whether a save for the
 * mission already exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CalbeDex;

/// <summary>
/// Singleton holding the single current mission; most public methods read _currentMission directly
/// and expect SetUp to have been called first.
/// </summary>
public class MissionManager : SingletonBase<MissionManager>
{
    /// <summary>
    /// Null means no mission is in progress; Reset, the condition methods, the reward methods and
    /// HasFailed all dereference it without a null check.
    /// </summary>
    RuntimeMission _currentMission;

    /// <summary>
    /// The manager fields below start null and are created on first access through their
    /// properties, so code inside this class goes through the properties rather than the fields.
    /// </summary>
    StadiumManager _stadiumManager;
    CalendarManager _calendarManager;
    CalendarManager _eventCalendarManager;
    MissionGenerator _missionGenerator;

    public StadiumManager StadiumManager
    {
        get
        {
            if (_stadiumManager == null)
            {
                _stadiumManager = new StadiumManager();
            }
            return _stadiumManager;
        }
    }

    public CalendarManager CalendarManager
    {
        get
        {
            if (_calendarManager == null)
            {
                // The main calendar uses the SuperStar type, which matches the 10000-based IDs
                // produced by GetMissionIDFromDate.
                _calendarManager = new CalendarManager(Utils.CalendarType.SuperStar);
            }
            return _calendarManager;
        }
    }

    public CalendarManager EventCalendarManager
    {
        get
        {
            if (_eventCalendarManager == null)
            {
                _eventCalendarManager = new CalendarManager(Utils.CalendarType.Event);
            }
            return _eventCalendarManager;
        }
    }

    public MissionGenerator MissionGenerator
    {
        get
        {
            if (_missionGenerator == null)
            {
                // Loaded from Resources and initialized once on first access; later reads return
                // the same instance without calling Initialize again.
                _missionGenerator = Resources.Load<MissionGenerator>("Random Generator/Generator");
                _missionGenerator.Initialize();
            }
            return _missionGenerator;
        }
    }

    /// <summary>
    /// Maps mission ID to RuntimeMission; left null until GetMission first needs it, then filled by
    /// CreateMissionDictionary.
    /// </summary>
    public Dictionary<int, RuntimeMission> missionIdDictionary = null;

    public RuntimeMission Mission
    {
        // Reading the mission also copies its name into CurrentMissionName, so the inspector field
        // follows the current mission without a separate update call.
        get {
            if (_currentMission != null)
            {
                CurrentMissionName = _currentMission.MissionName;
            }
            return _currentMission;
        }
    }

    public bool FirstCompletion { get { return _firstCompletion; } }
    /// <summary>
    /// Set only when a completion creates a new save, cleared by SetUp; it survives the
    /// SetNoMission call at the end of CompleteMission so result screens can still read it.
    /// </summary>
    bool _firstCompletion = false;

    /// <summary>
    /// Shown in the Unity inspector for inspection; it is refreshed by SetUp and by the Mission
    /// getter.
    /// </summary>
    [ReadOnlyInInspector]
    public string CurrentMissionName;

    /// <summary>
    /// The default DateTime value means no date; any other date turns the mission into a SuperStar
    /// mission. The passed object becomes the current mission itself, so later counter changes and
    /// SetToSuperStar act on that instance, including one returned by GetMission.
    /// </summary>
    public void SetUp(RuntimeMission template, DateTime SuperstarDate = new DateTime())
    {
        // Clearing first resets the previous mission's counters and timer before the new template
        // takes over. A first completion is remembered until the next mission is set up.
        SetNoMission();
        _firstCompletion = false;

        if (template == null)
        {
            Debug.LogError("Tried to start a mission with null runtime mission!");
        }

        _currentMission = template;
        CurrentMissionName = _currentMission.MissionName;

        // Example: a date five days after the base date gives offset 5, so the mission's ID
        // becomes 10005 and its Date is set to that date.
        if (SuperstarDate != new DateTime())
        {
            _currentMission.SetToSuperStar(GetMissionIDFromDate(SuperstarDate, Utils.CalendarType.SuperStar));
            _currentMission.Date = SuperstarDate;
        }
    }

    /// <summary>
    /// Reset runs only when a mission exists, because it reads the mission's conditions and flags.
    /// </summary>
    public void SetNoMission()
    {
        if (_currentMission != null)
        {
            Reset();
        }
        _currentMission = null;
    }

    /// <summary>
    /// Builds the lookup on demand. An empty dictionary counts as unbuilt, so it is rebuilt on each
    /// call until it holds entries; an unknown ID logs a warning and returns null.
    /// </summary>
    public RuntimeMission GetMission(int id)
    {
        if (missionIdDictionary == null || missionIdDictionary.Count < 1)
        {
            Debug.Log("MissionIdDictionary not initialized. Initializing...");
            missionIdDictionary = CreateMissionDictionary();
        }
        if (missionIdDictionary.ContainsKey(id))
        {
            return missionIdDictionary[id];
        }
        else
        {
            Debug.LogWarning("ERROR! Mission not found for id: " + id);
            return null;
        }
    }

    /// <summary>
    /// The SuperStar type reads the main calendar; every other calendar type falls through to the
    /// event calendar.
    /// </summary>
    public RuntimeMission GetDailyMission(DateTime date, Utils.CalendarType type = Utils.CalendarType.SuperStar)
    {
        switch (type)
        {
            case Utils.CalendarType.SuperStar:
                return CalendarManager.GetCalendarMissionByDate(date);
            default:
                return EventCalendarManager.GetCalendarMissionByDate(date);
        }
    }

    /// <summary>
    /// Fills the lookup in a fixed order: stadium layouts, then main-calendar missions, then boss
    /// layouts, then tutorial layouts. In the layout loops the first mission with a given ID wins
    /// and later ones are skipped with a warning.
    /// </summary>
    Dictionary<int, RuntimeMission> CreateMissionDictionary()
    {

        Dictionary<int, RuntimeMission> dictionary = new Dictionary<int, RuntimeMission>();

        foreach (MissionLayout layout in StadiumManager.Layouts)
        {
            foreach (MissionTemplate mission in layout.Missions)
            {
                if (mission != null)
                {
                    if (dictionary.ContainsKey(mission.MissionID))
                    {
                        Debug.LogWarning("Two missions with the same id: " + mission.MissionName + " and " + dictionary[mission.MissionID].MissionName);
                    }
                    else
                    {
                        RuntimeMission runtimeMission = new RuntimeMission(mission);
                        // A normal mission's hardcore variant is registered under its own ID
                        // alongside it, so GetMission can return either version.
                        if (!runtimeMission.IsHardCoreVersion && runtimeMission.HardcoreVersion != null)
                        {
                            dictionary.Add(runtimeMission.HardcoreVersion.MissionID, runtimeMission.HardcoreVersion);

                        }
                        dictionary.Add(runtimeMission.MissionID, runtimeMission);
                    }
                }
            }
        }

        // Calendar missions are keyed by the SuperStar ID of their date, e.g. a date three days
        // after the base date is stored under 10003.
        Dictionary<DateTime, RuntimeMission> calDic = SingletonBase<MissionManager>.Instance.CalendarManager.GetCalendarDictionary();
        foreach (DateTime key in calDic.Keys)
        {
            int id = SingletonBase<MissionManager>.Instance.GetMissionIDFromDate(key);
            dictionary.Add(id, calDic[key]);
        }

        foreach (MissionLayout layout in SingletonBase<ResourceManagerMono>.Instance.BossLayout)
        {
            foreach (MissionTemplate mission in layout.Missions)
            {
                if (mission != null)
                {
                    if (dictionary.ContainsKey(mission.MissionID))
                    {
                        Debug.LogWarning("Two missions with the same id: " + mission.MissionName + " and " + dictionary[mission.MissionID].MissionName);
                    }
                    else
                    {
                        RuntimeMission runtimeMission = new RuntimeMission(mission);
                        dictionary.Add(runtimeMission.MissionID, runtimeMission);
                    }
                }
            }
        }

        foreach (MissionLayout layout in SingletonBase<ResourceManagerMono>.Instance.TutorialLayout)
        {
            foreach (MissionTemplate mission in layout.Missions)
            {
                if (mission != null)
                {
                    if (dictionary.ContainsKey(mission.MissionID))
                    {
                        Debug.LogWarning("Two missions with the same id: " + mission.MissionName + " and " + dictionary[mission.MissionID].MissionName);
                    }
                    else
                    {
                        RuntimeMission runtimeMission = new RuntimeMission(mission);
                        dictionary.Add(runtimeMission.MissionID, runtimeMission);
                    }
                }
            }
        }



        return dictionary;
    }

    /// <summary>
    /// Returns the 1-based position of the mission in the stadium list of the game's current pool,
    /// e.g. 3 for the third entry, or -1 when the ID is not in that list.
    /// </summary>
    public int GetSequentialMissionNumber(RuntimeMission currentMission)
    {
        Serializer.MissionPool pool = SingletonBase<GameManager>.Instance.CurrentMissionPool;
        RuntimeMission[] missions = StadiumManager.GetStadiumMissions(pool.id);
        int i = 1;
        foreach (RuntimeMission mission in missions)
        {
            if (currentMission.MissionID == mission.MissionID)
            {
                return i;
            }
            i++;
        }
        return -1;
    }

    /// <summary>
    /// SuperStar IDs start at 10000 and every other calendar type at 50000, plus the day offset
    /// from MissionOffsetForDate. Example: ten days after the base date gives 10010 for SuperStar
    /// and 50010 for an event.
    /// </summary>
    public int GetMissionIDFromDate(DateTime missionDate, Utils.CalendarType type = Utils.CalendarType.SuperStar)
    {
        int offset = (type == Utils.CalendarType.SuperStar)  ? 10000 : 50000;
        return offset + MissionOffsetForDate(missionDate);
    }

    /// <summary>
    /// Treats the value as a plain day count from the base date, making it the inverse of
    /// MissionOffsetForDate; the 10000 or 50000 offset added by GetMissionIDFromDate is not
    /// subtracted here.
    /// </summary>
    public DateTime GetDateFromMissionID(int missionID)
    {
        DateTime beginNumbers = new DateTime(2016, 4, 26);
        return beginNumbers.AddDays(missionID);
    }

    /// <summary>
    /// UpdateStatistics controls only the statistics counters; the save is marked Completed and
    /// unlocking still happen when it is false.
    /// </summary>
    public void CompleteMission(bool UpdateStatistics = true)
    {
        // When the current mission has ID 984 and the tutorial's current step is a
        // PlayClassicMatch, the initial menu order is reduced to the main menu and the tutorial
        // moves to its next phase.
        if (_currentMission.MissionID == 984 && TutorialSteps.CurrentStep as PlayClassicMatch != null)
        {
            SingletonBase<GameManager>.instance.initialMenuOrder.Clear();
            SingletonBase<GameManager>.instance.initialMenuOrder.Add(Utils.Menus.Main);
            TutorialSteps.CurrentStep.NextPhase();
        }
        // With an existing save, statistics go up only if that save was not already Completed, so
        // replaying a finished mission counts once.
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves != null && SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves.ContainsKey(_currentMission.MissionID))
        {
            Serializer.MissionDataObject save = SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves[_currentMission.MissionID];
            if (save.MissionCompletionState != Utils.MissionCompletionType.Completed && UpdateStatistics)
            {
                // Exactly one counter is raised: hardcore takes precedence, then SuperStar or
                // generated missions, then the normal mission counter.
                if (_currentMission.IsHardCoreVersion)
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.HardcoreMissionCompleted += 1;
                }
                else if (_currentMission.IsSuperstarMission || _currentMission.IsGeneratedMission)
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.SuperStarMissionCompleted += 1;
                }
                else
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.MissionCompleted += 1;
                }
            }
            save.MissionCompletionState = Utils.MissionCompletionType.Completed;
        }
        else
        {
            // No save yet means this is the first completion of the mission, so a new save is
            // stored and _firstCompletion is set.
            Serializer.MissionDataObject save = new Serializer.MissionDataObject(_currentMission.MissionID);
            save.MissionCompletionState = Utils.MissionCompletionType.Completed;
            SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves.Add(save.MissionID, save);
            if (UpdateStatistics)
            {
                if (_currentMission.IsHardCoreVersion)
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.HardcoreMissionCompleted += 1;
                }
                else if (_currentMission.IsSuperstarMission || _currentMission.IsGeneratedMission)
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.SuperStarMissionCompleted += 1;
                }
                else
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.MissionCompleted += 1;
                }
            }
            _firstCompletion = true;
        }
        // The instance from the ID lookup is used for unlocking; a mission missing from the lookup
        // skips unlocking but is still cleared below.
        RuntimeMission currentMission = GetMission(_currentMission.MissionID);
        if (currentMission != null)
        {
            UnlockNextStadiumMission(currentMission);
        }
        // Clearing last runs Reset on the finished mission, zeroing its counters and stopping the
        // event timer after the save is written.
        SetNoMission();
    }

    /// <summary>
    /// Marks a mission Completed by ID without touching statistics or the tutorial; it still
    /// unlocks the next pool slot and clears whatever mission is current.
    /// </summary>
    public void CompleteMission(int MissionID)
    {
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves.ContainsKey(MissionID))
        {
            Serializer.MissionDataObject save = SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves[MissionID];
            save.MissionCompletionState = Utils.MissionCompletionType.Completed;
        }
        else
        {
            Serializer.MissionDataObject save = new Serializer.MissionDataObject(MissionID);
            save.MissionCompletionState = Utils.MissionCompletionType.Completed;
            SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves.Add(save.MissionID, save);
            _firstCompletion = true;
        }
        RuntimeMission currentMission = GetMission(MissionID);
        if (currentMission != null)
        {
            UnlockNextStadiumMission(currentMission);
        }
        SetNoMission();
    }

    /// <summary>
    /// Removing the save also makes IsMissionCompleted return false for this ID, which turns coin
    /// rewards back to first-time values.
    /// </summary>
    public void EraseMissionSave(int missionID)
    {
        SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves.Remove(missionID);
        Debug.Log("Removed Save File for mission " + missionID);

    }

    /// <summary>
    /// Only stadium missions unlock anything; SuperStar and generated missions leave the pool
    /// counters unchanged.
    /// </summary>
    void UnlockNextStadiumMission(RuntimeMission mission)
    {
        Debug.Log("UnlockNextStadiumMission");
        if (!mission.IsSuperstarMission && !mission.IsGeneratedMission)
        {
            RuntimeMission[] missions = SingletonBase<MissionManager>.Instance.StadiumManager.GetStadiumMissions(mission.MissionPoolType);

            int index = -1;
            // A normal mission matches on its own ID. Otherwise the slot's hardcore variant, if it
            // has one, is compared. If nothing matches, index stays -1.
            for (int i = 0; i < missions.Length; i++)
            {
                if (missions[i].MissionID == mission.MissionID && !mission.IsHardCoreVersion)
                {
                    index = i;
                    break;
                }
                else if (missions[i].HardcoreVersion != null && missions[i].HardcoreVersion.MissionID == mission.MissionID)
                {
                    index = i;
                    break;
                }
            }

            // The player's pools are searched for the one whose id equals the mission's pool type;
            // the first match is used.
            Serializer.MissionPool missionPool = null;
            foreach (Serializer.MissionPool pool in SingletonBase<PlayerDataManager>.Instance.PlayerData.missionPools)
            {
                if (pool.id == mission.MissionPoolType)
                {
                    missionPool = pool;
                    break;
                }
            }
            if (missionPool != null)
            {

                // A pool slot is opened only when the finished mission sits at or beyond the last
                // unlocked slot. Example: with missionsUnlocked 3, finishing index 2 raises it to
                // 4, while finishing index 0 changes nothing. Hardcore missions use the separate
                // hardcore counter in the same way.
                if (index >= (missionPool.missionsUnlocked - 1) && !mission.IsHardCoreVersion)
                {
                    missionPool.missionsUnlocked++;
                    Debug.Log("Unlocking a normal mission to" + missionPool.id);
                }
                else if (index >= (missionPool.hardcoreMissionsUnlocked - 1) && mission.IsHardCoreVersion)
                {
                    missionPool.hardcoreMissionsUnlocked++;
                    Debug.Log("Unlocking a hc misssionto" + missionPool.id);
                }
            }
            else
            {
                Debug.LogError("MissionPool was not found");
            }
        }
    }

    /// <summary>
    /// Restores the current mission to its starting state: counters zeroed, alternative car pool
    /// and custom spawn interval turned off, timer stopped and rewound to the start time set by
    /// SetEventTime.
    /// </summary>
    public void Reset()
    {
        foreach (EndCondition end in _currentMission.EndConditions)
        {
            end.amountComplete = 0;
        }
        _currentMission.UseAlternativeCarPool = false;
        _currentMission.UseCustomSpawnInterval = false;
        ToggleEventTimer(false);
        eventTime = eventStartTime;
    }

    /// <summary>
    /// Raises the counters of every matching condition to at least the given amount and never
    /// lowers them. The AllWinConditions, AllLossConditions and AllConditions values select whole
    /// groups.
    /// </summary>
    public void SetConditionTypeUpTo(Utils.EndConditionType type, int amount)
    {
        // Once a counter reaches its requirement, the branch taken depends on IsCurrentlyComplete
        // reporting false: a loss condition then resets the mission if ResetOnFail is set, and a
        // victory condition calls CompleteMission.
        foreach (EndCondition end in _currentMission.EndConditions)
        {
            if (end.type == type || (type == Utils.EndConditionType.AllWinConditions && end.victoryCondition) || (type == Utils.EndConditionType.AllLossConditions && !end.victoryCondition) || type == Utils.EndConditionType.AllConditions)
            {
                end.amountComplete = Math.Max(end.amountComplete, amount);
                if (end.amountComplete >= end.amountRequired)
                {
                    if (!IsCurrentlyComplete() && !end.victoryCondition)
                    {
                        Debug.Log("SetConditionTypeTo: fail condition met");
                        if (_currentMission.ResetOnFail)
                        {
                            Reset();
                        }
                    }
                    else if (!IsCurrentlyComplete() && end.victoryCondition)
                    {
                        CompleteMission();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds amount to each matching counter using the same selection rules as SetConditionTypeUpTo,
    /// so a negative amount lowers counters; reaching a requirement then follows the same reset or
    /// completion branches.
    /// </summary>
    public void IncreaseConditionTypeBy(Utils.EndConditionType type, int amount = 1)
    {
        Debug.Log("Increasing wind condition");
        foreach (EndCondition end in _currentMission.EndConditions)
        {
            if (end.type == type || (type == Utils.EndConditionType.AllWinConditions && end.victoryCondition) || (type == Utils.EndConditionType.AllLossConditions && !end.victoryCondition) || type == Utils.EndConditionType.AllConditions)
            {
                end.amountComplete += amount;
                Debug.Log("end condition");
                if (end.amountComplete >= end.amountRequired)
                {
                    if (!IsCurrentlyComplete() && !end.victoryCondition)
                    {
                        if (_currentMission.ResetOnFail)
                        {
                            Reset();
                        }
                    }
                    else if (!IsCurrentlyComplete() && end.victoryCondition)
                    {
                        CompleteMission();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Seconds of the event countdown; both start at 90 until SetEventTime changes them, and Reset
    /// rewinds eventTime to eventStartTime.
    /// </summary>
    float eventStartTime = 90;
    float eventTime = 90;
    bool isEventTimerRunning;

    public float EventTime
    {
        get { return eventTime; }
    }

    public bool IsEventRunning
    {
        get { return isEventTimerRunning; }
    }

    /// <summary>
    /// Counts down by frame time only while the timer runs; nothing here stops it at zero, so
    /// eventTime can go negative.
    /// </summary>
    void Update()
    {
        if (isEventTimerRunning)
        {
            eventTime -= Time.deltaTime;
        }
    }

    public void SetEventTime(float winTime)
    {
        // The value is clamped before use, e.g. 1200 becomes 999 and -5 becomes 0, and it becomes
        // both the current time and the value Reset returns to.
        eventStartTime = eventTime = Mathf.Clamp(winTime, 0, 999f);
    }

    public void ToggleEventTimer(bool value)
    {
        isEventTimerRunning = value;
    }

    /// <summary>
    /// Sums every Coins reward and, for each CoinsByRarity entry, the rarity amount for a first or
    /// a repeat play. Example: Coins 50 plus Coins 25 gives 75; a SuperStar mission without a save
    /// adds SUPER_STAR_BONUS on top.
    /// </summary>
    public int CoinRewardAmount()
    {
        int reward = 0;
        foreach (Reward rew in _currentMission.Rewards)
        {
            if (rew.type == Utils.RewardType.Coins)
            {
                reward += rew.value;
            }
            else if (rew.type == Utils.RewardType.CoinsByRarity)
            {
                bool completed = false;
                completed = this.IsMissionCompleted(_currentMission.MissionID);
                reward += GetCoinRewardByRarity(_currentMission.Rarity, completed?Utils.CoinRewardType.grind:Utils.CoinRewardType.firstTime);
            }
        }
        if (_currentMission.IsSuperstarMission && !IsMissionCompleted(_currentMission.MissionID))
        {
            reward += RewardValues.SUPER_STAR_BONUS;
        }
        return reward;
    }

    /// <summary>
    /// Same calculation as the parameterless overload, but for any given mission instead of the
    /// current one.
    /// </summary>
    public int CoinRewardAmount(RuntimeMission mission)
    {
        int reward = 0;
        foreach (Reward rew in mission.Rewards)
        {
            if (rew.type == Utils.RewardType.Coins)
            {
                reward += rew.value;
            }
            else if (rew.type == Utils.RewardType.CoinsByRarity)
            {
                bool completed = false;
                completed = this.IsMissionCompleted(mission.MissionID);
                reward += GetCoinRewardByRarity(mission.Rarity, completed? Utils.CoinRewardType.grind : Utils.CoinRewardType.firstTime);
            }
        }
        if (mission.IsSuperstarMission && !IsMissionCompleted(mission.MissionID))
        {
            reward += RewardValues.SUPER_STAR_BONUS;
        }
        return reward;
    }

    /// <summary>
    /// Ad variant: sums CoinsWithAdReward entries and the ad versions of the rarity amounts; the
    /// SuperStar bonus here is added when a save for the mission already exists.
    /// </summary>
    public int CoinRewardAmountWithAd()
    {
        int reward = 0;
        foreach (Reward rew in _currentMission.Rewards)
        {
            if (rew.type == Utils.RewardType.CoinsWithAdReward)
            {
                reward += rew.value;
            }
            else if (rew.type == Utils.RewardType.CoinsByRarity)
            {
                bool completed = false;
                completed = this.IsMissionCompleted(_currentMission.MissionID);
                reward += GetCoinRewardByRarity(_currentMission.Rarity, completed?Utils.CoinRewardType.grindAd : Utils.CoinRewardType.firstTimeAd);
            }
        }
        if (_currentMission.IsSuperstarMission && IsMissionCompleted(_currentMission.MissionID))
        {
            reward += RewardValues.SUPER_STAR_BONUS;
        }
        return reward;
    }

    /// <summary>
    /// Same calculation as the parameterless ad overload, for a given mission.
    /// </summary>
    public int CoinRewardAmountWithAd(RuntimeMission mission)
    {
        int reward = 0;
        foreach (Reward rew in mission.Rewards)
        {
            if (rew.type == Utils.RewardType.CoinsWithAdReward)
            {
                reward += rew.value;
            }
            else if (rew.type == Utils.RewardType.CoinsByRarity)
            {
                bool completed = false;
                completed = this.IsMissionCompleted(mission.MissionID);
                reward += GetCoinRewardByRarity(mission.Rarity, completed? Utils.CoinRewardType.grindAd : Utils.CoinRewardType.firstTimeAd);
            }
        }
        if (mission.IsSuperstarMission && IsMissionCompleted(mission.MissionID))
        {
            reward += RewardValues.SUPER_STAR_BONUS;
        }
        return reward;
    }

    

    /// <summary>
    /// First-time ad rewards are the one-time amount plus the one-time video bonus, and grind ad
    /// rewards are the grind amount plus the grind video bonus; any other reward type yields 0.
    /// </summary>
    int GetCoinRewardByRarity(Rarity rarity, Utils.CoinRewardType coinRewardType)
    {
        int reward = 0;

        if(coinRewardType == Utils.CoinRewardType.firstTime)
        {
            reward = RewardValues.Get1TimeCoinRewardForRarity(rarity);
        }else if(coinRewardType == Utils.CoinRewardType.firstTimeAd)
        {
            reward = RewardValues.Get1TimeCoinRewardForRarity(rarity) + RewardValues.Get1TimeVideoBonusForRarity(rarity);
        }else if(coinRewardType == Utils.CoinRewardType.grind)
        {
            reward = RewardValues.GetGrindCoinRewardForRarity(rarity);
        }
        if(coinRewardType == Utils.CoinRewardType.grindAd)
        {
            reward = RewardValues.GetGrindCoinRewardForRarity(rarity) + RewardValues.GetGrindVideoBonusForRarity(rarity); 
        }
        return reward;
    }

    /// <summary>
    /// Passes the full reward list to GameManager; giveCoins is forwarded, so the caller decides
    /// whether coin entries are paid out there.
    /// </summary>
    internal void GiveRewards(RuntimeMission mission, bool giveCoins)
    {
        var rewards = mission.Rewards;
        SingletonBase<GameManager>.instance.GiveRewards(rewards, giveCoins, mission.MissionDescrption);
    }

    /// <summary>
    /// Drops the time of day first, so any moment on the same date gives the same offset. Example:
    /// ten days after the base date returns 10, while dates before the base date return negative
    /// offsets.
    /// </summary>
    public int MissionOffsetForDate(System.DateTime date)
    {
        DateTime beginNumbers = new DateTime(2016, 4, 26);
        DateTime normalized = date.Date;
        TimeSpan span = normalized - beginNumbers;
        return span.Days;

    }

    /// <summary>
    /// True as soon as any car, helmet or level reward is found; coin and key rewards do not count
    /// as gifts.
    /// </summary>
    public bool HasGiftReward()
    {
        foreach (Reward rew in _currentMission.Rewards)
        {
            if (rew.type == Utils.RewardType.Car || rew.type == Utils.RewardType.Helmet || rew.type == Utils.RewardType.Level)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Adds up every Keys reward, so two key rewards of 1 and 2 give 3; returns 0 when there are
    /// none.
    /// </summary>
    public int KeyRewardAmount()
    {
        int reward = 0;
        foreach (Reward rew in _currentMission.Rewards)
        {
            if (rew.type == Utils.RewardType.Keys)
            {
                reward += rew.value;
            }
        }
        return reward;
    }

    /// <summary>
    /// Any stored save counts as completed, whatever its completion state; a null save dictionary
    /// means nothing is completed.
    /// </summary>
    public bool IsMissionCompleted(int MissionID)
    {
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves == null)
        {
            return false;
        }
        return SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves.ContainsKey(MissionID);
    }

    /// <summary>
    /// Uses the same 10000 base as SuperStar IDs, so day offset 7 checks mission 10007.
    /// </summary>
    public bool IsDailyMissionCompleted(int dayOffset)
    {
        return IsMissionCompleted(10000 + dayOffset);
    }

    /// <summary>
    /// Complete means every victory condition has reached its requirement and no loss condition
    /// has. Example: victory 3 of 3 with loss 1 of 2 is complete, while loss 2 of 2 is not. An
    /// empty condition list counts as complete.
    /// </summary>
    public bool IsCurrentlyComplete(RuntimeMission mission = null)
    {
        EndCondition[] conditions;
        if (mission == null)
        {
            conditions = this._currentMission.EndConditions;
        }
        else
        {
            conditions = mission.EndConditions;
        }
        foreach (EndCondition condition in conditions)
        {
            if (condition.victoryCondition)
            {
                if (condition.amountComplete < condition.amountRequired)
                {
                    return false;
                }
            }
            else
            {
                if (condition.amountComplete >= condition.amountRequired)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// True when any loss condition has reached its requirement, whatever the victory conditions
    /// show.
    /// </summary>
    public bool HasFailed()
    {
        foreach (EndCondition condition in _currentMission.EndConditions)
        {
            if (!condition.victoryCondition)
            {
                if (condition.amountComplete >= condition.amountRequired)
                {
                    return true;
                }
            }
        }
        return false;
    }
}

/// <summary>
/// Play-time copy of a MissionTemplate: it holds the settings read during a match plus the mutable
/// SuperStar state set by SetToSuperStar.
/// </summary>
public class RuntimeMission
{

    public RuntimeMission(MissionTemplate template)
    {

        MissionID = template.MissionID;
        Id = template.Id;
        isSuperstarMission = template.IsSuperstarMission;
        IsHardCoreVersion = template.IsHardCoreVersion;
        IsGeneratedMission = template.IsGeneratedMission;
        MissionPoolType = template.MissionPoolType;
        GameMode = template.GameMode;
        MissionName = template.MissionName;
        MissionDescrption = template.MissionDescrption;
        MissionDescriptionReplaceStrings = template.MissionDescriptionReplaceStrings;
        HelpText = template.HelpText;
        Rarity = template.Rarity;
        EpicBorder = template.EpicBorder;
        MissionTheme = template.MissionTheme;
        // A non-hardcore mission builds its hardcore variant from the template's hardcore
        // template; a mission that is itself hardcore gets none.
        if (!IsHardCoreVersion && template.HardcoreVersion != null)
        {
            HardcoreVersion = new RuntimeMission(template.HardcoreVersion);

        }
        //Stadium
        LevelPool = template.LevelPool;
        UpsideDownCamera = template.UpsideDownCamera;

        UseCustomWaterType = template.UseCustomWaterType;
        WaterType = template.WaterType;
        ForeGround = template.ForeGround;
        ForegroundId = template.ForegroundId;
        HeadLightsOn = template.HeadLightsOn;
        Gravity = template.Gravity;
        OverrideSnowFall = template.OverrideSnowFall;
        SnowFall = template.SnowFall;
        UseCustomLevelTheme = template.UseCustomLevelTheme;
        CustomLevelTheme = template.CustomLevelTheme;


        //Player screen
        CarPoolP1 = template.CarPoolP1;
        CarPoolP2 = template.CarPoolP2;
        UseInvisibleCarForP1 = template.UseInvisibleCarForP1;
        UseInvisibleCarForP2 = template.UseInvisibleCarForP2;
        UseMultipleCarsSelectedByPlayer = template.UseMultipleCarsSelectedByPlayer;

        HelmetPoolP1 = template.HelmetPoolP1;
        HelmetPoolP2 = template.HelmetPoolP2;
        UseInvisibleHelmetForP1 = template.UseInvisibleHelmetForP1;
        UseInvisibleHelmetForP2 = template.UseInvisibleHelmetForP2;

        UseImmuneHelmetP1 = template.UseImmuneHelmetP1;
        UseImmuneHelmetP2 = template.UseImmuneHelmetP2;

        P1HitEndsGame = template.P1HitEndsGame;
        P2HitEndsGame = template.P2HitEndsGame;


        WinByTime = template.WinByTime;
        ShowTimer = template.ShowTimer;
        PlayerToWinByTime = template.PlayerToWinByTime;
        WinTime = template.WinTime;
        WinByCollectingItems = template.WinByCollectingItems;
        ItemsToCollect = template.ItemsToCollect;
        WinByEvent = template.WinByEvent;
        EventFlags = template.EventFlags;
        PlayerToWinByEvent = template.PlayerToWinByEvent;
        ScoreToEndGame = template.ScoreToEndGame;
        SpecificCarToKill = template.SpecificCarToKill;
        SpecificHelmetToKill = template.SpecificHelmetToKill;
        CompleteMissionOnPlayerDead = template.CompleteMissionOnPlayerDead;
        // Only the names of the collectable layouts and object are kept, so the template's
        // CollectableLayouts array must be non-null; a missing CollectableObject leaves the name
        // null.
        CollectableLayouts = new string[template.CollectableLayouts.Length];

        for (int i = 0; i < CollectableLayouts.Length; i++)
        {
            CollectableLayouts[i] = template.CollectableLayouts[i].name;
        }

        if (template.CollectableObject != null)
        {
            CollectableObject = template.CollectableObject.name;
        }
        CollectablesSpawnInOrder = template.CollectablesSpawnInOrder;
        CustomItemSpawnerLayout = template.CustomItemSpawnerLayout;

        SpawnEnemies = template.SpawnEnemies;
        SpawnInterval = template.SpawnInterval;
        UseCustomSpawnInterval = template.UseCustomSpawnInterval;
        CustomSpawnInterval = template.CustomSpawnInterval;

        UseAlternativeCarPool = template.UseAlternativeCarPool;
        AlternativeCarPoolP2 = template.AlternativeCarPoolP2;
        SummonP2CarsAndHelmetsInOrder = template.SummonP2CarsAndHelmetsInOrder;
        P2PoolIndex = template.P2PoolIndex;

        SuddenDeathEnabled = template.SuddenDeathEnabled;
        OverrideSuddenDeathTime = template.OverrideSuddenDeathTime;
        SuddenDeathRetracks = template.SuddenDeathRetracks;
        SuddenDeathTime = template.SuddenDeathTime;
        SuddenDeathTypeStrings = template.SuddenDeathTypeStrings;
        SuddenDeathEnums = template.SuddenDeathEnums;
        SuddenDeathResets = template.SuddenDeathResets;
        SuddenDeathResetTime = template.SuddenDeathResetTime;
        FastRetractEnabled = template.FastRetractEnabled;

        EndConditions = template.EndConditions;

        Rewards = template.Rewards;
        ResetOnFail = template.ResetOnFail;
        MissionVersion = template.MissionVersion;

        AnchorCameraToRotatingLevel = template.AnchorCameraToRotatingLevel;
        MusicFile = template.MusicFile;
        DayOffset = template.DayOffset;
        _restrictions = template.Restrictions;
        Date = template.Date;
        AllowsHighscore = template.AllowsHighscore;
}

    /// <summary>
    /// Leaves every field at its default, e.g. Gravity -150, both hit-ends-game flags true,
    /// ShowTimer true and ScoreToEndGame -1.
    /// </summary>
    public RuntimeMission() { }

    public int MissionID;
    public int Id;

    /// <summary>
    /// Private so it can be set only by the template constructor or SetToSuperStar.
    /// </summary>
    bool isSuperstarMission = false;
    public bool IsHardCoreVersion;
    public bool IsGeneratedMission = false;

    public bool IsSuperstarMission { get { return isSuperstarMission; } }

    public Serializer.MissionPoolType MissionPoolType;

    public Utils.GameMode GameMode;

    public string MissionName;
    public string MissionDescrption;
    public string[] MissionDescriptionReplaceStrings;
    public string HelpText;
    public Rarity Rarity;
    public bool EpicBorder;
    public Utils.MissionTheme MissionTheme;

    public RuntimeMission HardcoreVersion;

    //Stadium
    public float Gravity = -150f;
    public LevelID[] LevelPool;
    public bool UpsideDownCamera;
    public bool UseCustomWaterType;
    public SuddenDeathWater.WaterType WaterType;
    public string ForeGround;
    public ArenaForeGroundID ForegroundId;
    public bool HeadLightsOn;
    public bool OverrideSnowFall;
    public bool SnowFall;
    public bool UseCustomLevelTheme;
    public Utils.LevelTheme CustomLevelTheme;

    //Player screen
    public CarID[] CarPoolP1;
    public CarID[] CarPoolP2;

    public bool UseInvisibleCarForP1;
    public bool UseInvisibleCarForP2;
    public bool UseMultipleCarsSelectedByPlayer;

    public HelmetID[] HelmetPoolP1;
    public HelmetID[] HelmetPoolP2;

    public bool UseInvisibleHelmetForP1;
    public bool UseInvisibleHelmetForP2;

    public bool UseImmuneHelmetP1;
    public bool UseImmuneHelmetP2;

    public bool P1HitEndsGame = true;
    public bool P2HitEndsGame = true;

    public bool WinByTime;
    public int PlayerToWinByTime = 2;
    public bool ShowTimer = true;

    public float WinTime;
    public bool WinByCollectingItems;
    public int ItemsToCollect;
    public bool WinByEvent;
    public int EventFlags = 1;
    public int PlayerToWinByEvent = 1;
    public int ScoreToEndGame = -1;

    public int SpecificCarToKill;
    public int SpecificHelmetToKill;
    public bool CompleteMissionOnPlayerDead;

    public string[] CollectableLayouts;
    public string CollectableObject;
    public bool CollectablesSpawnInOrder;
    public GameObject CustomItemSpawnerLayout;

    public int SpawnEnemies;
    public float SpawnInterval;
    public bool UseCustomSpawnInterval;
    public float CustomSpawnInterval;

    public bool UseAlternativeCarPool;
    public CarID[] AlternativeCarPoolP2;
    public bool SummonP2CarsAndHelmetsInOrder;
    public int P2PoolIndex;

    public bool SuddenDeathEnabled;
    public bool OverrideSuddenDeathTime;
    public bool SuddenDeathRetracks;
    public float SuddenDeathTime;
    public float SuddenDeathResetTime = 6;
    public string[] SuddenDeathTypeStrings;
    public Utils.SuddenDeathType[] SuddenDeathEnums;
    public bool SuddenDeathResets;
    public bool FastRetractEnabled;

    public EndCondition[] EndConditions;

    public Reward[] Rewards;

    public bool ResetOnFail;
    public int MissionVersion;

    public bool AnchorCameraToRotatingLevel;
    public bool AvailableInChina = true;
    public string MusicFile;

    public int DayOffset;
    CountryCodes[] _restrictions;
    public CountryCodes[] Restrictions
    {
        get
        {
            return _restrictions;
        }
    }
    public DateTime Date;
    public bool AllowsHighscore = false;

    /// <summary>
    /// Replaces the template ID with a date-derived one, which is how SetUp ties a mission to a
    /// SuperStar day.
    /// </summary>
    public void SetToSuperStar(int missionId)
    {
        MissionID = missionId;
        isSuperstarMission = true;
    }
}

[Serializable]
public class EndCondition
{

    public int amountComplete;
    public int amountRequired;
    /// <summary>
    /// Defaults to a victory condition; false makes it a loss condition that HasFailed and
    /// IsCurrentlyComplete check instead.
    /// </summary>
    public bool victoryCondition = true;
    public Utils.EndConditionType type;


    public EndCondition() { }

    /// <summary>
    /// The counter starts at 0, so a new condition is unmet unless its required amount is 0 or
    /// less.
    /// </summary>
    public EndCondition(bool victoryCondition, Utils.EndConditionType type, int requiredAmount)
    {
        this.victoryCondition = victoryCondition;
        this.type = type;
        this.amountRequired = requiredAmount;
    }
}

[Serializable]
public class Reward
{
    public Reward() { }

    public Reward(Utils.RewardType type, int value)
    {
        this.type = type;
        this.value = value;
    }
    public Utils.RewardType type;
    public int value;
}
