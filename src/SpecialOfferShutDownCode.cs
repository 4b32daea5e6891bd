/*
 * Shows this object only when the active theme is named winter2017 and GameManager's today is a
 * Wednesday or Friday. Otherwise it hides the object and logs the reason.
 */
using UnityEngine;
using System;
public class SpecialOfferShutDownCode : MonoBehaviour {

	void Awake () {
		var today = GameManager.Instance.today;
		if (GameManager.Instance.ThemeManager.Theme.themeName.Equals ("winter2017")) {
	 
			if (today.DayOfWeek == DayOfWeek.Friday || today.DayOfWeek == DayOfWeek.Wednesday) {
				gameObject.SetActive (true);
			} else {
				gameObject.SetActive (false);

				Debug.Log ("Not a wednesday or friday");
			}
		} else {
			gameObject.SetActive (false);
			Debug.Log ("Event not active");
		}
	}
}
