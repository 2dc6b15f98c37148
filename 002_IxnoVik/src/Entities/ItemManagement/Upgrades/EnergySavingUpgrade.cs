/*
 * Lowers by EnergyReduction both XP values of every item in the player's inventory once this
 * upgrade is applied, clamping each value at 1. The class keeps its own static load flags but
 * reads and writes the content manager name through GenericUpgrade's static property, so all
 * upgrades share one name. PostInitialize sets the icon key, a price of 250 and a reduction of 8.
 * A guard flag stops the reduction from stacking, and it is cleared whenever the instance is added
 * to managers or copied.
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
	public class EnergySavingUpgrade : GenericUpgrade, FlatRedBall.Graphics.IDestroyable
	{
        /// <summary>
        /// Set once ApplyModifierOnPlayer has run, and cleared in CustomInitialize and in the copy
        /// constructor.
        /// </summary>
        private bool _modifier_applied;
        public int EnergyReduction = 8;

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
        public EnergySavingUpgrade(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
		
		public EnergySavingUpgrade(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;

		}
        // Initialize the instance of the entity (NOT static)
        protected override void InitializeEntity(bool addToManagers)
		{
			// Loads this type's static state before handing on to the base initialization.
			LoadStaticContent(ContentManagerName);

			base.InitializeEntity(addToManagers);
		}

        public EnergySavingUpgrade(EnergySavingUpgrade item, bool addToManagers) : base(item, addToManagers)
        {
            // Runs after the base copy constructor returns, so the source's reduction replaces
            // whatever value the field held by then.
            EnergyReduction = item.EnergyReduction;
            _modifier_applied = false;
        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
            
			// Runs after base.AddToManagers and resets the guard, so an instance added again can
			// apply its reduction again.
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
            Icon = "Upgrade_EnergySaving";
            Price = 250;
            EnergyReduction = 8;
            New = false;
        }
		
		/// <summary>
		/// The base call runs first. Nothing is attached between zeroing and restoring, so the
		/// transform ends unchanged.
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
		/// Uses the same once-per-load pattern as the other entities, registering its callback
		/// under its own key so that callback is kept apart from those of other types.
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EnergySavingUpgradeStaticUnload", new FlatRedBall.Content.UnloadMethod(UnloadStaticContent));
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
        /// Each item loses EnergyReduction from CurrentExperienceBeforeUnlock and from NeededXP
        /// separately, and each value is raised back to 1 if it drops below. With the default of 8,
        /// NeededXP 20 becomes 12, while NeededXP 5 becomes -3 and then 1. The flag is set only
        /// after every item has been adjusted.
        /// </summary>
        public override void ApplyModifierOnPlayer(Player playerReference)
        {
            // Must not be done twice
            if (!_modifier_applied)
            {
                for (int i = 0; i < playerReference.Inventory.ItemList.Count; i++)
                {
                    playerReference.Inventory.ItemList[i].CurrentExperienceBeforeUnlock -= EnergyReduction;
                    if (playerReference.Inventory.ItemList[i].CurrentExperienceBeforeUnlock < 1)
                    {
                        playerReference.Inventory.ItemList[i].CurrentExperienceBeforeUnlock = 1;
                    }
                    playerReference.Inventory.ItemList[i].NeededXP -= EnergyReduction;
                    if (playerReference.Inventory.ItemList[i].NeededXP < 1)
                    {
                        playerReference.Inventory.ItemList[i].NeededXP = 1;
                    }
                }
                _modifier_applied = true;
            }
        }

        // CustomInitialize
        private void CustomInitialize()
        {
            _modifier_applied = false;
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
