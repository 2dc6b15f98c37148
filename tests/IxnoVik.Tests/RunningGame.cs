using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CommunityExpressNS;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    /// <summary>
    /// The game as Program.Main starts it, in this test process, with Steam running: the one fixture shared by
    /// every test of the "Game" collection, which run one after the other. Frames are run one at a time, and
    /// keys are held down where MonoGame's keyboard keeps the keys its window reports.
    /// </summary>
    public sealed class RunningGame : IDisposable
    {
        private static readonly FieldInfo KeysDown = typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static);

        public SP_Game Game { get; private set; }

        /// <summary>Where the game's storage containers (its saves) go for this run.</summary>
        public string SaveFolder { get; private set; }

        public RunningGame()
        {
            // The game reads its content from the folder it runs in (copied next to the tests by the build).
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            SaveFolder = Path.Combine(Path.GetTempPath(), "ixnovik-saves-" + Path.GetRandomFileName());
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveFolder);
            CommunityExpress.IsClientRunning = true;
            Game = new SP_Game();
            // MonoGame's RunOneFrame initializes the game, then ends the run after its frame, as at exit
            // (EndRun shuts Steam down); so Steam is started again as the game's start does, and later
            // frames are ticks of the running game.
            Game.RunOneFrame();
            SP_Game.SPG_Steam.InitializeSteam();
            Frames(2);
        }

        /// <summary>The one save file the game has written into its storage container.</summary>
        public string SaveFile()
        {
            return Directory.GetFiles(SaveFolder, "*.sav", SearchOption.AllDirectories).Single();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; ++i)
                Game.Tick();
        }

        /// <summary>Runs frames until the condition holds; false if it still does not after the count, and after the time
        /// that many frames take at 60 fps: the game runs on real time, and faster than that here.</summary>
        public bool FramesUntil(Func<bool> condition, int count)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 0; (i < count || clock.Elapsed.TotalSeconds < count / 60.0) && !condition(); ++i)
                Game.Tick();
            return condition();
        }

        /// <summary>Holds the key down for one frame, then lets it go for one.</summary>
        public void Press(Keys key)
        {
            List<Keys> down = (List<Keys>)KeysDown.GetValue(null);
            down.Add(key);
            Frames(1);
            down.Remove(key);
            Frames(1);
        }

        /// <summary>Holds the keys down, frame after frame, until the condition holds (false if it still does not
        /// after the count), then lets them go.</summary>
        public bool Hold(Func<bool> condition, int count, params Keys[] keys)
        {
            List<Keys> down = (List<Keys>)KeysDown.GetValue(null);
            down.AddRange(keys);
            bool held = FramesUntil(condition, count);
            foreach (Keys key in keys)
                down.Remove(key);
            Frames(1);
            return held;
        }

        /// <summary>Goes back to the title screen the way the game moves between screens, and waits for it.</summary>
        public void BackToTitle()
        {
            if (!(ScreenManager.CurrentScreen is SplashScreen))
            {
                LoadingScreen.ScreenToLoad = typeof(SplashScreen).FullName;
                ScreenManager.CurrentScreen.MoveToScreen(typeof(LoadingScreen).FullName);
            }
            Assert.True(FramesUntil(() => ScreenManager.CurrentScreen is SplashScreen, 600));
            Frames(30);
        }

        public void Dispose()
        {
            Game.Dispose();
            if (Directory.Exists(SaveFolder))
                Directory.Delete(SaveFolder, true);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<RunningGame>
    {
    }
}
