/*
 * Builds a shop catalogue that is fixed in code: eight items, eight upgrades and three supplies.
 * Each one is created without being added to managers, given a name, and appended to one of the
 * three lists the ShopLists base exposes. InitializeEntity fills the lists before calling the base
 * initializer. AddToManagersBottomUp later registers each child on the given layer and attaches it
 * to the shop, while Activity, Destroy and ConvertToManuallyUpdated walk the lists to pass those
 * calls on. Static content loading is guarded by flags shared by the whole class, and an unload
 * callback on the named content manager resets those flags.
 */
namespace IxnoVik.Entities.Shop
{
    using System;
    using System.Linq;
    using FlatRedBall;
    using FlatRedBall.Input;
    using FlatRedBall.Instructions;
    using FlatRedBall.Graphics;
    using FlatRedBall.Math;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Media;
    using SpriteManager = FlatRedBall.SpriteManager;
    using FlatRedBall.Math.Geometry;

    using IxnoVik.Entities.ItemManagement.Upgrades;
    using IxnoVik.Entities.ItemManagement.Items;
    using IxnoVik.Entities.ItemManagement.Supplies;

    /// <summary>
    /// Destroying a shop destroys every entry in its three lists as well, so the catalogue entities
    /// belong to the shop that created them and should not be reused after it is destroyed.
    /// </summary>
    public class Stage2ScreenShop : ShopLists, IDestroyable
    {
        /// <summary>
        /// Each child is kept in a field so PostInitialize and AddToManagersBottomUp can reach it
        /// directly by its concrete type; the lists hold the same instances for loops that only
        /// need the base type.
        /// </summary>
        private IxnoVik.Entities.ItemManagement.Items.MineItem Mine;
        private IxnoVik.Entities.ItemManagement.Items.BarrelRollItem BarrelRoll;
        private IxnoVik.Entities.ItemManagement.Items.AutoTurretItem Turret;
        private IxnoVik.Entities.ItemManagement.Items.SpeedBoostItem Nitro;
        private IxnoVik.Entities.ItemManagement.Items.Shield Shield;
        private IxnoVik.Entities.ItemManagement.Items.EnergizerItem Energizer;
        private IxnoVik.Entities.ItemManagement.Items.RapidShoot RapidShoot;
        private IxnoVik.Entities.ItemManagement.Items.FlameThrowerItem FlameThrower;
        private IxnoVik.Entities.ItemManagement.Upgrades.MirrorShieldUpgrade Mirror;
        private IxnoVik.Entities.ItemManagement.Upgrades.ArmorUpgrade Armor;
        private IxnoVik.Entities.ItemManagement.Upgrades.XPGrabberUpgrade Magnet;
        private IxnoVik.Entities.ItemManagement.Upgrades.SpeedUpgrade Speed;
        private IxnoVik.Entities.ItemManagement.Upgrades.EnergySavingUpgrade EnergySaving;
        private IxnoVik.Entities.ItemManagement.Upgrades.RapidShootUpgrade ShootSpeed;
        private IxnoVik.Entities.ItemManagement.Upgrades.CooldownUpgrade Cooldown;
        private IxnoVik.Entities.ItemManagement.Upgrades.HeatingUpgrade Heat;
        private IxnoVik.Entities.ItemManagement.Supplies.RepairKit RepairKit;
        private IxnoVik.Entities.ItemManagement.Supplies.Map Map;
        private IxnoVik.Entities.ItemManagement.Supplies.Scan Scan;

        /// <summary>
        /// Shared by every Stage2ScreenShop: the lock guards the unload registration,
        /// mHasRegisteredUnload stops the callback from being added twice, and
        /// IsStaticContentLoaded makes LoadStaticContent do its work once until UnloadStaticContent
        /// clears it.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Runs at the end of AddToManagers, after the base has registered the shop; it is empty,
        /// so setup that needs the shop already in the managers belongs here.
        /// </summary>
        private void CustomInitialize()
        {
        }

        /// <summary>
        /// Called every frame at the end of Activity, after all supplies have run their own
        /// Activity.
        /// </summary>
        private void CustomActivity()
        {
        }

