/*
 * Holds the engine-facing half of the barrel decor. A shared ShapeCollection is loaded once per
 * unload cycle, and each instance clones its collision circle from it. That circle is placed on
 * the barrel's layer and attached to the barrel, and it is removed from the ShapeManager when the
 * barrel is destroyed. The lifecycle overrides call the base first and then the custom hooks in
 * BonusBarrel.Entity.cs.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;
using FlatRedBall.Math.Splines;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using FlatRedBall.Instructions;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.Decor
{
	public partial class BonusBarrel : GenericDecor, FlatRedBall.Graphics.IDestroyable
	{
		public enum BarrelType
        {
            Small,
            Medium,
            Large
        }

        /// <summary>
        /// Shared by all barrels, set by LoadStaticContent and cleared by UnloadStaticContent;
        /// instances only keep clones of its circles.
        /// </summary>
        private static ShapeCollection CollisionFile;
        private Circle mCollision;
        public static string ContentManagerName
        {
            get
            {
                return GenericDecor.ContentManagerName;
            }
            set
            {
                GenericDecor.ContentManagerName = value;
            }
        }
        public Circle Collision
        {
            get
            {
                return mCollision;
            }
        }

        public BonusBarrel (string contentManagerName) 
			: this(contentManagerName, true)
		{
		}
	    
		/// <summary>
		/// The base pickup reach; CanBeTaken multiplies it by 1, 1.25 or 1.5 depending on the
		/// barrel's size.
		/// </summary>
		public float TakenDist = 1.35f;

        protected IxnoVik.GraphicEngine.SPG_ParticleHandler _explosion;

		public BonusBarrel (string contentManagerName, bool addToManagers) 
			: base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
		
		protected override void InitializeEntity (bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			
			// LoadStaticContent must run first because it fills CollisionFile. Cloning gives each
			// barrel its own circle, so SetType can scale one barrel's radius without changing the
			// others.
			mCollision = CollisionFile.Circles.FindByName("Circle1").Clone();
			

			base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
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
            // Removes the circle from the ShapeManager so it is no longer managed after the barrel
            // is gone.
            if (Collision != null)
            {
                FlatRedBall.Math.Geometry.ShapeManager.Remove(Collision);
            }

			
			CustomDestroy();
		}
		
        public override void PostInitialize()
{
    base.PostInitialize();
// Resets the reach to 1.35 after base post-initialization.
TakenDist = 1.35f;
}
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);

			// We have to move this object temporarily so that attachments do not transform when we are adding to the layer
			float oldRotationX = RotationX;
			float oldRotationY = RotationY;
			float oldRotationZ = RotationZ;
			
			float oldPositionX = X;
			float oldPositionY = Y;
			float oldPositionZ = Z;
			
			X = 0;
			Y = 0;
			Z = 0;
			
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;
			
            // The circle is attached while the barrel sits at the origin with no rotation. The
            // attachment therefore keeps the circle's own position as its offset from the barrel.
            // A circle that already has a parent is left attached as it is.
            ShapeManager.AddToLayer(mCollision, layerToAddTo);
            if (((FlatRedBall.PositionedObject)mCollision).Parent == null)
            {
                ((FlatRedBall.PositionedObject)mCollision).AttachTo((FlatRedBall.PositionedObject)this, true);
            }
			
			X = oldPositionX;
			Y = oldPositionY;
			Z = oldPositionZ;
			
			RotationX = oldRotationX;
			RotationY = oldRotationY;
			RotationZ = oldRotationZ;
		}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			ForceUpdateDependenciesDeep();
			SpriteManager.ConvertToManuallyUpdated(this);
		}
		public static object GetStaticMember(string memberName)
		{
			// CollisionFile is the only name answered here; any other name returns null.
			switch(memberName)
			{
            case "CollisionFile":
                return CollisionFile;
			}
			return null;
		}
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
		public static void LoadStaticContent (string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BonusBarrelStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool registerUnload = false;
                // Checks whether the file was already loaded in this content manager before the
                // Load call below loads or reuses it.
                if (!FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/decor/bonusbarrel/collisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                CollisionFile = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/decor/bonusbarrel/collisionfile.shcx", ContentManagerName
                );
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BonusBarrelStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
			}
		}
        public static void UnloadStaticContent ()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                // The argument is true for every manager except the one named "Global", and the
                // field is then dropped so the next load fetches the file again.
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }
        private object GetMember (string memberName)
        {
            return null;
        }
	}
}
