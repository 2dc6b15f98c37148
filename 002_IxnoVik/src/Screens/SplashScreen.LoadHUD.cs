/*
 * Creates, in one static pass, every named window the splash screen menus use: the title prompt,
 * the new-game and difficulty lists, the main and options menus, three save slots and the arcade
 * leaderboard rooms. Each window is registered through SP_Game.HUDManager.AddWindow under a string
 * name. The returned HUD_Sprite, held in one reused local, is then styled. A texture is loaded
 * before the first window that references its path. Some windows pass a parent window's name as a
 * last argument and are added after that parent. Layout choices depend on the input mode, the
 * boss-rush unlock and the stored arcade scores, and the global save index is reset to 0.
 */
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using System.Globalization;
using GDB = IxnoVik.GlobalDataClasses;
using HUD = IxnoVik.HUD;



using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;


using EasyPak;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
namespace IxnoVik.Screens
{
    public partial class SplashScreen
    {
        /// <summary>
        /// Returns nothing; every effect goes to the HUD manager or to global data. Depth changes
        /// use -=, so each offset is relative to whatever depth AddWindow assigned. The
        /// Splash_Sheet texture loaded first supplies the cut-out regions for Plus, Moins, the
        /// slots, SaveStroke, Select and Back.
        /// </summary>
        private static void LoadHUD()
        {
            // Load textures
            SP_Game.HUDManager.LoadTexture("Menus/Splash_Sheet");
            // The empty and fill gauge sprites below share the position (0.4, 0.425), so they
            // overlap exactly.
            SP_Game.HUDManager.LoadTexture("Menus/Gauge_Empty");

            HUD.HUD_Sprite window = SP_Game.HUDManager.AddWindow("MouseSensitivityEmpty", "Menus/Gauge_Empty", new Vector2(0.4f, 0.425f), false, false);
            // The empty gauge gets an offset of 510 and the fill 520; the 10-unit gap keeps a
            // fixed depth order between the two overlapping sprites.
            window.Depth -= 510.0f;

            SP_Game.HUDManager.LoadTexture("Menus/Gauge_Fill");
            window = SP_Game.HUDManager.AddWindow("MouseSensitivityFill", "Menus/Gauge_Fill", new Vector2(0.4f, 0.425f), false, false);
            window.Depth -= 520.0f;
            // Starts the fill sprite at half its horizontal extent, so the gauge opens at 0.5.
            window.HorizontalFill = 0.5f;

            SP_Game.HUDManager.LoadTexture("Loading");
            // Auto-save indicator at (0.12, 0.75), shrunk to 70 percent. Its label sits at
            // TextPosition (0.9, 0.25) and is coloured through SetTextColor with RGB components;
            // 255, 255, 255 gives the same white as the Color.White used elsewhere.
            window = SP_Game.HUDManager.AddWindow("AutoSave", "Loading", new Vector2(0.12f, 0.75f), false, false);
            window.Scale = new Vector2(0.7f, 0.7f);
            window.SetText(Locales.Strings.AutoSave);
            window.SetTextColor(255, 255, 255);
            window.TextPosition = new Vector2(0.9f, 0.25f);

            // Plus and Moins are adjacent 16 by 16 regions on the sheet's top row, at x 356 and
            // 372. They are placed 0.05 to either side of the gauge centre 0.4, on the same row
            // 0.425.
            window = SP_Game.HUDManager.AddWindow("Plus", "Menus/Splash_Sheet", new Rectangle(356, 0, 16, 16), new Vector2(0.45f, 0.425f), false, false);
            // Both buttons get the same 11-unit offset, so this step does not sort one ahead of
            // the other.
            window.Depth -= 11.0f;

            window = SP_Game.HUDManager.AddWindow("Moins", "Menus/Splash_Sheet", new Rectangle(372, 0, 16, 16), new Vector2(0.35f, 0.425f), false, false);
            window.Depth -= 11.0f;

            // Press start
            window = SP_Game.HUDManager.AddWindow("PressStart", "", new Vector2(0.5f,0.78f),false,false);
            window.TextColor = Color.White;
            // The prompt text is picked once, here: PressAnyKey under mouse-and-keyboard control,
            // PressStart otherwise.
            window.SetText(SP_Game.CustomInputManager.IsMouseKeyboardControl() ? Locales.Strings.PressAnyKey : Locales.Strings.PressStart);
            window.TextFontSize = 16;
            window.TextCentered = true;
            // Pulsation is set up both on the window scale and, through ActiveTextPulsation, on
            // the text.
            window.AddScalePulsation(0.75f, 0.9f, 1.0f, true);
            window.ActiveTextPulsation = true;
            // Selectable menu entries take SELECT_ORIGINAL_SIZE as their depth offset, while the
            // difficulty and confirmation text further down take a fixed 20.
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // New game
            window = SP_Game.HUDManager.AddWindow("NewGame", "", new Vector2(0.1f,0.43f), false, false);
            // New Game sits at y 0.43 and Continue at 0.40, so Continue is listed first, 0.03
            // above it. That 0.03 step recurs through every vertical list in this method.
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.NewGame);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Continue game
            window = SP_Game.HUDManager.AddWindow("Continue", "", new Vector2(0.1f, 0.4f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ContinueGame);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Easy mode
            window = SP_Game.HUDManager.AddWindow("EasyMode", "", new Vector2(0.1f,0.4f), false, false);
            // The four difficulty entries stack at y 0.40, 0.43, 0.46 and 0.49, starting at the
            // same spot as Continue.
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.EasyMode);
            window.TextFontSize = 14;
            window.Depth -= 20;

