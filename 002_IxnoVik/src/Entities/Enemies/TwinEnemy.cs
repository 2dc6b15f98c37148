/*
 * Defines a mobile twin-reactor enemy whose pooled instances each carry an XP loot child and a
 * TwinAI child, share one collision template per content manager, and draw two reactor models
 * beside the hull. InitializeEntity loads the static content, clones the collision shapes and
 * records the children's default transforms in static reset fields, which AddToManagersBottomUp
 * writes back before it attaches the children. InitReactors creates the two reactor models, and
 * each active frame CustomActivity places them one unit either side of the heading. On a player
 * kill, ReleaseReactors turns each reactor still fitted into a KamikazeEnemy from its factory that
 * inherits the ship's heading, target and wander zone. When the ship becomes inactive any other
 * way, or is destroyed, the reactors are only removed.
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
    /// Twin-reactor ship driven by TwinAI. Its two reactors are kamikaze pods held on either side
    /// of the hull; when the ship is shot down the pods break loose and go on as two kamikaze
    /// enemies.
    /// </summary>
    public class TwinEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        #region Fields
        /// <summary>
        /// Shape template shared by every twin. Each instance works on its own Clone.
        /// </summary>
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// Static reset values, overwritten by every InitializeEntity with the defaults of the
        /// children it has just built, and reapplied in AddToManagersBottomUp so reused instances
        /// start their children from the same local offsets.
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
        /// AI child; its Target and WanderZone are handed to released reactors, and its SlowPower
        /// drives Slowed.
        /// </summary>
        TwinAI mAI;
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
        /// <summary>
        /// Guards the unload registration checks in LoadStaticContent.
        /// </summary>
        static object mLockObject = new object();
        /// <summary>
        /// True once the unload method is registered with the current content manager; cleared on
        /// unload.
        /// </summary>
        static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Set before loading, so repeated LoadStaticContent calls skip the loading body until
        /// UnloadStaticContent clears it.
        /// </summary>
        static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Score for killing one of these, per type: the wave planner reads it from the type.
        /// </summary>
        public static new int ScorePoints = 30;

        /// <summary>
        /// Distance of each reactor from the hull's centre, across the ship's heading.
        /// </summary>
        const float REACTOR_OFFSET = 1f;
        /// <summary>
        /// Reactor models, each null while not fitted: before InitReactors, and after
        /// RemoveReactors or ReleaseReactors. Every use checks for null, so a missing reactor is
        /// simply skipped.
        /// </summary>
        NorroLor.SPG_ModelDrawableBatch _left_reactor;
        NorroLor.SPG_ModelDrawableBatch _right_reactor;
        #endregion

        #region Properties
        /// <summary>
        /// Forwards to the static BaseEnemy property, so a value set here is shared with BaseEnemy
        /// and the other types that forward to it.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }

        public TwinAI AI
        {
            get { return mAI; }
        }

        public int Index { get; set; }
        /// <summary>
        /// When true, Destroy hands this instance back to TwinEnemyFactory through MakeUnused.
        /// </summary>
        public bool Used { get; set; }
        #endregion

        #region Initialize
        public TwinEnemy(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public TwinEnemy(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // Must run before the Clone below, because CollisionFile is null until static content
            // has been loaded.
            LoadStaticContent(ContentManagerName);
            mCollision = CollisionFile.Clone();
            // Both children are built without registering; AddToManagersBottomUp registers and
            // attaches them.
            mLoot = new IxnoVik.Entities.Loots.XPLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
            mAI = new TwinAI(ContentManagerName, false);
            mAI.Name = "mAI";
            // Snapshot of the new children's default transforms, taken before anything moves them.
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
            // Runs last so that the base sees the collision, loot and AI already in place.
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // Stores the layer before the base call so the base registers on that same layer.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }

        public override void Activity()
        {
            // CustomActivity runs last, so the reactors use the hull position and heading left by
            // the base and AI updates.
            base.Activity();
            Loot.Activity();
            mAI.Activity();
            CustomActivity();
        }

        public override void Destroy()
        {
            // The pool hand-off follows the base teardown; the children come next, and
            // CustomDestroy removes any reactor models last.
            base.Destroy();
            if (Used)
            {
                IxnoVik.Factories.TwinEnemyFactory.MakeUnused(this, false);
            }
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

        /// <summary>
        /// Fixed stats for this type. Unlike the turret, it can move (IsMovable) and has a dodge
        /// distance of 2. Only X and Y are zeroed, so Z is left unchanged.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            X = 0;
            Y = 0;
            model_name = "Twin";
            Life = 20;
            HitRecoveryTime = 0.5f;
            FirePower = 5;
            Weight = 2f;
            DodgeDistance = 2f;
            // Copies this type's static score into the inherited ScorePoints member.
            base.ScorePoints = ScorePoints;
            FloatLife = 20f;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = true;
            ArcadeWeight = 2;
            // Every kill drops loot worth 2 XP; AddToManagersBottomUp sets these values again for
            // reused instances.
            mLoot.DropRate = 1f;
            mLoot.XPReward = 2;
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
            // Sets the loot values again so an instance reused from the pool gets them as well.
            mLoot.DropRate = 1f;
            mLoot.XPReward = 2;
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
            // Attaches only when there is no parent yet, so loot that is already attached is not
            // attached a second time.
            if (mLoot.Parent == null)
            {
                mLoot.AttachTo(this, true);
            }
            mCollision.AddToManagers(layerToAddTo);
            // Attaches only shapes that are not attached yet, keeping their offsets relative to
            // the hull.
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
            // Puts back the saved transform, which moves every attached child along with the hull.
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

        /// <summary>
        /// Always records the given name; the body runs once per load cycle, guarded by
        /// IsStaticContentLoaded.
        /// </summary>
        public static new void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager never gets an unload hook.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TwinEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Records whether the file was already cached under this manager, so the block
                // below registers only when this call did the loading.
                bool collisionFileExisted = FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/twinenemy/collisionfile.shcx", ContentManagerName);
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/twinenemy/collisionfile.shcx", ContentManagerName);
                IxnoVik.Entities.Loots.XPLoot.LoadStaticContent(contentManagerName);
                TwinAI.LoadStaticContent(contentManagerName);
                if (!collisionFileExisted && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        // Checked again under the lock, so there is at most one registration per
                        // load cycle.
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TwinEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// Clears both flags so the next load reloads the collision file and registers the hook
        /// again.
        /// </summary>
        public static new void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                // Passes true unless the manager name is exactly "Global".
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        /// <summary>
        /// Only "CollisionFile" is recognised; any other name returns null.
        /// </summary>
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
        /// <summary>
        /// Exact comparison, so any SlowPower other than exactly 1.0 counts as slowed.
        /// </summary>
        public override bool Slowed
        {
            get { return mAI.SlowPower != 1.0f; }
        }

        private void CustomInitialize()
        {
        }

        /// <summary>
        /// Runs every frame from Activity. While the ship is active the reactors are moved to the
        /// hull; once it is inactive they are removed, and from then on they cannot be released.
        /// </summary>
        private void CustomActivity()
        {
            if (!IsActive)
            {
                // Killed by anything but the player: the pods go down with the ship.
                RemoveReactors();
                return;
            }
            // Does nothing when InitReactors has not been called, since both fields are still
            // null.
            UpdateReactors();
        }

        private void CustomDestroy()
        {
            // Removing the reactors here is what lets a pooled twin come back without old reactor
            // models left on screen.
            RemoveReactors();
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        public override void ActivateEMP()
        {
            // The AI is always told; the model's EMP effect is switched on only when a drawable
            // batch exists.
            mAI.ActivateEMP();
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.EnableEmp(true);
            }
        }

        public override void ActivateSlow()
        {
            mAI.ActivateSlow();
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.EnableSlow(true);
            }
        }

        /// <summary>
        /// Builds the two reactor pods; called once the ship has been placed, so the pods start beside it.
        /// </summary>
        public void InitReactors()
        {
            // Clears any reactors left from earlier, so calling this again replaces the models
            // instead of adding more.
            RemoveReactors();
            // Both reactors start at the hull position; UpdateReactors below spreads them apart
            // straight away.
            _left_reactor = RenderManager.Instance.AddModel("Enemies/Kamikaze", RenderManager.MaterialType.EnnemyLambert,
                Position, Vector3.Zero, Vector3.One, IxnoVik.Screens.GameplayScreen.EnemiesContent);
            _right_reactor = RenderManager.Instance.AddModel("Enemies/Kamikaze", RenderManager.MaterialType.EnnemyLambert,
                Position, Vector3.Zero, Vector3.One, IxnoVik.Screens.GameplayScreen.EnemiesContent);
            UpdateReactors();
        }

        /// <summary>
        /// Gives a point REACTOR_OFFSET away from the hull, at right angles to the heading: side 1
        /// is pi/2 counter-clockwise from the heading and side -1 the opposite way. With RotationZ
        /// 0 and Position (5, 3, 0), side 1 gives about (5, 4, 0) and side -1 gives about (5, 2,
        /// 0).
        /// </summary>
        private Vector3 ReactorPosition(float side)
        {
            // Heading turned a quarter turn, which gives the direction across the ship.
            float across = RotationZ + MathHelper.PiOver2;
            return Position + side * REACTOR_OFFSET * new Vector3((float)Math.Cos(across), (float)Math.Sin(across), 0f);
        }

        private void UpdateReactors()
        {
            if (_left_reactor != null)
            {
                _left_reactor.Position = ReactorPosition(1f);
                // Each reactor takes the hull's heading as well as its side position.
                _left_reactor.RotationZ = RotationZ;
            }
            if (_right_reactor != null)
            {
                _right_reactor.Position = ReactorPosition(-1f);
                _right_reactor.RotationZ = RotationZ;
            }
        }

        private void RemoveReactors()
        {
            // Each model is removed and its field set to null, so a repeated call does nothing.
            if (_left_reactor != null)
            {
                RenderManager.Instance.RemoveModel(_left_reactor);
                _left_reactor = null;
            }
            if (_right_reactor != null)
            {
                RenderManager.Instance.RemoveModel(_right_reactor);
                _right_reactor = null;
            }
        }

        /// <summary>
        /// Each reactor still fitted goes on as a kamikaze aimed at the ship's target.
        /// </summary>
        private void ReleaseReactors()
        {
            // Positions are worked out from the hull's current transform, so each kamikaze appears
            // exactly where its reactor was drawn.
            if (_left_reactor != null)
            {
                ReleaseReactor(ReactorPosition(1f));
            }
            if (_right_reactor != null)
            {
                ReleaseReactor(ReactorPosition(-1f));
            }
            // The reactor models go after the kamikazes are spawned, so the new enemies take their
            // place on screen.
            RemoveReactors();
        }

        private void ReleaseReactor(Vector3 position)
        {
            // The pod comes from the kamikaze pool, not from a constructor.
            KamikazeEnemy pod = KamikazeEnemyFactory.CreateNew();
            pod.Position = position;
            // The pod keeps flying on the ship's heading and chases the same target, inside the
            // same wander zone.
            pod.AI.Rotation = RotationZ;
            pod.AI.Target = mAI.Target;
            pod.AI.WanderZone = mAI.WanderZone;
            // Set separately because the pod's Z has to match the hull's height.
            pod.Z = Z;
            // Runs one update straight after setup, so the pod's state takes in the values just
            // set.
            pod.Activity();
        }

        public override void KilledByPlayer()
        {
            // The reactors are released before the _gm check, so the kamikazes spawn even when no
            // score is reported.
            base.KilledByPlayer();
            ReleaseReactors();
            if (_gm == null)
            {
                return;
            }
            // Without a drawable batch the kill is reported as not EMP.
            if (_drawable_batch != null)
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
            }
            else
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, false, Position);
            }
        }
        #endregion
    }
}
