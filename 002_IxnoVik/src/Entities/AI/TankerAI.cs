/*
 * Drives a pooled tanker enemy that heads toward its target. When the target is out of range, it
 * heads instead for a defended object within ShootRange. After an EMP it flees until far enough
 * away to stop and heal. CustomActivity chooses the destination each frame, then a state switch
 * sets heading and speed: Chasing steers at full speed, Evading runs from TargetPosition while
 * staying inside WanderZone, and Think stands still. EMPWonder ends the EMP by deactivating it on
 * the parent and switching to Evading. Index and Used serve the object pool, and Destroy returns a
 * used instance to TankerAIFactory.
 */
using System;
using FlatRedBall;
using FlatRedBall.Content;
using FlatRedBall.Graphics;
using FlatRedBall.Performance;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using IxnoVik.Factories;
using IxnoVik.Performance;
using IxnoVik.Entities.Enemies;
using IxnoVik.Screens;
using FlatRedBall.Input;

namespace IxnoVik.Entities.AI
{
	public class TankerAI : BaseAI, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
	{
        #region Fields
        /// <summary>
        /// Destination chosen each frame in CustomActivity: either TargetPosition or the position
        /// of a defended object.
        /// </summary>
        private Vector3 _current_target_pos;
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
        #endregion
        
        #region Properties
        /// <summary>
        /// Forwards to BaseAI's static value, which is shared by every AI type.
        /// </summary>
        public static new string ContentManagerName
        {
            get
            {
                return BaseAI.ContentManagerName;
            }
            set
            {
                BaseAI.ContentManagerName = value;
            }
        }
        #region Pool
        /// <summary>
        /// Pool slot for this instance.
        /// </summary>
        public int Index
        {
            get; set;
        }

        /// <summary>
        /// Pool in-use flag; Destroy checks it before handing the instance back.
        /// </summary>
        public bool Used
        {
            get;
            set;
        }
        #endregion
        #endregion
        
        /// <summary>
        /// Decides whether TargetPosition stays the destination, and how near a defended object
        /// must be to replace it.
        /// </summary>
        public float ShootRange = 13;
        public float WarningTime = 0.5f;
        public float ShootFrequency = 2.0f;
        /// <summary>
        /// Distance from the destination beyond which Evading ends and healing starts.
        /// </summary>
        public float HealingDistance = 15;
        public float FleeingDistance = 5;

        #region Methods
        public TankerAI (string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
        public TankerAI (string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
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
            // After base teardown, a used instance goes back to the factory pool.
            if (this.Used)
            {
                TankerAIFactory.MakeUnused(this, false);
            }
            CustomDestroy();
		}
		/// <summary>
		/// Resets the tuning and the public range fields, so values set on an earlier use of a
		/// pooled instance are overwritten.
		/// </summary>
		public override void PostInitialize()
		{
			base.PostInitialize();
            this.MaxSpeed = 5;
            MaxTurnSpeed = 0.05f;
            CircleDistance = 20;
            CircleRadius = 3;
            WanderTimeOut = 2;
            WanderingTurnSpeedCoeff = 0;
            WanderingTurnSpeedCoeffLim = 0;
            EMPDuration = 3;
        
            ShootRange = 13;
            WarningTime = 0.5f;
            ShootFrequency = 2.0f;
            HealingDistance = 15;
            FleeingDistance = 5;
        }
        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            
            // Zeroes position and rotation and then restores the saved values, leaving the entity
            // unchanged after the base call.
            base.AddToManagersBottomUp(layerToAddTo);
            float tempRotationX = RotationX;
            float tempRotationY = RotationY;
            float tempRotationZ = RotationZ;
            float tempX = this.X;
            float tempY = this.Y;
            float tempZ = this.Z;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            this.X = tempX;
            this.Y = tempY;
            this.Z = tempZ;
            this.RotationX = tempRotationX;
            this.RotationY = tempRotationY;
            this.RotationZ = tempRotationZ;
        
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        /// <summary>
        /// Runs its body once until UnloadStaticContent clears the flag. It registers the unload
        /// callback with the named content manager, but never with the global one.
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TankerAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Set the content manager for Texture mapped Model Methods
                bool bTextureRegistrationPresent = false;
                if (bTextureRegistrationPresent == true && (ContentManagerName != FlatRedBallServices.GlobalContentManager))
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TankerAIStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }


        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

		
        /// <summary>
        /// The switch has no cases, so every name returns null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch (memberName)
            {
            }
            return null;
		}
        #endregion
        
        #region Custom code here
        private void CustomInitialize() {
            // Called from AddToManagers, so each reuse starts in Chasing.
            _current_state = EnnemyState.Chasing;
        }

