// Stand-in for one leaderboard of the Steam wrapper the game calls (CommunityExpressNS.Leaderboard).
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommunityExpressNS
{
    /// <summary>
    /// One leaderboard: a score per user, ranked by the board's sort method. Equal scores rank in
    /// the order they were uploaded. Reads answer through the callback on a later RunCallbacks,
    /// with the board as it stood when the read was asked for.
    /// </summary>
    public sealed class Leaderboard
    {
        private readonly CommunityExpress _steam;
        private readonly string _leaderboard_name;
        private readonly ELeaderboardSortMethod _sort_method;
        private readonly ELeaderboardDisplayType _display_type;

        // One entry per user, oldest upload first. Ranks are given when the board is read.
        private readonly List<LeaderboardEntry> _uploaded_scores = new List<LeaderboardEntry>();

        internal Leaderboard(CommunityExpress steam, string leaderboardName,
            ELeaderboardSortMethod sortMethod, ELeaderboardDisplayType displayType)
        {
            _steam = steam;
            _leaderboard_name = leaderboardName;
            _sort_method = sortMethod;
            _display_type = displayType;
        }

        public string LeaderboardName
        {
            get { return _leaderboard_name; }
        }

        public ELeaderboardSortMethod SortMethod
        {
            get { return _sort_method; }
        }

        public ELeaderboardDisplayType DisplayType
        {
            get { return _display_type; }
        }

        /// <summary>
        /// Uploads the logged-on user's score with its details. With KeepBest a score that does
        /// not beat the user's current one is dropped. Nothing is uploaded without a logged-on
        /// user.
        /// </summary>
        public void UploadLeaderboardScore(ELeaderboardUploadScoreMethod uploadScoreMethod, int score,
            List<int> scoreDetails)
        {
            User user = _steam.User;
            if (user == null)
                return;

            lock (_uploaded_scores)
            {
                LeaderboardEntry current = _uploaded_scores.Find(e => e.SteamID == user.SteamID);
                if (current != null)
                {
                    if (uploadScoreMethod == ELeaderboardUploadScoreMethod.KeepBest && !IsBetter(score, current.Score))
                        return;
                    _uploaded_scores.Remove(current);
                }

                IList<int> details = (scoreDetails != null) ? new List<int>(scoreDetails).AsReadOnly() : null;
                _uploaded_scores.Add(new LeaderboardEntry(0, user.SteamID, user.PersonaName, score, details));
            }
        }

        /// <summary>
        /// Reads the rows from rank rangeStart to rank rangeEnd (1-based, both included), at most
        /// maxEntries of them.
        /// </summary>
        public void RequestLeaderboardEntries(int rangeStart, int rangeEnd, int maxEntries,
            Action<LeaderboardEntries> onLeaderboardEntriesRetrieved)
        {
            List<LeaderboardEntry> ranked = RankedEntries();
            List<LeaderboardEntry> answer = new List<LeaderboardEntry>();

            for (int rank = Math.Max(1, rangeStart); rank <= rangeEnd && rank <= ranked.Count && answer.Count < maxEntries; rank++)
                answer.Add(ranked[rank - 1]);

            Answer(onLeaderboardEntriesRetrieved, answer);
        }

        /// <summary>
        /// Reads the logged-on user's row with entriesBefore rows above it and entriesAfter rows
        /// below it, at most maxEntries rows. Near the top or the bottom of the board the window
        /// slides so that it stays as full as the board allows. A user without a score gets no
        /// rows.
        /// </summary>
        public void RequestLeaderboardEntriesAroundCurrentUser(int entriesBefore, int entriesAfter, int maxEntries,
            Action<LeaderboardEntries> onLeaderboardEntriesRetrieved)
        {
            List<LeaderboardEntry> ranked = RankedEntries();
            List<LeaderboardEntry> answer = new List<LeaderboardEntry>();

            User user = _steam.User;
            int user_index = (user != null) ? ranked.FindIndex(e => e.SteamID == user.SteamID) : -1;
            if (user_index >= 0)
            {
                int first = user_index - entriesBefore;
                int last = user_index + entriesAfter;
                if (first < 0)
                {
                    last -= first;
                    first = 0;
                }
                if (last > ranked.Count - 1)
                {
                    first -= last - (ranked.Count - 1);
                    last = ranked.Count - 1;
                }
                first = Math.Max(0, first);

                for (int i = first; i <= last && answer.Count < maxEntries; i++)
                    answer.Add(ranked[i]);
            }

            Answer(onLeaderboardEntriesRetrieved, answer);
        }

        /// <summary>
        /// Reads the rows of the user and the user's friends, best first, at most maxEntries of
        /// them, each with its rank on the whole board.
        /// </summary>
        public void RequestFriendLeaderboardEntries(int maxEntries,
            Action<LeaderboardEntries> onLeaderboardEntriesRetrieved)
        {
            List<LeaderboardEntry> answer = new List<LeaderboardEntry>();

            User user = _steam.User;
            if (user != null)
            {
                // The local account has no friends (see Friends), so only its own row qualifies.
                foreach (LeaderboardEntry entry in RankedEntries())
                {
                    if (answer.Count < maxEntries && entry.SteamID == user.SteamID)
                        answer.Add(entry);
                }
            }

            Answer(onLeaderboardEntriesRetrieved, answer);
        }

        private bool IsBetter(int score, int than)
        {
            return (_sort_method == ELeaderboardSortMethod.Descending) ? score > than : score < than;
        }

        /// <summary>
        /// The board in rank order, each row carrying its 1-based rank.
        /// </summary>
        private List<LeaderboardEntry> RankedEntries()
        {
            List<LeaderboardEntry> ordered;
            lock (_uploaded_scores)
            {
                // OrderBy is stable, so equal scores keep their upload order.
                ordered = (_sort_method == ELeaderboardSortMethod.Descending)
                    ? _uploaded_scores.OrderByDescending(e => e.Score).ToList()
                    : _uploaded_scores.OrderBy(e => e.Score).ToList();
            }

            List<LeaderboardEntry> ranked = new List<LeaderboardEntry>(ordered.Count);
            for (int i = 0; i < ordered.Count; i++)
            {
                LeaderboardEntry e = ordered[i];
                ranked.Add(new LeaderboardEntry(i + 1, e.SteamID, e.PersonaName, e.Score, e.ScoreDetails));
            }
            return ranked;
        }

        private void Answer(Action<LeaderboardEntries> onLeaderboardEntriesRetrieved, List<LeaderboardEntry> entries)
        {
            LeaderboardEntries answer = new LeaderboardEntries(entries);
            _steam.QueueCallback(() => onLeaderboardEntriesRetrieved(answer));
        }
    }
}
