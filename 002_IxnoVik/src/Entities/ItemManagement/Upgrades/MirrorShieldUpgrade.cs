/*
 * Defines the mirror shield shop upgrade, which works through two statics: ApplyModifierOnPlayer
 * raises Shield.MirrorShield, and BulletTexture gives the reflected bullets their look.
 * InitializeEntity loads static content before base initialization. AddToManagers stores the
 * layer, lets the base add the entity, and only then loads the texture. Static loading does its
 * work once, until the registered content manager unloads and UnloadStaticContent clears the
 * flags. PostInitialize replaces the base's icon, price and New flag.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GraphicEngine;
using IxnoVik.Entities.ItemManagement.Items;

namespace IxnoVik.Entities.ItemManagement.Upgrades
{
	/// <summary>
	/// Mirror shield: an enemy bullet stopped by the shield is sent back as three player bullets
	/// drawn with BulletTexture (EnemyBullet.ManageCollision). The shield item clears the flag
	/// when it is added, so it is set again each frame while the upgrade is carried.
	/// </summary>
	public class MirrorShieldUpgrade : GenericUpgrade, IDestroyable
	{
        /// <summary>
        /// Texture of the reflected bullets, loaded when the upgrade is added to the managers.
        /// </summary>
        public static Texture2D BulletTexture;

        /// <summary>
        /// This forwards to GenericUpgrade's static, so setting it here changes it for every
        /// upgrade.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return GenericUpgrade.ContentManagerName; }
            set { GenericUpgrade.ContentManagerName = value; }
        }

        /// <summary>
        /// Lock held only while the unload method is registered with the content manager.
        /// </summary>
        static object mLockObject = new object();
        /// <summary>
        /// True once UnloadStaticContent is registered; reset by it so the next load registers
        /// again.
        /// </summary>
        static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Makes LoadStaticContent skip its body after the first call until the content manager
        /// unloads.
        /// </summary>
        static bool IsStaticContentLoaded = false;

        public MirrorShieldUpgrade(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public MirrorShieldUpgrade(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            // Runs once the base constructor is done; because the property forwards to
            // GenericUpgrade, every upgrade sees the new name.
            ContentManagerName = contentManagerName;
        }

        /// <summary>
        /// Copy constructor that leaves all copying to the base.
        /// </summary>
        public MirrorShieldUpgrade(MirrorShieldUpgrade item, bool addToManagers) :
            base(item, addToManagers)
        {
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // Loading static content first means the unload hook is registered before base
            // initialization runs.
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(Layer layerToAddTo)
        {
            // The layer is stored before the base adds the entity, and CustomInitialize, which
            // loads BulletTexture, runs after it.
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
            // Set after base.PostInitialize so they take priority over the base's values; the
            // price is 300.
            Icon = "Upgrade_Mirror";
            Price = 300;
            New = false;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Saving, zeroing and restoring position and rotation leaves them as they were before
            // the call.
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
            // Updating dependencies first fixes the current position relative to any parent before
            // the sprite manager stops updating the object.
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            // Assigned on every call, so the last content manager name passed is the one shared by
            // all upgrades.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager gets no hook, so with it the loaded flag stays
                    // set.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("MirrorShieldUpgradeStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            // Resets both flags so the next load runs its body and registers its hook again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        object GetMember(string memberName)
        {
            // Returns null for every member name.
            return null;
        }

        private void CustomInitialize()
        {
            // Runs on every AddToManagers; since the field is static, each load replaces the
            // texture for all instances. It is loaded through the render manager's content, and
            // UnloadStaticContent leaves it as it is.
            BulletTexture = RenderManager.Instance.Content.Load<Texture2D>("Entities/Bullets/MultiShootBullet/shoot");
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
            // The flag is a static on Shield, so it applies to shields regardless of which player
            // is passed in.
            Shield.MirrorShield = true;
        }
	}
}
