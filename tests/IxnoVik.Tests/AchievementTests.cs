using System.Linq;
using CommunityExpressNS;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class AchievementTests
    {
        private readonly RunningGame _game;

        public AchievementTests(RunningGame game)
        {
            _game = game;
            _game.BackToTitle();
        }

        /// <summary>Reaching the boss-rush score screen (as the last boss's win does) unlocks ACH_BOSS_SLAYER on Steam,
        /// and Back returns to the title.</summary>
        [Fact]
        public void BossRushScoreScreenUnlocksBossSlayer()
        {
            Achievement boss_slayer = CommunityExpress.Instance.UserAchievements.Single(a => a.AchievementName == "ACH_BOSS_SLAYER");

            // The move GameplayScreen.GoToNextBoss makes after the sixth boss.
            ScreenManager.CurrentScreen.MoveToScreen(typeof(LoadingScreen).FullName);
            LoadingScreen.ScreenToLoad = "IxnoVik.Screens.BossRushScoreScreen";
            Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is BossRushScoreScreen, 600));

            Assert.True(boss_slayer.IsAchieved);

            Assert.True(_game.FramesUntil(() => TitleMenu.Shown("B"), 3000));
            _game.Press(Keys.Escape);
            Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is SplashScreen, 600));
        }
    }
}
