/*
 * Runs one pooled turret in the space-invader formation. Collision shapes are loaded once per type
 * and cloned per instance, with a NoLoot child and a SpaceInvaderAI child whose starting
 * transforms are kept in static reset fields. The turret is drawn through a slot in a shared
 * instanced model with room for MAX_INSTANCES turrets. InitInstances must build that generator
 * before any turret is added; CustomInitialize then claims the first free slot, CustomActivity
 * copies position and rotation into it each frame, and CustomDestroy clears its effect flags and
 * frees it. A timer fires a downward bullet every SHOOT_DELAY seconds while the turret is active
 * and not under EMP, and a hit that empties life kills at once.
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
    /// Space-invader turret: SpaceInvaderAI marches it down the screen like the blocs, and it fires
    /// a bullet straight down every SHOOT_DELAY seconds. Like SI_BlocEnemy it is drawn through one
    /// shared instanced model, which InitInstances builds for the room.
    /// </summary>
    public class SI_TurretEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        #region Fields
        /// <summary>
        /// Template shapes for all turrets; each instance clones them in InitializeEntity.
        /// </summary>
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// Loot child's starting transform, captured in InitializeEntity and written back in
        /// AddToManagersBottomUp; one set for the whole type.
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
        /// Moves the turret; its State is read to pause the shot timer under EMP.
        /// </summary>
        SpaceInvaderAI mAI;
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
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        const float SHOOT_SPEED = 10f;
        /// <summary>
        /// Seconds between shots once the first random wait is over.
        /// </summary>
        const float SHOOT_DELAY = 2f;
        /// <summary>
        /// Counts down to the next shot; it starts somewhere in [0, SHOOT_DELAY) and is set back to
        /// SHOOT_DELAY on each shot.
        /// </summary>
        float _shoot_timer;
        /// <summary>
        /// This turret's slot in the shared instanced model; null when no generator or free slot
        /// was found, which leaves a working turret with no model.
        /// </summary>
        private NorroLor.SPG_Instance _instance_model;
        /// <summary>
        /// Built by InitInstances and shared by every turret; null until then, so turrets added
        /// earlier get no model.
        /// </summary>
        private static NorroLor.SPG_InstancedModels _instance_generator;
        /// <summary>
        /// Count of slots currently held, raised in CustomInitialize and lowered in CustomDestroy.
        /// </summary>
        private static int _nb_instances = 0;
        /// <summary>
        /// Sizes both the instanced model's capacity and the slot table, so each slot index is
        /// valid for both.
        /// </summary>
        private static int MAX_INSTANCES = 50;
        /// <summary>
        /// One flag per instance slot, true while a turret holds it.
        /// </summary>
        private static bool[] _slot_used = new bool[MAX_INSTANCES];
        /// <summary>
        /// Slot index held, or -1 when none.
        /// </summary>
        private int _slot = -1;
        #endregion

        #region Properties
        /// <summary>
        /// Shared with BaseEnemy: setting it here changes the name for every type that reads it.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }

        public SpaceInvaderAI AI
        {
            get { return mAI; }
        }

        public int Index { get; set; }
        /// <summary>
        /// True while checked out of SI_TurretEnemyFactory; Destroy returns the turret only in that
        /// case.
        /// </summary>
        public bool Used { get; set; }
        #endregion

        #region Initialize
        public SI_TurretEnemy(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public SI_TurretEnemy(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        /// <summary>
        /// LoadStaticContent must run before the clone, because it is what sets CollisionFile. The
        /// children are built without joining the managers, and their transforms go into the static
        /// reset fields that AddToManagersBottomUp writes back.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            mCollision = CollisionFile.Clone();
            mLoot = new IxnoVik.Entities.Loots.NoLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
            mAI = new SpaceInvaderAI(ContentManagerName, false);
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
        /// CustomInitialize runs after the base add, so each add, new or from the pool, claims an
        /// instance slot and draws a fresh first-shot delay.
        /// </summary>
        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }

        /// <summary>
        /// Base entity, loot, AI, then CustomActivity, which syncs the instance model and runs the
        /// shot timer.
        /// </summary>
        public override void Activity()
        {
            base.Activity();
            Loot.Activity();
            mAI.Activity();
            CustomActivity();
        }

        /// <summary>
        /// Returns the turret to its pool if it came from there, tears down the children and
        /// shapes, and last frees the instance slot through CustomDestroy.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            if (Used)
            {
                IxnoVik.Factories.SI_TurretEnemyFactory.MakeUnused(this, false);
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
        /// Default stats. FloatLife 15 is what the hit methods count down: three hits of 5 go 10,
        /// 5, 0, and the third kills because zero counts.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            X = 0;
            Y = 0;
            model_name = "";
            Life = 15;
            HitRecoveryTime = 0.5f;
            FirePower = 5;
            Weight = 1f;
            DodgeDistance = 2f;
            // Sets the inherited score member, which KilledByPlayer reports.
            ScorePoints = 15;
            FloatLife = 15f;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = true;
            ArcadeWeight = 2;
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
            // NoLoot is added and placed like any loot child, but no drop rate or reward is set on
            // it.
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
            // The clone joins the managers, and its shapes attach to the turret so collision moves
            // with it.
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
            // A child still parented from an earlier use is left attached.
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
        /// Refreshes dependencies first so positions are current before the engine stops updating
        /// the turret, then converts the children.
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
        /// Loads the collision shapes and the static content of NoLoot and SpaceInvaderAI, then
        /// registers UnloadStaticContent with a non-global content manager at most once per load.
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SI_TurretEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Read before Load so the later block knows whether this call brought the file in.
                bool collisionFileExisted = FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/si_turretenemy/collisionfile.shcx", ContentManagerName);
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/si_turretenemy/collisionfile.shcx", ContentManagerName);
                IxnoVik.Entities.Loots.NoLoot.LoadStaticContent(contentManagerName);
                SpaceInvaderAI.LoadStaticContent(contentManagerName);
                if (!collisionFileExisted && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SI_TurretEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// Clearing both flags lets the next LoadStaticContent load and register again.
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
        /// Only "CollisionFile" is known; any other name returns null.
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
        private void CustomInitialize()
        {
            // First free slot by index, or -1 when all MAX_INSTANCES are taken; for example, with
            // slots 0 and 1 held, slot 2 is claimed.
            int free_slot = Array.IndexOf(_slot_used, false);
            if (_instance_generator != null && free_slot >= 0)
            {
                _slot = free_slot;
                _slot_used[_slot] = true;
                _instance_model = _instance_generator.GetInstance(_slot);
                _instance_model.DisplayModel(true);
                // Scale is set to 1 on every claim, whatever the slot held before.
                _instance_model.ScaleX = 1.0f;
                _instance_model.ScaleY = 1.0f;
                _instance_model.ScaleZ = 1.0f;
                _nb_instances++;
            }
            // Turrets do not all fire together: the first shot comes after a random part of the delay.
            _shoot_timer = SHOOT_DELAY * (float)FlatRedBallServices.Random.NextDouble();
        }

        private void CustomActivity()
        {
            // Copies the turret's position into its instance and turns it a quarter turn back from
            // RotationZ, so RotationZ π/2 gives the instance rotation 0.
            if (_instance_model != null)
            {
                _instance_model.Position = Position;
                _instance_model.RotationZ = RotationZ - MathHelper.PiOver2;
            }
            // The timer runs only while the turret is active and its AI is not in the EMP state.
            // An EMP pauses it without resetting, so the wait resumes where it stopped.
            if (IsActive && mAI.State != EnnemyState.EMP)
            {
                _shoot_timer -= TimeManager.SecondDifference;
                if (_shoot_timer <= 0f)
                {
                    // Resets to the full delay instead of carrying the overshoot: with 0.01 left
                    // and a 0.016 s frame, the timer reaches -0.006, a shot goes out, and the next
                    // comes 2 s later.
                    _shoot_timer = SHOOT_DELAY;
                    Shoot();
                }
            }
        }

        /// <summary>
        /// Effect flags are cleared and the model hidden before the slot is released, so the next
        /// turret to claim the slot starts without hit, EMP or slow looks.
        /// </summary>
        private void CustomDestroy()
        {
            if (_instance_model != null)
            {
                _instance_model.Hit = false;
                _instance_model.Emp = false;
                _instance_model.Slow = false;
                _instance_model.DisplayModel(false);
                _instance_model = null;
                _slot_used[_slot] = false;
                _slot = -1;
                _nb_instances--;
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        /// <summary>
        /// Reports the kill with this turret's score, with the EMP flag read from the drawable
        /// batch model when there is one and false otherwise. Without a game manager nothing is
        /// reported.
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
        /// EMP state as shown by the instance model; false for a turret that holds no slot.
        /// </summary>
        public override bool IsEmp { get { return (_instance_model != null) && _instance_model.Emp; } }

        /// <summary>
        /// Must run before turrets are added: it creates the shared generator with MAX_INSTANCES
        /// slots from the Invader_Turret model in the gameplay screen's enemy content.
        /// </summary>
        public static void InitInstances()
        {
            Vector3 size = new Vector3(50.0f);
            Vector3 rotation = new Vector3(0, 0, 0);
            Vector3 scale = new Vector3(1.0f);
            _instance_generator = RenderManager.Instance.AddInstancedModel("Enemies/Invader_Turret", RenderManager.MaterialType.EnnemyLambert, ref size, ref rotation, ref scale, MAX_INSTANCES, IxnoVik.Screens.GameplayScreen.EnemiesContent);
        }

        /// <summary>
        /// One bullet straight down the screen, the way the invaders march.
        /// </summary>
        public override void Shoot()
        {
            SingleEnemyBullet bullet = SingleEnemyBulletFactory.CreateNew();
            // Spawns one unit below the turret and 0.5 along Z, moving at (0, -10, 0).
            bullet.Shoot(Position + new Vector3(0f, -1f, 0.5f), new Vector3(0f, -SHOOT_SPEED, 0f));
        }

        /// <summary>
        /// Same life and flash handling as HitByPlayer, but the killing hit ends in Killed(true)
        /// rather than KilledByPlayer, so no score is reported here.
        /// </summary>
        public override bool Hit(float life_lost)
        {
            FloatLife -= life_lost;
            if (_instance_model != null)
            {
                _instance_model.EnableHit();
            }
            if (FloatLife <= 0.0f)
            {
                Killed(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only on the hit that brings FloatLife to zero or below, after
        /// KilledByPlayer has reported the score.
        /// </summary>
        public override bool HitByPlayer(float life_lost)
        {
            FloatLife -= life_lost;
            if (_instance_model != null)
            {
                _instance_model.EnableHit();
            }
            if (FloatLife <= 0.0f)
            {
                KilledByPlayer();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The AI gets the EMP and the instance shows it; that instance flag is also what IsEmp
        /// reads.
        /// </summary>
        public override void ActivateEMP()
        {
            mAI.ActivateEMP();
            if (_instance_model != null)
            {
                _instance_model.Emp = true;
            }
        }

        /// <summary>
        /// Clears only the instance's EMP look; the AI is not called.
        /// </summary>
        public override void DesactivateEMP()
        {
            if (_instance_model != null)
            {
                _instance_model.Emp = false;
            }
        }

        /// <summary>
        /// Same pairing for slow: the AI effect, plus the instance flag when a slot is held.
        /// </summary>
        public override void ActivateSlow()
        {
            mAI.ActivateSlow();
            if (_instance_model != null)
            {
                _instance_model.Slow = true;
            }
        }

        /// <summary>
        /// Clears only the slow look on the instance.
        /// </summary>
        public override void DesactivateSlow()
        {
            if (_instance_model != null)
            {
                _instance_model.Slow = false;
            }
        }
        #endregion
    }
}
