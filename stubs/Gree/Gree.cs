// Stand-in for the GREE platform SDK (Platform, Authorizer, Dashboard, Leaderboard, Achievement): prints
// what it is asked and keeps reported scores and achievements in memory. The achievements the game has
// on the platform are set by the start program with Achievement.Configure.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Gree
{
	public class Platform
	{
		public static void Initialize()
		{
			Engine.Output("[gree] platform initialized");
		}
	}

	public class Authorizer
	{
		public static void Login(Action<object> callback)
		{
			Engine.Output("[gree] logged in as " + SystemInfo.deviceUniqueIdentifier);
			if (callback != null)
				callback(SystemInfo.deviceUniqueIdentifier);
		}
	}

	public class Dashboard
	{
		public static void Launch(Hashtable args)
		{
			Engine.Output("[gree] dashboard " + string.Join(",", args.Keys.Cast<object>().Select(k => k + "=" + args[k])));
		}
	}

	public class Leaderboard
	{
		// leaderboard id -> best score reported
		public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		public static void ReportScore(long score, string leaderboardId, Action<bool> onSuccess, Action<string> onFailure)
		{
			long best;
			if (!scores.TryGetValue(leaderboardId, out best) || score > best)
				scores[leaderboardId] = score;
			Engine.Output("[gree] score " + score + " on " + leaderboardId);
			if (onSuccess != null)
				onSuccess(true);
		}
	}

	public class AchievementDescription
	{
		string t;

		public AchievementDescription(string title)
		{
			t = title;
		}

		public string title { get { return t; } }
	}

	public class Achievement : IAchievement
	{
		// the game's achievements on the platform, with their state
		public static readonly List<Achievement> all = new List<Achievement>();
		string achievementId;
		AchievementDescription description;
		double reported;

		// host hook: the start program lists the game's achievements on the platform (again: kept once)
		public static void Configure(string id, string title)
		{
			if (!all.Exists(a => a.id == id))
				all.Add(new Achievement { achievementId = id, description = new AchievementDescription(title) });
		}

		public string id { get { return achievementId; } }
		public double percentCompleted { get; set; }
		public bool completed { get { return reported >= 100; } }
		public AchievementDescription achievementDescription { get { return description; } }

		public void ReportProgress(Action<bool> callback)
		{
			reported = Math.Max(reported, percentCompleted);
			Engine.Output("[gree] achievement " + achievementId + " " + reported + "%");
			if (callback != null)
				callback(true);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			Engine.Output("[gree] achievements loaded: " + all.Count(a => a.completed) + "/" + all.Count + " completed");
			foreach (Achievement a in all)
				a.percentCompleted = a.reported;
			callback(all.ToArray());
		}
	}
}
