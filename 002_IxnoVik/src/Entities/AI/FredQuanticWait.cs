using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.AI
{
    #region Enums
    #endregion

    /// <summary>
    /// Pause state for WAITING_DURATION seconds. The next state depends on which state came before:
    /// CHASING leads to LOOPING, LASER to NERVOUS, NERVOUS to AIMING and AIMING to CHASING.
    /// </summary>
    internal class FredQuanticWait : State
    {
        ////////////////////////////////////////////////////////////////
        //////////////// CLASS CONSTANT
        private const float WAITING_DURATION = 1.0f;

        ////////////////////////////////////////////////////////////////
        //////////////// CLASS ATTRIBUES
		private FredBossAgent _current_agent;

        #region XML Docs
        public override string GetName()
        { return "FredQuanticWait"; }
        #endregion
        public FredQuanticWait(FiniteStateMachine agent) 						
            : base (agent, (int)SpecialStates.WAIT) //the last parameter of the base class constructor is the assigned ID for the state
        {
            //Initialize all variables here
			_current_agent = State.Agent as FredBossAgent;
        }

        #region XML Docs
        public override void Enter()									
        { 
            //Write any code that should run when the state is enterED (switched from another state to this one)
            //Use this method instead of the constructor when possible.
			_current_agent.AI.CurrentVelocity = 0.0f;
            _current_agent.AI.LerpVelocity = 0.0f;
			_current_agent.AI.SetVelocity(0.0f);
            // After the nervous phase, set up the rotation that Update must finish before AIMING
            // begins.
            if (_current_agent.PreviousState == (int)SpecialStates.NERVOUS)
            {
                _current_agent.AI.Boss.PrepareLerpRotation(true);
            }
        }
        #endregion
        #region XML Docs
        public override void Update()									
        { 
            //Write any code that should run every frame while this state is active
            if (_current_agent.GetTimeElapsedInCurState() >= WAITING_DURATION)
            {
                if (_current_agent.PreviousState == (int)SpecialStates.CHASING)
                {
                    _current_agent.SetState((int)SpecialStates.LOOPING);
                }
                if (_current_agent.PreviousState == (int)SpecialStates.LASER)
                {
                    _current_agent.SetState((int)SpecialStates.NERVOUS);
                }
                if (_current_agent.PreviousState == (int)SpecialStates.NERVOUS)
                {
                    // Leaves only once the rotation lerp completes, so the wait can run past one
                    // second.
                    if (_current_agent.AI.Boss.LerpRotation())
                    {
                        _current_agent.SetState((int)SpecialStates.AIMING);
                    }
                }
                if (_current_agent.PreviousState == (int)SpecialStates.AIMING)
                {
                    _current_agent.SetState((int)SpecialStates.CHASING);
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
