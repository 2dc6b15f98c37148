/*
 * Refreshes the item choice screen's HUD from the current selection state: the description panel
 * for the highlighted equipment or upgrade, and the icons of the chosen build slots.
 * RefreshItemDescription first resolves an icon key from whichever frame is selected. It then uses
 * that same key as the texture-atlas lookup, the localized title key and, with "_Desc" appended,
 * the description format key. For upgrades it also shows the equipment each one needs, colored by
 * whether that equipment sits in any of the four trigger slots. RefreshChosenItemList redraws each
 * non-empty build slot from the equipment sheet and blanks the trailing slots.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using IxnoVik.HUD;
using IxnoVik.Locales;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Upgrades;

namespace IxnoVik.Screens
{
	public partial class ItemChoiceScreen : Screen
	{
        /// <summary>
        /// Works entirely through named HUD windows fetched by string. It returns early after
        /// drawing the empty placeholder, so the text, cooldown and requirement sections below only
        /// run for a real icon.
        /// </summary>
        void RefreshItemDescription()
        {
            // Default key meaning nothing is highlighted. It stays in place when the cursor is
            // hidden and no item is selected, or when the chosen slot index is 0.
            string icon = "Equipment_Empty";
            
            // Set the description icon
            if (_cursor.Visible || _selected_item_index != -1)
            {
                // The slot indices are 1-based into _available_item_list, and 0 means the slot is
                // empty. For example, _lb_index == 3 reads element 2, while _lb_index == 0 leaves
                // the icon empty.
                switch (_frame_selected)
                {
                    case SelectedFrame.LB_Frame:
                        if (_lb_index > 0)
                        {
                            icon = _available_item_list[_lb_index-1].Icon;
                        }
                        break;
                    case SelectedFrame.LT_Frame:
                        if (_lt_index > 0)
                        {
                            icon = _available_item_list[_lt_index - 1].Icon;
                        }
                        break;
                    case SelectedFrame.RB_Frame:
                        if (_rb_index > 0)
                        {
                            icon = _available_item_list[_rb_index - 1].Icon;
                        }
                        break;
                    case SelectedFrame.RT_Frame:
                        if (_rt_index > 0)
                        {
                            icon = _available_item_list[_rt_index - 1].Icon;
                        }
                        break;
                    case SelectedFrame.Upgrade_Frame:
                        // Upgrade slots follow the same 1-based convention, with
                        // _current_selected_upgrade_slot choosing which entry of _upgrade_index is
                        // read.
                        if(_upgrade_index[_current_selected_upgrade_slot] > 0)
                        {
                            icon = _available_upgrade_list[_upgrade_index[_current_selected_upgrade_slot]-1].Icon;
                        }
                        break;
                    case SelectedFrame.Build_Frame:
                        // Build-frame entries are matched by their UnlockedIndex rather than by
                        // array position. The first non-null match wins, and null entries are
                        // skipped.
                        for (int index = 0; index < _chosen_item_array.Length; index++)
                        {
                            if (_chosen_item_array[index] != null && _chosen_item_array[index].UnlockedIndex == _current_selected_item_index)
                            {
                                icon = _chosen_item_array[index].Icon;
                                // This break leaves only the for loop; the switch's own break
                                // follows.
                                break;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            // Update Equipment icon if it has changed
            HUD_Sprite window = null;
            // GetWindow fills the ref argument, so the single window variable is reused for each
            // HUD element below and always refers to the most recently fetched one.
            SP_Game.HUDManager.GetWindow("Item_Icon", ref window);
            // Rework is skipped when the icon window already shows a texture whose name equals the
            // key. A null texture always forces a refresh.
            if(window.Texture == null || !icon.Equals(window.Texture.Name))
            {
                // Empty selection: show the placeholder art and the "no item selected" text
                // centered, and hide both requirement windows.
                if(icon.Equals("Equipment_Empty"))
                {
                    SP_Game.HUDManager.SwitchTexture("Item_Icon", "Equipements/Equipment_Empty_Desc");
                    
                    SP_Game.HUDManager.GetWindow("Description_Title", ref window);
                    window.SetText("");

                    SP_Game.HUDManager.GetWindow("Description_Text", ref window);
                    window.SetText(Strings.NoItemSelected);
                    window.TextCentered = true;
                    // Centered placement for the placeholder message; the normal description uses
                    // a left position of 0.08 instead.
                    window.Position = new Vector2(0.5f, 0.45f);

                    SP_Game.HUDManager.GetWindow("Required_Equip_Title", ref window);
                    window.Visible = false;
                    SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                    window.Visible = false;

                    // Returning here skips the text and requirement sections, which all assume a
                    // real localized key.
                    return;
                }
                
                // Sets the description icon
                bool found = false;
                // Upgrades and equipment live on separate sprite sheets. The sheet is switched
                // first, then the UV rectangle for the key is written directly into the window's
                // DrawableBatch.UV.
                if(_frame_selected == SelectedFrame.Upgrade_Frame)
                {
                    SP_Game.HUDManager.SwitchTexture("Item_Icon", "Upgrades/Upgrades_Sheet");
                    found = GenericUpgrade.GetUpgradeUV(icon, ref window.DrawableBatch.UV);
                }
                else
                {
                    SP_Game.HUDManager.SwitchTexture("Item_Icon", "Equipements/Equipments_Sheet");
                    found = GenericItem.GetEquipmentUV(icon, ref window.DrawableBatch.UV);
                }

                // The icon window is only opened when the sheet lookup recognized the key. The
                // title and description below are still set either way.
                if(found)
                {
                    SP_Game.HUDManager.OpenWindow("Item_Icon");
                }
                
                // Set the texts
                SP_Game.HUDManager.GetWindow("Description_Title", ref window);
                // The icon key doubles as the resource name of the item's localized title in the
                // current culture.
                window.SetText(Locales.Strings.ResourceManager.GetString(icon, Locales.Strings.Culture));


                // Checks and set if there are any cooldown
                string cooldown = "";
                // Upgrade_Frame has no case here, so upgrades always get an empty cooldown string.
                // Only a positive cooldown is shown; 0 or less leaves it empty.
                switch (_frame_selected)
                {
                    case SelectedFrame.LB_Frame:
                        if(_lb_index > 0 && _available_item_list[_lb_index - 1].Cooldown > 0f)
                        {
                            float cooled = _available_item_list[_lb_index - 1].Cooldown;
                            // float.ToString uses the current culture, so 2.5f prints as "2.5" or
                            // "2,5" depending on locale.
                            cooldown = cooled.ToString();
                        }
                        break;
                    case SelectedFrame.LT_Frame:
                        if (_lt_index > 0 && _available_item_list[_lt_index - 1].Cooldown > 0f)
                        {
                            float cooled = _available_item_list[_lt_index - 1].Cooldown;
                            cooldown = cooled.ToString();
                        }
                        break;
                    case SelectedFrame.RB_Frame:
                        if (_rb_index > 0 && _available_item_list[_rb_index - 1].Cooldown > 0f)
                        {
                            float cooled = _available_item_list[_rb_index - 1].Cooldown;
                            cooldown = cooled.ToString();
                        }
                        break;
                    case SelectedFrame.RT_Frame:
                        if (_rt_index > 0 && _available_item_list[_rt_index - 1].Cooldown > 0f)
                        {
                            float cooled = _available_item_list[_rt_index - 1].Cooldown;
                            cooldown = cooled.ToString();
                        }
                        break;
                    // Uses the same first-match-by-UnlockedIndex rule as the icon lookup above.
                    // The break at the end of the match exits the loop even when the cooldown is
                    // zero.
                    case SelectedFrame.Build_Frame:
                        for (int index = 0; index < _chosen_item_array.Length; index++)
                        {
                            if (_chosen_item_array[index] != null && _chosen_item_array[index].UnlockedIndex == _current_selected_item_index)
                            {
                                if(_chosen_item_array[index].Cooldown > 0f)
                                {
                                    cooldown = _chosen_item_array[index].Cooldown.ToString();
                                }

                                break;
                            }
                        }
                        break;
                    default:
                        break;
                }


                // Set the texts
                SP_Game.HUDManager.GetWindow("Description_Text", ref window);
                // The "<icon>_Desc" resource is used as a format string, with the cooldown text
                // filling its {0} placeholder. Every icon key therefore needs a matching _Desc
                // resource, because string.Format throws when given a null format.
                window.SetText(string.Format(Locales.Strings.ResourceManager.GetString(icon + "_Desc", Locales.Strings.Culture), cooldown));
                window.TextCentered = false;
                // Left-aligned placement, restoring the layout that the empty-selection branch
                // changes to centered.
                window.Position = new Vector2(0.08f, 0.45f);
           
                // Upgrade required
                if(_frame_selected == SelectedFrame.Upgrade_Frame)
                {
                    SP_Game.HUDManager.GetWindow("Required_Equip_Title", ref window);
                    window.Visible = true;
                    // Each known upgrade names one equipment key. It counts as satisfied if any of
                    // the LB, RB, RT or LT slots (again 1-based, 0 = empty) currently holds that
                    // equipment.
                    bool is_required = false;
                    switch(icon)
                    {
                        case "Upgrade_BarrelRoll":
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                            window.SetText(Locales.Strings.Equipment_Barrel_Roll);
                            window.Visible = true;

                            // For example, with _rt_index == 2 and _available_item_list[1].Icon ==
                            // "Equipment_Barrel_Roll", the third term is true and the requirement
                            // shows green.
                            is_required = (_lb_index > 0 && _available_item_list[_lb_index - 1].Icon == "Equipment_Barrel_Roll") ||
                                          (_rb_index > 0 && _available_item_list[_rb_index - 1].Icon == "Equipment_Barrel_Roll") ||
                                          (_rt_index > 0 && _available_item_list[_rt_index - 1].Icon == "Equipment_Barrel_Roll") ||
                                          (_lt_index > 0 && _available_item_list[_lt_index - 1].Icon == "Equipment_Barrel_Roll");
                            break;
                        case "Upgrade_CircleAttack":
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                            window.SetText(Locales.Strings.Equipment_CircleAttack);
                            window.Visible = true;

                            is_required = (_lb_index > 0 && _available_item_list[_lb_index - 1].Icon == "Equipment_CircleAttack") ||
                                          (_rb_index > 0 && _available_item_list[_rb_index - 1].Icon == "Equipment_CircleAttack") ||
                                          (_rt_index > 0 && _available_item_list[_rt_index - 1].Icon == "Equipment_CircleAttack") ||
                                          (_lt_index > 0 && _available_item_list[_lt_index - 1].Icon == "Equipment_CircleAttack");
                            break;
                        case "Upgrade_Drones":
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                            window.SetText(Locales.Strings.Equipment_Shooting_Drones);
                            window.Visible = true;

                            is_required = (_lb_index > 0 && _available_item_list[_lb_index - 1].Icon == "Equipment_Shooting_Drones") ||
                                          (_rb_index > 0 && _available_item_list[_rb_index - 1].Icon == "Equipment_Shooting_Drones") ||
                                          (_rt_index > 0 && _available_item_list[_rt_index - 1].Icon == "Equipment_Shooting_Drones") ||
                                          (_lt_index > 0 && _available_item_list[_lt_index - 1].Icon == "Equipment_Shooting_Drones");
                            break;
                        case "Upgrade_FlameThrower":
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                            window.SetText(Locales.Strings.Equipment_Flame_Thrower);
                            window.Visible = true;
                            
                            is_required = (_lb_index > 0 && _available_item_list[_lb_index - 1].Icon == "Equipment_Flame_Thrower") ||
                                          (_rb_index > 0 && _available_item_list[_rb_index - 1].Icon == "Equipment_Flame_Thrower") ||
                                          (_rt_index > 0 && _available_item_list[_rt_index - 1].Icon == "Equipment_Flame_Thrower") ||
                                          (_lt_index > 0 && _available_item_list[_lt_index - 1].Icon == "Equipment_Flame_Thrower");
                            break;
                        case "Upgrade_Mirror":
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                            window.SetText(Locales.Strings.Equipment_Shield);
                            window.Visible = true;

                            is_required = (_lb_index > 0 && _available_item_list[_lb_index - 1].Icon == "Equipment_Shield") ||
                                          (_rb_index > 0 && _available_item_list[_rb_index - 1].Icon == "Equipment_Shield") ||
                                          (_rt_index > 0 && _available_item_list[_rt_index - 1].Icon == "Equipment_Shield") ||
                                          (_lt_index > 0 && _available_item_list[_lt_index - 1].Icon == "Equipment_Shield");
                            break;
                        case "Upgrade_Multishot":
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                            window.SetText(Locales.Strings.Equipment_Multi_Shoot);
                            window.Visible = true;

                            is_required = (_lb_index > 0 && _available_item_list[_lb_index - 1].Icon == "Equipment_Multi_Shoot") ||
                                          (_rb_index > 0 && _available_item_list[_rb_index - 1].Icon == "Equipment_Multi_Shoot") ||
                                          (_rt_index > 0 && _available_item_list[_rt_index - 1].Icon == "Equipment_Multi_Shoot") ||
                                          (_lt_index > 0 && _available_item_list[_lt_index - 1].Icon == "Equipment_Multi_Shoot");
                            break;
                        case "Upgrade_Turret":
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                            window.SetText(Locales.Strings.Equipment_Turret);
                            window.Visible = true;

                            is_required = (_lb_index > 0 && _available_item_list[_lb_index - 1].Icon == "Equipment_Turret") ||
                                          (_rb_index > 0 && _available_item_list[_rb_index - 1].Icon == "Equipment_Turret") ||
                                          (_rt_index > 0 && _available_item_list[_rt_index - 1].Icon == "Equipment_Turret") ||
                                          (_lt_index > 0 && _available_item_list[_lt_index - 1].Icon == "Equipment_Turret");

                            break;
                        default:
                            // Here window still refers to Required_Equip_Title, so the title is
                            // hidden. The following call then switches window to Required_Equip,
                            // whose text is cleared.
                            window.Visible = false;
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                            window.SetText("");
                            break;
                    }

                    // In every case window now refers to Required_Equip, so the color applies to
                    // it: green (90,255,90) when satisfied, red (255,90,90) otherwise, including
                    // the unknown-upgrade default.
                    if(is_required)
                    {
                        window.SetTextColor(90, 255, 90);
                    }
                    else
                    {
                        window.SetTextColor(255, 90, 90);
                    }
                }
                else
                {
                    // Force the requierement hide
                    SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                    // Requirement windows only apply to upgrades, so both are hidden for any
                    // equipment selection.
                    window.Visible = false;

                    SP_Game.HUDManager.GetWindow("Required_Equip_Title", ref window);
                    window.Visible = false;
                }
            }
        }
        /// <summary>
        /// Build slot windows are named "Item" followed by the item's UnlockedIndex. Each non-null
        /// entry gets the equipment sheet and its UV, and the second loop clears the remaining slot
        /// windows.
        /// </summary>
        void RefreshChosenItemList()
        {
            // Counts the non-null chosen items; the blanking loop starts from this count.
            int actual_index = 0;
            HUD_Sprite window = null;
            for (int i = 0; i < _chosen_item_array.Length; ++i)
            {
                if (_chosen_item_array[i] != null)
                {
                    // The texture is switched before GetWindow and the UV write, so the UV
                    // rectangle applies to the equipment sheet.
                    SP_Game.HUDManager.SwitchTexture("Item" + _chosen_item_array[i].UnlockedIndex, "Equipements/Equipments_Sheet");
                    
                    SP_Game.HUDManager.GetWindow("Item" + _chosen_item_array[i].UnlockedIndex, ref window);
                    // The lookup result is ignored here; an unrecognized key leaves whatever UV
                    // the window already had.
                    GenericItem.GetEquipmentUV(_chosen_item_array[i].Icon, ref window.DrawableBatch.UV);

                    // Go to the next available Index
                    ++actual_index;
                }
            }

            // If there is more item SLOT then item - Display Blank
            for (int i = actual_index; i < _chosen_item_array.Length; ++i)
            {
                // For example, with 5 slots and 3 non-null items, windows "Item3" and "Item4"
                // receive the empty-slot texture.
                SP_Game.HUDManager.SwitchTexture("Item" + i, "Equipements/Equipment_Empty_Desc");
            }
        }
    }
}
