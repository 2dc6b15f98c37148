/*
 * Builds a shop entity that owns thirteen child entities in three lists: five items in
 * ShopWeapons, five upgrades in ShopUpgrades and three supplies in ShopSupplies. InitializeEntity
 * creates each child without adding it to the managers, names it and adds it to its list, and only
 * then runs the base initialization. AddToManagersBottomUp later adds each child to the managers
 * and attaches it to the shop while the shop sits at the origin with no rotation, so each child
 * keeps its coordinates as offsets from the shop. Activity ticks only the supplies, Destroy tears
 * down all three lists, and ConvertToManuallyUpdated freezes the shop and then every child.
 */
#region using Statements

using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Utilities;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;

using IxnoVik.Entities;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Supplies;

using FlatRedBall.Graphics;
using IxnoVik.Entities;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Supplies;

using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics;
using IxnoVik.Entities;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Supplies;

#endregion

namespace IxnoVik.Entities.Shop
{
	/// <summary>
	/// The lists mShopWeapons, mShopUpgrades and mShopSupplies and the properties ShopWeapons,
	/// ShopUpgrades and ShopSupplies come from ShopLists; this class fills them.
	/// </summary>
	public class Stage1ScreenShop : ShopLists, IDestroyable
	{
        #region Fields

        /// <summary>
        /// Each field holds the same instance that InitializeEntity adds to one of the lists, so
        /// PostInitialize and AddToManagersBottomUp can reach a child directly by name.
        /// </summary>
        private IxnoVik.Entities.ItemManagement.Items.MineItem Mine;
        private IxnoVik.Entities.ItemManagement.Items.AutoTurretItem Turret;
        private IxnoVik.Entities.ItemManagement.Items.SpeedBoostItem Nitro;
        private IxnoVik.Entities.ItemManagement.Items.Shield Shield;
        private IxnoVik.Entities.ItemManagement.Items.RapidShoot RapidShoot;
        private IxnoVik.Entities.ItemManagement.Upgrades.MirrorShieldUpgrade MirrorShield;
        private IxnoVik.Entities.ItemManagement.Upgrades.ArmorUpgrade Armor;
        private IxnoVik.Entities.ItemManagement.Upgrades.XPGrabberUpgrade Magnet;
        private IxnoVik.Entities.ItemManagement.Upgrades.SpeedUpgrade Speed;
        private IxnoVik.Entities.ItemManagement.Upgrades.RapidShootUpgrade ShootSpeed;
        private IxnoVik.Entities.ItemManagement.Supplies.RepairKit Repairkit;
        private IxnoVik.Entities.ItemManagement.Supplies.Map Map;
        private IxnoVik.Entities.ItemManagement.Supplies.Scan Scan;

        #endregion

        #region Events

        #endregion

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

		/// <summary>
		/// Forwards to ShopLists' static, so one content manager name is shared across ShopLists
		/// and its subclasses.
		/// </summary>
		public static new string ContentManagerName
		{
			get { return ShopLists.ContentManagerName; }
			set { ShopLists.ContentManagerName = value; }
		}
        
		#region Initialize

