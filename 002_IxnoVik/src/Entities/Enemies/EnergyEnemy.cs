/*
 * Defines a pooled enemy with an XP loot child and an EnergyAI child. On death it can release a
 * loot carrier. InitializeEntity clones the shared collision shapes, builds both children without
 * adding them to managers and records their starting transforms into static reset fields.
 * AddToManagersBottomUp adds the children, restores them from those values and attaches them to
 * the enemy. Activity runs the base first, then the loot, then the AI. Destroy returns a used
 * instance to EnergyEnemyFactory and tears down the children and collision. The slow, EMP and kill
 * handlers forward to the AI and to the current model's shader state.
 */
using System;

using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using IxnoVik.Entities.Loots;
using IxnoVik.Entities.AI;
using FlatRedBall.Math;
using IxnoVik.Factories;

namespace IxnoVik.Entities.Enemies
{
    public class EnergyEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        #region Enums

        // None

        #endregion
        #region Variables

        private static object mLockObject = new object();
        /// <summary>
        /// Set after the unload callback is registered with a non-global manager; reset by
        /// UnloadStaticContent.
        /// </summary>
        private static bool mHasRegisteredUnload = false;

        private static bool IsStaticContentLoaded = false;
        /// <summary>
        /// Shared collision template loaded once per load cycle; each instance works on its own
        /// clone in mCollision.
        /// </summary>
        private static ShapeCollection ShapeCollectionFile;
        // This is made static so all leads can use it
        private static float LootXReset;
        /// <summary>
        /// The loot reset values are static, so each newly initialised EnergyEnemy overwrites them
        /// with its fresh loot's starting values, and every instance restores from the latest set.
        /// </summary>
        private static float LootYReset;
        private static float LootZReset;
        private static float LootXVelocityReset;
        private static float LootYVelocityReset;
        private static float LootZVelocityReset;
        private static float LootRotationXReset;
        private static float LootRotationYReset;
        private static float LootRotationZReset;
        private static float LootRotationXVelocityReset;
        private static float LootRotationYVelocityReset;
        private static float LootRotationZVelocityReset;

        /// <summary>
        /// Created in InitializeEntity and attached as a child in AddToManagersBottomUp.
        /// </summary>
        EnergyAI mAI;
        public EnergyAI AI
        {
            get { return mAI; }
        }

        /// <summary>
        /// Index and Used serve the pool; Destroy checks Used to decide whether to hand the
        /// instance back to the factory.
        /// </summary>
        public int Index
        {
            get;
            set;
        }
        public bool Used
        {
            get;
            set;
        }

        // This is made static so all leads can use it
        private static float AIXReset;
        /// <summary>
        /// Like the loot values, these are overwritten by every InitializeEntity and are read back
        /// in AddToManagersBottomUp.
        /// </summary>
        private static float AIYReset;
        private static float AIZReset;
        private static float AIXVelocityReset;
        private static float AIYVelocityReset;
        private static float AIZVelocityReset;
        private static float AIRotationXReset;
        private static float AIRotationYReset;
        private static float AIRotationZReset;
        private static float AIRotationXVelocityReset;
        private static float AIRotationYVelocityReset;
        private static float AIRotationZVelocityReset;
        #endregion


