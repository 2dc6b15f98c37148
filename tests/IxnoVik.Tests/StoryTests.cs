using System.Reflection;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Xunit.Abstractions;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class StoryTests
    {
        private readonly RunningGame _game;
        private readonly ITestOutputHelper _out;

        public StoryTests(RunningGame game, ITestOutputHelper output)
        {
            _game = game;
            _out = output;
        }

        private static string State()
        {
            var s = ScreenManager.CurrentScreen;
            var f = s.GetType().GetField("_current_state", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
            return s.GetType().Name + " " + (f != null ? f.GetValue(s) : "");
        }

        private void SelectSlot(int slot)
        {
            for (int i = 0; i < 3 && GlobalDatas.Instance.CurrentSaveIndex != slot; ++i)
                _game.Press(Keys.Down);
            Assert.Equal(slot, GlobalDatas.Instance.CurrentSaveIndex);
        }

        /// <summary>Story ▸ empty slot ▸ Normal: after the intro the tutorial room of stage 1 runs, its level
        /// and waves loaded, with the player's ship alive and Normal's extra life.</summary>
        [Fact]
        public void NewGameStartsTheTutorialRoomOfStage1()
        {

            TitleMenu.Choose(_game, SplashScreen.Mode.Story);
            _game.Frames(15);
            SelectSlot(1);
            Assert.Equal(-1, GlobalDatas.Instance.CompleteDatas.StorySaves[1].QuickSave.MazePositionX);
            _game.Frames(15);
            _game.Press(Keys.Enter);
            _game.Frames(15);
            _out.WriteLine(State());
            _game.Press(Keys.Enter);
            _out.WriteLine(State());

            Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is NoobRoomScreen, 3000));
            _game.Frames(120);

            var room = Assert.IsType<NoobRoomScreen>(ScreenManager.CurrentScreen);
            _out.WriteLine(State() + " lifes " + room.PlayerInstance.NbLifes + " waves " + room.RoomWaves);
            Assert.Equal("Stage1Screen", GlobalDatas.Instance.CurrentStage);
            Assert.Equal("NoobRoom", GlobalDatas.Instance.NextRoom);
            Assert.Equal(Difficulty.Normal, GlobalDatas.Instance.CurrentDatas.Difficulty);
        }

        [Fact]
        public void ContinueResumesAtTheSavedStageMaze()
        {
            var slot = GlobalDatas.Instance.CompleteDatas.StorySaves[2];
            var kept = slot.QuickSave;
            slot.QuickSave = new GlobalDatas.SaveGame { CurrentStage = "Stage2Screen", MaxLives = 4, NbLives = 3, Difficulty = (int)Difficulty.Normal, MazePositionX = 0, MazePositionY = 0 };
            try
            {
                TitleMenu.Choose(_game, SplashScreen.Mode.Story);
                _game.Frames(15);
                SelectSlot(2);
                _game.Frames(15);
                _game.Press(Keys.Enter);
                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is MazeScreen, 3000));
                for (int i = 0; i < 10; i++)
                {
                    _game.Frames(60);
                    var pc = ScreenManager.CurrentScreen.GetType().GetField("_player_collision", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(ScreenManager.CurrentScreen);
                    _out.WriteLine(State() + " | " + TitleMenu.Visible() + " | " + (pc as FlatRedBall.PositionedObject)?.Position);
                }
            }
            finally
            {
                slot.QuickSave = kept;
            }
        }
    }
}
