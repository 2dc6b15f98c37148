/*
 * Runs the volcano boss room. It builds the boss and the room's wave managers, finds the door
 * switches, doors and energy pylons placed in the level, and adds a HUD progress bar that follows
 * the boss's life. Open/CloseFloorDoor slide two model bones apart or together over about four
 * seconds; LaunchOpenDoor and LaunchCloseDoor reset their progress first. Each frame, Activity
 * runs the wave managers and then CustomActivity, which handles switch hits and boss-to-player
 * damage. The overridden collision, zone, camera and victory updates replace the base gameplay
 * rules for this room.
 */
#region

using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using IxnoVik.Entities;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.ItemManagement.Droppables;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using IxnoVik.Factories;
using IxnoVik.GlobalDataClasses;
using IxnoVik.GraphicEngine;
using IxnoVik.HUD;
using IxnoVik.Locales;

#endregion

namespace IxnoVik.Screens
{
	public class VolcanoBossScreen : GameplayScreen
	{

		/// <summary>
		/// Used only as the number of RemoveParticle calls made in CustomDestroy.
		/// </summary>
		private const int MAX_LAVA_EFFECT = 3;
		private VolcanoBossEnemy _boss = null;


		private List<ProgressiveDoorSwitch> _switch_list = null;
		private List<ProgressiveDoor> _door_list = null;

		/// <summary>
		/// When true, UpdateEnemiesCollisions returns at once and skips every bullet, enemy, player
		/// and loot check.
		/// </summary>
		private bool DontCheckCollision = false;
		/// <summary>
		/// Bone transforms of the two door circles, captured in AddAndInitBoss before any slide.
		/// Each door frame is computed from these, so the offsets never build up.
		/// </summary>
		private Matrix _original_transform_door_right;
		private Matrix _original_transform_door_left;
		/// <summary>
		/// Current slide distance of each door half, from 0 (closed) to 6.5 (open). The left half
		/// moves by -_translate and the right half by +_translate on X.
		/// </summary>
		private float _translate;
		/// <summary>
		/// Progress of the current open or close slide, clamped to the range 0 to 1.
		/// </summary>
		private float _floor_amount;

		private SPG_ParticleHandler _lava_spawn;


		/// <summary>
		/// Ensures the lava particles start only once per opening, at the halfway point.
		/// </summary>
		private bool _lava_play;
		private bool _is_in_slow_zone = false;

		private HUD_Sprite _progress_bar = null;
		private HUD_Sprite _progress_bar_fill = null;
		private HUD_Sprite _progress_bar_text = null;

		/// <summary>
		/// Initializes a new instance of the VolcanoBossScreen class.
		/// </summary>
		public VolcanoBossScreen()
		{
		}

		/// <summary>
		/// Static content is loaded before the wave managers are created, and both exist before
		/// base.Initialize runs.
		/// </summary>
		public override void Initialize(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			WaveManager = new WaveManager(ContentManagerName, false)
			{
				Name = "WaveManager"
			};
			mRoomWaves = new BaseRoomWaves(ContentManagerName, false)
			{
				Name = "mRoomWaves"
			};
			base.Initialize(addToManagers);
		}

		public override void AddToManagers()
		{
			base.AddToManagers();
			// Runs after the base has added its entities, because CustomInitialize reads
			// DecorInstances and DestructibleObjectInstances.
			CustomInitialize();
		}

		public override void Activity(bool firstTimeCalled)
		{
			// The wave managers are frozen while paused. The base activity still runs.
			if (!IsPaused)
			{
				WaveManager.Activity();
				RoomWaves.Activity();
			}

			base.Activity(firstTimeCalled);

			if (!IsActivityFinished)
			{
				// Once the screen's activity is finished, no boss logic runs, so nothing touches a
				// boss or HUD that may already be torn down.
				CustomActivity(firstTimeCalled);
			}
		}

		public override void Destroy()
		{
			// Every enemy, destructible and bullet factory is destroyed before the wave managers
			// and the base screen. CustomDestroy runs last.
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

			DestructibleObjectFactory.Destroy();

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
			// Camera offsets from the player. UpdateCameraPosition adds them to the player's
			// position and then scales by the zoom.
			CameraPositionX = 0f;
			CameraPositionY = -25f;
			CameraPositionZ = 40f;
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
			WaveManager.LoadStaticContent(contentManagerName);
			BaseRoomWaves.LoadStaticContent(contentManagerName);
			ExitGate.LoadStaticContent(contentManagerName);
			ScoreManager.LoadStaticContent(contentManagerName);
			CustomLoadStaticContent(contentManagerName);
		}

