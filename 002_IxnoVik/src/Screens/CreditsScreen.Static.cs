/*
 * Plays the ending story that comes before the credits. It runs as a state machine with a single
 * Init state, which steps through phases held in a counter. Phase 0 blacks out the screen and
 * shows the first ending dialog. Phase 1 shows the second dialog, phase 2 fades bloom back in,
 * phase 3 plays the ending video, and phase 4 hands control to CreditsScreen.InitializeCredits.
 * The dialog keys are chosen by difficulty. Each time a phase ends, the counter is incremented and
 * the same state is force-set again, so Enter runs the setup for the new phase.
 */
using System.Xml.Serialization;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;
using FlatRedBall.Math.Splines;

using IxnoVik.Entities;
using IxnoVik.Entities.AI;
using IxnoVik.GraphicEngine;
using IxnoVik.GlobalDataClasses;
using IxnoVik.HUD;
using IxnoVik.Locales;

using DraleTor;
using NorroLor;

namespace IxnoVik.Screens
{
    /// <summary>
    /// Owned by CreditsScreen, which creates it, calls Init once and then calls Update every frame.
    /// </summary>
    public class EndStoryAgent : FiniteStateMachine
    {
        public bool Continue;
        /// <summary>
        /// Used in phase 4 to start the credits on the screen that owns this agent.
        /// </summary>
        public CreditsScreen CurrentScreen;

        public EndStoryAgent(CreditsScreen credit_screen)
        {
            CurrentScreen = credit_screen;
        }

        public void Init()
        {
            // Only the EndStory_State.Init slot is filled here, so every transition in this machine
            // must target that same state.
            StatesArray[(int)EndStory_State.Init] = new Init(this);

            FirstInit((int)EndStory_State.Init, 0f);
        }
    }

    class Init : State
    {
        #region Fields

        const float FADE_IN_DURATION = 1f;

        EndStoryAgent _current_agent;

        /// <summary>
        /// Only this one Init instance is ever stored, and Enter never resets this counter, so it
        /// carries over when the state is re-entered. Its values are 0 and 1 for the two dialogs, 2
        /// for the bloom fade, 3 for the video and 4 for the credits hand-off.
        /// </summary>
        int _phase = 0;

        string _dialog;

        /// <summary>
        /// Makes sure LaunchEndingDialog is called only once in each dialog phase. It is cleared by
        /// Enter in phases 0 and 1.
        /// </summary>
        bool _launch_dialog = false;

        #endregion
        #region Methods

        public override string GetName()
        {
            return "Init";
        }

        public Init(FiniteStateMachine agent) : base(agent, (int)EndStory_State.Init)
        {
            _current_agent = (Agent as EndStoryAgent);
        }

        public override void Enter()
        {
            if (_phase == 0)
            {
                RenderManager.Instance.BlackScreen();

                _launch_dialog = false;

                switch (GlobalDatas.Instance.CurrentDatas.Difficulty)
                {
                    case Difficulty.Easy:
                        {
                            _dialog = "Ending_Easy";
                        }
                        break;
                    case Difficulty.Normal:
                        {
                            _dialog = "Ending_Normal";
                        }
                        break;
                    // Hard falls into this default case, along with any difficulty other than Easy
                    // or Normal; the same applies to the phase 1 switch.
                    default:
                        {
                            _dialog = "Ending_Hard";
                        }
                        break;
                }
            }
            else if (_phase == 1)
            {
                _launch_dialog = false;

                switch (GlobalDatas.Instance.CurrentDatas.Difficulty)
                {
                    case Difficulty.Easy:
                        {
                            _dialog = "Ending_Easy2";
                        }
                        break;
                    case Difficulty.Normal:
                        {
                            _dialog = "Ending_Normal2";
                        }
                        break;
                    default:
                        {
                            _dialog = "Ending_Hard2";
                        }
                        break;
                }
            }
            else if(_phase == 3)
            {
                // Plays the video that CreditsScreen.CustomInitialize passed to SetVideo.
                RenderManager.Instance.PlayVideo(false);
            }
            else if (_phase == 4)
            {
                // Update has no branch for phase 4, so after the credits start the agent does
                // nothing more.
                _current_agent.CurrentScreen.InitializeCredits();
            }
        }

        public override void Update()
        {
            if (_phase == 0)
            {
                
                if (!_launch_dialog)
                {
                    _launch_dialog = true;
                    SP_Game.HUDManager.DialogBox.LaunchEndingDialog(_dialog, 0.025f);
                }

                // A closed dialog box is the only signal that the player has finished this dialog.
                // The _launch_dialog check stops the frame that launches the dialog from counting
                // it as finished.
                if (_launch_dialog == true && SP_Game.HUDManager.DialogBox.IsOpen == false)
                {
                    ++_phase;
                    // Selects the same Init state again; the new _phase value decides which branch
                    // Enter runs.
                    _current_agent.ForceSetState((int)EndStory_State.Init);
                }  
            }
            else if (_phase == 1)
            {
                if (!_launch_dialog)
                {
                    _launch_dialog = true;
                    SP_Game.HUDManager.DialogBox.LaunchEndingDialog(_dialog, 0.025f);
                }

                if (_launch_dialog == true && SP_Game.HUDManager.DialogBox.IsOpen == false)
                {
                    ++_phase;
                    _current_agent.ForceSetState((int)EndStory_State.Init);
                }
            }
            else if(_phase == 2)
            {
                // Called every frame with a one-second duration; it advances only once it returns
                // true.
                if (RenderManager.Instance.RestoreBloomByLerp(FADE_IN_DURATION) == true)
                {
                    ++_phase;
                    _current_agent.ForceSetState((int)EndStory_State.Init);
                }
            }
            else if (_phase == 3)
            {
                // The player reporting Stopped marks the end of the video, and StopVideo is then
                // called before moving on.
                if (RenderManager.Instance.VideoPlayer.State == Microsoft.Xna.Framework.Media.MediaState.Stopped)
                {
                    RenderManager.Instance.StopVideo();
                    ++_phase;
                    _current_agent.ForceSetState((int)EndStory_State.Init);
                }
            }

        }

        public override void Exit()
        {

        }

        #endregion
    }
}
