using System;
using IxnoVik.Entities.Bullets;
#if FRB_XNA || SILVERLIGHT
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
#endif

namespace IxnoVik.Factories
{
    public static class LaserBulletFactory
    {
        static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<LaserBullet> mScreenListReference;
        static FlatRedBall.Math.PositionedObjectList<GenericBullet> mBaseScreenListReference;
        
        public static System.Action<LaserBullet> EntitySpawned;
        
        public static LaserBullet CreateNew()
        {
            return CreateNew(null);
        }
        public static LaserBullet CreateNew(FlatRedBall.Graphics.Layer layer)
        {
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }
            
            LaserBullet toReturn = null;
            
            
            
            toReturn = mPool.GetNextAvailable();
            
            if (toReturn == null)
            {
                mPool.AddToPool(new LaserBullet(mContentManagerName, false));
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

        public static void Initialize(FlatRedBall.Math.PositionedObjectList<LaserBullet> listFromScreen, string contentManager)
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
            for (int i = 0; i < 20; i++)
            {
                LaserBullet newEntity = new LaserBullet(mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }
            
        }
        
        static IxnoVik.Performance.PoolList<LaserBullet> mPool = new IxnoVik.Performance.PoolList<LaserBullet>();
        
        
        public static void MakeUnused(LaserBullet objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        
        public static void MakeUnused(LaserBullet objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            
            if(callDestroy) objectToMakeUnused.Destroy();
        }
    }
}
