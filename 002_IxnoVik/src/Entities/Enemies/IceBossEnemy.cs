using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Splines;
using FlatRedBall.Utilities;
using IxnoVik.Entities;
using IxnoVik.Screens;
using IxnoVik.Factories;
using NorroLor;
using IxnoVik.GlobalDataClasses;
using IxnoVik.GraphicEngine;
using IxnoVik.Entities.AI;
using IxnoVik.Entities.Loots;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Entities.BonusActions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Vector3 = Microsoft.Xna.Framework.Vector3;
#if !DISABLE_FRB_CONTENT_MANAGERS
#endif


namespace IxnoVik.Entities.Enemies
{
    public class IceBossEnemy : BaseEnemy, IDestroyable
    {
        #region Fields
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        const int MAX_EXPLOSION = 5;
        

        const int NB_FAKE_ENEMY = 7;
        const int DEFAULT_DAMAGE = 5;
        const int XP_DAMAGE = 5 * 3;
        const int MAX_XP = 5 * 16;
        const float MAX_RADIUS = 12f;
        const float MIN_RADIUS = 3f;

        const float MAX_AMOUNT_SPEED = 0.5f;
        const float MIN_AMOUNT_SPEED = 0.05f;
        const float STARTING_AMOUNT_SPEED = 2f;
        const float MAX_ROTATION_SPEED = 6f;
        const float MIN_ROTATION_SPEED = 0.2f;
        const float STARTING_ROTATION_SPEED = 1f;
        const float LASER_DURATION = 5f;
        const float LASER_PAUSE_DURATION = 2f;
        const int MAX_LASER = 9;
        const float INTRO_DURATION_MIN = 2f;
        const float INTRO_DURATION_MAX = 3f;

        const float WIND_DURATION = 2.5f;
        const float TIME_TO_RESTORE = 5f;
        const float ROTATION_SPEED_INTRO = 1f;
        const float SHAPE_SPEED = 7f;
        const float SHAPE_RADIUS = 4.5f;
        const float SHAPE_RADIUS_MAX = 8f;
        const float MACHINE_ROTATION_SPEED = 0.005f;
        const float MAX_MACHINE_ROTATION = 5.01f;
        const float MIN_MACHINE_ROTATION = 4.41f;

        const float AIR_THROWER_POWER = 3f;
        const float SHOOTING_ANGLE = 0.35f;
        const float ROTATION_SPEED_CREATE_CLONE = 2f;

        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        static FlatRedBall.Math.Geometry.ShapeCollection LaserCollisionFile;
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile1;
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile2;

        private static float LootXReset;
        private static float LootYReset;
        private static float LootZReset;
        private static float LootXVelocityReset;
        private static float LootYVelocityReset;
        private static float LootZVelocityReset;
        private static float LootRotationXReset;
        private static float LootRotationYReset;
        private static float LootRotationZReset;
        private static float LootRotationXVelocityReset;
        private static float LootRotationYVelocityReset;
        private static float LootRotationZVelocityReset;

        IceBossAI mAI;

        FlatRedBall.Math.Geometry.ShapeCollection mLaserCollision;
        FlatRedBall.Math.Geometry.ShapeCollection Collision1;
        FlatRedBall.Math.Geometry.ShapeCollection Collision2;

        public int NbEnemy;
        public int Phase;

        public bool IsShielded;
        public bool IsInMachine;
        public bool UseTriangle;
        public bool UseSquare;
        public bool UseHexa;
        public Vector3 CenterPosition;
        public float LifeLost;
        public float AllowShootTimer;
        public float SlowZonePower;

        public FlatRedBall.Math.Geometry.ShapeCollection InitialCollision;


        List<IceBossFakeEnemy> _enmy_fake_list;
        List<SPG_LaserBeam> _laser_list;
        SPG_ModelDrawableBatch _boss_machine;
        IceBossAirThrower _air_thrower1;
        IceBossAirThrower _air_thrower2;
        SPG_ParticleHandler _teleport_particles;
        SPG_ParticleHandler _prep_teleport_particles;
        List<SPG_ParticleHandler> _boss_explosion_list;
        private Vector3 _jump_start;
        Vector3 _fake_position;
        Vector3 _random_pos;
        Vector3 _air_thrower1_threshold;
        Vector3 _air_thrower2_threshold;
        Vector3 _explosion_position;
        Vector2 _position_on_circle;

        float _timer;
        float _radius;
        float _radius_amount;
        float _current_radius;
        float _final_radius;
        float _radius_amount_speed;
        float _shoot_timer;
        float _alpha;
        float _machine_amount;
        float _orientation;
        float _angle;
        float _intro_duration;
        float _find_shooter_timer;
        float _rotation_speed;
        float _xp_damage_done;
        float _point_damage_done;
        float _explosion_timer;
        int _nb_clone_dead;
        int _shoot_index;
        int _laser_index;
        int _nb_xp_pop;
        int _explosion_index;
        bool _launch_explosion;
        #endregion

        #region Properties

        public static new string ContentManagerName
        {
            get
            {
                return BaseEnemy.ContentManagerName;
            }
            set
            {
                BaseEnemy.ContentManagerName = value;
            }
        }

        public IceBossAI AI
        {
            get { return mAI; }
        }

        public FlatRedBall.Math.Geometry.ShapeCollection LaserCollision
        {
            get { return mLaserCollision; }
        }
        #endregion

        #region Methods

        public IceBossEnemy(string contentManagerName)
            :
            this(contentManagerName, true)
        {
        }

        public IceBossEnemy(string contentManagerName, bool addToManagers)
            :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;

        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

            mCollision = CollisionFile.Clone();
            mLaserCollision = LaserCollisionFile.Clone();
            Collision1 = CollisionFile1.Clone();
            Collision2 = CollisionFile2.Clone();

            mLoot = new NoLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";

            mAI = new IceBossAI(ContentManagerName, false);
            mAI.Name = "mAI";

            LootXReset = Loot.X;
            LootYReset = Loot.Y;
            LootZReset = Loot.Z;
            LootXVelocityReset = Loot.XVelocity;
            LootYVelocityReset = Loot.YVelocity;
            LootZVelocityReset = Loot.ZVelocity;
            LootRotationXReset = Loot.RotationX;
            LootRotationYReset = Loot.RotationY;
            LootRotationZReset = Loot.RotationZ;
            LootRotationXVelocityReset = Loot.RotationXVelocity;
            LootRotationYVelocityReset = Loot.RotationYVelocity;
            LootRotationZVelocityReset = Loot.RotationZVelocity;

            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);

