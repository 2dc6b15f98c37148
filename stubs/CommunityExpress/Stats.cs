// Stand-in for the user stats of the Steam wrapper the game calls (CommunityExpressNS.Stats).
namespace CommunityExpressNS
{
    /// <summary>
    /// The user's stats, passed with the achievements when they are received. The game reads none;
    /// the unlocked state lives in Achievements.
    /// </summary>
    public sealed class Stats
    {
        internal Stats()
        {
        }
    }
}
