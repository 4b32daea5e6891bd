/*
 * Indexes the stadium layouts from the resource manager by stadium type. On request, it builds the
 * missions of one stadium that the player's region may play. The constructor fills the dictionary
 * and the availableStadiums array once, and GetStadiumMissions only reads the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using Serializer;

public class StadiumManager
{
    private MissionLayout[] _layouts;

    private Dictionary<MissionPoolType, MissionLayout> _StadiumsByType;

    public MissionLayout[] Layouts
    {
        get
        {
            return _layouts;
        }

        private set
        {
            _layouts = value;
        }
    }

    public StadiumManager()
    {
        _StadiumsByType = new Dictionary<MissionPoolType, MissionLayout>();

        Layouts = SingletonBase<ResourceManagerMono>.Instance.StadiumLayout;

        // Dictionary.Add throws on a repeated StadiumType, so every layout needs a distinct type.
        for (int i = Layouts.Length - 1; i >= 0; --i)
        {
            _StadiumsByType.Add(Layouts[i].StadiumType, Layouts[i]);
        }

        int currentIndex = 0;
        availableStadiums = new MissionPoolType[_StadiumsByType.Count];
        // availableStadiums follows the dictionary's enumeration order, not the order of the
        // layout array.
        foreach(MissionPoolType type in _StadiumsByType.Keys)
        {
            availableStadiums[currentIndex] = type;
            currentIndex++;
        }

        Debug.Log("StadiumManager initilized");
    }

    public RuntimeMission[] GetStadiumMissions(MissionPoolType StadiumType)
    {
        if (!_StadiumsByType.ContainsKey(StadiumType))
        {
            Debug.LogError("Stadium of type "+StadiumType.ToString()+" not found!");
        }
        List<RuntimeMission> retVal = new List<RuntimeMission>();

        foreach (MissionTemplate template in _StadiumsByType[StadiumType].Missions)
        {
            bool valid = true;

            // A template is dropped if any of its restrictions equals the player's region. With
            // restrictions {A, B} and region B, it is dropped.
            if(template.Restrictions != null && template.Restrictions.Length > 0)
            {
                for(int i = 0; i < template.Restrictions.Length; ++i)
                {
                    if (template.Restrictions[i] == GameManager.Instance.PlayerRegion)
                        valid = false;
                }
            }

            if(valid)
            {
                RuntimeMission mission = new RuntimeMission(template);
                // Each call creates new RuntimeMission objects, each tagged with the requested
                // stadium type.
                mission.MissionPoolType = StadiumType;
                retVal.Add(mission);
            }
        }

        return retVal.ToArray();
    }

    public MissionPoolType[] availableStadiums;
}
