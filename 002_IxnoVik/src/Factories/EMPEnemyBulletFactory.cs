using System;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using IxnoVik.Performance;
using IxnoVik.Entities.Bullets;

namespace IxnoVik.Factories
{
    /// <summary>
    /// Pooled factory for EMPEnemyBullet, fired by the EMP shield enemy and Fred. Initialize must run before CreateNew.
    /// </summary>
    public static class EMPEnemyBulletFactory
    {
        static string mContentManagerName;
        static PositionedObjectList<EMPEnemyBullet> mScreenListReference;
        static PositionedObjectList<GenericBullet> mBaseScreenListReference;
        static PoolList<EMPEnemyBullet> mPool = new PoolList<EMPEnemyBullet>();

        /// <summary>
        /// Called with each instance the factory hands out, once it is in its lists.
        /// </summary>
        public static System.Action<EMPEnemyBullet> EntitySpawned;

        public static EMPEnemyBullet CreateNew()
        {
            return CreateNew((Layer)null);
        }

        public static EMPEnemyBullet CreateNew(Layer layer)
        {
            // The content manager name marks that Initialize has run; Destroy clears it again.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }

            EMPEnemyBullet toReturn = mPool.GetNextAvailable();
            // An exhausted pool grows by one instance, so a request never fails.
            if (toReturn == null)
            {
                mPool.AddToPool(new EMPEnemyBullet(mContentManagerName, false));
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

        public static void Initialize(PositionedObjectList<EMPEnemyBullet> listFromScreen, string contentManager)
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
                EMPEnemyBullet instance = new EMPEnemyBullet(mContentManagerName, false);
                mPool.AddToPool(instance);
            }
        }

        /// <summary>
        /// Returns an instance to the pool and destroys it.
        /// </summary>
        public static void MakeUnused(EMPEnemyBullet objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

        /// <summary>
        /// Returns an instance to the pool. Pass false when the instance is already being
        /// destroyed (it calls this from its own Destroy).
        /// </summary>
        public static void MakeUnused(EMPEnemyBullet objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }
    }
}
