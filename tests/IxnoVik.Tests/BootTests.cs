using IxnoVik.Screens;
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
    }
}
