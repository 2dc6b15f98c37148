/*
 * Drives the attack of the boss machine. Enter sets the speed, the shot interval and the
 * UseTriangle, UseSquare and UseHexa flags from Boss.Phase and the current stage, and Update
 * passes the speed and interval to UpdateMachine every frame. One second in, the air thrower is
 * switched on once per entry, and Exit switches it off. When LifeLost runs out the state ends
 * toward REGEN_LIFE, except in phase 2, where the machine keeps running.
 */
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.Entities.AI
{
    class IceNervous : State
    {
        // --- Constants ---
        const float SPEED_DEFAULT = 0.25f;
        const float SHOOT_TIME_DEFAULT = 1.25f;
        const float SPEED_PHASE2 = 0.35f;
        const float SHOOT_TIME_PHASE2 = 1.0f;
        const float SPEED_PHASE3 = 0.45f;
        const float SHOOT_TIME_PHASE3 = 0.75f;

        const float AIR_THROWER_ACTIV_DURATION = 1.0f;
        // -----------------

        IceBossAgent _current_agent = null;

        /// <summary>
        /// Speed and interval persist between entries, so a return from HOOK reuses the values from
        /// the last full setup.
        /// </summary>
        float _speed;
        float _shoot_time;
        /// <summary>
        /// Guards the one-off ActiveAirThrower call. It is cleared on every Enter, including
        /// returns from HOOK.
        /// </summary>
        bool _activ_air_thrower;

        /// <summary>
        /// Returns the debug name of the state
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return "IceNervous";
        }

        public IceNervous(FiniteStateMachine agent)
             : base(agent, (int)IceStateType.BOSSATTACK)
        {
            _current_agent = Agent as IceBossAgent;
            _speed = SPEED_DEFAULT;
            _shoot_time = SHOOT_TIME_DEFAULT;
            _activ_air_thrower = false;
        }

        /// <summary>
        /// Called when entereing the state
        /// </summary>
        public override void Enter()
        {
            _activ_air_thrower = false;
            // On Stage7Screen, phase 0 sets UseTriangle, phase 1 UseSquare and phase 2 UseHexa.
            // Elsewhere, phase 0 sets none, phase 1 UseTriangle and phase 2 UseSquare. These flags
            // are only set here and only cleared on the exit to REGEN_LIFE.
            if (_current_agent.PreviousState != (int)IceStateType.HOOK) 
            {
                _current_agent.AI.CanBeTouch = true;
                _current_agent.AI.Boss.ActivateCollision(2);
                if (_current_agent.AI.Boss.Phase == 1)
                {
                    _speed = SPEED_PHASE2;
                    _shoot_time = SHOOT_TIME_PHASE2;
                    if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                    {
                        _current_agent.AI.Boss.UseSquare = true;
                    }
                    else
                    {
                        _current_agent.AI.Boss.UseTriangle = true;
                    }
                }
                else if (_current_agent.AI.Boss.Phase == 2)
                {
                    _speed = SPEED_PHASE3;
                    _shoot_time = SHOOT_TIME_PHASE3;
                    if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                    {
                        _current_agent.AI.Boss.UseHexa = true;
                    }
                    else
                    {
                        _current_agent.AI.Boss.UseSquare = true;
                    }
                }
                else
                {
                    _speed = SPEED_DEFAULT;
                    _shoot_time = SHOOT_TIME_DEFAULT;
                    if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                    {
                        _current_agent.AI.Boss.UseTriangle = true;
                    }
                }
                if (GlobalDatas.Instance.CurrentStage == "Stage7Screen") 
                {
                    // Stage7Screen shortens the interval by a fifth after the phase choice: phase
                    // 0 goes from 1.25 to 1.0 s, phase 1 from 1.0 to 0.8 s, and phase 2 from 0.75
                    // to 0.6 s.
                    _shoot_time *= 0.8f;
                }
                _current_agent.AI.Boss.PrepareFakeEnnemyTriangle();
            }
        }

        /// <summary>
        /// Called while executing the state
        /// </summary>
        public override void Update()
        {
            // In phase 2 this branch can't be taken, so the state has no exit of its own there and
            // keeps calling UpdateMachine.
            if (_current_agent.AI.Boss.LifeLost <= 0.0f && _current_agent.AI.Boss.Phase != 2)
            {
                _current_agent.AI.Boss.ResetLifeLost(false);
                // Bullets are removed and all three shape flags are dropped, so the next entry has
                // only the flags its own phase sets.
                _current_agent.AI.BossGM.DestroyAllEnemyBullets();
                _current_agent.AI.Boss.UseTriangle = false;
                _current_agent.AI.Boss.UseSquare = false;
                _current_agent.AI.Boss.UseHexa = false;
                _current_agent.SetState((int)IceStateType.REGEN_LIFE);
            }
            else
            {
                _current_agent.AI.Boss.UpdateMachine(_speed, _shoot_time);
            }
            // This is checked after the life test, so it can fire on the frame the state changes.
            // The flag limits it to one call per entry.
            if (_current_agent.GetTimeElapsedInCurState() >= AIR_THROWER_ACTIV_DURATION && !_activ_air_thrower) 
            {
                _activ_air_thrower = true;
                _current_agent.AI.Boss.ActiveAirThrower();
            }
        }

        /// <summary>
        /// Called when leaving the state
        /// </summary>
        public override void Exit()
        {
            _current_agent.AI.Boss.DesactiveAirThrower();
        }
    }
}
