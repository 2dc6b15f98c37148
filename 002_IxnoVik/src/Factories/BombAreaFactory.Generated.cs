namespace IxnoVik.Factories
{
    /// <summary>
    /// Static factory for pooled BombArea zones. Each zone goes into the BombArea list and, if one
    /// was given, the GenericZone list.
    /// </summary>
    public static class BombAreaFactory
    {
        static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Droppables.BombArea> mScreenListReference;
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Droppables.GenericZone> mBaseScreenListReference;
    
        static Performance.PoolList<Entities.ItemManagement.Droppables.BombArea> mPool = new Performance.PoolList<Entities.ItemManagement.Droppables.BombArea>();
        /// <summary>
        /// Called by entities that were created by the factory when they are spawned.
        /// </summary>
        public static System.Action<IxnoVik.Entities.ItemManagement.Droppables.BombArea> EntitySpawned;
    
        public static IxnoVik.Entities.ItemManagement.Droppables.BombArea CreateNew()
        {
            return CreateNew(null);
        }
    
        public static IxnoVik.Entities.ItemManagement.Droppables.BombArea CreateNew(FlatRedBall.Graphics.Layer layer)
        {
            // This guard also catches use after Destroy, because Destroy sets the name to null.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new System.Exception("You must first initialize the factory to use it.");
            }
         
            IxnoVik.Entities.ItemManagement.Droppables.BombArea returnValue = null;
            returnValue = mPool.GetNextAvailable();

            // No free zone is left, so the pool grows by one. For example, 20 pre-built zones and
            // a 21st simultaneous blast give a pool of 21.
            if (returnValue == null) 
    	    {
    	        mPool.AddToPool(new IxnoVik.Entities.ItemManagement.Droppables.BombArea(mContentManagerName, false));
    	        returnValue = mPool.GetNextAvailable();
    	    }
    	    // Registration with the managers happens on every hand-out, including reused zones,
    	    // because MakeUnused with Destroy unregisters them.
    	    returnValue.AddToManagers(layer);
    	    if (mScreenListReference != null)
    	    {
    	        mScreenListReference.Add(returnValue);
            }
            // The same object goes into both lists when both are set. Removing it from one list
            // leaves it in the other.
            if (mBaseScreenListReference != null)
    	    {
    	        mBaseScreenListReference.Add(returnValue);
            }
            // The spawn event fires once per CreateNew, whether the zone is new or reused.
            if (EntitySpawned != null)
            {
                EntitySpawned(returnValue);
            }
            return returnValue;
        }
    
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Droppables.BombArea> listFromScreen, string contentManager) 
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            FactoryInitialize();
        }
        /// <summary>
        /// This is the GenericZone overload. It sets only the base list reference and leaves the
        /// typed one as it was.
        /// </summary>
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Droppables.GenericZone> listFromScreen, string contentManager) 
        {
            mContentManagerName = contentManager;
            mBaseScreenListReference = listFromScreen;
            FactoryInitialize();
        }
        public static void Destroy()
        {
            mContentManagerName = null;
            mScreenListReference = null;
        	// Clearing the pool drops every pooled zone, including ones still in use. A later
        	// Initialize starts from a fresh set of 20.
        	mPool.Clear();
            EntitySpawned = null;
        }
        private static void FactoryInitialize()
        {
            // Twenty zones are built up front with the stored content manager name, so Initialize
            // must set the name before this loop runs.
            for (int i = 0; i < 20; i++)
            {
                IxnoVik.Entities.ItemManagement.Droppables.BombArea newEntity = new IxnoVik.Entities.ItemManagement.Droppables.BombArea(
                                            mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }
        }

        /// <summary>
        /// Removes an entity from the active pool, setting it to be not used.
        /// </summary>
        /// <param name="objectToMakeUnused">The object to make unused.</param>
        public static void MakeUnused (IxnoVik.Entities.ItemManagement.Droppables.BombArea objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

        /// <summary>
        /// Removes an entity from the active pool, setting it to unused. 
        /// </summary>
        /// <param name="objectToMakeUnused">The object to make unused.</param>
        /// <param name="callDestroy">Whether to call the object's Destroy method. This is
        /// usually true, but in the case of objects that are being destroyed because the
        ///  screen is being destroyed, this may be false. Pass false to prevent a crash</param>
        public static void MakeUnused (IxnoVik.Entities.ItemManagement.Droppables.BombArea objectToMakeUnused, bool callDestroy)
        {
            // With callDestroy false, the zone is only flagged as free. The caller then handles
            // its removal from the managers and lists.
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
	        {
    	        objectToMakeUnused.Destroy();
	        }
        }
    }
}
