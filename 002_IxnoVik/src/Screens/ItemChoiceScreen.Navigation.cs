/*
 * Handles directional navigation on the item choice screen and keeps the chosen item list and its
 * HUD windows in step. Two fields drive it: _frame_selected says which frame has the cursor, and
 * _frame_entered says which frame the cursor is inside, with None meaning the player is still
 * moving between frames. The four direction handlers switch on _frame_entered. They either move
 * between frames, step through a grid of upgrades or items laid out five per row, or move and
 * reorder the chosen items. The slot index helpers split the available items into a group with a
 * positive Cooldown and a group with zero Cooldown, treat each group as rows of five, and return
 * one-based list positions where zero means an empty slot. The LB and LT icon updaters copy the
 * picked item into _chosen_item_array, whose UnlockedIndex values order the "Item" HUD windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxnoVik.Entities.ItemManagement;
using Microsoft.Xna.Framework.Input;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using IxnoVik.HUD;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Upgrades;

namespace IxnoVik.Screens
{
    public partial class ItemChoiceScreen
    {
        #region Fields

        #endregion

        /// <summary>
        /// Places newItem in the given slot (0 to 3) of _chosen_item_array and gives it an
        /// UnlockedIndex. That number is its position in the chosen-items row and selects the HUD
        /// window named "Item" plus the number. Replacing an occupied slot keeps the old item's
        /// position, while filling an empty slot appends after the items already there.
        /// </summary>
        private void AddItemInChosenList(int slot, GenericItem newItem)
        {
            int index = 0;
            // The old item's UnlockedIndex is read before the slot is cleared, so the replacement
            // appears in the same HUD window and the other items keep their positions.
            if (_chosen_item_array[slot] != null)
            {
                index = _chosen_item_array[slot].UnlockedIndex;
                _chosen_item_array[slot] = null;
            }
            else
            {

                // For an empty slot the position is the count of items already chosen. Example:
                // with items in slots 0 and 3, index becomes 2, so the new item takes the third
                // position and window "Item2".
                foreach(GenericItem item in _chosen_item_array)
                {
                    if (item != null)
                        index++;
                }
            }
            newItem.UnlockedIndex = index; 

            // Slots map to gamepad buttons in order: 0 left shoulder, 1 left trigger, 2 right
            // shoulder, 3 right trigger. Any other slot number leaves AssociatedButton as it was.
            switch (slot)
            {
                case 0:
                    newItem.AssociatedButton = Xbox360GamePad.Button.LeftShoulder;
                    break;
                case 1:
                    newItem.AssociatedButton = Xbox360GamePad.Button.LeftTrigger;
                    break;
                case 2:
                    newItem.AssociatedButton = Xbox360GamePad.Button.RightShoulder;
                    break;
                case 3:
                    newItem.AssociatedButton = Xbox360GamePad.Button.RightTrigger;
                    break;
            }

            _chosen_item_array[slot] = newItem;
            
            // Retextures window "Item"+index with the equipment sheet and sets its UV to the cell
            // for the item's Icon, so the chosen-items row shows the new item at its position.
            if(newItem != null)
            {
                HUD_Sprite iconWindow = null;
                SP_Game.HUDManager.SwitchTexture("Item" + index, "Equipements/Equipments_Sheet");
                SP_Game.HUDManager.GetWindow("Item" + index, ref iconWindow);
                GenericItem.GetEquipmentUV(newItem.Icon, ref iconWindow.DrawableBatch.UV);
            }

            
            
        }

        /// <summary>
        /// Clears a slot and closes the gap in the UnlockedIndex order, because every chosen item
        /// positioned after the removed one moves back by one. Example: with positions 0, 1 and 2,
        /// removing the item at 1 turns 2 into 1. An already empty slot changes nothing.
        /// </summary>
        private void RemoveItemFromChosenList(int slot)
        {
            if(_chosen_item_array[slot] != null)
            {
                for(int i = 0; i < _chosen_item_array.Length; i++)
                {
                    GenericItem item = _chosen_item_array[i];
                    if (item != null && item.UnlockedIndex > _chosen_item_array[slot].UnlockedIndex)
                        item.UnlockedIndex -= 1;
                }

                
                // The slot is cleared only after the loop, because the loop uses the removed
                // item's UnlockedIndex as its comparison point.
                _chosen_item_array[slot] = null;
            }
        }
        /// <summary>
        /// Opens the window only when SwitchTexture reports success, so a failed texture switch
        /// leaves the window's open state as it was.
        /// </summary>
        public void SwitchToIcon(string window_name, string new_icon_name)
        {
            if(SP_Game.HUDManager.SwitchTexture(window_name, new_icon_name))
            {
                SP_Game.HUDManager.OpenWindow(window_name);
            }
        }

        /// <summary>
        /// Switches between the room information view and the inventory windows for equipment,
        /// upgrades or both. It does this by opening or closing the two panel windows and toggling
        /// the visibility of each slot window.
        /// </summary>
        private void SwitchInventoryRoomInfos(InventoryMode mode)
        {
            // Asking for the current mode does nothing, so the refresh and the money update below
            // run only on an actual change.
            if(_inventory_mode == mode)
                return;

            _inventory_mode = mode;

            HUD_Sprite winHUD = null;

            switch (_inventory_mode)
            {
                // Room infos closes both panels and hides every available and equipped slot
                // window. RefreshInventory is not called in this case.
                case InventoryMode.RoomInfos:
                    SP_Game.HUDManager.CloseWindow("InventoryEquipment");
                    SP_Game.HUDManager.CloseWindow("InventoryUpgrade");

                    // Window names are a prefix plus a zero-based position, and the loops visit
                    // one window for each entry of the available lists and for each of the
                    // MAX_ITEMS or MAX_UPGRADES equipped slots.
                    for(int i = 0; i < _available_item_list.Count; i ++)
                    {
                        SP_Game.HUDManager.GetWindow("InventoryItem" + i, ref winHUD);
                        winHUD.Visible = false;
                    }

                    for(int i = 0; i < _available_upgrade_list.Count; i ++)
                    {
                        SP_Game.HUDManager.GetWindow("InventoryUpgrade" + i, ref winHUD);
                        winHUD.Visible = false;
                    }
                    for(int i = 0; i < MAX_UPGRADES; i ++)
                    {
                        SP_Game.HUDManager.GetWindow("EquipedUpgrade" + i, ref winHUD);
                        winHUD.Visible = false;
                    }
                    for (int i = 0; i < MAX_ITEMS; i ++)
                    {
                        SP_Game.HUDManager.GetWindow("EquipedItem" + i, ref winHUD);
                        winHUD.Visible = false;
                    }

                    break;
                // All opens both panels, shows every slot window of both kinds, and then refreshes
                // the inventory contents.
                case InventoryMode.All:
                    SP_Game.HUDManager.OpenWindow("InventoryEquipment");
                    SP_Game.HUDManager.OpenWindow("InventoryUpgrade");

                    for (int i = 0; i < _available_item_list.Count; i++)
                    {
                        SP_Game.HUDManager.GetWindow("InventoryItem" + i, ref winHUD);
                        winHUD.Visible = true;
                    }

                    for (int i = 0; i < _available_upgrade_list.Count; i++)
                    {
                        SP_Game.HUDManager.GetWindow("InventoryUpgrade" + i, ref winHUD);
                        winHUD.Visible = true;
                    }
                    for (int i = 0; i < MAX_UPGRADES; i++)
                    {
                        SP_Game.HUDManager.GetWindow("EquipedUpgrade" + i, ref winHUD);
                        winHUD.Visible = true;
                    }
                    for (int i = 0; i < MAX_ITEMS; i++)
                    {
                        SP_Game.HUDManager.GetWindow("EquipedItem" + i, ref winHUD);
                        winHUD.Visible = true;
                    }

                    RefreshInventory();
                    break;

                // Equipments only opens and shows the item-related windows. It neither closes nor
                // hides the upgrade windows, so those keep whatever state the previous mode left.
                case InventoryMode.Equipments:
                    SP_Game.HUDManager.OpenWindow("InventoryEquipment");

                    for (int i = 0; i < _available_item_list.Count; i++)
                    {
                        SP_Game.HUDManager.GetWindow("InventoryItem" + i, ref winHUD);
                        winHUD.Visible = true;
                    }

                    for (int i = 0; i < MAX_ITEMS; i++)
                    {
                        SP_Game.HUDManager.GetWindow("EquipedItem" + i, ref winHUD);
                        winHUD.Visible = true;
                    }

                    RefreshInventory();
                    
                    break;

                // Upgrades mirrors the equipments case for the upgrade windows and leaves the item
                // windows as they were.
                case InventoryMode.Upgrades:
                    SP_Game.HUDManager.OpenWindow("InventoryUpgrade");

                    for (int i = 0; i < _available_upgrade_list.Count; i++)
                    {
                        SP_Game.HUDManager.GetWindow("InventoryUpgrade" + i, ref winHUD);
                        winHUD.Visible = true;
                    }
                    for (int i = 0; i < MAX_UPGRADES; i++)
                    {
                        SP_Game.HUDManager.GetWindow("EquipedUpgrade" + i, ref winHUD);
                        winHUD.Visible = true;
                    }

                    RefreshInventory();
                    break;
            }

            // Runs after every real mode change, including the switch to room infos.
            UpdateMoneyRewards();

        }
        
        /// <summary>
        /// Handles Up. Outside any frame it moves the cursor between frames, and inside the upgrade
        /// frame it moves up one row of five with wrap. Inside a slot frame it asks
        /// ComputeNewIndexUp for the item one row above, and inside the build frame it leaves to LB
        /// when no item is held.
        /// </summary>
        private void ManageUpDirection()
        {          
            switch (_frame_entered)
            {
                case SelectedFrame.None:
                    switch(_frame_selected)
                    {
                        // Up from a top frame goes straight into the upgrade frame and enters it
                        // in the same step, unlike the moves below, which only change the
                        // selection.
                        case SelectedFrame.LT_Frame:
                            _frame_selected = SelectedFrame.Upgrade_Frame;
                            _frame_entered = SelectedFrame.Upgrade_Frame;
                            break;
                        case SelectedFrame.LB_Frame:
                            _frame_selected = SelectedFrame.LT_Frame;
                            break;
                        case SelectedFrame.RT_Frame:
                            _frame_selected = SelectedFrame.Upgrade_Frame;
                            _frame_entered = SelectedFrame.Upgrade_Frame;
                            break;
                        case SelectedFrame.RB_Frame:
                            _frame_selected = SelectedFrame.RT_Frame;
                            break;
                        // From the build frame the cursor goes back to LB and stays outside any
                        // frame.
                        case SelectedFrame.Build_Frame:
                            _frame_selected = SelectedFrame.LB_Frame;
                            _frame_entered = SelectedFrame.None;
                            break;
                    }
   
                    break;
                case SelectedFrame.Upgrade_Frame:
                    // Only acts when an upgrade slot is open for choosing. _upgrade_index holds
                    // one-based positions in _available_upgrade_list, laid out five per row.
                    if (_selected_upgrade_slot != -1)
                    {
                        // min_value is the column, 1 to 5, of the current index. Example: for
                        // index 8, (7 % 5) + 1 = 3.
                        int min_value = (_upgrade_index[_selected_upgrade_slot] - 1) % 5 + 1;
                        _upgrade_index[_selected_upgrade_slot] -= 5;

                        // Moving above the first row wraps to the lowest row in the same column.
                        // Example with 12 upgrades and index 3: 3 - 5 = -2, the column is 3, and k
                        // climbs from 3 to 8 and stops because 13 exceeds 12, so the index becomes
                        // 8.
                        if (_upgrade_index[_selected_upgrade_slot] <= 0)
                        {
                            int k = min_value;
                            while (k + 5 <= _available_upgrade_list.Count)
                            {
                                k += 5;
                            }
                            _upgrade_index[_selected_upgrade_slot] = k;
                        }
                    }
                    break;
                case SelectedFrame.Build_Frame:
                    // While no chosen item is picked up, Up leaves the build frame for LB. With an
                    // item held, Up does nothing here.
                    if (_selected_item_index == -1)
                    {
                        _frame_selected = SelectedFrame.LB_Frame;
                        _frame_entered = SelectedFrame.None;
                    }
                    break;

                // In a slot frame, the slot's one-based item index moves up a row within its
                // cooldown group, or into the other group when there is no row above.
                case SelectedFrame.LB_Frame:
                    _lb_index = ComputeNewIndexUp(_lb_index);
                    break;

                case SelectedFrame.RB_Frame:
                    _rb_index = ComputeNewIndexUp(_rb_index);
                    break;

                case SelectedFrame.LT_Frame:
                    _lt_index = ComputeNewIndexUp(_lt_index);
                    break;

                case SelectedFrame.RT_Frame:
                    _rt_index = ComputeNewIndexUp(_rt_index);
                    break;
            }
        }

        

        /// <summary>
        /// Handles Down, the reverse of ManageUpDirection. Between frames it moves the cursor
        /// toward the build frame, and inside the upgrade frame it moves down a row or leaves when
        /// no slot is open. Inside a slot frame it asks ComputeNewIndexDown for the item one row
        /// below.
        /// </summary>
        private void ManageDownDirection()
        {
            switch (_frame_entered)
            {
                case SelectedFrame.None:

                    // Counts how many of the four slots hold an item, since a slot index above
                    // zero means one is equipped.
                    int nb_items = 0;
                    if (_lb_index > 0)
                        nb_items++;
                    if (_lt_index > 0)
                        nb_items++;
                    if (_rb_index > 0)
                        nb_items++;
                    if (_rt_index > 0)
                        nb_items++;

                    switch (_frame_selected)
                    {

                        // Down from the upgrade frame lands on LB and leaves the cursor outside
                        // any frame.
                        case SelectedFrame.Upgrade_Frame:
                            _frame_selected = SelectedFrame.LB_Frame;
                            _frame_entered = SelectedFrame.None;
                            break;

                        case SelectedFrame.LT_Frame:
                            _frame_selected = SelectedFrame.LB_Frame;
                            break;
                        case SelectedFrame.LB_Frame:
                            // The build frame can only be entered when at least one slot is
                            // equipped, and the build cursor starts at chosen position 0.
                            if (nb_items > 0)
                            {
                                _current_selected_item_index = 0;
                                _frame_selected = SelectedFrame.Build_Frame;
                                _frame_entered = SelectedFrame.Build_Frame;
                            }
                            break;

                        case SelectedFrame.RT_Frame:
                            _frame_selected = SelectedFrame.RB_Frame;
                            break;
                        case SelectedFrame.RB_Frame:
                            if (nb_items > 0)
                            {
                                _current_selected_item_index = 0;
                                _frame_selected = SelectedFrame.Build_Frame;
                                _frame_entered = SelectedFrame.Build_Frame;
                            }
                            break;

                        

                    }



                    break;
                case SelectedFrame.Upgrade_Frame:
                    if (_selected_upgrade_slot != -1)
                    {
                        // Down moves one row of five further, and running past the last upgrade
                        // wraps to the top row in the same column.
                        int min_value = (_upgrade_index[_selected_upgrade_slot] - 1) % 5 + 1;
                        _upgrade_index[_selected_upgrade_slot] += 5;

                        // Example with 12 upgrades and index 9: the column is (8 % 5) + 1 = 4, and
                        // 14 exceeds 12, so the index becomes 4.
                        if (_upgrade_index[_selected_upgrade_slot] > _available_upgrade_list.Count)
                            _upgrade_index[_selected_upgrade_slot] = min_value;
                    }
                    else
                    {
                        
                        // With no slot open, Down leaves the upgrade frame for LT and resets the
                        // highlighted upgrade slot to the first one.
                        _frame_selected = SelectedFrame.LT_Frame;
                        _frame_entered = SelectedFrame.None;
                        _current_selected_upgrade_slot = 0;

                    }

                    break;

                // Slot frames move their one-based item index one row down.
                case SelectedFrame.LB_Frame:
                    _lb_index = ComputeNewIndexDown(_lb_index);
                    break;

                case SelectedFrame.RB_Frame:
                    _rb_index = ComputeNewIndexDown(_rb_index);
                    break;

                case SelectedFrame.LT_Frame:
                    _lt_index = ComputeNewIndexDown(_lt_index);
                    break;

                case SelectedFrame.RT_Frame:
                    _rt_index = ComputeNewIndexDown(_rt_index);
                    break;
            }
        }

        /// <summary>
        /// Handles Left. It cycles the highlighted upgrade slot or moves within an upgrade row, and
        /// steps a slot frame's item index within its row. In the build frame it moves the cursor
        /// or drags the held item, and between frames it moves from the right column of frames to
        /// the left one.
        /// </summary>
        private void ManageLeftDirection()
        {
            switch (_frame_entered)
            {
                case SelectedFrame.Upgrade_Frame:
                    // With no slot open, the highlighted upgrade slot moves left, wrapping from 0
                    // to MAX_UPGRADES - 1.
                    if (_selected_upgrade_slot == -1)
                    {
                        _current_selected_upgrade_slot--;
                        if (_current_selected_upgrade_slot < 0)
                            _current_selected_upgrade_slot = MAX_UPGRADES - 1;
                    }
                    else
                    {
                        // These are the bounds of the current row in one-based terms. Example with
                        // 12 upgrades and index 11: the row starts at (10 / 5) * 5 + 1 = 11 and
                        // ends at Math.Min(14, 11) + 1 = 12, so the short last row is clamped to
                        // the list size.
                        int min_page_value = ((_upgrade_index[_selected_upgrade_slot] - 1) / 5) * 5 + 1;
                        int max_page_value = Math.Min(((1 + ((_upgrade_index[_selected_upgrade_slot] - 1) / 5)) * 5) - 1, _available_upgrade_list.Count -1) + 1;

                        _upgrade_index[_selected_upgrade_slot]--;

                        // Stepping left from a row's first entry wraps to the row's last entry.
                        // With index 11 above, 10 falls below 11 and becomes 12.
                        if(_upgrade_index[_selected_upgrade_slot] < 0 || _upgrade_index[_selected_upgrade_slot] < min_page_value)
                        {
                            _upgrade_index[_selected_upgrade_slot] = max_page_value;
                        }
                        
                    }
                    break;

                case SelectedFrame.LB_Frame:
                    _lb_index = ComputeNewIndexLeft(_lb_index);
                    break;

                case SelectedFrame.LT_Frame:
                    _lt_index = ComputeNewIndexLeft(_lt_index);
                    break;

                case SelectedFrame.RB_Frame:
                    _rb_index = ComputeNewIndexLeft(_rb_index);
                    break;

                case SelectedFrame.RT_Frame:
                    _rt_index = ComputeNewIndexLeft(_rt_index);
                    break;

                case SelectedFrame.Build_Frame:
                    // With nothing held, Left moves the build cursor to the previous chosen
                    // position, wrapping to MaxItems - 1.
                    if (_selected_item_index == -1)
                    {
                        int tmp_ind = _current_selected_item_index;

                        _current_selected_item_index--;
                        if (_current_selected_item_index < 0)
                        {
                            _current_selected_item_index = MaxItems - 1;
                        }

                        // The move is kept only if a chosen item has that UnlockedIndex, otherwise
                        // the cursor returns to where it was. Example: with chosen items at 0 and
                        // 1 and a MaxItems of 4, Left from 0 tries 3, finds no item there and
                        // stays at 0.
                        bool available = false;
                        for (int i = 0; i < _chosen_item_array.Length; i++)
                        {
                            if (_chosen_item_array[i] != null && _chosen_item_array[i].UnlockedIndex == _current_selected_item_index)
                            {
                                available = true;
                                break;
                            }
                        }

                        if (!available)
                        {
                            _current_selected_item_index = tmp_ind;
                        }
                        
                    }
                    else
                    {
                        // With an item held, Left swaps it with the item one position earlier by
                        // exchanging their UnlockedIndex values, and the held position and cursor
                        // follow it. At position 0 nothing moves.
                        if (_selected_item_index > 0)
                        {
                            GenericItem oneDown = null, oneUp = null;

                            for (int i = 0; i < _chosen_item_array.Length; i++)
                            {

                                if (_chosen_item_array[i] != null)
                                {
                                    if (_chosen_item_array[i].UnlockedIndex == _selected_item_index)
                                    {
                                        oneUp = _chosen_item_array[i];
                                    }

                                    if (_chosen_item_array[i].UnlockedIndex == (_selected_item_index - 1))
                                    {
                                        oneDown = _chosen_item_array[i];
                                    }
                                }
                            }

                            // Both items are found before either index changes, because changing
                            // one inside the loop could make the later comparison match the wrong
                            // item.
                            if (oneUp != null)
                                oneUp.UnlockedIndex -= 1;
                            if (oneDown != null)
                                oneDown.UnlockedIndex += 1;

                            _selected_item_index--;
                            _current_selected_item_index = _selected_item_index;
                        }

                        // Reparents the two arrow windows to the held item's "Item" window so the
                        // arrows follow it. This runs even when the item was already at position
                        // 0.
                        HUD_Sprite arrow_win_left = null, parent = null, arrow_win_right = null;
                        SP_Game.HUDManager.GetWindow("Item" + _selected_item_index, ref parent);
                        SP_Game.HUDManager.GetWindow("Item_Arrow_Left", ref arrow_win_left);
                        arrow_win_left.ParentWindow = parent;
                        SP_Game.HUDManager.GetWindow("Item_Arrow_Right", ref arrow_win_right);
                        arrow_win_right.ParentWindow = parent;
                    }
                    break;

                // Between frames, Left moves from the right column to the left one, RT to LT and
                // RB to LB, and every other frame keeps the cursor.
                case SelectedFrame.None:
                    switch (_frame_selected)
                    {
                        case SelectedFrame.RT_Frame:
                            _frame_selected = SelectedFrame.LT_Frame;
                            break;
                        case SelectedFrame.RB_Frame:
                            _frame_selected = SelectedFrame.LB_Frame;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles Right, mirroring ManageLeftDirection with forward steps and wraps.
        /// </summary>
        private void ManageRightDirection()
        {
            switch (_frame_entered)
            {
                case SelectedFrame.Upgrade_Frame:
                    if (_selected_upgrade_slot == -1)
                    {
                        // With no slot open, the highlighted upgrade slot moves right, wrapping
                        // from MAX_UPGRADES - 1 to 0.
                        _current_selected_upgrade_slot = (_current_selected_upgrade_slot + 1) % MAX_UPGRADES;
                    }
                    else
                    {
                        int min_page_value = ((_upgrade_index[_selected_upgrade_slot] - 1) / 5) * 5 + 1;
                        _upgrade_index[_selected_upgrade_slot]++;
                        // Stepping right past a row's fifth entry or past the last upgrade wraps
                        // to the row's first entry. Examples: index 5 becomes 6, which starts a
                        // new row since (6 - 1) % 5 is 0, so it goes back to 1. With 12 upgrades,
                        // index 12 becomes 13, which is past the list, so it goes back to 11.
                        if ((_upgrade_index[_selected_upgrade_slot] - 1) % 5 == 0 || _upgrade_index[_selected_upgrade_slot] > _available_upgrade_list.Count)
                        {
                            _upgrade_index[_selected_upgrade_slot] = min_page_value;
                        }
                    }
                    break;

                case SelectedFrame.LB_Frame:
                    _lb_index = ComputeNewIndexRight(_lb_index);
                    break;

                case SelectedFrame.LT_Frame:
                    _lt_index = ComputeNewIndexRight(_lt_index);
                    break;

                case SelectedFrame.RB_Frame:
                    _rb_index = ComputeNewIndexRight(_rb_index);

                    break;

                case SelectedFrame.RT_Frame:
                    _rt_index = ComputeNewIndexRight(_rt_index);
                    break;

                case SelectedFrame.Build_Frame:
                    // Moves the build cursor to the next chosen position, wrapping at the array
                    // length. The move is kept only if a chosen item has that UnlockedIndex.
                    if (_selected_item_index == -1)
                    {
                        int tmp_ind = _current_selected_item_index;

                        _current_selected_item_index++;

                        if (_current_selected_item_index >= _chosen_item_array.Length)
                        {
                            _current_selected_item_index = 0;
                        }

                        bool available = false;
                        for (int i = 0; i < _chosen_item_array.Length; i++)
                        {
                            if (_chosen_item_array[i] != null && _chosen_item_array[i].UnlockedIndex == _current_selected_item_index)
                            {
                                available = true;
                                break;
                            }
                        }
                        
                        if (!available)
                        {
                            _current_selected_item_index = tmp_ind;
                        }
                        
                    }
                    else
                    {
                        // maxIndex is the highest used position, so a held item already there
                        // cannot move further right.
                        int maxIndex = 0;
                        for (int i = 0; i < _chosen_item_array.Length; i++)
                        {
                            if (_chosen_item_array[i] != null)
                                maxIndex = Math.Max(maxIndex, _chosen_item_array[i].UnlockedIndex);
                        }
                        if (_selected_item_index < maxIndex)
                        {

                            GenericItem oneDown = null, oneUp = null;

                            for (int i = 0; i < _chosen_item_array.Length; i++)
                            {

                                if (_chosen_item_array[i] != null)
                                {
                                    if (_chosen_item_array[i].UnlockedIndex == _selected_item_index)
                                    {
                                        oneUp = _chosen_item_array[i];
                                    }

                                    if (_chosen_item_array[i].UnlockedIndex == (_selected_item_index + 1))
                                    {
                                        oneDown = _chosen_item_array[i];
                                    }
                                }

                            }

                            // Exchanges UnlockedIndex values with the item one position later, and
                            // then the held position and cursor follow the held item.
                            if (oneDown != null)
                                oneDown.UnlockedIndex -= 1;
                            if (oneUp != null)
                                oneUp.UnlockedIndex += 1;




                            _selected_item_index++;
                            _current_selected_item_index = _selected_item_index;
                        }

                        // The arrow windows are reparented to the held item's window even when no
                        // swap happened.
                        HUD_Sprite arrow_win_left = null, parent = null;
                        SP_Game.HUDManager.GetWindow("Item" + _selected_item_index, ref parent);
                        SP_Game.HUDManager.GetWindow("Item_Arrow_Left", ref arrow_win_left);
                        arrow_win_left.ParentWindow = parent;

                        HUD_Sprite arrow_win_right = null;
                        SP_Game.HUDManager.GetWindow("Item_Arrow_Right", ref arrow_win_right);
                        arrow_win_right.ParentWindow = parent;
                    }
                    break;

                case SelectedFrame.None:
                    // Between frames, Right moves from the left column to the right one, LT to RT
                    // and LB to RB, and the frames listed below keep the cursor where it is.
                    switch (_frame_selected)
                    {
                        case SelectedFrame.LT_Frame:
                            _frame_selected = SelectedFrame.RT_Frame;
                            break;
                        case SelectedFrame.LB_Frame:
                            _frame_selected = SelectedFrame.RB_Frame;
                            break;
                        case SelectedFrame.RT_Frame:
                        case SelectedFrame.RB_Frame:
                        case SelectedFrame.Build_Frame:
                        case SelectedFrame.Upgrade_Frame:

                            break;
                    }

                    
                    break;
            }
        }

       

        /// <summary>
        /// Returns the one-based position of the first upgrade whose Icon differs from the upgrades
        /// in slots 0, 1 and 2. It skips the comparison for the highlighted slot itself and for any
        /// slot whose index is zero or below. Example: with slot 0 highlighted, slot 1 holding
        /// upgrade 1 and slot 2 empty, position 1 is rejected and 2 is returned when upgrade 2 has
        /// another icon.
        /// </summary>
        private int ComputeFirstFreeUpgradeIndex()
        {
            for(int i = 0; i < _available_upgrade_list.Count; i++)
            {
                if ((_current_selected_upgrade_slot == 0 || _upgrade_index[0] <= 0 || _available_upgrade_list[_upgrade_index[0] - 1].Icon != _available_upgrade_list[i].Icon) &&
                    (_current_selected_upgrade_slot == 1 || _upgrade_index[1] <= 0 || _available_upgrade_list[_upgrade_index[1] - 1].Icon != _available_upgrade_list[i].Icon) &&
                    (_current_selected_upgrade_slot == 2 || _upgrade_index[2] <= 0 || _available_upgrade_list[_upgrade_index[2] - 1].Icon != _available_upgrade_list[i].Icon))
                    return i + 1;
            }
            
            // When every upgrade shares an icon with one of the other slots, or the list is empty,
            // the first position is returned.
            return 1;
        }

        /// <summary>
        /// Returns the zero-based list position of the first available item whose Icon matches none
        /// of the four equipped slots. cd_first decides which group is searched first, items with a
        /// positive Cooldown or items with zero Cooldown, and the other group is searched next. An
        /// item with a negative Cooldown belongs to neither group and is never returned by these
        /// loops.
        /// </summary>
        private int ComputeFirstFreeItemIndex(bool cd_first)
        {
            int tmp_index = -1;

            if (cd_first)
            {
                for (int i = 0; i < _available_item_list.Count; i++)
                {
                    if (_available_item_list[i].Cooldown > 0)
                    {
                        if (tmp_index == -1)
                            tmp_index = i;
                        // Slot indices are one-based, so _lb_index - 1 reads the equipped item,
                        // and a zero index means an empty slot that excludes no icon.
                        if ((_lb_index == 0 || _available_item_list[_lb_index - 1].Icon != _available_item_list[i].Icon) &&
                               (_lt_index == 0 || _available_item_list[_lt_index - 1].Icon != _available_item_list[i].Icon) &&
                               (_rb_index == 0 || _available_item_list[_rb_index - 1].Icon != _available_item_list[i].Icon) &&
                               (_rt_index == 0 || _available_item_list[_rt_index - 1].Icon != _available_item_list[i].Icon))
                            return i;
                    }
                }
                for (int i = 0; i < _available_item_list.Count; i++)
                {
                    if (_available_item_list[i].Cooldown == 0f)
                    {
                        if (tmp_index == -1)
                            tmp_index = i;
                        if ((_lb_index == 0 || _available_item_list[_lb_index - 1].Icon != _available_item_list[i].Icon) &&
                               (_lt_index == 0 || _available_item_list[_lt_index - 1].Icon != _available_item_list[i].Icon) &&
                               (_rb_index == 0 || _available_item_list[_rb_index - 1].Icon != _available_item_list[i].Icon) &&
                               (_rt_index == 0 || _available_item_list[_rt_index - 1].Icon != _available_item_list[i].Icon))
                            return i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < _available_item_list.Count; i++)
                {
                    if (_available_item_list[i].Cooldown == 0f)
                    {
                        if (tmp_index == -1)
                            tmp_index = i;
                        if ((_lb_index == 0 || _available_item_list[_lb_index - 1].Icon != _available_item_list[i].Icon) &&
                               (_lt_index == 0 || _available_item_list[_lt_index - 1].Icon != _available_item_list[i].Icon) &&
                               (_rb_index == 0 || _available_item_list[_rb_index - 1].Icon != _available_item_list[i].Icon) &&
                               (_rt_index == 0 || _available_item_list[_rt_index - 1].Icon != _available_item_list[i].Icon))
                            return i;
                    }
                }
                for (int i = 0; i < _available_item_list.Count; i++)
                {
                    if (_available_item_list[i].Cooldown > 0)
                    {
                        if (tmp_index == -1)
                            tmp_index = i;
                        if ((_lb_index == 0 || _available_item_list[_lb_index - 1].Icon != _available_item_list[i].Icon) &&
                               (_lt_index == 0 || _available_item_list[_lt_index - 1].Icon != _available_item_list[i].Icon) &&
                               (_rb_index == 0 || _available_item_list[_rb_index - 1].Icon != _available_item_list[i].Icon) &&
                               (_rt_index == 0 || _available_item_list[_rt_index - 1].Icon != _available_item_list[i].Icon))
                            return i;
                    }
                }
            }
            
            // Zero is returned when every candidate repeats an equipped icon or the list is empty.
            return 0;
        }

        /// <summary>
        /// Returns the one-based list position one step left of index within its row of five, where
        /// rows are counted inside a single cooldown group. The group is the current item's. For an
        /// empty slot (index 0) it is the positive-cooldown group when any item has a cooldown, and
        /// otherwise the zero-cooldown group.
        /// </summary>
        private int ComputeNewIndexLeft(int index)
        {
            bool isCDFirst = _available_item_list.Any(item => item.Cooldown > 0);
            if (index > 0)
                isCDFirst = _available_item_list[index - 1].Cooldown > 0;

            int nb_mod_items = 0;

            // mod_list holds the group's items in list order. nb_mod_items counts the group items
            // before index, which gives the current item's zero-based position in the group, and
            // it stays 0 for index 0.
            List<GenericItem> mod_list = new List<GenericItem>(20);
            for (int i = 0; i < _available_item_list.Count; i++)
            {
                if (isCDFirst && _available_item_list[i].Cooldown > 0 || !isCDFirst && _available_item_list[i].Cooldown == 0f)
                {
                    mod_list.Add(_available_item_list[i]);
                    if(i < index - 1)
                        nb_mod_items ++;
                }
            }

            // These are the row bounds as zero-based positions in the group. Example with seven
            // group items and the current item at position 5: the row runs from 5 to Math.Min(9,
            // 6) = 6, so Left to 4 falls below 5 and wraps to 6.
            int min_page_value = (nb_mod_items / 5) * 5;
            int max_page_value = Math.Min(((1 + (nb_mod_items / 5)) * 5) - 1, mod_list.Count -1);


            int tmp_index = nb_mod_items;
            tmp_index--;
            // For an empty slot the step gives -1, which wraps to the end of the first row: the
            // fifth group item, or the last one when the group is shorter.
            if (tmp_index < 0 || tmp_index < min_page_value)
            {
                tmp_index = max_page_value;
            }

            // Turns the group position back into a list position by matching with Equals. When
            // entries are equal, the earliest one wins.
            for(int i = 0; i < _available_item_list.Count; i ++)
            {
                if(mod_list[tmp_index].Equals(_available_item_list[i]))
                {
                    tmp_index = i;
                    break;
                }
            }
            mod_list = null;

            // Adds one so the result uses the same one-based convention as the slot indices.
            return tmp_index + 1;

            
        }

        /// <summary>
        /// Returns the one-based list position one step right of index within its row of five
        /// inside its cooldown group. The group and the current position are found the same way as
        /// in ComputeNewIndexLeft.
        /// </summary>
        private int ComputeNewIndexRight(int index)
        {
            bool isCDFirst = _available_item_list.Any(item => item.Cooldown > 0);
            if (index > 0)
                isCDFirst = _available_item_list[index - 1].Cooldown > 0;

            int nb_mod_items = 0;

            List<GenericItem> mod_list = new List<GenericItem>(20);
            for (int i = 0; i < _available_item_list.Count; i++)
            {
                if (isCDFirst && _available_item_list[i].Cooldown > 0 || !isCDFirst && _available_item_list[i].Cooldown == 0f)
                {
                    mod_list.Add(_available_item_list[i]);
                    if(i < index - 1)
                        nb_mod_items++;
                }
            }

            int min_page_value = (nb_mod_items / 5) * 5;

            int tmp_index = nb_mod_items;
            tmp_index++;
            // Stepping onto a multiple of five starts the next row, and stepping past the group
            // ends it, so both cases wrap to the row start. Example: position 4 steps to 5, which
            // wraps to 0. For an empty slot the position counts as 0, so Right lands on the
            // group's second item when there is one.
            if (tmp_index % 5 == 0 || tmp_index >= mod_list.Count)
            {
                tmp_index = min_page_value;
            }

            // The group position is mapped back to a list position by Equals, the same way as in
            // ComputeNewIndexLeft.
            for(int i = 0; i < _available_item_list.Count; i ++)
            {
                if(mod_list[tmp_index].Equals(_available_item_list[i]))
                {
                    tmp_index = i;
                    break;
                }
            }
            mod_list = null;
            return tmp_index + 1;

            
        }

        /// <summary>
        /// Returns the one-based list position of the item one row of five lower in the same
        /// column. It walks forward through the whole list, counting only items of the current
        /// group. If the group runs out, it moves to the same column in the first row of the other
        /// group, and if that also fails it returns index unchanged.
        /// </summary>
        private int ComputeNewIndexDown(int index)
        {
            // An empty slot counts as being in the positive-cooldown group.
            bool isCDFirst = true;
            if (index > 0)
                isCDFirst = _available_item_list[index - 1].Cooldown > 0;

            int nb_mod_items = 0;

            // nb_mod_items becomes the current item's zero-based position inside its group. For
            // index 0 the break never triggers, so it becomes the size of the whole group.
            for (int i = 0; i < _available_item_list.Count; i++)
            {
                if (isCDFirst && _available_item_list[i].Cooldown > 0 || !isCDFirst && _available_item_list[i].Cooldown == 0f)
                {
                    if (i == index - 1)
                        break;
                    nb_mod_items++;
                }
            }

            // Walks forward until five more group items have been passed, and the fifth one is
            // directly below.
            int ret_val = index;
            int nb = 5;
            bool join_limit = false;

            do
            {
                ret_val++;
                if (ret_val > _available_item_list.Count)
                {
                    join_limit = true;
                    break;
                }

                if ((_available_item_list[ret_val - 1].Cooldown > 0 && isCDFirst != false)
                    || (_available_item_list[ret_val - 1].Cooldown == 0 && !isCDFirst))
                    nb--;
            }
            while (nb > 0);

            // Example with positive-cooldown items at 1 to 7 and zero-cooldown items at 8 to 12:
            // Down from 3 passes only 4 to 7, runs off the list and switches group. The column is
            // 2 % 5 = 2, so the third zero-cooldown item, 10, is returned. Down from 2 instead
            // reaches 7 directly.
            if (join_limit)
            {
                join_limit = false;
                isCDFirst = !isCDFirst;
                ret_val = 0;
                nb = nb_mod_items % 5 + 1;
                do
                {
                    ret_val++;
                    if (ret_val > _available_item_list.Count)
                    {
                        join_limit = true;
                        break;
                    }

                    if ((_available_item_list[ret_val - 1].Cooldown > 0 && isCDFirst != false)
                        || (_available_item_list[ret_val - 1].Cooldown == 0 && !isCDFirst))
                        nb--;
                }
                while (nb > 0);
            }

            // If the other group has fewer items than the column needs, the index stays where it
            // was.
            if (join_limit)
                ret_val = index;

            return ret_val;
        }

        /// <summary>
        /// Returns the one-based list position one row of five higher in the same column. It walks
        /// backward, counting only group items. At the top it moves to the same column on the last
        /// row of the other group, and otherwise it returns index unchanged.
        /// </summary>
        private int ComputeNewIndexUp(int index)
        {
            bool isCDFirst = true;
            if (index > 0)
                isCDFirst = _available_item_list[index - 1].Cooldown > 0;

            int nb_mod_items = 0;
            for (int i = 0; i < _available_item_list.Count; i++)
            {
                if (isCDFirst && _available_item_list[i].Cooldown > 0 || !isCDFirst && _available_item_list[i].Cooldown == 0f)
                {
                    if (i == index - 1)
                        break;
                    nb_mod_items++;
                }
            }


            int ret_val = index;
            int nb = 5;
            bool join_limit = false;

            // Walks back until five group items have been passed, and the fifth one is directly
            // above.
            do
            {
                ret_val--;
                if (ret_val < 1)
                {
                    join_limit = true;
                    break;
                }

                if ((_available_item_list[ret_val - 1].Cooldown > 0 && isCDFirst != false)
                    || (_available_item_list[ret_val - 1].Cooldown == 0 && !isCDFirst))
                    nb--;
            }
            while (nb > 0);

            // At the top, the other group is scanned forward from its start to the current column,
            // then repeatedly five group items further while enough entries follow.
            if (join_limit)
            {
                join_limit = false;
                isCDFirst = !isCDFirst;
                ret_val = 0;
                nb = nb_mod_items % 5 + 1;
                int bestSol = -1;

                // Example with positive-cooldown items at 1 to 7 and zero-cooldown items at 8 to
                // 12: Up from 9 passes 8, reaches the start and switches group. The column is 1 %
                // 5 = 1, so the scan matches 2 and stores it because 7 < 12. It then counts five
                // more to reach 7, where 12 is not below 12, so 7 is returned.
                do
                {
                    ret_val++;
                    if (ret_val > _available_item_list.Count)
                    {
                        if (bestSol == -1)
                        {
                            join_limit = true;
                            break;
                        }
                        else
                        {
                            ret_val = bestSol;
                            break;
                        }
                    }

                    if ((_available_item_list[ret_val - 1].Cooldown > 0 && isCDFirst != false)
                        || (_available_item_list[ret_val - 1].Cooldown == 0 && !isCDFirst))
                    {
                        nb--;
                        if (nb <= 0)
                        {
                            // A match is kept as bestSol, and the count restarts at five, only
                            // while more than five list entries lie beyond it. Otherwise the loop
                            // ends on the current match. If the scan runs off the list after a
                            // restart, bestSol is used.
                            if (ret_val + 5 < _available_item_list.Count)
                            {
                                bestSol = ret_val;
                                nb = 5;
                            }
                        }

                    }
                }
                while (nb > 0);
            }

            // join_limit is set only when the other group has no item in that column, and then
            // index is kept.
            if (join_limit)
                ret_val = index;

            return ret_val;
        }

        /// <summary>
        /// Refreshes the LB icon window from _lb_index and mirrors the choice into chosen slot 0.
        /// An equipped item gets the equipment sheet, the UV cell of its Icon and an entry in the
        /// chosen list. An empty slot gets the empty texture and is removed from the chosen list.
        /// </summary>
        public void UpdateLBItemIcon()
        {
            if(_lb_index > 0)
            {
                SwitchToIcon("LB_Item", "Equipements/Equipments_Sheet");
                HUD_Sprite item_win = null;
                SP_Game.HUDManager.GetWindow("LB_Item", ref item_win);

                GenericItem.GetEquipmentUV(_available_item_list[_lb_index - 1].Icon, ref item_win.DrawableBatch.UV);

                // The item returned by GetCopy goes into chosen slot 0, which AddItemInChosenList
                // ties to the left shoulder button and to the next free "Item" window.
                AddItemInChosenList(0, GenericItem.GetCopy(_available_item_list[_lb_index - 1], false));
            }
            else
            {
                // RemoveItemFromChosenList also shifts later chosen items back by one position.
                SwitchToIcon("LB_Item", "Equipements/Equipment_Empty");
                RemoveItemFromChosenList(0);
            }            
        }

        /// <summary>
        /// Same as UpdateLBItemIcon, but for the LT window, _lt_index and chosen slot 1, which
        /// AddItemInChosenList ties to the left trigger.
        /// </summary>
        public void UpdateLTItemIcon()
        {
            if (_lt_index > 0)
            {
                SwitchToIcon("LT_Item", "Equipements/Equipments_Sheet");
                HUD_Sprite item_win = null;
                SP_Game.HUDManager.GetWindow("LT_Item", ref item_win);

                GenericItem.GetEquipmentUV(_available_item_list[_lt_index - 1].Icon, ref item_win.DrawableBatch.UV);

                AddItemInChosenList(1, GenericItem.GetCopy(_available_item_list[_lt_index - 1], false));
            }
            else
            {
                SwitchToIcon("LT_Item", "Equipements/Equipment_Empty");
                RemoveItemFromChosenList(1);
            }
        }
    }
}
