/*
 * Stuns the hands for EMP_DEFAULT_DURATION seconds. Enter turns on the EMP effect and prepares a
 * shake, and Update shakes the hands every frame. After 2.5 s in the state it returns to the state
 * that was active before. Exit turns the effect off and calls ActivateCollision(0).
 */
using Microsoft.Xna.Framework;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.AI
{
    class JunkHandEMP : State
    {
        private JunkHandBossAgent _current_agent;
        private Vector3 _ref_position; // Position de la main au moment où elle se prend un EMP

        public override string GetName()
        {
            return "JunkHandEMP";
        }

        private float EMP_DEFAULT_DURATION = 2.5f;

        public JunkHandEMP(FiniteStateMachine agent)
            : base(agent, (int)EnnemyState.JunkHandEMP)
        {
            _current_agent = (JunkHandBossAgent)Agent;
            _ref_position = Vector3.Zero;
        }

        public override void Enter()
        {
            _ref_position = _current_agent.AI.Position;
            _current_agent.AI.Boss.EnableEmpOnModel(true);
            _current_agent.AI.Boss.PrepareShakeHand();
        }

        public override void Update()
        {
            if (_current_agent.GetTimeElapsedInCurState() >= EMP_DEFAULT_DURATION)
            {
                // JunkHandCrush checks in Enter for a return from this state and restarts from
                // phase 0; the shake below still runs on this frame.
                _current_agent.SetStateAndLock(_current_agent.PreviousState, false); // Retour sur l'état précedent
            }

            _current_agent.AI.Boss.ShakeHand(-0.35f, 0.35f);
        }

        public override void Exit()
        {
            _current_agent.AI.Boss.EnableEmpOnModel(false);
            _current_agent.AI.Boss.ActivateCollision(0);
        }
    }
}
