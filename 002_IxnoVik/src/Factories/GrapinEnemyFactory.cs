/*
 * Hands out GrapinEnemy instances from a pool of reusable objects and registers each one with the
 * managers and with a screen list. Either Initialize overload stores the content manager name and
 * one list, then fills the pool with 20 enemies built without manager registration. CreateNew
 * takes an enemy from the pool, growing the pool by one when none is free, adds it to the managers
 * and any stored lists, and raises EntitySpawned. MakeUnused returns an enemy to the pool. Destroy
 * resets the shared static state, so CreateNew throws until Initialize runs again.
 */
namespace IxnoVik.Factories
{
    public static class GrapinEnemyFactory
    {
        static string mContentManagerName;

        static FlatRedBall.Math.PositionedObjectList<Entities.Enemies.GrapinEnemy> mScreenListReference;

        static FlatRedBall.Math.PositionedObjectList<Entities.Enemies.BaseEnemy> mBaseScreenListReference;

		public static System.Action<Entities.Enemies.GrapinEnemy> EntitySpawned;
		
        public static Entities.Enemies.GrapinEnemy CreateNew()
        {
            return CreateNew(null);
        }
        public static Entities.Enemies.GrapinEnemy CreateNew(FlatRedBall.Graphics.Layer layer)
        {
            // A null or empty name means Initialize has not run yet, or Destroy has cleared it
            // since.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new System.Exception("You must first initialize the factory to use it.");
            }

            Entities.Enemies.GrapinEnemy grapinEnemy = null;


			grapinEnemy = mPool.GetNextAvailable();
			
			// With all 20 prebuilt enemies out and none returned, the next call adds a 21st enemy
			// to the pool and takes it.
			if(grapinEnemy == null)
			{
				mPool.AddToPool(new Entities.Enemies.GrapinEnemy(mContentManagerName, addToManagers:false));
				grapinEnemy = mPool.GetNextAvailable();
			}
            
            // Pooled enemies are built with addToManagers false, so every spawn registers here. A
            // null layer comes from the parameterless overload.
            grapinEnemy.AddToManagers(layer);
            
            if (mScreenListReference != null)
            {
                mScreenListReference.Add(grapinEnemy);
            }


            if (mBaseScreenListReference != null)
            {
                mBaseScreenListReference.Add(grapinEnemy);
            }


			// The event is raised after the list adds, so handlers already find the enemy in those
			// lists.
			if(EntitySpawned != null)
			{
				EntitySpawned(grapinEnemy);
			}
            return grapinEnemy;
        }
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<Entities.Enemies.GrapinEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
			
            FactoryInitialize();
        }
        /// <summary>
        /// Calling both overloads runs FactoryInitialize twice, which leaves 40 enemies in the
        /// pool.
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
                Entities.Enemies.GrapinEnemy instance = new Entities.Enemies.GrapinEnemy(mContentManagerName, addToManagers:false);

                mPool.AddToPool(instance);
            }
        }


        public static void MakeUnused(Entities.Enemies.GrapinEnemy objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

        /// <summary>
        /// The pool is updated before Destroy runs. Pass false to keep the enemy alive.
        /// </summary>
        public static void MakeUnused(Entities.Enemies.GrapinEnemy objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);

            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }

        static Performance.PoolList<Entities.Enemies.GrapinEnemy> mPool = new Performance.PoolList<Entities.Enemies.GrapinEnemy>();
    }
}
