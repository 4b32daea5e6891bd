// Stand-in for Google Play Games plugin: the BasicApi types that src's vendored GPGS files reference (shapes only; none is used at run time).
namespace GooglePlayGames.BasicApi
{
	/// <summary>The client configuration; the stand-in keeps no options.</summary>
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}

	/// <summary>Referenced as a callback argument type by src's IClientImpl; no value is used.</summary>
	public enum CommonStatusCodes { }

	/// <summary>Referenced as a callback argument type by src's IClientImpl.</summary>
	public class PlayerStats { }

	/// <summary>A response code, success when greater than 0 (src's CommonTypesUtil); no named value is used.</summary>
	public enum ResponseStatus { }
}

namespace GooglePlayGames.BasicApi.Events
{
	/// <summary>Referenced by src's IEventsClient.</summary>
	public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	/// <summary>Referenced by src's MatchDelegate.</summary>
	public class TurnBasedMatch { }

	/// <summary>Referenced by src's InvitationReceivedDelegate.</summary>
	public class Invitation { }
}

namespace GooglePlayGames.BasicApi.Nearby
{
	/// <summary>Referenced by src's IDiscoveryListener.</summary>
	public struct EndpointDetails { }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>Referenced by src's ConflictCallback.</summary>
	public interface IConflictResolver { }

	/// <summary>Referenced by src's ConflictCallback.</summary>
	public interface ISavedGameMetadata { }
}

namespace GooglePlayGames.Native.PInvoke
{
	/// <summary>Referenced by src's IClientImpl (also makes `using GooglePlayGames.Native;` resolve).</summary>
	public class PlatformConfiguration { }
}
