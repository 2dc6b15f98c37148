/*
 * Holds the state of one hexagonal maze cell and keeps its 3D model, lock model, rank model,
 * particles and collision hexagon in step with that state. A cell is built in two steps. First
 * Position, X, Y, Room and GameMode are set. Then Init picks a placeholder model and a locked flag
 * from the cell type, and Reveal or SetStatus later swaps in the model for that type. Reveal and
 * Unlock start a short move timer that Refresh, called each frame, runs down to raise or lower
 * walls and locks before it finishes the particles and lighting. RefreshSelfIllumeMap runs again
 * after each state change to decide whether the model glows, and Destroy releases every render and
 * shape resource.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Geometry;
using Point = FlatRedBall.Math.Geometry.Point;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using FlatRedBall;
using IxnoVik.GlobalDataClasses;
using IxnoVik.GraphicEngine;
using IxnoVik.Screens;
using NorroLor;

namespace IxnoVik.MazeDatas
{
    /// <summary>
    /// Utility class to store data about a cell in the maze.
    /// </summary>
    public class MazeCell
    {
        #region Properties

        /// <summary>
        /// Grid coordinates of the cell. Init compares them with each RoomScore's X and Y to find
        /// the rank to display, so they must be set before Init.
        /// </summary>
        public int X
        {
            get { return _x; }
            set { _x = value; }
        }
        #endregion
        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }
        /// <summary>
        /// World position read from and written to the rendered model instance, so it can be used
        /// only after Init, Reveal or SetStatus has created that instance. It is separate from
        /// Position, the planar coordinates each model is placed from.
        /// </summary>
        public Vector3 RealPosition
        {
            get { return _model_instance.Position; }
            set { _model_instance.Position = value; }
        }
        #region Properties
        public bool Revealed
        {
            get { return _is_revealed; }
            set { _is_revealed = value; }
        }

        /// <summary>
        /// Planar world coordinates of the cell's center. Init, Reveal, SetStatus and AddCollision
        /// build every model, particle and collision position from it, so it must be set before
        /// those calls; changing it afterwards does not move what they already created.
        /// </summary>
        public Vector2 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public MazeScreen.CellType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Text whose meaning depends on the type: GetSide parses it as the side index of a Moving
        /// cell, and ActiveBlock treats an empty value and any other value as the two opposite
        /// phases of a Block cell.
        /// </summary>
        public string Room
        {
            get { return _room; }
            set { _room = value; }
        }

        public GameMode GameMode
        {
            get { return _gamemode; }
            set { _gamemode = value; }
        }

        /// <summary>
        /// True when the cell cannot be entered. Init sets it from the type, Unlock clears it, and
        /// ActiveBlock sets or clears it for revealed Block cells as the block switch changes.
        /// </summary>
        public bool Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }

        public Polygon Collision
        {
            get { return _collision; }
        }

        public bool ContainsKey
        {
            get { return _contains_key; }
            set { _contains_key = value; }
        }

        public bool ContainsLife
        {
            get { return _contains_life; }
            set { _contains_life = value; }
        }

        /// <summary>
        /// True only when the cell is unlocked and Init found a score entry for it, so that a rank
        /// model exists to toggle.
        /// </summary>
        public bool RankToShow
        {
            get { return !_locked && _rank != null; }
        }

        /// <summary>
        /// Raw activation flag, including for checkpoints, whereas Activated reports false for any
        /// Checkpoint cell.
        /// </summary>
        public bool Used
        {
            get
            {
                return _activated;
            }
        }
        /// <summary>
        /// Setting this re-runs RefreshSelfIllumeMap when a model exists, which for a checkpoint
        /// swaps in the activated model. The getter hides the flag for checkpoints, so code that
        /// needs the flag there reads Used.
        /// </summary>
        public bool Activated
        {
            get { return _activated && _type!=MazeScreen.CellType.Checkpoint; }
            set
            {
                _activated = value;
                if (_model_instance != null)
                {
                    RefreshSelfIllumeMap();
                }
            }
        }
        #endregion

        /// <summary>
        /// Default constructor initializing everything to true.
        /// </summary>
        public MazeCell()
        {
            // Every flag starts false and the type starts as None. The placeholder model id is
            // taken from the current MazeScreen when one is active. No model or collision exists
            // until Init runs.
            _type = MazeScreen.CellType.None;
            MazeScreen ms = (MazeScreen)ScreenManager.CurrentScreen;
            if (ms != null)
            {
                _instance_id = ms._instance_id[0]; //Empty cell modele must be loaded by default.
            }
            _is_revealed = false;
            _activated = false;
            _locked = false;
            _move_timer = 0f;
            _contains_key = false;
            _contains_life = false;
            _collision = null;
        }

        /// <summary>
        /// Each resource is checked for null, released from its manager and then nulled, so a
        /// resource that was never created, or a second call to Destroy, is skipped without error.
        /// </summary>
        public void Destroy()
        {
            if (_model_instance != null)
            {
                RenderManager.Instance.RemoveAnInstance(_instance_id, _model_instance);
                _model_instance = null;
            }
            if(_lock_drawable_batch != null)
            {
                RenderManager.Instance.RemoveModel(_lock_drawable_batch);
                _lock_drawable_batch = null;
            }
            if (_collision != null)
            {
                ShapeManager.Remove(_collision);
                _collision = null;
            }
            if (_rank != null)
            {
                RenderManager.Instance.RemoveModel(_rank);
                _rank = null;
            }
            if (_particle != null)
            {
                RenderManager.Instance.RemoveParticle(_particle);
                _particle = null;
            }
        }

        /// <summary>
        /// Initialize the cell.
        /// </summary>
        /// <param name="type">Type of the cell.</param>
        public void Init(MazeScreen.CellType type)
        {
            // Stores the type, then derives the locked flag. Room, Item, Exit, Wall, Collision,
            // None, Lock and BonusRoom start locked; every other type, such as Empty, Checkpoint,
            // Shop or Teleport, starts unlocked.
            _type = type;
            MazeScreen ms = (MazeScreen)ScreenManager.CurrentScreen;
            _locked = _type == MazeScreen.CellType.Room || 
                _type == MazeScreen.CellType.Item || 
                _type == MazeScreen.CellType.Exit || 
                _type == MazeScreen.CellType.Wall || 
                _type == MazeScreen.CellType.Collision || 
                _type == MazeScreen.CellType.None ||
                _type == MazeScreen.CellType.Lock ||
                _type == MazeScreen.CellType.BonusRoom;
            
            // A None cell gets no model and no collision. A Collision cell skips the model but
            // still gets a collision hexagon further down.
            if (_type != MazeScreen.CellType.None)
            {
                if (_type != MazeScreen.CellType.Collision)
                {
                    // Only Checkpoint, Scan and Shop receive their final model here. Every other
                    // visible type gets the placeholder empty-cell model until Reveal or SetStatus
                    // replaces it.
                    if (_type == MazeScreen.CellType.Checkpoint)
                    {
                        // Every cell model is placed at HEIGHT_OFFSET + 0.9 with no rotation and
                        // unit scale; Refresh and ActiveBlock later move it from this base height.
                        Vector3 position = new Vector3(_position.X, _position.Y, HEIGHT_OFFSET + 0.9f);
                        Vector3 pitchyawroll = new Vector3(0.0f);
                        Vector3 scale = new Vector3(1.0f);
                        if (ms != null)
                        {
                            // A checkpoint restored as already activated is built directly with
                            // the activated model, so RefreshSelfIllumeMap has no swap to make.
                            if (_activated)
                            {
                                _instance_id = ms._instance_id[17]; //Checkpoint activated has the texture 17 in its skin.
                            }
                            else
                            {
                                _instance_id = ms._instance_id[1]; //The checkpoint is loaded une texture 1.
                            }
                        }
                        _model_instance = RenderManager.Instance.AddAnInstance(_instance_id, ref position, ref pitchyawroll, ref scale);
                    }
                    else if (_type == MazeScreen.CellType.Scan)
                    {
                        Vector3 position = new Vector3(_position.X, _position.Y, HEIGHT_OFFSET + 0.9f);
                        Vector3 pitchyawroll = new Vector3(0.0f);
                        Vector3 scale = new Vector3(1.0f);
                        if (ms != null)
                        {
                            _instance_id = ms._instance_id[16]; //Scan is loaded une texture 16.
                        }
                        _model_instance = RenderManager.Instance.AddAnInstance(_instance_id, ref position, ref pitchyawroll, ref scale);
                    }
                    else if (_type == MazeScreen.CellType.Shop)
                    {
                        Vector3 position = new Vector3(_position.X, _position.Y, HEIGHT_OFFSET + 0.9f);
                        Vector3 pitchyawroll = new Vector3(0.0f);
                        Vector3 scale = new Vector3(1.0f);
                        if (ms != null)
                        {
                            _instance_id = ms._instance_id[10]; //Shop is loaded une texture 10.
                        }
                        _model_instance = RenderManager.Instance.AddAnInstance(_instance_id, ref position, ref pitchyawroll, ref scale);
                    }
                    else
                    {
                        Vector3 position = new Vector3(_position.X, _position.Y, HEIGHT_OFFSET + 0.9f);
                        Vector3 pitchyawroll = new Vector3(0.0f);
                        Vector3 scale = new Vector3(1.0f);
                        if(ms != null)
                        {
                            _instance_id = ms._instance_id[0]; //Empty cell modele must be loaded by default.
                        }
                        _model_instance = RenderManager.Instance.AddAnInstance(_instance_id, ref position, ref pitchyawroll, ref scale);

                        // Only cell types that hold a scored room look up a rank. The first
                        // RoomScores entry whose X and Y match this cell wins, and the loop stops
                        // there.
                        if (_type == MazeScreen.CellType.Item || _type == MazeScreen.CellType.Room || _type == MazeScreen.CellType.Exit || _type == MazeScreen.CellType.BonusRoom)
                        {
                            List<RoomScore> scores = GlobalDatas.Instance.CurrentDatas.RoomScores;
                            for (int i = 0; i < scores.Count; i++)
                            {
                                if (scores[i].X == _x && scores[i].Y == _y)
                                {
                                    switch (scores[i].Rank)
                                    {
                                        case 'F':
                                            // Each rank model sits at height 4 above the cell
                                            // center at twice unit scale, and each of the seven
                                            // letters from F to S selects its own model.
                                            _rank = RenderManager.Instance.AddModel("Models/Ranks/RankF", RenderManager.MaterialType.Default,
                                                new Vector3(_position, 4f), Vector3.Zero, Vector3.One * 2f);
                                            break;
                                        case 'E':
                                            _rank = RenderManager.Instance.AddModel("Models/Ranks/RankE", RenderManager.MaterialType.Default,
                                                new Vector3(_position, 4f), Vector3.Zero, Vector3.One * 2f);
                                            break;
                                        case 'D':
                                            _rank = RenderManager.Instance.AddModel("Models/Ranks/RankD", RenderManager.MaterialType.Default,
                                                new Vector3(_position, 4f), Vector3.Zero, Vector3.One * 2f);
                                            break;
                                        case 'C':
                                            _rank = RenderManager.Instance.AddModel("Models/Ranks/RankC", RenderManager.MaterialType.Default,
                                                new Vector3(_position, 4f), Vector3.Zero, Vector3.One * 2f);
                                            break;
                                        case 'B':
                                            _rank = RenderManager.Instance.AddModel("Models/Ranks/RankB", RenderManager.MaterialType.Default,
                                                new Vector3(_position, 4f), Vector3.Zero, Vector3.One * 2f);
                                            break;
                                        case 'A':
                                            _rank = RenderManager.Instance.AddModel("Models/Ranks/RankA", RenderManager.MaterialType.Default,
                                                new Vector3(_position, 4f), Vector3.Zero, Vector3.One * 2f);
                                            break;
                                        case 'S':
                                            _rank = RenderManager.Instance.AddModel("Models/Ranks/RankS", RenderManager.MaterialType.Default,
                                                new Vector3(_position, 4f), Vector3.Zero, Vector3.One * 2f);
                                            break;
                                    }
                                    // The rank spins and stays hidden until ToggleRank shows it;
                                    // RankToShow reports whether there is one to show.
                                    _rank.RotationZVelocity = 1.5f;
                                    _rank.Visible = false;
                                    break;
                                }
                            }

                        }
                    }
                }
                // Every non-None cell gets a collision hexagon, Collision cells included.
                AddCollision();
            }
            // Also runs for a None cell; with no model the method returns at once.
            RefreshSelfIllumeMap();
        }

        /// <summary>
        /// Show the particle of a secret cell (locked one). You have to call this function once for each cell for performance necessity.
        /// </summary>
        /// <returns>True if it has been shown.</returns>
        public bool ShowSecretParticle()
        {
            // Plays only while the cell is still locked and a secret particle exists. That
            // particle is created by Refresh or SetStatus for locked Item or Exit cells or for
            // cells holding a key or a life, so until then this returns false.
            if (_particle != null && _locked)
            {
                _particle.Play();
                return true;
            }
            return false;
        }

        public void AddCollision()
        {
            // Builds a regular hexagon with a circumradius of 0.5. The value 0.433 is about
            // sqrt(3)/4, which puts every corner 0.5 from the center, and the last point repeats
            // the first to close the outline.
            _collision = new Polygon();
            _collision.Points = new[]
            {
                new Point(-0.5f, 0),
                new Point(-0.25f, 0.433f),
                new Point(0.25f, 0.433f),
                new Point(0.5f, 0),
                new Point(0.25f, -0.433f),
                new Point(-0.25f, -0.433f),
                new Point(-0.5f, 0)
            };
            // Scaling by 5 gives a hexagon 2.5 from center to corner and about 2.165 from center
            // to edge. OptimizeRadius follows the scaling so the polygon's bounding radius fits
            // the new size.
            _collision.ScaleBy(5);
            _collision.OptimizeRadius();
            // The polygon is registered with the ShapeManager, which is why Destroy must remove
            // it. It is hidden so it is not drawn, and it sits at HEIGHT_OFFSET + 0.3 over the
            // cell center.
            ShapeManager.AddPolygon(_collision);
            _collision.Visible = false;
            _collision.X = _position.X;
            _collision.Y = _position.Y;
            _collision.Z = HEIGHT_OFFSET + 0.3f;
        }
        /// <summary>
        /// Flips the rank model's visibility and returns the new state; with no rank model it does
        /// nothing and returns false.
        /// </summary>
        public bool ToggleRank()
        {
            if(_rank != null)
            {
                _rank.Visible = !_rank.Visible;
                return _rank.Visible;
            }
            return false;
        }
        #region Methods

        /// <summary>
        /// Must be called at each frame.
        /// </summary>
        /// <param name="delta_time"></param>
        /// <returns></returns>
        public bool Refresh(float delta_time)
        {
            // Drives the move started by Reveal or Unlock, which set _move_timer to MOVE_TIME
            // (0.5). While the timer is positive, each call steps the heights; once it has gone
            // below zero, the next call snaps everything to its final place, sets particles and
            // lighting, and resets the timer to 0. The return value is true while more frames of
            // motion remain. With delta_time 0.2 the timer goes 0.3 (true), 0.1 (true), -0.1
            // (false), and then the finishing call sets it to 0 (false).
            if (_type == MazeScreen.CellType.Collision)
                return false;
            if (_move_timer > 0f)
            {
                _move_timer -= delta_time;
                // A locked cell animates upward and an unlocked one downward, so the direction
                // follows whatever Reveal or Unlock left in _locked.
                if (_locked)
                {
                    //Go up
                    if (_type == MazeScreen.CellType.Wall && _model_instance != null)
                    {
                        // With HEIGHT_OFFSET at 0, MAX_HEIGHT 0.3 and MIN_HEIGHT 0.1, a wall rises
                        // at 0.4 / 0.5 = 0.8 units per second and is clamped at 0.4, so it tops
                        // out within the half-second move.
                        _model_instance.PositionZ += (HEIGHT_OFFSET + MAX_HEIGHT + MIN_HEIGHT) * delta_time / MOVE_TIME;
                        if (_model_instance.PositionZ > MAX_HEIGHT + MIN_HEIGHT)
                            _model_instance.PositionZ = MAX_HEIGHT + MIN_HEIGHT;
                    }
                    else if (_lock_drawable_batch != null)
                    {
                        // For locked non-wall cells the model height is not stepped here; only the
                        // lock model is kept LOCK_OFFSET above the model.
                        _lock_drawable_batch.Z = _model_instance.PositionZ + LOCK_OFFSET;
                    }
                    // Called on every frame of the move so that a revealed Block cell keeps
                    // matching the current block switch.
                    ActiveBlock();
                }
                else
                {
                    //Go down
                    if(_type == MazeScreen.CellType.Wall && _model_instance != null)
                    {
                        // An unlocked wall sinks at 0.3 / 0.5 = 0.6 units per second and stops at
                        // MAX_HEIGHT - MIN_HEIGHT, which is 0.2.
                        _model_instance.PositionZ -= (HEIGHT_OFFSET + MAX_HEIGHT) * delta_time / MOVE_TIME;
                        if (_model_instance.PositionZ < MAX_HEIGHT - MIN_HEIGHT)
                            _model_instance.PositionZ = MAX_HEIGHT - MIN_HEIGHT;
                    }
                    else if(_lock_drawable_batch != null)
                    {
                        // A cell that still carries a lock model falls at (1.8 - 0.3) / 0.5 = 3
                        // units per second and stops at the base height of HEIGHT_OFFSET + 0.9,
                        // with the lock following LOCK_OFFSET above it.
                        _model_instance.PositionZ -= (1.8f - MAX_HEIGHT) * delta_time / MOVE_TIME;
                        if (_model_instance.PositionZ < HEIGHT_OFFSET + 0.9f)
                            _model_instance.PositionZ = HEIGHT_OFFSET + 0.9f;
                        _lock_drawable_batch.Z = _model_instance.PositionZ + LOCK_OFFSET;
                        if (_lock_drawable_batch.Z < MAX_HEIGHT + 1f)
                        {
                            RenderManager.Instance.RemoveModel(_lock_drawable_batch);
                            _lock_drawable_batch = null;
                        }
                    }
                    ActiveBlock();
                }
            }
            else if (_move_timer < 0f)
            {
                if (_locked)
                {
                    // A locked wall ends at MAX_HEIGHT + MIN_HEIGHT, which is 0.4. Any other
                    // locked cell is set to the base height here and then lifted to HEIGHT_OFFSET
                    // + ROOM_HEIGHT further down, so its final height is 1.8.
                    if (_type == MazeScreen.CellType.Wall && _model_instance != null)
                    {
                        _model_instance.PositionZ = MAX_HEIGHT + MIN_HEIGHT;
                    }
                    else
                    {
                        if (_lock_drawable_batch != null)
                        {
                            _lock_drawable_batch.Z = _model_instance.PositionZ + LOCK_OFFSET;
                        }
                        _model_instance.PositionZ = HEIGHT_OFFSET + 0.9f;
                    }
                    // A locked cell that hides something (an Item or Exit cell, or one holding a
                    // key or a life) gets the secret particle. The particle is created once, drawn
                    // above the cells, and played only once the scan has been obtained;
                    // ShowSecretParticle can play it later.
                    if (_type == MazeScreen.CellType.Item || _contains_key || _contains_life || _type == MazeScreen.CellType.Exit)
                    {
                        if (_particle == null)
                        {
                            _particle = RenderManager.Instance.AddParticlesSystem("Hexa_secret", new Vector3(_position.X, _position.Y, HEIGHT_OFFSET + 0.9f));
                            _particle.SetOrder(10f); //Above the cells.
                        }
                        if(GlobalDatas.Instance.CurrentDatas.ScanObtained)
                        {
                            _particle.Play();
                        }
                    }
                    RefreshSelfIllumeMap();
                    if (_type != MazeScreen.CellType.Wall)
                    {
                        _model_instance.PositionZ = HEIGHT_OFFSET + ROOM_HEIGHT;
                    }
                }
                else
                {
                    // Final frame of an unlock: the lock model is dropped, an Exit cell starts its
                    // exit particle unless the game has ended, and any other cell's particle is
                    // stopped.
                    if (_lock_drawable_batch != null)
                    {
                        RenderManager.Instance.RemoveModel(_lock_drawable_batch);
                        _lock_drawable_batch = null;
                    }
                    if (_type == MazeScreen.CellType.Exit)
                    {
                        if (!MazeScreen.EndGame)
                        {
                            if (_particle != null)
                            {
                                RenderManager.Instance.RemoveParticle(_particle);
                            }
                            // Any particle the Exit cell already has is removed first, so the exit
                            // particle replaces it rather than running alongside it.
                            _particle = RenderManager.Instance.AddParticlesSystem("Exit_Maze", new Vector3(_position.X, _position.Y, HEIGHT_OFFSET + 0.9f));
                        }
                        if (_particle != null)
                        {
                            _particle.Play();
                        }
                    }                                                                  
                    else if (_particle != null)
                    {
                        _particle.Stop();
                    }
                    RefreshSelfIllumeMap();
                }

                // Resetting to exactly 0 leaves both branches idle on later calls until Reveal or
                // Unlock restarts the timer.
                _move_timer = 0;
            }
            return _move_timer > 0;
        }

        /// <summary>
        /// Reveal the cell : it will make its own model visible.
        /// </summary>
        /// <returns>True if it has been revealed.</returns>
        public bool Reveal()
        {
            // Collision cells are never revealed, and an already revealed cell returns false with
            // no change, so repeated reveals neither rebuild models nor replay the sound.
            if (_type == MazeScreen.CellType.Collision)
                return false;
            if (!_is_revealed)
            {
                // The placeholder model from Init is released, and the model chosen by
                // GetModelInstanceId is created at the base height; any lock model is rebuilt
                // further down.
                if (_model_instance != null)
                {
                    RenderManager.Instance.RemoveAnInstance(_instance_id, _model_instance);
                    _model_instance = null;
                }
                if (_lock_drawable_batch != null)
                {
                    RenderManager.Instance.RemoveModel(_lock_drawable_batch);
                    _lock_drawable_batch = null;
                }
                Vector3 position = new Vector3(_position.X, _position.Y, HEIGHT_OFFSET + 0.9f);
                Vector3 pitchyawroll = new Vector3(0.0f);
                Vector3 scale = new Vector3(1.0f);
                _instance_id = GetModelInstanceId();
                _model_instance = RenderManager.Instance.AddAnInstance(_instance_id, ref position, ref pitchyawroll, ref scale);

                if (_type == MazeScreen.CellType.Moving)
                {
                    // A Moving cell turns 60 degrees per side, so side 2 gives PI * 2 / 3, which
                    // is 120 degrees. GetSide already accounts for the moving switch.
                    _model_instance.RotationZ = (float) Math.PI * GetSide() / 3f;
                }

                ActiveBlock();

                // Locked non-wall cells are raised straight to HEIGHT_OFFSET + ROOM_HEIGHT, which
                // is 1.8, and every one except a Block cell gets a lock model. The lock is created
                // at 0.9 + LOCK_OFFSET, and Refresh then keeps it LOCK_OFFSET above the raised
                // model.
                if (_locked && _type != MazeScreen.CellType.Wall)
                {
                    if (_type != MazeScreen.CellType.Block)
                    {
                        _lock_drawable_batch = RenderManager.Instance.AddModel("Cells/Hexa_Lock", 
                            RenderManager.MaterialType.Lambert, 
                            new Vector3(_position.X, _position.Y, HEIGHT_OFFSET + 0.9f + LOCK_OFFSET), 
                            Vector3.Zero, 
                            new Vector3(1f, 1f, 1f), 
                            MazeScreen.CellsContent);
                    }
                    // The new lock starts without self-illumination; SelectCell turns it on.
                    UnSelectCell();
                    _model_instance.PositionZ = HEIGHT_OFFSET + ROOM_HEIGHT;
                }

                _is_revealed = true;
                RefreshSelfIllumeMap();

                // Starting the timer hands the rise or fall animation to Refresh.
                _move_timer = MOVE_TIME;

                SP_Game.AudioManager.PlaySound("CellReveal");

                return true;
            }
            return false;
        }


        public int GetModelInstanceId()
        {
            // Maps the type to an entry of the current MazeScreen's model id table, so the current
            // screen must be a non-null MazeScreen. Item and Room share the same three game-mode
            // entries, and an unlisted mode falls back to the Survival entry. A checkpoint
            // switches entry once activated, and an unlisted type uses the Empty entry.
            MazeScreen ms = (MazeScreen)ScreenManager.CurrentScreen;
            switch (_type)
            {
                case MazeScreen.CellType.Wall:
                    return ms._instance_id[2];
                case MazeScreen.CellType.Empty:
                    return ms._instance_id[6];
                case MazeScreen.CellType.Lock:
                    return ms._instance_id[7];
                case MazeScreen.CellType.Teleport:
                    return ms._instance_id[8];
                case MazeScreen.CellType.Checkpoint:
                    if(_activated)
                    {
                        return ms._instance_id[17];
                    }
                    return ms._instance_id[1];
                case MazeScreen.CellType.Item:
                    switch (_gamemode)
                    {
                        case GameMode.Attack:
                            return ms._instance_id[3];
                        case GameMode.Defense:
                            return ms._instance_id[4];
                        case GameMode.Survival:
                            return ms._instance_id[5];
                        default:
                            return ms._instance_id[5];
                    }
                case MazeScreen.CellType.Room:
                    switch (_gamemode)
                    {
                        case GameMode.Attack:
                            return ms._instance_id[3];
                        case GameMode.Defense:
                            return ms._instance_id[4];
                        case GameMode.Survival:
                            return ms._instance_id[5];
                        default:
                            return ms._instance_id[5];
                    }
                case MazeScreen.CellType.Exit:
                    return ms._instance_id[9];
                case MazeScreen.CellType.Shop:
                    return ms._instance_id[10];
                case MazeScreen.CellType.Moving:
                    return ms._instance_id[11];
                case MazeScreen.CellType.MovingSwitch:
                    return ms._instance_id[12];
                case MazeScreen.CellType.Block:
                    return ms._instance_id[13];
                case MazeScreen.CellType.BlockSwitch:
                    return ms._instance_id[14];
                case MazeScreen.CellType.BonusRoom:
                    return ms._instance_id[15];
                case MazeScreen.CellType.Scan:
                    return ms._instance_id[16];
                default:
                    return ms._instance_id[6];
            }
        }

        /// <summary>
        /// Returns a model name for the type with the same grouping as GetModelInstanceId: Item and
        /// Room share names by game mode, with Survival as the fallback, and an unlisted type gives
        /// the empty-cell name. A checkpoint's name does not change with activation.
        /// </summary>
        public string GetModelName()
        {
            //"Hexa_wall": In hexagone obj file.
            switch (_type)
            {
                case MazeScreen.CellType.Wall:
                    return "Hexa_wall";
                case MazeScreen.CellType.Empty:
                    return "Hexa_empty";
                case MazeScreen.CellType.Lock:
                    return "Hexa_Key_Lock";
                case MazeScreen.CellType.Checkpoint:
                    return "Hexa_checkpoint";
                case MazeScreen.CellType.Teleport:
                    return "Hexa_Teleport";
                case MazeScreen.CellType.Item:
                    switch (_gamemode)
                    {
                        case GameMode.Attack:
                            return "Hexa_Destroy";
                        case GameMode.Defense:
                            return "Hexa_Defense";
                        case GameMode.Survival:
                            return "Hexa_Survive";
                        default:
                            return "Hexa_Survive";
                    }
                case MazeScreen.CellType.Room:
                    switch (_gamemode)
                    {
                        case GameMode.Attack:
                            return "Hexa_Destroy";
                        case GameMode.Defense:
                            return "Hexa_Defense";
                        case GameMode.Survival:
                            return "Hexa_Survive";
                        default:
                            return "Hexa_Survive";
                    }
                case MazeScreen.CellType.Exit:
                    return "Hexa_Exit";
                case MazeScreen.CellType.Shop:
                    return "Hexa_Shop";
                case MazeScreen.CellType.Moving:
                    return "Hexa_OneWay";
                case MazeScreen.CellType.MovingSwitch:
                    return "Hexa_Switch_OneWay";
                case MazeScreen.CellType.Block:
                    return "Hexa_Block";
                case MazeScreen.CellType.BlockSwitch:
                    return "Hexa_Switch_Block";
                case MazeScreen.CellType.BonusRoom:
                    return "Hexa_Bonus";
                case MazeScreen.CellType.Scan:
                    return "Hexa_Scan";
                default:
                    return "Hexa_empty";
            }
        }

        /// <summary>
        /// Sets the particle state at once, then restarts the move timer and clears _locked, so the
        /// following Refresh calls lower the cell and remove its lock model. RefreshSelfIllumeMap
        /// runs before _locked is cleared, so the lighting keeps its locked state until Refresh
        /// finishes and refreshes it again.
        /// </summary>
        public void Unlock()
        {
            if (_type == MazeScreen.CellType.Exit)
            {
                if (_particle == null && !MazeScreen.EndGame)
                    _particle = RenderManager.Instance.AddParticlesSystem("Exit_Maze", new Vector3(_position.X, _position.Y, HEIGHT_OFFSET + 0.9f));
                if(_particle != null)
                {
                    _particle.Play();
                }
            }
            else if(_particle != null)
            {
                _particle.Stop();
            }
            RefreshSelfIllumeMap();
            _move_timer = MOVE_TIME;
            _locked = false;

            // The key sound plays only for Lock cells, after the state has changed.
            if (_type == MazeScreen.CellType.Lock)
                SP_Game.AudioManager.PlaySound("KeyUsed");
        }

        /// <summary>
        /// Only the lock model is highlighted, so a cell without one, such as an unlocked cell or a
        /// Block cell, shows no change.
        /// </summary>
        public void SelectCell()
        {
            if (_lock_drawable_batch != null)
            {
                _lock_drawable_batch.CurrentSPGModel.EnableSelfIllumeMap(true);
            }
        }

        public void UnSelectCell()
        {
            if (_lock_drawable_batch != null)
            {
                _lock_drawable_batch.CurrentSPGModel.EnableSelfIllumeMap(false);
            }
        }

        /// <summary>
        /// Returns a side index only for Moving cells and -1 for every other type. The index comes
        /// from Room, and text that does not parse counts as 0. The global moving switch turns it
        /// to the opposite side, so Room "4" gives (4 + 3) % 6 = 1.
        /// </summary>
        public int GetSide()
        {
            if (_type == MazeScreen.CellType.Moving)
            {
                int toReturn = 0;
                bool success = int.TryParse(Room, out toReturn);
                if (!success)
                {
                    toReturn = 0;
                }
                if (GlobalDatas.Instance.CurrentDatas.MovingSwitch)
                {
                    toReturn = (toReturn + 3) % 6;
                }
                return toReturn;
            }
            return -1;
        }

        /// <summary>
        /// Turns a Moving cell's model by PI, the same half turn that GetSide's +3 applies, so the
        /// visible orientation follows the switch without rebuilding the model.
        /// </summary>
        public void ActiveMovingSwitch()
        {
            if (_type == MazeScreen.CellType.Moving && _model_instance != null)
            {
                _model_instance.RotationZ += (float) Math.PI;
            }
        }

        /// <summary>
        /// Manage the position and locked state of the block tile.
        /// </summary>
        public void ActiveBlock()
        {
            // Acts only on revealed Block cells that have a model. A Block with an empty Room is
            // raised and locked while the global block switch is on, and lowered and opened while
            // it is off; a Block with any other Room does the opposite. The two kinds of block
            // therefore trade places each time the switch flips.
            if (_type == MazeScreen.CellType.Block && _is_revealed && _model_instance != null)
            {
                //Go up
                if (Room == "")
                {
                    if (GlobalDatas.Instance.CurrentDatas.BlockSwitch)
                    {
                        // Raised blocks sit at HEIGHT_OFFSET + ROOM_HEIGHT (1.8) and lowered ones
                        // at the base height of HEIGHT_OFFSET + 0.9.
                        _model_instance.PositionZ = HEIGHT_OFFSET + ROOM_HEIGHT;
                        _locked = true;
                    }
                    else
                    {
                        _model_instance.PositionZ = HEIGHT_OFFSET + 0.9f;
                        _locked = false;
                    }
                }
                //Go down
                else
                {
                    if (GlobalDatas.Instance.CurrentDatas.BlockSwitch)
                    {
                        _model_instance.PositionZ = HEIGHT_OFFSET + 0.9f;
                        _locked = false;
                    }
                    else
                    {
                        _model_instance.PositionZ = HEIGHT_OFFSET + ROOM_HEIGHT;
                        _locked = true;
                    }
                }
                RefreshSelfIllumeMap();
            }
        }

        /// <summary>
        /// Restore the status of the cell.
        /// </summary>
        /// <param name="revealed"></param>
        /// <param name="locked"></param>
        /// <param name="activated"></param>
        public void SetStatus(bool revealed, bool locked, bool activated)
        {
            // Restores a saved cell. The locked and activated values take effect only when the
            // cell is revealed here for the first time. For a cell already revealed, or when
            // revealed is false, they are ignored and only the particle and lighting steps further
            // down run.
            if (_type == MazeScreen.CellType.Collision)
                return;
            if (revealed && !_is_revealed)
            {
                _locked = locked;
                _activated = activated;
                if (_model_instance != null)
                {
                    RenderManager.Instance.RemoveAnInstance(_instance_id, _model_instance);
                    _model_instance = null;
                }
                // Unlike Reveal, the model and lock are placed straight at their final heights and
                // the move timer is not started, so Refresh runs no animation for a restored cell.
                Vector3 position = new Vector3(_position.X, _position.Y, HEIGHT_OFFSET + 0.9f);
                Vector3 pitchyawroll = new Vector3(0.0f);
                Vector3 scale = new Vector3(1.0f);
                _instance_id = GetModelInstanceId();
                _model_instance = RenderManager.Instance.AddAnInstance(_instance_id, ref position, ref pitchyawroll, ref scale);
                if (_type == MazeScreen.CellType.Moving)
                {
                    _model_instance.RotationZ = (float)Math.PI * GetSide() / 3f;
                }
                ActiveBlock();
                if (_locked)
                {
                    if (_type != MazeScreen.CellType.Wall)
                    {
                        if (_type != MazeScreen.CellType.Block)
                        {
                            // The restored lock uses the NormalMap material and is placed directly
                            // at ROOM_HEIGHT + LOCK_OFFSET, 3.13 above the floor, with
                            // self-illumination off.
                            _lock_drawable_batch = RenderManager.Instance.AddModel("Cells/Hexa_Lock", 
                            RenderManager.MaterialType.NormalMap, 
                            new Vector3(_position.X, _position.Y, HEIGHT_OFFSET + ROOM_HEIGHT + LOCK_OFFSET), 
                            Vector3.Zero,
                            new Vector3(1f, 1f, 1f), 
                            MazeScreen.CellsContent);
                            if (_lock_drawable_batch != null)
                            {
                                _lock_drawable_batch.CurrentSPGModel.EnableSelfIllumeMap(false);
                            }
                        }
                        if (_model_instance != null)
                        {
                            _model_instance.PositionZ = HEIGHT_OFFSET + ROOM_HEIGHT;
                        }
                    }
                    else if (_model_instance != null)
                    {
                        // A restored locked wall goes straight to its raised height of MAX_HEIGHT
                        // + MIN_HEIGHT, which is 0.4.
                        _model_instance.PositionZ = MAX_HEIGHT + MIN_HEIGHT;
                    }
                    if (_locked)
                    {
                        if (_type == MazeScreen.CellType.Item || _contains_key || _contains_life || _type == MazeScreen.CellType.Exit)
                        {
                            if (_particle == null)
                            {
                                _particle = RenderManager.Instance.AddParticlesSystem("Hexa_secret", new Vector3(_position.X, _position.Y, HEIGHT_OFFSET + 0.9f));
                                _particle.SetOrder(10f); //Above the cells.
                            }
                            if (GlobalDatas.Instance.CurrentDatas.ScanObtained)
                            {
                                _particle.Play();
                            }
                        }
                    }
                }
                _is_revealed = true;
            }
            // Runs on every call, revealed or not. A locked cell hiding an Item, Exit, key or life
            // gets its secret particle, created only once because of the null check, and plays it
            // when the scan is owned.
            if (_locked)
            {
                if (_type == MazeScreen.CellType.Item || _contains_key || _contains_life || _type == MazeScreen.CellType.Exit)
                {
                    if (_particle == null)
                    {
                        _particle = RenderManager.Instance.AddParticlesSystem("Hexa_secret", new Vector3(_position.X, _position.Y, HEIGHT_OFFSET + 0.9f));
                        _particle.SetOrder(10f); //Above the cells.
                    }
                    if (GlobalDatas.Instance.CurrentDatas.ScanObtained)
                    {
                        _particle.Play();
                    }
                }
            }
            // An unlocked Exit gets the exit particle unless the game has ended; a particle that
            // already exists is played rather than replaced.
            if(!_locked && _type == MazeScreen.CellType.Exit)
            {
                if (_particle == null && !MazeScreen.EndGame)
                    _particle = RenderManager.Instance.AddParticlesSystem("Exit_Maze", new Vector3(_position.X, _position.Y, HEIGHT_OFFSET + 0.9f));
                if(_particle != null)
                _particle.Play();
            }
            RefreshSelfIllumeMap();
        }

        /// <summary>
        /// Decides whether the model glows by checking rules in order and stopping at the first
        /// match. A checkpoint always glows, a Scan glows until activated, a revealed locked
        /// non-wall cell glows, and the listed special types glow; everything else is turned off.
        /// With no model it does nothing.
        /// </summary>
        public void RefreshSelfIllumeMap()
        {
            if (_model_instance == null)
                return;
            if (_type == MazeScreen.CellType.Checkpoint)
            {
                // An activated checkpoint that still shows the inactive model id is swapped to the
                // activated model. After the swap the id no longer matches, so later calls skip
                // this step.
                if (_activated && _instance_id == ((MazeScreen)(ScreenManager.CurrentScreen))._instance_id[1]) //Enable the activated texture.
                {
                    Vector3 position = new Vector3(_position.X, _position.Y, HEIGHT_OFFSET + 0.9f);
                    Vector3 pitchyawroll = new Vector3(0.0f);
                    Vector3 scale = new Vector3(1.0f);
                    RenderManager.Instance.RemoveAnInstance(_instance_id, _model_instance);
                    _instance_id = ((MazeScreen)(ScreenManager.CurrentScreen))._instance_id[17];

                    _model_instance = RenderManager.Instance.AddAnInstance(_instance_id, ref position, ref pitchyawroll, ref scale);
                }
                _model_instance.EnableSelfIllume(true);
                return;
            }
            if (!_activated && _type == MazeScreen.CellType.Scan) //We make the scan be lighted until activated
            {
                _model_instance.EnableSelfIllume(true);
                return;
            }
            if (_is_revealed && _locked && _type != MazeScreen.CellType.Wall)
            {
                _model_instance.EnableSelfIllume(true);
                return;
            }
            // Because && binds tighter than ||, the revealed condition applies only to Exit; Shop,
            // Moving, MovingSwitch, Teleport and BlockSwitch glow whether revealed or not.
            if (_type == MazeScreen.CellType.Exit && _is_revealed || _type == MazeScreen.CellType.Shop ||
                _type == MazeScreen.CellType.Moving || _type == MazeScreen.CellType.MovingSwitch || _type == MazeScreen.CellType.Teleport || _type == MazeScreen.CellType.BlockSwitch)
            {
                _model_instance.EnableSelfIllume(true);
                return;
            }
            _model_instance.EnableSelfIllume(false);
        }

        #endregion

        #region Fields

        private MazeScreen.CellType _type;

        private int _x;
        private int _y;
        private string _room;
        private GameMode _gamemode;
        private bool _contains_key;
        private bool _contains_life;

        private bool _locked;
        /// <summary>
        /// Seconds left in the current move. It is positive while Refresh animates, negative for
        /// one call to trigger the finishing step, and 0 when idle.
        /// </summary>
        private float _move_timer;

        private bool _activated;

        private bool _is_revealed;

        /// <summary>
        /// Public and writable, but MAX_HEIGHT and MIN_HEIGHT are computed from it only once, when
        /// the class is initialized. With the initial value 0 they are 0.3 and 0.1; the other
        /// heights read it each time they are used.
        /// </summary>
        public static float HEIGHT_OFFSET = 0f; //Height of the floor.
        private static float MAX_HEIGHT = 0.3f + HEIGHT_OFFSET * 0.5f; //Max height of the moving blocks.
        private static float MIN_HEIGHT = 0.1f + HEIGHT_OFFSET * 0.5f; //Min height of the moving blocks.
        private static float ROOM_HEIGHT = 1.8f; //Height of the key and items when locked.
        /// <summary>
        /// Vertical gap kept between the cell model and its lock model.
        /// </summary>
        private static float LOCK_OFFSET = 1.33f;

        /// <summary>
        /// Length in seconds of a reveal or unlock move; Refresh divides by it to get speeds per
        /// second.
        /// </summary>
        private static float MOVE_TIME = 0.5f;

        /// <summary>
        /// Render instance of the cell model. Its id in _instance_id must be passed back when
        /// removing it, so code that swaps the model releases it under the old id before changing
        /// the id.
        /// </summary>
        private SPG_Instance _model_instance;
        private int _instance_id;
        /// <summary>
        /// Lock model shown above a locked cell that is neither a wall nor a Block; it is removed
        /// when the cell is unlocked, revealed again or destroyed.
        /// </summary>
        private SPG_ModelDrawableBatch _lock_drawable_batch;

        private Polygon _collision;

        private Vector2 _position = new Vector2();

        /// <summary>
        /// Rank model created by Init from a matching RoomScore, hidden until ToggleRank shows it.
        /// </summary>
        private SPG_ModelDrawableBatch _rank;

        /// <summary>
        /// Holds either the secret particle of a locked cell with hidden content or the exit
        /// particle of an unlocked Exit cell.
        /// </summary>
        private SPG_ParticleHandler _particle;

        #endregion
    }
}
