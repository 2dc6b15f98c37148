/*
 * Runs a stage's hexagonal maze hub. It reads the maze grid from an XML .MAZ file into MazeCell
 * objects and reveals cells step by step outward from unlocked ones. It moves the player's circle
 * with keyboard or gamepad and lets the player enter rooms, use checkpoints, teleports, switches,
 * shops and scans through Fred's popups. CustomInitialize builds models, HUD windows and the grid,
 * then restores saved progress. Each frame CustomActivity runs exactly one of three paths: a
 * pending screen change, the end-of-stage score animation, or the normal chain of timed updates
 * followed by cell refresh and player input. Public static flags such as EndGame, MapBought,
 * ScanBought, MoneyGained, INTRO_ENABLED and NoFred outlive a screen instance and steer the next
 * one, while SaveMazeDatas copies cell status and position into GlobalDatas before every screen
 * change.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using System.Xml.Serialization;

//Custom
using IxnoVik.HUD;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Graphics;
using IxnoVik.GraphicEngine;
using NorroLor;
using Microsoft.Xna.Framework;
using IxnoVik.MazeDatas;
using IxnoVik.GlobalDataClasses;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Locales;
using System.IO;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Supplies;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Entities.WaveManagement;
using Microsoft.Xna.Framework.Audio;
using DraleTor;
using DraleTor.Objects;
using IxnoVik.LevelEditor.Objects;

using Cue = Microsoft.Xna.Framework.Audio.Cue;
using EasyPak;
#endregion

namespace IxnoVik.Screens
{
    /// <summary>
    /// Subclasses supply the camera offset, field of view, NextMaze and the ScoreLevels list
    /// through the virtual properties and the protected field. CheckScriptedDialogs,
    /// LaunchIntroDialog, TuneShadowCam, PostInitialize and AddToManagersBottomUp are empty hooks
    /// here that subclasses can override.
    /// </summary>
    public class MazeScreen : Screen
    {
        /// <summary>
        /// Static, so the opened rooms pak outlives the screen instance. PreloadRooms replaces it
        /// only when the stage name changes.
        /// </summary>
        protected static PakContentManager _rooms_content;
        public static PakContentManager RoomsContent
        {
            get { return _rooms_content; }
            set { _rooms_content = value; }
        }

        /// <summary>
        /// This class never assigns this field. Every AddInstancedModel call in CustomInitialize
        /// reads it as it stands, so whatever is stored through CellsContent beforehand is the
        /// source of all cell models.
        /// </summary>
        protected static PakContentManager _cells_content;
        public static PakContentManager CellsContent
        {
            get { return _cells_content; }
            set { _cells_content = value; }
        }

        /// <summary>
        /// World-unit distance from the player circle's centre to the selected cell's collision
        /// centre beyond which RefreshCells drops the selection and hides the A prompt.
        /// </summary>
        public static float MAX_SELECTION_DISTANCE = 4;
        /// <summary>
        /// Delay between successive reveal steps. RevealVisibleCells arms _revealing_timer with it
        /// whenever a cell was revealed, so a chain of five newly visible cells plays out over
        /// about one second.
        /// </summary>
        public static float TIME_BETWEEN_REVEAL = 0.2f;
        public static float STAGE_SCORE_TIMER = 2.0f;
        /// <summary>
        /// Pause between steps of the score animation. With seven rank icons the Rooms phase takes
        /// about 7 × 0.35 = 2.45 seconds before the score lines begin.
        /// </summary>
        private const float SCORE_ANIM_TIMER = 0.35f;
        private const int PULSATING_LIVES_NUMBER = 2;
        /// <summary>
        /// World units per second at which UpdateTeleport slides the player to the target cell. At
        /// 60 frames per second one step is about 0.83 units.
        /// </summary>
        private const float TELEPORT_SPEED = 50f;
        /// <summary>
        /// Length in seconds of the intro descent. Over this span UpdateIntro grows the ship scale
        /// from 0 to 0.2 and lowers the start cell from 20 units above its rest height.
        /// </summary>
        private const float INTRO_TIME = 3;
        /// <summary>
        /// Set to true by RefreshEndStageScreen when it hands over to the next maze, and cleared by
        /// UpdateIntro once the descent ends. While it is set, CustomActivity skips the arrival
        /// teleport and plays the hexagon effect instead.
        /// </summary>
        public static bool INTRO_ENABLED = false;
        /// <summary>
        /// LoadSounds only loads audio content and starts the stage theme when this is true. Going
        /// back to a checkpoint sets it; opening the help slides clears it.
        /// </summary>
        public static bool START_MUSIC = false;

        /// <summary>
        /// Overwritten in CustomInitialize from the stage digit before LoadHUD copies it into the
        /// RepairCost window. ClosePopup deducts it from Money when a repair is accepted.
        /// </summary>
        public static int REPAIR_COST = 75;

        /// <summary>
        /// Read by LoadSavedDatas only when an unlocked item is pending. It then opens the
        /// life-slot description, clears itself and sets _life_slot_obtained.
        /// </summary>
        public static bool UNLOCK_LIFE = false;

        /// <summary>
        /// When either flag is set and _launch_end_stage is still armed, CustomActivity hides the
        /// prompts and calls EndStage once. RefreshEndStageScreen clears the flags when the player
        /// leaves the score screen.
        /// </summary>
        public static bool EndGame = false;
        public static bool TrueEndGame = false;

        /// <summary>
        /// These purchase flags start UpdateMap and UpdateScan. CustomInitialize also starts
        /// _current_map_anim_state at Dialog when either is set, so the animation begins on entry.
        /// MapBought takes precedence over ScanBought.
        /// </summary>
        public static bool MapBought = false;
        public static bool ScanBought = false;

        /// <summary>
        /// Equal to π. Besides being the starting camera angle of the intro, it serves as π in the
        /// hex side angles of CanMoveOnCell and UpdateMovingCell and in the degree-to-radian
        /// conversion of UpdateEnvironementMovements.
        /// </summary>
        private const float INTRO_ANGLE = (float)Math.PI;
        private const float INTRO_ZOOM = 0.5f;

        /// <summary>
        /// Money earned in the last room. It is already included in CurrentDatas.Money, which is
        /// why LoadHUD first shows Money minus MoneyGained and UpdateMoney then counts up to Money.
        /// EndStage reuses it for the score-level money rewards.
        /// </summary>
        public static int MoneyGained = 0;

        /// <summary>
        /// Seconds Fred takes to spin in or out. His scale runs linearly between 0 and 1 over this
        /// time.
        /// </summary>
        private const float FRED_APPEARANCE_TIME = 0.5f;
        /// <summary>
        /// Seconds Fred spends circling the ship after a paid repair. He hops to a new position
        /// when 2 seconds and then 1 second remain.
        /// </summary>
        private const float FRED_REPAIRING_TIME = 3;

        /// <summary>
        /// Serves two rates. _key_timer grows by 80 per second in UpdateKeyboardMovement, and the
        /// checkpoint flag falls 80 units per second in UpdateFlag, so a drop from Z 40 to 0.9
        /// takes about half a second.
        /// </summary>
        private const float KEY_COEFF = 80f;

        /// <summary>
        /// Points per room rank summed into StageScore by EndStage. For example, two S rooms and
        /// three B rooms give 2×6 + 3×4 = 24. Rooms whose letter is not S to E add nothing.
        /// </summary>
        private const int S_RANK_VALUE = 6;
        private const int A_RANK_VALUE = 5;
        private const int B_RANK_VALUE = 4;
        private const int C_RANK_VALUE = 3;
        private const int D_RANK_VALUE = 2;
        private const int E_RANK_VALUE = 1;
        private const int F_RANK_VALUE = 0;

        /// <summary>
        /// Slot indices into _instance_id, filled in this order by CustomInitialize. Slot 1 holds
        /// the repair model in Hardcore and the checkpoint model otherwise.
        /// </summary>
        public enum InstancedCellIndex
        {
            Unrevealed = 0,
            Checkpoint = 1,
            Wall = 2,
            Destroy = 3,
            Defense = 4,
            Survive = 5,
            Empty = 6,
            KeyLock = 7,
            Teleport = 8,
            Exit = 9,
            Shop = 10,
            OneWay = 11,
            OneWaySwitch = 12,
            Block = 13,
            BlockSwitch = 14,
            BonusRoom = 15,
            Scan = 16,
            Paying_Repair = 17
        }

        /// <summary>
        /// Cell kinds read from the maze file. RefreshCells lets Room, Item, Exit, Lock and
        /// BonusRoom cells be selected while they are locked. Checkpoint, Teleport, Exit, Shop,
        /// MovingSwitch, BlockSwitch and Scan cells get the X prompt when the player stands on them
        /// unlocked.
        /// </summary>
        public enum CellType
        {
            None,
            Wall,
            Empty,
            Room,
            Checkpoint,
            Item,
            Exit,
            Start,
            Collision,
            Shop,
            Lock,
            Teleport,
            Moving,
            MovingSwitch,
            Block,
            BlockSwitch,
            BonusRoom,
            Scan,
            Nb
        }

        /// <summary>
        /// The question Fred's popup is asking. None means no popup is open; UpdatePlayerControl,
        /// RefreshCells and CallFred all test for it before acting.
        /// </summary>
        private enum PopupType
        {
            None,
            Potion,
            FullLife,
            Checkpoint,
            NoKey,
            ObtainKey,
            Exit,
            Reward,
            NoPotion,
            Scan,
            ScanNoMoney,
        }

        /// <summary>
        /// Phases of the end-of-stage screen driven by RefreshEndStageScreen. Rooms reveals the
        /// seven rank counters, ScoreLevels reveals the reached score lines, Rank shows the final
        /// letter, and Done waits for Start. TotalScore has no behaviour of its own.
        /// </summary>
        private enum ScoreState
        {
            None,
            Rooms,
            TotalScore,
            ScoreLevels,
            Rank,
            Done,
        }

        /// <summary>
        /// Fred's life cycle, advanced by _fred_timer in UpdateFred. The usual path is Appearing,
        /// Idle with the popup open, then either Repairing followed by Disappearing, or
        /// Disappearing straight away, and finally None.
        /// </summary>
        private enum FredState
        {
            None,
            Appearing,
            Disappearing,
            Repairing,
            Idle,
        }

        /// <summary>
        /// LoadHUD reads Count from this list, so it must be filled before CustomInitialize runs.
        /// EndStage overwrites the ScoreValue of its first five entries from the room count.
        /// </summary>
        protected FlatRedBall.Math.PositionedObjectList<ScoreLevel> ScoreLevels;

        /// <summary>
        /// Grid size from the maze file. _cells is indexed [row i &lt; _height, column j &lt;
        /// _width].
        /// </summary>
        private int _width, _height;

        private MazeCell[,] _cells;
        /// <summary>
        /// The locked, enterable cell the player last bumped into. RefreshCells sets it and clears
        /// it beyond MAX_SELECTION_DISTANCE; LaunchSelectedRoom acts on it.
        /// </summary>
        private MazeCell _selected_cell = null;
        /// <summary>
        /// The unlocked cell under the player, the nearest one when several collide. It starts as
        /// the start cell and RefreshCells only ever replaces it, never clears it, so it always
        /// names the last cell touched.
        /// </summary>
        private MazeCell _over_cell = null;
        private ScoreState _score_state = ScoreState.None;
        private float _score_timer = 0;
        private int _current_score_anim_index = 0;

        /// <summary>
        /// While positive, UpdatePlayerControl is skipped. When it runs out, CustomActivity tries
        /// the next reveal step.
        /// </summary>
        private float _revealing_timer = 0;
        /// <summary>
        /// One-second countdown started by LaunchChangeModeTransition. While it runs,
        /// CustomActivity does nothing else, and at zero it moves to LoadingScreen.
        /// </summary>
        private float _change_mode_timer = 0;

        /// <summary>
        /// True while the arrival teleport particles play on the first frame. UpdateIncoming
        /// returns true during that time so the rest of the frame is skipped.
        /// </summary>
        private bool _incoming_tp = false;
        /// <summary>
        /// Set when leaving for a room's game mode so that audio content is unloaded just before
        /// the switch to LoadingScreen.
        /// </summary>
        private bool _unload_sounds = false;

        /// <summary>
        /// Seconds left before the arcade-unlock banner closes. _open_notif asks UpdateNotif to
        /// create the banner on the next frame it is allowed to run.
        /// </summary>
        private float _open_notif_timer = 0;
        private bool _open_notif = false;
        /// <summary>
        /// Set by ActivateOverRoom on a switch cell. UpdateSwitch zooms out and then flips every
        /// cell; control stays blocked until the flag clears.
        /// </summary>
        private bool _moving_switch = false;
        private bool _block_switch = false;

        /// <summary>
        /// Shared by the map and scan animations (Dialog, Dezoom, Anim, Done). Done is the resting
        /// state, and several input and prompt checks require it.
        /// </summary>
        private MapAnimState _current_map_anim_state;
        /// <summary>
        /// One countdown shared by the map, scan and switch animations. Each animation resets it
        /// before using it.
        /// </summary>
        private float _dezoom_timer = 0f;

        private HUD_Sprite _scan_sprite = null;
        private HUD_Sprite _loading_sprite;
        private HUD_Sprite _loading_sprite_bg;

        protected SPG_ModelDrawableBatch _background_drawable_batch = null;
        private SPG_ModelDrawableBatch _flag = null;
        /// <summary>
        /// One heart sprite per maximum life, heart i at x = 0.05 + 0.021i. OnLifeSlotObtained
        /// appends a new heart when MaxLives grows.
        /// </summary>
        private List<HUD_Sprite> _life_sprites = null;

        private SPG_ModelDrawableBatch _ship_drawable_batch = null;
        /// <summary>
        /// Radius 0.75 circle carrying the player's true position. The ship model copies it every
        /// frame, and all movement, collision and saving work on this circle.
        /// </summary>
        private FlatRedBall.Math.Geometry.Circle _player_collision;

        /// <summary>
        /// Engine trail emitter, created lazily by UpdateHero after the intro, paused on teleports
        /// and mode changes.
        /// </summary>
        private SPG_ParticleHandler _particle_trail = null;

        private HUD_Sprite _a_button_sprite = null;
        private HUD_Sprite _x_button_sprite = null;
        private HUD_Sprite _pop_up = null;
        private PopupType _popup_type = PopupType.None;

        /// <summary>
        /// Copied from ScoreLevels.Count in LoadHUD. EndStage and CustomDestroy use it to remove
        /// the Reward, Level and Tick windows.
        /// </summary>
        private int _nb_score_levels = 0;
        private int _nb_rooms = 0;
        /// <summary>
        /// Thirty rows of (X, Y) reset to -1 in CustomInitialize. LoadStage fills one row per Room,
        /// Item or Exit cell, and _nb_rooms counts the filled rows and is the room total used for
        /// scoring.
        /// </summary>
        private int[,] _room_positions = new int[30, 2];

        /// <summary>
        /// Camera yaw in radians, applied in UpdateCameraPosition and to movement input so that
        /// "up" follows the view.
        /// </summary>
        private float _camera_angle = 0.0f;
        private float _camera_zoom = 1f;
        /// <summary>
        /// Sign gives the direction of a mouse-wheel zoom step and the magnitude its remaining time
        /// (0.25 s). Zero means no zoom step is running.
        /// </summary>
        private float _camera_zoom_timer = 0f;

        /// <summary>
        /// Destination cell while a teleport is running. While it is set, player control, cell
        /// refresh and the pause menu are held back.
        /// </summary>
        private MazeCell _teleport_pos = null;

        /// <summary>
        /// Seconds left in the intro descent. While it is positive, control, saving and the banner
        /// are held back.
        /// </summary>
        private float _intro_timer = 0;

        private SPG_ModelDrawableBatch _fred_drawable_batch;
        private FlatRedBall.Math.Geometry.Circle _fred_collision;
        /// <summary>
        /// Zero means Fred is idle or absent, a positive value counts down the current FredState,
        /// and a negative value makes UpdateFred finish that state on the next frame.
        /// </summary>
        private float _fred_timer = 0;
        private FredState _fred_state;
        private SPG_ParticleHandler _repairing_particles = null;
        private SPG_ParticleHandler _teleport_particles;

        /// <summary>
        /// Animated bones found by InitEnvironementMovements, each with its axis, speed and rest
        /// transform.
        /// </summary>
        protected List<RotationParameters> _environement_rotations = null;

        /// <summary>
        /// True while the item-description panel is open. It blocks cell refresh, the pause menu
        /// and everything after RefreshCells in CustomActivity until Valid is pressed.
        /// </summary>
        private bool _unlocked_popup = false;

        /// <summary>
        /// Pause menu entries by index: 0 resume, 1 back to checkpoint, 2 main menu. _refresh_pause
        /// asks UpdatePauseControls to restyle the entries.
        /// </summary>
        private int _current_pause_option = 0;

        private bool _refresh_pause = false;
        private int _nb_pause_options = 3;
        private HUD_Sprite _select_sprite = null;

        private HUD_Sprite _money_reward = null;
        private HUD_Sprite _life_reward = null;

        /// <summary>
        /// Set when a life-part or life-slot item is shown. CloseUnlockedItem then updates the
        /// receptacle or heart sprites once the panel closes.
        /// </summary>
        private bool _life_slot_obtained = false;
        private bool _life_part_obtained = false;
        /// <summary>
        /// Armed at the end of LoadHUD and cleared the moment the end-of-stage screen is launched,
        /// so EndStage runs only once per visit.
        /// </summary>
        private bool _launch_end_stage = false;

        /// <summary>
        /// Camera offset from the player before zoom and rotation. UpdateCameraPosition multiplies
        /// it by _camera_zoom, so zoom 2 doubles the distance.
        /// </summary>
        public virtual float CameraPositionX
        {
            get;
            set;
        }

        public virtual float CameraPositionY
        {
            get;
            set;
        }

        public virtual float CameraPositionZ
        {
            get;
            set;
        }

        public virtual float FieldOfView
        {
            get;
            set;
        }

        /// <summary>
        /// Screen class name of the following stage. It becomes both CurrentStage and the
        /// LoadingScreen target after the score screen.
        /// </summary>
        public virtual string NextMaze
        {
            get;
            set;
        }

        public int Width
        {
            get
            {
                return _width;
            }
        }

        public int Height
        {
            get
            {
                return _height;
            }
        }

        /// <summary>
        /// Ids of the instanced cell models, indexed by InstancedCellIndex. Eighteen of the twenty
        /// slots are filled; the last two stay 0.
        /// </summary>
        public int[] _instance_id;

        /// <summary>
        /// Called from AddToManagers after the subclass hook. It resets every per-visit field,
        /// loads models and HUD, builds the maze and restores saved state. The load calls at the
        /// end must keep their order because LoadSavedDatas and RevealVisibleCells need the cells
        /// from LoadStage and the windows from LoadHUD.
        /// </summary>
        private void CustomInitialize()
        {
            // CurrentStage is read here before it is overwritten with this class's name further
            // down. This check, the NoFred flag and the achievement unlocks therefore see the
            // value left by the previous screen or save.
            if (GlobalDatas.Instance.CurrentStage == "Stage1Screen"
                || GlobalDatas.Instance.CurrentStage == "Stage2Screen"
                || GlobalDatas.Instance.CurrentStage == "Stage6Screen")
                RenderManager.Instance.Load(true, INTRO_ENABLED);
            else
                RenderManager.Instance.Load(false, INTRO_ENABLED);

            // The hero model starts at the origin. LoadStage and LoadSavedDatas move the collision
            // circle, and UpdateHero moves the model with it.
            _ship_drawable_batch = RenderManager.Instance.AddModel("Models/Hero/Hero_FPP", RenderManager.MaterialType.NormalMap,
                new Vector3(0, 0, 1), new Vector3(0, 0, 0), new Vector3(1));
            // The player circle is a managed shape used only for collision tests and as the
            // position source, and is kept invisible.
            _player_collision = ShapeManager.AddCircle();
            _player_collision.Radius = 0.75f;
            _player_collision.Visible = false;

            _environement_rotations = new List<RotationParameters>(20);

            _nb_score_levels = 0;

            // Fred is hidden in Stage 7. LoadSavedDatas can also turn this on in Stage 6 once the
            // exit has been unlocked. Because the field is static, the value carries over until
            // the next CustomInitialize.
            NoFred = GlobalDatas.Instance.CurrentStage == "Stage7Screen";

            if (GlobalDatas.Instance.CurrentStage == "Stage2Screen")
                SP_Game.UnlockAchievement("ACH_DIMENSION_TRAVELLER");
            if (GlobalDatas.Instance.CurrentStage == "Stage6Screen")
                SP_Game.UnlockAchievement("ACH_QUANTIC");
            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                SP_Game.UnlockAchievement("ACH_ANOTHER_WORLD");

            #region Camera

            // Culling is disabled on the camera, and the subclass's FieldOfView is applied once
            // here.
            Renderer.Camera.CameraCullMode = CameraCullMode.None;
            Renderer.Camera.FieldOfView = FieldOfView;

            #endregion

            _popup_type = PopupType.None;

            #region Trigger everything

            _camera_angle = 0f;
            _camera_zoom = 1f;
            _camera_zoom_timer = 0f;

            _score_state = ScoreState.None;
            _score_timer = 0f;
            _current_score_anim_index = 0;

            _change_mode_timer = 0f;

            _unlocked_popup = false;

            _open_notif = false;
            _open_notif_timer = 0;

            // A map or scan bought before entering starts its animation at Dialog. Otherwise the
            // state is Done, which is the value that lets input and prompts through.
            _current_map_anim_state = (MapBought || ScanBought) ? MapAnimState.Dialog : MapAnimState.Done;
            _dezoom_timer = 0f;

            _moving_switch = false;
            _block_switch = false;

            _money_timer = 0;

            _fred_timer = 0;
            // Fred's model and circle exist for the whole visit but stay hidden until CallFred
            // places them next to the ship.
            _fred_drawable_batch = RenderManager.Instance.AddModel("Models/Fred/Fred", RenderManager.MaterialType.NormalMap,
                new Vector3(0, 0, 1), new Vector3(0, 0, 0), new Vector3(1));
            if (_fred_drawable_batch != null)
                _fred_drawable_batch.Visible = false;
            _fred_collision = ShapeManager.AddCircle();
            _fred_collision.Radius = 0.4f;
            _fred_collision.Visible = false;
            _fred_state = FredState.None;

            // KeepAlive lets one teleport effect be replayed for arrival, departure, Fred's
            // appearances and mode changes.
            _teleport_particles = RenderManager.Instance.AddParticlesSystem("Fred_Teleport", Vector3.Zero);
            _teleport_particles.KeepAlive = true;
            _teleport_particles.SetOrder(1);

            _refresh_pause = false;
            _current_pause_option = 0;
            _nb_pause_options = 3;

            _life_part_obtained = false;
            _life_slot_obtained = false;

            _unload_sounds = false;

            _nb_rooms = 0;
            // Every room row is reset to -1 so that a shorter maze does not keep positions from a
            // previous one.
            for (int i = 0; i < _room_positions.GetLength(0); ++i)
            {
                _room_positions[i, 0] = -1;
                _room_positions[i, 1] = -1;
            }
            #endregion

            RenderManager.Instance.ResetBloomSettings(false);

            // From here on CurrentStage names this screen type, for example "Stage3Screen". The
            // stage-digit lookups, PreloadRooms and the file paths in LoadStage and LoadGround all
            // depend on it.
            GlobalDatas.Instance.CurrentStage = this.GetType().Name;

            // Zero vectors are passed by reference because AddInstancedModel takes ref parameters.
            // Each model is created with a count of 1 from _cells_content, and its Id is stored at
            // its InstancedCellIndex slot.
            Vector3 v0 = new Vector3(0);
            Vector3 v1 = new Vector3(0);
            Vector3 v2 = new Vector3(0);
            _instance_id = new int[20];
            SPG_InstancedModels instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_Unreavealed", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[0] = instance.Id;
            // Hardcore uses the repair model in the checkpoint slot, matching the "full repair"
            // wording shown on checkpoints at that difficulty.
            if (GlobalDatas.Instance.CurrentDatas.Difficulty == Difficulty.Hardcore)
            {
                instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_Repair", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
                _instance_id[1] = instance.Id;
            }
            else
            {
                instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_checkpoint", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
                _instance_id[1] = instance.Id;
            }
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_wall", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[2] = instance.Id;
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_Destroy", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[3] = instance.Id;
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_Defense", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[4] = instance.Id;
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_Survive", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[5] = instance.Id;
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_empty", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[6] = instance.Id;
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_Key_Lock", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[7] = instance.Id;
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_Teleport", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[8] = instance.Id;
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_Exit", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[9] = instance.Id;
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_Shop", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[10] = instance.Id;
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_OneWay", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[11] = instance.Id;
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_Switch_OneWay", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[12] = instance.Id;
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_Block", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[13] = instance.Id;
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_Switch_Block", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[14] = instance.Id;
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_Bonus", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[15] = instance.Id;
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_Scan", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[16] = instance.Id;
            instance = RenderManager.Instance.AddInstancedModel("Cells/Hexa_Paying_Repair", RenderManager.MaterialType.Lambert, ref v0, ref v1, ref v2, 1, _cells_content);
            _instance_id[17] = instance.Id;

            // Index 5 is the character after "Stage", the stage digit in names like
            // "Stage3Screen". The cost rises by 25 per stage from 50 to 200, and any other
            // character gives 100. The name must be at least six characters long or the index
            // throws.
            switch (GlobalDatas.Instance.CurrentStage[5])
            {
                case '1':
                    REPAIR_COST = 50;
                    break;
                case '2':
                    REPAIR_COST = 75;
                    break;
                case '3':
                    REPAIR_COST = 100;
                    break;
                case '4':
                    REPAIR_COST = 125;
                    break;
                case '5':
                    REPAIR_COST = 150;
                    break;
                case '6':
                    REPAIR_COST = 175;
                    break;
                case '7':
                    REPAIR_COST = 200;
                    break;
                default:
                    REPAIR_COST = 100;
                    break;
            }

            // LoadHUD must come first because LoadSavedDatas writes to the Keys window and
            // _pop_up. LoadStage must precede LoadSavedDatas because the saved status arrays are
            // applied to the cells it creates.
            LoadHUD();
            LoadGround();
            LoadStage();
            LoadSounds();
            LoadSavedDatas();
            // First reveal step after the saved status is applied. Its result is ignored here, but
            // a true result arms _revealing_timer, so CustomActivity continues the chain.
            RevealVisibleCells();
            InitEnvironementMovements();
            AddCheckpointFlag(false);
            // Starting values for an intro. UpdateIntro runs before UpdateCameraPosition each
            // frame and resets angle to 0 and zoom to 1 while the intro lasts.
            if (INTRO_ENABLED)
            {
                _intro_timer = INTRO_TIME;
                _camera_zoom = INTRO_ZOOM;
                _camera_angle = INTRO_ANGLE;
            }

            // The shadow camera is locked once all models are placed; TuneShadowCam in LoadGround
            // has already run.
            RenderManager.Instance.RendererBatch.LightRenderer.LockShadowCam = true;

            // Keyboard smoothing starts from rest, and the scripted dialog check is re-armed for
            // this visit.
            _player_direction = Vector2.Zero;
            _key_timer = 0f;
            _scripted_dialogs_checked = false;

            // Uses the stage name stored just above, so the rooms pak of this stage is open before
            // any room is entered.
            PreloadRooms(GlobalDatas.Instance.CurrentStage);

            // Clear any room reward flags left from an earlier launch. LaunchSelectedRoom sets
            // them again from the chosen cell.
            GameplayScreen.UnlockKey = false;
            GameplayScreen.UnlockLifePart = false;

            // A full collection after the heavy loading, before the first frame.
            GC.Collect();
        }

        /// <summary>
        /// Name of the stage whose rooms pak is open. It starts empty, so the first call always
        /// loads.
        /// </summary>
        private static string RoomsPreloaded = "";
        /// <summary>
        /// Releases and unloads the previous pak before opening
        /// Content/Models/Rooms/&lt;stage&gt;.pak. A repeated call with the same name does nothing,
        /// so the maze can be re-entered without reopening the file.
        /// </summary>
        public static void PreloadRooms(string stage)
        {
            if (RoomsPreloaded != stage)
            {
                if (_rooms_content != null)
                {
                    _rooms_content.ReleasePakFile();
                    _rooms_content.Unload();
                    _rooms_content = null;
                }
                _rooms_content = new PakContentManager(FlatRedBallServices.Game.Services, "Content/Models/Rooms/" + stage + ".pak");

                RoomsPreloaded = stage;
            }
        }

        /// <summary>
        /// Keyboard path of UpdatePlayerControl, used when the player is not on a moving cell. It
        /// builds a raw direction from held arrows, blends it into _player_direction, turns the
        /// ship, and moves the circle 10 units per second in camera space. A step that
        /// CanMoveOnCell rejects is undone, and walls are handled later by RefreshCells.
        /// </summary>
        public void UpdateKeyboardMovement()
        {
            Vector2 dir = Vector2.Zero;
            float mag = 0.0f;
            // A fresh press of any arrow restarts the blend so that the heading swings from its
            // old value toward the new one.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Up))
            {
                _key_timer = 0.0f;
            }
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Down))
            {
                _key_timer = 0.0f;
            }
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Left))
            {
                _key_timer = 0.0f;
            }
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Right))
            {
                _key_timer = 0.0f;
            }

            // Up and Down are exclusive, with Up winning, while the Right and Left blocks both
            // run. Up plus Right gives (0,1)+(1,0) from the Up block, then (1,0)+(0,1) from the
            // Right block, that is (2,2), which normalizes to the same diagonal. Left plus Right
            // with no vertical key sums to zero, so nothing moves.
            if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Up))
            {
                dir = new Vector2(0, 1);
                mag = 10;
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Right))
                {
                    _key_timer = 0.0f;
                    dir += new Vector2(1, 0);
                }
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Left))
                {
                    _key_timer = 0.0f;
                    dir += new Vector2(-1, 0);
                }
            }
            else if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Down))
            {
                dir = new Vector2(0, -1);
                mag = 10;
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Right))
                {
                    _key_timer = 0.0f;
                    dir += new Vector2(1, 0);
                }
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Left))
                {
                    _key_timer = 0.0f;
                    dir += new Vector2(-1, 0);
                }
            }

            if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Right))
            {
                dir += new Vector2(1, 0);
                mag = 10;
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Up))
                {
                    _key_timer = 0.0f;
                    dir += new Vector2(0, 1);
                }
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Down))
                {
                    _key_timer = 0.0f;
                    dir += new Vector2(0, -1);
                }
            }
            if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Left))
            {
                dir += new Vector2(-1, 0);
                mag = 10;
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Up))
                {
                    _key_timer = 0.0f;
                    dir += new Vector2(0, 1);
                }
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Down))
                {
                    _key_timer = 0.0f;
                    dir += new Vector2(0, -1);
                }
            }

            // Moving only on a non-zero direction also keeps Normalize away from a zero vector.
            if (dir.LengthSquared() > 0)
            {
                // _key_timer accumulates, so the blend factor after one frame at 60 fps is already
                // 80/60 ≈ 1.33. How factors above 1 are treated is up to SPG_MathUtils.Vec2Lerp.
                _key_timer += KEY_COEFF * TimeManager.SecondDifference;

                _player_direction = SPG_MathUtils.Vec2Lerp(_player_direction, dir, _key_timer);
                _player_direction.Normalize();

                // Subtracting π/2 makes the direction (0,1) give a model rotation of 0. The camera
                // angle is added so the ship faces the same way on screen that the keys point.
                float angle = (float)Math.Atan2(_player_direction.Y, _player_direction.X);
                _ship_drawable_batch.RotationZ = angle - ((float)Math.PI / 2) + _camera_angle;

                // The direction is rotated by the camera angle into world space. The step is mag ×
                // seconds, so 10 units per second.
                _player_collision.Position += mag * Vector3.Transform(new Vector3(_player_direction, 0), Matrix.CreateRotationZ(_camera_angle))
                    * TimeManager.SecondDifference;
                // CanMoveOnCell only rejects steps on moving cells. The same step is subtracted,
                // restoring the exact previous position.
                if (!CanMoveOnCell())
                    _player_collision.Position -= mag * Vector3.Transform(new Vector3(_player_direction, 0), Matrix.CreateRotationZ(_camera_angle))
                        * TimeManager.SecondDifference;
            }
        }

        /// <summary>
        /// Creates every HUD window by name. Other methods find them again with GetWindow, and
        /// CustomDestroy removes them by the same names, so a rename has to be made everywhere.
        /// Reads ScoreLevels.Count and REPAIR_COST, so both must be set before it runs.
        /// </summary>
        private void LoadHUD()
        {
            // Chooses between keyboard-mouse and gamepad layouts for button glyph rectangles, text
            // offsets and help text.
            bool key_control = SP_Game.CustomInputManager.IsMouseKeyboardControl();

            SP_Game.HUDManager.LoadTexture("Ranks/Ranks_Sheet");
            SP_Game.HUDManager.LoadTexture("Buttons/Buttons_Sheet");
            SP_Game.HUDManager.LoadTexture("Icons/Icons_Sheet");

            SP_Game.HUDManager.LoadTexture("Menus/Maze_Sheet");
            SP_Game.HUDManager.LoadTexture("Menus/Score_Line");
            SP_Game.HUDManager.LoadTexture("Menus/Frame_Dialog");
            SP_Game.HUDManager.LoadTexture("Menus/Line_Score_Room");
            SP_Game.HUDManager.LoadTexture("Menus/Frame_Score_Start");
            SP_Game.HUDManager.LoadTexture("Menus/Frame_Item_Description");
            SP_Game.HUDManager.LoadTexture("Menus/Pause_BG");
            SP_Game.HUDManager.LoadTexture("Menus/Gauge_MapUsed");
            SP_Game.HUDManager.LoadTexture("Menus/Score_Frame");

            // The scan strip starts off screen at x 1.1 and turned a quarter turn. UpdateScan
            // slides it across.
            _scan_sprite = SP_Game.HUDManager.AddWindow("Scan", "Menus/Maze_Sheet", new Rectangle(0, 40, 720, 310), new Vector2(1.1f, 0.5f));
            _scan_sprite.DrawableBatch.RotationZ = (float)Math.PI / 2f;

            // The loading gauge is a child of LoadBG. UpdateMap fills it through HorizontalFill
            // during the map animation.
            _loading_sprite_bg = SP_Game.HUDManager.AddWindow("LoadBG", "Menus/Maze_Sheet", new Rectangle(813, 478, 244, 63), new Vector2(0.5f, 0.5f));
            _loading_sprite = SP_Game.HUDManager.AddWindow("Load", "Menus/Gauge_MapUsed", new Vector2(0.6f, 0.5f), false, false, "LoadBG");
            _loading_sprite.Depth -= 10;

            RenderManager.Instance.ReOrderSpriteListByZ();

            // With two lives or fewer, every heart gets a looping scale pulsation.
            bool lastLife = GlobalDatas.Instance.CurrentDatas.NbLives <= 2;
            _life_sprites = new List<HUD_Sprite>(GlobalDatas.Instance.CurrentDatas.MaxLives);
            // Heart i sits at x = 0.05 + 0.021i, so five hearts span 0.05 to 0.134. Hearts at or
            // beyond NbLives use the UV column at 70 instead of 35, and depth rises with i so
            // later hearts sort above earlier ones.
            for (int i = 0; i < GlobalDatas.Instance.CurrentDatas.MaxLives; ++i)
            {
                _life_sprites.Add(SP_Game.HUDManager.AddWindow("Life" + i, "Icons/Icons_Sheet", new Rectangle(35, 0, 35, 35), new Vector2(0.05f + (i * 0.021f), 0.07f), true));
                if (i >= GlobalDatas.Instance.CurrentDatas.NbLives)
                    _life_sprites[i].DrawableBatch.UV.X = 70;

                if (lastLife)
                    _life_sprites[i].AddScalePulsation(0.5f, 0.9f, 1.3f, true);
                _life_sprites[i].Depth += i;
            }
            // The money counter first shows Money minus MoneyGained, so UpdateMoney can count the
            // recent gain up visibly. It is hidden when MoneyAndFlagAvailable is false.
            HUD_Sprite sprite = SP_Game.HUDManager.AddWindow("Money", "Icons/Icons_Sheet", new Rectangle(29, 70, 30, 30), new Vector2(0.05f, 0.13f), true);
            sprite.SetTextColor(255, 255, 255);
            sprite.TextPosition = new Vector2(1.1f, 0.12f);
            sprite.SetText(" x " + (GlobalDatas.Instance.CurrentDatas.Money - MoneyGained));
            sprite.Stroke = true;
            sprite.Visible = GlobalDatas.Instance.CurrentDatas.MoneyAndFlagAvailable;

            // The key counter is shown only while at least one key is held. LaunchSelectedRoom
            // closes it when the last key is used.
            sprite = SP_Game.HUDManager.AddWindow("Keys", "Icons/Icons_Sheet", new Rectangle(59, 70, 35, 36), new Vector2(0.05f, 0.18f), true);
            sprite.SetTextColor(255, 255, 255);
            sprite.TextPosition = new Vector2(1.1f, 0.12f);
            sprite.SetText(" x " + GlobalDatas.Instance.CurrentDatas.NbKeys);
            sprite.Stroke = true;
            sprite.Visible = GlobalDatas.Instance.CurrentDatas.NbKeys > 0;

            // A and X prompts float over cells. RefreshCells positions them and replaces their
            // text each frame, so only the glyph rectangles and layout differ between the two
            // branches.
            if (key_control)
            {
                _a_button_sprite = SP_Game.HUDManager.AddWindow("Popup_A_Bg", "Buttons/Buttons_Sheet", new Rectangle(190, 5, 44, 64), new Vector2(0.5f, 0.5f), true);
                _a_button_sprite.TextPosition = new Vector2(1.1f, 0.2f);
                _a_button_sprite.SetTextColor(255, 255, 255);
                _a_button_sprite.SetText(Strings.ToolTip_Enter);
                _a_button_sprite.Stroke = true;
                _a_button_sprite.TextFontSize = 14;
                _a_button_sprite.Scale = new Vector2(0.7f);

                _x_button_sprite = SP_Game.HUDManager.AddWindow("Popup_X_Bg", "Buttons/Buttons_Sheet", new Rectangle(239, 5, 44, 64), new Vector2(0.5f, 0.5f), true);
                _x_button_sprite.TextPosition = new Vector2(1.1f, 0.2f);
                _x_button_sprite.SetTextColor(255, 255, 255);
                _x_button_sprite.SetText(GlobalDatas.Instance.CurrentDatas.Difficulty == Difficulty.Hardcore ? Strings.ToolTip_FullRepair : Strings.ToolTip_Save);
                _x_button_sprite.Stroke = true;
                _x_button_sprite.TextFontSize = 14;
                _x_button_sprite.Scale = new Vector2(0.7f);
            }
            else
            {
                _a_button_sprite = SP_Game.HUDManager.AddWindow("Popup_A_Bg", "Buttons/Buttons_Sheet", new Rectangle(5, 5, 32, 32), new Vector2(0.5f, 0.5f), true);
                _a_button_sprite.TextPosition = new Vector2(1.25f, -0.2f);
                _a_button_sprite.SetTextColor(255, 255, 255);
                _a_button_sprite.SetText(Strings.ToolTip_Enter);
                _a_button_sprite.Stroke = true;
                _a_button_sprite.TextFontSize = 14;

                _x_button_sprite = SP_Game.HUDManager.AddWindow("Popup_X_Bg", "Buttons/Buttons_Sheet", new Rectangle(79, 5, 32, 32), new Vector2(0.5f, 0.5f), true);
                _x_button_sprite.TextPosition = new Vector2(1.25f, -0.2f);
                _x_button_sprite.SetTextColor(255, 255, 255);
                _x_button_sprite.SetText(GlobalDatas.Instance.CurrentDatas.Difficulty == Difficulty.Hardcore ? Strings.ToolTip_FullRepair : Strings.ToolTip_Save);
                _x_button_sprite.Stroke = true;
                _x_button_sprite.TextFontSize = 14;
            }

            // Highlight bar behind the chosen pause entry. SetSelectSpritePos sizes it from a
            // 10×10 source, which is why the source rectangle is 10 by 10.
            _select_sprite = SP_Game.HUDManager.AddWindow("Select", "Menus/Maze_Sheet", new Rectangle(0, 200, 10, 10), new Vector2(0.5f, 0.5f), true);
            _select_sprite.Depth += 4;
            _select_sprite.Visible = false;

            // The pause backdrop is scaled by 50 and placed 100 depth units above the default.
            sprite = SP_Game.HUDManager.AddWindow("Pause", "Menus/Pause_BG", new Vector2(0.5f, 0.5f));
            sprite.Depth += 100;
            sprite.TextFontSize = 18;
            sprite.SetTextColor(255, 255, 255);
            sprite.SetText(Strings.PauseText);
            sprite.TextPosition = new Vector2(-3.5f, -1.0f);
            sprite.Scale = new Vector2(50f, 50f);

            // Pause entries are stacked resume at 0.42, back-to-checkpoint at 0.45 and main menu
            // at 0.48. Above Hard the checkpoint entry stays hidden (see OpenPauseMenu), and main
            // menu moves up 0.03 into its slot.
            sprite = SP_Game.HUDManager.AddWindow("Pause_ResumeGame", "", new Vector2(0.1f, 0.42f));
            sprite.SetTextColor(255, 255, 255);
            sprite.TextFontSize = 14;
            sprite.SetText(Strings.Pause_ResumeGame);
            sprite.ActiveTextPulsation = false;

            sprite = SP_Game.HUDManager.AddWindow("Pause_MainMenu", "", new Vector2(0.1f, 0.48f));
            sprite.SetTextColor(255, 255, 255);
            sprite.TextFontSize = 14;
            sprite.ActiveTextPulsation = false;
            sprite.SetText(Strings.Pause_BackToSplashScreen);
            if (GlobalDatas.Instance.CurrentDatas.Difficulty > Difficulty.Hard)
                sprite.Position -= new Vector2(0, 0.03f);

            sprite = SP_Game.HUDManager.AddWindow("Pause_BackCheckpoint", "", new Vector2(0.1f, 0.45f));
            sprite.SetTextColor(255, 255, 255);
            sprite.TextFontSize = 14;
            sprite.ActiveTextPulsation = false;
            sprite.SetText(Strings.Pause_BacktoCheckpoint);

            // Captured at load so that EndStage and CustomDestroy remove as many Reward, Level and
            // Tick windows as there were score levels.
            _nb_score_levels = ScoreLevels.Count;

            // Without Fred the popup uses the plain dialog frame. With Fred it uses the frame from
            // Maze_Sheet, with the text nudged left for Russian. LoadSavedDatas can switch to the
            // plain frame later in Stage 6.
            if (NoFred)
            {
                _pop_up = SP_Game.HUDManager.AddWindow("Popup", "Menus/Frame_Dialog", new Vector2(0.5f, 0.7f));
                _pop_up.TextPosition = new Vector2(0.25f, 0.45f);
            }
            else
            {
                _pop_up = SP_Game.HUDManager.AddWindow("Popup", "Menus/Maze_Sheet", new Rectangle(0, 350, 524, 252), new Vector2(0.5f, 0.7f));
                if (HUDManager.RUSSIAN_ON)
                    _pop_up.TextPosition = new Vector2(0.3f, 0.45f);
                else
                    _pop_up.TextPosition = new Vector2(0.33f, 0.45f);
            }
            _pop_up.SetTextColor(255, 165, 0);
            _pop_up.SetText("");

            // PopupA and PopupB are children of Popup. OpenPopup moves PopupA and shows PopupB
            // only for yes/no questions.
            sprite = SP_Game.HUDManager.AddWindow("PopupA", "Buttons/Buttons_Sheet", key_control ? new Rectangle(190, 5, 44, 64) : new Rectangle(5, 5, 32, 32), new Vector2(0.78f, 0.87f), false, false, "Popup");
            sprite.TextPosition = key_control ? new Vector2(0.8f, 0.25f) : new Vector2(0.9f, 0.1f);
            sprite.SetTextColor(255, 255, 255);
            sprite.SetText(Strings.ToolTip_Ok);
            sprite.Scale = key_control ? new Vector2(0.4f) : new Vector2(0.7f);
            sprite.Depth -= 0.5f;

            sprite = SP_Game.HUDManager.AddWindow("PopupB", "Buttons/Buttons_Sheet", key_control ? new Rectangle(239, 5, 44, 64) : new Rectangle(42, 5, 32, 32), new Vector2(0.78f, 0.87f), false, false, "Popup");
            sprite.TextPosition = key_control ? new Vector2(0.8f, 0.25f) : new Vector2(0.9f, 0.1f);
            sprite.SetTextColor(255, 255, 255);
            sprite.SetText(Strings.ToolTip_Cancel);
            sprite.Scale = key_control ? new Vector2(0.4f) : new Vector2(0.7f);
            sprite.Depth -= 0.5f;

            // Shows the REPAIR_COST value computed earlier in CustomInitialize. Only the Potion
            // popup makes it visible.
            sprite = SP_Game.HUDManager.AddWindow("RepairCost", "Icons/Icons_Sheet", new Rectangle(29, 70, 30, 30), new Vector2(0.35f, 0.86f), false, false, "Popup");
            sprite.SetTextColor(255, 255, 255);
            sprite.TextPosition = new Vector2(1.0f, 0.075f);
            sprite.SetText(REPAIR_COST + "");
            sprite.Depth -= 0.5f;
            sprite.Scale = new Vector2(0.9f);

            // Hidden while the intro plays; UpdateIntro opens it when the descent ends.
            sprite = SP_Game.HUDManager.AddWindow("ToolTip_Back", key_control ? "" : "Buttons/Buttons_Sheet", new Rectangle(5, 42, 32, 32), new Vector2(0.05f, 0.92f), !INTRO_ENABLED);
            sprite.TextPosition = new Vector2(1.2f, 0f);
            sprite.SetTextColor(255, 255, 255);
            sprite.SetText(key_control ? Strings.ToolTip_Help_PC : Strings.ToolTip_Help);
            sprite.Stroke = true;
            sprite.Scale = new Vector2(0.8f);
            sprite.TextFontSize = 12;

            // The item panel and its children stay closed until DisplayUnlockedItem fills and
            // opens them.
            sprite = SP_Game.HUDManager.AddWindow("Item_Description", "Menus/Frame_Item_Description", new Vector2(0.5f, 0.5f), false, false);
            sprite.TextPosition = new Vector2(0.5f, 0.0425f);
            sprite.TextCentered = true;
            sprite.Depth += 10;
            sprite.SetTextColor(255, 255, 255);
            sprite.SetText(Strings.ItemUnlocked);

            sprite = SP_Game.HUDManager.AddWindow("Required_Equip_Title", "", new Vector2(0.08f, 0.705f), false, false, "Item_Description");
            sprite.SetTextColor(128, 128, 128);
            sprite.SetText(Strings.Upgrade_RequiredEquipment);

            sprite = SP_Game.HUDManager.AddWindow("Required_Equip", "", new Vector2(0.08f, 0.75f), false, false, "Item_Description");
            sprite.SetTextColor(255, 90, 90);

            sprite = SP_Game.HUDManager.AddWindow("Item_Icon", "", new Vector2(0.5f, 0.25f), false, false, "Item_Description");
            sprite = SP_Game.HUDManager.AddWindow("A_Item", key_control ? "" : "Buttons/Buttons_Sheet", new Rectangle(5, 5, 32, 32), key_control ? new Vector2(0.5f, 0.9f) : new Vector2(0.86f, 0.9f), false, false, "Item_Description");
            sprite.SetTextColor(255, 255, 255);
            sprite.SetText(key_control ? SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Valid) + "  " + Strings.ToolTip_Ok : "");

            sprite = SP_Game.HUDManager.AddWindow("Description_Title", "", new Vector2(0.08f, 0.4f), true, false, "Item_Description");
            sprite.SetTextColor(255, 255, 255);
            sprite.TextFontSize = 12;

            sprite = SP_Game.HUDManager.AddWindow("Description_Text", "", new Vector2(0.08f, 0.5f), true, false, "Item_Description");
            sprite.SetTextColor(128, 128, 128);

            // The repair receptacle shows only once a life part has ever been obtained. LifePart0
            // to LifePart2 show one per repair kit held, so two kits show LifePart0 and LifePart1,
            // and LifePart3 always starts closed.
            bool repairReceptacleOpened = GlobalDatas.Instance.CurrentDatas.LifePartObtained;

            sprite = SP_Game.HUDManager.AddWindow("LifePartReceptacle", "Menus/Maze_Sheet", new Rectangle(0, 50, 125, 115), new Vector2(0.93f, 0.1f), repairReceptacleOpened);
            sprite.Scale = new Vector2(0.75f);
            sprite.Depth += 5f;
            
            int nbRK = GlobalDatas.Instance.CurrentDatas.NbRepairKits;
            sprite = SP_Game.HUDManager.AddWindow("LifePart0", "Menus/Maze_Sheet", new Rectangle(125, 50, 125, 115), new Vector2(0.5f, 0.5f),
                nbRK > 0 ? repairReceptacleOpened : false, false, "LifePartReceptacle");
            sprite = SP_Game.HUDManager.AddWindow("LifePart1", "Menus/Maze_Sheet", new Rectangle(250, 50, 125, 115), new Vector2(0.5f, 0.5f),
                nbRK > 1 ? repairReceptacleOpened : false, false, "LifePartReceptacle");
            sprite = SP_Game.HUDManager.AddWindow("LifePart2", "Menus/Maze_Sheet", new Rectangle(375, 50, 125, 115), new Vector2(0.5f, 0.5f),
                nbRK > 2 ? repairReceptacleOpened : false, false, "LifePartReceptacle");
            sprite = SP_Game.HUDManager.AddWindow("LifePart3", "Menus/Maze_Sheet", new Rectangle(500, 50, 125, 115), new Vector2(0.5f, 0.5f),
                false, false, "LifePartReceptacle");

            // The reward bubble is placed over the money cell in screen pixels by OpenMoneyReward
            // and UpdateMoney.
            _money_reward = SP_Game.HUDManager.AddWindow("MoneyReward", "Icons/Icons_Sheet", new Rectangle(29, 70, 30, 30), new Vector2(0.5f, 0.5f));
            _money_reward.SetTextColor(255, 255, 255);
            _money_reward.TextPosition = new Vector2(2f, 0.25f);
            _money_reward.TextCentered = true;
            _money_reward.TextFontSize = 14;
            _money_reward.SetText(" + " + MoneyGained);
            _money_reward.ActiveTextPulsation = true;
            _money_reward.Stroke = true;

            // The +1 life bubble is a child of the money bubble and is opened only on Easy.
            _life_reward = SP_Game.HUDManager.AddWindow("LifeReward", "Icons/Icons_Sheet", new Rectangle(35, 0, 35, 35), new Vector2(0.8f, 1.8f), false, false, "MoneyReward");
            _life_reward.TextPosition = new Vector2(1.4f, 0.25f);
            _life_reward.TextCentered = true;
            _life_reward.TextFontSize = 14;
            _life_reward.SetText("+ 1");
            _life_reward.ActiveTextPulsation = true;
            _life_reward.Stroke = true;
            _life_reward.SetTextColor(255, 255, 255);

            // Allows the end-of-stage screen to launch once.
            _launch_end_stage = true;
        }

        /// <summary>
        /// Audio is loaded and the theme started only when START_MUSIC is set. Stage 7 plays
        /// "Theme_Destroyed" instead of "Theme".
        /// </summary>
        private void LoadSounds()
        {
            if (START_MUSIC)
            {
                SP_Game.AudioManager.LoadAudioContent();
                if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                    SP_Game.AudioManager.PlaySound("Theme_Destroyed");
                else SP_Game.AudioManager.PlaySound("Theme");
            }
        }

        /// <summary>
        /// Per-frame logic in strict priority. A pending screen change or the score screen each
        /// consume the whole frame. Otherwise timed animations update, and UpdateIncoming can still
        /// cut the frame short during arrival. The item panel cuts it after RefreshCells, and the
        /// reveal chain replaces player input while it runs.
        /// </summary>
        private void CustomActivity(bool firstTimeCalled)
        {
            float delta_time = TimeManager.SecondDifference;

            // During the one-second change-mode countdown nothing else updates. At zero, audio is
            // unloaded if a gameplay room follows, then the screen moves to LoadingScreen, whose
            // ScreenToLoad the caller set beforehand.
            if (_change_mode_timer > 0)
            {
                _change_mode_timer -= delta_time;
                if (_change_mode_timer < 0f)
                {
                    if (_unload_sounds)
                        SP_Game.AudioManager.UnloadContent();
                    MoveToScreen(typeof(LoadingScreen).FullName);
                }
                return;
            }

            // Once EndStage has set the score state, only the score animation and the money
            // counter keep running.
            if (_score_state != ScoreState.None)
            {
                RefreshEndStageScreen(delta_time);
                UpdateMoney(delta_time);
                return;
            }

            // These updates run even while paused or while a popup is open; each one guards itself
            // on its own state.
            UpdateNotif(delta_time);
            UpdateIntro(delta_time);

            UpdateTeleport(delta_time);
            UpdateFred(delta_time);
            UpdateScriptedDialogs();
            UpdateCameraPosition();

            UpdateMoney(delta_time);

            UpdateFlag(delta_time);

            UpdateEnvironementMovements(delta_time);

            // With an intro the hexagon sound plays on the first frame instead of the arrival
            // teleport.
            if (INTRO_ENABLED)
            {
                if (firstTimeCalled)
                    SP_Game.AudioManager.PlaySound("HexaEffect");
            }

            // The arrival teleport is started only on the first frame of a visit without an intro.
            // It returns true while the particles play, holding back input and cell refresh.
            if (UpdateIncoming(firstTimeCalled && !INTRO_ENABLED))
                return;

            // The map, scan and switch animations each return at once unless their flag is set.
            UpdateMap();
            UpdateScan();
            UpdateSwitch();

            // The ship model is moved before RefreshCells so that selection and prompts use this
            // frame's position.
            UpdateHero(delta_time);
            RefreshCells(delta_time);

            // While the item panel is open, only Valid does anything, and it closes the panel.
            if (_unlocked_popup)
            {
                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid))
                    CloseUnlockedItem();
                return;
            }

            // Shows the +money bubble over the cleared room once its reward is pending.
            OpenMoneyReward();

            // Reveal chain. Each expiry tries one more step. When a step reveals nothing, the maze
            // state is saved, the unlock cell is cleared so its reward does not replay, and a save
            // to disk starts unless the intro is still running.
            if (_revealing_timer > 0)
            {
                _revealing_timer -= delta_time;
                if (_revealing_timer < 0)
                {
                    _revealing_timer = 0;
                    if (!RevealVisibleCells())
                    {
                        SaveMazeDatas();
                        GlobalDatas.Instance.CurrentDatas.UnlockCellX = -1;
                        GlobalDatas.Instance.CurrentDatas.UnlockCellY = -1;
                        if (_intro_timer <= 0)
                            GlobalDatas.Instance.InitiateSave();
                    }
                }
            }
            else
            {
                // With no chain running, a reveal is tried every frame before input. When it
                // reveals a cell, the timer arms and input pauses from the next frame.
                RevealVisibleCells();
                UpdatePlayerControl();
            }

            // Both end-game flags take the same path: prompts are hidden and the score screen is
            // built once.
            if (EndGame && _launch_end_stage)
            {
                _launch_end_stage = false;

                _a_button_sprite.Visible = false;
                _x_button_sprite.Visible = false;

                EndStage();
            }

            if (TrueEndGame && _launch_end_stage)
            {
                _launch_end_stage = false;

                _a_button_sprite.Visible = false;
                _x_button_sprite.Visible = false;

                EndStage();
            }
        }

        /// <summary>
        /// Drops the checkpoint flag from the height set by AddCheckpointFlag(true) to its rest
        /// height of 0.9 at 80 units per second. The first landing ever opens the flag tutorial
        /// dialog.
        /// </summary>
        private void UpdateFlag(float delta_time)
        {
            if (_flag != null && _flag.Z > 0.9f)
            {
                _flag.Z -= KEY_COEFF * delta_time;
                if (_flag.Z < 0.9f)
                {
                    _flag.Z = 0.9f;

                    if (!GlobalDatas.Instance.CurrentDatas.TutoFlagPassed)
                    {
                        // Easy and Normal get one dialog and Hard another. Any higher difficulty
                        // gets no dialog but still marks the tutorial as passed.
                        if (GlobalDatas.Instance.CurrentDatas.Difficulty <= Difficulty.Normal)
                            SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "Tuto_Flag", 0.0001f);
                        else if (GlobalDatas.Instance.CurrentDatas.Difficulty == Difficulty.Hard)
                            SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "Tuto_Flag_Hard", 0.0001f);

                        GlobalDatas.Instance.CurrentDatas.TutoFlagPassed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Lets other code start the money count-up. The value is a duration in seconds for the
        /// phase with no money cell.
        /// </summary>
        public float MoneyTimer
        {
            set
            {
                _money_timer = value;
            }
        }

        /// <summary>
        /// Drives two phases. While positive with _money_cell set, the reward bubble hovers over
        /// that cell. While positive with no cell, the HUD counter counts up.
        /// </summary>
        protected float _money_timer = 0;
        /// <summary>
        /// Cell the reward bubble is anchored to. UpdateScriptedDialogs sets it to the room just
        /// cleared.
        /// </summary>
        private MazeCell _money_cell = null;
        /// <summary>
        /// Looping count-up sound, started once per count-up and stopped when it ends or the screen
        /// is destroyed.
        /// </summary>
        private Cue _money_loop_sound = null;
        /// <summary>
        /// Bubble phase: follows the cell in screen space, then closes and switches to a one-second
        /// count-up. Count-up phase: shows Money − MoneyGained + MoneyGained × (1 − timer). With
        /// Money 300, MoneyGained 100 and 0.25 s left, that is 200 + 75 = 275, and at the end the
        /// exact total is shown and MoneyGained is reset to 0.
        /// </summary>
        private void UpdateMoney(float delta_time)
        {
            if (_money_timer > 0)
            {
                if (_money_cell != null)
                {
                    int x = 0;
                    int y = 0;
                    // Converts the cell's world position to window pixels. The 20 and 65 pixel
                    // offsets shrink as zoom grows, tracking the smaller on-screen cell.
                    FlatRedBall.Math.MathFunctions.AbsoluteToWindow(_money_cell.RealPosition.X, _money_cell.RealPosition.Y, 0, ref x, ref y, FlatRedBall.Graphics.Renderer.Camera);
                    _money_reward.RealPosition = new Vector3(x - 20 / _camera_zoom,
                                                             y - 65 / _camera_zoom,
                                                             FlatRedBall.Graphics.Renderer.Camera.Z);

                    // The bubble phase uses the frame time from TimeManager, not the delta_time
                    // argument.
                    _money_timer -= TimeManager.SecondDifference;
                    if (_money_timer < 0)
                    {
                        _money_reward.Close();
                        if (GlobalDatas.Instance.CurrentDatas.Difficulty == Difficulty.Easy)
                            _life_reward.Close();
                        _money_cell = null;
                        _money_timer = 1;
                    }
                }
                else
                {
                    // The loop sound starts only once per count-up, because the cue reference
                    // stays set until the end.
                    if (_money_loop_sound == null)
                    {
                        _money_loop_sound = SP_Game.AudioManager.PlaySound("Money_Loop_01");
                    }

                    HUD_Sprite money_sprite = null;
                    _money_timer -= TimeManager.SecondDifference;

                    SP_Game.HUDManager.GetWindow("Money", ref money_sprite);
                    // The integer cast truncates, so the displayed value lags the exact sum until
                    // the final frame writes Money itself.
                    money_sprite.SetText(" x " + (GlobalDatas.Instance.CurrentDatas.Money - MoneyGained + (int)(MoneyGained * (1f - _money_timer))));

                    if (_money_timer < 0)
                    {
                        _money_timer = 0;

                        SP_Game.HUDManager.GetWindow("Money", ref money_sprite);
                        money_sprite.SetText(" x " + (GlobalDatas.Instance.CurrentDatas.Money));

                        // Clearing MoneyGained stops OpenMoneyReward from opening the bubble
                        // again.
                        MoneyGained = 0;
                        if (_money_loop_sound != null)
                        {
                            _money_loop_sound.Stop(AudioStopOptions.AsAuthored);
                            _money_loop_sound = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Animation steps shared by the map and scan sequences; Done is also the idle value.
        /// </summary>
        private enum MapAnimState
        {
            Dialog,
            Dezoom,
            Anim,
            Done
        }

        /// <summary>
        /// Map sequence. It launches Fred's dialog, waits for it to close, zooms out to 2 at one
        /// unit per second, fills the loading gauge over 1.5 seconds, then reveals walls and
        /// secrets. Clearing MapBought in Done leaves the state at Done, so the sequence runs once.
        /// ValidatePopup on a Scan popup starts this sequence.
        /// </summary>
        private void UpdateMap()
        {
            if (!MapBought)
                return;

            switch (_current_map_anim_state)
            {
                case MapAnimState.Dialog:
                    SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "Maze_MapLaunched", 0.0001f);
                    _current_map_anim_state = MapAnimState.Dezoom;
                    _dezoom_timer = 1f;
                    break;
                case MapAnimState.Dezoom:
                    if (!SP_Game.HUDManager.DialogBox.IsOpen)
                    {
                        // Zoom-out stops when the timer runs out or zoom reaches 1.99, then snaps
                        // to exactly 2.
                        if (_dezoom_timer > 0 && _camera_zoom <= 1.99f)
                        {
                            _dezoom_timer -= TimeManager.SecondDifference;
                            _camera_zoom += TimeManager.SecondDifference;
                        }
                        else
                        {
                            // The same timer is reused for the 1.5-second gauge fill.
                            _dezoom_timer = 1.5f;
                            _camera_zoom = 2f;
                            _current_map_anim_state = MapAnimState.Anim;
                            _loading_sprite.Visible = true;
                            _loading_sprite.HorizontalFill = 0;
                            _loading_sprite_bg.Open();
                        }
                    }
                    break;
                case MapAnimState.Anim:
                    if (_dezoom_timer > 0)
                    {
                        _dezoom_timer -= TimeManager.SecondDifference;
                        // Fill is 1 − remaining/1.5; with 0.75 s left the gauge is half full.
                        _loading_sprite.HorizontalFill = 1f - (_dezoom_timer / 1.5f);
                    }
                    else
                    {
                        _loading_sprite.Close();
                        _loading_sprite_bg.Close();
                        _current_map_anim_state = MapAnimState.Done;
                    }
                    break;
                // Runs on the frame after the gauge finishes. Walls become visible and locked, and
                // Fred reports whether any secret cell answered.
                case MapAnimState.Done:

                    RenderManager.Instance.FlashAndRestore(3, 3, 0.5f);
                    RevealCurrentStageWalls();
                    MapBought = false;
                    if (RevealCurrentStageSecrets() > 0)
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "Maze_ScanSuccess", 0.0001f);
                    else
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "Maze_ScanFail", 0.0001f);
                    GlobalDatas.Instance.CurrentDatas.ScanObtained = true;

                    // Marks the cell under the player as activated, so RefreshCells stops offering
                    // its X prompt and ActivateOverRoom no longer raises a Scan popup for it.
                    _over_cell.Activated = true;

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Zooms out the same way as the map sequence, then flips every moving or block cell. The
        /// flags clear only after the flip, and UpdatePlayerControl and OpenPauseMenu stay blocked
        /// until then. Zoom is left at 2.
        /// </summary>
        private void UpdateSwitch()
        {
            if (!_moving_switch && !_block_switch)
                return;

            // _dezoom_timer is set to 1 by ActivateOverRoom, so the zoom-out lasts at most a
            // second, or less if zoom reaches 1.99 first.
            if (_dezoom_timer > 0 && _camera_zoom <= 1.99f)
            {
                _dezoom_timer -= TimeManager.SecondDifference;
                _camera_zoom += TimeManager.SecondDifference;
            }
            else
            {
                _dezoom_timer = 0f;
                _camera_zoom = 2f;

                if (_moving_switch)
                {
                    ActivateMovingSwitch();
                    _moving_switch = false;
                }
                if (_block_switch)
                {
                    ActivateBlockSwitch();
                    _block_switch = false;
                }
            }
        }

        /// <summary>
        /// Scan sequence for ScanBought. It is skipped while MapBought is set so the map sequence
        /// runs alone. It differs from the map sequence by a screen-wide sliding strip and by
        /// revealing secrets only, not walls.
        /// </summary>
        private void UpdateScan()
        {
            if (!ScanBought || MapBought)
                return;

            switch (_current_map_anim_state)
            {
                case MapAnimState.Dialog:
                    SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "Maze_ScanLaunched", 0.0001f);
                    _current_map_anim_state = MapAnimState.Dezoom;
                    // Zoom-out is only played from zoom exactly 1. From any other zoom the timer
                    // starts at 0 and the next frame jumps straight to the Anim step.
                    if (_camera_zoom == 1f)
                        _dezoom_timer = 1f;
                    else _dezoom_timer = 0;
                    break;
                case MapAnimState.Dezoom:
                    if (!SP_Game.HUDManager.DialogBox.IsOpen)
                    {
                        if (_dezoom_timer > 0)
                        {
                            _dezoom_timer -= TimeManager.SecondDifference;

                            // Zoom is 1 + (1 − timer); with 0.4 s left zoom is 1.6.
                            _camera_zoom = 1f + (1f-_dezoom_timer);
                        }
                        else
                        {
                            _dezoom_timer = 1.5f;
                            _camera_zoom = 2f;
                            _scan_sprite.Visible = true;
                            _current_map_anim_state = MapAnimState.Anim;
                            RenderManager.Instance.FlashAndRestore(3, 3, 1.5f);
                        }
                    }
                    break;
                case MapAnimState.Anim:
                    if (_dezoom_timer > 0)
                    {
                        _dezoom_timer -= TimeManager.SecondDifference;
                        // The strip slides from x 1.1 to −0.1 over 1.5 s; with 0.75 s left it is
                        // at 1.1 − 1.2 × 0.5 = 0.5, the screen centre.
                        _scan_sprite.Position = new Vector2(1.1f - (1.2f * ((1.5f - _dezoom_timer) / 1.5f)), 0.5f);
                    }
                    else
                    {
                        _scan_sprite.Visible = false;
                        _current_map_anim_state = MapAnimState.Done;
                    }
                    break;
                // Unlike the map Done step, walls stay as they are and _over_cell is not marked.
                case MapAnimState.Done:
                    if (RevealCurrentStageSecrets() > 0)
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "Maze_ScanSuccess", 0.0001f);
                    else
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "Maze_ScanFail", 0.0001f);
                    GlobalDatas.Instance.CurrentDatas.ScanObtained = true;
                    ScanBought = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the arcade-unlock banner requested by UpdateIntro for five seconds, then closes
        /// it. It waits while the intro timer is positive.
        /// </summary>
        private void UpdateNotif(float delta_time)
        {
            // Nothing to do when no banner is requested and none is on screen.
            if ((!_open_notif && _open_notif_timer <= 0) || _intro_timer > 0)
                return;

            HUD_Sprite notif = null;
            if (_open_notif)
            {
                SP_Game.AudioManager.PlaySound("ExploitUnlock");

                notif = SP_Game.HUDManager.AddWindow("Notif", "Menus/Maze_Sheet", new Rectangle(0, 0, 675, 40), new Vector2(0.5f, 0.1f), false, true);
                notif.TextCentered = true;
                notif.TextPosition = new Vector2(0.5f, 0.3f);
                notif.TextFontSize = 14;
                notif.SetTextColor(255, 255, 255);
                notif.SetText(Strings.Notif_ArcadeUnlock);

                // The request is consumed on the frame the window is created, so the banner sound
                // plays once.
                _open_notif_timer = 5;
                _open_notif = false;
            }
            else
            {
                if (_open_notif_timer > 0)
                {
                    _open_notif_timer -= delta_time;
                    if (_open_notif_timer <= 0)
                    {
                        SP_Game.HUDManager.GetWindow("Notif", ref notif);
                        notif.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Plays the arrival teleport when first_time is true by hiding the ship, playing particles
        /// and sound. Returns true every frame until the particles finish, then shows the ship.
        /// </summary>
        private bool UpdateIncoming(bool first_time)
        {
            // Prompts are hidden so they do not float over an empty spot during arrival.
            if (first_time)
            {
                _x_button_sprite.Visible = false;
                _a_button_sprite.Visible = false;

                _teleport_particles.Play(_player_collision.Position);
                SP_Game.AudioManager.PlaySound("Teleport");
                _ship_drawable_batch.Visible = false;
                _incoming_tp = true;
            }
            // CustomActivity returns early on true, so cells, input and reveals wait for the
            // arrival effect.
            if (_incoming_tp)
            {
                if (_teleport_particles.IsOver() == false)
                    return true;
                else
                {
                    _ship_drawable_batch.Visible = true;
                    _incoming_tp = false;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs at most once per visit, and is held back while the item panel is open. When a room
        /// cell was stored as just cleared, it unlocks it again, anchors the money bubble to it,
        /// starts the reveal chain, and hands the room name to CheckScriptedDialogs.
        /// </summary>
        private void UpdateScriptedDialogs()
        {
            if (_unlocked_popup || _scripted_dialogs_checked)
                return;

            if (GlobalDatas.Instance.CurrentDatas.UnlockCellX >= 0 && GlobalDatas.Instance.CurrentDatas.UnlockCellX >= 0)
            {
                // UnlockCellX and UnlockCellY are the row and column that SaveMazeDatas stored
                // from the selected cell before leaving.
                _money_cell = _cells[GlobalDatas.Instance.CurrentDatas.UnlockCellX, GlobalDatas.Instance.CurrentDatas.UnlockCellY];
                _money_cell.Unlock();
                _revealing_timer = TIME_BETWEEN_REVEAL;

                // The hook gets the room name, so subclasses can start dialogs tied to specific
                // rooms.
                CheckScriptedDialogs(_money_cell.Room);

                _scripted_dialogs_checked = true;
            }
        }

        /// <summary>
        /// Empty hook for subclasses, called with the room that was just cleared.
        /// </summary>
        protected virtual void CheckScriptedDialogs(string room)
        {
        }

        /// <summary>
        /// Keeps the ship model on the collision circle and, once the intro is over, places the
        /// engine trail 0.5 units behind the ship and 0.9 below it. The trail is created and
        /// started on the first frame it is needed.
        /// </summary>
        private void UpdateHero(float delta_time)
        {
            if (_ship_drawable_batch == null) return;

            _ship_drawable_batch.Position = _player_collision.Position;

            if (_intro_timer > 0)
                return;

            // The back direction is −(cos, sin) of rotation + π/2. At rotation 0 this is (0, −1),
            // opposite to the +Y facing the movement code assigns to rotation 0.
            float x = -(float)Math.Cos(_ship_drawable_batch.RotationZ + (float)Math.PI / 2);
            float y = -(float)Math.Sin(_ship_drawable_batch.RotationZ + (float)Math.PI / 2);

            if (_particle_trail != null)
            {
                _particle_trail.SetPosition(new Vector3(_ship_drawable_batch.X + (x * 0.5f),
                                                    _ship_drawable_batch.Y + (y * 0.5f),
                                                    _ship_drawable_batch.Z - 0.9f));
            }
            else
            {
                // The trail is created lazily so that nothing is emitted during the intro.
                _particle_trail = RenderManager.Instance.AddParticlesSystem("Hero_Engine", new Vector3(0, 0, 0));
                _particle_trail.SetPosition(new Vector3(_ship_drawable_batch.X + (x * 0.5f),
                                                    _ship_drawable_batch.Y + (y * 0.5f),
                                                    _ship_drawable_batch.Z - 0.9f));

                if (_particle_trail != null)
                    _particle_trail.Play();
            }
        }

        /// <summary>
        /// Runs while INTRO_ENABLED is set and the timer is not below zero. Each frame it resets
        /// the camera, grows the ship and lowers the start cell. When the timer crosses zero it
        /// unlocks arcade entries, shows the help tip, activates the checkpoint, clears
        /// INTRO_ENABLED and calls LaunchIntroDialog.
        /// </summary>
        private void UpdateIntro(float delta_time)
        {
            // After INTRO_ENABLED is cleared the method returns at once on every later frame.
            if (_intro_timer < 0 || !INTRO_ENABLED) return;

            _intro_timer -= delta_time;
            if (_intro_timer < 0f)
            {
                // nb is the stage digit minus 1, so Stage3Screen gives 2 and the loop visits
                // arcade entries 0 to 2. Stages 7 and above skip the loop. Entries whose first
                // score is −1 become 0 and request the banner.
                int nb = GlobalDatas.Instance.CurrentStage[5] - (int)'1';
                if (nb < 6)
                {
                    for (int i = 0; i <= nb; ++i)
                    {
                        if (GlobalDatas.Instance.ArcadeDatas.ArcadeScores != null && GlobalDatas.Instance.ArcadeDatas.ArcadeScores[i].Score[0] == -1)
                        {
                            GlobalDatas.Instance.ArcadeDatas.ArcadeScores[i].Score[0] = 0;
                            _open_notif = true;
                        }
                    }
                }

                // These run once, on the frame the timer crosses zero. ActivateCheckpoint saves
                // the maze and stores the start as the checkpoint.
                SP_Game.HUDManager.OpenWindow("ToolTip_Back");
                ActivateCheckpoint();
                INTRO_ENABLED = false;
                LaunchIntroDialog();
            }

            // Camera angle and zoom are forced every intro frame, including the last, so the view
            // ends level and unzoomed.
            _camera_angle = 0;
            _camera_zoom = 1f;

            // Scale goes from 0 to 0.2 linearly; halfway, with 1.5 s left, it is 0.1. On the final
            // frame the timer is slightly negative, so the scale ends just above 0.2.
            _ship_drawable_batch.CurrentSPGModel.Scale = new Vector3((INTRO_TIME - _intro_timer) / INTRO_TIME) * 0.2f;

            // The start cell rides from 20 units above HEIGHT_OFFSET + 0.9 down to it; with 1.5 s
            // left it is 10 units above.
            _over_cell.RealPosition = new Vector3(_over_cell.RealPosition.X, _over_cell.RealPosition.Y,
                MazeCell.HEIGHT_OFFSET + 0.9f + (20 * (_intro_timer / INTRO_TIME)));

            // The player floats 1.5 units above the descending cell, the same offset LoadStage
            // uses.
            _player_collision.Position = _over_cell.RealPosition + new Vector3(0, 0, 1.5f);
        }

        /// <summary>
        /// Empty hook for subclasses, called once when the intro ends.
        /// </summary>
        protected virtual void LaunchIntroDialog()
        {
        }

        /// <summary>
        /// Fred's animation, chosen by the sign of _fred_timer. Zero is idle bobbing, positive runs
        /// the current state while pushing Fred's circle clear of locked cells and the player, and
        /// negative finishes the state and chains the next one.
        /// </summary>
        private void UpdateFred(float delta_time)
        {
            if (_fred_drawable_batch == null) return;

            // The model follows the circle only in X and Y. Z is set per state, or left where
            // CallFred put it.
            _fred_drawable_batch.X = _fred_collision.X;
            _fred_drawable_batch.Y = _fred_collision.Y;

            float x, y;

            // Only the Idle state bobs: Fred floats at the player's height ± 0.02, at 5 radians
            // per second.
            if (_fred_timer == 0)
            {
                switch (_fred_state)
                {
                    case FredState.Idle:

                        _fred_drawable_batch.Z = 0.02f * (float)Math.Cos(TimeManager.CurrentTime * 5.0) + _player_collision.Z;

                        break;
                    default:
                        break;
                }
            }
            else if (_fred_timer > 0)
            {
                // CollideAgainstMove with masses 0 and 1 moves Fred's circle out of the other
                // shape. Only locked cells are tested, then the player.
                for (int i = 0; i < _height; ++i)
                    for (int j = 0; j < _width; ++j)
                        if (_cells[i, j].Collision != null
                            && _cells[i, j].Locked)
                            _fred_collision.CollideAgainstMove(_cells[i, j].Collision, 0f, 1f);


                _fred_collision.CollideAgainstMove(_player_collision, 0f, 1f);

                _fred_timer -= delta_time;
                switch (_fred_state)
                {
                    case FredState.Appearing:

                        _fred_drawable_batch.RotationZVelocity = 25;
                        // Scale rises as (0.5 − timer)/0.5; with 0.25 s left Fred is at half size.
                        _fred_drawable_batch.CurrentSPGModel.Scale = ((FRED_APPEARANCE_TIME - _fred_timer) / FRED_APPEARANCE_TIME) * new Vector3(1f);

                        break;

                    case FredState.Disappearing:

                        _fred_drawable_batch.RotationZVelocity = 25;
                        // The mirror of Appearing: with 0.25 s left Fred is at half size and
                        // shrinking.
                        _fred_drawable_batch.CurrentSPGModel.Scale = (1f - ((FRED_APPEARANCE_TIME - _fred_timer) / FRED_APPEARANCE_TIME)) * new Vector3(1f);


                        break;
                    case FredState.Repairing:

                        // Fred stays at the angle CallFred used until 2 s remain. He then hops 1.5
                        // units out at ship rotation + 120°, and below 1 s to + 240°. Multiplying
                        // by (cos, sin, 1) componentwise keeps the offset's Z at 0.
                        if (_fred_timer < 2 && _fred_timer > 1)
                            _fred_collision.Position = _player_collision.Position + (new Vector3(1.5f, 1.5f, 0)
                                * new Vector3((float)Math.Cos(_ship_drawable_batch.RotationZ + ((float)Math.PI * 2 / 3)), (float)Math.Sin(_ship_drawable_batch.RotationZ + ((float)Math.PI * 2 / 3)), 1f));
                        else if (_fred_timer < 1)
                            _fred_collision.Position = _player_collision.Position + (new Vector3(1.5f, 1.5f, 0)
                                * new Vector3((float)Math.Cos(_ship_drawable_batch.RotationZ + ((float)Math.PI * 4 / 3)), (float)Math.Sin(_ship_drawable_batch.RotationZ + ((float)Math.PI * 4 / 3)), 1f));

                        // Fred turns to face the player from wherever he stands.
                        x = _player_collision.X - _fred_collision.X;
                        y = _player_collision.Y - _fred_collision.Y;
                        _fred_drawable_batch.RotationZ = (float)Math.Atan2(y, x);

                        // The sparkle system is replaced with a fresh one on the ship whenever the
                        // previous burst ends, for as long as the repair lasts.
                        if (_repairing_particles.IsOver())
                        {
                            RenderManager.Instance.RemoveParticle(_repairing_particles);
                            _repairing_particles = RenderManager.Instance.AddParticlesSystem("Fred_Sparkle", _ship_drawable_batch.Position);
                            _repairing_particles.Play(_ship_drawable_batch.Position);
                        }

                        // A faster, smaller bob than Idle: 0.01 amplitude at 50 radians per
                        // second.
                        _fred_drawable_batch.Z = 0.01f * (float)Math.Cos(TimeManager.CurrentTime * 50.0) + _player_collision.Z;

                        break;
                    default:
                        break;
                }
            }
            else
            {
                // The timer is clamped to 0, so this branch runs once per state change unless a
                // new state sets the timer again.
                _fred_timer = 0;
                _fred_drawable_batch.RotationZVelocity = 0.0f;

                x = _player_collision.X - _fred_collision.X;
                y = _player_collision.Y - _fred_collision.Y;
                _fred_drawable_batch.RotationZ = (float)Math.Atan2(y, x);

                switch (_fred_state)
                {
                    // Appearing ends in Idle with the popup opened. OpenPopup pauses the screen
                    // until the popup is closed.
                    case FredState.Appearing:
                        _fred_state = FredState.Idle;

                        SP_Game.AudioManager.PlaySound("Teleport");

                        OpenPopup(_popup_type);
                        break;
                    case FredState.Disappearing:
                        _fred_state = FredState.None;

                        SP_Game.AudioManager.PlaySound("Teleport");

                        _fred_drawable_batch.Visible = false;
                        break;
                    // After the repair Fred teleports out, unless hidden, and runs a 0.5-second
                    // Disappearing.
                    case FredState.Repairing:
                        if (!NoFred)
                            _teleport_particles.Play(_fred_collision.Position);
                        _fred_state = FredState.Disappearing;
                        _fred_timer = FRED_APPEARANCE_TIME;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Once the departure particles have finished, slides the player toward the target teleport
        /// cell at TELEPORT_SPEED in X and Y only. Within 0.5 units it reveals the target, shows
        /// the ship, restarts the trail and plays the arrival effect.
        /// </summary>
        private void UpdateTeleport(float delta_time)
        {
            if (_teleport_pos == null) return;

            // The target uses the player's own Z, so the distance and direction are purely
            // horizontal.
            Vector3 pos = new Vector3(_teleport_pos.RealPosition.X, _teleport_pos.RealPosition.Y, _player_collision.Z);
            float dist = Vector3.Distance(pos, _player_collision.Position);
            // Arrival is checked before movement, so the snap below is followed by the arrival
            // effect one frame later.
            if (dist < 0.5f)
            {
                _teleport_pos.Reveal();
                _ship_drawable_batch.Visible = true;
                _teleport_pos = null;

                if (_particle_trail != null)
                    _particle_trail.Play();

                _teleport_particles.Play(_player_collision.Position);
                SP_Game.AudioManager.PlaySound("Teleport");
            }
            else if (_teleport_particles.IsOver())
            {
                // Movement waits until the departure particles finish, so the ship vanishes in
                // place before travelling.
                Vector3 dir = (pos - _player_collision.Position);
                dir.Normalize();

                dir *= TELEPORT_SPEED * delta_time;

                // When a frame's step would overshoot the remaining distance, the player is placed
                // exactly on the target instead.
                if (TELEPORT_SPEED * delta_time >= dist)
                    _player_collision.Position = pos;
                else
                    _player_collision.Position += new Vector3(dir.X, dir.Y, 0);
            }
        }

        /// <summary>
        /// Positions the camera at the subclass offset scaled by zoom, rotated about Z by the
        /// camera angle, then moved to the player, and aims it at the player. With row-vector
        /// matrices the offset is rotated about the origin before the player translation is
        /// applied.
        /// </summary>
        private void UpdateCameraPosition()
        {
            // With zoom 2 the camera sits twice as far along the same offset.
            FlatRedBall.Graphics.Renderer.Camera.TransformationMatrix = Matrix.CreateTranslation(new Vector3(CameraPositionX, CameraPositionY, CameraPositionZ) * _camera_zoom);
            FlatRedBall.Graphics.Renderer.Camera.TransformationMatrix *= Matrix.CreateRotationZ(_camera_angle);
            FlatRedBall.Graphics.Renderer.Camera.TransformationMatrix *= Matrix.CreateTranslation(_player_collision.Position);
            // The up vector comes from the transform so that the view rolls with the camera angle.
            FlatRedBall.Graphics.Renderer.Camera.SetLookAtRotationMatrix(_player_collision.Position, FlatRedBall.Graphics.Renderer.Camera.TransformationMatrix.Up);
            FlatRedBall.Graphics.Renderer.Camera.UpVector = FlatRedBall.Graphics.Renderer.Camera.RotationMatrix.Up;
        }

        /// <summary>
        /// Releases everything this screen created: sound, shapes, models, particles, cells and all
        /// HUD windows by name, including those built only by EndStage and DisplayUnlockedItem.
        /// Removing a name that was never created is left to HUDManager.
        /// </summary>
        private void CustomDestroy()
        {
            // The loop cue is stopped first so that it does not outlive the screen.
            if (_money_loop_sound != null)
            {
                _money_loop_sound.Stop(AudioStopOptions.AsAuthored);
                _money_loop_sound = null;
            }

            _selected_cell = null;
            _over_cell = null;
            _a_button_sprite = null;
            _x_button_sprite = null;
            _pop_up = null;
            _teleport_pos = null;

            ShapeManager.Remove(_player_collision);
            _player_collision = null;
            ShapeManager.Remove(_fred_collision);
            _fred_collision = null;

            _environement_rotations.Clear();
            _environement_rotations = null;

            if (_ship_drawable_batch != null)
            {
                RenderManager.Instance.RemoveModel(_ship_drawable_batch);
                _ship_drawable_batch = null;
            }

            if (_fred_drawable_batch != null)
            {
                RenderManager.Instance.RemoveModel(_fred_drawable_batch);
                _fred_drawable_batch = null;
            }

            if (_background_drawable_batch != null)
            {
                RenderManager.Instance.RemoveModel(_background_drawable_batch);
                _background_drawable_batch = null;
            }

            if (_flag != null)
            {
                RenderManager.Instance.RemoveModel(_flag);
                _flag = null;
            }

            if (_repairing_particles != null)
            {
                RenderManager.Instance.RemoveParticle(_repairing_particles);
                _repairing_particles = null;
            }

            if (_particle_trail != null)
            {
                RenderManager.Instance.RemoveParticle(_particle_trail);
                _particle_trail = null;
            }

            // Every cell gets its own Destroy before its slot is cleared.
            for (int i = 0; i < _height; ++i)
            {
                for (int j = 0; j < _width; ++j)
                {
                    _cells[i, j].Destroy();
                    _cells[i, j] = null;
                }
            }

            if (_teleport_particles != null)
            {
                RenderManager.Instance.RemoveParticle(_teleport_particles);
                _teleport_particles = null;
            }

            if (_life_sprites != null)
            {
                for (int i = 0; i < _life_sprites.Count; ++i)
                {
                    SP_Game.HUDManager.RemoveWindow(_life_sprites[i]);
                    _life_sprites[i] = null;
                }
                _life_sprites.Clear();
            }

            SP_Game.HUDManager.RemoveWindow(_scan_sprite);
            _scan_sprite = null;

            SP_Game.HUDManager.RemoveWindow(_loading_sprite);
            _loading_sprite = null;
            SP_Game.HUDManager.RemoveWindow(_loading_sprite_bg);
            _loading_sprite_bg = null;

            SP_Game.HUDManager.RemoveWindow(_money_reward);
            _money_reward = null;
            SP_Game.HUDManager.RemoveWindow(_life_reward);
            _life_reward = null;

            // Names here must match those used in LoadHUD, UpdateNotif, EndStage and
            // RefreshEndStageScreen.
            SP_Game.HUDManager.RemoveWindow("Notif");
            SP_Game.HUDManager.RemoveWindow("Popup_A_Bg");
            SP_Game.HUDManager.RemoveWindow("Popup_X_Bg");
            SP_Game.HUDManager.RemoveWindow("Money");
            SP_Game.HUDManager.RemoveWindow("Keys");
            SP_Game.HUDManager.RemoveWindow("Potions");
            SP_Game.HUDManager.RemoveWindow("LifePartReceptacle");
            SP_Game.HUDManager.RemoveWindow("LifePart0");
            SP_Game.HUDManager.RemoveWindow("LifePart1");
            SP_Game.HUDManager.RemoveWindow("LifePart2");
            SP_Game.HUDManager.RemoveWindow("LifePart3");
            SP_Game.HUDManager.RemoveWindow("Popup");
            SP_Game.HUDManager.RemoveWindow("PopupA");
            SP_Game.HUDManager.RemoveWindow("PopupB");
            SP_Game.HUDManager.RemoveWindow("RepairCost");
            SP_Game.HUDManager.RemoveWindow("ToolTip_Back");
            SP_Game.HUDManager.RemoveWindow("Item_Icon");
            SP_Game.HUDManager.RemoveWindow("Item_Description");
            SP_Game.HUDManager.RemoveWindow("Description_Title");
            SP_Game.HUDManager.RemoveWindow("Description_Text");
            SP_Game.HUDManager.RemoveWindow("Required_Equip_Title");
            SP_Game.HUDManager.RemoveWindow("Required_Equip");
            SP_Game.HUDManager.RemoveWindow("A_Item");
            SP_Game.HUDManager.RemoveWindow("StartBox");
            SP_Game.HUDManager.RemoveWindow("Start");
            SP_Game.HUDManager.RemoveWindow(_select_sprite);
            SP_Game.HUDManager.RemoveWindow("Pause");
            SP_Game.HUDManager.RemoveWindow("Pause_ResumeGame");
            SP_Game.HUDManager.RemoveWindow("Pause_MainMenu");
            SP_Game.HUDManager.RemoveWindow("Pause_BackCheckpoint");
            SP_Game.HUDManager.RemoveWindow("Rooms");
            // Room and RoomS windows are removed for each counted room, up to _nb_rooms.
            for (int i = 0; i < _nb_rooms; ++i)
            {
                SP_Game.HUDManager.RemoveWindow("Room" + i);
                SP_Game.HUDManager.RemoveWindow("RoomS" + i);
            }
            // Uses the score-level count captured in LoadHUD, matching the windows EndStage
            // created.
            for (int i = 0; i < _nb_score_levels; i++)
            {
                SP_Game.HUDManager.RemoveWindow("Reward" + i);
                SP_Game.HUDManager.RemoveWindow("Level" + i);
                SP_Game.HUDManager.RemoveWindow("Tick" + i);
            }
            SP_Game.HUDManager.RemoveWindow("GameOver");
            SP_Game.HUDManager.RemoveWindow("ScoreLevels");
            SP_Game.HUDManager.RemoveWindow("Rank");
            // Unload runs last, after every window has been removed.
            SP_Game.HUDManager.Unload();
        }

        /// <summary>
        /// No static content to load.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        /// <summary>
        /// Per-frame cell pass, skipped during a teleport or while the item panel is open. Every
        /// cell refreshes. Locked cells push the player out and can become the selection. Among
        /// unlocked cells the one whose centre is nearest to the player becomes _over_cell.
        /// Afterwards the A and X prompts are placed over the relevant cell.
        /// </summary>
        private void RefreshCells(float delta_time)
        {
            if (_teleport_pos != null || _unlocked_popup) return;

            for (int i = 0; i < _height; ++i)
            {
                for (int j = 0; j < _width; ++j)
                {
                    // Refresh runs for every cell, whether or not it has collision.
                    _cells[i, j].Refresh(delta_time);
                    if (_cells[i, j].Collision != null)
                    {
                        if (_cells[i, j].Locked)
                        {
                            // CollideAgainstMove with masses 0 and 1 moves the player circle out
                            // of the locked cell, which makes locked cells solid. A touch also
                            // selects the cell if it is of an enterable kind and not already
                            // selected.
                            if (_player_collision.CollideAgainstMove(_cells[i, j].Collision, 0f, 1f))
                                if (_cells[i, j].Locked
                                    && (_cells[i, j].Type == CellType.Room
                                    || _cells[i, j].Type == CellType.Item
                                    || _cells[i, j].Type == CellType.Exit
                                    || _cells[i, j].Type == CellType.Lock
                                    || _cells[i, j].Type == CellType.BonusRoom)
                                    && _selected_cell != _cells[i, j])
                                {
                                    if (_selected_cell != null)
                                        _selected_cell.UnSelectCell();
                                    _selected_cell = _cells[i, j];
                                    _selected_cell.SelectCell();
                                }
                        }
                        else
                        {
                            // The comparison is against the current _over_cell, which may be from
                            // an earlier frame. The nearest cell touched so far replaces it.
                            if (_player_collision.CollideAgainst(_cells[i, j].Collision))
                            {
                                if (_over_cell == null)
                                    _over_cell = _cells[i, j];
                                else if (Vector3.Distance(_player_collision.Position, _over_cell.Collision.Position)
                                    > Vector3.Distance(_player_collision.Position, _cells[i, j].Collision.Position))
                                    _over_cell = _cells[i, j];
                            }
                        }
                    }
                }
            }

            // Walking away beyond MAX_SELECTION_DISTANCE releases the selection, so the A prompt
            // disappears.
            if (_selected_cell != null && Vector3.Distance(_player_collision.Position, _selected_cell.Collision.Position) > MAX_SELECTION_DISTANCE)
            {
                _selected_cell.UnSelectCell();
                _selected_cell = null;
            }

            // The A prompt appears over the selected locked cell only when no popup, item panel,
            // pause or map animation is active.
            if (_a_button_sprite != null)
            {
                if (_selected_cell != null
                    && _popup_type == PopupType.None
                    && _selected_cell.Locked
                    && !_unlocked_popup
                    && !IsPaused
                    && _current_map_anim_state == MapAnimState.Done)
                {
                    int x = 0;
                    int y = 0;
                    // World to window pixels, with the offsets scaled by 1/zoom so the prompt
                    // stays beside the cell.
                    FlatRedBall.Math.MathFunctions.AbsoluteToWindow(_selected_cell.RealPosition.X, _selected_cell.RealPosition.Y, _selected_cell.RealPosition.Z, ref x, ref y, FlatRedBall.Graphics.Renderer.Camera);
                    _a_button_sprite.RealPosition = new Vector3(x - 20 / _camera_zoom,
                                                                y - 65 / _camera_zoom,
                                                                FlatRedBall.Graphics.Renderer.Camera.Z);
                    // Lock cells read "use key"; every other enterable cell reads "enter".
                    switch (_selected_cell.Type)
                    {
                        case MazeScreen.CellType.Lock:
                            _a_button_sprite.SetText(Strings.ToolTip_UseKey);
                            break;
                        default:
                            _a_button_sprite.SetText(Strings.ToolTip_Enter);
                            break;
                    }
                    _a_button_sprite.Visible = true;
                }
                else _a_button_sprite.Visible = false;
            }
            // The X prompt appears over the cell underfoot only when nothing is selected, the cell
            // is not activated, and no popup, panel, pause or map animation is active. Cell types
            // without an action hide it.
            if (_x_button_sprite != null)
            {
                if (_selected_cell == null
                    && _over_cell != null
                    && !_over_cell.Activated
                    && _popup_type == PopupType.None
                    && !_unlocked_popup
                    && !IsPaused
                    && _current_map_anim_state == MapAnimState.Done)
                {
                    int x = 0;
                    int y = 0;
                    FlatRedBall.Math.MathFunctions.AbsoluteToWindow(_over_cell.RealPosition.X, _over_cell.RealPosition.Y, _over_cell.RealPosition.Z, ref x, ref y, FlatRedBall.Graphics.Renderer.Camera);
                    _x_button_sprite.RealPosition = new Vector3(x - 30 / _camera_zoom,
                                                                y - 65 / _camera_zoom,
                                                                FlatRedBall.Graphics.Renderer.Camera.Z);
                    bool key_control = SP_Game.CustomInputManager.IsMouseKeyboardControl();

                    switch (_over_cell.Type)
                    {
                        // A used checkpoint offers a full repair. An unused one offers a save, or
                        // full repair in Hardcore.
                        case MazeScreen.CellType.Checkpoint:
                            if (_over_cell.Used)
                                _x_button_sprite.SetText(Strings.ToolTip_FullRepair);
                            else _x_button_sprite.SetText(GlobalDatas.Instance.CurrentDatas.Difficulty == Difficulty.Hardcore ? Strings.ToolTip_FullRepair : Strings.ToolTip_Save);
                            _x_button_sprite.Visible = true;
                            break;
                        case MazeScreen.CellType.Teleport:
                            _x_button_sprite.SetText(Strings.ToolTip_Teleport);
                            _x_button_sprite.Visible = true;
                            break;
                        case MazeScreen.CellType.Exit:
                            _x_button_sprite.SetText(Strings.ToolTip_Exit);
                            _x_button_sprite.Visible = true;
                            break;
                        case MazeScreen.CellType.Shop:
                            _x_button_sprite.SetText(Strings.ToolTip_Shop);
                            _x_button_sprite.Visible = true;
                            break;
                        case MazeScreen.CellType.MovingSwitch:
                            _x_button_sprite.SetText(Strings.ToolTip_Activate);

                            _x_button_sprite.Visible = true;
                            break;
                        case MazeScreen.CellType.BlockSwitch:
                            _x_button_sprite.SetText(Strings.ToolTip_Activate);

                            _x_button_sprite.Visible = true;
                            break;
                        case MazeScreen.CellType.Scan:
                            _x_button_sprite.SetText(Strings.ToolTip_Scan);
                            _x_button_sprite.Visible = true;
                            break;
                        default:
                            _x_button_sprite.Visible = false;
                            break;
                    }
                }
                else _x_button_sprite.Visible = false;
            }
        }

        /// <summary>
        /// Reads Content\Mazes\&lt;stage&gt;.MAZ, builds the cell grid and places the player above
        /// the start cell. MazeDatas is row-major: entry i × _width + j is row i, column j.
        /// </summary>
        private void LoadStage()
        {
            // Deserializing a stream with XmlSerializer; the stream is closed after the read.
            Stream titleStream = TitleContainer.OpenStream("Content\\Mazes\\" + GlobalDatas.Instance.CurrentStage + ".MAZ");
            XmlSerializer ser = new XmlSerializer(typeof(Maze));
            Maze maze = (Maze)ser.Deserialize(titleStream);
            titleStream.Close();

            _width = maze.Width;
            _height = maze.Height;

            _selected_cell = null;
            _cells = new MazeCell[_height, _width];

            int start_i = 0;
            int start_j = 0;

            for (int i = 0; i < _height; ++i)
            {
                for (int j = 0; j < _width; ++j)
                {
                    // For a 10-column maze, row 2 column 3 reads entry 23.
                    MazeCellDatas mcd = maze.MazeDatas[i * _width + j];
                    _cells[i, j] = new MazeCell();
                    // x = 3.75j and y = 4.25i, plus 2.15 for odd columns. This lifts odd columns
                    // by half a cell, giving hexagonal columns. Row 2 column 3 lands at (11.25,
                    // 10.65).
                    _cells[i, j].Position = new Vector2(j * 0.75f, i * 0.85f + ((j % 2) * 0.43f)) * 5f;
                    // The cell's X holds the row index and Y the column index. SaveMazeDatas and
                    // UpdateScriptedDialogs index _cells[X, Y] in that order.
                    _cells[i, j].X = i;
                    _cells[i, j].Y = j;
                    _cells[i, j].ContainsKey = mcd.ContainsKey;
                    _cells[i, j].ContainsLife = mcd.ContainsLife;
                    _cells[i, j].Init(mcd.Type);
                    _cells[i, j].GameMode = mcd.GameMode;
                    _cells[i, j].Room = mcd.Room;
                    if (mcd.Type == CellType.Start)
                    {
                        start_i = i;
                        start_j = j;
                    }
                    // Each Room, Item or Exit cell takes the next row of _room_positions with the
                    // coordinates stored in the file, and _nb_rooms counts them for scoring.
                    if (mcd.Type == CellType.Room || mcd.Type == CellType.Item || mcd.Type == CellType.Exit)
                    {
                        _room_positions[_nb_rooms, 0] = mcd.X;
                        _room_positions[_nb_rooms, 1] = mcd.Y;
                        _nb_rooms++;
                    }
                }
            }

            // Same argument order as LoadSavedDatas: revealed, locked, activated. The start cell
            // is revealed and unlocked, which seeds the reveal chain. Without a Start cell the
            // start defaults to [0, 0].
            _cells[start_i, start_j].SetStatus(true, false,false);

            _over_cell = _cells[start_i, start_j];
            // The player floats 1.5 units above the cell.
            _player_collision.Position = _over_cell.RealPosition + new Vector3(0, 0, 1.5f);
            if (_ship_drawable_batch != null)
                _ship_drawable_batch.Position = _player_collision.Position;

            // The initial camera looks at the player from the subclass offset, before any zoom or
            // rotation is applied.
            FlatRedBall.Graphics.Renderer.Camera.Position = new Vector3(CameraPositionX, CameraPositionY, CameraPositionZ) + _player_collision.Position;
            FlatRedBall.Graphics.Renderer.Camera.SetLookAtRotationMatrix(_player_collision.Position, new Vector3(0, 0, 1));
        }

        /// <summary>
        /// Returns false only when the nearest cell the player touches is a Moving cell and the
        /// vector from the player to its centre points against the cell's push direction. That
        /// direction is at π × side / 3 + π/2, which for side 0 is (0,1). A player above such a
        /// cell's centre gives a negative dot product and is refused.
        /// </summary>
        public bool CanMoveOnCell()
        {
            MazeCell closer_cell = null;
            for (int i = 0; i < _height; ++i)
            {
                for (int j = 0; j < _width; ++j)
                {
                    if (_cells[i, j].Collision != null && _player_collision.CollideAgainst(_cells[i, j].Collision))
                    {
                        if (closer_cell == null)
                            closer_cell = _cells[i, j];
                        else if (Vector3.Distance(_player_collision.Position, closer_cell.Collision.Position)
                            > Vector3.Distance(_player_collision.Position, _cells[i, j].Collision.Position))
                            closer_cell = _cells[i, j];
                    }
                }
            }

            // Every other cell type, and touching no cell at all, allows the step.
            if (closer_cell != null && closer_cell.Type == CellType.Moving)
            {

                Vector2 vecPlayer = new Vector2(closer_cell.RealPosition.X - _player_collision.X, closer_cell.RealPosition.Y - _player_collision.Y);
                // The same direction UpdateMovingCell pushes along, since rotating (0,1) by an
                // angle a equals (cos(a + π/2), sin(a + π/2)).
                float angle = (INTRO_ANGLE * closer_cell.GetSide() / 3f) + ((float)Math.PI / 2f);
                Vector2 move = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
                if (Vector2.Dot(vecPlayer, move) < 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Input dispatcher. It returns early during the intro, a teleport, Fred's animation, an
        /// open dialog, a map or scan animation, or a pending switch. Otherwise it handles pause,
        /// then either the pause menu or the open popup, or free movement and cell actions.
        /// LoadSavedDatas also calls it once during initialization.
        /// </summary>
        public void UpdatePlayerControl()
        {
            if (_intro_timer > 0 || _teleport_pos != null || _fred_timer > 0 || SP_Game.HUDManager.DialogBox.IsOpen || _current_map_anim_state != MapAnimState.Done
                || _moving_switch || _block_switch)
                return;

            // Pause toggles only outside the score screen, and audio is disabled while paused.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Pause) && _score_state == ScoreState.None)
            {
                HUD_Sprite pauseObject = null;
                if (IsPaused)
                {
                    UnpauseThisScreen();

                    SP_Game.HUDManager.GetWindow("Pause", ref pauseObject);
                    pauseObject.Visible = false;
                    SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref pauseObject);
                    pauseObject.Visible = false;
                    SP_Game.HUDManager.GetWindow("Pause_BackCheckpoint", ref pauseObject);
                    pauseObject.Visible = false;
                    SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref pauseObject);
                    pauseObject.Visible = false;
                    SP_Game.HUDManager.GetWindow("ToolTip_Back", ref pauseObject);
                    pauseObject.Visible = true;
                    _select_sprite.Visible = false;

                    if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                        SP_Game.CustomInputManager.DrawMouseCursor(false);
                }
                else OpenPauseMenu();
                SP_Game.AudioManager.Enabled = !IsPaused;
            }

            // The pause menu reacts only when no popup or dialog is on top of it.
            if (IsPaused && _score_state == ScoreState.None && !SP_Game.HUDManager.DialogBox.IsOpen && _popup_type == PopupType.None)
            {
                UpdatePauseControls();
            }
            else if (_popup_type != PopupType.None)
            {
                // Valid or a left click accepts, Back or a right click refuses. Both paths end in
                // ClosePopup, which resets _popup_type.
                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid) || SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    ValidatePopup();

                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Back) || SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.RightButton))
                {
                    ClosePopup(false);
                    return;
                }
            }
            else
            {
                // Free roam: this branch runs only with no popup and no pause.
                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Rank))
                    ToggleRanks();

                // Mouse users enter with a left click, gamepad users with Valid; each scheme
                // ignores the other's button.
                if (_selected_cell != null)
                {
                    if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                    {
                        if (SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                            LaunchSelectedRoom();
                    }
                    else if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid))
                        LaunchSelectedRoom();
                }
                // X acts on the cell underfoot only when no locked cell is selected, so A and X
                // never compete.
                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.OverRoom) && _over_cell != null && _selected_cell == null)
                    ActivateOverRoom();

                // Help saves the maze and opens the maze tutorial slide, which returns to this
                // screen type by name. The unlock cell is cleared first, so coming back replays no
                // room reward.
                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Help))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockCellX = -1;
                    GlobalDatas.Instance.CurrentDatas.UnlockCellY = -1;

                    _selected_cell = null;
                    LaunchChangeModeTransition();
                    SaveMazeDatas();
                    LoadingScreen.ScreenToLoad = typeof(TutorialSlideScreen).FullName;
                    TutorialSlideScreen.CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_Maze;
                    TutorialSlideScreen.NEXT_GAME_MODE = ScreenManager.CurrentScreen.ToString();
                    TutorialSlideScreen.Interactive = true;
                    START_MUSIC = false;
                }

                if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                {
                    // Keyboard camera rotation at one radian per second.
                    float camera_angle_mag = 0;
                    if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.CamRotateRight))
                        camera_angle_mag = 1;
                    if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.CamRotateLeft))
                        camera_angle_mag = -1;
                    // C# remainder keeps the sign, so the angle stays within (−2π, 2π).
                    _camera_angle = (_camera_angle + camera_angle_mag * TimeManager.SecondDifference) % (2 * (float)Math.PI);

                    // On a moving cell the push replaces manual movement and zoom for this frame.
                    if (!UpdateMovingCell())
                    {
                        UpdateKeyboardMovement();
                        // One wheel notch starts a 0.25-second zoom step at 1.5 per second, 0.375
                        // zoom in all. Wheel up gives a negative timer and zooms in.
                        if (_camera_zoom_timer > 0)
                        {
                            _camera_zoom += TimeManager.SecondDifference * 1.5f;
                            _camera_zoom_timer -= TimeManager.SecondDifference;
                            if (_camera_zoom_timer < 0)
                                _camera_zoom_timer = 0;
                        }
                        else if (_camera_zoom_timer < 0)
                        {
                            _camera_zoom -= TimeManager.SecondDifference * 1.5f;
                            _camera_zoom_timer += TimeManager.SecondDifference;
                            if (_camera_zoom_timer > 0)
                                _camera_zoom_timer = 0;
                        }
                        else if (InputManager.Mouse.ScrollWheel > 0)
                        {
                            _camera_zoom_timer = -0.25f;
                        }
                        else if (InputManager.Mouse.ScrollWheel < 0)
                        {
                            _camera_zoom_timer = 0.25f;
                        }

                        // Zoom is always kept between 1 and 2.
                        _camera_zoom = MathHelper.Clamp(_camera_zoom, 1.0f, 2f);
                    }
                }
                else
                {
                    // The right stick turns the camera once it is pushed past 0.3, at up to one
                    // radian per second.
                    if (SP_Game.CustomInputManager.RightStickMagnitude() > 0.3f)
                    {
                        _camera_angle = (_camera_angle + SP_Game.CustomInputManager.RightStickPosition().X * TimeManager.SecondDifference) % (2 * (float)Math.PI);
                    }
                    // The left stick moves at up to 10 units per second. The frame time is capped
                    // at 0.05 s, so one long frame moves at most 0.5 units, and a step rejected by
                    // CanMoveOnCell is undone.
                    if (!UpdateMovingCell() && SP_Game.CustomInputManager.LeftStickMagnitude() > 0.3f)
                    {
                        _ship_drawable_batch.RotationZ = (float)SP_Game.CustomInputManager.LeftStickAngle() - ((float)Math.PI / 2) + _camera_angle;

                        _player_collision.Position += 10 * Vector3.Transform(new Vector3(SP_Game.CustomInputManager.LeftStickPosition(), 0), Matrix.CreateRotationZ(_camera_angle))
                            * Math.Min(0.05f, TimeManager.SecondDifference);

                        if (!CanMoveOnCell())
                            _player_collision.Position -= 10 * Vector3.Transform(new Vector3(SP_Game.CustomInputManager.LeftStickPosition(), 0), Matrix.CreateRotationZ(_camera_angle))
                                * Math.Min(0.05f, TimeManager.SecondDifference);
                    }
                    // The left trigger zooms out up to 2 and the right trigger zooms in down to 1,
                    // at the trigger's value per second.
                    if (SP_Game.CustomInputManager.LeftTriggerPosition() > 0.1f)
                        _camera_zoom = Math.Min(2f, _camera_zoom + SP_Game.CustomInputManager.LeftTriggerPosition() * TimeManager.SecondDifference);
                    if (SP_Game.CustomInputManager.RightTriggerPosition() > 0.1f)
                        _camera_zoom = Math.Max(1f, _camera_zoom - SP_Game.CustomInputManager.RightTriggerPosition() * TimeManager.SecondDifference);
                }
            }
        }

        /// <summary>
        /// Acts on the selected locked cell. A Lock cell spends a key and opens in place. A
        /// BonusRoom leaves for the stage's bonus room. Any other cell leaves for its game mode,
        /// possibly through a tutorial slide or the item choice screen.
        /// </summary>
        public void LaunchSelectedRoom()
        {
            switch (_selected_cell.Type)
            {
                case MazeScreen.CellType.Lock:
                    // With no key, or an already unlocked cell, Fred explains instead.
                    if (GlobalDatas.Instance.CurrentDatas.NbKeys > 0 && _selected_cell.Locked)
                    {
                        GlobalDatas.Instance.CurrentDatas.NbKeys--;

                        HUD_Sprite sprite = null;
                        SP_Game.HUDManager.GetWindow("Keys", ref sprite);
                        sprite.SetText(" x " + GlobalDatas.Instance.CurrentDatas.NbKeys);
                        // The key counter closes when the last key is spent.
                        if (GlobalDatas.Instance.CurrentDatas.NbKeys <= 0)
                            sprite.Close();

                        // Selection is cleared right away, so RefreshCells does not show the A
                        // prompt over a cell that is now open.
                        _selected_cell.Unlock();
                        _a_button_sprite.Visible = false;
                        _selected_cell = null;
                    }
                    else CallFred(PopupType.NoKey);
                    break;
                // SaveMazeDatas stores this cell as the unlock cell, so the bonus room is unlocked
                // on return. The next room name is the stage name plus "Bonus".
                case MazeScreen.CellType.BonusRoom:
                    SaveMazeDatas();
                    GlobalDatas.Instance.NextGameMode = GameMode.BonusRoom;
                    GlobalDatas.Instance.NextRoom = GlobalDatas.Instance.CurrentStage + "Bonus";
                    LaunchChangeModeTransition();
                    LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
                    _unload_sounds = true;
                    break;
                default:
                    // Saving first records the selected cell as the unlock cell, which
                    // UpdateScriptedDialogs and LoadSavedDatas use on return.
                    SaveMazeDatas();
                    GlobalDatas.Instance.NextGameMode = _selected_cell.GameMode;
                    GlobalDatas.Instance.NextRoom = _selected_cell.Room;
                    LaunchChangeModeTransition();

                    // Room5 of Stage 1 always goes through the basics slide, which then continues
                    // straight to the game mode.
                    if (GlobalDatas.Instance.CurrentStage == "Stage1Screen" && _selected_cell.Room == "Room5")
                    {
                        LoadingScreen.ScreenToLoad = typeof(TutorialSlideScreen).FullName;
                        TutorialSlideScreen.CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_Basics;
                        TutorialSlideScreen.NEXT_GAME_MODE = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
                        TutorialSlideScreen.Interactive = false;
                    }
                    else if (GlobalDatas.Instance.CurrentDatas.AvailableItemsList.Count == 0 && GlobalDatas.Instance.CurrentDatas.AvailableUpgradesList.Count == 0)
                    {
                        // With no items or upgrades to choose from, the item choice screen is
                        // skipped.
                        LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
                        _unload_sounds = true;
                    }
                    else
                    {
                        // Otherwise items are chosen first. The first time this happens, the build
                        // tutorial slide comes before the choice.
                        if (GlobalDatas.Instance.CurrentDatas.IsTutoPassed)
                            LoadingScreen.ScreenToLoad = typeof(ItemChoiceScreen).FullName;
                        else
                        {
                            LoadingScreen.ScreenToLoad = typeof(TutorialSlideScreen).FullName;
                            TutorialSlideScreen.CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_Build;
                            TutorialSlideScreen.NEXT_GAME_MODE = typeof(ItemChoiceScreen).FullName;
                            TutorialSlideScreen.Interactive = false;
                        }
                        ItemChoiceScreen.ARCADE_MODE = false;
                    }

                    // The room carries its key and life-part rewards to the gameplay screen
                    // through these static flags.
                    GameplayScreen.UnlockKey = _selected_cell.ContainsKey;
                    GameplayScreen.UnlockLifePart = _selected_cell.ContainsLife;
                    break;
            }
        }

        /// <summary>
        /// Shared exit effect before any screen change. It flushes the money count-up, starts the
        /// one-second countdown, hides the ship and prompts, and plays the teleport effect. The
        /// destination is set by the caller through LoadingScreen.ScreenToLoad after this call.
        /// </summary>
        private void LaunchChangeModeTransition()
        {
            // A tiny timer with no money cell makes UpdateMoney run its count-up ending. Any real
            // frame time drives the timer below zero, so the final total is shown and the loop
            // sound stops right away.
            _money_timer = 0.0001f;
            _money_cell = null;
            UpdateMoney(0.1f);
            // CustomActivity watches this countdown and does the actual MoveToScreen when it ends.
            _change_mode_timer = 1f;
            _ship_drawable_batch.Visible = false;
            _x_button_sprite.Visible = false;
            _a_button_sprite.Visible = false;
            if (_teleport_particles != null)
            {
                _teleport_particles.Play(_player_collision.Position);
                SP_Game.AudioManager.PlaySound("Teleport");
            }
            // The trail is paused, not removed, so it can resume if the screen continues.
            if (_particle_trail != null && !_particle_trail.IsPaused())
                _particle_trail.Pause();
        }

        /// <summary>
        /// Acts on the unlocked cell underfoot. Checkpoints raise a save or repair popup, Scan and
        /// Exit raise their popups, and Teleport starts a teleport. Shop leaves the maze; switch
        /// cells arm UpdateSwitch.
        /// </summary>
        public void ActivateOverRoom()
        {
            switch (_over_cell.Type)
            {
                case MazeScreen.CellType.Checkpoint:
                    // A used checkpoint offers a repair: full lives gives FullLife, too little
                    // money gives NoPotion, otherwise Potion. With 3 of 5 lives, 60 money and a
                    // cost of 75, the result is NoPotion.
                    if (_over_cell.Used)
                    {
                        if (GlobalDatas.Instance.CurrentDatas.NbLives >= GlobalDatas.Instance.CurrentDatas.MaxLives)
                            CallFred(PopupType.FullLife);
                        else if (GlobalDatas.Instance.CurrentDatas.Money < REPAIR_COST)
                            CallFred(PopupType.NoPotion);
                        else CallFred(PopupType.Potion);
                    }
                    else CallFred(PopupType.Checkpoint);
                    break;
                case MazeScreen.CellType.Scan:
                    if (!_over_cell.Activated)
                        CallFred(PopupType.Scan);
                    break;
                case MazeScreen.CellType.Exit:
                    CallFred(PopupType.Exit);
                    break;
                // Teleport cells are paired by sharing the same Room name.
                case MazeScreen.CellType.Teleport:
                    TeleportTo(_over_cell.Room);
                    break;
                // The shop goes through the items tutorial slide the first time.
                case MazeScreen.CellType.Shop:
                    SaveMazeDatas();
                    LaunchChangeModeTransition();
                    if (GlobalDatas.Instance.CurrentDatas.IsShopTutoPassed)
                        LoadingScreen.ScreenToLoad = typeof(ShopScreen).FullName;
                    else
                    {
                        LoadingScreen.ScreenToLoad = typeof(TutorialSlideScreen).FullName;
                        TutorialSlideScreen.CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_Items;
                        TutorialSlideScreen.NEXT_GAME_MODE = typeof(ShopScreen).FullName;
                        TutorialSlideScreen.Interactive = false;
                    }
                    break;
                // A one-second zoom-out runs before the flip; control is blocked until
                // UpdateSwitch clears the flag.
                case MazeScreen.CellType.MovingSwitch:
                    _dezoom_timer = 1f;
                    _moving_switch = true;
                    break;
                case MazeScreen.CellType.BlockSwitch:
                    _dezoom_timer = 1f;
                    _block_switch = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Plays the switch sound, toggles the global BlockSwitch flag and then tells every cell.
        /// The flag changes before the cells are called here, but after them in
        /// ActivateMovingSwitch.
        /// </summary>
        private void ActivateBlockSwitch()
        {
            SP_Game.AudioManager.PlaySound("Switch");

            GlobalDatas.Instance.CurrentDatas.BlockSwitch = !GlobalDatas.Instance.CurrentDatas.BlockSwitch;
            for (int i = 0; i < _height; ++i)
            {
                for (int j = 0; j < _width; ++j)
                {
                    if (_cells[i, j] != null)
                        _cells[i, j].ActiveBlock();
                }
            }
        }

        /// <summary>
        /// Plays the switch sound, calls ActiveMovingSwitch on every cell, then toggles the global
        /// MovingSwitch flag.
        /// </summary>
        private void ActivateMovingSwitch()
        {
            SP_Game.AudioManager.PlaySound("Switch");

            for (int i = 0; i < _height; ++i)
            {
                for (int j = 0; j < _width; ++j)
                {
                    if (_cells[i, j] != null)
                        _cells[i, j].ActiveMovingSwitch();
                }
            }
            GlobalDatas.Instance.CurrentDatas.MovingSwitch = !GlobalDatas.Instance.CurrentDatas.MovingSwitch;
        }

        /// <summary>
        /// On a Moving cell, pushes the player 15 units per second along the cell's side direction
        /// and returns true, so manual movement is skipped. The push is not checked by
        /// CanMoveOnCell, and walls are still handled in RefreshCells.
        /// </summary>
        public bool UpdateMovingCell()
        {
            if (_over_cell != null && _over_cell.Type == CellType.Moving)
            {
                // Side k gives angle kπ/3. Side 1 rotates (0,1) by 60°, pushing toward (−0.87,
                // 0.5).
                float angle = ((INTRO_ANGLE * _over_cell.GetSide()) / 3f);
                _player_collision.Position += 15 * Vector3.Transform(new Vector3(0, 1, 0), Matrix.CreateRotationZ(angle))
                    * TimeManager.SecondDifference;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Marks the cell underfoot as activated, saves the maze into CurrentDatas, then calls
        /// GlobalDatas.ActivateCheckpoint. Afterwards it redraws the hearts from NbLives and drops
        /// the flag onto the checkpoint.
        /// </summary>
        public void ActivateCheckpoint()
        {
            _over_cell.Activated = true;
            // The save runs before GlobalDatas.ActivateCheckpoint, so the maze state and position
            // it sees already include this cell's activation.
            SaveMazeDatas();
            GlobalDatas.Instance.ActivateCheckpoint();

            HUD_Sprite lifeSprite = null;
            // Hearts below NbLives use UV column 35 and the rest 70. A short scale pulse with
            // equal bounds resets any looping pulsation.
            for (int i = 0; i < GlobalDatas.Instance.CurrentDatas.MaxLives; ++i)
            {
                SP_Game.HUDManager.GetWindow("Life" + i, ref lifeSprite);
                if (i >= GlobalDatas.Instance.CurrentDatas.NbLives)
                    lifeSprite.DrawableBatch.UV.X = 70;
                else lifeSprite.DrawableBatch.UV.X = 35;

                _life_sprites[i].AddScalePulsation(0.1f, 1f, 1f, false);
            }

            SP_Game.AudioManager.PlaySound("CheckpointUsed");

            // true makes the flag fall from height 40 so UpdateFlag animates it.
            AddCheckpointFlag(true);
        }

        /// <summary>
        /// Spends a repair kit through CurrentDatas, then redraws the hearts and plays the repair
        /// sound. ClosePopup charges REPAIR_COST separately when the Potion popup is accepted.
        /// </summary>
        public void UseRepairKit()
        {
            GlobalDatas.Instance.CurrentDatas.UseRepairKit();

            HUD_Sprite lifeSprite = null;
            for (int i = 0; i < GlobalDatas.Instance.CurrentDatas.MaxLives; ++i)
            {
                SP_Game.HUDManager.GetWindow("Life" + i, ref lifeSprite);
                if (i >= GlobalDatas.Instance.CurrentDatas.NbLives)
                    lifeSprite.DrawableBatch.UV.X = 70;
                else lifeSprite.DrawableBatch.UV.X = 35;

                _life_sprites[i].AddScalePulsation(0.1f, 1f, 1f, false);
            }

            SP_Game.AudioManager.PlaySound("FredRepair");
        }

        /// <summary>
        /// Restores a visit from CurrentDatas: per-cell status, the last position, the reward of
        /// the room just cleared, and a pending unlocked item. It runs once during
        /// CustomInitialize, after LoadHUD and LoadStage.
        /// </summary>
        public void LoadSavedDatas()
        {
            // Only RevealedCells and LockedCells are tested, though ActivatedCells is read as
            // well. SaveMazeDatas always writes the three arrays together.
            if (GlobalDatas.Instance.CurrentDatas.RevealedCells != null && GlobalDatas.Instance.CurrentDatas.LockedCells != null)
            {
                for (int i = 0; i < _height; ++i)
                {
                    for (int j = 0; j < _width; ++j)
                    {
                        _cells[i, j].SetStatus(GlobalDatas.Instance.CurrentDatas.RevealedCells[i, j],
                            GlobalDatas.Instance.CurrentDatas.LockedCells[i, j],
                            GlobalDatas.Instance.CurrentDatas.ActivatedCells[i, j]);

                        // In Stage 6, once the exit is open, Fred is gone. The popup switches to
                        // the plain frame and NoFred is set.
                        if (GlobalDatas.Instance.CurrentStage == "Stage6Screen" && _cells[i, j].Type == MazeScreen.CellType.Exit
                            && !GlobalDatas.Instance.CurrentDatas.LockedCells[i, j])
                        {
                            SP_Game.HUDManager.SwitchTexture(_pop_up, "Menus/Frame_Dialog");
                            _pop_up.TextPosition = new Vector2(0.25f, 0.47f);
                            NoFred = true;
                        }
                    }
                }
            }
            // −1 in either coordinate means no saved position, and the player stays on the start
            // cell from LoadStage. A saved position gets Z = HEIGHT_OFFSET + 2.4, the cell height
            // plus the 1.5 float.
            if (GlobalDatas.Instance.CurrentDatas.MazePositionX != -1 && GlobalDatas.Instance.CurrentDatas.MazePositionY != -1)
            {
                _player_collision.Position = new Vector3(GlobalDatas.Instance.CurrentDatas.MazePositionX, GlobalDatas.Instance.CurrentDatas.MazePositionY, (MazeCell.HEIGHT_OFFSET + 1.5f + 0.9f));
                // Runs the input dispatcher once during initialization; its early-return checks
                // decide whether anything happens.
                UpdatePlayerControl();
            }
            // The cell stored before entering a room is unlocked, and its key or life-part rewards
            // are granted here. UpdateScriptedDialogs unlocks the same cell again on the first
            // frame.
            if (GlobalDatas.Instance.CurrentDatas.UnlockCellX != -1 && GlobalDatas.Instance.CurrentDatas.UnlockCellY != -1)
            {
                MazeCell unlocked = _cells[GlobalDatas.Instance.CurrentDatas.UnlockCellX, GlobalDatas.Instance.CurrentDatas.UnlockCellY];
                unlocked.Unlock();

                if (GlobalDatas.Instance.CurrentStage == "Stage6Screen" && unlocked.Type == MazeScreen.CellType.Exit)
                    NoFred = true;

                // The false argument is passed through to UnlockSupply as is.
                if (unlocked.ContainsKey)
                    GlobalDatas.Instance.CurrentDatas.UnlockSupply("Supply_Key", false);
                if (unlocked.ContainsLife)
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockSupply("Supply_LifePart", false);

                    // The receptacle icon index is the kit count minus one, so with three kits
                    // LifePart2 opens.
                    SP_Game.HUDManager.OpenWindow("LifePart" + (GlobalDatas.Instance.CurrentDatas.NbRepairKits - 1));
                    _life_part_obtained = true;
                }
            }
            // A pending unlocked item refreshes the key counter and is then cleared. Only the life
            // slot item opens the description panel here.
            if (GlobalDatas.Instance.CurrentDatas.UnlockedItem != "")
            {
                
                HUD_Sprite sprite = null;
                SP_Game.HUDManager.GetWindow("Keys", ref sprite);
                sprite.SetText(" x " + GlobalDatas.Instance.CurrentDatas.NbKeys);
                sprite.Visible = GlobalDatas.Instance.CurrentDatas.NbKeys > 0;

                GlobalDatas.Instance.CurrentDatas.UnlockedItem = "";

                // The life slot also fills the fourth receptacle icon. CloseUnlockedItem then adds
                // the new heart.
                if (UNLOCK_LIFE)
                {
                    SP_Game.HUDManager.OpenWindow("LifePart3");
                    DisplayUnlockedItem("Supplies/Supply_LifeSlot");
                    UNLOCK_LIFE = false;
                    _life_slot_obtained = true;
                }
            }
        }

        /// <summary>
        /// Writes the grid's revealed, locked and used flags into fresh arrays sized to this maze,
        /// along with the player's X and Y. When a cell is selected, its row and column become the
        /// unlock cell. CurrentStage is set to this screen type, so the player returns here.
        /// </summary>
        public void SaveMazeDatas()
        {
            // New arrays each time, so a maze of a different size never reuses old dimensions.
            GlobalDatas.Instance.CurrentDatas.RevealedCells = new bool[_height, _width];
            GlobalDatas.Instance.CurrentDatas.LockedCells = new bool[_height, _width];
            GlobalDatas.Instance.CurrentDatas.ActivatedCells = new bool[_height, _width];
            for (int i = 0; i < _height; ++i)
            {
                for (int j = 0; j < _width; ++j)
                {
                    GlobalDatas.Instance.CurrentDatas.RevealedCells[i, j] = _cells[i, j].Revealed;
                    GlobalDatas.Instance.CurrentDatas.LockedCells[i, j] = _cells[i, j].Locked;
                    // ActivatedCells stores Used, and LoadSavedDatas hands it back as SetStatus's
                    // third argument.
                    GlobalDatas.Instance.CurrentDatas.ActivatedCells[i, j] = _cells[i, j].Used;
                }
            }
            // Only X and Y are saved. LoadSavedDatas rebuilds Z from HEIGHT_OFFSET.
            GlobalDatas.Instance.CurrentDatas.MazePositionX = _player_collision.X;
            GlobalDatas.Instance.CurrentDatas.MazePositionY = _player_collision.Y;
            // Without a selection the previous unlock cell values stay as they were. Callers that
            // must not replay a reward set them to −1 after saving.
            if (_selected_cell != null)
            {
                GlobalDatas.Instance.CurrentDatas.UnlockCellX = _selected_cell.X;
                GlobalDatas.Instance.CurrentDatas.UnlockCellY = _selected_cell.Y;
            }

            GlobalDatas.Instance.CurrentStage = this.GetType().Name;
        }

        /// <summary>
        /// Scans row by row for unlocked, revealed cells and calls Reveal on their hex neighbours.
        /// The order is same row left and right, same column above and below, then the two diagonal
        /// neighbours, which lie in the row above for even columns and the row below for odd ones.
        /// A true result arms _revealing_timer, so CustomActivity paces the chain.
        /// </summary>
        public bool RevealVisibleCells()
        {
            bool ret = false;

            for (int i = 0; i < _height; ++i)
            {
                for (int j = 0; j < _width; ++j)
                {
                    // Only unlocked, revealed cells spread visibility, so a locked room stays a
                    // barrier until it is cleared.
                    if (!_cells[i, j].Locked && _cells[i, j].Revealed)
                    {
                        // Each true from Reveal leaves the column loop of the current row. Later
                        // rows are still scanned, and each Reveal call overwrites ret, so the
                        // method returns the result of the last call made.
                        if (j - 1 >= 0)
                        {
                            ret = _cells[i, j - 1].Reveal();
                            if (ret) break;
                        }
                        if (j + 1 < _width)
                        {
                            ret = _cells[i, j + 1].Reveal();
                            if (ret) break;
                        }

                        if (i - 1 >= 0)
                        {
                            ret = _cells[i - 1, j].Reveal();
                            if (ret) break;
                        }
                        if (i + 1 < _height)
                        {
                            ret = _cells[i + 1, j].Reveal();
                            if (ret) break;
                        }
                        // Odd columns sit half a cell higher. An even column's diagonal neighbours
                        // are therefore in the row above, and an odd column's in the row below:
                        // cell (4, 2) looks at (3, 1) and (3, 3), while cell (4, 3) looks at (5,
                        // 2) and (5, 4).
                        if ((j % 2) == 0)
                        {
                            if (i - 1 >= 0)
                            {
                                if (j - 1 >= 0)
                                {
                                    ret = _cells[i - 1, j - 1].Reveal();
                                    if (ret) break;
                                }
                                if (j + 1 < _width)
                                {
                                    ret = _cells[i - 1, j + 1].Reveal();
                                    if (ret) break;
                                }
                            }
                        }
                        else
                        {
                            if (i + 1 < _height)
                            {
                                if (j - 1 >= 0)
                                {
                                    ret = _cells[i + 1, j - 1].Reveal();
                                    if (ret) break;
                                }
                                if (j + 1 < _width)
                                {
                                    ret = _cells[i + 1, j + 1].Reveal();
                                    if (ret) break;
                                }
                            }
                        }
                    }
                    // Repeats the row exit after the neighbour checks.
                    if (ret) break;
                }
            }
            // The timer arms only when the final result is true.
            if (ret)
                _revealing_timer = TIME_BETWEEN_REVEAL;
            return ret;
        }

        /// <summary>
        /// Opens the +money bubble over the cleared room when a gain is pending, the count-up is
        /// not running, and the stage is not ending. It sets a 1.5-second bubble phase for
        /// UpdateMoney. On Easy the +1 life bubble opens too.
        /// </summary>
        private void OpenMoneyReward()
        {
            // _money_timer ≤ 0 makes sure the bubble opens once. UpdateMoney then keeps the timer
            // positive until the count-up ends and MoneyGained is reset.
            if (_money_reward != null && MoneyGained != 0 && _money_cell != null && _money_timer <= 0 && !EndGame && !TrueEndGame)
            {
                int x = 0;
                int y = 0;
                // The cell is projected at Z 0 rather than its own height, unlike the prompts in
                // RefreshCells.
                FlatRedBall.Math.MathFunctions.AbsoluteToWindow(_money_cell.RealPosition.X, _money_cell.RealPosition.Y, 0, ref x, ref y, FlatRedBall.Graphics.Renderer.Camera);
                _money_reward.RealPosition = new Vector3(x - 20 / _camera_zoom,
                                                         y - 65 / _camera_zoom,
                                                         FlatRedBall.Graphics.Renderer.Camera.Z);

                _money_reward.TextScale = 1f;
                _money_reward.Open();

                if (GlobalDatas.Instance.CurrentDatas.Difficulty == Difficulty.Easy)
                {
                    _life_reward.TextScale = 1f;
                    _life_reward.Open();
                }

                // After 1.5 s UpdateMoney closes the bubble and hands over to the one-second
                // count-up.
                _money_timer = 1.5f;

                SP_Game.AudioManager.PlaySound("Money");
            }
        }

        /// <summary>
        /// Finds a Teleport cell other than the one underfoot whose Room equals room_name. When
        /// several match, the last in row-major order wins. When none match, nothing happens. A
        /// match hides the ship and prompts, plays the departure effect and lets UpdateTeleport
        /// carry the player there.
        /// </summary>
        private void TeleportTo(string room_name)
        {
            int i_pos = -1;
            int j_pos = -1;
            for (int i = 0; i < _height; ++i)
            {
                for (int j = 0; j < _width; ++j)
                {
                    // The current cell is skipped by comparing its row and column, so a pair of
                    // teleports with the same name link to each other.
                    if (_cells[i, j].X != _over_cell.X || _cells[i, j].Y != _over_cell.Y)
                    {
                        if (_cells[i, j].Type == MazeScreen.CellType.Teleport && _cells[i, j].Room.Equals(room_name))
                        {
                            i_pos = i;
                            j_pos = j;
                        }
                    }
                }
            }
            // Setting _teleport_pos blocks control, cell refresh and pause until UpdateTeleport
            // clears it on arrival.
            if (i_pos != -1)
            {
                _teleport_pos = _cells[i_pos, j_pos];

                _ship_drawable_batch.Visible = false;
                _x_button_sprite.Visible = false;
                _a_button_sprite.Visible = false;
                if (_teleport_particles != null)
                {
                    _teleport_particles.Play(_player_collision.Position);
                    SP_Game.AudioManager.PlaySound("Teleport");
                }
                if (_particle_trail != null && !_particle_trail.IsPaused())
                    _particle_trail.Pause();
            }
        }

        /// <summary>
        /// Smoothed keyboard heading, reset to zero in CustomInitialize.
        /// </summary>
        private Vector2 _player_direction;
        /// <summary>
        /// Blend factor for the keyboard heading, restarted on every fresh arrow press.
        /// </summary>
        private float _key_timer = 0f;
        /// <summary>
        /// Makes UpdateScriptedDialogs run its unlock handling only once per visit.
        /// </summary>
        private bool _scripted_dialogs_checked = false;
        /// <summary>
        /// Static: when true, Fred's model and particles stay hidden and popups use the no-Fred
        /// texts. The timers still run, so popups still wait out his appearance.
        /// </summary>
        public static bool NoFred = false;

        /// <summary>
        /// Starts Fred's appearance for a popup. He is placed 1.5 units from the player at the
        /// angle of the ship's rotation and grows over 0.5 s, after which UpdateFred opens the
        /// popup. Only one popup can be pending: a call while one is set is ignored.
        /// </summary>
        private void CallFred(PopupType type)
        {
            // _popup_type is set right away, so prompts hide and other CallFred calls are ignored
            // even before the popup shows.
            if (_popup_type != PopupType.None)
                return;

            _popup_type = type;
            _fred_timer = FRED_APPEARANCE_TIME;
            // The componentwise product gives (1.5 cos r, 1.5 sin r, 0), an offset in the ground
            // plane.
            _fred_collision.Position = _player_collision.Position + (new Vector3(1.5f, 1.5f, 0)
                * new Vector3((float)Math.Cos(_ship_drawable_batch.RotationZ), (float)Math.Sin(_ship_drawable_batch.RotationZ), 1f));
            _fred_drawable_batch.Position = _fred_collision.Position;
            _fred_drawable_batch.Visible = true;
            _fred_state = FredState.Appearing;

            // Without Fred the model is hidden but the Appearing state and timer stay, so the
            // popup still opens 0.5 s later.
            if (NoFred)
            {
                _fred_drawable_batch.Visible = false;
                return;
            }
            _teleport_particles.Play(_fred_collision.Position);
            // Scale starts near zero because UpdateFred grows it from here.
            _fred_drawable_batch.CurrentSPGModel.Scale = new Vector3(0.001f);
        }

        /// <summary>
        /// Opens the popup with text for the given type and pauses the screen. PopupA alone at x
        /// 0.87 means "OK". Yes/no popups move PopupA to 0.6 and show PopupB beside it, and Potion
        /// also shows the repair cost.
        /// </summary>
        private void OpenPopup(PopupType type)
        {
            _pop_up.Open();

            bool key_control = SP_Game.CustomInputManager.IsMouseKeyboardControl();

            HUD_Sprite menu_option = null;
            SP_Game.HUDManager.GetWindow("PopupA", ref menu_option);
            menu_option.Visible = true;
            // PopupA is reset to the single-button position for every popup, in case the previous
            // one moved it.
            menu_option.Position = new Vector2(0.87f, 0.87f);

            _pop_up.SetTextColor(255, 165, 0);

            // FullLife, NoKey, ObtainKey and NoPotion are single-button messages. Checkpoint,
            // Potion, Exit and Scan are yes/no questions.
            switch (type)
            {
                case PopupType.Checkpoint:
                    menu_option.Position = new Vector2(0.6f, 0.87f);
                    SP_Game.HUDManager.GetWindow("PopupB", ref menu_option);
                    menu_option.Visible = true;
                    if (GlobalDatas.Instance.CurrentDatas.Difficulty == Difficulty.Hardcore)
                        _pop_up.SetText(Strings.Popup_UseFullRepair);
                    else
                        _pop_up.SetText(Strings.Popup_UseCheckpoint);
                    break;
                case PopupType.Potion:
                    menu_option.Position = new Vector2(0.6f, 0.87f);
                    SP_Game.HUDManager.GetWindow("PopupB", ref menu_option);
                    menu_option.Visible = true;
                    SP_Game.HUDManager.GetWindow("RepairCost", ref menu_option);
                    menu_option.Visible = true;
                    // Formats the number of lives a kit repairs and the stage's repair cost into
                    // the localized text.
                    _pop_up.SetText(string.Format(Strings.Popup_Potion, RepairKit.NbLivesRepaired, REPAIR_COST));
                    break;
                case PopupType.Exit:
                    menu_option.Position = new Vector2(0.6f, 0.87f);
                    SP_Game.HUDManager.GetWindow("PopupB", ref menu_option);
                    menu_option.Visible = true;
                    _pop_up.SetText(Strings.Popup_EndStage);
                    break;
                case PopupType.FullLife:
                    if (NoFred)
                        _pop_up.SetText(Strings.Popup_FullLife_NoFred);
                    else _pop_up.SetText(Strings.Popup_FullLife);
                    break;
                case PopupType.NoKey:
                    if (NoFred)
                        _pop_up.SetText(Strings.Popup_NoKey_NoFred);
                    else 
                        _pop_up.SetText(Strings.Popup_NoKey);
                    break;
                case PopupType.ObtainKey:
                    _pop_up.SetText(Strings.Popup_ObtainKey);
                    break;
                case PopupType.NoPotion:
                    _pop_up.SetText(Strings.Popup_NoPotion);
                    break;
                case PopupType.Scan:
                    menu_option.Position = new Vector2(0.6f, 0.87f);
                    SP_Game.HUDManager.GetWindow("PopupB", ref menu_option);
                    menu_option.Visible = true;
                    _pop_up.SetText(string.Format(Strings.Popup_Scan));
                    break;
            }

            // Pausing the screen stops the normal update chain until ClosePopup unpauses.
            _popup_type = type;
            PauseThisScreen();
        }
        /// <summary>
        /// Closes the popup, hides its buttons and unpauses unless the score screen is running.
        /// Accepting Potion charges REPAIR_COST and starts the three-second repair. Every other
        /// case sends Fred away over 0.5 s. It always resets _popup_type to None.
        /// </summary>
        private void ClosePopup(bool valid)
        {
            if (valid)
                SP_Game.AudioManager.PlaySound("MenuValid");
            else SP_Game.AudioManager.PlaySound("MenuBack");

            _pop_up.Close();
            HUD_Sprite menu_option = null;
            SP_Game.HUDManager.GetWindow("PopupA", ref menu_option);
            menu_option.Visible = false;
            SP_Game.HUDManager.GetWindow("PopupB", ref menu_option);
            menu_option.Visible = false;
            SP_Game.HUDManager.GetWindow("RepairCost", ref menu_option);
            menu_option.Visible = false;

            // EndStage may have run from ValidatePopup just before, and the score screen must stay
            // paused.
            if (_score_state == ScoreState.None)
                UnpauseThisScreen();

            // For an accepted Potion popup, UseRepairKit has already run in ValidatePopup; here
            // the money is paid and the repair animation starts.
            if (valid)
            {
                switch (_popup_type)
                {
                    case PopupType.Potion:
                        // Money can only be short here if it changed between ActivateOverRoom's
                        // check and this moment.
                        GlobalDatas.Instance.CurrentDatas.Money -= REPAIR_COST;
                        SP_Game.HUDManager.GetWindow("Money", ref menu_option);
                        menu_option.SetText(" x " + GlobalDatas.Instance.CurrentDatas.Money);
                        SP_Game.AudioManager.PlaySound("Money");

                        // The first sparkle burst starts here; UpdateFred renews it until the
                        // repair ends.
                        _repairing_particles = RenderManager.Instance.AddParticlesSystem("Fred_Sparkle", _ship_drawable_batch.Position);
                        _repairing_particles.Play();
                        _fred_state = FredState.Repairing;
                        _fred_timer = FRED_REPAIRING_TIME;

                        SP_Game.AudioManager.PlaySound("FredRepair");
                        break;
                    // Fred teleports out only when he is visible; the timer runs in both cases.
                    default:
                        if (!NoFred)
                            _teleport_particles.Play(_fred_collision.Position);
                        _fred_state = FredState.Disappearing;
                        _fred_timer = FRED_APPEARANCE_TIME;
                        break;
                }
            }
            else
            {
                // On refusal Fred shrinks away without the teleport particles.
                _fred_state = FredState.Disappearing;
                _fred_timer = FRED_APPEARANCE_TIME;
            }

            _popup_type = PopupType.None;
        }
        /// <summary>
        /// Applies the accepted popup's effect, then closes it as accepted. Exit builds the score
        /// screen at once. Scan sets MapBought, so the full map sequence with walls and secrets
        /// plays.
        /// </summary>
        private void ValidatePopup()
        {
            switch (_popup_type)
            {
                case PopupType.Checkpoint:
                    ActivateCheckpoint();
                    break;
                case PopupType.Potion:
                    UseRepairKit();
                    break;
                // ObtainKey only adds to the count; the Keys window is refreshed elsewhere.
                case PopupType.ObtainKey:
                    GlobalDatas.Instance.CurrentDatas.NbKeys++;
                    break;
                // EndStage sets _score_state, so the ClosePopup call that follows leaves the
                // screen paused.
                case PopupType.Exit:
                    EndStage();
                    break;
                // Restarting at Dialog plays Fred's map dialog before the zoom-out.
                case PopupType.Scan:
                    MapBought = true;
                    _current_map_anim_state = MapAnimState.Dialog;
                    break;
                default:
                    break;
            }
            ClosePopup(true);
        }

        /// <summary>
        /// Calls ToggleRank on every cell. It plays the show sound if any cell toggled on and the
        /// hide sound otherwise, but only when some cell has a rank to show.
        /// </summary>
        private void ToggleRanks()
        {
            bool show = false;
            bool toggled = false;
            for (int i = 0; i < _height; ++i)
            {
                for (int j = 0; j < _width; ++j)
                {
                    if (_cells[i, j] != null)
                    {
                        // RankToShow is read before ToggleRank is called on the same cell.
                        show |= _cells[i, j].RankToShow;
                        toggled |= _cells[i, j].ToggleRank();
                    }
                }
            }
            // With no ranked cells at all, the toggle is silent.
            if (show)
            {
                if (toggled)
                    SP_Game.AudioManager.PlaySound("Map_Ranks_Show_01");
                else SP_Game.AudioManager.PlaySound("Map_Ranks_Hide_01");
            }
        }

        /// <summary>
        /// Builds the end-of-stage screen from CurrentDatas.RoomScores and scores the stage. For n
        /// rooms the first five score levels sit at 0, 2n, 3n, 4n and 5n points, and reaching 0 to
        /// 5 of them gives F, E, D, C, B or A. S replaces A when no cleared room is below S and
        /// every room was visited. The result goes into StageRanks, and the animation starts in the
        /// Rooms phase.
        /// </summary>
        private void EndStage()
        {
            // The help tip and any score windows from an earlier build are removed before the new
            // ones are added.
            SP_Game.HUDManager.RemoveWindow("ToolTip_Back");

            for (int j = 0; j < _nb_score_levels; j++)
            {
                SP_Game.HUDManager.RemoveWindow("Reward" + j);
                SP_Game.HUDManager.RemoveWindow("Level" + j);
                SP_Game.HUDManager.RemoveWindow("Tick" + j);
            }

            // GameOver is the parent frame that every score window below is attached to.
            HUD_Sprite hs = SP_Game.HUDManager.AddWindow("GameOver", "Menus/Maze_Sheet", new Rectangle(813, 0, 512, 478), new Vector2(0.5f, 0.5f), true);
            hs.Depth += 10f;

            hs = SP_Game.HUDManager.AddWindow("ScoreLevels", "", new Vector2(0.11f, 0.55f), true, false, "GameOver");
            hs.SetTextColor(255, 255, 255);
            hs.SetText(Strings.MazeScore_ScoreLevels);

            // Per-letter counts of cleared rooms.
            int Nbr_S_Rank = 0;
            int Nbr_A_Rank = 0;
            int Nbr_B_Rank = 0;
            int Nbr_C_Rank = 0;
            int Nbr_D_Rank = 0;
            int Nbr_E_Rank = 0;
            int Nbr_Cleared_Rank = 0;
            int i = 0;
            // Every RoomScores entry counts as cleared whatever its letter.
            for (; i < GlobalDatas.Instance.CurrentDatas.RoomScores.Count; ++i, Nbr_Cleared_Rank++)
            {
                switch (GlobalDatas.Instance.CurrentDatas.RoomScores[i].Rank)
                {
                    case 'S':
                        Nbr_S_Rank++;
                        break;
                    case 'A':
                        Nbr_A_Rank++;
                        break;
                    case 'B':
                        Nbr_B_Rank++;
                        break;
                    case 'C':
                        Nbr_C_Rank++;
                        break;
                    case 'D':
                        Nbr_D_Rank++;
                        break;
                    case 'E':
                        Nbr_E_Rank++;
                        break;
                    default:
                        break;
                }
            }
            // Rooms without a score count as F. The explorer achievement unlocks when none are
            // left.
            int not_visited_rooms = _nb_rooms - Nbr_Cleared_Rank;
            if (not_visited_rooms == 0)
                SP_Game.UnlockAchievement("ACH_EXPLORER");
            // Each rank letter times its value, as in the example on the rank constants.
            GlobalDatas.Instance.CurrentDatas.StageScore = (Nbr_A_Rank * A_RANK_VALUE) + (Nbr_B_Rank * B_RANK_VALUE) + (Nbr_C_Rank * C_RANK_VALUE) + (Nbr_D_Rank * D_RANK_VALUE) + (Nbr_E_Rank * E_RANK_VALUE) + (Nbr_S_Rank * S_RANK_VALUE);

            // reward_money sums the money reward of every score level in the list as the loop
            // goes.
            int nb_levels_unlocked = 0;
            int reward_money = 0;
            // Thresholds are set from the room count. With 10 rooms, 4 S and 6 A rooms score 24 +
            // 30 = 54, which reaches all five levels (0, 20, 30, 40, 50) and gives A, since some
            // rooms are A rather than S.
            for (i = 0; i < ScoreLevels.Count; i++)
            {
                ScoreLevel sl = ScoreLevels[i];
                // Only the first five levels get thresholds here; any later entries keep their own
                // ScoreValue.
                switch (i)
                {
                    case 0:
                        sl.ScoreValue = 0;
                        break;
                    case 1:
                        sl.ScoreValue = 2 * _nb_rooms;
                        break;
                    case 2:
                        sl.ScoreValue = 3 * _nb_rooms;
                        break;
                    case 3:
                        sl.ScoreValue = 4 * _nb_rooms;
                        break;
                    case 4:
                        sl.ScoreValue = 5 * _nb_rooms;
                        break;
                }
                // Lines start greyed; the ScoreLevels phase colours each reached line as it
                // appears.
                bool unlocked = false;
                // Counting levels whose threshold the score meets gives the number used for the
                // rank letter.
                if (GlobalDatas.Instance.CurrentDatas.StageScore >= ScoreLevels[i].ScoreValue)
                {
                    nb_levels_unlocked++;
                }
                hs = SP_Game.HUDManager.AddWindow("Level" + i, "Menus/Line_Score_Room", new Vector2(0.33f, 0.62f + (0.05f * i)), true, false, "GameOver");
                hs.Depth += 5;
                if (unlocked)
                {
                    hs.SetTextColor(255, 255, 255);
                    hs.Saturation = 0f;
                }
                else
                {
                    hs.SetTextColor(150, 150, 150);
                    hs.Saturation = 0.5f;
                }
                hs.TextPosition = new Vector2(-0.1f, -0.2f);

                hs = SP_Game.HUDManager.AddWindow("Reward" + i, "Icons/Icons_Sheet", new Vector2(0.6f, 0.5f), true, false, "Level" + i);
                if (unlocked)
                    hs.SetTextColor(255, 255, 255);
                else hs.SetTextColor(150, 150, 150);
                // A level with several reward kinds shows the icon of the last kind handled. The
                // money line shows the running total up to this level, not its own amount.
                if (sl.LifeReward > 0)
                {
                    hs.DrawableBatch.UV = new Rectangle(35, 0, 35, 35);
                    hs.TextPosition = new Vector2(-0.2f, 0.05f);
                    hs.Text.Append("          x ");
                    hs.Text.Concat(sl.LifeReward);
                }
                if (sl.PotionReward > 0)
                {
                    hs.DrawableBatch.UV = new Rectangle(0, 70, 29, 32);
                    hs.TextPosition = new Vector2(-0.2f, 0.05f);
                    hs.Text.Append("         x " + sl.PotionReward);
                }
                if (sl.MoneyReward > 0)
                {
                    reward_money += sl.MoneyReward;

                    hs.DrawableBatch.UV = new Rectangle(29, 70, 30, 30);
                    hs.TextPosition = new Vector2(-0.2f, 0.05f);
                    hs.Text.Append("         x ");
                    hs.Text.Concat(reward_money);
                }
                // Item and upgrade rewards are shown as unknown text.
                if (sl.UnlockedItem != "")
                {
                    hs.Text.Append(Strings.Upgrade_Unknown);
                }
                if (sl.UnlockedUpgrade != "")
                {
                    hs.Text.Append(Strings.Upgrade_Unknown);
                }
                hs.Depth -= 10f;
                hs.Scale = new Vector2(0.5f, 0.5f);

                // The ticks show the rank each level stands for: level 1 D, 2 C, 3 B, 4 A, and
                // level 0 or any beyond 4 E.
                hs = SP_Game.HUDManager.AddWindow("Tick" + i, "Ranks/Ranks_Sheet", new Vector2(0.1f, 0.475f), true, false, "Level" + i);
                switch (i)
                {
                    case 1:
                        GlobalDatas.GetTinyRankUV('D', ref hs.DrawableBatch.UV);
                        break;
                    case 2:
                        GlobalDatas.GetTinyRankUV('C', ref hs.DrawableBatch.UV);
                        break;
                    case 3:
                        GlobalDatas.GetTinyRankUV('B', ref hs.DrawableBatch.UV);
                        break;
                    case 4:
                        GlobalDatas.GetTinyRankUV('A', ref hs.DrawableBatch.UV);
                        break;
                    default:
                        GlobalDatas.GetTinyRankUV('E', ref hs.DrawableBatch.UV);
                        break;
                }

                if (!unlocked)
                    hs.Saturation = 0.6f;
            }
            // The summed money reward becomes MoneyGained, so the HUD counts it up when the Rank
            // phase starts the counter.
            MoneyGained = reward_money;

            // Created hidden; the Rank phase opens it after the lines.
            hs = SP_Game.HUDManager.AddWindow("Rank", "Ranks/Ranks_Sheet", new Vector2(0.758f, 0.723f), false, false, "GameOver");

            HUD_Sprite rankObject = null;
            SP_Game.HUDManager.GetWindow("GameOver", ref rankObject);
            rankObject.TextPosition = new Vector2(0.5f, 0.095f);
            rankObject.TextCentered = true;
            rankObject.SetTextColor(255, 255, 255);
            rankObject.SetText(Strings.MazeScore_Complete);
            // Ranks from F to A or S follow the number of levels reached; a count above 5 leaves
            // F.
            char rank = 'F';
            // Perfect needs only S among cleared rooms and no unvisited room.
            bool perfect = Nbr_A_Rank == 0 && Nbr_B_Rank == 0 && Nbr_C_Rank == 0 && Nbr_D_Rank == 0 && Nbr_E_Rank == 0 && not_visited_rooms == 0;
            // Rank letter from the number of levels reached, as listed in the method comment.
            switch (nb_levels_unlocked)
            {
                case 0:
                    rank = 'F';
                    break;
                case 1:
                    rank = 'E';
                    break;
                case 2:
                    rank = 'D';
                    break;
                case 3:
                    rank = 'C';
                    break;
                case 4:
                    rank = 'B';
                    break;
                case 5:
                    rank = perfect ? 'S' : 'A';
                    break;
            }
            // Stored at the stage digit minus one, so Stage3Screen writes entry 2. The Rank phase
            // reads it back from there.
            GlobalDatas.Instance.CurrentDatas.StageRanks[GlobalDatas.Instance.CurrentStage[5] - (int)'1'] = rank;
            GlobalDatas.GetRankUV(rank, ref hs.DrawableBatch.UV);

            // Shows cleared rooms over total rooms.
            rankObject = SP_Game.HUDManager.AddWindow("Rooms", "", new Vector2(0.11f, 0.19f), true, false, "GameOver");
            rankObject.SetTextColor(255, 255, 255);
            rankObject.SetText(Strings.MazeScore_Rooms + "   " + Nbr_Cleared_Rank + "/" + _nb_rooms);

            // Seven hidden counters, Rank0 to Rank6 for S, A, B, C, D, E and unvisited. The Rooms
            // phase reveals them one by one by name.
            rankObject = SP_Game.HUDManager.AddWindow("Rank0", "Ranks/Ranks_Sheet", new Vector2(0.16f, 0.316f), false, false, "GameOver");
            GlobalDatas.GetSmallRankUV('S', ref rankObject.DrawableBatch.UV);
            rankObject.SetTextColor(255, 255, 255);
            rankObject.SetText("x " + Nbr_S_Rank);
            rankObject.TextPosition = new Vector2(1.1f, 0.2f);
            rankObject.TextFontSize = 12;
            rankObject.Stroke = true;

            rankObject = SP_Game.HUDManager.AddWindow("Rank1", "Ranks/Ranks_Sheet", new Vector2(0.3755f, 0.316f), false, false, "GameOver");
            GlobalDatas.GetSmallRankUV('A', ref rankObject.DrawableBatch.UV);
            rankObject.SetTextColor(255, 255, 255);
            rankObject.SetText("x " + Nbr_A_Rank);
            rankObject.TextPosition = new Vector2(1.1f, 0.2f);
            rankObject.TextFontSize = 12;
            rankObject.Stroke = true;

            rankObject = SP_Game.HUDManager.AddWindow("Rank2", "Ranks/Ranks_Sheet", new Vector2(0.593f, 0.316f), false, false, "GameOver");
            GlobalDatas.GetSmallRankUV('B', ref rankObject.DrawableBatch.UV);
            rankObject.SetTextColor(255, 255, 255);
            rankObject.SetText("x " + Nbr_B_Rank);
            rankObject.TextPosition = new Vector2(1.1f, 0.2f);
            rankObject.TextFontSize = 12;
            rankObject.Stroke = true;

            rankObject = SP_Game.HUDManager.AddWindow("Rank3", "Ranks/Ranks_Sheet", new Vector2(0.803f, 0.316f), false, false, "GameOver");
            GlobalDatas.GetSmallRankUV('C', ref rankObject.DrawableBatch.UV);
            rankObject.SetTextColor(255, 255, 255);
            rankObject.SetText("x " + Nbr_C_Rank);
            rankObject.TextPosition = new Vector2(1.1f, 0.2f);
            rankObject.TextFontSize = 12;
            rankObject.Stroke = true;

            rankObject = SP_Game.HUDManager.AddWindow("Rank4", "Ranks/Ranks_Sheet", new Vector2(0.263f, 0.443f), false, false, "GameOver");
            GlobalDatas.GetSmallRankUV('D', ref rankObject.DrawableBatch.UV);
            rankObject.SetTextColor(255, 255, 255);
            rankObject.SetText("x " + Nbr_D_Rank);
            rankObject.TextPosition = new Vector2(1.1f, 0.2f);
            rankObject.TextFontSize = 12;
            rankObject.Stroke = true;

            rankObject = SP_Game.HUDManager.AddWindow("Rank5", "Ranks/Ranks_Sheet", new Vector2(0.482f, 0.443f), false, false, "GameOver");
            GlobalDatas.GetSmallRankUV('E', ref rankObject.DrawableBatch.UV);
            rankObject.SetTextColor(255, 255, 255);
            rankObject.SetText("x " + Nbr_E_Rank);
            rankObject.TextPosition = new Vector2(1.1f, 0.2f);
            rankObject.TextFontSize = 12;
            rankObject.Stroke = true;

            rankObject = SP_Game.HUDManager.AddWindow("Rank6", "Ranks/Ranks_Sheet", new Vector2(0.694f, 0.443f), false, false, "GameOver");
            GlobalDatas.GetSmallRankUV('F', ref rankObject.DrawableBatch.UV);
            rankObject.SetTextColor(255, 255, 255);
            rankObject.SetText("x " + not_visited_rooms);
            rankObject.TextPosition = new Vector2(1.1f, 0.2f);
            rankObject.TextFontSize = 12;
            rankObject.Stroke = true;
            // Starts the animation; CustomActivity now hands every frame to RefreshEndStageScreen.
            _score_state = ScoreState.Rooms;
        }

        /// <summary>
        /// Runs each frame while the score screen is up. It highlights the continue box under the
        /// mouse, leaves on Start or a click once the animation and money count are done, and
        /// advances the animation phases. Each phase step waits SCORE_ANIM_TIMER.
        /// </summary>
        public void RefreshEndStageScreen(float delta_time)
        {
            bool mouse_on_start = false;
            // The continue box exists only after the Rank phase, and the count-up must have
            // finished.
            if (_score_state == ScoreState.Done && _money_timer == 0)
            {
                if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                {
                    HUD_Sprite start = null;
                    SP_Game.HUDManager.GetWindow("StartBox", ref start);
                    mouse_on_start = start != null && start.Visible && SP_Game.CustomInputManager.IsMouseCursorOverSprite(start);
                    if (mouse_on_start)
                    {
                        start.Scale = new Vector2(1.1f);

                        SP_Game.HUDManager.GetWindow("Start", ref start);
                        start.TextScale = 1.1f;
                    }
                    else
                    {
                        start.Scale = new Vector2(1.0f);

                        SP_Game.HUDManager.GetWindow("Start", ref start);
                        start.TextScale = 1.0f;
                    }
                }
            }
            // Start on any device, or a click while the cursor is over the box.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Start) || (mouse_on_start && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton)))
            {
                // Leaving resets the stage data in both the current and checkpoint records before
                // choosing the next screen.
                if (_score_state == ScoreState.Done && _money_timer == 0)
                {
                    // Seven rank counters, matching the Rank0 to Rank6 created in EndStage.
                    SP_Game.HUDManager.RemoveWindow("Rooms");
                    for (int i = 0; i < 7; i++)
                        SP_Game.HUDManager.RemoveWindow("Rank" + i);
                    MoveToScreen(typeof(LoadingScreen).FullName);
                    GlobalDatas.Instance.CurrentDatas.ResetStageDatas();
                    GlobalDatas.Instance.CheckpointDatas.ResetStageDatas();

                    // The final stages go to the story score screen on Normal and below, or
                    // always for the true ending. On harder difficulties the game goes on to
                    // NextMaze with its intro.
                    if (EndGame || TrueEndGame)
                    {
                        if (GlobalDatas.Instance.CurrentDatas.Difficulty <= Difficulty.Normal || TrueEndGame)
                        {
                            StoryScoreScreen.LOAD_AUDIO = false;
                            LoadingScreen.ScreenToLoad = "IxnoVik.Screens.StoryScoreScreen";
                            _unload_sounds = false;
                            TrueEndGame = false;
                        }
                        else
                        {
                            GlobalDatas.Instance.CurrentStage = NextMaze;
                            LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + NextMaze;
                            INTRO_ENABLED = true;
                        }
                        EndGame = false;
                    }
                    else
                    {
                        // A normal stage end always continues to NextMaze, with its intro enabled.
                        GlobalDatas.Instance.CurrentStage = NextMaze;
                        LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + NextMaze;
                        INTRO_ENABLED = true;
                    }
                }
            }

            // The animation phases below run after the input check on the same frame.
            switch (_score_state)
            {
                case ScoreState.None:
                    break;
                case ScoreState.Rooms:
                    _score_timer -= delta_time;
                    if (_score_timer < 0)
                    {
                        // After the seventh counter the score lines begin; index 7 is one past
                        // Rank6.
                        if (_current_score_anim_index >= 7)
                        {
                            _score_state = ScoreState.ScoreLevels;
                            _score_timer = 0;
                            _current_score_anim_index = 0;
                            return;
                        }
                        // Each step shows the next counter with a pulse and a sound, then waits
                        // 0.35 s.
                        HUD_Sprite rankObject = null;
                        SP_Game.HUDManager.GetWindow("Rank" + _current_score_anim_index, ref rankObject);
                        rankObject.Visible = true;
                        rankObject.AddScalePulsation(0.3f, 1f, 1.2f, false);

                        SP_Game.AudioManager.PlaySound("ExploitUnlock");

                        _score_timer = SCORE_ANIM_TIMER;
                        _current_score_anim_index++;
                    }
                    break;
                case ScoreState.ScoreLevels:
                    _score_timer -= delta_time;

                    if (_score_timer < 0)
                    {
                        // The line phase ends after the last level, or after the first level not
                        // reached. That case sets the index to Count and the increment below
                        // pushes it past. It then sets the one-second money count-up and the Rank
                        // phase. The timer is already below zero, so the rank appears on the next
                        // frame.
                        if (_current_score_anim_index >= ScoreLevels.Count)
                        {
                            HUD_Sprite reward = null;
                            for (int i = 0; i < GlobalDatas.Instance.CurrentDatas.NbLives; ++i)
                            {
                                SP_Game.HUDManager.GetWindow("Life" + i, ref reward);
                                if (i >= GlobalDatas.Instance.CurrentDatas.NbLives)
                                    reward.DrawableBatch.UV.X = 70;
                                else reward.DrawableBatch.UV.X = 35;
                            }
                            _current_score_anim_index = 0;
                            _score_state = ScoreState.Rank;
                            _money_timer = 1;

                            break;
                        }
                        // Levels are shown in order while the score reaches them, so an unreached
                        // level ends the run even if later thresholds are lower.
                        if (GlobalDatas.Instance.CurrentDatas.StageScore >= ScoreLevels[_current_score_anim_index].ScoreValue)
                        {
                            HUD_Sprite scoreLine = null;
                            SP_Game.HUDManager.GetWindow("Level" + _current_score_anim_index, ref scoreLine);
                            scoreLine.Visible = true;
                            scoreLine.AddScalePulsation(0.3f, 1f, 1.2f, false);
                            scoreLine.Saturation = 0f;
                            scoreLine.SetTextColor(255, 255, 255);

                            SP_Game.HUDManager.GetWindow("Reward" + _current_score_anim_index, ref scoreLine);
                            scoreLine.Visible = true;
                            scoreLine.SetTextColor(255, 255, 255);

                            SP_Game.HUDManager.GetWindow("Tick" + _current_score_anim_index, ref scoreLine);
                            scoreLine.Saturation = 0f;

                            SP_Game.AudioManager.PlaySound("LevelUnlock");

                            // ScoreLevel.Unlock runs for each reached level as it appears.
                            ScoreLevels[_current_score_anim_index].Unlock();

                            // The previous reward is hidden, so only the highest reached reward
                            // stays on screen; its money text carries the running total.
                            if (_current_score_anim_index > 0)
                            {
                                SP_Game.HUDManager.GetWindow("Reward" + (_current_score_anim_index - 1), ref scoreLine);
                                scoreLine.Visible = false;
                            }
                        }
                        else _current_score_anim_index = ScoreLevels.Count;

                        // Applies to both branches, so an unreached level also waits 0.35 s before
                        // the Rank phase.
                        _score_timer = SCORE_ANIM_TIMER;
                        _current_score_anim_index++;
                    }
                    break;
                case ScoreState.TotalScore:
                    break;
                // Shows the final rank, plays its sound and adds the continue prompt, then moves
                // to Done.
                case ScoreState.Rank:
                    _score_timer -= delta_time;

                    if (_score_timer < 0)
                    {
                        SP_Game.HUDManager.OpenWindow("Rank");
                        _score_state = ScoreState.Done;

                        // Read back from the slot EndStage wrote. S has its own sound name; other
                        // letters use "Rank_" plus the letter.
                        char rank = GlobalDatas.Instance.CurrentDatas.StageRanks[GlobalDatas.Instance.CurrentStage[5] - (int)'1'];
                        if (rank == 'S')
                            SP_Game.AudioManager.PlaySound("Rank");
                        else
                            SP_Game.AudioManager.PlaySound("Rank_" + rank);

                        // The StartBox frame hosts either a text prompt for mouse and keyboard or
                        // a Start button glyph for gamepad.
                        HUD_Sprite continueToolTip = SP_Game.HUDManager.AddWindow("StartBox", "Menus/Frame_Score_Start", new Vector2(0.5f, 0.93f), true, false, "GameOver");
                        if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                        {
                            continueToolTip = SP_Game.HUDManager.AddWindow("Start", "", new Vector2(0.5f, 0.4f), true, false, "StartBox");
                            continueToolTip.AddScalePulsation(0.5f, 0.7f, 1f, true);
                            continueToolTip.TextColor = Color.White;
                            continueToolTip.TextCentered = true;
                            continueToolTip.SetText(Strings.Score_Continue);
                            continueToolTip.TextFontSize = 14;
                            continueToolTip.Stroke = true;
                            
                        }
                        else
                        {
                            continueToolTip = SP_Game.HUDManager.AddWindow("Start", "Buttons/Buttons_Sheet", new Rectangle(42, 42, 32, 32), new Vector2(0.5f, 0.675f), true, false, "StartBox");
                            continueToolTip.AddScalePulsation(0.5f, 0.7f, 1f, true);
                            continueToolTip.TextColor = Color.White;
                            continueToolTip.TextScale = 0.9f;
                            continueToolTip.SetText(Strings.Score_PressStart);
                            continueToolTip.TextCentered = true;
                            continueToolTip.TextPosition = new Vector2(0.5f, -0.3f);
                        }
                        if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                            SP_Game.CustomInputManager.DrawMouseCursor(true);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Pause menu input. It restyles the entries when asked, moves the choice with Up and Down,
        /// tracks the mouse, and acts on Valid or a click. Option 1 is skipped above Hard because
        /// its entry is hidden there.
        /// </summary>
        private void UpdatePauseControls()
        {
            HUD_Sprite sprite = null;

            // The chosen entry gets black pulsing text and the highlight bar; the others get white
            // text.
            if (_refresh_pause)
            {
                switch (_current_pause_option)
                {
                    case 0:
                        SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref sprite);
                        sprite.ActiveTextPulsation = true;
                        sprite.SetTextColor(0, 0, 0);
                        SetSelectSpritePos(sprite);
                        SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.SetTextColor(255, 255, 255);
                        SP_Game.HUDManager.GetWindow("Pause_BackCheckpoint", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.SetTextColor(255, 255, 255);
                        break;
                    case 2:
                        SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.SetTextColor(255, 255, 255);
                        SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref sprite);
                        sprite.ActiveTextPulsation = true;
                        sprite.SetTextColor(0, 0, 0);
                        SetSelectSpritePos(sprite);
                        SP_Game.HUDManager.GetWindow("Pause_BackCheckpoint", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.SetTextColor(255, 255, 255);
                        break;
                    case 1:
                        SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.SetTextColor(255, 255, 255);
                        SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.SetTextColor(255, 255, 255);
                        SP_Game.HUDManager.GetWindow("Pause_BackCheckpoint", ref sprite);
                        sprite.ActiveTextPulsation = true;
                        sprite.SetTextColor(0, 0, 0);
                        SetSelectSpritePos(sprite);
                        break;
                    // Index 3 clears every highlight; the Up and Down handlers only produce it if
                    // _nb_pause_options is above 3.
                    case 3:
                        SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.SetTextColor(255, 255, 255);
                        SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.SetTextColor(255, 255, 255);
                        SP_Game.HUDManager.GetWindow("Pause_BackCheckpoint", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.SetTextColor(255, 255, 255);
                        break;
                }
                _refresh_pause = false;
            }

            // Down wraps with modulo 3. Above Hard, 0 → 1 jumps to 2, and 2 → 0.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Down))
            {
                _current_pause_option = (_current_pause_option + 1) % _nb_pause_options;
                // Skipping index 1 keeps the hidden checkpoint entry out of reach.
                if (_current_pause_option == 1 && GlobalDatas.Instance.CurrentDatas.Difficulty > Difficulty.Hard)
                    _current_pause_option = 2;
                _refresh_pause = true;
                SP_Game.AudioManager.PlaySound("MenuMove");
            }
            // Up from 0 wraps to 2. Above Hard, 2 → 1 is pulled back to 0.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Up))
            {
                _current_pause_option--;
                if (_current_pause_option < 0)
                    _current_pause_option = _nb_pause_options - 1;
                // With three options, index 1 minus one is 0, so the skip never goes negative.
                if (_current_pause_option == 1 && GlobalDatas.Instance.CurrentDatas.Difficulty > Difficulty.Hard)
                    _current_pause_option--;
                _refresh_pause = true;
                SP_Game.AudioManager.PlaySound("MenuMove");
            }

            bool mouse_on_menu_option = false;
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                mouse_on_menu_option = RefreshPauseMouseControl();
            }

            // && binds tighter than ||, so this reads as (hovering and left click) or Valid.
            if (mouse_on_menu_option && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton) || SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid))
            {
                switch (_current_pause_option)
                {
                    // Resume hides the whole menu, brings back the help tip and hides the cursor
                    // for mouse users.
                    case 0:
                        UnpauseThisScreen();

                        SP_Game.HUDManager.GetWindow("Pause", ref sprite);
                        sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref sprite);
                        sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_BackCheckpoint", ref sprite);
                        sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref sprite);
                        sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("ToolTip_Back", ref sprite);
                        sprite.Visible = true;
                        _select_sprite.Visible = false;

                        if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                            SP_Game.CustomInputManager.DrawMouseCursor(false);
                        break;
                    // Main menu saves the maze, clears the unlock cell so no reward replays, then
                    // writes the save to disk.
                    case 2:
                        MoveToScreen(typeof(LoadingScreen).FullName);
                        LoadingScreen.ScreenToLoad = "IxnoVik.Screens.SplashScreen";
                        SplashScreen.MenuState = Splash_State.ModeChoice;
                        SaveMazeDatas();
                        GlobalDatas.Instance.CurrentDatas.UnlockCellX = -1;
                        GlobalDatas.Instance.CurrentDatas.UnlockCellY = -1;
                        GlobalDatas.Instance.InitiateSave();
                        break;
                    // Back to checkpoint only works when GlobalDatas says the checkpoint is valid.
                    // It then reloads the checkpointed stage with music through the standard exit
                    // effect.
                    case 1:
                        if (GlobalDatas.Instance.CheckpointValid)
                        {
                            GlobalDatas.Instance.LoadFromCheckpoint();

                            LaunchChangeModeTransition();
                            LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.Instance.CurrentStage;
                            START_MUSIC = true;
                        }
                        break;
                }
                // The confirm sound plays even when the checkpoint entry does nothing.
                SP_Game.AudioManager.PlaySound("MenuValid");
            }
        }

        /// <summary>
        /// Fills and opens the item panel for a path of the form Category/Name. Name is the
        /// resource key for the title and Name + "_Desc" for the text. The category picks the icon
        /// sheet: Equipements, Upgrades or Supplies. Sets _unlocked_popup, which blocks most of
        /// CustomActivity until CloseUnlockedItem.
        /// </summary>
        private void DisplayUnlockedItem(string item)
        {
            _unlocked_popup = true;

            SP_Game.AudioManager.PlaySound("Item_Gain_01");

            // splitName[1] is the part after the first slash, so "Supplies/Supply_LifeSlot" gives
            // "Supply_LifeSlot". A path without a slash would make this index throw.
            string[] splitName = item.Split('/');
            HUD_Sprite window = null;

            SP_Game.HUDManager.GetWindow("Description_Title", ref window);
            // Looked up in the current culture; a missing key yields null text.
            window.SetText(Strings.ResourceManager.GetString(splitName[1], Strings.Culture));
            SP_Game.HUDManager.GetWindow("Description_Text", ref window);
            // The repaired-lives count is formatted into every description; equipment with a
            // cooldown overwrites it below.
            window.SetText(string.Format(Strings.ResourceManager.GetString(splitName[1] + "_Desc", Strings.Culture), RepairKit.NbLivesRepaired));

            // Equipment icons come from the equipment sheet, and a positive cooldown replaces the
            // count in the description.
            if (item.Contains("Equipements"))
            {
                SP_Game.HUDManager.LoadTexture("Equipements/Equipments_Sheet");
                SP_Game.HUDManager.SwitchTexture("Item_Icon", "Equipements/Equipments_Sheet");

                SP_Game.HUDManager.GetWindow("Item_Icon", ref window);
                GenericItem.GetEquipmentUV(splitName[1], ref window.DrawableBatch.UV);
                window.AddScalePulsation(0.5f, 1f, 1.2f, false);

                SP_Game.HUDManager.GetWindow("Description_Text", ref window);
                // A missing item name would leave item_object null; the name comes from the same
                // path that built the title.
                GenericItem item_object = GlobalDatas.Instance.CurrentDatas.GetItemByName(splitName[1]);
                if (item_object.Cooldown > 0)
                    window.SetText(string.Format(Strings.ResourceManager.GetString(splitName[1] + "_Desc", Strings.Culture), item_object.Cooldown));
            }
            else if (item.Contains("Upgrades"))
            {
                SP_Game.HUDManager.LoadTexture("Upgrades/Upgrades_Sheet");
                SP_Game.HUDManager.SwitchTexture("Item_Icon", "Upgrades/Upgrades_Sheet");

                SP_Game.HUDManager.GetWindow("Item_Icon", ref window);
                // "Upgrades/" is nine characters, so Substring(9) keeps the name after the slash.
                GenericUpgrade.GetUpgradeUV(item.Substring(9), ref window.DrawableBatch.UV);
                window.AddScalePulsation(0.5f, 1f, 1.2f, false);

                SP_Game.HUDManager.GetWindow("Required_Equip_Title", ref window);
                window.Visible = true;
                // Each listed upgrade names the equipment it needs. Any other upgrade hides both
                // requirement windows.
                switch (splitName[1])
                {
                    case "Upgrade_BarrelRoll":
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                        window.SetText(Strings.Equipment_Barrel_Roll);
                        window.Visible = true;
                        break;
                    case "Upgrade_CircleAttack":
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                        window.SetText(Strings.Equipment_CircleAttack);
                        window.Visible = true;
                        break;
                    case "Upgrade_Drones":
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                        window.SetText(Strings.Equipment_Shooting_Drones);
                        window.Visible = true;
                        break;
                    case "Upgrade_FlameThrower":
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                        window.SetText(Strings.Equipment_Flame_Thrower);
                        window.Visible = true;
                        break;
                    case "Upgrade_Mirror":
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                        window.SetText(Strings.Equipment_Shield);
                        window.Visible = true;
                        break;
                    case "Upgrade_Multishot":
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                        window.SetText(Strings.Equipment_Multi_Shoot);
                        window.Visible = true;
                        break;
                    case "Upgrade_Turret":
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                        window.SetText(Strings.Equipment_Turret);
                        window.Visible = true;
                        break;
                    default:
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref window);
                        window.Visible = false;
                        SP_Game.HUDManager.GetWindow("Required_Equip_Title", ref window);
                        window.Visible = false;
                        break;
                }
            }
            else if (item.Contains("Supplies"))
            {
                SP_Game.HUDManager.LoadTexture("Supplies/Supplies_Sheet");
                SP_Game.HUDManager.SwitchTexture("Item_Icon", "Supplies/Supplies_Sheet");

                SP_Game.HUDManager.GetWindow("Item_Icon", ref window);
                // "Supplies/" is also nine characters, so the same cut gives the supply name.
                GenericSupply.GetSupplyUV(item.Substring(9), ref window.DrawableBatch.UV);
                window.AddScalePulsation(0.5f, 1f, 1.2f, false);
            }

            // The panel's parts are opened here, together, after all text and icons are set.
            SP_Game.HUDManager.OpenWindow("A_Item");
            SP_Game.HUDManager.OpenWindow("Item_Description");
            SP_Game.HUDManager.OpenWindow("Item_Icon");
            SP_Game.HUDManager.OpenWindow("Description_Text");
            SP_Game.HUDManager.OpenWindow("Description_Title");
        }

        /// <summary>
        /// Closes the item panel, then applies what the item changed. A life part opens the
        /// receptacle icon for the new kit count; a life slot adds the new heart. If MaxLives and
        /// the heart count still differ afterwards, the life slot flag is set again for the next
        /// close. Finally the key counter is refreshed and the requirement lines hidden.
        /// </summary>
        private void CloseUnlockedItem()
        {
            _unlocked_popup = false;

            HUD_Sprite sprite = null;
            SP_Game.HUDManager.CloseWindow("A_Item");
            SP_Game.HUDManager.CloseWindow("Item_Description");
            SP_Game.HUDManager.CloseWindow("Item_Icon");
            SP_Game.HUDManager.CloseWindow("Description_Text");
            SP_Game.HUDManager.CloseWindow("Description_Title");

            // With no kits left the fourth receptacle icon opens instead; with kits, the icon at
            // count minus one.
            if (_life_part_obtained)
            {
                int nbRK = GlobalDatas.Instance.CurrentDatas.NbRepairKits;
                if (nbRK > 0)
                    SP_Game.HUDManager.OpenWindow("LifePart" + (nbRK - 1));
                else
                    SP_Game.HUDManager.OpenWindow("LifePart3");
                _life_part_obtained = false;
            }
            // OnLifeSlotObtained adds one heart and clears the flag.
            if (_life_slot_obtained)
                OnLifeSlotObtained();

            SP_Game.HUDManager.GetWindow("Item_Icon", ref sprite);
            // Compares the life count with the heart sprites. A mismatch marks another heart to
            // add the next time the panel closes.
            if (GlobalDatas.Instance.CurrentDatas.MaxLives != _life_sprites.Count)
                _life_slot_obtained = true;

            SP_Game.HUDManager.GetWindow("Keys", ref sprite);
            sprite.SetText(" x " + GlobalDatas.Instance.CurrentDatas.NbKeys);
            sprite.Visible = GlobalDatas.Instance.CurrentDatas.NbKeys > 0;
            SP_Game.HUDManager.GetWindow("Required_Equip", ref sprite);
            sprite.Visible = false;
            SP_Game.HUDManager.GetWindow("Required_Equip_Title", ref sprite);
            sprite.Visible = false;
        }

        /// <summary>
        /// Loads the stage's ground model from Models/Ground/&lt;stage&gt;/Maze and, if present,
        /// the level-editor file Maze.MAP with its lights, particles and lava. Any exception while
        /// reading or building the map is swallowed, so a stage without the file just has the bare
        /// ground. TuneShadowCam runs either way.
        /// </summary>
        protected void LoadGround()
        {
            // The ground sits 0.4 above MazeCell.HEIGHT_OFFSET and is marked static for rendering.
            _background_drawable_batch = RenderManager.Instance.AddStaticModel("Models/Ground/" + GlobalDatas.Instance.CurrentStage + "/Maze",
                RenderManager.MaterialType.NormalMap, new Vector3(0, 0, MazeCell.HEIGHT_OFFSET + 0.4f), Vector3.Zero, Vector3.One);
            _background_drawable_batch.SetStatic();

            // The catch covers the whole map block, so one bad object skips the remaining ones and
            // the light render update.
            try
            {
                Stream titleStream = TitleContainer.OpenStream("Content/Models/Ground/" + GlobalDatas.Instance.CurrentStage + "/Maze.MAP");
                XmlSerializer ser = new XmlSerializer(typeof(LE_Map));
                LE_Map levelEditorMap = (LE_Map)ser.Deserialize(titleStream);
                titleStream.Close();

                for (int i = 0; i < levelEditorMap.ObjectList.Count; ++i)
                {
                    switch (levelEditorMap.ObjectList[i].ObjectType)
                    {
                        // Light heights are stored relative to the ground and lifted by
                        // HEIGHT_OFFSET here.
                        case LE_Map.MapObject.MapObject_Light:
                            LE_Light light = (LE_Light)levelEditorMap.ObjectList[i];
                            RenderManager.Instance.AddLight(new Vector3(light.PositionX, light.PositionY, light.PositionZ + MazeCell.HEIGHT_OFFSET),
                                new Color(light.R, light.G, light.B), light.Attenuation);
                            break;
                        case LE_Map.MapObject.MapObject_Particles:
                            LE_ParticleSystem sysParam = (LE_ParticleSystem)levelEditorMap.ObjectList[i];
                            SPG_ParticleHandler ph = RenderManager.Instance.AddParticlesSystem(sysParam.ParticleName, sysParam.Position);
                            ph.Play();
                            break;
                        case LE_Map.MapObject.MapObject_Lava:
                            LE_Lava lava = (LE_Lava)levelEditorMap.ObjectList[i];
                            lava.Build();
                            break;
                    }
                }

                // The light renderer gets the whole map after all objects are added.
                RenderManager.Instance.RendererBatch.LightRenderer.UpdateRender(levelEditorMap);
            }
            catch { }

            // The hook runs last, after all ground lights exist.
            TuneShadowCam();
        }

        /// <summary>
        /// Empty hook for subclasses to adjust the shadow camera.
        /// </summary>
        protected virtual void TuneShadowCam()
        {
        }

        /// <summary>
        /// Collects ground bones whose names contain "_Rot_" followed by an axis letter and an
        /// integer speed. A bone named "Gear_Rot_Y30" gives axis 'Y' and speed 30. The part after
        /// the letter must parse as an integer, or int.Parse throws. Each such bone's material at
        /// index i − 1 is marked non-static so it can move.
        /// </summary>
        public void InitEnvironementMovements()
        {
            if (_background_drawable_batch == null) return;

            for (int i = 0; i < _background_drawable_batch.CurrentSPGModel.CurrentModel.Bones.Count; ++i)
            {
                if (_background_drawable_batch.CurrentSPGModel.CurrentModel.Bones[i].Name.Contains("_Rot_"))
                {
                    // Splitting on "_Rot_" leaves the axis and speed in split[1].
                    string[] split = _background_drawable_batch.CurrentSPGModel.CurrentModel.Bones[i].Name.Split(new string[] { "_Rot_" }, StringSplitOptions.None);
                    RotationParameters p;
                    p.Axis = split[1][0];
                    p.Index = i;
                    // The rest transform is kept so each frame's rotation is applied on top of it
                    // instead of accumulating.
                    p.Speed = int.Parse(split[1].Substring(1));
                    p.Transform = _background_drawable_batch.CurrentSPGModel.CurrentModel.Bones[i].Transform;
                    _environement_rotations.Add(p);

                    // Bone 0 has no material to unmark.
                    if (i > 0)
                        _background_drawable_batch.CurrentSPGModel.CustomMaterial[i - 1].IsStatic = false;
                }
            }
        }

        /// <summary>
        /// Rotates each collected bone by time × speed degrees, converted with π/180. A speed of 30
        /// after 3 seconds gives 90°. The letter 'Y' rotates about Z, 'X' about X and 'Z' about Y.
        /// The rotation is applied before the bone's rest transform.
        /// </summary>
        public void UpdateEnvironementMovements(float delta_time)
        {
            if (_background_drawable_batch == null) return;

            for (int i = 0; i < _environement_rotations.Count; ++i)
            {
                // Any other axis letter leaves the bone unchanged.
                switch (_environement_rotations[i].Axis)
                {
                    case 'Y':
                        // The transform is rebuilt from the absolute time each frame, so there is
                        // no drift from frame-time errors.
                        _background_drawable_batch.CurrentSPGModel.ModelTransforms[_environement_rotations[i].Index]
                            = Matrix.CreateRotationZ((float)(TimeManager.CurrentTime * _environement_rotations[i].Speed) * MazeScreen.INTRO_ANGLE / 180f)
                            * _environement_rotations[i].Transform;
                        break;
                    case 'X':
                        _background_drawable_batch.CurrentSPGModel.ModelTransforms[_environement_rotations[i].Index]
                            = Matrix.CreateRotationX((float)(TimeManager.CurrentTime * _environement_rotations[i].Speed) * MazeScreen.INTRO_ANGLE / 180f)
                            * _environement_rotations[i].Transform;
                        break;
                    case 'Z':
                        _background_drawable_batch.CurrentSPGModel.ModelTransforms[_environement_rotations[i].Index]
                            = Matrix.CreateRotationY((float)(TimeManager.CurrentTime * _environement_rotations[i].Speed) * MazeScreen.INTRO_ANGLE / 180f)
                            * _environement_rotations[i].Transform;
                        break;
                }
            }
        }

        /// <summary>
        /// Reveals every Wall cell and leaves it locked, so it stays solid while becoming visible.
        /// </summary>
        public void RevealCurrentStageWalls()
        {
            for (int i = 0; i < _height; ++i)
            {
                for (int j = 0; j < _width; ++j)
                {
                    if (_cells[i, j].Type == CellType.Wall)
                        _cells[i, j].SetStatus(true, true, false);
                }
            }
        }

        /// <summary>
        /// Asks every cell to show its secret particle and counts the cells that returned true.
        /// UpdateMap and UpdateScan use the count to choose Fred's success or failure line.
        /// </summary>
        public int RevealCurrentStageSecrets()
        {
            int nb_secrets = 0;
            for (int i = 0; i < _height; ++i)
            {
                for (int j = 0; j < _width; ++j)
                {
                    if (_cells[i, j].ShowSecretParticle())
                        nb_secrets++;
                }
            }
            return nb_secrets;
        }

        /// <summary>
        /// Places the checkpoint flag on the cell nearest the checkpoint's saved position. It is
        /// skipped in Hardcore, when money and flag are not available, or when no checkpoint
        /// position is stored. fall = true starts the flag at height 40 for UpdateFlag to drop.
        /// </summary>
        public void AddCheckpointFlag(bool fall)
        {
            if (GlobalDatas.Instance.CurrentDatas.Difficulty == Difficulty.Hardcore)
                return;

            if (!GlobalDatas.Instance.CurrentDatas.MoneyAndFlagAvailable)
                return;

            // −1 in either coordinate means no checkpoint has been stored.
            float x = GlobalDatas.Instance.CheckpointDatas.MazePositionX;
            float y = GlobalDatas.Instance.CheckpointDatas.MazePositionY;
            // Only X and Y are stored, so the search compares against Z 0.
            if (x != -1 && y != -1)
            {
                for (int i = 0; i < _height; ++i)
                {
                    for (int j = 0; j < _width; ++j)
                    {
                        // The first cell in row-major order within 2 units wins; cells are 3.75
                        // units apart horizontally, so at most a close neighbour competes.
                        if (_cells[i, j].Collision != null
                            && Vector3.Distance(_cells[i, j].Collision.Position, new Vector3(x, y, 0)) < 2f)
                        {
                            if (_flag == null)
                                _flag = RenderManager.Instance.AddModel("Models/Ranks/Flag", RenderManager.MaterialType.Default, _cells[i, j].RealPosition, Vector3.Zero, Vector3.One);
                            else _flag.Position = _cells[i, j].RealPosition;
                            // Without fall the flag appears at rest on the cell, as when entering
                            // the maze.
                            if (fall)
                                _flag.Z = 40;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the heart for a new life slot at index MaxLives − 1, using the spacing and depth
        /// rule from LoadHUD. It then shows every heart at UV column 35, stops their pulsation and
        /// resets scale. The sprite list is reordered and all four receptacle icons closed.
        /// </summary>
        private void OnLifeSlotObtained()
        {
            // With a new maximum of 6 the heart goes at x = 0.05 + 5 × 0.021 = 0.155.
            HUD_Sprite lifeSprite = SP_Game.HUDManager.AddWindow("Life" + (GlobalDatas.Instance.CurrentDatas.MaxLives - 1), "Icons/Icons_Sheet", new Rectangle(35, 0, 35, 35), new Vector2(0.05f + ((GlobalDatas.Instance.CurrentDatas.MaxLives - 1) * 0.021f), 0.07f), true);
            lifeSprite.Depth += GlobalDatas.Instance.CurrentDatas.MaxLives - 1;
            _life_sprites.Add(lifeSprite);

            // All hearts are drawn with UV column 35, whatever the current life count.
            for (int i = 0; i < GlobalDatas.Instance.CurrentDatas.MaxLives; ++i)
            {
                _life_sprites[i].DrawableBatch.UV.X = 35;
                _life_sprites[i].AddScalePulsation(0f, 1f, 1f, false);
                _life_sprites[i].Scale = new Vector2(1f);
            }

            // Re-sorting by Z puts the new heart at its depth among the other sprites.
            RenderManager.Instance.ReOrderSpriteListByZ();

            // Closes all four life-part icons, 0 to 3.
            for (int i = 0; i < 4; ++i)
                SP_Game.HUDManager.CloseWindow("LifePart" + i);
            _life_slot_obtained = false;
        }

        /// <summary>
        /// Opens the pause menu unless the item panel, intro, a teleport, Fred, a dialog, a map
        /// animation or a switch is active. Back to checkpoint is shown only up to Hard. The menu
        /// always opens on resume, with the highlight on it.
        /// </summary>
        public void OpenPauseMenu()
        {
            // These are UpdatePlayerControl's early-return conditions plus the item panel.
            if (_unlocked_popup || _intro_timer > 0 || _teleport_pos != null || _fred_timer > 0 || SP_Game.HUDManager.DialogBox.IsOpen || _current_map_anim_state != MapAnimState.Done
                || _moving_switch || _block_switch)
                return;

            HUD_Sprite pause_sprite = null;
            PauseThisScreen();
            SP_Game.HUDManager.GetWindow("Pause", ref pause_sprite);
            pause_sprite.Visible = true;
            SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref pause_sprite);
            pause_sprite.Visible = true;
            pause_sprite.TextColor = Color.White;
            SP_Game.HUDManager.GetWindow("Pause_BackCheckpoint", ref pause_sprite);
            // Above Hard the entry is hidden, and UpdatePauseControls skips its index.
            pause_sprite.Visible = GlobalDatas.Instance.CurrentDatas.Difficulty <= Difficulty.Hard;
            pause_sprite.TextColor = Color.White;
            SP_Game.HUDManager.GetWindow("ToolTip_Back", ref pause_sprite);
            pause_sprite.Visible = false;

            SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref pause_sprite);
            pause_sprite.Visible = true;
            pause_sprite.TextColor = Color.Black;
            SetSelectSpritePos(pause_sprite);

            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                SP_Game.CustomInputManager.DrawMouseCursor(true);

            // The refresh flag makes UpdatePauseControls apply the styles of option 0 on its next
            // call.
            _current_pause_option = 0;
            _refresh_pause = true;
        }

        /// <summary>
        /// Sizes and places the highlight bar behind an entry from its text measured with the
        /// 14-point HUD font. The width gets 5 pixels of padding and the scale divides by 10 for
        /// the 10-pixel source. Text measuring 200 × 20 gives 205 × 20 and a scale of (20.5, 2).
        /// </summary>
        private void SetSelectSpritePos(HUD_Sprite sprite)
        {
            // Measuring with the 14-point font matches the size LoadHUD gives the pause entries.
            Vector2 dimensions = HUDManager.HUD_Font_14.MeasureString(sprite.Text);
            dimensions.X += 5f;
            if (HUDManager.RUSSIAN_ON)
                dimensions.Y -= 5f;
            _select_sprite.Visible = true;
            // Centred half a width right of the text's position and 0.82 of its height below, and
            // drawn 10 units beyond the camera's Z.
            _select_sprite.RealPosition = new Vector3(sprite.RealPosition.X + (dimensions.X * 0.5f), sprite.RealPosition.Y + (dimensions.Y * 0.82f), FlatRedBall.Graphics.Renderer.Camera.Z + 10);
            _select_sprite.Scale = dimensions / 10;
        }

        /// <summary>
        /// Mouse hover for the pause menu. Entries are tested in the order back-to-checkpoint, main
        /// menu, resume, and only visible ones count. The first hovered entry takes the highlight
        /// and the current option, with a move sound when the option changes. Returns whether any
        /// entry is under the cursor.
        /// </summary>
        private bool RefreshPauseMouseControl()
        {
            HUD_Sprite sprite = null;
            SP_Game.HUDManager.GetWindow("Pause_BackCheckpoint", ref sprite);
            if (sprite.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(sprite))
            {
                sprite.TextColor = Color.Black;
                SetSelectSpritePos(sprite);

                SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref sprite);
                sprite.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref sprite);
                sprite.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("Pause_ArcadeOption", ref sprite);
                sprite.TextColor = Color.White;
                // The sound plays only when hovering changes the option, not on every frame.
                if (_current_pause_option != 1)
                {
                    _current_pause_option = 1;
                    SP_Game.AudioManager.PlaySound("MenuMove");
                }

                return true;
            }
            SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref sprite);
            if (sprite.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(sprite))
            {
                sprite.TextColor = Color.Black;
                SetSelectSpritePos(sprite);

                SP_Game.HUDManager.GetWindow("Pause_BackCheckpoint", ref sprite);
                sprite.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref sprite);
                sprite.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("Pause_ArcadeOption", ref sprite);
                sprite.TextColor = Color.White;
                if (_current_pause_option != 2)
                {
                    _current_pause_option = 2;
                    SP_Game.AudioManager.PlaySound("MenuMove");
                }

                return true;
            }
            SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref sprite);
            if (sprite.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(sprite))
            {
                SetSelectSpritePos(sprite);
                sprite.TextColor = Color.Black;

                SP_Game.HUDManager.GetWindow("Pause_BackCheckpoint", ref sprite);
                sprite.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref sprite);
                sprite.TextColor = Color.White;
                SP_Game.HUDManager.GetWindow("Pause_ArcadeOption", ref sprite);
                sprite.TextColor = Color.White;
                if (_current_pause_option != 0)
                {
                    _current_pause_option = 0;
                    SP_Game.AudioManager.PlaySound("MenuMove");
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Registers the screen under the name "MazeScreen" with the base Screen.
        /// </summary>
        public MazeScreen()
            : base("MazeScreen")
        {
        }

        /// <summary>
        /// Loads static content, runs the PostInitialize hook, then the base, and only when
        /// addToManagers is true AddToManagers, which performs all of CustomInitialize.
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
        /// The subclass hook runs first, so anything it sets, such as ScoreLevels or camera values,
        /// is in place when CustomInitialize reads it.
        /// </summary>
        public override void AddToManagers()
        {
            AddToManagersBottomUp();
            CustomInitialize();
        }

        /// <summary>
        /// The base runs first. Once the screen's activity has finished, for instance after
        /// MoveToScreen, CustomActivity is no longer called.
        /// </summary>
        public override void Activity(bool firstTimeCalled)
        {
            base.Activity(firstTimeCalled);
            // IsActivityFinished keeps this screen from updating during the frames after a switch
            // has been requested.
            if (!IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }
        }

        /// <summary>
        /// The base is destroyed first, then everything CustomDestroy releases.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            CustomDestroy();
        }

        /// <summary>
        /// Empty hook, called by Initialize before the base initialization.
        /// </summary>
        public virtual void PostInitialize()
        {
        }

        /// <summary>
        /// Empty hook, called by AddToManagers before CustomInitialize.
        /// </summary>
        public virtual void AddToManagersBottomUp()
        {
        }

        /// <summary>
        /// Passes the conversion on to every score level in the list.
        /// </summary>
        public virtual void ConvertToManuallyUpdated()
        {
            for (int i = 0; i < ScoreLevels.Count; i++)
            {
                ScoreLevels[i].ConvertToManuallyUpdated();
            }
        }

        /// <summary>
        /// Delegates to CustomLoadStaticContent, which loads nothing.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            CustomLoadStaticContent(contentManagerName);
        }

        /// <summary>
        /// Returns null for every name.
        /// </summary>
        private object GetMember(string memberName)
        {
            return null;
        }
    }
}
