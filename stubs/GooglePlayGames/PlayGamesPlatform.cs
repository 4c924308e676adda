// Stand-in for Google Play Games: in-memory sign-in and leaderboards, no network.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        readonly PlayGamesLocalUser user;
        readonly Dictionary<string, PlayGamesUserProfile> profiles = new Dictionary<string, PlayGamesUserProfile>();
        // Best (lowest, a race time) score of each user, per leaderboard id.
        readonly Dictionary<string, Dictionary<string, PlayGamesScore>> boards = new Dictionary<string, Dictionary<string, PlayGamesScore>>();

        PlayGamesPlatform()
        {
            user = new PlayGamesLocalUser(this);
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        // Signs in at once as the local profile.
        internal void Authenticate(Action<bool> callback)
        {
            string name = Environment.UserName;
            user.SignIn("local", string.IsNullOrEmpty(name) ? "Player" : name);
            profiles[user.id] = new PlayGamesUserProfile(user.userName, user.id, "");
            if (callback != null) callback(true);
        }

        public void SignOut()
        {
            user.SignOut();
        }

        public ILeaderboard CreateLeaderboard()
        {
            return new PlayGamesLeaderboard(this);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                Debug.Log("ReportScore can only be called after authentication.");
                if (callback != null) callback(false);
                return;
            }
            Dictionary<string, PlayGamesScore> scores;
            if (!boards.TryGetValue(board, out scores)) boards[board] = scores = new Dictionary<string, PlayGamesScore>();
            PlayGamesScore best;
            // Only a lower score replaces the stored one, whatever the board's order; on Play
            // Games the board's configured order decides which score is kept.
            if (!scores.TryGetValue(user.id, out best) || score < best.value)
                scores[user.id] = new PlayGamesScore(board, score, user.id, DateTime.Now, 0);
            if (callback != null) callback(true);
        }

        // Ranks the board's scores (lower first, earlier first on a tie) and gives the leaderboard those in its range.
        internal void LoadScores(PlayGamesLeaderboard board, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                Debug.Log("LoadScores can only be called after authentication.");
                if (callback != null) callback(false);
                return;
            }
            Dictionary<string, PlayGamesScore> stored;
            // userScope and timeScope are ignored, so every stored score is ranked; the callback
            // runs before LoadScores returns, where Play Games answers later from its servers.
            List<PlayGamesScore> all = boards.TryGetValue(board.id, out stored) ? new List<PlayGamesScore>(stored.Values) : new List<PlayGamesScore>();
            all.Sort((a, b) => a.value != b.value ? a.value.CompareTo(b.value) : a.date.CompareTo(b.date));
            int from = Math.Max(board.range.from, 1);
            int count = board.range.count > 0 ? board.range.count : all.Count;
            List<IScore> ranked = new List<IScore>();
            PlayGamesScore mine = null;
            for (int i = 0; i < all.Count; i++)
            {
                PlayGamesScore s = all[i];
                PlayGamesScore r = new PlayGamesScore(s.leaderboardID, s.value, s.userID, s.date, i + 1);
                if (r.userID == user.id) mine = r;
                if (r.rank >= from && r.rank < from + count) ranked.Add(r);
            }
            board.SetScores(ranked.ToArray(), mine);
            if (callback != null) callback(true);
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            List<IUserProfile> found = new List<IUserProfile>();
            if (user.authenticated)
            {
                // Only profiles signed in here are known, so other ids are left out; Play Games
                // looks ids up on its servers.
                foreach (string userID in userIDs)
                {
                    PlayGamesUserProfile p;
                    if (profiles.TryGetValue(userID, out p)) found.Add(p);
                }
            }
            else Debug.Log("LoadUsers can only be called after authentication.");
            if (callback != null) callback(found.ToArray());
        }

        // There is no leaderboard screen here.
        public void ShowLeaderboardUI()
        {
            Debug.Log(user.authenticated ? "PlayGamesPlatform: leaderboard UI requested (none here)."
                : "ShowLeaderboardUI can only be called after authentication.");
        }
    }
}
