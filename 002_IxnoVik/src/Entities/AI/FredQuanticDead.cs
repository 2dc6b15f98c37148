/*
 * Plays the boss death sequence as numbered phases inside one state: the camera glides to the
 * boss, the boss shakes in place, jumps out of its machine with an explosion, the camera is
 * restored, and after a pause a dialog runs before the boss is exploded and killed and the exit
 * phase opens. Enter does the setup for the current phase and Update waits for that phase to
 * finish. At the end of each phase Update increments _phase and forces this same state again, and
 * Enter's matching branch then handles the next phase.
 */
namespace IxnoVik.Entities.AI
{
    class FredQuanticDead : State
    {
        /// <summary>
        /// Used twice: as the length of the shake in phase 1 and as the pause before the dialog in
        /// phase 4.
        /// </summary>
        const float SHAKING_TIME = 1.5f;

        FredBossAgent _current_agent;

        /// <summary>
        /// Current phase 0 to 4; after phase 4 it becomes 5, which neither Enter nor Update
        /// handles, so the sequence stops there.
        /// </summary>
        int _phase;

        /// <summary>
        /// Makes sure the dialog is launched at most once while phase 4 is polled each frame.
        /// </summary>
        bool _launch_dialog;

        Microsoft.Xna.Framework.Vector3 _ref_position;

        public override string GetName()
        {
            return "FredQuanticDead";
        }

        public FredQuanticDead(FiniteStateMachine agent)
            : base(agent, 29)
        {
            _current_agent = State.Agent as FredBossAgent;
            _phase = 0;
            _ref_position = Microsoft.Xna.Framework.Vector3.Zero;
            _launch_dialog = false;
        }

        /// <summary>
        /// Movement, traps, camera shake and big tetrominos are cleared on every entry, then the
        /// branch for the current phase runs its one-time setup.
        /// </summary>
        public override void Enter()
        {
            _current_agent.AI.BossGM.DisplayExit();
            _current_agent.AI.BossGM.ResetAllBigTetromino();

            _current_agent.AI.UseTrap = false;
            _current_agent.AI.SetVelocity(0);
            _current_agent.AI.CurrentVelocity = 0;
            _current_agent.AI.BossGM.CameraShake = 0.0f;
            _current_agent.AI.BossGM.ResetAllBigTetromino();

            _current_agent.AI.RotationZVelocity = 0.0f;

            if (_phase == 0)
            {
                _current_agent.AI.BossGM.DestroyAllEnemyBullets();
                _current_agent.AI.BossGM.FreezePlayer();
                _current_agent.AI.BossGM.DestroyAllEnemy();
                _current_agent.AI.BossGM.DontUpdateCamera = true;

                // The camera target sits 25 below the boss at a fixed depth; for a boss at (0, 10,
                // 1) it is (0, -15, 40.7).
                Microsoft.Xna.Framework.Vector3 target = _current_agent.AI.Position;
                target.Y = (target.Y - 25.0f);
                target.Z = 40.7f;

                _current_agent.AI.BossGM.PrepareCameraLerp(target);

                _current_agent.AI.Boss.DisableAllWeapons();

                SP_Game.AudioManager.PlaySound("Boss_Generic_Death_01");
            }
            else if (_phase == 1)
            {
                // The position captured here is the anchor for the shake in phase 1.
                _ref_position = _current_agent.AI.Position;
            }
            else if (_phase == 2)
            {
                _current_agent.AI.Boss.PlayExplosion();
                _current_agent.AI.PrepareJump();
            }
            else if (_phase == 3)
            {
                _current_agent.AI.BossGM.DontUpdateCamera = true;
                _current_agent.AI.BossGM.PrepareCameraRestore();
            }
        }

        /// <summary>
        /// Polls the current phase each frame and moves on once its camera lerp, timer, jump or
        /// restore reports completion.
        /// </summary>
        public override void Update()
        {      
            if (_phase == 0)
            {
                if (_current_agent.AI.BossGM.LerpCamera())
                {
                    _phase++;
                    // Forcing the same state is how the next phase reaches its setup in Enter.
                    _current_agent.ForceSetState(Agents.FredQuanticDead);
                }
            }
            else if (_phase == 1)
            {
                if (_current_agent.GetTimeElapsedInCurState() >= SHAKING_TIME)
                {
                    _phase++;
                    _current_agent.ForceSetState(Agents.FredQuanticDead);
                }
                else
                {
                    // The boss is shaken around the saved anchor, using the -0.2 and 0.2 bounds.
                    _current_agent.AI.Shake(_ref_position, -0.2f, 0.2f);
                }
            }
            else if (_phase == 2)
            {
                if (_current_agent.AI.JumpOutMachine())
                {
                    _phase++;
                    _current_agent.ForceSetState(Agents.FredQuanticDead);
                }
            }
            else if (_phase == 3)
            {
                if (_current_agent.AI.BossGM.RestoreCamera())
                {
                    _current_agent.AI.BossGM.DontUpdateCamera = false;
                    _phase++;
                    _current_agent.ForceSetState(Agents.FredQuanticDead);            
                }

            }
            else if (_phase == 4)
            {
                if (_current_agent.GetTimeElapsedInCurState() >= SHAKING_TIME)
                {       
                    if (!_launch_dialog)
                    {
                        // In no-dialog mode the dialog is skipped, but the flag below is still
                        // set, so the sequence goes on as soon as no dialog box is open.
                        if (!((IxnoVik.Screens.GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen).NoDialogMode)
                        {
                            SP_Game.HUDManager.DialogBox.LaunchDialog("FredBroken", "QuanticFred12", 0.025f);
                        }
                        _launch_dialog = true;
                    }

                    // Waits for the player to close the dialog before the final explosion, kill
                    // and exit activation.
                    if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                    {
                        _phase++;
                        _current_agent.AI.ExploseFred();
                        _current_agent.AI.BossGM.UnFreezePlayer(true);
                        _current_agent.AI.Boss.SetExploded();
                        _current_agent.AI.Boss.Kill();
                        _current_agent.AI.BossGM.ActivateExitPhase2();
                        _current_agent.ForceSetState(Agents.FredQuanticDead);  
                    }

                    }           
            }
        }

        public override void Exit()
        {
        }
    }
}
