/*
 * Builds the shop screen. It creates the current stage's shop list and keeps only items the player
 * has not unlocked. It then creates one named HUD window per row part, plus frames, tabs, lives,
 * money and control hints, and sets up camera, lights and an animated floor of hexagon models. The
 * window names built here, such as 'WeaponEntry3' or 'UpgradePrice0', are the keys the selection,
 * scrolling, buying and cleanup code look up. Each frame CustomActivity pulses the hexagons, lets
 * an open dialog drive the tabs, and otherwise passes input to the gamepad or mouse handler and
 * advances the money counter.
 */
namespace IxnoVik.Screens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using FlatRedBall;
    using FlatRedBall.Instructions;
    using FlatRedBall.Graphics;
    using FlatRedBall.Math;
    using FlatRedBall.Math.Geometry;
    using FlatRedBall.Input;
    using FlatRedBall.Utilities;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using IxnoVik.Entities;
    using FlatRedBall.Math.Splines;
    using System.Xml.Serialization;
    using System.IO;
    using Microsoft.Xna.Framework.Storage;
    using IxnoVik.GlobalDataClasses;
    using IxnoVik.HUD;
    using Microsoft.Xna.Framework.Graphics.PackedVector;
    using IxnoVik.Entities.ItemManagement.Items;
    using IxnoVik.Entities.ItemManagement.Upgrades;
    using IxnoVik.Locales;
    using NorroLor;
    using IxnoVik.GraphicEngine;
    using IxnoVik.Entities.Shop;

    public partial class ShopScreen : Screen
    {
        /// <summary>
        /// Shop tabs: _category holds one of the first three, and Nb is their count. The numeric
        /// values do not follow the on-screen order, which left to right is Weapons, BlueWeapons,
        /// Upgrades.
        /// </summary>
        public enum ShopCategory
        {
            Weapons = 0,
            Upgrades = 1,
            BlueWeapons = 2,
            Nb = 3
        };

        #region Constants

        /// <summary>
        /// Number of rows shown at once; UpdateItems and UpdateSelection scroll a window of this
        /// size over the current tab's list.
        /// </summary>
        private const int MAX_ITEMS_DISPLAY = 7;

        /// <summary>
        /// Length in seconds of the money counter animation that BuyCurrentItem starts and
        /// UpdateMoney plays.
        /// </summary>
        private const float MONEY_ANIM_TIME = 0.5f;

        private const float SCALE = 0.75f;
        /// <summary>
        /// MIN_SCALE is both the X/Y scale of each background hexagon and the lower bound of the
        /// random height added to each one. MAX_SCALE is the upper bound and also widens the column
        /// spacing in LoadBackground.
        /// </summary>
        private const float MIN_SCALE = 0.75f;
        private const float MAX_SCALE = 1.50f;
        private const float HEXA_SIZE = 5.25f;
        private const float HEXA_WIDTH = 5.25f;
        /// <summary>
        /// Hexagon height, width times sqrt(3)/2: 5.25 * 0.866 ≈ 4.55.
        /// </summary>
        private float HEXA_HEIGHT = HEXA_SIZE * (float)Math.Sqrt(3) * 0.5f;
        /// <summary>
        /// The floor is NB_ROW rows of NB_IN_ROW hexagons, 90 instances out of the 100 the
        /// generator is created with.
        /// </summary>
        private const int NB_IN_ROW = 6;
        private const int NB_ROW = 15;

        /// <summary>
        /// Bounds for each hexagon's HitTimer, used as the angular speed of its height sine wave.
        /// 0.5 to 1 rad/s gives periods of about 12.6 to 6.3 seconds.
        /// </summary>
        private const float MIN_SCALE_SPEED = 0.5f;
        private const float MAX_SCALE_SPEED = 1f;

        #endregion

        #region Members

            /// <summary>
            /// Items offered on each tab, built by ComputeShopLists. Row i of a tab's HUD windows
            /// shows element i of its list. This screen destroys these items in CustomDestroy.
            /// </summary>
            private List<GenericItem> _available_shop_weapons;
            private List<GenericItem> _available_shop_blue_weapons;
            private List<GenericUpgrade> _available_shop_upgrades;

            /// <summary>
            /// Row counts per tab. LoadHUD increments them once per row it creates, so they equal
            /// the list counts; navigation and layout loops use them as bounds.
            /// </summary>
            private int _nb_weapons;
            private int _nb_upgrades;

            private int _nb_weapons_blue;

            
            /// <summary>
            /// Tab currently shown. SwitchToCategory sets it, and every per-tab branch in the
            /// input, layout and buying code reads it.
            /// </summary>
            private ShopCategory _category;

            /// <summary>
            /// Index of the selected row in the current tab's list, or -1 for no selection.
            /// _current_first_item is the list index shown in the top row. UpdateSelection keeps
            /// the selection between first and first + MAX_ITEMS_DISPLAY - 1.
            /// </summary>
            private int _current_selected_index;
            private int _current_first_item;

            /// <summary>
            /// Highlight bar; UpdateSelection re-parents it to the selected entry window so it
            /// follows that row.
            /// </summary>
            private HUD_Sprite _selection_sprite;
            private HUD_Sprite _current_money_sprite;
            private HUD_Sprite _up_arrow;
            private HUD_Sprite _down_arrow;

            /// <summary>
            /// Money animation state: seconds left, balance after the purchase, and amount spent. A
            /// non-zero timer also makes ManageControls ignore gamepad input.
            /// </summary>
            private float _money_timer;
            private int _target_money;
            private int _delta_money;

            /// <summary>
            /// Set only when this visit opened the new-items dialog. The New badges are shown only
            /// then, and only for items flagged New.
            /// </summary>
            private bool _new_items;

            /// <summary>
            /// Instanced hexagon models of the background, laid out in LoadBackground and animated
            /// in CustomActivity.
            /// </summary>
            private SPG_InstancedModels _instance_generator;

            private float _timer;

            /// <summary>
            /// Mouse wheel value read on the previous frame; scrolling is detected from the
            /// difference between frames.
            /// </summary>
            private float _last_scroll_value;

        #endregion

        /// <summary>
        /// Registers the screen under the name "ShopScreen" with the base screen.
        /// </summary>
        public ShopScreen()
            : base("ShopScreen")
        {
            #region Custom Constructor

            #endregion
        }

        /// <summary>
        /// Called from AddToManagers. Order matters. _new_items must be set before LoadHUD, whose
        /// final SwitchToCategory call decides badge visibility from it. ComputeShopLists must come
        /// before LoadHUD, which creates one row per list element. UpdateItems needs the windows
        /// that LoadHUD creates.
        /// </summary>
        private void CustomInitialize()
        {
            #region Custom Initialize

            // Resets MazeScreen's map and scan purchase flags each time the shop opens.
            MazeScreen.MapBought = false;
            MazeScreen.ScanBought = false;

            _category = ShopCategory.Weapons;
            _nb_weapons = 0;
            _nb_upgrades = 0;
            _nb_weapons_blue = 0;

            _current_selected_index = 0;
            _current_first_item = 0;

            _money_timer = 0;
            _target_money = 0;
            _delta_money = 0;

            // Reloads the renderer with bloom on before the camera, lights and instanced
            // background are set up.
            RenderManager.Instance.Load(false, false);
            RenderManager.Instance.EnableBloom = true;

            SetCameraSettings();

            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.Direction = new Vector3(0.1f, 1, -1);

            LoadModels();

            _new_items = false;

            //If the Shop Tuto has not been passed then run the corresponding dialog
            if (GlobalDatas.Instance.CurrentDatas.IsShopTutoPassed == false)
            {
                // First visit: queue the three intro dialogs, which UpdateTab maps to tabs while
                // they are open. Marking the tutorial passed and clearing NewItemsInShop here
                // means the separate new-items dialog does not show on this visit. _new_items
                // stays false, so no badges appear either.
                List<string> _dialog_list = new List<string>(3);
                _dialog_list.Add("Intro_Shop_1");
                _dialog_list.Add("Intro_Shop_2");
                _dialog_list.Add("Intro_Shop_3");
                SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", _dialog_list, 0.0001f);

                GlobalDatas.Instance.CurrentDatas.IsShopTutoPassed = true;
                GlobalDatas.Instance.CurrentDatas.NewItemsInShop = false;
            }
            else if (GlobalDatas.Instance.CurrentDatas.NewItemsInShop && GlobalDatas.Instance.CurrentStage != "Stage7Screen")
            {
                // Later visits with new stock show one dialog, except in Stage7Screen, and turn on
                // the badges through _new_items. Clearing NewItemsInShop makes the dialog appear
                // once.
                SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "Shop_NewItems", 0.0001f);
                GlobalDatas.Instance.CurrentDatas.NewItemsInShop = false;
                _new_items = true;
            }

            ComputeShopLists();

            LoadHUD();

            UpdateItems();

            LoadLightingParameters();
            LoadBackground();


            // Seeds the wheel baseline so the wheel's accumulated value is not read as a scroll on
            // the first frame.
            if(SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                _last_scroll_value = Microsoft.Xna.Framework.Input.Mouse.GetState().ScrollWheelValue;
            }

            #endregion
        }

        /// <summary>
        /// Builds the lights from Maps\Build\Build.MAP. The file is XML-deserialized into an
        /// LE_Map, and each object of type MapObject_Light is added as a light with its position,
        /// RGB colour and attenuation. Other object types are skipped here. The whole map is then
        /// passed to the light renderer.
        /// </summary>
        private void LoadLightingParameters()
        {
            // Bloom settings are reset before this screen's lights are added.
            RenderManager.Instance.ResetBloomSettings(false);
            
            Stream stream_read = GameplayScreen.MapsContent.GetFileStream(@"Maps\Build\Build.MAP");
            XmlSerializer stage_builder = new XmlSerializer(typeof(DraleTor.LE_Map));
            DraleTor.LE_Map loaded_map = (DraleTor.LE_Map)stage_builder.Deserialize(stream_read);
            stream_read.Close();

            #region Lights

            for (int i = 0; i < loaded_map.ObjectList.Count; i++)
            {
                DraleTor.LE_Map.MapObject map_object = loaded_map.ObjectList[i].ObjectType;
                switch (map_object)
                {
                    case DraleTor.LE_Map.MapObject.MapObject_Light:
                        DraleTor.Objects.LE_Light to_load_le_light = (DraleTor.Objects.LE_Light)loaded_map.ObjectList[i];
                        RenderManager.Instance.AddLight(new Vector3(to_load_le_light.PositionX, to_load_le_light.PositionY, to_load_le_light.PositionZ),
                                                        new Color(to_load_le_light.R, to_load_le_light.G, to_load_le_light.B),
                                                        to_load_le_light.Attenuation);
                        break;
                }
            }

            #endregion


            RenderManager.Instance.RendererBatch.LightRenderer.UpdateRender(loaded_map);
        }

        /// <summary>
        /// Lays the hexagons out as an offset grid. For row i and column j: X = -20 + j * 1.5 *
        /// 3.9375 ≈ -20 + 5.906 j, and odd rows move right by 0.75 * 3.9375 ≈ 2.953, half a column.
        /// Y = 5 - i * 0.5 * 3.41 ≈ 5 - 1.705 i, and all sit at Z 3.
        /// </summary>
        private void LoadBackground()
        {
            Vector3 rotation = Vector3.Zero;
            Vector3 scale = new Vector3(MIN_SCALE, MIN_SCALE, 4.0f);
            Vector3 positionOffset = new Vector3(-20.0f, 5.0f, 3.0f);

            // Up to 100 instances of the Hexa_In_Shop model with Lambert material; a null result
            // skips the layout.
            _instance_generator = RenderManager.Instance.AddInstancedModel("Cells/Hexa_In_Shop", RenderManager.MaterialType.Lambert, ref positionOffset, ref rotation, ref scale, 100, MazeScreen.CellsContent);

            if (_instance_generator != null)
            {
                float temp = HEXA_WIDTH * 0.75f;
                float temp_height = HEXA_HEIGHT * 0.75f;

                for (int i = 0; i < NB_ROW; i++)
                {
                    for (int j = 0; j < NB_IN_ROW; j++)
                    {
                        // Instances are indexed row by row, i * NB_IN_ROW + j, the same 0 to 89
                        // range CustomActivity walks.
                        SPG_Instance s_i = _instance_generator.GetInstance(i * NB_IN_ROW + j);

                        if (s_i != null)
                        {
                            // Even and odd rows differ only by the half-column X shift, which lets
                            // the rows interlock.
                            if (i % 2 == 0)
                            {
                                s_i.PositionX = positionOffset.X + j * MAX_SCALE * temp;
                                s_i.PositionY = positionOffset.Y - i * 0.5f * temp_height;
                            }
                            else
                            {
                                s_i.PositionX = positionOffset.X + j * MAX_SCALE * temp + 0.75f * temp;
                                s_i.PositionY = positionOffset.Y - i * 0.5f * temp_height;
                            }

                            s_i.PositionZ = positionOffset.Z;

                            // Random extra height per hexagon. ScaleSaved keeps the resulting
                            // scale as the base that the sine animation swings around.
                            float r = NorroLor.SPG_MathUtils.RandomNumberBetween(MIN_SCALE, MAX_SCALE);
                            s_i.ScaleZ += r;
                            s_i.ScaleSaved = s_i.Scale;

                            // HitTimer is used here as the hexagon's oscillation speed, read by
                            // CustomActivity.
                            s_i.HitTimer = NorroLor.SPG_MathUtils.RandomNumberBetween(MIN_SCALE_SPEED, MAX_SCALE_SPEED);
                        }
                    }
                }
            }
        }

        void LoadModels()
        {
        }

        /// <summary>
        /// Places the camera at (-3.3, -23, 45) looking at (-3.3, 0, 0). The up vector is then
        /// taken from the new rotation matrix so it matches that orientation.
        /// </summary>
        private void SetCameraSettings()
        {
            FlatRedBall.Graphics.Renderer.Camera.Position = new Vector3(-3.3f, -23, 45);
            FlatRedBall.Graphics.Renderer.Camera.SetLookAtRotationMatrix(new Vector3(-3.3f, 0, 0));

            FlatRedBall.Graphics.Renderer.Camera.UpVector = FlatRedBall.Graphics.Renderer.Camera.RotationMatrix.Up;
        }

        /// <summary>
        /// Creates the stage's shop list by reflection from "IxnoVik.Entities.Shop." + CurrentStage
        /// + "Shop"; a stage named Stage2Screen gives Stage2ScreenShop. Stage7Screen reuses the
        /// Stage6ScreenShop list. If no such type exists, Type.GetType returns null and
        /// CreateInstance throws, so each stage that opens the shop needs a matching class.
        /// </summary>
        private void ComputeShopLists()
        {
            ShopLists l = null;
            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                l = (ShopLists)Activator.CreateInstance(Type.GetType("IxnoVik.Entities.Shop.Stage6ScreenShop"), FlatRedBallServices.GlobalContentManager);  //Create ShopList Instance with the Global Content Manager
            }
            else
            {
                l = (ShopLists)Activator.CreateInstance(Type.GetType("IxnoVik.Entities.Shop." + GlobalDatas.Instance.CurrentStage + "Shop"), FlatRedBallServices.GlobalContentManager);
            }

            //Copy the shop weapons list
            _available_shop_weapons = new List<GenericItem>(l.ShopWeapons.Count);
            // The first tab offers weapons not yet unlocked whose Cooldown is positive. The blue
            // tab below uses HeatingSpeed > 0 instead, so a weapon with both positive is listed on
            // both tabs.
            for (int i = 0; i < l.ShopWeapons.Count; ++i)
            {
                if (GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked(l.ShopWeapons[i].Icon) == false && l.ShopWeapons[i].Cooldown > 0)
                {
                    _available_shop_weapons.Add(l.ShopWeapons[i]);
                }
            }

            _available_shop_blue_weapons = new List<GenericItem>(l.ShopWeapons.Count);
            for (int i = 0; i < l.ShopWeapons.Count; ++i)
            {
                if (GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked(l.ShopWeapons[i].Icon) == false && l.ShopWeapons[i].HeatingSpeed > 0)
                {
                    _available_shop_blue_weapons.Add(l.ShopWeapons[i]);
                }
            }

            //Copy the shop upgrades list
            _available_shop_upgrades = new List<GenericUpgrade>(l.ShopUpgrades.Count);
            for (int i = 0; i < l.ShopUpgrades.Count; ++i)
            {
                // Upgrades are offered whenever they are not yet unlocked.
                if (GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked(l.ShopUpgrades[i].Icon) == false)
                {
                    _available_shop_upgrades.Add(l.ShopUpgrades[i]);
                }
            }

            // The copied items stay referenced by the three lists after the list object is
            // destroyed; CustomDestroy destroys them.
            l.Destroy();    //Destroy the item list (we don't need to keep it on)
            l = null;   //Make it "null" for garbage collection
        }

        /// <summary>
        /// Creates the shop windows. Textures are loaded first because AddWindow refers to them by
        /// path. Each row is an Entry window parented to MainFrame with three children: icon and
        /// name, price, and New badge, so moving the Entry moves the whole row. Window names are a
        /// prefix plus the list index. SwitchToCategory, UpdateItems, UpdateSelection, the mouse
        /// handler and CustomDestroy find the windows by these same names.
        /// </summary>
        private void LoadHUD()
        {
            #region Load HXD Textures

            SP_Game.HUDManager.LoadTexture("Icons/Icons_Sheet");
            SP_Game.HUDManager.LoadTexture("Shop/Arrow_Shop");
            SP_Game.HUDManager.LoadTexture("Shop/Shop_Sheet");
            SP_Game.HUDManager.LoadTexture("Menus/Frame_Item_Description");
            SP_Game.HUDManager.LoadTexture("Buttons/Buttons_Sheet");
            SP_Game.HUDManager.LoadTexture("Upgrades/Upgrades_Sheet");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipments_Sheet");
            SP_Game.HUDManager.LoadTexture("Shop/Shop_Blueprint");

            #endregion

            HUD_Sprite sprite = null;

            #region Create main windows

            //Blueprint
            sprite = SP_Game.HUDManager.AddWindow("Blueprint", "Shop/Shop_Blueprint", new Vector2(0.87f, 0.09f), true);

            //Main Frame
            sprite = SP_Game.HUDManager.AddWindow("MainFrame", "Shop/Shop_Sheet", new Rectangle(0, 0, 483, 449), new Vector2(0.4f, 0.5f), true);
            // The depth offsets here and on each row layer the frame, the row bars, their icons
            // and badges, and the selection bar against each other.
            sprite.Depth += 50f;

            //Selection sprite
            _selection_sprite = SP_Game.HUDManager.AddWindow("EntrySelection", "Shop/Shop_Sheet", new Rectangle(483, 234, 420, 44), new Vector2(0.5f, 0.5f));
            _selection_sprite.Depth -= 5;

            //Arrows
            _up_arrow = SP_Game.HUDManager.AddWindow("UpArrow", "Shop/Arrow_Shop", new Vector2(0.5f, 0.11f), false, parent_window_name: "MainFrame");
            // Both arrows pulse in scale. UpdateSelection sets their visibility, and the mouse
            // handler treats a click on a visible arrow as a one-row scroll.
            _up_arrow.AddScalePulsation(0.8f, 0.9f, 1.1f);
            _up_arrow.Depth = -15;

            _down_arrow = SP_Game.HUDManager.AddWindow("DownArrow", "Shop/Arrow_Shop", new Vector2(0.5f, 0.91f), false, parent_window_name: "MainFrame");
            // The down arrow reuses the up arrow texture, turned by pi.
            _down_arrow.DrawableBatch.RotationZ = (float)Math.PI;
            _down_arrow.AddScalePulsation(0.8f, 0.9f, 1.1f);
            _down_arrow.Depth = -15;

            #endregion

            #region Load Weapons

            // Weapon rows: loop index i is the list index, so 'WeaponEntry' + i shows
            // _available_shop_weapons[i].
            for (int i = 0; i < _available_shop_weapons.Count; ++i)
            {
                sprite = SP_Game.HUDManager.AddWindow("WeaponEntry" + i, "Shop/Shop_Sheet", new Rectangle(483, 207, 405, 27), new Vector2(0, 0), true, parent_window_name: "MainFrame");
                sprite.Depth += 10;

                // Icon and name share one window: the sprite draws the icon and its text is the
                // localized name.
                sprite = SP_Game.HUDManager.AddWindow("Weapon" + i, "Equipements/Equipments_Sheet", new Vector2(0f, 0.5f), true, parent_window_name: "WeaponEntry" + i);
                // GetEquipmentUV writes the icon's region of the equipment sheet into the sprite's
                // UV rectangle through ref.
                GenericItem.GetEquipmentUV(_available_shop_weapons[i].Icon, ref sprite.DrawableBatch.UV);
                sprite.Scale = new Vector2(0.55f);
                sprite.SetTextColor(255, 255, 255);
                sprite.TextPosition = new Vector2(0.9f, 0.335f);
                // The item's Icon string is also the resource key of its localized name;
                // UpdateSelection reads Icon + "_Desc" for the description.
                sprite.SetText(Locales.Strings.ResourceManager.GetString(_available_shop_weapons[i].Icon, Locales.Strings.Culture));
                sprite.TextFontSize = 10;
                sprite.Depth -= 10;

                sprite = SP_Game.HUDManager.AddWindow("WeaponPrice" + i, "Icons/Icons_Sheet", new Rectangle(29, 70, 30, 30), new Vector2(0.95f, 0.5f), true, parent_window_name: "WeaponEntry" + i);
                sprite.SetTextColor(255, 255, 255);
                sprite.TextPosition = new Vector2(-1.5f, 0.05f);
                // Price text on the coin icon; UpdateItems replaces icon and text with the
                // sold-out style once the item is owned.
                sprite.ScorePrettyPrint(_available_shop_weapons[i].Price);
                sprite.TextFontSize = 10;
                sprite.Scale = new Vector2(0.7f);
                sprite.Depth -= 10;

                // New badge; SwitchToCategory and UpdateItems set its visibility from the item's
                // New flag and _new_items.
                sprite = SP_Game.HUDManager.AddWindow("NewWeapon" + i, "Shop/Shop_Sheet", new Rectangle(822, 278, 53, NB_ROW), new Vector2(0.95f, -0.2f), false, parent_window_name: "WeaponEntry" + i);
                sprite.Depth -= 70f;

                // CustomInitialize zeroes this counter before LoadHUD runs, so after the loop
                // _nb_weapons equals the list count.
                _nb_weapons++;
            }

            #endregion

            #region Load Upgrades

            // Upgrade rows use the same layout with the upgrade sheet and GetUpgradeUV, under the
            // names 'UpgradeEntry', 'Upgrade', 'UpgradePrice' and 'NewUpgrade' + i.
            for (int i = 0; i < _available_shop_upgrades.Count; ++i)
            {
                sprite = SP_Game.HUDManager.AddWindow("UpgradeEntry" + i, "Shop/Shop_Sheet", new Rectangle(483, 207, 405, 27), new Vector2(0, 0), true, parent_window_name: "MainFrame");
                sprite.Depth += 10;

                sprite = SP_Game.HUDManager.AddWindow("Upgrade" + i, "Upgrades/Upgrades_Sheet", new Vector2(0f, 0.55f), true, parent_window_name: "UpgradeEntry" + i);
                GenericUpgrade.GetUpgradeUV(_available_shop_upgrades[i].Icon, ref sprite.DrawableBatch.UV);
                sprite.SetTextColor(255, 255, 255);
                sprite.TextPosition = new Vector2(1.1f, 0.2f);
                sprite.SetText(Locales.Strings.ResourceManager.GetString(_available_shop_upgrades[i].Icon, Locales.Strings.Culture));
                sprite.TextFontSize = 10;
                sprite.Scale = new Vector2(0.8f);
                sprite.Depth -= 10;

                sprite = SP_Game.HUDManager.AddWindow("UpgradePrice" + i, "Icons/Icons_Sheet", new Rectangle(29, 70, 30, 30), new Vector2(0.95f, 0.5f), true, parent_window_name: "UpgradeEntry" + i);
                sprite.SetTextColor(255, 255, 255);
                sprite.TextPosition = new Vector2(-1.5f, 0.05f);
                sprite.ScorePrettyPrint(_available_shop_upgrades[i].Price);
                sprite.TextFontSize = 10;
                sprite.Scale = new Vector2(0.7f);
                sprite.Depth -= 10;

                sprite = SP_Game.HUDManager.AddWindow("NewUpgrade" + i, "Shop/Shop_Sheet", new Rectangle(822, 278, 53, NB_ROW), new Vector2(0.95f, -0.2f), false, parent_window_name: "UpgradeEntry" + i);
                sprite.Depth -= 70f;

                _nb_upgrades++;
            }

            #endregion

            #region Load Blue Weapons

            // Blue weapon rows, named 'WeaponBlueEntry', 'WeaponBlue', 'WeaponBluePrice' and
            // 'NewWeaponBlue' + i.
            for (int i = 0; i < _available_shop_blue_weapons.Count; ++i)
            {
                sprite = SP_Game.HUDManager.AddWindow("WeaponBlueEntry" + i, "Shop/Shop_Sheet", new Rectangle(483, 207, 405, 27), new Vector2(0, 0), true, parent_window_name: "MainFrame");
                sprite.Depth += 10;

                sprite = SP_Game.HUDManager.AddWindow("WeaponBlue" + i, "Equipements/Equipments_Sheet", new Vector2(0f, 0.55f), true, parent_window_name: "WeaponBlueEntry" + i);
                GenericItem.GetEquipmentUV(_available_shop_blue_weapons[i].Icon, ref sprite.DrawableBatch.UV);
                sprite.SetTextColor(255, 255, 255);
                sprite.TextPosition = new Vector2(0.9f, 0.335f);
                sprite.SetText(Locales.Strings.ResourceManager.GetString(_available_shop_blue_weapons[i].Icon, Locales.Strings.Culture));
                sprite.TextFontSize = 10;
                sprite.Scale = new Vector2(0.55f);
                sprite.Depth -= 10;

                sprite = SP_Game.HUDManager.AddWindow("WeaponBluePrice" + i, "Icons/Icons_Sheet", new Rectangle(29, 70, 30, 30), new Vector2(0.95f, 0.5f), true, parent_window_name: "WeaponBlueEntry" + i);
                sprite.SetTextColor(255, 255, 255);
                sprite.TextPosition = new Vector2(-1.5f, 0.05f);
                sprite.ScorePrettyPrint(_available_shop_blue_weapons[i].Price);
                sprite.TextFontSize = 10;
                sprite.Scale = new Vector2(0.7f);
                sprite.Depth -= 10;

                sprite = SP_Game.HUDManager.AddWindow("NewWeaponBlue" + i, "Shop/Shop_Sheet", new Rectangle(822, 278, 53, NB_ROW), new Vector2(0.95f, -0.2f), false, parent_window_name: "WeaponBlueEntry" + i);
                sprite.Depth -= 70f;

                _nb_weapons_blue++;
            }

            #endregion

            #region Load item description


            //Item frame
            sprite = SP_Game.HUDManager.AddWindow("ItemDescription", "Menus/Frame_Item_Description", new Vector2(0.73f, 0.5f), true);

            //Item Description Title
            sprite.TextPosition = new Vector2(0.5f, 0.0425f);
            sprite.TextCentered = true;
            sprite.SetTextColor(255, 255, 255);
            sprite.TextFontSize = 10;
            sprite.SetText(Locales.Strings.ItemDescTitle);
            // The frame's own text is the panel title; its child windows below hold the selected
            // item's details.
            sprite.Depth += 10f;

            //Item required equipment
            sprite = SP_Game.HUDManager.AddWindow("Required_Equip_Title", "", new Vector2(0.08f, 0.705f), false, parent_window_name: "ItemDescription");
            // Title and value lines for an upgrade's required equipment; UpdateSelection shows
            // them only for upgrades it maps to an equipment.
            sprite.SetTextColor(128, 128, 128);
            sprite.SetText(Locales.Strings.Upgrade_RequiredEquipment);

            sprite = SP_Game.HUDManager.AddWindow("Required_Equip", "", new Vector2(0.08f, 0.750f), false, parent_window_name: "ItemDescription");
            sprite.SetTextColor(255, 90, 90);

            //Item Icon
            sprite = SP_Game.HUDManager.AddWindow("ItemIcon", "", new Vector2(0.5f, 0.25f), true, parent_window_name: "ItemDescription");
            // UpdateSelection rewrites this window's texture, UV, text, scale and position for
            // each selection.
            sprite.SetTextColor(255, 255, 255);
            sprite.TextPosition = new Vector2(1.2f, -0.25f);
            sprite.TextFontSize = 12;
            sprite.Depth -= 10f;

            //Item Description
            sprite = SP_Game.HUDManager.AddWindow("ItemDescText", "", new Vector2(0.08f, 0.45f), true, parent_window_name: "ItemDescription");
            // Description body, filled by UpdateSelection from the selected item's "_Desc"
            // resource.
            sprite.TextFontSize = 10;
            sprite.Depth -= 10f;
            sprite.SetTextColor(128, 128, 128);

            #endregion

            #region Life & Money

            // One icon per possible life, at X = 0.05 + i * 0.021. Slots at or above NbLives move
            // UV.X to 70, another cell of the icon sheet; with MaxLives 5 and NbLives 3, slots 3
            // and 4 change. Depth grows with i.
            for (int i = GlobalDatas.Instance.CurrentDatas.MaxLives - 1; i >= 0; i--)
            {
                sprite = SP_Game.HUDManager.AddWindow("Life" + i, "Icons/Icons_Sheet", new Rectangle(35, 0, 35, 35), new Vector2(0.05f + i * 0.021f, 0.07f), true);
                if (i >= GlobalDatas.Instance.CurrentDatas.NbLives)
                {
                    sprite.DrawableBatch.UV.X = 70;//70
                }
                sprite.Depth += i;
            }

            // Shows the balance as " x N". UpdateMoney rewrites this text during the purchase
            // animation.
            _current_money_sprite = SP_Game.HUDManager.AddWindow("CurrentMoney", "Icons/Icons_Sheet", new Rectangle(29, 70, 30, 30), new Vector2(0.05f, 0.13f), true);
            _current_money_sprite.SetText(" x " + GlobalDatas.Instance.CurrentDatas.Money);
            _current_money_sprite.SetTextColor(255, 255, 255);
            _current_money_sprite.TextPosition = new Vector2(1.1f, 0.12f);
            _current_money_sprite.Stroke = true;

            #endregion

            // Tabs from left to right: Weapons, BlueWeapons, Upgrades. The UV regions set here are
            // the inactive look; SwitchToCategory gives the chosen tab its larger region.
            sprite = SP_Game.HUDManager.AddWindow("WeaponTab", "Shop/Shop_Sheet", new Rectangle(709, 278, 113, 65), new Vector2(0.25f, 0.02f), true, parent_window_name: "MainFrame");
            sprite = SP_Game.HUDManager.AddWindow("BlueWeaponTab", "Shop/Shop_Sheet", new Rectangle(483, 278, 113, 65), new Vector2(0.5f, 0.02f), true, parent_window_name: "MainFrame");
            sprite = SP_Game.HUDManager.AddWindow("UpgradeTab", "Shop/Shop_Sheet", new Rectangle(596, 278, 113, 65), new Vector2(0.75f, 0.02f), true, parent_window_name: "MainFrame");

            // Control hints depend on the input mode. Gamepad mode gets button icons for buy, tab
            // change, back and help. Mouse/keyboard mode gets a clickable buy bar, a back arrow
            // and a help text. ManageMouseKeyboardControls looks up 'ButtonA' and 'Back' by name,
            // so both must exist in that mode.
            if(SP_Game.CustomInputManager.IsMouseKeyboardControl() == false)
            {
                sprite = SP_Game.HUDManager.AddWindow("ButtonA", "Buttons/Buttons_Sheet", new Rectangle(5, 5, 32, 32), new Vector2(0.34f, 0.9f), true, parent_window_name: "ItemDescription");
                sprite.SetTextColor(255, 255, 255);
                sprite.TextPosition = new Vector2(1.2f, 0f);
                sprite.SetText(Locales.Strings.ToolTip_Buy);
                sprite.Scale = new Vector2(0.9f);
                sprite.TextFontSize = 12;
                sprite.Stroke = true;

                sprite = SP_Game.HUDManager.AddWindow("ButtonLB", "Buttons/Buttons_Sheet", new Rectangle(79, 42, 32, 32), new Vector2(0.07f, 0.02f), true, parent_window_name: "MainFrame");
                sprite.AddScalePulsation(1f, 1f, 1.1f);

                sprite = SP_Game.HUDManager.AddWindow("ButtonRB", "Buttons/Buttons_Sheet", new Rectangle(153, 5, 32, 32), new Vector2(0.93f, 0.02f), true, parent_window_name: "MainFrame");
                sprite.AddScalePulsation(1f, 1f, 1.1f);

                sprite = SP_Game.HUDManager.AddWindow("ButtonBack", "Buttons/Buttons_Sheet", new Rectangle(42, 5, 32, 32), new Vector2(0.05f, 0.89f), true);
                sprite.SetTextColor(255, 255, 255);
                sprite.TextPosition = new Vector2(1.2f, 0f);
                sprite.SetText(Locales.Strings.ToolTip_BackToMap);
                sprite.Scale = new Vector2(0.8f);
                sprite.TextFontSize = 12;

                sprite = SP_Game.HUDManager.AddWindow("ButtonHelp", "Buttons/Buttons_Sheet", new Rectangle(5, 42, 32, 32), new Vector2(0.05f, 0.94f), true);
                sprite.SetTextColor(255, 255, 255);
                sprite.TextPosition = new Vector2(1.2f, 0f);
                sprite.SetText(Locales.Strings.ToolTip_Help);
                sprite.Scale = new Vector2(0.8f);
                sprite.TextFontSize = 12;
            }
            else
            {
                // The back arrow texture is loaded only in mouse/keyboard mode, where the 'Back'
                // window uses it.
                SP_Game.HUDManager.LoadTexture("Menus/Back_Arrow");

                sprite = SP_Game.HUDManager.AddWindow("ButtonA", "Shop/Shop_Sheet", new Rectangle(500, 420, 156, 28), new Vector2(0.5f, 0.9f), true, parent_window_name: "ItemDescription");
                sprite.SetTextColor(255, 255, 255);
                sprite.TextPosition = new Vector2(0.5f, 0.3f);
                sprite.TextCentered = true;
                sprite.SetText(Locales.Strings.ToolTip_Buy);
                sprite.Scale = new Vector2(1f);
                sprite.TextFontSize = 12;
                sprite.Stroke = true;

                // Named 'Back' because ManageMouseKeyboardControls hit-tests the window by that
                // name.
                sprite = SP_Game.HUDManager.AddWindow("Back", "Menus/Back_Arrow", new Vector2(0.065f, 0.89f), true);

                sprite = SP_Game.HUDManager.AddWindow("ButtonHelp", "", new Vector2(0.05f, 0.92f), true);
                sprite.SetTextColor(255, 255, 255);
                sprite.TextPosition = new Vector2(1.2f, 0f);
                sprite.SetText(Locales.Strings.ToolTip_Help_PC);
                sprite.Scale = new Vector2(0.9f);
                sprite.TextFontSize = 12;
                sprite.Stroke = true;
            }

            // Opens on the Weapons tab, which selects its first row if there is one, then fills
            // the description panel without a sound.
            SwitchToCategory(ShopCategory.Weapons);
            UpdateSelection(false);

            if(SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                SP_Game.CustomInputManager.DrawMouseCursor(true);
                SP_Game.CustomInputManager.MouseCursor.CenterPosition();
            }
        }

        /// <summary>
        /// Per frame: animate the hexagons, then either let an open dialog drive the tabs or
        /// process input, then advance the money counter. The early return for an open dialog also
        /// pauses input and the money animation.
        /// </summary>
        public void CustomActivity(bool firstTimeCalled)
        {
            float delta_time = TimeManager.SecondDifference;

            #region Instance transform

            SPG_Instance instance = null;
            // Each hexagon's height is its saved Z scale plus 0.75 * sin(time * HitTimer); a saved
            // Z of 4.9 swings between 4.15 and 5.65.
            for (int i = 0; i < NB_IN_ROW * NB_ROW; i++)
            {
                instance = _instance_generator.GetInstance(i);
                if (instance != null)
                {
                    instance.ScaleZ = instance.ScaleSaved.Z + 0.75f * (float)Math.Sin(TimeManager.CurrentTime * instance.HitTimer);
                }
            }

            #endregion

            if (SP_Game.HUDManager.DialogBox.IsOpen)
            {
                UpdateTab();
                return;
            }

            // The input mode is checked every frame, and only the matching handler runs.
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                ManageMouseKeyboardControls();
            }
            else
            {
                ManageControls();
            }

            UpdateMoney(delta_time);
        }

        /// <summary>
        /// Removes the windows LoadHUD created, by the same names. The list counts are the loop
        /// bounds, so this must happen before the lists are cleared below. It then destroys each
        /// kept item, drops the lists and sprite references, and unloads the HUD manager.
        /// </summary>
        private void CustomDestroy()
        {
            for (int i = 0; i < GlobalDatas.Instance.CurrentDatas.MaxLives; i++)
            {
                SP_Game.HUDManager.RemoveWindow("Life" + i);
            }

            for (int i = 0; i < _available_shop_upgrades.Count; i++)
            {
                SP_Game.HUDManager.RemoveWindow("UpgradeEntry" + i);
                SP_Game.HUDManager.RemoveWindow("Upgrade" + i);
                SP_Game.HUDManager.RemoveWindow("UpgradePrice" + i);
                SP_Game.HUDManager.RemoveWindow("NewUpgrade" + i);
            }

            for (int i = 0; i < _available_shop_weapons.Count; i++)
            {
                SP_Game.HUDManager.RemoveWindow("WeaponEntry" + i);
                SP_Game.HUDManager.RemoveWindow("Weapon" + i);
                SP_Game.HUDManager.RemoveWindow("WeaponPrice" + i);
                SP_Game.HUDManager.RemoveWindow("NewWeapon" + i);
            }

            for (int i = 0; i < _available_shop_blue_weapons.Count; i++)
            {
                SP_Game.HUDManager.RemoveWindow("WeaponBlueEntry" + i);
                SP_Game.HUDManager.RemoveWindow("WeaponBlue" + i);
                SP_Game.HUDManager.RemoveWindow("WeaponBluePrice" + i);
                SP_Game.HUDManager.RemoveWindow("NewWeaponBlue" + i);
            }

            SP_Game.HUDManager.RemoveWindow("Blueprint");
            SP_Game.HUDManager.RemoveWindow("MainFrame");
            SP_Game.HUDManager.RemoveWindow("ItemDescription");
            SP_Game.HUDManager.RemoveWindow("ItemDescText");
            SP_Game.HUDManager.RemoveWindow("Required_Equip_Title");
            SP_Game.HUDManager.RemoveWindow("Required_Equip");
            SP_Game.HUDManager.RemoveWindow("ItemDescText");
            SP_Game.HUDManager.RemoveWindow("ItemIcon");
            SP_Game.HUDManager.RemoveWindow("EntrySelection");
            SP_Game.HUDManager.RemoveWindow("CurrentMoney");
            SP_Game.HUDManager.RemoveWindow("Potions");
            SP_Game.HUDManager.RemoveWindow("Keys");
            SP_Game.HUDManager.RemoveWindow("WeaponTab");
            SP_Game.HUDManager.RemoveWindow("UpgradeTab");
            SP_Game.HUDManager.RemoveWindow("BlueWeaponTab");
            SP_Game.HUDManager.RemoveWindow("ButtonA");
            SP_Game.HUDManager.RemoveWindow("ButtonLB");
            SP_Game.HUDManager.RemoveWindow("ButtonRB");
            SP_Game.HUDManager.RemoveWindow("ButtonBack");
            SP_Game.HUDManager.RemoveWindow("ButtonHelp");
            SP_Game.HUDManager.RemoveWindow("UpArrow");
            SP_Game.HUDManager.RemoveWindow("DownArrow");
            SP_Game.HUDManager.RemoveWindow("Back");

            // Items are destroyed only after the windows that display them are removed.
            for (int i = 0; i < _available_shop_blue_weapons.Count; i++)
            {
                _available_shop_blue_weapons[i].Destroy();
                _available_shop_blue_weapons[i] = null;
            }
            _available_shop_blue_weapons.Clear();
            _available_shop_blue_weapons = null;

            for (int i = 0; i < _available_shop_upgrades.Count; i++)
            {
                _available_shop_upgrades[i].Destroy();
                _available_shop_upgrades[i] = null;
            }
            _available_shop_upgrades.Clear();
            _available_shop_upgrades = null;

            for (int i = 0; i < _available_shop_weapons.Count; i++)
            {
                _available_shop_weapons[i].Destroy();
                _available_shop_weapons[i] = null;
            }
            _available_shop_weapons.Clear();
            _available_shop_weapons = null;

            _selection_sprite = null;
            _current_money_sprite = null;
            _up_arrow = null;
            _down_arrow = null;

            SP_Game.HUDManager.Unload();
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        /// <summary>
        /// Runs each frame while a dialog is open and forces a tab for each intro dialog id.
        /// Intro_Shop_1 shows Weapons, Intro_Shop_2 BlueWeapons and Intro_Shop_3 Upgrades. The
        /// category checks stop SwitchToCategory from resetting the selection to the first row
        /// every frame.
        /// </summary>
        private void UpdateTab()
        {
            //In case of first purchase tuto, force Tuto depending on the dialog displayed
            if (SP_Game.HUDManager.DialogBox.CurrentDialogId == "Intro_Shop_1" || SP_Game.HUDManager.DialogBox.CurrentDialogId == "")
            {
                if(_category != ShopCategory.Weapons)
                {
                    SwitchToCategory(ShopCategory.Weapons);
                }
            }
            else if (SP_Game.HUDManager.DialogBox.CurrentDialogId == "Intro_Shop_2")
            {
                if (_category != ShopCategory.BlueWeapons)
                {
                    SwitchToCategory(ShopCategory.BlueWeapons);
                }
            }
            else if (SP_Game.HUDManager.DialogBox.CurrentDialogId == "Intro_Shop_3")
            {
                if (_category != ShopCategory.Upgrades)
                {
                    SwitchToCategory(ShopCategory.Upgrades);
                }
            }
            // The description panel is refreshed silently every frame the dialog stays open,
            // whatever the dialog id.
            UpdateSelection(false);
        }
    }
}
