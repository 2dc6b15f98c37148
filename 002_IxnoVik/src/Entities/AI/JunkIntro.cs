using Microsoft.Xna.Framework;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// While the hands glide in, the head stays put facing the player; after INTRO_DURATION the
    /// fight is declared ready (the hands then take their places) and the player gets his controls
    /// back.
    /// </summary>
    class JunkIntro : State
    {
        const float INTRO_DURATION = 2f;

        private JunkBossAgent _current_agent;

        public override string GetName()
        {
            return "JunkIntro";
        }

        public JunkIntro(FiniteStateMachine agent)
            : base(agent, (int)JunkBossAgent.States.JunkIntro)
        {
            _current_agent = Agent as JunkBossAgent;

        }

        public override void Enter()
        {
            _current_agent.AI.CurrentVelocity = 0f;
        }

        public override void Update()
        {
            _current_agent.AI.Chase(_current_agent.AI.TargetPosition);
            _current_agent.AI.UpdateOrientation();
            if (_current_agent.GetTimeElapsedInCurState() >= INTRO_DURATION)
            {
                _current_agent.AI.BossGM.IsReady = true;
                _current_agent.AI.IsReady = true;
                _current_agent.AI.BossGM.UnFreezePlayer(false);
                _current_agent.SetState((int)JunkBossAgent.States.JunkWait);
            }
        }

        public override void Exit()
        {
        }
    }
}
