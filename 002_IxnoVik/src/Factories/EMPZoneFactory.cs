/*
 * Hands out pooled EMPZone instances so zones are reused rather than built for each spawn.
 * Initialize stores a content manager name and one destination list, then prebuilds 20 instances.
 * CreateNew takes a free pooled zone, growing the pool by one when none is free, adds it to the
 * managers, appends it to whichever lists were given and raises EntitySpawned. MakeUnused hands a
 * zone back to the pool and by default destroys it. Destroy clears the name, pool and callback, so
 * CreateNew throws until Initialize runs again.
 */
using System;
using FlatRedBall;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Graphics;
using IxnoVik.Entities.ItemManagement.Droppables;
using IxnoVik.Performance;

namespace IxnoVik.Factories
{
    public static class EMPZoneFactory
    {
        #region Fields
        /// <summary>
        /// Doubles as the initialized flag: CreateNew throws while this is null or empty, which
        /// includes any time after Destroy.
        /// </summary>
        private static string mContentManagerName;
        /// <summary>
        /// Each Initialize overload sets only one of these two lists and leaves the other at its
        /// earlier value, which may be null; CreateNew skips a null list.
        /// </summary>
        private static PositionedObjectList<EMPZone> mScreenListReference;
        private static PositionedObjectList<GenericZone> mBaseScreenListReference;
        #endregion

        /// <summary>
        /// Called with the new instance only after it has been added to the managers and the lists;
        /// Destroy sets it back to null.
        /// </summary>
        public static Action<EMPZone> EntitySpawned;




        #region Pool

        private static PoolList<EMPZone> mPool = new PoolList<EMPZone>();

        #endregion


        public static EMPZone CreateNew()
        {
            return CreateNew(null);
        }

        public static EMPZone CreateNew(Layer layer)
        {
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }

            EMPZone instance = null;


            instance = mPool.GetNextAvailable();

            // When every pooled zone is in use, one more is built and added, so a shortage grows
            // the pool by one instead of failing.
            if (instance == null)
            {
                mPool.AddToPool(new EMPZone(mContentManagerName, false));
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

        public static void Initialize(PositionedObjectList<EMPZone> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;

            FactoryInitialize();
        }

		#region BaseScreenListInitialize
		
        /// <summary>
        /// Like the other overload, this runs FactoryInitialize, so calling both overloads
        /// prebuilds 40 zones rather than 20.
        /// </summary>
        public static void Initialize(PositionedObjectList<GenericZone> listFromScreen, string contentManager)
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
        /// Prebuilt zones are made with the false constructor flag and are only added to the
        /// managers when CreateNew hands them out.
        /// </summary>
        private static void FactoryInitialize()
        {
            const int initial = 20;
            for (int i = 0; i < initial; i++)
            {
                EMPZone instance = new EMPZone(mContentManagerName, false);
                mPool.AddToPool(instance);
            }
        }

        public static void MakeUnused(EMPZone objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

        /// <summary>
        /// The zone is returned to the pool before Destroy runs; pass false when the caller has
        /// already destroyed the zone itself.
        /// </summary>
        public static void MakeUnused(EMPZone objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }
    }
}
