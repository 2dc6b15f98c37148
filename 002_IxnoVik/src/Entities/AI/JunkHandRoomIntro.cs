/*
 * Intro movement state for the junk hand boss. On entry it prepares a lerp from the right attack
 * position to the left one at a fixed speed. Each update then advances that lerp and hands control
 * to the Left state.
 */
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Splines;

namespace IxnoVik.Entities.AI
{
    class JunkHandRoomIntro : State
    {
        private const float VELOCITY = 0.5f;
        private JunkHandBossAgent _current_agent;
        public override string GetName()
        {
			return "JunkHandRoomIntro";
        }

        public JunkHandRoomIntro(FiniteStateMachine agent) : 
            base(agent, (int)JunkHandBossState.InIntro)
        {
            _current_agent = (Agent as JunkHandBossAgent);
        }

        public override void Enter()
        {
            _current_agent.AI.Boss.PrepareLerpPosition(_current_agent.AI.Boss.AttackPositionRight, _current_agent.AI.Boss.AttackPositionLeft, VELOCITY);
         }

        public override void Update()
        {

            // LerpPosition runs every frame because it sits first in the condition, so movement
            // continues while waiting. IsReady is checked only once LerpPosition returns true.
            if (_current_agent.AI.Boss.LerpPosition() && _current_agent.AI.BossGM.IsReady)
            {
                _current_agent.SetState((int)JunkHandBossState.Left);
            }
        }


        public override void Exit()
        {
            
        }
    }
}
