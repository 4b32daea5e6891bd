/*
 * Asset holding a play cost and a hunt cost for each raid boss stage, and computing the price of a
 * stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class RaidBossCostAsset : ScriptableObject
{
	/// <summary>
	/// Free once the event is completed. Otherwise it is the play cost, plus the hunt cost when not
	/// available; example: play 10 and hunt 5 while unavailable give 15.
	/// </summary>
	public int CostForStage(int stage, bool available = true)
	{
		if (SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.EventCompleted)
		{
			return 0;
		}
		if (available)
		{
			return this._stages[stage].playCost;
		}
		return this._stages[stage].playCost + this._stages[stage].huntCost;
	}
	
	[SerializeField]
	private List<RaidBossCostAsset.Stage> _stages;
	
	[Serializable]
	private class Stage
	{
		public int playCost;
		
		public int huntCost;
	}
}
