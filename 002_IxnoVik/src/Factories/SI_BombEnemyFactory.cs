/*
 * Hands out SI_BombEnemy instances from a static pool, so enemies are reused rather than
 * constructed on each spawn. One of the two Initialize overloads must run first. It records the
 * content manager name, stores a screen list and pre-fills the pool with twenty instances.
 * CreateNew then takes a pooled instance, adds it to the managers on the given layer, appends it
 * to whichever screen lists are set and raises EntitySpawned. MakeUnused hands an instance back to
 * the pool, and after Destroy the factory needs Initialize again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;



using IxnoVik.Entities.Enemies;

namespace IxnoVik.Factories
{
	public static class SI_BombEnemyFactory
	{
		private static IxnoVik.Performance.PoolList<SI_BombEnemy> mPool = 
			new IxnoVik.Performance.PoolList<SI_BombEnemy>();
		private static string mContentManagerName;

		private static FlatRedBall.Math.PositionedObjectList<SI_BombEnemy> mScreenListReference;
		private static FlatRedBall.Math.PositionedObjectList<BaseEnemy> mBaseScreenListReference;
        
        public static System.Action<SI_BombEnemy> EntitySpawned;


		public static SI_BombEnemy CreateNew ()
		{
			return CreateNew(null);
		}

		public static SI_BombEnemy CreateNew (FlatRedBall.Graphics.Layer layer)
		{
			// A null or empty name means Initialize has not run yet, or Destroy has run since
			// then.
			if (string.IsNullOrEmpty(mContentManagerName))
			{
				throw new Exception ("You must first initialize the factory to use it.");
			}
			
			SI_BombEnemy returnValue = null;
			returnValue = mPool.GetNextAvailable();
			
			// When the pool yields null, one more instance is built and pooled, so the pool grows
			// past its initial twenty on demand.
			if (returnValue == null)
			{
				mPool.AddToPool(new SI_BombEnemy(mContentManagerName, false));
				returnValue = mPool.GetNextAvailable();
			}

			returnValue.AddToManagers(layer);
			// If both Initialize overloads were called, both lists are set and the instance is
			// added to each of them.
			if (mScreenListReference != null)
			{
				mScreenListReference.Add (returnValue);
			}
			
			if (mBaseScreenListReference != null)
			{
				mBaseScreenListReference.Add (returnValue);
			}
			
            if (EntitySpawned != null)
            {
                // Subscribers see the instance only after it is in the managers and the screen
                // lists.
                EntitySpawned(returnValue);
            }
            
			return returnValue;
		}
		
		
		
		
		public static void Initialize (FlatRedBall.Math.PositionedObjectList<SI_BombEnemy> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
			FactoryInitialize();
			
		}
			



		public static void Initialize (FlatRedBall.Math.PositionedObjectList<BaseEnemy> listFromScreen, string contentManager)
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
		
		private static void FactoryInitialize ()
		{
			
			     
			
			for (int i = 0; i < 20; i++)
			{
				SI_BombEnemy newParent = new SI_BombEnemy(mContentManagerName, false);
				mPool.AddToPool(newParent);
			}


			
		}
		public static void MakeUnused (SI_BombEnemy objectToMakeUnused) { MakeUnused(objectToMakeUnused, true); }

		/// <summary>
		/// Passing false for callDestroy releases the pool slot without calling Destroy on the
		/// entity, for callers that have already torn it down.
		/// </summary>
		public static void MakeUnused (SI_BombEnemy objectToMakeUnused, bool callDestroy)
		{
			mPool.MakeUnused(objectToMakeUnused);
			
			if (callDestroy)
			{
				objectToMakeUnused.Destroy();
			}
		}
	}
}
