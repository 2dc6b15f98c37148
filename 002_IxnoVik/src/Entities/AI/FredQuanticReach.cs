using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.AI
{
    #region Enums
    #endregion

    /// <summary>
    /// Charge travel: REACH follows the lerp that PREPARING set up, moving the 3D charge sound with
    /// the boss, and returns to NERVOUS on arrival.
    /// </summary>
    internal class FredQuanticReach : State
    {
        ////////////////////////////////////////////////////////////////
        //////////////// CLASS ATTRIBUES
		private FredBossAgent _current_agent;
		private Vector3 _ref_position;

        #region XML Docs
        public override string GetName()
        { return "FredQuanticReach"; }
        #endregion
        public FredQuanticReach(FiniteStateMachine agent) 						
            : base (agent, (int)SpecialStates.REACH) //the last parameter of the base class constructor is the assigned ID for the state
        {
            //Initialize all variables here
			_current_agent = State.Agent as FredBossAgent;
			_ref_position = Vector3.Zero;
        }

        #region XML Docs
        public override void Enter()									
        { 
            //Write any code that should run when the state is enterED (switched from another state to this one)
            //Use this method instead of the constructor when possible.
			_current_agent.AI.CurrentVelocity = 0.0f;
        }
        #endregion
        #region XML Docs
        public override void Update()									
        { 
            //Write any code that should run every frame while this state is active
            if (_current_agent.AI.ChargeSound != null)
            {
                SP_Game.AudioManager.EmitterPosition = new Vector3(_current_agent.AI.Boss.X, 0.0f, _current_agent.AI.Boss.Y);
                _current_agent.AI.ChargeSound.Apply3D(SP_Game.AudioManager.Listener, SP_Game.AudioManager.Emitter);
            }
            if (_current_agent.AI.LerpPosition())
			{
				_current_agent.AI.LerpVelocity = 0.0f;
				_current_agent.SetState((int)SpecialStates.NERVOUS);
			}
        }
        #endregion
        #region XML Docs
        public override void Exit()										
        { 
            //Write any code that should run when the state is exitED (switched to another state from this one)
            if (_current_agent.AI.ChargeSound != null)
            {
                // Only the reference is cleared here, which lets PREPARING start a new sound on
                // the next charge.
                _current_agent.AI.ChargeSound = null;
            }
            // Saw and berserk end on any exit from the charge.
            _current_agent.AI.Boss.DesactivateSaw();
            _current_agent.AI.Boss.DesactivateBerserk();
        }
        #endregion
    }
}
