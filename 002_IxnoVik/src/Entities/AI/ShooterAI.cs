/*
 * Steering for a pooled shooting enemy that cycles through Wander, Chasing and Shoot. The choice
 * is made each frame from the 3D distance to TargetPosition. Chasing enters Shoot below
 * ShootingRange and falls back to Wander above DetectionRange, while Shoot returns to Chasing
 * above ShootingRange. _shoot_timer times the gap between Shoot calls and is reloaded each time
 * Shoot is entered. As in the other AIs, an inactive parent is skipped, a stunned one defers to
 * EMPWonder, and every other frame ends by writing velocity and rotation to Parent.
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
    /// Drives the shooting enemies (shooter, triple shooter, missile launcher, EMP shield). It
    /// wanders until its target comes within DetectionRange, closes in to ShootingRange, then holds
    /// there facing the target and calls the parent's Shoot every ShootFrequency seconds, backing
    /// off if the target gets closer than KeepDistance.
    /// </summary>
    public class ShooterAI : BaseAI, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        public float DetectionRange = 15f;
        public float ShootingRange = 10f;
        public float KeepDistance = 5f;
        public float ShootFrequency = 1.5f;
        /// <summary>
        /// Seconds until the next shot. It only counts down while in the Shoot state.
        /// </summary>
        private float _shoot_timer;

        /// <summary>
        /// These flags are shared by every ShooterAI. They make the unload callback register once
        /// per load and are cleared by UnloadStaticContent.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Forwards to BaseAI's static name, so a change here also changes it for BaseAI.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseAI.ContentManagerName; }
            set { BaseAI.ContentManagerName = value; }
        }

        public int Index { get; set; }
        /// <summary>
        /// When true, Destroy hands this instance back to ShooterAIFactory.
        /// </summary>
        public bool Used { get; set; }

        public ShooterAI(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public ShooterAI(string contentManagerName, bool addToManagers) :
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
            // Resets state, timer and wandering each time the AI is added, so a reused instance
            // starts in Wander.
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
            // Only pooled instances return to the factory, and only after the base teardown.
            if (Used)
            {
                IxnoVik.Factories.ShooterAIFactory.MakeUnused(this, false);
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
            DetectionRange = 15f;
            ShootingRange = 10f;
            KeepDistance = 5f;
            ShootFrequency = 1.5f;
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

        /// <summary>
        /// The name is stored on every call, but the callback is registered only once per load and
        /// never for the global content manager.
        /// </summary>
        public static new void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ShooterAIStaticUnload", UnloadStaticContent);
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
            // The first shot comes one full interval after the target is first in range.
            _shoot_timer = ShootFrequency;
            InitializeWander();
        }

        private void CustomActivity()
        {
            // Parent has to be a BaseEnemy, or this cast throws.
            if (!((BaseEnemy)Parent).IsActive)
            {
                return;
            }
            if (_current_state == EnnemyState.EMP)
            {
                EMPWonder();
                return;
            }
            // Computed once, before the switch, so every test in this frame uses the same value, Z
            // included.
            float distance = Vector3.Distance(Position, TargetPosition);
            float speed = 0f;
            switch (_current_state)
            {
                case EnnemyState.Wander:
                    Wander();
                    speed = _max_speed;
                    // The new state takes effect next frame, so this frame still moves by
                    // wandering.
                    if (distance < DetectionRange)
                    {
                        _current_state = EnnemyState.Chasing;
                    }
                    break;
                case EnnemyState.Chasing:
                    _orientation = SPG_MathUtils.TurnToFace(Position, TargetPosition, _orientation, _max_turn_speed);
                    speed = MaxSpeed;
                    // Example with ranges 15 and 10: a target at 12 keeps the chase and one at 9
                    // enters Shoot. A target at 16 drops back to Wander, while exactly 15 neither
                    // detects nor drops.
                    if (distance < ShootingRange)
                    {
                        _current_state = EnnemyState.Shoot;
                        // Entering Shoot always reloads the timer, so the first shot comes one
                        // full scaled interval later: 1.5 s, or 3 s at _slow_power 0.5.
                        _shoot_timer = ShootFrequency / _slow_power;
                    }
                    else if (distance > DetectionRange)
                    {
                        _current_state = EnnemyState.Wander;
                    }
                    break;
                case EnnemyState.Shoot:
                    // A turn limit of 5 in place of _max_turn_speed lets the shooter face the
                    // target much faster while firing.
                    _orientation = SPG_MathUtils.TurnToFace(Position, TargetPosition, _orientation, 5f);
                    // Holds its ground, and steps back while the target is too close.
                    speed = distance < KeepDistance ? -MaxSpeed / 2f : 0f;
                    // The timer keeps running while the shooter backs off, so shots continue
                    // during the retreat.
                    _shoot_timer -= TimeManager.SecondDifference;
                    if (_shoot_timer <= 0f)
                    {
                        ((BaseEnemy)Parent).Shoot();
                        // Reloaded rather than carried over, so any overshoot past 0 is lost.
                        _shoot_timer = ShootFrequency / _slow_power;
                    }
                    // The range test comes after the shot, so a shot due this frame still fires as
                    // the target leaves range.
                    if (distance > ShootingRange)
                    {
                        _current_state = EnnemyState.Chasing;
                    }
                    break;
            }
            // A negative speed reverses the facing vector. Example: target 4 away with
            // KeepDistance 5 and MaxSpeed 3 gives speed -1.5, so facing (1,0) yields XVelocity
            // -1.5 × _slow_power, backing away while still aimed at the target.
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            Parent.XVelocity = _sight.X * speed * _slow_power;
            Parent.YVelocity = _sight.Y * speed * _slow_power;
            Parent.RotationZ = _orientation;
        }
    }
}
