// Stand-in for the score upload rule of the Steam wrapper the game calls (CommunityExpressNS.ELeaderboardUploadScoreMethod).
namespace CommunityExpressNS
{
    /// <summary>
    /// What an upload does when the user already has a score on the board.
    /// </summary>
    public enum ELeaderboardUploadScoreMethod
    {
        /// <summary>The better of the two scores stays, by the board's sort method.</summary>
        KeepBest
    }
}
