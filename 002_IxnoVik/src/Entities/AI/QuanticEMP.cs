/*
 * Temporary stun state. For EMP_DEFAULT_DURATION (2.5) seconds the boss shakes around the position
 * it held on entry, with the EMP effect shown on its model, and then it returns to the state that
 * was active before. Exit turns the effect off and clears IsEMP, so both are reset however the
 * state is left.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GraphicEngine;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
    class QuanticEMP : State
    {
        private QuanticBossAgent _current_agent;
        private Vector3 _ref_position;

        private float EMP_DEFAULT_DURATION = 2.5f;

        public override string GetName() { return "QuanticEMP"; }

        public QuanticEMP(FiniteStateMachine agent)
            : base(agent, (int)QuanticBossAgent.AgentState.EMP)
        {
            _current_agent = State.Agent as QuanticBossAgent;
            _ref_position = Vector3.Zero;
        }

        public override void Enter()
        {
            _ref_position = _current_agent.AI.Position;
            _current_agent.AI.Boss.EnableEmpOnModel(true);
        }

        public override void Update()
        {
            // PreviousState is the state to resume; QuanticWander checks for EMP as its previous
            // state to restore its saved velocity.
            if (_current_agent.GetTimeElapsedInCurState() >= EMP_DEFAULT_DURATION)
                _current_agent.SetStateAndLock(_current_agent.PreviousState, false);
            else
                _current_agent.AI.Shake(_ref_position, -0.1f, 0.1f);
        }

        public override void Exit()
        {
            _current_agent.AI.Boss.EnableEmpOnModel(false);
            _current_agent.AI.IsEMP = false;
        }
    }
}
