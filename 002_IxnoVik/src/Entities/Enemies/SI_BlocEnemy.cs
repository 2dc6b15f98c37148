/*
 * Defines a Space Invader style block enemy whose visual is one slot in a shared instanced model
 * of MAX_INSTANCES slots, rather than its own model. Setup runs in a fixed order: InitializeEntity
 * loads the shared static content, clones the collision shapes and builds the NoLoot and
 * SpaceInvaderAI children. AddToManagers then claims a free slot in CustomInitialize. Each frame,
 * Activity runs the children and copies the entity's position and rotation onto its slot. Damage,
 * EMP and slow calls set flags on the same slot. Destroy hands the entity back to its pool and
 * frees the slot for the next bloc.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using IxnoVik.GlobalDataClasses;
using FlatRedBall.Math.Geometry;
using IxnoVik.GraphicEngine;
using IxnoVik.Performance;
using IxnoVik.Screens;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using IxnoVik.Entities.Loots;
using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.Enemies
{
	public class SI_BlocEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
	{
        #region Instancing

        private NorroLor.SPG_Instance _instance_model;
        /// <summary>
        /// Shared by every bloc and set only by InitInstances; while it is null, blocs get no
        /// visual slot at all.
        /// </summary>
        private static NorroLor.SPG_InstancedModels _instance_generator;
        private static int _nb_instances = 0;
        private static int MAX_INSTANCES = 50;
        /// <summary>
        /// One flag per generator slot, true while a live bloc holds that slot; CustomInitialize
        /// claims a slot and CustomDestroy releases it.
        /// </summary>
        private static bool[] _slot_used = new bool[MAX_INSTANCES];
        private int _slot = -1;
        /// <summary>
        /// False whenever the bloc holds no slot, even if an EMP is active on its AI.
        /// </summary>
        public override bool IsEmp { get { return (_instance_model != null) && _instance_model.Emp; } }
        /// <summary>
        /// Must run before any bloc is added to the managers, or _instance_generator stays null. It
        /// builds a 50-unit model with MAX_INSTANCES slots in the enemies content.
        /// </summary>
        public static void InitInstances()
        {
            Vector3 size = new Vector3(50.0f);
            Vector3 rotation = new Vector3(0,0,0);
            Vector3 scale = new Vector3(1.0f);
            _instance_generator = RenderManager.Instance.AddInstancedModel("Enemies/Invader_Bloc", RenderManager.MaterialType.EnnemyLambert,ref size,ref rotation, ref scale, MAX_INSTANCES, GameplayScreen.EnemiesContent);
        }
        private void CustomInitialize()
		{
            //Add instanced object
            int free_slot = Array.IndexOf(_slot_used, false);
            // Array.IndexOf gives -1 once all 50 slots are held, so a 51st bloc still plays and
            // collides but has no model.
            if (_instance_generator != null && free_slot >= 0)
            {
                // The slot index is the first slot not held by a living bloc. The
                // generator was built with MAX_INSTANCES slots.
                _slot = free_slot;
                _slot_used[_slot] = true;
                _instance_model = _instance_generator.GetInstance(_slot);
                _instance_model.DisplayModel(true);

                _instance_model.ScaleX = 1.0f;
                _instance_model.ScaleY = 1.0f;
                _instance_model.ScaleZ = 1.0f;
                
                _nb_instances++;
            }

            // A bloc on this stage gets half again its life, so a FloatLife of 15 becomes 22.5.
            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                FloatLife *= 1.5f;
            }
		}

        private void CustomActivity()
		{
            if (_instance_model != null)
            {
                // The shared model doesn't follow the entity, so without this copy each frame the
                // visual would stay where it first appeared.
                _instance_model.Position = Position;
                // The model is a quarter turn behind the entity; an entity RotationZ of π/2 puts
                // the model at 0.
                _instance_model.RotationZ = RotationZ - (MathHelper.PiOver2);
            }
		}

		private void CustomDestroy()
		{
            if (_instance_model != null)
            {
                // The flags are cleared before the slot is freed, so the next bloc that takes this
                // slot doesn't start out flashing, stunned or slowed.
                _instance_model.Hit = false;
                _instance_model.Emp = false;
                _instance_model.Slow = false;

                _instance_model.DisplayModel(false);
                _instance_model = null;
                _slot_used[_slot] = false;
                _slot = -1;
                // Keeps the count in step with the increment in CustomInitialize.
                _nb_instances--;
            }
		}

        private static void CustomLoadStaticContent(string contentManagerName)
        {
		    
        }

        /// <summary>
        /// Applies the full damage with no clamp, then calls Killed(true) and returns true once
        /// FloatLife reaches 0 or lower.
        /// </summary>
        public override sealed bool Hit(float life_lost)
        {
            FloatLife -= life_lost;

            if (_instance_model != null)
            {
                _instance_model.EnableHit();
            }
            
            if(FloatLife <= 0.0f)
            {
                Killed(true);
                return true;
            }

            return false;
        }

        public override sealed bool HitByPlayer(float life_lost)
        {
            // Only damage strictly between 5 and 20 is cut to 5; 5 or less and 20 or more pass
            // unchanged. At FloatLife 15, hits of 12 count as 5 each, so the third hit kills.
            if (life_lost > 5.0f && life_lost < 20.0f)
            {
                life_lost = 5.0f;
            }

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

        public override sealed void ActivateEMP()
        {
            // The AI is told first, then the model gets the visual flag that IsEmp reads.
            AI.ActivateEMP();

			if (_instance_model != null)
			{
		    	_instance_model.Emp = true;
			}
        }

        public override sealed void DesactivateEMP()
        {
			// Clears only the model flag, which turns IsEmp false.
			if (_instance_model != null)
			{
		    	_instance_model.Emp = false;
			}
        }

        public override sealed void ActivateSlow()
        {
            AI.ActivateSlow();

			if (_instance_model != null)
			{
		    	_instance_model.Slow = true;
			}
        }

        public override sealed void DesactivateSlow()
        {
			if (_instance_model != null)
			{
		    	_instance_model.Slow = false;
			}
        }

        public override sealed void KilledByPlayer()
        {
            // The base handling runs first; the score is then given only when _gm is set.
            base.KilledByPlayer();

            if (_gm == null)
                return;

			if (_drawable_batch != null)
			{
		    	// The score manager learns whether the batch's current model is under EMP; with no
		    	// batch it is told false.
		    	_gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
			}
			else
			{
		    	_gm.ScoreManager.KillEnemy(ScorePoints,false,Position); 
			}
        }
        #endregion

        #region IPoolable

        /// <summary>
        /// Hides the base property but reads and writes the same static in BaseEnemy, so one value
        /// is shared by all enemy types.
        /// </summary>
        public new static string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }
        public int Index { get; set; }
        /// <summary>
        /// Destroy checks this to decide whether to hand the entity back to SI_BlocEnemyFactory.
        /// </summary>
        public bool Used { get; set; }

        #endregion

        private static readonly object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        #region Statics
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// Child reset values are static, so every bloc's InitializeEntity overwrites them with the
        /// values of its freshly built children.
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
        /// Per instance, unlike the reset values below it.
        /// </summary>
        IxnoVik.Entities.AI.SpaceInvaderAI AI;
        static float AIXReset;
        static float AIYReset;
        static float AIZReset;
        static float AIXVelocityReset;
        static float AIYVelocityReset;
        static float AIZVelocityReset;
        static float AIRotationXReset;
        static float AIRotationYReset;
        static float AIRotationZReset;
        #endregion
        public SI_BlocEnemy(string contentManagerName) 
			: this(contentManagerName, true)
		{            
		}
		
        public SI_BlocEnemy(string contentManagerName, bool addToManagers) 
			: base(contentManagerName, addToManagers)
		{
            ContentManagerName = contentManagerName;
		}

		protected override void InitializeEntity(bool addToManagers)
		{	
            // Must run before the Clone below, since CollisionFile is null until the static
            // content is loaded.
            LoadStaticContent(ContentManagerName);
            // Each bloc gets its own copy of the shapes, so attaching and moving them leaves the
            // shared file untouched.
            mCollision = CollisionFile.Clone();
            mLoot = new NoLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
            AI = new SpaceInvaderAI(ContentManagerName, false);
            AI.Name = "AI";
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
            AIXReset = AI.X;
            AIYReset = AI.Y;
            AIZReset = AI.Z;
            AIXVelocityReset = AI.XVelocity;
            AIYVelocityReset = AI.YVelocity;
            AIZVelocityReset = AI.ZVelocity;
            AIRotationXReset = AI.RotationX;
            AIRotationYReset = AI.RotationY;
            AIRotationZReset = AI.RotationZ;
            base.InitializeEntity(addToManagers);
		}
		
		/// <summary>
		/// The slot is claimed after the base add, so a pooled bloc that was destroyed and added
		/// again gets a slot again.
		/// </summary>
		public override void AddToManagers (Layer layerToAddTo)
		{
		    LayerProvidedByContainer = layerToAddTo;
		    base.AddToManagers(layerToAddTo);
            CustomInitialize();
		}
		
		public override void Activity()
		{
            // The entity updates first, then Loot and AI, and CustomActivity comes last so the
            // model takes this frame's final position.
            base.Activity();
            Loot.Activity();
            AI.Activity();
            CustomActivity();
		}
		
		public override void Destroy()
		{
            // The pool release comes before the children are torn down, and CustomDestroy runs
            // last to free the model slot.
            base.Destroy();
            if (Used)
            {
                Factories.SI_BlocEnemyFactory.MakeUnused(this,false);
            }
            if (Loot != null)
            {
                Loot.Destroy();
            }
            if (Collision != null)
            {
                Collision.RemoveFromManagers(clearAxisAlignedRectangles: false);
            }
            if (AI != null)
            {
                AI.Destroy();
            }
            CustomDestroy();
		
		}

        /// <summary>
        /// Puts every stat back to its default, so a bloc reused from the pool doesn't keep the
        /// life or flags of its last use.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            X = 0;
            Y = 0;
            model_name = "";
            Life = 15;
            HitRecoveryTime = 0.5F;
            FirePower = 5;
            Weight = 1;
            DodgeDistance = 2;
            ScorePoints = 10;
            FloatLife = 15f;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = true;
            ArcadeWeight = 2;
            Loot.DropRate = 0F;
            Loot.XPReward = 0;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float RotationXSave = RotationX;
            float RotationYSave = RotationY;
            float RotationZSave = RotationZ;
            float XSave = X;
            float YSave = Y;
            float ZSave = Z;
            // The entity is moved to the origin with no rotation while the children are attached.
            // AttachTo with true then turns their absolute reset values straight into offsets
            // relative to the entity. Without this, the entity's own position would be subtracted
            // from those offsets.
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            mLoot.AddToManagers(layerToAddTo);
            mLoot.DropRate = 0;
            mLoot.XPReward = 0;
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
            // Guards a pooled bloc whose Loot is still attached from an earlier add against being
            // attached twice.
            if (mLoot.Parent == null)
            {
                mLoot.AttachTo(this, true);
            }
            mCollision.AddToManagers(layerToAddTo);
            mCollision.AttachAllDetachedTo(this, true);
            AI.AddToManagers(layerToAddTo);
            AI.X = AIXReset;
            AI.Y = AIYReset;
            AI.Z = AIZReset;
            AI.XVelocity = AIXVelocityReset;
            AI.YVelocity = AIYVelocityReset;
            AI.ZVelocity = AIZVelocityReset;
            AI.RotationX = AIRotationXReset;
            AI.RotationY = AIRotationYReset;
            AI.RotationZ = AIRotationZReset;
            if (AI.Parent == null)
            {
                AI.AttachTo(this, true);
            }
            // The saved transform is put back after both children hold their relative offsets.
            X = XSave;
            Y = YSave;
            Z = ZSave;
            RotationX = RotationXSave;
            RotationY = RotationYSave;
            RotationZ = RotationZSave;
        }
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Brings the entity and its attached children up to date once before they leave
            // automatic updating, so they don't freeze in a stale pose.
            ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
            AI.ConvertToManuallyUpdated();
        }
        /// <summary>
        /// Runs its body only once until UnloadStaticContent clears the flag. Later calls just
        /// record the content manager name.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
				lock(mLockObject)
				{
					// Only a non-global content manager gets the unload callback, and
					// mHasRegisteredUnload keeps it to one registration per load cycle.
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SI_BlocEnemyStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				bool shouldLoad = false;
                // shouldLoad records whether the file was missing from this content manager before
                // the Load call just below it.
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/si_blocenemy/collisionfile.shcx", ContentManagerName))
                {
                    shouldLoad = true;
                }
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/si_blocenemy/collisionfile.shcx", ContentManagerName);
                // The child types' static content goes to the same content manager.
                NoLoot.LoadStaticContent(contentManagerName);
                SpaceInvaderAI.LoadStaticContent(contentManagerName);
				if (shouldLoad && ContentManagerName != FlatRedBallServices.GlobalContentManager)
				{
					lock(mLockObject)
					{
						if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
						{
							FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SI_BlocEnemyStaticUnload", UnloadStaticContent);
							mHasRegisteredUnload = true;
						}
					}
				}
				CustomLoadStaticContent(contentManagerName);
            }
        }
            public static void UnloadStaticContent()
            { 
                // Clearing both flags lets the next LoadStaticContent reload the file and register
                // the unload callback again.
                IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                // Axis-aligned rectangles are cleared only when the content manager name isn't
                // "Global".
                CollisionFile.RemoveFromManagers(clearAxisAlignedRectangles: ContentManagerName != "Global");
                CollisionFile = null;
            }

        }
        
		public static object GetStaticMember (string memberName)
		{
            // CollisionFile is the only name it knows; any other name gives null.
            switch(memberName)
            {
                case  "CollisionFile":
                    return CollisionFile;
            }
			return null;
		}
		/// <summary>
		/// Returns null for every name.
		/// </summary>
		object GetMember (string memberName)
		{
			return null;
		}
	}
}
