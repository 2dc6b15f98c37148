// Stand-in for one leaderboard row of the Steam wrapper the game calls (CommunityExpressNS.LeaderboardEntry).
using System.Collections.Generic;

namespace CommunityExpressNS
{
    /// <summary>
    /// One user's score on a leaderboard, with its rank at the time it was read.
    /// </summary>
    public sealed class LeaderboardEntry
    {
        private readonly int _global_rank;
        private readonly SteamID _steam_id;
        private readonly string _persona_name;
        private readonly int _score;
        private readonly IList<int> _score_details;

        internal LeaderboardEntry(int globalRank, SteamID steamID, string personaName, int score,
            IList<int> scoreDetails)
        {
            _global_rank = globalRank;
            _steam_id = steamID;
            _persona_name = personaName;
            _score = score;
            _score_details = scoreDetails;
        }

        /// <summary>
        /// 1-based rank on the whole board.
        /// </summary>
        public int GlobalRank
        {
            get { return _global_rank; }
        }

        public SteamID SteamID
        {
            get { return _steam_id; }
        }

        public string PersonaName
        {
            get { return _persona_name; }
        }

        public int Score
        {
            get { return _score; }
        }

        /// <summary>
        /// The details uploaded with the score; null when none were.
        /// </summary>
        public IList<int> ScoreDetails
        {
            get { return _score_details; }
        }
    }
}