        private void CustomActivity() {
            // An inactive parent freezes the AI and leaves its velocity untouched. The parent must
            // be a BaseEnemy.
            if (!((BaseEnemy)this.Parent).IsActive)
            {
                return;
            }
            // EMPWonder handles movement until the EMP timer runs out.
            if (_current_state == EnnemyState.EMP)
            {
                EMPWonder();
                return;
            }
            float time = TimeManager.SecondDifference;
            float currentSpeed = 0.0f;
            _current_target_pos = this.TargetPosition;
            // A target within ShootRange, 13 units by default, stays the destination.
            if(Vector3.Distance(this.Position, _current_target_pos) - ShootRange < 0)
            {
                _current_target_pos = TargetPosition;
            }
            else
            {
                // Otherwise the first defended object within ShootRange in list order becomes the
                // destination, which is not necessarily the nearest one. If none qualifies, the
                // destination stays TargetPosition. The screen must be a GameplayScreen.
                GameplayScreen gps = (GameplayScreen)ScreenManager.CurrentScreen;
                //Trouver les plus proches servants
                for (int i = 0; i < gps.DestructibleObjectInstances.Count; i++)
                {
                    if (gps.DestructibleObjectInstances[i].ToBeDefended &&
                        Vector3.Distance(this.Position, gps.DestructibleObjectInstances[i].Position) - ShootRange < 0)
                    {
                        _current_target_pos = gps.DestructibleObjectInstances[i].Position;
                        break;
                    }
                }
            }
            
            switch (_current_state)
            {
                case EnnemyState.Evading:
                    // Distance is measured to the destination chosen above, while fleeing below
                    // moves away from TargetPosition.
                    if (Vector3.Distance(this.Position, _current_target_pos) > HealingDistance)
                    {
                        this._current_state = EnnemyState.Think;
                        TankerEnemy te = (TankerEnemy)this.Parent;
                        // Healing starts only if the parent has a model and is active; the state
                        // becomes Think either way. The parent must be a TankerEnemy.
                        if (te.Model != null && te.IsActive)
                        {
                            te.Model.CurrentSPGModel.EnableSelfIllumeMap(true);
                            te.StartHeal();
                        }
                    }
                    else
                    {
                        // The flee point lies 1 unit straight away from TargetPosition.
                        Vector3 direction = Position - TargetPosition;
                        direction.Normalize();
                        Vector3 target = Position + direction;
                        if(!WanderZone.IsPointInside(ref target))
                        {
                            // Crossing with UnitZ gives (dy, -dx, 0), the flee direction turned a
                            // quarter turn clockwise: fleeing along +X gives -Y. If that point
                            // also leaves the zone, the opposite side is used without a further
                            // check.
                            Vector3 rotated = Vector3.Cross(direction, Vector3.UnitZ);
                            target = Position + rotated;
                            if (!WanderZone.IsPointInside(ref target))
                            {
                                target = Position - rotated;
                            }
                        }
                        _orientation = NorroLor.SPG_MathUtils.TurnToFace(this.Position, target, _orientation, _max_turn_speed);
                        currentSpeed = MaxSpeed;
                    }
                    break;
                case EnnemyState.Think:
                        // Stands still; this switch has no transition out of Think.
                        currentSpeed = 0;
                    break;
                case EnnemyState.Chasing:
                    // Uses a fixed turn speed of 5.0 rather than MaxTurnSpeed.
                    _orientation = NorroLor.SPG_MathUtils.TurnToFace(this.Position, _current_target_pos, _orientation, 5.0f);
                    currentSpeed = MaxSpeed;
                    break;
                // Dodging leaves currentSpeed at 0, so the entity stops.
                case EnnemyState.Dodging:
                    break;
                
            }
            // Velocity is scaled by _slow_power; this block is skipped while in EMP.
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            this.Parent.XVelocity = _sight.X * currentSpeed * _slow_power;
            this.Parent.YVelocity = _sight.Y * currentSpeed * _slow_power;
            this.Parent.RotationZ = _orientation;
        }

        private void CustomDestroy()
        {


        }
        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }

        /// <summary>
        /// While _emp_timer is non-negative it counts down. Once it goes negative, the parent's EMP
        /// is deactivated and the state becomes Evading, so that branch runs on one frame only.
        /// </summary>
        public override void EMPWonder()
        {
            if (_emp_timer >= 0)
            {
                _emp_timer -= TimeManager.SecondDifference;
            }
            else
            {
                ((BaseEnemy)this.Parent).DesactivateEMP();
                this._current_state = EnnemyState.Evading;
            }
            // Jitters the heading by pi/16 either way with equal odds, giving a random walk at
            // half max speed that ignores _slow_power.
            if (FlatRedBallServices.Random.NextDouble() > 0.5)
            {
                this._orientation += (float)Math.PI / 16;
            }
            else
            {
                this._orientation -= (float)Math.PI / 16;
            }
            this._sight = new Vector2((float)Math.Cos(this._orientation), (float)Math.Sin(this._orientation));
            this.Parent.XVelocity = _sight.X * _max_speed / 2;
            this.Parent.YVelocity = _sight.Y * _max_speed / 2;
            this.Parent.RotationZ = _orientation;
        }
        #endregion
    }
}
