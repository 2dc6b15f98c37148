/*
 * Builds the control-settings page of the splash menu's HUD and switches it and the other menu
 * windows off and on by name. All of these windows are registered with the shared
 * SP_Game.HUDManager under string names. LoadControlOptionHUD creates them, and
 * DisplayControllHUD, HideHUD and HideHUD2 look them up again with GetWindow. The names therefore
 * act as keys and must match exactly across methods. LoadControlOptionHUD has to run before
 * DisplayControllHUD, and before either hide method reaches the control windows, because none of
 * their lookups check whether the window was found.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;

using EasyPak;


using SharedData;


using IxnoVik.GlobalDataClasses;
using IxnoVik.Entities;
using IxnoVik.Factories;





namespace IxnoVik.Screens
{
    public partial class SplashScreen : Screen
    {
        /// <summary>
        /// Load all control option HUD
        /// </summary>
        public static void LoadControlOptionHUD()
        {
            // One local is reused for every window: each AddWindow result replaces it, so the
            // property lines after each call configure only the window just added, and moving a
            // line across an AddWindow call retargets it.
            IxnoVik.HUD.HUD_Sprite window;

            // The frame texture is loaded under the same path string that the next AddWindow
            // passes, so the Popup window can refer to it.
            SP_Game.HUDManager.LoadTexture("InGame/Frame_Dialog");

            // Every window here is centred on a normalized position vector. The two trailing false
            // arguments are the same for every AddWindow call in this method.
            window = SP_Game.HUDManager.AddWindow("Popup", "InGame/Frame_Dialog", new Vector2(0.5f, 0.5f), false, false);
            // Depth is adjusted relative to whatever AddWindow assigned. The text-only popups
            // below subtract 12, one step more than this frame's 11.
            window.Depth -= 11;
            // The frame starts hidden. No method in this file sets it visible again; HideHUD only
            // closes it.
            window.Visible = false;

            // An empty texture path gives a text-only window whose content comes entirely from the
            // localized string set below.
            window = SP_Game.HUDManager.AddWindow("ControllPopup", "", new Vector2(0.5f, 0.5f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllPopup);
            // This is the only window in the method whose text position is moved, to a negative
            // vertical offset; the others keep the default placement.
            window.TextPosition = new Vector2(0.5f, -0.2f);
            window.TextFontSize = 14;
            window.TextCentered = true;
            // Subtracting 12 instead of the frame's 11 gives this text a depth one step apart from
            // the Popup frame it is shown with.
            window.Depth -= 12;
            window.Visible = false;

            // Created hidden, like ControllPopup. DisplayControllHUD does not touch it, so only
            // HideHUD and HideHUD2 change its state afterwards.
            window = SP_Game.HUDManager.AddWindow("ControllAlready", "", new Vector2(0.5f, 0.5f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllAlready);
            window.TextFontSize = 14;
            window.TextCentered = true;
            window.Depth -= 12;
            window.Visible = false;

            // This window sits near the lower right at (0.8, 0.82) and is the only one here with
            // TextCentered explicitly false, so its text is laid out from the position rather than
            // centred on it.
            window = SP_Game.HUDManager.AddWindow("ResetAllControll", "", new Vector2(0.8f, 0.82f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ResetAllControll);
            window.TextFontSize = 14;
            // Left-aligned text here contrasts with the centred section headers below.
            window.TextCentered = false;
            window.Depth -= 12;
            window.Visible = false;

            // The three section headers sit at y 0.15, 0.4 and 0.68 with font size 16, centred.
            // Unlike the four windows above, they and the rows are not set invisible here, so
            // their initial state is whatever AddWindow gives.
            window = SP_Game.HUDManager.AddWindow("ControllGeneral", "", new Vector2(0.5f, 0.15f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllGeneral);
            window.TextFontSize = 16;
            window.TextCentered = true;
            // Every header and row lowers its depth by the class constant SELECT_ORIGINAL_SIZE
            // rather than the literal 11 or 12 used above, so changing that constant shifts the
            // whole page at once.
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // The Fight header at y 0.4 heads the rows from 0.43 to 0.55.
            window = SP_Game.HUDManager.AddWindow("ControllFight", "", new Vector2(0.5f, 0.4f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllFight);
            window.TextFontSize = 16;
            window.TextCentered = true;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // The Bonus Room header at y 0.68 heads the two rows at 0.71 and 0.74.
            window = SP_Game.HUDManager.AddWindow("ControllBonusRoom", "", new Vector2(0.5f, 0.68f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllBonusRoom);
            window.TextFontSize = 16;
            window.TextCentered = true;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Each setting is a pair of windows: a localized label at x 0.3 and a window with the
            // same name plus "Input" at x 0.6 showing the bound key. Rows are 0.03 apart, so Up
            // sits at 0.15 + 0.03 = 0.18, directly under the General header.
            window = SP_Game.HUDManager.AddWindow("ControllUp", "", new Vector2(0.3f, 0.18f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllUp);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
            window = SP_Game.HUDManager.AddWindow("ControllUpInput", "", new Vector2(0.6f, 0.18f), false, false);
            window.TextColor = Color.White;
            // The key name is read once, when this method runs. Nothing in this file rewrites the
            // text, so it shows the binding as it was at load time.
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Up));
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Down is the second General row: 0.18 + 0.03 = 0.21. Label and key window share the
            // same y so they line up.
            window = SP_Game.HUDManager.AddWindow("ControllDown", "", new Vector2(0.3f, 0.21f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllDown);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
            window = SP_Game.HUDManager.AddWindow("ControllDownInput", "", new Vector2(0.6f, 0.21f), false, false);
            window.TextColor = Color.White;
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Down));
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Left at 0.24 continues the 0.03 step under the General header.
            window = SP_Game.HUDManager.AddWindow("ControllLeft", "", new Vector2(0.3f, 0.24f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllLeft);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
            window = SP_Game.HUDManager.AddWindow("ControllLeftInput", "", new Vector2(0.6f, 0.24f), false, false);
            window.TextColor = Color.White;
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Left));
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Right at 0.27 is the last General row, leaving a gap before the Fight header at 0.4.
            window = SP_Game.HUDManager.AddWindow("ControllRight", "", new Vector2(0.3f, 0.27f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllRight);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
            window = SP_Game.HUDManager.AddWindow("ControllRightInput", "", new Vector2(0.6f, 0.27f), false, false);
            window.TextColor = Color.White;
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Right));
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // The Fight rows start at 0.4 + 0.03 = 0.43 and step through Weapon1 to Weapon4 (0.43,
            // 0.46, 0.49, 0.52) before Fire at 0.55.
            window = SP_Game.HUDManager.AddWindow("ControllWeapon1", "", new Vector2(0.3f, 0.43f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllWeapon1);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
            window = SP_Game.HUDManager.AddWindow("ControllWeapon1Input", "", new Vector2(0.6f, 0.43f), false, false);
            window.TextColor = Color.White;
            // The SPG_Buttons value passed to GetKeyName must match the label above it, or the row
            // shows another action's key.
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon1));
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            window = SP_Game.HUDManager.AddWindow("ControllWeapon2", "", new Vector2(0.3f, 0.46f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllWeapon2);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
            window = SP_Game.HUDManager.AddWindow("ControllWeapon2Input", "", new Vector2(0.6f, 0.46f), false, false);
            window.TextColor = Color.White;
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon2));
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Weapon3 at 0.49 keeps the same two-column layout as every other row.
            window = SP_Game.HUDManager.AddWindow("ControllWeapon3", "", new Vector2(0.3f, 0.49f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllWeapon3);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
            window = SP_Game.HUDManager.AddWindow("ControllWeapon3Input", "", new Vector2(0.6f, 0.49f), false, false);
            window.TextColor = Color.White;
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon3));
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            window = SP_Game.HUDManager.AddWindow("ControllWeapon4", "", new Vector2(0.3f, 0.52f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllWeapon4);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
            window = SP_Game.HUDManager.AddWindow("ControllWeapon4Input", "", new Vector2(0.6f, 0.52f), false, false);
            window.TextColor = Color.White;
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon4));
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // Fire is the fifth and last Fight row: 0.52 + 0.03 = 0.55.
            window = SP_Game.HUDManager.AddWindow("ControllFire", "", new Vector2(0.3f, 0.55f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllFire);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
            window = SP_Game.HUDManager.AddWindow("ControllFireInput", "", new Vector2(0.6f, 0.55f), false, false);
            window.TextColor = Color.White;
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Fire));
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            // The Bonus Room rows start at 0.68 + 0.03 = 0.71 for FredBoost, then 0.74 for
            // FredGrab.
            window = SP_Game.HUDManager.AddWindow("ControllFredBoost", "", new Vector2(0.3f, 0.71f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllFredBoost);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
            window = SP_Game.HUDManager.AddWindow("ControllFredBoostInput", "", new Vector2(0.6f, 0.71f), false, false);
            window.TextColor = Color.White;
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.FredBoost));
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;

            window = SP_Game.HUDManager.AddWindow("ControllFredGrab", "", new Vector2(0.3f, 0.74f), false, false);
            window.TextColor = Color.White;
            window.SetText(Locales.Strings.ControllFredGrab);
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
            // This is the last of the 29 windows this method registers: four popups, three headers
            // and eleven label/key pairs.
            window = SP_Game.HUDManager.AddWindow("ControllFredGrabInput", "", new Vector2(0.6f, 0.74f), false, false);
            window.TextColor = Color.White;
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.FredGrab));
            window.TextFontSize = 14;
            window.Depth -= SELECT_ORIGINAL_SIZE;
        }

        /// <summary>
        /// Display all control option HUD
        /// </summary>
        public void DisplayControllHUD(bool open)
        {
            // The variable starts as null because it is passed by ref to GetWindow, which fills it
            // in for each name.
            IxnoVik.HUD.HUD_Sprite window = null;

            // Each block looks up one window by the exact name it was given in
            // LoadControlOptionHUD and overwrites the same variable. The 26 blocks cover
            // ResetAllControll, the three headers and all eleven label/key pairs, but not Popup,
            // ControllPopup or ControllAlready.
            SP_Game.HUDManager.GetWindow("ResetAllControll", ref window);
            // Opening sets Visible before calling Open(). Closing clears Visible and then calls
            // Close(), so both flags change together in either direction.
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                // Passing false reverses every window the true branch shows, so calling with true
                // and then false returns these windows to hidden and closed.
                window.Visible = false;
                window.Close();
            }

            // The three headers are toggled with the same pattern as the reset prompt. They are
            // never hidden by Visible alone.
            SP_Game.HUDManager.GetWindow("ControllGeneral", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }

            SP_Game.HUDManager.GetWindow("ControllFight", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }

            SP_Game.HUDManager.GetWindow("ControllBonusRoom", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }

            // From here each label is immediately followed by its "Input" partner. Dropping either
            // half of a pair would leave a label without its key, or a key without its label, on
            // screen.
            SP_Game.HUDManager.GetWindow("ControllUp", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }
            // The key-name window is toggled separately from its label because they are two
            // independent windows in the HUD manager.
            SP_Game.HUDManager.GetWindow("ControllUpInput", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }

            SP_Game.HUDManager.GetWindow("ControllDown", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }
            SP_Game.HUDManager.GetWindow("ControllDownInput", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }

            SP_Game.HUDManager.GetWindow("ControllLeft", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }
            SP_Game.HUDManager.GetWindow("ControllLeftInput", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }

            SP_Game.HUDManager.GetWindow("ControllRight", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }
            SP_Game.HUDManager.GetWindow("ControllRightInput", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }

            // The Fight rows follow the same pair order as in LoadControlOptionHUD: Weapon1 to
            // Weapon4, then Fire.
            SP_Game.HUDManager.GetWindow("ControllWeapon1", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }
            SP_Game.HUDManager.GetWindow("ControllWeapon1Input", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }

            SP_Game.HUDManager.GetWindow("ControllWeapon2", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }
            SP_Game.HUDManager.GetWindow("ControllWeapon2Input", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }

            SP_Game.HUDManager.GetWindow("ControllWeapon3", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }
            SP_Game.HUDManager.GetWindow("ControllWeapon3Input", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }

            SP_Game.HUDManager.GetWindow("ControllWeapon4", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }
            SP_Game.HUDManager.GetWindow("ControllWeapon4Input", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }

            // Fire and its key window close the Fight section.
            SP_Game.HUDManager.GetWindow("ControllFire", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }
            SP_Game.HUDManager.GetWindow("ControllFireInput", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }

            // The Bonus Room pairs are toggled last, matching their position at the bottom of the
            // page.
            SP_Game.HUDManager.GetWindow("ControllFredBoost", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }
            SP_Game.HUDManager.GetWindow("ControllFredBoostInput", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }

            SP_Game.HUDManager.GetWindow("ControllFredGrab", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }
            // The final block toggles the FredGrab key window, the last of the 26 windows this
            // method handles.
            SP_Game.HUDManager.GetWindow("ControllFredGrabInput", ref window);
            if (open)
            {
                window.Visible = true;
                window.Open();
            }
            else
            {
                window.Visible = false;
                window.Close();
            }
        }

        /// <summary>
        /// Hide HUD
        /// </summary>
        public void HideHUD()
        {
            // One reused variable again receives each lookup through ref, so it starts as null.
            IxnoVik.HUD.HUD_Sprite hud = null;

            // Select and the Popup frame are closed first. Neither has a null check, so both names
            // must resolve when this runs.
            SP_Game.HUDManager.GetWindow("Select", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("Popup", ref hud);
            hud.Close();

            // These three are the control popups that DisplayControllHUD leaves alone, so this
            // method is where they get closed.
            SP_Game.HUDManager.GetWindow("ControllPopup", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("ControllAlready", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("ResetAllControll", ref hud);
            hud.Close();

            // Plus, Moins and the two mouse-sensitivity bars are closed as a group.
            SP_Game.HUDManager.GetWindow("Plus", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("Moins", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("MouseSensitivityFill", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("MouseSensitivityEmpty", ref hud);
            hud.Close();

            // MainMenu is closed only in this method. HideHUD2 does not include it.
            SP_Game.HUDManager.GetWindow("MainMenu", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("PressStart", ref hud);
            hud.Close();

            // Splash_Pad is the only lookup in this method guarded against a null result, so it
            // may be absent when this runs.
            SP_Game.HUDManager.GetWindow("Splash_Pad", ref hud);
            if (hud != null) hud.Close();

            // AutoSave is closed here, whereas HideHUD2 only clears its Visible flag.
            SP_Game.HUDManager.GetWindow("NewGame", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("AutoSave", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("Continue", ref hud);
            hud.Close();

            // The four difficulty buttons are closed, while their description windows below only
            // have Visible cleared and get no Close() call.
            SP_Game.HUDManager.GetWindow("HardcoreMode", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("HardMode", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("NormalMode", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("EasyMode", ref hud);
            hud.Close();
            // The description windows are hidden through Visible alone, which matches how HideHUD2
            // treats them.
            SP_Game.HUDManager.GetWindow("HardcoreModeDesc", ref hud);
            hud.Visible = false;
            SP_Game.HUDManager.GetWindow("HardModeDesc", ref hud);
            hud.Visible = false;
            SP_Game.HUDManager.GetWindow("NormalModeDesc", ref hud);
            hud.Visible = false;
            SP_Game.HUDManager.GetWindow("EasyModeDesc", ref hud);
            hud.Visible = false;
            SP_Game.HUDManager.GetWindow("ArcadeStroke", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("HexaSelect", ref hud);
            hud.Close();

            // These are the main-menu entries. The same list appears in HideHUD2.
            SP_Game.HUDManager.GetWindow("Story", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("LeaderboardsMode", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("Arcade", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("QuitGame", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("Options", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("Help", ref hud);
            hud.Close();
            // BossRushMode is looked up only when the arcade data marks boss rush as unlocked, the
            // same condition HideHUD2 uses.
            if (GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked)
            {
                SP_Game.HUDManager.GetWindow("BossRushMode", ref hud);
                hud.Close();
            }

            // The whole options tree is closed: the sub-menus, each individual option, the On/Off
            // labels and the category tabs. HideHUD2 closes the same list in the same order.
            SP_Game.HUDManager.GetWindow("Options2", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionParameterMenu", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionSoundMenu", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphicMenu", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionMouseSensitivity", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionVibration", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionLanguage", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionSoundMusic", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionSoundSFX", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphicBrightness", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphicContrast", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphicFullscreen", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphicTextures", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphicShadows", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphicAA", ref hud);
            hud.Close();
            // OptionOn and OptionOff are closed unconditionally, whichever one is currently shown.
            SP_Game.HUDManager.GetWindow("OptionOn", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionOff", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphics", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionControls", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionParameters", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionSounds", ref hud);
            hud.Close();

            // The loop builds names from the index: i = 0 to 6 gives Stage0Room through
            // Stage6Room, each with a matching RoomRank window, so fourteen windows in all.
            for (int i = 0; i < 7; i++)
            {
                // String concatenation of an int yields its decimal digits, so i = 3 looks up
                // "Stage3Room".
                SP_Game.HUDManager.GetWindow("Stage" + i + "Room", ref hud);
                hud.Close();
                SP_Game.HUDManager.GetWindow("Stage" + i + "RoomRank", ref hud);
                hud.Close();
            }
        }

        /// <summary>
        /// Hide HUD 2
        /// </summary>
        public static void HideHUD2()
        {
            // This variant is static, so it can be called without a SplashScreen instance. Its
            // list overlaps HideHUD but is not the same.
            IxnoVik.HUD.HUD_Sprite hud = null;

            // Splash_Pad gets the same null guard as in HideHUD.
            SP_Game.HUDManager.GetWindow("Splash_Pad", ref hud);
            if (hud != null) hud.Close();
            SP_Game.HUDManager.GetWindow("PressStart", ref hud);
            hud.Close();

            // The main-menu entries and the boss-rush gate are repeated from HideHUD.
            SP_Game.HUDManager.GetWindow("Story", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("LeaderboardsMode", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("Arcade", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("QuitGame", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("Options", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("Help", ref hud);
            hud.Close();
            if (GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked)
            {
                SP_Game.HUDManager.GetWindow("BossRushMode", ref hud);
                hud.Close();
            }

            // NewGame and Continue are closed here, but not MainMenu, Select, Popup, ControllPopup
            // or ResetAllControll, which only HideHUD closes.
            SP_Game.HUDManager.GetWindow("NewGame", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("Continue", ref hud);
            hud.Close();

            // Here each difficulty button is followed by its description: the button gets Close()
            // and the description only has Visible cleared.
            SP_Game.HUDManager.GetWindow("HardMode", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("HardModeDesc", ref hud);
            hud.Visible = false;
            SP_Game.HUDManager.GetWindow("NormalMode", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("NormalModeDesc", ref hud);
            hud.Visible = false;
            SP_Game.HUDManager.GetWindow("EasyMode", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("EasyModeDesc", ref hud);
            hud.Visible = false;
            SP_Game.HUDManager.GetWindow("HardcoreMode", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("HardcoreModeDesc", ref hud);
            hud.Visible = false;

            // Score and Y appear only in this method. Y is hidden through Visible rather than
            // closed.
            SP_Game.HUDManager.GetWindow("Score", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("ArcadeStroke", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("HexaSelect", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("Y", ref hud);
            hud.Visible = false;

            // The same seven stage/rank pairs as in HideHUD are closed, with indices 0 to 6.
            for (int i = 0; i < 7; i++)
            {
                SP_Game.HUDManager.GetWindow("Stage" + i + "Room", ref hud);
                hud.Close();
                SP_Game.HUDManager.GetWindow("Stage" + i + "RoomRank", ref hud);
                hud.Close();
            }

            // The three NewValid windows are closed together. None has a null check.
            SP_Game.HUDManager.GetWindow("NewValidText", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("NewValidOK", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("NewValidBack", ref hud);
            hud.Close();

            // Save slots are numbered from 1, so i = 1 to 3 gives Slot1, Slot2 and Slot3, unlike
            // the stage loop, which starts at 0.
            for (int i = 1; i < 4; i++)
            {
                // The slot window itself is closed without a check, while its Diff, Stage and Time
                // windows are each guarded, so those three may be missing for a slot.
                SP_Game.HUDManager.GetWindow("Slot" + i, ref hud);
                hud.Close();
                SP_Game.HUDManager.GetWindow("Slot" + i + "Diff", ref hud);
                if (hud != null) hud.Close();
                SP_Game.HUDManager.GetWindow("Slot" + i + "Stage", ref hud);
                if (hud != null) hud.Close();
                SP_Game.HUDManager.GetWindow("Slot" + i + "Time", ref hud);
                if (hud != null) hud.Close();
            }

            // SaveStroke is closed, but Delete and AutoSave only have Visible cleared.
            SP_Game.HUDManager.GetWindow("SaveStroke", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("Delete", ref hud);
            hud.Visible = false;
            SP_Game.HUDManager.GetWindow("AutoSave", ref hud);
            hud.Visible = false;

            // This is the same options-tree list as in HideHUD, closed in the same order.
            SP_Game.HUDManager.GetWindow("Options2", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionParameterMenu", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionSoundMenu", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphicMenu", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionMouseSensitivity", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionVibration", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionLanguage", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionSoundMusic", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionSoundSFX", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphicBrightness", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphicContrast", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphicFullscreen", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphicTextures", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphicShadows", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphicAA", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionOn", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionOff", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionGraphics", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionControls", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionParameters", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("OptionSounds", ref hud);
            hud.Close();

            // ControllAlready is the only control-page popup this method closes. ControllPopup,
            // ResetAllControll and the Popup frame are left as they are.
            SP_Game.HUDManager.GetWindow("ControllAlready", ref hud);
            hud.Close();

            // The two mouse-sensitivity bars are closed here as in HideHUD.
            SP_Game.HUDManager.GetWindow("MouseSensitivityFill", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("MouseSensitivityEmpty", ref hud);
            hud.Close();

            // Plus and Moins are closed last. They have no null guard, so they must be registered
            // before this method runs.
            SP_Game.HUDManager.GetWindow("Plus", ref hud);
            hud.Close();
            SP_Game.HUDManager.GetWindow("Moins", ref hud);
            hud.Close();
        }
    }
}
