/*
 * Runs an arcade room: a gameplay screen that drives a WaveManager and a BaseRoomWaves instance,
 * shows a wave progress bar, and ends the room when the player stands on the active exit gate.
 * Initialize loads static content and builds the two wave objects before the base screen
 * initializes, and AddToManagers then builds the HUD. Each Activity updates the wave objects
 * unless paused, runs the base screen, then sequences the intro dialog, the music and the progress
 * bar. Destroy tears down the enemy and bullet factories, the wave objects and the base screen,
 * and removes the HUD windows last.
 */
#region Using Statements
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Math;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FlatRedBall.Math.Geometry;
using IxnoVik.Factories;
using IxnoVik.HUD;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using IxnoVik.GlobalDataClasses;
using IxnoVik.GraphicEngine.DrawableBatches;
using IxnoVik.Locales;

#endregion

namespace IxnoVik.Screens
{
	public class ArcadeRoomScreen : GameplayScreen
	{
		/// <summary>
		/// One-shot flags: the intro dialog is launched once, and the music starts once, only after
		/// that dialog is no longer open.
		/// </summary>
		private bool _dialog_intro;
		private bool _music_launched;
		private HUD_Sprite _progress_bar;
		private HUD_Sprite _progress_bar_fill;
		private HUD_Sprite _progress_bar_text;

		private SPG_SpriteDrawableBatch _toasty_logo;
        public void CustomInitialize()
        {
            _dialog_intro = false;
            _music_launched = false;
            SP_Game.HUDManager.LoadTexture("InGame/Progression_Bar");
            SP_Game.HUDManager.LoadTexture("InGame/Progression_Bar_Fill");

            // The frame texture is stored in _progress_bar_fill and the fill texture in
            // _progress_bar; _progress_bar is the window whose HorizontalFill tracks wave
            // progress, and its depth is shifted by 5 relative to the frame.
            _progress_bar_fill = SP_Game.HUDManager.AddWindow("ProgressBar", "InGame/Progression_Bar", new Vector2(0.5f, 0.07f), true);
            _progress_bar = SP_Game.HUDManager.AddWindow("ProgressBarFill", "InGame/Progression_Bar_Fill", new Vector2(0.5f, 0.07f), true);
            _progress_bar.Depth -= 5;

            // Text window with an empty texture name carrying the done message; CustomActivity
            // opens it with a scale pulse when the exit gate activates.
            _progress_bar_text = SP_Game.HUDManager.AddWindow("ProgressText", "", new Vector2(0.5f, 0.06f));
            _progress_bar_text.ActiveTextPulsation = true;
            _progress_bar_text.TextCentered = true;
            _progress_bar_text.SetTextColor(255, 255, 255);
            _progress_bar_text.SetText(Strings.Progress_Bar_Done);
            _progress_bar_text.TextFontSize = 14;
            _progress_bar_text.Depth -= 100;

            RoomWaves.GenerateScoreLevels();
        }

		public void CustomActivity(bool firstTimeCalled)
		{
            // _intro_timer comes from the base screen; once it reaches zero the intro dialog is
            // launched a single time.
            if (!_dialog_intro && _intro_timer <= 0)
		    {
		        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "SurviveIntro", 0.0001f);
		        _dialog_intro = true;
		    }

            if (!_music_launched && _dialog_intro && !SP_Game.HUDManager.DialogBox.IsOpen)
		    {
                // The theme sound name is the stage name plus "Theme", so a stage "X" plays
                // "XTheme".
                SP_Game.AudioManager.PlaySound(GlobalDatas.Instance.CurrentStage + "Theme");
                SP_Game.AudioManager.PlaySound("RoomStart");
		        _music_launched = true;
		    }

		    if (_progress_bar != null)
		    {
                // Fill is the fraction of waves cleared: with 10 total waves and 4 left, 1 - 4/10
                // = 0.6.
                _progress_bar.HorizontalFill = 1f - ((float)WaveManager.NbWavesLeft / (float)WaveManager.NbTotalWaves);
		        // _done, a base-screen field, makes the completion pulse and text opening happen
		        // once, on the first frame the exit gate is active.
		        if (!_done && ExitGate.IsActive)
		        {
		            _progress_bar.DrawableBatch.MaxPulsation = 1.2;
		            _progress_bar.Pulsation = 2;
		            _progress_bar_text.AddScalePulsation(0.2F, 1, 1.2F);
		            _progress_bar_text.Open();
		            _done = true;
		        }
		    }
        }

