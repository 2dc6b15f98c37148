/*
 * Return leg of the head's machine: Enter zeroes CurrentVelocity and sets up a lerp back to
 * Boss.InitialPosition at RETURN_VELOCITY. Update then advances that lerp once per frame and
 * switches to JunkThinking as soon as LerpPosition returns true.
 */
using Microsoft.Xna.Framework;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// The head goes back to its starting place, then resumes its barrel throwing.
    /// </summary>
    class JunkChasing : State
    {
        /// <summary>
        /// Same lerp speed as JunkPreparing, slower than the 0.75 of JunkBossIntro and the 1.5 of
        /// the ram in JunkHooking.
        /// </summary>
        const float RETURN_VELOCITY = 0.5f;

        private JunkBossAgent _current_agent;

        public override string GetName()
        {
            return "JunkChasing";
        }

        public JunkChasing(FiniteStateMachine agent)
            : base(agent, (int)JunkBossAgent.States.JunkChasing)
        {
            _current_agent = Agent as JunkBossAgent;

        }

        public override void Enter()
        {
            _current_agent.AI.CurrentVelocity = 0f;
            _current_agent.AI.LerpVelocity = RETURN_VELOCITY;
            _current_agent.AI.PrepareLerp(_current_agent.AI.Boss.InitialPosition);
        }

        public override void Update()
        {
            // There is no time limit: the head stays in this state for as many frames as the lerp
            // needs.
            if (_current_agent.AI.LerpPosition())
            {
                _current_agent.SetState((int)JunkBossAgent.States.JunkThinking);
            }
        }

        public override void Exit()
        {
        }
    }
}
