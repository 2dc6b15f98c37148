/*
 * Builds the stage 5 shop's stock: it creates a fixed set of 32 item, upgrade and supply entities
 * and files them into the three lists inherited from ShopLists. InitializeEntity loads the static
 * content, creates every entry without registering it and fills the lists, then hands over to the
 * base. AddToManagersBottomUp later registers each entry on the given layer and parents it to this
 * shop. Activity, Destroy and ConvertToManuallyUpdated then forward to the listed entries. The
 * static content name and the load and unload flags are static, so every instance of this shop
 * shares them.
 */
#region using statements

using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using FlatRedBall;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Color = Microsoft.Xna.Framework.Color;
using Matrix = Microsoft.Xna.Framework.Matrix;

using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Entities.ItemManagement.Supplies;

#endregion

namespace IxnoVik.Entities.Shop
{
	/// <summary>
	/// A shop entity whose contents are the named fields below, kept in the inherited weapon,
	/// upgrade and supply lists.
	/// </summary>
	public class Stage5ScreenShop : ShopLists, FlatRedBall.Graphics.IDestroyable
	{
		// This is made global so that static lazy-loaded content can access it.
		public new static string ContentManagerName
		{
			// Reads and writes the ShopLists static, so a value set through this class is also
			// what the base and any other class using that static see.
			get { return ShopLists.ContentManagerName; }
			set { ShopLists.ContentManagerName = value; }
		}
		
		// Generated Fields
		#region Fields
		IxnoVik.Entities.ItemManagement.Items.MineItem Mine;
		/// <summary>
		/// Each field holds one shop entry built in InitializeEntity and also stored in one of the
		/// lists; the fields give direct access for setup steps such as marking entries New and
		/// attaching them.
		/// </summary>
		IxnoVik.Entities.ItemManagement.Items.BarrelRollItem BarrelRoll;
		IxnoVik.Entities.ItemManagement.Items.SlowAreaItem SlowZone;
		IxnoVik.Entities.ItemManagement.Items.AutoTurretItem Turret;
		IxnoVik.Entities.ItemManagement.Items.TimeParadoxItem TimeParadox;
		IxnoVik.Entities.ItemManagement.Items.ShootingDronesItem Drones;
		IxnoVik.Entities.ItemManagement.Items.SpeedBoostItem Nitro;
		IxnoVik.Entities.ItemManagement.Items.Shield Shield;
		IxnoVik.Entities.ItemManagement.Items.EnergizerItem Energyzer;
		IxnoVik.Entities.ItemManagement.Items.RapidShoot RapidShoot;
		IxnoVik.Entities.ItemManagement.Items.BouncingShoot BouncingDisk;
		IxnoVik.Entities.ItemManagement.Items.TrailItem Trail;
		IxnoVik.Entities.ItemManagement.Items.FlameThrowerItem Flame;
		IxnoVik.Entities.ItemManagement.Items.CircleAttackItem Circle;
		IxnoVik.Entities.ItemManagement.Items.BerserkItem Berserk;
		/// <summary>
		/// Upgrade entries: these go into ShopUpgrades rather than ShopWeapons.
		/// </summary>
		IxnoVik.Entities.ItemManagement.Upgrades.MirrorShieldUpgrade Mirror;
		IxnoVik.Entities.ItemManagement.Upgrades.ArmorUpgrade Armor;
		IxnoVik.Entities.ItemManagement.Upgrades.XPGrabberUpgrade Magnet;
		IxnoVik.Entities.ItemManagement.Upgrades.SpeedUpgrade Speed;
		IxnoVik.Entities.ItemManagement.Upgrades.EnergySavingUpgrade EnergySave;
		IxnoVik.Entities.ItemManagement.Upgrades.ImmuneUpgrade Immune;
		IxnoVik.Entities.ItemManagement.Upgrades.KamikazeUpgrade Kamikaze;
		IxnoVik.Entities.ItemManagement.Upgrades.OptimizerUpgrade Optimizer;
		IxnoVik.Entities.ItemManagement.Upgrades.RapidShootUpgrade ShootSpeed;
		IxnoVik.Entities.ItemManagement.Upgrades.CooldownUpgrade Cooldown;
		IxnoVik.Entities.ItemManagement.Upgrades.HeatingUpgrade Heat;
		IxnoVik.Entities.ItemManagement.Upgrades.MultishotUpgrade Multishoot;
		IxnoVik.Entities.ItemManagement.Upgrades.FlameThrowerUpgrade FlameUp;
		IxnoVik.Entities.ItemManagement.Upgrades.BarrelRollUpgrade Barrel;
		/// <summary>
		/// Supply entries: the only group that Activity ticks each frame.
		/// </summary>
		IxnoVik.Entities.ItemManagement.Supplies.RepairKit Repair;
		IxnoVik.Entities.ItemManagement.Supplies.Map Map;
		IxnoVik.Entities.ItemManagement.Supplies.Scan Scan;
		#endregion

