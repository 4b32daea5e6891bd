// Stand-in for the Unity engine: Social and the local platform (SocialPlatforms.Local) it starts with, whose user signs in on the next frame and whose achievements and scores live in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>
		/// Made on first read and cleared by Reset, so the next read after a reset starts a new
		/// Local with a signed-out user and nothing reported. Unity starts with Game Center on iOS
		/// and tvOS and with Local elsewhere, while this stub uses Local on every platform.
		/// </summary>
		static ISocialPlatform s_Active;

		/// <summary>The platform the calls below go to: the local one unless an SDK sets its own.</summary>
		public static ISocialPlatform Active { get { return s_Active ?? (s_Active = new SocialPlatforms.Local()); } set { s_Active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }

		internal static void Reset() { s_Active = null; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>The platform on a device with no social service: one local user, achievements and scores kept in memory, every report answered true at once.</summary>
	public class Local : ISocialPlatform
	{
		readonly LocalUser m_User;
		readonly Dictionary<string, LocalAchievement> m_Achievements = new Dictionary<string, LocalAchievement>();
		readonly List<LocalScore> m_Scores = new List<LocalScore>();

		public Local() { m_User = new LocalUser(this); }

		public ILocalUser localUser { get { return m_User; } }

		/// <summary>Signs the user in and answers true on the next frame.</summary>
		public void Authenticate(ILocalUser user, Action<bool> callback) { Authenticate(user, (ok, error) => callback?.Invoke(ok)); }
		public void Authenticate(ILocalUser user, Action<bool, string> callback)
		{
			StandInPump.NextFrame(() => { m_User.m_Authenticated = true; callback?.Invoke(true, null); });
		}
		public void LoadFriends(ILocalUser user, Action<bool> callback) { callback?.Invoke(true); }
		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			callback?.Invoke(userIDs.Where(id => id == m_User.id).Select(id => (IUserProfile)m_User).ToArray());
		}

		/// <summary>The progress kept for the achievement, 0 if none was reported.</summary>
		protected double Progress(string achievementID)
		{
			return m_Achievements.TryGetValue(achievementID ?? "", out LocalAchievement a) ? a.m_Percent : 0.0;
		}

		/// <summary>Keeps the achievement's progress (percent, as reported) and answers true.</summary>
		public virtual void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!m_Achievements.TryGetValue(achievementID ?? "", out LocalAchievement a))
				m_Achievements[achievementID ?? ""] = a = new LocalAchievement(this) { id = achievementID };
			a.m_Percent = progress;
			a.m_Date = DateTime.Now;
			callback?.Invoke(true);
		}
		/// <summary>The achievements reported so far.</summary>
		public void LoadAchievements(Action<IAchievement[]> callback) { callback?.Invoke(m_Achievements.Values.Select(a => a.Copy()).ToArray()); }
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { callback?.Invoke(new IAchievementDescription[0]); }
		public IAchievement CreateAchievement() { return new LocalAchievement(this); }

		/// <summary>Keeps the score under the board's id and answers true.</summary>
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			m_Scores.Add(new LocalScore(this) { leaderboardID = board, value = score, m_Date = DateTime.Now, m_UserID = m_User.id });
			callback?.Invoke(true);
		}
		/// <summary>The scores reported to the board, best first.</summary>
		public void LoadScores(string leaderboardID, Action<IScore[]> callback) { callback?.Invoke(Ranked(leaderboardID)); }
		public void LoadScores(ILeaderboard board, Action<bool> callback)
		{
			if (board is LocalLeaderboard l) l.m_Scores = Ranked(board.id);
			callback?.Invoke(true);
		}
		public ILeaderboard CreateLeaderboard() { return new LocalLeaderboard(this); }
		public bool GetLoading(ILeaderboard board) { return false; }

		public void ShowAchievementsUI() { Debug.Log("Social: ShowAchievementsUI (nothing to show here)"); }
		public void ShowLeaderboardUI() { Debug.Log("Social: ShowLeaderboardUI (nothing to show here)"); }

		IScore[] Ranked(string board)
		{
			var list = m_Scores.Where(s => s.leaderboardID == board).OrderByDescending(s => s.value).ToArray();
			for (int i = 0; i < list.Length; i++) list[i].m_Rank = i + 1;
			return list.Cast<IScore>().ToArray();
		}

		sealed class LocalUser : ILocalUser
		{
			readonly Local m_Platform;
			internal bool m_Authenticated;
			public LocalUser(Local platform) { m_Platform = platform; }
			public string userName { get { return "Local User"; } }
			public string id { get { return "0"; } }
			public bool isFriend { get { return false; } }
			public UserState state { get { return m_Authenticated ? UserState.Online : UserState.Offline; } }
			public Texture2D image { get { return null; } }
			public IUserProfile[] friends { get { return new IUserProfile[0]; } }
			public bool authenticated { get { return m_Authenticated; } }
			public bool underage { get { return false; } }
			public void Authenticate(Action<bool> callback) { m_Platform.Authenticate(this, callback); }
			public void Authenticate(Action<bool, string> callback) { m_Platform.Authenticate(this, callback); }
			public void LoadFriends(Action<bool> callback) { m_Platform.LoadFriends(this, callback); }
		}

		sealed class LocalAchievement : IAchievement
		{
			readonly Local m_Platform;
			internal double m_Percent;
			internal DateTime m_Date;
			public LocalAchievement(Local platform) { m_Platform = platform; }
			public string id { get; set; }
			public double percentCompleted { get { return m_Percent; } set { m_Percent = value; } }
			public bool completed { get { return m_Percent >= 100.0; } }
			public bool hidden { get { return false; } }
			public DateTime lastReportedDate { get { return m_Date; } }
			public void ReportProgress(Action<bool> callback) { m_Platform.ReportProgress(id, m_Percent, callback); }
			internal LocalAchievement Copy() { return new LocalAchievement(m_Platform) { id = id, m_Percent = m_Percent, m_Date = m_Date }; }
		}

		sealed class LocalScore : IScore
		{
			readonly Local m_Platform;
			internal DateTime m_Date;
			internal string m_UserID;
			internal int m_Rank;
			public LocalScore(Local platform) { m_Platform = platform; }
			public string leaderboardID { get; set; }
			public long value { get; set; }
			public DateTime date { get { return m_Date; } }
			public string formattedValue { get { return value.ToString(); } }
			public string userID { get { return m_UserID; } }
			public int rank { get { return m_Rank; } }
			public void ReportScore(Action<bool> callback) { m_Platform.ReportScore(value, leaderboardID, callback); }
		}

		sealed class LocalLeaderboard : ILeaderboard
		{
			readonly Local m_Platform;
			internal IScore[] m_Scores = new IScore[0];
			public LocalLeaderboard(Local platform) { m_Platform = platform; }
			public string id { get; set; }
			public UserScope userScope { get; set; }
			public Range range { get; set; } = new SocialPlatforms.Range(1, 10);
			public TimeScope timeScope { get; set; } = TimeScope.AllTime;
			public bool loading { get { return false; } }
			public IScore localUserScore { get { return m_Scores.FirstOrDefault(s => s.userID == m_Platform.m_User.id); } }
			public uint maxRange { get { return (uint)m_Scores.Length; } }
			public IScore[] scores { get { return m_Scores; } }
			public string title { get { return id; } }
			/// <summary>
			/// Ignores the ids, so LoadScores still gets every score reported to the board. Unity's
			/// Leaderboard keeps them as its user filter.
			/// </summary>
			public void SetUserFilter(string[] userIDs) { }
			public void LoadScores(Action<bool> callback) { m_Platform.LoadScores(this, callback); }
		}
	}
}
