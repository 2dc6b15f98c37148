namespace IxnoVik.Factories
{
    /// <summary>
    /// Static factory for pooled Barrel enemies, listed as Barrel and, optionally, as BaseEnemy.
    /// </summary>
    public static class BarrelFactory
    {
        static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.Barrel> mScreenListReference;
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> mBaseScreenListReference;
    
        static Performance.PoolList<Entities.Enemies.Barrel> mPool = new Performance.PoolList<Entities.Enemies.Barrel>();
        /// <summary>
        /// Called by entities that were created by the factory when they are spawned.
        /// </summary>
        public static System.Action<IxnoVik.Entities.Enemies.Barrel> EntitySpawned;
    
        public static IxnoVik.Entities.Enemies.Barrel CreateNew()
        {
            return CreateNew(null);
        }
    
        public static IxnoVik.Entities.Enemies.Barrel CreateNew(FlatRedBall.Graphics.Layer layer)
        {
            // The stored content manager name doubles as the initialized flag. Any non-empty value
            // passes this check.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new System.Exception("You must first initialize the factory to use it.");
            }
         
            IxnoVik.Entities.Enemies.Barrel returnValue = null;
            returnValue = mPool.GetNextAvailable();

            // When the pool is exhausted, one barrel is constructed and added, and then taken
            // straight back out. Allocation happens only on this path.
            if (returnValue == null) 
    	    {
    	        mPool.AddToPool(new IxnoVik.Entities.Enemies.Barrel(mContentManagerName, false));
    	        returnValue = mPool.GetNextAvailable();
    	    }
    	    // The layer is passed through to the managers. A null layer, which is the CreateNew()
    	    // default, leaves the layer choice to AddToManagers.
    	    returnValue.AddToManagers(layer);
    	    if (mScreenListReference != null)
    	    {
    	        mScreenListReference.Add(returnValue);
            }
            // This reference is set by the BaseEnemy overload of Initialize, so code that iterates
            // enemies generally also sees barrels.
            if (mBaseScreenListReference != null)
    	    {
    	        mBaseScreenListReference.Add(returnValue);
            }
            // Subscribers are cleared by Destroy, so handlers must be attached again after each
            // Initialize.
            if (EntitySpawned != null)
            {
                EntitySpawned(returnValue);
            }
            return returnValue;
        }
    
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.Barrel> listFromScreen, string contentManager) 
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            FactoryInitialize();
        }
        /// <summary>
        /// Both overloads share the content manager name. Whichever runs last decides which name is
        /// used for barrels built after that.
        /// </summary>
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> listFromScreen, string contentManager) 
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
            // Builds 20 barrels per Initialize call, each using the content manager name stored
            // just before.
            for (int i = 0; i < 20; i++)
            {
                IxnoVik.Entities.Enemies.Barrel newEntity = new IxnoVik.Entities.Enemies.Barrel(
                                            mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }
        }

        /// <summary>
        /// Removes an entity from the active pool, setting it to be not used.
        /// </summary>
        /// <param name="objectToMakeUnused">The object to make unused.</param>
        public static void MakeUnused (IxnoVik.Entities.Enemies.Barrel objectToMakeUnused)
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
        public static void MakeUnused (IxnoVik.Entities.Enemies.Barrel objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            // This defaults to true through the single-argument overload. Pass false when the
            // screen is already tearing the barrel down.
            if (callDestroy)
	        {
    	        objectToMakeUnused.Destroy();
	        }
        }
    }
}
