/*
 * Sets up a gameplay room. CustomInitialize resets the per-room fields and picks a room-wave class
 * by reflection from the stage, room and mode globals. It then preloads level, enemy, weapon,
 * sound and HUD content and places the camera for the intro. The order is fixed: RoomWaves must
 * exist before its exit time and camera bounds are read, and _have_items must be set before
 * LoadHUD chooses pause-menu labels. LoadHUD registers textures with the HUD manager and creates
 * named windows, some parented to others by name. The properties expose fields that
 * CustomInitialize seeds and that other code reads while the room runs.
 */
using System;
using System.Collections.Generic;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using FlatRedBall;
using Microsoft.Xna.Framework;
using IxnoVik.Entities.WaveManagement;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using NorroLor;
using EasyPak;
using FlatRedBall.Input;
using IxnoVik.GraphicEngine;
using IxnoVik.Locales;
using IxnoVik.HUD;
using IxnoVik.Entities;

namespace IxnoVik.Screens
{
    public partial class GameplayScreen
    {
        #region Initialize

        /// <summary>
        /// Holds no state of its own and mirrors whether ExitGate is currently active.
        /// </summary>
        public bool IsExitAvailable
        {
            get { return ExitGate.IsActive; }
        }

        #region Custom Content Loading

        public bool EnergizerActive
        {
            get { return _energizer_active; }
            set { _energizer_active = value; }
        }

        /// <summary>
        /// Remaining camera-shake time. CustomInitialize sets it to 0, so a new room starts with no
        /// shake.
        /// </summary>
        public float CameraShake
        {
            get { return _camera_shake_timer; }
            set { _camera_shake_timer = value; }
        }

        #region Plateau

        /// <summary>
        /// Stays true after the intro timer runs out for as long as the HUD dialog box is open.
        /// CustomInitialize sets the timer to 1, so a freshly set-up room always reports being in
        /// the intro.
        /// </summary>
        public bool IsInIntro
        {
            get
            {
                return _intro_timer > 0 || SP_Game.HUDManager.DialogBox.IsOpen;
            }
        }

        /// <summary>
        /// Read-only, so the intro length can only change inside this class.
        /// </summary>
        public float IntroTimer
        {
            get { return _intro_timer; }
        }

        #endregion

        /// <summary>
        /// Set once per room in CustomInitialize: true on Stage7Screen or whenever a boss-rush
        /// level is selected (BOSS_RUSH_LEVEL &gt;= 0).
        /// </summary>
        public bool NoDialogMode
        {
            get
            {
                return _no_dialog;
            }
        }

