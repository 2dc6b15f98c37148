/*
 * Runs the boss's entrance in three steps kept in _phase, which keeps its value between entries
 * into this state. Phase 0 arms the bomb, sets up phase 1 of the fight and waits for a dialog to
 * close. Phase 1 shakes the player for two seconds, then waits for all four tetromino agents and a
 * second dialog. Phase 2 lerps the boss into place at VELOCITY and hands over to chasing. Each
 * step sets _phase before ForceSetState, so the next Enter runs that phase's setup.
 */
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Screens;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.Entities.AI
{
	internal class QuanticBossIntro : State
	{
		#region Constants
		const float VELOCITY = 2.5f;
		private const float DEFAULT_DURATION = 2f;
		#endregion

		#region Fields
		private QuanticBossAgent _current_agent;
		int _phase;
		bool _launch_dialog;
		#endregion

		#region Properties
		public override string GetName()
		{
			return "QuanticBossIntro";
		}
		#endregion

		#region Methods
		public QuanticBossIntro(FiniteStateMachine agent)
			:
			base(agent, QuanticBossAgent.STATE_INTRO_BOSS)
		{
			_current_agent = State.Agent as QuanticBossAgent;
			_phase = 0;
		}

		public override void Enter()
		{
			if (_phase == 0)
			{
				_launch_dialog = false;
				// The boss stays untouchable for the whole intro; only the end of phase 2 sets
				// this back to true.
				_current_agent.AI.CanBeTouch = false;
				_current_agent.AI.BossGM.ActivateBomb();
				_current_agent.AI.BossGM.InitializePhase1();
				SP_Game.AudioManager.PlaySound("Boss06_Intro_EMP_01");
			}
			else if (_phase == 1)
			{
				_launch_dialog = false;
			}
			else if (_phase == 2)
			{
				_current_agent.AI.PrepareIndex();
				_current_agent.AI.LerpVelocity = VELOCITY;
				_current_agent.AI.PrepareLerp();
			}
		}

		public override void Update()
		{
			if (_phase == 0)
			{
				if (!_launch_dialog)
				{
					// The flag is set even when NoDialogMode skips the dialog, so the closed-box
					// check below lets the intro move on without waiting.
					_launch_dialog = true;
					if (!(ScreenManager.CurrentScreen as GameplayScreen).NoDialogMode)
						SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "QuanticBoss2", 0.025f);
				}

				if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
				{
					_phase = 1;
					_current_agent.AI.BossGM.IsReady = true;
					_current_agent.ForceSetState(QuanticBossAgent.STATE_INTRO_BOSS);
					SP_Game.AudioManager.PlaySound("Boss06_Intro_Debuff_01");
				}
			}
			else if (_phase == 1)
			{
				if (_current_agent.GetTimeElapsedInCurState() >= DEFAULT_DURATION)
				{
					// The timer is tested first, so tetromino readiness is only checked once the
					// two-second shake is over.
					if (_current_agent.AI.TetroAgent[0].IsReady && _current_agent.AI.TetroAgent[1].IsReady &&
						_current_agent.AI.TetroAgent[2].IsReady && _current_agent.AI.TetroAgent[3].IsReady)
					{
						if (!_launch_dialog)
						{
							_launch_dialog = true;
							if (GlobalDatas.Instance.OptionsDatas.Vibration)
								InputManager.Xbox360GamePads[0].SetVibration(0f, 0f);
							if (!(ScreenManager.CurrentScreen as GameplayScreen).NoDialogMode)
								SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "QuanticFred3", 0.025f);
						}

						if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
						{
							_phase = 2;
							_current_agent.ForceSetState(QuanticBossAgent.STATE_INTRO_BOSS);
						}
					}
				}
				else
				{
					// Until DEFAULT_DURATION has passed, the pad vibration and the player shake
					// are applied again every frame; the vibration goes back to zero only when all
					// four tetrominos are ready.
					if (GlobalDatas.Instance.OptionsDatas.Vibration)
						InputManager.Xbox360GamePads[0].SetVibration(0.3f, 0.3f);
					_current_agent.AI.BossGM.ShakePlayer();
				}
			}
			else if (_phase == 2)
			{
				// LerpPosition returns true once the boss reaches the target prepared in Enter;
				// _phase stays 2 after the hand-off.
				if (_current_agent.AI.LerpPosition())
				{
					_current_agent.AI.BossGM.LaunchBoss();
					_current_agent.AI.BossGM.UnFreezePlayer(false);
					_current_agent.AI.CanBeTouch = true;
					_current_agent.AI.BossGM.DontUpdateCamera = false;
					_current_agent.SetState(QuanticBossAgent.STATE_CHASING);
				}
			}
		}

		public override void Exit()
		{
		}
		#endregion
	}
}
