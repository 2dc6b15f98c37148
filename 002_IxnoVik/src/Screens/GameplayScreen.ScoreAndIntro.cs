/*
 * Drives the end and start of a room on this gameplay screen, with a few helpers. At exit, a
 * countdown pauses the screen, shrinks the ship and calls GameOver once the teleport particles
 * finish. After that, a score reveal state machine moves General → Exploits → TotalScore →
 * ScoreLevels → Rank → Done, each step waiting on _score_timer and sharing
 * _current_score_anim_index. The intro sweeps the camera toward its clamped gameplay position and
 * then unpauses the WaveManager that LoadTestLevel left paused. Freeze helpers, boss-rush
 * progression, the pause menu and a night-lighting event share the flags FreezeControl and
 * IsPaused.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Splines;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using IxnoVik.Entities.WaveManagement;

using IxnoVik.GlobalDataClasses;
using IxnoVik;
using IxnoVik.Entities;
using IxnoVik.HUD;

using System.Data.Common;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.Enemies;
using SpawningEditor;
using System.Xml.Serialization;
using IxnoVik.GraphicEngine;
using IxnoVik.Locales;


namespace IxnoVik.Screens
{
    public partial class GameplayScreen
    {
        /// <summary>
        /// Each call subtracts the frame time while unpaused. When _exit_timer reaches zero it
        /// pauses the screen and starts a one-second shrink driven by _incoming_timer. GameOver is
        /// called only once both timers are at or below zero and the teleport particles report they
        /// are over, or when there are none. FreezeControl is set when the teleport starts, so
        /// OpenPauseMenu refuses to open during it.
        /// </summary>
        protected virtual void UpdateExitEffect()
        {

            if (!IsPaused)
            {
                // ExitGate.Confirm is repeated on every unpaused frame of the countdown, not just
                // once.
                ExitGate.Confirm();
                _exit_timer -= TimeManager.SecondDifference;
            }
            if (_exit_timer <= 0 && !IsPaused)
            {
                PauseThisScreen();

                if (_teleport_particles != null)
                {
                    _teleport_particles.Play(PlayerInstance.Position);
                }
                if (PlayerInstance.Trail != null)
                    PlayerInstance.Trail.Stop();
                PlayerInstance.SetCursorDataVisible(false);
                FreezeControl = true;
                // Setting this to 1 starts the shrink handled in the IsPaused branch below. The
                // scale formula there assumes this exact starting value.
                _incoming_timer = 1;
            }
            if (IsPaused)
            {
                if (_incoming_timer > 0)
                {
                    _incoming_timer -= TimeManager.SecondDifference;
                    // Simplifies to the timer itself. For example, 0.25 s left gives a scale of
                    // 0.25, so the ship shrinks linearly from full size to zero over one second.
                    float ShipScale = 1-(1-_incoming_timer)/1;
                    PlayerInstance.ShipModel.Scale_X = ShipScale;
                    PlayerInstance.ShipModel.Scale_Y = ShipScale;
                    PlayerInstance.ShipModel.Scale_Z = ShipScale;
                    // The shield drop and OnPlayerTP are repeated on every frame of the shrink,
                    // not just once.
                    PlayerInstance.ShieldActive=false;
                    PlayerInstance.Inventory.OnPlayerTP();
                }
                else if (_exit_timer <= 0)
                    PlayerInstance.ShipModel.Visible = false;

                // A missing particle system counts as finished, so it can never block GameOver.
                bool particle_end= _teleport_particles != null ? _teleport_particles.IsOver() : true;
                if (_exit_timer <= 0 && _incoming_timer <= 0 && particle_end)
                    GameOver();
            }
        }
        /// <summary>
        /// Each tick lowers _score_timer by the frame time and acts only once it goes below zero.
        /// Each state then reloads the timer, 0.5 s, 0.2 s or 1 s, to pace the next step.
        /// _current_score_anim_index is reused: it counts exploits in Exploits and score levels in
        /// ScoreLevels, and is reset to 0 between them.
        /// </summary>
        protected virtual void UpdateScoreDisplay()
        {
            float elapsed = TimeManager.SecondDifference;
            // Runs on every call, whatever the state, including Done.
            ScoreManager.UpdateTotalScore();
            switch (_score_state)
            {
                // Reveals the four category rows, each a pulsing window plus its companion "S"
                // window. Only the defense pair is null-checked before use; the other windows must
                // exist in the HUD.
                case ScoreState.General:
                    {
                        _score_timer -= elapsed;
                        if (_score_timer < 0)
                        {
                            HUD_Sprite window=null;
                            SP_Game.HUDManager.GetWindow("EnemiesScore", ref window);
                            window.Visible = true;
                            window.AddScalePulsation(0.3f, 1, 1.1f, false);
                            SP_Game.HUDManager.GetWindow("EnemiesScoreS", ref window);
                            window.Visible = true;

                            SP_Game.HUDManager.GetWindow("LifeScore", ref window);
                            window.Visible = true;
                            window.AddScalePulsation(0.3f, 1, 1.1f, false);
                            SP_Game.HUDManager.GetWindow("LifeScoreS", ref window);
                            window.Visible = true;

                            SP_Game.HUDManager.GetWindow("DefenseScore", ref window);
                            if (window!=null)
                            {
                                window.Visible = true;
                                window.AddScalePulsation(0.3f, 1, 1.1f, false);
                            }
                            SP_Game.HUDManager.GetWindow("DefenseScoreS", ref window);
                            if (window != null)
                            {
                                window.Visible = true;
                            }

                            SP_Game.HUDManager.GetWindow("EnergyScore", ref window);
                            window.Visible = true;
                            window.AddScalePulsation(0.3f, 1, 1.1f, false);
                            SP_Game.HUDManager.GetWindow("EnergyScoreS", ref window);
                            window.Visible = true;

                            _score_timer = 0.5f;
                            _score_state = ScoreState.Exploits;
                            // Blends from Energies+Enemies to that sum plus LifeLost, TimeBonus
                            // and HealthBonus over 0.375 s. For example, 100 energies, 200
                            // enemies, 0 life lost, 80 time and 20 health blends 300 → 400. No
                            // defense score enters either sum.
                            ScoreManager.BlendToScore(ScoreManager.GetScore(ScoreManager.ScoreType.Energies) + ScoreManager.GetScore(ScoreManager.ScoreType.Enemies), ScoreManager.GetScore(ScoreManager.ScoreType.Energies) + ScoreManager.GetScore(ScoreManager.ScoreType.Enemies) + ScoreManager.GetScore(ScoreManager.ScoreType.LifeLost) + ScoreManager.GetScore(ScoreManager.ScoreType.TimeBonus) + ScoreManager.GetScore(ScoreManager.ScoreType.HealthBonus),0.375f);
                        }
                    } break;
                // One exploit is revealed every 0.5 s. Each blend starts from the five category
                // scores plus the bonus scores of all earlier exploits, so it resumes where the
                // previous one ended. With a base of 400 and bonuses of 50 and 30, exploit 0
                // blends 400 → 450 and exploit 1 blends 450 → 480. With zero exploits the state
                // passes straight to TotalScore.
                case ScoreState.Exploits:
                    {
                        _score_timer -= elapsed;
                        if (_score_timer < 0)
                        {
                            if (_current_score_anim_index >= ScoreManager.NbExploits)
                            {
                                _score_state = ScoreState.TotalScore;
                                // A zero timer lets TotalScore act on the very next call, since
                                // any positive frame time takes it below zero.
                                _score_timer = 0;
                                _current_score_anim_index = 0;
                                HUD_Sprite window=null;
                                SP_Game.HUDManager.GetWindow("TotalScore", ref window);
                                // CurrentScore is printed here before the last exploit blend,
                                // started 0.5 s earlier over 0.375 s, is known to be complete.
                                window.ScorePrettyPrint(ScoreManager.CurrentScore);
                            }
                            else
                            {
                                HUD_Sprite window = null;
                        
                                SP_Game.HUDManager.GetWindow("Exploit"+_current_score_anim_index, ref window);
                                window.Visible = true;
                                window.AddScalePulsation(0.3f, 1, 1.1f, false);
                                SP_Game.HUDManager.GetWindow("ExploitS" + _current_score_anim_index, ref window);
                                window.Visible = true;
                                SP_Game.AudioManager.PlaySound("ExploitUnlock");


                                int startvalue = ScoreManager.GetScore(ScoreManager.ScoreType.Energies) + ScoreManager.GetScore(ScoreManager.ScoreType.Enemies) + ScoreManager.GetScore(ScoreManager.ScoreType.LifeLost) + ScoreManager.GetScore(ScoreManager.ScoreType.TimeBonus) + ScoreManager.GetScore(ScoreManager.ScoreType.HealthBonus);
                                for (int i = 0; i < _current_score_anim_index; i++)
                                {
                                    startvalue += ScoreManager.GetBonusActionScore(i);
                                }
                                ScoreManager.BlendToScore(startvalue, startvalue + ScoreManager.GetBonusActionScore(_current_score_anim_index), 0.375f);
                                
                                _score_timer = 0.5f;
                                _current_score_anim_index++;
                            }
                
                        }
                    }
                    break;
                // Starts a second pulse on the total, narrower (0.99 to 1.01) and slower (0.7)
                // than the reveal pulses, with its last flag set to true.
                case ScoreState.TotalScore:
                    {
                        _score_timer -= elapsed;
                        if (_score_timer < 0)
                        {
                            HUD_Sprite window=null;
                            SP_Game.HUDManager.GetWindow("TotalScore", ref window);
                            window.AddScalePulsation(0.7f, 0.99f, 1.01f, true);
                            _score_timer = 0.5f;
                            _score_state = ScoreState.ScoreLevels;
                        }
                    }
                    break;
                // Walks RoomWaves.ScoreLevels in list order, one level every 0.2 s, stopping at
                // the first threshold CurrentScore does not reach. Levels after that are never
                // checked, even lower ones. With thresholds 1000, 2000, 3000 and a score of 2500,
                // levels 0 and 1 light up. At index 2 the index jumps to 3, is then incremented to
                // 4, and the next tick moves to Rank.
                case ScoreState.ScoreLevels:
                    {
                        _score_timer -= elapsed;
                        if (_score_timer < 0)
                        {
                            if (_current_score_anim_index >= RoomWaves.ScoreLevels.Count)
                            {
                                _current_score_anim_index = 0;
                                _score_state = ScoreState.Rank;
                                _score_timer = 1;
                            }
                            else
                            {
                                // Reaching a level shows its Level and Reward windows and resets
                                // the saturation of its Level and Tick windows. It also hides the
                                // previous Reward window, so only the highest reward reached stays
                                // visible.
                                if (ScoreManager.CurrentScore >= RoomWaves.ScoreLevels[_current_score_anim_index].ScoreValue)
                                {
                                    HUD_Sprite window = null;
                                    SP_Game.HUDManager.GetWindow("Level" + _current_score_anim_index, ref window);
                                    window.Visible = true;
                                    window.AddScalePulsation(0.3f, 1, 1.2f, false);
                                    window.Saturation = 0.0f;
                                    window.TextColor = new Color(255, 255, 255);

                                    SP_Game.HUDManager.GetWindow("Reward" + _current_score_anim_index, ref window);
                                    window.Visible = true;
                                    window.TextColor = new Color(255, 255, 255);
                                    if (_current_score_anim_index > 0)
                                    {
                                        SP_Game.HUDManager.GetWindow("Reward" + (_current_score_anim_index - 1), ref window);
                                        // Only this lookup of the previous reward is null-checked.
                                        if(window!=null)
                                            window.Visible = false;
                                    }

                                    SP_Game.HUDManager.GetWindow("Tick" + _current_score_anim_index, ref window);
                                    window.Saturation = 0.0f;
                                    SP_Game.AudioManager.PlaySound("LevelUnlock");

                                    // An empty UnlockedUpgrade leaves the Reward window's existing
                                    // text unchanged.
                                    if (RoomWaves.ScoreLevels[_current_score_anim_index].UnlockedUpgrade != "")
                                    {
                                        SP_Game.HUDManager.GetWindow("Reward" + _current_score_anim_index, ref window);
                                        window.SetText(RoomWaves.ScoreLevels[_current_score_anim_index].UnlockedUpgrade);
                                    }
                                }
                                else
                                {
                                    // Forcing the index to Count makes the next tick take the end
                                    // branch, after the increment below.
                                    _current_score_anim_index = RoomWaves.ScoreLevels.Count;
                                }
                                _score_timer = 0.2f;
                                _current_score_anim_index++;
                            }
                        }
                    }
                    break;
                // After the 1 s wait, opens the Rank window, plays the rank sound and builds the
                // continue panel. In the plain layout, Continue sits at y 0.25 with black text,
                // the selected look, and Retry sits at 0.55 in white.
                case ScoreState.Rank:
                    {
                        _score_timer -= elapsed;
                        if (_score_timer < 0)
                        {
                            SP_Game.HUDManager.OpenWindow("Rank");
                            _score_state = ScoreState.Done;

                            // Rank 'S' uses the bare "Rank" sound; every other rank letter is
                            // appended to "Rank_".
                            if (_rank == 'S')
                                SP_Game.AudioManager.PlaySound("Rank");
                            else
                                SP_Game.AudioManager.PlaySound("Rank_" + _rank);

                            SP_Game.HUDManager.LoadTexture("Bonus_Screen/Bonus_Continue");
                            HUD_Sprite continue_s = SP_Game.HUDManager.AddWindow("BonusContinue", "Bonus_Screen/Bonus_Continue", new Vector2(0.5f, 0.98f), false, true, "GameOver");
                            continue_s.Depth += 15;

                            continue_s = SP_Game.HUDManager.AddWindow("Continue", null, new Vector2(0.5f, 0.25f), false, true, "BonusContinue");
                            continue_s.TextColor = Color.Black;
                            continue_s.TextFontSize = 14;
                            continue_s.TextPosition = new Vector2(0.5f, 0.5f);
                            continue_s.TextCentered = true;
                            continue_s.SetText(Strings.Score_Continue);
                            continue_s.Depth -= 10;

                            SetSelectSpritePos(continue_s);
                            continue_s = SP_Game.HUDManager.AddWindow("Retry", null, new Vector2(0.5f, 0.55f), false, true, "BonusContinue");
                            continue_s.TextFontSize = 14;
                            continue_s.TextPosition = new Vector2(0.5f, 0.5f);
                            continue_s.TextCentered = true;
                            continue_s.SetText(Strings.Score_Retry);
                            continue_s.TextColor = Color.White;
                            continue_s.Depth -= 10;
                                // In arcade mode outside boss rush there are three options:
                                // Continue at 0.115, then the window named "Retry" moved to 0.415
                                // and relabelled Leaderboards, then a new window named
                                // "LeaderboardsOption" at 0.715 labelled QuitGame. Code that reads
                                // the selection has to go by these window names, not by their
                                // labels.
                                if (ItemChoiceScreen.ARCADE_MODE && ItemChoiceScreen.BOSS_RUSH_LEVEL < 0)
                                {
                                  
                                    continue_s.Position = new Vector2(0.5f, 0.415f);
                                    continue_s.SetText(Strings.Leaderboards);
                                    SP_Game.HUDManager.GetWindow("Continue", ref continue_s);
                                    continue_s.Position = new Vector2(0.5f, 0.115f);
                                    SetSelectSpritePos(continue_s);
                                    continue_s= SP_Game.HUDManager.AddWindow("LeaderboardsOption", null, new Vector2(0.5f, 0.715f), false, true, "BonusContinue");
                                    continue_s.TextColor = Color.White;
                                    continue_s.TextFontSize = 14;
                                    continue_s.TextPosition = new Vector2(0.5f, 0.5f);
                                    continue_s.TextCentered = true;
                                    continue_s.SetText(Strings.QuitGame);
                                    continue_s.TextColor = Color.White;
                                    continue_s.Depth -= 10;

                                 
                                    // The selection index is reset only in this arcade branch.
                                    _current_pause_option = 0;
                                }
                            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                            {
                                SP_Game.CustomInputManager.DrawMouseCursor(true);
                            }

                            // Re-sorts the sprite list after the Depth changes made above.
                            RenderManager.Instance.ReOrderSpriteListByZ();
                        }
                } break;
            }
        }
        /// <summary>
        /// Does nothing once _intro_timer is negative. The blend factor (1 - timer) assumes a
        /// one-second intro: 0.75 s left gives 0.25, so the camera has moved a quarter of the way
        /// from the zoomed start to the target.
        /// </summary>
        protected virtual void UpdateIntro()
        {
            if (_intro_timer < 0)
                return;

            _intro_timer -= TimeManager.SecondDifference;

            // On the frame the timer drops below zero, wave spawning resumes, undoing
            // WaveManager.Pause set in LoadTestLevel. The room's camera limits are applied only
            // then, so they do not restrict the intro sweep.
            if (_intro_timer < 0)
            {
                WaveManager.Pause = false;
                FlatRedBall.Graphics.Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX;
                FlatRedBall.Graphics.Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX;
                FlatRedBall.Graphics.Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY;
                FlatRedBall.Graphics.Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY;
            }

            // The start point scales the whole camera offset, Z included, by INTRO_ZOOM around the
            // player, and is not clamped.
            Vector3 from = new Vector3(PlayerInstance.X,PlayerInstance.Y,0)+new Vector3(CameraPositionX,CameraPositionY,CameraPositionZ)*INTRO_ZOOM;
            // X and Y of player+offset are clamped into the room bounds, while Z stays at
            // CameraPositionZ. With bounds −10..10 on X and player+offset at 15, the target X is
            // 10.
            Vector3 to = new Vector3(Math.Min(Math.Max(RoomWaves.CameraMinimumX, PlayerInstance.X+CameraPositionX), RoomWaves.CameraMaximumX), Math.Min(Math.Max(RoomWaves.CameraMinimumY, PlayerInstance.Y + CameraPositionY), RoomWaves.CameraMaximumY),CameraPositionZ);

            FlatRedBall.Graphics.Renderer.Camera.Position = from + (to - from) * ((1f-_intro_timer)/1f);
            // Stores the camera position on every intro frame.
            _last_cam_position = FlatRedBall.Graphics.Renderer.Camera.Position;
        }

        /// <summary>
        /// Both offsets are static, so zeroing them affects every instance of those enemy types.
        /// </summary>
        private void InitOffsets()
        {
            TurretEnemy.Z_FIGHT_OFFSET = 0;
            GrapinEnemy.Z_FIGHT_OFFSET = 0;
        }

        

        /// <summary>
        /// Loads the TestRoom collision shapes, AI polygon and splines, then LoadMap. It next binds
        /// destructible objects by name, loads spawn locations, rebuilds RoomWaves.Waves from the
        /// XML waves file, and hands everything to a freshly cleared WaveManager, left paused until
        /// UpdateIntro ends.
        /// </summary>
        private void LoadTestLevel()
        {
             _background_batch = RenderManager.Instance.AddModel("TestRoom/Room", RenderManager.MaterialType.NormalMap, new Vector3(0,0,0), Vector3.Zero, new Vector3(1));

                LevelCollision = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/TestRoom/Collision.shcx", ContentManagerName);
                LevelCollision.Visible = false;
                DangerCollision = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/TestRoom/Collision_Danger.shcx", ContentManagerName);
                DangerCollision.Visible = false;
                // Only the first polygon of the AI collision file is used as the wander zone.
                WanderZone=FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/TestRoom/Collision_AI.shcx", ContentManagerName).Polygons[0];
                WanderZone.Visible=false;
                SplineList = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Splines.SplineList>(@"content/TestRoom/Splines.splx", ContentManagerName);

                LoadMap();


            // Each listed name binds to the first instance with that name, and the break stops the
            // search there. Names with no matching instance are skipped with no error. The name
            // matching runs only after LoadMap.
            for (int i = 0; i<RoomWaves.ObjectToDestroyList.Count;i++)  
                for (int j = 0; j < DestructibleObjectInstances.Count; j++)
                    if (DestructibleObjectInstances[j].Name.Equals(RoomWaves.ObjectToDestroyList[i].Name))
                    {
                        RoomWaves.ObjectToDestroy.Add(DestructibleObjectInstances[j]);
                        break;
                    }
            for (int i = 0; i < RoomWaves.ObjectToDefendList.Count; i++)
                for (int j = 0; j < DestructibleObjectInstances.Count; j++)
                    if (DestructibleObjectInstances[j].Name.Equals(RoomWaves.ObjectToDefendList[i].Name))
                    {
                        DestructibleObjectInstances[j].ToBeDefended = true;
                        RoomWaves.ObjectToDefend.Add(DestructibleObjectInstances[j]);
                        break;
                    }

           

            // Spawn locations are loaded before WaveManager.InitValues receives them.
            for (int i = 0; i < SpawnLocations.Count; i++)
            {
                SpawnLocations[i].Load();
            }

            //Lecture depuis le fichier .SPA
            try
            {
                // Each entry of each SpawnPointWaves item becomes one Wave carrying that item's
                // SpawnPoint, so two points with three waves each give six Waves. Any exception is
                // swallowed. If it happens before Clear, the previous Waves stay; if it happens
                // during the loop, the list holds only the waves added so far.
                var stream = TitleContainer.OpenStream("Content/TestRoom/Waves.SPA");
                var deSerializer = new XmlSerializer(typeof(Spawning));
                var spawnTimeLineData1 = (Spawning)deSerializer.Deserialize(stream);
                stream.Close();

                RoomWaves.Waves.Clear();
                for (int i = 0; i < spawnTimeLineData1.SpawnPointWaves.Count; i++)
                {
                    for (int j = 0; j < spawnTimeLineData1.SpawnPointWaves[i].SpawnWaves.Count; j++)
                    {
                        Wave w = new Wave();
                        w.SpawnLocation = spawnTimeLineData1.SpawnPointWaves[i].SpawnPoint;
                        w.SpawnTime = spawnTimeLineData1.SpawnPointWaves[i].SpawnWaves[j].StartTime;
                        w.TimeBetweenSpawn = spawnTimeLineData1.SpawnPointWaves[i].SpawnWaves[j].TimeBetweenSpawn;
                        w.WaveIndex = spawnTimeLineData1.SpawnPointWaves[i].SpawnWaves[j].WaveIndex;
                        w.EnemyType = spawnTimeLineData1.SpawnPointWaves[i].SpawnWaves[j].EnemyType;
                        w.NbEnemiesSpawned = spawnTimeLineData1.SpawnPointWaves[i].SpawnWaves[j].NbEnemies;
                        w.Spline = spawnTimeLineData1.SpawnPointWaves[i].SpawnWaves[j].Spline;
                        RoomWaves.Waves.Add(w);
                    }
                }
            }
            catch
            {
                
            }
            


            WaveManager.Clear();

            WaveManager.InitValues(RoomWaves.Waves, SpawnLocations, WanderZone, PlayerInstance);

            // UpdateIntro lifts this pause when its timer runs out.
            WaveManager.Pause = true;
            // The flag passed to ExitGate.Load is true only in BonusRoom mode.
            ExitGate.Load(GlobalDatas.GetCurrentGameMode() == GameMode.BonusRoom);
            InitEnvironementMovements();
        }

        /// <summary>
        /// Stops motion and disables shooting, control and items, and makes the player invincible.
        /// </summary>
        public void FreezePlayer()
        {
            PlayerInstance.Velocity = Vector3.Zero;
            PlayerInstance.Acceleration = Vector3.Zero;
            PlayerInstance.CanShoot = false;
            FreezeControl = true;
            PlayerInstance.Inventory.ItemsLocked = true;
            PlayerInstance.Invincible = true;

        }
        /// <summary>
        /// Does not restore velocity or acceleration; the player stays still until moved again.
        /// Invincibility is set from the argument, so the caller decides whether the player stays
        /// protected.
        /// </summary>
        public void UnFreezePlayer(bool invincible)
        {
            PlayerInstance.CanShoot = true;
            FreezeControl = false;
            PlayerInstance.Inventory.ItemsLocked = false;
            PlayerInstance.Invincible = invincible;
        }
        public void StartTimeParadox(float multiplier)
        {
        } 

        public void SwitchDebugCollisionView()
        {
            _debug_view = !_debug_view;
        } 

        public void RefreshDebugCollisionView()
        {
        } 

        /// <summary>
        /// Saves the current lives and advances BOSS_RUSH_LEVEL. Levels 1 to 5 queue the
        /// LoadingScreen for the next boss stage, and level 6 queues the boss-rush score screen.
        /// The running BossRushTimer is stored as the time of the boss just finished, so level 1
        /// writes Boss1Time. Any other level value only saves lives and increments.
        /// </summary>
        private void GoToNextBoss()
        {
            GlobalDatas.Instance.CurrentDatas.BR_NbLives = PlayerInstance.NbLifes;
            ItemChoiceScreen.BOSS_RUSH_LEVEL++;
            switch (ItemChoiceScreen.BOSS_RUSH_LEVEL)
            {
                case 1:
                    MoveToScreen(typeof(LoadingScreen).FullName);
                    GlobalDatas.Instance.CurrentStage = "Stage2Screen";
                    GlobalDatas.Instance.NextRoom = "Jungle_Boss";
                    GlobalDatas.Instance.NextGameMode = GameMode.JungleBoss;
                    LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
                    BossRushScoreScreen.Boss1Time = GlobalDatas.Instance.BossRushTimer;
                    break;
                case 2:
                    MoveToScreen(typeof(LoadingScreen).FullName);
                    GlobalDatas.Instance.CurrentStage = "Stage3Screen";
                    GlobalDatas.Instance.NextRoom = "Volcano_Boss";
                    GlobalDatas.Instance.NextGameMode = GameMode.VolcanoBoss;
                    LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
                    BossRushScoreScreen.Boss2Time = GlobalDatas.Instance.BossRushTimer;
                    break;
                case 3:
                    MoveToScreen(typeof(LoadingScreen).FullName);
                    GlobalDatas.Instance.CurrentStage = "Stage4Screen";
                    GlobalDatas.Instance.NextRoom = "Junk_Boss";
                    GlobalDatas.Instance.NextGameMode = GameMode.JunkBoss;
                    LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
                    BossRushScoreScreen.Boss3Time = GlobalDatas.Instance.BossRushTimer;
                    break;
                case 4:
                    MoveToScreen(typeof(LoadingScreen).FullName);
                    GlobalDatas.Instance.CurrentStage = "Stage5Screen";
                    GlobalDatas.Instance.NextRoom = "Ice_Boss";
                    GlobalDatas.Instance.NextGameMode = GameMode.IceBoss;
                    LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
                    BossRushScoreScreen.Boss4Time = GlobalDatas.Instance.BossRushTimer;
                    break;
                case 5:
                    MoveToScreen(typeof(LoadingScreen).FullName);
                    GlobalDatas.Instance.CurrentStage = "Stage6Screen";
                    GlobalDatas.Instance.NextRoom = "Quantic_Boss";
                    GlobalDatas.Instance.NextGameMode = GameMode.QuanticBoss;
                    LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
                    BossRushScoreScreen.Boss5Time = GlobalDatas.Instance.BossRushTimer;
                    break;
                case 6:
                    MoveToScreen(typeof(LoadingScreen).FullName);
                    LoadingScreen.ScreenToLoad = "IxnoVik.Screens.BossRushScoreScreen";

                    // The score is whole timer seconds plus 10 per life lost. With a timer of
                    // 312.8, 5 max lives and 3 left, that gives 312 + 20 = 332. A negative result,
                    // for example when more lives remain than the maximum, is clamped to 0.
                    int score = (int)GlobalDatas.Instance.BossRushTimer + ((GlobalDatas.Instance.CurrentDatas.BR_MaxLives- GlobalDatas.Instance.CurrentDatas.BR_NbLives) * 10);
                    if (score < 0)
                        score = 0;
                    BossRushScoreScreen.NEW_SCORE= GlobalDatas.Instance.FinishArcade(6, 'A', score, PlayerInstance.Inventory);
                    BossRushScoreScreen.Boss6Time = GlobalDatas.Instance.BossRushTimer;
                    break;
            }
        }

        /// <summary>
        /// Refuses during the intro, while control is frozen, or while teleport particles are still
        /// playing. Otherwise it pauses the screen, shows the pause items and selects Resume.
        /// </summary>
        public void OpenPauseMenu()
        {
            // Counts as ended when there are no particles, the first batch is not playing, or
            // IsOver reports true. Reading ParticleBatchList[0] needs at least one batch.
            bool particle_end = _teleport_particles != null ? (!_teleport_particles.ParticleBatchList[0].IsPlaying || _teleport_particles.IsOver()) : true;
            if (IsInIntro || FreezeControl || !particle_end)
                return;

            HUD_Sprite pause_window = null;
            PauseThisScreen();
            SP_Game.HUDManager.GetWindow("Pause", ref pause_window);
            pause_window.Visible = true;

            //Ajout / enlever SpecialUI
            bool is_noob= this is NoobRoomScreen;
            // Mouse and keyboard players get the four Weapon windows, and other input gets
            // Pause_Buttons. Either set shows only outside FredMode, outside NoobRoomScreen, and
            // once items are possessed.
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                SP_Game.HUDManager.GetWindow("Weapon1", ref pause_window);
                pause_window.Visible = !PlayerInstance.FredMode && !is_noob && PlayerInstance.Inventory.ItemsPossessed;
                SP_Game.HUDManager.GetWindow("Weapon2", ref pause_window);
                pause_window.Visible = !PlayerInstance.FredMode && !is_noob && PlayerInstance.Inventory.ItemsPossessed;
                SP_Game.HUDManager.GetWindow("Weapon3", ref pause_window);
                pause_window.Visible = !PlayerInstance.FredMode && !is_noob && PlayerInstance.Inventory.ItemsPossessed;
                SP_Game.HUDManager.GetWindow("Weapon4", ref pause_window);
                pause_window.Visible = !PlayerInstance.FredMode && !is_noob && PlayerInstance.Inventory.ItemsPossessed;
            }
            else
            {
                SP_Game.HUDManager.GetWindow("Pause_Buttons", ref pause_window);
                pause_window.Visible = !PlayerInstance.FredMode && !is_noob && PlayerInstance.Inventory.ItemsPossessed;
            }

            SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref pause_window);
            pause_window.Visible = true;
            pause_window.TextColor = Color.White;

            SP_Game.HUDManager.GetWindow("Pause_RestartRoom", ref pause_window);
            // Restart is offered in arcade mode, at Easy or lower difficulty, and in NoobRoom or
            // BonusRoom modes.
            pause_window.Visible = ItemChoiceScreen.ARCADE_MODE || GlobalDatas.Instance.CurrentDatas.Difficulty <= Difficulty.Easy || GlobalDatas.GetCurrentGameMode() == GameMode.NoobRoom || GlobalDatas.GetCurrentGameMode() == GameMode.BonusRoom;
            pause_window.TextColor = Color.White;

            SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref pause_window);
            pause_window.Visible = true;
            // Black text marks the selected option, here Resume at index 0.
            pause_window.TextColor = Color.Black;

            SetSelectSpritePos(pause_window);
            PlayerInstance.Inventory.CloseUnlockMessage();

            _current_pause_option = 0;
            _refresh_pause = true;

            SP_Game.HUDManager.GetWindow("PowerUpText", ref pause_window);
            pause_window.Visible = false;

            // Particles are frozen and sound effects paused while the menu is open.
            RenderManager.Instance.FreezeParticle = true;
            SP_Game.AudioManager.PauseSFX();
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                SP_Game.CustomInputManager.DrawMouseCursor(true);
            }
            RenderManager.Instance.ReOrderSpriteListByZ();
        }

        /// <summary>
        /// Returns false without changing anything while _nb_alert_blinks is above zero. Otherwise
        /// it dims the lights, starts the event and alert timers, plays the lights-off sound and
        /// returns true.
        /// </summary>
        public bool LaunchNightMode(float time)
        {
            if (_nb_alert_blinks > 0)
                return false;

                // Both colours are derived from the map's own ambient and diffuse values times the
                // night coefficients, with alpha forced to 1. UpdateAmbientAndDiffuse must follow
                // for the change to take effect.
                RenderManager.Instance.RendererBatch.LightRenderer.Ambient = new Vector4(
                    _map.Ambient.X * NIGHT_AMBIENT_COEFF,
                     _map.Ambient.Y*NIGHT_AMBIENT_COEFF,
                     _map.Ambient.Z * NIGHT_AMBIENT_COEFF, 1);

                RenderManager.Instance.RendererBatch.LightRenderer.Diffuse = new Vector4(_map.Diffuse.X * NIGHT_DIFFUSE_COEFF,
                   _map.Diffuse.Y * NIGHT_DIFFUSE_COEFF,
                    _map.Diffuse.Z * NIGHT_DIFFUSE_COEFF, 1);

                RenderManager.Instance.RendererBatch.LightRenderer.UpdateAmbientAndDiffuse();

            _event_timer = time;
            // Sets 3*2 = 6 blinks with a 0.5/2 = 0.25 s alert timer.
            _nb_alert_blinks = 3*2;
            _alert_timer = 0.5f/2;
            SP_Game.AudioManager.PlaySound("Event_Light_Off_01");

            return true;
        }
    }
}
