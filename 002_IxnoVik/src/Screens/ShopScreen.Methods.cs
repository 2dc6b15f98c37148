/*
 * Handles shop input and keeps the list, selection and price display consistent. The gamepad and
 * mouse handlers change _category, _current_selected_index or _current_first_item, then call
 * SwitchToCategory, UpdateSelection and UpdateItems. SwitchToCategory resets scroll and selection
 * for the new tab. UpdateItems shows up to MAX_ITEMS_DISPLAY rows and styles each as owned,
 * unaffordable or affordable. UpdateSelection fills the description panel, scrolls the window to
 * keep the selection in view, and toggles the arrows. BuyCurrentItem debits the GlobalDatas money,
 * unlocks the item, and starts the counter animation that UpdateMoney plays.
 */
namespace IxnoVik.Screens
{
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
    using Microsoft.Xna.Framework.Storage;
    using IxnoVik.GlobalDataClasses;
    using IxnoVik.HUD;
    using Microsoft.Xna.Framework.Graphics.PackedVector;
    using IxnoVik.Entities.ItemManagement.Items;
    using IxnoVik.Entities.ItemManagement.Upgrades;
    using IxnoVik.Locales;
    using IxnoVik.GraphicEngine;

    public partial class ShopScreen
    {
        /// <summary>
        /// Gamepad input. It is ignored while _money_timer is non-zero: during the animation, and
        /// for one more frame after the timer goes negative, until UpdateMoney resets it to 0.
        /// </summary>
        private void ManageControls()
        {
            if (_money_timer != 0)
            {
                return;
            }

            #region Check help

            // Help opens the items slide of the tutorial through the loading screen and stores the
            // current screen name in NEXT_GAME_MODE.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Help))
            {
                // Launch Tutorial Screen
                LoadingScreen.ScreenToLoad = "IxnoVik.Screens.TutorialSlideScreen";
                TutorialSlideScreen.CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_Items;
                TutorialSlideScreen.NEXT_GAME_MODE = ScreenManager.CurrentScreen.ToString();

                MoveToScreen(typeof(LoadingScreen).FullName);
                TutorialSlideScreen.Interactive = true;
            }

            #endregion

            // Right cycles Weapons → BlueWeapons → Upgrades → Weapons, the on-screen order with
            // wrap-around; Left below goes the other way. SwitchToCategory reselects the first row
            // before UpdateSelection plays the move sound and refreshes the panel.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.ChangeShopCategorieRight))
            {
                switch (_category)
                {
                    case ShopCategory.Weapons:
                        SwitchToCategory(ShopCategory.BlueWeapons);
                        break;

                    case ShopCategory.Upgrades:
                        SwitchToCategory(ShopCategory.Weapons);
                        break;

                    case ShopCategory.BlueWeapons:
                        SwitchToCategory(ShopCategory.Upgrades);
                        break;
                }
                UpdateSelection(true);
            }

            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.ChangeShopCategorieLeft))
            {
                switch (_category)
                {
                    case ShopCategory.Weapons:
                        SwitchToCategory(ShopCategory.Upgrades);
                        break;

                    case ShopCategory.Upgrades:
                        SwitchToCategory(ShopCategory.BlueWeapons);
                        break;

                    case ShopCategory.BlueWeapons:
                        SwitchToCategory(ShopCategory.Weapons);
                        break;
                }

                UpdateSelection(true);
            }

