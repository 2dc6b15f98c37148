/*
 * Sets up a pooled enemy bullet whose hit circle is a per-instance clone of "Circle1" from a
 * collision file that all instances share. InitializeEntity calls LoadStaticContent before it
 * clones, so CollisionFile is filled the first time any bullet is built. The file's unload
 * callback is registered with its content manager, and UnloadStaticContent clears the static
 * fields so the next bullet loads the file again. When the bullet is destroyed while marked Used,
 * it hands itself back to SingleEnemyBulletFactory, then removes its circle from ShapeManager.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Splines;

namespace IxnoVik.Entities.Bullets
{
	public class SingleEnemyBullet : EnemyBullet, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
	{
        /// <summary>
        /// Shared by every instance. Set in LoadStaticContent and set to null in
        /// UnloadStaticContent; instances only clone from it.
        /// </summary>
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;

        private void CustomInitialize()
		{
            Collision.Visible = false;
		}


		private void CustomActivity()
		{
		}

		private void CustomDestroy()
		{
		}
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

	/// <summary>
	/// Reads and writes GenericBullet's static value, so setting it here changes the name every
	/// user of GenericBullet.ContentManagerName sees.
	/// </summary>
	public static string ContentManagerName
		{
			get
			{
				return GenericBullet.ContentManagerName;
			}
			set
			{
				GenericBullet.ContentManagerName = value;
			}
		}

        #region IPoolable
        /// <summary>
        /// Pool slot and in-use flag for IPoolable; Destroy reads Used to decide whether to return
        /// the bullet to the factory.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }
        #endregion

		public SingleEnemyBullet(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public SingleEnemyBullet(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
            // Cloned so that moving or attaching this bullet's circle leaves the shared
            // CollisionFile circle untouched.
            mCollision = CollisionFile.Circles.FindByName("Circle1").Clone();

			base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers (layerToAddTo);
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
            // The second argument passed to MakeUnused is false; the factory call comes before the
            // circle is removed.
            if (Used)
            {
                IxnoVik.Factories.SingleEnemyBulletFactory.MakeUnused(this, false);
            }

            if (Collision != null)
                FlatRedBall.Math.Geometry.ShapeManager.Remove(Collision);


			CustomDestroy();
		}

		public override void PostInitialize () 
		{
			base.PostInitialize();

            // Runs after base.PostInitialize, so these values replace any the base set.
            SoundEffect = "photon_shoot";
            FirePower = 3;
            Collision.Visible = false;
		}

		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp (layerToAddTo);
			// The entity transform is saved and zeroed so that AttachTo(this, true) computes the
			// circle's relative offset from its loaded position against an identity parent. The
			// transform is restored afterwards.
			float oldShapeRotationX = this.RotationX;
			float oldShapeRotationY = this.RotationY;
			float oldShapeRotationZ = this.RotationZ;
			float oldShapeX = this.X;
			float oldShapeY = this.Y;
			float oldShapeZ = this.Z;
			this.X = 0;
			this.Y = 0;
			this.Z = 0;
			this.RotationX = 0;
			this.RotationY = 0;
			this.RotationZ = 0;
			FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(mCollision, layerToAddTo);
			mCollision.Visible = false;
			// Attaching only when there is no parent keeps a second call from re-parenting the
			// circle.
			if (mCollision.Parent == null)
			{
				mCollision.AttachTo(this, true);
			}
			this.X = oldShapeX;
			this.Y = oldShapeY;
			this.Z = oldShapeZ;
			this.RotationX = oldShapeRotationX;
			this.RotationY = oldShapeRotationY;
			this.RotationZ = oldShapeRotationZ;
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
            // The flag is set before loading, so a later call with another content manager name
            // only updates ContentManagerName and does not reload.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SingleEnemyBulletStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
				var registerUnload = false;
				// registerUnload is true only when this manager had not cached the file before
				// this Load call.
				if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/bullets/singleenemybullet/collisionfile.shcx", ContentManagerName))
				{
					registerUnload = true;
				}
				CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/bullets/singleenemybullet/collisionfile.shcx", ContentManagerName);
				if (registerUnload &&
					ContentManagerName != FlatRedBallServices.GlobalContentManager)
				{
					lock (mLockObject)
					{
						if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
						{
							FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SingleEnemyBulletStaticUnload", UnloadStaticContent);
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
                // The argument is true for any manager other than "Global".
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
		}
        /// <summary>
        /// Only "CollisionFile" is recognised; any other name gives null.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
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
        /// <summary>
        /// These statics are shared by all SingleEnemyBullet instances, and the lock guards
        /// mHasRegisteredUnload.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

	}
}
