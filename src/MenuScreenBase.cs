/*
 * Base behaviour for menu screens run by a parent MenuHandler. Show activates the object and fires
 * the animator's Show trigger. InTransitionFinished reports to the handler and runs DidEnterMenu,
 * which raises the static EnteredMenu event, queues dialogs for unlocked items, drains the saved
 * pending-popup list, may show the rate-the-game popup once, then saves. OutTransitionFinished
 * reports to the handler, runs DidExitMenu and deactivates the object. TryToShowCoinPackPopup
 * offers a coin pack and, through a one-shot IapBought subscription, moves to the prize machine
 * screen when that exact pack is bought.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase.Analytics;
using UnityEngine.EventSystems;
using Serializer;
using static StaticDataObjects;
using Utils;


/// <summary>
/// Awake fetches both required components without null checks, so these attributes make Unity add
/// them whenever the script is attached.
/// </summary>
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(CanvasGroup))]
public class MenuScreenBase : MonoBehaviour, IMenuScreen
{
    public delegate void EnteredMenuEventHandler();

    /// <summary>
    /// Static, so one subscriber hears every screen that finishes entering; it is raised at the
    /// start of DidEnterMenu.
    /// </summary>
    public static event EnteredMenuEventHandler EnteredMenu;

    public GameObject firstSelectedButton;
    private MenuHandler _menuHandlerScript;

    protected RectTransform _rectTransform;

    protected Animator _animator;

    protected CanvasGroup _canvasGroup;

    protected GameManager _gman;

    /// <summary>
    /// Resolved lazily so callers get the handler even before Start has run; while no MenuHandler
    /// exists in the parents, the lookup repeats on every access and returns null.
    /// </summary>
    public MenuHandler MenuHandlerScript
    {
        get
        {
            if (_menuHandlerScript == null)
            {
                _menuHandlerScript = GetComponentInParent<MenuHandler>();
            }
            return _menuHandlerScript;
        }
        private set
        {
            _menuHandlerScript = value;
        }
    }

    /// <summary>
    /// Set on every enable and cleared after the first Update, so OnFirstFrame runs once per
    /// activation rather than once per object lifetime.
    /// </summary>
    private bool _firstFrame;

    /// <summary>
    /// Challenge shown by the latest daily challenge popup; its double-reward button reads it and
    /// then sets it back to null.
    /// </summary>
    private DailyChallenge _currentChallenge;

    /// <summary>
    /// SKU the coin pack popup offered; HandleCoinPackIapBought counts a purchase as a conversion
    /// only when the bought SKU equals it.
    /// </summary>
    private string _advertisedCoinPackSku = string.Empty;

    protected virtual void Awake()
    {
        _animator = GetComponent<Animator>();
        _rectTransform = GetComponent<RectTransform>();

        _canvasGroup = GetComponent<CanvasGroup>();

        _gman = GameManager.Instance;

        // Static SceneManager event, so it keeps this object referenced until OnDestroy removes
        // the handler.
        SceneManager.activeSceneChanged += OnActiveSceneChanged;

    }

    protected virtual void Start()
    {
        // Menu screens put the match into demo mode; PlaySelectedMission in MissionMenu turns it
        // off just before loading the game scene.
        MatchSettings.Instance.demoMode = true;
        MenuHandlerScript = GetComponentInParent<MenuHandler>();
        if (MenuHandlerScript == null)
        {
            Debug.LogError("MenuHandler was not found. There has to be a MenuHandler component in the Canvas");
        }
    }

    protected virtual void OnEnable()
    {
        _firstFrame = true;
    }

    protected virtual void OnDisable()
    {
        // Drops a pending purchase subscription made by the coin pack popup's buy button, so a
        // purchase finishing while this screen is inactive does not run HandleCoinPackIapBought.
        AnalyticsController.IapBought -= HandleCoinPackIapBought;
    }

    protected virtual void OnDestroy()
    {
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    }

    protected virtual void Update()
    {
        if (_firstFrame)
        {
            OnFirstFrame();
            _firstFrame = false;
        }
    }

    protected virtual void OnAppleTVBackButtonClick()
    {
        TransitionToPreviousScreen();
    }

    protected virtual void OnFirstFrame()
    {
        // Gives keyboard, gamepad or remote navigation a starting point; a null
        // firstSelectedButton clears the current selection.
        EventSystem.current.SetSelectedGameObject(firstSelectedButton);
    }

    public virtual void Show()
    {
        // The object is activated before the trigger because an inactive Animator does not
        // evaluate its state machine.
        gameObject.SetActive(true);

        _animator.SetTrigger("Show");
    }

    public virtual void Hide()
    {
        // Only starts the animation; the object stays active until OutTransitionFinished
        // deactivates it.
        _animator.SetTrigger("Hide");
    }

    public virtual void TransitionToNextScreen(Utils.Menus toMenu)
    {
        MenuHandlerScript.TransitionToNextScreen(toMenu);
    }

    public virtual void TransitionToPreviousScreen()
    {
        MenuHandlerScript.TransitionToPreviousScreen();
    }

    protected virtual void InTransitionFinished()
    {
        MenuHandlerScript.ToTransitionFinished();
        DidEnterMenu();
    }

    public virtual void OutTransitionFinished()
    {
        MenuHandlerScript.FromTransitionFinished();
        DidExitMenu();
        gameObject.SetActive(false);
    }

    public virtual void WillEnterMenu()
    {
    }

    public virtual void DidEnterMenu()
    {

        // send notification
        if (EnteredMenu != null)
        {
            EnteredMenu();
        }

        // check for newly unlocked items to show popups
        List<AchievementCondition> unlockedConditions = _gman.UnlockItems(ItemType.Car);
        ShowRewardPopupsFromUnlockConditions(unlockedConditions);

        unlockedConditions = _gman.UnlockItems(ItemType.Helmet);
        ShowRewardPopupsFromUnlockConditions(unlockedConditions);

        unlockedConditions = _gman.UnlockItems(ItemType.Level);
        ShowRewardPopupsFromUnlockConditions(unlockedConditions);

        // Dispatches each pending popup by its runtime type; an entry of any other type shows
        // nothing but is still removed by the Clear below.
        foreach (var item in PlayerDataManager.Instance.PlayerData.pendingAchievementPopups)
        {
            if (item is AchievementItem)
            {
                var achievementItem = (AchievementItem)item;
                AchievementCondition condition = StaticDataObjects.GetAchievementConditionForItem(achievementItem.type, achievementItem.id);
                string msg = string.Empty;
                if (condition != null)
                {
                    msg = condition.GetLocalizedDescription();
                }
                ShowRewardPopup(achievementItem.type, achievementItem.id, msg);
            }
            else if (item is DailyChallenge)
            {
                var challenge = (DailyChallenge)item;
                ShowDailyChallengeRewardPopup(challenge);
            }
            else if (item is BoltGift)
            {
                var gift = (BoltGift)item;
                var popup = MenuHandlerScript.GetPopup(Popups.WinPopup);
                var giftSprite = AssetManager.Instance.GetSprite("prize_6_bolts");
                // Title is the localized you_got text and the message is the gift's own
                // description; no button labels or callbacks are given.
                popup.Init(LocalizationManager.Instance.GetString("you_got"), gift.description, string.Empty, string.Empty, string.Empty, giftSprite, new Vector2(2, 2), null, null, 3);
                MenuHandlerScript.ShowPopup(popup);
            }
            else if (item is GiftItem)
            {
                GiftItem giftItem = (GiftItem)item;
                ShowGiftPopup(giftItem);
            }
        }
        // Emptied after the loop and before SaveGame, so the same popups are not offered again on
        // the next menu entry or the next launch.
        PlayerDataManager.Instance.PlayerData.pendingAchievementPopups.Clear();

        // show rate game popup
        if (_gman.showRateUsPopup)
        {
            Popup popup = MenuHandlerScript.GetPopup(Popups.RateUs);
            Popup.BtnDelegate del1 = () =>
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveahead&hl=en");
                popup.Hide();
            };
            Popup.BtnDelegate del2 = () =>
            {
                popup.Hide();
            };
            string message = LocalizationManager.Instance.GetString("rate_the_game");
            string yes = LocalizationManager.Instance.GetString("sure");
            string no = LocalizationManager.Instance.GetString("no_thanks");
            popup.Init(string.Empty, message, yes, no, string.Empty, null, default(Vector2), del1, del2);
            MenuHandlerScript.ShowPopup(popup);

            // Both flags are reset inside the branch so the popup appears once; the saved
            // rateUsPopupShown keeps that across sessions.
            _gman.showRateUsPopup = false;

            PlayerDataManager.Instance.PlayerData.rateUsPopupShown = true;
        }

        // Persists the cleared pending list and the rate-us flag along with any unlocks made
        // above.
        PlayerDataManager.Instance.SaveGame();

        _gman.randomMirrorMatchesOn = false;
    }

    public virtual void DidExitMenu()
    {

    }

    protected virtual void OnActiveSceneChanged(Scene from, Scene to)
    {
        if (to.name.Equals("Menu"))
        {
        }
    }

    public void TryToShowCoinPackPopup()
    {
        // Exits when no player data manager exists yet or the player already has enough coins for
        // the prize machine, so the offer only reaches players short of that cost.
        if (PlayerDataManager.Instance == null || PlayerDataManager.Instance.PlayerData.coins >= GlobalConstants.PRIZE_MACHINE_COST)
        {
            return;
        }

        if (!GameManager.Instance.IAPManager.IsInitialized())
        {
            return;
        }

        PlayerDataObject playerData = PlayerDataManager.Instance.PlayerData;

        if (playerData.coinpackPopupSequence == null)
        {
            playerData.coinpackPopupSequence = new PopupShowSequence();
        }

        int sessionCount = PlayerDataManager.Instance.PlayerData.statistics.GetSessionCount();

        // Session counts passed with the current session count to NeedsToBeShownThisSession, which
        // decides whether this session gets the popup.
        int[] sequence = new int[] { 2, 3, 5, 8 };

        if (playerData.coinpackPopupSequence.NeedsToBeShownThisSession(sessionCount, sequence))
        {
            VirtualCurrencyPack selectedPack = DriveAheadStoreAssets.FLYING_START_PACK;

            // check previous iap purchases
            IList<string> history = PlayerDataManager.Instance.PlayerData.GetBoughtIaps();
            if (history.Count > 0)
            {
                var coinPacks = DriveAheadStoreAssets.GetCurrencyPacks();

                bool breakLoops = false;
                // History is scanned from its last entry backwards, and breakLoops ends the outer
                // loop on the first match, so the coin pack nearest the end wins; for history
                // [coinA, other, coinB], coinB is checked first and selected.
                for (int i = history.Count - 1; i >= 0 && !breakLoops; i--)
                {
                    for (int j = 0; j < coinPacks.Length; j++)
                    {
                        // A pack counts only if its SKU matches and it pays out the coin currency,
                        // so packs of other currencies are skipped.
                        if (history[i].Equals(coinPacks[j].ItemId) && coinPacks[j].CurrencyId.Equals(DriveAheadStoreAssets.COIN_CURRENCY.ItemId))
                        {
                            selectedPack = coinPacks[j];
                            // Set here for a past pack, and again below for whichever pack is
                            // offered.
                            _advertisedCoinPackSku = selectedPack.ItemId;
                            breakLoops = true;
                            break;
                        }
                    }
                }
            }

            _advertisedCoinPackSku = selectedPack.ItemId;

            Sprite packSprite;
            // Four known packs map to their own sprite; any other selected pack falls back to
            // prize_4.
            if (selectedPack.ItemId.Equals(DriveAheadStoreAssets.WARM_UP_PACK.ItemId))
            {
                packSprite = AssetManager.Instance.GetSprite("prize_1");
            }
            else if (selectedPack.ItemId.Equals(DriveAheadStoreAssets.FLYING_START_PACK.ItemId))
            {
                packSprite = AssetManager.Instance.GetSprite("prize_3");
            }
            else if (selectedPack.ItemId.Equals(DriveAheadStoreAssets.TURBOCHARGER_PACK.ItemId))
            {
                packSprite = AssetManager.Instance.GetSprite("prize_5");
            }
            else if (selectedPack.ItemId.Equals(DriveAheadStoreAssets.GRAND_COLLECTOR_PACK.ItemId))
            {
                packSprite = AssetManager.Instance.GetSprite("prize_7");
            }
            else
            {
                packSprite = AssetManager.Instance.GetSprite("prize_4");
            }

            string price = DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem(selectedPack.ItemId);
            Popup popup = MenuHandlerScript.GetPopup(Popups.CoinPackIapPopup);
            Popup.BtnDelegate btn1 = delegate ()
            {
                // Subscribing before BuyItem means the handler is attached before any purchase
                // event can arrive; the handler removes itself on its first call.
                AnalyticsController.IapBought += HandleCoinPackIapBought;
                IAPManager.PurchaseEventActive = true;
                GameManager.Instance.IAPManager.BuyItem(selectedPack.ItemId);
                popup.Hide();
            };

            Popup.BtnDelegate btn2 = delegate ()
            {
                popup.Hide();
            };
            popup.Init(selectedPack.CurrencyAmount.ToString(), selectedPack.Name, price, string.Empty, string.Empty, packSprite, default(Vector2), btn1, btn2);
            AnalyticsController.GenericAnalyticsEvent("PopupCoinPackShown", null, 0, true);
            MenuHandlerScript.ShowPopup(popup);
        }
    }

    private void HandleCoinPackIapBought(string sku, string name, int coinAmount)
    {
        AnalyticsController.IapBought -= HandleCoinPackIapBought;

        // Only a purchase of the advertised pack counts as converted and leads on to the prize
        // machine screen; any other purchase just ends the subscription.
        if (sku.Equals(_advertisedCoinPackSku))
        {
            AnalyticsController.GenericAnalyticsEvent("PopupCoinPackConverted", null, 0, true);
            MenuHandlerScript.TransitionToNextScreen(Menus.PrizeMachine);
        }
    }
    private void ShowRewardPopupsFromUnlockConditions(List<AchievementCondition> unlockedConditions)
    {
        if (unlockedConditions.Count > 0)
        {
            // Items have been unlocked, so show a popup informing the player.
            foreach (var condition in unlockedConditions)
            {
                string description = condition.GetLocalizedDescription();
                // Line breaks in the localized description are flattened to spaces for the reward
                // dialog.
                description = description.Replace("\n", " ");
                ShowRewardPopup(condition.itemTypeToBeUnlocked, condition.itemToBeUnlockedID, description);
            }
        }
    }

    private void ShowRewardPopup(ItemType itemType, int id, string description)
    {
        // The created dialog is cast to ItemRewardDialog, so CreateDialog must return that type
        // for ItemReward.
        ItemRewardDialog dialog = (ItemRewardDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.ItemReward);
        ContentInfoScriptable info = ResourceManagerMono.Instance.GetContentInfoForItem(itemType, id);
        dialog.SetUp("you_got", info, info.Thumb, description, true);
        DADialogManager.Instance.QueueDialogue(dialog);
    }

    private void ShowDailyChallengeRewardPopup(DailyChallenge challenge)
    {
        // Kept in a field for the double-reward button, which reads _currentChallenge rather than
        // the captured challenge parameter.
        _currentChallenge = challenge;

        var popup = MenuHandlerScript.GetPopup(Popups.DailyChallengeReward);
        var slm = LocalizationManager.Instance;
        var gman = GameManager.Instance;
        // Standard claim: GiveRewards grants the rewards, the flying coins show the coin amount
        // times the reward multiplier, and when an ad is ready the interstitial counter is bumped
        // and saved.
        Popup.BtnDelegate rewardBtn = delegate ()
        {
            // grant reward
            gman.GiveRewards(challenge.rewards, true, string.Empty);

            // With a 50-coin reward and a multiplier of 2 this is 100, the same value coinText1
            // shows; coinText2 would read 200.
            int rewardToBeGiven = challenge.CoinRewardAmount() * gman.GetRewardMultiplier();

            gman.PlayFlyingCoins(rewardToBeGiven, true);

            if (AdsHelper.Instance.IsAdReady())
            {
                ++PlayerDataManager.Instance.PlayerData.interstitialCounter;
                PlayerDataManager.Instance.SaveGame();
            }

            popup.Hide();
        };

        // Double option: adds the coin reward times the multiplier straight to the balance and
        // saves. It then plays a rewarded ad when ads are enabled and ready, passing the base and
        // doubled amounts; otherwise it only plays the flying-coin effect. Either way
        // _currentChallenge is cleared.
        Popup.BtnDelegate doubleBtn = delegate ()
        {
            PlayerDataManager.Instance.PlayerData.AddCoins(challenge.CoinRewardAmount() * gman.GetRewardMultiplier(), CoinSinkOrSource.MissionReward);
            PlayerDataManager.Instance.SaveGame();
            Debug.Log("Daily Challenge btn2 onclick");
            if (ResourceManagerMono.Instance.IsAdsEnabled() && AdsHelper.Instance.IsAdReady())
            {
                AdsHelper.Instance.ShowRewardedAd(AdRewardType.Coins, "DoubleDailyChallengeReward", _currentChallenge.CoinRewardAmount(), _currentChallenge.CoinRewardAmount() * 2);
                _currentChallenge = null;
            }
            else
            {
                GameManager.Instance.PlayFlyingCoins(_currentChallenge.CoinRewardAmount() * _gman.GetRewardMultiplier(), true);
                _currentChallenge = null;
            }

            popup.Hide();
        };

        string description;
        // Challenges with replacement strings get them formatted into the localized description;
        // the others use the plain string.
        if (challenge.descriptionReplaceStrings == null)
        {
            description = slm.GetString(challenge.descriptionKey);
        }
        else
        {
            description = slm.GetFormattedString(challenge.descriptionKey, challenge.descriptionReplaceStrings);
        }

        string coinText1 = (challenge.CoinRewardAmount() * gman.GetRewardMultiplier()).ToString();
        string coinText2 = (challenge.CoinRewardAmount() * gman.GetRewardMultiplier() * 2).ToString();

        popup.Init(slm.GetString("daily_challenge_complete"),
            description,
            coinText1,
            coinText2,
            string.Empty, null, default(Vector2), rewardBtn, doubleBtn);
        MenuHandlerScript.ShowPopup(popup);
    }

    private void ShowGiftPopup(GiftItem item)
    {
        Popup popup = MenuHandlerScript.GetPopup(Popups.Gift);

        Sprite sp = null;
        string name = null;

        if (item.type == Mission.RewardType.Car)
        {
            CarBehavior car = GameManager.Instance.GetCar(item.value);
            var carName = car.nameKey;
            // don't use thumb! it's shit!
            sp = AssetManager.Instance.GetSprite(carName + "_blue_built");

            name = LocalizationManager.Instance.GetString(car.localizationKey);
        }
        else if (item.type == Mission.RewardType.Level)
        {
            ArenaContentInfoScriptable arena = GameManager.Instance.GetLevel(item.value);
            // Level sprite names are level followed by the arena ID, for example level3 for ID 3.
            sp = AssetManager.Instance.GetSprite("level" + arena.ID);
            name = LocalizationManager.Instance.GetString(arena.NameKey);
        }
        else if (item.type == Mission.RewardType.Helmet)
        {
            Debug.LogError("Helmet gift not implemented in MenuScreenBase.cs");
        }

        Popup.BtnDelegate del1 = () => { popup.Hide(); };
        // Title and message are localization keys taken from the gift item; the name goes in as
        // the third text, and the single callback only closes the popup.
        popup.Init(LocalizationManager.Instance.GetString(item.topic), LocalizationManager.Instance.GetString(item.description), name, string.Empty, string.Empty, sp, default(Vector2), del1);
        MenuHandlerScript.ShowPopup(popup);
    }
}
