/*
 * Drives a boss enemy as a frame-by-frame state machine attached to its parent enemy entity,
 * running only while the parent is in Walking mode. The boss wanders in a zigzag, sinks into a
 * randomly chosen pipe, waits underground and rises from that pipe. Below set life ratios it stops
 * to shoot at its target or dashes faster while berserk. Each Activity call first turns the
 * parent's life ratio into a phase, which scales the per-instance timers once on entry. It then
 * advances the current state, which hands over by setting _current_state, often through a Waiting
 * countdown with _next_state queued, and writes the result back as the parent's velocity and
 * rotation. Once Explode is set, the state machine is skipped and a four-step death sequence
 * drives the screen's camera, sounds and the boss's removal.
 */
namespace IxnoVik.Entities.AI
{
    using FlatRedBall;
    using FlatRedBall.Graphics;
    using FlatRedBall.Input;
    using FlatRedBall.Instructions;
    using FlatRedBall.Math;
    using FlatRedBall.Math.Geometry;
    using FlatRedBall.Utilities;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using IxnoVik.Entities.Enemies;
    using IxnoVik.Screens;
    using NorroLor;
    using System;
    using System.Linq;

    /// <summary>
    /// Keeps per-instance copies of the tuning values (the underscore timer fields), so phase
    /// coefficients can scale them without touching the public tuning fields.
    /// </summary>
    public class JungleBossAI : BaseAI, IDestroyable
    {
        #region Fields

        /// <summary>
        /// Length in seconds of both the shaking step and the following explosion step of the death
        /// sequence.
        /// </summary>
        private const float SHAKING_TIME = 2f;

        /// <summary>
        /// Guards registration of the static unload callback; mHasRegisteredUnload makes that
        /// registration happen once per load cycle.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Static tuning shared by every instance: TimeBeforeUnhide is the delay after resurfacing
        /// before the boss leaves its pipe, and PreshakeTime seeds _preshake_time.
        /// </summary>
        public static float TimeBeforeUnhide = 0.2f;
        public static float TimeBetweenShakeCells = 4.5f;
        public static float TimeBetweenShakeCellsHysteresis = 0.5f;
        public static float ShakeCellsTime = 2.5f;
        public static float PreshakeTime = 1.5f;

        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Wander tuning: WanderHysteresis adds up to that many seconds to each heading interval,
        /// and the two angles are in degrees.
        /// </summary>
        public float WanderHysteresis = 0.5f;
        public float MinTurnAngle = 100;
        public float TurnAngleHysteresis = 80;

        /// <summary>
        /// Seconds underground, dash speed factor, seconds of wandering before a dash or dive,
        /// shooting duration, dash duration and seconds between shots; the two LifeSteps are life
        /// ratios below which phase 1 and phase 2 begin.
        /// </summary>
        public float UndergroundTime = 7f;
        public float InvicibleDashSpeedMultiplier = 1.5f;
        public float TimeBeforeInvicibleDash = 10f;
        public float ShootingTime = 10f;
        public float InvicibleDashTime = 5f;
        public float TimeBetweenShoot = 0.8f;
        public float ShootingPhaseLifeStep = 0.7f;
        public float InvicibleDashLifeStep = 0.2f;

        /// <summary>
        /// Seconds spent in Waiting between diving and thinking, and between thinking and
        /// resurfacing.
        /// </summary>
        public float TimeBetweenPhase = 2f;

        /// <summary>
        /// Multipliers applied once to the per-instance timers when phase 1 is entered.
        /// </summary>
        public float Phase1WanderTimeCoeff = 0.8f;
        public float Phase1UndergroundTimeCoeff = 1.5f;
        public float Phase1ShakeCellsTimeCoeff = 0.8f;
        public float Phase1PreshakeCoeff = 0.8f;

        /// <summary>
        /// Multipliers applied once when phase 2 is entered; they act on values that phase 1 may
        /// already have scaled.
        /// </summary>
        public float Phase2WanderTimeCoeff = 0.8f;
        public float Phase2UndergroundTimeCoeff = 1.5f;
        //beware to the caluclation of the limit between wander and invicble dash
        public float Phase2ShootFrequencyCoeff = 0.8f;
        public float Phase2PreshakeCoeff = 1f;

        /// <summary>
        /// Which way the next wander turn goes; toggled after each turn so the path zigzags.
        /// </summary>
        private bool _side;
        /// <summary>
        /// Pipe position chosen in WanderSnake that GoToHide steers toward.
        /// </summary>
        private Vector3 _target_aeration_position;

