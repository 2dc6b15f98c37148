/*
 * Runs a scripted tutorial room on top of GameplayScreen. Each frame, Activity advances the wave
 * objects when the screen is not paused, then lets CustomActivity step a TutorialState machine.
 * That machine shows dialogs, waits for the player to move and shoot, and raises
 * WaveManager.WaveIndex by hand to release waves, while a HUD bar tracks the share of waves
 * cleared. UpdateVictoryConditions activates the exit gate once no waves or enemies remain, and
 * CustomActivity watches that gate to finish the tutorial. Initialize must create WaveManager and
 * mRoomWaves before the base lifecycle uses them, and Destroy tears down factories, wave objects,
 * the base screen and then the HUD windows, in that order.
 */
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Math;
using Microsoft.Xna.Framework;
using IxnoVik.Entities;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using IxnoVik.Factories;
using IxnoVik.GlobalDataClasses;
using IxnoVik.HUD;
using IxnoVik.Locales;

namespace IxnoVik.Screens
{
    public class NoobRoomScreen : GameplayScreen
    {
        /// <summary>
        /// Tutorial steps in the order CustomActivity walks them. The Check states wait for player
        /// action or wave progress, while the others act for a single frame and move on. None has
        /// no case in the switch, so the tutorial idles there once it ends.
        /// </summary>
        private enum TutorialState
        {
            Move,
            CheckMove,
            Shoot,
            CheckShoot,
            Enemy,
            XP,
            CheckWave,
            Exit,
            CheckExit,
            None,
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }

        /// <summary>
        /// Left empty, so this screen adds no spawner-mode update of its own; waves move on only
        /// through WaveManager and the tutorial's WaveIndex bumps.
        /// </summary>
        protected override void UpdateSpawnerMode()
        {

        }

