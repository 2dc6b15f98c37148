/*
 * Keeps a static pool of ChargeEnemy instances so they can be spawned and retired without building
 * a new one each time. Initialize stores the content manager name and one screen list, then fills
 * the pool. CreateNew pulls a free entity, registers it and raises EntitySpawned, and MakeUnused
 * returns it to the pool. Destroy resets every static field, so Initialize must run again before
 * the next CreateNew.
 */
using System;
using FlatRedBall;
using FlatRedBall.Instructions;
namespace IxnoVik.Factories
{
	public static class ChargeEnemyFactory
	{
		static string mContentManagerName;
		static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.ChargeEnemy> mScreenListReference;
		static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> mBaseScreenListReference;
		
		static Performance.PoolList<IxnoVik.Entities.Enemies.ChargeEnemy> mPool = new Performance.PoolList<IxnoVik.Entities.Enemies.ChargeEnemy>();
        public static System.Action<IxnoVik.Entities.Enemies.ChargeEnemy> EntitySpawned;
		
		public static IxnoVik.Entities.Enemies.ChargeEnemy CreateNew()
		{
			return CreateNew(null);
		}
		
		public static IxnoVik.Entities.Enemies.ChargeEnemy CreateNew(FlatRedBall.Graphics.Layer layer)
		{
			if (string.IsNullOrEmpty(mContentManagerName))
			{
				throw new Exception("You must first initialize the factory to use it.");
			}
			
			IxnoVik.Entities.Enemies.ChargeEnemy toReturn = null;
			toReturn = mPool.GetNextAvailable();
			
			// A null result means every pooled entity is in use, so one more is built and added,
			// growing the pool by one for each miss.
			if (toReturn == null)
			{
				mPool.AddToPool(new IxnoVik.Entities.Enemies.ChargeEnemy(mContentManagerName, false));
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

			// Raised last, so handlers see the entity already added to the managers and to
			// whichever screen lists are set.
			if (EntitySpawned != null)
			{
				EntitySpawned(toReturn);
			}
			
			return toReturn;
		}
		
		public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.ChargeEnemy> listFromScreen, string contentManager)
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

			// Each call adds 20, so calling both Initialize overloads, or one of them twice,
			// leaves 40 pooled entities.
			for (int i = 0; i < 20; i++)
			{
				IxnoVik.Entities.Enemies.ChargeEnemy newEntity = new IxnoVik.Entities.Enemies.ChargeEnemy(mContentManagerName, false);
				mPool.AddToPool(newEntity);
			}
		}

		public static void MakeUnused(IxnoVik.Entities.Enemies.ChargeEnemy objectToMakeUnused)
		{
			MakeUnused(objectToMakeUnused, true);
		}

		/// <summary>
		/// The one-argument overload passes true, so the entity's own Destroy runs after it is
		/// handed back to the pool.
		/// </summary>
		public static void MakeUnused(IxnoVik.Entities.Enemies.ChargeEnemy objectToMakeUnused, bool callDestroy)
		{
			mPool.MakeUnused(objectToMakeUnused);
			if (callDestroy)
			{
				objectToMakeUnused.Destroy();
			}
		}
	}
}
