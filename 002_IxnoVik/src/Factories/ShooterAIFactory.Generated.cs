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
using IxnoVik.Entities.AI;


namespace IxnoVik.Factories
{
    public static class ShooterAIFactory
    {
        #region Fields
     
        private static string mContentManagerName;
        
        
        
        private static PositionedObjectList<ShooterAI> mScreenListReference;
        private static PositionedObjectList<BaseAI> mBaseScreenListReference;


        public static Action<ShooterAI> EntitySpawned;

        private static PoolList<ShooterAI> mPool = new PoolList<ShooterAI>();



        #endregion

        
        #region Methods
        
        public static ShooterAI CreateNew()
        {
            return CreateNew(null);
        }
        
        public static ShooterAI CreateNew(Layer layer)
        {
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }
            
            
            ShooterAI toReturn = null;



            toReturn = mPool.GetNextAvailable();

            if (toReturn == null)
            {
                mPool.AddToPool(new ShooterAI(mContentManagerName, false));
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



        
        
        public static void Initialize(PositionedObjectList<ShooterAI> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            // Just to make sure whoever called this didn't forget:
            mScreenListReference = listFromScreen;
            FactoryInitialize();
        }

        
        public static void Initialize(PositionedObjectList<BaseAI> listFromScreen, string contentManager)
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
                ShooterAI newEntity = new ShooterAI(mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }
        }
        
        public static void MakeUnused(ShooterAI objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        
        
        public static void MakeUnused(ShooterAI objectToMakeUnused, bool callDestroy)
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
