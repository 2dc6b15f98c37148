/*
 * Implements a pooled loot that draws a 3D model and carries a collision circle cloned from a
 * shape file. When picked up low enough, it plays a sound, destroys the enemy it is attached to
 * and asks the gameplay screen to show an unlocked item. The shape collection loads once per
 * content-manager cycle. InitializeEntity clones the circle and records its authored transform in
 * static reset fields. AddToManagersBottomUp restores those values and attaches the circle while
 * the entity sits at the origin. Destroy hands a used instance back to its factory pool and
 * removes the circle.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math;
using FlatRedBall.Input;

// Generated Imports
using FlatRedBall.Math.Geometry;
using FlatRedBall.Utilities;
using FlatRedBall.Math.Splines;


using Microsoft.Xna.Framework.Input;
using Camera = FlatRedBall.Camera;

namespace IxnoVik.Entities.Loots
{
	public class PowerUpLoot : GenericLoot, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
	{
        /// <summary>
        /// Nb comes after the four real kinds, so its integer value, 4, equals their count.
        /// </summary>
        public enum PowerUp_Type
        {
            Shoot,
            Invincible,
            Bomb,
            OneUp,
            Nb
        }

        /// <summary>
        /// A shape collection shared by every instance; its Circle1 is the template each instance
        /// clones.
        /// </summary>
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// Reset values read from each fresh clone. Every instance writes the same authored values,
        /// and AddToManagersBottomUp puts them back on the circle before attaching it.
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

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Index and Used serve the pool, and Used decides in Destroy whether the instance goes
        /// back to PowerUpLootFactory.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }

        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            get
            {
                return GenericLoot.ContentManagerName;
            }
            set
            {
                GenericLoot.ContentManagerName = value;
            }
        }

        // Constructor
        public PowerUpLoot(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
		
		public PowerUpLoot(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;

		}
        // Initialize the instance of the entity (NOT static)
        protected override void InitializeEntity(bool addToManagers)
		{
			// Must come first, because CollisionFile is only assigned in LoadStaticContent and the
			// clone below reads from it.
			LoadStaticContent(ContentManagerName);
            // Not sure why the entity instances store a local shape collection since there's no ability to change them per instance of the enemy entity,
            // but we'll still generate it here:
            mCollision = CollisionFile.Circles.FindByName("Circle1").Clone();
			// Snapshots the clone's position, rotation and velocities before the base
			// initialization, so AddToManagersBottomUp can restore them later.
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
			// mCollision is set before this call, so any base step that reaches PostInitialize
			// finds Collision non-null.
			base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}

		
		public override void Activity()
		{
			 base.Activity();
			
			// Generated Activity
			
			
			
			CustomActivity();
		}
		
		public override void Destroy()
		{
			base.Destroy();
            // Only an instance marked as in use is handed back to PowerUpLootFactory, before its
            // collision circle is removed.
            if (Used)
            {
                Factories.PowerUpLootFactory.MakeUnused(this, false);
            }
			
			// Generated Destroy
			if (Collision != null)
			{
                ShapeManager.Remove(Collision);
			}
			
			CustomDestroy();
		}

        public override void PostInitialize()
        {
            base.PostInitialize();
            DropRate = 1;
            XPReward = 0;
            TimeBeforeDestroy = 10;
            model_name = "Xp_item";
            // Collision must already exist here; InitializeEntity clones it before calling the
            // base.
            Collision.Visible = false;
        }
		
		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			
			// Generated AddToManagersBottomUp
			float oldPositionX, oldPositionY, oldPositionZ, oldRotationX, oldRotationY, oldRotationZ;
			oldPositionX = X;
			oldPositionY = Y;
			oldPositionZ = Z;
			oldRotationX = RotationX;
			oldRotationY = RotationY;
			oldRotationZ = RotationZ;
			X = 0;
			Y = 0;
			Z = 0;
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;

            // The entity sits at the origin with no rotation while the circle is reset and
            // attached, so AttachTo with true records relative values equal to the authored ones.
            // Restoring the transform afterwards carries the circle to the entity's real pose.
            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(mCollision, layerToAddTo);
            mCollision.Visible = false;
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
			// Skipped when the circle already has a parent, so adding the entity again does not
			// attach it a second time.
			if (mCollision.Parent == null)
			{
				mCollision.AttachTo(this, true);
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
			
			// Generated ConvertToManuallyUpdated
			ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}
		public static new void LoadStaticContent (string contentManagerName)
		{
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
			{
                IsStaticContentLoaded = true;
                lock(mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("PowerUpLootStaticUnload", new FlatRedBall.Content.UnloadMethod(UnloadStaticContent));
                        mHasRegisteredUnload = true;
                    }
                }
				// Checks whether the shape file is already in this content manager before loading
				// it. Only a fresh load leads to the unload callback, and the mHasRegisteredUnload
				// check keeps it from being added twice.
				bool registerUnload = false;
				if (!FlatRedBall.FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/loots/poweruploot/collisionfile.shcx", ContentManagerName))
				{
					registerUnload = true;
				}
				CollisionFile = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/loots/poweruploot/collisionfile.shcx", ContentManagerName);
				if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
				{
                    lock(mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("PowerUpLootStaticUnload", new FlatRedBall.Content.UnloadMethod(UnloadStaticContent));
                            mHasRegisteredUnload = true;
                        }
                    }
				}
                
                
                CustomLoadStaticContent(contentManagerName);
                
			}
		}
		public static new void UnloadStaticContent () 
		{
			IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
			// Removes the shared shapes and clears the reference, so the next LoadStaticContent
			// loads the file again. The flag passed is true for any content manager not named
			// "Global".
			if (CollisionFile != null)
			{
				CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
				CollisionFile = null;
			}
		}
		
		/// <summary>
		/// Looks up static content by name: "CollisionFile" returns the shared collection, and any
		/// other name returns null.
		/// </summary>
		public static new object GetStaticMember (string memberName)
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

        /// <summary>
        /// _drawable_batch is created in CustomInitialize during AddToManagers, so before that
        /// nothing happens. Afterwards the model is shown at the entity's position with its Z
        /// rotation.
        /// </summary>
        public override void Activate()
        {
            if (_drawable_batch != null)
            {
                _drawable_batch.Visible = true;
                _drawable_batch.Position = Position;
                _drawable_batch.RotationZ = RotationZ;
            }
        }

        //SetByDerived Method
        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }

        /// <summary>
        /// Acts only when Z is at most 0.8, so a call at Z 1.0 does nothing. A non-null Parent is
        /// cast to Enemies.BaseEnemy, so the loot may only be parented to an enemy, and the current
        /// screen must be a GameplayScreen.
        /// </summary>
        public override void PickedUp(Player playerRef)
        {
            if (Z <= 0.8f)
            {
                SP_Game.AudioManager.PlaySound("Item_Gain_01");
                if (Parent != null)
                {
                    ((Enemies.BaseEnemy)Parent).Destroy();
                }
                ((Screens.GameplayScreen)Screens.ScreenManager.CurrentScreen).DisplayUnlockedItem();
            }    
        }

        // CustomDestroy
        private void CustomDestroy()
        {
            
        }

        // CustomInitialize
        private void CustomInitialize()
        {
            // Creates the model at the current position with PiOver2 in the first rotation
            // component and a uniform scale of 1. Activate later moves it to the entity.
            _drawable_batch = GraphicEngine.RenderManager.Instance.AddModel("Models/Meshes/Bonus_Invincible", GraphicEngine.RenderManager.MaterialType.Lambert, Position, new Microsoft.Xna.Framework.Vector3(MathHelper.PiOver2, 0, 0), new Microsoft.Xna.Framework.Vector3(1));
        }

        // CommonPoolableActivity
        private void CustomActivity()
        {
            // Runs after base.Activity and keeps timeBeforeDestroy from staying below 10: for
            // example, a value of 9.5 becomes 10000.
            if (timeBeforeDestroy < 10)
            {
                timeBeforeDestroy = 10000;
            }
        }
	}
}
