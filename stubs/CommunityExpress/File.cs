// Stand-in for a cloud file of the Steam wrapper the game calls (CommunityExpressNS.File).
namespace CommunityExpressNS
{
    /// <summary>
    /// A file read from the Steam cloud; the game only passes it on.
    /// </summary>
    public sealed class File
    {
        internal File()
        {
        }
    }
}
