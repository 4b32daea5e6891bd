/*
 * Serializable state for the raid boss event: current stage, health, availability times and
 * completion count, plus per-stage tables for health, waits, play costs and mission ids. Most
 * mutators save through PlayerDataManager right away. ResetBossStatus pays out the finished stage
 * and then advances, wrapping to stage 0 and counting a completion after the last stage. Once the
 * event is completed, Reward returns 0.
 */
using System;

[Serializable]
public class RaidBossInfo
{
	public int MaxHealth { get; set; }
	
	public int[] RaidBossMissionIds { get; set; }
	
	public string Name { get; set; }
	
	public int StageCount { get; set; }
	
	public int[] RaidBossStageHealths { get; set; }
	
	/// <summary>
	/// Indexes by stage, so the per-stage arrays need at least StageCount entries.
	/// </summary>
	public int WaitTimeMinutes
	{
		get
		{
			return this.WaitMinutesPerStage[this.stage];
		}
	}
	
	public int[] WaitMinutesPerStage { get; set; }
	
	public int RaidBossPlayCost
	{
		get
		{
			return this.RaidBossPlayCostPerStage[this.stage];
		}
	}
	
	public int[] RaidBossPlayCostPerStage { get; set; }
	
	public int LootCoins { get; set; }
	
	public int LootCar { get; set; }
	
	public int LootHelmet { get; set; }
	
	public int RaidBossInitialTickets { get; set; }
	
	public int RaidBossAdTicketReward { get; set; }
	
	public bool LootCollected
	{
		get
		{
			return this.lootCollected;
		}
		set
		{
			this.lootCollected = value;
			SingletonBase<PlayerDataManager>.Instance.SaveGame();
		}
	}
	
	public int LastCompletedStage { get; private set; }
	
	/// <summary>
	/// The value of the first reward of the mission mapped to the current stage.
	/// </summary>
	public int Reward
	{
		get
		{
			if (this.EventCompleted)
			{
				return 0;
			}
			RuntimeMission mission = SingletonBase<MissionManager>.Instance.GetMission(this.RaidBossMissionIds[this.stage]);
			return mission.Rewards[0].value;
		}
	}
	
	public bool EventCompleted
	{
		get
		{
			return this.completionCount > 0;
		}
	}
	
	/// <summary>
	/// There is no clamp, so health can drop below zero.
	/// </summary>
	public void DecreaseHealth(int amount)
	{
		this.health -= amount;
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}
	
	public void IncreaseBossAvailableTime()
	{
		DateTime dateTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
		dateTime = dateTime.AddMinutes((double)this.WaitTimeMinutes);
		this.bossAvailableTime = dateTime;
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}
	
	public void IncreaseTicketAdAvailableTime()
	{
		DateTime dateTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
		dateTime = dateTime.AddMinutes((double)this.RaidBossMinutesBetweenAds);
		this.ticketAdAvailableTime = dateTime;
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}
	
	public void SetAvailable()
	{
		this.available = true;
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}
	
	public void ResetBossStatus()
	{
		// Paid first so the reward uses the finished stage's mission and is not zeroed by the
		// completion increment below.
		this.RewardPlayer();
		this.LastCompletedStage = this.stage;
		this.stage++;
		// Example: with StageCount 3, stage 2 advances to 3, so completionCount becomes 1 and
		// stage wraps to 0.
		if (this.stage >= this.StageCount)
		{
			this.completionCount++;
			this.stage = 0;
		}
		// The next stage starts at full health and becomes available from the current time.
		this.MaxHealth = this.RaidBossStageHealths[this.stage];
		this.health = this.MaxHealth;
		this.available = true;
		this.bossAvailableTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
	}
	
	private void RewardPlayer()
	{
		SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(this.Reward, Utils.CoinSinkOrSource.BossRaidReward, string.Empty);
	}
	
	public int eventID;
	
	/// <summary>
	/// Index into the per-stage arrays; ResetBossStatus wraps it to 0 when it reaches StageCount.
	/// </summary>
	public int stage;
	
	public int health;
	
	public DateTime bossAvailableTime;
	
	public DateTime ticketAdAvailableTime;
	
	/// <summary>
	/// Any value above 0 marks the event completed.
	/// </summary>
	public int completionCount;
	
	public int ticketsUsed;
	
	public bool analyticsSent;
	
	public bool initialTicketsGiven;
	
	public int RaidBossMinutesBetweenAds;
	
	public bool lootCollected;
	
	public bool available = true;
}
