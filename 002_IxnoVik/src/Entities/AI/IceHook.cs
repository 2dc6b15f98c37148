using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using IxnoVik.Screens;
using IxnoVik.Entities;
using IxnoVik.GlobalDataClasses;
using FlatRedBall.Utilities;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// Constructed with the ROTATE_CHASE id, not HOOK, so this object is what answers to
    /// ROTATE_CHASE.
    /// </summary>
    class IceHook : State
    {
        // --- Constants ---
        const float RESTORE_DURTATION = 2.0f;
        // -----------------

        IceBossAgent _current_agent = null;

        /// <summary>
        /// Returns the debug name of the state
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return "IceHook";
        }

        public IceHook(FiniteStateMachine agent)
             : base(agent, (int)IceStateType.ROTATE_CHASE)
        {
            _current_agent = Agent as IceBossAgent;
        }

        /// <summary>
        /// Called when entereing the state
        /// </summary>
        public override void Enter()
        {
            // Collision mode 1 stays on for the 2 s restore window and is set back to mode 0 on
            // leaving.
            _current_agent.AI.Boss.ActivateCollision(1);
            _current_agent.AI.Boss.PrepareRotateChaseCloneDead(6.0f, 0.5f);
        }

        /// <summary>
        /// Called while executing the state
        /// </summary>
        public override void Update()
        {
            if (_current_agent.GetTimeElapsedInCurState() >= RESTORE_DURTATION)
            {
                _current_agent.AI.Boss.AllowToTouchClone();
                _current_agent.AI.Boss.ActivateCollision(0);

                // In this situation it is simpler to force a lock, as we want him to chase in this order
                _current_agent.SetStateAndLock((int)IceStateType.CHASE, false);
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
