/*
 * Enters arcade room 1, flies the ship up, opens the pause menu with Escape and checks that the
 * ship holds its exact Y for 60 frames, then confirms with Enter and checks that it climbs again.
 */
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class EnginePauseTests
    {
        private readonly RunningGame _game;

        public EnginePauseTests(RunningGame game)
        {
            _game = game;
        }

        /// <summary>In a room, the pause menu stops the moving ship where it is; Resume lets it move again.</summary>
        [Fact]
        public void PauseMenuStopsTheShipAndResumeLetsItMove()
        {
            // This array is the game's live arcade data: its first score is zeroed for the test
            // and put back in finally, so the data comes out as it went in.
            int[] room1 = GlobalDatas.Instance.ArcadeDatas.ArcadeScores[0].Score;
            int kept = room1[0];
            room1[0] = 0;
            try
            {
                ArcadeTests.EnterArcadeRoom1(_game);
                Assert.True(Play.ReadDialog(_game, 600));
                _game.Frames(30);
                var ship = ((GameplayScreen)ScreenManager.CurrentScreen).PlayerInstance;
                float startY = ship.Y;
                // Hold returns true once the ship is more than one unit above its start, within
                // 120 frames.
                Assert.True(_game.Hold(() => ship.Y > startY + 1, 120, Keys.Up));

                _game.Press(Keys.Escape);
                Assert.True(Play.IsShown("Pause"));
                float pausedY = ship.Y;
                _game.Frames(60);
                Assert.Equal(pausedY, ship.Y);

                _game.Press(Keys.Enter);
                Assert.False(Play.IsShown("Pause"));
                Assert.True(_game.Hold(() => ship.Y > pausedY + 1, 120, Keys.Up));
            }
            finally
            {
                Play.Leave(_game);
                room1[0] = kept;
            }
        }
    }
}