        /// <summary>
        /// Chains with addToManagers set to true.
        /// </summary>
        public Stage1ScreenShop(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public Stage1ScreenShop(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
			// Stored in the shared static after the base constructor returns.
			ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
		{
            // Static content is loaded before any child is created, and each child is then built
            // with the same content manager name.
            LoadStaticContent(ContentManagerName);
            // Each list is created just before the children that go into it.
            mShopWeapons = new PositionedObjectList<IxnoVik.Entities.ItemManagement.Items.GenericItem>();
            // False keeps the child out of the managers for now; AddToManagersBottomUp adds it
            // later.
            Mine = new IxnoVik.Entities.ItemManagement.Items.MineItem(ContentManagerName, false);
            Mine.Name = "Mine";
            Turret = new IxnoVik.Entities.ItemManagement.Items.AutoTurretItem(ContentManagerName, false);
            Turret.Name = "Turret";
            Nitro = new IxnoVik.Entities.ItemManagement.Items.SpeedBoostItem(ContentManagerName, false);
            Nitro.Name = "Nitro";
            Shield = new IxnoVik.Entities.ItemManagement.Items.Shield(ContentManagerName, false);
            Shield.Name = "Shield";
            RapidShoot = new IxnoVik.Entities.ItemManagement.Items.RapidShoot(ContentManagerName, false);
            RapidShoot.Name = "RapidShoot";
            mShopUpgrades = new PositionedObjectList<IxnoVik.Entities.ItemManagement.Upgrades.GenericUpgrade>();
            MirrorShield = new IxnoVik.Entities.ItemManagement.Upgrades.MirrorShieldUpgrade(ContentManagerName, false);
            MirrorShield.Name = "MirrorShield";
            Armor = new IxnoVik.Entities.ItemManagement.Upgrades.ArmorUpgrade(ContentManagerName, false);
            Armor.Name = "Armor";
            Magnet = new IxnoVik.Entities.ItemManagement.Upgrades.XPGrabberUpgrade(ContentManagerName, false);
            Magnet.Name = "Magnet";
            Speed = new IxnoVik.Entities.ItemManagement.Upgrades.SpeedUpgrade(ContentManagerName, false);
            Speed.Name = "Speed";
            ShootSpeed = new IxnoVik.Entities.ItemManagement.Upgrades.RapidShootUpgrade(ContentManagerName, false);
            ShootSpeed.Name = "ShootSpeed";
            mShopSupplies = new PositionedObjectList<IxnoVik.Entities.ItemManagement.Supplies.GenericSupply>();
            Repairkit = new IxnoVik.Entities.ItemManagement.Supplies.RepairKit(ContentManagerName, false);
            Repairkit.Name = "Repairkit";
            Map = new IxnoVik.Entities.ItemManagement.Supplies.Map(ContentManagerName, false);
            Map.Name = "Map";
            Scan = new IxnoVik.Entities.ItemManagement.Supplies.Scan(ContentManagerName, false);
            Scan.Name = "Scan";
            
            // The order of these Add calls is the order of the lists, which Activity, Destroy and
            // ConvertToManuallyUpdated walk.
            ShopWeapons.Add(Mine);
            ShopWeapons.Add(Turret);
            ShopWeapons.Add(Nitro);
            ShopWeapons.Add(Shield);
            ShopWeapons.Add(RapidShoot);
            ShopUpgrades.Add(MirrorShield);
            ShopUpgrades.Add(Armor);
            ShopUpgrades.Add(Magnet);
            ShopUpgrades.Add(Speed);
            ShopUpgrades.Add(ShootSpeed);
            ShopSupplies.Add(Repairkit);
            ShopSupplies.Add(Map);
            ShopSupplies.Add(Scan);
			// Runs last, because PostInitialize and AddToManagersBottomUp dereference the child
			// fields and need them assigned.
			base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers (Layer layerToAddTo)
		{
            // Recorded before the base call so that the base can use it.
            LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
            CustomInitialize();
		}
        
		#endregion
		
		#region Activity
		
		public override void Activity()
		{
			base.Activity();
            // Only the supplies are ticked here; the loop runs backward and re-checks the bound
            // because an Activity call may shrink the list. With three supplies, if index 2
            // removes two entries, Count becomes 1, so i = 1 fails the check and is skipped, and i
            // = 0 still runs.
            for (int i = this.ShopSupplies.Count - 1; i > -1; i--)
            {
                if (i < this.ShopSupplies.Count)
                {
                    this.ShopSupplies[i].Activity();
                }
            }
            // After all other activity is finished, this customActivity method will be 
            // called.  This can be used for logic which does not want to be overridden 
            // in inherited entities.
            CustomActivity();
        }
		
		#endregion

        #region Destroy

		public override void Destroy()
		{
			base.Destroy();
            // Each list is walked back to front, so indices stay valid if a Destroy call takes its
            // own entry out of the list.
            for (int i = this.ShopWeapons.Count - 1; i > -1; i--)
            {
                this.ShopWeapons[i].Destroy();
            }
            for (int i = this.ShopUpgrades.Count - 1; i > -1; i--)
            {
                this.ShopUpgrades[i].Destroy();
            }
            for (int i = this.ShopSupplies.Count - 1; i > -1; i--)
            {
                this.ShopSupplies[i].Destroy();
            }
            // The hook runs only after the base and all children are destroyed.
            CustomDestroy();
		}

        #endregion

        public override void PostInitialize()
        {
            base.PostInitialize();
            // Every item and every upgrade except MirrorShield has New cleared; MirrorShield and
            // the supplies are left as they are.
            this.Mine.New = false;
            this.Turret.New = false;
            this.Nitro.New = false;
            this.Shield.New = false;
            this.RapidShoot.New = false;
            this.Armor.New = false;
            this.Magnet.New = false;
            this.Speed.New = false;
            this.ShootSpeed.New = false;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The shop's position and rotation are saved and then zeroed, so that each child
            // attached below keeps its current coordinates as its relative offset. A Mine at X =
            // 20 in a shop at X = 100 is attached with relative X = 20, and after the restore it
            // sits at 120.
            float RelativeRotationX = this.RotationX, RelativeRotationY = this.RotationY, RelativeRotationZ = this.RotationZ;
            float RelativeX = this.X, RelativeY = this.Y, RelativeZ = this.Z;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            // The same sequence repeats for each child: add it to the managers on the shop's
            // layer, clear New where it applies, and attach it only if it has no parent yet.
            this.Mine.AddToManagers(layerToAddTo);
            this.Mine.New = false;
            if ((this.Mine.Parent == null))
            {
                // True keeps the child's current absolute position by turning it into relative
                // values; because the shop is at the origin, these equal the child's coordinates.
                this.Mine.AttachTo(this, true);
            }
            this.Turret.AddToManagers(layerToAddTo);
            this.Turret.New = false;
            if ((this.Turret.Parent == null))
            {
                this.Turret.AttachTo(this, true);
            }
            this.Nitro.AddToManagers(layerToAddTo);
            this.Nitro.New = false;
            if ((this.Nitro.Parent == null))
            {
                this.Nitro.AttachTo(this, true);
            }
            this.Shield.AddToManagers(layerToAddTo);
            this.Shield.New = false;
            if ((this.Shield.Parent == null))
            {
                this.Shield.AttachTo(this, true);
            }
            this.RapidShoot.AddToManagers(layerToAddTo);
            this.RapidShoot.New = false;
            if ((this.RapidShoot.Parent == null))
            {
                this.RapidShoot.AttachTo(this, true);
            }
            // MirrorShield and the three supplies below are added and attached without changing
            // New.
            this.MirrorShield.AddToManagers(layerToAddTo);
            if ((this.MirrorShield.Parent == null))
            {
                this.MirrorShield.AttachTo(this, true);
            }
            this.Armor.AddToManagers(layerToAddTo);
            this.Armor.New = false;
            if ((this.Armor.Parent == null))
            {
                this.Armor.AttachTo(this, true);
            }
            this.Magnet.AddToManagers(layerToAddTo);
            this.Magnet.New = false;
            if ((this.Magnet.Parent == null))
            {
                this.Magnet.AttachTo(this, true);
            }
            this.Speed.AddToManagers(layerToAddTo);
            this.Speed.New = false;
            if ((this.Speed.Parent == null))
            {
                this.Speed.AttachTo(this, true);
            }
            this.ShootSpeed.AddToManagers(layerToAddTo);
            this.ShootSpeed.New = false;
            if ((this.ShootSpeed.Parent == null))
            {
                this.ShootSpeed.AttachTo(this, true);
            }
            this.Repairkit.AddToManagers(layerToAddTo);
            if ((this.Repairkit.Parent == null))
            {
                this.Repairkit.AttachTo(this, true);
            }
            this.Map.AddToManagers(layerToAddTo);
            if ((this.Map.Parent == null))
            {
                this.Map.AttachTo(this, true);
            }
            this.Scan.AddToManagers(layerToAddTo);
            if ((this.Scan.Parent == null))
            {
                this.Scan.AttachTo(this, true);
            }
            // Restoring the shop's saved placement carries all attached children along with it.
            this.X = RelativeX;
            this.Y = RelativeY;
            this.Z = RelativeZ;
            this.RotationX = RelativeRotationX;
            this.RotationY = RelativeRotationY;
            this.RotationZ = RelativeRotationZ;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // The shop's dependencies are updated before it is frozen, and the children are
            // converted afterward, from front to back.
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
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
            // The name is replaced on every call, even when content is already loaded.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // Set first, so a repeat call skips the block.
                IsStaticContentLoaded = true;
                bool registerUnload = false;
                lock (mLockObject)
                {
                    // The callback is registered at most once per load, and never with the global
                    // content manager.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage1ScreenShopStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                if ((registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager))
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage1ScreenShopStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// Resetting both flags lets the next load register its unload callback again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        /// <summary>
        /// With no cases, every member name returns null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch (memberName)
            {
            }
            return null;
        }
        static object mLockObject = new object();
        /// <summary>
        /// Read and written under mLockObject in LoadStaticContent.
        /// </summary>
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
	}
}
