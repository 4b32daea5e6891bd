/*
 * Holds designer-edited pools of levels, helmets and cars, plus a theme, tags, collectable layouts
 * and country restrictions, as a Unity asset. Callers test tags by scanning the array and take the
 * pools as fresh arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;

[CreateAssetMenu(fileName = "theme", menuName = "Mission Generator Data", order = 99)]
public class RandomMissionData : ScriptableObject
{
    public string poolname = string.Empty;

    public List<LevelID> levelpool;
    public List<HelmetID> helmetpool;
    public List<CarID> carpool;
    public int carDifficulty;
    public Serializer.MissionPoolType theme;
    public MissionGeneratorTags[] tags;
    public string[] collectableLayouts;
    public bool[] collectablesSpawnInOrder;
    public string collectableObject;
    [SerializeField]
    private CountryCodes[] _restrictions;
    public CountryCodes[] Restrictions { get { return _restrictions; } }

    /// <summary>
    /// Returns on the first match; an empty tags array gives false.
    /// </summary>
    public bool hasTag(MissionGeneratorTags wantedTag)
    {
        foreach (var tag in tags)
        {
            if (tag == wantedTag)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ToArray makes a new copy, so callers can change the result without touching the asset's
    /// list.
    /// </summary>
    public LevelID[] intLevelpool()
    {
        return levelpool.ToArray();
    }

    public HelmetID[] intHelmetpool()
    {
        return helmetpool.ToArray();
    }

    public CarID[] intCarpool()
    {
        return carpool.ToArray();
    }
}
