/*
 * Drives a turret that stays sunk below the floor and rises to fire when its target comes close.
 * Each frame Activity runs the base behaviour and then CustomActivity. CustomActivity moves the
 * parent entity's Z between -2.5 (hidden) and 0.1 (raised). Only once the turret is fully raised
 * does it turn toward the target and fire through the parent BaseEnemy on a reload timer. The
 * parent must be a BaseEnemy, since it is cast to one for loot mode, shooting and ending EMP.
 * During EMP the spin in EMPWonder replaces all of this, and CustomInitialize, run through
 * AddToManagers, must come before the first frame.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using NorroLor;
using IxnoVik.Screens;
using IxnoVik.Entities;
using IxnoVik.Entities.Enemies;

namespace IxnoVik.Entities.AI
{
    public class HidingTurretAI : BaseAI, IDestroyable
    {
        public float ShootFrequency = 1f;          // temps entre chaque tir en seconde
        public float ShootingRange = 9f;           // distance à laquelle on commence à tirer à partir du centre de la turret sur x , y
        public float HidingSpeed = 5f;             // vélocité d'apparition

        /// <summary>
        /// Copy of TargetPosition taken once per frame, so the range test and the aim use the same
        /// point.
        /// </summary>
        private Vector3 _current_target_pos;

        /// <summary>
        /// Seconds left before the next shot. It counts down only on frames where the turret is
        /// fully raised, so a partly spent reload carries over when it hides and comes back.
        /// </summary>
        private float _shoot_timer;                // permet de gérer le tir

        /// <summary>
        /// Armed when the turret reaches either end of its travel. The next frame spent rising
        /// plays the rise sound once and clears it, so the sound marks the start of each emergence
        /// instead of playing every frame.
        /// </summary>
        private bool _play_sound;                  // lors de la transition du state hidden pour savoir quoi faire

        private static object mLockObject = new object();
        /// <summary>
        /// Set once an unload callback is registered with the named content manager, so repeated
        /// loads do not register it twice; UnloadStaticContent clears it again.
        /// </summary>
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        // Properties

        public static String ContentManagerName
        {
            // Forwards to the static name on BaseAI, so every AI type reading this property shares
            // one value, and setting it here changes it for all of them.
            get
            {
                return BaseAI.ContentManagerName;
            }
            set
            {
                BaseAI.ContentManagerName = value;
            }
        }
        // Constructor

        public HidingTurretAI(string contentManagerName) : this(contentManagerName, true)
        {
        }
        public HidingTurretAI(string contentManagerName, bool addToManagers) : base(contentManagerName, addToManagers)
        {
            // filled in by CodeGen
            ContentManagerName = contentManagerName;
        }

        // Methods

        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content is loaded before base initialization, using the name the constructor
            // stored.
            LoadStaticContent(ContentManagerName);

            

            base.InitializeEntity(addToManagers);
        }

        /// <summary>
        /// CustomInitialize runs after the base has added the entity, so the shoot timer and Wander
        /// state are set before any Activity call.
        /// </summary>
        public override void AddToManagers(Layer layerToAddTo)
        {
            this.LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);

            CustomInitialize();
        }
        public override void Activity ()
{

			
			
			base.Activity();
			
			CustomActivity();
}
		
		public override void Destroy ()
		{

			base.Destroy();
			
			
			CustomDestroy();
		}

        /// <summary>
        /// Tuning values are assigned after base.PostInitialize so they replace whatever the base
        /// set; the last three repeat the field initializers.
        /// </summary>
        public override void PostInitialize ()
		{
            base.PostInitialize();

            this.MaxSpeed = 20f;
            this.MaxTurnSpeed = 0.5f;
            this.CircleDistance = 20f;
            this.CircleRadius = 3f;
            this.WanderTimeOut = 2f;
            this.WanderingTurnSpeedCoeff = 0f;
            this.WanderingTurnSpeedCoeffLim = 0f;
            this.EMPDuration = 3f;
            this.ShootFrequency = 1f;
            this.ShootingRange = 9f;
            this.HidingSpeed = 5f;
		}
        public override void AddToManagersBottomUp (Layer layerToAddTo)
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

        public override void ConvertToManuallyUpdated ()
		{

			
			base.ConvertToManuallyUpdated();
			
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}
        public static void LoadStaticContent (string contentManagerName)
{

			ContentManagerName = contentManagerName;

			// The loaded flag is raised before the lock, so a second call skips everything. Only
			// the unload registration is guarded by mLockObject, and it is skipped for the global
			// content manager.
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;

				#region From file
				lock (mLockObject)
				{
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("HidingTurretAIStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				#endregion

				CustomLoadStaticContent(contentManagerName);
			}

}
		/// <summary>
		/// Clearing both flags lets the next LoadStaticContent run again and register a fresh
		/// unload callback.
		/// </summary>
		public static void UnloadStaticContent ()
{
			IsStaticContentLoaded = false;

			mHasRegisteredUnload = false;
		}
		
private object GetMember (string memberName)
{
            return null;
}

private void CustomInitialize ()
{
            this._shoot_timer = this.ShootFrequency;
            this._current_state = EnnemyState.Wander;

            this._play_sound = false;
}

private void CustomActivity ()
{
            // In loot mode the turret does nothing at all, neither moving nor turning.
            if (((BaseEnemy)this.Parent).CurrentMode == BaseEnemy.EnemyMode.Loot)
                return;

			// During EMP the spin in EMPWonder replaces all movement and shooting until the EMP
			// timer runs out.
			if (_current_state == EnnemyState.EMP)
            {
				EMPWonder();
                return;
            }
            

            float dt = TimeManager.SecondDifference;

            bool is_shooting = false;

            this._current_target_pos = this.TargetPosition;

            // le player s'aproche on sors et on tir 
            if(Vector3.Distance(Position, _current_target_pos) < ShootingRange)
            {
                if(Parent.Z < 0.1f)
                {
                    // Rises at HidingSpeed scaled by the slow factor. With speed 5, a 0.016 s
                    // frame and no slow, Z climbs 0.08 per frame, so the 2.6 units from -2.5 to
                    // 0.1 take about 0.52 s.
                    Parent.Z += (HidingSpeed * dt * _slow_power);
                    is_shooting = false;

                    if (_play_sound)
                    {
                        // The emitter takes the turret's X and Y as its X and Z, with height 0.
                        SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                        SP_Game.AudioManager.Play3DSound("Ennemy_Turrret_Rise_01");
                        _play_sound = false;
                    }
                }
                else
                {
                    // Snaps to the top, removing any overshoot from the last step; only from this
                    // frame on does the turret aim and fire.
                    Parent.Z = 0.1f;
                    is_shooting = true;
                    _play_sound = true;
                }
            }
            // le player s'éloigne on rentre et on tire pas 
            else
            {
                if(Parent.Z > -2.5f)
                {
                    Parent.Z -= (HidingSpeed * dt * _slow_power);
                }
                else
                {
                    // Clamped at the bottom; reaching it arms the rise sound for the next
                    // emergence.
                    Parent.Z = -2.5f;
                    _play_sound = true;
                }
                is_shooting = false;
            }

            // gérer le tir de la turret (qui peut arrêter de tirer, mais on cesse de se reloader) !
            if (is_shooting && _shoot_timer > 0f)
                _shoot_timer -= dt;

            // gérer le choix de l'orientation 
            if (is_shooting)
                this._orientation = SPG_MathUtils.TurnToFace(this.Position, this._current_target_pos, this._orientation, 5f);
            // RotationZ is written every frame, so a turret that is rising or hidden keeps the
            // heading it last aimed at.
            this.Parent.RotationZ = this._orientation;

            // gérer le tir 
            if (is_shooting && _shoot_timer <= 0f)
            {
                // il faut afficher les balles 
                ((BaseEnemy)Parent).Shoot();

                // The reload is divided by the slow factor. For example, with ShootFrequency 1 and
                // _slow_power 0.5 the next shot waits 2 s.
                _shoot_timer = ShootFrequency / _slow_power;
            }
}

        private void CustomDestroy()
        {
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        /// <summary>
        /// Counts the EMP timer down and, once it is below zero, ends the EMP on the parent and
        /// returns to Wander. On every call, including that last one, the parent spins at twice
        /// _max_turn_speed radians per second, taken modulo 2π.
        /// </summary>
        public override void EMPWonder()
        {
            if (_emp_timer >= 0f)
            {
                _emp_timer -= FlatRedBall.TimeManager.SecondDifference;
            }
            else
            {
                ((BaseEnemy)this.Parent).DesactivateEMP();
                this._current_state = EnnemyState.Wander;
            }

            this.Parent.RotationZ = (this.Parent.RotationZ + (this._max_turn_speed * 2) * FlatRedBall.TimeManager.SecondDifference) % (float)(2 * Math.PI);
        }
}

// comme les key editors fonctionnent pas, je suis obligé de faire dans le code.

}
