/*
 * Asset holding one month of calendar content: a mission template for each day slot, plus chest
 * unlock amounts and chest missions, all keyed by Year and Month.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "MissionLayout", menuName = "MissionLayout")]
public class MissionLayout : ScriptableObject
{
    [SerializeField] [Tooltip("This is used for StadiumMissionLayouts")] 
    private Serializer.MissionPoolType _stadiumType;
    public Serializer.MissionPoolType StadiumType
    {
        get { return _stadiumType; }
    }
    
    [SerializeField]
    private int _year;
    public int Year
    {
        get { return _year; }
    }
    
    [SerializeField]
    private int _month;
    public int Month
    {
        get { return _month; }
    }
    
    [SerializeField]
    private MissionTemplate[] _missions;
    public MissionTemplate[] Missions
    {
        get { return _missions; }
    }

    /// <summary>
    /// Its length is taken as the month's chest count.
    /// </summary>
    public int[] UnlockAmountForChests;

	/// <summary>
	/// Null entries are kept as empty slots, so positions line up with the runtime chest mission
	/// array.
	/// </summary>
	public MissionTemplate[] ChestMissions;
}
