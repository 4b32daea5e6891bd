/*
 * Builds and runs the in-app purchase shop screen as a horizontal scroll view of section dividers
 * and purchase cards. OnEnable resets the running width and card count, then builds four sections
 * in a fixed order from the rotation controller's lists, with CreateDivider and MakeButton adding
 * to the width as they go, and finally sizes the content to fit. OnDisable and Refresh destroy
 * every child so the next build starts from an empty content panel. DidEnterMenu snaps the view to
 * the divider for the current target tab, falling back to the coins divider. Each card's click
 * reaches OnButtonClick with its SKU, which applies a cooldown, starts a store purchase or shows a
 * dialog first, and sends an analytics event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using IapControllers;

public class IAPShopMenu : MenuScreenBase
{
    /// <summary>
    /// Parent of every divider and card. Its HorizontalLayoutGroup supplies the padding and spacing
    /// used in the width sums, and OnDisable and Refresh destroy all of its children.
    /// </summary>
    public RectTransform scrollViewContent;

    public GameObject IapCardPrefab;
    public GameObject IapCardPrefabChristmas;
    public GameObject IapCardPrefabGrandPrix;
    public GameObject IapCardPrefabStarterPack;
    [SerializeField] private GameObject IapCardPrefabWinter;
    [SerializeField] private GameObject IapCardPrefabSpectacleArenaPack;
    public GameObject IapCardPrefabHotwheelsSmall;
    public GameObject IapCardPrefabHotwheelsLarge;
    public GameObject IapCardPrefabHotwheelsGolden;
    public GameObject IapCardPrefabHotwheelsMega2;
    public GameObject IapCardPrefabHotwheelsExtra;
    public GameObject IapCardPrefabHotwheelsLevel;
    [SerializeField] private GameObject IapCardPrefabSnowballFight;
    [SerializeField] private GameObject IapCardPrefabStayFrosty;
    [SerializeField] private GameObject IapCardPrefabTheRevolution;
    [SerializeField] private GameObject IapCardPrefabDinoPack;
    [SerializeField] private GameObject IapCardPrefabRobotsPack;
    [SerializeField] private GameObject IapCardPrefabWarfarePack;
    [SerializeField] private GameObject IapCardPrefabGuardiansPack;
    [SerializeField] private GameObject IapCardPrefabDragonsPack;
    [SerializeField] private GameObject IapCardPrefabFireworksPack;
    [SerializeField] private GameObject IapCardPrefabSummerSoccer2018Pack;
    private GameObject FacebookButton;

    /// <summary>
    /// Prefab instantiated for each of the four section dividers in OnEnable. Only the label text
    /// differs between them.
    /// </summary>
    public GameObject NormalDividerPrefab;

    /// <summary>
    /// Assigned twice in OnEnable, so it ends up holding the "coins_store" divider. DidEnterMenu
    /// uses it as the snap target for the coins tab and as the fallback for every other tab.
    /// </summary>
    private GameObject _coinDivider;
    private GameObject _contentDivider;
    private GameObject _HWdivider;
    private GameObject _SpecialOfferDivider;


    /// <summary>
    /// Time.time of the last click that got past the cooldown. It starts at 0, so any click while
    /// Time.time is 1.0 or less is also ignored.
    /// </summary>
    private float _lastButtonClickTime;
    /// <summary>
    /// Minimum gap in seconds between handled clicks. A click whose Time.time is within this many
    /// seconds of the last handled one, the boundary included, is dropped.
    /// </summary>
    private float _buttonCooldown = 1.0f;
    /// <summary>
    /// Counts cards only, not dividers. OnEnable uses it to work out how many spacing gaps to add
    /// to the content width.
    /// </summary>
    private int buttonCount;
    /// <summary>
    /// Running width of the scroll content. It is reset in OnEnable, grows in CreateDivider and
    /// MakeButton, shrinks when a divider is hidden, and is finally applied as the content's
    /// sizeDelta.x.
    /// </summary>
    private float contentWidth;
    /// <summary>
    /// Set at the end of the first OnEnable. Refresh does nothing until this is true, so it cannot
    /// build the shop before the screen has been shown.
    /// </summary>
    private bool _OnEnableCalled;
    private GameManager gman;

    /// <summary>
    /// Read once per OnEnable and passed to every card as its interactable flag. Cards built while
    /// the store is not initialized cannot be clicked.
    /// </summary>
    private bool iapInitialized;
    private bool hasInternet;

    /// <summary>
    /// Its width is set to the parent canvas width on each enable. Its height is left unchanged.
    /// </summary>
    public RectTransform ScrollViewRect;

    /// <summary>
    /// Supplies the item list for each tab category. Every card's SKU, localized name key, picture,
    /// prefab and description come from these entries.
    /// </summary>
    public IAPRotationController _rotationController;

    private int hotWheelsButtonCount;

    /// <summary>
    /// Used in DidEnterMenu to pick a normalized scroll target of (value - 1) * 0.15. With the
    /// default 0 this gives -0.15, which ScrollToRelativePos rejects at once.
    /// </summary>
    private int btnCountBeforeFestiveButtons;
    /// <summary>
    /// Overwritten from GameManager.CurrentIapTarget on every enable. DidEnterMenu matches it
    /// against "normal", "special", "hotwheelsTab" and "coins"; any other value picks the
    /// special-offer divider if that divider is active.
    /// </summary>
    private string CurrentTab = "normal";
    /// <summary>
    /// Found lazily on the first SnapTo call, from the first ScrollRect among this object's
    /// children.
    /// </summary>
    protected ScrollRect _scrollRect;
    protected RectTransform _contentPanel;
    /// <summary>
    /// Handle of the running snap coroutine. SnapTo and StopScrolView keep it so the current
    /// transition can be stopped before a new one starts.
    /// </summary>
    private IEnumerator _transitionRoutine;


    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Rebuilds the whole shop. The layout order is: offers divider, special-offer cards, items
    /// divider, content cards, tickets divider, event-currency cards, coins divider, coin cards.
    /// Refresh also calls it directly, which runs base.OnEnable and the player-data updates at the
    /// end a second time.
    /// </summary>
    protected override void OnEnable()
    {
        gman = GameManager.Instance;
        // Captured before any card is made, because MakeButton reads this field to decide whether
        // each card can be clicked.
        iapInitialized = gman.IAPManager.IsInitialized();
        hasInternet = gman.HasInternetConnection();
        CurrentTab = gman.CurrentIapTarget;
        base.OnEnable();
        var layoutGroup = scrollViewContent.GetComponent<HorizontalLayoutGroup>();

        // Both totals must start at zero, because Refresh calls this method again and the totals
        // only ever accumulate.
        buttonCount = 0;
        contentWidth = 0;

        // The divider is created and its width counted before the tab reports whether it has any
        // items. It is undone below if the tab turns out to be empty.
        _SpecialOfferDivider = CreateDivider(NormalDividerPrefab, "offers");
        bool dividerUsed = CreateSpecialOfferTab();
        // An inactive child is skipped by the HorizontalLayoutGroup, so hiding the divider removes
        // it from the layout. Its width is taken back out of the total to match.
        if (!dividerUsed)
        {
            // This reverses exactly what CreateDivider added. For example, a 120-wide divider with
            // padding.left 10 added 130, and 130 is subtracted here.
            contentWidth -= _SpecialOfferDivider.GetComponent<RectTransform>().rect.width + layoutGroup.padding.left;
            _SpecialOfferDivider.SetActive(false);
        }

        // Same pattern as the offers section: the "items" divider is kept only if the content list
        // produced at least one card.
        _contentDivider = CreateDivider(NormalDividerPrefab, "items");
        dividerUsed = CreateContentTab();
        if (!dividerUsed)
        {
            contentWidth -= _contentDivider.GetComponent<RectTransform>().rect.width + layoutGroup.padding.left;
            _contentDivider.SetActive(false);
        }

        // The tickets divider is kept regardless of its list, because CreateEventCurrencyTab
        // returns true even when the list is empty. The field is then overwritten on the next
        // line, so no field refers to the tickets divider afterwards.
        _coinDivider = CreateDivider(NormalDividerPrefab, "tickets");
        dividerUsed = CreateEventCurrencyTab();
        // The coins divider is also never hidden, since CreateCoinTab always returns true. The
        // return values of these last two tabs are not checked.
        _coinDivider = CreateDivider(NormalDividerPrefab, "coins_store");
        dividerUsed = CreateCoinTab();


		// Adds outer padding and one spacing gap between each pair of cards. For example, left 10,
		// right 10, spacing 5 and 4 cards give 10 + 10 + 5 * 3 = 35. Dividers are not in
		// buttonCount, so they add no spacing gaps.
		float padding = layoutGroup.padding.left + layoutGroup.padding.right + layoutGroup.spacing * (buttonCount - 1);
        contentWidth += padding;
        var scrollRectTransform = scrollViewContent.GetComponent<RectTransform>();
        // The content height is fixed at 195 regardless of card sizes. Only the width is derived
        // from the running total.
        scrollRectTransform.sizeDelta = new Vector2(contentWidth, 195);
        // The content is drawn at 1.1 times its size. The width total above is in unscaled units.
        scrollRectTransform.localScale = new Vector3(1.1f,1.1f,1);
        var rectt = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        var w = rectt.rect.width;
        // Stretches the visible scroll viewport to the full width of the parent canvas, keeping
        // its current height.
        ScrollViewRect.sizeDelta = new Vector2(w, ScrollViewRect.sizeDelta.y);

        // Set after the build finishes, so Refresh only acts once a complete build has happened.
        _OnEnableCalled = true;

        // Marks the new-offer guide entry as seen and records the visit time from server or device
        // time. Both are done on every enable, including enables triggered by Refresh.
        SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add("NewIAPOffer");
        SingletonBase<PlayerDataManager>.Instance.PlayerData.iapStoreLastVisitDate = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
    }

    /// <summary>
    /// Instantiates a divider under the scroll content, adds its width plus the layout's left
    /// padding to contentWidth, and sets its first child Text to the localized string for the given
    /// key. OnEnable relies on this exact amount when it subtracts the width of a hidden divider.
    /// </summary>
    private GameObject CreateDivider(GameObject dividerPrefab, string dividerTextLocKey)
    {
        var divider = Instantiate(dividerPrefab);
        // Passing false as worldPositionStays keeps the prefab's local layout values instead of
        // preserving a world position, so the layout group can place the divider.
        divider.GetComponent<RectTransform>().SetParent(scrollViewContent, false);

        var layoutGroup = scrollViewContent.GetComponent<HorizontalLayoutGroup>();
        // The divider's rect width is read right after parenting, before any layout pass. The sum
        // therefore uses the prefab's own rect size.
        contentWidth += divider.GetComponent<RectTransform>().rect.width + layoutGroup.padding.left;

        var text = divider.GetComponentInChildren<Text>();
        text.text = SingletonBase<LocalizationManager>.Instance.GetString(dividerTextLocKey);

        return divider;
    }

    /// <summary>
    /// Clears every divider and card when the screen is disabled, so the next OnEnable rebuilds
    /// from an empty content panel.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        // Destroy all children of the scroll view content.
        var childrenLength = scrollViewContent.childCount;
        // Children are gathered into an array before destroying any of them, so the destroy loop
        // walks a fixed list instead of indexing a live child list.
        Transform[] children = new Transform[childrenLength];
        for (int i = 0; i < scrollViewContent.childCount; i++)
        {
            children[i] = scrollViewContent.GetChild(i);
        }
        for (int i = 0; i < children.Length; i++)
        {
            // Unity's Destroy takes effect at the end of the frame. Until then the objects remain
            // children of the content.
            Destroy(children[i].gameObject);
        }
    }
    /// <summary>
    /// Rebuilds the shop in place: it destroys all current children and runs OnEnable again. The
    /// old objects are only removed at the end of the frame, but the new width is computed from
    /// zero, not from the child count.
    /// </summary>
    public void Refresh()
    {
        // Does nothing if the screen has never been enabled, so no cards are built before their
        // first normal setup.
        if (!_OnEnableCalled)
        {
            return;
        }

        var childrenLength = scrollViewContent.childCount;
        Transform[] children = new Transform[childrenLength];
        for (int i = 0; i < scrollViewContent.childCount; i++)
        {
            children[i] = scrollViewContent.GetChild(i);
        }
        for (int i = 0; i < children.Length; i++)
        {
            Destroy(children[i].gameObject);
        }
  
        // Calling OnEnable directly re-reads the store state and CurrentTab, then rebuilds every
        // section.
        OnEnable();
    }
    /// <summary>
    /// Runs once the menu is shown. It optionally starts a stepwise scroll during the holiday sale,
    /// then snaps to the divider for CurrentTab and logs a menu-entered analytics event. It reads
    /// dividers created in OnEnable, so it depends on OnEnable having run first.
    /// </summary>
    public override void DidEnterMenu()
    {
        base.DidEnterMenu();
        if (DriveAheadStoreAssets.IsChristmasHolidaySaleActive())
        {
            // Target is (btnCountBeforeFestiveButtons - 1) * 0.15 as a normalized position. For
            // example, 3 gives 0.3, while 0 gives -0.15, which the coroutine rejects at once.
            StartCoroutine(ScrollToRelativePos((btnCountBeforeFestiveButtons - 1) * 0.15f));
        }

        GameObject go = null;
        Debug.Log(CurrentTab);
        // Each named tab chooses its divider only when that divider exists and is active.
        // Otherwise go stays null and the coins fallback below is used.
        switch (CurrentTab)
        {
            case "normal":
            {
                if (_contentDivider && _contentDivider.activeSelf)
                {
                    go = _contentDivider;
                    Debug.Log("Special");
                }

                break;
            }
            case "special":
            {
                if (_SpecialOfferDivider && _SpecialOfferDivider.activeSelf)
                {
                    go = _SpecialOfferDivider;
                    Debug.Log("Special");
                }

                break;
            }
            case "hotwheelsTab":
            {
                if (_HWdivider != null && _HWdivider.activeSelf)
                {
                    go = _HWdivider;
                    Debug.Log("hw");
                }

                break;
            }
            // The coins tab takes the coins divider without checking whether it is active. If that
            // divider is null, go stays null and the fallback block runs.
            case "coins":
            {
                go = _coinDivider;
                Debug.Log("coins");
                break;
            }
            // Any unrecognised tab value goes to the special-offer divider when it is shown.
            // Otherwise it falls through to coins.
            default:
            {
                if (_SpecialOfferDivider.activeSelf)
                {
                    go = _SpecialOfferDivider;
                }

                break;
            }
        }

        // Fallback to the coins divider. The error is only logged; the code still snaps to
        // _coinDivider afterwards.
        if (go == null)
        {
            if (_coinDivider == null || !_coinDivider.activeSelf)
            {
                Debug.LogError("Coin divider missing!!!");
            }

            go = _coinDivider;
        }

        // Snaps the content so the chosen divider sits near the left edge of the view. SnapTo
        // starts a coroutine, so the movement happens over the following frames.
        SnapTo(go.transform.GetComponent<RectTransform>());
        AnalyticsController.GenericAnalyticsEvent("MenuEnteredIapShop");
    }

    /// <summary>
    /// Adds one card per special-offer entry from the rotation controller and returns true if at
    /// least one was added. OnEnable uses the result to keep or hide the offers divider.
    /// </summary>
    private bool CreateSpecialOfferTab()
    {
        bool dividerUsed = false;

        var list = _rotationController.GetIAPList(Utils.IAPTabCategory.SpecialOffer);
        foreach (var item in list)
        {
            // showCoin is false for this tab. Passing -1 as the special amount means MakeButton
            // leaves the card's special coin amount unset.
            MakeButton(iapInitialized, item.IAPSKUString, SingletonBase<LocalizationManager>.Instance.GetString(item.IAPNameLocalizationKey),
                       DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem(item.IAPSKUString), item.IapPicture,
                       item.ButtonPrefab, false, item.IapPictureScale, -1, item.IAPDescription, item.IAPDescReplacementStrings, item.AltText1, item.AltText2);
            dividerUsed = true;
        }
        return dividerUsed;
    }

    /// <summary>
    /// Same as the special-offer tab but for the Content category. Its result decides whether the
    /// "items" divider stays visible.
    /// </summary>
    private bool CreateContentTab()
    {
        bool dividerUsed = false;

        var list = _rotationController.GetIAPList(Utils.IAPTabCategory.Content);

        foreach (var item in list)
        {
            MakeButton(iapInitialized, item.IAPSKUString, SingletonBase<LocalizationManager>.Instance.GetString(item.IAPNameLocalizationKey),
                DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem(item.IAPSKUString), item.IapPicture,
                item.ButtonPrefab, false, item.IapPictureScale, -1, item.IAPDescription, item.IAPDescReplacementStrings, item.AltText1, item.AltText2);
            dividerUsed = true;
        }
        return dividerUsed;
    }

    /// <summary>
    /// Adds coin-pack cards with the coin image shown. The flag starts true, so it returns true
    /// even when the list is empty.
    /// </summary>
    private bool CreateCoinTab()
    {
        bool dividerUsed = true;

        var list = _rotationController.GetIAPList(Utils.IAPTabCategory.Coins);
        foreach (var item in list)
        {
            MakeButton(iapInitialized, item.IAPSKUString, SingletonBase<LocalizationManager>.Instance.GetString(item.IAPNameLocalizationKey),
                DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem(item.IAPSKUString), item.IapPicture,
                item.ButtonPrefab, true, item.IapPictureScale, -1, item.IAPDescription, item.IAPDescReplacementStrings, item.AltText1, item.AltText2);
            dividerUsed = true;
        }
        return dividerUsed;
    }

    private bool CreateEventCurrencyTab()
    {
        // Starts true like the coin tab, so this method returns true whether or not any
        // event-currency card was made.
        bool dividerUsed = true;
        var list = _rotationController.GetIAPList(Utils.IAPTabCategory.EventCurrency);
        foreach (var item in list)
		{
			MakeButton(iapInitialized, item.IAPSKUString, SingletonBase<LocalizationManager>.Instance.GetString(item.IAPNameLocalizationKey),
				DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem(item.IAPSKUString), item.IapPicture,
				item.ButtonPrefab, true, item.IapPictureScale, -1, item.IAPDescription, item.IAPDescReplacementStrings, item.AltText1, item.AltText2);
            dividerUsed = true;
        }
        return dividerUsed;
    }

    /// <summary>
    /// Asks AdsHelper for a rewarded ad of the Coins type, passing "IAP Menu" and
    /// GlobalConstants.INTERSTITIAL_COIN_REWARD as arguments.
    /// </summary>
    public void WatchAddClicked()
    {
        SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.Coins, "IAP Menu", GlobalConstants.INTERSTITIAL_COIN_REWARD);
    }

    /// <summary>
    /// Opens the game's social page, in the native app if its Android package is installed and in
    /// the browser otherwise, and on the first call grants a fixed coin reward. The page opens on
    /// every call; the reward is paid only once per save.
    /// </summary>
    public void LikeOnFBClicked()
    {
        if (Utils.AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana"))
        {
            Application.OpenURL("fb://page/000000000000000");
        }
        else
        {
            Application.OpenURL("http://social.example/game-page");
        }
        GameManager gm = GameManager.Instance;
        // The saved flag makes the reward one-time. Later calls return here after opening the
        // page.
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.fbLikeRewardReclaimed)
        {
            return;
        }
        // The flag is set before the coins are added, and both are saved together by the following
        // SaveGame call.
        SingletonBase<PlayerDataManager>.Instance.PlayerData.fbLikeRewardReclaimed = true;
        SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(GlobalConstants.FBLikeRewardAmount, CoinSinkOrSource.FacebookLike, string.Empty);
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
        // Plays the coin fly animation with the same amount that was credited.
        gm.PlayFlyingCoins(GlobalConstants.FBLikeRewardAmount);

        Debug.Log("Facebook like complete.");
    }
    /// <summary>
    /// Handles every card click by its SKU. It drops clicks inside the cooldown, then either starts
    /// a store purchase, shows a confirmation or info dialog, or runs a non-store action. For store
    /// items it then sends an analytics event. The item variable decides whether that event is
    /// sent, and cases that never assign it send none.
    /// </summary>
    public void OnButtonClick(string sku)
    {
        IAPManager.PurchaseEventActive = true;
        float now = Time.time;

        // For example, a handled click at Time.time 10.0 blocks another click until Time.time
        // passes 11.0. A click at exactly 11.0 is still dropped because the test uses <=.
        if (now - _lastButtonClickTime <= _buttonCooldown)
        {
            return;
        }

        Debug.Log("Clicked " + sku);
        // The timestamp is updated for any SKU that passes the cooldown, including unknown ones
        // that fall to the default case.
        _lastButtonClickTime = now;

        // Holds the store definition of the clicked item for the analytics step after the switch.
        // It stays null for the helmet popup, ad, like and unknown SKUs.
        object item = null;
        switch (sku)
        {
            // Cases like this one buy the item right away through IAPManager.BuyItem with the
            // item's ItemId. The analytics event is sent after the switch, before the purchase
            // result is known.
            case "sku_warm_up_pack":
                {
                    item = DriveAheadStoreAssets.WARM_UP_PACK;
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.WARM_UP_PACK.ItemId);
                }
                break;
            case "sku_jump_start_pack":
                {
                    item = DriveAheadStoreAssets.JUMP_START_PACK;
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.JUMP_START_PACK.ItemId);
                }
                break;
            case "sku_flying_start_pack":
                {
                    item = DriveAheadStoreAssets.FLYING_START_PACK;
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.FLYING_START_PACK.ItemId);
                }
                break;
            case "sku_super_special_pack":
                {
                    item = DriveAheadStoreAssets.SUPER_SPECIAL_PACK;
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SUPER_SPECIAL_PACK.ItemId);
                }
                break;
            case "sku_nitrous_pack":
                {
                    item = DriveAheadStoreAssets.NITROUS_PACK;
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.NITROUS_PACK.ItemId);
                }
                break;
            case "sku_turbocharger_pack":
                {
                    item = DriveAheadStoreAssets.TURBOCHARGER_PACK;
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.TURBOCHARGER_PACK.ItemId);
                }
                break;
            case "sku_grand_collector_pack":
                {
                    item = DriveAheadStoreAssets.GRAND_COLLECTOR_PACK;
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.GRAND_COLLECTOR_PACK.ItemId);
                }
                break;
            case "sku_super_special_sale_pack":
                {
                    item = DriveAheadStoreAssets.SUPER_SPECIAL_SALE_PACK;
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SUPER_SPECIAL_SALE_PACK.ItemId);
                }
                break;
            case "sku_event_currency_pack":
            {
                    item = DriveAheadStoreAssets.EVENT_CURRENCY_PACK;
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.EVENT_CURRENCY_PACK.ItemId);
                }
                break;
            // Shows a confirmation popup first instead of buying directly. The purchase and its
            // analytics event happen only in the positive-button callback, so item stays null and
            // no event is sent after the switch.
            case "sku_golden_helmet":
                {
                    var popup = MenuHandlerScript.GetPopup(Popups.Iap);

                    Popup.BtnDelegate actionNegative = () => { popup.Hide(); };
                    // Runs when the player confirms. It sends the click event with a coin amount
                    // of "0" as a string, starts the purchase, then hides the popup.
                    Popup.BtnDelegate actionPositive = () =>
                                                          {
                                                              List<KeyValuePair<string, object>> analyticsParams = new List<KeyValuePair<string, object>>
                                                              {
                                                                  new KeyValuePair<string, object>("sku", DriveAheadStoreAssets.GOLDEN_HELMET.ItemId),
                                                                  new KeyValuePair<string, object>("coin_amount_for_pack", "0")
                                                              };
                                                              AnalyticsController.GenericAnalyticsEvent("IapShopPurchaseClicked", analyticsParams);
                                                              SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.GOLDEN_HELMET.ItemId);
                                                              popup.Hide();
                                                          };
                    // Scale passed to popup.Init together with the helmet sprite.
                    Vector2 vector2 = new Vector2(3f,3f);
                    var btnText = DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_golden_helmet");
                    popup.Init(SingletonBase<LocalizationManager>.Instance.GetString(StaticDataObjects.GetLocalizationKeyForItem(ItemType.Helmet, 999)),
                               SingletonBase<LocalizationManager>.Instance.GetString("golden_helmet_description"), btnText, string.Empty,string.Empty, 
                               SingletonBase<AssetManager>.Instance.GetSprite("helmet999Blue"), vector2, actionNegative, actionPositive);
                    AnalyticsController.GenericAnalyticsEvent("GoldenHelmetIapPopupShown");
                    MenuHandlerScript.ShowPopup(popup);
                }
                break;
            // Checks ownership before buying. If the player already has any of the checked car,
            // helmet or level ids, an info dialog with the compensation text is shown instead of
            // buying at once. The dialog receives the item id and price.
            case "sku_starter_pack":
                {
                    item = DriveAheadStoreAssets.STARTER_PACK;

                    Debug.Log("Starter pack clicked");
                    // Any single match among the three ownership checks is enough to show the
                    // dialog.
                    if (SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(1) ||
                        SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(105) ||
                        SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(116))
                    {
                        // The same dialog pattern is used for every bundle that has an ownership
                        // check: the "owns_content_compensated_with_bolts" text, the market price
                        // string and the item id. item is still set, so the analytics event is
                        // sent whichever branch runs.
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_starter_pack"), null, item: DriveAheadStoreAssets.STARTER_PACK.ItemId);
                    }
                    else
                    {
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.STARTER_PACK.ItemId);
                    }
                }
                break;
            case "sku_hotwheels_bone_speeder_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_BONE_SPEEDER_PACK;
                    Debug.Log("Hotwheels bone speeder");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_BONE_SPEEDER_PACK.ItemId);
                }
                break;
            case "sku_hotwheels_tanknator_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_TANKNATOR_PACK;
                    Debug.Log("Hotwheels double demon");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_TANKNATOR_PACK.ItemId);
                }
                break;
            case "sku_hotwheels_double_demon_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_DOUBLE_DEMON_PACK;
                    Debug.Log("Hotwheels single car");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_DOUBLE_DEMON_PACK.ItemId);
                }
                break;
            case "sku_hotwheels_head_starter_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_HEAD_STARTER_PACK;
                    Debug.Log("Hotwheels head starter");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_HEAD_STARTER_PACK.ItemId);
                }
                break;
            case "sku_hotwheels_knight_draggin_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_KNIGHT_DRAGGIN_PACK;
                    Debug.Log("Hotwheels knight draggin");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_KNIGHT_DRAGGIN_PACK.ItemId);
                }
                break;
            case "sku_hotwheels_volcano_blast_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_VOLCANO_BLAST_PACK;
                    Debug.Log("Hotwheels volcano blast");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_VOLCANO_BLAST_PACK.ItemId);
                }
                break;
            case "sku_hotwheels_sharkport_showdown_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_SHARKPORT_SHOWDOWN_PACK;
                    Debug.Log("Hotwheels sharkport");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_SHARKPORT_SHOWDOWN_PACK.ItemId);
                }
                break;
            case "sku_hotwheels_daredevil_jump_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_DAREDEVIL_JUMP_PACK;
                    Debug.Log("Hotwheels daredevil jump");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_DAREDEVIL_JUMP_PACK.ItemId);
                }
                break;
            case "sku_hotwheels_criss_cross_crash_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_CRISS_CROSS_CRASH_PACK;
                    Debug.Log("Hotwheels criss cross crash");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_CRISS_CROSS_CRASH_PACK.ItemId);
                }
                break;
            case "sku_hotwheel_versus_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_VERSUS_PACK;
                    Debug.Log("Hotwheels versus");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_VERSUS_PACK.ItemId);
                }
                break;
            // The ownership check is delegated to DriveAheadStoreAssets. A true result leads to
            // the info dialog, a false one to an immediate purchase.
            case "sku_hotwheels_mega_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_MEGA_PACK;

                    if (DriveAheadStoreAssets.OwnsSomeHotwheelsMegaPackContent())
                    {
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_hotwheels_mega_pack"), null, item: DriveAheadStoreAssets.HOTWHEELS_MEGA_PACK.ItemId);
                    }
                    else
                    {
                        Debug.Log("Hotwheels whole pack clicked");
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_MEGA_PACK.ItemId);
                    }
                }
                break;
            case "sku_hotwheels_hot_weiler_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_HOT_WEILER_PACK;
                    Debug.Log("Hotwheels hot weiler");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_HOT_WEILER_PACK.ItemId);
                }
                break;
            case "sku_hotwheels_mountain_mauler_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_MOUNTAIN_MAULER_PACK;
                    Debug.Log("Hotwheels mountain mauler");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_MOUNTAIN_MAULER_PACK.ItemId);
                }
                break;
            case "sku_hotwheels_voltage_spike_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_VOLTAGE_SPIKE_PACK;
                    Debug.Log("Hotwheels voltage spike");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_VOLTAGE_SPIKE_PACK.ItemId);
                }
                break;
            case "sku_hotwheel_roller_toaster_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_ROLLER_TOASTER_PACK;
                    Debug.Log("Hotwheels roller toaster");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_ROLLER_TOASTER_PACK.ItemId);
                }
                break;
            case "sku_hotwheels_golden_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_GOLDEN_PACK;

                    if (DriveAheadStoreAssets.OwnsSomeGoldenPackContent())
                    {
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_hotwheels_golden_pack"), null, item: DriveAheadStoreAssets.HOTWHEELS_GOLDEN_PACK.ItemId);
                    }
                    else
                    {
                        Debug.Log("Hotwheels golden pack clicked");
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_GOLDEN_PACK.ItemId);
                    }
                }
                break;
            case "sku_hotwheels_mega_pack_2":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_MEGA_PACK_2;

                    if (DriveAheadStoreAssets.OwnsSomeHotwheelsMegaPack2Content())
                    {
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_hotwheels_mega_pack_2"), null, item: DriveAheadStoreAssets.HOTWHEELS_MEGA_PACK_2.ItemId);
                    }
                    else
                    {
                        Debug.Log("Hotwheels mega pack 2 clicked");
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_MEGA_PACK_2.ItemId);
                    }
                }
                break;
            case "sku_hotwheels_extra_pack":
                {
                    item = DriveAheadStoreAssets.HOTWHEELS_EXTRA_PACK;

                    if (DriveAheadStoreAssets.OwnsSomeHotwheelsExtraPackContent())
                    {
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_hotwheels_extra_pack"), null, item: DriveAheadStoreAssets.HOTWHEELS_EXTRA_PACK.ItemId);
                    }
                    else
                    {
                        Debug.Log("Hotwheels extra clicked");
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.HOTWHEELS_EXTRA_PACK.ItemId);
                    }
                }
                break;
            // Checks three level ids directly in player data instead of calling a
            // DriveAheadStoreAssets helper. Any one of them being open shows the info dialog.
            case "sku_spectacle_arena_pack":
                {
                    item = DriveAheadStoreAssets.SPECTACLE_ARENA_PACK;
                    if (SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(152) ||
                        SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(153) ||
                        SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(151))
                    {
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_spectacle_arena_pack"), null, item: DriveAheadStoreAssets.SPECTACLE_ARENA_PACK.ItemId);
                    }
                    else
                    {
                        Debug.Log("spectacle arenas pack clicked");
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SPECTACLE_ARENA_PACK.ItemId);
                    }
                }
                break;
            case "sku_snowball_fight":
                {
                    item = DriveAheadStoreAssets.SNOWBALL_FIGHT;
                    if (DriveAheadStoreAssets.OwnSomeSnowballFightContent())
                    {
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_snowball_fight"), null, item: DriveAheadStoreAssets.SNOWBALL_FIGHT.ItemId);
                    }
                    else
                    {
                        Debug.Log("snowball fight clicked");
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SNOWBALL_FIGHT.ItemId);
                    }
                }
                break;
            case "sku_stay_frosty":
                {
                    item = DriveAheadStoreAssets.STAY_FROSTY;
                    if (DriveAheadStoreAssets.OwnSomeStayFrostyContent())
                    {
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_stay_frosty"), null, item: DriveAheadStoreAssets.STAY_FROSTY.ItemId);
                    }
                    else
                    {
                        Debug.Log("stay frosty clicked");
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.STAY_FROSTY.ItemId);
                    }
                }
                break;
            case "sku_the_revolution":
                {
                    item = DriveAheadStoreAssets.THE_REVOLUTION;
                    if (DriveAheadStoreAssets.OwnsSomeRevolutionContent())
                    {
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_the_revolution"), null, item: DriveAheadStoreAssets.THE_REVOLUTION.ItemId);
                    }
                    else
                    {
                        Debug.Log("the revolution clicked");
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.THE_REVOLUTION.ItemId);
                    }
                }
                break;
            case "sku_snowman_car":
                {
                    item = DriveAheadStoreAssets.SNOWMAN_CAR;
                    Debug.Log("snowmancar");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SNOWMAN_CAR.ItemId);
                }
                break;
            case "sku_snowman_disguise":
                {
                    item = DriveAheadStoreAssets.SNOWMAN_DISGUISE;
                    Debug.Log("snowman disguise");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SNOWMAN_DISGUISE.ItemId);
                }
                break;
            case "sku_cold_cogs":
                {
                    item = DriveAheadStoreAssets.COLD_COGS;
                    Debug.Log("cold cogs");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.COLD_COGS.ItemId);
                }
                break;
            case "sku_snowcycle":
                {
                    item = DriveAheadStoreAssets.SNOWCYCLE;
                    Debug.Log("snowcycle");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SNOWCYCLE.ItemId);
                }
                break;
            case "sku_santa_claus":
                {
                    item = DriveAheadStoreAssets.SANTA_CLAUS;
                    Debug.Log("santa claus");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SANTA_CLAUS.ItemId);
                }
                break;
            case "sku_krampus_helmet":
                {
                    item = DriveAheadStoreAssets.KRAMPUS_HELMET;
                    Debug.Log("krampus");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.KRAMPUS_HELMET.ItemId);
                }
                break;
            case "sku_christmas_tree":
                {
                    item = DriveAheadStoreAssets.CHRISTMAS_TREE;
                    Debug.Log("christmastree");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.CHRISTMAS_TREE.ItemId);
                }
                break;
            case "sku_firework_car":
                {
                    item = DriveAheadStoreAssets.FIREWORK_CAR;
                    Debug.Log("firework");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.FIREWORK_CAR.ItemId);
                }
                break;
            case "sku_firework_truck":
                {
                    item = DriveAheadStoreAssets.FIREWORK_TRUCK;
                    Debug.Log("firework truck");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.FIREWORK_TRUCK.ItemId);
                }
                break;
            case "sku_snowy_car":
                {
                    item = DriveAheadStoreAssets.SNOWY_CAR;
                    Debug.Log("snowy car");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SNOWY_CAR.ItemId);
                }
                break;
            case "sku_snow_helmet":
                {
                    item = DriveAheadStoreAssets.SNOW_HELMET;
                    Debug.Log("snow helmet");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SNOW_HELMET.ItemId);
                }
                break;
            case "sku_robo_elf":
                {
                    item = DriveAheadStoreAssets.ROBO_ELF;
                    Debug.Log("robo elf");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.ROBO_ELF.ItemId);
                }
                break;
            case "sku_caterdog_sled":
                {
                    item = DriveAheadStoreAssets.CATERDOG_SLED;
                    Debug.Log("caterdogsled");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.CATERDOG_SLED.ItemId);
                }
                break;
            case "sku_shifting_icebergs":
                {
                    item = DriveAheadStoreAssets.SHIFTING_ICEBERG;
                    Debug.Log("shifting iceberg");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SHIFTING_ICEBERG.ItemId);
                }
                break;
            case "sku_ice_swimming":
                {
                    item = DriveAheadStoreAssets.ICE_SWIMMING;
                    Debug.Log("ice swimming");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.ICE_SWIMMING.ItemId);
                }
                break;
            case "sku_chilly_helmet":
                {
                    item = DriveAheadStoreAssets.CHILLY_HELMET;
                    Debug.Log("chilly");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.CHILLY_HELMET.ItemId);
                }
                break;
            case "sku_dog_sled":
                {
                    item = DriveAheadStoreAssets.DOG_SLED;
                    Debug.Log("dog sled");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.DOG_SLED.ItemId);
                }
                break;
            case "sku_rocketsled":
                {
                    item = DriveAheadStoreAssets.ROCKETSLED;
                    Debug.Log("rocket sled");
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.ROCKETSLED.ItemId);
                }
                break;
            case "sku_dino_pack":
                {
                    item = DriveAheadStoreAssets.DINO_PACK;
                    if (DriveAheadStoreAssets.OwnsSomeDinoPackContent())
                    {
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_dino_pack"), null, item: DriveAheadStoreAssets.DINO_PACK.ItemId);
                    }
                    else
                    {
                        Debug.Log("the dino pack clicked");
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.DINO_PACK.ItemId);
                    }
                }
                break;
            case "sku_robots_pack":
                {
                    item = DriveAheadStoreAssets.ROBOTS_PACK;
                    if (DriveAheadStoreAssets.OwnsSomeRobotsPackContent())
                    {
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_robots_pack"), null, item: DriveAheadStoreAssets.ROBOTS_PACK.ItemId);
                    }
                    else
                    {
                        Debug.Log("the robots pack clicked");
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.ROBOTS_PACK.ItemId);
                    }
                }
                break;
            case "sku_warfare_pack":
                {
                    item = DriveAheadStoreAssets.WARFARE_PACK;
                    if (DriveAheadStoreAssets.OwnsSomeWarfarePackContent())
                    {
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_warfare_pack"), null, item: DriveAheadStoreAssets.WARFARE_PACK.ItemId);
                    }
                    else
                    {
                        Debug.Log("the warfare pack clicked");
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.WARFARE_PACK.ItemId);
                    }
                }
                break;
            case "sku_guardians_pack":
                {
                    item = DriveAheadStoreAssets.GUARDIANS_PACK;

                    if (DriveAheadStoreAssets.OwnsSomeGuardiansPackContent())
                    {
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_guardians_pack"), null, item: DriveAheadStoreAssets.GUARDIANS_PACK.ItemId);
                    }
                    else
                    {
                        Debug.Log("the guardians pack clicked");
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.GUARDIANS_PACK.ItemId);
                    }
                }
                break;
            case "sku_dragons_pack":
                {
                    item = DriveAheadStoreAssets.DRAGONS_PACK;

                    if (DriveAheadStoreAssets.OwnsSomeDragonsPackContent())
                    {
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_dragons_pack"), null, item: DriveAheadStoreAssets.DRAGONS_PACK.ItemId);
                    }
                    else
                    {
                        Debug.Log("the dragons pack clicked");
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.DRAGONS_PACK.ItemId);
                    }
                }
                break;
            case "sku_fireworks_pack":
                {
                    item = DriveAheadStoreAssets.FIREWORKS_PACK;

                    if (DriveAheadStoreAssets.OwnsSomeFireworksPackContent())
                    {
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_fireworks_pack"), null, item: DriveAheadStoreAssets.FIREWORKS_PACK.ItemId);
                    }
                    else
                    {
                        Debug.Log("the fireworks pack clicked");
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.FIREWORKS_PACK.ItemId);
                    }
                }
                break;
            case "sku_summer_soccer_2018_pack":
                {
                    item = DriveAheadStoreAssets.SUMMER_SOCCER_2018_PACK;

                    if (DriveAheadStoreAssets.OwnsSomeSummerSoccer2018PackContent())
                    {
                        var dialog = (InfoBeforeBuyingDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoBeforeBuyingDialog);
                        dialog.SetUp("owns_content_compensated_with_bolts", DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_summer_soccer_2018_pack"), null, item: DriveAheadStoreAssets.SUMMER_SOCCER_2018_PACK.ItemId);
                    }
                    else
                    {
                        Debug.Log("the summer soccer 2018 pack clicked");
                        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SUMMER_SOCCER_2018_PACK.ItemId);
                    }
                }
                break;
            // Not a store purchase: item stays null, so no purchase analytics event is sent.
            case "sku_watchAdButton":
                WatchAddClicked();
                break;
            // After the like handler, Refresh rebuilds the shop, so all cards are recreated.
            case "sku_facebookButton":
                LikeOnFBClicked();
                Refresh();
                break;
            // Unknown SKUs do nothing here, but they still used up the cooldown above.
            default:
                break;
        }

        // Only items set in the switch reach analytics. The event records the SKU and a coin
        // amount taken from the pack type.
        if (item != null)
        {
            // Currency packs report the coin amount that DriveAheadStoreAssets calculates for the
            // pack at the time of the click.
            if (item is VirtualCurrencyPack)
            {
                var currencyItem = (VirtualCurrencyPack)item;
                List<KeyValuePair<string, object>> analyticsParams = new List<KeyValuePair<string, object>>
                {
                    new KeyValuePair<string, object>("sku", currencyItem.ItemId),
                    new KeyValuePair<string, object>("coin_amount_for_pack", DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(currencyItem))
                };

                AnalyticsController.GenericAnalyticsEvent("IapShopPurchaseClicked", analyticsParams);
            }
            else if (item is VirtualGood)
            {
                // Goods report a coin amount of 0.0 as a float, unlike the "0" string sent in the
                // golden helmet callback. An item of neither type sends no event.
                var vgItem = (VirtualGood)item;
                List<KeyValuePair<string, object>> analyticsParams = new List<KeyValuePair<string, object>>
                {
                    new KeyValuePair<string, object>("sku", vgItem.ItemId),
                    new KeyValuePair<string, object>("coin_amount_for_pack", 0.0f)
                };

                AnalyticsController.GenericAnalyticsEvent("IapShopPurchaseClicked", analyticsParams);
            }
        }
    }

    /// <summary>
    /// Instantiates one card from the given prefab, fills in its text, price, picture and click
    /// handler, parents it under the scroll content, and adds its width to the totals. Only prefabs
    /// that also carry IAPCardComplex receive the long description and alternative texts.
    /// </summary>
    private GameObject MakeButton(bool interactable, string sku, string description, string btnText, Sprite iapPicture, GameObject buttonPrefab, bool showCoin, Vector2 iapPictureScale = default(Vector2), int specialCoinAmount = -1, string longDescription = "", string[] longDescReplacementStrings = null, string altText1 = "", string altText2 = "")                                                                                                                       
    {
        // A zero scale is treated as "not given" and replaced with 1.3 on both axes, so a caller
        // cannot ask for a zero-sized picture.
        if (iapPictureScale.Equals(default(Vector2)))
        {
            iapPictureScale = new Vector2(1.3f, 1.3f);
        }
        var button = Instantiate(buttonPrefab);
        IAPCard card = button.GetComponent<IAPCard>();

        // Disabling the button blocks clicks, and setting the image color to white sets its tint.
        if (!interactable)
        {
            card.GetButton().interactable = false;
            card.GetButton().GetComponent<Image>().color = Color.white;
        }
        card.SetCoinAmount(description, showCoin);
        // The lambda captures this card's sku, so each card calls OnButtonClick with its own id.
        card.GetButton().onClick.AddListener(() => OnButtonClick(sku));
        card.SetButtonText(btnText);
        // A null picture leaves the prefab's picture as it is, both here and for the complex card
        // below.
        if (iapPicture != null) card.SetPicture(iapPicture, iapPictureScale);

        card.ToggleCoinImage(showCoin);

        // -1 means no special amount. Every call in this class passes -1, so SetSpecialCoinAmount
        // only runs for other values.
        if (specialCoinAmount != -1)
        {
            card.SetSpecialCoinAmount(specialCoinAmount);
        }

        // Cards without an IAPCardComplex component get only the simple fields set above.
        if (button.GetComponent<IAPCardComplex>())
        {
            var complexCard = button.GetComponent<IAPCardComplex>();
            complexCard.SetDescription(longDescription, longDescReplacementStrings);
            complexCard.SetAlternativeText1(altText1);
            complexCard.SetAlternativeText2(altText2);

            if (iapPicture != null)
                complexCard.SetPicture(button.GetComponent<RectTransform>(), iapPicture);

        }

        // Parenting with worldPositionStays false lets the HorizontalLayoutGroup place the card
        // using its own local values.
        button.GetComponent<RectTransform>().SetParent(scrollViewContent, false);
        buttonCount++;
        // Uses sizeDelta.x, the card's size from its anchors, whereas dividers add rect.width plus
        // padding. With non-stretched anchors sizeDelta.x equals the width.
        contentWidth += card.GetComponent<RectTransform>().sizeDelta.x;
        return button;
    }




    /// <summary>
    /// Moves the horizontal scroll position toward a normalized target by 0.03 each frame. For
    /// example, going from 0 to 0.3 takes about ten frames. It stops when it reaches or passes the
    /// target, or when something else has moved the scroll since the last step.
    /// </summary>
    private IEnumerator ScrollToRelativePos(float pos)
    {
        // Targets outside 0..1 are rejected without moving. A negative target from DidEnterMenu
        // therefore does nothing.
        if (pos < 0.0f || pos > 1.0f)
        {
            yield break;
        }

        // Delay it a bit or it doesn't work
        yield return null;

        // This uses the ScrollRect on the content's parent, not the one cached by SnapTo.
        var scroller = scrollViewContent.parent.GetComponent<ScrollRect>();
        float step = 0.03f;
        // The direction is fixed once here. If the current position is already past the target,
        // the scroll steps left.
        if (scroller.horizontalNormalizedPosition > pos)
        {
            step = -0.03f;
        }

        // -1 marks the first pass, when there is no earlier position to compare against.
        float previousPos = -1.0f;
        while (true)
        {
            // If the position differs from what this loop set last frame, such as from a drag or
            // from SnapTo moving the content, the coroutine stops and gives up control.
            if (previousPos != -1.0f)
            {
                if (previousPos != scroller.horizontalNormalizedPosition)
                {
                    yield break;
                }
            }

            // The ScrollRect may adjust the assigned value, so the value is read back before it is
            // saved and compared.
            scroller.horizontalNormalizedPosition += step;
            // Save backup of previous pos
            previousPos = scroller.horizontalNormalizedPosition;

            // The stop test matches the step direction, so the last step may overshoot the target
            // by up to 0.03.
            if (step > 0)
            {
                if (scroller.horizontalNormalizedPosition >= pos)
                {
                    yield break;
                }
            }
            else
            {
                if (scroller.horizontalNormalizedPosition <= pos)
                {
                    yield break;
                }
            }

            yield return null;
        }
    }
    /// <summary>
    /// Works out the content offset that brings the target to the scroll rect's origin, plus a
    /// 20-unit margin, and starts a smoothed move there. Any earlier snap still running is stopped
    /// first.
    /// </summary>
    public void SnapTo(RectTransform target)
    {
        // The ScrollRect and content panel are cached on first use. The content panel is always
        // the scrollViewContent set in the inspector.
        if(_scrollRect == null)
        {
            _scrollRect = GetComponentInChildren<ScrollRect>();
        }
        if(_contentPanel == null)
        {
            _contentPanel = scrollViewContent;
        }
        // Forces the layout to be rebuilt now, so the target's position includes cards that were
        // just added in OnEnable.
        Canvas.ForceUpdateCanvases();

        // Both points are converted into the scroll rect's local space. The difference is how far
        // the content must move for the target to sit where the content's pivot is.
        Vector2 delta = ((Vector2) _scrollRect.transform.InverseTransformPoint(_contentPanel.position) -
                        (Vector2) _scrollRect.transform.InverseTransformPoint(target.position));
        // Subtracting -20 adds 20 to x. For example, a delta of -300 becomes -280, leaving the
        // target 20 units in from the left.
        delta = delta - new Vector2(-20f ,0);
        // Stopping the old routine prevents two transitions from writing anchoredPosition at the
        // same time.
        if (_transitionRoutine != null)
            StopCoroutine(_transitionRoutine);
        _transitionRoutine = SmoothTransition(delta);
        StartCoroutine(_transitionRoutine);
    }

    /// <summary>
    /// Each frame eases the content's anchoredPosition toward the target using SmoothDamp, with a
    /// smooth time of 0.05 seconds and a top speed of 3500 units per second. It ends once x is
    /// within 1 unit; y is moved but not checked.
    /// </summary>
    private IEnumerator SmoothTransition(Vector2 targetPosition)
    {
        bool done = false;
        Vector2 speed = Vector2.zero;
        while (!done)
        {
            // speed is kept across frames through ref, which SmoothDamp needs to ease smoothly
            // instead of restarting each frame.
            _contentPanel.anchoredPosition = Vector2.SmoothDamp(_contentPanel.anchoredPosition, targetPosition, ref speed, 0.05f, 3500, Time.deltaTime);

            // Only x is compared because the content scrolls horizontally. The final position is
            // left wherever SmoothDamp reached, not set exactly to the target.
            if (FastApproximately(_contentPanel.anchoredPosition.x, targetPosition.x, 1))
                done = true;

            yield return null;
        }
    }

    /// <summary>
    /// Returns whether the absolute difference between a and b is at most threshold. For example,
    /// 10.4 and 11 differ by 0.6, which is within a threshold of 1.
    /// </summary>
    private bool FastApproximately(float a, float b, float threshold)
    {
        return ((a < b) ? (b - a) : (a - b)) <= threshold;
    }

    /// <summary>
    /// Stops an ongoing snap transition, leaving the content wherever it is. The stale handle is
    /// kept, and SnapTo stops it again harmlessly next time.
    /// </summary>
    public void StopScrolView()
    {
        if (_transitionRoutine != null)
            StopCoroutine(_transitionRoutine);
    }
} 
