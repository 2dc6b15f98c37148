using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class RoomEntryTests
    {
        private readonly RunningGame _game;

        public RoomEntryTests(RunningGame game)
        {
            _game = game;
        }

        /// <summary>In stage 1's maze, the ship flown against the room beside the start selects it, and a click enters
        /// it: the room's screen runs with the room's waves and level, the ship alive.</summary>
        [Fact]
        public void RoomEnteredFromTheMazeRuns()
        {
            var slot = GlobalDatas.Instance.CompleteDatas.StorySaves[2];
            var kept = slot.QuickSave;
            try
            {
                long log = Play.LogMark();
                // A quick save taken on the start cell of stage 1's maze.
                Play.ContinueIn(_game, new GlobalDatas.SaveGame { CurrentStage = "Stage1Screen", MaxLives = 5, NbLives = 5, Difficulty = (int)Difficulty.Normal, MazePositionX = 3.75f, MazePositionY = 10.65f });
                Assert.IsType<Stage1Screen>(ScreenManager.CurrentScreen);

                // Room4 is up and right of the start; flying into a room shows its "enter" prompt.
                Assert.True(_game.Hold(() => Play.IsShown("Popup_A_Bg"), 600, Keys.Right, Keys.Up));
                Play.Click(_game);

                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is ArcadeRoomScreen, 600));
                _game.Frames(180);
                var room = Assert.IsType<ArcadeRoomScreen>(ScreenManager.CurrentScreen);
                Assert.Equal("", Play.ErrorsSince(log));
                Assert.Equal("IxnoVik.Entities.WaveManagement.RoomWaves.Stage1Screen.Room4", room.RoomWaves.GetType().FullName);
                Assert.True(room.PlayerInstance.NbLifes > 0);
                Assert.Equal(GameMode.Survival, GlobalDatas.Instance.NextGameMode);
            }
            finally
            {
                Play.Leave(_game);
                slot.QuickSave = kept;
            }
        }
    }
}
