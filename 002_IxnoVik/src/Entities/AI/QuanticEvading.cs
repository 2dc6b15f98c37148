/*
 * Runs the last boss fight of Stage7Screen as a single state that steps through its own phase
 * counter, from -2 to 10, instead of switching to other states. Each Update branch waits on one
 * condition: a timer, a camera or bloom lerp, a dialog closing, or the boss's life reaching zero.
 * It then increments _phase and calls ForceSetState on its own slot. The Enter branch for the new
 * phase then does that phase's setup. In order, the phases run a dark delay, a bloom fade-in, a
 * camera lerp with dialog, the fight, a lerp back with dialog, shaking, explosion, fade out and
 * FinishGame.
 */
using Microsoft.Xna.Framework;
using FlatRedBall;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Enemies;
using IxnoVik.Factories;
using IxnoVik.GlobalDataClasses;
using IxnoVik.GraphicEngine;
using IxnoVik.Screens;


namespace IxnoVik.Entities.AI
{
	internal class QuanticEvading : State
	{
		private const float FADE_IN_DURATION = 2.0f;
		private const float WAITING_DURATION = 1.5f;
		private const float DEFAULT_DURATION = 1.0f;
		private const float SHOOT_DURATION = 1.5f;
		private const float SPAWN_DURATION = 0.5f;
		private const float TRAP_DURATION = 3.0f;
		private const float SPEED_UP_MIN = 25.0f;
		private const float SPEED_UP_MAX = 30.0f;
		private const float WAVE_DURATION = 10.0f;
		private const float TIME_BETWEEN_STRIKE = 1.0f;
		private const float TIME_BETWEEN_SPAWN = 10.0f;
		private const float SHAKING_TIME = 1.5f;
		private const float VELOCITY = 4.0f;
		private const float DEAD_DURATION = 2.0f;
		private const float FADE_OUT_DURATION = 3.0f;

		private const int MAX_TRAP = 8;
		private const int MAX_SPAWN = 13;

		private QuanticBossAgent _current_agent;
		private bool _launch_dialog;
		private bool _can_launch_strike;
		/// <summary>
		/// _phase starts at -2 and is only ever incremented. This instance is built once in
		/// QuanticBossAgent.Init, so entering the state again resumes at the current phase rather
		/// than restarting.
		/// </summary>
		private int _phase;
		private int _nb_spawn;
		/// <summary>
		/// _spaw_timer spaces single spawns inside a burst, while _launch_spaw_timer counts the
		/// pause between bursts.
		/// </summary>
		private float _spaw_timer;
		private float _launch_spaw_timer;
		private float _shoot_timer;
		private float _wave_timer;
		private float _strike_timer;
		private Vector3 _ref_position;

		public override string GetName()
		{
			return "QuanticEvading";
		}

		public QuanticEvading(FiniteStateMachine agent) : base(agent, (int) QuanticBossAgent.States.Evading)
		{
			// The cast assumes the agent is a QuanticBossAgent; any other agent would leave this
			// null.
			this._current_agent = State.Agent as QuanticBossAgent;
			this._launch_dialog = false;
			this._can_launch_strike = false;
			this._phase = -2;
			this._nb_spawn = 0;
			this._spaw_timer = 0.0f;
			this._shoot_timer = 0.0f;
			this._wave_timer = 0.0f;
			this._strike_timer = 0.0f;
			this._launch_spaw_timer = 0.0f;
			this._ref_position = Vector3.Zero;
		}

