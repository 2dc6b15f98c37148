/*
 * Moves both hands apart from where they are, then hands over to JunkHandReach once that move
 * completes.
 */
using Microsoft.Xna.Framework;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.Entities.AI
{
    class JunkHandCaught : State
    {
        private const float DEFAULT_VELOCITY = 2.0f;

        private JunkHandBossAgent _current_agent;

        public override string GetName()
        {
            return "JunkHandCaught";
        }

        public JunkHandCaught(FiniteStateMachine agent)
            : base(agent, (int)EnnemyState.JunkHandCaught)
        {
            _current_agent = (JunkHandBossAgent)Agent;
        }

        public override void Enter()
        {
            Vector3 teleport_pos_right = Vector3.Zero;
            Vector3 teleport_pos_left = Vector3.Zero;

            // In boss phase 2 the hands separate along Y (right to Y = 9, left to Y = -12);
            // otherwise along X (right to X = -11, left to X = 11). The other two coordinates keep
            // the hand's current values, so a right hand at (3, 2, 1) in phase 2 goes to (3, 9,
            // 1).
            if (_current_agent.AI.BossGM.Phase == 2)
            {
                teleport_pos_right = _current_agent.AI.Boss.RightHandPosition();
                teleport_pos_right.Y = 9.0f;
                teleport_pos_left = _current_agent.AI.Boss.LeftHandPosition();
                teleport_pos_left.Y = -12.0f;
            }
            else
            {
                teleport_pos_right = _current_agent.AI.Boss.RightHandPosition();
                teleport_pos_right.X = -11.0f;
                teleport_pos_left = _current_agent.AI.Boss.LeftHandPosition();
                teleport_pos_left.X = 11.0f;
            }

            _current_agent.AI.Boss.PrepareLerpPosition(teleport_pos_right, teleport_pos_left, DEFAULT_VELOCITY);
        }

        public override void Update()
        {
            // Polled each frame; JunkHandReach is requested on the frame LerpPosition returns
            // true.
            if (_current_agent.AI.Boss.LerpPosition())
            {
                _current_agent.SetState((int)EnnemyState.JunkHandReach);
            }
        }

        public override void Exit()
        {
        }
    }
}
