/*
 * Controls the volcano boss by handing its behaviour to a VolcanoBossAgent built in
 * CustomInitialize. Each frame the agent is updated, its integer state is cast to EnnemyState, and
 * its weak loop sound, if present, is placed in 3D at the parent's position. The rest of the class
 * is a set of public helpers for other code to call. They set linear and spin velocity from
 * _orientation and CurrentVelocity, bounce off the level shapes, slow and restore motion for two
 * independent effects, and lerp the parent between two points. The engine hookup matches
 * TankerShootAI, without pooling.
 */
using System;

using SharedData;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Utilities;

using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using IxnoVik.Screens;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Decor;
using IxnoVik.Factories;
using IxnoVik.Performance;

namespace IxnoVik.Entities.AI
{
	public class VolcanoBossAI : BaseAI, FlatRedBall.Graphics.IDestroyable
	{
        /// <summary>
        /// These four public references are never assigned in this class; UpdateBounce needs Boss,
        /// both collections and BossGM set before it runs.
        /// </summary>
        public VolcanoBossEnemy Boss;
        public VolcanoBossScreen BossGM;
        public ShapeCollection LevelCollision;
        public ShapeCollection LowLevelCollision;
        /// <summary>
        /// Gates ActivateEMP, and is reset to false on every CustomInitialize.
        /// </summary>
        public bool CanBeTouch;
        /// <summary>
        /// CurrentVelocity is the speed along _orientation. The three rotation rates are per-second
        /// values that UpdateRotation adds to the parent's rotation.
        /// </summary>
        public float CurrentVelocity;
        public float RotationXVelocity, RotationYVelocity, RotationZVelocity;
        /// <summary>
        /// LERP_VELOCITY scales lerp progress and is also used as the camera shake amount on
        /// bounce. SLOW_ZONE_MULTIPLIER halves speeds inside a slow zone.
        /// </summary>
        const float LERP_VELOCITY = 0.25f, SLOW_ZONE_MULTIPLIER = 0.5f;
        float _lerp_amount;
        Vector3 _lerp_position, _lerp_target;

        VolcanoBossAgent _agent;
        Microsoft.Xna.Framework.Audio.AudioListener _listener;
        Microsoft.Xna.Framework.Audio.AudioEmitter _emitter;

        /// <summary>
        /// Unscaled velocities kept so slowdowns can be undone: _real_velocity for the special slow
        /// and _real_velocity2 for the slow zone. X and Y hold linear velocity, and Z holds
        /// RotationZVelocity.
        /// </summary>
        Vector3 _real_velocity, _real_velocity2;

        /// <summary>
        /// Record which slowdown is currently applied, so UpdateBounce can divide it back out.
        /// </summary>
        bool _is_slow, _is_in_slow_zone;
        void CustomInitialize()
		{
            CurrentVelocity = 0;
            RotationXVelocity = 0;
            RotationYVelocity = 0;
            RotationZVelocity = 0;

            _real_velocity = Vector3.Zero;
            _real_velocity2 = Vector3.Zero;

            // A new agent is built on every CustomInitialize, so no agent state carries over
            // between adds.
            _agent = new VolcanoBossAgent(this);
            _agent.Init();

            CanBeTouch = false;

            _lerp_amount = 0;
            _lerp_position = Vector3.Zero;
            _lerp_target = Vector3.Zero;

            _emitter = new Microsoft.Xna.Framework.Audio.AudioEmitter();
            _listener = new Microsoft.Xna.Framework.Audio.AudioListener();

            _is_slow = false;
            _is_in_slow_zone = false;
		}

        #region Logic
        public void SetDead()
        {
            // Hands Dead to the agent through SetStateAndLock. _current_state picks it up on the
            // next CustomActivity, when the agent's state is copied back.
            _agent.SetStateAndLock(VolcanoStateTag.Dead, true);
        }
        void CustomActivity()
        {
            // Agent update and audio placement are both skipped while the parent is inactive.
            if (!(Parent as BaseEnemy).IsActive)
                return;

            // Activity agent
            _agent.Update();
            // The agent's integer state is read directly as an EnnemyState, so both numberings
            // must match; ForceState relies on the same cast in the other direction.
            _current_state = (EnnemyState)_agent.CurrentState;

            // Audio
            _listener.Position = SP_Game.AudioManager.ListenerPosition;
            // The game's X/Y plane is mapped onto the audio X/Z plane at height 0.
            _emitter.Position = new Vector3(Parent.X, 0.0f, Parent.Y);

            if (_agent._weak_loop != null)
            {
                _agent._weak_loop.Apply3D(_listener, _emitter);
            }
        }
        #endregion Logic

        #region EMP
        /// <summary>
        /// Sets the agent and the local copy together, so both agree immediately instead of after
        /// the next CustomActivity.
        /// </summary>
        public void ForceState(EnnemyState state)
        {
            _agent.SetState((int)state);
            _current_state = state;
        }

