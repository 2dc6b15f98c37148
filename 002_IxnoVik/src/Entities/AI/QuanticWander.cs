/*
 * Phase-3 bounce state: the boss's first collision circle is given a velocity, UpdateBounce moves
 * it every frame, and a 3D star loop sound plays. Exit saves the current velocity and stops both
 * the circle and the sound. Enter restores that saved velocity only when coming back from EMP, so
 * an EMP stun resumes the bounce where it left off; from any other state the bounce starts fresh
 * at (16, 3.2).
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
    class QuanticWander : State
    {
        private const float VELOCITY = 16f;

        private QuanticBossAgent _current_agent;
        /// <summary>
        /// Holds the velocity from the last Exit; it is read only when the previous state is EMP.
        /// </summary>
        private Microsoft.Xna.Framework.Vector3 _save_velocity;

        public override string GetName() { return "QuanticWander"; }

        public QuanticWander(FiniteStateMachine agent)
            : base(agent, (int)QuanticBossAgent.AgentState.NAVIGATING)
        {
            _current_agent = State.Agent as QuanticBossAgent;
        }

        public override void Enter()
        {
            _current_agent.AI.Boss.ChangeStylePhase3 = true;

            if (_current_agent.PreviousState != (int)QuanticBossAgent.AgentState.EMP)
            {
                _current_agent.AI.Boss.Collision.Circles[0].XVelocity = VELOCITY;
                _current_agent.AI.Boss.Collision.Circles[0].YVelocity = 3.2f;
            }
            else
                _current_agent.AI.Boss.Collision.Circles[0].Velocity = _save_velocity;

            // The loop starts only if the shared agent field holds none, and Exit stops and clears
            // it, so entering twice does not layer two loops.
            if (_current_agent._sound_loop == null)
                _current_agent._sound_loop = SP_Game.AudioManager.Play3DLoopSound("Boss06_Phase03_Star_Loop_01");
        }

        public override void Update() { _current_agent.AI.UpdateBounce(); }

        public override void Exit()
        {
            _save_velocity = _current_agent.AI.Boss.Collision.Circles[0].Velocity;

            _current_agent.AI.Boss.Collision.Circles[0].Velocity = Microsoft.Xna.Framework.Vector3.Zero;
            _current_agent.AI.Boss.ChangeStylePhase3 = false;

            if (_current_agent._sound_loop != null)
            {
                _current_agent._sound_loop.Stop(AudioStopOptions.AsAuthored);
                _current_agent._sound_loop = null;
            }
        }
    }
}
