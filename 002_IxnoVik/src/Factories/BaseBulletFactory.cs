/*
 * Hands out BaseBullet instances from a pool of reusable objects and registers each one with the
 * managers and with a screen list. Either Initialize overload stores the content manager name and
 * one list, then fills the pool with 20 bullets built without manager registration. CreateNew
 * takes a bullet from the pool, growing the pool by one when none is free, adds it to the managers
 * and any stored lists, and raises EntitySpawned. MakeUnused returns a bullet to the pool. Destroy
 * resets the shared static state, so CreateNew throws until Initialize runs again.
 */
namespace IxnoVik.Factories
{
    public static class BaseBulletFactory
    {
        static string mContentManagerName;

        static FlatRedBall.Math.PositionedObjectList<Entities.Bullets.BaseBullet> mScreenListReference;

        static FlatRedBall.Math.PositionedObjectList<Entities.Bullets.GenericBullet> mBaseScreenListReference;

		public static System.Action<Entities.Bullets.BaseBullet> EntitySpawned;
		
        public static Entities.Bullets.BaseBullet CreateNew()
        {
            return CreateNew(null);
        }
        public static Entities.Bullets.BaseBullet CreateNew(FlatRedBall.Graphics.Layer layer)
        {
            // A null or empty name means Initialize has not run yet, or Destroy has cleared it
            // since.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new System.Exception("You must first initialize the factory to use it.");
            }

            Entities.Bullets.BaseBullet baseBullet = null;


			baseBullet = mPool.GetNextAvailable();
			
			// With all 20 prebuilt bullets out and none returned, the next call adds a 21st bullet
			// to the pool and takes it.
			if(baseBullet == null)
			{
				mPool.AddToPool(new Entities.Bullets.BaseBullet(mContentManagerName, addToManagers:false));
				baseBullet = mPool.GetNextAvailable();
			}
            
            // Pooled bullets are built with addToManagers false, so every spawn registers here. A
            // null layer comes from the parameterless overload.
            baseBullet.AddToManagers(layer);
            
            if (mScreenListReference != null)
            {
                mScreenListReference.Add(baseBullet);
            }


            if (mBaseScreenListReference != null)
            {
                // The cast matches the GenericBullet element type of the list given to the second
                // Initialize overload.
                mBaseScreenListReference.Add((Entities.Bullets.GenericBullet)baseBullet);
            }


			// The event is raised after the list adds, so handlers already find the bullet in
			// those lists.
			if(EntitySpawned != null)
			{
				EntitySpawned(baseBullet);
			}
            return baseBullet;
        }
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<Entities.Bullets.BaseBullet> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
			
            FactoryInitialize();
        }
        /// <summary>
        /// Calling both overloads runs FactoryInitialize twice, which leaves 40 bullets in the
        /// pool.
        /// </summary>
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<Entities.Bullets.GenericBullet> listFromScreen, string contentManager)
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
                Entities.Bullets.BaseBullet instance = new Entities.Bullets.BaseBullet(mContentManagerName, addToManagers:false);

                mPool.AddToPool(instance);
            }
        }


        public static void MakeUnused(Entities.Bullets.BaseBullet objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

        /// <summary>
        /// The pool is updated before Destroy runs. Pass false to keep the bullet alive.
        /// </summary>
        public static void MakeUnused(Entities.Bullets.BaseBullet objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);

            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }

        static Performance.PoolList<Entities.Bullets.BaseBullet> mPool = new Performance.PoolList<Entities.Bullets.BaseBullet>();
    }
}
