/*
 * Hands out pooled crawler drop enemies for a screen. Initialize stores the content manager name
 * and one target list, then prebuilds 20 instances. CreateNew takes a free pooled instance,
 * growing the pool by one when none is free, adds it to the managers and to whichever lists are
 * set, and raises EntitySpawned. MakeUnused returns an instance to the pool. Destroy clears the
 * name, so CreateNew throws until Initialize runs again.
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
	public static class CrawlerDropEnemyFactory
	{
		#region Fields

		private static PoolList<CrawlerDropEnemy> mPool =
			new PoolList<CrawlerDropEnemy>();

		static string mContentManagerName;

		static FlatRedBall.Math.PositionedObjectList<CrawlerDropEnemy>
			mScreenListReference;
        
        static FlatRedBall.Math.PositionedObjectList<BaseEnemy>
            mBaseScreenListReference;
		#endregion

		#region Events
        /// <summary>
        /// Invoked with each instance after it has joined the managers and the lists; Destroy sets
        /// it to null, which drops every handler.
        /// </summary>
        public static Action<CrawlerDropEnemy> EntitySpawned;
		#endregion

		#region Public Methods
		public static CrawlerDropEnemy CreateNew()
		{
			return CreateNew((FlatRedBall.Graphics.Layer)null);
		}

		public static CrawlerDropEnemy CreateNew(FlatRedBall.Graphics.Layer layer)
		{
			// A null or empty name means Initialize has not run, or Destroy has run since.
			if (string.IsNullOrEmpty(mContentManagerName))
			{
				throw new Exception("You must first initialize the factory to use it.");
			}
			
			CrawlerDropEnemy instance = null;

			instance = mPool.GetNextAvailable();
			
			// A null result means every pooled instance is in use, so one is added and requested
			// again.
			if (instance == null)
			{
				mPool.AddToPool(new CrawlerDropEnemy(mContentManagerName, false));
				
				instance = mPool.GetNextAvailable();
			}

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

		public static void Initialize(FlatRedBall.Math.PositionedObjectList<CrawlerDropEnemy>
			listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			
			mScreenListReference = listFromScreen;
			
			// Each call adds 20 more, so calling both overloads prebuilds 40.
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
			
			EntitySpawned = null;
		}
		#endregion

		#region Private Methods
		private static void FactoryInitialize()
		{
			for (int i = 0; i < 20; i++)
			{
				CrawlerDropEnemy instance = new CrawlerDropEnemy(mContentManagerName, false);
				mPool.AddToPool(instance);
			}
		}
		#endregion
		#region virtual Methods
		public static void MakeUnused(CrawlerDropEnemy objectToMakeUnused)
		{
			MakeUnused(objectToMakeUnused, true);
		}
		/// <summary>
		/// With callDestroy false the instance is released to the pool without its Destroy being
		/// called.
		/// </summary>
		public static void MakeUnused(CrawlerDropEnemy objectToMakeUnused, bool callDestroy)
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
