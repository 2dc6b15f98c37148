/*
 * Tracks a level's score in per-category totals, owns the bonus-action entities, and builds the
 * end-of-level result panel from those totals. Gameplay code feeds points in through PickUpLoot,
 * KillEnemy and AddScore. Each of these adds to both the running total and one category slot, then
 * refreshes the in-game score label. During play, Activity ticks every bonus action and counts
 * down the short-lived banners that DisplayBonusActionValidation shows. At level end,
 * DisplayScoreLog adds the life, health, time and bonus-action points and lays out the result
 * rows, and BlendToScore with UpdateTotalScore can then animate the total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;  
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using IxnoVik.GlobalDataClasses;
using IxnoVik.HUD;
using IxnoVik.Screens;
using IxnoVik.Entities.ItemManagement;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.BonusActions;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Locales;



namespace IxnoVik.Entities
{
	public class ScoreManager : FlatRedBall.PositionedObject, FlatRedBall.Graphics.IDestroyable
	{
		// This is made global so that static lazy-loaded content can access it.
		public static string ContentManagerName { get; set; }


		#region Bonus Actions Inits
		
		/// <summary>
		/// Backing list for BonusActions, filled in InitializeEntity. Its order sets the update
		/// order in Activity, the row order in ApplyExploitScoring and the numbering that
		/// GetBonusActionScore uses.
		/// </summary>
		private PositionedObjectList<GenericBonusAction> mBonusActions;

		/// <summary>
		/// Each bonus action is held in its own field as well as in mBonusActions, so
		/// AddToManagersBottomUp can add and attach them one by one. The Name set in
		/// InitializeEntity matches the field name, not the type name.
		/// </summary>
		private BA_Untouchable Untouchable;
		private BA_BullsEye BullsEye;
		private BA_ShieldBlock Funker;
		private BA_Dodge Dodger;
		private BA_XPGetter XPGetter;
		private BA_MultiKill Multikill;
		private BA_EMPKills Freezer;
		private BA_OneTurretKills Lazy;
		private BA_ChainKills ChainKill;
		private BA_Strike Strike;
		private BA_Vacuum Vacuum;
		private BA_Glue Glue;
		private BA_Bounce Bounce;
		private BA_Paradox Paradox;
		private BA_Naked Naked;
		private BA_BBQ BBQ;
		private BA_Knight Knight;
		private BA_OneLifer OneLifer;
		private BA_Slow Poison;
		private BA_Patient PerfectTiming;
		private BA_PowerSteering PowerSteering;
		private BA_Bomber Bomber;
		private BA_Shotgun Shotgun;		
		private BA_HeatLove TriggerCrazy;
		private BA_Trail Trail;
		private BA_Nitro Nitro;
		private BA_Company Drones;
		
		public PositionedObjectList<IxnoVik.Entities.BonusActions.GenericBonusAction> BonusActions
		{
			get
			{
				return mBonusActions;
			}
		}
		#endregion

		/// <summary>
		/// Layer last passed to AddToManagers; it is null when InitializeEntity adds the entity
		/// itself.
		/// </summary>
		protected Layer LayerProvidedByContainer;

		/// <summary>
		/// Score per category, indexed by (int)ScoreType. Slot 0 (All) is the running total, which
		/// every AddScore call also raises. CustomInitialize creates the array, so it is null until
		/// AddToManagers has run.
		/// </summary>
		private int[] _score_tab;
		/// <summary>
		/// Sum of every loot value passed to PickUpLoot, whatever its sign; readable and writable
		/// through CurrentMultiplier.
		/// </summary>
		private int _current_multiplier;
		/// <summary>
		/// Count of pickups with a positive value; the result panel shows it against
		/// BA_XPGetter.TotalXP.
		/// </summary>
		private int _current_energies_nb;
		/// <summary>
		/// Set through GM. AddGeneralScoring reads its RoomWaves for the Defense health bonus and
		/// the Attack countdown bonus, so it must be set before that runs in those modes.
		/// </summary>
		private GameplayScreen _gm;
		/// <summary>
		/// Raised by one on each KillEnemy call and shown as the kill count on the result panel.
		/// </summary>
		private int _nb_enemies_killed;
		/// <summary>
		/// Number of result rows ApplyExploitScoring has made; it also tells CustomDestroy how many
		/// Exploit and ExploitS windows to remove.
		/// </summary>
		private int _nb_exploits;
		/// <summary>
		/// In-game score label, looked up by name on first use in UpdateScore and hidden in
		/// HideDisplay.
		/// </summary>
		private HUD_Sprite _score_sprite;
		/// <summary>
		/// Seconds left in the current total-score animation; zero or less means no animation is
		/// running.
		/// </summary>
		private float _blend_score_timer;
		/// <summary>
		/// Full length of that animation, kept so the elapsed fraction can be computed.
		/// </summary>
		private float _blend_score_time;
		/// <summary>
		/// Target value of the animation set by BlendToScore; it starts at 0.
		/// </summary>
		private int _future_score;
		/// <summary>
		/// Starting value of the animation set by BlendToScore.
		/// </summary>
		private int _previous_score;
		/// <summary>
		/// Fixed pool of banner windows, one per slot, paired by index with _timers_list.
		/// </summary>
		private List<HUD_Sprite> _bonus_validation_list;
		/// <summary>
		/// Seconds each banner slot stays visible; a value of zero or less marks the slot as free.
		/// </summary>
		private List<float> _timers_list;
		
		/// <summary>
		/// Public tuning value; PostInitialize resets it to this same default during construction.
		/// </summary>
		public int LootMultiplierStep = 1;
		/// <summary>
		/// Points per percent of the defended object's health, used in Defense mode.
		/// </summary>
		public float HealthBonusMultiplier = 10f;
		/// <summary>
		/// Points per whole second left on the countdown, used in Attack mode.
		/// </summary>
		public float TimeBonusMultiplier = 40f;

		
		/// <summary>
		/// Joins the FlatRedBall managers right away, which also runs CustomInitialize.
		/// </summary>
		public ScoreManager(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}


		/// <summary>
		/// AddGeneralScoring divides the LifeLost slot by -LifeLostMalus to show a count. With 500,
		/// a slot of -1500 shows x 3.
		/// </summary>
		public static int LifeLostMalus = 500;
		/// <summary>
		/// Added to the LifeLost slot at level end when BA_Untouchable.Untouchable is set.
		/// </summary>
		public static int LifePerfectBonus = 1000;
		
		/// <summary>
		/// Base points for a pickup; PickUpLoot scales it by the loot value.
		/// </summary>
		public static int EnergyValue = 50;

		/// <summary>
		/// Static factor applied to every AddScore in the BonusActions category.
		/// ApplyExploitScoring and GetBonusActionScore use it too, so the shown amounts match the
		/// added ones.
		/// </summary>
		public static int ARCADE_BONUS_ACTION_MULTIPLIER = 1;

		

		// for score categories
		public enum ScoreType
		{
			/// <summary>
			/// The values double as indices into _score_tab. All (0) is the total, and Nb is the
			/// slot count, 7, the array length used in CustomInitialize.
			/// </summary>
			All,
			Enemies,
			Energies,
			BonusActions,
			LifeLost,
			TimeBonus,
			HealthBonus,
			Nb
		}

		
		
		/// <summary>
		/// Stores the name in the static property before initializing, because InitializeEntity
		/// reads it from there.
		/// </summary>
		public ScoreManager(string contentManagerName, bool addToManagers) 
		{
			ContentManagerName = contentManagerName;
           
            this.InitializeEntity(addToManagers);
		}
		
		/// <summary>
		/// Builds each bonus action without adding it to the managers, names it and lists it, then
		/// lets PostInitialize reset the tuning values. Only when addToManagers is true does
		/// AddToManagers attach the children and run CustomInitialize, which creates the score
		/// table.
		/// </summary>
		protected virtual void InitializeEntity(bool addToManagers)
		{
            LoadStaticContent(ContentManagerName);

			mBonusActions = new PositionedObjectList<GenericBonusAction>();
			
			// Passing false keeps each bonus action out of the managers until
			// AddToManagersBottomUp adds and attaches it.
			Untouchable = new IxnoVik.Entities.BonusActions.BA_Untouchable(ContentManagerName, false);
			Untouchable.Name = "Untouchable";
			
			BullsEye = new IxnoVik.Entities.BonusActions.BA_BullsEye(ContentManagerName, false);
			BullsEye.Name = "BullsEye";
			
			Funker = new IxnoVik.Entities.BonusActions.BA_ShieldBlock(ContentManagerName, false);
			Funker.Name = "Funker";
			
			Dodger = new IxnoVik.Entities.BonusActions.BA_Dodge(ContentManagerName, false);
			Dodger.Name = "Dodger";
			
			XPGetter = new IxnoVik.Entities.BonusActions.BA_XPGetter(ContentManagerName, false);
			XPGetter.Name = "XPGetter";
			
			Multikill = new IxnoVik.Entities.BonusActions.BA_MultiKill(ContentManagerName, false);
			Multikill.Name = "Multikill";
			
			Freezer = new IxnoVik.Entities.BonusActions.BA_EMPKills(ContentManagerName, false);
			Freezer.Name = "Freezer";
			
			Lazy = new IxnoVik.Entities.BonusActions.BA_OneTurretKills(ContentManagerName, false);
			Lazy.Name = "Lazy";
			
			ChainKill = new IxnoVik.Entities.BonusActions.BA_ChainKills(ContentManagerName, false);
			ChainKill.Name = "ChainKill";
			
			Strike = new IxnoVik.Entities.BonusActions.BA_Strike(ContentManagerName, false);
			Strike.Name = "Strike";
			
			Vacuum = new IxnoVik.Entities.BonusActions.BA_Vacuum(ContentManagerName, false);
			Vacuum.Name = "Vacuum";
			
			Glue = new IxnoVik.Entities.BonusActions.BA_Glue(ContentManagerName, false);
			Glue.Name = "Glue";
			
			Bounce = new IxnoVik.Entities.BonusActions.BA_Bounce(ContentManagerName, false);
			Bounce.Name = "Bounce";
			
			Paradox = new IxnoVik.Entities.BonusActions.BA_Paradox(ContentManagerName, false);
			Paradox.Name = "Paradox";
			
			Naked = new IxnoVik.Entities.BonusActions.BA_Naked(ContentManagerName, false);
			Naked.Name = "Naked";
			
			BBQ = new IxnoVik.Entities.BonusActions.BA_BBQ(ContentManagerName, false);
			BBQ.Name = "BBQ";
			
			Knight = new IxnoVik.Entities.BonusActions.BA_Knight(ContentManagerName, false);
			Knight.Name = "Knight";
			
			OneLifer = new IxnoVik.Entities.BonusActions.BA_OneLifer(ContentManagerName, false);
			OneLifer.Name = "OneLifer";
			
			Poison = new IxnoVik.Entities.BonusActions.BA_Slow(ContentManagerName, false);
			Poison.Name = "Poison";
			
			PerfectTiming = new IxnoVik.Entities.BonusActions.BA_Patient(ContentManagerName, false);
			PerfectTiming.Name = "PerfectTiming";
			
			PowerSteering = new IxnoVik.Entities.BonusActions.BA_PowerSteering(ContentManagerName, false);
			PowerSteering.Name = "PowerSteering";
			
			Bomber = new IxnoVik.Entities.BonusActions.BA_Bomber(ContentManagerName, false);
			Bomber.Name = "Bomber";
			
			Shotgun = new IxnoVik.Entities.BonusActions.BA_Shotgun(ContentManagerName, false);
			Shotgun.Name = "Shotgun";
			
			TriggerCrazy = new IxnoVik.Entities.BonusActions.BA_HeatLove(ContentManagerName, false);
			TriggerCrazy.Name = "TriggerCrazy";
			
			Trail = new IxnoVik.Entities.BonusActions.BA_Trail(ContentManagerName, false);
			Trail.Name = "Trail";
			
			Nitro = new IxnoVik.Entities.BonusActions.BA_Nitro(ContentManagerName, false);
			Nitro.Name = "Nitro";
			
			Drones = new IxnoVik.Entities.BonusActions.BA_Company(ContentManagerName, false);
			Drones.Name = "Drones";
			
			// This Add order is the order used for updates, result rows and GetBonusActionScore
			// numbering.
			BonusActions.Add(Untouchable);
			BonusActions.Add(BullsEye);
			BonusActions.Add(Funker);
			BonusActions.Add(Dodger);
			BonusActions.Add(XPGetter);
			BonusActions.Add(Multikill);
			BonusActions.Add(Freezer);
			BonusActions.Add(Lazy);
			BonusActions.Add(ChainKill);
			BonusActions.Add(Strike);
			BonusActions.Add(Vacuum);
			BonusActions.Add(Glue);
			BonusActions.Add(Bounce);
			BonusActions.Add(Paradox);
			BonusActions.Add(Naked);
			BonusActions.Add(BBQ);
			BonusActions.Add(Knight);
			BonusActions.Add(OneLifer);
			BonusActions.Add(Poison);
			BonusActions.Add(PerfectTiming);
			BonusActions.Add(PowerSteering);
			BonusActions.Add(Bomber);
			BonusActions.Add(Shotgun);
			BonusActions.Add(TriggerCrazy);
			BonusActions.Add(Trail);
			BonusActions.Add(Nitro);
			BonusActions.Add(Drones);
			
			// Runs before AddToManagers, so the tuning defaults are in place before
			// CustomInitialize and any scoring.
			PostInitialize();
			if (addToManagers)
			{
				// With a null layer the children are added without a layer.
				AddToManagers(null);
			}
			
		}
			
		/// <summary>
		/// The order matters: this entity joins the SpriteManager first, then its children are
		/// added and attached, and only then does CustomInitialize reset all score state. Calling
		/// this again would zero the scores and empty the banner lists, so LoadHUD would be needed
		/// again.
		/// </summary>
		public virtual void AddToManagers(Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
            SpriteManager.AddPositionedObject(this);
			AddToManagersBottomUp(layerToAddTo);
            CustomInitialize();
		}

		/// <summary>
		/// Called once per frame by the owner: updates the bonus actions, then the banner timers.
		/// </summary>
		public virtual void Activity()
		{
			
			// We do this in reverse order so that when objects remove themselves from the list it doesn't end up causing any objects to not be updated.
			for (int i = BonusActions.Count - 1; i > -1; i--)
			{
				// Checks the bound again, because an earlier Activity call may have removed items
				// and left i past the end.
				if (i < BonusActions.Count)
				{
					// Activity calls may destroy the object, so we have to make sure to check
					// to see if it was destroyed
					BonusActions[i].Activity();
				}
			}
			CustomActivity();

		}

		/// <summary>
		/// Leaves the SpriteManager, destroys the children back to front so a child removing itself
		/// does not shift those still to be visited, and then removes the HUD windows in
		/// CustomDestroy.
		/// </summary>
		public virtual void Destroy()
		{
			
            SpriteManager.RemovePositionedObject(this);

			for (int i = BonusActions.Count - 1; i > -1; i--)
			{
				BonusActions[i].Destroy();
			}
			this.CustomDestroy();
		}
        
        /// <summary>
        /// Restores the three public tuning fields to their defaults; being virtual, a subclass can
        /// set other values here.
        /// </summary>
        public virtual void PostInitialize()
		{
			LootMultiplierStep = 1;
			HealthBonusMultiplier = 10f;
			TimeBonusMultiplier = 40f;
			
		}

		/// <summary>
		/// Moves this entity to the origin with no rotation for a moment. Each child, attached with
		/// changeRelative true, then gets relative values equal to its own absolute position and
		/// rotation. The saved pose is put back afterwards.
		/// </summary>
		public virtual void AddToManagersBottomUp(Layer layerToAddTo)
		{
			float oldX = RotationX;
			float oldY = RotationY;
			float oldZ = RotationZ;
			float oldXPosition = X;
			float oldYPosition = Y;
			float oldZPosition = Z;
			this.X = 0f;
			this.Y = 0f;
			this.Z = 0f;
			this.RotationX = 0f;
			this.RotationY = 0f;
			this.RotationZ = 0f;



			Untouchable.AddToManagers(layerToAddTo);
			// Attaches only children that have no parent, so an attachment made elsewhere is kept.
			if (Untouchable.Parent == null)
			{
				Untouchable.AttachTo(this, true);
			}
			BullsEye.AddToManagers(layerToAddTo);
			if (BullsEye.Parent == null)
			{
				BullsEye.AttachTo(this, true);
			}
			Funker.AddToManagers(layerToAddTo);
			if (Funker.Parent == null)
			{
				Funker.AttachTo(this, true);
			}
			Dodger.AddToManagers(layerToAddTo);
			if (Dodger.Parent == null)
			{
				Dodger.AttachTo(this, true);
			}
			XPGetter.AddToManagers(layerToAddTo);
			if (XPGetter.Parent == null)
			{
				XPGetter.AttachTo(this, true);
			}
			Multikill.AddToManagers(layerToAddTo);
			if (Multikill.Parent == null)
			{
				Multikill.AttachTo(this, true);
			}
			Freezer.AddToManagers(layerToAddTo);
			if (Freezer.Parent == null)
			{
				Freezer.AttachTo(this, true);
			}
			Lazy.AddToManagers(layerToAddTo);
			if (Lazy.Parent == null)
			{
				Lazy.AttachTo(this, true);
			}
			ChainKill.AddToManagers(layerToAddTo);
			if (ChainKill.Parent == null)
			{
				ChainKill.AttachTo(this, true);
			}
			Strike.AddToManagers(layerToAddTo);
			if (Strike.Parent == null)
			{
				Strike.AttachTo(this, true);
			}
			Vacuum.AddToManagers(layerToAddTo);
			if (Vacuum.Parent == null)
			{
				Vacuum.AttachTo(this, true);
			}
			Glue.AddToManagers(layerToAddTo);
			if (Glue.Parent == null)
			{
				Glue.AttachTo(this, true);
			}
			Bounce.AddToManagers(layerToAddTo);
			if (Bounce.Parent == null)
			{
				Bounce.AttachTo(this, true);
			}
			Paradox.AddToManagers(layerToAddTo);
			if (Paradox.Parent == null)
			{
				Paradox.AttachTo(this, true);
			}
			Naked.AddToManagers(layerToAddTo);
			if (Naked.Parent == null)
			{
				Naked.AttachTo(this, true);
			}
			BBQ.AddToManagers(layerToAddTo);
			if (BBQ.Parent == null)
			{
				BBQ.AttachTo(this, true);
			}
			Knight.AddToManagers(layerToAddTo);
			if (Knight.Parent == null)
			{
				Knight.AttachTo(this, true);
			}
			OneLifer.AddToManagers(layerToAddTo);
			if (OneLifer.Parent == null)
			{
				OneLifer.AttachTo(this, true);
			}
			Poison.AddToManagers(layerToAddTo);
			if (Poison.Parent == null)
			{
				Poison.AttachTo(this, true);
			}
			PerfectTiming.AddToManagers(layerToAddTo);
			if (PerfectTiming.Parent == null)
			{
				PerfectTiming.AttachTo(this, true);
			}
			PowerSteering.AddToManagers(layerToAddTo);
			if (PowerSteering.Parent == null)
			{
				PowerSteering.AttachTo(this, true);
			}
			Bomber.AddToManagers(layerToAddTo);
			if (Bomber.Parent == null)
			{
				Bomber.AttachTo(this, true);
			}
			Shotgun.AddToManagers(layerToAddTo);
			if (Shotgun.Parent == null)
			{
				Shotgun.AttachTo(this, true);
			}
			TriggerCrazy.AddToManagers(layerToAddTo);
			if (TriggerCrazy.Parent == null)
			{
				TriggerCrazy.AttachTo(this, true);
			}
			Trail.AddToManagers(layerToAddTo);
			if (Trail.Parent == null)
			{
				Trail.AttachTo(this, true);
			}
			Nitro.AddToManagers(layerToAddTo);
			if (Nitro.Parent == null)
			{
				Nitro.AttachTo(this, true);
			}
			Drones.AddToManagers(layerToAddTo);
			if (Drones.Parent == null)
			{
				Drones.AttachTo(this, true);
			}
			// Putting the pose back after attaching carries the attached children along with this
			// entity.
			this.X = oldXPosition;
			this.Y = oldYPosition;
			this.Z = oldZPosition;
			this.RotationX = oldX;
			this.RotationY = oldY;
			this.RotationZ = oldZ;
            


		}

		/// <summary>
		/// Resolves attachments deeply so positions are current, then takes this entity and every
		/// bonus action off automatic updates. After this, their positions change only when updated
		/// by hand.
		/// </summary>
		public virtual void ConvertToManuallyUpdated()
		{
			this.ForceUpdateDependenciesDeep();
			SpriteManager.ConvertToManuallyUpdated(this);
			for (int i = 0; i < this.BonusActions.Count; i++)
			{
				BonusActions[i].ConvertToManuallyUpdated();
			}

		}
		/// <summary>
		/// One-time static setup guarded by IsStaticContentLoaded. The unload callback is
		/// registered at most once per load and never with the global content manager.
		/// CustomLoadStaticContent runs only on the first call after an unload.
		/// </summary>
		public static void LoadStaticContent(string contentManagerName)
		{
            ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
                // The lock covers the check-and-set of mHasRegisteredUnload, so two threads cannot
                // both register the callback.
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ScoreManagerStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool registerUnload = false;
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ScoreManagerStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }

                CustomLoadStaticContent(contentManagerName);
			}
		}
		/// <summary>
		/// Clears both flags, so a later LoadStaticContent repeats the setup and registers the
		/// callback again.
		/// </summary>
		public static void UnloadStaticContent()
		{
			IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
		}

		private object GetMember(string memberName)
		{
			switch(memberName)
			{
			}
			return null;
		}


        public int CurrentEnergiesNb
        {
            get { return _current_energies_nb; }
            set { _current_energies_nb = value; }
        }

        /// <summary>
        /// Running total from slot 0; it needs AddToManagers to have run first.
        /// </summary>
        public int CurrentScore
        {
            get { return _score_tab[0]; }
        }

        public int CurrentMultiplier
        {
            get { return _current_multiplier; }
            set { _current_multiplier = value; }
        }

        /// <summary>
        /// Write-only; see _gm for what reads it.
        /// </summary>
        public GameplayScreen GM{ set{ _gm = value; } }

        public int NbExploits
        {
            get { return _nb_exploits; }
        }


        /// <summary>
        /// True when the LifeLost slot (index 4) is negative. The perfect bonus in
        /// AddGeneralScoring and the rewrite in CheckPositiveScore both change that slot.
        /// </summary>
        public bool LifeLost
        {
            get { return _score_tab[4] < 0; }
        }

        /// <summary>
        /// Resets all score state. It also makes this instance the value of the static
        /// GenericBonusAction.ScoreManagerInstance, replacing any earlier one.
        /// </summary>
        private void CustomInitialize()
        {
            // Seven slots, one per ScoreType before Nb. A new int array already holds zeros, so
            // the loop only restates that.
            _score_tab = new int[7];
            for (int i = 0; i < (int)(ScoreType.Nb); i++)
            {
                _score_tab[i] = 0;
            }
            _current_multiplier = 0;
            _nb_exploits = 0;
            _nb_enemies_killed = 0;

            _current_energies_nb = 0;

            GenericBonusAction.ScoreManagerInstance = this;

            // Only the capacity is set here. Both lists stay empty until LoadHUD fills them, and
            // CustomActivity, DisplayBonusActionValidation, HideDisplay and CustomDestroy index
            // them up to NB_SIMULTANEOUS_VALIDATIONS. LoadHUD must therefore run before any of
            // those.
            _bonus_validation_list = new List<HUD_Sprite>(NB_SIMULTANEOUS_VALIDATIONS);
            _timers_list = new List<float>(NB_SIMULTANEOUS_VALIDATIONS);

            _blend_score_timer = 0;
            _future_score = 0;
            
        }


        /// <summary>
        /// Creates the fixed banner slots in a column from y 0.17 in steps of 0.06, so slot 4 sits
        /// at 0.41. Each slot starts with a zero timer, which marks it as free.
        /// </summary>
        public void LoadHUD()
        {
            SP_Game.HUDManager.LoadTexture("InGame/Bonus_Frame");
            HUD_Sprite hud = null;
            for (int i = 0; i < NB_SIMULTANEOUS_VALIDATIONS; i++)
            {
                // Window names Bonus0 to Bonus4 come from the slot index, so other code can find a
                // slot by name.
                hud = SP_Game.HUDManager.AddWindow("Bonus" + i, "InGame/Bonus_Frame", new Vector2(0.5f - 0.02f, 0.17f + 0.06f * i), false);
                hud.SetTextColor(255, 255, 255);
                hud.TextFontSize = 16;

                hud.TextCentered = true;
                hud.TextPosition = new Vector2(0.7f, 0.4f);
                hud.SetText("Test"); 

                _bonus_validation_list.Add(hud);
                _timers_list.Add(0f);
            }
        }

        /// <summary>
        /// Reads one category slot; ScoreType.All gives the total, and Nb would fall outside the
        /// array.
        /// </summary>
        public int GetScore(ScoreType type)
        {
            return _score_tab[(int)type];
        }

        /// <summary>
        /// With TIME_ON_SCREEN at 1.5 s and frames of about 1/60 s, a banner counts down for about
        /// 90 frames. It is closed on the next frame after its timer goes negative.
        /// </summary>
        private void CustomActivity()
        {
            float dt = FlatRedBall.TimeManager.SecondDifference;


            for (int i = 0; i < NB_SIMULTANEOUS_VALIDATIONS; i++)
            {
                if (_timers_list[i] > 0)
                {
                    // Subtracting the frame time can push the timer below zero; the else branch
                    // catches that on a later frame.
                    _timers_list[i] -= dt;
                }
                else if (_timers_list[i] < 0)
                {
                    // Setting the timer back to zero stops Close from being called again on the
                    // frames that follow.
                    _timers_list[i] = 0;
                    _bonus_validation_list[i].Close();
                }
            }
        }

        /// <summary>
        /// Advances the total-score animation and prints the in-between value into the TotalScore
        /// window; it does nothing once the timer is zero or less. Example: from 1000 to 2000 over
        /// 2 s, with 1.5 s left the label shows 1000 + 1000 * 0.5 / 2 = 1250. On the frame the
        /// timer runs out, it prints the exact target and clears the timer.
        /// </summary>
        public void UpdateTotalScore()
        {
            if (_blend_score_timer > 0)
            {
                _blend_score_timer -= FlatRedBall.TimeManager.SecondDifference;

                HUD_Sprite total_score = null;
                // Needs the TotalScore window that DisplayScoreLog creates.
                SP_Game.HUDManager.GetWindow("TotalScore", ref total_score);

                if (_blend_score_timer > 0)
                {
                    total_score.ScorePrettyPrint(_previous_score + (int)((float)(_future_score - _previous_score) * (_blend_score_time - _blend_score_timer) / _blend_score_time));
                }
                else
                {
                    total_score.ScorePrettyPrint(_future_score);
                    _blend_score_timer = 0;
                }


            }
        }

        /// <summary>
        /// Removes each result-panel window under the names AddGeneralScoring, ApplyExploitScoring
        /// and DisplayScoreLog gave them, plus the banner slots. Exploit rows are removed for
        /// indices below _nb_exploits, matching how ApplyExploitScoring numbered them.
        /// </summary>
        private void CustomDestroy()
        {

            // delete all HUDSprite

            _score_sprite = null;
            SP_Game.HUDManager.RemoveWindow("GeneralScore");
            SP_Game.HUDManager.RemoveWindow("EnemiesScore");
            SP_Game.HUDManager.RemoveWindow("EnemiesScoreS");
            SP_Game.HUDManager.RemoveWindow("LifeScore");
            SP_Game.HUDManager.RemoveWindow("LifeScoreS");
            SP_Game.HUDManager.RemoveWindow("DefenseScore");
            SP_Game.HUDManager.RemoveWindow("DefenseScoreS");
            SP_Game.HUDManager.RemoveWindow("EnergyScore");
            SP_Game.HUDManager.RemoveWindow("EnergyScoreS");
            SP_Game.HUDManager.RemoveWindow("Exploits");
            SP_Game.HUDManager.RemoveWindow("TotalScore");
            
            for (int i = 0; i < _nb_exploits; i++)
            {
                SP_Game.HUDManager.RemoveWindow("Exploit" + i);
                SP_Game.HUDManager.RemoveWindow("ExploitS" + i);
            }
            
            for (int i = 0; i < NB_SIMULTANEOUS_VALIDATIONS; i++)
            {
                SP_Game.HUDManager.RemoveWindow(_bonus_validation_list[i]);
            }
            // Clearing both lists lets a later LoadHUD start from empty.
            _bonus_validation_list.Clear();
            _timers_list.Clear();
            
            SP_Game.HUDManager.RemoveWindow("Counter");
        }


        #region Public Methods
        public void DisplayBonusActionValidation(string name)
        {
            // the message goes to the first free slot; if none is free, nothing is displayed
            for (int i = 0; i < NB_SIMULTANEOUS_VALIDATIONS; i++)
            {
                if (_timers_list[i] <= 0)
                {
                    _bonus_validation_list[i].SetText(name);
                    _bonus_validation_list[i].Stroke = true;

                    _bonus_validation_list[i].AddScalePulsation(0.2f, 1f, 1.3f, false);
                    _bonus_validation_list[i].ActiveTextPulsation = true;
                    _bonus_validation_list[i].Visible = true;
                    // Marks the slot busy for TIME_ON_SCREEN seconds; CustomActivity closes the
                    // banner after that.
                    _timers_list[i] = TIME_ON_SCREEN;
                    
                    SP_Game.AudioManager.PlaySound("ExploitUnlock");

                    // Returning after the first free slot means one call fills only one banner.
                    return;
                }
            }
        }

  
        
        
        #endregion

        #region Static Methods


        /// <summary>
        /// Number of banner slots; it sets the size of both parallel lists and the range of every
        /// loop over them.
        /// </summary>
        private const int NB_SIMULTANEOUS_VALIDATIONS = 5;
        /// <summary>
        /// Seconds a banner stays on screen.
        /// </summary>
        private const float TIME_ON_SCREEN = 1.5f;

   


        /// <summary>
        /// Shared by all instances: the lock and the two flags behind LoadStaticContent and
        /// UnloadStaticContent.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
		


        



		private static void CustomLoadStaticContent(string contentManagerName)
		{
		}

        #endregion

		#region Pickups

		/// <summary>
		/// Adds value to the multiplier whatever its sign. Only a positive value counts as a pickup
		/// and scores Energies points of EnergyValue * (2 * value - 1): with EnergyValue 50, value
		/// 1 gives 50 and value 3 gives 250.
		/// </summary>
		public void PickUpLoot(int value)
		{
			_current_multiplier  += value;
			
			if (value > 0)
			{
				
				_current_energies_nb++;
				
				if (OptimizerUpgrade.UPGRADE_ON)
				{
					// With the upgrade on, the multiplier becomes a whole percentage applied with
					// integer division. EnergyMultiplier 1.5 gives 150, so 250 becomes 250 * 150 /
					// 100 = 375, and any fraction of a percent is dropped.
					AddScore((EnergyValue*(2*value-1))*(int)(OptimizerUpgrade.EnergyMultiplier * 100) / 100, ScoreType.Energies);
				}
                else
				{
					AddScore(EnergyValue*(2*value-1), ScoreType.Energies);
				}

			}
		}

		#endregion

		#region Kill Enemy
		/// <summary>
		/// Starts the static multi-kill count and a kill chain at the kill position, then adds
		/// value to the Enemies score.
		/// </summary>
		public void KillEnemy(int value, bool emp, Microsoft.Xna.Framework.Vector3 pos)
		{
			
			BA_MultiKill.StartSimultaneousKillsCount();

			
			BA_ChainKills.StartChain(pos);
			
			_nb_enemies_killed++;

			AddScore(value, ScoreType.Enemies);

		}
		#endregion

		#region ScoreManager

        /// <summary>
        /// Each call raises both the total slot and the category slot by the same amount, then
        /// refreshes the in-game label; a negative value lowers both. BonusActions points are first
        /// multiplied by ARCADE_BONUS_ACTION_MULTIPLIER.
        /// </summary>
        public void AddScore(int value, ScoreType type)
        {
            if (type == ScoreType.BonusActions)
            {
                value = value * ARCADE_BONUS_ACTION_MULTIPLIER;
            }

            _score_tab[0] += value;
			_score_tab[(int)type] += value;
			UpdateScore();
		}

		/// <summary>
		/// Finds the Score window by name on first use and caches it; while it is missing, nothing
		/// is drawn. In boss rush (BOSS_RUSH_LEVEL 0 or more), the label shows the boss rush timer
		/// instead of points. Otherwise it shows Energies plus Enemies only, not the total.
		/// </summary>
		public void UpdateScore()
		{
			if (_score_sprite == null)
            {
                SP_Game.HUDManager.GetWindow("Score", ref _score_sprite);
			}
			
			if (_score_sprite != null)
			{
				if (ItemChoiceScreen.BOSS_RUSH_LEVEL >= 0)
				{
					_score_sprite.TimePrettyPrint((int)GlobalDatas.Instance.BossRushTimer, true);
				}
				else
				{
					_score_sprite.ScorePrettyPrint( _score_tab[(int)ScoreType.Energies] + _score_tab[(int)ScoreType.Enemies] );
				}
			}
		}
		
		/// <summary>
		/// Builds the category rows of the result panel under the GameOver window and adds the
		/// end-of-level bonuses through AddScore as it goes, so each call adds them again. Each row
		/// is an icon window with a count, plus a child window ending in S that shows the
		/// category's points. When HUDManager.RUSSIAN_ON is set, the texts are shifted by -0.18 in
		/// y.
		/// </summary>
		public void AddGeneralScoring()
		{
            SP_Game.HUDManager.LoadTexture("Menus/Line_Enemies");
            SP_Game.HUDManager.LoadTexture("Menus/Line_Energy");
            SP_Game.HUDManager.LoadTexture("Menus/Line_Life");
            SP_Game.HUDManager.LoadTexture("Menus/Line_LifePerfect");
            SP_Game.HUDManager.LoadTexture("Menus/Line_Defense");
            SP_Game.HUDManager.LoadTexture("Menus/Line_Attack");
			
			HUD_Sprite hud = null;
			
			// gen score string
            hud = SP_Game.HUDManager.AddWindow("GeneralScore", "", new Vector2(0.5f - 0.415f, 0.106f), true, false, "GameOver");
            hud.TextColor = new Color(255, 255, 255);
            hud.SetText( Strings.Score_General );
            hud.Depth -= 5;
			// enemies score icon
            hud = SP_Game.HUDManager.AddWindow("EnemiesScore", "Menus/Line_Enemies", new Vector2(0.5f - 0.229f, 0.175f), false, false, "GameOver");
            hud.TextPosition = new Vector2(0.1f, 0f);
            if (HUDManager.RUSSIAN_ON)
            {
                hud.TextPosition = new Vector2(0.1f, -0.18f);
            }
            hud.TextColor = new Color(255, 255, 255);
            hud.SetText("x " + _nb_enemies_killed);
            // Created as a child of EnemiesScore, so its position is given relative to that row.
            hud = SP_Game.HUDManager.AddWindow("EnemiesScoreS", "", new Vector2(0.72f, 0f), false, false, "EnemiesScore");
            if (HUDManager.RUSSIAN_ON)
            {
                hud.Position = new Vector2(0.72f, -0.18f);
            }
            hud.ScorePrettyPrint(_score_tab[(int)ScoreType.Enemies]);
            hud.TextColor = new Color(255, 255, 255);
            hud.Depth -= 5;

			// energy score string
            hud = SP_Game.HUDManager.AddWindow("EnergyScore", "Menus/Line_Energy", new Vector2(0.5f + 0.221f, 0.175f), false, false, "GameOver");
            hud.TextPosition = new Vector2(0.1f, 0f);
            if (HUDManager.RUSSIAN_ON)
            {
                hud.TextPosition = new Vector2(0.1f, -0.18f);
            }
            hud.TextColor = new Color(255, 255, 255);
            // Both numbers are zero-padded to three digits, so 7 out of 120 shows 007 / 120.
            hud.SetText(string.Format("{0:000} / {1:000}", this._current_energies_nb, BA_XPGetter.TotalXP));
            hud = SP_Game.HUDManager.AddWindow("EnergyScoreS", "", new Vector2(0.72f, 0f), false, false, "EnergyScore");
            if (HUDManager.RUSSIAN_ON)
            {
                hud.Position = new Vector2(0.72f, -0.18f);
            }
            hud.ScorePrettyPrint(_score_tab[(int)ScoreType.Energies]);
            hud.TextColor = new Color(255, 255, 255);
            hud.Depth -= 5;

            hud = SP_Game.HUDManager.AddWindow("LifeScore", "Menus/Line_Life", new Vector2(0.5f - 0.229f, 0.225f), false, false, "GameOver");
			// An untouched run earns LifePerfectBonus in the LifeLost slot and swaps in the
			// perfect icon. Otherwise the row shows the lives lost in red.
			if (BA_Untouchable.Untouchable) {

                AddScore(LifePerfectBonus, ScoreType.LifeLost);
                SP_Game.HUDManager.SwitchTexture(hud, "Menus/Line_LifePerfect");
                
                hud = SP_Game.HUDManager.AddWindow("LifeScoreS", "", new Vector2(0.72f, 0f), false, false, "LifeScore");
                if (HUDManager.RUSSIAN_ON)
                {
                    hud.Position = new Vector2(0.72f, -0.18f);
                }

                hud.ScorePrettyPrint(_score_tab[(int)ScoreType.LifeLost]);
                hud.TextColor = new Color(255, 255, 255);
                hud.Depth -= 5;
            }
			else 
			{
                hud.TextPosition = new Vector2(0.1f, 0f);
                if (HUDManager.RUSSIAN_ON)
                {
                    hud.TextPosition = new Vector2(0.1f, -0.18f);
                }
                hud.TextColor = new Color(255, 55, 55);
                // Integer division of the negative slot by -LifeLostMalus gives the count: -1500 /
                // -500 = 3, and an empty slot shows x 0.
                hud.SetText("x " + (_score_tab[(int)ScoreType.LifeLost] / -LifeLostMalus));

                hud = SP_Game.HUDManager.AddWindow("LifeScoreS", "", new Vector2(0.72f, 0f), false, false, "LifeScore");
                if (HUDManager.RUSSIAN_ON)
                {
                    hud.Position = new Vector2(0.72f, -0.18f);
                }
                hud.TextColor = new Color(255, 55, 55);
                hud.ScorePrettyPrint(_score_tab[(int)ScoreType.LifeLost]);
                hud.Depth -= 5;

               
			}

			// Only Defense and Attack modes get this second row; other modes add no health or time
			// bonus here.
			if (GlobalDatas.GetCurrentGameMode() == GameMode.Defense)
			{
                hud = SP_Game.HUDManager.AddWindow("DefenseScore", "Menus/Line_Defense", new Vector2(0.5f + 0.221f, 0.225f), false, false, "GameOver");
                hud.TextPosition = new Vector2(0.1f, 0f);
                if (HUDManager.RUSSIAN_ON)
                {
                    hud.TextPosition = new Vector2(0.1f, -0.18f);
                }
                hud.TextColor = new Color(255, 255, 255);
                // Health of the first defended object as a whole, truncated percentage. For
                // example, 37.5 of 50 gives 75, which scores 75 * 10 = 750 HealthBonus points with
                // the default multiplier.
                int hp = (int)(_gm.RoomWaves.ObjectToDefend[0].Life * 100f / _gm.RoomWaves.ObjectToDefend[0].MaxLife);
                AddScore(hp * (int)HealthBonusMultiplier, ScoreType.HealthBonus);
                hud.SetText(" " + hp + "%");

                hud = SP_Game.HUDManager.AddWindow("DefenseScoreS", "", new Vector2(0.72f, 0f), false, false, "DefenseScore");
                if (HUDManager.RUSSIAN_ON)
                {
                    hud.Position = new Vector2(0.72f, -0.18f);
                }
                // Index 6 is the HealthBonus slot.
                hud.ScorePrettyPrint(_score_tab[6]);
                hud.TextColor = new Color(255, 255, 255);
                hud.Depth -= 5;
			}
			else if (GlobalDatas.GetCurrentGameMode() == GameMode.Attack)
			{
                hud = SP_Game.HUDManager.AddWindow("DefenseScore", "Menus/Line_Attack", new Vector2(0.5f + 0.221f, 0.225f), false, false, "GameOver");
                hud.TextPosition = new Vector2(0.1f+0.01f, 0f);
                if (HUDManager.RUSSIAN_ON)
                {
                    hud.TextPosition = new Vector2(0.1f, -0.18f);
                }
                hud.TextColor = new Color(255, 255, 255);

                // The seconds left are truncated before scaling, so 30.7 s gives 30 * 40 = 1200
                // TimeBonus points.
                AddScore((int)((int)_gm.RoomWaves.CountDown * TimeBonusMultiplier), ScoreType.TimeBonus);
                hud.TimePrettyPrint((int)_gm.RoomWaves.CountDown, true);
                hud = SP_Game.HUDManager.AddWindow("DefenseScoreS", "", new Vector2(0.72f, 0f), false, false, "DefenseScore");
                if (HUDManager.RUSSIAN_ON)
                {
                    hud.Position = new Vector2(0.72f, -0.18f);
                }
                // Index 5 is the TimeBonus slot.
                hud.ScorePrettyPrint(_score_tab[5]);
                hud.TextColor = new Color(255, 255, 255);
                hud.Depth -= 5;
			}
		}



        /// <summary>
        /// Starts animating the TotalScore label from one value to another over time seconds, and
        /// UpdateTotalScore advances it on each call. Before storing the new range, it prints the
        /// previous target, which is 0 on the first call. A time of zero or less stores the range
        /// without animating.
        /// </summary>
        public void BlendToScore(int from, int to, float time)
        {
            HUD_Sprite total_score = null;
            SP_Game.HUDManager.GetWindow("TotalScore", ref total_score);

            total_score.ScorePrettyPrint(_future_score);
            _previous_score = from;
            _future_score = to;
            _blend_score_timer = time;
            _blend_score_time = time;
        }


		/// <summary>
		/// If the total is negative, rewrites LifeLost so that all categories sum to zero, then
		/// sets the total to zero. Example: Enemies 300, Energies 200 and LifeLost -1500 give a
		/// total of -1000; LifeLost becomes -500 and the total 0. A total of zero or more is left
		/// unchanged.
		/// </summary>
		public void CheckPositiveScore()
		{
			if (_score_tab[0]  < 0)
			{
				// living on is superior to getting a lot of points
				_score_tab[(int)ScoreType.LifeLost] = -(_score_tab[(int)ScoreType.BonusActions] + _score_tab[(int)ScoreType.Enemies]
				                              + _score_tab[(int)ScoreType.Energies] + _score_tab[(int)ScoreType.HealthBonus] + _score_tab[(int)ScoreType.TimeBonus]);
				_score_tab[0] = 0;
			}
		}
		#endregion

		#region Exploits
		/// <summary>
		/// Adds one result row for each valid bonus action, in list order. Only those with
		/// ImmediateScore false add their points here, but all valid ones get a row with their
		/// points. Rows fill two columns, left then right: row n sits at x 0.275 + 0.45 * (n % 2),
		/// y 0.33 + 0.04 * (n / 2), so n = 3 lands at 0.725, 0.37. _nb_exploits is not reset, so a
		/// second call keeps numbering upward and adds the scores again.
		/// </summary>
		public void ApplyExploitScoring()
		{
			HUD_Sprite hud = null;

            float x_start = 0.5f - 0.225f;
            float y_start = 0.33f;

			// exploits score string
            hud = SP_Game.HUDManager.AddWindow("Exploits", "", new Vector2(0.5f - 0.415f, 0.265f), true, false, "GameOver");
            hud.TextColor = new Color(255, 255, 255);
            hud.SetText( Strings.Score_BonusActions );
            hud.Depth -= 5;
			
            for (int i = 0; i < BonusActions.Count; i++)
            {
                if (BonusActions[i].IsValid())
                {
                    if (!BonusActions[i].ImmediateScore)
                    {
                        AddScore(BonusActions[i].GetScore(), ScoreType.BonusActions);
                    }
             
                    hud = SP_Game.HUDManager.AddWindow("Exploit" + _nb_exploits, "Menus/Line_Exploit", 
                            new Vector2(x_start + 0.45f * (_nb_exploits % 2), y_start + 0.04f * (_nb_exploits/2)), 
                            false, false, "GameOver");

                    if (HUDManager.RUSSIAN_ON)
                    {
                        hud.TextPosition = new Vector2(0.1f, -0.4f);
                    }
                    else
                    {
                        hud.TextPosition = new Vector2(0.1f, -0.2f);
                    }
                    hud.TextColor = new Color(255, 255, 255);
                    hud.SetText(BonusActions[i].GetName(true));

                    hud = SP_Game.HUDManager.AddWindow("ExploitS" + _nb_exploits, "", new Vector2(0.72f, -0.25f), false, false, "Exploit" + _nb_exploits);
                    if (HUDManager.RUSSIAN_ON)
                    {
                        hud.Position = new Vector2(0.72f, -0.4f);
                    }
                    
                    hud.ScorePrettyPrint(BonusActions[i].GetScore() * ARCADE_BONUS_ACTION_MULTIPLIER);
                    hud.TextColor = new Color(255, 255, 255);
                    hud.Depth -= 5;
                    _nb_exploits++;
                }
            }


            // Eight or more valid bonus actions in this level unlock ACH_MULTI_BONUS.
            if (_nb_exploits >= 8)
            {
                SP_Game.UnlockAchievement("ACH_MULTI_BONUS");
            }

            // ACH_BONUS_MASTER needs the first 26 flags of the saved arcade bonus-action array all
            // set; the loop stops at the first flag that is unset.
            bool master = true;

            for (int i = 0; i < 26; i++)
            {
                if (!GlobalDatas.Instance.ArcadeDatas.BonusActions[i])
                {
                    master = false;
                    break;
                }
            }

            if (master)
            {
                SP_Game.UnlockAchievement("ACH_BONUS_MASTER");
            }
		}
        
        /// <summary>
        /// Returns the shown score of the index-th valid bonus action, counting from 0, using the
        /// same numbering ApplyExploitScoring gives its rows. Example: if only entries 2, 5 and 9
        /// are valid, index 1 stops the loop at entry 5.
        /// </summary>
        public int GetBonusActionScore(int index)
        {
            int i;
            int score = 0;
            for (i = 0; i < BonusActions.Count; i++)
            {
                if (BonusActions[i].IsValid())
                {
                    if (index == score)
                    {
                        break;
                    }
                    score++;
                }
            }
            return BonusActions[i].GetScore() * ARCADE_BONUS_ACTION_MULTIPLIER;
        }
		#endregion
		
		#region Turret Lazy
		/// <summary>
		/// Marks the one-turret bonus as done once a turret's kill count reaches the static
		/// threshold; a smaller count leaves Done as it was.
		/// </summary>
		public void TurretEnd(int nb_kills)
		{
			if (nb_kills >= BA_OneTurretKills.NbTurretKillsNeeded)
			{
				BA_OneTurretKills.Done = true;
			}
		}
		#endregion
		
        #region Score display
        /// <summary>
        /// Opens the result panel by titling the GameOver window, which must already exist. It then
        /// adds the category rows and the bonus-action rows, each of which adds its bonuses to the
        /// score. Last, it creates TotalScore showing only Enemies plus Energies; BlendToScore and
        /// UpdateTotalScore later update that window by name.
        /// </summary>
        public void DisplayScoreLog()
		{
            HUD_Sprite hud = null;

            SP_Game.HUDManager.GetWindow("GameOver", ref hud);
            hud.TextPosition = new Vector2(0.5f, 0.0375f);
            hud.TextColor = Color.Black;
            hud.SetText( Strings.LevelComplete );
            hud.TextCentered = true;
            hud.TextFontSize = 12;
            
			AddGeneralScoring();
			
			ApplyExploitScoring();

            hud = SP_Game.HUDManager.AddWindow("TotalScore", "", new Vector2(0.5f, 0.56f), true, false, "GameOver");
            hud.TextColor = Color.White;
            hud.TextFontSize = 16;
            hud.TextCentered = true;
            hud.Stroke = true;
            hud.ScorePrettyPrint(_score_tab[(int)ScoreType.Enemies] + _score_tab[(int)ScoreType.Energies]);
		}
        #endregion


        /// <summary>
        /// Closes the in-game HUD before the result panel. Banners still counting down are closed
        /// and freed, the score label is hidden, and the item, unlock, upgrade and gauge windows
        /// are closed by name. _score_sprite must already have been found by UpdateScore.
        /// </summary>
        public void HideDisplay()
        {
            


            for (int i = 0; i < NB_SIMULTANEOUS_VALIDATIONS; i++)
            {
                if (_timers_list[i] > 0)
                {
                    _timers_list[i] = 0;

                    _bonus_validation_list[i].Close();
                }
            }
            
            _score_sprite.Visible = false;
            SP_Game.HUDManager.CloseWindow("Ship");

            SP_Game.HUDManager.CloseWindow("LB_Item");
            SP_Game.HUDManager.CloseWindow("LB_Item_Border");
            SP_Game.HUDManager.CloseWindow("LB_Item_Gauge");
            SP_Game.HUDManager.CloseWindow("LB_Item_Icon");
            
            SP_Game.HUDManager.CloseWindow("RB_Item");
            SP_Game.HUDManager.CloseWindow("RB_Item_Border");
            SP_Game.HUDManager.CloseWindow("RB_Item_Gauge");
            SP_Game.HUDManager.CloseWindow("RB_Item_Icon");

            SP_Game.HUDManager.CloseWindow("RT_Item");
            SP_Game.HUDManager.CloseWindow("RT_Item_Border");
            SP_Game.HUDManager.CloseWindow("RT_Item_Gauge");
            SP_Game.HUDManager.CloseWindow("RT_Item_Icon");

            SP_Game.HUDManager.CloseWindow("LT_Item");
            SP_Game.HUDManager.CloseWindow("LT_Item_Border");
            SP_Game.HUDManager.CloseWindow("LT_Item_Gauge");
            SP_Game.HUDManager.CloseWindow("LT_Item_Icon");


            SP_Game.HUDManager.CloseWindow("UnlockMessage");
            SP_Game.HUDManager.CloseWindow("UnlockIcon");
            SP_Game.HUDManager.CloseWindow("UnlockButton");

            for (int i = 0; i < 3; i++)
            {
                SP_Game.HUDManager.CloseWindow("Upgrade" + i);
            }
            
            for (int i = 0; i < 4; i++)
            {
                SP_Game.HUDManager.CloseWindow("Item" + i);
                SP_Game.HUDManager.CloseWindow("Gauge" + i);
                SP_Game.HUDManager.CloseWindow("GaugeE" + i);

            }


            // Closes each mode's own progress or countdown windows; a mode without a case here
            // closes no extra windows.
            switch (GlobalDatas.GetCurrentGameMode())
            {
                case GameMode.Survival:
                    SP_Game.HUDManager.CloseWindow("ProgressBar");
                    SP_Game.HUDManager.CloseWindow("ProgressBarFill");
                    SP_Game.HUDManager.CloseWindow("ProgressText");
                    
                    break;
                case GameMode.NoobRoom:
                    SP_Game.HUDManager.CloseWindow("ProgressBar");
                    SP_Game.HUDManager.CloseWindow("ProgressBarFill");
                    SP_Game.HUDManager.CloseWindow("ProgressText");
                    
                    break;

                case GameMode.Attack:
                    SP_Game.HUDManager.CloseWindow("Countdown");
                    SP_Game.HUDManager.CloseWindow("TpAvailable");
                    break;

                case GameMode.Defense:
                    SP_Game.HUDManager.CloseWindow("ProgressBar");
                    SP_Game.HUDManager.CloseWindow("ProgressBarFill");
                    SP_Game.HUDManager.CloseWindow("ProgressText");
                    break;

                case GameMode.Arcade:
                    SP_Game.HUDManager.CloseWindow("Countdown");
                    SP_Game.HUDManager.CloseWindow("CurrentLevel");
                    break;

                case GameMode.FPPBoss:
                case GameMode.JungleBoss:
                case GameMode.VolcanoBoss:
                case GameMode.JunkBoss:
                case GameMode.IceBoss:
                case GameMode.QuanticBoss:
                    SP_Game.HUDManager.CloseWindow("ProgressBar");
                    SP_Game.HUDManager.CloseWindow("ProgressBarFill");
                    SP_Game.HUDManager.CloseWindow("ProgressText");
                    break;
            }
        }
	}
}
