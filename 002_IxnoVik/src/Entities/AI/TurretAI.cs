using System;
using System.Linq;
using IxnoVik.Entities.Enemies;
using IxnoVik.Screens;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Splines;
using NorroLor;
using IxnoVik.Entities.Decor;

namespace IxnoVik.Entities.AI
{
	/// <summary>
	/// A Turret is a fixed robot installed by human structures as part of their defense system.
	/// They start activating (i.e being allowed to shoot) as soon as they detect a target,
	/// and go back to a deactivated state sometime after losing track of it.
	/// When hit by an EMPExplosion, a Turret's AI will be desactivated, and the only way to trigger activation again 
	/// is to wait for its EMP timer to run out.
	/// </summary>
    public class TurretAI : BaseAI, FlatRedBall.Graphics.IDestroyable
    {
        #region Fields
		private static Object mLockObject = new Object();
		private static Boolean mHasRegisteredUnload = false;
		
        static bool IsStaticContentLoaded = false;

		private Vector3 _current_target_pos; //where to look and shoot
        private float _shoot_timer; //the time between two shoot (second)
		
		#region Spline fields
		private Spline _spline; //the spline that the turret must follow
		private Boolean _colliding; //is that entity colliding with another one
		private float _spline_timer; //the time spent on the spline (second)
		#endregion
        #endregion

        #region Properties

		#region Outside direct use fields
        public static string ContentManagerName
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

        public float ShootingRange = 9f; //the distance of shooting (tile)
        public float ShootFrequency = 1f; //the time between two shoot (second)
        public float AwakenTime = 5f; //the time the turret stays awaken (second)
		#endregion
		
		#region Spline related fields
		public Boolean Colliding
        {
            get
            {
                return _colliding;
            }
            set
            {
                _colliding = value;
            }
        }

        public float SplineTime
        {
            get
            {
                return _spline_timer;
            }
        }
		#endregion
		#endregion
		
        #region Constructor
        public TurretAI(string contentManagerName) : this(contentManagerName, true)
        {
        }

        public TurretAI(string contentManagerName, bool addToManagers) : base(contentManagerName, addToManagers) //call the base entity initializer
        {
            ContentManagerName = contentManagerName;
        }
        #endregion

        #region Methods
        protected override void InitializeEntity(bool addToManagers) //execute parent method
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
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

        public override void PostInitialize()
        {
            base.PostInitialize();

			// These override any values set on the fields before PostInitialize runs.
			MaxSpeed = 20;
            MaxTurnSpeed = 0.5f;
            CircleDistance = 20;
            CircleRadius = 3;
            WanderTimeOut = 2.0f;
            WanderingTurnSpeedCoeff = 0;
            WanderingTurnSpeedCoeffLim = 0;
            EMPDuration = 3.0f;
			ShootingRange = 9f;
			ShootFrequency = 1f;
			AwakenTime = 5f;
        }

		#region Generated Methods
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            float oldRotationX = this.RotationX;
            float oldRotationY = this.RotationY;
            float oldRotationZ = this.RotationZ;

            float oldX = this.X;
            float oldY = this.Y;
            float oldZ = this.Z;
            
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            
            this.X = oldX;
            this.Y = oldY;
            this.Z = oldZ;

            
            this.RotationX = oldRotationX;
            this.RotationY = oldRotationY;
            this.RotationZ = oldRotationZ;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();

            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The unload hook clears both flags so content loads again. It is registered
                    // at most once per load cycle and never on the global content manager.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TurretAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool registerUnload = false;
                if (registerUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TurretAIStaticUnload", UnloadStaticContent);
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
        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }

		#endregion
		
		#region Emit Time Properties
		#endregion
		#endregion
		
		#region Custom methods
        private void CustomInitialize()
        {
            // ShootFrequency and AwakenTime are read here and at each later reset. A change to
            // them takes effect only when the timers are next reset.
            _shoot_timer = ShootFrequency;
            _spline_timer = 0;
            _colliding = false;

            _current_state = EnnemyState.Wander;
            _wander_timer = AwakenTime;
            return;
        }

