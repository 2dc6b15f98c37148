/*
 * Partial screen class that drives the screen's lifecycle and keeps the equipment and upgrade
 * slots in step with the HUD. Initialize loads static content, resets defaults, runs the base
 * setup and, if asked, AddToManagers, which registers objects and then runs CustomInitialize;
 * Activity and Destroy call the base first and the custom hooks after. Each item slot index and
 * each entry of _upgrade_index uses 0 for empty and k for entry k-1 of the available item or
 * upgrade list. In arcade mode those lists are built from a stage shop plus stage unlocks, and
 * RefreshHighlight pulses empty slots while choices remain.
 */
#define WINDOWS_PHONE
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Upgrades;
using System.Diagnostics;

namespace IxnoVik.Screens
{
    public partial class ItemChoiceScreen : Screen
    {
        /// <summary>
        /// Tracks which frame the player has entered, held in _frame_entered. None is 0, so a field
        /// left at its default means no frame is entered.
        /// </summary>
        enum SelectedFrame
        {
            None = 0,
            RT_Frame,
            LT_Frame,
            RB_Frame,
            LB_Frame,
            Build_Frame,
            Upgrade_Frame
        }

        /// <summary>
        /// The four values are numbered 0 to 3 in declaration order, so RoomInfos is the default
        /// for an unset field.
        /// </summary>
        enum InventoryMode
        {
            RoomInfos,
            Equipments,
            Upgrades,
            All,
        }

        /// <summary>
        /// Sizes both upgrade index arrays when an instance is built, and RefreshHighlight loops up
        /// to this value. Raising it after a screen exists would make those loops read past the
        /// arrays, and HUD windows Upgrade0 up to Upgrade{MAX_UPGRADES-1} must exist.
        /// </summary>
        public static int MAX_UPGRADES = 3;
        public static int MAX_ITEMS = 4;
        public static bool START_MUSIC = false;
        public static bool ARCADE_MODE = false;
        public static int BOSS_RUSH_LEVEL = -1;
        /// <summary>
        /// Works out to 5.25 × 1.732 × 0.5, about 4.55.
        /// </summary>
        float HEXA_HEIGHT = 5.25f * (float)Math.Sqrt(3) * 0.5f;
        /// <summary>
        /// PostInitialize sets this and MaxItemXPAllowed again on every Initialize, so a change to
        /// these starting values must be made there too.
        /// </summary>
        public int MaxItems = 4;
        public int MaxItemXPAllowed = 150;
        public float CameraZ = 10f;
        /// <summary>
        /// One entry per upgrade slot: 0 means the slot is empty, and k means
        /// _available_upgrade_list[k-1]; for example, 2 selects the second upgrade.
        /// </summary>
        int[] _upgrade_index = new int[MAX_UPGRADES];
        int[] _previous_upgrade_index = new int[MAX_UPGRADES];

        public ItemChoiceScreen()
            : base("ItemChoiceScreen")
        {
        }

        /// <summary>
        /// Static content is loaded first and the defaults are set before the base setup runs. With
        /// addToManagers false, the caller has to call AddToManagers later or CustomInitialize
        /// never runs.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            PostInitialize();
            base.Initialize(addToManagers);
            if (addToManagers)
            {
                AddToManagers();
            }
        }

        /// <summary>
        /// Objects are added bottom-up first, so CustomInitialize can rely on them being
        /// registered.
        /// </summary>
        public override void AddToManagers()
        {
            AddToManagersBottomUp();
            CustomInitialize();
        }

        /// <summary>
        /// The base update may finish the screen during this frame. The check keeps CustomActivity
        /// from running once that has happened.
        /// </summary>
        public override void Activity(bool firstTimeCalled)
        {
            base.Activity(firstTimeCalled);
            if (!IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }
        }

