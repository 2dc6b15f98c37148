/*
 * A stage 3 shop that holds its stock as child entities: eleven weapon items, eleven upgrades and
 * three supplies. Each is created without being added to managers and placed into the inherited
 * ShopWeapons, ShopUpgrades and ShopSupplies lists. InitializeEntity loads static content and
 * fills the three lists before calling base initialization. AddToManagersBottomUp then adds every
 * child to the given layer and attaches it to the shop while the shop's own position and rotation
 * are zeroed, and restores them afterwards. PostInitialize sets which stock shows as new. Activity
 * updates only supplies each frame, while Destroy and ConvertToManuallyUpdated walk all three
 * lists.
 */
using System;
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Input;
using Items = IxnoVik.Entities.ItemManagement.Items;
using Upgrades = IxnoVik.Entities.ItemManagement.Upgrades;
using Supplies = IxnoVik.Entities.ItemManagement.Supplies;

namespace IxnoVik.Entities.Shop
{
    public class Stage3ScreenShop : IxnoVik.Entities.Shop.ShopLists, FlatRedBall.Graphics.IDestroyable
    {

        // This is made static so that static lazy-loaded content can access it.
        public new static string ContentManagerName
        {
            get
            {
                return ShopLists.ContentManagerName;
            }
            set
            {
                ShopLists.ContentManagerName = value;
            }
        }

        /// <summary>
        /// These fields hold the same objects placed in the lists. PostInitialize and
        /// AddToManagersBottomUp reach items through them, so they must be set before either method
        /// runs or it throws NullReferenceException.
        /// </summary>
        Items.MineItem Mine;
        Items.BarrelRollItem BarrelRoll;
        Items.SlowAreaItem SlowZone;
        Items.AutoTurretItem Turret;
        Items.TimeParadoxItem TimeParadox;
        Items.SpeedBoostItem Nitro;
        Items.Shield Shield;
        Items.EnergizerItem Energizer;
        Items.RapidShoot RapidShoot;
        Items.FlameThrowerItem FlameThrower;
        Items.ShootingDronesItem Drones;
        Upgrades.MirrorShieldUpgrade Mirror;
        Upgrades.ArmorUpgrade Armor;
        Upgrades.XPGrabberUpgrade Magnet;
        Upgrades.SpeedUpgrade Speed;
        Upgrades.EnergySavingUpgrade EnergySaving;
        Upgrades.RapidShootUpgrade ShootSpeed;
        Upgrades.CooldownUpgrade Cooldown;
        Upgrades.HeatingUpgrade Heat;
        Upgrades.MultishotUpgrade MSUp;
        Upgrades.FlameThrowerUpgrade FTUp;
        Upgrades.BarrelRollUpgrade BarrelUP;
        Supplies.RepairKit RepairKit;
        Supplies.Map Map;
        Supplies.Scan Scan;

        /// <summary>
        /// These lock and flag fields belong to this class alone; SpeedUpgrade and the other
        /// entities keep their own copies.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        private void CustomInitialize()
        {


        }

