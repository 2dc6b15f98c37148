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
using IxnoVik.Screens;

namespace IxnoVik.Entities.Enemies
{
    /// <summary>
    /// One of the ice boss's clones. The boss gives each clone its model and places it on the
    /// circle it spins around itself; a clone grows in when it is created, is Ready once full size,
    /// can shoot in front of it, and when it is shot down (only while CanBeTouch) it switches
    /// itself off and tells the boss, which brings all clones back after seven losses.
    /// </summary>
    public class IceBossFakeEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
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
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Growth per second while the clone appears, from scale 0 to full size.
        /// </summary>
        const float GROW_SPEED = 2f;
        const float SHOOT_Z = 0.5f;

        public IceBossEnemy Boss;
        public int Id;
        /// <summary>
        /// Angles (in radians) of the clone on the boss's circle, one per axis; the boss writes and
        /// reads them directly.
        /// </summary>
        public Vector2 PositionOnCircle;
        public bool CanBeTouch;
        public bool Desactivation;
        public bool CanUpdateScale;

        bool _ready;
        float _scale;
        float _spawn_life;
        #endregion

        #region Properties
        public static new string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }

        public int Index { get; set; }
        public bool Used { get; set; }
        #endregion

        #region Initialize
        public IceBossFakeEnemy(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public IceBossFakeEnemy(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            mCollision = CollisionFile.Clone();
            mLoot = new IxnoVik.Entities.Loots.NoLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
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
            CustomActivity();
        }

        public override void Destroy()
        {
            base.Destroy();
            if (Used)
            {
                IxnoVik.Factories.IceBossFakeEnemyFactory.MakeUnused(this, false);
            }
            if (Loot != null)
            {
                Loot.Destroy();
            }
            if (Collision != null)
            {
                Collision.RemoveFromManagers(false);
            }
            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            X = 0;
            Y = 0;
            model_name = "";
            Life = 15;
            HitRecoveryTime = 0.5f;
            FirePower = 5;
            Weight = 100f;
            DodgeDistance = 0f;
            ScorePoints = 5;
            FloatLife = 15f;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = false;
            ArcadeWeight = 0;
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("IceBossFakeEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool collisionFileExisted = FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/icebossfakeenemy/collisionfile.shcx", ContentManagerName);
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/icebossfakeenemy/collisionfile.shcx", ContentManagerName);
                IxnoVik.Entities.Loots.NoLoot.LoadStaticContent(contentManagerName);
                if (!collisionFileExisted && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("IceBossFakeEnemyStaticUnload", UnloadStaticContent);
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
            PositionOnCircle = Vector2.Zero;
            CanBeTouch = false;
            Desactivation = true;
            CanUpdateScale = false;
            _ready = false;
            _scale = 0f;
            _spawn_life = FloatLife;
            IsGhost = true;
        }

        private void CustomActivity()
        {
        }

        private void CustomDestroy()
        {
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        /// <summary>
        /// Full size, switched on and able to shoot.
        /// </summary>
        public bool Ready
        {
            get { return _ready; }
        }

        /// <summary>
        /// Grows the clone while CanUpdateScale is set. Returns true for a switched-on clone that has
        /// reached full size.
        /// </summary>
        public bool UpdateScale()
        {
            if (CanUpdateScale)
            {
                _scale += GROW_SPEED * TimeManager.SecondDifference;
                if (_scale >= 1f)
                {
                    _scale = 1f;
                    CanUpdateScale = false;
                }
                SetScale(_scale);
            }
            return !Desactivation && _scale >= 1f;
        }

        public void SetScale(float scale)
        {
            _scale = scale;
            if (Model != null)
            {
                Model.SetScale(new Vector3(scale));
            }
        }

        /// <summary>
        /// Brings the clone back: switched on, full life, shown.
        /// </summary>
        public void Restore()
        {
            Desactivation = false;
            _ready = true;
            FloatLife = _spawn_life;
            if (Model != null)
            {
                Model.Visible = true;
            }
        }

        /// <summary>
        /// Switches the clone off without hiding it, e.g. while the boss pulls its clones back in.
        /// </summary>
        public void ForceDesactive()
        {
            Desactivation = true;
            _ready = false;
        }

        /// <summary>
        /// Back to the state of a clone not yet created: off, and at scale 0.
        /// </summary>
        public void Clear()
        {
            ForceDesactive();
            CanUpdateScale = false;
            CanBeTouch = false;
            SetScale(0f);
            ActivateCollision(false);
        }

        /// <summary>
        /// A clone without collision is a ghost that nothing hits.
        /// </summary>
        public void ActivateCollision(bool active)
        {
            IsGhost = !active;
        }

        /// <summary>
        /// Fires one bullet at speed from the clone toward the boss's target.
        /// </summary>
        public void ShootFront(float speed)
        {
            Vector3 direction = Boss.AI.Target.Position - Position;
            direction.Z = 0f;
            if (direction.LengthSquared() == 0f)
            {
                return;
            }
            direction.Normalize();
            SingleEnemyBullet bullet = SingleEnemyBulletFactory.CreateNew();
            bullet.Shoot(new Vector3(X + direction.X, Y + direction.Y, SHOOT_Z), direction * speed);
        }

        public override bool HitByPlayerCollision(float life_lost)
        {
            return false;
        }

        public override bool HitByPlayer(float life_lost)
        {
            return Hit(life_lost);
        }

        /// <summary>
        /// Only a switched-on clone the boss lets be touched takes damage; at zero life it bursts,
        /// switches off and is counted by the boss.
        /// </summary>
        public override bool Hit(float life_lost)
        {
            if (!CanBeTouch || Desactivation)
            {
                return false;
            }
            FloatLife -= life_lost;
            if (Model != null)
            {
                Model.CurrentSPGModel.Hit();
            }
            if (FloatLife > 0)
            {
                return false;
            }
            ForceDesactive();
            ActivateCollision(false);
            _explosion = RenderManager.Instance.GetParticleInstance(RenderManager.ParticleType.Explosion);
            if (_explosion != null)
            {
                _explosion.Play(Position + new Vector3(0, 0, 0.5f));
            }
            SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
            SP_Game.AudioManager.Play3DSound("Explosion");
            if (Model != null)
            {
                Model.Visible = false;
            }
            Boss.SetCloneDead();
            return true;
        }
        #endregion
    }
}
