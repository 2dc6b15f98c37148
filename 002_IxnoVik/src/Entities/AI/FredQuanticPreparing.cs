using System;
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.AI
{
    #region Enums
    #endregion

    /// <summary>
    /// Charge wind-up: aim a point 5 units past the player, clamped to x in [-28, 28] and y in
    /// [-14, 14], and shake in place for PREPARE_DURATION before REACH moves there.
    /// </summary>
    internal class FredQuanticPreparing : State
    {
        ////////////////////////////////////////////////////////////////
        //////////////// CLASS CONSTANT
        private const float PREPARE_DURATION = 0.75f;
        private const float SPEED_DEFAULT = 45.0f;

        ////////////////////////////////////////////////////////////////
        //////////////// CLASS ATTRIBUES
		private FredBossAgent _current_agent;
		private Vector3 _ref_position;

        #region XML Docs
        public override string GetName()
        { return "FredQuanticPreparing"; }
        #endregion
        public FredQuanticPreparing(FiniteStateMachine agent) 						
            : base (agent, (int)SpecialStates.PREPARING) //the last parameter of the base class constructor is the assigned ID for the state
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
			_ref_position = _current_agent.AI.Position;
			_current_agent.AI.Boss.ActivateBerserk();
			Vector3 direction = _current_agent.AI.TargetPosition - _current_agent.AI.Position;
			// Normalize gives NaN components if the boss is exactly on the target.
			direction.Normalize();
			Vector3 target = _current_agent.AI.TargetPosition + 5.0f * direction;
			target.X = MathHelper.Clamp(target.X, -28.0f, 28.0f);
			target.Y = MathHelper.Clamp(target.Y, -14.0f, 14.0f);

			_current_agent.AI.PrepareLerp(target);
			_current_agent.AI.CurrentVelocity = 0.0f;
			_current_agent.AI.LerpVelocity = 0.0f;
			float distance = Vector3.Distance(_current_agent.AI.Position, target);
			if(distance != 0.0f)
				_current_agent.AI.LerpVelocity = SPEED_DEFAULT / distance;

            // Start the charge sound only if none is playing. REACH clears the reference on exit.
            if (_current_agent.AI.ChargeSound == null)
            {
                // Game X/Y is mapped to audio X/Z.
                SP_Game.AudioManager.EmitterPosition = new Vector3(_current_agent.AI.Boss.X, 0.0f, _current_agent.AI.Boss.Y);
                _current_agent.AI.ChargeSound = SP_Game.AudioManager.Play3DSound("Boss_07_Charge_01");
            }
        }
        #endregion
        #region XML Docs
        public override void Update()									
        { 
            //Write any code that should run every frame while this state is active

			if(_current_agent.GetTimeElapsedInCurState() > PREPARE_DURATION)
			{
				_current_agent.SetState((int)SpecialStates.REACH);
			}
			_current_agent.AI.Shake(_ref_position, -0.05f, 0.05f);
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