		private object GetMember(string memberName)
		{
			return null;
		}

		/// <summary>
		/// The boss is built, wired to the player and the level collisions, and added to Enemies.
		/// The door bones' rest transforms and all door and slow-zone state are then reset.
		/// </summary>
		private void AddAndInitBoss()
		{
			_boss = new VolcanoBossEnemy(ContentManagerName);
			_boss.Position = new Vector3(0, 0, -10f);
			// 45 degrees converted to radians: 45 × π/180 ≈ 0.785.
			_boss.RotationZ = 45f * (((float)Math.PI) / 180f);

			_boss.AI.Target = PlayerInstance;
			_boss.AI.WanderZone = this.WanderZone;
			_boss.Loot.Visible = false;
			_boss.AI.LevelCollision = this.LevelCollision;
			_boss.AI.LowLevelCollision = this.LowLevelCollision;
			// One Activity call before the boss is added to Enemies.
			_boss.Activity();
			Enemies.Add(_boss);

			_original_transform_door_right = BackgroundBatch.CurrentSPGModel.CurrentModel.Bones["Door_Circle_Right"].Transform;
			_original_transform_door_left = BackgroundBatch.CurrentSPGModel.CurrentModel.Bones["Door_Circle_Left"].Transform;
			_translate = 0f;
			_floor_amount = 0f;
			_is_in_slow_zone = false;
			DontCheckCollision = false;
		}

		public void CustomInitialize()
		{
			AddAndInitBoss();
			FreezePlayer();

			// Switches and doors are kept in DecorInstances order. That order decides which pair
			// goes with which boss phase: phase 1 uses index 0.
			_switch_list = new List<ProgressiveDoorSwitch>(3);
			_door_list = new List<ProgressiveDoor>(3);
			for (int i = 0; i < DecorInstances.Count; i++)
			{
				if (DecorInstances[i] is ProgressiveDoorSwitch)
				{
					_switch_list.Add((ProgressiveDoorSwitch)DecorInstances[i]);
				}
				if (DecorInstances[i] is ProgressiveDoor)
				{
					_door_list.Add((ProgressiveDoor)DecorInstances[i]);
				}
			}

			for (int i = 0; i < DestructibleObjectInstances.Count; i++)
			{
				if (DestructibleObjectInstances[i] == null)
				{
					continue;
				}
				// Pylons start dark, untouchable and give no XP until ActivatePylon. Their loot
				// spreads in X from -0.5 to 0.5 and in Y from -0.5 to 0.
				if (DestructibleObjectInstances[i].ModelName.Equals("Energy_Pylon"))
				{
					var destructible = DestructibleObjectInstances[i];
					destructible.AllowPopXp = false;
					destructible.CanBeTouch = false;
					destructible.LootHorizontal = new Vector2(-0.5f, 0.5f);
					destructible.LootVertical = new Vector2(-0.5f, 0);
					destructible.DrawableBatch.CurrentSPGModel.EnableSelfIllumeMap(false);
				}
				else
				{
					if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
					{
						// In Stage7Screen, every other destructible has its life doubled.
						DestructibleObjectInstances[i].Life *= 2;
					}
				}
			}

			_lava_spawn = RenderManager.Instance.AddParticlesSystem("LavaBoss", new Vector3(0, -1f, 0.25f));
			_lava_play = false;

			// PROGRESS BAR
			SP_Game.HUDManager.LoadTexture("InGame/Progression_Bar_Boss");
			SP_Game.HUDManager.LoadTexture("InGame/Health_Bar_Fill");
			// The window named "ProgressBar" holds the frame texture. _progress_bar holds the fill
			// texture, and its HorizontalFill tracks the boss's life.
			_progress_bar_fill = SP_Game.HUDManager.AddWindow("ProgressBar", "InGame/Progression_Bar_Boss", new Vector2(.5f, .07f));
			_progress_bar = SP_Game.HUDManager.AddWindow("ProgressBarFill", "InGame/Health_Bar_Fill", new Vector2(.5f, .07f));
			// The fill's depth is lowered by 5 and the text's by 100, which sets the three windows
			// at different depths.
			_progress_bar.Depth -= 5f;
			_progress_bar_text = SP_Game.HUDManager.AddWindow("ProgressText", "", new Vector2(.5f, .06f));
			_progress_bar_text.ActiveTextPulsation = true;
			_progress_bar_text.TextCentered = true;
			_progress_bar_text.SetTextColor(255, 255, 255);
			_progress_bar_text.SetText(Strings.Progress_Bar_Done);
			_progress_bar_text.TextFontSize = 14;
			_progress_bar_text.Depth -= 100f;

			DontUpdateCamera = false;
			GameplayScreen.IsBossMode = true;

			if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
			{
				RoomWaves.GenerateBossScoreLevel(3);
			}
		}

