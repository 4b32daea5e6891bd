using UnityEngine;

/// <summary>
/// Store tab button. Button script for tabs in the in apps menus
/// </summary>
public class StoreTabButton : MonoBehaviour
{
	/* === MEMBERS === */
	private IAPShopMenu ShopMenu;
	private MenuHandler handler;


	/* === SETUP === */
	private void Awake()
	{
		// Needs an object named Canvas in the scene; if it lacks a MenuHandler, handler stays null
		// and GoToStore fails.
		GameObject CanvasObj = GameObject.Find ("Canvas");
		if (CanvasObj.GetComponent<MenuHandler>() != null) {
			handler = CanvasObj.GetComponent<MenuHandler> ();
			ShopMenu = handler.iapShopMenuObj.GetComponent<IAPShopMenu> ();
		}
	}


	/* === PUBLIC METHODS === */

	/// <summary>
	/// Changes the tab to different tab 
	/// </summary>
	/// <param name="TabName">Tab name</param>
	public void ChangeTabTo (string TabName) {
		// Fetched again on every call instead of using the one cached in Awake.
		ShopMenu = GameManager.Instance.GetIapShopMenu ();
		// Setting the target before Refresh lets the shop rebuild for the new tab.
		GameManager.Instance.CurrentIapTarget = TabName;
		ShopMenu.Refresh ();
	}

	/// <summary>
	/// Go to IAPShop.
	/// </summary>
	public void GoToStore()
	{
		handler.TransitionToNextScreen (Utils.Menus.IAPShop);
	}
}
