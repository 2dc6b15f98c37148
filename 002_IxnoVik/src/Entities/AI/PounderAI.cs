/*
 * Per-frame steering for a pooled enemy that moves its BaseEnemy parent. Activity runs the base
 * update, then CustomActivity. CustomActivity does nothing while the parent is inactive and hands
 * over to EMPWonder while stunned. Otherwise it steps a Chasing, Preparing, Think cycle, where one
 * _timer serves as both wind-up and cooldown. Each frame ends by writing velocity and rotation to
 * Parent from _orientation, the chosen speed and _slow_power. AddToManagers has to run before the
 * first Activity, because it sets the starting state.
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
    /// Drives the pounder: it chases its target and, once within PoundRange, stops, winds up for
    /// WarningTime seconds with its model lit, then pounds (the parent's Shoot) and rests for
    /// PoundCooldown seconds before chasing again.
    /// </summary>
    public class PounderAI : BaseAI, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        public float PoundRange = 4f;
        public float WarningTime = 0.75f;
        public float PoundCooldown = 2f;
        /// <summary>
        /// Seconds left in the current wind-up or cooldown. It counts down by
        /// TimeManager.SecondDifference and is ignored while Chasing.
        /// </summary>
        private float _timer;

        /// <summary>
        /// These flags are shared by every PounderAI. LoadStaticContent registers the unload
        /// callback once, and UnloadStaticContent clears both flags so the next load registers
        /// again.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Forwards to BaseAI's static name, so setting it here also changes it for BaseAI.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseAI.ContentManagerName; }
            set { BaseAI.ContentManagerName = value; }
        }

        public int Index { get; set; }
        /// <summary>
        /// When true, Destroy hands this instance back to PounderAIFactory.
        /// </summary>
        public bool Used { get; set; }

        public PounderAI(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public PounderAI(string contentManagerName, bool addToManagers) :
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
            // Runs after the base has added the entity and resets state to Chasing and _timer to
            // 0, so each addition starts a fresh cycle.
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
            // Only instances flagged Used return to the factory, and only after the base teardown.
            if (Used)
            {
                IxnoVik.Factories.PounderAIFactory.MakeUnused(this, false);
            }
        }

        /// <summary>
        /// Tuning values; they overwrite the field initializers.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            MaxSpeed = 2.5f;
            MaxTurnSpeed = 0.2f;
            CircleDistance = 5f;
            CircleRadius = 3f;
            WanderTimeOut = 1f;
            WanderingTurnSpeedCoeff = 0.15f;
            WanderingTurnSpeedCoeffLim = 0.3f;
            EMPDuration = 3f;
            PoundRange = 4f;
            WarningTime = 0.75f;
            PoundCooldown = 2f;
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
        /// The content manager name is stored on every call. The unload callback is registered only
        /// on the first call after a reset, and never for the global content manager.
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("PounderAIStaticUnload", UnloadStaticContent);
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
            _current_state = EnnemyState.Chasing;
            _timer = 0f;
            InitializeWander();
        }

        private void CustomActivity()
        {
            // Parent has to be a BaseEnemy, or this cast throws.
            BaseEnemy parent = (BaseEnemy)Parent;
            if (!parent.IsActive)
            {
                return;
            }
            // The early return skips the velocity and rotation writes at the end, so EMPWonder
            // alone handles the stunned frame.
            if (_current_state == EnnemyState.EMP)
            {
                EMPWonder();
                return;
            }
            // Speed stays 0 in Preparing and Think, so the pounder stands still while it winds up
            // and rests, keeping its last facing.
            float speed = 0f;
            switch (_current_state)
            {
                case EnnemyState.Chasing:
                    _orientation = SPG_MathUtils.TurnToFace(Position, TargetPosition, _orientation, _max_turn_speed);
                    speed = MaxSpeed;
                    // The distance is measured in 3D, Z included. With PoundRange 4, a target 3.9
                    // away starts the wind-up on this frame.
                    if (Vector3.Distance(Position, TargetPosition) < PoundRange)
                    {
                        // Example: WarningTime 0.75 at _slow_power 0.5 gives _timer 1.5 s, while
                        // _slow_power 1 keeps it at 0.75 s.
                        _current_state = EnnemyState.Preparing;
                        // A slowed pounder winds up for longer.
                        _timer = WarningTime / _slow_power;
                        // Without a model the glow is skipped, but the timing stays the same.
                        if (parent.Model != null)
                        {
                            parent.Model.CurrentSPGModel.EnableSelfIllumeMap(true);
                        }
                    }
                    break;
                case EnnemyState.Preparing:
                    // Any overshoot below 0 is dropped rather than carried into the cooldown.
                    _timer -= TimeManager.SecondDifference;
                    if (_timer <= 0f)
                    {
                        // Shoot fires once per wind-up, and the glow switches off in the same
                        // frame.
                        parent.Shoot();
                        if (parent.Model != null)
                        {
                            parent.Model.CurrentSPGModel.EnableSelfIllumeMap(false);
                        }
                        _current_state = EnnemyState.Think;
                        // The cooldown is scaled the same way: PoundCooldown 2 at _slow_power 0.5
                        // rests for 4 s.
                        _timer = PoundCooldown / _slow_power;
                    }
                    break;
                case EnnemyState.Think:
                    _timer -= TimeManager.SecondDifference;
                    if (_timer <= 0f)
                    {
                        // No timer reset happens here, because the next wind-up sets _timer anew.
                        _current_state = EnnemyState.Chasing;
                    }
                    break;
            }
            // Turns _orientation (radians) into a facing vector. Example: MaxSpeed 2.5 at
            // _slow_power 0.5 gives 1.25 per second along it. _slow_power therefore both slows
            // movement and, through the divisions above, lengthens the timers.
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            Parent.XVelocity = _sight.X * speed * _slow_power;
            Parent.YVelocity = _sight.Y * speed * _slow_power;
            Parent.RotationZ = _orientation;
        }
    }
}
