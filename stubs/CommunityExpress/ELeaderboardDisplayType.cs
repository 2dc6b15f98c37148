// Stand-in for the leaderboard score display of the Steam wrapper the game calls (CommunityExpressNS.ELeaderboardDisplayType).
namespace CommunityExpressNS
{
    /// <summary>
    /// How a leaderboard's scores are shown.
    /// </summary>
    public enum ELeaderboardDisplayType
    {
        /// <summary>As plain numbers.</summary>
        Numeric
    }
}
