/*
 * Moves the junk-hand boss toward its target for a short random time, then hands over to the clap
 * wind-up. Enter seeds the chase point from the AI's own position and picks a duration. Each
 * Update copies one target coordinate into that point, X in boss phase 2 and Y otherwise, and
 * lerps the hands toward it. When the duration runs out the state switches to PrepareClap.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework.Graphics;

namespace IxnoVik.Entities.AI
{
    class JunkHandChasing : State
    {
        #region Constants

        /// <summary>
        /// Bounds, in seconds, of the random chase time that Update compares against
        /// GetTimeElapsedInCurState.
        /// </summary>
        private const float MIN_CHASE_DURATION = 0.25f;
        private const float MAX_CHASE_DURATION = 0.5f;

        private const float CHASE_VELOCITY = 5f;
        #endregion

        private JunkHandBossAgent _current_agent;

        private Vector3 _chase_position;
        private float _chasing_duration;

        #region Constructor
        public override string GetName()
        {
            return "JunkHandChasing";
        }

        public JunkHandChasing(FiniteStateMachine agent) : base(agent, (int)JunkHandBossState.Chasing)
        {
            _current_agent = State.Agent as JunkHandBossAgent;

            _chasing_duration = MIN_CHASE_DURATION;
            _chase_position = Vector3.Zero;
        }
        #endregion

        #region Main Methods
        public override void Enter() 
        {
            // Enter must run before Update, because the axes Update never overwrites keep these
            // starting values for the whole chase (Y and Z in phase 2, X and Z otherwise).
            _chase_position = _current_agent.AI.Position;
            _chase_position.Z = 1.75f;
            // Example: NextDouble 0.4 gives 0.25 + 0.4 × 0.25 = 0.35 s of chasing.
            _chasing_duration = MathHelper.Lerp(MIN_CHASE_DURATION, MAX_CHASE_DURATION, (float)FlatRedBallServices.Random.NextDouble());
            
        }

        public override void Update() 
        {

            if (_current_agent.AI.BossGM.Phase == 2)
            {
                _chase_position.X = _current_agent.AI.Target.Position.X + 1;

                _current_agent.AI.Boss.LerpPositionChasePhase2(_chase_position, CHASE_VELOCITY);
            }
            else
            {
                _chase_position.Y = _current_agent.AI.Target.Position.Y + 1.5f;

                _current_agent.AI.Boss.LerpPositionChasePhase1(_chase_position, CHASE_VELOCITY);
            }
           

            if (_current_agent.GetTimeElapsedInCurState() >= _chasing_duration)
            {
                _current_agent.SetState((int)JunkHandBossState.PrepareClap);
            }
        }

        public override void Exit() { }

        #endregion
    }
}
