/*
 * Shows the splash screen's three story save slots and its arcade stage ranks, and tears the
 * screen down when it is left. SaveLoaded marks the save as loaded, starts the theme and refreshes
 * texts. UpdateSaveSlots and LoadRanks read GlobalDatas and write into HUD windows that they find
 * by string name. CustomDestroy turns off render effects, removes sprites, particles and named HUD
 * windows, then unloads HUD content and, for most target screens, audio content. Since every
 * window is reached only through its name, a renamed window must be renamed in each lookup and
 * removal here.
 */
#region Using

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;

using IxnoVik.GraphicEngine;
using IxnoVik.Locales;
using IxnoVik.GraphicEngine.DrawableBatches;
using IxnoVik.HUD;
using IxnoVik.GlobalDataClasses;

#endregion

namespace IxnoVik.Screens
{
	public partial class SplashScreen : Screen
	{
        /// <summary>
        /// The static flag is set before UpdateTexts runs, so any check of it during that refresh
        /// already sees the save as loaded.
        /// </summary>
        public static void SaveLoaded(bool continue_available)
        {
            _is_save_loaded = true;
            SP_Game.AudioManager.PlaySound("Theme");
            UpdateTexts();
        }

        /// <summary>
        /// Loops over save slots 0 to 2 while window names count from 1, so i = 0 reads
        /// StorySaves[0] into "Slot1Diff", "Slot1Stage" and "Slot1Time". A slot whose "SlotNDiff"
        /// window is not found is skipped entirely.
        /// </summary>
        private static void UpdateSaveSlots()
        {
            HUD_Sprite window = null;
            for (int i = 0; i < 3; ++i)
            {
                // Reset on each pass so that a failed lookup leaves null instead of the previous
                // slot's window, which would otherwise be overwritten.
                window = null;
                SP_Game.HUDManager.GetWindow("Slot" + (i + 1) + "Diff", ref window);
                if (window != null)
                {
                    // A MazePositionX of -1 marks a quick save that holds no game.
                    if (GlobalDatas.Instance.CompleteDatas.StorySaves[i].QuickSave.MazePositionX != -1) // Saved
                    {
                        // The stored difficulty number is cast to the enum. A value outside these
                        // four cases leaves the Diff window's text and color as they were. Only
                        // Hardcore is drawn in yellow.
                        switch ((Difficulty)GlobalDatas.Instance.CompleteDatas.StorySaves[i].QuickSave.Difficulty)
                        {
                            case Difficulty.Easy:
                                window.TextColor = Color.White;
                                window.SetText(Strings.EasyMode);
                                break;
                            case Difficulty.Normal:
                                window.TextColor = Color.White;
                                window.SetText(Strings.NormalMode);
                                break;
                            case Difficulty.Hard:
                                window.TextColor = Color.White;
                                window.SetText(Strings.HardMode);
                                break;
                            case Difficulty.Hardcore:
                                window.TextColor = Color.Yellow;
                                window.SetText(Strings.HardcoreMode);
                                break;
                        }

                        // The same variable is reused for the Stage and Time windows, so after
                        // this point it no longer refers to the Diff window.
                        SP_Game.HUDManager.GetWindow("Slot" + (i + 1) + "Stage", ref window);
                        // The label is followed by a space and then element 5 of CurrentStage.
                        window.SetText(Strings.Save_Stage + " " + GlobalDatas.Instance.CompleteDatas.StorySaves[i].QuickSave.CurrentStage[5]);

                        SP_Game.HUDManager.GetWindow("Slot" + (i + 1) + "Time", ref window);
                        // TimeElapsed is divided by 60 and truncated to int before formatting, for
                        // example 7265 becomes 121.
                        window.TimePrettyPrint((int)(GlobalDatas.Instance.CompleteDatas.StorySaves[i].QuickSave.TimeElapsed / 60), false);
                    }
                    else
                    {
                        // White is set explicitly so a slot that earlier showed yellow Hardcore
                        // text does not keep that color once it is empty. Stage and time texts are
                        // cleared to empty strings.
                        window.TextColor = Color.White;
                        window.SetText(Strings.Save_Empty);
                        SP_Game.HUDManager.GetWindow("Slot" + (i + 1) + "Stage", ref window);
                        window.SetText("");
                        SP_Game.HUDManager.GetWindow("Slot" + (i + 1) + "Time", ref window);
                        window.SetText("");
                    }
                }
            }
        }

