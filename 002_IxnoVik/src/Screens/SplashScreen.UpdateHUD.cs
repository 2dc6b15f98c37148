/*
 * Rebuilds the splash screen's menu HUD on each update from the current Splash_State and the
 * selection fields, and holds the two calls that leave the splash screen for a story run.
 * UpdateHUD looks up named HUD_Sprite windows through SP_Game.HUDManager.GetWindow and opens or
 * shows the ones the state needs. It colors the highlighted entry black and the others white, then
 * moves the shared "Select" sprite onto that entry through SetSelectSpritePos. The HUD is derived
 * entirely from static fields such as _current_state, _last_state, _mode, _difficulty_mode,
 * _new_game and the option flags, which other code changes on input. LaunchGame starts a fresh run
 * at the chosen difficulty, and ContinueGame resumes the story save at its quick-save stage; both
 * hand off to LoadingScreen.
 */
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Geometry;
using IxnoVik;
using IxnoVik.GlobalDataClasses;
using IxnoVik.HUD;
using IxnoVik.GraphicEngine;
using IxnoVik.Locales;
using System.Globalization;

namespace IxnoVik.Screens
{
	public partial class SplashScreen
	{

        /// <summary>
        /// Static per-frame refresh of the splash menus. It does not read input; it only mirrors
        /// the selection fields into window visibility, text, text color and the position of the
        /// selection sprite. Many branches call Open only while a window reports not visible, so
        /// calling this every frame opens a window once per appearance rather than reopening it
        /// each frame. Most lookups are dereferenced without a null check, so every window name
        /// used here must exist in the HUD manager.
        /// </summary>
        private static void UpdateHUD()
        {
            // Until the save data is loaded, nothing is drawn or changed. Several branches read
            // GlobalDatas save and option values, so this guard keeps them from running on data
            // that is not ready yet.
            if (!_is_save_loaded)
            {
                return;
            }

            HUD_Sprite main_menu = null;

            // HideHUD2 runs only on the frame where the state differs from _last_state. Entering
            // ArcadeChoice skips it, because that branch closes the main-menu windows itself
            // below.
            if (_last_state != _current_state && _current_state != Splash_State.ArcadeChoice)
            {
                HideHUD2();
            }

            // The selection sprite is fetched once and hidden first. Each state that shows a
            // selectable list turns it back on, so states without a highlight, such as
            // SplashScreen and PressStart, end the frame with it hidden.
            HUD_Sprite hud_select = null;
            SP_Game.HUDManager.GetWindow("Select", ref hud_select);
            hud_select.Visible = false;

            Vector2 size = new Vector2(SELECT_SIZE_X, SELECT_SIZE_Y);

            // Only one branch runs per frame. Each branch fills in the windows of one menu; when a
            // state change leaves windows from the previous menu open, they are closed by HideHUD2
            // above or by the explicit Close calls in the branch.
            switch (_current_state)
            {
                case Splash_State.SplashScreen:
                    hud_select.Visible = false;
                    break;
                case Splash_State.PressStart:
                    hud_select.Visible = false;
                    break;
                // Story save-slot list: the title shows the story-mode caption, the slot windows
                // open, and the selection sprite stays hidden because it was hidden above.
                case Splash_State.SlotSelect:
                    {
                        // Affichage du menu Story
                        HUD_Sprite myWindowParam = null;
                        SP_Game.HUDManager.GetWindow("MainMenu", ref myWindowParam);
                        myWindowParam.SetText(Strings.StoryMode_Cap);

                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Visible = true;
                        }

                        // The same local is reused for every lookup that follows, so each
                        // GetWindow call replaces the reference and only the last window found is
                        // touched by the next lines.
                        SP_Game.HUDManager.GetWindow("SaveStroke", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }

                        SP_Game.HUDManager.GetWindow("AutoSave", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Visible = true;
                        }

                        SP_Game.HUDManager.GetWindow("Delete", ref myWindowParam);
                        // The Delete window is visible only when the current save's quick save has
                        // a maze position. A MazePositionX of -1 is treated as no quick save,
                        // which hides the option; for example, X = 3 shows it and X = -1 hides it.
                        myWindowParam.Visible = GlobalDatas.Instance.CompleteDatas.StorySaves[GlobalDatas.Instance.CurrentSaveIndex].QuickSave.MazePositionX != -1;


                        // i runs from 1 to 3, giving the names Slot1 to Slot3 and their Diff,
                        // Stage and Time windows. These lookups are null-checked, so a slot whose
                        // window is not defined is skipped.
                        for (int i = 1; i < 4; i++)
                        {
                            SP_Game.HUDManager.GetWindow("Slot" + i, ref myWindowParam);
                            if (myWindowParam != null && !myWindowParam.Visible)
                            {
                                myWindowParam.Open();
                            }

                            SP_Game.HUDManager.GetWindow("Slot" + i + "Diff", ref myWindowParam);
                            if (myWindowParam != null && !myWindowParam.Visible)
                            {
                                myWindowParam.Open();
                            }

                            SP_Game.HUDManager.GetWindow("Slot" + i + "Stage", ref myWindowParam);
                            if (myWindowParam != null && !myWindowParam.Visible)
                            {
                                myWindowParam.Open();
                            }

                            SP_Game.HUDManager.GetWindow("Slot" + i + "Time", ref myWindowParam);
                            if (myWindowParam != null && !myWindowParam.Visible)
                            {
                                myWindowParam.Open();
                            }
                        }

                        // The confirmation windows used by the NewValid state are looked up here
                        // too, so that they are closed while the slot list is shown.
                        SP_Game.HUDManager.GetWindow("NewValidText", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Close();
                        }

                        SP_Game.HUDManager.GetWindow("NewValidBack", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Close();
                        }

                        SP_Game.HUDManager.GetWindow("NewValidOK", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Close();
                        }
                    }
                    break;
                // Top-level mode menu. It has six entries, seven when boss rush is unlocked. The
                // entry whose Mode equals _mode is drawn black and receives the selection sprite;
                // every other entry is drawn white.
                case Splash_State.ModeChoice:
                    {
                        // Affichage du menu Story
                        hud_select.Visible = true;

                        HUD_Sprite myWindowParam = null;
                        SP_Game.HUDManager.GetWindow("MainMenu", ref myWindowParam);
                        // The same MainMenu window serves as the title for several states, so its
                        // text is reset on each frame to the caption of the current menu.
                        myWindowParam.SetText(Strings.MainMenu);

                        // Whether the window is shown by Open or by setting Visible depends on
                        // whether it already reports visible. This if/else form repeats for every
                        // entry in this menu.
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }
                        else
                        {
                            myWindowParam.Visible = true;
                        }

                        SP_Game.HUDManager.GetWindow("Arcade", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }
                        else
                        {
                            myWindowParam.Visible = true;
                        }
                        // Highlight rule used throughout the file: the selected entry has black
                        // text and the others white. With _mode == Mode.Arcade, Arcade is black
                        // while Story, Help, Options, QuitGame and LeaderboardsMode stay white.
                        myWindowParam.TextColor = (_mode == Mode.Arcade) ? Color.Black : Color.White;
                        // The hud_select null checks here come after hud_select.Visible was
                        // already set, so in practice they only gate on whether this entry is the
                        // selected one.
                        if (hud_select != null && _mode == Mode.Arcade)
                        {
                            SetSelectSpritePos(myWindowParam);
                        }

                        SP_Game.HUDManager.GetWindow("Story", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }
                        else
                        {
                            myWindowParam.Visible = true;
                        }

                        myWindowParam.TextColor = (_mode == Mode.Story) ? Color.Black : Color.White;
                        if (hud_select != null && _mode == Mode.Story)
                        {
                            SetSelectSpritePos(myWindowParam);
                        }

                        SP_Game.HUDManager.GetWindow("Help", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }
                        else
                        {
                            myWindowParam.Visible = true;
                        }
                        myWindowParam.TextColor = (_mode == Mode.Help) ? Color.Black : Color.White;
                        if (hud_select != null && _mode == Mode.Help)
                        {
                            SetSelectSpritePos(myWindowParam);
                        }

                        SP_Game.HUDManager.GetWindow("Options", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }
                        else
                        {
                            myWindowParam.Visible = true;
                        }
                        myWindowParam.TextColor = (_mode == Mode.Options) ? Color.Black : Color.White;
                        if (hud_select != null && _mode == Mode.Options)
                        {
                            SetSelectSpritePos(myWindowParam);
                        }

                        SP_Game.HUDManager.GetWindow("QuitGame", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }
                        else
                        {
                            myWindowParam.Visible = true;
                        }
                        myWindowParam.TextColor = (_mode == Mode.QuitGame) ? Color.Black : Color.White;
                        if (hud_select != null && _mode == Mode.QuitGame)
                        {
                            SetSelectSpritePos(myWindowParam);
                        }

                        SP_Game.HUDManager.GetWindow("LeaderboardsMode", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }
                        else
                        {
                            myWindowParam.Visible = true;
                        }
                        myWindowParam.TextColor = (_mode == Mode.Leaderboards) ? Color.Black : Color.White;
                        if (hud_select != null && _mode == Mode.Leaderboards)
                        {
                            SetSelectSpritePos(myWindowParam);
                        }

                        // The BossRushMode entry is looked up and shown only once
                        // ArcadeDatas.BossRushUnlocked is true; before that the entry is not
                        // touched at all.
                        if (GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked)
                        {
                            SP_Game.HUDManager.GetWindow("BossRushMode", ref myWindowParam);
                            if (!myWindowParam.Visible)
                            {
                                myWindowParam.Open();
                            }
                            else
                            {
                                myWindowParam.Visible = true;
                            }
                            myWindowParam.TextColor = (_mode == Mode.BossRush) ? Color.Black : Color.White;
                            if (hud_select != null && _mode == Mode.BossRush)
                            {
                                SetSelectSpritePos(myWindowParam);
                            }
                        }
                    }
                    break;
                // Choice between starting a new story and continuing. The selection sprite is
                // shown only for controller-style input; with mouse and keyboard control it stays
                // hidden, as set above.
                case Splash_State.NewLoad:
                    {
                        // Affichage du menu New Load


                        if (!SP_Game.CustomInputManager.IsMouseKeyboardControl())
                        {
                            hud_select.Visible = true;
                        }

                        HUD_Sprite myWindowParam = null;
                        SP_Game.HUDManager.GetWindow("MainMenu", ref myWindowParam);
                        myWindowParam.SetText(Strings.StoryMode_Cap);

                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Visible = true;
                        }


