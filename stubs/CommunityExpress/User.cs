// Stand-in for the logged-on user of the Steam wrapper the game calls (CommunityExpressNS.User).
namespace CommunityExpressNS
{
    /// <summary>
    /// The account logged on to Steam on this machine.
    /// </summary>
    public sealed class User
    {
        private readonly SteamID _steam_id;
        private readonly string _persona_name;

        internal User(SteamID steamID, string personaName)
        {
            _steam_id = steamID;
            _persona_name = personaName;
        }

        public SteamID SteamID
        {
            get { return _steam_id; }
        }

        /// <summary>
        /// The name the user shows to others; leaderboard entries carry it.
        /// </summary>
        public string PersonaName
        {
            get { return _persona_name; }
        }

        internal bool IsConnected { get; private set; }

        internal void Connect()
        {
            IsConnected = true;
        }

        /// <summary>
        /// Ends the user's session; CommunityExpress.User answers null until Steam is initialized
        /// again.
        /// </summary>
        public void OnDisconnect()
        {
            IsConnected = false;
        }
    }
}