        /// <summary>
        /// Runs the room set-up in a fixed order: reset fields, build RoomWaves, preload content,
        /// build the HUD, then place the camera. Later steps read values that earlier steps
        /// produce, such as RoomWaves, _have_items and ScoreManager.GM.
        /// </summary>
        public void CustomInitialize()
        {
            IsBossMode = false;

            // True when at least one item or one upgrade is available. LoadHUD uses it to decide
            // whether the pause menu offers a return to customization.
            _have_items = GlobalDatas.Instance.CurrentDatas.AvailableItemsList.Count > 0 || GlobalDatas.Instance.CurrentDatas.AvailableUpgradesList.Count > 0;

            _is_in_level_completed_screen = false;
            RenderManager.Instance.Load(false, false);
            
            // Initialize the camera
            Renderer.Camera.Position = new Vector3(CameraPositionX, CameraPositionY, CameraPositionZ);
            // The camera is aimed at the world origin, and its up vector is taken from the
            // rotation this produces, so up stays consistent with the look direction.
            Renderer.Camera.SetLookAtRotationMatrix(new Vector3(0, 0, 0));
            Renderer.Camera.UpVector = Renderer.Camera.RotationMatrix.Up;
            Renderer.Camera.FieldOfView = FieldOfView;

            // Stats are cleared at every room start, before ScoreManager.UpdateScore runs further
            // down.
            GlobalDatas.Instance.ResetStats();

            // These capacities only size the first allocation, and the lists grow past them.
            // Replacing the lists drops whatever the previous room left in them.
            _environement_rotations = new List<RotationParameters>(20);

            _laser_beam_list = new List<SPG_LaserBeam>(10);

            _preload_models = new List<SPG_ModelDrawableBatch>();

            // Init variable for player death.
            _retry = false;

            // Init variables for main ship.
            _shield_timer = 0f;
            _event_timer = 0f;
            _alert_timer = 0f;
            _nb_alert_blinks = 0;
            // Every room starts at the lowest rank letter, 'F'.
            _rank = 'F';

            // Time at room start, taken from the frame clock. Elapsed room time is measured from
            // it.
            beginTime = (float)TimeManager.CurrentTime;

            // Hands the score manager a static reference to this screen before its LoadHUD and
            // UpdateScore are called below.
            ScoreManager.GM = this;

            // The previous room's waves are destroyed and the reference cleared before a new wave
            // object is built.
            RoomWaves.Destroy();

            RoomWaves = null;

            // Chooses the wave namespace. Arcade boss rush uses the current stage, arcade without
            // boss rush uses ArcadeMode, Stage7Screen maps the boss mode to an earlier stage, and
            // every other case uses the current stage. For example, CurrentStage "Stage3Screen"
            // with NextRoom R builds "IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen.R".
            if(ItemChoiceScreen.ARCADE_MODE)
            {
                if (ItemChoiceScreen.BOSS_RUSH_LEVEL >= 0)
                {
                    // Wave classes are found by reflection from the namespace
                    // "IxnoVik.Entities.WaveManagement.RoomWaves.<stage>.<room>", so renaming a
                    // stage screen or a room class breaks loading at runtime, not at compile time.
                    RoomWaves = Activator.CreateInstance(Type.GetType("IxnoVik.Entities.WaveManagement.RoomWaves." + GlobalDatas.Instance.CurrentStage + "." + GlobalDatas.Instance.NextRoom), (ScreenManager.CurrentScreen.ContentManagerName)) as BaseRoomWaves;
                }
                else
                {
                    // The wave class is constructed with the current screen's content manager name
                    // as its only argument, so its content is tied to that manager.
                    RoomWaves = Activator.CreateInstance(Type.GetType("IxnoVik.Entities.WaveManagement.RoomWaves.ArcadeMode." + GlobalDatas.Instance.NextRoom), ScreenManager.CurrentScreen.ContentManagerName) as BaseRoomWaves;
                }
            }
            else
            {
                // Stage7Screen replays bosses from stages 1 to 6. Each of the six boss modes
                // selects the namespace of the stage it belongs to. Any other NextGameMode matches
                // no case and leaves RoomWaves null.
                if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                {
                    switch (GlobalDatas.Instance.NextGameMode)
                    {
                        case GameMode.FPPBoss:
                            RoomWaves = Activator.CreateInstance(Type.GetType("IxnoVik.Entities.WaveManagement.RoomWaves." + "Stage1Screen" + "." + GlobalDatas.Instance.NextRoom), (ScreenManager.CurrentScreen.ContentManagerName)) as BaseRoomWaves;
                            break;
                        case GameMode.JungleBoss:
                            RoomWaves = Activator.CreateInstance(Type.GetType("IxnoVik.Entities.WaveManagement.RoomWaves." + "Stage2Screen" + "." + GlobalDatas.Instance.NextRoom), (ScreenManager.CurrentScreen.ContentManagerName)) as BaseRoomWaves;
                            break;
                        case GameMode.VolcanoBoss:
                            RoomWaves = Activator.CreateInstance(Type.GetType("IxnoVik.Entities.WaveManagement.RoomWaves." + "Stage3Screen" + "." + GlobalDatas.Instance.NextRoom), (ScreenManager.CurrentScreen.ContentManagerName)) as BaseRoomWaves;
                            break;
                        case GameMode.JunkBoss:
                            RoomWaves = Activator.CreateInstance(Type.GetType("IxnoVik.Entities.WaveManagement.RoomWaves." + "Stage4Screen" + "." + GlobalDatas.Instance.NextRoom), (ScreenManager.CurrentScreen.ContentManagerName)) as BaseRoomWaves;
                            break;
                        case GameMode.IceBoss:
                            RoomWaves = Activator.CreateInstance(Type.GetType("IxnoVik.Entities.WaveManagement.RoomWaves." + "Stage5Screen" + "." + GlobalDatas.Instance.NextRoom), (ScreenManager.CurrentScreen.ContentManagerName)) as BaseRoomWaves;
                            break;
                        case GameMode.QuanticBoss:
                            RoomWaves = Activator.CreateInstance(Type.GetType("IxnoVik.Entities.WaveManagement.RoomWaves." + "Stage6Screen" + "." + GlobalDatas.Instance.NextRoom), (ScreenManager.CurrentScreen.ContentManagerName)) as BaseRoomWaves;
                            break;
                    }
                }
                else

                    RoomWaves = Activator.CreateInstance(Type.GetType("IxnoVik.Entities.WaveManagement.RoomWaves." + GlobalDatas.Instance.CurrentStage + "." + GlobalDatas.Instance.NextRoom), (ScreenManager.CurrentScreen.ContentManagerName)) as BaseRoomWaves;

                
            }

            // Requires a non-null RoomWaves, so the reflection lookup above must have resolved a
            // BaseRoomWaves subclass.
            _exit_timer = RoomWaves.TimeToExitRoom;

            // Init variable for score manager.
            _score_timer = 0f;
            // Score animation starts from scratch: no state, first animation index, timer at 0.
            _score_state = ScoreState.None;
            _current_score_anim_index = 0;

            _camera_zoom = 1;

            _camera_shake_timer = 0;

            _current_pause_option = 0;
            // Four entries match the four main pause windows built in LoadHUD: resume, restart,
            // main-menu/quit and arcade option. Index 0 selects resume.
            _nb_pause_options = 4;
            _refresh_pause = false;
            _back_to_main = false;
            
            _no_dialog = GlobalDatas.Instance.CurrentStage == "Stage7Screen" ||  ItemChoiceScreen.BOSS_RUSH_LEVEL >= 0;

            // Story mode preloads no rooms here. Arcade preloads the ArcadeMode rooms, and boss
            // rush preloads the Stage7Screen rooms.
            if (ItemChoiceScreen.ARCADE_MODE)
            {
                if(ItemChoiceScreen.BOSS_RUSH_LEVEL < 0)
                {
                    MazeScreen.PreloadRooms("ArcadeMode");

                }
                else
                {
                    MazeScreen.PreloadRooms("Stage7Screen");
                }
                
            }


            // Runs after RoomWaves is built and before any enemy, weapon or HUD preloading.
            LoadLevel();

            if(ItemChoiceScreen.ARCADE_MODE)
            {
                if (ItemChoiceScreen.BOSS_RUSH_LEVEL < 0)
                {
                    // Only arcade without boss rush preloads arcade enemies, so boss rush skips
                    // enemy preloading here. Story mode uses PreloadEnemies, and weapons, sounds
                    // and the HUD are loaded in every mode.
                    PreloadArcadeEnemies();

                }
            }
            else
            {
                PreloadEnemies();
            }
            PreloadWeapons();

            LoadSounds();

            // Must follow the _have_items assignment above, because the pause-menu labels depend
            // on it.
            LoadHUD();

            InitOffsets();

            InitAirstrikes();

            // Called after ScoreManager.GM is set and after both the player and score-manager HUD
            // loads have run.
            ScoreManager.UpdateScore();

            // Start of level physics.
            _intro_timer = 1f;
            // Together with the 1-second intro timer, pausing the wave manager holds back waves
            // while the intro plays.
            WaveManager.Pause = true;

            // Runs after LoadHUD, whose windows raise their Depth values, so the sprite list is
            // sorted with those depths in place.
            RenderManager.Instance.ReOrderSpriteListByZ();

            // The teleport particle system can come back null, so KeepAlive is set only when it
            // exists.
            _teleport_particles = RenderManager.Instance.AddParticlesSystem("Hero_Teleport", Vector3.Zero);
            
            if (_teleport_particles != null)
            {
                _teleport_particles.KeepAlive = true;
            }

            _incoming_timer = 0.2f;

            // Attack and BonusRoom clamp the camera to the room's bounds and use the plain offset
            // around the player. Every other mode scales the offset by INTRO_ZOOM for the intro.
            // For example, an offset of (0, -10, 50) with INTRO_ZOOM 2 puts the camera at (0, -20,
            // 100) plus the player's X and Y.
            if (GlobalDatas.GetCurrentGameMode() != GameMode.Attack && GlobalDatas.GetCurrentGameMode() != GameMode.BonusRoom)
            {
                Renderer.Camera.Position = new Vector3(CameraPositionX, CameraPositionY, CameraPositionZ) * INTRO_ZOOM + new Vector3(PlayerInstance.X, PlayerInstance.Y, 0);
            }
            else
            {
                Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX;
                Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX;
                Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY;
                Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY;

                Renderer.Camera.Position = new Vector3(CameraPositionX, CameraPositionY, CameraPositionZ) + new Vector3(PlayerInstance.X, PlayerInstance.Y, 0);
            }

            if (SP_Game.CustomInputManager.IsMouseKeyboardControl() && !PlayerInstance.FredMode)
            {
                // All three points have Z 0.1, so the plane is parallel to the XY plane just above
                // the floor. It is built only for mouse/keyboard control when FredMode is off.
                RoomFloor = new Microsoft.Xna.Framework.Plane(new Vector3(-100, 100, 0.1f), new Vector3(-100, -100, 0.1f), new Vector3(100, 100, 0.1f));

                if (PlayerInstance != null)
                    PlayerInstance.LoadCursorData();
            }

            // Camera interpolation and per-room input state are zeroed so nothing carries over
            // from a previous room.
            _cam_lerp_start_position = Vector3.Zero;
            _cam_lerp_end_position = Vector3.Zero;
            _cam_lerp_amount = 0f;
            _last_cam_position = Vector3.Zero;
            _key_timer = 0f;
            _player_direction = Vector2.Zero;
            _done = false;
            _cursor_visible = false;

            // Unlocked-item computation runs only outside arcade mode.
            if (!ItemChoiceScreen.ARCADE_MODE)
                ComputeUnlockedItem();

            // Reset a second time after all loading, so any value set during the loading calls
            // above is overwritten.
            IsBossMode = false;
        }

