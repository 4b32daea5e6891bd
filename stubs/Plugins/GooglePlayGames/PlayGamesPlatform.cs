// Stand-in for Google Play Games plugin: the platform that Social routes to, built on the engine stand-in's local platform, and the player profile type.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	/// <summary>The Play Games social platform: the engine's local platform (sign-in at a later frame, achievements in memory), where progress needs a signed-in player, is never lowered and stops at 100.</summary>
	public class PlayGamesPlatform : Local
	{
		static PlayGamesPlatform s_Instance;

		/// <summary>When true the platform logs what it does.</summary>
		public static bool DebugLogEnabled { get; set; }

		/// <summary>Creates the platform; the configuration holds nothing this stand-in uses.</summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (s_Instance != null) { Log("InitializeInstance: the platform already exists, configuration ignored"); return; }
			s_Instance = new PlayGamesPlatform();
		}

		/// <summary>Makes this platform Social.Active (creating it if needed).</summary>
		public static PlayGamesPlatform Activate()
		{
			if (s_Instance == null) s_Instance = new PlayGamesPlatform();
			Social.Active = s_Instance;
			Log("Activated as Social.Active");
			return s_Instance;
		}

		static void Log(string message) { if (DebugLogEnabled) Debug.Log("[Play Games] " + message); }

		/// <summary>Keeps the achievement's progress and answers at a later frame: true once signed in.</summary>
		public override void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = localUser.authenticated && !string.IsNullOrEmpty(achievementID);
			if (ok) base.ReportProgress(achievementID, Math.Max(Progress(achievementID), Math.Min(progress, 100.0)), null);
			Log("ReportProgress " + achievementID + (ok ? ": " + Progress(achievementID) + "%" : " refused"));
			Engine.NextFrame(() => callback?.Invoke(ok));
		}
	}

	/// <summary>A Play Games player as a Social user profile; src's Multiplayer.Player derives from it.</summary>
	public class PlayGamesUserProfile : IUserProfile
	{
		readonly string m_DisplayName;
		readonly string m_PlayerId;
		readonly string m_AvatarUrl;

		protected PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
		{
			m_DisplayName = displayName;
			m_PlayerId = playerId;
			m_AvatarUrl = avatarUrl;
		}

		public string userName { get { return m_DisplayName; } }
		public string id { get { return m_PlayerId; } }
		public bool isFriend { get { return false; } }
		public virtual UserState state { get { return UserState.Online; } }
		/// <summary>The avatar is never downloaded here.</summary>
		public Texture2D image { get { return null; } }
	}

	/// <summary>Referenced by src's IClientImpl only.</summary>
	public interface TokenClient { }
}
