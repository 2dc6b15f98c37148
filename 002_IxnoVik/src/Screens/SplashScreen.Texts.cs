/*
 * Fills the menu's HUD windows with localized text when the screen initializes, and prepares its
 * save-slot display. When initialization begins, the current story slot is loaded from GlobalDatas
 * if it holds a save. UpdateTexts then looks up named windows through SP_Game.HUDManager and
 * writes a string from the Strings locale table into each one it finds, along with the name of the
 * key bound to each game action. UpdateTexts and the initialization-end handler both finish by
 * calling UpdateSaveSlots. The load runs before the text pass, so the UpdateSaveSlots call at the
 * end of that pass already sees the loaded save.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using IxnoVik;
using IxnoVik.Locales;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

using FlatRedBall.Math.Geometry;
using IxnoVik.Entities;


using IxnoVik.HUD;
using IxnoVik.GlobalDataClasses;
using EasyPak;

namespace IxnoVik.Screens
{
    public partial class SplashScreen
    {
        /// <summary>
        /// Runs when initialization finishes and calls UpdateSaveSlots a second time, after the
        /// call at the end of UpdateTexts, so the slot display is refreshed again from whatever
        /// state GlobalDatas holds at that point.
        /// </summary>
        void onCustomInitializeEnd(object sender, EventArgs e)
        {
            UpdateSaveSlots();
        }
        /// <summary>
        /// Indexes StorySaves with CurrentSaveIndex, so that index must already lie within the
        /// array's bounds when this handler runs, or the lookup throws before any text is set.
        /// </summary>
        void onCustomInitializeStart(object sender, EventArgs e)
        {
            // The active slot is loaded only if it holds a save (a quick save X of -1 marks an
            // empty slot). An empty slot skips loading and the menu opens with default state.
            if (GlobalDatas.Instance.CompleteDatas.StorySaves[GlobalDatas.Instance.CurrentSaveIndex].QuickSave.MazePositionX != -1)
                GlobalDatas.Instance.LoadStorySave(GlobalDatas.Instance.CurrentSaveIndex);
            // Runs after the optional load, so the UpdateSaveSlots call at the end of UpdateTexts
            // works from the loaded slot, or from default state for an empty one.
            UpdateTexts();
        }

        /// <summary>
        /// Labels the menu one window at a time: each name is looked up in SP_Game.HUDManager, and
        /// a window that comes back gets its text from Strings or from the input manager. Names
        /// with no matching window are skipped, so this method works with whatever subset of these
        /// windows the current HUD layout defines. It is static and touches only global managers
        /// and GlobalDatas, not instance state. Because it can be called again, it is also a way to
        /// refresh the labels without reloading a save.
        /// </summary>
        private static void UpdateTexts()
        {
            // A single reference is passed by ref to the GetWindow lookups and is set back to null
            // between them, so the result for one window name does not carry into the next null
            // test.
            HUD_Sprite tempWindow = null;

            // Window names must match the names the HUD layout gives its windows. A misspelled
            // name only leaves that window unlabelled, because the null check hides the failed
            // lookup.
            SP_Game.HUDManager.GetWindow("Stage0Room", ref tempWindow);
            if (tempWindow != null)
            {
                    tempWindow.SetText(Strings.Leaderboards_Room + 1);
            }
            tempWindow = null;

            // The three slot difficulty labels first get the empty-save text. UpdateSaveSlots is
            // called at the end of this method, after these defaults are written, so any text it
            // sets on these windows replaces them.
            SP_Game.HUDManager.GetWindow("Slot1Diff", ref tempWindow);
            if (tempWindow != null)
            {
                tempWindow.SetText(Strings.Save_Empty);
            }

            tempWindow = null;

            SP_Game.HUDManager.GetWindow("Slot2Diff", ref tempWindow);
            if (tempWindow != null)
            {
                tempWindow.SetText(Strings.Save_Empty);
            }
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("Slot3Diff", ref tempWindow);
            if (tempWindow != null)
            {
                tempWindow.SetText(Strings.Save_Empty);
            }
            tempWindow = null;
            // From here on the branches have no braces, so each if guards only the SetText call on
            // the line below it.
            SP_Game.HUDManager.GetWindow("AutoSave", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.AutoSave);

            tempWindow = null;
            SP_Game.HUDManager.GetWindow("NewGame", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.NewGame);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("Continue", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ContinueGame);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("EasyMode", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.EasyMode);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("NormalMode", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.NormalMode);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("HardMode", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.HardMode);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("HardcoreMode", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.HardcoreMode);
            // Each difficulty name window has a matching description window. For example,
            // "EasyMode" takes Strings.EasyMode and "EasyModeDesc" takes Strings.EasyMode_Desc, so
            // adding a difficulty needs both entries.
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("EasyModeDesc", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.EasyMode_Desc);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("NormalModeDesc", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.NormalMode_Desc);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("HardModeDesc", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.HardMode_Desc);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("HardcoreModeDesc", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.HardcoreMode_Desc);
            tempWindow = null;
            // These windows hold the new-game confirmation texts: the prompt, the confirm label
            // and the cancel label, which reuses the tooltip cancel string.
            SP_Game.HUDManager.GetWindow("NewValidText", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.NewGameValid);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("NewValidOK", ref tempWindow);
            // This label is a fixed literal rather than a Strings entry, so it stays the same in
            // every locale.
            if (tempWindow != null)
                tempWindow.SetText("OK");
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("NewValidBack", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ToolTip_Cancel);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("Story", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.StoryMode);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("Arcade", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ArcadeMode);
            tempWindow = null;
            // The boss rush label is written only once ArcadeDatas marks the mode as unlocked.
            // While it is locked, the window keeps whatever text it already had, and calling
            // UpdateTexts again after unlocking is what gives it its localized label.
            if (GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked == true)
            {
                SP_Game.HUDManager.GetWindow("BossRushMode", ref tempWindow);
                if (tempWindow != null)
                    tempWindow.SetText(Strings.BossRushMode);
                tempWindow = null;
            }
            SP_Game.HUDManager.GetWindow("LeaderboardsMode", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.Leaderboards);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("Help", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ToolTip_Help);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("Options", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.Options);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("QuitGame", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.QuitGame);
            tempWindow = null;
            // These are the options buttons, followed by the option sub-menu titles and the
            // individual setting labels.
            SP_Game.HUDManager.GetWindow("OptionSounds", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionSound);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionGraphics", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionGraphics);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionParameters", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionParameters);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionControls", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionControl);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionControls", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionControl);
            tempWindow = null;
            // "Options2" reuses the Options string, and "OptionGraphicMenu" below reuses
            // OptionGraphics, so each shows the same text as the window with that label earlier in
            // this pass.
            SP_Game.HUDManager.GetWindow("Options2", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.Options);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionParameterMenu", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionParameterMenu);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionGraphicMenu", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionGraphics);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionSoundMenu", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionSoundMenu);
            tempWindow = null;
            // These are the setting row labels: mouse sensitivity and vibration, then music and
            // effects volume, then the graphics settings.
            SP_Game.HUDManager.GetWindow("OptionMouseSensitivity", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionMouseSensitivity);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionVibration", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionVibration);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionSoundMusic", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionSoundMusic);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionSoundSFX", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionSoundSFX);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionGraphicBrightness", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionGraphicBrightness);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionGraphicContrast", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionGraphicContrast);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionGraphicTextures", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionGraphicTextures);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionGraphicShadows", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionGraphicShadows);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionGraphicAA", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionGraphicAA);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionGraphicFullscreen", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionGraphicFullscreen);

            // The generic "OptionOn" and "OptionOff" windows take their text from the locale table
            // here.
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionOn", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionOn);

            tempWindow = null;
            SP_Game.HUDManager.GetWindow("OptionOff", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.OptionOff);


            tempWindow = null;
            SP_Game.HUDManager.GetWindow("MainMenu", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.MainMenu);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("Delete", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.Save_Delete);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("Y", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.Leaderboards);
            tempWindow = null;
            // The remaining windows cover the controller texts, the key-binding dialog and the
            // list of actions with their bound keys.
            SP_Game.HUDManager.GetWindow("Splash_Pad", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.Splash_Pad);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllPopup", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllPopup);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllAlready", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllAlready);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ResetAllControll", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ResetAllControll);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllGeneral", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllGeneral);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllFight", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllFight);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllBonusRoom", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllBonusRoom);
            tempWindow = null;
            // Each control action has two windows: one for the action's localized name and an
            // "Input" window for the key bound to it. For example, "ControllUp" gets
            // Strings.ControllUp and "ControllUpInput" gets GetKeyName(SPG_Buttons.Up).
            SP_Game.HUDManager.GetWindow("ControllUp", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllUp);
            tempWindow = null;
            // The bound key's name is read from CustomInputManager when this line runs. After a
            // rebind, these windows keep showing the old key until UpdateTexts runs again.
            SP_Game.HUDManager.GetWindow("ControllUpInput", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Up));
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllDown", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllDown);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllDownInput", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Down));
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllLeft", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllLeft);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllLeftInput", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Left));
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllRight", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllRight);
            SP_Game.HUDManager.GetWindow("ControllRightInput", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Right));
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllWeapon1", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllWeapon1);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllWeapon1Input", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon1));
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllWeapon2", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllWeapon2);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllWeapon2Input", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon2));
            SP_Game.HUDManager.GetWindow("ControllWeapon3", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllWeapon3);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllWeapon3Input", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon3));
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllWeapon4", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllWeapon4);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllWeapon4Input", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon4));
            // Fire, boost and grab follow the same pairing of an action label window with a
            // bound-key window.
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllFire", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllFire);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllFireInput", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Fire));
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllFredBoost", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllFredBoost);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllFredBoostInput", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.FredBoost));
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllFredGrab", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(Strings.ControllFredGrab);
            tempWindow = null;
            SP_Game.HUDManager.GetWindow("ControllFredGrabInput", ref tempWindow);
            if (tempWindow != null)
                tempWindow.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.FredGrab));

            // Cleared so that the shared reference holds no window once the text pass ends.
            tempWindow = null;
            // Refreshes the save-slot windows last, after the slot labels above were given their
            // empty-save default.
            UpdateSaveSlots();
        }
    }
}
