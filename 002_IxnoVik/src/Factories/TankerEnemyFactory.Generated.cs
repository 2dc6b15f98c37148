/*
 * Keeps a pool of tanker enemies for a screen. Initialize stores the content manager name and a
 * typed or BaseEnemy list, and prebuilds 20 instances. CreateNew then hands out a free instance,
 * adding one to the pool when none is free. It registers the instance with the managers and any
 * lists that are set, then raises EntitySpawned. MakeUnused gives the instance back to the pool.
 * Destroy clears the name and the pool, so CreateNew throws until Initialize is called again.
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
	public static class TankerEnemyFactory
	{
		#region Fields

		private static PoolList<TankerEnemy> mPool =
			new PoolList<TankerEnemy>();

		static string mContentManagerName;

		static FlatRedBall.Math.PositionedObjectList<TankerEnemy>
			mScreenListReference;
        
        static FlatRedBall.Math.PositionedObjectList<BaseEnemy>
            mBaseScreenListReference;
		#endregion

		#region Events
        public static Action<TankerEnemy> EntitySpawned;
		#endregion

		#region Public Methods
		public static TankerEnemy CreateNew()
		{
			return CreateNew((FlatRedBall.Graphics.Layer)null);
		}

		public static TankerEnemy CreateNew(FlatRedBall.Graphics.Layer layer)
		{
			if (string.IsNullOrEmpty(mContentManagerName))
			{
				throw new Exception("You must first initialize the factory to use it.");
			}
			
			TankerEnemy instance = null;

			instance = mPool.GetNextAvailable();
			
			if (instance == null)
			{
				mPool.AddToPool(new TankerEnemy(mContentManagerName, false));
				
				// The pool grows by one here, so a screen with 21 tankers in use at once ends with
				// 21 pooled.
				instance = mPool.GetNextAvailable();
			}

			// A pooled instance is re-added to the managers on each reuse, on the layer given to
			// this call.
			instance.AddToManagers(layer);
			
			if (mScreenListReference != null)
			{
				mScreenListReference.Add(instance);
			}
			
			if (mBaseScreenListReference != null)
			{
				mBaseScreenListReference.Add((BaseEnemy)instance);
			}
			if (EntitySpawned != null)
			{
				EntitySpawned(instance);
			}

			return instance;
		}

		public static void Initialize(FlatRedBall.Math.PositionedObjectList<TankerEnemy>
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
			
			FactoryInitialize();
		}
		
		public static void Destroy()
		{
			mContentManagerName = null;
			
			mScreenListReference = null;
			
			mPool.Clear();
			
			// Clears every EntitySpawned handler, so subscribers must attach again after the next
			// Initialize.
			EntitySpawned = null;
		}
		#endregion

		#region Private Methods
		private static void FactoryInitialize()
		{
			for (int i = 0; i < 20; i++)
			{
				TankerEnemy instance = new TankerEnemy(mContentManagerName, false);
				mPool.AddToPool(instance);
			}
		}
		#endregion
		#region virtual Methods
		/// <summary>
		/// Shorthand for releasing to the pool and calling Destroy.
		/// </summary>
		public static void MakeUnused(TankerEnemy objectToMakeUnused)
		{
			MakeUnused(objectToMakeUnused, true);
		}
		public static void MakeUnused(TankerEnemy objectToMakeUnused, bool callDestroy)
		{
			mPool.MakeUnused(objectToMakeUnused);
			if (callDestroy)
			{
				objectToMakeUnused.Destroy();
			}

		}
		#endregion

	}
}
