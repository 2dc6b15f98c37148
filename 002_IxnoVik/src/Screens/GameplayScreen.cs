/*
 * Runs one gameplay screen on FlatRedBall, holding lists of spawn locations, enemies, destructible
 * objects, bullets, zones and decor, plus a single exit gate, player and score manager. Initialize
 * loads static content, creates the lists and the three single entities, and calls PostInitialize
 * and base.Initialize. It then calls AddToManagers only when asked; that method binds every
 * factory to the list it fills, places the single entities on mLayer and ends with
 * CustomInitialize. Each frame, Activity updates the lists back to front and the single entities
 * unless the screen is paused, then runs base.Activity and CustomActivity. Destroy tears down the
 * factories, then every entity, then the base screen, and finally calls CustomDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;

using Matrix = Microsoft.Xna.Framework.Matrix;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Color = Microsoft.Xna.Framework.Color;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using IxnoVik.Entities.Decor;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.ItemManagement.Droppables;
using IxnoVik.Entities;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using DraleTor;
using NorroLor;
using IxnoVik.Entities.Events;
using SharedData;

namespace IxnoVik.Screens
{
    public partial class GameplayScreen : Screen
    {
        #region Constants

        private		const float							FADE_MUSIC_DURATION = 3.0f;
        protected	const bool							_enable_debug_cam = false;
        private	    const float							INTRO_TIME		  = 1.0f;
        private	    const float							INTRO_ZOOM		  = 0.6f;
        protected	const float							SCORE_ANIM_TIMER  = 0.5f;
        private     const float                         BOLT_LENTGH       = 80f;
        protected  const float                          KEY_COEFF         = 8f;

        #endregion

        #region Properties

        /// <summary>
        /// Public field set to 20 here and set to 20 again in PostInitialize. A value written
        /// before Initialize is therefore replaced, and a subclass that overrides PostInitialize
        /// can choose a different default.
        /// </summary>
        public int DangerZoneDamage = 20;

        /// <summary>
        /// Read-only view of the list object Initialize creates. It is null until Initialize runs,
        /// and Activity, Destroy and ConvertToManuallyUpdated reach the spawn locations through
        /// this property.
        /// </summary>
        public FlatRedBall.Math.PositionedObjectList<SpawnLocation> SpawnLocations
        {
            get { return mSpawnLocations; }
        }
        protected FlatRedBall.Math.PositionedObjectList<SpawnLocation> mSpawnLocations;

        /// <summary>
        /// Returns the one list that every enemy factory is bound to in AddToManagers. Enemies of
        /// all kinds, whichever factory made them, are updated and destroyed through this list.
        /// </summary>
        public FlatRedBall.Math.PositionedObjectList<BaseEnemy> Enemies
        {
            get { return EnemyInstances; }
        }
        protected FlatRedBall.Math.PositionedObjectList<BaseEnemy> EnemyInstances;

        public FlatRedBall.Math.PositionedObjectList<DestructibleObject> DestructibleObjectInstances
        {
            get { return mDestructibleObjectInstances; }
        }
        protected FlatRedBall.Math.PositionedObjectList<DestructibleObject> mDestructibleObjectInstances;

        /// <summary>
        /// Shared by every bullet factory in AddToManagers, whether the bullet kind is named for
        /// the player or for an enemy.
        /// </summary>
        public FlatRedBall.Math.PositionedObjectList<GenericBullet> Bullets
        {
            get { return BulletInstances; }
        }
        protected FlatRedBall.Math.PositionedObjectList<GenericBullet> BulletInstances;

        /// <summary>
        /// Besides the area-effect factories, AutoTurretFactory and MineFactory are also bound to
        /// this list. Their objects therefore get their per-frame Activity in the zone loop.
        /// </summary>
        public FlatRedBall.Math.PositionedObjectList<GenericZone> ZoneInstances
        {
            get { return mZoneInstances; }
        }
        private FlatRedBall.Math.PositionedObjectList<GenericZone> mZoneInstances;

        protected ExitGate ExitGate;

        public Player PlayerInstance
        {
            get { return mPlayerInstance; }
        }
        /// <summary>
        /// Created once per Initialize call and placed on mLayer by AddToManagersBottomUp, not by
        /// its constructor call.
        /// </summary>
        private Player mPlayerInstance;

        /// <summary>
        /// Score manager
        /// </summary>
        public ScoreManager ScoreManager
        {
            get { return mScoreManager; }
        }

        /// <summary>
        /// Score manager
        /// </summary>
        protected ScoreManager mScoreManager;

        /// <summary>
        /// MirrorFactory is the only factory here bound to this list. The list is updated last in
        /// Activity, after the player and score manager.
        /// </summary>
        public FlatRedBall.Math.PositionedObjectList<GenericDecor> DecorInstances
        {
            get { return mDecorInstances; }
        }

        private FlatRedBall.Math.PositionedObjectList<GenericDecor> mDecorInstances;

        /// <summary>
        /// Not created in Initialize, so it must be assigned through the protected setter before
        /// ConvertToManuallyUpdated runs, because that method calls it without a null check. It
        /// takes no part in this file's Activity or Destroy loops.
        /// </summary>
        protected WaveManager mWaveManager;
        public WaveManager WaveManager
        {
            get { return mWaveManager; }
            protected set { mWaveManager = value; }
        }

        /// <summary>
        /// Same rules as WaveManager: it is assigned through the protected setter and must be
        /// non-null by the time ConvertToManuallyUpdated runs.
        /// </summary>
        protected BaseRoomWaves mRoomWaves;
        public BaseRoomWaves RoomWaves
        {
            get { return mRoomWaves; }
            protected set { mRoomWaves = value; }
        }

        /// <summary>
        /// Plain virtual auto-properties that start at 0, so a subclass can override them to
        /// compute the camera values instead of storing them.
        /// </summary>
        public virtual float CameraPositionX
        {
            get;
            set;
        }

        public virtual float CameraPositionY
        {
            get;
            set;
        }

        public virtual float CameraPositionZ
        {
            get;
            set;
        }

        public virtual float FieldOfView
        {
            get;
            set;
        }

        public SPG_ModelDrawableBatch BackgroundBatch
        {
            get { return _background_batch; }
            set { _background_batch = value; }
        }


        /// <summary>
        /// Static, so a single flag is shared by every GameplayScreen instance, and it keeps its
        /// value when one screen is destroyed and another is created.
        /// </summary>
        public static bool IsBossMode = false;
        #endregion

        #region Variables

        protected bool _is_in_level_completed_screen;
        protected float beginTime;

	    protected float	_exit_timer;
        protected bool _retry = false;
        
        private bool _incoming_tp;
        protected float _incoming_timer;
        protected IxnoVik.GraphicEngine.SPG_ParticleHandler _teleport_particles; 

		public ShapeCollection LevelCollision;
		protected ShapeCollection DangerCollision;
		protected ShapeCollection LowLevelCollision;


        public Polygon WanderZone;
		
		protected float NIGHT_AMBIENT_COEFF = 0.01f;
		protected float NIGHT_DIFFUSE_COEFF = 0.2f;
        
        public SplineList SplineList;
        
        SPG_ModelDrawableBatch _background_batch;
        
        protected List<RotationParameters> _environement_rotations;
		
		protected float _fade_music_timer = 0f;

        protected bool _energizer_active;
		protected bool _done;

        protected Vector3 _cam_lerp_start_position;
        protected Vector3 _cam_lerp_end_position;
        protected float _cam_lerp_amount;
        protected Vector3 _last_cam_position;
        public bool DontUpdateCamera;

        public string UnlockedItemDisplay = "";
        protected bool _no_dialog = false;
        protected DraleTor.LE_Map _map;
        protected bool _have_items = false;
        
        char _rank;

        protected bool _cursor_visible = false;

        /// <summary>
        /// Static, so both content managers are shared by every GameplayScreen instance rather than
        /// owned by one screen.
        /// </summary>
        protected static EasyPak.PakContentManager _maps_content;
        static EasyPak.PakContentManager _enemies_content;


        public bool FreezeControl = false;
        #endregion

        protected GameplayScreen.ScoreState _score_state;
        protected float _score_timer = 0.0f;
        protected int   _current_score_anim_index;

        protected float _camera_zoom;
        protected float _event_timer = 0f;
        protected float _alert_timer = 0f;
        protected float _shield_timer;
        protected int _nb_alert_blinks = 0;

        public bool _debug_view = false;

        protected float _intro_timer = 0f;

        protected float _camera_shake_timer = 0f;
        protected List<SPG_LaserBeam> _laser_beam_list;

        List<SPG_ModelDrawableBatch> _preload_models;
        protected List<AirStrike> _airstrikes;

        protected HUD.HUD_Sprite _score_sprite;

        int _current_pause_option = 0;
        int _nb_pause_options = 0;
        bool _refresh_pause;

        bool _back_to_main = false;
        protected HUD.HUD_Sprite _select_sprite;

        protected Plane RoomFloor;

        protected Vector2 _player_direction;
        protected float _key_timer = 0f;

        protected bool _unlocked_popup = false;




        /// <summary>
        /// Initialization logic which is execute only one time for this Screen.
        /// </summary>
        public GameplayScreen()
            : base("GameplayScreen")
        {
        }

        /// <summary>
        /// Initialization logic which is execute only one time for this Screen.
        /// Virtual functions are given where inherited Screens can put code 
        /// for which it is appropriate, as opposed to constructors, which must
        /// not be overridden.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            // Static assets for the gate, player, score manager and wave types are loaded before
            // any of those entities is constructed below.
            LoadStaticContent(ContentManagerName);
            // Every call creates new lists, so entities held by the lists of an earlier Initialize
            // are not carried into these ones.
            mSpawnLocations = new FlatRedBall.Math.PositionedObjectList<SpawnLocation>();
            EnemyInstances = new FlatRedBall.Math.PositionedObjectList<BaseEnemy>();
            
            mDestructibleObjectInstances = new FlatRedBall.Math.PositionedObjectList<DestructibleObject>();
            BulletInstances = new FlatRedBall.Math.PositionedObjectList<GenericBullet>();
            mZoneInstances = new FlatRedBall.Math.PositionedObjectList<GenericZone>();
            // The gate, player and score manager are built here but put on mLayer only later, in
            // AddToManagersBottomUp, which AddToManagers calls.
            ExitGate = new ExitGate(ContentManagerName, false);
            ExitGate.Name = "ExitGate";
            mPlayerInstance = new Player(ContentManagerName, false);
            mPlayerInstance.Name = "mPlayerInstance";
            mScoreManager = new ScoreManager(ContentManagerName, false);
            mScoreManager.Name = "mScoreManager";
            mDecorInstances = new FlatRedBall.Math.PositionedObjectList<GenericDecor>();

            // PostInitialize runs after every list and entity exists but before base.Initialize
            // and AddToManagers. An override can therefore change fields such as DangerZoneDamage
            // ahead of setup.
            PostInitialize();
            base.Initialize(addToManagers);
            // When addToManagers is false, the caller must call AddToManagers later. Until then no
            // factory is bound to its list, the single entities are not on mLayer, and
            // CustomInitialize has not run.
            if (addToManagers)
            {
                AddToManagers();
            }
        }

        public override void AddToManagers()
        {
            // Binds each factory to the list it fills. All enemy factories share EnemyInstances,
            // and all bullet factories share BulletInstances. The zone-type factories share
            // mZoneInstances, so Activity and Destroy reach the factories' objects through a
            // handful of lists.
            IxnoVik.Factories.BaseEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.ArmoredChaseEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.BarrelFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.BigTetrominoFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.ButterflyEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.ChargeEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.ChaseEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.CrawlerDropEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.CrawlerEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.DislokEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.DodgeEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.EliteChaseEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.EMPBarrelFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.EMPDislokEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.EMPShootEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.EnergyEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.EvadeEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.ExplosionZoneEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.ExplosiveBarrelFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.GrapinEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.GuidedMissileEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.HidingTurretEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.IceBossFakeEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.KamikazeEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.MineEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.MissileLauncherEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.PounderEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.PowerUpEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.QuadraEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.RepairEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.SawEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.ScriptedTurretEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.ShieldedEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.ShooterEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.ShooterTripleEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.SI_BlocEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.SI_BombEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.SI_FreezeEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.SI_TurretEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.SlowBarrelFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.SnakeEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.SniperEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.SplitEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.StalactiteFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.TankerEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.TankerShootEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.TorchEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.TrapEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.TriangleEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.TurretEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            IxnoVik.Factories.TwinEnemyFactory.Initialize(EnemyInstances, ContentManagerName);
            // Destructible objects get a list of their own, separate from enemies, and are updated
            // after the enemies each frame.
            IxnoVik.Factories.DestructibleObjectFactory.Initialize(mDestructibleObjectInstances, ContentManagerName);
            IxnoVik.Factories.GenericBulletFactory.Initialize(BulletInstances, ContentManagerName);
            IxnoVik.Factories.AntiShieldBulletFactory.Initialize(BulletInstances, ContentManagerName);
            IxnoVik.Factories.BaseBulletFactory.Initialize(BulletInstances, ContentManagerName);
            IxnoVik.Factories.BigBulletFactory.Initialize(BulletInstances, ContentManagerName);
            IxnoVik.Factories.BouncingBulletFactory.Initialize(BulletInstances, ContentManagerName);
            IxnoVik.Factories.EMPEnemyBulletFactory.Initialize(BulletInstances, ContentManagerName);
            IxnoVik.Factories.EnemyBulletFactory.Initialize(BulletInstances, ContentManagerName);
            IxnoVik.Factories.LaserBulletFactory.Initialize(BulletInstances, ContentManagerName);
            IxnoVik.Factories.MultiShootBulletFactory.Initialize(BulletInstances, ContentManagerName);
            IxnoVik.Factories.QuadrupleEnemyBulletFactory.Initialize(BulletInstances, ContentManagerName);
            IxnoVik.Factories.SingleEnemyBulletFactory.Initialize(BulletInstances, ContentManagerName);
            IxnoVik.Factories.SlowBulletFactory.Initialize(BulletInstances, ContentManagerName);
            IxnoVik.Factories.TankerEnemyBulletFactory.Initialize(BulletInstances, ContentManagerName);
            IxnoVik.Factories.TripleBulletFactory.Initialize(BulletInstances, ContentManagerName);
            IxnoVik.Factories.GenericZoneFactory.Initialize(mZoneInstances, ContentManagerName);
            IxnoVik.Factories.AutoTurretFactory.Initialize(mZoneInstances, ContentManagerName);
            IxnoVik.Factories.BombAreaFactory.Initialize(mZoneInstances, ContentManagerName);
            IxnoVik.Factories.EMPZoneFactory.Initialize(mZoneInstances, ContentManagerName);
            IxnoVik.Factories.EnemyEMPZoneFactory.Initialize(mZoneInstances, ContentManagerName);
            IxnoVik.Factories.EnemySlowAreaFactory.Initialize(mZoneInstances, ContentManagerName);
            IxnoVik.Factories.FlameZoneFactory.Initialize(mZoneInstances, ContentManagerName);
            IxnoVik.Factories.MineFactory.Initialize(mZoneInstances, ContentManagerName);
            IxnoVik.Factories.SlowAreaFactory.Initialize(mZoneInstances, ContentManagerName);
            IxnoVik.Factories.TrailZoneFactory.Initialize(mZoneInstances, ContentManagerName);
            // The one decor factory, bound to mDecorInstances.
            IxnoVik.Factories.MirrorFactory.Initialize(mDecorInstances, ContentManagerName);
            // The single entities go onto the layer before CustomInitialize, so custom setup runs
            // with every factory bound and the gate, player and score manager already managed.
            AddToManagersBottomUp();
            CustomInitialize();
        }

        /// <summary>
        /// Activity logic which is executed only one time for this Screen.
        /// </summary>
        /// <param name="firstTimeCalled">Whether or not this method is being called for the
        /// first time since the screen has been moved to the top of the screen stack.</param>
        public override void Activity(bool firstTimeCalled)
        {
            // While paused, no entity Activity runs, but base.Activity and CustomActivity below
            // still run, so per-frame custom logic keeps going during a pause.
            if (!IsPaused)
            {
                // Walking from the end keeps earlier entities reachable when one removes itself.
                // With three entries the loop starts at i = 2; if that entry's Activity takes out
                // itself and the entry at index 1, Count drops to 1, so at i = 1 the bounds check
                // fails and the loop moves on to i = 0.
                for (int i = SpawnLocations.Count - 1; i > -1; i--)
                {
                    if (i < SpawnLocations.Count)
                    {
                        // We do the extra if-check because activity could destroy any number of entities
                        SpawnLocations[i].Activity();
                    }
                }


                // Count is read when each loop starts, so an entity added to this list earlier in
                // the frame still gets its Activity this frame. One appended at the end during
                // this loop is not visited, since the index only falls.
                for (int i = EnemyInstances.Count - 1; i > -1; i--)
                {
                    if (i < EnemyInstances.Count)
                    {
                        // We do the extra if-check because activity could destroy any number of entities
                        EnemyInstances[i].Activity();
                    }
                }


                for (int i = DestructibleObjectInstances.Count - 1; i > -1; i--)
                {
                    if (i < DestructibleObjectInstances.Count)
                    {
                        // We do the extra if-check because activity could destroy any number of entities
                        DestructibleObjectInstances[i].Activity();
                    }
                }


                for (int i = BulletInstances.Count - 1; i > -1; i--)
                {
                    if (i < BulletInstances.Count)
                    {
                        // We do the extra if-check because activity could destroy any number of entities
                        BulletInstances[i].Activity();
                    }
                }


                for (int i = ZoneInstances.Count - 1; i > -1; i--)
                {
                    if (i < ZoneInstances.Count)
                    {
                        // We do the extra if-check because activity could destroy any number of entities
                        ZoneInstances[i].Activity();
                    }
                }


                // The single entities update after every list except decor, in the fixed order
                // gate, player, score manager; decor comes last.
                ExitGate.Activity();
                PlayerInstance.Activity();
                ScoreManager.Activity();


                for (int i = DecorInstances.Count - 1; i > -1; i--)
                {
                    if (i < DecorInstances.Count)
                    {
                        // We do the extra if-check because activity could destroy any number of entities
                        DecorInstances[i].Activity();
                    }
                }
            }

            base.Activity(firstTimeCalled);

            // The entity updates above do not depend on this flag. Once the screen reports its
            // activity as finished, only CustomActivity stops running.
            if (!IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }

            
        }

        public override void Destroy()
        {
            // Teardown order is factories first, then the list entities, the single entities and
            // decor, then base.Destroy, and CustomDestroy last.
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
            IxnoVik.Factories.GenericZoneFactory.Destroy();
            IxnoVik.Factories.AutoTurretFactory.Destroy();
            IxnoVik.Factories.BombAreaFactory.Destroy();
            IxnoVik.Factories.EMPZoneFactory.Destroy();
            IxnoVik.Factories.EnemyEMPZoneFactory.Destroy();
            IxnoVik.Factories.EnemySlowAreaFactory.Destroy();
            IxnoVik.Factories.FlameZoneFactory.Destroy();
            IxnoVik.Factories.MineFactory.Destroy();
            IxnoVik.Factories.SlowAreaFactory.Destroy();
            IxnoVik.Factories.TrailZoneFactory.Destroy();
            IxnoVik.Factories.MirrorFactory.Destroy();


            // Lists are walked from the end so that, if an entity's Destroy takes it out of its
            // list, the lower indices still point at entities not yet destroyed. The lists
            // themselves are used without null checks, so Destroy expects Initialize to have
            // created them.
            for (int i = SpawnLocations.Count - 1; i > -1; i--)
            {
                SpawnLocations[i].Destroy();
            }


            for (int i = EnemyInstances.Count - 1; i > -1; i--)
            {
                EnemyInstances[i].Destroy();
            }


            for (int i = DestructibleObjectInstances.Count - 1; i > -1; i--)
            {
                DestructibleObjectInstances[i].Destroy();
            }


            for (int i = BulletInstances.Count - 1; i > -1; i--)
            {
                BulletInstances[i].Destroy();
            }


            for (int i = ZoneInstances.Count - 1; i > -1; i--)
            {
                ZoneInstances[i].Destroy();
            }


            // The gate, player and score manager are checked for null before being destroyed.
            if (ExitGate != null)
            {
                ExitGate.Destroy();
            }
            if (PlayerInstance != null)
            {
                PlayerInstance.Destroy();
            }
            if (ScoreManager != null)
            {
                ScoreManager.Destroy();
            }


            for (int i = DecorInstances.Count - 1; i > -1; i--)
            {
                DecorInstances[i].Destroy();
            }


            base.Destroy();

            // CustomDestroy runs after base.Destroy, so it sees the screen after the base
            // teardown.
            CustomDestroy();

        }

        /// <summary>
        /// Hook that runs from Initialize before base.Initialize and before anything is added to
        /// the managers. It resets DangerZoneDamage to 20 on every Initialize call.
        /// </summary>
        public virtual void PostInitialize()
        {
            DangerZoneDamage = 20;

        }

        /// <summary>
        /// Places the gate, player and score manager on mLayer. An override that replaces this
        /// method must still add them itself, since Initialize only constructs them and this is the
        /// one place in this class they are put on the layer.
        /// </summary>
        public virtual void AddToManagersBottomUp()
        {
            ExitGate.AddToManagers(mLayer);
            mPlayerInstance.AddToManagers(mLayer);
            mScoreManager.AddToManagers(mLayer);
        }

        /// <summary>
        /// Forwards the conversion to every entity the screen holds, and also to WaveManager and
        /// RoomWaves. Those two are reached through their properties without null checks, so both
        /// must be assigned before this is called.
        /// </summary>
        public virtual void ConvertToManuallyUpdated()
        {
            for (int i = 0; i < SpawnLocations.Count; i++)
            {
                SpawnLocations[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < EnemyInstances.Count; i++)
            {
                EnemyInstances[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < DestructibleObjectInstances.Count; i++)
            {
                DestructibleObjectInstances[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < BulletInstances.Count; i++)
            {
                BulletInstances[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < ZoneInstances.Count; i++)
            {
                ZoneInstances[i].ConvertToManuallyUpdated();
            }
            ExitGate.ConvertToManuallyUpdated();
            PlayerInstance.ConvertToManuallyUpdated();
            ScoreManager.ConvertToManuallyUpdated();
            for (int i = 0; i < DecorInstances.Count; i++)
            {
                DecorInstances[i].ConvertToManuallyUpdated();
            }
            WaveManager.ConvertToManuallyUpdated();
            RoomWaves.ConvertToManuallyUpdated();
        }

        /// <summary>
        /// Static, so it can be called with a content manager name before any screen instance
        /// exists; Initialize also calls it first. CustomLoadStaticContent runs after the built-in
        /// types have loaded.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            // The types are named in full because ExitGate, ScoreManager and WaveManager are also
            // member names in this class, and the short names would refer to those members.
            IxnoVik.Entities.Decor.ExitGate.LoadStaticContent(contentManagerName);
            IxnoVik.Entities.Player.LoadStaticContent(contentManagerName);
            IxnoVik.Entities.ScoreManager.LoadStaticContent(contentManagerName);
            IxnoVik.Entities.WaveManagement.WaveManager.LoadStaticContent(contentManagerName);
            IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves.LoadStaticContent(contentManagerName);
            CustomLoadStaticContent(contentManagerName);
        }

        private object GetMember(string memberName)
        {
            return null;
        }
    }
}