		/// <summary>
		/// Restarts the open slide from closed. OpenFloorDoor then advances it.
		/// </summary>
		public void LaunchOpenDoor()
		{
			_floor_amount = 0f;
			_translate = 0f;
			SP_Game.AudioManager.PlaySound("Boss_03_Intro_01");
		}

		/// <summary>
		/// Marks the doors as fully open (6.5) with zero progress and stops the lava, so
		/// CloseFloorDoor slides from open back to closed.
		/// </summary>
		public void LaunchCloseDoor()
		{
			_floor_amount = 0f;
			_lava_spawn.Stop();
			_translate = 6.5f;
		}

		public void ActivatePylon()
		{
			SP_Game.AudioManager.PlaySound("Boss_03_EnergyContainer_Start_01");

			// Only Energy_Pylon objects are touched. Null entries and other models are skipped.
			for (int i = 0; i < DestructibleObjectInstances.Count; i++)
			{
				if (DestructibleObjectInstances[i] == null || !DestructibleObjectInstances[i].ModelName.Equals("Energy_Pylon"))
				{
					continue;
				}
				var destructible = DestructibleObjectInstances[i];
				destructible.DrawableBatch.CurrentSPGModel.EnableSelfIllumeMap(true);
				destructible.AllowPopXp = true;
				destructible.CanBeTouch = true;
			}
		}

		/// <summary>
		/// Each call adds 0.25 per second of frame time, so a full slide takes 4 seconds. At 60 fps
		/// that is about 0.0042 per frame. At _floor_amount 0.5, _translate = Lerp(0, 6.5, 0.5) =
		/// 3.25. The call returns true once the slide is complete.
		/// </summary>
		public bool OpenFloorDoor()
		{
			_floor_amount += 0.25f * TimeManager.SecondDifference;
			if (_floor_amount >= 1f)
			{
				_floor_amount = 1f;
			}
			_translate = MathHelper.Lerp(0f, 6.5f, _floor_amount);
			// The translation multiplies the stored bone transform from the left. Under XNA's
			// row-vector order it is applied first, so the slide runs along each bone's own local
			// X axis.
			Matrix left_translation = Matrix.CreateTranslation(new Vector3(-_translate, 0f, 0f));
			Matrix right_translation = Matrix.CreateTranslation(new Vector3(_translate, 0f, 0f));
			BackgroundBatch.CurrentSPGModel.ModelTransforms[6] = right_translation * _original_transform_door_right;
			BackgroundBatch.CurrentSPGModel.ModelTransforms[7] = left_translation * _original_transform_door_left;

			// The lava starts the first frame progress passes 0.5, which is the doors half open.
			if (_floor_amount > 0.5f && !_lava_play)
			{
				_lava_spawn.Play();
				_lava_play = true;
			}

			return _floor_amount >= 1f;
		}

