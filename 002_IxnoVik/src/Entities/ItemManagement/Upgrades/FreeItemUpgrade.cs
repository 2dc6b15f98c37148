/*
 * Defines the free item upgrade, priced at 400, which zeroes the remaining unlock experience of
 * the first inventory item. ApplyModifierOnPlayer does this at most once per instance, guarded by
 * a flag. The flag is set only when the inventory exists and holds at least one item, so earlier
 * calls leave it clear and try again on the next call. CustomInitialize clears the flag whenever
 * the entity is added to managers, so the effect can happen again after that. Static content
 * loading and the lifecycle overrides follow the same base-first pattern as the other upgrades.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using IxnoVik.Entities.ItemManagement.Items;

namespace IxnoVik.Entities.ItemManagement.Upgrades
{
	/// <summary>
	/// Free item: the first item of the inventory needs no energy to unlock. Its remaining XP is set
	/// to 0 once per room, so the first energy picked up unlocks it (GenericItem.ManageUnlock).
	/// </summary>
	public class FreeItemUpgrade : GenericUpgrade, IDestroyable
	{
        /// <summary>
        /// True once the first item has been handled; blocks further calls until CustomInitialize
        /// resets it.
        /// </summary>
        private bool _applied;

        /// <summary>
        /// This forwards to GenericUpgrade's static, so setting it here changes it for every
        /// upgrade.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return GenericUpgrade.ContentManagerName; }
            set { GenericUpgrade.ContentManagerName = value; }
        }

        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        public FreeItemUpgrade(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public FreeItemUpgrade(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        /// <summary>
        /// Copies from another instance through GenericUpgrade; _applied is not copied here, so it
        /// starts as false unless CustomInitialize or ApplyModifierOnPlayer changes it.
        /// </summary>
        public FreeItemUpgrade(FreeItemUpgrade item, bool addToManagers) :
            base(item, addToManagers)
        {
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(Layer layerToAddTo)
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
            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            Icon = "Upgrade_FreeItem";
            // Set after base.PostInitialize so these values replace the base's.
            Price = 400;
            New = false;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float tempRotationX = this.RotationX;
            float tempRotationY = this.RotationY;
            float tempRotationZ = this.RotationZ;
            float tempX = this.X;
            float tempY = this.Y;
            float tempZ = this.Z;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            this.X = tempX;
            this.Y = tempY;
            this.Z = tempZ;
            this.RotationX = tempRotationX;
            this.RotationY = tempRotationY;
            this.RotationZ = tempRotationZ;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("FreeItemUpgradeStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        object GetMember(string memberName)
        {
            return null;
        }

        private void CustomInitialize()
        {
            // Runs on each AddToManagers, so every time the entity is added the free unlock can
            // apply again.
            _applied = false;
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

        public override void ApplyModifierOnPlayer(Player playerReference)
        {
            // A null inventory returns without setting _applied, so the next call tries again.
            if (_applied || playerReference.Inventory == null)
                return;

            // An empty list also leaves _applied false: if the first call sees 0 items and the
            // next sees 1 locked item, that second call zeroes its experience.
            if (playerReference.Inventory.ItemList.Count > 0)
            {
                GenericItem item = playerReference.Inventory.ItemList[0];
                // Only index 0 is considered; a locked item gets 0 experience remaining, so the
                // next energy pickup unlocks it.
                if (item.Locked)
                    item.CurrentExperienceBeforeUnlock = 0;
                // Set even when item 0 was already unlocked, so a later locked first item gets no
                // free unlock while the flag stays true.
                _applied = true;
            }
        }
	}
}
