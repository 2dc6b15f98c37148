using IxnoVik.Entities.Enemies;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    /// <summary>The rooms' waves (Waves.SPA), as the tutorial room of a new story game plays them.</summary>
    [Collection("Game")]
    public class WavesTests
    {
        private readonly RunningGame _game;

        public WavesTests(RunningGame game)
        {
            _game = game;
        }

        /// <summary>Story ▸ new game: the guide of the tutorial room waits for the ship to move and shoot (Fire bound to
        /// a key, as the options let a player bind it), then its enemy step brings the room's first wave; once the
        /// tutorial's waves are destroyed, it reaches its exit step and the exit gate opens.</summary>
        [Fact]
        public void TheTutorialRoomSendsItsWavesThenOpensItsExit()
        {
            SPG_MouseKeyboardInput fire = SP_Game.CustomInputManager.KeyFire;
            Keys fireKey = fire.KeyButton;
            SPG_MouseButtons fireButton = fire.MouseButton;
            // A new game has the maze play the stage's intro next (a later test may go to a maze).
            bool mazeIntro = MazeScreen.INTRO_ENABLED;
            try
            {
                long log = Play.LogMark();
                Play.Choose(_game, SplashScreen.Mode.Story);
                Play.Wait(_game, 0.3);
                for (int i = 0; i < 3 && GlobalDatas.Instance.CurrentSaveIndex != 1; ++i)
                    _game.Press(Keys.Down);
                Play.Wait(_game, 0.3);
                _game.Press(Keys.Enter);
                Play.Wait(_game, 0.3);
                _game.Press(Keys.Enter);
                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is NoobRoomScreen, 3000));
                var room = (NoobRoomScreen)ScreenManager.CurrentScreen;

                // The guide's words on moving, then the ship flown right and left until it tells of shooting.
                Assert.True(Play.ReadDialog(_game, 600));
                for (int i = 0; i < 20 && !SP_Game.HUDManager.DialogBox.IsOpen; ++i)
                    _game.Hold(() => SP_Game.HUDManager.DialogBox.IsOpen || (i % 2 == 0 ? room.PlayerInstance.X > 6 : room.PlayerInstance.X < -6), 600, i % 2 == 0 ? Keys.D : Keys.Q);
                Play.ReadDialog(_game);
                fire.KeyButton = Keys.Space;
                fire.MouseButton = SPG_MouseButtons.None;
                Assert.True(_game.Hold(() => SP_Game.HUDManager.DialogBox.IsOpen, 1500, Keys.Space));

                // The enemy step: no enemy came before it; its words read, its wave comes.
                Assert.Equal(0, room.WaveManager.WaveIndex);
                Assert.Empty(room.Enemies);
                Play.ReadDialog(_game);
                Assert.True(_game.FramesUntil(() => room.Enemies.Count > 0, 600));
                Assert.Equal(1, room.WaveManager.WaveIndex);
                Assert.All(room.Enemies, enemy => Assert.IsType<ChaseEnemy>(enemy));

                // Every enemy the tutorial sends is destroyed as it comes, until the exit opens.
                Play.DestroyWavesUntilExit(_game, room);
                Assert.True(room.IsExitAvailable);
                // The exit step raised the index past the wave its CheckWave step waits for (4).
                Assert.Equal(5, room.WaveManager.WaveIndex);
                Assert.Equal(0, room.WaveManager.NbWavesLeft);
                Assert.Same(room, ScreenManager.CurrentScreen);
                Assert.Equal("", Play.ErrorsSince(log));
            }
            finally
            {
                fire.KeyButton = fireKey;
                fire.MouseButton = fireButton;
                Play.Leave(_game);
                MazeScreen.INTRO_ENABLED = mazeIntro;
            }
        }
    }
}
