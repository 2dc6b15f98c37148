using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using IxnoVik.Entities.AI;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Loots;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;
using System.Collections.Generic;
using FlatRedBall.Screens;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using NorroLor;

namespace IxnoVik.Entities.Enemies
{
    /// <summary>
    /// The jungle boss: a giant armoured snake driven by JungleBossAI. Its body follows the head's
    /// path and stops bullets (CollisionWithBody); only the head can be hurt, and not while it
    /// dashes in berserk mode or is underground. It dives into the room's pipes and comes out of
    /// another one, shooting once it has risen.
    /// </summary>
    public class JungleBossEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable
    {
        #region Fields
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        static float LootXReset;
        static float LootYReset;
        static float LootZReset;
        static float LootXVelocityReset;
        static float LootYVelocityReset;
        static float LootZVelocityReset;
        static float LootRotationXReset;
        static float LootRotationYReset;
        static float LootRotationZReset;
        static float LootRotationXVelocityReset;
        static float LootRotationYVelocityReset;
        static float LootRotationZVelocityReset;
        JungleBossAI mAI;
        static float AIXReset;
        static float AIYReset;
        static float AIZReset;
        static float AIXVelocityReset;
        static float AIYVelocityReset;
        static float AIZVelocityReset;
        static float AIRotationXReset;
        static float AIRotationYReset;
        static float AIRotationZReset;
        static float AIRotationXVelocityReset;
        static float AIRotationYVelocityReset;
        static float AIRotationZVelocityReset;
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        const int MAX_EXPLOSION = 5;
        const float EXPLOSION_DELAY = 0.2f;
        List<SPG_ParticleHandler> _boss_explosion_list;
        Vector3 _explosion_position;
        float _explosion_timer;
        int _explosion_index;
        bool _launch_explosion;
        const int NB_SEGMENTS = 10;
        const float SEGMENT_SPACING = 1.2f;
        const float SEGMENT_RADIUS = 0.9f;
        /// <summary>
        /// Height below which a diving boss counts as hidden, height of the surface it rises back to,
        /// and how long rising takes.
        /// </summary>
        const float HIDDEN_Z = -2f;
        const float SURFACE_Z = 0.7f;
        const float EMERGE_TIME = 1f;
        const float SHOOT_SPEED = 12f;
        const float DEFAULT_DAMAGE = 5f;

        System.Collections.Generic.List<Vector3> _path = new System.Collections.Generic.List<Vector3>(NB_SEGMENTS + 1);
        SPG_ModelDrawableBatch[] _segments = new SPG_ModelDrawableBatch[NB_SEGMENTS];
        FlatRedBall.Math.Geometry.Circle[] _segment_collisions = new FlatRedBall.Math.Geometry.Circle[NB_SEGMENTS];
        bool _berserk;
        bool _underground;
        float _emerge_timer;
        Vector3 _emerge_point;
        float _xp_damage_done;
        #endregion

        #region Properties
        public static new string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }

        public JungleBossAI AI
        {
            get { return mAI; }
        }
        #endregion

