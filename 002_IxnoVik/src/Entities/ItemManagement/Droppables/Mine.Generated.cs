/*
 * Builds the mine entity's framework side. It loads one shared shape file per content manager,
 * clones two named circles from it for each instance, and attaches them to the mine so they follow
 * its position. The loaded collection, the captured reset values and the load and unload flags are
 * static and shared by every mine, and the content manager name is shared further, with
 * GenericZone. InitializeEntity loads static content before cloning. AddToManagers then runs
 * CustomInitialize, Activity calls CustomActivity after the base update, and Destroy hands a
 * pooled mine back to MineFactory, removes both circles and calls CustomDestroy.
 */
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using SpriteManager = FlatRedBall.SpriteManager;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Decor;
using IxnoVik.Factories;
namespace IxnoVik.Entities.ItemManagement.Droppables
{
	public partial class Mine : GenericZone, IDestroyable, Performance.IPoolable
	{
        // This is made static so that static lazy objects (i.e. FlatRedBall.Math.PositionedObjectList<T>,
        // FlatRedBall.Graphics.Text, etc.) defined in Glue can have their ContentManagerName set to this.
        // This way they will be loaded in the correct content manager.
        public static string ContentManagerName
        {
            // The getter and setter forward to GenericZone's static, so setting the name here also
            // changes it for GenericZone and for every class that forwards the same way.
            get { return GenericZone.ContentManagerName; }
            set
            {
                GenericZone.ContentManagerName = value;
            }
        }
						
														        /// <summary>
														        /// Guards the unload registration, so loads running
														        /// on two threads at once register the unload
														        /// callback with the content manager only one time.
														        /// </summary>
														        private static object mLockObject = new object();
				/// <summary>
				/// True once UnloadStaticContent has been registered with the current non-global
				/// content manager; UnloadStaticContent clears it so a later load registers again.
				/// </summary>
				private static bool mHasRegisteredUnload = false;
		
        // This is used to prevent double-calling the static LoadStaticContent and UnloadStaticContent methods
        static bool IsStaticContentLoaded = false;
		
		/// <summary>
		/// The loaded shape collection holding the template circles; null until LoadStaticContent
		/// runs and null again after UnloadStaticContent.
		/// </summary>
		private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
		/// <summary>
		/// Reset values for the effect circle and, below, the collision circle. They are captured
		/// from freshly cloned circles in InitializeEntity and written back in
		/// AddToManagersBottomUp, so a reused mine's circles start from the file's offsets,
		/// velocities and rotations instead of the values left by their previous use.
		/// </summary>
		private static float EffectAreaXReset;
		private static float EffectAreaYReset;
		private static float EffectAreaZReset;
		private static float EffectAreaXVelocityReset;
		private static float EffectAreaYVelocityReset;
		private static float EffectAreaZVelocityReset;
		private static float EffectAreaRotationXReset;
		private static float EffectAreaRotationYReset;
		private static float EffectAreaRotationZReset;
		private static float EffectAreaRotationXVelocityReset;
		private static float EffectAreaRotationYVelocityReset;
		private static float EffectAreaRotationZVelocityReset;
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
		/// Pool slot and in-use flag; Destroy returns the mine to MineFactory only while Used is
		/// true.
		/// </summary>
		public int Index { get; set; }
		public bool Used { get; set; }

		/// <summary>
		/// PostInitialize restores these defaults, so a mine taken again from the pool starts with
		/// a timer of 0.5 and a power of 100.
		/// </summary>
		public float ExplodeTimer = 0.5f;
		public int FirePower = 100;