        /// <summary>
        /// Base cleanup runs first and CustomDestroy second.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            CustomDestroy();
        }

        /// <summary>
        /// Restores the defaults on every Initialize: 4 items, an XP cap of 150, and the camera at
        /// (0, 0, 10).
        /// </summary>
        public virtual void PostInitialize()
        {
            MaxItems = 4;
            MaxItemXPAllowed = 150;
            CameraX = 0f;
            CameraY = 0f;
            CameraZ = 10f;
        }

        /// <summary>
        /// Empty here. It is virtual so a derived screen can register its own objects, which
        /// happens before CustomInitialize.
        /// </summary>
        public virtual void AddToManagersBottomUp()
        {
        }

        /// <summary>
        /// Empty virtual hook that a derived screen may override.
        /// </summary>
        public virtual void ConvertToManuallyUpdated()
        {
        }

        /// <summary>
        /// Static, so it can run before any instance exists. Initialize passes it the instance's
        /// ContentManagerName and it forwards to CustomLoadStaticContent.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            CustomLoadStaticContent(contentManagerName);
        }

        /// <summary>
        /// Returns null for every member name.
        /// </summary>
        object GetMember(string memberName)
        {
            return null;
        }

        /// <summary>
        /// _rb_index follows the same scheme as the upgrade slots: 0 is empty and k maps to
        /// _available_item_list[k-1]. For example, 3 shows and equips the third item. The RB slot
        /// is entry 2 of the chosen list.
        /// </summary>
        public void UpdateRBItemIcon()
        {
            if (_rb_index > 0)
            {
                // Update icon
                SwitchToIcon("RB_Item", "Equipements/Equipments_Sheet");
                // SwitchToIcon puts the sheet texture on the window first, and the UV is then set
                // on the sprite that GetWindow returns by ref, so only the region of the chosen
                // item's Icon is drawn.
                HUD.HUD_Sprite hud_sprite = null;
                SP_Game.HUDManager.GetWindow("RB_Item", ref hud_sprite);
                GenericItem.GetEquipmentUV(_available_item_list[_rb_index - 1].Icon, ref hud_sprite.DrawableBatch.UV);
                // Equip item
                AddItemInChosenList(2, GenericItem.GetCopy(_available_item_list[_rb_index - 1], false));
            }
            else
            {
                // An empty slot gets the empty icon, and the item in chosen entry 2 is removed, so
                // the HUD and the chosen list stay in step.
                SwitchToIcon("RB_Item", "Equipements/Equipment_Empty");
                RemoveItemFromChosenList(2);
            }
        }

        /// <summary>
        /// Same as UpdateRBItemIcon, but for the RT window and chosen list entry 3.
        /// </summary>
        public void UpdateRTItemIcon()
        {
            if (_rt_index > 0)
            {
                // Update icon
                SwitchToIcon("RT_Item", "Equipements/Equipments_Sheet");
                HUD.HUD_Sprite hud_sprite = null;
                SP_Game.HUDManager.GetWindow("RT_Item", ref hud_sprite);
                GenericItem.GetEquipmentUV(_available_item_list[_rt_index - 1].Icon, ref hud_sprite.DrawableBatch.UV);

                // Equip item
                AddItemInChosenList(3, GenericItem.GetCopy(_available_item_list[_rt_index - 1], false));
            }
            else
            {
                SwitchToIcon("RT_Item", "Equipements/Equipment_Empty");
                RemoveItemFromChosenList(3);
            }
        }

        /// <summary>
        /// Only refreshes the slot in _selected_upgrade_slot, which must be 0 to MAX_UPGRADES-1
        /// when this runs. The value -1 that RefreshHighlight treats as no selection would index
        /// outside _upgrade_index.
        /// </summary>
        void UpdateUpgradeIcon()
        {
            if (_upgrade_index[_selected_upgrade_slot] == 0)
            {
                // The window name is built from the slot number, so slot 1 targets the HUD window
                // "Upgrade1".
                SwitchToIcon("Upgrade" + _selected_upgrade_slot, "Upgrades/Upgrade_Empty");
            }
            else
            {
                SwitchToIcon("Upgrade" + _selected_upgrade_slot, "Upgrades/Upgrades_Sheet");

                // Update icon
                HUD.HUD_Sprite hud_sprite = null;
                SP_Game.HUDManager.GetWindow("Upgrade" + _selected_upgrade_slot, ref hud_sprite);
                // An index of 3 in the selected slot picks _available_upgrade_list[2] and copies
                // its icon's UV region onto the slot sprite.
                GenericUpgrade.GetUpgradeUV(_available_upgrade_list[_upgrade_index[_selected_upgrade_slot] - 1].Icon, ref hud_sprite.DrawableBatch.UV);
            }
        }

        /// <summary>
        /// Recomputes the global MONEY_UPGRADE_ON flag from scratch: it is cleared first, then set
        /// if any filled slot holds a MoneyUpgrade. Removing the upgrade therefore turns the flag
        /// off on the next call.
        /// </summary>
        public void UpdateMoneyRewards()
        {
            MoneyUpgrade.MONEY_UPGRADE_ON = false;
            for (int i = 0; i < _upgrade_index.Length; i++)
            {
                if (_upgrade_index[i] > 0)
                {
                    // The slot value k is turned back into list position k-1 before the type test.
                    if (_available_upgrade_list[_upgrade_index[i] - 1] is MoneyUpgrade)
                        MoneyUpgrade.MONEY_UPGRADE_ON = true;
                }
            }
        }

        /// <summary>
        /// Picks the enemy roster for the room in NextRoom and adds one HUD window per enemy type
        /// in the "RoomInfos" group, named Enemy0 upward. _nb_enemy_type always equals the number
        /// of windows a case adds, so a roster change must update both. Any other room name adds
        /// nothing and leaves _nb_enemy_type unchanged.
        /// </summary>
        void FillArcadeModeEnemyList()
        {
            HUD.HUD_Sprite enemy = null;

            switch (GlobalDataClasses.GlobalDatas.Instance.NextRoom)
            {
                case "Stage1Room":
#region Stage01
                    _nb_enemy_type = 7;
                    // Windows are laid out five to a row: x is 0.15, 0.32, 0.49, 0.66 and 0.83,
                    // with y 0.48 for the first row and 0.56 for the second. Enemy5 starts the
                    // second row.
                    enemy = SP_Game.HUDManager.AddWindow("Enemy0", "Enemies/Enemies_Sheet", new Vector2(0.15f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Chase", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy1", "Enemies/Enemies_Sheet", new Vector2(0.32f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Dodge", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy2", "Enemies/Enemies_Sheet", new Vector2(0.49f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Shoot", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy3", "Enemies/Enemies_Sheet", new Vector2(0.66f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Grapin", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy4", "Enemies/Enemies_Sheet", new Vector2(0.83f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Shield", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy5", "Enemies/Enemies_Sheet", new Vector2(0.15f, 0.56f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("MissileLauncher", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy6", "Enemies/Enemies_Sheet", new Vector2(0.32f, 0.56f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("EliteChase", ref enemy.DrawableBatch.UV);
                    break;
#endregion
                case "Stage2Room":
#region Stage02
                    _nb_enemy_type = 7;
                    enemy = SP_Game.HUDManager.AddWindow("Enemy0", "Enemies/Enemies_Sheet", new Vector2(0.15f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Chase", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy1", "Enemies/Enemies_Sheet", new Vector2(0.32f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Dodge", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy2", "Enemies/Enemies_Sheet", new Vector2(0.49f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("ArmoredChase", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy3", "Enemies/Enemies_Sheet", new Vector2(0.66f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Butterfly", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy4", "Enemies/Enemies_Sheet", new Vector2(0.83f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Grapin", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy5", "Enemies/Enemies_Sheet", new Vector2(0.15f, 0.56f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Snake", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy6", "Enemies/Enemies_Sheet", new Vector2(0.32f, 0.56f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("ShootTriple", ref enemy.DrawableBatch.UV);
                    break;
#endregion
                case "Stage3Room":
#region Stage03
                    _nb_enemy_type = 7;
                    enemy = SP_Game.HUDManager.AddWindow("Enemy0", "Enemies/Enemies_Sheet", new Vector2(0.15f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Dodge", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy1", "Enemies/Enemies_Sheet", new Vector2(0.32f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Shoot", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy2", "Enemies/Enemies_Sheet", new Vector2(0.49f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("ArmoredChase", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy3", "Enemies/Enemies_Sheet", new Vector2(0.66f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Quadra", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy4", "Enemies/Enemies_Sheet", new Vector2(0.83f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Shield", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy5", "Enemies/Enemies_Sheet", new Vector2(0.15f, 0.56f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Crawler", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy6", "Enemies/Enemies_Sheet", new Vector2(0.32f, 0.56f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("EliteChase", ref enemy.DrawableBatch.UV);
                    break;
#endregion
                case "Stage4Room":
#region Stage04
                    // This stage adds seven windows, Enemy0 to Enemy6.
                    _nb_enemy_type = 7;
                    enemy = SP_Game.HUDManager.AddWindow("Enemy0", "Enemies/Enemies_Sheet", new Vector2(0.15f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Chase", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy1", "Enemies/Enemies_Sheet", new Vector2(0.32f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("EMP_Disloker", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy2", "Enemies/Enemies_Sheet", new Vector2(0.49f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Disloker", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy3", "Enemies/Enemies_Sheet", new Vector2(0.66f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("MissileLauncher", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy4", "Enemies/Enemies_Sheet", new Vector2(0.83f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Tanker", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy5", "Enemies/Enemies_Sheet", new Vector2(0.15f, 0.56f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Tanker_Shoot", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy6", "Enemies/Enemies_Sheet", new Vector2(0.32f, 0.56f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Pounder", ref enemy.DrawableBatch.UV);
                    break;
#endregion
                case "Stage5Room":
#region Stage05
                    // Six types, so windows Enemy0 to Enemy5.
                    _nb_enemy_type = 6;
                    enemy = SP_Game.HUDManager.AddWindow("Enemy0", "Enemies/Enemies_Sheet", new Vector2(0.15f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("ArmoredChase", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy1", "Enemies/Enemies_Sheet", new Vector2(0.32f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Shoot", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy2", "Enemies/Enemies_Sheet", new Vector2(0.49f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("EMP_Shield", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy3", "Enemies/Enemies_Sheet", new Vector2(0.66f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Quadra", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy4", "Enemies/Enemies_Sheet", new Vector2(0.83f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Twin", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy5", "Enemies/Enemies_Sheet", new Vector2(0.15f, 0.56f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("ShootTriple", ref enemy.DrawableBatch.UV);
                    break;
#endregion
                case "Stage6Room":
#region Stage06
                    // The only roster with eight types. Enemy7 is the third window of the second
                    // row, at x 0.49.
                    _nb_enemy_type = 8;
                    enemy = SP_Game.HUDManager.AddWindow("Enemy0", "Enemies/Enemies_Sheet", new Vector2(0.15f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("ArmoredChase", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy1", "Enemies/Enemies_Sheet", new Vector2(0.32f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Dodge", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy2", "Enemies/Enemies_Sheet", new Vector2(0.49f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("EMP_Disloker", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy3", "Enemies/Enemies_Sheet", new Vector2(0.66f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Twin", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy4", "Enemies/Enemies_Sheet", new Vector2(0.83f, 0.48f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Triangle", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy5", "Enemies/Enemies_Sheet", new Vector2(0.15f, 0.56f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("ShootTriple", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy6", "Enemies/Enemies_Sheet", new Vector2(0.32f, 0.56f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Tanker_Shoot", ref enemy.DrawableBatch.UV);
                    enemy = SP_Game.HUDManager.AddWindow("Enemy7", "Enemies/Enemies_Sheet", new Vector2(0.49f, 0.56f), true, false, "RoomInfos");
                    Entities.Enemies.BaseEnemy.GetEnemiesUV("Crawler", ref enemy.DrawableBatch.UV);
                    break;
#endregion
            }
        }

        /// <summary>
        /// Builds the arcade item and upgrade lists from the shop of the furthest stage the saved
        /// arcade scores reach, then appends the items and upgrades that stage unlocks. Slot
        /// indexes refer to positions in these lists, so the order of the Add calls fixes which
        /// index means which item.
        /// </summary>
        void InitializeArraysForArcade()
        {
            // The chosen arrays come straight from GlobalDatas, not from this screen's own setup.
            _chosen_item_array = GlobalDataClasses.GlobalDatas.Instance.ArcadeChosenItemsArray;
            _chosen_upgrade_array = GlobalDataClasses.GlobalDatas.Instance.ArcadeChosenUpgradesArray;
            Entities.Shop.ShopLists shop_list = null;
            int stage = 1;

            // Stage is 1 plus the highest score index from 1 to 5 whose first score is not
            // negative, and index 0 is never checked. For example, if ArcadeScores[2].Score[0] is
            // 120 and entries 3 to 5 are negative, stage is 3. With no score array at all, stage
            // stays 1. A non-null array needs at least six entries.
            if (GlobalDataClasses.GlobalDatas.Instance.ArcadeDatas.ArcadeScores != null)
            {
                if (GlobalDataClasses.GlobalDatas.Instance.ArcadeDatas.ArcadeScores[5].Score[0] >= 0)
                    stage = 6;
                else if (GlobalDataClasses.GlobalDatas.Instance.ArcadeDatas.ArcadeScores[4].Score[0] >= 0)
                    stage = 5;
                else if (GlobalDataClasses.GlobalDatas.Instance.ArcadeDatas.ArcadeScores[3].Score[0] >= 0)
                    stage = 4;
                else if (GlobalDataClasses.GlobalDatas.Instance.ArcadeDatas.ArcadeScores[2].Score[0] >= 0)
                    stage = 3;
                else if (GlobalDataClasses.GlobalDatas.Instance.ArcadeDatas.ArcadeScores[1].Score[0] >= 0)
                    stage = 2;
            }

            // The shop type is found by name. A type
            // "IxnoVik.Entities.Shop.Stage{stage}ScreenShop" must exist for every stage from 1 to
            // 6. If it is missing, Type.GetType returns null and CreateInstance throws.
            shop_list = (Entities.Shop.ShopLists)System.Activator.CreateInstance(Type.GetType("IxnoVik.Entities.Shop.Stage" + stage + "ScreenShop"),
                                                                                 FlatRedBallServices.GlobalContentManager);

            // 20 is only the starting capacity; the lists grow if the shop and unlocks add more.
            _available_item_list = new List<GenericItem>(20);

            for (int i = 0; i < shop_list.ShopWeapons.Count; i++)
            {
                _available_item_list.Add(shop_list.ShopWeapons[i]);
            }

            _available_upgrade_list = new List<GenericUpgrade>(20);

            for (int i = 0; i < shop_list.ShopUpgrades.Count; i++)
            {
                _available_upgrade_list.Add(shop_list.ShopUpgrades[i]);
            }

            // BigShootUpgrade is added at every stage, straight after the shop's upgrades.
            _available_upgrade_list.Add(new BigShootUpgrade(FlatRedBallServices.GlobalContentManager));

            // The unlocks add up. At stage 4, for example, upgrades gain Turret and FreeItem after
            // BigShoot, and items gain EmpBomb, MultiShoot and TripleShoot after the shop weapons.
            if (stage > 1)
            {
                _available_upgrade_list.Add(new TurretUpgrade(FlatRedBallServices.GlobalContentManager));
                _available_item_list.Add(new EmpBombItem(FlatRedBallServices.GlobalContentManager));
            }

            if (stage > 2)
            {
                _available_item_list.Add(new MultiShootItem(FlatRedBallServices.GlobalContentManager));
            }

            if (stage > 3)
            {
                _available_upgrade_list.Add(new FreeItemUpgrade(FlatRedBallServices.GlobalContentManager));
                _available_item_list.Add(new TripleShoot(FlatRedBallServices.GlobalContentManager));
            }

            if (stage > 4)
            {
                _available_upgrade_list.Add(new CircleAttackUpgrade(FlatRedBallServices.GlobalContentManager));
                _available_item_list.Add(new SlowZoneItem(FlatRedBallServices.GlobalContentManager));
            }

            if (stage > 5)
            {
                _available_upgrade_list.Add(new DronesUpgrade(FlatRedBallServices.GlobalContentManager));
                _available_item_list.Add(new BombItem(FlatRedBallServices.GlobalContentManager));
            } 
        }

        /// <summary>
        /// Sets Pulsation to 3 on empty slots to invite a choice and to 0 everywhere else. Item
        /// slots and upgrade slots are handled separately: each group pulses only while its list
        /// holds more entries than its filled slots, no item frame is entered and no upgrade slot
        /// is selected.
        /// </summary>
        void RefreshHighlight()
        {
            HUD.HUD_Sprite hud_sprite = null;

            // Counts the four filled item slots, using the same 0-means-empty rule as the
            // Update*ItemIcon methods.
            int nb_item = 0;

            if (_lb_index > 0)
                ++nb_item;
            if (_lt_index > 0)
                ++nb_item;
            if (_rb_index > 0)
                ++nb_item;
            if (_rt_index > 0)
                ++nb_item;

            // For example, with 5 available items and LB and RT filled, nb_item is 2 and 5 > 2, so
            // RB and LT pulse while LB and RT are set to 0. Once every item is equipped, or the
            // list is no larger than the filled count, all four stop.
            if (_available_item_list.Count > nb_item && _frame_entered != SelectedFrame.LB_Frame && _frame_entered != SelectedFrame.RB_Frame &&
                _frame_entered != SelectedFrame.LT_Frame && _frame_entered != SelectedFrame.RT_Frame && _selected_upgrade_slot == -1)
            {
                SP_Game.HUDManager.GetWindow("LB_Item", ref hud_sprite);
                // Inside this branch the outer condition has already excluded every item frame, so
                // the result depends only on whether the slot is empty.
                hud_sprite.Pulsation = _lb_index <= 0 && _frame_entered != SelectedFrame.LB_Frame ? hud_sprite.Pulsation = 3 : hud_sprite.Pulsation = 0;

                SP_Game.HUDManager.GetWindow("RB_Item", ref hud_sprite);
                hud_sprite.Pulsation = _rb_index <= 0 && _frame_entered != SelectedFrame.RB_Frame ? hud_sprite.Pulsation = 3 : hud_sprite.Pulsation = 0;

                SP_Game.HUDManager.GetWindow("LT_Item", ref hud_sprite);
                hud_sprite.Pulsation = _lt_index <= 0 && _frame_entered != SelectedFrame.LT_Frame ? hud_sprite.Pulsation = 3 : hud_sprite.Pulsation = 0;

                SP_Game.HUDManager.GetWindow("RT_Item", ref hud_sprite);
                hud_sprite.Pulsation = _rt_index <= 0 && _frame_entered != SelectedFrame.RT_Frame ? hud_sprite.Pulsation = 3 : hud_sprite.Pulsation = 0;
            }
            else
            {
                // Entering any item frame or selecting an upgrade slot stops all item pulsing, so
                // only the active choice stands out.
                SP_Game.HUDManager.GetWindow("LB_Item", ref hud_sprite);
                hud_sprite.Pulsation = 0;
                SP_Game.HUDManager.GetWindow("RB_Item", ref hud_sprite);
                hud_sprite.Pulsation = 0;
                SP_Game.HUDManager.GetWindow("LT_Item", ref hud_sprite);
                hud_sprite.Pulsation = 0;
                SP_Game.HUDManager.GetWindow("RT_Item", ref hud_sprite);
                hud_sprite.Pulsation = 0;
            }


            int nb_upgrade = 0;
            // This counts filled upgrade slots.
            for (int i = 0; i < MAX_UPGRADES; i++)
            {
                if(_upgrade_index[i] > 0)
                    ++nb_upgrade;
            }

            // Uses the same gate as the item slots, but compares the upgrade list size with the
            // filled upgrade slots. For example, with 4 upgrades available and 1 of 3 slots
            // filled, the two empty slots pulse.
            if (_available_upgrade_list.Count > nb_upgrade && _frame_entered != SelectedFrame.LB_Frame && _frame_entered != SelectedFrame.RB_Frame &&
                _frame_entered != SelectedFrame.LT_Frame && _frame_entered != SelectedFrame.RT_Frame && _selected_upgrade_slot == -1)
            {
                for (int i = 0; i < MAX_UPGRADES; i++)
                {
                    SP_Game.HUDManager.GetWindow("Upgrade" + i, ref hud_sprite);
                    // _selected_upgrade_slot is -1 in this branch, so the slot test always passes
                    // and emptiness alone decides the pulse.
                    hud_sprite.Pulsation = _upgrade_index[i] <= 0 && _selected_upgrade_slot != i ? hud_sprite.Pulsation = 3 : hud_sprite.Pulsation = 0;
                }
            }
            else
            {
                // Clears every upgrade slot's pulse whenever the gate fails, so no slot stays
                // highlighted from an earlier call.
                for (int i = 0; i < MAX_UPGRADES; i++)
                {
                    SP_Game.HUDManager.GetWindow("Upgrade" + i, ref hud_sprite);
                    hud_sprite.Pulsation = 0;
                }
            }
        }
    }
}
