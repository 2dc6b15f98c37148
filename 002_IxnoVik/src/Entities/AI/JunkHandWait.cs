/*
 * Moves the hands back to their attack positions in two teleport steps, then starts JunkHandShoot.
 * Phase 0 disables touching and collision, waits WAITING_TIME_BEFORE_TELEPORT and sets the
 * teleport targets to AttackPositionRight and AttackPositionLeft. Phases 1 and 2 each prepare a
 * teleport on entry, with true and then false, and poll TeleportV1 and TeleportV2 until they
 * return true.
 */
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.AI
{
    class JunkHandWait : State
    {
        private const float WAITING_TIME_BEFORE_TELEPORT = 0.25f;

        private JunkHandBossAgent _current_agent;
        private int _phase;

        public override string GetName()
        {
            return "JunkHandWait";
        }

        public JunkHandWait(FiniteStateMachine agent)
            : base(agent, (int)EnnemyState.JunkHandWait)
        {
            _current_agent = (JunkHandBossAgent)Agent;
            _phase = 0; // 0 маркер, 1 телепортация на начальную позицию, 2 телепортация на дальную позицию.
        }

        public override void Enter()
        {
            // Phase 0 only makes the hands untouchable; phases 1 and 2 pass _phase == 1 to
            // PrepareTeleport.
            if (_phase == 0)
            {
                _current_agent.AI.CanBeTouch = false;
                _current_agent.AI.Boss.ActivateCollision(0);
            }
            else
                _current_agent.AI.Boss.PrepareTeleport(_phase == 1);
        }

        public override void Update()
        {
            if (_phase == 0)
            {
                if (_current_agent.GetTimeElapsedInCurState() >= WAITING_TIME_BEFORE_TELEPORT)
                {
                    _phase++;
                    // Targets are read from the current attack positions when the wait ends, not
                    // when the state is entered.
                    _current_agent.AI.Boss.SetTeleportTarget(_current_agent.AI.Boss.AttackPositionRight, _current_agent.AI.Boss.AttackPositionLeft);
                    _current_agent.ForceSetState((int)EnnemyState.JunkHandWait);
                }
            }
            else if (_phase == 1)
            {
                if (_current_agent.AI.Boss.TeleportV1())
                {
                    _phase++;
                    _current_agent.ForceSetState((int)EnnemyState.JunkHandWait);
                }
            }
            else if (_phase == 2)
            {
                if (_current_agent.AI.Boss.TeleportV2())
                {
                    // Reset so the next entry begins with the wait.
                    _phase = 0;
                    _current_agent.SetState((int)EnnemyState.JunkHandShoot);
                }
            }
        }

        public override void Exit()
        {
        }
    }
}
