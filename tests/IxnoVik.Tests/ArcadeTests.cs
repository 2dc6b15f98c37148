using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class ArcadeTests
    {
        private readonly RunningGame _game;

        public ArcadeTests(RunningGame game)
        {
            _game = game;
        }

        /// <summary>
        /// Title ▸ Arcade ▸ room 1 (pointed at with the mouse, as the keyboard player does) ▸ build screen ▸ start.
        /// Room 1 opens once the stage 1 maze has been reached, which the game stores as a first score of 0.
        /// </summary>
        internal static void EnterArcadeRoom1(RunningGame game)
        {
            TitleMenu.Choose(game, SplashScreen.Mode.Arcade);
            TitleMenu.Wait(game, 0.3);
            // Room 1 is the top left one of the ring of rooms.
            TitleMenu.PointAt(game, 450f, 260f);
            game.Press(Keys.Enter);
            Assert.True(game.FramesUntil(() => ScreenManager.CurrentScreen is ItemChoiceScreen, 600));
            game.Frames(60);
            Assert.True(TitleMenu.IsShown("StartButton"));
            game.Press(Keys.Enter);
            Assert.True(game.FramesUntil(() => ScreenManager.CurrentScreen is ArcadeModeScreen, 600));
        }

        [Fact]
        public void ArcadeRoom1RunsAfterTheBuildScreen()
        {
            int[] room1 = GlobalDatas.Instance.ArcadeDatas.ArcadeScores[0].Score;
            int kept = room1[0];
            room1[0] = 0;
            try
            {
                long log = TitleMenu.LogMark();
                EnterArcadeRoom1(_game);
                _game.Frames(180);

                var room = Assert.IsType<ArcadeModeScreen>(ScreenManager.CurrentScreen);
                Assert.Equal("", TitleMenu.ErrorsSince(log));
                Assert.True(ItemChoiceScreen.ARCADE_MODE);
                Assert.Equal("Stage1Room", GlobalDatas.Instance.NextRoom);
                Assert.True(room.PlayerInstance.NbLifes > 0);
                Assert.True(TitleMenu.IsShown("Score"));
                Assert.True(TitleMenu.IsShown("Countdown"));
            }
            finally
            {
                room1[0] = kept;
            }
        }

        /// <summary>Title ▸ Boss rush (shown once the credits have been reached) ▸ build screen ▸ start: the first
        /// boss, stage 1's, runs with the boss rush's lives.</summary>
        [Fact]
        public void BossRushStartsWithTheFirstBoss()
        {
            bool kept = GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked;
            GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = true;
            try
            {
                long log = TitleMenu.LogMark();
                TitleMenu.Choose(_game, SplashScreen.Mode.BossRush);
                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is ItemChoiceScreen, 600));
                _game.Frames(60);
                _game.Press(Keys.Enter);
                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is FPPBossRoomScreen, 600));
                _game.Frames(180);

                var room = Assert.IsType<FPPBossRoomScreen>(ScreenManager.CurrentScreen);
                Assert.Equal("", TitleMenu.ErrorsSince(log));
                Assert.Equal(0, ItemChoiceScreen.BOSS_RUSH_LEVEL);
                Assert.Equal("Boss_Room", GlobalDatas.Instance.NextRoom);
                Assert.True(room.PlayerInstance.NbLifes > 0);
                Assert.True(TitleMenu.IsShown("Life7"));
                Assert.True(_game.FramesUntil(() => TitleMenu.IsShown("ProgressBar"), 600));
            }
            finally
            {
                GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = kept;
            }
        }
    }
}
