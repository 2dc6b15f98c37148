// Stand-in for the leaderboard sort order of the Steam wrapper the game calls (CommunityExpressNS.ELeaderboardSortMethod).
namespace CommunityExpressNS
{
    /// <summary>
    /// Which scores rank first on a leaderboard.
    /// </summary>
    public enum ELeaderboardSortMethod
    {
        /// <summary>Lowest score first.</summary>
        Ascending,
        /// <summary>Highest score first.</summary>
        Descending
    }
}
