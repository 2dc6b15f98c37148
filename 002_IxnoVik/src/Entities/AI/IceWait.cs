/*
 * Takes the boss through its restore step out of the player's reach, then hides the enemy and
 * moves to HIDE. Enter sets collision mode 1, makes the boss untouchable and prepares the restore,
 * and Update polls Restore until it reports done.
 */
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;

namespace IxnoVik.Entities.AI
{
    class IceWait : State
    {

        IceBossAgent _current_agent = null;
        public override string GetName()
        {
            return "IceWait";
        }

        public IceWait(FiniteStateMachine agent)
             : base(agent, (int)IceStateType.KILL_CLONE)
        {
            _current_agent = Agent as IceBossAgent;
        }

        public override void Enter()
        {
            _current_agent.AI.Boss.ActivateCollision(1); //To not touch player in 3D space
            _current_agent.AI.CanBeTouch = false;
            _current_agent.AI.Boss.PrepareRestore();
        }

        public override void Update()
        {
            if (_current_agent.AI.Boss.Restore())
            {
                _current_agent.AI.Boss.HideEnemy();
                _current_agent.SetState((int)IceStateType.HIDE);
            }
        }

        public override void Exit()
        {
        }
    }
}
