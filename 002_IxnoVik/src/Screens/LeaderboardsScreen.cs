/*
 * Shows a paged leaderboard screen of NB_RANKS_DISPLAYED rows, each with a rank, a name, a build
 * of up to seven icons and a score, drawn over two scrolling 3D grid models. Rows come either from
 * the local arcade scores in GlobalDatas or, when online, from CommunityExpress leaderboards whose
 * asynchronous callbacks call RefreshRankLine, ClearRankLine and UpdateHUD. A plain HTTP path
 * (WebPost, WebGet, ReadScores) fills the same rows from a text reply. Most state is static so
 * that those callbacks, which have no screen instance, can reach it; _current_first_index,
 * _list_end, _waiting_for_response and _switch_to_offline are how request code and the per-frame
 * CustomActivity loop talk to each other. Every refresh finds HUD windows by name, so LoadHUD must
 * have run first. The static SendSteamScore path uploads a run's score and then, through a chain
 * of callbacks, sums the player's six arcade room entries into the global arcade leaderboard.
 */
namespace IxnoVik.Screens
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using FlatRedBall;
    using FlatRedBall.Math;
    using FlatRedBall.Input;
    using FlatRedBall.Instructions;
    using NorroLor;
    using DraleTor;
    
    // For Custom Screen Code
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

using System.Collections.Generic;
using System.Linq;


using IxnoVik.GlobalDataClasses;
using IxnoVik.GraphicEngine;
using IxnoVik.Entities;
using IxnoVik.Entities.ItemManagement;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Entities.Shop;
using IxnoVik.HUD;
using IxnoVik.Locales;

