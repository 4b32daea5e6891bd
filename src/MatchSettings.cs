/*
 * Holds the settings for one match: mode, helmets, AI flags, level, and each player's list of car
 * ids with an index into that list. SetP1Cars and SetP2Cars replace a list and reset its index to
 * 0. HasNextP1Car and HasNextP2Car advance the index and report whether a car remains, and P1Car
 * and P2Car read the car at the current index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;

[Serializable]
public class MatchSettings : SingletonBase<MatchSettings>
{
	public GameMode gameMode;
    public bool demoMode;

	public int p1Helmet;
	public int p2Helmet;

	public bool p1AIOn = false;
	public bool p2AIOn = false;

    public int level;

    public bool useMultipleCars;

    public int P1CarIndex { get; private set; }
    public int P2CarIndex { get; private set; }


    [SerializeField]
    private List<int> _p1Cars;
    [SerializeField]
    private List<int> _p2Cars;
	
	/// <summary>
	/// When the index is past the end of the list, P1Car returns 0 instead of throwing.
	/// </summary>
	public int P1Car { get { if(P1CarIndex >= _p1Cars.Count) return 0; else return _p1Cars[P1CarIndex]; } }
	public int P2Car { get { return _p2Cars[P2CarIndex]; } }

    public float p1CarSpawnImmunityTime;

    public MissionTemplate debugMission;

    public void SetP1Cars(params int[] cars)
    {
        P1CarIndex = 0;
        SetPlayerCars(_p1Cars, cars);
    }

    public void SetP2Cars(params int[] cars)
    {
        P2CarIndex = 0;
        SetPlayerCars(_p2Cars, cars);
    }

    public List<int> GetP1Cars()
    {
        return _p1Cars;
    }

    public List<int> GetP2Cars()
    {
        return _p2Cars;
    }

    private void SetPlayerCars(List<int> targetList, params int[] cars)
    {
        targetList.Clear();
        targetList.AddRange(new List<int>(cars));
    }

    /// <summary>
    /// The index advances before the check. With cars {3, 7}, the first call moves to index 1 and
    /// returns true, and the second moves to index 2 and returns false.
    /// </summary>
    public bool HasNextP1Car()
    {
        P1CarIndex++;
        return HasNextCar(_p1Cars, P1CarIndex);
		
    }

    public bool HasNextP2Car()
    {
        P2CarIndex++;
        return HasNextCar(_p2Cars, P2CarIndex);
    }

    private bool HasNextCar(List<int> targetList, int index)
    {
        if (index >= targetList.Count)
            return false;
        return true;
    }

    public int GetP1CarIndex()
    {
        return P1CarIndex;
    }

    public void ResetCarIndexes()
    {
        P1CarIndex = 0;
        P2CarIndex = 0;
    }
}