        /// <summary>
        /// Each weapon is built with addToManagers false, so nothing is shown until
        /// AddToManagersBottomUp adds it. Each Name is set to the field's own name.
        /// </summary>
        private void InitializeShopWeapons()
        {

            // A fresh empty list is assigned on each call, replacing any list built before.
            mShopWeapons = new FlatRedBall.Math.PositionedObjectList<Items.GenericItem>();

            Mine = new Items.MineItem(ContentManagerName, false);
            Mine.Name = "Mine";





            BarrelRoll = new Items.BarrelRollItem(ContentManagerName, false);
            BarrelRoll.Name = "BarrelRoll";





            SlowZone = new Items.SlowAreaItem(ContentManagerName, false);
            SlowZone.Name = "SlowZone";





            Turret = new Items.AutoTurretItem(ContentManagerName, false);
            Turret.Name = "Turret";





            TimeParadox = new Items.TimeParadoxItem(ContentManagerName, false);
            TimeParadox.Name = "TimeParadox";





            Nitro = new Items.SpeedBoostItem(ContentManagerName, false);
            Nitro.Name = "Nitro";





            Shield = new Items.Shield(ContentManagerName, false);
            Shield.Name = "Shield";





            Energizer = new Items.EnergizerItem(ContentManagerName, false);
            Energizer.Name = "Energizer";





            RapidShoot = new Items.RapidShoot(ContentManagerName, false);
            RapidShoot.Name = "RapidShoot";





            FlameThrower = new Items.FlameThrowerItem(ContentManagerName, false);
            FlameThrower.Name = "FlameThrower";





            Drones = new Items.ShootingDronesItem(ContentManagerName, false);
            Drones.Name = "Drones";






            // Add order sets list order: Mine is index 0 and Drones index 10. Destroy walks this
            // order backwards and ConvertToManuallyUpdated walks it forwards.
            ShopWeapons.Add(Mine);
            ShopWeapons.Add(BarrelRoll);
            ShopWeapons.Add(SlowZone);
            ShopWeapons.Add(Turret);
            ShopWeapons.Add(TimeParadox);
            ShopWeapons.Add(Nitro);
            ShopWeapons.Add(Shield);
            ShopWeapons.Add(Energizer);
            ShopWeapons.Add(RapidShoot);
            ShopWeapons.Add(FlameThrower);
            ShopWeapons.Add(Drones);
        }

        /// <summary>
        /// Follows the same pattern as InitializeShopWeapons: the eleven upgrades are created
        /// hidden, named after their fields and then added to the list.
        /// </summary>
        private void InitializeShopUpgrades()
        {

            // A new upgrade list is assigned on each call.
            mShopUpgrades = new FlatRedBall.Math.PositionedObjectList<Upgrades.GenericUpgrade>();

            Mirror = new Upgrades.MirrorShieldUpgrade(ContentManagerName, false);
            Mirror.Name = "Mirror";





            Armor = new Upgrades.ArmorUpgrade(ContentManagerName, false);
            Armor.Name = "Armor";





            Magnet = new Upgrades.XPGrabberUpgrade(ContentManagerName, false);
            Magnet.Name = "Magnet";





            Speed = new Upgrades.SpeedUpgrade(ContentManagerName, false);
            Speed.Name = "Speed";





            EnergySaving = new Upgrades.EnergySavingUpgrade(ContentManagerName, false);
            EnergySaving.Name = "EnergySaving";





            ShootSpeed = new Upgrades.RapidShootUpgrade(ContentManagerName, false);
            ShootSpeed.Name = "ShootSpeed";





            Cooldown = new Upgrades.CooldownUpgrade(ContentManagerName, false);
            Cooldown.Name = "Cooldown";





            Heat = new Upgrades.HeatingUpgrade(ContentManagerName, false);
            Heat.Name = "Heat";





            MSUp = new Upgrades.MultishotUpgrade(ContentManagerName, false);
            MSUp.Name = "MSUp";





            FTUp = new Upgrades.FlameThrowerUpgrade(ContentManagerName, false);
            FTUp.Name = "FTUp";





            BarrelUP = new Upgrades.BarrelRollUpgrade(ContentManagerName, false);
            BarrelUP.Name = "BarrelUP";






            // In upgrade list order Mirror is index 0 and BarrelUP index 10.
            ShopUpgrades.Add(Mirror);
            ShopUpgrades.Add(Armor);
            ShopUpgrades.Add(Magnet);
            ShopUpgrades.Add(Speed);
            ShopUpgrades.Add(EnergySaving);
            ShopUpgrades.Add(ShootSpeed);
            ShopUpgrades.Add(Cooldown);
            ShopUpgrades.Add(Heat);
            ShopUpgrades.Add(MSUp);
            ShopUpgrades.Add(FTUp);
            ShopUpgrades.Add(BarrelUP);
        }