using CommunityExpressNS;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;


    public class LeaderboardsScreen : Screen
    {
        public static readonly string ScreenName = typeof(LeaderboardsScreen).FullName;
        #region Custom Variables
        /// <summary>
        /// Base address for SendScore, which appends "/leaderboards" to it before posting.
        /// </summary>
        public static string SERVER_URL = "http://leaderboards.example/";
        /// <summary>
        /// Rows per page. It also sets the HUD row loops, the paging step and the length of the
        /// RankLine arrays, which hold one extra slot (NB_RANKS_DISPLAYED + 1) used only to tell
        /// whether another page exists.
        /// </summary>
        public static int NB_RANKS_DISPLAYED = 10;
        public static string PLAYER_NAME = Environment.UserName;

        private const int BUFFER_SIZE = 1024;

        /// <summary>
        /// Chooses between local and online loading in LoadDatas. CustomInitialize sets it from
        /// network availability, the switch button changes it, and NetworkCheck clears it when the
        /// network drops or a web callback fails.
        /// </summary>
        public static bool ONLINE_MODE = true;
        /// <summary>
        /// Seconds between the network availability polls in NetworkCheck.
        /// </summary>
        private static float NETWORK_CHECKOUT_TIME = 5f;

        /// <summary>
        /// Which list is shown: local (LB_Offline), the whole online board (LB_GlobalState) or
        /// friends only (LB_FriendState). Paging and the "my score" button work only in
        /// LB_GlobalState, and UpdateHUD shows the matching title.
        /// </summary>
        private static LeaderboardState _current_state = LeaderboardState.LB_GlobalState;
        /// <summary>
        /// The leaderboard mode shown. CustomInitialize does not reset it, so the screen reopens on
        /// the last mode unless other code sets this public field first.
        /// </summary>
        public static LeaderboardMode CurrentMode = LeaderboardMode.LB_ArcadeRoom1;
        /// <summary>
        /// Weapon and upgrade lists built in LoadHUD. The bytes of a row's build are indexes into
        /// these lists, so the order in which items are added decides which icon each byte shows.
        /// </summary>
        private static ShopLists _shop_lists;
        /// <summary>
        /// True when the last loaded page had an empty row, which means there is nothing after it.
        /// It hides PageDown and blocks the next-page input. It starts true so that PageDown stays
        /// hidden until a reply arrives.
        /// </summary>
        private static bool _list_end;
        /// <summary>
        /// Zero-based rank of the top row. Page moves change it in steps of NB_RANKS_DISPLAYED, and
        /// ReadSteamScores overwrites it with the lowest global rank it receives.
        /// </summary>
        private static int _current_first_index = 0;
        /// <summary>
        /// Set while an online request is in flight. UpdateInputs then only pumps CommunityExpress
        /// callbacks and ignores all input until a response callback clears it.
        /// </summary>
        private static bool _waiting_for_response = false;
        /// <summary>
        /// Set by the web callbacks when a request throws. The next NetworkCheck reads it and drops
        /// to local mode. It exists because those callbacks run outside the frame loop.
        /// </summary>
        private static bool _switch_to_offline = false;

        /// <summary>
        /// When true, CustomInitialize loads the audio content and starts the "Theme" sound.
        /// </summary>
        public static bool START_MUSIC = true;

        /// <summary>
        /// Two grid models drawn behind the HUD. LoadBackground creates them, UpdateBackground
        /// scrolls their textures and UnloadBackground removes them.
        /// </summary>
        private SPG_ModelDrawableBatch _background;
        private SPG_ModelDrawableBatch _background2;
        /// <summary>
        /// Running texture offsets for the two grids. They build up each frame and are never
        /// wrapped back to a range.
        /// </summary>
        private Vector2 _background_movement = Vector2.Zero;
        private Vector2 _background2_movement = Vector2.Zero;

        /// <summary>
        /// Countdown in seconds to the next availability poll in NetworkCheck.
        /// </summary>
        private float _network_check = 0f;

        #region Steam Leaderboards

        /// <summary>
        /// None of these leaderboard handles is assigned within this class. GetLeaderboard returns
        /// whichever one is set, and when it returns null, GetScores, GoToMyScore and
        /// SendSteamScore skip their request.
        /// </summary>
        public static CommunityExpressNS.Leaderboard Arcade_1_Leaderboard;
        public static CommunityExpressNS.Leaderboard Arcade_2_Leaderboard;
        public static CommunityExpressNS.Leaderboard Arcade_3_Leaderboard;
        public static CommunityExpressNS.Leaderboard Arcade_4_Leaderboard;
        public static CommunityExpressNS.Leaderboard Arcade_5_Leaderboard;
        public static CommunityExpressNS.Leaderboard Arcade_6_Leaderboard;
        public static CommunityExpressNS.Leaderboard Boss_Rush_Leaderboard;
        public static CommunityExpressNS.Leaderboard Global_Arcade_Leaderboard;

        /// <summary>
        /// Set by GoToMyScore so that ReadSteamScores knows the reply is an around-the-user request
        /// and may shift the rows. It is cleared in OnSteamLeaderboardEntriesCallback.
        /// </summary>
        public static bool _my_score_request = false;


        /// <summary>
        /// Maps a mode to its leaderboard handle. It returns null for any other enum value or for a
        /// handle that was never set, and every caller checks for that null.
        /// </summary>
        public static CommunityExpressNS.Leaderboard GetLeaderboard(LeaderboardMode mode)
        {
            switch (mode)
            {
                case LeaderboardMode.LB_ArcadeRoom1:
                    return Arcade_1_Leaderboard;
                case LeaderboardMode.LB_ArcadeRoom2:
                    return Arcade_2_Leaderboard;
                case LeaderboardMode.LB_ArcadeRoom3:
                    return Arcade_3_Leaderboard;
                case LeaderboardMode.LB_ArcadeRoom4:
                    return Arcade_4_Leaderboard;
                case LeaderboardMode.LB_ArcadeRoom5:
                    return Arcade_5_Leaderboard;
                case LeaderboardMode.LB_ArcadeRoom6:
                    return Arcade_6_Leaderboard;
                case LeaderboardMode.LB_BossRush:
                    return Boss_Rush_Leaderboard;
                case LeaderboardMode.LB_GlobalArcade:
                    return Global_Arcade_Leaderboard;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Running sum of the player's arcade room scores, built across the chain of
        /// OnRetrieveSteamGlobalScoreCallback calls and uploaded at the last step.
        /// </summary>
        public static int CurrentGlobalScore = 0;

        /// <summary>
        /// True while one request of the global score chain is in flight. Each callback clears it
        /// and sets it again only if it starts the next request.
        /// </summary>
        public static bool SubmittingGlobalScore = false;
        /// <summary>
        /// Which arcade room (1 to 6) the pending global score request was for. The callback
        /// switches on it to add that room's score and move to the next room.
        /// </summary>
        public static int CurrentArcadeIndexRequest = 1;

        #endregion
        #endregion

        public LeaderboardsScreen()
            : base("LeaderboardsScreen")
        {
        }

        /// <summary>
        /// Follows the screen lifecycle order: static content first, then PostInitialize, then the
        /// base screen. AddToManagers runs only when addToManagers is true, and CustomInitialize
        /// runs only through AddToManagers.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            PostInitialize();
            base.Initialize(addToManagers);
            if (addToManagers)
            {
                AddToManagers();
            }
        }

        /// <summary>
        /// CustomInitialize runs here, after the bottom-up hook, so the HUD and background are
        /// built only when the screen joins the managers.
        /// </summary>
        public override void AddToManagers()
        {
            AddToManagersBottomUp();
            CustomInitialize();
        }

        /// <summary>
        /// Once the base Activity marks the screen finished (for example after MoveToScreen),
        /// CustomActivity no longer runs, so no input or network polling happens during the
        /// transition.
        /// </summary>
        public override void Activity(bool firstTimeCalled)
        {
            base.Activity(firstTimeCalled);
            if (!IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }
        }

        /// <summary>
        /// The base screen is torn down before CustomDestroy removes this screen's HUD windows and
        /// background models.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            CustomDestroy();
        }

        public virtual void PostInitialize()
        {
        }

        public virtual void AddToManagersBottomUp()
        {
        }

        public virtual void ConvertToManuallyUpdated()
        {
        }

        /// <summary>
        /// Static content hook. Its custom part is empty.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            CustomLoadStaticContent(contentManagerName);
        }

        private object GetMember(string memberName)
        {
            return null;
        }

        /// <summary>
        /// Builds the screen in a fixed order. HUD windows must exist before LoadDatas and
        /// UpdateHUD look them up by name, and the paging state is reset so that every visit starts
        /// at rank 1 with no request pending.
        /// </summary>
        private void CustomInitialize()
        {
            RenderManager.Instance.Load(false, false);

            LoadHUD();

            _current_first_index = 0;

            // The starting state follows network availability: with a network the screen opens on
            // the online global list, without one on local scores.
            ONLINE_MODE = NetworkInterface.GetIsNetworkAvailable();
            // Reloads the poll timer so that the first NetworkCheck poll comes
            // NETWORK_CHECKOUT_TIME seconds after opening.
            _network_check = NETWORK_CHECKOUT_TIME;
            if (ONLINE_MODE)
                _current_state = LeaderboardState.LB_GlobalState;
            else
                _current_state = LeaderboardState.LB_Offline;

            _waiting_for_response = false;
            _switch_to_offline = false;
            // Starts with no known next page, so PageDown stays hidden until a reply shows another
            // page exists.
            _list_end = true;

            // In online mode this only clears the rows and sends a request, and the callback fills
            // them later. UpdateHUD runs straight after so the title and buttons match the state
            // at once.
            LoadDatas();
            UpdateHUD();

            LoadBackground();

            if (START_MUSIC)
            {
                SP_Game.AudioManager.LoadAudioContent();
                SP_Game.AudioManager.PlaySound("Theme");
            }
        }

        /// <summary>
        /// Places two grid models under the camera set up at the end of this method, with the
        /// second drawn additively at a quarter alpha on top of the first. It then turns on
        /// vignetting and bloom and sets up a directional light. UnloadBackground undoes the
        /// vignetting and bloom.
        /// </summary>
        private void LoadBackground()
        {
            //Load Map
            _background_movement = Vector2.Zero;
            _background2_movement = Vector2.Zero;
            // Both grids share a rotation and scale. The second sits 2 units further along Y (-42
            // against -40), which separates the two layers.
            _background = RenderManager.Instance.AddModel("Models/Menu/grid", RenderManager.MaterialType.Default, new Vector3(0.5f, -40f, 16f),
                    new Vector3(-0.25f, (float)Math.PI / 2f, 0f), new Vector3(1f, 1f, 1f));
            _background.Visible = true;
            _background2 = RenderManager.Instance.AddModel("Models/Menu/grid2", RenderManager.MaterialType.Default, new Vector3(0.5f, -42f, 16f),
                    new Vector3(-0.25f, (float)Math.PI / 2f, 0f), new Vector3(1f, 1f, 1f));
            _background2.SetAlpha(0.25f, BlendState.Additive, RenderManager.ModelAlphaSortValue.Background_Grid);
            _background2.Visible = true;

            // These global render settings outlive the screen unless UnloadBackground turns them
            // back off, so the two methods must stay paired.
            RenderManager.Instance.ForceVigneting(true);
            RenderManager.Instance.ActiveOnlyBloomEffect(true, 6f, 0.75f, 0.75f);

            Vector4 light_ambient = new Microsoft.Xna.Framework.Vector4(0.2f, 0.2f, 0.2f, 1f);
            Vector4 light_diffuse = new Microsoft.Xna.Framework.Vector4(0.4f, 0.5f, 0.6f, 1f);
            Vector4 light_specular = new Microsoft.Xna.Framework.Vector4(0.2f, 0.6f, 0.6f, 1f);
            Vector3 light_angle = new Vector3(-0.2f, 0.7f, -0.3f);

            // The same light angle is written to the directional light's rotation and to the
            // render parameters, and Update() is called on the light before UpdateRender reads the
            // parameters.
            LE_Map render_params = new LE_Map();
            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.RotationX = light_angle.X;
            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.RotationY = light_angle.Y;
            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.RotationZ = light_angle.Z;
            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.Update();
            render_params.LightDirection = light_angle;
            render_params.Ambient = light_ambient;
            render_params.Diffuse = light_diffuse;
            render_params.Specular = light_specular;
            render_params.IsBloomEnabled = true;
            RenderManager.Instance.RendererBatch.LightRenderer.UpdateRender(render_params);

            RenderManager.Instance.InitializeCamera(new Vector3(0f, -50f, 20f), Vector3.Zero, Vector3.Up);
        }

        /// <summary>
        /// Runs every frame while the screen is active. The network poll comes first, so a failure
        /// flagged by a web callback switches to local mode before any input is handled in the same
        /// frame.
        /// </summary>
        private void CustomActivity(bool firstTimeCalled)
        {
            NetworkCheck();

            UpdateInputs();

            UpdateBackground();
        }

        /// <summary>
        /// Scrolls both grid textures along X at different speeds to give a parallax effect. For
        /// example, after 2 seconds the offsets are -0.1 and -1.5.
        /// </summary>
        public void UpdateBackground()
        {
            _background_movement.X -= 0.05f * TimeManager.SecondDifference;
            _background.CurrentSPGModel.TextureTranslate(_background_movement);
            _background2_movement.X -= 0.75f * TimeManager.SecondDifference;
            _background2.CurrentSPGModel.TextureTranslate(_background2_movement);
        }

        /// <summary>
        /// Removes the HUD windows and background models this screen created. The render settings
        /// are restored in UnloadBackground.
        /// </summary>
        private void CustomDestroy()
        {
            UnloadHUD();

            UnloadBackground();
        }

        /// <summary>
        /// Turns vignetting off and sets the bloom call back to off with the parameters 4, 1, 1,
        /// then removes the two grid models added in LoadBackground.
        /// </summary>
        private void UnloadBackground()
        {
            RenderManager.Instance.ForceVigneting(false);
            RenderManager.Instance.ActiveOnlyBloomEffect(false, 4f, 1f, 1f);

            RenderManager.Instance.RemoveModel(_background);
            RenderManager.Instance.RemoveModel(_background2);
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }

        /// <summary>
        /// Online mode asks for one rank more than a page holds: the range is 1-based and
        /// inclusive, so with _current_first_index 20 it requests ranks 21 to 31. The eleventh row
        /// only shows whether a next page exists. Offline mode ignores paging and reads the local
        /// table for the mode.
        /// </summary>
        private void LoadDatas()
        {
            if (ONLINE_MODE)
                LoadFromOnlineDatas(CurrentMode, (_current_first_index + 1), (_current_first_index + NB_RANKS_DISPLAYED + 1));
            else
                LoadFromLocalDatas(CurrentMode);
        }

        /// <summary>
        /// Handles all controller and keyboard input, then mouse input on the HUD buttons. Each
        /// action that changes the list resets or moves _current_first_index, reloads the data and
        /// refreshes the HUD in that order, because UpdateHUD reads the index and the list state.
        /// </summary>
        private void UpdateInputs()
        {
            // While a request is pending, input is frozen. In this screen, CommunityExpress
            // callbacks are pumped only here, so the response callback runs inside this call on
            // the frame thread.
            if (_waiting_for_response)
            {
                CommunityExpress.Instance.RunCallbacks();
                return;
            }
                

            // In the online global list, the first press jumps back to the top page if the list is
            // not already there. When it is already on the top page, the press asks for the
            // player's own rank instead. UpdateHUD labels the button to match.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.RepairKit)) //Go to my score
            {
                if ((_current_state == LeaderboardState.LB_GlobalState) && (ONLINE_MODE))
                {
                    if (_current_first_index != 0)
                    {
                        _current_first_index = 0;
                        LoadDatas();
                    }
                    else
                        GoToMyScore();
                    SP_Game.AudioManager.PlaySound("MenuMove");
                }
            }

            // Cycles the list type: local, then global, then friends, then back to local. This is
            // the only way back online after NetworkCheck has switched the screen to local.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.ShowInventory)) //Switch Local/Online/Friends
            {
                // Without a network, local mode cannot be left. The return exits UpdateInputs, so
                // no later input is handled this frame.
                if (!ONLINE_MODE && !NetworkInterface.GetIsNetworkAvailable())
                    return;

                switch(_current_state)
                {
                    case LeaderboardState.LB_Offline:
                        _current_state = LeaderboardState.LB_GlobalState;
                        ONLINE_MODE = true;
                        break;
                    case LeaderboardState.LB_GlobalState:
                        _current_state = LeaderboardState.LB_FriendState;
                        ONLINE_MODE = true;
                        break;
                    case LeaderboardState.LB_FriendState:
                        // Local data has no global arcade table, so from the friends list in
                        // global arcade mode the cycle skips local and goes back to the global
                        // list.
                        if (CurrentMode == LeaderboardMode.LB_GlobalArcade)
                        {
                            _current_state = LeaderboardState.LB_GlobalState;
                            ONLINE_MODE = true;
                        }
                        else
                        {
                            _current_state = LeaderboardState.LB_Offline;
                            ONLINE_MODE = false;
                        }
                        break;
                }          

                // Every switch of list type starts again from the top rank.
                _current_first_index = 0;
                LoadDatas();
                UpdateHUD();
                SP_Game.AudioManager.PlaySound("MenuMove");
            }

            // Steps to the next mode and skips those that cannot be shown. Boss rush is skipped
            // while locked, global arcade is skipped offline, and any value above 7 wraps to room
            // 1. Trace, offline with boss rush locked: from LB_ArcadeRoom6 the step lands on
            // LB_BossRush, moves on to LB_GlobalArcade, then wraps to LB_ArcadeRoom1.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Weapon3) || SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Right))//Next Mode
            {
                CurrentMode = (LeaderboardMode)((int)CurrentMode + 1);
                if ((CurrentMode == LeaderboardMode.LB_BossRush) && (!GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked))
                    CurrentMode = LeaderboardMode.LB_GlobalArcade;
                if ((CurrentMode == LeaderboardMode.LB_GlobalArcade) && (!ONLINE_MODE))
                    CurrentMode = LeaderboardMode.LB_ArcadeRoom1;
                if ((int)CurrentMode > 7)
                    CurrentMode = LeaderboardMode.LB_ArcadeRoom1;
                _current_first_index = 0;
                LoadDatas();
                UpdateHUD();
                SP_Game.AudioManager.PlaySound("MenuMove");
            }

            // Steps back one mode. Going below 0 wraps to the last mode that can be shown: global
            // arcade online, otherwise boss rush if it is unlocked, otherwise room 1. A locked
            // boss rush reached by the step moves on to room 6.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Weapon1) || SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Left))//Previous Mode
            {
                CurrentMode = (LeaderboardMode)((int)CurrentMode - 1);
                if ((int)CurrentMode < 0)
                {
                    if (ONLINE_MODE)
                        CurrentMode = LeaderboardMode.LB_GlobalArcade;
                    else
                    {
                        if (GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked)
                            CurrentMode = LeaderboardMode.LB_BossRush;
                        else
                            CurrentMode = LeaderboardMode.LB_ArcadeRoom1;
                    }
                }
                if ((CurrentMode == LeaderboardMode.LB_BossRush) && (!GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked))
                    CurrentMode = LeaderboardMode.LB_ArcadeRoom6;
                _current_first_index = 0;
                LoadDatas();
                UpdateHUD();
                SP_Game.AudioManager.PlaySound("MenuMove");
            }

            // Moves forward one page only in the online global list and only while the last reply
            // had a full extra row (_list_end false). Friend lists come in a single request and
            // are never paged.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Weapon4) || SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Down))//Next page
            {
                if ((ONLINE_MODE) && (!_list_end) && (_current_state != LeaderboardState.LB_FriendState))
                {
                    _current_first_index += NB_RANKS_DISPLAYED;
                    LoadDatas();
                    UpdateHUD();
                    SP_Game.AudioManager.PlaySound("MenuMove");
                }
            }

            // Moves back one page and clamps at rank 1. The condition already needs a positive
            // index, and the clamp still protects against an index that is not a multiple of the
            // page size, such as one set by ReadSteamScores.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Weapon2) || SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Up))//Previous Page
            {
                if ((ONLINE_MODE) && (_current_first_index > 0) && (_current_state != LeaderboardState.LB_FriendState))
                {
                    _current_first_index -= NB_RANKS_DISPLAYED;
                    if (_current_first_index < 0)
                        _current_first_index = 0;
                    LoadDatas();
                    UpdateHUD();
                    SP_Game.AudioManager.PlaySound("MenuMove");
                }
            }

            // Leaves through the loading screen toward the splash screen. Before leaving, it sets
            // the splash screen's static menu state so it opens on the arcade or mode choice.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Back))
            {
                SP_Game.AudioManager.PlaySound("MenuBack");
                MoveToScreen(typeof(LoadingScreen).FullName);
                LoadingScreen.ScreenToLoad = "IxnoVik.Screens.SplashScreen";
                SplashScreen.START_MUSIC = false;
                if (SplashScreen.MenuState != Splash_State.ArcadeChoice && SplashScreen.MenuState != Splash_State.ModeChoice)
                    SplashScreen.MenuState = Splash_State.ArcadeChoice;
            }


            // The mouse handlers repeat the keyboard actions on the HUD arrows. Hovering enlarges
            // a sprite and leaving restores its rest scale, so each rest scale here must match the
            // one LoadHUD sets for the mouse layout.
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                HUD_Sprite hud_sprite = null;

                #region PageUp
                SP_Game.HUDManager.GetWindow("PageUp", ref hud_sprite);
                // The Visible check means a click only counts while UpdateHUD shows this arrow,
                // which requires online mode, a positive _current_first_index and not the friends
                // list.
                if (hud_sprite.Visible && SP_Game.CustomInputManager.IsMouseCursorOverSprite(hud_sprite))
                {
                    hud_sprite.Scale = new Vector2(1.1f, 1.1f);
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        if ((ONLINE_MODE) && (_current_first_index >= 0) && (_current_state != LeaderboardState.LB_FriendState))
                        {
                            _current_first_index -= NB_RANKS_DISPLAYED;
                            if (_current_first_index < 0)
                                _current_first_index = 0;
                            LoadDatas();
                            UpdateHUD();
                            SP_Game.AudioManager.PlaySound("MenuMove");
                        }
                    }
                }
                else
                    hud_sprite.Scale = new Vector2(1f, 1f);
                #endregion

                #region PageDown
                SP_Game.HUDManager.GetWindow("PageDown", ref hud_sprite);
                if (hud_sprite.Visible && SP_Game.CustomInputManager.IsMouseCursorOverSprite(hud_sprite))
                {
                    hud_sprite.Scale = new Vector2(1.1f, 1.1f);
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        // Friend lists are not checked here. The Visible test above already
                        // excludes them, because UpdateHUD hides PageDown in that state.
                        if ((ONLINE_MODE) && (!_list_end))
                        {
                            _current_first_index += NB_RANKS_DISPLAYED;
                            LoadDatas();
                            UpdateHUD();
                            SP_Game.AudioManager.PlaySound("MenuMove");
                        }
                    }
                }
                else
                    hud_sprite.Scale = new Vector2(1f, 1f);
                #endregion
                

                #region Back
                SP_Game.HUDManager.GetWindow("Back", ref hud_sprite);
                // This has no Visible check, since the Back window is never hidden.
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(hud_sprite))
                {
                    hud_sprite.Scale = new Vector2(1.1f, 1.1f);
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        SP_Game.AudioManager.PlaySound("MenuBack");
                        MoveToScreen(typeof(LoadingScreen).FullName);
                        LoadingScreen.ScreenToLoad = "IxnoVik.Screens.SplashScreen";
                        if (SplashScreen.MenuState != Splash_State.ArcadeChoice && SplashScreen.MenuState != Splash_State.ModeChoice)
                            SplashScreen.MenuState = Splash_State.ArcadeChoice;
                    }
                }
                else
                    hud_sprite.Scale = new Vector2(1f, 1f);
                #endregion

                #region ModeSelectRight
                // The hover scale (1.1, 1.6) and rest scale (1, 1.5) keep the tall arrow shape
                // that LoadHUD gives this sprite in the mouse layout.
                SP_Game.HUDManager.GetWindow("ModeSelectRight", ref hud_sprite);
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(hud_sprite))
                {
                    hud_sprite.Scale = new Vector2(1.1f, 1.6f);
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        CurrentMode = (LeaderboardMode)((int)CurrentMode + 1);
                        if ((CurrentMode == LeaderboardMode.LB_BossRush) && (!GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked))
                            CurrentMode = LeaderboardMode.LB_GlobalArcade;
                        if ((CurrentMode == LeaderboardMode.LB_GlobalArcade) && (!ONLINE_MODE))
                            CurrentMode = LeaderboardMode.LB_ArcadeRoom1;
                        if ((int)CurrentMode > 7)
                            CurrentMode = LeaderboardMode.LB_ArcadeRoom1;
                        _current_first_index = 0;
                        LoadDatas();
                        UpdateHUD();
                        SP_Game.AudioManager.PlaySound("MenuMove");
                    }
                }
                else
                    hud_sprite.Scale = new Vector2(1f, 1.5f);
                #endregion

                #region ModeSelectLeft
                SP_Game.HUDManager.GetWindow("ModeSelectLeft", ref hud_sprite);
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(hud_sprite))
                {
                    hud_sprite.Scale = new Vector2(1.1f, 1.6f);
                    if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        CurrentMode = (LeaderboardMode)((int)CurrentMode - 1);
                        if ((int)CurrentMode < 0)
                        {
                            if (ONLINE_MODE)
                                CurrentMode = LeaderboardMode.LB_GlobalArcade;
                            else
                            {
                                if (GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked)
                                    CurrentMode = LeaderboardMode.LB_BossRush;
                                else
                                    CurrentMode = LeaderboardMode.LB_ArcadeRoom1;
                            }
                        }
                        if ((CurrentMode == LeaderboardMode.LB_BossRush) && (!GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked))
                            CurrentMode = LeaderboardMode.LB_ArcadeRoom6;
                        _current_first_index = 0;
                        LoadDatas();
                        UpdateHUD();
                        SP_Game.AudioManager.PlaySound("MenuMove");
                    }
                }
                else
                    hud_sprite.Scale = new Vector2(1f, 1.5f);
                #endregion
            }
        }


        /// <summary>
        /// Counts down by each frame's seconds and polls network availability once every
        /// NETWORK_CHECKOUT_TIME seconds. With the 5 s default, a drop is noticed within about 5 s.
        /// A flag set by a failed web request causes the same switch on the very next frame,
        /// without waiting for the poll.
        /// </summary>
        private void NetworkCheck()
        {
            bool net_check = false;
            _network_check -= TimeManager.SecondDifference;
            if (_network_check < 0f)
            {
                net_check = true;
                _network_check = NETWORK_CHECKOUT_TIME;
            }

            // The switch happens either on a flagged failure or, when online, at a poll that finds
            // no network. It resets paging, clears the pending loading indicator, shows local
            // scores and refreshes the HUD.
            if ((_switch_to_offline) || ((ONLINE_MODE) && (net_check) && (!NetworkInterface.GetIsNetworkAvailable())))
            {
                _switch_to_offline = false;
                _current_first_index = 0;
                _current_state = LeaderboardState.LB_Offline;
                ONLINE_MODE = false;
                GlobalDatas.Instance.LoadingSprite.Visible = false;
                LoadDatas();
                UpdateHUD();
            }
        }

        #region HUD

        /// <summary>
        /// Creates every HUD window this screen uses, under names that UnloadHUD, UpdateHUD,
        /// RefreshRankLine and ClearRankLine look up again. It also builds the shop lists that turn
        /// build bytes into icons. The button set depends on the input method: controller layouts
        /// take cells from a button sheet and pulse, while mouse layouts use rotated arrow textures
        /// and show the mouse cursor.
        /// </summary>
        private void LoadHUD()
        {
            HUD_Sprite buffer_sprite = null;

            buffer_sprite = SP_Game.HUDManager.AddWindow("Title", "", new Vector2(0.5f, 0.1f), true, false);
            buffer_sprite.TextCentered = true;
            buffer_sprite.TextFontSize = 16;
            buffer_sprite.SetText(Strings.LeaderboardsTitleOnline);
            buffer_sprite.SetTextColor(255, 255, 255);

            SP_Game.HUDManager.LoadTexture("Buttons/Buttons_Sheet");

            buffer_sprite = SP_Game.HUDManager.AddWindow("Mode", "", new Vector2(0.5f, 0.2f), true, false);
            buffer_sprite.TextCentered = true;
            buffer_sprite.TextFontSize = 14;
            buffer_sprite.SetText(Strings.Leaderboards_Room+"1");
            buffer_sprite.SetTextColor(255, 255, 255);

            // The same window names are used in both branches, so the lookups by name elsewhere
            // work whichever layout was built.
            if (!SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                buffer_sprite = SP_Game.HUDManager.AddWindow("ModeSelectLeft", "Buttons/Buttons_Sheet", new Rectangle(79, 42, 32, 32), new Vector2(0.37f, 0.21f), true, false);
                buffer_sprite.Scale = new Vector2(1.2f, 1.2f);
                buffer_sprite.TextCentered = true;
                buffer_sprite.TextFontSize = 16;
                buffer_sprite.SetTextColor(255, 255, 255);
                buffer_sprite.TextPosition = new Vector2(-0.1f, 0.5f);
                buffer_sprite.AddScalePulsation(1f, 1f, 1.2f);
                buffer_sprite = SP_Game.HUDManager.AddWindow("ModeSelectRight", "Buttons/Buttons_Sheet", new Rectangle(153, 5, 32, 32), new Vector2(0.63f, 0.21f), true, false);
                buffer_sprite.Scale = new Vector2(1.2f, 1.2f);
                buffer_sprite.TextCentered = true;
                buffer_sprite.TextFontSize = 16;
                buffer_sprite.SetTextColor(255, 255, 255);
                buffer_sprite.TextPosition = new Vector2(1.1f, 0.5f);
                buffer_sprite.AddScalePulsation(1f, 1f, 1.2f);

                buffer_sprite = SP_Game.HUDManager.AddWindow("SwitchMode", "Buttons/Buttons_Sheet", new Rectangle(79, 5, 32, 32), new Vector2(0.3f, 0.875f), true, false);
                buffer_sprite.Scale = new Vector2(0.9f, 0.9f);
                buffer_sprite.TextFontSize = 12;
                buffer_sprite.SetText(Strings.Leaderboards_SwitchMode);
                buffer_sprite.SetTextColor(255, 255, 255);
                buffer_sprite.TextPosition = new Vector2(1.2f, 0f);
                buffer_sprite = SP_Game.HUDManager.AddWindow("GoToFirst", "Buttons/Buttons_Sheet", new Rectangle(116, 5, 32, 32), new Vector2(0.6f, 0.875f), true, false);
                buffer_sprite.Scale = new Vector2(0.9f, 0.9f);
                buffer_sprite.TextFontSize = 12;
                buffer_sprite.SetText(Strings.Leaderboards_MyScore);
                buffer_sprite.SetTextColor(255, 255, 255);
                buffer_sprite.TextPosition = new Vector2(1.2f, 0f);
                buffer_sprite = SP_Game.HUDManager.AddWindow("Back", "Buttons/Buttons_Sheet", new Rectangle(42, 5, 32, 32), new Vector2(0.09f, 0.91f), true, false);
                buffer_sprite.Scale = new Vector2(0.9f, 0.9f);
                buffer_sprite.TextFontSize = 12;
                buffer_sprite.SetText(Strings.ControllBack);
                buffer_sprite.SetTextColor(255, 255, 255);
                buffer_sprite.TextPosition = new Vector2(1.2f, 0f);

                buffer_sprite = SP_Game.HUDManager.AddWindow("PageUp", "Buttons/Buttons_Sheet", new Rectangle(116, 42, 32, 32), new Vector2(0.05f, 0.3f), true, false);
                buffer_sprite.Scale = new Vector2(1.2f, 1.2f);
                buffer_sprite.TextCentered = true;
                buffer_sprite.TextFontSize = 16;
                buffer_sprite.SetTextColor(255, 255, 255);
                buffer_sprite.TextPosition = new Vector2(-0.1f, 0.5f);
                buffer_sprite.AddScalePulsation(1f, 1f, 1.2f);
                buffer_sprite = SP_Game.HUDManager.AddWindow("PageDown", "Buttons/Buttons_Sheet", new Rectangle(153, 42, 32, 32), new Vector2(0.05f, 0.85f), true, false);
                buffer_sprite.Scale = new Vector2(1.2f, 1.2f);
                buffer_sprite.TextCentered = true;
                buffer_sprite.TextFontSize = 16;
                buffer_sprite.SetTextColor(255, 255, 255);
                buffer_sprite.TextPosition = new Vector2(-0.1f, 0.5f);
                buffer_sprite.AddScalePulsation(1f, 1f, 1.2f);
            }
            else 
            {
                SP_Game.HUDManager.LoadTexture("Shop/Arrow_Shop");
                SP_Game.HUDManager.LoadTexture("Menus/Back_Arrow");
                buffer_sprite = SP_Game.HUDManager.AddWindow("ModeSelectLeft", "Shop/Arrow_Shop", new Vector2(0.3f, 0.212f), true, false);
                // One arrow texture serves all directions: a quarter turn each way gives the left
                // and right mode arrows, and a half turn on PageDown points it opposite to PageUp.
                buffer_sprite.DrawableBatch.RotationZ = (float)Math.PI / 2f;
                buffer_sprite.Scale = new Vector2(1f, 1.5f);
                buffer_sprite = SP_Game.HUDManager.AddWindow("ModeSelectRight", "Shop/Arrow_Shop", new Vector2(0.7f, 0.21f), true, false);
                buffer_sprite.DrawableBatch.RotationZ = -(float)Math.PI / 2;
                buffer_sprite.Scale = new Vector2(1f, 1.5f);
                buffer_sprite = SP_Game.HUDManager.AddWindow("Back", "Menus/Back_Arrow", new Vector2(0.075f, 0.89f), true, false);

                buffer_sprite = SP_Game.HUDManager.AddWindow("SwitchMode", "", new Vector2(0.2f, 0.875f), true, false);
                buffer_sprite.SetTextColor(255, 255, 255);
                buffer_sprite.TextPosition = new Vector2(0.5f, 0.25f);
                buffer_sprite.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.ShowInventory)+" "+ Strings.Leaderboards_SwitchMode);
                buffer_sprite.Scale = new Vector2(0.5f, 0.5f);
                buffer_sprite.TextFontSize = 12;
                buffer_sprite = SP_Game.HUDManager.AddWindow("GoToFirst", "", new Vector2(0.45f, 0.875f), true, false);
                buffer_sprite.SetTextColor(255, 255, 255);
                buffer_sprite.TextPosition = new Vector2(0.5f, 0.25f);
                buffer_sprite.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.RepairKit) + " " + Strings.Leaderboards_GoToFirst);
                buffer_sprite.Scale = new Vector2(0.5f, 0.5f);
                buffer_sprite.TextFontSize = 12;

                buffer_sprite = SP_Game.HUDManager.AddWindow("PageUp", "Shop/Arrow_Shop", new Vector2(0.1f, 0.335f), true, false);
                buffer_sprite.TextFontSize = 12;
                buffer_sprite = SP_Game.HUDManager.AddWindow("PageDown", "Shop/Arrow_Shop", new Vector2(0.1f, 0.845f), true, false);
                buffer_sprite.DrawableBatch.RotationZ = (float)Math.PI;

                // The cursor is shown and centred only in the mouse layout.
                SP_Game.CustomInputManager.DrawMouseCursor(true);
                SP_Game.CustomInputManager.MouseCursor.CenterPosition();
            }

            
            

            // The column titles sit at the x positions the rows use: 0.1 rank, 0.3 name, 0.6 build
            // and 0.85 score.
            buffer_sprite = SP_Game.HUDManager.AddWindow("RankTitle", "", new Vector2(0.1f, 0.3f), true, false);
            buffer_sprite.TextCentered = true;
            buffer_sprite.TextFontSize = 14;
            buffer_sprite.SetText(Strings.Leaderboards_Rank);
            buffer_sprite.SetTextColor(255, 255, 255);
            buffer_sprite = SP_Game.HUDManager.AddWindow("NameTitle", "", new Vector2(0.3f, 0.3f), true, false);
            buffer_sprite.TextCentered = true;
            buffer_sprite.TextFontSize = 14;
            buffer_sprite.SetText(Strings.Leaderboards_Name);
            buffer_sprite.SetTextColor(255, 255, 255);
            buffer_sprite = SP_Game.HUDManager.AddWindow("BuildTitle", "", new Vector2(0.6f, 0.3f), true, false);
            buffer_sprite.TextCentered = true;
            buffer_sprite.TextFontSize = 14;
            buffer_sprite.SetText(Strings.Leaderboards_Build);
            buffer_sprite.SetTextColor(255, 255, 255);
            buffer_sprite = SP_Game.HUDManager.AddWindow("ScoreTitle", "", new Vector2(0.85f, 0.3f), true, false);
            buffer_sprite.TextCentered = true;
            buffer_sprite.TextFontSize = 14;
            buffer_sprite.SetText(Strings.Leaderboards_Score);
            buffer_sprite.SetTextColor(255, 255, 255);

            // Builds a shop list object by type name and fills it with the fixed upgrade and
            // weapon sets. A byte in a build is an index into ShopWeapons (slots 0 to 3) or
            // ShopUpgrades (slots 4 to 6), so reordering these Add calls changes which icon each
            // saved build shows.
            Type shop_type = Type.GetType("IxnoVik.Entities.Shop.Stage6ScreenShop");
            _shop_lists = (ShopLists)Activator.CreateInstance(shop_type, new object[] { FlatRedBallServices.GlobalContentManager });
            _shop_lists.ShopUpgrades.Add(new BigShootUpgrade(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopUpgrades.Add(new TurretUpgrade(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopUpgrades.Add(new FreeItemUpgrade(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopUpgrades.Add(new DronesUpgrade(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopUpgrades.Add(new CircleAttackUpgrade(FlatRedBallServices.GlobalContentManager));

            _shop_lists.ShopWeapons.Add(new EmpBombItem(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopWeapons.Add(new MultiShootItem(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopWeapons.Add(new TripleShoot(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopWeapons.Add(new SlowZoneItem(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopWeapons.Add(new BombItem(FlatRedBallServices.GlobalContentManager));

            // The two icon sheets are loaded here because RefreshRankLine switches build windows
            // to them.
            SP_Game.HUDManager.LoadTexture("Upgrades/Upgrades_Sheet");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipments_Sheet");

            // Each row sits 0.05 below the last, starting at y 0.35, so row 9 is at 0.80. Names
            // are the prefix plus the row number, which stay distinct only while rows are single
            // digits: with 11 rows, "BuildE0" with row 10 and "BuildE1" with row 0 would both give
            // "BuildE010".
            for (int i = 0; i < NB_RANKS_DISPLAYED; i++)
            {
                buffer_sprite = SP_Game.HUDManager.AddWindow("Rank" + i, "", new Vector2(0.1f, 0.35f + 0.05f * i), true, false);
                buffer_sprite.TextCentered = true;
                buffer_sprite.TextFontSize = 14;
                buffer_sprite.SetText("--");
                buffer_sprite.SetTextColor(255, 255, 255);
                buffer_sprite = SP_Game.HUDManager.AddWindow("Name" + i, "", new Vector2(0.3f, 0.35f + 0.05f * i), true, false);
                buffer_sprite.TextCentered = true;
                buffer_sprite.TextFontSize = 14;
                buffer_sprite.SetText("--");
                buffer_sprite.SetTextColor(255, 255, 255);
                // Four weapon icon slots at x 0.525 to 0.600 and three upgrade slots at 0.65 to
                // 0.7. They start without a texture, and RefreshRankLine assigns one only when the
                // row's build has a valid index.
                buffer_sprite = SP_Game.HUDManager.AddWindow("BuildE0" + i, "", new Vector2(0.525f, 0.355f + 0.05f * i), true, false);
                buffer_sprite.Scale = new Vector2(0.4f, 0.4f);
                buffer_sprite = SP_Game.HUDManager.AddWindow("BuildE1" + i, "", new Vector2(0.55f, 0.355f + 0.05f * i), true, false);
                buffer_sprite.Scale = new Vector2(0.4f, 0.4f);
                buffer_sprite = SP_Game.HUDManager.AddWindow("BuildE2" + i, "", new Vector2(0.575f, 0.355f + 0.05f * i), true, false);
                buffer_sprite.Scale = new Vector2(0.4f, 0.4f);
                buffer_sprite = SP_Game.HUDManager.AddWindow("BuildE3" + i, "", new Vector2(0.600f, 0.355f + 0.05f * i), true, false);
                buffer_sprite.Scale = new Vector2(0.4f, 0.4f);
                buffer_sprite = SP_Game.HUDManager.AddWindow("BuildU0" + i, "", new Vector2(0.65f, 0.355f + 0.05f * i), true, false);
                buffer_sprite.Scale = new Vector2(0.5f, 0.5f);
                buffer_sprite = SP_Game.HUDManager.AddWindow("BuildU1" + i, "", new Vector2(0.675f, 0.355f + 0.05f * i), true, false);
                buffer_sprite.Scale = new Vector2(0.5f, 0.5f);
                buffer_sprite = SP_Game.HUDManager.AddWindow("BuildU2" + i, "", new Vector2(0.7f, 0.355f + 0.05f * i), true, false);
                buffer_sprite.Scale = new Vector2(0.5f, 0.5f);
                buffer_sprite = SP_Game.HUDManager.AddWindow("Score" + i, "", new Vector2(0.85f, 0.35f + 0.05f * i), true, false);
                buffer_sprite.TextCentered = true;
                buffer_sprite.TextFontSize = 14;
                buffer_sprite.SetText("--");
                buffer_sprite.SetTextColor(255, 255, 255);
            }
        }

        /// <summary>
        /// Removes each window LoadHUD created, using the same names and the same row count.
        /// NB_RANKS_DISPLAYED must not change between load and unload, or windows would be left
        /// behind or looked up when they do not exist.
        /// </summary>
        private void UnloadHUD()
        {
            SP_Game.HUDManager.RemoveWindow("Title");
            SP_Game.HUDManager.RemoveWindow("Mode");
            SP_Game.HUDManager.RemoveWindow("ModeSelectRight");
            SP_Game.HUDManager.RemoveWindow("ModeSelectLeft");
            SP_Game.HUDManager.RemoveWindow("SwitchMode");
            SP_Game.HUDManager.RemoveWindow("GoToFirst");
            SP_Game.HUDManager.RemoveWindow("Back");
            SP_Game.HUDManager.RemoveWindow("PageUp");
            SP_Game.HUDManager.RemoveWindow("PageDown");
            SP_Game.HUDManager.RemoveWindow("RankTitle");
            SP_Game.HUDManager.RemoveWindow("NameTitle");
            SP_Game.HUDManager.RemoveWindow("BuildTitle");
            SP_Game.HUDManager.RemoveWindow("ScoreTitle");
            for (int i = 0; i < NB_RANKS_DISPLAYED; i++)
            {
                SP_Game.HUDManager.RemoveWindow("Rank" + i);
                SP_Game.HUDManager.RemoveWindow("Name" + i);
                SP_Game.HUDManager.RemoveWindow("BuildE0" + i);
                SP_Game.HUDManager.RemoveWindow("BuildE1" + i);
                SP_Game.HUDManager.RemoveWindow("BuildE2" + i);
                SP_Game.HUDManager.RemoveWindow("BuildE3" + i);
                SP_Game.HUDManager.RemoveWindow("BuildU0" + i);
                SP_Game.HUDManager.RemoveWindow("BuildU1" + i);
                SP_Game.HUDManager.RemoveWindow("BuildU2" + i);
                SP_Game.HUDManager.RemoveWindow("Score" + i);
            }
        }

        /// <summary>
        /// Static so that the response callbacks can call it. It sets the mode label, the title for
        /// the list type, the label of the my-score/first-page button and the visibility of the
        /// switch and paging buttons from the current static state. Input handling relies on that
        /// visibility for mouse clicks.
        /// </summary>
        private static void UpdateHUD()
        {
            HUD_Sprite buffer_sprite = null;

            // The build column title is shown by default and hidden only in global arcade mode.
            // Global uploads carry a build of all 255, so those rows never show icons.
            SP_Game.HUDManager.GetWindow("BuildTitle", ref buffer_sprite);
            buffer_sprite.Visible = true;

            switch (CurrentMode)
            {
                case LeaderboardMode.LB_ArcadeRoom1:
                    SP_Game.HUDManager.GetWindow("Mode", ref buffer_sprite);
                    buffer_sprite.SetText(Strings.Leaderboards_Room + "1");
                    break;
                case LeaderboardMode.LB_ArcadeRoom2:
                    SP_Game.HUDManager.GetWindow("Mode", ref buffer_sprite);
                    buffer_sprite.SetText(Strings.Leaderboards_Room + "2");
                    break;
                case LeaderboardMode.LB_ArcadeRoom3:
                    SP_Game.HUDManager.GetWindow("Mode", ref buffer_sprite);
                    buffer_sprite.SetText(Strings.Leaderboards_Room + "3");
                    break;
                case LeaderboardMode.LB_ArcadeRoom4:
                    SP_Game.HUDManager.GetWindow("Mode", ref buffer_sprite);
                    buffer_sprite.SetText(Strings.Leaderboards_Room + "4");
                    break;
                case LeaderboardMode.LB_ArcadeRoom5:
                    SP_Game.HUDManager.GetWindow("Mode", ref buffer_sprite);
                    buffer_sprite.SetText(Strings.Leaderboards_Room + "5");
                    break;
                case LeaderboardMode.LB_ArcadeRoom6:
                    SP_Game.HUDManager.GetWindow("Mode", ref buffer_sprite);
                    buffer_sprite.SetText(Strings.Leaderboards_Room + "6");
                    break;
                case LeaderboardMode.LB_BossRush:
                    SP_Game.HUDManager.GetWindow("Mode", ref buffer_sprite);
                    buffer_sprite.SetText(Strings.Leaderboards_BossRush);
                    break;
                case LeaderboardMode.LB_GlobalArcade:
                    SP_Game.HUDManager.GetWindow("Mode", ref buffer_sprite);
                    buffer_sprite.SetText(Strings.Leaderboards_Global);
                    SP_Game.HUDManager.GetWindow("BuildTitle", ref buffer_sprite);
                    buffer_sprite.Visible = false;
                    break;
            }

            SP_Game.HUDManager.GetWindow("Title", ref buffer_sprite);
            switch(_current_state)
            {
                case LeaderboardState.LB_Offline:
                    buffer_sprite.SetText(Strings.LeaderboardsTitleLocal);
                    break;
                case LeaderboardState.LB_GlobalState:
                    buffer_sprite.SetText(Strings.LeaderboardsTitleOnline);
                    break;
                case LeaderboardState.LB_FriendState:
                    buffer_sprite.SetText(Strings.LeaderboardsTitleFriends);
                    break;
            }

            // The button shows "my score" on the top page and "go to first" on any other, matching
            // the two actions of the same button in UpdateInputs. In the mouse layout the key name
            // is added in front.
            SP_Game.HUDManager.GetWindow("GoToFirst", ref buffer_sprite);
            buffer_sprite.Visible = ((ONLINE_MODE) && (_current_state != LeaderboardState.LB_FriendState));
            if (_current_first_index==0)
                if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                    buffer_sprite.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.RepairKit) + " " + Strings.Leaderboards_MyScore);
                else
                    buffer_sprite.SetText(Strings.Leaderboards_MyScore);
            else
                if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                    buffer_sprite.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.RepairKit) + " " + Strings.Leaderboards_GoToFirst);
                else
                    buffer_sprite.SetText(Strings.Leaderboards_GoToFirst);

            // The switch button follows live network availability, not ONLINE_MODE, so it stays
            // offered in local mode whenever the network is back.
            SP_Game.HUDManager.GetWindow("SwitchMode", ref buffer_sprite);
            buffer_sprite.Visible = (NetworkInterface.GetIsNetworkAvailable());

            // Paging arrows show under the same conditions the keyboard paging checks: online, not
            // the friends list, and for PageDown a known next page.
            SP_Game.HUDManager.GetWindow("PageUp", ref buffer_sprite);
            buffer_sprite.Visible = ((ONLINE_MODE) && (_current_first_index > 0) && (_current_state != LeaderboardState.LB_FriendState));

            SP_Game.HUDManager.GetWindow("PageDown", ref buffer_sprite);
            buffer_sprite.Visible = ((ONLINE_MODE) && (!_list_end) && (_current_state != LeaderboardState.LB_FriendState));
        }


        /// <summary>
        /// Writes one RankLine into row index. Indexes at or beyond NB_RANKS_DISPLAYED are ignored,
        /// which is how the extra detection row in each reply stays off screen. A null Build hides
        /// all seven icons.
        /// </summary>
        private static void RefreshRankLine(int index, RankLine datas)
        {
            if (index >= NB_RANKS_DISPLAYED)
                return;

            HUD_Sprite buffer_sprite = null;

            SP_Game.HUDManager.GetWindow("Rank" + index, ref buffer_sprite);
            buffer_sprite.SetText(""+datas.Rank);

            SP_Game.HUDManager.GetWindow("Name" + index, ref buffer_sprite);
            // A null name shows as an empty string, not "--".
            buffer_sprite.SetText(datas.Name ?? "");
            
            // Each weapon slot gets the equipment sheet and that item's UV only when the byte is
            // below the weapon list's Count. The 255 used as the empty marker is normally past the
            // end, so its window loses its texture instead of keeping one from a previous page.
            if ((datas.Build != null) && (datas.Build[0] < _shop_lists.ShopWeapons.Count))
            {
                SP_Game.HUDManager.SwitchTexture("BuildE0" + index, "Equipements/Equipments_Sheet");
                SP_Game.HUDManager.GetWindow("BuildE0" + index, ref buffer_sprite);
                GenericItem.GetEquipmentUV(_shop_lists.ShopWeapons[datas.Build[0]].Icon, ref buffer_sprite.DrawableBatch.UV);
            }
            else//Remove unused Textures
                SP_Game.HUDManager.SwitchTexture("BuildE0" + index, "");
            if ((datas.Build != null) && (datas.Build[1] < _shop_lists.ShopWeapons.Count))
            {
                SP_Game.HUDManager.SwitchTexture("BuildE1" + index, "Equipements/Equipments_Sheet");
                SP_Game.HUDManager.GetWindow("BuildE1" + index, ref buffer_sprite);
                GenericItem.GetEquipmentUV(_shop_lists.ShopWeapons[datas.Build[1]].Icon, ref buffer_sprite.DrawableBatch.UV);
            }
            else//Remove unused Textures
                SP_Game.HUDManager.SwitchTexture("BuildE1" + index, "");
            if ((datas.Build != null) && (datas.Build[2] < _shop_lists.ShopWeapons.Count))
            {
                SP_Game.HUDManager.SwitchTexture("BuildE2" + index, "Equipements/Equipments_Sheet");
                SP_Game.HUDManager.GetWindow("BuildE2" + index, ref buffer_sprite);
                GenericItem.GetEquipmentUV(_shop_lists.ShopWeapons[datas.Build[2]].Icon, ref buffer_sprite.DrawableBatch.UV);
            }
            else//Remove unused Textures
                SP_Game.HUDManager.SwitchTexture("BuildE2" + index, "");
            if ((datas.Build != null) && (datas.Build[3] < _shop_lists.ShopWeapons.Count))
            {
                SP_Game.HUDManager.SwitchTexture("BuildE3" + index, "Equipements/Equipments_Sheet");
                SP_Game.HUDManager.GetWindow("BuildE3" + index, ref buffer_sprite);
                GenericItem.GetEquipmentUV(_shop_lists.ShopWeapons[datas.Build[3]].Icon, ref buffer_sprite.DrawableBatch.UV);
            }
            else//Remove unused Textures
                SP_Game.HUDManager.SwitchTexture("BuildE3" + index, "");


            // Slots 4 to 6 of the build index the upgrade list and use the upgrade sheet in the
            // same way.
            if ((datas.Build != null) && (datas.Build[4] < _shop_lists.ShopUpgrades.Count))
            {
                SP_Game.HUDManager.SwitchTexture("BuildU0" + index, "Upgrades/Upgrades_Sheet");
                SP_Game.HUDManager.GetWindow("BuildU0" + index, ref buffer_sprite);
                GenericUpgrade.GetUpgradeUV(_shop_lists.ShopUpgrades[datas.Build[4]].Icon, ref buffer_sprite.DrawableBatch.UV);
            }
            else//Remove unused Textures
                SP_Game.HUDManager.SwitchTexture("BuildU0" + index, "");
            if ((datas.Build != null) && (datas.Build[5] < _shop_lists.ShopUpgrades.Count))
            {
                SP_Game.HUDManager.SwitchTexture("BuildU1" + index, "Upgrades/Upgrades_Sheet");
                SP_Game.HUDManager.GetWindow("BuildU1" + index, ref buffer_sprite);
                GenericUpgrade.GetUpgradeUV(_shop_lists.ShopUpgrades[datas.Build[5]].Icon, ref buffer_sprite.DrawableBatch.UV);
            }
            else//Remove unused Textures
                SP_Game.HUDManager.SwitchTexture("BuildU1" + index, "");
            if ((datas.Build != null) && (datas.Build[6] < _shop_lists.ShopUpgrades.Count))
            {
                SP_Game.HUDManager.SwitchTexture("BuildU2" + index, "Upgrades/Upgrades_Sheet");
                SP_Game.HUDManager.GetWindow("BuildU2" + index, ref buffer_sprite);
                GenericUpgrade.GetUpgradeUV(_shop_lists.ShopUpgrades[datas.Build[6]].Icon, ref buffer_sprite.DrawableBatch.UV);
            }
            else//Remove unused Textures
                SP_Game.HUDManager.SwitchTexture("BuildU2" + index, "");

            SP_Game.HUDManager.GetWindow("Score" + index, ref buffer_sprite);
            // Boss rush scores are shown as a time through TimePrettyPrint, while other modes use
            // ScorePrettyPrint.
            if (CurrentMode == LeaderboardMode.LB_BossRush)//Display score in time for boss rush
                buffer_sprite.TimePrettyPrint(datas.Score, true);
            else
                buffer_sprite.ScorePrettyPrint(datas.Score);
        }

        /// <summary>
        /// Resets one row to "--" and removes the textures from all seven build icons. As in
        /// RefreshRankLine, indexes from NB_RANKS_DISPLAYED up are ignored.
        /// </summary>
        private static void ClearRankLine(int index)
        {
            if (index >= NB_RANKS_DISPLAYED)
                return;

            HUD_Sprite buffer_sprite = null;

            SP_Game.HUDManager.GetWindow("Rank" + index, ref buffer_sprite);
            buffer_sprite.SetText("--");

            SP_Game.HUDManager.GetWindow("Name" + index, ref buffer_sprite);
            buffer_sprite.SetText("--");

            SP_Game.HUDManager.SwitchTexture("BuildE0" + index, "");
            SP_Game.HUDManager.SwitchTexture("BuildE1" + index, "");
            SP_Game.HUDManager.SwitchTexture("BuildE2" + index, "");
            SP_Game.HUDManager.SwitchTexture("BuildE3" + index, "");

            SP_Game.HUDManager.SwitchTexture("BuildU0" + index, "");
            SP_Game.HUDManager.SwitchTexture("BuildU1" + index, "");
            SP_Game.HUDManager.SwitchTexture("BuildU2" + index, "");

            SP_Game.HUDManager.GetWindow("Score" + index, ref buffer_sprite);
            buffer_sprite.SetText("--");
        }
        #endregion

        #region Get Scores

        /// <summary>
        /// Fills the rows from the saved arcade table whose index equals the mode's integer value.
        /// Only values 0 to 6 are read, so global arcade leaves the rows as they were. Rank numbers
        /// count from _current_first_index, which is 0 whenever local mode is entered, so the rows
        /// show ranks 1 to NB_RANKS_DISPLAYED.
        /// </summary>
        private void LoadFromLocalDatas(LeaderboardMode mode)
        {
            if ((int)mode >= 0 && (int)mode <=6)
            {
                RankLine rank;
                int index = (int)mode;
                for (int e = 0; e < NB_RANKS_DISPLAYED; e++)
                {
                    // A slot whose Rank entry is the character 'G' is cleared, and every other
                    // slot is shown from the saved name, score and build.
                    if (GlobalDatas.Instance.ArcadeDatas.ArcadeScores[index].Rank[e] == 'G')
                        ClearRankLine(e);
                    else
                    {
                        // rank is a struct local, and all four of its fields are set before it is
                        // passed, as C# requires for an unassigned local.
                        rank.Rank = _current_first_index + e + 1;
                        rank.Name = GlobalDatas.Instance.ArcadeDatas.ArcadeScores[index].Name[e];
                        rank.Score = GlobalDatas.Instance.ArcadeDatas.ArcadeScores[index].Score[e];
                        rank.Build = GlobalDatas.Instance.ArcadeDatas.ArcadeScores[index].Build[e];
                        RefreshRankLine(e, rank);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the page first, so stale rows do not stay while the request is pending. GetScores
        /// then sends the request, and its callback fills the rows.
        /// </summary>
        private void LoadFromOnlineDatas(LeaderboardMode mode, int start, int end)
        {
            for (int e = 0; e < NB_RANKS_DISPLAYED; e++)
                ClearRankLine(e);

            GetScores(start, end);
        }

        /// <summary>
        /// Asks for the entries around the current user, with the counts passed as they stand and
        /// at most 11 entries. It flags the request so that ReadSteamScores can shift the rows,
        /// then freezes input and shows the loading sprite until the callback. Nothing happens when
        /// the mode has no leaderboard handle.
        /// </summary>
        private void GoToMyScore()
        {
            CommunityExpressNS.Leaderboard current_leaderboard = GetLeaderboard(CurrentMode);

            if (current_leaderboard != null)
            {
                current_leaderboard.RequestLeaderboardEntriesAroundCurrentUser(4, 6, 11, OnSteamLeaderboardEntriesCallback);
                _my_score_request = true;
                _waiting_for_response = true;
                GlobalDatas.Instance.LoadingSprite.Visible = true;
            }
        }
        #endregion

        #region Web Connexions

        /// <summary>
        /// Starts an asynchronous form POST of postString. The body is encoded here only to set
        /// ContentLength, and GetDataStreamCallback encodes the same text again from the request
        /// state to write it. The loading sprite stays visible until SendRespCallback hides it.
        /// </summary>
        private static void WebPost(string URI, string postString)
        {
            WebRequest request = WebRequest.Create(URI);
            request.Method = "POST";
            
            byte[] sendData = Encoding.UTF8.GetBytes(postString);
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = sendData.Length;

            RequestState myRequestState = new RequestState();
            myRequestState.Request = request;
            myRequestState.RequestData = new StringBuilder(postString);

			request.BeginGetRequestStream(new AsyncCallback(GetDataStreamCallback), myRequestState);
            GlobalDatas.Instance.LoadingSprite.Visible = true;
        }

        /// <summary>
        /// Runs when the request stream is ready. It writes the form body, closes the stream and
        /// starts waiting for the response. Any exception sets _switch_to_offline, which the next
        /// NetworkCheck turns into a switch to local mode.
        /// </summary>
        private static void GetDataStreamCallback(IAsyncResult ar)
        {
            try
            {
                RequestState myRequestState = (RequestState)ar.AsyncState;
                WebRequest myWebRequest = myRequestState.Request;
                Stream stream = myWebRequest.EndGetRequestStream(ar);
                string requestData = myRequestState.RequestData.ToString();
                byte[] myByteArray = Encoding.UTF8.GetBytes(requestData);
                stream.Write(myByteArray, 0, myByteArray.Length);
                stream.Close();

                myWebRequest.BeginGetResponse(new AsyncCallback(SendRespCallback), myRequestState);
                if (stream != null)
                    stream.Close();
            }
            catch (Exception)
            {
                _switch_to_offline = true;
            }
        }

        /// <summary>
        /// Only confirms that the POST got a response and closes it; the body is not read. On an
        /// exception it flags the switch to local mode. The loading sprite is hidden either way.
        /// </summary>
        private static void SendRespCallback(IAsyncResult ar)
        {
            try
            {

            RequestState myRequestState = (RequestState)ar.AsyncState;
            WebRequest myWebRequest = myRequestState.Request;
            WebResponse myWebResponse = myWebRequest.EndGetResponse(ar);

                if (myWebResponse != null)
                    myWebResponse.Close();
            }
             catch (Exception)
            {
                _switch_to_offline = true;
            }
            GlobalDatas.Instance.LoadingSprite.Visible = false;
        }

        /// <summary>
        /// Starts an asynchronous GET whose reply GetRespCallback parses. Like GetScores, it clears
        /// _list_end and freezes input until the callback.
        /// </summary>
        private static void WebGet(string URI)
        {
            WebRequest request = WebRequest.Create(URI);
            request.Method = "GET";

            RequestState myRequestState = new RequestState();
            myRequestState.Request = request;

            // Start the asynchronous request.
            request.BeginGetResponse(new AsyncCallback(GetRespCallback), myRequestState);
            _list_end = false;
            _waiting_for_response = true;
            GlobalDatas.Instance.LoadingSprite.Visible = true;
        }

        /// <summary>
        /// Reads the whole reply body, parses it with ReadScores and fills the rows. Any empty row
        /// marks the end of the list. On any exception, including a bad number in the reply, it
        /// flags the switch to local mode. Input is unfrozen and the HUD refreshed whether or not
        /// it succeeded.
        /// </summary>
        private static void GetRespCallback(IAsyncResult ar)
        {
            try
            {
                RequestState myRequestState = (RequestState)ar.AsyncState;
                WebRequest myWebRequest = myRequestState.Request;
                WebResponse myWebResponse = myWebRequest.EndGetResponse(ar);
                Stream stream = myWebResponse.GetResponseStream();

                StreamReader read = new StreamReader(stream);
                string response = read.ReadToEnd();
                if (read != null)
                    read.Close();
                if (myWebResponse != null)
                    myWebResponse.Close();

                RankLine[] ranks = ReadScores(response);

                // The loop covers the extra row too. RefreshRankLine and ClearRankLine ignore it,
                // but a missing extra row still sets _list_end.
                for (int i = 0; i < NB_RANKS_DISPLAYED + 1; i++)
                {
                    if (ranks[i].Score == -1)
                    {
                        ClearRankLine(i);
                        _list_end = true;
                    }
                    else
                        RefreshRankLine(i, ranks[i]);
                }
            }
            catch (Exception)
            {
                _switch_to_offline = true;
            }
            _waiting_for_response = false;
            GlobalDatas.Instance.LoadingSprite.Visible = false;
            UpdateHUD();
        }

        #endregion

        /// <summary>
        /// Uploads a finished run with the KeepBest method and the build as score details. For
        /// every mode but boss rush it then rebuilds the global arcade score, because the global
        /// board holds the sum of the room scores.
        /// </summary>
        public static void SendSteamScore(int score, List<int> build, int mode)
        {
            CommunityExpressNS.Leaderboard current_leaderboard = GetLeaderboard((LeaderboardMode)mode);

            if (current_leaderboard != null)
                current_leaderboard.UploadLeaderboardScore(ELeaderboardUploadScoreMethod.KeepBest, score, build);

            if (mode != (int)LeaderboardMode.LB_BossRush)
                RetrieveAndSendSteamGlobalScore();
        }

        /// <summary>
        /// Starts the chain that reads the player's own entry on rooms 1 to 6 one after another and
        /// uploads their sum. The sum and the step counter are reset first. If room 1 has no
        /// handle, the chain never starts and a message is written to the console.
        /// </summary>
        public static void RetrieveAndSendSteamGlobalScore()
        {
            CommunityExpressNS.Leaderboard l_arcade_1 = GetLeaderboard(LeaderboardMode.LB_ArcadeRoom1);

            if (l_arcade_1 != null)
            {
                SubmittingGlobalScore = true;
                CurrentGlobalScore = 0;
                CurrentArcadeIndexRequest = 1;
                // The arguments 0, 0, 1 ask for the entries around the current user with a limit
                // of one, so entries[0] is read as the player's own entry in the callback.
                l_arcade_1.RequestLeaderboardEntriesAroundCurrentUser(0, 0, 1, OnRetrieveSteamGlobalScoreCallback);
            }
            else
                System.Console.WriteLine("Failed to submit global score...");
        }

        /// <summary>
        /// Each call adds the score of the room it was waiting for, then requests the next room and
        /// advances the counter. For example, rooms with 1200, 800, no entry, 500, 0 and 300 sum to
        /// 2800. A room with no entry adds nothing, and a missing handle ends the chain early
        /// without uploading.
        /// </summary>
        public static void OnRetrieveSteamGlobalScoreCallback(LeaderboardEntries entries)
        {
            SubmittingGlobalScore = false;

            switch (CurrentArcadeIndexRequest)
            {
                case 1:
                    if (entries != null && entries.Count > 0)
                        CurrentGlobalScore += entries[0].Score;
                    CommunityExpressNS.Leaderboard l_arcade_2 = GetLeaderboard(LeaderboardMode.LB_ArcadeRoom2);
                    if (l_arcade_2 != null)
                    {
                        CurrentArcadeIndexRequest = 2;
                        SubmittingGlobalScore = true;
                        l_arcade_2.RequestLeaderboardEntriesAroundCurrentUser(0, 0, 1, OnRetrieveSteamGlobalScoreCallback);
                    }
                    break;
                case 2:
                    if (entries != null && entries.Count > 0)
                        CurrentGlobalScore += entries[0].Score;
                    CommunityExpressNS.Leaderboard l_arcade_3 = GetLeaderboard(LeaderboardMode.LB_ArcadeRoom3);
                    if (l_arcade_3 != null)
                    {
                        CurrentArcadeIndexRequest = 3;
                        SubmittingGlobalScore = true;
                        l_arcade_3.RequestLeaderboardEntriesAroundCurrentUser(0, 0, 1, OnRetrieveSteamGlobalScoreCallback);
                    }
                    break;
                case 3:
                    if (entries != null && entries.Count > 0)
                        CurrentGlobalScore += entries[0].Score;
                    CommunityExpressNS.Leaderboard l_arcade_4 = GetLeaderboard(LeaderboardMode.LB_ArcadeRoom4);
                    if (l_arcade_4 != null)
                    {
                        CurrentArcadeIndexRequest = 4;
                        SubmittingGlobalScore = true;
                        l_arcade_4.RequestLeaderboardEntriesAroundCurrentUser(0, 0, 1, OnRetrieveSteamGlobalScoreCallback);
                    }
                    break;
                case 4:
                    if (entries != null && entries.Count > 0)
                        CurrentGlobalScore += entries[0].Score;
                    CommunityExpressNS.Leaderboard l_arcade_5 = GetLeaderboard(LeaderboardMode.LB_ArcadeRoom5);
                    if (l_arcade_5 != null)
                    {
                        CurrentArcadeIndexRequest = 5;
                        SubmittingGlobalScore = true;
                        l_arcade_5.RequestLeaderboardEntriesAroundCurrentUser(0, 0, 1, OnRetrieveSteamGlobalScoreCallback);
                    }
                    break;
                case 5:
                    if (entries != null && entries.Count > 0)
                        CurrentGlobalScore += entries[0].Score;
                    CommunityExpressNS.Leaderboard l_arcade_6 = GetLeaderboard(LeaderboardMode.LB_ArcadeRoom6);
                    if (l_arcade_6 != null)
                    {
                        CurrentArcadeIndexRequest = 6;
                        SubmittingGlobalScore = true;
                        l_arcade_6.RequestLeaderboardEntriesAroundCurrentUser(0, 0, 1, OnRetrieveSteamGlobalScoreCallback);
                    }
                    break;
                case 6:
                    if (entries != null && entries.Count > 0)
                        CurrentGlobalScore += entries[0].Score;

                    // After room 6 the sum goes to the global board with KeepBest and a build of
                    // all 255, which RefreshRankLine shows as no icons.
                    CommunityExpressNS.Leaderboard l_global = GetLeaderboard(LeaderboardMode.LB_GlobalArcade);
                    if (l_global != null)
                        l_global.UploadLeaderboardScore(ELeaderboardUploadScoreMethod.KeepBest, CurrentGlobalScore, new List<int>(new int[] { 255, 255, 255, 255, 255, 255, 255 }));

                    break;
            }
        }

        #region Post & Read scores

        /// <summary>
        /// Builds a form body with the fields name, score, build and mode and posts it with
        /// WebPost. The values are joined into the string as they are, with no encoding step.
        /// </summary>
        public static void SendScore(string name, int score, string build_str, int mode)
        {
            string url_post_data = "name=" + name + "&score=" + score + "&build=" + build_str + "&mode=" + mode;
            WebPost(SERVER_URL + "/leaderboards", url_post_data);
        }

        /// <summary>
        /// Requests the page for CurrentMode. Friend lists are one request of up to 10 entries, and
        /// the global list takes the inclusive rank range from LoadDatas with a limit of 11. With
        /// no handle for the mode, no request is made and the rows stay cleared.
        /// </summary>
        public void GetScores(int start, int end)
        {
            CommunityExpressNS.Leaderboard current_leaderboard = GetLeaderboard(CurrentMode);

            if (current_leaderboard != null)
            {
                GlobalDatas.Instance.LoadingSprite.Visible = true;
                if (_current_state == LeaderboardState.LB_FriendState)
                    current_leaderboard.RequestFriendLeaderboardEntries(10, OnSteamLeaderboardEntriesCallback);
                else
                    current_leaderboard.RequestLeaderboardEntries(start, end, 11, OnSteamLeaderboardEntriesCallback);
                // These are set after the request call, so a reply handled later through
                // RunCallbacks finds them already set and clears _waiting_for_response itself.
                _list_end = false;
                _waiting_for_response = true;
            }
        }
        
        /// <summary>
        /// Parses a reply of entries split by "/", each as name:score:build with the build as up to
        /// seven numbers split by "-". For example, "Ana:1200:0-1-2-3-0-1-2/" gives Name Ana, Score
        /// 1200, Rank _current_first_index + 1 and Build {0,1,2,3,0,1,2}. Missing, blank or
        /// malformed entries become empty rows with Score -1. The array always has
        /// NB_RANKS_DISPLAYED + 1 entries.
        /// </summary>
        public static RankLine[] ReadScores(string s)
        {
            RankLine[] ranks = new RankLine[NB_RANKS_DISPLAYED + 1];

            // A trailing "/" yields a last blank piece, which the Trim check turns into an empty
            // row.
            string[] lines = Regex.Split(s, "/");

            for (int i = 0; i < NB_RANKS_DISPLAYED + 1; i++)
            {
                if ((lines.Length > i) && (lines[i].Trim() != ""))
                {
                    // Only exactly three parts count as an entry. Any other count, for example a
                    // name containing ":", makes the row empty.
                    string[] parts = Regex.Split(lines[i], ":");
                    if (parts.Length == 3)
                    {
                        ranks[i].Name = parts[0].Trim();
                        ranks[i].Score = Int32.Parse(parts[1].Trim());
                        ranks[i].Rank = _current_first_index + i + 1;

                        // A build with fewer than seven numbers leaves the remaining bytes at 0,
                        // the array default, which is a valid index and not the 255 empty marker.
                        string[] parts_build = Regex.Split(parts[2], "-");
                        ranks[i].Build = new byte[7]; 
                        for (int j = 0; j < 7; j++)
                            if(parts_build.Length > j)
                                ranks[i].Build[j] = (byte)(Int32.Parse(parts_build[j]));
                    }
                    else
                    {
                        ranks[i].Name = "--";
                        ranks[i].Score = -1;
                        ranks[i].Rank = _current_first_index + i + 1;
                        ranks[i].Build = new byte[7] { 255, 255, 255, 255, 255, 255, 255 }; //-1 here
                    }
                }
                else
                {
                    ranks[i].Name = "--";
                    ranks[i].Score = -1;
                    ranks[i].Rank = _current_first_index + i + 1;
                    ranks[i].Build = new byte[7] { 255, 255, 255, 255, 255, 255, 255 };
                }
            }

            return ranks;
        }

        /// <summary>
        /// Fills the page from a CommunityExpress reply. Rows whose score is -1 are cleared and set
        /// _list_end, so a reply without the extra eleventh entry hides PageDown. A null reply
        /// leaves the cleared rows as they are. Input is unfrozen and the HUD refreshed in every
        /// case.
        /// </summary>
        public static void OnSteamLeaderboardEntriesCallback(LeaderboardEntries leaderboardEntries)
        {
            if (leaderboardEntries != null)
            {
                RankLine[] ranks = ReadSteamScores(leaderboardEntries);

                for (int i = 0; i < NB_RANKS_DISPLAYED + 1; i++)
                {
                    if (ranks[i].Score == -1)
                    {
                        ClearRankLine(i);
                        _list_end = true;
                    }
                    else
                        RefreshRankLine(i, ranks[i]);
                }
            }
            // Clearing the my-score flag here means only the reply to GoToMyScore's request is
            // treated as an around-the-user result.
            _my_score_request = false;
            _waiting_for_response = false;
            GlobalDatas.Instance.LoadingSprite.Visible = false;
            UpdateHUD();
        }

        /// <summary>
        /// Turns CommunityExpress entries into RankLines and sets _current_first_index from the
        /// lowest global rank received, so paging carries on from where the reply landed. For
        /// example, entries ranked 41 to 51 set the index to 40. Slots with no entry are filled as
        /// empty rows with Score -1 and a build of all 255.
        /// </summary>
        public static RankLine[] ReadSteamScores(LeaderboardEntries leaderboardEntries)
        {
            RankLine[] ranks = new RankLine[NB_RANKS_DISPLAYED + 1];

            int rank = 0;

            // Starting from the first entry and then taking the minimum keeps the index right even
            // if entries arrive out of rank order.
            if (leaderboardEntries.Count > 0)
                _current_first_index = leaderboardEntries[0].GlobalRank - 1;

            foreach (CommunityExpressNS.LeaderboardEntry leaderboardEntry in leaderboardEntries)
            {
                _current_first_index = Math.Min((leaderboardEntry.GlobalRank - 1), _current_first_index);
                ranks[rank].Name = leaderboardEntry.PersonaName;

                ranks[rank].Rank = leaderboardEntry.GlobalRank;
                ranks[rank].Score = leaderboardEntry.Score;

                // Copies up to seven score detail values into the build, and pads the rest with
                // 255 so missing slots show no icon. An entry without details keeps a null Build,
                // and RefreshRankLine then hides all its icons.
                if (leaderboardEntry.ScoreDetails != null)
                {
                    ranks[rank].Build = new byte[7];
                    int j = 0;
                    foreach (int elem in leaderboardEntry.ScoreDetails)
                    {
                        if (j < 7)
                            ranks[rank].Build[j] = (byte)elem;
                        j++;
                    }
                    for (int k = j; k < 7; k++)
                        ranks[rank].Build[k] = 255;
                }

                rank++;
            }

            //Fill list with "empty" entries
            for (int i = rank; i < NB_RANKS_DISPLAYED + 1; i++)
            {
                // Empty rows carry a rank continuing from _current_first_index, but with Score -1
                // they are cleared rather than shown.
                ranks[i].Name = "--";
                ranks[i].Score = -1;
                ranks[i].Rank = _current_first_index + i + 1;
                ranks[i].Build = new byte[7] { 255, 255, 255, 255, 255, 255, 255 }; //-1 here
            }

            // When a my-score reply is full and the player is its eleventh entry, the player would
            // fall on the hidden detection row. The rows are shifted up by one so the player shows
            // on the last visible row. For example, ranks 40 to 50 with the player at 50 become
            // rows showing 41 to 50.
            if ((_my_score_request) && (leaderboardEntries.Count == (NB_RANKS_DISPLAYED+1)) 
                && (CommunityExpress.Instance.User != null) 
                && (leaderboardEntries[NB_RANKS_DISPLAYED].SteamID == CommunityExpress.Instance.User.SteamID))
            {
                // After the shift the last slot is empty, so the callback sets _list_end and
                // PageDown is hidden for this view.
                for (int i = 0; i < (ranks.Length - 1); i++)
                    ranks[i] = ranks[i + 1];
                ranks[ranks.Length - 1].Name = "--";
                ranks[ranks.Length - 1].Score = -1;
                ranks[ranks.Length - 1].Rank = _current_first_index + ranks.Length;
                ranks[ranks.Length - 1].Build = new byte[7] { 255, 255, 255, 255, 255, 255, 255 }; //-1 here
                // The index follows the new top row; in the example above it becomes 40, so the
                // next page starts at rank 51.
                _current_first_index = ranks[0].Rank - 1;
            }
            return ranks;
        }
        #endregion
    }
}