        /// <summary>
        /// Built to be called again and again. With lives left, it reloads the current stage
        /// through LoadingScreen by prefixing the namespace to GlobalDatas.Instance.CurrentStage.
        /// With no lives, the first call opens the lose dialog, and later calls poll input while
        /// that dialog stays open.
        /// </summary>
        public sealed override void GameOver()
        {
            PlayerInstance.ForceVisible = false;
            if (PlayerInstance.NbLifes > 0)
            {
                MoveToScreen(typeof(LoadingScreen).FullName);
                LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.Instance.CurrentStage;
                MazeScreen.START_MUSIC = true;
            }
            else
            {
                if (!SP_Game.HUDManager.DialogBox.IsOpen)
                {

                    // On remet le temps normal, sans ralenti
                    TimeManager.TimeFactor = 1.0;

                    // This branch only runs while the dialog is closed, so the lose dialog is
                    // launched once; afterwards the else branch takes over.
                    LaunchLoseDialog();
                }
                else
                {
                    // Either the pad's Valid button or a left click confirms here, whatever the
                    // control scheme, unlike the tutorial check at the end of CustomActivity.
                    if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid) || SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        SP_Game.HUDManager.DialogBox.ResetDialogs();
                        SP_Game.HUDManager.DialogBox.UnloadSounds();

                        if (ScreenManager.CurrentScreen.IsPaused)
                            ScreenManager.CurrentScreen.Pause(false);

                        // The current screen's ToString text is stored before leaving, so it is
                        // read while the current screen is still this one.
                        GameOverScreen.PreviousGameMode = ScreenManager.CurrentScreen.ToString();
                        MoveToScreen(typeof(LoadingScreen).FullName);
                        LoadingScreen.ScreenToLoad = "IxnoVik.Screens.GameOverScreen";
                    }
                }
            }
        }

        #region TUTORIAL

        private TutorialState _tuto_state;
        /// <summary>
        /// Net displacement summed during CheckMove; reset to zero each time the Move step runs.
        /// </summary>
        private Vector3 _pos = new Vector3();
        /// <summary>
        /// Countdown in seconds reused by several steps: 5 s before movement is checked, 1 s before
        /// shooting is checked, and 5 s more after the first shot.
        /// </summary>
        private float _timer;
        /// <summary>
        /// Latches the first frame PlayerInstance.IsShooting is seen, which switches CheckShoot
        /// from waiting for a shot to waiting out the timer.
        /// </summary>
        private bool _has_shoot;

        /// <summary>
        /// Delay in seconds used by CheckMove and after the first shot.
        /// </summary>
        private const float TUTO_TIME = 5f;

        private HUD_Sprite _progress_bar;
        private HUD_Sprite _progress_bar_fill;
        private HUD_Sprite _progress_bar_text;

        #endregion

        #region Tutorial Functions

        /// <summary>
        /// Runs from AddToManagers after the base has added everything, so HUD windows such as
        /// "Ship" and "Score" can be looked up here. It resets the tutorial to Move with a 5 s
        /// timer, builds the progress bar and hides HUD parts.
        /// </summary>
        public void CustomInitialize()
        {
            _tuto_state = TutorialState.Move;

            _timer = TUTO_TIME;
            _has_shoot = false;

            SP_Game.AudioManager.PlaySound(GlobalDatas.Instance.CurrentStage + "Theme");
            SP_Game.HUDManager.LoadTexture("InGame/Progression_Bar");
            SP_Game.HUDManager.LoadTexture("InGame/Progression_Bar_Fill");

            _progress_bar_fill = SP_Game.HUDManager.AddWindow("ProgressBar", "InGame/Progression_Bar", new Vector2(0.5f, 0.07f), false, false);
            _progress_bar = SP_Game.HUDManager.AddWindow("ProgressBarFill", "InGame/Progression_Bar_Fill", new Vector2(0.5f, 0.07f), false, false);
            _progress_bar.Depth -= 5;
            // Bar starts empty; CustomActivity recomputes it every unpaused frame.
            _progress_bar.HorizontalFill = 0.0f;

            // Text window with no texture, placed just above the bar; it is opened only once the
            // exit gate activates.
            _progress_bar_text = SP_Game.HUDManager.AddWindow("ProgressText", "", new Vector2(0.5f, 0.06f), false, false);
            _progress_bar_text.ActiveTextPulsation = true;
            _progress_bar_text.TextCentered = true;
            _progress_bar_text.SetTextColor(255, 255, 255);
            _progress_bar_text.SetText(Strings.Progress_Bar_Done);
            _progress_bar_text.TextFontSize = 14;
            _progress_bar_text.Depth -= 100;

            RoomWaves.GenerateScoreLevels();
            
            // A single variable is reused for every lookup, and each GetWindow call writes into it
            // by ref before its Visible or text is changed.
            HUD_Sprite sprite = null;
            SP_Game.HUDManager.GetWindow("Ship", ref sprite);
            sprite.Visible = false;
             
            // Sauf que là si on a un clavier souris, les HUD sont rattachées de la même manière...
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

            SP_Game.HUDManager.GetWindow("Score", ref sprite);
            sprite.Visible = false;
            // The restart-room entry is relabelled with the skip-tutorial string, so that button's
            // text reads as skipping the tutorial in this room.
            SP_Game.HUDManager.GetWindow("Pause_RestartRoom", ref sprite);
            sprite.SetText(Strings.Pause_SkipTutorial);
        }

        /// <summary>
        /// Called from Activity after base.Activity, and only while the screen's activity is not
        /// finished. It does nothing during the intro timer or while paused, and each call advances
        /// at most one step.
        /// </summary>
        public void CustomActivity(bool firstTimeCalled)
        {
            if (_intro_timer > 0 || IsPaused)
                return;

            switch (_tuto_state)
            {
                case TutorialState.Move:
                    if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "Tuto_Movement_PC", 0.05f);
                    else
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "Tuto_Movement", 0.05f);
                    _pos = Vector3.Zero;
                    _tuto_state = TutorialState.CheckMove;
                    break;
                // After the 5 s wait, velocity times frame time is summed. For example, a velocity
                // of (10,0,0) at 60 fps adds about 0.167 per frame, so the length passes 2 after
                // 13 frames. Moving back and forth cancels out, since this is net displacement.
                case TutorialState.CheckMove:
                    if (_timer > 0)
                        _timer -= TimeManager.SecondDifference;
                    else
                    {
                        _pos += PlayerInstance.Velocity * TimeManager.SecondDifference;

                        if (_pos.Length() > 2.0f)
                        {
                            _tuto_state = TutorialState.Shoot;
                            // Gives a 1 s pause before CheckShoot starts looking for a shot.
                            _timer = 1;
                        }
                    }
                    break;
                case TutorialState.Shoot:
                    if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "Tuto_Shoot_PC", 0.05f);
                    else
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "Tuto_Shoot", 0.05f);
                    _tuto_state = TutorialState.CheckShoot;
                    break;
                // First waits out the 1 s timer, then waits for a shot. After the shot it waits 5
                // s more, then queues three dialogs and moves to Enemy.
                case TutorialState.CheckShoot:
                    if (_timer > 0)
                        _timer -= TimeManager.SecondDifference;
                    else
                    {
                        // Si on a pas encore tiré :
                        if (!_has_shoot)
                        {
                            if (PlayerInstance.IsShooting)
                            {
                                _has_shoot = true;
                                _timer = TUTO_TIME;
                            }
                        }
                        else
                        {
                            // AddDialog only queues a dialog; Open then shows the queued entries,
                            // unlike LaunchDialog, which starts one directly.
                            SP_Game.HUDManager.DialogBox.AddDialog("Tuto_Enemy", 0.0001f, "Fred");
                            SP_Game.HUDManager.DialogBox.AddDialog("Tuto_Life", 0.0001f, "Fred");
                            SP_Game.HUDManager.DialogBox.AddDialog("Tuto_Progress", 0.0001f, "Fred");
                            SP_Game.HUDManager.DialogBox.Open();
                            _tuto_state = TutorialState.Enemy;
                            _timer = TUTO_TIME;
                        }
                    }
                    break;
                // This step raises WaveIndex from 0 to 1 a single time, then holds until WaveIndex
                // reads 2.
                case TutorialState.Enemy:
                    if (WaveManager.WaveIndex == 0)
                        ++WaveManager.WaveIndex;
                    if (WaveManager.WaveIndex == 2)
                        _tuto_state = TutorialState.XP;
                    break;
                // With WaveIndex at 2 on entry, the increment makes it 3. CheckWave then waits for
                // 4, and Exit raises it to 5.
                case TutorialState.XP:
                    ++WaveManager.WaveIndex;
                    _tuto_state = TutorialState.CheckWave;
                    break;
                case TutorialState.CheckWave:
                    if (WaveManager.WaveIndex == 4)
                        _tuto_state = TutorialState.Exit;
                    break;
                case TutorialState.Exit:
                    SP_Game.HUDManager.DialogBox.AddDialog("Tuto_XP", 0.0001f, "Fred");
                    SP_Game.HUDManager.DialogBox.AddDialog("Tuto_XP_2", 0.0001f, "Fred");
                    SP_Game.HUDManager.DialogBox.Open();
                    // Forced visibility is cleared again when a dialog is confirmed below, and by
                    // GameOver and UpdateVictoryConditions.
                    PlayerInstance.ForceVisible = true;
                    ++WaveManager.WaveIndex;
                    _tuto_state = TutorialState.CheckExit;
                    break;
                // ExitGate becomes active in UpdateVictoryConditions once no waves and no enemies
                // remain; the final dialog follows and the machine stops at None.
                case TutorialState.CheckExit:
                    if (ExitGate.IsActive)
                    {
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "Tuto_Exit", 0.0001f);
                        PlayerInstance.ForceVisible = true;
                        _tuto_state = TutorialState.None;
                    }
                    break;
            }

            //Update la barre de progression
            if (_progress_bar != null)
            {
                // Share of waves cleared: with 5 total and 2 left, the fill is 1 - 2/5 = 0.6. The
                // casts make this a floating-point division; with integer operands, 2/5 would give
                // 0.
                _progress_bar.HorizontalFill = 1.0f - ((float)WaveManager.NbWavesLeft / (float)WaveManager.NbTotalWaves);
                
                // _done latches, so the pulse and the text open are triggered a single time after
                // the gate activates.
                if (!_done && ExitGate.IsActive)
                {
                    _progress_bar.DrawableBatch.MaxPulsation = 1.2;
                    _progress_bar.Pulsation = 2;
                    _progress_bar_text.AddScalePulsation(0.2f, 1, 1.2f, false);
                    _progress_bar_text.Open();
                    _done = true;
                }
            }

            //Special touch Tuto
            if (SP_Game.HUDManager.DialogBox.IsOpen && (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid) || (SP_Game.CustomInputManager.IsMouseKeyboardControl() && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))))
                PlayerInstance.ForceVisible = false;
        }

        /// <summary>
        /// Runs last in Destroy, after base.Destroy. Nulling the fields turns a second call into a
        /// no-op and makes CustomActivity skip its bar update.
        /// </summary>
        public void CustomDestroy()
        {
            if (_progress_bar != null)
            {
                SP_Game.HUDManager.RemoveWindow(_progress_bar);
                SP_Game.HUDManager.RemoveWindow(_progress_bar_fill);
                SP_Game.HUDManager.RemoveWindow(_progress_bar_text);

                _progress_bar = null;
                _progress_bar_fill = null;
                _progress_bar_text = null;
            }
        }

        #endregion

        #region Defeat/Victory stuff

        /// <summary>
        /// Skipped entirely while _is_in_level_completed_screen is set. The gate activates only
        /// when WaveManager reports zero waves left and Enemies is empty.
        /// </summary>
        protected override void UpdateVictoryConditions()
        {
            PlayerInstance.ForceVisible = false;
            if (!_is_in_level_completed_screen)
            {
                // Si la sortie n'est pas activé :
                if (!ExitGate.IsActive)
                {
                    // Si il n'y a plus de vagues :
                    if (WaveManager.NbWavesLeft == 0 && Enemies.Count == 0)
                    {
                        // Sortie activée !
                        ExitGate.Activate();
                    }
                }
                else
                {
                    // Touche de la sortie et pas de dialogue ouvert
                    if (!PlayerInstance.HitCollision.CollideAgainst(ExitGate.GateCollision)
                        || SP_Game.HUDManager.DialogBox.IsOpen)
                    {
                        // Leaving the gate, or having a dialog open, cancels confirmation and
                        // restarts the exit countdown at RoomWaves.TimeToExitRoom. The exit effect
                        // therefore only runs during uninterrupted contact with the gate and no
                        // dialog open.
                        ExitGate.UnConfirm();
                        _exit_timer = RoomWaves.TimeToExitRoom;
                    }
                    else
                    {
                        UpdateExitEffect();
                    }
                }
            }
        }

        #endregion

        #region Screen lifecycle

        /// <summary>
        /// Static content is loaded first, and both wave objects are built before base.Initialize.
        /// AddToManagersBottomUp, Activity and ConvertToManuallyUpdated use them with no null
        /// checks.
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

        public override void AddToManagers()
        {
            base.AddToManagers();
            CustomInitialize();
        }

        /// <summary>
        /// The wave objects advance only when unpaused. CustomActivity is skipped once the screen
        /// has finished its activity, for example after MoveToScreen in GameOver.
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
        /// Factories are destroyed first, then the wave objects if present, then the base screen.
        /// CustomDestroy comes last, so the HUD windows are removed after base teardown.
        /// </summary>
        public override void Destroy()
        {
            DestructibleObjectFactory.Destroy();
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
        /// These values are set after base.PostInitialize, so they take precedence over anything it
        /// set for position and field of view.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            CameraPositionX = 0f;
            CameraPositionY = -25f;
            CameraPositionZ = 40f;
            FieldOfView = 0.35f;
        }

        /// <summary>
        /// The wave objects join mLayer after the base has added its own objects.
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
        /// Static, and called from Initialize with the screen's ContentManagerName. It loads wave,
        /// room-wave, exit gate and score content, then calls the empty CustomLoadStaticContent.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            WaveManager.LoadStaticContent(contentManagerName);
            BaseRoomWaves.LoadStaticContent(contentManagerName);
            ExitGate.LoadStaticContent(contentManagerName);
            ScoreManager.LoadStaticContent(contentManagerName);
            CustomLoadStaticContent(contentManagerName);
        }

        private object GetMember(string memberName)
        {
            return null;
        }

        #endregion
    }
}
