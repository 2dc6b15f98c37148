/*
 * Steers a parent enemy by writing its velocity and rotation each frame from a heading kept in the
 * BaseAI fields. AddToManagers runs CustomInitialize after the base registration, which puts the
 * machine back in Wander with a zeroed weave timer. Activity runs the base update before
 * CustomActivity, where Wander hands off to chasing once the target is near and the EMP state
 * defers wholly to EMPWonder. Destroy gives a pooled instance back to TwinAIFactory when Used is
 * set.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using IxnoVik.Entities.Enemies;
using NorroLor;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// Drives the twin-reactor ship: it wanders until its target comes within DetectionRange, then
    /// closes in on it weaving from side to side, WeaveAmplitude radians either way every
    /// WeavePeriod seconds.
    /// </summary>
    public class TwinAI : BaseAI, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        public float DetectionRange = 12f;
        public float WeaveAmplitude = 0.6f;
        public float WeavePeriod = 1.5f;
        /// <summary>
        /// Seconds spent weaving since the last CustomInitialize; only the phase of the sine wave
        /// depends on it, so it is never wrapped.
        /// </summary>
        private float _weave_timer;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Reads and writes the static held by BaseAI, so each constructor call changes the name
        /// BaseAI holds.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseAI.ContentManagerName; }
            set { BaseAI.ContentManagerName = value; }
        }

        public int Index { get; set; }
        public bool Used { get; set; }

        public TwinAI(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public TwinAI(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(Layer layerToAddTo)
        {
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
            if (Used)
            {
                IxnoVik.Factories.TwinAIFactory.MakeUnused(this, false);
            }
        }

        /// <summary>
        /// Tuning values; they overwrite the field initializers.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            MaxSpeed = 3f;
            MaxTurnSpeed = 0.2f;
            CircleDistance = 5f;
            CircleRadius = 3f;
            WanderTimeOut = 1f;
            WanderingTurnSpeedCoeff = 0.15f;
            WanderingTurnSpeedCoeffLim = 0.3f;
            EMPDuration = 3f;
            DetectionRange = 12f;
            WeaveAmplitude = 0.6f;
            WeavePeriod = 1.5f;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static new void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // IsStaticContentLoaded is set before the lock, and the unload hook is registered once
            // per load cycle and never for the global content manager; UnloadStaticContent clears
            // both flags so the next load registers it again.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TwinAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
            }
        }

        public static new void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        private void CustomInitialize()
        {
            _current_state = EnnemyState.Wander;
            _weave_timer = 0f;
            InitializeWander();
        }

        private void CustomActivity()
        {
            // Parent must be a BaseEnemy or the cast throws; while it is inactive nothing, not
            // even the velocity, is written.
            if (!((BaseEnemy)Parent).IsActive)
            {
                return;
            }
            // EMPWonder owns movement in the EMP state, so the velocity and rotation writes below
            // are skipped.
            if (_current_state == EnnemyState.EMP)
            {
                EMPWonder();
                return;
            }
            float speed = MaxSpeed;
            if (_current_state == EnnemyState.Wander)
            {
                Wander();
                // Wandering uses _max_speed, while every other state reaches the velocity writes
                // with MaxSpeed.
                speed = _max_speed;
                // Distance is measured in 3D; dropping under DetectionRange switches to Chasing,
                // and no branch here switches back.
                if (Vector3.Distance(Position, TargetPosition) < DetectionRange)
                {
                    _current_state = EnnemyState.Chasing;
                }
            }
            else
            {
                // Any state other than Wander and EMP weaves, and WeavePeriod must be nonzero.
                // With the defaults, at 0.375 s the sine is 1, so the heading is 0.6 rad
                // counterclockwise of the straight line to the target; at 1.125 s it is 0.6 rad
                // clockwise.
                _weave_timer += TimeManager.SecondDifference;
                float weave = WeaveAmplitude * (float)Math.Sin(MathHelper.TwoPi * _weave_timer / WeavePeriod);
                Vector3 to_target = TargetPosition - Position;
                float heading = (float)Math.Atan2(to_target.Y, to_target.X) + weave;
                // A point one unit along the weaved heading gives TurnToFace something to aim at;
                // it updates _orientation and is passed _max_turn_speed.
                Vector3 aim = Position + new Vector3((float)Math.Cos(heading), (float)Math.Sin(heading), 0f);
                _orientation = SPG_MathUtils.TurnToFace(Position, aim, _orientation, _max_turn_speed);
            }
            // Velocity follows the facing, not the target, scaled by _slow_power: facing 0 rad at
            // speed 3 with _slow_power 1 gives XVelocity 3 and YVelocity 0.
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            Parent.XVelocity = _sight.X * speed * _slow_power;
            Parent.YVelocity = _sight.Y * speed * _slow_power;
            Parent.RotationZ = _orientation;
        }
    }
}
