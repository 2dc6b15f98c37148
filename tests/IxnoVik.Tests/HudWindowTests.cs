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
            var slot = GlobalDatas.Instance.CompleteDatas.StorySaves[2];
            var kept = slot.QuickSave;
            slot.QuickSave = new GlobalDatas.SaveGame { CurrentStage = "Stage2Screen", MaxLives = 4, NbLives = 3, Difficulty = (int)Difficulty.Normal, MazePositionX = 3.75f, MazePositionY = 10.65f };
            try
            {
                Play.Choose(_game, SplashScreen.Mode.Story);
                Play.Wait(_game, 0.3);
                for (int i = 0; i < 3 && GlobalDatas.Instance.CurrentSaveIndex != 2; ++i)
                    _game.Press(Keys.Down);
                Play.Wait(_game, 0.3);
                _game.Press(Keys.Enter);
                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is MazeScreen, 3000));
                // The maze takes no key while the ship's arrival teleport plays (2 s of game time).
                Play.Wait(_game, 3);
                // A word from the guide may greet the player; Enter closes it.
                Play.ReadDialog(_game);
                _game.Frames(30);
                var maze = (MazeScreen)ScreenManager.CurrentScreen;
                Assert.False(maze.IsPaused);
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