		#region Events
		
		#endregion
		



		#region Initialize

		/// <summary>
		/// Empty hook, run last in AddToManagers, after the base has registered the shop on its
		/// layer.
		/// </summary>
		private void CustomInitialize()
		{

		}
		#endregion


		#region Activity

		/// <summary>
		/// Empty hook, run after the supplies have been ticked in Activity.
		/// </summary>
		private void CustomActivity()
		{
		}
			
		#endregion


		#region Destroy

		/// <summary>
		/// Empty hook, run after every entry in all three lists has been destroyed.
		/// </summary>
		private void CustomDestroy()
		{
		}

		#endregion


		#region Private (Static) Methods

		/// <summary>
		/// Empty hook, reached only when LoadStaticContent finds the loaded flag clear, so it runs
		/// once per load cycle and not once per instance.
		/// </summary>
		private static void CustomLoadStaticContent(string contentManagerName)
		{

		}
		#endregion


















		#region Constructors

		/// <summary>
		/// Same as the two-argument constructor, with addToManagers set to true.
		/// </summary>
		public Stage5ScreenShop(string contentManagerName) 
			: this (contentManagerName, true)
		{
		
		}
		
		/// <summary>
		/// The name is stored in a static once the base constructor returns, so the most recently
		/// constructed shop decides the name for all instances.
		/// </summary>
		public Stage5ScreenShop(string contentManagerName, bool addToManagers) 
			: base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
		

		/// <summary>
		/// Static content is loaded first, before any entry is built. Every entry is constructed
		/// with addToManagers false, so none is on a layer until AddToManagersBottomUp runs. Each
		/// Name string matches its field name.
		/// </summary>
		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			

			// A new empty list is created before any weapon is added, so calling this again does
			// not keep entries from an earlier run.
			mShopWeapons = new FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Items.GenericItem>();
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
			RapidShoot = new IxnoVik.Entities.ItemManagement.Items.RapidShoot(ContentManagerName, false);
			RapidShoot.Name = "RapidShoot";
			BouncingDisk = new IxnoVik.Entities.ItemManagement.Items.BouncingShoot(ContentManagerName, false);
			BouncingDisk.Name = "BouncingDisk";
			Trail = new IxnoVik.Entities.ItemManagement.Items.TrailItem(ContentManagerName, false);
			Trail.Name = "Trail";
			Flame = new IxnoVik.Entities.ItemManagement.Items.FlameThrowerItem(ContentManagerName, false);
			Flame.Name = "Flame";
			Circle = new IxnoVik.Entities.ItemManagement.Items.CircleAttackItem(ContentManagerName, false);
			Circle.Name = "Circle";
			Berserk = new IxnoVik.Entities.ItemManagement.Items.BerserkItem(ContentManagerName, false);
			Berserk.Name = "Berserk";
			mShopUpgrades = new FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Upgrades.GenericUpgrade>();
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
			Multishoot = new IxnoVik.Entities.ItemManagement.Upgrades.MultishotUpgrade(ContentManagerName, false);
			Multishoot.Name = "Multishoot";
			FlameUp = new IxnoVik.Entities.ItemManagement.Upgrades.FlameThrowerUpgrade(ContentManagerName, false);
			FlameUp.Name = "FlameUp";
			Barrel = new IxnoVik.Entities.ItemManagement.Upgrades.BarrelRollUpgrade(ContentManagerName, false);
			Barrel.Name = "Barrel";
			mShopSupplies = new FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Supplies.GenericSupply>();
			Repair = new IxnoVik.Entities.ItemManagement.Supplies.RepairKit(ContentManagerName, false);
			Repair.Name = "Repair";
			Map = new IxnoVik.Entities.ItemManagement.Supplies.Map(ContentManagerName, false);
			Map.Name = "Map";
			Scan = new IxnoVik.Entities.ItemManagement.Supplies.Scan(ContentManagerName, false);
			Scan.Name = "Scan";
			
