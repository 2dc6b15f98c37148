using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// Registered as LOOSE_AIM. While this state is active the boss is disabled and the player is
    /// pulled to the centre for 2 s.
    /// </summary>
    class IceDodging : State
    {
        //Constants
        const float DODGING_DURATION = 2.0f;


        IceBossAgent _current_agent = null;

        /// <summary>
        /// Returns the debug name of the state
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return "IceDodging";
        }

        public IceDodging(FiniteStateMachine agent)
            : base(agent, (int)IceStateType.LOOSE_AIM)
        {
            _current_agent = Agent as IceBossAgent;
        }

        /// <summary>
        /// Called when entereing the state
        /// </summary>
        public override void Enter()
        {
            // Collision mode 1 and DisableEnemy are undone together once the 2 s have passed.
            _current_agent.AI.Boss.ActivateCollision(1); //To not touch player in 3D space
            _current_agent.AI.Boss.DisableEnemy();
            _current_agent.AI.Boss.PrepareRotateChaseCloneDead(5.0f, 0.5f);
            _current_agent.AI.CanPlaySpread = true;
        }

        /// <summary>
        /// Called while executing the state
        /// </summary>
        public override void Update()
        {
            // Called every frame so the player stays centred for the whole window.
            _current_agent.AI.ForcePlayerToCenter();
            if (_current_agent.GetTimeElapsedInCurState() >= DODGING_DURATION) 
            {
                _current_agent.AI.Boss.EnableEnemy();
                _current_agent.AI.Boss.AllowToTouchClone();
                _current_agent.AI.Boss.ActivateCollision(0);
                // ForceSetState makes the chase state's Enter run again, which resets its shoot
                // timer and chase setup.
                _current_agent.ForceSetState((int)IceStateType.CHASE); //To update bullet system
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
