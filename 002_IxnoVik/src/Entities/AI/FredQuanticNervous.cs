using Microsoft.Xna.Framework;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
    #region Enums
    #endregion

    /// <summary>
    /// Nervous attack: a wind-up of 1.5 s facing the player, then 5 s of saw chase, then the
    /// PREPARING and REACH charge. This repeats MAX_STEP times before returning to WAIT.
    /// </summary>
    internal class FredQuanticNervous : State
    {
        ////////////////////////////////////////////////////////////////
        //////////////// CLASS CONSTANT
        private const float NERVOUS_VELOCITY = 6.0f;
        private const float NERVOUS_WAIT_DURATION = 1.5f;
        private const float NERVOUS_DURATION = 5.0f;
        private const float TURN_SPEED = 0.1f;
        /// <summary>
        /// The step counter survives the trips through PREPARING and REACH because this instance
        /// keeps its fields, and REACH re-enters NERVOUS.
        /// </summary>
        private const int MAX_STEP = 5;
        ////////////////////////////////////////////////////////////////
        //////////////// CLASS ATTRIBUES
        private FredBossAgent _current_agent;
        private int _phase;
        private int _nb_step;

        #region XML Docs
        public override string GetName()
        { return "FredQuanticNervous"; }
        #endregion
        public FredQuanticNervous(FiniteStateMachine agent) 						
            : base (agent, (int)SpecialStates.NERVOUS) //the last parameter of the base class constructor is the assigned ID for the state
        {
            //Initialize all variables here
			_current_agent = State.Agent as FredBossAgent;
            _phase = 0;
            _nb_step = 0;
        }

        #region XML Docs
        public override void Enter()									
        { 
            //Write any code that should run when the state is enterED (switched from another state to this one)
            //Use this method instead of the constructor when possible.
			_current_agent.AI.SetTurnSpeed(TURN_SPEED);
			_current_agent.AI.LerpVelocity = 0.0f;
			if(_phase == 0)
			{
				// Phase 0 stops all movement and swaps the laser for blades before the wind-up.
				_current_agent.AI.SetVelocity(0.0f);
				_current_agent.AI.CurrentVelocity = 0.0f;
				_current_agent.AI.Boss.RemoveLaser();
				_current_agent.AI.Boss.ActivateBlades();
			}
			else if(_phase == 1)
			{
				_current_agent.AI.CurrentVelocity = NERVOUS_VELOCITY;
			}
        }
        #endregion
        #region XML Docs
        public override void Update()									
        { 
            //Write any code that should run every frame while this state is active
			if(_nb_step >= MAX_STEP)
			{
				_phase = 0;
				_nb_step = 0;
				_current_agent.AI.Boss.RemoveBlades();
				_current_agent.SetState((int)SpecialStates.WAIT);
				return;
			}

			if(_phase == 0)
			{
                if (_current_agent.GetTimeElapsedInCurState() >= NERVOUS_WAIT_DURATION)
				{
					_phase ++;
					_current_agent.AI.Boss.ActivateSaw();
                    _current_agent.AI.BossGM.ResetAllBigTetromino();
					// Re-enter so Enter's phase 1 sets the chase velocity and the timer restarts
					// for NERVOUS_DURATION.
					_current_agent.ForceSetState((int)SpecialStates.NERVOUS);
				}
				else
				{
                    _current_agent.AI.UpdateOrientation(_current_agent.AI.TargetPosition);
				}
			}
			else if(_phase == 1)
			{
				if(_current_agent.GetTimeElapsedInCurState() >= NERVOUS_DURATION)
				{
					_phase = 0;
					_nb_step ++;
					_current_agent.SetState((int)SpecialStates.PREPARING);
				}
				// Runs even on the frame the state switches, so the boss takes one more chase
				// step.
				_current_agent.AI.DoChase();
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
