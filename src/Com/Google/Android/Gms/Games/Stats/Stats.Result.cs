/*
 * A Result that also yields loaded player statistics through getPlayerStats.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
	public interface Stats_LoadPlayerStatsResult: Com.Google.Android.Gms.Common.Api.Result {
		PlayerStats getPlayerStats();//Return type: PlayerStats
	}
}
