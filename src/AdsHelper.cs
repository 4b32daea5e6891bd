/*
 * Routes the game's ad requests to one ad network and turns that network's callbacks into rewards,
 * analytics events and audio changes. Start builds the network list and initializes each entry,
 * and ActiveNetwork always uses the first entry. Each Show method stores the pending reward in
 * fields, mutes audio, logs an "opened" event and passes its own reward, failure and closed
 * handlers to the network, which calls them later. The closed handlers restore audio and log a
 * "viewed" event. The reward handlers read the fields set by the most recent Show call, so a
 * second Show before the first finishes overwrites them.
 */
using UnityEngine;
using Mc.Ads;
using System;
using System.Collections.Generic;

#pragma warning disable CS0618 // Type or member is obsolete

public class AdsHelper : SingletonBase<AdsHelper>
{
    public delegate void RewardedAdClosedDelegate();
    /// <summary>
    /// Raised at the end of the shared rewarded-ad close handling, after the ad_viewed analytics
    /// event. Ticket ads raise it too, because they use the same AdClosed handler.
    /// </summary>
    public event RewardedAdClosedDelegate RewardedAdClosed;

    public delegate void InterstitialClosedDelegate();
    /// <summary>
    /// Static, unlike RewardedAdClosed, so subscribers need no instance. It is raised from
    /// IntersitialClosed before the flying-coin animation plays.
    /// </summary>
    public static event InterstitialClosedDelegate InterstitialClosed;

    /// <summary>
    /// Incremented in MyRewardedVideoAdOpenedEvent, so it counts rewarded and ticket ads when they
    /// open, not when they finish.
    /// </summary>
    public int AdsWatchedThisSession
    {
        get;
        set;
    }

    /// <summary>
    /// Depends only on the connectivity reported by the TimeManager. The Show methods do not check
    /// it; they check ad readiness instead.
    /// </summary>
    public bool CanShowAds
    {
        get
        {
            return SingletonBase<GameManager>.Instance.TimeManager.HasInternetConnectivity();
        }
    }

    /// <summary>
    /// Set by ShowRewardedAd and ShowInterstitial, then read when the network callbacks arrive, to
    /// pick the reward and fill the analytics payload. ShowTicketAd leaves it unchanged, so a
    /// ticket ad's close event reports whatever type was set last.
    /// </summary>
    private Utils.AdRewardType _currentAdRewardType;
    private int _ticketReward = 0;
    /// <summary>
    /// The coins to grant. When the reward is given, this field is multiplied in place by the
    /// reward multiplier, so afterwards it holds the multiplied amount.
    /// </summary>
    private int _coinReward = 0;
    /// <summary>
    /// The amount shown in the flying-coin animation. It falls back to the coin reward when the
    /// caller passes 0 or less, e.g. coinAmount 50 with showedCoins 0 stores 50 here.
    /// </summary>
    private int _showedCoins = 0;

    private bool isInitialized = false;

    private List<IAdNetwork> _allNetworks;

    /// <summary>
    /// Always the first list entry. This throws if Start has not created the list yet, so readiness
    /// checks and Show calls must come after Start.
    /// </summary>
    private IAdNetwork ActiveNetwork
    {
        get
        {
            return _allNetworks[0];
           
        }
    }

    void Start()
    {
        _allNetworks = new List<IAdNetwork>();
        // Only one network is registered, so index 0 in ActiveNetwork always refers to it.
        _allNetworks.Add(new NorronorAdNetwork());

        if (!isInitialized)
        {
            Initialize();
        }
    }
  
    private void Initialize()
    {
        // Each network hooks its listeners and starts SDK setup here. Preloading begins later,
        // from the network's own setup callbacks.
        foreach (IAdNetwork adNetwork in _allNetworks)
        {
            adNetwork.Initialize();
        }

        isInitialized = true;
    }

