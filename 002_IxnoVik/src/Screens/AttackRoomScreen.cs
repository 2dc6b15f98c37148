/*
 * Runs a timed room in which the player must destroy a set of objectives before a countdown
 * reaches zero. Initialize builds the wave objects before the base setup, and
 * AddToManagersBottomUp later puts them on mLayer. AddToManagers then runs CustomInitialize, which
 * builds the countdown window, the exit notice and one background/fill gauge pair per objective.
 * Each frame, UpdateIntro pans the camera over every objective and back to the player.
 * CustomActivity keeps the timer text and the floating life gauges current, and
 * UpdateVictoryConditions either ends the game on timeout or opens the exit once no objectives
 * remain.
 */
namespace IxnoVik.Screens
{
    #region Using Statements

    using System;
    using System.Linq;
    using IxnoVik.Entities.Decor;
    using IxnoVik.GlobalDataClasses;
    using IxnoVik.HUD;
    using FlatRedBall.Graphics;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using FlatRedBall;
    using FlatRedBall.Math;
    using FlatRedBall.Math.Geometry;
    using FlatRedBall.Instructions;
    using FlatRedBall.Input;
    using System.Diagnostics;
    using IxnoVik.Locales;
    #endregion

    public class AttackRoomScreen : GameplayScreen
    {
        #region Enum

        #endregion

        #region Fields
        // HUD
        private const float CAMERA_CHANGE_TIME = 0.5f;
        /// <summary>
        /// Seconds the intro camera holds still on each objective; CAMERA_CHANGE_TIME (0.5 s) above
        /// is the length of each pan between two targets.
        /// </summary>
        private const float CAMERA_PAUSE_TIME = 1f;
        /// <summary>
        /// The alarm sounds only when whole minutes are 0 and seconds are below this, so it plays
        /// once for each displayed second from 10 down to 0, which is 11 plays.
        /// </summary>
        private const int TIME_COUNTDOWN_ALARM = 11;
        /// <summary>
        /// Exit notice shown in place of the countdown once ExitGate becomes active.
        /// </summary>
        private HUD_Sprite _tp_available;
        private HUD_Sprite _countdown;
        /// <summary>
        /// Fill gauges, parallel by index to _objectives_life_bg_gauges and sized to the objective
        /// count read in CustomInitialize.
        /// </summary>
        private HUD_Sprite[] _objectives_life_gauges;
        private HUD_Sprite[] _objectives_life_bg_gauges;
        /// <summary>
        /// Last minute and second written into the countdown text; the text is rebuilt only when
        /// one of them drops.
        /// </summary>
        private int _current_sec;
        private int _current_min;
        /// <summary>
        /// Set when the intro dialog is launched; the music launch in CustomActivity waits for it
        /// and for the dialog box to close.
        /// </summary>
        private bool _dialog_intro;
        private bool _music_launched;
        /// <summary>
        /// Intro camera target: a value below the objective count picks that objective, and
        /// anything else picks the player.
        /// </summary>
        private int _cam_index;
        /// <summary>
        /// True while the intro camera holds on a target rather than panning toward one.
        /// </summary>
        private bool _intro_pause;
        /// <summary>
        /// Start point of the current intro pan, taken again after each hold.
        /// </summary>
        private Vector3 _init_cam_pos;
        private NorroLor.SPG_MasterExploder _generator_explosion;
        /// <summary>
        /// Set on timeout so LaunchLoseDialog waits for _generator_explosion to finish.
        /// </summary>
        private bool _countdown_death;
        #endregion

        #region Constructors

        /// <summary>
        /// Nothing is set up here; the screen's state is built in Initialize and CustomInitialize.
        /// </summary>
        public AttackRoomScreen()
        {
            
        }

        #endregion

        #region Methods

        #region Event Handlers

        /// <summary>
        /// Static content is loaded first so the wave objects created below can use it; they are
        /// built with addToManagers false and only join mLayer in AddToManagersBottomUp.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

            // Get Waves
            WaveManager = new Entities.WaveManagement.WaveManager(ContentManagerName, /*addToManagers*/ false);
            WaveManager.Name = "WaveManager";

