/*
 * Runs a pre-match selection screen where players pick cars, helmets and an arena from five scroll
 * views, then starts a match in the "Game" scene. OnEnable reads the selected game mode from
 * GameManager and copies it into MatchSettings. For classic and KOTH it lays out the lists by
 * which players are human; for another mode it uses the first matching event template and returns
 * early. Update enables the start button only while all five views report an unlocked item.
 * OnClickPlay checks that again before starting a tutorial mission or a normal match, and event
 * matches go through OnClickPlayEvent, which spends event currency or offers a purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each override calls its base method first, so base screen behaviour runs before this screen's
/// own setup.
/// </summary>
public class CarSelectionMenu : MenuScreenBase
{

    /// <summary>
    /// Toggles between the car lists and the helmet lists through SwapCarsToHelmets.
    /// </summary>
    public GameObject chooseHelmetButton;
    /// <summary>
    /// The up images become the button's resting sprite and the down images its pressed sprite. The
    /// helmet pair is shown while cars are visible, and the car pair while helmets are visible, so
    /// the button always pictures what a press will switch to.
    /// </summary>
    public Sprite helmetUpImage;
    public Sprite helmetDownImage;
    public Sprite carUpImage;
    public Sprite carDownImage;

    /// <summary>
    /// These buttons are hidden at the end of OnEnable on every path that does not return early.
    /// Some are first moved onto another button's spot.
    /// </summary>
    public GameObject enableBlueCarsScrollButton = null;
    public GameObject enableRedCarsScrollButton = null;
    public GameObject enableBlueHelmetsScrollButton = null;
    public GameObject enableRedHelmetsScrollButton = null;
    public GameObject enableArenasScrollButton = null;
    /// <summary>
    /// Update and OnClickPlay read UnlockedItemSelected from all five views, including views the
    /// current layout has hidden.
    /// </summary>
    public GameObject scrollViewCarsBlue = null;
    public GameObject scrollViewCarsRed = null;
    public GameObject scrollViewHelmetsBlue = null;
    public GameObject scrollViewHelmetsRed = null;
    public GameObject scrollViewArenas = null;
    /// <summary>
    /// After OnEnable finds a matching mode, only one of the two play buttons is active: playButton
    /// for classic and KOTH, playButtonEvent for event modes.
    /// </summary>
    [SerializeField] private GameObject playButton;
    [SerializeField] private GameObject playButtonEvent;
    /// <summary>
    /// OnEnable uses the first template whose requiredGameMode equals the selected mode.
    /// ClearEventItems reverts the elements of every template in this array.
    /// </summary>
    [SerializeField] private EventMissionTemplate[] eventTemplates;
    /// <summary>
    /// Set by SetAvailableItems and read by StartEventGame, so an event match can only start after
    /// an event layout has been applied.
    /// </summary>
    private EventMissionTemplate currentTemplate;

    public GameObject caption;
    public GameObject startGameButton;

    private LocalizationManager lman;

    private bool _resourcesLoaded;
    private int _activeBlueCarID;
    private int _activeRedCarID;
    private int _activeBlueHelmetID;
    private int _activeRedHelmetID;
    private int _activeArena;

    private bool _scrollListButtonSelected;
    private bool _submitButtonDown;
    private bool _scrollListActive;

    /// <summary>
    /// True while the car lists are the visible pair. Every layout setup resets it to true, so the
    /// first press of the swap button shows helmets.
    /// </summary>
    private bool showCars = true;

    public GameObject carSelectionScrollViewItemPrefab;

    /// <summary>
    /// Helmet the blue helmet list jumps to during the PlayClassicMatch tutorial step.
    /// </summary>
    private int _tutorialDefaultHelmet = 1;

    protected override void Update()
    {
        base.Update();

        // Same five-way condition as OnClickPlay, so the button is clickable exactly when a click
        // can pass the first check there.
        if (scrollViewArenas.GetComponent<ArenaScrollView>().UnlockedItemSelected && scrollViewCarsBlue.GetComponent<CarScrollView>().UnlockedItemSelected && scrollViewCarsRed.GetComponent<CarScrollView>().UnlockedItemSelected && scrollViewHelmetsBlue.GetComponent<HelmetScrollView>().UnlockedItemSelected && scrollViewHelmetsRed.GetComponent<HelmetScrollView>().UnlockedItemSelected)
        {
            startGameButton.GetComponent<SoundButton>().interactable = true;
        }
        else
        {
            startGameButton.GetComponent<SoundButton>().interactable = false;
        }
    }

    public override void Show()
    {
        base.Show();

        // All five lists are refreshed every time the screen is shown, not only the ones visible
        // in the current layout.
        scrollViewArenas.GetComponent<ArenaScrollView>().Refresh();

        scrollViewCarsBlue.GetComponent<CarScrollView>().Refresh();
        scrollViewCarsRed.GetComponent<CarScrollView>().Refresh();

        scrollViewHelmetsBlue.GetComponent<HelmetScrollView>().Refresh();
        scrollViewHelmetsRed.GetComponent<HelmetScrollView>().Refresh();
    }

    /// <summary>
    /// Applies an event layout: both car lists are shown and both helmet lists and the arena list
    /// are hidden. If the template allows helmets, the blue helmet view is stacked over the blue
    /// car view. The template's own elements are toggled last, so a template that lists one of
    /// these views overrides the defaults set here.
    /// </summary>
    private void SetAvailableItems(EventMissionTemplate current)
    {
        currentTemplate = current;

        scrollViewCarsBlue.SetActive(true);
        scrollViewHelmetsBlue.SetActive(false);
        scrollViewCarsRed.SetActive(true);
        scrollViewHelmetsRed.SetActive(false);
        if (current.allowChoosingHelmets)
        {
            chooseHelmetButton.SetActive(true);
            RectTransform rt = (RectTransform)scrollViewHelmetsBlue.transform;
            RectTransform rt2 = (RectTransform)scrollViewCarsBlue.transform;
            // Anchors are copied first, then the view is reparented without keeping its world
            // position, then its world position is copied, so it sits exactly over the car view.
            rt.anchorMin = rt2.anchorMin;
            rt.anchorMax = rt2.anchorMax;
            rt.SetParent(rt2.parent,false);
            rt.position = rt2.position;
        }
        else
        {
            chooseHelmetButton.SetActive(false);
        }

        scrollViewArenas.SetActive(false);

        foreach (var item in current.elementsEnabled)
        {
            item.SetActive(true);
        }

        foreach (var item in current.elementsDisabled)
        {
            item.SetActive(false);
        }

        // Matches the car lists just made visible, so the swap button's next press shows helmets.
        showCars = true;
    }

    /// <summary>
    /// Undoes event layouts by reactivating every template's disabled elements and deactivating
    /// every template's enabled ones. Because it walks all templates, it works no matter which one
    /// was applied before. If two templates share an element, the later template in the array
    /// decides its final state.
    /// </summary>
    private void ClearEventItems()
    {
        // SetAvailableItems hides the arena list, so non-event modes turn it back on here.
        scrollViewArenas.SetActive(true);

        foreach (var template in eventTemplates)
        {
            foreach (var item in template.elementsDisabled)
            {
                item.SetActive(true);
            }
            foreach (var item in template.elementsEnabled)
            {
                item.SetActive(false);
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        lman = SingletonBase<LocalizationManager>.Instance;

        GameManager gman = SingletonBase<GameManager>.Instance;
        // StartEventGame later replaces this with Classic for event matches.
        SingletonBase<MatchSettings>.Instance.gameMode = gman.selectedGameMode;

        if (gman.selectedGameMode == Utils.GameMode.Classic)
        {
            // False makes the arena list offer classic levels; true, in the KOTH branch, switches
            // it to KOTH levels.
            scrollViewArenas.GetComponent<ArenaScrollView>().SetKothModeLevels(false);
            playButton.SetActive(true);
            playButtonEvent.SetActive(false);
            ClearEventItems();
        }
        else if (gman.selectedGameMode == Utils.GameMode.Koth)
        {
            scrollViewArenas.GetComponent<ArenaScrollView>().SetKothModeLevels(true);


            playButton.SetActive(true);
            playButtonEvent.SetActive(false);
            ClearEventItems();
        }
        else
        {
            // For any other mode, the first template with a matching requiredGameMode switches the
            // screen to the event layout. The return skips the player layout and the hiding of
            // enable buttons below. If no template matches, execution falls through and the play
            // buttons keep their previous state.
            foreach (var template in eventTemplates)
            {
                if (template.requiredGameMode == gman.selectedGameMode)
                {
                    playButton.SetActive(false);
                    playButtonEvent.SetActive(true);
                    SetAvailableItems(template);
                    return;
                }

            }
        }

        // One human player against AI: only the blue lists are shown, with the blue helmet view
        // moved to the red helmet view's spot so car and helmet sit side by side, and the swap
        // button is hidden. If player one is AI, neither this branch nor the next runs and the
        // layout stays as it was.
        if (!SingletonBase<MatchSettings>.Instance.p1AIOn && SingletonBase<MatchSettings>.Instance.p2AIOn)
        {
            scrollViewCarsBlue.SetActive(true);
            scrollViewHelmetsBlue.SetActive(true);
            scrollViewCarsRed.SetActive(false);
            scrollViewHelmetsRed.SetActive(false);
            chooseHelmetButton.SetActive(false);
            RectTransform rt = (RectTransform)scrollViewHelmetsBlue.transform;
            RectTransform rt2 = (RectTransform)scrollViewHelmetsRed.transform;
            rt.anchorMin = rt2.anchorMin;
            rt.anchorMax = rt2.anchorMax;
            rt.SetParent(rt2.parent, false);
            rt.position = rt2.position;

            showCars = true;

            // Player two's car and helmet and the level are reset to 0. OnClickPlay's analytics
            // report 0 as "random".
            SingletonBase<MatchSettings>.Instance.SetP2Cars(new int[1] { 0 });
            SingletonBase<MatchSettings>.Instance.p2Helmet = 0;
            SingletonBase<MatchSettings>.Instance.level = 0;

            // The blue helmet enable button is moved onto the red cars enable button's spot, using
            // the same anchor, reparent and position order as the views.
            RectTransform rt3 = enableBlueHelmetsScrollButton.GetComponent<RectTransform>();
            RectTransform rt4 = enableRedCarsScrollButton.GetComponent<RectTransform>();
            rt3.anchorMin = rt4.anchorMin;
            rt3.anchorMax = rt4.anchorMax;
            rt3.transform.SetParent(rt4.parent, false);
            rt3.position = rt4.position;


            positionEnableScrolllistButtons();
        }
        else if (!SingletonBase<MatchSettings>.Instance.p1AIOn && !SingletonBase<MatchSettings>.Instance.p2AIOn)
        {
            scrollViewCarsBlue.SetActive(true);
            scrollViewHelmetsBlue.SetActive(false);
            scrollViewCarsRed.SetActive(true);
            scrollViewHelmetsRed.SetActive(false);
            chooseHelmetButton.SetActive(true);
            RectTransform rt = (RectTransform)scrollViewHelmetsBlue.transform;
            RectTransform rt2 = (RectTransform)scrollViewCarsBlue.transform;
            rt.anchorMin = rt2.anchorMin;
            rt.anchorMax = rt2.anchorMax;
            rt.SetParent(rt2.parent, false);
            rt.position = rt2.position;

            showCars = true;

            RectTransform rt3 = enableBlueHelmetsScrollButton.GetComponent<RectTransform>();
            RectTransform rt4 = enableBlueCarsScrollButton.GetComponent<RectTransform>();
            rt3.anchorMin = rt4.anchorMin;
            rt3.anchorMax = rt4.anchorMax;
            rt3.transform.SetParent(rt4.parent, false);
            rt3.position = rt4.position;

            positionEnableScrolllistButtons();
        }

        // All enable buttons end up hidden on the classic and KOTH paths.
        enableBlueCarsScrollButton.SetActive(false);
        enableRedCarsScrollButton.SetActive(false);
        enableBlueHelmetsScrollButton.SetActive(false);
        enableRedHelmetsScrollButton.SetActive(false);
        enableArenasScrollButton.SetActive(false);



    }


    /// <summary>
    /// During the PlayClassicMatch tutorial step, the blue car list waits for one selection to
    /// advance the tutorial. The blue helmet list is locked on the default helmet, and the arena
    /// list is locked.
    /// </summary>
    public override void DidEnterMenu()
    {
        base.DidEnterMenu();

        if (TutorialSteps.CurrentStep is PlayClassicMatch)
        {
            // Select car
            CarScrollView carScrollView = scrollViewCarsBlue.GetComponent<CarScrollView>();
            // The list is built here if it does not exist yet, so a selection can occur and raise
            // OnItemSelected.
            if (!carScrollView.carListCreated)
            {
                carScrollView.CreateList();
            }

            // CarScrollviewItemSelected removes this subscription after the first selection, so
            // the tutorial advances once.
            carScrollView.OnItemSelected += CarScrollviewItemSelected;

            // and set helmet to default
            HelmetScrollView helmetScrollView = scrollViewHelmetsBlue.GetComponent<HelmetScrollView>();
            // Turning off touch and input and then cancelling touches also stops a drag already in
            // progress.
            helmetScrollView.touchEnabled = false;
            helmetScrollView.inputControlEnabled = false;
            helmetScrollView.CancelAllTouches();
            // Jumps the locked helmet list to _tutorialDefaultHelmet.
            helmetScrollView.GoToHelmet(_tutorialDefaultHelmet);

            // and disable the arena scrolling list
            ScrollViewBehavior arenaScrollView = scrollViewArenas.GetComponent<ScrollViewBehavior>();
            arenaScrollView.touchEnabled = false;
            arenaScrollView.inputControlEnabled = false;
            arenaScrollView.CancelAllTouches();
        }
    }

    /// <summary>
    /// Unsubscribes before calling NextPhase, so later selections on the same list no longer
    /// advance the tutorial.
    /// </summary>
    public void CarScrollviewItemSelected(GameObject item, ScrollViewBehavior sender)
    {
        CarSelectionScrollViewItem data = item.GetComponent<CarSelectionScrollViewItem>();
        scrollViewCarsBlue.GetComponent<CarScrollView>().OnItemSelected -= CarScrollviewItemSelected;
        TutorialSteps.CurrentStep.NextPhase();
    }

    /// <summary>
    /// While a scroll list is active, back returns focus to firstSelectedButton and disables all
    /// lists; otherwise it leaves the screen.
    /// </summary>
    protected override void OnAppleTVBackButtonClick()
    {
        if (_scrollListActive)
        {
            EventSystem.current.SetSelectedGameObject(firstSelectedButton);
            disableAllScrollLists();
        }
        else
        {
            TransitionToPreviousScreen();
        }
    }

    public void setArenaScrollActive()
    {
    }
    public void setBlueCarsScrollActive()
    {
    }
    public void setBlueHelmetsScrollActive()
    {
    }
    public void setRedCarsScrollActive()
    {
    }
    public void setRedHelmetsScrollActive()
    {
    }
    public void positionEnableScrolllistButtons()
    {
        GameManager gman = SingletonBase<GameManager>.Instance;

        Vector2 centerPositionOffset = new Vector2(-0.5f, -4.5f);
    }

    /// <summary>
    /// Applies the same four steps to each of the five views: touch off, input off, touch from
    /// anywhere allowed, and in-progress touches cancelled.
    /// </summary>
    public void disableAllScrollLists()
    {
        ScrollViewBehavior _scrollViewCarsBlue = scrollViewCarsBlue.GetComponent<ScrollViewBehavior>();
        _scrollViewCarsBlue.touchEnabled = false;
        _scrollViewCarsBlue.inputControlEnabled = false;
        _scrollViewCarsBlue.allowTouchFromAnywhere = true;
        _scrollViewCarsBlue.CancelAllTouches();

        ScrollViewBehavior _scrollViewCarsRed = scrollViewCarsRed.GetComponent<ScrollViewBehavior>();
        _scrollViewCarsRed.touchEnabled = false;
        _scrollViewCarsRed.inputControlEnabled = false;
        _scrollViewCarsRed.allowTouchFromAnywhere = true;
        _scrollViewCarsRed.CancelAllTouches();

        ScrollViewBehavior _scrollViewHelmetsBlue = scrollViewHelmetsBlue.GetComponent<ScrollViewBehavior>();
        _scrollViewHelmetsBlue.touchEnabled = false;
        _scrollViewHelmetsBlue.inputControlEnabled = false;
        _scrollViewHelmetsBlue.allowTouchFromAnywhere = true;
        _scrollViewHelmetsBlue.CancelAllTouches();

        ScrollViewBehavior _scrollViewHelmetsRed = scrollViewHelmetsRed.GetComponent<ScrollViewBehavior>();
        _scrollViewHelmetsRed.touchEnabled = false;
        _scrollViewHelmetsRed.inputControlEnabled = false;
        _scrollViewHelmetsRed.allowTouchFromAnywhere = true;
        _scrollViewHelmetsRed.CancelAllTouches();

        ScrollViewBehavior _scrollViewArenas = scrollViewArenas.GetComponent<ScrollViewBehavior>();
        _scrollViewArenas.touchEnabled = false;
        _scrollViewArenas.inputControlEnabled = false;
        _scrollViewArenas.allowTouchFromAnywhere = true;
        _scrollViewArenas.CancelAllTouches();
    }

    /// <summary>
    /// The price is the remote setting EventCalendarMultiplayerMatchPrize, and a balance equal to
    /// the price is enough. For example, with a price of 3, a balance of 3 plays and leaves 0,
    /// while a balance of 2 opens the ticket popup.
    /// </summary>
    public void OnClickPlayEvent()
    {
        int cost = SingletonBase<RemoteSettingsManager>.Instance.EventCalendarMultiplayerMatchPrize;
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData
                .eventCurrency >= cost)
        {
            // The price is spent by adding its negative, tagged as an EventPlay sink.
            SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(
                -cost,
                Utils.EventCurrencySinkOrSource.EventPlay);
            StartEventGame();
        }
        else
        {
            ShowBuyTicketsPopup();
        }
    }

    /// <summary>
    /// Starts an event match as a classic game with single cars. It builds a mission from the
    /// current template, fills its pools with the current picks, makes both players human, logs
    /// analytics and loads the game scene.
    /// </summary>
    private void StartEventGame()
    {
        SingletonBase<MatchSettings>.Instance.gameMode = Utils.GameMode.Classic;
        SingletonBase<MatchSettings>.Instance.useMultipleCars = false;
        SingletonBase<AudioManager>.Instance.ChangeMusic(SingletonBase<AudioManager>.Instance.basicMusicFile);
        SingletonBase<MatchSettings>.Instance.useMultipleCars = false;
        SingletonBase<MissionManager>.Instance.SetUp(new RuntimeMission(currentTemplate.missionTemplate),default(System.DateTime));
        // The pools are set on MissionManager.Mission after SetUp, so they apply to the mission
        // just created.
        SingletonBase<MissionManager>.Instance.Mission.CarPoolP1 = new CarID[] {(CarID)SingletonBase<MatchSettings>.Instance.P1Car};
        SingletonBase<MissionManager>.Instance.Mission.CarPoolP2 = new CarID[] { (CarID)SingletonBase<MatchSettings>.Instance.P2Car };
        // Helmet pools are written only when the template allows choosing helmets; otherwise they
        // stay as SetUp produced them.
        if (currentTemplate.allowChoosingHelmets)
        {
            SingletonBase<MissionManager>.Instance.Mission.HelmetPoolP1 = new HelmetID[] { (HelmetID)SingletonBase<MatchSettings>.Instance.p1Helmet };
            SingletonBase<MissionManager>.Instance.Mission.HelmetPoolP2 = new HelmetID[] { (HelmetID)SingletonBase<MatchSettings>.Instance.p2Helmet };
        }

        // Both players are forced human regardless of the AI flags that chose the layout.
        SingletonBase<MatchSettings>.Instance.p1AIOn = false;
        SingletonBase<MatchSettings>.Instance.p2AIOn = false;
        SingletonBase<MatchSettings>.Instance.demoMode = false;

        // Event matches are always reported as "2P Classic".
        string gameMode = "2P Classic";

        // Each selection value of 0 is reported as "random", and any other value as its enum
        // member name. For example, P1Car 0 becomes "random", while a nonzero P1Car becomes the
        // CarID name found by Enum.GetName.
        List<KeyValuePair<string, object>> extraData = new List<KeyValuePair<string, object>>
        {
            new KeyValuePair<string, object>("game_id",
            SingletonBase<GameManager>.Instance.GenerateMatchID()),
            new KeyValuePair<string, object>("game_mode", gameMode),
            new KeyValuePair<string, object>("game_start_cause", "Menu"),
            new KeyValuePair<string, object>("last_game_mode",
            SingletonBase<GameManager>.Instance.lastGameMode.ToString()),
            new KeyValuePair<string, object>("vehicle_selection",
                SingletonBase<MatchSettings>.Instance.P1Car == 0
                ? "random"
                : System.Enum.GetName(typeof(CarID),
                    SingletonBase<MatchSettings>.Instance.P1Car).ToString()),
            new KeyValuePair<string, object>("arena_selection",
                SingletonBase<MatchSettings>.Instance.level == 0
                ? "random"
                : System.Enum.GetName(typeof(LevelID),
                    SingletonBase<MatchSettings>.Instance.level).ToString()),
            new KeyValuePair<string, object>("helmet_selection",
                SingletonBase<MatchSettings>.Instance.p1Helmet == 0
                ? "random"
                : System.Enum.GetName(typeof(HelmetID),
                    SingletonBase<MatchSettings>.Instance.p1Helmet).ToString()),
        };
        AnalyticsController.GenericAnalyticsEvent("GameStarted", extraData);

        SingletonBase<MatchSettings>.Instance.demoMode = false;
        // SceneManager.LoadScene finishes loading on a later frame, so activeScene is set before
        // the game scene actually starts.
        SceneManager.LoadScene("Game");
        SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Main;
    }

    /// <summary>
    /// Fetches the event currency popup from the parent MenuHandler. Yes starts a purchase of the
    /// event currency pack; both buttons hide the popup.
    /// </summary>
    private void ShowBuyTicketsPopup()
    {
        MenuHandler manager = GetComponentInParent<MenuHandler>();
        Popup popup = manager.GetPopup(Utils.Popups.EventCurrencyIapPopup);

        Popup.BtnDelegate actionYes = () =>
        {
            // The analytics handler is subscribed before BuyItem, so it is already in place when a
            // purchase is reported.
            AnalyticsController.IapBought += HandleEventCurrencyIapAnalytics;
            IAPManager.PurchaseEventActive = true;
            SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.EVENT_CURRENCY_PACK.ItemId);
            popup.Hide();
        };

        Popup.BtnDelegate actionNo = () =>
        {
            popup.Hide();
        };

        // The pack's currency amount is turned into a string by concatenating it with an empty
        // string.
        popup.Init("" + DriveAheadStoreAssets.EVENT_CURRENCY_PACK.CurrencyAmount,
            SingletonBase<LocalizationManager>.Instance.GetString("get_more_tickets"),
            DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem(DriveAheadStoreAssets
                .EVENT_CURRENCY_PACK.ItemId),
            string.Empty,
            string.Empty,
            null,
            Vector2.zero,
            actionYes,
            actionNo);

        AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyShown", null);

        manager.ShowPopup(popup, true);
    }

    /// <summary>
    /// Unsubscribes on the first IapBought report, whatever its sku. A conversion is logged only if
    /// that first reported purchase is the event currency pack.
    /// </summary>
    private void HandleEventCurrencyIapAnalytics(string sku, string name, int coinAmount)
    {
        AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;
        if (sku.Equals(DriveAheadStoreAssets.EVENT_CURRENCY_PACK.ItemId))
        {
            AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyConverted", null);
        }
    }

    /// <summary>
    /// Three nested checks must pass: all five lists have an unlocked item selected, P1Car is 0 or
    /// in openCarIds, and level is 0 or in openLevelIds. Any failure only logs. The level check
    /// uses the value held before the arena list is read further down.
    /// </summary>
    public void OnClickPlay()
    {
        if (scrollViewArenas.GetComponent<ArenaScrollView>().UnlockedItemSelected && scrollViewCarsBlue.GetComponent<CarScrollView>().UnlockedItemSelected && scrollViewCarsRed.GetComponent<CarScrollView>().UnlockedItemSelected && scrollViewHelmetsBlue.GetComponent<HelmetScrollView>().UnlockedItemSelected && scrollViewHelmetsRed.GetComponent<HelmetScrollView>().UnlockedItemSelected)
        {
            if (SingletonBase<MatchSettings>.Instance.P1Car == 0 || SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(SingletonBase<MatchSettings>.Instance.P1Car))
            {
                if (SingletonBase<MatchSettings>.Instance.level == 0 || SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(SingletonBase<MatchSettings>.Instance.level))
                {
                    SingletonBase<MatchSettings>.Instance.gameMode = SingletonBase<GameManager>.Instance.selectedGameMode;





                    int gamesPlayed = SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.GamesPlayed1PScore;

                    // Fewer than five 1P games, against AI, in Classic, starts a tutorial mission
                    // chosen by games played. For example, gamesPlayed 0 keeps mission 984, and
                    // gamesPlayed 2 picks mission 986.
                    if (gamesPlayed < 5 && SingletonBase<MatchSettings>.Instance.p2AIOn
                        && SingletonBase<MatchSettings>.Instance.gameMode == Utils.GameMode.Classic)
                    {
                        RuntimeMission mission = SingletonBase<MissionManager>.Instance.GetMission(984); //first tutorial mission
                        if (gamesPlayed == 1)
                        {
                            mission = SingletonBase<MissionManager>.Instance.GetMission(985);//second tutorial mission
                        }
                        else if (gamesPlayed == 2)
                        {
                            mission = SingletonBase<MissionManager>.Instance.GetMission(986);
                        }
                        else if (gamesPlayed == 3)
                        {
                            mission = SingletonBase<MissionManager>.Instance.GetMission(987);
                        }
                        else if (gamesPlayed == 4)
                        {
                            mission = SingletonBase<MissionManager>.Instance.GetMission(988);
                        }

                        SingletonBase<MatchSettings>.Instance.useMultipleCars = false;

                        // The tutorial mission uses only the car and helmet player one picked.
                        mission.CarPoolP1 = new CarID[] {(CarID) SingletonBase<MatchSettings>.Instance.P1Car};
                        mission.HelmetPoolP1 = new HelmetID[] {(HelmetID) SingletonBase<MatchSettings>.Instance.p1Helmet};

                        
                        // The level comes from the arena list's current item. A nonzero objectId
                        // restricts LevelPool to that level, while 0 leaves the mission's own
                        // pool.
                        int itemIndex =
                            scrollViewArenas.GetComponent<ArenaScrollView>().CurrentItem;
                        GameObject arenaItem =
                            scrollViewArenas.GetComponent<ArenaScrollView>().ObjectAtIndex(itemIndex, true);
                        SingletonBase<MatchSettings>.Instance.level =
                            arenaItem.GetComponent<CarSelectionScrollViewItem>().objectId;
                        if (SingletonBase<MatchSettings>.Instance.level != 0)
                        {
                            mission.LevelPool = new LevelID[]
                                {(LevelID) SingletonBase<MatchSettings>.Instance.level};
                        }

                        //set up mission
                        SingletonBase<MissionManager>.Instance.SetUp(mission,default(System.DateTime));

                        // Marks the match as a tutorial mission against AI with both sides set
                        // explicitly.
                        SingletonBase<GameManager>.Instance.currentMissionType = Utils.MissionType.Tutorial;
                        SingletonBase<MatchSettings>.Instance.p1AIOn = false;
                        SingletonBase<MatchSettings>.Instance.p2AIOn = true;
                        SingletonBase<MatchSettings>.Instance.demoMode = false;

                        // The goal target is the first description replace string, or "-" when
                        // there is none.
                        List<KeyValuePair<string, object>> extraData = new List<KeyValuePair<string, object>>
                        {
                            new KeyValuePair<string, object>("game_id",
                            SingletonBase<GameManager>.Instance.GenerateMatchID()),
                            new KeyValuePair<string, object>("game_mode", "Tutorial mission"),
                            new KeyValuePair<string, object>("game_start_cause", "Menu"),
                            new KeyValuePair<string, object>("last_game_mode",
                            SingletonBase<GameManager>.Instance.lastGameMode.ToString()),
                            new KeyValuePair<string, object>("mission_name", mission.MissionName),
                            new KeyValuePair<string, object>("mission_goal_type", mission.MissionDescrption),
                            new KeyValuePair<string, object>("mission_goal_target",
                                mission.MissionDescriptionReplaceStrings != null
                                && mission.MissionDescriptionReplaceStrings.Length > 0
                                ? mission.MissionDescriptionReplaceStrings[0]
                                : "-"),
                        };
                        AnalyticsController.GenericAnalyticsEvent("GameStarted", extraData);

                        SceneManager.LoadScene("Game");
                        SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Main;
                    }
                    else
                    {
                        // Normal match: no mission, football scores reset to 0, and the level
                        // taken from the arena list as in the tutorial path.
                        SingletonBase<MatchSettings>.Instance.gameMode = SingletonBase<GameManager>.Instance.selectedGameMode;

                        SingletonBase<MatchSettings>.Instance.useMultipleCars = false;
                        SingletonBase<AudioManager>.Instance.ChangeMusic(SingletonBase<AudioManager>.Instance.basicMusicFile);

                        _gman.footballScore1 = 0;
                        _gman.footballScore2 = 0;

                        //set to no mission
                        SingletonBase<MissionManager>.Instance.SetNoMission();

                        int itemIndex = scrollViewArenas.GetComponent<ArenaScrollView>().CurrentItem;
                        GameObject arenaItem =
                            scrollViewArenas.GetComponent<ArenaScrollView>().ObjectAtIndex(itemIndex, true);
                        SingletonBase<MatchSettings>.Instance.level = arenaItem.GetComponent<CarSelectionScrollViewItem>().objectId;

                        int carIndex1 = SingletonBase<MatchSettings>.Instance.P1Car;
                        int carIndex2 = SingletonBase<MatchSettings>.Instance.P2Car;
                        int arenaIndex = SingletonBase<MatchSettings>.Instance.level;

                        string gameMode = string.Empty;
                        // p2AIOn with KOTH gives "1P KOTH" and with Classic gives "1P Classic";
                        // any other mode leaves the string empty. With player two human it is "2P
                        // Classic".
                        if (SingletonBase<MatchSettings>.Instance.p2AIOn)
                        {
                            if (SingletonBase<MatchSettings>.Instance.gameMode == Utils.GameMode.Koth)
                            {
                                gameMode = "1P KOTH";
                            }
                            else if (SingletonBase<MatchSettings>.Instance.gameMode == Utils.GameMode.Classic)
                            {
                                gameMode = "1P Classic";
                            }
                        }
                        else
                        {
                            gameMode = "2P Classic";
                        }

                        // Uses the same 0-to-"random" mapping as StartEventGame's analytics.
                        List<KeyValuePair<string, object>> extraData = new List<KeyValuePair<string, object>>
                        {
                            new KeyValuePair<string, object>("game_id",
                            SingletonBase<GameManager>.Instance.GenerateMatchID()),
                            new KeyValuePair<string, object>("game_mode", gameMode),
                            new KeyValuePair<string, object>("game_start_cause", "Menu"),
                            new KeyValuePair<string, object>("last_game_mode",
                            SingletonBase<GameManager>.Instance.lastGameMode.ToString()),
                            new KeyValuePair<string, object>("vehicle_selection",
                                SingletonBase<MatchSettings>.Instance.P1Car == 0
                                ? "random"
                                : System.Enum.GetName(typeof(CarID),
                                    SingletonBase<MatchSettings>.Instance.P1Car).ToString()),
                            new KeyValuePair<string, object>("arena_selection",
                                SingletonBase<MatchSettings>.Instance.level == 0
                                ? "random"
                                : System.Enum.GetName(typeof(LevelID),
                                    SingletonBase<MatchSettings>.Instance.level).ToString()),
                            new KeyValuePair<string, object>("helmet_selection",
                                SingletonBase<MatchSettings>.Instance.p1Helmet == 0
                                ? "random"
                                : System.Enum.GetName(typeof(HelmetID),
                                    SingletonBase<MatchSettings>.Instance.p1Helmet).ToString()),
                        };
                        AnalyticsController.GenericAnalyticsEvent("GameStarted", extraData);

                        SingletonBase<MatchSettings>.Instance.demoMode = false;
                        SceneManager.LoadScene("Game");
                        SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Main;
                    }
                }
                else
                {
                    Debug.Log("Not selected playable car / helmet / arena");
                }
            }
            else
            {
                Debug.Log("Not selected playable car / helmet / arena");
            }
        }
        else
        {
            Debug.Log("Not selected playable car / helmet / arena");
        }


    }
  

    /// <summary>
    /// Helper
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    public void PlayRandomMirrorMatch()
    {
        // Sets the mirror-match flag and then runs the normal play path. Because of
        // Conditional("DEBUG"), calls to this method are dropped unless DEBUG is defined.
        _gman.randomMirrorMatchesOn = true;
        OnClickPlay();
    }

    /// <summary>
    /// Flips showCars first, then shows the matching pair of lists and gives the button the sprites
    /// for the other choice.
    /// </summary>
    public void SwapCarsToHelmets()
    {
        showCars = !showCars;
        if (showCars)
        {
            // SpriteState is a struct, so it is copied, changed and assigned back for the new
            // pressed sprite to take effect.
            SpriteState newSpriteState = chooseHelmetButton.GetComponent<SoundButton>().spriteState;
            newSpriteState.pressedSprite = helmetDownImage;
            chooseHelmetButton.GetComponent<SoundButton>().spriteState = newSpriteState;
            chooseHelmetButton.GetComponent<Image>().sprite = helmetUpImage;

            scrollViewCarsBlue.SetActive(true);
            scrollViewCarsRed.SetActive(true);
            scrollViewHelmetsBlue.SetActive(false);
            scrollViewHelmetsRed.SetActive(false);

        }
        else
        {
            SpriteState newSpriteState = chooseHelmetButton.GetComponent<SoundButton>().spriteState;
            newSpriteState.pressedSprite = carDownImage;
            chooseHelmetButton.GetComponent<SoundButton>().spriteState = newSpriteState;
            chooseHelmetButton.GetComponent<Image>().sprite = carUpImage;

            scrollViewCarsBlue.SetActive(false);
            scrollViewCarsRed.SetActive(false);
            scrollViewHelmetsBlue.SetActive(true);
            scrollViewHelmetsRed.SetActive(true);
        }
    }
}
