/*
 * Builds and runs one shop's stock: fifteen weapon items, fourteen upgrades and three supplies.
 * InitializeEntity creates each item without adding it to the managers, and stores it both in its
 * own field and in one of three lists inherited from ShopLists. AddToManagersBottomUp dereferences
 * those fields, so it must run after InitializeEntity; it puts every item into the managers and
 * attaches it to the shop. Activity ticks only the supply list, while Destroy and
 * ConvertToManuallyUpdated walk all three lists. Static-content state lives in flags shared by
 * every instance and is cleared by an unload callback registered on the content manager.
 */
#region Using Statements
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Supplies;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;




using Math = System.Math;
using FlatRedBall.Input;
#endregion

namespace IxnoVik.Entities.Shop
{
	public partial class Stage6ScreenShop : ShopLists, IDestroyable
	{
		/// <summary>
		/// One field per stocked item, each assigned in InitializeEntity; until then every field is
		/// null, and AddToManagersBottomUp would throw on the first one.
		/// </summary>
		private IxnoVik.Entities.ItemManagement.Items.MineItem Mine;
		private IxnoVik.Entities.ItemManagement.Items.BarrelRollItem BarrelRoll;
		private IxnoVik.Entities.ItemManagement.Items.SlowAreaItem SlowZone;
		private IxnoVik.Entities.ItemManagement.Items.AutoTurretItem Turret;
		private IxnoVik.Entities.ItemManagement.Items.TimeParadoxItem TimeParadox;
		private IxnoVik.Entities.ItemManagement.Items.ShootingDronesItem Drone;
		private IxnoVik.Entities.ItemManagement.Items.BerserkItem Berserk;
		private IxnoVik.Entities.ItemManagement.Items.SpeedBoostItem Nitro;
		private IxnoVik.Entities.ItemManagement.Items.Shield Shield;
		private IxnoVik.Entities.ItemManagement.Items.EnergizerItem Energyzer;
		private IxnoVik.Entities.ItemManagement.Items.RapidShoot RapidShoot;
		private IxnoVik.Entities.ItemManagement.Items.BouncingShoot Bouncing;
		private IxnoVik.Entities.ItemManagement.Items.TrailItem Trail;
		private IxnoVik.Entities.ItemManagement.Items.FlameThrowerItem Flame;
		private IxnoVik.Entities.ItemManagement.Items.CircleAttackItem Circle;
		private IxnoVik.Entities.ItemManagement.Upgrades.MirrorShieldUpgrade Mirror;
		private IxnoVik.Entities.ItemManagement.Upgrades.ArmorUpgrade Armor;
		private IxnoVik.Entities.ItemManagement.Upgrades.XPGrabberUpgrade Magnet;
		private IxnoVik.Entities.ItemManagement.Upgrades.SpeedUpgrade Speed;
		private IxnoVik.Entities.ItemManagement.Upgrades.EnergySavingUpgrade EnergySave;
		private IxnoVik.Entities.ItemManagement.Upgrades.ImmuneUpgrade Immune;
		private IxnoVik.Entities.ItemManagement.Upgrades.KamikazeUpgrade Kamikaze;
		private IxnoVik.Entities.ItemManagement.Upgrades.OptimizerUpgrade Optimizer;
		private IxnoVik.Entities.ItemManagement.Upgrades.RapidShootUpgrade ShootSpeed;
		private IxnoVik.Entities.ItemManagement.Upgrades.CooldownUpgrade Cooldown;
		private IxnoVik.Entities.ItemManagement.Upgrades.HeatingUpgrade Heat;
		private IxnoVik.Entities.ItemManagement.Upgrades.MultishotUpgrade MultiShUp;
		private IxnoVik.Entities.ItemManagement.Upgrades.FlameThrowerUpgrade FlameUp;
		private IxnoVik.Entities.ItemManagement.Upgrades.BarrelRollUpgrade Barrel;
		private IxnoVik.Entities.ItemManagement.Supplies.RepairKit Repair;
		private IxnoVik.Entities.ItemManagement.Supplies.Map Map;
		private IxnoVik.Entities.ItemManagement.Supplies.Scan Scan;

		/// <summary>
		/// Static lock taken only around the check and registration of the unload callback in
		/// LoadStaticContent.
		/// </summary>
		private static object mLockObject = new object();
		/// <summary>
		/// Set once the unload callback has been registered, so repeated loads within one content
		/// cycle don't register it again; UnloadStaticContent clears it.
		/// </summary>
		private static bool mHasRegisteredUnload = false;
		/// <summary>
		/// Shared by all instances: the first LoadStaticContent sets it, and later calls skip the
		/// registration and custom load until UnloadStaticContent clears it.
		/// </summary>
		private static bool IsStaticContentLoaded = false;