            mRoomWaves = new Entities.WaveManagement.RoomWaves.BaseRoomWaves(ContentManagerName, /*addToManagers*/ false);
            mRoomWaves.Name = "mRoomWaves";

            // Called last so both wave objects already exist when the base initialization runs.
            base.Initialize(addToManagers);
        }

        /// <summary>
        /// CustomInitialize runs after the base registration and reads
        /// RoomWaves.ObjectToDestroyList to size the gauge arrays.
        /// </summary>
        public override void AddToManagers()
        {
            base.AddToManagers();
            CustomInitialize();
        }

        public override void Activity(bool firstTimeCalled)
        {
            // Waves advance only while the screen is not paused; CustomActivity is also skipped
            // once IsActivityFinished is set.
            if (!IsPaused)
            {
                WaveManager.Activity();
                RoomWaves.Activity();
            }

            base.Activity(firstTimeCalled);

            if(!IsActivityFinished)
            {
                
                CustomActivity(firstTimeCalled);
            }
        }

        /// <summary>
        /// Order of teardown: every enemy, barrel and bullet factory, then the wave objects, then
        /// the base, and last the HUD windows in CustomDestroy.
        /// </summary>
        public override void Destroy()
        {
            #region Destructible objects destroying

            // GameScreen destructible object factory
            Factories.DestructibleObjectFactory.Destroy();
            #endregion

            #region Enemy destroying

            // GameScreen enemy factories
            Factories.BaseEnemyFactory.Destroy();
            Factories.ArmoredChaseEnemyFactory.Destroy();
            Factories.BarrelFactory.Destroy();
            Factories.BigTetrominoFactory.Destroy();
            Factories.ButterflyEnemyFactory.Destroy();
            Factories.ChargeEnemyFactory.Destroy();
            Factories.ChaseEnemyFactory.Destroy();
            Factories.CrawlerDropEnemyFactory.Destroy();
            Factories.CrawlerEnemyFactory.Destroy();
            Factories.DislokEnemyFactory.Destroy();
            Factories.DodgeEnemyFactory.Destroy();
            Factories.EliteChaseEnemyFactory.Destroy();
            Factories.EMPBarrelFactory.Destroy();
            Factories.EMPDislokEnemyFactory.Destroy();
            Factories.EMPShootEnemyFactory.Destroy();
            Factories.EnergyEnemyFactory.Destroy();
            Factories.EvadeEnemyFactory.Destroy();
            Factories.ExplosionZoneEnemyFactory.Destroy();
            Factories.ExplosiveBarrelFactory.Destroy();
            Factories.GrapinEnemyFactory.Destroy();
            Factories.GuidedMissileEnemyFactory.Destroy();
            Factories.HidingTurretEnemyFactory.Destroy();
            Factories.IceBossFakeEnemyFactory.Destroy();
            Factories.KamikazeEnemyFactory.Destroy();
            Factories.MineEnemyFactory.Destroy();
            Factories.MissileLauncherEnemyFactory.Destroy();
            Factories.PounderEnemyFactory.Destroy();
            Factories.PowerUpEnemyFactory.Destroy();
            Factories.QuadraEnemyFactory.Destroy();
            Factories.RepairEnemyFactory.Destroy();
            Factories.SawEnemyFactory.Destroy();
            Factories.ScriptedTurretEnemyFactory.Destroy();
            Factories.ShieldedEnemyFactory.Destroy();
            Factories.ShooterEnemyFactory.Destroy();
            Factories.ShooterTripleEnemyFactory.Destroy();
            Factories.SI_BlocEnemyFactory.Destroy();
            Factories.SI_BombEnemyFactory.Destroy();
            Factories.SI_FreezeEnemyFactory.Destroy();
            Factories.SI_TurretEnemyFactory.Destroy();
            Factories.SlowBarrelFactory.Destroy();
            Factories.SnakeEnemyFactory.Destroy();
            Factories.SniperEnemyFactory.Destroy();
            Factories.SplitEnemyFactory.Destroy();
            Factories.StalactiteFactory.Destroy();
            Factories.TankerEnemyFactory.Destroy();
            Factories.TankerShootEnemyFactory.Destroy();
            Factories.TorchEnemyFactory.Destroy();
            Factories.TrapEnemyFactory.Destroy();
            Factories.TriangleEnemyFactory.Destroy();
            Factories.TurretEnemyFactory.Destroy();
            Factories.TwinEnemyFactory.Destroy();
            #endregion

            #region Bullet destroying

            // GameScreen bullet factories
            Factories.GenericBulletFactory.Destroy();
            Factories.AntiShieldBulletFactory.Destroy();
            Factories.BaseBulletFactory.Destroy();
            Factories.BigBulletFactory.Destroy();
            Factories.BouncingBulletFactory.Destroy();
            Factories.EMPEnemyBulletFactory.Destroy();
            Factories.EnemyBulletFactory.Destroy();
            Factories.LaserBulletFactory.Destroy();
            Factories.MultiShootBulletFactory.Destroy();
            Factories.QuadrupleEnemyBulletFactory.Destroy();
            Factories.SingleEnemyBulletFactory.Destroy();
            Factories.SlowBulletFactory.Destroy();
            Factories.TankerEnemyBulletFactory.Destroy();
            Factories.TripleBulletFactory.Destroy();

            #endregion

            // Guards against wave objects that were never created.
            if (WaveManager != null)
            {
                WaveManager.Destroy();
            }

            if ( RoomWaves != null)
            {
                RoomWaves.Destroy();
            }

            base.Destroy();
            CustomDestroy();

        }