		/// <summary>
		/// The inverse of OpenFloorDoor: Lerp(6.5, 0, t) closes the doors over the same 4 seconds.
		/// </summary>
		public bool CloseFloorDoor()
		{
			_floor_amount += 0.25f * TimeManager.SecondDifference;
			if (_floor_amount >= 1f)
			{
				_floor_amount = 1f;
			}
			_translate = MathHelper.Lerp(6.5f, 0, _floor_amount);
			Matrix left_translation = Matrix.CreateTranslation(new Vector3(-_translate, 0f, 0f));
			Matrix right_translation = Matrix.CreateTranslation(new Vector3(_translate, 0f, 0f));
			BackgroundBatch.CurrentSPGModel.ModelTransforms[6] = right_translation * _original_transform_door_right;
			BackgroundBatch.CurrentSPGModel.ModelTransforms[7] = left_translation * _original_transform_door_left;

			// On the frame the doors finish closing, the boss progress bar opens and the boss
			// music starts. The method returns true from then on.
			if (_floor_amount >= 1f)
			{
				SP_Game.HUDManager.OpenWindow("ProgressBar");
				_progress_bar.Open();
				SP_Game.AudioManager.PlaySound("Stage1Boss");
				return true;
			}

			return false;
		}

		/// <summary>
		/// Opens the door that matches the current boss phase. The Phase - 1 index assumes Phase is
		/// at least 1 and no more than the number of doors found.
		/// </summary>
		public void OpenDoor()
		{
			_door_list[_boss.Phase - 1].SwitchHit();
			_door_list[_boss.Phase - 1].DontClose = true;
			_door_list[_boss.Phase - 1].OpeningSpeed = 5f;
			_door_list[_boss.Phase - 1].OpeningTime = 5f;
			SP_Game.AudioManager.PlaySound("Object_Door_Open_01");
		}

		public void CustomActivity(bool firstTimeCalled)
		{
			// _done makes this run once. When the exit gate first becomes active, the bar starts
			// pulsing and the completion text appears.
			if (!_done && ExitGate.IsActive)
			{
				_progress_bar.DrawableBatch.MaxPulsation = 1.2;
				_progress_bar.Pulsation = 2f;
				_progress_bar_text.Open();
				_done = true;
			}

			if (_boss.IsActive)
			{
				// The fill is the boss's life fraction. For example, 750 of 1000 life gives 0.75.
				_progress_bar.HorizontalFill = _boss.FloatLife / _boss.MaxLife;

				// The switch for the current phase is used once: its hit flag is cleared, it is
				// destroyed, and the boss's ActiveAzot is triggered. An explosion plays 0.5 above
				// the switch if a particle instance is available.
				if (_switch_list[_boss.Phase - 1].IsHit)
				{
					_switch_list[_boss.Phase - 1].IsHit = false;
					_switch_list[_boss.Phase - 1].Destroy();
					_boss.ActiveAzot();
					var particle = RenderManager.Instance.GetParticleInstance(RenderManager.ParticleType.Explosion);
					if (particle != null)
					{
						particle.Play(_switch_list[_boss.Phase - 1].Position + new Vector3(0, 0, 0.5f));
					}
				}

				// Body, flamethrower and laser are tested separately, so the player can have
				// GotHit called up to three times in one frame. The flame and laser are tested
				// only while the boss allows it.
				if (PlayerInstance.IsActive && PlayerInstance.NbLifes >= 0)
				{
					if (_boss.HitCollision.CollideAgainst(PlayerInstance.HitCollision))
					{
						PlayerInstance.GotHit();
					}
					if (_boss.CanCheckFlameCollision && _boss.FlameThrowerCollision.CollideAgainst(PlayerInstance.HitCollision))
					{
						PlayerInstance.GotHit();
					}
					if (_boss.CanCheckLaserCollision && _boss.LaserCollision.CollideAgainst(PlayerInstance.HitCollision))
					{
						PlayerInstance.GotHit();
					}
				}
			}
		}

		public sealed override void UpdateCameraPosition()
		{
			// The camera is left as it is during the intro timer or while DontUpdateCamera is set.
			if (_intro_timer > 0f || DontUpdateCamera)
			{
				return;
			}
			var shake_x = 0f;
			var shake_y = 0f;

			// While shaking, the camera's bounds and position are offset by a fresh random value
			// in [-0.5, 0.5] on X and Y every frame.
			if (_camera_shake_timer > 0f)
			{
				_camera_shake_timer -= TimeManager.SecondDifference;
				shake_x = MathHelper.Lerp(-0.5f, 0.5f, (float)FlatRedBallServices.Random.NextDouble());
				shake_y = MathHelper.Lerp(-0.5f, 0.5f, (float)FlatRedBallServices.Random.NextDouble());
				var shake_z = MathHelper.Lerp(-0.5f, 0.5f, (float)FlatRedBallServices.Random.NextDouble());

				Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX + shake_x;
				Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX + shake_x;
				Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY + shake_y;
				Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY + shake_y;
			}
			else if (_camera_shake_timer < 0)
			{
				_camera_shake_timer = 0f;
				Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX;
				Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX;
				Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY;
				Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY;
			}

			// The whole vector, depth included, is multiplied by _camera_zoom.
			Renderer.Camera.Position = new Vector3(PlayerInstance.X + CameraPositionX + shake_x, PlayerInstance.Y + CameraPositionY + shake_y, CameraPositionZ) * _camera_zoom;
			_last_cam_position = Renderer.Camera.Position;
		}

