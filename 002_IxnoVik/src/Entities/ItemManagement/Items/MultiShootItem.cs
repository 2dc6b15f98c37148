/*
 * Three player equipment items share one lifecycle: the constructor stores the content manager
 * name, InitializeEntity loads static content before base setup, AddToManagers runs
 * CustomInitialize after the base call, and Activity runs CustomActivity after the base call.
 * MultiShootItem fires a ring of bullets around the player when its button is pushed. When its
 * static upgrade flag is set, it fires a second, interleaved ring half a second later.
 * BouncingShoot works while its button is held: it switches the player's bullets to the bouncing
 * type and rescales the firing values. BarrelRollItem starts a timed roll that spins the ship
 * model and boosts movement speed; with its upgrade flag set, it damages nearby enemies when the
 * roll starts and when it ends. PostInitialize sets each item's balance values; the
 * ContentManagerName property of all three forwards to one static on GenericItem.
 */
using IxnoVik.GraphicEngine;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Splines;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework.Media;

namespace IxnoVik.Entities.ItemManagement.Items
{
	/// <summary>
	/// Item that sprays NbShots bullets evenly around the player on a single button press, with an
	/// optional delayed second ring.
	/// </summary>
	public class MultiShootItem : GenericItem, FlatRedBall.Graphics.IDestroyable
	{
		#region Fields

		// it's a small class, will need bullet sprites to create
		protected Texture2D _texture;
		/// <summary>
		/// Bullet and impact textures plus the glow effect, loaded in CustomInitialize and handed
		/// to every bullet this item spawns.
		/// </summary>
		protected Texture2D _impact_texture;
		protected Effect _effect;
		/// <summary>
		/// Static, so it is shared by every instance; CustomInitialize sets it back to false
		/// whenever any instance is added to managers.
		/// </summary>
		public static bool UpgradeActive;
		/// <summary>
		/// Countdown in seconds to the delayed second ring: greater than zero means a ring is
		/// pending, and zero means idle.
		/// </summary>
		private float _timer;
		/// <summary>
		/// PostInitialize sets this to 16, but UseItemPlayerSpecific sets it to 24 before every
		/// use, so after a use the delayed ring also fires 24 bullets.
		/// </summary>
		public int NbShots = 16;
		public float BulletSpeed = 20f;

		/// <summary>
		/// Lock object and flags that make LoadStaticContent register its unload callback once per
		/// load cycle.
		/// </summary>
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;

		#endregion

		#region Initialize

		/// <summary>
		/// Copy constructor that only forwards to the base; CustomInitialize still runs later, from
		/// AddToManagers.
		/// </summary>
		public MultiShootItem(MultiShootItem item, bool addToManagers) : base(item, addToManagers)
		{
			// empty :p
		}

		/// <summary>
		/// Runs from AddToManagers, so every add resets the upgrade flag and the pending timer and
		/// loads the resources again through the render manager's content.
		/// </summary>
		private void CustomInitialize()
		{
			UpgradeActive = false;
			_timer = 0.0f;

			// load upgrade info and resources
			_texture = RenderManager.Instance.Content.Load<Texture2D>("Entities/Bullets/MultiShootBullet/shoot");
			_impact_texture = RenderManager.Instance.Content.Load<Texture2D>("Entities/Bullets/BaseBullet/impact_test2");
			_effect = RenderManager.Instance.Content.Load<Effect>("Effects/SpriteGlow");
		}

		private void CustomActivity()
		{
			// The countdown runs only while a second ring is pending, so an idle item does no work
			// here.
			if (_timer > 0)
			{
				_timer -= TimeManager.SecondDifference;
				if (_timer < 0)
				{					
					// Angles are offset by half a step. With 24 shots the step is 15°, so these
					// bullets leave at 7.5°, 22.5° and so on, between the first ring's 0°, 15°,
					// and so on.
					for (int i = 0; i < NbShots; i++)
					{
						Bullets.MultiShootBullet bullet = Factories.MultiShootBulletFactory.CreateNew();
						// The delayed ring starts from _player_ref, not from the player passed to
						// UseItemPlayerSpecific.
						bullet.Shoot(_player_ref.Position, MathHelper.TwoPi * (i + 0.5f) / NbShots, BulletSpeed, _texture, _impact_texture, _effect);
					}
					SP_Game.AudioManager.PlaySound("Weapon_MultiShot_01");
					// The countdown overshoots below zero, so it is clamped back to zero; this
					// keeps the ring from firing again on the next frame.
					_timer = 0;
				}
			}
		}

