// Stand-in for the entry point of the Steam wrapper the game calls (CommunityExpressNS.CommunityExpress),
// written from the game's own calls. No Steam client runs here: Initialize answers false unless a
// test's own call has set IsClientRunning. Behind that check the services work in memory.
using System;
using System.Collections.Generic;

namespace CommunityExpressNS
{
    /// <summary>
    /// The single entry point to the Steam services. Requests made through the services answer
    /// through the callbacks they are given, and those callbacks run only when RunCallbacks is
    /// called, on the caller's thread. While Steam is not initialized every service is null.
    /// </summary>
    public sealed class CommunityExpress
    {
        private static readonly CommunityExpress _instance = new CommunityExpress();

        private readonly object _callbacks_lock = new object();
        private readonly List<Action> _pending_callbacks = new List<Action>();

        // The account and the services keep their data across Shutdown and a later Initialize, as
        // the data would stay on the Steam side.
        private readonly User _user;
        private readonly Achievements _achievements;
        private readonly Leaderboards _leaderboards;
        private readonly RemoteStorage _remote_storage;
        private readonly GameServer _game_server;
        private readonly Friends _friends;
        private readonly Groups _groups;

        private bool _initialized;

        private CommunityExpress()
        {
            // The one local account; its name is the name of the user running the process.
            _user = new User(new SteamID(1), Environment.UserName);
            _achievements = new Achievements(this);
            _leaderboards = new Leaderboards(this);
            _remote_storage = new RemoteStorage();
            _game_server = new GameServer();
            _friends = new Friends();
            _groups = new Groups();
        }

        public static CommunityExpress Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Whether a Steam client runs on this machine. None does, so it stays false and Initialize
        /// fails. Only a test's own call sets it; nothing in the program may.
        /// </summary>
        public static bool IsClientRunning { get; set; }

        /// <summary>
        /// Connects to the running Steam client. Answers false when no client runs.
        /// </summary>
        public bool Initialize()
        {
            if (!IsClientRunning)
                return false;

            _initialized = true;
            _user.Connect();
            _game_server.ClientConnected(_user.SteamID);
            return true;
        }

        /// <summary>
        /// Runs the callbacks of the requests answered so far. Callbacks queued while these run
        /// wait for the next call.
        /// </summary>
        public void RunCallbacks()
        {
            if (!_initialized)
                return;

            List<Action> ready;
            lock (_callbacks_lock)
            {
                ready = new List<Action>(_pending_callbacks);
                _pending_callbacks.Clear();
            }

            foreach (Action callback in ready)
                callback();
        }

        /// <summary>
        /// Disconnects from Steam. Unanswered requests are dropped.
        /// </summary>
        public void Shutdown()
        {
            _initialized = false;
            lock (_callbacks_lock)
            {
                _pending_callbacks.Clear();
            }
        }

        public Achievements UserAchievements
        {
            get { return _initialized ? _achievements : null; }
        }

        public Leaderboards Leaderboards
        {
            get { return _initialized ? _leaderboards : null; }
        }

        public RemoteStorage RemoteStorage
        {
            get { return _initialized ? _remote_storage : null; }
        }

        /// <summary>
        /// The logged-on user; null when Steam is not initialized or the user has disconnected.
        /// </summary>
        public User User
        {
            get { return (_initialized && _user.IsConnected) ? _user : null; }
        }

        public GameServer GameServer
        {
            get { return _initialized ? _game_server : null; }
        }

        public Friends Friends
        {
            get { return _initialized ? _friends : null; }
        }

        public Groups Groups
        {
            get { return _initialized ? _groups : null; }
        }

        /// <summary>
        /// Queues the answer to a request; it runs on the next RunCallbacks.
        /// </summary>
        internal void QueueCallback(Action callback)
        {
            lock (_callbacks_lock)
            {
                _pending_callbacks.Add(callback);
            }
        }
    }
}
