/*
 * Runs the arcade game mode on top of GameplayScreen: a timed run in which a WaveGenerator drives
 * waves while a countdown and stage label are shown on the HUD. Each frame the wave manager and
 * room waves advance while unpaused, base activity runs, then CustomActivity starts music after
 * the intro dialog, redraws the timer and ticks it down. UpdateVictoryConditions ends the run when
 * time or lives run out by setting _display_score_timer to 3.5, and CustomActivity plays that out
 * through a teleport and shrink before GameOver. Destroy tears down the enemy and bullet
 * factories, then the sub-entities, then base and custom state.
 */
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;

using System.Xml.Serialization;

using IxnoVik;
using IxnoVik.Entities;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using IxnoVik.HUD;
using IxnoVik.Entities.Bullets;
using IxnoVik.Locales;
using IxnoVik.Factories;

using IxnoVik.Entities.Enemies;
using IxnoVik.WaveGeneration;
using IxnoVik.Entities.Decor;



namespace IxnoVik.Screens
{
    public class ArcadeModeScreen : GameplayScreen
    {
        #region Member variables

        /// <summary>
        /// Phase value: CustomInitialize sets -5, the end check fires only while it is still at or
        /// below -5, and the end sets 3.5 and counts it down; once it has passed zero it stays
        /// slightly negative, so the end fires only once per run.
        /// </summary>
        private float _display_score_timer;
        private WaveGenerator _wave_generator;

        #endregion

        #region Initialize

        /// <summary>
        /// Static content is loaded and both sub-entities are built before base.Initialize runs, so
        /// they already exist when it does.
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
        /// CustomInitialize runs only here, so the HUD windows and wave generator that
        /// CustomActivity and CustomDestroy use exist only after the screen is added to the
        /// managers.
        /// </summary>
        public override void AddToManagers()
        {
            base.AddToManagers();

            CustomInitialize();
        }

        #endregion
        #region Activity

        /// <summary>
        /// Waves advance only while unpaused, and CustomActivity is skipped once IsActivityFinished
        /// is true after base activity.
        /// </summary>
        public override void Activity(bool firstTimeCalled)
        {
            if(!IsPaused)
            {

                WaveManager.Activity();
                RoomWaves.Activity();
            }

            base.Activity(firstTimeCalled);

            if (!IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }
        }

        #endregion
        #region Destroy

        /// <summary>
        /// For factories such as StalactiteFactory and SlowBulletFactory, Destroy clears the pool,
        /// content manager name and spawn callback, so their CreateNew throws until they are
        /// initialized again.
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

            // Destroy the managed subentities first.
            if (WaveManager != null)
            {
                WaveManager.Destroy();
            }
            if (RoomWaves != null)
            {
                RoomWaves.Destroy();
            }

            // Destroy the base entity (the unmanaged entities).
            base.Destroy();
            // Runs after base.Destroy and removes the two HUD windows and the wave generator built
            // in CustomInitialize.
            CustomDestroy();
        }

        #endregion

        #region PostInitialize

        public override void PostInitialize()
        {
            base.PostInitialize(); //Mandatory

            CameraPositionX = 0;
            CameraPositionY = -25;
            CameraPositionZ = 40;
            FieldOfView = 0.35f;

            // 180 seconds displays as 03'00 on the first timer redraw.
            Countdown = 180;
        }

        #endregion

        #region AddToManagersBottomUp

        /// <summary>
        /// The sub-entities go onto mLayer only after the base has added its own objects.
        /// </summary>
        public override void AddToManagersBottomUp()
        {
            base.AddToManagersBottomUp();

            WaveManager.AddToManagers(mLayer);
            mRoomWaves.AddToManagers(mLayer);
        }

        #endregion

        #region ConvertToManuallyUpdated

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();

