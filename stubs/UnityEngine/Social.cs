// Stand-in for Unity's Social API (the sign-in platform: Game Center or Play Games): the local user
// signs in, and reported progress and scores are kept in memory and answered back.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement { }

	public interface IAchievementDescription
	{
		string id { get; }
		string title { get; }
		string unachievedDescription { get; }
	}

	public interface IScore { }

	public interface ILeaderboard
	{
		string id { get; set; }
		IScore[] scores { get; }
		void LoadScores(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>Whether the platform lets the local user sign in; a test may refuse it.</summary>
		public static bool SignInAllowed = true;
		public static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
		public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
		public static readonly List<string> Shown = new List<string>();
		static readonly LocalUser user = new LocalUser();

		public static ILocalUser localUser { get { return user; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (user.authenticated) Progress[achievementID] = progress;
			Host.OnNextFrame(() => callback(user.authenticated));
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (user.authenticated) Scores[board] = score;
			Host.OnNextFrame(() => callback(user.authenticated));
		}

		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			// Always answers an empty array here, while Unity passes on the descriptions the
			// active platform loads.
			Host.OnNextFrame(() => callback(new IAchievementDescription[0]));
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			Host.OnNextFrame(() => callback(Progress.Select(p => (IAchievement)new Entry { id = p.Key }).ToArray()));
		}

		/// <summary>
		/// Only records the request, while Unity opens the platform's own achievements screen.
		/// </summary>
		public static void ShowAchievementsUI() { Shown.Add("achievements"); }
		public static void ShowLeaderboardUI() { Shown.Add("leaderboards"); }
		public static ILeaderboard CreateLeaderboard() { return new Entry(); }

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = SignInAllowed;
				Host.OnNextFrame(() => callback(authenticated));
			}
		}

		class Entry : IAchievement, ILeaderboard, IScore
		{
			public string id { get; set; }
			public IScore[] scores { get { return Scores.ContainsKey(id) ? new IScore[] { this } : new IScore[0]; } }
			public void LoadScores(Action<bool> callback) { Host.OnNextFrame(() => callback(true)); }
		}
	}
}
