/*
 * Builds a shop entity that owns a fixed set of item, upgrade and supply entities and arranges
 * them under itself. InitializeEntity creates every child without registering it, names it, and
 * adds it to one of the three lists inherited from ShopLists, then runs the base initialization.
 * AddToManagersBottomUp later registers each child on the given layer and attaches it to the shop
 * while the shop sits at the origin with no rotation, so each child keeps its own offset. After
 * base.Activity, per-frame work is forwarded only to the supplies, while Destroy and
 * ConvertToManuallyUpdated walk all three lists. Static loading is tracked per class with a loaded
 * flag and a one-time unload hook on a non-global content manager.
 */
namespace IxnoVik.Entities.Shop
{
    /// <summary>
    /// Shop for this stage: thirteen weapon items, thirteen upgrades and three supplies, each held
    /// both in a private field and in one of the inherited lists.
    /// </summary>
    public class Stage4ScreenShop : ShopLists, FlatRedBall.Graphics.IDestroyable
    {

        // This is made public so that it can be used from any instance of the Entity.
        // This can be used to load content for the entity before the Entity is actually
        // created.
        // Public so that can be used in custom loading logic.

        // Property added by .content file so that the global ContentManager can access
        // the property.
        public static new string ContentManagerName
        {
            get
            {
                // The value lives in the static ShopLists property, so setting it through this
                // class or any other path changes the one shared value.
                return ShopLists.ContentManagerName;
            }
            set
            {
                ShopLists.ContentManagerName = value;
            }
        }

        /// <summary>
        /// Creates the shop and asks for it to be added to the managers, by passing true to the
        /// two-argument constructor.
        /// </summary>
        public Stage4ScreenShop (string contentManagerName) : 
                this(contentManagerName, true)
        {
        }
        
        /// <summary>
        /// The base constructor runs first with the same arguments; only after it returns is the
        /// name written into the shared static below.
        /// </summary>
        public Stage4ScreenShop (string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            // Instance constructors write the static name, so the last shop constructed decides
            // which manager LoadStaticContent and InitializeEntity use.
            ContentManagerName = contentManagerName;
        }

        // Generated Fields
        private IxnoVik.Entities.ItemManagement.Items.MineItem Mine;
        /// <summary>
        /// Each field is created in InitializeEntity and later attached in AddToManagersBottomUp;
        /// the field names match the Name strings given to the objects.
        /// </summary>
        private IxnoVik.Entities.ItemManagement.Items.BarrelRollItem BarrelRoll;
        private IxnoVik.Entities.ItemManagement.Items.SlowAreaItem SlowZone;
        private IxnoVik.Entities.ItemManagement.Items.AutoTurretItem Turret;
        private IxnoVik.Entities.ItemManagement.Items.TimeParadoxItem TimeParadox;
        private IxnoVik.Entities.ItemManagement.Items.ShootingDronesItem Drones;
        private IxnoVik.Entities.ItemManagement.Items.SpeedBoostItem Nitro;
        private IxnoVik.Entities.ItemManagement.Items.Shield Shield;
        private IxnoVik.Entities.ItemManagement.Items.EnergizerItem Energyzer;
        private IxnoVik.Entities.ItemManagement.Items.RapidShoot ShootAcc;
        private IxnoVik.Entities.ItemManagement.Items.BouncingShoot BouncingDisk;
        private IxnoVik.Entities.ItemManagement.Items.FlameThrowerItem Flame;
        private IxnoVik.Entities.ItemManagement.Items.CircleAttackItem Circle;
        /// <summary>
        /// Upgrade fields; these objects go into ShopUpgrades rather than ShopWeapons.
        /// </summary>
        private IxnoVik.Entities.ItemManagement.Upgrades.MirrorShieldUpgrade Mirror;
        private IxnoVik.Entities.ItemManagement.Upgrades.ArmorUpgrade Armor;
        private IxnoVik.Entities.ItemManagement.Upgrades.XPGrabberUpgrade Magnet;
        private IxnoVik.Entities.ItemManagement.Upgrades.SpeedUpgrade Speed;
        private IxnoVik.Entities.ItemManagement.Upgrades.EnergySavingUpgrade EnergySaver;
        private IxnoVik.Entities.ItemManagement.Upgrades.ImmuneUpgrade Immune;
        private IxnoVik.Entities.ItemManagement.Upgrades.KamikazeUpgrade Kamikaze;
        private IxnoVik.Entities.ItemManagement.Upgrades.RapidShootUpgrade ShootSpeed;
        private IxnoVik.Entities.ItemManagement.Upgrades.CooldownUpgrade Cooldown;
        private IxnoVik.Entities.ItemManagement.Upgrades.HeatingUpgrade Heat;
        private IxnoVik.Entities.ItemManagement.Upgrades.MultishotUpgrade Multishoot;
        private IxnoVik.Entities.ItemManagement.Upgrades.FlameThrowerUpgrade FlameThrowerUp;
        private IxnoVik.Entities.ItemManagement.Upgrades.BarrelRollUpgrade BarrelUP;
        /// <summary>
        /// Supply fields; these are the only children whose Activity this class calls each frame.
        /// </summary>
        private IxnoVik.Entities.ItemManagement.Supplies.RepairKit RepairKit;
        private IxnoVik.Entities.ItemManagement.Supplies.Map Map;
        private IxnoVik.Entities.ItemManagement.Supplies.Scan Scan;