        /// <summary>
        /// Index into GM.PipesPositions of the pipe the boss dives into or rises from; it starts at
        /// 4 for the first emergence.
        /// </summary>
        private int _pipe_index;

        /// <summary>
        /// Speed captured in CustomInitialize; states restore _max_speed from it after shooting or
        /// an EMP has set it to zero.
        /// </summary>
        private float _initial_speed;
        /// <summary>
        /// Multi-purpose countdown: time left wandering before a dash or dive, time to the next
        /// shot while shooting, and time left in a dash while dodging.
        /// </summary>
        private float _boss_timer;
        /// <summary>
        /// Full-health life, the denominator of the phase ratio; it is never assigned in this
        /// class.
        /// </summary>
        public float _initial_life;
        /// <summary>
        /// 0, 1 or 2, as set by RefreshPhase.
        /// </summary>
        public int _current_phase;
        /// <summary>
        /// Per-instance timers copied from the public tuning fields in CustomInitialize and scaled
        /// by RefreshPhase.
        /// </summary>
        private float _time_before_invicible_dash;
        private float _underground_time;
        public float _time_between_shake_cells;
        public float _time_between_shake_cells_hysteresis;
        public float _preshake_time;
        private float _time_between_shoot;

        /// <summary>
        /// State that Waiting switches to when _waiting_timer runs out.
        /// </summary>
        private  EnnemyState _next_state;
        private float _waiting_timer;

        /// <summary>
        /// Screen that owns the pipes, camera and boss entity this AI drives; it is used from the
        /// first Waiting expiry on, so it must be set before then.
        /// </summary>
        public IxnoVik.Screens.JungleBossScreen GM;
        /// <summary>
        /// When true, the state machine is skipped and the death sequence runs instead.
        /// </summary>
        public bool Explode;
        /// <summary>
        /// Death step 0 to 3; _dead_init makes each step's setup run once, on the first frame of
        /// that step.
        /// </summary>
        private int _dead_phase;
        private bool _dead_init = true;
        /// <summary>
        /// Position saved at the start of death step 1 and used as the centre of the shake.
        /// </summary>
        private Vector3 _ref_position;
        private float _dead_timer;

        #endregion

        #region Properties

