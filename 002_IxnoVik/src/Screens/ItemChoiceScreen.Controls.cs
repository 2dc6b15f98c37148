/*
 * Turns button pushes on the item choice screen into changes of a small selection state.
 * _frame_entered says which frame is being edited, _frame_selected which frame is highlighted, and
 * the slot, upgrade and build indices hold what is picked. Each button is tested in turn within
 * one call, so several pushes in the same frame can all act, and the Error paths that return skip
 * every later test. Entering an equipment slot or an upgrade slot first copies its index into a
 * _previous_ field: Valid overwrites that copy with the commit, and Back copies it back to undo.
 * Start and Back leave through the LoadingScreen after setting the screen it should load.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using FlatRedBall.Input;
using FlatRedBall.Math;
using IxnoVik.GlobalDataClasses;
using IxnoVik.HUD;

namespace IxnoVik.Screens
{
    public partial class ItemChoiceScreen 
    {
        /// <summary>
        /// Has no return value and works only through the screen's fields, HUD windows fetched by
        /// name, and static fields of other screens. Most branches end by setting _need_refresh, so
        /// a new branch that changes an index or a frame should set it as well.
        /// </summary>
        private void ManageControls()
        {
            // HELP
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Help))
            {
                //relaunch the tuto if the player doesnt know what it is meant to do         
                LoadingScreen.ScreenToLoad = typeof(TutorialSlideScreen).FullName;
                // Help points the LoadingScreen at the tutorial's build slide before moving there.
                // NEXT_GAME_MODE takes the current screen's name, and Interactive is true here,
                // unlike the action tutorial sent from Start. Nothing returns after MoveToScreen,
                // so the tests below still run in this call.
                TutorialSlideScreen.CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_Build;
                TutorialSlideScreen.NEXT_GAME_MODE = ScreenManager.CurrentScreen.ToString();
                TutorialSlideScreen.Interactive = true;
                MoveToScreen(typeof(LoadingScreen).FullName);
            }
            // ARROWS
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Right))
            {
                // The four arrow tests are separate ifs, so pushing two directions in one frame
                // applies both moves, each with its own sound. What a move changes is left to the
                // Manage*Direction methods.
                ManageRightDirection();
                SP_Game.AudioManager.PlaySound("MenuMove");
                _need_refresh = true;
            }
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Left))
            {
                ManageLeftDirection();
                SP_Game.AudioManager.PlaySound("MenuMove");
                _need_refresh = true;
            }
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Up))
            {
                ManageUpDirection();
                SP_Game.AudioManager.PlaySound("MenuMove");
                _need_refresh = true;
            }
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Down))
            {
                ManageDownDirection();
                SP_Game.AudioManager.PlaySound("MenuMove");
                _need_refresh = true;
            }
            // EQUIPMENT FRAME
            if (_frame_entered == SelectedFrame.None ||_frame_entered == SelectedFrame.Build_Frame 
                || _frame_entered == SelectedFrame.Upgrade_Frame)
            {
                // Weapon buttons jump straight into one equipment slot, but only while no slot is
                // already being edited (focus is None, Build_Frame or Upgrade_Frame). Weapon1
                // opens LB, Weapon4 RT, Weapon3 RB and Weapon2 LT. The branches are separate ifs
                // sharing one sprite variable, so if several are pushed together each runs in that
                // order, and the last one keeps the focus and the gear.
                HUD_Sprite sprite = null;
                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Weapon1))
                {
                    // With nothing to equip, the slot is not entered. The return also skips the
                    // Valid, Start, Back and ClearSlot tests for this call, including their
                    // _need_refresh.
                    if (_available_item_list.Count == 0)
                    {
                        SP_Game.AudioManager.PlaySound("Error");
                        return;
                    }
                    // Both fields are set so that the highlight follows the focus. The commit and
                    // Back paths later move _frame_selected on from here.
                    _frame_entered = SelectedFrame.LB_Frame;
                    _frame_selected = SelectedFrame.LB_Frame;
                    // The old index is saved before it may be replaced below, so Back can put the
                    // slot back exactly as it was, including an empty 0.
                    _previous_lb_index = _lb_index;
                    SP_Game.HUDManager.GetWindow("LB_Item", ref sprite);
                    // An empty slot (index 0, the value the clear paths write) starts browsing at
                    // the first free item, with the result shifted up by one. LB and RB pass true
                    // while LT and RT pass false, the same pairing used when Valid enters a slot
                    // from None.
                    if (_lb_index == 0)
                    {
                        _lb_index = ComputeFirstFreeItemIndex(true) + 1;
                    }
                    // While browsing, the slot shows the empty icon with the gear over it. The
                    // chosen item's icon comes back through UpdateLBItemIcon when Valid or Back
                    // ends the edit.
                    SP_Game.HUDManager.SwitchTexture("LB_Item", "Equipements/Equipment_Empty");
                    // Reparenting the gear onto the slot sprite places it over the open slot. The
                    // same gear object is moved between equipment slots and upgrade slots, so only
                    // one edit can show it at a time.
                    _gear.ParentWindow = sprite;  
                    _gear.Visible = true;
                    // The side panel shows the equipment list while the slot is open; both Valid
                    // and Back switch it back to RoomInfos.
                    SwitchInventoryRoomInfos(InventoryMode.Equipments);
                    SP_Game.AudioManager.PlaySound("MenuValid");
                    _need_refresh = true;
                }
                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Weapon4))
                {
                    if (_available_item_list.Count == 0)
                    {
                        SP_Game.AudioManager.PlaySound("Error");
                        return;
                    }
                    // Same steps as the LB branch, applied to the RT slot. Index 0 again means
                    // empty and is replaced by the first free item plus one, here with false as
                    // the argument.
                    _frame_entered = SelectedFrame.RT_Frame;
                    _frame_selected = SelectedFrame.RT_Frame;
                    _previous_rt_index = _rt_index;
                    SP_Game.HUDManager.GetWindow("RT_Item", ref sprite);
                    if (_rt_index == 0)
                    {
                        _rt_index = ComputeFirstFreeItemIndex(false) + 1;
                    }
                    SP_Game.HUDManager.SwitchTexture("RT_Item", "Equipements/Equipment_Empty");
                    _gear.ParentWindow = sprite;
                    _gear.Visible = true;
                    SwitchInventoryRoomInfos(InventoryMode.Equipments);
                    SP_Game.AudioManager.PlaySound("MenuValid");
                    _need_refresh = true;
                }
                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Weapon3))
                {
                    if (_available_item_list.Count == 0)
                    {
                        SP_Game.AudioManager.PlaySound("Error");
                        return;
                    }
                    // Same steps for RB, which passes true like LB.
                    _frame_entered = SelectedFrame.RB_Frame;
                    _frame_selected = SelectedFrame.RB_Frame;
                    _previous_rb_index = _rb_index;
                    SP_Game.HUDManager.GetWindow("RB_Item", ref sprite);
                    if (_rb_index == 0)
                    {
                        _rb_index = ComputeFirstFreeItemIndex(true) + 1;
                    }
                    SP_Game.HUDManager.SwitchTexture("RB_Item", "Equipements/Equipment_Empty");
                    _gear.ParentWindow = sprite;
                    _gear.Visible = true;
                    SwitchInventoryRoomInfos(InventoryMode.Equipments);
                    SP_Game.AudioManager.PlaySound("MenuValid");
                    _need_refresh = true;
                }
                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Weapon2))
                {
                    if (_available_item_list.Count == 0)
                    {
                        SP_Game.AudioManager.PlaySound("Error");
                        return;
                    }
                    // Same steps for LT, which passes false like RT. Being last in this chain, it
                    // keeps the focus if several weapon buttons are pushed in one frame.
                    _frame_entered = SelectedFrame.LT_Frame;
                    _frame_selected = SelectedFrame.LT_Frame;
                    _previous_lt_index = _lt_index;
                    SP_Game.HUDManager.GetWindow("LT_Item", ref sprite);
                    if (_lt_index == 0)
                    {
                        _lt_index = ComputeFirstFreeItemIndex(false) + 1;
                    }
                    SP_Game.HUDManager.SwitchTexture("LT_Item", "Equipements/Equipment_Empty");
                    _gear.ParentWindow = sprite;
                    _gear.Visible = true;
                    SwitchInventoryRoomInfos(InventoryMode.Equipments);
                    SP_Game.AudioManager.PlaySound("MenuValid");
                    _need_refresh = true;
                }
            }
            // VALID
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid))
            {
                    // Valid acts on the frame that has focus. Build_Frame picks or drops an item,
                    // None enters the highlighted frame, and Upgrade_Frame opens or commits an
                    // upgrade slot. Every other focus, which includes the four equipment slots,
                    // commits the browsed item. The Error returns inside skip the _need_refresh at
                    // the end.
                    switch (_frame_entered)
                {
                    case SelectedFrame.Build_Frame:
                        {
                            // _selected_item_index is -1 while no build item is held. The first
                            // Valid picks the highlighted item, and the second drops it.
                            if (_selected_item_index == -1)
                            {
                                bool chosen = false;
                                // Only an item present in _chosen_item_array can be picked. The
                                // loop looks for a non-null entry whose UnlockedIndex equals the
                                // highlighted _current_selected_item_index and stops at the first
                                // match. Null entries are skipped, so an array of all nulls always
                                // gives Error.
                                for (int i = 0; i < _chosen_item_array.Length; i++)
                                {
                                    if (_chosen_item_array[i] != null && _chosen_item_array[i].UnlockedIndex == _current_selected_item_index)
                                    {
                                        chosen = true;
                                        break;
                                    }
                                }
                                if (chosen == true)
                                {
                                    // The picked item's window is named "Item" plus its index; for
                                    // example, index 3 gives "Item3". Both arrow sprites are shown
                                    // and reparented onto that window, so they follow it.
                                    _selected_item_index = _current_selected_item_index;
                                    HUD_Sprite sprite = null; 
                                    HUD_Sprite sprite2 = null;
                                    SP_Game.HUDManager.GetWindow("Item" + _selected_item_index, ref sprite);
                                    SP_Game.HUDManager.GetWindow("Item_Arrow_Left", ref sprite2);
                                    sprite2.Visible = true;
                                    sprite2.ParentWindow = sprite;
                                    SP_Game.HUDManager.GetWindow("Item_Arrow_Right", ref sprite2);
                                    sprite2.Visible = true;
                                    sprite2.ParentWindow = sprite;

                                    SP_Game.AudioManager.PlaySound("MenuValid");
                                }
                                else
                                {
                                    SP_Game.AudioManager.PlaySound("Error");
                                }
                            }
                            else
                            {
                                // A second Valid releases the held item: the index goes back to
                                // -1, the arrows are hidden and the panel returns to RoomInfos.
                                // Focus stays on Build_Frame.
                                _selected_item_index = -1;
                                SP_Game.AudioManager.PlaySound("Equip");
                                SwitchInventoryRoomInfos(InventoryMode.RoomInfos);
                                HUD_Sprite sprite = null;
                                SP_Game.HUDManager.GetWindow("Item_Arrow_Left", ref sprite);
                                sprite.Visible = false;
                                SP_Game.HUDManager.GetWindow("Item_Arrow_Right", ref sprite);
                                sprite.Visible = false;
                            }
                        }
                        break;
                    case SelectedFrame.None:
                        {
                            // Entering any frame needs at least one available item, even when the
                            // highlighted frame is Build_Frame or Upgrade_Frame, because this test
                            // comes first.
                            if (_available_item_list.Count == 0)
                            {
                                SP_Game.AudioManager.PlaySound("Error");
                                return;
                            }
                            // Focus moves to the highlighted frame. Then every slot index, and
                            // every upgrade index up to MAX_UPGRADES, is copied to its _previous_
                            // field, so a later Back can undo whatever this visit changes.
                            _frame_entered = _frame_selected;
                            _previous_lb_index = _lb_index;
                            _previous_lt_index = _lt_index;
                            _previous_rb_index = _rb_index;
                            _previous_rt_index = _rt_index;
                            for (int i = 0; i < MAX_UPGRADES; i++)
                            {
                                _previous_upgrade_index[i] = _upgrade_index[i];
                            }
                            // gear_sprite stays null when the highlighted frame is none of the
                            // four equipment slots, because no GetWindow call runs. That null is
                            // what sends Build_Frame and Upgrade_Frame to the else branch below.
                            HUD_Sprite gear_sprite = null;
                            switch (_frame_selected)
                            {
                                case SelectedFrame.LB_Frame: SP_Game.HUDManager.GetWindow("LB_Item", ref gear_sprite); break;
                                case SelectedFrame.LT_Frame: SP_Game.HUDManager.GetWindow("LT_Item", ref gear_sprite); break;
                                case SelectedFrame.RB_Frame: SP_Game.HUDManager.GetWindow("RB_Item", ref gear_sprite); break;
                                case SelectedFrame.RT_Frame: SP_Game.HUDManager.GetWindow("RT_Item", ref gear_sprite); break;
                            }
                            if (gear_sprite != null)
                            {
                                // Same start-up as the weapon buttons. An empty slot begins at the
                                // first free item plus one, with true for LB and RB and false for
                                // LT and RT, and the slot shows the empty icon.
                                switch (_frame_selected)
                                {
                                    case SelectedFrame.LB_Frame:
                                        if (_lb_index == 0)
                                        {
                                            _lb_index = ComputeFirstFreeItemIndex(true) + 1;
                                        }
                                        SP_Game.HUDManager.SwitchTexture("LB_Item", "Equipements/Equipment_Empty");
                                        break;
                                    case SelectedFrame.LT_Frame:
                                        if (_lt_index == 0)
                                        {
                                            _lt_index = ComputeFirstFreeItemIndex(false) + 1;
                                        }
                                        SP_Game.HUDManager.SwitchTexture("LT_Item", "Equipements/Equipment_Empty");
                                        break;
                                    case SelectedFrame.RB_Frame:
                                        if (_rb_index == 0)
                                        {
                                            _rb_index = ComputeFirstFreeItemIndex(true) + 1;
                                        }
                                        SP_Game.HUDManager.SwitchTexture("RB_Item", "Equipements/Equipment_Empty");
                                        break;
                                    case SelectedFrame.RT_Frame:
                                        if (_rt_index == 0)
                                        {
                                            _rt_index = ComputeFirstFreeItemIndex(false) + 1;
                                        }
                                        SP_Game.HUDManager.SwitchTexture("RT_Item", "Equipements/Equipment_Empty");
                                        break;
                                }
                                _gear.ParentWindow = gear_sprite;
                                _gear.Visible = true;
                                SwitchInventoryRoomInfos(InventoryMode.Equipments);
                                SP_Game.AudioManager.PlaySound("MenuValid");
                            }
                            else
                            {
                                // For Build_Frame or Upgrade_Frame the focus has already moved in
                                // above, so only the sound and the RoomInfos panel are set here.
                                SP_Game.AudioManager.PlaySound("Equip");
                                SwitchInventoryRoomInfos(InventoryMode.RoomInfos);
                            }
                        }
                        break;
                    case SelectedFrame.Upgrade_Frame:
                        {
                            // With no available upgrade, Valid gives Error. The return also skips
                            // everything after the Valid block in this call.
                            if (_available_upgrade_list.Count == 0)
                            {
                                SP_Game.AudioManager.PlaySound("Error");
                                return;
                            }
                            // _selected_upgrade_slot is -1 while no upgrade slot is open. The
                            // first Valid opens the highlighted slot and shows the empty upgrade
                            // icon with the gear on it. If the slot holds 0, it is filled with the
                            // first free upgrade index, which is not shifted by one the way item
                            // indices are.
                            if (_selected_upgrade_slot == -1)
                            {
                                HUD_Sprite upgrade_sprite = null;
                                SP_Game.AudioManager.PlaySound("MenuValid");
                                SwitchInventoryRoomInfos(InventoryMode.Upgrades);
                                _selected_upgrade_slot = _current_selected_upgrade_slot;
                                SwitchToIcon("Upgrade" + _current_selected_upgrade_slot, "Upgrades/Upgrade_Empty");
                                SP_Game.HUDManager.GetWindow("Upgrade" + _current_selected_upgrade_slot, ref upgrade_sprite); 
                                _gear.ParentWindow = upgrade_sprite;
                                _gear.Visible = true;
                                if (_upgrade_index[_selected_upgrade_slot] == 0)
                                {
                                    _upgrade_index[_selected_upgrade_slot] = ComputeFirstFreeUpgradeIndex();
                                }
                            }
                            else
                            {
                                // The second Valid commits the open slot unless its index equals
                                // one of the other two slots. Equal zeros count too: with indices
                                // {0, 0, 4} and slot 0 open, 0 == 0 refuses the commit with Error.
                                bool already_used = false;
                                switch (_selected_upgrade_slot)
                                {
                                    case 0: already_used = _upgrade_index[0] == _upgrade_index[1] || _upgrade_index[0] == _upgrade_index[2]; break;
                                    case 1: already_used = _upgrade_index[1] == _upgrade_index[0] || _upgrade_index[1] == _upgrade_index[2]; break;
                                    case 2: already_used = _upgrade_index[2] == _upgrade_index[0] || _upgrade_index[2] == _upgrade_index[1]; break;
                                }
                                if (already_used)
                                {
                                    SP_Game.AudioManager.PlaySound("Error");
                                    return;
                                }
                                // On commit the icon is refreshed, the gear is hidden and the slot
                                // sprite pulses. Copying the new index into
                                // _previous_upgrade_index makes it the value a later Back
                                // restores.
                                UpdateUpgradeIcon();
                                _gear.Visible = false;
                                HUD_Sprite upgrade_sprite = null; 
                                SP_Game.HUDManager.GetWindow("Upgrade" + _selected_upgrade_slot, ref upgrade_sprite);
                                upgrade_sprite.AddScalePulsation(0.2f, 1.0f, 1.2f, false);
                                _previous_upgrade_index[_selected_upgrade_slot] = _upgrade_index[_selected_upgrade_slot];
                                // Closing the slot with -1 keeps focus on Upgrade_Frame, so
                                // another slot can be opened without entering the frame again.
                                _selected_upgrade_slot = -1;
                                SP_Game.AudioManager.PlaySound("Equip");
                                // The highlight then jumps to an empty upgrade slot. Slot 0 tries
                                // 1 then 2, slot 1 tries 0 then 2, and slot 2 tries 1 then 0. For
                                // example, from slot 0 with indices {7, 3, 0} it moves to 2. If no
                                // other slot is 0, the highlight stays put.
                                switch (_current_selected_upgrade_slot)
                                { 
                                    case 0:
                                        if (_upgrade_index[1] == 0)
                                        {
                                            _current_selected_upgrade_slot = 1;
                                        }
                                        else if (_upgrade_index[2] == 0)
                                        {
                                            _current_selected_upgrade_slot = 2;
                                        }
                                        break;
                                    case 1: 
                                        if (_upgrade_index[0] == 0)
                                        {
                                            _current_selected_upgrade_slot = 0;
                                        }
                                        else if (_upgrade_index[2] == 0)
                                        {
                                            _current_selected_upgrade_slot = 2;
                                        }
                                        break;
                                    case 2: if (_upgrade_index[1] == 0)
                                        {
                                            _current_selected_upgrade_slot = 1;
                                        }
                                        else if (_upgrade_index[0] == 0)
                                        {
                                            _current_selected_upgrade_slot = 0;
                                        }
                                        break;
                                }
                                // The panel goes back to RoomInfos while focus stays on
                                // Upgrade_Frame.
                                SwitchInventoryRoomInfos(InventoryMode.RoomInfos);
                            }
                        }
                        break;
                    default:
                        {
                            // This commits an equipment slot. to_clear names another slot holding
                            // the same index as the one just chosen, so that one item never sits
                            // in two slots. The checks are separate ifs, so when several slots
                            // match, the last one checked wins. For LB the order is RB, RT, LT, so
                            // if RB and LT both equal LB's index, only LT is cleared.
                            SelectedFrame to_clear = SelectedFrame.None;
                            switch (_frame_entered)
                            {
                                case SelectedFrame.LB_Frame:
                                    if (_lb_index == _rb_index)
                                    {
                                        to_clear = SelectedFrame.RB_Frame;
                                    } 
                                    if (_lb_index == _rt_index)
                                    {
                                        to_clear = SelectedFrame.RT_Frame;
                                    } 
                                    if (_lb_index == _lt_index) 
                                    {
                                        to_clear = SelectedFrame.LT_Frame;
                                    }
                                    break;
                                case SelectedFrame.RB_Frame: 
                                    if (_rb_index == _lb_index) 
                                    {
                                        to_clear = SelectedFrame.LB_Frame;
                                    } 
                                    if (_rb_index == _rt_index) 
                                    {
                                        to_clear = SelectedFrame.RT_Frame;
                                    } 
                                    if (_rb_index == _lt_index) 
                                    {
                                        to_clear = SelectedFrame.LT_Frame;
                                    }
                                    break;
                                case SelectedFrame.LT_Frame:
                                    if (_lt_index == _lb_index) 
                                    {
                                        to_clear = SelectedFrame.LB_Frame;
                                    } 
                                    if (_lt_index == _rt_index) 
                                    {
                                        to_clear = SelectedFrame.RT_Frame;
                                    } 
                                    if (_lt_index == _rb_index) 
                                    {
                                        to_clear = SelectedFrame.RB_Frame;
                                    }
                                    break;
                                case SelectedFrame.RT_Frame:
                                    if (_rt_index == _lb_index) 
                                    {
                                        to_clear = SelectedFrame.LB_Frame;
                                    } 
                                    if (_rt_index == _lt_index) 
                                    {
                                        to_clear = SelectedFrame.LT_Frame;
                                    } 
                                    if (_rt_index == _rb_index) 
                                    {
                                        to_clear = SelectedFrame.RB_Frame;
                                    }
                                    break;
                            }
                            // The committed slot's icon is redrawn from its index before any
                            // clearing, and then the gear is hidden.
                            switch (_frame_entered)
                            {
                                case SelectedFrame.LB_Frame: UpdateLBItemIcon(); break;
                                case SelectedFrame.LT_Frame: UpdateLTItemIcon(); break;
                                case SelectedFrame.RB_Frame: UpdateRBItemIcon(); break;
                                case SelectedFrame.RT_Frame: UpdateRTItemIcon(); break;
                            }
                            _gear.Visible = false;
                            // The duplicate slot is emptied: its index becomes 0, it shows the
                            // empty icon and its entry leaves the chosen list. The list positions
                            // used are 0 for LB, 1 for LT, 2 for RB and 3 for RT, the same as in
                            // ClearSlot below.
                            if (to_clear != SelectedFrame.None)
                            {
                                switch (to_clear)
                                {
                                    case SelectedFrame.LB_Frame: _lb_index = 0; SwitchToIcon("LB_Item", "Equipements/Equipment_Empty"); RemoveItemFromChosenList(0); break;
                                    case SelectedFrame.LT_Frame: _lt_index = 0; SwitchToIcon("LT_Item", "Equipements/Equipment_Empty"); RemoveItemFromChosenList(1); break;
                                    case SelectedFrame.RB_Frame: _rb_index = 0; SwitchToIcon("RB_Item", "Equipements/Equipment_Empty"); RemoveItemFromChosenList(2); break;
                                    case SelectedFrame.RT_Frame: _rt_index = 0; SwitchToIcon("RT_Item", "Equipements/Equipment_Empty"); RemoveItemFromChosenList(3); break;
                                }
                            }
                            // The committed slot pulses, and the highlight moves to the first
                            // empty slot in a fixed order for each slot. LB tries LT, RT, RB; RB
                            // tries LB, LT, RT; LT tries RT, RB, LB; RT tries RB, LB, LT. For
                            // example, committing LB with LT filled and RT empty highlights RT.
                            // When no slot is 0, _frame_selected is left as it was.
                            HUD_Sprite sprite = null;
                            switch (_frame_entered)
                            {
                                case SelectedFrame.LB_Frame: SP_Game.HUDManager.GetWindow("LB_Item", ref sprite);
                                    sprite.AddScalePulsation(0.2f, 1.0f, 1.2f, false);
                                    if (_lt_index == 0)
                                    {
                                        _frame_selected = SelectedFrame.LT_Frame;
                                    }
                                    else if (_rt_index == 0)
                                    {
                                        _frame_selected = SelectedFrame.RT_Frame;
                                    }
                                    else if (_rb_index == 0)
                                    {
                                        _frame_selected = SelectedFrame.RB_Frame;
                                    }
                                    break;
                                case SelectedFrame.RB_Frame: SP_Game.HUDManager.GetWindow("RB_Item", ref sprite);
                                    sprite.AddScalePulsation(0.2f, 1.0f, 1.2f, false);
                                    if (_lb_index == 0)
                                    {
                                        _frame_selected = SelectedFrame.LB_Frame;
                                    }
                                    else if (_lt_index == 0)
                                    {
                                        _frame_selected = SelectedFrame.LT_Frame;
                                    }
                                    else if (_rt_index == 0)
                                    {
                                        _frame_selected = SelectedFrame.RT_Frame;
                                    }
                                    break;
                                case SelectedFrame.LT_Frame: SP_Game.HUDManager.GetWindow("LT_Item", ref sprite);
                                    sprite.AddScalePulsation(0.2f, 1.0f, 1.2f, false);
                                    if (_rt_index == 0)
                                    {
                                        _frame_selected = SelectedFrame.RT_Frame;
                                    }
                                    else if (_rb_index == 0)
                                    {
                                        _frame_selected = SelectedFrame.RB_Frame;
                                    }
                                    else if (_lb_index == 0)
                                    {
                                        _frame_selected = SelectedFrame.LB_Frame;
                                    }
                                    break;
                                case SelectedFrame.RT_Frame: SP_Game.HUDManager.GetWindow("RT_Item", ref sprite);
                                    sprite.AddScalePulsation(0.2f, 1.0f, 1.2f, false);
                                    if (_rb_index == 0)
                                    {
                                        _frame_selected = SelectedFrame.RB_Frame;
                                    }
                                    else if (_lb_index == 0)
                                    {
                                        _frame_selected = SelectedFrame.LB_Frame;
                                    }
                                    else if (_lt_index == 0)
                                    {
                                        _frame_selected = SelectedFrame.LT_Frame;
                                    }
                                    break;
                            }
                            // Focus returns to None. The build arrows are hidden here as well,
                            // even though this path did not show them.
                            _frame_entered = SelectedFrame.None;
                            SP_Game.HUDManager.GetWindow("Item_Arrow_Left", ref sprite);
                            sprite.Visible = false;
                            SP_Game.HUDManager.GetWindow("Item_Arrow_Right", ref sprite);
                            sprite.Visible = false;
                            SP_Game.AudioManager.PlaySound("Equip");
                            SwitchInventoryRoomInfos(InventoryMode.RoomInfos);
                        }
                        break;
                }
                // Reached by every Valid case that did not return early.
                _need_refresh = true;

            }
            // START
            if (_frame_entered != SelectedFrame.LB_Frame && _frame_entered != SelectedFrame.LT_Frame
                 && _frame_entered != SelectedFrame.RT_Frame && _frame_entered != SelectedFrame.RB_Frame
                 && _selected_item_index == -1 && _selected_upgrade_slot == -1)
            {
                // Start works only from the top level: no equipment slot focused, no build item
                // held and no upgrade slot open. It also needs the StartButton window to be
                // visible, and nothing in this method changes that visibility.
                HUD_Sprite start_button = null;
                SP_Game.HUDManager.GetWindow("StartButton", ref start_button);
                if (start_button.Visible && SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Start))
                {
                    // Audio content is unloaded and the move to the LoadingScreen begins. The
                    // screen it should load is chosen in the lines below.
                    SP_Game.AudioManager.UnloadContent();
                    MoveToScreen(typeof(LoadingScreen).FullName);
                    if (GlobalDatas.Instance.NextGameMode != GameMode.None)
                    {                       
                        if (ARCADE_MODE)
                        {
                            // In arcade mode the lives counter is refilled to its maximum before
                            // leaving.
                            GlobalDatas.Instance.CurrentDatas.BR_NbLives = GlobalDatas.Instance.CurrentDatas.BR_MaxLives;
                        }
                        // The action tutorial is shown before the stage. NEXT_GAME_MODE tells it
                        // which screen to continue to, built from the same "IxnoVik.Screens."
                        // prefix used below.
                        if (_need_action_tuto)
                        {
                            // With the action tutorial pending, the LoadingScreen is pointed at
                            // the action slide instead of the stage, and Interactive is false.
                            LoadingScreen.ScreenToLoad = typeof(TutorialSlideScreen).FullName;
                            TutorialSlideScreen.CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_Action;
                            TutorialSlideScreen.NEXT_GAME_MODE = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
                            TutorialSlideScreen.Interactive = false;

                            MoveToScreen(typeof(LoadingScreen).FullName);
                        }
                        else
                        {
                            // Boss rush (BOSS_RUSH_LEVEL of 0 or more) overrides the destination:
                            // the timer is reset, and the stage, room and game mode are forced to
                            // Stage1Screen, Boss_Room and FPPBoss. These writes must come before
                            // the next line, which builds the screen name from NextGameMode. They
                            // sit only in the branch without the tutorial, so when the action
                            // tutorial is pending they are not made here.
                            if (BOSS_RUSH_LEVEL >= 0)
                            {
                                GlobalDatas.Instance.BossRushTimer = 0.0f;
                                GlobalDatas.Instance.CurrentStage = typeof(Stage1Screen).Name;
                                GlobalDatas.Instance.NextRoom = "Boss_Room";
                                GlobalDatas.Instance.NextGameMode = GameMode.FPPBoss;
                            }
                            LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
                        }
                    }
                    else
                    {
                        // A NextGameMode of None sends the player to ArcadeRoomScreen instead of a
                        // stage.
                        LoadingScreen.ScreenToLoad = typeof(ArcadeRoomScreen).FullName;
                    }
                }
            }
            // BACK
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Back))
            {
                // The gear is hidden on every Back, whatever branch follows. The test below is the
                // same top-level test as Start. Build_Frame, Upgrade_Frame and None all pass it
                // when nothing is held or open, so Back from them tries to leave the screen rather
                // than leave the frame.
                _gear.Visible = false;
                if (_frame_entered != SelectedFrame.LB_Frame && _frame_entered != SelectedFrame.LT_Frame
                    && _frame_entered != SelectedFrame.RT_Frame && _frame_entered != SelectedFrame.RB_Frame
                    && _selected_item_index == -1 && _selected_upgrade_slot == -1)
                {
                    HUD_Sprite start_button = null;
                    SP_Game.HUDManager.GetWindow("StartButton", ref start_button);
                    // Leaving needs the StartButton to be visible. When it is hidden, a top-level
                    // Back only hides the gear and marks the refresh.
                    if (start_button.Visible)
                    {
                        // The unlock cell coordinates are set to -1 on the way out.
                        GlobalDatas.Instance.CurrentDatas.UnlockCellX = -1;
                        GlobalDatas.Instance.CurrentDatas.UnlockCellY = -1;
                        SP_Game.AudioManager.PlaySound("MenuBack");
                        // Outside arcade mode, Back returns to the stage screen named by
                        // CurrentStage, with MazeScreen told not to restart its music. In arcade
                        // mode the splash screen opens on the mode choice, with boss rush
                        // preselected and music on, when BOSS_RUSH_LEVEL is 0 or more; otherwise
                        // it opens on the arcade choice.
                        if (!ARCADE_MODE)
                        {
                            MoveToScreen(typeof(LoadingScreen).FullName);
                            LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.Instance.CurrentStage;
                            MazeScreen.START_MUSIC = false;

                        }
                        else
                        {
                            MoveToScreen(typeof(LoadingScreen).FullName);
                            LoadingScreen.ScreenToLoad = typeof(SplashScreen).FullName;
                            if (BOSS_RUSH_LEVEL >= 0)
                            {
                                SplashScreen.MenuState = Splash_State.ModeChoice;
                                SplashScreen._mode = SplashScreen.Mode.BossRush;
                                SplashScreen.START_MUSIC = true;
                            }
                            else
                            {
                                SplashScreen.MenuState = Splash_State.ArcadeChoice;
                            }
                        }
                    }
                }
                else
                {
                    // Back inside an edit undoes it instead of leaving the screen.
                    switch (_frame_entered)
                    {
                        case SelectedFrame.Upgrade_Frame:
                            {
                                // An open upgrade slot takes back its saved index and closes. The
                                // highlight jump reads _previous_upgrade_index at
                                // _selected_upgrade_slot, so it must run before that field is set
                                // to -1. It happens only when the restored index is not 0, and it
                                // tries the other slots in the same order as the commit path.
                                if (_selected_upgrade_slot != -1)
                                {
                                    _upgrade_index[_selected_upgrade_slot] = _previous_upgrade_index[_selected_upgrade_slot];
                                    UpdateUpgradeIcon();
                                    SwitchInventoryRoomInfos(InventoryMode.RoomInfos);
                                    SP_Game.AudioManager.PlaySound("MenuBack");
                                    if (_previous_upgrade_index[_selected_upgrade_slot] != 0)
                                    {
                                        switch (_current_selected_upgrade_slot)
                                        {
                                            case 0:
                                                if (_upgrade_index[1] == 0)
                                                {
                                                    _current_selected_upgrade_slot = 1;
                                                }
                                                else if (_upgrade_index[2] == 0)
                                                {
                                                    _current_selected_upgrade_slot = 2;
                                                }
                                                break;
                                            case 1:
                                                if (_upgrade_index[0] == 0)
                                                {
                                                    _current_selected_upgrade_slot = 0;
                                                }
                                                else if (_upgrade_index[2] == 0)
                                                {
                                                    _current_selected_upgrade_slot = 2;
                                                }
                                                break;
                                            case 2:
                                                if (_upgrade_index[1] == 0)
                                                {
                                                    _current_selected_upgrade_slot = 1;
                                                }
                                                else if (_upgrade_index[0] == 0)
                                                {
                                                    _current_selected_upgrade_slot = 0;
                                                }
                                                break;
                                        }
                                    }
                                    _selected_upgrade_slot = -1;
                                }
                            }
                            break;

                        case SelectedFrame.Build_Frame: 
                            {
                                // A held build item is dropped and the arrows are hidden; focus
                                // stays on Build_Frame.
                                if (_selected_item_index != -1)
                                {
                                    _selected_item_index = -1;
                                    HUD_Sprite sprite = null;
                                    SP_Game.HUDManager.GetWindow("Item_Arrow_Right", ref sprite);
                                    sprite.Visible = false;
                                    SP_Game.HUDManager.GetWindow("Item_Arrow_Left", ref sprite);
                                    sprite.Visible = false;
                                    SP_Game.AudioManager.PlaySound("MenuBack");
                                }
                            }
                            break;
                        case SelectedFrame.LB_Frame: 
                            // The slot takes back the index saved on entry, its icon is redrawn,
                            // the panel returns to RoomInfos and focus goes back to None. If the
                            // restored slot is filled, the highlight moves to the first empty
                            // slot, trying RB, LT, RT for LB. A restored empty slot keeps the
                            // highlight.
                            _lb_index = _previous_lb_index; 
                            UpdateLBItemIcon();
                            SwitchInventoryRoomInfos(InventoryMode.RoomInfos);
                            _frame_entered = SelectedFrame.None;
                            SP_Game.AudioManager.PlaySound("MenuBack");
                            if (_lb_index != 0)
                            {
                                if (_rb_index == 0)
                                {
                                    _frame_selected = SelectedFrame.RB_Frame;
                                }
                                else if (_lt_index == 0)
                                {
                                    _frame_selected = SelectedFrame.LT_Frame;
                                }
                                else if (_rt_index == 0)
                                {
                                    _frame_selected = SelectedFrame.RT_Frame;
                                }
                            }
                            break;
                        // Same undo for LT; the empty-slot search order is LB, RT, RB.
                        case SelectedFrame.LT_Frame: _lt_index = _previous_lt_index; UpdateLTItemIcon();
                            SwitchInventoryRoomInfos(InventoryMode.RoomInfos);
                            _frame_entered = SelectedFrame.None;
                            SP_Game.AudioManager.PlaySound("MenuBack");
                            if (_lt_index != 0)
                            {
                                if (_lb_index == 0)
                                {
                                    _frame_selected = SelectedFrame.LB_Frame;
                                }
                                else if (_rt_index == 0)
                                {
                                    _frame_selected = SelectedFrame.RT_Frame;
                                }
                                else if (_rb_index == 0)
                                {
                                    _frame_selected = SelectedFrame.RB_Frame;
                                }
                            }
                            break;
                        // Same undo for RB, searching LB, RT, LT.
                        case SelectedFrame.RB_Frame: _rb_index = _previous_rb_index; UpdateRBItemIcon();
                            SwitchInventoryRoomInfos(InventoryMode.RoomInfos);
                            _frame_entered = SelectedFrame.None;
                            SP_Game.AudioManager.PlaySound("MenuBack");
                            if (_rb_index != 0)
                            {
                                if (_lb_index == 0)
                                {
                                    _frame_selected = SelectedFrame.LB_Frame;
                                }
                                else if (_rt_index == 0)
                                {
                                    _frame_selected = SelectedFrame.RT_Frame;
                                }
                                else if (_lt_index == 0)
                                {
                                    _frame_selected = SelectedFrame.LT_Frame;
                                }
                            }
                            break;
                        // Same undo for RT, searching RB, LT, LB.
                        case SelectedFrame.RT_Frame: _rt_index = _previous_rt_index; UpdateRTItemIcon();
                            SwitchInventoryRoomInfos(InventoryMode.RoomInfos);
                            _frame_entered = SelectedFrame.None;
                            SP_Game.AudioManager.PlaySound("MenuBack");
                            if (_rt_index != 0)
                            {
                                if (_rb_index == 0)
                                {
                                    _frame_selected = SelectedFrame.RB_Frame;
                                }
                                else if (_lt_index== 0)
                                {
                                    _frame_selected = SelectedFrame.LT_Frame;
                                }
                                else if (_lb_index == 0)
                                {
                                    _frame_selected = SelectedFrame.LB_Frame;
                                }
                            }
                            break;
                    }
                }
                // Set for every Back, including top-level pushes that change nothing.
                _need_refresh = true;
            }
            // ClearSlot empties a slot without entering it. The two tests below cannot both hold
            // in one call, because the first one does not change _frame_entered.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.ClearSlot))
            {
                // At the top level it clears the highlighted equipment slot, using the same list
                // positions as the duplicate clearing above. When the highlight is on Build_Frame,
                // Upgrade_Frame or None, no slot changes, but the sound still plays and the
                // refresh is still marked.
                if (_frame_entered == SelectedFrame.None)
                {
                    switch (_frame_selected)
                    {
                        case SelectedFrame.LB_Frame: _lb_index = 0; SwitchToIcon("LB_Item", "Equipements/Equipment_Empty"); RemoveItemFromChosenList(0); break;
                        case SelectedFrame.LT_Frame: _lt_index = 0; SwitchToIcon("LT_Item", "Equipements/Equipment_Empty"); RemoveItemFromChosenList(1); break;
                        case SelectedFrame.RB_Frame: _rb_index = 0; SwitchToIcon("RB_Item", "Equipements/Equipment_Empty"); RemoveItemFromChosenList(2); break;
                        case SelectedFrame.RT_Frame: _rt_index = 0; SwitchToIcon("RT_Item", "Equipements/Equipment_Empty"); RemoveItemFromChosenList(3); break;
                    }
                    _need_refresh = true;
                    SP_Game.AudioManager.PlaySound("MenuBack");

                }
                // Inside Upgrade_Frame it empties the highlighted upgrade slot and its saved copy
                // together, so a later Back cannot bring the old upgrade back. It indexes by
                // _current_selected_upgrade_slot, not by the open slot, whether or not a slot is
                // open.
                if (_frame_entered == SelectedFrame.Upgrade_Frame)
                {
                    _previous_upgrade_index[_current_selected_upgrade_slot] = 0;
                    _upgrade_index[_current_selected_upgrade_slot] = 0;
                    SwitchToIcon("Upgrade" + _current_selected_upgrade_slot, "Upgrades/Upgrade_Empty");
                    _need_refresh = true;
                    SP_Game.AudioManager.PlaySound("MenuBack");
                }
            }
        }
    }
}
