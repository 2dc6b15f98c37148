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

namespace IxnoVik.Entities.Enemies
{
    /// <summary>
    /// Ice spike thrown by the ice boss (and, with a cube model swapped in, by the quantic boss).
    /// Prepare sends it flying flat across the room; PrepareUp drops it from above onto a point,
    /// where it only becomes dangerous once it reaches the floor. Either way it shatters when its
    /// lifetime is over.
    /// </summary>
    public class Stalactite : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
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
        /// Height at which a falling stalactite hits the floor and shatters.
        /// </summary>
        const float FLOOR_Z = 1f;
        float _life_timer;
        EnnemyPart _part;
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
        public Stalactite(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public Stalactite(string contentManagerName, bool addToManagers) :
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
                IxnoVik.Factories.StalactiteFactory.MakeUnused(this, false);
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
            Life = 10;
            HitRecoveryTime = 0.5f;
            FirePower = 10;
            Weight = 1f;
            DodgeDistance = 0f;
            ScorePoints = 0;
            FloatLife = 10f;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = true;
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("StalactiteStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool collisionFileExisted = FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/stalactite/collisionfile.shcx", ContentManagerName);
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/stalactite/collisionfile.shcx", ContentManagerName);
                IxnoVik.Entities.Loots.NoLoot.LoadStaticContent(contentManagerName);
                if (!collisionFileExisted && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("StalactiteStaticUnload", UnloadStaticContent);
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
            _life_timer = 0f;
            _part = EnnemyPart.Body;
            IsGhost = false;
            if (_drawable_batch == null)
            {
                _drawable_batch = RenderManager.Instance.AddModel("Models/DestructibleObjects/Stalactite", RenderManager.MaterialType.EnnemyLambert,
                    Position, Vector3.Zero, Vector3.One);
            }
        }

        private void CustomActivity()
        {
            if (!IsActive)
            {
                return;
            }
            if (_part == EnnemyPart.Other && IsGhost && Z <= FLOOR_Z)
            {
                // Landed: from now on it hurts like any other enemy, and it shatters right away.
                Z = FLOOR_Z;
                ZVelocity = 0f;
                IsGhost = false;
                Explode(true);
                Killed(true);
                return;
            }
            _life_timer -= TimeManager.SecondDifference;
            if (_life_timer <= 0f)
            {
                Explode(false);
                Killed(true);
            }
        }

        private void CustomDestroy()
        {
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        /// <summary>
        /// Flat throw: the stalactite flies toward target at speed, pointing where it goes, for lifetime
        /// seconds.
        /// </summary>
        public void Prepare(Vector3 target, float speed, float lifetime)
        {
            Vector3 direction = target - Position;
            direction.Z = 0f;
            if (direction.LengthSquared() > 0f)
            {
                direction.Normalize();
            }
            Velocity = direction * speed;
            RotationZ = (float)Math.Atan2(direction.Y, direction.X);
            _life_timer = lifetime;
        }

        /// <summary>
        /// Drop from above onto target: speed is the vertical speed (negative, so it falls). The caller
        /// places it above the target afterwards.
        /// </summary>
        public void PrepareUp(Vector3 target, float speed, float lifetime)
        {
            Velocity = new Vector3(0f, 0f, speed);
            _life_timer = lifetime;
        }

        /// <summary>
        /// Chooses how the stalactite collides: EnnemyPart.Body (0) hurts at once, EnnemyPart.Other (1)
        /// is for a falling one, which stays harmless (a ghost) until it reaches the floor.
        /// </summary>
        public void ActivateCollision(int part)
        {
            ActivateCollision((EnnemyPart)part);
        }

        public void ActivateCollision(EnnemyPart part)
        {
            _part = part;
            IsGhost = part == EnnemyPart.Other;
        }

        public override void Explode(bool play_sound)
        {
            Velocity = Vector3.Zero;
            if (play_sound)
            {
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("Explosion");
            }
            _explosion = RenderManager.Instance.GetParticleInstance(RenderManager.ParticleType.Explosion);
            if (_explosion != null)
            {
                _explosion.Play(Position + new Vector3(0, 0, 0.5f));
            }
            if (_drawable_batch != null)
            {
                _drawable_batch.Visible = false;
            }
            _exploded = true;
        }
        #endregion
    }
}
