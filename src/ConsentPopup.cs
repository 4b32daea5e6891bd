/*
 * Handles the data consent popup: either choice marks consent as asked (value 2) and saves, sets
 * the data collection flag, sends a ConsentGiven analytics event, passes the choice to the ad
 * networks and hides the popup. The privacy button opens the policy document in a browser.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsentPopup : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	public void OpenPrivacyPolicy() {
		Application.OpenURL ("http://studio.example/pdf/privacy_policy.pdf");
	}

	public void IConsent() {
		SingletonBase<PlayerDataManager>.Instance.PlayerData.consentAsked = 2;
		SingletonBase<PlayerDataManager>.Instance.SaveGame ();
		
		DataCollectionSettings.IsConsentGivenForDataCollection = true;
		
		var consentGiven = new List<KeyValuePair<string, object>> () {
			new KeyValuePair<string, object> ("consent_given", "true")
		};
		
		// The event value is 1 for consent here and 0 in the refusal path.
		AnalyticsController.GenericAnalyticsEvent ("ConsentGiven", consentGiven, 1, true);

		SingletonBase<AdsHelper>.Instance.SetGdprConsentForAdNetworks (true);
		
		GetComponent<Popup> ().Hide ();
	}

	public void IDoNotConsent() {
		SingletonBase<PlayerDataManager>.Instance.PlayerData.consentAsked = 2;
		SingletonBase<PlayerDataManager>.Instance.SaveGame ();		
		
		DataCollectionSettings.IsConsentGivenForDataCollection = false;
		
		var consentGiven = new List<KeyValuePair<string, object>> () {
			new KeyValuePair<string, object> ("consent_given", "false")
		};
		
		AnalyticsController.GenericAnalyticsEvent ("ConsentGiven", consentGiven, 0, true);

		SingletonBase<AdsHelper>.Instance.SetGdprConsentForAdNetworks (false);
		
		GetComponent<Popup> ().Hide ();
	}
}
