using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class PauseMenuTests
    {
        private readonly RunningGame _game;

        public PauseMenuTests(RunningGame game)
        {
            _game = game;
        }

        /// <summary>In a room, Escape opens the pause menu and stops the room; Resume closes it; Main menu, after its
        /// confirmation, goes back to the title's mode choice.</summary>
        [Fact]
        public void PauseMenuResumesAndQuitsToTheTitle()
        {
            int[] room1 = GlobalDatas.Instance.ArcadeDatas.ArcadeScores[0].Score;
            int kept = room1[0];
            room1[0] = 0;
            try
            {
                ArcadeTests.EnterArcadeRoom1(_game);
                // The room opens with a word from the guide; Enter closes it.
                Assert.True(Play.ReadDialog(_game, 600));
                _game.Frames(30);
                var room = (GameplayScreen)ScreenManager.CurrentScreen;
                Assert.False(room.IsPaused);

                _game.Press(Keys.Escape);
                Assert.True(room.IsPaused);
                Assert.True(Play.IsShown("Pause"));
                Assert.True(Play.IsShown("Pause_ResumeGame"));
                Assert.True(Play.IsShown("Pause_MainMenu"));

                _game.Press(Keys.Enter);
                Assert.False(room.IsPaused);
                Assert.False(Play.IsShown("Pause"));

                _game.Frames(30);
                _game.Press(Keys.Escape);
                _game.Press(Keys.Up);
                _game.Press(Keys.Enter);
                Assert.True(_game.FramesUntil(() => Play.IsShown("Pause_Confirm"), 30));
                _game.Press(Keys.Up);
                _game.Press(Keys.Enter);

                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is SplashScreen, 600));
                Assert.True(_game.FramesUntil(() => Play.IsShown("MainMenu"), 600));
            }
            finally
            {
                Play.Leave(_game);
                room1[0] = kept;
            }
        }

        /// <summary>While the guide speaks at the start of a room, Escape opens no pause menu.</summary>
        [Fact]
        public void NoPauseMenuWhileTheGuideSpeaks()
        {
            int[] room1 = GlobalDatas.Instance.ArcadeDatas.ArcadeScores[0].Score;
            int kept = room1[0];
            room1[0] = 0;
            try
            {
                ArcadeTests.EnterArcadeRoom1(_game);
                Assert.True(_game.FramesUntil(() => SP_Game.HUDManager.DialogBox.IsOpen, 600));
                _game.Press(Keys.Escape);

                Assert.True(SP_Game.HUDManager.DialogBox.IsOpen);
                Assert.False(Play.IsShown("Pause"));
            }
            finally
            {
                Play.Leave(_game);
                room1[0] = kept;
            }
        }
    }
}
