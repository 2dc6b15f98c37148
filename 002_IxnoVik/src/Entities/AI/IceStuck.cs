/*
 * Stages the arrival of the boss machine in five steps under the EVOLUTION id, tracked by _phase.
 * Each step forces the same id again so that Enter runs the setup for the next step. The sequence
 * removes stalactites and bullets, holds the player at the centre, freezes the player and moves
 * the camera. It then drops the machine in with camera shake and optional vibration, and ends on
 * the IceBossIntro7 line. Closing that line resets _phase and moves the agent to EVOLUTION2.
 */
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
    class IceStuck : State
    {
        const float STUCK_DURATION = 1.0f;
        const float SHAKE_DURATION = 2.0f;
        const float ARRIVAL_SPEED = 3.0f;
        const float LAND_DURATION = 1.0f;

        IceBossAgent _current_agent = null;
        int _phase;
        /// <summary>
        /// Shared by steps 2 and 3: in step 2 it times the pause after the camera move, and in step
        /// 3 the landing shake. Enter zeroes it for each.
        /// </summary>
        float _timer;
        /// <summary>
        /// Never cleared, so the IceBossIntro7 line is launched at most once per instance.
        /// </summary>
        bool _launch_dialog;

        /// <summary>
        /// Returns the debug name of the state
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return "IceStuck";
        }

        public IceStuck(FiniteStateMachine agent)
             : base(agent, (int)IceStateType.EVOLUTION)
        {
            _current_agent = Agent as IceBossAgent;
            _phase = 0;
            _timer = 0.0f;
            _launch_dialog = false;
        }

        /// <summary>
        /// Called when entereing the state
        /// </summary>
        public override void Enter()
        {
            // The step 0 setup leaves the boss untouchable with collision mode 1. It also removes
            // stalactites, enemy bullets and the slow effect before the sequence starts.
            if (_phase == 0)
            {
                _current_agent.AI.CanBeTouch = false;
                _current_agent.AI.Boss.ActivateCollision(1);
                _current_agent.AI.BossGM.DestroyAllStalactites();
                _current_agent.AI.BossGM.DestroyAllEnemyBullets();
                _current_agent.AI.Boss.DesactivateSlow(); //desactivate slow if it is in this state
                SP_Game.AudioManager.PlaySound("Boss_05_Ship_Appear");
            }
            if (_phase == 1)
            {
                _current_agent.AI.CanPlaySpread = true;
            }
            else if (_phase == 2)
            {
                // The camera target is the fixed point (0, -14, 40), and LerpCamera in Update
                // reports when it is reached.
                _current_agent.AI.BossGM.PrepareCameraLerp(new Vector3(0.0f, -14.0f, 40.0f));
                _timer = 0.0f;
            }
            else if (_phase == 3)
            {
                // Vibration follows the options setting, and the stop at the end of step 3 is
                // guarded the same way. Only the first gamepad is used.
                if (GlobalDatas.Instance.OptionsDatas.Vibration) 
                {
                    InputManager.Xbox360GamePads[0].SetVibration(0.3f, 0.3f);
                }
                _timer = 0.0f;
                _current_agent.AI.CanPlayLanding = true;
                _current_agent.AI.BossGM.CameraShake = 1.0f;
                _current_agent.AI.BossGM.CameraShakePower = 0.25f;
            }
        }

        /// <summary>
        /// Called while executing the state
        /// </summary>
        public override void Update()
        {
            if (_phase == 0)
            {
                if (_current_agent.GetTimeElapsedInCurState() >= STUCK_DURATION)
                {
                    _phase = 1;
                    _current_agent.ForceSetState((int)IceStateType.EVOLUTION);
                }
            }
            else if (_phase == 1)
            {
                _current_agent.AI.ForcePlayerToCenter();
                if (_current_agent.GetTimeElapsedInCurState() >= STUCK_DURATION) 
                {
                    // Camera updates stay off from here until IceReach sets DontUpdateCamera back
                    // to false.
                    _current_agent.AI.BossGM.DontUpdateCamera = true;
                    _current_agent.AI.BossGM.FreezePlayer();
                    _phase = 2;
                    _current_agent.ForceSetState((int)IceStateType.EVOLUTION);
                }
            }
            else if (_phase == 2)
            {
                if (_current_agent.AI.BossGM.LerpCamera())
                {
                    // Once the lerp is done, the timer adds frame time until it passes 0.5 s, so
                    // the view holds for just over half a second before the machine comes in.
                    if (_timer > 0.5f)
                    {
                        _phase = 3;
                        _current_agent.AI.Boss.PrepareMachine();
                        _current_agent.ForceSetState((int)IceStateType.EVOLUTION);
                        // The laser runs from (-16, 9) to (16, 9) at depth 0.5, a horizontal span
                        // of 32 units.
                        _current_agent.AI.Boss.ActivateLastLaser(
                            new Vector3(-16.0f, 9.0f, 0.5f),
                            new Vector3(16.0f, 9.0f, 0.5f));
                    }
                    else
                    {
                        _timer += TimeManager.SecondDifference;
                    }
                }
            }
            else if (_phase == 3)
            {
                // ReleaseMachine is polled with ARRIVAL_SPEED until it returns true. The landing
                // sound, the shake and the timer only run after that, so LAND_DURATION counts from
                // the touchdown.
                if (_current_agent.AI.Boss.ReleaseMachine(ARRIVAL_SPEED))
                {
                    _current_agent.AI.PlayLanding();
                    if (_timer >= LAND_DURATION)
                    {
                        _phase = 4;
                        if (GlobalDatas.Instance.OptionsDatas.Vibration) 
                        {
                            InputManager.Xbox360GamePads[0].SetVibration(0.0f, 0.0f);
                        }
                        _current_agent.AI.BossGM.CameraShake = 0.0f;
                        _current_agent.AI.BossGM.CameraShakePower = 0.0f;
                        _current_agent.ForceSetState((int)IceStateType.EVOLUTION);
                    }
                    else
                    {
                        _current_agent.AI.BossGM.ShakeCamera();
                        _timer += TimeManager.SecondDifference;
                    }
                }
            }
            else if (_phase == 4)
            {
                if (_current_agent.GetTimeElapsedInCurState() >= STUCK_DURATION)
                {
                    if (!_launch_dialog)
                    {
                        if (!((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode)
                        {
                            SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "IceBossIntro7", 0.025f);
                        }
                        _launch_dialog = true;
                    }
                    if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                    {
                        // Reset so a later EVOLUTION entry plays the whole sequence again.
                        _phase = 0; //Reinitialize state for all others enter after
                        _current_agent.SetState((int)IceStateType.EVOLUTION2);
                    }
                }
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
