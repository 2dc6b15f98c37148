/*
 * Waiting state for the junk hand boss: each update it polls the boss game manager's
 * LaunchHandIntro flag and, once it is set, moves the agent's state machine to the InIntro state.
 */
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using IxnoVik.Performance;

namespace IxnoVik.Entities.AI
{
    class JunkHandIntro : State
    {
        private JunkHandBossAgent _current_agent;

        public override string GetName()
        {
            return "JunkHandIntro";
        }

        public JunkHandIntro(FiniteStateMachine agent)
            : base(agent, (int)JunkHandBossState.IntroName)
        {
            // The cast is cached so Update can reach the AI, and it is null when the agent is not
            // a JunkHandBossAgent.
            _current_agent = (Agent as JunkHandBossAgent);
        }

        public override void Enter()
        {
        }

        public override void Update()
        {
            if (_current_agent.AI.BossGM.LaunchHandIntro)
            {
                _current_agent.SetState((int)JunkHandBossState.InIntro);
            }
        }

        public override void Exit()
        {
        }
    }
}
