/*
 * Sets up the pooled laser enemy bullet. Construction loads the shared static content, clones the
 * "Circle1" circle from the loaded shape collection, and records that circle's position, velocity,
 * rotation and rotation velocity in static reset fields. Each bottom-up add puts the circle on the
 * layer, restores it from those reset values and attaches it to the entity, so a reused bullet
 * starts from the same collision offset. Activity runs the base step before CustomActivity, and
 * Destroy returns a Used bullet to LaserBulletFactory and removes its collision circle. Static
 * content stays loaded until its content manager unloads it.
 */
#define XNA4
using System;
using System.Collections.Generic;

using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Content;
using Matrix = Microsoft.Xna.Framework.Matrix;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;

using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.ItemManagement;
using IxnoVik.Performance;
using NorroLor;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.Bullets
{
	public partial class LaserBullet : EnemyBullet, FlatRedBall.Graphics.IDestroyable, IPoolable
	{
        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Both accessors go to GenericBullet, so this class, EMPEnemyBullet and GenericBullet
            // share one content manager name.
            get { return GenericBullet.ContentManagerName; }
            set { GenericBullet.ContentManagerName = value; }
        }
        /// <summary>
        /// Public and static, so every laser bullet draws with the same texture. CustomInitialize
        /// loads it only while it is null.
        /// </summary>
        public static Texture2D BulletTexture;

        /// <summary>
        /// _chase_timer counts seconds since the current shot. Chasing starts when it reaches
        /// _chase_duration, and impact starts when it reaches _chase_duration + _life_time.
        /// </summary>
        private float _chase_timer;
        private float _life_time;
        private float _chase_duration;

        public int Index { get; set; }
        /// <summary>
        /// When true, Destroy hands this instance back to LaserBulletFactory.
        /// </summary>
        public bool Used { get; set; }

    	/// <summary>
		/// Constructor for initializing new instances of the LaserBullet class.
		/// </summary>
		public LaserBullet(string contentManagerName) :
			this(contentManagerName, true)
		{
		}
		
		/// <summary>
		/// Constructor for initializing new instances of the LaserBullet class.
		/// </summary>
		public LaserBullet(string contentManagerName, bool addToManagers) :
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		protected override void InitializeEntity(bool addToManagers)
		{
			// This must run before the clone, because CollisionFile is null until it is loaded.
			LoadStaticContent(ContentManagerName);
			// The clone gives each bullet its own circle, separate from the shared template.
			mCollision = CollisionFile.Circles.FindByName("Circle1").Clone();
			// The reset fields are static and rewritten by every new instance. They come from
			// clones of the same template circle in the current CollisionFile.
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

		public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			// CustomInitialize runs after the base add, so texture selection and hiding the
			// collision circle happen only for entities added to managers.
			CustomInitialize();
		}

		public override void Activity()
		{
			// We do this first so that the entity can perform logic independent of the "CustomActivity" that the programmer can define.

			base.Activity();

			CustomActivity();
		}

		public override void Destroy()
		{
			// The base teardown comes first, then the pool release, the collision removal and
			// finally CustomDestroy.
			base.Destroy();
            if (Used)
            {
                LaserBulletFactory.MakeUnused(this, false);
            }

			if(Collision != null)
			{
				ShapeManager.Remove(Collision);
			}
			CustomDestroy();
		}

		public override void PostInitialize()
		{
			base.PostInitialize();
            // FirePower 3 differs from EMPEnemyBullet, which sets 0.
            SoundEffect = "photon_shoot"; FirePower = 3;
		}

		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);

			// The transform is saved and zeroed, so attaching with true turns the circle's
			// coordinates directly into its offset from the entity. The saved values are restored
			// at the end.
			float oldRelativeX = RotationX;
			float oldRelativeY = RotationY;
			float oldRelativeRotationZ = RotationZ;
			float oldRelativeXPosition = X;
			float oldRelativeYPosition = Y;
			float oldRelativeZPosition = Z;
			X = 0;
			Y = 0;
			Z = 0;
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;

			ShapeManager.AddToLayer(mCollision, layerToAddTo);
			// Restoring the template values before the attach means a reused bullet is attached
			// from the template offset, with no velocity or rotation left over from its previous
			// use.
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

			// The circle is attached only when it has no parent, so a re-added pooled instance
			// keeps its existing attachment.
			if (mCollision.Parent == null)
			{
				mCollision.AttachTo(this, true);
			}
			X = oldRelativeXPosition;
			Y = oldRelativeYPosition;
			Z = oldRelativeZPosition;
			RotationX = oldRelativeX;
			RotationY = oldRelativeY;
			RotationZ = oldRelativeRotationZ;		}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Dependencies are forced up to date before automatic updates stop, so the attached
			// circle holds its final position.
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}
        public static void LoadStaticContent(string contentManagerName)
        {
            // The shared name is overwritten on every call, even when the content is already
            // loaded.
            ContentManagerName = contentManagerName;

            if (!IsStaticContentLoaded)
            {
                // The flag is set before loading, so a repeated call does not load again.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("LaserBulletStaticUnload", UnloadStaticContent);
                        
                        mHasRegisteredUnload = true;
                    }
                }

                // registerUnload is true only if the file was not cached in this manager before
                // Load. The repeated locked check keeps the callback registered at most once
                // across both blocks.
                bool registerUnload = false;
                if (!FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/bullets/laserbullet/collisionfile.shcx", ContentManagerName))
                {
                    
                    registerUnload = true;
                }
                CollisionFile = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/bullets/laserbullet/collisionfile.shcx", ContentManagerName);
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("LaserBulletStaticUnload", UnloadStaticContent);
                            
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent()
        {
            // Both flags are reset, so the next load re-reads the file and registers the callback
            // again. The reset fields keep their last values until a new instance overwrites them.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }
        /// <summary>
        /// Only "CollisionFile" is recognised; any other name yields null.
        /// </summary>
        public static object GetStaticMember(string memberName) =>
            memberName switch
                {
                "CollisionFile" => CollisionFile,
                _ => null,
                }
            ;
         /// <summary>
         /// Returns null for every member name.
         /// </summary>
         object GetMember(string memberName)
        {
            return null;
        }
        /// <summary>
        /// mLockObject guards only the registration flag. IsStaticContentLoaded is handled outside
        /// the lock.
        /// </summary>
        private  static readonly object mLockObject = new object();
        private  static bool mHasRegisteredUnload = false;
        private  static bool IsStaticContentLoaded = false;
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// The template circle's values, captured in InitializeEntity and reapplied in
        /// AddToManagersBottomUp.
        /// </summary>
        private static float  CollisionXReset;
        private static float  CollisionYReset;
        private static float  CollisionZReset;
        private static float  CollisionXVelocityReset;
        private static float  CollisionYVelocityReset;
        private static float  CollisionZVelocityReset;
        private static float  CollisionRotationXReset;
        private static float  CollisionRotationYReset;
        private static float  CollisionRotationZReset;
        private static float  CollisionRotationXVelocityReset;
        private static float  CollisionRotationYVelocityReset;
        private static float  CollisionRotationZVelocityReset;
	}
}
