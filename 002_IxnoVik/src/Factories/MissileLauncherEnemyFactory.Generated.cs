/*
 * Pools missile launcher enemies for a screen. Initialize stores the content manager name plus
 * either the typed list or the shared BaseEnemy list, and prebuilds 20 instances. CreateNew reuses
 * a free pooled instance or grows the pool by one. It then adds the instance to the managers and
 * to each list that is set, and raises EntitySpawned. MakeUnused frees an instance back to the
 * pool. Destroy clears the name, so CreateNew throws until Initialize is called again.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Input;
using FlatRedBall.Math;
using FlatRedBall.Math.Splines;
using EasyPak;
using FlatRedBall.Utilities;

using IxnoVik.Entities.Enemies;
using IxnoVik.Performance;

#endregion

namespace IxnoVik.Factories
{
	public static class MissileLauncherEnemyFactory
	{
		#region Fields

		private static PoolList<MissileLauncherEnemy> mPool =
			new PoolList<MissileLauncherEnemy>();

		static string mContentManagerName;

		static FlatRedBall.Math.PositionedObjectList<MissileLauncherEnemy>
			mScreenListReference;
        
        static FlatRedBall.Math.PositionedObjectList<BaseEnemy>
            mBaseScreenListReference;
		#endregion

		#region Events
        public static Action<MissileLauncherEnemy> EntitySpawned;
		#endregion

		#region Public Methods
		public static MissileLauncherEnemy CreateNew()
		{
			return CreateNew((FlatRedBall.Graphics.Layer)null);
		}

		public static MissileLauncherEnemy CreateNew(FlatRedBall.Graphics.Layer layer)
		{
			// Enforces the order of calls: Initialize must have stored a non-empty name, and
			// Destroy undoes it.
			if (string.IsNullOrEmpty(mContentManagerName))
			{
				throw new Exception("You must first initialize the factory to use it.");
			}
			
			MissileLauncherEnemy instance = null;

			instance = mPool.GetNextAvailable();
			
			// Null when every pooled instance is in use; the pool then grows by exactly one.
			if (instance == null)
			{
				mPool.AddToPool(new MissileLauncherEnemy(mContentManagerName, false));
				
				instance = mPool.GetNextAvailable();
			}

			instance.AddToManagers(layer);
			
			if (mScreenListReference != null)
			{
				mScreenListReference.Add(instance);
			}
			
			if (mBaseScreenListReference != null)
			{
				// The same instance can go into both lists when both Initialize overloads have
				// run.
				mBaseScreenListReference.Add((BaseEnemy)instance);
			}
			if (EntitySpawned != null)
			{
				EntitySpawned(instance);
			}

			return instance;
		}

		public static void Initialize(FlatRedBall.Math.PositionedObjectList<MissileLauncherEnemy>
			listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			
			mScreenListReference = listFromScreen;
			
			FactoryInitialize();
		}

		public static void Initialize(FlatRedBall.Math.PositionedObjectList<BaseEnemy>
			listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			
			mBaseScreenListReference = listFromScreen;
			
			// Adds another 20 instances, for example 40 in all when both overloads are called.
			FactoryInitialize();
		}
		
		public static void Destroy()
		{
			mContentManagerName = null;
			
			mScreenListReference = null;
			
			mPool.Clear();
			
			EntitySpawned = null;
		}
		#endregion

		#region Private Methods
		private static void FactoryInitialize()
		{
			for (int i = 0; i < 20; i++)
			{
				MissileLauncherEnemy instance = new MissileLauncherEnemy(mContentManagerName, false);
				mPool.AddToPool(instance);
			}
		}
		#endregion
		#region virtual Methods
		public static void MakeUnused(MissileLauncherEnemy objectToMakeUnused)
		{
			MakeUnused(objectToMakeUnused, true);
		}
		public static void MakeUnused(MissileLauncherEnemy objectToMakeUnused, bool callDestroy)
		{
			// Released to the pool first, then destroyed unless callDestroy is false.
			mPool.MakeUnused(objectToMakeUnused);
			if (callDestroy)
			{
				objectToMakeUnused.Destroy();
			}

		}
		#endregion

	}
}
