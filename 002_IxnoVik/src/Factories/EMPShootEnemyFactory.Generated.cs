/*
 * Pools EMPShootEnemy instances so spawning reuses objects instead of allocating new ones. An
 * Initialize overload must run first: it stores the content manager name and one screen list, then
 * pre-fills the pool. CreateNew takes a free pooled instance, adds it to managers and to any
 * stored list, and raises EntitySpawned. MakeUnused returns an instance to the pool, and Destroy
 * clears the stored state.
 */
using System;
using IxnoVik.Entities;
using IxnoVik.Performance;
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using Color = Microsoft.Xna.Framework.Color;
using Keys = Microsoft.Xna.Framework.Input.Keys;

using FlatRedBall.Content;

using FlatRedBall.Math.Geometry;


using FlatRedBall.Math;

using FlatRedBall.Math.Splines;

namespace IxnoVik.Factories
{
	public static class EMPShootEnemyFactory
	{
		private static PoolList<IxnoVik.Entities.Enemies.EMPShootEnemy> mPool = new PoolList<IxnoVik.Entities.Enemies.EMPShootEnemy>();
		private static string mContentManagerName;
		private static PositionedObjectList<IxnoVik.Entities.Enemies.EMPShootEnemy> mScreenListReference;
		private static PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> mBaseScreenListReference;
        
        public static Action<IxnoVik.Entities.Enemies.EMPShootEnemy> EntitySpawned;

		public static IxnoVik.Entities.Enemies.EMPShootEnemy CreateNew ()
		{
			return CreateNew (null);
		}
		public static IxnoVik.Entities.Enemies.EMPShootEnemy CreateNew (FlatRedBall.Graphics.Layer layer)
		{
			// A null or empty name means the factory is not initialized, so this throws until
			// Initialize runs and again after Destroy.
			if (string.IsNullOrEmpty(mContentManagerName))
			{
				throw new Exception("You must first initialize the factory to use it.");
			}
			
			IxnoVik.Entities.Enemies.EMPShootEnemy instanceToReturn = null;
			instanceToReturn = mPool.GetNextAvailable();
			
			// When every pooled instance is in use, the pool grows by one; with the 20
			// preallocated instances all out, the 21st spawn creates a new one.
			if (instanceToReturn == null)
			{
				mPool.AddToPool(new IxnoVik.Entities.Enemies.EMPShootEnemy(mContentManagerName, false));
				instanceToReturn = mPool.GetNextAvailable();
			}
			
			instanceToReturn.AddToManagers(layer);
			
			if (mScreenListReference != null)
			{
				mScreenListReference.Add(instanceToReturn);
			}
			if (mBaseScreenListReference != null)
			{
				mBaseScreenListReference.Add(instanceToReturn);
			}
			// Subscribers see the instance only after it has joined the managers and any stored
			// list.
			if (EntitySpawned != null)
			{
				EntitySpawned(instanceToReturn);
			}
			return instanceToReturn;
		}

		

		public static void Initialize(PositionedObjectList<IxnoVik.Entities.Enemies.EMPShootEnemy> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
			FactoryInitialize();
		}
		public static void Initialize(PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> listFromScreen, string contentManager)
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
			// Each call adds 20 instances on top of those already pooled, so calling both
			// Initialize overloads without Destroy leaves 40.
			for (int i = 0; i < 20; i++)
			{
				IxnoVik.Entities.Enemies.EMPShootEnemy instance = new IxnoVik.Entities.Enemies.EMPShootEnemy(mContentManagerName, false);
				mPool.AddToPool(instance);
			}
		}

		public static void MakeUnused(IxnoVik.Entities.Enemies.EMPShootEnemy objectToMakeUnused)
		{
			// Passes true, so the entity's own Destroy runs right after it is marked free in the
			// pool.
			MakeUnused(objectToMakeUnused, true);
		}
		public static void MakeUnused (IxnoVik.Entities.Enemies.EMPShootEnemy objectToMakeUnused, bool callDestroy)
		{
			mPool.MakeUnused(objectToMakeUnused);
			
			if (callDestroy)
			{
				objectToMakeUnused.Destroy();
			}
		}
	}
}
