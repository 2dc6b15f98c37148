/*
 * Defines the base upgrade entity: a positioned object with an icon name, a price and a New flag
 * that can register itself with FlatRedBall's SpriteManager. It also has static helpers that clone
 * any upgrade and find an icon's cell in a sprite sheet. Construction goes through
 * InitializeEntity, which loads static content once per class, lets PostInitialize set defaults
 * and then, if asked, calls AddToManagers. ContentManagerName is one static value that every
 * constructor and load overwrites, and RapidShootUpgrade's property forwards to it. GetCopy picks
 * the concrete type with a chain of type tests and calls that type's copy constructor.
 */
namespace IxnoVik.Entities.ItemManagement.Upgrades
{
	using FlatRedBall;
	using FlatRedBall.Graphics;
	using FlatRedBall.Math.Geometry;
	using FlatRedBall.Math.Splines;

	using Keys = Microsoft.Xna.Framework.Input.Keys;

	/// <summary>
	/// Being a PositionedObject, each instance has position and rotation even though this class
	/// attaches nothing visual; Destroy undoes the SpriteManager registration made in
	/// AddToManagers.
	/// </summary>
	public class GenericUpgrade : PositionedObject, IDestroyable
	{
		// This is made global so that static lazy-loaded content can access it.
		public static string ContentManagerName { get; set; }
		/// <summary>
		/// Guards the one-time unload registration in LoadStaticContent; being static and private,
		/// it is shared by all GenericUpgrade instances, while subclasses such as RapidShootUpgrade
		/// declare their own.
		/// </summary>
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;

		#region Enums

		#endregion

		#region Properties

		public virtual string Icon { get; set; }


		public virtual int Price { get; set; }


		public virtual bool New { get; set; }
		#endregion

		#region Fields

		/// <summary>
		/// Per-class flag, set before content is loaded and cleared by UnloadStaticContent, so
		/// content loads at most once between unloads.
		/// </summary>
		private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Holds the layer passed to AddToManagers; it stays null when the constructor does the
        /// adding, since that path passes null.
        /// </summary>
        protected Layer LayerProvidedByContainer = null;

		#endregion

		#region Initialize Methods

		public GenericUpgrade(string contentManagerName)
			: this(contentManagerName, addToManagers: true)
		{
			
		}

		/// <summary>
		/// Stores the name in the shared static property before InitializeEntity reads it.
		/// </summary>
		public GenericUpgrade(string contentManagerName, bool addToManagers)
		{
			ContentManagerName = contentManagerName;

			InitializeEntity(addToManagers);
		}

		/// <summary>
		/// InitializeEntity runs first, so the PostInitialize defaults are applied and then
		/// overwritten by the copied Icon and Price; New is not copied and keeps what
		/// PostInitialize set. A null item throws when item.Icon is read.
		/// </summary>
		public GenericUpgrade(GenericUpgrade item, bool addToManagers)
		{
			ContentManagerName = ContentManagerName;

			InitializeEntity(addToManagers);
			Icon = item.Icon;
			Price = item.Price;
		}

        /// <summary>
        /// This method is virtual and called from the constructors, so a subclass override and its
        /// PostInitialize run before that subclass's constructor body. The order is: load static
        /// content, set defaults, then register, so registration already sees the defaults.
        /// </summary>
        protected virtual void InitializeEntity(bool addToManagers)
        {
			LoadStaticContent(ContentManagerName);

 

            PostInitialize();

            if (addToManagers)
            {
                AddToManagers(null);
            }
        }

        /// <summary>
        /// Registers with SpriteManager, then lets subclasses attach children through
        /// AddToManagersBottomUp before CustomInitialize runs.
        /// </summary>
        public virtual void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
			SpriteManager.AddPositionedObject(this);
			AddToManagersBottomUp(layerToAddTo);
            CustomInitialize();
        }


		public virtual void Activity()
		{
			
			CustomActivity();
		}

		/// <summary>
		/// Reverses the SpriteManager registration from AddToManagers; the static content flags are
		/// left as they are.
		/// </summary>
		public virtual void Destroy()
		{
			SpriteManager.RemovePositionedObject(this);
			
			CustomDestroy();
		}

