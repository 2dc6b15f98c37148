/*
 * Builds the trail zone entity's framework side. It loads a shared shape file once per content
 * manager, clones the circles named Effect and Collision for each instance, and attaches them so
 * they move with the zone. The loaded collection, the captured reset values and the load and
 * unload flags are static and shared by all trail zones, while the content manager name is shared
 * with GenericZone. InitializeEntity loads static content before cloning. AddToManagers then runs
 * CustomInitialize, Activity calls CustomActivity after the base update, and Destroy returns a
 * pooled zone to TrailZoneFactory, removes both circles and calls CustomDestroy.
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
	public partial class TrailZone : GenericZone, IDestroyable, Performance.IPoolable
	{
        // This is made static so that static lazy objects (i.e. FlatRedBall.Math.PositionedObjectList<T>,
        // FlatRedBall.Graphics.Text, etc.) defined in Glue can have their ContentManagerName set to this.
        // This way they will be loaded in the correct content manager.
        public static string ContentManagerName
        {
            // Reads and writes GenericZone's static, so trail zones, GenericZone and every other
            // class forwarding this way see one content manager name.
            get { return GenericZone.ContentManagerName; }
            set
            {
                GenericZone.ContentManagerName = value;
            }
        }
						
														        /// <summary>
														        /// Lock around the unload registration, so concurrent
														        /// loads register the callback only once.
														        /// </summary>
														        private static object mLockObject = new object();
				/// <summary>
				/// Records that UnloadStaticContent is registered with the current non-global
				/// content manager; it is cleared again on unload.
				/// </summary>
				private static bool mHasRegisteredUnload = false;
		
        // This is used to prevent double-calling the static LoadStaticContent and UnloadStaticContent methods
        static bool IsStaticContentLoaded = false;
		
		/// <summary>
		/// Template circles loaded from the trail zone's shape file; null before loading and after
		/// unloading.
		/// </summary>
		private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
		/// <summary>
		/// Static reset values for the Effect circle and then the Collision circle. They are
		/// captured after cloning and written back when the zone is added to managers, so every use
		/// of a pooled zone starts from the file's values.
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
		/// Pool slot and in-use flag; Destroy calls TrailZoneFactory.MakeUnused only while Used is
		/// true.
		/// </summary>
		public int Index { get; set; }
		public bool Used { get; set; }

		/// <summary>
		/// Damage per second of contact; PostInitialize puts it back to 50 each time.
		/// </summary>
		public float DamagePerSecond = 50f;

		public TrailZone(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public TrailZone(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			// Stores the name in the shared static read by LoadStaticContent and
			// UnloadStaticContent.
			ContentManagerName = contentManagerName;
			

		}

		protected override void InitializeEntity(bool addToManagers)
		{
			// We do this first because we may need to
			// create the layer
			LoadStaticContent(ContentManagerName);
			// The effect circle in this file is named Effect. Cloning gives each zone its own
			// circles and leaves the loaded templates unchanged.
			mEffectArea = CollisionFile.Circles.FindByName("Effect").Clone();
			mCollision = CollisionFile.Circles.FindByName("Collision").Clone();
			// Overwritten by each new instance, always from clones of the same loaded circles.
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
			CustomInitialize();

		}

		public override void Activity()
		{
			base.Activity();
			CustomActivity();
		}

		public override void Destroy()
		{
			// Base teardown first, then back to the pool if in use, then both circles leave the
			// shape manager; CustomDestroy runs last.
			base.Destroy();
			
			if (Used) { TrailZoneFactory.MakeUnused(this, false); }
			if (EffectArea != null)
			{
				FlatRedBall.Math.Geometry.ShapeManager.Remove(EffectArea);
			}
			if (Collision != null)
			{
				FlatRedBall.Math.Geometry.ShapeManager.Remove(Collision);
			}

			CustomDestroy();

		}

		public override void PostInitialize ()
		{
			base.PostInitialize();
			// Resets the position to the origin and restores the lifetime of 3 and the damage of
			// 50 on each PostInitialize.
			base.X = 0f;
			base.Y = 0f;
			LifeTime = 3f;
			DamagePerSecond = 50f;
		}

		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// Saves and then zeroes the zone's position and rotation, because AttachTo with true
			// converts a circle's absolute coordinates into offsets from the parent.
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


			FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(mEffectArea, layerToAddTo);
			// For example, with the zone at (20, -40) and reset X and Y of 0, attaching in place
			// would store an offset of (-20, 40), and the circle would sit that far from the zone
			// instead of on its centre.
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
			// A circle already attached during an earlier use is not attached again.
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
			// Puts back the saved position and rotation; the circles now sit at their offsets from
			// it.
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
			// Updates the positions of attached children before automatic updating stops.
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}

		public static void LoadStaticContent (string contentManagerName)
		{
			// Set on every call, even when the loading below is skipped.
			ContentManagerName = contentManagerName;
            // Set the content manager for Glue
			if (!IsStaticContentLoaded)
			{
                // Set before the load, so repeat calls return early until UnloadStaticContent
                // clears it.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No unload callback is registered for the global content manager.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TrailZoneStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
				{
					bool registerUnload = false;
					// True only when this call is the first to load the file into the content
					// manager.
					if (!FlatRedBallServices.IsLoaded<global::FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/itemmanagement/droppables/trailzone/collisionfile.shcx", ContentManagerName))
					{
						registerUnload = true;
					}
					CollisionFile = FlatRedBallServices.Load<global::FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/itemmanagement/droppables/trailzone/collisionfile.shcx", ContentManagerName);
					// A locked second check, which does nothing if the callback was already
					// registered above.
					if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        lock (mLockObject)
                        {
                            if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                            {
                                FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TrailZoneStaticUnload", UnloadStaticContent);
                                mHasRegisteredUnload = true;
                            }
                        }
					}
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}

		public static void UnloadStaticContent ()
		{
			// Clearing both flags lets the next LoadStaticContent reload the file and register
			// again.
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
			if (CollisionFile != null)
			{
				// The argument is true for any content manager not named "Global".
				CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
				CollisionFile = null;
			}
		}

        public static object GetStaticMember (string memberName)
        {
            // Only "CollisionFile" maps to a value; other names return null.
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
