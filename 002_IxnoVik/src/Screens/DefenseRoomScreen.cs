/*
 * Runs a room where the player protects a set of objects while waves play, drawing a life gauge
 * over each protected object and a wave progress bar at the top of the screen. Initialize builds
 * the wave manager and room waves, and AddToManagersBottomUp places them on the screen layer.
 * AddToManagers then runs CustomInitialize, which reads those lists. Each frame, Activity advances
 * the waves when the game is not paused, and CustomActivity then drives the intro dialog, the
 * music, the progress bar, gauge placement and the animated "Fred" model. UpdateVictoryConditions
 * ends the game once nothing is left to defend, and Destroy tears down factories, entities and HUD
 * windows.
 */
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using IxnoVik.Entities;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using IxnoVik.Factories;
using IxnoVik.GlobalDataClasses;
using IxnoVik.HUD;
using IxnoVik.GraphicEngine;
using NorroLor;


namespace IxnoVik.Screens 
{
	public class DefenseRoomScreen : GameplayScreen
	{
		#region Attributes

		/// <summary>
		/// Paired gauge arrays, one slot per entry of ObjectToDefendList at setup; background and
		/// fill windows share an index, and slot i follows ObjectToDefend[i] each frame.
		/// </summary>
		private HUD_Sprite[] _objectives_life_gauges;
		private HUD_Sprite[] _objectives_life_bg_gauges;

		private SPG_ModelDrawableBatch _fred_drawable_batch;
		/// <summary>
		/// Bone transforms captured at setup so the arm swing in UpdateFred is rebuilt from the
		/// rest pose each frame instead of compounding.
		/// </summary>
		private Microsoft.Xna.Framework.Matrix _original_left_arm_transform;
		private Microsoft.Xna.Framework.Matrix _original_right_arm_transform;

		/// <summary>
		/// Set once the intro dialog has been launched; the music step waits on it.
		/// </summary>
		private bool _dialog_intro;
		private bool _music_launched;

		private HUD_Sprite _progress_bar;
		private HUD_Sprite _progress_bar_fill;
		private HUD_Sprite _progress_bar_text;

		#endregion

		#region Methodes