                        SP_Game.HUDManager.GetWindow("NewGame", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }

                        // _new_game picks the highlight: true highlights NewGame, false highlights
                        // Continue. Exactly one of the two is black and holds the selection
                        // sprite.
                        myWindowParam.TextColor = (_new_game) ? Color.Black : Color.White;
                        if (hud_select != null && _new_game)
                        {
                            SetSelectSpritePos(myWindowParam);
                        }

                        SP_Game.HUDManager.GetWindow("Continue", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }

                        myWindowParam.TextColor = (!_new_game) ? Color.Black : Color.White;
                        if (hud_select != null && !_new_game)
                        {
                            SetSelectSpritePos(myWindowParam);
                        }
                    }
                    break;
                // Confirmation step before a new game. Back is always the highlighted entry here,
                // colored black and holding the selection sprite, while the text and OK are white.
                case Splash_State.NewValid:
                    {
                        // Affichage du menu New Valid

                        if (!SP_Game.CustomInputManager.IsMouseKeyboardControl())
                        {
                            hud_select.Visible = true;
                        }
                        HUD_Sprite myWindowParam = null;
                        SP_Game.HUDManager.GetWindow("MainMenu", ref myWindowParam);
                        myWindowParam.SetText(Strings.StoryMode_Cap);

                        if (myWindowParam.Visible)
                        {
                            myWindowParam.Visible = true;
                        }






                        // NewValidText, NewValidBack and NewValidOK are opened here and closed in
                        // the SlotSelect branch, so their visibility follows these two states.
                        SP_Game.HUDManager.GetWindow("NewValidText", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }
                        myWindowParam.TextColor = Color.White;

                        SP_Game.HUDManager.GetWindow("NewValidBack", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }
                        myWindowParam.TextColor = Color.Black;
                        if (hud_select != null)
                        {
                            SetSelectSpritePos(myWindowParam);
                        }

                        SP_Game.HUDManager.GetWindow("NewValidOK", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }
                        myWindowParam.TextColor = Color.White;
                    }
                    break;
                // Single-entry menu: only NewGame is shown. It is always highlighted, so the
                // selection sprite sits on it whenever it is visible.
                case Splash_State.New:
                    {
                        // Affichage du menu New

                        if (!SP_Game.CustomInputManager.IsMouseKeyboardControl())
                        {
                            hud_select.Visible = true;
                        }

                        HUD_Sprite myWindowParam = null;
                        SP_Game.HUDManager.GetWindow("MainMenu", ref myWindowParam);
                        myWindowParam.SetText(Strings.StoryMode_Cap);

                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Visible = true;
                        }

