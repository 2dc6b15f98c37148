/*
 * An enemy that adds an explosion to BaseEnemy. When killed, it plays a mine sound at its position
 * and kills every other active enemy on the current gameplay screen within BombRadius. It owns an
 * XP loot child and a SpaceInvaderAI child. InitializeEntity creates both and records their
 * starting transforms in static reset fields, and AddToManagersBottomUp restores those transforms
 * and attaches the children, so re-added pooled instances get the same layout. Static collision
 * shapes are loaded once and cloned per instance. Destroy returns the instance to
 * SI_BombEnemyFactory's pool while Used is set.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;
using Color = Microsoft.Xna.Framework.Color;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Instructions;
using FlatRedBall.Input;
using FlatRedBall.Math.Splines;

namespace IxnoVik.Entities.Enemies
{
	public class SI_BombEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
	{
        #region Fields
        /// <summary>
        /// Loaded once for all instances. InitializeEntity gives each instance its own Clone, so
        /// moving one enemy's shapes does not move another's.
        /// </summary>
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// The reset fields are static and shared. Every InitializeEntity rewrites them from
        /// freshly built children, so they hold the children's default transforms.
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
        private IxnoVik.Entities.AI.SpaceInvaderAI AI;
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

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
        #endregion
        #region Events
        // Event runs after data is customized
        private void CustomInitialize()
        {
            // This runs at the end of each AddToManagers. For example, PostInitialize's FloatLife
            // of 10 becomes 20 on this stage.
            if (IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                FloatLife *= 2.0f;
            }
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

        /// <summary>
        /// Damage is capped before the base logic sees it. A 12-point hit is passed on as 5, and
        /// hits of 5 or less pass unchanged.
        /// </summary>
        public override sealed bool HitByPlayer(float life_lost)
        {
            // Booms dont get super tanky
            if (life_lost > 5.0f)
                life_lost = 5.0f;

            return base.HitByPlayer(life_lost);
        }

        public override void Killed(bool explode)
        {
            // The base kill logic runs first, then the sound, then the area kill.
            base.Killed(explode);

            // The 2D Y coordinate is placed on the audio emitter's Z axis, with the emitter's Y
            // held at 0.
            SP_Game.AudioManager.EmitterPosition = new Vector3(this.X, 0.0f, this.Y);
            SP_Game.AudioManager.Play3DSound("Weapon_Mine_Explode_01");

            ExplodeAround();
        }

        public void ExplodeAround()
        {
            // A direct cast, so this throws if the current screen is not a GameplayScreen.
            IxnoVik.Screens.GameplayScreen gp = (IxnoVik.Screens.GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen;

            for (int i = 0; i < gp.Enemies.Count; ++i)
            {

                // This is a 3D distance compared strictly against BombRadius. With a radius of 3,
                // an enemy at (2, 2, 0) relative to the bomb (distance about 2.83) dies, and one
                // at (3, 0, 0) survives. The bomb itself and inactive enemies are skipped.
                if (gp.Enemies[i] != this && Vector3.Distance(this.Position, gp.Enemies[i].Position) < BombRadius
                    && gp.Enemies[i].IsActive)
                {
                    // Neighbours are killed with the silent variant. The bomb's own explosion
                    // sound has already been played in Killed.
                    gp.Enemies[i].KilledByPlayerWithoutSound();
                }

            }

        }

        public override sealed void ActivateEMP()
        {
            // The effect is applied to both the movement AI and the model's visual state.
            AI.ActivateEMP();

            _drawable_batch.CurrentSPGModel.EnableEmp(true);
        }

        public override sealed void ActivateSlow()
        {
            AI.ActivateSlow();

            _drawable_batch.CurrentSPGModel.EnableSlow(true);
        }

        public override sealed void KilledByPlayer()
        {
            base.KilledByPlayer();

            // Without a game manager there is no score to report.
            if (_gm == null)
                return;

            // The EMP state comes from the model when a drawable batch exists. Otherwise the kill
            // is scored as non-EMP.
            if(_drawable_batch != null)
                _gm.ScoreManager.KillEnemy(
                    ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, this.Position);
            else
                _gm.ScoreManager.KillEnemy(
                    ScorePoints, false, this.Position);
        }

        #endregion

        #region IPoolable Stuff

        /// <summary>
        /// This is useful if you must have a default constructor.
        /// However, the name is of the content manager to be used is not known.
        /// Therefore, a content manager can be assigned to this
        /// entity instance after it is constructed.
        /// </summary>
        public static string ContentManagerName
        {
            // Forwards to BaseEnemy's static property, so both classes read and write one shared
            // value.
            get { return IxnoVik.Entities.Enemies.BaseEnemy.ContentManagerName; }
            set { IxnoVik.Entities.Enemies.BaseEnemy.ContentManagerName = value; }
        }
        /// <summary>
        /// Index and Used are the pool bookkeeping required by IPoolable. Destroy only repools when
        /// Used is true.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }
        /// <summary>
        /// PostInitialize resets the radius to 3.0, so any change must come after that call.
        /// </summary>
        public float BombRadius = 3.0f;

        #endregion

        #region Methods

        public SI_BombEnemy(string contentManagerName)
			: this(contentManagerName, true)
		{
		}

        public SI_BombEnemy(string contentManagerName, bool addToManagers) : base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content must be loaded before the Clone, or CollisionFile would not yet be
            // set.
            LoadStaticContent(ContentManagerName);
			mCollision = CollisionFile.Clone();

			// The children are built with addToManagers false. AddToManagersBottomUp adds and
			// attaches them later.
			mLoot = new IxnoVik.Entities.Loots.XPLoot(ContentManagerName, false);
			mLoot.Name = "mLoot";

            // other init
			AI = new IxnoVik.Entities.AI.SpaceInvaderAI(ContentManagerName, false);
            AI.Name = "AI";

			// These values are captured from the freshly built children before
			// base.InitializeEntity runs.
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
			AIRotationXVelocityReset = AI.RotationXVelocity;
			AIRotationYVelocityReset = AI.RotationYVelocity;
			AIRotationZVelocityReset = AI.RotationZVelocity;

            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
			// The stage-specific adjustment runs after the base has finished adding the entity.
			CustomInitialize();
        }
		
		
		public override void Activity ()
		{
			// The base update runs first, then the loot child, then the AI child.
			base.Activity();
			Loot.Activity();
			AI.Activity();
			
			CustomActivity();
		}
        
		public override void Destroy ()
		{
			// The base teardown runs before the pool return and before the children are destroyed.
			base.Destroy();
			
            // We need to repool this after it's been destroyed, or else we will memory leak.
            if (Used == true)
                IxnoVik.Factories.SI_BombEnemyFactory.MakeUnused(this, false);

			if(Loot != null)
			{
				Loot.Destroy();
			}
			if(Collision != null)
			{
				// With clearAttachments false, the shapes leave the managers but stay attached to
				// this enemy.
				Collision.RemoveFromManagers(clearAttachments: false);
			}
			if(AI != null)
			{
				AI.Destroy();
			}
			
			CustomDestroy();
        }
		
		
		
		public override void PostInitialize ()
		{
			base.PostInitialize();
			// Every PostInitialize call puts the enemy back at the origin with these default
			// stats, which makes pooled reuse start from the same values.
			X = 0;
			Y = 0;
			

			model_name = "Invader_Bomb";
			Life = 10;
			HitRecoveryTime = 0.5f;
			FirePower = 5;
			BombRadius = 3.0f;
			Weight = 1.0f;
			DodgeDistance = 2.0f;
			ScorePoints = 10;
			FloatLife = 10;
			IsElite = false;
			IsKamikaze = false;
			IsGhost = false;
            IsMovable = true;
			ArcadeWeight = 2;
			// The loot values set here are set again in AddToManagersBottomUp.
			Loot.DropRate = 1.0f;
	        Loot.XPReward = 1;
		}
		
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			
			// The parent is moved to the origin with no rotation while the children are attached.
			// With AttachTo(this, true), each child's stored reset transform then becomes its
			// offset relative to the enemy. Restoring X, Y, Z and rotation at the end carries the
			// children along.
			float mRotationX = RotationX;
			float mRotationY = RotationY;
			float mRotationZ = RotationZ;
			float mX = X;
			float mY = Y;
			float mZ = Z;
			X = 0f;
			Y = 0f;
			Z = 0f;
			RotationX = 0f;
			RotationY = 0f;
			RotationZ = 0f;
			
			mLoot.AddToManagers(layerToAddTo);
			mLoot.DropRate = 1.0f;
			mLoot.XPReward = 1;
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
			
			// A child is only attached if it has no parent, so a pooled instance that is re-added
			// keeps its existing attachment.
			if (mLoot.Parent == null)
			{
				mLoot.AttachTo(this, true);
			}
			
			mCollision.AddToManagers(layerToAddTo);
			// Collision shapes not yet attached are tied to the enemy at their current offsets.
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
			AI.RotationXVelocity = AIRotationXVelocityReset;
			AI.RotationYVelocity = AIRotationYVelocityReset;
			AI.RotationZVelocity = AIRotationZVelocityReset;
			
			if (AI.Parent == null)
			{
				AI.AttachTo(this, true);
			}
			
			X = mX;
			Y = mY;
			Z = mZ;
			RotationX = mRotationX;
			RotationY = mRotationY;
			RotationZ = mRotationZ;
			
		}
		
		
		public override void ConvertToManuallyUpdated ()
		{
			// After the base conversion, the children are converted too, so they also stop being
			// updated automatically.
			base.ConvertToManuallyUpdated();
			ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
			Loot.ConvertToManuallyUpdated();
			AI.ConvertToManuallyUpdated();
		}

		
		/// <summary>
		/// "new" hides BaseEnemy's static loader. Callers through SI_BombEnemy get this version,
		/// which also loads the children's static content.
		/// </summary>
		public static new void LoadStaticContent (string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
			    lock (mLockObject)
			    {
			        if(!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
			        {
			            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SI_BombEnemyStaticUnload", UnloadStaticContent);
			            mHasRegisteredUnload = true;
			        }
			    }
				bool registerUnload = false;
                // registerUnload records whether this call is the one that brings the collision
                // file into the content manager.
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/si_bombenemy/collisionfile.shcx", ContentManagerName))
                {
					registerUnload = true;
                }
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/si_bombenemy/collisionfile.shcx", ContentManagerName);
				// The static content of both children is loaded with the same content manager
				// name.
				IxnoVik.Entities.Loots.XPLoot.LoadStaticContent(contentManagerName);
				IxnoVik.Entities.AI.SpaceInvaderAI.LoadStaticContent(contentManagerName);
				if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
				{
					lock (mLockObject)
					{
						if(!mHasRegisteredUnload)
						{
							FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SI_BombEnemyStaticUnload", UnloadStaticContent);
							mHasRegisteredUnload = true;
						}
					}
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}

        public static new void UnloadStaticContent ()
        {
			IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            // The shapes are only removed and dropped if they were loaded. The next
            // LoadStaticContent loads them again.
            if(CollisionFile != null)
            {
				CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
			}
		}
		
		/// <summary>
		/// A lookup by name. "CollisionFile" is the only recognised name, and any other name
		/// returns null.
		/// </summary>
		public static new object GetStaticMember(string memberName)
		{
			switch(memberName)
			{
				case "CollisionFile":
					return CollisionFile;
			}
			return null;
		}

		/// <summary>
		/// There are no cases, so every name returns null.
		/// </summary>
		private object GetMember(string memberName)
		{
			switch(memberName)
			{
			}
			return null;
		}

        #endregion



    }



}
