using Microsoft.Xna.Framework;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
    #region Enums
    #endregion

    /// <summary>
    /// Spin attack: lerp to the origin, then spin for 30 s, firing triple shots every 0.5 s and
    /// bomb and EMP bursts every 4 s.
    /// </summary>
    internal class FredQuanticAiming : State
    {
        ////////////////////////////////////////////////////////////////
        //////////////// CLASS CONSTANT
        private const float TIME_BETWEEN_SHOOT = 0.5f;
        private const float TIME_BETWEEN_NUKE = 4.0f;
        private const float AIMING_DURATION = 30.0f;

        ////////////////////////////////////////////////////////////////
        //////////////// CLASS ATTRIBUES
        private FredBossAgent _current_agent;
		private int _phase;
        /// <summary>
        /// The timers are never reset on entry, so leftover time carries into the next aiming
        /// round.
        /// </summary>
        private float _shoot_timer;
        private float _nuke_timer;
        private float _sign;

        #region XML Docs
        public override string GetName()
        { return "FredQuanticAiming"; }
        #endregion
        public FredQuanticAiming(FiniteStateMachine agent) 						
            : base (agent, (int)SpecialStates.AIMING) //the last parameter of the base class constructor is the assigned ID for the state
        {
            //Initialize all variables here
			_current_agent = State.Agent as FredBossAgent;
			_phase = 0;
            _sign = 1.0f;
        }

        #region XML Docs
        public override void Enter()									
        { 
            //Write any code that should run when the state is enterED (switched from another state to this one)
            //Use this method instead of the constructor when possible.
			if(_phase == 0)
			{
				_current_agent.AI.LerpVelocity = 0.5f;
				_current_agent.AI.PrepareLerp(Vector3.Zero);
			}
			if(_phase == 1)
			{
				_current_agent.AI.LerpVelocity = 0.0f;
				_current_agent.AI.CurrentVelocity = 0.0f;
			}
            // Resetting the sign means each phase starts by spinning the same way. It flips every
            // bomb, reversing the spin.
            _sign = 1.0f;
        }
        #endregion
        #region XML Docs
        public override void Update()									
        { 
            //Write any code that should run every frame while this state is active
			if(_phase == 0)
			{
				if(_current_agent.AI.LerpPosition())
				{
					_phase ++;
					_current_agent.ForceSetState((int)SpecialStates.AIMING);
				}
				_current_agent.AI.UpdateOrientation(Vector3.Zero);
			}
			// Not an else, so the frame that switches to phase 1 also runs phase 1 with a freshly
			// reset timer.
			if(_phase == 1)
			{
                if (_current_agent.GetTimeElapsedInCurState() >= AIMING_DURATION)
				{
					_phase = 0;
					// ForceSetState rather than SetState, so the WAIT state sees AIMING as its
					// previous state and goes to CHASING.
					_current_agent.ForceSetState((int)SpecialStates.WAIT);
					return;
				}

                if (_shoot_timer >= TIME_BETWEEN_SHOOT)
				{
					_shoot_timer = 0.0f;
					_current_agent.AI.Boss.ShootTriple(6.0f);
				}
				else
				{
                    _shoot_timer += FlatRedBall.TimeManager.SecondDifference;
				}
                if (_nuke_timer >= TIME_BETWEEN_NUKE)
                {
                    _nuke_timer = 0.0f;
                    _sign *= -1;
                    _current_agent.AI.Boss.ActivateBomb();
                    _current_agent.AI.Boss.ShootEMPInAllDirection(5, new Vector2(2.0f));
                    _current_agent.AI.Boss.ShootInAllDirection(8, new Vector2(4.0f));
                    SP_Game.AudioManager.PlaySound("Boss_07_BombWarning_01");
                }
                else
                {
                    _nuke_timer += FlatRedBall.TimeManager.SecondDifference;
                }
                // 0.05 rad is added per frame, so the spin rate depends on the frame rate.
                _current_agent.AI.Boss.RotationZ += 0.05f * _sign;
			}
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
