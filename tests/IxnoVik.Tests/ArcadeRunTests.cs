using System.Globalization;
using IxnoVik.Entities;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Locales;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    /// <summary>An arcade run and a boss rush played on past their first screen.</summary>
    [Collection("Game")]
    public class ArcadeRunTests
    {
        private readonly RunningGame _game;

        public ArcadeRunTests(RunningGame game)
        {
            _game = game;
        }

        /// <summary>Arcade room 1 runs until its countdown, brought to zero here, ends the run: the score and rank
        /// show, the score heads the room's local table, and Leaderboards shows it first on the room's Steam board.</summary>
        [Fact]
        public void ArcadeRunEndsWhenTheCountdownRunsOut()
        {
            ArcadeScore[] tables = GlobalDatas.Instance.ArcadeDatas.ArcadeScores;
            ArcadeScore kept = tables[0];
            ArcadeScore room1 = new ArcadeScore();
            room1.Rank = (char[])kept.Rank.Clone();
            room1.Score = (int[])kept.Score.Clone();
            room1.Name = (string[])kept.Name.Clone();
            room1.Build = (byte[][])kept.Build.Clone();
            room1.Score[0] = System.Math.Max(room1.Score[0], 0);
            tables[0] = room1;
            try
            {
                long log = Play.LogMark();
                ArcadeTests.EnterArcadeRoom1(_game);
                Assert.True(Play.ReadDialog(_game, 600));
                var room = (ArcadeModeScreen)ScreenManager.CurrentScreen;
                Assert.True(_game.FramesUntil(() => room.Countdown < 179f, 600));

                // Points as kills bring them, past the room's best.
                int best = room1.Score[0];
                room.ScoreManager.AddScore(best + 5000, ScoreManager.ScoreType.Enemies);
                room.Countdown = 0f;
                Assert.True(_game.FramesUntil(() => Play.IsShown("LeaderboardsOption"), 1200));

                int score = room.ScoreManager.CurrentScore;
                Assert.True(score > best);
                Assert.True(Play.IsShown("Rank"));
                Assert.Equal(score, room1.Score[0]);
                Assert.Equal(best, room1.Score[1]);

                _game.Press(Keys.Down);
                _game.Press(Keys.Enter);
                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is LeaderboardsScreen, 600));
                Assert.Equal(Strings.Leaderboards_Room + "1", TitleMenu.Window("Mode").Text.ToString());
                string shown = score.ToString("N0", CultureInfo.InvariantCulture);
                Assert.True(_game.FramesUntil(() => TitleMenu.Window("Score0").Text.ToString() == shown, 120));
                Assert.Equal("", Play.ErrorsSince(log));
            }
            finally
            {
                Play.Leave(_game);
                tables[0] = kept;
                GlobalDatas.Instance.InitiateSave();
            }
        }

        /// <summary>Once the first boss is down (its room's exit ends in GameOver, called here), the boss rush goes on
        /// to the second boss, stage 2's, with the lives left and the first boss's time kept for the score screen.</summary>
        [Fact]
        public void BossRushGoesFromTheFirstBossToTheNext()
        {
            bool unlocked = GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked;
            int lives = GlobalDatas.Instance.CurrentDatas.BR_NbLives;
            GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = true;
            try
            {
                long log = Play.LogMark();
                ArcadeTests.EnterBossRush(_game);
                var first = (GameplayScreen)ScreenManager.CurrentScreen;
                Assert.True(_game.FramesUntil(() => GlobalDatas.Instance.BossRushTimer > 1f, 1200));

                // One hit taken on the way.
                first.PlayerInstance.GotHit();
                int left = first.PlayerInstance.NbLifes;
                Assert.Equal(GlobalDatas.Instance.CurrentDatas.BR_MaxLives - 1, left);
                float time = GlobalDatas.Instance.BossRushTimer;
                first.GameOver();

                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is JungleBossScreen, 1200));
                var next = (GameplayScreen)ScreenManager.CurrentScreen;
                Assert.Equal(1, ItemChoiceScreen.BOSS_RUSH_LEVEL);
                Assert.Equal("Jungle_Boss", GlobalDatas.Instance.NextRoom);
                Assert.Equal(time, BossRushScoreScreen.Boss1Time);
                _game.Frames(120);
                Assert.Equal(left, next.PlayerInstance.NbLifes);
                Assert.Equal("", Play.ErrorsSince(log));
            }
            finally
            {
                Play.Leave(_game);
                BossRushScoreScreen.Boss1Time = 0f;
                GlobalDatas.Instance.CurrentDatas.BR_NbLives = lives;
                GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = unlocked;
            }
        }
    }
}
