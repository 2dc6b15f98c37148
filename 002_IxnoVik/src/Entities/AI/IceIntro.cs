/*
 * Plays the boss introduction in two parts under one state id, INTRO, with _phase choosing the
 * part. Part 0 runs Boss.Intro while chasing the target, shows the IceBossIntro2 line, then raises
 * _phase and forces INTRO again. Part 1 runs Boss.Appear, shows IceBossIntro3, and moves on to
 * BOSS_INTRO. Every entry re-centres the boss on the target, freezes the player and zeroes the
 * velocity.
 */
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
    class IceIntro : State
    {
        IceBossAgent _current_agent = null;
        int _phase;
        /// <summary>
        /// Both dialog flags are never cleared, so each line is launched at most once per instance.
        /// Later entries only wait for the box to be closed.
        /// </summary>
        bool _launch_dialog;
        bool _launch_dialog2;

        public override string GetName()
        {
            return "IceIntro";
        }

        public IceIntro(FiniteStateMachine agent)
            : base(agent, (int)IceStateType.INTRO)
        {
            _current_agent = Agent as IceBossAgent;
            _phase = 0;
            _launch_dialog = false;
            _launch_dialog2 = false;
        }

        public override void Enter()
        {
            if (_phase == 0)
            {
                _current_agent.AI.Boss.PrepareIntro();
                SP_Game.AudioManager.PlaySound("Boss_05_Intro_01");
            }
            // This runs on both entries, so the forced re-entry for part 1 re-centres the boss on
            // wherever the target is at that moment.
            _current_agent.AI.Boss.CenterPosition = _current_agent.AI.TargetPosition;
            _current_agent.AI.BossGM.FreezePlayer();
            _current_agent.AI.CurrentVelocity = 0.0f;
        }

        public override void Update()
        {
            if (_phase == 0)
            {
                if (_current_agent.AI.Boss.Intro())
                {
                    if (!_launch_dialog)
                    {
                        _launch_dialog = true;

                        if (!((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode)
                        {
                            SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "IceBossIntro2", 0.025f);
                        }
                    }

                    if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                    {
                        SP_Game.AudioManager.PlaySound("Boss_05_Intro_AfterSpeech_01");
                        _phase++;
                        // _phase is raised before the forced re-entry, so the re-entry skips
                        // PrepareIntro and the intro sound.
                        _current_agent.ForceSetState((int)IceStateType.INTRO);
                    }
                }
                _current_agent.AI.Chase(_current_agent.AI.TargetPosition);
                _current_agent.AI.UpdateOrientation();
            }
            else
            {
                if (_current_agent.AI.Boss.Appear())
                {
                    if (!_launch_dialog2)
                    {
                        _launch_dialog2 = true;

                        if (!((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode)
                        {
                            SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "IceBossIntro3", 0.025f);
                        }
                    }

                    if (_launch_dialog2 && !SP_Game.HUDManager.DialogBox.IsOpen)
                    {
                        // Reset before leaving, so a later INTRO entry, such as the one IceHiding
                        // triggers, starts again at part 0.
                        _phase = 0; //Reinitialize state for all others enter after
                        _current_agent.SetState((int)IceStateType.BOSS_INTRO);
                    }
                }
            }
        }

        public override void Exit()
        {
        }
    }
}
