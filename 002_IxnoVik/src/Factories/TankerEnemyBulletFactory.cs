using System;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using IxnoVik.Performance;
using IxnoVik.Entities.Bullets;

namespace IxnoVik.Factories
{
    /// <summary>
    /// Pooled factory for TankerEnemyBullet, fired by the shooting tanker. Initialize must run before CreateNew.
    /// </summary>
    public static class TankerEnemyBulletFactory
    {
        static string mContentManagerName;
        static PositionedObjectList<TankerEnemyBullet> mScreenListReference;
        static PositionedObjectList<GenericBullet> mBaseScreenListReference;
        static PoolList<TankerEnemyBullet> mPool = new PoolList<TankerEnemyBullet>();

        /// <summary>
        /// Called with each instance the factory hands out, once it is in its lists.
        /// </summary>
        public static System.Action<TankerEnemyBullet> EntitySpawned;

        public static TankerEnemyBullet CreateNew()
        {
            return CreateNew((Layer)null);
        }

        public static TankerEnemyBullet CreateNew(Layer layer)
        {
            // The content manager name marks that Initialize has run; Destroy clears it again.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }

            TankerEnemyBullet toReturn = mPool.GetNextAvailable();
            // An exhausted pool grows by one instance, so a request never fails.
            if (toReturn == null)
            {
                mPool.AddToPool(new TankerEnemyBullet(mContentManagerName, false));
                toReturn = mPool.GetNextAvailable();
            }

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

        public static void Initialize(PositionedObjectList<TankerEnemyBullet> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            FactoryInitialize();
        }

        public static void Initialize(PositionedObjectList<GenericBullet> listFromScreen, string contentManager)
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

        /// <summary>
        /// Pre-builds 20 instances so the first spawns allocate nothing.
        /// </summary>
        private static void FactoryInitialize()
        {
            for (int i = 0; i < 20; i++)
            {
                TankerEnemyBullet instance = new TankerEnemyBullet(mContentManagerName, false);
                mPool.AddToPool(instance);
            }
        }

        /// <summary>
        /// Returns an instance to the pool and destroys it.
        /// </summary>
        public static void MakeUnused(TankerEnemyBullet objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

        /// <summary>
        /// Returns an instance to the pool. Pass false when the instance is already being
        /// destroyed (it calls this from its own Destroy).
        /// </summary>
        public static void MakeUnused(TankerEnemyBullet objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }
    }
}
