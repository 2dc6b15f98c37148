using System;
using IxnoVik.Entities.ItemManagement.Droppables;
#if FRB_XNA || SILVERLIGHT
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
#endif

namespace IxnoVik.Factories
{
    public static class FlameZoneFactory
    {
        static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<FlameZone> mScreenListReference;
        static FlatRedBall.Math.PositionedObjectList<GenericZone> mBaseScreenListReference;
        
        public static System.Action<FlameZone> EntitySpawned;
        
        public static FlameZone CreateNew()
        {
            return CreateNew(null);
        }
        public static FlameZone CreateNew(FlatRedBall.Graphics.Layer layer)
        {
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }
            
            FlameZone toReturn = null;
            
            
            
            toReturn = mPool.GetNextAvailable();
            
            if (toReturn == null)
            {
                mPool.AddToPool(new FlameZone(mContentManagerName, false));
                toReturn = mPool.GetNextAvailable();
            }
                            
            toReturn.AddToManagers(layer);
            if (mScreenListReference != null)
            {
                mScreenListReference.Add(toReturn);
            }
            
            if (mBaseScreenListReference != null)
            {
                mBaseScreenListReference.Add(toReturn);
            }
            if (EntitySpawned != null)
            {
                EntitySpawned(toReturn);
            }
            
            return toReturn;
        }

        public static void Initialize(FlatRedBall.Math.PositionedObjectList<FlameZone> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            
            FactoryInitialize();
            
        }
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<GenericZone> listFromScreen, string contentManager)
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
                FlameZone newEntity = new FlameZone(mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }
            
        }
        
        static IxnoVik.Performance.PoolList<FlameZone> mPool = new IxnoVik.Performance.PoolList<FlameZone>();
        
        
        public static void MakeUnused(FlameZone objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        
        public static void MakeUnused(FlameZone objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            
            if(callDestroy) objectToMakeUnused.Destroy();
        }
    }
}
