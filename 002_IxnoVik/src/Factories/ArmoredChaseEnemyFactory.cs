/*
 * Hands out ArmoredChaseEnemy instances from a pool of reusable objects and registers each one
 * with the managers and with a screen list. Initialize must run first: it stores the content
 * manager name and a list, then fills the pool with 20 enemies built without manager registration.
 * CreateNew takes an enemy from the pool, grows the pool by one when none is free, adds the enemy
 * to the managers and any stored lists, and then raises EntitySpawned. MakeUnused returns an enemy
 * to the pool. Destroy resets the shared static state, so CreateNew throws until Initialize runs
 * again.
 */
namespace IxnoVik.Factories
{
    public static class ArmoredChaseEnemyFactory
    {
        static string mContentManagerName;

        static FlatRedBall.Math.PositionedObjectList<Entities.Enemies.ArmoredChaseEnemy> mScreenListReference;

        static FlatRedBall.Math.PositionedObjectList<Entities.Enemies.BaseEnemy> mBaseScreenListReference;

		public static System.Action<Entities.Enemies.ArmoredChaseEnemy> EntitySpawned;
		
        public static Entities.Enemies.ArmoredChaseEnemy CreateNew()
        {
            return CreateNew(null);
        }
        public static Entities.Enemies.ArmoredChaseEnemy CreateNew(FlatRedBall.Graphics.Layer layer)
        {
            // A null or empty name means Initialize has not run yet, or Destroy has cleared it
            // since.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new System.Exception("You must first initialize the factory to use it.");
            }

            Entities.Enemies.ArmoredChaseEnemy bottomLeftArmoredChaseEnemy = null;


			bottomLeftArmoredChaseEnemy = mPool.GetNextAvailable();
			
			// Suppose all 20 prebuilt enemies are handed out and none has come back. The next call
			// then builds a 21st enemy, adds it to the pool and takes it.
			if(bottomLeftArmoredChaseEnemy == null)
			{
				mPool.AddToPool(new Entities.Enemies.ArmoredChaseEnemy(mContentManagerName, addToManagers:false));
				bottomLeftArmoredChaseEnemy = mPool.GetNextAvailable();
			}
            
            // Pooled enemies are built with addToManagers false, so every spawn registers here.
            // The parameterless overload passes a null layer.
            bottomLeftArmoredChaseEnemy.AddToManagers(layer);
            
            if (mScreenListReference != null)
            {
                mScreenListReference.Add(bottomLeftArmoredChaseEnemy);
            }


            if (mBaseScreenListReference != null)
            {
                mBaseScreenListReference.Add(bottomLeftArmoredChaseEnemy);
            }


			// The event is raised after the list adds, so handlers already find the enemy in those
			// lists.
			if(EntitySpawned != null)
			{
				EntitySpawned(bottomLeftArmoredChaseEnemy);
			}
            return bottomLeftArmoredChaseEnemy;
        }
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<Entities.Enemies.ArmoredChaseEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
			
            FactoryInitialize();
        }
        /// <summary>
        /// Calling both Initialize overloads runs FactoryInitialize twice, which leaves 40 enemies
        /// in the pool.
        /// </summary>
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<Entities.Enemies.BaseEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mBaseScreenListReference = listFromScreen;
			
            FactoryInitialize();
        }
        
        public static void Destroy()
        {
            mContentManagerName = null;
            mScreenListReference = null;
            mPool.Clear();
			EntitySpawned = null;
        }
        
        static void FactoryInitialize()
        {
            for (int i = 0; i < 20; i++)
            {
                Entities.Enemies.ArmoredChaseEnemy instance = new Entities.Enemies.ArmoredChaseEnemy(mContentManagerName, addToManagers:false);

                mPool.AddToPool(instance);
            }
        }


        public static void MakeUnused(Entities.Enemies.ArmoredChaseEnemy objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

        /// <summary>
        /// The pool is updated before Destroy runs. Pass false to keep the enemy from being
        /// destroyed.
        /// </summary>
        public static void MakeUnused(Entities.Enemies.ArmoredChaseEnemy objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);

            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }

        static Performance.PoolList<Entities.Enemies.ArmoredChaseEnemy> mPool = new Performance.PoolList<Entities.Enemies.ArmoredChaseEnemy>();
    }
}