			// Add order fixes each list's order: 15 weapons, 14 upgrades, then 3 supplies. The
			// Destroy and ConvertToManuallyUpdated loops walk the lists in this order.
			ShopWeapons.Add(Mine);
			ShopWeapons.Add(BarrelRoll);
			ShopWeapons.Add(SlowZone);
			ShopWeapons.Add(Turret);
			ShopWeapons.Add(TimeParadox);
			ShopWeapons.Add(Drones);
			ShopWeapons.Add(Nitro);
			ShopWeapons.Add(Shield);
			ShopWeapons.Add(Energyzer);
			ShopWeapons.Add(RapidShoot);
			ShopWeapons.Add(BouncingDisk);
			ShopWeapons.Add(Trail);
			ShopWeapons.Add(Flame);
			ShopWeapons.Add(Circle);
			ShopWeapons.Add(Berserk);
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
			ShopUpgrades.Add(Multishoot);
			ShopUpgrades.Add(FlameUp);
			ShopUpgrades.Add(Barrel);
			ShopSupplies.Add(Repair);
			ShopSupplies.Add(Map);
			ShopSupplies.Add(Scan);
			

			// The base runs last, so it sees the three lists already filled.
			base.InitializeEntity(addToManagers);
		}
		

		/// <summary>
		/// The layer is stored before the base call, and CustomInitialize runs only after the base
		/// has added the shop to the managers.
		/// </summary>
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers (layerToAddTo);
            CustomInitialize();
		}
		

		/// <summary>
		/// Only supplies get an Activity call here. Weapons and upgrades are not ticked by this
		/// method.
		/// </summary>
		public override void Activity()
		{
			base.Activity();
			#region Call each item in shop instance layer
			
			// Counting down with the i < Count guard stays in range when a supply's Activity
			// removes entries. Example: with 3 supplies, if index 2 removes two of them, Count
			// becomes 1, index 1 fails the guard and index 0 still runs.
			for (int i = ShopSupplies.Count - 1; i > -1; i--)
			{
                if (i < ShopSupplies.Count)
                {
			        ShopSupplies[i].Activity();
                }
			}
			#endregion
			
			CustomActivity();
		}

		/// <summary>
		/// The base is destroyed first, and then each entry in the three lists.
		/// </summary>
		public override void Destroy()
		{
			base.Destroy();
			#region Call each item in shop instance layer
			// Counting down keeps the indices still to be visited valid if an entry's Destroy
			// takes it out of the list.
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
			#endregion

			CustomDestroy();
		}


		/// <summary>
		/// After the base finishes, Trail, Berserk and Optimizer are flagged New;
		/// AddToManagersBottomUp sets the same flags again right after adding each of them.
		/// </summary>
		public override void PostInitialize()
		{
			base.PostInitialize();
			Trail.New = true;
			Berserk.New = true;
			Optimizer.New = true;
		}
		
		/// <summary>
		/// The shop's position and rotation are saved and zeroed before any entry is attached. With
		/// the parent at the origin and unrotated, AttachTo(this, true) gives each child relative
		/// values equal to its current world values. Restoring the shop afterwards then carries the
		/// children with it. Example: an entry at X=40 on a shop at X=100 gets relative X 40 and
		/// ends up at world X 140.
		/// </summary>
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp (layerToAddTo);
			var oldPosition = Position;
			var oldRotation = new Microsoft.Xna.Framework.Vector3(RotationX, RotationY, RotationZ);
			X = 0;
			Y = 0;
			Z = 0;
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;
			Mine.AddToManagers (layerToAddTo);
			// An entry that already has a parent keeps it. Only unparented entries are attached to
			// this shop.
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
			if (TimeParadox.Parent == null)
			{
				TimeParadox.AttachTo(this, true);
			}
			Drones.AddToManagers (layerToAddTo);
			if (Drones.Parent == null)
			{
				Drones.AttachTo(this, true);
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
			Energyzer.AddToManagers (layerToAddTo);
			if (Energyzer.Parent == null)
			{
				Energyzer.AttachTo(this, true);
			}
			RapidShoot.AddToManagers (layerToAddTo);
			if (RapidShoot.Parent == null)
			{
				RapidShoot.AttachTo(this, true);
			}
			BouncingDisk.AddToManagers (layerToAddTo);
			if (BouncingDisk.Parent == null)
			{
				BouncingDisk.AttachTo(this, true);
			}
			Trail.AddToManagers (layerToAddTo);
			// Trail is marked New as soon as it is on the layer, before any attachment.
			Trail.New = true;
			if (Trail.Parent == null)
			{
				Trail.AttachTo(this, true);
			}
			Flame.AddToManagers (layerToAddTo);
			if (Flame.Parent == null)
			{
				Flame.AttachTo(this, true);
			}
			Circle.AddToManagers (layerToAddTo);
			if (Circle.Parent == null)
			{
				Circle.AttachTo(this, true);
			}
			Berserk.AddToManagers (layerToAddTo);
			// Berserk gets the same New flag right after being added.
			Berserk.New = true;
			if (Berserk.Parent == null)
			{
				Berserk.AttachTo(this, true);
			}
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
			EnergySave.AddToManagers (layerToAddTo);
			if (EnergySave.Parent == null)
			{
				EnergySave.AttachTo(this, true);
			}
			Immune.AddToManagers (layerToAddTo);
			if (Immune.Parent == null)
			{
				Immune.AttachTo(this, true);
			}
			Kamikaze.AddToManagers (layerToAddTo);
			if (Kamikaze.Parent == null)
			{
				Kamikaze.AttachTo(this, true);
			}
			Optimizer.AddToManagers (layerToAddTo);
			// Optimizer gets the same New flag right after being added.
			Optimizer.New = true;
			if (Optimizer.Parent == null)
			{
				Optimizer.AttachTo(this, true);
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
			Multishoot.AddToManagers (layerToAddTo);
			if (Multishoot.Parent == null)
			{
				Multishoot.AttachTo(this, true);
			}
			FlameUp.AddToManagers (layerToAddTo);
			if (FlameUp.Parent == null)
			{
				FlameUp.AttachTo(this, true);
			}
			Barrel.AddToManagers (layerToAddTo);
			if (Barrel.Parent == null)
			{
				Barrel.AttachTo(this, true);
			}
			// Supplies are attached last, after all weapons and upgrades.
			Repair.AddToManagers (layerToAddTo);
			if (Repair.Parent == null)
			{
				Repair.AttachTo(this, true);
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
			// The saved transform goes back only after every entry has been attached with relative
			// values taken at the origin.
			Position = oldPosition;
			RotationX = oldRotation.X;
			RotationY = oldRotation.Y;
			RotationZ = oldRotation.Z;
			
		}
		/// <summary>
		/// Dependencies are updated deeply before the shop leaves automatic updating, so its world
		/// position is current when it freezes. Every entry in the three lists is then converted as
		/// well, in list order.
		/// </summary>
		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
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
		/// The name is written on every call, even when the content is already loaded. The body
		/// runs only while the loaded flag is clear, and it sets the flag straight away.
		/// </summary>
		public static new void LoadStaticContent(string contentManagerName)
		{
            ContentManagerName = contentManagerName;


            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The unload callback is registered at most once until UnloadStaticContent
                    // clears the flag. Registration is skipped for the global content manager.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        // The callback is registered under the key "Stage5ScreenShopStaticUnload"
                        // on the manager matching the current name.
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName)
                                    .AddUnloadMethod("Stage5ScreenShopStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
				
                // Receives the argument directly, which equals the static name just assigned.
                CustomLoadStaticContent(contentManagerName);
            }
		}
		/// <summary>
		/// Clearing both flags means the next LoadStaticContent registers the unload callback again
		/// and reruns CustomLoadStaticContent.
		/// </summary>
		public new static void UnloadStaticContent()
		{
			IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
		}
		/// <summary>
		/// The switch has no cases, so every member name, known or not, gets null.
		/// </summary>
		private object GetMember(string memberName)
		{
			switch(memberName)
			{
			}
			return null;
		}
		#region Protected (Static) Fields
		/// <summary>
		/// A static shared by all instances; it guards the check and registration of the unload
		/// callback.
		/// </summary>
		protected static object mLockObject = new object();
		/// <summary>
		/// Stays true from registration until UnloadStaticContent runs, which stops the unload
		/// callback from being added twice.
		/// </summary>
		protected static bool mHasRegisteredUnload = false;
		#endregion

		/// <summary>
		/// A static shared by every instance of this class. LoadStaticContent sets it and
		/// UnloadStaticContent clears it.
		/// </summary>
		protected static bool IsStaticContentLoaded = false;

		#endregion
	}
}
