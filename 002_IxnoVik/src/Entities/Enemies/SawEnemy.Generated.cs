using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Audio;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Model;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Localization;
using FlatRedBall.Content.Math.Geometry;
using FlatRedBall.Content.ParticleSystems;
using FlatRedBall.Content.Polygon;
using FlatRedBall.Content.AnimationChain;
using FlatRedBall.Content.Math.Splines;
using FlatRedBall.Content.Scene;
using FlatRedBall.Content.Instructions;
using FlatRedBall.Graphics.Texture;
using FlatRedBall.Collision;
using FlatRedBall.Utilities;
using FlatRedBall.Math;
using FlatRedBall.Content;
using Microsoft.Xna.Framework;
using IxnoVik.Factories;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Loots;
using IxnoVik.Entities.Enemies;
using SharedData;
using IxnoVik.Performance;
namespace IxnoVik.Entities.Enemies
{
    public partial class SawEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        #region Fields
        /// <summary>
        /// Collision shapes shared by every saw within one content manager. Instances only ever use
        /// clones of it.
        /// </summary>
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// Loot start values read from a freshly built NoLoot. Each add to managers restores them,
        /// so pooled saws reset their loot the same way every time.
        /// </summary>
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
        /// <summary>
        /// Serialises unload registration so the callback is registered once per load.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
        #endregion
        
        #region Properties
        /// <summary>
        /// Backed by BaseEnemy's static, so every enemy type shares one content manager name.
        /// </summary>
        public static string ContentManagerName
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
        public int Index { get; set; }
        
        public bool Used{ get; set; }
        #endregion
        
        #region Methods
        
        public SawEnemy (string contentManagerName) : 
                this(contentManagerName, true)
        {
        }
        
        public SawEnemy (string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        
        protected override void InitializeEntity (bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            // LoadStaticContent must have run for CollisionFile to be non-null. The clone keeps
            // this saw's shapes separate from every other saw's.
            mCollision = CollisionFile.Clone() as FlatRedBall.Math.Geometry.ShapeCollection;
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
            // Called last so base initialization sees the loot and collision objects already
            // built.
            base.InitializeEntity(addToManagers);
        }//BaseEntity.AddToManagers is also important
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // Runs on each add, including reuse from the pool, which is what resets the scaling
            // state.
            CustomInitialize();
        }
        public override void Activity ()
        {
            base.Activity();
            Loot.Activity();
            CustomActivity();
        }
        
        public override void Destroy ()
        {
            base.Destroy();
            if (Used)
            {
                // Returns a pooled saw to its factory instead of dropping it.
                IxnoVik.Factories.SawEnemyFactory.MakeUnused(this, false);
            }
            if (Loot != null)
            {
                Loot.Destroy();
            }
            if (Collision != null)
            {
                // Shapes leave the managers but stay in the collection, ready to be added again
                // when the saw is reused.
                Collision.RemoveFromManagers(clearThis:false);
            }
            CustomDestroy();
        }
        /// <summary>
        /// Saw tuning: a movable ghost worth 1 point, with no model name.
        /// </summary>
        public override void PostInitialize ()
        {
            base.PostInitialize();
            base.X = 0;
            base.Y = 0;
            model_name = "";
            Life = 10;
            HitRecoveryTime = 0.5f;
            FirePower = 5;
            Weight = 1f;
            DodgeDistance = 2f;
            ScorePoints = 1;
            FloatLife = 5;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = true;
            IsMovable = true;
            ArcadeWeight = 2;
        }
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Saves and zeroes the saw's transform so loot and shapes attach with offsets measured
            // from an unrotated origin. The transform is put back at the end; skipping this would
            // bake the current position into the offsets.
            float storeRotationX = base.RotationX;
            float storeRotationY = base.RotationY;
            float storeRotationZ = base.RotationZ;
            float storeX = base.X;
            float storeY = base.Y;
            float storeZ = base.Z;
            base.X = 0;
            base.Y = 0;
            base.Z = 0;
            base.RotationX = 0;
            base.RotationY = 0;
            base.RotationZ = 0;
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
            // Loot stays attached across reuse, so it is only attached the first time.
            if (mLoot.Parent == null)
            {
                mLoot.AttachTo(this, true);
            }
            mCollision.AddToManagers(layerToAddTo);
            // Parents only detached shapes, keeping their file positions as relative offsets.
            mCollision.AttachAllDetachedTo(this, true);
            base.X = storeX;
            base.Y = storeY;
            base.Z = storeZ;
            base.RotationX = storeRotationX;
            base.RotationY = storeRotationY;
            base.RotationZ = storeRotationZ;
        }
        public override void ConvertToManuallyUpdated ()
        {
            base.ConvertToManuallyUpdated();
            // Dependencies are updated before conversion, since after it positions are not
            // refreshed automatically.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
        }
        public static void LoadStaticContent (string contentManagerName)
        {
            // Overwritten on every call, whether or not content still needs loading.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // Set before the load, so later calls do nothing until UnloadStaticContent resets
                // it.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager gets no unload callback.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SawEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Becomes true only if this call is what loads the file.
                bool registerUnload = false;
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/sawenemy/collisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/sawenemy/collisionfile.shcx", ContentManagerName);
                IxnoVik.Entities.Loots.NoLoot.LoadStaticContent(contentManagerName);
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SawEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent ()
        {
            // Resetting both flags makes the next load read the file again and re-register.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }
        public static object GetStaticMember (string memberName)
        {
            // Unknown names give null.
            switch(memberName)
            {
                case  "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }
        private object GetMember (string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
        #endregion
        #region Utility States
        #endregion
        #region StateMachines
        #endregion
    }
}
