/*
 * Runs the ice boss fight on top of the shared gameplay screen. Initialize loads the room's wall,
 * mirror and air-thrower shapes and builds the wave objects, AddToManagersBottomUp puts them on
 * the layer, and AddToManagers then runs CustomInitialize to spawn the boss and its HUD bar. Each
 * frame, Activity ticks the wave logic unless paused, then the base, then CustomActivity, which
 * drives the life bar, the boss laser and the bullet bounces off mirrors. The three camera methods
 * share _camera_shake_timer and CameraShakePower, and Destroy releases the factories, shapes and
 * HUD windows in that order.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using IxnoVik.Entities.Enemies;
#endregion

namespace IxnoVik.Screens
{
	public class IceBossScreen : GameplayScreen
	{
		/// <summary>
		/// Shape collection loaded from content in Initialize, added to the layer in
		/// AddToManagersBottomUp and removed from the managers in Destroy.
		/// </summary>
		private ShapeCollection PlayerCollisionFile;
		private ShapeCollection MirrorCollisionFile;
		public ShapeCollection AirThrowerCollision;

		/// <summary>
		/// Set in Initialize to the same object as PlayerCollisionFile, so hiding or moving shapes
		/// through this field changes the loaded collection itself.
		/// </summary>
		private ShapeCollection PlayerCollision;
		private ShapeCollection MirrorCollision;
		private ShapeCollection mBigAirThrowerCollision;
		private IceBossEnemy _boss = null;
		/// <summary>
		/// Half-width of the random camera offset range; CustomInitialize sets it to 0.25, so each
		/// shaken axis moves within -0.25 to 0.25.
		/// </summary>
		public float CameraShakePower;
		/// <summary>
		/// One-shot request: CustomActivity calls the boss's DestroyEnemies on the next frame it
		/// sees this true, then clears it.
		/// </summary>
		public bool AllowDestroyEnemies = false;
		/// <summary>
		/// Despite its name, this holds the "ProgressBarFill" window, and it is the one whose
		/// HorizontalFill tracks boss life; _progress_bar_fill holds the "ProgressBar" frame.
		/// </summary>
		private HUD.HUD_Sprite _progress_bar = null;
		private HUD.HUD_Sprite _progress_bar_fill = null;
		private HUD.HUD_Sprite _progress_bar_text = null;

		public ShapeCollection BigAirThrowerCollision {
			get { return mBigAirThrowerCollision; }
		}

		/// <summary>
		/// Static content is loaded before any entity is created, and base.Initialize runs only
		/// after every field here is assigned.
		/// </summary>
		public override void Initialize(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			PlayerCollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/screens/icebossscreen/playercollisionfile.shcx", ContentManagerName);
			MirrorCollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/screens/icebossscreen/mirrorcollisionfile.shcx", ContentManagerName);
			AirThrowerCollision = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/screens/icebossscreen/airthrowercollision.shcx", ContentManagerName);
			// The three plain fields alias the loaded collections rather than copying them, so
			// Destroy removing the loaded files also covers them.
			PlayerCollision = PlayerCollisionFile;
			MirrorCollision = MirrorCollisionFile;
			mBigAirThrowerCollision = AirThrowerCollision;
			mWaveManager = new IxnoVik.Entities.WaveManagement.WaveManager(ContentManagerName, false);
			mWaveManager.Name = "mWaveManager";
			mRoomWaves = new IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves(ContentManagerName, false);
			mRoomWaves.Name = "mRoomWaves";
			
			
			base.Initialize(addToManagers);
		}

		/// <summary>
		/// CustomInitialize reads PlayerInstance, WanderZone, Enemies and RoomWaves, so it is kept
		/// after the base call.
		/// </summary>
		public override void AddToManagers()
		{
			base.AddToManagers();
			CustomInitialize();
		}

		public override void Activity(bool firstTimeCalled)
		{
			// Wave and room logic freezes while paused, but the base activity and CustomActivity
			// still run.
			if (!IsPaused)
			{
				WaveManager.Activity();
				RoomWaves.Activity();
			}
			
			base.Activity(firstTimeCalled);

			// Once the screen reports its activity finished, the boss-specific per-frame work
			// stops.
			if (!IsActivityFinished)
			{
				CustomActivity(firstTimeCalled);
			}
		}

		public override void Destroy()
		{
			// Every entity and bullet factory is torn down before the wave objects and shapes are
			// released.
			IxnoVik.Factories.BaseEnemyFactory.Destroy();
			IxnoVik.Factories.ArmoredChaseEnemyFactory.Destroy();
			IxnoVik.Factories.BarrelFactory.Destroy();
			IxnoVik.Factories.BigTetrominoFactory.Destroy();
			IxnoVik.Factories.ButterflyEnemyFactory.Destroy();
			IxnoVik.Factories.ChargeEnemyFactory.Destroy();
			IxnoVik.Factories.ChaseEnemyFactory.Destroy();
			IxnoVik.Factories.CrawlerDropEnemyFactory.Destroy();
			IxnoVik.Factories.CrawlerEnemyFactory.Destroy();
			IxnoVik.Factories.DislokEnemyFactory.Destroy();
			IxnoVik.Factories.DodgeEnemyFactory.Destroy();
			IxnoVik.Factories.EliteChaseEnemyFactory.Destroy();
			IxnoVik.Factories.EMPBarrelFactory.Destroy();
			IxnoVik.Factories.EMPDislokEnemyFactory.Destroy();
			IxnoVik.Factories.EMPShootEnemyFactory.Destroy();
			IxnoVik.Factories.EnergyEnemyFactory.Destroy();
			IxnoVik.Factories.EvadeEnemyFactory.Destroy();
			IxnoVik.Factories.ExplosionZoneEnemyFactory.Destroy();
			IxnoVik.Factories.ExplosiveBarrelFactory.Destroy();
			IxnoVik.Factories.GrapinEnemyFactory.Destroy();
			IxnoVik.Factories.GuidedMissileEnemyFactory.Destroy();
			IxnoVik.Factories.HidingTurretEnemyFactory.Destroy();
			IxnoVik.Factories.IceBossFakeEnemyFactory.Destroy();
			IxnoVik.Factories.KamikazeEnemyFactory.Destroy();
			IxnoVik.Factories.MineEnemyFactory.Destroy();
			IxnoVik.Factories.MissileLauncherEnemyFactory.Destroy();
			IxnoVik.Factories.PounderEnemyFactory.Destroy();
			IxnoVik.Factories.PowerUpEnemyFactory.Destroy();
			IxnoVik.Factories.QuadraEnemyFactory.Destroy();
			IxnoVik.Factories.RepairEnemyFactory.Destroy();
			IxnoVik.Factories.SawEnemyFactory.Destroy();
			IxnoVik.Factories.ScriptedTurretEnemyFactory.Destroy();
			IxnoVik.Factories.ShieldedEnemyFactory.Destroy();
			IxnoVik.Factories.ShooterEnemyFactory.Destroy();
			IxnoVik.Factories.ShooterTripleEnemyFactory.Destroy();
			IxnoVik.Factories.SI_BlocEnemyFactory.Destroy();
			IxnoVik.Factories.SI_BombEnemyFactory.Destroy();
			IxnoVik.Factories.SI_FreezeEnemyFactory.Destroy();
			IxnoVik.Factories.SI_TurretEnemyFactory.Destroy();
			IxnoVik.Factories.SlowBarrelFactory.Destroy();
			IxnoVik.Factories.SnakeEnemyFactory.Destroy();
			IxnoVik.Factories.SniperEnemyFactory.Destroy();
			IxnoVik.Factories.SplitEnemyFactory.Destroy();
			IxnoVik.Factories.StalactiteFactory.Destroy();
			IxnoVik.Factories.TankerEnemyFactory.Destroy();
			IxnoVik.Factories.TankerShootEnemyFactory.Destroy();
			IxnoVik.Factories.TorchEnemyFactory.Destroy();
			IxnoVik.Factories.TrapEnemyFactory.Destroy();
			IxnoVik.Factories.TriangleEnemyFactory.Destroy();
			IxnoVik.Factories.TurretEnemyFactory.Destroy();
			IxnoVik.Factories.TwinEnemyFactory.Destroy();
			IxnoVik.Factories.DestructibleObjectFactory.Destroy();
			IxnoVik.Factories.GenericBulletFactory.Destroy();
			IxnoVik.Factories.AntiShieldBulletFactory.Destroy();
			IxnoVik.Factories.BaseBulletFactory.Destroy();
			IxnoVik.Factories.BigBulletFactory.Destroy();
			IxnoVik.Factories.BouncingBulletFactory.Destroy();
			IxnoVik.Factories.EMPEnemyBulletFactory.Destroy();
			IxnoVik.Factories.EnemyBulletFactory.Destroy();
			IxnoVik.Factories.LaserBulletFactory.Destroy();
			IxnoVik.Factories.MultiShootBulletFactory.Destroy();
			IxnoVik.Factories.QuadrupleEnemyBulletFactory.Destroy();
			IxnoVik.Factories.SingleEnemyBulletFactory.Destroy();
			IxnoVik.Factories.SlowBulletFactory.Destroy();
			IxnoVik.Factories.TankerEnemyBulletFactory.Destroy();
			IxnoVik.Factories.TripleBulletFactory.Destroy();

			// Null checks let Destroy run even if the wave objects were never created.
			if (WaveManager != null)
			{
				WaveManager.Destroy();
			}

			if (RoomWaves != null)
			{
				RoomWaves.Destroy();
			}

			// Passes true for any content manager other than "Global", and false for "Global".
			PlayerCollisionFile.RemoveFromManagers(ContentManagerName != "Global");
			MirrorCollisionFile.RemoveFromManagers(ContentManagerName != "Global");
			AirThrowerCollision.RemoveFromManagers(ContentManagerName != "Global");

			// CustomDestroy runs after the base teardown, so the HUD windows are the last thing
			// removed.
			base.Destroy();

			this.CustomDestroy();
		}

		/// <summary>
		/// Offsets applied around the player in UpdateCameraPosition: with zoom 1 and the player at
		/// (10, 5, 0), the camera lands at (10, -20, 40) before shake.
		/// </summary>
		public override void PostInitialize()
		{
			base.PostInitialize();

			CameraPositionX = 0f;
			CameraPositionY = -25f;
			CameraPositionZ = 40f;
			FieldOfView = 0.35f;
		}

		public override void AddToManagersBottomUp()
		{
			// Base objects go on the managers first, then this screen's shapes and wave objects on
			// the same layer.
			base.AddToManagersBottomUp();
			//Parents
			PlayerCollisionFile.AddToManagers(mLayer);
			MirrorCollisionFile.AddToManagers(mLayer);
			AirThrowerCollision.AddToManagers(mLayer);
			mWaveManager.AddToManagers(mLayer);
			mRoomWaves.AddToManagers(mLayer);
		}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();

			WaveManager.ConvertToManuallyUpdated();
			RoomWaves.ConvertToManuallyUpdated();
		}

		/// <summary>
		/// Static so it can run before an instance exists; Initialize calls it with the screen's
		/// own content manager, and CustomLoadStaticContent is the last step.
		/// </summary>
		public static void LoadStaticContent(string contentManagerName)
		{
			IxnoVik.Entities.WaveManagement.WaveManager.LoadStaticContent(contentManagerName);
			IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves.LoadStaticContent(contentManagerName);
			IxnoVik.Entities.Decor.ExitGate.LoadStaticContent(contentManagerName);
			IxnoVik.Entities.ScoreManager.LoadStaticContent(contentManagerName);
			CustomLoadStaticContent(contentManagerName);

		}

		/// <summary>
		/// Returns null for any member name.
		/// </summary>
		private object GetMember(string memberName)
		{
			return null;
		}

		public IceBossEnemy Boss
		{
			get { return _boss; }
		}

		/// <summary>
		/// Builds the boss and HUD once the screen is on the managers; called only from
		/// AddToManagers.
		/// </summary>
		public void CustomInitialize()
		{
			_boss = new IceBossEnemy(ContentManagerName);
			// The boss AI aims at the player and wanders inside the screen's WanderZone.
			_boss.AI.Target = this.PlayerInstance;
			_boss.AI.WanderZone = this.WanderZone;

			// Adding the boss to Enemies keeps the exit gate shut until the boss is gone, since
			// UpdateVictoryConditions waits for Enemies to be empty.
			this.Enemies.Add(_boss);

			SP_Game.HUDManager.LoadTexture("InGame/Progression_Bar_Boss");
			SP_Game.HUDManager.LoadTexture("InGame/Health_Bar_Fill");
			// Both bar windows sit at the same normalized position (0.5, 0.07) and start closed;
			// LaunchBoss opens them.
			_progress_bar_fill = SP_Game.HUDManager.AddWindow("ProgressBar", "InGame/Progression_Bar_Boss", new Vector2(0.5f, 0.07f), false, false, null);
			_progress_bar = SP_Game.HUDManager.AddWindow("ProgressBarFill", "InGame/Health_Bar_Fill", new Vector2(0.5f, 0.07f), false, false, null);
			_progress_bar.Depth -= 5.0f;
			
			// The text window has no texture and only shows the done label; CustomActivity opens
			// it once the exit gate is active.
			_progress_bar_text = SP_Game.HUDManager.AddWindow("ProgressText", "", new Vector2(0.5f, 0.06f), false, false, null);
			_progress_bar_text.ActiveTextPulsation = true;
			_progress_bar_text.TextCentered = true;
			_progress_bar_text.SetTextColor(255, 255, 255);
			_progress_bar_text.SetText(IxnoVik.Locales.Strings.Progress_Bar_Done);
			_progress_bar_text.TextFontSize = 14;
			_progress_bar_text.Depth -= 100.0f;

			CameraShakePower = 0.25f;
			FreezePlayer();
			AllowDestroyEnemies = false;
			// The wall, mirror and air-thrower shapes are used only for collision and are kept
			// invisible.
			this.PlayerCollision.Visible = false;
			this.MirrorCollision.Visible = false;
			this.BigAirThrowerCollision.Visible = false;
			// Parks both air-thrower polygons at (100, 100, 100); the collection must hold at
			// least two polygons or these indexes throw.
			this.BigAirThrowerCollision.Polygons[0].Position = new Vector3(100f);
			this.BigAirThrowerCollision.Polygons[1].Position = new Vector3(100f);
			GameplayScreen.IsBossMode = true;
			// Only when the current stage string equals "Stage7Screen" are boss score levels
			// generated, with the argument 5.
			if (IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentStage == "Stage7Screen")
			{
				RoomWaves.GenerateBossScoreLevel(5);
			}
		}

		/// <summary>
		/// Opens the bar frame through the HUD manager and the fill sprite directly, then starts
		/// the boss music; the done text stays closed.
		/// </summary>
		public void LaunchBoss()
		{
			SP_Game.HUDManager.OpenWindow("ProgressBar");
			_progress_bar.Open();
			SP_Game.AudioManager.PlaySound("Stage1Boss");
		}

		public void CustomActivity(bool firstTimeCalled)
		{
			#region setup boss

			// _done makes this one-time: the first frame the exit gate is active, the bar starts
			// pulsing and the done text opens, and it never repeats.
			if (!_done)
			{
				if (ExitGate.IsActive)
				{
					_progress_bar.DrawableBatch.MaxPulsation = 1.2;
					_progress_bar.Pulsation = 2.0f;
					_progress_bar_text.Open();
					_done = true;
				}
			}
			if (_boss.IsActive)
			{
				// Casting both values to float keeps the fraction even if they are integers; for
				// example, 300 life of 1200 gives a quarter-filled bar.
				_progress_bar.HorizontalFill = (float) _boss.FloatLife / (float) _boss.MaxLife;

				// The laser can hit only a live player whose life count is not negative, and
				// GotHit is called on every frame the shapes overlap.
				if (PlayerInstance.IsActive && PlayerInstance.NbLifes >= 0)
				{
					if (_boss.LaserCollision.CollideAgainst(PlayerInstance.HitCollision))
					{
						PlayerInstance.GotHit();
					}
				}
			}
			#endregion
			#region Collisions
			// Pushes the player's collision out of the room walls; the weights 0 and 1 leave the
			// wall shapes fixed.
			PlayerInstance.PlayerCollision.CollideAgainstMove(this.PlayerCollision, 0f, 1f);

			// Each bullet is tested against six bullet types in turn, and each match bounces off
			// the mirror shapes with elasticity 1, keeping its speed.
			for (int i = 0; i < this.BulletInstances.Count; i++)
			{
				IxnoVik.Entities.Bullets.GenericBullet t_b = this.BulletInstances[i];
				IxnoVik.Entities.Bullets.EnemyBullet t_eb = t_b as IxnoVik.Entities.Bullets.EnemyBullet;
				if (t_eb != null && t_eb.Collision.CollideAgainstBounce(this.MirrorCollision, 0f, 1f, 1f))
				{
					// When DecrementBounce returns true the bullet impacts the wall; otherwise it
					// survives and a rebound sound plays at (X, 0, Y), with the bullet's Y used as
					// the sound's Z.
					if (t_eb.DecrementBounce())
					{
						t_eb.ImpactAgainstWall();
					}
					else
					{
						SP_Game.AudioManager.EmitterPosition = new Vector3(t_eb.X, 0f, t_eb.Y);
						SP_Game.AudioManager.Play3DSound("Room_Shot_rebound");
					}
				}
				IxnoVik.Entities.Bullets.BaseBullet t_bb = t_b as IxnoVik.Entities.Bullets.BaseBullet;
				if (t_bb != null && t_bb.BulletCollision.CollideAgainstBounce(this.MirrorCollision, 0f, 1f, 1f))
				{
					if (t_bb.DecrementBounce())
					{
						t_bb.ImpactAgainstWall();
					}
					else
					{
						SP_Game.AudioManager.EmitterPosition = new Vector3(t_bb.X, 0f, t_bb.Y);
						SP_Game.AudioManager.Play3DSound("Room_Shot_rebound");
					}
				}
				IxnoVik.Entities.Bullets.BigBullet t_bib = t_b as IxnoVik.Entities.Bullets.BigBullet;
				if (t_bib != null && t_bib.BulletCollision.CollideAgainstBounce(this.MirrorCollision, 0f, 1f, 1f))
				{
					if (t_bib.DecrementBounce())
					{
						t_bib.ImpactAgainstWall();
					}
					else
					{
						SP_Game.AudioManager.EmitterPosition = new Vector3(t_bib.X, 0f, t_bib.Y);
						SP_Game.AudioManager.Play3DSound("Room_Shot_rebound");
					}
				}
				IxnoVik.Entities.Bullets.BouncingBullet t_bob = t_b as IxnoVik.Entities.Bullets.BouncingBullet;
				if (t_bob != null && t_bob.Collision.CollideAgainstBounce(this.MirrorCollision, 0f, 1f, 1f))
				{
					if (t_bob.DecrementBounce())
					{
						t_bob.ImpactAgainstWall();
					}
					else
					{
						SP_Game.AudioManager.EmitterPosition = new Vector3(t_bob.X, 0f, t_bob.Y);
						SP_Game.AudioManager.Play3DSound("Room_Shot_rebound");
					}
				}
				IxnoVik.Entities.Bullets.MultiShootBullet t_mb = t_b as IxnoVik.Entities.Bullets.MultiShootBullet;
				if (t_mb != null && t_mb.BulletCollision.CollideAgainstBounce(this.MirrorCollision, 0f, 1f, 1f))
				{
					if (t_mb.DecrementBounce())
					{
						t_mb.ImpactAgainstWall();
					}
					else
					{
						SP_Game.AudioManager.EmitterPosition = new Vector3(t_mb.X, 0f, t_mb.Y);
						SP_Game.AudioManager.Play3DSound("Room_Shot_rebound");
					}
				}
				IxnoVik.Entities.Bullets.SlowBullet t_sb = t_b as IxnoVik.Entities.Bullets.SlowBullet;
				if (t_sb != null && t_sb.Collision.CollideAgainstBounce(this.MirrorCollision, 0f, 1f, 1f))
				{
					if (t_sb.DecrementBounce())
					{
						t_sb.ImpactAgainstWall();
					}
					else
					{
						SP_Game.AudioManager.EmitterPosition = new Vector3(t_sb.X, 0f, t_sb.Y);
						SP_Game.AudioManager.Play3DSound("Room_Shot_rebound");
					}
				}
			}
			// Handled after the bullet pass, so a request raised this frame removes the boss's
			// enemies only once.
			if (this.AllowDestroyEnemies)
			{
				this._boss.DestroyEnemies();
				this.AllowDestroyEnemies = false;
			}

			#endregion
		}

		/// <summary>
		/// Plays one explosion sound even if there are no stalactites, then explodes each
		/// stalactite among the enemies.
		/// </summary>
		public void DestroyAllStalactites()
		{
			SP_Game.AudioManager.PlaySound("Explosion");
			// Walks the list backwards so that, if Explode removes an entry, only entries already
			// visited shift.
			for (int i = this.EnemyInstances.Count - 1; i > -1; i--)
			{
				if (((FlatRedBall.Math.AttachableList<IxnoVik.Entities.Enemies.BaseEnemy>)this.EnemyInstances)[i] as Stalactite != null)
				{
					((FlatRedBall.Math.AttachableList<IxnoVik.Entities.Enemies.BaseEnemy>)this.EnemyInstances)[i].Explode(false);
				}
			}
		}

		/// <summary>
		/// Keyed on _progress_bar alone and nulls all three fields, so a second call does nothing.
		/// </summary>
		public void CustomDestroy()
		{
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

		#region Camera

		/// <summary>
		/// Sealed follow camera: does nothing during the intro or when DontUpdateCamera is set, and
		/// otherwise places the camera relative to the player with an optional shake.
		/// </summary>
		public sealed override void UpdateCameraPosition()
		{
			if (_intro_timer > 0f || DontUpdateCamera) { return; }
			float camera_shift_x = 0f; float camera_shift_y = 0f;
			// While the timer is positive, it counts down by frame time and draws random offsets;
			// with power 0.25 and a roll of 0.8, Lerp gives -0.25 + 0.5 × 0.8 = 0.15.
			if (_camera_shake_timer > 0f)
			{
				_camera_shake_timer -= TimeManager.SecondDifference;
				camera_shift_x = MathHelper.Lerp(-CameraShakePower, CameraShakePower, ((float)FlatRedBallServices.Random.NextDouble()));
				camera_shift_y = MathHelper.Lerp(-CameraShakePower, CameraShakePower, ((float)FlatRedBallServices.Random.NextDouble()));
				float shift_z = MathHelper.Lerp(-CameraShakePower, CameraShakePower, ((float)FlatRedBallServices.Random.NextDouble()));
				// The camera bounds move by the same offsets so that clamping to the room limits
				// does not cancel the shake.
				Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX + camera_shift_x;
				Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX + camera_shift_x;
				Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY + camera_shift_y;
				Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY + camera_shift_y;
			}
			else if (_camera_shake_timer < 0f)
			{
				_camera_shake_timer = 0f;
				Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX;
				Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX;
				Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY;
				Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY;
			}
			// _camera_zoom scales the whole sum, player position included, not only the offset.
			Renderer.Camera.Position = new Vector3(
				PlayerInstance.X + CameraPositionX + camera_shift_x,
				PlayerInstance.Y + CameraPositionY + camera_shift_y,
				PlayerInstance.Z + CameraPositionZ) * _camera_zoom;
			_last_cam_position = Renderer.Camera.Position;
		}

		/// <summary>
		/// Moves the camera from _cam_lerp_start_position toward _cam_lerp_end_position and returns
		/// true once the lerp amount reaches 1.
		/// </summary>
		public override bool LerpCamera()
		{
			float camera_shift_x = 0f; float camera_shift_y = 0f; float camera_shift_z = 0f;
			if (_camera_shake_timer > 0f)
			{
				_camera_shake_timer -= TimeManager.SecondDifference;
				camera_shift_x = MathHelper.Lerp(-CameraShakePower, CameraShakePower, ((float)FlatRedBallServices.Random.NextDouble()));
				camera_shift_y = MathHelper.Lerp(-CameraShakePower, CameraShakePower, ((float)FlatRedBallServices.Random.NextDouble()));
				camera_shift_z = MathHelper.Lerp(-CameraShakePower, CameraShakePower, ((float)FlatRedBallServices.Random.NextDouble()));
				Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX + camera_shift_x;
				Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX + camera_shift_x;
				Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY + camera_shift_y;
				Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY + camera_shift_y;
			}
			else if (_camera_shake_timer < 0f)
			{
				_camera_shake_timer = 0f;
				Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX;
				Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX;
				Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY;
				Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY;
			}
			// The amount grows by frame seconds, so a move that starts from amount 0 takes about
			// one second whatever the distance.
			_cam_lerp_amount += TimeManager.SecondDifference;
			Renderer.Camera.Position = NorroLor.SPG_MathUtils.Vec3Lerp(_cam_lerp_start_position, _cam_lerp_end_position, _cam_lerp_amount);
			// Shake is added after the lerp, so it also reaches Z here, unlike in
			// UpdateCameraPosition.
			Renderer.Camera.Position.X += camera_shift_x;
			Renderer.Camera.Position.Y += camera_shift_y;
			Renderer.Camera.Position.Z += camera_shift_z;

			return _cam_lerp_amount >= 1f;
		}

		/// <summary>
		/// Applies the same timer-driven shake, but adds the offsets to the camera's current
		/// position instead of recomputing it from the player.
		/// </summary>
		public void ShakeCamera()
		{
			float camera_shift_x = 0f; float camera_shift_y = 0f; float camera_shift_z = 0f;
			if (_camera_shake_timer > 0f)
			{
				_camera_shake_timer -= TimeManager.SecondDifference;
				camera_shift_x = MathHelper.Lerp(-CameraShakePower, CameraShakePower, ((float)FlatRedBallServices.Random.NextDouble()));
				camera_shift_y = MathHelper.Lerp(-CameraShakePower, CameraShakePower, ((float)FlatRedBallServices.Random.NextDouble()));
				camera_shift_z = MathHelper.Lerp(-CameraShakePower, CameraShakePower, ((float)FlatRedBallServices.Random.NextDouble()));
				Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX + camera_shift_x;
				Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX + camera_shift_x;
				Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY + camera_shift_y;
				Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY + camera_shift_y;
			}
			else if (_camera_shake_timer < 0f)
			{
				_camera_shake_timer = 0f;
				Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX;
				Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX;
				Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY;
				Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY;
			}
			Renderer.Camera.Position.X += camera_shift_x;
			Renderer.Camera.Position.Y += camera_shift_y;
			Renderer.Camera.Position.Z += camera_shift_z;
		}

		#endregion

		/// <summary>
		/// CanShoot and the boss slow power are reset every frame before the zones are checked, so
		/// a zone's effect lasts only while something stays inside it.
		/// </summary>
		protected override void UpdateZonesEffects()
		{
			PlayerInstance.CanShoot = true;
			this.Boss.SlowZonePower = 1f;
			for (int i = 0; i < ZoneInstances.Count; i++)
			{
				IxnoVik.Entities.ItemManagement.Droppables.GenericZone t_ge = ZoneInstances[i];
				if (PlayerInstance.HitCollision.CollideAgainst(t_ge.EffectArea))
				{
					t_ge.ApplyZoneEffect(null, PlayerInstance, null);
				}
				// Enemies are walked backwards; a SlowArea applies its special effect to an enemy
				// instead of the general zone effect.
				for (int k = EnemyInstances.Count - 1; k >= 0; k--)
				{
					IxnoVik.Entities.Enemies.BaseEnemy t_ee = EnemyInstances[k];
					if (t_ee.Collision.CollideAgainst(t_ge.EffectArea))
					{
						if (t_ge as IxnoVik.Entities.ItemManagement.Droppables.SlowArea != null)
						{
							((IxnoVik.Entities.ItemManagement.Droppables.SlowArea) t_ge).ApplyZoneSpecialEffect(t_ee);
						}
						else
						{
							t_ge.ApplyZoneEffect(t_ee, null, null);
						}
					}
				}
				// A mine's Exploded flag copies Explosing after this frame's effects are applied.
				if (t_ge as IxnoVik.Entities.ItemManagement.Droppables.Mine != null)
				{
					((IxnoVik.Entities.ItemManagement.Droppables.Mine) t_ge).Exploded = ((IxnoVik.Entities.ItemManagement.Droppables.Mine) t_ge).Explosing;
				}
			}
		}


		/// <summary>
		/// Active enemies take bullet hits and player contact; inactive enemies in Loot mode are
		/// picked up or pulled toward the player.
		/// </summary>
		protected override void UpdateEnemiesCollisions()
		{
			for (int i = 0; i < EnemyInstances.Count; i++)
			{
				IxnoVik.Entities.Enemies.BaseEnemy t_ee = EnemyInstances[i];
				if (t_ee.IsActive)
				{
					for (int k = 0; k < BulletInstances.Count; k++)
					{
						IxnoVik.Entities.Bullets.GenericBullet t_ge = BulletInstances[k];
						// While the boss IsInMachine, bullets touching it go through
						// ManageIceCollision instead; the else-if chain uses only the first
						// matching bullet type, and other types skip the boss.
						if (!(t_ee is IxnoVik.Entities.Enemies.IceBossEnemy) || !Boss.IsInMachine)
						{
							t_ge.ManageCollision(t_ee, PlayerInstance);
						}
						else
						{
							if (t_ge as IxnoVik.Entities.Bullets.BaseBullet != null)
								((IxnoVik.Entities.Bullets.BaseBullet) t_ge).ManageIceCollision(
									(IxnoVik.Entities.Enemies.IceBossEnemy) t_ee);
							else if (t_ge as IxnoVik.Entities.Bullets.BigBullet != null)
								((IxnoVik.Entities.Bullets.BigBullet) t_ge).ManageIceCollision(
									(IxnoVik.Entities.Enemies.IceBossEnemy) t_ee);
							else if (t_ge as IxnoVik.Entities.Bullets.BouncingBullet != null)
								((IxnoVik.Entities.Bullets.BouncingBullet) t_ge).ManageIceCollision(
									(IxnoVik.Entities.Enemies.IceBossEnemy) t_ee);
							else if (t_ge as IxnoVik.Entities.Bullets.SlowBullet != null)
								((IxnoVik.Entities.Bullets.SlowBullet) t_ge).ManageIceCollision(
									(IxnoVik.Entities.Enemies.IceBossEnemy) t_ee);
							else if (t_ge as IxnoVik.Entities.Bullets.MultiShootBullet != null)
								((IxnoVik.Entities.Bullets.MultiShootBullet) t_ge).ManageIceCollision(
									(IxnoVik.Entities.Enemies.IceBossEnemy) t_ee);
						}
					}
					
					// No contact is checked while the player is inactive or barrel rolling.
					if (PlayerInstance.IsActive && !PlayerInstance.BarrelRolling)
					{
						if (PlayerInstance.HitCollision.CollideAgainst(t_ee.Collision))
						{
							if (PlayerInstance.Berserk)
							{
								// This continue skips only the rest of this enemy's contact
								// handling; the enemies after the boss are still checked.
								if (t_ee is IxnoVik.Entities.Enemies.IceBossEnemy && Boss.IsInMachine)
									continue;
								#region Portage
								// Berserk damage scales with frame time: 100 damage per second
								// over a 0.016 s frame deals 1.6, then the player is pushed with
								// mass 50 against the enemy's weight.
								if (!t_ee.IsGhost)
								{
									t_ee.HitByPlayerCollision((TimeManager.SecondDifference*IxnoVik.Entities.ItemManagement.Items.BerserkItem.DamagePerSecond));
									PlayerInstance.HitCollision.CollideAgainstMove(t_ee.Collision, 50, t_ee.Weight);
								}
								#endregion
							}
							else
							{
								t_ee.HitByPlayerCollision(PlayerInstance.CollisionFirePower);
							}
							// With the immune upgrade off, a contact that makes GotHit return true
							// ends the game.
							if (!IxnoVik.Entities.ItemManagement.Upgrades.ImmuneUpgrade.UPGRADE_ON &&
							    PlayerInstance.GotHit())
							{
								GameOver();
							}
						}
					}
				}
				else
				{
					// The continue statements below skip the Z check that would stop this loot's
					// motion.
					if (t_ee.CurrentMode == IxnoVik.Entities.Enemies.BaseEnemy.EnemyMode.Loot)
					{
						if (PlayerInstance.PlayerCollision.CollideAgainst(t_ee.Loot.Collision))
						{
							t_ee.Loot.PickedUp(PlayerInstance);
						}
						if (PlayerInstance.PlayerAttractCircle.CollideAgainst(t_ee.Loot.Collision) || _energizer_active)
						{
							if (t_ee.Loot.XPReward > 0)
							{
								// The zero-distance check follows Normalize, and the continue
								// stops that direction from being used.
								Vector3 t_direction = t_ee.Position - PlayerInstance.PlayerCollision.Circles[0].Position;
								float t_dist = t_direction.Length();
								t_direction.Normalize();
								if (t_dist == 0f) { continue; }
								// Energizer pull has a fixed speed, while the normal pull is
								// AttractXpPower divided by distance, so a power of 20 at distance
								// 4 gives speed 5 and closer loot moves faster.
								if (_energizer_active)
									t_ee.Velocity = -t_direction * IxnoVik.Entities.ItemManagement.Items.EnergizerItem.WeightAttractPower;
								else
									t_ee.Velocity = -t_direction * PlayerInstance.AttractXpPower / t_dist;
								continue;
							}
						}
						// Loot that is not being attracted stops once its Z is at or below 0.7.
						if (t_ee.Z <= 0.7f)
						{
							t_ee.Velocity = Vector3.Zero;
							t_ee.Acceleration = Vector3.Zero;
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs once for each Shield item in the inventory, and only while the player's shield is
		/// active.
		/// </summary>
		protected override void UpdateShieldCollisions()
		{
			if (PlayerInstance.ShieldActive)
			{
				for (int j = 0; j < PlayerInstance.Inventory.ItemList.Count; j++)
				{
					IxnoVik.Entities.ItemManagement.Items.Shield t_it = PlayerInstance.Inventory.ItemList[j] as IxnoVik.Entities.ItemManagement.Items.Shield;
					if (t_it != null)
					{
						for (int i = 0; i < EnemyInstances.Count; i++)
						{
							if (EnemyInstances[i].IsActive && !EnemyInstances[i].IsGhost)
							{
								IxnoVik.Entities.Enemies.Stalactite t_st =
									EnemyInstances[i] as IxnoVik.Entities.Enemies.Stalactite;
								if (t_st != null)
								{
									// A stalactite is pushed off the shield and killed, and the
									// shield's heat is set straight to MAX_HEAT.
									if (t_it.ShieldCollision.CollideAgainstMove(EnemyInstances[i].Collision, 0.0f, 1.0f))
									{
										t_it.CurrentHeat = IxnoVik.Entities.ItemManagement.Items.GenericItem.MAX_HEAT;
										t_st.Killed(true);
									}
								}
								else
								{
									// Other enemies are only tested for overlap, and the result is
									// not used.
									t_it.ShieldCollision.CollideAgainst(EnemyInstances[i].Collision);
								}
							}
						}
						for (int k = 0; k < BulletInstances.Count; k++)
						{
							IxnoVik.Entities.Bullets.GenericBullet t_ge = BulletInstances[k];
							IxnoVik.Entities.Bullets.EnemyBullet t_eb =
								t_ge as IxnoVik.Entities.Bullets.EnemyBullet;
							if (t_eb != null)
							{
								// Only enemy bullets are checked; an EMP bullet that hits the
								// shield maxes its heat, and any other enemy bullet plays an
								// impact sound and lowers the block counter.
								if (t_ge.ManageCollision(t_it))
								{
									IxnoVik.Entities.Bullets.EMPEnemyBullet t_ebe =
										t_ge as IxnoVik.Entities.Bullets.EMPEnemyBullet;
									if (t_ebe != null)
									{
										t_it.CurrentHeat = IxnoVik.Entities.ItemManagement.Items.GenericItem.MAX_HEAT;
									}
									else
									{
										SP_Game.AudioManager.PlaySound("ShieldImpact");
										//bonus
										IxnoVik.Entities.BonusActions.BA_ShieldBlock.NbBulletsNeededToBlock--;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The gate opens only when no waves are left and Enemies is empty, which includes the boss
		/// added in CustomInitialize.
		/// </summary>
		protected sealed override void UpdateVictoryConditions()
		{
			if (!_is_in_level_completed_screen)
			{
				if (!ExitGate.IsActive)
				{
					if (WaveManager.NbWavesLeft == 0 && Enemies.Count == 0)
					{
						ExitGate.Activate();
					}
				}
				else
				{
					// Standing in the gate advances the exit effect; stepping out unconfirms it
					// and resets the exit timer to the room's full TimeToExitRoom.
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
		/// Sealed and empty, so no spawner-mode step runs for this screen or any screen derived
		/// from it.
		/// </summary>
		protected sealed override void UpdateSpawnerMode()
		{
		}
	}
}
