/*
 * Boss movement loop for the second phase. The boss alternates between a short pause at step 0,
 * where it picks a destination, and step 1, where it glides there, and then it starts over. Its
 * speed scales with the pacman amount read at each pause. Every frame, before any step runs, a
 * boss life at or below zero switches to PHASE3_IN with a fresh life total.
 */
using Microsoft.Xna.Framework;
using IxnoVik.GraphicEngine;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
    class QuanticDodging : State
    {
        private const float DEFAULT_DURATION = 0.25f;
        private const float MIN_VELOCITY = 2.0f;
        private const float MAX_VELOCITY = 4.0f;
        private const float MAX_LIFE_PHASE3 = 850f;

        private QuanticBossAgent _current_agent;
        private int _phase;

        public override string GetName() { return "QuanticDodging"; }

        public QuanticDodging(FiniteStateMachine agent)
            : base(agent, (int)QuanticBossAgent.AgentState.DODGING)
        {
            _current_agent = State.Agent as QuanticBossAgent;
            _phase = 0;
        }

        public override void Enter()
        {
            if (_phase == 0)
            {
                _current_agent.AI.CanBeTouch = true;
                _current_agent.AI.BossGM.CanCheckEnemyCollision = true;

                // A value in (0, 1] maps linearly onto 2 to 4; for example, 0.5 gives a
                // LerpVelocity of 3. A value of 0 or below, or above 1, leaves the previous
                // velocity in place.
                float percentage = _current_agent.AI.Boss.GetPacmanAmount();

                if (percentage > 0f && percentage <= 1f)
                    _current_agent.AI.LerpVelocity = MathHelper.Lerp(MIN_VELOCITY, MAX_VELOCITY, percentage);

                _current_agent.AI.ChooseDestinationPhase2();
            }
            else if (_phase == 1)
                _current_agent.AI.PrepareLerp();
        }

        public override void Update()
        {
            // This check runs ahead of the phase steps, so a killing hit ends dodging on that same
            // frame. LifeLost is set to MAX_LIFE_PHASE3 (850) before the switch.
            if(_current_agent.AI.Boss.LifeLost <= 0f)
            {
                _current_agent.AI.Boss.LifeLost = MAX_LIFE_PHASE3;
                _current_agent.SetState((int)QuanticBossAgent.AgentState.PHASE3_IN);
            }
            else if (_phase == 0)
            {
                if (_current_agent.GetTimeElapsedInCurState() >= DEFAULT_DURATION)
                {
                    _phase = 1;
                    _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.DODGING);
                }
            }
            else if (_phase == 1)
            {
                // Because && short-circuits, LerpPosition is not called while IsShieldCollision is
                // true. The boss therefore holds still during a shield hit and returns to step 0
                // only after it arrives.
                if (!_current_agent.AI.BossGM.IsShieldCollision && _current_agent.AI.LerpPosition())
                {
                    _phase = 0;
                    _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.DODGING);
                }
            }
        }

        public override void Exit()
        {
        }
    }
}
