// Stand-in for the groups service of the Steam wrapper the game calls (CommunityExpressNS.Groups).
namespace CommunityExpressNS
{
    /// <summary>
    /// The user's Steam groups. The game only hands the object around.
    /// </summary>
    public sealed class Groups
    {
        internal Groups()
        {
        }
    }
}
