/*
 * Plays the boss intro as numbered phases inside one state: the camera moves in, letters light up,
 * a trap opens and slides into place, and the screen shakes until the boss breaks free. After that
 * the trap disappears and control passes to FQUANTIC_TELEPORT. Each phase in Update waits for a
 * BossGM or Boss call to return true, or for a time limit to pass, before moving on. _phase is
 * kept between entries, so Enter can run the setup for whichever phase has just begun.
 */
using System;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Graphics;

namespace IxnoVik.Entities.AI
{
    #region Enums
    #endregion

    internal class FredQuanticIntro : State
    {
        ////////////////////////////////////////////////////////////////
        //////////////// CLASS CONSTANT
        private const float OPEN_DURATION = 1.5f;
        private const float CAM_SHAKE_POWER = 0.2f;

        ////////////////////////////////////////////////////////////////
        //////////////// CLASS ATTRIBUES
        private FredBossAgent _current_agent;
        /// <summary>
        /// Intro step from 0 to 5; it keeps its value across re-entries so Enter and Update agree
        /// on the current step.
        /// </summary>
        private int _phase;

        /// <summary>
        /// Shake center recorded when phase 4 begins; offsets are added to this fixed point rather
        /// than to the moving camera, so the shake cannot drift.
        /// </summary>
        private Vector3 _camera_position;

        #region XML Docs
        public override string GetName()
        { return "FredQuanticIntro"; }
        #endregion
        public FredQuanticIntro(FiniteStateMachine agent) 						
            : base (agent, (int)SpecialStates.FQUANTIC_INTRO) //the last parameter of the base class constructor is the assigned ID for the state
        {
            //Initialize all variables here
            _current_agent = State.Agent as FredBossAgent;
            _phase = 0;

            _camera_position = Vector3.Zero;
        }

        #region XML Docs
        public override void Enter()									
        { 
            //Write any code that should run when the state is enterED (switched from another state to this one)
            //Use this method instead of the constructor when possible.
            if (_phase == 0)
            {
                // Sets the target that phase 0's LerpCameraAndShadow calls then move toward.
                _current_agent.AI.BossGM.PrepareCameraLerp(new Vector3(0, -37, 46.7f));
            }
            if (_phase == 4)
            {
                // Phase 4 records the camera position before shaking starts; it and phase 5 both
                // reset the trap amount on entry.
                _camera_position = FlatRedBall.Graphics.Renderer.Camera.Position;
                _current_agent.AI.BossGM.ResetTrapAmount();
                _current_agent.AI.BossGM.PlayPakuTp(Vector3.UnitZ);
            }
            if (_phase == 5)
            {
                _current_agent.AI.BossGM.PausePakuTp();
                _current_agent.AI.BossGM.ResetTrapAmount();
            }
        }
        #endregion
        #region XML Docs
        public override void Update()									
        { 
            //Write any code that should run every frame while this state is active
            if (_phase == 0)
            {
                if (_current_agent.AI.BossGM.LerpCameraAndShadow(1.0f, 20.0f))
                {
                    ++_phase;
                    // Re-entering this same state lets Enter run the setup branch for the new
                    // _phase, and the return ends this frame's Update.
                    _current_agent.ForceSetState((int)SpecialStates.FQUANTIC_INTRO);
                    return;
                }
            }
            else if (_phase == 1)
            {
                if (_current_agent.AI.BossGM.LightingFredLetter())
                {
                    ++_phase;
                    // The trap opens here, and phase 2 then waits OPEN_DURATION seconds of state
                    // time before preparing it.
                    _current_agent.AI.BossGM.OpenTrap();
                    _current_agent.ForceSetState((int)SpecialStates.FQUANTIC_INTRO);
                    return;
                }
            }
            else if (_phase == 2)
            {
                if (_current_agent.GetTimeElapsedInCurState() >= OPEN_DURATION)
                {
                    ++_phase;
                    _current_agent.AI.BossGM.PrepareTrap();
                    _current_agent.ForceSetState((int)SpecialStates.FQUANTIC_INTRO);
                    return;
                }
            }
            else if (_phase == 3)
            {
                if (_current_agent.AI.BossGM.LerpTrap())
                {
                    ++_phase;
                    _current_agent.ForceSetState((int)SpecialStates.FQUANTIC_INTRO);
                    return;
                }
            }
            else if (_phase == 4)
            {
                _current_agent.AI.BossGM.AnimateTrap();
                // New offsets are drawn every frame: Lerp maps a random value from 0 to 1 onto
                // -0.2 to 0.2, so 0.75 gives 0.1; Z stays at its captured value.
                float pow_x = MathHelper.Lerp(-CAM_SHAKE_POWER, CAM_SHAKE_POWER, (float)FlatRedBallServices.Random.NextDouble());
                float pow_y = MathHelper.Lerp(-CAM_SHAKE_POWER, CAM_SHAKE_POWER, (float)FlatRedBallServices.Random.NextDouble());
                FlatRedBall.Graphics.Renderer.Camera.Position = new Vector3(_camera_position.X + pow_x, _camera_position.Y + pow_y, _camera_position.Z);
                // Once Release reports done, the camera returns to the captured position so no
                // shake offset is left behind.
                if (_current_agent.AI.Boss.Release())
                {
                    ++_phase;
                    FlatRedBall.Graphics.Renderer.Camera.Position = _camera_position;
                    _current_agent.ForceSetState((int)SpecialStates.FQUANTIC_INTRO);
                    return;
                }
            }
            else if (_phase == 5)
            {
                if (_current_agent.AI.BossGM.DisappearTrap())
                {
                    ++_phase;
                    // Hands over to the teleport sequence with a plain SetState instead of
                    // re-entering this state.
                    _current_agent.SetState((int)SpecialStates.FQUANTIC_TELEPORT);
                    return;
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
