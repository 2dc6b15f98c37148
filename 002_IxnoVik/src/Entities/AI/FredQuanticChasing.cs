using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.AI
{
    #region Enums
    #endregion

    /// <summary>
    /// Chase cycle: the boss chases for SHOOT_DURATION seconds. A quiet window of
    /// TIME_BETWEEN_SHOOT seconds fires EMP and aiming volleys. Then a burst of NB_SHOT shots
    /// follows, and the cycle repeats.
    /// </summary>
    internal class FredQuanticChasing : State
    {
        ////////////////////////////////////////////////////////////////
        //////////////// CLASS CONSTANT
        private const float TURN_SPEED = 0.1f;
        private const float TIME_BETWEEN_SHOOT = 2.0f;
        private const float SHOOT_DURATION = 20.0f;
        private const float SHOOT_FREQUENCY = 0.25f;
        private const float SHOOT_FREQUENCY_FRONT = 0.15f;
        private const float SHOOT_FREQUENCY2 = 2.0f;
        private const float CHASE_VELOCITY = 5.0f;
        private const int NB_SHOT = 7;

        ////////////////////////////////////////////////////////////////
        //////////////// CLASS ATTRIBUES
        private FredBossAgent _current_agent;
        private float _shoot_timer;
        private float _shoot_frequency;
        private float _shoot_frequency2;
        private int _nb_shot;
        private bool _active_front;

        #region XML Docs
        public override string GetName()
        { return "FredQuanticChasing"; }
        #endregion
        public FredQuanticChasing(FiniteStateMachine agent) 						
            : base (agent, (int)SpecialStates.CHASING) //the last parameter of the base class constructor is the assigned ID for the state
        {
            //Initialize all variables here
            _current_agent = State.Agent as FredBossAgent;
            _shoot_timer = 0.0f;
            _shoot_frequency = 0.0f;
            _shoot_frequency2 = 0.0f;
            _nb_shot = 0;
            // Set only here, and toggled each time the chase ends, so chase rounds alternate
            // between front shots and triple shots.
            _active_front = true;
        }

        #region XML Docs
        public override void Enter()									
        { 
            //Write any code that should run when the state is enterED (switched from another state to this one)
            //Use this method instead of the constructor when possible.
            _current_agent.AI.CurrentVelocity = CHASE_VELOCITY;
            _shoot_timer = 0.0f;
            _shoot_frequency = 0.0f;
            _shoot_frequency2 = 0.0f;
            _nb_shot = 0;
            _current_agent.AI.SetTurnSpeed(TURN_SPEED);
        }
        #endregion
        #region XML Docs
        public override void Update()									
        { 
            //Write any code that should run every frame while this state is active
            if (_current_agent.GetTimeElapsedInCurState() >= SHOOT_DURATION)
            {
				// Flip for the next chase round. The flag survives re-entry because Enter does not
				// reset it.
				_active_front = !_active_front;
                _current_agent.SetState((int)SpecialStates.WAIT);
                return;
            }

            // Burst window. Front shots every 0.15 s, triple shots every 0.25 s. After 7 shots the
            // timer resets to the quiet window, for example 7 × 0.15 ≈ 1.05 s of front fire.
            if (_shoot_timer >= TIME_BETWEEN_SHOOT)
            {
                _shoot_frequency += FlatRedBall.TimeManager.SecondDifference;
				if(_active_front)
				{
					if(_shoot_frequency >= SHOOT_FREQUENCY_FRONT)
					{
                        _current_agent.AI.Boss.ShootFront(28.0f);
						_shoot_frequency = 0.0f;
						++_nb_shot;
					}
				}
                else
                {
                    if (_shoot_frequency >= SHOOT_FREQUENCY)
                    {
                        _current_agent.AI.Boss.ShootTriple(16.0f);
                        _shoot_frequency = 0.0f;
                        ++_nb_shot;
                    }
                }

                // Equality check: _nb_shot rises by one per shot and resets here, so it never
                // skips past NB_SHOT.
                if (_nb_shot == NB_SHOT)
                {
                    _shoot_timer = 0.0f;
                    _nb_shot = 0;
                }
            }
            else
            {
                // Fires once the counter has reached 2 s. The frame that fires does not add time,
                // so the real gap is slightly more than 2 s.
                if (_shoot_frequency2 >= SHOOT_FREQUENCY2)
                {
                    _shoot_frequency2 = 0.0f;
                    _current_agent.AI.Boss.ShootEMPInAllDirection(8, new Vector2(4.0f));
                    _current_agent.AI.Boss.ShootAiming(8, new Vector2(6.0f), 1.5f);
                }
                else
                {
                    _shoot_frequency2 += FlatRedBall.TimeManager.SecondDifference;
                }
                _shoot_timer += FlatRedBall.TimeManager.SecondDifference;
            }

            // The boss chases every frame, whatever the shooting phase.
            _current_agent.AI.DoChase();
        }
        #endregion
        #region XML Docs
        public override void Exit()										
        { 
            //Write any code that should run when the state is exitED (switched to another state from this one)
        }
        #endregion
    }
}
