/*
 * Keeps the player's chosen items and upgrades for a run, builds and drives their HUD, and turns
 * gained experience into item unlocks. On initialization it copies the chosen upgrades and items
 * out of the global data, using the arcade arrays in arcade mode, resets the static upgrade flags
 * and sets the ones the held upgrades enable. LoadHUD must then be called to create the named HUD
 * windows that the other methods look up by name. Each frame Activity updates items and their
 * gauges, slides the unlock timeline and times out the unlock message. GainXP feeds experience to
 * one locked item at a time, in list order, and on unlock reveals that slot and opens the unlock
 * banner, which the two timers then close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using IxnoVik;
using IxnoVik.HUD;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Upgrades;

namespace IxnoVik.Entities.ItemManagement
{
	/// <summary>
	/// Positioned entity attached to the player: the code casts Parent to Player when reading
	/// berserk state, unlocking equipment and resetting bullets, so it only works with a Player as
	/// its parent.
	/// </summary>
	public class Inventory : FlatRedBall.PositionedObject, FlatRedBall.Graphics.IDestroyable
	{
		#region Fields/Properties

        /// <summary>
        /// Static, so it is shared by every instance and overwritten by each constructor and each
        /// LoadStaticContent call.
        /// </summary>
        public static string ContentManagerName
        {
            get;
            set;
        }

        /// <summary>
        /// Guards the one-time registration of UnloadStaticContent with the named content manager.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Set before the lock so later calls skip loading; UnloadStaticContent clears it along
        /// with the registration flag, so the next load registers again.
        /// </summary>
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Items in unlock order, sorted by UnlockedIndex in LoadFromGlobalDatas; HUD window names
        /// such as Item0, Gauge0 and GaugeE0 come from positions in this list, so the order must
        /// hold after LoadHUD.
        /// </summary>
        private List<GenericItem> _playerItemsList = new List<GenericItem>();
        /// <summary>
        /// Returns the live list itself, so callers that add or remove entries change what LoadHUD,
        /// the HUD loops and CustomDestroy iterate over.
        /// </summary>
        public List<GenericItem> ItemList { get { return _playerItemsList; } }

        /// <summary>
        /// Upgrades copied from global data; the index i of each one names its HUD window
        /// Upgrade{i}.
        /// </summary>
        private List<GenericUpgrade> _playerUpgradesList = new List<GenericUpgrade>();
        public List<GenericUpgrade> UpgradeList { get { return _playerUpgradesList; } }

        protected FlatRedBall.Graphics.Layer LayerProvidedByContainer = null;

        /// <summary>
        /// Index into the item list of the item that currently receives experience; every item
        /// before it is unlocked, and once it equals the list count all items are unlocked and
        /// GainXP only adds to the total and the score.
        /// </summary>
        private int _currentlyUnlockingItem;
        private const float CLOSING_TIMELINE_TIME = 3.2f;
        /// <summary>
        /// Seconds left in the slide of the gauge row after an unlock; GainXP sets it to 0.2 and
        /// UpdateCloseItemTimeLine counts it down.
        /// </summary>
        private float _closing_timeline_timer;

        /// <summary>
        /// Seconds the unlock banner stays open after GainXP opens it.
        /// </summary>
        private const float UNLOCK_MESSAGE_TIME = 1f;
        /// <summary>
        /// Counts down from UNLOCK_MESSAGE_TIME; a negative value is the signal for
        /// UpdateUnlockMessage to close the banner, after which it goes back to zero.
        /// </summary>
        private float _unlock_message_timer;

        /// <summary>
        /// Total experience gained since CustomInitialize, including experience gained after every
        /// item is unlocked.
        /// </summary>
        private int _xp;
        public int XP { get { return _xp; } }

        /// <summary>
        /// When true, UpdateItems takes no input for any item and clears IsUsed on each; the
        /// write-only setter is the only outside access.
        /// </summary>
        private bool _items_locked;
        public bool ItemsLocked { set { _items_locked = value; } }

        /// <summary>
        /// True if at least one item or upgrade is held; LoadHUD uses the same test to decide
        /// whether the Ship frame is visible.
        /// </summary>
        public bool ItemsPossessed { get { return _playerItemsList.Count > 0 || _playerUpgradesList.Count > 0; } }

		#endregion


		#region Methods

		/// <summary>
		/// Adds the entity to the managers right away, which also runs CustomInitialize and fills
		/// the lists.
		/// </summary>
		public Inventory(string contentManagerName) :
			this(contentManagerName, true)
		{
		}

		/// <summary>
		/// With addToManagers false the lists stay empty until AddToManagers is called, because
		/// CustomInitialize only runs from there.
		/// </summary>
		public Inventory(string contentManagerName, bool addToManagers)
		{
			ContentManagerName = contentManagerName;

			InitializeEntity(addToManagers);
		}

        /// <summary>
        /// Associates this object instance with the SpriteManager which subsequently calls the CustomInitialize method.
        /// </summary>
        protected virtual void InitializeEntity(bool addToManagers)
		{
			// Sets the shared content manager name and registers the static unload at most once
			// per load cycle.
			LoadStaticContent(ContentManagerName);


			PostInitialize();
			if (addToManagers)
			{
                // A null layer is passed; AddToManagers then registers the entity and loads the
                // item and upgrade lists.
                AddToManagers(null);
			}
            
		}

        public virtual void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
            LayerProvidedByContainer = layerToAddTo;
            // Registers with the FlatRedBall SpriteManager so the engine updates this object's
            // position and its attachment to its parent.
            FlatRedBall.SpriteManager.AddPositionedObject(this);
            AddToManagersBottomUp(layerToAddTo);
            // Runs last, after registration; it appends to the item and upgrade lists without
            // clearing them, so a second AddToManagers call on the same instance would add every
            // entry again.
            CustomInitialize();
		}

        /// <summary>
        /// Per-frame entry point; LoadHUD must have run first, since the update steps fetch HUD
        /// windows by name and use them directly.
        /// </summary>
        public virtual void Activity()
        {
            CustomActivity();
        }

        public virtual void Destroy()
        {
            // Unregisters from the SpriteManager before CustomDestroy removes the HUD windows and
            // destroys each item and upgrade.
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
            // Brings this object's and its children's absolute positions up to date from their
            // parents before the SpriteManager stops updating them automatically.
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // Only the first call in a load cycle does the work; later calls only update
            // ContentManagerName.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No unload is registered for the global content manager; with a named one,
                    // UnloadStaticContent runs when that manager unloads and resets both flags.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("InventoryStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            // Clears both flags so the next LoadStaticContent call loads and registers again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        private object GetMember(string memberName)
        {
            return null;
        }

        private void CustomInitialize()
		{
            // Must run before the HUD is built, since LoadHUD creates its windows from the lists
            // filled here.
            LoadFromGlobalDatas();
            // Unlocking starts from the first item in the list, the one with UnlockedIndex 0.
            _currentlyUnlockingItem = 0;
            _xp = 0;

            _closing_timeline_timer = 0.0f;
            _unlock_message_timer = 0.0f;

            _items_locked = false;
		}

        /// <summary>
        /// Creates every HUD window the other methods look up by name; call it after
        /// initialization, once the item and upgrade lists are filled.
        /// </summary>
        public void LoadHUD()
        {
            SP_Game.HUDManager.LoadTexture("Icons/Icons_Sheet");
            SP_Game.HUDManager.LoadTexture("Gauges/Gauge_Empty");
            SP_Game.HUDManager.LoadTexture("Gauges/Gauge_Fill");
            SP_Game.HUDManager.LoadTexture("InGame/Frame_Ship");
            SP_Game.HUDManager.LoadTexture("InGame/Unlocked_Frame");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipment_Empty");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipment_Heat");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipment_Circle");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipment_Octo");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipment_Cooldown");
            SP_Game.HUDManager.LoadTexture("Buttons/Buttons_Sheet");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipments_Sheet");
            // Each item has its own icon texture, loaded by name under Equipements/.
            for (int i = 0; i < _playerItemsList.Count; ++i)
            {
                SP_Game.HUDManager.LoadTexture("Equipements/" + _playerItemsList[i].Icon);
            }
            SP_Game.HUDManager.LoadTexture("Upgrades/Upgrades_Sheet");
            HUD_Sprite item;
            // The Ship frame is the parent of the four slot windows; it is hidden when nothing is
            // held, in which case the item and upgrade loops below add nothing.
            item = SP_Game.HUDManager.AddWindow("Ship", "InGame/Frame_Ship", new Vector2(0.1f, 0.84f), true);
            item.Depth += 10;
            item.Visible = (_playerItemsList.Count > 0 || _playerUpgradesList.Count > 0);
            // The unlock banner and its icon and button hint start hidden; GainXP opens them and
            // UpdateUnlockMessage closes them.
            item = SP_Game.HUDManager.AddWindow("UnlockMessage", "InGame/Unlocked_Frame", new Vector2(0.1f, 0.7f), false);
            item.TextColor = Microsoft.Xna.Framework.Color.White;
            item.TextPosition = new Vector2(0.15f, 0.27f); 
            item.SetText(Locales.Strings.Unlocked);
            item.Depth += 10;
            // Icon and button hint are children of UnlockMessage, so their positions are relative
            // to the banner.
            item = SP_Game.HUDManager.AddWindow("UnlockIcon", "Equipements/Equipments_Sheet", new Vector2(0.5f, -0.37f), false, false, "UnlockMessage");
            item.Scale = new Vector2(0.6f);
            item.Depth += 5;
            // With mouse and keyboard the hint is a stroked text box that GainXP fills with the
            // key name; with a gamepad it is a 32 by 32 frame of the button sheet that GainXP
            // picks by UV.
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                item = SP_Game.HUDManager.AddWindow("UnlockButton", "", new Vector2(0.5f, -1.2f), false, false, "UnlockMessage");
                item.Stroke = true;
            }
            else
            {
                item = SP_Game.HUDManager.AddWindow("UnlockButton", "Buttons/Buttons_Sheet", new Vector2(0.5f, -1.2f), false, false, "UnlockMessage");
                item.DrawableBatch.UV.Height = 32;
                item.DrawableBatch.UV.Width = 32;
                item.Scale = new Vector2(1.5f);
            }
            // Carries the slot prefix (LB, RB, LT or RT) from the switch to the child window names
            // below.
            string Button = "";
            for (int i = 0; i < _playerItemsList.Count; ++i)
            {
                item = null;
                // Each item's slot window goes to a fixed place in the Ship frame: LB and RB share
                // the row at 0.7, LT and RT the row at 0.35, each pair split left and right; it
                // shows the 80 by 80 region at the top left of the item's icon texture. The lines
                // after the switch use item, which is set only for these four buttons.
                switch (_playerItemsList[i].AssociatedButton)
                {
                    case FlatRedBall.Input.Xbox360GamePad.Button.LeftShoulder:
                        Button = "LB";
                        item = SP_Game.HUDManager.AddWindow("LB_Item", "Equipements/" + _playerItemsList[i].Icon, new Microsoft.Xna.Framework.Rectangle(0, 0, 80, 80), new Vector2(0.33f, 0.7f), false, false, "Ship");
                        break;
                    case FlatRedBall.Input.Xbox360GamePad.Button.RightShoulder:
                        Button = "RB";
                        item = SP_Game.HUDManager.AddWindow("RB_Item", "Equipements/" + _playerItemsList[i].Icon, new Microsoft.Xna.Framework.Rectangle(0, 0, 80, 80), new Vector2(0.685f, 0.7f), false, false, "Ship");
                        break;
                    case FlatRedBall.Input.Xbox360GamePad.Button.LeftTrigger:
                        Button = "LT";
                        item = SP_Game.HUDManager.AddWindow("LT_Item", "Equipements/" + _playerItemsList[i].Icon, new Microsoft.Xna.Framework.Rectangle(0, 0, 80, 80), new Vector2(0.33f, 0.35f), false, false, "Ship");
                        break;
                    case FlatRedBall.Input.Xbox360GamePad.Button.RightTrigger:
                        Button = "RT";
                        item = SP_Game.HUDManager.AddWindow("RT_Item", "Equipements/" + _playerItemsList[i].Icon, new Microsoft.Xna.Framework.Rectangle(0, 0, 80, 80), new Vector2(0.685f, 0.35f), false, false, "Ship");
                        break;
                }
                item.Depth -= 2;
                item.Scale = new Vector2(0.6f);

                // Heat takes precedence: an item with HeatingSpeed above zero gets the heat gauge
                // and circle border even if it also has a cooldown, and only items without heat
                // get the cooldown gauge and octagon border. An item with neither gets no gauge or
                // border window.
                if (_playerItemsList[i].HeatingSpeed > 0)
                {
                    item = SP_Game.HUDManager.AddWindow(Button + "_Item_Gauge", "Equipements/Equipment_Heat", new Vector2(0.5f, 0.5f), false, false, Button + "_Item");
                    item.AlphaMode = true;
                    // Starts just under full, matching the 0.99 base that UpdateItems subtracts
                    // the heat ratio from.
                    item.VerticalFill = 0.99f;
                    item.Depth -= 3;
                    item = SP_Game.HUDManager.AddWindow(Button + "_Item_Border", "Equipements/Equipment_Circle", new Vector2(0.5f, 0.5f), false, false, Button + "_Item");
                    item.Depth -= 4;
                }
                else if (_playerItemsList[i].Cooldown > 0f)
                {
                    item = SP_Game.HUDManager.AddWindow(Button + "_Item_Gauge", "Equipements/Equipment_Cooldown", new Vector2(0.5f, 0.5f), false, false, Button + "_Item");
                    item.AlphaMode = true;
                    item.Depth -= 3;
                    item = SP_Game.HUDManager.AddWindow(Button + "_Item_Border", "Equipements/Equipment_Octo", new Vector2(0.5f, 0.5f), false, false, Button + "_Item");
                    item.Depth -= 4;
                }
                // The icon window uses the next 80 by 80 region of the same texture, at x 80,
                // centered in the slot.
                item = SP_Game.HUDManager.AddWindow(Button + "_Item_Icon", "Equipements/" + _playerItemsList[i].Icon, new Microsoft.Xna.Framework.Rectangle(80, 0, 80, 80), new Vector2(0.5f, 0.5f), false, false, Button + "_Item");
                item.Depth -= 10;
                // The experience gauges form a chain: GaugeE0 is placed on screen and each later
                // GaugeE{i} is a child of GaugeE{i-1}, offset 1.6 to the right, so moving GaugeE0
                // in UpdateCloseItemTimeLine slides the whole row.
                if (i == 0)
                {
                    item = SP_Game.HUDManager.AddWindow("GaugeE" + i, "Gauges/Gauge_Empty", new Vector2(0.175f, 0.9f), true);
                    item.Depth += 10;
                    item = SP_Game.HUDManager.AddWindow("Gauge" + i, "Gauges/Gauge_Fill", new Vector2(0.5f, 0.5f), true, false, "GaugeE" + i);
                    item.Depth += 5;
                }
                else
                {
                    // For i above 0 the fill Gauge{i} is also a child of GaugeE{i-1} at the same
                    // 1.6 offset, so it lies over GaugeE{i}; Gauge0 instead sits at the center of
                    // GaugeE0.
                    item = SP_Game.HUDManager.AddWindow("GaugeE" + i, "Gauges/Gauge_Empty", new Vector2(1.6f, 0.5f), true, false, "GaugeE" + (i - 1));
                    item.Depth += 10;
                    item = SP_Game.HUDManager.AddWindow("Gauge" + i, "Gauges/Gauge_Fill", new Vector2(1.6f, 0.5f), true, false, "GaugeE" + (i - 1));
                    item.Depth += 5;
                }
                item.HorizontalFill = 0.01f;
                item.AlphaMode = true;
            }
            // Item{i} is a child of GaugeE{i}, 1.05 to its right, showing the item's frame from
            // the shared equipment sheet at reduced scale and saturation.
            for (int i = 0; i < _playerItemsList.Count; ++i)
            {
                item = SP_Game.HUDManager.AddWindow("Item" + i, "Equipements/Equipments_Sheet", new Vector2(1.05f, 0.5f), true, false, "GaugeE" + i);
                GenericItem.GetEquipmentUV(_playerItemsList[i].Icon, ref item.DrawableBatch.UV);
                item.Scale = new Vector2(0.7f);
                item.Saturation = 0.7f;
            }
            // Upgrades form one row stepping 0.022 per index from x 0.05, so index 3 sits at
            // 0.116; the row is at y 0.07 in arcade mode when BOSS_RUSH_LEVEL is negative and at
            // 0.12 otherwise.
            for (int i = 0; i < _playerUpgradesList.Count; ++i)
            {
                if (Screens.ItemChoiceScreen.ARCADE_MODE && Screens.ItemChoiceScreen.BOSS_RUSH_LEVEL < 0)
                {
                    item = SP_Game.HUDManager.AddWindow("Upgrade" + i, "Upgrades/Upgrades_Sheet", new Vector2(0.05f + 0.022f * i, 0.07f), true);
                    GenericUpgrade.GetUpgradeUV(_playerUpgradesList[i].Icon, ref item.DrawableBatch.UV);
                }
                else
                {
                    item = SP_Game.HUDManager.AddWindow("Upgrade" + i, "Upgrades/Upgrades_Sheet", new Vector2(0.05f + 0.022f * i, 0.12f), true);
                    GenericUpgrade.GetUpgradeUV(_playerUpgradesList[i].Icon, ref item.DrawableBatch.UV);
                }
                item.Scale = new Vector2(0.5f);   
            }
            // Depths were changed after the windows were created, so the sprite list is re-sorted
            // once at the end.
            GraphicEngine.RenderManager.Instance.ReOrderSpriteListByZ();
        }

		/// <summary>
		/// Order per frame: items and their gauges, then the timeline slide, then the unlock banner
		/// timer.
		/// </summary>
		private void CustomActivity()
		{
            UpdateItems();
            UpdateCloseItemTimeLine();
            UpdateUnlockMessage();
		}

        /// <summary>
        /// Removes the windows for all four slots by fixed name whichever slots are held, then the
        /// indexed windows; the indexed loops must run before the lists are emptied below, since
        /// they use the list counts.
        /// </summary>
        private void CustomDestroy()
		{
            SP_Game.HUDManager.RemoveWindow("Ship");
            SP_Game.HUDManager.RemoveWindow("LB_Item");
            SP_Game.HUDManager.RemoveWindow("LB_Item_Border");
            SP_Game.HUDManager.RemoveWindow("LB_Item_Gauge");
            SP_Game.HUDManager.RemoveWindow("LB_Item_Icon");
            SP_Game.HUDManager.RemoveWindow("RB_Item");
            SP_Game.HUDManager.RemoveWindow("RB_Item_Border");
            SP_Game.HUDManager.RemoveWindow("RB_Item_Gauge");
            SP_Game.HUDManager.RemoveWindow("RB_Item_Icon");
            SP_Game.HUDManager.RemoveWindow("RT_Item");
            SP_Game.HUDManager.RemoveWindow("RT_Item_Border");
            SP_Game.HUDManager.RemoveWindow("RT_Item_Gauge");
            SP_Game.HUDManager.RemoveWindow("RT_Item_Icon");
            SP_Game.HUDManager.RemoveWindow("LT_Item");
            SP_Game.HUDManager.RemoveWindow("LT_Item_Border");
            SP_Game.HUDManager.RemoveWindow("LT_Item_Gauge");
            SP_Game.HUDManager.RemoveWindow("LT_Item_Icon");
            SP_Game.HUDManager.RemoveWindow("UnlockMessage");
            SP_Game.HUDManager.RemoveWindow("UnlockIcon");
            SP_Game.HUDManager.RemoveWindow("UnlockButton");
            for (int i = 0; i < _playerUpgradesList.Count; ++i)
            {
                SP_Game.HUDManager.RemoveWindow("Upgrade" + i);
            }
            for (int i = 0; i < _playerItemsList.Count; ++i)
            {
                SP_Game.HUDManager.RemoveWindow("Item" + i);
                SP_Game.HUDManager.RemoveWindow("Gauge" + i);
                SP_Game.HUDManager.RemoveWindow("GaugeE" + i);
            }
            // Walks backwards so RemoveAt never shifts an entry that has not been visited yet.
            for (int i = _playerItemsList.Count - 1; i >= 0; --i)
            {
                _playerItemsList[i].Destroy();
                _playerItemsList.RemoveAt(i);
            }
            for (int i = _playerUpgradesList.Count - 1; i >= 0; --i)
            {
                _playerUpgradesList[i].Destroy();
                _playerUpgradesList.RemoveAt(i);
            }
		}

		private static void CustomLoadStaticContent(string contentManagerName)
		{

		}

        /// <summary>
        /// Forwards the event to each item in list order.
        /// </summary>
        public void PlayerEMP()
        {
            for (int i = 0; i < _playerItemsList.Count; ++i)
            {
                _playerItemsList[i].PlayerEMP();
            }
        }

        /// <summary>
        /// Hides the upgrade row and the item gauge row, and also Weapon1 to Weapon4 under mouse
        /// and keyboard or Pause_Buttons under a gamepad; those windows are not created in this
        /// class, so they must already exist when this runs.
        /// </summary>
        public void HideHUD()
        {
            HUD_Sprite hud = null;
            for (int i = 0; i < _playerUpgradesList.Count; ++i)
            {
                SP_Game.HUDManager.GetWindow("Upgrade" + i, ref hud);
                hud.Visible = false;
            }
            for (int i = 0; i < _playerItemsList.Count; ++i)
            {
                SP_Game.HUDManager.GetWindow("Item" + i, ref hud);
                hud.Visible = false;
                SP_Game.HUDManager.GetWindow("Gauge" + i, ref hud);
                hud.Visible = false;
                SP_Game.HUDManager.GetWindow("GaugeE" + i, ref hud);
                hud.Visible = false;
            }
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                SP_Game.HUDManager.GetWindow("Weapon1", ref hud);
                hud.Visible = false;
                SP_Game.HUDManager.GetWindow("Weapon2", ref hud);
                hud.Visible = false;
                SP_Game.HUDManager.GetWindow("Weapon3", ref hud);
                hud.Visible = false;
                SP_Game.HUDManager.GetWindow("Weapon4", ref hud);
                hud.Visible = false;
            }
            else
            {
                SP_Game.HUDManager.GetWindow("Pause_Buttons", ref hud);
                hud.Visible = false;
            }
        }

        /// <summary>
        /// Shows only the upgrade and item gauge windows; the Weapon and Pause_Buttons windows that
        /// HideHUD hides are left as they are.
        /// </summary>
        public void ShowHUD()
        {
            HUD_Sprite hud = null;
            for (int i = 0; i < _playerUpgradesList.Count; ++i)
            {
                SP_Game.HUDManager.GetWindow("Upgrade" + i, ref hud);
                hud.Visible = true;
            }
            for (int i = 0; i < _playerItemsList.Count; ++i)
            {
                SP_Game.HUDManager.GetWindow("Item" + i, ref hud);
                hud.Visible = true;
                SP_Game.HUDManager.GetWindow("Gauge" + i, ref hud);
                hud.Visible = true;
                SP_Game.HUDManager.GetWindow("GaugeE" + i, ref hud);
                hud.Visible = true;
            }
        }

        /// <summary>
        /// Forwards the hit to each item in list order.
        /// </summary>
        public void OnPlayerHit()
        {
            for (int i = 0; i < _playerItemsList.Count; ++i)
            {
                _playerItemsList[i].OnPlayerHit();
            }
        }

        /// <summary>
        /// Forwards the event to each item in list order.
        /// </summary>
        public void OnPlayerTP()
        {
            for (int i = 0; i < _playerItemsList.Count; ++i)
            {
                _playerItemsList[i].OnPlayerTP();
            }
        }

        /// <summary>
        /// Same window removal and destruction as CustomDestroy except that the Ship frame is kept,
        /// followed by resetting every static modifier and flag that LoadFromGlobalDatas sets, plus
        /// the player's bullet type and the triple bullet type.
        /// </summary>
        public void StripAllItems()
        {
            //stripping all upgrades and items
            SP_Game.HUDManager.RemoveWindow("LB_Item");
            SP_Game.HUDManager.RemoveWindow("LB_Item_Border");
            SP_Game.HUDManager.RemoveWindow("LB_Item_Gauge");
            SP_Game.HUDManager.RemoveWindow("LB_Item_Icon");
            SP_Game.HUDManager.RemoveWindow("RB_Item");
            SP_Game.HUDManager.RemoveWindow("RB_Item_Border");
            SP_Game.HUDManager.RemoveWindow("RB_Item_Gauge");
            SP_Game.HUDManager.RemoveWindow("RB_Item_Icon");
            SP_Game.HUDManager.RemoveWindow("RT_Item");
            SP_Game.HUDManager.RemoveWindow("RT_Item_Border");
            SP_Game.HUDManager.RemoveWindow("RT_Item_Gauge");
            SP_Game.HUDManager.RemoveWindow("RT_Item_Icon");
            SP_Game.HUDManager.RemoveWindow("LT_Item");
            SP_Game.HUDManager.RemoveWindow("LT_Item_Border");
            SP_Game.HUDManager.RemoveWindow("LT_Item_Gauge");
            SP_Game.HUDManager.RemoveWindow("LT_Item_Icon");
            SP_Game.HUDManager.RemoveWindow("UnlockMessage");
            SP_Game.HUDManager.RemoveWindow("UnlockIcon");
            SP_Game.HUDManager.RemoveWindow("UnlockButton");
            for (int i = 0; i < _playerUpgradesList.Count; ++i)
            {
                SP_Game.HUDManager.RemoveWindow("Upgrade" + i);
            }
            for (int i = 0; i < _playerItemsList.Count; ++i)
            {
                SP_Game.HUDManager.RemoveWindow("Item" + i);
                SP_Game.HUDManager.RemoveWindow("Gauge" + i);
                SP_Game.HUDManager.RemoveWindow("GaugeE" + i);
            }
            for (int i = _playerItemsList.Count - 1; i >= 0; --i)
            {
                _playerItemsList[i].Destroy();
                _playerItemsList.RemoveAt(i);
            }
            for (int i = _playerUpgradesList.Count - 1; i >= 0; --i)
            {
                _playerUpgradesList[i].Destroy();
                _playerUpgradesList.RemoveAt(i);
            }

            //stripping all modifiers
            GenericItem.CooldownModifier = 1.0f;
            GenericItem.HeatingModifier = 1.0f;
            Droppables.AutoTurret.LifeTimeModifier = 1.0f;
            ShootingDronesItem.RealNbDrones = 0;
            BarrelRollItem.UPGRADE_ON = false;
            KamikazeUpgrade.UPGRADE_ON = false;
            Droppables.AutoTurret.UPGRADE_ON = false;
            FlameThrowerItem.UPGRADE_ON = false;
            CircleAttackItem.UPGRADE_ON = false;
            Bullets.BouncingBullet.UPGRADE_ON = false;
            ImmuneUpgrade.UPGRADE_ON = false;
            OptimizerUpgrade.UPGRADE_ON = false;
            // Parent must be a Player here, or the cast throws.
            Player player = (Player)Parent;
            player.BulletManager.CurrentBulletType = Bullets.BulletManager.BulletType.Base;
            Bullets.TripleBullet.TripleType = Bullets.TripleBullet.TripleBulletType.Base;
        }

        //items logic code

        private void UpdateItems()
        {
            // Reused holder for each HUD window fetched by name below.
            HUD_Sprite girl = null;
            // Set once an exclusive item reports IsUsed, so later exclusive items in the list are
            // blocked this frame and earlier ones win.
            bool exclusive_found = false;
            for (int i = 0; i < _playerItemsList.Count; ++i)
            {
                GenericItem item = _playerItemsList[i];
                // Activity runs for every item whether or not input is taken this frame.
                item.Activity();
                // Input is taken only when items are not locked and the parent Player is not in
                // Berserk; otherwise IsUsed is forced to false.
                if (!_items_locked && !((Player)(this.Parent)).Berserk)
                {
                    // Non-exclusive items always get input; an exclusive item gets it only if no
                    // earlier exclusive item is in use this frame.
                    if (!item.Exclusive || !exclusive_found)
                    {
                        item.UpdateInput();
                        if (item.Exclusive && item.IsUsed)
                            exclusive_found = true;
                    }
                    else
                        item.IsUsed = false;
                }
                else
                {
                    item.IsUsed = false;
                }
                // Gauges are driven only for unlocked items; the switch maps the slot button to
                // the names of its gauge, border and icon windows.
                if (!item.Locked)
                {
                    string button = "";
                    string item_border_name = "";
                    string item_icon_name = "";
                    switch (item.AssociatedButton)
                    {
                        case FlatRedBall.Input.Xbox360GamePad.Button.LeftShoulder:
                            button = "LB_Item_Gauge";
                            item_border_name = "LB_Item_Border";
                            item_icon_name = "LB_Item_Icon";
                            break;
                        case FlatRedBall.Input.Xbox360GamePad.Button.RightShoulder:
                            button = "RB_Item_Gauge";
                            item_border_name = "RB_Item_Border";
                            item_icon_name = "RB_Item_Icon";
                            break;
                        case FlatRedBall.Input.Xbox360GamePad.Button.RightTrigger:
                            button = "RT_Item_Gauge";
                            item_border_name = "RT_Item_Border";
                            item_icon_name = "RT_Item_Icon";
                            break;
                        case FlatRedBall.Input.Xbox360GamePad.Button.LeftTrigger:
                            button = "LT_Item_Gauge";
                            item_border_name = "LT_Item_Border";
                            item_icon_name = "LT_Item_Icon";
                            break;
                    }
                    // Cooldown display: while cooling, the clock gauge shows the elapsed fraction,
                    // e.g. Cooldown 4 and CooldownTimer 1 give 1 - 1/4 = 0.75, and border and icon
                    // are hidden, except the icon of a MineItem while MineItem.Detonator is set;
                    // when ready, the gauge hides and border and icon show.
                    if (item.Cooldown > 0f)
                    {
                        if (item.IsCooldowning)
                        {
                            SP_Game.HUDManager.GetWindow(button, ref girl);
                            girl.Visible = true;
                            girl.ClockFill = 1.0f - item.CooldownTimer / item.Cooldown;
                            SP_Game.HUDManager.GetWindow(item_border_name, ref girl);
                            girl.Visible = false;
                            SP_Game.HUDManager.GetWindow(item_icon_name, ref girl);
                            if (MineItem.Detonator && item is MineItem)
                            {
                                girl.Visible = true;
                            }
                            else
                            {
                                girl.Visible = false;
                            }
                        }
                        else
                        {
                            SP_Game.HUDManager.GetWindow(button, ref girl);
                            girl.Visible = false;
                            SP_Game.HUDManager.GetWindow(item_border_name, ref girl);
                            girl.Visible = true;
                            SP_Game.HUDManager.GetWindow(item_icon_name, ref girl);
                            girl.Visible = true;
                        }
                    }
                    // Heat display runs after the cooldown block, so for an item with both it
                    // decides the final border and icon visibility. Overheated shows a full
                    // pulsing gauge with border and icon hidden; otherwise the fill is 0.99 minus
                    // the heat ratio, e.g. heat at half of MAX_HEAT gives 0.49, with pulsation
                    // off.
                    if (item.HeatingSpeed > 0f)
                    {
                        if (item.IsOverHeating)
                        {
                            SP_Game.HUDManager.GetWindow(item_border_name, ref girl);
                            girl.Visible = false;
                            SP_Game.HUDManager.GetWindow(item_icon_name, ref girl);
                            girl.Visible = false;
                            SP_Game.HUDManager.GetWindow(button, ref girl);
                            girl.VerticalFill = 1f;
                            girl.Visible = true;
                            girl.Pulsation = 10;
                        }
                        else
                        {
                            SP_Game.HUDManager.GetWindow(button, ref girl);
                            girl.VerticalFill = 0.99f - item.CurrentHeat / GenericItem.MAX_HEAT;
                            girl.Pulsation = 0;
                            SP_Game.HUDManager.GetWindow(item_border_name, ref girl);
                            girl.Visible = true;
                            SP_Game.HUDManager.GetWindow(item_icon_name, ref girl);
                            girl.Visible = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets every static modifier and upgrade flag first so values from an earlier run do not
        /// carry over, then switches on the flags of the held upgrades.
        /// </summary>
        private void LoadFromGlobalDatas()
        {
            GenericItem.CooldownModifier = 1.0f;
            GenericItem.HeatingModifier = 1.0f;
            Droppables.AutoTurret.LifeTimeModifier = 1.0f;
            ShootingDronesItem.RealNbDrones = 0;
            BarrelRollItem.UPGRADE_ON = false;
            KamikazeUpgrade.UPGRADE_ON = false;
            OptimizerUpgrade.UPGRADE_ON = false;
            Droppables.AutoTurret.UPGRADE_ON = false;
            FlameThrowerItem.UPGRADE_ON = false;
            CircleAttackItem.UPGRADE_ON = false;
            Bullets.BouncingBullet.UPGRADE_ON = false;
            ImmuneUpgrade.UPGRADE_ON = false;
            // Arcade mode replaces both the upgrade and the item source with the arcade arrays.
            GenericUpgrade[] upgradesArray = GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.ChosenUpgradesArray;
            if (Screens.ItemChoiceScreen.ARCADE_MODE)
            {
                upgradesArray = GlobalDataClasses.GlobalDatas.Instance.ArcadeChosenUpgradesArray;
            }
            for (int i = 0; i < upgradesArray.Length; ++i)
            {
                GenericUpgrade upgrade = upgradesArray[i];
                // Null slots are skipped; each held upgrade is copied, and its type switches on
                // the matching static flag, which stays on until the next reset.
                if (upgrade != null)
                {
                    _playerUpgradesList.Add(GenericUpgrade.GetCopy(upgrade, true));
                    if (upgrade is TurretUpgrade)
                        Droppables.AutoTurret.UPGRADE_ON = true;
                    if (upgrade is FlameThrowerUpgrade)
                        FlameThrowerItem.UPGRADE_ON = true;
                    if (upgrade is CircleAttackUpgrade)
                        CircleAttackItem.UPGRADE_ON = true;
                    if (upgrade is DiskUpgrade)
                        Bullets.BouncingBullet.UPGRADE_ON = true;
                    if (upgrade is ImmuneUpgrade)
                        ImmuneUpgrade.UPGRADE_ON = true;
                    if (upgrade is BarrelRollUpgrade)
                        BarrelRollItem.UPGRADE_ON = true;
                    if (upgrade is OptimizerUpgrade)
                        OptimizerUpgrade.UPGRADE_ON = true;
                    if (upgrade is KamikazeUpgrade)
                        KamikazeUpgrade.UPGRADE_ON = true;
                }
            }
            GenericItem[] itemArray = GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.ChosenItemsArray;
            if (Screens.ItemChoiceScreen.ARCADE_MODE)
            {
                itemArray = GlobalDataClasses.GlobalDatas.Instance.ArcadeChosenItemsArray;
            }
            // Adds items in UnlockedIndex order: for each index from 0 to Length-1 the first item
            // with that index is copied. E.g. [A with index 1, null, B with index 0] gives the
            // list B, A. Items whose index is outside that range, or repeats an earlier item's
            // index, are not added. This is the unlock order GainXP follows.
            for (int i = 0; i < itemArray.Length; ++i)
            {
                for (int j = 0; j < itemArray.Length; ++j)
                {
                    GenericItem item = itemArray[j];
                    if (item != null && item.UnlockedIndex == i)
                    {
                        GenericItem newItem = GenericItem.GetCopy(item, true);
                        newItem.AddIcon();
                        _playerItemsList.Add(newItem);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Lists the total XP and, per item, its debug text, slot button and experience left before
        /// unlock.
        /// </summary>
        public string GetDebugInfos()
        {
            string debug = "Current xp : " + _xp + "\n";
            for (int i = 0; i < _playerItemsList.Count; ++i)
            {
                GenericItem item = _playerItemsList[i];
                debug += item.GetDebugDisplay() + " - " + item.AssociatedButton.ToString() + " - " + item.CurrentExperienceBeforeUnlock.ToString() + " XP left\n";
            }
            return debug;
        }

        /// <summary>
        /// Rebuilds the player's current stats from the base values on every call, so repeated
        /// calls do not compound; upgrades apply first, then items, then the shooting time is
        /// scaled by the two shoot speed modifiers, which start at 1.
        /// </summary>
        public void ApplyItemsModifierToPlayer(Player playerReference)
        {
            playerReference.CurrentShootingTime = playerReference.ShootingTime;
            playerReference.CurrentMovementSpeed = playerReference.MovementSpeed;
            playerReference.CurrentShootingSpeed = playerReference.ShootingSpeed;
            playerReference.CurrentInertia = playerReference.Inertie;
            playerReference.BulletManager.CurrentBulletType = Bullets.BulletManager.BulletType.Base;
            playerReference.ShootSpeedCumulatedModifier = 1.0f;
            playerReference.ShootSpeedSpecificModifier = 1.0f;
            for (int i =0; i < _playerUpgradesList.Count; ++i)
            {
                GenericUpgrade u = _playerUpgradesList[i];
                u.ApplyModifierOnPlayer(playerReference);
            }
            float shootingSpeed = 1.0f;
            for (int i = 0; i < _playerItemsList.Count; ++i)
            {
                GenericItem item = _playerItemsList[i];
                item.UseItemPlayerSpecific(playerReference);
            }

            // E.g. base ShootingTime 0.5, cumulated modifier 0.8 and specific modifier 2 give 0.5
            // * 0.8 / 2 = 0.2; if neither modifier changes, the time stays at the base.
            playerReference.CurrentShootingTime *= (playerReference.ShootSpeedCumulatedModifier * shootingSpeed);
            playerReference.CurrentShootingTime /= playerReference.ShootSpeedSpecificModifier;
        }

        /// <summary>
        /// Adds to the total XP and the score, then gives the same amount to the item at
        /// _currentlyUnlockingItem; once every item is unlocked only the total and the score
        /// change.
        /// </summary>
        public void GainXP(int gainedExperience)
        {
            _xp += gainedExperience;
            ((Screens.GameplayScreen)Screens.ScreenManager.CurrentScreen).ScoreManager.PickUpLoot(gainedExperience);
            // Guards the index used below; with no items every call returns here.
            if (_currentlyUnlockingItem >= _playerItemsList.Count)
                return;
            // When ManageUnlock reports the unlock, the player is told, the slot windows appear
            // and the banner opens with the item's icon and its button hint.
            if (_playerItemsList[_currentlyUnlockingItem].ManageUnlock(gainedExperience))
            {
                ((Player)(this.Parent)).UnlockEquipement(_playerItemsList[_currentlyUnlockingItem].AssociatedButton);
                string Button = "";
                HUD_Sprite hud = null;
                switch (_playerItemsList[_currentlyUnlockingItem].AssociatedButton)
                {
                    case FlatRedBall.Input.Xbox360GamePad.Button.LeftShoulder:
                        Button = "LB";
                        break;
                    case FlatRedBall.Input.Xbox360GamePad.Button.RightShoulder:
                        Button = "RB";
                        break;
                    case FlatRedBall.Input.Xbox360GamePad.Button.RightTrigger:
                        Button = "RT";
                        break;
                    case FlatRedBall.Input.Xbox360GamePad.Button.LeftTrigger:
                        Button = "LT";
                        break;
                }
                // Button now holds the slot prefix that names the four slot windows created in
                // LoadHUD.
                SP_Game.HUDManager.GetWindow(Button + "_Item", ref hud);
                hud.Visible = true;
                SP_Game.HUDManager.GetWindow(Button + "_Item_Gauge", ref hud);
                hud.Visible = true;
                SP_Game.HUDManager.GetWindow(Button + "_Item_Border", ref hud);
                hud.Visible = true;
                SP_Game.HUDManager.GetWindow(Button + "_Item_Icon", ref hud);
                hud.Visible = true;
                SP_Game.HUDManager.GetWindow("UnlockIcon", ref hud);
                GenericItem.GetEquipmentUV(_playerItemsList[_currentlyUnlockingItem].Icon, ref hud.DrawableBatch.UV);
                SP_Game.HUDManager.OpenWindow("UnlockIcon");
                SP_Game.HUDManager.OpenWindow("UnlockMessage");
                // Gamepad: move the button hint to the frame of the bound button on the button
                // sheet. Mouse and keyboard: show the bound key's name as centered white text.
                if (!SP_Game.CustomInputManager.IsMouseKeyboardControl())
                {
                    HUD_Sprite image = null;
                    SP_Game.HUDManager.GetWindow("UnlockButton", ref image);
                    switch (_playerItemsList[_currentlyUnlockingItem].AssociatedButton)
                    {
                        case FlatRedBall.Input.Xbox360GamePad.Button.LeftShoulder:
                            image.DrawableBatch.UV.X = 79;
                            image.DrawableBatch.UV.Y = 42;
                            break;
                        case FlatRedBall.Input.Xbox360GamePad.Button.RightShoulder:
                            image.DrawableBatch.UV.X = 153;
                            image.DrawableBatch.UV.Y = 5;
                            break;
                        case FlatRedBall.Input.Xbox360GamePad.Button.LeftTrigger:
                            image.DrawableBatch.UV.X = 116;
                            image.DrawableBatch.UV.Y = 42;
                            break;
                        case FlatRedBall.Input.Xbox360GamePad.Button.RightTrigger:
                            image.DrawableBatch.UV.X = 153;
                            image.DrawableBatch.UV.Y = 42;
                            break;
                    }
                    image.Visible = true;
                    image.Scale = new Vector2(0.95f);
                }
                else
                {
                    SP_Game.HUDManager.GetWindow("UnlockButton", ref hud);
                    hud.Visible = true;
                    hud.SetText(SP_Game.CustomInputManager.GetKeyName(SP_Game.CustomInputManager.GetWeaponButton(_playerItemsList[_currentlyUnlockingItem].AssociatedButton)));
                    hud.TextCentered = true;
                    hud.TextColor = Microsoft.Xna.Framework.Color.White;
                    hud.TextScale = 1.5f;
                }
                // Starts the 1 second banner timer and a 0.2 second timeline slide.
                _unlock_message_timer = UNLOCK_MESSAGE_TIME;
                SP_Game.AudioManager.PlaySound("ItemAvailable");
                _closing_timeline_timer = 0.2f;
            }
            // Advances only once the current item is unlocked, so at most one item moves per call
            // and the next item starts receiving experience on a later call.
            if (!_playerItemsList[_currentlyUnlockingItem].Locked && _currentlyUnlockingItem <= _playerItemsList.Count)
                _currentlyUnlockingItem++;
        }

        /// <summary>
        /// Returns the first item whose button maps to the given slot through
        /// Player.GetItemSlotByButton, or null if none does.
        /// </summary>
        public GenericItem GetItemBySlot(int index)
        {
            for (int i = 0; i < _playerItemsList.Count; ++i)
            {
                if (Player.GetItemSlotByButton(_playerItemsList[i].AssociatedButton) == index)
                {
                    return _playerItemsList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Slides the gauge row left after an unlock: on each frame of the countdown GaugeE0, and
        /// with it the chained gauges and item frames, moves left by the elapsed seconds divided by
        /// 2.075.
        /// </summary>
        public void UpdateCloseItemTimeLine()
        {
            if (_closing_timeline_timer > 0.0f)
            {
                _closing_timeline_timer -= TimeManager.SecondDifference;
                HUD_Sprite hud = null;
                HUD_Sprite ship = null;
                SP_Game.HUDManager.GetWindow("Ship", ref ship);
                SP_Game.HUDManager.GetWindow("GaugeE0", ref hud);
                hud.Position -= new Vector2((TimeManager.SecondDifference / 2.075f), 0.0f);
                // Only items already unlocked are checked, including the one GainXP just advanced
                // past; a gauge or item frame is hidden once its screen X is left of the Ship
                // frame's X plus 60.
                for (int i = 0; i < _currentlyUnlockingItem; ++i)
                {
                    SP_Game.HUDManager.GetWindow("Gauge" + i, ref hud);
                    if (hud.RealPosition.X < (ship.RealPosition.X + 60))
                    {
                        hud.Visible = false;
                        SP_Game.HUDManager.GetWindow("GaugeE" + i, ref hud);
                        hud.Visible = false;
                    }
                    SP_Game.HUDManager.GetWindow("Item" + i, ref hud);
                    if (hud.RealPosition.X < (ship.RealPosition.X + 60))
                        hud.Visible = false;
                }
            }
            else if (_closing_timeline_timer < 0.0f)
            {
                // On the frame after the countdown drops below zero, GaugeE0 is set to its exact
                // resting place, replacing the sum of the per-frame steps: 0.175 minus 0.203125 /
                // 2.075 per unlocked item, so one unlocked item gives about 0.175 - 0.0979 =
                // 0.0771.
                _closing_timeline_timer = 0.0f;
                HUD_Sprite hud = null;
                SP_Game.HUDManager.GetWindow("GaugeE0", ref hud);
                hud.Position = new Vector2(0.175f - (_currentlyUnlockingItem * 0.203125f / 2.075f), 0.9f);
            }
        }

        /// <summary>
        /// Counts the banner timer down while positive; once it is below zero it closes the banner
        /// and icon and hides the button hint, resetting the timer to zero only when the
        /// UnlockButton window is found, so otherwise the close repeats on later frames.
        /// </summary>
        public void UpdateUnlockMessage()
        {
            if (_unlock_message_timer > 0.0f)
            {
                _unlock_message_timer -= TimeManager.SecondDifference;
            }
            else if (_unlock_message_timer < 0.0f)
            {
                SP_Game.HUDManager.CloseWindow("UnlockIcon");
                SP_Game.HUDManager.CloseWindow("UnlockMessage");
                HUD_Sprite elem = null;
                SP_Game.HUDManager.GetWindow("UnlockButton", ref elem);
                if (elem != null)
                {
                    elem.Visible = false;
                    _unlock_message_timer = 0.0f;
                }
            }
        }

        /// <summary>
        /// Closes the banner at once by forcing the negative timer that UpdateUnlockMessage treats
        /// as expiry.
        /// </summary>
        public void CloseUnlockMessage()
        {
            _unlock_message_timer = -1.0f;
            UpdateUnlockMessage();
        }
		#endregion
    }
}