        /// <summary>
        /// Stage numbers run from 1 to 6 and index ArcadeScores at i - 1, matching window names
        /// "Stage1Room" to "Stage6Room". A null ArcadeScores skips every stage, but the sprite
        /// re-sort still runs.
        /// </summary>
        private static void LoadRanks()
        {
            HUD_Sprite window = null;
            if (GlobalDatas.Instance.ArcadeDatas.ArcadeScores != null)
            {
                for (int i = 1; i < 7; ++i)
                {
                    // A positive first score adds a rank badge named after the room window. A
                    // score of exactly 0 skips the badge but still updates the room image below.
                    if (GlobalDatas.Instance.ArcadeDatas.ArcadeScores[i - 1].Score[0] > 0)
                    {
                        window = SP_Game.HUDManager.AddWindow("Stage" + i + "RoomRank", "Ranks/Ranks_Sheet", new Vector2(0.5f, 0.8f), false, false, "Stage" + i + "Room");
                        // Fills the badge's UV in place from the first rank entry.
                        GlobalDatas.GetRankUV(GlobalDatas.Instance.ArcadeDatas.ArcadeScores[i - 1].Rank[0], ref window.DrawableBatch.UV);
                        // The badge is shrunk to 0.6 scale, and its depth is lowered by 35
                        // relative to the value the new window starts with.
                        window.Scale = new Vector2(0.6f);
                        window.Depth -= 35;
                    }

                    // Negative scores leave the room window untouched.
                    if (GlobalDatas.Instance.ArcadeDatas.ArcadeScores[i - 1].Score[0] >= 0)
                    {
                        SP_Game.HUDManager.GetWindow("Stage" + i + "Room", ref window);
                        // Room images sit in a strip 240 wide. Stages 1 to 5 get X = 0, 240, 480,
                        // 720, 960 on row Y = 0. Stage 6 wraps to X = (5 % 5) * 240 = 0, and the
                        // check below moves it to row Y = 230.
                        window.DrawableBatch.UV.X = ((i - 1) % 5) * 240;
                        window.DrawableBatch.UV.Y = 0;
                        if (i == 6)
                            window.DrawableBatch.UV.Y = 230;
                    }
                }
            }

            // Re-sorts once, after every badge and depth change, so the new depths take effect in
            // draw order.
            RenderManager.Instance.ReOrderSpriteListByZ();
        }

