/*
 * Runs a pooled ShooterAI enemy wrapped in a separate shield model, with the shield state held in
 * _shielded. The shield starts closed in CustomInitialize. Shoot opens it and starts a
 * SHIELD_OPEN_TIME countdown, and CustomActivity closes it when the countdown ends unless the AI
 * is in its EMP state; ActivateEMP opens it and DesactivateEMP closes it. CustomActivity also
 * keeps the shield model on the enemy's position and heading each active frame, and CustomDestroy
 * hands the model back to RenderManager. Setup, children, static content and pooling follow the
 * same pattern as the two enemies above, with an XPLoot, a ShooterAI and EMPShootEnemyFactory.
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
    /// ShooterAI enemy inside an EMP shield sphere. The shield stops bullets and only opens for a
    /// moment after each EMP shot; an EMP hit also drops it until the enemy recovers.
    /// </summary>
    public class EMPShootEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        #region Fields
        /// <summary>
        /// Collision shapes held by the type and cloned by each instance in InitializeEntity.
        /// </summary>
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// Loot start transform, shared by all instances and overwritten by each InitializeEntity.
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
        /// AI child. Its State is checked before the shield closes, and its SlowPower backs Slowed.
        /// </summary>
        ShooterAI mAI;
        /// <summary>
        /// AI start transform, restored in AddToManagersBottomUp as the AI's offset from the enemy.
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
        /// Keeps the unload callback from being registered twice in one load cycle.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Score for killing one of these, per type: the wave planner reads it from the type.
        /// </summary>
        public static new int ScorePoints = 30;

        /// <summary>
        /// The bullet moves at 10 along the facing direction.
        /// </summary>
        const float SHOOT_SPEED = 10f;
        /// <summary>
        /// Seconds the shield stays open after a shot.
        /// </summary>
        const float SHIELD_OPEN_TIME = 1f;
        /// <summary>
        /// True while the shield is closed, exposed by IsShielded. CustomInitialize sets it
        /// directly; everywhere else it changes through SetShield.
        /// </summary>
        bool _shielded;
        /// <summary>
        /// Seconds left before the shield closes after a shot. At 0 or below, no countdown is
        /// running.
        /// </summary>
        float _open_timer;
        /// <summary>
        /// A model taken from RenderManager rather than a child entity, so nothing attaches it:
        /// CustomActivity moves it by hand and CustomDestroy removes it.
        /// </summary>
        NorroLor.SPG_ModelDrawableBatch _shield;
        #endregion

        #region Properties
        public static new string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }

        public ShooterAI AI
        {
            get { return mAI; }
        }

        /// <summary>
        /// Pool bookkeeping: Destroy returns the instance to EMPShootEnemyFactory only while Used
        /// is true.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }
        #endregion

        #region Initialize
        public EMPShootEnemy(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public EMPShootEnemy(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // Must come before the Clone, because CollisionFile is null until loaded.
            LoadStaticContent(ContentManagerName);
            mCollision = CollisionFile.Clone();
            // Children are built unadded and attached later in AddToManagersBottomUp.
            mLoot = new IxnoVik.Entities.Loots.XPLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
            mAI = new ShooterAI(ContentManagerName, false);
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
            // Same capture as the loot's, for the AI child.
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
            // Creates a new shield model on every add. A reused enemy whose old model
            // CustomDestroy removed gets a fresh one here.
            CustomInitialize();
        }

        public override void Activity()
        {
            base.Activity();
            Loot.Activity();
            // Frame order: base logic, loot, AI, then the shield logic in CustomActivity.
            mAI.Activity();
            CustomActivity();
        }

        public override void Destroy()
        {
            // Teardown ends with CustomDestroy, which removes the shield model.
            base.Destroy();
            if (Used)
            {
                IxnoVik.Factories.EMPShootEnemyFactory.MakeUnused(this, false);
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
            X = 0;
            Y = 0;
            model_name = "EMP_Shield";
            Life = 15;
            HitRecoveryTime = 0.5f;
            FirePower = 5;
            Weight = 2f;
            DodgeDistance = 2f;
            // Copies the type-wide 30 into the inherited score field.
            base.ScorePoints = ScorePoints;
            FloatLife = 15f;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = true;
            ArcadeWeight = 2;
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
            // Set again after the loot's AddToManagers, so these values stand whatever that call
            // changed.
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
            if (mLoot.Parent == null)
            {
                mLoot.AttachTo(this, true);
            }
            mCollision.AddToManagers(layerToAddTo);
            mCollision.AttachAllDetachedTo(this, true);
            // The AI is added, reset and attached while the enemy sits at the origin.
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
            // Brings positions up to date before automatic updating stops.
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
            mAI.ConvertToManuallyUpdated();
        }

        public static new void LoadStaticContent(string contentManagerName)
        {
            // Updated on every call, even when nothing is loaded.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                // Registers the unload callback at most once per load cycle and never with the
                // global content manager.
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EMPShootEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // When the shapes were not already loaded, registration is tried again, and the
                // flag check stops a second add.
                bool collisionFileExisted = FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/empshootenemy/collisionfile.shcx", ContentManagerName);
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/empshootenemy/collisionfile.shcx", ContentManagerName);
                // Static content for XPLoot and ShooterAI is loaded under the same name.
                IxnoVik.Entities.Loots.XPLoot.LoadStaticContent(contentManagerName);
                ShooterAI.LoadStaticContent(contentManagerName);
                if (!collisionFileExisted && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EMPShootEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static new void UnloadStaticContent()
        {
            // Clearing both flags makes the next LoadStaticContent reload and re-register.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                // Passes true unless the content manager is named "Global".
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        public static new object GetStaticMember(string memberName)
        {
            // Only the exact name "CollisionFile" returns a value; anything else returns null.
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
            // Starts closed, with no countdown running.
            _shielded = true;
            _open_timer = 0f;
            // Loaded from GameplayScreen's enemy content at the enemy's current position, with
            // zero rotation and unit scale.
            _shield = RenderManager.Instance.AddModel("Enemies/Sphere_EMPShield", RenderManager.MaterialType.Default,
                Position, Vector3.Zero, Vector3.One, IxnoVik.Screens.GameplayScreen.EnemiesContent);
            // Drawn with additive blending at 0.95 alpha, under the Emp_Shield sort value.
            _shield.SetAlpha(0.95f, Microsoft.Xna.Framework.Graphics.BlendState.Additive, RenderManager.ModelAlphaSortValue.Emp_Shield);
        }

        private void CustomActivity()
        {
            // Inactive frames also skip the countdown, so time spent inactive does not count
            // toward closing.
            if (!IsActive)
            {
                // A dead enemy (or one left as the carrier of its loot) shows no shield.
                if (_shield != null)
                {
                    _shield.Visible = false;
                }
                return;
            }
            // Worked example: after Shoot the timer is 1. At 0.25 s per frame it reads 0.75, 0.5,
            // 0.25 and then 0, and the shield closes on that fourth frame.
            if (_open_timer > 0f)
            {
                _open_timer -= TimeManager.SecondDifference;
                // If the AI is in its EMP state when the countdown ends, the timer is already at
                // or below 0, so this check is not tried again. The shield then stays open until
                // DesactivateEMP closes it.
                if (_open_timer <= 0f && mAI.State != EnnemyState.EMP)
                {
                    SetShield(true);
                }
            }
            if (_shield != null)
            {
                // Follows the enemy's position and heading, on active frames only.
                _shield.Position = Position;
                _shield.RotationZ = RotationZ;
            }
        }

        private void CustomDestroy()
        {
            if (_shield != null)
            {
                // Clearing the field makes a second CustomDestroy skip the removal.
                RenderManager.Instance.RemoveModel(_shield);
                _shield = null;
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        public override void KilledByPlayer()
        {
            base.KilledByPlayer();
            if (_gm == null)
            {
                return;
            }
            if (_drawable_batch != null)
            {
                // Passes the static 30 and whether the model currently shows the EMP look.
                _gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
            }
            else
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, false, Position);
            }
        }

        public bool IsShielded
        {
            get { return _shielded; }
        }

        public override bool Slowed
        {
            // Any SlowPower other than exactly 1.0f counts as slowed.
            get { return mAI.SlowPower != 1.0f; }
        }

        private void SetShield(bool on)
        {
            // The flag changes even when no shield model exists.
            _shielded = on;
            if (_shield != null)
            {
                _shield.Visible = on;
            }
        }

        /// <summary>
        /// Opens the shield and fires one EMP bullet along RotationZ; the shield closes again
        /// SHIELD_OPEN_TIME seconds later.
        /// </summary>
        public override void Shoot()
        {
            // Every shot opens the shield and restarts the full countdown, even when an earlier
            // shot's window is still open.
            SetShield(false);
            _open_timer = SHIELD_OPEN_TIME;
            // Unit heading from RotationZ. With RotationZ at π/2, the bullet starts at Position +
            // (0, 1, 0.5) and moves at (0, 10, 0).
            float vx = (float)Math.Cos(RotationZ);
            float vy = (float)Math.Sin(RotationZ);
            EMPEnemyBullet bullet = EMPEnemyBulletFactory.CreateNew();
            bullet.Shoot(Position + new Vector3(vx, vy, 0.5f), new Vector3(vx * SHOOT_SPEED, vy * SHOOT_SPEED, 0f));
        }

        public override void ActivateEMP()
        {
            // Opens the shield without touching _open_timer.
            mAI.ActivateEMP();
            SetShield(false);
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.EnableEmp(true);
            }
        }

        public override void DesactivateEMP()
        {
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.EnableEmp(false);
            }
            // Closes the shield at once, even if a shot's countdown is still running.
            SetShield(true);
        }

        public override void ActivateSlow()
        {
            // Same order as ActivateEMP: the AI first, then the model's slow look if a batch
            // exists.
            mAI.ActivateSlow();
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.EnableSlow(true);
            }
        }
        #endregion
    }
}
