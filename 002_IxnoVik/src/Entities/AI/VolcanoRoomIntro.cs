/*
 * Runs the volcano boss room's opening. The boss is held still until the boss game manager's
 * IntroTimer runs out, a dialog plays, and then the camera is lerped before the boss intro state
 * takes over. A _phase counter, set to 0 only in the constructor, splits the work, and
 * force-setting this same state runs Enter again for the camera setup of phase 1.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using IxnoVik.Entities;
using IxnoVik.Entities.AI;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.AI
{
    class VolcanoRoomIntro : State
    {
        private VolcanoBossAgent _current_agent;
        private bool _launch_dialog;
        private int _phase;

        public override string GetName()
        {
            return "RoomIntro";
        }

        public VolcanoRoomIntro(FiniteStateMachine agent) : base(agent, (int)VolcanoBossAgent.VolcanoBossEnum.VOLCANO_BOSS_AGENT_ROOM_INTRO)
        {
            _current_agent = State.Agent as VolcanoBossAgent;
            _launch_dialog = false;
            _phase = 0;
        }

        public override void Enter()
        {
            if (_phase == 0)
            {
                _current_agent.AI.CurrentVelocity = 0;
                _current_agent.AI.RotationZVelocity = 0f;

                _launch_dialog = false;
            }
            else if (_phase == 1)
            {
                // The camera lerp target is the vector (0, -30, 40). Camera updates are switched
                // off here, and the intro state's phase 4 turns them back on.
                _current_agent.AI.BossGM.PrepareCameraLerp(new Microsoft.Xna.Framework.Vector3(0, -30, 40));
                _current_agent.AI.BossGM.DontUpdateCamera = true;
            }
        }

        public override void Update()
        {
            if (_phase == 0)
            {
                if (_current_agent.AI.BossGM.IntroTimer <= 0 && !_launch_dialog)
                {
                    // With dialogs disabled the flag still gets set, so the phase moves on as soon
                    // as the box reports closed.
                    if (!((IxnoVik.Screens.GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen).NoDialogMode)
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "BossVolcanoIntro", 0.025f);
                    _launch_dialog = true;
                }

                if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                {
                    _phase++;
                    _current_agent.ForceSetState((int)VolcanoBossAgent.VolcanoBossEnum.VOLCANO_BOSS_AGENT_ROOM_INTRO);
                }
            }
            else if (_phase == 1)
            {
                if (_current_agent.AI.BossGM.LerpCamera())
                {
                    _current_agent.SetState((int)VolcanoBossAgent.VolcanoBossEnum.VOLCANO_BOSS_AGENT_INTRO);
                }
            }
        }

        public override void Exit()
        {
        }
    }
}
