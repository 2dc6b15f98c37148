/*
 * Connects the game to Steam through the CommunityExpress singleton, registers twenty achievement
 * names, and starts fetching leaderboards; ShutDown disconnects the user and stops the library.
 * The cloud, friends, groups and unlock helpers fetch the singleton again on each call and return
 * nothing, null or zero when it or the needed service is missing. Two static flags record whether
 * achievement stats and the latest leaderboard request have answered, and CheckCallbacks pumps
 * Steam callbacks only while one of them is pending or a global score is being submitted.
 * Leaderboards load as a chain: each retrieved board is stored on LeaderboardsScreen and triggers
 * the request for the next, from Arcade Room 1 to Boss Rush.
 */
using System;
using System.Linq;
using CommunityExpressNS;
using System.Net.NetworkInformation;
using IxnoVik.Screens;

namespace IxnoVik 
{
    public class SPG_SteamSupport
    {
        // True if stats have been received from steam
        private static bool _stats_received = false;

        // True if the leaderboard has been received from steam
        private static bool _leaderboard_retrieved = false;
 

        /// <summary>
        /// Holds no instance state; all flags are static, so every instance shares them and the
        /// Steam singleton.
        /// </summary>
        public SPG_SteamSupport() {}

        /// <summary>
        /// Connects to Steam and initializes each available community service.
        /// <para>Initializes achievements using a list of strings and requests 
        /// the user's current achievements from Steam</para>
        /// <para>Initializes leaderboards by retrieving Arcade Room 1 when
        /// the network is available</para>
        /// </summary>
        public void InitializeSteam()
        {
            CommunityExpress Steam = CommunityExpress.Instance;
            // Failure throws instead of returning, so a caller that does not catch it stops
            // startup here; nothing after this line runs without a working Steam connection.
            if ( !Steam.Initialize() )
            {
                WriteInLog("SteamAPI_Init() failed");
                throw new Exception("Steam must be running to play this game (" +
                                    "SteamAPI_Init() failed).");
            }

            WriteInLog("SteamAPI_Init() Successful");

            // Initialize all available CommunityExpress Services:
            Achievements Achievements = Steam.UserAchievements;
            // When the service is null no request is made, so _stats_received keeps its current
            // value and CheckCallbacks keeps pumping callbacks.
            if (Achievements != null) 
            {
                // Must stay in step with the list passed to RequestCurrentAchievements below,
                // which names the same twenty entries in the same order.
                Achievements.InitializeAchievementList(new string[] {
                    "ACH_DIMENSION_TRAVELLER",
                    "ACH_COLLECT_THEM_ALL",
                    "ACH_42",
                    "ACH_ANOTHER_WORLD",
                    "ACH_ARCADE_MASTER", 
                    "ACH_BARREL_BRINGER",
                    "ACH_BONUS_MASTER",
                    "ACH_BOSS_SLAYER",
                    "ACH_CRAZY_CHAIN",
                    "ACH_KNOW_MY_ENEMY",
                    "ACH_EXPLORER",
                    "ACH_GG",
                    "ACH_GOLD_FEVER",
                    "ACH_KILLING_SPREE",
                    "ACH_MULTI_BONUS", 
                    "ACH_PIMP_MY_BOB",
                    "ACH_QUANTIC",
                    "ACH_RANKED",
                    "ACH_STUFFED",
                    "ACH_THANKS_FOR_PLAYING",
                });

                _stats_received = false;

                // Calling the callback directly logs the achievements known locally and sets
                // _stats_received to true; the reset on the line after the log restores false so
                // callbacks keep being pumped until Steam actually replies.
                OnUserStatsReceivedCallbackAchievement(null, Achievements);

                WriteInLog("Achievement init Successful");

                WriteInLog("Requesting current achievements");
                _stats_received = false;
                // The reply arrives through the library's callback dispatch, which CheckCallbacks
                // drives with RunCallbacks, so it has to be called repeatedly for this callback to
                // fire.
                Achievements.RequestCurrentAchievements(
                        OnUserStatsReceivedCallbackAchievement, new string[] {
                    "ACH_DIMENSION_TRAVELLER",
                    "ACH_COLLECT_THEM_ALL",
                    "ACH_42",
                    "ACH_ANOTHER_WORLD",
                    "ACH_ARCADE_MASTER", 
                    "ACH_BARREL_BRINGER",
                    "ACH_BONUS_MASTER",
                    "ACH_BOSS_SLAYER",
                    "ACH_CRAZY_CHAIN",
                    "ACH_KNOW_MY_ENEMY",
                    "ACH_EXPLORER",
                    "ACH_GG",
                    "ACH_GOLD_FEVER",
                    "ACH_KILLING_SPREE",
                    "ACH_MULTI_BONUS", 
                    "ACH_PIMP_MY_BOB",
                    "ACH_QUANTIC",
                    "ACH_RANKED",
                    "ACH_STUFFED",
                    "ACH_THANKS_FOR_PLAYING",
                });
            }

            Leaderboards Leaderboards = Steam.Leaderboards;
            // Without network the chain is never started and _leaderboard_retrieved stays false,
            // so CheckCallbacks keeps running callbacks on every call.
            if (Leaderboards != null && 
                NetworkInterface.GetIsNetworkAvailable())
            {
                LeaderboardMode mode = LeaderboardMode.LB_ArcadeRoom1;
                // Only Room 1 is requested here; every later board is requested from
                // OnLeaderboardRetrievedCallback once the previous one arrives.
                RetrieveLeaderboard(mode);
            }
        }