		/// <summary>
		/// Does nothing because this level isn't a modular level
		/// </summary>
		protected override void UpdateSpawnerMode()
		{
		}

		protected sealed override void UpdateVictoryConditions()
		{
			if (!_is_in_level_completed_screen)
			{
				if (!ExitGate.IsActive)
				{
					// The gate activates only when no waves remain and the enemy list is empty.
					// The return means the gate is not tested on the frame it turns on.
					if (WaveManager.NbWavesLeft == 0 && Enemies.Count == 0)
					{
						ExitGate.Activate();
					}
					return;
				}

				if (PlayerInstance.HitCollision.CollideAgainst(ExitGate.GateCollision))
				{
					UpdateExitEffect();
					return;
				}

				// Stepping off the gate unconfirms it and resets _exit_timer to the full
				// TimeToExitRoom, so the countdown starts over next time.
				ExitGate.UnConfirm();
				_exit_timer = RoomWaves.TimeToExitRoom;
			}
		}

		public void CustomDestroy()
		{
			// The same handle is passed to RemoveParticle MAX_LAVA_EFFECT (3) times.
			for (int i = 0; i < MAX_LAVA_EFFECT; i++)
			{
				RenderManager.Instance.RemoveParticle(_lava_spawn);
			}

			_boss = null;
			// The three HUD windows are created together, so the check on _progress_bar guards all
			// three removals.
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

		protected override void UpdateEnemiesCollisions()
		{

			if (DontCheckCollision)
			{
				return;
			}

			for (int i = 0; i < EnemyInstances.Count; i++)
			{
				var enemy = EnemyInstances[i];
				if (enemy.IsActive)
				{
					for (int j = 0; j < BulletInstances.Count; j++)
					{
						var bullet = BulletInstances[j];
						bullet.ManageCollision(enemy, PlayerInstance);
					}

					// Starting j at i + 1 tests each pair of enemies once and pushes them apart by
					// weight. Ghosts are excluded.
					for (int j = i + 1; j < EnemyInstances.Count; j++)
					{
						var newEnemy = EnemyInstances[j];
						if (newEnemy.IsActive && !newEnemy.IsGhost && !enemy.IsGhost)
						{
							enemy.Collision.CollideAgainstMove(newEnemy.Collision, enemy.Weight, newEnemy.Weight);
						}
					}

					if (PlayerInstance.IsActive && !PlayerInstance.BarrelRolling &&
						PlayerInstance.HitCollision.CollideAgainst(enemy.Collision))
					{
						// In berserk mode, damage is per second scaled by frame time and the
						// player shoves with weight 50. Against an immovable enemy, weights 0 and
						// 1 move only the player. Invincible does the same with the player's fire
						// power and weight 1. Otherwise the enemy takes one flat
						// CollisionFirePower hit each frame of contact.
						if (PlayerInstance.Berserk)
						{
							if (!enemy.IsGhost)
							{
								enemy.HitByPlayerCollision(TimeManager.SecondDifference * BerserkItem.DamagePerSecond);
								if (enemy.IsMovable)
								{
									PlayerInstance.HitCollision.CollideAgainstMove(enemy.Collision, 50f, enemy.Weight);
								}
								else
								{
									PlayerInstance.HitCollision.CollideAgainstMove(enemy.Collision, 0f, 1);
								}
							}
						}
						else if (PlayerInstance.Invincible)
						{
							enemy.HitByPlayerCollision(PlayerInstance.CollisionFirePower * TimeManager.SecondDifference);
							if (enemy.IsMovable)
							{
								PlayerInstance.HitCollision.CollideAgainstMove(enemy.Collision, 1f, enemy.Weight);
							}
							else
							{
								PlayerInstance.HitCollision.CollideAgainstMove(enemy.Collision, 0f, 1);
							}
						}
						else
						{
							if (!enemy.IsGhost)
							{
								enemy.HitByPlayerCollision(PlayerInstance.CollisionFirePower);
							}
						}

						// Because of short-circuiting, GotHit is not called for a ghost enemy
						// while ImmuneUpgrade.UPGRADE_ON is set. A true result from GotHit ends
						// the game.
						if ((!enemy.IsGhost || !ImmuneUpgrade.UPGRADE_ON) && PlayerInstance.GotHit())
						{
							GameOver();
						}
					}
				}
				else if (enemy.CurrentMode == BaseEnemy.EnemyMode.Loot)
				{
					if (PlayerInstance.PlayerCollision.CollideAgainst(enemy.Loot.Collision))
					{
						enemy.Loot.PickedUp(PlayerInstance);
					}

					// Loot with XP is pulled toward the player's first collision circle. With the
					// energizer the speed is a fixed WeightAttractPower. Otherwise it is
					// AttractXpPower / distance, so a power of 10 at distance 2 gives speed 5. A
					// distance of 0 skips the pull.
					if (PlayerInstance.PlayerAttractCircle.CollideAgainst(enemy.Loot.Collision) || _energizer_active)
					{
						if (enemy.Loot.XPReward > 0)
						{
							var dir = enemy.Position - PlayerInstance.PlayerCollision.Circles[0].Position;
							var distance = dir.Length();
							dir.Normalize();

							if (distance == 0f)
							{
								continue;
							}

							if (_energizer_active)
							{
								enemy.Velocity = -dir * EnergizerItem.WeightAttractPower;
							}
							else
							{
								enemy.Velocity = -dir * PlayerInstance.AttractXpPower / distance;
							}
							// Attracted loot skips the stop below, so it keeps moving.
							continue;
						}
					}

					// Loot that is not being attracted is halted once its Z is at or below 0.7.
					if (enemy.Z <= 0.7f)
					{
						enemy.Velocity = Vector3.Zero;
						enemy.Acceleration = Vector3.Zero;
					}
				}
			}
		}

		protected sealed override void UpdateZonesEffects()
		{
			// CanShoot is set to true each frame before any zone is applied.
			PlayerInstance.CanShoot = true;
			bool boss_in_slow_area = false;
			for (int i = 0; i < ZoneInstances.Count; i++)
			{
				GenericZone _zone = ZoneInstances[i];
				if (PlayerInstance.HitCollision.CollideAgainst(_zone.EffectArea))
				{
					// One zone test and application each for the player, the boss and every
					// destructible in the zone's area.
					_zone.ApplyZoneEffect(null, PlayerInstance, null);
				}

				// The slow zone is edge-triggered with one flag for all zones. The flag is cleared
				// only after every zone is checked and the boss touches no slow area.
				if (_boss.Collision.CollideAgainst(_zone.EffectArea))
				{
					if (_zone is SlowArea)
					{
						boss_in_slow_area = true;
						if (!_is_in_slow_zone)
						{
							_is_in_slow_zone = true;
							_boss.AI.ActivateSlowZone();
						}
					}
					else
					{
						_zone.ApplyZoneEffect(_boss, null, null);
					}
				}

				for (int j = 0; j < DestructibleObjectInstances.Count; j++)
				{
					DestructibleObject obj = DestructibleObjectInstances[j];
					if (obj.Collision.CollideAgainst(_zone.EffectArea))
					{
						_zone.ApplyZoneEffect(null, null, obj);
					}
				}

				// A mine's Exploded is copied from Explosing after that mine's effects are applied
				// in this pass.
				if (_zone is Mine)
				{
					((Mine)_zone).Exploded = ((Mine)_zone).Explosing;
				}
			}

			if (!boss_in_slow_area)
			{
				if (_is_in_slow_zone)
				{
					_is_in_slow_zone = false;
					_boss.AI.DesactivateSlowZone();
				}
			}
		}

		private static void CustomLoadStaticContent(string contentManagerName)
		{
		}
	}
}
