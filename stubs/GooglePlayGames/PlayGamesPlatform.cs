// Stand-in for the Google Play Games sign-in and leaderboard service, which is not rebuilt here:
// sign-in succeeds, and each report and screen it is asked for is printed.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;

        private bool _authenticated;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => _instance ?? (_instance = new PlayGamesPlatform());

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = _instance ?? new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void Authenticate(Action<bool> callback, bool silent)
        {
            _authenticated = true;
            Debug.Log("GOOGLE PLAY signed in" + (silent ? " silently" : string.Empty));
            callback(true);
        }

        public bool IsAuthenticated()
        {
            return _authenticated;
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("GOOGLE PLAY shows the leaderboards");
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("GOOGLE PLAY shows the achievements");
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            Debug.Log("GOOGLE PLAY achievement " + achievementId + " progress " + progress);
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("GOOGLE PLAY score " + score + " to " + board);
            callback(true);
        }

        /// <summary>
        /// A new launch of the app starts signed out.
        /// </summary>
        internal static void Reset()
        {
            _instance = null;
        }
    }
}