        /// <summary>
        /// Static and shared: setting it from any instance changes the value that BaseAI and every
        /// other instance use.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseAI.ContentManagerName; }
            set { BaseAI.ContentManagerName = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Adds the entity to the managers by default.
        /// </summary>
        public JungleBossAI(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public JungleBossAI(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            // Also records the name in the shared static property.
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content is loaded before base initialization runs.
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        #endregion

        #region Methods

        public override void AddToManagers(Layer layerToAddTo)
        {
            // CustomInitialize runs after base registration, so _initial_speed captures whatever
            // _max_speed holds at that point.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }

        public override void Activity()
        {
            base.Activity();
            CustomActivity();
        }

        public override void Destroy()
        {
            base.Destroy();
            CustomDestroy();
        }

        /// <summary>
        /// Resets the base steering values and repeats the field initializer values, so each
        /// instance starts from these numbers even if the public fields were changed before this
        /// call.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            MaxSpeed = 11f;
            MaxTurnSpeed = 5f;
            CircleDistance = 20f;
            CircleRadius = 3f;
            WanderTimeOut = 1f;
            WanderingTurnSpeedCoeff = 0f;
            WanderingTurnSpeedCoeffLim = 0f;
            EMPDuration = 3f;
            WanderHysteresis = 0.5f;
            MinTurnAngle = 100;
            TurnAngleHysteresis = 80;

            UndergroundTime = 7f;
            InvicibleDashSpeedMultiplier = 1.5f;
            TimeBeforeInvicibleDash = 10f;
            ShootingTime = 10f;
            InvicibleDashTime = 5f;
            TimeBetweenShoot = 0.8f;
            ShootingPhaseLifeStep = 0.7f;
            InvicibleDashLifeStep = 0.2f;

            TimeBetweenPhase = 2f;

            Phase1WanderTimeCoeff = 0.8f;
            Phase1UndergroundTimeCoeff = 1.5f;
            Phase1ShakeCellsTimeCoeff = 0.8f;
            Phase1PreshakeCoeff = 0.8f;

            Phase2WanderTimeCoeff = 0.8f;
            Phase2UndergroundTimeCoeff = 1.5f;
            //beware to the caluclation of the limit between wander and invicble dash
            Phase2ShootFrequencyCoeff = 0.8f;
            Phase2PreshakeCoeff = 1f;
        }

        /// <summary>
        /// Saves position and rotation, zeroes them and restores them with nothing in between, so
        /// the transform ends as it started.
        /// </summary>
        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;


            float oldX = X;
            float oldY = Y;
            float oldZ = Z;

            X = 0;
            Y = 0;
            Z = 0;

            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;


            X = oldX;
            Y = oldY;
            Z = oldZ;

            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Dependencies are forced up to date before the SpriteManager stops updating the
            // entity.
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        /// <summary>
        /// Sets the name on every call, but only the first call after an unload registers the
        /// unload callback and runs custom loading; the global content manager never gets the
        /// callback.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("JungleBossAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// Clears both flags so the next LoadStaticContent registers again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        /// <summary>
        /// Returns null for every name.
        /// </summary>
        private object GetMember(string memberName)
        {
            return null;
        }

        private void CustomInitialize()
        {
            // First frames: wait 0.5 s while pipe 4 shakes, then resurface through Evading, which
            // waits TimeBeforeUnhide before leaving the pipe.
            _current_state = EnnemyState.Waiting;
            _waiting_timer = 0.5f;
            _next_state = EnnemyState.Evading;

            _wander_timer = TimeBeforeUnhide;
            _side = true;
            _target_aeration_position = new Vector3(0,0,.7f);

            _pipe_index = 4;
            _initial_speed = _max_speed;
            _boss_timer = TimeBeforeInvicibleDash;

            _current_phase = 0;

            _time_before_invicible_dash = TimeBeforeInvicibleDash;
            _underground_time = UndergroundTime;
            _time_between_shake_cells = TimeBetweenShakeCells;
            _time_between_shake_cells_hysteresis = TimeBetweenShakeCellsHysteresis;
            _preshake_time = PreshakeTime;
            _time_between_shoot = TimeBetweenShoot;

            Explode = false;
        }

        private void CustomActivity()
        {
            // The parent must be a BaseEnemy; the AI does nothing unless that enemy is in Walking
            // mode.
            var boss = (BaseEnemy)Parent;
            if (boss.CurrentMode != BaseEnemy.EnemyMode.Walking)
            {
                return;
            }
            // The ratio divides by _initial_life, so it must be non-zero before the first frame in
            // Walking mode.
            RefreshPhase(boss.FloatLife / _initial_life);

            float time = TimeManager.SecondDifference;

            // While an EMP runs, time is zeroed so every state timer freezes this frame; on the
            // frame the EMP runs out, the parent's EMP is switched off.
            if (_emp_timer > 0f)
	        {
                _emp_timer -= time;
                time = 0f;
                if (_emp_timer < 0f)
                {
                    ((BaseEnemy)Parent).DesactivateEMP();
                    _emp_timer = 0f;
                }
	        }

            if (!Explode)
            {
                switch (_current_state)
                {
                    // Returns before the velocity block below, so in this state this method writes
                    // no velocity or rotation.
                    case EnnemyState.EMP:
                        EMPWonder();
                        return;
                    case EnnemyState.Wander:
                        // Wander and Exiting restore full speed each frame, undoing the zero set
                        // by shooting or an EMP.
                        _max_speed = _initial_speed;
                        WanderSnake(time);
                        break;
                    case EnnemyState.Preparing:
                        RefreshPrepareShoot(time);
                        break;
                    case EnnemyState.Chasing:
                        GoToHide(time);
                        break;
                    case EnnemyState.Caught:
                        Hide(time);
                        break;
                    case EnnemyState.Dodging:
                        InvicibleDash(time);
                        break;
                    case EnnemyState.Evading:
                        UnHide(time);
                        break;
                    case EnnemyState.Think:
                        RefreshUnderground(time);
                        break;
                    case EnnemyState.Shoot:
                        RefreshShootPhase(time);
                        break;
                    case EnnemyState.Exiting:
                        _max_speed = _initial_speed;
                        RefreshExiting(time);
                        break;
                    case EnnemyState.Waiting:
                        RefreshWaiting(time);
                        break;
                    default:
                        break;
                }
            }

            if (Explode)
            {
                // During the death sequence the parent is held still every frame while the steps
                // run.
                Parent.XVelocity = 0f;
                Parent.YVelocity = 0f;
                Parent.RotationZ = 0f;
                if (_dead_init)
                {
                    _dead_init = false;
                    if (_dead_phase == 0)
                    {
                        GM.DontUpdateCamera = true;
                        GM.FreezePlayer();
                        GM.DestroyAllEnemyBullets();
                        var pos = this.Position;
                        // The camera target is 25 units below the boss in Y, at Z 40.7.
                        pos.Y -= 21 + 4;
                        pos.Z = 0.7f + 40f;
                        GM.PrepareCameraLerp(pos);
                    }
                    else if (_dead_phase == 1)
                    {
                        _dead_timer = 0;
                        _ref_position = Position;
                    }
                    else if (_dead_phase == 2)
                    {
                        _dead_timer = 0;
                        GM._boss.PlayExplosion();
                    }
                    else if (_dead_phase == 3)
                    {
                        GM.DontUpdateCamera = true;
                        GM.PrepareCameraRestore();
                    }
                }
                // Step 0 ends when the camera lerp reports done, and the death sound plays once on
                // that frame.
                if (_dead_phase == 0)
                {
                    if (GM.LerpCamera())
                    {
                        _dead_init = true;
                        _dead_phase++;
                        SP_Game.AudioManager.PlaySound("Boss_Generic_Death_01");
                    }
                }
                else if (_dead_phase == 1)
                {
                    // Step 1 shakes around _ref_position for SHAKING_TIME seconds; step 2 then
                    // waits the same time after starting the explosion.
                    if (_dead_timer >= SHAKING_TIME)
                    {
                        _dead_init = true;
                        _dead_phase++;
                    }
                    else
                    {
                        Shake(_ref_position, -0.20f, 0.2f);
                        _dead_timer += TimeManager.SecondDifference;
                    }
                }
                else if (_dead_phase == 2)
                {
                    if (_dead_timer >= SHAKING_TIME)
                    {
                        _dead_init = true;
                        _dead_phase++;
                    }
                    else
                    {
                        _dead_timer += TimeManager.SecondDifference;
                    }
                }
                else if (_dead_phase == 3)
                {
                    // Once the camera is restored, control returns to the player and the boss is
                    // marked exploded and killed.
                    if (GM.RestoreCamera())
                    {
                        GM.UnFreezePlayer(true);
                        GM.DontUpdateCamera = false;
                        GM._boss.SetExploded();
                        GM._boss.Kill();
                    }
                }
            }
            else
            {
                // An active EMP zeroes _max_speed, and it stays zero until a state that reassigns
                // _max_speed runs.
                if (_emp_timer > 0)
                {
                    _max_speed = 0;
                }

                // Velocity is sight direction × speed × _slow_power; for example, sight (0.6,
                // 0.8), speed 11 and slow power 1 give (6.6, 8.8).
                Parent.XVelocity = _sight.X * _max_speed * _slow_power;
                Parent.YVelocity = _sight.Y * _max_speed * _slow_power;
                Parent.RotationZ = _orientation;
            }
        }

        /// <summary>
        /// Counts down, then moves to _next_state. When the next state is Evading, the switch plays
        /// the appearance sound and explodes the pipe, and until then the pipe shakes each frame.
        /// </summary>
        private void RefreshWaiting(float delta_time)
        {
            _waiting_timer -= delta_time;
            if (_waiting_timer < 0)
            {
                _waiting_timer = 0;
                _current_state = _next_state;
                if (_next_state == EnnemyState.Evading)
                {
                    // The audio emitter takes the 2D position, with Y as the depth axis.
                    SP_Game.AudioManager.EmitterPosition = new Vector3(this.X, 0, this.Y);
                    SP_Game.AudioManager.Play3DSound("Boss_02_Appear_01");
                    GM.ExplodePipe(_pipe_index, true);
                }
            }
            else if (_next_state == EnnemyState.Evading)
            {
                GM.ShakePipe(_pipe_index);
            }
        }

        /// <summary>
        /// Compares the life ratio with the two steps; with 0.7 and 0.2, a ratio of 0.5 is phase 1
        /// and 0.1 is phase 2. Coefficients apply once on entering a phase and multiply the current
        /// values, so going from phase 0 to 1 to 2 turns the dash delay of 10 into 8, then 6.4.
        /// Entering phase 2 directly skips phase 1's coefficients, and dropping back to phase 0
        /// undoes no scaling.
        /// </summary>
        private void RefreshPhase(float life_ratio)
        {
            if (life_ratio < InvicibleDashLifeStep)
            {
                if (_current_phase != 2)
                {
                    _time_before_invicible_dash *= Phase2WanderTimeCoeff;
                    _underground_time *= Phase2UndergroundTimeCoeff;
                    _time_between_shoot *= Phase2ShootFrequencyCoeff;
                    _preshake_time *= Phase2PreshakeCoeff;
                    _current_phase = 2;
                }
            }
            else if (life_ratio < ShootingPhaseLifeStep)
            {
                if (_current_phase != 1)
                {
                    _time_before_invicible_dash *= Phase1WanderTimeCoeff;
                    _underground_time *= Phase1UndergroundTimeCoeff;
                    _time_between_shake_cells *= Phase1ShakeCellsTimeCoeff;
                    _time_between_shake_cells_hysteresis *= Phase1ShakeCellsTimeCoeff;
                    _preshake_time *= Phase1PreshakeCoeff;
                    _current_phase = 1;
                }
            }
            else
            {
                _current_phase = 0;
            }
        }

        /// <summary>
        /// Waits for the parent to finish preparing, then starts shooting, with _boss_timer as the
        /// shot interval and _wander_timer as the shooting duration.
        /// </summary>
        private void RefreshPrepareShoot(float delta_time)
        {
            if (((JungleBossEnemy)Parent).IsPrepared)
            {
                _current_state = EnnemyState.Shoot;
                _boss_timer = _time_between_shoot;
                _wander_timer = ShootingTime;
            }
        }

        /// <summary>
        /// Once the parent reports it is out, wandering starts: _wander_timer at 0 makes
        /// WanderSnake pick a heading on its first frame with elapsed time, and _boss_timer counts
        /// down to the next dash or dive.
        /// </summary>
        private void RefreshExiting(float delta_time)
        {
            if (((JungleBossEnemy)Parent).IsOut)
            {
                _current_state = EnnemyState.Wander;
                _wander_timer = 0;
                _boss_timer = _time_before_invicible_dash;
            }
        }

        /// <summary>
        /// Stands still and turns toward Target, firing each time _boss_timer runs out. When
        /// shooting time ends, the boss leaves at full speed on a random heading whose signs point
        /// back toward the origin; at X &gt; 0 and Y &gt; 0, for example, both components are
        /// negative.
        /// </summary>
        private void RefreshShootPhase(float delta_time)
        {
            if (_wander_timer > 0)
            {
                _max_speed = 0;
                _orientation = SPG_MathUtils.TurnToFace(Position, Target.Position, _orientation, _max_turn_speed);
                _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
                _boss_timer -= delta_time;
                if (_boss_timer < 0)
                {
                    ((JungleBossEnemy)Parent).Shoot();
                    _boss_timer = _time_between_shoot;
                }
                _wander_timer -= delta_time;
                if (_wander_timer < 0)
                {
                    _current_state = EnnemyState.Exiting;
                    _max_speed = _initial_speed;

                    if (Parent.X > 0)
                    {
                        if (Parent.Y > 0)
                        {
                            _sight.X = -(float)FlatRedBallServices.Random.NextDouble();
                            _sight.Y = -(float)FlatRedBallServices.Random.NextDouble();
                        }
                        else
                        {
                            _sight.X = -(float)FlatRedBallServices.Random.NextDouble();
                            _sight.Y = +(float)FlatRedBallServices.Random.NextDouble();
                        }
                    }
                    else
                    {
                        if (Parent.Y > 0)
                        {
                            _sight.X = +(float)FlatRedBallServices.Random.NextDouble();
                            _sight.Y = -(float)FlatRedBallServices.Random.NextDouble();
                        }
                        else
                        {
                            _sight.X = +(float)FlatRedBallServices.Random.NextDouble();
                            _sight.Y = +(float)FlatRedBallServices.Random.NextDouble();
                        }
                    }
                    _sight.Normalize();
                    _orientation = (float)Math.Atan2(_sight.Y, _sight.X);
                }
            }
        }

        /// <summary>
        /// Think state: counts down the underground time held in _wander_timer, then queues Waiting
        /// followed by Evading.
        /// </summary>
        private void RefreshUnderground(float delta_time)
        {
            if (_wander_timer > 0)
            {
                _wander_timer -= delta_time;
                if (_wander_timer < 0)
                {
                    _current_state = EnnemyState.Waiting;
                    _waiting_timer = TimeBetweenPhase;
                    _next_state = EnnemyState.Evading;
                    _wander_timer = TimeBeforeUnhide;
                }
            }
        }

        /// <summary>
        /// Turns toward the chosen pipe at up to _max_turn_speed. The distance is measured in 3D,
        /// so Z counts too, and within 0.72 units the boss starts hiding and the pipe explodes.
        /// </summary>
        private void GoToHide(float delta_time)
        {
            _orientation = SPG_MathUtils.TurnToFace(Position, _target_aeration_position, _orientation, _max_turn_speed);
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            float dist = Vector3.Distance(Position, _target_aeration_position);
            if (dist < 0.02f * 36)
            {
                _current_state = EnnemyState.Caught;
                SP_Game.AudioManager.EmitterPosition = new Vector3(this.X, 0, this.Y);
                SP_Game.AudioManager.Play3DSound("Boss_02_Disappear_01");
                GM.ExplodePipe(_pipe_index, true);
            }
        }

        /// <summary>
        /// Stops horizontal motion and sinks at 10 units per second until the parent is hidden,
        /// then moves it to a random pipe to wait underground. NextDouble is below 1, so for a
        /// non-empty list the index falls between 0 and Count - 1.
        /// </summary>
        private void Hide(float delta_time)
        {
            _sight.X = 0f;
            _sight.Y = 0f;
            Parent.ZVelocity = -10f;
            if (((JungleBossEnemy)Parent).IsHidden)
            {
                _current_state = EnnemyState.Waiting;
                _waiting_timer = TimeBetweenPhase;
                _next_state = EnnemyState.Think;
                _wander_timer = _underground_time;
                _pipe_index = (int)(FlatRedBallServices.Random.NextDouble() * GM.PipesPositions.Count);
                Parent.Position = GM.PipesPositions[_pipe_index];
                Parent.ZVelocity = 0f;
            }
        }

        /// <summary>
        /// Evading: after TimeBeforeUnhide seconds, phases 1 and 2 go to Preparing to shoot, while
        /// phase 0 exits straight to wandering; both leave at full speed, heading roughly toward
        /// the origin.
        /// </summary>
        private void UnHide(float delta_time)
        {
            if (_wander_timer > 0)
            {
                _wander_timer -= delta_time;
                if (_wander_timer < 0)
                {
                    if (_current_phase >= 1)
                    {
                        _current_state = EnnemyState.Preparing;
                        _max_speed = _initial_speed;
                        // The boss heads for the centre; only at the centre itself does it take
                        // a random heading into the positive quadrant.
                        if (Parent.X != 0 || Parent.Y != 0)
                        {
                            _sight.X = -Parent.X;
                            _sight.Y = -Parent.Y;
                        }
                        else
                        {
                            _sight.X = (float)FlatRedBallServices.Random.NextDouble();
                            _sight.Y = (float)FlatRedBallServices.Random.NextDouble();
                        }
                        _sight.Normalize();
                        _orientation = (float)Math.Atan2(_sight.Y, _sight.X);
                    }
                    else
                    {
                        _current_state = EnnemyState.Exiting;
                        _max_speed = _initial_speed;

                        if (Parent.X > 0)
                        {
                            if (Parent.Y > 0)
                            {
                                _sight.X = -(float)FlatRedBallServices.Random.NextDouble();
                                _sight.Y = -(float)FlatRedBallServices.Random.NextDouble();
                            }
                            else
                            {
                                _sight.X = -(float)FlatRedBallServices.Random.NextDouble();
                                _sight.Y = +(float)FlatRedBallServices.Random.NextDouble();
                            }
                        }
                        else
                        {
                            if (Parent.Y > 0)
                            {
                                _sight.X = +(float)FlatRedBallServices.Random.NextDouble();
                                _sight.Y = -(float)FlatRedBallServices.Random.NextDouble();
                            }
                            else
                            {
                                _sight.X = +(float)FlatRedBallServices.Random.NextDouble();
                                _sight.Y = +(float)FlatRedBallServices.Random.NextDouble();
                            }
                        }
                        _sight.Normalize();
                        _orientation = (float)Math.Atan2(_sight.Y, _sight.X);
                    }
                }
            }
        }

        /// <summary>
        /// Dodging: wanders at the multiplied speed, so an initial speed of 11 becomes 16.5 with
        /// the default factor.
        /// </summary>
        private void InvicibleDash(float delta_time)
        {
            _max_speed = _initial_speed * InvicibleDashSpeedMultiplier;
            WanderSnake(delta_time);
        }

        /// <summary>
        /// An EMP lasts half of EMPDuration, which is 1.5 s with the value set in PostInitialize.
        /// </summary>
        public override void ActivateEMP()
        {
            _emp_timer = EMPDuration * 0.5f;
        }

        /// <summary>
        /// Counts _boss_timer down. On expiry, wandering in phase 2 starts a berserk dash, and any
        /// other expiry (wandering in phase 0 or 1, or the end of a dash) ends berserk and heads
        /// for a random pipe. Separately, each time _wander_timer runs out, a new zigzag heading is
        /// picked.
        /// </summary>
        private void WanderSnake(float delta_time)
        {
            if (_boss_timer > 0)
            {
                _boss_timer -= delta_time;
                if (_boss_timer <= 0)
                {
                    if (_current_state == EnnemyState.Wander
                        && _current_phase >= 2)
                    {
                        _boss_timer = InvicibleDashTime;
                        GM._boss.ActivateBerserk(true);
                        _current_state = EnnemyState.Dodging;
                    }
                    else
                    {
                        // Zero stops this countdown until another state reassigns _boss_timer.
                        _boss_timer = 0;
                        GM._boss.ActivateBerserk(false);
                        _pipe_index = (int)(FlatRedBallServices.Random.NextDouble() * GM.PipesPositions.Count);
                        _target_aeration_position = GM.PipesPositions[_pipe_index];
                        _current_state = EnnemyState.Chasing;
                    }
                }
            }
            
            _wander_timer -= delta_time;
            Vector3 targ = Vector3.Zero;

            if (_wander_timer < 0)
            {
                // The next heading change comes in WanderTimeOut plus up to WanderHysteresis
                // seconds, which is 1 to 1.5 s with the defaults.
                _wander_timer = WanderTimeOut + (float)FlatRedBallServices.Random.NextDouble() * WanderHysteresis;

                // The turn is MinTurnAngle plus 0.6 × random × TurnAngleHysteresis degrees. With the
                // defaults that is 100° to 148°.
                float turnangle = MathHelper.ToRadians(MinTurnAngle) +
                    0.6f * (float)FlatRedBallServices.Random.NextDouble() * MathHelper.ToRadians(TurnAngleHysteresis);
                float targangle = _orientation + (_side ? turnangle : -turnangle);
                // Probes a point one unit along the candidate heading against WanderZone.
                targ = Position + 1.0f * new Vector3((float)Math.Cos(targangle), (float)Math.Sin(targangle), 0);

                // Fallbacks in order: turn 90° further, then 90° the other way from the original
                // heading, then mirror the turn, and finally aim at the origin.
                if (!WanderZone.IsPointInside(ref targ))
                {
                    targangle += MathHelper.PiOver2;
                    targ = Position + 1.0f * new Vector3((float)Math.Cos(targangle), (float)Math.Sin(targangle), 0);
                    if (!WanderZone.IsPointInside(ref targ))
                    {
                        targangle -= MathHelper.Pi;
                        targ = Position + 1.0f * new Vector3((float)Math.Cos(targangle), (float)Math.Sin(targangle), 0);
                        if (!WanderZone.IsPointInside(ref targ))
                        {
                            _side = !_side;
                            targangle = _orientation + (_side ? turnangle : -turnangle);
                            targ = Position + 1.0f * new Vector3((float)Math.Cos(targangle), (float)Math.Sin(targangle), 0);
                            if (!WanderZone.IsPointInside(ref targ))
                            {
                                targangle = (float)Math.Atan2(-Y, -X);
                            }
                        }
                    }
                }
                // Alternates sides; after the mirrored fallback this restores _side, so the next
                // turn still goes opposite to the one just taken.
                _side = !_side;
                _wanted_orient = targangle;
            }
            // Eases toward the wanted angle by _max_turn_speed × delta of the gap each frame,
            // working on raw radians without wrapping; at a turn speed of 5 and 1/60 s per frame,
            // that is about 8% of the gap.
            _orientation = MathHelper.Lerp(_orientation, _wanted_orient, _max_turn_speed * delta_time);
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
        }

        private void CustomDestroy()
        {
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        #endregion
    }
}
