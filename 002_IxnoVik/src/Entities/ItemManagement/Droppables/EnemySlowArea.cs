using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.AI.Pathfinding;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Graphics.Model;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Debugging;
using FlatRedBall.Math;

using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.ItemManagement;
using IxnoVik.Entities.ItemManagement.Droppables;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.GraphicEngine;
using IxnoVik.Performance;



using System;
using System.Collections.Generic;

using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using IxnoVik.Entities.Decor;

namespace IxnoVik.Entities.ItemManagement.Droppables
{
	public class EnemySlowArea : GenericZone, IPoolable
    {
        SPG_ParticleHandler _gaz;

        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        static float EffectAreaXReset;
        static float EffectAreaYReset;
        static float EffectAreaZReset;
        static float EffectAreaXVelocityReset;
        static float EffectAreaYVelocityReset;
        static float EffectAreaZVelocityReset;
        static float EffectAreaRotationXReset;
        static float EffectAreaRotationYReset;
        static float EffectAreaRotationZReset;
        static float EffectAreaRotationXVelocityReset;
        static float EffectAreaRotationYVelocityReset;
        static float EffectAreaRotationZVelocityReset;
        static float CollisionXReset;
        static float CollisionYReset;
        static float CollisionZReset;
        static float CollisionXVelocityReset;
        static float CollisionYVelocityReset;
        static float CollisionZVelocityReset;
        static float CollisionRotationXReset;
        static float CollisionRotationYReset;
        static float CollisionRotationZReset;
        static float CollisionRotationXVelocityReset;
        static float CollisionRotationYVelocityReset;
        static float CollisionRotationZVelocityReset;

        void CustomInitialize()
		{
            Collision.Visible = false;
            _gaz = RenderManager.Instance.AddParticlesSystem("Slow_Zone", Position);
            _gaz.SetOrder(-0.5f);
		}

        public void Activate()
        {
            // The cloud takes the position passed here, so call Activate after the zone has been
            // moved.
            _gaz.SetPosition(Position);
            _gaz.Play();
        }

		void CustomActivity()
		{
			
		}

		void CustomDestroy()
		{
            // _gaz is still null if the zone is destroyed before AddToManagers has run
            // CustomInitialize.
            if (_gaz != null)
                _gaz.Stop();
			
		}

		static void CustomLoadStaticContent(string contentManagerName)
		{
			
		}

        public override void ApplyZoneEffect(BaseEnemy enemyReference, Player playerReference, DestructibleObject destr_object)
        {
            // The slow gas left by an enemy slow barrel only affects the player, and not while he
            // is Berserk, Invincible, inactive, BarrelRolling or under ImmuneUpgrade.
            if (playerReference != null && !playerReference.Berserk && !ImmuneUpgrade.UPGRADE_ON && !playerReference.Invincible && playerReference.IsActive && !playerReference.BarrelRolling)
            {
                // Only a player not already slowed is slowed again, so staying in the gas does not
                // keep restarting the slow.
                if (!playerReference.IsSlow)
                {
                    playerReference.StartSlow();
                }
            }
        }



        #region Properties

        /// <summary>
        /// This forwards to GenericZone's static name, so setting it here also changes the name
        /// every other zone type sees.
        /// </summary>
        public static new string ContentManagerName
        {
            get
            {
                return GenericZone.ContentManagerName;
            }
            set
            {
                GenericZone.ContentManagerName = value;
            }
        }


        public int Index { get; set; }



        public bool Used { get; set; }

        #endregion