            // Normal mode
            window = SP_Game.HUDManager.AddWindow("NormalMode", "", new Vector2(0.1f,0.43f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.NormalMode);
            window.TextFontSize = 14;
            window.Depth -= 20;

            // Hard mode
            window = SP_Game.HUDManager.AddWindow("HardMode", "", new Vector2(0.1f, 0.46f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.HardMode);
            window.TextFontSize = 14;
            window.Depth -= 20;

            // Hardcore mode
            window = SP_Game.HUDManager.AddWindow("HardcoreMode", "", new Vector2(0.1f,0.49f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.HardcoreMode);
            window.TextFontSize = 14;
            window.Depth -= 20;

            // Easy mode desc
            window = SP_Game.HUDManager.AddWindow("EasyModeDesc", "", new Vector2(0.1f,0.54f), false, false);
            // All four descriptions share the point (0.1, 0.54), just below the last difficulty at
            // 0.49, so they overlap whenever more than one is visible.
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.EasyMode_Desc);
            window.TextFontSize = 12;
            window.Depth -= 20;

            // Normal mode desc
            window = SP_Game.HUDManager.AddWindow("NormalModeDesc", "", new Vector2(0.1f,0.54f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.NormalMode_Desc);
            window.TextFontSize = 12;
            window.Depth -= 20;

            // Hard mode desc
            window = SP_Game.HUDManager.AddWindow("HardModeDesc", "", new Vector2(0.1f,0.54f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.HardMode_Desc);
            window.TextFontSize = 12;
            window.Depth -= 20;

            // Hardcore mode desc
            window = SP_Game.HUDManager.AddWindow("HardcoreModeDesc", "", new Vector2(0.1f,0.54f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.HardcoreMode_Desc);
            window.TextFontSize = 12;
            window.Depth -= 20;

            // New game valid
            window = SP_Game.HUDManager.AddWindow("NewValidText", "", new Vector2(0.1f,0.42f), false, false);
            // New-game confirmation layout: the question at y 0.42 and a button row at 0.52, with
            // OK at x 0.1 and the cancel label at x 0.3.
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.NewGameValid);
            window.TextFontSize = 14;
            window.Depth -= 20;

            // New game valid ok
            window = SP_Game.HUDManager.AddWindow("NewValidOK", "", new Vector2(0.1f,0.52f), false, false);
            window.TextColor = Color.White;
            // The OK label is a literal rather than an entry from Locales.Strings, so it reads the
            // same in every language.
            window.SetText("OK");
            window.TextFontSize = 14;
            window.Depth -= 20;

            // New game valid back
            window = SP_Game.HUDManager.AddWindow("NewValidBack", "", new Vector2(0.3f,0.52f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ToolTip_Cancel);
            window.TextFontSize = 14;
            window.Depth -= 20;

            // Story mode
            window = SP_Game.HUDManager.AddWindow("Story", "", new Vector2(0.1f,0.4f), false, false);
            // Story and Arcade take y 0.40 and 0.43; the rest of this menu continues from 0.46
            // through menuHeight.
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.StoryMode);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Arcade mode
            window = SP_Game.HUDManager.AddWindow("Arcade", "", new Vector2(0.1f,0.43f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ArcadeMode);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Running y for the entries after Arcade, advanced by 0.03 after each one. With boss
            // rush unlocked: BossRush 0.46, Leaderboards 0.49, Help 0.52, Options 0.55, QuitGame
            // 0.58. When it is locked, every later entry moves up one step, running from
            // Leaderboards at 0.46 to QuitGame at 0.55.
            Single menuHeight = 0.46f;
            // Arcade, boss rush mode
            if(GDB.GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked ) {
                // Created only when the unlock flag is set, so no window named BossRushMode exists
                // otherwise.
                window = SP_Game.HUDManager.AddWindow("BossRushMode", "", new Vector2(0.1f, menuHeight), false, false);
                window.TextColor = Color.White;
                window.SetText(Locales.Strings.BossRushMode);
                window.TextFontSize = 14;
                window.Depth -= SELECT_ORIGINAL_SIZE;
                // The step sits inside the branch, so a locked boss rush leaves no gap in the
                // list.
                menuHeight += 0.03f;
            }

            // Arcade leaderboards
            window = SP_Game.HUDManager.AddWindow("LeaderboardsMode", "", new Vector2(0.1f, menuHeight), false, false);
            // Leaderboards takes whatever height the boss-rush branch left: 0.46 or 0.49.
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.Leaderboards);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
            menuHeight += 0.03f;

            // Help
            window = SP_Game.HUDManager.AddWindow("Help", "", new Vector2(0.1f, menuHeight), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ToolTip_Help);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
            menuHeight += 0.03f;

            // Options
            window = SP_Game.HUDManager.AddWindow("Options", "", new Vector2(0.1f, menuHeight), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.Options);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
            menuHeight += 0.03f;

            // Quit
            window = SP_Game.HUDManager.AddWindow("QuitGame", "", new Vector2(0.1f,menuHeight), false, false);
            // QuitGame is the last entry of this menu, one 0.03 step below Options.
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.QuitGame);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
            menuHeight += 0.03f;

            // Options submenu
            // Sound
            window = SP_Game.HUDManager.AddWindow("OptionSounds", "", new Vector2(0.1f,0.4f), false, false);
            // Options submenu entries stack from y 0.40 in 0.03 steps: sound, graphics, parameters
            // and controls at 0.40, 0.43, 0.46 and 0.49.
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionSound);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Graphics
            window = SP_Game.HUDManager.AddWindow("OptionGraphics", "", new Vector2(0.1f,0.43f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionGraphics);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Parameters
            window = SP_Game.HUDManager.AddWindow("OptionParameters", "", new Vector2(0.1f,0.46f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionParameters);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Controls
            window = SP_Game.HUDManager.AddWindow("OptionControls", "", new Vector2(0.1f,0.49f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionControl);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Options menu
            window = SP_Game.HUDManager.AddWindow("Options2", "", new Vector2(0.1f, 0.34f), false, false);
            // Menu headers all sit at (0.1, 0.34) with font size 18, 0.06 above the first entry of
            // each list at 0.40. This covers this header, the parameter, graphic and sound headers
            // after it, and MainMenu. Because they share one point, the headers overlap each
            // other.
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.Options);
            window.TextFontSize = 18;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Options parameter menu
            window = SP_Game.HUDManager.AddWindow("OptionParameterMenu", "", new Vector2(0.1f, 0.34f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionParameterMenu);
            window.TextFontSize = 18;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Options graphic menu
            window = SP_Game.HUDManager.AddWindow("OptionGraphicMenu", "", new Vector2(0.1f, 0.34f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionGraphics);
            window.TextFontSize = 18;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Options sound menu
            window = SP_Game.HUDManager.AddWindow("OptionSoundMenu", "", new Vector2(0.1f, 0.34f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionSoundMenu);
            window.TextFontSize = 18;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Mouse sensitivity
            window = SP_Game.HUDManager.AddWindow("OptionMouseSensitivity", "", new Vector2(0.1f,0.4f), false, false);
            // Mouse sensitivity and vibration share (0.1, 0.4), the same point as the first entry
            // of the other submenus.
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionMouseSensitivity);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

			// Vibration
			window = SP_Game.HUDManager.AddWindow("OptionVibration", "", new Vector2(0.1f, 0.4f), false, false);
			window.TextColor = Color.White;
			window.SetText(Locales.Strings.OptionVibration);
			window.TextFontSize = 14;
			window.Depth -= SELECT_ORIGINAL_SIZE;

            // Language
            window = SP_Game.HUDManager.AddWindow("OptionLanguage", "", new Vector2(0.1f, 0.43f), false, false);
            window.TextColor = Color.White;
            // The label is the localized prefix, two spaces, then the native name of the culture
            // built from the stored language code. For "fr", CreateSpecificCulture yields fr-FR,
            // whose NativeName is "français (France)". A code that .NET cannot map to a culture
            // makes CreateSpecificCulture throw.
            window.SetText(Locales.Strings.Options_Language + "  " + CultureInfo.CreateSpecificCulture(GDB.GlobalDatas.Instance.OptionsDatas.Language).NativeName);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Sound music
            window = SP_Game.HUDManager.AddWindow("OptionSoundMusic", "", new Vector2(0.1f,0.4f), false, false);
            // Sound submenu: music at y 0.40 and effects at 0.43.
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionSoundMusic);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Sound SFX
            window = SP_Game.HUDManager.AddWindow("OptionSoundSFX", "", new Vector2(0.1f,0.43f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionSoundSFX);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Graphic brightness
            window = SP_Game.HUDManager.AddWindow("OptionGraphicBrightness", "", new Vector2(0.1f,0.4f), false, false);
            // The graphics submenu runs from brightness at 0.40 to fullscreen at 0.55, six entries
            // 0.03 apart.
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionGraphicBrightness);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Graphic contrast
            window = SP_Game.HUDManager.AddWindow("OptionGraphicContrast", "", new Vector2(0.1f,0.43f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionGraphicContrast);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Graphic texture
            window = SP_Game.HUDManager.AddWindow("OptionGraphicTextures", "", new Vector2(0.1f,0.46f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionGraphicTextures);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Graphic shadows
            window = SP_Game.HUDManager.AddWindow("OptionGraphicShadows", "", new Vector2(0.1f,0.49f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionGraphicShadows);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Graphic antialiasing
            window = SP_Game.HUDManager.AddWindow("OptionGraphicAA", "", new Vector2(0.1f,0.52f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionGraphicAA);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Graphic fullscreen
            window = SP_Game.HUDManager.AddWindow("OptionGraphicFullscreen", "", new Vector2(0.1f,0.55f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionGraphicFullscreen);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Options on
            window = SP_Game.HUDManager.AddWindow("OptionOn", "", new Vector2(0.3f,0.4f), false, false);
            // On and Off share (0.3, 0.4), a column to the right of the option names at x 0.1, so
            // they overlap if both are shown.
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionOn);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Options off
            window = SP_Game.HUDManager.AddWindow("OptionOff", "", new Vector2(0.3f,0.4f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.OptionOff);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Main menu
            window = SP_Game.HUDManager.AddWindow("MainMenu", "", new Vector2(0.1f,0.34f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.MainMenu);
            window.TextFontSize = 18;
            window.Depth -= SELECT_ORIGINAL_SIZE;


            // Slot select button
            GDB.GlobalDatas.Instance.CurrentSaveIndex = 0;
            // The save index is set to 0 on the line above, and the SaveStroke parent name below
            // is built from it. Each slot is the same 356 by 62 region at the sheet's origin,
            // centred at x 0.24 and stacked 0.10 apart at y 0.46, 0.56 and 0.66.
            window = SP_Game.HUDManager.AddWindow("Slot1", "Menus/Splash_Sheet", new Rectangle(0, 0, 356, 62), new Vector2(0.24f, 0.46f), false, false);
            window.TextColor = Color.White;
            // The slot number is drawn at TextPosition (0.09, 0.06). The slot window itself keeps
            // its default depth, with no offset.
            window.TextPosition = new Vector2(0.09f, 0.06f);
            window.SetText("1");
            window.TextFontSize = 18;

            // Each slot gets three child texts, passing the slot's name as the last argument:
            // difficulty at (0.27, 0.05), stage at (0.67, 0.05) and time at (0.27, 0.4). The same
            // offsets repeat for all three slots.
            window = SP_Game.HUDManager.AddWindow("Slot1Diff", "", new Vector2(0.27f, 0.05f), false, false, "Slot1");
            window.TextColor = Color.White;
            // The difficulty text starts as the empty-save label, while stage and time start
            // blank; nothing in this method fills them from save data.
            window.SetText(Locales.Strings.Save_Empty);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            window = SP_Game.HUDManager.AddWindow("Slot1Stage", "", new Vector2(0.67f, 0.05f), false, false, "Slot1");
            window.TextColor = Color.White;
            window.SetText("");
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            window = SP_Game.HUDManager.AddWindow("Slot1Time", "", new Vector2(0.27f, 0.4f), false, false, "Slot1");
            window.TextColor = Color.White;
            window.SetText("");
            window.TextFontSize = 12;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            window = SP_Game.HUDManager.AddWindow("Slot2", "Menus/Splash_Sheet", new Rectangle(0, 0, 356, 62), new Vector2(0.24f, 0.56f), false, false);
            window.TextColor = Color.White;
            window.TextPosition = new Vector2(0.09f, 0.06f);
            window.SetText("2");
            window.TextFontSize = 18;

            window = SP_Game.HUDManager.AddWindow("Slot2Diff", "", new Vector2(0.27f, 0.05f), false, false, "Slot2");
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.Save_Empty);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            window = SP_Game.HUDManager.AddWindow("Slot2Stage", "", new Vector2(0.67f, 0.05f), false, false, "Slot2");
            window.TextColor = Color.White;
            window.SetText("");
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            window = SP_Game.HUDManager.AddWindow("Slot2Time", "", new Vector2(0.27f, 0.4f), false, false, "Slot2");
            window.TextColor = Color.White;
            window.SetText("");
            window.TextFontSize = 12;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            window = SP_Game.HUDManager.AddWindow("Slot3", "Menus/Splash_Sheet", new Rectangle(0, 0, 356, 62), new Vector2(0.24f, 0.66f), false, false);
            window.TextColor = Color.White;
            window.TextPosition = new Vector2(0.09f, 0.06f);
            window.SetText("3");
            window.TextFontSize = 18;

            window = SP_Game.HUDManager.AddWindow("Slot3Diff", "", new Vector2(0.27f, 0.05f), false, false, "Slot3");
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.Save_Empty);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            window = SP_Game.HUDManager.AddWindow("Slot3Stage", "", new Vector2(0.67f, 0.05f), false, false, "Slot3");
            window.TextColor = Color.White;
            window.SetText("");
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            window = SP_Game.HUDManager.AddWindow("Slot3Time", "", new Vector2(0.27f, 0.4f), false, false, "Slot3");
            window.TextColor = Color.White;
            window.SetText("");
            window.TextFontSize = 12;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // The parent name is "Slot" plus CurrentSaveIndex + 1. With the index set to 0 above,
            // it resolves to "Slot1", so the highlight starts on the first slot. The highlight is
            // a 400 by 86 region at y 62 of the sheet, larger than the 356 by 62 slot.
            window = SP_Game.HUDManager.AddWindow("SaveStroke", "Menus/Splash_Sheet", new Rectangle(0, 62, 400, 86), new Vector2(0.5f, 0.5f), false, false, "Slot" + (GDB.GlobalDatas.Instance.CurrentSaveIndex + 1));
            // An offset of 15 gives the highlight its own depth, apart from the slot children,
            // which use SELECT_ORIGINAL_SIZE.
            window.Depth -= 15.0f;

            // Slot options
            SP_Game.HUDManager.LoadTexture("Buttons/Buttons_Sheet");
            // The Delete prompt has two layouts, and either way a window named Delete is created
            // exactly once. Gamepad uses the 32 by 32 region at (116, 5), scaled 0.9 at (0.8,
            // 0.85), with text at 1.2 to the right. Mouse-and-keyboard uses the 44 by 64 region at
            // (239, 5), scaled 0.5 at (0.82, 0.89), with text at (1.0, 0.26).
            if(!SP_Game.CustomInputManager.IsMouseKeyboardControl()) {
                window = SP_Game.HUDManager.AddWindow("Delete", "Buttons/Buttons_Sheet", new Rectangle(116, 5, 32, 32), new Vector2(0.8f, 0.85f), false, false);
                window.SetTextColor(255, 255, 255);
                window.TextPosition = new Vector2(1.2f, 0.0f);
                window.SetText(Locales.Strings.Save_Delete);
                window.Scale = new Vector2(0.9f, 0.9f);
                window.TextFontSize = 12;
            }
            else {
                window = SP_Game.HUDManager.AddWindow("Delete", "Buttons/Buttons_Sheet", new Rectangle(239, 5, 44, 64), new Vector2(0.82f, 0.89f), false, false);
                window.SetTextColor(255, 255, 255);
                window.TextPosition = new Vector2(1.0f, 0.26f);
                window.SetText(Locales.Strings.Save_Delete);
                window.Scale = new Vector2(0.5f, 0.5f);
                window.TextFontSize = 12;
            }

            // Control option
            LoadControlOptionHUD();
            
            // Select behind
            HUD.HUD_Sprite winSelect = SP_Game.HUDManager.AddWindow("Select", "Menus/Splash_Sheet", new Rectangle(356, 48, 10, 10), new Vector2(0.5f, 0.5f), true, false);
            // Select is the only window in this method created with true as the fifth argument. It
            // is kept in its own variable, pushed back 4 units and hidden at load.
            winSelect.Depth -= 4.0f;
            winSelect.Visible = false;

            // Back behind
            if(SP_Game.CustomInputManager.IsMouseKeyboardControl()) {
                // The Back sprite, a 32 by 32 region at (356, 16) on the splash sheet, is added
                // only under mouse-and-keyboard control, at (0.075, 0.89).
                SP_Game.HUDManager.AddWindow("Back", "Menus/Splash_Sheet", new Rectangle(356, 16, 32, 32), new Vector2(0.075f, 0.89f), false, false);
                winSelect.Depth -= 4.0f;
                winSelect.Visible = false;
            }

            // Leaderboards
            SP_Game.HUDManager.LoadTexture("ArcadeRooms/Arcade_Sheet");
            // Every room tile below is a 240 by 230 cell on the arcade sheet, laid out as a 5 by 2
            // grid. The top row holds stages 1 to 5 at x 0, 240, 480, 720 and 960. The bottom row
            // holds stage 6, Stage0, HexaSelect, ArcadeStroke and the locked tile.
            SP_Game.HUDManager.LoadTexture("Ranks/Ranks_Sheet");

            // Stage 1
            if(GDB.GlobalDatas.Instance.ArcadeDatas.ArcadeScores != null && GDB.GlobalDatas.Instance.ArcadeDatas.ArcadeScores[0].Score[0] >= 0) {
                // A room shows its own tile only when scores exist and its first score is 0 or
                // more; a null ArcadeScores or a first score such as -1 falls to the locked tile
                // at (960, 230). The && skips indexing when the array is null. A non-null array
                // still needs at least six entries, each with a non-empty Score array, or indexing
                // throws.
                window = SP_Game.HUDManager.AddWindow("Stage1Room", "ArcadeRooms/Arcade_Sheet", new Rectangle(0, 0, 240, 230), new Vector2(0.35f, 0.35f), false, false);
            }
            else {
                // Every locked room reuses this one tile, so all locked rooms look identical.
                window = SP_Game.HUDManager.AddWindow("Stage1Room", "ArcadeRooms/Arcade_Sheet", new Rectangle(960, 230, 240, 230), new Vector2(0.35f, 0.35f), false, false);
            }
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Stage 6
            if(GDB.GlobalDatas.Instance.ArcadeDatas.ArcadeScores != null && GDB.GlobalDatas.Instance.ArcadeDatas.ArcadeScores[5].Score[0] >= 0) {
                // Stage 6 reads ArcadeScores[5]; each stage N checks entry N - 1. The rooms ring
                // the centre (0.5, 0.5): stage 1 at (0.35, 0.35), 2 at (0.5, 0.2), 3 at (0.65,
                // 0.35), 4 at (0.65, 0.65), 5 at (0.5, 0.8) and 6 at (0.35, 0.65). Each sits 0.15
                // from the centre on both axes, or 0.3 on y alone.
                window = SP_Game.HUDManager.AddWindow("Stage6Room", "ArcadeRooms/Arcade_Sheet", new Rectangle(0, 230, 240, 230), new Vector2(0.35f, 0.65f), false, false);
            }
            else {
                window = SP_Game.HUDManager.AddWindow("Stage6Room", "ArcadeRooms/Arcade_Sheet", new Rectangle(960, 230, 240, 230), new Vector2(0.35f, 0.65f), false, false);
            }
            // Every room takes the same SELECT_ORIGINAL_SIZE offset whether it is unlocked or
            // locked.
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Stage 2
            if(GDB.GlobalDatas.Instance.ArcadeDatas.ArcadeScores != null && GDB.GlobalDatas.Instance.ArcadeDatas.ArcadeScores[1].Score[0] >= 0) {
                window = SP_Game.HUDManager.AddWindow("Stage2Room", "ArcadeRooms/Arcade_Sheet", new Rectangle(240, 0, 240, 230), new Vector2(0.5f, 0.2f), false, false);
            }
            else {
                window = SP_Game.HUDManager.AddWindow("Stage2Room", "ArcadeRooms/Arcade_Sheet", new Rectangle(960, 230, 240, 230), new Vector2(0.5f, 0.2f), false, false);
            }
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Stage 5
            if(GDB.GlobalDatas.Instance.ArcadeDatas.ArcadeScores != null && GDB.GlobalDatas.Instance.ArcadeDatas.ArcadeScores[4].Score[0] >= 0) {
                // Stage 5's tile is the top-right cell at (960, 0), directly above the locked tile
                // at (960, 230).
                window = SP_Game.HUDManager.AddWindow("Stage5Room", "ArcadeRooms/Arcade_Sheet", new Rectangle(960, 0, 240, 230), new Vector2(0.5f, 0.8f), false, false);
            }
            else {
                window = SP_Game.HUDManager.AddWindow("Stage5Room", "ArcadeRooms/Arcade_Sheet", new Rectangle(960, 230, 240, 230), new Vector2(0.5f, 0.8f), false, false);
            }
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Stage 3
            if(GDB.GlobalDatas.Instance.ArcadeDatas.ArcadeScores != null && GDB.GlobalDatas.Instance.ArcadeDatas.ArcadeScores[2].Score[0] >= 0) {
                window = SP_Game.HUDManager.AddWindow("Stage3Room", "ArcadeRooms/Arcade_Sheet", new Rectangle(480, 0, 240, 230), new Vector2(0.65f, 0.35f), false, false);
            }
            else {
                window = SP_Game.HUDManager.AddWindow("Stage3Room", "ArcadeRooms/Arcade_Sheet", new Rectangle(960, 230, 240, 230), new Vector2(0.65f, 0.35f), false, false);
            }
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Stage 4
            if(GDB.GlobalDatas.Instance.ArcadeDatas.ArcadeScores != null && GDB.GlobalDatas.Instance.ArcadeDatas.ArcadeScores[3].Score[0] >= 0) {
                window = SP_Game.HUDManager.AddWindow("Stage4Room", "ArcadeRooms/Arcade_Sheet", new Rectangle(720, 0, 240, 230), new Vector2(0.65f, 0.65f), false, false);
            }
            else {
                window = SP_Game.HUDManager.AddWindow("Stage4Room", "ArcadeRooms/Arcade_Sheet", new Rectangle(960, 230, 240, 230), new Vector2(0.65f, 0.65f), false, false);
            }
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Empty room for animation
            window = SP_Game.HUDManager.AddWindow("ArcadeStroke", "ArcadeRooms/Arcade_Sheet", new Rectangle(720, 230, 240, 230), new Vector2(0.5f, 0.5f), false, false);
            // ArcadeStroke and HexaSelect are both centred on (0.5, 0.5), with offsets of 12.5 and
            // 12.0. The half-unit gap fixes their depth order.
            window.Depth -= 12.5f;

            // Stage 0 = Hexaheart room
            window = SP_Game.HUDManager.AddWindow("Stage0Room", "ArcadeRooms/Arcade_Sheet", new Rectangle(240, 230, 240, 230), new Vector2(0.5f, 0.5f), false, false);
            // Stage0Room is the centre tile. Its label, centred at TextPosition (0.5, 0.35) in
            // font size 10, is Leaderboards_Room followed by the literal "1".
            window.TextColor = Color.White;
            window.TextFontSize = 10;
            window.SetText(Locales.Strings.Leaderboards_Room + "1");
            window.TextPosition = new Vector2(0.5f, 0.35f);
            window.TextCentered = true;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // HexaSelect
            window = SP_Game.HUDManager.AddWindow("HexaSelect", "ArcadeRooms/Arcade_Sheet", new Rectangle(480, 230, 240, 230), new Vector2(0.5f, 0.5f), false, false);
            window.Depth -= 12.0f;

            // Score is a child of Stage0Room and starts as a centred "-"; this method never writes
            // a number into it.
            window = SP_Game.HUDManager.AddWindow("Score", "", new Vector2(0.5f, 0.5f), false, false, "Stage0Room");
            window.TextColor = Color.White;
            window.SetText("-");
            window.TextCentered = true;
            window.TextFontSize = 16;
            window.Depth -= 20;

            // Y repeats both Delete layouts exactly, with the same regions, positions and scales
            // but the Leaderboards label, so Delete and Y overlap when both are visible.
            if(!SP_Game.CustomInputManager.IsMouseKeyboardControl()) {
                window = SP_Game.HUDManager.AddWindow("Y", "Buttons/Buttons_Sheet", new Rectangle(116, 5, 32, 32), new Vector2(0.8f, 0.85f), false, false);
                window.SetTextColor(255, 255, 255);
                window.TextPosition = new Vector2(1.2f, 0.0f);
                window.SetText(Locales.Strings.Leaderboards);
                window.Scale = new Vector2(0.9f, 0.9f);
                window.TextFontSize = 12;
            }
            else {
                window = SP_Game.HUDManager.AddWindow("Y", "Buttons/Buttons_Sheet", new Rectangle(239, 5, 44, 64), new Vector2(0.82f, 0.89f), false, false);
                window.SetTextColor(255, 255, 255);
                window.TextPosition = new Vector2(1.0f, 0.26f);
                window.SetText(Locales.Strings.Leaderboards);
                window.Scale = new Vector2(0.5f, 0.5f);
                window.TextFontSize = 12;
            }
            
        }
    }
}
