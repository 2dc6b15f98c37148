/*
 * Hands out pooled RepairEnemy instances for a screen. Initialize must run first: it stores the
 * content manager name that CreateNew checks, records the list that receives spawned enemies, and
 * pre-fills the pool. CreateNew takes a free instance, or grows the pool by one when none is free,
 * then adds it to the managers and the recorded lists and raises EntitySpawned. MakeUnused puts an
 * instance back for reuse and by default destroys it. Destroy clears the name, the typed list
 * reference, the pool and the event.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Utilities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using IxnoVik.Entities;
using IxnoVik.Screens;
using IxnoVik.Performance;
using IxnoVik.Entities.Enemies;
using Microsoft.Xna.Framework.Input;

namespace IxnoVik.Factories
{
	public static class RepairEnemyFactory
	{
		static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<RepairEnemy> mScreenListReference;
        /// <summary>
        /// Only the BaseEnemy overload of Initialize fills this, which lets this enemy type join a
        /// list shared with other enemy kinds. Destroy does not clear it.
        /// </summary>
        static FlatRedBall.Math.PositionedObjectList<BaseEnemy> mBaseScreenListReference;

        public static System.Action<RepairEnemy> EntitySpawned;

        static PoolList<RepairEnemy> mPool = new PoolList<RepairEnemy>();

        public static RepairEnemy CreateNew()
		{
			return CreateNew(null);
		}
		
        public static RepairEnemy CreateNew(Layer layer)
		{
			// The name is null before Initialize and again after Destroy, so a call to CreateNew
			// at those times throws.
			if (string.IsNullOrEmpty(mContentManagerName))
			{
				throw new Exception("You must first initialize the factory to use it.");
			}
            RepairEnemy instance = null;
			instance = mPool.GetNextAvailable();
			// A null result means every pooled instance is in use. One new instance is then pooled
			// and fetched through GetNextAvailable like any other.
			if (instance == null)
            {
                mPool.AddToPool(new RepairEnemy(mContentManagerName, false));
                instance = mPool.GetNextAvailable();
			}
			instance.AddToManagers(layer);

			if (mScreenListReference != null)
			{
				mScreenListReference.Add(instance);
			}

            if (mBaseScreenListReference != null)
			{
                mBaseScreenListReference.Add(instance as BaseEnemy);
			}

			// The event is raised only after the instance is in the managers and the lists, so
			// handlers can rely on both.
			if (EntitySpawned != null)
			{
				EntitySpawned(instance);
			}

			return instance;

		}


        public static void Initialize(FlatRedBall.Math.PositionedObjectList<RepairEnemy> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
            FactoryInitialize();

		}

        public static void Initialize(FlatRedBall.Math.PositionedObjectList<BaseEnemy> listFromScreen, string contentManager)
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
            const int count = 20;
            for (int i = 0; i < count; i++)
            {
                RepairEnemy instance = new RepairEnemy(mContentManagerName, false);
                mPool.AddToPool(instance);
            }

        }

        public static void MakeUnused(RepairEnemy objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        
        public static void MakeUnused(RepairEnemy objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }
	}
}