		/// <summary>
		/// Reads and writes the static name on ShopLists itself, so setting it here also changes
		/// the value every other ShopLists type sees.
		/// </summary>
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
		/// Defaults addToManagers to true.
		/// </summary>
		public Stage6ScreenShop (string contentManagerName) : 
			this(contentManagerName, true)
			
		{
		}

		/// <summary>
		/// The assignment runs only after the base constructor returns, so any code the base
		/// constructor runs still sees the previous static name.
		/// </summary>
		public Stage6ScreenShop (string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
		
		/// <summary>
		/// Each item is constructed with addToManagers false, so none is registered or attached
		/// until AddToManagersBottomUp runs.
		/// </summary>
		protected override void InitializeEntity (bool addToManagers)
		{
			// This is here so that if this Entity is inherited the inheriting
			// Entity can have models loaded that the base Entity may not need.
			LoadStaticContent(ContentManagerName);


			mShopWeapons = new PositionedObjectList<GenericItem>();
			
			
			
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
			
			
			
			Drone = new IxnoVik.Entities.ItemManagement.Items.ShootingDronesItem(ContentManagerName, false);
			Drone.Name = "Drone";
			
			
			
			Berserk = new IxnoVik.Entities.ItemManagement.Items.BerserkItem(ContentManagerName, false);
			Berserk.Name = "Berserk";
			
			
			
			Nitro = new IxnoVik.Entities.ItemManagement.Items.SpeedBoostItem(ContentManagerName, false);
			Nitro.Name = "Nitro";
			
			
			
			Shield = new IxnoVik.Entities.ItemManagement.Items.Shield(ContentManagerName, false);
			Shield.Name = "Shield";
			
			
			
			Energyzer = new IxnoVik.Entities.ItemManagement.Items.EnergizerItem(ContentManagerName, false);
			Energyzer.Name = "Energyzer";
			
			
			
			RapidShoot = new IxnoVik.Entities.ItemManagement.Items.RapidShoot(ContentManagerName, false);
			RapidShoot.Name = "RapidShoot";
			
			
			
			Bouncing = new IxnoVik.Entities.ItemManagement.Items.BouncingShoot(ContentManagerName, false);
			Bouncing.Name = "Bouncing";
			
			
			
			Trail = new IxnoVik.Entities.ItemManagement.Items.TrailItem(ContentManagerName, false);
			Trail.Name = "Trail";
			
			
			
			Flame = new IxnoVik.Entities.ItemManagement.Items.FlameThrowerItem(ContentManagerName, false);
			Flame.Name = "Flame";
			
			
			
			Circle = new IxnoVik.Entities.ItemManagement.Items.CircleAttackItem(ContentManagerName, false);
			Circle.Name = "Circle";
			
			
			mShopUpgrades = new PositionedObjectList<GenericUpgrade>();
			
			
			Mirror = new IxnoVik.Entities.ItemManagement.Upgrades.MirrorShieldUpgrade(ContentManagerName, false);
			Mirror.Name = "Mirror";
			
			
			
			Armor = new IxnoVik.Entities.ItemManagement.Upgrades.ArmorUpgrade(ContentManagerName, false);
			Armor.Name = "Armor";
			
			
			
			Magnet = new IxnoVik.Entities.ItemManagement.Upgrades.XPGrabberUpgrade(ContentManagerName, false);
			Magnet.Name = "Magnet";
			
			
			
			Speed = new IxnoVik.Entities.ItemManagement.Upgrades.SpeedUpgrade(ContentManagerName, false);
			Speed.Name = "Speed";
			
			
			
			EnergySave = new IxnoVik.Entities.ItemManagement.Upgrades.EnergySavingUpgrade(ContentManagerName, false);
			EnergySave.Name = "EnergySave";
			
			
			
			Immune = new IxnoVik.Entities.ItemManagement.Upgrades.ImmuneUpgrade(ContentManagerName, false);
			Immune.Name = "Immune";
			
			
			
			Kamikaze = new IxnoVik.Entities.ItemManagement.Upgrades.KamikazeUpgrade(ContentManagerName, false);
			Kamikaze.Name = "Kamikaze";
			
			
			
			Optimizer = new IxnoVik.Entities.ItemManagement.Upgrades.OptimizerUpgrade(ContentManagerName, false);
			Optimizer.Name = "Optimizer";
			
			
			
			ShootSpeed = new IxnoVik.Entities.ItemManagement.Upgrades.RapidShootUpgrade(ContentManagerName, false);
			ShootSpeed.Name = "ShootSpeed";
			
			
			
			Cooldown = new IxnoVik.Entities.ItemManagement.Upgrades.CooldownUpgrade(ContentManagerName, false);
			Cooldown.Name = "Cooldown";
			
			
			
			Heat = new IxnoVik.Entities.ItemManagement.Upgrades.HeatingUpgrade(ContentManagerName, false);
			Heat.Name = "Heat";
			
			
			
			MultiShUp = new IxnoVik.Entities.ItemManagement.Upgrades.MultishotUpgrade(ContentManagerName, false);
			MultiShUp.Name = "MultiShUp";
			
			
			
			FlameUp = new IxnoVik.Entities.ItemManagement.Upgrades.FlameThrowerUpgrade(ContentManagerName, false);
			FlameUp.Name = "FlameUp";
			
			
			
			Barrel = new IxnoVik.Entities.ItemManagement.Upgrades.BarrelRollUpgrade(ContentManagerName, false);
			Barrel.Name = "Barrel";
			
			
			mShopSupplies = new PositionedObjectList<GenericSupply>();
			
			
			Repair = new IxnoVik.Entities.ItemManagement.Supplies.RepairKit(ContentManagerName, false);
			Repair.Name = "Repair";
			
			
			
			Map = new IxnoVik.Entities.ItemManagement.Supplies.Map(ContentManagerName, false);
			Map.Name = "Map";
			
			
			
			Scan = new IxnoVik.Entities.ItemManagement.Supplies.Scan(ContentManagerName, false);
			Scan.Name = "Scan";
			
			
			// The order of these Add calls fixes each item's index, which is the order Activity,
			// Destroy and ConvertToManuallyUpdated visit them (Destroy visits in reverse).
			ShopWeapons.Add(Mine);
			ShopWeapons.Add(BarrelRoll);
			ShopWeapons.Add(SlowZone);
			ShopWeapons.Add(Turret);
			ShopWeapons.Add(TimeParadox);
			ShopWeapons.Add(Drone);
			ShopWeapons.Add(Berserk);
			ShopWeapons.Add(Nitro);
			ShopWeapons.Add(Shield);
			ShopWeapons.Add(Energyzer);
			ShopWeapons.Add(RapidShoot);
			ShopWeapons.Add(Bouncing);
			ShopWeapons.Add(Trail);
			ShopWeapons.Add(Flame);
			ShopWeapons.Add(Circle);
			ShopUpgrades.Add(Mirror);
			ShopUpgrades.Add(Armor);
			ShopUpgrades.Add(Magnet);
			ShopUpgrades.Add(Speed);
			ShopUpgrades.Add(EnergySave);
			ShopUpgrades.Add(Immune);
			ShopUpgrades.Add(Kamikaze);
			ShopUpgrades.Add(Optimizer);
			ShopUpgrades.Add(ShootSpeed);
			ShopUpgrades.Add(Cooldown);
			ShopUpgrades.Add(Heat);
			ShopUpgrades.Add(MultiShUp);
			ShopUpgrades.Add(FlameUp);
			ShopUpgrades.Add(Barrel);
			ShopSupplies.Add(Repair);
			ShopSupplies.Add(Map);
			ShopSupplies.Add(Scan);

			// Called only after all three lists are filled, so whatever the base initialization
			// does with them sees the full stock.
			base.InitializeEntity(addToManagers);
		}

		/// <summary>
		/// The layer is recorded and the base registration runs before CustomInitialize, so the
		/// custom hook sees the entity already in the managers.
		/// </summary>
		public override void AddToManagers (Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers (layerToAddTo);
			CustomInitialize();
		}
		/// <summary>
		/// Only supplies are ticked here; weapons and upgrades get no per-frame call from this
		/// method.
		/// </summary>
		public override void Activity()
		{
			base.Activity();
			
			// Walking from the end means an item removed at or above i does not shift the indexes
			// still to be visited. If the list shrinks by more than one, the bound check skips
			// stale indexes: with 3 supplies, if the call at i=2 leaves Count at 1, then i=1 is
			// skipped and i=0 still runs.
			for (int i = ShopSupplies.Count - 1; i > -1; i--)
			{
				if (i < ShopSupplies.Count)
				{
					// When Entities are destroyed they may also destroy other entities.  This includes
					// the case of a child Entity destroying its parent.  Therefore, we need to make sure
					// the Entity is still around to activity
					ShopSupplies[i].Activity();
				}
			}

			
			
			CustomActivity();
		}

		/// <summary>
		/// The base is destroyed first, then every item in all three lists, and CustomDestroy runs
		/// last.
		/// </summary>
		public override void Destroy()
		{
			base.Destroy();
			
			// Reverse order keeps lower indexes valid if an item's Destroy removes it from the
			// list.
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
        /// Adds nothing beyond the base call.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
        }
		/// <summary>
		/// The shop's pose is saved and zeroed so that AttachTo with changeRelative true turns each
		/// item's current absolute position into its offset. For example, an item at X=5 under a
		/// shop at X=100 gets relative X=5 rather than -95. Restoring the pose afterwards carries
		/// every attached item along with the shop.
		/// </summary>
		public override void AddToManagersBottomUp (Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			float oldRotationX = RotationX;
			float oldRotationY = RotationY;
			float oldRotationZ = RotationZ;
			float oldX = X;
			float oldY = Y;
			float oldZ = Z;


            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
			Mine.AddToManagers(layerToAddTo);
			// Only items with no parent are attached, so an item already attached elsewhere keeps
			// that parent.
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
			Drone.AddToManagers(layerToAddTo);
			if (Drone.Parent == null)
			{
				Drone.AttachTo(this, true);
			}
			Berserk.AddToManagers(layerToAddTo);
			if (Berserk.Parent == null)
			{
				Berserk.AttachTo(this, true);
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
			RapidShoot.AddToManagers(layerToAddTo);
			if (RapidShoot.Parent == null)
			{
				RapidShoot.AttachTo(this, true);
			}
			Bouncing.AddToManagers(layerToAddTo);
			if (Bouncing.Parent == null)
			{
				Bouncing.AttachTo(this, true);
			}
			Trail.AddToManagers(layerToAddTo);
			if (Trail.Parent == null)
			{
				Trail.AttachTo(this, true);
			}
			Flame.AddToManagers(layerToAddTo);
			if (Flame.Parent == null)
			{
				Flame.AttachTo(this, true);
			}
			Circle.AddToManagers(layerToAddTo);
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
			EnergySave.AddToManagers(layerToAddTo);
			if (EnergySave.Parent == null)
			{
				EnergySave.AttachTo(this, true);
			}
			Immune.AddToManagers(layerToAddTo);
			if (Immune.Parent == null)
			{
				Immune.AttachTo(this, true);
			}
			Kamikaze.AddToManagers(layerToAddTo);
			if (Kamikaze.Parent == null)
			{
				Kamikaze.AttachTo(this, true);
			}
			Optimizer.AddToManagers(layerToAddTo);
			if (Optimizer.Parent == null)
			{
				Optimizer.AttachTo(this, true);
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
			MultiShUp.AddToManagers(layerToAddTo);
			if (MultiShUp.Parent == null)
			{
				MultiShUp.AttachTo(this, true);
			}
			FlameUp.AddToManagers(layerToAddTo);
			if (FlameUp.Parent == null)
			{
				FlameUp.AttachTo(this, true);
			}
			Barrel.AddToManagers(layerToAddTo);
			if (Barrel.Parent == null)
			{
				Barrel.AttachTo(this, true);
			}
			Repair.AddToManagers(layerToAddTo);
			if (Repair.Parent == null)
			{
				Repair.AttachTo(this, true);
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
			// Restored only after every item is attached, so the items move with the shop into its
			// real position instead of keeping their absolute positions.
			X = oldX;
			Y = oldY;
			Z = oldZ;
			RotationX = oldRotationX;
			RotationY = oldRotationY;
			RotationZ = oldRotationZ;
		}

		/// <summary>
		/// Dependencies are forced up to date before the shop and its items stop being updated
		/// automatically, so their positions are frozen at current values rather than stale ones.
		/// </summary>
		public override void ConvertToManuallyUpdated ()
		{
			base.ConvertToManuallyUpdated ();
			ForceUpdateDependenciesDeep();
			SpriteManager.ConvertToManuallyUpdated(this);
			
			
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
		/// The static name is overwritten on every call, even when content is already loaded.
		/// </summary>
		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			// The flag is set before the lock is taken, so a second caller arriving now skips the
			// whole block, including CustomLoadStaticContent.
			if (IsStaticContentLoaded == false)
			{
				IsStaticContentLoaded = true;
			    // Not sure if we need to synchronize the check above and our flag setting below,
			    // but we'll do it here just to play it safe.
			    lock (mLockObject)
				{
				    // No unload callback is registered for the global content manager, so for it
				    // the flags stay set once loaded.
				    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
				    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName)
                              .AddUnloadMethod("Stage6ScreenShopStaticUnload", UnloadStaticContent);
				        mHasRegisteredUnload = true;
				    }
	            }

                // Runs once per load cycle, on the first call after start-up or after
                // UnloadStaticContent.
                CustomLoadStaticContent(contentManagerName);
            }
		}

        /// <summary>
        /// Clearing both flags makes the next LoadStaticContent register the callback and run
        /// CustomLoadStaticContent again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
        }
		/// <summary>
		/// Returns null for every member name.
		/// </summary>
		private object GetMember(string memberName)
		{
			return null;
		}
	}
}
