/*
 * Holds the boss still while it spawns its clones, then hands over to PREPARE. Enter zeroes the
 * velocity and plays the multiplying sound, and each Update polls CreateClone while the boss keeps
 * chasing and turning toward the target.
 */
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;

namespace IxnoVik.Entities.AI
{
    class IceBossIntro : State
    {
        IceBossAgent _current_agent = null;
        public override string GetName()
        {
            return "IceBossIntro";
        }

        public IceBossIntro(FiniteStateMachine agent)
            : base(agent, (int)IceStateType.BOSS_INTRO)
        {
            _current_agent = Agent as IceBossAgent;
        }

        public override void Enter()
        {
            _current_agent.AI.CurrentVelocity = 0.0f;
            SP_Game.AudioManager.PlaySound("Boss_05_Robot_Multiplying");
        }

        public override void Update()
        {
            // CreateClone is polled every frame, and the move to PREPARE happens only on the frame
            // it returns true. The chase below still runs on that frame.
            if (_current_agent.AI.Boss.CreateClone())
            {
                _current_agent.SetState((int)IceStateType.PREPARE);
            }

            _current_agent.AI.Chase(_current_agent.AI.TargetPosition);
            _current_agent.AI.UpdateOrientation();
        }

        public override void Exit()
        {
        }
    }
}