        public EnemySlowArea (string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public EnemySlowArea (string contentManagerName, bool addToManagers) 
            : base (contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

		protected override void InitializeEntity (bool addToManagers)
		{
			// This load must come before FindByName, or CollisionFile is still null.
			LoadStaticContent(ContentManagerName);
            // Clone so each zone owns its own circles. CollisionFile is shared by all instances.
            this.mEffectArea = CollisionFile.Circles.FindByName("Circle1").Clone();
            this.mCollision = CollisionFile.Circles.FindByName("Circle2").Clone();

            // The reset values are static and are overwritten by every new instance. Each instance
            // clones the same loaded shapes, so all instances store the same values. They are read
            // before the shapes are attached.
            EffectAreaXReset = this.EffectArea.X;
            EffectAreaYReset = this.EffectArea.Y;
            EffectAreaZReset = this.EffectArea.Z;
            EffectAreaXVelocityReset = this.EffectArea.XVelocity;
            EffectAreaYVelocityReset = this.EffectArea.YVelocity;
            EffectAreaZVelocityReset = this.EffectArea.ZVelocity;
            EffectAreaRotationXReset = this.EffectArea.RotationX;
            EffectAreaRotationYReset = this.EffectArea.RotationY;
            EffectAreaRotationZReset = this.EffectArea.RotationZ;
            EffectAreaRotationXVelocityReset = this.EffectArea.RotationXVelocity;
            EffectAreaRotationYVelocityReset = this.EffectArea.RotationYVelocity;
            EffectAreaRotationZVelocityReset = this.EffectArea.RotationZVelocity;
            CollisionXReset = this.Collision.X;
            CollisionYReset = this.Collision.Y;
            CollisionZReset = this.Collision.Z;
            CollisionXVelocityReset = this.Collision.XVelocity;
            CollisionYVelocityReset = this.Collision.YVelocity;
            CollisionZVelocityReset = this.Collision.ZVelocity;
            CollisionRotationXReset = this.Collision.RotationX;
            CollisionRotationYReset = this.Collision.RotationY;
            CollisionRotationZReset = this.Collision.RotationZ;
            CollisionRotationXVelocityReset = this.Collision.RotationXVelocity;
            CollisionRotationYVelocityReset = this.Collision.RotationYVelocity;
            CollisionRotationZVelocityReset = this.Collision.RotationZVelocity;
			base.InitializeEntity(addToManagers);
		}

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
            // Only a zone still marked Used is handed back to the factory, so this is not done
            // twice.
            if (this.Used)
                Factories.EnemySlowAreaFactory.MakeUnused(this, false);
            if (EffectArea != null)
                FlatRedBall.Math.Geometry.ShapeManager.Remove(EffectArea);
            if (Collision != null)
                FlatRedBall.Math.Geometry.ShapeManager.Remove(Collision);

			CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();

            // Initialize Postion Settings Here
            this.X = 0;
            this.Y = 0;
            // PostInitialize sets X and Y back to 0 and LifeTime back to 6 seconds, so every zone
            // starts with the same lifetime.
            LifeTime = 6;
            EffectArea.Visible = false;
            Collision.Visible = false;
        }
        
        public override void AddToManagersBottomUp (Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            // The entity's position and rotation are zeroed so that AttachTo(this, true) turns the
            // reset values into offsets from the zone's centre. Without this, the zone's current
            // position would be baked into each shape's offset.
            float previousRotationX = this.RotationX;
            float previousRotationY = this.RotationY;
            float previousRotationZ = this.RotationZ;
            float previousX = this.X;
            float previousY = this.Y;
            float previousZ = this.Z;

            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;

            ShapeManager.AddToLayer(mEffectArea, layerToAddTo);
            this.mEffectArea.Visible = false;
            this.EffectArea.X = EffectAreaXReset;
            this.EffectArea.Y = EffectAreaYReset;
            this.EffectArea.Z = EffectAreaZReset;
            this.EffectArea.XVelocity = EffectAreaXVelocityReset;
            this.EffectArea.YVelocity = EffectAreaYVelocityReset;
            this.EffectArea.ZVelocity = EffectAreaZVelocityReset;
            this.EffectArea.RotationX = EffectAreaRotationXReset;
            this.EffectArea.RotationY = EffectAreaRotationYReset;
            this.EffectArea.RotationZ = EffectAreaRotationZReset;
            this.EffectArea.RotationXVelocity = EffectAreaRotationXVelocityReset;
            this.EffectArea.RotationYVelocity = EffectAreaRotationYVelocityReset;
            this.EffectArea.RotationZVelocity = EffectAreaRotationZVelocityReset;
            // A pooled zone keeps its shapes attached between uses. Attach only on first use so
            // the relative offsets set above are not recomputed.
            if (this.mEffectArea.Parent == null)
                this.mEffectArea.AttachTo(this, true);
            
            ShapeManager.AddToLayer(mCollision, layerToAddTo);
            this.mCollision.Visible = false;
            this.Collision.X = CollisionXReset;
            this.Collision.Y = CollisionYReset;
            this.Collision.Z = CollisionZReset;
            this.Collision.XVelocity = CollisionXVelocityReset;
            this.Collision.YVelocity = CollisionYVelocityReset;
            this.Collision.ZVelocity = CollisionZVelocityReset;
            this.Collision.RotationX = CollisionRotationXReset;
            this.Collision.RotationY = CollisionRotationYReset;
            this.Collision.RotationZ = CollisionRotationZReset;
            this.Collision.RotationXVelocity = CollisionRotationXVelocityReset;
            this.Collision.RotationYVelocity = CollisionRotationYVelocityReset;
            this.Collision.RotationZVelocity = CollisionRotationZVelocityReset;
            if (this.mCollision.Parent == null)
                this.mCollision.AttachTo(this, true);

            // Restore the position and rotation that were zeroed above, so a zone placed before
            // being added stays where it was put.
            this.X = previousX;
            this.Y = previousY;
            this.Z = previousZ;
            this.RotationX = previousRotationX;
            this.RotationY = previousRotationY;
            this.RotationZ = previousRotationZ;
			
        }

        
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Dependencies are brought up to date first, so attached shapes get their final
            // positions before automatic updates stop.
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static new void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // The flag is set before loading so that later calls skip the load. The lock plus the
            // second check keep the unload method from being registered twice.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EnemySlowAreaStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Register the unload only when this call loads the file into the content manager.
                // The global content manager gets no unload method.
                bool registerUnload = false;
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/itemmanagement/droppables/enemyslowarea/collisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/itemmanagement/droppables/enemyslowarea/collisionfile.shcx", ContentManagerName);
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EnemySlowAreaStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static new void UnloadStaticContent ()
        {
            // Clearing both flags lets the next LoadStaticContent reload the file and register the
            // unload method again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if(CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;


        /// <summary>
        /// Any name other than "CollisionFile" returns null.
        /// </summary>
        public static object GetStaticMember (string memberName)
        {
            switch(memberName)
            {
                case  "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }

        private object GetMember (string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }



    }
}
