/*
 * Describes one collectible item as an Inspector-edited asset: its type, numeric id, name and
 * localization keys, theme, rarity, availability, thumbnail and prefab. The properties have
 * private setters, so outside code can only read these values. IsAllowedInCurrentThemeTemplate
 * checks an optional exclusive theme template against the active theme in GameManager's
 * ThemeManager, and GetBoltPrice derives a price from the rarity and theme alone.
 */
using Utils;

using UnityEngine;

[CreateAssetMenu(menuName = "Drive Ahead Assets/Content Info", fileName = "ContentInfo.asset")]
public class ContentInfoScriptable : ScriptableObject
{
    // Item Type
    [SerializeField]
    protected ItemType _itemType;

    public ItemType ItemType
    {
        get { return this._itemType; }
        private set { this._itemType = value; }
    }

    // Identifier
    [SerializeField]
    protected int _id;

    public int ID
    {
        get { return this._id; }
        private set { this._id = value; }
    }

    // Name Key
    [SerializeField]
    protected string _nameKey;

    public string NameKey
    {
        get { return this._nameKey; }
        private set { this._nameKey = value; }
    }

    // LocalizationKey
    [SerializeField]
    protected string _localizationKey;

    public string LocalizationKey
    {
        get { return this._localizationKey; }
        private set { this._localizationKey = value; }
    }

    // Theme
    [SerializeField]
    protected LevelTheme _theme;

    public LevelTheme Theme
    {
        get { return this._theme; }
        private set { this._theme = value; }
    }

    // Rarity
    [SerializeField]
    protected Rarity _rarity;

    public Rarity Rarity
    {
        get { return this._rarity; }
        private set { this._rarity = value; }
    }

    // Game Availibility
    [SerializeField]
    protected UnlockedBy _gameAvailibility;
    public UnlockedBy GameAvailibility
    {
        get { return this._gameAvailibility; }
        private set { this._gameAvailibility = value; }
    }

    // Thumb
    [SerializeField]
    protected Sprite _thumb;

    public Sprite Thumb
    {
        get { return this._thumb; }
        private set { this._thumb = value; }
    }

    // Prefab
    [SerializeField]
    protected GameObject _prefab;

    public GameObject Prefab
    {
        get { return this._prefab; }
        private set { this._prefab = value; }
    }

    /// <summary>
    /// Being public, Unity serializes this field and shows it in the Inspector; leaving it null
    /// means the item has no theme restriction.
    /// </summary>
    public DAThemeTemplate exclusiveToThemeTemplate;

    /// <summary>
    /// Returns true when no template is set; otherwise it returns true only if a theme is active
    /// and its themeName equals the template's. For example, an item tied to a template whose name
    /// differs from the active theme's is rejected, and so is any tied item while no theme is
    /// active.
    /// </summary>
    public bool IsAllowedInCurrentThemeTemplate()
    {
        // No theme means no restrictions
        if (this.exclusiveToThemeTemplate == null)
            return true;

        else
        {
            // HasTheme is tested first, and && short-circuits, so Theme is never read when no
            // theme is active.
            if (SingletonBase<GameManager>.Instance.ThemeManager.HasTheme &&
                this.exclusiveToThemeTemplate.themeName == SingletonBase<GameManager>.Instance.ThemeManager.Theme.themeName)
                return true;
        }

        return false;
    }

    /// <summary>
    /// The price depends only on _rarity and _theme, so two items with the same rarity and theme
    /// always cost the same.
    /// </summary>
    public int GetBoltPrice()
    {
        return RewardValues.GetRarityBoltPrice(this._rarity, this._theme);
    }
}
