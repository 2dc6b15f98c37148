/*
 * An enemy that, when killed, sends an EMP to every other enemy on the current gameplay screen and
 * sets off an EMP bomb at its own position. InitializeEntity loads the shared static content,
 * gives the instance its own copy of the collision shapes, and builds an XP loot child and a
 * space-invader AI child without adding them to managers. It records their starting transforms in
 * static reset fields, and AddToManagersBottomUp writes those values back while attaching the
 * children to a parent that is briefly zeroed. Activity ticks the loot and the AI each frame.
 * Destroy hands a pooled instance back to its factory and then tears down the loot, the collision,
 * the AI and the bomb.
 */
namespace IxnoVik.Entities.Enemies
{
	using System;

    using FlatRedBall;
    using FlatRedBall.Math.Geometry;
    using IxnoVik.Entities.Loots;

	using IxnoVik.Entities.AI;
    using FlatRedBall.Graphics;
    using NorroLor;




    using IxnoVik.Screens;
    using System.Collections.Generic;
    using IxnoVik.Performance;
    using IxnoVik.GlobalDataClasses;
    public class SI_FreezeEnemy : BaseEnemy, IDestroyable, IxnoVik.Performance.IPoolable
	{
        // This is made global so that static lazy-loaded content can access it.
        public static string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }

			/// <summary>
			/// Shared template loaded by LoadStaticContent; each instance works on a clone of it,
			/// and UnloadStaticContent nulls it.
			/// </summary>
			private static ShapeCollection CollisionFile;
			/// <summary>
			/// The reset fields are static, so each newly initialized instance overwrites them with
			/// its fresh loot's transform; AddToManagersBottomUp copies them back, so a reused
			/// instance's loot starts from that state.
			/// </summary>
			private static float LootXReset;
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
			
			private IxnoVik.Entities.AI.SpaceInvaderAI AI;
			private static float AIXReset;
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
			/// <summary>
			/// Created in CustomInitialize; CustomDestroy calls into it without a null check, so
			/// Destroy expects AddToManagers to have run first.
			/// </summary>
			private SPG_EMPBomb _bomb;

			/// <summary>
			/// Guards the one-time registration of UnloadStaticContent with the content manager.
			/// </summary>
			private static object mLockObject = new object();
			private static bool mHasRegisteredUnload = false;
			private static bool IsStaticContentLoaded = false;


        /// <summary>
        /// Pool bookkeeping: Destroy checks Used to decide whether to return the instance to
        /// SI_FreezeEnemyFactory.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }
		
		public SI_FreezeEnemy(string contentManagerName) : this(contentManagerName, true)
		{
		}

        public SI_FreezeEnemy(string contentManagerName, bool addToManagers) : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;

        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

            // Cloning keeps this instance's shapes separate from the shared CollisionFile, which
            // would otherwise move with whichever enemy used it.
            this.mCollision = CollisionFile.Clone();


            // Children are created outside the managers; AddToManagersBottomUp adds and attaches
            // them once the parent is in place.
            this.mLoot = new XPLoot(ContentManagerName, addToManagers: false);
            this.mLoot.Name = "mLoot";
            this.AI = new IxnoVik.Entities.AI.SpaceInvaderAI(ContentManagerName, addToManagers: false);
            this.AI.Name = "AI";

            
            //Set the values to the variables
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
            // Captures the AI's just-constructed transform in the same way as the loot's, for
            // reuse in AddToManagersBottomUp.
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

