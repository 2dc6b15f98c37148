/*
 * Bridges the intro into the fight through phases 0 to 7 of one state. The boss moves along Z and
 * speaks, the trap closes and restores, and a bomb shakes the camera and strips the player's
 * items. Two more dialogs follow, then the camera is restored, the player is unfrozen, and the
 * boss is launched. Once the camera boundary lerp ends, CHASING begins. As in the intro, Update
 * advances _phase and re-enters this same state so that Enter's matching branch prepares the new
 * phase.
 */
using System;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Graphics;
using IxnoVik.Screens;
using IxnoVik.Entities.Bullets;

namespace IxnoVik.Entities.AI
{
    #region Enums
    #endregion

    internal class FredQuanticTeleport : State
    {
        ////////////////////////////////////////////////////////////////
        //////////////// CLASS CONSTANT
        private const float CAM_SHAKE_POWER = 0.1f;
        private const float DEFAULT_DURATION = 1f;
        private const float BOMB_DURATION = 0.75f;

        ////////////////////////////////////////////////////////////////
        //////////////// CLASS ATTRIBUES
        private FredBossAgent _current_agent;
        /// <summary>
        /// Current step from 0 to 7; it keeps its value across re-entries.
        /// </summary>
        private int _phase;
        /// <summary>
        /// Marks that the current phase has started, or skipped, its dialog so that the dialog is
        /// launched only once; Enter clears it so each dialog phase starts fresh.
        /// </summary>
        private bool _launch_dialog;

        /// <summary>
        /// Camera position at the start of the bomb phase; it is both the shake center and where
        /// the camera is put back.
        /// </summary>
        private Vector3 _camera_position;

        #region XML Docs
        public override string GetName()
        { return "FredQuanticTeleport"; }
        #endregion
        public FredQuanticTeleport(FiniteStateMachine agent) 						
            : base (agent, (int)SpecialStates.FQUANTIC_TELEPORT) //the last parameter of the base class constructor is the assigned ID for the state
        {
            //Initialize all variables here
            _current_agent = State.Agent as FredBossAgent;
            _phase = 0;
            _launch_dialog = false;

            _camera_position = Vector3.Zero;
        }

