/*
 * Builds a pooled enemy whose shield is both a collision circle, kept SHIELD_OFFSET ahead of the
 * enemy's heading, and a separately rendered model. Construction loads the type's static collision
 * shapes and keeps them until they are unloaded, gives each instance its own clone, and creates
 * loot and ChargeAI children whose initial transforms go into static reset fields.
 * AddToManagersBottomUp writes those values back and attaches the children, and AddToManagers then
 * creates the shield model. Each frame Activity updates base, loot and AI, then moves the circle
 * and model to follow the enemy. Two flags hold the shield state: EMP and ActivateShield toggle
 * whether it is up, while DestroyShield blocks raising it until the next CustomInitialize.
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
    /// Charger carrying a shield in front of it. ChargeAI drives the charges and re-arms the shield
    /// when an EMP wears off; bullets that hit the shield while it is up burst on it, and an anti-
    /// shield bullet destroys it for good.
    /// </summary>
    public class ShieldedEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        #region Fields
        /// <summary>
        /// Template shapes loaded from the type's .shcx file and shared by every ShieldedEnemy;
        /// each instance works with its own clone, never with this object.
        /// </summary>
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// These loot values hold the loot child's transform and velocities as first constructed;
        /// every InitializeEntity overwrites them for the whole type, and AddToManagersBottomUp
        /// writes them back onto each instance's loot before attaching it.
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
        /// Movement child; its Activity runs every frame after the loot's, and EMP and slow
        /// requests are forwarded to it.
        /// </summary>
        ChargeAI mAI;
        /// <summary>
        /// Counterpart of the loot reset values for the AI child, recorded and replayed the same
        /// way.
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
        /// Guards the check-and-set of mHasRegisteredUnload in LoadStaticContent.
        /// </summary>
        static object mLockObject = new object();
        /// <summary>
        /// True once UnloadStaticContent has been registered with a non-global content manager;
        /// UnloadStaticContent clears it again.
        /// </summary>
        static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Makes LoadStaticContent do its loading only on the first call after startup or after an
        /// unload.
        /// </summary>
        static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Score for killing one of these, per type: the wave planner reads it from the type.
        /// </summary>
        public static new int ScorePoints = 30;

        /// <summary>
        /// Radius of the shield circle and how far in front of the enemy's centre it sits.
        /// </summary>
        const float SHIELD_RADIUS = 1.2f;
        const float SHIELD_OFFSET = 0.8f;
        /// <summary>
        /// Collision circle for the shield, created invisible; CustomActivity moves it each frame
        /// and the Shield property hands it out.
        /// </summary>
        FlatRedBall.Math.Geometry.Circle mShield;
        /// <summary>
        /// Rendered shield, created in CustomInitialize and removed in CustomDestroy; it is null
        /// outside that span, hence the null checks around it.
        /// </summary>
        NorroLor.SPG_ModelDrawableBatch _shield_model;
        /// <summary>
        /// Whether the shield is up right now, read through IsShieldActive.
        /// </summary>
        bool _shield_active;
        /// <summary>
        /// Set by DestroyShield; while true ActivateShield does nothing. Only CustomInitialize
        /// clears it.
        /// </summary>
        bool _shield_destroyed;
        #endregion

        #region Properties
        /// <summary>
        /// Forwards to BaseEnemy's static property, so setting it here changes the name seen by
        /// every type that reads BaseEnemy.ContentManagerName.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }

        public ChargeAI AI
        {
            get { return mAI; }
        }

        public int Index { get; set; }
        /// <summary>
        /// Destroy checks this flag to decide whether ShieldedEnemyFactory takes the instance back.
        /// </summary>
        public bool Used { get; set; }
        #endregion

        #region Initialize
        public ShieldedEnemy(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public ShieldedEnemy(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content must be loaded first because the next line clones CollisionFile.
            LoadStaticContent(ContentManagerName);
            mCollision = CollisionFile.Clone();
            // Children are created with addToManagers false; AddToManagersBottomUp adds and
            // attaches them later.
            mLoot = new IxnoVik.Entities.Loots.XPLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
            mAI = new ChargeAI(ContentManagerName, false);
            mAI.Name = "mAI";
            mShield = new FlatRedBall.Math.Geometry.Circle();
            mShield.Radius = SHIELD_RADIUS;
            mShield.Visible = false;
            // Read from the freshly built children, before anything has moved them.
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
            // Base initialization runs only once the collision clone, loot, AI and shield circle
            // exist.
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // Runs after the base call, so the shield model is created only once the entity has
            // been added.
            CustomInitialize();
        }

        public override void Activity()
        {
            // Order matters: CustomActivity comes last, so the shield follows the enemy's position
            // and heading as they stand after the base and AI updates this frame.
            base.Activity();
            Loot.Activity();
            mAI.Activity();
            CustomActivity();
        }

        public override void Destroy()
        {
            // Base teardown first; an instance still flagged Used is then handed back to the
            // factory before loot, collision clone, AI and shield model are released.
            base.Destroy();
            if (Used)
            {
                IxnoVik.Factories.ShieldedEnemyFactory.MakeUnused(this, false);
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
            // Stats are applied after the base's post-initialization, and the position is reset to
            // the origin.
            X = 0;
            Y = 0;
            model_name = "Shield_Dash";
            Life = 20;
            HitRecoveryTime = 0.5f;
            FirePower = 10;
            Weight = 3f;
            DodgeDistance = 2f;
            // Copies the type-wide 30 into the inherited instance field, while the static value
            // stays readable without an instance.
            base.ScorePoints = ScorePoints;
            FloatLife = 20f;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = true;
            ArcadeWeight = 2;
            // The same loot values are written again in AddToManagersBottomUp.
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
            // The parent check keeps a loot that is already attached from being attached a second
            // time.
            if (mLoot.Parent == null)
            {
                mLoot.AttachTo(this, true);
            }
            mCollision.AddToManagers(layerToAddTo);
            // Only shapes that are not yet attached get attached to this enemy.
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
                // The AI child is attached the same way, at its reset offsets.
                mAI.AttachTo(this, true);
            }
            // The caller's transform is restored only after every child is attached.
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
            // Dependencies are brought up to date before the entity and its children switch to
            // manual updating.
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
            mAI.ConvertToManuallyUpdated();
        }

        public static new void LoadStaticContent(string contentManagerName)
        {
            // Written on every call, even when content is already loaded, so the shared name
            // always follows the latest caller.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // Raised before loading starts; any later call skips this block until
                // UnloadStaticContent resets it.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager gets no unload callback; any other manager gets
                    // it once, guarded by the flag under the lock.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ShieldedEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Recorded before Load so the block below knows whether this call brought the file
                // into the content manager.
                bool collisionFileExisted = FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/shieldedenemy/collisionfile.shcx", ContentManagerName);
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/shieldedenemy/collisionfile.shcx", ContentManagerName);
                // Children's static content is loaded through the same manager.
                IxnoVik.Entities.Loots.XPLoot.LoadStaticContent(contentManagerName);
                ChargeAI.LoadStaticContent(contentManagerName);
                // Second registration attempt, only when the file was newly loaded into a
                // non-global manager; the flag stops a double registration.
                if (!collisionFileExisted && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ShieldedEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static new void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent reload the file and register the
            // callback again.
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
            // Only "CollisionFile" is recognised; any other name returns null.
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
            // Cleared on every AddToManagers, so a shield destroyed in an earlier life comes back.
            _shield_destroyed = false;
            // A new model is created on each call, at the enemy's current Position, from the
            // gameplay screen's enemy content.
            _shield_model = RenderManager.Instance.AddModel("Enemies/Shield_Enemy", RenderManager.MaterialType.Default,
                Position, Vector3.Zero, Vector3.One, IxnoVik.Screens.GameplayScreen.EnemiesContent);
            _shield_model.SetAlpha(0.95f, Microsoft.Xna.Framework.Graphics.BlendState.Additive, RenderManager.ModelAlphaSortValue.Shield_Dash);
            // Raises the shield and shows the model just created.
            ActivateShield();
        }

        private void CustomActivity()
        {
            if (!IsActive)
            {
                // A dead enemy (or one left as the carrier of its loot) shows no shield.
                _shield_active = false;
                if (_shield_model != null)
                {
                    _shield_model.Visible = false;
                }
                return;
            }
            // Unit heading in the XY plane. Example: RotationZ = 0 gives (1, 0), so the circle
            // sits at (X + 0.8, Y); RotationZ = π/2 gives (0, 1), so it sits at (X, Y + 0.8).
            float vx = (float)Math.Cos(RotationZ);
            float vy = (float)Math.Sin(RotationZ);
            mShield.X = X + vx * SHIELD_OFFSET;
            mShield.Y = Y + vy * SHIELD_OFFSET;
            mShield.Z = Z;
            if (_shield_model != null)
            {
                // The model stays centred on the enemy and turns with it; only the collision
                // circle is offset.
                _shield_model.Position = Position;
                _shield_model.RotationZ = RotationZ;
            }
        }

        private void CustomDestroy()
        {
            // The flag drops and the model is removed and nulled, so a later AddToManagers builds
            // a fresh one.
            _shield_active = false;
            if (_shield_model != null)
            {
                RenderManager.Instance.RemoveModel(_shield_model);
                _shield_model = null;
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        public override void KilledByPlayer()
        {
            base.KilledByPlayer();
            // Without _gm the base kill handling has still run, but no score is recorded.
            if (_gm == null)
            {
                return;
            }
            // ScorePoints here is the static 30; the current model's EMP state is passed on, and
            // false when there is no batch.
            if (_drawable_batch != null)
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
            }
            else
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, false, Position);
            }
        }

        public FlatRedBall.Math.Geometry.Circle Shield
        {
            get { return mShield; }
        }

        public bool IsShieldActive
        {
            get { return _shield_active; }
        }

        public override bool Slowed
        {
            // Exact comparison: any SlowPower other than 1.0 counts as slowed.
            get { return mAI.SlowPower != 1.0f; }
        }

        /// <summary>
        /// Raises the shield again, unless an anti-shield bullet has destroyed it.
        /// </summary>
        public void ActivateShield()
        {
            // Checked first, so neither the flag nor the model changes for a destroyed shield.
            if (_shield_destroyed)
            {
                return;
            }
            _shield_active = true;
            if (_shield_model != null)
            {
                _shield_model.Visible = true;
            }
        }

        /// <summary>
        /// Called by the anti-shield bullet: the shield is gone until this enemy is spawned again.
        /// </summary>
        public void DestroyShield()
        {
            _shield_destroyed = true;
            _shield_active = false;
            if (_shield_model != null)
            {
                _shield_model.Visible = false;
            }
            // The emitter takes the enemy's X as its x and Y as its z, with zero height.
            SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
            SP_Game.AudioManager.Play3DSound("ShieldImpact");
        }

        /// <summary>
        /// An EMP drops the shield; ChargeAI raises it again when the EMP wears off.
        /// </summary>
        public override void ActivateEMP()
        {
            // The AI is told first; the shield flag and model are then lowered without touching
            // _shield_destroyed, so ActivateShield can still raise it.
            mAI.ActivateEMP();
            _shield_active = false;
            if (_shield_model != null)
            {
                _shield_model.Visible = false;
            }
            if (_drawable_batch != null)
            {
                // Sets the model's EMP state, which KilledByPlayer later reads through IsEmp.
                _drawable_batch.CurrentSPGModel.EnableEmp(true);
            }
        }

        public override void ActivateSlow()
        {
            // The AI takes the slow, and its SlowPower is what Slowed reports; the model is then
            // flagged.
            mAI.ActivateSlow();
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.EnableSlow(true);
            }
        }
        #endregion
    }
}
