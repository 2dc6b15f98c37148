/*
 * Runs one laser cycle between path corners that the LOOPING state feeds. In phase 0 the boss
 * glides toward PathTarget while the laser charges and blinks faster; if it arrives in time,
 * control returns to LOOPING. Otherwise, at 2 seconds, the state re-enters in phase 1, which fires
 * the laser for 2 seconds while the boss shakes in place, then re-enters phase 0. After 10 firings
 * the laser and shield are removed, FirstTime is set, and the state goes to WAIT.
 */
using System;
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.AI
{
    #region Enums
    #endregion

    internal class FredQuanticLaser : State
    {
        ////////////////////////////////////////////////////////////////
        //////////////// CLASS CONSTANT
        private const int DEFAULT_COUNT = 10;
        private const float SPEED_DEFAULT = 10.0f;
        private const float PREPARE_LASER_DURATION = 1.5f;
        private const float LASER_ON_DURATION = 2.0f;
        private const float TETRO_DURATION = 1.0f;
        private const float MAX_BLINK_FREQUENCY = 10.0f;

        ////////////////////////////////////////////////////////////////
        //////////////// CLASS ATTRIBUES
        private FredBossAgent _current_agent;
        /// <summary>
        /// 0 while charging and moving, 1 while firing; it survives re-entry so Enter knows which
        /// setup to run.
        /// </summary>
        private int _phase;
		private int _int_frequency;
		private int _last_int_frequency;
        private int _nb_count;
        private float _blink_frequency;
		/// <summary>
		/// Position captured when firing begins; Shake jitters the boss around it.
		/// </summary>
		private Vector3 _ref_position;

		#region XML Docs
        public override string GetName()
        { return "FredQuanticLaser"; }
        #endregion
        public FredQuanticLaser(FiniteStateMachine agent) 						
            : base (agent, (int)SpecialStates.LASER) //the last parameter of the base class constructor is the assigned ID for the state
        {
            //Initialize all variables here
			_current_agent = State.Agent as FredBossAgent;
            _phase = 0;
			_nb_count = 0;
			_int_frequency = 0;
			_last_int_frequency = 0;
			_blink_frequency = 0.0f;
			_ref_position = Vector3.Zero;
        }

        #region XML Docs
        public override void Enter()									
        { 
            //Write any code that should run when the state is enterED (switched from another state to this one)
            //Use this method instead of the constructor when possible.
			_current_agent.AI.CurrentVelocity = 0.0f;
			_current_agent.AI.SetTurnSpeed(0.0f);
			if(_phase == 0)
			{
				// The lerp rate is SPEED_DEFAULT divided by distance, so 20 units away gives 0.5.
				// A zero distance skips the division and leaves the earlier LerpVelocity in place.
				_current_agent.AI.PrepareLerp(_current_agent.PathTarget);
				float distance = Vector3.Distance(_current_agent.AI.Position, _current_agent.PathTarget);
				if(distance != 0.0f)
					_current_agent.AI.LerpVelocity = SPEED_DEFAULT / distance;
				_current_agent.AI.Boss.ActivateLaser();
				_current_agent.AI.Boss.ActivateShield();
                _current_agent.AI.Boss.SetLaserColors(1.0f);
                _blink_frequency = 0.0f;
                _int_frequency = 0;
                _last_int_frequency = 0;
                SP_Game.AudioManager.PlaySound("Boss07_Laser_Startup_01");
			}
			else if(_phase == 1)
			{
                // Firing begins: the shield drops and LerpVelocity is zeroed, so only Shake moves
                // the boss.
                SP_Game.AudioManager.PlaySound("Boss_07_Laser_OS_01");
				_current_agent.AI.Boss.EndPrepareLaser();
				_current_agent.AI.Boss.DesactivateShield();
                _current_agent.AI.Boss.SetLaserColors(1.0f);
				_current_agent.AI.LerpVelocity = 0.0f;
				_ref_position = _current_agent.AI.Boss.Position;
			}
        }
        #endregion
        #region XML Docs
        public override void Update()									
        { 
            //Write any code that should run every frame while this state is active
			if(_nb_count >= DEFAULT_COUNT)
			{
				// The tenth firing ends the cycle. FirstTime makes FredQuanticBounce pick a random
				// corner again, and WAIT, seeing LASER as the previous state, moves on to NERVOUS.
				_phase = 0;
				_nb_count = 0;
				_current_agent.AI.Boss.RemoveLaser();
				_current_agent.AI.Boss.DesactivateShield();
				_current_agent.FirstTime = true;
				_current_agent.AI.UseTrap = false;
				_current_agent.GoToCenter = true;
				_current_agent.SetState((int)SpecialStates.WAIT);
				return;
			}

			if(_phase == 0)
			{
                if (_current_agent.GetTimeElapsedInCurState() >= PREPARE_LASER_DURATION)
				{
					_current_agent.AI.Boss.SetLaserColors(1.0f);
					if(_current_agent.GetTimeElapsedInCurState() >= LASER_ON_DURATION)
					{
						_phase = 1;
						_current_agent.ForceSetState((int)SpecialStates.LASER);
						return;
					}
				}
				else
				{
					// Reaching PathTarget before 1.5 s returns to LOOPING; the blink below is
					// still applied on this frame.
					if(_current_agent.AI.LerpPosition())
					{
						_phase = 0;
						_current_agent.SetState((int)SpecialStates.LOOPING);
                    }
                    // The blink value grows with time squared. At 0.75 s, Lerp gives 5, times 0.75
                    // is 3.75, and sin(2π·3.75 + π/2) is 0. At 0 s and at 1.5 s (value 15) the
                    // result is 1, so the blinking speeds up and ends at full color.
                    _blink_frequency = MathHelper.Lerp(0.0f, MAX_BLINK_FREQUENCY, _current_agent.GetTimeElapsedInCurState() / PREPARE_LASER_DURATION) * _current_agent.GetTimeElapsedInCurState();

                    _current_agent.AI.Boss.SetLaserColors((float)Math.Sin(MathHelper.TwoPi * _blink_frequency + MathHelper.PiOver2));

					_last_int_frequency = _int_frequency;
					_int_frequency = (int)_blink_frequency;
				}
			}
			else if(_phase == 1)
			{
                // Shakes within ±0.15 for LASER_ON_DURATION, then counts the firing and re-enters
                // phase 0.
                _current_agent.AI.Shake(_ref_position, -0.15f, 0.15f);
                if (_current_agent.GetTimeElapsedInCurState() >= LASER_ON_DURATION)
				{
					_phase = 0;
					_nb_count++;
					_current_agent.ForceSetState((int)SpecialStates.LASER);
				}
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
