using System;
using System.IO;
using System.Xml.Serialization;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    /// <summary>Story mode played from a slot of stage 1: a room of the maze won, and the last life lost.</summary>
    [Collection("Game")]
    public class StoryPlayTests
    {
        private readonly RunningGame _game;

        public StoryPlayTests(RunningGame game)
        {
            _game = game;
        }

        /// <summary>Story ▸ slot 2, saved on the start cell of stage 1's maze (as the tutorial leaves it, with its
        /// checkpoint there), then Room4 (beside the start) flown onto and launched as the click does.</summary>
        private GameplayScreen EnterRoom4(Difficulty difficulty, int lives)
        {
            GlobalDatas.Instance.CompleteDatas.StorySaves[2].CheckpointSave = StartOfStage1(difficulty, 5);
            Play.ContinueIn(_game, StartOfStage1(difficulty, lives));
            Assert.IsType<Stage1Screen>(ScreenManager.CurrentScreen);

            Assert.True(_game.Hold(() => Play.IsShown("Popup_A_Bg"), 3000, Keys.Right, Keys.Up));
            ((MazeScreen)ScreenManager.CurrentScreen).LaunchSelectedRoom();
            Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is ArcadeRoomScreen, 600));
            // The guide's word at the start of the room (the room waits behind it) is read through.
            Assert.True(Play.ReadDialog(_game, 1200));
            return (GameplayScreen)ScreenManager.CurrentScreen;
        }

        private static GlobalDatas.SaveGame StartOfStage1(Difficulty difficulty, int lives)
        {
            return new GlobalDatas.SaveGame { CurrentStage = "Stage1Screen", MaxLives = 5, NbLives = lives, Difficulty = (int)difficulty,
                MazePositionX = 3.75f, MazePositionY = 10.65f, LockedCells = null, RevealedCells = null, ActivatedCells = null };
        }

        /// <summary>Slot 2's quick save as the save file holds it (null while the file is being written).</summary>
        private GlobalDatas.SaveGame SavedQuickSave()
        {
            try
            {
                using (var stream = new FileStream(_game.SaveFile(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    return ((GlobalDatas.CompleteSave)new XmlSerializer(typeof(GlobalDatas.CompleteSave)).Deserialize(stream)).StorySaves[2].QuickSave;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Room4 (survival) won: its exit opens once its waves are done, the ship flies onto the gate, the
        /// score panel shows, and Continue goes back to the maze with the room done (unlocked, ranked) and saved.</summary>
        [Fact]
        public void RoomWonGoesBackToTheMazeWithTheCellDoneAndSaved()
        {
            var slot = GlobalDatas.Instance.CompleteDatas.StorySaves[2];
            var kept = new[] { slot.QuickSave, slot.CheckpointSave };
            try
            {
                long log = Play.LogMark();
                var room = EnterRoom4(Difficulty.Normal, 5);
                // Its waves are destroyed as they come, until the exit opens.
                Play.DestroyWavesUntilExit(_game, room);
                Assert.True(room.IsExitAvailable);
                Assert.True(_game.Hold(() => room.PlayerInstance.Y >= 7.5f, 600, Keys.Up));
                Assert.True(_game.FramesUntil(() => Play.IsShown("Continue"), 1200));
                _game.Press(Keys.Enter);

                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is Stage1Screen, 3000));
                var done = GlobalDatas.Instance.CurrentDatas;
                Assert.Equal(1, done.NbRoomCompleted);
                Assert.Contains(done.RoomScores, score => score.X == 3 && score.Y == 2 && "SABCDEF".Contains(score.Rank));
                // The room's money (the slot had none) is in the wallet.
                Assert.True(done.Money > 0);
                // The maze opens the room's cell and reveals round it, then saves.
                Assert.True(_game.FramesUntil(() => SavedQuickSave()?.NbRoomCompleted == 1, 1200));
                var saved = SavedQuickSave();
                Assert.False(saved.LockedCells[3][2]);
                Assert.True(saved.RevealedCells[4][2]);
                Assert.Contains(saved.RoomScores, score => score.X == 3 && score.Y == 2);
                Assert.Equal("", Play.ErrorsSince(log));
            }
            finally
            {
                Play.Leave(_game);
                slot.QuickSave = kept[0];
                slot.CheckpointSave = kept[1];
            }
        }

        /// <summary>The last life lost in a room: the lose dialog, then the game-over screen with the difficulty's
        /// choices (Easy/Normal: retry, checkpoint, menu; Hard: checkpoint, menu; Hardcore: menu, the save wiped),
        /// and the chosen one goes where it says.</summary>
        [Theory]
        [InlineData(Difficulty.Easy, 3, 0, "Stage1Screen")]
        [InlineData(Difficulty.Normal, 3, 1, "Stage1Screen")]
        [InlineData(Difficulty.Hard, 2, 1, "SplashScreen")]
        [InlineData(Difficulty.Hardcore, 1, 0, "SplashScreen")]
        public void GameOverOffersTheChoicesOfTheDifficulty(Difficulty difficulty, int choices, int choice, string next)
        {
            var slot = GlobalDatas.Instance.CompleteDatas.StorySaves[2];
            var kept = new[] { slot.QuickSave, slot.CheckpointSave };
            try
            {
                long log = Play.LogMark();
                var room = EnterRoom4(difficulty, 1);
                room.PlayerInstance.GotHit();
                Assert.True(_game.FramesUntil(() => SP_Game.HUDManager.DialogBox.IsOpen, 600));
                // Once its text is all shown, one press leaves the lose dialog.
                Play.Wait(_game, 2);
                _game.Press(Keys.Enter);

                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is GameOverScreen && Play.IsShown("Option0"), 1200));
                Assert.True(Play.IsShown("Option" + (choices - 1)));
                Assert.False(Play.IsShown("Option" + choices));
                Assert.Equal(difficulty == Difficulty.Hardcore, Play.IsShown("HardcoreDesc"));
                if (difficulty == Difficulty.Hardcore)
                    Assert.Equal(-1, slot.QuickSave.MazePositionX);
                for (int i = 0; i < choice; ++i)
                    _game.Press(Keys.Down);
                _game.Press(Keys.Enter);

                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen.GetType().Name == next, 3000));
                if (difficulty == Difficulty.Normal)
                    Assert.Equal(5, GlobalDatas.Instance.CurrentDatas.NbLives);
                Assert.Equal("", Play.ErrorsSince(log));
            }
            finally
            {
                Play.Leave(_game);
                slot.QuickSave = kept[0];
                slot.CheckpointSave = kept[1];
            }
        }
    }
}
