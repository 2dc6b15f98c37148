using System;
using IxnoVik.Entities.AI;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Instructions;
using IxnoVik.Performance;
#if FRB_XNA || SILVERLIGHT
using Keys = Microsoft.Xna.Framework.Input.Keys;
#endif

namespace IxnoVik.Factories
{
	public static class TankerAIFactory 
	{
	    static string mContentManagerName;
		static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.TankerAI> mScreenListReference;
		static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.BaseAI> mBaseScreenListReference;
        public static Action<IxnoVik.Entities.AI.TankerAI> EntitySpawned;


        static PoolList<IxnoVik.Entities.AI.TankerAI> mPool = new PoolList<IxnoVik.Entities.AI.TankerAI>();
        
        
		public static IxnoVik.Entities.AI.TankerAI CreateNew()
		{
            return CreateNew(null);
        }
		public static IxnoVik.Entities.AI.TankerAI CreateNew (Layer layer)
		{
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception(
                    "You must first initialize the factory to use it.");
            }
			IxnoVik.Entities.AI.TankerAI newInstance = null;
            
                        
            newInstance = mPool.GetNextAvailable();
            if (newInstance == null)
            {
                mPool.AddToPool(new IxnoVik.Entities.AI.TankerAI(mContentManagerName, false));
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

		public static void Initialize( FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.TankerAI> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
			FactoryInitialize();
		}
        
		public static void Initialize( FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.BaseAI> listFromScreen, string contentManager)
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
		public static void MakeUnused(IxnoVik.Entities.AI.TankerAI objectToMakeUnused)
		{
            MakeUnused(objectToMakeUnused, true);
		}
		public static void MakeUnused (IxnoVik.Entities.AI.TankerAI objectToMakeUnused, bool callDestroy)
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
                IxnoVik.Entities.AI.TankerAI newEntity = new IxnoVik.Entities.AI.TankerAI(mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }
        }
        
	}
}
