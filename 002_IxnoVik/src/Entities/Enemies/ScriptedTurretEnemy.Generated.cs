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
    public partial class ScriptedTurretEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        #region Enums
        #endregion
        
        #region Fields
        /// <summary>
        /// Shapes loaded once per content manager and shared by every turret. Each instance
        /// collides with its own clone, not with this collection.
        /// </summary>
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// Loot placement and motion, captured from a fresh NoLoot in InitializeEntity. They are
        /// written back on every add to managers, so a reused turret's loot starts from the same
        /// relative state each time.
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
        /// Guards unload registration so the callback is added to a content manager at most once.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
        
        public string Type;
        #endregion
        
        #region Properties
        /// <summary>
        /// Forwards to BaseEnemy's static, so a value set from any enemy type is the value every
        /// enemy type reads.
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
        
        public ScriptedTurretEnemy (string contentManagerName) : 
                this(contentManagerName, true)
        {
        }
        
        public ScriptedTurretEnemy (string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        
        protected override void InitializeEntity (bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            // CollisionFile is null until LoadStaticContent runs, so the load must come first. The
            // clone gives each turret shapes of its own to attach and move.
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
            // Runs after the child objects exist, so base initialization can reach mLoot and
            // mCollision.
            base.InitializeEntity(addToManagers);
        }//BaseEntity.AddToManagers is also important
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // Runs on every add, including when a pooled turret is reused, so CustomInitialize
            // must reset all per-run state.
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
            // A pooled turret goes back to its factory so it can be handed out again.
            if (Used)
            {
                IxnoVik.Factories.ScriptedTurretEnemyFactory.MakeUnused(this, false);
            }
            if (Loot != null)
            {
                Loot.Destroy();
            }
            if (Collision != null)
            {
                // clearThis false keeps the shapes in the collection after they leave the
                // managers, so a reused turret can add them again in AddToManagersBottomUp.
                Collision.RemoveFromManagers(clearThis:false);
            }
            CustomDestroy();
        }
        public override void PostInitialize ()
        {
            // Turret tuning: a fixed, non-ghost, non-movable enemy worth 150 points.
            base.PostInitialize();
            base.X = 0;
            base.Y = 0;
            model_name = "Turret";
            Life = 10;
            HitRecoveryTime = 0.5f;
            FirePower = 5;
            Weight = 1f;
            DodgeDistance = 2f;
            ScorePoints = 150;
            FloatLife = 50;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = false;
            ArcadeWeight = 2;
        }
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Position and rotation are saved and zeroed so the attachments below take their
            // offsets as if the turret sat unrotated at the origin. Without this, loot and shapes
            // would be shifted by wherever the turret stood. Everything is restored at the end.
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
            // A reused instance keeps its attachment from the first add, so loot is attached only
            // once.
            if (mLoot.Parent == null)
            {
                mLoot.AttachTo(this, true);
            }
            mCollision.AddToManagers(layerToAddTo);
            // Only shapes not yet attached are parented. true keeps their file positions as
            // offsets from the turret.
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
            // The whole attachment tree is brought up to date first, because after conversion it
            // is no longer updated automatically.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
        }
        public static void LoadStaticContent (string contentManagerName)
        {
            // Set on every call, even when content is already loaded, so the shared name follows
            // the latest caller.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // Raised before loading so a repeat call skips everything. Only
                // UnloadStaticContent clears it.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No unload callback is registered for the global content manager.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ScriptedTurretEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // True only when this call is the one that actually loads the file into the
                // manager.
                bool registerUnload = false;
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/scriptedturretenemy/collisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/scriptedturretenemy/collisionfile.shcx", ContentManagerName);
                IxnoVik.Entities.Loots.NoLoot.LoadStaticContent(contentManagerName);
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ScriptedTurretEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent ()
        {
            // Clearing both flags lets the next LoadStaticContent reload the file and register a
            // fresh callback.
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
            // Lookup by name; any unknown name returns null.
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
