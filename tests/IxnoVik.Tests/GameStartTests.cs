/*
 * Starts the built game as a separate dotnet process, found through the assembly's GameOutput
 * metadata, and checks that it stops with a non-zero exit code and the Steam message, after its
 * log shows that input setup began.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace IxnoVik.Tests
{
    public class GameStartTests
    {
        public static string GameOutput()
        {
            // First throws if the test assembly carries no GameOutput entry.
            return typeof(GameStartTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .First(a => a.Key == "GameOutput").Value;
        }

        /// <summary>
        /// A user's start: the program builds its window, engine, content and managers, then refuses to go on
        /// because Steam is not running.
        /// </summary>
        [Fact]
        public void StartRefusesToPlayWithoutSteam()
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "IxnoVik.dll")
            {
                WorkingDirectory = GameOutput(),
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process game = Process.Start(start))
            {
                string output = game.StandardOutput.ReadToEnd() + game.StandardError.ReadToEnd();
                // Both streams are read to their end before this, and the game gets two minutes to
                // exit.
                Assert.True(game.WaitForExit(120000));
                Assert.NotEqual(0, game.ExitCode);
                Assert.Contains("Steam must be running to play this game", output);
            }
            string log = File.ReadAllText(Path.Combine(GameOutput(), "IxnoVik.log"));
            Assert.Contains("INIT > Initializing InputManager", log);
        }
    }
}
