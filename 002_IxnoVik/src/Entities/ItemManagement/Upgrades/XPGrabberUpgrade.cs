/*
 * Sets the player's attraction circle radius to NewRadius, 6 by default, and gives the upgrade its
 * icon key and a price of 200. It follows the same pattern as the other upgrades. It has per-type
 * static load flags and shares the content manager name through GenericUpgrade. InitializeEntity
 * loads static content before deferring to the base, and the overrides run the base before their
 * empty custom hooks.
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
	public class XPGrabberUpgrade : GenericUpgrade, FlatRedBall.Graphics.IDestroyable
	{
        /// <summary>
        /// An absolute radius written to the player's attraction circle, not an amount added to it.
        /// </summary>
        public float NewRadius = 6;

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
        public XPGrabberUpgrade(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
		
		public XPGrabberUpgrade(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;

		}
        // Initialize the instance of the entity (NOT static)
        protected override void InitializeEntity(bool addToManagers)
		{
			// Loads this type's static state before the base initialization runs.
			LoadStaticContent(ContentManagerName);

			base.InitializeEntity(addToManagers);
		}

        public XPGrabberUpgrade(XPGrabberUpgrade item, bool addToManagers) : base(item, addToManagers)
        {
            // Carries a customized radius over from the source, assigned after the base copy
            // constructor returns.
            NewRadius = item.NewRadius;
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
			CustomDestroy();
		}

        public override void PostInitialize()
        {
            base.PostInitialize();
            Icon = "Upgrade_XP";
            // Runs after base.PostInitialize, so the radius is put back to 6 whatever was assigned
            // before.
            NewRadius = 6;
            Price = 200;
            New = false;
        }
		
		/// <summary>
		/// Nothing is attached between zeroing and restoring, so the transform ends unchanged.
		/// </summary>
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

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			
			// Generated ConvertToManuallyUpdated
			ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}
		/// <summary>
		/// Loads once per content-manager cycle and registers its own unload key, but only for a
		/// non-global content manager.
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("XPGrabberUpgradeStaticUnload", new FlatRedBall.Content.UnloadMethod(UnloadStaticContent));
                        mHasRegisteredUnload = true;
                    }
                }
                
                
                CustomLoadStaticContent(contentManagerName);
                
			}
		}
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

        /// <summary>
        /// Assigns rather than adds, so applying twice gives the same result: with the default, the
        /// radius becomes 6 whatever it was before. playerReference and its PlayerAttractCircle
        /// must be non-null.
        /// </summary>
        public override void ApplyModifierOnPlayer(Player playerReference)
        {
            playerReference.PlayerAttractCircle.Radius = NewRadius;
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
