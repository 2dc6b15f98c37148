using System;
using IxnoVik.Entities.ItemManagement.Droppables;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Instructions;
using IxnoVik.Performance;
#if FRB_XNA || SILVERLIGHT
using Keys = Microsoft.Xna.Framework.Input.Keys;
#endif

namespace IxnoVik.Factories
{
	public static class TrailZoneFactory 
	{
	    static string mContentManagerName;
		static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Droppables.TrailZone> mScreenListReference;
		static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Droppables.GenericZone> mBaseScreenListReference;
        public static Action<IxnoVik.Entities.ItemManagement.Droppables.TrailZone> EntitySpawned;


        static PoolList<IxnoVik.Entities.ItemManagement.Droppables.TrailZone> mPool = new PoolList<IxnoVik.Entities.ItemManagement.Droppables.TrailZone>();
        
        
		public static IxnoVik.Entities.ItemManagement.Droppables.TrailZone CreateNew()
		{
            return CreateNew(null);
        }
		public static IxnoVik.Entities.ItemManagement.Droppables.TrailZone CreateNew (Layer layer)
		{
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception(
                    "You must first initialize the factory to use it.");
            }
			IxnoVik.Entities.ItemManagement.Droppables.TrailZone newInstance = null;
            
                        
            newInstance = mPool.GetNextAvailable();
            if (newInstance == null)
            {
                mPool.AddToPool(new IxnoVik.Entities.ItemManagement.Droppables.TrailZone(mContentManagerName, false));
                newInstance = mPool.GetNextAvailable();
            }

			newInstance.AddToManagers(layer);
            
            
			if (mScreenListReference != null)
			{
				mScreenListReference.Add(newInstance);
			}
			if (mBaseScreenListReference != null)
			{
				mBaseScreenListReference.Add(newInstance);
			}
            if (EntitySpawned != null)
            {
                EntitySpawned(newInstance);
            }

			return newInstance;
		}

		public static void Initialize( FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Droppables.TrailZone> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
			FactoryInitialize();
		}
        
		public static void Initialize( FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.ItemManagement.Droppables.GenericZone> listFromScreen, string contentManager)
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
		public static void MakeUnused(IxnoVik.Entities.ItemManagement.Droppables.TrailZone objectToMakeUnused)
		{
            MakeUnused(objectToMakeUnused, true);
		}
		public static void MakeUnused (IxnoVik.Entities.ItemManagement.Droppables.TrailZone objectToMakeUnused, bool callDestroy)
		{
                            
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }

		}
        
        private static void FactoryInitialize()
        {
            for (int i = 0; i < 20; i++)
            {
                IxnoVik.Entities.ItemManagement.Droppables.TrailZone newEntity = new IxnoVik.Entities.ItemManagement.Droppables.TrailZone(mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }
        }
        
	}
}
