/*
 * Event-mission variant of the calendar slot, where a locked day is opened by spending event
 * currency instead of watching an ad. InitializeCalendarSlot prices the day with CalculatePrize
 * from remote settings and hides days whose mission is generated. CheckLockStatus then picks
 * Completed, Open or Locked from the event unlock list and shows the ticket price widgets only
 * when the day is locked. Clicking a locked slot either confirms the spend and resolves the
 * mission through the parent CalendarController, or, when currency is short, offers the event
 * currency pack and tracks the purchase for analytics. Themed sprites come from the event entries
 * of CalendarUIElementID.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DAEventCalendarSlot : DACalendarSlot
{
    /// <summary>
    /// Price label shown with the ticket graphics; CheckLockStatus hides it and shows it again only
    /// for Locked.
    /// </summary>
    [SerializeField] private Text ticketPriceText;

    [SerializeField] private Image ticketImage, ticketBase;

    /// <summary>
    /// Starting value only. InitializeCalendarSlot replaces it with the result of CalculatePrize,
    /// and the click handler compares it with the player's event currency.
    /// </summary>
    private int ticketPrice = 2;

    /// <summary>
    /// The price rises the further the day is in the future. Example: if the present-day price were
    /// 3 and the future increase 1, a day two days ahead costs 3 + 1 * 2 = 5, while any past day
    /// costs the flat past-day price. If no helper matches, the present-day price is returned.
    /// </summary>
    private int CalculatePrize(DateTime currentTime, DateTime missionDate)
    {
        if (HelperMethods.IsInThePast(currentTime, missionDate))
        {
            return SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizePastDay;
        }
        else if (HelperMethods.IsNow(currentTime, missionDate))
        {
            return SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizePresentDay;
        }
        else if (HelperMethods.IsInTheFuture(currentTime, missionDate))
        {
            var daysInTheFuture = HelperMethods.DaysInTheFuture(currentTime, missionDate);
            return SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizePresentDay +
                   SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizeFutureIncrease *
                   daysInTheFuture;
        }

        return SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizePresentDay;
    }


    /// <summary>
    /// Unlike the base version, the mission is looked up with the passed calendar type. Past,
    /// present and future days all go through CheckLockStatus instead of being split by date.
    /// </summary>
    public override void InitializeCalendarSlot(DateTime currentTime, DateTime missionDate,
        Utils.CalendarType type = Utils.CalendarType.SuperStar)
    {
        ResetSlot();

        // The price is computed and shown before the generated-mission check, so hidden slots get
        // it too.
        ticketPrice = CalculatePrize(currentTime, missionDate);
        if (ticketPriceText != null)
            ticketPriceText.text = ticketPrice + "";
        var slotBtn = GetComponent<SoundButton>();
        var dailyMission = MissionManager.Instance
            .GetDailyMission(missionDate, type);

        // Generated missions get no status, listener or date label; the slot is only made
        // invisible. myMissionDate, _type and the rarity keep their values from any earlier use.
        if (dailyMission.IsGeneratedMission)
        {
            HideSlot();
            return;
        }
        
            
        _missionRarity = dailyMission.Rarity;
        myMissionDate = missionDate;
        _missionTheme = dailyMission.MissionTheme;
        dayNumber = missionDate.Day;
        // _type is kept for UpdateCalendarSlotInfo and the click handler, which look the mission
        // up again.
        _type = type;

        if (dailyMission.Rarity != Rarity.Common)
        {
            for (int i = 0; i < slotSprites.Length; i++)
            {
                var slotSprite = slotSprites[i];
                if (slotSprite.rarity == _missionRarity)
                {
                    ChangeSlotSprites(slotSprite.defaultSprite, slotSprite.defaultSpriteState);
                    break;
                }
            }
        }

        // The status is set before the label and theme, as in the base class.
        CheckLockStatus(currentTime, missionDate);

        dateLabel.text = missionDate.Day.ToString();
        slotBtn.onClick.RemoveAllListeners();
        // Listeners are cleared first so that a reused slot registers only one handler.
        slotBtn.onClick.AddListener(() => OnDACalendarSlotOnClick());
        RefreshSlotTheme();
    }

    /// <summary>
    /// Makes the slot's own Image transparent and deactivates every child. A later
    /// InitializeCalendarSlot undoes the colour through ResetSlot, which resets every child
    /// Graphic, but ResetSlot reactivates only the label and the two icons.
    /// </summary>
    private void HideSlot()
    {
        GetComponent<Image>().color = Color.clear;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same flow as the base RefreshSlotTheme, using the event calendar's themed sprites.
    /// </summary>
    public override void RefreshSlotTheme()
    {
        ThemeManager themeManager = GameManager.Instance.ThemeManager;
        if (themeManager.HasTheme)
        {
            if (_missionRarity == Rarity.Common)
            {
                //Event objects
                var defaultSprite = themeManager.GetThemedSprite(CalendarUIElementID.EventCalendarDefaultSlotUp);
                SpriteState defaultSlotSpriteState = new SpriteState
                {
                    pressedSprite = themeManager.GetThemedSprite(CalendarUIElementID.EventCalendarDefaultSlotDown),
                    disabledSprite = defaultSprite
                };

                emptySlotSprite = themeManager.GetThemedSprite(CalendarUIElementID.EventCalendarSlotEmpty);

                //Support for slot sprites
                for (int i = 0; i < slotSprites.Length; i++)
                {
                    if (slotSprites[i].rarity == Rarity.Common)
                    {
                        slotSprites[i].defaultSprite = defaultSprite;
                        slotSprites[i].defaultSpriteState = defaultSlotSpriteState;
                    }
                }

                if (!IsSelected)
                {
                    ChangeSlotSprites(defaultSprite, defaultSlotSpriteState);
                }
            }

            if (!_hasDate)
            {
                var image = GetComponent<Image>();
                Sprite gameSprite = themeManager.GetThemedSprite(CalendarUIElementID.EventCalendarSlotEmpty);
                if (image != null && gameSprite != null)
                {
                    image.sprite = gameSprite;
                }
            }

            if (_missionTheme == Utils.MissionTheme.CalendarDefined)
            {
                var sprite = themeManager.GetThemedSprite(CalendarUIElementID.EventCalendarDefaultSlotIcon);
                if (sprite != null)
                {
                    missionThemeIcon.sprite = sprite;
                    missionThemeIcon.SetNativeSize();
                }
            }
            else if (_missionTheme == Utils.MissionTheme.CalendarDefinedGolden)
            {
                var sprite = themeManager.GetThemedSprite(CalendarUIElementID.EventCalendarDefaultSlotIcon);
                if (sprite != null)
                {
                    missionThemeIcon.sprite = sprite;
                    missionThemeIcon.SetNativeSize();
                }
            }
            else
            {
                for (int i = 0; i < missionThemeSprites.Length; i++)
                {
                    if (_missionTheme == missionThemeSprites[i].missionTheme)
                    {
                        missionThemeIcon.sprite = missionThemeSprites[i].missionThemeIcon;
                        missionThemeIcon.SetNativeSize();
                    }
                }
            }
        }
    }


    /// <summary>
    /// There is no date check here: a future event day that is neither completed nor unlocked is
    /// Locked and can be bought, not Disabled.
    /// </summary>
    private void CheckLockStatus(DateTime currentTime, DateTime missionDate)
    {
        // Ticket widgets start hidden, so a slot reused after being Locked does not keep showing a
        // price.
        ticketPriceText.gameObject.SetActive(false);
        ticketImage.gameObject.SetActive(false);
        ticketBase.gameObject.SetActive(false);

        bool isMissionCompleted = false;
        bool wasMissionWatched = false;

        // The ID always comes from the Event calendar, whatever type the slot was initialised
        // with.
        int missionID = MissionManager.Instance.GetMissionIDFromDate(missionDate, Utils.CalendarType.Event);
        isMissionCompleted = MissionManager.Instance.IsMissionCompleted(missionID);
        // A null unlock list counts as nothing unlocked.
        if (PlayerDataManager.Instance.PlayerData.unlockedEventMissions != null)
        {
            wasMissionWatched = PlayerDataManager.Instance.PlayerData.unlockedEventMissions.Contains(missionID);
        }

        if (isMissionCompleted)
        {
            DailyMissionStatus = DailyMissionStatus.Completed;
        }
        else if (wasMissionWatched)
        {
            DailyMissionStatus = DailyMissionStatus.Open;
        }
        else
        {
            ticketPriceText.gameObject.SetActive(true);
            ticketImage.gameObject.SetActive(true);
            ticketBase.gameObject.SetActive(true);
            DailyMissionStatus = DailyMissionStatus.Locked;
        }
    }

    /// <summary>
    /// Re-checks unlockedEventMissions for this slot's date and type. When the mission appears
    /// there, the ticket widgets are hidden, the slot becomes Open and its card opens as if
    /// clicked.
    /// </summary>
    public override void UpdateCalendarSlotInfo()
    {
        RuntimeMission dailyMission =
            MissionManager.Instance.GetDailyMission(myMissionDate, _type);
        if (PlayerDataManager.Instance.PlayerData.unlockedEventMissions
            .Contains(dailyMission.MissionID))
        {
            ticketPriceText.gameObject.SetActive(false);
            ticketImage.gameObject.SetActive(false);
            ticketBase.gameObject.SetActive(false);
            DailyMissionStatus = DailyMissionStatus.Open;
            OnDACalendarSlotOnClick();
        }
    }

    protected override void OnDACalendarSlotOnClick()
    {
        if (DailyMissionStatus == DailyMissionStatus.Locked)
        {
            MenuHandler menuHandler = GetComponentInParent<MenuHandler>();


            // Compares against the price set by the last InitializeCalendarSlot; an equal amount
            // is enough.
            if (PlayerDataManager.Instance.PlayerData.eventCurrency >= ticketPrice)
            {
                Popup.BtnDelegate cancelButton, okButton;
                Popup popup = menuHandler.GetPopup(Utils.Popups.unlockEventMission);

                cancelButton = () =>
                {
                    popup.Hide();
                };

                // OK hides the popup, registers this slot's mission on the parent
                // CalendarController and resolves it at once. Only then is the price deducted, by
                // adding its negative.
                okButton = () =>
                {
                    popup.Hide();
                    CalendarController calendarController = GetComponentInParent<CalendarController>();
                    calendarController.SetPendingDailyMission(MissionManager.Instance
                        .GetDailyMission(myMissionDate, _type).MissionID, this);
                    calendarController.ResolvePendingDailyMission();
                    PlayerDataManager.Instance.PlayerData.AddEventCurrency(-ticketPrice,
                        Utils.EventCurrencySinkOrSource.EventCalendarPlay);
                };

                popup.Init(string.Empty, string.Empty, "open", ticketPrice + "", string.Empty, null, Vector2.zero,
                    cancelButton, okButton);
                menuHandler.ShowPopup(popup);
            }

            else
            {
                // With too little currency, the event currency pack is offered instead.
                Popup popup = menuHandler.GetPopup(Utils.Popups.EventCurrencyIapPopup);
                Popup.BtnDelegate okBtnDelegate = () =>
                {
                    // The analytics handler is attached only when the purchase is started, and it
                    // removes itself on the next IAP report.
                    AnalyticsController.IapBought += HandleEventCurrencyIapAnalytics;
                    IAPManager.PurchaseEventActive = true;
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.EVENT_CURRENCY_PACK
                        .ItemId);
                    popup.Hide();
                };
                Popup.BtnDelegate cancelButton = () => { popup.Hide(); };

                popup.Init(DriveAheadStoreAssets.EVENT_CURRENCY_PACK.CurrencyAmount + "",
                    SingletonBase<LocalizationManager>.Instance.GetString("get_more_tickets"),
                    DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem(DriveAheadStoreAssets.EVENT_CURRENCY_PACK
                        .ItemId), string.Empty, string.Empty, null, Vector2.zero, okBtnDelegate, cancelButton);
                // Logged every time this purchase popup is shown, as the counterpart of the
                // conversion event logged in HandleEventCurrencyIapAnalytics.
                AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyShown");
                menuHandler.ShowPopup(popup);
            }
        }
        else
        {
            DailyMissionCard missionCard = GetComponentInParent<CalendarController>().dailyMissionCard;
            missionCard.OpenDailyMissionCard(MissionManager.Instance
                .GetDailyMission(myMissionDate, _type));

            GameManager.Instance.SelectedEventMission = myMissionDate;
            GetComponentInParent<CalendarController>().SelectedDASlot = this;
        }
    }

    /// <summary>
    /// Runs on the first IAP reported after the purchase starts and unsubscribes at once, so it
    /// counts one result per attempt. Example: if that first report is for a different SKU, nothing
    /// is logged and the handler is still removed.
    /// </summary>
    private void HandleEventCurrencyIapAnalytics(string sku, string name, int coinAmount)
    {
        AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;

        if (sku.Equals(DriveAheadStoreAssets.EVENT_CURRENCY_PACK.ItemId))
        {
            AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyConverted");
        }
    }
}