        /// <summary>
        /// Writes in the console with WriteLine
        /// </summary>
        public void WriteInLog(string info)
        {
            Console.WriteLine(info);
        }

        /// <summary>
        /// Disconnects the user and shuts down the Steam API.
        /// </summary>
        public void ShutDown()
        {
            CommunityExpress Steam = CommunityExpress.Instance;
            if (Steam != null)
            {
                User User = Steam.User;
                if (User != null)
                {
                    // The game server and user are notified before Steam.Shutdown because both
                    // objects are obtained from the instance being shut down.
                    GameServer Server = Steam.GameServer;
                    if (Server != null)
                    {
                        Server.ClientDisconnected(User.SteamID);
                    }
                    User.OnDisconnect();
                }
                Steam.Shutdown();
            }
        }

        /// <summary>
        /// Gets the Friends object for the CommunityExpress instance.
        /// </summary>
        public Friends GetFriends()
        {
            CommunityExpress Steam = CommunityExpress.Instance;
            if (Steam != null)
            {
                return Steam.Friends;
            }
            return null;
        }

        /// <summary>
        /// Gets the Groups object for the CommunityExpress instance.
        /// </summary>
        public Groups GetGroups()
        {
            CommunityExpress Steam = CommunityExpress.Instance;
            if (Steam != null)
            {
                return Steam.Groups;
            }
            return null;
        }

        /// <summary>
        /// Unlocks the player achievement pointed by the id
        /// </summary>
        public void UnlockAchievement(int id)
        {
            CommunityExpress Steam = CommunityExpress.Instance;
            if (Steam != null)
            {
                Achievements ach = Steam.UserAchievements;
                // Indexes past the end are ignored silently; if Count is 20, id 19 unlocks the
                // last entry and id 20 does nothing.
                if (ach != null && id < ach.Count)
                {
                    ach.UnlockAchievement(ach.AchievementList[id], true);
                }

            }
        }

        /// <summary>
        /// Unlocks the player achievement with the achievement name
        /// </summary>
        public void UnlockAchievement(string ach_name)
        {
            CommunityExpress Steam = CommunityExpress.Instance;
            if (Steam != null)
            {
                Achievements ach = Steam.UserAchievements;
                if (ach != null)
                {
                    // The name is passed straight to the library with no check against the list
                    // registered in InitializeSteam.
                    ach.UnlockAchievement(ach_name, true);
                }
            }
        }

        /// <summary>
        /// Saves the file contents with a string in Steam Cloud storage
        /// </summary>
        public void SaveInCloud(string filename, string fileContents)
        {
            CommunityExpress Steam = CommunityExpress.Instance;
            if (Steam != null)
            {
                RemoteStorage Storage = Steam.RemoteStorage;
                if (Storage != null)
                {
                    Storage.WriteFile(filename, fileContents);
                    // Runs callbacks right after the write so pending Steam results are dispatched
                    // now instead of waiting for the next CheckCallbacks call.
                    Steam.RunCallbacks();
                }
            }
        }

