/*
 * Runs the chase-and-shoot phase of the fight. Enter picks the shot interval and the PrepareChase
 * parameters from Boss.Phase, and Update calls TakeAShoot on that interval while watching for two
 * exits. When LifeLost runs out the agent goes to KILL_CLONE, and when the boss leaves the circle
 * of Boss.Radius it goes to LOOSE_AIM. A return from HOOK skips the retuning, so the interval and
 * chase setup from the earlier entry carry over.
 */
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;

namespace IxnoVik.Entities.AI
{
    class IceChase : State
    {
        // --- Constants ---
        const float SHOOT_DURATION_DEFAULT = 2.0f;
        const float SHOOT_DURATION_PHASE1 = 1.5f;
        const float SHOOT_DURATION_PHASE2 = 1.0f;
        const float ROTATION_VELOCITY = 2.0f;
        // -----------------

        IceBossAgent _current_agent = null;
        float _shoot_timer;
        float _shoot_duration;

        /// <summary>
        /// Returns the debug name of the state
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return "IceChase";
        }

        public IceChase(FiniteStateMachine agent)
             : base(agent, (int)IceStateType.CHASE)
        {
            _current_agent = Agent as IceBossAgent;
            _shoot_duration = 0.0f;
            _shoot_timer = 0.0f;
        }

        /// <summary>
        /// Called when entereing the state
        /// </summary>
        public override void Enter()
        {
            _current_agent.AI.Phase1 = true;
            _shoot_timer = 0.0f;
            _current_agent.AI.RotationZVelocity = ROTATION_VELOCITY;
            // Only a fresh entry retunes. Phase 0 shoots every 2 s, phase 1 every 1.5 s, and any
            // other phase every 1 s, and the chase parameters rise with the phase in the same way.
            if (_current_agent.PreviousState != (int)IceStateType.HOOK) 
            {
                if (_current_agent.AI.Boss.Phase == 0) 
                {
                    _shoot_duration = SHOOT_DURATION_DEFAULT;
                    _current_agent.AI.Boss.PrepareChase(0.25f, 3.0f, 0.05f);
                }
                else if (_current_agent.AI.Boss.Phase == 1) 
                {
                    _shoot_duration = SHOOT_DURATION_PHASE1;
                    _current_agent.AI.Boss.PrepareChase(0.5f, 3.0f, 0.075f);
                }
                else
                {
                    _shoot_duration = SHOOT_DURATION_PHASE2;
                    _current_agent.AI.Boss.PrepareChase(0.5f, 3.0f, 0.1f);
                }
            }
        }

        /// <summary>
        /// Called while executing the state
        /// </summary>
        public override void Update()
        {
            // The exit checks run before the shooting, so no shot is fired on the frame the state
            // changes. Phase1 is cleared here because the chase is ending.
            if (_current_agent.AI.Boss.LifeLost <= 0.0f)
            {
                _current_agent.AI.Boss.ResetLifeLost(false);
                _current_agent.AI.Phase1 = false;
                _current_agent.SetState((int)IceStateType.KILL_CLONE);
            }
            else if (!_current_agent.AI.IsInsideCircle(_current_agent.AI.Boss.Radius))
            {
                _current_agent.SetState((int)IceStateType.LOOSE_AIM);
            }
            else
            {
                // The frame that fires adds no time. With a 1.5 s interval at 60 fps, the timer
                // passes 1.5 after about 90 frames and the shot comes on the next frame, so each
                // gap is one frame longer than the constant.
                if (_shoot_timer >= _shoot_duration)
                {
                    _current_agent.AI.Boss.TakeAShoot();
                    _shoot_timer = 0.0f;
                }
                else
                {
                    _shoot_timer += TimeManager.SecondDifference;
                }
            }
        }

        /// <summary>
        /// Called when leaving the state
        /// </summary>
        public override void Exit()
        {
        }
    }
}
