/*
 * Keeps this debug menu only in development builds and destroys it otherwise. Its buttons push the
 * current mission's end conditions to completion and grant coins.
 */
using UnityEngine;

public class InGameDebugMenu : MonoBehaviour
{
	void Awake()
	{
		gameObject.SetActive(false);
		
		if (Debug.isDebugBuild)
		{
			Debug.Log("Enabling Debug menu");
			gameObject.SetActive(true);
		}
		else
		{
			Debug.Log("Destroying Debug menu");
			Destroy(gameObject);
		}
	}

	[System.Diagnostics.Conditional("DEBUG")]
	public void OnClickCompleteCurrentMission()
	{
		RuntimeMission mission = SingletonBase<MissionManager>.Instance.Mission;
		if (mission != null)
		{
			foreach (var condition in mission.EndConditions)
			{
				// The shortfall is added per condition type, e.g. 10 required with 7 done adds 3;
				// conditions already met are skipped.
				int stepsLess = condition.amountRequired - condition.amountComplete;
				if (stepsLess > 0)
				{
					SingletonBase<MissionManager>.Instance.IncreaseConditionTypeBy(condition.type, stepsLess);
				}
			}
		}
	}

	public void OnClickGiveCoins()
	{
		GameManager gManager = SingletonBase<GameManager>.Instance;
		// Scaled by the reward multiplier, e.g. 2 gives 120 coins; the save runs straight after.
		int coinsToAdd = 60 * gManager.GetRewardMultiplier();
		SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(coinsToAdd, Utils.CoinSinkOrSource.Debug);
		gManager.PlayFlyingCoins(coinsToAdd);
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}
}
