using UnityEngine;

/// <summary>
/// Per-mission settings for an event: which objects to enable or disable and which mode is
/// required.
/// </summary>
[System.Serializable]
public class EventMissionTemplate {
    public Utils.GameMode requiredGameMode;
    public MissionTemplate missionTemplate;
    public bool allowChoosingHelmets; // whether or not a player can wear customized head or not
	public GameObject[] elementsEnabled; //this is the currency and the play button
	public GameObject[] elementsDisabled; // this is the playerSlot wich we dont have, lives only (?)
}
