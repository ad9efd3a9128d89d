// Stand-in for the Google Play Games sign-in service: Activate makes it Social.Active; its local
// user's Authenticate signs in; reports and screens print what was asked and call back true.
using System;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : SocialPlatform
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; private set; }

        private class PlayGamesUser : LocalUser
        {
            /// <summary>
            /// Authentication here signs in at once, with no account screen, and always reports
            /// true.
            /// </summary>
            public override void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Engine.Print("play games: signed in");
                callback(true);
            }
        }

        private PlayGamesPlatform() { localUser = new PlayGamesUser(); }

        /// <summary>
        /// The configuration is ignored in this stub.
        /// </summary>
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { Instance = new PlayGamesPlatform(); }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void SetDefaultLeaderboardForUI(string leaderboardId) { Engine.Print("play games: default leaderboard " + leaderboardId); }

        public void SignOut()
        {
            localUser.authenticated = false;
            Engine.Print("play games: signed out");
        }

        /// <summary>
        /// ReportProgress and ReportScore always call back true here, without contacting the
        /// service.
        /// </summary>
        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            Engine.Print("play games: achievement " + achievementId + " at " + progress + "%");
            callback(true);
        }

        public void ReportScore(long score, string leaderboardId, Action<bool> callback)
        {
            Engine.Print("play games: score " + score + " to " + leaderboardId);
            callback(true);
        }

        public void ShowAchievementsUI() { Engine.Print("play games: achievements screen"); }
        public void ShowLeaderboardUI() { Engine.Print("play games: leaderboards screen"); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}