		private void CustomDestroy()
		{

		}

		private static void CustomLoadStaticContent(string contentManagerName)
		{
		}

		#endregion

		/// <summary>
		/// ButtonPushed fires once per press rather than every frame the button is held; during
		/// cooldown or while locked, isUsed is forced to false.
		/// </summary>
		public override void UpdateInput()
		{
			if(!IsCooldowning && !_locked)
			{
				this.isUsed = SP_Game.CustomInputManager.ButtonPushed(SP_Game.CustomInputManager.GetWeaponButton(associatedButton));
			}
			else
			{
				this.isUsed = false;
			}
		}

		/// <summary>
		/// On use, fires the first ring at TwoPi * i / NbShots, which puts 24 bullets 15° apart
		/// starting at angle 0.
		/// </summary>
		public override void UseItemPlayerSpecific(Player playerReference)
		{
			NbShots = 24;
			
			if(isUsed)
			{
				// The kill counter is zeroed before any bullet of this burst exists.
				BonusActions.BA_PowerSteering.NbMultiShootKills = 0;
				// enabling visual feedback: the burst's kills are counted for 3 s
				BonusActions.BA_PowerSteering.Timer = 3f;

				for (int i = 0; i < NbShots; i++)
				{
					Bullets.MultiShootBullet bullet = Factories.MultiShootBulletFactory.CreateNew();
					bullet.Shoot(playerReference.Position, MathHelper.TwoPi * i / NbShots, BulletSpeed, _texture, _impact_texture, _effect);
				}
				SP_Game.AudioManager.PlaySound("Weapon_MultiShot_01");
				if(UpgradeActive)
				{
					// Arms the half-second countdown that CustomActivity uses to fire the
					// interleaved second ring.
					_timer = 0.5f;
				}
			}
		}

		/// <summary>
		/// Reads and writes the static on GenericItem, so setting it for this class also changes
		/// the value the other two classes see.
		/// </summary>
		public static string ContentManagerName
		{
			get
			{
				return GenericItem.ContentManagerName;
			}
			set
			{
				GenericItem.ContentManagerName = value;
			}
		}

        public MultiShootItem(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        /// <summary>
        /// Stores the name after the base constructor has run; InitializeEntity later reads it from
        /// the shared static.
        /// </summary>
        public MultiShootItem(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        /// <summary>
        /// Static content must be registered before the base initialization runs.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        /// <summary>
        /// The layer is recorded before the base add; CustomInitialize comes last, so resources
        /// load only once the entity is in the managers.
        /// </summary>
        public override void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);

			CustomInitialize();
        }

        public override void Activity()
        {
            // This is used instead of an InstructionManager because when the 
            // item is paused the instructions should not be updated.
            base.Activity();

            CustomActivity();

        }

    	/// <summary>
    	/// The base is destroyed first, then the custom cleanup, which is empty here.
    	/// </summary>
    	public override void Destroy()
        {
            base.Destroy();
            CustomDestroy();

        }

        /// <summary>
        /// Balance values: a 15 s cooldown with no heating, so this item is limited by cooldown
        /// rather than by overheating.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();

            NeededXP = 15;
            HeatingSpeed = 0f;
            FreshingSpeed = 0f;
            OverHeatingTime = 5f;
            Cooldown = 15f; 
            EquipementModel = "";
            Icon = "Equipment_Multi_Shoot";
            Price = 500;
            NbShots = 16;
            BulletSpeed = 20f;
            New = false;
        }

        /// <summary>
        /// Every position and rotation value is zeroed and then restored from the stored copies, so
        /// the entity ends with exactly the values it had on entry.
        /// </summary>
        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            #region RelativeRotationZ

