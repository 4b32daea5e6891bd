using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MenuScreenBase
{
	public RectTransform scrollViewContent;
	public GameObject settingItemPrefab;

	[SerializeField]
	private Sprite _enabledUP;
	[SerializeField]
	private Sprite _enabledDown;

	[SerializeField]
	private Sprite _restoreUp;
	[SerializeField]
	private Sprite _restoreDown;

	[SerializeField]
	private Sprite _disabledUp;
	[SerializeField]
	private Sprite _disabledDown;

	[SerializeField]
	private Sprite _adsUp;
	[SerializeField]
	private Sprite _adsDown;

	[SerializeField]
	private GameObject everyplayButton;

	private bool _showingInfoTexts;

	private List<GameObject> _settingsButtons = new List<GameObject>();

	struct SettingsOption
	{
		public string PLAYER_PREFS_KEY;
		public string LOCALIZED_KEY;
		public int SETTING_VALUE;

		public SettingsOption(string key, string localizedKey, int defaultValue)
		{
			PLAYER_PREFS_KEY = key;
			LOCALIZED_KEY = localizedKey;
			SETTING_VALUE = defaultValue;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// List order fixes each button's id and its index in _settingsButtons. OnButtonClick and
		// ToggleSetting rely on this order.
		var settingsOptions = new List<SettingsOption>(4);

		// toggle switches
		settingsOptions.Add(new SettingsOption("MusicEnabled", "music", PlayerPrefs.GetInt("MusicEnabled", 1)));
		settingsOptions.Add(new SettingsOption("SoundFXEnabled", "sounds", PlayerPrefs.GetInt("SoundFXEnabled", 1)));
		settingsOptions.Add(new SettingsOption("RandomObjectsEnabled", "random_objects", PlayerPrefs.GetInt("RandomObjectsEnabled", 1)));
		
		// The replays toggle is added as entry 3 when replays are supported, or when the resource
		// manager enables them so that a click can explain why they are not available.
		if (_gman.EveryplayManager.IsSupported)
		{
			settingsOptions.Add(new SettingsOption("EveryplayEnabled", "everyplay_enabled", PlayerPrefs.GetInt("EveryplayEnabled", 1)));
		}
		else if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
		{
			// wasn't supported originally, but we want to show a dialog - still need the button
			settingsOptions.Add(new SettingsOption("EveryplayEnabled", "everyplay_enabled", PlayerPrefs.GetInt("EveryplayEnabled", 1)));
		}

		// Go through all the setting options and instantiate the button for each of them with the correct color and the correct icon.
		for (int i = 0; i < settingsOptions.Count; i++)
		{
			if (settingsOptions[i].SETTING_VALUE == 1)
			{
				MakeButton(i, settingsOptions[i].LOCALIZED_KEY, _enabledUP, _enabledDown);
			}
			else
			{
				MakeButton(i, settingsOptions[i].LOCALIZED_KEY, _disabledUp, _disabledDown);
			}
		}

		if (DataCollectionSettings.IsUser16OrOlder == true && DataCollectionSettings.IsUserEUCitizen() == true)
		{
			// The ads button is built only for users who are 16 or older and EU citizens. It uses
			// id 5, but it is added to _settingsButtons at whatever position follows the toggles.
			MakeButton(5, "ads_settings", _adsUp, _adsDown);
		}

		// turn off the everyplay button
		everyplayButton.SetActive(false);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	public override void DidEnterMenu()
	{
		base.DidEnterMenu();
	}

	private void MakeButton(int buttonID, string description, Sprite normalSprite, Sprite pressedSprite)
	{
		GameObject settingsButton = UnityEngine.Object.Instantiate(settingItemPrefab);
		_settingsButtons.Add(settingsButton);

		// set the button up
		SetButtonSprites(settingsButton, normalSprite, pressedSprite);

		Button button = settingsButton.transform.Find("Button").GetComponent<Button>();

		// set an event so that when the button is pressed it calls the OnClick method
		button.onClick.AddListener(() => { OnButtonClick(buttonID); });

		// Set the text next to the button to the localized string for "description".
		settingsButton.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.Instance.GetString(description);

		// add the button
		settingsButton.GetComponent<RectTransform>().SetParent(scrollViewContent, false);
	}

	private void SetButtonSprites(GameObject btnObj, Sprite normalSprite, Sprite pressedSprite)
	{
		Button button = btnObj.transform.Find("Button").GetComponent<Button>();
		//SpriteState
		var buttonSpriteState = button.spriteState;
		buttonSpriteState.pressedSprite = pressedSprite;
		button.spriteState = buttonSpriteState;
		button.transform.Find("Image").GetComponent<Image>().sprite = normalSprite;
	}

	/// <summary>
	///  Buttons start at 0.  <c>0</c> music <c>1</c> sound <c>2</c> Random Obstructions <c>3</c> Replays <c>4</c> Restore Button <c>5</c> Ads Settings Button
	/// </summary>
	/// <param name="buttonID"></param>
	public void OnButtonClick(int buttonID)
	{
		Debug.Log("Clicked " + buttonID);
		switch (buttonID)
		{
			case 0: // music
				ToggleSetting("MusicEnabled", buttonID);

				// update audio manager
				int musicEnabled = PlayerPrefs.GetInt("MusicEnabled");
				if (musicEnabled == 1)
				{
					SingletonBase<AudioManager>.Instance.UnMuteMusic();
				}
				else
				{
					SingletonBase<AudioManager>.Instance.MuteMusic();
				}

				break;
			case 1: // sound
				ToggleSetting("SoundFXEnabled", buttonID);

				// update audio manager
				int soundFXEnabled = PlayerPrefs.GetInt("SoundFXEnabled");
				if (soundFXEnabled == 1)
				{
					SingletonBase<AudioManager>.Instance.UnMuteFX();
				}
				else
				{
					SingletonBase<AudioManager>.Instance.MuteFX();
				}

				break;
			case 2:	// random objects
				ToggleSetting("RandomObjectsEnabled", buttonID);
				break;
			case 3:
				//everyplay
				if (_gman.EveryplayManager.IsSupported &&
					SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
				{
					ToggleSetting("EveryplayEnabled", buttonID);
					// When the key is missing, replays are read as off, while the settings list
					// defaults them to on.
					_gman.EveryplayManager.IsEnabled = PlayerPrefs.GetInt("EveryplayEnabled", 0) == 1;
				}
				else
				{
					Popup replaysNotAvailablePopup = MenuHandlerScript.GetPopup(Utils.Popups.ReplaysNotAvailable);

					Popup.BtnDelegate NoCallback = () => {
						replaysNotAvailablePopup.Hide();
					};

					replaysNotAvailablePopup.Init(
						LocalizationManager.Instance.GetString("sorry"),
						LocalizationManager.Instance.GetString("replays_are_not_supported"), string.Empty, string.Empty, string.Empty,
						null, new Vector2(), NoCallback);

					MenuHandlerScript.ShowPopup(replaysNotAvailablePopup);
				}
				break;
			case 4:	 // restore purchases
				_gman.IAPManager.RestoreTransactions();
				break;
			case 5: // Ads Settings button (only enabled for EU users)
				OpenConsentPopup();
				break;
			default:
				break;
		}
	}

	private void SetDefaultToggleValue(string key, int defaultValue)
	{
		PlayerPrefs.SetInt(key, defaultValue);
	}

	private void ToggleSetting(string key, int buttonID)
	{
		// if 0, its false. 1 is true
		int value = PlayerPrefs.GetInt(key, 1);

		// Any value of 0 or less is treated as off. A missing key defaults to 1, as in the settings
		// list, so the first click turns the setting off.
		if (value <= 0)
		{
			value = 1;
		}
		else
		{
			value = 0;
		}
		PlayerPrefs.SetInt(key, value);

		// Changes the button sprites depending on whether the setting is on or off.
		if (value == 1)
		{
			// buttonID is used as an index into _settingsButtons, so it only works for the toggles
			// in positions 0 to 3.
			SetButtonSprites(_settingsButtons[buttonID], _enabledUP, _enabledDown);
		}
		else
		{
			SetButtonSprites(_settingsButtons[buttonID], _disabledUp, _disabledDown);
		}
	}

	private void OpenConsentPopup()
	{
		var consentPopup = MenuHandlerScript.GetPopup(Utils.Popups.consentPopup);

		Popup.BtnDelegate okCallback = () => {
			consentPopup.Hide();
		};

		Popup.BtnDelegate resetCallback = () => {
		};


		consentPopup.Init(LocalizationManager.Instance.GetString("get_better_ads"), string.Empty, string.Empty, string.Empty, string.Empty,
			null, new Vector2(), okCallback, resetCallback);

		// Setting sizeDelta to zero makes the popup rect follow its anchors with no extra size.
		consentPopup.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

		MenuHandlerScript.ShowPopup(consentPopup);
	}

	public void OnClickInfoButton()
	{
		string advID = "...";
		// The callback may run after the popup text has been built. In that case the text keeps
		// "..." for ID2.
		Application.RequestAdvertisingIdentifierAsync((advertisingId, trackingEnabled, error) =>
		{
			if (advertisingId != null)
			{
				advID = advertisingId;
			}
		});

		var infoPopup = MenuHandlerScript.GetPopup(Utils.Popups.DeviceInfoPopup);

		Popup.BtnDelegate CopyCallback = () => {
			UniClipboard.SetText(infoPopup.descriptionObj.GetComponent<Text>().text);
		};

		Popup.BtnDelegate noCallback = () => {
			infoPopup.Hide();
		};

		string bundleVersion;
		// In the CN region the version has no "v." prefix and no ".b" separator before the build
		// number.
		if (SingletonBase<GameManager>.Instance.PlayerRegion != CountryCodes.CN)
		{
			bundleVersion = "v." + CurrentBundleVersion.version +
							(string.IsNullOrEmpty(CurrentBundleVersion.build)? string.Empty : ".b" + CurrentBundleVersion.build);
		}
		else
		{
			bundleVersion = CurrentBundleVersion.version + (string.IsNullOrEmpty(CurrentBundleVersion.build) ? string.Empty : CurrentBundleVersion.build);
		}

		// The text shown is the one the copy button puts on the clipboard.
		string descriptionText = bundleVersion + "\nID1:" + SingletonBase<PlayerDataManager>.Instance.PlayerData.playfabID + "\nID2:" + advID +
									 "\nID3:" + SystemInfo.deviceUniqueIdentifier;
		
		infoPopup.Init(string.Empty, descriptionText, string.Empty, string.Empty, string.Empty,
			null, new Vector2(), CopyCallback, noCallback);

		MenuHandlerScript.ShowPopup(infoPopup);
	}
}
