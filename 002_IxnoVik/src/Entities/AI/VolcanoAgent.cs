/*
 * Runs the volcano boss fight as a finite state machine. VolcanoBossAgent registers one reusable
 * State object per VolcanoStateTag in Init and starts in RoomIntro. Each state's Enter sets
 * velocities, sounds and boss flags. Update reads GetTimeElapsedInCurState and calls SetState or
 * ForceSetState to move on, and Exit undoes what Enter switched on. All states share the agent's
 * AI (movement, camera through BossGM, weapons through Boss) and three audio cues on the agent,
 * which are paused and resumed rather than recreated. Visible cycle: Preparing→Laser→Think→Chase;
 * azote→Stuck→Nervous; Nervous opens into Bounce→Shoot→Nervous or closes into Think.
 */
using FlatRedBall;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GraphicEngine;
using Microsoft.Xna.Framework;
using IxnoVik.Screens;
using System;

using IxnoVik.GlobalDataClasses;

using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using Vector3 = Microsoft.Xna.Framework.Vector3;

#region macro Namespace

namespace IxnoVik.Entities.AI
{
    #region State INTRO

    /// <summary>
    /// Scripted intro played as steps 0 to 4 inside one state. Exit increments _phase, so each
    /// ForceSetState back into BossIntro makes Enter start the next step's camera move. Step 0 pans
    /// to the centre and opens the door when it ends. Step 1 pans right and activates the pylon.
    /// Step 2 pans left, step 3 restores the camera, and step 4 waits before handing over to
    /// Preparing.
    /// </summary>
    class VolcanoBossIntro : State
    {
        private VolcanoBossAgent _current_agent;
        /// <summary>
        /// The state object lives for the whole fight and nothing shown resets this counter, so the
        /// intro sequence plays only once per agent.
        /// </summary>
        private int _phase;
        /// <summary>
        /// Makes step 0's dialog launch a single time even though the step's Update runs every
        /// frame; Enter clears it at each step.
        /// </summary>
        private bool _launch_dialog;

        public override string GetName()
        {
            return "BossIntro";
        }

        public VolcanoBossIntro(FiniteStateMachine agent) : base(agent, VolcanoStateTag.BossIntro)
        {
            _current_agent = Agent as VolcanoBossAgent;
            _phase = 0;
        }

        public override void Enter()
		{
            _current_agent.AI.CurrentVelocity = 0f;
            _current_agent.AI.RotationZVelocity = 0f;

            // Step 0 sets DontUpdateCamera, which stays set through all intro steps until Exit of
            // step 4 clears it. Every target sits at z 40.7 and differs only in x (0, +20, -20).
            if ( _phase == 0 )
            {
                _current_agent.AI.BossGM.DontUpdateCamera = true;
                _current_agent.AI.BossGM.PrepareCameraLerp(new Vector3(0f, 0f, 40.7f));
            }
            else if ( _phase == 1 )
            {
                _current_agent.AI.BossGM.PrepareCameraLerp(new Vector3(20f, 0f, 40.7f));
            }
            else if ( _phase == 2)
            {
                _current_agent.AI.BossGM.PrepareCameraLerp(new Vector3(-20f, 0f, 40.7f));
            }
            else
            {
                // Steps 3 and 4 both land here, so step 4 prepares a restore again, but its Update
                // only waits on time and never calls RestoreCamera.
                _current_agent.AI.BossGM.PrepareCameraRestore();
            }

            _launch_dialog = false;
        }

