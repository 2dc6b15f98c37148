using System.Reflection;
using IxnoVik.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class BootTests
    {
        private readonly RunningGame _game;

        public BootTests(RunningGame game)
        {
            _game = game;
        }

        /// <summary>With Steam running, the start goes on to the title screen, which keeps running.</summary>
        [Fact]
        public void StartShowsTheTitleScreenWhenSteamRuns()
        {
            _game.Frames(60);

            Assert.Same(_game.Game, SP_Game.Instance);
            Assert.IsType<SplashScreen>(ScreenManager.CurrentScreen);
        }

        /// <summary>On the title screen, a sound effect the window's focus loss paused plays on when the focus comes
        /// back: only a paused gameplay screen keeps its effects paused until its pause ends.</summary>
        [Fact]
        public void SoundEffectPausedOnFocusLossResumesOnFocusRegainOnTheTitleScreen()
        {
            // The window's focus, as MonoGame's platform keeps it from the window's focus events.
            object platform = typeof(Game).GetField("Platform", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_game.Game);
            PropertyInfo focused = platform.GetType().GetProperty("IsActive", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            _game.BackToTitle();
            Cue blades = SP_Game.AudioManager.PlayLoopSound("Weapon_RotatingBlade_Loop_01");
            try
            {
                focused.SetValue(platform, false);
                _game.Frames(1);
                Assert.True(blades.IsPaused);

                focused.SetValue(platform, true);
                _game.Frames(1);
                Assert.False(blades.IsPaused);
                Assert.IsType<SplashScreen>(ScreenManager.CurrentScreen);
            }
            finally
            {
                focused.SetValue(platform, true);
                blades.Stop(AudioStopOptions.Immediate);
                _game.Frames(2);
            }
        }
    }
}
