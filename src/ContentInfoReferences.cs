/*
 * Gathers, in one Inspector-edited asset, the references the game needs for its content: item info
 * assets, arena art, collection pages, mission layouts, per-platform ad and social media
 * restrictions, and theme data. Each group is a serialized private array that is filled in the
 * editor and exposed through a read-only expression-bodied property. Nothing here builds, filters
 * or validates these lists, so their order and contents are exactly what was assigned in the
 * asset.
 */
using UnityEngine;

/// <summary>
/// Adds this type to Unity's Assets &gt; Create menu, so designers can make the asset there; new
/// assets get the given default file name.
/// </summary>
[CreateAssetMenu(menuName = "Drive Ahead Assets/Content Info References Asset", fileName = "ContentInfoReferences.asset")]
public class ContentInfoReferences : ScriptableObject
{
    // Entries
    [SerializeField, Header("Content Info Assets")]
    private ContentInfoScriptable[] _carContentInfoEntries;

    [SerializeField]
    private ContentInfoScriptable[] _arenaContentInfoEntries;

    [SerializeField]
    private ContentInfoScriptable[] _helmetContentInfoEntries;

    [SerializeField]
    private ArenaPropInfoScriptable[] _arenaPropInfoEntries;

    [SerializeField]
    private AmmoContentInfoScriptable[] _ammoContentInfoEntries;

    [SerializeField]
    private ParticleEffectContentInfoScriptable[] _particleEffectContentInfoEntries;

    /// <summary>
    /// Header only draws a caption above the field in the Inspector, grouping the arrays visually;
    /// it has no effect on serialization or on runtime lookups.
    /// </summary>
    [SerializeField, Header("Arena Elements")]
    private ArenaBackground[] _arenaBackgroundEntries;

    [SerializeField]
    private ArenaForeground[] _arenaForegroundEntries;

    [SerializeField]
    private ArenaElementInfo[] _arenaElementInfos;

    [SerializeField, Header("Collection Page Assets")]
    private CollectionPageInfo[] _carCollectionPages;

    [SerializeField]
    private CollectionPageInfo[] _helmetCollectionPages;

    [SerializeField]
    private CollectionPageInfo[] _arenaCollectionPages;

    /// <summary>
    /// The only single reference in the asset; every other field is an array.
    /// </summary>
    [SerializeField]
    private GameObject _emptyCollectionSlotPrefab;

    /// <summary>
    /// Mission layouts are kept in five separate arrays by mission kind rather than in one tagged
    /// list, so a caller picks the array that matches the mission kind.
    /// </summary>
    [SerializeField, Header("Mission Layouts")]
    private MissionLayout[] _calendarLayouts;

    [SerializeField]
    private MissionLayout[] _stadiumLayouts;

    [SerializeField]
    private MissionLayout[] _bossLayouts;

    [SerializeField]
    private MissionLayout[] _tutorialLayouts;

    [SerializeField]
    private MissionLayout[] _eventLayouts;

    /// <summary>
    /// Android and iOS restrictions are separate arrays of the same type; this asset does not
    /// choose between them, so the caller has to read the one for the current platform.
    /// </summary>
    [SerializeField, Header("Ads and Social Media")]
    private AdAndSocialMediaRestriction[] _androidAdAndSocialMediaRestrictions;

    [SerializeField]
    private AdAndSocialMediaRestriction[] _iosAdAndSocialMediaRestrictions;

    [SerializeField, Header("Themes")]
    private ThemePriority[] _themePriorities;

    [SerializeField]
    private RestrictedThemeEntry[] _themeRestrictions;

    /// <summary>
    /// These getters hand back the serialized array itself rather than a copy, so code that writes
    /// to an element changes the data held by this asset instance.
    /// </summary>
    public ContentInfoScriptable[] CarContentInfoEntries => this._carContentInfoEntries;
    public ContentInfoScriptable[] ArenaContentInfoEntries => this._arenaContentInfoEntries;
    public ContentInfoScriptable[] HelmetContentInfoEntries => this._helmetContentInfoEntries;
    public ArenaPropInfoScriptable[] ArenaPropContentInfoEntries => this._arenaPropInfoEntries;
    public AmmoContentInfoScriptable[] AmmoContentInfoEntries => this._ammoContentInfoEntries;
    public ParticleEffectContentInfoScriptable[] ParticleEffectContentInfoEntries => this._particleEffectContentInfoEntries;

    public ArenaBackground[] ArenaBackgroundEntries => this._arenaBackgroundEntries;
    public ArenaForeground[] ArenaForegroundEntries => this._arenaForegroundEntries;
    public ArenaElementInfo[] ArenaElementInfos => this._arenaElementInfos;

    public CollectionPageInfo[] CarCollectionPages => this._carCollectionPages;
    public CollectionPageInfo[] HelmetCollectionPages => this._helmetCollectionPages;
    public CollectionPageInfo[] ArenaCollectionPages => this._arenaCollectionPages;
    /// <summary>
    /// The property name is spelled this way, so callers must use it exactly as written.
    /// </summary>
    public ThemePriority[] ThemePririoties => this._themePriorities;
    public GameObject EmptyCollectionSlotPrefab => this._emptyCollectionSlotPrefab;

    public MissionLayout[] CalendarLayouts => this._calendarLayouts;
    public MissionLayout[] StadiumLayouts => this._stadiumLayouts;
    public MissionLayout[] BossLayouts => this._bossLayouts;
    public MissionLayout[] EventLayouts => this._eventLayouts;
    public MissionLayout[] TutorialLayouts => this._tutorialLayouts;

    public AdAndSocialMediaRestriction[] AndroidAdAndSocialMediaRestrictions => this._androidAdAndSocialMediaRestrictions;
    public AdAndSocialMediaRestriction[] IosAdAndSocialMediaRestrictions => this._iosAdAndSocialMediaRestrictions;

    public RestrictedThemeEntry[] ThemeRestrictions => this._themeRestrictions;
}
