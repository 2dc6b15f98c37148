/*
 * Sets up the arena between the room intro and the boss entrance. Phase 0 polls
 * ActivateBigTetromino every frame until it returns true, then re-enters so that Enter prepares
 * both rotations of the big tetrominos. One second later a dialog is launched once, and when the
 * box is closed control passes to the boss intro state.
 */
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
	internal class QuanticIntro : State
	{
		#region Constants
		private const float DEFAULT_DURATION = 1f;
		#endregion

		#region Fields
		private QuanticBossAgent _current_agent;
		int _phase;
		bool _launch_dialog;
		#endregion

		#region Properties
		public override string GetName()
		{
			return "QuanticIntro";
		}
		#endregion

		#region Methods
		public QuanticIntro(FiniteStateMachine agent)
			:
			base(agent, QuanticBossAgent.STATE_INTRO)
		{
			_current_agent = State.Agent as QuanticBossAgent;
			_phase = 0;
			_launch_dialog = false;
		}

		public override void Enter()
		{
			if (_phase == 1)
			{
				_launch_dialog = false;
				_current_agent.AI.BossGM.PrepareRotateAllBigTetrominoVertical();
				_current_agent.AI.BossGM.PrepareRotateAllBigTetrominoHorizontal();
			}
		}

		public override void Update()
		{
			if (_phase == 0)
			{
				if (_current_agent.AI.BossGM.ActivateBigTetromino())
				{
					_phase++;
					_current_agent.ForceSetState(QuanticBossAgent.STATE_INTRO);
				}
			}
			else
			{
				// Any phase other than 0 takes this branch, and the one-second delay is counted
				// from the re-entry made at the end of phase 0.
				if (_current_agent.GetTimeElapsedInCurState() >= DEFAULT_DURATION)
				{
					if (!_launch_dialog)
					{
						_launch_dialog = true;
						if (!(ScreenManager.CurrentScreen as GameplayScreen).NoDialogMode)
							SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "QuanticFred2", 0.025f);
					}

					if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
					{
						_current_agent.SetState(QuanticBossAgent.STATE_INTRO_BOSS);
					}
				}
			}
		}

		public override void Exit()
		{
		}
		#endregion
	}
}
