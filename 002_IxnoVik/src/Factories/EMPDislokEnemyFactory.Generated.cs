using System;
using IxnoVik.Entities.Enemies;
#if FRB_XNA || SILVERLIGHT
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
#endif

namespace IxnoVik.Factories
{
    public static class EMPDislokEnemyFactory
    {
        static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<EMPDislokEnemy> mScreenListReference;
        static FlatRedBall.Math.PositionedObjectList<BaseEnemy> mBaseScreenListReference;
        
        public static System.Action<EMPDislokEnemy> EntitySpawned;
        
        public static EMPDislokEnemy CreateNew()
        {
            return CreateNew(null);
        }
        public static EMPDislokEnemy CreateNew(FlatRedBall.Graphics.Layer layer)
        {
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }
            
            EMPDislokEnemy toReturn = null;
            
            
            
            toReturn = mPool.GetNextAvailable();
            
            if (toReturn == null)
            {
                mPool.AddToPool(new EMPDislokEnemy(mContentManagerName, false));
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

        public static void Initialize(FlatRedBall.Math.PositionedObjectList<EMPDislokEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            
            FactoryInitialize();
            
        }
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<BaseEnemy> listFromScreen, string contentManager)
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
                EMPDislokEnemy newEntity = new EMPDislokEnemy(mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }
            
        }
        
        static IxnoVik.Performance.PoolList<EMPDislokEnemy> mPool = new IxnoVik.Performance.PoolList<EMPDislokEnemy>();
        
        
        public static void MakeUnused(EMPDislokEnemy objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        
        public static void MakeUnused(EMPDislokEnemy objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            
            if(callDestroy) objectToMakeUnused.Destroy();
        }
    }
}
