/*
 * Boss-head state that zeroes the head's speed, switches its laser sight on, and each frame turns
 * toward the player and refreshes the laser, moving to JunkPrepareHooking once AIMING_DURATION
 * (1.5 seconds) has elapsed in the current state.
 */
using Microsoft.Xna.Framework;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// The head shows its laser sight and keeps it on the player for AIMING_DURATION seconds,
    /// turning to follow him.
    /// </summary>
    class JunkAiming : State
    {
        const float AIMING_DURATION = 1.5f;

        private JunkBossAgent _current_agent;

        public override string GetName()
        {
            return "JunkAiming";
        }

        public JunkAiming(FiniteStateMachine agent)
            : base(agent, (int)JunkBossAgent.States.JunkAiming)
        {
            _current_agent = Agent as JunkBossAgent;

        }

        public override void Enter()
        {
            _current_agent.AI.CurrentVelocity = 0f;
            _current_agent.AI.Boss.ActiveLaser(true);
            _current_agent.AI.Boss.UpdateLaser(true);
        }

        public override void Update()
        {
            // With no target player, TargetPosition is Vector3.Zero, so the head turns toward the
            // origin instead.
            _current_agent.AI.Chase(_current_agent.AI.TargetPosition);
            _current_agent.AI.UpdateOrientation();
            _current_agent.AI.Boss.UpdateLaser(true);
            if (_current_agent.GetTimeElapsedInCurState() >= AIMING_DURATION)
            {
                // The switch happens on the first update at or past 1.5 seconds.
                _current_agent.SetState((int)JunkBossAgent.States.JunkPrepareHooking);
            }
        }

        public override void Exit()
        {
        }
    }
}
