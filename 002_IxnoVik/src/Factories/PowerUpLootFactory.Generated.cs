using System;
using IxnoVik.Entities.Loots;
#if FRB_XNA || SILVERLIGHT
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
#endif

namespace IxnoVik.Factories
{
    public static class PowerUpLootFactory
    {
        static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<PowerUpLoot> mScreenListReference;
        static FlatRedBall.Math.PositionedObjectList<GenericLoot> mBaseScreenListReference;
        
        public static System.Action<PowerUpLoot> EntitySpawned;
        
        public static PowerUpLoot CreateNew()
        {
            return CreateNew(null);
        }
        public static PowerUpLoot CreateNew(FlatRedBall.Graphics.Layer layer)
        {
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }
            
            PowerUpLoot toReturn = null;
            
            
            
            toReturn = mPool.GetNextAvailable();
            
            if (toReturn == null)
            {
                mPool.AddToPool(new PowerUpLoot(mContentManagerName, false));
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

        public static void Initialize(FlatRedBall.Math.PositionedObjectList<PowerUpLoot> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            
            FactoryInitialize();
            
        }
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<GenericLoot> listFromScreen, string contentManager)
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
                PowerUpLoot newEntity = new PowerUpLoot(mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }
            
        }
        
        static IxnoVik.Performance.PoolList<PowerUpLoot> mPool = new IxnoVik.Performance.PoolList<PowerUpLoot>();
        
        
        public static void MakeUnused(PowerUpLoot objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        
        public static void MakeUnused(PowerUpLoot objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            
            if(callDestroy) objectToMakeUnused.Destroy();
        }
    }
}
