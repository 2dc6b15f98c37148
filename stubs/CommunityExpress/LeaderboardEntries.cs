// Stand-in for a read of leaderboard rows of the Steam wrapper the game calls (CommunityExpressNS.LeaderboardEntries).
using System.Collections;
using System.Collections.Generic;

namespace CommunityExpressNS
{
    /// <summary>
    /// The rows a leaderboard request answered, best rank first.
    /// </summary>
    public sealed class LeaderboardEntries : IEnumerable<LeaderboardEntry>
    {
        private readonly List<LeaderboardEntry> _entries;

        internal LeaderboardEntries(List<LeaderboardEntry> entries)
        {
            _entries = entries;
        }

        public int Count
        {
            get { return _entries.Count; }
        }

        public LeaderboardEntry this[int index]
        {
            get { return _entries[index]; }
        }

        public IEnumerator<LeaderboardEntry> GetEnumerator()
        {
            return _entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
