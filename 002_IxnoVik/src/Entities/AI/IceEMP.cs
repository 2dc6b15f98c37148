/*
 * Stuns the ice boss for 2.5 s of EMP. Enter records its position, turns on the model's EMP effect
 * and zeroes its speed. Update then shakes it around that spot, and afterwards hands control back
 * to whichever state was active before.
 */
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.AI
{
    class IceEMP : State
    {
        private readonly float EMP_DEFAULT_DURATION = 2.5f;
        private IceBossAgent _current_agent;

        private Vector3 _ref_position;

        public override string GetName() { return "IceEMP"; }

        public IceEMP(FiniteStateMachine agent) : base(agent, (int)IceBossEnums.STATE_EMP)
        {
            _current_agent = Agent as IceBossAgent;
            _ref_position = Vector3.Zero;
        }

        public override void Enter()
        {
            _ref_position = _current_agent.AI.Position;
            _current_agent.AI.Boss.EnableEmpOnModel(true);
            _current_agent.AI.CurrentVelocity = 0;
            _current_agent.AI.LerpVelocity = 0;
        }

        public override void Update()
        {
            if (_current_agent.GetTimeElapsedInCurState() >= EMP_DEFAULT_DURATION)
            {
                // Returns to PreviousState; the shake below still runs on this last frame.
                _current_agent.SetStateAndLock(_current_agent.PreviousState, false);
            }

            _current_agent.AI.Shake(_ref_position, -0.1f, 0.1f);
        }

        public override void Exit()
        {
            _current_agent.AI.Boss.EnableEmpOnModel(false);
        }
    }
}
