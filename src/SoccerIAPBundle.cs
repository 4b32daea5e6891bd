/*
 * Runs a soccer pack offer. It hides itself after a cutoff date, opens the shop, or shows a price
 * popup whose confirm button starts the purchase. A purchase listener is attached only on confirm
 * and removes itself on the next IapBought event.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoccerIAPBundle : MonoBehaviour
{
    void OnEnable()
    {
        // Debug builds read GameManager.today instead of server or device time.
        var currentUTCTime = Debug.isDebugBuild ?
            GameManager.Instance.today :
            GameManager.Instance.GetServerOrDeviceTime();

        // Because && binds before ||, the offer hides from August 8 through December 31 of any
        // year, and in every year after 2018.
        if (currentUTCTime.Day > 7 && currentUTCTime.Month > 7 || currentUTCTime.Month > 8 || currentUTCTime.Year > 2018)
        {
            GetComponent<Button>().interactable = false;
            gameObject.SetActive(false);
        }
    }
    
    public void OpenStoreMenu()
    {
        GameManager.Instance.CurrentIapTarget = "special";
        GetComponentInParent<MenuHandler>().TransitionToNextScreen(Utils.Menus.IAPShop);
    }

    public void OpenSoccerPackPopup()
    {
		MenuHandler menuHandlerScript = GetComponentInParent<MenuHandler>();
        Popup popup = menuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup6);

        Popup.BtnDelegate OkBtnDelegate = delegate ()
        {
            // The listener is subscribed only on confirm, so cancelling leaves none attached.
            AnalyticsController.IapBought += HandleSoccerPackIapAnalytics; //subscribe a listener for when the player has bought something
            IAPManager.PurchaseEventActive = true;
            GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SUMMER_SOCCER_2018_PACK.ItemId);
            popup.Hide(); //close the popup for the player
        };

        Popup.BtnDelegate CancelBtnDelegate = delegate ()
        {
			popup.Hide(); //just close the popup
        };

        popup.Init(string.Empty, 
                   string.Empty,
                   DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem(DriveAheadStoreAssets.SUMMER_SOCCER_2018_PACK.ItemId), //price
                   string.Empty, 
                   string.Empty, 
                   null, 
                   default(Vector2),
                   OkBtnDelegate,
                   CancelBtnDelegate); 

        AnalyticsController.GenericAnalyticsEvent("PopupSoccerPackShown");
        menuHandlerScript.ShowPopup(popup, true);
    }

    /// <summary>
    /// Analytics for the offer popup
    /// </summary>
    /// <param name="sku"></param>
    /// <param name="name"></param>
    /// <param name="coinAmount"></param>
    void HandleSoccerPackIapAnalytics(string sku, string name, int coinAmount)
    {
        // The listener is removed before the sku check, so buying any other item also ends
        // tracking for this offer.
        AnalyticsController.IapBought -= HandleSoccerPackIapAnalytics; //always unsubscribe the listener

        if (sku.Equals(DriveAheadStoreAssets.SUMMER_SOCCER_2018_PACK.ItemId))
        {
            AnalyticsController.GenericAnalyticsEvent("PopupSoccerPackConverted");
        }
    }
}
