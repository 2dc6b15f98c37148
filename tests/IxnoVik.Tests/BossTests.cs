using System.Collections.Generic;
using System.Reflection;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class BossTests
    {
        private readonly RunningGame _game;

        public BossTests(RunningGame game)
        {
            _game = game;
        }

        /// <summary>Story ▸ slot 2, holding the quick save: the game resumes in that stage's maze.</summary>
        private void ContinueIn(GlobalDatas.SaveGame save)
        {
            GlobalDatas.Instance.CompleteDatas.StorySaves[2].QuickSave = save;
            MazeScreen.INTRO_ENABLED = false;
            Play.Choose(_game, SplashScreen.Mode.Story);
            Play.Wait(_game, 0.3);
            for (int i = 0; i < 3 && GlobalDatas.Instance.CurrentSaveIndex != 2; ++i)
                _game.Press(Keys.Down);
            Play.Wait(_game, 0.3);
            _game.Press(Keys.Enter);
            Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is MazeScreen, 3000));
            _game.Frames(120);
            CloseDialogs();
        }

        /// <summary>Reads through the guide's dialogs (the maze's greeting opens in a full run).</summary>
        private void CloseDialogs()
        {
            for (int i = 0; i < 20 && SP_Game.HUDManager.DialogBox.IsOpen; ++i)
            {
                _game.Press(Keys.Enter);
                _game.Frames(10);
            }
        }

        /// <summary>Enter every 40 frames (the score screens, dialogs and credits go on with it) until the screen
        /// comes; the screens passed on the way are listed.</summary>
        private bool EnterUntil<T>(List<string> passed, int presses)
        {
            for (int i = 0; i < presses && !_game.FramesUntil(() => ScreenManager.CurrentScreen is T, 40); ++i)
            {
                _game.Press(Keys.Enter);
                string name = ScreenManager.CurrentScreen.GetType().Name;
                if (passed.Count == 0 || passed[passed.Count - 1] != name)
                    passed.Add(name);
            }
            return ScreenManager.CurrentScreen is T;
        }

        /// <summary>Stage 6's maze as the final boss's win leaves it (EndGame): the stage score, the story score,
        /// then the credits, which unlock boss rush; back on the title screen, Boss rush is offered.</summary>
        [Fact]
        public void CreditsUnlockBossRush()
        {
            var kept = GlobalDatas.Instance.CompleteDatas.StorySaves[2].QuickSave;
            bool unlocked = GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked;
            GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = false;
            try
            {
                long log = Play.LogMark();
                ContinueIn(new GlobalDatas.SaveGame { CurrentStage = "Stage6Screen", MaxLives = 5, NbLives = 5, Difficulty = (int)Difficulty.Normal, MazePositionX = 3.75f, MazePositionY = 10.65f });
                MazeScreen.EndGame = true;
                Assert.True(_game.FramesUntil(() => Play.IsShown("GameOver"), 3000));

                var passed = new List<string>();
                Assert.True(EnterUntil<SplashScreen>(passed, 80));
                Assert.Equal("", Play.ErrorsSince(log));
                Assert.Contains("StoryScoreScreen", passed);
                Assert.Contains("CreditsScreen", passed);
                Assert.True(GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked);
                Play.Highlight(_game, SplashScreen.Mode.BossRush);
            }
            finally
            {
                Play.Leave(_game);
                MazeScreen.EndGame = false;
                GlobalDatas.Instance.CompleteDatas.StorySaves[2].QuickSave = kept;
                GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = unlocked;
                GlobalDatas.Instance.InitiateSave();
            }
        }
    }
}
