// Stand-in for Google Play Games: user profiles, the signed-in local user, scores and leaderboards of the in-memory service.
using System;
using UnityEngine.SocialPlatforms;
using Range = UnityEngine.SocialPlatforms.Range;

namespace GooglePlayGames
{
    public class PlayGamesUserProfile : IUserProfile
    {
        protected string mDisplayName;
        protected string mPlayerId;
        protected string mAvatarUrl;

        protected internal PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
        {
            mDisplayName = displayName;
            mPlayerId = playerId;
            mAvatarUrl = avatarUrl;
        }

        public string userName { get { return mDisplayName; } }
        public string id { get { return mPlayerId; } }
    }

    public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
    {
        readonly PlayGamesPlatform platform;

        /// <summary>
        /// Starts signed out with an empty id and name; the platform's Authenticate fills them with
        /// no server, so each sign-in gets the id "local", where Play Games gets the player's id
        /// from its servers.
        /// </summary>
        internal PlayGamesLocalUser(PlayGamesPlatform platform) : base("", "", "")
        {
            this.platform = platform;
        }

        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            platform.Authenticate(callback);
        }

        internal void SignIn(string playerId, string displayName)
        {
            mPlayerId = playerId;
            mDisplayName = displayName;
            authenticated = true;
        }

        internal void SignOut()
        {
            mPlayerId = "";
            mDisplayName = "";
            authenticated = false;
        }
    }

    public class PlayGamesScore : IScore
    {
        internal PlayGamesScore(string leaderboardID, long value, string userID, DateTime date, int rank)
        {
            this.leaderboardID = leaderboardID;
            this.value = value;
            this.userID = userID;
            this.date = date;
            this.rank = rank;
        }

        public string leaderboardID { get; private set; }
        public long value { get; private set; }
        public string userID { get; private set; }
        public DateTime date { get; private set; }
        public int rank { get; private set; }
        public string formattedValue { get { return value.ToString(); } }
    }

    public class PlayGamesLeaderboard : ILeaderboard
    {
        readonly PlayGamesPlatform platform;

        internal PlayGamesLeaderboard(PlayGamesPlatform platform)
        {
            this.platform = platform;
            scores = new IScore[0];
        }

        public string id { get; set; }
        public UserScope userScope { get; set; }
        public TimeScope timeScope { get; set; }
        public Range range { get; set; }
        public IScore[] scores { get; private set; }
        public IScore localUserScore { get; private set; }

        public void LoadScores(Action<bool> callback)
        {
            platform.LoadScores(this, callback);
        }

        internal void SetScores(IScore[] ranked, IScore mine)
        {
            scores = ranked;
            localUserScore = mine;
        }
    }
}
