/*
 * Shows or hides the coin counter object, and on click, when interactable, opens the IAP shop
 * through the nearest parent MenuHandler, doing nothing if none is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinCounter : MonoBehaviour {
	
	public bool isInteractable = true;
	
	public void Show() {
		gameObject.SetActive(true);
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
	
	public void OnClickIap() {
		if (isInteractable) {
			var ms = GetComponentInParent<MenuHandler> ();
			if (ms != null) {
				ms.TransitionToNextScreen (Utils.Menus.IAPShop);
			}
		}
	}
}
