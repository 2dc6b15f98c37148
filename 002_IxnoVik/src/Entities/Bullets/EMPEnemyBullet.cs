/*
 * Sets up the pooled EMP enemy bullet entity. Construction loads the shared static content, clones
 * the "Circle1" circle from the loaded shape collection as this instance's collision shape, and
 * then hands off to the base initialization. Adding to managers records the layer, runs the base
 * step and then CustomInitialize. Each frame runs base Activity before CustomActivity. Destroy
 * runs the base teardown, returns a Used bullet to EMPEnemyBulletFactory, removes the collision
 * circle from the shape manager and finally calls CustomDestroy. Static content is loaded once per
 * load cycle, and a callback clears it when a non-global content manager unloads.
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
using IxnoVik.Entities.ItemManagement;
using IxnoVik.Performance;
using NorroLor;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.Bullets
{
	public partial class EMPEnemyBullet : EnemyBullet, FlatRedBall.Graphics.IDestroyable, IPoolable
	{
        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Both accessors go to GenericBullet, so this class, LaserBullet and GenericBullet
            // share one content manager name, and assigning it from any of them changes it for
            // all.
            get { return GenericBullet.ContentManagerName; }
            set { GenericBullet.ContentManagerName = value; }
        }

        public int Index { get; set; }
        /// <summary>
        /// When true, Destroy hands this instance back to EMPEnemyBulletFactory through MakeUnused.
        /// </summary>
        public bool Used { get; set; }

    	/// <summary>
		/// Constructor for initializing new instances of the EMPEnemyBullet class.
		/// </summary>
		public EMPEnemyBullet(string contentManagerName) :
			this(contentManagerName, true)
		{
		}
		
		/// <summary>
		/// Constructor for initializing new instances of the EMPEnemyBullet class.
		/// </summary>
		public EMPEnemyBullet(string contentManagerName, bool addToManagers) :
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		protected override void InitializeEntity(bool addToManagers)
		{
			// This must come before the clone on the next line, because CollisionFile is null
			// until LoadStaticContent has run.
			LoadStaticContent(ContentManagerName);
			// The clone gives each bullet its own circle, so moving or attaching this instance's
			// collision leaves the template in the shared CollisionFile untouched.
			mCollision = CollisionFile.Circles.FindByName("Circle1").Clone();

			base.InitializeEntity(addToManagers);
		}

		public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			// CustomInitialize runs after the base add, so hiding the collision circle and
			// preloading the texture happen only for entities that are actually added to managers.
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
			// The base teardown runs first, then the pool release and the collision removal.
			// CustomDestroy, which removes the render sprite, runs last.
			base.Destroy();
            if (Used)
            {
                EMPEnemyBulletFactory.MakeUnused(this, false);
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
            // FirePower is 0 here, while LaserBullet uses 3. The EMP bullet's effect comes from
            // ManageCollision calling StartEMP on the player.
            SoundEffect = "photon_shoot"; FirePower = 0;
		}

		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);

			// The transform is saved and zeroed so that attaching with true turns the circle's
			// current coordinates directly into its offset from the entity. The saved values are
			// restored afterward, so the entity's placement does not change.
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

			// The circle is attached only when it has no parent, so a pooled instance that is
			// added again keeps its existing attachment.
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
			// Dependencies are forced up to date first, so the attached circle has its final
			// position before automatic updates stop.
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
                // The flag is set before loading, so a repeated call returns without loading
                // again.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No callback is registered for the global content manager. The locked flag
                    // keeps the callback from being added more than once.
                    if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EMPEnemyBulletStaticUnload", UnloadStaticContent);
                        
                        mHasRegisteredUnload = true;
                    }
                }

                // registerUnload is true only if the file was not yet cached in this content
                // manager before Load. The second locked check repeats the guard, so the callback
                // is still registered at most once.
                bool registerUnload = false;
                if (!FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/bullets/empenemybullet/collisionfile.shcx", ContentManagerName))
                {
                    
                    registerUnload = true;
                }
                CollisionFile = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/bullets/empenemybullet/collisionfile.shcx", ContentManagerName);
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EMPEnemyBulletStaticUnload", UnloadStaticContent);
                            
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent()
        {
            // Both flags are reset, so the next LoadStaticContent call reloads the file and
            // registers the callback again.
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
        /// mLockObject guards only the registration flag. IsStaticContentLoaded is read and set
        /// outside the lock.
        /// </summary>
        private  static readonly object mLockObject = new object();
        private  static bool mHasRegisteredUnload = false;
        private  static bool IsStaticContentLoaded = false;
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
	}
}
