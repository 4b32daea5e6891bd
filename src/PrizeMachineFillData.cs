/*
 * Fills a prize pop-up with one content item's details: its localized name and thumbnail, the
 * rarity text, glow and frame sprites matched to the rarity, and a title that says whether the
 * item is new or a duplicate. fillInfo does all of this in one pass, reading the localization and
 * theme singletons as it goes. At the end it turns invisibleButton off and schedules
 * ActivateButton through Invoke, so the button stays inactive for the first 0.5 seconds after each
 * fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizeMachineFillData : MonoBehaviour
{
    public Text name;
    public Text rarity;
    public Image thumb;
    public Image glow;
    public Image infoPanelFrame;

    [Header("Bg")]
    public Image infoPanelBackground;

    [Header("Bolt")]
    public Text boltText;

    public Text titleText;
    public Color duplicateColor;
    public Color newColor;

    public Sprite frameCommon;
    public Sprite frameRare;
    public Sprite frameLegendary;

    public Sprite glowCommon;
    public Sprite glowRare;
    public Sprite glowLegendary;

    public GameObject invisibleButton;

    public void fillInfo(ContentInfoScriptable info, bool duplicate = false)
    {
        name.text = SingletonBase<LocalizationManager>.Instance.GetString(info.LocalizationKey);
        thumb.sprite = info.Thumb;

        ThemeManager themeManager = SingletonBase<GameManager>.Instance.ThemeManager;
        // The themed background is used only when the item's theme matches the weighted theme.
        // Otherwise the background object is turned off. A matching item turns it back on, so a
        // reused pop-up shows it again.
        if (themeManager != null && themeManager.HasTheme && themeManager.Theme.useWeightedTheme && info.Theme == themeManager.Theme.weightedTheme)
        {
            infoPanelBackground.sprite = themeManager.GetThemedSprite(CalendarUIElementID.PrizeMachinePopUpTitle);
            infoPanelBackground.gameObject.SetActive(true);
        }
        else
        {
            infoPanelBackground.gameObject.SetActive(false);
        }
        
        // The item type maps to a fixed word that is passed as the single format argument to the
        // duplicate_x or new_x string. Any type other than Car, Level or Helmet gets "default".
        string localizedItemType = string.Empty;

        switch (info.ItemType)
        {
            case Utils.ItemType.Car:
                localizedItemType = "vehicle";
                break;
            case Utils.ItemType.Level:
                localizedItemType = "arena";
                break;
            case Utils.ItemType.Helmet:
                localizedItemType = "helmet";
                break;
            default:
                localizedItemType = "default";
                break;
        }

        if (duplicate)
        {
            titleText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("duplicate_x", new string[] { localizedItemType });
            titleText.color = duplicateColor;

            // Only duplicates set boltText. If the rarity is none of the three, boltText keeps
            // whatever text it had before, including text from an earlier fill.
            if (info.Rarity == Rarity.Common) { boltText.text = "+ " + Utils.GlobalConstants.DUPLICATE_COMMON_RARITY_DUST; }
            if (info.Rarity == Rarity.Rare) { boltText.text = "+ " + Utils.GlobalConstants.DUPLICATE_RARE_RARITY_DUST; }
            if (info.Rarity == Rarity.Legendary) { boltText.text = "+ " + Utils.GlobalConstants.DUPLICATE_LEGENDARY_RARITY_DUST; }
        }
        else
        {
            titleText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("new_x", new string[] { localizedItemType });
            titleText.color = newColor;
        }

        // The thumbnail size is the sprite's pixel size times a factor that depends on the item
        // type. A 100x80 sprite becomes 500x400 for a Helmet, 150x120 for a Level and 200x160 for
        // any other type. thumb.sprite was set from info.Thumb above, so the new sprite's size is
        // used.
        float scaleFactor = 2f;
        if (info.ItemType == Utils.ItemType.Helmet) scaleFactor = 5f;
        if (info.ItemType == Utils.ItemType.Level) scaleFactor = 1.5f;
        thumb.GetComponent<RectTransform>().sizeDelta = new Vector2(thumb.sprite.rect.width* scaleFactor, thumb.sprite.rect.height* scaleFactor);

        rarity.text = HelperMethods.RarityToString(info.Rarity);

        // A rarity other than these three leaves the previous glow and frame sprites in place.
        switch (info.Rarity)
        {
            case Rarity.Common: glow.sprite = glowCommon; infoPanelFrame.sprite = frameCommon; break;
            case Rarity.Rare: glow.sprite = glowRare; infoPanelFrame.sprite = frameRare; break;
            case Rarity.Legendary: glow.sprite = glowLegendary; infoPanelFrame.sprite = frameLegendary; break;
        }

        // The button is turned off before the delayed re-enable is scheduled. Each call to
        // fillInfo schedules its own ActivateButton 0.5 s later.
        invisibleButton.SetActive(false);
        Invoke("ActivateButton", 0.5f);
    }

    private void ActivateButton()
    {
        invisibleButton.SetActive(true);
    }
}