        public static string ContentManagerName
        {
            get
            {
                return BaseEnemy.ContentManagerName;
            }
            set
            {
                // Stored on BaseEnemy, so every enemy type reads and writes the same content
                // manager name.
                BaseEnemy.ContentManagerName = value;
            }
        }
        public EnergyEnemy(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }
        public EnergyEnemy(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content must be loaded first because the next line clones
            // ShapeCollectionFile.
            LoadStaticContent(ContentManagerName);
            mCollision = ShapeCollectionFile.Clone();
            // Both children are created with addToManagers false; AddToManagersBottomUp adds and
            // attaches them later.
            mLoot = new XPLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
            mAI = new EnergyAI(ContentManagerName, false);
            mAI.Name = "mAI";
            
            // After creation, the component needs to be assigned its starting values.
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
            // Captured right after construction, these are the AI's default transform and
            // velocities, which are reapplied each time the enemy is added.
            AIXReset = this.AI.X;
            AIYReset = this.AI.Y;
            AIZReset = this.AI.Z;
            AIXVelocityReset = this.AI.XVelocity;
            AIYVelocityReset = this.AI.YVelocity;
            AIZVelocityReset = this.AI.ZVelocity;
            AIRotationXReset = this.AI.RotationX;
            AIRotationYReset = this.AI.RotationY;
            AIRotationZReset = this.AI.RotationZ;
            AIRotationXVelocityReset = this.AI.RotationXVelocity;
            AIRotationYVelocityReset = this.AI.RotationYVelocity;
            AIRotationZVelocityReset = this.AI.RotationZVelocity;

            base.InitializeEntity(addToManagers);
        }
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo) 
        { 
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }
        public override void Activity ()
        { 
            base.Activity();
            // The children are updated after the base Activity, and the AI after the loot.
            Loot.Activity();
            this.AI.Activity();
            
            CustomActivity();
        }
        public override void Destroy ()
        { 
            base.Destroy();

            // A pooled instance is first returned to EnergyEnemyFactory, then its children and
            // collision are torn down.
            if (Used) IxnoVik.Factories.EnergyEnemyFactory.MakeUnused(this, false);
            if (Loot != null)
            {
                Loot.Destroy();
            }
            if (Collision != null)
            {
                // The false flag keeps the cloned collection's contents in place while removing it
                // from the managers.
                Collision.RemoveFromManagers(false);
            }
            if (this.AI != null)
            {
                this.AI.Destroy();
            }
            CustomDestroy();
        }
        public override void PostInitialize ()
        { 
            base.PostInitialize();

            // Moved to the origin after the base PostInitialize; the caller sets the real spawn
            // position afterwards.
            X = 0;
            Y = 0;
    

            model_name = "Energy_Enemy";
            #region Enemy init here

            // Stats are reapplied here on every PostInitialize, so a pooled instance starts each
            // reuse with these values.
            Life = 10;
            HitRecoveryTime = 0.5f;
            FirePower = 5;
            Weight = 1;
            DodgeDistance = 2f;
            ScorePoints = 10;


            FloatLife = 100;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = true;
            ArcadeWeight = 2;
            // A DropRate of 1 and an XPReward of 3 are also set again in AddToManagersBottomUp.
            Loot.DropRate = 1;
            Loot.XPReward = 3;
                

            #endregion

            
            
        }
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo) 
        { 
            base.AddToManagersBottomUp(layerToAddTo);
            // The enemy's transform is zeroed while the children are attached, so the relative
            // offsets they get match their reset positions; the transform is restored at the end.
            float old_rot_x = RotationX;
            float old_rot_y = RotationY;
            float old_rot_z = RotationZ;
            float old_x = X;
            float old_y = Y;
            float old_z = Z;
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            // The loot is added before its reset values are applied, so the values set by
            // AddToManagers do not survive.
            mLoot.AddToManagers(layerToAddTo);

            mLoot.DropRate = 1;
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
            // Attached only if it has no parent, so reuse does not re-parent it.
            if (mLoot.Parent == null)
            {
                mLoot.AttachTo(this, true);
            }
            mCollision.AddToManagers(layerToAddTo);
            // Only shapes without a parent are attached, so shapes left attached from an earlier
            // pass are not attached twice.
            mCollision.AttachAllDetachedTo(this, true);
            mAI.AddToManagers(layerToAddTo);
            this.AI.X = AIXReset;
            this.AI.Y = AIYReset;
            this.AI.Z = AIZReset;
            this.AI.XVelocity = AIXVelocityReset;
            this.AI.YVelocity = AIYVelocityReset;
            this.AI.ZVelocity = AIZVelocityReset;
            this.AI.RotationX = AIRotationXReset;
            this.AI.RotationY = AIRotationYReset;
            this.AI.RotationZ = AIRotationZReset;
            this.AI.RotationXVelocity = AIRotationXVelocityReset;
            this.AI.RotationYVelocity = AIRotationYVelocityReset;
            this.AI.RotationZVelocity = AIRotationZVelocityReset;
            if (mAI.Parent == null)
            {
                mAI.AttachTo(this, true);
            }
            X = old_x;
            Y = old_y;
            Z = old_z;
            RotationX = old_rot_x;
            RotationY = old_rot_y;
            RotationZ = old_rot_z;
        }
        public override void ConvertToManuallyUpdated ()
        { 
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            // Both children are switched to manual updates with the enemy, otherwise they would
            // still be updated automatically.
            Loot.ConvertToManuallyUpdated();
            this.AI.ConvertToManuallyUpdated();
        }
        public static void LoadStaticContent (string contentManagerName) 
        { 
            ContentManagerName = contentManagerName;
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EnergyEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool shouldLoad = false;
                // shouldLoad marks whether this call is the first to load the file into the named
                // manager.
                if (!FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/enemies/energyenemy/shapecollectionfile.shcx", ContentManagerName))
                {
                    shouldLoad = true;
                }
                ShapeCollectionFile = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/enemies/energyenemy/shapecollectionfile.shcx", ContentManagerName);
                
                // The child types load their own static content inside this once-per-cycle block.
                XPLoot.LoadStaticContent(contentManagerName);
                EnergyAI.LoadStaticContent(contentManagerName);

                if (shouldLoad && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EnergyEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent () 
        { 
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (ShapeCollectionFile != null)
            {
                // The flag passed is true for any manager name other than "Global".
                ShapeCollectionFile.RemoveFromManagers(ContentManagerName != "Global");
                ShapeCollectionFile = null;
            }
        }
        /// <summary>
        /// Name-based lookup that returns the shared shape file for "ShapeCollectionFile" and null
        /// otherwise.
        /// </summary>
        public static object GetStaticMember (string memberName) 
        { 
            switch(memberName)
            {
                case "ShapeCollectionFile":
                    return ShapeCollectionFile;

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
        public override bool Slowed
        {
            get
            {
                // Any SlowPower other than exactly 1.0 counts as slowed; for example, 0.5 is
                // slowed and 1.0 is not.
                return this.AI.SlowPower != 1.0f;
            }
        }

        private void CustomInitialize()
        {

        }
        private void CustomActivity()
        {
        }
        private void CustomDestroy()
	    {
	    }
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }


        #region Actions

        public void Drop()
        {
            // The sound is placed at the enemy's X/Y mapped onto the audio X/Z plane.
            SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(X, 0.0f, Y);
            SP_Game.AudioManager.Play3DSound("Ennemy_EnergyBox_Drop_01");

            // A ChaseEnemy from the factory acts as the loot carrier: its model is hidden and
            // unloaded and its mode is set to Loot, so only its loot is left.
            ChaseEnemy enemy = IxnoVik.Factories.ChaseEnemyFactory.CreateNew();

            enemy.Model.Visible = false;
            enemy.UnloadEnemyModel();
            enemy.CurrentMode = BaseEnemy.EnemyMode.Loot;

            enemy.Position = this.Position;
            enemy.RotationZ = 0.0f;
            // The carrier and its loot are placed at this enemy's position with Z at 0.8; one
            // Activity pass each applies the new state straight away.
            enemy.Z = 0.8f;
            enemy.Activity();
            enemy.Loot.Activate();
            enemy.Loot.X = this.X;
            enemy.Loot.Y = this.Y;
            enemy.Loot.Z = 0.8f;
            enemy.Loot.Activity();
        }
        public override sealed void ActivateEMP()
        {
            // The AI gets the effect and the current model shows it; _drawable_batch must be
            // non-null here.
            this.AI.ActivateEMP();
            _drawable_batch.CurrentSPGModel.EnableEmp(true);
        }
        public override sealed void ActivateSlow()
        {
            this.AI.ActivateSlow();
            _drawable_batch.CurrentSPGModel.EnableSlow(true);
        }
        public override sealed void KilledByPlayer()
        {
            base.KilledByPlayer();
            // The AI sound is stopped even when no game manager is present.
            AI.KillSound();

            // Without a game manager no score is recorded.
            if (_gm == null) return;

            // The EMP state of the current model is passed to the score manager; with no drawable
            // batch, false is passed.
            if (_drawable_batch != null)
                _gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
            else
                _gm.ScoreManager.KillEnemy(ScorePoints, false, Position);
        }
        #endregion
    }
}
