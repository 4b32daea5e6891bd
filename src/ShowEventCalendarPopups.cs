using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chains five info popups. Each OK hides the current popup and shows the next one.
/// </summary>
public class ShowEventCalendarPopups : MonoBehaviour
{
	public void OnClickButton()
    {
        // get the Menu Handler script
        MenuHandler MenuHandlerScript = GetComponentInParent<MenuHandler>();

        // get the popups of the event calendar and store them in local variables
        Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup1);
        // All popups are fetched before the delegates are built because the delegates capture
        // these locals.
        Popup popup2 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup2);
        Popup popup3 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup3);
        Popup popup4 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup4);
        Popup popup5 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup5);

        // define the delegate for the ok button
        Popup.BtnDelegate OkBtnDelegate = delegate ()
            {
                // Hide comes before showing the next popup so only one popup is visible at a time.
                popup.Hide();
                MenuHandlerScript.ShowPopup(popup2, false);
            };

        Popup.BtnDelegate OkBtnDelegate2 = delegate ()
        {
            popup2.Hide();
            MenuHandlerScript.ShowPopup(popup3, false);
        };

        Popup.BtnDelegate OkBtnDelegate3 = delegate ()
        {
            popup3.Hide();
            MenuHandlerScript.ShowPopup(popup4, false);
        };

        Popup.BtnDelegate OkBtnDelegate4 = delegate ()
        {
            popup4.Hide();
            MenuHandlerScript.ShowPopup(popup5, false);
        };

        // The fifth popup ends the chain and does not loop back to the first.
        Popup.BtnDelegate OkBtnDelegate5 = delegate ()
        {
            popup5.Hide();
        };

        // The IAP target is set before the transition so the shop opens on the "special" target.
        Popup.BtnDelegate PurchaseBtnDelegate5 = delegate ()
        {
            SingletonBase<GameManager>.Instance.CurrentIapTarget = "special";
            MenuHandlerScript.TransitionToNextScreen(Utils.Menus.IAPShop);
            popup5.Hide();
        };

        // intialize the popup type with "ShowPopup", (and OPTIONAL delegates to run when the buttons are pressed)
        popup.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), OkBtnDelegate);
        popup2.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), OkBtnDelegate2);
        popup3.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), OkBtnDelegate3);
        popup4.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), OkBtnDelegate4);
        // Only the last popup gets a second delegate, which is the purchase path. Every popup is
        // initialised before the first one is shown.
        popup5.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), OkBtnDelegate5, PurchaseBtnDelegate5);

        // show the popup (the popup is a seperate object than the actually instantiated prefab)
        MenuHandlerScript.ShowPopup(popup, false);
    }
}
