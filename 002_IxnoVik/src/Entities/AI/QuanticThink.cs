/*
 * Runs the pacman part of the fight as a chain of phases kept in _phase. It waits for the four
 * tetrominos, builds the pacman, lerps the camera to a fixed view, places the pacman, restores the
 * camera after a dialog and releases the player. It then loops between a short wait in phase 5 and
 * a lerp to the next destination in phase 6. The loop ends when PrepareDestinationPhase2 reports
 * true, which leads through phase 7 to the tetromino-init state. Each step sets _phase and calls
 * ForceSetState, so the new phase's Enter runs and the state timer restarts.
 */
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
	internal class QuanticThink : State
	{
		#region Constants
		private const float DEFAULT_DURATION = 0.25f;
		private const float WAIT_DURATION = 2f;
		#endregion

		#region Fields
		private QuanticBossAgent _current_agent;
		int _phase;
		bool _launch_dialog;
		#endregion

		#region Properties
		public override string GetName()
		{
			return "QuanticThink";
		}
		#endregion

		#region Methods
		public QuanticThink(FiniteStateMachine agent)
			:
			base(agent, QuanticBossAgent.STATE_THINK)
		{
			_current_agent = State.Agent as QuanticBossAgent;
			_phase = 0;
		}

		public override void Enter()
		{
			if (_phase == 0)
			{
				_current_agent.AI.InitializePacman();
			}
			else if (_phase == 1)
			{
				_current_agent.AI.BossGM.PausePakuTp();
				// DontUpdateCamera stays true from here to the end of phase 3, covering both the
				// camera lerp and the camera restore.
				_current_agent.AI.BossGM.DontUpdateCamera = true;
				_current_agent.AI.BossGM.PrepareCameraLerp(new Vector3(-20f, -36f, 40.7f));
			}
			else if (_phase == 3)
			{
				_launch_dialog = false;
				_current_agent.AI.BossGM.DontUpdateCamera = true;
				_current_agent.AI.BossGM.PrepareCameraRestore();
			}
			else if (_phase == 5)
			{
				// When this returns true, the 5 and 6 loop ends: _phase becomes 7, and Update
				// leaves for the tetromino-init state on its next call.
				if(_current_agent.AI.PrepareDestinationPhase2())
				{
					_phase = 7;
					return;
				}
			}
			else if (_phase == 6)
			{
				_current_agent.AI.PrepareLerp();
			}
		}

		public override void Update()
		{
			if (_phase == 0)
			{
				// Wait for all tetros ready
				if (_current_agent.AI.TetroAgent[0].IsReady && _current_agent.AI.TetroAgent[1].IsReady &&
					_current_agent.AI.TetroAgent[2].IsReady && _current_agent.AI.TetroAgent[3].IsReady)
				{
					_phase = 1;
					_current_agent.AI.BuildPacman();
					_current_agent.ForceSetState(QuanticBossAgent.STATE_THINK);
				}
			}
			else if (_phase == 1)
			{
				if (_current_agent.AI.BossGM.LerpCamera())
				{
					_phase = 2;
					_current_agent.AI.Boss.ChangeStylePhase2 = true;
					_current_agent.ForceSetState(QuanticBossAgent.STATE_THINK);
				}
			}
			else if (_phase == 2)
			{
				if (_current_agent.AI.PlacePacman())
				{
					_phase = 3;
					_current_agent.ForceSetState(QuanticBossAgent.STATE_THINK);
				}
			}
			else if (_phase == 3)
			{
				// The dialog starts only 1.5 s after the re-entry into phase 3.
				if (_current_agent.GetTimeElapsedInCurState() >= 1.5f)
				{
					if (!_launch_dialog)
					{
						if (!(ScreenManager.CurrentScreen as GameplayScreen).NoDialogMode)
							SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "QuanticFred4", 0.025f);
						_launch_dialog = true;
					}

					// Because of &&, RestoreCamera is not called until the dialog has been
					// launched and closed, so the camera restore waits for the dialog.
					if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen && _current_agent.AI.BossGM.RestoreCamera())
					{
						_phase = 4;
						_current_agent.AI.BossGM.UnFreezePlayer(false);
						_current_agent.AI.BossGM.DontUpdateCamera = false;
						_current_agent.AI.PacmanReady = true;
						_current_agent.ForceSetState(QuanticBossAgent.STATE_THINK);
						// A loop is started only when none is held; the stuck state stops it and
						// sets the field back to null.
						if(_current_agent.AI._sound_loop == null)
							_current_agent.AI._sound_loop = SP_Game.AudioManager.Play3DLoopSound("Boss06_Pacman_Loop_01");
					}
				}
			}
			else if (_phase == 4)
			{
				if (_current_agent.GetTimeElapsedInCurState() >= WAIT_DURATION)
				{
					_phase = 5;
					_current_agent.ForceSetState(QuanticBossAgent.STATE_THINK);
				}
			}
			else if (_phase == 5)
			{
				if (_current_agent.GetTimeElapsedInCurState() >= DEFAULT_DURATION)
				{
					_phase = 6;
					_current_agent.ForceSetState(QuanticBossAgent.STATE_THINK);
				}
			}
			else if (_phase == 6)
			{
				// While IsShieldCollision is true, LerpPosition is not called and the boss stays
				// where it is. Once the lerp finishes, phase 5 picks a new destination and waits
				// 0.25 s.
				if (!_current_agent.AI.BossGM.IsShieldCollision && _current_agent.AI.LerpPosition())
				{
					_phase = 5;
					// Enemy collision is turned on again after every completed move.
					_current_agent.AI.BossGM.CanCheckEnemyCollision = true;
					_current_agent.ForceSetState(QuanticBossAgent.STATE_THINK);
				}
			}
			else if (_phase == 7)
			{
				// _phase stays 7 after the hand-off.
				_current_agent.AI.SetPhase2StartDestination();
				_current_agent.SetState(QuanticBossAgent.STATE_TETRO_INIT);
			}
		}

		public override void Exit()
		{
		}
		#endregion
	}
}
