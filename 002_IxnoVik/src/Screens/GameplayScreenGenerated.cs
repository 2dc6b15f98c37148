/*
 * Runs the gameplay screen's per-frame player input, its end-of-room scoring menu, and its
 * teardown. UpdatePlayerControl is the input hub. It returns early during the intro or a freeze.
 * It runs the level-completed menu, which pays out score thresholds, ranks the room and picks the
 * next screen through LoadingScreen.ScreenToLoad. It then toggles pause and routes input to
 * UpdatePauseControls, HandleKeyboardInput or HandleInput. HandleKeyboardInput feeds
 * UpdateKeyboardMovement and aims the turret at the floor point under the mouse. CustomDestroy
 * releases collision, render, HUD and audio resources and nulls the lists that
 * UpdateEnvironementMovements walks; the environment update then returns early because the batch
 * is nulled too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;

using FlatRedBall.Math.Geometry;


using IxnoVik.Entities;
namespace IxnoVik.Screens
{
	public partial class GameplayScreen : Screen
	{
        /// <summary>
        /// Sets each listed background sub-model's transform to a spin about one axis, followed by
        /// that entry's stored Transform. The angle comes from total game time rather than
        /// delta_time, so it is absolute: with Speed 90 at CurrentTime 2 the angle is 180 degrees,
        /// which is π radians. Any Axis character other than 'X', 'Y' or 'Z' matches no case and
        /// leaves that model transform as it was.
        /// </summary>
        public void UpdateEnvironementMovements(float delta_time)
        {
            // Checking the batch first also covers teardown. CustomDestroy nulls both the batch
            // and _environement_rotations, and this return keeps the loop from reaching the null
            // list.
            if (_background_batch == null)
                return;
            for (int i = 0; i < _environement_rotations.Count; ++i )
            {
                // The character selects the rotation builder: 'X' uses CreateRotationX, 'Y' uses
                // CreateRotationZ and 'Z' uses CreateRotationY.
                switch (_environement_rotations[i].Axis)
                {
                    case 'X' :
                        {
                            // With XNA's row-vector matrices, the rotation on the left is applied
                            // before Transform, so the part spins in its own frame and is then
                            // placed by Transform.
                            _background_batch.CurrentSPGModel.ModelTransforms[_environement_rotations[i].Index] =
                                Matrix.CreateRotationX((float)((FlatRedBall.TimeManager.CurrentTime) * _environement_rotations[i].Speed) * (float)Math.PI / 180.0f) *
                                _environement_rotations[i].Transform;
                        } break;
                    case 'Y' :
                        {
                            _background_batch.CurrentSPGModel.ModelTransforms[_environement_rotations[i].Index] =
                                Matrix.CreateRotationZ((float)((FlatRedBall.TimeManager.CurrentTime) * _environement_rotations[i].Speed) * (float)Math.PI / 180.0f) *
                                _environement_rotations[i].Transform;
                        }
                        break;
                    case 'Z':
                        {
                            _background_batch.CurrentSPGModel.ModelTransforms[_environement_rotations[i].Index] =
                                Matrix.CreateRotationY((float)((FlatRedBall.TimeManager.CurrentTime) * _environement_rotations[i].Speed) * (float)Math.PI / 180.0f) * 
                                _environement_rotations[i].Transform;
                        } break;
                }
            }
        }

        public void DestroyAllEnemyBullets()
        {
            // Walking from the last index down keeps each remaining index valid even if Destroy
            // takes the bullet out of BulletInstances. On an empty list the body never runs.
            for (int i = BulletInstances.Count - 1; i > -1; --i)
            {
                BulletInstances[i].Destroy();
            }
        }

        /// <summary>
        /// Expects one call per screen instance, because the laser, preload and rotation lists it
        /// walks are nulled here and a later walk would reach a null list.
        /// </summary>
        public void CustomDestroy()
        {
            // Zeroing both motors on the first pad keeps rumble from carrying into the next
            // screen.
            FlatRedBall.Input.InputManager.Xbox360GamePads[0].SetVibration(0f,0f);
            // Each shape is taken out of its managers before the field is dropped. Nulling the
            // field alone would leave the shape registered with FlatRedBall's managers.
            if(DangerCollision != null)
            {
                DangerCollision.RemoveFromManagers(true);
                DangerCollision = null;
            }

            if(LevelCollision != null)
            {
                LevelCollision.RemoveFromManagers(true);
                LevelCollision = null;
            }

            if (WanderZone != null)
            {
                ShapeManager.Remove(WanderZone);
                WanderZone = null;
            }

            SplineList = null;

            if(LowLevelCollision != null)
            {
                LowLevelCollision.RemoveFromManagers(true);
            }

            // Drops the camera bounds this room set, so the next screen does not inherit them.
            Renderer.Camera.ClearMinimumsAndMaximums();
            DestroyAirstrikes();

            // The background batch and teleport particles are registered with the RenderManager
            // singleton, which is not tied to this screen, so they must be removed from it
            // explicitly.
            if (_background_batch != null)
            {
                IxnoVik.GraphicEngine.RenderManager.Instance.RemoveModel(_background_batch);
                _background_batch = null;
            }

            if (_teleport_particles != null)
            {
                IxnoVik.GraphicEngine.RenderManager.Instance.RemoveParticle(_teleport_particles);
                _teleport_particles = null;
            }

            // Removes this screen's named windows. The HUD manager's own Unload runs later, after
            // the audio content is unloaded.
            UnloadHUD();

            // Each beam is removed from the scene before its slot is nulled. Then the list is
            // emptied and the field itself is nulled.
            for (int i = 0; i < _laser_beam_list.Count; ++i)
            {
                _laser_beam_list[i].Remove();
                _laser_beam_list[i] = null;
            }
            _laser_beam_list.Clear();
            _laser_beam_list = null;

            // Preloaded models are registered with RenderManager like the background batch, so
            // each is removed there before the list is dropped.
            for (int i = 0; i < _preload_models.Count; ++i)
            {
                IxnoVik.GraphicEngine.RenderManager.Instance.RemoveModel(_preload_models[i]);
                _preload_models[i] = null;
            }
            _preload_models.Clear();
            _preload_models = null;

            // After this line, UpdateEnvironementMovements stays off the null list only because
            // _background_batch was already nulled above.
            _environement_rotations.Clear();
            _environement_rotations = null;

            // Grants the life part on leaving the screen when UnlockLifePart is set. A part that
            // is already obtained is left as it is.
            if(UnlockLifePart && !IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.LifePartObtained)
            {
                IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.LifePartObtained = true;
            }

            // VERY IMPORTANT or you will bug the room and obtain scoring glitchs
            RoomWaves.Destroy();
            RoomWaves = null;

            _map = null;

            // Shared managers and the player's invincibility flag are reset last, after every
            // window and model has been removed. GC.Collect then forces a collection of whatever
            // the nulled fields released.
            SP_Game.AudioManager.SetMusicVolume(1f);
            SP_Game.AudioManager.UnloadContent();
            SP_Game.HUDManager.Unload();
            PlayerInstance.Invincible = false;
            System.GC.Collect();
        }

        /// <summary>
        /// Removes, by name, every HUD window this screen may create, calling RemoveWindow for each
        /// name unconditionally. Being virtual, a derived screen can change the set.
        /// </summary>
        protected virtual void UnloadHUD()
        {
            SP_Game.HUDManager.RemoveWindow("GameOver");
            SP_Game.HUDManager.RemoveWindow("Score");
            SP_Game.HUDManager.RemoveWindow("ScoreLevels");
            SP_Game.HUDManager.RemoveWindow("Pause");
            // The selection cursor is removed by sprite reference rather than by name.
            SP_Game.HUDManager.RemoveWindow(_select_sprite);
            SP_Game.HUDManager.RemoveWindow("Pause_ResumeGame");
            SP_Game.HUDManager.RemoveWindow("Pause_MainMenu");
            SP_Game.HUDManager.RemoveWindow("Pause_RestartRoom");
            SP_Game.HUDManager.RemoveWindow("Pause_ArcadeOption");
            SP_Game.HUDManager.RemoveWindow("Pause_Confirm");
            SP_Game.HUDManager.RemoveWindow("Pause_Confirm_Yes");
            SP_Game.HUDManager.RemoveWindow("Pause_Confirm_No");
            SP_Game.HUDManager.RemoveWindow("Pause_Buttons");
            SP_Game.HUDManager.RemoveWindow("Weapon1");
            SP_Game.HUDManager.RemoveWindow("Weapon2");
            SP_Game.HUDManager.RemoveWindow("Weapon3");
            SP_Game.HUDManager.RemoveWindow("Weapon4");
            SP_Game.HUDManager.RemoveWindow("Retry");
            SP_Game.HUDManager.RemoveWindow("Continue");
            SP_Game.HUDManager.RemoveWindow("BonusContinue");
            SP_Game.HUDManager.RemoveWindow("LeaderboardsOption");
            // Indices 0 through 4 cover Level, Reward and Tick windows, fifteen removals in all.
            for (int i = 0; i < 5; ++i)
            {
                SP_Game.HUDManager.RemoveWindow("Level" + i);
                SP_Game.HUDManager.RemoveWindow("Reward" + i);
                SP_Game.HUDManager.RemoveWindow("Tick" + i);
            }
            SP_Game.HUDManager.RemoveWindow("Rank");
            SP_Game.HUDManager.RemoveWindow("Start");
            SP_Game.HUDManager.RemoveWindow("StartBox");

            SP_Game.HUDManager.RemoveWindow("Item_Icon");
            SP_Game.HUDManager.RemoveWindow("Item_Description");
            SP_Game.HUDManager.RemoveWindow("Description_Title");
            SP_Game.HUDManager.RemoveWindow("Description_Text");
            SP_Game.HUDManager.RemoveWindow("Required_Equip_Title");
            SP_Game.HUDManager.RemoveWindow("Required_Equip");
            SP_Game.HUDManager.RemoveWindow("A_Item");
        }

        /// <summary>
        /// Has an empty body, so this hook loads no static content for the screen.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }

        /// <summary>
        /// Turns direction buttons into player acceleration, facing and drag. velocity is read only
        /// when no direction is held.
        /// </summary>
        public virtual void UpdateKeyboardMovement(Vector3 velocity)
        {
            Vector2 move_direction = Vector2.Zero;

            // A fresh press of any direction restarts the easing timer, so the facing eases again
            // toward the new direction from wherever it was.
            if(SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Up))
            {
                _key_timer = 0.0f;
            }
            if(SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Down))
            {
                _key_timer = 0.0f;
            }
            if(SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Left))
            {
                _key_timer = 0.0f;
            }
            if(SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Right))
            {
                _key_timer = 0.0f;
            }

            // Up and Down exclude each other here, with Up winning. The Right and Left blocks
            // below add again, so diagonals count twice. Up+Right gives (0,1)+(1,0) here and
            // (1,0)+(0,1) below, totalling (2,2), which normalizes to the same (0.707, 0.707) as
            // (1,1). Left+Right alone cancel to zero and count as no input.
            if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Up))
            {
                move_direction = new Vector2(0.0f, 1.0f);
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Right))
                {
                    // Holding two directions resets the timer every frame. Because the increment
                    // comes later, the lerp factor stays at a single step of 8 × SecondDifference.
                    _key_timer = 0.0f;
                    move_direction += new Vector2(1.0f, 0.0f);
                }
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Left))
                {
                    _key_timer = 0.0f;
                    move_direction += new Vector2(-1.0f, 0.0f);
                }
            }
            else if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Down))
            {
                move_direction = new Vector2(0.0f, -1.0f);
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Right))
                {
                    _key_timer = 0.0f;
                    move_direction += new Vector2(1.0f, 0.0f);
                }
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Left))
                {
                    _key_timer = 0.0f;
                    move_direction += new Vector2(-1.0f, 0.0f);
                }
            }

            if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Right))
            {
                move_direction += new Vector2(1.0f, 0.0f);
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Up))
                {
                    _key_timer = 0.0f;
                    move_direction += new Vector2(0.0f, 1.0f);
                }
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Down))
                {
                    _key_timer = 0.0f;
                    move_direction += new Vector2(0.0f, -1.0f);
                }
            }
            if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Left))
            {
                move_direction += new Vector2(-1.0f, 0.0f);
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Up))
                {
                    _key_timer = 0.0f;
                    move_direction += new Vector2(0.0f, 1.0f);
                }
                if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Down))
                {
                    _key_timer = 0.0f;
                    move_direction += new Vector2(0.0f, -1.0f);
                }
            }

            // The timer grows by 8 per second. At 60 frames per second it adds about 0.133 a
            // frame, reaching 1 after 0.125 seconds of one held direction.
            if (move_direction.LengthSquared() > 0.0f)
            {
                _key_timer += 8.0f * FlatRedBall.TimeManager.SecondDifference;
                if (PlayerInstance.FredMode) // Go in what you press, no easing to target direction
                    _player_direction = move_direction;
                else
                    _player_direction = NorroLor.SPG_MathUtils.Vec2Lerp(_player_direction, move_direction, _key_timer);
                // Normalizing after the blend keeps the acceleration's size equal to
                // CurrentMovementSpeed, so easing only turns the direction.
                _player_direction.Normalize();
                float speed = PlayerInstance.CurrentMovementSpeed;
                float inertia = PlayerInstance.CurrentInertia;
                PlayerInstance.XAcceleration = _player_direction.X * speed;
                PlayerInstance.YAcceleration = _player_direction.Y * speed;
                PlayerInstance.Drag = inertia;

                // RotationZ zero corresponds to +Y, hence the π/2 offset. Direction (0,1) gives
                // atan2 = π/2 and RotationZ 0, while (1,0) gives RotationZ −π/2.
                float angle = (float)(Math.Atan2((double)_player_direction.Y, (double)_player_direction.X));
                PlayerInstance.RotationZ = angle - (float)(Math.PI / 2.0f);
            }
            else
            {
                // With nothing held, the player brakes in proportion to speed: velocity (4,0,0)
                // gives acceleration (−20,0,0). Drag and _player_direction keep their last values,
                // so the next press eases from the last facing.
                PlayerInstance.Acceleration = -5f * velocity;
            }
        }

        /// <summary>
        /// The scoring block does not return, so the pause check and input routing below still run
        /// on completed-room frames. The pause toggle itself is refused there.
        /// </summary>
        private void UpdatePlayerControl()
        {
            if (_intro_timer > 0.0f) // There is an protection only in Update method not in HandleInput()
                return;

            // While frozen, the player cannot shoot and only the unlocked-item popup listens,
            // closed by Valid or a left click. Everything after this, pause included, is skipped.
            if (FreezeControl)
            {
                PlayerInstance.IsShooting = false;
                if (_unlocked_popup)
                {
                    if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid) ||
                        SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        CloseUnlockedItem();
                    }
                }
                return;
            }

            // The completed-room menu takes input only once scoring has reached Done. Bonus rooms
            // never use it.
            if (_is_in_level_completed_screen && _score_state == ScoreState.Done &&
                IxnoVik.GlobalDataClasses.GlobalDatas.GetCurrentGameMode() != IxnoVik.GlobalDataClasses.GameMode.BonusRoom)
            {
                bool UpdateMouseControlsCalled = false;
                // The result gates the left-click confirm below, so in mouse mode a click counts
                // only on a frame where this returned true. In pad mode it stays false and only
                // Valid confirms.
                if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                {
                    UpdateMouseControlsCalled = RefreshScoringMouseControls(); // Forced to only get down frame with mouse
                }

                // In arcade outside boss rush there are three options, wrapping at both ends: Down
                // from 2 gives 0 and Up from 0 gives 2.
                if (ItemChoiceScreen.ARCADE_MODE && ItemChoiceScreen.BOSS_RUSH_LEVEL < 0)
                {
                    // If in Arcade, condiser to be always a game over if past
                    if(SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Down))
                    {
                        _current_pause_option = (_current_pause_option + 1) % 3;
                    }
                    if(SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Up))
                    {
                        _current_pause_option -= 1;
                        if (_current_pause_option < 0)
                            _current_pause_option = 2;
                    }
                    IxnoVik.HUD.HUD_Sprite window = null;
                    // Runs every frame, not only on a press, so _retry is re-derived from
                    // _current_pause_option each frame: option 0 sets it, while options 1 and 2
                    // clear it. The chosen window gets black text and the select sprite, the
                    // others white. On confirm, option 1 opens leaderboards and option 2 the
                    // splash menu.
                    switch (_current_pause_option)
                    {
                        case 0:
                            _retry = true;
                            SP_Game.HUDManager.GetWindow("Continue", ref window);
                            window.TextColor = Color.Black;
                            SetSelectSpritePos(window);
                            SP_Game.HUDManager.GetWindow("Retry", ref window);
                            window.TextColor = Color.White;
                            SP_Game.HUDManager.GetWindow("LeaderboardsOption", ref window);
                            window.TextColor = Color.White;
                            break;
                        case 1:
                            _retry = false;
                            SP_Game.HUDManager.GetWindow("Continue", ref window);
                            window.TextColor = Color.White;
                            SP_Game.HUDManager.GetWindow("Retry", ref window);
                            window.TextColor = Color.Black;
                            SetSelectSpritePos(window);
                            SP_Game.HUDManager.GetWindow("LeaderboardsOption", ref window);
                            window.TextColor = Color.White;
                            break;
                        case 2:
                            _retry = false;
                            SP_Game.HUDManager.GetWindow("Continue", ref window);
                            window.TextColor = Color.White;
                            SP_Game.HUDManager.GetWindow("Retry", ref window);
                            window.TextColor = Color.White;
                            SP_Game.HUDManager.GetWindow("LeaderboardsOption", ref window);
                            window.TextColor = Color.Black;
                            SetSelectSpritePos(window);
                            break;
                    }
                }
                else
                {
                    // With two options, either Up or Down flips _retry. Continue is marked when
                    // _retry is false and Retry when it is true.
                    if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Up) ||
                       SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Down))
                    {
                        _retry = !_retry;
                        IxnoVik.HUD.HUD_Sprite window = null;
                        SP_Game.HUDManager.GetWindow("Continue", ref window);
                        window.TextColor = _retry ? Color.White : Color.Black;
                        if (_retry == false)
                            SetSelectSpritePos(window);
                        SP_Game.HUDManager.GetWindow("Retry", ref window);
                        window.TextColor = (!_retry) ? Color.White : Color.Black;
                        if (_retry == true)
                            SetSelectSpritePos(window);
                    }
                }

                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid) ||
                   (UpdateMouseControlsCalled && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton)))
                {
                    if (_retry)
                    {
                        // On retry, three branches set ScreenToLoad. Boss rush past its first
                        // fight restarts the rush at the first boss with a zeroed timer and full
                        // BR lives. Other arcade play, including BOSS_RUSH_LEVEL 0, returns to
                        // ItemChoiceScreen with music. Normal play reloads the current game mode's
                        // screen.
                        MoveToScreen(typeof(LoadingScreen).FullName);
                        // Arcade temporary override
                        if (ItemChoiceScreen.ARCADE_MODE == true && ItemChoiceScreen.BOSS_RUSH_LEVEL > 0)
                        {
                            IxnoVik.GlobalDataClasses.GlobalDatas.Instance.BossRushTimer = 0.0f;
                            IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.BR_NbLives = 
                                IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.BR_MaxLives;

                            ItemChoiceScreen.BOSS_RUSH_LEVEL = 0;
                            IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentStage = "Stage1Screen";
                            IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextRoom = "Boss_Room";
                            IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextGameMode = IxnoVik.GlobalDataClasses.GameMode.FPPBoss;
                            // ScreenToLoad is a full type name: the namespace prefix plus the name
                            // GetGameModeName returns for the mode.
                            LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + IxnoVik.GlobalDataClasses.GlobalDatas.GetGameModeName(IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextGameMode);
                        }
                        else if (ItemChoiceScreen.ARCADE_MODE == true)
                        {
                            LoadingScreen.ScreenToLoad = "IxnoVik.Screens.ItemChoiceScreen";
                            ItemChoiceScreen.START_MUSIC = true;
                        }
                        else
                        {
                            LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + IxnoVik.GlobalDataClasses.GlobalDatas.GetGameModeName(IxnoVik.GlobalDataClasses.GlobalDatas.GetCurrentGameMode());
                        }
                    }
                    else
                    {
                        // nbUnlocked feeds the rank switch below.
                        int nbUnlocked = 0;
                        // Every score threshold reached pays out once through Unlock, into saved
                        // money; out of NoobRoom the sum also goes to MazeScreen.MoneyGained, which
                        // the maze counts up on its HUD. nbUnlocked counts the thresholds reached.
                        for (int i = 0; i < RoomWaves.ScoreLevels.Count; ++i)
                        {
                            IxnoVik.Entities.WaveManagement.ScoreLevel tmp = RoomWaves.ScoreLevels[i];
                            if (ScoreManager.CurrentScore >= RoomWaves.ScoreLevels[i].ScoreValue)
                            {
                                if (IxnoVik.GlobalDataClasses.GlobalDatas.GetCurrentGameMode() == IxnoVik.GlobalDataClasses.GameMode.NoobRoom)
                                {
                                    tmp.Unlock();
                                }
                                else
                                {
                                    MazeScreen.MoneyGained += tmp.Unlock();
                                }
                                nbUnlocked++;
                            }
                        }

                        // The 2000 money check runs after the payout above, so it counts this
                        // room's money.
                        if(IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.Money >= 2000)
                        {
                           SP_Game.UnlockAchievement("ACH_GOLD_FEVER");
                        }

                        // The rank follows the count of thresholds reached. 0 to 4 give F, E, D, C
                        // and B, so three reached gives C. Five give S if no life was lost,
                        // otherwise A. A count above five matches no case and keeps F.
                        char final_rank = 'F';

                        switch (nbUnlocked)
                        {
                            case 0:
                                final_rank = 'F';
                                break;
                            case 1:
                                final_rank = 'E';
                                break;
                            case 2:
                                final_rank = 'D';
                                break;
                            case 3:
                                final_rank = 'C';
                                break;
                            case 4:
                                final_rank = 'B';
                                break;
                            case 5:
                                if (ScoreManager.LifeLost == false)
                                    final_rank = 'S';
                                else
                                    final_rank = 'A';
                                break;
                        }

                        // Rank, stage score, lives and unlocks are saved only in normal play.
                        // FredMode and arcade runs keep only the threshold payout made above.
                        if (!PlayerInstance.FredMode && !ItemChoiceScreen.ARCADE_MODE)
                        {
                            IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.FinishRoom(final_rank);
                            IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.StageScore += ScoreManager.CurrentScore;
                            IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.NbLives = PlayerInstance.NbLifes;
                            // Stage7Screen grants no item, upgrade or supply here. Elsewhere the
                            // same RoomWaves.UnlockedItem is passed to all three unlock calls.
                            if (IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentStage != "Stage7Screen")
                            {
                                IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.UnlockItem(RoomWaves.UnlockedItem, false);
                                IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.UnlockUpgrade(RoomWaves.UnlockedItem, false);
                                IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.UnlockSupply(RoomWaves.UnlockedItem, false);
                            }

                            // Easy adds a life after NbLives has been copied from the player,
                            // capped at MaxLives: 2 of 3 becomes 3, while 3 of 3 stays 3.
                            if (IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.Difficulty == IxnoVik.Screens.Difficulty.Easy)
                            {
                                IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.NbLives = Math.Min(IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.NbLives + 1, IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.MaxLives);
                            }
                        }

                        MoveToScreen(typeof(LoadingScreen).FullName);
                        // In boss rush, the player's lives carry over in BR_NbLives and the level
                        // advances by one. New levels 1 to 5 send the player to Stage2Screen
                        // through Stage6Screen and their bosses. A level past 5 matches no case,
                        // and this block leaves ScreenToLoad unset.
                        if (ItemChoiceScreen.ARCADE_MODE == true) // Don't track score in arcade mode
                        {
                            // Boss Rush
                            if (ItemChoiceScreen.BOSS_RUSH_LEVEL >= 0)
                            {
                                IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.BR_NbLives = PlayerInstance.NbLifes;
                                ItemChoiceScreen.BOSS_RUSH_LEVEL += 1;
                                switch (ItemChoiceScreen.BOSS_RUSH_LEVEL)
                                {
                                    case 1:
                                        MoveToScreen(typeof(LoadingScreen).FullName);
                                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentStage = "Stage2Screen";
                                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextRoom = "Jungle_Boss";
                                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextGameMode = IxnoVik.GlobalDataClasses.GameMode.JungleBoss;
                                        LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + IxnoVik.GlobalDataClasses.GlobalDatas.GetGameModeName(IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextGameMode);
                                        break;
                                    case 2:
                                        MoveToScreen(typeof(LoadingScreen).FullName);
                                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentStage = "Stage3Screen";
                                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextRoom = "Volcano_Boss";
                                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextGameMode = IxnoVik.GlobalDataClasses.GameMode.VolcanoBoss;
                                        LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + IxnoVik.GlobalDataClasses.GlobalDatas.GetGameModeName(IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextGameMode);
                                        break;
                                    case 3:
                                        MoveToScreen(typeof(LoadingScreen).FullName);
                                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentStage = "Stage4Screen";
                                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextRoom = "Junk_Boss";
                                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextGameMode = IxnoVik.GlobalDataClasses.GameMode.JunkBoss;
                                        LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + IxnoVik.GlobalDataClasses.GlobalDatas.GetGameModeName(IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextGameMode);
                                        break;
                                    case 4:
                                        MoveToScreen(typeof(LoadingScreen).FullName);
                                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentStage = "Stage5Screen";
                                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextRoom = "Ice_Boss";
                                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextGameMode = IxnoVik.GlobalDataClasses.GameMode.IceBoss;
                                        LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + IxnoVik.GlobalDataClasses.GlobalDatas.GetGameModeName(IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextGameMode);
                                        break;
                                    case 5:
                                        MoveToScreen(typeof(LoadingScreen).FullName);
                                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentStage = "Stage6Screen";
                                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextRoom = "Quantic_Boss";
                                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextGameMode = IxnoVik.GlobalDataClasses.GameMode.QuanticBoss;
                                        LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + IxnoVik.GlobalDataClasses.GlobalDatas.GetGameModeName(IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NextGameMode);
                                        break;
                                }
                            }
                            else
                            {
                                // The sixth character of RoomName picks the arcade leaderboard, so
                                // a '3' there gives LB_ArcadeRoom3. Characters outside '1' to '6'
                                // leave CurrentMode unchanged. RoomName needs at least six
                                // characters for this index.
                                if (_current_pause_option == 1)
                                {
                                    switch (RoomWaves.RoomName[5])
                                    {
                                        case '1':
                                            LeaderboardsScreen.CurrentMode = LeaderboardMode.LB_ArcadeRoom1;
                                            break;
                                        case '2':
                                            LeaderboardsScreen.CurrentMode = LeaderboardMode.LB_ArcadeRoom2;
                                            break;
                                        case '3':
                                            LeaderboardsScreen.CurrentMode = LeaderboardMode.LB_ArcadeRoom3;
                                            break;
                                        case '4':
                                            LeaderboardsScreen.CurrentMode = LeaderboardMode.LB_ArcadeRoom4;
                                            break;
                                        case '5':
                                            LeaderboardsScreen.CurrentMode = LeaderboardMode.LB_ArcadeRoom5;
                                            break;
                                        case '6':
                                            LeaderboardsScreen.CurrentMode = LeaderboardMode.LB_ArcadeRoom6;
                                            break;
                                    }
                                    LoadingScreen.ScreenToLoad = "IxnoVik.Screens.LeaderboardsScreen";
                                    LeaderboardsScreen.START_MUSIC = true;
                                }
                                else
                                {
                                    SplashScreen.MenuState = IxnoVik.Screens.Splash_State.ModeChoice;
                                    LoadingScreen.ScreenToLoad = "IxnoVik.Screens.SplashScreen";
                                    SplashScreen.START_MUSIC = true;
                                }
                            }
                        }
                        else
                        {
                            // Normal play returns to the screen named by CurrentStage and sets
                            // MazeScreen's music-start flag.
                            LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentStage;
                            MazeScreen.START_MUSIC = true;
                        }
                    }
                }
            }

            // Particles count as finished when there are none, when the first batch has stopped
            // playing, or when IsOver reports done. With particles present, ParticleBatchList must
            // hold at least one batch.
            bool is_particle_finish = _teleport_particles != null ?
                !_teleport_particles.ParticleBatchList[0].IsPlaying || _teleport_particles.IsOver() : true;

            if(SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Pause))
            {
                // Pausing or unpausing is refused while teleport particles run, on the
                // completed-room screen, and while a dialog box is open.
                if(is_particle_finish && !_is_in_level_completed_screen && !SP_Game.HUDManager.DialogBox.IsOpen)
                {
                    IxnoVik.HUD.HUD_Sprite hud_sprite = null;

                    if (IsPaused)
                    {
                        // Unpausing hides the whole pause overlay. The weapon windows are hidden
                        // in mouse mode, or Pause_Buttons when using a pad, along with every pause
                        // and confirm window.
                        UnpauseThisScreen();
                        _select_sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause", ref hud_sprite); hud_sprite.Visible = false;
                        if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                        {
                            SP_Game.HUDManager.GetWindow("Weapon1", ref hud_sprite); hud_sprite.Visible = false;
                            SP_Game.HUDManager.GetWindow("Weapon2", ref hud_sprite); hud_sprite.Visible = false;
                            SP_Game.HUDManager.GetWindow("Weapon3", ref hud_sprite); hud_sprite.Visible = false;
                            SP_Game.HUDManager.GetWindow("Weapon4", ref hud_sprite); hud_sprite.Visible = false;
                        }
                        else
                        {
                            SP_Game.HUDManager.GetWindow("Pause_Buttons", ref hud_sprite); hud_sprite.Visible = false;
                        }
                        SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref hud_sprite); hud_sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_RestartRoom", ref hud_sprite); hud_sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref hud_sprite); hud_sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_ArcadeOption", ref hud_sprite); hud_sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_Confirm", ref hud_sprite); hud_sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_Confirm_Yes", ref hud_sprite); hud_sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_Confirm_No", ref hud_sprite); hud_sprite.Visible = false;

                        if(SP_Game.CustomInputManager.IsMouseKeyboardControl())
                        {
                            SP_Game.CustomInputManager.DrawMouseCursor(false);
                        }
                        // Particles are unfrozen and sound effects resumed only on this unpause
                        // path.
                        IxnoVik.GraphicEngine.RenderManager.Instance.FreezeParticle = false;
                        SP_Game.AudioManager.ResumeSFX();
                    }
                    else
                    {
                        OpenPauseMenu();
                    }
                    // Reads IsPaused after the toggle, so audio is disabled whenever the screen
                    // ends up paused and re-enabled when it resumes.
                    SP_Game.AudioManager.Enabled = !IsPaused;
                }
            }

            // Paused frames drive only the pause menu. Otherwise input goes to the
            // keyboard-and-mouse handler or the pad handler, chosen by control mode each frame.
            if (IsPaused)
            {
                UpdatePauseControls();
            }
            else
            {
                if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                {
                    HandleKeyboardInput();
                } else
                {
                    HandleInput();
                }
            }
        }

        /// <summary>
        /// In keyboard-and-mouse play, movement comes from the direction buttons. Unless FredMode
        /// is on, the turret also aims at the floor point under the mouse. In FredMode no aiming
        /// runs and IsShooting is not updated here.
        /// </summary>
        public virtual void HandleKeyboardInput()
        {
            UpdateKeyboardMovement(PlayerInstance.Velocity);
            if (!PlayerInstance.FredMode)
            {
                // _cursor_visible makes SetCursorDataVisible(true) run once, not on every frame.
                if (!_cursor_visible)
                {
                    PlayerInstance.SetCursorDataVisible(true);
                    _cursor_visible = true;
                }
                float x = 0.0f, y = 0.0f, angle;
                // A ray from the cursor through the camera's projection and view, intersected with
                // the RoomFloor plane, gives the world point the mouse is over. x and y are that
                // point's offset from the player.
                Ray view = SP_Game.CustomInputManager.MouseCursor.CalculateCursorRay(
                                                                                Renderer.Camera.Projection,
                                                                                Renderer.Camera.View);
                Vector3 posInPlane = NorroLor.SPG_MathUtils.GetRayPlaneIntersectionPoint(view, RoomFloor);
                x = posInPlane.X - PlayerInstance.Position.X;
                y = posInPlane.Y - PlayerInstance.Position.Y;
                // Unlike the body's RotationZ, the turret angle has no π/2 offset: a cursor
                // straight to the right of the player gives 0.
                angle = (float)(Math.Atan2((double)y, (double)x));

                PlayerInstance.TurretRotation = angle;
                PlayerInstance.TurretSight.Position = posInPlane;
                // The sight sits at the cursor's floor point, lifted to Z 0.75.
                PlayerInstance.TurretSight.Position.Z = 0.75f;

                // Bolt.Start is re-read from the player each frame, so the bolt follows the player
                // as it moves.
                PlayerInstance.Bolt.StartX = PlayerInstance.X; // Lock on player
                PlayerInstance.Bolt.StartY = PlayerInstance.Y;
                // The end is BOLT_LENTGH times the raw, unnormalized offset, so the bolt lengthens
                // with cursor distance: offset (2,1) ends at Start + (2,1) × BOLT_LENTGH.
                PlayerInstance.Bolt.End = PlayerInstance.Bolt.Start + (float)BOLT_LENTGH * new Vector2(x, y);
                PlayerInstance.Bolt.Update();

                // Shooting follows the Fire button's held state each frame, so releasing it stops
                // fire on the next frame.
                PlayerInstance.IsShooting = SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Fire);
            }
        }
	}
}
