/*
 * Runs a pooled triangle-shaped enemy whose three-blade shield opens when its AI target comes
 * close and closes again when the target moves away. Shape collections are loaded once per content
 * manager into static fields. Each instance clones them and creates its own XP loot and AI child,
 * then attaches those children when the enemy is added to a layer. Each frame, Activity updates
 * the base, the loot and the AI, then drives a timer state machine. It runs Wander, then Pause
 * (opening), then Chasing, then Hiding (closing), then back to Wander. The machine animates the
 * shield bones, the body collision radius, the spin speed and the self-illumination.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;

using FlatRedBall.Math.Splines;
using Screens = IxnoVik.Screens;

using NorroLor;

using IxnoVik.Entities.Loots;
using FlatRedBall.Math.Geometry;
using IxnoVik.Factories;
using IxnoVik.Entities.AI;
using IxnoVik.GraphicEngine;
using FlatRedBall.Graphics;

#endregion

namespace IxnoVik.Entities.Enemies
{
    public class TriangleEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        #region Fields

        /// <summary>
        /// Seconds an opening or closing animation lasts; it is also the divisor that turns the
        /// remaining timer into animation progress.
        /// </summary>
        const float OPENING_TIME = 1.0f;
        /// <summary>
        /// Radius of the body collision circle (Collision.Circles[0]) when fully open.
        /// CLOSED_RADIUS is its radius when shut.
        /// </summary>
        const float OPENED_RADIUS = 3.0f;
        const float CLOSED_RADIUS = 0.5f;
        /// <summary>
        /// Distance from the AI target position below which a wandering enemy opens, and above
        /// which a chasing enemy closes.
        /// </summary>
        const float OPENING_DIST = 7.0f;
        /// <summary>
        /// Seconds the timer is reloaded with when opening finishes, so the enemy stays open at
        /// least this long before distance is checked again.
        /// </summary>
        const float OPENED_MIN_TIME = 5.0f;

        /// <summary>
        /// Guards the unload-registration flag in LoadStaticContent.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;

        // This is made static so that static lazy-loaded content can access it.
        public static new string ContentManagerName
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

        /// <summary>
        /// Set before the files are loaded, so later calls to LoadStaticContent skip loading until
        /// UnloadStaticContent clears it.
        /// </summary>
        static bool IsStaticContentLoaded = false;
        #endregion

        #region Properties

        // Static Collisions

        static ShapeCollection CollisionFile;
        /// <summary>
        /// Static collections shared by all instances; InitializeEntity clones them, so
        /// per-instance changes never touch the loaded originals.
        /// </summary>
        static ShapeCollection ShellCollisionFile;
        static ShapeCollection ShieldCollectionFile;
        /// <summary>
        /// Per-instance clone of ShellCollisionFile, attached to the entity and hidden in
        /// CustomInitialize.
        /// </summary>
        FlatRedBall.Math.Geometry.ShapeCollection ShellCollision;
        public TriangleAI AI { get { return mAI; } }
        private TriangleAI mAI;

        /// <summary>
        /// Transforms and velocities the loot had right after creation. They are copied in
        /// InitializeEntity and written back in AddToManagersBottomUp before the loot is attached.
        /// Because the fields are static, each InitializeEntity overwrites them for all instances.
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
        /// The same saved values for the AI child, restored in AddToManagersBottomUp before it is
        /// attached.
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

        public FlatRedBall.Math.Geometry.Circle HitCollision { get { return mHitCollision; } }
        /// <summary>
        /// Clone of the circle named "Circle1" from the shield collection, attached to the entity
        /// and kept separate from the body Collision.
        /// </summary>
        FlatRedBall.Math.Geometry.Circle mHitCollision;

        /// <summary>
        /// Countdown in seconds. While it is above zero, CustomActivity animates the Pause or
        /// Hiding state or holds the Chasing state. At zero, distance to the target decides the
        /// next transition.
        /// </summary>
        private float _timer;

        /// <summary>
        /// True while the blades are closed. It is cleared when opening finishes or an EMP hits,
        /// and set again when closing finishes or the EMP ends.
        /// </summary>
        private bool _shielded;
        public bool IsShielded
        {
            get { return _shielded; }
        }

        private NorroLor.SPG_ModelDrawableBatch _shield;
        /// <summary>
        /// Bind-pose transforms of the three shield bones, captured once per shield model.
        /// Animation offsets are multiplied onto these, and EMP restores them directly.
        /// </summary>
        private Matrix _original_blade1_transform;
        private Matrix _original_blade2_transform;
        private Matrix _original_blade3_transform;

        /// <summary>
        /// Score passed to the ScoreManager on a player kill.
        /// </summary>
        public static int ScorePoints = 300;
        public static int ArcadeWeight = 15;
        public override int GetArcadeWeight()
        {
            return ArcadeWeight;
        }
        /// <summary>
        /// Pool bookkeeping; Destroy hands the instance back to TriangleEnemyFactory only while
        /// Used is true.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }

        /// <summary>
        /// Reports slowed whenever the AI's SlowPower differs from exactly 1.0.
        /// </summary>
        public override bool Slowed
        {
            get { return AI.SlowPower != 1.0f; }
        }
        #endregion

        #region Event Handlers and Methods

        public TriangleEnemy(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public TriangleEnemy(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            // Stores the name statically so LoadStaticContent and UnloadStaticContent can use it.
            ContentManagerName = contentManagerName;

        }

        /// <summary>
        /// Initialisation autre que graphique
        /// </summary>
        /// <param name="addToManagers"></param>
        protected override void InitializeEntity(bool addToManagers)
        {
            // Must run before the clones below, because the static collections stay null until the
            // first load.
            LoadStaticContent(ContentManagerName);

            // Collision à définir spécifiquement par classe pour l'instant
            mCollision = CollisionFile.Clone();
            // Each instance gets its own copy of the shell shapes so attaching and hiding them
            // doesn't alter the shared file.
            ShellCollision = ShellCollisionFile.Clone();

            // Loot partagé par toutes les entités de ce type
            mLoot = new XPLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";

            // AI à définir spécifiquement par classe pour l'instant
            mAI = new TriangleAI(ContentManagerName, false);
            mAI.Name = "mAI";

            // Collision à double trigger (cercle extérieur et cercle extérieur de l'ouin-ouin)
            mHitCollision = ShieldCollectionFile.Circles.FindByName("Circle1").Clone();

            // Valeurs CloneOnAttachLoot à remettre en place à la fin du cloning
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

            // Valeurs CloneOnAttachAI à remettre en place à la fin du cloning
            AIXReset = AI.X;
            AIYReset = AI.Y;
            AIZReset = AI.Z;
            AIXVelocityReset = AI.XVelocity;
            AIYVelocityReset = AI.YVelocity;
            AIZVelocityReset = AI.ZVelocity;
            AIRotationXReset = AI.RotationX;
            AIRotationYReset = AI.RotationY;
            AIRotationZReset = AI.RotationZ;
            AIRotationXVelocityReset = AI.RotationXVelocity;
            AIRotationYVelocityReset = AI.RotationYVelocity;
            AIRotationZVelocityReset = AI.RotationZVelocity;

            // Called last so the loot, AI and collision clones already exist when base
            // initialization runs.
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(Layer layerToAddTo)
        {
            // The layer is recorded before the base call, and CustomInitialize runs after it.
            // Every add therefore builds a new shield model, which CustomDestroy later removes.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }

        public override void Activity()
        {
            // The base update runs first, then the loot, then the AI, so CustomActivity reads AI
            // state and target position already updated this frame.
            base.Activity();

            Loot.Activity();

            AI.Activity();

            // generated chaque cycle
            CustomActivity();
        }

        public override void Destroy()
        {
            // Base teardown comes first; the instance then returns to the pool, and its children,
            // shapes and shield model are released.
            base.Destroy();

            if (Used)
            {
                // Marks this instance free in the factory pool so it can be reused instead of
                // reallocated.
                TriangleEnemyFactory.MakeUnused(this, false);
            }

            if (Loot != null)
            {
                Loot.Destroy();
            }

            if (Collision != null)
            {
                Collision.RemoveFromManagers(false);
            }

            if (ShellCollision != null)
            {
                ShellCollision.RemoveFromManagers(false);
            }

            if (AI != null)
            {
                AI.Destroy();
            }

            if (HitCollision != null)
            {
                // HitCollision is removed through ShapeManager because it is a single circle, not
                // a ShapeCollection like the two collisions above.
                FlatRedBall.Math.Geometry.ShapeManager.Remove(HitCollision);
            }

            CustomDestroy();
        }

        /// <summary>
        /// Propriétés communes à ce type d'entité
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();

            // Places a reused instance back at the origin before gameplay code positions it.
            X = 0;
            Y = 0;

            model_name = "Triangle";
            Life = 10;
            HitRecoveryTime = 0.5f;
            FirePower = 5;
            Weight = 1;
            DodgeDistance = 2.5f;
            FloatLife = 50f;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = true;
            // Every kill drops loot (rate 1.0) worth 2 XP. AddToManagersBottomUp sets the same two
            // values again on each add.
            Loot.DropRate = 1.0f;
            Loot.XPReward = 2;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            // remember CloneOnAttach position/velocity of this entity
            float cached_rot_x = RotationX;
            float cached_rot_y = RotationY;
            float cached_rot_z = RotationZ;

            float cached_x = X;
            float cached_y = Y;
            float cached_z = Z;

            // reset position/velocity of this entity
            X = 0;
            Y = 0;
            Z = 0;

            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;

            // Attach spé/sous-object/collision à QWERTY
            // Les objets attachés à la collision seront attachés aux 2 objets à la fois : la collision et QWERTY

            // Loot
            mLoot.AddToManagers(layerToAddTo);
            // Reapplied on every add because a pooled instance keeps its loot object between uses.
            mLoot.DropRate = 1.0f;
            mLoot.XPReward = 2;

            // Restoring the creation-time loot transform makes the relative offset the same on
            // every reuse, whatever the loot did during the previous life.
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

            // Attaches only once; a pooled instance re-added later keeps its existing parent link.
            if (mLoot.Parent == null)
            {
                mLoot.AttachTo(this, true);
            }

            // Collision
            mCollision.AddToManagers(layerToAddTo);
            // Attaches only the shapes that have no parent yet, so repeated adds don't attach a
            // shape twice.
            mCollision.AttachAllDetachedTo(this, true);

            ShellCollision.AddToManagers(layerToAddTo);
            ShellCollision.AttachAllDetachedTo(this, true);

            // AI
            mAI.AddToManagers(layerToAddTo);
            // Same restore-then-attach pattern as the loot, giving the AI a fixed offset from the
            // enemy on every add.
            AI.X = AIXReset;
            AI.Y = AIYReset;
            AI.Z = AIZReset;
            AI.XVelocity = AIXVelocityReset;
            AI.YVelocity = AIYVelocityReset;
            AI.ZVelocity = AIZVelocityReset;
            AI.RotationX = AIRotationXReset;
            AI.RotationY = AIRotationYReset;
            AI.RotationZ = AIRotationZReset;
            AI.RotationXVelocity = AIRotationXVelocityReset;
            AI.RotationYVelocity = AIRotationYVelocityReset;
            AI.RotationZVelocity = AIRotationZVelocityReset;

            if (mAI.Parent == null)
            {
                mAI.AttachTo(this, true);
            }

            // HitCollision
            ShapeManager.AddToLayer(mHitCollision, layerToAddTo);

            if (mHitCollision.Parent == null)
            {
                mHitCollision.AttachTo(this, true);
            }

            // reset position for this entity
            X = cached_x; 
            Y = cached_y;
            Z = cached_z;

            RotationX = cached_rot_x;
            RotationY = cached_rot_y;
            RotationZ = cached_rot_z;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Forces attached transforms up to date before the entity stops being updated
            // automatically, so children freeze at their correct positions.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            // Converts both child entities too, so they also stop receiving automatic updates.
            Loot.ConvertToManuallyUpdated();
            AI.ConvertToManuallyUpdated();
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            // The name is updated even when the content is already loaded, so unload and later
            // loads use the latest manager.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;

                lock (mLockObject)
                {
                    // Unload registration is skipped for the global content manager. The flag and
                    // lock keep the callback from being added twice for one load cycle.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TriangleEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Becomes true if any of the three files was not already in the manager, meaning
                // this call really loaded something that needs unloading.
                bool registerUnload = false;

                if (FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/enemies/triangleenemy/collisionfile.shcx", ContentManagerName) == false)
                {
                    registerUnload = true;
                }
                CollisionFile = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/enemies/triangleenemy/collisionfile.shcx", ContentManagerName);
                
                if (FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/enemies/triangleenemy/shellcollisionfile.shcx", ContentManagerName) == false)
                {
                    registerUnload = true;
                }
                ShellCollisionFile = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/enemies/triangleenemy/shellcollisionfile.shcx", ContentManagerName);
                if (FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/enemies/triangleenemy/shieldcollectionfile.shcx", ContentManagerName) == false)
                {
                    registerUnload = true;
                }
                ShieldCollectionFile = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/enemies/triangleenemy/shieldcollectionfile.shcx", ContentManagerName);
                // Child entity types share the same content manager, so their static content is
                // loaded alongside this type's.
                XPLoot.LoadStaticContent(contentManagerName);
                TriangleAI.LoadStaticContent(contentManagerName);
                // Repeats the guarded registration after loading. If the earlier block already
                // registered, the flag check makes this a no-op.
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TriangleEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }


                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent reload the files and register
            // the unload callback again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                // Passes true to RemoveFromManagers for any manager whose name is not "Global".
                CollisionFile.RemoveFromManagers( ContentManagerName != "Global");
                CollisionFile = null;
            }
            if (ShellCollisionFile != null)
            {
                ShellCollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                ShellCollisionFile = null;
            }
            if (ShieldCollectionFile != null)
            {
                ShieldCollectionFile.RemoveFromManagers(ContentManagerName != "Global");
                ShieldCollectionFile = null;
            }

        }

        /// <summary>
        /// Looks up one of the three static shape collections by its field name and returns null
        /// for any other name.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            switch(memberName)
            {
                case "CollisionFile":
                    return CollisionFile;
                case "ShellCollisionFile":
                    return ShellCollisionFile;
                case "ShieldCollectionFile":
                    return ShieldCollectionFile;
                default:
                    return null;
            }
        }

        private object GetMember(string memberName)
        {
            return null;
        }

        private void CustomInitialize()
        {
            // model setting
            _nb_models = 2;
            RotationZVelocity = 0.5f;
            ShellCollision.Visible = false;
            Collision.Visible = false;
            HitCollision.Visible = false;

            // A new or reused enemy starts closed, matching the Wander state it returns to after
            // Hiding.
            _shielded = true;

            // timer reset
            _timer = 0.0f;

            // build shield model
            _shield = RenderManager.Instance.AddModel(
                "Enemies/Triangle_Shield", 
                RenderManager.MaterialType.Default, 
                Vector3.Zero, 
                Vector3.Zero, 
                Vector3.One, 
                Screens.GameplayScreen.EnemiesContent);
            // Drawn at 0.95 alpha with additive blending and the triangle shield's own sort value.
            _shield.SetAlpha(0.95f, BlendState.Additive, RenderManager.ModelAlphaSortValue.Shield_Triangle);
            
            // store bones initial transform
            _original_blade1_transform = _shield.CurrentSPGModel.CurrentModel.Bones["Triangle_Shield_1"].Transform;
            _original_blade2_transform = _shield.CurrentSPGModel.CurrentModel.Bones["Triangle_Shield_2"].Transform;
            _original_blade3_transform = _shield.CurrentSPGModel.CurrentModel.Bones["Triangle_Shield_3"].Transform;
            
            // disable selfillum on enemy model
            _drawable_batch.CurrentSPGModel.EnableSelfIllumeMap(false);
        }
        
        private void CustomActivity()
        {
            // An inactive enemy hides its shield and skips all state and follow logic for the
            // frame.
            if (!IsActive)
            {
                if (_shield != null)
                    _shield.Visible = false;
                return;
            }

            if (_timer > 0.0f)
            {
                // The timer is clamped to exactly 0.0f below, which is what lets the == 0.0f
                // checks fire once the countdown ends.
                _timer -= TimeManager.SecondDifference;

                if (_timer < 0.0f)
                    _timer = 0.0f;

                switch (AI.State)
                {
                    // Ajoute un z propertionnel à la fermeture
                    case EnnemyState.Hiding:
                        {
                            Matrix translation_matrix = Matrix.CreateTranslation(0.0f, 0.0f, -2.0f * _timer / OPENING_TIME);
                            // Model transform slots 1, 2 and 3 receive the saved transforms of
                            // bones 3, 2 and 1 respectively.
                            _shield.CurrentSPGModel.ModelTransforms[1] = translation_matrix * _original_blade3_transform;
                            _shield.CurrentSPGModel.ModelTransforms[2] = translation_matrix * _original_blade2_transform;
                            _shield.CurrentSPGModel.ModelTransforms[3] = translation_matrix * _original_blade1_transform;
                            Collision.Circles[0].Radius = CLOSED_RADIUS + (OPENED_RADIUS - CLOSED_RADIUS) * _timer / OPENING_TIME;

                            if (_timer == 0.0f)
                            {
                                // Closing is complete: the enemy resumes slow wandering with the
                                // shield marked up and self-illumination off.
                                AI.State = EnnemyState.Wander;
                                RotationZVelocity = 0.5f;
                                _shielded = true;
                                _drawable_batch.CurrentSPGModel.EnableSelfIllumeMap(false);
                            }
                        }
                        break;

                    // Ajoute un z propertionnel à l'ouverture
                    case EnnemyState.Pause:
                        {
                            Matrix translation_matrix = Matrix.CreateTranslation(0.0f, 0.0f, -2.0f * (1.0f - _timer) / OPENING_TIME);
                            _shield.CurrentSPGModel.ModelTransforms[1] = translation_matrix * _original_blade3_transform;
                            _shield.CurrentSPGModel.ModelTransforms[2] = translation_matrix * _original_blade2_transform;
                            _shield.CurrentSPGModel.ModelTransforms[3] = translation_matrix * _original_blade1_transform;
                            Collision.Circles[0].Radius = CLOSED_RADIUS + (OPENED_RADIUS - CLOSED_RADIUS) * (1.0f - _timer) / OPENING_TIME;

                            if (_timer == 0.0f)
                            {
                                // Opening is complete: the enemy spins fast, chases, and drops the
                                // shield. Reloading the timer to 5 keeps the timer branch running,
                                // and Chasing hits the default case there, so no distance check
                                // happens for those seconds.
                                AI.State = EnnemyState.Chasing;
                                RotationZVelocity = 8f;
                                _timer = OPENED_MIN_TIME;
                                _shielded = false;
                                _drawable_batch.CurrentSPGModel.EnableSelfIllumeMap(true);
                            }
                        }
                        break;

                    default: 
                        break;
                }
            }
            else
            {
                // Full 3D distance between the AI's target position and the enemy, compared
                // against OPENING_DIST. For example, a target 6 units away starts opening from
                // Wander, while 8 units away starts closing from Chasing.
                float distance = Vector3.Distance(AI.TargetPosition, this.Position);
                switch (AI.State)
                {
                    case EnnemyState.Wander:
                        {
                            if (distance < OPENING_DIST)
                            {
                                StartOpening();
                            }
                        }
                        break;

                    case EnnemyState.Chasing:
                        {
                            if (distance > OPENING_DIST)
                            {
                                StartClosing();
                            }
                        }
                        break;

                    // Pause and Hiding only move on through the timer branch above, so distance is
                    // ignored in those states.
                    default: break;
                }
            }

            // Update model info
            if (_shield != null)
            {
                _shield.Position = _drawable_batch.Position;
                _shield.RotationZ = _drawable_batch.RotationZ;
            }
        }

        private void CustomDestroy()
        {
            // Spin is stopped and the shield model released so a pooled instance starts clean when
            // CustomInitialize builds a new shield.
            RotationZVelocity = 0.0f;

            if (_shield != null)
            {
                RenderManager.Instance.RemoveModel(_shield);
                _shield = null;
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        /// <summary>
        /// An EMP forces the open-but-unshielded look without any animation: the collision shrinks
        /// to CLOSED_RADIUS, the bones snap to their saved pose, slow spin resumes, and the shield
        /// is hidden.
        /// </summary>
        public sealed override void ActivateEMP()
        {
            AI.ActivateEMP();
            _drawable_batch.CurrentSPGModel.EnableEmp(true);

            // clear shielded state
            _shielded = false;

            // clear body collision
            Collision.Circles[0].Radius = CLOSED_RADIUS;

            // reset bones transforms
            _shield.CurrentSPGModel.ModelTransforms[1] = _original_blade3_transform;
            _shield.CurrentSPGModel.ModelTransforms[2] = _original_blade2_transform;
            _shield.CurrentSPGModel.ModelTransforms[3] = _original_blade1_transform;
            
            // restart rotation
            RotationZVelocity = 0.5f;

            if (_shield != null)
                _shield.Visible = false;
        }

        /// <summary>
        /// Ending the EMP shows the shield again and marks the enemy shielded, but leaves the AI
        /// state, timer and radius as they are.
        /// </summary>
        public sealed override void DesactivateEMP()
        {
            if (_drawable_batch != null)
                _drawable_batch.CurrentSPGModel.EnableEmp(false);

            if (_shield != null)
            {
                _shield.Visible = true;
                _shielded = true;
            }
        }

        public sealed override void ActivateSlow()
        {
            AI.ActivateSlow();
            _drawable_batch.CurrentSPGModel.EnableSlow(true);
        }

        /// <summary>
        /// Opening starts the one-second Pause animation, stops the spin, and plays the opening
        /// sound at (X, 0, Y), so the entity's Y becomes the emitter's Z.
        /// </summary>
        public void StartOpening()
        {
            _timer = OPENING_TIME;
            AI.State = EnnemyState.Pause;
            RotationZVelocity = 0;
            SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0.0f, Y);
            SP_Game.AudioManager.Play3DSound("Ennemy_Triangle_Open_01");
        }

        /// <summary>
        /// Closing starts the one-second Hiding animation with the spin stopped; slow spin resumes
        /// only when the timer reaches zero.
        /// </summary>
        public void StartClosing()
        {
            _timer = OPENING_TIME;
            AI.State = EnnemyState.Hiding;
            RotationZVelocity = 0;
        }

        public sealed override void KilledByPlayer()
        {
            base.KilledByPlayer();

            // No score is recorded without a game manager. The EMP flag is read from the body
            // model when one exists and treated as false otherwise.
            if (_gm == null) return;
            if(_drawable_batch != null)
                _gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
            else
                _gm.ScoreManager.KillEnemy(ScorePoints, false, Position);
        }

        #endregion
    }
}
