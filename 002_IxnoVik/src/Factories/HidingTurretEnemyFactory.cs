/*
 * Maintains a pool of HidingTurretEnemy instances that screens draw from when they spawn turrets.
 * One of the two Initialize overloads saves a content manager name plus either the turret list or
 * the BaseEnemy list, then builds 20 turrets up front. CreateNew refuses to run before that,
 * reuses a free turret where possible or creates one more, registers it with the managers on a
 * layer, adds it to the saved lists and raises EntitySpawned. MakeUnused puts turrets back in the
 * pool, and Destroy wipes the name, pool and handlers.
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
    public static class HidingTurretEnemyFactory
    {
        /// <summary>
        /// Checked by CreateNew as the initialization guard; Initialize sets it and Destroy nulls
        /// it.
        /// </summary>
        static string mContentManagerName;
        /// <summary>
        /// Set by the HidingTurretEnemy overload of Initialize; when it is null, CreateNew skips
        /// this list.
        /// </summary>
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.HidingTurretEnemy> mScreenListReference;
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> mBaseScreenListReference;
        static PoolList<HidingTurretEnemy> mPool = new PoolList<HidingTurretEnemy>();

        public static IxnoVik.Entities.Enemies.HidingTurretEnemy CreateNew()
        {
            return CreateNew((Layer)null);
        }

        public static IxnoVik.Entities.Enemies.HidingTurretEnemy CreateNew(Layer layer)
        {
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                // Thrown when the factory is used before Initialize or after Destroy.
                throw new Exception("You must first initialize the factory to use it.");
            }
            else
            {
                IxnoVik.Entities.Enemies.HidingTurretEnemy toReturn = null;


                // A null return means every pooled turret is already in use.
                toReturn = mPool.GetNextAvailable();

                if (toReturn == null)
                {
                    // Adds exactly one new turret and takes it back out, so the pool size tracks
                    // the peak number of live turrets once that exceeds 20.
                    mPool.AddToPool(new IxnoVik.Entities.Enemies.HidingTurretEnemy(mContentManagerName, false));
                    toReturn = mPool.GetNextAvailable();
                }

                // A reused turret is added to the managers again here, on the layer for this call,
                // so reused turrets can be placed on a different layer than before.
                toReturn.AddToManagers(layer);

                if (mScreenListReference != null)
                { 
  
                    mScreenListReference.Add(toReturn); 
  
                } 

                if (mBaseScreenListReference != null)
                { 
  
                    mBaseScreenListReference.Add(toReturn); 
  
                } 
                // Handlers run last, after the turret is registered and listed.
                if (EntitySpawned != null)
                {
                    EntitySpawned(toReturn);
                }
                return toReturn;
            }
        }

        public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.HidingTurretEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;

            mScreenListReference = listFromScreen;
            // Each call pre-builds another 20 turrets, so two Initialize calls give a pool of 40.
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

            // Discards pooled turrets; a fresh Initialize rebuilds them.
            mPool.Clear();


            EntitySpawned = null;
        }

        private static void FactoryInitialize()
        {

            for(int i = 0; i < 20; i++)
            {
                IxnoVik.Entities.Enemies.HidingTurretEnemy instance = new IxnoVik.Entities.Enemies.HidingTurretEnemy(mContentManagerName, false);

                mPool.AddToPool(instance);
            }
        }

        public static void MakeUnused(IxnoVik.Entities.Enemies.HidingTurretEnemy objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

        public static void MakeUnused(IxnoVik.Entities.Enemies.HidingTurretEnemy objectToMakeUnused, bool callDestroy)
        {
            // The pool is told first, and Destroy follows only if callDestroy is true.
            mPool.MakeUnused(objectToMakeUnused);

            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }

        public static System.Action<IxnoVik.Entities.Enemies.HidingTurretEnemy> EntitySpawned;
    }
}
