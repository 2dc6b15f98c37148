/*
 * Handles one pass of keyboard and mouse input for the item choice screen. The Help, Start and
 * Back buttons come first; each of them can leave the screen through LoadingScreen after setting
 * the static fields that tell the next screen what to load. After that, the work depends on
 * _inventory_mode. In RoomInfos the pointer picks a frame: four build slots whose items can be
 * swapped, four equipment frames and three upgrade slots. In Equipments and Upgrades a list is
 * shown: hovering previews an entry in the edited frame, a left click commits it and a right click
 * restores the saved value. _frame_selected (the frame under the pointer), _frame_entered (the
 * frame being edited), _need_refresh and _cursor carry state between calls.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using IxnoVik.HUD;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.Screens
{
    public partial class ItemChoiceScreen : Screen
    {
        /// <summary>
        /// Many branches return early: on leaving the screen, on a right-click cancel, or on a
        /// rejected action. In those cases the cursor visibility update at the end of the method
        /// does not run on that pass.
        /// </summary>
        void ManageKeyboardMouseControls()
        {
			// Help opens the build tutorial slide in interactive mode. NEXT_GAME_MODE is set from
			// the current screen's ToString, so the tutorial is handed this screen's name to go
			// back to.
			if(SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Help))
			{
				IxnoVik.Screens.LoadingScreen.ScreenToLoad = "IxnoVik.Screens.TutorialSlideScreen";
				TutorialSlideScreen.CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_Build;
				TutorialSlideScreen.NEXT_GAME_MODE = ScreenManager.CurrentScreen.ToString();
				TutorialSlideScreen.Interactive = true;
                MoveToScreen(typeof(LoadingScreen).FullName);
				return;
			}
			// GetWindow fills these locals by ref and they are reused for several different HUD
			// windows below. A variable named button_start may therefore hold an item slot or an
			// arrow further down.
			HUD_Sprite button_start = null;
			HUD_Sprite continue_button = null;
            HUD_Sprite background = null;
			SP_Game.HUDManager.GetWindow("StartButton", ref button_start);
            // Keyboard confirm works only while the start button is visible. It unloads audio,
            // requests LoadingScreen, and then decides which screen LoadingScreen.ScreenToLoad
            // should name.
            if (button_start.Visible && SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid))
            {
                SP_Game.AudioManager.UnloadContent();
                MoveToScreen(typeof(LoadingScreen).FullName);

                //Enter a Game Mode
                if (GlobalDatas.Instance.NextGameMode != GameMode.None)
                {
					//Arcade mode : add lives
					if (ARCADE_MODE)
					{
						// In arcade mode the lives count is refilled to its maximum before a game
						// mode starts.
						GlobalDatas.Instance.CurrentDatas.BR_NbLives = GlobalDatas.Instance.CurrentDatas.BR_MaxLives;
					}

					//First entering : new tutorial
					if (_need_action_tuto)
					{
						// When _need_action_tuto is set, the non-interactive action tutorial runs
						// first. It is given the full screen name of the chosen game mode, so it
						// can continue to that mode afterwards.
						LoadingScreen.ScreenToLoad = "IxnoVik.Screens.TutorialSlideScreen";
						TutorialSlideScreen.CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_Action;
						TutorialSlideScreen.NEXT_GAME_MODE = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
						TutorialSlideScreen.Interactive = false;
						MoveToScreen(typeof(LoadingScreen).FullName);
					}
					else
					{
						// Any BOSS_RUSH_LEVEL of 0 or more (-1 does not qualify) replaces the
						// chosen mode. The boss rush timer is reset, and the stage, room and mode
						// are set to the Stage1 boss room in FPPBoss mode.
						if(BOSS_RUSH_LEVEL >= 0)
						{
							GlobalDatas.Instance.BossRushTimer = 0;
							GlobalDatas.Instance.CurrentStage = "Stage1Screen";
							GlobalDatas.Instance.NextRoom = "Boss_Room";
							GlobalDatas.Instance.NextGameMode = GameMode.FPPBoss;
						}

						// The target is the namespace prefix plus the name that GetGameModeName
						// returns for NextGameMode. This runs after the boss rush override, so
						// that override decides the target.
						LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
					}
                }
				//Go to arcade mode
				else
				{
					// With no next game mode set, confirming leads to the arcade room screen
					// instead.
					LoadingScreen.ScreenToLoad = typeof(ArcadeRoomScreen).FullName;
				}
            }
            // Hovering the visible start button grows both the sprite and its text to 1.1. The
            // else branch puts both back to 1 when the pointer is away or the button is hidden.
            if (button_start.Visible && SP_Game.CustomInputManager.IsMouseCursorOverSprite(button_start))
            {
                button_start.Scale = new Vector2(1.1f);
				button_start.TextScale = 1.1f;
                // A left click here follows the same routing as the keyboard confirm above: lives
                // refill, action tutorial, boss rush override, or arcade room.
                if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                {
                    SP_Game.AudioManager.UnloadContent();
                    MoveToScreen(typeof(LoadingScreen).FullName);

                    //Enter a Game Mode
                    if (GlobalDatas.Instance.NextGameMode != GameMode.None)
                    {
						//Arcade mode : add lives
						if (ARCADE_MODE)
						{
							GlobalDatas.Instance.CurrentDatas.BR_NbLives = GlobalDatas.Instance.CurrentDatas.BR_MaxLives;
						}

                        //First entering : new tutorial
						if (_need_action_tuto)
						{
							LoadingScreen.ScreenToLoad = "IxnoVik.Screens.TutorialSlideScreen";
							TutorialSlideScreen.CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_Action;
							TutorialSlideScreen.NEXT_GAME_MODE = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
							TutorialSlideScreen.Interactive = false;
							MoveToScreen(typeof(LoadingScreen).FullName);
						}
						else
						{
							if(BOSS_RUSH_LEVEL >= 0)
							{
								GlobalDatas.Instance.BossRushTimer = 0;
								GlobalDatas.Instance.CurrentStage = "Stage1Screen";
								GlobalDatas.Instance.NextRoom = "Boss_Room";
								GlobalDatas.Instance.NextGameMode = GameMode.FPPBoss;
							}

                        	LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
						}
                    }
					//Go to arcade mode
					else
					{
						LoadingScreen.ScreenToLoad = typeof(ArcadeRoomScreen).FullName;
					}
                }
            }
            else
            {
				button_start.Scale = new Vector2(1);
				button_start.TextScale = 1;
			}

            // The back button reacts to the Pause button, or to a hover followed by a click.
            // Either way the call returns before any inventory handling.
            SP_Game.HUDManager.GetWindow("BackButton", ref continue_button);
			if (continue_button.Visible && SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Pause))
			{
				// The same local is refilled with the start button. The screen is left only while
				// the start button is visible; otherwise the Pause press does nothing but still
				// ends the call.
				SP_Game.HUDManager.GetWindow("StartButton", ref continue_button);
				if (continue_button.Visible)
				{
					// Both unlock cell coordinates are set to -1 before the screen is left.
					GlobalDatas.Instance.CurrentDatas.UnlockCellX = -1;
					GlobalDatas.Instance.CurrentDatas.UnlockCellY = -1;

					// Outside arcade mode the player goes back to the current stage screen without
					// restarting the maze music. In arcade mode the splash menu is loaded instead.
					if(!ARCADE_MODE)
					{
						MoveToScreen(typeof(LoadingScreen).FullName);
						LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.Instance.CurrentStage;
						MazeScreen.START_MUSIC = false;
					}
					else
					{
						MoveToScreen(typeof(LoadingScreen).FullName);
						LoadingScreen.ScreenToLoad = "IxnoVik.Screens.SplashScreen";
						// In boss rush the splash menu opens at mode choice with boss rush
						// preselected and music restarting. Other arcade runs return to the arcade
						// choice menu.
						if(BOSS_RUSH_LEVEL >= 0)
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
				return;
			}
			else if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(continue_button))
			{
				// background keeps a reference to the back button, because continue_button is
				// overwritten with the start button just below. The 1.1 hover scale therefore
				// stays on the back button.
				background = continue_button;
				background.Scale = new Vector2(1.1f);
				if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
				{
					SP_Game.HUDManager.GetWindow("StartButton", ref continue_button);
					if (continue_button.Visible)
					{
						GlobalDatas.Instance.CurrentDatas.UnlockCellX = -1;
						GlobalDatas.Instance.CurrentDatas.UnlockCellY = -1;

						if(!ARCADE_MODE)
						{
							MoveToScreen(typeof(LoadingScreen).FullName);
							LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.Instance.CurrentStage;
							MazeScreen.START_MUSIC = false;
						}
						else
						{
							MoveToScreen(typeof(LoadingScreen).FullName);
							LoadingScreen.ScreenToLoad = "IxnoVik.Screens.SplashScreen";
							if(BOSS_RUSH_LEVEL >= 0)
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
				// Any hover over the back button ends the call here. While the pointer rests on
				// it, the inventory frames are not processed and the cursor visibility is not
				// updated.
				return;
			}
			else
			{
				// When the back button is not hovered, its scale is reset to 1.
				SP_Game.HUDManager.GetWindow("BackButton", ref background);
				background.Scale = new Vector2(1);
			}

			// Becomes true when any selectable frame or list entry is under the pointer on this
			// pass. At the end it decides whether _cursor is shown and whether _frame_selected is
			// cleared.
			bool pointer_over_frame = false;

			//Building inventory
			if (_inventory_mode == InventoryMode.RoomInfos)
            {
				//Hover Build Frames
				for(int i = 0; i < 4; i++)
				{
					SP_Game.HUDManager.GetWindow("Item" + i, ref button_start);
					if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(button_start) && button_start.Texture != null)
					{
						// While a build item is being carried (_selected_item_index is not -1),
						// hovering another slot swaps the two items' UnlockedIndex values. For
						// example, carrying slot 1 and hovering slot 3: the item at 1 becomes 3,
						// the item at 3 becomes 1, and _selected_item_index becomes 3. The carried
						// item follows the pointer, and hovering its own slot changes nothing.
						if(_frame_entered == SelectedFrame.Build_Frame && _selected_item_index != -1)
						{
							_current_selected_item_index = i;
							GenericItem selected_item = null;
							GenericItem current_selected_item = null;
							int j;
							for (j = 0; j < _chosen_item_array.Length; j++)
							{
								if (_chosen_item_array[j] != null)
								{
									if (_chosen_item_array[j].UnlockedIndex == _selected_item_index)
										current_selected_item = _chosen_item_array[j];
									if (_chosen_item_array[j].UnlockedIndex == _current_selected_item_index)
										selected_item = _chosen_item_array[j];
								}
							}
							if (current_selected_item != null)
								current_selected_item.UnlockedIndex = _current_selected_item_index;
							if (selected_item != null)
								selected_item.UnlockedIndex = _selected_item_index;

							int tmp = _selected_item_index;
							_selected_item_index = _current_selected_item_index;
							_current_selected_item_index = tmp;

							// The left and right arrows and the cursor are reparented to the slot
							// that now holds the carried item.
							SP_Game.HUDManager.GetWindow("Item" + _selected_item_index, ref button_start);
							SP_Game.HUDManager.GetWindow("Item_Arrow_Left", ref continue_button);
							continue_button.Visible = true;
							continue_button.ParentWindow = button_start;
							SP_Game.HUDManager.GetWindow("Item_Arrow_Right", ref continue_button);
							continue_button.Visible = true;
							continue_button.ParentWindow = button_start;
							
							_cursor.ParentWindow = button_start;
							
							_need_refresh = true;
						}
						else
						{
							// The cursor moves and pulses only when a new build slot is entered.
							// Staying on the same slot only marks the pointer as over a frame, so
							// the pulsation is not restarted on every pass.
							if(_frame_selected != SelectedFrame.Build_Frame || _current_selected_item_index != i)
							{
								_current_selected_item_index = i;
								_frame_selected = SelectedFrame.Build_Frame;
								_frame_entered = SelectedFrame.Build_Frame;

								_cursor.ParentWindow = button_start;
								_cursor.AddScalePulsation(.5f, .9f, 1.2f);

								_need_refresh = true;
							}
							pointer_over_frame = true;
						}
						if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
						{
							// A left click with nothing carried picks up the hovered slot, but
							// only if some chosen item has that slot's UnlockedIndex. An empty
							// slot plays the Error sound.
							if(_selected_item_index == -1)
							{
								bool exist = false;
								for(int j = 0; j < _chosen_item_array.Length; j++)
								{
									if(_chosen_item_array[j] != null && _chosen_item_array[j].UnlockedIndex == _current_selected_item_index)
									{
										exist = true;
										break;
									}
								}

								if (exist)
								{
									_selected_item_index = _current_selected_item_index;

									SP_Game.HUDManager.GetWindow("Item" + _selected_item_index, ref button_start);
									SP_Game.HUDManager.GetWindow("Item_Arrow_Left", ref continue_button);
									continue_button.Visible = true;
									continue_button.ParentWindow = button_start;
									SP_Game.HUDManager.GetWindow("Item_Arrow_Right", ref continue_button);
									continue_button.Visible = true;
									continue_button.ParentWindow = button_start;
									SP_Game.AudioManager.PlaySound("MenuValid");
								}
								else
								{
									SP_Game.AudioManager.PlaySound("Error");
								}
							}
							else
							{
								// A left click while carrying drops the item where it is, hides
								// both arrows and clears both frame markers.
								_selected_item_index = -1;

								SP_Game.AudioManager.PlaySound("Equip");
								SwitchInventoryRoomInfos(InventoryMode.RoomInfos);

								SP_Game.HUDManager.GetWindow("Item_Arrow_Left", ref button_start);
								button_start.Visible = false;
								SP_Game.HUDManager.GetWindow("Item_Arrow_Right", ref button_start);
								button_start.Visible = false;
								
								_frame_selected = SelectedFrame.None;
								_frame_entered = SelectedFrame.None;
							}
						}
					}
				}
				// While an item is carried, a right click also drops it. The return means
				// equipment and upgrade frames are ignored until the item is dropped.
				if (_frame_entered == SelectedFrame.Build_Frame && _selected_item_index != -1)
				{
					if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.RightButton))
					{
						_selected_item_index = -1;

						SP_Game.AudioManager.PlaySound("Equip");
						SwitchInventoryRoomInfos(InventoryMode.RoomInfos);

						SP_Game.HUDManager.GetWindow("Item_Arrow_Left", ref button_start);
						button_start.Visible = false;
						SP_Game.HUDManager.GetWindow("Item_Arrow_Right", ref button_start);
						button_start.Visible = false;
						
						_frame_selected = SelectedFrame.None;
						_frame_entered = SelectedFrame.None;
						_need_refresh = true;
					}
					return;
				}
				
				//Hover Equip Frames
				SP_Game.HUDManager.GetWindow("LB_Item", ref button_start);
				// Entering the LB frame makes it the selected frame and clears _frame_entered, so
				// only a left click makes LB the frame being edited.
				if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(button_start))
				{
					if (_frame_selected != SelectedFrame.LB_Frame)
					{
						_frame_entered = SelectedFrame.None;
						_frame_selected = SelectedFrame.LB_Frame;

						_cursor.ParentWindow = button_start;
						_cursor.AddScalePulsation(.5f, .9f, 1.2f);

						_need_refresh = true;
					}
					pointer_over_frame = true;
					// A right click empties LB only when it holds an item (index not 0). LB maps
					// to chosen-list slot 0; elsewhere LT is 1, RB is 2 and RT is 3.
					if(_lb_index != 0 && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.RightButton))
					{
						_lb_index = 0;

						SwitchToIcon("LB_Item", "Equipements/Equipment_Empty");
						RemoveItemFromChosenList(0);
						_need_refresh = true;

						SP_Game.AudioManager.PlaySound("MenuBack");
						return;
					}
					else if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
					{
						// The equipment list cannot open while it has no available items; the
						// Error sound plays and the call ends.
						if(_available_item_list.Count == 0)
						{
							SP_Game.AudioManager.PlaySound("Error");
							return;
						}

						// Opening the list saves the current index in _previous_lb_index, so a
						// right click in the list can restore it. The frame shows the empty
						// texture and _gear is attached to it while the list is open.
						_frame_entered = SelectedFrame.LB_Frame;
						_frame_selected = SelectedFrame.LB_Frame;
						_previous_lb_index = _lb_index;

						HUD_Sprite button = null;

						SP_Game.HUDManager.GetWindow("LB_Item", ref button);
						SP_Game.HUDManager.SwitchTexture("LB_Item", "Equipements/Equipment_Empty");
						_gear.ParentWindow = button;
						_gear.Visible = true;

						SwitchInventoryRoomInfos(InventoryMode.Equipments);

						SP_Game.AudioManager.PlaySound("MenuValid");
						_need_refresh = true;
						pointer_over_frame = false;
					}
				}

				// The RB frame works like LB; clearing it removes chosen-list slot 2.
				SP_Game.HUDManager.GetWindow("RB_Item", ref button_start);
				if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(button_start))
				{
					if (_frame_selected != SelectedFrame.RB_Frame)
					{
						_frame_entered = SelectedFrame.None;
						_frame_selected = SelectedFrame.RB_Frame;

						_cursor.ParentWindow = button_start;
						_cursor.AddScalePulsation(.5f, .9f, 1.2f);

						_need_refresh = true;
					}
					pointer_over_frame = true;
					if (_rb_index != 0 && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.RightButton))
					{
						_rb_index = 0;

						SwitchToIcon("RB_Item", "Equipements/Equipment_Empty");
						RemoveItemFromChosenList(2);
						_need_refresh = true;

						SP_Game.AudioManager.PlaySound("MenuBack");
						return;
					}
					else if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
					{
						if(_available_item_list.Count == 0)
						{
							SP_Game.AudioManager.PlaySound("Error");
							return;
						}

						_frame_entered = SelectedFrame.RB_Frame;
						_frame_selected = SelectedFrame.RB_Frame;
						_previous_rb_index = _rb_index;

						HUD_Sprite button = null;
						
						SP_Game.HUDManager.GetWindow("RB_Item", ref button);
						SP_Game.HUDManager.SwitchTexture("RB_Item", "Equipements/Equipment_Empty");
						_gear.ParentWindow = button;
						_gear.Visible = true;

						SwitchInventoryRoomInfos(InventoryMode.Equipments);

						SP_Game.AudioManager.PlaySound("MenuValid");
						_need_refresh = true;
						pointer_over_frame = false;
					}
				}

				// The RT frame works like LB; clearing it removes chosen-list slot 3.
				SP_Game.HUDManager.GetWindow("RT_Item", ref button_start);
				if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(button_start))
				{
					if (_frame_selected != SelectedFrame.RT_Frame)
					{
						_frame_entered = SelectedFrame.None;
						_frame_selected = SelectedFrame.RT_Frame;

						_cursor.ParentWindow = button_start;
						_cursor.AddScalePulsation(.5f, .9f, 1.2f);

						_need_refresh = true;
					}
					pointer_over_frame = true;
					if (_rt_index != 0 && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.RightButton))
					{
						_rt_index = 0;

						SwitchToIcon("RT_Item", "Equipements/Equipment_Empty");
						RemoveItemFromChosenList(3);
						_need_refresh = true;

						SP_Game.AudioManager.PlaySound("MenuBack");
						return;
					}
					else if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
					{
						if(_available_item_list.Count == 0)
						{
							SP_Game.AudioManager.PlaySound("Error");
							return;
						}

						_frame_entered = SelectedFrame.RT_Frame;
						_frame_selected = SelectedFrame.RT_Frame;
						_previous_rt_index = _rt_index;

						HUD_Sprite button = null;

						SP_Game.HUDManager.GetWindow("RT_Item", ref button);
						SP_Game.HUDManager.SwitchTexture("RT_Item", "Equipements/Equipment_Empty");
						_gear.ParentWindow = button;
						_gear.Visible = true;

						SwitchInventoryRoomInfos(InventoryMode.Equipments);

						SP_Game.AudioManager.PlaySound("MenuValid");
						_need_refresh = true;
						pointer_over_frame = false;
					}
				}

				// The LT frame works like LB; clearing it removes chosen-list slot 1.
				SP_Game.HUDManager.GetWindow("LT_Item", ref button_start);
				if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(button_start))
				{
					if (_frame_selected != SelectedFrame.LT_Frame)
					{
						_frame_entered = SelectedFrame.None;
						_frame_selected = SelectedFrame.LT_Frame;

						_cursor.ParentWindow = button_start;
						_cursor.AddScalePulsation(.5f, .9f, 1.2f);

						_need_refresh = true;
					}
					pointer_over_frame = true;
					if (_lt_index != 0 && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.RightButton))
					{
						_lt_index = 0;

						SwitchToIcon("LT_Item", "Equipements/Equipment_Empty");
						RemoveItemFromChosenList(1);
						_need_refresh = true;

						SP_Game.AudioManager.PlaySound("MenuBack");
						return;
					}
					else if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
					{
						if(_available_item_list.Count == 0)
						{
							SP_Game.AudioManager.PlaySound("Error");
							return;
						}

						_frame_entered = SelectedFrame.LT_Frame;
						_frame_selected = SelectedFrame.LT_Frame;
						_previous_lt_index = _lt_index;

						HUD_Sprite button = null;
						
						SP_Game.HUDManager.GetWindow("LT_Item", ref button);
						SP_Game.HUDManager.SwitchTexture("LT_Item", "Equipements/Equipment_Empty");
						_gear.ParentWindow = button;
						_gear.Visible = true;

						SwitchInventoryRoomInfos(InventoryMode.Equipments);

						SP_Game.AudioManager.PlaySound("MenuValid");
						_need_refresh = true;
						pointer_over_frame = false;
					}
				}

				//Hover Upgrade frames
				for (int i = 0; i< 3; i++)
				{
					// The upgrade slots are Upgrade0 to Upgrade2. Their cursor pulsation uses a
					// smaller range (0.7 to 0.9) than the equipment frames.
					SP_Game.HUDManager.GetWindow("Upgrade" + i, ref button_start);
					if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(button_start))
					{
						if (_frame_selected != SelectedFrame.Upgrade_Frame || _current_selected_upgrade_slot != i)
						{
							_current_selected_upgrade_slot = i;
							_frame_selected = SelectedFrame.Upgrade_Frame;
							_frame_entered = SelectedFrame.Upgrade_Frame;

							_cursor.ParentWindow = button_start;
							_cursor.AddScalePulsation(.5f, 0.7f, 0.9f);

							_need_refresh = true;
						}
						pointer_over_frame = true;
						// A left click opens the upgrade list for the hovered slot, shows it as
						// empty and attaches _gear to it. The previous value stays in
						// _previous_upgrade_index until the player commits or reverts.
						if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
						{
							SP_Game.AudioManager.PlaySound("MenuValid");

							//Upgrade inventory
							SwitchInventoryRoomInfos(InventoryMode.Upgrades);
							_selected_upgrade_slot = _current_selected_upgrade_slot;
							SwitchToIcon("Upgrade" + _selected_upgrade_slot, "Upgrades/Upgrade_Empty");
							SP_Game.HUDManager.GetWindow("Upgrade" + _selected_upgrade_slot, ref button_start);
							_gear.ParentWindow = button_start;
							_gear.Visible = true;
							_need_refresh = true;
							pointer_over_frame = false;
						}
						// A right click clears both the current and the saved upgrade value. This
						// keeps a later revert from bringing the removed upgrade back.
						if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.RightButton))
						{
							//Remove upgrade
							_previous_upgrade_index[_current_selected_upgrade_slot] = 0;
							_upgrade_index[_current_selected_upgrade_slot] = 0;
							SwitchToIcon("Upgrade" + _current_selected_upgrade_slot, "Upgrades/Upgrade_Empty");
							_need_refresh = true;

							SP_Game.AudioManager.PlaySound("MenuBack");
						}
					}
				}
			}
			//Equipement inventory
			else if(_inventory_mode == InventoryMode.Equipments)
            {
				//Go Back
				if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.RightButton))
				{
					// A right click restores the saved index of the frame being edited and redraws
					// its icon, then goes back to room infos without changing any other frame.
					switch (_frame_entered)
					{
						case SelectedFrame.LB_Frame: _lb_index = _previous_lb_index; UpdateLBItemIcon(); break;
						case SelectedFrame.RB_Frame: _rb_index = _previous_rb_index; UpdateRBItemIcon(); break;
						case SelectedFrame.RT_Frame: _rt_index = _previous_rt_index; UpdateRTItemIcon(); break;
						case SelectedFrame.LT_Frame: _lt_index = _previous_lt_index; UpdateLTItemIcon(); break;
					}

					SwitchInventoryRoomInfos(InventoryMode.RoomInfos);
					_frame_entered = SelectedFrame.None;
					_gear.Visible = false;

					SP_Game.AudioManager.PlaySound("MenuBack");
					_need_refresh = true;
					pointer_over_frame = false;
					return;
				}
				else if (_frame_selected == SelectedFrame.None)
				{
					switch (_frame_entered)
					{
						case SelectedFrame.LB_Frame: _lb_index = 0; break;
						case SelectedFrame.LT_Frame: _lt_index = 0; break;
						case SelectedFrame.RB_Frame: _rb_index = 0; break;
						case SelectedFrame.RT_Frame: _rt_index = 0; break;
					}
					_need_refresh = true;
				}

				//Inventory hover effect (overwriting icon !!!)
				int i, current_number;
				// List entry i maps to index i + 1, because 0 means an empty frame. Hovering entry
				// 2, for example, sets the edited frame to 3.
				for (i = 0; i < _available_item_list.Count; i++)
				{
					SP_Game.HUDManager.GetWindow("InventoryItem" + i, ref button_start);
					if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(button_start))
					{
						current_number = -1;
						switch (_frame_entered)
						{
							case SelectedFrame.LB_Frame: current_number = _lb_index; break;
							case SelectedFrame.LT_Frame: current_number = _lt_index; break;
							case SelectedFrame.RB_Frame: current_number = _rb_index; break;
							case SelectedFrame.RT_Frame: current_number = _rt_index; break;
						}
						if (current_number != i + 1)
						{
							switch (_frame_entered)
							{
								case SelectedFrame.LB_Frame: _lb_index = i + 1; break;
								case SelectedFrame.LT_Frame: _lt_index = i + 1; break;
								case SelectedFrame.RB_Frame: _rb_index = i + 1; break;
								case SelectedFrame.RT_Frame: _rt_index = i + 1; break;
							}

							_cursor.ParentWindow = button_start;
							_cursor.AddScalePulsation(.5f, .9f, 1.2f);
							
							_need_refresh = true;
						}
						pointer_over_frame = true;
						_frame_selected = _frame_entered;

						if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
						{
							// Because the committed index is always at least 1, it can match only
							// a frame that holds an item. The checks run in order and a later
							// match replaces an earlier one. For example, if LB commits 2 while RT
							// already holds 2, RT is reported as the frame to empty.
							SelectedFrame replaced_frame = SelectedFrame.None;
							switch (_frame_entered) {
								case SelectedFrame.LB_Frame :
									if(_lb_index == _rb_index)
										replaced_frame = SelectedFrame.RB_Frame;
									if(_lb_index == _rt_index)
										replaced_frame = SelectedFrame.RT_Frame;
									if(_lb_index == _lt_index)
										replaced_frame = SelectedFrame.LT_Frame;
									break;
								case SelectedFrame.RB_Frame :
									if(_rb_index == _lb_index)
										replaced_frame = SelectedFrame.LB_Frame;
									if(_rb_index == _rt_index)
										replaced_frame = SelectedFrame.RT_Frame;
									if(_rb_index == _lt_index)
										replaced_frame = SelectedFrame.LT_Frame;
									break;
								case SelectedFrame.LT_Frame :
									if(_lt_index == _lb_index)
										replaced_frame = SelectedFrame.LB_Frame;
									if(_lt_index == _rt_index)
										replaced_frame = SelectedFrame.RT_Frame;
									if(_lt_index == _rb_index)
										replaced_frame = SelectedFrame.RB_Frame;
									break;
								case SelectedFrame.RT_Frame :
									if(_rt_index == _lb_index)
										replaced_frame = SelectedFrame.LB_Frame;
									if(_rt_index == _lt_index)
										replaced_frame = SelectedFrame.LT_Frame;
									if(_rt_index == _rb_index)
										replaced_frame = SelectedFrame.RB_Frame;
									break;
							}

							// The edited frame's icon is refreshed before the other frame holding
							// the same item is emptied and removed from the chosen list.
							switch (_frame_entered) {
								case SelectedFrame.LB_Frame: UpdateLBItemIcon(); break;
								case SelectedFrame.LT_Frame: UpdateLTItemIcon(); break;
								case SelectedFrame.RB_Frame: UpdateRBItemIcon(); break;
								case SelectedFrame.RT_Frame: UpdateRTItemIcon(); break;
							}

							_gear.Visible = false;

							if (replaced_frame != SelectedFrame.None)
							{
								switch (replaced_frame) {
									case SelectedFrame.LB_Frame :
										_lb_index = 0;
										SwitchToIcon("LB_Item", "Equipements/Equipment_Empty");
										RemoveItemFromChosenList(0);
										break;
									case SelectedFrame.RB_Frame :
										_rb_index = 0;
										SwitchToIcon("RB_Item", "Equipements/Equipment_Empty");
										RemoveItemFromChosenList(2);
										break;
									case SelectedFrame.LT_Frame :
										_lt_index = 0;
										SwitchToIcon("LT_Item", "Equipements/Equipment_Empty");
										RemoveItemFromChosenList(1);
										break;
									case SelectedFrame.RT_Frame :
										_rt_index = 0;
										SwitchToIcon("RT_Item", "Equipements/Equipment_Empty");
										RemoveItemFromChosenList(3);
										break;
								}
							}
							// Committing returns to room infos and clears both frame markers.
							// Because the method does not return here, the cursor is still updated
							// at the end.
							SP_Game.AudioManager.PlaySound("Equip");
							SwitchInventoryRoomInfos(InventoryMode.RoomInfos);
							_frame_selected = SelectedFrame.None;
							_frame_entered = SelectedFrame.None;
							_need_refresh = true;
						}
					}
				}
            }
            //Upgrade inventory
            else if (_inventory_mode == InventoryMode.Upgrades)
            {
				//Go back
				if (_selected_upgrade_slot != -1 && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.RightButton))
				{
					// A right click in the upgrade list restores the slot's saved value and icon.
					_upgrade_index[_selected_upgrade_slot] = _previous_upgrade_index[_selected_upgrade_slot];
					UpdateUpgradeIcon();
					SwitchInventoryRoomInfos(InventoryMode.RoomInfos);

					SP_Game.AudioManager.PlaySound("MenuBack");

					// If the restored slot holds an upgrade, _current_selected_upgrade_slot moves
					// to an empty neighbour when there is one. For example, with current slot 0
					// and values [3, 0, 5], it moves to 1; with [3, 2, 5] it stays.
					if (_previous_upgrade_index[_selected_upgrade_slot] != 0)
					{
						switch (_current_selected_upgrade_slot)
						{
							case 0:
								if (_upgrade_index[1] == 0)
									_current_selected_upgrade_slot = 1;
								else if (_upgrade_index[2] == 0)
									_current_selected_upgrade_slot = 2;
								break;
							case 1:
								if (_upgrade_index[0] == 0)
									_current_selected_upgrade_slot = 0;
								else if (_upgrade_index[2] == 0)
									_current_selected_upgrade_slot = 2;
								break;
							case 2:
								if (_upgrade_index[1] == 0)
									_current_selected_upgrade_slot = 1;
								else if (_upgrade_index[0] == 0)
									_current_selected_upgrade_slot = 0;
								break;
						}
					}

					_selected_upgrade_slot = -1;
					_frame_entered = SelectedFrame.None;
					_gear.Visible = false;

					_need_refresh = true;
					return;
				}

				//Inventory hover
				for (int i = 0; i < _available_upgrade_list.Count; i++)
				{
					// Hovering upgrade entry i previews upgrade i + 1 in the slot being edited.
					SP_Game.HUDManager.GetWindow("InventoryUpgrade" + i, ref button_start);
					if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(button_start))
					{
						if (_upgrade_index[_selected_upgrade_slot] != i + 1)
						{
							_upgrade_index[_selected_upgrade_slot] = i + 1;

							_cursor.ParentWindow = button_start;
							_cursor.AddScalePulsation(.5f, .7f, 0.9f);

							_need_refresh = true;
						}
						pointer_over_frame = true;
						_frame_selected = SelectedFrame.Upgrade_Frame;

						if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
						{
							//Check if upgrade is already select => Cancel
							bool exist = false;
							// A commit is refused if the previewed upgrade already sits in either
							// of the other two slots. For example, with slot 1 previewing 4 while
							// slot 2 holds 4, the Error sound plays and the list stays open.
							switch (_selected_upgrade_slot)
							{
								case 0:
									exist = _upgrade_index[0] == _upgrade_index[1] || _upgrade_index[0] == _upgrade_index[2]; break;
								case 1:
									exist = _upgrade_index[1] == _upgrade_index[0] || _upgrade_index[1] == _upgrade_index[2]; break;
								case 2:
									exist = _upgrade_index[2] == _upgrade_index[0] || _upgrade_index[2] == _upgrade_index[1]; break;
							}

							if (exist)
							{
								SP_Game.AudioManager.PlaySound("Error");
								return;
							}

							// Committing redraws the icon, pulses the slot and stores the value as
							// the saved one for later reverts. It then clears every selection
							// marker, including the current upgrade slot.
							UpdateUpgradeIcon();
							_gear.Visible = false;

							SP_Game.HUDManager.GetWindow("Upgrade" + _selected_upgrade_slot, ref button_start);
							button_start.AddScalePulsation(.2f, 1, 1.2f, false);
							_previous_upgrade_index[_selected_upgrade_slot] = _upgrade_index[_selected_upgrade_slot];
							_selected_upgrade_slot = -1;

							SP_Game.AudioManager.PlaySound("Equip");
							SwitchInventoryRoomInfos(InventoryMode.RoomInfos);
							_frame_selected = SelectedFrame.None;
							_frame_entered = SelectedFrame.None;
							_current_selected_upgrade_slot = -1;
							_need_refresh = true;
						}
					}
				}
            }
			// A refresh is requested when nothing is hovered and the cursor is still visible, or
			// when a frame was selected. Clearing _frame_selected here is what the equipment list
			// reads on the next pass to reset its preview.
			if(!pointer_over_frame && _cursor.Visible)
				_need_refresh = true;
			if(!pointer_over_frame && _frame_selected != SelectedFrame.None)
			{
				_need_refresh = true;
				_frame_selected = SelectedFrame.None;
			}

			// The cursor is visible only while the pointer is over some frame or list entry.
			_cursor.Visible = pointer_over_frame;
        }
    }
}
