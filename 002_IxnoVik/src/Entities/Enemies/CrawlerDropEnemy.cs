/*
 * Defines a pooled hazard that sits still on the floor. It has collision shapes cloned from a
 * shared file and a NoLoot child, and no AI. PostInitialize makes it a ghost that cannot move and
 * is worth no points. Each time it is added to the managers, CustomInitialize starts a LIFE_TIME
 * countdown. On every active frame, Activity subtracts the frame time, and at zero the drop
 * destroys itself, which returns it to CrawlerDropEnemyFactory. Static content is loaded once per
 * content manager, and an unload callback clears it again.
 */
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
    /// One drop of a crawler's trail. It does nothing but hurt the player who touches it; bullets
    /// pass over it, and it dries out and disappears LIFE_TIME seconds after being dropped.
    /// </summary>
    public class CrawlerDropEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        #region Fields
        /// <summary>
        /// Shapes shared by the type; each drop works on its own Clone, made in InitializeEntity.
        /// </summary>
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// Starting transform of a fresh NoLoot child, captured in InitializeEntity and written
        /// back in AddToManagersBottomUp. Being static, every construction overwrites these values.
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
        /// Lock and flags for load-once static content: the unload callback is registered at most
        /// once, and loading is skipped until UnloadStaticContent clears both flags.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Seconds a drop stays on the floor.
        /// </summary>
        const float LIFE_TIME = 2f;
        /// <summary>
        /// Seconds left before the drop destroys itself. CustomInitialize refills it to LIFE_TIME
        /// on every AddToManagers, so a reused drop starts a full countdown.
        /// </summary>
        float _life_timer;
        #endregion

        #region Properties
        /// <summary>
        /// Forwards to BaseEnemy's static name, so setting it here changes the name BaseEnemy
        /// holds.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }

        /// <summary>
        /// Pool slot and in-use flag for the factory; Destroy reads Used to decide whether to
        /// return the drop.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }
        #endregion

        #region Initialize
        public CrawlerDropEnemy(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public CrawlerDropEnemy(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // Must come before the Clone below, because CollisionFile is null until it is loaded.
            LoadStaticContent(ContentManagerName);
            mCollision = CollisionFile.Clone();
            // NoLoot keeps the loot handling shared with other enemies working, while this type
            // stays without a reward.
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
            // The base call comes last, after the loot exists and its reset values are recorded.
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // CustomInitialize runs after the base add, and it is what restarts the life timer.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }

        public override void Activity()
        {
            // Order per frame: base, loot, then the countdown in CustomActivity.
            base.Activity();
            Loot.Activity();
            CustomActivity();
        }

        public override void Destroy()
        {
            base.Destroy();
            // A pooled drop goes back to CrawlerDropEnemyFactory before its loot and shapes are
            // torn down.
            if (Used)
            {
                IxnoVik.Factories.CrawlerDropEnemyFactory.MakeUnused(this, false);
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
            // The empty model name and Life 1 fit a floor hazard; Weight 0 and DodgeDistance 0 go
            // with IsMovable false below.
            X = 0;
            Y = 0;
            model_name = "";
            Life = 1;
            HitRecoveryTime = 0.5f;
            FirePower = 5;
            Weight = 0f;
            DodgeDistance = 0f;
            // This type declares no ScorePoints of its own, so this line writes BaseEnemy's member
            // directly and the drop is worth nothing.
            ScorePoints = 0;
            FloatLife = 1f;
            IsElite = false;
            IsKamikaze = false;
            // Ghost, not movable and not elite or kamikaze; ArcadeWeight 0 sets its arcade weight
            // to nothing.
            IsGhost = true;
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
            // Added while the parent is at the origin, with no loot settings to apply, unlike the
            // XP loot types.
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
            // The Parent check keeps a drop that is added again from attaching its loot twice.
            if (mLoot.Parent == null)
            {
                mLoot.AttachTo(this, true);
            }
            mCollision.AddToManagers(layerToAddTo);
            // Attaches only the shapes that are not yet attached, so a reused drop keeps its
            // existing attachments.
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
            // Dependencies are brought up to date before the entity stops updating automatically,
            // so its fixed position includes the latest parent transform.
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
        }

        public static new void LoadStaticContent(string contentManagerName)
        {
            // The name is recorded on every call; the rest runs only on the first load after
            // startup or after an unload.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager never gets this unload callback.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("CrawlerDropEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Checked before loading, so the code can tell whether this call is the one that
                // brought the file into the content manager.
                bool collisionFileExisted = FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/crawlerdropenemy/collisionfile.shcx", ContentManagerName);
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/crawlerdropenemy/collisionfile.shcx", ContentManagerName);
                // The loot child's static content goes into the same content manager.
                IxnoVik.Entities.Loots.NoLoot.LoadStaticContent(contentManagerName);
                // Registration is tried again only when this call first loaded the file, and the
                // flag stops a second registration.
                if (!collisionFileExisted && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("CrawlerDropEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static new void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent load the file and register the
            // callback again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                // The argument is true for any content manager name other than Global.
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        public static new object GetStaticMember(string memberName)
        {
            // Returns the shared collision set for "CollisionFile" and null for any other name.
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
            // Runs from AddToManagers, so every placement, new or reused, starts with the full 2
            // seconds.
            _life_timer = LIFE_TIME;
        }

        private void CustomActivity()
        {
            // While inactive, the timer is frozen rather than counting down.
            if (!IsActive)
            {
                return;
            }
            // Example: at a steady 1/60 s per frame, the 2 seconds run out after about 120 active
            // frames.
            _life_timer -= TimeManager.SecondDifference;
            // The <= test also catches a timer that drops below zero after a long frame.
            if (_life_timer <= 0f)
            {
                // Destroy returns the drop to the pool when Used is set and tears down its loot
                // and shapes.
                Destroy();
            }
        }

        /// <summary>
        /// Empty hooks, called from Destroy and LoadStaticContent.
        /// </summary>
        private void CustomDestroy()
        {
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
        #endregion
    }
}