        /// <summary>
        /// Builds the three supplies the same way. These are the only children that Activity
        /// updates each frame.
        /// </summary>
        private void InitializeShopSupplies()
        {

            mShopSupplies = new FlatRedBall.Math.PositionedObjectList<Supplies.GenericSupply>();

            RepairKit = new Supplies.RepairKit(ContentManagerName, false);
            RepairKit.Name = "RepairKit";





            Map = new Supplies.Map(ContentManagerName, false);
            Map.Name = "Map";





            Scan = new Supplies.Scan(ContentManagerName, false);
            Scan.Name = "Scan";






            // In supply list order RepairKit is index 0 and Scan index 2.
            ShopSupplies.Add(RepairKit);
            ShopSupplies.Add(Map);
            ShopSupplies.Add(Scan);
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

        public Stage3ScreenShop(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }

        public Stage3ScreenShop(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // Content loads first, then the three lists are filled, and only then does the base
            // run. The fields must be set before PostInitialize or AddToManagersBottomUp reads
            // them.
            LoadStaticContent(ContentManagerName);
            InitializeShopWeapons();
            InitializeShopUpgrades();
            InitializeShopSupplies();
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);

            // CustomInitialize runs after the base has added the shop and its children to the
            // managers.
            CustomInitialize();
        }


        public override void Activity()
        {
            base.Activity();
            
            // Only supplies are ticked here, not weapons or upgrades. Each index is checked
            // against the current count in case an item is removed. Example: with 3 supplies, if
            // index 2 removes two items, index 1 is skipped because 1 < 1 is false, and index 0
            // still runs.
            for (int i = ShopSupplies.Count - 1; i > -1; i--)
            {
                if (i < ShopSupplies.Count)
                {
                    // Cycle through PositionedObjects in reverse order in case one gets destroyed
                    ShopSupplies[i].Activity();
                }
            }
            

            CustomActivity();
        }

