// Google Play Games plug-in (sign-in, leaderboards, achievements): a stand-in for the game service.
// Sign-in always succeeds; scores and achievements are kept in memory; answers come on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		static bool signedIn;
		static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
		static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

		static PlayGamesPlatform() {
			Engine.Resetting += () => { signedIn = false; scores.Clear(); achievements.Clear(); };
		}

		// Makes this the platform that Social's calls go to.
		public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }

		// The platform is its own one local user.
		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return signedIn; } }

		public void Authenticate(Action<bool> callback) {
			Engine.Later(() => {
				signedIn = true;
				Engine.Log("[games] signed in");
				callback(true);
			});
		}

		public void SignOut() { signedIn = false; Engine.Log("[games] signed out"); }

		public void ReportScore(long score, string board, Action<bool> callback) {
			if (!scores.ContainsKey(board)) scores[board] = new List<long>();
			scores[board].Add(score);
			Engine.Log("[games] score " + score + " sent to " + board);
			Engine.Later(() => callback(true));
		}

		public void ReportProgress(string id, double progress, Action<bool> callback) {
			achievements[id] = progress;
			Engine.Log("[games] achievement " + id + " " + progress + "%");
			Engine.Later(() => callback(true));
		}

		public void ShowLeaderboardUI(string board) {
			List<long> kept;
			scores.TryGetValue(board, out kept);
			Engine.Log("[games] leaderboard " + board + ": " + (kept == null ? "no scores" : string.Join(", ", kept.OrderByDescending(s => s))));
		}

		public void ShowAchievementsUI() {
			Engine.Log("[games] achievements: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements.Select(a => a.Key + " " + a.Value + "%"))));
		}
	}
}
