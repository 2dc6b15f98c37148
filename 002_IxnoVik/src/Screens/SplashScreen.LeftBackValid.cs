/*
 * Responds to the splash menu's inputs (left press and hold, back, validate, the leaderboard
 * button and the left stick), plays the intro video and places the selection highlight over a HUD
 * entry. Each handler stores _current_state in _last_state, then switches on _current_state to
 * move between Splash_State values, change option values in GlobalDatas.Instance.OptionsDatas and
 * refresh the display through UpdateHUD. Back and validate share _button_validation_timer: a press
 * is ignored until it reaches BUTTON_VALIDATION_DURATION, and an accepted press resets it to zero.
 * To leave the menu, the code sets static fields on other screens, such as
 * LoadingScreen.ScreenToLoad, and calls MoveToScreen with LoadingScreen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using System.Globalization;
using IxnoVik.Entities;
using IxnoVik.HUD;
using IxnoVik.GlobalDataClasses;
using IxnoVik.GraphicEngine;
using IxnoVik.Locales;
using System.Threading;

namespace IxnoVik.Screens
{
    public partial class SplashScreen : Screen
    {
        /// <summary>
        /// Option submenu cursor; NbSelection has the integer value 4, the count of the entries
        /// before it.
        /// </summary>
        private enum OptionSelection { Sounds, Graphics, Parameters, Controls, NbSelection };
        /// <summary>
        /// Graphics cursor; OnLeftDown changes Brightness and Contrast, and OnLeftPressed changes
        /// Textures, Shadows, AA and Fullscreen; NbOption has the value 6.
        /// </summary>
        private enum OptionGraphics { Brightness, Contrast, Textures, Shadows, AA, Fullscreen, NbOption };
        /// <summary>
        /// Entries under the mouse or cursor; in OptionControl, OnValidButtonPressed maps eleven of
        /// the Controll* entries to key bindings, and ResetAllControll calls ResetAllControl
        /// instead.
        /// </summary>
        private enum MouseSelection
        {
            Story, Arcade, BossRush, Leaderboards, Help, Options, QuitGame, Slot1, Slot2, Slot3, Continue, NewGame,
            EasyMode, NormalMode, HardMode, HardcoreMode, Back, NewGameValid, ArcadeRoom1, ArcadeRoom2, ArcadeRoom3,
            ArcadeRoom4, ArcadeRoom5, ArcadeRoom6, OptionsSound, OptionsGraphic, OptionsControl, OptionsParameter,
            OptionsMouseSensitivityMinus, OptionsMouseSensitivityPlus, OptionsSoundMusic, OptionsSoundSFX, OptionsGraphBrightness,
            OptionsGraphContrast, OptionsGraphFullscreen, OptionsGraphTextures, OptionsGraphShadows, OptionsGraphAA,
            ControllUp, ControllPause, ControllDown, ControllLeft, ControllRight, ControllValid, ControllBack, ControllStart,
            ControllRepairKit, ControllEnterSpecialRoom, ControllCamRotateRight, ControllCamRotateLeft, ControllWeapon1,
            ControllWeapon2, ControllWeapon3, ControllWeapon4, ControllFredBoost, ControllFire, ControllFredGrab, ResetAllControll, None
        };
        /// <summary>
        /// Main menu entries; the ModeChoice branch of OnValidButtonPressed switches on _mode, and
        /// QuitGame sets it to NbModes, which matches none of those cases.
        /// </summary>
        public enum Mode { Story, Arcade, BossRush, Leaderboards, Help, Options, QuitGame, NbModes };
        /// <summary>
        /// Static, so the selected mode keeps its value across SplashScreen instances; the Back
        /// handler rewrites it so the cursor lands on the entry that was just left.
        /// </summary>
        public static Mode _mode = Mode.Story;
        /// <summary>
        /// Static menu state, starting at PressStart; the code sets it to ModeChoice or
        /// ArcadeChoice before moving to the leaderboards or tutorial screen.
        /// </summary>
        public static Splash_State MenuState = Splash_State.PressStart;
        public static bool START_MUSIC = true;
        private static bool _is_save_loaded = false;

        #region Control

        /// <summary>
        /// Handles a single left press; each branch changes one setting of the current submenu by
        /// one step, or moves the NewValid focus.
        /// </summary>
        private void OnLeftPressed()
        {
            // Saves the state before any branch changes it, as every handler in this file does.
            _last_state = _current_state;

            HUD_Sprite hud_sprite = null;
            
            switch (_current_state)
            {
                // The NewValid confirmation has two entries, NewValidBack and NewValidOK; the
                // focused one has black text and carries the Select highlight.
                case Splash_State.NewValid:
                    // The highlight keeps a fixed size here, unlike SetSelectSpritePos, which
                    // sizes it from the text.
                    Vector2 vec = new Vector2(SELECT_SIZE_X, SELECT_SIZE_Y);
                    HUD_Sprite select = null;
                    // GetWindow fills the ref argument, and select is null-checked below;
                    // hud_sprite is used without a check, so both windows must exist in this
                    // state.
                    SP_Game.HUDManager.GetWindow("Select", ref select);

                    SP_Game.HUDManager.GetWindow("NewValidBack", ref hud_sprite);
                    // Toggles the focus: if Back is focused, OK becomes black and takes the
                    // highlight; otherwise Back becomes black and OK turns white.
                    if (hud_sprite.TextColor == Color.Black)
                    {
                        hud_sprite.TextColor = Color.White;

                        SP_Game.HUDManager.GetWindow("NewValidOK", ref hud_sprite);
                        hud_sprite.TextColor = Color.Black;
                        if (select != null)
                        {
                            select.Visible = true;
                            // The offset is half the highlight width and three quarters of its
                            // height, as viewport fractions; for example, a width of 200 on a
                            // 1280-pixel viewport gives 200 / 1280 * 0.5 = 0.078125.
                            select.Position = hud_sprite.Position + new Vector2((vec.X) / FlatRedBallServices.GraphicsDevice.Viewport.Width * 0.5f, (vec.Y) / FlatRedBallServices.GraphicsDevice.Viewport.Height * 0.75f);
                            select.Scale = vec / SELECT_ORIGINAL_SIZE;
                        }
                    }
                    else
                    {
                        hud_sprite.TextColor = Color.Black;

                        if (select != null)
                        {
                            select.Visible = true;
                            // The highlight is placed while hud_sprite still refers to
                            // NewValidBack, before the reassignment below, so it lands on Back.
                            select.Position = hud_sprite.Position + new Vector2((vec.X) / FlatRedBallServices.GraphicsDevice.Viewport.Width * 0.5f, (vec.Y) / FlatRedBallServices.GraphicsDevice.Viewport.Height * 0.75f);
                            select.Scale = vec / SELECT_ORIGINAL_SIZE;
                        }

                        SP_Game.HUDManager.GetWindow("NewValidOK", ref hud_sprite);
                        hud_sprite.TextColor = Color.White;
                    }
                    
                    break;
                case Splash_State.OptionSound:
                    // _set_music_volume picks which slider the left press lowers: music when true,
                    // SFX otherwise.
                    if (_set_music_volume)
                    {
                        GlobalDatas.Instance.OptionsDatas.MusicVolume--;
                        // Volumes stay in whole steps with a floor of 0, so repeated presses at 0
                        // keep it at 0.
                        if (GlobalDatas.Instance.OptionsDatas.MusicVolume < 0) GlobalDatas.Instance.OptionsDatas.MusicVolume = 0;
                        // The audio manager takes a fraction, the step times 0.1; for example, 7
                        // becomes 6 and 0.6f is passed.
                        SP_Game.AudioManager.SetMusicVolume(GlobalDatas.Instance.OptionsDatas.MusicVolume * 0.1f);

                        SP_Game.HUDManager.GetWindow("OptionSoundMusic", ref hud_sprite);
                        // The label shows the localized name, three spaces and the new step
                        // number.
                        hud_sprite.SetText(Strings.OptionSoundMusic + "   " + GlobalDatas.Instance.OptionsDatas.MusicVolume);
                    }
                    else
                    {
                        GlobalDatas.Instance.OptionsDatas.SFXVolume--;
                        if (GlobalDatas.Instance.OptionsDatas.SFXVolume < 0) GlobalDatas.Instance.OptionsDatas.SFXVolume = 0;
                        SP_Game.AudioManager.SetSFXVolume(GlobalDatas.Instance.OptionsDatas.SFXVolume * 0.1f);
                        UpdateHUD();
                        // The menu sound is played after SetSFXVolume, so it plays at the new SFX
                        // level.
                        SP_Game.AudioManager.PlaySound("MenuValid");

                        SP_Game.HUDManager.GetWindow("OptionSoundSFX", ref hud_sprite);
                        hud_sprite.SetText(Strings.OptionSoundSFX + "   " + GlobalDatas.Instance.OptionsDatas.SFXVolume);
                    }
                    break;
                case Splash_State.OptionParameter:
                    // Without language selection, the left press changes a setting that depends on
                    // the control scheme; with it, the language changes.
                    if (!_set_language)
                    {
                        SP_Game.AudioManager.PlaySound("MenuValid");

                        // With a gamepad, left toggles vibration, so left and right give the same
                        // result here.
                        if (!SP_Game.CustomInputManager.IsMouseKeyboardControl())
                        {
                            GlobalDatas.Instance.OptionsDatas.Vibration = !GlobalDatas.Instance.OptionsDatas.Vibration;
                        }
                        else
                        {
                            GlobalDatas.Instance.OptionsDatas.MouseSensitivity -= 10;
                            // Sensitivity drops by 10 with a floor of 10; for example, 15 becomes
                            // 5 and is clamped to 10.
                            if (GlobalDatas.Instance.OptionsDatas.MouseSensitivity < 10) GlobalDatas.Instance.OptionsDatas.MouseSensitivity = 10;
                            ChangeMouseSensitivity();
                        }
                    }
                    else
                    {
                        SP_Game.AudioManager.PlaySound("MenuValid");
                        CultureInfo c = CultureInfo.CreateSpecificCulture("en");
                        // Cycles fr, en, pt, de, pl, ru and back to fr; any other stored code
                        // restarts at en.
                        switch(GlobalDatas.Instance.OptionsDatas.Language)
                        {
                            case "fr": GlobalDatas.Instance.OptionsDatas.Language = "en"; break;
                            case "en": GlobalDatas.Instance.OptionsDatas.Language = "pt"; break;
                            case "pt": GlobalDatas.Instance.OptionsDatas.Language = "de"; break;
                            case "de": GlobalDatas.Instance.OptionsDatas.Language = "pl"; break;
                            case "pl": GlobalDatas.Instance.OptionsDatas.Language = "ru"; break;
                            case "ru": GlobalDatas.Instance.OptionsDatas.Language = "fr"; break;
                            default: GlobalDatas.Instance.OptionsDatas.Language = "en"; break;
                        }
                        // The chosen code becomes the thread culture and the resource culture, so
                        // the Strings lookups in UpdateTexts use the new language.
                        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(GlobalDatas.Instance.OptionsDatas.Language);
                        Strings.Culture = Thread.CurrentThread.CurrentCulture;
                        // LCID 1049 is Russian; the flag is set before fonts are reloaded, and
                        // SetSelectSpritePos also reads it to shorten the highlight.
                        HUDManager.RUSSIAN_ON = Strings.Culture.LCID == 1049;
                        SP_Game.HUDManager.LoadFonts();
                        UpdateTexts();
                    }
                    UpdateHUD();
                    break;
                case Splash_State.OptionGraphic:
                    // The sound plays for any graphics entry, including Brightness and Contrast,
                    // which this method leaves unchanged.
                    SP_Game.AudioManager.PlaySound("MenuValid");
                    if (_option_graphics == OptionGraphics.Textures)
                    {
                        GlobalDatas.Instance.OptionsDatas.TextureQuality = !GlobalDatas.Instance.OptionsDatas.TextureQuality;
                    }

                    if (_option_graphics == OptionGraphics.Shadows)
                    {
                        GlobalDatas.Instance.OptionsDatas.ShadowQuality++;
                        // Shadow quality cycles 0, 1, 2 and wraps: from 2 it goes to 3 and is
                        // reset to 0.
                        if (GlobalDatas.Instance.OptionsDatas.ShadowQuality > 2) GlobalDatas.Instance.OptionsDatas.ShadowQuality = 0;
                    }

                    if (_option_graphics == OptionGraphics.AA)
                    {
                        GlobalDatas.Instance.OptionsDatas.AAQuality = !GlobalDatas.Instance.OptionsDatas.AAQuality;
                        // The render target is restarted after the anti-aliasing flag is flipped,
                        // so the new setting takes effect.
                        RenderManager.Instance.RestartRenderTarget();
                    }

                    if (_option_graphics == OptionGraphics.Fullscreen)
                    {
                        // Fullscreen is switched by the render manager, with no OptionsDatas field
                        // written here.
                        RenderManager.Instance.ChangeFullScreenMode();
                    }
                    
                    UpdateHUD();
                    break;
            }
        }

        /// <summary>
        /// Lowers Brightness or Contrast by one per call, so holding left changes them step by
        /// step, unlike OnLeftPressed.
        /// </summary>
        private void OnLeftDown()
        {
            _last_state = _current_state;
            switch (_current_state)
            {
                case Splash_State.OptionGraphic:
                    if (_option_graphics == OptionGraphics.Brightness)
                    {
                        SP_Game.Brightness--;
                        // The floor is 26: from 27 one call gives 26, and from 26 the value drops
                        // to 25 and is raised back to 26.
                        if (SP_Game.Brightness < 26) SP_Game.Brightness = 26;
                        // The live value on SP_Game is copied into OptionsDatas, which the Back
                        // handler saves with InitiateSave.
                        GlobalDatas.Instance.OptionsDatas.Brightness = SP_Game.Brightness;
                    }

                    if (_option_graphics == OptionGraphics.Contrast)
                    {
                        SP_Game.Contrast--;
                        if (SP_Game.Contrast < 26) SP_Game.Contrast = 26;
                        GlobalDatas.Instance.OptionsDatas.Contrast = SP_Game.Contrast;
                    }
                    UpdateHUD();
                    break;
            }
        }

        /// <summary>
        /// Moves back one menu level from the current state; states not listed only get the HUD
        /// refresh at the end.
        /// </summary>
        private void OnBackButtonPressed()
        {
            // Debounce: the timer is reset to zero below on every accepted press, so the next
            // press needs another full BUTTON_VALIDATION_DURATION.
            if (_button_validation_timer < BUTTON_VALIDATION_DURATION)
                return;

            _button_validation_timer = 0;
            _last_state = _current_state;
            switch (_current_state)
            {
                case Splash_State.ArcadeChoice:
                    SP_Game.AudioManager.PlaySound("MenuBack");
                    _current_state = Splash_State.ModeChoice;
                    _mode = SplashScreen.Mode.Arcade;
                    // Turns bloom off with the same call shape that the ArcadeChoice entry in
                    // OnValidButtonPressed uses with true, 6, 0.75f and 0.75f.
                    RenderManager.Instance.ActiveOnlyBloomEffect(false,4,1,1);
                    break;
                case Splash_State.SlotSelect:
                    SP_Game.AudioManager.PlaySound("MenuBack");
                    _current_state = Splash_State.ModeChoice;
                    _mode = SplashScreen.Mode.Story;
                    break;
                case Splash_State.New:
                    SP_Game.AudioManager.PlaySound("MenuBack");
                    _current_state = Splash_State.ModeChoice;
                    _mode = SplashScreen.Mode.Story;
                    break;
                case Splash_State.NewLoad:
                    SP_Game.AudioManager.PlaySound("MenuBack");
                    _current_state = Splash_State.ModeChoice;
                    _mode = SplashScreen.Mode.Story;
                    break;
                case Splash_State.NewValid:
                    SP_Game.AudioManager.PlaySound("MenuBack");
                    // The confirmation and difficulty screens return to slot selection, not to the
                    // main menu.
                    _current_state = Splash_State.SlotSelect;
                    break;
                case Splash_State.Difficulty:
                    SP_Game.AudioManager.PlaySound("MenuBack");
                    _current_state = Splash_State.SlotSelect;
                    break;
                case Splash_State.Options:
                    SP_Game.AudioManager.PlaySound("MenuBack");
                    _current_state = Splash_State.ModeChoice;
                    _mode = SplashScreen.Mode.Options;
                    break;
                case Splash_State.OptionSound:
                    SP_Game.AudioManager.PlaySound("MenuBack");
                    _current_state = Splash_State.Options;
                    // Leaving an option submenu saves, so changes made with left and right are
                    // persisted only on Back.
                    GlobalDatas.Instance.InitiateSave();
                    break;
                case Splash_State.OptionGraphic:
                    SP_Game.AudioManager.PlaySound("MenuBack");
                    _current_state = Splash_State.Options;
                    GlobalDatas.Instance.InitiateSave();
                    break;
                case Splash_State.OptionParameter:
                    SP_Game.AudioManager.PlaySound("MenuBack");
                    RenderManager.Instance.ActiveOnlyBloomEffect(false, 4, 1, 1);
                    _current_state = Splash_State.Options;
                    GlobalDatas.Instance.InitiateSave();
                    break;
                case Splash_State.OptionControl:
                    // While a new key is awaited, Back is ignored here, and only the timer reset
                    // and UpdateHUD take effect.
                    if (!_ask_change_key)
                    {
                        SP_Game.AudioManager.PlaySound("MenuBack");
                        DisplayControllHUD(false);
                        RenderManager.Instance.ActiveOnlyBloomEffect(false, 4, 1, 1);
                        _current_state = Splash_State.Options;
                        // Key bindings are saved through the input manager instead of GlobalDatas.
                        SP_Game.CustomInputManager.SaveBindings();
                    }
                    break;
            }
            // Runs for every state, including those the switch does not list.
            UpdateHUD();
        }

        private void OnValidButtonPressed()
        {
            // Same debounce as OnBackButtonPressed.
            if (_button_validation_timer < BUTTON_VALIDATION_DURATION)
                return;

            _button_validation_timer = 0;
            _last_state = _current_state;
            switch (_current_state)
            {
                case Splash_State.Intro:
                    // Stopping the video puts the player in the Stopped state, which makes
                    // VideoFinished return true.
                    RenderManager.Instance.VideoPlayer.Stop();
                    break;
                case Splash_State.ModeChoice:
                    switch (_mode)
                    {
                        case SplashScreen.Mode.Arcade:
                            _current_state = Splash_State.ArcadeChoice;
                            SP_Game.AudioManager.PlaySound("MenuValid");
                            UpdateHUD();
                            // Arcade room choice turns bloom on; the Back handler turns it off
                            // again for this state.
                            RenderManager.Instance.ActiveOnlyBloomEffect(true,6,0.75f,0.75f);
                            // The mode branches that return skip the break after the inner switch;
                            // Mode values not listed fall through to it.
                            return;
                        case SplashScreen.Mode.Story:
                            SP_Game.AudioManager.PlaySound("MenuValid");
                            _current_state = Splash_State.SlotSelect;
                            UpdateHUD();
                            return;
                        case SplashScreen.Mode.Options:
                            SP_Game.AudioManager.PlaySound("MenuValid");
                            _current_state = Splash_State.Options;
                            UpdateHUD();
                            return;
                        case SplashScreen.Mode.Leaderboards:
                            SP_Game.AudioManager.PlaySound("MenuValid");
                            // The loading screen is entered first, with the real target given as a
                            // full type name; MenuState records where the menu should resume.
                            LoadingScreen.ScreenToLoad = "IxnoVik.Screens.LeaderboardsScreen";
                            MenuState = Splash_State.ModeChoice;
                            LeaderboardsScreen.CurrentMode = LeaderboardMode.LB_ArcadeRoom1;
                            LeaderboardsScreen.START_MUSIC = false;
                            MoveToScreen(typeof(LoadingScreen).FullName);
                            return;
                        case SplashScreen.Mode.Help:
                            SP_Game.AudioManager.PlaySound("MenuValid");
                            LoadingScreen.ScreenToLoad = "IxnoVik.Screens.TutorialSlideScreen";
                            TutorialSlideScreen.CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_Basics;
                            // Gives the tutorial the current screen's ToString value as the mode
                            // to go to next.
                            TutorialSlideScreen.NEXT_GAME_MODE = ScreenManager.CurrentScreen.ToString();
                            MenuState = Splash_State.ModeChoice;
                            MoveToScreen(typeof(LoadingScreen).FullName);
                            TutorialSlideScreen.Interactive = true;
                            return;
                        case SplashScreen.Mode.BossRush:
                            // Boss rush plays no menu sound and calls MoveToScreen before it sets
                            // the stage, room, mode and item-screen statics.
                            RenderManager.Instance.ActiveOnlyBloomEffect(false,4,1,1);
                            MoveToScreen(typeof(LoadingScreen).FullName);
                            GlobalDatas.Instance.CurrentStage = "Stage1Screen";
                            GlobalDatas.Instance.NextRoom = "Boss_Room";
                            GlobalDatas.Instance.NextGameMode = GameMode.FPPBoss;
                            LoadingScreen.ScreenToLoad = "IxnoVik.Screens.ItemChoiceScreen";
                            ItemChoiceScreen.ARCADE_MODE = true;
                            ItemChoiceScreen.BOSS_RUSH_LEVEL = 0;
                            ItemChoiceScreen.START_MUSIC = true;
                            break;
                        case SplashScreen.Mode.QuitGame:
                            // Asks the game to exit; _mode is then set to NbModes, which no case
                            // in this switch matches.
                            SP_Game.IsExiting = true;
                            _mode = Mode.NbModes;
                            return;
                    }
                    break;
                case Splash_State.SlotSelect:
                    SP_Game.AudioManager.PlaySound("MenuValid");
                    // An X maze position of -1 marks a slot with no quick save; the NewValid
                    // branch below writes that value to erase one.
                    if (GlobalDatas.Instance.CompleteDatas.StorySaves[GlobalDatas.Instance.CurrentSaveIndex].QuickSave.MazePositionX != -1)
                    {
                        _agent.Continue = true;
                        // A slot with a quick save continues at once through the agent; an empty
                        // slot opens difficulty selection preset to Normal.
                        _agent.SetState((int)Bob_State.Fly);
                    }
                    else
                    {
                        _current_state = Splash_State.Difficulty;
                        _difficulty_mode = Difficulty.Normal;
                    }
                    UpdateHUD();
                    break;
                case Splash_State.New:
                    SP_Game.AudioManager.PlaySound("MenuValid");
                    _current_state = Splash_State.Difficulty;
                    UpdateHUD();
                    break;
                case Splash_State.NewValid:
                    HUD_Sprite hud_sprite = null;
                    SP_Game.HUDManager.GetWindow("NewValidOK", ref hud_sprite);
                    // Black text on NewValidOK means OK is focused, so the quick save is erased,
                    // saved and the slot list redrawn; otherwise the choice counts as going back.
                    if (hud_sprite.TextColor == Color.Black)
                    {
                        GlobalDatas.Instance.CompleteDatas.StorySaves[GlobalDatas.Instance.CurrentSaveIndex].QuickSave.MazePositionX = -1;
                        GlobalDatas.Instance.InitiateSave();
                        UpdateSaveSlots();
                        _current_state = Splash_State.SlotSelect;
                        SP_Game.AudioManager.PlaySound("MenuValid");
                    }
                    else
                    {
                        _current_state = Splash_State.SlotSelect;
                        SP_Game.AudioManager.PlaySound("MenuBack");
                    }
                    UpdateHUD();
                    break;
                case Splash_State.Difficulty:
                    SP_Game.AudioManager.PlaySound("MenuValid");
                    // The state does not change here; the menu is hidden, current and checkpoint
                    // data are reset, and the agent's Fly state takes over.
                    HideHUD();
                  
                    GlobalDatas.Instance.CurrentDatas.Reset();
                    GlobalDatas.Instance.CheckpointDatas.Reset();
                    _agent.SetState((int)Bob_State.Fly);
                    break;
                case Splash_State.ArcadeChoice:
                    // A room opens only when a room is selected and either no score table exists
                    // or the first score of entry level-1 is not -1; for example, room 3 checks
                    // ArcadeScores[2].Score[0].
                    if (_current_arcade_level>0 && (GlobalDatas.Instance.ArcadeDatas.ArcadeScores == null || GlobalDatas.Instance.ArcadeDatas.ArcadeScores[_current_arcade_level-1].Score[0] != -1))
                    {
                        RenderManager.Instance.ActiveOnlyBloomEffect(false,4,1,1);
                        MoveToScreen(typeof(LoadingScreen).FullName);
                        // The room name is built from the level number, for example level 2 gives
                        // "Stage2Room".
                        GlobalDatas.Instance.NextRoom = "Stage" + _current_arcade_level + "Room";
                        GlobalDatas.Instance.NextGameMode = GameMode.Arcade;
                        LoadingScreen.ScreenToLoad = "IxnoVik.Screens.ItemChoiceScreen";
                        ItemChoiceScreen.ARCADE_MODE = true;
                        ItemChoiceScreen.START_MUSIC = true;
                    }
                    else
                    {
                        // A locked or unselected room only plays the error sound and keeps the
                        // state.
                        SP_Game.AudioManager.PlaySound("Error");
                    }
                    break;
                case Splash_State.Options:
                    // The four checks test one value, so at most one submenu opens; the validation
                    // sound plays after them either way.
                    if (_option_selection == OptionSelection.Sounds)
                    {
                        _current_state = Splash_State.OptionSound;
                        UpdateHUD();
                    }
                    if (_option_selection == OptionSelection.Graphics)
                    {
                        _current_state = Splash_State.OptionGraphic;
                        UpdateHUD();
                    }
                    if (_option_selection == OptionSelection.Parameters)
                    {
                        _current_state = Splash_State.OptionParameter;
                        UpdateHUD();
                    }
                    if (_option_selection == OptionSelection.Controls)
                    {
                        // Entering controls turns bloom on, moves the cursor to the first binding
                        // and shows the controls HUD with the current bindings.
                        RenderManager.Instance.ActiveOnlyBloomEffect(true, 6, 0.75f, 0.75f);
                        _current_state = Splash_State.OptionControl;
                        _current_mouse_selection = MouseSelection.ControllUp;
                        UpdateHUD();
                        DisplayControllHUD(true);
                        RefreshBindings();
                    }
                    SP_Game.AudioManager.PlaySound("MenuValid");
                    break;
                case Splash_State.OptionControl:
                    // Starts a rebind when none is pending and the cursor is on a binding entry.
                    if (!_ask_change_key && _current_mouse_selection != MouseSelection.ResetAllControll)
                    {
                        SPG_MouseKeyboardInput current_input = null;
                        string name = "";

                        switch (_current_mouse_selection)
                        {
                            case MouseSelection.ControllUp: name = "ControllUp"; current_input = SP_Game.CustomInputManager.KeyUp; break;
                            case MouseSelection.ControllDown: name = "ControllDown"; current_input = SP_Game.CustomInputManager.KeyDown; break;
                            case MouseSelection.ControllLeft: name = "ControllLeft"; current_input = SP_Game.CustomInputManager.KeyLeft; break;
                            case MouseSelection.ControllRight: name = "ControllRight"; current_input = SP_Game.CustomInputManager.KeyRight; break;
                            case MouseSelection.ControllWeapon1: name = "ControllWeapon1"; current_input = SP_Game.CustomInputManager.KeyWeapon1; break;
                            case MouseSelection.ControllWeapon2: name = "ControllWeapon2"; current_input = SP_Game.CustomInputManager.KeyWeapon2; break;
                            case MouseSelection.ControllWeapon3: name = "ControllWeapon3"; current_input = SP_Game.CustomInputManager.KeyWeapon3; break;
                            case MouseSelection.ControllWeapon4: name = "ControllWeapon4"; current_input = SP_Game.CustomInputManager.KeyWeapon4; break;
                            case MouseSelection.ControllFire: name = "ControllFire"; current_input = SP_Game.CustomInputManager.KeyFire; break;
                            case MouseSelection.ControllFredGrab: name = "ControllFredGrab"; current_input = SP_Game.CustomInputManager.KeyFredGrab; break;
                            case MouseSelection.ControllFredBoost: name = "ControllFredBoost"; current_input = SP_Game.CustomInputManager.KeyFredBoost; break;
                        }

                        HUD_Sprite control_popup_hud = null;
                        // The binding's "Input" window is blanked while waiting, and the cursor is
                        // frozen; together with _ask_change_key this marks the pending rebind.
                        SP_Game.HUDManager.GetWindow(name + "Input", ref _input_sprite);
                        _input_sprite.SetText(" ");
                        _ask_change_key = true;
                        SP_Game.CustomInputManager.FreezeCursor(true);

                        SP_Game.HUDManager.GetWindow("Popup", ref control_popup_hud);
                        control_popup_hud.Open();
                        
                        SP_Game.HUDManager.GetWindow(name, ref control_popup_hud);
                        // The label text is read from the binding's own window and placed in
                        // brackets above the localized prompt, for example "[Fire]" followed by
                        // two newlines.
                        string s = control_popup_hud.Text.ToString();

                        SP_Game.HUDManager.GetWindow("ControllPopup", ref control_popup_hud);
                        control_popup_hud.SetText("[" + s + "]" + "\n\n" + Strings.ControllPopup);
                        control_popup_hud.Open();

                        // Keeps the binding being changed, so it can be written once a key is
                        // captured.
                        _current_input = current_input;
                        SP_Game.AudioManager.PlaySound("MenuValid");
                        UpdateHUD();
                    }
                    else if (_current_mouse_selection == MouseSelection.ResetAllControll)
                    {
                        ResetAllControl();
                    }
                    break;
            }
        }
        /// <summary>
        /// Two separate checks: in ArcadeChoice it opens the selected room's leaderboard, and in
        /// SlotSelect with a quick save it opens the erase confirmation; both cannot match in one
        /// call.
        /// </summary>
        public void OnLeaderboardButtonPressed()
        {
            _last_state = _current_state;
            if (_current_state == Splash_State.ArcadeChoice && _current_arcade_level>0)
            {
                SP_Game.AudioManager.PlaySound("MenuValid");
                MenuState = Splash_State.ArcadeChoice;
                // The leaderboard mode comes from the room number minus one, so room 1 gives the
                // enum value 0.
                LeaderboardsScreen.CurrentMode = (LeaderboardMode)(_current_arcade_level-1);
                RenderManager.Instance.ActiveOnlyBloomEffect(false, 4, 1, 1);
                LoadingScreen.ScreenToLoad = "IxnoVik.Screens.LeaderboardsScreen";
                MoveToScreen(typeof(LoadingScreen).FullName);
                LeaderboardsScreen.START_MUSIC = false;
            }
            if (_current_state == Splash_State.SlotSelect && GlobalDatas.Instance.CompleteDatas.StorySaves[GlobalDatas.Instance.CurrentSaveIndex].QuickSave.MazePositionX != -1)
            {
                SP_Game.AudioManager.PlaySound("MenuValid");
                _current_state = Splash_State.NewValid;
                UpdateHUD();
            }
        }

        /// <summary>
        /// Maps a stick angle in radians to one of six 60-degree sectors, using 2π/3 (2.0943952)
        /// and π/3 (1.0471976) as limits.
        /// </summary>
        public void OnLeftStickPush(float angle)
        {
            int choice = 0;

            // Negative angles give 6, 5 and 4 from the most negative; angles above 2π/3 give 1,
            // above π/3 give 2, and 0 to π/3 gives 3; for example, 1.5 gives 2, and the result is
            // never 0.
            if (angle < -2.0943952f) choice = 6;
            else if (angle < -1.0471976f) choice = 5;
            else if (angle < 0) choice = 4;
            else if (angle > 2.0943952f) choice = 1;
            else if (angle > 1.0471976f) choice = 2;
            else choice = 3;

            // The sound and the HUD refresh happen only when the sector changes, so holding the
            // stick in one sector stays silent.
            if (_current_arcade_level!=choice)
            {
                _current_arcade_level = choice;
                SP_Game.AudioManager.PlaySound("MenuMove");
                UpdateHUD();
            }
        }

        /// <summary>
        /// Hides the cursor and mutes music before the intro starts; validate in the Intro state
        /// stops it.
        /// </summary>
        public void PlayIntro()
        {
            SP_Game.CustomInputManager.DrawMouseCursor(false);
            SP_Game.AudioManager.SetMusicVolume(0);
            RenderManager.Instance.SetVideo( _intro_video);
            RenderManager.Instance.PlayVideo(false);
            _current_state = Splash_State.Intro;
        }

        public bool VideoFinished()
        {
            // True whenever the player is stopped, whether the video ended or was stopped by
            // validate.
            return RenderManager.Instance.VideoPlayer.State == Microsoft.Xna.Framework.Media.MediaState.Stopped;
        }
        #endregion

        #region Model
        #region HUD

        /// <summary>
        /// Static, so it reads only shared state; the highlight is hidden first, so a null sprite
        /// leaves it hidden.
        /// </summary>
        protected static void SetSelectSpritePos(HUD_Sprite sprite)
        {
            HUD_Sprite select = null;
            SP_Game.HUDManager.GetWindow("Select", ref select);

            if (select != null)
            {
                select.Visible = false;
                if (sprite != null)
                {
                   
                    // The highlight is sized from the text measured with the 14-point HUD font,
                    // plus 5 in width and, for Russian, minus 5 in height.
                    Vector2 vec = HUDManager.HUD_Font_14.MeasureString(sprite.Text);

                    vec.X += 5;

                    if (HUDManager.RUSSIAN_ON)
                    {
                        vec.Y -= 5;
                    }

                    select.Visible = true;
                    select.Scale = vec / SELECT_ORIGINAL_SIZE;

                    // For centered text the highlight shares the sprite's X and sits 0.32 text
                    // heights up; otherwise it moves half a width right and 0.82 heights up; for
                    // example, text measured at 100 by 20 gives 105 by 20, so offsets of 52.5 and
                    // 16.4.
                    if (sprite.TextCentered)
                    {
                        select.RealPosition = new Vector3(sprite.RealPosition.X, sprite.RealPosition.Y + vec.Y * 0.32f, FlatRedBall.Graphics.Renderer.Camera.Z + SELECT_ORIGINAL_SIZE);
                    }
                    else
                    {
                        select.RealPosition = new Vector3(sprite.RealPosition.X + vec.X * 0.5f, sprite.RealPosition.Y + vec.Y * 0.82f, FlatRedBall.Graphics.Renderer.Camera.Z + SELECT_ORIGINAL_SIZE);
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
