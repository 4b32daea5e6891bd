/*
 * Keeps the game's single player-data object: it is loaded from disk when the component wakes,
 * repaired and upgraded on Start, and written back with BinaryFormatter each time SaveGame is
 * called. LoadGame reads the current save file and, when a legacy-format file also exists, either
 * adopts it or merges its owned item ids, and then saves in the current format. Start then either
 * builds fresh data or rebuilds the mission pools and runs the version fixes on the loaded data.
 * The remaining methods read and change currencies, owned cars, helmets and arenas, raid boss
 * state and a few PlayerPrefs values. Most of them notify GameManager and send an analytics event.
 * SaveGame refuses to write until loading has finished, and it also refuses when fewer missions
 * are saved than were loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Firebase.Analytics;
using Serializer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;
using Object = System.Object;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Singleton component whose setup runs in the OnAwake override. Nearly every member dereferences
/// PlayerData, so each one assumes LoadGame or Start has already produced it.
/// </summary>
public class PlayerDataManager : SingletonBase<PlayerDataManager>
{
    public static CurrencyAmountChangedEvent CoinsChanged;
    public static CurrencyAmountChangedEvent TicketsChanged;

    public delegate void CurrencyAmountChangedEvent(int amount);

    /// <summary>
    /// File name under Application.persistentDataPath that both SaveGame and LoadGame use. If it
    /// changes, existing saves are no longer found and players start with empty data.
    /// </summary>
    public const string saveFileName = "gamedatau";

    /// <summary>
    /// Holds the MissionSaves count taken at the end of LoadGame. SaveGame compares the live count
    /// against it and refuses to write if the live count is lower. For example, if 40 were loaded
    /// and 12 remain, nothing is saved.
    /// </summary>
    private int _completedMissionsInLastSaveFile = 0;

    // For checking whether the game has loaded the save file at least once
    private bool _saveFileIsLoaded = false;
    // For checking whether loading save file is in progress. Loading has impact also on saving. 
    private bool _loadingSaveFileIsInProgress = false;

    /// <summary>
    /// Set only when PlayerData was taken entirely from the legacy file. SetupMissionPools reads it
    /// to clear finished mission ids in several pools.
    /// </summary>
    private bool _loadedOldSaveFile = false;

    // Save file may be in location of unit 
    private bool oldSaveFileAvailable = false;

    // Save file may be in location of unity
    private bool newSaveFileAvailable = false;

    public int coinsAwardedFromMission;
    public int lastClassicReward;
    public bool wonClassic;
    public readonly int starterCarCount = 5;
    public readonly int starterHelmetCount = 5;
    public readonly int starterLevelCount = 5;

    /// <summary>
    /// Stays null when LoadGame finds no readable file. Start then fills it through
    /// CreateEmptyPlayerData.
    /// </summary>
    public Serializer.PlayerDataObject PlayerData { get; private set; }

    /// <summary>
    /// Set in Start. It is true only when nothing was loaded and fresh data had to be created.
    /// </summary>
    public bool FirstRun { get; private set; }

    /// <summary>
    /// Reading this property changes PlayerData but never saves it. Until remote settings are
    /// loaded it returns the stored info and creates a blank one if needed. When no info is stored
    /// or the remote event ID differs, it builds a new info from remote settings and drops the old
    /// progress. Otherwise it refreshes the stored object in place from remote settings. Because of
    /// these side effects, each access elsewhere can fetch remote data again.
    /// </summary>
    public RaidBossInfo RaidBossInfo
    {
        get
        {
            if (RemoteSettingsManager.instance == null || RemoteSettingsManager.Instance.RemoteSettingsLoaded == false)
            {
                // just emergency return object, not functional if contains data
                if (PlayerData.RaidBossInfo == null)
                {
                    // Storing the placeholder means later reads return this same object rather
                    // than null.
                    PlayerData.RaidBossInfo = new RaidBossInfo();
                }

                return PlayerData.RaidBossInfo;
            }

            // A different event ID means a new event has started, so the previous stage, health
            // and counters are not carried over.
            if (PlayerData.RaidBossInfo == null || RemoteSettingsManager.Instance.RaidBossEventID != PlayerData.RaidBossInfo.eventID)
            {
                // setup raid boss new
                RaidBossInfo newRaidBossInfo = new RaidBossInfo();
                RemoteSettingsManager.Instance.FetchRaidBossInfo(newRaidBossInfo);
                // The new object is stored before its time and health are set. Because it is the
                // same reference, those later writes still land in PlayerData.
                PlayerData.RaidBossInfo = newRaidBossInfo;
                // Stamps the current server-or-device time as the boss available time of the new
                // event.
                newRaidBossInfo.bossAvailableTime = GameManager.Instance.GetServerOrDeviceTime();
                // Set boss health to be first stages health by default
                if (newRaidBossInfo.RaidBossStageHealths.Length > 0)
                {
                    // Starts the boss at the first stage's health. For example, stage healths of
                    // 500, 800 and 1200 give a starting health of 500. An empty array leaves
                    // health at its default.
                    newRaidBossInfo.health = newRaidBossInfo.RaidBossStageHealths[0];
                }
            }
            else
            {
                // just fetch boss new data
                RemoteSettingsManager.Instance.FetchRaidBossInfo(PlayerData.RaidBossInfo);
                // Remote values are written into the existing object, so progress fields the fetch
                // does not touch are kept.
                return PlayerData.RaidBossInfo;
            }

            return PlayerData.RaidBossInfo;
        }
    }

    /// <summary>
    /// Loading runs here so that PlayerData and the loaded flags exist before Start. The tutorial
    /// phase is reset to 0 on every launch, and PlayerPrefs.Save writes it out immediately.
    /// </summary>
    protected override void OnAwake()
    {
        LoadGame();

        // Clear tutorial phase
        PlayerPrefs.SetInt("tutorialPhase", 0);
        PlayerPrefs.Save();
    }

    void Start()
    {
        if (PlayerData == null)
        {
            // CreateEmptyPlayerData also writes the new data to disk, so the save file exists from
            // the first run on.
            CreateEmptyPlayerData();
            FirstRun = true;
            // Runs after PlayerData exists because it reads and fills PlayerData.missionPools.
            SetupMissionPools();
        }
        else
        {
            FirstRun = false;

            SetupMissionPools();        // Player data might not have had all the mission pools saved...

            // Must follow SetupMissionPools. The 1.24 and mission-save fixes walk pool.missions,
            // which SetupMissionPools has just rebuilt from the stadium data, and in the other
            // order they would find no missions to match.
            ApplySaveDataVersionFixes();

            // An existing player whose consentAsked is still 0 is marked as 1 and saved at once.
            // New players skip this branch.
            if (PlayerData.consentAsked == 0)
            {
                // Player has not seen consent popup but has played the game. Go DATA!
                PlayerData.consentAsked = 1;
                SaveGame();
            }
        }

        // Runs as a coroutine because it has to wait for remote settings and server time.
        StartCoroutine(HandleRaidBossAnalytics());

    }

    public void CreateEmptyPlayerData()
    {
        PlayerData = new PlayerDataObject();

        // Debug game: just open all
        if (GameManager.Instance.debugVersion && Debug.isDebugBuild)
        {
            var carInfos = ResourceManagerMono.Instance.GetCarContentInfos(new[]
                {UnlockedBy.SlotMachine, UnlockedBy.Achievement, UnlockedBy.IAP});
            var helmetInfos = ResourceManagerMono.Instance.GetHelmetContentInfos(new[]
                {UnlockedBy.SlotMachine, UnlockedBy.Achievement, UnlockedBy.IAP});
            var arenaInfos = ResourceManagerMono.Instance.GetArenaContentInfos(new[]
                {UnlockedBy.SlotMachine, UnlockedBy.Achievement, UnlockedBy.IAP});
            for (var i = 0; i < carInfos.Length; i++)
            {
                PlayerData.openCarIds.Add(carInfos[i].ID);
            }

            for (var i = 0; i < helmetInfos.Length; i++)
            {
                PlayerData.openHelmetIds.Add(helmetInfos[i].ID);
            }

            for (var i = 0; i < arenaInfos.Length; i++)
            {
                PlayerData.openLevelIds.Add(arenaInfos[i].ID);
            }
        }
        else
        {
            // UnionWith adds the configured starter ids without duplicating any ids that are
            // already present.
            PlayerData.openCarIds.UnionWith(GlobalConstants.startCars);
            PlayerData.openLevelIds.UnionWith(GlobalConstants.startArenas);
            PlayerData.openHelmetIds.UnionWith(GlobalConstants.startHelmets);
        }

        // A new save is stamped with the current version, so every version-gated block in
        // ApplySaveDataVersionFixes is skipped for new players.
        PlayerData.saveVersion = GameManager.CurrentBundleVersionWithoutBuildNumber();
        PlayerData.gameTheme = string.Empty;

        // Sets the start time only if it is still unset, so an existing value is not overwritten.
        if (PlayerData.startedPlayingTime == DateTime.MinValue)
        {
            PlayerData.startedPlayingTime = DateTime.Now;
        }
        
        // Saving works here because LoadGame has already set the loaded flag, even when it found
        // no file.
        SaveGame();
    }

    /// <summary>
    /// Upgrades loaded data in place. First come the blocks gated on the saved version, then
    /// mission saves are backfilled from the pools, then null members are created, then the version
    /// is stamped as current. The version stamp must stay after the gated blocks, or none of them
    /// would run. Nothing here saves; the changes reach disk on the next SaveGame call.
    /// </summary>
    public void ApplySaveDataVersionFixes()
    {
        // Give 1000 coins for those players who only have the Unity save file but not the old save file
        // AND did not get required coins before
        if (VersionIsOlderThan(PlayerData.saveVersion, "1.18.3") && oldSaveFileAvailable == false)
        {
            // VersionIsOlderThan compares only major and minor, so this grant matches saves below
            // 1.18, such as 1.17.9, but not 1.18.0 or 1.18.2. It also requires that no legacy file
            // was found during LoadGame.
            PlayerData.AddCoins(1000, CoinSinkOrSource.InitialCoins);
            GameManager.Instance.PlayFlyingCoins(1000, false);  
            Debug.Log("Only old unity save file, give 1000 coins");
        }
        
        // 1.19: Achievements were reset
        if (VersionIsOlderThan(PlayerData.saveVersion, "1.19"))
        {
            // For saves older than 1.19, every pool loses its finished missions and is set back to
            // one unlocked mission.
            foreach (MissionPool pool in PlayerData.missionPools)
            {
                pool.finishedMissionIds.Clear();
                pool.missionsUnlocked = 1;
            }
        }
        
        //Things done in 1.24: complete achievements that player should have done
        if (VersionIsOlderThan(PlayerData.saveVersion, "1.24"))
        {
            // Recomputes the keys the player should hold. keysUsed is the sum of unlockPrice over
            // opened pools, and keysGained is the sum of key rewards from finished missions. For
            // example, opened pools priced 5 and 20 give 25 used, and 40 gained means the player
            // should hold 15.
            var keysUsed = 0;
            var keysGained = 0;
            foreach (MissionPool pool in PlayerData.missionPools)
            {
                if (pool.lockOpened)
                {
                    keysUsed += pool.unlockPrice;
                }
                
                // Finished ids are matched against mission.Id in the pool's mission list. An id
                // with no matching mission is skipped.
                foreach (var id in pool.finishedMissionIds)
                {
                    foreach (var mission in pool.missions)
                    {
                        if (mission.Id == id)
                        {
                            var output = "Player has completed mission " + mission.MissionName;
                            foreach (var reward in mission.Rewards)
                            {
                                if (reward.type == RewardType.Keys)
                                {
                                    keysGained += reward.value;
                                }
                                else if (reward.type == RewardType.Helmet)
                                {
                                    // Item rewards of finished missions are granted again through
                                    // GameManager. If the player already owns the item, the
                                    // Add*ToPlayer methods pay duplicate bolts instead.
                                    GameManager.Instance.AddItemToPlayersCollection(ItemType.Helmet, reward.value, true, true, true, "SaveVersionFix");
                                }
                                else if (reward.type == RewardType.Car)
                                {
                                    GameManager.Instance.AddItemToPlayersCollection(ItemType.Car, reward.value, true, true, true, "SaveVersionFix");
                                }
                                else if (reward.type == RewardType.Level)
                                {
                                    GameManager.Instance.AddItemToPlayersCollection(ItemType.Level, reward.value, true, true, true, "SaveVersionFix");
                                }
                            }
                        }
                    }
                }
            }
            
            Debug.Log("Player has gained "+keysGained+" keys, used "+keysUsed+" -> should have "+(keysGained - keysUsed)+" keys. Has "+PlayerData.keys+" keys");
            // Only raises the count. A player holding more keys than computed keeps them; with 10
            // keys and 15 expected, the count becomes 15.
            if (PlayerData.keys < keysGained - keysUsed)
            {
                Debug.Log("Player does not have enough keys! Give 'em!");
                PlayerData.keys = keysGained - keysUsed;
            }
        }

        if (PlayerData.MissionSaves == null)    //Player data has already been updated, but not saved yet because these checks happen right after LoadGame()...
        {
            PlayerData.MissionSaves = new SerializableDictionary<int, MissionDataObject>();
        }

        if (PlayerData.missionPools != null)
        {
            // For each finished id in each pool, a mission save marked Completed is added if none
            // exists yet. The normal mission is tried first. Its HardcoreVersion is tried only
            // when the normal mission does not qualify, either because its Id differs or because
            // its save already exists.
            foreach (MissionPool pool in PlayerData.missionPools)   //1.24 and 1.25.2 and 1.26   versions used a totally different logic for rewarding keys: completed achievements are in pools, not in missionsaves
            {
                foreach (var id in pool.finishedMissionIds)
                {
                    foreach (var mission in pool.missions)
                    {
                        var missionToCommit = mission;
                        bool shouldCommit = false;

                        // The match uses mission.Id, but the dictionary is keyed by MissionID, so
                        // the two identifiers must not be mixed up.
                        if(missionToCommit.Id == id && !PlayerData.MissionSaves.ContainsKey(missionToCommit.MissionID))
                        {
                            shouldCommit = true;
                        }
                        else if(missionToCommit.HardcoreVersion != null)
                        {
                            missionToCommit = missionToCommit.HardcoreVersion;

                            if (missionToCommit.Id == id && !PlayerData.MissionSaves.ContainsKey(missionToCommit.MissionID))
                            {
                                shouldCommit = true;
                            }
                        }

                        if (shouldCommit)
                        {
                            var save = new MissionDataObject(missionToCommit.MissionID);
                            save.MissionCompletionState = MissionCompletionType.Completed;
                            // The ContainsKey check just above prevents Add from throwing on an
                            // existing key.
                            PlayerData.MissionSaves.Add(missionToCommit.MissionID, save);
                        }
                    }
                }
            }
        }
        
        // 1.? Somehow player has 999 value in openLevelIds on crash report
        if (PlayerData.openLevelIds.Contains(999))
        {
            Debug.Log("Player has incorrect value in openLevelId. Removing it.");
            PlayerData.openLevelIds.Remove(999);
        }
        
        //This is here just in case Game Controls Version gets incremented 
        if (SaveFileVersionIsOlderThan(GameManager.CurrentBundleVersionWithoutBuildNumber()))
        {
        }

        // for players who had an earlier version of the game
        PlayerData.saveVersion = GameManager.CurrentBundleVersionWithoutBuildNumber();

        // 1.7
        if (PlayerData.pendingAchievementPopups == null)
        {
            // From here on, each member an older save may lack is created empty so other code can
            // use it without null checks. Existing values are left as they are.
            PlayerData.pendingAchievementPopups = new ArrayList();
        }

        if (PlayerData.previousDailyChallenges == null)
        {
            PlayerData.previousDailyChallenges = new List<string>();
        }

        if (PlayerData.completedDailyChallenges == null)
        {
            PlayerData.completedDailyChallenges = new List<string>();
        }

        if (PlayerData.seenGuideItems == null)
        {
            PlayerData.seenGuideItems = new SerializableSet<string>();
        }
        if(PlayerData.completedDailyMissions == null)
        {
            PlayerData.completedDailyMissions = new SerializableSet<int>();
        }
        if(PlayerData.unlockedDailyMissions == null)
        {
            PlayerData.unlockedDailyMissions = new SerializableSet<int>();
        }
        
        if (PlayerData.seenPromotionItems == null)
        {
            PlayerData.seenPromotionItems = new SerializableDictionary<int, PromotionSeenData>();
        }

        if (PlayerData.gameTheme == null)
        {
            PlayerData.gameTheme = String.Empty;
        }

        // A negative count is clamped to 0.
        if (PlayerData.seenPromotionItemsCount < 0)
        {
            PlayerData.seenPromotionItemsCount = 0;
        }

        if (PlayerData.CompletedChestMissions == null)
        {
            PlayerData.CompletedChestMissions = new SerializableSet<int>();
        }

        if (PlayerData.coinpackPopupSequence == null)
        {
            PlayerData.coinpackPopupSequence = new PopupShowSequence();
        }

        if (PlayerData.unlockedEventMissions == null)
        {
            PlayerData.unlockedEventMissions = new SerializableSet<int>();
        }
        
        // just in case
        PlayerData.openCarIds.UnionWith(GlobalConstants.startCars);
    }

    // returns true if the "testVersion" is older than "olderThanVersion".
    // For example VersionIsOlderThan("1.4.2.1", "1.5") returns TRUE because "1.4.2.1" is older than "1.5".
    // For example VersionIsOlderThan("1.6.1", "1.5") returns FALSE because "1.6.1" is not older than "1.5".
    public static bool VersionIsOlderThan(string testVersion, string olderThanVersion)
    {
        // A null test version counts as older than anything. Only the first two dot-separated
        // parts are parsed, so "1.24.9" is not older than "1.24". Parts are compared as numbers,
        // so "1.9" is older than "1.24". A non-numeric part such as "b1" makes Int32.Parse throw.
        if (testVersion == null)
            return true;

        // olderThanVersion is null, and testVersion is not null, so all OK
        if (olderThanVersion == null)
            return false;

        string[] testVersionList = testVersion.Split('.');
        int testVersionMajor = testVersionList.Length > 0 ? Int32.Parse(testVersionList[0]) : 0;
        int testVersionMinor = testVersionList.Length > 1 ? Int32.Parse(testVersionList[1]) : 0;

        string[] olderThanVersionList = olderThanVersion.Split('.');
        int olderThanVersionMajor = olderThanVersionList.Length > 0 ? Int32.Parse(olderThanVersionList[0]) : 0;
        int olderThanVersionMinor = olderThanVersionList.Length > 1 ? Int32.Parse(olderThanVersionList[1]) : 0;

        if (testVersionMajor < olderThanVersionMajor)
            return true;

        if (testVersionMajor == olderThanVersionMajor && testVersionMinor < olderThanVersionMinor)
            return true;

        if (testVersionMajor == olderThanVersionMajor && testVersionMinor == olderThanVersionMinor)
            return false;   // Both version numbers are same -> not older

        // The method returns true only in the two earlier cases.
        return false;
    }

    public bool SaveFileVersionIsOlderThan(string testVersion)
    {
        // Data with no stored version is treated as older.
        if (PlayerData.saveVersion == null)
            return true;

        Debug.Log("PlayerData saveVersion " + PlayerData.saveVersion);
        // Unlike VersionIsOlderThan, this path goes through CompareVersion, which includes the
        // patch part. For example, a save of "1.24.1" tested against "1.24.2" gives -1, so the
        // result is true.
        int ret = CompareVersion(PlayerData.saveVersion, testVersion);

        return (ret < 0);
    }

    /// <summary>
    /// Returns -1, 0 or 1 after comparing major, minor and patch as integers. Missing parts count
    /// as 0, parts past the third are ignored, and any part starting with "b" is read as 0. For
    /// example, "1.30.b2" is compared as 1.30.0.
    /// </summary>
    public int CompareVersion(string myVersion, string versionToCompare)
    {
        /////////////////////////////
        //Handling of "beta" versioning string. 
        //Condition not needed at the moment, so some other management has to be done in case compare is needed like now
        ////////////////////////////
        
        string[] versionTextForSplitting = myVersion.Split('.');
        for (int i = 0; i < versionTextForSplitting.Length; i++)
        {
            string versionTextSplit = versionTextForSplitting[i];
            if (versionTextSplit.StartsWith("b"))
            {
                //Don't do any checking with "beta" string
                versionTextForSplitting[i] = "0";
            }
        }
        
        // Each part must parse as an integer once the "b" parts are zeroed, or Int32.Parse throws.
        int gameVersionMajor = versionTextForSplitting.Length > 0 ? Int32.Parse(versionTextForSplitting[0]) : 0;
        int gameVersionMinor = versionTextForSplitting.Length > 1 ? Int32.Parse(versionTextForSplitting[1]) : 0;
        int gameVersionPatch = versionTextForSplitting.Length > 2 ? Int32.Parse(versionTextForSplitting[2]) : 0;

        //Continue with cleaning of the "versionToCompare" string
        string[] versionTextForSplittingOtherVersion = versionToCompare.Split('.');
        for (int i = 0; i < versionTextForSplittingOtherVersion.Length; i++)
        {
            string versionTextSplit = versionTextForSplittingOtherVersion[i];
            if (versionTextSplit.StartsWith("b"))
            {
                //Don't do any checking with "beta" string
                versionTextForSplittingOtherVersion[i] = "0";
            }
        }
        
        int compareVersionMajor = versionTextForSplittingOtherVersion.Length > 0 ? Int32.Parse(versionTextForSplittingOtherVersion[0]) : 0;
        int compareVersionMinor = versionTextForSplittingOtherVersion.Length > 1 ? Int32.Parse(versionTextForSplittingOtherVersion[1]) : 0;
        int compareVersionPatch = versionTextForSplittingOtherVersion.Length > 2 ? Int32.Parse(versionTextForSplittingOtherVersion[2]) : 0;

        if (gameVersionMajor < compareVersionMajor)
            return -1;

        if (gameVersionMajor == compareVersionMajor && gameVersionMinor < compareVersionMinor)
            return -1;

        if (gameVersionMajor == compareVersionMajor && gameVersionMinor == compareVersionMinor && gameVersionPatch < compareVersionPatch)
            return -1;
        
        if (gameVersionMajor == compareVersionMajor && gameVersionMinor == compareVersionMinor && gameVersionPatch == compareVersionPatch)
            return 0;   // Both version numbers are same

        // Reached when the first version is newer in the first part that differs, for example
        // "1.25" against "1.24.9".
        return 1;
    }
    
    /// <summary>
    /// Returns whether given string is in allowed format for system versions (there should be maximum of two dots, like 1.24.2, and each dot has only a number between)
    /// </summary>
    /// <param name="version"></param>
    /// <returns></returns>
    public static bool IsVersionStringValid(string version)
    {
        string[] testVersion = version.Split('.');
        if (testVersion.Length < 1 || testVersion.Length > 3)
            return false;

        for (int i = 0; i < testVersion.Length; i++)
        {
            try
            {
                Int32.Parse(testVersion[i]);
            }
            catch (Exception)
            {
                return false;
            }

        }

        return true;
    }

    /// <summary>
    /// Each guard below reports an analytics error and returns without writing. The guards check,
    /// in order: missing data, a load that has not yet happened, a load in progress, fewer mission
    /// saves than were loaded, and a null MissionSaves.
    /// </summary>
    public void SaveGame()
    {
        if (PlayerData == null)
        {
            AnalyticsController.AnalyticsErrorEvent(ErrorSeverity.Error, "Playerdata was null when trying to save");
            return;
        }

        // Are these entirely unnecessary now? Don't think these have ever been out of sync.
        if (_saveFileIsLoaded == false)
        {
            AnalyticsController.AnalyticsErrorEvent(ErrorSeverity.Error, "Game tried to save before old file was loaded");
            return;
        }

        if (_loadingSaveFileIsInProgress)
        {
            AnalyticsController.AnalyticsErrorEvent(ErrorSeverity.Error, "Game tried to save while loading savefile");
            return;
        }

        if (PlayerData.MissionSaves != null) 
        {
            var completedMissionCount = PlayerData.MissionSaves.Count;
            if (completedMissionCount < _completedMissionsInLastSaveFile)
            {
                AnalyticsController.AnalyticsErrorEvent(ErrorSeverity.Error, "Mission progression has disappeared during gameplay session, saving is stopped");
                return;
            }
        }
        else
        {
            AnalyticsController.AnalyticsErrorEvent(ErrorSeverity.Error, "PlayerData.MissionSaves was null when trying to save, saving is stopped");
            return;
        }
        
        /////////////////////////////////////////////////////////////////////
        // IMPORTANT!!! Remember to increment version number,
        // if you change any data members!
        /////////////////////////////////////////////////////////////////////
        
        var timePlayed = Time.time - GameManager.Instance.lastPlaySessionTimeUpdate;
        // Adds the real time played since the last update in hours. For example, 1800 seconds adds
        // 0.5 hours. The marker is then reset so the next save adds only the new interval.
        PlayerData.statistics.TotalPlayTimeHours += timePlayed / 3600.0f;
        GameManager.Instance.lastPlaySessionTimeUpdate = Time.time;

        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            // Only UnauthorizedAccessException and IOException are caught, so any other exception,
            // such as a serialization failure, reaches the caller.
            FileStream file = new FileStream(Application.persistentDataPath + "/" + saveFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite, 4096, true);
            bf.Serialize(file, PlayerData);
            file.Close();
            Debug.Log("Data saved at: " + Application.persistentDataPath + "/" + saveFileName);

        }
        catch (UnauthorizedAccessException e)
        {
            Debug.LogError("Save error: " + e.Message);
        }
        catch (IOException e)
        {
            Debug.LogError("Save I/O error: " + e.Message);
        }
    }

    public void LoadGame()
    {
        // While this flag is set, SaveGame refuses to write. It is cleared before the legacy-file
        // save and again at the end.
        _loadingSaveFileIsInProgress = true;
        // Fixed absolute location of the legacy save file. It is checked for existence here and
        // read further down.
        var path = "/data/data/com.pribevik.driveahead/files/Documents/appData";
        if (File.Exists(path))
        {
            Debug.Log("Old save file exists at: " + path);
            oldSaveFileAvailable = true;
        }
        else
        {
            Debug.Log("Old save file does not exists at: " + path);
        }
        
        if (File.Exists(Application.persistentDataPath + "/" + saveFileName))
        {
            
            Debug.Log("Unity-version save file exists at: " + Application.persistentDataPath + "/" + saveFileName);
            newSaveFileAvailable = true;

            // The backup is made only while backup1 does not exist, so the first copy is kept and
            // never overwritten. A copy failure is logged and loading goes on.
            if (!File.Exists(Application.persistentDataPath + "/" + "backup1"))
            {
                //Backup file only once - first backup should contain all necessary data
                try
                {
                    File.Copy(Application.persistentDataPath + "/" + saveFileName, Application.persistentDataPath + "/" + "backup1");
                }
                catch (Exception)
                {
                    Debug.LogError("Save file backup failed");
                }
            }           
            
            // The current-format file is read with this formatter, while SaveGame writes it with
            // the standard BinaryFormatter.
            Utils.Binary.AheadBinaryFormatter bf = new Utils.Binary.AheadBinaryFormatter();
            try
            {
                using (FileStream file = File.Open(Application.persistentDataPath + "/" + saveFileName, FileMode.Open))
                {
                    PlayerData = (Serializer.PlayerDataObject)bf.Deserialize(file);
                    file.Close();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Save file load error: " + e.Message);
                // On failure PlayerData keeps its earlier value, which is null at startup, and the
                // rest of LoadGame is skipped, including the legacy merge and the mission-count
                // baseline.
                return;
            }

            // The loaded flags are set here so that the SaveGame call in the legacy branch below
            // passes its guards.
            _loadingSaveFileIsInProgress = false;
            _saveFileIsLoaded = true;
        
        }

        if(oldSaveFileAvailable)
        {
            Debug.Log("Load old save file at: " + path);
            // The legacy file is read whole and parsed by the separate PlayerDataDeserializer, not
            // by a formatter.
            var bytes = File.ReadAllBytes(path);
            Serializer.PlayerDataObject parsedData = new Serializer.
            PlayerDataDeserializer().DeserializeBytes(bytes);
            
            //Remove 0 from open cars and levels - bug in old save files
            if (parsedData.openCarIds.Contains(0))
            {
                // Id 0 is removed from each of the three owned sets.
                parsedData.openCarIds.Remove(0);
            }
            if (parsedData.openLevelIds.Contains(0))
            {
                parsedData.openLevelIds.Remove(0);
            }
            if (parsedData.openHelmetIds.Contains(0))
            {
                parsedData.openHelmetIds.Remove(0);
            }

            //All old players should have this save data!
            if (PlayerData == null)
            {
                // The legacy data is adopted whole only when no current-format file was loaded.
                // This also sets _loadedOldSaveFile, which SetupMissionPools checks.
                PlayerData = parsedData;
                _loadedOldSaveFile = true;
            }
            else
            {
                // This happens if new save file was loaded before (latest save) but old save data gives some new stuff (like
                // new car for achievement)
                PlayerData.openCarIds.UnionWith(parsedData.openCarIds);
                PlayerData.openLevelIds.UnionWith(parsedData.openLevelIds);
                PlayerData.openHelmetIds.UnionWith(parsedData.openHelmetIds);
            }
            
            // Both flags must be cleared before the SaveGame call below, or its guards would stop
            // the write in the current format.
            _loadingSaveFileIsInProgress = false;
            _saveFileIsLoaded = true;
                
            // Save immediately in new format
            SaveGame();
        }

        if (!oldSaveFileAvailable && !newSaveFileAvailable)
        {
            Debug.Log("No save file found at: " + Application.persistentDataPath+"/");
            //There was no save file at all
        }

        // Records the mission-count baseline that SaveGame checks against. It is 0 when there is
        // no data or no mission saves.
        if (PlayerData != null && PlayerData.MissionSaves != null)
        {
            _completedMissionsInLastSaveFile = PlayerData.MissionSaves.Count;
        }
        else
        {
            _completedMissionsInLastSaveFile = 0;
        }

        _loadingSaveFileIsInProgress = false;
        _saveFileIsLoaded = true;
    }

    public int GetBoltsCount()
    {
        return PlayerData.bolts;
    }

    public int GetCoinsCount()
    {
        return PlayerData.coins;
    }

    public void ReportDuplicateItem()
    {
    }

    /// <summary>
    /// Amounts are not checked, so any value is added as given. The analytics event always reports
    /// the source as duplicate_item.
    /// </summary>
    public void AddBolts(int amount, string sourceSpecification = "", string productId = "")
    {
        PlayerData.bolts += amount;

        GameManager.Instance.NotifyPlayerDataChange();

        List<KeyValuePair<string, Object>> parameters = new List<KeyValuePair<string, Object>>
        {
            new KeyValuePair<string, object>("type", "Bolts"),
            new KeyValuePair<string, object>("name", "Bolts"),
            new KeyValuePair<string, object>("amount", amount),
            new KeyValuePair<string, object>("reward_source", "duplicate_item"),
            new KeyValuePair<string, object>("reward_source_specification", sourceSpecification),
            new KeyValuePair<string, object>("reward_source_product_id", productId),
            new KeyValuePair<string, object>("was_duplicate", "false"),
            new KeyValuePair<string, object>("rarity", string.Empty),
            new KeyValuePair<string, object>("unlock_percentage", string.Empty)
        };

        AnalyticsController.GenericAnalyticsEvent("reward", parameters);
    }

    /// <summary>
    /// No balance check happens here, so callers must check first, as PurchaseContentItemWithBolts
    /// does. XP for analytics depends on rarity: Common gives 2, Rare 3, Legendary and Achievement
    /// 4, and the rest 0.
    /// </summary>
    public void SubstractBolts(int amount, string itemName = "", Rarity itemRarity = Rarity.None, string itemType = "")
    {
        PlayerData.bolts -= amount;
        GameManager.Instance.NotifyPlayerDataChange();

        int xpGained = 0;
        if (itemRarity == Rarity.Common)
            xpGained = 2;
        else if (itemRarity == Rarity.Rare)
            xpGained = 3;
        else if (itemRarity == Rarity.Legendary)
            xpGained = 4;
        else if (itemRarity == Rarity.Achievement)
            xpGained = 4;
        else if (itemRarity == Rarity.None)
            xpGained = 0;
        else if (itemRarity == Rarity.Boss)
            xpGained = 0;
        else if (itemRarity == Rarity.IAP)
            xpGained = 0;

        // amount_spent is sent as a negative number. For example, spending 150 bolts sends -150.
        List<KeyValuePair<string, Object>> parameters = new List<KeyValuePair<string, object>>
        {
            new KeyValuePair<string, object>("xp_gained", xpGained.ToString()),
            new KeyValuePair<string, object>("special_event_item", string.Empty),
            new KeyValuePair<string, object>("amount_spent", amount *-1),
            new KeyValuePair<string, object>("type_currency", "Bolts"),
            new KeyValuePair<string, object>("item_name", itemName),
            new KeyValuePair<string, object>("item_rarity", itemRarity.ToString()),
            new KeyValuePair<string, object>("item_type", itemType)
        };
        AnalyticsController.GenericAnalyticsEvent("virtual_payment", parameters);
    }

    public bool PlayerHasEnoughBolts(int price)
    {
        var boltCount = PlayerData.bolts;
        return boltCount >= price;
    }

    public bool PlayerHasEnoughCoins(int price)
    {
        return PlayerData.coins >= price;
    }

    /// <summary>
    /// These wrappers map onto PurchaseContentItemWithBolts. Arenas use ItemType.Level.
    /// </summary>
    public bool PurchaseCarWithBolts(int id)
    {
        return PurchaseContentItemWithBolts(ItemType.Car, id);
    }

    public bool PurchaseArenaWithBolts(int id)
    {
        return PurchaseContentItemWithBolts(ItemType.Level, id);
    }

    public bool PurchaseHelmetWithBolts(int id)
    {
        return PurchaseContentItemWithBolts(ItemType.Helmet, id);
    }

    public bool PlayerHasEnoughBoltsForContentItem(ItemType itemType, int id)
    {
        // The price comes from the item's content info, the same lookup the purchase uses.
        var contentInfoScriptable = ResourceManagerMono.Instance.GetContentInfoForItem(itemType, id);
        var price = contentInfoScriptable.GetBoltPrice();

        return PlayerHasEnoughBolts(price);
    }

    /// <summary>
    /// Returns false and changes nothing when bolts are short. Otherwise it takes the price and
    /// grants the item under the item type read from the content info. If the item is already
    /// owned, the grant pays duplicate bolts back.
    /// </summary>
    public bool PurchaseContentItemWithBolts(ItemType itemType, int id)
    {
        var contentInfoScriptable = ResourceManagerMono.Instance.GetContentInfoForItem(itemType, id);
        var price = contentInfoScriptable.GetBoltPrice();

        if (PlayerHasEnoughBolts(price))
        {
            SubstractBolts(price, contentInfoScriptable.NameKey, contentInfoScriptable.Rarity,
                contentInfoScriptable.ItemType.ToString());
            AddContentItemToPlayer(contentInfoScriptable.ItemType, id, "purchaseWithBolts");
            GameManager.Instance.NotifyPlayerDataChange();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Any type other than Car, Helmet or Level is ignored silently. A warning is logged on every
    /// call.
    /// </summary>
    public void AddContentItemToPlayer(ItemType contentItemType, int id, string source = "")
    {
        Debug.LogWarning("AddContentItemToPlayer");
        switch (contentItemType)
        {
            case ItemType.Car:
                AddCarToPlayer(id, source);
                break;
            case ItemType.Helmet:
                AddHelmetToPlayer(id, source);
                break;
            case ItemType.Level:
                AddArenaToPlayer(id, source);
                break;
        }
    }

    /// <summary>
    /// Any other item type logs an error and returns false.
    /// </summary>
    public bool PlayerHasContentItem(ItemType contentItemType, int id)
    {
        switch (contentItemType)
        {
            case ItemType.Car:
                return PlayerHasCar(id);
            case ItemType.Helmet:
                return PlayerHasHelmet(id);
            case ItemType.Level:
                return PlayerHasArena(id);
            default:
                Debug.LogError("ERROR! content item type " + contentItemType + " not defined, returning false");
                return false;
        }
    }

    public int GetPlayersCarCount()
    {
        return PlayerData.openCarIds.Count;
    }

    /// <summary>
    /// Counts owned items whose rarity matches one of the filters. An item counts once for each
    /// filter entry equal to its rarity, so passing the same rarity twice counts it twice. With no
    /// filters the result is 0. An unsupported item type logs an error and returns 0.
    /// </summary>
    public int GetPlayersContentItemCount(ItemType itemType, params Rarity[] rarityFilters)
    {
        int[] playerContentItemIds = null;
        var ownedItemCount = 0;
        switch (itemType)
        {
            case ItemType.Car:
                playerContentItemIds = new int[PlayerData.openCarIds.Count];
                // The owned set is copied into an array of its exact size, and the count loop runs
                // over that copy.
                PlayerData.openCarIds.CopyTo(playerContentItemIds);
                break;
            case ItemType.Helmet:
                playerContentItemIds = new int[PlayerData.openHelmetIds.Count];
                PlayerData.openHelmetIds.CopyTo(playerContentItemIds);
                break;
            case ItemType.Level:
                playerContentItemIds = new int[PlayerData.openLevelIds.Count];
                PlayerData.openLevelIds.CopyTo(playerContentItemIds);
                break;
            default:
                Debug.LogError("ERROR! Couldn't get player's content item count for content item type " +
                               itemType);
                return 0;
        }

        for (var i = 0; i < playerContentItemIds.Length; i++)
        {
            var id = playerContentItemIds[i];
            var contentInfoScriptable =
                ResourceManagerMono.Instance.GetContentInfoForItem(itemType, id);
            for (var j = 0; j < rarityFilters.Length; j++)
            {
                if (contentInfoScriptable.Rarity == rarityFilters[j])
                {
                    ownedItemCount++;
                }
            }
        }

        return ownedItemCount;
    }

    public int GetPlayersCarCount(params Rarity[] filters)
    {
        return GetPlayersContentItemCount(ItemType.Car, filters);
    }

    public int GetPlayersHelmetCount(params Rarity[] filters)
    {
        return GetPlayersContentItemCount(ItemType.Helmet, filters);
    }

    public int GetPlayersArenaCount(params Rarity[] filters)
    {
        return GetPlayersContentItemCount(ItemType.Level, filters);
    }

    /// <summary>
    /// A duplicate keeps the owned set unchanged and pays a bolt reward based on its rarity through
    /// AddBolts, which sends its own reward event and notification. A new car is added before its
    /// analytics event, so the unlock percentage it reports includes that car.
    /// </summary>
    public void AddCarToPlayer(int id, string source = "", string productId = "")
    {
        if (PlayerData.openCarIds.Contains(id))
        {
            var carContentInfo = ResourceManagerMono.Instance.GetCarContentInfo(id);
            var boltReward = RewardValues.GetDuplicateBoltReward(carContentInfo.Rarity);
            PlayerReceivedCar(id, true, source, productId);
            AddBolts(boltReward, carContentInfo.NameKey);
        }
        else
        {
            PlayerData.openCarIds.Add(id);
            PlayerReceivedCar(id, false, source, productId);
        }
        GameManager.Instance.NotifyPlayerDataChange();
    }

    /// <summary>
    /// Sends a reward event. The car's content info is looked up twice, once for the name and once
    /// for the rarity.
    /// </summary>
    private void PlayerReceivedCar(int id, bool duplicate, string source = "", string productId = "")
    {
        List<KeyValuePair<string, Object>> parameters = new List<KeyValuePair<string, object>>
        {
            new KeyValuePair<string, object>("type", "Car"),
            new KeyValuePair<string, object>("name", ResourceManagerMono.Instance.GetCarContentInfo(id).NameKey),
            new KeyValuePair<string, object>("amount", "1"),
            new KeyValuePair<string, object>("reward_source", source),
            new KeyValuePair<string, object>("reward_source_product_id", productId),
            new KeyValuePair<string, object>("was_duplicate", duplicate.ToString()),
            new KeyValuePair<string, object>("rarity", ResourceManagerMono.Instance.GetCarContentInfo(id).Rarity.ToString()),
            new KeyValuePair<string, object>("unlock_percentage",
                GetUnlockPercentageOfItemType(ItemType.Car).ToString())
        };
        AnalyticsController.GenericAnalyticsEvent("reward", parameters);
    }

    public bool PlayerHasCar(int id)
    {
        return PlayerData.openCarIds.Contains(id);
    }

    /// <summary>
    /// Gives owned count divided by the number of items unlockable by slot machine, IAP or
    /// achievement, times 100. For example, 12 of 48 gives 25. Any other item type keeps 0 over 1
    /// and returns 0.
    /// </summary>
    public float GetUnlockPercentageOfItemType(ItemType itemType)
    {
        var curValue = 0;
        var maxValue = 1;
        var curPercentage = 0f;

        if (itemType == ItemType.Car)
        {
            curValue = PlayerData.openCarIds.Count;
            maxValue = ResourceManagerMono.Instance
                .GetCarContentInfos(UnlockedBy.SlotMachine, UnlockedBy.IAP, UnlockedBy.Achievement).Length;
        }
        else if (itemType == ItemType.Level)
        {
            curValue = PlayerData.openLevelIds.Count;
            maxValue = ResourceManagerMono.Instance
                .GetArenaContentInfos(UnlockedBy.SlotMachine, UnlockedBy.IAP, UnlockedBy.Achievement).Length;
        }
        else if (itemType == ItemType.Helmet)
        {
            curValue = PlayerData.openHelmetIds.Count;
            maxValue = ResourceManagerMono.Instance
                .GetHelmetContentInfos(UnlockedBy.SlotMachine, UnlockedBy.IAP, UnlockedBy.Achievement).Length;
        }

        curPercentage = ((float) curValue / maxValue) * 100;
        return curPercentage;
    }

    /// <summary>
    /// Works like AddCarToPlayer for the level set. Duplicates pay rarity-based bolts, and a new
    /// arena is added before its analytics event is sent.
    /// </summary>
    public void AddArenaToPlayer(int id, string source = "", string productId = "")
    {
        if (PlayerData.openLevelIds.Contains(id))
        {
            var arenaContentInfo = ResourceManagerMono.Instance.GetArenaContentInfo(id);
            var boltReward = RewardValues.GetDuplicateBoltReward(arenaContentInfo.Rarity); 
            PlayerReceivedArena(id, true, source, productId);
            AddBolts(boltReward, arenaContentInfo.NameKey);
        }
        else
        {
            PlayerData.openLevelIds.Add(id);
            PlayerReceivedArena(id, false, source, productId);
        }
        GameManager.Instance.NotifyPlayerDataChange();
    }

    private void PlayerReceivedArena(int id, bool duplicate, string source = "", string productId = "")
    {
        List<KeyValuePair<string, Object>> parameters = new List<KeyValuePair<string, object>>
        {
            new KeyValuePair<string, object>("type", "Arena"),
            new KeyValuePair<string, object>("name", ResourceManagerMono.Instance.GetArenaContentInfo(id).NameKey),
            new KeyValuePair<string, object>("amount", "1"),
            new KeyValuePair<string, object>("reward_source", source),
            new KeyValuePair<string, object>("reward_source_product_id", productId),
            new KeyValuePair<string, object>("was_duplicate", duplicate.ToString()),
            new KeyValuePair<string, object>("rarity", ResourceManagerMono.Instance.GetArenaContentInfo(id).Rarity.ToString()),
            new KeyValuePair<string, object>("unlock_percentage",
                GetUnlockPercentageOfItemType(ItemType.Level).ToString())
        };

        AnalyticsController.GenericAnalyticsEvent("reward", parameters);
    }

    public bool PlayerHasArena(int id)
    {
        return PlayerData.openLevelIds.Contains(id);
    }

    /// <summary>
    /// Works like AddCarToPlayer for the helmet set. Duplicates pay rarity-based bolts, and a new
    /// helmet is added before its analytics event is sent.
    /// </summary>
    public void AddHelmetToPlayer(int id, string source = "", string productId = "")
    {
        if (PlayerData.openHelmetIds.Contains(id))
        {
            var helmetContentInfo = ResourceManagerMono.Instance.GetHelmetContentInfo(id);
            
            var boltReward = RewardValues.GetDuplicateBoltReward(helmetContentInfo.Rarity); 
            PlayerReceivedHelmet(id, true, source, productId);
            AddBolts(boltReward, helmetContentInfo.NameKey);
        }
        else
        {
            PlayerData.openHelmetIds.Add(id);
            PlayerReceivedHelmet(id, false, source, productId);
        }
        GameManager.Instance.NotifyPlayerDataChange();
    }

    private void PlayerReceivedHelmet(int id, bool duplicate, string source = "", string productId = "")
    {
        List<KeyValuePair<string, Object>> parameters = new List<KeyValuePair<string, object>>
        {
            new KeyValuePair<string, object>("type", "Helmet"),
            new KeyValuePair<string, object>("name", ResourceManagerMono.Instance.GetHelmetContentInfo(id).NameKey),
            new KeyValuePair<string, object>("amount", "1"),
            new KeyValuePair<string, object>("reward_source", source),
            new KeyValuePair<string, object>("reward_source_product_id", productId),
            new KeyValuePair<string, object>("was_duplicate", duplicate.ToString()),
            new KeyValuePair<string, object>("rarity", ResourceManagerMono.Instance.GetHelmetContentInfo(id).Rarity.ToString()),
            new KeyValuePair<string, object>("unlock_percentage",
                GetUnlockPercentageOfItemType(ItemType.Helmet).ToString())
        };

        AnalyticsController.GenericAnalyticsEvent("reward", parameters);
    }

    public bool PlayerHasHelmet(int id)
    {
        return PlayerData.openHelmetIds.Contains(id);
    }

    public int GetPlayersArenaCount()
    {
        return PlayerData.openLevelIds.Count;
    }

    public int GetPlayersHelmetCount()
    {
        return PlayerData.openHelmetIds.Count;
    }

    /// <summary>
    /// For each of the eight listed pool types, it finds or creates the saved pool and clamps its
    /// unlock counters to at least 1. It then overwrites the pool's display and unlock settings
    /// with the fixed values below. Next it fills each pool's missions from the stadium manager,
    /// removes saved pools that have no name, and completes the UnlockStadium achievement for every
    /// opened pool. It reads _loadedOldSaveFile, so it must run after LoadGame.
    /// </summary>
    public void SetupMissionPools()
    {
        Debug.Log("Setup mission pools");
        MissionPoolType[] poolTypes =
        {
            MissionPoolType.ClassicStadium,
            MissionPoolType.AliensStadium,
            MissionPoolType.MotordromeStadium,
            MissionPoolType.HalloweenStadium,
            MissionPoolType.ChristmasStadium,
            MissionPoolType.DinosaursStadium,
            MissionPoolType.RobotsStadium,
            MissionPoolType.SummerStadium
        };
        // Maps each listed type to its pool so that the missions can be filled in a second pass.
        var pools = new Dictionary<MissionPoolType, MissionPool>();

        if (PlayerData.missionPools == null)
        {
            PlayerData.missionPools = new ArrayList();
        }
        foreach (var type in poolTypes)
        {
            MissionPool pool = null;
            // Linear search in which the first saved pool with a matching id wins.
            foreach (MissionPool candidatePool in PlayerData.missionPools)
            {
                if (candidatePool.id == type)
                {
                    pool = candidatePool;
                    break;
                }
            }

            if (pool == null)
            {
                // A new pool gets only its id here. Its counters and settings are filled by the
                // steps that follow.
                pool = MissionPool.PoolWithAction(p => { p.id = type; });
                Debug.Log("Created mission pool");
                PlayerData.missionPools.Add(pool);
            }

            // The mission list is rebuilt on every call, so calling this again does not duplicate
            // missions.
            pool.missions = new List<RuntimeMission>();
            if (pool.missionsUnlocked <= 0)
            {
                pool.missionsUnlocked = 1;
            }
            if (pool.hardcoreMissionsUnlocked <= 0)
            {
                pool.hardcoreMissionsUnlocked = 1;
            }

            pools[type] = pool;
            if (pool.finishedMissionIds == null)
            {
                pool.finishedMissionIds = new SerializableSet<int>();
            }

            // The classic pool is always forced open and free, whatever was saved.
            if (pool.id == MissionPoolType.ClassicStadium) // POOL CLASSIC
            {
                pool.nameKey = "the_originals";
                pool.cardName = "Classic";
                
                Debug.Log(pool.nameKey);
                pool.lockOpened = true;
                pool.locked = false;
                pool.limitToOpen = 0;
                pool.unlockPrice = 0;
                // With adopted legacy data, finished missions are cleared for the classic, aliens,
                // motordrome and halloween pools only.
                if (_loadedOldSaveFile)
                {
                    /// Players should not keep their achievement values after save version change - changes logic behind achievements
                    pool.finishedMissionIds.Clear();
                }
                pool.scrollViewItemPrefabName = "Menus/PoolClassic";
                pool.menuBackgroundLevelID = 1; //Level id from which mission thumbnail is made
            }
            else if (pool.id == MissionPoolType.AliensStadium) //POOL ALIENS
            {
                pool.nameKey = "aliens_vs_army";
                pool.cardName = "Aliens";
                
                Debug.Log(pool.nameKey);
                // limitToOpen and unlockPrice are rewritten on each call, so saved values are
                // replaced. ApplySaveDataVersionFixes sums unlockPrice of opened pools when it
                // recounts keys.
                pool.limitToOpen = 5;
                pool.unlockPrice = 5;
                if (_loadedOldSaveFile)
                {
                    pool.finishedMissionIds.Clear();
                }
                pool.scrollViewItemPrefabName = "Menus/PoolAliens";
                pool.menuBackgroundLevelID = 41;
            }
            else if (pool.id == MissionPoolType.MotordromeStadium) //POOL MOTORDROME
            {
                pool.nameKey = "motordrome";
                pool.cardName = "Motordrome";
                
                Debug.Log(pool.nameKey);
                pool.limitToOpen = 30;
                pool.unlockPrice = 20;
                if (_loadedOldSaveFile)
                {
                    pool.finishedMissionIds.Clear();
                }
                pool.scrollViewItemPrefabName = "Menus/PoolMotordrome";
                pool.menuBackgroundLevelID = 52;
            }
            else if (pool.id == MissionPoolType.HalloweenStadium) // POOL HALLOWEEN
            {
                pool.nameKey = "halloween";
                pool.cardName = "Halloween";
                pool.musicFile = "inordered";
                
                Debug.Log(pool.nameKey);
                pool.limitToOpen = 0;
                pool.unlockPrice = 10;
                if (_loadedOldSaveFile)
                {
                    pool.finishedMissionIds.Clear();
                }
                pool.scrollViewItemPrefabName = "Menus/PoolHalloween";
                pool.menuBackgroundLevelID = 54;
            }
            else if (pool.id == MissionPoolType.ChristmasStadium) // POOL XMAS
            {
                pool.nameKey = "winter";
                pool.cardName = "Christmas";
                pool.musicFile = "spinich";
                
                Debug.Log(pool.nameKey);
                pool.limitToOpen = 30;
                pool.unlockPrice = 20;
                pool.scrollViewItemPrefabName = "Menus/PoolChristmas";
                pool.menuBackgroundLevelID = 61;
            }
            else if (pool.id == MissionPoolType.DinosaursStadium) //POOL DINO
            {
                pool.nameKey = "dinosaurs";
                pool.cardName = "Dinosaurs";
                pool.musicFile = "rage";
                
                Debug.Log(pool.nameKey);
                pool.limitToOpen = 30;
                pool.unlockPrice = 5;
                pool.scrollViewItemPrefabName = "Menus/PoolDinosaurs";
                pool.menuBackgroundLevelID = 77;
            }
            else if (pool.id == MissionPoolType.RobotsStadium) // P00L ROBOT STADIUM
            {
                pool.nameKey = "robots";
                pool.cardName = "Robots";
                pool.musicFile = "robots_theme";
                
                pool.limitToOpen = 35;
                pool.unlockPrice = 20;
                pool.scrollViewItemPrefabName = "Menus/PoolRobots";
                pool.menuBackgroundLevelID = 98;
            }
            else if (pool.id == MissionPoolType.SummerStadium) // POOL SUMMER
            {
                pool.nameKey = "summer_islands";
                pool.cardName = "Summer";
                
                Debug.Log(pool.nameKey);
                pool.musicFile = "dubustar";
                pool.limitToOpen = 0;
                pool.unlockPrice = 5;
                pool.scrollViewItemPrefabName = "Menus/PoolSummer";
                pool.menuBackgroundLevelID = 137;
            }
        }

        foreach (MissionPoolType poolKey in pools.Keys)
        {
            MissionPool pool = pools[poolKey];
            // Missions come from the stadium manager, so MissionManager must already be set up
            // when this runs.
            var missions = MissionManager.Instance.StadiumManager.GetStadiumMissions(poolKey);

            foreach (RuntimeMission mission in missions)
            {
                pool.missions.Add(mission);
            }
        }

        // The list is walked backwards so that RemoveAt does not shift entries that have not been
        // checked yet. Every listed type gets a nameKey above, so only unlisted saved pools
        // without a name are removed.
        for (var i = PlayerData.missionPools.Count - 1; i >= 0; i--)
        {
            var candidatePool = (MissionPool) PlayerData.missionPools[i];
            //HOX: this is done in case names or prices are changed. Pools have been saved in gamedatau so if new names or prices are given, mission pool is not loaded and changes are not seen until there is a reinstall.
            //Possible variables needing change : nameKey, unlockPrice
            if (candidatePool.nameKey == null)
            {
                PlayerData.missionPools.RemoveAt(i);
            }
        }

       
        //Do this quick check, just in case MissionPool.UnlockMissions doesn't catch up the achievement count 
        foreach (MissionPool pool in PlayerData.missionPools)
        {
            // Every opened pool reports its stadium unlock on every call, keyed by the pool type's
            // integer value.
            if (pool.lockOpened)
            {
                GameManager.Instance.AchievementManager.CompleteAchievementType(AchievementManager.AchievementType
                    .UnlockStadium, (int) pool.id);
            }
        } 
        
    }
    
    public SaleIAP GetSaleIapObject()
    {
        return PlayerData.saleIAP;
    }
    
    public DailyReward GetDailyRewardObject()
    {
        return PlayerData.dailyReward;
    }

    public void SetBossCars(int[] cars)
    {
        // Stores the array reference as given and saves right away.
        PlayerData.selectedBossCars = cars;        
        SaveGame();
    }

    public int[] GetBossCars()
    {
        // Anything other than exactly four stored ids falls back to the default set of four.
        if (PlayerData.selectedBossCars != null && PlayerData.selectedBossCars.Length == 4)
        {
            return PlayerData.selectedBossCars;
        }
        else
        {
            return new int[] {7,8,9,11}; //Backfang, Outrage, Razer, Backfire
        }
    }

    /// <summary>
    /// Resets raid boss status to zero, and makes boss available in menu UI.
    /// </summary>
    public void RaidBossDefeated()
    {
        // Each access to RaidBossInfo runs the property getter, which may fetch remote data before
        // the reset.
        RaidBossInfo.ResetBossStatus();
        SaveGame();
    }

    /// <summary>
    /// Sets raid boss as not available and stamps current time to be the time of when boss is available next.
    /// </summary>
    public void SetRaidBossUnavailable()
    {
        // The property is read twice here, and both reads return the object stored in PlayerData,
        // so both changes are saved.
        RaidBossInfo.available = false;
        RaidBossInfo.IncreaseBossAvailableTime();
        SaveGame();
    }

    /// <summary>
    /// Polls every 2 real-time seconds until remote settings are loaded, then stops if this event's
    /// analytics were already sent. Otherwise it waits for a valid server time. Once the event's
    /// end date has passed, it sends one summary event and sets analyticsSent, which reaches disk
    /// on the next SaveGame call.
    /// </summary>
    private IEnumerator HandleRaidBossAnalytics()
    {
        while (!RemoteSettingsManager.Instance.RemoteSettingsLoaded)
        {
            yield return new WaitForSecondsRealtime(2f);
        }

        var bossInfo = RaidBossInfo;
        if (bossInfo.analyticsSent)
        {
            yield break;
        }

        DateTime timeNow = DateTime.MinValue;
        // The wait comes before each read, so there is always at least one 2-second delay.
        // DateTime.MinValue means the server time is not yet known.
        while (timeNow == DateTime.MinValue)
        {
            yield return new WaitForSecondsRealtime(2f);
            timeNow = GameManager.Instance.TimeManager.GetServerTime();
        }

        if (timeNow > RemoteSettingsManager.Instance.RaidBossEndDate)
        {
            int attainedStage = bossInfo.stage;
            if (bossInfo.completionCount > 0)
            {
                // A boss defeated at least once is reported at the final stage count instead of
                // its current stage.
                attainedStage = bossInfo.StageCount;
            }

            List<KeyValuePair<string, Object>> parameters = new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>("Event_id", bossInfo.eventID),
                new KeyValuePair<string, object>("Attained_stage", attainedStage),
                new KeyValuePair<string, object>("Completion_count", bossInfo.completionCount),
                new KeyValuePair<string, object>("Tickets_left", PlayerData.eventCurrency),
                new KeyValuePair<string, object>("Tickets_used", bossInfo.ticketsUsed)
            };
            AnalyticsController.GenericAnalyticsEvent("RaidBossEventFinished", parameters);
            bossInfo.analyticsSent = true;
        }
    }

    /// <summary>
    /// Returns whether user has passed all tutorial steps (but not necessarily boss race successfully)
    /// </summary>
    /// <returns></returns>
    public bool IsTutorialCompleted()
    {
        // Reads a PlayerPrefs flag in which 1 means completed. A missing key reads as 0, which
        // gives false.
        int isTutorialCompleted = PlayerPrefs.GetInt("tutorialCompleted", 0);
        return isTutorialCompleted == 1;
    }
    

    /// <summary>
    /// Returns the current step of tutorial. If tutorial is completed this returns FeatureIntroduction step!
    /// </summary>
    /// <returns></returns>
    public TutorialSteps.Steps GetCurrentTutorialStep()
    {
        // The stored integer is cast to a step. A missing key gives step 0.
        return (TutorialSteps.Steps) PlayerPrefs.GetInt("tutorialStep", 0);
    }

    public bool CanBeFirstClassicWinOfDay()
    {
        var currentTime = GameManager.Instance.GetServerOrDeviceTime();
        // With no stored date, DateTime.MinValue is used, and its date never equals today, so the
        // first call returns true. The value is stored and parsed as text in the current culture.
        var winTimeString = PlayerPrefs.GetString("firstClassicWinOfDayDate", DateTime.MinValue.ToString());
        var winTime = Convert.ToDateTime(winTimeString);
        // Only the calendar date is compared. For example, a win at 23:50 and a check at 00:05
        // fall on different dates, which gives true.
        if (currentTime.Date != winTime.Date)
        {
            return true;
        }

        return false;
    }

    public void SetFirstClassicWinDate()
    {
        // Writes only the first time on a given date, so later wins that day keep the earlier
        // stamp.
        if (!CanBeFirstClassicWinOfDay())
        {
            return;
        }

        PlayerPrefs.SetString("firstClassicWinOfDayDate", GameManager.Instance.GetServerOrDeviceTime().ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Increases time when event ad item is next available.
    /// </summary>
    /// <param name="hours"></param>
    public void IncreaseEventAdAvailableTime(int hours = 24)
    {
        // Sets the next time the event ad item becomes available. For example, a current time of
        // 10:00 with 24 hours gives 10:00 the next day.
        var currentServerTime = GameManager.Instance.GetServerOrDeviceTime();

        //DEBUG: allow faster progress for debug builds
        if (Debug.isDebugBuild)
        {
            // Development builds always wait 1 minute and ignore the hours argument.
            currentServerTime = currentServerTime.AddMinutes(1);
        }
        else
        {
            currentServerTime = currentServerTime.AddHours(hours);
        }

        PlayerData.eventTicketAdAvailableTime = currentServerTime;
        
        Instance.SaveGame();
    }
    
    public DateTime GetEventAdAvailableTime()
    {
        return PlayerData.eventTicketAdAvailableTime;
    }

    /// <summary>
    /// Moves initial tickets availability to beginning of next month 
    /// </summary>
    public void MoveInitialTicketAvailableTimeToNextMonth()
    {
        var currentTime = GameManager.Instance.GetServerOrDeviceTime();
        // Gives midnight on the first day of the next month. For example, 17 March 15:30 becomes 1
        // April 00:00, and AddMonths carries December over to January of the next year.
        var endOfMonth = new DateTime(currentTime.Year, currentTime.Month, 1 /*first day of month*/ ).AddMonths(1);
        PlayerData.eventInitialTicketsAvailableTime = endOfMonth;
        
        Instance.SaveGame();
    }
    
    /// <summary>
    /// Returns time starting when initial tickets are available to use
    /// </summary>
    /// <returns></returns>
    public DateTime GetEventInitialTicketsAvailableTime()
    {
        return PlayerData.eventInitialTicketsAvailableTime;
    }
}
