/*
 * Steering for the power-up enemy, with two modes. In Wander, which AddToManagers sets, it moves
 * at _max_speed under the base Wander steering. In Evading, which only outside code can set, it
 * heads for a point one unit away from the target, trying the two perpendicular points when that
 * point falls outside WanderZone. An inactive parent is skipped, a stunned one defers to
 * EMPWonder, and every other frame ends by writing velocity and rotation to Parent. Unlike the
 * pounder and shooter it is not poolable, so Destroy only runs the base teardown.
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
    /// Drives the power-up carrier: it wanders peacefully until it is hurt (PowerUpEnemy then
    /// switches it to Evading), after which it runs away from the player, keeping inside its
    /// WanderZone, at EvadeSpeed.
    /// </summary>
    public class PowerUpAI : BaseAI, FlatRedBall.Graphics.IDestroyable
    {
        /// <summary>
        /// Flee speed, twice the MaxSpeed set in PostInitialize. It is still multiplied by
        /// _slow_power.
        /// </summary>
        public float EvadeSpeed = 6f;

        /// <summary>
        /// These flags are shared by every PowerUpAI. They make the unload callback register once
        /// per load and are cleared again by UnloadStaticContent.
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

        public PowerUpAI(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public PowerUpAI(string contentManagerName, bool addToManagers) :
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
            // Each addition to the managers puts the AI back in Wander.
            CustomInitialize();
        }

        public override void Activity()
        {
            base.Activity();
            CustomActivity();
        }

        public override void Destroy()
        {
            // There is no pool hand-back here, because this class has no Used flag.
            base.Destroy();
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
            EvadeSpeed = 6f;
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
            // The name is stored on every call, but the callback is registered only once per load
            // and never for the global content manager.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("PowerUpAIStaticUnload", UnloadStaticContent);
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
                // The return skips the velocity and rotation writes below.
                return;
            }
            float speed = 0f;
            // Every state except Evading and EMP falls through to wandering.
            if (_current_state == EnnemyState.Evading)
            {
                // Flees straight away from the player; if that leaves WanderZone it tries either side.
                Vector3 direction = Position - TargetPosition;
                // Z is dropped so the flight stays on the play plane even when the two heights
                // differ.
                direction.Z = 0f;
                // On top of the target the direction stays zero, and the point to flee to is then
                // the AI's own position.
                if (direction.LengthSquared() > 0f)
                {
                    direction.Normalize();
                }
                // Only the point one unit ahead is tested, not the whole path.
                Vector3 target = Position + direction;
                if (!WanderZone.IsPointInside(ref target))
                {
                    // Crossing with UnitZ rotates the flight direction a quarter turn. Example:
                    // direction (1,0,0) gives (0,-1,0), and the other side is then (0,1,0).
                    Vector3 rotated = Vector3.Cross(direction, Vector3.UnitZ);
                    target = Position + rotated;
                    if (!WanderZone.IsPointInside(ref target))
                    {
                        // The opposite side is taken without a zone check, as the last choice once
                        // both earlier points fall outside the zone.
                        target = Position - rotated;
                    }
                }
                _orientation = SPG_MathUtils.TurnToFace(Position, target, _orientation, _max_turn_speed);
                speed = EvadeSpeed;
            }
            else
            {
                Wander();
                speed = _max_speed;
            }
            // Example: _orientation π/2 gives _sight (0,1), so EvadeSpeed 6 at _slow_power 1 sets
            // YVelocity 6 and XVelocity 0.
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            Parent.XVelocity = _sight.X * speed * _slow_power;
            Parent.YVelocity = _sight.Y * speed * _slow_power;
            Parent.RotationZ = _orientation;
        }
    }
}