        public override void Destroy()
        {
            base.Destroy();
            // Each list is walked from its end, so an item that takes itself out of its list
            // during Destroy does not shift the indexes still to be visited.
            for (int i = ShopWeapons.Count- 1; i > -1; i--)
            {
                    ShopWeapons[i].Destroy();
            }
            for (int i = ShopUpgrades.Count- 1; i > -1; i--)
            {
                    ShopUpgrades[i].Destroy();
            }
            for (int i = ShopSupplies.Count - 1; i > -1; i--)
            {
                    ShopSupplies[i].Destroy();
            }
            

            // CustomDestroy runs last, after the base and all children have been destroyed.
            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            // Seven items get a New value: SlowZone, TimeParadox, Drones, MSUp, FTUp and BarrelUP
            // are flagged true and EnergySaving false. AddToManagersBottomUp sets the same values
            // again.
            SlowZone.New = true;
            TimeParadox.New = true;
            Drones.New = true;
            EnergySaving.New = false;
            MSUp.New = true;
            FTUp.New = true;
            BarrelUP.New = true;
        }

        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Second Pass - Setup Relative and Absolute to all 0s before calling Add
            float tempRotationX = this.RotationX;
            float tempRotationY = this.RotationY;
            float tempRotationZ = this.RotationZ;
            float tempX = this.X;
            float tempY = this.Y;
            float tempZ = this.Z;
            // With the shop at the origin and unrotated, AttachTo(this, true) sets each child's
            // relative values from its own position. Example: a child at X 30 gets a relative X of
            // 30, and once the shop is moved back to X 100 the child sits at 130.
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            Mine.AddToManagers (layerToAddTo);
            // A child is attached only if it has no parent, so an item already attached elsewhere
            // keeps that parent.
            if (Mine.Parent == null)
            {
                Mine.AttachTo(this, true);
            }
            BarrelRoll.AddToManagers (layerToAddTo);
            if (BarrelRoll.Parent == null)
            {
                BarrelRoll.AttachTo(this, true);
            }
            SlowZone.AddToManagers (layerToAddTo);
            // New is set right after adding to the managers, repeating the value from
            // PostInitialize for this item; the same happens for the other flagged items below.
            SlowZone.New = true;
            if (SlowZone.Parent == null)
            {
                SlowZone.AttachTo(this, true);
            }
            Turret.AddToManagers (layerToAddTo);
            if (Turret.Parent == null)
            {
                Turret.AttachTo(this, true);
            }
            TimeParadox.AddToManagers (layerToAddTo);
            TimeParadox.New = true;
            if (TimeParadox.Parent == null)
            {
                TimeParadox.AttachTo(this, true);
            }
            Nitro.AddToManagers (layerToAddTo);
            if (Nitro.Parent == null)
            {
                Nitro.AttachTo(this, true);
            }
            Shield.AddToManagers (layerToAddTo);
            if (Shield.Parent == null)
            {
                Shield.AttachTo(this, true);
            }
            Energizer.AddToManagers (layerToAddTo);
            if (Energizer.Parent == null)
            {
                Energizer.AttachTo(this, true);
            }
            RapidShoot.AddToManagers (layerToAddTo);
            if (RapidShoot.Parent == null)
            {
                RapidShoot.AttachTo(this, true);
            }
            FlameThrower.AddToManagers (layerToAddTo);
            if (FlameThrower.Parent == null)
            {
                FlameThrower.AttachTo(this, true);
            }
            Drones.AddToManagers (layerToAddTo);
            Drones.New = true;
            if (Drones.Parent == null)
            {
                Drones.AttachTo(this, true);
            }
            // Upgrades are added and attached after the weapons, following the same no-parent
            // check.
            Mirror.AddToManagers (layerToAddTo);
            if (Mirror.Parent == null)
            {
                Mirror.AttachTo(this, true);
            }
            Armor.AddToManagers (layerToAddTo);
            if (Armor.Parent == null)
            {
                Armor.AttachTo(this, true);
            }
            Magnet.AddToManagers (layerToAddTo);
            if (Magnet.Parent == null)
            {
                Magnet.AttachTo(this, true);
            }
            Speed.AddToManagers (layerToAddTo);
            if (Speed.Parent == null)
            {
                Speed.AttachTo(this, true);
            }
            EnergySaving.AddToManagers (layerToAddTo);
            EnergySaving.New = false;
            if (EnergySaving.Parent == null)
            {
                EnergySaving.AttachTo(this, true);
            }
            ShootSpeed.AddToManagers (layerToAddTo);
            if (ShootSpeed.Parent == null)
            {
                ShootSpeed.AttachTo(this, true);
            }
            Cooldown.AddToManagers (layerToAddTo);
            if (Cooldown.Parent == null)
            {
                Cooldown.AttachTo(this, true);
            }
            Heat.AddToManagers (layerToAddTo);
            if (Heat.Parent == null)
            {
                Heat.AttachTo(this, true);
            }
            MSUp.AddToManagers (layerToAddTo);
            MSUp.New = true;
            if (MSUp.Parent == null)
            {
                MSUp.AttachTo(this, true);
            }
            FTUp.AddToManagers (layerToAddTo);
            FTUp.New = true;
            if (FTUp.Parent == null)
            {
                FTUp.AttachTo(this, true);
            }
            BarrelUP.AddToManagers (layerToAddTo);
            BarrelUP.New = true;
            if (BarrelUP.Parent == null)
            {
                BarrelUP.AttachTo(this, true);
            }
            // Supplies come last, with the same add, then attach-if-unparented steps.
            RepairKit.AddToManagers (layerToAddTo);
            if (RepairKit.Parent == null)
            {
                RepairKit.AttachTo(this, true);
            }
            Map.AddToManagers (layerToAddTo);
            if (Map.Parent == null)
            {
                Map.AttachTo(this, true);
            }
            Scan.AddToManagers (layerToAddTo);
            if (Scan.Parent == null)
            {
                Scan.AttachTo(this, true);
            }
            // Restoring the shop's saved transform carries every attached child with it.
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
            // Dependencies are refreshed before converting, so the shop and its children freeze at
            // current positions; then each child in every list is converted in forward order.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            for (int i = 0; i < this.ShopWeapons.Count; i++)
            {
                this.ShopWeapons[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ShopUpgrades.Count; i++)
            {
                this.ShopUpgrades[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ShopSupplies.Count; i++)
            {
                this.ShopSupplies[i].ConvertToManuallyUpdated();
            }
        }
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // Because the flag is set before the lock, a repeat call skips registration until
            // UnloadStaticContent clears it.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        // The callback key is unique to this class, so it does not collide with
                        // SpeedUpgrade's key on the same content manager.
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage3ScreenShopStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent()
        {
            // Clearing both flags means the next load registers a callback again, possibly on a
            // different content manager.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        object GetMember(string memberName)
        {
            // No member names are handled, so the lookup always returns null.
            switch(memberName)
            {
                default:
                    return null;
            }
        }
    }
}