        /// <summary>
        /// Called last in Destroy, after the base and all three lists have been destroyed, so the
        /// child entities are already gone when it runs.
        /// </summary>
        private void CustomDestroy()
        {
        }

        /// <summary>
        /// Reached only from the one-time branch of LoadStaticContent, so anything loaded here
        /// happens once per load cycle.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        // This is made global so that static lazy-loaded content can access it.
        public new static string ContentManagerName
        {
            // The storage lives in ShopLists; this property hides the base one with new but reads
            // and writes the same static value, so every shop and ShopLists itself see one name.
            get
            {
                return ShopLists.ContentManagerName;
            }
            set
            {
                ShopLists.ContentManagerName = value;
            }
        }

        // This constructor is needed by screens since they take this form.  Entities can be added 
        // with other forms.
        public Stage2ScreenShop(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }

        // This constructor is called either by the screen or by other Entities.
        // It assigns the ContentManagerName then calls an internal method.  This
        // is done for cleaner organization.

        public Stage2ScreenShop(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            // Set after the base constructor returns. Because the value is static, creating any
            // shop with a different name changes it for all instances.
            ContentManagerName = contentManagerName;
        }

        // Initialize is called by the base Entity.  The funtions called within here
        // are the ones which actually create the objectrs and prepare everything for use.
        // This method should not be called by your code.  

        // Note that there is no parameterless version of Initialize.  This is to decrease
        // the chance that code from Entity (or a child class of Entity) that expects code
        // to be necessarily run in the ctor (if we had a parameterless version of 
        // Initialize.