		public void CustomInitialize()
		{
			//ALLOCATE AND INIT.
			SP_Game.HUDManager.LoadTexture("Gauges/Defend_Gauge_Empty");
			SP_Game.HUDManager.LoadTexture("Gauges/Objectives_Gauge_Fill");
			
			// Sized once here; later frames hide slots whose index is past the current
			// ObjectToDefend count rather than resizing.
			_objectives_life_gauges = new HUD_Sprite[RoomWaves.ObjectToDefendList.Count];
			_objectives_life_bg_gauges = new HUD_Sprite[RoomWaves.ObjectToDefendList.Count];
			for (int i = 0; i < _objectives_life_gauges.Length; ++i)
			{
				_objectives_life_bg_gauges[i] = SP_Game.HUDManager.AddWindow("DefenseGaugeEmpty" + i, 
					"Gauges/Defend_Gauge_Empty", new Vector2(0.4f, 0.5f), false, false);
				_objectives_life_bg_gauges[i].Depth += 510.0f;
				// The fill window gets the background window's name as its last argument, and only
				// the background window is repositioned in CustomActivity. Its depth offset is 10
				// lower than the background's.
				_objectives_life_gauges[i] = SP_Game.HUDManager.AddWindow("DefenseGauge" + i,
					"Gauges/Objectives_Gauge_Fill", new Vector2(0.6f, 0.5f), false, false, "DefenseGaugeEmpty" + i);
				_objectives_life_gauges[i].Depth += 500;
				_objectives_life_gauges[i].AlphaMode = true;
			}

			// Only the first destructible object named "Fred" is captured; if none exists the
			// batch stays null and UpdateFred returns early.
			for( int i = 0; i < DestructibleObjectInstances.Count; ++i)
				if( DestructibleObjectInstances[i].Name.Equals("Fred"))
				{
					_fred_drawable_batch = DestructibleObjectInstances[i].DrawableBatch;
					_fred_drawable_batch.Scale_X = 1.5f;
					_fred_drawable_batch.Scale_Y = 1.5f;
					_fred_drawable_batch.Scale_Z = 1.5f;
					
					// Read after the scale change; both bone names must exist in the model or the
					// dictionary lookup throws.
					_original_left_arm_transform = _fred_drawable_batch.CurrentSPGModel.CurrentModel.Bones["Left_Arm"].Transform;
					_original_right_arm_transform = _fred_drawable_batch.CurrentSPGModel.CurrentModel.Bones["Right_Arm"].Transform;
					break;
				}
			

			//LAUNCH DIALOG
			_dialog_intro = false;
			_music_launched = false;

			//Charger la gui (ressort de la barre de progression)
			SP_Game.HUDManager.LoadTexture("InGame/Progression_Bar_Defense");
			SP_Game.HUDManager.LoadTexture("InGame/Progression_Bar_Fill");
			// _progress_bar_fill holds the window drawn with the defense bar texture.
			// _progress_bar holds the fill texture, sits 5 lower in depth, and is the window whose
			// HorizontalFill tracks waves.
			_progress_bar_fill = SP_Game.HUDManager.AddWindow("ProgressBar", "InGame/Progression_Bar_Defense",
				new Vector2(0.5f, 0.07f), true, false);

			_progress_bar = SP_Game.HUDManager.AddWindow("ProgressBarFill", "InGame/Progression_Bar_Fill",
				new Vector2(0.5f, 0.07f), true, false);
			_progress_bar.Depth -= 5.0f;
			//Générer le texte de la barre de progression
			_progress_bar_text = SP_Game.HUDManager.AddWindow("ProgressText", "",
				new Vector2(0.5f, 0.06f), false, false);
			_progress_bar_text.ActiveTextPulsation = true;
			_progress_bar_text.TextCentered = true;
			_progress_bar_text.SetTextColor(255, 255, 255);
			_progress_bar_text.SetText(Locales.Strings.Progress_Bar_Done);
			_progress_bar_text.TextFontSize = 14;
			_progress_bar_text.Depth -= 100;

			//Synchro du temps
			RoomWaves.GenerateScoreLevels();
		}

		public void CustomActivity(bool firstTimeCalled)
		{
			//DIALOGUE INTRO
			if(!_dialog_intro && _intro_timer <= 0)
			{
				for( int i = 0; i < _objectives_life_gauges.Length; ++i)
				{
					_objectives_life_bg_gauges[i].Visible = true;
					_objectives_life_gauges[i].Visible = true;
				}

				//SHOW DIALOG INTRO.
				SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "DefenseIntro",0.0001f);
				_dialog_intro = true;
			}
			//LAUNCH MUSIC
			if( !_music_launched && _dialog_intro && !SP_Game.HUDManager.DialogBox.IsOpen)
			{
				beginTime = (float)TimeManager.CurrentTime;
				SP_Game.AudioManager.PlaySound(GlobalDatas.Instance.CurrentStage + "Theme");
				SP_Game.AudioManager.PlaySound("RoomStart");
				
				_music_launched = true;
			}

			//UPDATE PROGRESS BAR
			if( _progress_bar != null)
			{
				// Fraction of waves completed: with 3 of 4 waves left, 1 - 3/4 = 0.25 of the bar
				// is filled.
				_progress_bar.HorizontalFill = 1.0f - ((float)WaveManager.NbWavesLeft / (float)WaveManager.NbTotalWaves);
				// On the first frame the exit gate is active, the bar pulses and the done text
				// opens; _done keeps this from repeating.
				if( !_done && ExitGate.IsActive)
				{
					_progress_bar.DrawableBatch.MaxPulsation = 1.2d;
					_progress_bar.Pulsation = 2.0f;
					_progress_bar_text.Open();
					_done = true;
				}
			}
			//UPDATE FRED DELTA POSITION
			UpdateFred(TimeManager.SecondDifference);