        #region Initialize
        public JungleBossEnemy(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public JungleBossEnemy(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            mCollision = CollisionFile.Clone();
            mLoot = new IxnoVik.Entities.Loots.XPLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
            mAI = new JungleBossAI(ContentManagerName, false);
            mAI.Name = "mAI";
            for (int i = 0; i < NB_SEGMENTS; i++)
            {
                _segment_collisions[i] = new FlatRedBall.Math.Geometry.Circle();
                _segment_collisions[i].Radius = SEGMENT_RADIUS;
                _segment_collisions[i].Visible = false;
            }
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
            AIXReset = mAI.X;
            AIYReset = mAI.Y;
            AIZReset = mAI.Z;
            AIXVelocityReset = mAI.XVelocity;
            AIYVelocityReset = mAI.YVelocity;
            AIZVelocityReset = mAI.ZVelocity;
            AIRotationXReset = mAI.RotationX;
            AIRotationYReset = mAI.RotationY;
            AIRotationZReset = mAI.RotationZ;
            AIRotationXVelocityReset = mAI.RotationXVelocity;
            AIRotationYVelocityReset = mAI.RotationYVelocity;
            AIRotationZVelocityReset = mAI.RotationZVelocity;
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
            mAI.Activity();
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
                Collision.RemoveFromManagers(false);
            }
            if (mAI != null)
            {
                mAI.Destroy();
            }
            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            X = 0;
            Y = 0;
            model_name = "Boss_Jungle";
            Life = 400;
            HitRecoveryTime = 0.5f;
            FirePower = 10;
            Weight = 100f;
            DodgeDistance = 0f;
            ScorePoints = 10;
            FloatLife = 400f;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = false;
            ArcadeWeight = 0;
            mLoot.DropRate = 0f;
            mLoot.XPReward = 0;
        }

        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Children attach while the parent is at the origin, so their reset values become
            // their relative offsets; the parent's transform is put back afterwards.
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            mLoot.AddToManagers(layerToAddTo);
            mLoot.DropRate = 0f;
            mLoot.XPReward = 0;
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
            mAI.X = AIXReset;
            mAI.Y = AIYReset;
            mAI.Z = AIZReset;
            mAI.XVelocity = AIXVelocityReset;
            mAI.YVelocity = AIYVelocityReset;
            mAI.ZVelocity = AIZVelocityReset;
            mAI.RotationX = AIRotationXReset;
            mAI.RotationY = AIRotationYReset;
            mAI.RotationZ = AIRotationZReset;
            mAI.RotationXVelocity = AIRotationXVelocityReset;
            mAI.RotationYVelocity = AIRotationYVelocityReset;
            mAI.RotationZVelocity = AIRotationZVelocityReset;
            if (mAI.Parent == null)
            {
                mAI.AttachTo(this, true);
            }
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
            mAI.ConvertToManuallyUpdated();
        }

        public static new void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("JungleBossEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool collisionFileExisted = FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/junglebossenemy/collisionfile.shcx", ContentManagerName);
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/junglebossenemy/collisionfile.shcx", ContentManagerName);
                IxnoVik.Entities.Loots.XPLoot.LoadStaticContent(contentManagerName);
                JungleBossAI.LoadStaticContent(contentManagerName);
                if (!collisionFileExisted && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("JungleBossEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static new void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        public static new object GetStaticMember(string memberName)
        {
            switch (memberName)
            {
                case "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }
        #endregion

        #region Methods
        private void CustomInitialize()
        {
            MaxLife = FloatLife;
            AI._initial_life = FloatLife;
            _berserk = false;
            _underground = false;
            _emerge_timer = 0f;
            _emerge_point = Position;
            _xp_damage_done = 0f;
            for (int i = 0; i < NB_SEGMENTS; i++)
            {
                string model = i == NB_SEGMENTS - 1 ? "Enemies/Boss_Jungle_Tail" : "Enemies/Boss_Jungle_Body";
                _segments[i] = RenderManager.Instance.AddModel(model, RenderManager.MaterialType.EnnemyLambert,
                    Position, Vector3.Zero, Vector3.One, GameplayScreen.EnemiesContent);
            }
            SetBodyPos(Position);
            InitExplosion();
        }

        private void CustomActivity()
        {
            if (_launch_explosion)
            {
                LaunchExplosion();
            }
            if (!IsActive)
            {
                return;
            }
            UpdateUnderground();
            RefreshBody(TimeManager.SecondDifference);
        }

        private void CustomDestroy()
        {
            for (int i = 0; i < NB_SEGMENTS; i++)
            {
                if (_segments[i] != null)
                {
                    RenderManager.Instance.RemoveModel(_segments[i]);
                    _segments[i] = null;
                }
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        /// <summary>
        /// Scores the boss once its death sequence is over; SetExploded has already hidden it.
        /// </summary>
        public void Kill()
        {
            if (_drawable_batch != null)
                ((GameplayScreen)ScreenManager.CurrentScreen).ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
            else
                ((GameplayScreen)ScreenManager.CurrentScreen).ScoreManager.KillEnemy(ScorePoints, false, Position);
            GlobalDatas.Instance.NbEnemiesDestroyed += 1;
            XVelocity = 0f;
            YVelocity = 0f;
            RotationZ = 0f;
        }

        private void InitExplosion()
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

        /// <summary>
        /// Starts the chain of MAX_EXPLOSION blasts around the boss, one every EXPLOSION_DELAY seconds,
        /// with a strong camera shake.
        /// </summary>
        public void PlayExplosion()
        {
            ((GameplayScreen)ScreenManager.CurrentScreen).CameraShake = 1.5f;
            _launch_explosion = true;
            _explosion_timer = EXPLOSION_DELAY;
            _explosion_index = 0;
            _explosion_position = Position;
        }

        private void LaunchExplosion()
        {
            _explosion_timer += TimeManager.SecondDifference;
            if (_explosion_timer >= EXPLOSION_DELAY)
            {
                _explosion_timer = 0f;
                if (_explosion_index < MAX_EXPLOSION)
                {
                    if (_boss_explosion_list[_explosion_index] != null)
                    {
                        _explosion_position += SPG_MathUtils.Instance.RandomVec3(new Vector3(-0.5f, -0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f));
                        SP_Game.AudioManager.EmitterPosition = new Vector3(_explosion_position.X, 0, _explosion_position.Y);
                        SP_Game.AudioManager.Play3DSound("Explosion");
                        _boss_explosion_list[_explosion_index].Play(_explosion_position);
                    }
                }
                else
                {
                    _launch_explosion = false;
                    if (_drawable_batch != null)
                        _drawable_batch.Visible = false;
                }
                _explosion_index++;
            }
        }

        public bool Berserk
        {
            get { return _berserk; }
        }

        /// <summary>
        /// Sunk far enough into a pipe to be teleported to another one.
        /// </summary>
        public bool IsHidden
        {
            get { return Z <= HIDDEN_Z; }
        }

        /// <summary>
        /// Fully risen out of the pipe it came from.
        /// </summary>
        public bool IsPrepared
        {
            get { return !_underground && _emerge_timer <= 0f; }
        }

        /// <summary>
        /// Risen, and far enough from its pipe for the whole body to be out.
        /// </summary>
        public bool IsOut
        {
            get { return IsPrepared && Vector3.Distance(Position, _emerge_point) > NB_SEGMENTS * SEGMENT_SPACING; }
        }

        /// <summary>
        /// Berserk is the invincible dash: the head glows and cannot be hurt.
        /// </summary>
        public void ActivateBerserk(bool active)
        {
            _berserk = active;
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.EnableSelfIllumeMap(active);
            }
        }

        /// <summary>
        /// Once the boss has sunk out of sight it stays hidden (and cannot be hit) until the AI moves it
        /// again; it then rises out of the pipe it was moved to over EMERGE_TIME seconds, body first
        /// folded into the pipe.
        /// </summary>
        private void UpdateUnderground()
        {
            if (!_underground && IsHidden)
            {
                _underground = true;
                SetVisible(false);
                IsGhost = true;
            }
            else if (_underground && Velocity.X * Velocity.X + Velocity.Y * Velocity.Y > 0f)
            {
                _underground = false;
                _emerge_timer = EMERGE_TIME;
                _emerge_point = Position;
                Z = HIDDEN_Z;
                SetBodyPos(Position);
                SetVisible(true);
                IsGhost = false;
            }
            if (!_underground && _emerge_timer > 0f)
            {
                _emerge_timer -= TimeManager.SecondDifference;
                Z = MathHelper.Lerp(SURFACE_Z, HIDDEN_Z, MathHelper.Clamp(_emerge_timer / EMERGE_TIME, 0f, 1f));
            }
        }

        private void SetVisible(bool visible)
        {
            if (_drawable_batch != null)
            {
                _drawable_batch.Visible = visible;
            }
            for (int i = 0; i < NB_SEGMENTS; i++)
            {
                if (_segments[i] != null)
                {
                    _segments[i].Visible = visible;
                }
            }
        }

        /// <summary>
        /// Folds the whole body onto one point.
        /// </summary>
        public void SetBodyPos(Vector3 position)
        {
            _path.Clear();
            for (int i = 0; i <= NB_SEGMENTS; i++)
            {
                _path.Add(position);
            }
            PlaceSegments();
        }

        /// <summary>
        /// Records the head's path and slides every body part along it.
        /// </summary>
        public void RefreshBody(float delta_time)
        {
            if (Vector3.Distance(Position, _path[0]) >= SEGMENT_SPACING)
            {
                _path.Insert(0, Position);
                _path.RemoveAt(_path.Count - 1);
            }
            PlaceSegments();
        }

        private void PlaceSegments()
        {
            float progress = MathHelper.Clamp(Vector3.Distance(Position, _path[0]) / SEGMENT_SPACING, 0f, 1f);
            for (int i = 0; i < NB_SEGMENTS; i++)
            {
                Vector3 front = _path[i];
                Vector3 back = _path[i + 1];
                Vector3 position = Vector3.Lerp(back, front, progress);
                _segment_collisions[i].X = position.X;
                _segment_collisions[i].Y = position.Y;
                _segment_collisions[i].Z = position.Z;
                if (_segments[i] != null)
                {
                    _segments[i].Position = position;
                    Vector3 heading = front - back;
                    if (heading.LengthSquared() > 0f)
                    {
                        _segments[i].RotationZ = (float)Math.Atan2(heading.Y, heading.X);
                    }
                }
            }
        }

        /// <summary>
        /// True when the circle touches a part of the body behind the head.
        /// </summary>
        public bool CollisionWithBody(FlatRedBall.Math.Geometry.Circle circle)
        {
            if (!IsActive || _underground)
            {
                return false;
            }
            for (int i = 0; i < NB_SEGMENTS; i++)
            {
                if (circle.CollideAgainst(_segment_collisions[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Three bullets spread ahead of the head.
        /// </summary>
        public override void Shoot()
        {
            for (int i = -1; i <= 1; i++)
            {
                float angle = RotationZ + i * 0.25f;
                float vx = (float)Math.Cos(angle);
                float vy = (float)Math.Sin(angle);
                SingleEnemyBullet bullet = SingleEnemyBulletFactory.CreateNew();
                bullet.Shoot(Position + new Vector3(vx, vy, 0.5f), new Vector3(vx * SHOOT_SPEED, vy * SHOOT_SPEED, 0f));
            }
            SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
            SP_Game.AudioManager.Play3DSound("EnemySpawn");
        }

        public override bool HitByPlayerCollision(float life_lost)
        {
            return false;
        }

        public override bool HitByPlayer(float life_lost)
        {
            if (_berserk || _underground || AI.Explode || FloatLife <= 0)
            {
                return false;
            }
            _xp_damage_done += life_lost;
            while (_xp_damage_done >= DEFAULT_DAMAGE)
            {
                _xp_damage_done -= DEFAULT_DAMAGE;
                ((GameplayScreen)ScreenManager.CurrentScreen).ScoreManager.AddScore(ScorePoints, ScoreManager.ScoreType.Enemies);
            }
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.Hit();
            }
            return TakeDamage(life_lost);
        }

        public override bool Hit(float life_lost)
        {
            if (_berserk || _underground || AI.Explode || FloatLife <= 0)
            {
                return false;
            }
            return TakeDamage(life_lost);
        }

        public override bool HitByPoison(float fire_power)
        {
            if (AI.Explode || FloatLife <= 0)
            {
                return false;
            }
            return TakeDamage(fire_power);
        }

        /// <summary>
        /// At zero life the AI's death sequence takes over (camera, explosions, then Kill).
        /// </summary>
        private bool TakeDamage(float damage)
        {
            FloatLife -= damage;
            if (FloatLife <= 0)
            {
                FloatLife = 0;
                AI.Explode = true;
                return true;
            }
            return false;
        }

        public override void ActivateEMP()
        {
            AI.ActivateEMP();
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.EnableEmp(true);
            }
        }

        public override void ActivateSlow()
        {
            AI.ActivateSlow();
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.EnableSlow(true);
            }
        }
        #endregion
    }
}