		public override void Enter()
		{
			// Phase -2 saves the bloom so that phase -1 can lerp back to it, then turns the screen
			// black.
			if (this._phase == -2)
			{
				// Prepare delay for the intro
				LaserBullet.BulletTexture = null;
				RenderManager.Instance.SaveBloom();
				RenderManager.Instance.BlackScreen();
			}
			else if (this._phase == -1)
			{
				// Prepare intro
				this._current_agent.AI.BossGM.DontUpdateCamera = true;
				this._current_agent.AI.BossGM.InitializeFinalPhase();
				// The boss is put at a fixed start point, and its first collision circle is moved
				// to that same point.
				this._current_agent.AI.Boss.Position.X = 2.75f;
				this._current_agent.AI.Boss.Position.Y = 8.0f;
				this._current_agent.AI.Boss.Position.Z = 0.25f;
				this._current_agent.AI.Boss.Collision.Circles[0].Position = this._current_agent.AI.Boss.Position;
				this._current_agent.AI.Boss.RotationZ = 4.7f;
			}
			else if (this._phase == 0)
			{
				// Prepare camera LERP
				Vector3 temp = this._current_agent.AI.Position;
				// The camera target sits SPEED_UP_MAX (30) below the AI's Y at Z 40.7; phase 4
				// uses SPEED_UP_MIN (25) instead.
				temp.Y -= QuanticEvading.SPEED_UP_MAX;
					temp.Z = 40.7f;
				this._current_agent.AI.BossGM.PrepareCameraLerp(temp);
				// Cleared so that Update launches the dialog only once, after this lerp ends.
				this._launch_dialog = false;
			}
			else if (this._phase == 1)
			{
				// Prepare camera restore
				this._current_agent.AI.BossGM.PrepareCameraRestore();
			}
			else if (this._phase == 2)
			{
				// Prepare second phase
				this._current_agent.AI.BossGM.DontUpdateCamera = false;
				// This hands control back: camera updates resume, the boss is launched, the player
				// is unfrozen and the boss can be hit.
				this._current_agent.AI.BossGM.LaunchBoss();
				this._current_agent.AI.BossGM.UnFreezePlayer(false);
				this._current_agent.AI.CanBeTouch = true;
			}
			else if (this._phase == 3) 
			{
				this._can_launch_strike = true;
				this._spaw_timer = 0.0f;
				this._shoot_timer = 0.0f;
				this._wave_timer = 0.0f;
				this._strike_timer = 0.0f;
				this._nb_spawn = 0;
				// Starting the burst timer at TIME_BETWEEN_SPAWN makes the first burst begin at
				// once rather than after 10 s.
				this._launch_spaw_timer = QuanticEvading.TIME_BETWEEN_SPAWN;
				this._current_agent.AI.UseTrap = false;

			}
			else if (this._phase == 4)
			{
				// Prepare LERP to boss
				this._current_agent.AI.BossGM.FreezePlayer();
				// The player is frozen and every enemy and enemy bullet is cleared before the
				// camera lerps to the boss.
				this._current_agent.AI.BossGM.DestroyAllEnemy();
				this._current_agent.AI.BossGM.DestroyAllEnemyBullets();
				this._current_agent.AI.BossGM.DontUpdateCamera = true;
				Vector3 temp = this._current_agent.AI.Position;
				temp.Y -= QuanticEvading.SPEED_UP_MIN;
				temp.Z = 40.7f;
				this._current_agent.AI.BossGM.PrepareCameraLerp(temp);
			}
			else if (this._phase == 5)
			{
				// Prepare shaking phase dialog
				this._launch_dialog = false;
			}
			else if (this._phase == 6) 
			{
				// Prepare shaking phase
				this._ref_position = this._current_agent.AI.Position;
			}
			else if (this._phase == 7)
			{
				// Prepare launch exploding animation
				this._current_agent.AI.Boss.PlayExplosion();
				this._current_agent.AI.BossGM.DontUpdateCamera = true;
				// The camera restore is only prepared here; phase 8 waits for RestoreCamera to
				// finish.
				this._current_agent.AI.BossGM.PrepareCameraRestore();
			}
			else if (this._phase == 8)
			{
				// Prepare game unfreeze
				this._current_agent.AI.BossGM.UnFreezePlayer(true);
			}
			else if (this._phase == 9)
			{
				// Prepare fade to white
				RenderManager.Instance.PrepareFade();
			}
			else if (this._phase == 10)
			{
				// Load final scene here
				this._current_agent.AI.BossGM.FinishGame();
			}
		}

