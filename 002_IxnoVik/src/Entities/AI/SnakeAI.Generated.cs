/*
 * Steers a parent enemy in a zigzag wander. Every half to one second it picks a new heading swung
 * 120 to 165 degrees toward alternating sides. When a one-unit probe in that direction falls
 * outside WanderZone it tries other headings, then eases the orientation toward the chosen one and
 * drives the parent's velocity and rotation from it. Activity runs the base update and then
 * CustomActivity, which skips movement while the parent is inactive, hands over to EMPWonder in
 * the EMP state, and otherwise calls WanderSnake before applying the slow factor. Static loading
 * only registers an unload callback that clears the load flags.
 */
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.AI
{
	public class SnakeAI : BaseAI, FlatRedBall.Graphics.IDestroyable
	{
        /// <summary>
        /// WanderHysteresis is used as extra seconds on the re-plan timer, and TurnAngleHysteresis as
        /// extra degrees on the turn angle. The two angle fields are in degrees.
        /// </summary>
        public float WanderHysteresis = 0.5f;
        public float MinTurnAngle = 120;
        public float TurnAngleHysteresis = 45;
        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Reads and writes go straight to BaseAI's static name, so a set here changes the
            // value for every class that reads that base property.
            get
            {
                return BaseAI.ContentManagerName;
            }
            set
            {
                BaseAI.ContentManagerName = value;
            }
        }

        /// <summary>
        /// Guards the unload registration in LoadStaticContent; these flags are static, so one load
        /// serves every SnakeAI until UnloadStaticContent clears them.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
		
        public SnakeAI(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public SnakeAI(string contentManagerName, bool addToManagers) :
            base (contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
		
        protected override void InitializeEntity(bool addToManagers)
        {
			// Called on every construction, but the static load does its work only once until
			// UnloadStaticContent clears the flag.
			LoadStaticContent(ContentManagerName);
			base.InitializeEntity(addToManagers);
			
        }

        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // CustomInitialize runs after the base add, so the wander state and turn side are
            // reset each time the AI enters the managers.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }
		
		
        public override void Activity()
        {
            // We do this first so that any Activity code gets called before
            // we do things like assign acceleration and velocity
            base.Activity();

            // Not Generated SpriteCodes
			CustomActivity();
            // End Not Generated SpriteCodes
		}
		
        public override void Destroy()
        {
            base.Destroy();
            // End Not Generated SpriteCodes
            CustomDestroy();
		
        }


        // Generated Methods
        
        public override void PostInitialize ()
        {
            // Values are assigned after base initialization and override whatever it set; the last
            // three fill this class's fields, giving a replan delay of 0.5 s plus up to 0.5 s and
            // a turn of 120° plus up to 45°.
            base.PostInitialize ();
            this.MaxSpeed=6F;
			this.MaxTurnSpeed=5F;
			this.CircleDistance=10F;
			this.CircleRadius=3F;
			this.WanderTimeOut=0.5F;
			this.WanderingTurnSpeedCoeff=0.15F;
			this.WanderingTurnSpeedCoeffLim=0.3F;
			this.EMPDuration=3F;
			this.WanderHysteresis=0.5F;
			this.MinTurnAngle=120F;
			this.TurnAngleHysteresis=45F;
        } // PostInitialize
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            // Position and rotation are saved, zeroed and restored with nothing in between, so the
            // object ends where it started.
            float originalRotationX = RotationX;
            float originalRotationY = RotationY;
            float originalRotationZ = RotationZ;

            float originalX = X;
            float originalY = Y;
            float originalZ = Z;

            X = 0f;
            Y = 0f;
            Z = 0f;

            RotationX = 0f;
            RotationY = 0f;
            RotationZ = 0f;

            X = originalX;
            Y = originalY;
            Z = originalZ;
            RotationX = originalRotationX;
            RotationY = originalRotationY;
            RotationZ = originalRotationZ;
        }


        public override void ConvertToManuallyUpdated ()
        {
            base.ConvertToManuallyUpdated();
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static new void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // Only the first call after a load or unload gets past this check; later calls just
            // update ContentManagerName.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No callback is registered when the global content manager is used, and
                    // mHasRegisteredUnload stops a second registration.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SnakeAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
				
                CustomLoadStaticContent(contentManagerName);
            }
        }


        public static void UnloadStaticContent() 
        {
            // Runs as the content manager's unload callback; clearing both flags lets the next
            // LoadStaticContent load and register again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        private object GetMember(string memberName)
        {
            // The switch has no cases, so this returns null for every name.
            switch(memberName)
            {
            }
            return null;
        }

        // End Generated Methods

        #region Methods

        // Generated Method

        bool _side;

        private void CustomInitialize()
        {
            //-------------- Initialize variables ------------------
            _current_state = EnnemyState.Wander;
            // With _side true, the first planned turn adds the turn angle to the orientation.
            _side = true;
            //------------------------------------------------------
        }
        private void CustomActivity()
        {
            // Parent must be a BaseEnemy or the cast throws; while it is inactive, the parent's
            // velocity and rotation stay as they were.
            if (!((IxnoVik.Entities.Enemies.BaseEnemy)Parent).IsActive)
                return;

            // In the EMP state, wandering is skipped for the frame and EMPWonder takes over.
            if (_current_state == EnnemyState.EMP)
            {
                EMPWonder();
                return;
            }

            WanderSnake(FlatRedBall.TimeManager.SecondDifference);
            // WanderSnake has already set full-speed velocity; these lines run after it and scale
            // by _slow_power, so the slowed values stand for the frame. For example, _max_speed 6,
            // _slow_power 0.5 and heading 0 give an XVelocity of 3.
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            Parent.XVelocity = _sight.X * _max_speed * _slow_power;
            Parent.YVelocity = _sight.Y * _max_speed * _slow_power;
            Parent.RotationZ = _orientation;
        }

        void WanderSnake(float delta_time)
        {
            // The timer counts down by frame time, and a new heading is planned only once it drops
            // below zero.
            _wander_timer -= delta_time;

            Vector3 wander_vector = Vector3.Zero;

            if (_wander_timer < 0f)
            {
                // The next replan comes in WanderTimeOut plus a random share of WanderHysteresis;
                // with 0.5 and 0.5 that is 0.5 to 1.0 s.
                _wander_timer = WanderTimeOut + (float)FlatRedBallServices.Random.NextDouble() * WanderHysteresis;
                // Converts the turn of MinTurnAngle plus up to TurnAngleHysteresis into radians;
                // with 120 and 45 that is about 2.09 to 2.88.
                float turn_angle = MathHelper.ToRadians(MinTurnAngle) + (float)FlatRedBallServices.Random.NextDouble() * MathHelper.ToRadians(TurnAngleHysteresis);
                float sense_angle = _orientation + (_side ? turn_angle : -turn_angle);
                // Places a probe point one unit from the current position along the candidate
                // heading; only whether it lies inside WanderZone matters.
                wander_vector = Position + 1f * new Vector3((float)Math.Cos(sense_angle), (float)Math.Sin(sense_angle), 0);

                if (!WanderZone.IsPointInside(ref wander_vector))
                {
                    // First fallback is the candidate rotated a quarter turn counterclockwise.
                    sense_angle += MathHelper.PiOver2;
                    wander_vector = Position + 1f * new Vector3((float)Math.Cos(sense_angle), (float)Math.Sin(sense_angle), 0);
                    if (!WanderZone.IsPointInside(ref wander_vector))
                    {
                        // Second fallback is a quarter turn clockwise from the original candidate,
                        // which is half a turn back from the first fallback.
                        sense_angle -= MathHelper.Pi;
                        wander_vector = Position + 1f * new Vector3((float)Math.Cos(sense_angle), (float)Math.Sin(sense_angle), 0);
                        if (!WanderZone.IsPointInside(ref wander_vector))
                        {
                            // Third fallback mirrors the turn to the other side; the toggle below
                            // then flips _side back, so the next plan starts on the same side this
                            // one did.
                            _side = !_side;

                            sense_angle = _orientation + (_side ? turn_angle : -turn_angle);
                            wander_vector = Position + 1f * new Vector3((float)Math.Cos(sense_angle), (float)Math.Sin(sense_angle), 0);

                            if (!WanderZone.IsPointInside(ref wander_vector))
                            {
                                // As a last resort the AI heads straight for WanderZone's
                                // position, with no probe.
                                sense_angle = (float)Math.Atan2(WanderZone.Y - Y, WanderZone.X - X);
                            }
                        }
                    }
                }

                // Toggling on every plan makes consecutive turns alternate sides, which produces
                // the zigzag.
                _side = !_side;
                _wanted_orient = sense_angle;
            }

            // Each frame the orientation moves a fixed fraction of the gap to the target angle.
            // With _max_turn_speed 5 at 1/60 s that is about 8%, and the angles are interpolated
            // as plain radian values.
            _orientation = MathHelper.Lerp(_orientation, _wanted_orient, _max_turn_speed * delta_time);

            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            Parent.XVelocity = _sight.X * _max_speed;
            Parent.YVelocity = _sight.Y * _max_speed;
            Parent.RotationZ = _orientation;
        }
        // Generated Method
        private void CustomDestroy()
        {


        }
        // Generated Method
        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }

        #endregion

    }
}
