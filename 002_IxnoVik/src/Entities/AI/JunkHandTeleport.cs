/*
 * Teleports both hands, then hands control to whichever state the caller stored in
 * TeleportNextState. Phase 0 waits WAITING_DURATION in the state, prepares the teleport and
 * re-requests this state. Phase 1 polls TeleportCash until it returns true, sets the hands'
 * rotations for the boss phase, resets _phase and leaves. The caller sets the teleport targets
 * beforehand, as JunkHandCrush does with SetTeleportTarget.
 */
using Microsoft.Xna.Framework;
using FlatRedBall.Input;
using FlatRedBall.Math.Geometry;

namespace IxnoVik.Entities.AI
{
    class JunkHandTeleport : State
    {
        private const float WAITING_DURATION = 0.5f;

        private JunkHandBossAgent _current_agent;
        private int _phase;

        public override string GetName()
        {
            return "JunkHandTeleport";
        }

        public JunkHandTeleport(FiniteStateMachine agent)
            : base(agent, (int)EnnemyState.JunkHandTeleport)
        {
            _current_agent = (JunkHandBossAgent)Agent;
            _phase = 0; // 0 Маркер, 1 телепортация
        }

        public override void Enter()
        {
            // JunkHandCrush sets CanBeTouch back to true when it starts a new attack cycle.
            _current_agent.AI.CanBeTouch = false;
            _current_agent.AI.Boss.ActivateCollision(0);
        }

        public override void Update()
        {
            if (_phase == 0)
            {
                if (_current_agent.GetTimeElapsedInCurState() >= WAITING_DURATION)
                {
                    _phase++;
                    _current_agent.AI.Boss.PrepareTeleport(true);
                    _current_agent.ForceSetState((int)EnnemyState.JunkHandTeleport);
                }
            }
            else if (_phase == 1)
            {
                if (_current_agent.AI.Boss.TeleportCash())
                {
                    // On arrival in boss phase 2 both hands turn -Pi/2 about Y and get Z angles of
                    // Pi - Pi/8 and Pi/8; otherwise they get Pi/2 about X and opposite Pi/2 turns
                    // about Y.
                    if (_current_agent.AI.BossGM.Phase == 2)
                    {
                        _current_agent.AI.Boss.RotateRightY(-MathHelper.PiOver2);
                        _current_agent.AI.Boss.RotateLeftY(-MathHelper.PiOver2);
                        _current_agent.AI.Boss.RotateRightZ(MathHelper.Pi - MathHelper.PiOver4 / 2.0f);
                        _current_agent.AI.Boss.RotateLeftZ(MathHelper.PiOver4 / 2.0f);
                    }
                    else
                    {
                        _current_agent.AI.Boss.RotateRightX(MathHelper.PiOver2);
                        _current_agent.AI.Boss.RotateLeftX(MathHelper.PiOver2);
                        _current_agent.AI.Boss.RotateRightY(-MathHelper.PiOver2);
                        _current_agent.AI.Boss.RotateLeftY(MathHelper.PiOver2);
                    }

                    // Reset before leaving so the next teleport starts with the wait again.
                    _phase = 0;
                    _current_agent.SetState((int)_current_agent.TeleportNextState);
                }
            }
        }

        public override void Exit()
        {
        }
    }
}