        #region HUD

        /// <summary>
        /// Registers every texture the HUD windows name before creating those windows. Each window
        /// is looked up by its string name, and a child names its parent, as the item-description
        /// windows do.
        /// </summary>
        private void LoadHUD()
        {

            PlayerInstance.LoadHUD();

            ScoreManager.LoadHUD();

            SP_Game.HUDManager.LoadTexture("Menus/New_Highscore");

            SP_Game.HUDManager.LoadTexture("Menus/Frame_Room_Score");
            SP_Game.HUDManager.LoadTexture("Menus/Line_Exploit");
            SP_Game.HUDManager.LoadTexture("Menus/Line_Score_Room");
            SP_Game.HUDManager.LoadTexture("Ranks/Ranks_Sheet");
            
            // Load the score sprite.
            SP_Game.HUDManager.LoadTexture("InGame/Score_Frame");
            
            SP_Game.HUDManager.LoadTexture("Menus/Pause_BG");
            SP_Game.HUDManager.LoadTexture("Menus/Frame_Score_Start");

            if(!SP_Game.CustomInputManager.IsMouseKeyboardControl())
                SP_Game.HUDManager.LoadTexture("InGame/Frame_Ship_Buttons");

            // The score frame is raised 15 depth units, and the selection marker below is raised
            // 10.
            _score_sprite = SP_Game.HUDManager.AddWindow("Score", "InGame/Score_Frame", new Vector2(0.87f, 0.09f), true, false, null);
            _score_sprite.TextColor = Color.White;
            _score_sprite.TextPosition = new Vector2(0.1f, .08f);
            _score_sprite.TextFontSize = 14;
            _score_sprite.Depth += 15;


            // Cuts a 10x10 region at (580, 115) out of the ranks sheet. The marker starts hidden.
            _select_sprite = SP_Game.HUDManager.AddWindow("Select", "Ranks/Ranks_Sheet", new Rectangle(580, 115, 10, 10), new Vector2(0.5f), true, false, null);
            _select_sprite.Depth += 10;

            _select_sprite.Visible = false;
            // Pause sprite
            var pause_sprite = SP_Game.HUDManager.AddWindow("Pause", "Menus/Pause_BG", new Vector2(0.5f), false, false, null);
            pause_sprite.Depth += 100;
            pause_sprite.TextFontSize = 18;
            pause_sprite.TextColor = Color.White;
            pause_sprite.SetText(Strings.PauseText);
            pause_sprite.TextPosition = new Vector2(-3.5f, -1f);
            pause_sprite.Scale = new Vector2(50, 50);

            // Main pause options sit on rows 0.03 apart, from 0.42 to 0.51. The confirm windows
            // further down reuse the rows 0.42, 0.45 and 0.48.
            var option = SP_Game.HUDManager.AddWindow("Pause_ResumeGame", "", new Vector2(0.1f, 0.42f), false, false, null);
            option.TextColor = Color.White;
            option.TextFontSize = 14;
            option.SetText(Strings.Pause_ResumeGame);
            option.ActiveTextPulsation = false;

            option = SP_Game.HUDManager.AddWindow("Pause_RestartRoom", "", new Vector2(0.1f, 0.45f), false, false, null);
            option.TextColor = Color.White;
            option.TextFontSize = 14;
            option.ActiveTextPulsation = false;
            // In arcade boss rush the restart entry is labelled as a retry instead of a room
            // restart.
            if(ItemChoiceScreen.ARCADE_MODE && ItemChoiceScreen.BOSS_RUSH_LEVEL >= 0)
            {
                option.SetText(Strings.Score_Retry);
            }
            else
                option.SetText(Strings.Pause_RestartRoom);

            option = SP_Game.HUDManager.AddWindow("Pause_MainMenu", "", new Vector2(0.1f, 0.48f), false, false, null);
            option.TextColor = Color.White;
            option.TextFontSize = 14;
            option.ActiveTextPulsation = false;
            if (ItemChoiceScreen.ARCADE_MODE)
            {
                option.SetText(Strings.Pause_BackToCustomization);
            }
            else
            {
                // In story mode with difficulty 0 or 1, outside BonusRoom and NoobRoom and with
                // items available, the entry returns to customization. Otherwise it reads Quit.
                // When difficulty is above 1 outside those rooms it moves up to row 0.45, the row
                // also used by the restart entry.
                if(((int)GlobalDatas.Instance.CurrentDatas.Difficulty <= 1 && GlobalDatas.GetCurrentGameMode() != GameMode.BonusRoom && GlobalDatas.GetCurrentGameMode() != GameMode.NoobRoom && _have_items))
                {
                    option.SetText(Strings.Pause_BackToCustomization);
                }
                else
                {
                    if (((int)GlobalDatas.Instance.CurrentDatas.Difficulty > 1 && GlobalDatas.GetCurrentGameMode() != GameMode.BonusRoom && GlobalDatas.GetCurrentGameMode() != GameMode.NoobRoom))
                    {
                        option.Position = new Vector2(0.1f, 0.45f);
                    }
                    option.SetText(Strings.Pause_Quit);
                }
            }

            option = SP_Game.HUDManager.AddWindow("Pause_ArcadeOption", "", new Vector2(0.1f, 0.51f), false, false, null);
            option.TextColor = Color.White;
            option.TextFontSize = 14;
            option.ActiveTextPulsation = false;
            option.SetText(Strings.Pause_MainMenu);

            option = SP_Game.HUDManager.AddWindow("Pause_Confirm", "", new Vector2(0.1f, 0.42f), false, false, null);
            option.TextColor = Color.White;
            option.TextFontSize = 14;
            option.SetText(Strings.Pause_Sure);

            option = SP_Game.HUDManager.AddWindow("Pause_Confirm_Yes", "", new Vector2(0.1f, 0.45f), false, false, null);
            option.TextColor = Color.White;
            option.TextFontSize = 14;
            option.ActiveTextPulsation = false;
            option.SetText(Strings.Pause_Yes);

            option = SP_Game.HUDManager.AddWindow("Pause_Confirm_No", "", new Vector2(0.1f, 0.48f), false, false, null);
            option.TextColor = Color.White;
            option.TextFontSize = 14;
            option.ActiveTextPulsation = false;
            option.SetText(Strings.Pause_No);

            // Always false here. It is passed to every weapon and ship-button window created
            // below.
            bool show_pause_sprite = false;

            // Create hud
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                // Weapons
                option = SP_Game.HUDManager.AddWindow("Weapon1", "", new Vector2(0.05f, 0.76f), show_pause_sprite, false, null);
                option.TextColor = Color.White;
                option.SetText(SP_Game.CustomInputManager.GetKeyName(SP_Game.CustomInputManager.GetWeaponButton(Xbox360GamePad.Button.LeftShoulder)));
                option.TextFontSize = 10;
                option.TextCentered = true;
                option.Stroke = true;

                option = SP_Game.HUDManager.AddWindow("Weapon2", "", new Vector2(0.05f, 0.92f), show_pause_sprite, false, null);
                option.TextColor = Color.White;
                option.SetText(SP_Game.CustomInputManager.GetKeyName(SP_Game.CustomInputManager.GetWeaponButton(Xbox360GamePad.Button.LeftTrigger)));
                option.TextFontSize = 10;
                option.TextCentered = true;
                option.Stroke = true;

                option = SP_Game.HUDManager.AddWindow("Weapon3", "", new Vector2(0.15f, 0.76f), show_pause_sprite, false, null);
                option.TextColor = Color.White;
                option.SetText(SP_Game.CustomInputManager.GetKeyName(SP_Game.CustomInputManager.GetWeaponButton(Xbox360GamePad.Button.RightShoulder)));
                option.TextFontSize = 10;
                option.TextCentered = true;
                option.Stroke = true;

                option = SP_Game.HUDManager.AddWindow("Weapon4", "", new Vector2(0.15f, 0.92f), show_pause_sprite, false, null);
                option.TextColor = Color.White;
                option.SetText(SP_Game.CustomInputManager.GetKeyName(SP_Game.CustomInputManager.GetWeaponButton(Xbox360GamePad.Button.RightTrigger)));
                option.TextFontSize = 10;
                option.TextCentered = true;
                option.Stroke = true;
            }
            else
            {
                // Uses the ship-button texture loaded above only when not on mouse/keyboard. The
                // window is parented to "Ship".
                option = SP_Game.HUDManager.AddWindow("Pause_Buttons", "InGame/Frame_Ship_Buttons", new Vector2(0.5f), show_pause_sprite, false, "Ship");
            }

