#if FRB_MDX
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
#else
using BlendState = Microsoft.Xna.Framework.Graphics.BlendState;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
#endif
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Color = Microsoft.Xna.Framework.Color;

using System;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using IxnoVik.Performance;
using IxnoVik.Entities.Enemies;


namespace IxnoVik.Factories
{
    public static class SplitEnemyFactory
    {
        #region Fields
     
        private static string mContentManagerName;
        
        
        
        private static PositionedObjectList<SplitEnemy> mScreenListReference;
        private static PositionedObjectList<BaseEnemy> mBaseScreenListReference;


        public static Action<SplitEnemy> EntitySpawned;

        private static PoolList<SplitEnemy> mPool = new PoolList<SplitEnemy>();



        #endregion

        
        #region Methods
        
        public static SplitEnemy CreateNew()
        {
            return CreateNew(null);
        }
        
        public static SplitEnemy CreateNew(Layer layer)
        {
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }
            
            
            SplitEnemy toReturn = null;



            toReturn = mPool.GetNextAvailable();

            if (toReturn == null)
            {
                mPool.AddToPool(new SplitEnemy(mContentManagerName, false));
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



        
        
        public static void Initialize(PositionedObjectList<SplitEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            // Just to make sure whoever called this didn't forget:
            mScreenListReference = listFromScreen;
            FactoryInitialize();
        }

        
        public static void Initialize(PositionedObjectList<BaseEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            // Just to make sure whoever called this didn't forget:
            mBaseScreenListReference = listFromScreen;
            FactoryInitialize();
        }

        public static void Destroy()
        {
            // Set this to null so that the next time Entities are used it
            // will reload their content.  This is useful for situations where
            // entities are used in multiple projects which each have their
            // own ContentManagers.
            mContentManagerName = null;
            mScreenListReference = null;
            mPool.Clear();
            
            EntitySpawned = null;
            
        }

        private static void FactoryInitialize()
        {
            for(int i = 0; i < 20; i++)
            {
                SplitEnemy newEntity = new SplitEnemy(mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }
        }
        
        public static void MakeUnused(SplitEnemy objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        
        
        public static void MakeUnused(SplitEnemy objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }
        #endregion
        
    }
}
