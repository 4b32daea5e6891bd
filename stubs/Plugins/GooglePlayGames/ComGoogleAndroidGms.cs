// Stand-in for Google Play Games plugin: the generated Java-wrapper types that src's vendored Com.Google.Android.Gms files reference (shapes only).
namespace Com.Google.Android.Gms.Common.Api
{
	/// <summary>Returned by src's Result.getStatus.</summary>
	public class Status { }

	/// <summary>Referenced by src's Stats.loadPlayerStats.</summary>
	public class GoogleApiClient { }

	/// <summary>Returned by src's Stats.loadPlayerStats. Unconstrained: src's Result is not visible from this assembly.</summary>
	public interface PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	/// <summary>Returned by src's Stats_LoadPlayerStatsResult.getPlayerStats.</summary>
	public interface PlayerStats { }

	/// <summary>The result type of src's Stats.loadPlayerStats.</summary>
	public class Stats_LoadPlayerStatsResultObject { }
}