        protected override void InitializeEntity(bool addToManagers)
        {
            // Initialize the content manager BEFORE we call entity initialize.
            // This is because the Entity initialize classes
            // may rely on content being loaded.

            LoadStaticContent(ContentManagerName);

            // First InitializeEntity will create the Entity and any objects it references,
            // such as Collision.

            mShopWeapons = new FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Items.GenericItem>();

            // Children are built with addToManagers false, so nothing is registered with the
            // managers yet; AddToManagersBottomUp adds them later on the layer handed to the shop.
            // Every child uses the shop's content manager name.
            Mine = new IxnoVik.Entities.ItemManagement.Items.MineItem(ContentManagerName, false);

            Mine.Name = "Mine";

            BarrelRoll = new IxnoVik.Entities.ItemManagement.Items.BarrelRollItem(ContentManagerName, false);

            BarrelRoll.Name = "BarrelRoll";

            Turret = new IxnoVik.Entities.ItemManagement.Items.AutoTurretItem(ContentManagerName, false);

            Turret.Name = "Turret";

            Nitro = new IxnoVik.Entities.ItemManagement.Items.SpeedBoostItem(ContentManagerName, false);

            Nitro.Name = "Nitro";

            Shield = new IxnoVik.Entities.ItemManagement.Items.Shield(ContentManagerName, false);

            Shield.Name = "Shield";

            Energizer = new IxnoVik.Entities.ItemManagement.Items.EnergizerItem(ContentManagerName, false);

            Energizer.Name = "Energizer";

            RapidShoot = new IxnoVik.Entities.ItemManagement.Items.RapidShoot(ContentManagerName, false);

            RapidShoot.Name = "RapidShoot";

            FlameThrower = new IxnoVik.Entities.ItemManagement.Items.FlameThrowerItem(ContentManagerName, false);

            FlameThrower.Name = "FlameThrower";

            mShopUpgrades = new FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Upgrades.GenericUpgrade>();

            Mirror = new IxnoVik.Entities.ItemManagement.Upgrades.MirrorShieldUpgrade(ContentManagerName, false);

            Mirror.Name = "Mirror";

            Armor = new IxnoVik.Entities.ItemManagement.Upgrades.ArmorUpgrade(ContentManagerName, false);

            Armor.Name = "Armor";

            Magnet = new IxnoVik.Entities.ItemManagement.Upgrades.XPGrabberUpgrade(ContentManagerName, false);

            Magnet.Name = "Magnet";

            Speed = new IxnoVik.Entities.ItemManagement.Upgrades.SpeedUpgrade(ContentManagerName, false);

            Speed.Name = "Speed";

            EnergySaving = new IxnoVik.Entities.ItemManagement.Upgrades.EnergySavingUpgrade(ContentManagerName, false);

            EnergySaving.Name = "EnergySaving";

            ShootSpeed = new IxnoVik.Entities.ItemManagement.Upgrades.RapidShootUpgrade(ContentManagerName, false);

            ShootSpeed.Name = "ShootSpeed";

            Cooldown = new IxnoVik.Entities.ItemManagement.Upgrades.CooldownUpgrade(ContentManagerName, false);

            Cooldown.Name = "Cooldown";

            Heat = new IxnoVik.Entities.ItemManagement.Upgrades.HeatingUpgrade(ContentManagerName, false);

            Heat.Name = "Heat";

            mShopSupplies = new FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Supplies.GenericSupply>();

            RepairKit = new IxnoVik.Entities.ItemManagement.Supplies.RepairKit(ContentManagerName, false);

            RepairKit.Name = "RepairKit";

            Map = new IxnoVik.Entities.ItemManagement.Supplies.Map(ContentManagerName, false);

            Map.Name = "Map";

            // Once the last supply is built, every child is appended to its list in declaration
            // order. ConvertToManuallyUpdated visits them in that order, while Activity and
            // Destroy walk each list from the end.
            Scan = new IxnoVik.Entities.ItemManagement.Supplies.Scan(ContentManagerName, false);

            Scan.Name = "Scan";

            
            ((AttachableList<GenericItem>)ShopWeapons).Add((GenericItem)(Mine));
            ((AttachableList<GenericItem>)ShopWeapons).Add((GenericItem)(BarrelRoll));
            ((AttachableList<GenericItem>)ShopWeapons).Add((GenericItem)(Turret));
            ((AttachableList<GenericItem>)ShopWeapons).Add((GenericItem)(Nitro));
            ((AttachableList<GenericItem>)ShopWeapons).Add((GenericItem)(Shield));
            ((AttachableList<GenericItem>)ShopWeapons).Add((GenericItem)(Energizer));
            ((AttachableList<GenericItem>)ShopWeapons).Add((GenericItem)(RapidShoot));
            ((AttachableList<GenericItem>)ShopWeapons).Add((GenericItem)(FlameThrower));
            ((AttachableList<GenericUpgrade>)ShopUpgrades).Add((GenericUpgrade)(Mirror));
            ((AttachableList<GenericUpgrade>)ShopUpgrades).Add((GenericUpgrade)(Armor));
            ((AttachableList<GenericUpgrade>)ShopUpgrades).Add((GenericUpgrade)(Magnet));
            ((AttachableList<GenericUpgrade>)ShopUpgrades).Add((GenericUpgrade)(Speed));
            ((AttachableList<GenericUpgrade>)ShopUpgrades).Add((GenericUpgrade)(EnergySaving));
            ((AttachableList<GenericUpgrade>)ShopUpgrades).Add((GenericUpgrade)(ShootSpeed));
            ((AttachableList<GenericUpgrade>)ShopUpgrades).Add((GenericUpgrade)(Cooldown));
            ((AttachableList<GenericUpgrade>)ShopUpgrades).Add((GenericUpgrade)(Heat));
            ((AttachableList<GenericSupply>)ShopSupplies).Add((GenericSupply)(RepairKit));
            ((AttachableList<GenericSupply>)ShopSupplies).Add((GenericSupply)(Map));
            ((AttachableList<GenericSupply>)ShopSupplies).Add((GenericSupply)(Scan));
            // Call base initialize to make sure everything is properly created.

            base.InitializeEntity(addToManagers);

        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // The layer is stored before base.AddToManagers runs, so anything done during the base
            // registration, and CustomInitialize afterwards, already finds
            // LayerProvidedByContainer set.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }

        public override void Activity()
        {

            base.Activity();

            // Only supplies get a per-frame Activity call from the shop; items and upgrades in the
            // other two lists are not updated here. The walk runs from the last index down, so an
            // entry removed during the loop does not shift the ones still to be visited.
            for (int i = ((AttachableList<GenericSupply>)ShopSupplies).Count - 1; i > -1; i--)
            {
                if (i < ((AttachableList<GenericSupply>)ShopSupplies).Count)
                {
                    // If i is greater than or equal to Count then the list is now smaller than it
                    // was in the previous frame, and the process should be aborted.
                    ((AttachableList<GenericSupply>)ShopSupplies)[i].Activity();
                }
            }
            CustomActivity();

        }

        public override void Destroy()
        {
            // The base is destroyed first, then each list from back to front, which keeps indices
            // valid if a child's Destroy removes it from its list. With three supplies, indices 2,
            // 1 and 0 are visited, and a removal at 2 leaves 0 and 1 in place.
            base.Destroy();

            for (int i = ((AttachableList<GenericItem>)ShopWeapons).Count - 1; i > -1; i--)
            {
                ((AttachableList<GenericItem>)ShopWeapons)[i].Destroy();
            }
            for (int i = ((AttachableList<GenericUpgrade>)ShopUpgrades).Count - 1; i > -1; i--)
            {
                ((AttachableList<GenericUpgrade>)ShopUpgrades)[i].Destroy();
            }
            for (int i = ((AttachableList<GenericSupply>)ShopSupplies).Count - 1; i > -1; i--)
            {
                ((AttachableList<GenericSupply>)ShopSupplies)[i].Destroy();
            }


            CustomDestroy();


        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            // Six catalogue entries are marked New after the base post-initialize.
            // AddToManagersBottomUp sets the same six flags again right after each child's
            // AddToManagers, so a value a child sets during its own registration is overwritten
            // with true.
            BarrelRoll.New = true;
            Energizer.New = true;
            FlameThrower.New = true;
            EnergySaving.New = true;
            Cooldown.New = true;
            Heat.New = true;
        }

        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // Runs after the base has registered the shop itself, so the children are added to
            // managers only once their parent is in place.
            base.AddToManagersBottomUp(layerToAddTo);

            // Rotation and position are saved and zeroed so each child attaches while the shop
            // sits unrotated at the origin; AttachTo with changeRelative true then turns each
            // child's current coordinates into equal relative offsets. The variables are named
            // Velocity but hold rotations. For example, a child at X 40 with the shop at X 100
            // gets a relative X of 40, and once X is restored to 100 the child sits at 140.
            float oldXVelocity = base.RotationX;
            float oldYVelocity = base.RotationY;
            float oldZVelocity = base.RotationZ;
            float oldXPosition = base.X;
            float oldYPosition = base.Y;
            float oldZPosition = base.Z;

            base.X = 0;
            base.Y = 0;
            base.Z = 0;

            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;

            Mine.AddToManagers(layerToAddTo);

            // A child that already has a parent is left where it is; only children with no parent
            // are attached to the shop. The same pattern repeats for every child below.
            if (Mine.Parent == null)
            {
                Mine.AttachTo(this, true);
            }

            BarrelRoll.AddToManagers(layerToAddTo);

            BarrelRoll.New = true;

            if (BarrelRoll.Parent == null)
            {
                BarrelRoll.AttachTo(this, true);
            }

            Turret.AddToManagers(layerToAddTo);

            if (Turret.Parent == null)
            {
                Turret.AttachTo(this, true);
            }

            Nitro.AddToManagers(layerToAddTo);

            if (Nitro.Parent == null)
            {
                Nitro.AttachTo(this, true);
            }

            Shield.AddToManagers(layerToAddTo);

            if (Shield.Parent == null)
            {
                Shield.AttachTo(this, true);
            }

            Energizer.AddToManagers(layerToAddTo);

            Energizer.New = true;

            if (Energizer.Parent == null)
            {
                Energizer.AttachTo(this, true);
            }

            RapidShoot.AddToManagers(layerToAddTo);

            if (RapidShoot.Parent == null)
            {
                RapidShoot.AttachTo(this, true);
            }

            FlameThrower.AddToManagers(layerToAddTo);

            FlameThrower.New = true;

            if (FlameThrower.Parent == null)
            {
                FlameThrower.AttachTo(this, true);
            }

            Mirror.AddToManagers(layerToAddTo);

            if (Mirror.Parent == null)
            {
                Mirror.AttachTo(this, true);
            }

            Armor.AddToManagers(layerToAddTo);

            if (Armor.Parent == null)
            {
                Armor.AttachTo(this, true);
            }

            Magnet.AddToManagers(layerToAddTo);

            if (Magnet.Parent == null)
            {
                Magnet.AttachTo(this, true);
            }

            Speed.AddToManagers(layerToAddTo);

            if (Speed.Parent == null)
            {
                Speed.AttachTo(this, true);
            }

            EnergySaving.AddToManagers(layerToAddTo);

            EnergySaving.New = true;

            if (EnergySaving.Parent == null)
            {
                EnergySaving.AttachTo(this, true);
            }

            ShootSpeed.AddToManagers(layerToAddTo);

            if (ShootSpeed.Parent == null)
            {
                ShootSpeed.AttachTo(this, true);
            }

            Cooldown.AddToManagers(layerToAddTo);

            Cooldown.New = true;

            if (Cooldown.Parent == null)
            {
                Cooldown.AttachTo(this, true);
            }

            Heat.AddToManagers(layerToAddTo);

            Heat.New = true;

            if (Heat.Parent == null)
            {
                Heat.AttachTo(this, true);
            }

            RepairKit.AddToManagers(layerToAddTo);

            if (RepairKit.Parent == null)
            {
                RepairKit.AttachTo(this, true);
            }

            Map.AddToManagers(layerToAddTo);

            if (Map.Parent == null)
            {
                Map.AttachTo(this, true);
            }

            Scan.AddToManagers(layerToAddTo);

            if (Scan.Parent == null)
            {
                Scan.AttachTo(this, true);
            }

            // Restoring the saved transform moves the attached children with the shop, because
            // their offsets are now relative to it.
            X = oldXPosition;
            Y = oldYPosition;
            Z = oldZPosition;

            RotationX = oldXVelocity;
            RotationY = oldYVelocity;
            RotationZ = oldZVelocity;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Dependencies are updated deep before the switch, so the shop and its attached
            // children hold current absolute positions when automatic updating stops; each entry
            // in the three lists is then converted too, in list order.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            for (int i = 0; i < ((AttachableList<GenericItem>)ShopWeapons).Count; i++)
            {
                ((AttachableList<GenericItem>)ShopWeapons)[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < ((AttachableList<GenericUpgrade>)ShopUpgrades).Count; i++)
            {
                ((AttachableList<GenericUpgrade>)ShopUpgrades)[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < ((AttachableList<GenericSupply>)ShopSupplies).Count; i++)
            {
                ((AttachableList<GenericSupply>)ShopSupplies)[i].ConvertToManuallyUpdated();
            }
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            // The name is overwritten on every call, even when the content is already loaded, so
            // the most recent caller's name is the one that stays.
            ContentManagerName = contentManagerName;
            if(!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject) // To avoid thread race conditions.
                {
                    // The unload callback is registered at most once per load cycle and never for
                    // the global content manager. When the named manager unloads,
                    // UnloadStaticContent clears both flags so the next call registers again.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod(
                            "Stage2ScreenShopStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;

                    }

                }
                bool shouldLoadContent = false;
                if(shouldLoadContent && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject) // To avoid thread race conditions.
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod(
                                "Stage2ScreenShopStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;

                        }
                    }
                }
                // Called only inside the one-time branch, so its work repeats only after an unload
                // has reset IsStaticContentLoaded.
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            // This is the callback that LoadStaticContent registers under the key
            // Stage2ScreenShopStaticUnload; clearing both flags lets the next load run its
            // one-time branch and register again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        private object GetMember(string memberName)
        {
            return null;
        }
    }
}
