/*
 * Keeps a pool of TwinAI entities so they can be spawned and retired without allocating each time.
 * Initialize stores the content manager name and a screen list, then preloads twenty instances.
 * CreateNew takes a free instance from the pool, adds it to the managers and to whichever screen
 * lists are set, and raises EntitySpawned. MakeUnused returns an instance to the pool, and Destroy
 * resets the factory so Initialize must run again before CreateNew.
 */
using System;

using FlatRedBall;
using Microsoft.Xna.Framework.Graphics;

namespace IxnoVik.Factories

{
	public static class TwinAIFactory

	{
		private static string mContentManagerName;
		private static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.TwinAI> mScreenListReference;
		private static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.BaseAI> mBaseScreenListReference;

		public static System.Action<IxnoVik.Entities.AI.TwinAI> EntitySpawned;

		private readonly static IxnoVik.Performance.PoolList<IxnoVik.Entities.AI.TwinAI> mPool = new IxnoVik.Performance.PoolList<IxnoVik.Entities.AI.TwinAI>();

		/// <summary>
		/// Passes a null layer, so the instance is added to the managers without a specific layer.
		/// </summary>
		public static IxnoVik.Entities.AI.TwinAI CreateNew()

		{
			return CreateNew(null);

		}

		public static IxnoVik.Entities.AI.TwinAI CreateNew(FlatRedBall.Graphics.Layer layer)

		{
			// Only Initialize sets this name and Destroy clears it, so spawning before Initialize
			// or after Destroy throws.
			if (string.IsNullOrEmpty(mContentManagerName))

			{
				throw new System.Exception("You must first initialize the factory to use it.");

			}

			IxnoVik.Entities.AI.TwinAI instanceToReturn = null;

			instanceToReturn = mPool.GetNextAvailable();

			// A null result means every pooled instance is in use; one new instance is added and
			// then handed out.
			if (instanceToReturn == null)

			{
				mPool.AddToPool(new IxnoVik.Entities.AI.TwinAI(mContentManagerName, false));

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

			if (EntitySpawned != null)

			{
				EntitySpawned(instanceToReturn);

			}

			return instanceToReturn;

		}

		/// <summary>
		/// Each Initialize call, with either list type, adds twenty more instances to the pool.
		/// </summary>
		public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.TwinAI> listFromScreen, string contentManager)

		{

			mContentManagerName = contentManager;

			mScreenListReference = listFromScreen;

			FactoryInitialize();

		}

		public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.BaseAI> listFromScreen, string contentManager)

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
				IxnoVik.Entities.AI.TwinAI instance = new IxnoVik.Entities.AI.TwinAI(mContentManagerName, false);
				mPool.AddToPool(instance);

			}

		}

		public static void MakeUnused(IxnoVik.Entities.AI.TwinAI objectToMakeUnused)
	{
		MakeUnused (objectToMakeUnused, true);
	}

		/// <summary>
		/// The instance goes back to the pool before the optional Destroy; the one-argument
		/// overload always destroys it.
		/// </summary>
		public static void MakeUnused(IxnoVik.Entities.AI.TwinAI objectToMakeUnused, bool callDestroy)

	{
			mPool.MakeUnused(objectToMakeUnused);
			if (callDestroy)

			{
				objectToMakeUnused.Destroy();

			}

	}

	}

}
