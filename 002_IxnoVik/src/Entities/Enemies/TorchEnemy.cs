/*
 * A short-lived enemy that shows a fire particle effect at its position and removes itself once
 * its LifeTime runs out. It cannot be damaged, does not explode and awards no score when killed by
 * the player. Initialization follows the same steps as the other pooled enemies: static collision
 * content is loaded and cloned, and a NoLoot child is created and its starting transform stored in
 * static reset fields. AddToManagersBottomUp restores that transform while attaching the loot and
 * the collision to a temporarily zeroed parent. The fire is started in CustomInitialize when the
 * torch is added to the managers, and stopped either when LifeTime expires in CustomActivity or in
 * CustomDestroy.
 */
namespace IxnoVik.Entities.Enemies
{
	using System;

    using FlatRedBall;
    using FlatRedBall.Math.Geometry;
    using IxnoVik.Entities.Loots;
    using FlatRedBall.Graphics;

    public class TorchEnemy : BaseEnemy, IDestroyable, IxnoVik.Performance.IPoolable
	{
        /// <summary>
        /// Passes straight through to BaseEnemy's static property, so it holds whichever name any
        /// enemy type set last.
        /// </summary>
        public static string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }
        /// <summary>
        /// Remaining life in seconds; CustomActivity counts it down by frame time and
        /// PostInitialize resets it to 10 for reuse.
        /// </summary>
        public float LifeTime = 10f;
        /// <summary>
        /// Set to null once stopped, which is how CustomDestroy knows whether the particle system
        /// is still running.
        /// </summary>
        public IxnoVik.GraphicEngine.SPG_ParticleHandler Fire;
        public int Index { get; set; }
        public bool Used { get; set; }

        /// <summary>
        /// Shared template loaded once in LoadStaticContent; each instance clones it in
        /// InitializeEntity.
        /// </summary>
        private static ShapeCollection CollisionFile;
        /// <summary>
        /// Static, so each newly initialized torch overwrites these with its fresh loot's
        /// transform, and AddToManagersBottomUp copies them back onto the loot.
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

        /// <summary>
        /// Guards the one-time registration of UnloadStaticContent with the content manager.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

		public TorchEnemy(string contentManagerName) : this(contentManagerName, true)
		{
		}

        public TorchEnemy(string contentManagerName, bool addToManagers) : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);


            // The clone gives this torch its own shapes, separate from the shared template.
            this.mCollision = CollisionFile.Clone();

            // A NoLoot child is still created so that the Loot-based base logic and Activity have
            // an object to work with.
            this.mLoot = new NoLoot(ContentManagerName, addToManagers: false);
            this.mLoot.Name = "mLoot";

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

            // Runs after mCollision and mLoot are assigned.
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // Runs on every add, so each reuse of a pooled torch starts a new particle system at
            // its position at that moment.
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

			// Ticks the loot before CustomActivity, which may destroy the torch this frame.
			Loot.Activity();
            CustomActivity();
        }

        public override void Destroy()
        {
			 base.Destroy();

            // Only instances marked Used go back to TorchEnemyFactory's pool.
            if(Used)
            {
                IxnoVik.Factories.TorchEnemyFactory.MakeUnused(this, false);
            }
			
			if (Loot != null)
			{
				Loot.Destroy();
			}
			if (Collision != null)
			{
				Collision.RemoveFromManagers(false);
			}
            
            // Stops and removes the fire if the burn-out path in CustomActivity has not already
            // done so.
            CustomDestroy();
        }

        public override void PostInitialize()
        {

            base.PostInitialize();
            X = 0;
            Y = 0;
            model_name = "";
            Life = 10;
            HitRecoveryTime = 0.5f;
            FirePower = 5;
            this.Weight =1f;
            this.DodgeDistance = 2;
            ScorePoints = 1;
            FloatLife = 5f;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = true;
            // Restoring LifeTime here gives every reused torch a full 10 seconds again.
            LifeTime = 10f;
            IsMovable = true;
            ArcadeWeight = 2;
        }

        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            
            
            //Storing these values so that the Loot object or children that are
            //attached to the shape collection don't inherit a global transformation.
            //They are then restored after attaching them.
            float tempRotationX = this.RotationX;
            float tempRotationY = this.RotationY;
            float tempRotationZ = this.RotationZ;
            float tempX = this.X;
            float tempY = this.Y;
            float tempZ = this.Z;
            
            // With the parent at the origin and unrotated, the loot values restored below become
            // its offsets when attached with relative values.
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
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
            // The Parent check stops a reused torch from attaching its loot a second time.
            if (mLoot.Parent == null)
            {
                mLoot.AttachTo(this, true);
            }

            mCollision.AddToManagers(layerToAddTo);
            // Attaches every cloned shape not yet attached, while the parent is still at the
            // origin.
            mCollision.AttachAllDetachedTo(this, true);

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
            // Dependencies are refreshed first, so the frozen positions of the torch and its loot
            // are current.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
        }
        /// <summary>
        /// IsStaticContentLoaded is a global flag, so only the first call loads the collision file
        /// until UnloadStaticContent clears it. Nothing is registered for unloading when the name
        /// is the global content manager.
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TorchEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool registerUnload = false;
                // registerUnload is true only when this call actually loads the file into the
                // named manager.
                if (!FlatRedBall.FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/torchenemy/collisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                CollisionFile = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/torchenemy/collisionfile.shcx", ContentManagerName);
                IxnoVik.Entities.Loots.NoLoot.LoadStaticContent(contentManagerName);
                if (registerUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if(!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TorchEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// Resetting both flags lets the next LoadStaticContent reload the file and register again.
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
        /// Returns the shared template for "CollisionFile" and null for any other name.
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
            // Hides the torch's collision shapes.
            Collision.Visible = false;
            Fire = IxnoVik.GraphicEngine.RenderManager.Instance.AddParticlesSystem("Fire_Crawler", this.Position);
            Fire.Play();
        }
		
		
        private void CustomActivity()
		{
            // The check comes before the decrement, so destruction happens on the frame after
            // LifeTime drops below zero. For example, with 0.01 left and 0.016 s frames, one frame
            // leaves -0.006 and the next frame destroys the torch.
            if (LifeTime < 0f)
            {
                // The particle system is stopped and removed here on burn-out;
                // CustomDestroy handles any other destruction path.
                Fire.Stop();
                IxnoVik.GraphicEngine.RenderManager.Instance.RemoveParticle(Fire);
                Fire = null;
                // Fire is already null, so CustomDestroy skips it; the return keeps the destroyed
                // torch from decrementing LifeTime again.
                this.Destroy();
                return;
            }
            LifeTime -= TimeManager.SecondDifference;
		}
		
		private void CustomDestroy()
		{
            if (Fire != null)
            {
                Fire.Stop();
                IxnoVik.GraphicEngine.RenderManager.Instance.RemoveParticle(Fire);
                Fire = null;
            }
		}
        private static void CustomLoadStaticContent(string contentManagerName)
		{

		}
		
		/// <summary>
		/// Overridden to do nothing, so whatever the base Explode does never happens for a torch.
		/// </summary>
		public override void Explode(bool play_sound)
		{
            //No explode for the Torch.
		}


        /// <summary>
        /// Returns false without calling the base, so player hits never reduce the torch's life.
        /// </summary>
        public override bool HitByPlayer(float life_lost)
        {
            return false;
        }

        /// <summary>
        /// Empty and without a base call, so a torch killed by the player adds no score.
        /// </summary>
        public sealed override void KilledByPlayer()
        {
        }
		
	}
}