        /// <summary>
        /// Saves the file contents with a byte array in Steam Cloud storage
        /// </summary>
        public void SaveInCloud(string filename, byte[] fileContents)
        {
            CommunityExpress Steam = CommunityExpress.Instance;
            if (Steam != null)
            {
                RemoteStorage Storage = Steam.RemoteStorage;
                if (Storage != null)
                {
                    // Same as the string overload: the write is followed at once by a callback
                    // run.
                    Storage.WriteFile(filename, fileContents);
                    Steam.RunCallbacks();
                }
            }
        }

        /// <summary>
        /// Deletes the file in Steam Cloud Storage
        /// </summary>
        public void DeleteInCloud(string filename)
        {
            CommunityExpress Steam = CommunityExpress.Instance;
            if (Steam != null)
            {
                RemoteStorage Storage = Steam.RemoteStorage;
                if (Storage != null)
                {
                    // Checking existence first makes deleting a missing file a no-op.
                    if (Storage.FileExists(filename))
                    {
                        Storage.DeleteFile(filename);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the file located in Steam Cloud Storage if it exists.
        /// </summary>
        /// <returns> 
        /// Null if the Cloud or the file doesn't exist
        /// </returns>
        public File GetFileInCloud(string filename)
        {
            CommunityExpress Steam = CommunityExpress.Instance;

            if (Steam != null)
            {
                RemoteStorage Storage = Steam.RemoteStorage;
                if (Storage != null)
                {
                    if (Storage.FileExists(filename))
                    {
                        // File here is the CommunityExpress type, not System.IO.File, since
                        // System.IO is not imported; callers get null both when storage is
                        // unavailable and when the file is absent.
                        return Storage.GetFile(filename);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the number of files in Steam Cloud Storage
        /// </summary>
        public int GetNbFileInCloud()
        {
            CommunityExpress Steam = CommunityExpress.Instance;
            if (Steam != null)
            {
                RemoteStorage Storage = Steam.RemoteStorage;
                if (Storage != null)
                {
                    return Storage.Count;
                }
            }
            // A missing Steam instance or storage service gives the same 0 as an empty cloud.
            return 0;
        }

        /// <summary>
        /// Called when achievements are received from Steam; 
        /// writes the achievement information in the Console
        /// </summary>
        public static void OnUserStatsReceivedCallbackAchievement(Stats stats, 
            Achievements achievements)
        {
            // The stats argument is never read; only the achievement list is logged.
            if (achievements != null)
            {
                foreach (Achievement achievement in achievements)
                {
                    Console.WriteLine(" " + achievement.AchievementName +
                                        "  " + achievement.DisplayName +
                                        "  " + achievement.DisplayDescription +
                                        "  " + achievement.IsAchieved);
                }
            }
            // Set even when achievements is null, so any call, including the direct one from
            // InitializeSteam, marks stats as received.
            _stats_received = true;
            Console.WriteLine("Current achievements received");
        }

        /// <summary>
        /// Runs the Steam callbacks while a global score is being submitted
        /// or achievements and leaderboards are still pending
        /// </summary>
        public static void CheckCallbacks()
        {
            // Example: once the stats reply and the Boss_Rush board have both arrived, both flags
            // are true and callbacks run only while SubmittingGlobalScore is true.
            if (LeaderboardsScreen.SubmittingGlobalScore || 
                (!_leaderboard_retrieved || !_stats_received))
            {
                CommunityExpress.Instance.RunCallbacks();
            }
        }

        /// <summary>
        /// Stores a retrieved leaderboard and requests the next one
        /// </summary>
        public static void OnLeaderboardRetrievedCallback(Leaderboard leaderboard)
        {
            // Set even when retrieval fails; since a failure requests no next board, the chain
            // ends and CheckCallbacks stops pumping for it.
            _leaderboard_retrieved = true;
            if (leaderboard != null)
            {
                Console.WriteLine("Leaderboard Retrieved: "
                    + leaderboard.LeaderboardName + "  "
                    + leaderboard.SortMethod + "  "
                    + leaderboard.DisplayType);

                // Names must match the tags built in RetrieveLeaderboard; a name not listed here
                // stores nothing and ends the chain.
                switch (leaderboard.LeaderboardName)
                {
                    case "Arcade_Room_1":
                        LeaderboardsScreen.Arcade_1_Leaderboard = 
                            leaderboard;

                        // Each case stores its board and then requests the next, which clears
                        // _leaderboard_retrieved again, so the flag stays false across the whole
                        // chain except between replies.
                        RetrieveLeaderboard(LeaderboardMode.LB_ArcadeRoom2);
                        break;
                    case "Arcade_Room_2":
                        LeaderboardsScreen.Arcade_2_Leaderboard = 
                            leaderboard;
                        
                        RetrieveLeaderboard(LeaderboardMode.LB_ArcadeRoom3);
                        break;
                    case "Arcade_Room_3":
                        LeaderboardsScreen.Arcade_3_Leaderboard =
                            leaderboard;

                        RetrieveLeaderboard(LeaderboardMode.LB_ArcadeRoom4);
                        break;
                    case "Arcade_Room_4":
                        LeaderboardsScreen.Arcade_4_Leaderboard = 
                            leaderboard;

                        RetrieveLeaderboard(LeaderboardMode.LB_ArcadeRoom5);
                        break;
                    case "Arcade_Room_5":
                        LeaderboardsScreen.Arcade_5_Leaderboard = 
                            leaderboard;

                        RetrieveLeaderboard(LeaderboardMode.LB_ArcadeRoom6);
                        break;
                    case "Arcade_Room_6":
                        LeaderboardsScreen.Arcade_6_Leaderboard = 
                            leaderboard;

                        // Retrieval order puts Global_Arcade after Room 6 and Boss_Rush last,
                        // regardless of the order of cases in RetrieveLeaderboard.
                        RetrieveLeaderboard(LeaderboardMode.LB_GlobalArcade);
                        break;
                    case "Global_Arcade":
                        LeaderboardsScreen.Global_Arcade_Leaderboard = 
                            leaderboard;

                        RetrieveLeaderboard(LeaderboardMode.LB_BossRush);
                        break;
                    case "Boss_Rush":
                        LeaderboardsScreen.Boss_Rush_Leaderboard = 
                            leaderboard;
                        // Boss_Rush is the end of the chain: no further request is made, so
                        // _leaderboard_retrieved stays true.
                        break;
                }
                   
            }
            else
            {
                Console.WriteLine("Failed to Retrieve Leaderboard");
            }
        }

        /// <summary>
        /// Retrieves a leaderboard from Steam using the current mode. If
        /// it doesn't exist, then it creates one.
        /// <para>Called by the Leaderboard screen.</para>
        /// </summary>
        /// <param name="mode"> The current mode </param>
        public static void RetrieveLeaderboard(LeaderboardMode mode)
        {
            // Cleared before the request so CheckCallbacks keeps running callbacks until this
            // board's reply arrives.
            _leaderboard_retrieved = false;

            // Any mode not matched in the switch below falls back to this tag and fetches Arcade
            // Room 1.
            string tag = "Arcade_Room_1";

            switch (mode)
            {
                case LeaderboardMode.LB_ArcadeRoom1:
                    tag = "Arcade_Room_1";
                    break;

                case LeaderboardMode.LB_ArcadeRoom2:
                    tag = "Arcade_Room_2";
                    break;

                case LeaderboardMode.LB_ArcadeRoom3:
                    tag = "Arcade_Room_3";
                    break;

                case LeaderboardMode.LB_ArcadeRoom4:
                    tag = "Arcade_Room_4";
                    break;

                case LeaderboardMode.LB_ArcadeRoom5:
                    tag = "Arcade_Room_5";
                    break;

                case LeaderboardMode.LB_ArcadeRoom6:
                    tag = "Arcade_Room_6";
                    break;

                case LeaderboardMode.LB_BossRush:
                    tag = "Boss_Rush";
                    break;

                case LeaderboardMode.LB_GlobalArcade:
                    tag = "Global_Arcade";
                    break;
            }


            // The result is delivered to OnLeaderboardRetrievedCallback, which continues the
            // chain; boards are requested sorted descending, so higher scores rank first, and
            // shown as plain numbers.
            CommunityExpress.Instance.Leaderboards.FindOrCreateLeaderboard(
                OnLeaderboardRetrievedCallback, tag, 
                ELeaderboardSortMethod.Descending, 
                ELeaderboardDisplayType.Numeric);         
        }

        /// <summary>
        /// Ignores both the submitted flag and the text; invoking it has no effect.
        /// </summary>
        public static void MyOnGamepadTextInputDismissed(bool submitted, 
            string text)
        { }
    }
}
