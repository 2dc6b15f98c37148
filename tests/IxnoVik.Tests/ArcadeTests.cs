using System;
using FlatRedBall.Input;
using IxnoVik.Entities.BonusActions;
using IxnoVik.Entities.Events;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class ArcadeTests
    {
        private readonly RunningGame _game;

        public ArcadeTests(RunningGame game)
        {
            _game = game;
        }

        /// <summary>
        /// Title ▸ Arcade ▸ room 1 (pointed at with the mouse, as the keyboard player does) ▸ build screen ▸ start.
        /// Room 1 opens once the stage 1 maze has been reached, which the game stores as a first score of 0.
        /// </summary>
        internal static void EnterArcadeRoom1(RunningGame game)
        {
            Play.Choose(game, SplashScreen.Mode.Arcade);
            Play.Wait(game, 0.3);
            // Room 1 is the top left one of the ring of rooms.
            Play.PointAt(game, 450f, 260f);
            game.Press(Keys.Enter);
            Assert.True(game.FramesUntil(() => ScreenManager.CurrentScreen is ItemChoiceScreen, 600));
            game.Frames(60);
            Assert.True(Play.IsShown("StartButton"));
            game.Press(Keys.Enter);
            Assert.True(game.FramesUntil(() => ScreenManager.CurrentScreen is ArcadeModeScreen, 600));
        }

        /// <summary>Title ▸ Boss rush ▸ build screen ▸ start: the first boss's room.</summary>
        internal static void EnterBossRush(RunningGame game)
        {
            Play.Choose(game, SplashScreen.Mode.BossRush);
            Assert.True(game.FramesUntil(() => ScreenManager.CurrentScreen is ItemChoiceScreen, 600));
            game.Frames(60);
            game.Press(Keys.Enter);
            Assert.True(game.FramesUntil(() => ScreenManager.CurrentScreen is FPPBossRoomScreen, 600));
        }

        [Fact]
        public void ArcadeRoom1RunsAfterTheBuildScreen()
        {
            int[] room1 = GlobalDatas.Instance.ArcadeDatas.ArcadeScores[0].Score;
            int kept = room1[0];
            room1[0] = 0;
            try
            {
                long log = Play.LogMark();
                EnterArcadeRoom1(_game);
                _game.Frames(180);

                var room = Assert.IsType<ArcadeModeScreen>(ScreenManager.CurrentScreen);
                Assert.Equal("", Play.ErrorsSince(log));
                Assert.True(ItemChoiceScreen.ARCADE_MODE);
                Assert.Equal("Stage1Room", GlobalDatas.Instance.NextRoom);
                Assert.True(room.PlayerInstance.NbLifes > 0);
                Assert.True(Play.IsShown("Score"));
                Assert.True(Play.IsShown("Countdown"));
            }
            finally
            {
                Play.Leave(_game);
                room1[0] = kept;
            }
        }

        /// <summary>Title ▸ Boss rush (shown once the credits have been reached) ▸ build screen ▸ start: the first
        /// boss, stage 1's, runs with the boss rush's lives.</summary>
        [Fact]
        public void BossRushStartsWithTheFirstBoss()
        {
            bool kept = GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked;
            GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = true;
            try
            {
                long log = Play.LogMark();
                EnterBossRush(_game);
                _game.Frames(180);

                var room = Assert.IsType<FPPBossRoomScreen>(ScreenManager.CurrentScreen);
                Assert.Equal("", Play.ErrorsSince(log));
                Assert.Equal(0, ItemChoiceScreen.BOSS_RUSH_LEVEL);
                Assert.Equal("Boss_Room", GlobalDatas.Instance.NextRoom);
                Assert.True(room.PlayerInstance.NbLifes > 0);
                Assert.True(Play.IsShown("Life7"));
                Assert.True(_game.FramesUntil(() => Play.IsShown("ProgressBar"), 600));
            }
            finally
            {
                Play.Leave(_game);
                GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = kept;
            }
        }

        /// <summary>In arcade room 1 (whose placeholder map has no air strike points, so the test gives it two), a
        /// napalm strike, the room's first, takes a slot without an object lock; a rock strike then locks the other.</summary>
        [Fact]
        public void ANapalmStrikeLeavesItsSlotUnlockedARockStrikeLocksIt()
        {
            int[] room1 = GlobalDatas.Instance.ArcadeDatas.ArcadeScores[0].Score;
            int kept = room1[0];
            room1[0] = 0;
            var slots = new[] { new AirStrike.AS_Position_State(new Vector3(-8, 8, 0)), new AirStrike.AS_Position_State(new Vector3(8, 8, 0)) };
            try
            {
                EnterArcadeRoom1(_game);
                _game.Frames(60);
                var room = Assert.IsType<ArcadeModeScreen>(ScreenManager.CurrentScreen);
                AirStrike.AirStrikePositions.AddRange(slots);

                room.LaunchAirstrike(AirStrike.AS_Type.Napalm);
                AirStrike.AS_Position_State napalm = Assert.Single(slots, s => s.Timer > 0);
                Assert.False(napalm.ObjectLock);

                room.LaunchAirstrike(AirStrike.AS_Type.Rock);
                Assert.True(Array.Find(slots, s => s != napalm).ObjectLock);
            }
            finally
            {
                Play.Leave(_game);
                room1[0] = kept;
                AirStrike.AirStrikePositions.RemoveAll(s => Array.IndexOf(slots, s) >= 0);
            }
        }

        /// <summary>In arcade room 1 with a multi-shot in the build (LB, first to unlock), frames run without the
        /// item being fired: no burst, so the power-steering kill window stays shut.</summary>
        [Fact]
        public void AMultiShotNotFiredOpensNoPowerSteeringWindow()
        {
            int[] room1 = GlobalDatas.Instance.ArcadeDatas.ArcadeScores[0].Score;
            int kept = room1[0];
            room1[0] = 0;
            GenericItem[] build = GlobalDatas.Instance.ArcadeChosenItemsArray;
            var keptBuild = (GenericItem[])build.Clone();
            try
            {
                // The build as a saved arcade build is read back (GlobalDatas.RefreshArcadeEquipment).
                Array.Clear(build, 0, build.Length);
                build[0] = GlobalDatas.Instance.CurrentDatas.GetItemByName("Equipment_Multi_Shoot");
                build[0].UnlockedIndex = 0;
                build[0].AssociatedButton = Xbox360GamePad.Button.LeftShoulder;
                EnterArcadeRoom1(_game);
                var room = Assert.IsType<ArcadeModeScreen>(ScreenManager.CurrentScreen);
                Assert.IsType<MultiShootItem>(Assert.Single(room.PlayerInstance.Inventory.ItemList));

                _game.Frames(120);

                Assert.Equal(0f, BA_PowerSteering.Timer);
            }
            finally
            {
                Play.Leave(_game);
                room1[0] = kept;
                Array.Copy(keptBuild, build, build.Length);
            }
        }

        /// <summary>A room the story has not reached yet (no score of its own) is refused: the title screen stays.</summary>
        [Fact]
        public void ArcadeRoomNotYetReachedIsRefused()
        {
            int[] room2 = GlobalDatas.Instance.ArcadeDatas.ArcadeScores[1].Score;
            int kept = room2[0];
            room2[0] = -1;
            try
            {
                Play.Choose(_game, SplashScreen.Mode.Arcade);
                Play.Wait(_game, 0.3);
                // Room 2 is the top one of the ring.
                Play.PointAt(_game, 640f, 150f);
                _game.Press(Keys.Enter);
                Play.Wait(_game, 1);

                Assert.IsType<SplashScreen>(ScreenManager.CurrentScreen);
                Assert.True(Play.IsShown("Back"));
            }
            finally
            {
                Play.Leave(_game);
                room2[0] = kept;
            }
        }

        /// <summary>Until the credits have been reached, the mode choice skips Boss rush: down from Arcade is
        /// Leaderboards.</summary>
        [Fact]
        public void BossRushIsSkippedWhileLocked()
        {
            bool kept = GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked;
            GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = false;
            try
            {
                Play.Highlight(_game, SplashScreen.Mode.Arcade);
                _game.Press(Keys.Down);

                Assert.Equal(SplashScreen.Mode.Leaderboards, SplashScreen._mode);
            }
            finally
            {
                Play.Leave(_game);
                GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = kept;
            }
        }
    }
}
