/*
 * Builds the whole heads-up display for a pre-battle build screen by preloading sprite sheets and
 * then creating named windows through SP_Game.HUDManager. These windows are lives, upgrade and
 * equipment slots, an item description panel, upgrade and equipment inventories, room objectives
 * and enemy icons, and help, start and back buttons. Many windows are attached to a parent by
 * passing its name as the last argument, and each such parent is created earlier in the method, so
 * the creation order matters. Layout branches on BOSS_RUSH_LEVEL, ARCADE_MODE, the next game mode
 * and whether mouse/keyboard control is active. Besides the display, the method writes
 * _nb_enemy_type, _cursor and _gear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.HUD;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using FlatRedBall.Math;
using IxnoVik.Entities.ItemManagement;
using FlatRedBall.Graphics;
using IxnoVik.Entities.Enemies;

using FlatRedBall.Utilities;
using IxnoVik.Entities.WaveManagement;

namespace IxnoVik.Screens
{
    public partial class ItemChoiceScreen
    {
        #region Load / Close
        /// <summary>
        /// Reads _room, _available_upgrade_list, _available_item_list and the current global data,
        /// so they must already be filled when this runs. It creates everything in a single pass
        /// with no clean-up, so calling it twice would add every window name again.
        /// </summary>
        private void LoadHUD()
        {
            //On pre-load les textures qui sont utilisées indépendamment pour les boutons
            SP_Game.HUDManager.LoadTexture("Equipements/Equipment_Empty");
            // Equipment_Empty and these sheets are loaded up front, before any window draws a cell
            // from them through a source rectangle or a UV lookup.
            SP_Game.HUDManager.LoadTexture("Equipements/Equipments_Sheet");
            SP_Game.HUDManager.LoadTexture("Upgrades/Upgrade_Empty");
            SP_Game.HUDManager.LoadTexture("Upgrades/Upgrades_Sheet");
            SP_Game.HUDManager.LoadTexture("Buttons/Buttons_Sheet");
            SP_Game.HUDManager.LoadTexture("Ranks/Ranks_Sheet");
            SP_Game.HUDManager.LoadTexture("Menus/Build_Sheet");
            SP_Game.HUDManager.LoadTexture("Menus/Frame_Item_Description");
            SP_Game.HUDManager.LoadTexture("Arrows/Arrow_Left");
            SP_Game.HUDManager.LoadTexture("Icons/Icons_Sheet");
            SP_Game.HUDManager.LoadTexture("Menus/Score_Line");
            SP_Game.HUDManager.LoadTexture("Enemies/Enemies_Sheet");

            // The same two locals, sprite and w, are reused for every window; each one only holds
            // the window just created, while it is being configured.
            HUD_Sprite sprite = null;
            int i;

            #region Life Icons

            // A negative BOSS_RUSH_LEVEL means the normal life counters are used; otherwise the
            // separate BR_MaxLives and BR_NbLives pair is used. Both branches build the same row
            // of icons.
            if (BOSS_RUSH_LEVEL < 0)
            {
                // The loop runs from the highest index down to 0, making one icon per maximum
                // life. For example, MaxLives 5 gives icons Life4 to Life0, with x positions from
                // 0.05 + 4 × 0.021 = 0.134 down to 0.05.
                for (i = (GlobalDatas.Instance.CurrentDatas.MaxLives -1); i >= 0; i--) //Currents Lifes
                {
                    // Inside this branch BOSS_RUSH_LEVEL is negative, so the fifth argument
                    // reduces to !ARCADE_MODE.
                    sprite = SP_Game.HUDManager.AddWindow("Life" + i, "Icons/Icons_Sheet", new Rectangle(35, 0, 35, 35), new Vector2(0.05f + i * 0.021f, 0.07f), (!ARCADE_MODE || (BOSS_RUSH_LEVEL >= 0)),false);
                    // Slots at or above the current life count are switched to another 35-pixel
                    // cell of the icon sheet. With MaxLives 5 and NbLives 3, Life4 and Life3 move
                    // UV.X from 35 to 70, while Life0 to Life2 keep the first cell.
                    if (i >= GlobalDatas.Instance.CurrentDatas.NbLives)
                    {
                        sprite.DrawableBatch.UV.X = 70;
                    }
                    // Each icon's depth is raised by its index, so the icons overlap in a fixed
                    // order where they touch.
                    sprite.Depth += i;
                }
            }
            else
            {
                for (i = (GlobalDatas.Instance.CurrentDatas.BR_MaxLives - 1); i >= 0; i--) //Currents Lifes
                {
                    // Here BOSS_RUSH_LEVEL is 0 or more, so the fifth argument is always true.
                    sprite = SP_Game.HUDManager.AddWindow("Life" + i, "Icons/Icons_Sheet", new Rectangle(35, 0, 35, 35), new Vector2(0.05f + i * 0.021f, 0.07f), (!ARCADE_MODE || (BOSS_RUSH_LEVEL >= 0)),false);
                    if (i >= GlobalDatas.Instance.CurrentDatas.BR_NbLives)
                    {
                        sprite.DrawableBatch.UV.X = 70;
                    }
                    sprite.Depth += i;
                }
            }
            #endregion

            HUD_Sprite w;

            #region Upgrades

            //Titre des upgrades équipés
            w = SP_Game.HUDManager.AddWindow("Upgrades", "Menus/Build_Sheet", new Rectangle(448, 696, 356, 141), new Vector2(0.5f, 0.15f), true, false);
            // Text positions look relative to the window: 0.5 centres the title horizontally near
            // the top of the frame.
            w.TextPosition = new Vector2(0.5f, 0.165f);
            w.SetTextColor(76, 0, 0);
            w.SetText(Locales.Strings.UpgradesTitle);
            w.Depth += 10;
            w.TextCentered = true;

            //On créé les frames d'upgrades
            SP_Game.HUDManager.AddWindow("Upgrade0", "Upgrades/Upgrade_Empty", new Vector2(0.222f, 0.665f), true, false, "Upgrades");
            SP_Game.HUDManager.AddWindow("Upgrade1", "Upgrades/Upgrade_Empty", new Vector2(0.510f, 0.665f), true, false, "Upgrades");
            SP_Game.HUDManager.AddWindow("Upgrade2", "Upgrades/Upgrade_Empty", new Vector2(0.79f, 0.665f), true, false, "Upgrades");
            #endregion

            #region Items

            // With a gamepad, each of the four equipment slots gets a shoulder or trigger button
            // icon attached to it as a child. With mouse/keyboard, free-standing text labels show
            // the bound key names instead.
            if (!SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                //On créé les frames d'items + boutons détachés des slots
                SP_Game.HUDManager.AddWindow("LB_Item", "Equipements/Equipment_Empty", new Vector2(0.44f, 0.564f), true, false);
                // The child offsets such as (-0.2, 1.2) lie outside 0–1, so the icon sits beyond a
                // corner of its LB_Item parent rather than over it.
                w = SP_Game.HUDManager.AddWindow("LB_Button", "Buttons/Buttons_Sheet", new Rectangle(79, 42, 32, 32), new Vector2(-0.2f, 1.2f), true, false, "LB_Item");
                w.Scale = new Vector2(1.2f);

                SP_Game.HUDManager.AddWindow("LT_Item", "Equipements/Equipment_Empty", new Vector2(0.44f, 0.438f), true, false);
                w = SP_Game.HUDManager.AddWindow("LT_Button", "Buttons/Buttons_Sheet", new Rectangle(116, 42, 32, 32), new Vector2(-0.2f, -0.2f), true, false, "LT_Item");
                w.Scale = new Vector2(1.2f);

                SP_Game.HUDManager.AddWindow("RB_Item", "Equipements/Equipment_Empty", new Vector2(0.56f, 0.564f), true, false);
                w = SP_Game.HUDManager.AddWindow("RB_Button", "Buttons/Buttons_Sheet", new Rectangle(153, 0, 32, 32), new Vector2(1.2f, 1.2f), true, false, "RB_Item");
                w.Scale = new Vector2(1.2f);

                SP_Game.HUDManager.AddWindow("RT_Item", "Equipements/Equipment_Empty", new Vector2(0.56f, 0.438f), true, false);
                w = SP_Game.HUDManager.AddWindow("RT_Button", "Buttons/Buttons_Sheet", new Rectangle(153, 42, 32, 32), new Vector2(1.2f, -0.2f), true, false, "RT_Item");
                w.Scale = new Vector2(1.2f);
            }
            else
            {
                // The four slots are placed exactly as in the gamepad branch, on a 2×2 grid at x
                // 0.44/0.56 and y 0.438/0.564, so only the button labels differ between the
                // layouts.
                SP_Game.HUDManager.AddWindow("LB_Item", "Equipements/Equipment_Empty", new Vector2(0.44f, 0.564f), true, false);
                SP_Game.HUDManager.AddWindow("LT_Item", "Equipements/Equipment_Empty", new Vector2(0.44f, 0.438f), true, false);
                SP_Game.HUDManager.AddWindow("RB_Item", "Equipements/Equipment_Empty", new Vector2(0.56f, 0.564f), true, false);
                SP_Game.HUDManager.AddWindow("RT_Item", "Equipements/Equipment_Empty", new Vector2(0.56f, 0.438f), true, false);

                // The empty texture name makes this a text-only window. Its label is the key bound
                // to Weapon1, so LB, LT, RB and RT map in order to Weapon1 to Weapon4.
                w = SP_Game.HUDManager.AddWindow("LB_Button", "", new Vector2(0.4f, 0.65f), true, false);
                w.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon1));
                w.TextColor = Color.White;
                w.TextCentered = true;
                // MAX_SCALE is reused for the text scale here and for the gear sprite's scale at
                // the end of the method.
                w.TextScale = MAX_SCALE;
                w.Stroke = true;

                w = SP_Game.HUDManager.AddWindow("LT_Button", "", new Vector2(0.4f, 0.35f), true, false);
                w.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon2));
                w.TextColor = Color.White;
                w.TextCentered = true;
                w.TextScale = MAX_SCALE;
                w.Stroke = true;

                w = SP_Game.HUDManager.AddWindow("RB_Button", "", new Vector2(0.6f, 0.65f), true, false);
                w.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon3));
                w.TextColor = Color.White;
                w.TextCentered = true;
                w.TextScale = MAX_SCALE;
                w.Stroke = true;

                w = SP_Game.HUDManager.AddWindow("RT_Button", "", new Vector2(0.6f, 0.35f), true, false);
                w.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon4));
                w.TextColor = Color.White;
                w.TextCentered = true;
                w.TextScale = MAX_SCALE;
                w.Stroke = true;

            }
            //Fenêtre de placement des items + numeros
            w = SP_Game.HUDManager.AddWindow("Build_Order", "Menus/Build_Sheet", new Rectangle(0, 665, 448, 163), new Vector2(0.5f, 0.85f), true, false);
            w.SetTextColor(76, 0, 0);
            w.TextPosition = new Vector2(0.485f, 0.11f);
            w.SetText(Locales.Strings.OrderTitle);
            w.Depth += 10;
            w.TextCentered = true;

            //On créé les frames d'items + boutons détachés des slots
            w = SP_Game.HUDManager.AddWindow("Item0", "Equipements/Equipment_Empty_Desc", new Vector2(0.225f, 0.47f), true, false, "Build_Order");
            w.Scale = new Vector2(0.6f);
            w = SP_Game.HUDManager.AddWindow("Item1", "Equipements/Equipment_Empty_Desc", new Vector2(0.400f, 0.47f), true, false, "Build_Order");
            w.Scale = new Vector2(0.6f);
            w = SP_Game.HUDManager.AddWindow("Item2", "Equipements/Equipment_Empty_Desc", new Vector2(0.57f, 0.47f), true, false, "Build_Order");
            w.Scale = new Vector2(0.6f);
            w = SP_Game.HUDManager.AddWindow("Item3", "Equipements/Equipment_Empty_Desc", new Vector2(0.747f, 0.47f), true, false, "Build_Order");
            w.Scale = new Vector2(0.6f);

            //Fenêtre de description
            w = SP_Game.HUDManager.AddWindow("Item_Description", "Menus/Frame_Item_Description", new Vector2(0.8f, 0.3f), false, true);
            w.TextPosition = new Vector2(0.5f, 0.0425f);
            w.TextCentered = true;
            w.SetTextColor(255, 255, 255);
            w.SetText(Locales.Strings.ItemDescTitle);
            // The +20 depth is larger than the +10 given to other titled frames, giving this panel
            // its own draw order relative to them.
            w.Depth += 20;

            //Description
            w = SP_Game.HUDManager.AddWindow("Required_Equip_Title", "", new Vector2(0.08f, 0.705f), false, false, "Item_Description");
            w.SetTextColor(128, 128, 128);
            w.SetText(Locales.Strings.Upgrade_RequiredEquipment);
            w = SP_Game.HUDManager.AddWindow("Required_Equip", "", new Vector2(0.08f, 0.750f), false, false, "Item_Description");
            w.SetTextColor(255, 90, 90);

            // The icon placeholder uses the larger "_Desc" variant of the empty equipment texture,
            // the same one used by the four order slots.
            w = SP_Game.HUDManager.AddWindow("Item_Icon", "Equipements/Equipment_Empty_Desc", new Vector2(0.5f, 0.25f), true, false, "Item_Description");

            //Description de l'item
            w = SP_Game.HUDManager.AddWindow("Description_Title", "", new Vector2(0.08f, 0.350f), true, false, "Item_Description");
            w.SetTextColor(255, 255, 255);
            // A font size of 12 makes the title stand out against the grey body text below it.
            w.TextFontSize = 12;
            w = SP_Game.HUDManager.AddWindow("Description_Text", "", new Vector2(0.08f, 0.45f), true, false, "Item_Description");
            w.SetTextColor(128, 128, 128);

            //fleche 
            w = SP_Game.HUDManager.AddWindow("Item_Arrow_Left", "Arrows/Arrow_Left", new Vector2(0.0f, 0.5f), false, false, "LB_Item");
            w.AddScalePulsation(0.5f, 0.95f, 1.05f, true);
            w = SP_Game.HUDManager.AddWindow("Item_Arrow_Right", "Arrows/Arrow_Left", new Vector2(1.0f, 0.5f), false, false, "LB_Item");
            w.AddScalePulsation(0.5f, 0.95f, 1.05f, true);
            // A rotation of π radians turns the shared left-pointing texture by 180 degrees, so
            // this copy points right.
            w.DrawableBatch.RotationZ = (float)Math.PI;

            #endregion
            #region Information Générales (argent, boutons)

            //Argent
            HUD_Sprite sprite_Money = SP_Game.HUDManager.AddWindow("Money", "Icons/Icons_Sheet", new Rectangle(29, 70, 30, 30), new Vector2(0.05f, 0.13f), !ARCADE_MODE, false);
            sprite_Money.SetTextColor(255, 255, 255);
            sprite_Money.TextPosition = new Vector2(1.1f, 0.12f);
            sprite_Money.SetText(" x " + GlobalDatas.Instance.CurrentDatas.Money);
            sprite_Money.Visible = false;

            // The start frame and the two inventory frames below all use a 289×283 cell and the
            // same centre (0.8, 0.75), so they occupy one spot on screen.
            w = SP_Game.HUDManager.AddWindow("StartBattle", "Menus/Build_Sheet", new Rectangle(302, 0, 289, 283), new Vector2(0.8f, 0.75f), true, false);
            w.TextPosition = new Vector2(0.5f, 0.2f);
            w.SetTextColor(255, 255, 255);
            w.SetText(Locales.Strings.Build_StartBattle);
            w.TextCentered = true;
            w.Stroke = true;
            w.TextFontSize = 12;
            // TextCentered is assigned a second time here with the same value, so it has no
            // further effect.
            w.TextCentered = true;

            #endregion
            #region Inventaire ---------------------------------------------------------------------------------------

            // This frame is created with its first flag false and acts as the parent of every
            // InventoryUpgrade child built below.
            w = SP_Game.HUDManager.AddWindow("InventoryUpgrade", "Menus/Build_Sheet", new Rectangle(0, 0, 289, 283), new Vector2(0.8f, 0.75f), false, false);
            w.SetTextColor(255, 255, 255);
            w.TextPosition = new Vector2(0.5f, 0.055f);
            w.SetText(Locales.Strings.Inventory_Upgrades);
            w.TextCentered = true;

            int j;

            // Available upgrades are laid out five per row: i % 5 is the column and i / 5 the row.
            // For example, i = 7 gives column 2, row 1, which is position (0.165 + 2 × 0.17275,
            // 0.26 + 0.18) = (0.5105, 0.44).
            for (i = 0; i < _available_upgrade_list.Count; i++)
            {
                // j is only a copy of i, so each window name uses the upgrade's index in
                // _available_upgrade_list.
                j = (i);
                w = SP_Game.HUDManager.AddWindow("InventoryUpgrade" + j, "Upgrades/Upgrades_Sheet", new Vector2(0.165f + 0.17275f * (i % 5), 0.26f + 0.18f * (i / 5)), false, false, "InventoryUpgrade");
                // The icon cell is written through ref straight into the window's UV, overriding
                // the sheet's default source area.
                GenericUpgrade.GetUpgradeUV(_available_upgrade_list[i].Icon, ref w.DrawableBatch.UV);
                w.Scale = new Vector2(0.8f);
                w.Depth -= 10;
            }

            //Dessin des upgrades équipés
            for (i = 0; i < MAX_UPGRADES; i++)
            {
                w = SP_Game.HUDManager.AddWindow("EquipedUpgrade" + i, "Menus/Build_Sheet", new Rectangle(726, 596, 80, 80), new Vector2(0.5f, 0.5f), false, false);
                w.Depth -= 25;
            }
            w = SP_Game.HUDManager.AddWindow("InventoryEquipment", "Menus/Build_Sheet", new Rectangle(0, 283, 289, 283), new Vector2(0.8f, 0.75f), false, false);
            w.SetTextColor(255, 255, 255);
            w.TextPosition = new Vector2(0.5f, 0.055f);
            w.SetText(Locales.Strings.Inventory_Equipment);
            w.TextCentered = true;
            w.Depth += 10;

            // k and l are separate running counters, one for each of the two equipment grids, so
            // items keep contiguous positions within their own grid.
            int k = 0, l = 0;
            //Dessin des items diponibles et équipés
            for (i = 0; i < _available_item_list.Count; i++)
            {
                j = (i);
                // Items with a positive Cooldown fill the grid starting at y 0.635; all others,
                // including zero or negative cooldowns, fill the grid starting at y 0.2365. The
                // window name still uses the list index. For example, cooldowns [0, 5, 0] give
                // InventoryItem0 at l = 0, InventoryItem1 at k = 0 in the lower grid, and
                // InventoryItem2 at l = 1.
                if (_available_item_list[i].Cooldown > 0 )
                {
                    w = SP_Game.HUDManager.AddWindow("InventoryItem" + j, "Equipements/Equipments_Sheet", new Vector2(0.165f + 0.1727f * (k % 5), 0.635f + 0.18f * (k/ 5)), false, false, "InventoryEquipment");
                    GenericItem.GetEquipmentUV(_available_item_list[i].Icon, ref w.DrawableBatch.UV);
                    k++;
                }
                else
                {
                    w = SP_Game.HUDManager.AddWindow("InventoryItem" + j, "Equipements/Equipments_Sheet", new Vector2(0.161f + 0.1727f * (l % 5), 0.2365f + 0.1785f * (l / 5)), false, false, "InventoryEquipment");
                    GenericItem.GetEquipmentUV(_available_item_list[i].Icon, ref w.DrawableBatch.UV);
                    l++;
                }
                // Scale and depth are applied after the branch, so both grids get the same size
                // and draw order.
                w.Scale = new Vector2(0.6f);
                w.Depth -= 10;
            }
            // As with the upgrades, MAX_ITEMS equipped-item markers start stacked at the centre,
            // using the same Build_Sheet cell and depth offset.
            for (i = 0; i < MAX_ITEMS; i++)
            {
                j = (i);
                w = SP_Game.HUDManager.AddWindow("EquipedItem" + j, "Menus/Build_Sheet", new Rectangle(726, 596, 80, 80), new Vector2(0.5f, 0.5f), false, false);
                w.Depth -= 25;
            }
            #endregion ---------------------------------------------------------------------------------------

            #region Salle + Objectifs + Ennemis

            // "RoomInfos" is the parent of the objective text, the objective icon and all enemy
            // icons below.
            w = SP_Game.HUDManager.AddWindow("RoomInfos", "Menus/Build_Sheet", new Rectangle(598, 0, 289, 596), new Vector2(0.2f, 0.6f), true, false);
            w.SetTextColor(255, 255, 255);
            w.TextPosition = new Vector2(0.5f, 0.026f);
            w.SetText(Locales.Strings.RoomInfosTitle);
            w.Depth += 20;
            w.TextCentered = true;

            #region Objectifs
            w = SP_Game.HUDManager.AddWindow("Objectives", "", new Vector2(0.127f, 0.09f), true, false, "RoomInfos");
            w.SetTextColor(255, 255, 255);
            w.Depth -= 10;
            // sourceRec starts as the default zero-sized rectangle and keeps that value if
            // NextGameMode matches no case and boss rush is off.
            Rectangle sourceRec = new Rectangle();
            // Each mode sets a title plus objective text and picks an icon cell. Arcade, NoobRoom
            // and Survival share cell (70, 35), Attack uses (35, 35), Defense uses (0, 35), and
            // every boss mode uses the 40-wide cell at (108, 35).
            switch (GlobalDatas.Instance.NextGameMode) {
                case GameMode.Arcade:
                    w.SetText(Locales.Strings.ArcadeTitle + "\n\n" + Locales.Strings.Objective_Arcade);
                    sourceRec = new Rectangle(70, 35, 35, 35);
                    break;
                case GameMode.NoobRoom:
                    w.SetText(Locales.Strings.SurviveTitle + "\n\n" + Locales.Strings.Objective_Survival);
                    sourceRec = new Rectangle(70, 35, 35, 35);
                    break;
                case GameMode.Survival:
                    w.SetText(Locales.Strings.SurviveTitle + "\n\n" + Locales.Strings.Objective_Survival);
                    sourceRec = new Rectangle(70, 35, 35, 35);
                    break;
                case GameMode.Attack:
                    // The objective string takes a count. For example, three entries in
                    // _room.ObjectToDestroyList are formatted into its {0} placeholder as 3.
                    w.SetText(Locales.Strings.AttackTitle + "\n\n" + String.Format( Locales.Strings.AttackObjective , _room.ObjectToDestroyList.Count));
                    sourceRec = new Rectangle(35, 35, 35, 35);
                    break;
                case GameMode.Defense:
                    w.SetText(Locales.Strings.DefendTitle + "\n\n" + String.Format(Locales.Strings.Objective_Defend, _room.ObjectToDefendList.Count));
                    sourceRec = new Rectangle(0, 35, 35, 35);
                    break;
                case GameMode.FPPBoss:
                    w.SetText(Locales.Strings.BossTitle + "\n\n" + Locales.Strings.FPPBossObjective );
                    sourceRec = new Rectangle(108, 35, 40, 35);
                    break;
                case GameMode.JungleBoss:
                    w.SetText(Locales.Strings.BossTitle + "\n\n" + Locales.Strings.FPPBossObjective);
                    sourceRec = new Rectangle(108, 35, 40, 35);
                    break;
                case GameMode.VolcanoBoss:
                    w.SetText(Locales.Strings.BossTitle + "\n\n" + Locales.Strings.FPPBossObjective);
                    sourceRec = new Rectangle(108, 35, 40, 35);
                    break;
                case GameMode.IceBoss:
                    w.SetText(Locales.Strings.BossTitle + "\n\n" + Locales.Strings.FPPBossObjective);
                    sourceRec = new Rectangle(108, 35, 40, 35);
                    break;
                case GameMode.JunkBoss:
                    w.SetText(Locales.Strings.BossTitle + "\n\n" + Locales.Strings.FPPBossObjective);
                    sourceRec = new Rectangle(108, 35, 40, 35);
                    break;
                case GameMode.QuanticBoss:
                    w.SetText(Locales.Strings.BossTitle + "\n\n" + Locales.Strings.FPPBossObjective);
                    sourceRec = new Rectangle(108, 35, 40, 35);
                    break;
            }
            // This check runs after the switch, so boss rush replaces whatever text and icon the
            // game mode chose.
            if (BOSS_RUSH_LEVEL >= 0)
            {
                w.SetText(Locales.Strings.BossRushMode + "\n\n" + Locales.Strings.BossRush_Desc);
                sourceRec = new Rectangle(108, 35, 40, 35);
            }
            w = SP_Game.HUDManager.AddWindow("ObjectiveIcon", "Icons/Icons_Sheet", sourceRec, new Vector2(0.815f, 0.115f), true, false, "RoomInfos");
            #endregion

            #region Ennemis
            w = SP_Game.HUDManager.AddWindow("Enemies", "", new Vector2(0.13f, 0.381f), true, false, "RoomInfos");
            w.SetTextColor(255, 255, 255);
            w.Depth -= 10;
            w.SetText(Locales.Strings.EnemiesTitle);
            // Contains on RoomName is a case-sensitive ordinal match, so only names containing
            // "Boss" exactly take this path and show a single generic boss icon.
            if (_room.RoomName.Contains("Boss"))
            {
                // The window is named from _nb_enemy_type before it is incremented, so on a fresh
                // count it is "Enemy0".
                w = SP_Game.HUDManager.AddWindow("Enemy" + _nb_enemy_type, "Enemies/Enemies_Sheet", new Vector2(0.15f, 0.480f), true, false, "RoomInfos");
                BaseEnemy.GetEnemiesUV("Boss", ref w.DrawableBatch.UV);
                _nb_enemy_type++;
            }
            else
            {
                //Affichage différent si le mode est Arcade
                if (ARCADE_MODE)
                {
                    // Arcade rooms skip the wave scan, and the enemy icons are built by that
                    // method instead.
                    FillArcadeModeEnemyList();
                }
                else
                {
                    //Fonctionnement normal
                    List<String> enemies = new List<string>();
                    // Each wave's EnemyType is added once, on first sight, so repeated types
                    // collapse. Event, Energy and PowerUp entries are left out, and _nb_enemy_type
                    // counts the distinct types kept.
                    for (i = 0; i < _room.Waves.Count; i++)
                    {
                        bool already_encountered = false;
                        for (j = 0; j < enemies.Count; j++)
                        {
                            if (_room.Waves[i].EnemyType == enemies[j])
                            {
                                already_encountered = true;
                                break;
                            }
                        }

                        if (!already_encountered && _room.Waves[i].EnemyType != "Event_AirStrike" && _room.Waves[i].EnemyType != "Event_Shield" 
                            && _room.Waves[i].EnemyType != "Event_Night" && _room.Waves[i].EnemyType != "Event_Alert" 
                            && _room.Waves[i].EnemyType != "Energy" && _room.Waves[i].EnemyType != "PowerUp")
                        {
                            enemies.Add(_room.Waves[i].EnemyType);
                            _nb_enemy_type++;
                        }
                    }

                    for (i = 0; i < enemies.Count; i++)
                    {
                        // Masking happens after the duplicates are removed, so two different
                        // unseen types both become "Unknown" and show as two identical icons.
                        if (!GlobalDatas.Instance.CurrentDatas.EncounteredEnemies.Contains(enemies[i]))
                        {
                            enemies[i] = "Unknown";
                        }
                    }

                    //On trie le tableau en fonction de valeurs d'énergie
                    bool bSort = true;
                    string temp = "";
                    do
                    {
                        bSort = true;
                        for (j = 0; j < enemies.Count - 1; j++)
                        {
                            // The comparison is strict, so entries with equal energy values never
                            // swap and keep their wave order. "Unknown" entries are also passed to
                            // GetEnergyValueFromName.
                            if (BaseEnemy.GetEnergyValueFromName(enemies[j]) > BaseEnemy.GetEnergyValueFromName(enemies[j + 1]))
                            {
                                temp = enemies[j];
                                enemies[j] = enemies[j + 1];
                                enemies[j + 1] = temp;
                                bSort = false;
                            }
                        }
                    } while (!bSort);

                    // Icons are laid out five per row using the sorted index, 0.17 apart
                    // horizontally and 0.08 apart vertically. For example, i = 6 gives column 1,
                    // row 1, at (0.32, 0.56).
                    for (i = 0; i < enemies.Count; i++)
                    {
                        w = SP_Game.HUDManager.AddWindow("Enemy" + i, "Enemies/Enemies_Sheet", new Vector2(0.15f + 0.17f * (i % 5), 0.480f + 0.08f * (i / 5)), true, false, "RoomInfos");
                        BaseEnemy.GetEnemiesUV(enemies[i], ref w.DrawableBatch.UV);
                    }
                }
            }
            #endregion Ennemis

            #endregion

            #region Boutons & Interface de retour

            // The gamepad layout draws controller button icons with tooltip text beside them. The
            // mouse/keyboard branch uses its own textures and larger key cells instead.
            if (!SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                w = SP_Game.HUDManager.AddWindow("HelpButton", "Buttons/Buttons_Sheet", new Rectangle(5, 42, 32, 32), new Vector2(0.05f, 0.94f), true, false);
                w.TextPosition = new Vector2(1.2f, 0.0f);
                w.SetTextColor(255, 255, 255);
                w.SetText(Locales.Strings.ToolTip_Help);
                w.TextFontSize = 12;
                w.Scale = new Vector2(0.8f);

                w = SP_Game.HUDManager.AddWindow("StartButton", "Buttons/Buttons_Sheet", new Rectangle(42, 42, 32, 32), new Vector2(0.725f, 0.71f), true, false);
                w.TextPosition = new Vector2(1.2f, 0.0f);
                w.SetTextColor(255, 255, 255);
                w.SetText(Locales.Strings.ToolTip_StartBattle);
                w.TextFontSize = 12;
                w.Stroke = true;

                //Fleche de retour + interface
                w = SP_Game.HUDManager.AddWindow("BackButton", "Buttons/Buttons_Sheet", new Rectangle(42, 5, 32, 32), new Vector2(0.05f, 0.89f), true, false);
                w.TextPosition = new Vector2(1.2f, 0.0f);
                w.SetTextColor(255, 255, 255);
                w.Scale = new Vector2(0.8f);
                w.SetText(Locales.Strings.ToolTip_BackToMap);
                w.TextFontSize = 12;

                w = SP_Game.HUDManager.AddWindow("AButton", "Buttons/Buttons_Sheet", new Rectangle(5, 5, 32, 32), new Vector2(0.2f, 0.9f), true, false, "Item_Description");
                w.TextPosition = new Vector2(1.1f, 0.1f);
                w.SetTextColor(255, 255, 255);
                w.SetText(Locales.Strings.ToolTip_SelectEquipment);
                w.Scale = new Vector2(0.8f);
                w.TextFontSize = 10;
                w.Stroke = true;

                // BButton and YButton share position (0.6, 0.9) under Item_Description, and
                // BButton is the one created with its first flag false.
                w = SP_Game.HUDManager.AddWindow("BButton", "Buttons/Buttons_Sheet", new Rectangle(42, 5, 32, 32), new Vector2(0.6f, 0.9f), false, false, "Item_Description");
                w.TextPosition = new Vector2(1.1f, 0.1f);
                w.SetTextColor(255, 255, 255);
                w.SetText(Locales.Strings.ToolTip_UnselectSlot);
                w.Scale = new Vector2(0.8f);
                w.TextFontSize = 10;
                w.Stroke = true;

                w = SP_Game.HUDManager.AddWindow("YButton", "Buttons/Buttons_Sheet", new Rectangle(116, 5, 32, 32), new Vector2(0.6f, 0.9f), true, false, "Item_Description");
                w.TextPosition = new Vector2(1.1f, 0.1f);
                w.SetTextColor(255, 255, 255);
                w.SetText(Locales.Strings.ToolTip_RemoveItem);
                w.Scale = new Vector2(0.8f);
                w.TextFontSize = 10;
                w.Stroke = true;
            }
            else
            {
                // These two textures are loaded only for mouse/keyboard control, right before the
                // windows below that use them.
                SP_Game.HUDManager.LoadTexture("Menus/Back_Arrow");
                SP_Game.HUDManager.LoadTexture("Menus/Start_Button");

                w = SP_Game.HUDManager.AddWindow("HelpButton", "", new Vector2(0.05f, 0.92f), true, false);
                w.TextPosition = new Vector2(0.8f, 0.1f);
                w.SetTextColor(255, 255, 255);
                w.TextFontSize = 12;
                w.SetText(Locales.Strings.ToolTip_Help_PC);
                w.Stroke = true;

                w = SP_Game.HUDManager.AddWindow("StartButton", "Menus/Start_Button", new Vector2(0.8f, 0.7f), true, false);
                w.TextPosition = new Vector2(0.5f, 0.35f);
                w.SetTextColor(255, 255, 255);
                w.TextFontSize = 12;
                w.SetText(Locales.Strings.ToolTip_StartBattle);
                w.Stroke = true;
                w.TextCentered = true;

                // The back arrow is offset 0.015 to the right of the gamepad back button's x of
                // 0.05.
                w = SP_Game.HUDManager.AddWindow("BackButton", "Menus/Back_Arrow", new Vector2(0.05f + 0.015f, 0.89f), true, false);

                w = SP_Game.HUDManager.AddWindow("AButton", "Buttons/Buttons_Sheet", new Rectangle(190, 5, 44, 64), new Vector2(0.2f, 0.9f), true, false, "Item_Description");
                w.TextPosition = new Vector2(1.0f, 0.3f);
                w.SetTextColor(255, 255, 255);
                w.SetText(Locales.Strings.ToolTip_SelectEquipment);
                w.Scale = new Vector2(0.5f);
                w.Stroke = true;

                w = SP_Game.HUDManager.AddWindow("BButton", "Buttons/Buttons_Sheet", new Rectangle(239, 5, 44, 64), new Vector2(0.6f, 0.9f), false, false, "Item_Description");
                w.TextPosition = new Vector2(1.0f, 0.3f);
                w.SetTextColor(255, 255, 255);
                w.SetText(Locales.Strings.ToolTip_UnselectSlot);
                w.Scale = new Vector2(0.5f);
                w.Stroke = true;

                // In this layout YButton uses the same 44×64 sheet cell as BButton.
                w = SP_Game.HUDManager.AddWindow("YButton", "Buttons/Buttons_Sheet", new Rectangle(239, 5, 44, 64), new Vector2(0.6f, 0.9f), true, false, "Item_Description");
                w.TextPosition = new Vector2(1.0f, 0.3f);
                w.SetTextColor(255, 255, 255);
                w.SetText(Locales.Strings.ToolTip_RemoveItem);
                w.Scale = new Vector2(0.5f);
                w.Stroke = true;
            }

            #endregion

            // The selection cursor and the gear are both attached to LT_Item. Their depth is
            // lowered by 60, the largest offset in the method.
            _cursor = SP_Game.HUDManager.AddWindow("Cursor", "Menus/Build_Sheet", new Rectangle(598, 596, 100, 100), new Vector2(0.5f, 0.5f), false, false, "LT_Item");
            // The cursor's scale pulses between 0.9 and 1.2, a wider range than the item arrows.
            _cursor.AddScalePulsation(0.5f, 0.9f, 1.2f, true);
            _cursor.Depth -= 60;
            _gear = SP_Game.HUDManager.AddWindow("Gear", "Menus/Build_Sheet", new Rectangle(698, 596, 28, 28), new Vector2(0.5f, 0.5f), false, false, "LT_Item");
            _gear.Scale = new Vector2(MAX_SCALE);
            _gear.Depth -= 60;
            // A constant negative Z rotation velocity keeps the gear spinning, with no per-frame
            // code needed.
            _gear.DrawableBatch.RotationZVelocity = -1.5f;

            // Under mouse/keyboard control the input manager's mouse cursor is shown and centred,
            // and the pulsing _cursor is hidden. _cursor is still created in both modes, so the
            // field is never null after this method.
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                SP_Game.CustomInputManager.DrawMouseCursor(true);
                SP_Game.CustomInputManager.MouseCursor.CenterPosition();
                _cursor.Visible = false;
            }
        }
        #endregion

    }
}
