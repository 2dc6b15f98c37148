using System;
using IxnoVik.Entities.Enemies;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Instructions;
using IxnoVik.Performance;
#if FRB_XNA || SILVERLIGHT
using Keys = Microsoft.Xna.Framework.Input.Keys;
#endif

namespace IxnoVik.Factories
{
	public static class ScriptedTurretEnemyFactory 
	{
	    static string mContentManagerName;
		static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.ScriptedTurretEnemy> mScreenListReference;
		static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> mBaseScreenListReference;
        public static Action<IxnoVik.Entities.Enemies.ScriptedTurretEnemy> EntitySpawned;


        static PoolList<IxnoVik.Entities.Enemies.ScriptedTurretEnemy> mPool = new PoolList<IxnoVik.Entities.Enemies.ScriptedTurretEnemy>();
        
        
		public static IxnoVik.Entities.Enemies.ScriptedTurretEnemy CreateNew()
		{
            return CreateNew(null);
        }
		public static IxnoVik.Entities.Enemies.ScriptedTurretEnemy CreateNew (Layer layer)
		{
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception(
                    "You must first initialize the factory to use it.");
            }
			IxnoVik.Entities.Enemies.ScriptedTurretEnemy newInstance = null;
            
                        
            newInstance = mPool.GetNextAvailable();
            if (newInstance == null)
            {
                mPool.AddToPool(new IxnoVik.Entities.Enemies.ScriptedTurretEnemy(mContentManagerName, false));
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

		public static void Initialize( FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.ScriptedTurretEnemy> listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
			FactoryInitialize();
		}
        
		public static void Initialize( FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> listFromScreen, string contentManager)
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
		public static void MakeUnused(IxnoVik.Entities.Enemies.ScriptedTurretEnemy objectToMakeUnused)
		{
            MakeUnused(objectToMakeUnused, true);
		}
		public static void MakeUnused (IxnoVik.Entities.Enemies.ScriptedTurretEnemy objectToMakeUnused, bool callDestroy)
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
                IxnoVik.Entities.Enemies.ScriptedTurretEnemy newEntity = new IxnoVik.Entities.Enemies.ScriptedTurretEnemy(mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }
        }
        
	}
}
