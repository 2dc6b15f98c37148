/*
 * Drives the clap strike itself. Enter turns the phase-dependent clap speed into a lerp rate and
 * sets up a hand rotation. Unless the previous state was Idle, Update runs the position lerp until
 * it reports true, rotating the hands meanwhile, and then shakes the camera, counts the clap and
 * moves to Attack. Enter sets no position endpoints, so the lerp continues toward whatever targets
 * the boss already holds.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Math.Geometry;

namespace IxnoVik.Entities.AI
{
    class JunkHandClaping : State
    {
        #region Constants

        private const float SPEED_DEFAULT = 40f;
        private const float SPEED_PHASE2 = 50f;
        private const float DISTANCE = 10f;
        #endregion

        private JunkHandBossAgent _current_agent;

        public override string GetName()
        {
            return "JunkHandClaping";
        }

        #region Constructor

        public JunkHandClaping(FiniteStateMachine agent) : base(agent, (int)JunkHandBossState.Clap)
        {
            _current_agent = State.Agent as JunkHandBossAgent;
        }

        #endregion

        #region Main Methods

        public override void Enter()
        {
            float speed = _current_agent.AI.BossGM.Phase == 2 ? SPEED_PHASE2 : SPEED_DEFAULT;
            // Speed over DISTANCE gives the lerp rate: 40 / 10 = 4 normally and 50 / 10 = 5 in
            // phase 2. The position lerp and the rotation are fed this same rate.
            float vel = speed / DISTANCE;
            _current_agent.AI.Boss.LerpVelocity = vel;

            // Compute orientation
            if (_current_agent.AI.BossGM.Phase == 2)
            {
                _current_agent.AI.Boss.PrepareLerpRotationZ(MathHelper.Pi, 0, vel);
            }
            else
            {
                _current_agent.AI.Boss.PrepareLerpRotationY(-MathHelper.PiOver2, MathHelper.PiOver2, vel);
            }
        }

        public override void Update() 
        {
            // Arriving here straight from Idle skips the strike and goes directly to Reach.
            if (_current_agent.PreviousState == (int)JunkHandBossState.Idle)
            {
                _current_agent.SetState((int)JunkHandBossState.Reach);
            }
            else if (_current_agent.AI.Boss.LerpPosition())
            {
                _current_agent.AI.BossGM.CameraShake = 0.25f;
                _current_agent.AI.BossGM.CameraShakePower = 0.2f;
                // Each landed clap raises NbClap, which Reach compares with its attempt limit.
                _current_agent.AI.NbClap++;
                _current_agent.SetState((int)JunkHandBossState.Attack);
            }
            else
            {
                if (_current_agent.AI.BossGM.Phase == 2)
                {
                    _current_agent.AI.Boss.LerpRotationZ();
                }
                else
                {
                    _current_agent.AI.Boss.LerpRotationY();
                }
            }
        }

        public override void Exit() { }

        #endregion
    }
}
