using System;
using IxnoVik.Entities.ItemManagement.Droppables;
#if FRB_XNA || SILVERLIGHT
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
#endif

namespace IxnoVik.Factories
{
    public static class AutoTurretFactory
    {
        static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<AutoTurret> mScreenListReference;
        static FlatRedBall.Math.PositionedObjectList<GenericZone> mBaseScreenListReference;
        
        public static System.Action<AutoTurret> EntitySpawned;
        
        public static AutoTurret CreateNew()
        {
            return CreateNew(null);
        }
        public static AutoTurret CreateNew(FlatRedBall.Graphics.Layer layer)
        {
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }
            
            AutoTurret toReturn = null;
            
            
            
            toReturn = mPool.GetNextAvailable();
            
            if (toReturn == null)
            {
                mPool.AddToPool(new AutoTurret(mContentManagerName, false));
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

        public static void Initialize(FlatRedBall.Math.PositionedObjectList<AutoTurret> listFromScreen, string contentManager)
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
                AutoTurret newEntity = new AutoTurret(mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }
            
        }
        
        static IxnoVik.Performance.PoolList<AutoTurret> mPool = new IxnoVik.Performance.PoolList<AutoTurret>();
        
        
        public static void MakeUnused(AutoTurret objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        
        public static void MakeUnused(AutoTurret objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            
            if(callDestroy) objectToMakeUnused.Destroy();
        }
    }
}
