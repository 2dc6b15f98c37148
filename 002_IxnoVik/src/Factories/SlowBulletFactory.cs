/*
 * Keeps a reusable pool of SlowBullet instances for shooting code. Initialize must run first: it
 * records the content manager name and one target list, then builds 20 bullets up front. CreateNew
 * reuses a free bullet or adds a single new one when all are taken, adds it to the managers, puts
 * it in the lists given so far and fires EntitySpawned. MakeUnused returns a bullet to the pool
 * and destroys it unless told not to. Destroy wipes the name, pool and callback, after which
 * CreateNew throws.
 */
using System;
using FlatRedBall;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Graphics;
using IxnoVik.Entities.Bullets;
using IxnoVik.Performance;

namespace IxnoVik.Factories
{
    public static class SlowBulletFactory
    {
        #region Fields
        /// <summary>
        /// Acts as the ready check for CreateNew, which throws when this is null or empty, for
        /// example before Initialize or after Destroy.
        /// </summary>
        private static string mContentManagerName;
        /// <summary>
        /// Only the list passed to the matching Initialize overload is set by that call; a list
        /// that was never set stays null and CreateNew skips it.
        /// </summary>
        private static PositionedObjectList<SlowBullet> mScreenListReference;
        private static PositionedObjectList<GenericBullet> mBaseScreenListReference;
        #endregion

        /// <summary>
        /// Receives each bullet after it is added to the managers and lists, so handlers see it
        /// fully placed; cleared by Destroy.
        /// </summary>
        public static Action<SlowBullet> EntitySpawned;




        #region Pool

        private static PoolList<SlowBullet> mPool = new PoolList<SlowBullet>();

        #endregion


        public static SlowBullet CreateNew()
        {
            return CreateNew(null);
        }

        public static SlowBullet CreateNew(Layer layer)
        {
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }

            SlowBullet instance = null;


            instance = mPool.GetNextAvailable();

            // With no free bullet left, exactly one new bullet is built and pooled, then fetched,
            // so the pool grows only as far as demand needs.
            if (instance == null)
            {
                mPool.AddToPool(new SlowBullet(mContentManagerName, false));
                instance = mPool.GetNextAvailable();
            }

            instance.AddToManagers(layer);
            if (mScreenListReference != null)
            {
                mScreenListReference.Add(instance);
            }
            if (mBaseScreenListReference != null)
            {
                mBaseScreenListReference.Add(instance);
            }

            if (EntitySpawned != null)
            {
                EntitySpawned(instance);
            }
            return instance;
        }

        public static void Initialize(PositionedObjectList<SlowBullet> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;

            FactoryInitialize();
        }

		#region BaseScreenListInitialize
		
        /// <summary>
        /// Each Initialize call runs FactoryInitialize again, so initializing through both
        /// overloads leaves 40 prebuilt bullets.
        /// </summary>
        public static void Initialize(PositionedObjectList<GenericBullet> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mBaseScreenListReference = listFromScreen;

            FactoryInitialize();
        }
		
		#endregion

        public static void Destroy()
        {
            mContentManagerName = null;
            mScreenListReference = null;

            mPool.Clear();
            EntitySpawned = null;
        }

        /// <summary>
        /// Builds 20 bullets with the false constructor flag; they are added to the managers only
        /// when CreateNew hands them out.
        /// </summary>
        private static void FactoryInitialize()
        {
            const int initial = 20;
            for (int i = 0; i < initial; i++)
            {
                SlowBullet instance = new SlowBullet(mContentManagerName, false);
                mPool.AddToPool(instance);
            }
        }

        public static void MakeUnused(SlowBullet objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

        /// <summary>
        /// Marks the bullet free in the pool first and then destroys it when callDestroy is true,
        /// which is what the one-argument overload passes.
        /// </summary>
        public static void MakeUnused(SlowBullet objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }
    }
}
