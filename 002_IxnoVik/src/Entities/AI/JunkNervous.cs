using Microsoft.Xna.Framework;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// After a ram the head is dazed for NERVOUS_DURATION seconds: it shakes in place, tilts back
    /// upright, its hands light up and stop shooting, and it can be hurt directly.
    /// </summary>
    class JunkNervous : State
    {
        const float NERVOUS_DURATION = 3f;

        private JunkBossAgent _current_agent;
        private Vector3 _ref_position;

        public override string GetName()
        {
            return "JunkNervous";
        }

        public JunkNervous(FiniteStateMachine agent)
            : base(agent, (int)JunkBossAgent.States.JunkNervous)
        {
            _current_agent = Agent as JunkBossAgent;
            _ref_position = Vector3.Zero;
        }

        public override void Enter()
        {
            _ref_position = _current_agent.AI.Position;
            _current_agent.AI.CurrentVelocity = 0f;
            _current_agent.AI.CanBeTouch = true;
            _current_agent.AI.BossGM.IsNervous = true;
            _current_agent.AI.BossGM.ActivateHands(true);
            _current_agent.AI.ResetLerpRotation();
        }

        public override void Update()
        {
            _current_agent.AI.LerpRotation();
            _current_agent.AI.Shake(_ref_position, -0.1f, 0.1f);
            if (_current_agent.GetTimeElapsedInCurState() >= NERVOUS_DURATION)
            {
                _current_agent.SetState((int)JunkBossAgent.States.JunkChasing);
            }
        }

        public override void Exit()
        {
            _current_agent.AI.CanBeTouch = false;
            _current_agent.AI.BossGM.IsNervous = false;
            _current_agent.AI.BossGM.ActivateHands(false);
        }
    }
}
