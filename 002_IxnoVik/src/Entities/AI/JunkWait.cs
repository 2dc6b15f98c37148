using Microsoft.Xna.Framework;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// Short pause of the agent's WaitDuration. After the intro the head goes on to its usual
    /// barrel throwing; when it comes here because the fight has moved to a new phase, it opens the
    /// phase with a ram attack instead.
    /// </summary>
    class JunkWait : State
    {
        private JunkBossAgent _current_agent;
        private bool _after_intro;

        public override string GetName()
        {
            return "JunkWait";
        }

        public JunkWait(FiniteStateMachine agent)
            : base(agent, (int)JunkBossAgent.States.JunkWait)
        {
            _current_agent = Agent as JunkBossAgent;
            _after_intro = false;
        }

        public override void Enter()
        {
            _after_intro = _current_agent.PreviousState == (int)JunkBossAgent.States.JunkIntro;
            _current_agent.AI.CurrentVelocity = 0f;
            _current_agent.AI.CanBeTouch = false;
            _current_agent.AI.Boss.ResetMouthAnim();
        }

        public override void Update()
        {
            _current_agent.AI.Chase(_current_agent.AI.TargetPosition);
            _current_agent.AI.UpdateOrientation();
            if (_current_agent.GetTimeElapsedInCurState() >= _current_agent.WaitDuration)
            {
                if (_after_intro)
                {
                    _current_agent.SetState((int)JunkBossAgent.States.JunkThinking);
                }
                else
                {
                    _current_agent.SetState((int)JunkBossAgent.States.JunkPreparing);
                }
            }
        }

        public override void Exit()
        {
        }
    }
}
