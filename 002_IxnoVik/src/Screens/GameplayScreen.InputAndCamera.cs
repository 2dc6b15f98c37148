/*
 * Reads the controls and runs the pause menu and the camera for the gameplay screen. HandleInput
 * turns the sticks into player acceleration, facing, turret aim and shooting. UpdatePauseControls
 * is a small menu state machine over _current_pause_option, where 0 to 3 are the listed entries
 * and 4 is a yes/no confirmation. It redraws the HUD only when _refresh_pause is set, and
 * navigation skips entries hidden by difficulty, mode or items. The camera follows the player with
 * a zoom-scaled offset and an optional shake, and records _last_cam_position. A Prepare call must
 * come before LerpCamera or RestoreCamera, which each frame return whether the move has finished.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using IxnoVik;
using IxnoVik.Entities;
using IxnoVik.Entities.Enemies;
using IxnoVik.GlobalDataClasses;
using IxnoVik.GraphicEngine;
using IxnoVik.HUD;
using IxnoVik.Entities.Decor;
using NorroLor;

namespace IxnoVik.Screens
{
    public partial class GameplayScreen
    {
        #region HandleInput
        /// <summary>
        /// Sets the player's motion each frame from the analog sticks. The left stick drives
        /// movement and facing, and the right stick drives turret aim and firing.
        /// </summary>
        public virtual void HandleInput()
        {
            //Controls
            if (SP_Game.CustomInputManager.LeftStickMagnitude() > PlayerInstance.MovementDeadZone)
            {
                // Speed scales the stick deflection into acceleration. Inertia is used as drag, so
                // a higher value slows the ship faster once the push stops.
                var speed = PlayerInstance.CurrentMovementSpeed;
                var inertia = PlayerInstance.CurrentInertia;
                PlayerInstance.XAcceleration = SP_Game.CustomInputManager.LeftStickPosition().X * speed;
                PlayerInstance.YAcceleration = SP_Game.CustomInputManager.LeftStickPosition().Y * speed;
                PlayerInstance.Drag = inertia;
                // The stick angle is shifted back a quarter turn, so pushing straight up (angle
                // π/2) gives RotationZ 0.
                PlayerInstance.RotationZ = SP_Game.CustomInputManager.LeftStickAngle() - (float)Math.PI / 2;
            }
            else
            {
                // With the stick inside the dead zone, the ship brakes with an acceleration
                // opposite and proportional to its speed. For example, a velocity of (4, 0) gives
                // an acceleration of (-20, 0), so the ship slows smoothly instead of stopping
                // dead.
                PlayerInstance.Acceleration = -5f * PlayerInstance.Velocity;
            }

            // Any deflection at all aims the turret, while firing needs more than ShootDeadZone. A
            // small push between zero and that threshold aims without shooting.
            if (SP_Game.CustomInputManager.RightStickMagnitude() > 0)
            {
                // Ships without a current model keep their turret rotation unchanged.
                if (PlayerInstance.ShipModel.CurrentSPGModel != null)
                    PlayerInstance.TurretRotation = SP_Game.CustomInputManager.RightStickAngle();
            }
            PlayerInstance.IsShooting = SP_Game.CustomInputManager.RightStickMagnitude() > PlayerInstance.ShootDeadZone;
        }
        #endregion

        #region Pause Controls
        /// <summary>
        /// Runs one frame of the pause menu. It first redraws the highlighted entry if needed, then
        /// handles Up and Down navigation, then handles validation by button or mouse click.
        /// </summary>
        private void UpdatePauseControls()
        {
            // While the level-completed screen, a dialog box or the incoming countdown is active,
            // the pause menu ignores input and does no redraw either.
            if (_is_in_level_completed_screen || SP_Game.HUDManager.DialogBox.IsOpen || _incoming_timer > 0f)
                return;

            HUD_Sprite sprite = null;
            // The HUD is only rewritten after navigation or validation sets _refresh_pause. The
            // flag is cleared at the end of the block, so each change costs one redraw.
            if (_refresh_pause)
            {
                // Each case highlights one entry with black pulsing text and moves the select
                // sprite onto it, leaving the others white and still. Each case also recomputes
                // which entries are visible.
                switch (_current_pause_option)
                {
                    case 0:
                        SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref sprite);
                        sprite.ActiveTextPulsation = true;
                        sprite.TextColor = Color.Black;
                        sprite.Visible = true;
                        SetSelectSpritePos(sprite);

                        SP_Game.HUDManager.GetWindow("Pause_RestartRoom", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.TextColor = Color.White;
                        // Restart is shown in arcade mode, at difficulty 0 or 1, or in the
                        // NoobRoom and BonusRoom modes. The navigation code below skips option 1
                        // under the same conditions.
                        sprite.Visible = ItemChoiceScreen.ARCADE_MODE || (int)GlobalDatas.Instance.CurrentDatas.Difficulty <= 1 || GlobalDatas.GetCurrentGameMode() == GameMode.NoobRoom || GlobalDatas.GetCurrentGameMode() == GameMode.BonusRoom;

                        SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.TextColor = Color.White;
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("Pause_ArcadeOption", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.TextColor = Color.White;
                        // The arcade option needs arcade mode, or difficulty 0 or 1 outside
                        // BonusRoom and NoobRoom with _have_items set. Navigation skips option 3
                        // whenever this is false.
                        sprite.Visible = ItemChoiceScreen.ARCADE_MODE || ((int)GlobalDatas.Instance.CurrentDatas.Difficulty <= 1 && GlobalDatas.GetCurrentGameMode() != GameMode.BonusRoom && GlobalDatas.GetCurrentGameMode() != GameMode.NoobRoom && _have_items);

                        SP_Game.HUDManager.GetWindow("Pause_Confirm", ref sprite);
                        sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_Confirm_Yes", ref sprite);
                        sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_Confirm_No", ref sprite);
                        sprite.Visible = false;
                        break;
                    case 1:
                        SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.TextColor = Color.White;
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("Pause_RestartRoom", ref sprite);
                        sprite.ActiveTextPulsation = true;
                        sprite.TextColor = Color.Black;
                        sprite.Visible = ItemChoiceScreen.ARCADE_MODE || (int)GlobalDatas.Instance.CurrentDatas.Difficulty <= 1 || GlobalDatas.GetCurrentGameMode() == GameMode.NoobRoom || GlobalDatas.GetCurrentGameMode() == GameMode.BonusRoom;
                        SetSelectSpritePos(sprite);

                        SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.TextColor = Color.White;
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("Pause_ArcadeOption", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.TextColor = Color.White;
                        sprite.Visible = ItemChoiceScreen.ARCADE_MODE || ((int)GlobalDatas.Instance.CurrentDatas.Difficulty <= 1 && GlobalDatas.GetCurrentGameMode() != GameMode.BonusRoom && GlobalDatas.GetCurrentGameMode() != GameMode.NoobRoom && _have_items);

                        SP_Game.HUDManager.GetWindow("Pause_Confirm", ref sprite);
                        sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_Confirm_Yes", ref sprite);
                        sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_Confirm_No", ref sprite);
                        sprite.Visible = false;
                        break;
                    case 2:
                        SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.TextColor = Color.White;
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("Pause_RestartRoom", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.TextColor = Color.White;
                        sprite.Visible = ItemChoiceScreen.ARCADE_MODE || (int)GlobalDatas.Instance.CurrentDatas.Difficulty <= 1 || GlobalDatas.GetCurrentGameMode() == GameMode.NoobRoom || GlobalDatas.GetCurrentGameMode() == GameMode.BonusRoom;

                        SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref sprite);
                        sprite.ActiveTextPulsation = true;
                        sprite.TextColor = Color.Black;
                        sprite.Visible = true;
                        SetSelectSpritePos(sprite);

                        SP_Game.HUDManager.GetWindow("Pause_ArcadeOption", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.TextColor = Color.White;
                        sprite.Visible = ItemChoiceScreen.ARCADE_MODE || ((int)GlobalDatas.Instance.CurrentDatas.Difficulty <= 1 && GlobalDatas.GetCurrentGameMode() != GameMode.BonusRoom && GlobalDatas.GetCurrentGameMode() != GameMode.NoobRoom && _have_items);

                        SP_Game.HUDManager.GetWindow("Pause_Confirm", ref sprite);
                        sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_Confirm_Yes", ref sprite);
                        sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_Confirm_No", ref sprite);
                        sprite.Visible = false;
                        break;
                    case 3:
                        SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.TextColor = Color.White;
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("Pause_RestartRoom", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.TextColor = Color.White;
                        sprite.Visible = ItemChoiceScreen.ARCADE_MODE || (int)GlobalDatas.Instance.CurrentDatas.Difficulty <= 1 || GlobalDatas.GetCurrentGameMode() == GameMode.NoobRoom || GlobalDatas.GetCurrentGameMode() == GameMode.BonusRoom;

                        SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref sprite);
                        sprite.ActiveTextPulsation = false;
                        sprite.TextColor = Color.White;
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("Pause_ArcadeOption", ref sprite);
                        sprite.ActiveTextPulsation = true;
                        sprite.TextColor = Color.Black;
                        sprite.Visible = ItemChoiceScreen.ARCADE_MODE || ((int)GlobalDatas.Instance.CurrentDatas.Difficulty <= 1 && GlobalDatas.GetCurrentGameMode() != GameMode.BonusRoom && GlobalDatas.GetCurrentGameMode() != GameMode.NoobRoom && _have_items);
                        SetSelectSpritePos(sprite);

                        SP_Game.HUDManager.GetWindow("Pause_Confirm", ref sprite);
                        sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_Confirm_Yes", ref sprite);
                        sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_Confirm_No", ref sprite);
                        sprite.Visible = false;
                        break;
                    // State 4 is the confirmation prompt. It hides the four main entries and shows
                    // Yes or No highlighted according to _back_to_main.
                    case 4:
                        SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref sprite);
                        sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref sprite);
                        sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_RestartRoom", ref sprite);
                        sprite.Visible = false;
                        SP_Game.HUDManager.GetWindow("Pause_ArcadeOption", ref sprite);
                        sprite.Visible = false;

                        SP_Game.HUDManager.GetWindow("Pause_Confirm", ref sprite);
                        sprite.ActiveTextPulsation = true;
                        sprite.TextColor = Color.White;
                        sprite.Visible = true;

                        SP_Game.HUDManager.GetWindow("Pause_Confirm_Yes", ref sprite);
                        sprite.ActiveTextPulsation = _back_to_main;
                        sprite.TextColor = _back_to_main ? Color.Black : Color.White;
                        sprite.Visible = true;
                        if (_back_to_main)
                        {
                            SetSelectSpritePos(sprite);
                        }

                        SP_Game.HUDManager.GetWindow("Pause_Confirm_No", ref sprite);
                        sprite.ActiveTextPulsation = !_back_to_main;
                        sprite.TextColor = _back_to_main ? Color.White : Color.Black;
                        sprite.Visible = true;
                        if (!_back_to_main)
                        {
                            SetSelectSpritePos(sprite);
                        }
                        break;
                }
                _refresh_pause = false;
            }



            // Navigation is ignored while the teleport particle effect is still playing.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Down))
            {
                if (!_teleport_particles.ParticleBatchList[0].IsPlaying || _teleport_particles.IsOver())
                {
                    // Inside the confirmation prompt, Up and Down only flip between Yes and No.
                    if (_current_pause_option == 4)
                    {
                        _back_to_main = !_back_to_main;
                    }
                    else
                    {
                        // Moves to the next entry, wrapping with _nb_pause_options, then skips
                        // entries that are hidden.
                        _current_pause_option = (_current_pause_option + 1) % _nb_pause_options;
                        // At difficulty above 1 outside arcade mode, option 1 is skipped unless
                        // the mode is BonusRoom or NoobRoom, and option 3 wraps to 0. For example,
                        // starting from 0 in a normal room, Down goes to 1 and then to 2.
                        if (!ItemChoiceScreen.ARCADE_MODE && (int)GlobalDatas.Instance.CurrentDatas.Difficulty > 1)
                        {
                            if (_current_pause_option == 1 && GlobalDatas.GetCurrentGameMode() != GameMode.BonusRoom && GlobalDatas.GetCurrentGameMode() != GameMode.NoobRoom)
                            {
                                _current_pause_option = 2;
                            }
                            if (_current_pause_option == 3)
                            {
                                _current_pause_option = 0;
                            }
                        }
                        else if (!ItemChoiceScreen.ARCADE_MODE)
                        {
                            // At difficulty 0 or 1, option 3 is skipped when there are no items or
                            // the room is a BonusRoom or NoobRoom.
                            if (!_have_items || GlobalDatas.GetCurrentGameMode() == GameMode.BonusRoom || GlobalDatas.GetCurrentGameMode() == GameMode.NoobRoom)
                            {
                                if (_current_pause_option == 3)
                                {
                                    _current_pause_option = 0;
                                }
                            }
                        }

                    }
                    SP_Game.AudioManager.PlaySound("MenuMove");
                    _refresh_pause = true;
                }
            }

            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Up))
            {
                if (!_teleport_particles.ParticleBatchList[0].IsPlaying || _teleport_particles.IsOver())
                {
                    if (_current_pause_option == 4)
                    {
                        _back_to_main = !_back_to_main;
                    }
                    else
                    {
                        // Moving up wraps from 0 to _nb_pause_options - 1. The same entries are
                        // skipped as when moving down, but in the other direction: option 1
                        // becomes 0 and option 3 becomes 2.
                        _current_pause_option--;
                        if (_current_pause_option < 0)
                        {
                            _current_pause_option = _nb_pause_options - 1;
                        }

                        if (!ItemChoiceScreen.ARCADE_MODE && (int)GlobalDatas.Instance.CurrentDatas.Difficulty > 1)
                        {
                            if (_current_pause_option == 1 && GlobalDatas.GetCurrentGameMode() != GameMode.BonusRoom && GlobalDatas.GetCurrentGameMode() != GameMode.NoobRoom)
                            {
                                _current_pause_option = 0;
                            }
                            if (_current_pause_option == 3)
                            {
                                _current_pause_option = 2;
                            }
                        }
                        else if (!ItemChoiceScreen.ARCADE_MODE)
                        {
                            if (!_have_items || GlobalDatas.GetCurrentGameMode() == GameMode.BonusRoom || GlobalDatas.GetCurrentGameMode() == GameMode.NoobRoom)
                            {
                                if (_current_pause_option == 3)
                                {
                                    _current_pause_option = 2;
                                }
                            }
                        }
                    }
                    SP_Game.AudioManager.PlaySound("MenuMove");
                    _refresh_pause = true;
                }
            }
            // A left click only counts as validation when RefreshPauseMouseControl reports an
            // active cursor under mouse and keyboard control.
            bool cursor_active = false;
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                cursor_active = RefreshPauseMouseControl();
            }
            // When there are no teleport particles, the effect is treated as finished, so
            // validation is not blocked.
            bool particle_over = _teleport_particles != null ? !_teleport_particles.ParticleBatchList[0].IsPlaying || _teleport_particles.IsOver() : true;
            if ((cursor_active && SP_Game.CustomInputManager.MouseButtonPushed(FlatRedBall.Input.Mouse.MouseButtons.LeftButton)) || SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid))
            {
                if (particle_over)
                {
                    switch (_current_pause_option)
                    {
                        case 0:
                            // Resume hides every pause window. Under mouse and keyboard this
                            // includes the weapon panels; otherwise it hides the button hints. It
                            // then unfreezes particles and resumes sound effects.
                            UnpauseThisScreen();
                            _select_sprite.Visible = false;

                            SP_Game.HUDManager.GetWindow("Pause", ref sprite);
                            sprite.Visible = false;

                            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                            {
                                SP_Game.HUDManager.GetWindow("Weapon1", ref sprite);
                                sprite.Visible = false;
                                SP_Game.HUDManager.GetWindow("Weapon2", ref sprite);
                                sprite.Visible = false;
                                SP_Game.HUDManager.GetWindow("Weapon3", ref sprite);
                                sprite.Visible = false;
                                SP_Game.HUDManager.GetWindow("Weapon4", ref sprite);
                                sprite.Visible = false;
                            }
                            else
                            {
                                SP_Game.HUDManager.GetWindow("Pause_Buttons", ref sprite);
                                sprite.Visible = false;
                            }

                            SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref sprite);
                            sprite.Visible = false;

                            SP_Game.HUDManager.GetWindow("Pause_RestartRoom", ref sprite);
                            sprite.Visible = false;

                            SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref sprite);
                            sprite.Visible = false;

                            SP_Game.HUDManager.GetWindow("Pause_ArcadeOption", ref sprite);
                            sprite.Visible = false;

                            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                            {
                                SP_Game.CustomInputManager.DrawMouseCursor(false);
                            }

                            RenderManager.Instance.FreezeParticle = false;
                            SP_Game.AudioManager.ResumeSFX();
                            SP_Game.AudioManager.PlaySound("MenuValid");
                            break;
                        case 1:
                            // Restart reloads through LoadingScreen. The NoobRoom screen ends with
                            // GameOver instead of reloading.
                            MoveToScreen(typeof(LoadingScreen).FullName);
                            if (this is NoobRoomScreen)
                            {
                                GameOver();
                            }
                            else if (ItemChoiceScreen.ARCADE_MODE && ItemChoiceScreen.BOSS_RUSH_LEVEL > 0)
                            {
                                // A boss rush in progress restarts from its first fight. Lives are
                                // refilled, the level and timer are reset, and the next room is
                                // set to Boss_Room in FPPBoss mode on Stage1Screen.
                                GlobalDatas.Instance.CurrentDatas.BR_NbLives = GlobalDatas.Instance.CurrentDatas.BR_MaxLives;
                                ItemChoiceScreen.BOSS_RUSH_LEVEL = 0;
                                GlobalDatas.Instance.BossRushTimer = 0;
                                GlobalDatas.Instance.CurrentStage = "Stage1Screen";
                                GlobalDatas.Instance.NextRoom = "Boss_Room";
                                GlobalDatas.Instance.NextGameMode = GameMode.FPPBoss;
                                LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.Instance.NextGameMode);
                            }
                            else
                            {
                                if (ItemChoiceScreen.ARCADE_MODE && ItemChoiceScreen.BOSS_RUSH_LEVEL <= 0)
                                {
                                    // An arcade run that is not a boss rush only has its timer
                                    // reset, then the current game mode's screen is loaded again.
                                    GlobalDatas.Instance.BossRushTimer = 0;
                                }
                                LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.GetCurrentGameMode());
                            }

                            SP_Game.AudioManager.PlaySound("MenuValid");
                            break;
                        case 2:
                            // When the same condition that shows the arcade option holds, this
                            // entry goes straight to ItemChoiceScreen, resetting the boss rush
                            // first if one is running. Otherwise it opens the confirmation prompt.
                            if (ItemChoiceScreen.ARCADE_MODE || ((int)GlobalDatas.Instance.CurrentDatas.Difficulty <= 1 && GlobalDatas.GetCurrentGameMode() != GameMode.BonusRoom && GlobalDatas.GetCurrentGameMode() != GameMode.NoobRoom && _have_items))
                            {
                                MoveToScreen(typeof(LoadingScreen).FullName);
                                if (ItemChoiceScreen.BOSS_RUSH_LEVEL > 0)
                                {
                                    GlobalDatas.Instance.CurrentDatas.BR_NbLives = GlobalDatas.Instance.CurrentDatas.BR_MaxLives;
                                    ItemChoiceScreen.BOSS_RUSH_LEVEL = 0;
                                    GlobalDatas.Instance.CurrentStage = "Stage1Screen";
                                    GlobalDatas.Instance.NextRoom = "Boss_Room";
                                    GlobalDatas.Instance.NextGameMode = GameMode.FPPBoss;
                                }

                                LoadingScreen.ScreenToLoad = "IxnoVik.Screens.ItemChoiceScreen";
                                ItemChoiceScreen.START_MUSIC = true;
                            }
                            else
                            {
                                _current_pause_option = 4;
                                _refresh_pause = true;
                            }
                            SP_Game.AudioManager.PlaySound("MenuValid");
                            break;
                        case 3:
                            // This entry never acts directly; it always asks for confirmation
                            // first.
                            _current_pause_option = 4;
                            _refresh_pause = true;
                            SP_Game.AudioManager.PlaySound("MenuValid");
                            break;
                        case 4:
                            // Yes returns to the splash screen's mode choice. No goes back to the
                            // first entry and redraws the menu.
                            if (_back_to_main)
                            {
                                MoveToScreen(typeof(LoadingScreen).FullName);
                                LoadingScreen.ScreenToLoad = "IxnoVik.Screens.SplashScreen";
                                SplashScreen.MenuState = Splash_State.ModeChoice;
                                SplashScreen.START_MUSIC = true;

                                if (!ItemChoiceScreen.ARCADE_MODE)
                                {
                                    // Outside arcade mode the unlock cell is cleared to -1.
                                    // Progress is saved only at difficulty 0 or 1.
                                    GlobalDatas.Instance.CurrentDatas.UnlockCellX = -1;
                                    GlobalDatas.Instance.CurrentDatas.UnlockCellY = -1;
                                    if ((int)GlobalDatas.Instance.CurrentDatas.Difficulty <= 1)
                                    {
                                        GlobalDatas.Instance.InitiateSave();
                                    }
                                }
                            }
                            else
                            {
                                _current_pause_option = 0;
                                _refresh_pause = true;
                            }
                            SP_Game.AudioManager.PlaySound("MenuValid");
                            break;
                    }
                }
            }
        }
        #endregion

        #region Camera Position
        /// <summary>
        /// Places the camera on the player each frame, adding the offset and any shake. Nothing
        /// moves during the intro or while DontUpdateCamera is set.
        /// </summary>
        public virtual void UpdateCameraPosition()
        {
            if (_intro_timer > 0 || DontUpdateCamera)
                return;

            float Shake_Random_X = 0;
            float Shake_Random_Y = 0;
            // While shaking, the countdown drops by the frame time and gamepad 0 vibrates if
            // vibration is enabled. Each axis gets a random offset between -0.1 and 0.1, which is
            // added to the camera bounds as well as to the position.
            if (_camera_shake_timer > 0)
            {
                if (GlobalDatas.Instance.OptionsDatas.Vibration)
                {
                    InputManager.Xbox360GamePads[0].SetVibration(0.3f, 0.3f);
                }
                _camera_shake_timer -= TimeManager.SecondDifference;
                Shake_Random_X = MathHelper.Lerp(-0.1f, 0.1f, (float)FlatRedBallServices.Random.NextDouble());
                Shake_Random_Y = MathHelper.Lerp(-0.1f, 0.1f, (float)FlatRedBallServices.Random.NextDouble());
                FlatRedBall.Graphics.Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX + Shake_Random_X;
                FlatRedBall.Graphics.Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX + Shake_Random_X;
                FlatRedBall.Graphics.Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY + Shake_Random_Y;
                FlatRedBall.Graphics.Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY + Shake_Random_Y;
            }
            else if (_camera_shake_timer < 0)
            {
                if (GlobalDatas.Instance.OptionsDatas.Vibration)
                {
                    InputManager.Xbox360GamePads[0].SetVibration(0, 0);
                }
                _camera_shake_timer = 0;
                FlatRedBall.Graphics.Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX;
                FlatRedBall.Graphics.Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX;
                FlatRedBall.Graphics.Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY;
                FlatRedBall.Graphics.Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY;

            }

            // The offset and the shake are both multiplied by _camera_zoom, and the player
            // position is not. For example, a player at (10, 5) with an offset of (0, -2, 30),
            // zoom 1.5 and no shake puts the camera at (10, 2, 45).
            FlatRedBall.Graphics.Renderer.Camera.Position = new Vector3(PlayerInstance.X, PlayerInstance.Y, 0) + new Vector3(CameraPositionX + Shake_Random_X, CameraPositionY + Shake_Random_Y, CameraPositionZ) * _camera_zoom;
            // Remembered so that RestoreCamera can return here after a scripted camera move.
            _last_cam_position = FlatRedBall.Graphics.Renderer.Camera.Position;
        }

        /// <summary>
        /// Replaces only the depth of the remembered position with CameraPositionZ as it is,
        /// without the zoom factor.
        /// </summary>
        public void SetLastCamPositionZ()
        {
            _last_cam_position.Z = CameraPositionZ;
        }

        /// <summary>
        /// Starts a scripted move from the current camera position. The target's X and Y are
        /// clamped into the camera bounds but Z is not, and progress is reset to 0. Call this
        /// before LerpCamera.
        /// </summary>
        public virtual void PrepareCameraLerp(Vector3 target_position)
        {
            _cam_lerp_start_position = FlatRedBall.Graphics.Renderer.Camera.Position;
            target_position.X = MathHelper.Clamp(target_position.X, FlatRedBall.Graphics.Renderer.Camera.MinimumX, FlatRedBall.Graphics.Renderer.Camera.MaximumX);
            target_position.Y = MathHelper.Clamp(target_position.Y, FlatRedBall.Graphics.Renderer.Camera.MinimumY, FlatRedBall.Graphics.Renderer.Camera.MaximumY);
            _cam_lerp_end_position = target_position;
            _cam_lerp_amount = 0;
        }

        /// <summary>
        /// Starts a move back to _last_cam_position from wherever the camera is now. Call this
        /// before RestoreCamera.
        /// </summary>
        public virtual void PrepareCameraRestore()
        {
            _cam_lerp_start_position = FlatRedBall.Graphics.Renderer.Camera.Position;
            _cam_lerp_amount = 0;
        }

        /// <summary>
        /// Progress grows by the frame's elapsed seconds, so a move takes about one second whatever
        /// the frame rate. It returns true once progress reaches 1, which is about 60 frames at 60
        /// fps.
        /// </summary>
        public virtual bool LerpCamera()
        {
            _cam_lerp_amount += TimeManager.SecondDifference;
            FlatRedBall.Graphics.Renderer.Camera.Position = SPG_MathUtils.Vec3Lerp(_cam_lerp_start_position, _cam_lerp_end_position, _cam_lerp_amount);

            return _cam_lerp_amount >= 1;
        }

        /// <summary>
        /// Works the same way as LerpCamera, but the end point is the position recorded by
        /// UpdateCameraPosition.
        /// </summary>
        public virtual bool RestoreCamera()
        {
            _cam_lerp_amount += TimeManager.SecondDifference;
            FlatRedBall.Graphics.Renderer.Camera.Position = SPG_MathUtils.Vec3Lerp(_cam_lerp_start_position, _last_cam_position, _cam_lerp_amount);

            return _cam_lerp_amount >= 1;
        }
        #endregion


        /// <summary>
        /// Opens the exit gate and stops spawning. This happens only outside Arcade mode, when no
        /// level-completed screen is shown and the gate is still closed.
        /// </summary>
        protected virtual void UpdateSpawnerMode()
        {
            if (!_is_in_level_completed_screen && !ExitGate.IsActive && GlobalDatas.GetCurrentGameMode() != GameMode.Arcade)
            {
                // The exit becomes available when the room's time limit has passed, or when no
                // waves and no enemies are left (except in Attack mode). Either way it is never
                // during the intro.
                if ((PauseAdjustedCurrentTime - beginTime > RoomWaves.TimeBeforeExitAvailable || (WaveManager.NbWavesLeft == 0 && Enemies.Count == 0 && GlobalDatas.GetCurrentGameMode() != GameMode.Attack)) && !IsInIntro)
                {
                    // The room must also have lasted more than 5 seconds. A room cleared at 3
                    // seconds gets its gate at 5 seconds. Once the gate is active, the outer check
                    // stops this from running again.
                    if (PauseAdjustedCurrentTime - beginTime > 5)
                    {
                        ExitGate.Activate();
                        WaveManager.Pause = true;
                        WaveManager.DesactiveSpawnPoints();
                    }
                }
            }
        }

        /// <summary>
        /// Only sets _fade_music_timer to 3; this method does not count it down.
        /// </summary>
        public void StopMusic()
        {
            _fade_music_timer = 3;
        }
        #region Callbacks
        /// <summary>
        /// A hit costs the life-lost score penalty only when the armor was not active.
        /// </summary>
        public virtual void OnPlayerHit(bool armor_active)
        {
            if (!armor_active)
            {
                ScoreManager.AddScore(-Entities.ScoreManager.LifeLostMalus, ScoreManager.ScoreType.LifeLost);
            }
        }
        #endregion
    }
}
