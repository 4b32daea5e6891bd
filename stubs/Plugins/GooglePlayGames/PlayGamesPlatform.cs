// Stand-in for Google Play Games plugin: the platform that Social routes to, with a local player who signs in at a later frame and achievements kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	/// <summary>The Play Games social platform: sign-in answers at a later frame; achievements and scores live in memory.</summary>
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform s_Instance;
		static PlayGamesClientConfiguration s_Configuration;

		readonly PlayGamesLocalUser m_User;
		readonly Dictionary<string, PlayGamesAchievement> m_Achievements = new Dictionary<string, PlayGamesAchievement>();
		readonly List<PlayGamesScore> m_Scores = new List<PlayGamesScore>();

		PlayGamesPlatform(PlayGamesClientConfiguration configuration) { m_User = new PlayGamesLocalUser(this); }

		/// <summary>When true the platform logs what it does.</summary>
		public static bool DebugLogEnabled { get; set; }

		/// <summary>Keeps the configuration the platform is created with.</summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (s_Instance != null) { Log("InitializeInstance: the platform already exists, configuration ignored"); return; }
			s_Configuration = configuration;
			s_Instance = new PlayGamesPlatform(configuration);
		}

		/// <summary>Makes this platform Social.Active (creating it with the default configuration if needed).</summary>
		public static PlayGamesPlatform Activate()
		{
			if (s_Instance == null) s_Instance = new PlayGamesPlatform(s_Configuration);
			Social.Active = s_Instance;
			Log("Activated as Social.Active");
			return s_Instance;
		}

		static void Log(string message) { if (DebugLogEnabled) Debug.Log("[Play Games] " + message); }

		public ILocalUser localUser { get { return m_User; } }

		/// <summary>Signs the local player in; the answer comes at a later frame.</summary>
		public void Authenticate(ILocalUser user, Action<bool> callback) { Authenticate(user, (ok, error) => callback?.Invoke(ok)); }
		public void Authenticate(ILocalUser user, Action<bool, string> callback)
		{
			Log("Authenticate: signing in");
			Engine.NextFrame(() =>
			{
				m_User.m_Authenticated = true;
				Log("Authenticate: signed in as " + m_User.userName);
				callback?.Invoke(m_User.m_Authenticated, m_User.m_Authenticated ? null : "not signed in");
			});
		}

		public void LoadFriends(ILocalUser user, Action<bool> callback) { bool ok = m_User.m_Authenticated; Engine.NextFrame(() => callback?.Invoke(ok)); }

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			IUserProfile[] found = (userIDs ?? new string[0]).Where(id => id == m_User.id).Select(id => (IUserProfile)m_User).ToArray();
			Engine.NextFrame(() => callback?.Invoke(found));
		}

		/// <summary>Keeps the achievement's progress (percent; never lowered, at most 100) and answers at a later frame: true once signed in.</summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = m_User.m_Authenticated && !string.IsNullOrEmpty(achievementID);
			if (ok)
			{
				if (!m_Achievements.TryGetValue(achievementID, out PlayGamesAchievement a))
					m_Achievements[achievementID] = a = new PlayGamesAchievement(this) { id = achievementID };
				a.m_Percent = Math.Max(a.m_Percent, Math.Min(progress, 100.0));
				a.m_Date = DateTime.Now;
				Log("ReportProgress " + achievementID + ": " + a.m_Percent + "%");
			}
			else Log("ReportProgress " + achievementID + " refused: " + (m_User.m_Authenticated ? "no id" : "not signed in"));
			Engine.NextFrame(() => callback?.Invoke(ok));
		}

		/// <summary>The achievements reported so far.</summary>
		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			IAchievement[] list = m_Achievements.Values.Select(a => (IAchievement)a.Copy()).ToArray();
			Engine.NextFrame(() => callback?.Invoke(list));
		}

		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { Engine.NextFrame(() => callback?.Invoke(new IAchievementDescription[0])); }

		public IAchievement CreateAchievement() { return new PlayGamesAchievement(this); }

		/// <summary>Keeps the score under the board's id and answers at a later frame: true once signed in.</summary>
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = m_User.m_Authenticated;
			if (ok) m_Scores.Add(new PlayGamesScore(this) { leaderboardID = board, value = score, m_Date = DateTime.Now, m_UserID = m_User.id });
			Log("ReportScore " + score + " to " + board + (ok ? "" : " refused: not signed in"));
			Engine.NextFrame(() => callback?.Invoke(ok));
		}

		/// <summary>The scores reported to the board, best first.</summary>
		public void LoadScores(string leaderboardID, Action<IScore[]> callback) { IScore[] list = Ranked(leaderboardID); Engine.NextFrame(() => callback?.Invoke(list)); }
		public void LoadScores(ILeaderboard board, Action<bool> callback)
		{
			if (board is PlayGamesLeaderboard l) l.m_Scores = Ranked(board.id);
			bool ok = m_User.m_Authenticated;
			Engine.NextFrame(() => callback?.Invoke(ok));
		}

		public ILeaderboard CreateLeaderboard() { return new PlayGamesLeaderboard(this); }
		public bool GetLoading(ILeaderboard board) { return false; }

		public void ShowAchievementsUI() { Debug.Log("[Play Games] ShowAchievementsUI (" + m_Achievements.Count + " achievements; nothing is shown here)"); }
		public void ShowLeaderboardUI() { Debug.Log("[Play Games] ShowLeaderboardUI (nothing is shown here)"); }

		IScore[] Ranked(string board)
		{
			PlayGamesScore[] list = m_Scores.Where(s => s.leaderboardID == board).OrderByDescending(s => s.value).ToArray();
			for (int i = 0; i < list.Length; i++) list[i].m_Rank = i + 1;
			return list.Cast<IScore>().ToArray();
		}

		sealed class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
		{
			readonly PlayGamesPlatform m_Platform;
			internal bool m_Authenticated;
			public PlayGamesLocalUser(PlayGamesPlatform platform) : base("Local Player", "local_player", null) { m_Platform = platform; }
			public override UserState state { get { return m_Authenticated ? UserState.Online : UserState.Offline; } }
			public IUserProfile[] friends { get { return new IUserProfile[0]; } }
			public bool authenticated { get { return m_Authenticated; } }
			public bool underage { get { return false; } }
			public void Authenticate(Action<bool> callback) { m_Platform.Authenticate(this, callback); }
			public void Authenticate(Action<bool, string> callback) { m_Platform.Authenticate(this, callback); }
			public void LoadFriends(Action<bool> callback) { m_Platform.LoadFriends(this, callback); }
		}

		sealed class PlayGamesAchievement : IAchievement
		{
			readonly PlayGamesPlatform m_Platform;
			internal double m_Percent;
			internal DateTime m_Date;
			public PlayGamesAchievement(PlayGamesPlatform platform) { m_Platform = platform; }
			public string id { get; set; }
			public double percentCompleted { get { return m_Percent; } set { m_Percent = value; } }
			public bool completed { get { return m_Percent >= 100.0; } }
			public bool hidden { get { return false; } }
			public DateTime lastReportedDate { get { return m_Date; } }
			public void ReportProgress(Action<bool> callback) { m_Platform.ReportProgress(id, m_Percent, callback); }
			internal PlayGamesAchievement Copy() { return new PlayGamesAchievement(m_Platform) { id = id, m_Percent = m_Percent, m_Date = m_Date }; }
		}

		sealed class PlayGamesScore : IScore
		{
			readonly PlayGamesPlatform m_Platform;
			internal DateTime m_Date;
			internal string m_UserID;
			internal int m_Rank;
			public PlayGamesScore(PlayGamesPlatform platform) { m_Platform = platform; }
			public string leaderboardID { get; set; }
			public long value { get; set; }
			public DateTime date { get { return m_Date; } }
			public string formattedValue { get { return value.ToString(); } }
			public string userID { get { return m_UserID; } }
			public int rank { get { return m_Rank; } }
			public void ReportScore(Action<bool> callback) { m_Platform.ReportScore(value, leaderboardID, callback); }
		}

		sealed class PlayGamesLeaderboard : ILeaderboard
		{
			readonly PlayGamesPlatform m_Platform;
			internal IScore[] m_Scores = new IScore[0];
			public PlayGamesLeaderboard(PlayGamesPlatform platform) { m_Platform = platform; }
			public string id { get; set; }
			public UserScope userScope { get; set; }
			public UnityEngine.SocialPlatforms.Range range { get; set; } = new UnityEngine.SocialPlatforms.Range(1, 10);
			public TimeScope timeScope { get; set; } = TimeScope.AllTime;
			public bool loading { get { return false; } }
			public IScore localUserScore { get { return m_Scores.FirstOrDefault(s => s.userID == m_Platform.m_User.id); } }
			public uint maxRange { get { return (uint)m_Scores.Length; } }
			public IScore[] scores { get { return m_Scores; } }
			public string title { get { return id; } }
			public void SetUserFilter(string[] userIDs) { }
			public void LoadScores(Action<bool> callback) { m_Platform.LoadScores(this, callback); }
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
