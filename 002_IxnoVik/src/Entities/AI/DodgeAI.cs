/*
 * Steers an enemy that chases its target and sidesteps when the target is firing toward it. Each
 * frame, Activity runs CustomActivity. It picks a state from the distance to TargetPosition and
 * the target's turret angle, then writes velocity and rotation onto Parent. PostInitialize sets
 * the tuning values. AddToManagers then runs CustomInitialize, which resets the state to Wander
 * and copies the dodge distance and hysteresis into working fields. The static load flags and
 * PlayerCanShoot are shared by every instance.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Color = System.Drawing.Color;
using Microsoft.Xna.Framework;
using IxnoVik;
using Microsoft.Xna.Framework.Storage;
using IxnoVik.Screens;
using IxnoVik.Entities;
using IxnoVik.Entities.AI;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.Enemies;

using NorroLor;



namespace IxnoVik.Entities.AI
{
	public class DodgeAI : BaseAI, FlatRedBall.Graphics.IDestroyable
	{
#region Static Fields and Methods
		// We cache off whether we have registered the unload method for the current content manager
		// so that we don't redudantly register it.
		private static object mLockObject = new object();
		/// <summary>
		/// Keeps a second load from registering the unload callback again; UnloadStaticContent
		/// clears it so the next load registers it anew.
		/// </summary>
		private static bool mHasRegisteredUnload = false;

		private static bool IsStaticContentLoaded = false;

		
		/// <summary>
		/// Shared by all instances and reset to false by every CustomInitialize; dodging can only
		/// start while it is true.
		/// </summary>
		public static bool PlayerCanShoot;
		
        /// <summary>
        /// Forwards to BaseAI's static property, so setting it here also changes the base class
        /// value.
        /// </summary>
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

		#endregion


		#region Entity Variables
		
		        
        /// <summary>
        /// Read only through _dodge_distance, which is copied in CustomInitialize, so later changes
        /// take effect on the next initialization.
        /// </summary>
        public float DodgeDistance = 10f;
        
        /// <summary>
        /// Added to the dodge distance in both range checks; with the defaults an enemy reacts when
        /// closer than 10 + 1 = 11 units.
        /// </summary>
        public float DodgeHysteresis = 1f;
        
        /// <summary>
        /// Used instead of the max speed while dodging, still scaled by _slow_power.
        /// </summary>
        public float DodgeSpeed = 15f;

				
		#endregion


		private float _dodge_distance;

        public DodgeAI(string contentManagerName) : 
                this(contentManagerName, true)
        {

        }


        public DodgeAI(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        

            
			
		}

		protected override void InitializeEntity(bool addToManagers)
		{

			LoadStaticContent(ContentManagerName);




			base.InitializeEntity(addToManagers);
		}


		/// <summary>
		/// CustomInitialize runs after the base adds the entity, so state is reset every time it is
		/// added to managers.
		/// </summary>
		public override void AddToManagers (Layer layerToAddTo)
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
            // Overrides the base defaults after base.PostInitialize; the dodge values repeat the
            // field initializers.
            this.MaxSpeed = 8f;
            this.MaxTurnSpeed = .5f;
            this.CircleDistance = 20f;
            this.CircleRadius = 3f;
            this.WanderTimeOut = 2f;
            this.WanderingTurnSpeedCoeff = .15f;
            this.WanderingTurnSpeedCoeffLim = .3f;
            this.DodgeDistance = 10f;
            this.DodgeHysteresis = 1f;
            this.DodgeSpeed = 15f;
            this.EMPDuration = 3f;
        }

        public override void AddToManagersBottomUp (Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            
            // Position and rotation are saved, zeroed and restored with nothing in between, so the
            // transform ends unchanged.
            float storeRotation = this.RotationX;
            float storeY = this.RotationY;
            float storeRotationZ = this.RotationZ;
            
            float storeX = this.X;
            float storeY1 = this.Y;
            float storeZ = this.Z;
            
            this.X = 0f;
            this.Y = 0f;
            this.Z = 0f;
            this.RotationX = 0f;
            this.RotationY = 0f;
            this.RotationZ = 0f;
            
            
            this.X = storeX;
            this.Y = storeY1;
            this.Z = storeZ;
            this.RotationX = storeRotation;
            this.RotationY = storeY;
            this.RotationZ = storeRotationZ;

            
        }
        
        public override void ConvertToManuallyUpdated ()
        {
            base.ConvertToManuallyUpdated();
            // Dependencies are updated first so the final position is current before the sprite
            // manager stops updating it.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }
		public static void LoadStaticContent (string contentManagerName)
        {
            // Set on every call, even when content is already loaded.
            ContentManagerName = contentManagerName;
           

			if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The unload callback is only registered for a non-global content manager.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        var contentManager = FlatRedBallServices.GetContentManagerByName(ContentManagerName);
                        contentManager.AddUnloadMethod("DodgeAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
			
				CustomLoadStaticContent(contentManagerName);
            }
        }


        public static void UnloadStaticContent ()
        {
            // Clears both flags so the next LoadStaticContent reloads and registers again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        
        
        
        
        
        private object GetMember (string memberName)
        {
            return null;
        }

        private void CustomInitialize()
        {
            _current_state = EnnemyState.Wander;
            _hysteresis = DodgeHysteresis;
            _dodge_distance = DodgeDistance;
            PlayerCanShoot = false;
            InitializeWander();
        }

        private void CustomActivity()
        {
            // Parent must be a BaseEnemy; an inactive parent gets no steering this frame.
            if (!(Parent as BaseEnemy).IsActive)
                return;
            // The EMP state uses its own wander routine and skips the steering below.
            if (_current_state == EnnemyState.EMP)
            {
                EMPWonder();
                return;
            }
            float fElapsedTime = TimeManager.SecondDifference;

            //Determination de l'etat du DodgeAI
            float dist_to_target = Vector3.Distance(Position, TargetPosition);
            Vector3 to_target = TargetPosition - Position;
            to_target.Normalize();
            // The turret angle is turned by pi. A dot below -0.25 means target_forward lies within
            // about 75.5 degrees of the line from the target to this enemy.
            double target_rotation = Target.TurretRotation - MathHelper.Pi;
            Vector3 target_forward = new Vector3((float)Math.Cos(target_rotation), (float)Math.Sin(target_rotation), 0);
            float dot = Vector3.Dot(to_target, target_forward);
            Vector3 dodge_target_position = TargetPosition;
            if (dist_to_target < (_dodge_distance + _hysteresis))
            {
                //Si le joueur vise directement le DodgeAI dans un petit cone
                if (PlayerCanShoot && Target.IsShooting && dot < -0.25)
                {
                    // ActiveDodge(true) is only called on a Chasing-to-Dodging change; coming from
                    // Wander the state switches without that call.
                    if (_current_state == EnnemyState.Chasing)
                        (Parent as DodgeEnemy).ActiveDodge(true);
                    _current_state = EnnemyState.Dodging;
                }
                else
                {
                    // ActiveDodge(false) fires only when leaving Dodging.
                    if (_current_state == EnnemyState.Dodging)
                        (Parent as DodgeEnemy).ActiveDodge(false);
                    _current_state = EnnemyState.Chasing;
                }
            }
            else
            {
                if (_current_state == EnnemyState.Dodging)
                    (Parent as DodgeEnemy).ActiveDodge(false);
                _current_state = EnnemyState.Chasing;				
				// Out of range: it still chases, but heads for the first ToBeDefended destructible
				// object within the same radius instead of the target.
				var screen = (GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen;				
				for (int i = 0; i < screen.DestructibleObjectInstances.Count; i++)
				{						
					if (screen.DestructibleObjectInstances[i].ToBeDefended && Vector3.Distance(Position, screen.DestructibleObjectInstances[i].Position) < (_dodge_distance + _hysteresis))
					{
						dodge_target_position = screen.DestructibleObjectInstances[i].Position;
						break;
					}				
				}
			}


            float speed = 0;
            
            if (_current_state == EnnemyState.Dodging)
            {
				speed = DodgeSpeed;
                // On calcul l orthogonal d une normal de dodge target par rapport a la direction du bullet
                Vector3 right = Vector3.Cross(to_target, target_forward);
                Vector3 orthc;
                if (right.Z > 0)
                    orthc = Vector3.Cross(target_forward, -Vector3.UnitZ);
                else
                    orthc = Vector3.Cross(target_forward, Vector3.UnitZ);

                Vector2 required_vector = new Vector2(orthc.X, orthc.Y);
                // Blends a fraction of 2 times the elapsed seconds per frame, about 0.033 at 60
                // fps. Mid-blend _sight is shorter than unit length, so the actual speed is below
                // DodgeSpeed.
                _sight.X = MathHelper.Lerp(_sight.X, required_vector.X, 2 * fElapsedTime);
                _sight.Y = MathHelper.Lerp(_sight.Y, required_vector.Y, 2 * fElapsedTime);
                float actualOrientation = (float)Math.Atan2(_sight.Y, _sight.X);
                _orientation = actualOrientation;
            }
            else
            {
                // Turns at a quarter of the max turn speed. _sight is rebuilt as a unit vector
                // from the new orientation.
                _orientation = SPG_MathUtils.TurnToFace(Position, dodge_target_position, _orientation, .25f * _max_turn_speed);
                
                speed = _max_speed;
                _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            }
            // _slow_power scales both velocity components.
            speed *= _slow_power;
            Parent.XVelocity = _sight.X * speed;
            Parent.YVelocity = _sight.Y * speed;
            Parent.RotationZ = _orientation;
			
			
			
        }

        private void CustomDestroy()
        {

        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }
	}
}
