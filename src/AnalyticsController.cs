/*
 * Sends analytics events to Firebase Analytics, and most static entry points first check
 * DataCollectionSettings.IsAllowedToCollectData. Start applies that flag once, to Firebase
 * collection and to Unity's user tracking limit. GenericAnalyticsEvent turns key-value pairs into
 * Firebase parameters and appends six player fields. PlayerChoseMissionRewardEvent builds its own
 * parameter set. Both hand off to SendFirebaseEvent, which refreshes the coins and bolts user
 * properties before logging. Debug builds skip GenericAnalyticsEvent sends and IapBought raises,
 * and sends read the PlayerDataManager and GameManager singletons, so those must exist first.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Utils;
using Firebase.Analytics;

public class AnalyticsController : SingletonBase<AnalyticsController>
{
	/// <summary>
	/// Event names passed as the id when logging; these strings are the names that reach Firebase,
	/// so changing a value changes the logged event name.
	/// </summary>
	public const string EventIDChooseMissionReward = "DoubleMissionReward";
	public const string EventIDSessionEnded = "SessionEnded";
	public const string EventIDRewardedAdStarted = "ad_started";
	public const string EventIDRewardedAdClosed = "ad_viewed";
	public const string EventIDShowReplay = "replay_watched";
	public const string EventIDReplayUploaded = "replay_uploaded";
	public const string EventIDGameStarted = "GameStarted";
	public const string EventIDIAPPurchased = "payment";
	public const string EventIDSoftCurrencyUsed = "virtual_payment";
	public const string EventIDSoftCurrencyGained = "reward";
	public const string EventIDMissionFailed = "MissionFailed";
	public const string EventIDChestMissionCompleted = "ChestMissionCompleted";

	public const string EventIDEventCurrencyUsed = "EventCurrencyUsed";
	public const string EventIDEventCurrencyGained = "EventCurrencyGained";
	public const string EventIDPopupEventCurrencyShown = "PopupEventCurrencyShown";
	public const string EventIDPopupEventCurrencyConverted = "PopupEventCurrencyConverted";
	public const string EventIDPopupCoinPackShown = "PopupCoinPackShown";
	public const string EventIDPopupCoinPackConverted = "PopupCoinPackConverted";
	public const string EventIDMenuEnteredIapShop = "MenuEnteredIapShop";
	public const string EventIDIapShopPurchaseClicked = "IapShopPurchaseClicked";
	public const string EventIDGoldenHelmetIapPopupShown = "GoldenHelmetIapPopupShown";
	public const string EventIDPrizeMachinePlayed = "PrizeMachinePlayed";
	public const string EventIDCrossPromoClickedSports = "CrossPromoClickedSports";
	public const string EventIDRaidBossEventFinished = "RaidBossEventFinished";
	public const string EventIDConsentGiven = "ConsentGiven";
	public const string EventIDPlayerAge = "PlayerAge";
	public const string EventIDTutorialStepCompleted = "TutorialStepCompleted";
	public const string EventIDRoundStarted = "RoundStarted";
	public const string EventIDRoundEnded = "RoundEnded";
	public const string EventIDGameEnded = "GameEnded";
	public const string EventIDPopupSoccerPackShown = "PopupSoccerPackShown";
	public const string EventIDPopupSoccerPackConverted = "PopupSoccerPackConverted";
	public const string EventIDLevelUp = "level_up";
	public const string EventIDIntersitialStarted = "interstitial_started";
	public const string EventIDIntersitialClosed = "interstitial_viewed";

	public delegate void IapBoughtEventHandler(string sku, string name, int coinAmount);
	/// <summary>
	/// Static, so subscribers stay attached across instances until they unsubscribe; raised only
	/// through OnIapBought with the sku, the product name from IAPManager and the coin amount.
	/// </summary>
	public static event IapBoughtEventHandler IapBought; 	//event that gets fired when IAP happens


	#region Analytics functions

	private void Start()
	{
		FirebaseAnalytics.SetAnalyticsCollectionEnabled(DataCollectionSettings.IsAllowedToCollectData);
		// Inverse of the consent flag: tracking is limited exactly when collection is not allowed.
		UnityEngine.Analytics.Analytics.limitUserTracking = !DataCollectionSettings.IsAllowedToCollectData;
	}

	/// <summary>
	/// In non-debug builds, resolves the product name for the sku through GameManager's IAPManager,
	/// then raises IapBought.
	/// </summary>
	public void IapItemBought(string sku, string itemType, int coinAmount, string purchaseReceipt, string purchaseSignature)
	{
		//Do not collect analytics from own devices
		if (Debug.isDebugBuild)
		{
			return;
		}

		string iAPName = SingletonBase<GameManager>.Instance.IAPManager.GetProductName(sku);
		OnIapBought(sku, iAPName, coinAmount);
		Debug.Log("IapItemBought - sku: " + sku);
	}

	void EveryplayVideoUploadComplete(int videoID)
	{
	}

	public static void AnalyticsErrorEvent(Utils.ErrorSeverity severity, string message)
	{
		if (!DataCollectionSettings.IsAllowedToCollectData)
		{
			return;
		}

		// Called on message directly, so message must be non-null; an empty message is ignored,
		// and otherwise the event is only written to the Unity log.
		if (Debug.isDebugBuild || message.Equals(string.Empty))
		{
			return;
		}

		Debug.Log("New AnalyticsErrorEvent " + severity.ToString() + ", msg: " + message);
	}

	/// <summary>
	/// With useFirebase false, nothing is sent in any build; data may be null, and eventValue
	/// always goes out as the "value" parameter.
	/// </summary>
	public static void GenericAnalyticsEvent(string id, List<KeyValuePair<string, object>> data = null, float eventValue = 0f, bool useFirebase = false)
	{
		if (!DataCollectionSettings.IsAllowedToCollectData)
		{
			return;
		}

		//do not collect Unity or Firebase metrics from local builds
		if (Debug.isDebugBuild)
		{
			// Debug builds only print the event, and only when data is non-null, so a debug
			// Firebase event with no data prints nothing.
			if (useFirebase)
			{
				string arguments = string.Empty;
				if (data != null)
				{
					for (int i = 0; i < data.Count; i++)
					{
						// Null keys or values print as "null" so the debug dump never throws on a
						// missing entry.
						string key = "null";
						string value = "null";
						if (data[i].Key != null)
						{
							key = data[i].Key;
						}
						if (data[i].Value != null)
						{
							value = data[i].Value.ToString();
						}
						arguments += key + ": " + value + "\n";
					}

					Debug.Log("FIREBASE ANALYTIC EVENT: " + id + "\nArguments: \n" + arguments);
				}
			}

			return;
		}

		// Replaced with an empty list so data.Count below is valid and only the six default fields
		// are sent.
		if (data == null)
		{
			data = new List<KeyValuePair<string, object>>();
		}

		if (useFirebase)
		{
			//add standardized player attribute fields to all events
			Serializer.PlayerDataObject playerData = SingletonBase<PlayerDataManager>.Instance.PlayerData;
			// Six slots past the event data hold the default fields; with 2 data entries the array
			// has 8 slots, 0–1 for the data and 2–7 for value, balances and level.
			Firebase.Analytics.Parameter[] firebaseParams = new Firebase.Analytics.Parameter[data.Count + 6];

			//add event specific params
			for (int i = 0; i < data.Count; i++)
			{
				// The boxed value must be exactly float, string, int or long; other types, such as
				// double or bool, fall through to the placeholder string below.
				if (data[i].Value is float)
				{
					firebaseParams[i] = new Firebase.Analytics.Parameter(data[i].Key, (float)data[i].Value);
				}
				else if (data[i].Value is string)
				{
					firebaseParams[i] = new Firebase.Analytics.Parameter(data[i].Key, (string)data[i].Value);
				}
				else if (data[i].Value is int)
				{
					firebaseParams[i] = new Firebase.Analytics.Parameter(data[i].Key, (int)data[i].Value);
				}
				else if (data[i].Value is long)
				{
					firebaseParams[i] = new Firebase.Analytics.Parameter(data[i].Key, (long)data[i].Value);
				}
				else
				{
					firebaseParams[i] = new Firebase.Analytics.Parameter(data[i].Key, "unsupported_argument_type");
				}
			}

			//default params for every event
			firebaseParams[data.Count + 0] = new Firebase.Analytics.Parameter("value", eventValue);
			firebaseParams[data.Count + 1] = new Firebase.Analytics.Parameter("coins_balance", playerData.coins);
			firebaseParams[data.Count + 2] = new Firebase.Analytics.Parameter("keys_balance", playerData.keys);
			firebaseParams[data.Count + 3] = new Firebase.Analytics.Parameter("bolts_balance", playerData.bolts);
			// Cast to long selects the long Parameter overload.
			firebaseParams[data.Count + 4] = new Firebase.Analytics.Parameter("tickets_balance", (long)playerData.eventCurrency);
			firebaseParams[data.Count + 5] = new Firebase.Analytics.Parameter("player_level", SingletonBase<GameManager>.Instance.PlayerLevel);

			SendFirebaseEvent(id, firebaseParams);
		}
	}

	/// <summary>
	/// Goes straight to SendFirebaseEvent, so unlike GenericAnalyticsEvent it also sends from debug
	/// builds and carries none of the six default fields.
	/// </summary>
	public static void PlayerChoseMissionRewardEvent(bool playerChoseDouble, int normalReward, int doubleReward)
	{
		if (!DataCollectionSettings.IsAllowedToCollectData)
		{
			return;
		}

		Serializer.PlayerDataObject playerData = SingletonBase<PlayerDataManager>.Instance.PlayerData;

		// The bool is sent as 1 or 0 because the Parameter overloads used here take numbers or
		// strings.
		int playerDoubled = playerChoseDouble ? 1 : 0;
		Firebase.Analytics.Parameter[] param = new Firebase.Analytics.Parameter[]
		{
						new Firebase.Analytics.Parameter("PlayerDoubled", playerDoubled),
						new Firebase.Analytics.Parameter("TotalCasinoRolls", playerData.prizeMachineRolls),
						new Firebase.Analytics.Parameter("TotalCars", playerData.openCarIds.Count),
						new Firebase.Analytics.Parameter("TotalHelmets", playerData.openHelmetIds.Count),
						new Firebase.Analytics.Parameter("TotalArenas", playerData.openLevelIds.Count),
						new Firebase.Analytics.Parameter("TotalVersusMatches1P", playerData.statistics.GamesPlayed1PScore),
						new Firebase.Analytics.Parameter("TotalKothMatches", playerData.statistics.GamesPlayed1PKot),
						new Firebase.Analytics.Parameter("TotalVersusMatches2P", playerData.statistics.GamesPlayed2PScore),
						new Firebase.Analytics.Parameter("TotalMissionsCompleted", playerData.statistics.MissionCompleted),
						new Firebase.Analytics.Parameter("TotalPlaytime", playerData.statistics.TotalPlayTimeHours),
						new Firebase.Analytics.Parameter("NormalReward", normalReward),
						new Firebase.Analytics.Parameter("DoubleReward", doubleReward)
		};

		SendFirebaseEvent(EventIDChooseMissionReward, param);
	}

	private string readIOSReceipt(string originalReceiptUrl)
	{
		string path = String.Empty;

		if (originalReceiptUrl.StartsWith("file://"))
		{
			path = originalReceiptUrl.Substring(7);
		}
		else
		{
			path = originalReceiptUrl;
		}

		return Convert.ToBase64String(File.ReadAllBytes(path));
	}

	void OnIapBought(string sku, string name, int coinAmount)
	{
		// The event is null when nothing is subscribed, so invoking it unchecked would throw.
		if (IapBought != null)
		{
			IapBought(sku, name, coinAmount);
		}
	}

	/// <summary>
	/// Rechecks consent because PlayerChoseMissionRewardEvent and GenericAnalyticsEvent both end
	/// here; the coins and bolts user properties are refreshed from current player data before
	/// every event.
	/// </summary>
	private static void SendFirebaseEvent(string name, Firebase.Analytics.Parameter[] parameters)
	{
		if (!DataCollectionSettings.IsAllowedToCollectData)
		{
			return;
		}

		FirebaseAnalytics.SetUserProperty("coins", SingletonBase<PlayerDataManager>.Instance.PlayerData.coins.ToString());
		FirebaseAnalytics.SetUserProperty("bolts", SingletonBase<PlayerDataManager>.Instance.PlayerData.bolts.ToString());
		FirebaseAnalytics.LogEvent(name, parameters);
	}

	#endregion
}
