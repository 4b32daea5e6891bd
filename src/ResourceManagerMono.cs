/*
 * Builds and serves region-aware lookups over one serialized references asset that holds entries
 * for cars, helmets, arenas, arena parts, ammo, particle effects, mission layouts and theme
 * settings. Most dictionaries are built lazily: the property getter calls a Create method when its
 * backing field is null, and that method fills the field from the asset's arrays. Getters resolve
 * an id through these dictionaries. When the player's region appears in an entry's restriction
 * list, they return the replacement id named by that restriction instead. Counting and filtering
 * methods walk the same dictionaries, skip or substitute restricted entries, and gather matches in
 * hash sets so each entry is returned once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Utils;

/// <summary>
/// Restriction checks read GameManager's PlayerRegion on every call, so a region change affects
/// later lookups. The three achievable-count caches are the exception: they are computed once and
/// then kept.
/// </summary>
public class ResourceManagerMono : SingletonBase<ResourceManagerMono>
{
    #region fields
    /// <summary>
    /// Every table, layout and switch below is read from this inspector-assigned asset. When it is
    /// unassigned, the Create methods log an error and leave their field null, and the layout
    /// getters return null.
    /// </summary>
    [SerializeField]
    private ContentInfoReferences _contentInfoReferencesAsset = null;

    /// <summary>
    /// Maps each background id to the GameObject of the matching ArenaBackground component from the
    /// asset. It is filled on the first read of ArenaBackgroundLookUpTable.
    /// </summary>
    private Dictionary<ArenaBackgroundID, GameObject> _arenaBackgroundLookUpTable;
    private Dictionary<ArenaForeGroundID, GameObject> _arenaForegroundLookUpTable;
    private Dictionary<ArenaElementID, ArenaElementInfo> _arenaElementsLookUpTable;
    /// <summary>
    /// These three page tables have getters with no lazy build step, so they return whatever the
    /// fields hold.
    /// </summary>
    private Dictionary<int, GameObject> _carCollectionPagesLookUpTable;
    private Dictionary<int, GameObject> _helmetCollectionPagesLookUpTable;
    private Dictionary<int, GameObject> _arenaCollectionPagesLookUpTable;
    /// <summary>
    /// Holds one priority per theme. When the asset lists a theme more than once, the first entry
    /// is kept.
    /// </summary>
    private Dictionary<LevelTheme, int> _themePriorities;
    /// <summary>
    /// These three tables are keyed by each entry's ID and include region-restricted entries.
    /// Substitution happens at lookup time, not when the table is built.
    /// </summary>
    private Dictionary<int, CarContentInfoScriptable> _carContentInfo;
    private Dictionary<int, HelmetContentInfoScriptable> _helmetContentInfo;
    private Dictionary<int, ArenaContentInfoScriptable> _arenaContentInfo;
    private Dictionary<ArenaPropID, ArenaPropInfoScriptable> _arenaPropInfos;
    private Dictionary<AmmoID, AmmoContentInfoScriptable> _ammoContentInfo;
    private Dictionary<ParticleEffectID, ParticleEffectContentInfoScriptable> _particleEffectInfos;

    /// <summary>
    /// -1 marks a count that has not been computed yet. The matching property computes the value on
    /// its first read and stores it. Any value of 0 or more is then returned as is for the life of
    /// the instance.
    /// </summary>
    private int _totalPlayerAchievableCarCount = -1;
    private int _totalPlayerAchievableHelmetCount = -1;
    private int _totalAchievableArenaCount = -1;
    #endregion fields

    #region properties
    private Dictionary<ArenaBackgroundID, GameObject> ArenaBackgroundLookUpTable
    {
        get
        {
            // If the asset is unassigned, the build only logs an error and the field stays null.
            // This getter then returns null and tries the build again on every later read.
            if(_arenaBackgroundLookUpTable == null)
            {
                CreateArenaBackgroundLookUpTable();
            }
            return _arenaBackgroundLookUpTable;
        }
        set
        {
            _arenaBackgroundLookUpTable = value;
        }
    }

    private Dictionary<ArenaForeGroundID, GameObject> ArenaForegroundLookUpTable
    {
        get
        {
            if(_arenaForegroundLookUpTable == null)
            {
                CreateArenaForegroundLookUpTable();
            }
            return _arenaForegroundLookUpTable;
        }
        set
        {
            _arenaForegroundLookUpTable = value;
        }
    }

    private Dictionary<ArenaElementID, ArenaElementInfo> ArenaElementsLookUpTable
    {
        get
        {
            if (_arenaElementsLookUpTable == null)
            {
                CreateArenaElementsLookUpTable();
            }
            return _arenaElementsLookUpTable;
        }
        set
        {
            _arenaElementsLookUpTable = value;
        }
    }

    /// <summary>
    /// Unlike the other table properties, this getter never builds anything; it returns the field
    /// as it stands.
    /// </summary>
    private Dictionary<int, GameObject> CarCollectionPagesLookUpTable
    {
        get
        {
            return _carCollectionPagesLookUpTable;
        }
    }

    private Dictionary<int, GameObject> HelmetCollectionPagesLookUpTable
    {
        get
        {
            return _helmetCollectionPagesLookUpTable;
        }
    }

    private Dictionary<int, GameObject> ArenaCollectionPagesLookUpTable
    {
        get
        {
            return _arenaCollectionPagesLookUpTable;
        }
    }

    private Dictionary<LevelTheme, int> ThemePriorities
    {
        get
        {
            if (_themePriorities == null)
            {
                CreateThemePriorities();
            }
            return _themePriorities;
        }
        set
        {
            _themePriorities = value;
        }
    }

    private Dictionary<ArenaPropID, ArenaPropInfoScriptable> ArenaPropInfos
    {
        get
        {
            if (_arenaPropInfos == null)
            {
                CreateArenaPropsLookUpTable();
            }
            return _arenaPropInfos;
        }
        set
        {
            _arenaPropInfos = value;
        }
    }

    private Dictionary<AmmoID, AmmoContentInfoScriptable> AmmoContentInfo
    {
        get
        {
            if(_ammoContentInfo == null)
            {
                CreateAmmoContentInfoLookUpTable();
            }
            return _ammoContentInfo;
        }
        set
        {
            _ammoContentInfo = value;
        }
    }

    private Dictionary<ParticleEffectID, ParticleEffectContentInfoScriptable> ParticleEffectInfos
    {
        get
        {
            if (_particleEffectInfos == null)
            {
                CreateParticleEffectInfoLookUpTable();
            }
            return _particleEffectInfos;
        }
        set
        {
            _particleEffectInfos = value;
        }
    }
    #endregion properties

    #region interface
    #region content info
    /// <summary>
    /// Returns the asset's car entries as stored, including null slots and restricted cars, with no
    /// region substitution. The getter reads the references asset without a null check, so the
    /// asset must be assigned.
    /// </summary>
    public ContentInfoScriptable[] CarContentInfoArray
    {
        get
        {
            return _contentInfoReferencesAsset.CarContentInfoEntries;
        }
    }

    /// <summary>
    /// Returns the live dictionary rather than a copy, so a caller that adds or removes entries
    /// changes what every later lookup in this class sees.
    /// </summary>
    public Dictionary<int, CarContentInfoScriptable> CarContentInfo
    {
        get
        {
            if (_carContentInfo == null)
            {
                CreateCarContentInfoCollection();
            }
            return _carContentInfo;
        }
        private set
        {
            _carContentInfo = value;
        }
    }

    public ContentInfoScriptable[] HelmetContentInfoArray
    {
        get
        {
            return _contentInfoReferencesAsset.HelmetContentInfoEntries;
        }
    }

    public Dictionary<int, HelmetContentInfoScriptable> HelmetContentInfo
    {
        get
        {
            if(_helmetContentInfo == null)
            {
                CreateHelmetContentInfoCollection();
            }
            return _helmetContentInfo;
        }
        private set
        {
            _helmetContentInfo = value;
        }
    }

    public ContentInfoScriptable[] ArenaContentInfoArray
    {
        get
        {
            return _contentInfoReferencesAsset.ArenaContentInfoEntries;
        }
    }

    public Dictionary<int, ArenaContentInfoScriptable> ArenaContentInfo
    {
        get
        {
            if(_arenaContentInfo == null)
            {
                CreateArenaContentInfoCollection();
            }
            return _arenaContentInfo;
        }
        private set
        {
            _arenaContentInfo = value;
        }
    }

    /// <summary>
    /// The Level item type maps to the arena arrays. Any other type logs an error and returns null,
    /// so callers must handle a null result.
    /// </summary>
    public ContentInfoScriptable[] ContentInfoArray(ItemType itemType)
    {
        switch(itemType)
        {
            case ItemType.Car:
                return CarContentInfoArray;
            case ItemType.Helmet:
                return HelmetContentInfoArray;
            case ItemType.Level:
                return ArenaContentInfoArray;
            default:
                Debug.LogError("couldn't return content info array for item type: " + itemType.ToString());
                return null;
        }
    }

    /// <summary>
    /// Each layout getter returns the asset's array, or logs an error and returns null when the
    /// asset is unassigned.
    /// </summary>
    public MissionLayout[] CalendarLayout
    {
        get
        {
            if (_contentInfoReferencesAsset != null)
            {
                return _contentInfoReferencesAsset.CalendarLayouts;
            }
            else
            {
                Debug.LogError("content info references asset not set!");
                return null;
            }
        }
    }

    public MissionLayout[] StadiumLayout
    {
        get
        {
            if (_contentInfoReferencesAsset != null)
            {
                return _contentInfoReferencesAsset.StadiumLayouts;
            }
            else
            {
                Debug.LogError("content info references asset not set!");
                return null;
            }
        }
    }

    public MissionLayout[] BossLayout
    {
        get
        {
            if (_contentInfoReferencesAsset != null)
            {
                return _contentInfoReferencesAsset.BossLayouts;
            }
            else
            {
                Debug.LogError("content info references asset not set!");
                return null;
            }
        }
    }

    public MissionLayout[] EventCalendarLayout
    {
        get
        {
            if (_contentInfoReferencesAsset != null)
            {
                return _contentInfoReferencesAsset.EventLayouts;
            }
            else
            {
                Debug.LogError("content info references asset not set!");
                return null;
            }
        }
    }

    public MissionLayout[] TutorialLayout
    {
        get
        {
            if (_contentInfoReferencesAsset != null)
            {
                return _contentInfoReferencesAsset.TutorialLayouts;
            }
            else
            {
                Debug.LogError("content info references asset not set!");
                return null;
            }
        }
    }

    /// <summary>
    /// Builds the car table from the asset. Null slots are skipped with a warning that names their
    /// index. Every other entry must be a CarContentInfoScriptable, or the cast throws
    /// InvalidCastException. Its ID must also be unique: Add throws ArgumentException on a repeated
    /// key, which leaves a partly filled table that is not null and so is never rebuilt.
    /// </summary>
    private void CreateCarContentInfoCollection()
    {
        if(_contentInfoReferencesAsset != null)
        {
            // The table is assigned through the property before the loop because the Add calls
            // below read CarContentInfo. While the field is still null, that getter would call
            // this method again and recurse.
            CarContentInfo = new Dictionary<int, CarContentInfoScriptable>();
            ContentInfoScriptable[] carContentInfo = _contentInfoReferencesAsset.CarContentInfoEntries;
            for(int i = 0; i < carContentInfo.Length; i++)
            {
                if(carContentInfo[i] == null)
                {
                    Debug.LogWarning("Car content info entry " + i + " is null!");
                    continue;
                }
                CarContentInfo.Add(carContentInfo[i].ID, (CarContentInfoScriptable)carContentInfo[i]);
            }
        }
        else
        {
            Debug.LogError("Content info reference asset not set!");
        }        
    }

    /// <summary>
    /// Same build as the car table, but without the null-slot skip. Each entry must be non-null,
    /// must be a HelmetContentInfoScriptable and must have a unique ID, or the loop throws partway
    /// through.
    /// </summary>
    private void CreateHelmetContentInfoCollection()
    {
        if(_contentInfoReferencesAsset != null)
        {
            HelmetContentInfo = new Dictionary<int, HelmetContentInfoScriptable>();
            ContentInfoScriptable[] helmetContentInfo = _contentInfoReferencesAsset.HelmetContentInfoEntries;
            for(int i = 0; i < helmetContentInfo.Length; i++)
            {
                HelmetContentInfo.Add(helmetContentInfo[i].ID, (HelmetContentInfoScriptable)helmetContentInfo[i]);
            }
        }
        else
        {
            Debug.LogError("Content info reference asset not set!");
        }
    }

    /// <summary>
    /// Builds the arena table the same way as the helmet table. Each entry must be non-null, must
    /// cast to ArenaContentInfoScriptable and must carry a unique ID.
    /// </summary>
    private void CreateArenaContentInfoCollection()
    {
        if(_contentInfoReferencesAsset != null)
        {
            ArenaContentInfo = new Dictionary<int, ArenaContentInfoScriptable>();
            ContentInfoScriptable[] arenaContentInfo = _contentInfoReferencesAsset.ArenaContentInfoEntries;
            for(int i = 0; i < arenaContentInfo.Length; i++)
            {
                ArenaContentInfo.Add(arenaContentInfo[i].ID, (ArenaContentInfoScriptable)arenaContentInfo[i]);
            }
        }
        else
        {
            Debug.LogError("Content info reference asset not set!");
        }
    }
    /// <summary>
    /// Fills the background table from the asset's ArenaBackground components. The capacity is
    /// preset to the entry count so the dictionary does not resize while filling.
    /// </summary>
    private void CreateArenaBackgroundLookUpTable()
    {
        if(_contentInfoReferencesAsset != null)
        {
            ArenaBackground[] arenaBackgrounds = _contentInfoReferencesAsset.ArenaBackgroundEntries;
            _arenaBackgroundLookUpTable = new Dictionary<ArenaBackgroundID, GameObject>(arenaBackgrounds.Length);
            for (int i = 0; i < arenaBackgrounds.Length; i++)
            {
                // The duplicate check only logs. The Add below still throws ArgumentException for
                // the repeated id, which ends the build with the table partly filled but not null.
                if (_arenaBackgroundLookUpTable.ContainsKey(arenaBackgrounds[i].ArenaBackgroundID))
                {
                    Debug.LogError("Already Contains: " + arenaBackgrounds[i].ArenaBackgroundID);
                }
                _arenaBackgroundLookUpTable.Add(arenaBackgrounds[i].ArenaBackgroundID, arenaBackgrounds[i].gameObject);
            }
        }
        else
        {
            Debug.LogError("Content info reference asset not set!");
        }
    }

    /// <summary>
    /// Foreground ids must be unique: there is no duplicate check, and Add throws on a repeated id
    /// after the field has already been assigned.
    /// </summary>
    private void CreateArenaForegroundLookUpTable()
    {
        if (_contentInfoReferencesAsset != null)
        {
            ArenaForeground[] arenaForeground = _contentInfoReferencesAsset.ArenaForegroundEntries;
            _arenaForegroundLookUpTable = new Dictionary<ArenaForeGroundID, GameObject>(arenaForeground.Length);
            for (int i = 0; i < arenaForeground.Length; i++)
            {
                _arenaForegroundLookUpTable.Add(arenaForeground[i].ArenaForegroundID, arenaForeground[i].gameObject);
            }
        }
        else
        {
            Debug.LogError("Content info reference asset not set!");
        }
    }

    private void CreateArenaElementsLookUpTable()
    {
        if (_contentInfoReferencesAsset != null)
        {
            ArenaElementInfo[] arenaElementInfos = _contentInfoReferencesAsset.ArenaElementInfos;
            // The table is assigned before the loop so that the ArenaElementsLookUpTable reads
            // inside it return this new dictionary instead of calling this method again.
            ArenaElementsLookUpTable = new Dictionary<ArenaElementID, ArenaElementInfo>(arenaElementInfos.Length);
            for (int i = 0; i < arenaElementInfos.Length; i++)
            {
                ArenaElementsLookUpTable.Add(arenaElementInfos[i].ID, arenaElementInfos[i]);
            }
        }
        else
        {
            Debug.LogError("Content info reference asset not set!");
        }
    }

    /// <summary>
    /// Builds the prop table with first-one-wins handling of duplicates. For example, if the
    /// entries at indexes 3 and 7 share an ID, index 3 is stored and index 7 only produces an error
    /// log. Null slots are not skipped, so every entry must be non-null.
    /// </summary>
    private void CreateArenaPropsLookUpTable()
    {
        if (_contentInfoReferencesAsset != null)
        {
            ArenaPropInfos = new Dictionary<ArenaPropID, ArenaPropInfoScriptable>();
            ArenaPropInfoScriptable[] arenaPropInfos = _contentInfoReferencesAsset.ArenaPropContentInfoEntries;
            for (int i = 0; i < arenaPropInfos.Length; i++)
            {
                if (ArenaPropInfos.ContainsKey(arenaPropInfos[i].ID) == false)
                {
                    ArenaPropInfos.Add(arenaPropInfos[i].ID, arenaPropInfos[i]);
                }
                else Debug.LogError("arena prop infos look up table already contains entry for " + arenaPropInfos[i].ID);
            }
        }
        else Debug.LogError("content info references asset not set!");     
    }

    /// <summary>
    /// Same first-one-wins build as the prop table, keyed by AmmoID. A later entry with a repeated
    /// id is logged and dropped.
    /// </summary>
    private void CreateAmmoContentInfoLookUpTable()
    {
        if (_contentInfoReferencesAsset != null)
        {
            AmmoContentInfo = new Dictionary<AmmoID, AmmoContentInfoScriptable>();
            AmmoContentInfoScriptable[] ammoContentInfo = _contentInfoReferencesAsset.AmmoContentInfoEntries;
            for (int i = 0; i < ammoContentInfo.Length; i++)
            {
                if (AmmoContentInfo.ContainsKey(ammoContentInfo[i].ID) == false)
                {
                    AmmoContentInfo.Add(ammoContentInfo[i].ID, ammoContentInfo[i]);
                }
                else Debug.LogError("ammo content info look-up table already contains entry for " + ammoContentInfo[i].ID.ToString());
            }
        }
        else Debug.LogError("content info references asset not set!");
    }

    /// <summary>
    /// Same first-one-wins build, keyed by ParticleEffectID. A later entry with a repeated id is
    /// logged and dropped.
    /// </summary>
    private void CreateParticleEffectInfoLookUpTable()
    {
        if (_contentInfoReferencesAsset != null)
        {
            ParticleEffectInfos = new Dictionary<ParticleEffectID, ParticleEffectContentInfoScriptable>();
            ParticleEffectContentInfoScriptable[] particleEffectInfo = _contentInfoReferencesAsset.ParticleEffectContentInfoEntries;
            for (int i = 0; i < particleEffectInfo.Length; i++)
            {
                if (ParticleEffectInfos.ContainsKey(particleEffectInfo[i].ID) == false)
                {
                    ParticleEffectInfos.Add(particleEffectInfo[i].ID, particleEffectInfo[i]);
                }
                else Debug.LogError("particle effect info look-up table already contains entry for " + particleEffectInfo[i].ID.ToString());
            }
        }
        else Debug.LogError("content info references asset not set!");
    }

    /// <summary>
    /// Filters by UnlockedBy, which the typed methods compare to each entry's GameAvailibility. The
    /// typed array comes back as ContentInfoScriptable[] through array covariance, so storing a
    /// different subtype into the result throws ArrayTypeMismatchException.
    /// </summary>
    public ContentInfoScriptable[] GetContentInfosForItem(ItemType itemType, params UnlockedBy[] filters)
    {
        switch (itemType)
        {
            case ItemType.Car:
                return GetCarContentInfos(filters);
            case ItemType.Helmet:
                return GetHelmetContentInfos(filters);
            case ItemType.Level:
                return GetArenaContentInfos(filters);
            default:
                Debug.LogError("couldn't get content infos for item type " + itemType);
                return null;
        }
    }

    /// <summary>
    /// Same dispatch as GetContentInfosForItem, but filtered by Rarity. The params array type picks
    /// the Rarity overloads of the typed methods.
    /// </summary>
    public ContentInfoScriptable[] GetConteontInfosForItem(ItemType itemType, params Rarity[] filters)
    {
        switch(itemType)
        {
            case ItemType.Car:
                return GetCarContentInfos(filters);
            case ItemType.Helmet:
                return GetHelmetContentInfos(filters);
            case ItemType.Level:
                return GetArenaContentInfos(filters);
            default:
                Debug.LogError("couldn't get content infos for item type " + itemType);
                return null;              
        }
    }

    /// <summary>
    /// Resolves a single id through the typed lookups, so a restricted id yields its replacement's
    /// info. An unknown item type returns null without logging, unlike the sibling dispatchers.
    /// </summary>
    public ContentInfoScriptable GetContentInfoForItem(ItemType itemType, int id)
    {
        switch(itemType)
        {
            case ItemType.Car:
                return GetCarContentInfo(id);
            case ItemType.Helmet:
                return GetHelmetContentInfo(id);
            case ItemType.Level:
                return GetArenaContentInfo(id);
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns the Prefab of the resolved info. A restricted id therefore gives the replacement's
    /// prefab, and the id must resolve to an info because the typed getters read Prefab from it
    /// directly.
    /// </summary>
    public GameObject GetItemPrefab(ItemType itemType, int id)
    {
        switch(itemType)
        {
            case ItemType.Car:
                return GetCarPrefab(id);
            case ItemType.Helmet:
                return GetHelmetPrefab(id);
            case ItemType.Level:
                return GetArenaPrefab(id);
            default:
                Debug.LogError("Couldn't get prefab for item type " + itemType.ToString());
                return null;
        }
    }

    /// <summary>
    /// For the Level type, both this method and GetRedItemThumb return the same GetArenaThumb
    /// sprite, since arenas have only one thumb.
    /// </summary>
    public Sprite GetBlueItemThumb(ItemType itemType, int id)
    {
        switch(itemType)
        {
            case ItemType.Car:
                return GetBlueCarThumb(id);
            case ItemType.Helmet:
                return GetBlueHelmetThumb(id);
            case ItemType.Level:
                return GetArenaThumb(id);
            default:
                Debug.LogError("Couldn't get thumb for item type " + itemType.ToString());
                return null;
        }
    }

    public Sprite GetRedItemThumb(ItemType itemType, int id)
    {
        switch (itemType)
        {
            case ItemType.Car:
                return GetRedCarThumb(id);
            case ItemType.Helmet:
                return GetRedHelmetThumb(id);
            case ItemType.Level:
                return GetArenaThumb(id);
            default:
                Debug.LogError("Couldn't get thumb for item type " + itemType.ToString());
                return null;
        }
    }

    /// <summary>
    /// Sums the three per-type totals. The car and arena totals leave out region-restricted
    /// entries, while TotalHelmetCount counts every helmet entry.
    /// </summary>
    public int TotalItemCount()
    {
        return (TotalCarCount() + TotalHelmetCount() + TotalArenaCount());
    }

    /// <summary>
    /// An unknown item type logs an error and yields 0, which a caller cannot tell apart from a
    /// type with no entries.
    /// </summary>
    public int TotalItemCountForItemType(ItemType itemType)
    {
        switch(itemType)
        {
            case ItemType.Car:
                return TotalCarCount();
            case ItemType.Helmet:
                return TotalHelmetCount();
            case ItemType.Level:
                return TotalArenaCount();
            default:
                Debug.LogError("couldn't get total count for item type " + itemType.ToString());
                return 0;
        }
    }

    /// <summary>
    /// Counts the car entries that are not restricted in the current region. Restricted cars are
    /// skipped rather than counted as their replacements.
    /// </summary>
    public int TotalCarCount()
    {
        int count = 0;
        foreach(KeyValuePair<int, CarContentInfoScriptable> ci in CarContentInfo)
        {
            if (IsRestrictedItem(ItemType.Car, ci.Key)) continue;
            count++;
        }
        return count;
    }

    /// <summary>
    /// An entry is counted at most once because the inner loop breaks on the first matching filter.
    /// For example, filters (Common, Common) count a Common car once, and an empty filter list
    /// counts nothing and returns 0.
    /// </summary>
    public int TotalCarCount(params Rarity[] filters)
    {
        int count = 0;
        foreach(KeyValuePair<int, CarContentInfoScriptable> ci in CarContentInfo)
        {
            if (IsRestrictedItem(ItemType.Car, ci.Key)) continue;
            for(int i = 0; i < filters.Length; i++)
            {
                if(ci.Value.Rarity == filters[i])
                {
                    count++;
                    break;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Same rule as the Rarity overload, matched against GameAvailibility instead.
    /// </summary>
    public int TotalCarCount(params UnlockedBy[] filters)
    {
        int count = 0;
        foreach (KeyValuePair<int, CarContentInfoScriptable> ci in CarContentInfo)
        {
            if (IsRestrictedItem(ItemType.Car, ci.Key)) continue;
            for (int i = 0; i < filters.Length; i++)
            {
                if (ci.Value.GameAvailibility == filters[i])
                {
                    count++;
                    break;
                }
            }
        }
        return count;        
    }

    /// <summary>
    /// Counts every entry in HelmetContentInfo with no restriction or filter check, so the result
    /// equals the dictionary's Count.
    /// </summary>
    public int TotalHelmetCount()
    {
        int count = 0;
        foreach (KeyValuePair<int, HelmetContentInfoScriptable> hi in HelmetContentInfo)
        {
            count++;
        }
        return count;
    }

    /// <summary>
    /// Skips restricted helmets, then counts each remaining helmet once if its Rarity equals any
    /// filter. An empty filter list returns 0.
    /// </summary>
    public int TotalHelmetCount(params Rarity[] filters)
    {
        int count = 0;
        foreach (KeyValuePair<int, HelmetContentInfoScriptable> hi in HelmetContentInfo)
        {
            if (IsRestrictedItem(ItemType.Helmet, hi.Key)) continue;
            for (int i = 0; i < filters.Length; i++)
            {
                if (hi.Value.Rarity == filters[i])
                {
                    count++;
                    break;
                }
            }
        }
        return count;
    }

    public int TotalHelmetCount(params UnlockedBy[] filters)
    {
        int count = 0;
        foreach (KeyValuePair<int, HelmetContentInfoScriptable> hi in HelmetContentInfo)
        {
            if (IsRestrictedItem(ItemType.Helmet, hi.Key)) continue;
            for (int i = 0; i < filters.Length; i++)
            {
                if (hi.Value.GameAvailibility == filters[i])
                {
                    count++;
                    break;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Counts the arenas that are not restricted in the current region, keyed through the Level
    /// item type.
    /// </summary>
    public int TotalArenaCount()
    {
        int count = 0;
        foreach (KeyValuePair<int, ArenaContentInfoScriptable> ai in ArenaContentInfo)
        {
            if (IsRestrictedItem(ItemType.Level, ai.Key)) continue;
            count++;
        }
        return count;
    }

    public int TotalArenaCount(params Rarity[] filters)
    {
        int count = 0;
        foreach (KeyValuePair<int, ArenaContentInfoScriptable> ai in ArenaContentInfo)
        {
            if (IsRestrictedItem(ItemType.Level, ai.Key)) continue;
            for (int i = 0; i < filters.Length; i++)
            {
                if (ai.Value.Rarity == filters[i])
                {
                    count++;
                    break;
                }
            }
        }
        return count;
    }

    public int TotalArenaCount(params UnlockedBy[] filters)
    {
        int count = 0;
        foreach (KeyValuePair<int, ArenaContentInfoScriptable> ai in ArenaContentInfo)
        {
            if (IsRestrictedItem(ItemType.Level, ai.Key)) continue;
            for (int i = 0; i < filters.Length; i++)
            {
                if (ai.Value.GameAvailibility == filters[i])
                {
                    count++;
                    break;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the cached per-type achievable counts. An unknown type logs an error and returns 0.
    /// </summary>
    public int TotalPlayerAchievableItemCountForItemType(ItemType itemType)
    {
        switch(itemType)
        {
            case ItemType.Car:
                return TotalPlayerAchievableCarCount;
            case ItemType.Helmet:
                return TotalPlayerAchievableHelmetCount;
            case ItemType.Level:
                return TotalPlayerAchievableArenaCount;
            default:
                Debug.LogError("couldn't get total player achievable item count for item " + itemType.ToString());
                return 0;
        }
    }

    /// <summary>
    /// Number of cars that can be collected througout the lifetime of the game, e.g. from missions, achievements, etc. Bonus cars awarded for free via the ad inventory don't count
    /// </summary>
    public int TotalPlayerAchievableCarCount
    {
        get
        {
            // The count filters by rarity only: GetTotalItemCountForItemType does not call
            // IsRestrictedItem, so region-restricted cars are included. After the first read the
            // stored value stays, even if PlayerRegion changes.
            if(_totalPlayerAchievableCarCount < 0)
            {
                _totalPlayerAchievableCarCount = GetTotalItemCountForItemType(ItemType.Car, new Rarity[]
                {
                    Rarity.Common,
                    Rarity.Rare,
                    Rarity.Legendary,
                    Rarity.Achievement
                });
            }
            return _totalPlayerAchievableCarCount;
        }
        private set
        {
            _totalPlayerAchievableCarCount = value;
        }
    }

    /// <summary>
    /// Number of helmets that can be collected throughout the lifetime of the game, e.g. from missions, achievements, etc. Bonus helmets awarded for free via the ad inventory don't count
    /// </summary>
    public int TotalPlayerAchievableHelmetCount
    {
        get
        {
            // Computed on the first read from the same four rarities as the car count and kept
            // afterwards; the restriction state of the region plays no part.
            if(_totalPlayerAchievableHelmetCount < 0)
            {
                _totalPlayerAchievableHelmetCount = GetTotalItemCountForItemType(ItemType.Helmet, new Rarity[]
                {
                    Rarity.Common,
                    Rarity.Rare,
                    Rarity.Legendary,
                    Rarity.Achievement
                });
            }
            return _totalPlayerAchievableHelmetCount;
        }
        private set
        {
            _totalPlayerAchievableHelmetCount = value;
        }
    }

    /// <summary>
    /// Number of arenas that can be collected throughout the lifetime of the game, e.g. from missions, achievements, etc.
    /// </summary>
    public int TotalPlayerAchievableArenaCount
    {
        get
        {
            // Uses the same four-rarity filter over all arena entries, restricted ones included,
            // and caches the result on the first read.
            if(_totalAchievableArenaCount < 0)
            {
                _totalAchievableArenaCount = GetTotalItemCountForItemType(ItemType.Level, new Rarity[]
                {
                    Rarity.Common,
                    Rarity.Rare,
                    Rarity.Legendary,
                    Rarity.Achievement
                });
            }
            return _totalAchievableArenaCount;
        }
        private set
        {
            _totalAchievableArenaCount = value;
        }
    }

    /// <summary>
    /// The three typed dictionaries are viewed through Cast&lt;ContentInfoScriptable&gt;() so one
    /// loop can read Rarity from any of them. For example, entries with rarities Common, Rare and
    /// Achievement, plus one entry whose rarity is none of the filters, give 3. An unknown type
    /// logs an error and returns 0.
    /// </summary>
    private int GetTotalItemCountForItemType(ItemType itemType, Rarity[] filters)
    {
        IEnumerable<ContentInfoScriptable> contentInfo = null;
        switch(itemType)
        {
            case ItemType.Car:
                contentInfo = CarContentInfo.Values.Cast<ContentInfoScriptable>();
                break;
            case ItemType.Helmet:
                contentInfo = HelmetContentInfo.Values.Cast<ContentInfoScriptable>();
                break;
            case ItemType.Level:
                contentInfo = ArenaContentInfo.Values.Cast<ContentInfoScriptable>();
                break;
            default:
                Debug.LogError("couldn't get player achievable item count for item type " + itemType.ToString());
                return 0;
        }
        if(contentInfo != null)
        {
            int count = 0;
            foreach(ContentInfoScriptable ci in contentInfo)
            {
                for(int i = 0; i < filters.Length; i++)
                {
                    if(ci.Rarity == filters[i])
                    {
                        count++;
                        break;
                    }
                }
            }
            return count;
        }       
        return 0;
    }

    /// <summary>
    /// Looks up a car, substituting region replacements. For example, if car 5 is restricted in the
    /// player's region with replacement 9, this returns the info stored under 9, read directly
    /// without a second restriction check. A replacement that is missing from the table, including
    /// CarID.None, logs an error and returns null.
    /// </summary>
    public CarContentInfoScriptable GetCarContentInfo(int id)
    {
        if (CarContentInfo.ContainsKey(id) == true)
        {            
            CarContentInfoScriptable cs = CarContentInfo[id];
            if (IsRestrictedItem(ItemType.Car, id) == true)
            {
                CarID replacementCarID = GetReplacementCar(id);
                if (CarContentInfo.ContainsKey((int)replacementCarID))
                {
                    return CarContentInfo[(int)replacementCarID];
                }
                else
                {
                    Debug.LogError("couldn't find car info for id " + id);
                    return null;
                }
            }
            else
            {
                return CarContentInfo[id];
            }         
        }
        else
        {
            // Only positive ids log a miss, so a lookup with 0 or a negative id returns null
            // quietly.
            if (id > 0) Debug.LogError("car content info not found with id " + id.ToString());
            return null;
        }
    }

    public CarContentInfoScriptable GetCarContentInfo(CarID id)
    {
        return GetCarContentInfo((int)id);
    }

    /// <summary>
    /// Each key is mapped to its replacement here, and GetCarContentInfo then applies its own
    /// mapping, so a restricted car whose replacement is also restricted moves two steps. The
    /// HashSet collapses cases where several keys resolve to the same info. For example, if cars 1
    /// and 2 both map to 1, car 1 is added once. An empty filter list returns an empty array.
    /// </summary>
    public CarContentInfoScriptable[] GetCarContentInfos(params UnlockedBy[] filters)
    {
        HashSet<CarContentInfoScriptable> ciSet = new HashSet<CarContentInfoScriptable>();
        foreach (KeyValuePair<int, CarContentInfoScriptable> ci in CarContentInfo)
        {
            int id = ci.Key;
            if (IsRestrictedItem(ItemType.Car, id))
            {
                id = (int)GetReplacementCar(id);
            }
            CarContentInfoScriptable cs = GetCarContentInfo(id);
            if (cs != null)
            {
                bool match = false;
                for (int i = 0; i < filters.Length; i++)
                {
                    if (cs.GameAvailibility == filters[i])
                    {
                        match = true;
                        break;
                    }
                }
                if (match) ciSet.Add(cs);
            }
        }
        // The array follows the HashSet's enumeration order, which is not guaranteed to match the
        // dictionary or insertion order.
        CarContentInfoScriptable[] cis = new CarContentInfoScriptable[ciSet.Count];
        ciSet.CopyTo(cis);
        return cis;
    }

    /// <summary>
    /// Works like the UnlockedBy overload, with the same replacement mapping and de-duplication,
    /// matched on Rarity.
    /// </summary>
    public CarContentInfoScriptable[] GetCarContentInfos(params Rarity[] filters)
    {
        HashSet<CarContentInfoScriptable> ciSet = new HashSet<CarContentInfoScriptable>();
        foreach (KeyValuePair<int, CarContentInfoScriptable> ci in CarContentInfo)
        {
            int id = ci.Key;
            if(IsRestrictedItem(ItemType.Car, id))
            {
                id = (int)GetReplacementCar(id);
            }
            CarContentInfoScriptable cs = GetCarContentInfo(id);
            if(cs != null)
            {
                bool match = false;
                for (int i = 0; i < filters.Length; i++)
                {
                    if (cs.Rarity == filters[i])
                    {
                        match = true;
                        break;
                    }
                }
                if (match) ciSet.Add(cs);
            }
        }
        CarContentInfoScriptable[] cis = new CarContentInfoScriptable[ciSet.Count];
        ciSet.CopyTo(cis);
        return cis;
    }

    /// <summary>
    /// ContainsKey is checked first because IsRestrictedItem indexes the dictionary directly and
    /// would throw KeyNotFoundException for an unknown id. Unknown ids instead reach
    /// GetCarContentInfo, which logs an error for positive ids and returns null, so they are left
    /// out. Repeated ids in the argument list give one result.
    /// </summary>
    public CarContentInfoScriptable[] GetCarContentInfos(params CarID[] ids)
    {
        HashSet<CarContentInfoScriptable> ciSet = new HashSet<CarContentInfoScriptable>();
        for(int i = 0; i < ids.Length; i++)
        {
            CarID id = ids[i];
            if (CarContentInfo.ContainsKey((int)id) && IsRestrictedItem(ItemType.Car, (int)id)) 
            {
                id = GetReplacementCar((int)id);
            }
            CarContentInfoScriptable cs = GetCarContentInfo(id);
            if(cs != null)
            {
                ciSet.Add(cs);
            }            
        }        
        CarContentInfoScriptable[] cis = new CarContentInfoScriptable[ciSet.Count];
        ciSet.CopyTo(cis);
        return cis;
    }

    /// <summary>
    /// Converts each int to CarID and passes a CarID[], which selects the CarID overload rather
    /// than calling this one again. A call with no arguments at all is ambiguous between the params
    /// overloads and does not compile.
    /// </summary>
    public CarContentInfoScriptable[] GetCarContentInfos(params int[] ids)
    {
        List<CarID> carIDs = new List<CarID>();
        for(int i = 0; i < ids.Length; i++)
        {
            carIDs.Add((CarID)ids[i]);
        }
        return GetCarContentInfos(carIDs.ToArray());
    }

    /// <summary>
    /// Returns the prefab of the resolved info, so a restricted id gives the replacement's prefab.
    /// The id must resolve, because the info's Prefab is read without a null check.
    /// </summary>
    public GameObject GetCarPrefab(int id)
    {
        CarContentInfoScriptable cs = GetCarContentInfo(id);
        return cs.Prefab;
    }

    /// <summary>
    /// The blue thumb is the info's Thumb, and the red one is ThumbRed. Both follow the same region
    /// substitution.
    /// </summary>
    public Sprite GetBlueCarThumb(int id)
    {
        CarContentInfoScriptable cs = GetCarContentInfo(id);
        return cs.Thumb;
    }

    public Sprite GetRedCarThumb(int id)
    {
        CarContentInfoScriptable cs = GetCarContentInfo(id);
        return cs.ThumbRed;
    }

    /// <summary>
    /// Picks the ReplacingCarID of the first restriction entry whose CountryCode equals the
    /// player's region, and returns CarID.None with an error log when none matches.
    /// RegionRestrictions is not null-checked here. Its callers reach this method after
    /// IsRestrictedItem has returned true, which needs a non-null array with a matching entry.
    /// </summary>
    private CarID GetReplacementCar(int id)
    {
        CarID carID = CarID.None;
        if (CarContentInfo.ContainsKey(id) == true)
        {
            CarContentInfoScriptable cs = CarContentInfo[id];
            CountryCodes country = GameManager.Instance.PlayerRegion;
            RestrictedCarEntry[] regionRestriction = cs.RegionRestrictions;
            for(int i = 0; i < regionRestriction.Length; i++)
            {
                if(country == regionRestriction[i].CountryCode)
                {
                    carID = regionRestriction[i].ReplacingCarID;
                    break;
                }
            }
        }
        if (carID == CarID.None) Debug.LogError("couldn't find replacement for car " + id.ToString());
        return carID;
    }

    /// <summary>
    /// Mirrors GetCarContentInfo, with one difference: a missing id logs an error for every value,
    /// including 0 and negatives.
    /// </summary>
    public HelmetContentInfoScriptable GetHelmetContentInfo(int id)
    {
        if (HelmetContentInfo.ContainsKey(id) == true)
        {
            HelmetContentInfoScriptable hi = HelmetContentInfo[id];
            if (IsRestrictedItem(ItemType.Helmet, id) == true)
            {
                HelmetID replacementHelmetID = GetReplacementHelmet(id);
                if(HelmetContentInfo.ContainsKey((int)replacementHelmetID))
                {
                    return HelmetContentInfo[(int)replacementHelmetID];
                }
                else
                {
                    Debug.LogError("couldn't find helmet info for id " + id);
                    return null;
                }
            }
            else
            {
                return HelmetContentInfo[id];
            }            
        }
        else
        {
            Debug.LogError("helmet content info not found with id " + id.ToString());
            return null;
        }
    }

    public HelmetContentInfoScriptable GetHelmetContentInfo(HelmetID helmetID)
    {
        return GetHelmetContentInfo((int)helmetID);
    }

    /// <summary>
    /// Same two-step substitution and HashSet de-duplication as the car version, matched on
    /// GameAvailibility. An empty filter list gives an empty array.
    /// </summary>
    public HelmetContentInfoScriptable[] GetHelmetContentInfos(params UnlockedBy[] filters)
    {
        HashSet<HelmetContentInfoScriptable> ciSet = new HashSet<HelmetContentInfoScriptable>();
        foreach (KeyValuePair<int, HelmetContentInfoScriptable> ci in HelmetContentInfo)
        {
            int id = ci.Key;
            if(IsRestrictedItem(ItemType.Helmet, id) == true)
            {
                id = (int)GetReplacementHelmet(id);
            }
            HelmetContentInfoScriptable hs = GetHelmetContentInfo(id);
            if (hs != null)
            {
                bool match = false;
                for (int i = 0; i < filters.Length; i++)
                {
                    if (hs.GameAvailibility == filters[i])
                    {
                        match = true;
                        break;
                    }
                }
                if (match) ciSet.Add(hs);
            }
        }
        HelmetContentInfoScriptable[] cis = new HelmetContentInfoScriptable[ciSet.Count];
        ciSet.CopyTo(cis);
        return cis;
    }

    /// <summary>
    /// Same as the UnlockedBy overload, matched on Rarity.
    /// </summary>
    public HelmetContentInfoScriptable[] GetHelmetContentInfos(params Rarity[] filters)
    {
        HashSet<HelmetContentInfoScriptable> ciSet = new HashSet<HelmetContentInfoScriptable>();
        foreach (KeyValuePair<int, HelmetContentInfoScriptable> ci in HelmetContentInfo)
        {
            int id = ci.Key;
            if (IsRestrictedItem(ItemType.Helmet, id) == true)
            {
                id = (int)GetReplacementHelmet(id);
            }
            HelmetContentInfoScriptable hs = GetHelmetContentInfo(id);
            if (hs != null)
            {
                bool match = false;
                for (int i = 0; i < filters.Length; i++)
                {
                    if (hs.Rarity == filters[i])
                    {
                        match = true;
                        break;
                    }
                }
                if (match) ciSet.Add(hs);
            }
        }
        HelmetContentInfoScriptable[] cis = new HelmetContentInfoScriptable[ciSet.Count];
        ciSet.CopyTo(cis);
        return cis;
    }

    /// <summary>
    /// The ContainsKey guard keeps IsRestrictedItem from indexing an unknown id. Unknown ids reach
    /// GetHelmetContentInfo, which logs an error and returns null, so they are dropped.
    /// </summary>
    public HelmetContentInfoScriptable[] GetHelmetContentInfos(params HelmetID[] ids)
    {
        HashSet<HelmetContentInfoScriptable> ciSet = new HashSet<HelmetContentInfoScriptable>();
        for (int i = 0; i < ids.Length; i++)
        {
            HelmetID id = ids[i];
            if (HelmetContentInfo.ContainsKey((int)id) && IsRestrictedItem(ItemType.Helmet, (int)id)) 
            {
                id = GetReplacementHelmet((int)id);
            }
            HelmetContentInfoScriptable hs = GetHelmetContentInfo(id);
            if(hs != null)
            {
                ciSet.Add(hs);
            }           
        }
        HelmetContentInfoScriptable[] cis = new HelmetContentInfoScriptable[ciSet.Count];
        ciSet.CopyTo(cis);
        return cis;
    }

    /// <summary>
    /// The id must resolve to an info, since its Prefab is read directly. A restricted id yields
    /// the replacement helmet's prefab.
    /// </summary>
    public GameObject GetHelmetPrefab(int id)
    {
        HelmetContentInfoScriptable hs = GetHelmetContentInfo(id);
        return hs.Prefab;
    }

    public Sprite GetBlueHelmetThumb(int id)
    {
        HelmetContentInfoScriptable hs = GetHelmetContentInfo(id);
        return hs.Thumb;
    }

    public Sprite GetRedHelmetThumb(int id)
    {
        HelmetContentInfoScriptable hs = GetHelmetContentInfo(id);
        return hs.ThumbRed;
    }

    /// <summary>
    /// The first region match wins. HelmetID.None comes back with an error log when the helmet is
    /// missing or has no entry for the region.
    /// </summary>
    private HelmetID GetReplacementHelmet(int id)
    {
        HelmetID helmetID = HelmetID.None;
        if (HelmetContentInfo.ContainsKey(id) == true)
        {
            HelmetContentInfoScriptable cs = HelmetContentInfo[id];
            CountryCodes country = GameManager.Instance.PlayerRegion;
            RestrictedHelmetEntry[] regionRestriction = cs.RegionRestrictions;
            for (int i = 0; i < regionRestriction.Length; i++)
            {
                if (country == regionRestriction[i].CountryCode)
                {
                    helmetID = regionRestriction[i].ReplacingHelmetID;
                    break;
                }
            }
        }

        if (helmetID == HelmetID.None) Debug.LogError("couldn't find replacement for helmet " + id.ToString());
        return helmetID;
    }

    /// <summary>
    /// A missing id falls through past the if block to the error log and the null return. A
    /// restricted id whose replacement is absent from the table logs an error and returns null.
    /// </summary>
    public ArenaContentInfoScriptable GetArenaContentInfo(int id)
    {
        if(ArenaContentInfo.ContainsKey(id)==true)
        {
            ArenaContentInfoScriptable ai = ArenaContentInfo[id];
            if (IsRestrictedItem(ItemType.Level, id) == true)
            {
                LevelID replacementLevelID = GetReplacementArena(id);
                if(ArenaContentInfo.ContainsKey((int)replacementLevelID))
                {
                    return ArenaContentInfo[(int)replacementLevelID];
                }
                else
                {
                    Debug.LogError("couldn't find arena info for id " + id);
                    return null;
                }
            }
            else
            {
                return ArenaContentInfo[id];
            }            
        }
        Debug.LogError("arena content info not found with id " + id.ToString());
        return null;
    }

    public ArenaContentInfoScriptable GetArenaContentInfo(LevelID arenaID)
    {
        return GetArenaContentInfo((int)arenaID);
    }

    /// <summary>
    /// An arena is kept if any requested mode appears in its GameModeRestrictions, which must be
    /// non-null. The break only leaves the inner loop, but match stays true, so the result is the
    /// same. For example, modes (A, B) against an arena listing only B: A finds nothing, B sets
    /// match, and the arena is added.
    /// </summary>
    public ArenaContentInfoScriptable[] GetArenaContentInfosForGameModes(params GameMode[] gameModes)
    {
        HashSet<ArenaContentInfoScriptable> ciSet = new HashSet<ArenaContentInfoScriptable>();
        foreach(KeyValuePair<int, ArenaContentInfoScriptable> ci in ArenaContentInfo)
        {
            int id = ci.Key;
            if(IsRestrictedItem(ItemType.Level, id) == true)
            {
                id = (int)GetReplacementArena(id);
            }
            ArenaContentInfoScriptable ai = GetArenaContentInfo(id);
            if(ai != null)
            {
                bool match = false;
                for(int i = 0; i < gameModes.Length; i++)
                {
                    for(int j = 0; j < ai.GameModeRestrictions.Length; j++)
                    {
                        if(ai.GameModeRestrictions[j] == gameModes[i])
                        {
                            match = true;
                            break;
                        }
                    }
                }
                if (match) ciSet.Add(ai);
            }
        }
        ArenaContentInfoScriptable[] cis = new ArenaContentInfoScriptable[ciSet.Count];
        ciSet.CopyTo(cis);
        return cis;
    }

    /// <summary>
    /// Each resolved arena's prefab must carry an Arena component; GetComponent returns null when
    /// it is absent, and reading allowedInMultiplayer then throws. Restricted arenas are tested
    /// through their replacements.
    /// </summary>
    public ArenaContentInfoScriptable[] GetArenaContentInfosForMultiplayer()
    {
        HashSet<ArenaContentInfoScriptable> ciSet = new HashSet<ArenaContentInfoScriptable>();
        foreach (KeyValuePair<int, ArenaContentInfoScriptable> ci in ArenaContentInfo)
        {
            int id = ci.Key;
            if (IsRestrictedItem(ItemType.Level, id) == true)
            {
                id = (int)GetReplacementArena(id);
            }
            ArenaContentInfoScriptable ai = GetArenaContentInfo(id);
            if(ai != null)
            {
                if(ai.Prefab.GetComponent<Arena>().allowedInMultiplayer)
                {
                    ciSet.Add(ai);
                }
            }
        }
        ArenaContentInfoScriptable[] cis = new ArenaContentInfoScriptable[ciSet.Count];
        ciSet.CopyTo(cis);
        return cis;
    }

    /// <summary>
    /// Returns the resolved arena's prefab. The id must resolve, because the prefab is read without
    /// a null check.
    /// </summary>
    public GameObject GetArenaPrefab(int id)
    {
        ArenaContentInfoScriptable ai = GetArenaContentInfo(id);
        return ai.Prefab;
    }

    /// <summary>
    /// Same substitution and de-duplication as the car filters, matched on GameAvailibility.
    /// </summary>
    public ArenaContentInfoScriptable[] GetArenaContentInfos(params UnlockedBy[] filters)
    {
        HashSet<ArenaContentInfoScriptable> ciSet = new HashSet<ArenaContentInfoScriptable>();
        foreach (KeyValuePair<int, ArenaContentInfoScriptable> hi in ArenaContentInfo)
        {
            int id = hi.Key;
            if (IsRestrictedItem(ItemType.Level, id) == true)
            {
                id = (int)GetReplacementArena(id);
            }
            ArenaContentInfoScriptable ai = GetArenaContentInfo(id);
            if (ai != null)
            {
                bool match = false;
                for (int i = 0; i < filters.Length; i++)
                {
                    if (ai.GameAvailibility == filters[i])
                    {
                        match = true;
                        break;
                    }
                }
                if (match) ciSet.Add(ai);
            }
        }
        ArenaContentInfoScriptable[] cis = new ArenaContentInfoScriptable[ciSet.Count];
        ciSet.CopyTo(cis);
        return cis;
    }

    /// <summary>
    /// Same as the UnlockedBy overload, matched on Rarity.
    /// </summary>
    public ArenaContentInfoScriptable[] GetArenaContentInfos(params Rarity[] filters)
    {
        HashSet<ArenaContentInfoScriptable> ciSet = new HashSet<ArenaContentInfoScriptable>();
        foreach (KeyValuePair<int, ArenaContentInfoScriptable> hi in ArenaContentInfo)
        {
            int id = hi.Key;
            if (IsRestrictedItem(ItemType.Level, id) == true)
            {
                id = (int)GetReplacementArena(id);
            }
            ArenaContentInfoScriptable ai = GetArenaContentInfo(id);
            if (ai != null)
            {
                bool match = false;
                for (int i = 0; i < filters.Length; i++)
                {
                    if (ai.Rarity == filters[i])
                    {
                        match = true;
                        break;
                    }
                }
                if (match) ciSet.Add(ai);
            }
        }
        ArenaContentInfoScriptable[] cis = new ArenaContentInfoScriptable[ciSet.Count];
        ciSet.CopyTo(cis);
        return cis;
    }

    /// <summary>
    /// The ContainsKey guard comes before IsRestrictedItem, which indexes directly. Unknown ids
    /// reach GetArenaContentInfo, which logs an error and returns null, so they are left out.
    /// </summary>
    public ArenaContentInfoScriptable[] GetArenaContentInfos(params LevelID[] ids)
    {
        HashSet<ArenaContentInfoScriptable> ciSet = new HashSet<ArenaContentInfoScriptable>();
        for (int i = 0; i < ids.Length; i++)
        {
            LevelID id = ids[i];
            if (ArenaContentInfo.ContainsKey((int)id) && IsRestrictedItem(ItemType.Level, (int)id)) 
            {
                id = GetReplacementArena((int)id);
            }
            ArenaContentInfoScriptable ai = GetArenaContentInfo(id);
            if(ai != null)
            {
                ciSet.Add(ai);
            }            
        }
        ArenaContentInfoScriptable[] cis = new ArenaContentInfoScriptable[ciSet.Count];
        ciSet.CopyTo(cis);
        return cis;
    }

    /// <summary>
    /// Arenas have a single Thumb, which serves both the blue and red item-thumb requests.
    /// </summary>
    public Sprite GetArenaThumb(int id)
    {
        ArenaContentInfoScriptable ai = GetArenaContentInfo(id);
        return ai.Thumb;
    }

    /// <summary>
    /// Returns the ReplacingArenaID of the first entry whose country matches, or LevelID.None with
    /// an error log.
    /// </summary>
    private LevelID GetReplacementArena(int id)
    {
        LevelID levelID = LevelID.None;
        if (ArenaContentInfo.ContainsKey(id) == true)
        {
            ArenaContentInfoScriptable cs = ArenaContentInfo[id];
            CountryCodes country = GameManager.Instance.PlayerRegion;
            RestrictedArenaEntry[] regionRestriction = cs.RegionRestrictions;
            for(int i = 0; i < regionRestriction.Length; i++)
            {
                if(country == regionRestriction[i].CountryCode)
                {
                    levelID = regionRestriction[i].ReplacingArenaID;
                    break;
                }
            }
        }
        if (levelID == LevelID.None) Debug.LogError("couldn't find replacement for arena " + id.ToString());
        return levelID;
    }

    /// <summary>
    /// Indexes the chosen dictionary directly, so an id that is not a key throws
    /// KeyNotFoundException. Callers either check ContainsKey first or pass keys from their own
    /// iteration. A null restriction array, no entry for the region, or an unknown item type all
    /// give false.
    /// </summary>
    public bool IsRestrictedItem(ItemType itemType, int id)
    {
        CountryCodes region = GameManager.instance.PlayerRegion;
        bool isRestricted = false;
        switch(itemType)
        {
            case ItemType.Car:
                RestrictedCarEntry[] carRestrictions = CarContentInfo[id].RegionRestrictions;
                if(carRestrictions != null)
                {
                    for(int i = 0; i < carRestrictions.Length; i++)
                    {
                        if(carRestrictions[i].CountryCode == region)
                        {
                            isRestricted = true;
                            break;
                        }
                    }
                }
                break;
            case ItemType.Helmet:
                RestrictedHelmetEntry[] helmetRestrictions = HelmetContentInfo[id].RegionRestrictions;
                if(helmetRestrictions != null)
                {
                    for(int i = 0; i < helmetRestrictions.Length; i++)
                    {
                        if(helmetRestrictions[i].CountryCode == region)
                        {
                            isRestricted = true;
                            break;
                        }
                    }
                }
                break;
            case ItemType.Level:
                RestrictedArenaEntry[] arenaRestrictions = ArenaContentInfo[id].RegionRestrictions;
                if(arenaRestrictions != null)
                {
                    for(int i = 0; i < arenaRestrictions.Length; i++)
                    {
                        if(arenaRestrictions[i].CountryCode == region)
                        {
                            isRestricted = true;
                            break;
                        }
                    }
                }
                break;
        }
        return isRestricted;
    }
    #endregion content info

    #region NON CONTENT INFO
    /// <summary>
    /// Logs an error and returns null when the id has no background.
    /// </summary>
    public GameObject GetArenaBackground(ArenaBackgroundID id)
    {
        if(ArenaBackgroundLookUpTable.ContainsKey(id))
        {
            return ArenaBackgroundLookUpTable[id];
        }
        Debug.LogError("couldn't find arena background with id " + id);
        return null;
    }

    /// <summary>
    /// ArenaForeGroundID.None is an accepted "no foreground" value: when it is not in the table, it
    /// returns null without an error log. Any other missing id logs an error.
    /// </summary>
    public GameObject GetArenaForeground(ArenaForeGroundID id)
    {
        if(ArenaForegroundLookUpTable.ContainsKey(id))
        {
            return ArenaForegroundLookUpTable[id];
        }
        if (id == ArenaForeGroundID.None) return null;
        Debug.LogError("couldn't find arena foreground with id " + id);
        return null;
    }

    /// <summary>
    /// A restricted element whose replacement is ArenaElementID.None returns null without logging.
    /// A replacement id that is not in the table logs an error and returns null. An unknown element
    /// id logs an error and returns null.
    /// </summary>
    public ArenaElementInfo GetArenaElementInfo(ArenaElementID arenaElementID)
    {
        if(ArenaElementsLookUpTable.ContainsKey(arenaElementID))
        {
            ArenaElementInfo info = ArenaElementsLookUpTable[arenaElementID];
            if(IsRestrictedArenaElement(arenaElementID))
            {
                ArenaElementID replacementArenaElementID = GetReplacementArenaElementID(arenaElementID);
                if (replacementArenaElementID == ArenaElementID.None) return null;
                if (ArenaElementsLookUpTable.ContainsKey(replacementArenaElementID))
                {
                    return ArenaElementsLookUpTable[replacementArenaElementID];
                }
                else
                {
                    Debug.LogError("couldn't find arena element info info for " + arenaElementID);
                    return null;
                }
            }
            else
            {
                return ArenaElementsLookUpTable[arenaElementID];
            }           
        }
        Debug.LogError("arena content info not found with id " + arenaElementID.ToString());
        return null;
    }

    /// <summary>
    /// An unknown id returns null without logging. For a restricted prop, the replacement is read
    /// with the indexer, so a replacement other than None must itself be a key, or
    /// KeyNotFoundException is thrown.
    /// </summary>
    public ArenaPropInfoScriptable GetArenaPropInfo(ArenaPropID id)
    {
        if (ArenaPropInfos.ContainsKey(id))
        {
            if (IsRestrictedArenaProp(id))
            {
                ArenaPropID restrictedID = GetReplacementArenaPropID(id);
                if (restrictedID == ArenaPropID.None)
                {
                    Debug.LogError("replacement arena prop not set for " + id);
                    return null;
                }
                return ArenaPropInfos[restrictedID];
            }
            return ArenaPropInfos[id];
        }
        else return null;
    }

    /// <summary>
    /// Logs an error and returns null for an unknown ammo id.
    /// </summary>
    public AmmoContentInfoScriptable GetAmmoInfo(AmmoID id)
    {
        if(AmmoContentInfo.ContainsKey(id))
        {
            return AmmoContentInfo[id];
        }
        Debug.LogError("couldn't find ammo with id: " + id);
        return null;
    }

    /// <summary>
    /// Copies the values into a new array, so reordering or replacing its slots leaves the table
    /// alone. The array order is the dictionary's enumeration order.
    /// </summary>
    public AmmoContentInfoScriptable[] GetAmmoInfos()
    {
        AmmoContentInfoScriptable[] ammoInfoArray = new AmmoContentInfoScriptable[AmmoContentInfo.Count];
        AmmoContentInfo.Values.CopyTo(ammoInfoArray, 0);
        return ammoInfoArray;
    }

    /// <summary>
    /// Logs an error and returns null for an unknown particle effect id.
    /// </summary>
    public ParticleEffectContentInfoScriptable GetParticleEffectInfo(ParticleEffectID id)
    {
        if(ParticleEffectInfos.ContainsKey(id))
        {
            return ParticleEffectInfos[id];
        }
        Debug.LogError("couldn't find particle effect with id: " + id);
        return null;
    }

    /// <summary>
    /// Has the restriction entry for arena element if arena element is restricted in the current region
    /// </summary>
    /// <param name="id"> id of the arena element </param>
    /// <returns> true if restricted, false if not</returns>
    public bool IsRestrictedArenaElement(ArenaElementID id)
    {
        // The indexer throws KeyNotFoundException for an unknown id. GetArenaElementInfo checks
        // ContainsKey before calling this method.
        ArenaElementInfo info = ArenaElementsLookUpTable[id];
        RestrictedArenaElementEntry[] restrictions = info.Restrictions;
        CountryCodes country = GameManager.Instance.PlayerRegion;
        bool restricted = false;
        if(restrictions != null)
        {
            for(int i = 0; i < restrictions.Length; i++)
            {
                if(restrictions[i].Region == country)
                {
                    restricted = true;
                    break;
                }
            }
        }
        return restricted;
    }

    /// <summary>
    /// Restrictions is not null-checked here. The only caller shown, GetArenaElementInfo, calls
    /// this method after IsRestrictedArenaElement has returned true, which needs a non-null array
    /// with a matching region. The first match wins, and None is returned when nothing matches.
    /// </summary>
    private ArenaElementID GetReplacementArenaElementID(ArenaElementID id)
    {
        ArenaElementID replacementID = ArenaElementID.None;
        if(ArenaElementsLookUpTable.ContainsKey(id))
        {
            ArenaElementInfo info = ArenaElementsLookUpTable[id];
            CountryCodes country = GameManager.Instance.PlayerRegion;
            RestrictedArenaElementEntry[] restrictions = info.Restrictions;
            for(int i = 0; i < restrictions.Length; i++)
            {
                if(country==restrictions[i].Region)
                {
                    replacementID = restrictions[i].ReplacingArenaElement;
                    break;
                }
            }
        }
        return replacementID;
    }

    /// <summary>
    /// Gets the replacement arena prop id if the given arena prop has restrictions
    /// </summary>
    /// <param name="id">id of the arena prop</param>
    /// <returns>the replacement id</returns>
    private ArenaPropID GetReplacementArenaPropID(ArenaPropID id)
    {
        // Indexes ArenaPropInfos directly, so the id must already be a key. GetArenaPropInfo
        // checks this before calling.
        ArenaPropID  replacementID = ArenaPropID.None;
        ArenaPropInfoScriptable info = ArenaPropInfos[id];
        RestrictedArenaPropEntry[] restrictions = info.Restrictions;
        CountryCodes country = GameManager.Instance.PlayerRegion;
        if(restrictions!=null)
        {
            for(int i = 0; i < restrictions.Length; i++)
            {
                if(restrictions[i].Region==country)
                {
                    replacementID = restrictions[i].ReplacingArenaProp;
                    break;
                }
            }
        }
        return replacementID;
    }

    /// <summary>
    /// Returns a new array filled by CopyTo, so changing its slots does not touch the asset's
    /// array. A missing asset logs an error and returns null.
    /// </summary>
    public CollectionPageInfo[] GetCollectionPages(ItemType itemType)
    {
        if(_contentInfoReferencesAsset == null)
        {
            Debug.LogError("couldn't find collection pages for item type " + itemType.ToString());
            return null;
        }        
        CollectionPageInfo[] infoArray = null;
        switch (itemType)
        {
            case ItemType.Car:
                infoArray = _contentInfoReferencesAsset.CarCollectionPages;
                break;
            case ItemType.Helmet:
                infoArray = _contentInfoReferencesAsset.HelmetCollectionPages;
                break;
            case ItemType.Level:
                infoArray = _contentInfoReferencesAsset.ArenaCollectionPages;
                break;
        }
        CollectionPageInfo[] info = new CollectionPageInfo[infoArray.Length];
        infoArray.CopyTo(info, 0);
        return info;
    }

    /// <summary>
    /// The first entry for each theme wins, and later entries for the same theme are dropped
    /// without a log.
    /// </summary>
    private void CreateThemePriorities()
    {
        if (_contentInfoReferencesAsset != null)
        {
            ThemePriorities = new Dictionary<LevelTheme, int>();
            ThemePriority[] entries = _contentInfoReferencesAsset.ThemePririoties;
            for (int i = 0; i < entries.Length; i++)
            {
                if (ThemePriorities.ContainsKey(entries[i].Theme) == false)
                {
                    ThemePriorities.Add(entries[i].Theme, entries[i].Priority);
                }
            }
        }
        else Debug.LogError("content info references asset not set!");
    }

    /// <summary>
    /// Returns -1 with an error log for a theme that has no priority entry.
    /// </summary>
    public int GetThemePriority(LevelTheme theme)
    {
        if (ThemePriorities.ContainsKey(theme)) return ThemePriorities[theme];
        Debug.LogError("couldn't find priority for category " + theme.ToString());
        return -1;
    }

    /// <summary>
    /// Returns the asset's empty-slot prefab, or logs an error and returns null when the asset is
    /// unassigned.
    /// </summary>
    public GameObject EmptyCollectionSlotPrefab()
    {
        if (_contentInfoReferencesAsset != null)
        {
            return _contentInfoReferencesAsset.EmptyCollectionSlotPrefab;
        }
        else Debug.LogError("content info references asset not set");
        return null;
    }

    /// <summary>
    /// Every caller gets the asset's AndroidAdAndSocialMediaRestrictions list; no other list is
    /// consulted.
    /// </summary>
    private AdAndSocialMediaRestriction[] GetAdsAndSocialMediaRestrictions()
    {
            AdAndSocialMediaRestriction[] regionRestrictions = null;
            regionRestrictions = _contentInfoReferencesAsset.AndroidAdAndSocialMediaRestrictions;
        return regionRestrictions;
    }

    /// <summary>
    /// Ads are on by default. Only the first restriction entry for the player's region decides. For
    /// example, an entry for the region with AdsEnabled false gives false, and a region with no
    /// entry gives true.
    /// </summary>
    public bool IsAdsEnabled()
    {
        bool isEnabled = true;
        CountryCodes country = GameManager.Instance.PlayerRegion;
        AdAndSocialMediaRestriction[] restrictions = GetAdsAndSocialMediaRestrictions();
        if (restrictions != null)
        {
            for (int i = 0; i < restrictions.Length; i++)
            {
                if (restrictions[i].Region == country)
                {
                    isEnabled = restrictions[i].AdsEnabled;
                    break;
                }
            }
        }
        return isEnabled;
    }

    /// <summary>
    /// Uses the same first-match rule as IsAdsEnabled, reading FaceBookEnabled instead. It also
    /// logs an error when the restriction list is null, and still returns true in that case.
    /// </summary>
    public bool IsFaceBookEnabled()
    {
        bool isEnabled = true;
        CountryCodes country = GameManager.Instance.PlayerRegion;
        AdAndSocialMediaRestriction[] restrictions = GetAdsAndSocialMediaRestrictions();
        if (restrictions != null)
        {
            for (int i = 0; i < restrictions.Length; i++)
            {
                if (restrictions[i].Region == country)
                {
                    isEnabled = restrictions[i].FaceBookEnabled;
                    break;
                }
            }
        }
        else Debug.LogError("Ads and social media restrictions not set.");
        return isEnabled;
    }

    /// <summary>
    /// Always returns false, whatever the region or asset holds.
    /// </summary>
    public bool IsEveryplayEnabled()
    {
        return false;
    }

    /// <summary>
    /// A theme is restricted if any entry for the player's region lists it. The break only leaves
    /// the inner loop, and later entries for other regions do not reset the flag. For example, two
    /// entries for the region, one listing theme T, give true for T. A missing asset or a null list
    /// gives false.
    /// </summary>
    public bool IsRestrictedTheme(LevelTheme theme)
    {
        if (_contentInfoReferencesAsset != null && _contentInfoReferencesAsset.ThemeRestrictions != null)
        {
            RestrictedThemeEntry[] entries = _contentInfoReferencesAsset.ThemeRestrictions;
            CountryCodes region = GameManager.Instance.PlayerRegion;
            bool isRestricted = false;
            if (entries != null)
            {
                for (int i = 0; i < entries.Length; i++)
                {
                    RestrictedThemeEntry entry = entries[i];
                    if (entry.Region == region)
                    {
                        LevelTheme[] themeRestrictions = entry.Themes;
                        for (int j = 0; j < themeRestrictions.Length; j++)
                        {
                            if (themeRestrictions[j] == theme)
                            {
                                isRestricted = true;
                                break;
                            }
                        }

                    }
                }
            }

            return isRestricted;
        }
        return false;
    }

    /// <summary>
    /// The indexer throws for an unknown id, so callers must pass a key, as GetArenaPropInfo does.
    /// A null info value or a null restriction list gives false.
    /// </summary>
    public bool IsRestrictedArenaProp(ArenaPropID id)
    {
        bool isRestricted = false;
        ArenaPropInfoScriptable info = ArenaPropInfos[id];
        if(info != null)
        {
            RestrictedArenaPropEntry[] restrictions = info.Restrictions;
            CountryCodes country = GameManager.Instance.PlayerRegion;
            if(restrictions != null)
            {
                for(int i = 0; i < restrictions.Length; i++)
                {
                    if(restrictions[i].Region == country)
                    {
                        isRestricted = true;
                        break;
                    }
                }
            }
        }
        return isRestricted;        
    }
    #endregion
    #endregion interface
}
