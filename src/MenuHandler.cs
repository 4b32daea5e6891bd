/*
 * Drives a menu UI with two systems: screen-to-screen navigation and a queue of popups. Navigation
 * keeps the menus left behind on a stack. Each transition shows one screen and hides another, then
 * stays locked until both halves of the transition report that they have finished. The stack is
 * saved to GameManager after each move and rebuilt from GameManager's list in Start. Popups are
 * cloned from prefabs on request and shown in arrival order unless a caller bypasses the queue,
 * and each shown popup is drawn above the ones before it. The Android back button closes the top
 * popup first, then pending dialogs, and only then steps back a screen.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MenuHandler : MonoBehaviour
{

    /// <summary>
    /// Scene objects that GetMenuScreenByType hands out. Each one needs a component that implements
    /// IMenuScreen, or the GetComponent calls below return null and the caller throws.
    /// </summary>
    [Header("Menus")]
    public GameObject mainMenuObj;
    public GameObject modeSelectionMenuObj;
    public GameObject carSelectionMenuObj;
    public GameObject casinoMenuObj;
    public GameObject statisticsMenuObj;
    public GameObject iapShopMenuObj;
    public GameObject missionMenuObj;
    public GameObject missionSelectionMenuObj;
    public GameObject settingsMenuObj;
    public GameObject modeSelection2PMenuObj;
    public GameObject superstarStadiumMenuObj;
    public GameObject calendarMenuObj;
    public GameObject inventoryObj;
    public GameObject PrizeMachineObj;
    public GameObject raidBossMenuPrefab;
    public GameObject playerLevelMenuPrefab;
    public GameObject eventCalendarObj;

    /// <summary>
    /// Scene objects that the coin counter helpers switch on and off or animate.
    /// </summary>
    [Header("Coin counter items")]
    public GameObject coinCounterPrefab;
    public GameObject coinCounterUpdater;
    public GameObject flyingCoinsParticlesSystem;

    /// <summary>
    /// Templates that GetPopupByType and GetDailyRewardPopup clone. A fresh instance is made on
    /// every request, so these assets are never shown themselves.
    /// </summary>
    [Header("Popups")]
    public GameObject saleIapPopupPrefab;
    public GameObject infoPopupPrefab;
    public GameObject freeGiftPopupPrefab;
    public GameObject noCoinsPopUpPrefab;
    public GameObject zeroWinChancePopupPrefab;
    public GameObject winPopUpPrefab;
    public GameObject dailyRewardPopUpPrefab;
    public GameObject notifyPopoupPrefab;
    public GameObject textWithCoinShowerPopuPrefab;
    public GameObject ImageWithDescriptionPopupPrefab;
    public GameObject itemUnlockedPopup;
    public GameObject skipMissionPopup;
    public GameObject iapPopupPrefab;
    public GameObject dailyChallengeRewardPopupPrefab;
    public GameObject giftPopupPrefab;
    public GameObject updateAvailablePrefab;
    public GameObject ixroMexCrossPromoPrefab;
    public GameObject rateUsPrefab;
    public GameObject unlockDailyMissionPrefab;
    public GameObject noBoltsPopupPrefab;
    public GameObject ReplaysNotAvailablePrefab;
    public GameObject PrizeMachineWinPrefab;
    public GameObject levelUpPopupPrefab;
    public GameObject levelUpInfoPopupPrefab;
    public GameObject serpentInfoPopupPrefab;
    public GameObject eventCurrencyIapPopupPrefab;
    public GameObject coinPackIapPopupPrefab;
    public GameObject quitGamePopupPrefab;
    public GameObject raidBossLootChestInfoPopupPrefab;
    public GameObject raidBossTutorialPopup1Prefab;
    public GameObject raidBossTutorialPopup2Prefab;
    public GameObject raidBossEventInfoPopupPrefab;
    public GameObject raidBossHuntOrWaitPopupPrefab;
    public GameObject dailyChallengePopupPrefab;
    public GameObject dataRequestPopup;
    public GameObject dataRequestReceivedPopup;
    public GameObject driversLisenceAchievedPopup;
    public GameObject driversLisencePopup;
    public GameObject consentPopup;
    public GameObject deviceInfoPopup;
    public GameObject unlockEventMissionPopup;
    public GameObject eventCalendarInfoPopup1;
    public GameObject eventCalendarInfoPopup2;
    public GameObject eventCalendarInfoPopup3;
    public GameObject eventCalendarInfoPopup4;
    public GameObject eventCalendarInfoPopup5;
    public GameObject eventCalendarInfoPopup6;
    public GameObject giveTicketsPopup;
    public GameObject raidBossWinPopup;
    
    /// <summary>
    /// Menus left behind, most recent on top. The current menu is not in it, so Pop yields the
    /// screen that back navigation returns to.
    /// </summary>
    private Stack<Utils.Menus>  _menuStack;
    /// <summary>
    /// Changes only in ToTransitionFinished, so during a transition it still names the old screen.
    /// </summary>
    private Utils.Menus _currentMenu;
    /// <summary>
    /// Both are Menus.Null when idle. Each is cleared by its own finish callback, and any non-Null
    /// value blocks new transitions.
    /// </summary>
    private Utils.Menus _transitioningTo;
    private Utils.Menus _transitioningFrom;

    /// <summary>
    /// The head of the queue is the popup on screen. It is only peeked when shown and is dequeued
    /// when that popup is dismissed.
    /// </summary>
    private Queue<PopupBase> _popupQueue;
    /// <summary>
    /// True while a queued popup is being shown, which means the queue is not empty while this is
    /// set.
    /// </summary>
    private bool _playingPopupQueue;
    /// <summary>
    /// The most recent popup made visible, cleared on any dismissal. Back-button handling uses it
    /// to decide whether to close a popup.
    /// </summary>
    private PopupBase _topMostPopup;
    /// <summary>
    /// Starts at the int default of 0. It goes up by one for each popup shown and down by one for
    /// each dismissal, so newer popups draw above older ones.
    /// </summary>
    private int _topMostPopupSortingOrder ;
    
    public delegate void MenuLoadedEvent(Utils.Menus menu);

    /// <summary>
    /// Raised from ToTransitionFinished with the menu that has just become current.
    /// </summary>
    public MenuLoadedEvent OnMenuLoaded;

    public Utils.Menus CurrentMenu
    {
        get { return _currentMenu; }
    }

    /// <summary>
    /// Creates the collections in Awake so they exist before Start and before any other script
    /// calls ShowPopup or the transitions. The stack capacity of 1 is only a starting size and
    /// grows as menus are pushed.
    /// </summary>
    private void Awake()
    {
        _menuStack = new Stack<Utils.Menus>(1);
        _popupQueue = new Queue<PopupBase>();
    }

    private void Start()
    {
        // Must run first because it sets _currentMenu, which picks the object activated below.
        InitMenuStack();

        //get the menu gameobject, set it active and call the ready method
        GameObject menuObject = GetMenuScreenByType(_currentMenu);
        
        // The first screen is entered directly, with no Show or Hide animation. WillEnterMenu and
        // DidEnterMenu are called back to back, and the transition flags stay Null.
        menuObject.SetActive(true);

        menuObject.GetComponent<IMenuScreen>().WillEnterMenu();

        menuObject.GetComponent<IMenuScreen>().DidEnterMenu();
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps exactly one back-button handler for
    /// each enable, so re-enabling does not double-handle keys.
    /// </summary>
    void OnEnable()
    {
        InputManager.KeyDown += OnKeyDown;
    }

    private void OnDisable()
    {
        InputManager.KeyDown -= OnKeyDown;
    }

    /// <summary>
    /// Returns the popup instance of the given type
    /// </summary>
    /// <param name="type">popup enum value.</param>
    public Popup GetPopup(Utils.Popups type)
    {
        // Each call makes a new inactive instance parented to this object. The result is null if
        // the prefab has no Popup component.
        GameObject popupObject = GetPopupByType(type);
        
        return popupObject.GetComponent<Popup>();
    }

    /// <summary>
    /// Same lifecycle as GetPopup, but typed for the daily reward prefab. The caller activates it
    /// later, usually through ShowPopup.
    /// </summary>
    public DailyRewardPopup GetDailyRewardPopup()
    {
        //instantiate popup from prefab
        GameObject popupObject = Instantiate(dailyRewardPopUpPrefab);
        //set as a child of this object
        popupObject.transform.SetParent(transform);
        
        //disable the popup object
        popupObject.SetActive(false);
        
        return popupObject.GetComponent<DailyRewardPopup>();
    }


    /// <summary>
    /// Transition the main menu to a different one and call the proper methods.
    /// </summary>
    /// <param name="toMenu">Menu.</param>
    public void TransitionToNextScreen(Utils.Menus toMenu)
    {

        // Refuses to start while either half of the previous transition is still running. Both
        // ToTransitionFinished and FromTransitionFinished must have fired first.
        if (_transitioningTo != Utils.Menus.Null || _transitioningFrom != Utils.Menus.Null)
        {
            return;
        }
        
        // Ignores Null and a request for the menu already shown, so the stack never gains an entry
        // for the screen it is leaving to itself.
        if (toMenu == Utils.Menus.Null || toMenu == _transitioningTo || toMenu == _currentMenu)
        {
            return;
        }

        // Both flags are set before Show and Hide run, so a back press or a second call made
        // during them is rejected.
        _transitioningTo = toMenu;
        _transitioningFrom = _currentMenu;

        //cast the menu screen to the IMenuScreen interface
        IMenuScreen menuTo = GetMenuScreenByType(toMenu).GetComponent<IMenuScreen>();

        // The screen being left becomes the back target. For example, current Main going to Casino
        // leaves Main on top of the stack.
        _menuStack.Push(_currentMenu);

        menuTo.Show();

        IMenuScreen menuFrom = GetMenuScreenByType(_currentMenu).GetComponent<IMenuScreen>();
        menuFrom.Hide();

        // Only WillEnterMenu runs here. The switch of _currentMenu waits for ToTransitionFinished.
        menuTo.WillEnterMenu();

        //save the stack
        Stack<Utils.Menus> s = new Stack<Utils.Menus>(_menuStack);
        s = new Stack<Utils.Menus>(s);
        s.Push(toMenu);

        // The saved stack has the destination on top, which matches what
        // TransitionToPreviousScreen saves.
        GameManager.Instance.StoreMenuStack(s);
        
        
        
    }

    /// <summary>
    /// Hides the current screen and go the the screen before
    /// </summary>
    public void TransitionToPreviousScreen()
    {
        
        // Same lock as in TransitionToNextScreen. A back request during a transition is dropped,
        // not queued.
        if (_transitioningTo != Utils.Menus.Null || _transitioningFrom != Utils.Menus.Null)
        {
            return;
        }
        
        // With nothing to return to, it only logs a message. No flags change and nothing is
        // hidden.
        if (_menuStack.Count < 1)
        {
            Debug.Log("Trying to POP from an empty MenuStack!");
        }
        else
        {

           

            // Saved before the Pop, while the destination is still on top. This keeps the stored
            // stack in the same form as after a forward move: the destination on top.
            GameManager.Instance.StoreMenuStack(_menuStack);
            
            IMenuScreen menuFrom = GetMenuScreenByType(_currentMenu).GetComponent<IMenuScreen>();
            menuFrom.Hide();

            // Removes the back target for good, so going forward again pushes the screen being
            // left anew.
            Utils.Menus toMenu = _menuStack.Pop();
            _transitioningTo = toMenu;
            _transitioningFrom = _currentMenu;


            IMenuScreen menuTo = GetMenuScreenByType(toMenu).GetComponent<IMenuScreen>();


            // The order is the reverse of the forward transition: the old screen is hidden before
            // the destination is shown. Both still run before either animation finishes.
            menuTo.Show();

            menuTo.WillEnterMenu();

           


        }
    }

    //this should be called from the animationEvents (at the end of the transition animations, moves the current menu
    public void ToTransitionFinished()
    {
        // Promotes the target to current and releases the "to" half of the lock. New transitions
        // still wait for FromTransitionFinished.
        _currentMenu = _transitioningTo;
        _transitioningTo = Utils.Menus.Null;

        // OnMenuLoaded is null when nothing has subscribed, so it is only invoked once set.
        if (OnMenuLoaded != null)
        {
            OnMenuLoaded(_currentMenu);
        }
    }

    /// <summary>
    /// Releases the "from" half of the lock. Together with ToTransitionFinished, this re-enables
    /// navigation.
    /// </summary>
    public void FromTransitionFinished()
    {
        _transitioningFrom = Utils.Menus.Null;
    }

    /// <summary>
    /// A bypassing popup appears at once above everything shown so far and never enters the queue.
    /// For example, with the order at 1 it is given 2.
    /// </summary>
    public void ShowPopup(PopupBase popup, bool bypassQueue = false)
    {
        if (bypassQueue)
        {
            Debug.Log("Showing popup " + popup.name + " With sorting order " + _topMostPopupSortingOrder);
            _topMostPopupSortingOrder++;
            popup.SetSortingOrder(_topMostPopupSortingOrder);
            popup.gameObject.SetActive(true);
            _topMostPopup = popup;
        }
        else
        {
            // A queued popup is shown straight away only if no queued popup is on screen.
            // Otherwise it waits until the ones ahead of it are dismissed.
            _popupQueue.Enqueue(popup);
            
            if (!_playingPopupQueue)
            {
                _playingPopupQueue = true;
                ShowNextPopupFromQueue();
            }
        }
    }

    /// <summary>
    /// Switches the counter's scene object on or off. It does not touch the hitbox flag set by
    /// ToggleCoinCounterHitbox.
    /// </summary>
    public void ToggleCoinCounter(bool isActive)
    {
        coinCounterPrefab.SetActive(isActive);
    }

    public void ToggleCoinCounterHitbox(bool isInteractable)
    {
        coinCounterPrefab.GetComponent<CoinCounter>().isInteractable = isInteractable;
    }
        
    /// <summary>
    /// Does nothing when no updater object is assigned. Otherwise it forwards both arguments to
    /// CoinCounterAnimation.
    /// </summary>
    public void PlayFlyingCoins(int amount = 0, bool playCoins = true)
    {
        if (coinCounterUpdater != null)
        {
            coinCounterUpdater.GetComponent<CoinCounterAnimation>().PlayCoins(amount, playCoins);
        }
    }

    /// <summary>
    /// Shows the head of the queue without removing it. PopupDismissed later compares the dismissed
    /// popup against that same head.
    /// </summary>
    public void ShowNextPopupFromQueue ()
    {
        Debug.Log("ShowNextPopupFromQueue, queue length " + _popupQueue.Count);
        if (_popupQueue.Count > 0)
        {
            PopupBase nextPopup = _popupQueue.Peek();

            Debug.Log("Showing popup " + nextPopup.name + " With sorting order " + _topMostPopupSortingOrder);

            _topMostPopupSortingOrder++;
            nextPopup.SetSortingOrder(_topMostPopupSortingOrder);
                
            nextPopup.gameObject.SetActive(true);
            _topMostPopup = nextPopup;
        }
    }

    /// <summary>
    /// Every popup must come back through here when closed, because this undoes the sorting-order
    /// increment and destroys the instance.
    /// </summary>
    public void PopupDismissed(PopupBase popup)
    {
        Debug.Log("popup dismissed " + popup.name);
        
        // Keeps the counter in step with ShowPopup and ShowNextPopupFromQueue. For example, order
        // 2 drops to 1.
        _topMostPopupSortingOrder--;
        // Cleared even if another popup is still visible, so the next back press skips to dialogs
        // or screen navigation until a new popup is shown.
        _topMostPopup = null;
        
        // Only the queued popup on screen advances the queue. Bypassed popups are not in the
        // queue, so they fail the Peek check and are just destroyed. Because the flag is checked
        // first, Peek never runs on an empty queue.
        if (_playingPopupQueue && _popupQueue.Peek() == popup)
        {
                _popupQueue.Dequeue();
                
                if (_popupQueue.Count > 0)
                {
                    ShowNextPopupFromQueue();
                }
                else
                {
                    _playingPopupQueue = false;
                }
        }
        
        // The dismissed instance is always destroyed, so a caller cannot show the same popup
        // object twice.
        Destroy(popup.gameObject);
    }

    /// <summary>
    /// Back presses are ignored while a screen is coming in and until the tutorial is done. After
    /// that, one press does the first available of: hiding the top popup, clearing the dialog
    /// manager's queue, or asking the current screen to go back.
    /// </summary>
    private void OnAndroidBackButtonClick ()
    {
        //if we're transitioning, return
        if (_transitioningTo != Utils.Menus.Null)
        {
            return;
        }

        //block back button during and skip first game
        if (!PlayerDataManager.Instance.IsTutorialCompleted())
        {
            return;
        }
        
        // The screen's own TransitionToPreviousScreen is called here rather than this class's, so
        // each screen decides how back navigation behaves.
        if (_topMostPopup != null)
        {
            _topMostPopup.Hide();
        }
        else if (DADialogManager.Instance.GetQueueLenght() > 0)
        {
            DADialogManager.Instance.EmptyQueue();
        }
        else
        {
            //go back from the current menu screen
            GetMenuScreenByType(_currentMenu).GetComponent<IMenuScreen>().TransitionToPreviousScreen();
        }       
    }
    
    /// <summary>
    /// Initialize the current Menu and stack if its from a different scene
    /// </summary>
    private void InitMenuStack()
    {
        // GameManager's initialMenuOrder lists menus from the bottom of the stack to the current
        // one.
        GameManager gm = GameManager.Instance;
        
        //this is the first time the scene is loaded
        if (gm.initialMenuOrder.Count < 1)
        {
            //current is main, stack is empty
            gm.initialMenuOrder.Add(Utils.Menus.Main);
        }

        // The last entry becomes current. With Main, ModeSelection and CarSelection in the list,
        // CarSelection is current.
        _currentMenu = gm.initialMenuOrder[gm.initialMenuOrder.Count - 1];

        // Earlier entries are pushed in index order, so index 0 ends at the bottom. In the example
        // above, ModeSelection ends up on top as the back target.
        for (int i = 0; i < gm.initialMenuOrder.Count - 1; i++)
        {
            _menuStack.Push(gm.initialMenuOrder[i]);
        }
    }

    /// <summary>
    /// Maps a menu value to its scene object. The mapping is fixed, so adding a menu value needs
    /// both a field and a case here.
    /// </summary>
    private GameObject GetMenuScreenByType(Utils.Menus screen)
    {
        switch (screen)
        {
            case Utils.Menus.Main:
                return mainMenuObj;

            case Utils.Menus.CarSelection:
                return carSelectionMenuObj;

            case Utils.Menus.Casino:
                return casinoMenuObj;

            case Utils.Menus.ModeSelection:
                return modeSelectionMenuObj;

            case Utils.Menus.Statistics:
                return statisticsMenuObj;

            case Utils.Menus.IAPShop:
                return iapShopMenuObj;

            case Utils.Menus.MissionMenu:
                return missionMenuObj;

            case Utils.Menus.MissionSelection:
                return missionSelectionMenuObj;

            case Utils.Menus.Settings:
                return settingsMenuObj;

            case Utils.Menus.ModeSelection2P:
                return modeSelection2PMenuObj;

            case Utils.Menus.SuperstarStadium:
                return superstarStadiumMenuObj;
                            
            case Utils.Menus.Calendar:
                return calendarMenuObj;
                
            case Utils.Menus.Inventory:
                return inventoryObj;    
           
            case Utils.Menus.PrizeMachine:
                return PrizeMachineObj;
            
            case Utils.Menus.PlayerLevel:
                return playerLevelMenuPrefab;

            case Utils.Menus.RaidBoss:
                return raidBossMenuPrefab;
                
            case Utils.Menus.EventCalendar:
                return eventCalendarObj;
                
            // Any value without a case, Null included, falls back to the main menu object.
            default:
                return mainMenuObj;
        }
    }
    
    /// <summary>
    /// Clones the prefab picked by the popup value. Each call creates a new object, and the caller
    /// owns it until PopupDismissed destroys it.
    /// </summary>
    private GameObject GetPopupByType(Utils.Popups popup)
    {
        
        GameObject popupObject;
        switch (popup)
        {
            case Utils.Popups.SaleIap:
                popupObject = Instantiate(saleIapPopupPrefab);

                break;
            
            case Utils.Popups.Info:
                popupObject = Instantiate(infoPopupPrefab);
                break;
            
            case Utils.Popups.CoinReward:
                popupObject = Instantiate(freeGiftPopupPrefab);
                break;
            
            case Utils.Popups.NoCoins:
                popupObject = Instantiate(noCoinsPopUpPrefab);
                break;
            
            case Utils.Popups.ZeroWinChance:
                popupObject = Instantiate(zeroWinChancePopupPrefab);
                break;
            
            //this is the You Won coins popup
            case Utils.Popups.WinPopup:
                popupObject = Instantiate(winPopUpPrefab);
                break;

            case Utils.Popups.NotifyPopup:
                popupObject = Instantiate(notifyPopoupPrefab);
                break;

            case Utils.Popups.TextWithCoinShowerPopup:
                popupObject = Instantiate(textWithCoinShowerPopuPrefab);
                break;
            
            case Utils.Popups.ImageWithDescriptionPopup:
                popupObject = Instantiate(ImageWithDescriptionPopupPrefab);
                break;

            case Utils.Popups.ItemUnlockedPopup:
                popupObject = Instantiate(itemUnlockedPopup);
                break;
            
            case Utils.Popups.Iap:
                popupObject = Instantiate(iapPopupPrefab);
                break;
            
            case Utils.Popups.SkipMissionPopup:
                popupObject = Instantiate(skipMissionPopup);
                break;
            
            case Utils.Popups.DailyChallengeReward:
                popupObject = Instantiate(dailyChallengeRewardPopupPrefab);
                break;
            
            case Utils.Popups.Gift:
                popupObject = Instantiate(giftPopupPrefab);
                break;
            
            case Utils.Popups.UpdateAvailable:
                popupObject = Instantiate(updateAvailablePrefab);
                break;

            case Utils.Popups.IxroMexCrossPromo:
                popupObject = Instantiate(ixroMexCrossPromoPrefab);
                break;

            case Utils.Popups.RateUs:
                popupObject = Instantiate(rateUsPrefab);
                break;
            
            case Utils.Popups.ReplaysNotAvailable:
                popupObject = Instantiate(ReplaysNotAvailablePrefab);
                break;
            
            case Utils.Popups.PrizeMachinePopUp:
                popupObject = Instantiate(PrizeMachineWinPrefab);
                break;

            case Utils.Popups.UnlockDailyMission:
                popupObject = Instantiate(unlockDailyMissionPrefab);
                break;
            
            case Utils.Popups.NoBoltsPopup:
                popupObject = Instantiate(noBoltsPopupPrefab);
                break; 
            
            case Utils.Popups.LevelUpPopup:
                popupObject = Instantiate(levelUpPopupPrefab);
                break;    
                     
            case Utils.Popups.LevelUpInfoPopup:
                popupObject = Instantiate(levelUpInfoPopupPrefab);
                break;
            
            case Utils.Popups.SerpentInfoPopup:
                popupObject = Instantiate(serpentInfoPopupPrefab);
                break;
            
            case Utils.Popups.EventCurrencyIapPopup:
                popupObject = Instantiate(eventCurrencyIapPopupPrefab);
                break;
            
            case Utils.Popups.CoinPackIapPopup:
                popupObject = Instantiate(coinPackIapPopupPrefab);
                break;
            
            case Utils.Popups.QuitGamePopup:
                popupObject = Instantiate(quitGamePopupPrefab);
                break;
            
            case Utils.Popups.RaidBossLootChestInfo:
                popupObject = Instantiate(raidBossLootChestInfoPopupPrefab);
                break;
            
            case Utils.Popups.raidBossEventInfoPopup:
                popupObject = Instantiate(raidBossEventInfoPopupPrefab);
                break;
                
            case Utils.Popups.raidBossTutorialPopup1:
                popupObject = Instantiate(raidBossTutorialPopup1Prefab);
                break;

            case Utils.Popups.raidBossTutorialPopup2:
                popupObject = Instantiate(raidBossTutorialPopup2Prefab);
                break;
            
            case Utils.Popups.raidBossHuntOrWait:
                popupObject = Instantiate(raidBossHuntOrWaitPopupPrefab);
                break;
            
            case Utils.Popups.DailyChallengePopup:
                popupObject = Instantiate(dailyChallengePopupPrefab);
            break;
            
            case Utils.Popups.dataRequestPopup:
                popupObject = Instantiate(dataRequestPopup);
            break;
            
            case Utils.Popups.dataRequestConfirmationPopup:
                popupObject = Instantiate(dataRequestReceivedPopup);
            break;
            
            case Utils.Popups.driversLisenceAchievedPopup:
                popupObject = Instantiate(driversLisenceAchievedPopup);
            break;
            
            case Utils.Popups.driversLisencePopup:
                popupObject = Instantiate(driversLisencePopup);
                break;
            
            case Utils.Popups.consentPopup:
                popupObject = Instantiate(consentPopup);
                break;      
            
            case Utils.Popups.DeviceInfoPopup:
                popupObject = Instantiate(deviceInfoPopup);
                break;
            
            case Utils.Popups.unlockEventMission:
                popupObject = Instantiate(unlockEventMissionPopup);
                break;
                
            case Utils.Popups.eventCalendarInfoPopup1:
                popupObject = Instantiate(eventCalendarInfoPopup1);
                break;
                
            case Utils.Popups.eventCalendarInfoPopup2:
                popupObject = Instantiate(eventCalendarInfoPopup2);
                break;
                
            case Utils.Popups.eventCalendarInfoPopup3:
                popupObject = Instantiate(eventCalendarInfoPopup3);
                break;
            
            case Utils.Popups.eventCalendarInfoPopup4:
                popupObject = Instantiate(eventCalendarInfoPopup4);
                break;
            
            case Utils.Popups.eventCalendarInfoPopup5:
                popupObject = Instantiate(eventCalendarInfoPopup5);
                break;

            case Utils.Popups.eventCalendarInfoPopup6:
                popupObject = Instantiate(eventCalendarInfoPopup6);
                break;
            
            case Utils.Popups.giveTicketsPopup:
                popupObject = Instantiate(giveTicketsPopup);
                break;
            
            case Utils.Popups.raidBossWinPopup:
                popupObject = Instantiate(raidBossWinPopup);
                break;
            
            // Values without a case get the generic info popup instead of failing.
            default:
                popupObject = Instantiate(infoPopupPrefab);
                break;
        }
        
        
        //set as a child of this object
        popupObject.transform.SetParent(transform);
        
        //disable the popup object
        popupObject.SetActive(false);
        
        return popupObject;
    }

    /// <summary>
    /// Only the Android back key is handled. Every other key from InputManager is ignored.
    /// </summary>
    private void OnKeyDown(InputManager.Keys key)
    {
        switch (key)
        {
            case InputManager.Keys.AndroidBackButton:
                OnAndroidBackButtonClick();
            break;
        }

    }
    
}
