using System;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using IxnoVik.Performance;
using IxnoVik.Entities.Enemies;

namespace IxnoVik.Factories
{
    /// <summary>
    /// Pooled factory for DodgeEnemy. Initialize must run before CreateNew.
    /// </summary>
    public static class DodgeEnemyFactory
    {
        static string mContentManagerName;
        static PositionedObjectList<DodgeEnemy> mScreenListReference;
        static PositionedObjectList<BaseEnemy> mBaseScreenListReference;
        static PoolList<DodgeEnemy> mPool = new PoolList<DodgeEnemy>();

        /// <summary>
        /// Called with each instance the factory hands out, once it is in its lists.
        /// </summary>
        public static System.Action<DodgeEnemy> EntitySpawned;

        public static DodgeEnemy CreateNew()
        {
            return CreateNew((Layer)null);
        }

        public static DodgeEnemy CreateNew(Layer layer)
        {
            // The content manager name marks that Initialize has run; Destroy clears it again.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }

            DodgeEnemy toReturn = mPool.GetNextAvailable();
            // An exhausted pool grows by one instance, so a request never fails.
            if (toReturn == null)
            {
                mPool.AddToPool(new DodgeEnemy(mContentManagerName, false));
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

        public static void Initialize(PositionedObjectList<DodgeEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            FactoryInitialize();
        }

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

        /// <summary>
        /// Pre-builds 20 instances so the first spawns allocate nothing.
        /// </summary>
        private static void FactoryInitialize()
        {
            for (int i = 0; i < 20; i++)
            {
                DodgeEnemy instance = new DodgeEnemy(mContentManagerName, false);
                mPool.AddToPool(instance);
            }
        }

        /// <summary>
        /// Returns an instance to the pool and destroys it.
        /// </summary>
        public static void MakeUnused(DodgeEnemy objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

        /// <summary>
        /// Returns an instance to the pool. Pass false when the instance is already being
        /// destroyed (it calls this from its own Destroy).
        /// </summary>
        public static void MakeUnused(DodgeEnemy objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }
    }
}