    /// <summary>
    /// Delegates to the active network. A false result can also start a preload there, so polling
    /// this method also retries loading.
    /// </summary>
    public bool IsAdReady()
    {
        return ActiveNetwork.IsAdReady();
    }

    public bool IsInterstitialReady()
    {
        return ActiveNetwork.IsInterstitialReady();
    }

    /// <summary>
    /// Forwards the consent flag to every registered network, not only the active one.
    /// </summary>
    public void SetGdprConsentForAdNetworks(bool value)
    {
        for (int i = 0; i < _allNetworks.Count; i++)
        {
            _allNetworks[i].SetGdprConsent(value); 
        }
    }

    public void ShowInterstitial(Utils.AdRewardType adRewardType, string from, int coinAmount, int showedCoins = 0, string placementId = null)
    {
        // When no interstitial is loaded, this returns without muting audio, without logging and
        // without any later callback.
        if (!IsInterstitialReady())
        {
            return;
        }

        // Builds a placement id from the source label when none is given, removing spaces and
        // lowercasing the first letter. For example, "Main Menu" becomes "mainMenu". A null label
        // or a one-character label leaves placementId null.
        if (placementId == null && from != null && from.Length > 1)
        {
            placementId = from.Replace(" ", string.Empty);
            placementId = placementId.Substring(0, 1).ToLower() + placementId.Substring(1);
        }

        // GiveInterstitialReward grants this amount once the network reports the ad as shown, and
        // IntersitialClosed animates _showedCoins when the ad closes.
        _coinReward = coinAmount;
        _showedCoins = showedCoins > 0 ? showedCoins : coinAmount;
        MyInterstitialOpenedEvent(from);
        // Audio is muted before the ad starts and is restored by the closed handlers
        // (IntersitialClosed or AdClosed).
        ToggleSounds(false);

        _currentAdRewardType = adRewardType;
        ActiveNetwork.ShowInterstitial(placementId, GiveInterstitialReward, InterstitialFailure, IntersitialClosed);
        // Resets the counter that IsTimeToShowInterstitial needs to reach 3, as soon as the show
        // is requested and before any callback arrives, then saves the game.
        SingletonBase<PlayerDataManager>.Instance.PlayerData.interstitialCounter = 0;
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
    }

    /// <summary>
    /// Uses the fixed placement "raidbossTickets" and its own reward handler, but shares AdClosed
    /// with ordinary rewarded ads.
    /// </summary>
    public void ShowTicketAd(int rewardAmount, string from)
    {
        if (!IsAdReady())
        {
            return;
        }

        _ticketReward = rewardAmount;
        ToggleSounds(false);
        MyRewardedVideoAdOpenedEvent(from);
        ActiveNetwork.Show("raidbossTickets", GiveTicketAdReward, TicketAdFailure, AdClosed);
    }

    /// <summary>
    /// Same steps as ShowInterstitial, but through the rewarded-video path and without resetting
    /// the interstitial counter. The coinAmount value matters only for the Coins reward type.
    /// </summary>
    public void ShowRewardedAd(Utils.AdRewardType adRewardType, string from, int coinAmount = 0, int showedCoins = 0, string placementId = null)
    {
        if (!IsAdReady())
        {
            return;
        }

        if(placementId == null && from != null && from.Length > 1)
        {
            placementId = from.Replace(" ", string.Empty);
            placementId = placementId.Substring(0, 1).ToLower() + placementId.Substring(1);
        }

        _coinReward = coinAmount;
        _showedCoins = showedCoins > 0 ? showedCoins : coinAmount;
        MyRewardedVideoAdOpenedEvent(from);
        ToggleSounds(false);

        _currentAdRewardType = adRewardType;
        // The network calls AdClosed from its "shown" notification and GiveRewardedAdReward from
        // its "rewarded" notification, so the order of the two depends on the SDK.
        ActiveNetwork.Show(placementId, GiveRewardedAdReward, RewardedAdFailure, AdClosed); 
    }

