/*
 * Keeps a reusable pool of EliteChaseEnemy instances for spawning. A screen calls one Initialize
 * overload with its list and a content manager name, which stores both and pre-builds 20 enemies.
 * CreateNew checks that the factory is initialized, takes a free pooled instance, constructing one
 * more only when none is free, adds it to the managers on the requested layer, appends it to the
 * stored screen lists and notifies EntitySpawned. MakeUnused returns an enemy to the pool,
 * destroying it by default, and Destroy clears the name, pool and handlers.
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
    public static class EliteChaseEnemyFactory
    {
        static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.EliteChaseEnemy> mScreenListReference;
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> mBaseScreenListReference;
        static PoolList<EliteChaseEnemy> mPool = new PoolList<EliteChaseEnemy>();

        public static IxnoVik.Entities.Enemies.EliteChaseEnemy CreateNew()
        {
            // Passes a null layer through to AddToManagers, for callers that do not pick a layer.
            return CreateNew((Layer)null);
        }

        public static IxnoVik.Entities.Enemies.EliteChaseEnemy CreateNew(Layer layer)
        {
            // Destroy sets the name back to null, so calls made after Destroy land here until the
            // next Initialize.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }
            else
            {
                IxnoVik.Entities.Enemies.EliteChaseEnemy toReturn = null;


                // A null result means all pooled enemies are currently handed out.
                toReturn = mPool.GetNextAvailable();

                if (toReturn == null)
                {
                    // Builds with the stored content manager name, the same way FactoryInitialize
                    // does, so instances made on demand match the pre-built ones.
                    mPool.AddToPool(new IxnoVik.Entities.Enemies.EliteChaseEnemy(mContentManagerName, false));
                    toReturn = mPool.GetNextAvailable();
                }

                toReturn.AddToManagers(layer);

                if (mScreenListReference != null)
                { 
  
                    mScreenListReference.Add(toReturn); 
  
                } 

                // Both list checks are independent, so an enemy can join the EliteChaseEnemy list,
                // the BaseEnemy list, both or neither.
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
        }

        public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.EliteChaseEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;

            mScreenListReference = listFromScreen;
            // Pre-filling runs on every Initialize call, so each call adds 20 new enemies to
            // whatever the pool already holds.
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

            // Emptying the pool discards the instances built so far; the next Initialize
            // constructs a fresh 20.
            mPool.Clear();


            EntitySpawned = null;
        }

        private static void FactoryInitialize()
        {

            for(int i = 0; i < 20; i++)
            {
                IxnoVik.Entities.Enemies.EliteChaseEnemy instance = new IxnoVik.Entities.Enemies.EliteChaseEnemy(mContentManagerName, false);

                mPool.AddToPool(instance);
            }
        }

        public static void MakeUnused(IxnoVik.Entities.Enemies.EliteChaseEnemy objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

        public static void MakeUnused(IxnoVik.Entities.Enemies.EliteChaseEnemy objectToMakeUnused, bool callDestroy)
        {
            // The enemy goes back to the pool first, and only afterwards is Destroy called, if
            // requested.
            mPool.MakeUnused(objectToMakeUnused);

            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }

        public static System.Action<IxnoVik.Entities.Enemies.EliteChaseEnemy> EntitySpawned;
    }
}