        public void LoadSpline(string name) //load a spline from the available splines in the gameplay screen
		{
			// The current screen must be a GameplayScreen; the cast throws otherwise.
			GameplayScreen current_screen = (IxnoVik.Screens.GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen;;
			
            // The spline clock is not reset here, so a spline loaded mid-run is followed from the
            // time already spent.
            _spline = current_screen.SplineList.FindByName(name); //load the spline
            _spline.CalculateVelocities(); //calculate is speed at all positions
            _spline.CalculateAccelerations(); //calculate it's acceleration at all positions
        }
		
        private void CustomActivity()
        {
            //cancel all actions if the parent entity is disabled
            if (!((BaseEnemy)Parent).IsActive)
            {
                return;
            }

            //not allowed to do anything but EMPWAWA
            if (_current_state == EnnemyState.EMP)
            {
                EMPWonder();
                return;
            }

            GameplayScreen current_screen = (IxnoVik.Screens.GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen;

            //look for a valid target
            bool target_found = false;
            // The default target wins whenever it is within ShootingRange, ties included, since
            // only a greater distance rejects it. Otherwise the first ToBeDefended object in list
            // order that is strictly closer than ShootingRange is taken.
            _current_target_pos = TargetPosition;

            //look first for the default target, and then for anything in the destructible objects list within range
            if (Vector3.Distance(Position, _current_target_pos) > ShootingRange)
            {
                for (int i = 0; i < current_screen.DestructibleObjectInstances.Count; i++)
                {
                    if (current_screen.DestructibleObjectInstances[i].ToBeDefended && Vector3.Distance(current_screen.DestructibleObjectInstances[i].Position, Position) < ShootingRange)
                    {
                        _current_target_pos = current_screen.DestructibleObjectInstances[i].Position;
                        target_found = true;
                        break;
                    }
                }
            }
            else
            {
                target_found = true;
            }

            //do NOT shoot during the start Intro
            target_found = target_found && !current_screen.IsInIntro;

            //how much much time has passed  since the last frame
            float dTime = FlatRedBall.TimeManager.SecondDifference;
            
            //SWITCH current state, Wander or Chasing (which contains target_found checking)
            switch (_current_state)
            {
                
                // the turret wanders slowly around
                case EnnemyState.Wander:

                    //rotate of a fixed amount (see BaseAI)
                    _orientation = (_orientation + _max_turn_speed * FlatRedBall.TimeManager.SecondDifference) % MathHelper.TwoPi;
                    Parent.RotationZ = _orientation;

                    //transition to Chasing when target detected
                    if (target_found)
                    {
                        _current_state = EnnemyState.Chasing;
                        _wander_timer = AwakenTime;
                        // The first shot comes one full interval after waking, not at once. With
                        // ShootFrequency 1 and _slow_power 0.5 the interval is 2 seconds; a
                        // _slow_power of zero gives an infinite interval, so the turret never
                        // shoots.
                        _shoot_timer = ShootFrequency / _slow_power;
                    }

                    break;



                // the turret is awake: it turns to aim at the target
                // and shoots whenever its shooting timer runs out
                case EnnemyState.Chasing:

                    //rotate to face the target
                    _orientation = SPG_MathUtils.TurnToFace(Position, _current_target_pos, _orientation, 5f);
                    Parent.RotationZ = _orientation;

                    //count down the shooting timer
                    if (_shoot_timer > 0)
                        _shoot_timer -= dTime; //decrease shoot timer

                    // The shoot timer keeps counting down while the target is lost. A target found
                    // again before the turret falls asleep is therefore shot at on that same
                    // frame.
                    if (target_found)
                    {
                        // Each frame with a target restarts the sleep countdown, so the turret
                        // returns to Wander only after AwakenTime seconds in a row without one.
                        // Frames during the intro count as having no target.
                        _wander_timer = AwakenTime;

                        //it's time to shoot
                        if ((_shoot_timer <= 0))
                        {
                            ((BaseEnemy)Parent).Shoot();
                            _shoot_timer = ShootFrequency / _slow_power; //reset shoot timer
                        }
                    }
                    else
                    {
                        //transition back to wandering
                        _wander_timer -= dTime;
                        if (_wander_timer <= 0)
                        {
                            _current_state = EnnemyState.Wander;
                            _shoot_timer = ShootFrequency / _slow_power;
                        }
                    }
                    break;
            }

            //is it allowed to move
            if (_spline != null)
            {
                //update the spline movement
                if (!_colliding)
                {
                    // The spline clock stands still on any frame the entity is flagged as
                    // colliding. The flag is cleared at the end of every Activity, so a collision
                    // has to be reported again each frame to keep the turret stopped.
                    _spline_timer += FlatRedBall.TimeManager.SecondDifference;
                }

                if (_spline_timer < _spline.Duration)
                {
                    Parent.Position = _spline.GetPositionAtTime(_spline_timer);
                }
                else
                {
                    // Past the end, the turret is held at a point just before Duration instead of
                    // sampling at or beyond it.
                    Parent.Position = _spline.GetPositionAtTime(_spline.Duration - 0.01f);
                }
            }

            _colliding = false; //update the collision status

        }

        private void CustomDestroy()
        {
        }

        public override void EMPWonder()
        {
            //countdown the timer
            if (_emp_timer >= 0)
            {
                // The EMP ends on the first frame after the timer has gone below zero.
                _emp_timer -= FlatRedBall.TimeManager.SecondDifference;
            }
            else //end of the emp, back into wander mode
            {
                ((BaseEnemy)Parent).DesactivateEMP();
                // The wander and shoot timers keep their values from before the EMP.
                _current_state = EnnemyState.Wander;
            }

            //update the spline movement
            if (_spline != null)
            {
                // The spline clock is not advanced during the EMP, so the turret stays where it
                // was hit.
                Parent.Position = _spline.GetPositionAtTime(_spline_timer);
            }

			//spinning around (because he can't see anything with the EMP anyway)
            Parent.RotationZ = (Parent.RotationZ + _max_turn_speed * 2 * FlatRedBall.TimeManager.SecondDifference) % MathHelper.TwoPi;
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
		#endregion
    }
}
