using IxnoVik.HUD;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    /// <summary>The title screen's menu, driven with the default keyboard keys (Enter confirms, arrows move).</summary>
    internal static class TitleMenu
    {
        public static bool IsShown(string window)
        {
            HUD_Sprite sprite = null;
            SP_Game.HUDManager.GetWindow(window, ref sprite);
            return sprite != null && sprite.Visible;
        }

        public static string Visible()
        {
            var f = typeof(HUDManager).GetField("_sprite_list", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var list = (System.Collections.Generic.List<HUD_Sprite>)f.GetValue(SP_Game.HUDManager);
            var sb = new System.Text.StringBuilder();
            foreach (var w in list) if (w != null && w.Visible) sb.Append(w.Name).Append(' ');
            return sb.ToString();
        }

        /// <summary>Moves the mouse by so many pixels, as the system reports it to the game, and lets the game see it.</summary>
        public static void MoveMouse(RunningGame game, int dx, int dy)
        {
            MouseState mouse = Mouse.GetState();
            Mouse.SetPosition(mouse.X + dx, mouse.Y + dy);
            game.Frames(2);
        }

        /// <summary>Back to the title screen's mode choice, as the game's own screens go back to it (past the logos
        /// and "press start" on the first visit), then picks a mode.</summary>
        public static void Choose(RunningGame game, SplashScreen.Mode mode)
        {
            SplashScreen.MenuState = Splash_State.ModeChoice;
            game.BackToTitle();
            Assert.True(game.FramesUntil(() => IsShown("PressStart") || IsShown("MainMenu"), 3000));
            if (!IsShown("MainMenu"))
                game.Press(Keys.Enter);
            Assert.True(game.FramesUntil(() => IsShown("MainMenu"), 60));
            for (int i = 0; i < (int)SplashScreen.Mode.NbModes && SplashScreen._mode != mode; ++i)
                game.Press(Keys.Down);
            Assert.Equal(mode, SplashScreen._mode);
            game.Frames(15);
            game.Press(Keys.Enter);
        }
    }
}