    /// <summary>
    /// All six checks must pass: an interstitial is loaded; the counter is at least 3; the tutorial
    /// is done; the player started more than a day before GameManager.today; no IAP was bought; and
    /// the mode is not RaidBoss. Readiness is also queried again for the log line, and each query
    /// can start a preload.
    /// </summary>
    public bool IsTimeToShowInterstitial()
    {
        bool isInterstitialReady = IsInterstitialReady();
        bool counterEnough = SingletonBase<PlayerDataManager>.Instance.PlayerData.interstitialCounter >= 3;
        bool tutorialCompleted = SingletonBase<PlayerDataManager>.instance.IsTutorialCompleted();
        bool timeEnough = SingletonBase<PlayerDataManager>.Instance.PlayerData.startedPlayingTime.AddDays(1) < SingletonBase<GameManager>.Instance.today;
        // Always true in debug builds, whatever the player has bought.
        bool notPurchasedIaps = SingletonBase<PlayerDataManager>.Instance.PlayerData.GetBoughtIaps().Count <= 0 || Debug.isDebugBuild;
        bool isRaidBoss = SingletonBase<GameManager>.Instance.selectedGameMode == Utils.GameMode.RaidBoss;
                       Debug.Log("###AdHelper: Counter value: " + SingletonBase<PlayerDataManager>.Instance.PlayerData.interstitialCounter + " IAPs bought: " + SingletonBase<PlayerDataManager>.Instance.PlayerData.GetBoughtIaps().Count + " Started playing over 24h ago: " + timeEnough + " Tutorial completed: " + SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted() + " Interstitial ready: " + IsInterstitialReady() + " Player started playing: " + SingletonBase<PlayerDataManager>.Instance.PlayerData.startedPlayingTime.ToString() + " Is Raid boss: " + isRaidBoss);
        return isInterstitialReady && counterEnough && tutorialCompleted && timeEnough && notPurchasedIaps && !isRaidBoss;
    }

    /// <summary>
    /// Logs interstitial_started with the source label. Unlike the rewarded variant, it leaves
    /// AdsWatchedThisSession unchanged.
    /// </summary>
    private void MyInterstitialOpenedEvent(string from)
    {
        List<KeyValuePair<string, object>> additionalValues = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("From", from),
        };

