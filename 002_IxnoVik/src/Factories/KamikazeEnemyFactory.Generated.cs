/*
 * Pools KamikazeEnemy objects through static methods so spawning reuses instances. Initialize
 * stores the content manager name and a screen list, typed either to KamikazeEnemy or to
 * BaseEnemy, then adds twenty enemies to the pool. CreateNew draws from the pool or grows it by
 * one, registers the enemy with the managers, fills the lists and fires EntitySpawned.
 */
namespace IxnoVik.Factories
{
	public static class KamikazeEnemyFactory
	{		
		static string mContentManagerName;
		
		static IxnoVik.Performance.PoolList<Entities.Enemies.KamikazeEnemy> mPool = new IxnoVik.Performance.PoolList<Entities.Enemies.KamikazeEnemy>();
		

		static FlatRedBall.Math.PositionedObjectList<Entities.Enemies.KamikazeEnemy> mScreenListReference = null;
		static FlatRedBall.Math.PositionedObjectList<Entities.Enemies.BaseEnemy> mBaseScreenListReference = null;
		
        public static System.Action<Entities.Enemies.KamikazeEnemy> EntitySpawned;

		public static Entities.Enemies.KamikazeEnemy CreateNew()
		{
			return CreateNew((FlatRedBall.Graphics.Layer)null);
		}

		public static Entities.Enemies.KamikazeEnemy CreateNew(FlatRedBall.Graphics.Layer layer)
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
    				mPool.AddToPool(new Entities.Enemies.KamikazeEnemy(mContentManagerName, false));
    				toReturn = mPool.GetNextAvailable();
    			}
    			
    			// The parameterless CreateNew passes a null layer, and that null is handed to
    			// AddToManagers as it is.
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

		public static void Initialize(FlatRedBall.Math.PositionedObjectList<Entities.Enemies.KamikazeEnemy> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
			
			FactoryInitialize();
		}

		/// <summary>
		/// A BaseEnemy list lets enemies from this factory share one screen list with other
		/// BaseEnemy types.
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

		private static void FactoryInitialize()
		{
            for(int i = 0; i < 20; i++)
            {
                var instance = new Entities.Enemies.KamikazeEnemy(mContentManagerName, false);
				mPool.AddToPool (instance);
            }
		}

		public static void MakeUnused(Entities.Enemies.KamikazeEnemy objectToMakeUnused)
		{
		    MakeUnused(objectToMakeUnused, true);
		}

		public static void MakeUnused(Entities.Enemies.KamikazeEnemy objectToMakeUnused, bool callDestroy)
		{
            // The enemy is freed in the pool first; callDestroy decides whether Destroy is also
            // called on it.
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
		}
	}
}