            // UpgradeDescription
            SP_Game.HUDManager.LoadTexture("Menus/Frame_Item_Description");

            // Parent window for the unlocked-item popup. Every window below names
            // "Item_Description" as its parent.
            option = SP_Game.HUDManager.AddWindow("Item_Description", "Menus/Frame_Item_Description", new Vector2(0.5f), false, false, null);
            option.TextPosition = new Vector2(0.5f, 0.0425f);
            option.TextCentered = true;
            option.Depth += 10;
            option.SetTextColor(255, 255, 255);
            option.SetText(Strings.ItemUnlocked);
            
            option = SP_Game.HUDManager.AddWindow("Required_Equip_Title", "", new Vector2(0.08f, 0.705f), false, false, "Item_Description");
            option.SetTextColor(128, 128, 128);
            option.SetText(Strings.Upgrade_RequiredEquipment);
            
            option = SP_Game.HUDManager.AddWindow("Required_Equip", "", new Vector2(0.08f, 0.75f), false, false, "Item_Description");
            option.SetTextColor(255, 90, 90);

            option = SP_Game.HUDManager.AddWindow("Item_Icon", "", new Vector2(0.5f, 0.25f), false, false, "Item_Description");

            // Keyboard uses a 44x64 region at half scale, which is 22x32 on screen. Gamepad uses a
            // 32x32 region at full scale, so both icons end up 32 units tall.
            option = SP_Game.HUDManager.AddWindow("A_Item", "Buttons/Buttons_Sheet", SP_Game.CustomInputManager.IsMouseKeyboardControl() ? new Rectangle(190, 0, 44, 64) : new Rectangle(5, 5, 32, 32), new Vector2(0.86f, 0.9f), false, false, "Item_Description");
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl()) option.Scale = new Vector2(0.5f);
            option.SetTextColor(255, 255, 255);

