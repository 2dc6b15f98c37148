/*
 * Supplies Mirror instances from a static pool. Initialize records the content manager name
 * together with either a Mirror list or a GenericDecor list, and stocks the pool with twenty
 * objects. CreateNew refuses to run until that name is set. Otherwise it reuses a pooled Mirror,
 * or builds one more when none is free, then registers it with the managers on the requested
 * layer, appends it to each recorded list and notifies EntitySpawned. Destroy empties the pool and
 * drops the name, the Mirror list and the callback.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;

using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;

using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using IxnoVik.Performance;

using IxnoVik.Entities.Decor;
namespace IxnoVik.Factories
{
	public static class MirrorFactory
	{
		static string mContentManagerName;
		static PositionedObjectList<IxnoVik.Entities.Decor.Mirror> mScreenListReference;
		static PositionedObjectList<IxnoVik.Entities.Decor.GenericDecor> mBaseScreenListReference;
    /// <summary>
    /// Holds every Mirror this factory has built, whether in use or free.
    /// </summary>
    static PoolList<Mirror> mPool = new PoolList<Mirror>();
		public static System.Action<IxnoVik.Entities.Decor.Mirror> EntitySpawned;
		
		public static IxnoVik.Entities.Decor.Mirror CreateNew()
		{
			return CreateNew(null);
		}
		
		public static IxnoVik.Entities.Decor.Mirror CreateNew(Layer layer)
		{ 
		 	// The content manager name doubles as the initialized flag, so a null or empty name is
		 	// rejected here.
		 	if (string.IsNullOrEmpty(mContentManagerName))
		 	{
				throw new Exception("You must first initialize the factory to use it.");
			}
            
			IxnoVik.Entities.Decor.Mirror instanceToReturn = null;
      instanceToReturn = mPool.GetNextAvailable();
      
      // The pool has no free entry, so exactly one Mirror is constructed, pooled and immediately
      // taken.
      if (instanceToReturn == null)
      {
			  mPool.AddToPool(new Mirror(mContentManagerName, false));
			  instanceToReturn = mPool.GetNextAvailable();
			}
			// The parameterless CreateNew reaches here with a null layer.
			instanceToReturn.AddToManagers(layer);
				
			if (mScreenListReference != null)
			{
				mScreenListReference.Add(instanceToReturn);
			}
			if (mBaseScreenListReference != null)
			{
				mBaseScreenListReference.Add(instanceToReturn);
			}
			if(EntitySpawned != null)
			{
				EntitySpawned(instanceToReturn);
			}
			return instanceToReturn;
		}
		
		public static void Initialize(PositionedObjectList<IxnoVik.Entities.Decor.Mirror> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
			FactoryInitialize();
		}
        
        /// <summary>
        /// Overwrites the name like the Mirror overload but leaves mScreenListReference as it was,
        /// and adds another twenty instances.
        /// </summary>
        public static void Initialize(PositionedObjectList<IxnoVik.Entities.Decor.GenericDecor> listFromScreen, string contentManager)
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
			  Mirror newEntity = new Mirror(mContentManagerName, false);
        mPool.AddToPool(newEntity);
			}
		}
		
		public static void MakeUnused(IxnoVik.Entities.Decor.Mirror objectToMakeUnused)
		{
			MakeUnused(objectToMakeUnused, true);
		}

		/// <summary>
		/// Returns the Mirror to the pool before any Destroy call; pass false to skip Destroy.
		/// </summary>
		public static void MakeUnused(IxnoVik.Entities.Decor.Mirror objectToMakeUnused, bool callDestroy)
		{
      mPool.MakeUnused(objectToMakeUnused);
			
			if (callDestroy)
			{
				objectToMakeUnused.Destroy();
			}
		}
	}
}