        public override void ActivateEMP()
        {
            // EMP is ignored while the boss is dead or while CanBeTouch is false.
            if (_current_state != EnnemyState.Dead
                && CanBeTouch)
            {
                ForceState(EnnemyState.EMP);
            }
        }

        /// <summary>
        /// EMP wonder function
        /// </summary>
        public void BossEmp()
        {
            // Uses the same random pi/16 heading jitter as an EMP wander, but moves at the full
            // CurrentVelocity. Nothing here counts down or ends the effect.
            if (FlatRedBallServices.Random.NextDouble() > 0.5)
            {
                _orientation += MathHelper.Pi / 16.0f;
            }
            else
            {
                _orientation -= MathHelper.Pi / 16.0f;
            }

            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));

            Parent.XVelocity = _sight.X * this.CurrentVelocity;
            Parent.YVelocity = _sight.Y * this.CurrentVelocity;
            Parent.RotationZ = _orientation;
        }
        #endregion EMP

        #region Movement
        public void UpdateVelocity()
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return;

            // Rebuilds the heading vector from _orientation; for example, orientation pi with
            // CurrentVelocity 10 gives XVelocity -10 and YVelocity about 0. Unlike
            // UpdateOrientation, it leaves rotation untouched.
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));

            Parent.XVelocity = _sight.X * this.CurrentVelocity;
            Parent.YVelocity = _sight.Y * this.CurrentVelocity;
        }

        public void UpdateOrientation()
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return;

            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));

            Parent.XVelocity = _sight.X * this.CurrentVelocity;
            Parent.YVelocity = _sight.Y * this.CurrentVelocity;

            UpdateRotation();
        }

        public void UpdateRotation()
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return;

            // Rates are per second, so a RotationZVelocity of pi turns the parent half a
            // revolution each second regardless of frame rate.
            Parent.RotationX += RotationXVelocity * TimeManager.SecondDifference;
            Parent.RotationY += RotationYVelocity * TimeManager.SecondDifference;
            Parent.RotationZ += RotationZVelocity * TimeManager.SecondDifference;
        }

        public void ActivateSlowSpecial()
        {
            // Bounce slows both linear and spin velocity, while Shoot slows only the spin. In any
            // other state nothing is stored or changed, and _is_slow keeps its value. The saved
            // values are those from before scaling, which DesactivateSlowSpecial puts back.
            if (State == EnnemyState.Bounce)
            {
                _real_velocity.X = Parent.XVelocity;
                _real_velocity.Y = Parent.YVelocity;
                _real_velocity.Z = RotationZVelocity;

                Parent.XVelocity *= _slow_power;
                Parent.YVelocity *= _slow_power;
                RotationZVelocity *= _slow_power;

                _is_slow = true;
            }
            else if (State == EnnemyState.Shoot)
            {
                _real_velocity.Z = RotationZVelocity;
                RotationZVelocity *= _slow_power;
                _is_slow = true;
            }
        }
        public void DesactivateSlowSpecial()
        {
            // Restores from _real_velocity only in the same two states, so the state at
            // deactivation time decides what comes back.
            if (State == EnnemyState.Bounce)
            {
                Parent.XVelocity = _real_velocity.X;
                Parent.YVelocity = _real_velocity.Y;
                RotationZVelocity = _real_velocity.Z;
                _is_slow = false;
            }
            else if (State == EnnemyState.Shoot)
            {
                RotationZVelocity = _real_velocity.Z;
                _is_slow = false;
            }
        }

        /// <summary>
        /// Same pattern as the special slow, but with its own store _real_velocity2 and a fixed
        /// factor of 0.5. For example, an XVelocity of 8 becomes 4, and 8 is kept for the restore.
        /// </summary>
        public void ActivateSlowZone()
        {
            if (State == EnnemyState.Bounce)
            {
                _real_velocity2.X = Parent.XVelocity;
                _real_velocity2.Y = Parent.YVelocity;
                _real_velocity2.Z = RotationZVelocity;

                Parent.XVelocity *= SLOW_ZONE_MULTIPLIER;
                Parent.YVelocity *= SLOW_ZONE_MULTIPLIER;
                RotationZVelocity *= SLOW_ZONE_MULTIPLIER;

                _is_in_slow_zone = true;
            }
            else if (State == EnnemyState.Shoot)
            {
                _real_velocity2.Z = RotationZVelocity;
                RotationZVelocity *= SLOW_ZONE_MULTIPLIER;
                _is_in_slow_zone = true;
            }
        }

        public void DesactivateSlowZone()
        {
            if (State == EnnemyState.Bounce)
            {
                Parent.XVelocity = _real_velocity2.X;
                Parent.YVelocity = _real_velocity2.Y;
                RotationZVelocity = _real_velocity2.Z;
                _is_in_slow_zone = false;
            }
            else if (State == EnnemyState.Shoot)
            {
                RotationZVelocity = _real_velocity2.Z;
                _is_in_slow_zone = false;
            }
        }

        /// <summary>
        /// Seeds both stores with the current unscaled values, so a restore made before any bounce
        /// or slowdown brings back these speeds.
        /// </summary>
        public void InitializeVelocity()
        {
            _real_velocity.X = Parent.XVelocity;
            _real_velocity.Y = Parent.YVelocity;
            _real_velocity.Z = RotationZVelocity;
            
            _real_velocity2 = _real_velocity;
        }

        /// <summary>
        /// Refreshes only the stored spin rate in both stores; the stored X and Y are left as they
        /// were.
        /// </summary>
        public void InitializeRotationVelocity()
        {
            _real_velocity.Z = RotationZVelocity;
            _real_velocity2.Z = RotationZVelocity;
        }

        public void UpdateBounce()
        {
            // Manage collision
            if (Boss.Collision.CollideAgainstBounce(LevelCollision, 0, 1, 1) || Boss.Collision.CollideAgainstBounce(LowLevelCollision, 0, 1, 1))
            {
                // The level set is tested first, and the low level set only when it reports no
                // hit, because || short-circuits. A bounce changes the parent's velocity, so the
                // stored unscaled values are rebuilt by dividing out any active slowdown. For
                // example, in a slow zone a post-bounce XVelocity of -4 is stored as -8 in
                // _real_velocity2.
                _real_velocity.X = _is_slow ? Parent.XVelocity / _slow_power : Parent.XVelocity;
                _real_velocity.Y = _is_slow ? Parent.YVelocity / _slow_power : Parent.YVelocity;
                _real_velocity.Z = _is_slow ? RotationZVelocity / _slow_power : RotationZVelocity;

                _real_velocity2.X = _is_in_slow_zone ? Parent.XVelocity / SLOW_ZONE_MULTIPLIER : Parent.XVelocity;
                _real_velocity2.Y = _is_in_slow_zone ? Parent.YVelocity / SLOW_ZONE_MULTIPLIER : Parent.YVelocity;
                _real_velocity2.Z = _is_in_slow_zone ? RotationZVelocity / SLOW_ZONE_MULTIPLIER : RotationZVelocity;

                // Each bounce sets the screen's shake amount to 0.25.
                BossGM.CameraShake = LERP_VELOCITY;
            }

            // Orientation
            UpdateRotation();
        }
        #endregion Movement

        #region Actions

        public void FaceOrientation()
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return;

            // Snaps facing to _orientation without changing velocity.
            Parent.RotationZ = _orientation;
        }

        #endregion Actions

        #region Lerp
        public void PrepareLerp(Vector3 target)
        {
            // Records the parent's current position as a fixed start and resets progress. Call
            // this before a series of LerpPosition calls, which interpolate from this start rather
            // than from the moving position.
            _lerp_position = Parent.Position;
            _lerp_target = target;
            _lerp_amount = 0.0f;
        }

        public bool LerpPosition(float velocity, bool rotate)
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return false;

            // Progress grows by 0.25 × velocity × seconds, so velocity 1 finishes in 4 s and
            // velocity 2 in 2 s. The amount is not clamped and keeps rising if calls continue
            // after it reaches 1.
            _lerp_amount += LERP_VELOCITY * velocity * TimeManager.SecondDifference;
            Parent.Position = NorroLor.SPG_MathUtils.Vec3Lerp(_lerp_position, _lerp_target, _lerp_amount);

            if (rotate)
            {
                Parent.RotationZ += RotationZVelocity * TimeManager.SecondDifference;
            }

            // True once progress reaches 1. While the screen is paused the method returns false
            // without moving anything.
            return _lerp_amount >= 1.0f;
        }
        #endregion Lerp

        /// <summary>
        /// Dispose function
        /// </summary>
        void CustomDestroy()
		{
            // Stops the agent's weak loop sound if it is still playing, so it does not keep
            // sounding after the boss is destroyed.
            if (_agent._weak_loop != null && _agent._weak_loop.IsPlaying)
            {
                _agent._weak_loop.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
            }
		}

        /// <summary>
        /// Load static content
        /// </summary>
        /// <param name="contentManagerName"></param>
        static void CustomLoadStaticContent(string contentManagerName)
        {

		}

        #region Entity
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        public static new string ContentManagerName
        {
            get { return BaseAI.ContentManagerName; }
            set { BaseAI.ContentManagerName = value; }
        }

        public VolcanoBossAI(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public VolcanoBossAI(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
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
            // Unlike TankerShootAI there is no pool return; destruction only runs base cleanup and
            // stops the sound.
            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            // Boss tuning overwrites the base values after base.PostInitialize, with a higher
            // MaxSpeed and MaxTurnSpeed than the tanker.
            MaxSpeed = 20.0f;
            MaxTurnSpeed = 0.5f;
            CircleDistance = 20.0f;
            CircleRadius = 3.0f;
            WanderTimeOut = 2.0f;
            WanderingTurnSpeedCoeff = 0.0f;
            WanderingTurnSpeedCoeffLim = 0.0f;
            EMPDuration = 3.0f;
        }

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
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static new void LoadStaticContent(string contentManagerName)
        {
            // Same static-content guard as TankerShootAI, with its own flags and unload key.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("VolcanoBossAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static new void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        #endregion Entity
	}
}
