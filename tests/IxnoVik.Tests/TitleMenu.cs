using IxnoVik.HUD;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    /// <summary>The title screen's mode menu, driven with the keys a player uses (Down arrow, Enter).</summary>
    internal static class TitleMenu
    {
        public static HUD_Sprite Window(string name)
        {
            HUD_Sprite sprite = null;
            SP_Game.HUDManager.GetWindow(name, ref sprite);
            return sprite;
        }

        public static bool Shown(string name)
        {
            return Play.IsShown(name);
        }

        /// <summary>From the title screen (past the logos and "press start"), picks a mode entry and confirms it.</summary>
        public static void Choose(RunningGame game, SplashScreen.Mode mode)
        {
            Assert.True(game.FramesUntil(() => Shown("PressStart") || Shown("MainMenu"), 20000));
            if (!Shown("MainMenu"))
            {
                game.Press(Keys.Enter);
                Assert.True(game.FramesUntil(() => Shown("MainMenu"), 120));
            }
            for (int i = 0; i < (int)SplashScreen.Mode.NbModes && SplashScreen._mode != mode; ++i)
                game.Press(Keys.Down);
            Assert.Equal(mode, SplashScreen._mode);
            Confirm(game, Keys.Enter);
        }

        /// <summary>Presses Enter or Escape once the menu's debounce (0.2 s since the last accepted press) is over.</summary>
        public static void Confirm(RunningGame game, Keys key)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            game.FramesUntil(() => clock.ElapsedMilliseconds > 250, 100000);
            game.Press(key);
        }
    }
}
