/*
 * Runs the two pauses between fight phases, chosen by _phase. On the first entry it starts phase 2
 * of the fight, shows a dialog and plays a transition sound. When the camera boundary lerp and the
 * phase 2 setup are both done, it removes the bomb, clears the player's low-energy mode and moves
 * to the think state. Once Exit has set _phase to 1, later entries start phase 3 instead, show
 * another dialog and move to the stuck state.
 */
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
	internal class QuanticWaiting : State
	{
		#region Fields
		private QuanticBossAgent _current_agent;
		int _phase;
		public bool _launch_dialog;
		bool _play_sound;
		#endregion

		#region Properties
		public override string GetName()
		{
			return "QuanticWaiting";
		}
		#endregion

		#region Methods
		public QuanticWaiting(FiniteStateMachine agent)
			:
			base(agent, QuanticBossAgent.STATE_WAITING)
		{
			_current_agent = State.Agent as QuanticBossAgent;
			_phase = 0;
			_launch_dialog = false;
			_play_sound = false;
		}

		public override void Enter()
		{
			if (_phase == 0)
			{
				_current_agent.AI.BossGM.CanCheckEnemyCollision = false;
				_launch_dialog = false;
				_current_agent.AI.ForceRestoreBigTetro();
				_current_agent.AI.BossGM.InitializePhase2();
				_current_agent.AI.Boss.CurrentPhase = 2;
			}

			if (_phase == 1)
			{
				_launch_dialog = false;
				_current_agent.AI.BossGM.DontUpdateCamera = true;
				_current_agent.AI.BossGM.InitializePhase3();
				_current_agent.AI.Boss.CurrentPhase = 3;
			}
		}

		public override void Update()
		{
			if (_phase == 0)
			{
				if (!_launch_dialog)
				{
					if (!(ScreenManager.CurrentScreen as GameplayScreen).NoDialogMode)
						SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "QuanticBoss3", 0.025f);
					_launch_dialog = true;
				}

				if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
				{
					// _play_sound is never reset, so the sound plays once even though this block
					// runs every frame while the camera lerp goes on.
					if (!_play_sound)
					{
						SP_Game.AudioManager.PlaySound("Boss06_Transition_ToPacman_01");
						_play_sound = true;
					}

					// Because of &&, IsPhase2Ready is only checked once LerpCameraBoundary returns
					// true.
					if (_current_agent.AI.BossGM.LerpCameraBoundary() && _current_agent.AI.BossGM.IsPhase2Ready())
					{
						_current_agent.AI.BossGM.DesactiveBomb();
						(ScreenManager.CurrentScreen as GameplayScreen).PlayerInstance.LOW_ENERGY_MODE = false;
						_current_agent.AI.BossGM.PlayPakuTp(_current_agent.AI.Position);
						_current_agent.SetState(QuanticBossAgent.STATE_THINK);
					}
				}
			}
			else if (_phase == 1)
			{
				if (!_launch_dialog)
				{
					if (!(ScreenManager.CurrentScreen as GameplayScreen).NoDialogMode)
						SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "QuanticBoss4", 0.025f);
					_launch_dialog = true;
				}

				if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
				{
					_current_agent.SetState(QuanticBossAgent.STATE_STUCK);
				}
			}
		}

		public override void Exit()
		{
			// This runs on leaving either phase, so _phase stays 1 from the first exit on.
			_phase = 1;
		}
		#endregion
	}
}
