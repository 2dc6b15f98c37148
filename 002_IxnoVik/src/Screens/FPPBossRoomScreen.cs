/*
 * Runs a boss room in which the player's ship can only move left and right until the room is
 * cleared. Initialize loads the collision shapes and builds the wave objects, and AddToManagers
 * then runs CustomInitialize. CustomInitialize reads the room's wave list from XML, leaves the
 * WaveManager paused, and sets up the model, HUD and camera. Each frame, UpdateIntro steps through
 * a timed intro and unpauses the waves at the end of it. CustomActivity then handles loop music,
 * the progress bar, the rail collision and the game over caused by a falling enemy. When the exit
 * gate activates, _done is set, the side barriers move, and vertical movement is unlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Color = Microsoft.Xna.Framework.Color;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Audio;
using IxnoVik.Entities;
using IxnoVik.GlobalDataClasses;
using IxnoVik.HUD;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.BossEditor;
using IxnoVik.Factories;
using NorroLor;
using SP_Math = System.Math;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Matrix = Microsoft.Xna.Framework.Matrix;
using IxnoVik.GraphicEngine;
using IxnoVik.Entities.Bullets;
using IxnoVik.Locales;

namespace IxnoVik.Screens
{
	/// <summary>
	/// Gameplay screen for the boss room; shares static wave and sound state with the static
	/// PlaySpawnSound.
	/// </summary>
	public class FPPBossRoomScreen : GameplayScreen
	{
        /// <summary>
        /// Intro stages in the order UpdateIntro walks them. Done means the intro is over, and
        /// UpdateScenaricScenes waits for it.
        /// </summary>
        private enum FPPBossIntroState
        {
            Dark,
            Trap,
            Dialog_Sorry,
            Dialog_LightAndActive,
            GO,
            Done,
        }

        /// Fields ///
        private ShapeCollection PlayerOnlyCollisionFile;
        /// <summary>
        /// Points at the same ShapeCollection as PlayerOnlyCollisionFile; only the player is pushed
        /// out of these shapes, and CustomActivity moves its first two rectangles once the room is
        /// done.
        /// </summary>
        private ShapeCollection PlayerOnlyCollision;
        /// <summary>
        /// Speed at which inactive entries above y = -10 sink toward that line; PostInitialize sets
        /// it back to 10.
        /// </summary>
        public float XPDownSpeed = 10f;
        /// <summary>
        /// Holds the window that uses the fill texture, and its HorizontalFill tracks kill
        /// progress.
        /// </summary>
        private HUD_Sprite _progress_bar;
        private HUD_Sprite _progress_bar_fill;
        private HUD_Sprite _progress_bar_text;
        /// <summary>
        /// Static, so PlaySpawnSound can read it. It starts at 4 so that the first wave index seen
        /// after the intro counts as a change.
        /// </summary>
        static int _current_wave;
        private SPG_ModelDrawableBatch _fred_drawable_batch;
        private Matrix _original_left_arm_transform;
        private Matrix _original_right_arm_transform;
        private HUD_Sprite _black_screen;
        /// <summary>
        /// Current intro stage; it moves forward only in UpdateIntro.
        /// </summary>
        private FPPBossIntroState _intro_state;
        private SPG_MasterExploder _generator_explosion;
        /// <summary>
        /// Set when an enemy drops below the floor line, and LaunchLoseDialog then waits for the
        /// generator explosion.
        /// </summary>
        private bool _countdown_death;
        /// <summary>
        /// Cleared on each wave change, so PlaySpawnSound plays at most once per wave.
        /// </summary>
        static bool _spawn_sound_played;

        /// <summary>
        /// The three loop cues are created on first need and then only paused and resumed by
        /// RefreshLoopSound.
        /// </summary>
        private Cue _enemies_loop_1;
        private Cue _enemies_loop_2;
        private Cue _enemies_loop_3;
        /// <summary>
        /// Rail particle effect that plays through the fight and is stopped once the room is done.
        /// </summary>
        private SPG_ParticleHandler _electric_rail;
        
        /// Initialization ///

		public override void Initialize (bool addToManagers)
		{
			// Go through and load all content for the Screen just like
			// we do for entities.
			LoadStaticContent(ContentManagerName);

            // Loaded after LoadStaticContent, under the same content manager the screen uses.
            PlayerOnlyCollisionFile = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/screens/fppbossroomscreen/playeronlycollisionfile.shcx", ContentManagerName);
		
			PlayerOnlyCollision = PlayerOnlyCollisionFile;

			// Both wave objects are created but not added to managers; AddToManagersBottomUp adds
			// them.
			WaveManager = new IxnoVik.Entities.WaveManagement.WaveManager(ContentManagerName, false);
			WaveManager.Name = "WaveManager";
			mRoomWaves = new IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves(ContentManagerName, false);
			mRoomWaves.Name = "mRoomWaves";
			
			
			
			// The base initialization runs last, after the wave objects exist.
			base.Initialize(addToManagers);
		}

		public override void AddToManagers ()
		{
			base.AddToManagers();
            // Custom setup runs only after the base has added everything to managers, because it
            // uses RoomWaves, PlayerInstance and the HUD.
            CustomInitialize();
		}

		public override void Activity (bool firstTimeCalled)
		{
            #region Are we running?

            // Wave timing stops while the screen is paused.
            if (!IsPaused)
            {
                WaveManager.Activity();
                RoomWaves.Activity();
            }

            #endregion

            base.Activity(firstTimeCalled);

            // The room-specific frame logic is skipped once the base reports the screen's activity
            // as finished.
            if (!IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }
		}

		public override void Destroy ()
		{
			// After the Destroy method is called, Screens and Entities will
			// automatically remove themselves from the Engine (managers) if they are
			// in the Engine.  Just like how entities are added/removed from managers,
			// we must either call Destroy on a child object or manually remove it from
			// the Engine.
            #region Factories Destroy
            DestructibleObjectFactory.Destroy();
            // Every enemy and bullet factory is torn down before the waves and the screen itself.
            BaseEnemyFactory.Destroy();
            ArmoredChaseEnemyFactory.Destroy();
            BarrelFactory.Destroy();
            BigTetrominoFactory.Destroy();
            ButterflyEnemyFactory.Destroy();
            ChargeEnemyFactory.Destroy();
            ChaseEnemyFactory.Destroy();
            CrawlerDropEnemyFactory.Destroy();
            CrawlerEnemyFactory.Destroy();
            DislokEnemyFactory.Destroy();
            DodgeEnemyFactory.Destroy();
            EliteChaseEnemyFactory.Destroy();
            EMPBarrelFactory.Destroy();
            EMPDislokEnemyFactory.Destroy();
            EMPShootEnemyFactory.Destroy();
            EnergyEnemyFactory.Destroy();
            EvadeEnemyFactory.Destroy();
            ExplosionZoneEnemyFactory.Destroy();
            ExplosiveBarrelFactory.Destroy();
            GrapinEnemyFactory.Destroy();
            GuidedMissileEnemyFactory.Destroy();
            HidingTurretEnemyFactory.Destroy();
            IceBossFakeEnemyFactory.Destroy();
            KamikazeEnemyFactory.Destroy();
            MineEnemyFactory.Destroy();
            MissileLauncherEnemyFactory.Destroy();
            PounderEnemyFactory.Destroy();
            PowerUpEnemyFactory.Destroy();
            QuadraEnemyFactory.Destroy();
            RepairEnemyFactory.Destroy();
            SawEnemyFactory.Destroy();
            ScriptedTurretEnemyFactory.Destroy();
            ShieldedEnemyFactory.Destroy();
            ShooterEnemyFactory.Destroy();
            ShooterTripleEnemyFactory.Destroy();
            SI_BlocEnemyFactory.Destroy();
            SI_BombEnemyFactory.Destroy();
            SI_FreezeEnemyFactory.Destroy();
            SI_TurretEnemyFactory.Destroy();
            SlowBarrelFactory.Destroy();
            SnakeEnemyFactory.Destroy();
            SniperEnemyFactory.Destroy();
            SplitEnemyFactory.Destroy();
            StalactiteFactory.Destroy();
            TankerEnemyFactory.Destroy();
            TankerShootEnemyFactory.Destroy();
            TorchEnemyFactory.Destroy();
            TrapEnemyFactory.Destroy();
            TriangleEnemyFactory.Destroy();
            TurretEnemyFactory.Destroy();
            TwinEnemyFactory.Destroy();
            #endregion
            #region Bullet Factories Destroy
            GenericBulletFactory.Destroy();
            AntiShieldBulletFactory.Destroy();
            BaseBulletFactory.Destroy();
            BigBulletFactory.Destroy();
            BouncingBulletFactory.Destroy();
            EMPEnemyBulletFactory.Destroy();
            EnemyBulletFactory.Destroy();
            LaserBulletFactory.Destroy();
            MultiShootBulletFactory.Destroy();
            QuadrupleEnemyBulletFactory.Destroy();
            SingleEnemyBulletFactory.Destroy();
            SlowBulletFactory.Destroy();
            TankerEnemyBulletFactory.Destroy();
            TripleBulletFactory.Destroy();
            #endregion

            // Null checks cover a Destroy call that comes before Initialize created the wave
            // objects.
            if (WaveManager != null)
            {
                WaveManager.Destroy();
            }
            if (RoomWaves != null)
            {
                RoomWaves.Destroy();
            }

            // The argument is true unless the content manager is named "Global".
            PlayerOnlyCollisionFile.RemoveFromManagers(ContentManagerName != "Global");
            base.Destroy();
            // Custom cleanup (model, HUD windows, cue references) runs after the base Destroy.
            CustomDestroy();
		}

        public override void PostInitialize()
        {
            base.PostInitialize();

            // Camera offset from the player and the field of view for this room. In the no-dialog
            // start, for example, the player at y = -10 gives a camera y target of -48 before
            // clamping.
            CameraPositionX = 0f;
            CameraPositionY = -38f;
            CameraPositionZ = 46f;
            FieldOfView = 0.35f;
            XPDownSpeed = 10f;
        }

		public override void AddToManagersBottomUp ()
		{
			base.AddToManagersBottomUp();
			
			// All shapes and wave objects go onto the screen's layer.
			PlayerOnlyCollisionFile.AddToManagers(base.mLayer);
			WaveManager.AddToManagers(base.mLayer);
			mRoomWaves.AddToManagers(base.mLayer);
		}

		public override void ConvertToManuallyUpdated ()
		{
			base.ConvertToManuallyUpdated();
			
			WaveManager.ConvertToManuallyUpdated();
			RoomWaves.ConvertToManuallyUpdated();
		}
		
		// Called when starting a new screen initially or restarting an old Screen.
		public static void LoadStaticContent (string contentManagerName)
		{
			// Go through and load any content needed for this Screen.
            IxnoVik.Entities.WaveManagement.WaveManager.LoadStaticContent(contentManagerName);
            // Static content for the wave objects, the exit gate and the score manager is loaded
            // before the custom static load.
            IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves.LoadStaticContent(contentManagerName);
            IxnoVik.Entities.Decor.ExitGate.LoadStaticContent(contentManagerName);
            IxnoVik.Entities.ScoreManager.LoadStaticContent(contentManagerName);

            CustomLoadStaticContent(contentManagerName);
		}
		
		/// <summary>
		/// The switch has no cases, so any member name returns null.
		/// </summary>
		private object GetMember(string memberName)
		{
			switch(memberName)
			{
			}
			return null;
		}

        /// Personnalized Methods ///

        public void CustomInitialize()
        {
            #region Base Date Setting
            // The sentinel 4 makes UpdateScenaricScenes treat the first wave index it reads as
            // new.
            _current_wave = 4;
            // The rail barriers collide but are not drawn.
            PlayerOnlyCollision.Visible = false;
            _spawn_sound_played = false;
            #endregion
            #region Wave Setting
            // Load Waves
            Stream waves_file = GameplayScreen._maps_content.GetFileStream(@"Maps\Stage1Screen\" + RoomWaves.RoomName + @"\Waves.BOS");
            XmlSerializer waves_serializer = new XmlSerializer(typeof(SI_BossWaves));
            // The XML is read as SI_BossWaves and closed straight after.
            SI_BossWaves boss_waves = (SI_BossWaves)waves_serializer.Deserialize(waves_file);
            waves_file.Close();

            // Wave Creation
            RoomWaves.Waves.Clear();
            for (int i = 0; i < boss_waves.Waves.Count; ++i)
            {
                SI_WaveDatas boss_wave = boss_waves.Waves[i];

                // Entries of type None are skipped, so only real spawns become waves.
                if (boss_wave.Type != IxnoVik.BossEditor.EnemyType.None)
                {
                    Wave wave = new Wave();
                    wave.SpawnLocation = boss_wave.SpawnLocation;
                    wave.SpawnTime = boss_wave.SpawnTime;
                    wave.WaveIndex = boss_wave.WaveIndex;
                    wave.EnemyType = boss_wave.EnemyType;
                    // Each wave spawns exactly one enemy.
                    wave.NbEnemiesSpawned = 1;
                    RoomWaves.Waves.Add(wave);
                } 
            }

            // The manager is reset, given the new waves, spawn points, wander zone and player, and
            // held paused until the intro reaches Dialog_LightAndActive.
            WaveManager.Clear();
            WaveManager.InitValues(RoomWaves.Waves, SpawnLocations, WanderZone, PlayerInstance);
            WaveManager.Pause = true;
            #endregion
            #region Graphics Setting
            // The Fred model is not created on Stage7Screen, and UpdateFred then does nothing.
            if(GlobalDatas.Instance.CurrentStage != "Stage7Screen")
            {
                _fred_drawable_batch = RenderManager.Instance.AddModel("Models/Fred/Fred", RenderManager.MaterialType.NormalMap, new Vector3(16f, -11f, 1f), new Vector3(0, 0, 0), new Vector3(1));
                _fred_drawable_batch.Scale_X = 1.5f;
                _fred_drawable_batch.Scale_Y = 1.5f;
                _fred_drawable_batch.Scale_Z = 1.5f;
                // The bind-pose arm transforms are saved so that UpdateFred can rebuild each arm
                // from them every frame instead of compounding rotations.
                _original_left_arm_transform = _fred_drawable_batch.CurrentSPGModel.CurrentModel.Bones["Left_Arm"].Transform;
                _original_right_arm_transform = _fred_drawable_batch.CurrentSPGModel.CurrentModel.Bones["Right_Arm"].Transform;
            }
            // Explosion that plays when an enemy falls through the floor; LaunchLoseDialog waits
            // for IsFinished.
            _generator_explosion = new SPG_MasterExploder(new Vector2(-12, -20), new Vector2(12, 20), 3, 1f, 0.35f, 2f);
            _generator_explosion.SaveSettings = true;
            SP_Game.HUDManager.LoadTexture("InGame/BlackScreen");
            // The black window is hidden again in UpdateIntro's Dialog_LightAndActive step.
            _black_screen = SP_Game.HUDManager.AddWindow("BlackScreen", "InGame/BlackScreen", new Vector2(0.5f), !_no_dialog, false, "");
            _black_screen.Scale = new Vector2(10f);
            _black_screen.Depth += 75f;
            #endregion
            #region Camera Setting
            // Without dialogs the intro skips ahead to Dialog_LightAndActive, and the camera is
            // placed at once. Each axis is the player's position plus the offset, clamped between
            // the room's minimum and maximum.
            if (_no_dialog)
            {
                PlayerInstance.Y = -10f;
                _intro_state = FPPBossIntroState.Dialog_LightAndActive;
                FlatRedBall.Graphics.Renderer.Camera.Position = new Vector3(SP_Math.Min(SP_Math.Max(RoomWaves.CameraMinimumX, PlayerInstance.X + CameraPositionX), RoomWaves.CameraMaximumX),
                                             SP_Math.Min(SP_Math.Max(RoomWaves.CameraMinimumY, PlayerInstance.Y + CameraPositionY), RoomWaves.CameraMaximumY),
                                             CameraPositionZ);
            }
            else
            {
                // With dialogs the room stays dark for 1.5 s before the first line.
                _intro_state = FPPBossIntroState.Dark;
                _intro_timer = 1.5f;
            }

            // The camera bounds are applied in both cases.
            FlatRedBall.Graphics.Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX;
            FlatRedBall.Graphics.Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX;
            FlatRedBall.Graphics.Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY;
            FlatRedBall.Graphics.Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY;
            #endregion

            _countdown_death = false;

            // Static instance lists for these enemy types are reset so nothing is carried over
            // from an earlier room.
            Entities.Enemies.SI_BlocEnemy.InitInstances();
            Entities.Enemies.SI_TurretEnemy.InitInstances();

            PreloadEnemies();

            // An EMP wave model is added to PreloadModels at x = 100.
            PreloadModels.Add(RenderManager.Instance.AddModel("Models/Weapons/EMP_Wave", RenderManager.MaterialType.Default, new Vector3(100f, 0f, 0f), Vector3.Zero, Vector3.Zero));

            SP_Game.HUDManager.LoadTexture("InGame/Progression_Bar_Boss");
            SP_Game.HUDManager.LoadTexture("InGame/Progression_Bar_Fill");
            // The window named ProgressBar uses the boss frame texture and is kept in
            // _progress_bar_fill. The fill texture goes into _progress_bar, with its depth lowered
            // by 5.
            _progress_bar_fill = SP_Game.HUDManager.AddWindow("ProgressBar", "InGame/Progression_Bar_Boss", new Vector2(0.5f, 0.07f), false, false, null);
            _progress_bar = SP_Game.HUDManager.AddWindow("ProgressBarFill", "InGame/Progression_Bar_Fill", new Vector2(0.5f, 0.07f), false, false, null);
            _progress_bar.Depth -= 5f;
            // The text window shows the "done" string and is opened only when the exit gate
            // activates.
            _progress_bar_text = SP_Game.HUDManager.AddWindow("ProgressText", "", new Vector2(0.5f, 0.06f), false, false, null);
            _progress_bar_text.ActiveTextPulsation = true;
            _progress_bar_text.TextCentered = true;
            _progress_bar_text.SetTextColor(255, 255, 255);
            _progress_bar_text.SetText(Strings.Progress_Bar_Done);
            _progress_bar_text.TextFontSize = 14;
            _progress_bar_text.Depth -= 100f;

            // The modifier is static, so it is reset here. UpdateScenaricScenes raises it on wave
            // 2 and lowers it again on wave 3.
            Entities.AI.SpaceInvaderAI.Modifier = 1f;

            if (ExitGate != null)
            {
                ExitGate.Position = new Vector3(12f, -10f, 0f);
            }

            _electric_rail = RenderManager.Instance.AddParticlesSystem("ElectricRail", new Vector3(0f, -10.5f, 0.1f));
            _electric_rail.Play(new Vector3(0f, -10.5f, 0.1f));

            // The player starts on the rail line at y = -10, the same line that inactive entries
            // sink to.
            PlayerInstance.Position.Y = -10f;

            // Static flag for the whole gameplay screen family.
            GameplayScreen.IsBossMode = true;
        }

        public void CustomActivity(bool firstTimeCalled)
        {
            RefreshLoopSound();

            if (_progress_bar != null)
            {
                // Kills divided by total waves; with one enemy per wave, 3 kills out of 12 waves
                // fills the bar to 0.25.
                _progress_bar.HorizontalFill = ((float)GlobalDatas.Instance.NbEnemiesDestroyed / WaveManager.NbTotalWaves);
                // Runs once, on the first frame the exit gate is active. It pulses the bar, shows
                // the text, stops the rail, and moves the two barrier rectangles to x = -18 and x
                // = 17.5.
                if (!_done && ExitGate.IsActive)
                {
                    _progress_bar.DrawableBatch.MaxPulsation = 1.2;
                    _progress_bar.Pulsation = 2f;
                    _progress_bar_text.Open();
                    _done = true;
                    _electric_rail.Stop();
                    PlayerOnlyCollision.AxisAlignedRectangles[0].Position = new Vector3(-18f, -10f, 0f);
                    PlayerOnlyCollision.AxisAlignedRectangles[1].Position = new Vector3(17.5f, -10f, 0f);
                }
            }

            // With masses 0 and 1, only the player is pushed out of the barrier shapes, and the
            // shapes stay in place.
            PlayerInstance.PlayerCollision.CollideAgainstMove(PlayerOnlyCollision, 0f, 1f);

            for (int i = 0; i < Enemies.Count; ++i)
            {
                if (Enemies[i].IsActive)
                {
                    // An active enemy below y = -11.5 ends the game. Time is set back to normal
                    // speed, the generator blows up, lives drop to 0, and the screen pauses before
                    // GameOver.
                    if(Enemies[i].Y < -11.5f)
                    {
                        FlatRedBall.TimeManager.TimeFactor = 1d;
                        _generator_explosion.Launch();
                        Enemies[i].Explode(true);
                        _countdown_death = true;
                        PlayerInstance.NbLifes = 0;
                        if (!ScreenManager.CurrentScreen.IsPaused)
                        {
                            ScreenManager.CurrentScreen.Pause(true);
                        }
                        GameOver();
                        // Only the first enemy found past the line is handled in a frame.
                        break;
                    }
                }
                else
                {
                    // Inactive entries above y = -10 sink at XPDownSpeed and stop once they reach
                    // the line.
                    if (Enemies[i].Y > -10f)
                    {
                        Enemies[i].YVelocity = -XPDownSpeed;
                    }
                    else
                    {
                        Enemies[i].YVelocity = 0f;
                    }
                }
            }

            // Wave scenes are checked before Fred is animated, once per frame.
            UpdateScenaricScenes();
            UpdateFred(TimeManager.SecondDifference);
        }

        private void RefreshLoopSound()
        {
            // The loops play only when at least one enemy is active, the screen isn't paused and
            // no active enemy is EMP; otherwise all three are paused.
            bool found_enemy = false;
            bool emp = false;

            for (int i = 0; i < EnemyInstances.Count; ++i)
            {
                if (EnemyInstances[i].IsActive)
                {
                    emp |= EnemyInstances[i].IsEmp;
                    found_enemy = true;
                }
            }

            if (found_enemy && !IsPaused && !emp)
            {
                // Each cue is started lazily the first time enemies appear, and then kept.
                if (_enemies_loop_1 == null)
                {
                    _enemies_loop_1 = SP_Game.AudioManager.PlayLoopSound("Boss_01_Loop01_01");
                }

                if (_enemies_loop_2 == null)
                {
                    _enemies_loop_2 = SP_Game.AudioManager.PlayLoopSound("Boss_01_Loop02_01");
                }

                if (_enemies_loop_3 == null)
                {
                    _enemies_loop_3 = SP_Game.AudioManager.PlayLoopSound("Boss_01_Loop_02_Fast_01");
                }

                // A modifier above 1 (wave 2) swaps loop 2 for the fast loop 3. Loop 1 keeps
                // playing in both modes.
                if (Entities.AI.SpaceInvaderAI.Modifier > 1f)
                {
                    if (_enemies_loop_2 != null && !_enemies_loop_2.IsPaused)
                    {
                        _enemies_loop_2.Pause();
                    }
                    if (_enemies_loop_1.IsPaused)
                    {
                        _enemies_loop_1.Resume();
                    }
                    if (_enemies_loop_3.IsPaused)
                    {
                        _enemies_loop_3.Resume();
                    }
                }
                else
                {
                    if (_enemies_loop_3 != null && !_enemies_loop_3.IsPaused)
                    {
                        _enemies_loop_3.Pause();
                    }
                    if (_enemies_loop_1.IsPaused)
                    {
                        _enemies_loop_1.Resume();
                    }
                    if (_enemies_loop_2.IsPaused)
                    {
                        _enemies_loop_2.Resume();
                    }
                }
            }
            else
            {
                if (_enemies_loop_1 != null && !_enemies_loop_1.IsPaused)
                {
                    _enemies_loop_1.Pause();
                }
                if (_enemies_loop_2 != null && !_enemies_loop_2.IsPaused)
                {
                    _enemies_loop_2.Pause();
                }
                if (_enemies_loop_3 != null && !_enemies_loop_3.IsPaused)
                {
                    _enemies_loop_3.Pause();
                }
            }
        }

        /// <summary>
        /// After a fall-through death, the dialog waits until the generator explosion has finished,
        /// and a call before that launches nothing. Any other death launches it at once.
        /// </summary>
        protected override void LaunchLoseDialog()
        {
            if (_countdown_death)
            {
                if (_generator_explosion.IsFinished)
                {
                    SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "GameOver_NoFred", 0.05f);
                }
            }
            else
            {
                SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "GameOver_NoFred", 0.05f);
            }
        }

        /// <summary>
        /// Bobs and waves the Fred model; it does nothing when the model wasn't created.
        /// </summary>
        private void UpdateFred(float delta_time)
        {
            if (_fred_drawable_batch == null)
            {
                return;
            }

            // Height moves between 0.65 and 0.75 at 5 radians per second of game time.
            _fred_drawable_batch.Z = 0.05f * (float)System.Math.Cos(TimeManager.CurrentTime * 5) + 0.7f;

            // Left Arm
            _fred_drawable_batch.CurrentSPGModel.ModelTransforms[1] = Matrix.CreateRotationY(-1f + 0.5f * (float)System.Math.Cos(TimeManager.CurrentTime * 15)) * _original_left_arm_transform;

            // Right Arm
            _fred_drawable_batch.CurrentSPGModel.ModelTransforms[2] = Matrix.CreateRotationY(-1f + 0.5f * (float)System.Math.Sin(TimeManager.CurrentTime * 15)) * _original_right_arm_transform;

        }

        /// <summary>
        /// Runs wave-specific scenes once each time the wave index changes, and only after the
        /// intro has ended.
        /// </summary>
        private void UpdateScenaricScenes()
        {
            // Nothing happens while the wave is unchanged, while the intro timer is still
            // positive, or before the intro is Done.
            if (_current_wave == WaveManager.WaveIndex || _intro_timer > 0f || _intro_state != FPPBossIntroState.Done)
            {
                return;
            }
            else
            {
                switch (WaveManager.WaveIndex)
                {
                    case 1:
                        if (!_no_dialog)
                        {
                            SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "FPPBoss_1", 0.0001f);
                        }
                        break;
                    case 2:
                        if (!_no_dialog)
                        {
                            SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "FPPBoss_2", 0.0001f);
                        }
                        // Wave 2 doubles the modifier, which also switches the music to the fast
                        // loop; wave 3 sets it back to 1.
                        Entities.AI.SpaceInvaderAI.Modifier = 2f;
                        break;
                    case 3:
                        if (!_no_dialog)
                        {
                            SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "FPPBoss_3", 0.0001f);
                        }
                        Entities.AI.SpaceInvaderAI.Modifier = 1f;
                        break;
                }
            }
            // The wave is recorded and the spawn sound is re-armed for it.
            _current_wave = WaveManager.WaveIndex;
            _spawn_sound_played = false;
        }

        /// <summary>
        /// Static, so it can be called without an instance. Wave 0 gets the intro appear sound, and
        /// any later wave gets the in-game one.
        /// </summary>
        public static void PlaySpawnSound()
        {
            if (!_spawn_sound_played)
            {
                if (_current_wave == 0)
                {
                    SP_Game.AudioManager.PlaySound("Boss_01_Intro_Appear_01");
                }
                else
                {
                    SP_Game.AudioManager.PlaySound("Boss_01_Ingame_Appear_01");
                }
                _spawn_sound_played = true;
            }
        }

        /// <summary>
        /// Timed intro: each stage acts when the timer reaches 0, sets the next stage and reloads
        /// the timer. Counting unpaused time only, 1.5 + 0.5 + 0.5 + 0.5 = 3 s pass before the
        /// waves unpause.
        /// </summary>
        protected override void UpdateIntro()
        {
            // Once Done with the timer below zero, the intro does no more work.
            if (_intro_timer < 0f && _intro_state == FPPBossIntroState.Done)
            {
                return;
            }

            if (!IsPaused)
            {
                // The countdown stops while the screen is paused.
                _intro_timer -= TimeManager.SecondDifference;
            }

            if (_intro_timer <= 0f)
            {
                switch (_intro_state)
                {
                    case FPPBossIntroState.Dark:
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "FPPBoss_Intro1", 0.0001f);
                        _intro_state = FPPBossIntroState.Trap;
                        _intro_timer = 0.5f;
                        break;
                    case FPPBossIntroState.Trap:
                        SP_Game.AudioManager.PlaySound("ItemUnlock");
                        _intro_state = FPPBossIntroState.Dialog_Sorry;
                        _intro_timer = 0.5f;
                        break;
                    case FPPBossIntroState.Dialog_Sorry:
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "FPPBoss_Intro2", 0.0001f);
                        SP_Game.AudioManager.PlaySound("ItemUnlock");
                        _intro_timer = 0.5f;
                        _intro_state = FPPBossIntroState.Dialog_LightAndActive;
                        break;
                    case FPPBossIntroState.Dialog_LightAndActive:
                        // Dialogs 3 and 4 are queued together; the light, the black screen and the
                        // wave unpause happen even without dialogs.
                        if (!_no_dialog)
                        {
                            List<string> aew = new List<string>(2);
                            aew.Add("FPPBoss_Intro3");
                            aew.Add("FPPBoss_Intro4");
                            SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", aew, 0.0001f);
                        }
                        SP_Game.AudioManager.PlaySound("Boss_01_Intro_LightOn_01");
                        _black_screen.Visible = false;
                        _intro_state = FPPBossIntroState.GO;
                        WaveManager.Pause = false;
                        break;
                    // GO doesn't reload the timer, so it is checked every frame until the dialog
                    // box closes. Only then do the progress bar and the music start.
                    case FPPBossIntroState.GO:
                        if (!SP_Game.HUDManager.DialogBox.IsOpen)
                        {
                            SP_Game.HUDManager.OpenWindow("ProgressBar");
                            _progress_bar.Open();
                            SP_Game.AudioManager.PlaySound("Stage1Boss");
                            SP_Game.AudioManager.PlaySound("RoomStart");
                            _intro_state = FPPBossIntroState.Done;
                        }
                        break;

                }
            }
        }
		
        /// The rest ///
        public void CustomDestroy()
        {
            // Drops the explosion and removes the model and every HUD window, nulling each so a
            // repeat call skips it.
            _generator_explosion = null;

            #region Graphics Destroy
            if (_fred_drawable_batch != null)
            {
                RenderManager.Instance.RemoveModel(_fred_drawable_batch);
                _fred_drawable_batch = null;
            }
            if (_progress_bar != null)
            {
                SP_Game.HUDManager.RemoveWindow(_progress_bar);
                SP_Game.HUDManager.RemoveWindow(_progress_bar_fill);
                SP_Game.HUDManager.RemoveWindow(_progress_bar_text);
                _progress_bar = null;
                _progress_bar_fill = null;
                _progress_bar_text = null;
            }
            if (_black_screen != null)
            {
                SP_Game.HUDManager.RemoveWindow(_black_screen);
                _black_screen = null;
            }
            if (_enemies_loop_1 != null)
            {
                _enemies_loop_1 = null;
            }
            if (_enemies_loop_2 != null)
            {
                _enemies_loop_2 = null;
            }
            if (_enemies_loop_3 != null)
            {
                _enemies_loop_3 = null;
            }
            #endregion
        }

        // Static Content
        private static void CustomLoadStaticContent(string contentManagerName)
        {}

        /// <summary>
        /// Clearing all waves and enemies activates the gate. Standing on the gate runs the exit
        /// effect, and stepping off cancels it and restarts the exit timer at
        /// RoomWaves.TimeToExitRoom.
        /// </summary>
        protected override void UpdateVictoryConditions()
        {
            if (!_is_in_level_completed_screen)
            {
                if (!this.ExitGate.IsActive)
                {
                    if (WaveManager.NbWavesLeft == 0 && Enemies.Count == 0)
                    {
                        ExitGate.Activate();
                    }
                }
                else
                {
                    if (PlayerInstance.HitCollision.CollideAgainst(ExitGate.GateCollision))
                    {
                        UpdateExitEffect();
                    }
                    else
                    {
                        ExitGate.UnConfirm();
                        _exit_timer = RoomWaves.TimeToExitRoom;
                    }
                }
            }
        }

        /// <summary>
        /// Sealed and empty, so this screen runs no spawner-mode step and subclasses can't add one.
        /// </summary>
        protected sealed override void UpdateSpawnerMode()
        {
        }

        /// <summary>
        /// Only active enemies are tested against bullets and the player. Enemies in Loot mode are
        /// picked up, pulled toward the player, or stopped.
        /// </summary>
        protected sealed override void UpdateEnemiesCollisions()
        {
            for (int i = 0; i < EnemyInstances.Count; ++i)
            {
                BaseEnemy current_enemy = EnemyInstances[i];

                if (current_enemy.IsActive)
                {
                    for (int j = 0; j < BulletInstances.Count; ++j)
                    {
                        GenericBullet current_bullet = BulletInstances[j];

                        // Each bullet decides for itself whether it hits this enemy.
                        current_bullet.ManageCollision(current_enemy, PlayerInstance);
                    }

                    if (PlayerInstance.IsActive && PlayerInstance.HitCollision.CollideAgainst(current_enemy.Collision))
                    {
                        // Touching an enemy hurts it by the player's collision fire power, and
                        // GotHit returning true ends the game.
                        current_enemy.HitByPlayer(PlayerInstance.CollisionFirePower);
                        if (PlayerInstance.GotHit())
                        {
                            GameOver();
                        }
                    }
                }
                else if (current_enemy.CurrentMode == BaseEnemy.EnemyMode.Loot)
                {
                    if (PlayerInstance.PlayerCollision.CollideAgainst(current_enemy.Loot.Collision))
                    {
                        current_enemy.Loot.PickedUp(PlayerInstance);
                    }

                    // Loot with XP is pulled while inside the attract circle, or anywhere while
                    // the energizer is on.
                    if (PlayerInstance.PlayerAttractCircle.CollideAgainst(current_enemy.Loot.Collision) || _energizer_active)
                    {
                        if (current_enemy.Loot.XPReward > 0)
                        {
                            Vector3 direction = current_enemy.Position - PlayerInstance.PlayerCollision.Circles[0].Position;
                            float distance = direction.Length();
                            direction.Normalize();

                            // A zero distance skips the entry, so the division below never sees
                            // zero.
                            if (distance == 0)
                                continue;

                            if (_energizer_active)
                            {
                                // The energizer pulls at a fixed speed, while the attract circle
                                // pulls at AttractXpPower / distance. With a power of 20, loot 4
                                // units away moves at 5, and it speeds up as it nears the player.
                                current_enemy.Velocity = -direction * IxnoVik.Entities.ItemManagement.Items.EnergizerItem.WeightAttractPower;
                            }
                            else
                            {
                                current_enemy.Velocity = -direction * PlayerInstance.AttractXpPower / distance;
                            }
                            continue;
                        }
                    }

                    // Loot that isn't being pulled stops dead once its Z is at or below 0.70.
                    if (current_enemy.Z <= 0.70f)
                    {
                        current_enemy.Velocity = Vector3.Zero;
                        current_enemy.Acceleration = Vector3.Zero;
                    }
                }
            }
        }

        /// <summary>
        /// Gamepad control: the left stick past the dead zone drives acceleration and heading, and
        /// with the stick released the ship brakes.
        /// </summary>
        public sealed override void HandleInput()
        {            
            if (SP_Game.CustomInputManager.LeftStickMagnitude() > PlayerInstance.MovementDeadZone)
            {
                float acceleration = PlayerInstance.CurrentMovementSpeed;
                float inertia = PlayerInstance.CurrentInertia;

                PlayerInstance.XAcceleration = SP_Game.CustomInputManager.LeftStickPosition().X * acceleration;
                // Vertical stick input is ignored until the room is done, keeping the ship on the
                // rail.
                PlayerInstance.YAcceleration = _done ? SP_Game.CustomInputManager.LeftStickPosition().Y * acceleration : 0.0f;
                PlayerInstance.Drag = inertia;
                // The heading is the stick angle minus 90°, the same rule the keyboard path uses.
                PlayerInstance.RotationZ = SP_Game.CustomInputManager.LeftStickAngle() - MathHelper.PiOver2;
            }
            else
            {
                // Braking: acceleration opposes velocity, so a velocity of (2, 0, 0) gives (-10,
                // 0, 0).
                PlayerInstance.Acceleration = -5f * PlayerInstance.Velocity;
            }

            // The turret turns only while the right stick is moved and the ship model is loaded.
            if (SP_Game.CustomInputManager.RightStickMagnitude() > 0f && PlayerInstance.ShipModel.CurrentSPGModel != null)
            {
                PlayerInstance.TurretRotation = SP_Game.CustomInputManager.RightStickAngle();
            }

            PlayerInstance.IsShooting = SP_Game.CustomInputManager.RightStickMagnitude() > PlayerInstance.ShootDeadZone;
        }

        /// <summary>
        /// Keyboard control: a new press resets _key_timer, and the held keys sum into a direction
        /// that is normalized later.
        /// </summary>
        public sealed override void UpdateKeyboardMovement(Vector3 velocity)
        {
            Vector2 direction = Vector2.Zero;
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Up))
            {
                _key_timer = 0f;
            }
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Down))
            {
                _key_timer = 0f;
            }
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Left))
            {
                _key_timer = 0f;
            }
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Right))
            {
                _key_timer = 0f;
            }
            // Diagonals are counted twice: Up+Right gives (1,1) here and (2,2) after the Right
            // block, but normalizing leaves the same (0.707, 0.707). Left+Right alone cancel to
            // zero and brake.
            if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Up))
            {
                direction = new Vector2(0, 1f);
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Right))
                {
                    // Holding a diagonal resets the timer every frame, so while it is held the
                    // turn only moves 8 × frame time of the way toward the new direction each
                    // frame.
                    _key_timer = 0f;
                    direction += new Vector2(1, 0f);
                }
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Left))
                {
                    _key_timer = 0f;
                    direction += new Vector2(-1, 0f);
                }
            }
            else if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Down))
            {
                direction = new Vector2(0, -1f);
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Right))
                {
                    _key_timer = 0f;
                    direction += new Vector2(1, 0f);
                }
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Left))
                {
                    _key_timer = 0f;
                    direction += new Vector2(-1, 0f);
                }
            }
            if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Right))
            {
                direction += new Vector2(1, 0f);
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Up))
                {
                    _key_timer = 0f;
                    direction += new Vector2(0, 1);
                }
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Down))
                {
                    _key_timer = 0f;
                    direction += new Vector2(0, -1);
                }
            }
            if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Left))
            {
                direction += new Vector2(-1, 0f);
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Up))
                {
                    _key_timer = 0f;
                    direction += new Vector2(0, 1);
                }
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Down))
                {
                    _key_timer = 0f;
                    direction += new Vector2(0, -1);
                }
            }
            if (direction.LengthSquared() > 0)
            {
                // At 8 per second the timer reaches 1 after 0.125 s of holding a straight
                // direction.
                _key_timer += 8 * TimeManager.SecondDifference;
                // Fred mode snaps to the keys; otherwise the heading eases from the previous
                // direction.
                if (PlayerInstance.FredMode)
                {
                    _player_direction = direction;
                }
                else
                {
                    _player_direction = SPG_MathUtils.Vec2Lerp(_player_direction, direction, _key_timer);
                }
                _player_direction.Normalize();

                float acceleration = PlayerInstance.CurrentMovementSpeed;
                float inertia = PlayerInstance.CurrentInertia;

                PlayerInstance.XAcceleration = _player_direction.X * acceleration;
                // As with the stick, vertical movement stays locked until the room is done.
                PlayerInstance.YAcceleration = _done ? _player_direction.Y * acceleration : 0.0f;
                PlayerInstance.Drag = inertia;

                float angle = (float)SP_Math.Atan2((double)_player_direction.Y, (double)_player_direction.X);
                PlayerInstance.RotationZ = angle - MathHelper.PiOver2;
            }
            else
            {
                // With no keys held, the ship brakes against the velocity passed in, at 5 times
                // its size.
                PlayerInstance.Acceleration = -5f * velocity;
            }
        }
    }
}
