/*
 * Runs the raid boss menu screen. It loads the player's saved boss car lineup and boss state from
 * PlayerDataManager and shows the boss name, health bar, stage, reward and ticket cost. It
 * switches between a play button and a hunt button with a countdown. A start press needs all four
 * car slots filled and enough event currency; it then spends the cost, configures the mission and
 * match settings, and loads the Game scene. The fields _info and cost are set only by Refresh, so
 * DidEnterMenu, OnClickPlay and StartMission expect WillEnterMenu or Update to have called it
 * first. One-time popups are tracked by adding keys to seenGuideItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RaidBossMenu : MenuScreenBase
{
    /// <summary>
    /// One car id per slot. A value of 0 means the slot is empty, which is how IsAllCarsSelected
    /// detects a missing car. WillEnterMenu replaces the whole array with GetBossCars, so its
    /// length then comes from that result.
    /// </summary>
    private int[] _selectedCars = new int[4];
    [SerializeField]
    private RaidBossLevelBadge _levelBadge;

    [SerializeField]
    private RaidTicketIndicator _ticketIndicator;

    [SerializeField]
    private Text _bossName;

    [SerializeField]
    private Text _bossNameShadow;
    [SerializeField]
    private RectTransform _bossHealth;

    [SerializeField]
    private Text _readyToFightText;

    [SerializeField]
    private GameObject _huntingDownContainer;

    [SerializeField]
    private Text _huntingDownTimerText;

    [SerializeField]
    private Text[] _startButtonText;

    [SerializeField]
    private RaidBossCostAsset costAsset;

    [SerializeField]
    private SoundButton _playButton;

    [SerializeField]
    private SoundButton _huntButton;

    [SerializeField]
    private Image _stageIndicator;

    [SerializeField]
    private RaidBossLootPanel _lootPanel;

    [SerializeField]
    private GameObject _rewardSlot;
    [SerializeField]
    private Text _rewardValue;

    [SerializeField]
    private Text _hpAmount;

    [SerializeField]
    private Sprite[] bossNumbers;

    /// <summary>
    /// Cached reference to PlayerDataManager's RaidBossInfo, assigned in Refresh. It stays null
    /// until the first Refresh, which is why Update checks it.
    /// </summary>
    private RaidBossInfo _info;

    /// <summary>
    /// Tickets charged per start. The initial 2 is overwritten by Refresh with RaidBossPlayCost, or
    /// with 0 once the event is completed.
    /// </summary>
    private int cost = 2;

    /// <summary>
    /// Runs only when returning to the Menu scene after a raid boss match. If the boss is not yet
    /// available, the hunt-or-wait popup with its countdown is shown once per player. If the player
    /// has exactly 0 event currency, the purchase popup is offered on every such return.
    /// </summary>
    protected override void OnActiveSceneChanged(Scene from, Scene to)
    {
        base.OnActiveSceneChanged (from, to);

        if (to.name.Equals("Menu") && SingletonBase<GameManager>.Instance.lastGameMode == Utils.MatchType.RaidBoss)
        {
            if(!SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.available)
            {
                string guideItem = "raidBossHuntOrWaitPopup";
                if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideItem))
                {
                    Popup raidBossHuntOrWait = MenuHandlerScript.GetPopup(Utils.Popups.raidBossHuntOrWait);
                    raidBossHuntOrWait.Init(btn1Action: delegate {raidBossHuntOrWait.Hide();});
                    MenuHandlerScript.ShowPopup(raidBossHuntOrWait);
                    raidBossHuntOrWait.GetComponent<HuntBossDialog>().SetTimer(SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.bossAvailableTime);
                    // The key is recorded after the popup is shown, so later returns skip it.
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideItem);
                }
            }

            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.eventCurrency == 0)
            {
                ShowEventCurrencyPopup();
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Drops a purchase-analytics subscription still pending from ShowEventCurrencyPopup, so it
        // cannot fire after this menu is disabled.
        AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;

    }

    /// <summary>
    /// On entry this shows each tutorial popup once and grants the starting tickets once. When the
    /// event is won but the loot is not collected, it offers the win popup.
    /// </summary>
    public override void DidEnterMenu()
    {
        base.DidEnterMenu();

        string raidBossTutorialPopup1 = "raidBossTutorialPopup1";

        if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(raidBossTutorialPopup1)) {
            Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.raidBossTutorialPopup1);
            popup.Init(btn1Action: delegate{ popup.Hide();});
            MenuHandlerScript.ShowPopup(popup);
        
            SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add (raidBossTutorialPopup1);
        }

        string raidBossTutorialPopup2 = "raidBossTutorialPopup2";

        if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(raidBossTutorialPopup2)) {
            Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.raidBossTutorialPopup2);
            popup.Init(btn1Action: delegate{ popup.Hide();});
            MenuHandlerScript.ShowPopup(popup);

            SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add (raidBossTutorialPopup2);
        }

        // The flag is set and SaveGame is called immediately after adding the currency, so the
        // grant and its flag are saved together.
        if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.RaidBossInfo.initialTicketsGiven)
        {
            int amount = _info.RaidBossInitialTickets;
            SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(amount, Utils.EventCurrencySinkOrSource.InitialEventCurrency);
            SingletonBase<PlayerDataManager>.Instance.PlayerData.RaidBossInfo.initialTicketsGiven = true;
            SingletonBase<PlayerDataManager>.Instance.SaveGame();

            Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.giveTicketsPopup);
            popup.Init(btn1Action: delegate{ popup.Hide(); }, description1: SingletonBase<LocalizationManager>.Instance.GetFormattedString("x_tickets",new string[]{SingletonBase<PlayerDataManager>.Instance.PlayerData.RaidBossInfo.RaidBossInitialTickets+""}));
            MenuHandlerScript.ShowPopup(popup);

            SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add (raidBossTutorialPopup2);
        }

        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.RaidBossInfo.EventCompleted
            &&!SingletonBase<PlayerDataManager>.Instance.PlayerData.RaidBossInfo.LootCollected)
        {
            Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.raidBossWinPopup);
            // Confirming the win popup starts the loot panel's particles and opens the loot box
            // before hiding the popup.
            popup.Init(btn1Action: delegate{ _lootPanel.StartHighlightParticles();_lootPanel.OpenLootBox(); popup.Hide(); }); 
            MenuHandlerScript.ShowPopup(popup);
        }

        // The reward slot is shown only while the event is still running.
        _rewardSlot.SetActive(!SingletonBase<PlayerDataManager>.Instance.PlayerData.RaidBossInfo.EventCompleted);
    }

    /// <summary>
    /// Builds the ticket purchase popup with the pack amount and its market price. Cancel just
    /// hides it. Every call logs a shown event, whether or not the player buys.
    /// </summary>
    public void ShowEventCurrencyPopup()
    {
        var popup = MenuHandlerScript.GetPopup(Utils.Popups.EventCurrencyIapPopup);
        popup.Init("" + DriveAheadStoreAssets.EVENT_CURRENCY_PACK.CurrencyAmount, SingletonBase<LocalizationManager>.Instance.GetString("buy_event_currency_popup_text"), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem(DriveAheadStoreAssets.EVENT_CURRENCY_PACK.ItemId),
            string.Empty, string.Empty, null, default(Vector2),
            delegate {
                // The analytics handler is subscribed only on confirm, so a conversion is counted
                // only for purchases started from this popup.
                AnalyticsController.IapBought += HandleEventCurrencyIapAnalytics;
                IAPManager.PurchaseEventActive = true;
                SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.EVENT_CURRENCY_PACK.ItemId);
                popup.Hide();
            },
            delegate {
                popup.Hide();
            },
            -1f
        );

        AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyShown");

        MenuHandlerScript.ShowPopup(popup);
    }

    /// <summary>
    /// Unsubscribes on the first IapBought call whatever the sku, so each subscription handles one
    /// purchase. The converted event is logged only when the sku is the event currency pack.
    /// </summary>
    void HandleEventCurrencyIapAnalytics (string sku, string name, int coinAmount)
    {
        AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;
        if (sku.Equals(DriveAheadStoreAssets.EVENT_CURRENCY_PACK.ItemId))
        {
            AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyConverted");
        }
    }

    /// <summary>
    /// Returns false at the first empty slot. For example, {5, 0, 7, 9} fails on the second entry.
    /// </summary>
    private bool IsAllCarsSelected()
    {
        foreach (int car in _selectedCars)
        {
            if (car == 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Blinks every child car button on, off, on, off in 0.2 s steps, about 0.6 s in all. It uses
    /// real time, so a paused timeScale does not stall it.
    /// </summary>
    private IEnumerator BlinkCarButtons()
    {
        foreach (RaidBossCarButton button in GetComponentsInChildren<RaidBossCarButton>())
        {
            button.Blink(true);
        }
        yield return new WaitForSecondsRealtime(0.2f);
        foreach (RaidBossCarButton button in GetComponentsInChildren<RaidBossCarButton>())
        {
            button.Blink(false);
        }
        yield return new WaitForSecondsRealtime(0.2f);
        foreach (RaidBossCarButton button in GetComponentsInChildren<RaidBossCarButton>())
        {
            button.Blink(true);
        }
        yield return new WaitForSecondsRealtime(0.2f);
        foreach (RaidBossCarButton button in GetComponentsInChildren<RaidBossCarButton>())
        {
            button.Blink(false);
        }
    }

    /// <summary>
    /// Missing cars only trigger the blink. Otherwise an available boss or a completed event goes
    /// straight to play. Any other case hunts, which also spends the ticket cost to make the boss
    /// available at once.
    /// </summary>
    public void OnClickPlay()
    {
        if (!IsAllCarsSelected())
        {
            StartCoroutine(BlinkCarButtons());
            return;
        }

        if (_info.available || _info.EventCompleted )
        {
            PlayMission();
        }
        else
        {
            Hunt();
        }
    }

    public void OnClickRewardInfo()
    {
        if (!_info.EventCompleted)
        {
            Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.raidBossTutorialPopup2);
            popup.Init(btn1Action: delegate{ popup.Hide();});
            MenuHandlerScript.ShowPopup(popup);
        }
    }


    public void PlayMission()
    {
        // With cost 2 and 1 ticket, this shows the purchase popup and returns. With cost 0 after
        // the event is completed, any non-negative balance passes.
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.eventCurrency < cost)
        {
            Debug.LogWarning("Not enough tickets");
            ShowEventCurrencyPopup();
            return;
        }

        StartMission(cost);
    }

    void Hunt()
    {
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.eventCurrency < cost)
        {
            Debug.LogWarning("Not enough tickets");
            ShowEventCurrencyPopup();
            return;
        }

        // Marks the boss available now instead of waiting for bossAvailableTime. Refresh is not
        // called here because the Game scene is loaded right after.
        _info.SetAvailable();

        StartMission(cost);
    }

    /// <summary>
    /// The cost parameter is subtracted from event currency as a negative amount and added to
    /// ticketsUsed. The mission is picked by using the current stage as an index into
    /// RaidBossMissionIds.
    /// </summary>
    private void StartMission(int cost)
    {
        SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(-cost, Utils.EventCurrencySinkOrSource.RaidBossPlay);
        SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.ticketsUsed += cost;

        RuntimeMission mission = SingletonBase<MissionManager>.Instance.GetMission(SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.RaidBossMissionIds[SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.stage]);

        //override reward for easy mission
        if (SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.completionCount > 0)
        {
            // After at least one completion, the mission's rewards are replaced with 100 coins
            // plus 200 coins tied to an ad.
            mission.Rewards = new Reward[2];
            mission.Rewards[0] = new Reward(Utils.RewardType.Coins, 100);
            mission.Rewards[1] = new Reward(Utils.RewardType.CoinsWithAdReward, 200);
        }

        SingletonBase<MissionManager>.Instance.SetUp(mission, default(DateTime));

        // The same lineup goes to the match as player 1's cars and is saved as the boss cars.
        SingletonBase<MatchSettings>.Instance.SetP1Cars(_selectedCars);
        SingletonBase<PlayerDataManager>.Instance.SetBossCars(_selectedCars);

        SingletonBase<MatchSettings>.Instance.useMultipleCars = true;
        // Player 1 is human-controlled and player 2 is AI. Player 1's cars get 2 units of spawn
        // immunity.
        SingletonBase<MatchSettings>.Instance.p1AIOn = false;
        SingletonBase<MatchSettings>.Instance.p2AIOn = true;
        SingletonBase<MatchSettings>.Instance.demoMode = false;
        SingletonBase<MatchSettings>.Instance.p1CarSpawnImmunityTime = 2;

        SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Main;
        SingletonBase<GameManager>.Instance.selectedGameMode = Utils.GameMode.RaidBoss;

        // The analytics payload reads the first entry of CarPoolP2, so the mission needs at least
        // one player 2 car.
        List<KeyValuePair<string, object>> gameInfo = new List<KeyValuePair<string, object>>() {

            new KeyValuePair<string, object>("game_id", SingletonBase<GameManager>.Instance.GenerateMatchID()),
            new KeyValuePair<string, object>("game_mode", "RaidBoss"),
            new KeyValuePair<string, object>("game_start_cause", "Menu"),
            new KeyValuePair<string, object>("last_game_mode", SingletonBase<GameManager>.Instance.lastGameMode.ToString()),

            new KeyValuePair<string, object>("boss_name", _info.Name),
            new KeyValuePair<string, object>("boss_health", _info.health.ToString()),
            new KeyValuePair<string, object>("boss_starting_health", _info.MaxHealth.ToString()),
            new KeyValuePair<string, object>("boss_phase", _info.stage.ToString()),
            new KeyValuePair<string, object>("boss_vehicle", mission.CarPoolP2[0].ToString())
        };

        AnalyticsController.GenericAnalyticsEvent("GameStarted", gameInfo);

        // The scene is loaded last, after every setting above has been written.
        SceneManager.LoadScene("Game");
    }

    /// <summary>
    /// Index must lie within the array. The whole lineup is saved on every single change.
    /// </summary>
    public void SetCar(int index, int carId)
    {
        _selectedCars[index] = carId;
        SingletonBase<PlayerDataManager>.Instance.SetBossCars(_selectedCars);
    }

    public int CarAt(int index)
    {
        Debug.Log("getting car at " + index + " when lenght is " + _selectedCars.Length);
        return _selectedCars[index];
    }

    /// <summary>
    /// Reloads the saved lineup before the car buttons refresh, redraws the screen, and starts a
    /// countdown to bossAvailableTime.
    /// </summary>
    public override void WillEnterMenu()
    {
        _selectedCars = SingletonBase<PlayerDataManager>.Instance.GetBossCars();

        foreach (RaidBossCarButton raidBossCarButton in base.GetComponentsInChildren<RaidBossCarButton>())
        {
            raidBossCarButton.Refresh();
        }

        Refresh();

        StartCoroutine(UpdateTimer(SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.bossAvailableTime));
    }

    /// <summary>
    /// Checked every frame. The !available test makes the switch to available, and its Refresh,
    /// happen once when bossAvailableTime is reached.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (_info != null)
        {
            var now = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
            if (now >= SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.bossAvailableTime && !_info.available)
            {
                _info.SetAvailable();
                Refresh();
            }
        }
    }

    private void Refresh()
    {
        _info = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo;

        // During the event the cost is RaidBossPlayCost with "ready to fight" text. After
        // completion it becomes 0 with "free play" text.
        cost = _info.EventCompleted ? 0 : _info.RaidBossPlayCost;

        if (!_info.EventCompleted)
        {
            cost = _info.RaidBossPlayCost;
            _readyToFightText.text = SingletonBase<LocalizationManager>.Instance.GetString("ready_to_fight");
        } else
        {
            cost = 0;
            _readyToFightText.text = SingletonBase<LocalizationManager>.Instance.GetString("free_play");
        }
        
        foreach (Text text in _startButtonText) {
            text.text = cost.ToString ();
        }

        _levelBadge.Refresh(_info);
        _ticketIndicator.Refresh();

        _bossName.text = _info.Name;
        if (_bossNameShadow != null) {
            _bossNameShadow.text = _info.Name;
        }
        // Bar width is health divided by MaxHealth, computed in floats. For example, 300 of 1200
        // gives anchorMax.x 0.25, a quarter-filled bar.
        float pct = (float)_info.health / (float)_info.MaxHealth;

        _bossHealth.anchorMax = new Vector2(pct, 1);
        _hpAmount.text = _info.health + "/" + _info.MaxHealth;

        // The stage is used as an index into bossNumbers, so the array needs one sprite per stage.
        _stageIndicator.sprite = bossNumbers[_info.stage];

        _rewardValue.text = _info.Reward.ToString();

        // When the boss is available, the play button and ready text are shown. Otherwise the hunt
        // button and the hunting-down timer are shown.
        _playButton.gameObject.SetActive(_info.available);

        _huntButton.gameObject.SetActive(!_info.available);

        _readyToFightText.gameObject.SetActive(_info.available);

        _huntingDownContainer.SetActive(!_info.available);

        _lootPanel.Refresh();
    }

    /// <summary>
    /// Rewrites the countdown once every 60 real seconds and stops once the target passes. It uses
    /// the time passed in at start and does not re-read bossAvailableTime.
    /// </summary>
    private IEnumerator UpdateTimer(DateTime targetTime)
    {
        while (true)
        {
            var now = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();

            TimeSpan timeUntilEvent = targetTime - now;

            if (timeUntilEvent > TimeSpan.Zero)
            {
                _huntingDownTimerText.text = string.Empty + SingletonBase<LocalizationManager>.Instance.GetFullLocalizedTimer(now, targetTime);
            }
            else
            {
                //stop the loop when the time is up
                yield break;
            }

            yield return new WaitForSecondsRealtime(60f);
        }
    }
}
