/*
 * Opens the boss room. The boss stands still and keeps turning toward the target until the BossGM
 * intro timer runs out. Then the IceBossIntro1 line is shown, and closing it moves the agent to
 * INTRO.
 */
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
    class IceRoomIntro : State
    {
        IceBossAgent _current_agent = null;
        /// <summary>
        /// Set once the intro timer has run out and never cleared, so the line is launched at most
        /// once.
        /// </summary>
        bool _launch_dialog;
        public override string GetName()
        {
            return "IceRoomIntro";
        }

        public IceRoomIntro(FiniteStateMachine agent)
            : base(agent, (int)IceStateType.ROOM_INTRO)
        {
            _current_agent = Agent as IceBossAgent;
            _launch_dialog = false;
        }

        public override void Enter()
        {
            _current_agent.AI.CurrentVelocity = 0.0f;
        }

        public override void Update()
        {
            if (_current_agent.AI.BossGM.IntroTimer <= 0.0f && !_launch_dialog)
            {
                _launch_dialog = true;
                if (!((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode)
                {
                    SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "IceBossIntro1", 0.025f);
                }
            }

            // Tested every frame after the launch. In NoDialogMode no line is launched, so the
            // move waits only on IsOpen.
            if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen) 
            {
                _current_agent.SetState((int)IceStateType.INTRO);
            }

            _current_agent.AI.Chase(_current_agent.AI.TargetPosition);
            _current_agent.AI.UpdateOrientation();
        }

        public override void Exit()
        {
        }
    }

}