        /// <summary>
        /// Sprite fields are set to null after removal, so calling this again does not remove the
        /// same sprites twice.
        /// </summary>
        private void CustomDestroy()
        {
            RenderManager.Instance.ForceVigneting(false);
            RenderManager.Instance.ActiveOnlyBloomEffect(false, 4f, 1f, 1f);

            if (_sprite_logo != null)
            {
                RenderManager.Instance.RemoveSprite(_sprite_logo);
                _sprite_logo = null;
            }

            if (_pad_logo != null)
            {
                RenderManager.Instance.RemoveSprite(_pad_logo);
                _pad_logo = null;
            }

            // Every window name used by the screen is removed here. A window left out of this list
            // would stay with the HUD manager after the screen is left.
            SP_Game.HUDManager.RemoveWindow("Subtitles");

            // Generals
            SP_Game.HUDManager.RemoveWindow("Splash_Pad");
            SP_Game.HUDManager.RemoveWindow("PressStart");
            SP_Game.HUDManager.RemoveWindow("NewGame");
            SP_Game.HUDManager.RemoveWindow("Continue");
            SP_Game.HUDManager.RemoveWindow("Arcade");
            SP_Game.HUDManager.RemoveWindow("Story");
            SP_Game.HUDManager.RemoveWindow("HardcoreMode");
            SP_Game.HUDManager.RemoveWindow("HardMode");
            SP_Game.HUDManager.RemoveWindow("NormalMode");
            SP_Game.HUDManager.RemoveWindow("EasyMode");
            SP_Game.HUDManager.RemoveWindow("HardcoreModeDesc");
            SP_Game.HUDManager.RemoveWindow("HardModeDesc");
            SP_Game.HUDManager.RemoveWindow("NormalModeDesc");
            SP_Game.HUDManager.RemoveWindow("EasyModeDesc");
            // i runs from 1 to 3 to match the 1-based slot window names written by
            // UpdateSaveSlots.
            for (int i = 1; i < 4; ++i)
            {
                SP_Game.HUDManager.RemoveWindow("Slot" + i);
                SP_Game.HUDManager.RemoveWindow("Slot" + i + "Diff");
                SP_Game.HUDManager.RemoveWindow("Slot" + i + "Stage");
                SP_Game.HUDManager.RemoveWindow("Slot" + i + "Time");
            }
            SP_Game.HUDManager.RemoveWindow("SaveStroke");
            SP_Game.HUDManager.RemoveWindow("Delete");
            SP_Game.HUDManager.RemoveWindow("AutoSave");
            SP_Game.HUDManager.RemoveWindow("MainMenu");
            SP_Game.HUDManager.RemoveWindow("Select");
            SP_Game.HUDManager.RemoveWindow("Score");
            SP_Game.HUDManager.RemoveWindow("ArcadeStroke");
            SP_Game.HUDManager.RemoveWindow("HexaSelect");
            SP_Game.HUDManager.RemoveWindow("Stage0Room");
            SP_Game.HUDManager.RemoveWindow("QuitGame");
            SP_Game.HUDManager.RemoveWindow("LeaderboardsMode");
            SP_Game.HUDManager.RemoveWindow("Options");
            SP_Game.HUDManager.RemoveWindow("Help");
            SP_Game.HUDManager.RemoveWindow("BossRushMode");
            SP_Game.HUDManager.RemoveWindow("Back");

            // Options
            SP_Game.HUDManager.RemoveWindow("OptionSounds");
            SP_Game.HUDManager.RemoveWindow("OptionGraphics");
            SP_Game.HUDManager.RemoveWindow("OptionControls");
            SP_Game.HUDManager.RemoveWindow("Options2");
            SP_Game.HUDManager.RemoveWindow("OptionParameterMenu");
            SP_Game.HUDManager.RemoveWindow("OptionGraphicMenu");
            SP_Game.HUDManager.RemoveWindow("OptionSoundMenu");
            SP_Game.HUDManager.RemoveWindow("OptionParameters");
            // Controlls
            SP_Game.HUDManager.RemoveWindow("ControllUp");
            SP_Game.HUDManager.RemoveWindow("ControllDown");
            SP_Game.HUDManager.RemoveWindow("ControllLeft");
            SP_Game.HUDManager.RemoveWindow("ControllRight");
            SP_Game.HUDManager.RemoveWindow("ControllWeapon1");
            SP_Game.HUDManager.RemoveWindow("ControllWeapon2");
            SP_Game.HUDManager.RemoveWindow("ControllWeapon3");
            SP_Game.HUDManager.RemoveWindow("ControllWeapon4");
            SP_Game.HUDManager.RemoveWindow("ControllFire");
            SP_Game.HUDManager.RemoveWindow("ControllFredBoost");
            SP_Game.HUDManager.RemoveWindow("ControllFredGrab");
            SP_Game.HUDManager.RemoveWindow("ControllUpInput");
            SP_Game.HUDManager.RemoveWindow("ControllDownInput");
            SP_Game.HUDManager.RemoveWindow("ControllLeftInput");
            SP_Game.HUDManager.RemoveWindow("ControllRightInput");
            SP_Game.HUDManager.RemoveWindow("ControllWeapon1Input");
            SP_Game.HUDManager.RemoveWindow("ControllWeapon2Input");
            SP_Game.HUDManager.RemoveWindow("ControllWeapon3Input");
            SP_Game.HUDManager.RemoveWindow("ControllWeapon4Input");
            SP_Game.HUDManager.RemoveWindow("ControllFireInput");
            SP_Game.HUDManager.RemoveWindow("ControllFredBoostInput");
            SP_Game.HUDManager.RemoveWindow("ControllFredGrabInput");
            SP_Game.HUDManager.RemoveWindow("ControllGeneral");
            SP_Game.HUDManager.RemoveWindow("ControllFight");
            SP_Game.HUDManager.RemoveWindow("ControllBonusRoom");
            SP_Game.HUDManager.RemoveWindow("Popup");
            SP_Game.HUDManager.RemoveWindow("ControllPopup");
            SP_Game.HUDManager.RemoveWindow("ResetAllControll");
            SP_Game.HUDManager.RemoveWindow("ControllAlready");
            // Parameters
            SP_Game.HUDManager.RemoveWindow("OptionMouseSensitivity");
            SP_Game.HUDManager.RemoveWindow("OptionVibration");
            SP_Game.HUDManager.RemoveWindow("OptionLanguage");
            SP_Game.HUDManager.RemoveWindow("OptionOn");
            SP_Game.HUDManager.RemoveWindow("OptionOff");
            SP_Game.HUDManager.RemoveWindow("MouseSensitivityEmpty");
            SP_Game.HUDManager.RemoveWindow("MouseSensitivityFill");
            SP_Game.HUDManager.RemoveWindow("Plus");
            SP_Game.HUDManager.RemoveWindow("Moins");
            // Sounds
            SP_Game.HUDManager.RemoveWindow("OptionSoundMusic");
            SP_Game.HUDManager.RemoveWindow("OptionSoundSFX");
            // Graphics
            SP_Game.HUDManager.RemoveWindow("OptionGraphicBrightness");
            SP_Game.HUDManager.RemoveWindow("OptionGraphicContrast");
            SP_Game.HUDManager.RemoveWindow("OptionGraphicFullscreen");
            SP_Game.HUDManager.RemoveWindow("OptionGraphicTextures");
            SP_Game.HUDManager.RemoveWindow("OptionGraphicShadows");
            SP_Game.HUDManager.RemoveWindow("OptionGraphicAA");
            // Common
            SP_Game.HUDManager.RemoveWindow("NewValidOK");
            SP_Game.HUDManager.RemoveWindow("NewValidBack");
            SP_Game.HUDManager.RemoveWindow("NewValidText");
            SP_Game.HUDManager.RemoveWindow("Y"); 

            // Covers Stage0Room through Stage6Room and their rank badges, which includes the six
            // stages LoadRanks touches.
            for (int i = 0; i < 7; ++i)
            {
                SP_Game.HUDManager.RemoveWindow("Stage" + i + "Room");
                SP_Game.HUDManager.RemoveWindow("Stage" + i + "RoomRank");
            }

            // Runs after all named windows have been removed.
            SP_Game.HUDManager.Unload();

            // Audio content is kept loaded when the next screen is the tutorial slides or
            // leaderboards, compared by the full type name string. Any other target unloads it.
            if (LoadingScreen.ScreenToLoad != "IxnoVik.Screens.TutorialSlideScreen" && LoadingScreen.ScreenToLoad != "IxnoVik.Screens.LeaderboardsScreen")
                SP_Game.AudioManager.UnloadContent();

            RenderManager.Instance.RemoveParticle(_background_effect);
            RenderManager.Instance.RemoveParticle(_reactor);
            // Vignetting is forced off again as the last step, after the particles are removed.
            RenderManager.Instance.ForceVigneting(false);
        }

        /// <summary>
        /// Loads no static content, since the method body is empty.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }
	}
}