        /// <summary>
        /// Empty hook, called from AddToManagers after the base registration has finished.
        /// </summary>
        private void CustomInitialize()
        {
        }

        /// <summary>
        /// Empty hook, called at the end of Activity after all supplies have run.
        /// </summary>
        private void CustomActivity()
        {
        }

        /// <summary>
        /// Empty hook, called last in Destroy after every child has been destroyed.
        /// </summary>
        private void CustomDestroy()
        {
        }

        /// <summary>
        /// Empty hook, run from LoadStaticContent only on the call that switches the loaded flag
        /// from false to true.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        /// <summary>
        /// Builds all children and fills the lists; it must finish before AddToManagersBottomUp,
        /// which reads the fields and assumes none is null.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            // Loading static content first also sets ContentManagerName, which every child
            // constructor below reads.
            LoadStaticContent(ContentManagerName);
            // Each list is created before its children are added, so a fresh shop starts with
            // empty lists rather than leftovers.
            mShopWeapons = new FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Items.GenericItem>();
            // Passing false creates the child without registering it; registration happens in
            // AddToManagersBottomUp on the layer the shop receives.
            Mine = new IxnoVik.Entities.ItemManagement.Items.MineItem(ContentManagerName, false);
            Mine.Name = "Mine";
            BarrelRoll = new IxnoVik.Entities.ItemManagement.Items.BarrelRollItem(ContentManagerName, false);
            BarrelRoll.Name = "BarrelRoll";
            SlowZone = new IxnoVik.Entities.ItemManagement.Items.SlowAreaItem(ContentManagerName, false);
            SlowZone.Name = "SlowZone";
            Turret = new IxnoVik.Entities.ItemManagement.Items.AutoTurretItem(ContentManagerName, false);
            Turret.Name = "Turret";
            TimeParadox = new IxnoVik.Entities.ItemManagement.Items.TimeParadoxItem(ContentManagerName, false);
            TimeParadox.Name = "TimeParadox";
            Drones = new IxnoVik.Entities.ItemManagement.Items.ShootingDronesItem(ContentManagerName, false);
            Drones.Name = "Drones";
            Nitro = new IxnoVik.Entities.ItemManagement.Items.SpeedBoostItem(ContentManagerName, false);
            Nitro.Name = "Nitro";
            Shield = new IxnoVik.Entities.ItemManagement.Items.Shield(ContentManagerName, false);
            Shield.Name = "Shield";
            Energyzer = new IxnoVik.Entities.ItemManagement.Items.EnergizerItem(ContentManagerName, false);
            Energyzer.Name = "Energyzer";
            ShootAcc = new IxnoVik.Entities.ItemManagement.Items.RapidShoot(ContentManagerName, false);
            ShootAcc.Name = "ShootAcc";
            BouncingDisk = new IxnoVik.Entities.ItemManagement.Items.BouncingShoot(ContentManagerName, false);
            BouncingDisk.Name = "BouncingDisk";
            Flame = new IxnoVik.Entities.ItemManagement.Items.FlameThrowerItem(ContentManagerName, false);
            Flame.Name = "Flame";
            Circle = new IxnoVik.Entities.ItemManagement.Items.CircleAttackItem(ContentManagerName, false);
            Circle.Name = "Circle";
            mShopUpgrades = new FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Upgrades.GenericUpgrade>();
            Mirror = new IxnoVik.Entities.ItemManagement.Upgrades.MirrorShieldUpgrade(ContentManagerName, false);
            Mirror.Name = "Mirror";
            Armor = new IxnoVik.Entities.ItemManagement.Upgrades.ArmorUpgrade(ContentManagerName, false);
            Armor.Name = "Armor";
            Magnet = new IxnoVik.Entities.ItemManagement.Upgrades.XPGrabberUpgrade(ContentManagerName, false);
            Magnet.Name = "Magnet";
            Speed = new IxnoVik.Entities.ItemManagement.Upgrades.SpeedUpgrade(ContentManagerName, false);
            Speed.Name = "Speed";
            EnergySaver = new IxnoVik.Entities.ItemManagement.Upgrades.EnergySavingUpgrade(ContentManagerName, false);
            EnergySaver.Name = "EnergySaver";
            Immune = new IxnoVik.Entities.ItemManagement.Upgrades.ImmuneUpgrade(ContentManagerName, false);
            Immune.Name = "Immune";
            Kamikaze = new IxnoVik.Entities.ItemManagement.Upgrades.KamikazeUpgrade(ContentManagerName, false);
            Kamikaze.Name = "Kamikaze";
            ShootSpeed = new IxnoVik.Entities.ItemManagement.Upgrades.RapidShootUpgrade(ContentManagerName, false);
            ShootSpeed.Name = "ShootSpeed";
            Cooldown = new IxnoVik.Entities.ItemManagement.Upgrades.CooldownUpgrade(ContentManagerName, false);
            Cooldown.Name = "Cooldown";
            Heat = new IxnoVik.Entities.ItemManagement.Upgrades.HeatingUpgrade(ContentManagerName, false);
            Heat.Name = "Heat";
            Multishoot = new IxnoVik.Entities.ItemManagement.Upgrades.MultishotUpgrade(ContentManagerName, false);
            Multishoot.Name = "Multishoot";
            FlameThrowerUp = new IxnoVik.Entities.ItemManagement.Upgrades.FlameThrowerUpgrade(ContentManagerName, false);
            FlameThrowerUp.Name = "FlameThrowerUp";
            BarrelUP = new IxnoVik.Entities.ItemManagement.Upgrades.BarrelRollUpgrade(ContentManagerName, false);
            BarrelUP.Name = "BarrelUP";
            mShopSupplies = new FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Supplies.GenericSupply>();
            RepairKit = new IxnoVik.Entities.ItemManagement.Supplies.RepairKit(ContentManagerName, false);
            RepairKit.Name = "RepairKit";
            Map = new IxnoVik.Entities.ItemManagement.Supplies.Map(ContentManagerName, false);
            Map.Name = "Map";
            Scan = new IxnoVik.Entities.ItemManagement.Supplies.Scan(ContentManagerName, false);
            Scan.Name = "Scan";
            // The order of these Add calls fixes list indices: Mine is ShopWeapons[0] and Circle
            // is ShopWeapons[12], Mirror is ShopUpgrades[0], RepairKit is ShopSupplies[0].
            ShopWeapons.Add(Mine);
            ShopWeapons.Add(BarrelRoll);
            ShopWeapons.Add(SlowZone);
            ShopWeapons.Add(Turret);
            ShopWeapons.Add(TimeParadox);
            ShopWeapons.Add(Drones);
            ShopWeapons.Add(Nitro);
            ShopWeapons.Add(Shield);
            ShopWeapons.Add(Energyzer);
            ShopWeapons.Add(ShootAcc);
            ShopWeapons.Add(BouncingDisk);
            ShopWeapons.Add(Flame);
            ShopWeapons.Add(Circle);
            ShopUpgrades.Add(Mirror);
            ShopUpgrades.Add(Armor);
            ShopUpgrades.Add(Magnet);
            ShopUpgrades.Add(Speed);
            ShopUpgrades.Add(EnergySaver);
            ShopUpgrades.Add(Immune);
            ShopUpgrades.Add(Kamikaze);
            ShopUpgrades.Add(ShootSpeed);
            ShopUpgrades.Add(Cooldown);
            ShopUpgrades.Add(Heat);
            ShopUpgrades.Add(Multishoot);
            ShopUpgrades.Add(FlameThrowerUp);
            ShopUpgrades.Add(BarrelUP);
            ShopSupplies.Add(RepairKit);
            ShopSupplies.Add(Map);
            ShopSupplies.Add(Scan);
            // The base initialization runs only after all three lists are filled.
            base.InitializeEntity(addToManagers);
        }

