/*
 * Starts a two-player soccer event by turning off AI for both players, then opens car selection.
 */
using UnityEngine;

public class Soccer2PButton : MonoBehaviour {

    public void OnClickButton(){

		MatchSettings.Instance.p1AIOn = false;
		MatchSettings.Instance.p2AIOn = false;

		GameManager.Instance.selectedGameMode = Utils.GameMode.EventSoccer;

		GetComponentInParent<MenuHandler>().TransitionToNextScreen(Utils.Menus.CarSelection);
    }
}
