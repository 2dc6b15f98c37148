/*
 * Drives the splash and menu screens from the mouse by hit-testing the cursor against fixed screen
 * rectangles, circles or text sprites for whichever menu _current_state names. It highlights the
 * hovered entry, and on a left-button push it either applies an option directly or hands off to
 * the shared handlers OnValidButtonPressed, OnBackButtonPressed, OnRightPressed,
 * OnLeaderboardButtonPressed, ChangeMouseSensitivity or ResetAllControl, each of which is followed
 * by an immediate return. HUD windows are fetched by name from SP_Game.HUDManager into reused
 * local variables. The fields _current_mouse_selection, _last_mouse_selection and the arcade level
 * pair carry hover state from one call to the next, so the method is meant to be called
 * repeatedly. A MenuMove sound plays when the hovered entry changes.
 */
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using IxnoVik.HUD;
using IxnoVik.GraphicEngine;
using IxnoVik.Locales;
using IxnoVik.GlobalDataClasses;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Mouse = FlatRedBall.Input.Mouse;
using EasyPak;
namespace IxnoVik.Screens
{
	public partial class SplashScreen
	{
        /// <summary>
        /// Runs one pass of mouse handling. The state blocks below are separate if statements
        /// tested in order against _current_state, so normally only the block for the current menu
        /// does any work. Inside a block, each hover test writes the selection fields before it
        /// checks for a click, so any handler called on that click sees the entry under the cursor.
        /// Where two hit regions overlap, the later test overwrites the selection written by the
        /// earlier one.
        /// </summary>
        public void CheckMouseBehavior()
        {
            // Serves both as the height of each control-row hit box and as the vertical step
            // between rows. For example, the movement rows start at Y 155 and land at 155, 177,
            // 199 and 221.
            const float TEXT_SELECT_OFFSET_Y = 22f;
            
            Vector2 cactus_image_size = new Vector2(SELECT_SIZE_X, SELECT_SIZE_Y);

            // Reused as the target of most GetWindow calls below. It holds whichever named window
            // was fetched last, so every use first fetches the window it needs.
            HUD_Sprite splash_back_cactus = null;
            HUD_Sprite splash_back = null;
            // The Back sprite is hidden and its scale reset to one on every call. Each state that
            // offers Back shows it again, and hovering multiplies the scale by 1.25. Because of
            // the reset, the scale reads 1.25 while hovered and 1.0 otherwise; without the reset,
            // two hovered calls would compound it to 1.5625.
            SP_Game.HUDManager.GetWindow("Back", ref splash_back); // Get figure Back
            splash_back.Visible = false;
            splash_back.Scale = Vector2.One;
            HUD_Sprite select_cactus = null;
            // The Select highlight sprite is also hidden at the start of every call. States that
            // use it set Visible back to true, and SetSelectSpritePos moves it next to the hovered
            // label.
            SP_Game.HUDManager.GetWindow("Select", ref select_cactus);
            select_cactus.Visible = false;

            // In OptionControl the previous selection is kept so that the switch further down can
            // re-highlight the last hovered control row even when the cursor has left every row.
            // In every other state the selection restarts at None, so if no entry is hovered on
            // this call, no MenuMove sound plays at the end.
            if (_current_state != Splash_State.OptionControl)
            {
                _current_mouse_selection = MouseSelection.None;
            }

            // Records the state this pass ran in. Nothing in this method changes _current_state
            // directly.
            _last_state = _current_state;

            // Sound options screen: two rows, music at Y 307 and effects at Y 330. Both are
            // SELECT_SIZE_X wide and 18 tall, anchored at X 205. Hovering a row only selects it;
            // this block handles no clicks on the rows themselves.
            if (_current_state == Splash_State.OptionSound)
            {
                splash_back.Visible = true;
                select_cactus.Visible = true;
                Vector2 option_selection_size = new Vector2(320f, SELECT_SIZE_Y);

                // Sound
                Vector2 option_pos = new Vector2(205f, 307f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.OptionsSoundMusic;
                    // Records which row is active: true on the music row and false on the effects
                    // row. The value stays as it was when the cursor leaves both rows.
                    _set_music_volume = true;
                    SP_Game.HUDManager.GetWindow("OptionSoundMusic", ref splash_back_cactus);
                    // The hovered label is painted black, and the Select sprite is moved to it
                    // before UpdateHUD refreshes the screen.
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    UpdateHUD();
                }
                option_pos = new Vector2(205f, 330f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.OptionsSoundSFX;
                    _set_music_volume = false;
                    SP_Game.HUDManager.GetWindow("OptionSoundSFX", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    UpdateHUD();
                }

                // Back Button
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(splash_back)) // Back
                {
                    _current_mouse_selection = MouseSelection.Back;
                    if (splash_back != null)
                    {
                        splash_back.Scale *= 1.25f;
                    }

                    // A left push on Back calls OnBackButtonPressed and returns at once, so
                    // nothing later in this pass runs, including the MenuMove check.
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnBackButtonPressed();
                        return;
                    }
                }
            }
            // Graphics options screen: six rows at Y 307, 330, 352, 374, 396 and 418, about 22
            // pixels apart, each SELECT_SIZE_X by 18 at X 205. Brightness and Contrast only select
            // their row. Textures, Shadows, AA and Fullscreen also toggle their setting on a left
            // push and rewrite their label without leaving the screen.
            if (_current_state == Splash_State.OptionGraphic)
            {
                splash_back.Visible = true;
                select_cactus.Visible = true;
                Vector2 option_selection_size = new Vector2(320f, SELECT_SIZE_Y);

                // Graphic Options
                #region Brightness
                Vector2 option_pos = new Vector2(205f, 307f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.OptionsGraphBrightness;
                    // _option_graphics is written on hover, so it keeps naming the last hovered
                    // row after the cursor moves away.
                    _option_graphics = OptionGraphics.Brightness;
                    SP_Game.HUDManager.GetWindow("OptionGraphicBrightness", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    UpdateHUD();
                }
                #endregion
                #region Contrast
                option_pos = new Vector2(205f, 330f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.OptionsGraphContrast;
                    _option_graphics = OptionGraphics.Contrast;
                    SP_Game.HUDManager.GetWindow("OptionGraphicContrast", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    UpdateHUD();
                }
                #endregion
                #region Textures
                option_pos = new Vector2(205f, 352f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.OptionsGraphTextures;
                    _option_graphics = OptionGraphics.Textures;
                    SP_Game.HUDManager.GetWindow("OptionGraphicTextures", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }

                    // A push flips TextureQuality in the global options and then rebuilds the
                    // label. The label shows the High text when the flag is true and the Middle
                    // text when it is false. This block does not return, so UpdateHUD below still
                    // runs on the same call.
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        SP_Game.AudioManager.PlaySound("MenuValid");
                        // _option_graphics was set to Textures a few lines above in this same
                        // block, so this test passes whenever the push is detected.
                        if (_option_graphics == OptionGraphics.Textures)
                        {
                            // The flag lives in GlobalDatas.Instance.OptionsDatas, so the new
                            // value is visible to any code that reads the global options and is
                            // not limited to this screen.
                            GlobalDatas.Instance.OptionsDatas.TextureQuality = !GlobalDatas.Instance.OptionsDatas.TextureQuality;

                            SP_Game.HUDManager.GetWindow("OptionGraphicTextures", ref splash_back_cactus);
                            if (GlobalDatas.Instance.OptionsDatas.TextureQuality)
                            {
                                splash_back_cactus.SetText(Strings.OptionGraphicTextures + "   " + Strings.OptionGraphicHigh);
                            }
                            else
                            {
                                splash_back_cactus.SetText(Strings.OptionGraphicTextures + "   " + Strings.OptionGraphicMiddle);
                            }
                        }
                    }

                    UpdateHUD();
                }
                #endregion
                #region Shadows
                option_pos = new Vector2(205f, 374f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.OptionsGraphShadows;
                    _option_graphics = OptionGraphics.Shadows;
                    SP_Game.HUDManager.GetWindow("OptionGraphicShadows", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        SP_Game.AudioManager.PlaySound("MenuValid");
                        if (_option_graphics == OptionGraphics.Shadows)
                        {
                            // Toggle quality
                            GlobalDatas.Instance.OptionsDatas.ShadowQuality++;
                            if (GlobalDatas.Instance.OptionsDatas.ShadowQuality > 2)
                            {
                                GlobalDatas.Instance.OptionsDatas.ShadowQuality = 0;
                            }

                            SP_Game.HUDManager.GetWindow("OptionGraphicShadows", ref splash_back_cactus);
                            // Maps the value to a label: 0 shows Middle, 1 shows High, and
                            // anything else, meaning 2 after the wrap above, shows Low. The
                            // numeric order therefore does not follow the label order.
                            if (GlobalDatas.Instance.OptionsDatas.ShadowQuality == 0)
                            {
                                splash_back_cactus.SetText(Strings.OptionGraphicShadows + "   " + Strings.OptionGraphicMiddle);
                            }
                            else if (GlobalDatas.Instance.OptionsDatas.ShadowQuality == 1)
                            {
                                splash_back_cactus.SetText(Strings.OptionGraphicShadows + "   " + Strings.OptionGraphicHigh);
                            }
                            else
                            {
                                splash_back_cactus.SetText(Strings.OptionGraphicShadows + "   " + Strings.OptionGraphicLow);
                            }
                        }
                    }

                    UpdateHUD();
                }
                #endregion
                #region AA
                option_pos = new Vector2(205f, 396f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.OptionsGraphAA;
                    _option_graphics = OptionGraphics.AA;
                    SP_Game.HUDManager.GetWindow("OptionGraphicAA", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        SP_Game.AudioManager.PlaySound("MenuValid");
                        if (_option_graphics == OptionGraphics.AA)
                        {
                            // AAQuality is flipped before RestartRenderTarget is called, so the
                            // render target is restarted while the global flag already holds the
                            // new value. The label shows On when the flag is true and Off when it
                            // is false.
                            GlobalDatas.Instance.OptionsDatas.AAQuality = !GlobalDatas.Instance.OptionsDatas.AAQuality;

                            RenderManager.Instance.RestartRenderTarget();

                            SP_Game.HUDManager.GetWindow("OptionGraphicAA", ref splash_back_cactus);
                            if (GlobalDatas.Instance.OptionsDatas.AAQuality)
                            {
                                splash_back_cactus.SetText(Strings.OptionGraphicAA + "   " + Strings.OptionOn);
                            }
                            else
                            {
                                splash_back_cactus.SetText(Strings.OptionGraphicAA + "   " + Strings.OptionOff);
                            }

                        }
                    }

                    UpdateHUD();
                }
                #endregion
                #region Fullscreen
                option_pos = new Vector2(205f, 418f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.OptionsGraphFullscreen;
                    _option_graphics = OptionGraphics.Fullscreen;
                    SP_Game.HUDManager.GetWindow("OptionGraphicFullscreen", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        SP_Game.AudioManager.PlaySound("MenuValid");
                        if (_option_graphics == OptionGraphics.Fullscreen)
                        {
                            // Toggle fullscreen
                            RenderManager.Instance.ChangeFullScreenMode();

                            // Fix cursor collision
                            SP_Game.CustomInputManager.MouseCursor.CenterPosition();

                            SP_Game.HUDManager.GetWindow("OptionGraphicFullscreen", ref splash_back_cactus);
                            if (FlatRedBallServices.GraphicsOptions.IsFullScreen)
                            {
                                splash_back_cactus.SetText(Strings.OptionGraphicFullscreen + "   " + Strings.OptionOn);
                            }
                            else
                            {
                                splash_back_cactus.SetText(Strings.OptionGraphicFullscreen + "   " + Strings.OptionOff);
                            }
                        }
                    }

                    UpdateHUD();
                }
                #endregion
                // Back Button
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(splash_back)) // Back
                {
                    _current_mouse_selection = MouseSelection.Back;
                    if (splash_back != null)
                    {
                        splash_back.Scale *= 1.25f;
                    }

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnBackButtonPressed();
                        return;
                    }
                }
            }
            // Parameters screen: a mouse-sensitivity band with minus and plus buttons, and a
            // language band. Both sets of Back and Select sprites are shown again.
            if (_current_state == Splash_State.OptionParameter)
            {
                select_cactus.Visible = true;
                splash_back.Visible = true;
                
                // Mouse Sensitivity
                Vector2 option_back_section_size = new Vector2(205f, 310f);
                // The sensitivity band is 800 wide and 22 tall at (205, 310). While the cursor is
                // anywhere in it, language mode is cleared, and the Plus and Moins sprites return
                // to scale one before either button can enlarge itself.
                if (SP_Game.CustomInputManager.IsInRectangle(option_back_section_size, 800f, 22f))
                {
                    _set_language = false;
                    SP_Game.HUDManager.GetWindow("Plus", ref splash_back_cactus);
                    splash_back_cactus.Scale = Vector2.One;
                    SP_Game.HUDManager.GetWindow("Moins", ref splash_back_cactus);
                    splash_back_cactus.Scale = Vector2.One;

                    Vector2 cactus_size_for_sensibility_minus_min = new Vector2(450f, 310f);
                    // The minus button is a 16 by 16 region at (450, 310). Hovering it scales the
                    // Moins sprite to 1.5.
                    if (SP_Game.CustomInputManager.IsInRectangle(cactus_size_for_sensibility_minus_min, 16, 16))
                    {
                        SP_Game.HUDManager.GetWindow("Moins", ref splash_back_cactus);
                        splash_back_cactus.Scale = 1.5f*Vector2.One;

                        _current_mouse_selection = MouseSelection.OptionsMouseSensitivityMinus;
                        if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                        {
                            // Lowers the sensitivity by 10 and clamps it at a floor of 10. For
                            // example, 25 becomes 15, and 15 becomes 5, which is clamped to 10.
                            // ChangeMouseSensitivity then applies the value and the method
                            // returns, skipping UpdateHUD and the MenuMove check.
                            GlobalDatas.Instance.OptionsDatas.MouseSensitivity -= 10;
                            if(GlobalDatas.Instance.OptionsDatas.MouseSensitivity < 10)
                            {
                                GlobalDatas.Instance.OptionsDatas.MouseSensitivity = 10;
                            }

                            ChangeMouseSensitivity();
                            return;
                        }
                    }
                    Vector2 cactus_size_for_sensibility_minus_max = new Vector2(580f, 310f);
                    // The plus button is a 16 by 16 region at (580, 310). It enlarges the Plus
                    // sprite the same way the minus button enlarges Moins.
                    if (SP_Game.CustomInputManager.IsInRectangle(cactus_size_for_sensibility_minus_max, 16, 16))
                    {
                        SP_Game.HUDManager.GetWindow("Plus", ref splash_back_cactus);
                        splash_back_cactus.Scale = 1.5f*Vector2.One;

                        // The plus button writes the same selection value as the minus button, so
                        // moving the cursor directly between the two produces no MenuMove sound.
                        _current_mouse_selection = MouseSelection.OptionsMouseSensitivityMinus;
                        if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                        {
                            // Raises the sensitivity by 10, capped at MAX_SENSITIVITY. If the cap
                            // is 100, for example, a value of 95 becomes 105 and is clamped to
                            // 100. The method then applies the value and returns, just as the
                            // minus button does.
                            GlobalDatas.Instance.OptionsDatas.MouseSensitivity += 10;
                            if (GlobalDatas.Instance.OptionsDatas.MouseSensitivity > MAX_SENSITIVITY)
                            {
                                GlobalDatas.Instance.OptionsDatas.MouseSensitivity = MAX_SENSITIVITY;
                            }

                            ChangeMouseSensitivity();
                            return;
                        }
                    }
                    // Reached only when the cursor is in the sensitivity band without a push on
                    // either button.
                    UpdateHUD();
                }

                option_back_section_size = new Vector2(205f, 330f);
                // The language band is 600 wide and 22 tall at (205, 330). Hovering it sets
                // _set_language, and a left push is passed to OnRightPressed, after which the
                // method returns.
                if (SP_Game.CustomInputManager.IsInRectangle(option_back_section_size, 600f, 22f))
                {
                    _set_language = true;
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnRightPressed();
                        return;
                    }
                    UpdateHUD();
                }
                // Back Button
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(splash_back)) // Back
                {
                    _current_mouse_selection = MouseSelection.Back;
                    if (splash_back != null)
                    {
                        splash_back.Scale *= 1.25f;
                    }

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnBackButtonPressed();
                    }

                    return;
                }
            }
            // Controls screen. Every label is first reset to white, then the remembered selection
            // is painted black, and then the rows are hit-tested. Pending key or mouse rebinds are
            // applied near the end of the block. The Select sprite is shown only when a row is
            // highlighted.
            if (_current_state == Splash_State.OptionControl)
            {
                splash_back.Visible = true;
                #region Controller Sounds
                // All twelve control labels are whitened on every call. Only the one label named
                // by the switch below goes back to black, so exactly one highlight survives a
                // pass.
                HUD_Sprite select_sprites = null;
                SP_Game.HUDManager.GetWindow("ControllUp", ref select_sprites);
                select_sprites.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("ControllDown", ref select_sprites);
                select_sprites.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("ControllLeft", ref select_sprites);
                select_sprites.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("ControllRight", ref select_sprites);
                select_sprites.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("ControllWeapon1", ref select_sprites);
                select_sprites.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("ControllWeapon2", ref select_sprites);
                select_sprites.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("ControllWeapon3", ref select_sprites);
                select_sprites.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("ControllWeapon4", ref select_sprites);
                select_sprites.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("ControllFire", ref select_sprites);
                select_sprites.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("ControllFredBoost", ref select_sprites);
                select_sprites.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("ControllFredGrab", ref select_sprites);
                select_sprites.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("ResetAllControll", ref select_sprites);
                select_sprites.TextColor = Color.White;

                // Maps the remembered selection to the HUD window name of its label. Any value not
                // listed, such as None or Back, leaves the name empty, and no label is
                // highlighted.
                string current_force_hide = "";
                switch (_current_mouse_selection)
                {
                    case MouseSelection.ControllUp:
                        current_force_hide = "ControllUp";
                        break;
                    case MouseSelection.ControllDown:
                        current_force_hide = "ControllDown";
                        break;
                    case MouseSelection.ControllLeft:
                        current_force_hide = "ControllLeft";
                        break;
                    case MouseSelection.ControllRight:
                        current_force_hide = "ControllRight";
                        break;
                    case MouseSelection.ControllWeapon1:
                        current_force_hide = "ControllWeapon1";
                        break;
                    case MouseSelection.ControllWeapon2:
                        current_force_hide = "ControllWeapon2";
                        break;
                    case MouseSelection.ControllWeapon3:
                        current_force_hide = "ControllWeapon3";
                        break;
                    case MouseSelection.ControllWeapon4:
                        current_force_hide = "ControllWeapon4";
                        break;
                    case MouseSelection.ControllFire:
                        current_force_hide = "ControllFire";
                        break;
                    case MouseSelection.ControllFredGrab:
                        current_force_hide = "ControllFredGrab";
                        break;
                    case MouseSelection.ControllFredBoost:
                        current_force_hide = "ControllFredBoost";
                        break;
                    case MouseSelection.ResetAllControll:
                        current_force_hide = "ResetAllControll";
                        break;
                }

                // An empty name means nothing is highlighted. In that case the Select sprite stays
                // hidden, as the reset at the top of the method left it.
                if (current_force_hide != "")
                {
                    Vector2 select_size = new Vector2(SELECT_SIZE_X, SELECT_SIZE_Y);

                    // After this line select_sprites refers to the highlighted label. The row
                    // tests below pass that reference to CheckControlSprite.
                    SP_Game.HUDManager.GetWindow(current_force_hide, ref select_sprites);
                    select_sprites.TextColor = Color.Black;

                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(select_sprites);
                    }

                    select_cactus.Visible = true;
                }

                Vector2 control1pos = new Vector2(445f, 155f);
                // Controller Option
                if (SP_Game.CustomInputManager.IsInRectangle(control1pos, SELECT_CONTROLL_X_SMALL, TEXT_SELECT_OFFSET_Y) && (!_ask_change_key && !_key_changed_on_mouse && !_key_changed))
                {
                    _current_mouse_selection = MouseSelection.ControllUp;
                    // CheckControlSprite receives the current binding for the row, the label
                    // reference fetched above, the Select sprite, the label's window name and
                    // SELECT_SIZE_X. The selection is written before the call, so on the next call
                    // the switch above highlights this row.
                    CheckControlSprite(SP_Game.CustomInputManager.KeyUp, select_sprites, select_cactus, "ControllUp", SELECT_SIZE_X);
                }
                control1pos.Y += TEXT_SELECT_OFFSET_Y;
                if (SP_Game.CustomInputManager.IsInRectangle(control1pos, SELECT_CONTROLL_X_SMALL, TEXT_SELECT_OFFSET_Y) && (!_ask_change_key && !_key_changed_on_mouse && !_key_changed))
                {
                    _current_mouse_selection = MouseSelection.ControllDown;
                    CheckControlSprite(SP_Game.CustomInputManager.KeyDown, select_sprites, select_cactus, "ControllDown", SELECT_SIZE_X);
                }
                control1pos.Y += TEXT_SELECT_OFFSET_Y;
                if (SP_Game.CustomInputManager.IsInRectangle(control1pos, SELECT_CONTROLL_X_SMALL, TEXT_SELECT_OFFSET_Y) && (!_ask_change_key && !_key_changed_on_mouse && !_key_changed))
                {
                    _current_mouse_selection = MouseSelection.ControllLeft;
                    CheckControlSprite(SP_Game.CustomInputManager.KeyLeft, select_sprites, select_cactus, "ControllLeft", SELECT_SIZE_X);
                }
                control1pos.Y += TEXT_SELECT_OFFSET_Y;
                if (SP_Game.CustomInputManager.IsInRectangle(control1pos, SELECT_CONTROLL_X_SMALL, TEXT_SELECT_OFFSET_Y) && (!_ask_change_key && !_key_changed_on_mouse && !_key_changed))
                {
                    _current_mouse_selection = MouseSelection.ControllRight;
                    CheckControlSprite(SP_Game.CustomInputManager.KeyRight, select_sprites, select_cactus, "ControllRight", SELECT_SIZE_X);
                }


                // Controller Option
                control1pos = new Vector2(445f, 335f);
                if (SP_Game.CustomInputManager.IsInRectangle(control1pos, SELECT_CONTROLL_X_SMALL, TEXT_SELECT_OFFSET_Y) && (!_ask_change_key && !_key_changed_on_mouse && !_key_changed))
                {
                    _current_mouse_selection = MouseSelection.ControllWeapon1;
                    CheckControlSprite(SP_Game.CustomInputManager.KeyWeapon1, select_sprites, select_cactus, "ControllWeapon1", SELECT_SIZE_X);
                }
                control1pos.Y += TEXT_SELECT_OFFSET_Y;
                if (SP_Game.CustomInputManager.IsInRectangle(control1pos, SELECT_CONTROLL_X_SMALL, TEXT_SELECT_OFFSET_Y) && (!_ask_change_key && !_key_changed_on_mouse && !_key_changed))
                {
                    _current_mouse_selection = MouseSelection.ControllWeapon2;
                    CheckControlSprite(SP_Game.CustomInputManager.KeyWeapon2, select_sprites, select_cactus, "ControllWeapon2", SELECT_SIZE_X);
                }

                control1pos.Y += TEXT_SELECT_OFFSET_Y;
                if (SP_Game.CustomInputManager.IsInRectangle(control1pos, SELECT_CONTROLL_X_SMALL, TEXT_SELECT_OFFSET_Y) && (!_ask_change_key && !_key_changed_on_mouse && !_key_changed))
                {
                    _current_mouse_selection = MouseSelection.ControllWeapon3;
                    CheckControlSprite(SP_Game.CustomInputManager.KeyWeapon3, select_sprites, select_cactus, "ControllWeapon3", SELECT_SIZE_X);
                }
                control1pos.Y += TEXT_SELECT_OFFSET_Y;
                if (SP_Game.CustomInputManager.IsInRectangle(control1pos, SELECT_CONTROLL_X_SMALL, TEXT_SELECT_OFFSET_Y) && (!_ask_change_key && !_key_changed_on_mouse && !_key_changed))
                {
                    _current_mouse_selection = MouseSelection.ControllWeapon4;
                    CheckControlSprite(SP_Game.CustomInputManager.KeyWeapon4, select_sprites, select_cactus, "ControllWeapon4", SELECT_SIZE_X);
                }
                control1pos.Y += TEXT_SELECT_OFFSET_Y;
                if (SP_Game.CustomInputManager.IsInRectangle(control1pos, SELECT_CONTROLL_X_SMALL, TEXT_SELECT_OFFSET_Y) && (!_ask_change_key && !_key_changed_on_mouse && !_key_changed))
                {
                    _current_mouse_selection = MouseSelection.ControllFire;
                    CheckControlSprite(SP_Game.CustomInputManager.KeyFire, select_sprites, select_cactus, "ControllFire", SELECT_SIZE_X);
                }


                // The third group starts at Y 533, giving FredBoost at 533 and FredGrab at 555.
                control1pos = new Vector2(445f, 533f);
                if (SP_Game.CustomInputManager.IsInRectangle(control1pos, SELECT_CONTROLL_X_SMALL, TEXT_SELECT_OFFSET_Y) && (!_ask_change_key && !_key_changed_on_mouse && !_key_changed))
                {
                    _current_mouse_selection = MouseSelection.ControllFredBoost;
                    CheckControlSprite(SP_Game.CustomInputManager.KeyFredBoost, select_sprites, select_cactus, "ControllFredBoost", SELECT_SIZE_X);
                }
                control1pos.Y += TEXT_SELECT_OFFSET_Y;
                if (SP_Game.CustomInputManager.IsInRectangle(control1pos, SELECT_CONTROLL_X_SMALL, TEXT_SELECT_OFFSET_Y) && (!_ask_change_key && !_key_changed_on_mouse && !_key_changed))
                {
                    _current_mouse_selection = MouseSelection.ControllFredGrab;
                    CheckControlSprite(SP_Game.CustomInputManager.KeyFredGrab, select_sprites, select_cactus, "ControllFredGrab", SELECT_SIZE_X);
                }
                #endregion
                // Back Button
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(splash_back)) // Back
                {
                    _current_mouse_selection = MouseSelection.Back;
                    if (splash_back != null)
                    {
                        splash_back.Scale *= 1.25f;
                    }
                    // Hovering Back hides the row highlight, even when the switch above had just
                    // shown it on this pass.
                    select_cactus.Visible = false;

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnBackButtonPressed();
                        return;
                    }
                }
                // Key remap popup
                if (_key_changed_on_mouse)
                {
                    SP_Game.HUDManager.GetWindow("Popup", ref select_sprites);
                    select_sprites.Close();
                    SP_Game.HUDManager.GetWindow("ControllPopup", ref select_sprites);
                    select_sprites.Close();
                    _current_input.MouseButton = _new_mouse_key;
                    _current_input.KeyButton = Keys.None;
                    _key_changed_on_mouse = false;
                    return;
                }
                else if (_key_changed)
                {
                    SP_Game.HUDManager.GetWindow("Popup", ref select_sprites);
                    select_sprites.Close();
                    SP_Game.HUDManager.GetWindow("ControllPopup", ref select_sprites);
                    select_sprites.Close();
                    _current_input.KeyButton = _new_selected_key;
                    _current_input.MouseButton = SPG_MouseButtons.None;
                    _key_changed = false;
                    return;
                }
                // The reset-all button is SELECT_SIZE_X by 25 at (1090, 617). It is tested only
                // when no rebind was applied on this call. A push calls ResetAllControl and
                // returns.
                Vector2 reset_button_pos = new Vector2(1090f, 617f);
                if (SP_Game.CustomInputManager.IsInRectangle(reset_button_pos, SELECT_SIZE_X, 25f))
                {
                    _current_mouse_selection = MouseSelection.ResetAllControll;
                    SP_Game.HUDManager.GetWindow("ResetAllControll", ref select_sprites);
                    select_sprites.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(select_sprites);
                    }
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        ResetAllControl();
                        return;
                    }
                }
            }
            // Top options menu: Sounds, Graphics, Parameters and Controls rows at Y 307, 330, 352
            // and 374. Each row writes _option_selection before its push test, so
            // OnValidButtonPressed is called with the hovered section already recorded.
            if (_current_state == Splash_State.Options)
            {
                splash_back.Visible = true;
                select_cactus.Visible = true;

                // Sound
                Vector2 option_pos = new Vector2(205f, 307f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.OptionsSound;
                    _option_selection = OptionSelection.Sounds;
                    SP_Game.HUDManager.GetWindow("OptionSounds", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    // Here UpdateHUD runs before the push test, so the screen is refreshed even on
                    // the pass where the push leaves the menu.
                    UpdateHUD();
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }
                // Graphics
                option_pos = new Vector2(205f, 330f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.OptionsGraphic;
                    _option_selection = OptionSelection.Graphics;
                    SP_Game.HUDManager.GetWindow("OptionGraphics", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    UpdateHUD();
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }
                // Parameters
                option_pos = new Vector2(205f, 352f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.OptionsParameter;
                    SP_Game.HUDManager.GetWindow("OptionParameters", ref splash_back_cactus);
                    _option_selection = OptionSelection.Parameters;
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    UpdateHUD();
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }
                // Controls
                option_pos = new Vector2(205f, 374f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.OptionsControl;
                    SP_Game.HUDManager.GetWindow("OptionControls", ref splash_back_cactus);
                    _option_selection = OptionSelection.Controls;
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    UpdateHUD();
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }
                // Back Button
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(splash_back)) // Back
                {
                    _current_mouse_selection = MouseSelection.Back;
                    if (splash_back != null)
                    {
                        splash_back.Scale *= 1.25f;
                    }

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnBackButtonPressed();
                        return;
                    }
                }
            }
            // Difficulty menu: Easy, Normal, Hard and Hardcore rows at Y 307, 330, 350 and 375.
            // The spacing is uneven, so each row's position must be edited on its own.
            if (_current_state == Splash_State.Difficulty)
            {
                splash_back.Visible = true;
                select_cactus.Visible = true;
                
                Vector2 option_pos = new Vector2(205f, 307f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.EasyMode;
                    // _difficulty_mode is written on hover, so the choice sticks after the cursor
                    // leaves the rows. That remembered value also decides which description panel
                    // is shown below.
                    _difficulty_mode = Difficulty.Easy;
                    SP_Game.HUDManager.GetWindow("EasyMode", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    UpdateHUD();
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        // On a push, the Back sprite is closed before OnValidButtonPressed runs.
                        // The other menus leave Back open when they confirm a choice.
                        splash_back.Close();
                        OnValidButtonPressed();
                        return;
                    }
                }
                option_pos = new Vector2(205f, 330f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18))
                {
                    _current_mouse_selection = MouseSelection.NormalMode;
                    _difficulty_mode = Difficulty.Normal;
                    SP_Game.HUDManager.GetWindow("NormalMode", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    UpdateHUD();
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        splash_back.Close();
                        OnValidButtonPressed();
                        return;
                    }
                }
                option_pos = new Vector2(205f, 350f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.HardMode;
                    _difficulty_mode = Difficulty.Hard;
                    SP_Game.HUDManager.GetWindow("HardMode", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    UpdateHUD();
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        splash_back.Close();
                        OnValidButtonPressed();
                        return;
                    }
                }
                option_pos = new Vector2(205f, 375f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.HardcoreMode;
                    _difficulty_mode = Difficulty.Hardcore;
                    SP_Game.HUDManager.GetWindow("HardcoreMode", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    UpdateHUD();
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        splash_back.Close();
                        OnValidButtonPressed();
                        return;
                    }
                }

                // Exactly one of the four description panels is visible, the one matching
                // _difficulty_mode. For example, after hovering Hard and moving away, HardModeDesc
                // stays shown and the other three stay hidden.
                SP_Game.HUDManager.GetWindow("EasyModeDesc", ref splash_back_cactus);
                splash_back_cactus.Visible = _difficulty_mode == Difficulty.Easy;

                SP_Game.HUDManager.GetWindow("HardModeDesc", ref splash_back_cactus);
                splash_back_cactus.Visible = _difficulty_mode == Difficulty.Hard;

                SP_Game.HUDManager.GetWindow("NormalModeDesc", ref splash_back_cactus);
                splash_back_cactus.Visible = _difficulty_mode == Difficulty.Normal;

                SP_Game.HUDManager.GetWindow("HardcoreModeDesc", ref splash_back_cactus);
                splash_back_cactus.Visible = _difficulty_mode == Difficulty.Hardcore;

                // Back Button
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(splash_back)) // Back
                {
                    _current_mouse_selection = MouseSelection.Back;
                    if (splash_back != null)
                    {
                        splash_back.Scale *= 1.25f;
                    }

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnBackButtonPressed();
                        return;
                    }
                }
            }
            // New-game-only screen: one NewGame row at Y 330. The label is whitened first and
            // painted black again only while hovered. The Select sprite is not re-shown in this
            // block.
            if (_current_state == Splash_State.New)
            {
                splash_back.Visible = true;
                
                SP_Game.HUDManager.GetWindow("NewGame", ref splash_back_cactus);
                splash_back_cactus.TextColor = Color.White;

                Vector2 option_pos = new Vector2(205f, 330f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.NewGame;
                    // _new_game is set to true on hover, before the push test, so
                    // OnValidButtonPressed sees a new game requested.
                    _new_game = true;
                    SP_Game.HUDManager.GetWindow("NewGame", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }
                // Back Button
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(splash_back)) // Back
                {
                    _current_mouse_selection = MouseSelection.Back;
                    if (splash_back != null)
                    {
                        splash_back.Scale *= 1.25f;
                    }

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnBackButtonPressed();
                        return;
                    }
                }
            }
            // New-or-continue screen: Continue at Y 307 and NewGame at Y 330. Both labels are
            // whitened first, and then the hovered one is painted black.
            if (_current_state == Splash_State.NewLoad)
            {
                splash_back.Visible = true;

                SP_Game.HUDManager.GetWindow("Continue", ref splash_back_cactus);
                splash_back_cactus.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("NewGame", ref splash_back_cactus);
                splash_back_cactus.TextColor = Color.White;

                Vector2 option_pos = new Vector2(205f, 307f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.Continue;
                    // Hovering Continue clears _new_game and hovering NewGame sets it, so the
                    // value reflects the last row hovered.
                    _new_game = false;
                    SP_Game.HUDManager.GetWindow("Continue", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }
                option_pos = new Vector2(205f, 330f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.NewGame;
                    _new_game = true;
                    SP_Game.HUDManager.GetWindow("NewGame", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }
                // Back Button
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(splash_back)) // Back
                {
                    _current_mouse_selection = MouseSelection.Back;
                    if (splash_back != null)
                    {
                        splash_back.Scale *= 1.25f;
                    }

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnBackButtonPressed();
                        return;
                    }
                }
            }
            // Confirmation screen for a new game. The shared Back sprite is hidden here, and its
            // job is taken by the NewValidBack label at (396, 399) beside NewValidOK at (205,
            // 399).
            if (_current_state == Splash_State.NewValid)
            {
                splash_back.Visible = false;
                select_cactus.Visible = true;

                Vector2 option_pos = new Vector2(205f, 399f);
                Vector2 option_pos2 = new Vector2(396f, 399f);
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.NewGameValid;

                    // Hovering OK paints it black and whitens Back. The Back row below does the
                    // reverse, so at most one of the two labels is black at a time.
                    SP_Game.HUDManager.GetWindow("NewValidOK", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }

                    SP_Game.HUDManager.GetWindow("NewValidBack", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.White;
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }
                // This label uses the same Back selection value and the same OnBackButtonPressed
                // handler as the shared Back sprite, so handlers cannot tell which of the two was
                // clicked.
                if (SP_Game.CustomInputManager.IsInRectangle(option_pos2, SELECT_SIZE_X, 18f))
                {
                    _current_mouse_selection = MouseSelection.Back;

                    SP_Game.HUDManager.GetWindow("NewValidBack", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }

                    SP_Game.HUDManager.GetWindow("NewValidOK", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.White;
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnBackButtonPressed();
                        return;
                    }
                }
            }
            // Save slot screen: three 356 by 62 slots at X 326 and Y 335, 405 and 475, 70 pixels
            // apart. Hovering a slot sets CurrentSaveIndex to 0, 1 or 2 before any push, so
            // OnValidButtonPressed sees the slot under the cursor.
            if (_current_state == Splash_State.SlotSelect)
            {
                splash_back.Visible = true;

                Vector2 slot_pos1 = new Vector2(326f, 335f);
                if (SP_Game.CustomInputManager.IsInRectangle(slot_pos1, 356f, 62f))
                {
                    _current_mouse_selection = MouseSelection.Slot1;
                    GlobalDatas.Instance.CurrentSaveIndex = 0;

                    HUD_Sprite hud_selection = null;
                    HUD_Sprite select_array = null;
                    SP_Game.HUDManager.GetWindow("SaveStroke", ref select_array); 
                    SP_Game.HUDManager.GetWindow("Slot1", ref hud_selection);
                    // The shared SaveStroke window is re-parented to the hovered slot's window
                    // rather than moved by coordinates.
                    select_array.ParentWindow = hud_selection;
                    HUD_Sprite delete_button = null;
                    SP_Game.HUDManager.GetWindow("Delete", ref delete_button);
                    // The Delete button is shown only when the slot's quick save has a
                    // MazePositionX other than -1. For example, a slot with MazePositionX -1 hides
                    // Delete while hovered. The indexes 0 to 2 match the three slots, so
                    // StorySaves must hold at least three entries.
                    delete_button.Visible = !(GlobalDatas.Instance.CompleteDatas.StorySaves[0].QuickSave.MazePositionX == -1);

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }
                Vector2 slot_pos2 = new Vector2(326f, 405f);
                if (SP_Game.CustomInputManager.IsInRectangle(slot_pos2, 356f, 62f))
                {
                    _current_mouse_selection = MouseSelection.Slot2;
                    GlobalDatas.Instance.CurrentSaveIndex = 1;

                    HUD_Sprite hud_selection = null;
                    HUD_Sprite select_array = null;
                    SP_Game.HUDManager.GetWindow("SaveStroke", ref select_array);
                    SP_Game.HUDManager.GetWindow("Slot2", ref hud_selection);
                    select_array.ParentWindow = hud_selection;
                    HUD_Sprite delete_button = null;
                    SP_Game.HUDManager.GetWindow("Delete", ref delete_button);
                    delete_button.Visible = !(GlobalDatas.Instance.CompleteDatas.StorySaves[1].QuickSave.MazePositionX == -1);

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }
                Vector2 slot_pos3 = new Vector2(326f, 475f);
                if (SP_Game.CustomInputManager.IsInRectangle(slot_pos3, 356f, 62f))
                {
                    _current_mouse_selection = MouseSelection.Slot3;
                    GlobalDatas.Instance.CurrentSaveIndex = 2;

                    HUD_Sprite hud_selection = null;
                    HUD_Sprite select_array = null;
                    SP_Game.HUDManager.GetWindow("SaveStroke", ref select_array);
                    SP_Game.HUDManager.GetWindow("Slot3", ref hud_selection);
                    select_array.ParentWindow = hud_selection;
                    HUD_Sprite delete_button = null;
                    SP_Game.HUDManager.GetWindow("Delete", ref delete_button);
                    delete_button.Visible = !(GlobalDatas.Instance.CompleteDatas.StorySaves[2].QuickSave.MazePositionX == -1);

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }

                // Back Button
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(splash_back)) // Back
                {
                    _current_mouse_selection = MouseSelection.Back;
                    if (splash_back != null)
                    {
                        splash_back.Scale *= 1.25f;
                    }

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnBackButtonPressed();
                        return;
                    }
                }
            }
            // Main mode menu. The entries are tested against their text sprites with
            // IsMouseCursorOverText, and an entry is considered only while its sprite is visible,
            // so hidden entries cannot be selected.
            if (_current_state == Splash_State.ModeChoice)
            {
                splash_back.Visible = false;
                select_cactus.Visible = true;
                HUD_Sprite text_selected = null;

                #region Story
                SP_Game.HUDManager.GetWindow("Story", ref text_selected);
                if (text_selected.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(text_selected))
                {
                    _current_mouse_selection = MouseSelection.Story;
                    _mode = Mode.Story;
                    // Story and Arcade set the mode and call UpdateHUD but do not set a text color
                    // or move the Select sprite in this block, unlike Help, Options, Leaderboards,
                    // QuitGame and BossRush.
                    UpdateHUD();
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }
                #endregion
                #region Arcade
                SP_Game.HUDManager.GetWindow("Arcade", ref text_selected);
                if (text_selected.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(text_selected))
                {
                    _current_mouse_selection = MouseSelection.Arcade;
                    _mode = Mode.Arcade;
                    UpdateHUD();
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        // Before the arcade screen is entered, both arcade level fields are set to
                        // -1 and the hexagon highlight and stroke are hidden. The first room
                        // hovered there then differs from _last_arcade_level and triggers
                        // UpdateHUD.
                        _last_arcade_level = -1;
                        _current_arcade_level = -1;
                        
                        SP_Game.HUDManager.GetWindow("HexaSelect", ref text_selected);
                        text_selected.Visible = false;
                        
                        SP_Game.HUDManager.GetWindow("ArcadeStroke", ref text_selected);
                        text_selected.Visible = false;
                        OnValidButtonPressed();
                        return;
                    }
                }
                #endregion
                #region Help
                SP_Game.HUDManager.GetWindow("Help", ref text_selected);
                if (text_selected.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(text_selected))
                {
                    _current_mouse_selection = MouseSelection.Help;
                    _mode = Mode.Help;
                    
                    // Help refreshes the HUD before painting its label black and moving the Select
                    // sprite. The other entries below do it in the opposite order.
                    UpdateHUD();

                    SP_Game.HUDManager.GetWindow("Help", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }
                #endregion
                #region Options
                SP_Game.HUDManager.GetWindow("Options", ref text_selected);
                if (text_selected.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(text_selected))
                {
                    _current_mouse_selection = MouseSelection.Options;
                    _mode = Mode.Options;

                    SP_Game.HUDManager.GetWindow("Options", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    UpdateHUD();
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }
                #endregion
                #region Leaderboards
                SP_Game.HUDManager.GetWindow("LeaderboardsMode", ref text_selected);
                if (text_selected.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(text_selected))
                {
                    _current_mouse_selection = MouseSelection.Leaderboards;
                    _mode = Mode.Leaderboards;

                    SP_Game.HUDManager.GetWindow("LeaderboardsMode", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    UpdateHUD();
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }
                #endregion
                #region QuitGame
                SP_Game.HUDManager.GetWindow("QuitGame", ref text_selected);
                if (text_selected.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(text_selected))
                {
                    _current_mouse_selection = MouseSelection.QuitGame;
                    _mode = Mode.QuitGame;

                    SP_Game.HUDManager.GetWindow("QuitGame", ref splash_back_cactus);
                    splash_back_cactus.TextColor = Color.Black;
                    if (select_cactus != null)
                    {
                        SetSelectSpritePos(splash_back_cactus);
                    }
                    UpdateHUD();
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                }
                #endregion
                // The Boss Rush entry is tested only while the unlock flag in the global arcade
                // data is set. Without that flag, the entry cannot be selected even if its sprite
                // is visible.
                if (GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked)
                {
                    #region BossRush
                    SP_Game.HUDManager.GetWindow("BossRushMode", ref text_selected);
                    if (text_selected.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(text_selected))
                    {
                        _current_mouse_selection = MouseSelection.BossRush;
                        _mode = Mode.BossRush;

                        SP_Game.HUDManager.GetWindow("BossRushMode", ref splash_back_cactus);
                        splash_back_cactus.TextColor = Color.Black;
                        if (select_cactus != null)
                        {
                            SetSelectSpritePos(splash_back_cactus);
                        }
                        UpdateHUD();
                        if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                        {
                            OnValidButtonPressed();
                            return;
                        }
                    }
                    #endregion
                }
            }
            // Arcade room picker: six circles of radius 85. Left-clicking a room calls
            // OnValidButtonPressed, and right-clicking it calls OnLeaderboardButtonPressed. The
            // hovered room is tracked in _current_arcade_level, which runs from 1 to 6, with -1
            // meaning no room.
            if (_current_state == Splash_State.ArcadeChoice)
            {
                splash_back.Visible = true;
                // The level is reset to -1 on every call, so it ends at -1 whenever the cursor is
                // outside all six circles.
                _current_arcade_level = -1;
                #region Room 1
                // The centres form a ring: (450, 260), (640, 150), (835, 260), (835, 470), (640,
                // 580) and (450, 470) for rooms 1 to 6. The nearest centres, rooms 1 and 2, are
                // about 219 apart, more than two radii of 170, so the circles do not overlap.
                Vector2 text_selected = new Vector2(450f, 260f);
                if (SP_Game.CustomInputManager.IsInCircle(text_selected, 85f))
                {
                    _current_mouse_selection = MouseSelection.ArcadeRoom1;
                    _current_arcade_level = 1;

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }

                    // The right-button test is reached only when the left button was not pushed,
                    // because a left push returns first.
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.RightButton))
                    {
                        OnLeaderboardButtonPressed();
                        return;
                    }
                }
                #endregion
                #region Room 2
                text_selected = new Vector2(640f, 150f);
                if (SP_Game.CustomInputManager.IsInCircle(text_selected, 85f))
                {
                    _current_mouse_selection = MouseSelection.ArcadeRoom2;
                    _current_arcade_level = 2;

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                    
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.RightButton))
                    {
                        OnLeaderboardButtonPressed();
                        return;
                    }
                }
                #endregion
                #region Room 3
                text_selected = new Vector2(835f, 260f);
                if (SP_Game.CustomInputManager.IsInCircle(text_selected, 85f))
                {
                    // Rooms 2 to 6 all write the ArcadeRoom2 selection, so moving between those
                    // rooms does not change the selection value or play MenuMove. Only
                    // _current_arcade_level separates them.
                    _current_mouse_selection = MouseSelection.ArcadeRoom2;
                    _current_arcade_level = 3;

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                    
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.RightButton))
                    {
                        OnLeaderboardButtonPressed();
                        return;
                    }
                }
                #endregion
                #region Room 4
                text_selected = new Vector2(835f, 470f);
                if (SP_Game.CustomInputManager.IsInCircle(text_selected, 85f))
                {
                    _current_mouse_selection = MouseSelection.ArcadeRoom2;
                    _current_arcade_level = 4;

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                    
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.RightButton))
                    {
                        OnLeaderboardButtonPressed();
                        return;
                    }
                }
                #endregion
                #region Room 5
                text_selected = new Vector2(640f, 580f);
                if (SP_Game.CustomInputManager.IsInCircle(text_selected, 85f))
                {
                    _current_mouse_selection = MouseSelection.ArcadeRoom2;
                    _current_arcade_level = 5;

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }
                    
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.RightButton))
                    {
                        OnLeaderboardButtonPressed();
                        return;
                    }
                }
                #endregion
                #region Room 6
                text_selected = new Vector2(450f, 470f);
                if (SP_Game.CustomInputManager.IsInCircle(text_selected, 85f))
                {
                    _current_mouse_selection = MouseSelection.ArcadeRoom2;
                    _current_arcade_level = 6;

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnValidButtonPressed();
                        return;
                    }

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.RightButton))
                    {
                        OnLeaderboardButtonPressed();
                        return;
                    }
                }
                #endregion

                // Back Button
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(splash_back)) // Back
                {
                    _current_mouse_selection = MouseSelection.Back;
                    if (splash_back != null)
                    {
                        splash_back.Scale *= 1.25f;
                    }

                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        OnBackButtonPressed();
                        return;
                    }
                }

                // With no room hovered, the hexagon highlight and stroke are hidden directly,
                // without calling UpdateHUD.
                if (_current_arcade_level == -1)
                {
                    SP_Game.HUDManager.GetWindow("HexaSelect", ref splash_back_cactus);
                    splash_back_cactus.Visible = false;

                    SP_Game.HUDManager.GetWindow("ArcadeStroke", ref splash_back_cactus);
                    splash_back_cactus.Visible = false;
                }

                // UpdateHUD runs only when the hovered room changes to a real room. For example,
                // going from room 2 to room 3 refreshes once, staying on room 3 does not refresh
                // again, and leaving all rooms gives -1, which triggers no refresh.
                if (_current_arcade_level != _last_arcade_level && _current_arcade_level != -1)
                {
                    UpdateHUD();
                }

                // Stored only on passes that reach the end of this block. A click returns earlier,
                // leaving the previous value in place.
                _last_arcade_level = _current_arcade_level;
            }

            // Plays the move sound once, on the pass where the hovered entry first changes. For
            // example, moving from EasyMode to NormalMode plays it, staying on NormalMode does
            // not, and leaving every entry sets None, which plays nothing. Any return above skips
            // both this check and the update below.
            if (_current_mouse_selection != _last_mouse_selection && _current_mouse_selection != MouseSelection.None)
            {
                SP_Game.AudioManager.PlaySound("MenuMove");
            }
            // Remembered for comparison on the next call. Early returns leave the older value
            // here, so the first pass after a click compares against the selection from before
            // that click.
            _last_mouse_selection = _current_mouse_selection;
        }
    }
}
