/*
 * Shows the player's event currency and keeps it current through TicketsChanged while enabled. The
 * button opens a purchase popup for the event currency pack. Just before buying, it registers a
 * one-shot listener that logs a conversion when the purchase matches that pack.
 */
using UnityEngine;
using UnityEngine.UI;

using Utils;

public class TicketCounter : MonoBehaviour
{
    [SerializeField] private Text _ticketCountText;

    private void OnEnable()
    {
        PlayerDataManager.TicketsChanged += OnTicketsChanged;
        Refresh();
    }

    private void OnDisable()
    {
        PlayerDataManager.TicketsChanged -= OnTicketsChanged;
    }

    /// <summary>
    /// The amount passed in is ignored; Refresh reads the total again from PlayerData.
    /// </summary>
    private void OnTicketsChanged(int amount) { Refresh(); }

    public void Refresh() { _ticketCountText.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.eventCurrency.ToString(); }

    public void OnClickMoreTickets()
    {
        MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
        Popup popup = menuHandler.GetPopup(Popups.EventCurrencyIapPopup);

        void onClickGetCoins()
        {
            // Added on each purchase click and removed on the first IapBought call, so only the
            // next purchase event is checked.
            AnalyticsController.IapBought += HandleEventCurrencyIapAnalytics;
            IAPManager.PurchaseEventActive = true;
            SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.EVENT_CURRENCY_PACK.ItemId);
            popup.Hide();
        }
        void onClickClose() => popup.Hide();

        popup.Init(string.Empty + DriveAheadStoreAssets.EVENT_CURRENCY_PACK.CurrencyAmount + string.Empty, SingletonBase<LocalizationManager>.Instance.GetString("get_more_tickets"), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem(DriveAheadStoreAssets.EVENT_CURRENCY_PACK.ItemId), string.Empty, string.Empty, null, _btn1OffsetMax: default, _btn1Delegate: onClickGetCoins, _btn2Delegate: onClickClose);
        AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyShown", null);
        menuHandler.ShowPopup(popup, true);
    }

    private void HandleEventCurrencyIapAnalytics(string sku, string name, int coinAmount)
    {
        // Unsubscribes before checking the SKU, so a purchase of a different item also ends the
        // listening.
        AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;

        if (sku.Equals(DriveAheadStoreAssets.EVENT_CURRENCY_PACK.ItemId))
        {
            AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyConverted", null);
        }
    }
}
