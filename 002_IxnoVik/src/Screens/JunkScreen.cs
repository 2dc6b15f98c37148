/*
 * Runs the junk boss fight: it builds a head enemy and a two-handed enemy above the start point,
 * keeps a HUD bar filled with the head's remaining life, and opens the exit once every wave and
 * enemy is gone. Setup runs in two stages. Initialize loads static content, the player collision
 * shapes and the wave objects before calling the base, and AddToManagers then calls
 * CustomInitialize. Each frame Activity advances the waves (unless paused), runs the base, and
 * then runs CustomActivity. The camera follows the player only vertically, and a timer can shake
 * it. Destroy releases the factories and wave objects, then the base, and finally the HUD windows.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using IxnoVik.Entities.ItemManagement;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Droppables;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.BonusActions;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Factories;

using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using FlatRedBall.Input;
using FlatRedBall.Content;

using SpriteManager = FlatRedBall.SpriteManager;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Color = Microsoft.Xna.Framework.Color;

using IxnoVik.Screens;
using IxnoVik.Entities;
using FlatRedBall.Math.Geometry;

using IxnoVik.HUD;
#endregion

namespace IxnoVik.Screens
{
    public class JunkScreen : GameplayScreen
    {
        private const int MIN_CLAP = 4;
        private const int MAX_CLAP = 8;
        private const int MIN_CRUSH = 2;
        private const int MAX_CRUSH = 4;
        private const float PLAYER_START_X = 0f;
        private const float START_X = 0f;
        private const float START_Y = 16f;
        private const float START_Z = 0.7f;
        /// <summary>
        /// Horizontal gap between the head and each hand at rest; CustomInitialize places the hands
        /// at x = -9 and x = +9 around the head's x of 0.
        /// </summary>
        private const float DISTANCE_HEAD_HAND = 9f;
        /// <summary>
        /// How far below the rest height the hands attack: 16 - 5 = 11.
        /// </summary>
        private const float ATTACK_DISTANCE = 5f;

        /// <summary>
        /// Created by CustomInitialize, so every hand wrapper method below needs AddToManagers to
        /// have run first.
        /// </summary>
        public JunkBossHandEnemy Hands;
        /// <summary>
        /// Public flags that CustomInitialize resets to false.
        /// </summary>
        public bool             IsNervous;
        public bool             LaunchHandIntro;
        public bool             IsReady;
        public bool             AreHandReady;
        /// <summary>
        /// Set to 1 by CustomInitialize; ChangeAttackPosition reads it to pick a side.
        /// </summary>
        public int              Phase;
        /// <summary>
        /// Largest camera offset on each axis while a shake runs; each offset is drawn between
        /// -CameraShakePower and +CameraShakePower.
        /// </summary>
        public float            CameraShakePower;
        private JunkBossEnemy   _boss;
        /// <summary>
        /// _progress_bar holds the fill texture and is the window whose HorizontalFill follows the
        /// boss's life; _progress_bar_fill holds the frame texture.
        /// </summary>
        private HUD_Sprite      _progress_bar, _progress_bar_fill, _progress_bar_text;
        #region Collisions

        /// <summary>
        /// Loaded from the screen's shape file in Initialize; PlayerCollision refers to the same
        /// collection, not a copy of it.
        /// </summary>
        FlatRedBall.Math.Geometry.ShapeCollection PlayerCollisionFile;
        FlatRedBall.Math.Geometry.ShapeCollection PlayerCollision;

        #endregion
        /// <summary>
        /// Called from AddToManagers after the base has run, so PlayerInstance, Enemies and
        /// RoomWaves are expected to exist by now.
        /// </summary>
        public void CustomInitialize()
        {
            _boss                       = new JunkBossEnemy(ContentManagerName);
            _boss.Position              = new Vector3(START_X, START_Y, START_Z);
            _boss.AI.Target             = PlayerInstance;
            Enemies.Add(_boss);
            
            Hands                       = new JunkBossHandEnemy(ContentManagerName);
            Hands.AI.Target             = PlayerInstance;
            // Right is the negative x side and Left the positive one; the attack spots reuse these
            // x values and sit ATTACK_DISTANCE lower.
            Hands.PositionRight         = new Vector3(START_X - DISTANCE_HEAD_HAND, START_Y, START_Z);
            Hands.PositionLeft          = new Vector3(START_X + DISTANCE_HEAD_HAND, START_Y, START_Z);
            Hands.AttackPositionRight   = new Vector3(START_X - DISTANCE_HEAD_HAND, START_Y - ATTACK_DISTANCE, START_Z);
            Hands.AttackPositionLeft    = new Vector3(START_X + DISTANCE_HEAD_HAND, START_Y - ATTACK_DISTANCE, START_Z);
            Enemies.Add(Hands);
            Hands.Prepare();

            // Links the hands to the head; this happens after Prepare has run.
            Hands.Head                  = _boss;

            CameraShakePower            = 0.25f;
            DontUpdateCamera            = false;
            LaunchHandIntro             = false;
            IsReady                     = false;
            IsNervous                   = false;
            AreHandReady                = false;
            // The player starts frozen and the collision shapes are hidden, so they constrain
            // movement without being drawn.
            FreezePlayer();
            PlayerCollision.Visible     = false;

            // Both textures are loaded before any window that uses them is created.
            SP_Game.HUDManager.LoadTexture("InGame/Progression_Bar_Boss");
            SP_Game.HUDManager.LoadTexture("InGame/Health_Bar_Fill");

            _progress_bar_fill = SP_Game.HUDManager.AddWindow("ProgressBar", "InGame/Progression_Bar_Boss", new Vector2(0.5f, 0.07f), false, false, null);
            _progress_bar = SP_Game.HUDManager.AddWindow("ProgressBarFill", "InGame/Health_Bar_Fill", new Vector2(0.5f, 0.07f), false, false, null);
            // Moves the fill's depth away from the frame, which was created with the same
            // position.
            _progress_bar.Depth -= 5;
            _progress_bar_text                              = SP_Game.HUDManager.AddWindow("ProgressText", "", new Vector2(0.5f, 0.06f), false, false, null);
            _progress_bar_text.ActiveTextPulsation          = true;
            _progress_bar_text.TextCentered                 = true;
            _progress_bar_text.SetTextColor(255, 255, 255);
            _progress_bar_text.SetText(IxnoVik.Locales.Strings.Progress_Bar_Done);
            _progress_bar_text.TextFontSize                 = 14;
            // A much larger depth shift than the fill's 5, so the text and the fill do not share a
            // layer.
            _progress_bar_text.Depth -= 100f;

            this.Phase      = 1;

            // A static flag, so it is visible to code that has no reference to this screen.
            GameplayScreen.IsBossMode = true;

            // Only the stage whose name is stored as "Stage7Screen" asks RoomWaves for a boss
            // score level.
            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                this.RoomWaves.GenerateBossScoreLevel(4);
            }
        }

        /// <summary>
        /// Opens the window registered as "ProgressBar" (the frame held in _progress_bar_fill),
        /// then opens the fill, then starts the boss music.
        /// </summary>
        public void LaunchBoss()
        {
            SP_Game.HUDManager.OpenWindow("ProgressBar");
            _progress_bar.Open();            

            SP_Game.AudioManager.PlaySound("Stage1Boss");
        }

        public void CustomActivity(bool firstTimeCalled)
        {
            // Runs once after the exit gate turns on: the bar starts pulsing and the completion
            // text appears. _done stops this from running again.
            if (!_done && ExitGate.IsActive)
            {
                _progress_bar.DrawableBatch.MaxPulsation = 1.2;
                _progress_bar.Pulsation = 2f;
                _progress_bar_text.Open();
                _done = true;
            }
            
            if (_boss.IsActive)
            {
                // The fill is the life ratio, so a boss at 150 of 300 life shows a half-full bar.
                // The bar is not updated once the boss is inactive.
                _progress_bar.HorizontalFill = (float)_boss.FloatLife / (float)_boss.MaxLife;
            }
             // Weights 0 and 1 keep the screen's collision shapes in place and push only the
             // player out of them, every frame.
             PlayerInstance.PlayerCollision.CollideAgainstMove(PlayerCollision, 0f, 1f);
        }

        /// <summary>
        /// Hook called last by LoadStaticContent; it adds nothing for this screen.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        /// <summary>
        /// The null check makes a second call do nothing, because the first call clears all three
        /// fields.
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

        /// <summary>
        /// Skips every update during the intro timer or while DontUpdateCamera is set, so the
        /// camera keeps its last position.
        /// </summary>
        public sealed override void UpdateCameraPosition()
        {
            if (_intro_timer > 0.0f || DontUpdateCamera)
            {
                return;
            }

            float camera_offset_x = 0f;
            float camera_offset_y = 0f;
            float camera_offset_z = 0f;

            // While the timer is above zero it counts down by frame time and picks new random
            // offsets each frame. With a power of 0.25, each axis moves between -0.25 and +0.25.
            // The camera bounds move by the same offset so the limits travel with the shake.
            if (_camera_shake_timer > 0f)
            {
                _camera_shake_timer     -= TimeManager.SecondDifference;
                camera_offset_x         = MathHelper.Lerp(-CameraShakePower, CameraShakePower, (float)FlatRedBallServices.Random.NextDouble());
                camera_offset_y         = MathHelper.Lerp(-CameraShakePower, CameraShakePower, (float)FlatRedBallServices.Random.NextDouble());
                camera_offset_z         = MathHelper.Lerp(-CameraShakePower, CameraShakePower, (float)FlatRedBallServices.Random.NextDouble());
                FlatRedBall.Graphics.Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX + camera_offset_x;
                FlatRedBall.Graphics.Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX + camera_offset_x;
                FlatRedBall.Graphics.Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY + camera_offset_y;
                FlatRedBall.Graphics.Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY + camera_offset_y;
            }
            else if (_camera_shake_timer < 0f)
            {
                _camera_shake_timer     = 0.0f;
                FlatRedBall.Graphics.Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX;
                FlatRedBall.Graphics.Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX;
                FlatRedBall.Graphics.Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY;
                FlatRedBall.Graphics.Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY;
            }
            // X stays at START_X and follows only the camera offset, while Y follows the player.
            // The whole vector, Z included, is scaled by the zoom. With the PostInitialize values,
            // zoom 1, no shake and the player at y = 10, the camera sits at (0, -15, 40).
            FlatRedBall.Graphics.Renderer.Camera.Position = new Vector3(START_X + CameraPositionX + camera_offset_x, 
                                                                        PlayerInstance.Y + CameraPositionY + camera_offset_y, 
                                                                        CameraPositionZ) * _camera_zoom;
            _last_cam_position = FlatRedBall.Graphics.Renderer.Camera.Position;
        }

        /// <summary>
        /// Explodes every active barrel of the four barrel kinds and then destroys every zone.
        /// Counting down keeps the remaining indices valid if an entry leaves its list during the
        /// loop.
        /// </summary>
        public void DestroyAllBarrel()
        {
            for (int i = EnemyInstances.Count - 1; i > -1; i-- )
            {
                BaseEnemy enemy = EnemyInstances[i];
                if (enemy.IsActive)
                {
                    if (enemy is Barrel ||
                        enemy is ExplosiveBarrel ||
                        enemy is SlowBarrel ||
                        enemy is EMPBarrel)
                    {
                        enemy.Explode(true);
                    }
                }
            }

            for (int i = ZoneInstances.Count - 1; i > -1; i--)
            {
                GenericZone zone = ZoneInstances[i];
                zone.Destroy();
            }
        }

        protected sealed override void UpdateVictoryConditions()
        {
            // Nothing changes while the level-completed screen is showing.
            if (!_is_in_level_completed_screen)
            {
                if (!ExitGate.IsActive)
                {
                    // The gate turns on only when no waves remain and the enemy list is empty. The
                    // boss and its hands are in that list, so both must be gone.
                    if (WaveManager.NbWavesLeft == 0 && Enemies.Count == 0)
                    {
                        ExitGate.Activate();
                    }
                }
                else
                {
                    if (PlayerInstance.HitCollision.CollideAgainst(ExitGate.GateCollision))
                    {
                        UpdateExitEffect();
                    }
                    else
                    {
                        // Leaving the gate drops the confirmation and refills the exit timer, so
                        // the player must stay on the gate without a break for the full
                        // TimeToExitRoom.
                        ExitGate.UnConfirm();
                        _exit_timer = RoomWaves.TimeToExitRoom;
                    }
                }
            }
        }

        /// <summary>
        /// Thin pass-throughs from the screen to Hands and its AI, so other code can drive the
        /// hands through the screen. All of them need Hands to be set.
        /// </summary>
        public bool AllowBarrel()
        {
            return Hands.AI.AllowBarrel;
        }

        public void    HitHands()
        {
            Hands.SetHit();
        }

        public void HandsDead()
        {
            Hands.AI.SetDead();
        }

        public void ActivateHands(bool activ)
        {
            Hands.Activate(activ);
        }
        public void AllowChangeHandPhase(bool allow)
        {
            Hands.AI.AllowChangePhase = allow;
        }

        public bool AreHandAvailable()
        {
            return Hands.AI.Available();
        }

        public void ActivateHandsEMP()
        {
            Hands.AI.ActivateEMP();
        }

        public void ActivateHandsSlow()
        {
            Hands.HeadActiveSlow();
        }

        public void DesactivateHandsSlow()
        {
            Hands.HeadDesactiveSlow();
        }

        /// <summary>
        /// Phase 1 moves both attack spots to x = 12 and phase 2 moves them to x = -12, at heights
        /// 9 and -12. Any other phase leaves the current spots unchanged.
        /// </summary>
        public void ChangeAttackPosition()
        {
            if (Phase == 1)
            {
                Hands.AttackPositionRight   = new Vector3(12, 9, START_Z);
                Hands.AttackPositionLeft    = new Vector3(12, -12, START_Z);
            }
            else if (Phase == 2)
            {
                Hands.AttackPositionRight   = new Vector3(-12, 9, START_Z);
                Hands.AttackPositionLeft    = new Vector3(-12, -12, START_Z);
            }
        }

        /// <summary>
        /// Left empty, so the base spawner update does nothing on this screen.
        /// </summary>
        protected sealed override void UpdateSpawnerMode()
        {
            return;
        }

        protected sealed override void UpdateZonesEffects()
        {
            // Reset to true at the start of each pass, so a block on shooting lasts only while
            // something sets it again later in the frame.
            PlayerInstance.CanShoot = true;
            for (int    i = 0; i < ZoneInstances.Count; i++)
            {
                // Each zone is tested against the player, every enemy and every destructible
                // object. Each side that overlaps it gets the effect, with null for the roles that
                // do not apply.
                GenericZone             zone = ZoneInstances[i];
                    {
                        if (PlayerInstance.HitCollision.CollideAgainst(zone.EffectArea))
                        {
                            zone.ApplyZoneEffect(null, PlayerInstance, null);
                        }

                        for (int j = EnemyInstances.Count - 1; j >= 0; j--)
                        {
                            BaseEnemy enemy       = EnemyInstances[j];

                            if (enemy.Collision.CollideAgainst(zone.EffectArea))
                            {
                                // Auto turrets use their own targeting on enemies instead of the
                                // generic effect.
                                if (zone is IxnoVik.Entities.ItemManagement.Droppables.AutoTurret)
                                {
                                    ((IxnoVik.Entities.ItemManagement.Droppables.AutoTurret)zone).ApplySpecialZoneEffect(enemy);
                                }
                                else
                                {
                                    zone.ApplyZoneEffect(enemy, null, null);
                                }
                            }
                        }

                        for (int    a = 0; a < DestructibleObjectInstances.Count; a++)
                        {
                            DestructibleObject  destrucitbleObject = DestructibleObjectInstances[a];
                            if (destrucitbleObject.Collision.CollideAgainst(zone.EffectArea))
                            {
                                zone.ApplyZoneEffect(null, null, destrucitbleObject);
                            }
                        }

                        // For mines, Exploded is copied from Explosing after this frame's effects
                        // have been applied.
                        if (zone is Mine)
                        {
                            ((Mine)zone).Exploded = ((Mine)zone).Explosing;
                        }                                      
                    }                    
            }
        }

        /// <summary>
        /// Does nothing unless the player's shield is on. It then handles every Shield item in the
        /// inventory.
        /// </summary>
        protected sealed override void UpdateShieldCollisions()
        {
            if (PlayerInstance.ShieldActive == false)
            {
                return;
            }

            for (int i = 0; i < PlayerInstance.Inventory.ItemList.Count; i++)
            {
                Shield  shield = PlayerInstance.Inventory.ItemList[i] as Shield;
                if (shield != null)
                {
                    for (int j = 0; j < EnemyInstances.Count; j++)
                    {
                        // Inactive and ghost enemies are skipped, and so are the boss head and
                        // hands, which never collide with the shield.
                        if (EnemyInstances[j].IsActive && !EnemyInstances[j].IsGhost && !(EnemyInstances[j] is JunkBossEnemy) && !(EnemyInstances[j] is JunkBossHandEnemy))
                        {
                            // Movable enemies are pushed using their weight against the player's
                            // weight. Immovable enemies instead push the shield away (weights 0
                            // and 1), and stay where they are.
                            if (EnemyInstances[j].IsMovable)
                            {
                                EnemyInstances[j].Collision.CollideAgainstMove(shield.ShieldCollision, EnemyInstances[j].Weight, PlayerInstance.Weight);
                            }
                            else
                            {
                                shield.ShieldCollision.CollideAgainstMove(EnemyInstances[j].Collision, 0f, 1f);
                            }
                        }
                    }

                    for (int j = 0; j < BulletInstances.Count; j++)
                    {
                        GenericBullet bullet = BulletInstances[j];
                        EnemyBullet enemy_bullet = bullet as EnemyBullet;
                        if (enemy_bullet != null)
                        {
                            // Only enemy bullets that ManageCollision reports as hitting the
                            // shield count.
                            if (enemy_bullet.ManageCollision(shield))
                            {
                                EMPEnemyBullet emp_bullet = bullet as EMPEnemyBullet;
                                if (emp_bullet != null)
                                {
                                    // An EMP bullet fills the shield's heat to the maximum. Any
                                    // other enemy bullet plays the impact sound and counts down
                                    // BA_ShieldBlock's remaining bullets.
                                    shield.CurrentHeat = GenericItem.MAX_HEAT;
                                }
                                else
                                {
                                    SP_Game.AudioManager.PlaySound("ShieldImpact");
                                    BA_ShieldBlock.NbBulletsNeededToBlock--;
                                }
                            }
                        }
                    }
                }
            }
        }

        public JunkScreen()
        {
        }

        /// <summary>
        /// Static content and the collision file must be loaded, and the wave objects created,
        /// before base.Initialize, which receives addToManagers.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            PlayerCollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>("content/screens/junkscreen/playercollisionfile.shcx", ContentManagerName);
            PlayerCollision = PlayerCollisionFile;
            mWaveManager = new WaveManager(ContentManagerName, false);
            mWaveManager.Name = "mWaveManager";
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
        /// Waves and room waves stop advancing while paused, but the base activity still runs.
        /// CustomActivity is skipped once the screen's activity has finished.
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
                CustomActivity(firstTimeCalled);
            }
        }

        /// <summary>
        /// Factories are destroyed first, then the wave objects (if present) and the collision
        /// shapes, then the base. The HUD windows are removed last.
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
            {
                WaveManager.Destroy();
            }
            if (RoomWaves != null)
            {
                RoomWaves.Destroy();
            }
            // Passes true unless the content manager is named "Global".
            PlayerCollisionFile.RemoveFromManagers(ContentManagerName != "Global");

            base.Destroy();

            CustomDestroy();
        }

        /// <summary>
        /// Set after base.PostInitialize, so they replace any camera values the base assigned.
        /// UpdateCameraPosition uses them as offsets from the player.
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
        /// The collision shapes and both wave objects go on this screen's layer after the base has
        /// added its own objects.
        /// </summary>
        public override void AddToManagersBottomUp()
        {
            base.AddToManagersBottomUp();
            PlayerCollisionFile.AddToManagers(mLayer);
            mWaveManager.AddToManagers(mLayer);
            mRoomWaves.AddToManagers(mLayer);
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            WaveManager.ConvertToManuallyUpdated();
            RoomWaves.ConvertToManuallyUpdated();
        }

        /// <summary>
        /// Loads the content of the wave manager, room waves, exit gate and score manager, then
        /// runs the screen's own hook.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            IxnoVik.Entities.WaveManagement.WaveManager.LoadStaticContent(contentManagerName);
            IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves.LoadStaticContent(contentManagerName);
            IxnoVik.Entities.Decor.ExitGate.LoadStaticContent(contentManagerName);
            IxnoVik.Entities.ScoreManager.LoadStaticContent(contentManagerName);
            CustomLoadStaticContent(contentManagerName);
        }

        private object GetMember(string memberName)
        {
            return null;
        }
    }
}
