namespace IxnoVik.Factories
{
    /// <summary>
    /// Static factory for pooled BouncingBullet instances. It must be initialized before CreateNew,
    /// and Destroy resets it for the next screen.
    /// </summary>
    public static class BouncingBulletFactory
    {
        static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Bullets.BouncingBullet> mScreenListReference;
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Bullets.GenericBullet> mBaseScreenListReference;
    
        static Performance.PoolList<Entities.Bullets.BouncingBullet> mPool = new Performance.PoolList<Entities.Bullets.BouncingBullet>();
        /// <summary>
        /// Called by entities that were created by the factory when they are spawned.
        /// </summary>
        public static System.Action<IxnoVik.Entities.Bullets.BouncingBullet> EntitySpawned;
    
        public static IxnoVik.Entities.Bullets.BouncingBullet CreateNew()
        {
            return CreateNew(null);
        }
    
        public static IxnoVik.Entities.Bullets.BouncingBullet CreateNew(FlatRedBall.Graphics.Layer layer)
        {
            // A content manager name is required because every new instance is built with it. A
            // null or empty name throws here instead of later.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new System.Exception("You must first initialize the factory to use it.");
            }
         
            IxnoVik.Entities.Bullets.BouncingBullet returnValue = null;
            returnValue = mPool.GetNextAvailable();

            // The pool has no free bullet, so exactly one more is added and then taken. After a
            // burst of firing, the pool keeps its larger size until Clear.
            if (returnValue == null) 
    	    {
    	        mPool.AddToPool(new IxnoVik.Entities.Bullets.BouncingBullet(mContentManagerName, false));
    	        returnValue = mPool.GetNextAvailable();
    	    }
    	    // A null layer comes from the parameterless CreateNew. Each spawn re-adds the recycled
    	    // object to the managers because a reused bullet starts out unregistered.
    	    returnValue.AddToManagers(layer);
    	    if (mScreenListReference != null)
    	    {
    	        mScreenListReference.Add(returnValue);
            }
            // The base-type list is set only through the GenericBullet overload of Initialize.
            if (mBaseScreenListReference != null)
    	    {
    	        mBaseScreenListReference.Add(returnValue);
            }
            // Handlers run after the bullet is registered and listed, so they can safely change
            // its position or state.
            if (EntitySpawned != null)
            {
                EntitySpawned(returnValue);
            }
            return returnValue;
        }
    
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Bullets.BouncingBullet> listFromScreen, string contentManager) 
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            FactoryInitialize();
        }
        /// <summary>
        /// Each Initialize call adds another 20 bullets to the pool, so calling both overloads
        /// doubles the pre-built count.
        /// </summary>
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Bullets.GenericBullet> listFromScreen, string contentManager) 
        {
            mContentManagerName = contentManager;
            mBaseScreenListReference = listFromScreen;
            FactoryInitialize();
        }
        /// <summary>
        /// Clears the content manager name, so later CreateNew calls throw until Initialize runs
        /// again.
        /// </summary>
        public static void Destroy()
        {
            mContentManagerName = null;
            mScreenListReference = null;
        	mPool.Clear();
            EntitySpawned = null;
        }
        private static void FactoryInitialize()
        {
            // Fixed pre-build count of 20, created with the same constructor arguments as pool
            // growth in CreateNew.
            for (int i = 0; i < 20; i++)
            {
                IxnoVik.Entities.Bullets.BouncingBullet newEntity = new IxnoVik.Entities.Bullets.BouncingBullet(
                                            mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }
        }

        /// <summary>
        /// Removes an entity from the active pool, setting it to be not used.
        /// </summary>
        /// <param name="objectToMakeUnused">The object to make unused.</param>
        public static void MakeUnused (IxnoVik.Entities.Bullets.BouncingBullet objectToMakeUnused)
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
        public static void MakeUnused (IxnoVik.Entities.Bullets.BouncingBullet objectToMakeUnused, bool callDestroy)
        {
            // The object is marked unused before Destroy runs, so it is back in the pool even if
            // Destroy throws.
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
	        {
    	        objectToMakeUnused.Destroy();
	        }
        }
    }
}