        AnalyticsController.GenericAnalyticsEvent("interstitial_started", additionalValues, 0f, true);
        print("###AdHelper: Interstitial opened");
    }

    private void MyRewardedVideoAdOpenedEvent(string from)
    {
        AdsWatchedThisSession++;

        List<KeyValuePair<string, object>> additionalValues = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("From", from),
        };

        AnalyticsController.GenericAnalyticsEvent("ad_started", additionalValues, 0f, true);
        print("###AdHelper: Ad opened");
    }

    /// <summary>
    /// Builds the ad_viewed payload. Mission fields are filled only for SkipMission, from the
    /// mission MissionManager currently holds. Other types send empty strings, so every event
    /// carries the same eight keys.
    /// </summary>
    private void MyRewardedVideoAdClosedEvent(string from)
    {
        string missionNr = string.Empty;
        string missionName = string.Empty;
        string stadiumName = string.Empty;
        string stadiumDifficulty = string.Empty;
        if (_currentAdRewardType == Utils.AdRewardType.SkipMission)
        {
            missionNr = SingletonBase<MissionManager>.Instance.GetSequentialMissionNumber(SingletonBase<MissionManager>.Instance.Mission).ToString();
            missionName = SingletonBase<MissionManager>.Instance.Mission.MissionName;
            stadiumName = SingletonBase<GameManager>.Instance.CurrentMissionPool.id.ToString();
            stadiumDifficulty = SingletonBase<MissionManager>.Instance.Mission.IsHardCoreVersion == true ? "hardcore" : "normal";
        }

        List<KeyValuePair<string, object>> additionalValues = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("ad_type", "rewarded video"),
            new KeyValuePair<string, object>("source", from),
            new KeyValuePair<string, object>("reward", _currentAdRewardType),
            new KeyValuePair<string, object>("mission_number", missionNr),
            new KeyValuePair<string, object>("mission_name", missionName),
            new KeyValuePair<string, object>("stadium_name", stadiumName),
            new KeyValuePair<string, object>("stadium_difficulty", stadiumDifficulty),
            new KeyValuePair<string, object>("ad_network_source", string.Empty)
        };

        AnalyticsController.GenericAnalyticsEvent("ad_viewed", additionalValues, 0f, true);

        print("###AdHelper: Ad closed!");

        // The null check is needed because an event with no subscribers is null.
        if (RewardedAdClosed != null)
        {
            RewardedAdClosed();
        }
    }

    /// <summary>
    /// Interstitial counterpart of the ad_viewed payload. It has the same eight keys, but all
    /// mission fields are empty.
    /// </summary>
    private void MyInterstitialClosedEvent(string from)
    {
        List<KeyValuePair<string, object>> additionalValues = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("ad_type", "interstitial"),
            new KeyValuePair<string, object>("source", from),
            new KeyValuePair<string, object>("reward", _currentAdRewardType),
            new KeyValuePair<string, object>("mission_number", string.Empty),
            new KeyValuePair<string, object>("mission_name", string.Empty),
            new KeyValuePair<string, object>("stadium_name", string.Empty),
            new KeyValuePair<string, object>("stadium_difficulty", string.Empty),
            new KeyValuePair<string, object>("ad_network_source", string.Empty)
        };

        AnalyticsController.GenericAnalyticsEvent("interstitial_viewed", additionalValues, 0f, true);

        print("###AdHelper: Interstitial closed!");
    }

    /// <summary>
    /// Multiplies _showedCoins by the reward multiplier, stores the result as
    /// coinsAwardedFromMission and animates it. For example, 50 coins with multiplier 2 animates
    /// 100. No coins are added here; the grant happens in the reward handlers.
    /// </summary>
    private void ShowFlyingCoins()
    {
        GameManager gameManager = SingletonBase<GameManager>.Instance;
        SingletonBase<PlayerDataManager>.Instance.coinsAwardedFromMission = _showedCoins * gameManager.GetRewardMultiplier();
        gameManager.PlayFlyingCoins(_showedCoins * gameManager.GetRewardMultiplier(), true);
        print("###AdHelper: Show flying coins!");
    }

    private void ToggleSounds(bool toggleOn)
    {
        // Only channels whose PlayerPrefs flag is 1 are touched, so muting for an ad and unmuting
        // afterwards never turns on music or effects the player switched off. A missing key reads
        // as 0 and is left alone.
        if (PlayerPrefs.GetInt("MusicEnabled") == 1)
        {
            if (toggleOn)
            {
                SingletonBase<AudioManager>.Instance.UnMuteMusic();
            }
            else
            {
                SingletonBase<AudioManager>.Instance.MuteMusic();
            }
        }

        if (PlayerPrefs.GetInt("SoundFXEnabled") == 1)
        {
            if (toggleOn)
            {
                SingletonBase<AudioManager>.Instance.UnMuteFX();
            }
            else
            {
                SingletonBase<AudioManager>.Instance.MuteFX();
            }
        }
    }

    public void GiveRewardedAdReward()
    {
        GameManager gameManager = SingletonBase<GameManager>.Instance;

        // The branch is chosen by the type stored at show time. None, SkipMissionWaitTime,
        // DoubleMissionRewardCoins and any other type grant nothing here.
        switch (_currentAdRewardType)
        {
            case Utils.AdRewardType.None:
                break;
            case Utils.AdRewardType.Coins:
                // Multiplied in place: with 50 coins and multiplier 2, 100 coins are added and the
                // field keeps 100 until the next Show call overwrites it.
                _coinReward *= gameManager.GetRewardMultiplier();
                SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(_coinReward, Utils.CoinSinkOrSource.AdReward, string.Empty);
                ShowFlyingCoins();
                SingletonBase<PlayerDataManager>.Instance.SaveGame();
                break;
            case Utils.AdRewardType.SkipMission:
                if (SingletonBase<MissionManager>.Instance.Mission.IsSuperstarMission == false)
                {
                    // Unlocks one more mission in the current pool, capped at the pool's mission
                    // count. For example, 9 of 10 becomes 10 and stays 10 on a later skip.
                    // Superstar missions advance the hardcore counter instead, with the same cap.
                    gameManager.CurrentMissionPool.missionsUnlocked = Mathf.Min(gameManager.CurrentMissionPool.missionsUnlocked + 1, gameManager.CurrentMissionPool.missions.Count);
                }
                else
                {
                    gameManager.CurrentMissionPool.hardcoreMissionsUnlocked = Mathf.Min(gameManager.CurrentMissionPool.hardcoreMissionsUnlocked + 1, gameManager.CurrentMissionPool.missions.Count);
                }
                
                // DateTime.Today is local midnight, so the next skip becomes available at the
                // start of the following day, not 24 hours after this one.
                SingletonBase<PlayerDataManager>.Instance.PlayerData.nextMissionSkipTime = System.DateTime.Today.AddDays(1);
                SingletonBase<PlayerDataManager>.Instance.SaveGame();
                // Requires a MissionRingView in the loaded scene. FindObjectOfType returns null
                // otherwise, and the calls below then throw.
                MissionRingView missionRingView = FindObjectOfType<MissionRingView>();
                missionRingView.touchEnabled = true;
                missionRingView.RefreshCards();
                missionRingView.MoveToLastOpenMission();
                break;
            case Utils.AdRewardType.SkipMissionWaitTime:
                break;
            case Utils.AdRewardType.UnlockDailyMission:
                // Likewise requires a CalendarController in the loaded scene.
                FindObjectOfType<CalendarController>().ResolvePendingDailyMission();
                break;
            case Utils.AdRewardType.DoubleMissionRewardCoins:
                break;
            default:
                break;
        }
    }

    private void GiveTicketAdReward()
    {
        // Ticket ads grant event currency rather than coins, and no reward multiplier is applied.
        SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(_ticketReward, Utils.EventCurrencySinkOrSource.Ad, string.Empty);
    }

    private void GiveInterstitialReward()
    {
        // Runs each time the network reports a successful interstitial show. The amount is
        // multiplied in place, like the Coins branch above.
        _coinReward *= SingletonBase<GameManager>.Instance.GetRewardMultiplier();
        SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(_coinReward, Utils.CoinSinkOrSource.AdReward, string.Empty);
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
        print("###AdHelper: Give Interstitial reward!");
    }

    private void AdClosed(string placementId)
    {
        // Shared close handler for rewarded and ticket ads. The placement id it receives becomes
        // the "source" field of ad_viewed.
        ToggleSounds(true);
        MyRewardedVideoAdClosedEvent(placementId);
    }

    private void IntersitialClosed(string placementId)
    {
        ToggleSounds(true);
        MyInterstitialClosedEvent(placementId);

        if (InterstitialClosed != null)
        {
            InterstitialClosed();
        }

        // The coin animation plays on every interstitial close, whether or not a reward was
        // granted.
        ShowFlyingCoins();
        print("###AdHelper: Interstitial closed!");
    }

    /// <summary>
    /// The rewarded and ticket failure handlers do nothing, so a failed show only runs the close
    /// handling.
    /// </summary>
    private void TicketAdFailure()
    {

    }

    private void RewardedAdFailure()
    {

    }

    private void InterstitialFailure()
    {
        print("###AdHelper: Interstitial failure!");
    }
}
