/*
 * Sends the two hands to waypoints level with the target, then decides where the clap loop goes
 * next. Enter enables touching and collision set 2, builds one waypoint per hand from
 * TargetPosition, and prepares the position lerp. When AllowLerp is set it also prepares a
 * rotation lerp. Update rotates the hands while they travel. On arrival it starts another chase,
 * or, once NbClap reaches NB_CLAP_ATTEMPT, it resets the counters and leaves for ToIdle or,
 * through Disapear, for the Crush state.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework.Graphics;

namespace IxnoVik.Entities.AI
{
    class JunkHandReach : State
    {
        private const float DEFAULT_VELOCITY = 2.5f;
        /// <summary>
        /// Number of clap wind-ups, landed or skipped, before the hands leave the Reach → Chasing →
        /// PrepareClap loop.
        /// </summary>
        private const int NB_CLAP_ATTEMPT = 3;
        private JunkHandBossAgent _current_agent;
        public override string GetName()
        {
            return "JunkHandReach";
        }

        #region Constructor

        public JunkHandReach(FiniteStateMachine agent) : base(agent, (int)JunkHandBossState.Reach)
        {
            _current_agent = State.Agent as JunkHandBossAgent;
        }

        #endregion

        #region Main Methods
        public override void Enter() 
        {
            _current_agent.AI.CanBeTouch = true;
            _current_agent.AI.Boss.ActivateCollision(2);

            // Compute a waypoint
            Vector3 right = Vector3.Zero;
            Vector3 left = Vector3.Zero;
            if (_current_agent.AI.BossGM.Phase == 2)
            {
                // Phase 2 example: a target at X = 4 sends the right hand to (4, 9, 1) and the
                // left to (4, −12, 1), so both line up with the target along X.
                right = new Vector3(0, 9, 1);
                right.X = _current_agent.AI.TargetPosition.X;

                left = new Vector3(0, -12, 1);
                left.X = _current_agent.AI.TargetPosition.X;
            }
            else
            {
                // Otherwise the hands sit at X = −11 and 11 at depth 0.7 and share the target's Y;
                // the 10 given to the constructor is always replaced.
                right = new Vector3(-11, 10, 0.7f);
                right.Y = _current_agent.AI.TargetPosition.Y;

                left = new Vector3(11, 10, 0.7f);
                left.Y = _current_agent.AI.TargetPosition.Y;
            }

            _current_agent.AI.Boss.PrepareLerpPosition(right, left, DEFAULT_VELOCITY);

            // Compute orientation
            if (_current_agent.AllowLerp)
            {
                if (_current_agent.AI.BossGM.Phase == 2)
                {
                    _current_agent.AI.Boss.PrepareLerpRotationZ(MathHelper.Pi - MathHelper.Pi / 8, MathHelper.Pi / 8, DEFAULT_VELOCITY);
                }
                else
                {
                    _current_agent.AI.Boss.PrepareLerpRotationY(-MathHelper.Pi * 0.4f, MathHelper.Pi * 0.4f, DEFAULT_VELOCITY);
                }
            }
        }

        public override void Update() 
        {
            if (_current_agent.AI.Boss.LerpPosition())
            {
                // Example: three wind-ups raise NbClap from 0 to 3, so the third arrival here
                // leaves the loop instead of chasing again.
                if (_current_agent.AI.NbClap >= NB_CLAP_ATTEMPT)
                {
                    _current_agent.AI.NbCrush = 0;
                    _current_agent.AI.NbClap = 0;

                    if (_current_agent.AI.AllowChangePhase)
                    {
                        _current_agent.AllowLerp = false;
                        _current_agent.AI.BossGM.ChangeAttackPosition();
                        _current_agent.SetState((int)JunkHandBossState.ToIdle);
                        SP_Game.AudioManager.PlaySound("Boss_04_Transition_ToHands");
                    }
                    else
                    {
                        // Setting AllowLerp here means the next entry into Reach prepares and runs
                        // its rotation lerp again.
                        _current_agent.AllowLerp = true;
                        _current_agent.AI.AllowBarrel = true;
                        // Both hands go to the same point (0, 0, 50), and TeleportNextState
                        // records where the agent goes after Disapear.
                        _current_agent.AI.Boss.SetTeleportTarget(new Vector3(0, 0, 50), new Vector3(0, 0, 50));
                        _current_agent.TeleportNextState = EnnemyState.Crush;
                        _current_agent.SetState((int)JunkHandBossState.Disapear);
                    }
                }
                else
                {
                    _current_agent.SetState((int)JunkHandBossState.Chasing);
                }
            }
            else
            {
                if (_current_agent.AllowLerp)
                {
                    if (_current_agent.AI.BossGM.Phase == 2)
                    {
                        _current_agent.AI.Boss.LerpRotationZ();
                    }
                    else
                    {
                        _current_agent.AI.Boss.LerpRotationY();
                    }
                }  
            }
        }

        public override void Exit() { }

        #endregion
    }
}
