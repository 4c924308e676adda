// Stand-in for the Unity engine: Social (forwards to Social.Active, which a platform such as PlayGamesPlatform sets) and the SocialPlatforms interfaces.
using System;

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// Null until a platform sets it, so each member below throws NullReferenceException before
        /// that; Unity supplies a default platform instead.
        /// </summary>
        public static SocialPlatforms.ISocialPlatform Active { get; set; }

        public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void LoadUsers(string[] userIDs, Action<SocialPlatforms.IUserProfile[]> callback)
        {
            Active.LoadUsers(userIDs, callback);
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ShowLeaderboardUI();
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IScore
    {
        string leaderboardID { get; }
        long value { get; }
        DateTime date { get; }
        string formattedValue { get; }
        string userID { get; }
        int rank { get; }
    }

    public interface ILeaderboard
    {
        void LoadScores(Action<bool> callback);
        string id { get; set; }
        UserScope userScope { get; set; }
        Range range { get; set; }
        TimeScope timeScope { get; set; }
        IScore localUserScore { get; }
        IScore[] scores { get; }
    }

    public enum UserScope { Global, FriendsOnly }

    public enum TimeScope { Today, Week, AllTime }

    // Ranks from `from` (1 = best), `count` of them.
    public struct Range
    {
        public int from;
        public int count;

        public Range(int fromValue, int valueCount)
        {
            from = fromValue;
            count = valueCount;
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // Nothing here is called; the type lets `using UnityEngine.SocialPlatforms.GameCenter;` compile.
    public static class GameCenterPlatform { }
}
