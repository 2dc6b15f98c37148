#if FRB_XNA || SILVERLIGHT || WINDOWS_PHONE
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
#endif
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Graphics.Model;
using SS = FlatRedBall.Math.Geometry.ShapeState;
using Microsoft.Xna.Framework.Audio;
using IxnoVik.HUD;
using IxnoVik.GraphicEngine;
using IxnoVik.Screens;

namespace IxnoVik.Entities.ItemManagement.Items
{
	public class GenericItem : PositionedObject, IDestroyable
	{
        #region Fields

        public static string ContentManagerName
        {
            get;
            set;
        }

        public virtual int NeededXP 
		{
			get;
			set;
		}

        public bool TimeParadoxDependant = true;

        public bool Exclusive { get { return _exclusive_use; } }

        protected FlatRedBall.Graphics.Layer LayerProvidedByContainer = null;
        
		protected float currentExperienceBeforeUnlock;
		protected bool _locked;
		protected Xbox360GamePad.Button associatedButton;
		protected int unlockedIndex = -1;

		protected bool isUsed;

		protected float currentHeat;
		protected float overheatingTimer;
		protected float cooldownTimer;

        protected Cue _alarm_sound = null;

        protected float _min_heat_timer;

        protected HUD_Sprite _icon;
        protected Player _player_ref;

		protected bool _exclusive_use;
        #endregion

        #region Variables

        public virtual float HeatingSpeed { get; set; }
		public virtual float FreshingSpeed { get; set; }
		public virtual float OverHeatingTime { get; set; }
		public virtual float Cooldown { get; set; }

        public virtual string EquipementModel { get; set; }
        public virtual string Icon { get; set; }

        public virtual int Price { get; set; }

        public virtual bool New { get; set; }

        public float CurrentExperienceBeforeUnlock { get { return currentExperienceBeforeUnlock; } set { currentExperienceBeforeUnlock = value; } }
        public bool Locked { get { return _locked; } set { _locked = value; } }
        public Xbox360GamePad.Button AssociatedButton { get { return associatedButton; } set { associatedButton = value; } }
        public int UnlockedIndex { get { return unlockedIndex; } set { unlockedIndex = value; } }

        public bool IsOverHeating { get { return currentHeat >= MAX_HEAT; } }
        public bool IsCooldowning { get { return cooldownTimer > 0.0f; } }

        public bool IsUsed { get { return isUsed; } set { isUsed = value; } }

        public float CooldownTimer { get { return cooldownTimer; } }
        public float OverheatingTimer { get { return overheatingTimer; } }

        public float CurrentHeat { get { return currentHeat; } set { currentHeat = value; } }

        #endregion

        public GenericItem(string contentManagerName) :
            this(contentManagerName, true)
        {


        }

        public GenericItem(string contentManagerName, bool addToManagers)
        {
            ContentManagerName = contentManagerName;


            InitializeEntity(addToManagers);
        }

        public GenericItem(GenericItem item, bool addToManagers)
        {
			_exclusive_use = false;
			TimeParadoxDependant = true;
            ContentManagerName = ContentManagerName;
            InitializeEntity(addToManagers);
            NeededXP = item.NeededXP;
            currentExperienceBeforeUnlock = item.currentExperienceBeforeUnlock;
            _locked = item._locked;
            Name = item.Name;
            unlockedIndex = item.unlockedIndex;
            associatedButton = item.associatedButton;
            Price = item.Price;
            _min_heat_timer = 0.0f;
        }
        

        public GenericItem()
        {
            ContentManagerName = ContentManagerName;
            InitializeEntity(false);
        }


        #region Initialize

        protected virtual void InitializeEntity(bool addToManagers)
        {
			LoadStaticContent(ContentManagerName);

            PostInitialize();
            if (addToManagers)
            {
                AddToManagers(null);
            }
        }

        #endregion

		public virtual void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			FlatRedBall.SpriteManager.AddPositionedObject(this);
			AddToManagersBottomUp(layerToAddTo);
			CustomInitialize();
		}

		public virtual void Activity()
		{
			CustomActivity();
		}

		public virtual void Destroy()
		{
			FlatRedBall.SpriteManager.RemovePositionedObject(this);
			CustomDestroy();
		}

