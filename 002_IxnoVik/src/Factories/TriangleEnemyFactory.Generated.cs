/*
 * Recycles TriangleEnemy instances through a static pool shared by all callers. Initialize must
 * run first: it stores the content manager name and a screen list and prebuilds entities.
 * CreateNew reuses a free entity or builds one, adds it to the managers and the stored lists, and
 * raises EntitySpawned. MakeUnused returns an entity, and Destroy resets the name, lists, pool and
 * handlers.
 */
using System;
using FlatRedBall;
using FlatRedBall.Instructions;
namespace IxnoVik.Factories
{
	public static class TriangleEnemyFactory
	{
		static string mContentManagerName;
		static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.TriangleEnemy> mScreenListReference;
		static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> mBaseScreenListReference;
		
		/// <summary>
		/// Holds both free and in-use entities. Destroy clears it, so entities prebuilt before then
		/// are dropped from the pool.
		/// </summary>
		static Performance.PoolList<IxnoVik.Entities.Enemies.TriangleEnemy> mPool = new Performance.PoolList<IxnoVik.Entities.Enemies.TriangleEnemy>();
        public static System.Action<IxnoVik.Entities.Enemies.TriangleEnemy> EntitySpawned;
		
		public static IxnoVik.Entities.Enemies.TriangleEnemy CreateNew()
		{
			return CreateNew(null);
		}
		
		public static IxnoVik.Entities.Enemies.TriangleEnemy CreateNew(FlatRedBall.Graphics.Layer layer)
		{
			if (string.IsNullOrEmpty(mContentManagerName))
			{
				throw new Exception("You must first initialize the factory to use it.");
			}
			
			IxnoVik.Entities.Enemies.TriangleEnemy toReturn = null;
			toReturn = mPool.GetNextAvailable();
			
			// Null means all pooled entities are taken. The pool then grows by one, for example to
			// 21 after a 20-entity fill.
			if (toReturn == null)
			{
				mPool.AddToPool(new IxnoVik.Entities.Enemies.TriangleEnemy(mContentManagerName, false));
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

			// Invoked after list registration, with the entity already in the managers.
			if (EntitySpawned != null)
			{
				EntitySpawned(toReturn);
			}
			
			return toReturn;
		}
		
		public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.TriangleEnemy> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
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
			mBaseScreenListReference = null;
			mPool.Clear();
            EntitySpawned = null;
		}
		
		private static void FactoryInitialize()
		{

			// The count is fixed at 20 per call. Calling both Initialize overloads leaves 40.
			for (int i = 0; i < 20; i++)
			{
				IxnoVik.Entities.Enemies.TriangleEnemy newEntity = new IxnoVik.Entities.Enemies.TriangleEnemy(mContentManagerName, false);
				mPool.AddToPool(newEntity);
			}
		}

		public static void MakeUnused(IxnoVik.Entities.Enemies.TriangleEnemy objectToMakeUnused)
		{
			MakeUnused(objectToMakeUnused, true);
		}

		public static void MakeUnused(IxnoVik.Entities.Enemies.TriangleEnemy objectToMakeUnused, bool callDestroy)
		{
			mPool.MakeUnused(objectToMakeUnused);
			if (callDestroy)
			{
				objectToMakeUnused.Destroy();
			}
		}
	}
}