        #region XML Docs
        public override void Enter()									
        { 
            //Write any code that should run when the state is enterED (switched from another state to this one)
            //Use this method instead of the constructor when possible.
            _launch_dialog = false;
            if (_phase == 0)
            {
                // Phase 0 clears the static LaserBullet texture and prepares a slow Z lerp at rate
                // 0.4, which LerpFredZ then carries out.
                LaserBullet.BulletTexture = null;
                _current_agent.AI.LerpVelocity = 0.4f;
                _current_agent.AI.PrepareLerpFredZ(new Vector3(-0.2f, 0f, 2.5f));
            }
            if (_phase == 1)
            {
                // Phase 1's Update waits for RestoreTrap to report done after this close.
                _current_agent.AI.BossGM.CloseTrap();
            }
            if (_phase == 2)
            {
                _camera_position = FlatRedBall.Graphics.Renderer.Camera.Position;
                _current_agent.AI.BossGM.ActivateBomb();
            }
            if (_phase == 5)
            {
                // Sets the camera position to return to before phase 5's RestoreCamera calls run.
                _current_agent.AI.BossGM.SetLastCamPosition(new Vector3(2.65f, -33.75f, 40.7f));
                _current_agent.AI.BossGM.PrepareCameraRestore();
            }
            if (_phase == 6)
            {
            
                // Phase 6 gives control back: the player is unfrozen, cursor data is shown, and
                // camera updates are allowed again.
                _current_agent.AI.BossGM.UnFreezePlayer(false);
                _current_agent.AI.BossGM.PlayerInstance.SetCursorDataVisible(true);
                _current_agent.AI.BossGM.DontUpdateCamera = false;
            }
        }
        #endregion
        #region XML Docs
        public override void Update()									
        { 
            //Write any code that should run every frame while this state is active
            if (_phase == 0)
            {
                if (_current_agent.AI.LerpFredZ())
                {
                    if (!_launch_dialog)
                    {
                        // The current screen must be a GameplayScreen, because the cast result is
                        // used directly. In NoDialogMode no dialog opens but the flag is still
                        // set, so the phase can advance on this same frame.
                        if (!(ScreenManager.CurrentScreen as GameplayScreen).NoDialogMode)
                            SP_Game.HUDManager.DialogBox.LaunchDialog("FredEvil", "QuanticFred9", 0.025f);

                        _launch_dialog = true;
                    }

                    // Waits until the dialog box has closed; the EMP sound plays as phase 1 is
                    // entered.
                    if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                    {
                        ++_phase;
                        _current_agent.ForceSetState((int)SpecialStates.FQUANTIC_TELEPORT);
                        SP_Game.AudioManager.PlaySound("Boss_07_Intro_EMP_01");
                        return;
                    }
                }
            }
            else if (_phase == 1)
            {
                if (_current_agent.AI.BossGM.RestoreTrap())
                {
                    ++_phase;
                    _current_agent.ForceSetState((int)SpecialStates.FQUANTIC_TELEPORT);
                    return;
                }
            }
            else if (_phase == 2)
            {
                // Checked before the shake, so on the last frame the camera goes back to the
                // captured position with no offset left.
                if (_current_agent.GetTimeElapsedInCurState() >= BOMB_DURATION)
                {
                    ++_phase;
                    _current_agent.AI.BossGM.PlayerInstance.Inventory.StripAllItems();
                    FlatRedBall.Graphics.Renderer.Camera.Position = _camera_position;
                    _current_agent.ForceSetState((int)SpecialStates.FQUANTIC_TELEPORT);
                    return;
                }
                // A random value from 0 to 1 maps onto -0.1 to 0.1, so 0.25 gives -0.05, added to
                // the captured X and Y every frame.
                float pow_x = MathHelper.Lerp(-CAM_SHAKE_POWER, CAM_SHAKE_POWER, (float)FlatRedBallServices.Random.NextDouble());
                float pow_y = MathHelper.Lerp(-CAM_SHAKE_POWER, CAM_SHAKE_POWER, (float)FlatRedBallServices.Random.NextDouble());
                FlatRedBall.Graphics.Renderer.Camera.Position = new Vector3(_camera_position.X + pow_x, _camera_position.Y + pow_y, _camera_position.Z);
            }
            else if (_phase == 3)
            {
                // Phases 3 and 4 use the same launch-once-then-wait-for-close pattern as phase 0,
                // each with its own dialog line.
                if (!_launch_dialog)
                {
                    if (!(ScreenManager.CurrentScreen as GameplayScreen).NoDialogMode)
                        SP_Game.HUDManager.DialogBox.LaunchDialog("FredEvil", "QuanticFred10", 0.025f);

                    _launch_dialog = true;
                }

                if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                {
                    ++_phase;
                    _current_agent.ForceSetState((int)SpecialStates.FQUANTIC_TELEPORT);
                    return;
                }
            }
            else if (_phase == 4)
            {
                if (!_launch_dialog)
                {
                    if (!(ScreenManager.CurrentScreen as GameplayScreen).NoDialogMode)
                        SP_Game.HUDManager.DialogBox.LaunchDialog("FredEvil", "QuanticFred11", 0.025f);

                    _launch_dialog = true;
                }

                if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                {
                    ++_phase;
                    _current_agent.ForceSetState((int)SpecialStates.FQUANTIC_TELEPORT);
                    return;
                }
            }
            else if (_phase == 5)
            {
                if (_current_agent.AI.BossGM.RestoreCamera())
                {
                    ++_phase;
                    _current_agent.ForceSetState((int)SpecialStates.FQUANTIC_TELEPORT);
                    return;
                }
            }
            else if (_phase == 6)
            {
                // After 1 s of state time the fight is set up: the boss is launched, the inventory
                // HUD is shown, the saw is made visible, and the Fred phase is initialised.
                if (_current_agent.GetTimeElapsedInCurState() >= DEFAULT_DURATION)
                {
                    _current_agent.AI.BossGM.LaunchBoss();
                    _current_agent.AI.BossGM.PlayerInstance.Inventory.ShowHUD();
                    _current_agent.AI.Boss.SetSawVisible();
                    _current_agent.AI.BossGM.InitFredPhase();
                    ++_phase;
                    _current_agent.ForceSetState((int)SpecialStates.FQUANTIC_TELEPORT);
                    return;
                }
            }
            else if (_phase == 7)
            {
                // Phase 7 has no setup in Enter. When the boundary lerp finishes, CHASING starts,
                // and WAIT later routes it on to LOOPING.
                if (_current_agent.AI.BossGM.LerpCameraBoundary())
                {
                _current_agent.SetState((int)SpecialStates.CHASING);
                }
            }
        }
        #endregion
        #region XML Docs
        public override void Exit()										
        { 
            //Write any code that should run when the state is exitED (switched to another state from this one)
        }
        #endregion
    }
}