		public Mine(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public Mine(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			// Stores the name in the shared static, so LoadStaticContent and UnloadStaticContent
			// work on this instance's content manager.
			ContentManagerName = contentManagerName;
			

		}

		protected override void InitializeEntity(bool addToManagers)
		{
			// We do this first because we may need to
			// create the layer
			LoadStaticContent(ContentManagerName);
			// Cloning gives each mine its own circles, so moving or removing them leaves the
			// template shapes in CollisionFile untouched; the file must contain circles named
			// EffectArea and Collision.
			mEffectArea = CollisionFile.Circles.FindByName("EffectArea").Clone();
			mCollision = CollisionFile.Circles.FindByName("Collision").Clone();
			// Each new instance overwrites these statics, but every value comes from a clone of
			// the same loaded circles.
			EffectAreaXReset = EffectArea.X;
			EffectAreaYReset = EffectArea.Y;
			EffectAreaZReset = EffectArea.Z;
			EffectAreaXVelocityReset = EffectArea.XVelocity;
			EffectAreaYVelocityReset = EffectArea.YVelocity;
			EffectAreaZVelocityReset = EffectArea.ZVelocity;
			EffectAreaRotationXReset = EffectArea.RotationX;
			EffectAreaRotationYReset = EffectArea.RotationY;
			EffectAreaRotationZReset = EffectArea.RotationZ;
			EffectAreaRotationXVelocityReset = EffectArea.RotationXVelocity;
			EffectAreaRotationYVelocityReset = EffectArea.RotationYVelocity;
			EffectAreaRotationZVelocityReset = EffectArea.RotationZVelocity;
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

		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			// The hand-written setup runs last, after the base registration has finished.
			CustomInitialize();

		}

		public override void Activity()
		{
			base.Activity();
			CustomActivity();
		}

		public override void Destroy()
		{
			// Base teardown comes first. A pooled mine is then marked unused with MineFactory so
			// it can be handed out again, and both circles are removed from the shape manager.
			base.Destroy();
			
			if (Used) { MineFactory.MakeUnused(this, false); }
			if (EffectArea != null)
			{
				FlatRedBall.Math.Geometry.ShapeManager.Remove(EffectArea);
			}
			if (Collision != null)
			{
				FlatRedBall.Math.Geometry.ShapeManager.Remove(Collision);
			}

			// Runs last and releases the zone model created in CustomInitialize.
			CustomDestroy();

		}

		public override void PostInitialize ()
		{
			base.PostInitialize();
			// Puts a recycled mine back at the origin with its lifetime, timer and power at their
			// defaults.
			base.X = 0f;
			base.Y = 0f;
			LifeTime = 3000f;
			ExplodeTimer = 0.5f;
			FirePower = 100;
		}

		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// Saves the mine's position and rotation, then zeroes them so the circles are attached
			// to a parent at the origin and unrotated.
			float oldXForCircleAttachment = base.RotationX;
			float oldYForCircleAttachment = base.RotationY;
			float oldZForCircleAttachment = base.RotationZ;
			float oldCircleX = X;
			float oldCircleY = Y;
			float oldCircleZ = Z;
			base.X = 0f;
			base.Y = 0f;
			base.Z = 0f;
			base.RotationX = 0f;
			base.RotationY = 0f;
			base.RotationZ = 0f;


			// AttachTo with true turns a circle's current absolute coordinates into its offset
			// from the parent. For example, with the mine at (100, 50) and a reset X of 0,
			// attaching without zeroing would store an offset of -100, and the circle would sit
			// 100 units left of the mine instead of on it.
			FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(mEffectArea, layerToAddTo);
			EffectArea.X = EffectAreaXReset;
			EffectArea.Y = EffectAreaYReset;
			EffectArea.Z = EffectAreaZReset;
			EffectArea.XVelocity = EffectAreaXVelocityReset;
			EffectArea.YVelocity = EffectAreaYVelocityReset;
			EffectArea.ZVelocity = EffectAreaZVelocityReset;
			EffectArea.RotationX = EffectAreaRotationXReset;
			EffectArea.RotationY = EffectAreaRotationYReset;
			EffectArea.RotationZ = EffectAreaRotationZReset;
			EffectArea.RotationXVelocity = EffectAreaRotationXVelocityReset;
			EffectArea.RotationYVelocity = EffectAreaRotationYVelocityReset;
			EffectArea.RotationZVelocity = EffectAreaRotationZVelocityReset;
			// Attaches only a circle with no parent yet, so a mine reused from the pool is not
			// attached twice.
			if (mEffectArea.Parent == null)
			{
				mEffectArea.AttachTo(this, true);
			}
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
			if (mCollision.Parent == null)
			{
				mCollision.AttachTo(this, true);
			}
			// Restores the saved position and rotation; the attached circles now sit at their
			// offsets from it.
			base.X = oldCircleX;
			base.Y = oldCircleY;
			base.Z = oldCircleZ;
			base.RotationX = oldXForCircleAttachment;
			base.RotationY = oldYForCircleAttachment;
			base.RotationZ = oldZForCircleAttachment;
		}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Brings attached children to their current positions before the entity stops being
			// updated automatically.
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}

		public static void LoadStaticContent (string contentManagerName)
		{
			// Always stores the name, even when the content is already loaded and the rest is
			// skipped.
			ContentManagerName = contentManagerName;
            // Set the content manager for Glue
			if (!IsStaticContentLoaded)
			{
                // Set before loading, so a repeated call returns early; only UnloadStaticContent
                // clears it.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No unload callback is registered for the global content manager.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("MineStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
				{
					bool registerUnload = false;
					// registerUnload records whether this call is the one that first loads the
					// file into the content manager; otherwise Load returns the collection already
					// loaded there.
					if (!FlatRedBallServices.IsLoaded<global::FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/itemmanagement/droppables/mine/collisionfile.shcx", ContentManagerName))
					{
						registerUnload = true;
					}
					CollisionFile = FlatRedBallServices.Load<global::FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/itemmanagement/droppables/mine/collisionfile.shcx", ContentManagerName);
					// A second, locked registration check that does nothing if the block above has
					// already registered.
					if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        lock (mLockObject)
                        {
                            if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                            {
                                FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("MineStaticUnload", UnloadStaticContent);
                                mHasRegisteredUnload = true;
                            }
                        }
					}
				}
				// Hook for hand-written static loading in the other part of the class.
				CustomLoadStaticContent(contentManagerName);
			}
		}

		public static void UnloadStaticContent ()
		{
			// Clears both flags, so the next LoadStaticContent loads the file and registers the
			// callback again.
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
			if (CollisionFile != null)
			{
				// Passes true unless the content manager is named "Global".
				CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
				CollisionFile = null;
			}
		}

        public static object GetStaticMember (string memberName)
        {
            // Only "CollisionFile" is recognised; any other name gives null.
            switch(memberName)
            {
                case  "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }

		object GetMember(string memberName)
		{
			switch(memberName)
			{
			}
			return null;
		}
	}
}
