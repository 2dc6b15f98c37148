/*
 * Runs a decor air jet that pushes enemies and the player along its facing direction in a timed
 * loop. CustomActivity counts _timer down through three phases: waiting, loading (force ramps up
 * over TimeToLoad), full power (TimeFullPower), then stopped (TimeStopped) and back to loading.
 * Load must run before activity, because it fixes the push direction, sets the first delay and
 * creates the particle system. The collision polygon is cloned from a static ShapeCollection
 * shared by every instance. External code calls CollideAgainstEnemy and CollideAgainstPlayer,
 * which apply force only while the jet is active.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Splines;

using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;

using IxnoVik.GraphicEngine;
using IxnoVik.Entities.Bullets;
using System.Collections.Generic;
using IxnoVik.Screens;
using IxnoVik.Entities.AI;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.Entities.Decor
{
	public class AirThrower : GenericDecor, IDestroyable
	{
        /// <summary>
        /// Loaded once per content manager and shared, and each instance clones "Polygon1" from it.
        /// </summary>
        public static ShapeCollection CollisionFile;

        private Polygon mCollision;
        /// <summary>
        /// Null until Load creates it. Every use checks for null.
        /// </summary>
        private SPG_ParticleHandler _particle_effect = null;
        /// <summary>
        /// Unit vector computed from RotationZ only in Load, so a later rotation does not change
        /// the push. The particle direction, by contrast, follows RotationZ every frame.
        /// </summary>
        private Vector3 _direction;
        /// <summary>
        /// Phase encoding: active and loading means ramping, active and not loading means full
        /// power, and inactive means waiting or stopped.
        /// </summary>
        private bool _is_active;
        private bool _is_loading;
        /// <summary>
        /// Seconds left in the current phase, counted down by CustomActivity.
        /// </summary>
        private float _timer;
        private float _delay;
        /// <summary>
        /// When true, Position is passed to the particle system every frame.
        /// </summary>
        public bool AddGlobal;

		/// <summary>
		/// Default values; PostInitialize writes the same values again.
		/// </summary>
		public float Power = 4;
        public float TimeToLoad = 1;
        public float TimeFullPower = 3;
        public float TimeStopped = 3;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        public static new string ContentManagerName
        {
            get { return GenericDecor.ContentManagerName; }
            set { GenericDecor.ContentManagerName = value; }
        }

        public Polygon Collision
        {
            get { return mCollision; }
        }

        public Vector3 Direction
        {
            get { return _direction; }
        }

        public bool IsActive
        {
            get { return _is_active; }
        }

        public float Delay
        {
            get { return _delay; }
            set { _delay = value; }
        }

        public AirThrower(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public AirThrower(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            // This must follow LoadStaticContent, which assigns CollisionFile. Cloning gives each
            // instance its own polygon to move.
            mCollision = CollisionFile.Polygons.FindByName("Polygon1").Clone();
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
            // The polygon is removed from ShapeManager here, and CustomDestroy then frees the
            // particle system.
            if (Collision != null)
            {
                ShapeManager.Remove(Collision);
            }
            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            Power = 4;
            TimeToLoad = 1;
            TimeFullPower = 3;
            TimeStopped = 3;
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

            // Attaching happens while the entity sits at the origin with no rotation, so the
            // polygon's relative offset equals its position from the file. It is attached only if
            // it has no parent yet.
            ShapeManager.AddToLayer(mCollision, layerToAddTo);
            if (mCollision.Parent == null)
            {
                mCollision.AttachTo(this, true);
            }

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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("AirThrowerStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                // The unload callback is flagged for registration only if this manager had not
                // already loaded the file. The first lock block usually sets mHasRegisteredUnload
                // already, so this second guard rarely registers anything.
                bool registerUnload = false;
                if (!FlatRedBallServices.IsLoaded<ShapeCollection>("content/entities/decor/airthrower/collisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                CollisionFile = FlatRedBallServices.Load<ShapeCollection>("content/entities/decor/airthrower/collisionfile.shcx", ContentManagerName);

                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("AirThrowerStaticUnload", UnloadStaticContent);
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
            if (CollisionFile != null)
            {
                // Passes true for any content manager not named "Global".
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        public static object GetStaticMember(string memberName)
        {
            // Only the exact name "CollisionFile" returns a value; any other name returns null.
            switch (memberName)
            {
                case "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }

        private object GetMember(string memberName)
        {
            return null;
        }

        private void CustomInitialize()
		{

			this.Collision.Visible = false;
            // 0.7 is also the Z limit CollideAgainstEnemy uses for inactive enemies.
            this.Collision.Z = 0.7f;
            _is_active = false;
            _is_loading = false;
            AddGlobal = false;
		}

		private void CustomActivity()
		{
            // Example with Delay 2: Load sets the timer to 5 seconds. Afterwards loading lasts 1
            // second, full power 3 and stopped 3, then the loop repeats from loading. The frame on
            // which the timer drops to zero or below only switches phase, and the new timer is set
            // fresh, so leftover negative time is discarded.
            if (_timer > 0)
            {
                _timer -= FlatRedBall.TimeManager.SecondDifference;
            }
            else
            {
                if (!_is_active)
                {
                    _is_active = true;
                    _is_loading = true;
                    _timer = TimeToLoad;

                    // Particles and sound start only if the system is available or paused. The
                    // emitter maps the 2D position to (X, 0, Y).
                    if (_particle_effect != null && (_particle_effect.IsAvailable || _particle_effect.IsSystemPaused(0)))
                    {
                        _particle_effect.Play();
                        SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                        // In IceBoss mode the current screen is cast to IceBossScreen, and the
                        // sound plays only while the boss AI is Nervous.
                        if (GlobalDatas.GetCurrentGameMode() == GameMode.IceBoss)
                        {
                            IceBossScreen ib = ((IceBossScreen)ScreenManager.CurrentScreen);
                            if (ib.Boss.AI.State == EnnemyState.Nervous)
                                SP_Game.AudioManager.Play3DSound("Boss_05_Ship_AirCanon");
                        }
                        else
                            SP_Game.AudioManager.Play3DSound("Boss_05_Ship_AirCanon");
                    }
                }
                else
                {
                    if (_is_loading)
                    {
                        _is_loading = false;
                        _timer = TimeFullPower;
                    }
                    else
                    {
                        // Full power ended, so the jet stops for TimeStopped and pauses its
                        // particles.
                        _is_loading = false;
                        _is_active = false;
                        _timer = TimeStopped;

                        if (_particle_effect != null)
                        {
                            _particle_effect.Pause();
                        }
                    }
                }
            }

            if (_particle_effect != null)
            {
                var angle = RotationZ;
                // The particle direction is recomputed from the current RotationZ every frame.
                _particle_effect.ForceDirection(new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0));
                if (AddGlobal)
                    _particle_effect.AddGlobalPosition(Position);
            }
		}

		private void CustomDestroy()
		{
            if (_particle_effect != null)
            {
                RenderManager.Instance.RemoveParticle(_particle_effect);
                _particle_effect = null;
            }
		}

        private static void CustomLoadStaticContent(string contentManagerName)
		{

		}

        public sealed override void Load()
        {
            _direction = new Vector3((float)Math.Cos(RotationZ), (float)Math.Sin(RotationZ), 0);
            // Three seconds are added to the configured delay before the first activation.
            _timer = _delay + 3;
            _particle_effect = RenderManager.Instance.AddParticlesSystem("Air_Throw", Position);
            _particle_effect.KeepAlive = true;
        }

        /// <summary>
        /// Only the timer is reset, so whatever phase is current now lasts Delay plus 3 seconds.
        /// </summary>
        public void ReInitialize()
        {
            _timer = _delay + 3;
        }

        /// <summary>
        /// Pushes only while active, on a movable enemy whose collision overlaps. An inactive enemy
        /// is pushed only when its Z is at most 0.7.
        /// </summary>
        public sealed override void CollideAgainstEnemy(BaseEnemy enemy)
        {
            if (_is_active && enemy.IsMovable && enemy.Collision.CollideAgainst(Collision))
            {
                KamikazeEnemy kam = enemy as KamikazeEnemy;
                if (kam != null)
                {
                    // Inactive kamikaze enemies that are walking are skipped.
                    if (!kam.IsActive
                        && kam.CurrentMode == BaseEnemy.EnemyMode.Walking)
                        return;
                }

                TwinEnemy twin = enemy as TwinEnemy;

                // While loading, force scales by 1 - _timer / TimeToLoad. With TimeToLoad 1 and
                // 0.25 seconds left, the factor is 0.75, so the push is 4 × 0.75 = 3 along
                // Direction.
                if (_is_loading)
                {
                    // Twin enemies have their velocity replaced, so the push does not build up.
                    if (twin != null)
                    {
                        if(enemy.IsActive)
                            enemy.Velocity = Direction * Power * (1 - _timer / TimeToLoad);
                        else if(enemy.Z <= 0.7f)
                            enemy.Velocity = Direction * Power * (1 - _timer / TimeToLoad);
                    }
                    else
                    {
                        // Other enemies have the push added to their velocity on every overlapping
                        // frame, so it accumulates.
                        if (enemy.IsActive)
                            enemy.Velocity += Direction * Power * (1 - _timer / TimeToLoad);
                        else if(enemy.Z <= 0.7f)
                            enemy.Velocity += Direction * Power * (1 - _timer / TimeToLoad);                        
                    }
                }
                else
                {
                    if (twin != null)
                    {
                        if (enemy.IsActive)
                            enemy.Velocity = Direction * Power;
                        else if (enemy.Z <= 0.7f)
                            enemy.Velocity = Direction * Power;
                    }
                    else
                    {
                        if (enemy.IsActive)
                            enemy.Velocity += Direction * Power;
                        else if (enemy.Z <= 0.7f)
                            enemy.Velocity += Direction * Power;
                    }                    
                }
            }
        }

        public sealed override void CollideAgainstPlayer(Player playerRef)
        {
            // No push while an arcade screen has frozen controls or the immune upgrade is on.
            ArcadeModeScreen ams = ScreenManager.CurrentScreen as ArcadeModeScreen;
            if (ams != null && ams.FreezeControl)
                return;

            if (_is_active && !ImmuneUpgrade.UPGRADE_ON)
            {
                // The player is exempt while inactive or barrel rolling, and the check uses
                // HitCollision.
                if (playerRef.IsActive && !playerRef.BarrelRolling && playerRef.HitCollision.CollideAgainst(Collision))
                {
                    // The player gets half the enemy force, added to velocity each frame. At full
                    // power that is 4 × 0.5 = 2 per frame.
                    if (_is_loading)
                        playerRef.Velocity += Direction * Power * 0.5f * (1 - _timer / TimeToLoad);
                    else
                        playerRef.Velocity += Direction * Power * 0.5f;
                }
            }
        }
	}
}
