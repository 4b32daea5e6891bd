/*
 * Holds inspector data for an unlockable content item; LocalizedName uses name as the localization
 * key to look up the display text.
 */
using UnityEngine;
using Utils;

public class ContentItem : MonoBehaviour
{
	public int id;
	public new string name;
	public UnlockedBy unlockedBy;
	public Rarity rarity;
	public LevelTheme theme;
	public ItemType itemType;
	public DAThemeTemplate exclusiveToThemeTemplate;
	public bool allowedInChina = true;

    public string LocalizedName()
    {
        return SingletonBase<LocalizationManager>.Instance.GetString(name);
    }
}