	    public void CustomDestroy()
		{
		    // All three windows are created together, so _progress_bar alone guards removal;
		    // nulling it also makes CustomActivity skip the bar.
		    if (_progress_bar != null)
		    {
		        SP_Game.HUDManager.RemoveWindow(_progress_bar);
		        SP_Game.HUDManager.RemoveWindow(_progress_bar_fill);
		        SP_Game.HUDManager.RemoveWindow(_progress_bar_text);
		        _progress_bar = null;
                _progress_bar_fill = null;
		        _progress_bar_text = null;
		    }
		}

		private static void CustomLoadStaticContent(string contentManagerName)
		{

        }

        protected override void UpdateVictoryConditions()
        {
            // While the gate is active the player must stay on it: contact advances the exit
            // effect, and stepping off unconfirms the gate and resets _exit_timer to
            // RoomWaves.TimeToExitRoom, restarting the wait.
            if (ExitGate.IsActive && !_is_in_level_completed_screen)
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

        #region Screen methods

		public override void Initialize(bool addToManagers)
		{
		    // Static content is loaded and both wave objects exist before base.Initialize runs, so
		    // later lifecycle calls such as AddToManagersBottomUp and Activity find them set.
		    LoadStaticContent(ContentManagerName);
		    WaveManager = new WaveManager(ContentManagerName, false);
		    WaveManager.Name = "WaveManager";
		    mRoomWaves = new BaseRoomWaves(ContentManagerName, false);
		    mRoomWaves.Name = "mRoomWaves";
		    base.Initialize(addToManagers);
		}

		public override void AddToManagers()
        {
            base.AddToManagers();
            // The HUD is built after the base screen has registered with the managers.
            CustomInitialize();
        }

        public override void Activity(bool firstTimeCalled)
        {
            // While paused the waves and room logic are frozen but the base screen still runs;
            // CustomActivity is skipped once activity has finished.
            if (!IsPaused)
            {
                WaveManager.Activity();
                RoomWaves.Activity();
            }

            base.Activity(firstTimeCalled);
            if (!IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }
        }
        public override void Destroy()
        {
            DestructibleObjectFactory.Destroy();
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
            // The wave objects are destroyed after the factories and before the base screen; the
            // HUD windows go last in CustomDestroy.
            if (WaveManager != null)
            {
                WaveManager.Destroy();
            }
            if (RoomWaves != null)
            {
                RoomWaves.Destroy();
            }
            base.Destroy();
            CustomDestroy();
        }
        public override void PostInitialize()
        {
            base.PostInitialize();
            // Fixed camera for the room: 25 units below the origin on Y, 40 out on Z, with a
            // narrow 0.35 field of view.
            CameraPositionX = 0;
            CameraPositionY = -25;
            CameraPositionZ = 40;
            this.FieldOfView = 0.35f;
        }
        public override void AddToManagersBottomUp()
        {
            base.AddToManagersBottomUp();
            // Both wave objects are placed on the screen's layer after the base content.
            WaveManager.AddToManagers(mLayer);
            mRoomWaves.AddToManagers(mLayer);
        }
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            WaveManager.ConvertToManuallyUpdated();
            RoomWaves.ConvertToManuallyUpdated();
        }
        public static void LoadStaticContent(string contentManagerName)
        {
            // Loads content for the wave, room, score and exit-gate types before the screen's own
            // hook, which adds nothing.
            WaveManager.LoadStaticContent(contentManagerName);
            BaseRoomWaves.LoadStaticContent(contentManagerName);
            ScoreManager.LoadStaticContent(contentManagerName);
            ExitGate.LoadStaticContent(contentManagerName);
            CustomLoadStaticContent(contentManagerName);
        }
        #endregion
        /// <summary>
        /// Returns null for every member name.
        /// </summary>
        private object GetMember(string memberName)
        {
            return null;

        }





	}
}
