/*
 * Drives the volcano boss while it pursues the player. Entering sets a speed, a duration and a
 * random turning direction for the current boss phase, and enables flame collision checks. Each
 * update steers toward the player batch's position. The state hands off to flame-release
 * preparation once its time is up, or to the final state when the room is filled. Leaving turns
 * the collision checks off and pauses the looping flame sound that the intro starts.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using IxnoVik.Entities;
using IxnoVik.Entities.AI;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.AI
{
    class VolcanoChase : State
    {
        /// <summary>
        /// Phases other than 2 and 3 leave the duration and velocity as the last entry set them,
        /// starting from these defaults in the constructor.
        /// </summary>
        private const float CHASE_DEFAULT_DURATION = 8.0f;
        private const float CHASE_DEFAULT_VELOCITY = 5f;
        private const float CHASE_ROTATATION_Z_VELOCITY = 1f;

        private const float CHASE_DURATION_PHASE_2 = 10;
        private const float CHASE_VELOCITY_PHASE_2 = 5;

        private const float CHASE_DURATION_PHASE_3 = 12;
        private const float CHASE_VELOCITY_PHASE_3 = 5;

        private VolcanoBossAgent _current_agent;
        private float _chase_duration;
        private float _chase_velocity;

        public override string GetName()
        {
            return "Chase";
        }

        public VolcanoChase(FiniteStateMachine agent) : base(agent, (int)VolcanoBossAgent.VolcanoBossEnum.VOLCANO_BOSS_AGENT_CHASE)
        {
            _current_agent = State.Agent as VolcanoBossAgent;
            _chase_duration = CHASE_DEFAULT_DURATION;
            _chase_velocity = CHASE_DEFAULT_VELOCITY;
        }

        public override void Enter()
        {
            if (_current_agent.AI.Boss.Phase == 2)
            {
                _chase_duration = CHASE_DURATION_PHASE_2;
                _chase_velocity = CHASE_VELOCITY_PHASE_2;
            }
            else if (_current_agent.AI.Boss.Phase == 3)
            {
                _chase_duration = CHASE_DURATION_PHASE_3;
                _chase_velocity = CHASE_VELOCITY_PHASE_3;
            }

            _current_agent.AI.CurrentVelocity = _chase_velocity;

            // One draw picks both values below, so they always go together: under 0.5 the boss
            // turns at +1 with the flame angle at -0.5, otherwise it turns at -1 with +0.5.
            var rand = FlatRedBallServices.Random.NextDouble();

            _current_agent.AI.RotationZVelocity = rand < 0.5 ? CHASE_ROTATATION_Z_VELOCITY : -CHASE_ROTATATION_Z_VELOCITY;
            _current_agent.AI.Boss.FlameCollisionAngle = rand < 0.5 ? -0.5f : 0.5f;

            _current_agent.AI.Boss.CanCheckFlameCollision = true;
        }

        public override void Update()
        {
            if (_current_agent.AI.Boss.AzotFillTheRoom)
                _current_agent.SetState((int)VolcanoBossAgent.VolcanoBossEnum.VOLCANO_BOSS_AGENT_FINAL);

            // In phase 3 the duration is 12, so the boss chases for 12 seconds in this state
            // before it prepares to release flame.
            if (_current_agent.GetTimeElapsedInCurState() >= _chase_duration)
                _current_agent.SetState((int)VolcanoBossAgent.VolcanoBossEnum.VOLCANO_BOSS_AGENT_PREPARE_RELEASE_FLAME);

            _current_agent.AI.Chase(RenderManager.Instance.PlayerBatch.Position);
            _current_agent.AI.UpdateOrientation();
        }

        public override void Exit()
        {
            _current_agent.AI.Boss.CanCheckFlameCollision = false;

            if (_current_agent._flame_loop != null && !_current_agent._flame_loop.IsPaused)
                _current_agent._flame_loop.Pause();
        }
    }
}
