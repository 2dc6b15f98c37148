using System;
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.AI
{
	/// <summary>
	/// A SpaceInvader is a basic flying robot, controled in a very simpliest manner :
	/// He steadily goes downward, and move sideway at regular intervals.
	/// Therefore, it consists of an alterning pattern of an 'L' rotated of 90° each time.
	/// If the SpaceInvader is hit by an EMPExplosion, he will then stop on the spot and wait for its EMP timer to time out.
	/// </summary>
    public class SpaceInvaderAI : BaseAI, FlatRedBall.Graphics.IDestroyable
    {
        #region Fields
		private static Object mLockObject = new Object();
		private static Boolean mHasRegisteredUnload = false;
		
        static bool IsStaticContentLoaded = false;

		/// <summary>
		/// Static, so one value is shared by every invader, including ones created later. A value
		/// of zero freezes them all, because both speed and step time scale by it.
		/// </summary>
		private static float _modifier = 1f; //modifier on the time speed, used as general difficulty modifier
		
		//intern fields only
		private float _movement_timer; //a countdown for each step in the invader's path.

        private SI_Direction _current_direction; //enum storing the current pseudo-direction.

        private enum SI_Direction { DownR = 0, DownL, Right, Left, Nb };
        
        #endregion

        #region Properties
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
		#region Outside direct use fields
        public static float Modifier //sets the multiplier of the movement timer: static to affect every EI, even those who are not yet created
        {
            get
            {
                return _modifier;
            }
            set
            {
                _modifier = value;
            }
        }

        public float DownTime = 0.5f; // the time spent going down in seconds.

        public float SideTime = 1.2f; // the time spent going one side in seconds.
		
        #endregion
		#endregion
		
        #region Constructor
        public SpaceInvaderAI(string contentManagerName) : this(contentManagerName, true)
        {
        }

        public SpaceInvaderAI(string contentManagerName, bool addToManagers) : base(contentManagerName, addToManagers) //call the base entity initializer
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
            MaxSpeed = 2;
            MaxTurnSpeed = 0.5f;
            CircleDistance = 20;
            CircleRadius = 3;
            WanderTimeOut = 2.0f;
            WanderingTurnSpeedCoeff = 0;
            WanderingTurnSpeedCoeffLim = 0;
            EMPDuration = 3.0f;
			
			DownTime = 0.5f;
			SideTime = 1.2f;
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
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SpaceInvaderAIStaticUnload", UnloadStaticContent);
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
                            FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SpaceInvaderAIStaticUnload", UnloadStaticContent);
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
            _current_state = EnnemyState.Wander;

            // our SpaceInvader's movement starts with a downward movement
            _movement_timer = DownTime;
            // The first step goes down and is followed by a move to the right.
            _current_direction = SI_Direction.DownR;

            return;
        }
		
        private void CustomActivity()
        {
            //cancel all actions if the parent entity is disabled
            if (!((IxnoVik.Entities.Enemies.BaseEnemy)Parent).IsActive)
            {
                return;
            }

            //not allowed to do anything but EMPWAWA
            if (_current_state == EnnemyState.EMP)
            {
                EMPWonder();
                return;
            }
			
			//how much much time has passed  since the last frame
            float dTime = FlatRedBall.TimeManager.SecondDifference * _modifier;

            //Define the orientation depending on the current movement step
            switch (_current_direction)
            {
                // DownR and DownL both move straight down; the letter only records which side step
                // comes next.
                case SI_Direction.DownR: 
                    Parent.XVelocity = 0;
                    // Speed and the step timer are both scaled by Modifier, so each step covers
                    // the same distance at any Modifier. With a _max_speed of 2, a down step
                    // covers 2 × 0.5 = 1 unit and a side step 2 × 1.2 = 2.4 units; at Modifier 2
                    // the steps just take half as long.
                    Parent.YVelocity = -_max_speed * _modifier;
                    break;
                case SI_Direction.DownL:
                    Parent.XVelocity = 0; 
                    Parent.YVelocity = -_max_speed * _modifier; 
                    break;
                case SI_Direction.Left: 
                    Parent.YVelocity = 0;
                    Parent.XVelocity = -_max_speed * _modifier;
                    break;
                case SI_Direction.Right: 
                    Parent.YVelocity = 0; 
                    Parent.XVelocity = _max_speed * _modifier; 
                    break;
            }
			
 			//orientation must point downward
            Parent.RotationZ = -MathHelper.PiOver2;

            //Do NOT forget to update the step timer
            _movement_timer -= dTime;

            //If the step timer is over, we must define a new direction
            if (_movement_timer < 0)
            {
                // Any overshoot below zero is dropped, since NextDirection sets a full step time.
                // The new velocity takes effect next frame, because velocities are set before the
                // timer is checked.
                NextDirection();
            }
        }
		
        private void CustomDestroy()
        {
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
		
        /// <summary>
        /// The next step in our movement pattern.
        /// </summary>
        private void NextDirection()
        {
            //the direction refers to a pseudo direction, where we describe the next move
            switch (_current_direction)
            {
                // The cycle is DownR, Right, DownL, Left, then back to DownR. That gives down,
                // right, down, left: a zigzag that drifts downward with no net sideways movement.
                case SI_Direction.DownR:
                    _current_direction = SI_Direction.Right;
                    _movement_timer = SideTime;
                    break;
                case SI_Direction.DownL:
                    _current_direction = SI_Direction.Left;
                    _movement_timer = SideTime;
                    break;
                case SI_Direction.Left:
                    _current_direction = SI_Direction.DownR;
                    _movement_timer = DownTime;
                    break;
                case SI_Direction.Right:
                    _current_direction = SI_Direction.DownL;
                    _movement_timer = DownTime;
                    break;
            }
        }

        public override void EMPWonder()
        {
            //countdown the timer
            if (_emp_timer >= 0)
            {
                // The EMP timer is not scaled by Modifier, so a stun lasts the same real time at
                // any difficulty. It ends on the first frame after the timer has gone below zero.
                _emp_timer -= FlatRedBall.TimeManager.SecondDifference;
            }
            else //end of the emp, back into wander mode
            {
                ((IxnoVik.Entities.Enemies.BaseEnemy)Parent).DesactivateEMP();
                // The step direction and movement timer resume where they stopped before the EMP.
                _current_state = EnnemyState.Wander;
            }

            // Velocities are zeroed every frame so the invader stays put while stunned.
            Parent.XVelocity = 0;
            Parent.YVelocity = 0;
        }
		#endregion
    }
}
