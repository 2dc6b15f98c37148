/*
 * Keeps a static pool of ButterflyEnemy objects so enemies can be handed out and returned without
 * building new ones each time. Initialize must run first: it stores the content manager name,
 * remembers a screen list of either the exact type or BaseEnemy, and adds twenty instances to the
 * pool. CreateNew takes an enemy from the pool, registers it with the managers, adds it to each
 * screen list that is set and raises EntitySpawned. MakeUnused hands an enemy back, and Destroy
 * resets the factory.
 */
namespace IxnoVik.Factories
{
	public static class ButterflyEnemyFactory
	{		
		static string mContentManagerName;
		
		static IxnoVik.Performance.PoolList<Entities.Enemies.ButterflyEnemy> mPool = new IxnoVik.Performance.PoolList<Entities.Enemies.ButterflyEnemy>();
		

		static FlatRedBall.Math.PositionedObjectList<Entities.Enemies.ButterflyEnemy> mScreenListReference = null;
		static FlatRedBall.Math.PositionedObjectList<Entities.Enemies.BaseEnemy> mBaseScreenListReference = null;
		
        public static System.Action<Entities.Enemies.ButterflyEnemy> EntitySpawned;

		public static Entities.Enemies.ButterflyEnemy CreateNew()
		{
			return CreateNew((FlatRedBall.Graphics.Layer)null);
		}

		public static Entities.Enemies.ButterflyEnemy CreateNew(FlatRedBall.Graphics.Layer layer)
		{
			// A null or empty name means Initialize has not run since start-up or since Destroy,
			// so CreateNew throws instead of building an enemy without content.
			if (string.IsNullOrEmpty(mContentManagerName))
			{
				throw new System.Exception("You must first initialize the factory to use it.");
			}
			else
			{
    			var toReturn = mPool.GetNextAvailable();
    			
    			// A null result means no pooled enemy is free; one new enemy is added and the pool
    			// is asked again, so the pool grows by one per shortfall rather than failing.
    			if (toReturn == null)
    			{
    				mPool.AddToPool(new Entities.Enemies.ButterflyEnemy(mContentManagerName, false));
    				toReturn = mPool.GetNextAvailable();
    			}
    			
    			toReturn.AddToManagers(layer); 						
				if (mScreenListReference != null)
				{
					mScreenListReference.Add(toReturn);
				} 
				if (mBaseScreenListReference != null)
				{
					mBaseScreenListReference.Add(toReturn); 
				}

                // Handlers run last, after the enemy is already in the managers and lists.
                if (EntitySpawned != null)
                {
                    EntitySpawned(toReturn);
                }
			
				return toReturn;
			}
			
		}

		public static void Initialize(FlatRedBall.Math.PositionedObjectList<Entities.Enemies.ButterflyEnemy> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
			
			FactoryInitialize();
		}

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

		private static void FactoryInitialize()
		{
            for(int i = 0; i < 20; i++)
            {
                var instance = new Entities.Enemies.ButterflyEnemy(mContentManagerName, false);
				mPool.AddToPool (instance);
            }
		}

		public static void MakeUnused(Entities.Enemies.ButterflyEnemy objectToMakeUnused)
		{
		    MakeUnused(objectToMakeUnused, true);
		}

		public static void MakeUnused(Entities.Enemies.ButterflyEnemy objectToMakeUnused, bool callDestroy)
		{
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
		}
	}
}
