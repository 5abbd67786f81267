// Stand-in for Google Play Games (a sign-in service): the API client signs in a local player,
// and the leaderboards and achievements print what they are given.
using System;
using Android.Content;

namespace Android.Gms.Common.Apis
{
    /// <summary>
    /// The client that the Play Games calls go through.
    /// </summary>
    public class GoogleApiClient
    {
        private bool m_IsConnected;

        public bool IsConnected
        {
            get { return m_IsConnected; }
        }

        public void Connect()
        {
            m_IsConnected = true;
            Console.WriteLine("Play Games: signed in as the local player");
        }

        /// <summary>
        /// Builds a client for a context.
        /// </summary>
        public class Builder
        {
            public Builder(Context i_Context)
            {
            }

            public Builder AddApi(object i_Api)
            {
                return this;
            }

            public GoogleApiClient Build()
            {
                return new GoogleApiClient();
            }
        }
    }
}

namespace Android.Gms.Games
{
    using Android.Gms.Common.Apis;

    /// <summary>
    /// The entry point of the Play Games API.
    /// </summary>
    public static class GamesClass
    {
        public static readonly object API = new object();
        public static readonly Leaderboards Leaderboards = new Leaderboards();
        public static readonly Achievements Achievements = new Achievements();
    }

    /// <summary>
    /// The game's leaderboards.
    /// </summary>
    public class Leaderboards
    {
        public void SubmitScore(GoogleApiClient i_Client, string i_LeaderboardId, long i_Score)
        {
            Console.WriteLine("Play Games: submit score {0} to {1}", i_Score, i_LeaderboardId);
        }

        public Intent GetLeaderboardIntent(GoogleApiClient i_Client, string i_LeaderboardId)
        {
            return new Intent("leaderboard " + i_LeaderboardId);
        }
    }

    /// <summary>
    /// The game's achievements.
    /// </summary>
    public class Achievements
    {
        public void Unlock(GoogleApiClient i_Client, string i_AchievementId)
        {
            Console.WriteLine("Play Games: unlock {0}", i_AchievementId);
        }

        public Intent GetAchievementsIntent(GoogleApiClient i_Client)
        {
            return new Intent("achievements");
        }
    }
}
