using IxnoVik.Screens;
using SlimDX.DirectInput;
using Xunit;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class GamePadTests
    {
        private readonly RunningGame _game;

        public GamePadTests(RunningGame game)
        {
            _game = game;
        }

        /// <summary>With a generic pad plugged in at the start, its Start leaves "press start" for the mode menu, and
        /// its left stick pushed down moves down that menu.</summary>
        [Fact]
        public void AGenericPadDrivesTheTitleMenu()
        {
            JoystickState pad = DirectInput.AttachGamePad();
            try
            {
                SP_Game.CustomInputManager.Initialize();
                Assert.Equal(SPG_InputManager.SPG_ControllerType.GamePad, SP_Game.CustomInputManager.ControllerType);

                // The title again, waiting for Start as at the game's start, its menus built for the pad.
                Assert.True(_game.FramesUntil(() => Play.IsShown("PressStart") || Play.IsShown("MainMenu"), 20000));
                LeaveForTitle(Splash_State.PressStart);
                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is SplashScreen, 600));
                _game.Frames(30);
                Assert.False(Play.IsShown("MainMenu"));

                pad.GetButtons()[9] = true;
                _game.Frames(2);
                pad.GetButtons()[9] = false;
                Assert.True(_game.FramesUntil(() => Play.IsShown("MainMenu"), 60));
                Assert.Equal(SplashScreen.Mode.Story, SplashScreen._mode);

                pad.Y = 65535;
                _game.Frames(2);
                pad.Y = 32767;
                _game.Frames(2);
                Assert.Equal(SplashScreen.Mode.Arcade, SplashScreen._mode);
            }
            finally
            {
                // The title's menus are built again for keyboard and mouse.
                LeaveForTitle(Splash_State.ModeChoice);
                DirectInput.DetachGamePad(pad);
                SP_Game.CustomInputManager.Initialize();
                Play.Leave(_game);
            }
        }

        /// <summary>Goes to the loading screen, which then opens the title in that state.</summary>
        private void LeaveForTitle(Splash_State state)
        {
            SplashScreen.MenuState = state;
            LoadingScreen.ScreenToLoad = typeof(SplashScreen).FullName;
            ScreenManager.CurrentScreen.MoveToScreen(typeof(LoadingScreen).FullName);
            _game.FramesUntil(() => ScreenManager.CurrentScreen is LoadingScreen, 60);
        }
    }
}
