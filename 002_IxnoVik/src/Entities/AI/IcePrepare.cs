/*
 * Plays the lead-in to the chase in two steps under the PREPARE id. Step 0 waits PREPARE_DURATION
 * and shows the IceBossIntro4 line. It then starts the boss fight on the first pass only, raises
 * _phase and forces PREPARE again so that Enter sets up the rotating chase. Step 1 polls
 * ActivateChase. When that finishes, the player is released, the boss becomes touchable with
 * collision mode 0, and the agent moves to CHASE.
 */
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
    class IcePrepare : State
    {
        // --- Constants ---
        const float PREPARE_DURATION = 1.5f;
        // -----------------

        IceBossAgent _current_agent = null;
        int _phase;
        /// <summary>
        /// Never cleared, so only the first pass shows the dialog. Later passes go on as soon as
        /// the box is closed.
        /// </summary>
        bool _launch_dialog;
        /// <summary>
        /// Guards LaunchBoss so it runs once per instance. Later rounds reach PREPARE again through
        /// INTRO and BOSS_INTRO.
        /// </summary>
        bool _first_time;

        /// <summary>
        /// Returns the debug name of the state
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return "IcePrepare";
        }

        public IcePrepare(FiniteStateMachine agent)
             : base(agent, (int)IceStateType.PREPARE)
        {
            _phase = 0;
            _launch_dialog = false;
            _current_agent = Agent as IceBossAgent;
            _first_time = true;
        }

        /// <summary>
        /// Called when entereing the state
        /// </summary>
        public override void Enter()
        {
            // Only the forced re-entry from step 0 arrives with _phase 1. A normal entry does
            // nothing here.
            if (_phase == 1)
            {
                _current_agent.AI.Boss.InitializeTimer();
                _current_agent.AI.Boss.PrepareChase(6.0f, 12.0f, 1.0f);
                SP_Game.AudioManager.PlaySound("Boss_05_Robot_Rotate");
            }
        }

        /// <summary>
        /// Called while executing the state
        /// </summary>
        public override void Update()
        {
            if (_phase == 0)
            {
                // Step 0 waits until 1.5 s have passed in the state before it launches the dialog.
                if (_current_agent.GetTimeElapsedInCurState() >= PREPARE_DURATION)
                {
                    if (!_launch_dialog) 
                    {
                        _launch_dialog = true;

                        if (!((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode)
                        {
                            SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "IceBossIntro4", 0.025f);
                        }
                    }
                    if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                    {
                        SP_Game.AudioManager.PlaySound("Boss_05_Robot_Rotate");
                        _phase++;
                        if (_first_time) 
                        {
                            _current_agent.AI.BossGM.LaunchBoss();
                            _first_time = false;
                        }
                        _current_agent.ForceSetState((int)IceStateType.PREPARE);
                    }
                }
            }
            else
            {
                if (_current_agent.AI.Boss.ActivateChase())
                {
                    // Reset so the next PREPARE entry starts at step 0 again.
                    _phase = 0; //Reinitialize state for all others enter after
                    _current_agent.AI.BossGM.UnFreezePlayer(false);
                    _current_agent.AI.Boss.ActivateCollision(0);
                    _current_agent.AI.CanBeTouch = true;
                    _current_agent.AI.Phase1 = true;
                    _current_agent.AI.Boss.InitializeTimer();
                    _current_agent.SetState((int)IceStateType.CHASE);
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