			//UPDATE HUD DES ZONES A PROTEGER
			for ( int i = 0; i < _objectives_life_gauges.Length; ++i)
			{
				// ObjectToDefend may hold fewer entries than at setup, and trailing gauges are
				// hidden. Because slots map by index, once an earlier object leaves the list,
				// later gauges follow the next remaining objects.
				if(i >= RoomWaves.ObjectToDefend.Count)
				{
					_objectives_life_gauges[i].Visible = false;
					_objectives_life_bg_gauges[i].Visible = false;
					continue;
				}

				int x = 0, y = 0;
				Vector3 point_projected = RoomWaves.ObjectToDefend[i].Position;
				Vector3 cam_pos = Renderer.Camera.Position;
				// When the camera has moved past the room's camera limits, the object's position
				// is shifted by the overshoot before projection; for example, camera X 12 with
				// CameraMaximumX 10 moves the point by +2 in X.
				if( cam_pos.X < RoomWaves.CameraMinimumX)
					point_projected.X += cam_pos.X - RoomWaves.CameraMinimumX;
				else if( cam_pos.X > RoomWaves.CameraMaximumX)
					point_projected.X += cam_pos.X - RoomWaves.CameraMaximumX;
				if( cam_pos.Y < RoomWaves.CameraMinimumY)
					point_projected.Y += cam_pos.Y - RoomWaves.CameraMinimumY;
				else if( cam_pos.Y > RoomWaves.CameraMaximumY)
					point_projected.Y += cam_pos.Y - RoomWaves.CameraMaximumY;

				// Projects to window pixel coordinates, with Z lifted by 1 so the gauge sits
				// slightly in front of the object.
				FlatRedBall.Math.MathFunctions.AbsoluteToWindow(
					point_projected.X,
					point_projected.Y,
					point_projected.Z + 1.0f, ref x, ref y,
					Renderer.Camera);

				_objectives_life_bg_gauges[i].RealPosition = new Vector3(x, y, 
					_objectives_life_bg_gauges[i].RealPosition.Z);

				// A zero MaxLife skips the division and leaves the fill as it was; otherwise Life
				// 30 of MaxLife 120 gives a fill of 0.25.
				if( RoomWaves.ObjectToDefend[i].MaxLife != 0.0f)
				{
					float value = ((float)RoomWaves.ObjectToDefend[i].Life / 
						(float)RoomWaves.ObjectToDefend[i].MaxLife);

					_objectives_life_gauges[i].HorizontalFill = value;
				}
			}

		}

