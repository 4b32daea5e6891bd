using UnityEngine;

//The Status that a DailyMission can have as will be reflected on the Server Request
public enum DailyMissionStatus
{
	None		= 0,
	Disabled 	= 1,
	Locked		= 2,
	Open		= 3,
	Completed	= 4,
	Chest = 5
}
