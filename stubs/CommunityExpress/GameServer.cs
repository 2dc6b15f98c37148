// Stand-in for the game server service of the Steam wrapper the game calls (CommunityExpressNS.GameServer).
using System.Collections.Generic;

namespace CommunityExpressNS
{
    /// <summary>
    /// Keeps the accounts connected to the game; the local user joins when Steam is initialized.
    /// </summary>
    public sealed class GameServer
    {
        private readonly HashSet<SteamID> _connected_clients = new HashSet<SteamID>();

        internal GameServer()
        {
        }

        internal void ClientConnected(SteamID steamID)
        {
            _connected_clients.Add(steamID);
        }

        /// <summary>
        /// Tells the server that the account has left.
        /// </summary>
        public void ClientDisconnected(SteamID steamID)
        {
            _connected_clients.Remove(steamID);
        }
    }
}
