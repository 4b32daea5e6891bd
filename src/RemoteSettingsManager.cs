/*
 * Holds raid boss, event calendar, bobblehead message and game-over offer settings. It starts from
 * defaults set in OnAwake, which Unity Remote Settings values then overwrite. Start subscribes
 * OnRemoteSettingsUpdated to RemoteSettings.Updated and forces a fetch. The handler reads each key
 * only if it exists, so a missing key logs an error and keeps the earlier value. Comma lists
 * become int arrays and semicolon lists become a translation dictionary; a malformed value falls
 * back to the previous one. Raid boss values stay private and reach callers through
 * FetchRaidBossInfo, which copies them into a RaidBossInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class RemoteSettingsManager : SingletonBase<RemoteSettingsManager> {
    /// <summary>
    /// Becomes true after the first full pass of OnRemoteSettingsUpdated, even if every key was
    /// missing or rejected. Nothing here sets it back to false.
    /// </summary>
    public bool RemoteSettingsLoaded { get; private set; }

    /// <summary>
    /// The defaults put the start at the latest possible date and the end at the earliest. Until
    /// remote dates arrive, no moment is both on or after the start and on or before the end.
    /// </summary>
    public DateTime RaidBossStartDate { get; private set; }
    public DateTime RaidBossEndDate { get; private set; }

    /// <summary>
    /// Stays -1 until a remote RaidBossEventID is read.
    /// </summary>
    public int RaidBossEventID { get; private set; }

    private string _raidBossName;
    private int _raidBossStageCount;
    private int _raidBossCoinLoot;
    private int[] _raidBossMissionIds;
    /// <summary>
    /// Indexed by info.stage in FetchRaidBossInfo to pick the current stage's health.
    /// </summary>
    private int[] _raidBossStageHealths;
    private int[] _raidBossWaitMinutesPerStage;
    private int _raidBossLootCar;
    private int _raidBossLootHelmet;
    private int _raidBossInitialTickets;
    private int _raidBossAdTicketReward;
    private int[] _raidBossPlayCostPerStage;
    private int _raidbossMinutesBetweenAds;

    public int GameOverOfferShowEveryNth { get; private set; }
    public int GameOverOfferViewTime { get; private set; }

    public Dictionary<string, string> BobbleheadCloudMessage { get; private set; }
    public string BobbleheadCloudMessageGuideName { get; private set; }
    public int BobbleheadCloudMessagePriority { get; private set; }
    public bool BobbleheadCloudMessageActive { get; private set; }

    public int EventCalendarMultiplayerMatchPrize { get; private set; }
    public int EventCalendarOpeningPrizeFutureIncrease { get; private set; }
    public int EventCalendarOpeningPrizePastDay { get; private set; }
    public int EventCalendarOpeningPrizePresentDay { get; private set; }
    public int EventCalendarHoursBetweenAds { get; private set; }
    public int EventCalendarTicketsFromAd { get; private set; }
    public int EventCalendarInitialTickets { get; private set; }

    protected override void OnAwake() {
        Debug.Log("Remote settings OnAwake");

        RaidBossStartDate = DateTime.MaxValue;
        RaidBossEndDate = DateTime.MinValue;
        RaidBossEventID = -1;
        _raidBossName = string.Empty;
        _raidBossStageCount = 4; // Maximum of four boss stages currently. Stages 1-4
        _raidBossCoinLoot = 5000;
        _raidBossMissionIds = new int[] { 30001, 30002, 30003, 30004 };
        _raidBossStageHealths = new int[] { 20, 25, 25, 30 };
        _raidBossWaitMinutesPerStage = new int[] { 60, 120, 180, 240 };
        _raidBossLootCar = -1;
        _raidBossLootHelmet = -1;
        _raidBossInitialTickets = 12;
        _raidBossAdTicketReward = 3;
        _raidBossPlayCostPerStage = new int[] { 2, 2, 2, 2 }; // Remember to update this if the _raidBossStageCount is increased!
        _raidbossMinutesBetweenAds = 3;

        EventCalendarMultiplayerMatchPrize = 1;
        EventCalendarOpeningPrizeFutureIncrease = 1;
        EventCalendarOpeningPrizePastDay = 4;
        EventCalendarOpeningPrizePresentDay = 2;
        EventCalendarHoursBetweenAds = 8;
        EventCalendarTicketsFromAd = 4;
        EventCalendarInitialTickets = 12;

        // Starts as an empty dictionary rather than null, so lookups work before any remote
        // message loads.
        BobbleheadCloudMessage = new Dictionary<string, string>();
        BobbleheadCloudMessageGuideName = string.Empty;
        BobbleheadCloudMessagePriority = 50;
        BobbleheadCloudMessageActive = false;
        GameOverOfferShowEveryNth = 1;
        GameOverOfferViewTime = 10;
    }

    private void Start() {
        Debug.Log("Remote settings start");

        // The handler is attached before the forced fetch, so the Updated event that the fetch
        // raises reaches OnRemoteSettingsUpdated.
        RemoteSettings.Updated += OnRemoteSettingsUpdated;
        RemoteSettings.ForceUpdate();
    }

    private void OnRemoteSettingsUpdated() {
        Debug.Log("Got remote settings");

        string key = "RaidBossStartTime";
        if (CheckRemoteSetting(key)) {
            string dateString = RemoteSettings.GetString(key, string.Empty);
            DateTime dt;

            // The string must match the pattern exactly in invariant culture: four-digit year,
            // two-digit month and day, and 24-hour time. DateTimeStyles.None applies no time zone
            // conversion. If parsing fails, the earlier date stays.
            if (DateTime.TryParseExact(dateString, "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture,
                DateTimeStyles.None, out dt)) {
                RaidBossStartDate = dt;
            } else {
                Debug.LogError("#RemoteSettings: value for 'RaidBossStartTime' (" + dateString + ") is not in an acceptable format");
            }
        }

        // Parsed the same way as the start time; a bad value keeps the earlier end date.
        key = "RaidBossEndTime";
        if (CheckRemoteSetting(key)) {
            string dateString = RemoteSettings.GetString(key, string.Empty);
            DateTime dt;

            if (DateTime.TryParseExact(dateString, "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture,
                DateTimeStyles.None, out dt)) {
                RaidBossEndDate = dt;
            } else {
                Debug.LogError("#RemoteSettings: value for 'raidBossEndTime' (" + dateString + ") is not in an acceptable format");
            }
        }

        key = "RaidBossEventID";
        if (CheckRemoteSetting(key)) {
            // From here on, each GetInt, GetString or GetBool passes the current value as its
            // fallback argument.
            RaidBossEventID = RemoteSettings.GetInt(key, RaidBossEventID);
        }

        key = "RaidBossName";
        if (CheckRemoteSetting(key)) {
            _raidBossName = RemoteSettings.GetString(key, _raidBossName);
        }

        // The stage count and the per-stage arrays are read independently. Nothing here resizes
        // the arrays to match the count.
        key = "RaidBossStageCount";
        if (CheckRemoteSetting(key)) {
            _raidBossStageCount = RemoteSettings.GetInt(key, _raidBossStageCount);
        }

        key = "RaidBossCoinLoot";
        if (CheckRemoteSetting(key)) {
            _raidBossCoinLoot = RemoteSettings.GetInt(key, _raidBossCoinLoot);
        }

        // Remote key names do not always match the field names: RaidBossMissions,
        // WaitMinutesPerStage and RaidBossCarLoot feed _raidBossMissionIds,
        // _raidBossWaitMinutesPerStage and _raidBossLootCar.
        key = "RaidBossMissions";
        if (CheckRemoteSetting(key)) {
            _raidBossMissionIds = RemoteStringToIntArray(key, _raidBossMissionIds);
        }

        key = "RaidBossStageHealths";
        if (CheckRemoteSetting(key)) {
            _raidBossStageHealths = RemoteStringToIntArray(key, _raidBossStageHealths);
        }

        key = "WaitMinutesPerStage";
        if (CheckRemoteSetting(key)) {
            _raidBossWaitMinutesPerStage = RemoteStringToIntArray(key, _raidBossWaitMinutesPerStage);
        }

        key = "RaidBossPlayCostPerStage";
        if (CheckRemoteSetting(key)) {
            _raidBossPlayCostPerStage = RemoteStringToIntArray(key, _raidBossPlayCostPerStage);
        }

        key = "RaidBossCarLoot";
        if (CheckRemoteSetting(key)) {
            _raidBossLootCar = RemoteSettings.GetInt(key, _raidBossLootCar);
        }

        key = "RaidBossHelmetLoot";
        if (CheckRemoteSetting(key)) {
            _raidBossLootHelmet = RemoteSettings.GetInt(key, _raidBossLootHelmet);
        }

        key = "RaidBossInitialTickets";
        if (CheckRemoteSetting(key)) {
            _raidBossInitialTickets = RemoteSettings.GetInt(key, _raidBossInitialTickets);
        }

        key = "RaidBossAdTicketReward";
        if (CheckRemoteSetting(key)) {
            _raidBossAdTicketReward = RemoteSettings.GetInt(key, _raidBossAdTicketReward);
        }

        key = "RaidBossMinutesBetweenAds";
        if (CheckRemoteSetting(key)) {
            _raidbossMinutesBetweenAds = RemoteSettings.GetInt(key, _raidbossMinutesBetweenAds);
        }

        key = "BobbleheadCloudMessage";
        if (CheckRemoteSetting(key)) {
            // A valid remote value replaces the whole dictionary rather than merging into it.
            BobbleheadCloudMessage = RemoteStringToTranslationDict(key, BobbleheadCloudMessage);
        }

        key = "BobbleheadCloudMessageGuideName";
        if (CheckRemoteSetting(key)) {
            BobbleheadCloudMessageGuideName = RemoteSettings.GetString(key, BobbleheadCloudMessageGuideName);
        }

        key = "BobbleheadCloudMessagePriority";
        if (CheckRemoteSetting(key)) {
            BobbleheadCloudMessagePriority = RemoteSettings.GetInt(key, BobbleheadCloudMessagePriority);
        }

        key = "BobbleheadCloudMessageActive";
        if (CheckRemoteSetting(key)) {
            BobbleheadCloudMessageActive = RemoteSettings.GetBool(key, BobbleheadCloudMessageActive);
        }

        key = "EventCalendarMultiplayerMatchPrize";
        if (CheckRemoteSetting(key)) {
            EventCalendarMultiplayerMatchPrize = RemoteSettings.GetInt(key, EventCalendarMultiplayerMatchPrize);
        }

        key = "EventCalendarOpeningPrizeFutureIncrease";
        if (CheckRemoteSetting(key)) {
            EventCalendarOpeningPrizeFutureIncrease = RemoteSettings.GetInt(key, EventCalendarOpeningPrizeFutureIncrease);
        }

        key = "EventCalendarOpeningPrizePastDay";
        if (CheckRemoteSetting(key)) {
            EventCalendarOpeningPrizePastDay = RemoteSettings.GetInt(key, EventCalendarOpeningPrizePastDay);
        }

        key = "EventCalendarOpeningPrizePresentDay";
        if (CheckRemoteSetting(key)) {
            EventCalendarOpeningPrizePresentDay = RemoteSettings.GetInt(key, EventCalendarOpeningPrizePresentDay);
        }

        key = "EventCalendarHoursBetweenAds";
        if (CheckRemoteSetting(key)) {
            EventCalendarHoursBetweenAds = RemoteSettings.GetInt(key, EventCalendarHoursBetweenAds);
        }

        key = "EventCalendarTicketsFromAd";
        if (CheckRemoteSetting(key)) {
            EventCalendarTicketsFromAd = RemoteSettings.GetInt(key, EventCalendarTicketsFromAd);
        }

        key = "EventCalendarInitialTickets";
        if (CheckRemoteSetting(key)) {
            EventCalendarInitialTickets = RemoteSettings.GetInt(key, EventCalendarInitialTickets);
        }

        key = "GameOverOfferShowEveryNth";
        if (CheckRemoteSetting(key)) {
            GameOverOfferShowEveryNth = RemoteSettings.GetInt(key, GameOverOfferShowEveryNth);
        }

        key = "GameOverOfferViewTime";
        if (CheckRemoteSetting(key)) {
            GameOverOfferViewTime = RemoteSettings.GetInt(key, GameOverOfferViewTime);
        }

        RemoteSettingsLoaded = true;
    }

    /// <summary>
    /// A missing key is logged as an error on every update pass, not only the first.
    /// </summary>
    private bool CheckRemoteSetting(string key) {
        if (!RemoteSettings.HasKey(key)) {
            Debug.LogError("RemoteSettings does not have the key " + key);
            return false;
        } else {
            return true;
        }
    }

    /// <summary>
    /// Splits on commas, then trims and parses each part. If any part fails, the whole result falls
    /// back to defaultValue. For example, "20, 25,30" gives {20, 25, 30}, but "1,2," fails at index
    /// 2 on the empty part and returns the default. An empty value also returns the default.
    /// </summary>
    private int[] RemoteStringToIntArray(string key, int[] defaultValue) {
        string raw = RemoteSettings.GetString(key, string.Empty);

        if (string.IsNullOrEmpty(raw)) {
            return defaultValue;
        }

        string[] rawArray = raw.Split(',');
        int[] result = new int[rawArray.Length];
        bool convertSuccess = true;

        for (int i=0; i<rawArray.Length; i++) {
            // The out argument writes each parsed number straight into result, so no separate copy
            // step is needed.
            if (int.TryParse(rawArray[i].Trim(), out result[i])) {
                continue;
            } else {
                convertSuccess = false;
                Debug.LogError("#RemoteSettings: unable to parse csv string to int array (key:" + key +
                    ", index " + i + ", value " + rawArray[i] + ")");
                break;
            }
        }

        // A partly filled result is discarded, so the stored array changes only when every element
        // parses.
        return convertSuccess ? result : defaultValue;
    }

    /// <summary>
    /// Parses "key_text;key_text" pairs into a dictionary. Entries without exactly one underscore
    /// or with an empty side are logged and skipped. A repeated key keeps its last value.
    /// </summary>
    private Dictionary<string, string> RemoteStringToTranslationDict(string key, Dictionary<string, string> defaultValue) {
        string raw = RemoteSettings.GetString(key, string.Empty);

        if (string.IsNullOrEmpty(raw)) {
            return defaultValue;
        }

        // Only an empty raw value returns defaultValue. If every entry is invalid, the result is
        // an empty dictionary. For example, "en_Hello;fi_Hei" maps en to Hello and fi to Hei.
        Dictionary<string, string> dict = new Dictionary<string, string>();
        string[] strArr = raw.Split(';');

        for (int i=0; i<strArr.Length; i++) {
            // A trailing semicolon leaves an empty final entry, which splits into one part and is
            // logged as invalid.
            string[] translation = strArr[i].Split('_');

            if (translation.Length == 2 && !string.IsNullOrEmpty(translation[0]) && !string.IsNullOrEmpty(translation[1])) {
                dict[translation[0]] = translation[1];
            } else {
                Debug.LogError("#RemoteSettings: Invalid translation found at RemoteStringToTranslationDict() for key " + key + " at index " + i);
            }
        }

        return dict;
    }

    /// <summary>
    /// A null info is ignored. The arrays are handed over by reference, so info shares them with
    /// this manager. A later remote update gives the manager new arrays, and info keeps the old
    /// ones until it is fetched again.
    /// </summary>
    public void FetchRaidBossInfo(RaidBossInfo info) {
        if (info == null) {
            return;
        }

        info.eventID = RaidBossEventID;
        info.Name = _raidBossName;
        info.StageCount = _raidBossStageCount;
        info.LootCoins = _raidBossCoinLoot;
        info.RaidBossMissionIds = _raidBossMissionIds;
        info.RaidBossStageHealths = _raidBossStageHealths;
        info.WaitMinutesPerStage = _raidBossWaitMinutesPerStage;
        // info.stage must already be set and is used directly as the index. With the default
        // healths, stage 2 gives 25, and stage 4 or more throws IndexOutOfRangeException.
        info.MaxHealth = _raidBossStageHealths[info.stage];
        info.LootCar = _raidBossLootCar;
        info.LootHelmet = _raidBossLootHelmet;
        info.RaidBossInitialTickets = _raidBossInitialTickets;
        info.RaidBossAdTicketReward = _raidBossAdTicketReward;
        info.RaidBossPlayCostPerStage = _raidBossPlayCostPerStage;
        info.RaidBossMinutesBetweenAds = _raidbossMinutesBetweenAds;
    }
}
