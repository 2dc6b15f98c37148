/*
 * Runs in two steps, tracked by _phase: it takes the boss's machine off, then waits before
 * restarting the fight in INTRO with Boss.Phase one higher. Step 0 shakes the camera for
 * TAKEOFF_DURATION and then polls HideMachine. When that finishes, the boss becomes untouchable
 * and the state is forced again into REGEN_LIFE for step 1, which waits HIDING_DURATION. The
 * player is pulled to the centre on every frame of both steps.
 */
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;

namespace IxnoVik.Entities.AI
{
    class IceHiding : State
    {
        const float HIDING_DURATION = 1.25f;
        const float TAKEOFF_DURATION = 0.25f;
        IceBossAgent _current_agent = null;
        int _phase;

        public override string GetName()
        {
            return "IceHiding";
        }

        public IceHiding(FiniteStateMachine agent)
            : base(agent, (int)IceStateType.REGEN_LIFE)
        {
            _current_agent = Agent as IceBossAgent;
            _phase = 0;
        }

        public override void Enter()
        {
            if (_phase == 0) 
            {
                _current_agent.AI.Boss.PrepareToHideMachine();
                _current_agent.AI.CanPlaySpread = true;
                // The takeoff length also serves as the shake power, so both are 0.25 here.
                _current_agent.AI.BossGM.CameraShake = TAKEOFF_DURATION;
                _current_agent.AI.BossGM.CameraShakePower = TAKEOFF_DURATION;
                SP_Game.AudioManager.PlaySound("Boss_05_Transition_AfterShip_01");
            }
        }

        public override void Update()
        {
            if (_phase == 0) 
            {
                if (_current_agent.GetTimeElapsedInCurState() >= TAKEOFF_DURATION) 
                {
                    _current_agent.AI.BossGM.CameraShake = 0.0f;
                    _current_agent.AI.BossGM.CameraShakePower = 0.0f;
                    // The shake is zeroed before this point, so the camera stays still while
                    // HideMachine is polled over later frames.
                    if (_current_agent.AI.Boss.HideMachine())
                    {
                        _current_agent.AI.CanBeTouch = false;
                        _current_agent.AI.Boss.ActivateCollision(1);
                        _current_agent.ForceSetState((int)IceStateType.REGEN_LIFE);
                        _phase++;
                    }
                }
                else 
                {
                    _current_agent.AI.BossGM.ShakeCamera();
                }
            }
            else 
            {
                if (_current_agent.GetTimeElapsedInCurState() >= HIDING_DURATION) 
                {
                    _current_agent.AI.CanPopXp = true;
                    _current_agent.SetState((int)IceStateType.INTRO);
                    _phase = 0;
                    // _phase is reset before leaving so the next entry starts again at the takeoff
                    // step. Boss.Phase rises by one, and the other states read it to pick their
                    // stronger settings.
                    _current_agent.AI.Boss.Phase++;
                }
            }

            _current_agent.AI.ForcePlayerToCenter();
        }

        public override void Exit()
        {

        }
    }
}
