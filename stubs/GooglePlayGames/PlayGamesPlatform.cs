// Stands in for GooglePlayGames PlayGamesPlatform (Google Play Games sign-in, achievements, leaderboards).
// Plain stand-in: sign-in always succeeds as a local player; achievements (report/increment) and scores are
// kept in memory for the run and logged; the achievement, leaderboard and quests screens are only logged.
// The game reaches it through BelviriaServiceCenter (and BelviriaServiceQuestsAndEvents for Quests).
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Quests;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;

        public static PlayGamesPlatform Instance
        {
            get { if (instance == null) instance = new PlayGamesPlatform(); return instance; }
        }

        static PlayGamesPlatform()
        {
            EngineLoop.OnReset += () => instance = null;
        }

        /// <summary>
        /// Unlike the plugin, whose Activate also makes this platform Unity's Social.Active, this
        /// stub only returns the shared instance.
        /// </summary>
        public static PlayGamesPlatform Activate() { return Instance; }

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        /// <summary>Achievement id → progress in percent (100 = unlocked).</summary>
        public readonly Dictionary<string, double> AchievementProgress = new Dictionary<string, double>();
        /// <summary>Achievement id → steps added by IncrementAchievement.</summary>
        public readonly Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();
        /// <summary>Leaderboard id → best score reported.</summary>
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        public ILocalUser localUser { get { return user; } }

        public QuestsClient Quests { get; } = new QuestsClient();

        public void Authenticate(Action<SignInStatus> callback)
        {
            user.authenticated = true;
            Debug.Log("[PlayGames] signed in as " + user.userName);
            if (callback != null) callback(SignInStatus.Success);
        }

        public bool IsAuthenticated() { return user.authenticated; }

        public void SignOut()
        {
            user.authenticated = false;
            Debug.Log("[PlayGames] signed out");
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = Answer("report achievement " + achievementID + " " + progress + "%");
            if (ok) {
                double old;
                AchievementProgress[achievementID] = AchievementProgress.TryGetValue(achievementID, out old) ? Math.Max(old, progress) : progress;
            }
            if (callback != null) callback(ok);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            bool ok = Answer("increment achievement " + achievementID + " by " + steps);
            if (ok) {
                int old;
                AchievementSteps[achievementID] = (AchievementSteps.TryGetValue(achievementID, out old) ? old : 0) + steps;
            }
            if (callback != null) callback(ok);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = Answer("score " + score + " on " + board);
            if (ok) {
                long old;
                // Keeps the higher score for every board, whereas a real Play Games leaderboard
                // may rank lower scores as better and keeps its best on the server.
                if (!Scores.TryGetValue(board, out old) || score > old) Scores[board] = score;
            }
            if (callback != null) callback(ok);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("[PlayGames] achievements screen: " + AchievementProgress.Count + " reported, " + AchievementSteps.Count + " incremented");
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("[PlayGames] leaderboard screen: " + Scores.Count + " boards");
        }

        bool Answer(string what)
        {
            Debug.Log("[PlayGames] " + what + (user.authenticated ? "" : " refused: not signed in"));
            return user.authenticated;
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        /// <summary>
        /// Fixed id and name in this stub; the real user's come from the signed-in Google account.
        /// </summary>
        public string id { get { return "local_player"; } }
        public string userName { get { return "Local Player"; } }
        public bool authenticated { get; internal set; }
    }
}