            option = SP_Game.HUDManager.AddWindow("Description_Title", "", new Vector2(0.08f, 0.4f), true, false, "Item_Description");
            option.SetTextColor(255, 255, 255);
            option.TextFontSize = 12;

            option = SP_Game.HUDManager.AddWindow("Description_Text", "", new Vector2(0.08f, 0.5f), true, false, "Item_Description");
            option.SetTextColor(128, 128, 128);
        }
        #endregion
        
        #region Preload

        /// <summary>
        /// Static, so one content manager is shared by every GameplayScreen instance and outlives a
        /// single room.
        /// </summary>
        public static EasyPak.PakContentManager EnemiesContent
        {
            get { return _enemies_content; }
            set { _enemies_content = value; }
        }

        public static EasyPak.PakContentManager MapsContent
        {
            get { return _maps_content; }
            set { _maps_content = value; }
        }

        /// <summary>
        /// Replaced by a new empty list in each CustomInitialize, so models preloaded for an
        /// earlier room are no longer held here.
        /// </summary>
        public List<SPG_ModelDrawableBatch> PreloadModels
        {
            get { return _preload_models; }
        }

        #endregion
        #region Sound

        /// <summary>
        /// Audio loading is handled entirely by the shared audio manager.
        /// </summary>
        private void LoadSounds()
        {
            SP_Game.AudioManager.LoadAudioContent();
        }

        #endregion

        #endregion

        #endregion
    }
}