            // Runs last, so mCollision, mLoot and AI are already assigned when the base
            // initialization runs.
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // Runs on every add, so each reuse of a pooled instance gets a new bomb and a fresh
            // stage check.
            CustomInitialize();
        }


        public override void Activity()
        {
            
            // This calls the base Entity Activity.  Entity
            // does not have an Activity right now but in the future it may
            // so it is good to get into the habit of calling the base method.
            // If not called, then if the base.Activity method is 
            // updated the Entity will not display the update.
            base.Activity();

			// The loot and the AI are ticked after the base and before the custom logic, once per
			// frame.
			Loot.Activity();
			
			AI.Activity();

            CustomActivity();
        }

        public override void Destroy()
        {

			base.Destroy();
			
			// Only instances marked Used are returned to the pool, with false passed to the
			// factory.
			if(Used)
			{
                IxnoVik.Factories.SI_FreezeEnemyFactory.MakeUnused(this, false);
			}
			
			if (Loot != null)
			{
				Loot.Destroy();
			}
			if (Collision != null)
			{
				Collision.RemoveFromManagers(false);
			}
			if (AI != null)
			{
				AI.Destroy();
			}
            // Runs last, after the children are gone, to deactivate and remove the bomb.
            CustomDestroy();
        }

        public override void PostInitialize()
        {

			base.PostInitialize();
			// Resets every gameplay stat, so a pooled instance restarts as a fresh enemy with 10
			// life and 10 score points.
			X = 0;
            Y = 0;
			model_name = "Invader_EMP";
			Life = 10;
			HitRecoveryTime = 0.5f;
			FirePower = 5;
			this.Weight =1f;
			this.DodgeDistance = 2;
			ScorePoints = 10;
			FloatLife = 10f;
			IsElite = false;
			IsKamikaze = false;
			IsGhost = false;
			IsMovable = true;
            ArcadeWeight = 2;
			Loot.DropRate = 1;
			Loot.XPReward = 1;
        }

        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            
            
            //Storing these values so that the AI or children that are
            //attached to the shape collection don't inherit a global transformation.
            //They are then restored after attaching them.
            float tempRotationX = this.RotationX;
            // The saved transform is put back at the end of this method, once every child is
            // attached.
            float tempRotationY = this.RotationY;
            float tempRotationZ = this.RotationZ;

            float tempX = this.X;
            float tempY = this.Y;
            float tempZ = this.Z;
            
            // With the parent at the origin and unrotated, the loot and AI positions written below
            // become their offsets when attached with relative values.
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX =0;
            this.RotationY=0;
            this.RotationZ=0;
            mLoot.AddToManagers(layerToAddTo);
            // DropRate and XPReward are set again here, matching PostInitialize, so the loot is
            // configured right after it joins the managers.
            mLoot.DropRate = 1f;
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
            // The Parent check stops a reused instance from attaching its loot a second time.
            if (mLoot.Parent == null)
            {
                mLoot.AttachTo(this, true);
            }
            mCollision.AddToManagers(layerToAddTo);
            // Attaches every shape in the clone that is not already attached, again while the
            // parent sits at the origin.
            mCollision.AttachAllDetachedTo(this, true);
            this.AI.AddToManagers(layerToAddTo);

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
            if (this.AI.Parent == null)
            {
                this.AI.AttachTo(this, true);
            }
            this.X = tempX;
            this.Y = tempY;
            this.Z = tempZ;
            this.RotationX = tempRotationX;
            this.RotationY = tempRotationY;
            this.RotationZ = tempRotationZ;

        }

		
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Dependencies are refreshed before conversion, so the frozen positions of this entity
            // and its children are current.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
            this.AI.ConvertToManuallyUpdated();
        }
        /// <summary>
        /// IsStaticContentLoaded is global, not per content manager, so only the first call loads
        /// anything until UnloadStaticContent clears the flag; later calls just update
        /// ContentManagerName. Nothing is registered for unloading when the name is the global
        /// content manager.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if(!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SI_FreezeEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool registerUnload = false;
                // registerUnload is true only when this call is the one that loads the collision
                // file into the named manager.
                if (!FlatRedBall.FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/si_freezeenemy/collisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                CollisionFile = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/si_freezeenemy/collisionfile.shcx", ContentManagerName);
                // The child types load with the argument passed in, which matches
                // ContentManagerName set above.
                IxnoVik.Entities.Loots.XPLoot.LoadStaticContent(contentManagerName);
                IxnoVik.Entities.AI.SpaceInvaderAI.LoadStaticContent(contentManagerName);
                if (registerUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if(!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SI_FreezeEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// Clearing both flags lets the next LoadStaticContent reload the file and register the
        /// unload callback again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager);
                CollisionFile = null;
            }
        }
        /// <summary>
        /// Lookup by name: "CollisionFile" returns the shared template, and any other name returns
        /// null.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            switch(memberName)
            {
                case  "CollisionFile":
                    return CollisionFile;
                default:
                    return null;
            }
        }
        /// <summary>
        /// The switch has no cases, so this always returns null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
        private void CustomInitialize()
		{
            _bomb = new SPG_EMPBomb(25f);
            // The current stage is compared by type name, so the doubling, for example 10 to 20,
            // applies only while Stage7Screen is the stage.
            if (GlobalDatas.Instance.CurrentStage == typeof(Stage7Screen).Name)
            {
                FloatLife *= 2f;
            }
		}
		
		
        private void CustomActivity()
		{

		}
		
		private void CustomDestroy()
		{
			_bomb.Desactive();
            _bomb.Remove();
		}
        private static void CustomLoadStaticContent(string contentManagerName)
		{
		    
		}


        /// <summary>
        /// Caps damage per hit at 5, so a hit of 8 costs 5 life while a hit of 3 passes through
        /// unchanged; sealed, so subclasses keep the cap.
        /// </summary>
        public sealed override bool HitByPlayer(float life_lost)
        {
            if (life_lost > 5)
                life_lost = 5;
            return base.HitByPlayer(life_lost);
        }

        public override void Killed(bool explode)
        {
            base.Killed(explode);
            
            // The base kill logic runs first; the freeze then affects the other enemies.
            FreezeAround();
        }

        public void FreezeAround()
        {
            // The cast throws if the current screen is not a GameplayScreen.
            GameplayScreen game_screen = ((GameplayScreen)ScreenManager.CurrentScreen);

            for (int i = 0; i < game_screen.Enemies.Count; ++i)
            {
                // Skips itself, so its own AI and model never get the EMP from its own death.
                if (game_screen.Enemies[i] != this)
                    game_screen.Enemies[i].ActivateEMP();
            }
            _bomb.Activate(this.Position);
            SP_Game.AudioManager.PlaySound("EMP");
        }

        /// <summary>
        /// Also reached from other freeze enemies' FreezeAround; it flags the model as EMP'd, which
        /// KilledByPlayer then reports to scoring.
        /// </summary>
        public sealed override void ActivateEMP()
        {
            AI.ActivateEMP();
            _drawable_batch.CurrentSPGModel.EnableEmp(true);
        }

        public sealed override void ActivateSlow()
        {
            AI.ActivateSlow();
            _drawable_batch.CurrentSPGModel.EnableSlow(true);
        }
        public sealed override void KilledByPlayer()
        {
            base.KilledByPlayer();
            // When _gm is null, the base still runs but no score is recorded.
            if (_gm == null)
                return;

            // The EMP state from the model is passed on to scoring; without a drawable batch it is
            // reported as false.
            if (_drawable_batch != null)
                _gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, this.Position);

            else
                _gm.ScoreManager.KillEnemy(ScorePoints, false, this.Position);
        }
    }
}
