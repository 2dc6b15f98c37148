/*
 * Builds a pooled snake enemy: a head entity driven by a SnakeAI child, with NB_SEGMENTS body
 * models and collision circles trailing behind it. InitializeEntity loads the shared collision
 * shapes, creates the loot, the AI and the body circles, and snapshots the children's transforms;
 * AddToManagersBottomUp restores and attaches those children. CustomInitialize, called from
 * AddToManagers, creates the body models and folds them onto the head. On each Activity,
 * CustomActivity records the head's path and slides the body along it through RefreshBody and
 * PlaceSegments, or hides the body once the enemy is inactive. CollisionWithBody tests a circle
 * against the body circles, and CustomDestroy removes the body models from RenderManager.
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
    /// Snake: SnakeAI weaves the head around the room and the body segments and tail follow the
    /// head's path. Only the head can be hurt; the body is armour that bursts bullets
    /// (CollisionWithBody).
    /// </summary>
    public class SnakeEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        #region Fields
        /// <summary>
        /// Shared template loaded once per class. Each instance clones it in InitializeEntity, and
        /// UnloadStaticContent clears it.
        /// </summary>
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// Static, so each new instance overwrites these with its fresh loot's transform;
        /// AddToManagersBottomUp writes them back before attaching the loot.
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
        /// Moves the head. The body never talks to it and follows only the head's Position.
        /// </summary>
        SnakeAI mAI;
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
        /// Guards the check and set of mHasRegisteredUnload, so at most one unload method is
        /// registered per load cycle.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Set before the loading starts, so repeat calls skip loading until UnloadStaticContent
        /// clears it.
        /// </summary>
        static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Score for killing one of these, per type: the wave planner reads it from the type.
        /// </summary>
        public static new int ScorePoints = 40;

        /// <summary>
        /// Number of body parts behind the head (the last one is the tail), the path length between two
        /// parts, and the radius of each part's collision circle.
        /// </summary>
        const int NB_SEGMENTS = 6;
        /// <summary>
        /// With 6 parts, the body reaches up to 6 × 0.8 = 4.8 units of path behind the newest
        /// recorded point. _path must always hold NB_SEGMENTS + 1 = 7 points, because part i reads
        /// points i and i + 1.
        /// </summary>
        const float SEGMENT_SPACING = 0.8f;
        const float SEGMENT_RADIUS = 0.5f;
        /// <summary>
        /// Head positions recorded at every SEGMENT_SPACING of travel, newest first.
        /// </summary>
        System.Collections.Generic.List<Vector3> _path = new System.Collections.Generic.List<Vector3>(NB_SEGMENTS + 1);
        /// <summary>
        /// Stays null until CustomInitialize fills it and again after CustomDestroy, so every use
        /// checks each entry for null.
        /// </summary>
        NorroLor.SPG_ModelDrawableBatch[] _segments = new NorroLor.SPG_ModelDrawableBatch[NB_SEGMENTS];
        /// <summary>
        /// Created in InitializeEntity. These circles are not attached to the entity; PlaceSegments
        /// sets their world position directly.
        /// </summary>
        FlatRedBall.Math.Geometry.Circle[] _segment_collisions = new FlatRedBall.Math.Geometry.Circle[NB_SEGMENTS];
        #endregion

        #region Properties
        /// <summary>
        /// Forwards to BaseEnemy's static value, so assigning it here changes the name BaseEnemy
        /// holds.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }

        public SnakeAI AI
        {
            get { return mAI; }
        }

        /// <summary>
        /// Pool bookkeeping; Destroy reads Used to decide whether to return this instance to
        /// SnakeEnemyFactory.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }
        #endregion

        #region Initialize
        public SnakeEnemy(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public SnakeEnemy(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        /// <summary>
        /// LoadStaticContent must run before CollisionFile.Clone, which would otherwise see null.
        /// The body circles are built here so that they exist before CustomInitialize calls
        /// PlaceSegments, which writes to all of them.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            mCollision = CollisionFile.Clone();
            mLoot = new IxnoVik.Entities.Loots.XPLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
            mAI = new SnakeAI(ContentManagerName, false);
            mAI.Name = "mAI";
            for (int i = 0; i < NB_SEGMENTS; i++)
            {
                // Hidden circles of radius 0.5, one per body part, with the tail being part 5.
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

        /// <summary>
        /// CustomInitialize runs after base registration and creates the body models, so each call
        /// adds a new set of models.
        /// </summary>
        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }

        /// <summary>
        /// CustomActivity runs last, after the base, the loot and the AI, so the body is placed
        /// from the head's position as those updates leave it.
        /// </summary>
        public override void Activity()
        {
            base.Activity();
            Loot.Activity();
            mAI.Activity();
            CustomActivity();
        }

        /// <summary>
        /// CustomDestroy runs last and removes the body models from RenderManager, after the pool
        /// and the children have been handled.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            if (Used)
            {
                IxnoVik.Factories.SnakeEnemyFactory.MakeUnused(this, false);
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
        /// Sets the snake's stats: 30 life, weight 3, arcade weight 3, and a loot with drop rate 1
        /// worth 3 XP. base.ScorePoints receives this class's 40, and the model name selects the
        /// head model.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            X = 0;
            Y = 0;
            model_name = "Snake_Head";
            Life = 30;
            HitRecoveryTime = 0.5f;
            FirePower = 5;
            Weight = 3f;
            DodgeDistance = 2f;
            base.ScorePoints = ScorePoints;
            FloatLife = 30f;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = true;
            ArcadeWeight = 3;
            mLoot.DropRate = 1f;
            mLoot.XPReward = 3;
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
            // Reapplied right after the loot joins the managers, with the same 1 and 3 as in
            // PostInitialize.
            mLoot.DropRate = 1f;
            mLoot.XPReward = 3;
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
            // Attaches only when the loot has no parent, so adding a pooled instance again does
            // not attach it twice.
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

        /// <summary>
        /// Converts the entity, the loot and the AI. The body models and circles are not
        /// attachments; PlaceSegments positions them directly.
        /// </summary>
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
            mAI.ConvertToManuallyUpdated();
        }

        /// <summary>
        /// The name is stored on every call. Each of the two registration blocks checks
        /// mHasRegisteredUnload inside the lock, so only the first one that passes registers the
        /// unload method. The loot's and SnakeAI's static content are loaded alongside the
        /// collision file.
        /// </summary>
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SnakeEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool collisionFileExisted = FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/snakeenemy/collisionfile.shcx", ContentManagerName);
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/snakeenemy/collisionfile.shcx", ContentManagerName);
                IxnoVik.Entities.Loots.XPLoot.LoadStaticContent(contentManagerName);
                SnakeAI.LoadStaticContent(contentManagerName);
                if (!collisionFileExisted && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SnakeEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// Clearing both flags makes the next LoadStaticContent call reload the collision file and
        /// register the unload method again. RemoveFromManagers gets true unless the manager's name
        /// is exactly "Global".
        /// </summary>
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

        /// <summary>
        /// Only "CollisionFile" is recognised; any other name gives null.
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
        /// Counts as slowed whenever SlowPower differs from exactly 1.0.
        /// </summary>
        public override bool Slowed
        {
            get { return mAI.SlowPower != 1.0f; }
        }

        private void CustomInitialize()
        {
            // Part 5, the last one, gets the tail model and parts 0 to 4 get the plain segment
            // model. Each model starts at the head's Position with zero rotation and unit scale.
            for (int i = 0; i < NB_SEGMENTS; i++)
            {
                string model = i == NB_SEGMENTS - 1 ? "Enemies/Snake_Tail" : "Enemies/Snake_Segment";
                _segments[i] = RenderManager.Instance.AddModel(model, RenderManager.MaterialType.EnnemyLambert,
                    Position, Vector3.Zero, Vector3.One, IxnoVik.Screens.GameplayScreen.EnemiesContent);
            }
            // Fills _path with 7 points. RefreshBody and PlaceSegments index into _path, so this
            // call must come before the first Activity.
            SetBodyPos(Position);
        }

        private void CustomActivity()
        {
            // TimeManager.SecondDifference is passed along, but the body's placement depends only
            // on distances along the path.
            if (IsActive)
            {
                RefreshBody(TimeManager.SecondDifference);
            }
            else
            {
                // The body goes with the head (the head model is hidden by the explosion).
                for (int i = 0; i < NB_SEGMENTS; i++)
                {
                    // Null-checked because the models exist only between CustomInitialize and
                    // CustomDestroy.
                    if (_segments[i] != null)
                    {
                        _segments[i].Visible = false;
                    }
                }
            }
        }

        private void CustomDestroy()
        {
            for (int i = 0; i < NB_SEGMENTS; i++)
            {
                // Each slot is set to null after removal, so a second call finds nothing to remove
                // and later loops skip the empty slots.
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
        /// Only the head model's EMP look is switched on here; the models in _segments are not
        /// changed.
        /// </summary>
        public override void ActivateEMP()
        {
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
        /// Scoring is skipped when _gm is null. ScorePoints is this class's 40, with the EMP flag
        /// read from the head model when one exists and false otherwise.
        /// </summary>
        public override void KilledByPlayer()
        {
            base.KilledByPlayer();
            if (_gm == null)
            {
                return;
            }
            if (_drawable_batch != null)
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
            }
            else
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, false, Position);
            }
        }

        /// <summary>
        /// Folds the whole body onto one point, e.g. the spawn position.
        /// </summary>
        public void SetBodyPos(Vector3 position)
        {
            // Puts 7 identical points in the path. Every part then lerps between two equal points
            // and lands on position whatever the progress is. Because each heading is zero, the
            // parts keep their current rotation.
            _path.Clear();
            for (int i = 0; i <= NB_SEGMENTS; i++)
            {
                _path.Add(position);
            }
            PlaceSegments();
        }

        /// <summary>
        /// Records the head's path and slides every part along it, so each one follows SEGMENT_SPACING
        /// behind the one before.
        /// </summary>
        public void RefreshBody(float delta_time)
        {
            Vector3 head = Position;
            // Pushes a point only when the straight-line distance from the newest point reaches
            // 0.8. For example, with _path[0] at (0,0), a head at (0.5,0) adds nothing, while a
            // head at (0.9,0) becomes the new _path[0]. A 2-unit jump in one frame still adds only
            // one point.
            if (Vector3.Distance(head, _path[0]) >= SEGMENT_SPACING)
            {
                _path.Insert(0, head);
                // Dropping the oldest point keeps the count at 7, as PlaceSegments requires.
                _path.RemoveAt(_path.Count - 1);
            }
            PlaceSegments();
        }

        private void PlaceSegments()
        {
            // The part i sits between path points i and i + 1, as far along as the head has gone past the
            // newest point.
            float progress = MathHelper.Clamp(Vector3.Distance(Position, _path[0]) / SEGMENT_SPACING, 0f, 1f);
            for (int i = 0; i < NB_SEGMENTS; i++)
            {
                // For example, with progress 0.25, part 0 sits a quarter of the way from _path[1]
                // to _path[0]. Progress 0 puts each part on its back point, and progress 1 puts it
                // on its front point.
                Vector3 front = _path[i];
                Vector3 back = _path[i + 1];
                Vector3 position = Vector3.Lerp(back, front, progress);
                // The circles are moved even when the models are missing, so collision keeps
                // tracking the body path.
                _segment_collisions[i].X = position.X;
                _segment_collisions[i].Y = position.Y;
                _segment_collisions[i].Z = position.Z;
                if (_segments[i] != null)
                {
                    _segments[i].Position = position;
                    Vector3 heading = front - back;
                    // Skipped when the two path points coincide, as right after SetBodyPos.
                    // Atan2(0, 0) would otherwise snap the part to angle 0.
                    if (heading.LengthSquared() > 0f)
                    {
                        _segments[i].RotationZ = (float)Math.Atan2(heading.Y, heading.X);
                    }
                }
            }
        }

        /// <summary>
        /// True when the given circle touches any body part behind the head.
        /// </summary>
        public bool CollisionWithBody(FlatRedBall.Math.Geometry.Circle circle)
        {
            // An inactive snake never blocks. The head's own collision is not tested here, and the
            // loop returns on the first circle it hits.
            if (!IsActive)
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
        #endregion
    }
}
