namespace IxnoVik.Factories
{
    /// <summary>
    /// Static factory that hands out pooled ChaseAI instances, puts them into the screen's lists
    /// and announces each spawn. It must be initialized with a content manager name before
    /// CreateNew is called.
    /// </summary>
    public static class ChaseAIFactory
    {
        static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.ChaseAI> mScreenListReference;
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.BaseAI> mBaseScreenListReference;
    
        static Performance.PoolList<Entities.AI.ChaseAI> mPool = new Performance.PoolList<Entities.AI.ChaseAI>();
        /// <summary>
        /// Called by entities that were created by the factory when they are spawned.
        /// </summary>
        public static System.Action<IxnoVik.Entities.AI.ChaseAI> EntitySpawned;
    
        public static IxnoVik.Entities.AI.ChaseAI CreateNew()
        {
            return CreateNew(null);
        }
    
        public static IxnoVik.Entities.AI.ChaseAI CreateNew(FlatRedBall.Graphics.Layer layer)
        {
            // An empty or null content manager name means Initialize was never called or Destroy
            // has since run, so creation is refused.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new System.Exception("You must first initialize the factory to use it.");
            }
         
            IxnoVik.Entities.AI.ChaseAI returnValue = null;
            returnValue = mPool.GetNextAvailable();

            // A null result means every pooled object is in use. The pool grows by one new
            // instance, so a request never fails but can allocate during play.
            if (returnValue == null) 
    	    {
    	        mPool.AddToPool(new IxnoVik.Entities.AI.ChaseAI(mContentManagerName, false));
    	        returnValue = mPool.GetNextAvailable();
    	    }
    	    // Managers are added before the lists and the event, so listeners receive an object
    	    // that is already live.
    	    returnValue.AddToManagers(layer);
    	    if (mScreenListReference != null)
    	    {
    	        mScreenListReference.Add(returnValue);
            }
            // Both lists are filled when both Initialize overloads were called, so the object can
            // then appear in each list.
            if (mBaseScreenListReference != null)
    	    {
    	        mBaseScreenListReference.Add(returnValue);
            }
            // Fired last, after all list adds, so handlers see the object fully registered.
            if (EntitySpawned != null)
            {
                EntitySpawned(returnValue);
            }
            return returnValue;
        }
    
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.ChaseAI> listFromScreen, string contentManager) 
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            FactoryInitialize();
        }
        /// <summary>
        /// This overload fills the pool again. Calling both overloads runs FactoryInitialize twice,
        /// which pre-builds 40 objects.
        /// </summary>
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.BaseAI> listFromScreen, string contentManager) 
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
            // Pre-builds 20 objects so the first 20 spawns allocate nothing. The 21st spawn makes
            // the pool grow.
            for (int i = 0; i < 20; i++)
            {
                IxnoVik.Entities.AI.ChaseAI newEntity = new IxnoVik.Entities.AI.ChaseAI(
                                            mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }
        }

        /// <summary>
        /// Removes an entity from the active pool, setting it to be not used.
        /// </summary>
        /// <param name="objectToMakeUnused">The object to make unused.</param>
        public static void MakeUnused (IxnoVik.Entities.AI.ChaseAI objectToMakeUnused)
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
        public static void MakeUnused (IxnoVik.Entities.AI.ChaseAI objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            // Passing false returns the object to the pool without calling its Destroy.
            if (callDestroy)
	        {
    	        objectToMakeUnused.Destroy();
	        }
        }
    }
}