		/// <summary>
		/// Every branch ends its phase the same way: _phase++ and then ForceSetState on this state,
		/// so any Enter run by that call sees the new value.
		/// </summary>
		public override void Update()
		{
			if (this._phase == -2)
			{
				// Delay for the intro
				if (this._current_agent.GetTimeElapsedInCurState() >= QuanticEvading.DEFAULT_DURATION)
				{
					this._phase++;
					this._current_agent.ForceSetState((int) QuanticBossAgent.States.Evading);
				}
				
				// Boss fading in
				this._current_agent.AI.Chase(this._current_agent.AI.TargetPosition);
				this._current_agent.AI.Boss.RotationZ = this._current_agent.AI.Orientation;
			}
			else if (this._phase == -1)
			{
				// Boss intro
				if (RenderManager.Instance.RestoreBloomByLerp(QuanticEvading.FADE_IN_DURATION))
				{
					this._phase++;
					this._current_agent.ForceSetState((int) QuanticBossAgent.States.Evading);
				}
				
				// Boss fading in
				this._current_agent.AI.Chase(this._current_agent.AI.TargetPosition);
				this._current_agent.AI.Boss.RotationZ = this._current_agent.AI.Orientation;
			}
			else if (this._phase == 0)
			{
				// Execute camera LERP
				if (this._current_agent.AI.BossGM.LerpCamera())
				{
					// The dialog is launched on the first frame the lerp reports done; the phase
					// ends only once the dialog box has closed.
					if (!this._launch_dialog)
					{
						this._launch_dialog = true;
						SP_Game.HUDManager.DialogBox.LaunchDialog("Hal","QuanticBoss6", 0.025f);
					}
					if (this._launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
					{
						this._phase++;	
						this._current_agent.ForceSetState((int) QuanticBossAgent.States.Evading);
					}
				}
			}
			else if (this._phase == 1)
			{
				// Execute camera restore
				if (this._current_agent.AI.BossGM.RestoreCamera())
				{
					this._phase++;
					this._current_agent.ForceSetState((int) QuanticBossAgent.States.Evading);
				}
			}
			else if (this._phase == 2)
			{
				// Boss intro
				if (this._current_agent.GetTimeElapsedInCurState() >= QuanticEvading.DEFAULT_DURATION)
				{
					this._phase++;
					this._current_agent.ForceSetState((int) QuanticBossAgent.States.Evading);
				}
				
				// Boss chasing
				this._current_agent.AI.Chase(this._current_agent.AI.TargetPosition);
				this._current_agent.AI.Boss.RotationZ = this._current_agent.AI.Orientation;
			}
			else if (this._phase == 3)
			{
				// The fight ends at zero life. Traps go off, the boss stops, and
				// ForceRestoreAllBigTetro runs before phase 4 starts.
				if (this._current_agent.AI.Boss.FloatLife <= 0.0f)
				{
					this._phase++;
					this._current_agent.AI.UseTrap = false;
					this._current_agent.AI.Boss.Velocity = Vector3.Zero;
					this._current_agent.AI.ForceRestoreAllBigTetro();
					this._current_agent.ForceSetState((int) QuanticBossAgent.States.Evading);
				}
				else
				{
					// Boss chasing
					this._current_agent.AI.Chase(this._current_agent.AI.TargetPosition);
					this._current_agent.AI.Boss.RotationZ = this._current_agent.AI.Orientation;
					
					// Boss velocity & animation
					Vector2 vect = new Vector2((float) System.Math.Cos(this._current_agent.AI.Orientation), (float) System.Math.Sin(this._current_agent.AI.Orientation));
					this._current_agent.AI.Boss.XVelocity = vect.X * 6;


					// Boss spawn
					if (this._launch_spaw_timer >= QuanticEvading.TIME_BETWEEN_SPAWN)
					{
						if (this._spaw_timer >= QuanticEvading.SPAWN_DURATION && this._current_agent.AI.BossGM.NbSpawn < QuanticEvading.MAX_SPAWN)
						{
							EliteChaseEnemy enemy = EliteChaseEnemyFactory.CreateNew();

							// The factory's model is swapped for the BossCube model at half scale,
							// with its texture scaled and offset.
							RenderManager.Instance.RemoveModel(enemy.Model);
							enemy.Model = RenderManager.Instance.AddModel("Enemies/BossCube",
							                                              RenderManager.MaterialType.EnnemyLambert, Vector3.Zero, Vector3.Zero, Vector3.One, GameplayScreen.EnemiesContent);
							enemy.Model.SetScale(new Vector3(0.5f));
							enemy.Model.CurrentSPGModel.TextureScale(new Vector2(0.5f, 1.0f));
							enemy.Model.CurrentSPGModel.TextureTranslate(new Vector2(1.0f, 0.0f));
							enemy.Model.CurrentSPGModel.YawPitchRollUpdate = false;
							
							enemy.Position.X = this._current_agent.AI.Position.X;
							enemy.Position.Y = 6.5f;
							// Once traps are on, newly spawned enemies drop no loot.
							if (this._current_agent.AI.UseTrap)
								enemy.Loot.DropRate = 0.0f;
							
							enemy.AI.WanderZone = this._current_agent.AI.BossGM.WanderZone;
							enemy.AI.Target = this._current_agent.AI.Target;
							// Each spawned enemy gets 25 life, the SPEED_UP_MIN value.
							enemy.FloatLife = QuanticEvading.SPEED_UP_MIN;
							enemy.Z = 1.5f;
							
							enemy.Activity();
							
							SP_Game.AudioManager.EmitterPosition = new Vector3(enemy.X, 0.0f, enemy.Y);
							SP_Game.AudioManager.Play3DSound("EnemySpawn_Mid");

							this._spaw_timer = 0.0f;
							// NbSpawn, shared through BossGM, is what the cap of 13 checks;
							// _nb_spawn only counts the current burst.
							this._current_agent.AI.BossGM.NbSpawn++;
							this._nb_spawn++;
							
							if (this._nb_spawn >= QuanticEvading.MAX_SPAWN - 1)
							{
								this._launch_spaw_timer = 0.0f;
								this._nb_spawn = 0;
							}
						}
						else
						{
							this._spaw_timer += TimeManager.SecondDifference;
						}
					}
					else
					{
						this._launch_spaw_timer += TimeManager.SecondDifference;
					}
					
					
					
					// Boss shooting projectiles
					if (this._shoot_timer >= QuanticEvading.SHOOT_DURATION)
					{
						this._current_agent.AI.Boss.Shoot(15.0f, 6.0f);
						this._shoot_timer = 0.0f;
					}
					else
					{
						this._shoot_timer += TimeManager.SecondDifference;
					}

					// The thresholds are fractions of MaxLife. With a MaxLife of 800, traps start
					// at 600 (75%) and stay on for the rest of the fight, and cube strikes from
					// the top start at 320 (40%), one per second.
					if (this._current_agent.AI.Boss.FloatLife <= this._current_agent.AI.Boss.MaxLife * 0.75f)
					{
						this._current_agent.AI.UseTrap = true;
					}
					
					// Boss launching strike
					if ((this._current_agent.AI.Boss.FloatLife <= this._current_agent.AI.Boss.MaxLife * 0.4f) && this._can_launch_strike == true)
					{
						if (this._strike_timer >= QuanticEvading.TIME_BETWEEN_STRIKE)
						{	
							this._current_agent.AI.LaunchCubeFromTop(QuanticEvading.SPEED_UP_MIN, QuanticEvading.SPEED_UP_MAX, 5.0f);
							this._strike_timer = 0.0f;
						}
						else
						{
							this._strike_timer += TimeManager.SecondDifference;
						}
					}
				}
			}
			else if (this._phase == 4)
			{
				// Execute camera LERP to boss
				if (this._current_agent.AI.BossGM.LerpCamera())
				{
					this._phase++;
					this._current_agent.ForceSetState((int) QuanticBossAgent.States.Evading);
				}
			}
			else if (this._phase == 5)
			{
				// Open shaking phase dialog
				if (!this._launch_dialog)
				{
					this._launch_dialog = true;
					SP_Game.HUDManager.DialogBox.LaunchDialog("Hal","QuanticBoss7", 0.025f);
					SP_Game.AudioManager.PauseSFX();
				}
				if (this._launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
				{
					this._phase++;	
					this._current_agent.ForceSetState((int) QuanticBossAgent.States.Evading);
					// The death sound starts as the dialog closes and phase 6 begins.
					SP_Game.AudioManager.PlaySound("Boss_Generic_Death_01");
				}
			}
			else if (this._phase == 6)
			{
				// Execute boss shaking
				if (this._current_agent.GetTimeElapsedInCurState() >= QuanticEvading.SHAKING_TIME)
				{
					this._phase++;
					this._current_agent.ForceSetState((int) QuanticBossAgent.States.Evading);
				}
				else
				{
					// Shake boss
					this._current_agent.AI.Shake(this._ref_position, -0.2f, 0.2f);
				}
			}
			else if (this._phase == 7)
			{
				// Execute exploding animation
				if (this._current_agent.GetTimeElapsedInCurState() >= QuanticEvading.DEAD_DURATION)
				{
					this._phase++;
					this._current_agent.ForceSetState((int) QuanticBossAgent.States.Evading);
				}
			}
			else if (this._phase == 8)
			{
				// Execute camera restore
				if (this._current_agent.AI.BossGM.RestoreCamera())
				{
					this._current_agent.AI.BossGM.UnFreezePlayer(true);
					this._current_agent.AI.BossGM.DontUpdateCamera = false;
					this._phase++;
					this._current_agent.ForceSetState((int) QuanticBossAgent.States.Evading);
				}
			}
			else if (this._phase == 9)
			{
				// Execute boss fade out
				if (RenderManager.Instance.FadeOut(QuanticEvading.FADE_OUT_DURATION))
				{
					this._phase++;
					this._current_agent.ForceSetState((int) QuanticBossAgent.States.Evading);
					// After the 3 s fade out, the boss is killed and marked exploded. The Enter
					// for phase 10 then calls FinishGame, and Update has no phase 10 branch, so
					// nothing more runs.
					this._current_agent.AI.Boss.Kill();
					this._current_agent.AI.Boss.SetExploded();
				}
			}
		}
		
		public override void Exit()
		{

		}
	}
}
