// Stand-in for the leaderboards service of the Steam wrapper the game calls (CommunityExpressNS.Leaderboards).
using System;
using System.Collections.Generic;

namespace CommunityExpressNS
{
    /// <summary>
    /// The game's leaderboards, by name.
    /// </summary>
    public sealed class Leaderboards
    {
        private readonly CommunityExpress _steam;
        private readonly Dictionary<string, Leaderboard> _leaderboards = new Dictionary<string, Leaderboard>();

        internal Leaderboards(CommunityExpress steam)
        {
            _steam = steam;
        }

        /// <summary>
        /// Finds the leaderboard with that name, or creates it with the given sort and display
        /// when there is none. The board comes through the callback on a later RunCallbacks.
        /// </summary>
        public void FindOrCreateLeaderboard(Action<Leaderboard> onLeaderboardRetrieved, string leaderboardName,
            ELeaderboardSortMethod sortMethod, ELeaderboardDisplayType displayType)
        {
            Leaderboard leaderboard;
            lock (_leaderboards)
            {
                if (!_leaderboards.TryGetValue(leaderboardName, out leaderboard))
                {
                    leaderboard = new Leaderboard(_steam, leaderboardName, sortMethod, displayType);
                    _leaderboards.Add(leaderboardName, leaderboard);
                }
            }

            _steam.QueueCallback(() => onLeaderboardRetrieved(leaderboard));
        }
    }
}
