/*
 * Level-up popup that plays its sparkles on start; callers set its level and unlocked-content
 * text. The play button hides the popup and, if a parent MenuHandler exists, moves to mode
 * selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPopup : MonoBehaviour
{
    public Text levelText;
    public ParticleSystem sparkles;
    public Text unlockedContentName;
    public Sprite[] unlockedContentImages;
    public Image unlockedContentImage;
    
    private void Start()
    {
        sparkles.Play();
    }

    public void SetLevelText(int level)
    {
        levelText.text = string.Empty + level;
    }

    public void SetUnlockedContentName(string localizationKey)
    {
        unlockedContentName.text = LocalizationManager.Instance.GetString(localizationKey);
        
        // Three known keys select sprites 0, 1 and 2, so unlockedContentImages needs at least
        // three entries. Any other key keeps the current sprite, which is still resized to its
        // native size.
        if (localizationKey.Equals("mission_stadiums"))
        {
            unlockedContentImage.sprite = unlockedContentImages[0];
        }
        else if (localizationKey.Equals("superstar_stadium"))
        {
            unlockedContentImage.sprite = unlockedContentImages[1];    
        }
        else if (localizationKey.Equals("kot_mode"))
        {
            unlockedContentImage.sprite = unlockedContentImages[2];
        }
        unlockedContentImage.SetNativeSize();
    }

    public void OnClickPlayButton()
    {
        GetComponent<Popup>().Hide();
        MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
        if (menuHandler != null)
        {
            menuHandler.TransitionToNextScreen(Utils.Menus.ModeSelection);    
        }
    }
}
