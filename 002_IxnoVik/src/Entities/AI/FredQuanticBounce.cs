using System;
using Microsoft.Xna.Framework;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
    #region Enums
    #endregion

    /// <summary>
    /// Moves the boss between the four Path corners and lines up each laser shot. FirstTime picks a
    /// random corner and travels there. Later entries only turn toward the laser direction before
    /// switching to LASER.
    /// </summary>
    internal class FredQuanticBounce : State
    {
        ////////////////////////////////////////////////////////////////
        //////////////// CLASS CONSTANT
        private const float TURN_SPEED = 0.05f;
        private const float SPEED_DEFAULT = 8.0f;

        ////////////////////////////////////////////////////////////////
        //////////////// CLASS ATTRIBUES
		private FredBossAgent _current_agent;

        #region XML Docs
        public override string GetName()
        { return "FredQuanticBounce"; }
        #endregion
        public FredQuanticBounce(FiniteStateMachine agent) 						
            : base (agent, (int)SpecialStates.LOOPING) //the last parameter of the base class constructor is the assigned ID for the state
        {
            //Initialize all variables here
			_current_agent = State.Agent as FredBossAgent;
        }

        #region XML Docs
        public override void Enter()									
        { 
            //Write any code that should run when the state is enterED (switched from another state to this one)
            //Use this method instead of the constructor when possible.
			if(_current_agent.FirstTime)
			{
				_current_agent.AI.SetTurnSpeed(TURN_SPEED);
                // Random.Next(0, 4) returns 0 to 3, matching the four Path entries and the
                // wrap-around in Exit.
                _current_agent.PathIndex = FlatRedBallServices.Random.Next(0, 4);
				_current_agent.PathTarget = _current_agent.Path[_current_agent.PathIndex];
				_current_agent.AI.PrepareLerp(_current_agent.PathTarget);
				float distance = Vector3.Distance(_current_agent.AI.Position, _current_agent.PathTarget);
				// Guarded so a zero distance never divides. The lerp rate is speed over distance,
				// for example 8 / 16 = 0.5 per second.
				if(distance != 0.0f)
					_current_agent.AI.LerpVelocity = SPEED_DEFAULT / distance;
			}
			else
			{
				_current_agent.AI.LerpVelocity = 0.0f;
                // About 60% of the time the next corner is taken clockwise.
                _current_agent.Clockwise = FlatRedBallServices.Random.NextDouble() >= 0.4f;
				_current_agent.AI.CurrentVelocity = 0.0f;
				_current_agent.AI.SetTurnSpeed(TURN_SPEED);
                _current_agent.AI.Boss.RemoveLaser();
			}
            _current_agent.AI.Boss.ActivateShield();
        }
        #endregion

        #region XML Docs
        public override void Update()									
        { 
            //Write any code that should run every frame while this state is active
			if(_current_agent.FirstTime)
			{
				_current_agent.AI.UpdateOrientation(_current_agent.PathTarget);

				if(_current_agent.AI.LerpPosition())
				{
					// Re-enter this state after arriving. Exit clears FirstTime, so the second
					// entry goes through the aiming branch.
					_current_agent.ForceSetState((int)SpecialStates.LOOPING);
				}
			}
			else
			{
				if(_current_agent.AI.MechaOrientTo(_current_agent.ChooseLaserOrientation()))
				{
					_current_agent.AI.UseTrap = true;
					_current_agent.SetState((int)SpecialStates.LASER);
				}
			}	
        }
        #endregion
        #region XML Docs
        public override void Exit()										
        { 
            //Write any code that should run when the state is exitED (switched to another state from this one)
			if(_current_agent.FirstTime)
				_current_agent.FirstTime = false;
			else
			{
                // Step PathIndex around the four corners, wrapping from 0 to 3 and from 3 to 0, so
                // the laser state lerps to the neighbouring corner.
                if (_current_agent.Clockwise)
				{
					_current_agent.PathIndex--;
					if(_current_agent.PathIndex < 0)
						_current_agent.PathIndex = 3;
				}
				else
				{
					_current_agent.PathIndex++;
					if(_current_agent.PathIndex > 3)
						_current_agent.PathIndex = 0;
				}
				_current_agent.PathTarget = _current_agent.Path[_current_agent.PathIndex];
			}
        }
        #endregion
    }
}
