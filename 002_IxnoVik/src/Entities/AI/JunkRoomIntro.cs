using Microsoft.Xna.Framework;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// First state of the junk head: it waits, untouchable, while the room intro plays. The head is
    /// not wired to its AI yet when the machine starts, so nothing happens before the first update.
    /// </summary>
    class JunkRoomIntro : State
    {
        const float ROOM_INTRO_DURATION = 2f;

        private JunkBossAgent _current_agent;

        public override string GetName()
        {
            return "JunkRoomIntro";
        }

        public JunkRoomIntro(FiniteStateMachine agent)
            : base(agent, (int)JunkBossAgent.States.JunkRoomIntro)
        {
            _current_agent = Agent as JunkBossAgent;

        }

        public override void Enter()
        {
        }

        public override void Update()
        {
            _current_agent.AI.CanBeTouch = false;
            _current_agent.AI.CurrentVelocity = 0f;
            if (_current_agent.GetTimeElapsedInCurState() >= ROOM_INTRO_DURATION)
            {
                _current_agent.SetState((int)JunkBossAgent.States.JunkBossIntro);
            }
        }

        public override void Exit()
        {
        }
    }
}
