using System;
using System.IO;
using CommunityExpressNS;
using Xunit;

namespace IxnoVik.Tests
{
    /// <summary>
    /// The game as Program.Main starts it, in this test process, with Steam running: the one fixture shared by
    /// every test of the "Game" collection, which run one after the other. Frames are run one at a time.
    /// </summary>
    public sealed class RunningGame : IDisposable
    {
        public SP_Game Game { get; private set; }

        public RunningGame()
        {
            // The game reads its content from the folder it runs in (copied next to the tests by the build).
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            CommunityExpress.IsClientRunning = true;
            Game = new SP_Game();
            Frames(3);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; ++i)
                Game.RunOneFrame();
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<RunningGame>
    {
    }
}
