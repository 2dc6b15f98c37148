/*
 * Supplies SingleEnemyBullet instances from a reusable pool. Initialize, in either its typed or
 * its GenericBullet form, stores the content manager name, remembers one screen list and fills the
 * pool with 20 bullets; without it CreateNew throws. CreateNew takes a free bullet, or adds a
 * fresh one when all are taken, and adds it to the managers on the given layer. It then appends
 * the bullet to the remembered lists and notifies EntitySpawned subscribers. MakeUnused hands a
 * bullet back to the pool and destroys it unless told not to.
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
using IxnoVik.Entities.Bullets;
using Microsoft.Xna.Framework.Input;

namespace IxnoVik.Factories
{
	public static class SingleEnemyBulletFactory
	{
		static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<SingleEnemyBullet> mScreenListReference;
        /// <summary>
        /// The GenericBullet overload of Initialize sets this, so these bullets can share one list
        /// with other bullet types. Destroy leaves it set.
        /// </summary>
        static FlatRedBall.Math.PositionedObjectList<GenericBullet> mBaseScreenListReference;

        public static System.Action<SingleEnemyBullet> EntitySpawned;

        static PoolList<SingleEnemyBullet> mPool = new PoolList<SingleEnemyBullet>();

        public static SingleEnemyBullet CreateNew()
		{
			// The parameterless form always passes a null layer.
			return CreateNew(null);
		}
		
        public static SingleEnemyBullet CreateNew(Layer layer)
		{
			if (string.IsNullOrEmpty(mContentManagerName))
			{
				throw new Exception("You must first initialize the factory to use it.");
			}
            SingleEnemyBullet instance = null;
			instance = mPool.GetNextAvailable();
			// This is the fallback when the pool has no free bullet. The pool grows by one, so it
			// can hold more than the 20 made at initialization.
			if (instance == null)
            {
                mPool.AddToPool(new SingleEnemyBullet(mContentManagerName, false));
                instance = mPool.GetNextAvailable();
			}
			instance.AddToManagers(layer);

			if (mScreenListReference != null)
			{
				mScreenListReference.Add(instance);
			}

            if (mBaseScreenListReference != null)
			{
                mBaseScreenListReference.Add(instance as GenericBullet);
			}

			// Handlers run after list insertion, so they see the bullet already registered.
			if (EntitySpawned != null)
			{
				EntitySpawned(instance);
			}

			return instance;

		}


        public static void Initialize(FlatRedBall.Math.PositionedObjectList<SingleEnemyBullet> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
            FactoryInitialize();

		}

        public static void Initialize(FlatRedBall.Math.PositionedObjectList<GenericBullet> listFromScreen, string contentManager)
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
                SingleEnemyBullet instance = new SingleEnemyBullet(mContentManagerName, false);
                mPool.AddToPool(instance);
            }

        }

        public static void MakeUnused(SingleEnemyBullet objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        
        public static void MakeUnused(SingleEnemyBullet objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }
	}
}
