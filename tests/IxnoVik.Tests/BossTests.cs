using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IxnoVik.Entities.AI;
using IxnoVik.Entities.Enemies;
using IxnoVik.GlobalDataClasses;
using IxnoVik.GraphicEngine;
using IxnoVik.Screens;
using Microsoft.Xna.Framework;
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

        /// <summary>Stage 1's maze, on the corridor cell before its exit: flying into the exit and clicking it
        /// starts the boss room; its blocs (Waves.BOS) shot down, the ship flies onto the exit gate; after the
        /// room's score, the maze's exit cell ends the stage: the stage score, then stage 2's maze, saved.</summary>
        [Fact]
        public void BeatenBossLeadsToTheNextStageMaze()
        {
            var slot = GlobalDatas.Instance.CompleteDatas.StorySaves[2];
            var kept = slot.QuickSave;
            var save = new GlobalDatas.SaveGame { CurrentStage = "Stage1Screen", MaxLives = 5, NbLives = 5, Difficulty = (int)Difficulty.Normal, MazePositionX = 30f, MazePositionY = 8.5f };
            // The corridor from the start cell to the exit is open.
            for (int j = 1; j <= 8; ++j)
                save.LockedCells[2][j] = false;
            try
            {
                long log = Play.LogMark();
                Play.ContinueIn(_game, save);
                var maze = Assert.IsType<Stage1Screen>(ScreenManager.CurrentScreen);
                // Flown into, the exit is selected (its "enter" prompt shows); a click launches it.
                Assert.True(_game.FramesUntil(() => !Play.IsShown("Popup_A_Bg"), 600));
                Assert.True(_game.Hold(() => Play.IsShown("Popup_A_Bg"), 600, Keys.Right));
                maze.LaunchSelectedRoom();

                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is FPPBossRoomScreen, 3000));
                var room = (FPPBossRoomScreen)ScreenManager.CurrentScreen;
                int frame = 0;
                Assert.True(_game.FramesUntil(() =>
                {
                    if (SP_Game.HUDManager.DialogBox.IsOpen && ++frame % 15 == 0)
                        _game.Press(Keys.Enter);
                    bool left = room.WaveManager.NbWavesLeft > 0;
                    for (int i = room.Enemies.Count - 1; i >= 0; --i)
                        if (room.Enemies[i].IsActive)
                            left |= !room.Enemies[i].HitByPlayer(100f);
                    return !left;
                }, 4000));
                // The blocs' loot falls onto the ship's rail: the ship sweeps it up, which opens the exit gate, then
                // stops on the gate (x = 12 on the rail) until the room is left. The ship turns round over an eighth
                // of a second of a key held (a one-frame tap does not turn it), so it is held towards the gate.
                Assert.True(_game.Hold(() => room.IsExitAvailable, 300, Keys.Left) || _game.Hold(() => room.IsExitAvailable, 600, Keys.Right));
                Assert.True(_game.FramesUntil(() =>
                {
                    // A card for an item the loot unlocked pauses the room until it is closed.
                    if (room.IsPaused && ++frame % 15 == 0)
                        _game.Press(Keys.Enter);
                    else if (!room.IsPaused && room.PlayerInstance.X < 11f)
                        _game.Hold(() => room.IsPaused || room.PlayerInstance.X >= 11f, 600, Keys.Right);
                    else if (!room.IsPaused && room.PlayerInstance.X > 13f)
                        _game.Hold(() => room.IsPaused || room.PlayerInstance.X <= 13f, 600, Keys.Left);
                    return Play.IsShown("GameOver");
                }, 3000), "ship at " + room.PlayerInstance.Position + " paused " + room.IsPaused);
                Assert.Equal("", Play.ErrorsSince(log));

                var passed = new List<string>();
                Assert.True(EnterUntil<Stage1Screen>(passed, 40));
                maze = (Stage1Screen)ScreenManager.CurrentScreen;
                Play.Wait(_game, 3);
                Play.ReadDialog(_game);
                // The exit, open now, is flown onto (its prompt shows); the right click on it offers to end the stage.
                _game.Hold(() => Play.IsShown("Popup_X_Bg"), 600, Keys.Right);
                maze.ActivateOverRoom();
                Assert.True(EnterUntil<Stage2Screen>(passed, 60));
                Assert.Equal("", Play.ErrorsSince(log));
                Assert.Equal("Stage2Screen", GlobalDatas.Instance.CurrentStage);
                Assert.True(_game.FramesUntil(() => GlobalDatas.Instance.CompleteDatas.StorySaves[2].QuickSave.CurrentStage == "Stage2Screen", 1500));
            }
            finally
            {
                Play.Leave(_game);
                GlobalDatas.Instance.CompleteDatas.StorySaves[2].QuickSave = kept;
            }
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
                Play.ContinueIn(_game, new GlobalDatas.SaveGame { CurrentStage = "Stage6Screen", MaxLives = 5, NbLives = 5, Difficulty = (int)Difficulty.Normal, MazePositionX = 3.75f, MazePositionY = 10.65f });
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

        /// <summary>Boss rush's second boss, the jungle snake, hit below 70 % of its life (phase 1): after its next
        /// dive it comes out of its pipe heading for the centre of the room. It comes out here of the pipe at
        /// (15, 10), where a heading into the positive quadrant would lead away from the centre.</summary>
        [Fact]
        public void JungleBossInPhase1ResurfacesHeadingForTheCentre()
        {
            bool unlocked = GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked;
            int lives = GlobalDatas.Instance.CurrentDatas.BR_NbLives;
            GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = true;
            try
            {
                long log = Play.LogMark();
                ArcadeTests.EnterBossRush(_game);
                ((GameplayScreen)ScreenManager.CurrentScreen).GameOver();
                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is JungleBossScreen, 1200));
                var room = (JungleBossScreen)ScreenManager.CurrentScreen;
                Assert.True(_game.FramesUntil(() => room._boss != null && room._boss.AI.State == EnnemyState.Wander, 1200));
                JungleBossEnemy boss = room._boss;
                boss.HitByPlayer(boss.FloatLife * 0.4f);

                // Sunk into a pipe and moved, as Hide moves it, to the pipe it comes out of.
                Assert.True(_game.FramesUntil(() => boss.AI.State == EnnemyState.Think, 3000));
                Assert.Equal(1, boss.AI._current_phase);
                int pipe = room.PipesPositions.FindIndex(p => p.X > 0 && p.Y > 0);
                typeof(JungleBossAI).GetField("_pipe_index", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(boss.AI, pipe);
                boss.Position = room.PipesPositions[pipe];

                Assert.True(_game.FramesUntil(() => boss.AI.State == EnnemyState.Preparing, 1800));
                Vector3 from = room.PipesPositions[pipe];
                Assert.Equal(Math.Atan2(-from.Y, -from.X), boss.AI.Orientation, 3);
                Assert.Equal("", Play.ErrorsSince(log));
            }
            finally
            {
                Play.Leave(_game);
                BossRushScoreScreen.Boss1Time = 0f;
                GlobalDatas.Instance.CurrentDatas.BR_NbLives = lives;
                GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = unlocked;
            }
        }

        /// <summary>Boss rush's last room, Quantic's, as the fifth boss's win leads there (GameOver), with Fred
        /// brought in as the Quantic boss's AI does after its duel: Fred, killed, plays his death out and leaves the
        /// room, and the four laser bolts he put in the render manager's FX batch go with him.</summary>
        [Fact]
        public void DeadFredTakesHisLaserBoltsAway()
        {
            bool unlocked = GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked;
            int lives = GlobalDatas.Instance.CurrentDatas.BR_NbLives;
            GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = true;
            FieldInfo list = typeof(NorroLor.SPG_FXDrawableBatch).GetField("_bolt_list", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<int> bolts = () => ((IList)list.GetValue(RenderManager.Instance.FXBatch)).Count;
            try
            {
                long log = Play.LogMark();
                ArcadeTests.EnterBossRush(_game);
                _game.Frames(60);
                ItemChoiceScreen.BOSS_RUSH_LEVEL = 4;
                ((GameplayScreen)ScreenManager.CurrentScreen).GameOver();
                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is QuanticBossScreen, 1200));
                var room = (QuanticBossScreen)ScreenManager.CurrentScreen;
                _game.Frames(60);
                int before = bolts();
                room.InitializeFredMode();
                var fred = room.Enemies.OfType<FredBossEnemy>().Single();
                Assert.Equal(before + 4, bolts());

                fred.HitByPlayer(fred.FloatLife + 1);
                int frame = 0;
                Assert.True(_game.FramesUntil(() =>
                {
                    if (SP_Game.HUDManager.DialogBox.IsOpen && ++frame % 15 == 0)
                        _game.Press(Keys.Enter);
                    return !room.Enemies.Contains(fred);
                }, 3000));
                _game.Frames(30);
                Assert.Equal(before, bolts());
                Assert.Equal("", Play.ErrorsSince(log));
            }
            finally
            {
                Play.Leave(_game);
                BossRushScoreScreen.Boss5Time = 0f;
                GlobalDatas.Instance.CurrentDatas.BR_NbLives = lives;
                GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = unlocked;
            }
        }
    }
}
