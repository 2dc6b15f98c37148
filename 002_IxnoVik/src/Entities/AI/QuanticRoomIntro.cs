/*
 * Plays the opening of the boss room. The screen goes black and the saved bloom is brought back by
 * a three-second lerp, after which two dialogs run in turn before the intro state takes over.
 * Phase 0 is set up in Enter and polled in Update. The re-entry after the fade starts phase 1,
 * which first waits for the BossGM intro timer to reach zero.
 */
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GraphicEngine;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
	internal class QuanticRoomIntro : State
	{
		#region Constants
		private const float FADE_IN_DURATION = 3f;
		#endregion

		#region Fields
		private QuanticBossAgent _current_agent;
		bool _launch_dialog1;
		bool _launch_dialog2;
		int _phase;
		#endregion

		#region Properties
		public override string GetName()
		{
			return "QuanticRoomIntro";
		}
		#endregion

		#region Methods
		public QuanticRoomIntro(FiniteStateMachine agent)
			:
			base(agent, QuanticBossAgent.STATE_ROOM_INTRO)
		{
			_current_agent = State.Agent as QuanticBossAgent;
			_launch_dialog1 = false;
			_phase = 0;
		}

		public override void Enter()
		{
			if (_phase == 0)
			{
				// SaveBloom is called before BlackScreen, and the lerp in Update then restores the
				// bloom over FADE_IN_DURATION.
				RenderManager.Instance.SaveBloom();
				RenderManager.Instance.BlackScreen();
			}
		}

		public override void Update()
		{
			if(_phase == 0)
			{
				if (RenderManager.Instance.RestoreBloomByLerp(FADE_IN_DURATION))
				{
					_phase++;
					_current_agent.ForceSetState(QuanticBossAgent.STATE_ROOM_INTRO);
				}
			}
			else
			{
				if (_current_agent.AI.BossGM.IntroTimer <= 0f && !_launch_dialog1)
				{
					_launch_dialog1 = true;
					if (!(ScreenManager.CurrentScreen as GameplayScreen).NoDialogMode)
						SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "QuanticFred1", 0.025f);
				}

				// The second dialog starts only after the first box has closed. Both flags are set
				// even in NoDialogMode, so the chain still reaches the intro state.
				// _launch_dialog2 starts false because the constructor leaves it at its default.
				if (_launch_dialog1 && !SP_Game.HUDManager.DialogBox.IsOpen)
				{
					if (!_launch_dialog2)
					{
						_launch_dialog2 = true;
						if (!(ScreenManager.CurrentScreen as GameplayScreen).NoDialogMode)
							SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "QuanticBoss1", 0.025f);
					}

					if (_launch_dialog2 && !SP_Game.HUDManager.DialogBox.IsOpen)
					{
						_current_agent.SetState(QuanticBossAgent.STATE_INTRO);
						SP_Game.AudioManager.PlaySound("Boss_06_Intro_GroundFalling_01");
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
