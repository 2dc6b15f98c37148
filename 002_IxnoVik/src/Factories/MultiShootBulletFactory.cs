/*
 * Pools multi-shoot bullets for reuse, following the same pattern as the other entity factories.
 * An Initialize overload records the content manager name and either the bullet's own screen list
 * or the generic bullet list, then pre-builds 20 bullets. CreateNew needs that setup; it takes a
 * bullet from the pool, registers it with the managers and the screen lists, and notifies
 * EntitySpawned subscribers. Destroy clears the pool and the name, so the factory must be
 * initialized again before further use.
 */
using System;
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Splines;
using FlatRedBall.Performance;
using FlatRedBall.Math;
using IxnoVik.Entities.Bullets;
using IxnoVik.Performance;

namespace IxnoVik.Factories
{
	public static class MultiShootBulletFactory
	{
		static string mContentManagerName;
		public static System.Action<IxnoVik.Entities.Bullets.MultiShootBullet> EntitySpawned;
		
		static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Bullets.MultiShootBullet> mScreenListReference;
		/// <summary>
		/// The generic-bullet list lets a screen gather every bullet type in one collection. Each
		/// created bullet joins whichever of the two lists is set.
		/// </summary>
		static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Bullets.GenericBullet> mBaseScreenListReference;        static IxnoVik.Performance.PoolList<IxnoVik.Entities.Bullets.MultiShootBullet> mPool = new IxnoVik.Performance.PoolList<IxnoVik.Entities.Bullets.MultiShootBullet>();
        
		public static IxnoVik.Entities.Bullets.MultiShootBullet CreateNew()
		{
			return CreateNew(null);
		}
		
		public static IxnoVik.Entities.Bullets.MultiShootBullet CreateNew(Layer layer)
		{
		    // Throws after Destroy as well, because Destroy nulls the content manager name.
		    if (string.IsNullOrEmpty(mContentManagerName))
		    {
		        throw new System.Exception("You must first initialize the factory to use it.");
            }
			IxnoVik.Entities.Bullets.MultiShootBullet instanceToReturn = null;			
			instanceToReturn = mPool.GetNextAvailable();
            // Bullets can be spawned in bursts, so when the pool returns null, one bullet is built
            // and added on demand rather than failing.
            if (instanceToReturn == null)
            {
                mPool.AddToPool(new IxnoVik.Entities.Bullets.MultiShootBullet(mContentManagerName, false));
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
			
			// Subscribers see the bullet only after it is already live and listed.
			if (EntitySpawned != null)
			{
				EntitySpawned(instanceToReturn);
			}

			return instanceToReturn;
		}
		
		public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Bullets.MultiShootBullet> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
            FactoryInitialize();
		}
		/// <summary>
		/// Calling both overloads, or either one twice, runs FactoryInitialize again and adds 20
		/// more bullets.
		/// </summary>
		public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Bullets.GenericBullet> listFromScreen, string contentManager)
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
                IxnoVik.Entities.Bullets.MultiShootBullet instance = new IxnoVik.Entities.Bullets.MultiShootBullet(mContentManagerName, false);
                mPool.AddToPool(instance);
            }
        }
        public static void MakeUnused(IxnoVik.Entities.Bullets.MultiShootBullet objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        /// <summary>
        /// The parameterless overload passes true, so by default the bullet's Destroy runs after it
        /// goes back to the pool.
        /// </summary>
        public static void MakeUnused(IxnoVik.Entities.Bullets.MultiShootBullet objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }
	}
}
