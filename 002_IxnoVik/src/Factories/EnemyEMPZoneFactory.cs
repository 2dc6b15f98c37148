/*
 * Pools EnemyEMPZone objects behind static methods in the same way as the other factories here.
 * Initialize sets the content manager name, picks a screen list typed either to EnemyEMPZone or to
 * GenericZone, and prefills the pool with twenty zones. CreateNew pulls a zone from the pool or
 * grows it by one, adds the zone to the managers on the given layer and to the screen lists, then
 * raises EntitySpawned; MakeUnused and Destroy give zones and factory state back.
 */
namespace IxnoVik.Factories
{
	public static class EnemyEMPZoneFactory
	{		
		static string mContentManagerName;
		
		static IxnoVik.Performance.PoolList<Entities.ItemManagement.Droppables.EnemyEMPZone> mPool = new IxnoVik.Performance.PoolList<Entities.ItemManagement.Droppables.EnemyEMPZone>();
		

		static FlatRedBall.Math.PositionedObjectList<Entities.ItemManagement.Droppables.EnemyEMPZone> mScreenListReference = null;
		static FlatRedBall.Math.PositionedObjectList<Entities.ItemManagement.Droppables.GenericZone> mBaseScreenListReference = null;
		
        public static System.Action<Entities.ItemManagement.Droppables.EnemyEMPZone> EntitySpawned;

		public static Entities.ItemManagement.Droppables.EnemyEMPZone CreateNew()
		{
			return CreateNew((FlatRedBall.Graphics.Layer)null);
		}

		public static Entities.ItemManagement.Droppables.EnemyEMPZone CreateNew(FlatRedBall.Graphics.Layer layer)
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
    				mPool.AddToPool(new Entities.ItemManagement.Droppables.EnemyEMPZone(mContentManagerName, false));
    				toReturn = mPool.GetNextAvailable();
    			}
    			
    			toReturn.AddToManagers(layer); 						
				// Both lists can be set when both Initialize overloads have been called, and the
				// zone is then added to each of them.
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

		public static void Initialize(FlatRedBall.Math.PositionedObjectList<Entities.ItemManagement.Droppables.EnemyEMPZone> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
			
			// Each Initialize call runs this again, so calling both overloads, or one overload
			// twice, leaves forty zones in the pool.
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
			mContentManagerName = null;
			mScreenListReference = null;
			mPool.Clear();
			
            EntitySpawned = null;
		}

		private static void FactoryInitialize()
		{
            for(int i = 0; i < 20; i++)
            {
                var instance = new Entities.ItemManagement.Droppables.EnemyEMPZone(mContentManagerName, false);
				mPool.AddToPool (instance);
            }
		}

		public static void MakeUnused(Entities.ItemManagement.Droppables.EnemyEMPZone objectToMakeUnused)
		{
		    // The one-argument form always destroys the zone as well as freeing its pool slot.
		    MakeUnused(objectToMakeUnused, true);
		}

		public static void MakeUnused(Entities.ItemManagement.Droppables.EnemyEMPZone objectToMakeUnused, bool callDestroy)
		{
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
		}
	}
}
