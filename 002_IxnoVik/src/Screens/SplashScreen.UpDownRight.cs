/*
 * Handles directional and mouse-wheel input for the splash screen's menus, branching on
 * `_current_state` to decide which selection or setting a press affects. Up and down move the
 * highlighted entry through the active list, wrapping at both ends where the code provides a wrap.
 * Right presses, a held right and the wheel change values in `GlobalDatas.Instance.OptionsDatas`
 * or on `SP_Game`, clamped to fixed ranges. Every handler first copies `_current_state` into
 * `_last_state`. Menu widgets are fetched by window name from `SP_Game.HUDManager`. The handlers
 * either refresh labels directly or finish with `UpdateHUD`.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;

using IxnoVik;
using IxnoVik.Entities;
using IxnoVik.GlobalDataClasses;
using IxnoVik.HUD;
using IxnoVik.GraphicEngine;
using IxnoVik.Locales;

using SpriteManager = FlatRedBall.SpriteManager;

namespace IxnoVik.Screens
{
	public partial class SplashScreen : Screen
	{
        /// <summary>
        /// Steps the selection of the current menu backwards and then redraws the HUD. Each branch
        /// except OptionControl plays the MenuMove sound first.
        /// </summary>
        void OnUpPressed()
        {
            // The current state is recorded even though up never changes it, so `_last_state`
            // equals `_current_state` after this handler returns.
            _last_state = _current_state;

            switch(_current_state)
            {
                // The new/load choice has only two entries, so up and down both just flip the
                // flag.
                case Splash_State.NewLoad:
                    SP_Game.AudioManager.PlaySound("MenuMove");
                    _new_game = !_new_game;

                    break;

                case Splash_State.Difficulty:
                    SP_Game.AudioManager.PlaySound("MenuMove");

                    // Decrementing an enum can leave its declared range. Stepping back from the
                    // member worth 0 gives -1, which the check below turns into a wrap to
                    // Hardcore.
                    _difficulty_mode--;

                    if((int)_difficulty_mode < 0)
                    {
                        _difficulty_mode = Difficulty.Hardcore;
                    }

                    break;

                case Splash_State.ModeChoice:
                    SP_Game.AudioManager.PlaySound("MenuMove");

                    // The arithmetic is done on an int so it can go negative. The wrap to 6
                    // assumes seven modes numbered 0 to 6, matching the `% 7` used when moving
                    // down. Example: mode 0 gives -1, which becomes 6.
                    int old_mode = (int)_mode - 1;

                    if(old_mode < 0)
                    {
                        old_mode = 6;
                    }

                    // A locked BossRush entry is skipped by stepping one further back, so the
                    // player never lands on it.
                    if(!(GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked) && old_mode == (int)Mode.BossRush)
                    {
                        old_mode--;
                    }

                    _mode = (Mode)old_mode;

                    break;

                case Splash_State.Options:
                    SP_Game.AudioManager.PlaySound("MenuMove");

                    _option_selection--;

                    if((int)_option_selection < 0)
                    {
                        // The list is longer with mouse and keyboard, where it ends at Controls;
                        // with a gamepad it ends at Parameters. Stepping up from the first entry
                        // wraps to whichever of these is last for the active scheme.
                        if(SP_Game.CustomInputManager.IsMouseKeyboardControl())
                        {
                            _option_selection = OptionSelection.Controls;
                        }
                        else
                        {
                            _option_selection = OptionSelection.Parameters;
                        }
                    }

                    break;

                case Splash_State.OptionSound:
                    SP_Game.AudioManager.PlaySound("MenuMove");

                    // The sound page has two rows. This flag picks the music row when true and the
                    // SFX row when false, and the value handlers below read it.
                    _set_music_volume = !_set_music_volume;

                    break;

                case Splash_State.OptionGraphic:
                    SP_Game.AudioManager.PlaySound("MenuMove");

                    _option_graphics--;

                    if((int)_option_graphics < 0)
                    {
                        _option_graphics = OptionGraphics.Fullscreen;
                    }

                    break;

                case Splash_State.SlotSelect:
                    SP_Game.AudioManager.PlaySound("MenuMove");

                    // Three save slots are indexed 0 to 2, and moving up from 0 wraps to 2.
                    GlobalDatas.Instance.CurrentSaveIndex--;

                    if(GlobalDatas.Instance.CurrentSaveIndex < 0)
                    {
                        GlobalDatas.Instance.CurrentSaveIndex = 2;
                    }

                    HUD_Sprite save_stroke = null;
                    HUD_Sprite current_slot = null;

                    SP_Game.HUDManager.GetWindow("SaveStroke", ref save_stroke);
                    // Slot window names are one-based, so index 0 maps to "Slot1" and index 2 to
                    // "Slot3".
                    SP_Game.HUDManager.GetWindow("Slot" + (GlobalDatas.Instance.CurrentSaveIndex + 1), ref current_slot);

                    // Reparenting the highlight stroke onto the chosen slot window is what moves
                    // the highlight on screen.
                    save_stroke.ParentWindow = current_slot;
                    // The `save_stroke` variable is reused here to hold the Delete window.
                    SP_Game.HUDManager.GetWindow("Delete", ref save_stroke);
                    // Delete is shown only when the selected slot's quick save has a
                    // `MazePositionX` other than -1. By this check, -1 marks a slot with no quick
                    // save.
                    save_stroke.Visible = !(GlobalDatas.Instance.CompleteDatas.StorySaves[GlobalDatas.Instance.CurrentSaveIndex].QuickSave.MazePositionX == -1f);

                    break;

                // Moves up the key-binding list without a sound. ControllUp has no case, so the
                // top entry stays put rather than wrapping. A None selection is also left
                // unchanged.
                case Splash_State.OptionControl:
                    switch(_current_mouse_selection)
                    {
                        case MouseSelection.ControllDown: _current_mouse_selection = MouseSelection.ControllUp; break;
                        case MouseSelection.ControllLeft: _current_mouse_selection = MouseSelection.ControllDown; break;
                        case MouseSelection.ControllRight: _current_mouse_selection = MouseSelection.ControllLeft; break;
                        case MouseSelection.ControllWeapon1: _current_mouse_selection = MouseSelection.ControllRight; break;
                        case MouseSelection.ControllWeapon2: _current_mouse_selection = MouseSelection.ControllWeapon1; break;
                        case MouseSelection.ControllWeapon3: _current_mouse_selection = MouseSelection.ControllWeapon2; break;
                        case MouseSelection.ControllWeapon4: _current_mouse_selection = MouseSelection.ControllWeapon3; break;
                        case MouseSelection.ControllFire: _current_mouse_selection = MouseSelection.ControllWeapon4; break;
                        case MouseSelection.ControllFredBoost: _current_mouse_selection = MouseSelection.ControllFire; break;
                        case MouseSelection.ControllFredGrab: _current_mouse_selection = MouseSelection.ControllFredBoost; break;
                        case MouseSelection.ResetAllControll: _current_mouse_selection = MouseSelection.ControllFredGrab; break;
                    }
                    break;

                // The parameters page has two rows: language, and the vibration or
                // mouse-sensitivity row used by `OnRightPressed`.
                case Splash_State.OptionParameter:
                    SP_Game.AudioManager.PlaySound("MenuMove");

                    _set_language = !_set_language;

                    break;
            }

            // `UpdateHUD` runs even when no case matched the current state.
            UpdateHUD();
        }

        /// <summary>
        /// Mirrors `OnUpPressed` in the forward direction, wrapping from the last entry back to the
        /// first.
        /// </summary>
        void OnDownPressed()
        {
            _last_state = _current_state;

            switch(_current_state)
            {
                case Splash_State.NewLoad:
                    SP_Game.AudioManager.PlaySound("MenuMove");
                    _new_game = !_new_game;
                    break;

                case Splash_State.Difficulty:
                    SP_Game.AudioManager.PlaySound("MenuMove");

                    // Stepping past Hardcore wraps to Easy, so the difficulty list cycles.
                    _difficulty_mode++;

                    if((int)_difficulty_mode > (int)Difficulty.Hardcore)
                    {
                        _difficulty_mode = Difficulty.Easy;
                    }

                    break;

                case Splash_State.ModeChoice:
                    SP_Game.AudioManager.PlaySound("MenuMove");

                    // `% 7` wraps mode 6 back to 0.
                    _mode = (Mode)(((int)_mode + 1) % 7);

                    if(!(GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked) && _mode == Mode.BossRush)
                    {
                        // Skips the locked BossRush entry with the same modulo step. If BossRush
                        // were the last value, this would land on 0.
                        _mode = (Mode)(((int)_mode + 1) % 7);
                    }

                    break;

                case Splash_State.Options:
                    SP_Game.AudioManager.PlaySound("MenuMove");

                    _option_selection++;

                    // The upper bound depends on the control scheme, so the Controls entry is
                    // reachable only with mouse and keyboard. Past the end, the selection wraps to
                    // Sounds.
                    if(SP_Game.CustomInputManager.IsMouseKeyboardControl())
                    {
                        if((int)_option_selection > (int)OptionSelection.Controls)
                        {
                            _option_selection = OptionSelection.Sounds;
                        }
                    }
                    else
                    {
                        if((int)_option_selection > (int)OptionSelection.Parameters)
                        {
                            _option_selection = OptionSelection.Sounds;
                        }
                    }

                    break;

                case Splash_State.OptionSound:
                    SP_Game.AudioManager.PlaySound("MenuMove");

                    _set_music_volume = !_set_music_volume;

                    break;

                case Splash_State.OptionGraphic:
                    SP_Game.AudioManager.PlaySound("MenuMove");

                    _option_graphics++;

                    // Brightness is the first graphics row and Fullscreen the last, so stepping
                    // past Fullscreen returns to Brightness.
                    if((int)_option_graphics > (int)OptionGraphics.Fullscreen)
                    {
                        _option_graphics = OptionGraphics.Brightness;
                    }

                    break;

                case Splash_State.SlotSelect:
                    SP_Game.AudioManager.PlaySound("MenuMove");

                    GlobalDatas.Instance.CurrentSaveIndex++;

                    // Slot index 2 wraps forward to 0.
                    if(GlobalDatas.Instance.CurrentSaveIndex > 2)
                    {
                        GlobalDatas.Instance.CurrentSaveIndex = 0;
                    }

                    HUD_Sprite save_stroke = null;
                    HUD_Sprite current_slot = null;

                    SP_Game.HUDManager.GetWindow("SaveStroke", ref save_stroke);
                    SP_Game.HUDManager.GetWindow("Slot" + (GlobalDatas.Instance.CurrentSaveIndex + 1), ref current_slot);

                    save_stroke.ParentWindow = current_slot;
                    SP_Game.HUDManager.GetWindow("Delete", ref save_stroke);
                    save_stroke.Visible = !(GlobalDatas.Instance.CompleteDatas.StorySaves[GlobalDatas.Instance.CurrentSaveIndex].QuickSave.MazePositionX == -1f);

                    break;

                case Splash_State.OptionControl:
                    // ResetAllControll has no case, so the bottom of the binding list stays
                    // selected rather than wrapping to ControllUp.
                    switch(_current_mouse_selection)
                    {
                        case MouseSelection.ControllUp: _current_mouse_selection = MouseSelection.ControllDown; break;
                        case MouseSelection.ControllDown: _current_mouse_selection = MouseSelection.ControllLeft; break;
                        case MouseSelection.ControllLeft: _current_mouse_selection = MouseSelection.ControllRight; break;
                        case MouseSelection.ControllRight: _current_mouse_selection = MouseSelection.ControllWeapon1; break;
                        case MouseSelection.ControllWeapon1: _current_mouse_selection = MouseSelection.ControllWeapon2; break;
                        case MouseSelection.ControllWeapon2: _current_mouse_selection = MouseSelection.ControllWeapon3; break;
                        case MouseSelection.ControllWeapon3: _current_mouse_selection = MouseSelection.ControllWeapon4; break;
                        case MouseSelection.ControllWeapon4: _current_mouse_selection = MouseSelection.ControllFire; break;
                        case MouseSelection.ControllFire: _current_mouse_selection = MouseSelection.ControllFredBoost; break;
                        case MouseSelection.ControllFredBoost: _current_mouse_selection = MouseSelection.ControllFredGrab; break;
                        case MouseSelection.ControllFredGrab: _current_mouse_selection = MouseSelection.ResetAllControll; break;
                    }
                    break;

                case Splash_State.OptionParameter:
                    SP_Game.AudioManager.PlaySound("MenuMove");

                    _set_language = !_set_language;

                    break;
            }

            UpdateHUD();
        }

        /// <summary>
        /// Applies the mouse wheel delta, cast to int, to the value of the row being edited, then
        /// clamps it and rewrites that row's label directly instead of calling `UpdateHUD`. It does
        /// nothing while `_current_mouse_selection` is None.
        /// </summary>
        void MouseScrollWheel()
        {
            if(_current_mouse_selection == MouseSelection.None)
                return;

            _last_state = _current_state;

            HUD_Sprite current_sprite = null;

            switch(_current_state)
            {
                case Splash_State.OptionSound:
                    if(_set_music_volume)
                    {
                        // Whether music was at 0 is captured before the change so that playback
                        // can be resumed after the volume is raised.
                        bool mute = GlobalDatas.Instance.OptionsDatas.MusicVolume == 0;

                        // Example: a volume of 9 with a wheel delta of 2 gives 11, which is
                        // clamped to 10. The lower clamp keeps a negative delta from going below
                        // 0.
                        GlobalDatas.Instance.OptionsDatas.MusicVolume += (int)InputManager.Mouse.ScrollWheel;
                        if(GlobalDatas.Instance.OptionsDatas.MusicVolume > 10)
                        {
                            GlobalDatas.Instance.OptionsDatas.MusicVolume = 10;
                        }
                        if(GlobalDatas.Instance.OptionsDatas.MusicVolume < 0)
                        {
                            GlobalDatas.Instance.OptionsDatas.MusicVolume = 0;
                        }

                        // The 0 to 10 setting is mapped to a 0.0 to 1.0 volume, so 7 becomes 0.7.
                        SP_Game.AudioManager.SetMusicVolume(GlobalDatas.Instance.OptionsDatas.MusicVolume * 0.1f);

                        SP_Game.HUDManager.GetWindow("OptionSoundMusic", ref current_sprite);
                        current_sprite.SetText(Strings.OptionSoundMusic + "   " + GlobalDatas.Instance.OptionsDatas.MusicVolume);

                        if(mute)
                        {
                            SP_Game.AudioManager.ResumeMusic();
                        }
                    }
                    else
                    {
                        GlobalDatas.Instance.OptionsDatas.SFXVolume += (int)InputManager.Mouse.ScrollWheel;
                        if(GlobalDatas.Instance.OptionsDatas.SFXVolume > 10)
                        {
                            GlobalDatas.Instance.OptionsDatas.SFXVolume = 10;
                        }
                        if(GlobalDatas.Instance.OptionsDatas.SFXVolume < 0)
                        {
                            GlobalDatas.Instance.OptionsDatas.SFXVolume = 0;
                        }

                        SP_Game.AudioManager.SetSFXVolume(GlobalDatas.Instance.OptionsDatas.SFXVolume * 0.1f);

                        // This method runs even when the wheel has not moved, so the feedback
                        // sound is played only for a non-zero delta.
                        if(InputManager.Mouse.ScrollWheel != 0.0f)
                        {
                            SP_Game.AudioManager.PlaySound("MenuValid");
                        }

                        SP_Game.HUDManager.GetWindow("OptionSoundSFX", ref current_sprite);
                        current_sprite.SetText(Strings.OptionSoundSFX + "   " + GlobalDatas.Instance.OptionsDatas.SFXVolume);
                    }

                    break;

                case Splash_State.OptionGraphic:
                    if(_option_graphics == OptionGraphics.Brightness)
                    {
                        // Brightness is kept within 26 to 255.
                        SP_Game.Brightness += (int)InputManager.Mouse.ScrollWheel;
                        if(SP_Game.Brightness > 255)
                        {
                            SP_Game.Brightness = 255;
                        }
                        if(SP_Game.Brightness < 26)
                        {
                            SP_Game.Brightness = 26;
                        }

                        SP_Game.HUDManager.GetWindow("OptionGraphicBrightness", ref current_sprite);
                        // The label shows a percentage computed with integer division: 255 shows
                        // 100, 128 shows 50, and the minimum of 26 shows 10.
                        current_sprite.SetText(Strings.OptionGraphicBrightness + "   " + (SP_Game.Brightness * 100 / 255));

                        // The clamped value is copied into the options data so the setting is
                        // stored alongside the live value.
                        GlobalDatas.Instance.OptionsDatas.Brightness = SP_Game.Brightness;
                    }

                    if(_option_graphics == OptionGraphics.Contrast)
                    {
                        // Contrast uses the same 26 to 255 range and percentage display as
                        // brightness.
                        SP_Game.Contrast += (int)InputManager.Mouse.ScrollWheel;
                        if(SP_Game.Contrast > 255)
                        {
                            SP_Game.Contrast = 255;
                        }
                        if(SP_Game.Contrast < 26)
                        {
                            SP_Game.Contrast = 26;
                        }

                        SP_Game.HUDManager.GetWindow("OptionGraphicContrast", ref current_sprite);
                        current_sprite.SetText(Strings.OptionGraphicContrast + "   " + (SP_Game.Contrast * 100 / 255));

                        GlobalDatas.Instance.OptionsDatas.Contrast = SP_Game.Contrast;
                    }

                    break;
            }
        }

        /// <summary>
        /// Changes the value of the selected row in the current options page, or moves the
        /// highlight on the confirmation page. OptionControl is accepted but does nothing.
        /// </summary>
        void OnRightPressed()
        {
            _last_state = _current_state;

            HUD_Sprite current_sprite = null;

            switch(_current_state)
            {
                // The confirmation page has Back and OK buttons, and black text marks the
                // highlighted one. Each right press swaps the colours and moves the Select widget
                // under whichever button became black.
                case Splash_State.NewValid:
                    Vector2 widget_size = new Vector2(SELECT_SIZE_X, SELECT_SIZE_Y);

                    HUD_Sprite widget_select = null;
                    SP_Game.HUDManager.GetWindow("Select", ref widget_select);

                    SP_Game.HUDManager.GetWindow("NewValidBack", ref current_sprite);
                    if(current_sprite.TextColor == Color.Black)
                    {
                        current_sprite.TextColor = Color.White;

                        SP_Game.HUDManager.GetWindow("NewValidOK", ref current_sprite);
                        current_sprite.TextColor = Color.Black;

                        if(widget_select != null)
                        {
                            widget_select.Visible = true;
                            // The widget's pixel size is turned into a viewport fraction: half its
                            // width and three quarters of its height. For example, a 256-pixel
                            // widget on a 1280-pixel-wide viewport gives a horizontal offset of
                            // 0.1.
                            widget_select.Position = current_sprite.Position + new Vector2(widget_size.X / FlatRedBallServices.GraphicsDevice.Viewport.Width * 0.5f, widget_size.Y / FlatRedBallServices.GraphicsDevice.Viewport.Height * 0.75f);
                            // Scale is the ratio of the wanted size to the widget's texture size,
                            // `SELECT_ORIGINAL_SIZE`.
                            widget_select.Scale = widget_size / SELECT_ORIGINAL_SIZE;
                        }
                    }
                    else
                    {
                        // Here `current_sprite` still refers to NewValidBack, so Back becomes the
                        // highlighted button and the widget is placed under it.
                        current_sprite.TextColor = Color.Black;

                        if(widget_select != null)
                        {
                            widget_select.Visible = true;
                            widget_select.Position = current_sprite.Position + new Vector2(widget_size.X / FlatRedBallServices.GraphicsDevice.Viewport.Width * 0.5f, widget_size.Y / FlatRedBallServices.GraphicsDevice.Viewport.Height * 0.75f);
                            widget_select.Scale = widget_size / SELECT_ORIGINAL_SIZE;
                        }

                        SP_Game.HUDManager.GetWindow("NewValidOK", ref current_sprite);
                        current_sprite.TextColor = Color.White;
                    }

                    break;

                case Splash_State.OptionSound:
                    if(_set_music_volume)
                    {
                        bool mute = GlobalDatas.Instance.OptionsDatas.MusicVolume == 0;

                        // A right press raises the volume by one step, capped at 10, with no wrap.
                        GlobalDatas.Instance.OptionsDatas.MusicVolume++;
                        if(GlobalDatas.Instance.OptionsDatas.MusicVolume > 10)
                        {
                            GlobalDatas.Instance.OptionsDatas.MusicVolume = 10;
                        }

                        SP_Game.AudioManager.SetMusicVolume(GlobalDatas.Instance.OptionsDatas.MusicVolume * 0.1f);

                        SP_Game.HUDManager.GetWindow("OptionSoundMusic", ref current_sprite);
                        current_sprite.SetText(Strings.OptionSoundMusic + "   " + GlobalDatas.Instance.OptionsDatas.MusicVolume);

                        if(mute)
                        {
                            SP_Game.AudioManager.ResumeMusic();
                        }
                    }
                    else
                    {
                        GlobalDatas.Instance.OptionsDatas.SFXVolume++;
                        if(GlobalDatas.Instance.OptionsDatas.SFXVolume > 10)
                        {
                            GlobalDatas.Instance.OptionsDatas.SFXVolume = 10;
                        }

                        SP_Game.AudioManager.SetSFXVolume(GlobalDatas.Instance.OptionsDatas.SFXVolume * 0.1f);
                        // The confirmation sound plays at the new SFX volume on every press, even
                        // when the value was already at the cap.
                        SP_Game.AudioManager.PlaySound("MenuValid");

                        SP_Game.HUDManager.GetWindow("OptionSoundSFX", ref current_sprite);
                        current_sprite.SetText(Strings.OptionSoundSFX + "   " + GlobalDatas.Instance.OptionsDatas.SFXVolume);
                    }

                    break;

                case Splash_State.OptionParameter:
                    // When the language row is not selected, the other row toggles vibration on a
                    // gamepad or raises mouse sensitivity with mouse and keyboard.
                    if(!_set_language)
                    {
                        SP_Game.AudioManager.PlaySound("MenuValid");

                        if(!(SP_Game.CustomInputManager.IsMouseKeyboardControl()))
                        {
                            GlobalDatas.Instance.OptionsDatas.Vibration = !GlobalDatas.Instance.OptionsDatas.Vibration;
                        }
                        else
                        {
                            // Sensitivity rises by 10 per press, up to `MAX_SENSITIVITY`, and
                            // `ChangeMouseSensitivity` applies the new value.
                            GlobalDatas.Instance.OptionsDatas.MouseSensitivity += 10;
                            if(GlobalDatas.Instance.OptionsDatas.MouseSensitivity > MAX_SENSITIVITY)
                            {
                                GlobalDatas.Instance.OptionsDatas.MouseSensitivity = MAX_SENSITIVITY;
                            }

                            ChangeMouseSensitivity();
                        }
                    }
                    else
                    {
                        SP_Game.AudioManager.PlaySound("MenuValid");

                        System.Globalization.CultureInfo.CreateSpecificCulture("en");
                        // Cycles en, fr, ru, pl, de, pt and back to en. Any unrecognised code
                        // resets to en.
                        switch(GlobalDatas.Instance.OptionsDatas.Language)
                        {
                            case "fr": GlobalDatas.Instance.OptionsDatas.Language = "ru"; break;
                            case "en": GlobalDatas.Instance.OptionsDatas.Language = "fr"; break;
                            case "pt": GlobalDatas.Instance.OptionsDatas.Language = "en"; break;
                            case "de": GlobalDatas.Instance.OptionsDatas.Language = "pt"; break;
                            case "pl": GlobalDatas.Instance.OptionsDatas.Language = "de"; break;
                            case "ru": GlobalDatas.Instance.OptionsDatas.Language = "pl"; break;

                            default: GlobalDatas.Instance.OptionsDatas.Language = "en"; break;
                        }

                        // The resource class's culture is set as well as the thread's, so that
                        // `Strings` lookups return the new language.
                        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(GlobalDatas.Instance.OptionsDatas.Language);
                        Strings.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;

                        // LCID 1049 is Russian. The flag is set before `LoadFonts`, and labels are
                        // refreshed only after the fonts are reloaded.
                        IxnoVik.HUD.HUDManager.RUSSIAN_ON = Strings.Culture.LCID == 1049;

                        SP_Game.HUDManager.LoadFonts();

                        UpdateTexts();
                    }

                    UpdateHUD();

                    break;

                case Splash_State.OptionGraphic:
                    // The confirmation sound plays for any graphics row, including Brightness and
                    // Contrast, which a single press does not change; those rows are adjusted in
                    // `OnRightDown` and with the wheel.
                    SP_Game.AudioManager.PlaySound("MenuValid");

                    if(_option_graphics == OptionGraphics.Textures)
                    {
                        GlobalDatas.Instance.OptionsDatas.TextureQuality = !GlobalDatas.Instance.OptionsDatas.TextureQuality;
                    }
                    if(_option_graphics == OptionGraphics.Shadows)
                    {
                        // Shadow quality cycles through 0, 1 and 2.
                        GlobalDatas.Instance.OptionsDatas.ShadowQuality++;
                        if(GlobalDatas.Instance.OptionsDatas.ShadowQuality > 2)
                        {
                            GlobalDatas.Instance.OptionsDatas.ShadowQuality = 0;
                        }
                    }
                    if(_option_graphics == OptionGraphics.AA)
                    {
                        GlobalDatas.Instance.OptionsDatas.AAQuality = !GlobalDatas.Instance.OptionsDatas.AAQuality;
                        // The render target is rebuilt after the anti-aliasing setting changes.
                        RenderManager.Instance.RestartRenderTarget();
                    }
                    if(_option_graphics == OptionGraphics.Fullscreen)
                    {
                        RenderManager.Instance.ChangeFullScreenMode();
                    }

                    UpdateHUD();

                    break;

                case Splash_State.OptionControl:
                    break;
            }
        }

        /// <summary>
        /// Runs for a held right input, raising brightness or contrast by 1 per call with a cap at
        /// 255. No lower bound is checked because the value only goes up. `UpdateHUD` then
        /// refreshes the labels.
        /// </summary>
        void OnRightDown()
        {
            _last_state = _current_state;

            switch(_current_state)
            {
                case Splash_State.OptionGraphic:
                    if(_option_graphics == OptionGraphics.Brightness)
                    {
                        SP_Game.Brightness += 1;
                        if(SP_Game.Brightness > 255)
                        {
                            SP_Game.Brightness = 255;
                        }

                        GlobalDatas.Instance.OptionsDatas.Brightness = SP_Game.Brightness;
                    }

                    if(_option_graphics == OptionGraphics.Contrast)
                    {
                        SP_Game.Contrast += 1;
                        if(SP_Game.Contrast > 255)
                        {
                            SP_Game.Contrast = 255;
                        }

                        GlobalDatas.Instance.OptionsDatas.Contrast = SP_Game.Contrast;
                    }

                    UpdateHUD();

                    break;
            }
        }
    }
}
