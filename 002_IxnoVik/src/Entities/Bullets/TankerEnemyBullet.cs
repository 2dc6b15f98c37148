/*
 * Runs a pooled enemy bullet that carries its own cloned circle collider, turns to face its
 * velocity and draws from a texture shared by all instances. InitializeEntity loads the static
 * collision file, clones its "BulletCollision" circle and saves that circle's starting transform
 * and velocities in static reset fields. AddToManagersBottomUp reapplies those values and attaches
 * the circle while the bullet sits unrotated at the origin. AddToManagers then hides the collider
 * and preloads the texture, and AddSprite builds the visible sprite. Each Activity turns both
 * sprite and collider toward the direction of motion. Destroy returns a bullet that is in use to
 * its factory and removes the collider.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Graphics;

using Microsoft.Xna.Framework.Graphics;

using IxnoVik.Performance;

namespace IxnoVik.Entities.Bullets
{
    public class TankerEnemyBullet : EnemyBullet, IDestroyable, IPoolable
    {
        #region Fields

        /// <summary>
        /// Loaded once per load cycle in LoadStaticContent. Each instance clones a circle from it
        /// rather than using the shared shape.
        /// </summary>
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// Starting collider values captured in InitializeEntity. Because they are static, each
        /// instance overwrites them with values from its own clone of the same circle, and
        /// AddToManagersBottomUp copies them back.
        /// </summary>
        private static float CollisionXReset;
        private static float CollisionYReset;
        private static float CollisionZReset;
        private static float CollisionXVelocityReset;
        private static float CollisionYVelocityReset;
        private static float CollisionZVelocityReset;
        private static float CollisionRotationXReset;
        private static float CollisionRotationYReset;
        private static float CollisionRotationZReset;
        private static float CollisionRotationXVelocityReset;
        private static float CollisionRotationYVelocityReset;
        private static float CollisionRotationZVelocityReset;
        /// <summary>
        /// Sprite texture shared by every bullet, loaded on demand by Preload.
        /// </summary>
        protected static Texture2D _bullet_texture;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        #endregion

        #region Properties

        public static string ContentManagerName
        {
            get { return GenericBullet.ContentManagerName; }
            set
            {
                GenericBullet.ContentManagerName = value;
            }
        }

        /// <summary>
        /// Pool bookkeeping required by IPoolable; Destroy reads Used to decide whether to give the
        /// bullet back to the factory.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }

        #endregion

        public TankerEnemyBullet(string contentManagerName) 
            : this(contentManagerName, true)
        {

        }

        public TankerEnemyBullet(string contentManagerName, bool addToManagers) 
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

            // Cloning gives each bullet its own circle, so moving or rotating one collider leaves
            // the file's shape and the other bullets untouched.
            mCollision = CollisionFile.Circles.FindByName("BulletCollision").Clone();
            CollisionXReset = Collision.X;
            CollisionYReset = Collision.Y;
            CollisionZReset = Collision.Z;
            CollisionXVelocityReset = Collision.XVelocity;
            CollisionYVelocityReset = Collision.YVelocity;
            CollisionZVelocityReset = Collision.ZVelocity;
            CollisionRotationXReset = Collision.RotationX;
            CollisionRotationYReset = Collision.RotationY;
            CollisionRotationZReset = Collision.RotationZ;
            CollisionRotationXVelocityReset = Collision.RotationXVelocity;
            CollisionRotationYVelocityReset = Collision.RotationYVelocity;
            CollisionRotationZVelocityReset = Collision.RotationZVelocity;
            
            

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

            // Only a bullet flagged as in use is handed back to TankerEnemyBulletFactory, after
            // the base teardown has run.
            if(this.Used)
            {
                IxnoVik.Factories.TankerEnemyBulletFactory.MakeUnused(this, false);
            }
            
            // The collider is removed from the shape manager separately, after the pool step.
            if (Collision != null)
            {
                FlatRedBall.Math.Geometry.ShapeManager.Remove(Collision);
            }
        

            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();

            // Set after base.PostInitialize, so this sound name and FirePower 3 are the values
            // that remain.
            SoundEffect = "photon_shoot";
            FirePower = 3;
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

            // With the bullet at the origin and unrotated, the reset values written below mean the
            // same thing in world and relative terms. Attaching with a relative change therefore
            // keeps them as the collider's offset from the bullet.
            X = 0;
            Y = 0;
            Z = 0;

            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;

            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(mCollision, layerToAddTo);
            Collision.X = CollisionXReset;
            Collision.Y = CollisionYReset;
            Collision.Z = CollisionZReset;
            Collision.XVelocity = CollisionXVelocityReset;
            Collision.YVelocity = CollisionYVelocityReset;
            Collision.ZVelocity = CollisionZVelocityReset;
            Collision.RotationX = CollisionRotationXReset;
            Collision.RotationY = CollisionRotationYReset;
            Collision.RotationZ = CollisionRotationZReset;
            Collision.RotationXVelocity = CollisionRotationXVelocityReset;
            Collision.RotationYVelocity = CollisionRotationYVelocityReset;
            Collision.RotationZVelocity = CollisionRotationZVelocityReset;
            // The collider is attached only once; a collider that already has a parent keeps its
            // link when the bullet is added again.
            if (mCollision.Parent == null)
            {
                mCollision.AttachTo(this, true);
            }
            // Restores the bullet's saved transform; the attached collider keeps the offset set
            // above.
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
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            
            
            

        }
        public static void LoadStaticContent(string contentManagerName)
        {

            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // The flag is set before loading, so other instances skip the whole load until
                // UnloadStaticContent clears it.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TankerEnemyBulletStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool shouldLoad = false;
                // Checking before loading makes shouldLoad true only when this call does the first
                // real load into that manager. Only then is the unload callback considered again
                // below.
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/bullets/tankerenemybullet/collisionfile.shcx", ContentManagerName)) {
                    shouldLoad = true;
                }
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/bullets/tankerenemybullet/collisionfile.shcx", ContentManagerName);
                if (shouldLoad && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager) {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TankerEnemyBulletStaticUnload", UnloadStaticContent);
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
            // Removes the collision file's shapes from the managers and drops the reference, so
            // the next LoadStaticContent loads it fresh and registers the callback again.
            if( CollisionFile != null )
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
            
            
        }
        /// <summary>
        /// Looks up a member by name: "CollisionFile" returns the loaded collection, and any other
        /// name returns null.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            switch(memberName)
            {
                case  "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }
        #region Methods

        private object GetMember(string memberName)
        {
            switch(memberName)
            {
                    
            }
            return null;
        }

        private void CustomInitialize()
        {
            // Hides the collider's outline, then makes sure the shared texture exists before
            // AddSprite needs it.
            Collision.Visible = false;
            Preload();
        }

        public static void Preload()
        {
            // The null check loads the texture only on the first call; every later bullet reuses
            // the same instance.
            if (_bullet_texture == null)
            {
                _bullet_texture = IxnoVik.GraphicEngine.RenderManager.Instance.StaticContent.Load<Texture2D>(@"Entities/Bullets/TankerEnemyBullet/Tanker_Shoot_Bullet");
            }
        }

        private void CustomActivity()
        {
            // This is skipped at rest, so a stopped bullet keeps its last heading. Atan2 takes Y
            // first: velocity (0, 5) gives π/2 and (-3, 0) gives π radians.
            if (XVelocity != 0 || YVelocity != 0)
            {
                RotationZ = (float)Math.Atan2(YVelocity, XVelocity);
                // The collider gets the same angle directly, so it matches the sprite on this
                // frame.
                Collision.RotationZ = (float)Math.Atan2(YVelocity, XVelocity);
            }
        }
        private void CustomDestroy()
        {


        }
        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }

        public override void AddSprite()
        {
            // Builds the sprite from the shared texture, which requires Preload to have run first.
            _shoot_sprite = IxnoVik.GraphicEngine.RenderManager.Instance.AddSprite(_bullet_texture, 1, true, 0f, _effect, false);
            // Snaps the collider to the bullet, then runs Activity once so the heading, along with
            // one extra pass of base activity, applies before the next frame.
            Collision.Position = this.Position;
            Activity();
        }
        #endregion
    }
}
