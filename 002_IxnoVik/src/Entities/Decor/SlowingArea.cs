/*
 * A decor entity that slows any active enemy or player overlapping a hidden rectangular area. All
 * instances share one static shape collection, loaded once per load cycle through
 * LoadStaticContent. InitializeEntity clones the rectangle "AxisAlignedRectangle1" from that
 * collection for each instance. AddToManagersBottomUp adds the clone to the shape manager and
 * attaches it to the entity, and CustomInitialize then hides it. Load places a 3D model at the
 * entity's position, and Destroy removes both the rectangle and the model. The collision methods
 * divide motion by SlowPower on each call in which they detect an overlap.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Utilities;
using FlatRedBall.Content;
using IxnoVik.Factories;
using IxnoVik.Entities.Enemies;

using FlatRedBall.Math.Geometry;
namespace IxnoVik.Entities.Decor
{
	public class SlowingArea : IxnoVik.Entities.Decor.GenericDecor, FlatRedBall.Graphics.IDestroyable
	{
        // This is made static so that static lazy-loaded content can access it.
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
        
        // This is made static so that static lazy-loaded content can access it.
        public new static string ContentManagerName
        {
            get
            {
                return IxnoVik.Entities.Decor.GenericDecor.ContentManagerName;
            }
            set
            {
                IxnoVik.Entities.Decor.GenericDecor.ContentManagerName = value;
            }
        }

        /// <summary>
        /// Divisor applied to enemy motion on each overlapping call: a velocity of (10,0,0) becomes
        /// about (7.69,0,0).
        /// </summary>
        public float SlowPower = 1.3f;

        /// <summary>
        /// Shared by all instances; stays null until LoadStaticContent runs and is cleared again by
        /// UnloadStaticContent.
        /// </summary>
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;

        /// <summary>
        /// This instance's own clone of the file rectangle, so each entity can move its area
        /// independently.
        /// </summary>
        private FlatRedBall.Math.Geometry.AxisAlignedRectangle EffectArea;

        private NorroLor.SPG_ModelDrawableBatch _model;


        public SlowingArea(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public SlowingArea(string contentManagerName, bool addToManagers)  : 
			base(contentManagerName, addToManagers)
		{


			// Stores the name in the shared static after the base constructor has run, so later
			// static loads use this manager.
			ContentManagerName = contentManagerName;
		}

		protected override void InitializeEntity(bool addToManagers)
		{
			// Must come before the clone below, because CollisionFile is null until static content
			// has been loaded.
			LoadStaticContent(ContentManagerName);

			

            EffectArea = CollisionFile.AxisAlignedRectangles.FindByName("AxisAlignedRectangle1").Clone();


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
			// The base teardown runs first; the rectangle and the model are then removed
			// separately, because this class created them itself.
			base.Destroy();






			if (EffectArea != null)
			{
				FlatRedBall.Math.Geometry.ShapeManager.Remove(EffectArea);
			}
			

            CustomDestroy();
		}

		public override void PostInitialize ()
		{

			base.PostInitialize();
			// Restores the default after the base post-initialization, overwriting any value
			// assigned earlier.
			SlowPower = 1.3f;

			
			
			
			
			

		}

		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{

			base.AddToManagersBottomUp(layerToAddTo);

			// Position and rotation are zeroed temporarily so that AttachTo with changeRelative
			// true records the rectangle's file coordinates as its offset from the entity. The
			// saved values are restored afterwards.
			float oldXFloat = RotationX;
			float oldYFloat = RotationY;
			float oldZFloat = RotationZ;
			float oldPositionX = X; float oldPositionY = Y; float oldPositionZ = Z;
			            X = 0f;
            Y = 0f;
            Z = 0f;
			RotationX = 0.0f;
			RotationY = 0.0f;
			RotationZ = 0.0f;
            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(EffectArea, layerToAddTo);
    
			
            // Guards against attaching twice if the rectangle already has a parent.
            if (EffectArea.Parent == null)
            {
                EffectArea.AttachTo(this, true);
            }
			
			X = oldPositionX; Y = oldPositionY; Z = oldPositionZ;
			RotationX = oldXFloat; RotationY = oldYFloat; RotationZ = oldZFloat;
		}

        public override void ConvertToManuallyUpdated()
        {

            base.ConvertToManuallyUpdated();

            // Brings absolute positions of attached children up to date before the SpriteManager
            // stops updating this object automatically.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            
            
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            // Updated on every call, even when the content is already loaded, so
            // UnloadStaticContent later uses the latest manager name.
            ContentManagerName = contentManagerName;
            // The flag is cleared only by UnloadStaticContent, so the file is reloaded only after
            // an unload.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // Register unload method even if the file is already loaded since it could have been unregistered
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SlowingAreaStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }




				bool loadedFromFrb = false;
				if (FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/slowingarea/collisionfile.shcx", ContentManagerName))
				{
					loadedFromFrb = true;
				}
				CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/slowingarea/collisionfile.shcx", ContentManagerName);
				// We want to preserve the file state here.
				// If it's already loaded, then this would be an unnecessary increment, and our content
				// manager reference status wouldb e off.
				if (!loadedFromFrb && ContentManagerName != FlatRedBallServices.GlobalContentManager)
				{
					// Register the unload here just in case the static collisionfile is actually shared.
					// This way we don't crash when unloading the EntityList for collision if the collision file
					// was the only thing that was shared.
					// If the file was already loaded as non-static, then the ref count would have already been managed,
					// but we can't know that until runtime, so we need to just blanket unregister here.
					lock (mLockObject)
					{
						if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
						{
							FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SlowingAreaStaticUnload", UnloadStaticContent);
							mHasRegisteredUnload = true;
						}
					}

				}




				



				CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// Runs as the content manager's unload callback. It resets both flags so the next
        /// LoadStaticContent reloads the file and registers the callback again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;









			if (CollisionFile != null)
			{
				CollisionFile.RemoveFromManagers(ContentManagerName != FlatRedBallServices.GlobalContentManager);
				CollisionFile = null;
			}



        }

        /// <summary>
        /// Looks up static content by name; any name other than "CollisionFile" returns null.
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

        /// <summary>
        /// The switch has no cases, so this always returns null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }

		private void CustomInitialize()
		{
            // Runs after AddToManagers has registered the rectangle, so it stays usable for
            // collision but is not drawn.
            EffectArea.Visible = false;
		}

		private void CustomActivity()
		{
		}

		private void CustomDestroy()
		{
            if (_model != null)
            {
                // Stops any spin on the model before it is removed from the render manager.
                _model.RotationZVelocity = 0f;
                GraphicEngine.RenderManager.Instance.RemoveModel(_model);
                _model = null;
            }
		}

		private static void CustomLoadStaticContent(string contentManagerName)
		{}

        public sealed override void Load()
        {
            // The model is created at the current Position with zero rotation and unit scale, so
            // Load should run after the entity has been placed.
            _model = GraphicEngine.RenderManager.Instance.AddModel("Models/Decors/Slow_Area", GraphicEngine.RenderManager.MaterialType.EnnemyLambert, Position, new Microsoft.Xna.Framework.Vector3(0f, 0f, 0f), new Microsoft.Xna.Framework.Vector3(1f, 1f, 1f));
        }

        /// <summary>
        /// Inactive enemies are ignored. A TwinEnemy has its Acceleration divided and keeps its
        /// Velocity unchanged; every other enemy has its Velocity divided.
        /// </summary>
        public sealed override void CollideAgainstEnemy(BaseEnemy enemy)
        {
            if (enemy.IsActive && enemy.Collision.CollideAgainst(EffectArea))
            {
                if (enemy is TwinEnemy)
                {
                    enemy.Acceleration /= SlowPower;
                    return;
                }
                enemy.Velocity /= SlowPower;
            }
        }

        /// <summary>
        /// Has no effect while the immunity upgrade is on.
        /// </summary>
        public sealed override void CollideAgainstPlayer(Player playerRef)
        {
            if (!IxnoVik.Entities.ItemManagement.Upgrades.ImmuneUpgrade.UPGRADE_ON && playerRef.HitCollision.CollideAgainst(EffectArea))
            {
                // In FredMode the current screen is cast to BonusRoomScreen. Speed is cut to 10%
                // while a barrel is carried and to 75% otherwise; SlowPower is not used in this
                // branch.
                if (playerRef.FredMode)
                {
                    if (((IxnoVik.Screens.BonusRoomScreen)IxnoVik.Screens.ScreenManager.CurrentScreen).CarryingBarrel != null)
                    {
                        playerRef.Velocity *= 0.1f;
                        return;
                    }
                    playerRef.Velocity *= 0.75f;
                    return;
                }
                // The divisor is 1.3 × 0.9 = 1.17, so a speed of 10 drops to about 8.55, which is
                // a milder slowdown than enemies receive.
                playerRef.Velocity /= SlowPower * 0.9f;
            }
        }
}
}
