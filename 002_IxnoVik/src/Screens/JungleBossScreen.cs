/*
 * Runs a boss fight on a 9 by 7 floor of square cells that can rise out of the ground. A raised
 * cell hits the player standing on it and blocks movement and bullets. A timed intro (visit,
 * rumble, dialog) ends by spawning the boss and opening its life bar; after that, while the boss
 * AI is in its Think state, a new cell pattern is chosen after each random wait. Patterns only
 * write per-cell timers into _shake_timer; each frame UpdateCellsPattern turns those timers into a
 * warning glow and jitter, then into cell heights, and CheckCellsCollisions rebuilds the blocking
 * shapes from those heights. Nine floor slots hold pipe models with attached grids that
 * ExplodePipe and ShakePipe can break or jitter. AddToManagers must run before Activity, because
 * CustomInitialize, reached from it, allocates every per-cell array the updates index.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using FlatRedBall.Input;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;

using IxnoVik.Entities;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using IxnoVik.Factories;
using IxnoVik.HUD;
using IxnoVik.Screens;
using IxnoVik.Entities.AI;
using IxnoVik.Locales;
using IxnoVik.GraphicEngine;
using IxnoVik.GlobalDataClasses;

using NorroLor;

using Microsoft.Xna.Framework.Audio;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace IxnoVik.Screens
{
    /// <summary>
    /// The overrides near the end of the class wire the wave managers into the base screen
    /// lifecycle and call the Custom* methods at fixed points: CustomInitialize after
    /// base.AddToManagers, CustomActivity after base.Activity, and CustomDestroy after
    /// base.Destroy.
    /// </summary>
    public class JungleBossScreen : GameplayScreen
    {
        // An enum describing the different states of the boss intro.
        private enum JungleBossIntroState
        {
            /// <summary>
            /// UpdateJungleBossIntro steps through these in order each time its timer runs out:
            /// Visit lasts VisitTime seconds, Shake 3.5 s with camera shake, Dialog 0.5 s, and
            /// entering Done spawns the boss.
            /// </summary>
            Visit,
            Shake,
            Dialog,
            Done,
        }
        
        // A reference to the boss.
        public JungleBossEnemy _boss;

        // An enum describing the different cell patterns.
        private enum CellsPattern
        {
            // An horizantal line that shakes after a while.
            RandomLine,
            // A vertical line that shakes after a while.
            RandomColumn,
            // Both an horizontal and a vertical line that shake after a while.
            RandomLineColumn,
            /// <summary>
            /// The values below have no comment of their own. Their numeric order matters:
            /// RandomShakeCellsPattern draws phase p from values 4p to 4p+3. That makes 0-3
            /// (RandomLine to Cross), 4-7 (HalfLines to DiagonalsDownUp) and 8-11 (OneOnTwo to
            /// Trigger) one band each, so reordering moves patterns between boss phases.
            /// </summary>
            Cross,
            HalfLines,
            HalfColumns,
            DiagonalsUpDown,
            DiagonalsDownUp,
            OneOnTwo,
            Tetrominos,
            Rectangles,
            Trigger,

            /// <summary>
            /// Equals the count of real patterns, 12. It is the divisor for the phase bands and the
            /// starting value of _previous_pattern, which no draw from the bands 0-11 can match.
            /// </summary>
            PatternsNb,
        };

        // The time which the player is allowed to visit the room.
        public float VisitTime = 3f;

        // The number of cells in one line.
        private static int ROOM_CELLS_WIDTH = 9;

        // The number of cells in one column.
        private static int ROOM_CELLS_HEIGHT = 7;

        // The size of one cell.
        private static float ROOM_CELLS_SIZE = 5f;

        // The maximum height of a shaking cell.
        private static float SHAKE_MAX_HEIGHT = 2f;

        private SPG_ModelDrawableBatch[] _floor_cells;
        /// <summary>
        /// Grid models on the nine pipe cells, indexed like _pipes_positions (0 to 8, row by row).
        /// Each is attached to its pipe cell so it follows the cell's movement.
        /// </summary>
        private SPG_ModelDrawableBatch[] _pipe_grids;

        /// <summary>
        /// One hidden rectangle per cell, with the same indexing as _floor_cells, kept for the
        /// screen's whole lifetime. _collision is emptied and refilled each frame with only the
        /// rectangles of raised cells, so flat cells neither block the player nor stop bullets.
        /// </summary>
        private AxisAlignedRectangle[] _collisions;
        private ShapeCollection _collision;

        /// <summary>
        /// Rest positions of the nine pipe cells, all with Z 0. ExplodePipe and ShakePipe place the
        /// pipe cells relative to these, so repeated jitter never drifts away from the grid.
        /// </summary>
        private List<Microsoft.Xna.Framework.Vector3> _pipes_positions;

        /// <summary>
        /// A single explosion particle system, kept alive and replayed at each grid that breaks.
        /// </summary>
        private SPG_ParticleHandler _explosion;

        /// <summary>
        /// Seconds until the next random pattern. While it is above zero the pattern methods only
        /// count it down and return.
        /// </summary>
        private float _global_shake_timer;

        /// <summary>
        /// Remaining rise time per cell, with the same indexing as _floor_cells. Zero means flat. A
        /// pattern sets a cell to JungleBossAI.ShakeCellsTime, and UpdateCellsPattern counts it
        /// down, derives the height from it and clamps it to exactly 0 at the end.
        /// </summary>
        private float[] _shake_timer;

        /// <summary>
        /// Warning countdown that runs before queued cells rise. While it is above zero the cell
        /// timers are frozen, and queued cells only glow and jitter in place.
        /// </summary>
        private float _prewave_timer;

        // store the previous pattern to avoid to have the same twice in a row
        private CellsPattern _previous_pattern;

        // The line currently shaking.
        private int _shaking_line;
        // The column currently shaking.
        private int _shaking_column;

        // The current boss intro state.
        private JungleBossIntroState _intro_state;

        // A timer of the boss intro state.
        private float _jungle_timer;

        // Our reference to our progress bar
        private HUD_Sprite _progress_bar;
        /// <summary>
        /// Holds the window registered as "ProgressBar" with the boss bar texture. The window
        /// registered as "ProgressBarFill" is held in _progress_bar, and its HorizontalFill follows
        /// the boss's life.
        /// </summary>
        private HUD_Sprite _progress_bar_fill;
        /// <summary>
        /// Text window that opens the first frame the exit gate is active after the boss has
        /// spawned.
        /// </summary>
        private HUD_Sprite _progress_bar_text;

        /// <summary>
        /// Set once a grid has been swapped for its broken model, so the explosion, the model swap
        /// and the sound happen at most once per grid.
        /// </summary>
        private bool[] _pipe_grids_broken;

        /// <summary>
        /// Looping boss sounds created on first need in RefreshLoop. After that they are paused and
        /// resumed instead of being recreated.
        /// </summary>
        private Cue _enemy_loop;
        private Cue _berserk_loop;
        /// <summary>
        /// One-shot warning rumble. It stays non-null while it plays, so the many queued cells of
        /// one warning start it only once.
        /// </summary>
        private Cue _rumble_sound;

        /// <summary>
        /// Returns the list itself, so callers see and share the same nine rest positions the
        /// screen uses.
        /// </summary>
        public List<Microsoft.Xna.Framework.Vector3> PipesPositions
        {
            get { return _pipes_positions; }
        }

        /// <summary>
        /// Method custom screen init
        /// </summary>
        public void CustomInitialize()
        {
            // Must come first: AddFloorCells allocates the cell, timer and collision arrays that
            // every later update indexes, and sets the line and column sentinels.
            AddFloorCells();

            // The intro starts in Visit and leaves it after VisitTime seconds.
            _intro_state = JungleBossIntroState.Visit;
            _jungle_timer = VisitTime;

            // PatternsNb is not a real pattern, so the very first draw is never treated as a
            // repeat.
            _previous_pattern = CellsPattern.PatternsNb;

            // progress bar load textures
            SP_Game.HUDManager.LoadTexture("InGame/Progression_Bar_Boss");
            SP_Game.HUDManager.LoadTexture("InGame/Health_Bar_Fill");

            // progress bar fill
            _progress_bar_fill = SP_Game.HUDManager.AddWindow("ProgressBar", "InGame/Progression_Bar_Boss", new Microsoft.Xna.Framework.Vector2(0.5f, 0.07f));

            // progress bar
            _progress_bar = SP_Game.HUDManager.AddWindow("ProgressBarFill", "InGame/Health_Bar_Fill", new Microsoft.Xna.Framework.Vector2(0.5f, 0.07f));
            _progress_bar.Depth -= 5;

            // progress bar texte
            _progress_bar_text = SP_Game.HUDManager.AddWindow("ProgressText", "", new Microsoft.Xna.Framework.Vector2(0.5f, 0.06f));
            _progress_bar_text.ActiveTextPulsation = true;
            _progress_bar_text.TextCentered = true;
            _progress_bar_text.SetTextColor(255, 255, 255);
            // The text is set now, but the window only opens in CustomActivity once the exit gate
            // has become active.
            _progress_bar_text.SetText(Strings.Progress_Bar_Done);
            _progress_bar_text.TextFontSize = 14;
            _progress_bar_text.Depth -= 100;

            GameplayScreen.IsBossMode = true;


            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                RoomWaves.GenerateBossScoreLevel(2);

        }

        /// <summary>
        /// Method custom screen activity
        /// </summary>
        public void CustomActivity(bool firstTimeCalled)
        {
            // Runs before the pause check so its else branch can pause the boss loops while the
            // game is paused. After the return below, nothing else in the grid or intro advances.
            RefreshLoop();

            if (IsPaused)
                return;

            //Update custom health bar
            if (_boss != null)
            {
                // Fraction of life left, e.g. FloatLife 300 of MaxLife 1200 gives a fill of 0.25.
                // This only runs once the boss exists, so the bar is not touched during the intro.
                _progress_bar.HorizontalFill = (float)_boss.FloatLife / (float)_boss.MaxLife;

                // The _done flag makes this run a single time: on the first frame the gate is
                // active, the life bar starts pulsing and the text window opens.
                if(_done == false && ExitGate.IsActive == true)
                {
                    _progress_bar.DrawableBatch.MaxPulsation = 1.2;
                    _progress_bar.Pulsation = 2.0f;
                    _progress_bar_text.Open();

                    _done = true;
                }
            }

            float delta_time = TimeManager.SecondDifference;

            // The order matters: the intro first, then the cell heights, then collisions against
            // those new heights, and last a possible new pattern whose warning begins on the next
            // frame.
            UpdateJungleBossIntro(delta_time);

            UpdateCellsPattern(delta_time);

            CheckCellsCollisions();

            // in phase 2 and 3 there random shake cells
            if (_intro_state == JungleBossIntroState.Done && _boss.AI.State == EnnemyState.Think)
            {
                RandomShakeCellsPattern(delta_time);
            }
        }
        
        public void RefreshLoop()
        {
            // The loops play only while the boss exists, the game is not paused, and the boss is
            // both out and active; in every other case the else branch pauses them.
            if (_boss != null && !this.IsPaused && _boss.IsOut && _boss.IsActive)
            {
                // Maps the game plane's X and Y onto the audio X and Z axes with height 0, so the
                // loops are positioned at the boss.
                SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(_boss.X, 0.0f, _boss.Y);

                // The loop is created on the first qualifying frame; on later frames only its 3D
                // position is refreshed.
                if(_enemy_loop == null)
                    _enemy_loop = SP_Game.AudioManager.Play3DLoopSound("Boss_02_Monster_Loop_01");
                else
                    _enemy_loop.Apply3D(SP_Game.AudioManager.Listener, SP_Game.AudioManager.Emitter);

                // The berserk loop is created on the first frame the boss is berserk and then
                // repositioned each frame while that lasts.
                if (_berserk_loop == null && _boss.Berserk)
                    _berserk_loop = SP_Game.AudioManager.Play3DLoopSound("Boss_02_Invincible_Loop_01");
                else if (_boss.Berserk)
                    _berserk_loop.Apply3D(SP_Game.AudioManager.Listener, SP_Game.AudioManager.Emitter);
                
                // Resumes a loop that the else branch paused, for example after the game is
                // unpaused.
                if(_enemy_loop.IsPaused)
                    _enemy_loop.Resume();

                if (_boss.Berserk && _berserk_loop.IsPaused)
                    _berserk_loop.Resume();
            }
            else
            {
                // Pausing rather than stopping keeps the cue, so the same sound resumes where it
                // left off.
                if(_enemy_loop != null && !_enemy_loop.IsPaused)
                    _enemy_loop.Pause();

                if(_berserk_loop != null && !_berserk_loop.IsPaused)
                    _berserk_loop.Pause();
            }
        }

        /// <summary>
        /// Method custom screen destroy
        /// </summary>
        public void CustomDestroy()
        {
            // All three windows are created together in CustomInitialize, so checking one of them
            // covers all three.
            if (_progress_bar != null)
            {
                SP_Game.HUDManager.RemoveWindow(_progress_bar);
                SP_Game.HUDManager.RemoveWindow(_progress_bar_fill);
                SP_Game.HUDManager.RemoveWindow(_progress_bar_text);

                _progress_bar = null;
                _progress_bar_fill = null;
                _progress_bar_text = null;
            }

            // Emptying the collection first means RemoveFromManagers acts on no rectangles. All 63
            // rectangles, raised or flat, are then removed one by one from _collisions.
            _collision.AxisAlignedRectangles.Clear();
            _collision.RemoveFromManagers();

            for (int i = 0; i < _collisions.Length; ++i)
                ShapeManager.Remove(_collisions[i]);

            if(_explosion != null)
            {
                RenderManager.Instance.RemoveParticle(_explosion);
                _explosion = null;
            }

            // Each grid is detached from its pipe cell before its model is removed.
            for(int i = 0; i < _pipe_grids.Length; ++i)
            {
                if (_pipe_grids[i] != null)
                {
                    _pipe_grids[i].Detach();
                    RenderManager.Instance.RemoveModel(_pipe_grids[i]);
                    _pipe_grids[i] = null;
                }
            }

            // This also removes the nine pipe models, which occupy floor cell slots.
            for (int i = 0; i < _floor_cells.Length; ++i)
            {
                if (_floor_cells[i] != null)
                {
                    RenderManager.Instance.RemoveModel(_floor_cells[i]);
                    _floor_cells[i] = null;
                }
            }

            if (_enemy_loop != null)
                _enemy_loop = null;

            if (_rumble_sound != null)
                _rumble_sound = null;

            if (_berserk_loop != null)
                _berserk_loop = null;
        }

        /// <summary>
        /// Method custom Static Content
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        { }

        // Runs the boss intro sequence and spawns the boss at its end.
        protected void UpdateJungleBossIntro(float delta_time)
        {
            // Once Done is reached the method returns immediately, so it costs nothing for the
            // rest of the fight.
            if (_intro_state == JungleBossIntroState.Done)
                return;
            
            // only decrease the timer when the timer can be decreased
            if (!this.IsPaused)
                _jungle_timer -= delta_time;

            // Each step sets a fixed new timer instead of carrying over the overshoot. With the
            // default VisitTime the boss appears after 3 + 3.5 + 0.5 = 7 seconds of unpaused play.
            if(_jungle_timer <= 0f)
            {
                switch(_intro_state)
                {
                    // Visit is over: the camera shake and the rumble sound start and last 3.5 s.
                    case JungleBossIntroState.Visit:
                        _intro_state = JungleBossIntroState.Shake;
                        _jungle_timer = 3.5f;
                        CameraShake = 2f;

                        SP_Game.AudioManager.PlaySound("Boss_02_Intro_Rumble_OS_01");
                        break;
                    case JungleBossIntroState.Shake:
                        // With _no_dialog set the dialog is skipped, but the state still moves on
                        // to Dialog.
                        if(!_no_dialog)
                            SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "JungleBoss_Intro01", 0.0001f);
                        _intro_state = JungleBossIntroState.Dialog;
                        _jungle_timer = 0.5f;
                        // The camera shake ends as the dialog begins.
                        CameraShake = 0f;
                        break;
                    case JungleBossIntroState.Dialog:
                        _intro_state = JungleBossIntroState.Done;
                        
                        // wait to spawn the boss so that the player can see the grid fully broken
                        // as well as the warning texts
                        AddAndInitBoss();

                        // Plays the boss music cue and opens both life bar windows; the fill
                        // window is opened through its own field.
                        SP_Game.AudioManager.PlaySound("Stage1Boss");

                        SP_Game.HUDManager.OpenWindow("ProgressBar");

                        _progress_bar.Open();
                        
                        break;
                }
            }
        }
        
        /// <summary>
        /// Update boss victory conditions
        /// </summary>
        protected override void UpdateVictoryConditions()
        {
            // Nothing is checked once the level-completed screen is showing.
            if (!_is_in_level_completed_screen)
            {
                //Enemy dying
                // when we boss dies gate is activated
                if (!ExitGate.IsActive)
                {
                    // the gate opens once no enemy is left
                    if (_intro_state == JungleBossIntroState.Done && Enemies.Count == 0)
                    {
                        // Checking for Done keeps the gate closed during the intro, when the enemy
                        // list is still empty because the boss has not spawned yet.
                        ExitGate.Activate();
                    }
                }
                else
                {
                    //Test if players is in the gate area
                    if (PlayerInstance.HitCollision.CollideAgainst(ExitGate.GateCollision))
                    {
                        // Advances the exit sequence while the player's hit shape overlaps the
                        // gate area.
                        UpdateExitEffect();
                    }
                    else
                    {
                        // Leaving the gate clears the confirmation and restarts the countdown from
                        // the full RoomWaves.TimeToExitRoom, so the player has to stay in the gate
                        // for the whole time.
                        ExitGate.UnConfirm();
                        _exit_timer = RoomWaves.TimeToExitRoom;
                    }
                }
            }
        }
        
        /// <summary>
        /// No spawner in boss mode
        /// </summary>
        protected sealed override void UpdateSpawnerMode()
        { }

        /// <summary>
        /// Hits the player when their cell is raised, then makes every raised cell solid for the
        /// player and for bullets for this frame.
        /// </summary>
        private void CheckCellsCollisions()
        {
            // Maps the player's position to a cell. Cell centers lie at X = 5 * (c - 4) and Y = 5
            // * (3 - l), because 9 / 2 and 7 / 2 are integer divisions giving 4 and 3. At X = 0, Y
            // = 0: column (0 + 2.5 + 20) / 5 = 4.5, truncated to 4, and line (-(0 - 2.5) + 15) / 5
            // = 3.5, truncated to 3, the center cell.
            int line = (int)((-(PlayerInstance.Y - ROOM_CELLS_SIZE / 2) + ROOM_CELLS_HEIGHT / 2 * ROOM_CELLS_SIZE) / ROOM_CELLS_SIZE);
            int column = (int)((PlayerInstance.X + ROOM_CELLS_SIZE / 2 + ROOM_CELLS_WIDTH / 2 * ROOM_CELLS_SIZE) / ROOM_CELLS_SIZE);

            bool got_hit = false;
            // Uses the player's position before the push-out below moves them off the raised cell.
            if (_floor_cells[line * ROOM_CELLS_WIDTH + column].Z > 0f && PlayerInstance.IsActive)
            {
                PlayerInstance.GotHit();
                got_hit = true;
            }

            // The collection is rebuilt from scratch, so a cell that settled back to 0 stops
            // blocking on this same frame.
            _collision.AxisAlignedRectangles.Clear();

            for (int l = 0; l < ROOM_CELLS_HEIGHT; ++l)
            {
                for (int c = 0; c < ROOM_CELLS_WIDTH; ++c)
                {
                    if (_floor_cells[l * ROOM_CELLS_WIDTH + c].Z > 0f)
                    {
                        AxisAlignedRectangle r = _collisions[l * ROOM_CELLS_WIDTH + c];

                        // only if the cell is actually going to shake down
                        if (_shake_timer[l * ROOM_CELLS_WIDTH + c] >= JungleBossAI.ShakeCellsTime * 0.5f)
                        {
                            // Early in its time the box grows with the height, e.g. Z = 1 gives a
                            // half-extent of 2.5 * 1 / 2 = 1.25. Later the box stays full size
                            // until Z reaches 0 and the cell leaves the collection.
                            r.ScaleX = ROOM_CELLS_SIZE * 0.5f * _floor_cells[l * ROOM_CELLS_WIDTH + c].Z / SHAKE_MAX_HEIGHT;
                            r.ScaleY = ROOM_CELLS_SIZE * 0.5f * _floor_cells[l * ROOM_CELLS_WIDTH + c].Z / SHAKE_MAX_HEIGHT;
                        }
                        else
                        {
                            r.ScaleX = ROOM_CELLS_SIZE * 0.5f;
                            r.ScaleY = ROOM_CELLS_SIZE * 0.5f;
                        }

                        _collision.AxisAlignedRectangles.Add(r);

                        // A hit cuts every raised cell's remaining time to 0.5 s.
                        if (got_hit)
                            _shake_timer[l * ROOM_CELLS_WIDTH + c] = 0.5f;
                    }
                }
            }

            // With the player's mass 0 and the cells' mass 1, the player is the one moved out of
            // the raised cells, and the cells stay put.
            if(PlayerInstance.IsActive)
                PlayerInstance.PlayerCollision.CollideAgainstMove(_collision, 0f, 1f);

            // Bullets are tested against the same raised cells, so a raised cell stops them the
            // same way it blocks the player.
            for (int i = 0; i < BulletInstances.Count; ++i )
                BulletInstances[i].ManageCollision(_collision);
        }
        
        /// <summary>
        /// Shakes a single line or column near the player after a random wait. It uses the same
        /// countdown as RandomShakeCellsPattern.
        /// </summary>
        private void RandomShakeCells(float delta_time) 
        {
            if (_global_shake_timer > 0f)
            {
                _global_shake_timer -= delta_time;
                return;
            }

            double res = FlatRedBallServices.Random.NextDouble();

            // up-left corner position of the player
            int line = (int)((-(PlayerInstance.Y - ROOM_CELLS_SIZE / 2) + ROOM_CELLS_HEIGHT / 2 * ROOM_CELLS_SIZE) / ROOM_CELLS_SIZE);
            int column = (int)((PlayerInstance.X + ROOM_CELLS_SIZE / 2 + ROOM_CELLS_WIDTH / 2 * ROOM_CELLS_SIZE) / ROOM_CELLS_SIZE);

            // Line branch, res in (0.5, 1): above 0.78 it takes line index + 1 (22%), from 0.65 to
            // 0.78 line index - 1 (13%), and otherwise the player's own line. The clamps keep the
            // index within 0..6.
            if (res > 0.5)
            {
                if (res > 0.78)
                    line = System.Math.Min(line + 1, ROOM_CELLS_HEIGHT - 1);
                else if (res > 0.65)
                    line = System.Math.Max(line - 1, 0);

                ShakeCells(line, -1);
            }
            else
            {
                if (res > 0.38)
                    column = System.Math.Min(column + 1, ROOM_CELLS_WIDTH - 1);
                else if (res > 0.65)
                    column = System.Math.Max(column - 1, 0);

                ShakeCells(-1, column);
            }

            // The next wait is a base time plus a random part, e.g. with values 2 and 1 it falls
            // in [2, 3) seconds.
            _global_shake_timer = _boss.AI._time_between_shake_cells + (float)FlatRedBallServices.Random.NextDouble() * _boss.AI._time_between_shake_cells_hysteresis;
        }

        /// <summary>
        /// After a random wait, draws a cell pattern from the band of the boss's current phase and
        /// queues it with a warning period.
        /// </summary>
        private void RandomShakeCellsPattern(float delta_time)
        {
            if (_global_shake_timer > 0f)
            {
                _global_shake_timer -= delta_time;
                return;
            }

            // up-left corner position of the player
            int line = (int)((-(PlayerInstance.Y - ROOM_CELLS_SIZE / 2) + ROOM_CELLS_HEIGHT / 2 * ROOM_CELLS_SIZE) / ROOM_CELLS_SIZE);
            // Uses the same mapping as CheckCellsCollisions, and the Random* cases below offset
            // from it. The draw that follows picks from the phase's band: phase 1 gives 1 * 12 / 3
            // = 4 plus NextDouble() * 12 / 3 in [0, 4), truncated to 4..7.
            int column = (int)((PlayerInstance.X + ROOM_CELLS_SIZE / 2 + ROOM_CELLS_WIDTH / 2 * ROOM_CELLS_SIZE) / ROOM_CELLS_SIZE);

            // randomly select pattern wether the current phase of boss
            // to make it more challenging
            CellsPattern pattern = (CellsPattern)(int)(_boss.AI._current_phase * (int)CellsPattern.PatternsNb / 3 + FlatRedBallServices.Random.NextDouble() * (int)CellsPattern.PatternsNb / 3);

            // Useless to repeat the same pattern
            if (pattern == _previous_pattern)
            {
                // Slight rewrite due to risk of infinity loop
                if (_boss.AI._current_phase < 2)
                    pattern += 1;
                else
                    pattern -= 1;
            }
            // A repeat is moved by one step, e.g. phase 0 drawing Cross (3) twice gets HalfLines
            // (4) from the next band, and phase 2 drawing OneOnTwo (8) twice gets DiagonalsDownUp
            // (7). The adjusted value is stored, so the next draw is compared against what
            // actually ran.
            _previous_pattern = pattern;

            switch(pattern)
            {
                // Picks the line next to the player's, with even odds for + 1 or - 1. At the top
                // or bottom edge the clamp keeps the player's own line.
                case CellsPattern.RandomLine:
                    if (FlatRedBallServices.Random.NextDouble() > 0.5)
                        line = System.Math.Min(line + 1, ROOM_CELLS_HEIGHT - 1);
                    else
                        line = System.Math.Max(line - 1, 0);

                    ShakeCells(line, -1);
                    break;
                // The same choice applied to the column, clamped to 0..8.
                case CellsPattern.RandomColumn:
                    if (FlatRedBallServices.Random.NextDouble() > 0.5)
                        column = System.Math.Min(column + 1, ROOM_CELLS_WIDTH - 1);
                    else
                        column = System.Math.Max(column - 1, 0);

                    ShakeCells(-1, column);
                    break;
                // One neighboring line and one neighboring column are chosen independently, and
                // ShakeCells queues both as a cross.
                case CellsPattern.RandomLineColumn:
                    if (FlatRedBallServices.Random.NextDouble() > 0.5)
                        line = System.Math.Min(line + 1, ROOM_CELLS_HEIGHT - 1);
                    else
                        line = System.Math.Max(line - 1, 0);

                    if (FlatRedBallServices.Random.NextDouble() > 0.5)
                        column = System.Math.Min(column + 1, ROOM_CELLS_WIDTH - 1);
                    else
                        column = System.Math.Max(column - 1, 0);

                    ShakeCells(line, column);
                    break;
                case CellsPattern.HalfLines:
                    int start = 0;
                    if(FlatRedBallServices.Random.NextDouble() > 0.5)
                        start = 1;

                    bool shake_line = true;
                    for(int l = start; l < ROOM_CELLS_HEIGHT; ++l)
                    {
                        if(shake_line)
                            ShakeCells(l, -1);
                        shake_line = !shake_line;
                    }
                    break;
                // Every other column: columns 0, 2, 4, 6, 8 or columns 1, 3, 5, 7.
                case CellsPattern.HalfColumns:
                    int start_column = 0;
                    if (FlatRedBallServices.Random.NextDouble() > 0.5)
                        start_column = 1;

                    bool shake_column = true;
                    for (int c = start_column; c < ROOM_CELLS_WIDTH; ++c)
                    {
                        if (shake_column)
                            ShakeCells(-1, c);
                        shake_column = !shake_column;
                    }
                    break;
                // The flag flips once per cell and carries across the end of each line. Since a
                // line has 9 cells, an odd number, cell (l, c) is picked when l + c has the
                // start's parity, which gives a checkerboard. With start true, cells (0, 0) and
                // (1, 1) rise and (1, 0) stays flat.
                case CellsPattern.OneOnTwo:
                    bool start_lines = FlatRedBallServices.Random.NextDouble() > 0.5;
                    
                    for(int l = 0; l < ROOM_CELLS_HEIGHT; ++l)
                    {
                        for(int c = 0; c < ROOM_CELLS_WIDTH; ++c)
                        {
                            if (start_lines)
                                _shake_timer[l * ROOM_CELLS_WIDTH + c] = JungleBossAI.ShakeCellsTime;

                            start_lines = !start_lines;
                        }
                    }
                    break;
                case CellsPattern.DiagonalsUpDown:
                    int cl = 0;
                    for(int l = 0; l < ROOM_CELLS_HEIGHT; ++l)
                    {
                        for (int c = 0; c < ROOM_CELLS_WIDTH; ++c)
                        {
                            if(c % 3 == cl % 3)
                                _shake_timer[l * ROOM_CELLS_WIDTH + c] = JungleBossAI.ShakeCellsTime;
                        }
                        cl++;
                    }
                    break;
                case CellsPattern.DiagonalsDownUp:
                    int ll = ROOM_CELLS_WIDTH - 1;
                    for (int l = 0; l < ROOM_CELLS_HEIGHT; ++l)
                    {
                        for (int c = 0; c < ROOM_CELLS_WIDTH; ++c)
                        {
                            if (c % 3 == ll % 3)
                                _shake_timer[l * ROOM_CELLS_WIDTH + c] = JungleBossAI.ShakeCellsTime;
                        }
                        ll--;
                    }
                    break;
                case CellsPattern.Tetrominos:
                    int l_y = 2;
                    int l_x = -1;
                    for(int l = 0; l < ROOM_CELLS_HEIGHT; ++l)
                    {
                        for (int c = 0; c < ROOM_CELLS_WIDTH; ++c)
                        {
                            if(((l_y + c) % 3 != (l + l_x + 1) % 3) && (l + l_x + 1) % 3 != 0)
                                _shake_timer[l * ROOM_CELLS_WIDTH + c] = JungleBossAI.ShakeCellsTime;
                        }
                    }
                    break;
                case CellsPattern.Rectangles:
                    bool start_rectangle = FlatRedBallServices.Random.NextDouble() > 0.5;

                    for (int l = 0; l < ROOM_CELLS_WIDTH; ++l)
                    {
                        _shake_timer[0 * ROOM_CELLS_WIDTH + l] = JungleBossAI.ShakeCellsTime;
                        _shake_timer[(ROOM_CELLS_HEIGHT - 1) * ROOM_CELLS_WIDTH + l] = JungleBossAI.ShakeCellsTime;
                    }

                    for(int c = 0; c < ROOM_CELLS_HEIGHT; ++c)
                    {
                        _shake_timer[c * ROOM_CELLS_WIDTH + 0] = JungleBossAI.ShakeCellsTime;
                        _shake_timer[c * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 1] = JungleBossAI.ShakeCellsTime;
                    }

                    for(int l = 2; l < ROOM_CELLS_WIDTH - 2; ++l)
                    {
                        _shake_timer[2 * ROOM_CELLS_WIDTH + l] = JungleBossAI.ShakeCellsTime;
                        _shake_timer[4 * ROOM_CELLS_WIDTH + l] = JungleBossAI.ShakeCellsTime;
                    }

                    _shake_timer[3 * ROOM_CELLS_WIDTH + 2] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[3 * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 2 - 1] = JungleBossAI.ShakeCellsTime;
                    
                    // The inversion compares against exactly 0, which matches settled cells
                    // because their timers are clamped to 0. A cell still counting down from an
                    // earlier pattern counts as set and is cleared.
                    if(start_rectangle)
                    {
                        for(int l = 0; l < ROOM_CELLS_HEIGHT; ++l)
                        {
                            for(int c = 0; c < ROOM_CELLS_WIDTH; ++c)
                            {
                                if (_shake_timer[l * ROOM_CELLS_WIDTH + c] == 0f)
                                    _shake_timer[l * ROOM_CELLS_WIDTH + c] = JungleBossAI.ShakeCellsTime;
                                else
                                    _shake_timer[l * ROOM_CELLS_WIDTH + c] = 0f;
                            }
                        }
                    }
                    
                    break;
                case CellsPattern.Cross:

                    _shake_timer[0 * ROOM_CELLS_WIDTH + 0] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[(ROOM_CELLS_HEIGHT - 1) * ROOM_CELLS_WIDTH + 0] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[(ROOM_CELLS_HEIGHT - 1) * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 1] = JungleBossAI.ShakeCellsTime;

                    _shake_timer[0 * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 1] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[1 * ROOM_CELLS_WIDTH + 1] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[(ROOM_CELLS_HEIGHT - 2) * ROOM_CELLS_WIDTH + 1] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[(ROOM_CELLS_HEIGHT - 2) * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 2] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[1 * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 2] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[2 * ROOM_CELLS_WIDTH + 2] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[4 * ROOM_CELLS_WIDTH + 2] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[4 * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 3] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[2 * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 3] = JungleBossAI.ShakeCellsTime;

                    _shake_timer[3 * ROOM_CELLS_WIDTH + 3] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[3 * ROOM_CELLS_WIDTH + 4] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[3 * ROOM_CELLS_WIDTH + 5] = JungleBossAI.ShakeCellsTime;
                    break;
                case CellsPattern.Trigger:
                    for(int l = 0; l < ROOM_CELLS_WIDTH; ++l)
                        _shake_timer[3 * ROOM_CELLS_WIDTH + l] = JungleBossAI.ShakeCellsTime;

                    for(int c = 0; c < ROOM_CELLS_HEIGHT; ++c)
                        _shake_timer[c * ROOM_CELLS_WIDTH + 4] = JungleBossAI.ShakeCellsTime;

                    // Both loops above set the center cell (3, 4), so it is cleared only after
                    // them.
                    _shake_timer[3 * ROOM_CELLS_WIDTH + 4] = 0f;

                    _shake_timer[0 * ROOM_CELLS_WIDTH + 0] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[(ROOM_CELLS_HEIGHT - 1) * ROOM_CELLS_WIDTH + 0] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[(ROOM_CELLS_HEIGHT - 1) * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 1] = JungleBossAI.ShakeCellsTime;

                    _shake_timer[0 * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 1] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[1 * ROOM_CELLS_WIDTH + 1] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[(ROOM_CELLS_HEIGHT - 2) * ROOM_CELLS_WIDTH + 1] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[(ROOM_CELLS_HEIGHT - 2) * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 2] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[1 * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 2] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[1 * ROOM_CELLS_WIDTH + 2] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[(ROOM_CELLS_HEIGHT - 2) * ROOM_CELLS_WIDTH + 2] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[(ROOM_CELLS_HEIGHT - 2) * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 3] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[1 * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 3] = JungleBossAI.ShakeCellsTime;

                    _shake_timer[2 * ROOM_CELLS_WIDTH + 3] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[4 * ROOM_CELLS_WIDTH + 3] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[4 * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 4] = JungleBossAI.ShakeCellsTime;
                    _shake_timer[2 * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 4] = JungleBossAI.ShakeCellsTime;

                    bool start_trigger = FlatRedBallServices.Random.NextDouble() > 0.5;
                    if(start_trigger)
                    {
                        for (int l = 0; l < ROOM_CELLS_HEIGHT; ++l)
                        {
                            for (int c = 0; c < ROOM_CELLS_WIDTH; ++c)
                            {
                                if (_shake_timer[l * ROOM_CELLS_WIDTH + c] == 0f)
                                    _shake_timer[l * ROOM_CELLS_WIDTH + c] = JungleBossAI.ShakeCellsTime;
                                else
                                    _shake_timer[l * ROOM_CELLS_WIDTH + c] = 0f;
                            }
                        }
                    }
                    break;
                // PatternsNb or any other value without a case queues no cells, but the timers
                // below are still reset.
                default:
                    break;
            }

            // Every pattern gets the warning period here, including those that write timers
            // directly without going through ShakeCells.
            _prewave_timer = _boss.AI._preshake_time;
            // Sets the next wait, e.g. with a base time of 2 and a spread of 1 it falls in [2, 3)
            // seconds.
            _global_shake_timer = _boss.AI._time_between_shake_cells + (float)FlatRedBallServices.Random.NextDouble() * _boss.AI._time_between_shake_cells_hysteresis;
        }

        /// <summary>
        /// Queues a whole line, a whole column, or both as a cross; -1 skips that part. It also
        /// records the index for UpdateCells and restarts the warning countdown.
        /// </summary>
        public void ShakeCells(int line, int column)
        {
            if (line >= 0)
            {
                _shaking_line = line;

                _prewave_timer = _boss.AI._preshake_time;

                for(int i = 0; i < ROOM_CELLS_WIDTH; ++i)
                    _shake_timer[_shaking_line * ROOM_CELLS_WIDTH + i] = JungleBossAI.ShakeCellsTime;
            }

            if (column >= 0)
            {
                _shaking_column = column;

                _prewave_timer = _boss.AI._preshake_time;

                for (int i = 0; i < ROOM_CELLS_HEIGHT; ++i)
                    _shake_timer[i * ROOM_CELLS_WIDTH + _shaking_column] = JungleBossAI.ShakeCellsTime;
                   
            }
        }

        /// <summary>
        /// Moves a wave along the recorded line or column. After the warning the first cell starts,
        /// and each later cell starts once its neighbor has used 30% of its time (timer below 0.7 *
        /// ShakeCellsTime). The line or column stops being tracked once its last cell has started.
        /// </summary>
        private void UpdateCells(float delta_time)
        {
            if(_shaking_line != -1)
            {
                if(_prewave_timer > 0f)
                {
                    _prewave_timer -= delta_time;
                    if(_prewave_timer <= 0f)
                    {
                        _prewave_timer = 0f;
                        _shake_timer[_shaking_line * ROOM_CELLS_WIDTH] = JungleBossAI.ShakeCellsTime;
                    }
                }
                else
                {
                    for(int i = 1; i < ROOM_CELLS_WIDTH; ++i)
                    {
                        if (_shake_timer[_shaking_line * ROOM_CELLS_WIDTH + i] == 0f && _shake_timer[_shaking_line * ROOM_CELLS_WIDTH + i - 1] > 0f && _shake_timer[_shaking_line * ROOM_CELLS_WIDTH + i - 1] < JungleBossAI.ShakeCellsTime * 0.7f)
                            _shake_timer[_shaking_line * ROOM_CELLS_WIDTH + i] = JungleBossAI.ShakeCellsTime;
                    }

                    if (_shake_timer[_shaking_line * ROOM_CELLS_WIDTH + ROOM_CELLS_WIDTH - 1] > 0f)
                        _shaking_line = -1;
                }
            }

            if (_shaking_column != -1)
            {
                if (_prewave_timer > 0f)
                {
                    _prewave_timer -= delta_time;
                    if (_prewave_timer <= 0f)
                    {
                        _prewave_timer = 0f;
                        _shake_timer[_shaking_column] = JungleBossAI.ShakeCellsTime;
                    }
                }
                else
                {
                    for (int i = 1; i < ROOM_CELLS_HEIGHT; ++i)
                    {
                        if (_shake_timer[i * ROOM_CELLS_WIDTH + _shaking_column] == 0f && _shake_timer[(i - 1) * ROOM_CELLS_WIDTH + _shaking_column] > 0f && _shake_timer[(i - 1) * ROOM_CELLS_WIDTH + _shaking_column] < JungleBossAI.ShakeCellsTime * 0.7f)
                            _shake_timer[i * ROOM_CELLS_WIDTH + _shaking_column] = JungleBossAI.ShakeCellsTime;
                    }

                    if (_shake_timer[(ROOM_CELLS_HEIGHT - 1) * ROOM_CELLS_WIDTH + _shaking_column] > 0f)
                        _shaking_column = -1;
                }
            }

            for(int l = 0; l < ROOM_CELLS_HEIGHT; ++l)
            {
                for(int c = 0; c < ROOM_CELLS_WIDTH; ++c)
                {
                    if(_shake_timer[l * ROOM_CELLS_WIDTH + c] > 0f)
                    {
                        _shake_timer[l * ROOM_CELLS_WIDTH + c] -= delta_time;
                        // The height follows 2 * sin(pi * t / T): 0 when queued, 2 at halfway (t =
                        // T / 2), and back to 0 at the end.
                        _floor_cells[l * ROOM_CELLS_WIDTH + c].Z = SHAKE_MAX_HEIGHT * (float)System.Math.Sin(3.1415927f * _shake_timer[l * ROOM_CELLS_WIDTH + c] / JungleBossAI.ShakeCellsTime);
                        if(_floor_cells[l * ROOM_CELLS_WIDTH + c].Z < 0f)
                            _floor_cells[l * ROOM_CELLS_WIDTH + c].Z = 0f;

                        if(_shake_timer[l * ROOM_CELLS_WIDTH + c] <= 0f)
                            _shake_timer[l * ROOM_CELLS_WIDTH + c] = 0f;
                    }
                    else
                    {
                        float rand_x = 0f;
                        float rand_y = 0f;
                        // Cells that are not rising jitter only while they belong to the tracked
                        // line or column; all other idle cells get zero offsets.
                        if (l == _shaking_line || c == _shaking_column)
                        {
                            double rand = FlatRedBallServices.Random.NextDouble();
                            if (rand > 0.5)
                                rand_x = (float)FlatRedBallServices.Random.NextDouble() * 0.05f;
                            else
                                rand_x = -(float)FlatRedBallServices.Random.NextDouble() * 0.05f;

                            rand = FlatRedBallServices.Random.NextDouble();
                            if (rand > 0.5)
                                rand_y = (float)FlatRedBallServices.Random.NextDouble() * 0.05f;
                            else
                                rand_y = -(float)FlatRedBallServices.Random.NextDouble() * 0.05f;
                        }
                        
                        // Idle cells go back to their grid position plus any jitter, which undoes
                        // the previous frame's offset.
                        _floor_cells[l * ROOM_CELLS_WIDTH + c].X = ROOM_CELLS_SIZE * (c - ROOM_CELLS_WIDTH / 2) + rand_x;
                        _floor_cells[l * ROOM_CELLS_WIDTH + c].Y = ROOM_CELLS_SIZE * (ROOM_CELLS_HEIGHT / 2 - l) + rand_y;
                    }
                }
            }
        }
        
        /// <summary>
        /// Lights and shakes queued cells during the warning, then raises them in a quick jump,
        /// holds them, and lets them sink as their timers run out.
        /// </summary>
        private void UpdateCellsPattern(float delta_time)
        {
            // Self-illumination is switched off for every cell each frame and switched back on
            // only for cells with time left, so the glow always matches the current timers.
            for(int l = 0; l < ROOM_CELLS_HEIGHT; ++l)
                for (int c = 0; c < ROOM_CELLS_WIDTH; ++c)
                    _floor_cells[l * ROOM_CELLS_WIDTH + c].CurrentSPGModel.EnableSelfIllumeMap(false);

            // During the warning the cell timers are not counted down, so no cell rises yet.
            if (_prewave_timer > 0f)
            {
                _prewave_timer -= delta_time;

                // 0.3 is the time the grid is rumbling before the cells really start to shake
                if (_prewave_timer <= 0.3f)
                {
                    // we ensure translation to origin
                    _prewave_timer = 0f;

                    // Every cell is put back on its exact grid position so no jitter offset
                    // remains when the rise starts.
                    for (int l = 0; l < ROOM_CELLS_HEIGHT; ++l)
                    {
                        for (int c = 0; c < ROOM_CELLS_WIDTH; ++c)
                        {
                            _floor_cells[l * ROOM_CELLS_WIDTH + c].X = ROOM_CELLS_SIZE * (c - ROOM_CELLS_WIDTH / 2);
                            _floor_cells[l * ROOM_CELLS_WIDTH + c].Y = ROOM_CELLS_SIZE * (ROOM_CELLS_HEIGHT / 2 - l);
                        }
                    }

                    // Returns so that the rise begins on the next frame.
                    return;
                }
                    
                for(int l = 0; l < ROOM_CELLS_HEIGHT; ++l)
                {
                    for(int c = 0; c < ROOM_CELLS_WIDTH; ++c)
                    {
                        float rand_x = 0f;
                        float rand_y = 0f;
                        
                        // Queued cells get offsets in (-0.05, 0.05) on each axis and glow. All
                        // other cells are placed on their plain grid position.
                        if (_shake_timer[l * ROOM_CELLS_WIDTH + c] > 0f)
                        {
                            double rand = FlatRedBallServices.Random.NextDouble();
                            if (rand > 0.5)
                                rand_x = (float)FlatRedBallServices.Random.NextDouble() * 0.05f;
                            else
                                rand_x = -(float)FlatRedBallServices.Random.NextDouble() * 0.05f;

                            rand = FlatRedBallServices.Random.NextDouble();
                            if (rand > 0.5)
                                rand_y = (float)FlatRedBallServices.Random.NextDouble() * 0.05f;
                            else
                                rand_y = -(float)FlatRedBallServices.Random.NextDouble() * 0.05f;

                            _floor_cells[l * ROOM_CELLS_WIDTH + c].CurrentSPGModel.EnableSelfIllumeMap(true);

                            // The rumble starts when none is held. Once it has finished, the
                            // reference is cleared, so a cell still in its warning on a later
                            // frame starts a new one.
                            if (_rumble_sound == null)
                                _rumble_sound = SP_Game.AudioManager.PlaySound("Boss_02_Rumble");
                            else if (_rumble_sound.IsStopped)
                                _rumble_sound = null;
                        }

                        _floor_cells[l * ROOM_CELLS_WIDTH + c].X = ROOM_CELLS_SIZE * (c - ROOM_CELLS_WIDTH / 2) + rand_x;
                        _floor_cells[l * ROOM_CELLS_WIDTH + c].Y = ROOM_CELLS_SIZE * (ROOM_CELLS_HEIGHT / 2 - l) + rand_y;
                    }
                }

                return;
            }
            
            for (int l = 0; l < ROOM_CELLS_HEIGHT; ++l)
            {
                for (int c = 0; c < ROOM_CELLS_WIDTH; ++c)
                {
                    if(_shake_timer[l * ROOM_CELLS_WIDTH + c] > 0f)
                    {
                        _shake_timer[l * ROOM_CELLS_WIDTH + c] -= delta_time;
                        // With lambda running from 0 to 1 and u = lambda - 1, the height is 5 *
                        // (u^13 - u), capped at 2. For lambda 0.03 it is about 1.48, at 0.5 about
                        // 2.5 and capped to 2, at 0.9 about 0.5. So a cell jumps up, holds at 2
                        // until 40% of its time remains, then sinks almost linearly as 5 * t / T.
                        float lambda = 1f - _shake_timer[l * ROOM_CELLS_WIDTH + c] / JungleBossAI.ShakeCellsTime;
                        _floor_cells[l * ROOM_CELLS_WIDTH + c].Z = System.Math.Min(SHAKE_MAX_HEIGHT, SHAKE_MAX_HEIGHT * 2.5f * ((float)(System.Math.Pow(lambda - 1f, 13)) - (lambda - 1f)));
                        // The last frame can push the timer below 0, which makes lambda exceed 1
                        // and the formula negative, so the height is clamped to 0.
                        if (_floor_cells[l * ROOM_CELLS_WIDTH + c].Z < 0f)
                            _floor_cells[l * ROOM_CELLS_WIDTH + c].Z = 0f;

                        if (_shake_timer[l * ROOM_CELLS_WIDTH + c] <= 0f)
                            _shake_timer[l * ROOM_CELLS_WIDTH + c] = 0f;

                        _floor_cells[l * ROOM_CELLS_WIDTH + c].CurrentSPGModel.EnableSelfIllumeMap(true);
                    }
                }
            }
        }

        // Add the boss to the current screen and init it.
        private void AddAndInitBoss()
        {
            // Creates the boss at the room center, points its AI at the player and its wander
            // zone, and adds it to the enemy list that UpdateVictoryConditions counts.
            _boss = new JungleBossEnemy(ContentManagerName);
            _boss.Position = new Microsoft.Xna.Framework.Vector3(0, 0, 0.7f);
            _boss.Loot.Visible = false;
            _boss.AI.Target = PlayerInstance;
            _boss.AI.WanderZone = WanderZone;
            _boss.SetBodyPos(_boss.Position);
            _boss.Loot.Visible = false;
            // Gives the AI a reference to this screen, whose public members include ShakeCells,
            // ExplodePipe, ShakePipe and PipesPositions.
            _boss.AI.GM = this;
            // The boss runs one update before it is added to the enemy list.
            _boss.Activity();
            Enemies.Add(_boss);
        }
        
        // Adds the grid to the current screen.
        private void AddFloorCells()
        {
            // -1 means no line or column is tracked by UpdateCells.
            _shaking_line = -1;
            _shaking_column = -1;

            _floor_cells = new SPG_ModelDrawableBatch[ROOM_CELLS_HEIGHT * ROOM_CELLS_WIDTH];
            _shake_timer = new float[ROOM_CELLS_HEIGHT * ROOM_CELLS_WIDTH];

            _collisions = new AxisAlignedRectangle[ROOM_CELLS_HEIGHT * ROOM_CELLS_WIDTH];
            _collision = new ShapeCollection();

            // The nine rest positions are added below, row by row.
            _pipes_positions = new List<Microsoft.Xna.Framework.Vector3>(10);
            _pipe_grids = new SPG_ModelDrawableBatch[10];
            _pipe_grids_broken = new bool[10];
            for(int i = 0; i < _pipe_grids_broken.Length; ++i)
                _pipe_grids_broken[i] = false;

            string stage_name = GlobalDatas.Instance.CurrentStage;

            // We need to load this room from stage 7 to be generic regarding the
            // boss rush mode
            // If not, when boss rush level 1 is from stage 1, the textures stay broken
            if (ItemChoiceScreen.ARCADE_MODE && ItemChoiceScreen.BOSS_RUSH_LEVEL >= 0)
                stage_name = "Stage7Screen";

            // Init the ground.
            for (int l = 0; l < ROOM_CELLS_HEIGHT; ++l)
            {
                for (int c = 0; c < ROOM_CELLS_WIDTH; ++c)
                {
                    _floor_cells[l * ROOM_CELLS_WIDTH + c] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/FloorBossJungle_" + (int)(FlatRedBallServices.Random.NextDouble() * 3 + 1),
                        RenderManager.MaterialType.NormalMap,
                        new Microsoft.Xna.Framework.Vector3(ROOM_CELLS_SIZE * (c - ROOM_CELLS_WIDTH / 2), ROOM_CELLS_SIZE * (ROOM_CELLS_HEIGHT / 2 - l), 0f),
                        Microsoft.Xna.Framework.Vector3.Zero,
                        Microsoft.Xna.Framework.Vector3.One,
                        MazeScreen.RoomsContent);

                    // Each rectangle sits on its cell with half-extents of 2.5, so the rectangles
                    // tile the floor in 5 by 5 squares. They stay hidden because they are only
                    // used for collision.
                    _collisions[l * ROOM_CELLS_WIDTH + c] = ShapeManager.AddAxisAlignedRectangle();
                    _collisions[l * ROOM_CELLS_WIDTH + c].Position = _floor_cells[l * ROOM_CELLS_WIDTH + c].Position;
                    _collisions[l * ROOM_CELLS_WIDTH + c].ScaleX = ROOM_CELLS_SIZE * 0.5f;
                    _collisions[l * ROOM_CELLS_WIDTH + c].ScaleY = ROOM_CELLS_SIZE * 0.5f;
                    _collisions[l * ROOM_CELLS_WIDTH + c].Z = 0f;
                    _collisions[l * ROOM_CELLS_WIDTH + c].Visible = false;
                }
            }

            // Init the different grids and their pipes

            Microsoft.Xna.Framework.Vector3 pipe_pos = new Microsoft.Xna.Framework.Vector3(ROOM_CELLS_SIZE * (1 - ROOM_CELLS_WIDTH / 2), ROOM_CELLS_SIZE * (ROOM_CELLS_HEIGHT / 2 - 1), 0f);

            _pipes_positions.Add(pipe_pos);

            // The floor tile in that slot is removed and replaced by the pipe model. Because the
            // pipe stays in _floor_cells, it still rises, blocks and hits like any tile.
            RenderManager.Instance.RemoveModel(_floor_cells[ROOM_CELLS_WIDTH + 1]);

            _floor_cells[ROOM_CELLS_WIDTH + 1] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/Pipe_Boss_Room", 
                    RenderManager.MaterialType.NormalMap, 
                    pipe_pos, 
                    Microsoft.Xna.Framework.Vector3.Zero, 
                    Microsoft.Xna.Framework.Vector3.One, 
                    MazeScreen.RoomsContent);

            _pipe_grids[0] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/GridBossJungle", 
                    RenderManager.MaterialType.NormalMap,
                    pipe_pos,
                    Microsoft.Xna.Framework.Vector3.Zero,
                    Microsoft.Xna.Framework.Vector3.One,
                    MazeScreen.RoomsContent);

            // Attaching the grid to the pipe cell makes it follow the cell's rise and jitter.
            _pipe_grids[0].AttachTo(_floor_cells[ROOM_CELLS_WIDTH + 1], false);



            pipe_pos = new Microsoft.Xna.Framework.Vector3(ROOM_CELLS_SIZE * (4 - ROOM_CELLS_WIDTH / 2), ROOM_CELLS_SIZE * (ROOM_CELLS_HEIGHT / 2 - 1), 0f);

            _pipes_positions.Add(pipe_pos);

            RenderManager.Instance.RemoveModel(_floor_cells[ROOM_CELLS_WIDTH + 4]);

            _floor_cells[ROOM_CELLS_WIDTH + 4] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/Pipe_Boss_Room", 
                    RenderManager.MaterialType.NormalMap, 
                    pipe_pos, 
                    Microsoft.Xna.Framework.Vector3.Zero, 
                    Microsoft.Xna.Framework.Vector3.One, 
                    MazeScreen.RoomsContent);

            _pipe_grids[1] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/GridBossJungle", 
                    RenderManager.MaterialType.NormalMap, 
                    pipe_pos, 
                    Microsoft.Xna.Framework.Vector3.Zero, 
                    Microsoft.Xna.Framework.Vector3.One, 
                    MazeScreen.RoomsContent);

            _pipe_grids[1].AttachTo(_floor_cells[ROOM_CELLS_WIDTH + 4], false);



            pipe_pos = new Microsoft.Xna.Framework.Vector3(ROOM_CELLS_SIZE * (7 - ROOM_CELLS_WIDTH / 2), ROOM_CELLS_SIZE * (ROOM_CELLS_HEIGHT / 2 - 1), 0f);

            _pipes_positions.Add(pipe_pos);

            RenderManager.Instance.RemoveModel(_floor_cells[ROOM_CELLS_WIDTH + 7]);

            _floor_cells[ROOM_CELLS_WIDTH + 7] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/Pipe_Boss_Room", 
                    RenderManager.MaterialType.NormalMap, 
                    pipe_pos, 
                    Microsoft.Xna.Framework.Vector3.Zero, 
                    Microsoft.Xna.Framework.Vector3.One, 
                    MazeScreen.RoomsContent);

            _pipe_grids[2] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/GridBossJungle", 
                    RenderManager.MaterialType.NormalMap,
                    pipe_pos,
                    Microsoft.Xna.Framework.Vector3.Zero,
                    Microsoft.Xna.Framework.Vector3.One,
                    MazeScreen.RoomsContent);

            _pipe_grids[2].AttachTo(_floor_cells[ROOM_CELLS_WIDTH + 7], false);

            

            pipe_pos = new Microsoft.Xna.Framework.Vector3(ROOM_CELLS_SIZE * (1 - ROOM_CELLS_WIDTH / 2), ROOM_CELLS_SIZE * (ROOM_CELLS_HEIGHT / 2 - 3), 0f);

            _pipes_positions.Add(pipe_pos);

            RenderManager.Instance.RemoveModel(_floor_cells[3 * ROOM_CELLS_WIDTH + 1]);

            _floor_cells[3 * ROOM_CELLS_WIDTH + 1] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/Pipe_Boss_Room", 
                    RenderManager.MaterialType.NormalMap, 
                    pipe_pos, 
                    Microsoft.Xna.Framework.Vector3.Zero, 
                    Microsoft.Xna.Framework.Vector3.One, 
                    MazeScreen.RoomsContent);

            _pipe_grids[3] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/GridBossJungle", 
                    RenderManager.MaterialType.NormalMap,
                    pipe_pos,
                    Microsoft.Xna.Framework.Vector3.Zero,
                    Microsoft.Xna.Framework.Vector3.One,
                    MazeScreen.RoomsContent);

            _pipe_grids[3].AttachTo(_floor_cells[3 * ROOM_CELLS_WIDTH + 1], false);



            pipe_pos = new Microsoft.Xna.Framework.Vector3(ROOM_CELLS_SIZE * (4 - ROOM_CELLS_WIDTH / 2), ROOM_CELLS_SIZE * (ROOM_CELLS_HEIGHT / 2 - 3), 0f);

            _pipes_positions.Add(pipe_pos);

            RenderManager.Instance.RemoveModel(_floor_cells[3 * ROOM_CELLS_WIDTH + 4]);

            _floor_cells[3 * ROOM_CELLS_WIDTH + 4] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/Pipe_Boss_Room", 
                    RenderManager.MaterialType.NormalMap, 
                    pipe_pos, 
                    Microsoft.Xna.Framework.Vector3.Zero, 
                    Microsoft.Xna.Framework.Vector3.One, 
                    MazeScreen.RoomsContent);

            _pipe_grids[4] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/GridBossJungle", 
                    RenderManager.MaterialType.NormalMap,
                    pipe_pos,
                    Microsoft.Xna.Framework.Vector3.Zero,
                    Microsoft.Xna.Framework.Vector3.One,
                    MazeScreen.RoomsContent);

            _pipe_grids[4].AttachTo(_floor_cells[3 * ROOM_CELLS_WIDTH + 4], false);



            pipe_pos = new Microsoft.Xna.Framework.Vector3(ROOM_CELLS_SIZE * (7 - ROOM_CELLS_WIDTH / 2), ROOM_CELLS_SIZE * (ROOM_CELLS_HEIGHT / 2 - 3), 0f);

            _pipes_positions.Add(pipe_pos);

            RenderManager.Instance.RemoveModel(_floor_cells[3 * ROOM_CELLS_WIDTH + 7]);

            _floor_cells[3 * ROOM_CELLS_WIDTH + 7] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/Pipe_Boss_Room", 
                    RenderManager.MaterialType.NormalMap, 
                    pipe_pos, 
                    Microsoft.Xna.Framework.Vector3.Zero, 
                    Microsoft.Xna.Framework.Vector3.One, 
                    MazeScreen.RoomsContent);

            _pipe_grids[5] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/GridBossJungle", 
                    RenderManager.MaterialType.NormalMap,
                    pipe_pos,
                    Microsoft.Xna.Framework.Vector3.Zero,
                    Microsoft.Xna.Framework.Vector3.One,
                    MazeScreen.RoomsContent);

            _pipe_grids[5].AttachTo(_floor_cells[3 * ROOM_CELLS_WIDTH + 7], false);

            

            pipe_pos = new Microsoft.Xna.Framework.Vector3(ROOM_CELLS_SIZE * (1 - ROOM_CELLS_WIDTH / 2), ROOM_CELLS_SIZE * (ROOM_CELLS_HEIGHT / 2 - 5), 0f);

            _pipes_positions.Add(pipe_pos);

            RenderManager.Instance.RemoveModel(_floor_cells[5 * ROOM_CELLS_WIDTH + 1]);

            _floor_cells[5 * ROOM_CELLS_WIDTH + 1] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/Pipe_Boss_Room", 
                    RenderManager.MaterialType.NormalMap, 
                    pipe_pos, 
                    Microsoft.Xna.Framework.Vector3.Zero, 
                    Microsoft.Xna.Framework.Vector3.One, 
                    MazeScreen.RoomsContent);

            _pipe_grids[6] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/GridBossJungle", 
                    RenderManager.MaterialType.NormalMap,
                    pipe_pos,
                    Microsoft.Xna.Framework.Vector3.Zero,
                    Microsoft.Xna.Framework.Vector3.One,
                    MazeScreen.RoomsContent);

            _pipe_grids[6].AttachTo(_floor_cells[5 * ROOM_CELLS_WIDTH + 1], false);



            pipe_pos = new Microsoft.Xna.Framework.Vector3(ROOM_CELLS_SIZE * (4 - ROOM_CELLS_WIDTH / 2), ROOM_CELLS_SIZE * (ROOM_CELLS_HEIGHT / 2 - 5), 0f);

            _pipes_positions.Add(pipe_pos);

            RenderManager.Instance.RemoveModel(_floor_cells[5 * ROOM_CELLS_WIDTH + 4]);

            _floor_cells[5 * ROOM_CELLS_WIDTH + 4] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/Pipe_Boss_Room", 
                    RenderManager.MaterialType.NormalMap, 
                    pipe_pos, 
                    Microsoft.Xna.Framework.Vector3.Zero, 
                    Microsoft.Xna.Framework.Vector3.One, 
                    MazeScreen.RoomsContent);

            _pipe_grids[7] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/GridBossJungle", 
                    RenderManager.MaterialType.NormalMap,
                    pipe_pos,
                    Microsoft.Xna.Framework.Vector3.Zero,
                    Microsoft.Xna.Framework.Vector3.One,
                    MazeScreen.RoomsContent);

            _pipe_grids[7].AttachTo(_floor_cells[5 * ROOM_CELLS_WIDTH + 4], false);

            

            pipe_pos = new Microsoft.Xna.Framework.Vector3(ROOM_CELLS_SIZE * (7 - ROOM_CELLS_WIDTH / 2), ROOM_CELLS_SIZE * (ROOM_CELLS_HEIGHT / 2 - 5), 0f);

            _pipes_positions.Add(pipe_pos);

            RenderManager.Instance.RemoveModel(_floor_cells[5 * ROOM_CELLS_WIDTH + 7]);

            _floor_cells[5 * ROOM_CELLS_WIDTH + 7] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/Pipe_Boss_Room", 
                    RenderManager.MaterialType.NormalMap, 
                    pipe_pos, 
                    Microsoft.Xna.Framework.Vector3.Zero, 
                    Microsoft.Xna.Framework.Vector3.One, 
                    MazeScreen.RoomsContent);

            _pipe_grids[8] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/GridBossJungle", 
                    RenderManager.MaterialType.NormalMap,
                    pipe_pos,
                    Microsoft.Xna.Framework.Vector3.Zero,
                    Microsoft.Xna.Framework.Vector3.One,
                    MazeScreen.RoomsContent);

            _pipe_grids[8].AttachTo(_floor_cells[5 * ROOM_CELLS_WIDTH + 7], false);

            // Created once and reused: KeepAlive keeps it around so ExplodePipe can replay it at
            // each grid.
            _explosion = RenderManager.Instance.AddParticlesSystem("Explosion_mine", Microsoft.Xna.Framework.Vector3.Zero);
            if(_explosion != null)
                _explosion.KeepAlive = true;
        }

        /// <summary>
        /// Breaks grid index (0 to 8, in the order of _pipes_positions) once, then puts its pipe
        /// cell back at rest and may shake the camera.
        /// </summary>
        public void ExplodePipe(int index, bool shake)
        {
            // Chooses the stage folder the same way AddFloorCells does, so the broken model comes
            // from the same folder as the intact one.
            string stage_name = GlobalDatas.Instance.CurrentStage;

            // We need to load this room from stage 7 to be generic regarding the
            // boss rush mode
            // If not, when boss rush level 1 is from stage 1, the textures stay broken
            if (ItemChoiceScreen.ARCADE_MODE && ItemChoiceScreen.BOSS_RUSH_LEVEL >= 0)
                stage_name = "Stage7Screen";

            // Only the first call for an index plays the explosion, swaps in the broken model and
            // plays the sound.
            if(!_pipe_grids_broken[index])
            {
                _explosion.Play(_pipe_grids[index].Position);

                // The position is read before the old model is removed, so the broken model can be
                // placed where the intact one was.
                Microsoft.Xna.Framework.Vector3 pos = _pipe_grids[index].Position;

                RenderManager.Instance.RemoveModel(_pipe_grids[index]);
                _pipe_grids[index] = RenderManager.Instance.AddModel(stage_name + "/Jungle_Boss_Room/GridBossJungle_Broken",
                    RenderManager.MaterialType.NormalMap, pos,
                    Microsoft.Xna.Framework.Vector3.Zero,
                    Microsoft.Xna.Framework.Vector3.One,
                    MazeScreen.RoomsContent);

                _pipe_grids_broken[index] = true;

                // Positions the 3D sound the same way RefreshLoop positions the boss loops, with
                // the game Y mapped to audio Z.
                SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(pos.X, 0.0f, pos.Y);
                SP_Game.AudioManager.Play3DSound("Boss_02_Grid_Break_01");
            }

            // This runs on every call, including repeats: the pipe cell is snapped back to its
            // rest position with Z 0, which undoes both jitter and any height from a pattern.
            switch(index)
            {
                case 0:
                    _floor_cells[ROOM_CELLS_WIDTH + 1].Position = _pipes_positions[index];
                    break;
                case 1:
                    _floor_cells[ROOM_CELLS_WIDTH + 4].Position = _pipes_positions[index];
                    break;
                case 2:
                    _floor_cells[ROOM_CELLS_WIDTH + 7].Position = _pipes_positions[index];
                    break;
                case 3:
                    _floor_cells[3 * ROOM_CELLS_WIDTH + 1].Position = _pipes_positions[index];
                    break;
                case 4:
                    _floor_cells[3 * ROOM_CELLS_WIDTH + 4].Position = _pipes_positions[index];
                    break;
                case 5:
                    _floor_cells[3 * ROOM_CELLS_WIDTH + 7].Position = _pipes_positions[index];
                    break;
                case 6:
                    _floor_cells[5 * ROOM_CELLS_WIDTH + 1].Position = _pipes_positions[index];
                    break;
                case 7:
                    _floor_cells[5 * ROOM_CELLS_WIDTH + 4].Position = _pipes_positions[index];
                    break;
                case 8:
                    _floor_cells[5 * ROOM_CELLS_WIDTH + 7].Position = _pipes_positions[index];
                    break;
            }

            // The camera shake is optional, so the caller decides per explosion.
            if(shake)
                CameraShake = 2f;
        }

        /// <summary>
        /// Places pipe cell index at its rest position plus a fresh random offset in (-0.05, 0.05)
        /// on each axis. Because each call starts from the rest position, calling it every frame
        /// jitters the pipe without drifting, and Z is set to 0.
        /// </summary>
        public void ShakePipe(int index)
        {
            float rand_x = 0f;
            float rand_y = 0f;

            double rand = FlatRedBallServices.Random.NextDouble();
            if (rand > 0.5)
                rand_x = (float)FlatRedBallServices.Random.NextDouble() * 0.05f;
            else
                rand_x = -(float)FlatRedBallServices.Random.NextDouble() * 0.05f;

            rand = FlatRedBallServices.Random.NextDouble();
            if (rand > 0.5)
                rand_y = (float)FlatRedBallServices.Random.NextDouble() * 0.05f;
            else
                rand_y = -(float)FlatRedBallServices.Random.NextDouble() * 0.05f;

            switch (index)
            {
                case 0:
                    _floor_cells[ROOM_CELLS_WIDTH + 1].Position = _pipes_positions[index] + new Microsoft.Xna.Framework.Vector3(rand_x, rand_y, 0f);
                    break;
                case 1:
                    _floor_cells[ROOM_CELLS_WIDTH + 4].Position = _pipes_positions[index] + new Microsoft.Xna.Framework.Vector3(rand_x, rand_y, 0f);
                    break;
                case 2:
                    _floor_cells[ROOM_CELLS_WIDTH + 7].Position = _pipes_positions[index] + new Microsoft.Xna.Framework.Vector3(rand_x, rand_y, 0f);
                    break;
                case 3:
                    _floor_cells[3 * ROOM_CELLS_WIDTH + 1].Position = _pipes_positions[index] + new Microsoft.Xna.Framework.Vector3(rand_x, rand_y, 0f);
                    break;
                case 4:
                    _floor_cells[3 * ROOM_CELLS_WIDTH + 4].Position = _pipes_positions[index] + new Microsoft.Xna.Framework.Vector3(rand_x, rand_y, 0f);
                    break;
                case 5:
                    _floor_cells[3 * ROOM_CELLS_WIDTH + 7].Position = _pipes_positions[index] + new Microsoft.Xna.Framework.Vector3(rand_x, rand_y, 0f);
                    break;
                case 6:
                    _floor_cells[5 * ROOM_CELLS_WIDTH + 1].Position = _pipes_positions[index] + new Microsoft.Xna.Framework.Vector3(rand_x, rand_y, 0f);
                    break;
                case 7:
                    _floor_cells[5 * ROOM_CELLS_WIDTH + 4].Position = _pipes_positions[index] + new Microsoft.Xna.Framework.Vector3(rand_x, rand_y, 0f);
                    break;
                case 8:
                    _floor_cells[5 * ROOM_CELLS_WIDTH + 7].Position = _pipes_positions[index] + new Microsoft.Xna.Framework.Vector3(rand_x, rand_y, 0f);
                    break;
            }
        }

        public JungleBossScreen()
        {
        }

        /// <summary>
        /// Static content and both wave managers must exist before base.Initialize, which the other
        /// overrides below rely on.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            WaveManager = new WaveManager(ContentManagerName, false);
            WaveManager.Name = "WaveManager";
            mRoomWaves = new BaseRoomWaves(ContentManagerName, false);
            mRoomWaves.Name = "mRoomWaves";
            base.Initialize(addToManagers);
        }

        /// <summary>
        /// The grid, HUD and intro are built after the base screen has been added to the managers.
        /// </summary>
        public override void AddToManagers()
        {
            base.AddToManagers();
            CustomInitialize();
        }

        /// <summary>
        /// Wave updates are skipped while paused. The boss-specific update runs after the base
        /// update and not at all once the activity is finished.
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
                CustomActivity(firstTimeCalled);
        }

        /// <summary>
        /// Tears down the factories first, then the wave managers, then the base screen, and last
        /// this screen's own grid, HUD, sounds and particles.
        /// </summary>
        public override void Destroy()
        {
            BaseEnemyFactory.Destroy();
            ArmoredChaseEnemyFactory.Destroy();
            BarrelFactory.Destroy();
            BigTetrominoFactory.Destroy();
            ButterflyEnemyFactory.Destroy();
            ChargeEnemyFactory.Destroy();
            ChaseEnemyFactory.Destroy();
            CrawlerDropEnemyFactory.Destroy();
            CrawlerEnemyFactory.Destroy();
            DislokEnemyFactory.Destroy();
            DodgeEnemyFactory.Destroy();
            EliteChaseEnemyFactory.Destroy();
            EMPBarrelFactory.Destroy();
            EMPDislokEnemyFactory.Destroy();
            EMPShootEnemyFactory.Destroy();
            EnergyEnemyFactory.Destroy();
            EvadeEnemyFactory.Destroy();
            ExplosionZoneEnemyFactory.Destroy();
            ExplosiveBarrelFactory.Destroy();
            GrapinEnemyFactory.Destroy();
            GuidedMissileEnemyFactory.Destroy();
            HidingTurretEnemyFactory.Destroy();
            IceBossFakeEnemyFactory.Destroy();
            KamikazeEnemyFactory.Destroy();
            MineEnemyFactory.Destroy();
            MissileLauncherEnemyFactory.Destroy();
            PounderEnemyFactory.Destroy();
            PowerUpEnemyFactory.Destroy();
            QuadraEnemyFactory.Destroy();
            RepairEnemyFactory.Destroy();
            SawEnemyFactory.Destroy();
            ScriptedTurretEnemyFactory.Destroy();
            ShieldedEnemyFactory.Destroy();
            ShooterEnemyFactory.Destroy();
            ShooterTripleEnemyFactory.Destroy();
            SI_BlocEnemyFactory.Destroy();
            SI_BombEnemyFactory.Destroy();
            SI_FreezeEnemyFactory.Destroy();
            SI_TurretEnemyFactory.Destroy();
            SlowBarrelFactory.Destroy();
            SnakeEnemyFactory.Destroy();
            SniperEnemyFactory.Destroy();
            SplitEnemyFactory.Destroy();
            StalactiteFactory.Destroy();
            TankerEnemyFactory.Destroy();
            TankerShootEnemyFactory.Destroy();
            TorchEnemyFactory.Destroy();
            TrapEnemyFactory.Destroy();
            TriangleEnemyFactory.Destroy();
            TurretEnemyFactory.Destroy();
            TwinEnemyFactory.Destroy();
            DestructibleObjectFactory.Destroy();
            GenericBulletFactory.Destroy();
            AntiShieldBulletFactory.Destroy();
            BaseBulletFactory.Destroy();
            BigBulletFactory.Destroy();
            BouncingBulletFactory.Destroy();
            EMPEnemyBulletFactory.Destroy();
            EnemyBulletFactory.Destroy();
            LaserBulletFactory.Destroy();
            MultiShootBulletFactory.Destroy();
            QuadrupleEnemyBulletFactory.Destroy();
            SingleEnemyBulletFactory.Destroy();
            SlowBulletFactory.Destroy();
            TankerEnemyBulletFactory.Destroy();
            TripleBulletFactory.Destroy();

            if (WaveManager != null)
                WaveManager.Destroy();

            if (RoomWaves != null)
                RoomWaves.Destroy();

            base.Destroy();

            CustomDestroy();
        }

        /// <summary>
        /// Places the camera at (0, -25, 40) with a field of view of 0.35 and sets VisitTime back
        /// to 3.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            CameraPositionX = 0f;
            CameraPositionY = -25f;
            CameraPositionZ = 40f;
            FieldOfView = 0.35f;
            VisitTime = 3f;
        }

        /// <summary>
        /// Both wave managers are added on the screen's layer after the base objects.
        /// </summary>
        public override void AddToManagersBottomUp()
        {
            base.AddToManagersBottomUp();
            WaveManager.AddToManagers(mLayer);
            mRoomWaves.AddToManagers(mLayer);
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            WaveManager.ConvertToManuallyUpdated();
            RoomWaves.ConvertToManuallyUpdated();
        }

        /// <summary>
        /// Loads the static content of the wave managers, the exit gate and the score manager, then
        /// the empty custom hook.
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
        /// Returns null for any name.
        /// </summary>
        private object GetMember(string memberName)
        {
            return null;
        }
    }
}