        public override void Update()
        {
            // Each step needs a minimum time in the state and a finished camera move. Because &&
            // short-circuits, LerpCamera is only called once the time check passes: 0.5 s for step
            // 0, 1.0 s for step 1.
            if ( _current_agent.GetTimeElapsedInCurState() >= 0.5f &&
                 _phase == 0 &&
                 _current_agent.AI.BossGM.LerpCamera() )
            {
                // The dialog starts on the first frame the pan is done, and the step only ends
                // once the box reports closed. In NoDialogMode nothing is launched, so the step
                // ends as soon as IsOpen reads false.
                if ( !_launch_dialog )
                {
                    _launch_dialog = true;

                    if ( !((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode )
                    {
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "BossVolcanoIntro3", 0.005f);
                    }
                }

                if ( !SP_Game.HUDManager.DialogBox.IsOpen )
                {
                    _current_agent.ForceSetState(VolcanoStateTag.BossIntro);
                }
            }
            // The pylon and the next dialog fire on the frame of the transition. That dialog is
            // therefore open during step 2, and step 2 holds until it closes.
            if ( _current_agent.GetTimeElapsedInCurState() >= 1.0f &&
                 _phase == 1 &&
                 _current_agent.AI.BossGM.LerpCamera() )
            {
                if ( !SP_Game.HUDManager.DialogBox.IsOpen )
                {
                    _current_agent.AI.BossGM.ActivatePylon();
                    _current_agent.ForceSetState(VolcanoStateTag.BossIntro);

                    if ( !((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode )
                    {
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "BossVolcanoIntro4", 0.025f);
                    }
                }
            }
            if ( _current_agent.GetTimeElapsedInCurState() >= 0.5f &&
                 _phase == 2 &&
                 _current_agent.AI.BossGM.LerpCamera() )
            {
                if ( !SP_Game.HUDManager.DialogBox.IsOpen )
                {
                    _current_agent.ForceSetState(VolcanoStateTag.BossIntro);
                }
            }
            // Step 3 waits on RestoreCamera, which moves the camera back, instead of on
            // LerpCamera.
            if ( _current_agent.GetTimeElapsedInCurState() >= 0.5f &&
                 _phase == 3 &&
                 _current_agent.AI.BossGM.RestoreCamera() )
            {
                if ( !SP_Game.HUDManager.DialogBox.IsOpen )
                {
                    _current_agent.ForceSetState(VolcanoStateTag.BossIntro);
                }
            }
            // Step 4 has no camera condition. After 1 s it leaves for Preparing, and Exit then
            // runs with _phase still 4.
            if ( _phase == 4 &&
                 _current_agent.GetTimeElapsedInCurState() >= 1f )
            {
                _current_agent.SetState(VolcanoStateTag.Preparing);
            }

            _current_agent.AI.UpdateOrientation();
        }

        /// <summary>
        /// The checks use the step being left, and the increment comes last. Leaving step 0 opens
        /// the door. Leaving step 4 gives camera updates back and unfreezes the player.
        /// </summary>
        public override void Exit()
		{
            if ( _phase == 0 )
            {
                _current_agent.AI.BossGM.OpenDoor();
            }

            if ( _phase == 4 )
            {
                _current_agent.AI.BossGM.DontUpdateCamera = false;
                _current_agent.AI.BossGM.UnFreezePlayer(false);
            }

            _phase++;
        }
    }

    #endregion

    #region State LASER

    /// <summary>
    /// Laser attack: the boss stands still and spins so its lasers sweep the room, firing a
    /// 6-bullet ring at a fixed interval. In phases 2 and 3 the sweep pauses and reverses partway
    /// through. It ends in Think when the duration runs out, or in Stuck once the azote fills the
    /// room.
    /// </summary>
    class VolcanoLaser : State
    {
        private const float LASER_DEFAULT_DURATION = 6f;
        private const float LASER_DURATION_PHASE_2 = 12f;
        private const float LASER_DURATION_PHASE_3 = 24f;
        private const float LASER_DEFAULT_ROTATION_Z_VELOCITY = 0.6f;
        private const float LASER_ROTATION_Z_VELOCITY_PHASE_2 = 0.7f;
        private const float LASER_ROTATION_Z_VELOCITY_PHASE_3 = 0.8f;
        private const float LASER_DEFAULT_SHOT_FREQUENCY = 3f;
        private const float LASER_SHOT_FREQUENCY_PHASE_2 = 2.5f;
        private const float LASER_SHOT_FREQUENCY_PHASE_3 = 2f;

        private VolcanoBossAgent _current_agent;
        private float _laser_duration;
        /// <summary>
        /// Seconds since the last ring of bullets; compared against _shot_frequency.
        /// </summary>
        private float _shot_timer;
        private float _shot_frequency;
        /// <summary>
        /// Length of the still pause before each reversal of spin.
        /// </summary>
        private float _stop_duration;
        /// <summary>
        /// Sign of the spin (+1, -1, or 0 when the dot product below is exactly zero).
        /// </summary>
        private int _rotation_way;

        public override string GetName()
        {
            return "Laser";
        }

        public VolcanoLaser(FiniteStateMachine agent) : base(agent, VolcanoStateTag.Laser)
        {
            _current_agent = Agent as VolcanoBossAgent;

            _shot_timer = 0f;
            _shot_frequency = LASER_DEFAULT_SHOT_FREQUENCY;
            // Phase-1 values. Enter overwrites duration and frequency only for phases 2 and 3, so
            // phase 1 relies on these constructor defaults.
            _laser_duration = LASER_DEFAULT_DURATION;
            _stop_duration = 0f;
        }
          
        public override void Enter()
        {
            _current_agent.AI.CurrentVelocity = 0;
            _current_agent.AI.Boss.LaserReady();
            _current_agent.AI.Boss.CanCheckLaserCollision = true;

            // direction points from the player to the boss. Sight is extended with z = 1, so
            // direction.Z also feeds the dot product. If the boss faces away from the player, the
            // result is positive and _rotation_way becomes -1. A result of exactly 0 gives 0, and
            // the boss does not spin at all.
            Vector3 direction = _current_agent.AI.Position - RenderManager.Instance.PlayerBatch.Position;
            direction.Normalize();

            float result = Vector3.Dot(new Vector3(_current_agent.AI.Sight, 1f), direction);
            _rotation_way = -Math.Sign(result);

            if ( _current_agent.AI.Boss.Phase == 1 )
            {
                _current_agent.AI.RotationZVelocity = LASER_DEFAULT_ROTATION_Z_VELOCITY * _rotation_way;
            }

            if ( _current_agent.AI.Boss.Phase == 2 )
            {
                _current_agent.AI.RotationZVelocity = LASER_ROTATION_Z_VELOCITY_PHASE_2 * _rotation_way;
                _laser_duration = LASER_DURATION_PHASE_2;
                _shot_frequency = LASER_SHOT_FREQUENCY_PHASE_2;
            }
            else if ( _current_agent.AI.Boss.Phase == 3 )
            {
                _current_agent.AI.RotationZVelocity = LASER_ROTATION_Z_VELOCITY_PHASE_3 * _rotation_way;
                _laser_duration = LASER_DURATION_PHASE_3;
                _shot_frequency = LASER_SHOT_FREQUENCY_PHASE_3;
            }

            // Starting the timer full makes the first ring fire on the first Update.
            _shot_timer = _shot_frequency;
            _stop_duration = 0.5f;
           
            // The cue is kept on the agent so that both this state's Exit and Stuck's Enter can
            // stop it.
            _current_agent._laser_loop = SP_Game.AudioManager.PlayLoopSound("Boss_03_Laser_Loop_01");
        }

        public override void Update()
        {
            // SetState does not end this Update; the rest of the method still runs this frame
            // after the switch is requested.
            if ( _current_agent.AI.Boss.AzotFillTheRoom )
            {
                _current_agent.SetState(VolcanoStateTag.Stuck);
            }

            // Phase 2, 12 s: spin stops at 6 s, stays still until 6.5 s, then runs the opposite
            // way until 12 s. The velocity is zeroed and re-set each frame inside this window.
            if ( _current_agent.AI.Boss.Phase == 2 &&
                 _current_agent.GetTimeElapsedInCurState() >= _laser_duration * 0.5f )
            {
                _current_agent.AI.RotationZVelocity = 0f;
               
                if ( _current_agent.GetTimeElapsedInCurState() - _laser_duration * 0.5f > _stop_duration )
                {
                    _current_agent.AI.RotationZVelocity = LASER_ROTATION_Z_VELOCITY_PHASE_2 * -_rotation_way;
                }
            }

            // Phase 3, 24 s: stop at 7.2 s (0.3 × 24) and reverse from 7.7 s. The window closes at
            // 24 × 0.6 = 14.4 s, the constant's value serving as the fraction here.
            if ( _current_agent.AI.Boss.Phase == 3 &&
                 _current_agent.GetTimeElapsedInCurState() >= _laser_duration * 0.3f &&
                 _current_agent.GetTimeElapsedInCurState() < _laser_duration * LASER_DEFAULT_ROTATION_Z_VELOCITY )
            {
                _current_agent.AI.RotationZVelocity = 0f;

                if ( _current_agent.GetTimeElapsedInCurState() - _laser_duration * 0.3f > _stop_duration )
                {
                    _current_agent.AI.RotationZVelocity = LASER_ROTATION_Z_VELOCITY_PHASE_3 * -_rotation_way;
                }
            }

            // From 14.4 s the spin stops again and resumes in the original direction from 14.9 s
            // until 24 s.
            if ( _current_agent.AI.Boss.Phase == 3 &&
                 _current_agent.GetTimeElapsedInCurState() >= _laser_duration * LASER_DEFAULT_ROTATION_Z_VELOCITY )
            {
                _current_agent.AI.RotationZVelocity = 0f;

                if ( _current_agent.GetTimeElapsedInCurState() - _laser_duration * LASER_DEFAULT_ROTATION_Z_VELOCITY > _stop_duration )
                {
                    _current_agent.AI.RotationZVelocity = LASER_ROTATION_Z_VELOCITY_PHASE_3 * _rotation_way;
                }
            }

            if ( _current_agent.GetTimeElapsedInCurState() >= _laser_duration )
            {
                _current_agent.SetState(VolcanoStateTag.Think);
            }

            // Fires when the timer has reached the interval, then restarts it from zero. In phase
            // 1 that is a ring on entry and then one every 3 s of frame time.
            if ( _shot_timer >= _shot_frequency )
            {
                _current_agent.AI.Boss.ShootInAllDirection(6, new Vector2(3,3));
                _shot_timer = 0f;
            }

            _shot_timer += FlatRedBall.TimeManager.SecondDifference;
            _current_agent.AI.UpdateOrientation();
        }

        public override void Exit()
        {
            _current_agent.AI.Boss.StopAllLaser();

            if ( _current_agent._laser_loop != null &&
                !_current_agent._laser_loop.IsPaused )
            {
                _current_agent._laser_loop.Stop(AudioStopOptions.AsAuthored);
            }
       }
    }

    #endregion

    #region State PREPARING

    /// <summary>
    /// Turns all lasers on and drives the boss toward the origin at speed 3. It stops within 0.5
    /// units, and after the preparing time it switches to Laser. All three duration constants are 2
    /// s, so the phase checks in Enter do not change the timing.
    /// </summary>
    class VolcanoPreparing : State
    {
        private const float PREPARING_DEFAULT_DURATION = 2f;
        private const float PREPARING_DURATION_PHASE_2 = 2f;
        private const float PREPARING_DURATION_PHASE_3 = 2f;
        private const float PREPARING_DEFAULT_VELOCITY = 3f;

        private VolcanoBossAgent _current_agent;
        private float _preparing_duration;
        /// <summary>
        /// Latches to false on arrival so the boss stays still for the rest of this visit; Enter
        /// sets it back to true.
        /// </summary>
        private bool _can_move;

        public override string GetName()
        {
            return "Preparing";
        }

        public VolcanoPreparing(FiniteStateMachine agent) : base(agent, VolcanoStateTag.Preparing)
        {
            _current_agent = Agent as VolcanoBossAgent;
            _preparing_duration = PREPARING_DEFAULT_DURATION;
            _can_move = true;
        }

        public override void Enter()
        {
            _current_agent.AI.CurrentVelocity = PREPARING_DEFAULT_VELOCITY;
            _current_agent.AI.RotationZVelocity = 0;

            _current_agent.AI.Boss.ActiveAllLaser();

            if ( _current_agent.AI.Boss.Phase == 2 )
            {
                _preparing_duration = PREPARING_DURATION_PHASE_2;
            }
            else if ( _current_agent.AI.Boss.Phase == 2 )
            {
                _preparing_duration = PREPARING_DURATION_PHASE_3;
            }

            _can_move = true;

            SP_Game.AudioManager.PlaySound("Boss_03_Laser_Start_01");
        }

        public override void Update()
        {
            if (_current_agent.AI.Boss.AzotFillTheRoom)
            {
                _current_agent.SetState(VolcanoStateTag.Stuck);
            }

            // The timeout does not depend on arrival: after 2 s the laser starts wherever the boss
            // is.
            if (_current_agent.GetTimeElapsedInCurState() >= _preparing_duration)
            {
                _current_agent.SetState(VolcanoStateTag.Laser);
            }

            // The check ignores height by zeroing Z. 0.25 is a squared distance, so the radius is
            // 0.5: a boss at (0.3, 0.4) gives 0.09 + 0.16 = 0.25 and stops.
            Vector3 position = _current_agent.AI.Position;
            position.Z = 0f;

            if (Vector3.DistanceSquared(position, Vector3.Zero) <= 0.25f)
            {
                _current_agent.AI.CurrentVelocity = 0f;
                _can_move = false;
            }

            if (_can_move)
            {
                _current_agent.AI.Chase(Vector3.Zero);
            }

            _current_agent.AI.UpdateOrientation();
        }

        public override void Exit()
		{
        }
    }
    #endregion

    #region State Bounce

    /// <summary>
    /// Vulnerable phase: with its shell open, the boss bounces around the room spinning, can be
    /// touched and drops items on a timer. Once Boss.LifeLost falls to zero or below it resets that
    /// counter and switches to Shoot.
    /// </summary>
    class VolcanoBounce : State
    {
        private const float BOUNCE_DEFAULT_VELOCITY = 12f;
        private const float BOUNCE_VELOCITY_PHASE_2 = 14f;
        private const float BOUNCE_VELOCITY_PHASE_3 = 16f;

        private const float BOUNCE_DEFAULT_ROTATION_Z_VELOCITY = 8f;
        private const float BOUNCE_ROTATION_Z_VELOCITY_PHASE_2 = 10f;
        private const float BOUNCE_ROTATION_Z_VELOCITY_PHASE_3 = 12f;

        /// <summary>
        /// Seconds between drops; smaller in later phases (1, 0.5, 0.25).
        /// </summary>
        private const float BOUNCE_DEFAULT_DROP_FREQUENCY = 1f;
        private const float BOUNCE_DROP_FREQUENCY_PHASE_2 = 0.5f;
        private const float BOUNCE_DROP_FREQUENCY_PHASE_3 = 0.25f;

        private VolcanoBossAgent _current_agent;
        private float _bounce_velocity;
        private float _bounce_rotation_velocity;
        private float _drop_timer;
        private float _drop_frequency;

        public override string GetName()
        {
            return "Bounce";
        }

        public VolcanoBounce(FiniteStateMachine agent) : base(agent, VolcanoStateTag.Bounce)
        {
            _current_agent = Agent as VolcanoBossAgent;

            _bounce_velocity = BOUNCE_DEFAULT_VELOCITY;
            _bounce_rotation_velocity = BOUNCE_DEFAULT_ROTATION_Z_VELOCITY;
            _drop_frequency = BOUNCE_DEFAULT_DROP_FREQUENCY;
            _drop_timer = 0f;
        }

        public override void Enter()
        {
            _current_agent.AI.CanBeTouch = true;

            if ( _current_agent.AI.Boss.Phase == 1 )
            {
                // The Stage7Screen speeds are the defaults times 1.15: 12 → 13.8, 14 → 16.1, 16 →
                // 18.4. Phase 1 sets only the speed and keeps the constructor's rotation and drop
                // values.
                _bounce_velocity = GlobalDatas.Instance.CurrentStage == "Stage7Screen" ? 13.8f : BOUNCE_DEFAULT_VELOCITY;
            }
            else if( _current_agent.AI.Boss.Phase == 2 )
            {
                _bounce_velocity = GlobalDatas.Instance.CurrentStage == "Stage7Screen" ? 16.1f : BOUNCE_VELOCITY_PHASE_2;
                _bounce_rotation_velocity = BOUNCE_ROTATION_Z_VELOCITY_PHASE_2;
                _drop_frequency = BOUNCE_DROP_FREQUENCY_PHASE_2;
            }
            else if( _current_agent.AI.Boss.Phase == 3 )
            {
                _bounce_velocity = GlobalDatas.Instance.CurrentStage == "Stage7Screen" ? 18.4f : BOUNCE_VELOCITY_PHASE_3;
                _bounce_rotation_velocity = BOUNCE_ROTATION_Z_VELOCITY_PHASE_3;
                _drop_frequency = BOUNCE_DROP_FREQUENCY_PHASE_3;
            }

            // The launch is half as fast in X as in Y; at speed 12 that is (6, 12).
            _current_agent.AI.Parent.XVelocity = _bounce_velocity * 0.5f;
            _current_agent.AI.Parent.YVelocity = _bounce_velocity;
            _current_agent.AI.RotationZVelocity = _bounce_rotation_velocity;

            // Enlarges the hit radius while bouncing; Exit puts it back to 1.
            _current_agent.AI.Boss.ChangeHitRadius(1.25f);
            _drop_timer = 0f;

            // The open-shell cue is created on the first visit and then reused. Emp, Shoot and
            // this Exit pause it, and later entries resume it.
            if ( _current_agent._weak_loop == null )
            {
                _current_agent._weak_loop = SP_Game.AudioManager.Play3DLoopSound("Boss_03_Opened_Loop_01");
            }

            if ( _current_agent._weak_loop != null &&
                 _current_agent._weak_loop.IsPaused )
            {
                _current_agent._weak_loop.Resume();
            }

            _current_agent.AI.InitializeVelocity();
        }

        public override void Update()
        {
            // The early return skips the bounce and the drop timer on the frame of the switch.
            if ( _current_agent.AI.Boss.LifeLost <= 0f )
            {
                _current_agent.AI.Boss.ResetLifeLost();
                _current_agent.SetState(VolcanoStateTag.Shoot);

                return;
            }

            _current_agent.AI.UpdateBounce();

            // The timer is scaled by SlowMultiplier, and the frame that drops adds no time. In
            // phase 3 at multiplier 1, a drop comes roughly every 0.25 s plus one frame.
            if ( _drop_timer >= _drop_frequency )
            {
                _current_agent.AI.Boss.Drop();
                _drop_timer = 0f;
            }
            else
            {
                _drop_timer += FlatRedBall.TimeManager.SecondDifference * _current_agent.AI.SlowMultiplier;
            }
        }

        public override void Exit()
        {
            _current_agent.AI.Boss.ChangeHitRadius(1f);
            _current_agent.AI.CanBeTouch = false;

            if ( _current_agent._weak_loop != null &&
                 !_current_agent._weak_loop.IsPaused )
            {
                _current_agent._weak_loop.Pause();
            }
        }
    }

    #endregion

    #region State SHOOT

    /// <summary>
    /// Two-step attack. Step 0 stops and spins the boss while it moves to (0, 0, 1). Step 1 fires
    /// rings and spinning front and right volleys. In phases 1 and 2 it hands over to Nervous once
    /// LifeLost is used up.
    /// </summary>
    class VolcanoShoot : State
    {
        private const float SHOOT_DEFAULT_DURATION = 10f;
        private const float SHOOT_DEFAULT_ROTATION_Z_VELOCITY = 8f;
        private const float SHOOT_DEFAULT_FREQUENCY = 1.5f;
        private const float SHOOT_FREQUENCY_PHASE_2 = 1f;
        private const float SHOOT_FREQUENCY_PHASE_3 = 0.75f;

        private VolcanoBossAgent _current_agent;
        private float _shoot_duration;
        private float _shoot_timer;
        private float _shoot_frequency;
        /// <summary>
        /// Step counter; like the other fields it survives between visits because the state object
        /// is reused.
        /// </summary>
        private int _phase;

        public override string GetName()
        {
            return "Shoot";
        }

        public VolcanoShoot(FiniteStateMachine agent) : base(agent, VolcanoStateTag.Shoot)
        {
            _current_agent = Agent as VolcanoBossAgent;

            _shoot_duration = SHOOT_DEFAULT_DURATION;
            _shoot_frequency = SHOOT_DEFAULT_FREQUENCY;
            _shoot_timer = 0f;
            _phase = 0;
        }

        public override void Enter()
        {
            _current_agent.AI.CanBeTouch = true;

            // Returning from an Emp interruption restarts at step 0, so the move to the centre is
            // played again.
            if ( _current_agent.PreviousState == VolcanoStateTag.Emp )
            {
                _phase = 0;
            }

            if ( _phase == 0 )
            {
                if ( _current_agent.AI.Boss.Phase == 3 )
                {
                    // In phase 3 LifeLost becomes FloatLife + 10 (10 being
                    // SHOOT_DEFAULT_DURATION). Update's exit check is skipped in phase 3, so this
                    // state does not switch to Nervous in that phase.
                    _current_agent.AI.Boss.LifeLost = _current_agent.AI.Boss.FloatLife + SHOOT_DEFAULT_DURATION;
                }

                _current_agent.AI.CurrentVelocity = 0f;
                _current_agent.AI.RotationZVelocity = SHOOT_DEFAULT_ROTATION_Z_VELOCITY;
                // Called after setting RotationZVelocity so the AI starts from the new spin value.
                _current_agent.AI.InitializeRotationVelocity();

                if (_current_agent._weak_loop != null &&
                        !_current_agent._weak_loop.IsPaused)
                {
                    _current_agent._weak_loop.Pause();
                }

                _current_agent.AI.PrepareLerp(Vector3.UnitZ);
            }
            else if ( _phase == 1 )
            {
                if ( _current_agent.AI.Boss.Phase == 1 )
                {
                    // The Stage7Screen intervals are the defaults times 4/3: 1.5 → 2, 1 → 4/3,
                    // 0.75 → 1.
                    _shoot_frequency = GlobalDatas.Instance.CurrentStage == "Stage7Screen" ? 2f : SHOOT_DEFAULT_FREQUENCY;
                }

                if ( _current_agent.AI.Boss.Phase == 2 )
                {
                    _shoot_frequency = GlobalDatas.Instance.CurrentStage == "Stage7Screen" ? 4f/3f : SHOOT_FREQUENCY_PHASE_2;
                }

                if ( _current_agent.AI.Boss.Phase == 3 )
                {
                    _shoot_frequency = GlobalDatas.Instance.CurrentStage == "Stage7Screen" ? 1f : SHOOT_FREQUENCY_PHASE_3;
                }

                // The first volley comes about 0.25 s after step 1 starts instead of a full
                // interval later.
                _shoot_timer = _shoot_frequency - 0.25f;
            }
        }

        public override void Update()
        {
            // This check runs before either step. Resetting _phase to 0 makes the next visit start
            // again with the move to the centre.
            if ( _current_agent.AI.Boss.Phase != 3 &&
                 _current_agent.AI.Boss.LifeLost <= 0f )
            {
                _phase = 0;

                _current_agent.AI.CanBeTouch = false;
                _current_agent.AI.Boss.ResetLifeLost();
                _current_agent.SetState(VolcanoStateTag.Nervous);

                return;
            }

            if ( _phase == 0 )
            {
                // ForceSetState re-runs Enter once this Update has returned, so the re-entered
                // Enter sees the step raised below and sets up step 1's shot frequency.
                if ( _current_agent.AI.LerpPosition(3f, true) )
                {
                    _current_agent.AI.CurrentVelocity = 0f;
                    _current_agent.ForceSetState(VolcanoStateTag.Shoot);
                    _phase += 1;
                }
            }
            else if ( _phase == 1 )
            {
                if ( _shoot_timer >= _shoot_frequency )
                {
                    // One volley is 4 bullets in all directions, plus three front and three right
                    // shots for each sign of the spin argument.
                    _current_agent.AI.Boss.ShootInAllDirection(4, new Vector2(3,3));

                    _current_agent.AI.Boss.ShootFront(3, SHOOT_DEFAULT_ROTATION_Z_VELOCITY, 2f);
                    _current_agent.AI.Boss.ShootRight(3, SHOOT_DEFAULT_ROTATION_Z_VELOCITY, 2f);

                    _current_agent.AI.Boss.ShootFront(3, -SHOOT_DEFAULT_ROTATION_Z_VELOCITY, 2f);
                    _current_agent.AI.Boss.ShootRight(3, -SHOOT_DEFAULT_ROTATION_Z_VELOCITY, 2f);

                    _shoot_timer = 0f;
                }
                else
                {
                    // Unlike Bounce's drop timer, this timer is not scaled by SlowMultiplier.
                    _shoot_timer += FlatRedBall.TimeManager.SecondDifference;
                }

                _current_agent.AI.UpdateOrientation();
            }
        }

        public override void Exit()
        {
            SP_Game.AudioManager.PlaySound("Boss_03_CenterSpot_Out_01");

            if (_current_agent._weak_loop != null &&
                    !_current_agent._weak_loop.IsPaused)
            {
                _current_agent._weak_loop.Pause();
            }
        }
    }

    #endregion

    #region State NERVOUS

    /// <summary>
    /// Opens or closes the boss's shell. If the shell is open on entry, the boss closes it and goes
    /// to Think with hit radius 1. If it is closed, the boss opens it and goes to Bounce with hit
    /// radius 1.5. Closing is what advances the boss phase.
    /// </summary>
    class VolcanoNervous : State
    {
        private const float NERVOUS_DEFAULT_DURATION = 2f;

        private VolcanoBossAgent _current_agent;
        private bool _is_open;

        public override string GetName()
        {
            return "Nervous";
        }

        public VolcanoNervous(FiniteStateMachine agent) : base(agent, VolcanoStateTag.Nervous)
        {
            _current_agent = Agent as VolcanoBossAgent;
        }

        public override void Enter()
        {
            _current_agent.AI.CurrentVelocity = 0f;
            _current_agent.AI.RotationZVelocity = 0f;

            // Sampled once on entry; it picks the sound, the direction in Update and the branch in
            // Exit, even if the shell changes meanwhile.
            _is_open = _current_agent.AI.Boss.IsOpen();

            // The boss's 2D X and Y go to the audio emitter's X and Z, with height 0.
            SP_Game.AudioManager.EmitterPosition = new Vector3(_current_agent.AI.Boss.X,
                                                               0f,
                                                               _current_agent.AI.Boss.Y);

            if ( _is_open )
            {
                SP_Game.AudioManager.Play3DSound("Boss_03_Close_01");
            }
            else
            {
                SP_Game.AudioManager.Play3DSound("Boss_03_Open_01");
            }
        }

        public override void Update()
        {
            // DANGEROUS
            if ( _is_open )
            {
                // OpenShell is called every frame until it returns true, and only then does the
                // state change.
                if ( _current_agent.AI.Boss.OpenShell(false) )
                {
                    _current_agent.SetState(VolcanoStateTag.Think);
                    _current_agent.AI.Boss.ChangeHitRadius(1f);
                }
            }
            // NOT DANGEROUS
            else
            {
                if ( _current_agent.AI.Boss.OpenShell(true) )
                {
                    _current_agent.SetState(VolcanoStateTag.Bounce);
                    _current_agent.AI.Boss.ChangeHitRadius(1.5f);
                }
            }

            _current_agent.AI.UpdateOrientation();
        }

        public override void Exit()
        {
            // Only a closing pass raises Phase, so Phase goes up once per Bounce → Shoot → Nervous
            // cycle. The azote flags are cleared for the new phase, and phases 2 and 3 each get a
            // door dialog.
            if ( _is_open )
            {
                // Change phase of boss
                _current_agent.AI.Boss.Phase += 1;

                //Reset azot
                _current_agent.AI.Boss.AzotActivated = false;
                _current_agent.AI.Boss.AzotFillTheRoom = false;

                if ( _current_agent.AI.Boss.Phase == 2 )
                {
                    if ( !((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode )
                    {
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "BossVolcanoDoor2", 0.025f);
                    }
                }
                if ( _current_agent.AI.Boss.Phase == 3 )
                {
                    if ( !((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode )
                    {
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "BossVolcanoDoor3", 0.025f);
                    }
                }

                // Actions
                _current_agent.AI.BossGM.OpenDoor();
                _current_agent.AI.Boss.Blink(0.5f, 0.8f);
            }
            else
            {
                _current_agent.AI.Boss.Blink(4f,0.5f);
            }
        }
    }

    #endregion

    #region State STUCK

    /// <summary>
    /// Reaction to the azote: the boss freezes, shuts off flamethrowers, lasers and their loops,
    /// and shakes in place for 5 s. Then it goes to Nervous, and Exit stops the azote.
    /// </summary>
    class VolcanoStuck : State
    {
        private const float STUCK_DEFAULT_DURATION = 5f;

        private VolcanoBossAgent _current_agent;
        private Vector3 _ref_position;
        float _stuck_duration;

        public override string GetName()
        {
            return "Stuck";
        }

        public VolcanoStuck(FiniteStateMachine agent) : base(agent, VolcanoStateTag.Stuck )
        {
            _current_agent = Agent as VolcanoBossAgent;
            _ref_position = Vector3.Zero;
        }

        public override void Enter()
		{
            _current_agent.AI.CurrentVelocity = 0f;
            _current_agent.AI.RotationZVelocity = 0f;

            _stuck_duration = STUCK_DEFAULT_DURATION;

            _current_agent.AI.Boss.StopAllFlameThrower();
            _current_agent.AI.Boss.StopAllLaser();

            if ( _current_agent._laser_loop != null &&
                 !_current_agent._laser_loop.IsPaused )
            {
                // The laser cue is stopped because Laser's Enter makes a new one each visit. The
                // flame cue is only paused because Think resumes the same cue.
                _current_agent._laser_loop.Stop(AudioStopOptions.AsAuthored);
            }
            if ( _current_agent._flame_loop != null &&
                 !_current_agent._flame_loop.IsPaused )
            {
                _current_agent._flame_loop.Pause();
            }

            // Anchor for Shake, which offsets the boss by -0.2 to 0.2 around this point each
            // frame.
            _ref_position = _current_agent.AI.Boss.Position;
        }

        public override void Update()
        {
            if ( _current_agent.GetTimeElapsedInCurState() >= _stuck_duration )
            {
                _current_agent.SetState(VolcanoStateTag.Nervous);
            }
            else
            {
                _current_agent.AI.Shake(_ref_position, -0.2f, 0.2f);
            }

            _current_agent.AI.UpdateOrientation();
        }

        public override void Exit()
		{
            _current_agent.AI.Boss.StopAzot();
        }
    }
    #endregion

    #region State THINK

    /// <summary>
    /// Lights the five flamethrowers (indices 0 to 4) one after another, 0.5 s apart, each with its
    /// collision. It then starts or resumes the flame loop and moves to Chase. Activation of the
    /// azote sends it to Stuck instead.
    /// </summary>
    class VolcanoThink : State
    {
        private const float MIN_VALUE_DEFAULT = 0.5f;

        private VolcanoBossAgent _current_agent;
        private int _flamethrower_index;
        private float _min_value;
        /// <summary>
        /// Time in state at which the next flamethrower lights; it grows by _min_value after each
        /// one, giving 0, 0.5, 1.0, 1.5 and 2.0 s.
        /// </summary>
        private float _threshold;
        private bool _sound_launched;

        public override string GetName()
        {
            return "Think";
        }

        public VolcanoThink(FiniteStateMachine agent) : base(agent, VolcanoStateTag.Think)
        {
            _current_agent = Agent as VolcanoBossAgent;

            _flamethrower_index = 0;
            _threshold = 0f;
            _min_value = MIN_VALUE_DEFAULT;
        }

        public override void Enter()
        {
            _current_agent.AI.CurrentVelocity = 0f;     //In first rotation boss no velocity
            _current_agent.AI.RotationZVelocity = 0f;

            if ( _current_agent.AI.Boss != null )
            {
                _current_agent.AI.Boss.FlameCollisionAngle = 0f;
            }

            _threshold = 0f;
            _flamethrower_index = 0;
            _min_value = MIN_VALUE_DEFAULT;

            _current_agent.AI.Boss.CanCheckFlameCollision = true;
            _sound_launched = false;
        }

        public override void Update()
        {
            if ( _current_agent.AI.Boss.AzotActivated )
            {
                _current_agent.SetState(VolcanoStateTag.Stuck);
            }

            // At most one flamethrower lights per frame, so a long frame delays later ones instead
            // of skipping them.
            if ( _current_agent.GetTimeElapsedInCurState() >= _threshold &&
                 _flamethrower_index <= 4 )
            {
                if ( !_sound_launched )
                {
                    SP_Game.AudioManager.PlaySound("Boss_03_Fire_Start_01");
                    _sound_launched = true;
                }                

                _current_agent.AI.Boss.ActiveFlameThrower(_flamethrower_index);

                _current_agent.AI.Boss.ActiveFlameThrowerCollision(_flamethrower_index);

                _flamethrower_index++;
                _threshold += _min_value;
            }

            // The player gets control back once index 4 is reached, that is right after the fourth
            // flamethrower lights at about 1.5 s.
            if ( _flamethrower_index == 4 &&
                 _current_agent.AI.BossGM.FreezeControl )
            {
                _current_agent.AI.BossGM.FreezeControl = false;
            }

            // Index 5 means all five are lit. The flame cue is created once and resumed on later
            // visits because Stuck only pauses it.
            if ( _flamethrower_index == 5 )
            {
                // Play flame sound
                if ( _current_agent._flame_loop == null )
                {
                    _current_agent._flame_loop = SP_Game.AudioManager.PlayLoopSound("Boss_03_Fire_Loop_01");
                }
                else if ( _current_agent._flame_loop.IsPaused )
                {
                    _current_agent._flame_loop.Resume();
                }

                _current_agent.SetState(VolcanoStateTag.Chase);
            }

            _current_agent.AI.UpdateOrientation();
        }

        /// <summary>
        /// Clearing FreezeControl here also covers an early switch to Stuck before index 4 was
        /// reached.
        /// </summary>
        public override void Exit()
		{
            _current_agent.AI.BossGM.FreezeControl = false;
            _current_agent.AI.Boss.CanCheckFlameCollision = false;
        }
    }
    #endregion

    #region EMP

    /// <summary>
    /// Three-second interruption: the boss moves at speed 2, shows the EMP effect, can be touched
    /// and resumes the open-shell sound. Afterwards it returns to whichever state was active
    /// before.
    /// </summary>
    class VolcanoEmp : State
    {
        private const float EMP_DEFAULT_DURATION = 3f;

        private VolcanoBossAgent _current_agent;

        public override string GetName()
        {
            return "Emp";
        }

        public VolcanoEmp(FiniteStateMachine agent) : base(agent, VolcanoStateTag.Emp)
        {
            _current_agent = Agent as VolcanoBossAgent;
        }

        public override void Enter()
        {
            _current_agent.AI.CurrentVelocity = 2f;
            _current_agent.AI.RotationZVelocity = 0f;
            _current_agent.AI.Boss.EnableEmpOnModel(true);
            _current_agent.AI.CanBeTouch = true;

            if ( _current_agent._weak_loop != null &&
                _current_agent._weak_loop.IsPaused )
            {
                _current_agent._weak_loop.Resume();
            }
        }

        public override void Update()
        {
            if ( _current_agent.GetTimeElapsedInCurState() >= EMP_DEFAULT_DURATION )
            {
                // SetState goes to PreviousState as read at this moment. Shoot's Enter then sees
                // Emp as its previous state and restarts at step 0.
                _current_agent.SetState(_current_agent.PreviousState);
            }

            _current_agent.AI.BossEmp();
        }

        public override void Exit()
        {
            _current_agent.AI.Boss.EnableEmpOnModel(false);
            _current_agent.AI.CanBeTouch = false;

            if ( _current_agent._weak_loop != null &&
                !_current_agent._weak_loop.IsPaused )
            {
                _current_agent._weak_loop.Pause();
            }
        }
    }

    #endregion

    #region State PAUSE

    /// <summary>
    /// Stops movement and spin and then does nothing each frame, so the boss stays still until
    /// something else sets a new state.
    /// </summary>
    class VolcanoPause : State
    {
        private VolcanoBossAgent _current_agent;

        public override string GetName()
        {
            return "Pause";
        }

        public VolcanoPause(FiniteStateMachine agent) : base(agent, VolcanoStateTag.Pause )
        {
            _current_agent = Agent as VolcanoBossAgent;
        }

        public override void Enter()
		{
            _current_agent.AI.CurrentVelocity = 0f;
            _current_agent.AI.RotationZVelocity = 0f;
        }

        public override void Update()
        { }

        public override void Exit()
        { }
    }

    #endregion

    #region State DEAD

    /// <summary>
    /// Death sequence as steps 0 to 3. Unlike BossIntro, the step counter is raised in Update just
    /// before ForceSetState. Step 0 clears bullets and moves the camera, step 1 shakes for 1.5 s,
    /// and step 2 explodes and waits 2 s. Step 3 restores the camera, unfreezes the player and
    /// kills the boss.
    /// </summary>
    internal class VolcanoDead : State
    {
        const float SHAKING_TIME = 1.5f;
        const float DEAD_DURATION = 2f;

        VolcanoBossAgent _current_agent;

        int _phase;
        Vector3 _ref_position;

        public override string GetName()
        {
            return "VolcanoDead";
        }

        public VolcanoDead(FiniteStateMachine agent) : base(agent, VolcanoStateTag.Dead)
        {
            _current_agent = Agent as VolcanoBossAgent;

            _phase = 0;
            _ref_position = Vector3.Zero;
        }

        public override void Enter()
        {
            // Runs on every step's Enter, so the player stays frozen and the camera shake stays at
            // zero for the whole sequence.
            _current_agent.AI.BossGM.FreezePlayer();
            _current_agent.AI.CurrentVelocity = 0f;
            _current_agent.AI.BossGM.CameraShake = 0f;
            _current_agent.AI.RotationZVelocity = 0f;

            if ( _phase == 0)
            {
                _current_agent.AI.BossGM.DestroyAllEnemyBullets();
                _current_agent.AI.BossGM.DontUpdateCamera = true;

                // The camera target is 25 units below the boss at height 40.7; a boss at (10, 5,
                // 0) gives (10, -20, 40.7).
                Vector3 tempPos = _current_agent.AI.Position;
                tempPos.Y -= 25f;
                tempPos.Z = 40.7f;
                _current_agent.AI.BossGM.PrepareCameraLerp(tempPos);
            }
            else if ( _phase == 1 )
            {
                // Anchor for the step-1 shake, taken once the camera move has finished.
                _ref_position = _current_agent.AI.Position;
            }
            else if ( _phase == 2 )
            {
                _current_agent.AI.Boss.PlayExplosion();
            }
            else if ( _phase == 3 )
            {
                _current_agent.AI.BossGM.DontUpdateCamera = true;
                _current_agent.AI.BossGM.PrepareCameraRestore();
            }
        }

        public override void Update()
        {
            if ( _phase == 0 )
            {
                if ( _current_agent.AI.BossGM.LerpCamera() )
                {
                    // The re-entered Enter runs after this Update returns, so it sees the next
                    // step.
                    _phase += 1;
                    _current_agent.ForceSetState(VolcanoStateTag.Dead);
                    SP_Game.AudioManager.PlaySound("Boss_Generic_Death_01");
                }
            }
            else if ( _phase == 1 )
            {
                // Step 1 shakes by -0.2 to 0.2 around the anchor until 1.5 s have passed in this
                // step.
                if ( _current_agent.GetTimeElapsedInCurState() >= SHAKING_TIME )
                {
                    _phase += 1;
                    _current_agent.ForceSetState(VolcanoStateTag.Dead);
                }
                else
                {
                    _current_agent.AI.Shake(_ref_position, -0.2f, 0.2f);
                }
            }
            else if( _phase == 2 )
            {
                if ( _current_agent.GetTimeElapsedInCurState() >= DEAD_DURATION )
                {
                    _phase += 1;
                    _current_agent.ForceSetState(VolcanoStateTag.Dead);
                }
            }
            else if ( _phase == 3 &&
                 _current_agent.AI.BossGM.RestoreCamera() )
            {
                // Runs once RestoreCamera reports done: player control, camera updates, the
                // exploded flag and Kill, in that order.
                _current_agent.AI.BossGM.UnFreezePlayer(true);
                _current_agent.AI.BossGM.DontUpdateCamera = false;
                _current_agent.AI.Boss.SetExploded();
                _current_agent.AI.Boss.Kill();
            }

            // Velocity is integrated every frame in every step, even though Enter zeroes it on
            // each step.
            _current_agent.AI.UpdateVelocity();
        }

        public override void Exit()
        { }
    }

    #endregion

    /// <summary>
    /// The state machine itself: it owns the AI the states drive and the three looping cues they
    /// share across transitions. Init must run after construction to build the states and start the
    /// fight in RoomIntro. Each state casts Agent to this type in its constructor.
    /// </summary>
    public class VolcanoBossAgent : FiniteStateMachine
    {
        /// <summary>
        /// The VolcanoStateTag slots under the names of the chase and intro states. FINAL, when the
        /// azote fills the room, is the stuck state, as in the laser and preparing states;
        /// END_INTRO, once the player is frozen, is the boss intro; PREPARE_RELEASE_FLAME is the
        /// flame preparation.
        /// </summary>
        public enum VolcanoBossEnum
        {
            VOLCANO_BOSS_AGENT_CHASE = VolcanoStateTag.Chase,
            VOLCANO_BOSS_AGENT_PREPARE_RELEASE_FLAME = VolcanoStateTag.Preparing,
            VOLCANO_BOSS_AGENT_FINAL = VolcanoStateTag.Stuck,
            VOLCANO_BOSS_AGENT_INTRO = VolcanoStateTag.Intro,
            VOLCANO_BOSS_AGENT_ROOM_INTRO = VolcanoStateTag.RoomIntro,
            VOLCANO_BOSS_AGENT_END_INTRO = VolcanoStateTag.BossIntro,
        }

        /// <summary>
        /// Null until each loop is first played; states check for null before they pause, resume or
        /// stop a cue.
        /// </summary>
        public Cue _flame_loop;
        public Cue _laser_loop;
        public Cue _weak_loop;

        public VolcanoBossAI AI;

        public VolcanoBossAgent(VolcanoBossAI current_AI)
        {
            AI = current_AI;
        }

        /// <summary>
        /// One instance per tag is built here and reused for every visit, so counters such as
        /// BossIntro's and Dead's _phase carry over between entries.
        /// </summary>
        public void Init()
        {
            StatesArray[VolcanoStateTag.Chase] = new VolcanoChase(this);
            StatesArray[VolcanoStateTag.Bounce] = new VolcanoBounce(this);
            StatesArray[VolcanoStateTag.Laser] = new VolcanoLaser(this);
            StatesArray[VolcanoStateTag.Preparing] = new VolcanoPreparing(this);
            StatesArray[VolcanoStateTag.Think] = new VolcanoThink(this);
            StatesArray[VolcanoStateTag.Nervous] = new VolcanoNervous(this);
            StatesArray[VolcanoStateTag.Stuck] = new VolcanoStuck(this);
            StatesArray[VolcanoStateTag.Shoot] = new VolcanoShoot(this);
            StatesArray[VolcanoStateTag.Intro] = new VolcanoIntro(this);
            StatesArray[VolcanoStateTag.RoomIntro] = new VolcanoRoomIntro(this);
            StatesArray[VolcanoStateTag.BossIntro] = new VolcanoBossIntro(this);
            StatesArray[VolcanoStateTag.Pause] = new VolcanoPause(this);
            StatesArray[VolcanoStateTag.Emp] = new VolcanoEmp(this);
            StatesArray[VolcanoStateTag.Dead] = new VolcanoDead(this);

            FirstInit(VolcanoStateTag.RoomIntro, 0f);
        }
    }
}
#endregion
