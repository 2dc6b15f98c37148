/*
 * Runs the item choice screen. Each frame it animates instance scales, skips refresh and input
 * while a dialog box is open, and redraws the selection state when `_need_refresh` is set. On
 * teardown it stores the chosen upgrades and removes the HUD windows by name. `_frame_selected` is
 * the frame under the cursor and `_frame_entered` is the frame being edited. Slot values such as
 * `_lb_index` and `_upgrade_index[i]` are 1-based into the available lists, with 0 meaning an
 * empty slot. `RefreshCursorPosition` drives `RefreshInventory`, the button prompt refresh and the
 * description, so it runs after the chosen item list is rebuilt.
 */
namespace IxnoVik.Screens
{
public partial class ItemChoiceScreen
{
public void CustomActivity(bool firstTimeCalled)
{
float delta = FlatRedBall.TimeManager.SecondDifference;


// Animates up to 90 generator slots and skips empty ones. `ScaleZ` swings by 0.75 around the saved
// Z, at a rate set by `HitTimer`. For example, when the sine reaches 1, a saved Z of 1.0 gives
// 1.75.
NorroLor.SPG_Instance inst = null;
for (int i=0; i<90; i++)
{
inst = _instance_generator.GetInstance(i);
if (inst != null)
inst.ScaleZ = inst.ScaleSaved.Z + 0.75f * (float)System.Math.Sin(FlatRedBall.TimeManager.CurrentTime * inst.HitTimer);
}
// The animation above runs before this check, so it keeps playing while a dialog is open, but
// refresh and input are frozen.
if(SP_Game.HUDManager.DialogBox.IsOpen)
return;
// The chosen item list is rebuilt first because the cursor, inventory and button refreshes that
// follow read it. The flag is cleared only after every step has run.
if (_need_refresh)
			{
				RefreshChosenItemList();
				RefreshCursorPosition();
				UpdateMoneyRewards();
                RefreshHighlight();
				_need_refresh = false;
			}

			// Mouse/keyboard and gamepad use separate control handlers. The prompt refresh further
			// down makes the same split.
			if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
			{
				ManageKeyboardMouseControls();
			}
			else
			{
				ManageControls();
			}
}

public void CustomDestroy()
{
// The ship batch is removed from the renderer and the reference cleared, so a second destroy does
// not remove it twice.
if (_ship_drawable_batch != null)
{
GraphicEngine.RenderManager.Instance.RemoveModel(_ship_drawable_batch);
_ship_drawable_batch = null;
}

// Turns the 1-based upgrade slot values into copies stored in `_chosen_upgrade_array`, and 0
// becomes null. For example, `_upgrade_index[1] = 3` copies `_available_upgrade_list[2]` into slot
// 1.
for (int i = 0; i < MAX_UPGRADES; i++)
{
if (_upgrade_index[i] > 0)
{
_chosen_upgrade_array[i] = Entities.ItemManagement.Upgrades.GenericUpgrade.GetCopy(_available_upgrade_list[_upgrade_index[i] - 1], false);
}
else
_chosen_upgrade_array[i] = null;
}
// The number of life windows depends on the mode. A negative `BOSS_RUSH_LEVEL` uses `MaxLives`;
// any other value uses `BR_MaxLives`.
if (BOSS_RUSH_LEVEL < 0)
{
for (int i = 0; i < GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.MaxLives; i++)
SP_Game.HUDManager.RemoveWindow("Life" + i);
}
else
{
for (int i = 0; i < GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.BR_MaxLives; i++)
SP_Game.HUDManager.RemoveWindow("Life" + i);
}
// The gear's spin is stopped here while the reference still exists, because `_gear` is set to null
// further down.
_gear.DrawableBatch.RotationZVelocity = 0.0f;
SP_Game.HUDManager.RemoveWindow("Upgrades");

SP_Game.HUDManager.RemoveWindow("Upgrade0");
SP_Game.HUDManager.RemoveWindow("Upgrade1");
SP_Game.HUDManager.RemoveWindow("Upgrade2");

SP_Game.HUDManager.RemoveWindow("LB_Item");
SP_Game.HUDManager.RemoveWindow("LB_Button");
SP_Game.HUDManager.RemoveWindow("LT_Item");
SP_Game.HUDManager.RemoveWindow("LT_Button");
SP_Game.HUDManager.RemoveWindow("RB_Item");
SP_Game.HUDManager.RemoveWindow("RB_Button");
SP_Game.HUDManager.RemoveWindow("RT_Item");
SP_Game.HUDManager.RemoveWindow("RT_Button");

SP_Game.HUDManager.RemoveWindow("Item0");
SP_Game.HUDManager.RemoveWindow("Item1");
SP_Game.HUDManager.RemoveWindow("Item2");
SP_Game.HUDManager.RemoveWindow("Item3");

SP_Game.HUDManager.RemoveWindow("Item_Icon");
SP_Game.HUDManager.RemoveWindow("Item_Description");
SP_Game.HUDManager.RemoveWindow("Item_Arrow_Left");
SP_Game.HUDManager.RemoveWindow("Item_Arrow_Right");

SP_Game.HUDManager.RemoveWindow("Money");

SP_Game.HUDManager.RemoveWindow("Potions");

// Indexed windows are removed by rebuilding their names from the same prefixes and counts. The
// inventory entries use the current list sizes.
for (int i = 0; i < _nb_enemy_type; i++)
{
SP_Game.HUDManager.RemoveWindow("Enemy" + i);
}

for (int i = 0; i < MAX_ITEMS; i++)
{
SP_Game.HUDManager.RemoveWindow("EquipedItem" + i);
}

for (int i = 0; i < MAX_ITEMS; i++)
{
SP_Game.HUDManager.RemoveWindow("EquipedUpgrade" + i);
}

for (int i = 0; i < _available_item_list.Count; i++)
{
SP_Game.HUDManager.RemoveWindow("InventoryItem" + i);
}

for (int i = 0; i < _available_upgrade_list.Count; i++)
{
SP_Game.HUDManager.RemoveWindow("InventoryUpgrade" + i);
}

SP_Game.HUDManager.RemoveWindow("UpgradesInventory");
SP_Game.HUDManager.RemoveWindow("InventoryEquipment");
SP_Game.HUDManager.RemoveWindow("InventoryUpgrade");


SP_Game.HUDManager.RemoveWindow("StartBattle");
SP_Game.HUDManager.RemoveWindow("RoomInfos");
SP_Game.HUDManager.RemoveWindow("Objectives");
SP_Game.HUDManager.RemoveWindow("ObjectiveIcon");

SP_Game.HUDManager.RemoveWindow("Enemies");

SP_Game.HUDManager.RemoveWindow("ScoreLevels");

SP_Game.HUDManager.RemoveWindow("Cursor");
SP_Game.HUDManager.RemoveWindow("Gear");

SP_Game.HUDManager.RemoveWindow("Build_Order");

SP_Game.HUDManager.RemoveWindow("Description_Title");
SP_Game.HUDManager.RemoveWindow("Description_Text");
SP_Game.HUDManager.RemoveWindow("Required_Equip");
SP_Game.HUDManager.RemoveWindow("Required_Equip_Title");
SP_Game.HUDManager.RemoveWindow("HelpButton");
SP_Game.HUDManager.RemoveWindow("StartButton");
SP_Game.HUDManager.RemoveWindow("BackButton");

SP_Game.HUDManager.RemoveWindow("AButton");
SP_Game.HUDManager.RemoveWindow("BButton");
SP_Game.HUDManager.RemoveWindow("YButton");

// Each score level has three windows: level, reward and tick.
for (int i = 0; i < _room.ScoreLevels.Count; i++)
{
SP_Game.HUDManager.RemoveWindow("Level" + i);
SP_Game.HUDManager.RemoveWindow("Reward" + i);
SP_Game.HUDManager.RemoveWindow("Tick" + i);
}

if (_shine != null)
{
GraphicEngine.RenderManager.Instance.RemoveParticle(_shine);
_shine = null;
}

// `_room` must still be set here, since `Destroy` is called on it before the reference is dropped.
_room.Destroy();
_room = null;

_cursor = null;
_gear = null;

// Audio is unloaded only in arcade mode, and not when the next screen is the tutorial slide
// screen.
if (ARCADE_MODE && LoadingScreen.ScreenToLoad != "IxnoVik.Screens.TutorialSlideScreen")
SP_Game.AudioManager.UnloadContent();

// The HUD manager is unloaded last, after every named window has been removed.
SP_Game.HUDManager.Unload();
}

/// <summary>
/// This screen loads no static content.
/// </summary>
private static void CustomLoadStaticContent(string contentManagerName)
{

}

void RefreshCursorPosition()
			{
				// In gamepad mode the cursor is attached to the window of the selected frame. With
				// no matching frame, `window` stays null and so does the cursor's parent.
				if (!SP_Game.CustomInputManager.IsMouseKeyboardControl())
				{
				HUD.HUD_Sprite window = null;
					switch (_frame_selected)
					{
						case SelectedFrame.LB_Frame:
							SP_Game.HUDManager.GetWindow("LB_Item", ref window);
							break;
						case SelectedFrame.LT_Frame:
							SP_Game.HUDManager.GetWindow("LT_Item", ref window);
							break;
						case SelectedFrame.RB_Frame:
							SP_Game.HUDManager.GetWindow("RB_Item", ref window);
							break;
						case SelectedFrame.RT_Frame:
							SP_Game.HUDManager.GetWindow("RT_Item", ref window);
							break;
						case SelectedFrame.Build_Frame:
							// The build frame points at the window for the current item index, and
							// the upgrade frame at the window for the current slot.
							SP_Game.HUDManager.GetWindow("Item" + _current_selected_item_index, ref window);
							break;
						case SelectedFrame.Upgrade_Frame:
							SP_Game.HUDManager.GetWindow("Upgrade" + _current_selected_upgrade_slot, ref window);
							break;
					}
				_cursor.ParentWindow = window;
				// The cursor stays hidden while a dialog box is open.
				_cursor.Visible = (SP_Game.HUDManager.DialogBox.IsOpen ? false : true);
				}
				// Resets the panels first: markers are hidden and both panels dimmed. The switch
				// below then lights only the panel for the entered frame.
				RefreshInventory(-1, -1);

				
				switch (_frame_entered)
				{
					case SelectedFrame.LB_Frame :
						RefreshInventory(_lb_index, -1);
						break;
					case SelectedFrame.LT_Frame:
						RefreshInventory(_lt_index, -1);
						break;
					case SelectedFrame.RB_Frame:
						RefreshInventory(_rb_index, -1);
						break;
					case SelectedFrame.RT_Frame:
						RefreshInventory(_rt_index, -1);
						break;
					case SelectedFrame.Build_Frame:
						// In the build frame the cursor shows only while no item has been picked.
						_cursor.Visible = (_selected_item_index == -1);
						break;
					case SelectedFrame.Upgrade_Frame:
						// The upgrade panel is refreshed only once a slot is chosen, using that
						// slot's 1-based upgrade value.
						if(_selected_upgrade_slot != -1)
							RefreshInventory(-1, _upgrade_index[_selected_upgrade_slot]);
						break;
				}

				// Prompt layouts differ between mouse/keyboard and gamepad, so each mode has its
				// own refresh.
				if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
				{
				   RefreshKMButtonDisplay();
				}
				else
				    RefreshButtonDisplay();
				
				RefreshItemDescription();
			}

