/*
 * Gives an upgrade the flame thrower icon key and a price of 400, built on GenericUpgrade, with an
 * empty ApplyModifierOnPlayer. Like the other upgrades, it keeps its own static load and
 * unload-registration flags and reads and writes the content manager name through GenericUpgrade's
 * shared static property. InitializeEntity loads this type's static content and then defers to the
 * base. AddToManagers, Activity and Destroy each run the base behaviour before their empty custom
 * hooks.
 */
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

namespace IxnoVik.Entities.ItemManagement.Upgrades
{
	public class FlameThrowerUpgrade : GenericUpgrade, FlatRedBall.Graphics.IDestroyable
	{
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            get
            {
                return GenericUpgrade.ContentManagerName;
            }
            set
            {
                GenericUpgrade.ContentManagerName = value;
            }
        }

        // Constructor
        public FlameThrowerUpgrade(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
		
		public FlameThrowerUpgrade(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;

		}
        // Initialize the instance of the entity (NOT static)
        protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);

			base.InitializeEntity(addToManagers);
		}

        /// <summary>
        /// Copies only what the base copy constructor copies, because this type adds no instance
        /// fields.
        /// </summary>
        public FlameThrowerUpgrade(FlameThrowerUpgrade item, bool addToManagers) : base(item, addToManagers)
        {

        }

        /// <summary>
        /// Records the layer, lets the base add the object, and runs CustomInitialize last.
        /// </summary>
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
			CustomDestroy();
		}

        /// <summary>
        /// Calls the base first so these assignments replace any defaults it sets.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            Icon = "Upgrade_FlameThrower";
            Price = 400;
            New = false;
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
			X = oldPositionX;
			Y = oldPositionY;
			Z = oldPositionZ;
			RotationX = oldRotationX;
			RotationY = oldRotationY;
			RotationZ = oldRotationZ;
		}

		/// <summary>
		/// The base runs first, so the dependency update and conversion happen in both the base and
		/// this override.
		/// </summary>
		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			
			// Generated ConvertToManuallyUpdated
			ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}
		/// <summary>
		/// Stores the name on every call. The unload callback is attached only for a non-global
		/// content manager and only while mHasRegisteredUnload is false.
		/// </summary>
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("FlameThrowerUpgradeStaticUnload", new FlatRedBall.Content.UnloadMethod(UnloadStaticContent));
                        mHasRegisteredUnload = true;
                    }
                }
                
                
                CustomLoadStaticContent(contentManagerName);
                
			}
		}
		/// <summary>
		/// Clearing both flags makes the next LoadStaticContent register the callback again.
		/// </summary>
		public static new void UnloadStaticContent () 
		{
			IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
		}
		
		private object GetMember (string memberName)
		{
            switch(memberName)
            {
            }
			return null;
		}

        public override void ApplyModifierOnPlayer(Player playerReference)
        { 
        }

        // SetByDerived CustomInitialize
        private void CustomInitialize()
        {

        }

        // CommonUpgradeActivity
        private void CustomActivity()
        {

        }

        // CustomDestroy
        private void CustomDestroy()
        {

        }

        // SetByDerived CustomLoadStaticContent
        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }
	}
}
