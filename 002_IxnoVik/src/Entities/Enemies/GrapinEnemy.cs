/*
 * Runs one pooled hook enemy: its hook cone, the pull on the player, and the pooled-entity setup
 * and teardown around them. Static content (the collision shapes plus the child entities' content)
 * is loaded once per content manager and cloned per instance. InitializeEntity builds the loot and
 * AI children and records their starting transforms, AddToManagersBottomUp reattaches them at
 * those offsets, and AddToManagers then creates the hook effect. Each frame, Activity updates the
 * base, loot and AI before CustomActivity moves the hook, tests the cone and pulls the target.
 * Within this class, SetGrapin alone changes the shared active-hook counter.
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
    /// Hook enemy. GrapinAI walks it up to GrapinDistance of the player and keeps it facing him;
    /// while the player stands in the hook cone in front of it the hook is active and drags him
    /// toward the enemy. NbActiveGrapinEnemies counts the active hooks, which the player uses to
    /// layer the hook sounds.
    /// </summary>
    public class GrapinEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        #region Fields
        /// <summary>
        /// Shape template loaded once; each instance gets its own clone in InitializeEntity.
        /// </summary>
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// Starting transform of a freshly built loot child. These are static, so every new
        /// instance overwrites them with the same values; AddToManagersBottomUp writes them back
        /// when the entity is added again.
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
        /// AI child that moves and aims the enemy; its state and target decide whether the hook can
        /// grab.
        /// </summary>
        GrapinAI mAI;
        /// <summary>
        /// Starting transform of a freshly built AI child, captured and restored the same way as
        /// the loot values.
        /// </summary>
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
        /// Guards the check-and-register of the unload callback so it is added once per load.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Set before loading so repeat calls skip the load until UnloadStaticContent clears it.
        /// </summary>
        static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Number of hooks currently dragging the player.
        /// </summary>
        public static int NbActiveGrapinEnemies = 0;
        /// <summary>
        /// Extra height given to the next hook zone; GameplayScreen resets it to 0 for every room.
        /// </summary>
        public static float Z_FIGHT_OFFSET = 0f;
        /// <summary>
        /// Each new hook takes the current offset and then raises it by this step, so the first
        /// three hooks in a room sit at heights 0, 0.001 and 0.002 above their enemies.
        /// </summary>
        const float Z_FIGHT_STEP = 0.001f;
        /// <summary>
        /// Hook cone: reach and half-angle match the zone and bolts drawn by the hook effect.
        /// </summary>
        const float HOOK_LENGTH = 10.5f;
        /// <summary>
        /// Radians, compared with the wrapped angle in CustomActivity, so the whole cone spans 0.76
        /// radians.
        /// </summary>
        const float HOOK_ANGLE = 0.38f;
        /// <summary>
        /// World units per second; scaled by the frame time, so a 1/60 s frame drags the target
        /// 0.05 units.
        /// </summary>
        const float PULL_SPEED = 3f;
        /// <summary>
        /// Visual hook; null until AddToManagers and again after CustomDestroy, and CustomActivity
        /// does nothing while it is null.
        /// </summary>
        NorroLor.SPG_HookEffect _hook;
        /// <summary>
        /// Height offset fixed for this hook when it is created.
        /// </summary>
        float _hook_offset;
        /// <summary>
        /// Whether this enemy is counted in NbActiveGrapinEnemies; kept in step with that counter
        /// by SetGrapin.
        /// </summary>
        bool _grapin_active;
        #endregion

        #region Properties
        /// <summary>
        /// Reads and writes the name held by BaseEnemy, so every enemy type shares one value.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }

        public GrapinAI AI
        {
            get { return mAI; }
        }

        /// <summary>
        /// Index and Used are the pool bookkeeping; Destroy hands the instance back to its factory
        /// only while Used is true.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }
        #endregion

        #region Initialize
        public GrapinEnemy(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public GrapinEnemy(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            // Runs after the base constructor and stores the name in the shared BaseEnemy slot.
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content must be loaded first, or the Clone below would run on a null
            // template.
            LoadStaticContent(ContentManagerName);
            mCollision = CollisionFile.Clone();
            // Both children are built without being added to managers; AddToManagersBottomUp adds
            // and attaches them later.
            mLoot = new IxnoVik.Entities.Loots.XPLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
            mAI = new GrapinAI(ContentManagerName, false);
            mAI.Name = "mAI";
            // Captured before base.InitializeEntity so the values are those of the untouched
            // children.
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
            // The hook is created only after the base has added the entity, so it starts at the
            // entity's current position. Each call creates a new hook and advances Z_FIGHT_OFFSET.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }

        public override void Activity()
        {
            // The children and the hook logic run after the base update, so CustomActivity reads
            // this frame's position and facing.
            base.Activity();
            Loot.Activity();
            mAI.Activity();
            CustomActivity();
        }

        public override void Destroy()
        {
            // The pool slot is released before the children are destroyed; CustomDestroy comes
            // last and drops this hook from the active count.
            base.Destroy();
            if (Used)
            {
                IxnoVik.Factories.GrapinEnemyFactory.MakeUnused(this, false);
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

        public override void PostInitialize()
        {
            base.PostInitialize();
            // Stats written on every PostInitialize, so a pooled enemy starts each reuse with full
            // values.
            X = 0;
            Y = 0;
            model_name = "Grapin";
            Life = 20;
            HitRecoveryTime = 0.5f;
            FirePower = 5;
            Weight = 3f;
            DodgeDistance = 2f;
            ScorePoints = 30;
            FloatLife = 20f;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = true;
            ArcadeWeight = 2;
            // Also written in AddToManagersBottomUp, so the loot has these values whichever of the
            // two runs last.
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
            // A reused enemy keeps its children attached, so they are only attached when they have
            // no parent yet.
            if (mLoot.Parent == null)
            {
                mLoot.AttachTo(this, true);
            }
            // Each detached shape of the clone is attached to the enemy while the enemy still sits
            // at the origin.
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
            // Dependencies are brought up to date before the switch, so the frozen absolute
            // positions match the current parent transform.
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
            mAI.ConvertToManuallyUpdated();
        }

        public static new void LoadStaticContent(string contentManagerName)
        {
            // The name is stored on every call, including ones that skip loading because content
            // is already loaded.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager is never unloaded through this path, so no
                    // callback is registered for it.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("GrapinEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool collisionFileExisted = FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/grapinenemy/collisionfile.shcx", ContentManagerName);
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/grapinenemy/collisionfile.shcx", ContentManagerName);
                // Child entity content is loaded into the same content manager as the enemy.
                IxnoVik.Entities.Loots.XPLoot.LoadStaticContent(contentManagerName);
                GrapinAI.LoadStaticContent(contentManagerName);
                if (!collisionFileExisted && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("GrapinEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// Clears both flags so the next LoadStaticContent reloads the shapes and registers the
        /// callback again.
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
        public override bool Slowed
        {
            // True whenever the AI's slow factor is anything other than exactly 1.0.
            get { return mAI.SlowPower != 1.0f; }
        }

        private void CustomInitialize()
        {
            _grapin_active = false;
            _hook_offset = Z_FIGHT_OFFSET;
            // Instances created later get higher hooks; GameplayScreen's reset to 0 per room keeps
            // the offset small.
            Z_FIGHT_OFFSET += Z_FIGHT_STEP;
            _hook = new NorroLor.SPG_HookEffect(new Vector3(X, Y, Z + _hook_offset), Color.Blue);
        }

        private void CustomActivity()
        {
            // No hook means AddToManagers has not run or CustomDestroy already has.
            if (_hook == null)
            {
                return;
            }
            if (!IsActive)
            {
                // A dead grapin (or one left as the carrier of its loot) lets go and hides its hook.
                SetGrapin(false);
                _hook.Hide();
                return;
            }
            // The hook follows the enemy's position, raised by its own offset, and turns with
            // RotationZ.
            _hook.Update(new Vector3(X, Y, Z + _hook_offset), RotationZ);
            bool in_cone = false;
            // While the AI is in the EMP state or has no target, in_cone stays false and the hook
            // lets go.
            if (mAI.State != EnnemyState.EMP && mAI.Target != null)
            {
                Vector3 to_target = mAI.Target.Position - Position;
                // Height is dropped so only the distance and angle on the ground plane count.
                to_target.Z = 0f;
                float distance = to_target.Length();
                // The distance > 0 check prevents a division by zero when the vectors are
                // normalised below.
                if (distance > 0f && distance < HOOK_LENGTH)
                {
                    // WrapAngle brings the difference back into -π..π, so a facing near 2π still
                    // compares correctly. Example: enemy at the origin facing 0 and target at (5,
                    // 1) give atan2 of 0.197, which is inside the cone; a target at (5, 2) gives
                    // 0.3805, which is just outside.
                    float angle = MathHelper.WrapAngle((float)Math.Atan2(to_target.Y, to_target.X) - RotationZ);
                    in_cone = Math.Abs(angle) < HOOK_ANGLE;
                }
                if (in_cone)
                {
                    to_target /= distance;
                    // to_target points from the enemy to the target, so subtracting it moves the
                    // target toward the enemy.
                    mAI.Target.X -= to_target.X * PULL_SPEED * TimeManager.SecondDifference;
                    mAI.Target.Y -= to_target.Y * PULL_SPEED * TimeManager.SecondDifference;
                }
            }
            // Called every frame; SetGrapin ignores calls that do not change the state.
            SetGrapin(in_cone);
        }

        private void CustomDestroy()
        {
            // Keeps NbActiveGrapinEnemies correct when an enemy is destroyed while its hook is
            // still active.
            SetGrapin(false);
            if (_hook != null)
            {
                _hook.Hide();
                _hook.Remove();
                _hook = null;
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        public override void ActivateEMP()
        {
            // The model flag is only set when a drawable batch exists; the AI is told either way.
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

        public override void KilledByPlayer()
        {
            base.KilledByPlayer();
            // Without a game manager no score is recorded, though the base kill logic has already
            // run.
            if (_gm == null)
            {
                return;
            }
            if (_drawable_batch != null)
            {
                // The model's EMP state is passed along so scoring can tell EMP kills apart.
                _gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
            }
            else
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, false, Position);
            }
        }

        public bool IsGrapinActive
        {
            get { return _grapin_active; }
        }

        private void SetGrapin(bool active)
        {
            // Returning early on an unchanged state means the counter moves only on real
            // transitions, once up and once down per activation.
            if (active == _grapin_active)
            {
                return;
            }
            _grapin_active = active;
            if (active)
            {
                // Activation only comes from CustomActivity, which has already returned if the
                // hook was null.
                NbActiveGrapinEnemies++;
                _hook.Active();
            }
            else
            {
                NbActiveGrapinEnemies--;
                if (_hook != null)
                {
                    _hook.Desactive();
                }
            }
        }
        #endregion
    }
}