                        SP_Game.HUDManager.GetWindow("NewGame", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }

                        myWindowParam.TextColor = Color.Black;
                        if (hud_select != null)
                        {
                            SetSelectSpritePos(myWindowParam);
                        }
                    }
                    break;
                // Difficulty picker: the title text changes to the difficulty caption, and the
                // four mode entries open with the current _difficulty_mode highlighted.
                case Splash_State.Difficulty:
                    {
                        // Affichage du menu Difficulty

                        HUD_Sprite myWindowParam = null;
                        SP_Game.HUDManager.GetWindow("MainMenu", ref myWindowParam);
                        myWindowParam.SetText(Strings.Difficulty_Title);

                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Visible = true;
                        }

                        hud_select.Visible = true;

                        // All four description windows are hidden before the switch below shows
                        // one of them. This order ensures that only the description of the current
                        // difficulty stays visible after the highlight moves.
                        SP_Game.HUDManager.GetWindow("EasyModeDesc", ref myWindowParam);
                        myWindowParam.Visible = false;

                        SP_Game.HUDManager.GetWindow("NormalModeDesc", ref myWindowParam);
                        myWindowParam.Visible = false;

                        SP_Game.HUDManager.GetWindow("HardModeDesc", ref myWindowParam);
                        myWindowParam.Visible = false;

                        SP_Game.HUDManager.GetWindow("HardcoreModeDesc", ref myWindowParam);
                        myWindowParam.Visible = false;


                        SP_Game.HUDManager.GetWindow("EasyMode", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }

                        // Each difficulty entry uses the same black/white rule against
                        // _difficulty_mode. For example, with Difficulty.Hard, HardMode is black
                        // and gets the selection sprite while EasyMode, NormalMode and
                        // HardcoreMode stay white.
                        myWindowParam.TextColor = (_difficulty_mode == Difficulty.Easy) ? Color.Black : Color.White;
                        if (hud_select != null && _difficulty_mode == Difficulty.Easy)
                        {
                            SetSelectSpritePos(myWindowParam);
                        }

                        SP_Game.HUDManager.GetWindow("NormalMode", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }

                        myWindowParam.TextColor = (_difficulty_mode == Difficulty.Normal) ? Color.Black : Color.White;
                        if (hud_select != null && _difficulty_mode == Difficulty.Normal)
                        {
                            SetSelectSpritePos(myWindowParam);
                        }

                        SP_Game.HUDManager.GetWindow("HardMode", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }

                        myWindowParam.TextColor = (_difficulty_mode == Difficulty.Hard) ? Color.Black : Color.White;
                        if (hud_select != null && _difficulty_mode == Difficulty.Hard)
                        {
                            SetSelectSpritePos(myWindowParam);
                        }

                        SP_Game.HUDManager.GetWindow("HardcoreMode", ref myWindowParam);
                        if (!myWindowParam.Visible)
                        {
                            myWindowParam.Open();
                        }

                        myWindowParam.TextColor = (_difficulty_mode == Difficulty.Hardcore) ? Color.Black : Color.White;
                        if (hud_select != null && _difficulty_mode == Difficulty.Hardcore)
                        {
                            SetSelectSpritePos(myWindowParam);
                        }

                        // The switch only selects which description window to fetch; the single
                        // Visible assignment after it then shows that one window.
                        switch (_difficulty_mode)
                        {
                            case Difficulty.Easy:
                                SP_Game.HUDManager.GetWindow("EasyModeDesc", ref myWindowParam);
                                break;
                            case Difficulty.Normal:
                                SP_Game.HUDManager.GetWindow("NormalModeDesc", ref myWindowParam);
                                break;
                            case Difficulty.Hard:
                                SP_Game.HUDManager.GetWindow("HardModeDesc", ref myWindowParam);
                                break;
                            case Difficulty.Hardcore:
                                SP_Game.HUDManager.GetWindow("HardcoreModeDesc", ref myWindowParam);
                                break;
                        }
                        myWindowParam.Visible = true;
                    }
                    break;
                // Arcade stage picker. It enables the bloom effect, closes the main-menu windows,
                // lays out the stage rooms with the current one marked, and shows the best score
                // for the chosen room together with the rotated hexagon selector.
                case Splash_State.ArcadeChoice:
                    {
                        // The arguments 6f, 0.75f and 0.75f are passed to ActiveOnlyBloomEffect as
                        // given; the call runs on every frame that the state is ArcadeChoice.
                        RenderManager.Instance.ActiveOnlyBloomEffect(true, 6f, 0.75f, 0.75f);

                        // Affichage du menu Arcade
                        SP_Game.HUDManager.GetWindow("PressStart", ref main_menu);
                        // main_menu is reused here as a scratch reference for several unrelated
                        // windows, first PressStart and then MainMenu, so each Close applies to
                        // the window fetched just before it.
                        main_menu.Close();

                        SP_Game.HUDManager.GetWindow("MainMenu", ref main_menu);
                        main_menu.Close();

                        HUD_Sprite story = null;
                        SP_Game.HUDManager.GetWindow("Story", ref story);
                        story.Close();

                        HUD_Sprite arcade = null;
                        SP_Game.HUDManager.GetWindow("Arcade", ref arcade);
                        arcade.Close();

                        HUD_Sprite leaderboards = null;
                        SP_Game.HUDManager.GetWindow("LeaderboardsMode", ref leaderboards);
                        leaderboards.Close();

                        HUD_Sprite quit_game = null;
                        SP_Game.HUDManager.GetWindow("QuitGame", ref quit_game);
                        quit_game.Close();

                        HUD_Sprite options = null;
                        SP_Game.HUDManager.GetWindow("Options", ref options);
                        options.Close();

                        HUD_Sprite help = null;
                        SP_Game.HUDManager.GetWindow("Help", ref help);
                        help.Close();

                        // BossRushMode is only closed when it is unlocked, which matches the
                        // ModeChoice branch that only shows it in that case.
                        if (GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked)
                        {
                            HUD_Sprite boss_rush = null;
                            SP_Game.HUDManager.GetWindow("BossRushMode", ref boss_rush);
                            boss_rush.Close();
                        }
                        hud_select.Visible = false;


                        HUD_Sprite main_menu2 = null;
                        SP_Game.HUDManager.GetWindow("MainMenu", ref main_menu2);
                        main_menu2.Close();

                        HUD_Sprite press_start2 = null;
                        // The window named "Y" is made visible by setting Visible directly rather
                        // than by calling Open.
                        SP_Game.HUDManager.GetWindow("Y", ref press_start2);
                        press_start2.Visible = true;




                        // Clearing main_menu before the stage loop keeps it from pointing at a
                        // window from the block above before it is reused for ArcadeStroke and
                        // Score.
                        main_menu = null;
                        HUD_Sprite stage = null;
                        HUD_Sprite stage_rank = null;
                        byte i;
                        // A byte counter covers the stage rooms Stage0Room to Stage6Room. Missing
                        // room windows are skipped by the null check, and so are their rank
                        // windows, which are only looked up for rooms that exist.
                        for (i = 0; i < 7; i++)
                        {
                            // Affichage des stages
                            stage = null;

                            SP_Game.HUDManager.GetWindow("Stage" + i + "Room", ref stage);
                            if (stage != null)
                            {
                                if (!stage.Visible)
                                {
                                    stage.Open();
                                }
                                // The room whose index equals _current_arcade_level is set to
                                // scale 1 and saturation 0. Other rooms with i above 0 only get
                                // scale 1, and Stage0Room keeps its scale unless it is the current
                                // room.
                                if (i == _current_arcade_level)
                                {
                                    stage.Scale = new Vector2(1f);
                                    stage.Saturation = 0;
                                }
                                else if (i > 0)
                                {
                                    stage.Scale = new Vector2(1f);
                                }

                                stage_rank = null;
                                SP_Game.HUDManager.GetWindow("Stage" + i + "RoomRank", ref stage_rank);
                                if (stage_rank != null)
                                {
                                    stage_rank.Visible = true;
                                    // Each rank badge is shown at 0.6 scale. Only the current
                                    // room's badge has its saturation set to 0, which matches the
                                    // treatment of its room window above.
                                    stage_rank.Scale = new Vector2(0.6f);
                                    if (i == _current_arcade_level)
                                    {
                                        stage_rank.Saturation = 0;
                                    }
                                }
                            }
                        }


                        // ArcadeStroke is given the current room window as its parent, so it is
                        // attached to whichever room _current_arcade_level names and moves with it
                        // when the level changes.
                        SP_Game.HUDManager.GetWindow("ArcadeStroke", ref main_menu);
                        HUD_Sprite stage_choice = null;
                        SP_Game.HUDManager.GetWindow("Stage" + _current_arcade_level + "Room", ref stage_choice);
                        main_menu.ParentWindow = stage_choice;
                        if (!main_menu.Visible)
                        {
                            main_menu.Open();
                        }

                        // From here main_menu holds the Score window, and the rest of this block
                        // sets its text.
                        SP_Game.HUDManager.GetWindow("Score", ref main_menu);
                        if (!main_menu.Visible)
                        {
                            main_menu.Open();
                        }
                        // Level 0 skips the score, room title and hexagon updates. Levels 1 and up
                        // read ArcadeScores at index level minus one, so level 1 reads entry 0 and
                        // level 6 reads entry 5.
                        if (_current_arcade_level > 0)
                        {
                            int value = 0;
                            if (GlobalDatas.Instance.ArcadeDatas.ArcadeScores != null)
                            {
                                // Only the first entry of the Score array is read, and only when
                                // ArcadeScores is not null; otherwise value stays 0 and the text
                                // falls to "-".
                                value = GlobalDatas.Instance.ArcadeDatas.ArcadeScores[_current_arcade_level - 1].Score[0];
                            }
                            //ok si pas value pas unlock
                            if (value > 0)
                            {
                                // A positive best score is formatted by ScorePrettyPrint; a score
                                // of 0 or less shows "-" instead.
                                main_menu.ScorePrettyPrint(GlobalDatas.Instance.ArcadeDatas.ArcadeScores[_current_arcade_level - 1].Score[0]);
                            }
                            else
                            {
                                main_menu.SetText("-");
                            }


                            HUD_Sprite stage0_room = null;
                            SP_Game.HUDManager.GetWindow("Stage0Room", ref stage0_room);
                            // Stage0Room is used as the room title, with the localized room label
                            // followed by the level number, so level 3 gives the label followed by
                            // 3.
                            stage0_room.SetText(Strings.Leaderboards_Room + _current_arcade_level);

                            HUD_Sprite hexaC = null;
                            SP_Game.HUDManager.GetWindow("HexaSelect", ref hexaC);
                            if (!hexaC.Visible)
                            {
                                hexaC.Open();
                            }

                            // The hexagon turns by 60 degrees per level: PI/3 - (level - 1) *
                            // PI/3. Level 1 gives PI/3 (60 degrees), level 2 gives 0, and level 4
                            // gives -2PI/3 (-120 degrees), so levels 1 to 6 cover six 60-degree
                            // steps.
                            hexaC.DrawableBatch.RotationZ = (float)(System.Math.PI / 3) - ((_current_arcade_level - 1) * (float)System.Math.PI / 3);
                        }
                    }
                    break;
                // Options root menu: the main title is closed, the Options2 window opens, and the
                // entry that matches _option_selection is highlighted.
                case Splash_State.Options:

                    hud_select.Visible = true;


                    // This branch and the three option sub-menus below close MainMenu on each
                    // frame and use their own title window instead.
                    SP_Game.HUDManager.GetWindow("MainMenu", ref main_menu);
                    main_menu.Close();

                    HUD_Sprite options_tool = null;
                    SP_Game.HUDManager.GetWindow("Options2", ref options_tool);
                    if (!options_tool.Visible)
                    {
                        options_tool.Open();
                    }

                    HUD_Sprite optionsSound = null;
                    SP_Game.HUDManager.GetWindow("OptionSounds", ref optionsSound);
                    if (!optionsSound.Visible)
                    {
                        optionsSound.Open();
                    }
                    optionsSound.TextColor = (_option_selection == OptionSelection.Sounds) ? Color.Black : Color.White;
                    if (hud_select != null && _option_selection == OptionSelection.Sounds)
                    {
                        SetSelectSpritePos(optionsSound);
                    }


                    HUD_Sprite optionsGraphics = null;
                    SP_Game.HUDManager.GetWindow("OptionGraphics", ref optionsGraphics);
                    if (!optionsGraphics.Visible)
                    {
                        optionsGraphics.Open();
                    }
                    optionsGraphics.TextColor = (_option_selection == OptionSelection.Graphics) ? Color.Black : Color.White;
                    if (hud_select != null && _option_selection == OptionSelection.Graphics)
                    {
                        SetSelectSpritePos(optionsGraphics);
                    }

                    HUD_Sprite optionsParameters = null;
                    SP_Game.HUDManager.GetWindow("OptionParameters", ref optionsParameters);
                    if (!optionsParameters.Visible)
                    {
                        optionsParameters.Open();
                    }
                    optionsParameters.TextColor = (_option_selection == OptionSelection.Parameters) ? Color.Black : Color.White;
                    if (hud_select != null && _option_selection == OptionSelection.Parameters)
                    {
                        SetSelectSpritePos(optionsParameters);
                    }

                    // The Controls entry is shown only under mouse and keyboard control; with
                    // other input it is not opened here, so the list has three entries instead of
                    // four.
                    if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                    {
                        HUD_Sprite optionsControls = null;
                        SP_Game.HUDManager.GetWindow("OptionControls", ref optionsControls);
                        if (!optionsControls.Visible)
                        {
                            optionsControls.Open();
                        }
                        optionsControls.TextColor = (_option_selection == OptionSelection.Controls) ? Color.Black : Color.White;
                        if (hud_select != null && _option_selection == OptionSelection.Controls)
                        {
                            SetSelectSpritePos(optionsControls);
                        }
                    }
                    break;
                // Parameters sub-menu. It shows a mouse sensitivity slider under mouse and
                // keyboard control and a vibration toggle otherwise, plus the language entry.
                // _set_language decides whether the language entry or the other entry is
                // highlighted.
                case Splash_State.OptionParameter:
                    if (hud_select != null)
                    {
                        hud_select.Visible = true;
                    }

                    SP_Game.HUDManager.GetWindow("MainMenu", ref main_menu);
                    main_menu.Close();

                    HUD_Sprite parameter_menu = null;
                    SP_Game.HUDManager.GetWindow("OptionParameterMenu", ref parameter_menu);
                    if (!parameter_menu.Visible)
                    {
                        parameter_menu.Open();
                    }

                    // The slider parts are the fill and empty bars, the Plus and Moins buttons,
                    // and the text line; all of them open only for mouse and keyboard control.
                    if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                    {
                        HUD_Sprite fillQuad = null;
                        SP_Game.HUDManager.GetWindow("MouseSensitivityFill", ref fillQuad);
                        if (!fillQuad.Visible)
                        {
                            fillQuad.Open();
                        }
                        HUD_Sprite emptyQuad = null;
                        SP_Game.HUDManager.GetWindow("MouseSensitivityEmpty", ref emptyQuad);
                        if (!emptyQuad.Visible)
                        {
                            emptyQuad.Open();
                        }
                        HUD_Sprite plus = null;
                        SP_Game.HUDManager.GetWindow("Plus", ref plus);
                        if (!plus.Visible)
                        {
                            plus.Open();
                        }
                        HUD_Sprite minus = null;
                        SP_Game.HUDManager.GetWindow("Moins", ref minus);
                        if (!minus.Visible)
                        {
                            minus.Open();
                        }
                        HUD_Sprite ms = null;
                        SP_Game.HUDManager.GetWindow("OptionMouseSensitivity", ref ms);
                        if (!ms.Visible)
                        {
                            ms.Open();
                        }
                        // The shown sensitivity is half the stored MouseSensitivity value, so a
                        // stored 10 is displayed as 5.
                        ms.SetText(Strings.OptionMouseSensitivity + " : " + GlobalDatas.Instance.OptionsDatas.MouseSensitivity / 2);
                        // The colors are reversed against the language entry: when _set_language
                        // is false this line is black and holds the selection sprite, and when it
                        // is true the language entry gets them.
                        ms.TextColor = _set_language ? Color.White : Color.Black;
                        if (hud_select != null && !_set_language)
                        {
                            SetSelectSpritePos(ms);
                        }
                    }
                    else
                    {
                        HUD_Sprite vibration = null;
                        SP_Game.HUDManager.GetWindow("OptionVibration", ref vibration);
                        if (!vibration.Visible)
                        {
                            vibration.Open();
                        }
                        // The vibration label shows the localized On or Off text according to
                        // OptionsDatas.Vibration, separated from the label by three spaces.
                        if (GlobalDatas.Instance.OptionsDatas.Vibration)
                        {
                            vibration.SetText(Strings.OptionVibration + "   " + Strings.OptionOn);
                        }
                        else
                        {
                            vibration.SetText(Strings.OptionVibration + "   " + Strings.OptionOff);
                        }
                        vibration.TextColor = _set_language ? Color.White : Color.Black;
                        if (hud_select != null && !_set_language)
                        {
                            SetSelectSpritePos(vibration);
                        }
                    }

                    HUD_Sprite language = null;
                    SP_Game.HUDManager.GetWindow("OptionLanguage", ref language);
                    if (!language.Visible)
                    {
                        language.Open();
                    }
                    // The language name comes from CultureInfo.CreateSpecificCulture on the stored
                    // culture name, and NativeName then gives that culture's own name for itself;
                    // for example "fr-FR" displays as "français (France)". CreateSpecificCulture
                    // throws for a name it does not recognize.
                    language.SetText(Strings.Options_Language + "  " + CultureInfo.CreateSpecificCulture(GlobalDatas.Instance.OptionsDatas.Language).NativeName);
                    language.TextColor = _set_language ? Color.Black : Color.White;
                    if (hud_select != null && _set_language)
                    {
                        SetSelectSpritePos(language);
                    }

                    break;
                // Sound sub-menu with two lines, music and SFX. Each line's text includes its
                // current volume, and _set_music_volume picks which of the two is highlighted.
                case Splash_State.OptionSound:
                    hud_select.Visible = true;

                    SP_Game.HUDManager.GetWindow("MainMenu", ref main_menu);
                    main_menu.Close();

                    HUD_Sprite sound_menu = null;
                    SP_Game.HUDManager.GetWindow("OptionSoundMenu", ref sound_menu);
                    if (!sound_menu.Visible)
                    {
                        sound_menu.Open();
                    }

                    HUD_Sprite music_title = null;
                    SP_Game.HUDManager.GetWindow("OptionSoundMusic", ref music_title);
                    // The volume numbers are written straight into the text on every frame, so a
                    // volume change elsewhere shows up on the next update without any extra
                    // refresh.
                    music_title.SetText(Strings.OptionSoundMusic + "   " + GlobalDatas.Instance.OptionsDatas.MusicVolume);
                    if (!music_title.Visible)
                    {
                        music_title.Open();
                    }
                    music_title.TextColor = _set_music_volume ? Color.Black : Color.White;
                    if (hud_select != null && _set_music_volume)
                    {
                        SetSelectSpritePos(music_title);
                    }

                    HUD_Sprite sfx_title = null;
                    SP_Game.HUDManager.GetWindow("OptionSoundSFX", ref sfx_title);
                    sfx_title.SetText(Strings.OptionSoundSFX + "   " + GlobalDatas.Instance.OptionsDatas.SFXVolume);
                    if (!sfx_title.Visible)
                    {
                        sfx_title.Open();
                    }
                    // The SFX line uses the opposite colors of the music line: when
                    // _set_music_volume is false, SFX is black and holds the selection sprite.
                    sfx_title.TextColor = _set_music_volume ? Color.White : Color.Black;
                    if (hud_select != null && !_set_music_volume)
                    {
                        SetSelectSpritePos(sfx_title);
                    }
                    break;

                // Graphics sub-menu with six lines: brightness, contrast, fullscreen, textures,
                // shadows and anti-aliasing. The line matching _option_graphics is highlighted.
                case Splash_State.OptionGraphic:
                    hud_select.Visible = true;

                    SP_Game.HUDManager.GetWindow("MainMenu", ref main_menu);
                    main_menu.Close();

                    HUD_Sprite graphic_menu = null;
                    SP_Game.HUDManager.GetWindow("OptionGraphicMenu", ref graphic_menu);
                    if (!graphic_menu.Visible)
                    {
                        graphic_menu.Open();
                    }

                    HUD_Sprite brightness = null;
                    SP_Game.HUDManager.GetWindow("OptionGraphicBrightness", ref brightness);
                    if (!brightness.Visible)
                    {
                        brightness.Open();
                    }
                    // Brightness is shown as a percentage of 255, so a stored 255 shows 100, 0
                    // shows 0, and 128 shows about 50. Contrast below uses the same scaling.
                    brightness.SetText(Strings.OptionGraphicBrightness + "   " + SP_Game.Brightness * 100 / 255);
                    brightness.TextColor = (_option_graphics == OptionGraphics.Brightness) ? Color.Black : Color.White;
                    if (hud_select != null && _option_graphics == OptionGraphics.Brightness)
                    {
                        SetSelectSpritePos(brightness);
                    }

                    HUD_Sprite contrast = null;
                    SP_Game.HUDManager.GetWindow("OptionGraphicContrast", ref contrast);
                    if (!contrast.Visible)
                    {
                        contrast.Open();
                    }
                    contrast.SetText(Strings.OptionGraphicContrast + "   " + SP_Game.Contrast * 100 / 255);
                    contrast.TextColor = (_option_graphics == OptionGraphics.Contrast) ? Color.Black : Color.White;
                    if (hud_select != null && _option_graphics == OptionGraphics.Contrast)
                    {
                        SetSelectSpritePos(contrast);
                    }

                    HUD_Sprite fullscreen = null;
                    SP_Game.HUDManager.GetWindow("OptionGraphicFullscreen", ref fullscreen);
                    if (!fullscreen.Visible)
                    {
                        fullscreen.Open();
                    }

                    // Fullscreen text follows the live FlatRedBall graphics option rather than a
                    // saved setting, so it shows the current window mode.
                    if (FlatRedBall.FlatRedBallServices.GraphicsOptions.IsFullScreen)
                    {
                        fullscreen.SetText(Strings.OptionGraphicFullscreen + "   " + Strings.OptionOn);
                    }
                    else
                    {
                        fullscreen.SetText(Strings.OptionGraphicFullscreen + "   " + Strings.OptionOff);
                    }
                    fullscreen.TextColor = (_option_graphics == OptionGraphics.Fullscreen) ? Color.Black : Color.White;
                    if (hud_select != null && _option_graphics == OptionGraphics.Fullscreen)
                    {
                        SetSelectSpritePos(fullscreen);
                    }

                    HUD_Sprite texture_quality = null;
                    SP_Game.HUDManager.GetWindow("OptionGraphicTextures", ref texture_quality);
                    if (!texture_quality.Visible)
                    {
                        texture_quality.Open();
                    }
                    // TextureQuality is a bool: true shows the High label and false shows the
                    // Middle label.
                    if (GlobalDatas.Instance.OptionsDatas.TextureQuality)
                    {
                        texture_quality.SetText(Strings.OptionGraphicTextures + "   " + Strings.OptionGraphicHigh);
                    }
                    else
                    {
                        texture_quality.SetText(Strings.OptionGraphicTextures + "   " + Strings.OptionGraphicMiddle);
                    }
                    texture_quality.TextColor = (_option_graphics == OptionGraphics.Textures) ? Color.Black : Color.White;
                    if (hud_select != null && _option_graphics == OptionGraphics.Textures)
                    {
                        SetSelectSpritePos(texture_quality);
                    }

                    HUD_Sprite shadow_quality = null;
                    SP_Game.HUDManager.GetWindow("OptionGraphicShadows", ref shadow_quality);
                    if (!shadow_quality.Visible)
                    {
                        shadow_quality.Open();
                    }
                    // ShadowQuality maps 0 to Middle, 1 to High, and any other value to Low.
                    if (GlobalDatas.Instance.OptionsDatas.ShadowQuality == 0)
                    {
                        shadow_quality.SetText(Strings.OptionGraphicShadows + "   " + Strings.OptionGraphicMiddle);
                    }
                    else if (GlobalDatas.Instance.OptionsDatas.ShadowQuality == 1)
                    {
                        shadow_quality.SetText(Strings.OptionGraphicShadows + "   " + Strings.OptionGraphicHigh);
                    }
                    else
                    {
                        shadow_quality.SetText(Strings.OptionGraphicShadows + "   " + Strings.OptionGraphicLow);
                    }
                    shadow_quality.TextColor = (_option_graphics == OptionGraphics.Shadows) ? Color.Black : Color.White;
                    if (hud_select != null && _option_graphics == OptionGraphics.Shadows)
                    {
                        SetSelectSpritePos(shadow_quality);
                    }

                    HUD_Sprite AA_quality = null;
                    SP_Game.HUDManager.GetWindow("OptionGraphicAA", ref AA_quality);
                    if (!AA_quality.Visible)
                    {
                        AA_quality.Open();
                    }
                    // AAQuality is a bool shown as the localized On or Off text.
                    if (GlobalDatas.Instance.OptionsDatas.AAQuality)
                    {
                        AA_quality.SetText(Strings.OptionGraphicAA + "   " + Strings.OptionOn);
                    }
                    else
                    {
                        AA_quality.SetText(Strings.OptionGraphicAA + "   " + Strings.OptionOff);
                    }
                    AA_quality.TextColor = (_option_graphics == OptionGraphics.AA) ? Color.Black : Color.White;
                    if (hud_select != null && _option_graphics == OptionGraphics.AA)
                    {
                        SetSelectSpritePos(AA_quality);
                    }
                    break;
            }

            // Windows are opened, shown and reparented above, so the sprite list is sorted by Z
            // once at the end of each update and the frame draws in depth order.
            RenderManager.Instance.ReOrderSpriteListByZ();
        }

        /// <summary>
        /// Starts a new story run at the chosen difficulty. It resets the run and checkpoint data,
        /// sets the first stage and the NoobRoom game mode, adds extra lives for the easier
        /// difficulties, and then moves to LoadingScreen with MazeScreen's intro and music flags
        /// turned on.
        /// </summary>
        public void LaunchGame()
        {
            // Vignetting is forced off before leaving the splash screen.
            RenderManager.Instance.ForceVigneting(false);
            //reset stuff d'abord
            GlobalDatas.Instance.CurrentDatas.Reset();
            // Current and checkpoint data are reset before any value is set below, so that those
            // values, including the extra lives, are not cleared by the reset.
            GlobalDatas.Instance.CheckpointDatas.Reset();

            // A new run always starts on Stage1Screen in NoobRoom mode, with the room name
            // "NoobRoom".
            GlobalDatas.Instance.CurrentStage = "Stage1Screen";
            GlobalDatas.Instance.NextGameMode = GameMode.NoobRoom;
            GlobalDatas.Instance.NextRoom = "NoobRoom";
            // The difficulty chosen in the menu is copied into the run data, so the game keeps it
            // after the splash screen is gone.
            GlobalDatas.Instance.CurrentDatas.Difficulty = _difficulty_mode;

            //set les lives si easy ou normal
            if (_difficulty_mode == Difficulty.Easy)
            {
                // Easy adds 2 to both MaxLives and NbLives and Normal adds 1; Hard and Hardcore
                // keep the values left by Reset. Raising both fields together keeps the player
                // starting with full lives; if Reset left 3, Easy would start at 5 of 5.
                GlobalDatas.Instance.CurrentDatas.MaxLives += 2;
                GlobalDatas.Instance.CurrentDatas.NbLives += 2;
            }
            else if (_difficulty_mode == Difficulty.Normal)
            {
                GlobalDatas.Instance.CurrentDatas.MaxLives += 1;
                GlobalDatas.Instance.CurrentDatas.NbLives += 1;
            }

            // MoveToScreen is given the full type name of LoadingScreen, and ScreenToLoad is then
            // built from the namespace prefix plus the name that GetGameModeName returns for
            // NoobRoom.
            MoveToScreen(typeof(LoadingScreen).FullName);
            LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
            // These static flags are set for the next screens: MazeScreen shows its intro and
            // starts music, and ItemChoiceScreen is told that this is not arcade mode.
            MazeScreen.INTRO_ENABLED = true;
            MazeScreen.START_MUSIC = true;
            ItemChoiceScreen.ARCADE_MODE = false;

            // Rooms for Stage1Screen are preloaded during the hand-off to LoadingScreen.
            MazeScreen.PreloadRooms("Stage1Screen");

        }
        /// <summary>
        /// Resumes the story run from the quick save. It loads the story save, sets Maze as the
        /// next game mode, and targets the stage recorded in the current slot's quick save through
        /// LoadingScreen.
        /// </summary>
        public void ContinueGame()
        {
            // LoadStorySave runs first because the code below reads CurrentSaveIndex and the
            // slot's QuickSave, which the load fills in.
            IxnoVik.GlobalDataClasses.GlobalDatas.Instance.LoadStorySave(0);

            RenderManager.Instance.ForceVigneting(false);

            GlobalDatas.Instance.NextGameMode = GameMode.Maze;

            // The screen to load is the namespace prefix plus the quick save's CurrentStage
            // string, so a saved "Stage1Screen" resolves to IxnoVik.Screens.Stage1Screen.
            LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.Instance.CompleteDatas.StorySaves[GlobalDatas.Instance.CurrentSaveIndex].QuickSave.CurrentStage;
            
            // Unlike LaunchGame, the move is made through ScreenManager.CurrentScreen instead of
            // this instance.
            ScreenManager.CurrentScreen.MoveToScreen(typeof(LoadingScreen).FullName);

            MazeScreen.START_MUSIC = true;
            // CheckpointValid is set to true so that the resumed run is marked as having a valid
            // checkpoint, while START_MUSIC makes MazeScreen start its music.
            GlobalDatas.Instance.CheckpointValid = true;

        }
	}
}