        /// <summary>
        /// Hook for default property values; it runs after static content loads and before
        /// registration, and RapidShootUpgrade sets its Icon, Price, New and bonus here.
        /// </summary>
        public virtual void PostInitialize()
        {

        }

        public virtual void AddToManagersBottomUp(Layer layerToAddTo)
        {
            // We want the rotation to be correct when the child is attached.  Therefore, we're going to save off the RX, RY, RZ here
            // then apply them after the child is attached.  Eventually we'll want to have a better solution for this that doesn't require
            // this awkward unattach, apply, then re-attach.
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;

            X = 0.0f;
            Y = 0.0f;
            Z = 0.0f;
            RotationX = 0.0f;
            RotationY = 0.0f;
            RotationZ = 0.0f;
            // Writing the saved values back leaves position and rotation exactly as they were on
            // entry.
            X = oldX;
            Y = oldY;
            Z = oldZ;

            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;

        }

		public virtual void ConvertToManuallyUpdated()
		{
			// Brings dependent values up to date before SpriteManager stops updating the object
			// automatically, so it is left in a current state.
			this.ForceUpdateDependenciesDeep();
			SpriteManager.ConvertToManuallyUpdated(this);
		}

		/// <summary>
		/// The name is stored even when content is already loaded, so the last caller's content
		/// manager is the one kept.
		/// </summary>
		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			// The flag is tested and set outside the lock; only the unload registration is inside
			// it.
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					// No unload method is registered for the global content manager; for any other
					// manager registration happens once, until UnloadStaticContent clears the
					// flag.
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("GenericUpgradeStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
                

				CustomLoadStaticContent(contentManagerName);
			}
		}

		/// <summary>
		/// Registered as the content manager's unload callback; clearing both flags makes the next
		/// LoadStaticContent load and register again.
		/// </summary>
		public static void UnloadStaticContent()
		{
			IsStaticContentLoaded = false;
			

			mHasRegisteredUnload = false;
		}

		private object GetMember(string memberName)
		{
			return null;
		}

		#endregion

        #region Utility Methods



        #endregion

        #region Container Methods

        #endregion

		#region Public Methods

		#endregion

		#region Event Handlers


        #endregion

        #region UpgradeReferencing

        /// <summary>
        /// Returns a new instance of the same concrete type as the argument. The casts are tested
        /// in the listed order and the first match wins, so if one listed type derived from
        /// another, the earlier one in the chain would be chosen. Any type not in the list,
        /// GenericUpgrade included, falls through to a plain GenericUpgrade copy that carries only
        /// Icon and Price.
        /// </summary>
        public static GenericUpgrade GetCopy(GenericUpgrade upgrade, bool addToManagers)
        {
            GenericUpgrade returnValue;
            RapidShootUpgrade rapidShootUpgrade;
            SpeedUpgrade speedUpgrade;
            XPGrabberUpgrade xpUpgrade;
            CooldownUpgrade cooldownUpgrade;
            HeatingUpgrade heatingUpgrade;
            TurretUpgrade turretUpgrade;
            BigShootUpgrade bigShootUpgrade;
            EnergySavingUpgrade energySavingUpgrade;
            FreeItemUpgrade freeItemUpgrade;
            OptimizerUpgrade optimizerUpgrade;
            ArmorUpgrade armorUpgrade;
            DronesUpgrade dronesUpgrade;
            MirrorShieldUpgrade mirrorShieldUpgrade;
            KamikazeUpgrade kamikazeUpgrade;
            MultishotUpgrade multishotUpgrade;
            FlameThrowerUpgrade flameThrowerUpgrade;
            MoneyUpgrade moneyUpgrade;
            DiskUpgrade diskUpgrade;
            CircleAttackUpgrade circleAttackUpgrade;
            ImmuneUpgrade immuneUpgrade; 
            BarrelRollUpgrade barrelRollUpgrade;

            speedUpgrade = upgrade as SpeedUpgrade;
            rapidShootUpgrade = upgrade as RapidShootUpgrade;
            xpUpgrade = upgrade as XPGrabberUpgrade;
            cooldownUpgrade = upgrade as CooldownUpgrade;
            heatingUpgrade = upgrade as HeatingUpgrade;
            turretUpgrade = upgrade as TurretUpgrade;
            bigShootUpgrade = upgrade as BigShootUpgrade;
            energySavingUpgrade = upgrade as EnergySavingUpgrade;
            freeItemUpgrade = upgrade as FreeItemUpgrade;
            optimizerUpgrade = upgrade as OptimizerUpgrade;
            armorUpgrade = upgrade as ArmorUpgrade;
            dronesUpgrade = upgrade as DronesUpgrade;
            mirrorShieldUpgrade = upgrade as MirrorShieldUpgrade;
            kamikazeUpgrade = upgrade as KamikazeUpgrade;
            multishotUpgrade = upgrade as MultishotUpgrade;
            flameThrowerUpgrade = upgrade as FlameThrowerUpgrade;
            moneyUpgrade = upgrade as MoneyUpgrade;
            diskUpgrade = upgrade as DiskUpgrade;
            circleAttackUpgrade = upgrade as CircleAttackUpgrade;
            immuneUpgrade = upgrade as ImmuneUpgrade;
            barrelRollUpgrade = upgrade as BarrelRollUpgrade;

            if (speedUpgrade != null) 
            { 
                returnValue = new SpeedUpgrade(speedUpgrade, addToManagers); 
            }
            else if (rapidShootUpgrade != null)
            {
                returnValue = new RapidShootUpgrade(rapidShootUpgrade, addToManagers);
            }
            else if (xpUpgrade != null)
            {
                returnValue = new XPGrabberUpgrade(xpUpgrade, addToManagers);
            }
            else if (cooldownUpgrade != null)
            {
                returnValue = new CooldownUpgrade(cooldownUpgrade, addToManagers);
            }
            else if (heatingUpgrade != null)
            {
                returnValue = new HeatingUpgrade(heatingUpgrade, addToManagers);
            }
            else if (turretUpgrade != null)
            {
                returnValue = new TurretUpgrade(turretUpgrade, addToManagers);
            }
            else if (bigShootUpgrade != null)
            {
                returnValue = new BigShootUpgrade(bigShootUpgrade, addToManagers);
            }
            else if (energySavingUpgrade != null)
            {
                returnValue = new EnergySavingUpgrade(energySavingUpgrade, addToManagers);
            }
            else if (freeItemUpgrade != null)
            {
                returnValue = new FreeItemUpgrade(freeItemUpgrade, addToManagers);
            }
            else if (optimizerUpgrade != null)
            {
                returnValue = new OptimizerUpgrade(optimizerUpgrade, addToManagers);
            }
            else if (armorUpgrade != null)
            {
                returnValue = new ArmorUpgrade(armorUpgrade, addToManagers);
            }
            else if (dronesUpgrade != null)
            {
                returnValue = new DronesUpgrade(dronesUpgrade, addToManagers);
            }
            else if (mirrorShieldUpgrade != null)
            {
                returnValue = new MirrorShieldUpgrade(mirrorShieldUpgrade, addToManagers);
            }
            else if (kamikazeUpgrade != null)
            {
                returnValue = new KamikazeUpgrade(kamikazeUpgrade, addToManagers);
            }
            else if (multishotUpgrade != null)
            {
                returnValue = new MultishotUpgrade(multishotUpgrade, addToManagers);
            }
            else if (flameThrowerUpgrade != null)
            {
                returnValue = new FlameThrowerUpgrade(flameThrowerUpgrade, addToManagers);
            }
            else if (moneyUpgrade != null)
            {
                returnValue = new MoneyUpgrade(moneyUpgrade, addToManagers);
            }
            else if (diskUpgrade != null)
            {
                returnValue = new DiskUpgrade(diskUpgrade, addToManagers);
            }
            else if (circleAttackUpgrade != null)
            {
                returnValue = new CircleAttackUpgrade(circleAttackUpgrade, addToManagers);
            }
            else if (immuneUpgrade != null)
            {
                returnValue = new ImmuneUpgrade(immuneUpgrade, addToManagers);
            }
            else if (barrelRollUpgrade != null)
            {
                returnValue = new BarrelRollUpgrade(barrelRollUpgrade, addToManagers);
            }
            else 
            {
                // With a null upgrade every cast is null, so this branch runs and the copy
                // constructor throws on item.Icon.
                returnValue = new GenericUpgrade(upgrade, addToManagers); 
            }
            returnValue.Initialize();
            return returnValue;
        }

        #endregion
        #region Static Methods
        /// <summary>
        /// Gets the UV start location of the sprite sheet that the given name.
        /// </summary>
        /// <param name="name">The name of the particle to look for</param>
        /// <param name="UV">The reference rectangle to save the UV to to save memory</param>
        /// <returns>Whether or not the name exists in the sprite sheet</returns>
        public static bool GetUpgradeUV(string name, ref Microsoft.Xna.Framework.Rectangle UV)
        {
            // index_x and index_y are pixel offsets into a sheet of 51-pixel square cells, five
            // columns (x 0 to 204) by four rows (y 0 to 153), and each of the 20 names gets its
            // own cell. For example, Upgrade_Drones gives x 0, y 51: first column, second row.
            int index_x, index_y;
            index_x = 0;
            index_y = 0;

            // The size is set on every call, before the early return, so even a false result
            // leaves a 51 by 51 rectangle.
            UV.Height = 51;
            UV.Width = 51;


            switch (name)
            {
                case "Upgrade_Armor":
                    index_x = 0;
                    index_y = 0;
                    break;
                case "Upgrade_BarrelRoll":
                    index_x = 51;
                    index_y = 0;
                    break;
                case "Upgrade_Big_Shoot":
                    index_x = 102;
                    index_y = 0;
                    break;
                case "Upgrade_CircleAttack":
                    index_x = 153;
                    index_y = 0;
                    break;
                case "Upgrade_Cooldown":
                    index_x = 204;
                    index_y = 0;
                    break;
                case "Upgrade_Drones":
                    index_x = 0;
                    index_y = 51;
                    break;
                case "Upgrade_EnergySaving":
                    index_x = 0;
                    index_y = 102;
                    break;
                case "Upgrade_FlameThrower":
                    index_x = 0;
                    index_y = 153;
                    break;
                case "Upgrade_FreeItem":
                    index_x = 51;
                    index_y = 51;
                    break;
                case "Upgrade_Heat":
                    index_x =51;
                    index_y = 102;
                    break;
                case "Upgrade_Immune":
                    index_x = 51;
                    index_y = 153;
                    break;
                case "Upgrade_Kamikaze":
                    index_x = 102;
                    index_y = 51;
                    break;
                case "Upgrade_Mirror":
                    index_x = 102;
                    index_y = 102;
                    break;
                case "Upgrade_Money":
                    index_x = 102;
                    index_y = 153;
                    break;
                case "Upgrade_Multishot":
                    index_x = 153;
                    index_y = 51;
                    break;
                case "Upgrade_Optimizer":
                    index_x = 153;
                    index_y = 102;
                    break;
                case "Upgrade_Shoot_Speed":
                    index_x = 153;
                    index_y = 153;
                    break;
                case "Upgrade_Speed":
                    index_x = 204;
                    index_y = 51;
                    break;
                case "Upgrade_Turret":
                    index_x = 204;
                    index_y = 102;
                    break;
                case "Upgrade_XP":
                    index_x = 204;
                    index_y = 153;
                    break;
                // An unknown name keeps offsets 0,0, the same cell as Upgrade_Armor.
                default:
                    break;
            }

            // Returns false only when the rectangle already points at the computed cell, for
            // example asking for Upgrade_Armor while UV is at 0,0. The name is not checked here,
            // so an unknown name moves UV to 0,0 and returns true unless it was already there.
            if ((UV.X == index_x && UV.Y == index_y))
                return false;

            UV.X = index_x;
            UV.Y = index_y;

            return true;
        }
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

        #region Helper Methods
        /// <summary>
        /// Does nothing here; RapidShootUpgrade overrides it to divide the player's
        /// ShootSpeedCumulatedModifier by its ShootSpeedBonus, for example 1.0 / 1.25 = 0.8.
        /// </summary>
        public virtual void ApplyModifierOnPlayer(Player playerReference)
        {

        }
        #endregion
    }
}
