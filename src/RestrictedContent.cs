/*
 * Declares serializable value types. Each one ties a CountryCodes region to one of these: a
 * replacement arena element, an arena level, an arena prop, a car, a helmet, or a set of level
 * themes. The promotion entry holds the country alone. Every field is private and marked
 * SerializeField, so Unity can fill it from serialized assets and the inspector, while other code
 * can only read it through getter-only properties. The types carry data only and have no lookup
 * logic.
 */
using Serializer;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


/// <summary>
/// This struct has no constructor, so its region and replacement are set only through Unity
/// serialization; otherwise they stay at their default enum values.
/// </summary>
[Serializable]
public struct RestrictedArenaElementEntry
{
    [SerializeField]
    private CountryCodes _region;
    [SerializeField]
    private ArenaElementID _replacingArenaElement;

    public CountryCodes Region { get => _region;}
    public ArenaElementID ReplacingArenaElement { get => _replacingArenaElement; }
}

[Serializable]
public struct RestrictedArenaEntry {
    [SerializeField]
    private CountryCodes _countryCode;

    [SerializeField]
    private LevelID _replacingArenaID;

    /// <summary>
    /// This constructor lets code build an entry directly, besides the Unity-serialized path.
    /// </summary>
    public RestrictedArenaEntry(CountryCodes countryCode, LevelID levelID) {
        _countryCode = countryCode;
        _replacingArenaID = levelID;
    }

    public CountryCodes CountryCode { get => _countryCode; }

    public LevelID ReplacingArenaID { get => _replacingArenaID; }
}

/// <summary>
/// Like the arena element entry, this struct has no constructor and is filled through Unity
/// serialization.
/// </summary>
[Serializable]
public struct RestrictedArenaPropEntry
{
    [SerializeField]
    private CountryCodes _region;
    [SerializeField]
    private ArenaPropID _replacingArenaProp;

    public CountryCodes Region { get => _region; }
    public ArenaPropID ReplacingArenaProp { get => _replacingArenaProp; }
}


[Serializable]
public struct RestrictedCarEntry
{
    [SerializeField]
    private CountryCodes _countryCode;

    [SerializeField]
    private CarID _replacingCar;

    public RestrictedCarEntry(CountryCodes countryCode, CarID carID)
    {
        _countryCode = countryCode;
        _replacingCar = carID;
    }

    public CountryCodes CountryCode { get => _countryCode; }

    public CarID ReplacingCarID { get => _replacingCar; }
}



[Serializable]
public struct RestrictedHelmetEntry
{
    [SerializeField]
    private CountryCodes _countryCode;

    [SerializeField]
    private HelmetID _replacingHelmetID;

    public RestrictedHelmetEntry(CountryCodes countryCode, HelmetID helmetID)
    {
        _countryCode = countryCode;
        _replacingHelmetID = helmetID;
    }

    public CountryCodes CountryCode { get => _countryCode; }

    public HelmetID ReplacingHelmetID { get => _replacingHelmetID; }
}

/// <summary>
/// This entry holds only a country code and carries no replacement value.
/// </summary>
[Serializable]
public struct RestrictedPromotionItemEntry
{
    [SerializeField]
    private CountryCodes _countryCode;

    public RestrictedPromotionItemEntry(CountryCodes countryCode)
    {
        _countryCode = countryCode;
    }

    public CountryCodes CountryCode { get => _countryCode; }
}

/// <summary>
/// This entry maps one region to several Utils.LevelTheme values instead of to a single replacement
/// ID.
/// </summary>
[Serializable]
public struct RestrictedThemeEntry
{
    [SerializeField]
    private CountryCodes _region;
    [SerializeField]
    private Utils.LevelTheme[] _themes;

    public CountryCodes Region { get => _region;}
    public Utils.LevelTheme[] Themes { get => _themes; }
}