		public void CustomDestroy()
		{
			//DESTROY HUD
			for( int i = 0; i < _objectives_life_gauges.Length; ++i)
			{
				SP_Game.HUDManager.RemoveWindow(_objectives_life_gauges[i]);
				_objectives_life_gauges[i] = null;
				SP_Game.HUDManager.RemoveWindow(_objectives_life_bg_gauges[i]);
				_objectives_life_bg_gauges[i] = null;
			}
			//DESTROY FRED DENDELION DRAWABLE
			if( _fred_drawable_batch != null)
			{
				// The batch belongs to the destructible object; the screen only removes it from
				// RenderManager and drops its reference.
				RenderManager.Instance.RemoveModel(_fred_drawable_batch);
				_fred_drawable_batch = null;
			}
			//DESTROY PROGESS BAR
			if( _progress_bar != null)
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

		private void UpdateFred(float delta_time)
		{
			// Without a captured model there is nothing to animate.
			if( _fred_drawable_batch == null || _fred_drawable_batch.CurrentSPGModel == null)
				return;

			// Bobs the model between 0.65 and 0.75 in Z.
			_fred_drawable_batch.Z = 0.05f * (float)Math.Cos( TimeManager.CurrentTime * 5.0f) + 0.7f;
			// Each arm swings between -1.5 and -0.5 radians around Y. The left arm uses cosine and
			// the right uses sine, so they move a quarter cycle apart. The rotation multiplies
			// ahead of the saved bone transform, so it is applied in the bone's own frame before
			// the rest pose.
			_fred_drawable_batch.CurrentSPGModel.ModelTransforms[1] = 
				(Matrix.CreateRotationY(-1.0f + 0.5f * (float) Math.Cos( (TimeManager.CurrentTime * 15.0f)))
				* _original_left_arm_transform);
			_fred_drawable_batch.CurrentSPGModel.ModelTransforms[2] = 
				(Matrix.CreateRotationY(-1.0f + 0.5f * (float) Math.Sin( (TimeManager.CurrentTime * 15.0f)))
				* _original_right_arm_transform);

		}

		protected override void UpdateVictoryConditions()
		{
			if( !_is_in_level_completed_screen)
			{
				// With nothing left to defend, the player's lives are zeroed before GameOver. This
				// check runs every frame until the completed-screen flag is set.
				if( RoomWaves.ObjectToDefend.Count <= 0)
				{
					PlayerInstance.NbLifes = 0;
					GameOver();
				}

				if( ExitGate.IsActive)
				{
					// The player must stay on the gate; stepping off unconfirms it and resets
					// _exit_timer to the full TimeToExitRoom.
					if( PlayerInstance.HitCollision.CollideAgainst(ExitGate.GateCollision))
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
		#endregion

		#region Screen life cycle

		public DefenseRoomScreen()
		{
		}

		public override void Initialize(bool addToManagers)
		{
			// Static content is loaded before the wave entities are constructed. Both are built
			// with false and are added to managers only in AddToManagersBottomUp.
			LoadStaticContent(ContentManagerName);
			WaveManager = new IxnoVik.Entities.WaveManagement.WaveManager(ContentManagerName, false);
			WaveManager.Name = "WaveManager";
			mRoomWaves = new BaseRoomWaves(ContentManagerName, false);
			mRoomWaves.Name = "mRoomWaves";
			base.Initialize(addToManagers);
		}

		public override void AddToManagers()
		{
			// CustomInitialize runs after base.AddToManagers, since it reads RoomWaves lists and
			// DestructibleObjectInstances.
			base.AddToManagers();
			CustomInitialize();
		}

		public override void Activity(bool firstTimeCalled)
		{
			// While paused, waves stop advancing but base activity still runs; CustomActivity is
			// skipped once IsActivityFinished.
			if( !IsPaused)
			{
				WaveManager.Activity();
				RoomWaves.Activity();
			}
			base.Activity(firstTimeCalled);
			if( !IsActivityFinished)
			{
				CustomActivity(firstTimeCalled);
			}
		}

		public override void Destroy()
		{
			// Static factory pools are emptied before the wave entities and the base screen are
			// destroyed; HUD and model cleanup runs last, in CustomDestroy.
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

			if( WaveManager != null)
			{
				WaveManager.Destroy();
			}
			if( RoomWaves != null)
			{
				RoomWaves.Destroy();
			}
			base.Destroy();
			CustomDestroy();
		}

		public override void PostInitialize()
		{
			base.PostInitialize();
			// Assigned after base.PostInitialize, so these camera values replace any it set.
			CameraPositionX = 0.0f;
			CameraPositionY = -25.0f;
			CameraPositionZ = 40.0f;
			FieldOfView = 0.35f;
		}

		public override void AddToManagersBottomUp()
		{
			base.AddToManagersBottomUp();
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
			IxnoVik.Entities.WaveManagement.WaveManager.LoadStaticContent(contentManagerName);
			BaseRoomWaves.LoadStaticContent(contentManagerName);
			IxnoVik.Entities.ScoreManager.LoadStaticContent(contentManagerName);
			IxnoVik.Entities.Decor.ExitGate.LoadStaticContent(contentManagerName);
			CustomLoadStaticContent(contentManagerName);
		}

		private object GetMember(string memberName)
		{
			return null;
		}

		#endregion
	}
}
