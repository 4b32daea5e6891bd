/*
 * Handles the nickname and age popup. TypingEnded runs the bad-word check and shows or hides the
 * localized error, and both age buttons refuse to continue while the last check failed. Over 16
 * saves the flag and nickname, sends a PlayerAge analytics event, hides this popup and opens the
 * consent popup. Under 16 saves the flag and nickname, sets consentAsked to 2, sends the event and
 * only hides this popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DriversLisence : MonoBehaviour
{

    /// <summary>
    /// Starts true, so the age buttons stay blocked until TypingEnded has accepted the current
    /// text.
    /// </summary>
    private bool isBadWord = true;
    private BadWordFilter badWordFilter;
    [SerializeField] private InputField nicknameField;
    [SerializeField] private Text errorText;

    private void Start()
    {
        badWordFilter = new BadWordFilter();
    }

    public void TypingEnded()
    {
        isBadWord = badWordFilter.IsBadWord(nicknameField.text);
        if (isBadWord)
        {
            errorText.text = LocalizationManager.Instance.GetString("invalid_nickname");
            errorText.color = new Color(1, 0, 0, 1);
        }
        else
        {
            // Alpha 0 hides the error while keeping its red color.
            errorText.color = new Color(1, 0, 0, 0);
        }
    }

    public void ImOver16()
    {
        if (isBadWord)
        {
            errorText.text = LocalizationManager.Instance.GetString("invalid_nickname");
            errorText.color = new Color(1, 0, 0, 1);
            return;
        }
        DataCollectionSettings.IsUser16OrOlder = true;
        
        // save nickname
        PlayerDataManager.Instance.PlayerData.nickname = nicknameField.text;
        PlayerDataManager.Instance.SaveGame();
        
        // send analytics
        List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("player_over_16", "true")
        };
        // The event value is 1 here and 0 in the under-16 path.
        AnalyticsController.GenericAnalyticsEvent("PlayerAge", fields, 1f, true);
        
        this.GetComponent<Popup>().Hide();
        MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
        Popup popup = menuHandler.GetPopup(Utils.Popups.consentPopup);
        // Both consent buttons get empty handlers here.
        Popup.BtnDelegate showConsentOverlay = delegate
		{
		};
		Popup.BtnDelegate noAction = delegate
		{
		};
		popup.Init(LocalizationManager.Instance.GetString("get_better_ads"), string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), showConsentOverlay, noAction, -1f);
        // Zero sizeDelta makes the popup match its parent's anchor area.
        popup.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        menuHandler.ShowPopup(popup, false);
    }

    public void ImUnder16()
    {
        if (isBadWord)
        {
            errorText.text = LocalizationManager.Instance.GetString("invalid_nickname");
            errorText.color = new Color(1, 0, 0, 1);
            return;
        }
        DataCollectionSettings.IsUser16OrOlder = false;
        PlayerDataManager.Instance.PlayerData.nickname = nicknameField.text;
        PlayerDataManager.Instance.PlayerData.consentAsked = 2;
        PlayerDataManager.Instance.SaveGame();
        
        List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("player_over_16", "false")
        };
        AnalyticsController.GenericAnalyticsEvent("PlayerAge", fields, 0f, true);
        
        this.GetComponent<Popup>().Hide();
    }
}