            WaveManager.ConvertToManuallyUpdated();
            RoomWaves.ConvertToManuallyUpdated();
        }

        #endregion

        #region LoadStaticContent

        /// <summary>
        /// Static, so it can run before any instance exists; Initialize calls it first, with the
        /// same content manager used for the sub-entities.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            WaveManager.LoadStaticContent(contentManagerName);

            BaseRoomWaves.LoadStaticContent(contentManagerName);
            ExitGate.LoadStaticContent(contentManagerName);
            ScoreManager.LoadStaticContent(contentManagerName);

            CustomLoadStaticContent(contentManagerName);
        }

        #endregion

        private object GetMember(string memberName)
        {
            return null;
        }

        /// <summary>
        /// True while the end sequence is counting down or the level-completed screen is up; once
        /// the countdown has passed zero, only the second condition can make it true.
        /// </summary>
        public bool RoomFinished
        {
            get { return (_display_score_timer > 0.0f || _is_in_level_completed_screen); }
        }
        #region CustomMethodDefinition

        /// <summary>
        /// The check is _current_sec &lt; 11, so in the last minute the alarm plays on each timer
        /// redraw from 10 seconds down to 0.
        /// </summary>
        private const int TIME_COUNTDOWN_ALARM = 11; //Check if the timer is below 10 before launching the alarm sound.
        private HUD_Sprite _countdown;
        private HUD_Sprite _current_level;

        /// <summary>
        /// Seconds left in the run; it only decreases once the music has started and the screen is
        /// unpaused.
        /// </summary>
        public float Countdown = 180;
        private bool _dialog_intro;
        private bool _music_launched;
        /// <summary>
        /// The last displayed seconds and minutes. They start at 70 and 99, above anything the
        /// timer can show, so the first CustomActivity call always redraws.
        /// </summary>
        private int _current_sec;
        private int _current_min;

        /// <summary>
        /// Setting -5 here arms the end check in UpdateVictoryConditions. The countdown frame
        /// texture is loaded before its window is added, and the level window is created after it
        /// because it names "Countdown" as its parent.
        /// </summary>
        public void CustomInitialize()
        {
            _display_score_timer = -5.0f;

            _dialog_intro = false;
            _music_launched = false;

            _current_sec = 70;
            _current_min = 99;


            SP_Game.HUDManager.LoadTexture("InGame/TimerArcade_Frame");
            _countdown = SP_Game.HUDManager.AddWindow("Countdown", "InGame/TimerArcade_Frame", new Vector2(0.5f, 0.08f), true);
            _countdown.TextColor = Color.Tomato;
            _countdown.TextPosition = new Vector2(0.5f, 0.23f);
            _countdown.TextCentered = true;
            _countdown.TextFontSize = 14;
            _countdown.Depth += 10;


            _current_level = SP_Game.HUDManager.AddWindow("CurrentLevel", "", new Vector2(0.5f, 0.65f), true, parent_window_name: "Countdown");
            _current_level.TextColor = Color.White;
            _current_level.TextPosition = new Vector2(0.5f, 0.0f);
            _current_level.TextCentered = true;
            _current_level.TextFontSize = 10;
            _current_level.SetText(Strings.Save_Stage + " 1");
            _current_level.ActiveTextPulsation = true;


            _wave_generator = new WaveGenerator(this);
        }



        /// <summary>
        /// While the end sequence runs (timer above zero): below 2 seconds, if the teleport
        /// particles exist and are not playing, the player is frozen and the teleport effect
        /// starts; between 1 and 0 the ship's scale equals the remaining time, so 0.5 seconds
        /// leaves it at half size; below zero GameOver runs. The return skips the intro, music,
        /// timer and waves during this phase.
        /// </summary>
        public void CustomActivity(bool firstTimeCalled)
        {

            if(_display_score_timer > 0.0f)
            {
                _display_score_timer -= TimeManager.SecondDifference;
                if(_display_score_timer < 2.0f && _teleport_particles != null && _teleport_particles.ParticleBatchList[0].IsPlaying == false)
                {
                    FreezePlayer();

                    _teleport_particles.Play(PlayerInstance.Position - Vector3.UnitZ * 0.5f);
                    if(PlayerInstance.Trail != null)
                        PlayerInstance.Trail.Stop();
                    PlayerInstance.SetCursorDataVisible(false);
                }
                if(_display_score_timer > 0.0f &&_display_score_timer < 1.0f)
                {
                    PlayerInstance.ShipModel.Scale_X = _display_score_timer;
                    PlayerInstance.ShipModel.Scale_Y = _display_score_timer;
                    PlayerInstance.ShipModel.Scale_Z = _display_score_timer;
                }
                if (_display_score_timer < 0.0f)
                {
                    GameOver();
                }

                return;
            }

            
            if (!_dialog_intro)
            {
                // _intro_timer comes from the base screen; the dialog is launched once, as soon as
                // that timer reaches zero.
                if(_intro_timer <= 0.0f)
                {
                    SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "ArcadeIntro", 0.0001f);
                    _dialog_intro = true;
                }
            }

            // Music waits for the intro dialog to be launched and then closed. A background name
            // outside the six listed plays no theme but still plays RoomStart and sets the flag,
            // and the countdown only starts ticking after this.
            if (_music_launched == false && _dialog_intro && !SP_Game.HUDManager.DialogBox.IsOpen)
            {
                switch (RoomWaves.BackgroundName)
                {
                    case "Stage1Room":
                        SP_Game.AudioManager.PlaySound("Stage1ScreenTheme");
                        break;
                    case "Stage2Room":
                        SP_Game.AudioManager.PlaySound("Stage2ScreenTheme");
                        break;
                    case "Stage3Room":
                        SP_Game.AudioManager.PlaySound("Stage3ScreenTheme");
                        break;
                    case "Stage4Room":
                        SP_Game.AudioManager.PlaySound("Stage4ScreenTheme");
                        break;
                    case "Stage5Room":
                        SP_Game.AudioManager.PlaySound("Stage5ScreenTheme");
                        break;
                    case "Stage6Room":
                        SP_Game.AudioManager.PlaySound("Stage6ScreenTheme");
                        break;
                }

                SP_Game.AudioManager.PlaySound("RoomStart");

                _music_launched = true;
            }

            // For Countdown 179.5 this gives 59 seconds and 2 minutes.
            int current_total_seconds = (int)(Countdown % 60);
            int current_total_minutes = (int)(Countdown / 60);

            // Redraws only when a displayed unit drops: after 180 (shown as 0 s, 3 min), 179.5
            // gives 59 < 0 false but 2 < 3 true, so the timer shows 02'59; at 178.9, 58 < 59
            // redraws again.
            if (current_total_seconds < _current_sec || current_total_minutes < _current_min)
            {
                _current_sec = current_total_seconds;
                _current_min = current_total_minutes;

                _countdown.Text.Clear();
                _countdown.Text.ConcatFormat("{0:00}'{1:00}", _current_min, _current_sec);

                
                // Inside the redraw block, so the alarm sounds once per displayed second and not
                // every frame.
                if ((int)(Countdown / 60) == 0 && _current_sec < TIME_COUNTDOWN_ALARM)
                {
                    SP_Game.AudioManager.PlaySound("Alarm");
                }
            }
            
            if(_music_launched  && !IsPaused)
                Countdown -= TimeManager.SecondDifference;

            // Runs on every frame outside the end sequence with that frame's elapsed seconds.
            _wave_generator.Refresh(TimeManager.SecondDifference);
            

        }

        /// <summary>
        /// The window references are nulled after removal.
        /// </summary>
        public void CustomDestroy()
        {
            SP_Game.HUDManager.RemoveWindow(_countdown);
            _countdown = null;
            SP_Game.HUDManager.RemoveWindow(_current_level);
            _current_level = null;

            _wave_generator.Destroy();

        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }


        /// <summary>
        /// Fires only while the level-completed screen is not shown and the phase timer is still at
        /// its initial -5. Time out or no lives left starts the 3.5 second end sequence: enemies
        /// and enemy bullets are destroyed, music stops, spawn points are deactivated and both wave
        /// lists are cleared so nothing spawns during the end sequence. The explosion sound plays
        /// only if enemies remained.
        /// </summary>
        protected override void UpdateVictoryConditions()
        {
            if (!_is_in_level_completed_screen && _display_score_timer <= -5.0f)
            {
                if (Countdown <= 0.0f || PlayerInstance.NbLifes <= 0)
                {
                    if(Enemies.Count > 0)
                        SP_Game.AudioManager.PlaySound("Explosion");

                    _display_score_timer = 3.500f;
                    DestroyAllEnemies();
                    DestroyAllEnemyBullets();

                    StopMusic();
                    WaveManager.DesactiveSpawnPoints();
                    WaveManager.Waves.Clear();
                    RoomWaves.Waves.Clear();


                }



            }
                
        }

        /// <summary>
        /// A hit absorbed by armor has no effect. Otherwise the wave generator is told a life was
        /// lost, LifeLostMalus is subtracted from the score and the walking enemies are blown up.
        /// </summary>
        public override void OnPlayerHit(bool armor_active)
        {
            if (armor_active)
                return;
            _wave_generator.OnLifeLost();
            ScoreManager.AddScore(-ScoreManager.LifeLostMalus, ScoreManager.ScoreType.LifeLost);
            DestroyAllEnemies();
        }

        //Destroy all enemies leaving in the room.
        public void DestroyAllEnemies()
        {
            // Only enemies that have not exploded and are in Walking mode are exploded; enemies in
            // any other mode are left untouched.
            for (int i = 0; i < Enemies.Count; i++)
            {
                if (!Enemies[i].Exploded && Enemies[i].CurrentMode == BaseEnemy.EnemyMode.Walking)
                {
                    Enemies[i].Explode(false);
                }
            }
        }


        #endregion


        #region WaveGenerator

        /// <summary>
        /// Levels below 9 show Save_Stage followed by level plus one, so level 0 shows "Stage 1" as
        /// set at start and level 3 shows "Stage 4"; level 9 or higher shows Arcade_LevelMax. The
        /// label then pulses and the level-up sound plays.
        /// </summary>
        public void UpdateWaveLevel()
        {
            _current_level.Text.Clear();
            if(_wave_generator.ActualWaveLevel >= 9)
                _current_level.Text.ConcatFormat("{0}", Strings.Arcade_LevelMax);
            else
                _current_level.Text.ConcatFormat("{0} {1}", Strings.Save_Stage, _wave_generator.ActualWaveLevel + 1);
            _current_level.AddScalePulsation(0.3f, 1f, 1.5f, false);
            SP_Game.AudioManager.PlaySound("Arcade_Level_Up_01");

        }


        #endregion
    }
}
