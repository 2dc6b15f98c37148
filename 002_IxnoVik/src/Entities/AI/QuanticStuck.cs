/*
 * Moves the fight into its pong part and then hands control to the player state. Phase 0 turns off
 * enemy collision, sets up pong, stops the looping sound and moves the camera and its target. A
 * 0.75 s pause follows, then the big tetrominos are restored with a teleport effect. The state
 * then waits for PongReady and for all four pong walls, and ends with a two-second shake. Each
 * step sets _phase and re-enters, so Enter runs that phase's setup and the state timer restarts.
 */
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
	internal class QuanticStuck : State
	{
		#region Constants
		private const float WAIT_DURATION = 2f;
		#endregion

		#region Fields
		private QuanticBossAgent _current_agent;
		int _phase;
		Vector3 _ref_pos;
		#endregion

		#region Properties
		public override string GetName()
		{
			return "QuanticStuck";
		}
		#endregion

		#region Methods
		public QuanticStuck(FiniteStateMachine agent)
			:
			base(agent, QuanticBossAgent.STATE_STUCK)
		{
			_current_agent = State.Agent as QuanticBossAgent;
			_phase = 0;
		}

		public override void Enter()
		{
			if (_phase == 0)
			{
				_current_agent.AI.BossGM.CanCheckEnemyCollision = false;
				_current_agent.AI.InitializePong();
				_current_agent.AI.BossGM.PrepareCameraAndTargetLerp(new Vector3(0f, 0f, 95f));
				// The handle is set to null after stopping, because the think state starts a new
				// loop only when this field is null.
				if (_current_agent.AI._sound_loop != null)
				{
					_current_agent.AI._sound_loop.Stop(AudioStopOptions.AsAuthored);
					_current_agent.AI._sound_loop = null;
				}

				SP_Game.AudioManager.PlaySound("Boss06_Transition_ToPhase03_01");
			}

			if (_phase == 2)
			{
				_current_agent.AI.ForceRestoreAllBigTetro();
				_current_agent.AI.BossGM.PlayPakuTp(_current_agent.AI.Position);
			}

			if (_phase == 4)
			{
				// The position is copied once on entry (Vector3 is a struct), so every Shake call
				// in phase 4 works from the same base.
				_ref_pos = _current_agent.AI.Parent.Position;
			}
		}

		public override void Update()
		{
			if (_phase == 0)
			{
				// && keeps LerpCameraAndTarget from being called until WAIT_DURATION has passed.
				if (_current_agent.GetTimeElapsedInCurState() >= WAIT_DURATION && _current_agent.AI.BossGM.LerpCameraAndTarget())
				{
					_phase = 1;
					_current_agent.ForceSetState(QuanticBossAgent.STATE_STUCK);
				}
			}
			else if (_phase == 1)
			{
				if (_current_agent.GetTimeElapsedInCurState() >= 0.75f)
				{
					_phase = 2;
					_current_agent.ForceSetState(QuanticBossAgent.STATE_STUCK);
				}
			}
			else if (_phase == 2)
			{
				if (_current_agent.AI.PongReady)
				{
					// Touch and enemy collision come back only when pong is ready; phase 0 had
					// turned collision off.
					_current_agent.AI.CanBeTouch = true;
					_current_agent.AI.BossGM.CanCheckEnemyCollision = true;
					_current_agent.AI.SetPongReady();
					_current_agent.AI.BossGM.PlayerInstance.SpecialPongMode = true;
					_current_agent.AI.BossGM.UnFreezePlayer(false);
					_current_agent.AI.BossGM.PausePakuTp();
					_current_agent.AI.BossGM.DontUpdateCamera = false;
					_phase = 3;
					_current_agent.ForceSetState(QuanticBossAgent.STATE_STUCK);
				}
			}
			else if (_phase == 3)
			{
				if (_current_agent.AI.TetroAgent[0].IsPongWallReady && _current_agent.AI.TetroAgent[1].IsPongWallReady &&
				_current_agent.AI.TetroAgent[2].IsPongWallReady && _current_agent.AI.TetroAgent[3].IsPongWallReady)
				{
					_phase = 4;
					_current_agent.ForceSetState(QuanticBossAgent.STATE_STUCK);
				}
			}
			else if (_phase == 4)
			{
				if (_current_agent.GetTimeElapsedInCurState() >= WAIT_DURATION)
				{
					_current_agent.SetState(QuanticBossAgent.STATE_PLAYER);
				}
				else
				{
					// Runs every frame until WAIT_DURATION has elapsed, passing the base position
					// captured in Enter with the range -0.25 to 0.25.
					_current_agent.AI.Shake(_ref_pos, -0.25f, 0.25f);
				}
			}
		}

		public override void Exit()
		{
		}
		#endregion
	}
}
