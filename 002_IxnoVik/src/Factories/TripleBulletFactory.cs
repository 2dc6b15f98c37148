/*
 * Hands out TripleBullet instances from a static pool, so bullets are reused rather than
 * constructed on each shot. One of the two Initialize overloads must run first. It records the
 * content manager name, stores either a TripleBullet list or a GenericBullet list and pre-fills
 * the pool with twenty instances. CreateNew then takes a pooled instance, adds it to the managers
 * on the given layer, appends it to whichever lists are set and raises EntitySpawned. MakeUnused
 * hands a bullet back to the pool, and after Destroy the factory needs Initialize again.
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



using IxnoVik.Entities.Bullets;

namespace IxnoVik.Factories
{
	public static class TripleBulletFactory
	{
		private static IxnoVik.Performance.PoolList<TripleBullet> mPool = 
			new IxnoVik.Performance.PoolList<TripleBullet>();
		private static string mContentManagerName;

		private static FlatRedBall.Math.PositionedObjectList<TripleBullet> mScreenListReference;
		private static FlatRedBall.Math.PositionedObjectList<GenericBullet> mBaseScreenListReference;
        
        public static System.Action<TripleBullet> EntitySpawned;


		public static TripleBullet CreateNew ()
		{
			return CreateNew(null);
		}

		public static TripleBullet CreateNew (FlatRedBall.Graphics.Layer layer)
		{
			// A null or empty name means Initialize has not run yet, or Destroy has run since
			// then.
			if (string.IsNullOrEmpty(mContentManagerName))
			{
				throw new Exception ("You must first initialize the factory to use it.");
			}
			
			TripleBullet returnValue = null;
			returnValue = mPool.GetNextAvailable();
			
			// When the pool yields null, one more bullet is built and pooled, so the pool grows
			// past twenty when many bullets are alive at once.
			if (returnValue == null)
			{
				mPool.AddToPool(new TripleBullet(mContentManagerName, false));
				returnValue = mPool.GetNextAvailable();
			}

			returnValue.AddToManagers(layer);
			// If both Initialize overloads were called, both lists are set and the bullet is added
			// to each of them.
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
                // Subscribers see the bullet only after it is in the managers and the screen
                // lists.
                EntitySpawned(returnValue);
            }
            
			return returnValue;
		}
		
		
		
		
		public static void Initialize (FlatRedBall.Math.PositionedObjectList<TripleBullet> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
			FactoryInitialize();
			
		}
			



		public static void Initialize (FlatRedBall.Math.PositionedObjectList<GenericBullet> listFromScreen, string contentManager)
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
				TripleBullet newParent = new TripleBullet(mContentManagerName, false);
				mPool.AddToPool(newParent);
			}


			
		}
		public static void MakeUnused (TripleBullet objectToMakeUnused) { MakeUnused(objectToMakeUnused, true); }

		/// <summary>
		/// Passing false for callDestroy releases the pool slot without calling Destroy on the
		/// bullet, for callers that have already torn it down.
		/// </summary>
		public static void MakeUnused (TripleBullet objectToMakeUnused, bool callDestroy)
		{
			mPool.MakeUnused(objectToMakeUnused);
			
			if (callDestroy)
			{
				objectToMakeUnused.Destroy();
			}
		}
	}
}