		public virtual void PostInitialize()
		{
		}

		public virtual void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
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


            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
		}

		public virtual void ConvertToManuallyUpdated()
		{
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("GenericItemStaticUnload", UnloadStaticContent);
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

            currentExperienceBeforeUnlock = NeededXP;
            _locked = true;

            isUsed = false;
        }

        public void AddIcon()
        {
            SP_Game.HUDManager.LoadTexture("Equipements/Equipments_Sheet");
            _icon = SP_Game.HUDManager.AddWindow(Icon, "Equipements/Equipments_Sheet", new Vector2(0.5f, 0.5f), false, false);
			GetEquipmentUV(this.Icon, ref _icon.DrawableBatch.UV);
			_player_ref = ((GameplayScreen)ScreenManager.CurrentScreen).PlayerInstance;
        }

        private void CustomActivity()
        {
			if (_icon != null && _player_ref != null)
			{
				int destination_x = 0;
				int destination_y = 0;

				FlatRedBall.Math.MathFunctions.AbsoluteToWindow(
					_player_ref.X,
					_player_ref.Y,
					_player_ref.Z,
					ref destination_x,
					ref destination_y,
					FlatRedBall.SpriteManager.Camera);


				_icon.RealPosition = new Vector3(destination_x, destination_y, 0.0f);
			}

            RefreshItemHeat();
            RefreshCooldown();
        }

        private void CustomDestroy()
        {
            if (_icon != null)
            {
                SP_Game.HUDManager.RemoveWindow(this._icon);
            }
        }
		private static void CustomLoadStaticContent(string contentManagerName)
		{


		}

        public bool ManageUnlock(int gainedExperience)
        {
			// Gauge# is a HUDSprite which is the gauge
			// Item# is a HUDSprite which is rendered empty black
			if ( currentExperienceBeforeUnlock > 0)
			{
                HUD_Sprite sprite = null;
				currentExperienceBeforeUnlock -= gainedExperience;

				SP_Game.HUDManager.GetWindow("Gauge" + unlockedIndex, ref sprite);
				sprite.HorizontalFill = 1.0f - (currentExperienceBeforeUnlock / NeededXP);
				if (_locked && currentExperienceBeforeUnlock <= 0.0f)
				{
					// make sure the bar is Completely on
					sprite.HorizontalFill = 1.0f;

                    SP_Game.HUDManager.GetWindow("Item" + unlockedIndex, ref sprite);
                    sprite.Saturation = 0.0f;

					_locked = false;
					currentExperienceBeforeUnlock = 0;
				}
			}
			else if (_locked)
			{
				_locked = false;
				currentExperienceBeforeUnlock = 0;
			}

			return !_locked;
        }

        public virtual void PlayerEMP()
        {
            isUsed = false;
        }

        public static GenericItem GetCopy(GenericItem item, bool addToManagers)
        {
            GenericItem copy;

            RapidShoot item_casted_rs = item as RapidShoot;
            SlowZoneItem item_casted_szi = item as SlowZoneItem;
            TripleShoot item_casted_ts = item as TripleShoot;
            SlowAreaItem item_casted_sai = item as SlowAreaItem;
            BerserkItem item_casted_bi = item as BerserkItem;
            SpeedBoostItem item_casted_sbi = item as SpeedBoostItem;
            CircleAttackItem item_casted_cai = item as CircleAttackItem;
            AutoTurretItem item_casted_ati = item as AutoTurretItem;
            Shield item_casted_s = item as Shield;
            MineItem item_casted_mi = item as MineItem;
            EmpBombItem item_casted_ebi = item as EmpBombItem;
            TimeParadoxItem item_casted_tpi = item as TimeParadoxItem;
            TrailItem item_casted_ti = item as TrailItem;
            MultiShootItem item_casted_msi = item as MultiShootItem;
            EnergizerItem item_casted_ei = item as EnergizerItem;
            BarrelRollItem item_casted_brm = item as BarrelRollItem;
            BouncingShoot item_casted_bs = item as BouncingShoot;
            ShootingDronesItem item_casted_sd = item as ShootingDronesItem;
            FlameThrowerItem item_casted_fth = item as FlameThrowerItem;
            BombItem item_casted_bit = item as BombItem;

            if (item_casted_rs != null)
                copy = new RapidShoot(item_casted_rs, addToManagers);
            else if (item_casted_szi != null)
                copy = new SlowZoneItem(item_casted_szi, addToManagers);
            else if (item_casted_ts != null)
                copy = new TripleShoot(item_casted_ts, addToManagers);
            else if (item_casted_sai != null)
                copy = new SlowAreaItem(item_casted_sai, addToManagers);
            else if (item_casted_bi != null)
                copy = new BerserkItem(item_casted_bi, addToManagers);
            else if (item_casted_sbi != null)
                copy = new SpeedBoostItem(item_casted_sbi, addToManagers);
            else if (item_casted_cai != null)
                copy = new CircleAttackItem(item_casted_cai, addToManagers);
            else if (item_casted_ati != null)
                copy = new AutoTurretItem(item_casted_ati, addToManagers);
            else if (item_casted_s != null)
                copy = new Shield(item_casted_s, addToManagers);
            else if (item_casted_mi != null)
                copy = new MineItem(item_casted_mi, addToManagers);
            else if (item_casted_ebi != null)
                copy = new EmpBombItem(item_casted_ebi, addToManagers);
            else if (item_casted_tpi != null)
                copy = new TimeParadoxItem(item_casted_tpi, addToManagers);
            else if (item_casted_ti != null)
                copy = new TrailItem(item_casted_ti, addToManagers);
            else if (item_casted_msi != null)
                copy = new MultiShootItem(item_casted_msi, addToManagers);
            else if (item_casted_ei != null)
                copy = new EnergizerItem(item_casted_ei, addToManagers);
            else if (item_casted_brm != null)
                copy = new BarrelRollItem(item_casted_brm, addToManagers);
            else if (item_casted_bs != null)
                copy = new BouncingShoot(item_casted_bs, addToManagers);
            else if (item_casted_sd != null)
                copy = new ShootingDronesItem(item_casted_sd, addToManagers);
            else if (item_casted_fth != null)
                copy = new FlameThrowerItem(item_casted_fth, addToManagers);
            else if (item_casted_bit != null)
                copy = new BombItem(item_casted_bit, addToManagers);
            else
                copy = new GenericItem(item, addToManagers);

            return copy;
        }

        public virtual void UseItemPlayerSpecific(Player playerReference)
        {
            
        }

        public virtual void UpdateInput()
        {

        }


        public virtual void GetBackOneItem()
        {

        }

        public virtual void OnPlayerHit() { }//show reactive items when the player is hit.

        public virtual void OnPlayerTP()
        {
            if (_alarm_sound != null)
                if (_alarm_sound.IsPlaying)
                    _alarm_sound.Stop(AudioStopOptions.Immediate);
        }


        public virtual string GetDebugDisplay()
        {
            return Name + " - Heat : " + (int)currentHeat + " - Cooldown : " + (int)cooldownTimer;
        }

        #region Heat & Cooldown manager

        protected void RefreshItemHeat()
        {
            float deltaTime = TimeManager.SecondDifference;

            if (!TimeParadoxDependant)
                deltaTime /= (float)TimeManager.TimeFactor;

            if (_min_heat_timer > 0.0f)
                _min_heat_timer -= deltaTime;

            if (overheatingTimer > 0.0f) //the weapon is in overheating mode
            {
                if(!(ScreenManager.CurrentScreen as GameplayScreen).FreezeControl) //Freeze the timer if switching item
                   overheatingTimer -= deltaTime;

                if (overheatingTimer < 0.0f)
                {
                    SP_Game.AudioManager.PlaySound("ItemAvailable");
                    currentHeat = 0.1f;
                    DisplayIcon();
                }
            }
            else
            {
                if (isUsed) //the weapon is heating
                {
                    currentHeat += HeatingSpeed * deltaTime;

                    //verify if overheating
                    if (IsOverHeating)
                    {
                        SP_Game.AudioManager.PlaySound("OverHeat");
                        overheatingTimer = OverHeatingTime;
                    }
                }
                else //the weapon is freshing
                {
                    if (currentHeat > 0.0f && _min_heat_timer <= 0.0f)
                    {
                        currentHeat -= FreshingSpeed * deltaTime;
                        if (currentHeat < 0.0f)
                            currentHeat = 0.0f;
                    }
                }

                if (currentHeat >= MAX_HEAT * 0.66f && !IsOverHeating)
                {
                    if (_alarm_sound == null || !_alarm_sound.IsPlaying)
                        _alarm_sound = SP_Game.AudioManager.PlaySound("WeaponHeatAlert");
                }
                else
                    if (_alarm_sound != null)
                        if (_alarm_sound.IsPlaying)
                            _alarm_sound.Stop(AudioStopOptions.Immediate);
            }
        }

        protected virtual void RefreshCooldown()
        {
            if (cooldownTimer > 0.0f) // the weapon is "cooling down"
            {
                if(!(ScreenManager.CurrentScreen as GameplayScreen).FreezeControl) // Freeze the timer if switching item
                    cooldownTimer -= TimeManager.SecondDifference * CooldownModifier;

                if (cooldownTimer < 0.0f)
                {
                    SP_Game.AudioManager.PlaySound("ItemAvailable");
                    cooldownTimer = 0.0f;
                    DisplayIcon();
                }
            }
            else
            {
                if (isUsed)//need to run a cooldown when requiered
                    cooldownTimer = Cooldown;
            }
        }

        protected void DisplayIcon()
        {
            if (_icon != null)
            {
                _icon.Visible = true;
                _icon.DrawableBatch.AlphaRate = 0.75f;
                _icon.AddScalePulsation(1.5f, 0.5f, 1.0f, false);
            }
        }

        #endregion

		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;
		
		public static float MAX_HEAT = 100.0f;
		protected static float HEATING_MIN_ACTIVE_TIME = 0.75f;

        public static float CooldownModifier = 1.0f;

        public static float HeatingModifier = 1.0f;
		
		public static bool GetEquipmentUV(string name, ref Microsoft.Xna.Framework.Rectangle UV)
		{
			int x = 0;
			int y = 0;
			UV.Height = 80;
			UV.Width = 80;
			switch(name)
			{
				
				case "Equipment_Barrel_Roll":                
					x = 0;
					y = 0;
					break;
				case "Equipment_Berserk":                
					x = 80;
					y = 0;
					break;
				case "Equipment_Bomb":               
					x = 160;
					y = 0;
					break;
				case "Equipment_EMP_Bomb":               
					x = 240;
					y = 0;
					break;
				case "Equipment_Mine":               
					x = 320;
					y = 0;
					break;
				case "Equipment_Multi_Shoot":                
					x = 0;
					y = 80;
					break;
				case "Equipment_Shooting_Drones":                
					x = 80;
					y = 80;
					break;
				case "Equipment_SlowArea":               
					x = 160;
					y = 80;
					break;
				case "Equipment_Time_Paradox":                
					x = 240;
					y = 80;
					break;
				case "Equipment_Turret":                
					x = 320;
					y = 80;
					break;
				case "Equipment_Bouncing_Shoot":                
					x = 0;
					y = 160;
					break;
				case "Equipment_CircleAttack":                
					x = 80;
					y = 160;
					break;
				case "Equipment_Dash":                
					x = 160;
					y = 160;
					break;
				case "Equipment_Energizer":                
					x = 240;
					y = 160;
					break;
				case "Equipment_Flame_Thrower":                
					x = 320;
					y = 160;
					break;
				case "Equipment_Rapid_Shoot":                
					x = 0;
					y = 240;
					break;
				case "Equipment_Shield":               
					x = 80;
					y = 240;
					break;
				case "Equipment_Slow_Shot":                
					x = 160;
					y = 240;
					break;
				case "Equipment_Trail":                
					x = 240;
					y = 240;
					break;
				case "Equipment_Triple_Shoot":                
					x = 320;
					y = 240;
					break;
							}
							
			if(UV.X == x && UV.Y == y)
			{
				return false;
			}
			
			UV.X = x;
			UV.Y = y;
			
			return true;
		}
	}
}
