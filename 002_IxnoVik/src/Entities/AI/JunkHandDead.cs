/*
 * A terminal hand state: entering it calls KillHands and DestroyAllBarrel once, and Update and
 * Exit are empty, so nothing here leads out of it.
 */
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
    class JunkHandDead : State
    {
        private JunkHandBossAgent _current_agent;

        public override string GetName()
        {
            return "JunkHandDead";
        }

        public JunkHandDead(FiniteStateMachine agent)
            : base(agent, (int)EnnemyState.JunkHandDead)
        {
            _current_agent = (JunkHandBossAgent)Agent;
        }

        public override void Enter()
        {
            _current_agent.AI.Boss.KillHands();
            _current_agent.AI.BossGM.DestroyAllBarrel();
        }

        public override void Update()
        {
        }

        public override void Exit()
        {
        }
    }
}
