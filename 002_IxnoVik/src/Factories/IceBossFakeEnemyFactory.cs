/*
 * Hands out pooled ice boss fake enemies so that spawning reuses existing instances instead of
 * constructing new ones each time. One of the Initialize overloads must run first: it stores the
 * content manager name and a screen list, then fills the pool with 20 instances. CreateNew takes
 * an instance from the pool, adds it to the managers and to any registered screen list, and raises
 * EntitySpawned. MakeUnused hands the instance back to the pool, and Destroy resets the factory so
 * that CreateNew throws until Initialize runs again.
 */
using System;
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Splines;
using FlatRedBall.Performance;
using FlatRedBall.Math;
using IxnoVik.Entities.Enemies;
using IxnoVik.Performance;

namespace IxnoVik.Factories
{
	public static class IceBossFakeEnemyFactory
	{
		/// <summary>
		/// Besides naming the content to load, this field serves as the initialized flag: while it
		/// is null or empty, CreateNew refuses to run.
		/// </summary>
		static string mContentManagerName;
		/// <summary>
		/// Raised last in CreateNew, after the instance is already in the managers and in any
		/// screen list.
		/// </summary>
		public static System.Action<IxnoVik.Entities.Enemies.IceBossFakeEnemy> EntitySpawned;
		
		static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.IceBossFakeEnemy> mScreenListReference;
		static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> mBaseScreenListReference;        static IxnoVik.Performance.PoolList<IxnoVik.Entities.Enemies.IceBossFakeEnemy> mPool = new IxnoVik.Performance.PoolList<IxnoVik.Entities.Enemies.IceBossFakeEnemy>();
        
		public static IxnoVik.Entities.Enemies.IceBossFakeEnemy CreateNew()
		{
			return CreateNew(null);
		}
		
		public static IxnoVik.Entities.Enemies.IceBossFakeEnemy CreateNew(Layer layer)
		{
		    // An empty string passed to Initialize also fails this check, not only a missing
		    // Initialize call or a call after Destroy.
		    if (string.IsNullOrEmpty(mContentManagerName))
		    {
		        throw new System.Exception("You must first initialize the factory to use it.");
            }
			IxnoVik.Entities.Enemies.IceBossFakeEnemy instanceToReturn = null;			
			instanceToReturn = mPool.GetNextAvailable();
            // If the pool returns null, one new instance is added and taken at once, so the pool
            // grows by one each time demand exceeds it.
            if (instanceToReturn == null)
            {
                mPool.AddToPool(new IxnoVik.Entities.Enemies.IceBossFakeEnemy(mContentManagerName, false));
                instanceToReturn = mPool.GetNextAvailable();
            }

			// The parameterless CreateNew passes a null layer here.
			instanceToReturn.AddToManagers(layer);
			
			if (mScreenListReference != null)
			{
				mScreenListReference.Add(instanceToReturn);
			}
			// If both Initialize overloads have been called, the instance is added to both lists.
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
		
		public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.IceBossFakeEnemy> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
            // Each Initialize call adds another 20 instances on top of any the pool already holds.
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
			mPool.Clear();
			EntitySpawned = null;
		}
        private static void FactoryInitialize()
        {
            for (int i = 0; i < 20; i++)
            {
                IxnoVik.Entities.Enemies.IceBossFakeEnemy instance = new IxnoVik.Entities.Enemies.IceBossFakeEnemy(mContentManagerName, false);
                mPool.AddToPool(instance);
            }
        }
        public static void MakeUnused(IxnoVik.Entities.Enemies.IceBossFakeEnemy objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        /// <summary>
        /// Passing false skips the instance's Destroy and only hands it back to the pool.
        /// </summary>
        public static void MakeUnused(IxnoVik.Entities.Enemies.IceBossFakeEnemy objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }
	}
}
