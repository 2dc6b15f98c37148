/*
 * Supplies ExplosiveBarrel enemies from a pool that is filled in advance. Initialize must run
 * first: it saves the content manager name and a screen list and constructs 20 barrels. Each
 * CreateNew reuses a free barrel, or constructs one more if none is free, adds it to the managers
 * on a layer, puts it in the saved lists and fires EntitySpawned. Barrels come back through
 * MakeUnused, and Destroy empties the pool and clears the saved state.
 */
using System;


using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;


using IxnoVik.Entities.Enemies;
using IxnoVik.Performance;


using ContentManager = FlatRedBall.Content.ContentManager;

namespace IxnoVik.Factories
{
    public static class ExplosiveBarrelFactory
    {
        /// <summary>
        /// CreateNew uses an empty or null value here as the sign that Initialize has not run and
        /// throws.
        /// </summary>
        static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.ExplosiveBarrel> mScreenListReference;
        /// <summary>
        /// Filled by the BaseEnemy overload of Initialize, letting barrels appear in a list shared
        /// with other enemy types.
        /// </summary>
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> mBaseScreenListReference;
        static PoolList<ExplosiveBarrel> mPool = new PoolList<ExplosiveBarrel>();

        public static IxnoVik.Entities.Enemies.ExplosiveBarrel CreateNew()
        {
            return CreateNew((Layer)null);
        }

        public static IxnoVik.Entities.Enemies.ExplosiveBarrel CreateNew(Layer layer)
        {
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }
            else
            {
                IxnoVik.Entities.Enemies.ExplosiveBarrel toReturn = null;


                // Returns null when no pooled barrel is free, which triggers the growth branch
                // below.
                toReturn = mPool.GetNextAvailable();

                if (toReturn == null)
                {
                    // Growth is one barrel per shortfall; after 20 live barrels, each further
                    // request adds one instance to the pool.
                    mPool.AddToPool(new IxnoVik.Entities.Enemies.ExplosiveBarrel(mContentManagerName, false));
                    toReturn = mPool.GetNextAvailable();
                }

                // Registration happens on every hand-out, including reused barrels, so each reuse
                // is added to the managers again.
                toReturn.AddToManagers(layer);

                if (mScreenListReference != null)
                { 
  
                    mScreenListReference.Add(toReturn); 
  
                } 

                if (mBaseScreenListReference != null)
                { 
  
                    mBaseScreenListReference.Add(toReturn); 
  
                } 
                // Handlers get the barrel only after it is registered and listed.
                if (EntitySpawned != null)
                {
                    EntitySpawned(toReturn);
                }
                return toReturn;
            }
        }

        public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.ExplosiveBarrel> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;

            mScreenListReference = listFromScreen;
            // Every Initialize call runs the 20-barrel pre-fill, so the pool grows with each call.
            FactoryInitialize();
        }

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

            // Clears pooled barrels so that a later Initialize starts from an empty pool.
            mPool.Clear();


            EntitySpawned = null;
        }

        private static void FactoryInitialize()
        {

            for(int i = 0; i < 20; i++)
            {
                IxnoVik.Entities.Enemies.ExplosiveBarrel instance = new IxnoVik.Entities.Enemies.ExplosiveBarrel(mContentManagerName, false);

                mPool.AddToPool(instance);
            }
        }

        public static void MakeUnused(IxnoVik.Entities.Enemies.ExplosiveBarrel objectToMakeUnused)
        {
            // With the one-argument form, callDestroy is true, so Destroy runs on the barrel.
            MakeUnused(objectToMakeUnused, true);
        }

        public static void MakeUnused(IxnoVik.Entities.Enemies.ExplosiveBarrel objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);

            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }

        public static System.Action<IxnoVik.Entities.Enemies.ExplosiveBarrel> EntitySpawned;
    }
}
