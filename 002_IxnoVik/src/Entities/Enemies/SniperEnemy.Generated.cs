/*
 * Defines a pooled ranged enemy that owns an XP loot child, a SniperAI child and collision shapes
 * cloned from a shared file. InitializeEntity builds the children and snapshots their transforms
 * into static reset fields. AddToManagersBottomUp re-adds the children, restores those snapshots
 * and attaches them, so an instance reused from the pool starts from the same child layout. Each
 * frame the base, loot and AI update before CustomActivity, which stretches a red lightning bolt
 * from the enemy to the AI's target while the AI is in its Shoot state. Destroy hands a used
 * instance back to SniperEnemyFactory and tears down the children and the bolt.
 */
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Loots;
using IxnoVik.Entities.AI;
using Microsoft.Xna.Framework.Graphics;

namespace IxnoVik.Entities.Enemies
{
	public class SniperEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
	{
        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Forwards to BaseEnemy's static name, so a set here changes the value for every class
            // reading that base property.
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
        /// Created and added to the render manager's FX batch in CustomInitialize, and removed from
        /// it in CustomDestroy.
        /// </summary>
        public NorroLor.SPG_LightningBolt Bolt;
        public IxnoVik.Entities.AI.SniperAI AI
        {
            get
            {
                return mAI;
            }
        }

        #region ShapeCollection Methods and Properties
        /// <summary>
        /// Loaded in LoadStaticContent; each instance works on its own clone rather than on this
        /// object.
        /// </summary>
        private static FlatRedBall.Math.Geometry.ShapeCollection ShapeCollectionFile;

        #endregion

