/*
 * Steers a repair enemy to the most damaged object in the current room's ObjectToDestroy list and
 * restores that object's Life while standing within REPAIR_DISTANCE of it. CustomActivity runs
 * each frame as a state machine. Chasing moves toward the target, Reach stops and heals, Wander
 * takes over when no target exists, and EMP hands control to EMPWonder until its timer runs out.
 * SearchTarget runs at initialization and again whenever the target's Life drops below zero;
 * _no_target records that nothing was found. Every frame that passes through the switch ends by
 * writing the heading and speed into the Parent's velocity and rotation.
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
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.Enemies;

namespace IxnoVik.Entities.AI
{
	public class RepairAI : BaseAI, FlatRedBall.Graphics.IDestroyable
	{
        #region Fields
        /// <summary>
        /// Distance at which Chasing switches to Reach, and beyond which Reach returns to Chasing.
        /// </summary>
        static float REPAIR_DISTANCE = 2.5f;
        /// <summary>
        /// Life restored per second while in Reach, so 0.5 s restores 5.
        /// </summary>
        static float REPAIR_POWER = 10f;
        /// <summary>
        /// Null when no object was found, and only read while _no_target is false.
        /// </summary>
        private DestructibleObject _current_target;
        /// <summary>
        /// Set from the search result in CustomInitialize and again when a re-search finds nothing.
        /// Only CustomInitialize sets it back to false, so once it is true the repairer keeps
        /// wandering.
        /// </summary>
        private bool _no_target;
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
        #endregion
        

        
        #region Methods
        public RepairAI (string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
        public RepairAI (string contentManagerName, bool addToManagers) : 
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
            CustomDestroy();
		}
		/// <summary>
		/// Replaces the base movement tuning after base initialization.
		/// </summary>
		public override void PostInitialize()
		{
			base.PostInitialize();
            this.MaxSpeed = 5;
            MaxTurnSpeed = 0.2f;
            CircleDistance = 5;
            CircleRadius = 3;
            WanderTimeOut = 2;
            WanderingTurnSpeedCoeff = 0;
            WanderingTurnSpeedCoeffLim = 0;
            EMPDuration = 3;
        }
        /// <summary>
        /// Zeroes position and rotation and then restores the saved values, leaving the entity
        /// unchanged after the base call.
        /// </summary>
        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("RepairAIStaticUnload", UnloadStaticContent);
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
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("RepairAIStaticUnload", UnloadStaticContent);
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
        /// <summary>
        /// The search also sets the state to Chasing. If nothing is found, _no_target makes the
        /// first CustomActivity switch to Wander.
        /// </summary>
        private void CustomInitialize() {
            _no_target = false;
            SearchTarget();
            _no_target = _current_target == null;
            // Wandering is prepared whether or not a target exists, because Wander is the fallback
            // state.
            InitializeWander();

        }

        private void CustomActivity() {
            // An inactive parent freezes the AI: the state does not change and the velocity is
            // left untouched. The parent must be a BaseEnemy.
            if (!((BaseEnemy)this.Parent).IsActive)
            {
                return;
            }
            // EMPWonder moves the entity itself, and sets the state back to Chasing once its timer
            // runs out.
            if (_current_state == EnnemyState.EMP)
            {
                this.EMPWonder();
                return;
            }
            // The _no_target test comes first, so a null target is never read. A Life of exactly
            // zero does not trigger a new search.
            if (!_no_target && _current_target.Life < 0)
            {
                this.SearchTarget();
                if (_current_target == null)
                {
                    _no_target = true;
                }
            }
            if (_no_target)
            {
                // Overrides any other state, so a repairer without a target never chases or
                // repairs.
                this._current_state = EnnemyState.Wander;
            }
            float time = TimeManager.SecondDifference;
            float currentSpeed = 0.0f;
            switch (_current_state)
            {
                case EnnemyState.Wander:
                    Wander();
                    currentSpeed = _max_speed;
                    break;
                // Stands still, keeps facing the target and heals it, clamped to MaxLife. For
                // example, with MaxLife 100 and Life 98, a 0.5 s frame gives 103, which is stored
                // as 100.
                case EnnemyState.Reach:
                    currentSpeed = 0;
                    _orientation = NorroLor.SPG_MathUtils.TurnToFace(this.Position, _current_target.Position, _orientation, 5.0f);
                    _current_target.Life += TimeManager.SecondDifference * REPAIR_POWER;
                    if (_current_target.Life > _current_target.MaxLife)
                    {
                        _current_target.Life = _current_target.MaxLife;
                    }
                    // The target has moved out of range, so chasing resumes.
                    if (Vector3.Distance(this.Position, _current_target.Position) > REPAIR_DISTANCE)
                    {
                        _current_state = EnnemyState.Chasing;
                    }
                    break;
                case EnnemyState.Chasing:
                    // Within range the state flips to Reach, but on this frame the entity still
                    // moves at MaxSpeed.
                    if (Vector3.Distance(this.Position, _current_target.Position) <= REPAIR_DISTANCE)
                    {
                        this._current_state = EnnemyState.Reach;
                    }
                    // Uses a fixed turn speed of 5.0 rather than MaxTurnSpeed.
                    _orientation = NorroLor.SPG_MathUtils.TurnToFace(this.Position, _current_target.Position, _orientation, 5.0f);
                    currentSpeed = MaxSpeed;
                    break;
                // Caught leaves currentSpeed at 0, so the entity stops.
                case EnnemyState.Caught:
                    break;
                
            }
            // Velocity is scaled by _slow_power; this block is skipped while in EMP.
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            this.Parent.XVelocity = _sight.X * currentSpeed * _slow_power;
            this.Parent.YVelocity = _sight.Y * currentSpeed * _slow_power;
            this.Parent.RotationZ = _orientation;
        }

        private void CustomDestroy() {
            _current_target = null;
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }

        /// <summary>
        /// Sealed, so subclasses of RepairAI cannot replace it. While _emp_timer is non-negative it
        /// counts down. Once it goes negative, the state becomes Chasing and the next
        /// CustomActivity takes over, switching to Wander if there is no target.
        /// </summary>
        public sealed override void EMPWonder()
        {
            if (_emp_timer >= 0)
            {
                this._emp_timer -= TimeManager.SecondDifference;
            }
            else
            {
                this._current_state = EnnemyState.Chasing;
            }
            // Each frame jitters the heading by pi/16, or 11.25 degrees, either way with equal
            // odds. This gives a random walk at half max speed that ignores _slow_power.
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

        //Trouve la cible la plus morte
        private void SearchTarget()
        {
            // Picks the object with the lowest Life, keeping the first one found on ties; an empty
            // list leaves the target null. The state is set to Chasing even when nothing is found.
            _current_target = null;
            // Starting bound for the search; an object whose Life is at or above it is never
            // chosen.
            float lowestLife = 100000000;
            _current_state = EnnemyState.Chasing;
            // The current screen must be a GameplayScreen, or this cast throws.
            IxnoVik.Screens.GameplayScreen gls = (IxnoVik.Screens.GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen;
            for (int i = 0; i < gls.RoomWaves.ObjectToDestroy.Count; i ++ )
            {
                if(gls.RoomWaves.ObjectToDestroy[i].Life < lowestLife)
                {
                    _current_target = gls.RoomWaves.ObjectToDestroy[i];
                    lowestLife = gls.RoomWaves.ObjectToDestroy[i].Life;
                }
            }
        }
        #endregion
    }
}
