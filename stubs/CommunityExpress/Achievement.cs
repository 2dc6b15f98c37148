// Stand-in for one achievement of the Steam wrapper the game calls (CommunityExpressNS.Achievement).
namespace CommunityExpressNS
{
    /// <summary>
    /// One achievement of the game and whether the user has unlocked it.
    /// </summary>
    public sealed class Achievement
    {
        private readonly string _achievement_name;

        internal Achievement(string achievementName, bool isAchieved)
        {
            _achievement_name = achievementName;
            IsAchieved = isAchieved;
        }

        /// <summary>
        /// The id the game unlocks it by, such as "ACH_42".
        /// </summary>
        public string AchievementName
        {
            get { return _achievement_name; }
        }

        /// <summary>
        /// The shown title. The titles are set up on the Steam side and are not here, so the title
        /// is the id.
        /// </summary>
        public string DisplayName
        {
            get { return _achievement_name; }
        }

        /// <summary>
        /// The shown description. Set up on the Steam side and not here, so it is empty.
        /// </summary>
        public string DisplayDescription
        {
            get { return string.Empty; }
        }

        public bool IsAchieved { get; private set; }

        internal void Unlock()
        {
            IsAchieved = true;
        }
    }
}
