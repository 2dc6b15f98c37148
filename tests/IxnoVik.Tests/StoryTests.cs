using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class StoryTests
    {
        private readonly RunningGame _game;

        public StoryTests(RunningGame game)
        {
            _game = game;
        }

        private void SelectSlot(int slot)
        {
            for (int i = 0; i < 3 && GlobalDatas.Instance.CurrentSaveIndex != slot; ++i)
                _game.Press(Keys.Down);
            Assert.Equal(slot, GlobalDatas.Instance.CurrentSaveIndex);
            Play.Wait(_game, 0.3);
        }

        /// <summary>Story ▸ empty slot ▸ Normal: after the intro, the tutorial room of stage 1 runs with its waves
        /// (its level read from Maps.pak), the ship alive, and Normal's extra life.</summary>
        [Fact]
        public void NewGameStartsTheTutorialRoomOfStage1()
        {
            try
            {
                long log = Play.LogMark();
                Play.Choose(_game, SplashScreen.Mode.Story);
                Play.Wait(_game, 0.3);
                SelectSlot(1);
                Assert.Equal(-1, GlobalDatas.Instance.CompleteDatas.StorySaves[1].QuickSave.MazePositionX);
                _game.Press(Keys.Enter);
                Play.Wait(_game, 0.3);
                _game.Press(Keys.Enter);

                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is NoobRoomScreen, 3000));
                _game.Frames(180);

                var room = Assert.IsType<NoobRoomScreen>(ScreenManager.CurrentScreen);
                Assert.Equal("", Play.ErrorsSince(log));
                Assert.Equal("IxnoVik.Entities.WaveManagement.RoomWaves.Stage1Screen.NoobRoom", room.RoomWaves.GetType().FullName);
                Assert.True(room.PlayerInstance.NbLifes > 0);
                Assert.Equal("Stage1Screen", GlobalDatas.Instance.CurrentStage);
                Assert.Equal(Difficulty.Normal, GlobalDatas.Instance.CurrentDatas.Difficulty);
                Assert.Equal(5, GlobalDatas.Instance.CurrentDatas.MaxLives);
                Assert.Equal(5, GlobalDatas.Instance.CurrentDatas.NbLives);
            }
            finally
            {
                Play.Leave(_game);
            }
        }

        /// <summary>Story ▸ a slot holding a quick save: the game resumes in the maze of the saved stage, with the
        /// saved lives.</summary>
        [Fact]
        public void ContinueResumesInTheSavedStageMaze()
        {
            var slot = GlobalDatas.Instance.CompleteDatas.StorySaves[2];
            var kept = slot.QuickSave;
            try
            {
                long log = Play.LogMark();
                // A quick save taken on the start cell of stage 2's maze, one life lost.
                Play.ContinueIn(_game, new GlobalDatas.SaveGame { CurrentStage = "Stage2Screen", MaxLives = 4, NbLives = 3, Difficulty = (int)Difficulty.Normal, MazePositionX = 3.75f, MazePositionY = 10.65f });

                Assert.IsType<Stage2Screen>(ScreenManager.CurrentScreen);
                Assert.Equal("", Play.ErrorsSince(log));
                Assert.Equal("Stage2Screen", GlobalDatas.Instance.CurrentStage);
                Assert.Equal(3, GlobalDatas.Instance.CurrentDatas.NbLives);
                Assert.True(Play.IsShown("Life3"));
                Assert.False(Play.IsShown("Life4"));
            }
            finally
            {
                Play.Leave(_game);
                slot.QuickSave = kept;
            }
        }

        /// <summary>The story score on Normal, where the story ends after stage 6 and stage 7 keeps the rank it starts
        /// with: six stages ranked S give a total rank S.</summary>
        [Fact]
        public void SixStagesRankedSOnNormalGiveATotalS()
        {
            PlayerDatas datas = GlobalDatas.Instance.CurrentDatas;
            Difficulty difficulty = datas.Difficulty;
            char[] ranks = datas.StageRanks;
            try
            {
                datas.Difficulty = Difficulty.Normal;
                datas.StageRanks = "SSSSSSF".ToCharArray();
                StoryScoreScreen.LOAD_AUDIO = true;
                LoadingScreen.ScreenToLoad = typeof(StoryScoreScreen).FullName;
                ScreenManager.CurrentScreen.MoveToScreen(typeof(LoadingScreen).FullName);
                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is StoryScoreScreen, 600));
                _game.Frames(10);

                Rectangle s = new Rectangle();
                GlobalDatas.GetRankUV('S', ref s);
                Assert.Equal(s, TitleMenu.Window("TotalRank").DrawableBatch.UV);
            }
            finally
            {
                Play.Leave(_game);
                datas.Difficulty = difficulty;
                datas.StageRanks = ranks;
            }
        }
    }
}
