/*
 * Scripts the lead-in to the Fred boss fight inside one state, using a phase counter to move Fred
 * through a fixed series of positions and camera shots. Enter picks the lerp target and speed for
 * the current _phase. Update polls the matching lerp, timer or dialog box, then increments _phase
 * and calls ForceSetState with this state's own id, so Enter's setup for the next phase can run.
 * Phases 0 to 7 run in order. Phase 5 jumps to 10 on Hardcore, and phase 8 hands over to
 * FredQuanticIntro.
 */
using Microsoft.Xna.Framework;
using IxnoVik.Screens;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.Entities.AI
{
    class FredQuanticBossIntro : State
    {
        /// <summary>
        /// Seconds the front camera holds after its lerp ends before ActiveFred is called; the
        /// phase itself ends 1.5 s later, so the hold is 3.5 s in all.
        /// </summary>
        private const float FRONT_CAM_DURATION = 2.0f;
        
        private FredBossAgent _current_agent;
        /// <summary>
        /// Set when the phase-6 dialog is launched and never cleared in this class, so the dialog
        /// starts at most once per instance.
        /// </summary>
        private bool _launch_dialog;
        /// <summary>
        /// Current step of the cutscene; it survives the ForceSetState calls, which is how one
        /// State object walks through every step.
        /// </summary>
        private int _phase;
        private float _timer;
        
        public override string GetName()
        {
            return "FredQuanticBossIntro";
        }

        public FredQuanticBossIntro(FiniteStateMachine agent)
            : base(agent, (int)EnnemyState.FredQuanticBossIntro)
        {
            _current_agent = (FredBossAgent)Agent;
            _phase = 0;
            _timer = 0.0f;
        }

        public override void Enter()
        {
            // Speed 1.0 is restored on every entry, so only phases 3 and 7 run at their slower
            // speeds and no other phase inherits them.
            _current_agent.AI.LerpVelocity = 1.0f;
            _timer = 0.0f;
            if (_phase == 0)
            {
                _current_agent.AI.PrepareLerpFred(new Vector3(5.0f, -7.0f, 0.7f));
            }
            else if (_phase == 1)
            {
                _current_agent.AI.PrepareLerpFred(new Vector3(-4.0f, -7.5f, 0.7f));
            }
            else if (_phase == 2)
            {
                _current_agent.AI.PrepareLerpFred(new Vector3(3.0f, -0.5f, 0.7f));
            }
            else if (_phase == 3)
            {
                _current_agent.AI.LerpVelocity = 0.3f;
                // The camera travels between these two points at 0.3 speed; phase 4 swaps them to
                // play the same move back at speed 1.0.
                _current_agent.AI.PrepareLerpFredFrontCam(new Vector3(0.0f, -14.5f, 8.5f), new Vector3(0.0f, -12.5f, 8.5f));
            }
            else if (_phase == 4)
            {
                _current_agent.AI.PrepareLerpFredFrontCam(new Vector3(0f, -12.5f, 8.5f), new Vector3(0.0f, -14.5f, 8.5f));
            }
            else if (_phase == 5)
            {
                // Fred lerps to (-2.65, -5.4), the X mirror of the spot where FredQuanticRoomIntro
                // places the player.
                _current_agent.AI.PrepareLerpFred(new Vector3(-2.65f, -5.4f, 0.7f));
            }
            else if (_phase == 7)
            {
                // Phase 6 has no setup branch, so entering it only resets speed and timer; here
                // Fred is sent off to (20, -15) at half speed.
                _current_agent.AI.LerpVelocity = 0.5f;
                _current_agent.AI.PrepareLerpFred(new Vector3(20.0f, -15.0f, 0.7f));
            }
        }

        public override void Update()
        {
            if (_phase == 0)
            {
                // The phase advances on the frame LerpFred returns true.
                if (_current_agent.AI.LerpFred())
                {
                    _phase++;
                    _current_agent.ForceSetState((int)EnnemyState.FredQuanticBossIntro);
                }
            }
            else if (_phase == 1)
            {
                if (_current_agent.AI.LerpFred())
                {
                    _phase++;
                    _current_agent.ForceSetState((int)EnnemyState.FredQuanticBossIntro);
                }
            }
            else if (_phase == 2)
            {
                if (_current_agent.AI.LerpFred())
                {
                    _phase++;
                    // The reactor is paused before the camera sequence and resumed in phase 4 by
                    // ReactorPlay.
                    _current_agent.AI.ReactorPause();
                    _current_agent.ForceSetState((int)EnnemyState.FredQuanticBossIntro);
                }
            }
            else if (_phase == 3) // Dezoom cam
            {
                if (_current_agent.AI.LerpFredFrontCam())
                {
                    // Example: once the lerp is done, each frame adds SecondDifference to _timer;
                    // from 2.0 s ActiveFred is called every frame, and at 3.5 s or more animation
                    // stops and phase 4 starts.
                    if (_timer >= FRONT_CAM_DURATION)
                    {
                        _current_agent.AI.ActiveFred();

                        if (_timer >= FRONT_CAM_DURATION + 1.5f)
                        {
                            _current_agent.AI.AnimateFred = false;
                            _phase++;
                            _current_agent.ForceSetState((int)EnnemyState.FredQuanticBossIntro);
                        }
                    }

                    // Added after the checks, so the comparisons use the time accumulated up to
                    // the previous frame.
                    _timer += FlatRedBall.TimeManager.SecondDifference;
                }
            }
            else if (_phase == 4)
            {
                if (_current_agent.AI.LerpFredFrontCam())
                {
                    _phase++;
                    _current_agent.AI.ReactorPlay();
                    // Fred is snapped to (-6, -5.4) here, and phase 5 then lerps him from that
                    // spot.
                    _current_agent.AI.SetFredPosition(new Vector3(-6.0f, -5.4f, 0.7f));
                    _current_agent.ForceSetState((int)EnnemyState.FredQuanticBossIntro);
                }
            }
            else if (_phase == 5)
            {
                // On Hardcore the player is unfrozen and the game ends here before any dialogue.
                // _phase 10 matches no branch, so the state then does nothing.
                if (GlobalDatas.Instance.CurrentDatas.Difficulty == Difficulty.Hardcore)
                {
                    _current_agent.AI.BossGM.UnFreezePlayer(false);
                    MazeScreen.EndGame = true;
                    _current_agent.AI.BossGM.GameOver();
                    _phase = 10;
                    _current_agent.ForceSetState((int)EnnemyState.FredQuanticBossIntro);
                }
                else if (_current_agent.AI.LerpFred())
                {
                    _phase++;
                    _current_agent.ForceSetState((int)EnnemyState.FredQuanticBossIntro);
                }
            }
            else if (_phase == 6)
            {
                // The flag is set even when NoDialogMode skips LaunchDialog, so the phase then
                // advances as soon as IsOpen reads false.
                if (_launch_dialog == false)
                {
                    _launch_dialog = true;
                    if (((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode == false)
                        SP_Game.HUDManager.DialogBox.LaunchDialog("FredEvil", "QuanticFred8", 0.025f);
                }

                if (_launch_dialog && SP_Game.HUDManager.DialogBox.IsOpen == false)
                {
                    _phase++;
                    _current_agent.ForceSetState((int)EnnemyState.FredQuanticBossIntro);
                    SP_Game.AudioManager.PlaySound("Boss_07_Intro_Halfred_01");
                }
            }
            else if (_phase == 7)
            {
                if (_current_agent.AI.LerpFred())
                {
                    // After the exit lerp Fred is parked at (0, 0, 35); phase 8 then leaves this
                    // state with SetState on the next Update.
                    _current_agent.AI.SetFredPosition(new Vector3(0.0f, 0.0f, 35.0f));
                    _phase++;
                    _current_agent.ForceSetState((int)EnnemyState.FredQuanticBossIntro);
                }
            }
            // On change d'état !
            else if (_phase == 8) _current_agent.SetState((int)EnnemyState.FredQuanticIntro);
        }

        public override void Exit()
        {
        }
    }
}
