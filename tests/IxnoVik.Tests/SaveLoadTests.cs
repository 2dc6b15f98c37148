/*
 * Checks that a story slot's quick save survives a trip through the save file and back into the
 * player's data. The test fills slot 2, writes the file, reads one value straight from the XML,
 * then clears the player and loads. Its finally block restores the earlier file bytes, slot index
 * and stage for the tests that follow.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Xunit;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class SaveLoadTests
    {
        private readonly RunningGame _game;

        public SaveLoadTests(RunningGame game)
        {
            _game = game;
            // xUnit builds a new instance for each test, so every test here starts from the title
            // screen.
            _game.BackToTitle();
        }

        /// <summary>A story slot's quick save, filled from the player's data and written by InitiateSave, is what
        /// InitiateLoad puts back into the player's data (stage, money, lives, difficulty, maze position, revealed cells).</summary>
        [Fact]
        public void StoryQuickSaveIsLoadedBackAsSaved()
        {
            GlobalDatas datas = GlobalDatas.Instance;
            int save_index = datas.CurrentSaveIndex;
            string stage = datas.CurrentStage;
            // Saving first makes the kept bytes match the in-memory data that the finally block
            // reloads.
            datas.InitiateSave();
            string file = _game.SaveFile();
            byte[] saved_before = File.ReadAllBytes(file);
            try
            {
                const int slot = 2;
                datas.CurrentSaveIndex = slot;
                PlayerDatas player = datas.CurrentDatas;
                datas.CurrentStage = "Stage3Screen";
                player.Money = 321;
                player.MaxLives = 4;
                player.NbLives = 2;
                player.Difficulty = Difficulty.Hard;
                player.MazePositionX = 4;
                player.MazePositionY = 5;
                // A 3×4 grid with one cell set: the asserts on Length 12, [2,3] and [0,0] check
                // both its shape and its contents.
                player.RevealedCells = new bool[3, 4];
                player.RevealedCells[2, 3] = true;
                datas.FillSaveDatas(ref datas.CompleteDatas.StorySaves[slot].QuickSave, player);
                datas.InitiateSave();

                XElement quick = XDocument.Load(file).Root.Element("StorySaves").Elements().ElementAt(slot).Element("QuickSave");
                Assert.Equal("321", quick.Element("CurrentMoney").Value);

                // Clearing the player and the stage means the asserts below can only pass by way
                // of InitiateLoad.
                player.Reset();
                datas.CurrentStage = "Stage1Screen";
                datas.InitiateLoad();

                player = datas.CurrentDatas;
                Assert.Equal("Stage3Screen", datas.CurrentStage);
                Assert.Equal(321, player.Money);
                Assert.Equal(4, player.MaxLives);
                Assert.Equal(2, player.NbLives);
                Assert.Equal(Difficulty.Hard, player.Difficulty);
                Assert.Equal(4f, player.MazePositionX);
                Assert.Equal(5f, player.MazePositionY);
                Assert.Equal(12, player.RevealedCells.Length);
                Assert.True(player.RevealedCells[2, 3]);
                Assert.False(player.RevealedCells[0, 0]);
            }
            finally
            {
                File.WriteAllBytes(file, saved_before);
                datas.CurrentSaveIndex = save_index;
                datas.InitiateLoad();
                datas.CurrentStage = stage;
            }
        }
    }
}
