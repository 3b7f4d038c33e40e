// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: a local user who signs in
// at once; reported achievement progress is kept in memory, and the achievements screen is
// only marked open, for the host to print. Scores are answered and not kept.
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
	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	// Only imported by the game; the local user of Social stands in for Game Center.
	internal static class GameCenterPlatform { }
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
		}
		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
		}

		/// <summary>Progress reported for each achievement id.</summary>
		public static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
		/// <summary>Every report of progress, in order.</summary>
		public static readonly List<string> Reports = new List<string>();
		public static bool AchievementsUIOpen;

		public static ILocalUser localUser { get; private set; } = new LocalUser();
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = localUser.authenticated;
			if (ok) { Progress[achievementID] = progress; Reports.Add(achievementID); }
			callback?.Invoke(ok);
		}
		public static void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(localUser.authenticated); }
		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(Progress.Select(p => (IAchievement)new Achievement { id = p.Key, percentCompleted = p.Value }).ToArray());
		}
		public static void ShowAchievementsUI() { AchievementsUIOpen = true; }
		public static void Reset() { localUser = new LocalUser(); Progress.Clear(); Reports.Clear(); AchievementsUIOpen = false; }
	}
}
