/*
 * Carries the head to HeadAttackPosition. Enter zeroes CurrentVelocity and sets up a lerp at
 * PREPARING_VELOCITY, and Update advances it each frame. The state switches to JunkAiming when
 * LerpPosition returns true. JunkWait comes here whenever it was not entered from JunkIntro.
 */
using Microsoft.Xna.Framework;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// The head moves to the attack position of the current phase (HeadAttackPosition) before
    /// aiming at the player.
    /// </summary>
    class JunkPreparing : State
    {
        const float PREPARING_VELOCITY = 0.5f;

        private JunkBossAgent _current_agent;

        public override string GetName()
        {
            return "JunkPreparing";
        }

        public JunkPreparing(FiniteStateMachine agent)
            : base(agent, (int)JunkBossAgent.States.JunkPreparing)
        {
            _current_agent = Agent as JunkBossAgent;

        }

        public override void Enter()
        {
            _current_agent.AI.CurrentVelocity = 0f;
            _current_agent.AI.LerpVelocity = PREPARING_VELOCITY;
            // The target is taken once, on entry, from the AI's current HeadAttackPosition.
            _current_agent.AI.PrepareLerp(_current_agent.AI.HeadAttackPosition);
        }

        public override void Update()
        {
            // Checked every frame with no time limit, so the aim starts only once the head has
            // arrived.
            if (_current_agent.AI.LerpPosition())
            {
                _current_agent.SetState((int)JunkBossAgent.States.JunkAiming);
            }
        }

        public override void Exit()
        {
        }
    }
}
