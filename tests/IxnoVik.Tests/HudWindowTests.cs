/*
 * Checks that the maze's pause windows appear only while the maze is paused. The test puts a quick
 * save into story slot 2 and resumes it with Play.ContinueIn. It toggles pause with Escape through
 * RunningGame.Press and reads each window's visibility with Play.IsShown. The finally block
 * returns to the title before putting the slot's old quick save back, so later tests in the shared
 * "Game" collection find the slot as it was.
 */
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class HudWindowTests
    {
        private static readonly string[] PauseWindows = { "Pause", "Pause_ResumeGame", "Pause_MainMenu", "Pause_BackCheckpoint" };

        private readonly RunningGame _game;

        public HudWindowTests(RunningGame game)
        {
            _game = game;
        }

        /// <summary>Story ▸ continue: the maze shows none of its pause windows while playing; Pause shows them, and
        /// Pause again hides them.</summary>
        [Fact]
        public void MazePauseWindowsShowOnlyWhenPaused()
        {
            // Slot 2 is the slot ContinueIn overwrites, so its quick save is kept here and
            // restored in the finally block.
            var slot = GlobalDatas.Instance.CompleteDatas.StorySaves[2];
            var kept = slot.QuickSave;
            try
            {
                Play.ContinueIn(_game, new GlobalDatas.SaveGame { CurrentStage = "Stage2Screen", MaxLives = 4, NbLives = 3, Difficulty = (int)Difficulty.Normal, MazePositionX = 3.75f, MazePositionY = 10.65f });
                _game.Frames(30);
                var maze = (MazeScreen)ScreenManager.CurrentScreen;
                Assert.False(maze.IsPaused);
                // The window name is the assertion message, so a failure says which window was
                // wrong.
                foreach (string window in PauseWindows)
                    Assert.False(Play.IsShown(window), window);

                _game.Press(Keys.Escape);
                Assert.True(maze.IsPaused);
                foreach (string window in PauseWindows)
                    Assert.True(Play.IsShown(window), window);

                _game.Press(Keys.Escape);
                Assert.False(maze.IsPaused);
                Assert.False(Play.IsShown("Pause"));
            }
            finally
            {
                Play.Leave(_game);
                slot.QuickSave = kept;
            }
        }
    }
}