        /// <summary>
        /// These camera values are offsets added to the player or objective position in
        /// UpdateIntro: 0 across, 25 units below and 40 units back, with a narrow 0.35 field of
        /// view.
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
        /// Adds the wave objects that Initialize left out of the managers.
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
        /// Static, so it can run before any instance exists; Initialize calls it with the screen's
        /// own content manager.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            Entities.WaveManagement.WaveManager.LoadStaticContent(contentManagerName);
            Entities.WaveManagement.RoomWaves.BaseRoomWaves.LoadStaticContent(contentManagerName);
            Entities.ScoreManager.LoadStaticContent(contentManagerName);
            Entities.Decor.ExitGate.LoadStaticContent(contentManagerName);
            CustomLoadStaticContent(contentManagerName);
        }

        /// <summary>
        /// Returns null for every member name.
        /// </summary>
        private object GetMember(string memberName)
        {
            return null;
        }

        /// <summary>
        /// Called when the screen is added to the managers. This is a useful place to create new Entities
        /// and add them to the managers since it is accessible from the level editor.
        /// </summary>
        public void CustomInitialize()
        {
            // Set very high here; UpdateVictoryConditions drops it to 0 once no objectives remain.
            RoomWaves.TimeBeforeExitAvailable = 100000f;

            #region Bars

            #region Timer

            SP_Game.HUDManager.LoadTexture("InGame/Unlocked_Frame");
            // The countdown text is filled in by CustomActivity in the mm'ss form, and the window
            // is closed when the exit opens.
            _countdown = SP_Game.HUDManager.AddWindow("Countdown", "InGame/Unlocked_Frame", new Vector2(0.5f, 0.07f), true, false, null);
            _countdown.TextColor = Color.Tomato;
            _countdown.TextPosition = new Vector2(0.5f, 0.375f);
            _countdown.TextCentered = true;
            _countdown.TextFontSize = 14;
            
            #endregion

            #region Life of objectives

            // Gauge textures are loaded once here and shared by all the per-objective windows
            // built in the loop below.
            SP_Game.HUDManager.LoadTexture("Gauges/Attack_Gauge_Empty");
            SP_Game.HUDManager.LoadTexture("Gauges/Objectives_Gauge_Fill");

            #endregion

            #region Exit available

            // Uses the same screen anchor as the countdown, since the two windows are never shown
            // together.
            _tp_available = SP_Game.HUDManager.AddWindow("TpAvailable", "", new Vector2(0.5f, 0.07f), false, false, null);
            _tp_available.ActiveTextPulsation = true;
            _tp_available.TextCentered = true;
            _tp_available.Stroke = true;
            _tp_available.SetTextColor(255, 255, 255);
            _tp_available.SetText(Strings.Progress_Bar_Done);
            _tp_available.TextFontSize = 14;

            #endregion

            #endregion

            // We need one gauge per objective
            _objectives_life_gauges= new HUD_Sprite[RoomWaves.ObjectToDestroyList.Count];
            _objectives_life_bg_gauges = new HUD_Sprite[RoomWaves.ObjectToDestroyList.Count];
            // The windows are named with the loop index so that each fill window can name its
            // background window as its last argument.
            for(int i = 0; i < _objectives_life_gauges.Length; i++)
            {
                // Background living gauge
                _objectives_life_bg_gauges[i] = SP_Game.HUDManager.AddWindow("AttackGaugeEmpty"+i, "Gauges/Attack_Gauge_Empty", new Vector2(0, 0), false, false, null);
                // The background and fill get different depth offsets, 510 and 500, so the pair
                // keeps a fixed order; CustomActivity moves only the background window each frame.
                _objectives_life_bg_gauges[i].Depth += 510;

                // Living gauge
                _objectives_life_gauges[i] = SP_Game.HUDManager.AddWindow("AttackGauge" + i, "Gauges/Objectives_Gauge_Fill", new Vector2(0.6f, 0.5f), false, false, "AttackGaugeEmpty" + i);
                _objectives_life_gauges[i].Depth += 500;
                _objectives_life_gauges[i].AlphaMode = true;
            }

            // Intro and camera state is reset here so UpdateIntro starts at the first objective.
            _dialog_intro = false;
            _cam_index = 0;

            // 70 and 99 are above any real value (seconds are 0 to 59), so the first
            // CustomActivity frame always writes the text.
            _current_sec = 70;
            _current_min = 99;

            // Prepared here but launched only when the countdown reaches zero.
            _generator_explosion = new NorroLor.SPG_MasterExploder(new Vector2(-12f, -20f), new Vector2(12f, 20f), 3, 1f, 0.35f, 2);
            _generator_explosion.SaveSettings = true;
            _countdown_death = false;

            _music_launched = false;

            RoomWaves.GenerateScoreLevels();
        }

        /// <summary>
        /// Called every frame that the screen is active. Place any custom logic here that you would like
        /// to run when the screen is active.
        /// </summary>
        /// <param name="firstTimeCalled">If this is the first time that Activity has been called.</param>
        public void CustomActivity(bool firstTimeCalled)
        {
            // Ingame music launch
            if(!_music_launched && _dialog_intro && !SP_Game.HUDManager.DialogBox.IsOpen)
            {
                // Runs once, after the intro dialog has been opened and closed: it shows the
                // gauges and starts the stage theme, whose sound name is the current stage
                // followed by "Theme".
                for(int i = 0; i < _objectives_life_gauges.Length; i++)
                {
                    _objectives_life_bg_gauges[i].Visible = true;
                    _objectives_life_gauges[i].Visible = true;
                }

                SP_Game.AudioManager.PlaySound(GlobalDatas.Instance.CurrentStage + "Theme");
                SP_Game.AudioManager.PlaySound("RoomStart");
                _music_launched = true;
            }

            // timer text update
            int sec = (int)(RoomWaves.CountDown % 60);
            // For example, a CountDown of 125.7 gives min 2 and sec 5.
            int min = (int)(RoomWaves.CountDown / 60);

            // Going from 2'00 to 1'59, sec rises to 59 but min falls to 1, so the test still
            // passes. If CountDown ever rises, the text waits until it drops below the shown
            // value.
            if (sec < _current_sec || min < _current_min)
            {
                _current_sec = sec;
                _current_min = min;
                // The text is cleared in place and refilled with two-digit fields, so min 1 and
                // sec 5 read 01'05.
                _countdown.Text.Length = 0;
                _countdown.Text.ConcatFormat<int,int>("{0:00}'{1:00}",_current_min,_current_sec);

                // This sits inside the change test, so the alarm plays once for each new second
                // and not every frame.
                if ((int)(RoomWaves.CountDown / 60) == 0 && _current_sec < TIME_COUNTDOWN_ALARM)
                {
                    SP_Game.AudioManager.PlaySound("Alarm");
                }               
            }

            // Life of objectives update
            if (RoomWaves.ObjectToDestroy.Count > 0 && !IsPaused && _intro_timer <= 0)
            {
                // Time runs down only while objectives remain, the screen is not paused and the
                // intro is over. For example, a SecondDifference of 0.008 with a TimeFactor of 0.5
                // removes 0.016.
                RoomWaves.CountDown -= TimeManager.SecondDifference / (float)TimeManager.TimeFactor;

                // ObjectToDestroy shrinks as objectives die, while the gauge arrays keep their
                // size. Gauge i follows whichever objective is now at index i, and the slots past
                // the count are hidden from the end.
                for (int i = 0; i < _objectives_life_gauges.Length; i++)
                {
                    // The objectif has been destroyed
                    if (i >= RoomWaves.ObjectToDestroy.Count)
                    {
                        // The shake fires only once per slot, on the frame its still-visible gauge
                        // is hidden.
                        if (_objectives_life_bg_gauges[i].Visible)
                        {
                            _objectives_life_gauges[i].Visible = false;
                            _objectives_life_bg_gauges[i].Visible = false;
                            CameraShake = 1;
                        }
                    }
                    else
                    {
                        _objectives_life_bg_gauges[i].Visible = true;
                        _objectives_life_gauges[i].Visible = true;

                        int x = 0;
                        int y = 0;

                        Vector3 tempPosition = RoomWaves.ObjectToDestroy[i].Position;
                        // The position is raised by 2 on Z before it is projected.
                        tempPosition.Z += 2;

                        // When the camera has moved past the room bounds, the objective is shifted
                        // by the same overshoot. For example, with CameraMaximumX at 10 and the
                        // camera at X 13, the objective's X gains 3.
                        Vector3 cameraPosition = FlatRedBall.Graphics.Renderer.Camera.Position;
                        // We care about camera X compared to bounding camera f.i. 
                        if (cameraPosition.X < RoomWaves.CameraMinimumX)
                        {
                            tempPosition.X += (cameraPosition.X - RoomWaves.CameraMinimumX);
                        }
                        else if (cameraPosition.X > RoomWaves.CameraMaximumX)
                        {
                            tempPosition.X += (cameraPosition.X - RoomWaves.CameraMaximumX);
                        }

                        // Same for Y
                        if (cameraPosition.Y < RoomWaves.CameraMinimumY)
                        {
                            tempPosition.Y += (cameraPosition.Y - RoomWaves.CameraMinimumY);
                        }
                        else if (cameraPosition.Y > RoomWaves.CameraMaximumY)
                        {
                            tempPosition.Y += (cameraPosition.Y - RoomWaves.CameraMaximumY);
                        }

                        // Projects the adjusted world position through the renderer camera into
                        // window pixel coordinates, returned in x and y.
                        MathFunctions.AbsoluteToWindow(tempPosition.X, tempPosition.Y, tempPosition.Z, ref x, ref y,
                                                    FlatRedBall.Graphics.Renderer.Camera);

                        // Only X and Y are replaced, and the window keeps its existing Z.
                        _objectives_life_bg_gauges[i].RealPosition = new Vector3(x, y, _objectives_life_bg_gauges[i].RealPosition.Z);

                        // Skipped when MaxLife is 0 so there is no division by zero. Life 30 of
                        // 120 fills a quarter of the bar.
                        if (RoomWaves.ObjectToDestroy[i].MaxLife != 0)
                        {
                            _objectives_life_gauges[i].HorizontalFill =
                            RoomWaves.ObjectToDestroy[i].Life / (float)RoomWaves.ObjectToDestroy[i].MaxLife;
                        }
                    }
                }
            }
            else
            {
                // Reached when no objectives remain, when the screen is paused, or while the intro
                // runs. Any visible gauge is hidden, and a shake fires only after the intro is
                // over and the screen is not paused.
                for(int i = 0; i < _objectives_life_gauges.Length; i++)
                {
                    if(_objectives_life_gauges[i].Visible)
                    {
                        _objectives_life_gauges[i].Visible = false;
                        _objectives_life_bg_gauges[i].Visible = false;

                        if(_intro_timer < 0 && !IsPaused)
                        {
                            CameraShake = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when the screen is destroyed. Custom destroy logic should be added here.
        /// </summary>
        public void CustomDestroy()
        {
            #region Tp available

            // Each window is removed and its field cleared so the HUD manager keeps no windows
            // from this screen.
            SP_Game.HUDManager.RemoveWindow(_tp_available); _tp_available = null;

            #endregion

            #region Countdown

            SP_Game.HUDManager.RemoveWindow(_countdown); _countdown = null;

            #endregion

            #region Objectives gauges

            // Depends on CustomInitialize having created both arrays with the same length.
            for (int i = 0; i < _objectives_life_gauges.Length; i++)
            {
                SP_Game.HUDManager.RemoveWindow(_objectives_life_gauges[i]);
                SP_Game.HUDManager.RemoveWindow(_objectives_life_bg_gauges[i]);
                _objectives_life_gauges[i] = null;
                _objectives_life_bg_gauges[i] = null;
            }

            #endregion
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
           
        }

        /// <summary>
        /// Intro sequence as a small state machine driven by _intro_timer: pan for
        /// CAMERA_CHANGE_TIME, hold for CAMERA_PAUSE_TIME, then move to the next objective, and
        /// finally pan back to the player.
        /// </summary>
        protected override void UpdateIntro()
        {
            // Once the final pan has ended, the timer stays negative, so the whole block,
            // including the line that unpauses WaveManager, runs only on that frame.
            if (_intro_timer >= 0)
            {
                // Give back control to the player for a few seconds
                if (!_dialog_intro)
                {
                    // Dialog launch
                    SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "AttackIntro", 0.0001f);
                    // The first pan starts from where the camera would sit over the player, which
                    // is the player position plus the camera offsets.
                    _dialog_intro = true;
                    _intro_timer = CAMERA_CHANGE_TIME;

                    // Init camera settings
                    _init_cam_pos = new Vector3(CameraPositionX, CameraPositionY, CameraPositionZ) + new Vector3(PlayerInstance.X, PlayerInstance.Y, 0);
                    _intro_pause = false;

                    // The camera is limited to the room's bounds for the rest of the screen.
                    Camera c = FlatRedBall.Graphics.Renderer.Camera;
                    c.MinimumX = RoomWaves.CameraMinimumX;
                    c.MaximumX = RoomWaves.CameraMaximumX;
                    c.MinimumY = RoomWaves.CameraMinimumY;
                    c.MaximumY = RoomWaves.CameraMaximumY;
                }

                // Intro can be paused by some effects (after all, that's part of gameplay!)
                if (!IsPaused)
                {
                    // The intro stands still while the screen is paused.
                    _intro_timer -= TimeManager.SecondDifference;
                }

                // Camera movement
                if (_intro_timer < 0)
                {
                    // Pause
                    if (_intro_pause)
                    {
                        // The hold is over, so a new pan toward the target in _cam_index begins.
                        _intro_pause = false;
                        _intro_timer = CAMERA_CHANGE_TIME;
                    }
                    // Next objectif or back to player
                    else if (_cam_index < RoomWaves.ObjectToDestroyList.Count)
                    {
                        // A pan has ended: the camera holds on its target, the current position
                        // becomes the start of the next pan, and the index moves on. After the
                        // last objective, the index equals the count and the next pan goes to the
                        // player.
                        _intro_pause = true;
                        _intro_timer = CAMERA_PAUSE_TIME;
                        _init_cam_pos = FlatRedBall.Graphics.Renderer.Camera.Position;

                        ++_cam_index;
                    }
                    // Back in game
                    else
                    {
                        // Reached only after the final pan back to the player.
                        WaveManager.Pause = false;
                    }
                }
                else if (!_intro_pause)
                {
                    Vector3 cam;

                    if (_cam_index < RoomWaves.ObjectToDestroy.Count)
                    {
                        // The target is the objective plus the camera offsets, clamped to the room
                        // bounds. For example, objective X 50 with CameraMaximumX 30 gives a
                        // target X of 30.
                        cam = new Vector3(Math.Min(Math.Max(RoomWaves.CameraMinimumX, RoomWaves.ObjectToDestroy[_cam_index].X + CameraPositionX), RoomWaves.CameraMaximumX),
                                            Math.Min(Math.Max(RoomWaves.CameraMinimumY, RoomWaves.ObjectToDestroy[_cam_index].Y + CameraPositionY), RoomWaves.CameraMaximumY),
                                            CameraPositionZ);
                    }
                    else
                    {
                        cam = new Vector3(Math.Min(Math.Max(RoomWaves.CameraMinimumX, PlayerInstance.X + CameraPositionX), RoomWaves.CameraMaximumX),
                                            Math.Min(Math.Max(RoomWaves.CameraMinimumY, PlayerInstance.Y + CameraPositionY), RoomWaves.CameraMaximumY),
                                            CameraPositionZ);
                    }

                    // Linear interpolation: the fraction is (0.5 - timer) / 0.5, so a remaining
                    // timer of 0.25 puts the camera halfway from the start to the target.
                    FlatRedBall.Graphics.Renderer.Camera.Position = _init_cam_pos + ((CAMERA_CHANGE_TIME - _intro_timer) / CAMERA_CHANGE_TIME) * (cam - _init_cam_pos);
                }
            }
        }
        /// <summary>
        /// Checked only until the level-completed screen appears, and timeout takes priority over
        /// the exit logic.
        /// </summary>
        protected override void UpdateVictoryConditions()
        {
            // Stop condition test
            if (!_is_in_level_completed_screen)
            {
                // Time over
                if (RoomWaves.CountDown <= 0)
                {
                    // Running out of time removes every life, starts the explosion and marks the
                    // death as caused by the countdown, which LaunchLoseDialog checks.
                    PlayerInstance.NbLifes = 0;
                    _generator_explosion.Launch();
                    _countdown_death = true;

                    // The screen is paused only if it is not already paused.
                    if (!ScreenManager.CurrentScreen.IsPaused)
                    {
                        ScreenManager.CurrentScreen.Pause(true);
                    }

                    GameOver();
                }
                // No more objective to destroy
                else
                {
                    // An empty objective list sets the exit wait to zero.
                    if (RoomWaves.ObjectToDestroy.Count <= 0)
                    {
                        RoomWaves.TimeBeforeExitAvailable = 0;
                    }

                    if (ExitGate.IsActive)
                    {
                        // The Visible test makes this switch happen once: the countdown closes and
                        // the pulsing exit notice opens in its place.
                        if (!_tp_available.Visible)
                        {
                            _countdown.Close();
                            
                            _tp_available.DrawableBatch.MaxPulsation = 1.2;
                            _tp_available.Pulsation = 2;
                            _tp_available.AddScalePulsation(2, 1, 1.2f, true);

                            _tp_available.Open();
                        }

                        // Standing on the gate advances the exit effect. Stepping off unconfirms
                        // the gate and restores _exit_timer to the full RoomWaves.TimeToExitRoom,
                        // so the wait starts over.
                        if (PlayerInstance.HitCollision.CollideAgainst(ExitGate.GateCollision))
                        {
                            UpdateExitEffect();
                        }
                        else
                        {
                            ExitGate.UnConfirm();
                            _exit_timer = RoomWaves.TimeToExitRoom;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On a timeout death, the dialog is launched only once the explosion has finished; a call
        /// made earlier launches nothing. Any other death launches it at once.
        /// </summary>
        protected override void LaunchLoseDialog()
        {
            if(_countdown_death)
            {
                if( _generator_explosion.IsFinished)
                {
                    SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "GameOverDialog", 0.05f);
                }
            }
            else
            {
                SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "GameOverDialog", 0.05f);
            }
        }

        #endregion

        #endregion
    }
}
