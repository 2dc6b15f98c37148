/*
 * Defines the big shoot upgrade, priced at 300, which switches the player's bullets to the big
 * type when applied. Instances are built from a content manager name or copied from another
 * upgrade. They load static content once per unload cycle and follow the base-first lifecycle with
 * local hooks. ApplyModifierOnPlayer changes the player's bullet manager only when it still holds
 * the base bullet type. It also sets the triple-bullet type in a static, which affects every
 * triple shot, not just this player's.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using IxnoVik.Entities.Bullets;

namespace IxnoVik.Entities.ItemManagement.Upgrades
{
	/// <summary>
	/// Big shoot: the main weapon fires big bullets, and triple shots fire three big bullets. Items
	/// applied after the upgrades may still switch the bullet type while they are in use.
	/// </summary>
	public class BigShootUpgrade : GenericUpgrade, IDestroyable
	{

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

        public BigShootUpgrade(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public BigShootUpgrade(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            // Stores the name in the static shared with GenericUpgrade, so it also changes what
            // every other upgrade reads.
            ContentManagerName = contentManagerName;
        }

        public BigShootUpgrade(BigShootUpgrade item, bool addToManagers) :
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
            // Set after the base call so they take precedence over base defaults.
            Icon = "Upgrade_Big_Shoot";
            Price = 300;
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
            // Updates attached positions before the sprite manager stops updating the entity each
            // frame, so it keeps current world coordinates.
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
                        // One callback per load cycle and none for the global manager; the string
                        // is the key the callback is stored under.
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BigShootUpgradeStaticUnload", UnloadStaticContent);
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
            // Only the Base type is replaced: if the bullet type is already something else, for
            // example set by an item, it is left unchanged.
            if (playerReference.BulletManager.CurrentBulletType == BulletManager.BulletType.Base)
                playerReference.BulletManager.CurrentBulletType = BulletManager.BulletType.Big;
            // Unconditional static write, so triple shots become big even when the check above
            // kept a different main bullet type.
            TripleBullet.TripleType = TripleBullet.TripleBulletType.Big;
        }
	}
}
