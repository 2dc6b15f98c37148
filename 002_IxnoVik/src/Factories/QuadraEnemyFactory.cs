/*
 * Creates, pools and recycles QuadraEnemy instances. Initialize must run first: it stores the
 * content manager name and a screen list, then pre-fills the pool with 20 instances. CreateNew
 * takes a pooled instance, adds it to managers on the given layer, appends it to whichever screen
 * lists are set, and raises EntitySpawned. MakeUnused hands an instance back to the pool, and
 * Destroy clears all static state.
 */
using System;
using FlatRedBall;
using FlatRedBall.Instructions;
using IxnoVik.Entities.Enemies;
using FlatRedBall.Graphics;
using IxnoVik.Performance;
using FlatRedBall.Math;

namespace IxnoVik.Factories
{
    public static class QuadraEnemyFactory
    {
        static string mContentManagerName;
        static PoolList<QuadraEnemy> mPool = new PoolList<QuadraEnemy>();

        static PositionedObjectList<QuadraEnemy> mScreenListReference;
        static PositionedObjectList<BaseEnemy> mBaseScreenListReference;

        public static QuadraEnemy CreateNew()
        {
            return CreateNew( null );
        }

        public static QuadraEnemy CreateNew(Layer layer)
        {
            // A null or empty name means Initialize has not run, or Destroy has cleared it since.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }
            QuadraEnemy instanceToReturn = null;
            instanceToReturn = mPool.GetNextAvailable();


            // When the pool has no free instance, it grows by one instead of failing.
            if(instanceToReturn == null)
            {
                mPool.AddToPool(new QuadraEnemy(mContentManagerName, false));
                instanceToReturn = mPool.GetNextAvailable();


            }

            instanceToReturn.AddToManagers(layer);


            if (mScreenListReference != null)
            {
                mScreenListReference.Add(instanceToReturn);
            }


            // If both Initialize overloads were called, both lists are set and the instance is
            // added to each.
            if (mBaseScreenListReference != null)
            {
                mBaseScreenListReference.Add(instanceToReturn);

            }

            if (EntitySpawned != null)
            {
                EntitySpawned(instanceToReturn);
            }

            return instanceToReturn;
        }


        public static void Initialize(PositionedObjectList<QuadraEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            FactoryInitialize();
        }

        /// <summary>
        /// Each overload sets only its own list, and the other list keeps its earlier value. Each
        /// call also adds another 20 instances to the pool.
        /// </summary>
        public static void Initialize(PositionedObjectList<BaseEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mBaseScreenListReference = listFromScreen;
            FactoryInitialize();
        }

        public static void Destroy()
        {
            mContentManagerName = null;
            mScreenListReference = null;
            mBaseScreenListReference = null;
            mPool.Clear();
            EntitySpawned = null;
        }

        private static void FactoryInitialize()
        {
            for (int i = 0; i < 20; i++)
            {
                QuadraEnemy newEntity = new QuadraEnemy(mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }
        }


        public static void MakeUnused(QuadraEnemy objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

        /// <summary>
        /// With callDestroy false, only the pool is updated and the instance's Destroy is not
        /// called.
        /// </summary>
        public static void MakeUnused(QuadraEnemy objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }

        /// <summary>
        /// Raised last, after the instance is added to managers and lists. Destroy resets it to
        /// null.
        /// </summary>
        public static System.Action<QuadraEnemy> EntitySpawned;
    }
}
