using System.IO;
using System.Linq;
using IxnoVik.Entities.Enemies;
using IxnoVik.GlobalDataClasses;
using IxnoVik.HUD;
using IxnoVik.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    /// <summary>
    /// What the play tests do and see: the title menu, the HUD, keys (the default keyboard ones: Enter confirms,
    /// arrows move, Escape pauses), the mouse (which moves the game's cursor) and the game's log.
    /// </summary>
    internal static class Play
    {
        public static bool IsShown(string window)
        {
            HUD_Sprite sprite = null;
            SP_Game.HUDManager.GetWindow(window, ref sprite);
            return sprite != null && sprite.Visible;
        }

        /// <summary>Runs frames for that long: the menus take one confirmation every 0.2 s.</summary>
        public static void Wait(RunningGame game, double seconds)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            game.FramesUntil(() => clock.Elapsed.TotalSeconds >= seconds, 10000);
        }

        /// <summary>Moves the mouse, as the system reports it to the game, until the game's cursor is on the point. The
        /// cursor adds up the mouse's moves and stops at the screen's edges, so a move may take it only part of the way
        /// (where a screen has put the cursor far from the system pointer).</summary>
        public static void PointAt(RunningGame game, float x, float y)
        {
            for (int i = 0; i < 60; ++i)
            {
                Vector2 miss = new Vector2(x, y) - SP_Game.CustomInputManager.MouseCursor.Position;
                if (miss.Length() < 2f)
                    return;
                MouseState mouse = Mouse.GetState();
                Mouse.SetPosition(mouse.X + (int)miss.X, mouse.Y + (int)miss.Y);
                game.Frames(2);
            }
        }

        /// <summary>Story ▸ slot 2, holding the quick save: the game resumes in that stage's maze, which takes keys once
        /// its arrival teleport (2 s of game time) and greeting are over.</summary>
        public static void ContinueIn(RunningGame game, GlobalDatas.SaveGame save)
        {
            GlobalDatas.Instance.CompleteDatas.StorySaves[2].QuickSave = save;
            // A new game begun before (and left in its first room) would have the maze play the stage's intro.
            MazeScreen.INTRO_ENABLED = false;
            Choose(game, SplashScreen.Mode.Story);
            Wait(game, 0.3);
            for (int i = 0; i < 3 && GlobalDatas.Instance.CurrentSaveIndex != 2; ++i)
                game.Press(Keys.Down);
            Assert.Equal(2, GlobalDatas.Instance.CurrentSaveIndex);
            Wait(game, 0.3);
            game.Press(Keys.Enter);
            Assert.True(game.FramesUntil(() => ScreenManager.CurrentScreen is MazeScreen, 3000));
            Wait(game, 3);
            ReadDialog(game);
        }

        /// <summary>Waits for the guide's dialog (at most that many frames) and reads it through with Enter, as a
        /// player does; true if it opened and is closed now.</summary>
        public static bool ReadDialog(RunningGame game, int framesToOpen = 0)
        {
            bool opened = game.FramesUntil(() => SP_Game.HUDManager.DialogBox.IsOpen, framesToOpen);
            for (int i = 0; i < 60 && SP_Game.HUDManager.DialogBox.IsOpen; ++i)
            {
                game.Press(Keys.Enter);
                game.Frames(10);
            }
            return opened && !SP_Game.HUDManager.DialogBox.IsOpen;
        }

        /// <summary>Destroys the room's enemies as they come, through the game's own hit, reading the guide's words on the
        /// way, until the room's exit opens: at most 120 s, as its waves come on the game's real-time clock.</summary>
        public static void DestroyWavesUntilExit(RunningGame game, GameplayScreen room)
        {
            for (var clock = System.Diagnostics.Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 120 && !room.IsExitAvailable; )
            {
                ReadDialog(game);
                foreach (BaseEnemy enemy in room.Enemies.ToList())
                    enemy.HitByPlayer(enemy.FloatLife + 1);
                game.Frames(10);
            }
        }

        /// <summary>Back to the title screen's mode choice, as the game's own screens go back to it (past the logos
        /// and "press start" on the first visit), then picks a mode.</summary>
        public static void Choose(RunningGame game, SplashScreen.Mode mode)
        {
            Highlight(game, mode);
            game.Press(Keys.Enter);
        }

        /// <summary>Back to the title screen's mode choice, and down its entries to the mode.</summary>
        public static void Highlight(RunningGame game, SplashScreen.Mode mode)
        {
            SplashScreen.MenuState = Splash_State.ModeChoice;
            game.BackToTitle();
            // On the title screen already, a menu below the mode choice is left with Back.
            Assert.True(game.FramesUntil(() => IsShown("PressStart") || IsShown("MainMenu") || IsShown("Select") || IsShown("Back"), 3000));
            for (int i = 0; i < 3 && !IsShown("PressStart") && !IsShown("MainMenu"); ++i)
            {
                game.Press(Keys.Escape);
                Wait(game, 0.3);
            }
            if (IsShown("PressStart"))
                game.Press(Keys.Enter);
            Assert.True(game.FramesUntil(() => IsShown("MainMenu"), 60));
            // The cursor is put where no menu entry is, so that the keys choose, not the cursor's hover.
            PointAt(game, 1200f, 60f);
            for (int i = 0; i < (int)SplashScreen.Mode.NbModes && SplashScreen._mode != mode; ++i)
                game.Press(Keys.Down);
            Assert.Equal(mode, SplashScreen._mode);
            Wait(game, 0.3);
        }

        /// <summary>Ends a play test back on the title screen (BootTests expects it there whatever ran before). The game
        /// leaves a screen only with its dialog box closed; a dialog still open is closed as the game's own game-over
        /// exit does it, or the box would keep its speaker and voice cue, and the next dialog of that speaker would
        /// replay the cue from the sound bank this screen unloads.</summary>
        public static void Leave(RunningGame game)
        {
            if (SP_Game.HUDManager.DialogBox.IsOpen)
            {
                SP_Game.HUDManager.DialogBox.ResetDialogs();
                SP_Game.HUDManager.DialogBox.UnloadSounds();
            }
            SplashScreen.MenuState = Splash_State.ModeChoice;
            if (!(ScreenManager.CurrentScreen is SplashScreen))
            {
                LoadingScreen.ScreenToLoad = typeof(SplashScreen).FullName;
                ScreenManager.CurrentScreen.MoveToScreen(typeof(LoadingScreen).FullName);
            }
            game.FramesUntil(() => ScreenManager.CurrentScreen is SplashScreen, 600);
        }

        /// <summary>Where the game's log ends now.</summary>
        public static long LogMark()
        {
            return new FileInfo(LogPath).Length;
        }

        /// <summary>Errors the game logged after the mark (it logs and quits when a frame throws).</summary>
        public static string ErrorsSince(long mark)
        {
            using (var stream = new FileStream(LogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(mark, SeekOrigin.Begin);
                string text = new StreamReader(stream).ReadToEnd();
                int at = text.IndexOf("[ERROR]");
                return at < 0 ? "" : text.Substring(at);
            }
        }

        private static string LogPath
        {
            get { return Path.Combine(System.AppContext.BaseDirectory, "IxnoVik.log"); }
        }

        /// <summary>A left click where the mouse is. MonoGame reads the buttons from the display server, so the click
        /// is made there (xdotool, on the test's X display).</summary>
        public static void Click(RunningGame game)
        {
            MouseState mouse = Mouse.GetState();
            Mouse.SetPosition(mouse.X, mouse.Y);
            game.Frames(2);
            foreach (string step in new[] { "mousedown 1", "mouseup 1" })
            {
                using (var xdotool = System.Diagnostics.Process.Start("xdotool", step))
                    xdotool.WaitForExit();
                game.Frames(3);
            }
        }
    }
}
