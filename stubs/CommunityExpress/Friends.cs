// Stand-in for the friends service of the Steam wrapper the game calls (CommunityExpressNS.Friends).
namespace CommunityExpressNS
{
    /// <summary>
    /// The user's friends. The game only hands the object around; the local account has no
    /// friends here, so friends leaderboards hold the user's own entry only.
    /// </summary>
    public sealed class Friends
    {
        internal Friends()
        {
        }
    }
}
