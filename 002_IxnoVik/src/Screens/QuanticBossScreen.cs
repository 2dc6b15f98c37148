/*
 * Runs a boss fight on a board of 60 BigTetromino squares held in BigTetroList, laid out as 10
 * columns of 6 rows, where index = column * 6 + row. A QuanticBossEnemy fights first and a
 * FredBossEnemy takes over after InitializeFredMode. Most attacks mark sets of squares as traps,
 * either around the boss's square (BossEnemy.AI.AI_Index) or as fixed patterns. The generated
 * lifecycle at the bottom calls CustomInitialize from AddToManagers, CustomActivity from Activity
 * and CustomDestroy from Destroy, and the base screen calls the sealed overrides for intro,
 * camera, input, collisions and exit. The public phase, Prepare, Lerp, Build and Rotate methods
 * share timers and index cursors. Each step method advances its timer by the frame time and
 * returns true when it ends, so its matching Prepare or Init call must reset that state first.
 */
namespace IxnoVik.Screens
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.IO;
	using FlatRedBall;
	using FlatRedBall.Graphics;
	using FlatRedBall.Input;
	using FlatRedBall.Instructions;
	using FlatRedBall.Math;
	using FlatRedBall.Math.Geometry;
	using FlatRedBall.Utilities;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using Microsoft.Xna.Framework.Media;
	using SpawningEditor;
	using IxnoVik;
	using IxnoVik.Entities;
	using IxnoVik.Entities.BonusActions;
	using IxnoVik.Entities.Bullets;
	using IxnoVik.Entities.Decor;
	using IxnoVik.Entities.Enemies;
	using IxnoVik.Entities.Events;
	using IxnoVik.Entities.ItemManagement;
	using IxnoVik.Entities.ItemManagement.Droppables;
	using IxnoVik.Entities.ItemManagement.Items;
	using IxnoVik.Entities.ItemManagement.Upgrades;
	using IxnoVik.Entities.WaveManagement;
	using IxnoVik.Entities.WaveManagement.RoomWaves;
	using IxnoVik.Factories;
	using IxnoVik.GlobalDataClasses;
	using IxnoVik.GraphicEngine;
	using IxnoVik.HUD;
	using IxnoVik.Locales;
	using NorroLor;
	using DraleTor;
	using DraleTor.Objects;
	using Color = Microsoft.Xna.Framework.Color;
	
	
	/// <summary>
	/// Screen that owns the board, both bosses, the rock/paper/scissors plates and the camera clamp
	/// bounds for every phase. The public trap and phase methods index BigTetroList directly and
	/// read BossEnemy, so they are only usable after CustomInitialize has built all 60 squares and
	/// created the boss.
	/// </summary>
	public class QuanticBossScreen : GameplayScreen
	{
        #region CONSTANTS

        // Values
        private const int MAX_INDEX_HORIZONTAL = 10;
        /// <summary>
        /// Used as the row count of the grid.
        /// </summary>
        private const int MAX_INDEX_VERTICAL = 6;
        private const int NB_TETRO_TO_VALIDATE = 4;
        private const int NB_TETRO_TO_LAUNCH_PAKU = 2;
        /// <summary>
        /// Number of letter patterns LightingFredLetter steps through. It returns true once
        /// _letter_index reaches this value, and patterns are defined for indices 0 to 7.
        /// </summary>
        private const int NB_LETTER = 8;
        private const int MAX_SHAPE = 32;
        private const int MAX_EXPLOSION = 8;
        /// <summary>
        /// Board size, 10 columns times 6 rows. Column = index / 6 and row = index % 6. Index 31 is
        /// column 5, row 1, placed at X = -25 + 5 * 5.5 = 2.5 and Y = -11 + 1 * 4.25 = -6.75.
        /// Columns 0, 1, 8 and 9 become walls, and the playable 6 by 6 area is indices 12 to 47.
        /// </summary>
        private const int MAX_SQUARE = 60;
        // Durations
        private const float LETTER_DURATION = 1.25f;
        private const float MAX_SCALE = 100;
        /// <summary>
        /// Rate per second at which _bomb_amount grows, so the wave reaches full scale after about
        /// 1 / 1.5 = 0.67 s. The same value is reused as the background's X and Y scale.
        /// </summary>
        private const float BOMB_SPEED = 1.5f;
        /// <summary>
        /// Column spacing in X. Also the width handed to SPG_MathUtils.IsInRectangle whenever a
        /// position is tested against a square.
        /// </summary>
        private const float SQUARE_LENGTH = 5.5f;
        /// <summary>
        /// Row spacing in Y and the height used in square hit tests. Half of it, 2.125, is the
        /// downward offset PrepareRPS gives each plate.
        /// </summary>
        private const float SQUARE_HEIGHT = 4.25f;
        private const float REVERSE_PAUSE_DURATION = 1f;
        /// <summary>
        /// Seconds the player must stay on the same plate square before CheckRPSValidation returns
        /// true. It is also the divisor that scrolls the plate texture's V offset from 0 to 1 over
        /// that time.
        /// </summary>
        private const float TIME_TO_VALIDATE_RPS_SQUARE = 2.5f;
        // Starting positions
        private const float POS_START_X = -25;
        /// <summary>
        /// Y of row 0. Row 5 ends up at -11 + 5 * 4.25 = 10.25.
        /// </summary>
        private const float POS_START_Y = -11;
        /// <summary>
        /// Starting Z of every square. Wall squares are kept at this Z, and BuildRPS moves the
        /// plates from this Z to their resting height.
        /// </summary>
        private const float POS_START_Z = 30;
        // Wating for block to move
        private const float MOVE_WAITING_DURATION = 0.5f;
        /// <summary>
        /// A keyboard grid step slides over 0.4 s, against 0.5 s for the gamepad path in
        /// HandleInput.
        /// </summary>
        private const float MOVE_WAITING_DURATION_KEYBOARD = 0.4f;
        // Intro camera
        private const float INTRO_TIME = 1;
        /// <summary>
        /// At the start of the intro the camera offset is scaled by 0.6. With the offsets from
        /// PostInitialize (0, -30, 40), the camera starts at player + (0, -18, 24) and ends at the
        /// clamped full offset.
        /// </summary>
        private const float INTRO_ZOOM = .6f;
        // Bolt
        private const float BOLT_LENTGH = 80.0f;

        #endregion

        #region FIELDS / PROPERTIES

        // Flags
        public bool IsReady;
        public bool IsReadyToLaunchExplode;
        /// <summary>
        /// When true, both input handlers move the player square by square over the board instead
        /// of freely. InitializePhase1 sets it, and InitializePhase2 and InitializePhase3 clear it.
        /// </summary>
        public bool DiscreditMoves;
        /// <summary>
        /// Holds whether boss circle 0 touched the shield this frame in pacman mode.
        /// UpdateShieldCollisions resets it to false whenever the shield is off.
        /// </summary>
        public bool IsShieldCollision;
        /// <summary>
        /// Gate for every contact check between the player and the QuanticBossEnemy in
        /// UpdateEnemiesCollisions. When false, the boss neither hurts the player nor takes contact
        /// damage.
        /// </summary>
        public bool CanCheckEnemyCollision;
        // Variables
        private bool _letter_off;
        /// <summary>
        /// Set by ActivateBomb and cleared by DesactiveBomb. While true, CustomActivity grows and
        /// moves the wave effect.
        /// </summary>
        private bool _bomb_activ;
        /// <summary>
        /// Becomes true in phase 1 once the wave reaches full size. From then on the effect sits on
        /// the player and spins every frame until DesactiveBomb.
        /// </summary>
        private bool _bomb_hit;
        /// <summary>
        /// False while the QuanticBossEnemy is the active boss; InitializeFredMode sets it. It
        /// picks which boss is the origin for the bomb and explosion, which life feeds the progress
        /// bar, which exit branch runs and which lose dialog opens.
        /// </summary>
        private bool _finish_boss_phase_1;
        /// <summary>
        /// Set by ActivateExitPhase2. It enables the second-boss exit sequence in UpdateExitEffect
        /// and turns off the special saw enemy handling in UpdateEnemiesCollisions.
        /// </summary>
        private bool _fred_exploded;
        private bool _launch_explosion;
        /// <summary>
        /// True when a new grid step may begin. It goes false for the length of one slide (0.4 s
        /// keyboard, 0.5 s gamepad) and goes true again at once when the pressed direction leaves
        /// the index unchanged.
        /// </summary>
        private bool _can_bob_move;
        /// <summary>
        /// _rock_available, _paper_available and _scissor_available form a chain for BuildRPS.
        /// PrepareRPS starts it with rock, and each finished plate hands over to the next, so at
        /// most one is true at any time.
        /// </summary>
        private bool _rock_available;
        private bool _paper_available;
        private bool _scissor_available;
        /// <summary>
        /// Entry and exit flags for boss circle 0, with a matching pair below for circle 1. They
        /// make the pong-mode velocity scaling happen exactly once on entering any slow area and be
        /// undone exactly once on leaving. They start as outside = true so that a first exit with
        /// no prior entry divides nothing.
        /// </summary>
        private bool _is_in_slow_zone1;
        private bool _is_outside_slow_zone1;
        private bool _is_in_slow_zone2;
        private bool _is_outside_slow_zone2;
        /// <summary>
        /// Seconds the player has stayed continuously on the same plate square. Reset to 0 whenever
        /// the square changes.
        /// </summary>
        private float _validate_rps_timer;
        /// <summary>
        /// Shared progress value for the centre-square trap sequence: PrepareTrap, LerpTrap,
        /// AnimateTrap, RestoreTrap and DisappearTrap. It is only zeroed by PrepareTrap, CloseTrap
        /// and ResetTrapAmount, so the order of calls decides where each step starts.
        /// </summary>
        private float _trap_amount;
        /// <summary>
        /// Growth progress of the wave effect, from 0 to 1 and beyond. ActivateBomb resets it.
        /// </summary>
        private float _bomb_amount;
        /// <summary>
        /// Time since the last column step of the horizontal sweep. It is reset to 0 on each step,
        /// so steps come about every 0.1 s.
        /// </summary>
        private float _rotate_timer_horizontal;
        private float _rotate_timer_vertical;
        /// <summary>
        /// Progress from 0 to 1 of the camera-bounds interpolation driven by LerpCameraBoundary.
        /// </summary>
        private float _camera_boundary_amount;
        /// <summary>
        /// Time the current letter has been lit in LightingFredLetter.
        /// </summary>
        private float _light_fred_timer;
        /// <summary>
        /// Time spent dark between letters in LightingFredLetter. It also runs while a letter is
        /// lit but is zeroed when the letter goes dark.
        /// </summary>
        private float _light_fred_enable_timer;
        /// <summary>
        /// U offset of the scrolling background texture. It grows by _translate_speed per second
        /// while the screen is not paused.
        /// </summary>
        private float _translate_timer;
        private float _translate_speed;
        /// <summary>
        /// _shadow_fov through _shadow_far_plane hold the map's shadow parameters, saved in LoadMap
        /// so the restore methods can return to them.
        /// </summary>
        private float _shadow_fov;
        private float _shadow_aspect_ratio;
        private float _shadow_near_plane;
        private float _shadow_far_plane;
        /// <summary>
        /// Elapsed time of the current grid slide. It is shared by both input paths and reset to 0
        /// when a slide ends.
        /// </summary>
        private float _bob_move_timer;
        private float _explosion_timer;
        /// <summary>
        /// Shared progress for BuildPhase4 (rate 1 per second) and BuildRPS (rate 2 per second).
        /// EnableFinalRenderV1 and PrepareRPS reset it to 0 before each.
        /// </summary>
        private float _build_amount;
        /// <summary>
        /// Index of the square currently allowed to run its entrance. ActivateBigTetromino moves it
        /// forward by at most one per call.
        /// </summary>
        private int _activate_index;
        /// <summary>
        /// Board index the player occupies in grid mode, or -1 before the first left or right step.
        /// Up and down do nothing while it is -1.
        /// </summary>
        private int _bob_index;
        /// <summary>
        /// _index_horizontal, _index_horizontal_2 and _index_horizontal_3 are the three square
        /// cursors of the horizontal sweep. They start in column 0 in rows 0 to 1, 2 to 3 and 4 to
        /// 5, and move one column (+6) per step.
        /// </summary>
        private int _index_horizontal;
        private int _index_horizontal_2;
        private int _index_horizontal_3;
        /// <summary>
        /// _index_vertical to _index_vertical_5 are column cursors for the vertical sweep. They
        /// start on row 0 of every other column and move up one row (+1) per step.
        /// </summary>
        private int _index_vertical;
        private int _index_vertical_2;
        private int _index_vertical_3;
        private int _index_vertical_4;
        private int _index_vertical_5;
        /// <summary>
        /// Number of steps the current sweep has taken. Traps are only set while it is below the
        /// row or column count, and the sweep ends one step later.
        /// </summary>
        private int _nb_trap_square;
        private int _explosion_index;
        /// <summary>
        /// Board index before the current grid step. If it equals _bob_index after input, no move
        /// happened.
        /// </summary>
        private int _last_bob_index;
        /// <summary>
        /// Which letter pattern LightingFredLetter shows. It advances after each dark gap.
        /// </summary>
        private int _letter_index;
        /// <summary>
        /// Plate index seen on the previous frame by CheckRPSValidation. The timer only accumulates
        /// while it matches the current one.
        /// </summary>
        private int _last_rps_index;
        private Vector3 _explosion_position;
        /// <summary>
        /// Player start read from the map's StartPosition object; LoadMap writes only X and Y into
        /// it. It is the anchor for ShakePlayer's jitter and for SetPlayerAtStartingPos.
        /// </summary>
        private Vector3 _start_position;
        /// <summary>
        /// Camera rotation captured by PrepareCameraAndTargetLerp. Only its X part is interpolated
        /// back to 0.
        /// </summary>
        private Vector3 _cam_rotation;
        /// <summary>
        /// _camera_min_start, _camera_max_start, _camera_min_target and _camera_max_target are the
        /// endpoints LerpCameraBoundary interpolates between. They are filled by InitializePhase2
        /// and InitFredPhase.
        /// </summary>
        private Vector2 _camera_min_start;
        private Vector2 _camera_max_start;
        private Vector2 _camera_min_target;
        private Vector2 _camera_max_target;
        /// <summary>
        /// Player X and Y when the current grid slide started, used as the slide's starting point.
        /// </summary>
        private Vector2 _last_bob_pos;
        /// <summary>
        /// Plate the player stands on: 0 on square 25 (rock), 1 on square 31 (paper), 2 on square
        /// 37 (scissors), -1 otherwise. CheckRPSValidation rewrites it every call.
        /// </summary>
        public int RPS_Index;
        public int NbSpawn;
        public bool RPS_Mode;
        /// <summary>
        /// Largest random camera offset, in world units, applied on each axis while
        /// _camera_shake_timer is positive.
        /// </summary>
        public float CameraShakePower;
        /// <summary>
        /// Phase 1 boss. Almost every trap method reads BossEnemy.AI.AI_Index as the board index of
        /// the boss.
        /// </summary>
        public QuanticBossEnemy BossEnemy;
        /// <summary>
        /// Updated every unpaused frame from CustomActivity while phase 1 runs and the boss is
        /// active. ForceState and FinishState lock its state.
        /// </summary>
        public BigTetrominoAgent BigTetroAgent;
        /// <summary>
        /// Stays null until InitializeFredMode. PlayExplosion, ActivateBomb, InitFredPhase,
        /// PrepareFredCheckerboardTrap and the phase 2 branch of CustomActivity all dereference it.
        /// </summary>
        private FredBossEnemy _fred_boss_enemy;
        // Sprites
        private SPG_ModelDrawableBatch _effect_batch;
        /// <summary>
        /// Plate models _rock, _paper and _scissors, hidden until PrepareRPS places them. Their
        /// texture V offset shows validation progress.
        /// </summary>
        private SPG_ModelDrawableBatch _rock;
        private SPG_ModelDrawableBatch _paper;
        private SPG_ModelDrawableBatch _scissors;
        // Lists
        public List<BigTetromino> BigTetroList;
        // Explosion
        private SPG_MasterExploder _mass_explosion;
        /// <summary>
        /// Particle system played at a position by PlayPakuTp and removed in CustomDestroy.
        /// </summary>
        private SPG_ParticleHandler _paku_tp;
        /// <summary>
        /// Background particles, created only outside Stage 7, so the field can be null.
        /// InitializeFredMode stops them.
        /// </summary>
        private SPG_ParticleHandler _matrix;
        /// <summary>
        /// Bloom settings from the map, kept for RestoreBloomSettings.
        /// </summary>
        private SPG_BloomSettings _save_setting;
        /// <summary>
        /// Camera position computed by UpdateCameraPosition and LerpCameraAndTarget before it is
        /// written to the renderer camera.
        /// </summary>
        private Vector3 _cam_position;
        /// <summary>
        /// Clamp bounds for the camera X and Y in normal play. They start with X pinned to 0 and Y
        /// in [-33.75, -31.5], and each phase method or LerpCameraBoundary replaces them.
        /// </summary>
        private float _cam_restriction_X_min, _cam_restriction_X_max;
        private float _cam_restriction_Y_min, _cam_restriction_Y_max;
        // HUD
        private HUD_Sprite _progress_bar;
        /// <summary>
        /// The window names are crossed with the field names. _progress_bar_fill is the window
        /// named "ProgressBar" with the boss frame texture. _progress_bar is the window named
        /// "ProgressBarFill" with the health fill texture, and its HorizontalFill shows the boss
        /// life.
        /// </summary>
        private HUD_Sprite _progress_bar_fill;
        /// <summary>
        /// Pulsing centred text over the bar, opened by CustomActivity once the exit gate becomes
        /// active.
        /// </summary>
        private HUD_Sprite _progress_bar_text;
        // Sounds
        private Cue _rps_validation_sound;
        // Collision files
        private FlatRedBall.Math.Geometry.ShapeCollection PlayerCollisionFile;
        /// <summary>
        /// Backing field for the PlayerCollision property. Initialize points it at the same
        /// ShapeCollection it loads into PlayerCollisionFile.
        /// </summary>
        private FlatRedBall.Math.Geometry.ShapeCollection mPlayerCollision;

        #endregion

        #region CUSTOMINITIALIZE

        /// <summary>
        /// Runs once from AddToManagers after the base has added its objects. It builds the board,
        /// turns the outer columns into walls, creates effects, HUD, boss, agent and plates, and
        /// sets every phase field to its start value. Later methods index BigTetroList[0..59]
        /// without checks, so this must run first.
        /// </summary>
        public void CustomInitialize()
        {
            // The capacity matches the 60 squares added below. Every later loop uses MAX_SQUARE,
            // so the list must end up exactly this size.
            BigTetroList = new List<BigTetromino>(MAX_SQUARE);

            // Init
            for (int i = 0; i < MAX_INDEX_HORIZONTAL; i++)
            {
                // The outer loop walks columns and the inner loop rows, so squares are added
                // column by column and index = i * 6 + j. Square 25 is i = 4, j = 1, at X = -3, Y
                // = -6.75.
                for (int j = 0; j < MAX_INDEX_VERTICAL; j++)
                {
                    var square = BigTetrominoFactory.CreateNew();
                    // Square position comes from the starting corner plus whole multiples of the
                    // spacing. The last square (i = 9, j = 5) lands at (24.5, 10.25, 30).
                    square.Prepare(new Vector3(POS_START_X + i * SQUARE_LENGTH, POS_START_Y + j * SQUARE_HEIGHT, POS_START_Z));
                    BigTetroList.Add(square);
                }
            }

            //create wall
            for (int i = 0; i < MAX_SQUARE; i++)
            {
                // Squares 25, 31, 28 and 34 (columns 4 and 5, rows 1 and 4) are lowered to Z = 0
                // and get no wall setup. ActivateBigTetromino skips the same four indices.
                if (i == 25 || i == 31 || i == 28 || i == 34) { BigTetroList[i].Position.Z = 0; continue; }

                // Indices below 12 and above 47 are columns 0, 1, 8 and 9. These 24 squares become
                // untouchable walls with collision, and IsPhase2Ready later counts whether all of
                // them have stopped being walls.
                if (i < 12 || i > 47)
                {
                    BigTetroList[i].CreateWall(0.5f, 3);
                    BigTetroList[i].CanBeTouch = false;
                    BigTetroList[i].Position.Z = POS_START_Z;
                    BigTetroList[i].EnableCollision(true);
                }
            }

            #region BOB

            // Grid movement starts with no current square, so only a first left or right step can
            // place the player (on 25 or 31).
            _bob_index = -1;
            _last_bob_index = -1;
            _can_bob_move = true;
            _bob_move_timer = 0;

            #endregion

            // Bomb
            _effect_batch = RenderManager.Instance.AddModel("Enemies/QuanticBossWave", RenderManager.MaterialType.Default, Vector3.Zero, Vector3.Zero, Vector3.Zero, GameplayScreen.EnemiesContent);
            // Additive blending makes the wave effect brighten what is behind it. The alpha sort
            // call below also fixes its draw order against other translucent models.
            _effect_batch.CurrentSPGModel.BlendState = BlendState.Additive;
            _effect_batch.SetAlpha(0.75f, BlendState.Additive, RenderManager.ModelAlphaSortValue.EMP);
            _effect_batch.Visible = false;
            // A U scale of 0.5 shows half the texture across the model. InitializeFredMode later
            // shifts U by 1 to change which part shows.
            _effect_batch.CurrentSPGModel.TextureScale(new Vector2(0.5f, 1));
            _effect_batch.CurrentSPGModel.TextureTranslate(new Vector2(0, 0));
            _bomb_amount = 0;
            _bomb_activ = false;
            _bomb_hit = false;
            _translate_timer = 0;
            // The background texture scrolls at 0.05 U per second, so it takes 20 s to move one
            // full texture width.
            _translate_speed = 0.05f;

            //Background
            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                BackgroundBatch = RenderManager.Instance.AddModel("Enemies/QuanticPlane2", RenderManager.MaterialType.EnnemyLambert, Vector3.Zero, Vector3.Zero, new Vector3(1, 1, .2f), GameplayScreen.EnemiesContent);
            else
                BackgroundBatch = RenderManager.Instance.AddModel("Enemies/QuanticPlane", RenderManager.MaterialType.EnnemyLambert, Vector3.Zero, Vector3.Zero, new Vector3(1, 1, .2f), GameplayScreen.EnemiesContent);
            // The background plane sits slightly below Z = 0 so the board and other objects draw
            // above it.
            BackgroundBatch.Position = new Vector3(0, 0, -.25f);
            BackgroundBatch.CurrentSPGModel.TextureScale(new Vector2(2, 2));
            // Scales the background by 1.5 on X and Y, reusing the bomb-speed constant as the
            // value.
            BackgroundBatch.Scale_X = BOMB_SPEED;
            BackgroundBatch.Scale_Y = BOMB_SPEED;

            // HUD
            SP_Game.HUDManager.LoadTexture("InGame/Progression_Bar_Boss");
            SP_Game.HUDManager.LoadTexture("InGame/Health_Bar_Fill");
            // Both the frame and the fill start closed; LaunchBoss opens them. Note which field
            // gets which window name here, because LaunchBoss opens the frame by its name
            // "ProgressBar".
            _progress_bar_fill = SP_Game.HUDManager.AddWindow("ProgressBar", "InGame/Progression_Bar_Boss", new Vector2(0.5f, 0.07f), false, false);
            _progress_bar = SP_Game.HUDManager.AddWindow("ProgressBarFill", "InGame/Health_Bar_Fill", new Vector2(0.5f, 0.07f), false, false);
            // Lowers the fill's depth by 5 and the text's below by 100, giving the three HUD
            // pieces a fixed stacking order.
            _progress_bar.Depth -= 5;
            _progress_bar_text = SP_Game.HUDManager.AddWindow("ProgressText", "", new Vector2(0.5f, 0.06f), false, false);
            _progress_bar_text.ActiveTextPulsation = true;
            _progress_bar_text.TextCentered = true;
            _progress_bar_text.SetTextColor(255, 255, 255);
            _progress_bar_text.SetText(Strings.Progress_Bar_Done);
            _progress_bar_text.TextFontSize = 14;
            _progress_bar_text.Depth -= 100;

            // Init enemies
            this.BossEnemy = new QuanticBossEnemy(this.ContentManagerName);
            // The boss AI tracks the player from the start.
            this.BossEnemy.AI.Target = this.PlayerInstance;
            // The boss starts just above the board origin, at Z 1.
            this.BossEnemy.Position = new Vector3(0, 6, 1);
            this.Enemies.Add(this.BossEnemy);
            // The player is frozen until something releases it; phases 2, 3 and 4 freeze it again
            // on entry.
            FreezePlayer();
            this.BigTetroAgent = new BigTetrominoAgent(this);
            // The agent must be created after BossEnemy and the board, because it is built from
            // this screen.
            this.BigTetroAgent.Init();
            this.IsReady = false;
            this.CanCheckEnemyCollision = true;
            RenderManager.Instance.SetInstanceZOrder(10);
            this.IsReadyToLaunchExplode = false;

            // Init explosion
            _mass_explosion = new SPG_MasterExploder(new Vector2(-14, -10), new Vector2(14f, 10f),
                                 3, 1f, 0.35f, 2f); ;
            // The master exploder covers the rectangle from (-14, -10) to (14, 10). With fade
            // intensities of 0, it does not change bloom or base lighting.
            _mass_explosion.SaveSettings = false;
            _mass_explosion.FadeBloomIntensity = 0f;
            _mass_explosion.FadeBaseIntensity = 0f;

            // Exit gate
            ExitGate.Model.Visible = false;

            // Player collision
            PlayerCollision.Visible = false;

            // Reset every phase flag so a reused screen instance starts in phase 1 with no letter,
            // explosion or rock/paper/scissors state.
            _finish_boss_phase_1 = false;
            _fred_exploded = false;
            _letter_index = 0;
            _letter_off = false;
            NbSpawn = 0;
            RPS_Mode = false;
            _launch_explosion = false;
            _explosion_timer = 0f;
            _explosion_index = 0;
            _explosion_position = Vector3.Zero;
            // Created once and reused by PlayPakuTp for every teleport effect.
            this._paku_tp = RenderManager.Instance.AddParticlesSystem("BossPakuTp", Vector3.Zero);

            // Add matrix
            if (GlobalDatas.Instance.CurrentStage != "Stage7Screen")
            {
                // The background matrix particles exist only outside Stage 7, which is why _matrix
                // may be null later.
                this._matrix = RenderManager.Instance.AddParticlesSystem("Matrix", Vector3.Zero);
                this._matrix.Play();
            }

            // Init RPS plate
            string stage = GlobalDatas.Instance.CurrentStage;
            // In arcade boss-rush mode the plate models load from the Stage 7 folder whatever the
            // current stage.
            if (ItemChoiceScreen.ARCADE_MODE && ItemChoiceScreen.BOSS_RUSH_LEVEL >= 0) { stage = "Stage7Screen"; }
            // The three plates load the same way and receive the same scale and texture setup.
            // Their positions here are temporary, because PrepareRPS moves them before they are
            // shown.
            _rock = RenderManager.Instance.AddModel(stage + "/Quantic_Boss/Rock", RenderManager.MaterialType.NormalMap, Vector3.Zero, Vector3.Zero, Vector3.Zero, MazeScreen.RoomsContent);
            _rock.Scale_X = 10.5f;
            _rock.Scale_Y = 8f;
            _rock.Scale_Z = 0.25f;
            // A V texture scale of 0.5 shows half the texture. CheckRPSValidation then slides V
            // from 0 to 1 as progress, moving the visible half.
            _rock.CurrentSPGModel.TextureScale(new Vector2(1, .5f));
            _rock.CurrentSPGModel.TextureTranslate(new Vector2(0, 0));
            _rock.Position = BigTetroList[20].Position;
            _rock.Visible = false;
            _paper = RenderManager.Instance.AddModel(stage + "/Quantic_Boss/Paper", RenderManager.MaterialType.NormalMap, Vector3.Zero, Vector3.Zero, Vector3.Zero, MazeScreen.RoomsContent);
            _paper.Scale_X = 10.5f;
            _paper.Scale_Y = 8f;
            _paper.Scale_Z = 0.25f;
            _paper.CurrentSPGModel.TextureScale(new Vector2(1, .5f));
            _paper.CurrentSPGModel.TextureTranslate(new Vector2(0, 0));
            _paper.Position = BigTetroList[26].Position;
            _paper.Visible = false;
            _scissors = RenderManager.Instance.AddModel(stage + "/Quantic_Boss/Scissors", RenderManager.MaterialType.NormalMap, Vector3.Zero, Vector3.Zero, Vector3.Zero, MazeScreen.RoomsContent);
            _scissors.Scale_X = 10.5f;
            _scissors.Scale_Y = 8f;
            _scissors.Scale_Z = 0.25f;
            _scissors.CurrentSPGModel.TextureScale(new Vector2(1, .5f));
            _scissors.CurrentSPGModel.TextureTranslate(new Vector2(0, 0));
            _scissors.Position = BigTetroList[32].Position;
            _scissors.Visible = false;
            // Clears the plate build chain and validation state so neither BuildRPS nor
            // CheckRPSValidation carries anything over.
            _build_amount = 0;
            _rock_available = false;
            _paper_available = false;
            _scissor_available = false;
            _validate_rps_timer = 0;
            RPS_Index = -1;
            _last_rps_index = -1;

            // Big tetromino activation init
            this._activate_index = 0;
            // Only square 0 may start its entrance now. ActivateBigTetromino moves the permission
            // forward one square at a time.
            BigTetroList[_activate_index].ActivateEnter = true;

            // Discredit moves
            this.DiscreditMoves = false;

            // Early prevention
            this._is_in_slow_zone1 = false;
            // Both slow-zone pairs start as outside, so the first exit check divides nothing.
            this._is_outside_slow_zone1 = true;
            this._is_in_slow_zone2 = false;
            this._is_outside_slow_zone2 = true;

            #region ENERGY PYLON

            // Configures every destructible named "Energy_Pylon". The loot directions depend on
            // its position in DestructibleObjectInstances: positions 0 to 3 each get their own
            // horizontal and vertical loot range.
            for (int i = 0; i < this.DestructibleObjectInstances.Count; i++)
            {
                if (this.DestructibleObjectInstances[i] != null && this.DestructibleObjectInstances[i].ModelName.Equals("Energy_Pylon"))
                {
                    var pylon = this.DestructibleObjectInstances[i];
                    pylon.AllowPopXp = true;
                    pylon.CanBeTouch = true;
                    if (i == 0) { pylon.LootHorizontal = new Vector2(0, 1); pylon.LootVertical = new Vector2(0, 1); }
                    else if (i == 1) { pylon.LootHorizontal = new Vector2(0, 1); pylon.LootVertical = new Vector2(-1, 0); }
                    else if (i == 2) { pylon.LootHorizontal = new Vector2(-1, 0); pylon.LootVertical = new Vector2(-1, 0); }
                    else if (i == 3) { pylon.LootHorizontal = new Vector2(-1, 0); pylon.LootVertical = new Vector2(0, 1); }
                    // Turns on self-illumination for pylons only.
                    pylon.DrawableBatch.CurrentSPGModel.EnableSelfIllumeMap(true);
                }
            }

            #endregion

            #region TOTAL INIT

            //Fields    
        	this._index_horizontal = 0;
            // Zeroes the sweep cursors and the step count; the Prepare methods set real values
            // before each sweep.
            this._index_horizontal_2 = 0;
            this._index_horizontal_3 = 0;
            this._index_vertical = 0;
            this._index_vertical_2 = 0;
            this._index_vertical_3 = 0;
            this._index_vertical_4 = 0;
            this._index_vertical_5 = 0;
            this._nb_trap_square = 0;

            #endregion

            #region CAMERA

            // Clears the bounds-lerp endpoints; InitializePhase2 and InitFredPhase set them before
            // LerpCameraBoundary is used.
            this._camera_min_start = Vector2.Zero;
            this._camera_max_start = Vector2.Zero;
            this._camera_min_target = Vector2.Zero;
            this._camera_max_target = Vector2.Zero;
            // Initial clamp for normal play: camera X pinned to 0, Y kept between -33.75 and
            // -31.5.
            this._cam_restriction_X_min = 0; this._cam_restriction_X_max = 0;
            this._cam_restriction_Y_min = -33.75f; this._cam_restriction_Y_max = -31.5f;

            // Camera boundaries
            RoomWaves.CameraMinimumX = -1000;
            // RoomWaves camera limits of -1000 to 1000 leave the renderer camera effectively
            // unbounded. UpdateIntro copies them onto the camera when the intro ends; the framing
            // here comes from the clamp fields above.
            RoomWaves.CameraMinimumY = -1000;
            RoomWaves.CameraMaximumX = 1000;
            RoomWaves.CameraMaximumY = 1000;
            _camera_min_start = Vector2.Zero;
            _camera_max_start = Vector2.Zero;
            _camera_min_target = _camera_min_start;
            _camera_max_target = _camera_max_start;
            this._camera_boundary_amount = 0;
            this.IsShieldCollision = false;

            #endregion

            #region LOW_ENERGY BY DEFAULT (ALWAYS)

            // Outside Stage 7 the player always starts this fight in low-energy mode.
            if (GlobalDatas.Instance.CurrentStage != "Stage7Screen")
            {
                this.PlayerInstance.LOW_ENERGY_MODE = true;
            }

            #endregion

            #region PLAY AMBIENCE
            // Marks boss mode globally and starts the intro ambience.
            GameplayScreen.IsBossMode = true;
            SP_Game.AudioManager.PlaySound("Boss_06_Intro_Ambience_01");
            #endregion

            #region SET LEVEL COMPLETE

            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                // In Stage 7 the room's boss score level is generated with 6 as its argument.
                RoomWaves.GenerateBossScoreLevel(6);
            }

            #endregion
        }

        /// <summary>
        /// Replaces the base airstrike setup with an empty list.
        /// </summary>
        protected override void InitAirstrikes()
        {
            _airstrikes = new List<AirStrike>();
        }
        #endregion

        #region ACTIVATION

        /// <summary>
        /// Moves the entrance permission to the next square, once the current square has cleared
        /// its ActivateEnter flag. It moves at most one square per call. It never starts squares
        /// 25, 31, 28 or 34; the index passes them but their flag is not set here. It returns true
        /// once the index reaches 59, the last square.
        /// </summary>
        public bool ActivateBigTetromino()
        {
            // The guard waits for the current square to finish and stops at the last index, so
            // _activate_index never goes past 59.
            if (!this.BigTetroList[this._activate_index].ActivateEnter && this._activate_index < (this.BigTetroList.Count - 1))
            {
                this._activate_index++;
                if (_activate_index != 25 && _activate_index != 31 &&
                    _activate_index != 28 && _activate_index != 34)
                {
                    // Restarts the square's timer before allowing its entrance.
                    this.BigTetroList[_activate_index].ResetTimer();
                    this.BigTetroList[_activate_index].ActivateEnter = true;
                }
            }

            // Becomes true on the call that reaches index 59, and stays true afterwards because
            // the index no longer moves.
            return (this._activate_index >= (MAX_SQUARE - 1));
        }

        #endregion

        #region EXPLOSION

        /// <summary>
        /// Arms the explosion sequence from the start, centred on the boss of the current phase:
        /// Fred after phase 1, otherwise the QuanticBossEnemy.
        /// </summary>
        public void PlayExplosion()
        {
            _launch_explosion = true;
            _explosion_timer = 0f;
            _explosion_index = 0;
            _explosion_position = this._finish_boss_phase_1 ? _fred_boss_enemy.Position : BossEnemy.Position;
        }

        #endregion

        #region CAMERA AND TARGET LERP

        /// <summary>
        /// Records the current camera position and rotation as the start of a camera move toward
        /// target_position and resets its progress. LerpCameraAndTarget and LerpCameraAndShadow
        /// need this call first, because both read the same start, end and progress fields.
        /// </summary>
        public void PrepareCameraAndTargetLerp(Vector3 target_position)
        {
            _cam_lerp_start_position = FlatRedBall.Graphics.Renderer.Camera.Position;
            _cam_rotation = new Vector3(FlatRedBall.Graphics.Renderer.Camera.RotationX,
                FlatRedBall.Graphics.Renderer.Camera.RotationY, FlatRedBall.Graphics.Renderer.Camera.RotationZ);
            _cam_lerp_end_position = target_position;
            _cam_lerp_amount = 0;
        }

        /// <summary>
        /// Moves the camera one frame along the path from PrepareCameraAndTargetLerp at 0.5 per
        /// second, so the move lasts 2 s. It also brings X rotation from its saved value to 0. The
        /// progress is not clamped, so the last call can step slightly past the end. Callers should
        /// stop when it returns true.
        /// </summary>
        public bool LerpCameraAndTarget()
        {
            _cam_lerp_amount += .5f * TimeManager.SecondDifference;
            _cam_position = SPG_MathUtils.Vec3Lerp(_cam_lerp_start_position, _cam_lerp_end_position, this._cam_lerp_amount);
            // With a saved X rotation of 0.4 and progress 0.25, the X rotation becomes 0.4 + (0 -
            // 0.4) * 0.25 = 0.3.
            FlatRedBall.Graphics.Renderer.Camera.RotationX = MathHelper.Lerp(_cam_rotation.X, 0, _cam_lerp_amount);
            FlatRedBall.Graphics.Renderer.Camera.Position = this._cam_position;
            return (_cam_lerp_amount >= 1);
        }

        #endregion

        #region LOAD LEVEL / LOAD MAP

        /// <summary>
        /// Resolves the map folder for the current stage, loads the room's collision, danger, AI
        /// and spline files, and builds the map objects through LoadMap. It then links the named
        /// objects to destroy or defend, reads the wave file into RoomWaves.Waves, and sets up the
        /// wave manager paused until the intro ends.
        /// </summary>
        public override void LoadLevel()
        {
            #region LOAD MAP

            string stage = GlobalDatas.Instance.CurrentStage;
            // Arcade mode without a boss-rush level uses the shared ArcadeMode folder. The Stage 7
            // remap below then does not apply.
            if (ItemChoiceScreen.ARCADE_MODE && ItemChoiceScreen.BOSS_RUSH_LEVEL < 0) { stage = "ArcadeMode"; }
            // Stage 7 replays earlier bosses, so the folder is chosen from the game mode. A mode
            // not listed keeps the "Stage7Screen" folder.
            if (stage == "Stage7Screen")
            {
                switch (GlobalDatas.GetCurrentGameMode())
                {
                    case GameMode.FPPBoss:
                        stage = "Stage1Screen";
                        break;
                    case GameMode.JungleBoss:
                        stage = "Stage2Screen";
                        break;
                    case GameMode.VolcanoBoss:
                        stage = "Stage3Screen";
                        break;
                    case GameMode.JunkBoss:
                        stage = "Stage4Screen";
                        break;
                    case GameMode.IceBoss:
                        stage = "Stage5Screen";
                        break;
                    case GameMode.QuanticBoss:
                        stage = "Stage6Screen";
                        break;
                }
            }

            this.PlayerInstance.ActivateLight = RoomWaves.HasLight;

            // Collision and danger files are required; if either fails to load, the exception
            // leaves this method.
            this.LevelCollision = FlatRedBall.FlatRedBallServices.Load<ShapeCollection>("content/Maps/" + stage + "\\" + RoomWaves.RoomName + "\\Collision.shcx", this.ContentManagerName);
            this.LevelCollision.Visible = false;
            this.DangerCollision = FlatRedBall.FlatRedBallServices.Load<ShapeCollection>("content/Maps/" + stage + "\\" + RoomWaves.RoomName + "\\Collision_Danger.shcx", this.ContentManagerName);
            this.DangerCollision.Visible = false;
            // The low-level collision file is optional. Any failure to load it sets
            // LowLevelCollision to null, so later users must check for null.
            try { this.LowLevelCollision = FlatRedBall.FlatRedBallServices.Load<ShapeCollection>("content/Maps/" + stage + "\\" + RoomWaves.RoomName + "\\LowLevelCollision.shcx", this.ContentManagerName); this.LowLevelCollision.Visible = false; }
            catch { this.LowLevelCollision = null; }
            // Only the first polygon of the AI collision file is used as the wander zone.
            this.WanderZone = FlatRedBall.FlatRedBallServices.Load<ShapeCollection>("content/Maps/" + stage + "\\" + RoomWaves.RoomName + "\\Collision_AI.shcx", this.ContentManagerName).Polygons[0];
            this.WanderZone.Visible = false;
            this.SplineList = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Splines.SplineList>("content/Maps/" + stage + "\\" + RoomWaves.RoomName + "\\Splines.splx", this.ContentManagerName);

            // LoadMap must run before the loops below, because it creates the destructible objects
            // and spawn locations they search.
            this.LoadMap();

            // Links each name in ObjectToDestroyList to the first destructible with that name. A
            // name with no match is skipped silently, and a duplicate name links the same first
            // object again.
            for (int i = 0; i < RoomWaves.ObjectToDestroyList.Count; i++)
            {
                for (int j = 0; j < this.DestructibleObjectInstances.Count; j++)
                {
                    if (this.DestructibleObjectInstances[j].Name.Equals(RoomWaves.ObjectToDestroyList[i].Name))
                    {
                        RoomWaves.ObjectToDestroy.Add(this.DestructibleObjectInstances[j]);
                        break;
                    }
                }
            }
            // Same name matching for objects to defend. Each match is also flagged ToBeDefended,
            // which keeps player bullets from damaging it in UpdateBulletCollisions.
            for (int i = 0; i < RoomWaves.ObjectToDefendList.Count; i++)
            {
                for (int j = 0; j < this.DestructibleObjectInstances.Count; j++)
                {
                    if (this.DestructibleObjectInstances[j].Name.Equals(RoomWaves.ObjectToDefendList[i].Name))
                    {
                        this.DestructibleObjectInstances[j].ToBeDefended = true;
                        RoomWaves.ObjectToDefend.Add(this.DestructibleObjectInstances[j]);
                        break;
                    }
                }
            }

            // Spawn locations load after LoadMap has created them.
            for (int i = 0; i < SpawnLocations.Count; i++) { SpawnLocations[i].Load(); }

            #region Waves

            try
            {
                // Reads the room's wave file as XML into the spawning editor's Spawning type.
                Stream fileStream = _maps_content.GetFileStream("Maps\\" + stage + "\\" + RoomWaves.RoomName + "\\Waves.SPA");
                var ser = new System.Xml.Serialization.XmlSerializer(typeof(Spawning));
                var spawning = (Spawning)ser.Deserialize(fileStream);
                fileStream.Close();

                // The clear happens only after the file has been read. If opening or deserializing
                // fails first, the empty catch leaves RoomWaves.Waves holding whatever it had
                // before.
                RoomWaves.Waves.Clear();
                // Flattens the nested spawn-point / wave lists into one Wave per entry, each
                // carrying its spawn point name and timing.
                for (int i = 0; i < spawning.SpawnPointWaves.Count; i++)
                {
                    for (int j = 0; j < spawning.SpawnPointWaves[i].SpawnWaves.Count; j++)
                    {
                        Wave wave = new Wave();
                        wave.SpawnLocation = spawning.SpawnPointWaves[i].SpawnPoint;
                        wave.SpawnTime = spawning.SpawnPointWaves[i].SpawnWaves[j].StartTime;
                        wave.TimeBetweenSpawn = spawning.SpawnPointWaves[i].SpawnWaves[j].TimeBetweenSpawn;
                        wave.WaveIndex = spawning.SpawnPointWaves[i].SpawnWaves[j].WaveIndex;
                        wave.EnemyType = spawning.SpawnPointWaves[i].SpawnWaves[j].EnemyType;
                        wave.NbEnemiesSpawned = spawning.SpawnPointWaves[i].SpawnWaves[j].NbEnemies;
                        wave.Spline = spawning.SpawnPointWaves[i].SpawnWaves[j].Spline;
                        RoomWaves.Waves.Add(wave);
                    }
                }
            }
            catch
            {
            }

            #endregion

            WaveManager.Clear();
            // Exit becomes available 10 s after the total time InitValues returns for the waves.
            // With waves that take 50 s, the value is 60 s.
            RoomWaves.TimeBeforeExitAvailable = WaveManager.InitValues(RoomWaves.Waves, this.SpawnLocations, this.WanderZone, this.PlayerInstance) + 10f;
            // Waves stay paused until UpdateIntro sees the intro timer drop below 0.
            WaveManager.Pause = true;
            // The exit gate loads in its bonus-room variant only in BonusRoom mode.
            ExitGate.Load(GlobalDatas.GetCurrentGameMode() == GameMode.BonusRoom);

            InitEnvironementMovements();

            #endregion
        }

        /// <summary>
        /// Reads the room's Level.MAP and builds its objects: spawn locations, exit gate,
        /// destructibles (outside Stage 7), lights, particles and the player start. It then applies
        /// the map's lighting and saves its shadow and bloom parameters for the restore methods.
        /// </summary>
        public override void LoadMap()
        {
            string stage = GlobalDatas.Instance.CurrentStage;

            // Same stage-to-folder mapping as LoadLevel, repeated here because LoadMap reads the
            // stage again itself.
            if (stage == "Stage7Screen")
            {
                switch (GlobalDatas.GetCurrentGameMode())
                {
                    case GameMode.FPPBoss:
                        stage = "Stage1Screen";
                        break;
                    case GameMode.JungleBoss:
                        stage = "Stage2Screen";
                        break;
                    case GameMode.VolcanoBoss:
                        stage = "Stage3Screen";
                        break;
                    case GameMode.JunkBoss:
                        stage = "Stage4Screen";
                        break;
                    case GameMode.IceBoss:
                        stage = "Stage5Screen";
                        break;
                    case GameMode.QuanticBoss:
                        stage = "Stage6Screen";
                        break;
                }
            }

            Stream fileStream = null;
            // Arcade mode without boss rush reads from the ArcadeMode folder, matching LoadLevel's
            // choice.
            if (ItemChoiceScreen.ARCADE_MODE && ItemChoiceScreen.BOSS_RUSH_LEVEL < 0) { fileStream = _maps_content.GetFileStream("Maps\\ArcadeMode\\" + RoomWaves.RoomName + "\\Level.MAP"); }
            else { fileStream = _maps_content.GetFileStream("Maps\\" + stage + "\\" + RoomWaves.RoomName + "\\Level.MAP"); }
            var ser = new System.Xml.Serialization.XmlSerializer(typeof(LE_Map));
            // The stream is closed after deserializing. An exception while reading skips the Close
            // and leaves this method.
            var map = (LE_Map)ser.Deserialize(fileStream);
            fileStream.Close();

            for (int i = 0; i < map.ObjectList.Count; i++)
            {
                switch (map.ObjectList[i].ObjectType)
                {
                    case LE_Map.MapObject.MapObject_SpawnLocation:
                        LE_SpawnLocation sL = (LE_SpawnLocation)(map.ObjectList[i]);
                        var SpawnLocation = new SpawnLocation(this.ContentManagerName);
                        SpawnLocation.Position.X = sL.PositionX;
                        SpawnLocation.Position.Y = sL.PositionY;
                        // Spawn locations sit at Z 2, above the board plane.
                        SpawnLocation.Position.Z = 2;
                        // A rotation of exactly 0 means "not set", so the spawn faces the origin.
                        // A spawn at (10, 0) gets atan2(0, -10) = π, pointing along -X toward (0,
                        // 0).
                        if (sL.RotationZ == 0f)
                            SpawnLocation.RotationZ = (float)Math.Atan2(-sL.PositionY, -sL.PositionX);
                        else
                            SpawnLocation.RotationZ = sL.RotationZ;
                        SpawnLocation.Name = sL.Name;
                        if (sL.ParticleEffect != null)
                            SpawnLocation.ParticleEffect = sL.ParticleEffect;
                        this.SpawnLocations.Add(SpawnLocation);
                        break;
                    case LE_Map.MapObject.MapObject_ExitGate:
                        var ExitGate1 = new ExitGate(this.ContentManagerName);
                        // The map's gate replaces the current one: the old gate is destroyed and
                        // the field points at the new one. A map with several gates keeps the
                        // last.
                        ExitGate1.Position = map.ObjectList[i].Position;
                        ExitGate.Destroy();
                        ExitGate = ExitGate1;
                        break;
                    case LE_Map.MapObject.MapObject_DestructibleObject:
                        // Destructibles are skipped entirely in Stage 7. Each created object gets
                        // full life equal to its HP and loads its spline by name.
                        if (GlobalDatas.Instance.CurrentStage != "Stage7Screen")
                        {
                            LE_DestructibleObject dO = (LE_DestructibleObject)(map.ObjectList[i]);
                            var DestructibleObject = DestructibleObjectFactory.CreateNew();
                            DestructibleObject.Position = dO.Position;
                            DestructibleObject.RotationZ = dO.RotationZ;
                            DestructibleObject.ModelName = dO.Model;
                            DestructibleObject.Name = dO.Name;
                            DestructibleObject.Life = dO.HP;
                            DestructibleObject.MaxLife = dO.HP;
                            DestructibleObject.Load(dO.SplineName);
                        }
                        break;
                    case LE_Map.MapObject.MapObject_Light:
                        LE_Light light = (LE_Light)(map.ObjectList[i]);
                        #region IF STAGE 7
                        if (GlobalDatas.Instance.CurrentStage != "Stage7Screen")
                        {
                            RenderManager.Instance.AddLight(new Vector3(light.PositionX, light.PositionY, light.PositionZ),
                            new Color(light.R, light.G, light.B), light.Attenuation);
                        }
                        else
                        {
                            // In Stage 7 the light colour is built with green and blue swapped:
                            // the map's B value goes into the green channel and G into blue.
                            RenderManager.Instance.AddLight(new Vector3(light.PositionX, light.PositionY, light.PositionZ),
                            new Color(light.R, light.B, light.G), light.Attenuation);
                        }
                        #endregion
                        break;
                    case LE_Map.MapObject.MapObject_Particles:
                        LE_ParticleSystem particlesSystem = (LE_ParticleSystem)(map.ObjectList[i]);
                        SPG_ParticleHandler partSys = RenderManager.Instance.AddParticlesSystem(particlesSystem.ParticleName, particlesSystem.Position);
                        // A particle name that produces no system is skipped instead of played.
                        if (partSys != null) { partSys.Play(); }
                        break;
                    case LE_Map.MapObject.MapObject_StartPosition:
                        // Places the player at the start and keeps X and Y in _start_position. Z
                        // is left as it was.
                        PlayerInstance.Position.X = map.ObjectList[i].PositionX;
                        PlayerInstance.Position.Y = map.ObjectList[i].PositionY;
                        _start_position.X = map.ObjectList[i].PositionX;
                        _start_position.Y = map.ObjectList[i].PositionY;
                        break;
                }

            }

            // Decor objects load after all map objects exist.
            for (int i = 0; i < this.DecorInstances.Count; i++) { this.DecorInstances[i].Load(); }

            #region IF STAGE 7
            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                // Stage 7 overrides the map's ambient colour before it is applied below.
                map.Ambient = new Vector4(.012f, 0, .52f, 1);
            }
            #endregion

            RenderManager.Instance.RendererBatch.LightRenderer.UpdateRender(map);
            // Saves the map's shadow parameters so later shadow changes can be undone.
            SaveShadowMapParameters(map);
            _save_setting = map.BloomSettings;
        }

        /// <summary>
        /// Puts back the bloom settings saved from the map in LoadMap.
        /// </summary>
        public void RestoreBloomSettings()
        {
            RenderManager.Instance.RestoreBloomSaveSettings(_save_setting);
        }

        /// <summary>
        /// Keeps the map's shadow field of view, aspect ratio and planes for the shadow methods
        /// below.
        /// </summary>
        private void SaveShadowMapParameters(LE_Map map)
        {
            _shadow_fov = map.ShadowFieldOfView;
            _shadow_aspect_ratio = map.ShadowAspectRatio;
            _shadow_near_plane = map.ShadowNearPlane;
            _shadow_far_plane = map.ShadowFarPlane;
        }


        /// <summary>
        /// Changes only the near and far planes of the shadow map, keeping the saved field of view
        /// and aspect ratio.
        /// </summary>
        public void ChangeShadowMapParameters(float near, float far)
        {
            RenderManager.Instance.RendererBatch.LightRenderer.ChangeShadowParameter(_shadow_fov, _shadow_aspect_ratio,
                near, far);
        }

        /// <summary>
        /// Returns all four shadow parameters to the values saved from the map.
        /// </summary>
        public void RestoreShadowMapParameters()
        {
            RenderManager.Instance.RendererBatch.LightRenderer.ChangeShadowParameter(_shadow_fov, _shadow_aspect_ratio,
                _shadow_near_plane, _shadow_far_plane);
        }

        /// <summary>
        /// Blends the shadow planes from the given values back to the map's values by amount. With
        /// near 1, saved near 5 and amount 0.5, the near plane is 3. The value is not clamped, so
        /// amounts above 1 go past the saved value.
        /// </summary>
        public void RestoreByLerpShadowMapParameters(float near, float far, float amount)
        {
            RenderManager.Instance.RendererBatch.LightRenderer.ChangeShadowParameter(_shadow_fov, _shadow_aspect_ratio,
                MathHelper.Lerp(near, this._shadow_near_plane, amount), MathHelper.Lerp(far, _shadow_far_plane, amount));
        }
        #endregion

        #region ACTIVITY

        /// <summary>
        /// Per-frame screen logic after the base activity, called from Activity unless the activity
        /// is finished. It scrolls the background, updates the health bar and agent (phase 1) or
        /// the bar and Fred's laser hit (later phase), grows and moves the wave effect, and pushes
        /// the player out of the screen's own collision shapes.
        /// </summary>
        public void CustomActivity(bool firstTimeCalled)
        {
            #region BOSS HEALTH BAR

            // Runs once each time the exit gate becomes active. _done blocks repeats, and
            // InitializeFredMode clears it for the second boss.
            if (!this._done && this.ExitGate.IsActive)
            {
                this._progress_bar.DrawableBatch.MaxPulsation = 1.2f;
                this._progress_bar.Pulsation = 2;
                this._progress_bar_text.Open();
                _done = true;
            }
            if (!this.IsPaused)
            {
                this._translate_timer += _translate_speed * TimeManager.SecondDifference;
                // Scrolls only U, so the background slides horizontally.
                if (this.BackgroundBatch != null) { this.BackgroundBatch.CurrentSPGModel.TextureTranslate(new Vector2(_translate_timer, 0)); }
                if (!this._finish_boss_phase_1)
                {
                    if (this.BossEnemy != null && this.BossEnemy.IsActive)
                    {
                        // Fill is the boss's life fraction: 250 of 1000 gives a bar filled to
                        // 0.25.
                        this._progress_bar.HorizontalFill = (float)BossEnemy.FloatLife / (float)BossEnemy.MaxLife;
                        // The agent only advances while phase 1 is running and the boss is active.
                        this.BigTetroAgent.Update();
                    }
                }
                else
                {
                    // Health bar update
                    if (this._fred_boss_enemy != null && this._fred_boss_enemy.IsActive && this._fred_boss_enemy.Ready)
                    {
                        // The bar follows Fred only after InitFredPhase has set Ready.
                        this._progress_bar.HorizontalFill = (float)this._fred_boss_enemy.FloatLife / (float)this._fred_boss_enemy.MaxLife;
                    }
                    // Collision player
                    if (this.PlayerInstance.IsActive && this.PlayerInstance.NbLifes >= 0 && this._fred_boss_enemy.CanCheckLaserCollision && this._fred_boss_enemy.LaserCollision.CollideAgainst(this.PlayerInstance.HitCollision))
                    {
                        if (this.PlayerInstance.GotHit()) { this.GameOver(); }
                    }
                }
            }

            #endregion

            #region SHOOT BOMB

            // The wave block runs even while paused, because it is outside the pause check.
            if (this._bomb_activ)
            {
                // Once growth reaches 1, the phase 1 wave shrinks to 1.75 and is placed on the
                // player; the effect is hidden in both phases.
                if (this._bomb_amount >= 1)
                {
                    if (!this._finish_boss_phase_1)
                    {
                        _bomb_hit = true;
                        this._effect_batch.SetScale(new Vector3(1.75f));
                        this._effect_batch.Position = RenderManager.Instance.PlayerBatch.Position;
                    }
                    this._effect_batch.Visible = false;
                }
                else
                {
                    // At 1.5 per second the scale runs 0 to 100: after 0.4 s the amount is 0.6 and
                    // the effect is 60 units wide.
                    this._bomb_amount += BOMB_SPEED * TimeManager.SecondDifference;
                    this._effect_batch.SetScale(SPG_MathUtils.Vec3Lerp(Vector3.Zero, new Vector3(100f), _bomb_amount));
                }


                // After a hit, the effect follows the player and turns 0.1 rad on each axis every
                // frame, a rate that depends on frame rate, until DesactiveBomb.
                if (this._bomb_hit)
                {
                    this._effect_batch.Position = RenderManager.Instance.PlayerBatch.Position;
                    this._effect_batch.Rotation_X += 0.1f;
                    this._effect_batch.Rotation_Y += 0.1f;
                    this._effect_batch.Rotation_Z += 0.1f;
                }
            }

            #endregion

            #region PLAYER COLLISION

            // Player mass 0 against 1 means the player takes all the separation and the collision
            // shapes stay put.
            this.PlayerInstance.PlayerCollision.CollideAgainstMove(this.PlayerCollision, 0, 1);

            #endregion
        }
        #endregion

        #region CONTROLS

        /// <summary>
        /// Returns the index of the first square (by index) whose rectangle, tested with
        /// SPG_MathUtils.IsInRectangle and the square size constants, contains the player's X and
        /// Y. Returns -1 if the player is over none of the 60.
        /// </summary>
        public int GetTargetIndex()
        {
            Vector2 squarePos = Vector2.Zero;
            Vector2 targetPos = new Vector2(this.PlayerInstance.Position.X, this.PlayerInstance.Position.Y);
            for (int i = 0; i < MAX_SQUARE; i++)
            {
                squarePos.X = BigTetroList[i].Position.X;
                squarePos.Y = BigTetroList[i].Position.Y;
                if (SPG_MathUtils.IsInRectangle(targetPos, squarePos, SQUARE_LENGTH, SQUARE_HEIGHT))
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Moves the player to a random point within ±0.1 of _start_position on X and Y, so
        /// repeated calls jitter around the start rather than drifting.
        /// </summary>
        public void ShakePlayer()
        {
            float shake_x = MathHelper.Lerp(-0.1f, 0.1f, (float)FlatRedBallServices.Random.NextDouble());
            float shake_y = MathHelper.Lerp(-0.1f, 0.1f, (float)FlatRedBallServices.Random.NextDouble());
            this.PlayerInstance.Position.X = _start_position.X + shake_x;
            this.PlayerInstance.Position.Y = _start_position.Y + shake_y;
        }

        /// <summary>
        /// Stops the wave effect and hides it. The next ActivateBomb restarts it from scale 0.
        /// </summary>
        public void DesactiveBomb()
        {
            _bomb_activ = false;
            _bomb_hit = false;
            _effect_batch.Visible = false;
        }

        /// <summary>
        /// Starts the wave from zero size one unit above the active boss (Fred after phase 1) and
        /// clears its rotation. CustomActivity then grows it each frame. The inventory HUD is
        /// hidden at the same time.
        /// </summary>
        public void ActivateBomb()
        {
            _effect_batch.SetScale(Vector3.Zero);
            _effect_batch.X = this._finish_boss_phase_1 ? _fred_boss_enemy.Position.X : BossEnemy.Position.X;
            _effect_batch.Y = this._finish_boss_phase_1 ? _fred_boss_enemy.Position.Y : BossEnemy.Position.Y;
            _effect_batch.Z = this._finish_boss_phase_1 ? _fred_boss_enemy.Position.Z + 1f : BossEnemy.Position.Z + 1f;
            _effect_batch.Visible = true;
            _effect_batch.Rotation_X = 0;
            _effect_batch.Rotation_Y = 0;
            _effect_batch.Rotation_Z = 0;
            _bomb_activ = true;
            _bomb_amount = 0;
            this.PlayerInstance.Inventory.HideHUD();
        }

        #endregion

        #region DESTROY

        /// <summary>
        /// Called last from Destroy. It stops the validation sound if playing, removes the three
        /// HUD windows, and removes the teleport particles. The null checks allow it to run even if
        /// setup failed part way.
        /// </summary>
        public void CustomDestroy()
        {
            // Stop sound
            if (_rps_validation_sound != null)
            {
                if (_rps_validation_sound.IsPlaying) { _rps_validation_sound.Stop(AudioStopOptions.AsAuthored); }
                _rps_validation_sound = null;
            }

            // Progress bar
            if (_progress_bar != null)
            {
                // All three windows are removed together, keyed on _progress_bar alone.
                SP_Game.HUDManager.RemoveWindow(_progress_bar);
                SP_Game.HUDManager.RemoveWindow(_progress_bar_fill);
                SP_Game.HUDManager.RemoveWindow(_progress_bar_text);
                _progress_bar = null;
                _progress_bar_fill = null;
                _progress_bar_text = null;
            }

            // Remove particle
            if (this._paku_tp != null) { RenderManager.Instance.RemoveParticle(this._paku_tp); }
        }

        /// <summary>
        /// Explodes only EliteChaseEnemy and Stalactite instances, without reward. Walking from the
        /// end keeps the loop valid if Explode removes entries from EnemyInstances.
        /// </summary>
        public void DestroyAllEnemy()
        {
            for (int i = this.EnemyInstances.Count - 1; i > -1; i--)
            {
                if (this.EnemyInstances[i] is EliteChaseEnemy || this.EnemyInstances[i] is Stalactite) this.EnemyInstances[i].Explode(false);
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
        #endregion

        #region UPDATES

        public void LaunchMasterExploder()
        {
            _mass_explosion.Launch();
        }

        protected sealed override void UpdateSpawnerMode() { }

        /// <summary>
        /// Activates the exit gate once and sets _fred_exploded, which switches UpdateExitEffect to
        /// the second-boss branch.
        /// </summary>
        public void ActivateExitPhase2()
        {
            if (!this.ExitGate.IsActive) { this.ExitGate.Activate(); }
            _fred_exploded = true;
        }

        /// <summary>
        /// While the gate is active and the level-complete screen is not showing, the player must
        /// stay on the gate. Any frame off the gate unconfirms it and resets _exit_timer to the
        /// full TimeToExitRoom, so the countdown restarts.
        /// </summary>
        protected sealed override void UpdateVictoryConditions()
        {
            if (this.ExitGate.IsActive && !this._is_in_level_completed_screen)
            {
                if (this.PlayerInstance.HitCollision.CollideAgainst(this.ExitGate.GateCollision))
                {
                    UpdateExitEffect();
                }
                else
                {
                    this.ExitGate.UnConfirm();
                    this._exit_timer = RoomWaves.TimeToExitRoom;
                }
            }
        }

        /// <summary>
        /// Counts down the exit confirmation while the player stays on the gate. In phase 1,
        /// reaching zero clears enemy bullets, stops music and hides the boss bar. After Fred has
        /// exploded, reaching zero pauses the screen and plays a teleport, shrinking the ship over
        /// 1 s before setting EndGame and calling GameOver.
        /// </summary>
        protected sealed override void UpdateExitEffect()
        {
            if (!this._finish_boss_phase_1)
            {
                if (!this.IsPaused)
                {
                    this.ExitGate.Confirm();
                    this.ExitGate.KeepParticle(true);
                    this._exit_timer -= TimeManager.SecondDifference;
                }
                // Reaching zero in phase 1 sets _incoming_timer to 1, force-unconfirms the gate
                // and hides the boss HUD.
                if (this._exit_timer <= 0 && !this.IsPaused)
                {
                    this._incoming_timer = 1f;
                    this.DestroyAllEnemyBullets();
                    this.StopMusic();
                    this.ExitGate.ForceUnConfirm();
                    this._progress_bar_text.Visible = false;
                    this._progress_bar.Visible = false;
                    this._progress_bar_fill.Visible = false;
                }
            }
            else if (this._finish_boss_phase_1 && _fred_exploded) // BOSS 2
            {
                if (!this.IsPaused)
                {
                    this.ExitGate.Confirm();
                    this._exit_timer -= TimeManager.SecondDifference;
                }
                // Pausing the screen also acts as a one-shot guard: this block needs !IsPaused, so
                // it cannot run again after the first time.
                if (this._exit_timer <= 0 && !this.IsPaused)
                {
                    this.PauseThisScreen();

                    this._teleport_particles.Play(this.PlayerInstance.Position);
                    this.PlayerInstance.Trail.Stop();
                    this._incoming_timer = 1f;
                }

                // This part only runs while paused, and it relies on UpdateVictoryConditions
                // calling in here with no pause check of its own.
                if (this.IsPaused)
                {
                    if (this._incoming_timer > 0)
                    {
                        this._incoming_timer -= TimeManager.SecondDifference;

                        // Reduces to fill = _incoming_timer, so the ship scale follows the
                        // remaining time: with 0.25 s left it is at a quarter size.
                        var fill = 1f - (1 - this._incoming_timer) / 1f;
                        this.PlayerInstance.ShipModel.Scale_X = fill;
                        this.PlayerInstance.ShipModel.Scale_Y = fill;
                        this.PlayerInstance.ShipModel.Scale_Z = fill;
                        this.PlayerInstance.ShieldActive = false;
                        // The shield is dropped and the inventory is told about the teleport each
                        // frame of the shrink.
                        this.PlayerInstance.Inventory.OnPlayerTP();
                    }
                    else if (this._exit_timer <= 0)
                    {
                        // Once the shrink time is used up, the ship is hidden while the particles
                        // finish.
                        this.PlayerInstance.ShipModel.Visible = false;
                    }

                    // Ends the game only when the countdown, the shrink and the teleport particles
                    // have all finished.
                    if (this._exit_timer <= 0 && this._incoming_timer <= 0 && this._teleport_particles.IsOver())
                    {
                        MazeScreen.EndGame = true;
                        GameOver();
                    }
                }
            }
        }

        /// <summary>
        /// Ends the run with TrueEndGame set, as opposed to the EndGame flag used by the
        /// second-boss exit.
        /// </summary>
        public void FinishGame()
        {
            MazeScreen.TrueEndGame = true;
            GameOver();
        }

        /// <summary>
        /// Shows the score, opens both bar windows (the frame by its window name "ProgressBar", the
        /// fill through its field) and starts the boss music at full volume.
        /// </summary>
        public void LaunchBoss()
        {
            this._score_sprite.Visible = true;
            SP_Game.HUDManager.OpenWindow("ProgressBar");
            this._progress_bar.Open();
            SP_Game.AudioManager.SetMusicVolume(1f);
            SP_Game.AudioManager.PlaySound("Stage1Boss");
        }

        public void ResetAllBigTetromino()
        {
            // Calls Restore on every one of the 60 squares.
            for (int i = 0; i < MAX_SQUARE; i++) { this.BigTetroList[i].Restore(); }
        }

        /// <summary>
        /// Moves the camera along the path from PrepareCameraAndTargetLerp at 1 per second and
        /// blends the shadow planes from near and far back to the map values at the same progress.
        /// It shares _cam_lerp_amount with LerpCameraAndTarget, so only one of them should run per
        /// preparation. Returns true at progress 1.
        /// </summary>
        public bool LerpCameraAndShadow(float near, float far)
        {
            this._cam_lerp_amount += TimeManager.SecondDifference;
            FlatRedBall.Graphics.Renderer.Camera.Position = SPG_MathUtils.Vec3Lerp(this._cam_lerp_start_position, this._cam_lerp_end_position, this._cam_lerp_amount);
            this.RestoreByLerpShadowMapParameters(near, far, _cam_lerp_amount);
            return (this._cam_lerp_amount >= 1);
        }

        /// <summary>
        /// Overrides the position the camera holds while the intro runs or DontUpdateCamera is set.
        /// The overload without arguments stores the camera's current position.
        /// </summary>
        public void SetLastCamPosition(Vector3 pos) { this._last_cam_position = pos; }
        public void SetLastCamPosition() { this._last_cam_position = FlatRedBall.Graphics.Renderer.Camera.Position; }
        #endregion

        #region COLLISIONS

        /// <summary>
        /// Skips all collision work while paused. Otherwise runs shield, player, bullet, enemy and
        /// zone checks in that order each frame.
        /// </summary>
        protected sealed override void UpdateCollisions()
        {
            if (this.IsPaused) { return; }
            this.UpdateShieldCollisions();
            this.UpdatePlayerCollisions();
            this.UpdateBulletCollisions();
            this.UpdateEnemiesCollisions();
            this.UpdateZonesEffects();
        }

        /// <summary>
        /// Applies every zone's effect to the player, enemies and destructibles it overlaps. The
        /// QuanticBossEnemy gets special handling: slow areas scale its pong velocity once on entry
        /// and undo it once on exit, or set its AI SlowPower outside pong mode.
        /// </summary>
        protected sealed override void UpdateZonesEffects()
        {
            // Shooting is re-enabled each frame before the zones run, so a zone that disables it
            // has to do so again every frame.
            this.PlayerInstance.CanShoot = true;
            for (int i = 0; i < this.ZoneInstances.Count; i++)
            {
                GenericZone zone = this.ZoneInstances[i];

                // Player
                if (this.PlayerInstance.HitCollision.CollideAgainst(zone.EffectArea))
                {
                    zone.ApplyZoneEffect(null, this.PlayerInstance);
                }

                // Enemies
                for (int j = this.EnemyInstances.Count - 1; j >= 0; j--)
                {
                    BaseEnemy enemy = this.EnemyInstances[j];

                    // Boss
                    if (enemy is QuanticBossEnemy)
                    {
                        // The boss is identified by type but handled through the BossEnemy field,
                        // so this relies on that field holding the same instance.
                        if (zone is SlowArea)
                        {
                            // Tests circle 0 against all slow areas, not only the current zone, so
                            // overlapping slow areas count once. With pong velocity 10, entering
                            // gives 7.5 and leaving divides back to 10. Outside pong mode it sets
                            // SlowPower to 0.5 inside and 1 outside.
                            if (this.ZoneInstances.Any(z => z is SlowArea && this.BossEnemy.Collision.Circles[0].CollideAgainst(z.EffectArea)))
                            {
                                if (this.BossEnemy.AI.PongMode) { if (!this._is_in_slow_zone1) { this.BossEnemy.Collision.Circles[0].Velocity *= 0.75f; this._is_in_slow_zone1 = true; this._is_outside_slow_zone1 = false; } }
                                else this.BossEnemy.AI.SlowPower = 0.5f;
                            }
                            else
                            {
                                if (this.BossEnemy.AI.PongMode) { if (!this._is_outside_slow_zone1) { this.BossEnemy.Collision.Circles[0].Velocity /= 0.75f; this._is_outside_slow_zone1 = true; this._is_in_slow_zone1 = false; } }
                                else this.BossEnemy.AI.SlowPower = 1f;
                            }
                            // Circle 1 has its own flag pair and a stronger factor: inside any
                            // slow area its pong velocity is halved, and it is doubled back on
                            // exit. Outside pong mode circle 1 gets no slow effect.
                            if (this.ZoneInstances.Any(z => z is SlowArea && this.BossEnemy.Collision.Circles[1].CollideAgainst(z.EffectArea)))
                            {
                                if (this.BossEnemy.AI.PongMode) { if (!this._is_in_slow_zone2) { this.BossEnemy.Collision.Circles[1].Velocity *= 0.50f; this._is_in_slow_zone2 = true; this._is_outside_slow_zone2 = false; } }
                            }
                            else
                            {
                                if (this.BossEnemy.AI.PongMode) { if (!this._is_outside_slow_zone2) { this.BossEnemy.Collision.Circles[1].Velocity /= 0.50f; this._is_outside_slow_zone2 = true; this._is_in_slow_zone2 = false; } }
                            }
                        }
                        else if (zone is AutoTurret)
                        {
                            // For turrets and every other zone type, only boss circle 0 is tested.
                            if (this.BossEnemy.Collision.Circles[0].CollideAgainst(zone.EffectArea)) { zone.ApplyZoneEffect(this.BossEnemy, null); }
                        }
                        else
                        {
                            if (this.BossEnemy.Collision.Circles[0].CollideAgainst(zone.EffectArea)) { zone.ApplyZoneEffect(this.BossEnemy, null); }
                        }
                    }
                    else
                    {
                        // Everything else
                        if (enemy.Collision.CollideAgainst(zone.EffectArea)) { zone.ApplyZoneEffect(enemy, null); }
                    }
                }

                // Decor
                for (int j = 0; j < this.DestructibleObjectInstances.Count; j++)
                {
                    DestructibleObject destObj = this.DestructibleObjectInstances[j];
                    if (destObj.Collision.CollideAgainst(zone.EffectArea)) { zone.ApplyZoneEffect(null, null, destObj); }
                }

                // Update mines exploded
                if (zone is Mine) { ((Mine)zone).Exploded = ((Mine)zone).Explosing; }
            }
        }

        /// <summary>
        /// Runs each bullet against the level geometry. Enemy bullets are then tested against the
        /// player, and a true result ends the game. Player bullets damage any destructible they hit
        /// unless it is flagged to be defended.
        /// </summary>
        public virtual void UpdateBulletCollisions()
        {
            for (int i = 0; i < this.BulletInstances.Count; i++)
            {
                GenericBullet bullet = this.BulletInstances[i];
                bullet.ManageCollision(this.LevelCollision);
                EnemyBullet enemyBullet = bullet as EnemyBullet;
                if (enemyBullet != null)
                {
                    if (bullet.ManageCollision(this.PlayerInstance)) { this.GameOver(); }
                }
                else
                {
                    for (int j = 0; j < this.DestructibleObjectInstances.Count; j++)
                    {
                        DestructibleObject destObj = this.DestructibleObjectInstances[j];
                        if (bullet.ManageCollision(destObj) && !destObj.ToBeDefended) { destObj.Hit(bullet.FirePower); }
                    }
                }
            }
        }

        /// <summary>
        /// Forces the agent into its Off state and locks it there.
        /// </summary>
        public void ForceState() { this.BigTetroAgent.SetStateAndLock((int)AgentAction.Off, true); }
        /// <summary>
        /// A hit on the player costs the life-lost score penalty. Every square is then forced back
        /// into view so it cannot keep hitting the player.
        /// </summary>
        public sealed override void OnPlayerHit(bool armor_active)
        {
            ScoreManager.AddScore(-ScoreManager.LifeLostMalus, ScoreManager.ScoreType.LifeLost);
            AvoidChainKill();
        }

        /// <summary>
        /// Calls ForceFadeIn on all 60 squares. Phase 3 entry and OnPlayerHit both use it.
        /// </summary>
        public void AvoidChainKill()
        {
            for (int i = 0; i < MAX_SQUARE; i++) { this.BigTetroList[i].ForceFadeIn(); }
        }

        /// <summary>
        /// Forces the agent into its WaitFinish state and locks it there.
        /// </summary>
        public void FinishState() { this.BigTetroAgent.SetStateAndLock((int)AgentAction.WaitFinish, true); }

        /// <summary>
        /// Resolves contact between the player's shield and enemies and bullets while the shield is
        /// on. The boss pushes against the shield only in pacman mode (both circles) or pong mode
        /// (circle 0). Other movable enemies share the separation by weight, and fixed enemies push
        /// the shield away. Enemy bullets that touch the shield are absorbed: EMP bullets max out
        /// its heat, others play an impact sound and lower the BA_ShieldBlock counter.
        /// </summary>
        protected sealed override void UpdateShieldCollisions()
        {
            if (!this.PlayerInstance.ShieldActive) { this.IsShieldCollision = false; return; }

            for (int i = 0; i < PlayerInstance.Inventory.ItemList.Count; i++)
            {
                Shield item = PlayerInstance.Inventory.ItemList[i] as Shield;
                if (item != null)
                {
                    // Enemies
                    for (int j = 0; j < this.EnemyInstances.Count; j++)
                    {
                        if (this.EnemyInstances[j] is QuanticBossEnemy)
                        {
                            if (this.BossEnemy.AI.PacmanMode)
                            {
                                // With masses 1 and 0, the shield shape takes the whole separation
                                // and the boss circle stays in place. Only circle 0's result is
                                // recorded in IsShieldCollision.
                                IsShieldCollision = this.BossEnemy.Collision.Circles[0].CollideAgainstMove(item.ShieldCollision, 1f, 0);
                                this.BossEnemy.Collision.Circles[1].CollideAgainstMove(item.ShieldCollision, 1f, 0);
                            }
                            else if (this.BossEnemy.AI.PongMode)
                            {
                                this.BossEnemy.Collision.Circles[0].CollideAgainstMove(item.ShieldCollision, 1f, 0);
                            }
                        }
                        else
                        {
                            if (this.EnemyInstances[j].IsActive && !this.EnemyInstances[j].IsGhost)
                            {
                                // A movable enemy and the player split the push by their weights.
                                // A fixed enemy pushes the shield shape out entirely.
                                if (this.EnemyInstances[j].IsMovable) { this.EnemyInstances[j].Collision.CollideAgainstMove(item.ShieldCollision, this.EnemyInstances[j].Weight, this.PlayerInstance.Weight); }
                                else { item.ShieldCollision.CollideAgainstMove(this.EnemyInstances[j].Collision, 0, 1); }
                            }
                        }
                    }
                    // Bullets
                    for (int j = 0; j < this.BulletInstances.Count; j++)
                    {
                        GenericBullet bullet = this.BulletInstances[j];
                        EnemyBullet enemyBullet = bullet as EnemyBullet;
                        if (enemyBullet != null && enemyBullet.ManageCollision(item))
                        {
                            EMPEnemyBullet enemyEmpBullet = bullet as EMPEnemyBullet;
                            // An EMP bullet overheats the shield to its maximum in one hit.
                            if (enemyEmpBullet != null) { item.CurrentHeat = GenericItem.MAX_HEAT; }
                            else { SP_Game.AudioManager.PlaySound("ShieldImpact"); BA_ShieldBlock.NbBulletsNeededToBlock--; }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each active enemy, resolves level collision, enemy pairs, bullet hits and contact
        /// with the player, with special cases for the board squares, both bosses and saw enemies.
        /// Inactive enemies in loot mode are picked up, pulled toward the player or stopped on the
        /// ground.
        /// </summary>
        protected sealed override void UpdateEnemiesCollisions()
        {
            for (int i = 0; i < this.EnemyInstances.Count; i++)
            {
                BaseEnemy enemy = this.EnemyInstances[i];

                // Is Enemy Active?
                if (enemy.IsActive)
                {
                    // Decor collisions
                    if (enemy.Collision.CollideAgainstMove(this.LevelCollision, 0, 1) && enemy.IsKamikaze) { enemy.Explode(true); }

                    // Enemy against enemy
                    for (int j = i + 1; j < this.EnemyInstances.Count; j++)
                    {
                        BaseEnemy enemy2 = this.EnemyInstances[j];

                        if (enemy2.IsActive && !enemy2.IsGhost && !enemy.IsGhost)
                        {
                            if (enemy2.IsKamikaze)
                            {
                                if (enemy.Collision.CollideAgainst(enemy2.Collision)) { enemy.Hit(enemy2.FirePower); enemy2.Explode(true); }
                            }
                            else if (enemy.IsKamikaze)
                            {
                                if (enemy2.Collision.CollideAgainst(enemy.Collision)) { enemy2.Hit(enemy.FirePower); enemy.Explode(true); }
                            }
                            else { enemy.Collision.CollideAgainstMove(enemy2.Collision, enemy.Weight, enemy2.Weight); }
                        }
                    }

                    // Check bullet
                    for (int j = 0; j < this.BulletInstances.Count; j++)
                    {
                        GenericBullet bullet = this.BulletInstances[j];
                        if (enemy is BigTetromino)
                        {
                            BigTetromino ennemy_tetro = enemy as BigTetromino;
                            // A square takes bullets only while it is not falling, fading or
                            // spinning. Single enemy bullets also test its collision shape.
                            if (!ennemy_tetro.ActivateFall && !ennemy_tetro.ActivFade && !ennemy_tetro.Activ360)
                            {
                                bullet.ManageCollision(ennemy_tetro, this.PlayerInstance);
                                if (bullet is SingleEnemyBullet)
                                {
                                    bullet.ManageCollision(ennemy_tetro.Collision);
                                }
                            }
                        }
                        else if (enemy is QuanticBossEnemy)
                        {
                            // The boss only reacts to these five player bullet types; any other
                            // bullet passes through it.
                            if (bullet is BaseBullet) { ((BaseBullet)bullet).ManageQuanticCollision(((QuanticBossEnemy)enemy)); }
                            else if (bullet is BigBullet) { ((BigBullet)bullet).ManageQuanticCollision(((QuanticBossEnemy)enemy)); }
                            else if (bullet is BouncingBullet) { ((BouncingBullet)bullet).ManageQuanticCollision(((QuanticBossEnemy)enemy)); }
                            else if (bullet is SlowBullet) { ((SlowBullet)bullet).ManageQuanticCollision(((QuanticBossEnemy)enemy)); }
                            else if (bullet is MultiShootBullet) { ((MultiShootBullet)bullet).ManageQuanticCollision(((QuanticBossEnemy)enemy)); }
                        }
                        else if (!enemy.IsGhost) { bullet.ManageCollision(enemy, this.PlayerInstance); }
                    }

                    {
                        // Saw enemies bounce off the screen's collision shapes until Fred has
                        // exploded, and damage the player on contact. The continue skips the
                        // generic contact checks below.
                        if (enemy is SawEnemy && !this._fred_exploded)
                        {
                            // The rebound sound plays only when both velocity components are
                            // non-zero after the bounce.
                            if (enemy.Collision.CollideAgainstBounce(this.PlayerCollision, 0, 1, 1) && enemy.Velocity.X != 0 && enemy.Velocity.Y != 0)
                            {
                                SP_Game.AudioManager.EmitterPosition = new Vector3(enemy.X, 0, enemy.Y);
                                SP_Game.AudioManager.Play3DSound("Boss_07_BoucingDisk_Rebound_01");
                            }
                            if (this.PlayerInstance.IsActive && !this.PlayerInstance.BarrelRolling && this.PlayerInstance.HitCollision.CollideAgainst(enemy.Collision))
                            {
                                if (this.PlayerInstance.GotHit()) { this.GameOver(); }
                            }
                            continue;
                        }
                        // Quantic check
                        if (enemy is QuanticBossEnemy)
                        {
                            // Boss contact is checked only while CanCheckEnemyCollision is on and
                            // the player is active and not barrel-rolling.
                            if (this.CanCheckEnemyCollision && this.PlayerInstance.IsActive && !this.PlayerInstance.BarrelRolling)
                            {
                                if (this.PlayerInstance.HitCollision.CollideAgainst(this.BossEnemy.Collision.Circles[0]))
                                {
                                    if (this.PlayerInstance.Berserk)
                                    {
                                        // In berserk the boss loses 100 life per second of contact
                                        // (frame time times 100) and the player is pushed off it
                                        // with mass 50. The player's GotHit still runs in both
                                        // cases.
                                        this.BossEnemy.HitByPlayerCollision((TimeManager.SecondDifference * 100f));
                                        this.PlayerInstance.HitCollision.CollideAgainstMove(BossEnemy.Collision.Circles[0], 50, enemy.Weight);
                                    }
                                    else { enemy.HitByPlayerCollision(this.PlayerInstance.CollisionFirePower); }
                                    if (this.PlayerInstance.GotHit()) { this.GameOver(); }
                                }
                                for (int j = 0; j < this.BossEnemy.Collision.AxisAlignedRectangles.Count; j++)
                                {
                                    // Shapes parked at X = 1000 are treated as disabled and
                                    // skipped.
                                    if (this.BossEnemy.Collision.AxisAlignedRectangles[j].X != 1000 && this.PlayerInstance.HitCollision.CollideAgainst(this.BossEnemy.Collision.AxisAlignedRectangles[j]))
                                    {
                                        if (this.PlayerInstance.Berserk) { this.PlayerInstance.HitCollision.CollideAgainstMove(BossEnemy.Collision.AxisAlignedRectangles[j], 50, enemy.Weight); }
                                        if (this.PlayerInstance.GotHit()) { this.GameOver(); }
                                    }
                                }
                                // Circle 0 was handled above, so extra boss circles start at index
                                // 1 and only hurt the player.
                                for (int j = 1; j < this.BossEnemy.Collision.Circles.Count; j++)
                                {
                                    if (this.BossEnemy.Collision.Circles[j].X != 1000 && this.PlayerInstance.HitCollision.CollideAgainst(this.BossEnemy.Collision.Circles[j]))
                                    {
                                        if (this.PlayerInstance.GotHit()) { this.GameOver(); }
                                    }
                                }
                            }
                        }
                        else if (enemy is FredBossEnemy || enemy is ExplosionZoneEnemy)
                        {
                            if (this.PlayerInstance.IsActive && !this.PlayerInstance.BarrelRolling)
                            {
                                if (this.PlayerInstance.HitCollision.CollideAgainst(enemy.Collision))
                                {
                                    if (this.PlayerInstance.Berserk)
                                    {
                                        enemy.HitByPlayerCollision((TimeManager.SecondDifference * 100f));
                                        this.PlayerInstance.HitCollision.CollideAgainstMove(enemy.Collision, 50, enemy.Weight);
                                    }
                                    else if (enemy is FredBossEnemy)
                                    {
                                        FredBossEnemy fred = enemy as FredBossEnemy;
                                        // Fred in berserk takes no contact damage from a
                                        // non-berserk player, but the player is still hit.
                                        if (!fred.Berserk)
                                        {
                                            enemy.HitByPlayerCollision(this.PlayerInstance.CollisionFirePower);
                                        }
                                    }
                                    else { enemy.HitByPlayerCollision(this.PlayerInstance.CollisionFirePower); }
                                    if (this.PlayerInstance.GotHit()) { this.GameOver(); }
                                }
                            }
                        }
                        else if (enemy is BigTetromino)
                        {
                            BigTetromino bt = enemy as BigTetromino;
                            // A square hurts the player only when it allows it, the player's
                            // position is inside it and the player is not berserk. The player is
                            // pushed out of every square's collision whether or not it hurts.
                            if (bt.CanHitPlayer)
                            {
                                if (this.PlayerInstance.IsActive && !this.PlayerInstance.BarrelRolling)
                                {
                                    if (bt.IsPlayerIn(this.PlayerInstance.Position) && !this.PlayerInstance.Berserk) { if (this.PlayerInstance.GotHit()) { this.GameOver(); } }
                                }
                            }
                            this.PlayerInstance.PlayerCollision.CollideAgainstMove(bt.Collision, 0, 1);
                        }
                        else if (this.PlayerInstance.IsActive && !this.PlayerInstance.BarrelRolling && this.PlayerInstance.HitCollision.CollideAgainst(enemy.Collision))
                        {
                            if (this.PlayerInstance.Berserk)
                            {
                                if (!enemy.IsGhost)
                                {
                                    // Berserk contact deals BerserkItem.DamagePerSecond scaled by
                                    // frame time. The player is pushed with mass 50 against a
                                    // movable enemy and fully pushed back by a fixed one.
                                    enemy.HitByPlayerCollision((TimeManager.SecondDifference * BerserkItem.DamagePerSecond));
                                    if (enemy.IsMovable) { this.PlayerInstance.HitCollision.CollideAgainstMove(enemy.Collision, 50, enemy.Weight); }
                                    else { this.PlayerInstance.HitCollision.CollideAgainstMove(enemy.Collision, 0, 1); }
                                }
                            }
                            else { if (!enemy.IsGhost) { enemy.HitByPlayerCollision(this.PlayerInstance.CollisionFirePower); } }
                            // Ghost enemies take no contact damage, but still hit the player
                            // unless the immune upgrade is on.
                            if (!enemy.IsGhost || !ImmuneUpgrade.UPGRADE_ON)
                            {
                                if (this.PlayerInstance.GotHit()) { this.GameOver(); }
                            }
                        }
                    }
                }
                // Is Looting?
                else if (enemy.CurrentMode == BaseEnemy.EnemyMode.Loot)
                {
                    // Loot is collected as soon as the player's collision touches it.
                    if (this.PlayerInstance.PlayerCollision.CollideAgainst(enemy.Loot.Collision)) { enemy.Loot.PickedUp(PlayerInstance); }
                    // Attracting
                    if (this.PlayerInstance.PlayerAttractCircle.CollideAgainst(enemy.Loot.Collision) || this._energizer_active)
                    {
                        if (enemy.Loot.XPReward > 0)
                        {
                            // Pull direction is from the player to the loot, negated below. With
                            // AttractXpPower 10 at distance 2, the speed is 10 / 2 = 5, so nearer
                            // loot moves faster. An active energizer uses its fixed attract power
                            // instead.
                            var dir = enemy.Position - this.PlayerInstance.PlayerCollision.Circles[0].Position;
                            var dist = dir.Length();
                            dir.Normalize();
                            // Zero distance skips this enemy before the direction, which Normalize
                            // cannot set, is ever used.
                            if (dist == 0) { continue; }
                            if (this._energizer_active) { enemy.Velocity = -dir * EnergizerItem.AttractPower; }
                            else { enemy.Velocity = -dir * this.PlayerInstance.AttractXpPower / dist; }
                            // Loot that is being pulled skips the ground stop below.
                            continue;
                        }
                    }
                    // Stopping on the ground
                    if (enemy.Z <= 0.7f) { enemy.Velocity = Vector3.Zero; enemy.Acceleration = Vector3.Zero; }
                }
            }
        }

        #endregion

        #region BOB MOVE

        /// <summary>
        /// Moves one column to the right (+6), up to column 7. From index 41 it goes to 47, from 42
        /// and above it stays. The first step from -1 places the player on 31, column 5 row 1.
        /// </summary>
        public void MoveBobRight()
        {
            if (this._bob_index == -1) { this._bob_index = 25+6; return; }
            if (this._bob_index < 42) { this._bob_index += 6; }
        }

        /// <summary>
        /// Moves one column to the left (-6), down to column 2: from 18 it goes to 12, and below 18
        /// it stays. The first step from -1 places the player on 25, column 4 row 1.
        /// </summary>
        public void MoveBobLeft()
        {
            if (this._bob_index == -1) { this._bob_index = 25; return; }
            if (this._bob_index > 17) { this._bob_index -= 6; }
        }

        /// <summary>
        /// Moves one row up (+1) unless already on row 5 (17, 23, 29, 35, 41, 47). Does nothing
        /// before the first left or right step.
        /// </summary>
        public void MoveBobUp()
        {
            if (this._bob_index == -1) { return; }
            if (this._bob_index != 17 &&
                this._bob_index != 23 &&
                this._bob_index != 29 &&
                this._bob_index != 35 &&
                this._bob_index != 41 &&
                this._bob_index != 47)
            { this._bob_index++; }
        }

        /// <summary>
        /// Moves one row down (-1) unless already on row 0 (12, 18, 24, 30, 36, 42). Does nothing
        /// before the first left or right step.
        /// </summary>
        public void MoveBobDown()
        {
            if (this._bob_index == -1) { return; }
            if (this._bob_index != 12 &&
                this._bob_index != 18 &&
                this._bob_index != 24 &&
                this._bob_index != 30 &&
                this._bob_index != 36 &&
                this._bob_index != 42)
            { this._bob_index--; }
        }

        #endregion

        #region CUSTOM UPDATE CAMERA

        /// <summary>
        /// While _intro_timer is not negative, moves the camera from a closer framing to the
        /// clamped play framing as the timer falls. The first frame it goes below 0 also unpauses
        /// the waves and applies the RoomWaves camera limits, which happens once because the next
        /// call returns at the top.
        /// </summary>
        protected sealed override void UpdateIntro()
        {
            #region INTRO
            if (this._intro_timer < 0)
                return;

            this._intro_timer -= TimeManager.SecondDifference;

            if (this._intro_timer < 0)
            {

                #region WAVES START

                WaveManager.Pause = false;

                #endregion

                #region CAMERA SETTINGS

                FlatRedBall.Graphics.Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX;
                FlatRedBall.Graphics.Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX;
                FlatRedBall.Graphics.Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY;
                FlatRedBall.Graphics.Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY;

                #endregion
            }

            // Start framing is the player plus 60% of the offset. With offsets (0, -30, 40) and
            // the player at (0, 0), it is (0, -18, 24).
            Vector3 pos_start = new Vector3(this.PlayerInstance.X, this.PlayerInstance.Y, 0) +
                                new Vector3(this.CameraPositionX, this.CameraPositionY, this.CameraPositionZ) * INTRO_ZOOM;
            // End framing is the full offset clamped to the current bounds. With the initial
            // bounds and the player at (0, 0), Y = -30 is clamped to -31.5 and X is pinned to 0,
            // giving (0, -31.5, 40).
            Vector3 pos_end = new Vector3(Math.Min(Math.Max(_cam_restriction_X_min, this.PlayerInstance.X + this.CameraPositionX), this._cam_restriction_X_max),
                Math.Min(Math.Max(_cam_restriction_Y_min, this.PlayerInstance.Y + this.CameraPositionY), this._cam_restriction_Y_max),
                this.CameraPositionZ);
            // Progress is (1 - timer) / INTRO_TIME, so from a timer of 1 the camera moves from
            // start to end as it runs down. At 0.5 it is halfway; on the final frame the timer is
            // just below 0 and progress is slightly above 1.
            FlatRedBall.Graphics.Renderer.Camera.Position = pos_start + (pos_end - pos_start) * ((1 - (this._intro_timer)) / INTRO_TIME);
            this._last_cam_position = FlatRedBall.Graphics.Renderer.Camera.Position;



            #endregion
        }

        /// <summary>
        /// Places the camera each frame after the intro. It holds still during the intro or when
        /// DontUpdateCamera is set. Otherwise it adds shake while the shake timer runs, then either
        /// fixes a pong view or follows the player, and clamps X and Y to the current bounds.
        /// </summary>
        public sealed override void UpdateCameraPosition()
        {
            if (this._intro_timer > 0 || this.DontUpdateCamera)
            {
                this._cam_position = this._last_cam_position;
                return;
            }
            // SHAKE
            float shakeX = 0, shakeY = 0;
            if (_camera_shake_timer > 0)
            {
                // Gamepad vibration runs at 0.3 on both motors while shaking, if the option allows
                // it. The frame the timer drops below 0, vibration stops and the timer is set back
                // to 0.
                if (GlobalDatas.Instance.OptionsDatas.Vibration) { InputManager.Xbox360GamePads[0].SetVibration(0.3f, 0.3f); }
                _camera_shake_timer -= TimeManager.SecondDifference;
                shakeX = MathHelper.Lerp(-this.CameraShakePower, this.CameraShakePower, (float)FlatRedBallServices.Random.NextDouble());
                shakeY = MathHelper.Lerp(-this.CameraShakePower, this.CameraShakePower, (float)FlatRedBallServices.Random.NextDouble());
            }
            else if (_camera_shake_timer < 0)
            {
                if (GlobalDatas.Instance.OptionsDatas.Vibration) { InputManager.Xbox360GamePads[0].SetVibration(0, 0); }
                _camera_shake_timer = 0;
            }

            // In a ready pong round the camera stays centred at Z 95, clamped into bounds. With
            // the phase-2 Y bounds [-36, -28], Y becomes -28. Shake here is added after clamping.
            if (this.BossEnemy.AI.PongMode && this.BossEnemy.AI.PongReady)
            {
                this._cam_position = Vector3.Zero;
                this._cam_position.Z = 95;
                this._cam_position.X = MathHelper.Clamp(this._cam_position.X, _cam_restriction_X_min, _cam_restriction_X_max) + shakeX;
                this._cam_position.Y = MathHelper.Clamp(this._cam_position.Y, _cam_restriction_Y_min, _cam_restriction_Y_max) + shakeY;
            }
            else
            {
                // In follow mode shake is added before zoom and clamping, so it can be cut off at
                // a bound.
                this._cam_position = new Vector3((this.PlayerInstance.X + this.CameraPositionX) + shakeX, (this.PlayerInstance.Y + this.CameraPositionY) + shakeY,
                    (this.PlayerInstance.Z + this.CameraPositionZ));
                // Zoom scales the whole vector, X and Y included, before the clamp.
                this._cam_position *= this._camera_zoom;
                this._cam_position.X = MathHelper.Clamp(this._cam_position.X, _cam_restriction_X_min, _cam_restriction_X_max);
                this._cam_position.Y = MathHelper.Clamp(this._cam_position.Y, _cam_restriction_Y_min, _cam_restriction_Y_max);
            }
            FlatRedBall.Graphics.Renderer.Camera.Position = this._cam_position;
            this._last_cam_position = FlatRedBall.Graphics.Renderer.Camera.Position;
        }

        /// <summary>
        /// Phase 1: turns on grid-step movement and pins camera X to 0.
        /// </summary>
        public void InitializePhase1()
        {
            this.DiscreditMoves = true;
            this._cam_restriction_X_min = 0; this._cam_restriction_X_max = 0;
        }
        
        /// <summary>
        /// Moves the camera bounds from their start values to their targets over 1 s. Once the
        /// progress reaches 1 it returns true before writing, so the bounds keep the values from
        /// the previous frame.
        /// </summary>
        public bool LerpCameraBoundary()
        {
            // Lerp
            this._camera_boundary_amount += TimeManager.SecondDifference;
            if (this._camera_boundary_amount >= 1) { return true; }
            this._cam_restriction_X_min = MathHelper.Lerp(this._camera_min_start.X, this._camera_min_target.X, this._camera_boundary_amount);
            this._cam_restriction_X_max = MathHelper.Lerp(this._camera_max_start.X, this._camera_max_target.X, this._camera_boundary_amount);
            this._cam_restriction_Y_min = MathHelper.Lerp(this._camera_min_start.Y, this._camera_min_target.Y, this._camera_boundary_amount);
            this._cam_restriction_Y_max = MathHelper.Lerp(this._camera_max_start.Y, this._camera_max_target.Y, this._camera_boundary_amount);
            return false;
        }

        /// <summary>
        /// Phase 2: free movement returns and the current bounds become the start of a 1 s move
        /// toward X [-15, 15], Y [-36, -28]. The 24 wall squares in columns 0, 1, 8 and 9 are
        /// reset, and the player is frozen.
        /// </summary>
        public void InitializePhase2()
        {
            this.DiscreditMoves = false;
            this._camera_boundary_amount = 0;
            this._camera_min_start.X = this._cam_restriction_X_min;
            this._camera_min_start.Y = this._cam_restriction_Y_min;
            this._camera_max_start.X = this._cam_restriction_X_max;
            this._camera_max_start.Y = this._cam_restriction_Y_max;
            this._camera_min_target.X = -15;
            this._camera_min_target.Y = -36f;
            this._camera_max_target.X = 15;
            this._camera_max_target.Y = -28f;
            for (int i = 0; i < MAX_SQUARE; i++)
            {
                if (i < 12 || i > 47)
                    this.BigTetroList[i].ResetWall();
            }
            FreezePlayer();
        }

        /// <summary>
        /// Phase 3: free movement, all squares forced back into view, and fixed bounds X [-12.5,
        /// 12.5], Y [-6, 6]; the player is frozen.
        /// </summary>
        public void InitializePhase3()
        {
            this.DiscreditMoves = false;
            this.AvoidChainKill();
            this._camera_boundary_amount = 0;
            this._cam_restriction_X_min = -12.5f;
            this._cam_restriction_Y_min = -6;
            this._cam_restriction_X_max = 12.5f;
            this._cam_restriction_Y_max = 6;
            FreezePlayer();
        }

        /// <summary>
        /// Phase 4: the player returns to the start and is frozen, the board switches to its final
        /// look, and the camera snaps to the base offset looking at the origin with a narrow Y
        /// range. Every energy pylon is then destroyed.
        /// </summary>
        public void InitialisePhase4()
        {
            SetPlayerAtStartingPos();
            FreezePlayer();
            EnableFinalRenderV1();
            this._cam_restriction_X_min = -15; this._cam_restriction_X_max = 15;
            this._cam_restriction_Y_min = -33.75f; this._cam_restriction_Y_max = -31.5f;
            FlatRedBall.Graphics.Renderer.Camera.Position = new Vector3(this.CameraPositionX, this.CameraPositionY, this.CameraPositionZ);
            FlatRedBall.Graphics.Renderer.Camera.SetLookAtRotationMatrix(new Vector3(0, 0, 0));
            // The up vector is taken from the new look-at rotation so later camera moves keep this
            // orientation.
            FlatRedBall.Graphics.Renderer.Camera.UpVector = FlatRedBall.Graphics.Renderer.Camera.RotationMatrix.Up;
            #region DESTROY PYLON

            for (int i = 0; i < this.DestructibleObjectInstances.Count; i++)
            {
                if (this.DestructibleObjectInstances[i] != null && this.DestructibleObjectInstances[i] != null && this.DestructibleObjectInstances[i].ModelName.Equals("Energy_Pylon"))
                {
                    this.DestructibleObjectInstances[i].Destroy();
                }
            }

            #endregion
        }

        /// <summary>
        /// Final phase: wide bounds, player at the start, and all 60 squares visible, restored, lit
        /// and untouchable.
        /// </summary>
        public void InitializeFinalPhase()
        {
            this._cam_restriction_X_min = -15; this._cam_restriction_X_max = 15;
            this._cam_restriction_Y_min = -36f; this._cam_restriction_Y_max = -28f;
            SetPlayerAtStartingPos();
            for (int i = 0; i < MAX_SQUARE; i++)
            {
                this.BigTetroList[i].Model.Visible = true;
                this.BigTetroList[i].Restore();
                this.BigTetroList[i].EnableLightTexture();
                this.BigTetroList[i].CanBeTouch = false;
            }
        }

        /// <summary>
        /// Prepares a 1 s bounds move from the current bounds toward X [-15, 15], Y [-36, -28],
        /// driven by LerpCameraBoundary, and marks Fred ready. It requires InitializeFredMode
        /// first, because Fred is created there.
        /// </summary>
        public void InitFredPhase()
        {
            this._camera_boundary_amount = 0;
            this._camera_min_start.X = this._cam_restriction_X_min;
            this._camera_min_start.Y = this._cam_restriction_Y_min;
            this._camera_max_start.X = this._cam_restriction_X_max;
            this._camera_max_start.Y = this._cam_restriction_Y_max;
            this._camera_min_target.X = -15;
            this._camera_min_target.Y = -36f;
            this._camera_max_target.X = 15;
            this._camera_max_target.Y = -28f;

            this._fred_boss_enemy.Ready = true;
        }

        /// <summary>
        /// Counts how many of the 24 wall squares are no longer walls. True only when all 24 are.
        /// </summary>
        public bool IsPhase2Ready()
        {
            int nb = 0;
            for (int i = 0; i < MAX_SQUARE; i++)
            {
                if (i < 12 || i > 47)
                {
                    if (!this.BigTetroList[i].IsWall) { nb++; }
                }
            }

            return nb == 24;
        }

        #endregion

        #region INPUT

        /// <summary>
        /// Keyboard and mouse input. With free movement, WASD-style movement and a mouse-aimed
        /// turret. In grid mode, pushed directions step the player one square and slide it there
        /// over 0.4 s. The turret then snaps to one of four directions from the mouse angle and the
        /// bolt is redrawn.
        /// </summary>
        public sealed override void HandleKeyboardInput()
        {
            // Cursor data
            if (!this._cursor_visible)
            {
                // The cursor data is turned on once, the first time this handler runs.
                this.PlayerInstance.SetCursorDataVisible(true);
                this._cursor_visible = true;
            }

            if (!this.DiscreditMoves)
            {
                this.UpdateKeyboardMovement(this.PlayerInstance.Velocity);
                // TURRET
                Ray ray = SP_Game.CustomInputManager.MouseCursor.CalculateCursorRay(FlatRedBall.Graphics.Renderer.Camera.Projection, FlatRedBall.Graphics.Renderer.Camera.View);
                // The aim point is where the mouse ray meets the floor plane, so the turret angle
                // is measured on the board.
                Vector3 target_pos = SPG_MathUtils.GetRayPlaneIntersectionPoint(ray, RoomFloor);
                float tarX = target_pos.X - this.PlayerInstance.Position.X;
                float tarY = target_pos.Y - this.PlayerInstance.Position.Y;
                float rotation = (float)Math.Atan2(tarY, tarX);
                this.PlayerInstance.TurretRotation = rotation;
                this.PlayerInstance.TurretSight.Position = target_pos;
                this.PlayerInstance.TurretSight.Position.Z = 0.75f;
                this.PlayerInstance.UpdateCursorData();
                this.PlayerInstance.IsShooting = SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Fire);
                return;
            }

            if (this._can_bob_move)
            {
                // A new step can start only once the previous slide is done. If the pressed
                // direction leaves the index unchanged, or no key is pushed, movement is allowed
                // again at once.
                this._last_bob_index = this._bob_index;
                this._can_bob_move = false;
                // RotationZ faces the ship along the step: -π/2 for right, -3π/2 for left, 0 for
                // up and -π for down.
                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Right)) { this.MoveBobRight(); this.PlayerInstance.RotationZ = -1.5707963705062866f; }
                else if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Left)) { this.MoveBobLeft(); this.PlayerInstance.RotationZ = -1.5707963705062866f * 3; }
                else if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Up)) { this.MoveBobUp(); this.PlayerInstance.RotationZ = 0f; }
                else if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Down)) { this.MoveBobDown(); this.PlayerInstance.RotationZ = -3.1415927410125732f; }

                if (this._bob_index == -1 || this._bob_index == this._last_bob_index) { this._can_bob_move = true; }
                else
                {
                    this._last_bob_pos.X = this.PlayerInstance.Position.X;
                    this._last_bob_pos.Y = this.PlayerInstance.Position.Y;
                }
            }

            if (!this._can_bob_move)
            {
                this._bob_move_timer += TimeManager.SecondDifference;
                // Slides from the recorded start toward the target square's centre. After 0.2 s of
                // 0.4 s the player is halfway.
                if (this._bob_move_timer / MOVE_WAITING_DURATION_KEYBOARD <= 1)
                {
                    this.PlayerInstance.Position.X = MathHelper.Lerp(this._last_bob_pos.X, BigTetroList[this._bob_index].Position.X, this._bob_move_timer / MOVE_WAITING_DURATION_KEYBOARD);
                    this.PlayerInstance.Position.Y = MathHelper.Lerp(this._last_bob_pos.Y, BigTetroList[this._bob_index].Position.Y, this._bob_move_timer / MOVE_WAITING_DURATION_KEYBOARD);
                }
                // The slide ends exactly at 0.4 s. The last interpolated frame may stop just short
                // of the square, since the position is not set again once the ratio passes 1.
                if (this._bob_move_timer >= MOVE_WAITING_DURATION_KEYBOARD) { this._can_bob_move = true; this._bob_move_timer = 0; }
            }

            // TURRET
            Ray ray_1 = SP_Game.CustomInputManager.MouseCursor.CalculateCursorRay(FlatRedBall.Graphics.Renderer.Camera.Projection, FlatRedBall.Graphics.Renderer.Camera.View);
            Vector3 target_pos_1 = SPG_MathUtils.GetRayPlaneIntersectionPoint(ray_1, RoomFloor);
            float tarX_1 = target_pos_1.X - this.PlayerInstance.Position.X;
            float tarY_1 = target_pos_1.Y - this.PlayerInstance.Position.Y;
            float rotation_1 = (float)Math.Atan2(tarY_1, tarX_1);
            if (this.PlayerInstance.ShipModel.CurrentSPGModel != null)
            {
                this.PlayerInstance.Bolt.StartX = this.PlayerInstance.X;
                this.PlayerInstance.Bolt.StartY = this.PlayerInstance.Y;
                Vector2 forward = Vector2.Zero;
                var t = this.PlayerInstance.TurretTransform;
                forward = new Vector2(t.Forward.X, this.PlayerInstance.TurretTransform.Forward.Y);
                forward.Normalize();
                // The bolt runs 80 units from the ship opposite the turret's forward vector in X
                // and Y.
                this.PlayerInstance.Bolt.End = this.PlayerInstance.Bolt.Start - BOLT_LENTGH * forward;
                this.PlayerInstance.Bolt.Update();

                // Mouse angles within ±30° of a direction snap to right (0), left (π), up (π/2) or
                // down (-π/2). Angles in the gaps between sectors leave the turret as it was.
                if (rotation_1 < 1f * (Math.PI / 6) && rotation_1 > -1f * (Math.PI / 6)) { this.PlayerInstance.TurretRotation = 0; }
                else if (rotation_1 < -5 * (Math.PI / 6) || rotation_1 > 5f * (Math.PI / 6)) { this.PlayerInstance.TurretRotation = 3.1415927410125732f * 1; }
                else if (rotation_1 < 4f * (Math.PI / 6) && rotation_1 > 2 * (Math.PI / 6)) { this.PlayerInstance.TurretRotation = 1.5707963705062866f * 1; }
                else if (rotation_1 < -2 * (Math.PI / 6) && rotation_1 > -4f * (Math.PI / 6)) { this.PlayerInstance.TurretRotation = -1.5707963705062866f; }
            }
            this.PlayerInstance.IsShooting = SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Fire);
            this.PlayerInstance.TurretSight.Position = target_pos_1;
            this.PlayerInstance.TurretSight.Position.Z = 0.75f;
        }


        /// <summary>
        /// Gamepad input, with the same two modes as the keyboard handler. Free mode drives
        /// acceleration from the left stick and aims with the right. Grid mode turns a left-stick
        /// push into one step with a 0.5 s slide, and snaps the turret to four directions from the
        /// right stick. Shooting follows the right stick's magnitude.
        /// </summary>
        public sealed override void HandleInput()
        {
            #region DISCREDIT PLAYER MOVES
            if (!this.DiscreditMoves)
            {
                // MOVE
                if (SP_Game.CustomInputManager.LeftStickMagnitude() > this.PlayerInstance.MovementDeadZone)
                {
                    float speed = this.PlayerInstance.CurrentMovementSpeed;
                    float inertia = this.PlayerInstance.CurrentInertia;
                    // Acceleration is the stick position times the current speed; inertia becomes
                    // the drag.
                    this.PlayerInstance.XAcceleration = SP_Game.CustomInputManager.LeftStickPosition().X * speed;
                    this.PlayerInstance.YAcceleration = SP_Game.CustomInputManager.LeftStickPosition().Y * speed;
                    this.PlayerInstance.Drag = inertia;

                    // ROTATION
                    this.PlayerInstance.RotationZ = SP_Game.CustomInputManager.LeftStickAngle() - (float)(Math.PI / 2);
                }
                else { this.PlayerInstance.Acceleration = -5 * this.PlayerInstance.Velocity; }

                // TURRET
                if (SP_Game.CustomInputManager.RightStickMagnitude() > 0 && this.PlayerInstance.ShipModel.CurrentSPGModel != null)
                {
                    this.PlayerInstance.TurretRotation = SP_Game.CustomInputManager.RightStickAngle();
                }

                // The ship fires whenever the right stick passes the shoot dead zone, so aiming
                // past it also shoots.
                this.PlayerInstance.IsShooting = SP_Game.CustomInputManager.RightStickMagnitude() > this.PlayerInstance.ShootDeadZone;
                return;
            }

            #endregion

            #region Bob

            float left_stick_mag = SP_Game.CustomInputManager.LeftStickMagnitude();
            if (left_stick_mag > this.PlayerInstance.MovementDeadZone && this._can_bob_move)
            {
                this._last_bob_index = this._bob_index;
                this._can_bob_move = false;
                float left_stick_angle = SP_Game.CustomInputManager.LeftStickAngle();
                // Left-stick sectors of ±30° around right, left, up and down choose the step. A
                // stick at 45° falls between sectors, so no step happens and movement is
                // re-enabled.
                if (left_stick_angle < 1f * (Math.PI / 6) && left_stick_angle > -1f * (Math.PI / 6))     { this.MoveBobRight(); this.PlayerInstance.RotationZ = -1.5707963705062866f; }
                else if (left_stick_angle < -5 * (Math.PI / 6) || left_stick_angle > 5f * (Math.PI / 6)) { this.MoveBobLeft(); this.PlayerInstance.RotationZ = -1.5707963705062866f * 3; }
                else if (left_stick_angle < 4f * (Math.PI / 6) && left_stick_angle > 2 * (Math.PI / 6))  { this.MoveBobUp(); this.PlayerInstance.RotationZ = 0f; }
                else if (left_stick_angle < -2 * (Math.PI / 6) && left_stick_angle > -4f * (Math.PI / 6))    { this.MoveBobDown(); this.PlayerInstance.RotationZ = -3.1415927410125732f; }                   

                if (this._bob_index == -1 || this._bob_index == this._last_bob_index) { this._can_bob_move = true; }
                else
                {
                    this._last_bob_pos.X = this.PlayerInstance.Position.X;
                    this._last_bob_pos.Y = this.PlayerInstance.Position.Y;
                }
            }

            if (!this._can_bob_move)
            {
                this._bob_move_timer += TimeManager.SecondDifference;
                if (this._bob_move_timer / MOVE_WAITING_DURATION <= 1)
                {
                    // After 0.25 s of a 0.5 s slide the player is halfway between the start and
                    // the target square.
                    this.PlayerInstance.Position.X = MathHelper.Lerp(this._last_bob_pos.X, BigTetroList[this._bob_index].Position.X, this._bob_move_timer / MOVE_WAITING_DURATION);
                    this.PlayerInstance.Position.Y = MathHelper.Lerp(this._last_bob_pos.Y, BigTetroList[this._bob_index].Position.Y, this._bob_move_timer / MOVE_WAITING_DURATION);
                }
                if (this._bob_move_timer >= MOVE_WAITING_DURATION) { this._can_bob_move = true; this._bob_move_timer = 0; }
            }

            #endregion

            // TURRET
            float right_stick_mag = SP_Game.CustomInputManager.RightStickMagnitude();
            if (right_stick_mag > 0 && this.PlayerInstance.ShipModel.CurrentSPGModel != null)
            {
                float right_stick_angle = SP_Game.CustomInputManager.RightStickAngle();

                if (right_stick_angle < 1f * (Math.PI / 6) && right_stick_angle > -1f * (Math.PI / 6)) { this.PlayerInstance.TurretRotation = 0; }
                else if (right_stick_angle < -5 * (Math.PI / 6) || right_stick_angle > 5f * (Math.PI / 6)) { this.PlayerInstance.TurretRotation = 3.1415927410125732f * 1; }
                else if (right_stick_angle < 4f * (Math.PI / 6) && right_stick_angle > 2 * (Math.PI / 6)) { this.PlayerInstance.TurretRotation = 1.5707963705062866f * 1; }
                else if (right_stick_angle < -2 * (Math.PI / 6) && right_stick_angle > -4f * (Math.PI / 6)) { this.PlayerInstance.TurretRotation = -1.5707963705062866f; }
            }

            this.PlayerInstance.IsShooting = right_stick_mag > this.PlayerInstance.ShootDeadZone;
        }
        #endregion

        #region DESTROY BIG TETROMINO

        /// <summary>
        /// Hands board teardown to the agent.
        /// </summary>
        public void DestroyBigTetromino()
        {
            this.BigTetroAgent.Destroy();
        }

        #endregion

        #region FINAL PHASE

        #region INITIALIZATION

        /// <summary>
        /// Starts the second boss. It marks phase 1 finished, creates Fred hidden and almost
        /// zero-sized at the origin, switches the board to its final texture and unpauses the
        /// screen. It also hides the exit gate again and clears _done so the gate can pulse once
        /// more. Fred stays not ready until InitFredPhase.
        /// </summary>
        public void InitializeFredMode()
        {
            this._finish_boss_phase_1 = true;
            this._fred_boss_enemy = new FredBossEnemy(this.ContentManagerName);
            this._fred_boss_enemy.AI.Target = this.PlayerInstance;
            this._fred_boss_enemy.Position = new Vector3(0, 0, 0);
            this._fred_boss_enemy.Model.SetScale(new Vector3(0.01f));
            this._fred_boss_enemy.Model.Visible = false;
            this.Enemies.Add(this._fred_boss_enemy);
            EnableFinalRenderV2();
            UnpauseThisScreen();
            // Shifts the wave texture by one U unit, which with its 0.5 U scale changes the part
            // shown for the second boss.
            _effect_batch.CurrentSPGModel.TextureTranslate(new Vector2(1, 0));
            _done = false;
            this.ExitGate.IsActive = false;
            this.ExitGate.Model.Visible = false;
            this.ExitGate.ExitArrow.Visible = false;
            this._fred_boss_enemy.Ready = false;


            if (this._matrix != null) { this._matrix.Stop(); }
        }

        public void PrepareLerpAllTetromino()
        {
        }

        public void LerpAllTetromino()
        {
        }

        public bool RotateAllBigTetromino() { return false; }

        #endregion

        #region TRAP
 
        /// <summary>
        /// Traps the four diagonals from the boss square. Steps: -7 is one column back and one row
        /// down, +5 one column on and one row down, +7 one column on and one row up, -5 one column
        /// back and one row up. A walk is skipped if the boss is on the row it would cross. Each
        /// walk is a do-while, so its first step is always trapped, and it ends at column 2, column
        /// 7 or the edge row. From 26: 19, 12 / 31, 36 / 33, 40, 47 / 21, 16.
        /// </summary>
        public void PrepareBishopTrap()
        {
            int index = this.BossEnemy.AI.AI_Index;
            // up left
            if (index == 12 || index == 18 || index == 24 || index == 30 || index == 36 || index == 42) { }
            else { do { index -= 7; this.BigTetroList[index].SetTrap(); } while (index > 17 && index != 18 && index != 24 && index != 30 && index != 36 && index < 42); }
            // up right
            index = this.BossEnemy.AI.AI_Index;
            if (index == 12 || index == 18 || index == 24 || index == 30 || index == 36 || index == 42) { }
            else { do { index += 5; this.BigTetroList[index].SetTrap(); } while (index > 17 && index != 18 && index != 24 && index != 30 && index != 36 && index < 42); }
            // down left
            index = this.BossEnemy.AI.AI_Index;
            if (index == 17 || index == 23 || index == 29 || index == 35 || index == 41 || index == 47) { }
            else { do { index += 7; this.BigTetroList[index].SetTrap(); } while (index > 17 && index != 23 && index != 29 && index != 35 && index != 41 && index < 42); }
            // down right
            index = this.BossEnemy.AI.AI_Index;
            if (index == 17 || index == 23 || index == 29 || index == 35 || index == 41 || index == 47) { }
            else { do { index -= 5; this.BigTetroList[index].SetTrap(); } while (index > 17 && index != 23 && index != 29 && index != 35 && index != 41 && index < 42); }
        }

        /// <summary>
        /// Traps the boss's row and column to the board edges: +1 and -1 walk rows until row 5 or
        /// row 0, +6 and -6 walk columns until column 7 or column 2. The vertical-edge walks are
        /// guarded, but the column walks are do-whiles that always take one step. From 26: 27, 28,
        /// 29 / 25, 24 / 32, 38, 44 / 20, 14.
        /// </summary>
        public void PrepareRookTrap()
        {
            int index = this.BossEnemy.AI.AI_Index;
            // Left
            if (index == 17 || index == 23 || index == 29 || index == 35 || index == 41 || index == 47) { }
            else { do { index++; this.BigTetroList[index].SetTrap(); } while (index != 17 && index != 23 && index != 29 && index != 35 && index != 41 && index != 47); }
            // Right
            index = this.BossEnemy.AI.AI_Index;
            if (index == 12 || index == 18 || index == 24 || index == 30 || index == 36 || index == 42) { }
            else { do { index--; this.BigTetroList[index].SetTrap(); } while (index != 12 && index != 18 && index != 24 && index != 30 && index != 36 && index != 42); }
            // Down
            index = this.BossEnemy.AI.AI_Index;
            do { index += 6; this.BigTetroList[index].SetTrap(); } while (index < 42);
            // UP
            index = this.BossEnemy.AI.AI_Index;
            do { index -= 6; this.BigTetroList[index].SetTrap(); } while (index > 17);
        }

        /// <summary>
        /// Combines both walks, so all eight lines from the boss square are trapped.
        /// </summary>
        public void PrepareQueenTrap()
        {
            this.PrepareBishopTrap();
            this.PrepareRookTrap();
        }

        /// <summary>
        /// Splits the 6 by 6 area into 2 by 2 blocks. Set A is the four corner blocks plus the
        /// centre block (20 squares); set B is the four edge-middle blocks (16 squares). Whichever
        /// set holds the boss's square, the other set is trapped, so the boss's own block is always
        /// safe.
        /// </summary>
        public void PrepareSmallSquareTrap()
        {
            int index = this.BossEnemy.AI.AI_Index;
            if (index == 12 ||
                index == 13 ||
                index == 18 ||
                index == 19 ||
                index == 16 ||
                index == 17 ||
                index == 22 ||
                index == 23 ||
                index == 26 ||
                index == 27 ||
                index == 32 ||
                index == 33 ||
                index == 36 ||
                index == 37 ||
                index == 42 ||
                index == 43 ||
                index == 40 ||
                index == 41 ||
                index == 46 ||
                index == 47)
            {
                this.BigTetroList[14].SetTrap();
                this.BigTetroList[15].SetTrap();
                this.BigTetroList[20].SetTrap();
                this.BigTetroList[21].SetTrap();
                this.BigTetroList[24].SetTrap();
                this.BigTetroList[25].SetTrap();
                this.BigTetroList[30].SetTrap();
                this.BigTetroList[31].SetTrap();
                this.BigTetroList[28].SetTrap();
                this.BigTetroList[29].SetTrap();
                this.BigTetroList[34].SetTrap();
                this.BigTetroList[35].SetTrap();
                this.BigTetroList[38].SetTrap();
                this.BigTetroList[39].SetTrap();
                this.BigTetroList[44].SetTrap();
                this.BigTetroList[45].SetTrap();
            }
            else
            {
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[19].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[17].SetTrap();
                this.BigTetroList[22].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[26].SetTrap();
                this.BigTetroList[27].SetTrap();
                this.BigTetroList[32].SetTrap();
                this.BigTetroList[33].SetTrap();
                this.BigTetroList[36].SetTrap();
                this.BigTetroList[37].SetTrap();
                this.BigTetroList[42].SetTrap();
                this.BigTetroList[43].SetTrap();
                this.BigTetroList[40].SetTrap();
                this.BigTetroList[41].SetTrap();
                this.BigTetroList[46].SetTrap();
                this.BigTetroList[47].SetTrap();
            }
        }

        /// <summary>
        /// Splits the 6 by 6 area into four 3 by 3 quadrants. If the boss is in the lower-left
        /// (columns 2 to 4, rows 0 to 2) or upper-right quadrant, the other two are trapped, and
        /// the reverse otherwise.
        /// </summary>
        public void PrepareBigSquareTrap()
        {
            int index = this.BossEnemy.AI.AI_Index;
            if (index == 12 ||
                index == 13 ||
                index == 14 ||
                index == 18 ||
                index == 19 ||
                index == 20 ||
                index == 24 ||
                index == 25 ||
                index == 26 ||
                index == 33 ||
                index == 34 ||
                index == 35 ||
                index == 39 ||
                index == 40 ||
                index == 41 ||
                index == 45 ||
                index == 46 ||
                index == 47)
            {
                this.BigTetroList[15].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[17].SetTrap();
                this.BigTetroList[21].SetTrap();
                this.BigTetroList[22].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[29].SetTrap();
                this.BigTetroList[28].SetTrap();
                this.BigTetroList[27].SetTrap();
                this.BigTetroList[30].SetTrap();
                this.BigTetroList[31].SetTrap();
                this.BigTetroList[32].SetTrap();
                this.BigTetroList[36].SetTrap();
                this.BigTetroList[37].SetTrap();
                this.BigTetroList[38].SetTrap();
                this.BigTetroList[42].SetTrap();
                this.BigTetroList[43].SetTrap();
                this.BigTetroList[44].SetTrap();
            }
            else
            {
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[14].SetTrap();
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[19].SetTrap();
                this.BigTetroList[20].SetTrap();
                this.BigTetroList[24].SetTrap();
                this.BigTetroList[25].SetTrap();
                this.BigTetroList[26].SetTrap();
                this.BigTetroList[33].SetTrap();
                this.BigTetroList[34].SetTrap();
                this.BigTetroList[35].SetTrap();
                this.BigTetroList[39].SetTrap();
                this.BigTetroList[40].SetTrap();
                this.BigTetroList[41].SetTrap();
                this.BigTetroList[45].SetTrap();
                this.BigTetroList[46].SetTrap();
                this.BigTetroList[47].SetTrap();
            }
        }

        /// <summary>
        /// Checkerboard over indices 12 to 47. The listed boss squares are those where column + row
        /// is even; for example 19 is column 3, row 1. A boss on an even square traps all odd
        /// squares, and a boss on an odd square traps all even ones, so the boss never stands on a
        /// trapped square.
        /// </summary>
        public void PrepareCheckerboardTrap()
        {
            if (this.BossEnemy.AI.AI_Index == 12 ||
                this.BossEnemy.AI.AI_Index == 14 ||
                this.BossEnemy.AI.AI_Index == 16 ||
                this.BossEnemy.AI.AI_Index == 19 ||
                this.BossEnemy.AI.AI_Index == 21 ||
                this.BossEnemy.AI.AI_Index == 23 ||
                this.BossEnemy.AI.AI_Index == 24 ||
                this.BossEnemy.AI.AI_Index == 26 ||
                this.BossEnemy.AI.AI_Index == 28 ||
                this.BossEnemy.AI.AI_Index == 31 ||
                this.BossEnemy.AI.AI_Index == 33 ||
                this.BossEnemy.AI.AI_Index == 35 ||
                this.BossEnemy.AI.AI_Index == 36 ||
                this.BossEnemy.AI.AI_Index == 38 ||
                this.BossEnemy.AI.AI_Index == 40 ||
                this.BossEnemy.AI.AI_Index == 43 ||
                this.BossEnemy.AI.AI_Index == 45 ||
                this.BossEnemy.AI.AI_Index == 47)
            {
                for (int i = 12; i < 48; i++)
                {
                    if (i == 13 ||
                        i == 15 ||
                        i == 17 ||
                        i == 18 ||
                        i == 20 ||
                        i == 22 ||
                        i == 25 ||
                        i == 27 ||
                        i == 29 ||
                        i == 30 ||
                        i == 32 ||
                        i == 34 ||
                        i == 37 ||
                        i == 39 ||
                        i == 41 ||
                        i == 42 ||
                        i == 44 ||
                        i == 46)
                        this.BigTetroList[i].SetTrap();
                }
            }
            else
            {
                for (int i = 12; i < 48; i++)
                {
                    if (i == 12 ||
                        i == 14 ||
                        i == 16 ||
                        i == 19 ||
                        i == 21 ||
                        i == 23 ||
                        i == 24 ||
                        i == 26 ||
                        i == 28 ||
                        i == 31 ||
                        i == 33 ||
                        i == 35 ||
                        i == 36 ||
                        i == 38 ||
                        i == 40 ||
                        i == 43 ||
                        i == 45 ||
                        i == 47)
                        this.BigTetroList[i].SetTrap();
                }
            }
        }

        /// <summary>
        /// Traps a fixed set of 22 squares, regardless of where the boss is.
        /// </summary>
        public void PrepareTetroTrap()
        {
            this.BigTetroList[12].SetTrap();
            this.BigTetroList[13].SetTrap();
            this.BigTetroList[15].SetTrap();
            this.BigTetroList[18].SetTrap();
            this.BigTetroList[20].SetTrap();
            this.BigTetroList[21].SetTrap();
            this.BigTetroList[24].SetTrap();
            this.BigTetroList[26].SetTrap();
            this.BigTetroList[27].SetTrap();
            this.BigTetroList[28].SetTrap();
            this.BigTetroList[29].SetTrap();
            this.BigTetroList[30].SetTrap();
            this.BigTetroList[32].SetTrap();
            this.BigTetroList[33].SetTrap();
            this.BigTetroList[34].SetTrap();
            this.BigTetroList[35].SetTrap();
            this.BigTetroList[36].SetTrap();
            this.BigTetroList[38].SetTrap();
            this.BigTetroList[39].SetTrap();
            this.BigTetroList[42].SetTrap();
            this.BigTetroList[43].SetTrap();
            this.BigTetroList[45].SetTrap();
        }

        /// <summary>
        /// Plays the shake sound and traps the up to eight squares next to the boss. Neighbours in
        /// the next column are skipped when the boss is in column 7, those in the previous column
        /// in column 2, and up or down neighbours on the top or bottom row. Returns true when the
        /// boss is on the ring of 12 squares around the central 2 by 2 (columns 3 to 6, rows 1 to
        /// 4), which KingTrap2 to 4 handle.
        /// </summary>
        public bool PrepareKingTrap()
        {
            SP_Game.AudioManager.PlaySound("Boss06_Ground_Shake_01");

            int index = this.BossEnemy.AI.AI_Index;
            // KNIGHT
            if(index < 42)
            {
                // From 26 (column 4, row 2) this traps 32, 33, 31, then 27 and 25, then 20, 21,
                // 19.
                this.BigTetroList[index + 6].SetTrap();
                if (index != 17 && index != 23 && index != 29 && index != 35 && index != 41 && index != 47)
                    this.BigTetroList[index + 7].SetTrap();
                if (index != 12 && index != 18 && index != 24 && index != 30 && index != 36 && index != 42)
                    this.BigTetroList[index + 5].SetTrap();
            }
            if (index != 17 && index != 23 && index != 29 && index != 35 && index != 41 && index != 47) { this.BigTetroList[index + 1].SetTrap(); }
            if (index != 12 && index != 18 && index != 24 && index != 30 && index != 36 && index != 42) { this.BigTetroList[index - 1].SetTrap(); }
            if (index > 17)
            {
                this.BigTetroList[index - 6].SetTrap();
                if (index != 17 && index != 23 && index != 29 && index != 35 && index != 41 && index != 47)
                    this.BigTetroList[index - 5].SetTrap();
                if (index != 12 && index != 18 && index != 24 && index != 30 && index != 36 && index != 42)
                    this.BigTetroList[index - 7].SetTrap();
            }

            // From 26 the result is false, since 26 is in the central block and not on the ring.
            return (this.BossEnemy.AI.AI_Index == 19 ||
                    this.BossEnemy.AI.AI_Index == 20 ||
                    this.BossEnemy.AI.AI_Index == 21 ||
                    this.BossEnemy.AI.AI_Index == 22 ||
                    this.BossEnemy.AI.AI_Index == 28 ||
                    this.BossEnemy.AI.AI_Index == 34 ||
                    this.BossEnemy.AI.AI_Index == 40 ||
                    this.BossEnemy.AI.AI_Index == 39 ||
                    this.BossEnemy.AI.AI_Index == 38 ||
                    this.BossEnemy.AI.AI_Index == 37 ||
                    this.BossEnemy.AI.AI_Index == 31 ||
                    this.BossEnemy.AI.AI_Index == 25);
        }

        /// <summary>
        /// Second ring for the ring positions: traps the board lines two columns or rows away from
        /// the boss where they fit inside columns 2 to 7 and rows 0 to 5. Boss squares not on the
        /// ring trap nothing but still play the sound.
        /// </summary>
        public void PrepareKingTrap2()
        {
            SP_Game.AudioManager.PlaySound("Boss06_Ground_Shake_01");

            // Boss on 19 (column 3, row 1): column 5 rows 0 to 3 (30 to 33) and row 3 across
            // columns 2 to 4 (15, 21, 27).
            if (this.BossEnemy.AI.AI_Index == 19)
            {
                this.BigTetroList[30].SetTrap();
                this.BigTetroList[31].SetTrap();
                this.BigTetroList[32].SetTrap();
                this.BigTetroList[33].SetTrap();
                this.BigTetroList[15].SetTrap();
                this.BigTetroList[21].SetTrap();
                this.BigTetroList[27].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 20)
            {
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[24].SetTrap();
                this.BigTetroList[30].SetTrap();
                this.BigTetroList[31].SetTrap();
                this.BigTetroList[32].SetTrap();
                this.BigTetroList[33].SetTrap();
                this.BigTetroList[34].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[22].SetTrap();
                this.BigTetroList[28].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 21)
            {
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[19].SetTrap();
                this.BigTetroList[25].SetTrap();
                this.BigTetroList[31].SetTrap();
                this.BigTetroList[32].SetTrap();
                this.BigTetroList[33].SetTrap();
                this.BigTetroList[34].SetTrap();
                this.BigTetroList[35].SetTrap();
                this.BigTetroList[17].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[29].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 22)
            {
                this.BigTetroList[14].SetTrap();
                this.BigTetroList[20].SetTrap();
                this.BigTetroList[26].SetTrap();
                this.BigTetroList[32].SetTrap();
                this.BigTetroList[33].SetTrap();
                this.BigTetroList[34].SetTrap();
                this.BigTetroList[35].SetTrap();
                this.BigTetroList[25].SetTrap();
                this.BigTetroList[31].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 25)
            {
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[14].SetTrap();
                this.BigTetroList[15].SetTrap();
                this.BigTetroList[21].SetTrap();
                this.BigTetroList[27].SetTrap();
                this.BigTetroList[33].SetTrap();
                this.BigTetroList[36].SetTrap();
                this.BigTetroList[37].SetTrap();
                this.BigTetroList[38].SetTrap();
                this.BigTetroList[39].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 26)
            {
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[14].SetTrap();
                this.BigTetroList[15].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[22].SetTrap();
                this.BigTetroList[28].SetTrap();
                this.BigTetroList[34].SetTrap();
                this.BigTetroList[40].SetTrap();
                this.BigTetroList[36].SetTrap();
                this.BigTetroList[37].SetTrap();
                this.BigTetroList[38].SetTrap();
                this.BigTetroList[39].SetTrap();
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[24].SetTrap();
                this.BigTetroList[30].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 27)
            {
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[14].SetTrap();
                this.BigTetroList[15].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[17].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[29].SetTrap();
                this.BigTetroList[35].SetTrap();
                this.BigTetroList[41].SetTrap();
                this.BigTetroList[37].SetTrap();
                this.BigTetroList[38].SetTrap();
                this.BigTetroList[39].SetTrap();
                this.BigTetroList[40].SetTrap();
                this.BigTetroList[19].SetTrap();
                this.BigTetroList[25].SetTrap();
                this.BigTetroList[31].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 28)
            {
                this.BigTetroList[14].SetTrap();
                this.BigTetroList[15].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[17].SetTrap();
                this.BigTetroList[20].SetTrap();
                this.BigTetroList[26].SetTrap();
                this.BigTetroList[32].SetTrap();
                this.BigTetroList[38].SetTrap();
                this.BigTetroList[39].SetTrap();
                this.BigTetroList[40].SetTrap();
                this.BigTetroList[41].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 31)
            {
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[19].SetTrap();
                this.BigTetroList[20].SetTrap();
                this.BigTetroList[21].SetTrap();
                this.BigTetroList[27].SetTrap();
                this.BigTetroList[33].SetTrap();
                this.BigTetroList[39].SetTrap();
                this.BigTetroList[45].SetTrap();
                this.BigTetroList[42].SetTrap();
                this.BigTetroList[43].SetTrap();
                this.BigTetroList[44].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 32)
            {
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[19].SetTrap();
                this.BigTetroList[20].SetTrap();
                this.BigTetroList[21].SetTrap();
                this.BigTetroList[22].SetTrap();
                this.BigTetroList[28].SetTrap();
                this.BigTetroList[34].SetTrap();
                this.BigTetroList[40].SetTrap();
                this.BigTetroList[46].SetTrap();
                this.BigTetroList[42].SetTrap();
                this.BigTetroList[43].SetTrap();
                this.BigTetroList[44].SetTrap();
                this.BigTetroList[45].SetTrap();
                this.BigTetroList[24].SetTrap();
                this.BigTetroList[30].SetTrap();
                this.BigTetroList[36].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 33)
            {
                this.BigTetroList[19].SetTrap();
                this.BigTetroList[20].SetTrap();
                this.BigTetroList[21].SetTrap();
                this.BigTetroList[22].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[29].SetTrap();
                this.BigTetroList[35].SetTrap();
                this.BigTetroList[41].SetTrap();
                this.BigTetroList[47].SetTrap();
                this.BigTetroList[43].SetTrap();
                this.BigTetroList[44].SetTrap();
                this.BigTetroList[45].SetTrap();
                this.BigTetroList[46].SetTrap();
                this.BigTetroList[25].SetTrap();
                this.BigTetroList[31].SetTrap();
                this.BigTetroList[37].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 34)
            {
                this.BigTetroList[20].SetTrap();
                this.BigTetroList[21].SetTrap();
                this.BigTetroList[22].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[44].SetTrap();
                this.BigTetroList[45].SetTrap();
                this.BigTetroList[46].SetTrap();
                this.BigTetroList[47].SetTrap();
                this.BigTetroList[26].SetTrap();
                this.BigTetroList[32].SetTrap();
                this.BigTetroList[38].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 37)
            {
                this.BigTetroList[24].SetTrap();
                this.BigTetroList[25].SetTrap();
                this.BigTetroList[26].SetTrap();
                this.BigTetroList[27].SetTrap();
                this.BigTetroList[33].SetTrap();
                this.BigTetroList[39].SetTrap();
                this.BigTetroList[45].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 38)
            {
                this.BigTetroList[24].SetTrap();
                this.BigTetroList[25].SetTrap();
                this.BigTetroList[26].SetTrap();
                this.BigTetroList[27].SetTrap();
                this.BigTetroList[28].SetTrap();
                this.BigTetroList[30].SetTrap();
                this.BigTetroList[36].SetTrap();
                this.BigTetroList[42].SetTrap();
                this.BigTetroList[34].SetTrap();
                this.BigTetroList[40].SetTrap();
                this.BigTetroList[46].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 39)
            {
                this.BigTetroList[25].SetTrap();
                this.BigTetroList[26].SetTrap();
                this.BigTetroList[27].SetTrap();
                this.BigTetroList[28].SetTrap();
                this.BigTetroList[29].SetTrap();
                this.BigTetroList[31].SetTrap();
                this.BigTetroList[37].SetTrap();
                this.BigTetroList[43].SetTrap();
                this.BigTetroList[35].SetTrap();
                this.BigTetroList[41].SetTrap();
                this.BigTetroList[47].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 40)
            {
                this.BigTetroList[26].SetTrap();
                this.BigTetroList[27].SetTrap();
                this.BigTetroList[28].SetTrap();
                this.BigTetroList[29].SetTrap();
                this.BigTetroList[32].SetTrap();
                this.BigTetroList[38].SetTrap();
                this.BigTetroList[44].SetTrap();
            }
        }

        /// <summary>
        /// Third ring: like PrepareKingTrap2, but with lines three columns or rows from the boss.
        /// For 19 (column 3, row 1) that is column 6 rows 0 to 4 and row 4 across columns 2 to 5.
        /// Boss squares outside the handled set trap nothing.
        /// </summary>
        public void PrepareKingTrap3()
        {
            SP_Game.AudioManager.PlaySound("Boss06_Ground_Shake_01");

            if (this.BossEnemy.AI.AI_Index == 19)
            {
                this.BigTetroList[36].SetTrap();
                this.BigTetroList[37].SetTrap();
                this.BigTetroList[38].SetTrap();
                this.BigTetroList[39].SetTrap();
                this.BigTetroList[40].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[22].SetTrap();
                this.BigTetroList[28].SetTrap();
                this.BigTetroList[34].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 20)
            {
                this.BigTetroList[36].SetTrap();
                this.BigTetroList[37].SetTrap();
                this.BigTetroList[38].SetTrap();
                this.BigTetroList[39].SetTrap();
                this.BigTetroList[40].SetTrap();
                this.BigTetroList[41].SetTrap();
                this.BigTetroList[17].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[29].SetTrap();
                this.BigTetroList[35].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 21)
            {
                this.BigTetroList[36].SetTrap();
                this.BigTetroList[37].SetTrap();
                this.BigTetroList[38].SetTrap();
                this.BigTetroList[39].SetTrap();
                this.BigTetroList[40].SetTrap();
                this.BigTetroList[41].SetTrap();
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[24].SetTrap();
                this.BigTetroList[30].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 22)
            {
                this.BigTetroList[37].SetTrap();
                this.BigTetroList[38].SetTrap();
                this.BigTetroList[39].SetTrap();
                this.BigTetroList[40].SetTrap();
                this.BigTetroList[41].SetTrap();
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[19].SetTrap();
                this.BigTetroList[25].SetTrap();
                this.BigTetroList[31].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 25)
            {
                this.BigTetroList[42].SetTrap();
                this.BigTetroList[43].SetTrap();
                this.BigTetroList[44].SetTrap();
                this.BigTetroList[45].SetTrap();
                this.BigTetroList[46].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[22].SetTrap();
                this.BigTetroList[28].SetTrap();
                this.BigTetroList[34].SetTrap();
                this.BigTetroList[40].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 26)
            {
                this.BigTetroList[42].SetTrap();
                this.BigTetroList[43].SetTrap();
                this.BigTetroList[44].SetTrap();
                this.BigTetroList[45].SetTrap();
                this.BigTetroList[46].SetTrap();
                this.BigTetroList[47].SetTrap();
                this.BigTetroList[17].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[29].SetTrap();
                this.BigTetroList[35].SetTrap();
                this.BigTetroList[41].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 27)
            {
                this.BigTetroList[42].SetTrap();
                this.BigTetroList[43].SetTrap();
                this.BigTetroList[44].SetTrap();
                this.BigTetroList[45].SetTrap();
                this.BigTetroList[46].SetTrap();
                this.BigTetroList[47].SetTrap();
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[24].SetTrap();
                this.BigTetroList[30].SetTrap();
                this.BigTetroList[36].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 28)
            {
                this.BigTetroList[43].SetTrap();
                this.BigTetroList[44].SetTrap();
                this.BigTetroList[45].SetTrap();
                this.BigTetroList[46].SetTrap();
                this.BigTetroList[47].SetTrap();
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[19].SetTrap();
                this.BigTetroList[25].SetTrap();
                this.BigTetroList[31].SetTrap();
                this.BigTetroList[37].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 31)
            {
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[14].SetTrap();
                this.BigTetroList[15].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[22].SetTrap();
                this.BigTetroList[28].SetTrap();
                this.BigTetroList[34].SetTrap();
                this.BigTetroList[40].SetTrap();
                this.BigTetroList[46].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 32)
            {
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[14].SetTrap();
                this.BigTetroList[15].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[17].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[29].SetTrap();
                this.BigTetroList[35].SetTrap();
                this.BigTetroList[41].SetTrap();
                this.BigTetroList[47].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 33)
            {
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[14].SetTrap();
                this.BigTetroList[15].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[17].SetTrap();
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[24].SetTrap();
                this.BigTetroList[30].SetTrap();
                this.BigTetroList[36].SetTrap();
                this.BigTetroList[42].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 34)
            {
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[14].SetTrap();
                this.BigTetroList[15].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[17].SetTrap();
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[19].SetTrap();
                this.BigTetroList[25].SetTrap();
                this.BigTetroList[31].SetTrap();
                this.BigTetroList[37].SetTrap();
                this.BigTetroList[43].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 37)
            {
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[19].SetTrap();
                this.BigTetroList[20].SetTrap();
                this.BigTetroList[21].SetTrap();
                this.BigTetroList[22].SetTrap();
                this.BigTetroList[28].SetTrap();
                this.BigTetroList[34].SetTrap();
                this.BigTetroList[40].SetTrap();
                this.BigTetroList[46].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 38)
            {
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[19].SetTrap();
                this.BigTetroList[20].SetTrap();
                this.BigTetroList[21].SetTrap();
                this.BigTetroList[22].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[29].SetTrap();
                this.BigTetroList[35].SetTrap();
                this.BigTetroList[41].SetTrap();
                this.BigTetroList[47].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 39)
            {
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[19].SetTrap();
                this.BigTetroList[20].SetTrap();
                this.BigTetroList[21].SetTrap();
                this.BigTetroList[22].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[24].SetTrap();
                this.BigTetroList[30].SetTrap();
                this.BigTetroList[36].SetTrap();
                this.BigTetroList[42].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 40)
            {
                this.BigTetroList[19].SetTrap();
                this.BigTetroList[20].SetTrap();
                this.BigTetroList[21].SetTrap();
                this.BigTetroList[22].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[25].SetTrap();
                this.BigTetroList[31].SetTrap();
                this.BigTetroList[37].SetTrap();
                this.BigTetroList[43].SetTrap();
            }
        }

        /// <summary>
        /// Fourth ring: traps the board's outer lines four columns or rows from the boss, which are
        /// always column 2, column 7, row 0 or row 5. For 19 (column 3, row 1) that is row 5 across
        /// columns 2 to 6 and all of column 7. For 28 (column 4, row 4) it is row 0 only.
        /// </summary>
        public void PrepareKingTrap4()
        {
            SP_Game.AudioManager.PlaySound("Boss06_Ground_Shake_01");
            
            if (this.BossEnemy.AI.AI_Index == 19)
            {
                this.BigTetroList[17].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[29].SetTrap();
                this.BigTetroList[35].SetTrap();
                this.BigTetroList[41].SetTrap();
                this.BigTetroList[42].SetTrap();
                this.BigTetroList[43].SetTrap();
                this.BigTetroList[44].SetTrap();
                this.BigTetroList[45].SetTrap();
                this.BigTetroList[46].SetTrap();
                this.BigTetroList[47].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 20)
            {
                this.BigTetroList[42].SetTrap();
                this.BigTetroList[43].SetTrap();
                this.BigTetroList[44].SetTrap();
                this.BigTetroList[45].SetTrap();
                this.BigTetroList[46].SetTrap();
                this.BigTetroList[47].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 21)
            {
                this.BigTetroList[42].SetTrap();
                this.BigTetroList[43].SetTrap();
                this.BigTetroList[44].SetTrap();
                this.BigTetroList[45].SetTrap();
                this.BigTetroList[46].SetTrap();
                this.BigTetroList[47].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 22)
            {
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[24].SetTrap();
                this.BigTetroList[30].SetTrap();
                this.BigTetroList[36].SetTrap();
                this.BigTetroList[42].SetTrap();
                this.BigTetroList[43].SetTrap();
                this.BigTetroList[44].SetTrap();
                this.BigTetroList[45].SetTrap();
                this.BigTetroList[46].SetTrap();
                this.BigTetroList[47].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 28)
            {
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[24].SetTrap();
                this.BigTetroList[30].SetTrap();
                this.BigTetroList[36].SetTrap();
                this.BigTetroList[42].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 34)
            {
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[24].SetTrap();
                this.BigTetroList[30].SetTrap();
                this.BigTetroList[36].SetTrap();
                this.BigTetroList[42].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 40)
            {
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[14].SetTrap();
                this.BigTetroList[15].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[17].SetTrap();
                this.BigTetroList[18].SetTrap();
                this.BigTetroList[24].SetTrap();
                this.BigTetroList[30].SetTrap();
                this.BigTetroList[36].SetTrap();
                this.BigTetroList[42].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 39)
            {
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[14].SetTrap();
                this.BigTetroList[15].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[17].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 38)
            {
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[14].SetTrap();
                this.BigTetroList[15].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[17].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 37)
            {
                this.BigTetroList[12].SetTrap();
                this.BigTetroList[13].SetTrap();
                this.BigTetroList[14].SetTrap();
                this.BigTetroList[15].SetTrap();
                this.BigTetroList[16].SetTrap();
                this.BigTetroList[17].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[29].SetTrap();
                this.BigTetroList[35].SetTrap();
                this.BigTetroList[41].SetTrap();
                this.BigTetroList[47].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 25)
            {
                this.BigTetroList[17].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[29].SetTrap();
                this.BigTetroList[35].SetTrap();
                this.BigTetroList[41].SetTrap();
                this.BigTetroList[47].SetTrap();
            }
            else if (this.BossEnemy.AI.AI_Index == 31)
            {
                this.BigTetroList[17].SetTrap();
                this.BigTetroList[23].SetTrap();
                this.BigTetroList[29].SetTrap();
                this.BigTetroList[35].SetTrap();
                this.BigTetroList[41].SetTrap();
                this.BigTetroList[47].SetTrap();
            }
        }

        /// <summary>
        /// Checkerboard over the whole 60-square board. pair = true traps squares where column +
        /// row is even (0, 2, 4, 7, ...), false traps the odd ones. Any square whose rectangle
        /// contains Fred's position is left untrapped.
        /// </summary>
        public void PrepareFredCheckerboardTrap(bool pair)
        {
            SP_Game.AudioManager.PlaySound("Boss06_Ground_Shake_01");

            if (pair)
            {
                for (int i = 0; i < MAX_SQUARE; i++)
                {
                    if (i == 0 ||
                        i == 2 ||
                        i == 4 ||
                        i == 7 ||
                        i == 9 ||
                        i == 11 ||
                        i == 12 ||
                        i == 14 ||
                        i == 16 ||
                        i == 19 ||
                        i == 21 ||
                        i == 23 ||
                        i == 24 ||
                        i == 26 ||
                        i == 28 ||
                        i == 31 ||
                        i == 33 ||
                        i == 35 ||
                        i == 36 ||
                        i == 38 ||
                        i == 40 ||
                        i == 43 ||
                        i == 45 ||
                        i == 47 ||
                        i == 48 ||
                        i == 50 ||
                        i == 52 ||
                        i == 55 ||
                        i == 57 ||
                        i == 59)
                    {
                        if (!SPG_MathUtils.IsInRectangle(this._fred_boss_enemy.Position, this.BigTetroList[i].Position, SQUARE_LENGTH, SQUARE_HEIGHT))
                        {
                            this.BigTetroList[i].SetTrap();
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < MAX_SQUARE; i++)
                {
                    if (i == 1 ||
                        i == 3 ||
                        i == 5 ||
                        i == 6 ||
                        i == 8 ||
                        i == 10 ||
                        i == 13 ||
                        i == 15 ||
                        i == 17 ||
                        i == 18 ||
                        i == 20 ||
                        i == 22 ||
                        i == 25 ||
                        i == 27 ||
                        i == 29 ||
                        i == 30 ||
                        i == 32 ||
                        i == 34 ||
                        i == 37 ||
                        i == 39 ||
                        i == 41 ||
                        i == 42 ||
                        i == 44 ||
                        i == 46 ||
                        i == 49 ||
                        i == 51 ||
                        i == 53 ||
                        i == 54 ||
                        i == 56 ||
                        i == 58)
                    {
                        if (!SPG_MathUtils.IsInRectangle(this._fred_boss_enemy.Position, this.BigTetroList[i].Position, SQUARE_LENGTH, SQUARE_HEIGHT))
                        {
                            this.BigTetroList[i].SetTrap();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts the player at _start_position. Outside Stage 7 it then overrides X to 2.75 and
        /// moves Y down by 1.5. Z is always 0.7.
        /// </summary>
        public void SetPlayerAtStartingPos()
        {
            this.PlayerInstance.Position = this._start_position;
            if (GlobalDatas.Instance.CurrentStage != "Stage7Screen")
            {
                this.PlayerInstance.Position.X = 2.75f;
                this.PlayerInstance.Position.Y -= 1.5f;
            }
            this.PlayerInstance.Position.Z = 0.7f;
        }

        #endregion

        #region BUILD SQUARES

        /// <summary>
        /// Parks the boss at (0, 25, 1), resets the build progress for BuildPhase4, and gives every
        /// square its visible, restored, final-texture, untouchable state.
        /// </summary>
        public void EnableFinalRenderV1()
        {
            this.BossEnemy.Position = new Vector3(0, 25, 1);
            _build_amount = 0f;
            for (int i = 0; i < MAX_SQUARE; i++)
            {
                this.BigTetroList[i].Model.Visible = true;
                this.BigTetroList[i].Restore();
                this.BigTetroList[i].EnableFinalTexture();
                this.BigTetroList[i].CanBeTouch = false;
            }
        }

        /// <summary>
        /// Grows the squares' Z scale from 0.1 over 1 s. Outer columns get fixed heights: column 0
        /// to 9, 1 to 11, 2 to 13, 3 to 15, 7 to 15, 8 to 13 and 9 to 11; columns 4 to 6 are left
        /// alone. Nine squares also get collision each call. Returns true at progress 1.
        /// </summary>
        public bool BuildPhase4()
        {
            _build_amount += TimeManager.SecondDifference;

            for (int i = 0; i < MAX_SQUARE; i++)
            {
                // The collision squares are row 2 from column 3 to 7, plus rows 0 and 1 in columns
                // 3 and 7.
                if (i == 18 ||
                    i == 19 ||
                    i == 20 ||
                    i == 26 ||
                    i == 32 ||
                    i == 38 ||
                    i == 42 ||
                    i == 43 ||
                    i == 44)
                {
                    this.BigTetroList[i].EnableCollision(true);
                }

                if (i < 6)
                {
                    // Halfway through, column 0 is at 0.1 + (9 - 0.1) * 0.5 = 4.55. The lerp is
                    // not clamped, so the last frame can slightly overshoot the target.
                    this.BigTetroList[i].SetZScale(MathHelper.Lerp(0.1f, 7 + 2, _build_amount));
                }
                else if (i < 12)
                {
                    this.BigTetroList[i].SetZScale(MathHelper.Lerp(0.1f, 9 + 2, _build_amount));
                }
                else if (i < 18)
                {
                    this.BigTetroList[i].SetZScale(MathHelper.Lerp(0.1f, 11 + 2, _build_amount));
                }
                else if (i < 24)
                {
                    this.BigTetroList[i].SetZScale(MathHelper.Lerp(0.1f, 13 + 2, _build_amount));
                }
                else if (i > 53)
                {
                    this.BigTetroList[i].SetZScale(MathHelper.Lerp(0.1f, 9 + 2, _build_amount));
                }
                else if (i > 47)
                {
                    this.BigTetroList[i].SetZScale(MathHelper.Lerp(0.1f, 11 + 2, _build_amount));
                }
                else if (i > 41)
                {
                    this.BigTetroList[i].SetZScale(MathHelper.Lerp(0.1f, 13 + 2, _build_amount));
                }
            }

            return (_build_amount >= 1);
        }

        /// <summary>
        /// Places the three plates on squares 26, 32 and 38 (row 2 of columns 4, 5 and 6), shifted
        /// down by half a row. Each plate thus straddles the border with the square below (25, 31
        /// or 37), which CheckRPSValidation tests. It starts each plate at Z 30 and starts the
        /// build chain with rock.
        /// </summary>
        public void PrepareRPS()
        {
            _rock.Position = this.BigTetroList[26].Position; _rock.Position.Y -= 2.125f; _rock.Position.Z = POS_START_Z; _rock.Rotation_X = FlatRedBall.Math.MathFunctions.HalfPi; _rock.Visible = true;
            _paper.Position = this.BigTetroList[32].Position; _paper.Position.Y -= 2.125f; _paper.Position.Z = POS_START_Z; _paper.Rotation_X = FlatRedBall.Math.MathFunctions.HalfPi; _paper.Visible = true;
            _scissors.Position = this.BigTetroList[38].Position; _scissors.Position.Y -= 2.125f; _scissors.Position.Z = POS_START_Z; _scissors.Rotation_X = FlatRedBall.Math.MathFunctions.HalfPi; _scissors.Visible = true;
            _build_amount = 0;
            _rock_available = true;
            _paper_available = false;
            _scissor_available = false;
        }

        /// <summary>
        /// Moves the plates one after another from Z 30 to 2.2 above their square at 2 per second,
        /// 0.5 s each and about 1.5 s in all. When one finishes, progress goes back to 0 and the
        /// next starts in the same call. Returns true when the chain is done, and at once if
        /// PrepareRPS was never called.
        /// </summary>
        public bool BuildRPS()
        {
            this._build_amount += 2f * TimeManager.SecondDifference;

            if (_rock_available)
            {
                if (_build_amount <= 1)
                {
                    _rock.Position.Z = MathHelper.Lerp(POS_START_Z, this.BigTetroList[26].Position.Z + 2.2f, this._build_amount);
                }
                else
                {
                    _rock.Position.Z = this.BigTetroList[26].Position.Z + 2.2f;
                    _build_amount = 0;
                    _rock_available = false;
                    _paper_available = true;
                }
            }
            if (_paper_available)
            {
                if (_build_amount <= 1)
                {
                    _paper.Position.Z = MathHelper.Lerp(POS_START_Z, this.BigTetroList[32].Position.Z + 2.2f, this._build_amount);
                }
                else
                {
                    _paper.Position.Z = this.BigTetroList[32].Position.Z + 2.2f;
                    _build_amount = 0;
                    _paper_available = false;
                    _scissor_available = true;
                }
            }
            if (_scissor_available)
            {
                if (_build_amount <= 1)
                {
                    _scissors.Position.Z = MathHelper.Lerp(POS_START_Z, this.BigTetroList[38].Position.Z + 2.2f, this._build_amount);
                }
                else
                {
                    _scissors.Position.Z = this.BigTetroList[38].Position.Z + 2.2f;
                    _build_amount = 0;
                    _scissor_available = false;
                }
            }

            return (!this._rock_available && !this._paper_available && !this._scissor_available);
        }

        /// <summary>
        /// Shows or hides all three plates together.
        /// </summary>
        public void SetPlateVisible(bool visibility)
        {
            this._rock.Visible = visibility;
            this._paper.Visible = visibility;
            this._scissors.Visible = visibility;
        }

        /// <summary>
        /// Makes every square visible, restored and in its final texture, without changing
        /// CanBeTouch.
        /// </summary>
        public void EnableFinalRenderV2()
        {
            for (int i = 0; i < MAX_SQUARE; i++)
            {
                this.BigTetroList[i].Model.Visible = true;
                this.BigTetroList[i].Restore();
                this.BigTetroList[i].EnableFinalTexture();
            }
        }

        /// <summary>
        /// Returns the first 30 squares, columns 0 to 4, to the default texture; columns 5 to 9
        /// keep their current one.
        /// </summary>
        public void RestoreBigTetro()
        {
            for (int i = 0; i < 30; i++)
            {
                this.BigTetroList[i].EnableDefaultTexture();
            }
        }

        #endregion

        #region SHOW FRED

        /// <summary>
        /// Shows the eight letter patterns one by one. Each pattern lights its squares with the
        /// validation texture for 1.25 s, then every square goes back to the final texture for
        /// 0.625 s before the next. One letter takes about 1.875 s and all eight about 15 s.
        /// Returns false during dark gaps and true once the index reaches 8.
        /// </summary>
        public bool LightingFredLetter()
        {
            // The lit time has run out: go dark by resetting every square, and start the dark
            // timer.
            if (this._light_fred_timer >= LETTER_DURATION && !_letter_off)
            {
                _letter_off = true;
                this._light_fred_enable_timer = 0;
                for (int i = 0; i < MAX_SQUARE; i++)
                {
                    this.BigTetroList[i].EnableFinalTexture();
                }
            }
            this._light_fred_timer += TimeManager.SecondDifference;
            // After 0.625 s dark, reset both timers and move to the next pattern.
            if (this._light_fred_enable_timer >= 0.625f && _letter_off)
            {
                this._light_fred_timer = 0;
                this._light_fred_enable_timer = 0;
                _letter_index++;
                _letter_off = false;
            }
            else { this._light_fred_enable_timer += TimeManager.SecondDifference; }

            // Nothing is lit during the dark gap.
            if (_letter_off) { return false; }

            if (_letter_index == 0)
            {
                // The current pattern is lit again every frame while it shows.
                this.BigTetroList[18].EnableValidationTexture(1);
                this.BigTetroList[19].EnableValidationTexture(1);
                this.BigTetroList[20].EnableValidationTexture(1);
                this.BigTetroList[21].EnableValidationTexture(1);
                this.BigTetroList[22].EnableValidationTexture(1);
                this.BigTetroList[23].EnableValidationTexture(1);
                this.BigTetroList[26].EnableValidationTexture(1);
                this.BigTetroList[32].EnableValidationTexture(1);
                this.BigTetroList[36].EnableValidationTexture(1);
                this.BigTetroList[37].EnableValidationTexture(1);
                this.BigTetroList[38].EnableValidationTexture(1);
                this.BigTetroList[39].EnableValidationTexture(1);
                this.BigTetroList[40].EnableValidationTexture(1);
                this.BigTetroList[41].EnableValidationTexture(1);
            }
            if (_letter_index == 1)
            {
                this.BigTetroList[18].EnableValidationTexture(1);
                this.BigTetroList[19].EnableValidationTexture(1);
                this.BigTetroList[20].EnableValidationTexture(1);
                this.BigTetroList[21].EnableValidationTexture(1);
                this.BigTetroList[22].EnableValidationTexture(1);
                this.BigTetroList[23].EnableValidationTexture(1);
                this.BigTetroList[26].EnableValidationTexture(1);
                this.BigTetroList[32].EnableValidationTexture(1);
                this.BigTetroList[29].EnableValidationTexture(1);
                this.BigTetroList[35].EnableValidationTexture(1);
                this.BigTetroList[36].EnableValidationTexture(1);
                this.BigTetroList[37].EnableValidationTexture(1);
                this.BigTetroList[38].EnableValidationTexture(1);
                this.BigTetroList[39].EnableValidationTexture(1);
                this.BigTetroList[40].EnableValidationTexture(1);
                this.BigTetroList[41].EnableValidationTexture(1);
            }
            if (_letter_index == 2)
            {
                this.BigTetroList[18].EnableValidationTexture(1);
                this.BigTetroList[19].EnableValidationTexture(1);
                this.BigTetroList[20].EnableValidationTexture(1);
                this.BigTetroList[21].EnableValidationTexture(1);
                this.BigTetroList[22].EnableValidationTexture(1);
                this.BigTetroList[23].EnableValidationTexture(1);
                this.BigTetroList[24].EnableValidationTexture(1);
                this.BigTetroList[30].EnableValidationTexture(1);
                this.BigTetroList[36].EnableValidationTexture(1);
            }
            if (_letter_index == 3)
            {
                this.BigTetroList[26].EnableValidationTexture(1);
                this.BigTetroList[32].EnableValidationTexture(1);
            }
            if (_letter_index == 4)
            {
                this.BigTetroList[18].EnableValidationTexture(1);
                this.BigTetroList[19].EnableValidationTexture(1);
                this.BigTetroList[20].EnableValidationTexture(1);
                this.BigTetroList[21].EnableValidationTexture(1);
                this.BigTetroList[22].EnableValidationTexture(1);
                this.BigTetroList[23].EnableValidationTexture(1);
                this.BigTetroList[26].EnableValidationTexture(1);
                this.BigTetroList[32].EnableValidationTexture(1);
                this.BigTetroList[29].EnableValidationTexture(1);
                this.BigTetroList[35].EnableValidationTexture(1);
                this.BigTetroList[41].EnableValidationTexture(1);
            }
            if (_letter_index == 5)
            {
                this.BigTetroList[18].EnableValidationTexture(1);
                this.BigTetroList[19].EnableValidationTexture(1);
                this.BigTetroList[20].EnableValidationTexture(1);
                this.BigTetroList[21].EnableValidationTexture(1);
                this.BigTetroList[22].EnableValidationTexture(1);
                this.BigTetroList[23].EnableValidationTexture(1);
                this.BigTetroList[26].EnableValidationTexture(1);
                this.BigTetroList[29].EnableValidationTexture(1);
                this.BigTetroList[31].EnableValidationTexture(1);
                this.BigTetroList[32].EnableValidationTexture(1);
                this.BigTetroList[35].EnableValidationTexture(1);
                this.BigTetroList[36].EnableValidationTexture(1);
                this.BigTetroList[38].EnableValidationTexture(1);
                this.BigTetroList[39].EnableValidationTexture(1);
                this.BigTetroList[40].EnableValidationTexture(1);
                this.BigTetroList[41].EnableValidationTexture(1);
            }
            if (_letter_index == 6)
            {
                this.BigTetroList[18].EnableValidationTexture(1);
                this.BigTetroList[19].EnableValidationTexture(1);
                this.BigTetroList[20].EnableValidationTexture(1);
                this.BigTetroList[21].EnableValidationTexture(1);
                this.BigTetroList[22].EnableValidationTexture(1);
                this.BigTetroList[23].EnableValidationTexture(1);
                this.BigTetroList[24].EnableValidationTexture(1);
                this.BigTetroList[26].EnableValidationTexture(1);
                this.BigTetroList[29].EnableValidationTexture(1);
                this.BigTetroList[30].EnableValidationTexture(1);
                this.BigTetroList[32].EnableValidationTexture(1);
                this.BigTetroList[35].EnableValidationTexture(1);
                this.BigTetroList[36].EnableValidationTexture(1);
                this.BigTetroList[41].EnableValidationTexture(1);
            }
            if (_letter_index == 7)
            {
                this.BigTetroList[12].EnableValidationTexture(1);
                this.BigTetroList[17].EnableValidationTexture(1);
                this.BigTetroList[18].EnableValidationTexture(1);
                this.BigTetroList[19].EnableValidationTexture(1);
                this.BigTetroList[20].EnableValidationTexture(1);
                this.BigTetroList[21].EnableValidationTexture(1);
                this.BigTetroList[22].EnableValidationTexture(1);
                this.BigTetroList[23].EnableValidationTexture(1);
                this.BigTetroList[24].EnableValidationTexture(1);
                this.BigTetroList[30].EnableValidationTexture(1);
                this.BigTetroList[29].EnableValidationTexture(1);
                this.BigTetroList[35].EnableValidationTexture(1);
                this.BigTetroList[37].EnableValidationTexture(1);
                this.BigTetroList[38].EnableValidationTexture(1);
                this.BigTetroList[39].EnableValidationTexture(1);
                this.BigTetroList[40].EnableValidationTexture(1);
            }
            
            // When the index becomes 8, no pattern matches, so nothing is lit on the call that
            // returns true.
            return (_letter_index >= NB_LETTER);
        }

        /// <summary>
        /// Starts a forced fade on the central 2 by 2 squares (26, 27, 32, 33), making room for the
        /// trap sequence.
        /// </summary>
        public void OpenTrap()
        {
            this.BigTetroList[26].ActivateFade(1);
            this.BigTetroList[26].ForceFade = true;
            this.BigTetroList[27].ActivateFade(1);
            this.BigTetroList[27].ForceFade = true;
            this.BigTetroList[32].ActivateFade(1);
            this.BigTetroList[32].ForceFade = true;
            this.BigTetroList[33].ActivateFade(1);
            this.BigTetroList[33].ForceFade = true;
        }

        /// <summary>
        /// Restores every square and shrinks the four central squares to 0.01 in every axis. It
        /// also zeroes _trap_amount so RestoreTrap can grow them back from that size.
        /// </summary>
        public void CloseTrap()
        {
            for (int i = 0; i < MAX_SQUARE; i++)
            {
                this.BigTetroList[i].Restore();
                this.BigTetroList[i].Restore();
            }
            this._trap_amount = 0;
            this.BigTetroList[26].Model.SetScale(new Vector3(0.01f));
            this.BigTetroList[27].Model.SetScale(new Vector3(0.01f));
            this.BigTetroList[32].Model.SetScale(new Vector3(0.01f));
            this.BigTetroList[33].Model.SetScale(new Vector3(0.01f));
        }

        /// <summary>
        /// Grows the four central squares from 0.01 to (8, 10.5, 0.25) over 1 s, using the progress
        /// CloseTrap reset. Returns true at 1.
        /// </summary>
        public bool RestoreTrap()
        {
            this._trap_amount += TimeManager.SecondDifference;
            this.BigTetroList[26].Model.SetScale(SPG_MathUtils.Vec3Lerp(new Vector3(0.01f), new Vector3(8f, 10.5f, 0.25f), this._trap_amount));
            this.BigTetroList[27].Model.SetScale(SPG_MathUtils.Vec3Lerp(new Vector3(0.01f), new Vector3(8f, 10.5f, 0.25f), this._trap_amount));
            this.BigTetroList[32].Model.SetScale(SPG_MathUtils.Vec3Lerp(new Vector3(0.01f), new Vector3(8f, 10.5f, 0.25f), this._trap_amount));
            this.BigTetroList[33].Model.SetScale(SPG_MathUtils.Vec3Lerp(new Vector3(0.01f), new Vector3(8f, 10.5f, 0.25f), this._trap_amount));

            return (this._trap_amount >= 1);
        }

        /// <summary>
        /// Lights the whole board with the validation texture and sets up the four central squares
        /// as moving pieces. Each is restored, oriented and rescaled, then placed off board at (0,
        /// 20), (0, -20), (25, 0) and (-25, 0). Resets _trap_amount for LerpTrap.
        /// </summary>
        public void PrepareTrap()
        {
            this._trap_amount = 0;
            for (int i = 0; i < MAX_SQUARE; i++)
            {
                this.BigTetroList[i].EnableValidationTexture(1);
                this.BigTetroList[i].EnableValidationTexture(1);
            }
            this.BigTetroList[26].Restore();
            this.BigTetroList[26].Orient();
            this.BigTetroList[26].RestoreScale();
            this.BigTetroList[26].Position = new Vector3(0, 20, 1);
            this.BigTetroList[27].Restore();
            this.BigTetroList[27].Orient();
            this.BigTetroList[27].RestoreScale();
            this.BigTetroList[27].Position = new Vector3(0, -20, 1);
            this.BigTetroList[32].Restore();
            this.BigTetroList[32].RestoreScale();
            this.BigTetroList[32].Orient();
            this.BigTetroList[32].Position = new Vector3(25, 0, 1);
            this.BigTetroList[33].Restore();
            this.BigTetroList[33].RestoreScale();
            this.BigTetroList[33].Orient();
            this.BigTetroList[33].Position = new Vector3(POS_START_X, 0, 1);
        }

        /// <summary>
        /// Brings the four pieces from their off-board starts to distance 5 from the origin on each
        /// axis over 1 s, re-orienting each one every frame. Returns true at progress 1.
        /// </summary>
        public bool LerpTrap()
        {
            this._trap_amount += TimeManager.SecondDifference;
            this.BigTetroList[26].Position = SPG_MathUtils.Vec3Lerp(new Vector3(0, 20, 1), new Vector3(0, 5, 1), this._trap_amount);
            this.BigTetroList[27].Position = SPG_MathUtils.Vec3Lerp(new Vector3(0, -20, 1), new Vector3(0, -5, 1), this._trap_amount);
            this.BigTetroList[32].Position = SPG_MathUtils.Vec3Lerp(new Vector3(25, 0, 1), new Vector3(5, 0, 1), this._trap_amount);
            this.BigTetroList[33].Position = SPG_MathUtils.Vec3Lerp(new Vector3(POS_START_X, 0, 1), new Vector3(-5, 0, 1), this._trap_amount);
            this.BigTetroList[26].Orient();
            this.BigTetroList[27].Orient();
            this.BigTetroList[32].Orient();
            this.BigTetroList[33].Orient();
            return (_trap_amount >= 1);
        }

        /// <summary>
        /// Zeroing progress between LerpTrap and AnimateTrap lets the orbit start exactly where the
        /// lerp ended.
        /// </summary>
        public void ResetTrapAmount() { this._trap_amount = 0; }
        /// <summary>
        /// Moves the four pieces round a circle of radius 5, a quarter turn apart, at 8 radians per
        /// second. At angle 0, square 26 is at (0, 5), 27 at (0, -5), 32 at (5, 0) and 33 at (-5,
        /// 0), the same points where LerpTrap leaves them. It never ends on its own.
        /// </summary>
        public void AnimateTrap()
        {
            this.BigTetroList[26].Position.X = (float)Math.Cos(this._trap_amount + MathHelper.PiOver2) * 5;
            this.BigTetroList[26].Position.Y = (float)Math.Sin(this._trap_amount + MathHelper.PiOver2) * 5;
            this.BigTetroList[26].Orient();
            this.BigTetroList[27].Position.X = (float)Math.Cos(this._trap_amount + (MathHelper.PiOver2 * 3)) * 5;
            this.BigTetroList[27].Position.Y = (float)Math.Sin(this._trap_amount + (MathHelper.PiOver2 * 3)) * 5;
            this.BigTetroList[27].Orient();
            this.BigTetroList[32].Position.X = (float)Math.Cos(this._trap_amount) * 5;
            this.BigTetroList[32].Position.Y = (float)Math.Sin(this._trap_amount) * 5;
            this.BigTetroList[32].Orient();
            this.BigTetroList[33].Position.X = (float)Math.Cos(this._trap_amount + MathHelper.Pi) * 5;
            this.BigTetroList[33].Position.Y = (float)Math.Sin(this._trap_amount + MathHelper.Pi) * 5;
            this.BigTetroList[33].Orient();
            this._trap_amount += 8 * TimeManager.SecondDifference;
        }

        /// <summary>
        /// Raises the four pieces from Z 1 to 25 at 0.2 per second, so 5 s from a progress of 0. It
        /// continues from whatever _trap_amount holds, so without a reset it starts part way.
        /// Returns true at 1.
        /// </summary>
        public bool DisappearTrap()
        {
            this._trap_amount += 0.2f * TimeManager.SecondDifference;
            this.BigTetroList[26].Position.Z = MathHelper.Lerp(1, 25, this._trap_amount);
            this.BigTetroList[27].Position.Z = MathHelper.Lerp(1, 25, this._trap_amount);
            this.BigTetroList[32].Position.Z = MathHelper.Lerp(1, 25, this._trap_amount);
            this.BigTetroList[33].Position.Z = MathHelper.Lerp(1, 25, this._trap_amount);
            return (this._trap_amount >= 1);
        }

        #endregion

        #region BIG ROTATION SQUARE

        /// <summary>
        /// Picks one random row in each band: rows 0 to 1, 2 to 3 and 4 to 5. Random.Next's upper
        /// bound is excluded, so Next(0, 2) gives 0 or 1. These rows are the column 0 indices that
        /// the sweep starts from; the timer and step count are reset too.
        /// </summary>
        public void PrepareRotateAllBigTetrominoHorizontal()
        {
            this._index_horizontal = FlatRedBallServices.Random.Next(0, 2);
            this._index_horizontal_2 = FlatRedBallServices.Random.Next(2, 4);
            this._index_horizontal_3 = FlatRedBallServices.Random.Next(4, 6);
            this._rotate_timer_horizontal = 0;
            this._nb_trap_square = 0;
        }

        /// <summary>
        /// Every 0.1 s it traps the three chosen squares in the next column, leaving out any that
        /// are spinning, and moves all three cursors one column (+6). The first step stops the
        /// boss's looping sound and starts the shake sound. Traps stop after 10 columns, and it
        /// returns true one step later, about 1.1 s in all.
        /// </summary>
        public bool RotateAllBigTetrominoHorizontal()
        {
            if (this._rotate_timer_horizontal >= 0.1f)
            {
                if(_nb_trap_square == 0)
                {
                    if(this.BossEnemy.AI._sound_loop != null) { this.BossEnemy.AI._sound_loop.Stop(AudioStopOptions.AsAuthored); }
                    this.BossEnemy.AI._sound_loop = SP_Game.AudioManager.PlaySound("Boss07_Ground_Shake_01");
                }

                // On the eleventh step the cursors point past the board (for example 60), but the
                // guard keeps them from being read.
                if (this._nb_trap_square < MAX_INDEX_HORIZONTAL)
                {
                    if (!this.BigTetroList[this._index_horizontal].Activ360)
                    {
                        this.BigTetroList[this._index_horizontal].SetTrap();
                        this.BigTetroList[this._index_horizontal].Rotate_Around_X = false;
                    }
                    if (!this.BigTetroList[this._index_horizontal_2].Activ360)
                    {
                        this.BigTetroList[this._index_horizontal_2].SetTrap();
                        this.BigTetroList[this._index_horizontal_2].Rotate_Around_X = false;
                    }
                    if (!this.BigTetroList[this._index_horizontal_3].Activ360)
                    {
                        this.BigTetroList[this._index_horizontal_3].SetTrap();
                        this.BigTetroList[this._index_horizontal_3].Rotate_Around_X = false;
                    }
                }
                this._rotate_timer_horizontal = 0;
                this._index_horizontal += 6;
                this._index_horizontal_2 += 6;
                this._index_horizontal_3 += 6;
                this._nb_trap_square++;
            }
            else { this._rotate_timer_horizontal += TimeManager.SecondDifference; }

            return (this._nb_trap_square > MAX_INDEX_HORIZONTAL);
        }

        /// <summary>
        /// With equal chance, picks either columns 0, 2, 4, 6, 8 or columns 1, 3, 5, 7, 9, each
        /// starting on row 0. The timer and step count are reset.
        /// </summary>
        public void PrepareRotateAllBigTetrominoVertical()
        {
            double value = FlatRedBallServices.Random.NextDouble();
            if (value >= 0.5)
            {
                _index_vertical = 0;
                _index_vertical_2 = 6 * 2;
                _index_vertical_3 = 6 * 4;
                _index_vertical_4 = 6 * 6;
                _index_vertical_5 = 6 * 8;
            }
            else
            {
                _index_vertical = 6;
                _index_vertical_2 = 6 * 3;
                _index_vertical_3 = 6 * 5;
                _index_vertical_4 = 6 * 7;
                _index_vertical_5 = 6 * 9;
            }
            _rotate_timer_vertical = 0;
            _nb_trap_square = 0;
        }

        /// <summary>
        /// Every 0.1 s it traps the current square in four of the chosen columns, leaving out
        /// spinning ones, and moves the cursors up one row. Traps stop after 6 rows, and it returns
        /// true on the seventh step. The first step swaps the boss's sound loop for the shake
        /// sound.
        /// </summary>
        public bool RotateAllBigTetrominoVertical()
        {
            if (this._rotate_timer_vertical > 0.1f)
            {
                if (_nb_trap_square == 0)
                {
                    if (this.BossEnemy.AI._sound_loop != null) { this.BossEnemy.AI._sound_loop.Stop(AudioStopOptions.AsAuthored); }
                    this.BossEnemy.AI._sound_loop = SP_Game.AudioManager.PlaySound("Boss07_Ground_Shake_01");
                }

                if (_nb_trap_square < MAX_INDEX_VERTICAL)
                {
                    if (!this.BigTetroList[this._index_vertical].Activ360) { this.BigTetroList[this._index_vertical].SetTrap(); }
                    if (!this.BigTetroList[this._index_vertical_2].Activ360) { this.BigTetroList[this._index_vertical_2].SetTrap(); }
                    if (!this.BigTetroList[this._index_vertical_3].Activ360) { this.BigTetroList[this._index_vertical_3].SetTrap(); }
                    if (!this.BigTetroList[this._index_vertical_4].Activ360) { this.BigTetroList[this._index_vertical_4].SetTrap(); }
                }
                this._rotate_timer_vertical = 0;
                this._index_vertical++;
                this._index_vertical_2++;
                this._index_vertical_3++;
                this._index_vertical_4++;
                this._nb_trap_square++;
            }
            else { this._rotate_timer_vertical += TimeManager.SecondDifference; }

            return (this._nb_trap_square > MAX_INDEX_VERTICAL);
        }


        #endregion

        #endregion

        #region MISC

        /// <summary>
        /// Plays the teleport particles half a unit above the given position.
        /// </summary>
        public void PlayPakuTp(Vector3 position)
        {
            if (this._paku_tp != null) { this._paku_tp.Play(position + new Vector3(0, 0, 0.5f)); }
        }

        public void PausePakuTp()
        {
            if (this._paku_tp != null) { this._paku_tp.Pause(); }
        }

        /// <summary>
        /// The lose dialog depends on the phase: one speaker and text while the first boss is
        /// active, another once phase 1 is finished.
        /// </summary>
        protected override void LaunchLoseDialog()
        {
            if (!this._finish_boss_phase_1)
            {
                SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "GameOver_NoFred", 0.05f);
            }
            else
            {
                SP_Game.HUDManager.DialogBox.LaunchDialog("FredEvil", "GameOverDialog2", 0.05f);
            }
        }
        #endregion

        #region RPS

        /// <summary>
        /// Clears all plate progress: texture offsets back to 0, timer 0 and both plate indices
        /// back to -1.
        /// </summary>
        public void ResetRPSValidation()
        {
            this._rock.CurrentSPGModel.TextureTranslate(new Vector2(0, 0));
            this._paper.CurrentSPGModel.TextureTranslate(new Vector2(0, 0));
            this._scissors.CurrentSPGModel.TextureTranslate(new Vector2(0, 0));
            this._validate_rps_timer = 0;
            RPS_Index = -1;
            this._last_rps_index = -1;
        }

        /// <summary>
        /// Finds which plate square the player is on (25, 31 or 37, first match wins) and counts
        /// the time spent on it. The count only runs while the same square was seen last frame, and
        /// it scrolls that plate's texture as progress. Leaving, or moving to another plate, resets
        /// everything and stops the sound. Returns true after 2.5 s on one plate.
        /// </summary>
        public bool CheckRPSValidation()
        {
            RPS_Index = -1;
            if (SPG_MathUtils.IsInRectangle(PlayerInstance.Position, this.BigTetroList[25].Position, SQUARE_LENGTH, SQUARE_HEIGHT))
                RPS_Index = 0;
            else if (SPG_MathUtils.IsInRectangle(PlayerInstance.Position, this.BigTetroList[31].Position, SQUARE_LENGTH, SQUARE_HEIGHT))
                RPS_Index = 1;
            else if (SPG_MathUtils.IsInRectangle(PlayerInstance.Position, this.BigTetroList[37].Position, SQUARE_LENGTH, SQUARE_HEIGHT))
                RPS_Index = 2;

            // The first frame on a square only records it as last seen; timing starts on the
            // second frame.
            if (_last_rps_index != -1 && _last_rps_index == RPS_Index)
            {
                // The validation sound starts once per stay and is reused while the player
                // remains.
                if(_rps_validation_sound == null) { _rps_validation_sound = SP_Game.AudioManager.PlaySound("Boss_06_Janken_SignAppear_OS_01"); }

                _validate_rps_timer += TimeManager.SecondDifference;
                // After 1.25 s on the rock square, the V offset is 1.25 / 2.5 = 0.5.
                if(RPS_Index == 0) { _rock.CurrentSPGModel.TextureTranslate(new Vector2(0, _validate_rps_timer / TIME_TO_VALIDATE_RPS_SQUARE)); }
                else if(RPS_Index == 1) { _paper.CurrentSPGModel.TextureTranslate(new Vector2(0, _validate_rps_timer / TIME_TO_VALIDATE_RPS_SQUARE)); }
                else if(RPS_Index == 2) { _scissors.CurrentSPGModel.TextureTranslate(new Vector2(0, _validate_rps_timer / TIME_TO_VALIDATE_RPS_SQUARE)); }
            }
            else
            {
                this._rock.CurrentSPGModel.TextureTranslate(new Vector2(0, 0));
                this._paper.CurrentSPGModel.TextureTranslate(new Vector2(0, 0));
                this._scissors.CurrentSPGModel.TextureTranslate(new Vector2(0, 0));
                this._validate_rps_timer = 0;
                if(_rps_validation_sound != null)
                {
                    _rps_validation_sound.Stop(AudioStopOptions.AsAuthored);
                    _rps_validation_sound = null;
                }
            }

            // On the frame this returns true, RPS_Index tells the caller which plate was chosen.
            if(_validate_rps_timer >= TIME_TO_VALIDATE_RPS_SQUARE) { return true; }
            else
            {
                this._last_rps_index = RPS_Index;
                return false;
            }
        }

        /// <summary>
        /// Shows the exit gate model only; activation happens elsewhere.
        /// </summary>
        public void DisplayExit()
        {
            this.ExitGate.Model.Visible = true;
        }

        /// <summary>
        /// Hides the score and all three boss bar pieces.
        /// </summary>
        public void HideHUD()
        {
            this._score_sprite.Visible = false;
            this._progress_bar_text.Visible = false;
            this._progress_bar.Visible = false;
            this._progress_bar_fill.Visible = false;
        }

        /// <summary>
        /// Traps columns 1 to 3 and 6 to 8 in full, plus the central 2 by 2 block.
        /// </summary>
        public void PrepareFinalTrapH()
        {
            for(int i = 6; i < 24; i++) { this.BigTetroList[i].SetTrap(); }
            for(int i = 36; i < 54; i++) { this.BigTetroList[i].SetTrap(); }
            this.BigTetroList[26].SetTrap();
            this.BigTetroList[27].SetTrap();
            this.BigTetroList[32].SetTrap();
            this.BigTetroList[33].SetTrap();
        }

        /// <summary>
        /// Traps columns 1 to 4 in full, plus fixed squares in columns 5 to 7.
        /// </summary>
        public void PrepareFinalTrapE()
        {
            for(int i = 6; i < 30; i++) { this.BigTetroList[i].SetTrap(); }
            this.BigTetroList[30].SetTrap();
            this.BigTetroList[36].SetTrap();
            this.BigTetroList[42].SetTrap();
            this.BigTetroList[32].SetTrap();
            this.BigTetroList[33].SetTrap();
            this.BigTetroList[38].SetTrap();
            this.BigTetroList[39].SetTrap();
            this.BigTetroList[35].SetTrap();
            this.BigTetroList[41].SetTrap();
            this.BigTetroList[47].SetTrap();
        }

        /// <summary>
        /// Traps a fixed set of 36 squares across all ten columns.
        /// </summary>
        public void PrepareFinalTrapX()
        {
            this.BigTetroList[0].SetTrap();
            this.BigTetroList[5].SetTrap();
            this.BigTetroList[6].SetTrap();
            this.BigTetroList[7].SetTrap();
            this.BigTetroList[10].SetTrap();
            this.BigTetroList[11].SetTrap();
            this.BigTetroList[12].SetTrap();
            this.BigTetroList[13].SetTrap();
            this.BigTetroList[14].SetTrap();
            this.BigTetroList[15].SetTrap();
            this.BigTetroList[16].SetTrap();
            this.BigTetroList[17].SetTrap();
            this.BigTetroList[19].SetTrap();
            this.BigTetroList[20].SetTrap();
            this.BigTetroList[21].SetTrap();
            this.BigTetroList[22].SetTrap();
            this.BigTetroList[26].SetTrap();
            this.BigTetroList[27].SetTrap();
            this.BigTetroList[32].SetTrap();
            this.BigTetroList[33].SetTrap();
            this.BigTetroList[37].SetTrap();
            this.BigTetroList[38].SetTrap();
            this.BigTetroList[39].SetTrap();
            this.BigTetroList[40].SetTrap();
            this.BigTetroList[42].SetTrap();
            this.BigTetroList[43].SetTrap();
            this.BigTetroList[44].SetTrap();
            this.BigTetroList[45].SetTrap();
            this.BigTetroList[46].SetTrap();
            this.BigTetroList[47].SetTrap();
            this.BigTetroList[48].SetTrap();
            this.BigTetroList[49].SetTrap();
            this.BigTetroList[52].SetTrap();
            this.BigTetroList[53].SetTrap();
            this.BigTetroList[54].SetTrap();
            this.BigTetroList[59].SetTrap();
        }

        /// <summary>
        /// Traps column 1, column 2, rows 0 to 1 of column 3, columns 7 and 8 in full, and fixed
        /// squares in columns 3 to 6.
        /// </summary>
        public void PrepareFinalTrapO()
        {
            for(int i = 6; i < 20; i++) { this.BigTetroList[i].SetTrap(); }
            for(int i = 42; i < 54; i++) { this.BigTetroList[i].SetTrap(); }
            this.BigTetroList[22].SetTrap();
            this.BigTetroList[23].SetTrap();
            this.BigTetroList[24].SetTrap();
            this.BigTetroList[25].SetTrap();
            this.BigTetroList[28].SetTrap();
            this.BigTetroList[29].SetTrap();
            this.BigTetroList[30].SetTrap();
            this.BigTetroList[31].SetTrap();
            this.BigTetroList[34].SetTrap();
            this.BigTetroList[35].SetTrap();
            this.BigTetroList[36].SetTrap();
            this.BigTetroList[37].SetTrap();
            this.BigTetroList[40].SetTrap();
            this.BigTetroList[41].SetTrap();
        }

        /// <summary>
        /// Traps columns 2 to 4 and 7 to 8 in full, plus fixed squares in columns 1, 5, 6 and 8.
        /// </summary>
        public void PrepareFinalTrapD()
        {
            for(int i = 12; i < 30; i++) { this.BigTetroList[i].SetTrap(); }
            for(int i = 42; i < 54; i++) { this.BigTetroList[i].SetTrap(); }
            this.BigTetroList[6].SetTrap();
            this.BigTetroList[7].SetTrap();
            this.BigTetroList[10].SetTrap();
            this.BigTetroList[11].SetTrap();
            this.BigTetroList[30].SetTrap();
            this.BigTetroList[31].SetTrap();
            this.BigTetroList[34].SetTrap();
            this.BigTetroList[35].SetTrap();
            this.BigTetroList[36].SetTrap();
            this.BigTetroList[37].SetTrap();
            this.BigTetroList[40].SetTrap();
            this.BigTetroList[41].SetTrap();
            this.BigTetroList[42].SetTrap();
            this.BigTetroList[43].SetTrap();
            this.BigTetroList[44].SetTrap();
            this.BigTetroList[45].SetTrap();
            this.BigTetroList[46].SetTrap();
            this.BigTetroList[47].SetTrap();
            this.BigTetroList[49].SetTrap();
            this.BigTetroList[50].SetTrap();
            this.BigTetroList[51].SetTrap();
            this.BigTetroList[47].SetTrap();
        }

        /// <summary>
        /// Traps columns 3 to 6 in full, the middle four columns.
        /// </summary>
        public void PrepareFinalTrapI()
        {
            for(int i = 18; i < 42; i++) { this.BigTetroList[i].SetTrap(); }
        }

        /// <summary>
        /// Traps columns 1 to 3 in full, rows 0 to 1 of column 4, rows 0 to 1 of column 5, and
        /// columns 6 to 8 in full.
        /// </summary>
        public void PrepareFinalTrapU()
        {
            for(int i = 6; i < 26; i++) { this.BigTetroList[i].SetTrap(); }
            this.BigTetroList[30].SetTrap();
            this.BigTetroList[31].SetTrap();
            for(int i = 36; i < 54; i++) { this.BigTetroList[i].SetTrap(); }
        }

        /// <summary>
        /// Traps a fixed set of 28 squares in columns 2 to 7.
        /// </summary>
        public void PrepareFinalTrapS()
        {
            this.BigTetroList[12].SetTrap();
            this.BigTetroList[14].SetTrap();
            this.BigTetroList[15].SetTrap();
            this.BigTetroList[16].SetTrap();
            this.BigTetroList[17].SetTrap();
            this.BigTetroList[18].SetTrap();
            this.BigTetroList[20].SetTrap();
            this.BigTetroList[21].SetTrap();
            this.BigTetroList[22].SetTrap();
            this.BigTetroList[23].SetTrap();
            this.BigTetroList[24].SetTrap();
            this.BigTetroList[26].SetTrap();
            this.BigTetroList[27].SetTrap();
            this.BigTetroList[29].SetTrap();
            this.BigTetroList[30].SetTrap();
            this.BigTetroList[32].SetTrap();
            this.BigTetroList[33].SetTrap();
            this.BigTetroList[35].SetTrap();
            this.BigTetroList[36].SetTrap();
            this.BigTetroList[37].SetTrap();
            this.BigTetroList[38].SetTrap();
            this.BigTetroList[39].SetTrap();
            this.BigTetroList[41].SetTrap();
            this.BigTetroList[42].SetTrap();
            this.BigTetroList[43].SetTrap();
            this.BigTetroList[44].SetTrap();
            this.BigTetroList[45].SetTrap();
            this.BigTetroList[47].SetTrap();
        }

        #endregion

        #region GENERATED CODE
	/// <summary>
	/// Read-only access to the screen's own collision shapes. The player is pushed out of them each
	/// frame, and saw enemies bounce off them.
	/// </summary>
	public FlatRedBall.Math.Geometry.ShapeCollection PlayerCollision
	{
		get
		{
			return mPlayerCollision;
		}
	}
    public QuanticBossScreen()
    {
    }
    
    /// <summary>
    /// Loads static content and this screen's player collision file, and creates the wave manager
    /// and room waves before the base initialisation runs.
    /// </summary>
    public override void Initialize(bool addToManagers)
    {
        LoadStaticContent(this.ContentManagerName);
        PlayerCollisionFile = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/screens/quanticbossscreen/playercollisionfile.shcx", this.ContentManagerName);
        // The property and the file field refer to the same ShapeCollection, so changes through
        // either affect both.
        mPlayerCollision = PlayerCollisionFile;
        mWaveManager = new IxnoVik.Entities.WaveManagement.WaveManager(ContentManagerName, false);
        mWaveManager.Name = "mWaveManager";
        mRoomWaves = new IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves(ContentManagerName, false);
        mRoomWaves.Name = "mRoomWaves";
        
        
        
        base.Initialize(addToManagers);
    }
    /// <summary>
    /// CustomInitialize runs only after base.AddToManagers returns, so it can use whatever the base
    /// set up there.
    /// </summary>
    public override void AddToManagers()
    {
        
        
        base.AddToManagers();
        this.CustomInitialize();
    }
    /// <summary>
    /// Waves and room logic run only while unpaused. CustomActivity runs after the base activity
    /// and is skipped once the activity has finished.
    /// </summary>
    public override void Activity(bool firstTimeCalled)
    {
        
        
        if (!IsPaused)
        {
            
            WaveManager.Activity();
        RoomWaves.Activity();
        }
        
        base.Activity(firstTimeCalled);
        if (!IsActivityFinished)
        {
            this.CustomActivity(firstTimeCalled);
        }
        
        
    }
    /// <summary>
    /// Tears down every entity and bullet factory, the wave objects and the collision file, then
    /// the base screen. CustomDestroy runs last, after base.Destroy, and releases the HUD windows,
    /// sound and particles.
    /// </summary>
    public override void Destroy()
    {
        
        
        IxnoVik.Factories.BaseEnemyFactory.Destroy();
        IxnoVik.Factories.ArmoredChaseEnemyFactory.Destroy();
        IxnoVik.Factories.BarrelFactory.Destroy();
        IxnoVik.Factories.BigTetrominoFactory.Destroy();
        IxnoVik.Factories.ButterflyEnemyFactory.Destroy();
        IxnoVik.Factories.ChargeEnemyFactory.Destroy();
        IxnoVik.Factories.ChaseEnemyFactory.Destroy();
        IxnoVik.Factories.CrawlerDropEnemyFactory.Destroy();
        IxnoVik.Factories.CrawlerEnemyFactory.Destroy();
        IxnoVik.Factories.DislokEnemyFactory.Destroy();
        IxnoVik.Factories.DodgeEnemyFactory.Destroy();
        IxnoVik.Factories.EliteChaseEnemyFactory.Destroy();
        IxnoVik.Factories.EMPBarrelFactory.Destroy();
        IxnoVik.Factories.EMPDislokEnemyFactory.Destroy();
        IxnoVik.Factories.EMPShootEnemyFactory.Destroy();
        IxnoVik.Factories.EnergyEnemyFactory.Destroy();
        IxnoVik.Factories.EvadeEnemyFactory.Destroy();
        IxnoVik.Factories.ExplosionZoneEnemyFactory.Destroy();
        IxnoVik.Factories.ExplosiveBarrelFactory.Destroy();
        IxnoVik.Factories.GrapinEnemyFactory.Destroy();
        IxnoVik.Factories.GuidedMissileEnemyFactory.Destroy();
        IxnoVik.Factories.HidingTurretEnemyFactory.Destroy();
        IxnoVik.Factories.IceBossFakeEnemyFactory.Destroy();
        IxnoVik.Factories.KamikazeEnemyFactory.Destroy();
        IxnoVik.Factories.MineEnemyFactory.Destroy();
        IxnoVik.Factories.MissileLauncherEnemyFactory.Destroy();
        IxnoVik.Factories.PounderEnemyFactory.Destroy();
        IxnoVik.Factories.PowerUpEnemyFactory.Destroy();
        IxnoVik.Factories.QuadraEnemyFactory.Destroy();
        IxnoVik.Factories.RepairEnemyFactory.Destroy();
        IxnoVik.Factories.SawEnemyFactory.Destroy();
        IxnoVik.Factories.ScriptedTurretEnemyFactory.Destroy();
        IxnoVik.Factories.ShieldedEnemyFactory.Destroy();
        IxnoVik.Factories.ShooterEnemyFactory.Destroy();
        IxnoVik.Factories.ShooterTripleEnemyFactory.Destroy();
        IxnoVik.Factories.SI_BlocEnemyFactory.Destroy();
        IxnoVik.Factories.SI_BombEnemyFactory.Destroy();
        IxnoVik.Factories.SI_FreezeEnemyFactory.Destroy();
        IxnoVik.Factories.SI_TurretEnemyFactory.Destroy();
        IxnoVik.Factories.SlowBarrelFactory.Destroy();
        IxnoVik.Factories.SnakeEnemyFactory.Destroy();
        IxnoVik.Factories.SniperEnemyFactory.Destroy();
        IxnoVik.Factories.SplitEnemyFactory.Destroy();
        IxnoVik.Factories.StalactiteFactory.Destroy();
        IxnoVik.Factories.TankerEnemyFactory.Destroy();
        IxnoVik.Factories.TankerShootEnemyFactory.Destroy();
        IxnoVik.Factories.TorchEnemyFactory.Destroy();
        IxnoVik.Factories.TrapEnemyFactory.Destroy();
        IxnoVik.Factories.TriangleEnemyFactory.Destroy();
        IxnoVik.Factories.TurretEnemyFactory.Destroy();
        IxnoVik.Factories.TwinEnemyFactory.Destroy();
        IxnoVik.Factories.DestructibleObjectFactory.Destroy();
        
        IxnoVik.Factories.GenericBulletFactory.Destroy();
        IxnoVik.Factories.AntiShieldBulletFactory.Destroy();
        IxnoVik.Factories.BaseBulletFactory.Destroy();
        IxnoVik.Factories.BigBulletFactory.Destroy();
        IxnoVik.Factories.BouncingBulletFactory.Destroy();
        IxnoVik.Factories.EMPEnemyBulletFactory.Destroy();
        IxnoVik.Factories.EnemyBulletFactory.Destroy();
        IxnoVik.Factories.LaserBulletFactory.Destroy();
        IxnoVik.Factories.MultiShootBulletFactory.Destroy();
        IxnoVik.Factories.QuadrupleEnemyBulletFactory.Destroy();
        IxnoVik.Factories.SingleEnemyBulletFactory.Destroy();
        IxnoVik.Factories.SlowBulletFactory.Destroy();
        IxnoVik.Factories.TankerEnemyBulletFactory.Destroy();
        IxnoVik.Factories.TripleBulletFactory.Destroy();
        if ((WaveManager != null))
        {
            WaveManager.Destroy();
        }
        if ((RoomWaves != null))
        {
            RoomWaves.Destroy();
        }
        PlayerCollisionFile.RemoveFromManagers(ContentManagerName != "Global");
        
        
        base.Destroy();
        
        
        this.CustomDestroy();
    }
    /// <summary>
    /// Sets the camera offset from the player and the field of view. With the player at (0, 0), the
    /// camera aims for (0, -30, 40) before clamping.
    /// </summary>
    public override void PostInitialize()
    {
        base.PostInitialize();
        this.CameraPositionX = 0F;
        this.CameraPositionY = -30F;
        this.CameraPositionZ = 40F;
        this.FieldOfView = 0.35F;
    }
    /// <summary>
    /// The collision file and wave objects are added to this screen's layer after the base objects.
    /// </summary>
    public override void AddToManagersBottomUp()
    {
        
        
        base.AddToManagersBottomUp();
        PlayerCollisionFile.AddToManagers(mLayer);
        WaveManager.AddToManagers(mLayer);
        RoomWaves.AddToManagers(mLayer);
        
        
            
    }
    public override void ConvertToManuallyUpdated()
    {
        
        
        base.ConvertToManuallyUpdated();
        WaveManager.ConvertToManuallyUpdated();
        RoomWaves.ConvertToManuallyUpdated();
        
        
    }
    /// <summary>
    /// Loads the static content of the wave manager, room waves, exit gate and score manager, then
    /// runs the empty custom hook.
    /// </summary>
    public static void LoadStaticContent(string contentManagerName)
    {
        IxnoVik.Entities.WaveManagement.WaveManager.LoadStaticContent(contentManagerName);
        IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves.LoadStaticContent(contentManagerName);
        IxnoVik.Entities.Decor.ExitGate.LoadStaticContent(contentManagerName);
        IxnoVik.Entities.ScoreManager.LoadStaticContent(contentManagerName);
        CustomLoadStaticContent(contentManagerName);
    }
    /// <summary>
    /// Always returns null for any member name.
    /// </summary>
    private object GetMember(string memberName)
    {
        return null;
    }
	#endregion 
	}
	
}