            CustomInitialize();
        }

        public override void Activity()
        {
            base.Activity();

            Loot.Activity();
            AI.Activity();

            CustomActivity();
        }

        public override void Destroy()
        {
            base.Destroy();

            if (Loot != null)
            {
                Loot.Destroy();
            }

            if (Collision != null)
            {
                (InitialCollision ?? Collision).RemoveFromManagers(ContentManagerName != "Global");
            }
            if (AI != null)
            {
                AI.Destroy();
            }

            if (LaserCollision != null)
            {
                LaserCollision.RemoveFromManagers(ContentManagerName != "Global");
            }
            if (Collision1 != null)
            {
                Collision1.RemoveFromManagers(ContentManagerName != "Global");
            }
            if (Collision2 != null)
            {
                Collision2.RemoveFromManagers(ContentManagerName != "Global");
            }
            CustomDestroy();

        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            X = 0f;
            Y = 0f;
            model_name = "Boss_Ice";
            Life = 10;
            HitRecoveryTime = 0.5f;
            FirePower = 5;
            Weight = 10000f;
            DodgeDistance = 2f;
            ScorePoints = 5;


            FloatLife = 4500f;  // life
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = true;
            ArcadeWeight = 2;
        }

        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float originalX = RotationX;
            float originalY = RotationY;
            float originalZ = RotationZ;

            float originalPositionX = X;
            float originalPositionY = Y;
            float originalPositionZ = Z;

            X = 0;
            Y = 0;
            Z = 0;

            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;

            mLoot.AddToManagers(layerToAddTo);
            Loot.X = LootXReset;
            Loot.Y = LootYReset;
            Loot.Z = LootZReset;
            Loot.XVelocity = LootXVelocityReset;
            Loot.YVelocity = LootYVelocityReset;
            Loot.ZVelocity = LootZVelocityReset;
            Loot.RotationX = LootRotationXReset;
            Loot.RotationY = LootRotationYReset;
            Loot.RotationZ = LootRotationZReset;
            Loot.RotationXVelocity = LootRotationXVelocityReset;
            Loot.RotationYVelocity = LootRotationYVelocityReset;
            Loot.RotationZVelocity = LootRotationZVelocityReset;
            if (mLoot.Parent == null)
            {
                mLoot.AttachTo(this, true);
            }


            mCollision.AddToManagers(layerToAddTo);
            mCollision.AttachAllDetachedTo(this, true);

            mAI.AddToManagers(layerToAddTo);
            if (mAI.Parent == null)
            {
                mAI.AttachTo(this, true);
            }

            mLaserCollision.AddToManagers(layerToAddTo);

            Collision1.AddToManagers(layerToAddTo);
            Collision1.AttachAllDetachedTo(this, true);


            Collision2.AddToManagers(layerToAddTo);
            Collision2.AttachAllDetachedTo(this, true);

            X = originalPositionX;
            Y = originalPositionY;
            Z = originalPositionZ;

            RotationX = originalX;
            RotationY = originalY;
            RotationZ = originalZ;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
            AI.ConvertToManuallyUpdated();
        }

        public static void LoadStaticContent(string contentManagerName)
        {

            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("IceBossEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool registerUnload = false;
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/icebossenemy/collisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/icebossenemy/collisionfile.shcx", ContentManagerName);
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/icebossenemy/lasercollisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                LaserCollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/icebossenemy/lasercollisionfile.shcx", ContentManagerName);
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/icebossenemy/collisionfile1.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                CollisionFile1 = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/icebossenemy/collisionfile1.shcx", ContentManagerName);
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/icebossenemy/collisionfile2.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                CollisionFile2 = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/icebossenemy/collisionfile2.shcx", ContentManagerName);

                IxnoVik.Entities.Loots.NoLoot.LoadStaticContent(contentManagerName);
                IxnoVik.Entities.AI.IceBossAI.LoadStaticContent(contentManagerName);
                if (registerUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("IceBossEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }


                CustomLoadStaticContent(contentManagerName);
            }

        }

        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
            if (LaserCollisionFile != null)
            {
                LaserCollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                LaserCollisionFile = null;
            }
            if (CollisionFile1 != null)
            {
                CollisionFile1.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile1 = null;
            }
            if (CollisionFile2 != null)
            {
                CollisionFile2.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile2 = null;
            }
        }

        public static object GetStaticMember(string memberName)
        {
            switch (memberName)
            {
                case "CollisionFile":
                    return CollisionFile;
                case "LaserCollisionFile":
                    return LaserCollisionFile;
                case "CollisionFile1":
                    return CollisionFile1;
                case "CollisionFile2":
                    return CollisionFile2;
            }
            return null;
        }

        object GetMember(string memberName)
        {
            switch (memberName)
            {
            }
            return null;
        }






        public Vector3 MachinePosition { get { return _boss_machine.Position; } }
        public float Radius { get { return _radius; } }

        public override bool IsActive
        {
            get { return currentMode == EnemyMode.Walking && !_exploded; }
        }

        private void CustomInitialize()
        {
            AI.Boss = this;
            AI.BossGM = (IceBossScreen)ScreenManager.CurrentScreen;
            RotationZ = MathHelper.Pi;

            // init fake enemy list
            _enmy_fake_list = new List<IceBossFakeEnemy>(NB_FAKE_ENEMY);
            _radius_amount = 0f;
            _timer = 0f;
            _angle = 0f;
            NbEnemy = 0;
            _nb_clone_dead = 0;


            // lasers
            _laser_list = new List<SPG_LaserBeam>(MAX_LASER);

            for (int i = 0; i < MAX_LASER; i++)
            {
                SPG_LaserBeam laser = new SPG_LaserBeam(Vector3.UnitZ * 0.5f, Vector3.UnitZ * 0.5f, 1f, Color.DarkBlue, Color.BlueViolet);
                laser.SetVisibility(false);
                laser.SetHeight(0.5f + (float)i * 0.01f);

                _laser_list.Add(laser);
                LaserCollision.Polygons[i].Position = new Vector3(100f);

            }
            LaserCollision.Visible = false;
            _laser_index = -1;


            _radius = 6f;
            _final_radius = MAX_RADIUS;
            _current_radius = _radius;
            _radius_amount_speed = STARTING_AMOUNT_SPEED;

            CenterPosition = new Vector3(0f, -2f, 0f);

            Position = new Vector3(_radius, -2f, 0.7f);
            _xp_damage_done = 0f;
            _nb_xp_pop = 0;
            _point_damage_done = 0f;

            SlowZonePower = 1f;
            _alpha = 0f;
            Model.CurrentSPGModel.SetAlpha(_alpha);

            Model.CurrentSPGModel.BlendState = BlendState.NonPremultiplied;

            _teleport_particles = RenderManager.Instance.AddParticlesSystem("IceBossTeleport", Vector3.Zero);
            _teleport_particles.KeepAlive = true;
            _prep_teleport_particles = RenderManager.Instance.AddParticlesSystem("IceBossPrepTeleport", Vector3.Zero);
            _prep_teleport_particles.KeepAlive = true;

            _shoot_timer = 0f;
            _shoot_index = -1;
            _find_shooter_timer = 0f;
            _position_on_circle = Vector2.Zero;

            AI.CanBeTouch = false;
            
            // boss machine 
            
            InitialCollision = Collision;
            Collision = Collision1;
            
            _boss_machine = RenderManager.Instance.AddModel("Enemies/Boss_Ice_Machine", RenderManager.MaterialType.EnnemyLambert, Vector3.Zero, new Vector3(0, 0, MathHelper.Pi), new Vector3(1f), GameplayScreen.EnemiesContent);
            _boss_machine.Position = new Vector3(0f, 10f, 25f);
            _boss_machine.RotationZ = MathHelper.Pi;
            _boss_machine.Visible = false;
            _machine_amount = 0f;
            
            _rotation_speed = 0f;
            _air_thrower1 = new IceBossAirThrower();
            _air_thrower1.Position = new Vector3(100f);
            _air_thrower1.RotationZ = RotationZ + MathHelper.PiOver2;
            _air_thrower1.CustomInitialize();

            _air_thrower2 = new IceBossAirThrower();
            _air_thrower2.Position = new Vector3(100f);
            _air_thrower2.RotationZ = RotationZ + MathHelper.PiOver2;
            _air_thrower2.CustomInitialize();

            _air_thrower1_threshold = new Vector3(3.5f, 2f, 0f);
            _air_thrower2_threshold = new Vector3(3.5f, 2f, 0f);
            IsShielded = false;
            IsInMachine = false;

            UseTriangle = false;
            UseSquare = false;
            UseHexa = false;

            _random_pos = Vector3.Zero;
            _fake_position = Vector3.Zero;

            Collision.Visible = false;
            Collision2.Visible = false;
            _orientation = 0f;
            Phase = 0;
            _intro_duration = INTRO_DURATION_MIN;
            AllowShootTimer = 0f;
            // init fake enemies
            for (int i = 0; i < NB_FAKE_ENEMY; i++)
            {
                IceBossFakeEnemy enemy = IceBossFakeEnemyFactory.CreateNew();
                SPG_ModelDrawableBatch enemy_model = RenderManager.Instance.AddModel("Enemies/Boss_Ice_Fake", RenderManager.MaterialType.EnnemyLambert, Position, Vector3.Zero, new Vector3(1f), GameplayScreen.EnemiesContent);
                enemy.Position = Position;
                enemy.Model = enemy_model;
                enemy.Model.Scale_X = 0f;
                enemy.Model.Scale_Y = 0f;
                enemy.Model.Scale_Z = 0f;
                enemy.Model.Visible = false;
                enemy.Model.CurrentSPGModel.Transparent = true;
                enemy.Boss = this;
                enemy.Id = i;

                _enmy_fake_list.Add(enemy);
            }
            _jump_start = Vector3.Zero;

            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                FloatLife *= 1.5f;
                MaxLife = FloatLife;
            }

            LifeLost = 0.1f * MaxLife;
            InitExplosion();

        }

        public void PrepareTeleport()
        {
            Vector3 temp=AI.WanderZone.GetRandomPositionInThis();
            float y_position = (FlatRedBallServices.Random.Next(2, 7) - 5) * 3f;
            _random_pos.X = temp.X;
            _random_pos.Y = y_position;
        }

        public void PlayTeleport(bool rnd)
        {
            _teleport_particles.Play(rnd ? _random_pos : this.Position);
        }
        public void PlayPrepTeleport()
        {
            _prep_teleport_particles.Play(this.Position);
        }

        public void SetRandomPos()
        {
            Position.X = _random_pos.X;
            Position.Y = _random_pos.Y;
            Position.Z = 0.7f;
            AI.AvoidPositionY = Position.Y;
        }

        public void SetStartPosition()
        {
            Model.Visible = false;
            Position.X = CenterPosition.X + (float)Math.Cos(_timer) * _radius;
            Position.Y = CenterPosition.Y + (float)Math.Sin(_timer) * _radius;
        }
        public void PrepareIntro()
        {
            _intro_duration = MathHelper.Lerp(INTRO_DURATION_MIN, INTRO_DURATION_MAX, (float)FlatRedBallServices.Random.NextDouble());
            _timer = 0.0f;
            Model.Visible = true;

            Position.X = CenterPosition.X + (float)Math.Cos(_timer) * _radius;
            Position.Y = CenterPosition.Y + (float)Math.Sin(_timer) * _radius;
            Position.Z = 0.7f;

            if (Phase>0)
                PlayTeleport(false);
        }


        public bool Intro()
        {
            if (_timer >= _intro_duration)
            {
                _angle = 0f;
                return true;
            }

            Position.X = CenterPosition.X + (float)Math.Cos(_timer) * _radius;
            Position.Y = CenterPosition.Y + (float)Math.Sin(_timer) * _radius;
            Position.Z = 0.7f;
            _timer += ROTATION_SPEED_INTRO * TimeManager.SecondDifference;
            NbEnemy = 0;
            _nb_clone_dead = 0;
            return false;

        }

        public bool Appear()
        {
            _alpha += TimeManager.SecondDifference;
            Model.CurrentSPGModel.SetAlpha(_alpha);

            if (_alpha >= 1f)
            {

                _alpha = 1f;
                Model.CurrentSPGModel.SetAlpha(_alpha);

                Model.CurrentSPGModel.BlendState = BlendState.Opaque;
                AI.CanBeTouch = true;
                Collision = InitialCollision;
                return true;
            }
            return false;
        }

        public bool CreateClone()
        {
            int count_enemy = 0;
            _timer += TimeManager.SecondDifference * ROTATION_SPEED_CREATE_CLONE;
            _angle += TimeManager.SecondDifference * ROTATION_SPEED_CREATE_CLONE;

            if (NbEnemy < NB_FAKE_ENEMY + 1)
            {
                if (_angle >= MathHelper.PiOver4)
                {
                    if (NbEnemy < NB_FAKE_ENEMY)
                    {
                        _angle = 0f;
                        _enmy_fake_list[NbEnemy].Desactivation = false;// activate              
                        _enmy_fake_list[NbEnemy].Model.Visible = true;
                        _enmy_fake_list[NbEnemy].Position = Position;
                        _enmy_fake_list[NbEnemy].CanUpdateScale = true;
                        this._teleport_particles.Play((this.Position - 0.75f * Vector3.UnitZ));
                    }

                    NbEnemy++;
                }

                Position.X = CenterPosition.X + (float)Math.Cos(_timer) * _radius;
                Position.Y = CenterPosition.Y + (float)Math.Sin(_timer) * _radius;
            }

            for (int i = 0; i < NB_FAKE_ENEMY; i++)
            {
                if (_enmy_fake_list[i].UpdateScale())
                {
                    _enmy_fake_list[i].Restore();
                    _enmy_fake_list[i].ActivateCollision(true);
                    count_enemy++;
                }
            }

            if (_enmy_fake_list[0].Ready == true && _enmy_fake_list[1].Ready == true)
            {
                _laser_list[0].SetVisibility(true);
                _laser_list[0].UpdatePositionV3(_enmy_fake_list[0].Position, _enmy_fake_list[1].Position);
                _laser_index = 1;
            }
            if (_enmy_fake_list[1].Ready == true && _enmy_fake_list[2].Ready == true)
            {
                _laser_list[1].SetVisibility(true);
                _laser_list[1].UpdatePositionV3(_enmy_fake_list[1].Position, _enmy_fake_list[2].Position);
                _laser_index = 2;
            }
            if (_enmy_fake_list[2].Ready == true && _enmy_fake_list[3].Ready == true)
            {
                _laser_list[2].SetVisibility(true);
                _laser_list[2].UpdatePositionV3(_enmy_fake_list[2].Position, _enmy_fake_list[3].Position);
                _laser_index = 3;
            }
            if (_enmy_fake_list[3].Ready == true && _enmy_fake_list[4].Ready == true)
            {
                _laser_list[3].SetVisibility(true);
                _laser_list[3].UpdatePositionV3(_enmy_fake_list[3].Position, _enmy_fake_list[4].Position);
                _laser_index = 4;
            }
            if (_enmy_fake_list[4].Ready == true && _enmy_fake_list[5].Ready == true)
            {
                _laser_list[4].SetVisibility(true);
                _laser_list[4].UpdatePositionV3(_enmy_fake_list[4].Position, _enmy_fake_list[5].Position);
                _laser_index = 5;
            }
            if (_enmy_fake_list[5].Ready == true && _enmy_fake_list[6].Ready == true)
            {
                _laser_list[5].SetVisibility(true);
                _laser_list[5].UpdatePositionV3(_enmy_fake_list[6].Position, _enmy_fake_list[5].Position);
                _laser_index = 6;
            }
            if (_enmy_fake_list[6].Ready == true && count_enemy == NB_FAKE_ENEMY)
            {
                _laser_list[6].SetVisibility(true);
                _laser_list[6].UpdatePositionV3(_enmy_fake_list[6].Position, Position);
                _laser_index = 7;

                _laser_list[7].SetVisibility(true);
                _laser_list[7].UpdatePositionV3(Position, _enmy_fake_list[0].Position);
                _laser_index = 8;
            }
            if (_laser_index == 8 && NbEnemy >= NB_FAKE_ENEMY + 1)
            {
                _laser_index = -1;
                return true;
            }

            return false;
        }

        private void CustomActivity()
        {
            if (!IsActive || ScreenManager.CurrentScreen.IsPaused || _drawable_batch == null)
            {
                return;
            }

            if (_launch_explosion)
            {
                LaunchExplosion();
            }

        }

        public void ActivateLastLaser(Vector3 min, Vector3 max)
        {
            _laser_list[8].SetVisibility(true);
            _laser_list[8].UpdatePositionV3(min, max);
            LaserCollision.Polygons[8].Position = new Vector3(0f, max.Y, 0.1f);
        }

        public bool ActivateChase()
        {
            _timer += TimeManager.SecondDifference * _rotation_speed;
            _radius_amount += _radius_amount_speed * TimeManager.SecondDifference;


            _radius = MathHelper.Lerp(_current_radius, _final_radius, _radius_amount);
            for (int i = 0; i < NB_FAKE_ENEMY; i++)
            {
                _enmy_fake_list[i].PositionOnCircle.X = _timer + (i * MathHelper.PiOver4);
                _enmy_fake_list[i].PositionOnCircle.Y = _timer + (i * MathHelper.PiOver4);
                _enmy_fake_list[i].X = CenterPosition.X + (float)Math.Cos(_enmy_fake_list[i].PositionOnCircle.X) * (_radius);
                _enmy_fake_list[i].Y = CenterPosition.Y + (float)Math.Sin(_enmy_fake_list[i].PositionOnCircle.Y) * (_radius);
                _enmy_fake_list[i].Z = 1f;
            }

            _position_on_circle.X = _timer + (MathHelper.Pi + MathHelper.PiOver2 + MathHelper.PiOver4);
            _position_on_circle.Y = _timer + (MathHelper.Pi + MathHelper.PiOver2 + MathHelper.PiOver4);
            Position.X = CenterPosition.X + (float)Math.Cos(_position_on_circle.X) * (_radius);
            Position.Y = CenterPosition.Y + (float)Math.Sin(_position_on_circle.Y) * (_radius);

            for (int i = 0; i < MAX_LASER - 1; i++)
            {
                _laser_list[i].SetVisibility(true);
                if (i == 0)
                {
                    _laser_list[i].UpdatePositionV3(Position, _enmy_fake_list[0].Position);
                }
                else if (i > NB_FAKE_ENEMY - 1)
                {
                    _laser_list[i].UpdatePositionV3(_enmy_fake_list[NB_FAKE_ENEMY - 1].Position, Position);
                }
                else
                {
                    _laser_list[i].UpdatePositionV3(_enmy_fake_list[i - 1].Position, _enmy_fake_list[i].Position);
                }
            }

            return _radius_amount >= 1f;
        }

        public void InitializeTimer()
        {
            _timer = 0f;
            _radius_amount = 0f;
        }

        public void PrepareChase(float rotation_speed, float wanted_radius, float amount_speed)
        {
            _rotation_speed = rotation_speed;
            _current_radius = _radius;
            _final_radius = wanted_radius;
            _radius_amount_speed = amount_speed;
            _radius_amount = 0f;
        }

        public void PrepareRotateChaseCloneDead(float rotation_speed, float amount_speed)
        {
            SP_Game.AudioManager.PlaySound("Boss_05_Robot_Rotate");
            _current_radius = _radius;
            _final_radius = MAX_RADIUS;
            _radius_amount = 0f;
            _radius_amount_speed = amount_speed;
            _rotation_speed = rotation_speed;
            for (int i = 0; i < NB_FAKE_ENEMY; i++)
            {
                _enmy_fake_list[i].CanBeTouch = false;


            }
        }

        public void AllowToTouchClone()
        {
            for (int i = 0; i < NB_FAKE_ENEMY; i++)
            {
                _enmy_fake_list[i].CanBeTouch = true;

            }
        }

        public void SetCloneDead()
        {
            _nb_clone_dead++;

            if (_nb_clone_dead >= 7)
            {
                _nb_clone_dead = 0;
                for (int i = 0; i < NB_FAKE_ENEMY; i++)
                {
                    _enmy_fake_list[i].Restore();
                }

            }
            AI.SwapToHookMode();
        }

        public void RotationChase()
        {
            _timer += TimeManager.SecondDifference * _rotation_speed * this.AI.SlowPower * this.SlowZonePower;
            _radius_amount += TimeManager.SecondDifference * _radius_amount_speed * this.AI.SlowPower * this.SlowZonePower;

            if (_radius_amount <= 1f)
            {
                _radius = MathHelper.Lerp(_current_radius, _final_radius, _radius_amount);
            }

            for (int i = 0; i < NB_FAKE_ENEMY; i++)
            {
                _enmy_fake_list[i].PositionOnCircle.X = _timer + (i * MathHelper.PiOver4);
                _enmy_fake_list[i].PositionOnCircle.Y = _timer + (i * MathHelper.PiOver4);
                _enmy_fake_list[i].X = CenterPosition.X + (float)Math.Cos(_enmy_fake_list[i].PositionOnCircle.X) * (_radius);
                _enmy_fake_list[i].Y = CenterPosition.Y + (float)Math.Sin(_enmy_fake_list[i].PositionOnCircle.Y) * (_radius);
                _enmy_fake_list[i].Z = 0.5f + (0.75f * (((float)Math.Sin(15f * _timer + i) + 1f)));

            }

            _position_on_circle.X = _timer + (MathHelper.Pi + MathHelper.PiOver2 + MathHelper.PiOver4);
            _position_on_circle.Y = _timer + (MathHelper.Pi + MathHelper.PiOver2 + MathHelper.PiOver4);
            Position.X = CenterPosition.X + (float)Math.Cos(_position_on_circle.X) * (_radius);
            Position.Y = CenterPosition.Y + (float)Math.Sin(_position_on_circle.Y) * (_radius);
            Position.Z = 0.5f + (0.75f * (((float)Math.Sin(15f * _timer + NB_FAKE_ENEMY) + 1f)));


            base.RotationZ = SPG_MathUtils.TurnToFace(Position, 
                AI.TargetPosition, base.RotationZ, ROTATION_SPEED_CREATE_CLONE);

            UpdateLaser();
        }

        public void UpdateLaser()
        {
            Vector3 temp = Vector3.Zero;
            float temp_float = 0f;
            float length = 0f;
            for (int i = 0; i < MAX_LASER - 1; i++)
            {
                _laser_list[i].SetVisibility(true);
                temp_float = SPG_MathUtils.TurnToFace(LaserCollision.Polygons[i].Position, CenterPosition, LaserCollision.Polygons[i].RotationZ, 2f);

                if (i == 0)
                {
                    _laser_list[i].UpdatePositionV3(Position, _enmy_fake_list[0].Position);
                    temp = Position - _enmy_fake_list[0].Position;
                }
                else if (i > NB_FAKE_ENEMY - 1)
                {
                    temp = _enmy_fake_list[NB_FAKE_ENEMY - 1].Position - Position;
                    _laser_list[i].UpdatePositionV3(_enmy_fake_list[NB_FAKE_ENEMY - 1].Position, Position);
                }
                else
                {
                    temp = _enmy_fake_list[i - 1].Position - _enmy_fake_list[i].Position;
                    _laser_list[i].UpdatePositionV3(_enmy_fake_list[i - 1].Position, _enmy_fake_list[i].Position);
                }

                length = temp.Length();
                temp.Normalize();

                if (i < NB_FAKE_ENEMY)
                {
                    LaserCollision.Polygons[i].Position = _enmy_fake_list[i].Position + 0.5f * length * temp;
                }
                else
                {
                    LaserCollision.Polygons[i].Position = Position + 0.5f * length * temp;
                }

                LaserCollision.Polygons[i].Position.Z = 0.1f;
                LaserCollision.Polygons[i].RotationZ = temp_float - MathHelper.PiOver2;
            }

        }

        public void TakeAShoot()
        {
            FindAShooter();
          
            if (_shoot_index >= 0)
            {
                this._enmy_fake_list[_shoot_index].ShootFront(8f);

            }
        }

        private int FindAShooter()
        {
            _shoot_index = -1;
            while (true)
            {
                if (_find_shooter_timer >= 1f)
                {
                    _shoot_index = -1;
                    _find_shooter_timer = 0f;
                    return _shoot_index;
                }
                _find_shooter_timer += TimeManager.SecondDifference;
                _shoot_index = FlatRedBallServices.Random.Next(0, NB_FAKE_ENEMY);

                if (!_enmy_fake_list[_shoot_index].Desactivation)
                {
                    return _shoot_index;
                }

            }
        }

        public void SetAlpha(float val)
        {
            _alpha = val;
            Model.CurrentSPGModel.SetAlpha(_alpha);
        }

        public void ShootFront(float speed)
        {
            QuadrupleEnemyBullet  bullet= null;
            Vector3 temp = Vector3.Zero;
            float x = 0f;
            float y = 0f;
            x = (float)Math.Cos(RotationZ - 0.7f);
            y = (float)Math.Sin(RotationZ - 0.7f);

            temp = Position + 3f * new Vector3(x, y, 0f);
            temp.Z = 0.7f;
            bullet = QuadrupleEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(temp, new Vector3(x * speed, y * speed, 0f));
          

            x = (float)Math.Cos(RotationZ - (0.7f / 2f));
            y = (float)Math.Sin(RotationZ - (0.7f / 2f));

            temp = Position + 3f * new Vector3(x, y, 0f);
            temp.Z = 0.7f;
            bullet = QuadrupleEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(temp, new Vector3(x * speed, y * speed, 0f));
          


            x = (float)Math.Cos(RotationZ);
            y = (float)Math.Sin(RotationZ);

            temp = Position + 3f * new Vector3(x, y, 0f);
            temp.Z = 0.7f;
            bullet = QuadrupleEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(temp, new Vector3(x * speed, y * speed, 0f));
           

            x = (float)Math.Cos(RotationZ + (0.7f / 2f));
            y = (float)Math.Sin(RotationZ + (0.7f / 2f));

            temp = Position + 3f * new Vector3(x, y, 0f);
            temp.Z = 0.7f;
            bullet = QuadrupleEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(temp, new Vector3(x * speed, y * speed, 0f));


            x = (float)Math.Cos(RotationZ + 0.7f);
            y = (float)Math.Sin(RotationZ + 0.7f);

            temp = Position + 3f * new Vector3(x, y, 0f);
            temp.Z = 0.7f;
            bullet = QuadrupleEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(temp, new Vector3(x * speed, y * speed, 0f));

            SP_Game.AudioManager.EmitterPosition = new Vector3(this.X, 0f, this.Y);
            SP_Game.AudioManager.Play3DSound("Boss_Generic_Shot_01");

        }

        public void ShootFrontEmp(float speed)
        {

            EMPEnemyBullet bullet = null;
            Vector3 temp = Vector3.Zero;
            float x = 0f;
            float y = 0f;
            x = (float)Math.Cos(RotationZ - 0.7f);
            y = (float)Math.Sin(RotationZ - 0.7f);

            temp = Position + 3f * new Vector3(x, y, 0f);
            temp.Z = 0.7f;
            bullet = EMPEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(temp, new Vector3(x * speed, y * speed, 0f));


            x = (float)Math.Cos(RotationZ - (0.7f / 2f));
            y = (float)Math.Sin(RotationZ - (0.7f / 2f));

            temp = Position + 3f * new Vector3(x, y, 0f);
            temp.Z = 0.7f;
            bullet = EMPEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(temp, new Vector3(x * speed, y * speed, 0f));

            x = (float)Math.Cos(RotationZ);
            y = (float)Math.Sin(RotationZ);

            temp = Position + 3f * new Vector3(x, y, 0f);
            temp.Z = 0.7f;
            bullet = EMPEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(temp, new Vector3(x * speed, y * speed, 0f));


            x = (float)Math.Cos(RotationZ + (0.7f / 2f));
            y = (float)Math.Sin(RotationZ + (0.7f / 2f));

            temp = Position + 3f * new Vector3(x, y, 0f);
            temp.Z = 0.7f;
            bullet = EMPEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(temp, new Vector3(x * speed, y * speed, 0f));


            x = (float)Math.Cos(RotationZ + 0.7f);
            y = (float)Math.Sin(RotationZ + 0.7f);

            temp = Position + 3f * new Vector3(x, y, 0f);
            temp.Z = 0.7f;
            bullet = EMPEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(temp, new Vector3(x * speed, y * speed, 0f));

            SP_Game.AudioManager.EmitterPosition = new Vector3(this.X, 0f, this.Y);
            SP_Game.AudioManager.Play3DSound("Boss_Generic_Shot_01");

        }

        public void ShootInAllDirection(int nb_bullet, Vector2 speed)
        {
            QuadrupleEnemyBullet bullet = null;
            float x = 0f;
            float y = 0f;
            for (int i = 0; i < nb_bullet; i++)
            {
                x = (float)Math.Cos((((i / (float)nb_bullet) * MathHelper.TwoPi) + (float)this.RotationZ));
                y = (float)Math.Sin((((i / (float)nb_bullet) * MathHelper.TwoPi) + (float)this.RotationZ));


                bullet = QuadrupleEnemyBulletFactory.CreateNew();
                Vector3 temp = this.Position;
                temp.Z = 0.7f;
                bullet.ShootNoSound(temp, new Vector3((x * speed.X), (y * speed.Y), 0f));
           

            }
            SP_Game.AudioManager.EmitterPosition = new Vector3(this.X, 0f, this.Y);
            SP_Game.AudioManager.Play3DSound("Boss_Generic_Shot_01");
        }

        public void DisableEnemy()
        {
            for (int i = 0; i < NB_FAKE_ENEMY; i++)
            {
                _enmy_fake_list[i].ForceDesactive();
            }
        }
        public void EnableEnemy()
        {
            for (int i = 0; i < NB_FAKE_ENEMY; i++)
            {
                _enmy_fake_list[i].Restore();
            }
        }

        public void PrepareRestore()
        {
            SP_Game.AudioManager.PlaySound("Boss_05_Robot_Reducing");
            for (int i = 0; i < MAX_LASER - 1; i++)
            {
                if (i < NB_FAKE_ENEMY)
                {
                    _enmy_fake_list[i].ForceDesactive();
                    _enmy_fake_list[i].ActivateCollision(false);
                }

                _laser_list[i].SetVisibility(false);
                LaserCollision.Polygons[i].Position = new Vector3(100f);
            }
            AI.CanBeTouch = false;
            _timer = 0f;
        }

        public bool Restore()
        {



            _timer += 1.5f * TimeManager.SecondDifference;
            float x = 0f;
            float y = 0f;
            if (_timer < 1)
            {
                for (int i = 0; i < NB_FAKE_ENEMY; i++)
                {

                    x = MathHelper.Lerp(_enmy_fake_list[i].PositionOnCircle.X, _position_on_circle.Y, _timer);
                    y = MathHelper.Lerp(_enmy_fake_list[i].PositionOnCircle.Y, _position_on_circle.Y, _timer);


                    _enmy_fake_list[i].X = CenterPosition.X + (float)Math.Cos(x) * (_radius);
                    _enmy_fake_list[i].Y = CenterPosition.Y + (float)Math.Sin(y) * (_radius);
                    _enmy_fake_list[i].Z = 1f;
                }
            }

            return _timer >= 1f;
        }

        public void HideEnemy()
        {
            for (int i = 0; i < NB_FAKE_ENEMY; i++)
            {
                _enmy_fake_list[i].Clear();
                _enmy_fake_list[i].Model.Visible = false;
            }
            _radius = 6f; 
            _rotation_speed = MAX_ROTATION_SPEED;
            _timer = 0f;
        }

        public void PrepareToHide()
        {
            _alpha = 1f;
            Model.CurrentSPGModel.SetAlpha(_alpha);


            Model.CurrentSPGModel.BlendState = BlendState.NonPremultiplied;

            Collision = Collision1;
        }



        public bool Hide()
        {
            _alpha -= 0.75f * TimeManager.SecondDifference;
            if (_alpha >= 0f)
            {
                Model.CurrentSPGModel.SetAlpha(_alpha);
            }

            return _alpha <= 0f;
        }

        public void ResetLifeLost(bool lastphase)
        {
            if (lastphase && Phase == 2)
            {
                LifeLost = FloatLife + 10;
            }
            else
            {
                LifeLost = 0.11f * MaxLife;
            }
        }
        public override sealed bool HitByPlayerCollision(float fire_power)
        {
            if (this.AI.CanBeTouch == true)
            {
                (ScreenManager.CurrentScreen as GameplayScreen).ScoreManager.AddScore(this.ScorePoints, ScoreManager.ScoreType.Enemies);

                if (this._drawable_batch != null)
                {
                    this._drawable_batch.CurrentSPGModel.Hit();
                }

                if (this._boss_machine != null && IsShielded)
                {

                    this._boss_machine.CurrentSPGModel.Hit();


                }


                if (this.LifeLost >= fire_power)
                {
                    this.LifeLost -= fire_power;
                    this.FloatLife -= fire_power;
                }
                else
                {
                    this.FloatLife -= this.LifeLost;
                    this.LifeLost = 0f;
                }

                if (this.FloatLife <= 0f)
                {
                    this.AI.SetDead();
                    return true;
                }
            }

            return false;
        }
        public override sealed bool HitByPlayer(float fire_power)
        {
            if (this.AI.CanBeTouch == true)
            {
                _point_damage_done += fire_power;

                while (_point_damage_done >= DEFAULT_DAMAGE)
                {
                    _point_damage_done -= DEFAULT_DAMAGE;
                    (ScreenManager.CurrentScreen as GameplayScreen).ScoreManager.AddScore(this.ScorePoints, ScoreManager.ScoreType.Enemies);
                }
                if (this.AI.CanPopXp == true && this._nb_xp_pop <= MAX_XP)
                {
                    this._xp_damage_done += fire_power;

                    if (this.AI.State != EnnemyState.Chasing)
                    {
                        while (_xp_damage_done >= XP_DAMAGE * 1.5f)
                        {

                            _xp_damage_done -= XP_DAMAGE * 1.5f;
                            this.PopXP();

                        }
                    }
                    else
                    {
                        while (_xp_damage_done >= XP_DAMAGE)
                        {
                            _xp_damage_done -= XP_DAMAGE;
                            this.PopXP();
                        }
                    }
                }

                if (this._drawable_batch != null)
                {
                    this._drawable_batch.CurrentSPGModel.Hit();
                }

                if (this._boss_machine != null && IsShielded)
                {

                    this._boss_machine.CurrentSPGModel.Hit();


                }

                if (this.LifeLost >= fire_power)
                {
                    this.LifeLost -= fire_power;
                    this.FloatLife -= fire_power;
                }
                else
                {
                    this.FloatLife -= this.LifeLost;
                    this.LifeLost = 0f;
                }

                if (this.FloatLife <= 0f)
                {
                    this.AI.SetDead();
                    return true;
                }
            }

            return false;
        }
        public override sealed bool Hit(float fire_power)
        {
            if (this.AI.CanBeTouch == true)
            {
                _point_damage_done += fire_power;

                while (_point_damage_done >= DEFAULT_DAMAGE)
                {
                    _point_damage_done -= DEFAULT_DAMAGE;
                    (ScreenManager.CurrentScreen as GameplayScreen).ScoreManager.AddScore(this.ScorePoints, ScoreManager.ScoreType.Enemies);
                }

                if (this.AI.CanPopXp == true && this._nb_xp_pop <= MAX_XP)
                {
                    this._xp_damage_done += fire_power;

                    if (this.AI.State != EnnemyState.Chasing)
                    {
                        while (_xp_damage_done >= XP_DAMAGE * 1.5f)
                        {

                            _xp_damage_done -= XP_DAMAGE * 1.5f;
                            this.PopXP();

                        }
                    }
                    else
                    {
                        while (_xp_damage_done >= XP_DAMAGE)
                        {

                            _xp_damage_done -= XP_DAMAGE;
                            this.PopXP();

                        }
                    }
                }

                if (this._drawable_batch != null)
                {
                    this._drawable_batch.CurrentSPGModel.Hit();

                }


                if (this._boss_machine != null && IsShielded)
                {

                    this._boss_machine.CurrentSPGModel.Hit();


                }

                if (this.LifeLost >= fire_power)
                {
                    this.LifeLost -= fire_power;
                    this.FloatLife -= fire_power;
                }
                else
                {
                    this.FloatLife -= this.LifeLost;
                    this.LifeLost = 0f;
                }

                if (this.FloatLife <= 0f)
                {
                    this.AI.SetDead();
                    return true;
                }
            }

            return false;
        }


        public override sealed bool HitByPoison(float fire_power)
        {
            if (this.FloatLife <= 0f)
            {
                return false;
            }

            if (this.LifeLost >= fire_power)
            {
                this.LifeLost -= fire_power;
                this.FloatLife -= fire_power;
            }
            else
            {
                this.FloatLife -= this.LifeLost;
                this.LifeLost = 0f;
            }

            if (this.FloatLife <= 0f)
            {
                if (FT_Slowed)
                {
                    if (GenericBonusAction.PONDERATION_SYSTEM)
                    {
                        BA_BBQ.NbFlameKills += Loot.XPReward;
                    }
                    else
                    {
                        BA_BBQ.NbFlameKills += 1;

                    }
                }
                else
                {
                    if (GenericBonusAction.PONDERATION_SYSTEM)
                    {
                        BA_Slow.NbEnemiesDeadByPoison += Loot.XPReward;

                    }
                    else
                    {
                        BA_Slow.NbEnemiesDeadByPoison += 1;

                    }

                }
                this.AI.SetDead();
                
                return true;
            }

            return false;
        }


        public void PopXP()
        {
            ChaseEnemy enemy = ChaseEnemyFactory.CreateNew();       
            enemy.Model.Visible = false;
            enemy.UnloadEnemyModel();
            enemy.CurrentMode = EnemyMode.Loot;
            enemy.Position = Position;
            enemy.RotationZ = 0f;
            enemy.Z = 0.8f;

            enemy.Activity();
            enemy.Loot.Activate();
            enemy.Loot.X = this.X;
            enemy.Loot.Y = this.Y;
            enemy.Loot.Z = 0.8f;
            enemy.ZAcceleration = -30;

            Vector3 up, right;
            Matrix temp = this._drawable_batch.CurrentSPGModel.Transform;
            up = temp.Up;
            up.Normalize();
            right = this._drawable_batch.CurrentSPGModel.Transform.Right;
            right.Normalize();

            enemy.XVelocity = up.X * MathHelper.Lerp(5f, 10f, (float)FlatRedBallServices.Random.NextDouble());
            enemy.YVelocity = up.Y * MathHelper.Lerp(5f, 10f, (float)FlatRedBallServices.Random.NextDouble());
            enemy.ZVelocity = 10f;

            enemy.Loot.Activity();
            _nb_xp_pop++;
        }

        public void Kill()
        {

            if (this._drawable_batch != null)
            {
                (ScreenManager.CurrentScreen as GameplayScreen).ScoreManager.KillEnemy(this.ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, this.Position);
            }
            else
            {
                (ScreenManager.CurrentScreen as GameplayScreen).ScoreManager.KillEnemy(this.ScorePoints, false, this.Position);
            }

            GlobalDatas.Instance.NbEnemiesDestroyed += 1;

            XVelocity = 0f;
            YVelocity = 0f;
            RotationZ = 0f;
            
        }
        public void ActivateCollision(int col_index)
        {
            IsInMachine = false;
            if (col_index == 0)
            {

                Collision = InitialCollision;
                return;
            }
            if (col_index == 1)
            {
                Collision = Collision1;
                return;
            }
            IsInMachine = true;
            Collision = Collision2;
        }

        public void PrepareMachine()
        {
            _timer = 0f;
            _boss_machine.Visible = true;

            _machine_amount = 0f;

            if (_boss_machine != null)
            {
                _boss_machine.Rotation_Z = -MathHelper.Pi;
                _boss_machine.CurrentSPGModel.EnableSlow(false);
            }
        }

        public bool ReleaseMachine(float speed)
        {
            _machine_amount += speed * TimeManager.SecondDifference;
            _boss_machine.Z = MathHelper.Lerp(25f, 1f, _machine_amount);
            if (_machine_amount >= 1f)
            {
                _shoot_timer = 0f;
                _machine_amount = 1f;
                _boss_machine.Z = 1f;
                IsShielded = true;
                return true;
            }
            return false;
        }

        public void PrepareToHideMachine()
        {
            _machine_amount = 0f;
            _timer = 0f;
            for (int i = 0; i < MAX_LASER; i++)
            {
                _laser_list[i].SetVisibility(false);
                LaserCollision.Polygons[i].Position = new Vector3(100f);
            }

            for (int i = 0; i < NB_FAKE_ENEMY; i++)
            {
                _enmy_fake_list[i].Model.Visible = false;
                _enmy_fake_list[i].Model.CurrentSPGModel.SetAlpha(1f);

            }

            _air_thrower1.Position = new Vector3(100f);
            _air_thrower2.Position = new Vector3(100f);
            _timer = 0f;
        }

        public bool HideMachine()
        {
            _timer += TimeManager.SecondDifference;
            if (_timer >= WIND_DURATION)
            {
                _machine_amount += 1f * TimeManager.SecondDifference;
                _boss_machine.Z = MathHelper.Lerp(1f, 25f, _machine_amount);
                Position.Z = MathHelper.Lerp(1.5f, 25f, _machine_amount);
                if (_machine_amount >= 1f)
                {
                    _shoot_timer = 0f;
                    _boss_machine.Position = new Vector3(0f, 10f, 25f);
                    _boss_machine.Visible = false;
                    IsShielded = false;
                    return true;
                }
            }
            return false;
        }

        public void PrepareFakeEnnemyTriangle()
        {
            _fake_position = _boss_machine.Position;
            if (UseTriangle)
            {
                for (int i = 0; i < NB_FAKE_ENEMY - 4; i++)
                {
                    this._enmy_fake_list[i].Model.Visible = false;
                    this._enmy_fake_list[i].SetScale(1f);
                    this._enmy_fake_list[i].PositionOnCircle.X = (i) * ((float)Math.PI * 2f / (NB_FAKE_ENEMY - 4));
                    this._enmy_fake_list[i].PositionOnCircle.Y = (i) * ((float)Math.PI * 2f / (NB_FAKE_ENEMY - 4));
                    this._enmy_fake_list[i].Position.X = this._fake_position.X + (float)(Math.Cos(this._enmy_fake_list[i].PositionOnCircle.X) * SHAPE_RADIUS);
                    this._enmy_fake_list[i].Position.Y = this._fake_position.Y + (float)(Math.Sin(this._enmy_fake_list[i].PositionOnCircle.Y) * SHAPE_RADIUS);
                }
            }
            if (UseSquare)
            {
                for (int i = 0; i < NB_FAKE_ENEMY - 3; i++)
                {
                    this._enmy_fake_list[i].Model.Visible = false;
                    this._enmy_fake_list[i].SetScale(1f);
                    this._enmy_fake_list[i].PositionOnCircle.X = (i) * ((float)Math.PI * 2f / (NB_FAKE_ENEMY - 3));
                    this._enmy_fake_list[i].PositionOnCircle.Y = (i) * ((float)Math.PI * 2f / (NB_FAKE_ENEMY - 3));
                    this._enmy_fake_list[i].Position.X = this._fake_position.X + (float)(Math.Cos(this._enmy_fake_list[i].PositionOnCircle.X) * SHAPE_RADIUS);
                    this._enmy_fake_list[i].Position.Y = this._fake_position.Y + (float)(Math.Sin(this._enmy_fake_list[i].PositionOnCircle.Y) * SHAPE_RADIUS);
                }

            }
            if (UseHexa)
            {
                for (int i = 0; i < NB_FAKE_ENEMY - 1; i++)
                {
                    this._enmy_fake_list[i].Model.Visible = false;
                    this._enmy_fake_list[i].SetScale(1f);
                    this._enmy_fake_list[i].PositionOnCircle.X = (i) * ((float)Math.PI * 2f / (NB_FAKE_ENEMY - 1));
                    this._enmy_fake_list[i].PositionOnCircle.Y = (i) * ((float)Math.PI * 2f / (NB_FAKE_ENEMY - 1));
                    this._enmy_fake_list[i].Position.X = this._fake_position.X + (float)(Math.Cos(this._enmy_fake_list[i].PositionOnCircle.X) * SHAPE_RADIUS);
                    this._enmy_fake_list[i].Position.Y = this._fake_position.Y + (float)(Math.Sin(this._enmy_fake_list[i].PositionOnCircle.Y) * SHAPE_RADIUS);
                }
            }

            _timer = 0f;
        }

        public void UpdateFakeEnnemyTriangle()
        {
            Vector3 temp = Vector3.Zero;
            float length = 0f;
            _timer += TimeManager.SecondDifference;
            _fake_position = _boss_machine.Position;
            float radius = SHAPE_RADIUS;
            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                radius = SHAPE_RADIUS +((float)Math.Sin(_timer*0.6f))* 6.5f;
            }
            else
            {
                 radius = SHAPE_RADIUS + ((float)Math.Sin(_timer * 0.5f)) *SHAPE_RADIUS;
            }
            if (UseTriangle)
            {
                for (int i = 0; i < NB_FAKE_ENEMY - 4; i++)
                {
                    this._enmy_fake_list[i].PositionOnCircle.X = _timer * _rotation_speed + (i) * ((float)Math.PI * 2f / (NB_FAKE_ENEMY - 4));
                    this._enmy_fake_list[i].PositionOnCircle.Y = _timer * _rotation_speed + (i) * ((float)Math.PI * 2f / (NB_FAKE_ENEMY - 4));
                    this._enmy_fake_list[i].Position.X = this._fake_position.X + (float)(Math.Cos(this._enmy_fake_list[i].PositionOnCircle.X) * radius);
                    this._enmy_fake_list[i].Position.Y = this._fake_position.Y + (float)(Math.Sin(this._enmy_fake_list[i].PositionOnCircle.Y) * radius);

                    this._laser_list[i].SetVisibility(true);

                    if (i == 0)
                    {
                        this._laser_list[i].UpdatePositionV3(this._enmy_fake_list[0].Position, this._enmy_fake_list[1].Position);
                        temp = this._enmy_fake_list[1].Position - this._enmy_fake_list[0].Position;

                    }
                    else if (i == 1)
                    {
                        this._laser_list[i].UpdatePositionV3(this._enmy_fake_list[1].Position, this._enmy_fake_list[2].Position);
                        temp = this._enmy_fake_list[2].Position - this._enmy_fake_list[1].Position;
                    }
                    else if (i == 2)
                    {
                        this._laser_list[i].UpdatePositionV3(this._enmy_fake_list[2].Position, this._enmy_fake_list[0].Position);
                        temp = this._enmy_fake_list[0].Position - this._enmy_fake_list[2].Position;
                    }
                    length = temp.Length();

                    temp.Normalize();
                    LaserCollision.Polygons[i].RotationZ = SPG_MathUtils.TurnToFace(LaserCollision.Polygons[i].Position,
            _fake_position, LaserCollision.Polygons[i].RotationZ, 2f) - MathHelper.PiOver2;
                    LaserCollision.Polygons[i].Position = this._enmy_fake_list[i].Position + 0.5f * length * temp;
                    LaserCollision.Polygons[i].Position.Z = 0.1f;

                }
            }
            if (UseSquare)
            {
                for (int i = 0; i < NB_FAKE_ENEMY - 3; i++)
                {
                    this._enmy_fake_list[i].PositionOnCircle.X = 0.5f * (_timer * _rotation_speed) + (i) * ((float)Math.PI * 2f / (NB_FAKE_ENEMY - 3));
                    this._enmy_fake_list[i].PositionOnCircle.Y = 0.5f * (_timer * _rotation_speed) + (i) * ((float)Math.PI * 2f / (NB_FAKE_ENEMY - 3));
                    this._enmy_fake_list[i].Position.X = this._fake_position.X + (float)(Math.Cos(this._enmy_fake_list[i].PositionOnCircle.X) * radius);
                    this._enmy_fake_list[i].Position.Y = this._fake_position.Y + (float)(Math.Sin(this._enmy_fake_list[i].PositionOnCircle.Y) * radius);

                    this._laser_list[i].SetVisibility(true);

                    if (i == 0)
                    {
                        this._laser_list[i].UpdatePositionV3(this._enmy_fake_list[0].Position, this._enmy_fake_list[1].Position);
                        temp = this._enmy_fake_list[1].Position - this._enmy_fake_list[0].Position;

                    }
                    else if (i == 1)
                    {
                        this._laser_list[i].UpdatePositionV3(this._enmy_fake_list[1].Position, this._enmy_fake_list[2].Position);
                        temp = this._enmy_fake_list[2].Position - this._enmy_fake_list[1].Position;
                    }
                    else if (i == 2)
                    {
                        this._laser_list[i].UpdatePositionV3(this._enmy_fake_list[2].Position, this._enmy_fake_list[3].Position);
                        temp = this._enmy_fake_list[3].Position - this._enmy_fake_list[2].Position;
                    }
                    else if (i == 3)
                    {
                        this._laser_list[i].UpdatePositionV3(this._enmy_fake_list[3].Position, this._enmy_fake_list[0].Position);
                        temp = this._enmy_fake_list[0].Position - this._enmy_fake_list[3].Position;
                    }
                    length = temp.Length();
                    temp.Normalize();
                    LaserCollision.Polygons[i].RotationZ = SPG_MathUtils.TurnToFace(LaserCollision.Polygons[i].Position,
            _fake_position, LaserCollision.Polygons[i].RotationZ, 2f) - MathHelper.PiOver2;
                    LaserCollision.Polygons[i].Position = this._enmy_fake_list[i].Position + 0.5f * length * temp;
                    LaserCollision.Polygons[i].Position.Z = 0.1f;

                }
            }
            if (UseHexa)
            {
                for (int i = 0; i < NB_FAKE_ENEMY - 1; i++)
                {
                    this._enmy_fake_list[i].PositionOnCircle.X = 0.5f * (_timer * _rotation_speed) + (i) * ((float)Math.PI * 2f / (NB_FAKE_ENEMY - 1));
                    this._enmy_fake_list[i].PositionOnCircle.Y = 0.5f * (_timer * _rotation_speed) + (i) * ((float)Math.PI * 2f / (NB_FAKE_ENEMY - 1));
                    this._enmy_fake_list[i].Position.X = this._fake_position.X + (float)(Math.Cos(this._enmy_fake_list[i].PositionOnCircle.X) * radius);
                    this._enmy_fake_list[i].Position.Y = this._fake_position.Y + (float)(Math.Sin(this._enmy_fake_list[i].PositionOnCircle.Y) * radius);
                    
                    this._laser_list[i].SetVisibility(true);

                    if (i == 0)
                    {
                        this._laser_list[i].UpdatePositionV3(this._enmy_fake_list[0].Position, this._enmy_fake_list[1].Position);
                        temp = this._enmy_fake_list[1].Position - this._enmy_fake_list[0].Position;

                    }
                    else if (i == 1)
                    {
                        this._laser_list[i].UpdatePositionV3(this._enmy_fake_list[1].Position, this._enmy_fake_list[2].Position);
                        temp = this._enmy_fake_list[2].Position - this._enmy_fake_list[1].Position;
                    }
                    else if (i == 2)
                    {
                        this._laser_list[i].UpdatePositionV3(this._enmy_fake_list[2].Position, this._enmy_fake_list[3].Position);
                        temp = this._enmy_fake_list[3].Position - this._enmy_fake_list[2].Position;
                    }
                    else if (i == 3)
                    {
                        this._laser_list[i].UpdatePositionV3(this._enmy_fake_list[3].Position, this._enmy_fake_list[4].Position);
                        temp = this._enmy_fake_list[4].Position - this._enmy_fake_list[3].Position;
                    }
                    else if (i == 4)
                    {
                        this._laser_list[i].UpdatePositionV3(this._enmy_fake_list[4].Position, this._enmy_fake_list[5].Position);
                        temp = this._enmy_fake_list[5].Position - this._enmy_fake_list[4].Position;
                    }
                    else if (i == 5)
                    {
                        this._laser_list[i].UpdatePositionV3(this._enmy_fake_list[5].Position, this._enmy_fake_list[0].Position);
                        temp = this._enmy_fake_list[0].Position - this._enmy_fake_list[5].Position;
                    }
                    length = temp.Length();

                    temp.Normalize();
                    LaserCollision.Polygons[i].RotationZ = SPG_MathUtils.TurnToFace(LaserCollision.Polygons[i].Position,
            _fake_position, LaserCollision.Polygons[i].RotationZ, 2f) - MathHelper.PiOver2;
                    LaserCollision.Polygons[i].Position = this._enmy_fake_list[i].Position + 0.5f * length * temp;
                    LaserCollision.Polygons[i].Position.Z = 0.1f;

                }
            }
        }


        public void ActiveAirThrower()
        {
            _air_thrower1.CanActive = true;
            _air_thrower2.CanActive = true;
        }

        public void DesactiveAirThrower()
        {
            _air_thrower1.Desactive();
            _air_thrower2.Desactive();
        }

        public void UpdateMachine(float speed, float shoot_time)
        {
            if (_air_thrower1.IsActive == false)
            {
                _orientation = SPG_MathUtils.TurnToFace(Position, AI.TargetPosition, _orientation, MACHINE_ROTATION_SPEED);
                _orientation = MathHelper.Clamp(_orientation, -1.85f, -1.25f);
                RotationZ = _orientation;
                if (_shoot_timer >= shoot_time)
                {
                    _shoot_timer = 0f;
                    int index_shoot = FlatRedBallServices.Random.Next(0, 4);
                    if (index_shoot == 0)
                    {
                        ShootFront(8f);
                        ShootFrontEmp(6f);
                    }
                    else if (index_shoot == 1)
                    {
                        ShootFrontEmp(6f);
                        ShootFront(4f);
                    }
                    else if (index_shoot == 2)
                    {
                        ShootFront(5f);
                        ShootFrontEmp(6f);
                    }
                    else if (index_shoot == 3)
                    {
                        ShootFront(4f);
                        ShootFrontEmp(8f);
                    }
                }
                else
                {
                    _shoot_timer += TimeManager.SecondDifference;
                }
            }


            _boss_machine.X = MathHelper.Lerp(_boss_machine.X, AI.TargetPosition.X, speed * TimeManager.SecondDifference * AI.SlowPower * this.SlowZonePower);
            Position = (_boss_machine.Position - _boss_machine.RotationMatrix.Up * 0.6f) + Vector3.UnitZ * 0.5f;

            UpdateFakeEnnemyTriangle();
            _boss_machine.Rotation_Z = RotationZ - MathHelper.PiOver2;
            _air_thrower1.RotationZ = RotationZ;
            _air_thrower2.RotationZ = RotationZ;
            _air_thrower1_threshold.X = MathHelper.Lerp(2.85f, 4f, (RotationZ - MIN_MACHINE_ROTATION) / (MAX_MACHINE_ROTATION - MIN_MACHINE_ROTATION));
            _air_thrower1_threshold.Y = MathHelper.Lerp(2.85f, 0.85f, (RotationZ - MIN_MACHINE_ROTATION) / (MAX_MACHINE_ROTATION - MIN_MACHINE_ROTATION));

            _air_thrower2_threshold.X = MathHelper.Lerp(4f, 2.85f, (RotationZ - MIN_MACHINE_ROTATION) / (MAX_MACHINE_ROTATION - MIN_MACHINE_ROTATION));
            _air_thrower2_threshold.Y = MathHelper.Lerp(0.85f, 2.85f, (RotationZ - MIN_MACHINE_ROTATION) / (MAX_MACHINE_ROTATION - MIN_MACHINE_ROTATION));

            _air_thrower1.Position = _boss_machine.Position - _air_thrower1_threshold.X * _boss_machine.RotationMatrix.Right + _air_thrower1_threshold.Y * _boss_machine.RotationMatrix.Up;
            _air_thrower2.Position = _boss_machine.Position + _air_thrower2_threshold.X * _boss_machine.RotationMatrix.Right + _air_thrower2_threshold.Y * _boss_machine.RotationMatrix.Up;

            IceBossScreen one_screen = (IceBossScreen)ScreenManager.CurrentScreen;
            _air_thrower1.CustomActivity(one_screen.PlayerInstance);
            _air_thrower2.CustomActivity(one_screen.PlayerInstance);
            one_screen.BigAirThrowerCollision.Polygons[0].Position = _air_thrower1.Position;
            one_screen.BigAirThrowerCollision.Polygons[0].RotationZ = RotationZ + MathHelper.PiOver2;
            one_screen.BigAirThrowerCollision.Polygons[1].Position = _air_thrower2.Position;
            one_screen.BigAirThrowerCollision.Polygons[1].RotationZ = RotationZ + MathHelper.PiOver2;

            if (_air_thrower1.IsActive && !ImmuneUpgrade.UPGRADE_ON && one_screen.PlayerInstance.IsActive && !one_screen.PlayerInstance.BarrelRolling && one_screen.PlayerInstance.HitCollision.CollideAgainst(one_screen.BigAirThrowerCollision.Polygons[0]))
            {
                one_screen.PlayerInstance.Velocity += _air_thrower1.Direction * AIR_THROWER_POWER;
            }

            if (_air_thrower2.IsActive && !ImmuneUpgrade.UPGRADE_ON && one_screen.PlayerInstance.IsActive && !one_screen.PlayerInstance.BarrelRolling && one_screen.PlayerInstance.HitCollision.CollideAgainst(one_screen.BigAirThrowerCollision.Polygons[1]))
            {
                one_screen.PlayerInstance.Velocity += _air_thrower2.Direction * AIR_THROWER_POWER;
            }



        }


        private void CustomDestroy()
        {
          
            if (this._boss_machine != null)
                RenderManager.Instance.RemoveModel(this._boss_machine);
            if (_teleport_particles != null)
                RenderManager.Instance.RemoveParticle(_teleport_particles);
            if (_prep_teleport_particles != null)
                RenderManager.Instance.RemoveParticle(_prep_teleport_particles);
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
         
        }

        public override sealed void ActivateEMP()
        {
            AI.ActivateEMP();

        }
        public override sealed void EnableEmpOnModel(bool val)
        {
            if (this._drawable_batch != null)
            {
                this._drawable_batch.CurrentSPGModel.EnableEmp(val);
            }
            if (this._boss_machine != null && IsShielded)
            {
                this._boss_machine.CurrentSPGModel.EnableEmp(val);
            }
        }
        public override sealed void ActivateSlow()
        {
            this.AI.ActivateSlow();

            if (this._drawable_batch != null)
            {
                this._drawable_batch.CurrentSPGModel.EnableSlow(true);
            }
        }
        public override void DesactivateSlow()
        {
            if (this._drawable_batch != null)
            {
                this._drawable_batch.CurrentSPGModel.EnableSlow(false);
            }

            if (this._boss_machine != null && IsShielded)
            {
                this._boss_machine.CurrentSPGModel.EnableSlow(false);
            }
        }


        public void DestroyEnemies()
        {
            for (int i = 0; i < MAX_LASER; i++)
            {
                this._laser_list[i].Remove();
            }
            for (int i = 0; i < NB_FAKE_ENEMY; i++)
            {
                this._enmy_fake_list[i].Destroy();
            }

        }



        public override void Explode(bool play_sound)
        {
            IceBossScreen iceboss_screen = (ScreenManager.CurrentScreen as IceBossScreen);
            iceboss_screen.CameraShake = 1f;
            SP_Game.AudioManager.EmitterPosition = new Vector3(this.X, 0f, this.Y);
            SP_Game.AudioManager.Play3DSound("Explosion");
            _explosion = RenderManager.Instance.GetParticleInstance(RenderManager.ParticleType.Explosion);
            if (_explosion != null)
            {
                _explosion.Play(Position + new Vector3(0, 0, 0.5f));
            }
            if (_drawable_batch != null)
            {
                _drawable_batch.Visible = false;
            }
        }

        public void PrepareJump()
        {

            _jump_start = Position;
            _jump_start.Z = base.RotationZ;
            _timer = 0f;
        }

        public bool JumpToMachine()
        {
            _timer += TimeManager.SecondDifference;
            Position.X = MathHelper.Lerp(_jump_start.X, this._boss_machine.Position.X - 0.6f * _boss_machine.RotationMatrix.Up.X, _timer);
            Position.Y = MathHelper.Lerp(_jump_start.Y, this._boss_machine.Position.Y - 0.6f * _boss_machine.RotationMatrix.Up.Y, _timer);
            Position.Z = (float)Math.Sin(MathHelper.Pi * _timer) * 6f;
            if (Position.Z <= this._boss_machine.Position.Z + 0.5f)
            {
                Position.Z = this._boss_machine.Position.Z + 0.5f;
            }
            base.RotationZ = MathHelper.Lerp(_jump_start.Z, -MathHelper.PiOver2, _timer);

            if (_timer >= 1f)
            {
                Position.Z = 1.5f;
                _timer = 0f;
                base.RotationZ = -MathHelper.PiOver2;
                _orientation = base.RotationZ;
                return true;
            }

            return false;

        }

        public void PrepareJumpExplode()
        {
            _jump_start = Position;
            _timer = 0f;
        }

        public bool JumpOutMachine()
        {
            _timer += 0.75f * TimeManager.SecondDifference;
            Position.X = MathHelper.Lerp(_jump_start.X, Renderer.Camera.Position.X, _timer);
            Position.Y = MathHelper.Lerp(_jump_start.Y, Renderer.Camera.Position.Y - 4f, _timer);
            Position.Z = MathHelper.Lerp(_jump_start.Z, Renderer.Camera.Position.Z + 1f, _timer);
            Model.RotationY += 0.25f;
            Model.RotationX -= 0.25f;

            if (_timer >= 0.5f)
            {
                Model.Visible = false;
                _timer = 0f;

                return true;
            }

            return false;
        }

        public virtual void ShakeMachine(Vector3 ref_position, float min, float max)
        {
            if (ScreenManager.CurrentScreen.IsPaused)
            {
                return;
            }

            float x = MathHelper.Lerp(min, max, (float)FlatRedBallServices.Random.NextDouble());
            float y = MathHelper.Lerp(min, max, (float)FlatRedBallServices.Random.NextDouble());

            _boss_machine.Position.X = ref_position.X + x;
            _boss_machine.Position.Y = ref_position.Y + y;
        }

        private float UpdateAngle(float value_1, float value_2)
        {
            float angle = 0f;
            if (value_1 != 0)
            {
                angle = (float)Math.Atan(value_2 / value_1);
            }
            else if (value_2 > 0)
            {
                angle = MathHelper.PiOver2;
            }
            else
            {
                angle = -MathHelper.PiOver2;
            }
            if (value_1 < 0)
            {
                angle += (float)Math.PI;
            }
            return angle;
        }

        public override sealed void KilledByPlayer()
        {
            base.KilledByPlayer();

            if (this._gm == null)
            {
                return;
            }

            if (this._drawable_batch != null)
            {
                _gm.ScoreManager.KillEnemy(this.ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, this.Position);
            }
            else
            {
                _gm.ScoreManager.KillEnemy(this.ScorePoints, false, this.Position);
            }

        }

        void InitExplosion()
        {
            _launch_explosion = false;
            _explosion_timer = 0f;
            _explosion_index = 0;
            _explosion_position = Vector3.Zero;
            _boss_explosion_list = new List<SPG_ParticleHandler>(MAX_EXPLOSION);
            for (int i = 0; i < MAX_EXPLOSION; i++)
            {
                _boss_explosion_list.Add(RenderManager.Instance.AddParticlesSystem("Explosion_Boss", Vector3.Zero));
            }
        }
        public void PlayExplosion()
        {
            (ScreenManager.CurrentScreen as IceBossScreen).CameraShake = 1.5f;
            _launch_explosion = true;
            _explosion_timer = MIN_ROTATION_SPEED;
            _explosion_index = 0;
            _explosion_position = this._boss_machine.Position;
        }

        public void LaunchExplosion()
        {
            _explosion_timer += TimeManager.SecondDifference;
            if (_explosion_timer >= MIN_ROTATION_SPEED)
            {
                _explosion_timer = 0f;
                if (_explosion_index < MAX_EXPLOSION)
                {
                    if (_boss_explosion_list[_explosion_index] != null)
                    {
                        _explosion_position += SPG_MathUtils.Instance.RandomVec3(new Vector3(-0.5f, -0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f));
                        SP_Game.AudioManager.EmitterPosition = new Vector3(this._explosion_position.X, 0f, this._explosion_position.Y);
                        SP_Game.AudioManager.Play3DSound("Explosion");
                        _boss_explosion_list[_explosion_index].Play(_explosion_position);
                    }
                }
                else
                {
                    this._launch_explosion = false;
                    if (_boss_machine != null)
                    {
                        _boss_machine.Visible = false;
                    }
                }
                _explosion_index++;
            }
        }
        #endregion
    }
}
