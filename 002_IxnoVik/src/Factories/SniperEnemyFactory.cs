using IxnoVik.Entities.Enemies;
using System;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using IxnoVik.Performance;


namespace IxnoVik.Factories
{
    /// <summary>
    /// Hands out SniperEnemy instances from a pool. Initialize must be called before CreateNew and
    /// again after Destroy.
    /// </summary>
    public static class SniperEnemyFactory
    {

        private static string mContentManagerName;

        private static PositionedObjectList<SniperEnemy> mScreenListReference;
        private static PositionedObjectList<BaseEnemy> mBaseScreenListReference;

        static PoolList<SniperEnemy> mPool = new PoolList<SniperEnemy>();

        public static Action<SniperEnemy> EntitySpawned;

        public static SniperEnemy CreateNew()
        {
            return CreateNew(null);
        }

        public static SniperEnemy CreateNew(Layer layer)
        {
            // The content manager name doubles as the initialized flag, so an empty name counts as
            // uninitialized.
            if(string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }
            SniperEnemy sniperEnemy = null;

            sniperEnemy = mPool.GetNextAvailable();
            // An exhausted pool grows by one entity at a time.
            if (sniperEnemy == null)
            {
                mPool.AddToPool(new SniperEnemy(mContentManagerName, false));

                sniperEnemy = mPool.GetNextAvailable();
            }

            // If a layer isn't specified, then the new entity should just be added
            // to the "master" layer.
            sniperEnemy.AddToManagers(layer);

            if (mScreenListReference != null)
            {
                mScreenListReference.Add(sniperEnemy);
            }

            if (mBaseScreenListReference != null)
            {
                mBaseScreenListReference.Add(sniperEnemy);
            }


            // Runs after the entity has joined the lists, so handlers already see it there.
            if (EntitySpawned != null)
            {
                EntitySpawned(sniperEnemy);
            }
            return sniperEnemy;
        }


        /// <summary>
        /// Initializes the factory. Must be called prior to using the factory. 
        /// </summary>
        /// <param name="listFromScreen">The list which will contain all objects spawned by the factory, typically a screen's list (ie ScreenInstance.SniperEnemyList).</param>
        /// <param name="contentManager">The content manager to use when loading the SniperEnemy's content.</param>
        public static void Initialize(PositionedObjectList<SniperEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            // Each Initialize adds another 20 entities without clearing, so calling both overloads
            // leaves 40 in the pool.
            FactoryInitialize();
        }

        /// <summary>
        /// Initializes the factory. Must be called prior to using the factory. 
        /// </summary>
        /// <param name="listFromScreen">The list which will contain all objects spawned by the factory, typically a screen's list (ie ScreenInstance.BaseEnemyList).</param>
        /// <param name="contentManager">The content manager to use when loading the SniperEnemy's content.</param>
        public static void Initialize(PositionedObjectList<BaseEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mBaseScreenListReference = listFromScreen;
            FactoryInitialize();
        }


        /// <summary>
        /// Resets the factory variables and clears the pool.
        /// </summary>
        public static void Destroy()
        {
            mContentManagerName = null;
            mScreenListReference = null;

            mPool.Clear();

            // Also drops every spawn handler, so subscribers must attach again after the next
            // Initialize.
            EntitySpawned = null;


        }

		private static void FactoryInitialize()
		{
			// Entities are built without joining the managers; CreateNew adds them when it hands
			// them out.
			for (var i = 0; i < 20; i++)
			{
                mPool.AddToPool(new SniperEnemy(mContentManagerName, /*add to managers*/false));
            }

        }


		public static void MakeUnused(SniperEnemy objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

		public static void MakeUnused(SniperEnemy objectToMakeUnused, bool callDestroy)
		{
			// The entity goes back to the pool first; with callDestroy false, calling Destroy is
			// left to the caller.
			mPool.MakeUnused(objectToMakeUnused);

			if (callDestroy)
			{
				objectToMakeUnused.Destroy();
			}
		}






    }
}
