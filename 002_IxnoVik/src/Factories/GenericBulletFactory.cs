/*
 * Hands out GenericBullet instances from a pool of reusable objects, registering each with the
 * managers and with one screen list. Initialize stores the content manager name and the list, then
 * fills the pool with 20 bullets built without manager registration. CreateNew takes a bullet from
 * the pool, growing the pool by one when none is free, and then raises EntitySpawned. MakeUnused
 * returns a bullet to the pool. Destroy resets the shared static state, so CreateNew throws until
 * Initialize runs again.
 */
namespace IxnoVik.Factories
{
    public static class GenericBulletFactory
    {
        static string mContentManagerName;

        static FlatRedBall.Math.PositionedObjectList<Entities.Bullets.GenericBullet> mScreenListReference;

		public static System.Action<Entities.Bullets.GenericBullet> EntitySpawned;
		
        public static Entities.Bullets.GenericBullet CreateNew()
        {
            return CreateNew(null);
        }
        public static Entities.Bullets.GenericBullet CreateNew(FlatRedBall.Graphics.Layer layer)
        {
            // A null or empty name means Initialize has not run yet, or Destroy has cleared it
            // since.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new System.Exception("You must first initialize the factory to use it.");
            }

            Entities.Bullets.GenericBullet genericBullet = null;


			genericBullet = mPool.GetNextAvailable();
			
			// With all 20 prebuilt bullets out and none returned, the next call adds a 21st bullet
			// to the pool and takes it.
			if(genericBullet == null)
			{
				mPool.AddToPool(new Entities.Bullets.GenericBullet(mContentManagerName, addToManagers:false));
				genericBullet = mPool.GetNextAvailable();
			}
            
            // Pooled bullets are built with addToManagers false, so every spawn registers here.
            // The parameterless overload passes a null layer.
            genericBullet.AddToManagers(layer);
            
            if (mScreenListReference != null)
            {
                mScreenListReference.Add(genericBullet);
            }


			// The event is raised after the list add, so handlers already find the bullet in the
			// list.
			if(EntitySpawned != null)
			{
				EntitySpawned(genericBullet);
			}
            return genericBullet;
        }
        
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<Entities.Bullets.GenericBullet> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
			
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
                Entities.Bullets.GenericBullet instance = new Entities.Bullets.GenericBullet(mContentManagerName, addToManagers:false);

                mPool.AddToPool(instance);
            }
        }


        public static void MakeUnused(Entities.Bullets.GenericBullet objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

        /// <summary>
        /// The pool is updated before Destroy runs. Pass false to skip Destroy.
        /// </summary>
        public static void MakeUnused(Entities.Bullets.GenericBullet objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);

            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }

        static Performance.PoolList<Entities.Bullets.GenericBullet> mPool = new Performance.PoolList<Entities.Bullets.GenericBullet>();
    }
}