        /// <summary>
        /// Stores the layer before calling the base so that the container layer is known while the
        /// base registers the shop.
        /// </summary>
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // Custom setup runs last, once the shop and its children are registered.
            CustomInitialize();
        }

		/// <summary>
		/// Per-frame update: base activity first, then supplies, then the custom hook.
		/// </summary>
		public override void Activity()
		{
            base.Activity();
            // Walks the supplies from the end; with three supplies, i takes 2, 1, then 0. Weapons
            // and upgrades get no Activity call from this method.
            for (int i = ShopSupplies.Count - 1; i > -1; i--)
            {
                if (i < ShopSupplies.Count)
                {
                    // If Destroy is called, the object may be removed from the list.
                    // This would happen before the Activity of the object is called, which would
                    // lead to a crash
                    ShopSupplies[i].Activity();
                }
            }
			CustomActivity();
        }

        /// <summary>
        /// Tears down the shop first, then every child in each list, walking each list from its
        /// end.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            // Going backward lets a child remove itself from the list during Destroy without
            // making the loop skip the next entry.
            for (int i = ShopWeapons.Count - 1; i > -1; i--)
            {
                ShopWeapons[i].Destroy();
            }
            for (int i = ShopUpgrades.Count - 1; i > -1; i--)
            {
                ShopUpgrades[i].Destroy();
            }
            for (int i = ShopSupplies.Count - 1; i > -1; i--)
            {
                ShopSupplies[i].Destroy();
            }
            CustomDestroy();
        }

        /// <summary>
        /// Sets the New flag on five children: false for Drones, true for BouncingDisk, Circle,
        /// Immune and Kamikaze; AddToManagersBottomUp writes the same values again after
        /// registering them.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            Drones.New = false;
            BouncingDisk.New = true;
            Circle.New = true;
            Immune.New = true;
            Kamikaze.New = true;
        }

        /// <summary>
        /// Registers and attaches every child after the base registration; the shop's transform is
        /// saved, cleared and restored around this work.
        /// </summary>
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
			// Saves the shop's world position and rotation so they can be put back once all
			// children are attached.
			float oldXRotation = RotationX;
			float oldYRotation = RotationY;
			float oldZRotation = RotationZ;
			float oldX = X;
			float oldY = Y;
			float oldZ = Z;
			// With the shop at the origin and unrotated, AttachTo with true records each child's
			// current position as its relative offset; for example a child at X = 5 gets relative
			// X 5, and after the shop returns to X = 100 it appears at X = 105.
			X = 0;
			Y = 0;
			Z = 0;
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;
            Mine.AddToManagers(layerToAddTo);
            // A child that already has a parent is left where it is and only gets registered on
            // the layer.
            if (Mine.Parent == null)
            {
                Mine.AttachTo(this, true);
            }
            BarrelRoll.AddToManagers(layerToAddTo);
            if (BarrelRoll.Parent == null)
            {
                BarrelRoll.AttachTo(this, true);
            }
            SlowZone.AddToManagers(layerToAddTo);
            if (SlowZone.Parent == null)
            {
                SlowZone.AttachTo(this, true);
            }
            Turret.AddToManagers(layerToAddTo);
            if (Turret.Parent == null)
            {
                Turret.AttachTo(this, true);
            }
            TimeParadox.AddToManagers(layerToAddTo);
            if (TimeParadox.Parent == null)
            {
                TimeParadox.AttachTo(this, true);
            }
            Drones.AddToManagers(layerToAddTo);
            // The New flag is written after AddToManagers, so a value set during registration is
            // replaced by this one.
            Drones.New = false;
            if (Drones.Parent == null)
            {
                Drones.AttachTo(this, true);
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
            Energyzer.AddToManagers(layerToAddTo);
            if (Energyzer.Parent == null)
            {
                Energyzer.AttachTo(this, true);
            }
            ShootAcc.AddToManagers(layerToAddTo);
            if (ShootAcc.Parent == null)
            {
                ShootAcc.AttachTo(this, true);
            }
            BouncingDisk.AddToManagers(layerToAddTo);
            // Same pattern as Drones, but BouncingDisk is marked new.
            BouncingDisk.New = true;
            if (BouncingDisk.Parent == null)
            {
                BouncingDisk.AttachTo(this, true);
            }
            Flame.AddToManagers(layerToAddTo);
            if (Flame.Parent == null)
            {
                Flame.AttachTo(this, true);
            }
            Circle.AddToManagers(layerToAddTo);
            Circle.New = true;
            if (Circle.Parent == null)
            {
                Circle.AttachTo(this, true);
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
            EnergySaver.AddToManagers(layerToAddTo);
            if (EnergySaver.Parent == null)
            {
                EnergySaver.AttachTo(this, true);
            }
            Immune.AddToManagers(layerToAddTo);
            // Immune and Kamikaze are the two upgrades marked new; the others keep whatever New
            // value they already have.
            Immune.New = true;
            if (Immune.Parent == null)
            {
                Immune.AttachTo(this, true);
            }
            Kamikaze.AddToManagers(layerToAddTo);
            Kamikaze.New = true;
            if (Kamikaze.Parent == null)
            {
                Kamikaze.AttachTo(this, true);
            }
            ShootSpeed.AddToManagers(layerToAddTo);
            if (ShootSpeed.Parent == null)
            {
                ShootSpeed.AttachTo(this, true);
            }
            Cooldown.AddToManagers(layerToAddTo);
            if (Cooldown.Parent == null)
            {
                Cooldown.AttachTo(this, true);
            }
            Heat.AddToManagers(layerToAddTo);
            if (Heat.Parent == null)
            {
                Heat.AttachTo(this, true);
            }
            Multishoot.AddToManagers(layerToAddTo);
            if (Multishoot.Parent == null)
            {
                Multishoot.AttachTo(this, true);
            }
            FlameThrowerUp.AddToManagers(layerToAddTo);
            if (FlameThrowerUp.Parent == null)
            {
                FlameThrowerUp.AttachTo(this, true);
            }
            BarrelUP.AddToManagers(layerToAddTo);
            if (BarrelUP.Parent == null)
            {
                BarrelUP.AttachTo(this, true);
            }
            // Supplies are attached the same way as items and upgrades, last in order.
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
			// Restores the saved transform; the attached children now follow the shop to its real
			// position and rotation.
			X = oldX;
			Y = oldY;
			Z = oldZ;
			RotationX = oldXRotation;
			RotationY = oldYRotation;
			RotationZ = oldZRotation;
        }

        /// <summary>
        /// Freezes the shop and all children so the engine stops updating them automatically each
        /// frame.
        /// </summary>
        public override void ConvertToManuallyUpdated ()
        {
            base.ConvertToManuallyUpdated();
            // Dependencies are updated first so positions are current at the moment the shop stops
            // being updated automatically.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            // Children are converted in list order, from index 0 upward, after the shop itself.
            for (int i = 0; i < ShopWeapons.Count; i++)
            {
                ShopWeapons[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < ShopUpgrades.Count; i++)
            {
                ShopUpgrades[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < ShopSupplies.Count; i++)
            {
                ShopSupplies[i].ConvertToManuallyUpdated();
            }
        }
        /// <summary>
        /// Records the manager name on every call, but does the loading work only once until
        /// UnloadStaticContent clears the flag.
        /// </summary>
        public static void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // The flag is set before the lock, so only the first call to get past this check
            // registers the unload hook and runs the custom loading.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager gets no unload hook, so content loaded through it
                    // keeps the flag set until UnloadStaticContent is called some other way.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        // Registers UnloadStaticContent under a fixed key with the named manager,
                        // so unloading that manager resets this class's static state.
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage4ScreenShopStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Runs with the argument rather than the stored property; both hold the same name
                // at this point unless another thread changed it.
                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// Shared by all shops of this class; guards the check and set of the registration flag.
        /// </summary>
        static object mLockObject = new object();
        /// <summary>
        /// True while an unload hook is registered with a content manager for this class.
        /// </summary>
        static bool mHasRegisteredUnload = false;


        /// <summary>
        /// Clears both flags, so the next LoadStaticContent call loads again and registers a new
        /// unload hook.
        /// </summary>
        public static void UnloadStaticContent ()
        {
            {
                IsStaticContentLoaded = false;
                mHasRegisteredUnload = false;
            }
        }

/// <summary>
/// Always returns null, whatever name is passed.
/// </summary>
private object GetMember(string memberName)
{
    return null;
}

        /// <summary>
        /// True from the first LoadStaticContent call until UnloadStaticContent runs; shared by
        /// every instance of the class.
        /// </summary>
        private static bool IsStaticContentLoaded = false;
    }
}