        #region XML Reset Variable
        /// <summary>
        /// Static, so shared by all instances; each InitializeEntity overwrites them with a fresh
        /// loot's defaults, and AddToManagersBottomUp writes them back onto the loot.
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
        #endregion
        #region Controlled Variable
        IxnoVik.Entities.AI.SniperAI mAI;
        /// <summary>
        /// Like the loot fields, these are overwritten by each InitializeEntity from a new AI and
        /// restored onto the AI in AddToManagersBottomUp.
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
        #endregion

        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Pool bookkeeping for IPoolable; Destroy checks Used before handing the instance back to
        /// its factory.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }
        public SniperEnemy(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public SniperEnemy(string contentManagerName, bool addToManagers) :
            base (contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
		
        protected override void InitializeEntity(bool addToManagers)
        {
			// Static content must load before the clone below, or ShapeCollectionFile would still
			// be null on the first construction.
			LoadStaticContent(ContentManagerName);
            mCollision = ShapeCollectionFile.Clone();
            // Children are built with addToManagers false and join the managers later in
            // AddToManagersBottomUp.
            mLoot = new IxnoVik.Entities.Loots.XPLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
            mAI = new IxnoVik.Entities.AI.SniperAI(ContentManagerName, false);
            mAI.Name = "mAI";
			
            
            // Snapshots the brand-new children's transforms before anything moves them.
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
            // Runs after the base add, so every time an instance enters the managers, pooled or
            // new, it gets a new bolt registered.
            CustomInitialize();
        }
		
		
        public override void Activity()
        {
            // We do this first so that any Activity code gets called before
            // we do things like assign acceleration and velocity
            base.Activity();
            // Children update after the base and before CustomActivity, so the bolt reads this
            // frame's AI state and target.
            Loot.Activity();
            mAI.Activity();

            // Not Generated SpriteCodes
			CustomActivity();
            // End Not Generated SpriteCodes
		}
		
        public override void Destroy()
        {
            base.Destroy();
            // Only instances marked Used go back to the SniperEnemyFactory pool.
            if (Used)
            {
                IxnoVik.Factories.SniperEnemyFactory.MakeUnused(this, false);
            }
            // Each child is torn down only if it exists; the collision shapes are removed from the
            // managers with false passed.
            if(Loot != null)
            {
                Loot.Destroy();
            }
            if(Collision != null)
            {
                Collision.RemoveFromManagers(false);
            }
            if (this.AI != null)
            {
                this.AI.Destroy();
            }
            // End Not Generated SpriteCodes
            CustomDestroy();
		
        }


        // Generated Methods
        
        public override void PostInitialize ()
        {
            base.PostInitialize ();
            // Stats are assigned after base initialization; the loot values are repeated in
            // AddToManagersBottomUp so reused instances get them again.
            this.X = 0;
			this.Y = 0;
			this.model_name="Enemy_medusa_shooter";
			this.Life=10;
			this.HitRecoveryTime=0.5F;
			this.FirePower=5;
			this.Weight=3F;
			this.DodgeDistance=2F;
			this.ScorePoints=50;
			this.FloatLife=50F;
			this.IsElite=false;
			this.IsKamikaze=false;
			this.IsGhost=false;
			this.IsMovable=true;
			this.ArcadeWeight=2;
			mLoot.DropRate=1F;
			mLoot.XPReward=2;
        } // PostInitialize
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            // The enemy sits at the origin with no rotation while its children are attached, so
            // AttachTo with true turns the children's restored absolute values into offsets from
            // the enemy. The enemy's own transform is put back at the end.
            float originalRotationX = RotationX;
            float originalRotationY = RotationY;
            float originalRotationZ = RotationZ;

            float originalX = X;
            float originalY = Y;
            float originalZ = Z;

            X = 0f;
            Y = 0f;
            Z = 0f;

            RotationX = 0f;
            RotationY = 0f;
            RotationZ = 0f;
            mLoot.AddToManagers (layerToAddTo);
            mLoot.DropRate = 1F;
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
            // Attaching only when unattached keeps a reused instance from attaching the loot
            // again.
            if(Loot.Parent == null)
            {
                Loot.AttachTo(this, true);
            }
            mCollision.AddToManagers (layerToAddTo);
            // Attaches each cloned shape that has no parent yet to this enemy.
            mCollision.AttachAllDetachedTo(this, true);
            mAI.AddToManagers (layerToAddTo);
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
            // Same guard as for the loot, so a reused AI keeps its existing parent.
            if(mAI.Parent == null)
            {
                mAI.AttachTo(this, true);
            }

            X = originalX;
            Y = originalY;
            Z = originalZ;
            RotationX = originalRotationX;
            RotationY = originalRotationY;
            RotationZ = originalRotationZ;
        }


        public override void ConvertToManuallyUpdated ()
        {
            base.ConvertToManuallyUpdated();
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated ();
            mAI.ConvertToManuallyUpdated ();
        }

        public static new void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // Only the first call after a load or unload gets past this check; later calls just
            // update ContentManagerName.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SniperEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Checked before Load, so the code can tell whether this call is the one that
                // first brings the file into the content manager.
                bool shapeCollectionFileExisted = FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/sniperenemy/shapecollectionfile.shcx", ContentManagerName);
                ShapeCollectionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/sniperenemy/shapecollectionfile.shcx", ContentManagerName);
                // Child static content is loaded into the same content manager as the enemy's.
                IxnoVik.Entities.Loots.XPLoot.LoadStaticContent(contentManagerName);
                IxnoVik.Entities.AI.SniperAI.LoadStaticContent(contentManagerName);
                // Repeats the unload registration for a freshly loaded file; the
                // mHasRegisteredUnload guard stops a second add when the first block already ran.
                if (shapeCollectionFileExisted == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    // This means that this content is being loaded for the first time.
                    // In this case, the devs likely wants to dispose of it, so let's 
                    // make RemoveFromManagers dispose of content:
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SniperEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }

				
                CustomLoadStaticContent(contentManagerName);
            }
        }


        public static void UnloadStaticContent() 
        {
            // Clears the flags and releases the shared shapes, passing true unless the manager is
            // named "Global"; the next LoadStaticContent loads the file again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (ShapeCollectionFile != null)
            {
                ShapeCollectionFile.RemoveFromManagers(ContentManagerName != "Global");
                ShapeCollectionFile = null;
            }
        }