			/// <summary>
			/// Both parameters are 1-based positions in the available lists, and -1 means none is
			/// given. Passing an item index lights the equipment panel and places equipped markers
			/// on item icons; an upgrade index does the same for upgrades.
			/// </summary>
			void RefreshInventory(int item_index = -1, int upgrade_index = -1)
			{
				HUD.HUD_Sprite window=null;
				int count = 0;
				// Every marker is hidden first, so only those re-parented below become visible.
				for (int i = 0; i < MAX_ITEMS; i++)
				{
					SP_Game.HUDManager.GetWindow("EquipedItem" + i, ref window);
					window.Visible = false;
				}
				for (int i = 0; i < MAX_UPGRADES; i++)
				{
					SP_Game.HUDManager.GetWindow("EquipedUpgrade" + i, ref window);
					window.Visible = false;
				}
				// Both panels are set to the dim saturation 0.02. The next check resets one of
				// them to 0 when exactly one index is given.
				SP_Game.HUDManager.GetWindow("InventoryEquipment", ref window);
				window.Saturation = 0.02f;
				SP_Game.HUDManager.GetWindow("InventoryUpgrade", ref window);
				window.Saturation = 0.02f;
				if (item_index != -1 && upgrade_index == -1)
				{
					SP_Game.HUDManager.GetWindow("InventoryEquipment", ref window);
					window.Saturation = 0.0f;
				}
				else if (item_index == -1 && upgrade_index != -1)
				{
					SP_Game.HUDManager.GetWindow("InventoryUpgrade", ref window);
					window.Saturation = 0.0f;
				}


				// An item gets a marker when any shoulder slot holds it, unless that slot is the
				// frame being edited. `count` packs the markers into `EquipedItem0`,
				// `EquipedItem1` and so on. For example, with `_lb_index = 2` and `_rt_index = 4`
				// while editing RB, markers go on `InventoryItem1` and `InventoryItem3`.
				if (item_index > -1)
				{
                   count = 0;
					for (int i = 0; i < _available_item_list.Count; i++)
					{
						if (((_lb_index - 1 == i) && _frame_entered != SelectedFrame.LB_Frame) || ((_rb_index - 1 == i) && _frame_entered != SelectedFrame.RB_Frame) || ((_lt_index - 1 == i) && _frame_entered != SelectedFrame.LT_Frame) || ((_rt_index - 1 == i) && _frame_entered != SelectedFrame.RT_Frame))
						{
							HUD.HUD_Sprite win = null;
							SP_Game.HUDManager.GetWindow("InventoryItem" + i, ref win);
							SP_Game.HUDManager.GetWindow("EquipedItem" + count, ref window);
							window.ParentWindow = win;
							// Markers stay hidden while the inventory is in room-info mode.
							window.Visible = (_inventory_mode == InventoryMode.RoomInfos ? false : true);
							count++;
						}
						SP_Game.HUDManager.GetWindow("InventoryItem" + i, ref window);
						if (item_index == -1 && upgrade_index != -1)
						{
							window.Saturation = 0.4f;
						}
						else
							window.Saturation = 0.0f;
					}
				}

				// `count` restarts so upgrade markers fill `EquipedUpgrade0` upward, independent
				// of the item markers.
				count = 0;
				if (upgrade_index > -1)
				{
					for (int i = 0; i < _available_upgrade_list.Count; i++)
					{
						// An upgrade is marked when one of the three slots holds it, unless that
						// slot is the one being edited. Upgrade markers are drawn at 0.7 scale.
						if (((_upgrade_index[0] - 1 == i) && _selected_upgrade_slot != 0) || ((_upgrade_index[1] - 1 == i) && _selected_upgrade_slot != 1) || ((_upgrade_index[2] - 1 == i) && _selected_upgrade_slot != 2))
						{

							HUD.HUD_Sprite win = null;
							SP_Game.HUDManager.GetWindow("InventoryUpgrade" + i, ref win);
							SP_Game.HUDManager.GetWindow("EquipedUpgrade" + count, ref window);
							window.ParentWindow = win;
							window.Visible = (_inventory_mode == InventoryMode.RoomInfos ? false : true);
							window.Scale = new Microsoft.Xna.Framework.Vector2(0.7f);
							count++;
						}
						SP_Game.HUDManager.GetWindow("InventoryUpgrade" + i, ref window);
						if (item_index != -1 && upgrade_index == -1)
						{
							window.Saturation = 0.4f;
						}
						else
							window.Saturation = 0.0f;
					}
				}
				// In gamepad mode the cursor moves to the icon for the given 1-based index, so it
				// subtracts 1.
				if (item_index > -1 && !SP_Game.CustomInputManager.IsMouseKeyboardControl())
				{
					SP_Game.HUDManager.GetWindow("InventoryItem" + (item_index-1), ref window);
					_cursor.ParentWindow = window;
				}
				// The cursor's scale pulsation uses 0.7/0.9 on an upgrade icon and 0.9/1.2
				// otherwise.
				if(upgrade_index>-1 && !SP_Game.CustomInputManager.IsMouseKeyboardControl())
				{
					SP_Game.HUDManager.GetWindow("InventoryUpgrade" + (upgrade_index-1), ref window);
					_cursor.ParentWindow = window;
					_cursor.AddScalePulsation(0.5f, 0.7f, 0.9f, true);
				}
				else if (!SP_Game.CustomInputManager.IsMouseKeyboardControl())
				{
					_cursor.AddScalePulsation(0.5f, 0.9f, 1.2f, true);
				}
			}
/// <summary>
/// Sets the prompt buttons for mouse/keyboard control. It also decides visibility for the shoulder
/// buttons, the start battle label and the Start/Back buttons.
/// </summary>
void RefreshKMButtonDisplay()
{
HUD.HUD_Sprite a=null;
// No edit is in progress: either no frame is entered, or the upgrade frame is entered without a
// slot chosen.
if (_frame_entered == SelectedFrame.None || (_frame_entered == SelectedFrame.Upgrade_Frame && _selected_upgrade_slot == -1)) //pas de selection en cours
			   {
			   	if (_frame_selected == SelectedFrame.None)//pas de cadre selectionné
					   {
					    SP_Game.HUDManager.GetWindow("AButton", ref a);
						a.Visible = false;
					    SP_Game.HUDManager.GetWindow("BButton", ref a);
						a.Visible = false;
					     SP_Game.HUDManager.GetWindow("YButton", ref a);
						a.Visible = false;
					   }
					   else //selection ok
					   {
					   // `position` is true when the selected slot is empty (value 0). The A
					   // prompt then sits at x 0.4 on its own; otherwise it moves to 0.2 and the Y
					   // prompt appears beside it. The build frame leaves `position` true.
					   bool position = true;
					   switch (_frame_selected)
						{
				   			case SelectedFrame.LB_Frame :
				   			            position = _lb_index == 0;
										break;
							case SelectedFrame.RB_Frame :
				   			            position = _rb_index == 0;
										break;
							case SelectedFrame.LT_Frame :
				   			            position = _lt_index == 0;
										break;
							case SelectedFrame.RT_Frame :
				   			            position = _rt_index == 0;
										break;
							case SelectedFrame.Upgrade_Frame :
				   			            position = _upgrade_index[_current_selected_upgrade_slot] == 0;
										break;
				   		}
							if (position)
							{
				   			SP_Game.HUDManager.GetWindow("AButton", ref a);
							a.SetText(Locales.Strings.ToolTip_SelectEquipment);
							a.Visible = true;
							a.Position = new Microsoft.Xna.Framework.Vector2(0.4f, 0.9f);
							SP_Game.HUDManager.GetWindow("YButton", ref a);
							a.Visible = false;
							}
							else
							{
							SP_Game.HUDManager.GetWindow("AButton", ref a);
							a.SetText(Locales.Strings.ToolTip_SelectEquipment);
							a.Visible = true;
							a.Position = new Microsoft.Xna.Framework.Vector2(0.2f, 0.9f);
							SP_Game.HUDManager.GetWindow("YButton", ref a);
							a.Visible = true;
							}
						   SP_Game.HUDManager.GetWindow("BButton", ref a);
						   a.Visible = false;

					   }
			   }
			   else
			   {
				   // An edit is in progress. Prompts are still hidden when no frame is under the
				   // cursor.
				   if (_frame_selected == SelectedFrame.None)//pas de cadre selectionné
					   {
					    SP_Game.HUDManager.GetWindow("AButton", ref a);
						a.Visible = false;
					    SP_Game.HUDManager.GetWindow("BButton", ref a);
						a.Visible = false;
					     SP_Game.HUDManager.GetWindow("YButton", ref a);
						a.Visible = false;
					   }
				   else
				   {
					   SP_Game.HUDManager.GetWindow("BButton", ref a);
					   // B is shown except in the build frame while no item has been picked.
					   a.Visible = !(_frame_entered == SelectedFrame.Build_Frame && _selected_item_index == -1);
					   bool position = true;
					   switch (_frame_selected)
						{
				   			case SelectedFrame.LB_Frame :
				   			            position = _lb_index == 0;
										break;
							case SelectedFrame.RB_Frame :
				   			            position = _rb_index == 0;
										break;
							case SelectedFrame.LT_Frame :
				   			            position = _lt_index == 0;
										break;
							case SelectedFrame.RT_Frame :
				   			            position = _rt_index == 0;
										break;
							case SelectedFrame.Upgrade_Frame :
				   			            position = _upgrade_index[_current_selected_upgrade_slot] == 0;
										break;
				   		}
						   SP_Game.HUDManager.GetWindow("AButton", ref a);
						   a.SetText(Locales.Strings.ToolTip_SelectEquipment);
						   a.Visible = true;
						   // A is centred at x 0.4 only for an empty slot in the build frame with
						   // nothing picked; every other case uses 0.2.
						   if(position && _frame_entered == SelectedFrame.Build_Frame && _selected_item_index == -1)
							{
							a.Position = new Microsoft.Xna.Framework.Vector2(0.4f, 0.9f);
							}
							else
							{
						    a.Position = new Microsoft.Xna.Framework.Vector2(0.2f, 0.9f);
							}
						   SP_Game.HUDManager.GetWindow("YButton", ref a);
						   a.Visible = !position && _frame_entered == SelectedFrame.None;
				   }

			   }
			   // `all` is true when no shoulder frame is entered and no item or upgrade selection
			   // is pending. Each shoulder button shows in that case or when its own frame is
			   // entered, but only if items are available.
			   bool all = (_frame_entered != SelectedFrame.LB_Frame && _frame_entered != SelectedFrame.LT_Frame && _frame_entered != SelectedFrame.RT_Frame && _frame_entered != SelectedFrame.RB_Frame && _selected_item_index == -1 && _selected_upgrade_slot == -1);
			   SP_Game.HUDManager.GetWindow("LB_Button", ref a);
			   a.Visible = (all || _frame_entered == SelectedFrame.LB_Frame) && _available_item_list.Count > 0;
			   SP_Game.HUDManager.GetWindow("RB_Button", ref a);
			   a.Visible = (all || _frame_entered == SelectedFrame.RB_Frame) && _available_item_list.Count > 0;
			   SP_Game.HUDManager.GetWindow("LT_Button", ref a);
			   a.Visible = (all || _frame_entered == SelectedFrame.LT_Frame) && _available_item_list.Count > 0;
			   SP_Game.HUDManager.GetWindow("RT_Button", ref a);
			   a.Visible = (all || _frame_entered == SelectedFrame.RT_Frame) && _available_item_list.Count > 0;

			   SP_Game.HUDManager.GetWindow("StartBattle", ref a);
			   a.Visible = (all);
			         

			   	// In the tutorial, Start and Back also require at least one upgrade slot above 0
			   	// or one chosen item. For example, all slots at 0 with every item null keeps both
			   	// hidden.
			   	if(_need_action_tuto)
												{
													
													bool test = false;
													for (int i = 0; i < _upgrade_index.Length; i++)
													{
														if (_upgrade_index[i] > 0)
														{
															test = true;
														}
														}
													for (int i = 0; i < _chosen_item_array.Length; i++)
													{
														if ( _chosen_item_array[i] != null)
														{
															test = true;
														}
														}
													all = all && test;
												}
			   SP_Game.HUDManager.GetWindow("StartButton", ref a);
			   a.Visible = (all);

			   SP_Game.HUDManager.GetWindow("BackButton", ref a);
			   a.Visible = (all);
}
/// <summary>
/// Sets the same prompts for gamepad control. Unlike the mouse/keyboard version, A stays visible
/// and only its position changes when nothing is selected.
/// </summary>
void RefreshButtonDisplay()
{
HUD.HUD_Sprite a=null;
			   if (_frame_entered == SelectedFrame.None || (_frame_entered == SelectedFrame.Upgrade_Frame &&  _selected_upgrade_slot == -1)) //pas de selection en cours
			   {
				   // `position` starts false here, so frames with no case (build or none) put A at
				   // 0.2 and show Y.
				   bool position = false;
				   switch (_frame_selected)
						{
				   			case SelectedFrame.LB_Frame :
				   			            position = _lb_index == 0;
										break;
							case SelectedFrame.RB_Frame :
				   			            position = _rb_index == 0;
										break;
							case SelectedFrame.LT_Frame :
				   			            position = _lt_index == 0;
										break;
							case SelectedFrame.RT_Frame :
				   			            position = _rt_index == 0;
										break;
							case SelectedFrame.Upgrade_Frame :
				   			            position = _upgrade_index[_current_selected_upgrade_slot] == 0;
										break;
				   		}
					   SP_Game.HUDManager.GetWindow("AButton", ref a);
					   if (position)
						{
				   			a.Position = new Microsoft.Xna.Framework.Vector2(0.4f, 0.9f);
						}
						else
						{
									a.Position = new Microsoft.Xna.Framework.Vector2(0.2f, 0.9f);
						}
						
						a.SetText(Locales.Strings.ToolTip_SelectEquipment);
					   SP_Game.HUDManager.GetWindow("BButton", ref a);
					   a.Visible = false;
					   SP_Game.HUDManager.GetWindow("YButton", ref a);
					   // Y is offered only when the selected slot holds something.
					   a.Visible = !position;
			   }
			   else
			   {
				   
					   SP_Game.HUDManager.GetWindow("AButton", ref a);
					   // While editing, A is centred only in the build frame before an item is
					   // picked. B is shown in every other editing case.
					   if(_frame_entered == SelectedFrame.Build_Frame && _selected_item_index == -1)
						{
						a.Position = new Microsoft.Xna.Framework.Vector2(0.4f, 0.9f);
						}
						else
						{
						a.Position = new Microsoft.Xna.Framework.Vector2(0.2f, 0.9f);
						}
					   a.SetText(Locales.Strings.ToolTip_SelectEquipment);
					   SP_Game.HUDManager.GetWindow("BButton", ref a);
					   a.Visible = !(_frame_entered == SelectedFrame.Build_Frame && _selected_item_index == -1);
					   SP_Game.HUDManager.GetWindow("YButton", ref a);
					   a.Visible = false;
				   
			   }
			   // Shoulder buttons, the start battle label and Start/Back follow the same rules as
			   // the mouse/keyboard version.
			   bool all = (_frame_entered != SelectedFrame.LB_Frame && _frame_entered != SelectedFrame.LT_Frame && _frame_entered != SelectedFrame.RT_Frame && _frame_entered != SelectedFrame.RB_Frame && _selected_item_index == -1 && _selected_upgrade_slot == -1);
			   SP_Game.HUDManager.GetWindow("LB_Button", ref a);
			   a.Visible = (all || _frame_entered == SelectedFrame.LB_Frame) && _available_item_list.Count > 0;
			   SP_Game.HUDManager.GetWindow("RB_Button", ref a);
			   a.Visible = (all || _frame_entered == SelectedFrame.RB_Frame) && _available_item_list.Count > 0;
			   SP_Game.HUDManager.GetWindow("LT_Button", ref a);
			   a.Visible = (all || _frame_entered == SelectedFrame.LT_Frame) && _available_item_list.Count > 0;
			   SP_Game.HUDManager.GetWindow("RT_Button", ref a);
			   a.Visible = (all || _frame_entered == SelectedFrame.RT_Frame) && _available_item_list.Count > 0;

			   SP_Game.HUDManager.GetWindow("StartBattle", ref a);
			   a.Visible = (all);
				
				// The tutorial rule is the same: Start and Back need at least one equipped upgrade
				// or chosen item.
				if(_need_action_tuto)
				{
					
					bool test = false;
					for (int i = 0; i < _upgrade_index.Length; i++)
					{
						if (_upgrade_index[i] > 0)
						{
							test = true;
						}
						}
					for (int i = 0; i < _chosen_item_array.Length; i++)
					{
						if ( _chosen_item_array[i] != null)
						{
							test = true;
						}
						}
					all = all && test;
				}

			   SP_Game.HUDManager.GetWindow("StartButton", ref a);
			   a.Visible = (all);

			   SP_Game.HUDManager.GetWindow("BackButton", ref a);
			   a.Visible = (all);
}
}
}