            // backed up the rotation values in case the RelativeRotationInstructions depend on them
            float storeRotationX = RotationX;
            float storeRotationY = RotationY;
            float storeRotationZ = RotationZ;
            float storeX = X;
            float storeY = Y;
            float storeZ = Z;
            this.X = 0f;
            this.Y = 0f;
            this.Z = 0f;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            X = storeX;
            Y = storeY;
            Z = storeZ;
            RotationX = storeRotationX;
            RotationY = storeRotationY;
            RotationZ = storeRotationZ;
            #endregion

        }

        /// <summary>
        /// Dependencies are forced up to date before the SpriteManager stops updating this entity
        /// automatically, so the frozen transform is current.
        /// </summary>
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        /// <summary>
        /// The name is assigned on every call, but the rest runs only once until
        /// UnloadStaticContent clears the flag. The unload callback is registered only for a
        /// non-global content manager, so with the global manager the flag stays set.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;

            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload &&
                        ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("MultiShootItemStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// Registered as the content manager's unload callback; it clears both flags so the next
        /// load registers again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }


        /// <summary>
        /// Always returns null.
        /// </summary>
        private object GetMember(string memberName)
        {
            return null;
        }
    }

	// Bouncing shoot is the simple fact of having player bullets bounce off ennemies
	// IsUsed is used as a ON/OFF boolean here
	// it will affect the shoot script run for shooting with type of shoot set to wall bouncing
	public class BouncingShoot : GenericItem, FlatRedBall.Graphics.IDestroyable
	{

		#region Properties

		/// <summary>
		/// Forwards to the static shared with GenericItem, like the other items.
		/// </summary>
		public static string ContentManagerName
		{
			get
			{
				return GenericItem.ContentManagerName;
			}
			set
			{
				GenericItem.ContentManagerName = value;
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Applied in UseItemPlayerSpecific: the first replaces the player's specific shoot speed
		/// modifier, and the second scales CurrentShootingSpeed.
		/// </summary>
		public float ShootFrequencyMultiplier = 0.5f;
		public float ShootSpeedMultiplier = 0.7f;

		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;

		#endregion

		#region Initialize

        public BouncingShoot(string contentManagerName)
            : this(contentManagerName, true)
        {
        }
		public BouncingShoot(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        /// <summary>
        /// Loads static content before base initialization, as in the other items.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        /// <summary>
        /// CustomInitialize runs after the base add and turns off time paradox dependence.
        /// </summary>
        public override void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);

			CustomInitialize();
        }

        public override void Activity()
        {
            // This is used instead of an InstructionManager because when the 
            // item is paused the instructions should not be updated.
            base.Activity();

			CustomActivity();

        }

        public override void Destroy()
        {
            base.Destroy();

			CustomDestroy();
        }

        /// <summary>
        /// Cooldown is 0, and heating and cooling both run at 40 with an 8 s overheating time, so
        /// this item is limited by heat rather than by cooldown.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();

            NeededXP = 15;
            HeatingSpeed = 40f;
            FreshingSpeed = 40f;
            OverHeatingTime = 8f;
            Cooldown = 0f;
            EquipementModel = "equipment1";
            Icon = "Equipment_Bouncing_Shoot";
            Price = 700;
            ShootFrequencyMultiplier = 0.5f;
            ShootSpeedMultiplier = 0.7f;
            New = false;
        }

        /// <summary>
        /// Zeroes and restores position and rotation, ending with the same values it had on entry.
        /// </summary>
        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            #region RelativeRotationZ

            // backed up the rotation values in case the RelativeRotationInstructions depend on them
            float storeRotationX = RotationX;
            float storeRotationY = RotationY;
            float storeRotationZ = RotationZ;
            float storeX = X;
            float storeY = Y;
            float storeZ = Z;
            this.X = 0f;
            this.Y = 0f;
            this.Z = 0f;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            X = storeX;
            Y = storeY;
            Z = storeZ;
            RotationX = storeRotationX;
            RotationY = storeRotationY;
            RotationZ = storeRotationZ;
            #endregion

        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        /// <summary>
        /// Same once-per-cycle load and unload registration as the other items, using this class's
        /// own flags and callback key.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;

            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload &&
                        ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BouncingShootStaticUnload", UnloadStaticContent);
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


        private object GetMember(string memberName)
        {
            return null;
        }


		public BouncingShoot(BouncingShoot item, bool addToManagers) : 
			base(item, addToManagers)
		{
		}

		/// <summary>
		/// Runs on each add to managers; the item is marked as not time paradox dependent.
		/// </summary>
		private void CustomInitialize()
		{
			// it is not affected by time paradox
			this.TimeParadoxDependant = false;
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

		#endregion

		#region Overrides of GenericItem

		/// <summary>
		/// ButtonDown keeps isUsed true on every frame the button is held, unless the item is
		/// overheating; while locked, isUsed is not reassigned.
		/// </summary>
		public override void UpdateInput()
		{
			if (!_locked)
			{
				this.isUsed = SP_Game.CustomInputManager.ButtonDown(SP_Game.CustomInputManager.GetWeaponButton(associatedButton)) && !IsOverHeating;
			}
		}

		/// <summary>
		/// Runs each use: the item stays active only while the player is also shooting.
		/// </summary>
		public override void UseItemPlayerSpecific(Player playerReference)
		{
			// if not main weapon, deactivate
			this.isUsed &= playerReference.IsShooting;
			if (this.isUsed)
			{
				// Setting the minimum heat timer on every active frame keeps the heating logic
				// engaged while firing.
				this._min_heat_timer = HEATING_MIN_ACTIVE_TIME;
				playerReference.BulletManager.CurrentBulletType = Bullets.BulletManager.BulletType.Bouncing;
				playerReference.ShootSpeedSpecificModifier = ShootFrequencyMultiplier;
				playerReference.ShootSpeedCumulatedModifier = 1.0f;
				// This is a multiply, not an assignment: a speed of 10 becomes 7 with the 0.7
				// multiplier.
				playerReference.CurrentShootingSpeed *= ShootSpeedMultiplier;
			}
		}

		#endregion Overrides of GenericItem
	}

	/// <summary>
	/// Item that makes the player perform a timed barrel roll with a speed boost, with optional
	/// damage to nearby enemies at the start and end of the roll.
	/// </summary>
	public class BarrelRollItem : GenericItem, FlatRedBall.Graphics.IDestroyable
	{

		#region Properties

		public static string ContentManagerName
		{
			get
			{
				return GenericItem.ContentManagerName;
			}
			set
			{
				GenericItem.ContentManagerName = value;
			}
		}


		#endregion

		#region Fields

		/// <summary>
		/// Roll duration in seconds; it also sets how fast the model spins, because
		/// RefreshBarrelRoll divides by it.
		/// </summary>
		public float BarrelRollTime = 1f;

		/// <summary>
		/// Multiplies the player's CurrentMovementSpeed on every frame of the roll.
		/// </summary>
		public float SpeedBoost = 1.5f;
		/// <summary>
		/// Greater than zero while rolling; it drops below zero on the frame after the roll ends,
		/// and StopBarrelRoll sets it back to zero.
		/// </summary>
		private float _timer;

		Matrix _original_rotation;

		/// <summary>
		/// Static upgrade switch shared by all instances; it enables the area damage and explosion
		/// at the start and end of a roll.
		/// </summary>
		static public bool UPGRADE_ON = false;

		/// <summary>
		/// Trail particles that follow the player during a roll, and the explosion played by the
		/// upgrade; both may be null if the render manager returns none.
		/// </summary>
		SPG_ParticleHandler _particle_effect;
		protected SPG_ParticleHandler _explosion;

		/// <summary>
		/// GameplayScreen, cached on first use by the upgrade to reach its enemy list, and cleared
		/// in CustomDestroy.
		/// </summary>
		private Screens.GameplayScreen _gm;

		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;

		#endregion

		#region Initialize

		public BarrelRollItem(string contentManagerName) : this(contentManagerName, true)
        {
        }
		public BarrelRollItem(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        /// <summary>
        /// Static content is loaded before base initialization.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        /// <summary>
        /// CustomInitialize runs after the base add and creates the particle systems.
        /// </summary>
        public override void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);

			CustomInitialize();
        }

        public override void Activity()
        {
            // This is used instead of an InstructionManager because when the 
            // item is paused the instructions should not be updated.
            base.Activity();

			CustomActivity();

        }

        public override void Destroy()
        {
            base.Destroy();
            CustomDestroy();

        }

        /// <summary>
        /// Balance values: a 10 s cooldown and no heating, with a 1 s roll at a 1.5× speed boost.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();

            NeededXP = 15;
			HeatingSpeed = 0f;
			FreshingSpeed = 0f;
			OverHeatingTime = 5.0f;
			Cooldown = 10.0f;
            EquipementModel = "";
            Icon = "Equipment_Barrel_Roll";
            Price = 400;
            BarrelRollTime = 1f;
            SpeedBoost = 1.5f;
            New = false;
        }

        /// <summary>
        /// Zeroes and restores position and rotation, leaving the entity's values unchanged.
        /// </summary>
        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            #region RelativeRotationZ

            // backed up the rotation values in case the RelativeRotationInstructions depend on them
            float storeRotationX = RotationX;
            float storeRotationY = RotationY;
            float storeRotationZ = RotationZ;
            float storeX = X;
            float storeY = Y;
            float storeZ = Z;
            this.X = 0f;
            this.Y = 0f;
            this.Z = 0f;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            X = storeX;
            Y = storeY;
            Z = storeZ;
            RotationX = storeRotationX;
            RotationY = storeRotationY;
            RotationZ = storeRotationZ;
            #endregion

        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        /// <summary>
        /// Registers the unload callback once per load cycle, only for a non-global content
        /// manager.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;

            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload &&
                        ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BarrelRollItemStaticUnload", UnloadStaticContent);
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


        private object GetMember(string memberName)
        {
            return null;
        }


		public BarrelRollItem(BarrelRollItem item, bool addToManagers) : 
			base(item, addToManagers)

		{
		}

		/// <summary>
		/// Each add to managers resets the roll and creates new particle systems; KeepAlive is set
		/// on the explosion when it exists.
		/// </summary>
		private void CustomInitialize()
		{
			this._timer = 0.0f;

			// resources
			this._particle_effect = RenderManager.Instance.AddParticlesSystem("Trail_Evade", Vector3.Zero);

			this._explosion = RenderManager.Instance.AddParticlesSystem("Explosion_mine", new Vector3(0,0,2));
						
			if(this._explosion != null)
			{
				this._explosion.KeepAlive = true;
			}
		}

		/// <summary>
		/// While a roll is running, the trail is moved to the player's position every frame.
		/// </summary>
		private void CustomActivity()
		{
			if(this._particle_effect != null && this._timer > 0)
			{
				this._particle_effect.SetPosition(this._player_ref.Position);
			}
		}

		private void CustomDestroy()
		{
			this._gm = null;
		}

		private static void CustomLoadStaticContent(string contentManagerName)
		{
		}

		#endregion

		#region Update Inputs

		/// <summary>
		/// A single press starts a roll; during cooldown or while locked, isUsed is forced to
		/// false.
		/// </summary>
		public override void UpdateInput()
		{
			if(!this.IsCooldowning && !this._locked)
			{
				this.isUsed = SP_Game.CustomInputManager.ButtonPushed(SP_Game.CustomInputManager.GetWeaponButton(associatedButton));
			}
			else
			{
				this.isUsed = false;
			}
		}

		#endregion

		/// <summary>
		/// Starts a roll for _player_ref, which must already be set. With the upgrade on, every
		/// active enemy within the upgrade radius takes the upgrade damage before the start sound
		/// plays.
		/// </summary>
		private void StartBarrelRoll()
		{
			this._timer = this.BarrelRollTime;
			this._player_ref.BarrelRolling = true;

            _original_rotation = new Matrix();
            _original_rotation = _player_ref.ShipModel.RotationMatrix;

			if(this._particle_effect != null)
			{
				this._particle_effect.Play(this._player_ref.Position);
			}

			// upgrade for exploding ennemis
			if(UPGRADE_ON)
			{
				SP_Game.AudioManager.PlaySound("Weapon_EvadeReactor_Upgraded_Start_01");

				if(this._gm == null)
				{
					this._gm = (Screens.GameplayScreen)Screens.ScreenManager.CurrentScreen;
				}
				// Checks each enemy in the screen's list, damaging only active ones closer than
				// the upgrade radius.
				for(int i = 0; i < this._gm.Enemies.Count; i++)
				{
					if(this._gm.Enemies[i].IsActive && Vector3.Distance(this._player_ref.Position, this._gm.Enemies[i].Position) < Upgrades.BarrelRollUpgrade.Radius)
					{
						this._gm.Enemies[i].HitByPlayer(Upgrades.BarrelRollUpgrade.Damage);
					}
				}
				this._explosion.Play(this._player_ref.Position);
			}
			SP_Game.AudioManager.PlaySound("Weapon_EvadeReactor_01");

		}

		/// <summary>
		/// Advances the roll by delta_time, and finishes it on the first frame after the timer goes
		/// below zero.
		/// </summary>
		private void RefreshBarrelRoll(float delta_time)
		{
			if(_timer > 0f)
			{
				this._timer -= delta_time;

				// LD, artistic move
				this._player_ref.CurrentMovementSpeed *= this.SpeedBoost;

				// Turning off the model's own yaw, pitch and roll update keeps the manual rotation
				// set below; StopBarrelRoll turns it back on.
				this._player_ref.ShipModel.CurrentSPGModel.YawPitchRollUpdate = false;
				this._player_ref.ShipModel.RotationZ = this._player_ref.RotationZ;
				// Two full turns unwinding to zero: with a 1 s roll and 0.75 s left, the angle is
				// 4π × 0.75 = 3π.
				this._player_ref.ShipModel.RotationY = MathHelper.TwoPi * 2 * (this._timer) / this.BarrelRollTime;

				this._player_ref.ShipModel.Position = this._player_ref.Position;
			}
			else if(_timer < 0f)
			{
				// With the upgrade on, the end of the roll damages nearby active enemies again,
				// the same way as the start does.
				if(UPGRADE_ON)
				{
					if(this._gm == null)
					{
						this._gm = (Screens.GameplayScreen)Screens.ScreenManager.CurrentScreen;
					}
					for(int i = 0; i < this._gm.Enemies.Count; i++)
					{
						if(this._gm.Enemies[i].IsActive && Vector3.Distance(this._player_ref.Position, this._gm.Enemies[i].Position) < Upgrades.BarrelRollUpgrade.Radius)
						{
							this._gm.Enemies[i].HitByPlayer(Upgrades.BarrelRollUpgrade.Damage);
						}
					}
					this._explosion.Play(this._player_ref.Position);
					SP_Game.AudioManager.PlaySound("Weapon_EvadeReactor_Upgraded_Start_01");
				}

				StopBarrelRoll();
			}
		}

		/// <summary>
		/// Setting the timer to zero makes both branches of RefreshBarrelRoll skip until the next
		/// start; this also resets the player's X and Y rotation and pauses the trail.
		/// </summary>
		private void StopBarrelRoll()
		{
			this._timer = 0f;
			this._player_ref.BarrelRolling = false;
			this._player_ref.RotationX = 0;
			this._player_ref.RotationY = 0;

			this._player_ref.ShipModel.CurrentSPGModel.YawPitchRollUpdate = true;

			if(this._particle_effect != null)
			{
				this._particle_effect.Pause();
			}
		}

		/// <summary>
		/// The running roll is advanced before the new input is checked. On the first use the timer
		/// is zero, so the refresh does not touch the still-unset _player_ref.
		/// </summary>
		public override void UseItemPlayerSpecific(Player playerReference)
		{
			RefreshBarrelRoll(TimeManager.SecondDifference);
			if(isUsed)
			{
				if (_player_ref == null)
				{
					_player_ref = playerReference;
				}

				// A use during a running roll sets the timer back to the full duration.
				StartBarrelRoll();
			}
		}
	}
}
