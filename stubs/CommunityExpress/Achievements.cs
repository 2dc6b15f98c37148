// Stand-in for the achievements service of the Steam wrapper the game calls (CommunityExpressNS.Achievements).
using System;
using System.Collections;
using System.Collections.Generic;

namespace CommunityExpressNS
{
    /// <summary>
    /// The user's achievements. The list holds the achievements the game named last; the unlocked
    /// state is kept per achievement id for the account, so it survives a new list.
    /// </summary>
    public sealed class Achievements : IEnumerable<Achievement>
    {
        private readonly CommunityExpress _steam;
        private readonly Stats _stats = new Stats();
        private readonly HashSet<string> _unlocked_names = new HashSet<string>();
        private readonly List<Achievement> _achievement_list = new List<Achievement>();

        internal Achievements(CommunityExpress steam)
        {
            _steam = steam;
        }

        public int Count
        {
            get { return _achievement_list.Count; }
        }

        public IList<Achievement> AchievementList
        {
            get { return _achievement_list.AsReadOnly(); }
        }

        /// <summary>
        /// Sets up the list with the given ids, in that order, each with the account's state.
        /// </summary>
        public void InitializeAchievementList(string[] achievementNames)
        {
            _achievement_list.Clear();
            foreach (string name in achievementNames)
                _achievement_list.Add(new Achievement(name, _unlocked_names.Contains(name)));
        }

        /// <summary>
        /// Reads the account's state of the given achievements into the list. The answer comes
        /// through the callback on a later RunCallbacks.
        /// </summary>
        public void RequestCurrentAchievements(Action<Stats, Achievements> onUserStatsReceived,
            string[] achievementNames)
        {
            InitializeAchievementList(achievementNames);
            _steam.QueueCallback(() => onUserStatsReceived(_stats, this));
        }

        /// <summary>
        /// Unlocks the achievement for the account. In memory every unlock is stored at once, so
        /// storeStats changes nothing.
        /// </summary>
        public void UnlockAchievement(Achievement achievement, bool storeStats)
        {
            _unlocked_names.Add(achievement.AchievementName);
            achievement.Unlock();
        }

        /// <summary>
        /// Unlocks the listed achievement with that id. An id not in the list unlocks nothing.
        /// </summary>
        public void UnlockAchievement(string achievementName, bool storeStats)
        {
            Achievement achievement = _achievement_list.Find(a => a.AchievementName == achievementName);
            if (achievement != null)
                UnlockAchievement(achievement, storeStats);
        }

        public IEnumerator<Achievement> GetEnumerator()
        {
            return _achievement_list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
