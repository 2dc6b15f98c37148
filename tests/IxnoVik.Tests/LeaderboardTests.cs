/*
 * Tests the leaderboards screen opened from the title. The first test records a new best arcade
 * score for room 6 and expects it at rank 1 in the online, friends and local tables. The second
 * pages through the boards with Right and Left and checks which boards appear, depending on
 * whether boss rush is unlocked and which table is shown. Both tests start on the title, through
 * the constructor's BackToTitle, and end by pressing Escape back to the SplashScreen. X switches
 * the table, and AssertFirstRow waits for the top row to show the score.
 */
using System;
using CommunityExpressNS;
using IxnoVik.Entities.ItemManagement;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Locales;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class LeaderboardTests
    {
        private readonly RunningGame _game;

        public LeaderboardTests(RunningGame game)
        {
            _game = game;
            _game.BackToTitle();
        }

        /// <summary>An arcade score finished through GlobalDatas.FinishArcade (room 6) is uploaded to Steam and kept locally:
        /// title ▸ Leaderboards shows it first in the online, friends and local tables of room 6, and Back returns to the title.</summary>
        [Fact]
        public void FinishedArcadeScoreShowsInTheOnlineFriendsAndLocalTables()
        {
            // The same value indexes room 6's local scores and counts the Right presses that lead
            // from the first board to room 6's board.
            const int room6 = (int)LeaderboardMode.LB_ArcadeRoom6;
            // The new score beats the best one kept for the room: a best of 5,000 gives 6,000,
            // while a best below zero is counted as 0 and gives 1,000.
            int score = Math.Max(GlobalDatas.Instance.ArcadeDatas.ArcadeScores[room6].Score[0], 0) + 1000;
            GlobalDatas.Instance.FinishArcade(room6, 'S', score, new Inventory("Global", false));
            // The Name0 row is expected to show the Steam user's persona name.
            string name = CommunityExpress.Instance.User.PersonaName;

            TitleMenu.Choose(_game, SplashScreen.Mode.Leaderboards);
            Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is LeaderboardsScreen, 600));
            Assert.Equal(Strings.LeaderboardsTitleOnline, TitleMenu.Window("Title").Text.ToString());

            // The online table opens on room 1's board, and each Right moves one board on.
            for (int i = 0; i < room6; ++i)
                _game.Press(Keys.Right);
            Assert.Equal(Strings.Leaderboards_Room + "6", TitleMenu.Window("Mode").Text.ToString());
            AssertFirstRow(name, score);

            // Each X moves the table on, from online to friends and from friends to local, as the
            // Title window shows.
            _game.Press(Keys.X);
            Assert.Equal(Strings.LeaderboardsTitleFriends, TitleMenu.Window("Title").Text.ToString());
            AssertFirstRow(name, score);

            _game.Press(Keys.X);
            Assert.Equal(Strings.LeaderboardsTitleLocal, TitleMenu.Window("Title").Text.ToString());
            AssertFirstRow(name, score);

            _game.Press(Keys.Escape);
            Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is SplashScreen, 600));
        }

        /// <summary>Right pages through the boards: past room 6 comes boss rush only once unlocked, then the global
        /// arcade board only online; the local tables wrap straight back to room 1.</summary>
        [Fact]
        public void BoardPagingSkipsLockedBossRushAndTheGlobalBoardOffline()
        {
            // The unlock state is read first so that the expected boards follow it; the test holds
            // either way.
            bool boss_rush = GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked;
            TitleMenu.Choose(_game, SplashScreen.Mode.Leaderboards);
            Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is LeaderboardsScreen, 600));
            Assert.Equal(Strings.LeaderboardsTitleOnline, TitleMenu.Window("Title").Text.ToString());

            for (int i = 0; i < (int)LeaderboardMode.LB_ArcadeRoom6; ++i)
                _game.Press(Keys.Right);
            // This extra Right steps past room 6.
            _game.Press(Keys.Right);
            if (boss_rush)
            {
                Assert.Equal(Strings.Leaderboards_BossRush, TitleMenu.Window("Mode").Text.ToString());
                _game.Press(Keys.Right);
            }
            Assert.Equal(Strings.Leaderboards_Global, TitleMenu.Window("Mode").Text.ToString());
            _game.Press(Keys.Right);
            Assert.Equal(Strings.Leaderboards_Room + "1", TitleMenu.Window("Mode").Text.ToString());

            // Two X presses go from the online table through the friends table to the local one.
            _game.Press(Keys.X);
            _game.Press(Keys.X);
            Assert.Equal(Strings.LeaderboardsTitleLocal, TitleMenu.Window("Title").Text.ToString());
            // What Left from room 1 shows in the local table depends on the unlock: boss rush when
            // it is unlocked, room 1 otherwise.
            _game.Press(Keys.Left);
            Assert.Equal(boss_rush ? Strings.Leaderboards_BossRush : Strings.Leaderboards_Room + "1", TitleMenu.Window("Mode").Text.ToString());
            // Right from boss rush returns to room 1, so the loop below starts from room 1 in both
            // cases.
            if (boss_rush)
                _game.Press(Keys.Right);
            for (int i = 0; i < (int)LeaderboardMode.LB_ArcadeRoom6; ++i)
                _game.Press(Keys.Right);
            Assert.Equal(Strings.Leaderboards_Room + "6", TitleMenu.Window("Mode").Text.ToString());
            // Past room 6, the local table skips the global board: one Right, or two with boss
            // rush, lands on room 1 again.
            _game.Press(Keys.Right);
            if (boss_rush)
                _game.Press(Keys.Right);
            Assert.Equal(Strings.Leaderboards_Room + "1", TitleMenu.Window("Mode").Text.ToString());

            _game.Press(Keys.Escape);
            Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is SplashScreen, 600));
        }

        /// <summary>
        /// Formats the score with "N0" in the invariant culture (6000 becomes "6,000"). It waits up
        /// to 60 frames, and at least a second, for Score0 to match, because the rows can fill in
        /// after the table appears; only then does it check the rank and the name.
        /// </summary>
        private void AssertFirstRow(string name, int score)
        {
            string shown = score.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
            Assert.True(_game.FramesUntil(() => TitleMenu.Window("Score0").Text.ToString() == shown, 60));
            Assert.Equal("1", TitleMenu.Window("Rank0").Text.ToString());
            Assert.Equal(name, TitleMenu.Window("Name0").Text.ToString());
        }
    }
}