            // Down and Up move one row, stopping at the ends. UpdateSelection then scrolls the
            // window if the selection has left it.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Down))
            {
                GoToNextAvailableIndex();
                UpdateSelection(true);
            }

            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Up))
            {
                GoToPreviousAvailableIndex();
                UpdateSelection(true);
            }

            // Valid tries to buy the selected row; BuyCurrentItem checks price and ownership
            // itself.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid))
            {
                BuyCurrentItem();
            }

            // Back returns to the current stage through the loading screen. It resets
            // UnlockCellX/Y to -1 and sets MazeScreen.START_MUSIC to false first.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Back))
            {
                GlobalDatas.Instance.CurrentDatas.UnlockCellX = -1;
                GlobalDatas.Instance.CurrentDatas.UnlockCellY = -1;
                MoveToScreen(typeof(LoadingScreen).FullName);
                LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.Instance.CurrentStage;
                MazeScreen.START_MUSIC = false;
            }
        }

        /// <summary>
        /// Mouse/keyboard input: tab clicks, the back arrow, the buy bar, row clicks, Pause as
        /// back, Help, and scrolling by wheel or arrow click. Hovered clickable windows scale to
        /// 1.1 and go back to 1 otherwise. Unlike ManageControls, this handler keeps running during
        /// the money animation.
        /// </summary>
        private void ManageMouseKeyboardControls()
        {
            HUD_Sprite sprite = null;

            #region TAB

            SP_Game.HUDManager.GetWindow("WeaponTab", ref sprite);

            // Only inactive tabs react to hover and clicks; the active tab stays at scale 1.
            if (_category != ShopCategory.Weapons)
            {
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(sprite))
                {
                    sprite.Scale = new Vector2(1.1f);
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        SwitchToCategory(ShopCategory.Weapons);
                        UpdateSelection(true);
                    }
                }
                else
                {
                    sprite.Scale = new Vector2(1f);
                }
            }
            else
            {
                sprite.Scale = new Vector2(1f);
            }

            SP_Game.HUDManager.GetWindow("UpgradeTab", ref sprite);

            if (_category != ShopCategory.Upgrades)
            {
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(sprite))
                {
                    sprite.Scale = new Vector2(1.1f);
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        SwitchToCategory(ShopCategory.Upgrades);
                        UpdateSelection(true);
                    }
                }
                else
                {
                    sprite.Scale = new Vector2(1f);
                }
            }
            else
            {
                sprite.Scale = new Vector2(1f);
            }

            SP_Game.HUDManager.GetWindow("BlueWeaponTab", ref sprite);

            if (_category != ShopCategory.BlueWeapons)
            {
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(sprite))
                {
                    sprite.Scale = new Vector2(1.1f);
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        SwitchToCategory(ShopCategory.BlueWeapons);
                        UpdateSelection(true);
                    }
                }
                else
                {
                    sprite.Scale = new Vector2(1f);
                }
            }
            else
            {
                sprite.Scale = new Vector2(1f);
            }

            #endregion

            #region Back

            // The back arrow leaves the shop with the same steps as the gamepad Back button.
            SP_Game.HUDManager.GetWindow("Back", ref sprite);
            if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(sprite))
            {
                sprite.Scale = new Vector2(1.1f);
                if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockCellX = -1;
                    GlobalDatas.Instance.CurrentDatas.UnlockCellY = -1;
                    MoveToScreen(typeof(LoadingScreen).FullName);
                    LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.Instance.CurrentStage;
                    MazeScreen.START_MUSIC = false;
                }
            }
            else
            {
                sprite.Scale = new Vector2(1f);
            }

            #endregion

            #region Buy

            // The buy bar calls the same BuyCurrentItem checks as the gamepad Valid button; its
            // text scale follows the hover too.
            SP_Game.HUDManager.GetWindow("ButtonA", ref sprite);
            if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(sprite))
            {
                sprite.Scale = new Vector2(1.1f);
                sprite.TextScale = 1.1f;
                if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                {
                    BuyCurrentItem();
                }
            }
            else
            {
                sprite.Scale = new Vector2(1f);
                sprite.TextScale = 1f;
            }
            #endregion

            #region Items

            // Row hover: the loop stops at the first entry under the cursor and gives it
            // saturation 0.2. Entries checked before it go back to 0. A click then selects that
            // row by its list index, which stays correct while scrolled because the loop runs over
            // list indices, not screen slots.
            switch (_category)
            {
                    #region Weapons

                case ShopCategory.Weapons:
                    int next_sel = -1;
                    for (int i = 0; i < _nb_weapons; i++)
                    {
                        SP_Game.HUDManager.GetWindow("WeaponEntry" + i, ref sprite);
                        if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(sprite))
                        {
                            sprite.Saturation = 0.2f;
                            next_sel = i;
                            break;
                        }
                        else
                        {
                            sprite.Saturation = 0f;
                        }
                    }

                    // next_sel stays -1 when no entry is hovered, so a click elsewhere keeps the
                    // current selection.
                    if (next_sel != -1 && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        _current_selected_index = next_sel;
                        UpdateSelection(true);
                    }
                    

                    break;
                    #endregion

                    #region Upgrades

                case ShopCategory.Upgrades:
                    next_sel = -1;
                    for (int i = 0; i < _nb_upgrades; i++)
                    {
                        SP_Game.HUDManager.GetWindow("UpgradeEntry" + i, ref sprite);
                        if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(sprite))
                        {
                            sprite.Saturation = 0.2f;
                            next_sel = i;
                            break;
                        }
                        else
                        {
                            sprite.Saturation = 0f;
                        }
                    }

                    if (next_sel != -1 && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        _current_selected_index = next_sel;
                        UpdateSelection(true);
                    }
                    

                    break;
                    #endregion

                    #region Blue Ws

                case ShopCategory.BlueWeapons:
                    next_sel = -1;
                    for (int i = 0; i < _nb_weapons_blue; i++)
                    {
                        SP_Game.HUDManager.GetWindow("WeaponBlueEntry" + i, ref sprite);
                        if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(sprite))
                        {
                            sprite.Saturation = 0.2f;
                            next_sel = i;
                            break;
                        }
                        else
                        {
                            sprite.Saturation = 0f;
                        }
                    }

                    if (next_sel != -1 && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        _current_selected_index = next_sel;
                        UpdateSelection(true);
                    }
                    break;
                    #endregion
            }

            #endregion

            // Pause leaves the shop with the same steps as the back arrow.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Pause))
            {
                GlobalDatas.Instance.CurrentDatas.UnlockCellX = -1;
                GlobalDatas.Instance.CurrentDatas.UnlockCellY = -1;
                MoveToScreen(typeof(LoadingScreen).FullName);
                LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.Instance.CurrentStage;
                MazeScreen.START_MUSIC = false;
            }

            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Help))
            {
                // Launch Tutorial Screen
                LoadingScreen.ScreenToLoad = "IxnoVik.Screens.TutorialSlideScreen";
                TutorialSlideScreen.CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_Items;
                TutorialSlideScreen.NEXT_GAME_MODE = ScreenManager.CurrentScreen.ToString();

                MoveToScreen(typeof(LoadingScreen).FullName);
                TutorialSlideScreen.Interactive = true;
            }

            // XNA's ScrollWheelValue accumulates over time, so the scroll is the change since the
            // last read; positive means the wheel moved up.
            float new_scroll_value = Microsoft.Xna.Framework.Input.Mouse.GetState().ScrollWheelValue;
            float delta = new_scroll_value - _last_scroll_value;
            _last_scroll_value = new_scroll_value;

            // Scrolling moves the window and the selection together by one, so the highlight stays
            // on the same screen slot: first 2 and selected 5 become first 1 and selected 4.
            // UpdateSelection runs before UpdateItems and re-checks the window with the new
            // values.
            if(_up_arrow.Visible)
            {
                if (delta > 0 || (SP_Game.CustomInputManager.IsMouseCursorOverSprite(_up_arrow) && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton)))
                {
                    _current_first_item--;
                    _current_selected_index--;
                    UpdateSelection(true);
                    UpdateItems();
                }
            }

            // With 10 rows, first 2 and selected 8 become first 3 and selected 9. Then 3 + 7 is no
            // longer below 10, so UpdateSelection hides the down arrow.
            if(_down_arrow.Visible)
            {
                if (delta < 0 || (SP_Game.CustomInputManager.IsMouseCursorOverSprite(_down_arrow) && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton)))
                {
                    _current_first_item++;
                    _current_selected_index++;
                    UpdateSelection(true);
                    UpdateItems();
                }
            }
        }

        private void UpdateFred(float delta_time)
        {
        }

        /// <summary>
        /// Counts the display from the old balance down to the new one. The shown value works out
        /// to target + (int)(delta * timer / 0.5). With a balance of 300 and a price of 100, target
        /// is 200 and delta 100; at timer 0.25 the text reads " x 250". At exactly 0 the formula
        /// already gives the target. Once the timer is below 0, the next call shows the exact
        /// target and clears the state.
        /// </summary>
        private void UpdateMoney(float delta_time)
        {
            if (_money_timer > 0)
            {
                _money_timer -= delta_time;
                _current_money_sprite.SetText(" x " + (_target_money + (int)(_delta_money * (1.0f - ((MONEY_ANIM_TIME - _money_timer) / MONEY_ANIM_TIME)))));
            }
            else if (_money_timer < 0)
            {
                _current_money_sprite.SetText(" x " + _target_money);
                _money_timer = 0;
                _target_money = 0;
                _delta_money = 0;
            }
        }

        /// <summary>
        /// Shows the rows of new_cat and hides the other two tabs' rows. The chosen tab gets a
        /// 130x73 UV region from sheet row Y 343, the others 113x65 regions from row Y 278. Scroll
        /// resets to the top and selection to -1. _category must be set before UpdateItems, which
        /// lays out rows for _category and turns -1 into the first shown row. An empty tab stays at
        /// -1.
        /// </summary>
        public void SwitchToCategory(ShopScreen.ShopCategory new_cat)
        {
            HUD_Sprite sprite = null;
            switch (new_cat)
            {
                case ShopScreen.ShopCategory.Upgrades:
                    for (int i = 0; i < _available_shop_upgrades.Count; ++i)
                    {
                        SP_Game.HUDManager.GetWindow("UpgradeEntry" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("Upgrade" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("UpgradePrice" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("NewUpgrade" + i, ref sprite);
                        sprite.Visible = _available_shop_upgrades[i].New && _new_items;
                    }

                    for (int i = 0; i < _available_shop_weapons.Count; ++i)
                    {
                        SP_Game.HUDManager.GetWindow("WeaponEntry" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("Weapon" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("WeaponPrice" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("NewWeapon" + i, ref sprite);
                        sprite.Visible = false;
                    }

                    for (int i = 0; i < _available_shop_blue_weapons.Count; ++i)
                    {
                        SP_Game.HUDManager.GetWindow("WeaponBlueEntry" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("WeaponBlue" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("WeaponBluePrice" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("NewWeaponBlue" + i, ref sprite);
                        sprite.Visible = false;
                    }

                    SP_Game.HUDManager.GetWindow("UpgradeTab", ref sprite);
                    sprite.DrawableBatch.UV.X = 613;
                    sprite.DrawableBatch.UV.Y = 343;
                    sprite.DrawableBatch.UV.Width = 130;
                    sprite.DrawableBatch.UV.Height = 73;

                    SP_Game.HUDManager.GetWindow("WeaponTab", ref sprite);
                    sprite.DrawableBatch.UV.X = 709;
                    sprite.DrawableBatch.UV.Y = 278;
                    sprite.DrawableBatch.UV.Width = 113;
                    sprite.DrawableBatch.UV.Height = 65;

                    SP_Game.HUDManager.GetWindow("BlueWeaponTab", ref sprite);
                    sprite.DrawableBatch.UV.X = 483;
                    sprite.DrawableBatch.UV.Y = 278;
                    sprite.DrawableBatch.UV.Width = 113;
                    sprite.DrawableBatch.UV.Height = 65;

                    break;

                case ShopScreen.ShopCategory.Weapons:

                    for (int i = 0; i < _available_shop_upgrades.Count; ++i)
                    {
                        SP_Game.HUDManager.GetWindow("UpgradeEntry" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("Upgrade" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("UpgradePrice" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("NewUpgrade" + i, ref sprite);
                        sprite.Visible = false;
                    }

                    for (int i = 0; i < _available_shop_weapons.Count; ++i)
                    {
                        SP_Game.HUDManager.GetWindow("WeaponEntry" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("Weapon" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("WeaponPrice" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("NewWeapon" + i, ref sprite);
                        sprite.Visible = _available_shop_weapons[i].New && _new_items;
                    }

                    for (int i = 0; i < _available_shop_blue_weapons.Count; ++i)
                    {
                        SP_Game.HUDManager.GetWindow("WeaponBlueEntry" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("WeaponBlue" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("WeaponBluePrice" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("NewWeaponBlue" + i, ref sprite);
                        sprite.Visible = false;
                    }

                    SP_Game.HUDManager.GetWindow("UpgradeTab", ref sprite);
                    sprite.DrawableBatch.UV.X = 596;
                    sprite.DrawableBatch.UV.Y = 278;
                    sprite.DrawableBatch.UV.Width = 113;
                    sprite.DrawableBatch.UV.Height = 65;

                    SP_Game.HUDManager.GetWindow("WeaponTab", ref sprite);
                    sprite.DrawableBatch.UV.X = 743;
                    sprite.DrawableBatch.UV.Y = 343;
                    sprite.DrawableBatch.UV.Width = 130;
                    sprite.DrawableBatch.UV.Height = 73;

                    SP_Game.HUDManager.GetWindow("BlueWeaponTab", ref sprite);
                    sprite.DrawableBatch.UV.X = 483;
                    sprite.DrawableBatch.UV.Y = 278;
                    sprite.DrawableBatch.UV.Width = 113;
                    sprite.DrawableBatch.UV.Height = 65;

                    break;

                case ShopScreen.ShopCategory.BlueWeapons:
                    for (int i = 0; i < _available_shop_upgrades.Count; ++i)
                    {
                        SP_Game.HUDManager.GetWindow("UpgradeEntry" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("Upgrade" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("UpgradePrice" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("NewUpgrade" + i, ref sprite);
                        sprite.Visible = false;
                    }

                    for (int i = 0; i < _available_shop_weapons.Count; ++i)
                    {
                        SP_Game.HUDManager.GetWindow("WeaponEntry" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("Weapon" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("WeaponPrice" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("NewWeapon" + i, ref sprite);
                        sprite.Visible = false;
                    }

                    for (int i = 0; i < _available_shop_blue_weapons.Count; ++i)
                    {
                        SP_Game.HUDManager.GetWindow("WeaponBlueEntry" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("WeaponBlue" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("WeaponBluePrice" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("NewWeaponBlue" + i, ref sprite);
                        sprite.Visible = _available_shop_blue_weapons[i].New && _new_items;
                    }

                    SP_Game.HUDManager.GetWindow("UpgradeTab", ref sprite);
                    sprite.DrawableBatch.UV.X = 596;
                    sprite.DrawableBatch.UV.Y = 278;
                    sprite.DrawableBatch.UV.Width = 113;
                    sprite.DrawableBatch.UV.Height = 65;

                    SP_Game.HUDManager.GetWindow("WeaponTab", ref sprite);
                    sprite.DrawableBatch.UV.X = 709;
                    sprite.DrawableBatch.UV.Y = 278;
                    sprite.DrawableBatch.UV.Width = 113;
                    sprite.DrawableBatch.UV.Height = 65;

                    SP_Game.HUDManager.GetWindow("BlueWeaponTab", ref sprite);
                    sprite.DrawableBatch.UV.X = 483;
                    sprite.DrawableBatch.UV.Y = 343;
                    sprite.DrawableBatch.UV.Width = 130;
                    sprite.DrawableBatch.UV.Height = 73;

                    break;
            }

            _current_selected_index = -1;
            _current_first_item = 0;
            _category = new_cat;
            // Sprites are re-sorted by Z after the visibility and UV changes above.
            RenderManager.Instance.ReOrderSpriteListByZ();

            UpdateItems();
        }

        /// <summary>
        /// Refreshes what depends on the selection: highlight bar, buy bar, icon, name, description
        /// and required equipment. It then scrolls the window to show the selection and updates the
        /// arrows. With no selection it shows the no-item text, clears the description and icon
        /// texture, and returns before touching the window or the arrows.
        /// </summary>
        public void UpdateSelection(bool play_sound)
        {
            if (play_sound)
            {
                SP_Game.AudioManager.PlaySound("MenuMove");
            }

            HUD_Sprite sprite = null;

            // The highlight and buy bar are visible only while a row is selected.
            _selection_sprite.Visible = _current_selected_index >= 0;

            SP_Game.HUDManager.GetWindow("ButtonA", ref sprite);
            sprite.Visible = _current_selected_index >= 0;

            if (_current_selected_index < 0)
            {
                SP_Game.HUDManager.GetWindow("ItemIcon", ref sprite);
                // The no-selection text is centred lower in the panel; the branches below move the
                // icon back to (0.5, 0.25) and turn centring off.
                sprite.Position = new Vector2(0.5f, 0.35f);
                sprite.SetText(Locales.Strings.NoItemSelected);
                sprite.TextCentered = true;

                SP_Game.HUDManager.GetWindow("ItemDescText", ref sprite);
                sprite.SetText("");
                SP_Game.HUDManager.SwitchTexture("ItemIcon", "");
                return;
            }
            // The required equipment lines start hidden; only the upgrades branch shows them
            // again.
            SP_Game.HUDManager.GetWindow("Required_Equip", ref sprite);
            sprite.Visible = false;
            SP_Game.HUDManager.GetWindow("Required_Equip_Title", ref sprite);
            sprite.Visible = false;

            string cooldown;

            switch (_category)
            {
                case ShopCategory.Weapons:
                    // Weapon descriptions are format strings whose {0} is filled with the
                    // cooldown.
                    cooldown = _available_shop_weapons[_current_selected_index].Cooldown.ToString();
                    SP_Game.HUDManager.GetWindow("WeaponEntry" + _current_selected_index, ref sprite);
                    // Parenting the highlight to the entry window makes it follow that row when
                    // scrolling moves the entry.
                    _selection_sprite.ParentWindow = sprite;

                    SP_Game.HUDManager.SwitchTexture("ItemIcon", "Equipements/Equipments_Sheet");
                    SP_Game.HUDManager.GetWindow("ItemIcon", ref sprite);
                    GenericItem.GetEquipmentUV(_available_shop_weapons[_current_selected_index].Icon, ref sprite.DrawableBatch.UV);
                    sprite.SetText(Locales.Strings.ResourceManager.GetString(_available_shop_weapons[_current_selected_index].Icon, Locales.Strings.Culture));
                    sprite.TextPosition = new Vector2(-0.95f, 1.0f);
                    sprite.Scale = new Vector2(1);
                    sprite.Position = new Vector2(0.5f, 0.25f);
                    sprite.TextCentered = false;

                    SP_Game.HUDManager.GetWindow("ItemDescText", ref sprite);
                    sprite.SetText(string.Format(Locales.Strings.ResourceManager.GetString(_available_shop_weapons[_current_selected_index].Icon + "_Desc", Locales.Strings.Culture), cooldown));

                    SP_Game.HUDManager.GetWindow("ButtonA", ref sprite);
                    // Buy text is white only when the item is affordable and not yet owned, gray
                    // otherwise; BuyCurrentItem applies the same two tests.
                    if (_available_shop_weapons[_current_selected_index].Price <= GlobalDatas.Instance.CurrentDatas.Money && GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked(_available_shop_weapons[_current_selected_index].Icon) == false)
                    {
                        sprite.TextColor = Color.White;
                    }
                    else
                    {
                        sprite.TextColor = Color.Gray;
                    }

                    break;

                case ShopCategory.Upgrades:

                    SP_Game.HUDManager.GetWindow("UpgradeEntry" + _current_selected_index, ref sprite);
                    _selection_sprite.ParentWindow = sprite;

                    // The icon window switches to the upgrade sheet and a larger scale; upgrade
                    // descriptions are used without formatting.
                    SP_Game.HUDManager.SwitchTexture("ItemIcon", "Upgrades/Upgrades_Sheet");
                    SP_Game.HUDManager.GetWindow("ItemIcon", ref sprite);
                    GenericUpgrade.GetUpgradeUV(_available_shop_upgrades[_current_selected_index].Icon, ref sprite.DrawableBatch.UV);
                    sprite.SetText(Locales.Strings.ResourceManager.GetString(_available_shop_upgrades[_current_selected_index].Icon, Locales.Strings.Culture));
                    sprite.TextPosition = new Vector2(-1.8f, 1.27f);
                    sprite.Scale = new Vector2(1.2f);
                    sprite.Position = new Vector2(0.5f, 0.25f);
                    sprite.TextCentered = false;

                    SP_Game.HUDManager.GetWindow("ItemDescText", ref sprite);
                    sprite.SetText(Locales.Strings.ResourceManager.GetString(_available_shop_upgrades[_current_selected_index].Icon + "_Desc", Locales.Strings.Culture));

                    SP_Game.HUDManager.GetWindow("Required_Equip_Title", ref sprite);
                    sprite.Visible = true;
                    // Seven upgrade ids map to the equipment they require; any other id hides both
                    // required-equipment lines.
                    switch (_available_shop_upgrades[_current_selected_index].Icon)
                    {
                        case "Upgrade_BarrelRoll":
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref sprite);
                            sprite.SetText(Locales.Strings.Equipment_Barrel_Roll);
                            sprite.Visible = true;
                            break;
                        case "Upgrade_CircleAttack":
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref sprite);
                            sprite.SetText(Locales.Strings.Equipment_CircleAttack);
                            sprite.Visible = true;
                            break;
                        case "Upgrade_Drones":
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref sprite);
                            sprite.SetText(Locales.Strings.Equipment_Shooting_Drones);
                            sprite.Visible = true;
                            break;
                        case "Upgrade_FlameThrower":
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref sprite);
                            sprite.SetText(Locales.Strings.Equipment_Flame_Thrower);
                            sprite.Visible = true;
                            break;
                        case "Upgrade_Mirror":
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref sprite);
                            sprite.SetText(Locales.Strings.Equipment_Shield);
                            sprite.Visible = true;
                            break;
                        case "Upgrade_Multishot":
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref sprite);
                            sprite.SetText(Locales.Strings.Equipment_Multi_Shoot);
                            sprite.Visible = true;
                            break;
                        case "Upgrade_Turret":
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref sprite);
                            sprite.SetText(Locales.Strings.Equipment_Turret);
                            sprite.Visible = true;
                            break;
                        default:
                            SP_Game.HUDManager.GetWindow("Required_Equip", ref sprite);
                            sprite.Visible = false;
                            SP_Game.HUDManager.GetWindow("Required_Equip_Title", ref sprite);
                            sprite.Visible = false;
                            break;
                    }

                    SP_Game.HUDManager.GetWindow("ButtonA", ref sprite);
                    if (_available_shop_upgrades[_current_selected_index].Price <= GlobalDatas.Instance.CurrentDatas.Money && GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked(_available_shop_upgrades[_current_selected_index].Icon) == false)
                    {
                        sprite.TextColor = Color.White;
                    }
                    else
                    {
                        sprite.TextColor = Color.Gray;
                    }

                    break;

                case ShopCategory.BlueWeapons:
                    // With an empty blue list the highlight is hidden, and the method returns
                    // before indexing the list.
                    _selection_sprite.Visible = _nb_weapons_blue > 0;

                    if (_nb_weapons_blue <= 0)
                    {
                        return;
                    }
                    SP_Game.HUDManager.GetWindow("WeaponBlueEntry" + _current_selected_index, ref sprite);
                    _selection_sprite.ParentWindow = sprite;

                    SP_Game.HUDManager.SwitchTexture("ItemIcon", "Equipements/Equipments_Sheet");
                    SP_Game.HUDManager.GetWindow("ItemIcon", ref sprite);
                    GenericItem.GetEquipmentUV(_available_shop_blue_weapons[_current_selected_index].Icon, ref sprite.DrawableBatch.UV);
                    sprite.SetText(Locales.Strings.ResourceManager.GetString(_available_shop_blue_weapons[_current_selected_index].Icon, Locales.Strings.Culture));
                    sprite.TextPosition = new Vector2(-0.95f, 1.0f);
                    sprite.Scale = new Vector2(1);
                    sprite.Position = new Vector2(0.5f, 0.25f);
                    sprite.TextCentered = false;

                    SP_Game.HUDManager.GetWindow("ItemDescText", ref sprite);
                    sprite.SetText(Locales.Strings.ResourceManager.GetString(_available_shop_blue_weapons[_current_selected_index].Icon + "_Desc", Locales.Strings.Culture));

                    SP_Game.HUDManager.GetWindow("ButtonA", ref sprite);
                    if (_available_shop_blue_weapons[_current_selected_index].Price <= GlobalDatas.Instance.CurrentDatas.Money && GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked(_available_shop_blue_weapons[_current_selected_index].Icon) == false)
                    {
                        sprite.TextColor = Color.White;
                    }
                    else
                    {
                        sprite.TextColor = Color.Gray;
                    }

                    break;
            }

            // Keeps the selection inside the visible window. With first 0, moving the selection to
            // 7 sets first to 7 - 7 + 1 = 1, so rows 1 to 7 show; moving back to 0 sets first to
            // 0. UpdateItems re-lays the rows only when the window moves.
            if (_current_selected_index < _current_first_item)
            {
                _current_first_item = _current_selected_index;
                UpdateItems();
            }
            else if (_current_selected_index >= _current_first_item + MAX_ITEMS_DISPLAY)
            {
                _current_first_item = _current_selected_index - MAX_ITEMS_DISPLAY + 1;
                UpdateItems();
            }

            // Up shows when rows are hidden above. Down shows when first + MAX_ITEMS_DISPLAY is
            // below the tab's row count. With 10 weapons and first 3, 3 + 7 = 10 is not below 10,
            // so only the up arrow shows.
            _down_arrow.Visible = false;
            _up_arrow.Visible = false;

            _up_arrow.Visible = _current_first_item > 0;
            switch (_category)
            {
                case ShopCategory.BlueWeapons:
                    _down_arrow.Visible = _current_first_item + MAX_ITEMS_DISPLAY < _nb_weapons_blue;
                    break;

                case ShopCategory.Upgrades:
                    _down_arrow.Visible = _current_first_item + MAX_ITEMS_DISPLAY < _nb_upgrades;
                    break;

                case ShopCategory.Weapons:
                    _down_arrow.Visible = _current_first_item + MAX_ITEMS_DISPLAY < _nb_weapons;
                    break;
            }
        }

        /// <summary>
        /// Lays out the current tab: it hides all its rows, then shows up to MAX_ITEMS_DISPLAY from
        /// _current_first_item. The n-th shown row goes to (0.52, 0.175 + n * 0.11), so the seventh
        /// sits at Y 0.835. Each shown row's style is recomputed on every call, so purchases and
        /// balance changes show at once. A selection of -1 becomes the first shown row.
        /// </summary>
        private void UpdateItems()
        {
            Vector2 start_pos = new Vector2(0.5f + 0.02f, 0.175f);
            float delta_y = 0.11f;

            HUD_Sprite sprite = null;

            switch (_category)
            {
                case ShopCategory.Weapons:
                    for (int i = 0; i < _nb_weapons; ++i)
                    {
                        SP_Game.HUDManager.GetWindow("WeaponEntry" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("Weapon" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("WeaponPrice" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("NewWeapon" + i, ref sprite);
                        sprite.Visible = false;
                    }

                    int shown = 0;
                    // The loop stops at the list end or after MAX_ITEMS_DISPLAY rows; with 10
                    // weapons and first 5, rows 5 to 9 are shown.
                    for (int i = _current_first_item; i < _nb_weapons && shown < MAX_ITEMS_DISPLAY; ++i, ++shown)
                    {
                        SP_Game.HUDManager.GetWindow("WeaponEntry" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("Weapon" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("WeaponPrice" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("NewWeapon" + i, ref sprite);
                        sprite.Visible = _available_shop_weapons[i].New && _new_items;


                        // Owned: name and price turn dark blue, the coin texture is removed, and
                        // the price window shows the sold-out text at (0.8, 0).
                        if (GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked(_available_shop_weapons[i].Icon))
                        {
                            SP_Game.HUDManager.GetWindow("Weapon" + i, ref sprite);
                            sprite.SetTextColor(36, 74, 113);
                            SP_Game.HUDManager.GetWindow("WeaponPrice" + i, ref sprite);
                            SP_Game.HUDManager.SwitchTexture(sprite, "");
                            sprite.SetTextColor(36, 74, 113);
                            sprite.SetText(Locales.Strings.Shop_SoldOut);
                            sprite.Position = new Vector2(0.8f, 0);
                        }
                        else if (_available_shop_weapons[i].Price > GlobalDatas.Instance.CurrentDatas.Money)
                        {
                            // Unaffordable: dark blue text with the coin icon. Texture, UV and
                            // position are set on every call, so the row looks right whatever
                            // style it had before.
                            SP_Game.HUDManager.GetWindow("Weapon" + i, ref sprite);
                            sprite.SetTextColor(36, 74, 113);
                            SP_Game.HUDManager.GetWindow("WeaponPrice" + i, ref sprite);
                            sprite.SetTextColor(36, 74, 113);
                            sprite.Position = new Vector2(0.95f, 0.5f);
                            SP_Game.HUDManager.SwitchTexture(sprite, "Icons/Icons_Sheet");
                            sprite.DrawableBatch.UV = new Rectangle(29, 70, 30, 30);
                        }
                        else
                        {
                            // Affordable: white text, with the coin icon set up the same way.
                            SP_Game.HUDManager.GetWindow("Weapon" + i, ref sprite);
                            sprite.SetTextColor(255, 255, 255);
                            SP_Game.HUDManager.GetWindow("WeaponPrice" + i, ref sprite);
                            sprite.SetTextColor(255, 255, 255);
                            sprite.Position = new Vector2(0.95f, 0.5f);
                            SP_Game.HUDManager.SwitchTexture(sprite, "Icons/Icons_Sheet");
                            sprite.DrawableBatch.UV = new Rectangle(29, 70, 30, 30);
                        }

                        SP_Game.HUDManager.GetWindow("WeaponEntry" + i, ref sprite);
                        // Only the entry window is moved; its icon, price and badge are parented
                        // to it and follow.
                        sprite.Position = new Vector2(start_pos.X, start_pos.Y + shown * delta_y);

                        if (_current_selected_index == -1)
                        {
                            _current_selected_index = i;
                        }

                    }

                    break;

                case ShopCategory.Upgrades:
                    // The upgrade and blue weapon cases repeat this layout and styling with their
                    // own window names and lists; upgrades check ownership with IsUpgradeUnlocked.
                    for (int i = 0; i < _nb_upgrades; ++i)
                    {
                        SP_Game.HUDManager.GetWindow("UpgradeEntry" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("Upgrade" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("UpgradePrice" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("NewUpgrade" + i, ref sprite);
                        sprite.Visible = false;
                    }

                    shown = 0;
                    for (int i = _current_first_item; i < _nb_upgrades && shown < MAX_ITEMS_DISPLAY; ++i, ++shown)
                    {
                        SP_Game.HUDManager.GetWindow("UpgradeEntry" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("Upgrade" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("UpgradePrice" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("NewUpgrade" + i, ref sprite);
                        sprite.Visible = _available_shop_upgrades[i].New && _new_items;

                        if (GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked(_available_shop_upgrades[i].Icon))
                        {
                            SP_Game.HUDManager.GetWindow("Upgrade" + i, ref sprite);
                            sprite.SetTextColor(36, 74, 113);
                            SP_Game.HUDManager.GetWindow("UpgradePrice" + i, ref sprite);
                            SP_Game.HUDManager.SwitchTexture(sprite, "");
                            sprite.SetTextColor(36, 74, 113);
                            sprite.SetText(Locales.Strings.Shop_SoldOut);
                            sprite.Position = new Vector2(0.8f, 0);
                        }
                        else if (_available_shop_upgrades[i].Price > GlobalDatas.Instance.CurrentDatas.Money)
                        {
                            SP_Game.HUDManager.GetWindow("Upgrade" + i, ref sprite);
                            sprite.SetTextColor(36, 74, 113);
                            SP_Game.HUDManager.GetWindow("UpgradePrice" + i, ref sprite);
                            sprite.SetTextColor(36, 74, 113);
                            sprite.Position = new Vector2(0.95f, 0.5f);
                            SP_Game.HUDManager.SwitchTexture(sprite, "Icons/Icons_Sheet");
                            sprite.DrawableBatch.UV = new Rectangle(29, 70, 30, 30);
                        }
                        else
                        {
                            SP_Game.HUDManager.GetWindow("Upgrade" + i, ref sprite);
                            sprite.SetTextColor(255, 255, 255);
                            SP_Game.HUDManager.GetWindow("UpgradePrice" + i, ref sprite);
                            sprite.SetTextColor(255, 255, 255);
                            sprite.Position = new Vector2(0.95f, 0.5f);
                            SP_Game.HUDManager.SwitchTexture(sprite, "Icons/Icons_Sheet");
                            sprite.DrawableBatch.UV = new Rectangle(29, 70, 30, 30);
                        }

                        SP_Game.HUDManager.GetWindow("UpgradeEntry" + i, ref sprite);
                        sprite.Position = new Vector2(start_pos.X, start_pos.Y + shown * delta_y);

                        if (_current_selected_index == -1)
                        {
                            _current_selected_index = i;
                        }
                    }

                    break;

                case ShopCategory.BlueWeapons:

                    for (int i = 0; i < _nb_weapons_blue; ++i)
                    {
                        SP_Game.HUDManager.GetWindow("WeaponBlueEntry" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("WeaponBlue" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("WeaponBluePrice" + i, ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("NewWeaponBlue" + i, ref sprite);
                        sprite.Visible = false;
                    }

                    shown = 0;
                    for (int i = _current_first_item; i < _nb_weapons_blue && shown < MAX_ITEMS_DISPLAY; ++i, shown++)
                    {
                        SP_Game.HUDManager.GetWindow("WeaponBlueEntry" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("WeaponBlue" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("WeaponBluePrice" + i, ref sprite);
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("NewWeaponBlue" + i, ref sprite);
                        sprite.Visible = _available_shop_blue_weapons[i].New && _new_items;


                        if (GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked(_available_shop_blue_weapons[i].Icon))
                        {
                            SP_Game.HUDManager.GetWindow("WeaponBlue" + i, ref sprite);
                            sprite.SetTextColor(36, 74, 113);
                            SP_Game.HUDManager.GetWindow("WeaponBluePrice" + i, ref sprite);
                            SP_Game.HUDManager.SwitchTexture(sprite, "");
                            sprite.SetTextColor(36, 74, 113);
                            sprite.SetText(Locales.Strings.Shop_SoldOut);
                            sprite.Position = new Vector2(0.8f, 0);
                        }
                        else if (_available_shop_blue_weapons[i].Price > GlobalDatas.Instance.CurrentDatas.Money)
                        {
                            SP_Game.HUDManager.GetWindow("WeaponBlue" + i, ref sprite);
                            sprite.SetTextColor(36, 74, 113);
                            SP_Game.HUDManager.GetWindow("WeaponBluePrice" + i, ref sprite);
                            sprite.SetTextColor(36, 74, 113);
                            sprite.Position = new Vector2(0.95f, 0.5f);
                            SP_Game.HUDManager.SwitchTexture(sprite, "Icons/Icons_Sheet");
                            sprite.DrawableBatch.UV = new Rectangle(29, 70, 30, 30);
                        }
                        else
                        {
                            SP_Game.HUDManager.GetWindow("WeaponBlue" + i, ref sprite);
                            sprite.SetTextColor(255, 255, 255);
                            SP_Game.HUDManager.GetWindow("WeaponBluePrice" + i, ref sprite);
                            sprite.SetTextColor(255, 255, 255);
                            sprite.Position = new Vector2(0.95f, 0.5f);
                            SP_Game.HUDManager.SwitchTexture(sprite, "Icons/Icons_Sheet");
                            sprite.DrawableBatch.UV = new Rectangle(29, 70, 30, 30);
                        }

                        SP_Game.HUDManager.GetWindow("WeaponBlueEntry" + i, ref sprite);
                        sprite.Position = new Vector2(start_pos.X, start_pos.Y + shown * delta_y);

                        if (_current_selected_index == -1)
                        {
                            _current_selected_index = i;
                        }

                    }

                    break;
            }
        }

        /// <summary>
        /// Buys the selected row of the current tab when money covers the price and the item is not
        /// yet owned. It reads the balance, unlocks the item with UnlockItem or UnlockUpgrade,
        /// subtracts the price, and restyles the rows. If either check fails it plays the Error
        /// sound. A bought item stays listed and shows as sold out.
        /// </summary>
        private void BuyCurrentItem()
        {
            // No selection, as on an empty tab, leaves nothing to buy.
            if (_current_selected_index < 0)
            {
                return;
            }

            // Stays -1 unless a purchase goes through; the animation below starts only when it has
            // been set.
            int old_money = -1;
            switch (_category)
            {
                case ShopCategory.Weapons:
                    if (_nb_weapons <= 0)
                    {
                        return;
                    }

                    if (GlobalDatas.Instance.CurrentDatas.Money >= _available_shop_weapons[_current_selected_index].Price && GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked(_available_shop_weapons[_current_selected_index].Icon) == false)
                    {
                        old_money = GlobalDatas.Instance.CurrentDatas.Money;
                        // The unlock and the money change both go to
                        // GlobalDatas.Instance.CurrentDatas, which the ownership and price checks
                        // elsewhere in the shop read.
                        GlobalDatas.Instance.CurrentDatas.UnlockItem(_available_shop_weapons[_current_selected_index].Icon, true);
                        GlobalDatas.Instance.CurrentDatas.Money -= _available_shop_weapons[_current_selected_index].Price;

                        UpdateItems();
                    }
                    else
                    {
                        SP_Game.AudioManager.PlaySound("Error");
                    }

                    break;

                case ShopCategory.Upgrades:
                    if (_nb_upgrades <= 0)
                    {
                        return;
                    }

                    if (GlobalDatas.Instance.CurrentDatas.Money >= _available_shop_upgrades[_current_selected_index].Price && GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked(_available_shop_upgrades[_current_selected_index].Icon) == false)
                    {
                        old_money = GlobalDatas.Instance.CurrentDatas.Money;
                        GlobalDatas.Instance.CurrentDatas.UnlockUpgrade(_available_shop_upgrades[_current_selected_index].Icon, true);
                        GlobalDatas.Instance.CurrentDatas.Money -= _available_shop_upgrades[_current_selected_index].Price;

                        UpdateItems();
                    }
                    else
                    {
                        SP_Game.AudioManager.PlaySound("Error");
                    }

                    break;

                case ShopCategory.BlueWeapons:
                    if (_nb_weapons_blue <= 0)
                    {
                        return;
                    }

                    if (GlobalDatas.Instance.CurrentDatas.Money >= _available_shop_blue_weapons[_current_selected_index].Price && GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked(_available_shop_blue_weapons[_current_selected_index].Icon) == false)
                    {
                        old_money = GlobalDatas.Instance.CurrentDatas.Money;
                        GlobalDatas.Instance.CurrentDatas.UnlockItem(_available_shop_blue_weapons[_current_selected_index].Icon, true);
                        GlobalDatas.Instance.CurrentDatas.Money -= _available_shop_blue_weapons[_current_selected_index].Price;

                        UpdateItems();
                    }
                    else
                    {
                        SP_Game.AudioManager.PlaySound("Error");
                    }

                    break;
            }

            // Starts the counter animation: 300 before and a price of 100 give _target_money 200
            // and _delta_money 100, played over MONEY_ANIM_TIME.
            if (old_money > 0)
            {
                _money_timer = MONEY_ANIM_TIME;
                _target_money = GlobalDatas.Instance.CurrentDatas.Money;
                _delta_money = old_money - _target_money;

                SP_Game.AudioManager.PlaySound("Money");
            }

            // Rows and panel are refreshed after every attempt, so the buy text colour and
            // sold-out state match the new balance.
            UpdateItems();
            UpdateSelection(false);
        }

        /// <summary>
        /// Moves the selection down one row, stopping at the last row instead of wrapping: with 5
        /// rows, index 4 stays 4. Does nothing without a selection or on an empty tab.
        /// </summary>
        private void GoToNextAvailableIndex()
        {
            if (_current_selected_index == -1)
            {
                return;
            }

            switch (_category)
            {
                case ShopCategory.Weapons:
                    if (_nb_weapons <= 0)
                    {
                        return;
                    }

                    _current_selected_index++;

                    if (_current_selected_index >= _nb_weapons)
                    {
                        _current_selected_index = _nb_weapons - 1;
                    }

                    break;

                case ShopCategory.Upgrades:
                    if (_nb_upgrades <= 0)
                    {
                        return;
                    }

                    _current_selected_index++;

                    if (_current_selected_index >= _nb_upgrades)
                    {
                        _current_selected_index = _nb_upgrades - 1;
                    }

                    break;

                case ShopCategory.BlueWeapons:
                    if (_nb_weapons_blue <= 0)
                    {
                        return;
                    }

                    _current_selected_index++;

                    if (_current_selected_index >= _nb_weapons_blue)
                    {
                        _current_selected_index = _nb_weapons_blue - 1;
                    }
                    break;
            }
        }

        /// <summary>
        /// Moves the selection up one row, stopping at 0, with the same no-selection and empty-tab
        /// guards.
        /// </summary>
        private void GoToPreviousAvailableIndex()
        {
            if (_current_selected_index == -1)
            {
                return;
            }

            switch (_category)
            {
                case ShopCategory.Weapons:
                    if (_nb_weapons <= 0)
                    {
                        return;
                    }

                    _current_selected_index--;

                    if (_current_selected_index < 0)
                    {
                        _current_selected_index = 0;
                    }

                    break;

                case ShopCategory.Upgrades:
                    if (_nb_upgrades <= 0)
                    {
                        return;
                    }

                    _current_selected_index--;

                    if (_current_selected_index < 0)
                    {
                        _current_selected_index = 0;
                    }

                    break;

                case ShopCategory.BlueWeapons:
                    if (_nb_weapons_blue <= 0)
                    {
                        return;
                    }

                    _current_selected_index--;

                    if (_current_selected_index < 0)
                    {
                        _current_selected_index = 0;
                    }
                    break;
            }
        }
    }
}