        public static object GetStaticMember(string memberName)
        {
            // Only "ShapeCollectionFile" is recognized; any other name yields null.
            switch(memberName)
            {
                case "ShapeCollectionFile":
                    return ShapeCollectionFile;
            }
            return null;
        }

        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
        #region Stuff defined in the CSV

        public override bool Slowed
        {
            get
            {
                // The exact comparison with 1.0 means any slow factor other than precisely 1,
                // larger or smaller, counts as slowed.
                return AI.SlowPower != 1.0f;
            }
        }

        #endregion

        // End Generated Methods

        #region Methods

        // Generated Method

        private void CustomInitialize()
        {
            // Both ends start at the origin and the bolt is hidden until CustomActivity moves its
            // ends while shooting.
            Bolt = new NorroLor.SPG_LightningBolt(
                Vector2.Zero,
                Vector2.Zero,
                Color.Red,
                1,
                0.0f,
                0.02f,
                1.0f);
            Bolt.BlendState = BlendState.Additive;
            IxnoVik.GraphicEngine.RenderManager.Instance.FXBatch.AddBolt(Bolt);
            Bolt.Visible = false;

        }
        private void CustomActivity()
        {
            // Ends are refreshed only in the Shoot state: the start goes to the enemy, the end to
            // the AI's target, then Update rebuilds the bolt.
            if(mAI.State == IxnoVik.Entities.AI.EnnemyState.Shoot)
            {
                Bolt.StartX = X;
                Bolt.StartY = Y;
                Bolt.End = new Vector2(mAI.TargetPos.X,mAI.TargetPos.Y);
                Bolt.Update();
            }
        }

        // Generated Method
        private void CustomDestroy()
        {
            // Removes from the FX batch the bolt that CustomInitialize added.
            GraphicEngine.RenderManager.Instance.FXBatch.RemoveBolt(Bolt);
        }
        // Generated Method
        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }
        public sealed override void Shoot()
        {
            // Direction comes from RotationZ at speed 13, so RotationZ 0 gives velocity (13, 0, 0)
            // and π/2 gives about (0, 13, 0).
            Single rotX = (float)Math.Cos(RotationZ);
            Single rotY = (float)Math.Sin(RotationZ);
            // Each shot takes a bullet from SingleEnemyBulletFactory that starts at the enemy's
            // position.
            var bullet = Factories.SingleEnemyBulletFactory.CreateNew();
            bullet.Shoot(this.Position, new Microsoft.Xna.Framework.Vector3(rotX * 13, rotY * 13, 0.0f));
        }
        public sealed override void ActivateEMP()
        {
            // Passes EMP to the AI, turns on the model's EMP effect and hides the aiming bolt.
            mAI.ActivateEMP();
            _drawable_batch.CurrentSPGModel.EnableEmp(true);
            Bolt.Visible = false;
        }
        public sealed override void ActivateSlow()
        {
            // Passes the slow to the AI, which drives SlowPower and therefore Slowed, and turns on
            // the model's slow effect.
            mAI.ActivateSlow();
            _drawable_batch.CurrentSPGModel.EnableSlow(true);
        }
        public sealed override void KilledByPlayer()
        {
            base.KilledByPlayer();
            // The bolt is hidden before the null check, so it hides even when no game manager is
            // set.
            Bolt.Visible = false;
            if (_gm == null)
                return;

            // The EMP flag sent with the score comes from the model when a drawable batch exists,
            // and is false otherwise.
            if (_drawable_batch != null)
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, this.Position);
            }
            else
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, false, this.Position);
            }
        }
        public sealed override void Explode(bool play_sound = true)
        {
            base.Explode(play_sound);
            // Explosion hides the bolt as well, after the base explosion runs.
            Bolt.Visible = false;
        }

        #endregion

    }
}
