/*
 * Wind-up before the ram. Enter stops the head, refreshes the laser and starts a rotation lerp at
 * TILT_VELOCITY. Update keeps refreshing the laser each frame and, once LerpRotation returns true,
 * switches to JunkHooking, which rushes to Boss.LaserTarget.
 */
using Microsoft.Xna.Framework;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// The laser sight locks where the player stood and the head tilts back (LerpRotation), winding
    /// up its ram.
    /// </summary>
    class JunkPrepareHooking : State
    {
        /// <summary>
        /// This is a rotation speed for LerpRotationVelocity. It is not comparable to the position
        /// lerp speeds used by the other states.
        /// </summary>
        const float TILT_VELOCITY = 2f;

        private JunkBossAgent _current_agent;

        public override string GetName()
        {
            return "JunkPrepareHooking";
        }

        public JunkPrepareHooking(FiniteStateMachine agent)
            : base(agent, (int)JunkBossAgent.States.JunkPrepareHooking)
        {
            _current_agent = Agent as JunkBossAgent;

        }

        public override void Enter()
        {
            _current_agent.AI.CurrentVelocity = 0f;
            _current_agent.AI.Boss.UpdateLaser(false);
            _current_agent.AI.LerpRotationVelocity = TILT_VELOCITY;
            _current_agent.AI.PrepareLerpRotation();
        }

        public override void Update()
        {
            // The laser is refreshed on every frame of the tilt. JunkHooking's Enter then turns it
            // off and lerps to LaserTarget.
            _current_agent.AI.Boss.UpdateLaser(false);
            if (_current_agent.AI.LerpRotation())
            {
                _current_agent.SetState((int)JunkBossAgent.States.JunkHooking);
            }
        }

        public override void Exit()
        {
        }
    }
}
