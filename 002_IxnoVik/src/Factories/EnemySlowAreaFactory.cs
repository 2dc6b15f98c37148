/*
 * Hands out EnemySlowArea objects from a static pool so areas can be reused across spawns.
 * Initialize must be called before CreateNew: it records the content manager name and a screen
 * list, typed either to EnemySlowArea or to GenericZone, and builds twenty areas. CreateNew takes
 * an area from the pool, adds one new area when none is free, registers it with the managers, adds
 * it to the lists and raises EntitySpawned.
 */
namespace IxnoVik.Factories
{
	public static class EnemySlowAreaFactory
	{		
		static string mContentManagerName;
		
		static IxnoVik.Performance.PoolList<Entities.ItemManagement.Droppables.EnemySlowArea> mPool = new IxnoVik.Performance.PoolList<Entities.ItemManagement.Droppables.EnemySlowArea>();
		

		static FlatRedBall.Math.PositionedObjectList<Entities.ItemManagement.Droppables.EnemySlowArea> mScreenListReference = null;
		static FlatRedBall.Math.PositionedObjectList<Entities.ItemManagement.Droppables.GenericZone> mBaseScreenListReference = null;
		
        public static System.Action<Entities.ItemManagement.Droppables.EnemySlowArea> EntitySpawned;

		public static Entities.ItemManagement.Droppables.EnemySlowArea CreateNew()
		{
			return CreateNew((FlatRedBall.Graphics.Layer)null);
		}

		public static Entities.ItemManagement.Droppables.EnemySlowArea CreateNew(FlatRedBall.Graphics.Layer layer)
		{
			if (string.IsNullOrEmpty(mContentManagerName))
			{
				throw new System.Exception("You must first initialize the factory to use it.");
			}
			else
			{
    			var toReturn = mPool.GetNextAvailable();
    			
    			if (toReturn == null)
    			{
    				// The stored name is passed to the constructor here too, so areas built on
    				// demand load from the same content manager as the prefilled ones.
    				mPool.AddToPool(new Entities.ItemManagement.Droppables.EnemySlowArea(mContentManagerName, false));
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

                if (EntitySpawned != null)
                {
                    EntitySpawned(toReturn);
                }
			
				return toReturn;
			}
			
		}

		public static void Initialize(FlatRedBall.Math.PositionedObjectList<Entities.ItemManagement.Droppables.EnemySlowArea> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
			
			FactoryInitialize();
		}

		public static void Initialize(FlatRedBall.Math.PositionedObjectList<Entities.ItemManagement.Droppables.GenericZone> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mBaseScreenListReference = listFromScreen;
			
			FactoryInitialize();
		}

		public static void Destroy()
		{
			// Clearing the name makes later CreateNew calls throw until Initialize runs again.
			mContentManagerName = null;
			mScreenListReference = null;
			mPool.Clear();
			
            // Dropping the handlers stops subscribers from a previous Initialize being called for
            // new areas.
            EntitySpawned = null;
		}

		private static void FactoryInitialize()
		{
            // Twenty areas are built up front; with none in use, the twenty-first CreateNew is the
            // first to find no free area and add one.
            for(int i = 0; i < 20; i++)
            {
                var instance = new Entities.ItemManagement.Droppables.EnemySlowArea(mContentManagerName, false);
				mPool.AddToPool (instance);
            }
		}

		public static void MakeUnused(Entities.ItemManagement.Droppables.EnemySlowArea objectToMakeUnused)
		{
		    MakeUnused(objectToMakeUnused, true);
		}

		public static void MakeUnused(Entities.ItemManagement.Droppables.EnemySlowArea objectToMakeUnused, bool callDestroy)
		{
            // The area goes back to the pool before Destroy runs; with callDestroy false only the
            // pool slot is freed.
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
		}
	}
}
