using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using IxnoVik.Performance;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Entities.Enemies;


namespace IxnoVik.Factories
{
	/// <summary>
	/// Generated Factory, do not modify by hand!  All changes made here will be overwritten.
	/// </summary>
	public static class TwinEnemyFactory 
	{
		private static string mContentManagerName;
		private static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.TwinEnemy> mScreenListReference;
		private static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> mBaseScreenListReference;
		
		/// <summary>
		/// Enemies are reused from this pool. CreateNew adds a new enemy only when every pooled one
		/// is in use.
		/// </summary>
		private static PoolList<IxnoVik.Entities.Enemies.TwinEnemy> mPool = new PoolList<IxnoVik.Entities.Enemies.TwinEnemy>();
				
    	/// <returns>Instance of type IxnoVik.Entities.Enemies.TwinEnemy</returns>
        public static IxnoVik.Entities.Enemies.TwinEnemy CreateNew()
        {
            return CreateNew(null);
        }

		/// <param name="layer">Layer where the instance should be created.  This can be used to specify a layer which supports a different camera.</param>
        /// <returns>Instance of type IxnoVik.Entities.Enemies.TwinEnemy</returns>
        public static IxnoVik.Entities.Enemies.TwinEnemy CreateNew(FlatRedBall.Graphics.Layer layer)
        {
			// Throws until one of the Initialize overloads has set a content manager name.
			if (string.IsNullOrEmpty(mContentManagerName))
			{
				throw new System.Exception("You must first initialize the factory to use it.");
			}
			
			IxnoVik.Entities.Enemies.TwinEnemy toReturn = null;
						
            toReturn = mPool.GetNextAvailable();
            if(toReturn == null)
            {
                mPool.AddToPool(new IxnoVik.Entities.Enemies.TwinEnemy(mContentManagerName, false));
                toReturn = mPool.GetNextAvailable();	
            }

			// The instance is added to the managers before it goes into the screen lists and
			// before EntitySpawned is raised, so handlers receive a live instance.
			toReturn.AddToManagers(layer);
            if(mScreenListReference != null)
            {
                mScreenListReference.Add(toReturn);
            }
            if(mBaseScreenListReference != null)
            {
                mBaseScreenListReference.Add(toReturn);
            }
    		if(EntitySpawned != null)
			{
				EntitySpawned(toReturn);
			}
				
            return toReturn;
        }
		
		/// <param name="listFromScreen">PositionedObjectList&lt;TwinEnemy&gt; from the Screen to which the TwinEnemy should be added.</param>
		/// <param name="contentManager">Content Manager Name which should be applied to all TwinEnemy instances.  This should match the ContentManager passed in InitializeEntities.</param>
		public static void Initialize(PositionedObjectList<IxnoVik.Entities.Enemies.TwinEnemy> listFromScreen, string contentManager)
		{
		    mContentManagerName = contentManager;
			mScreenListReference = listFromScreen;
			// Each call adds 20 more enemies to the pool, so calling Initialize again without
			// Destroy grows the pool.
			FactoryInitialize();
		}
		
		/// <param name="listFromScreen">PositionedObjectList&lt;BaseEnemy&gt; from the Screen to which the TwinEnemy should be added.</param>
		/// <param name="contentManager">Content Manager Name which should be applied to all TwinEnemy instances.  This should match the ContentManager passed in InitializeEntities.</param>
		public static void Initialize(PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> listFromScreen, string contentManager)
		{
		    mContentManagerName = contentManager;
			mBaseScreenListReference = listFromScreen;
			FactoryInitialize();
		}
				
		public static void Destroy()
		{
		    mContentManagerName = null;
			// mBaseScreenListReference is not cleared here.
			mScreenListReference = null;
			mPool.Clear();
			EntitySpawned = null;
		}
		
		private static void FactoryInitialize()
		{
			for(int i = 0; i < 20; i++)
            {
                IxnoVik.Entities.Enemies.TwinEnemy objectForPool = new IxnoVik.Entities.Enemies.TwinEnemy(mContentManagerName, false);
                mPool.AddToPool( objectForPool);
            }
		}

		/// <param name="objectToMakeUnused">Instance to be made unused</param>
        public static void MakeUnused(IxnoVik.Entities.Enemies.TwinEnemy objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

		/// <param name="objectToMakeUnused">Instance to be made unused</param>
		/// <param name="callDestroy">Whether or not the instance's Destroy method should be called</param>
		public static void MakeUnused(IxnoVik.Entities.Enemies.TwinEnemy objectToMakeUnused, bool callDestroy)
		{
			// The instance goes back into the pool even when Destroy is not called.
			mPool.MakeUnused(objectToMakeUnused);
            if(callDestroy)
            {                
                objectToMakeUnused.Destroy();
            }
		}

		public static System.Action<IxnoVik.Entities.Enemies.TwinEnemy> EntitySpawned;
		
	}
}
