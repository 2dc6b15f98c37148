/*
 * Runs the room lead-in to the Fred fight in three steps inside one state. After 2 s in the state
 * it takes over the camera, freezes and heals the player and places both. It then waits until
 * bloom is restored over FADE_IN_DURATION. Finally it shows a dialog and, once the box is closed,
 * switches to FredQuanticBossIntro and plays the fanfare. _phase persists across the ForceSetState
 * calls that mark each step.
 */
using Microsoft.Xna.Framework;
using IxnoVik.Screens;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.AI
{
    class FredQuanticRoomIntro : State
    {
        private const float FADE_IN_DURATION = 3.0f;


        private FredBossAgent _current_agent;
        private bool _launch_dialog;
        private int _phase;

        public override string GetName()
        {
            return "FredQuanticRoomIntro";
        }

        public FredQuanticRoomIntro(FiniteStateMachine agent)
            : base(agent, (int)EnnemyState.FredQuanticRoomIntro)
        {
            _current_agent = (FredBossAgent)Agent;
            _phase = 0;
        }

        public override void Enter()
        {
        }

        public override void Update()
        {
            if (_phase == 0)
            {
                if (_current_agent.GetTimeElapsedInCurState() >= 2.0f)
                {
                    _phase++;
                    // The previous camera position is saved, and DontUpdateCamera is raised,
                    // before the camera is placed by hand at (0, -13, 9.5) below.
                    _current_agent.AI.BossGM.SetLastCamPosition();
                    _current_agent.AI.BossGM.DontUpdateCamera = true;
                    _current_agent.AI.BossGM.FreezePlayer();
                    _current_agent.AI.BossGM.PlayerInstance.Position = new Microsoft.Xna.Framework.Vector3(2.65f, -5.4f, 0.7f);
                    // Pi - Pi/4 is a 135-degree turn about Z.
                    _current_agent.AI.BossGM.PlayerInstance.RotationZ = MathHelper.Pi - MathHelper.PiOver4;
                    _current_agent.AI.BossGM.PlayerInstance.RestoreAllLife();
                    FlatRedBall.Graphics.Renderer.Camera.Position = new Microsoft.Xna.Framework.Vector3(0.0f, -13.0f, 9.5f);

                    _current_agent.AI.BossGM.ChangeShadowMapParameters(
                        1.0f,
                        20.0f);

                    _current_agent.ForceSetState((int)EnnemyState.FredQuanticRoomIntro);
                }
            }
            else if (_phase == 1)
            {
                // Phase 1 ends on the first frame RestoreBloomByLerp returns true.
                if (RenderManager.Instance.RestoreBloomByLerp(FADE_IN_DURATION))
                {
                    _phase++;
                    _current_agent.ForceSetState((int)EnnemyState.FredQuanticRoomIntro);
                }
            }
            else
            {
                // Every phase past 1 lands here; _launch_dialog stops the dialog from being
                // launched twice, and with NoDialogMode the state leaves once IsOpen reads false.
                if (_launch_dialog == false)
                {
                    _launch_dialog = true;
                    if (((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode == false)
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "QuanticFred7", 0.025f);
                }

                if (_launch_dialog && SP_Game.HUDManager.DialogBox.IsOpen == false)
                {
                    _current_agent.SetState((int)EnnemyState.FredQuanticBossIntro);
                    SP_Game.AudioManager.PlaySound("Boss_06_Transition_Boss07_Fanfare_01");
                }
            }
        }

        public override void Exit()
        {
        }
    }
}
