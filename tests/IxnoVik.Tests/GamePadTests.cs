using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Keys = Microsoft.Xna.Framework.Input.Keys;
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

        /// <summary>Stage 1's build screen, its one owned item (the shield) without a cooldown: with a generic pad, LB
        /// enters the empty LB slot and the stick left and right browse the items, and A puts the shield in the slot.</summary>
        [Fact]
        public void APadBrowsesItemsWithoutCooldownInAnEmptySlot()
        {
            var slot = GlobalDatas.Instance.CompleteDatas.StorySaves[2];
            var kept = slot.QuickSave;
            JoystickState pad = null;
            try
            {
                long log = Play.LogMark();
                var save = new GlobalDatas.SaveGame { CurrentStage = "Stage1Screen", MaxLives = 5, NbLives = 5, Difficulty = (int)Difficulty.Normal, MazePositionX = 3.75f, MazePositionY = 10.65f, IsTutoPassed = true };
                save.UnlockedItems[0] = "Equipment_Shield";
                Play.ContinueIn(_game, save);
                Assert.True(_game.Hold(() => Play.IsShown("Popup_A_Bg"), 600, Keys.Right, Keys.Up));
                Play.Click(_game);
                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is ItemChoiceScreen, 600));
                _game.Frames(60);

                pad = DirectInput.AttachGamePad();
                SP_Game.CustomInputManager.Initialize();
                _game.Frames(2);
                pad.GetButtons()[4] = true;
                _game.Frames(2);
                pad.GetButtons()[4] = false;
                _game.Frames(2);
                foreach (int x in new[] { 0, 65535 })
                {
                    pad.X = x;
                    _game.Frames(2);
                    pad.X = 32767;
                    _game.Frames(2);
                }
                pad.GetButtons()[1] = true;
                _game.Frames(2);
                pad.GetButtons()[1] = false;
                _game.Frames(2);

                Assert.Equal("", Play.ErrorsSince(log));
                Assert.IsType<ItemChoiceScreen>(ScreenManager.CurrentScreen);
                Assert.Equal("Equipment_Shield", GlobalDatas.Instance.CurrentDatas.ChosenItemsArray[0].Icon);
            }
            finally
            {
                if (pad != null)
                {
                    DirectInput.DetachGamePad(pad);
                    SP_Game.CustomInputManager.Initialize();
                }
                Play.Leave(_game);
                slot.QuickSave = kept;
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
