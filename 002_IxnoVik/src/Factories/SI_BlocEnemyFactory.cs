using System;
using IxnoVik.Entities.Enemies;
using IxnoVik.Performance;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using Microsoft.Xna.Framework.Graphics;

namespace IxnoVik.Factories
{
	/// <summary>
	/// Static factory that hands out pooled SI_BlocEnemy instances. Initialize must run before
	/// CreateNew.
	/// </summary>
	public static class SI_BlocEnemyFactory
	{
        private static PoolList<SI_BlocEnemy> mPool = new PoolList<SI_BlocEnemy>();  
        private static string mContentManagerName;

        // If screens recycle (which they should do), then it's important
        // to only add a reference before the list has been destroyed.  Therefore,
        // the screen should call both Initialize and Destroy to make sure
        // the reference is correct.
        private static PositionedObjectList<SI_BlocEnemy> mScreenListReference;

        private static PositionedObjectList<BaseEnemy> mBaseScreenListReference;

        /// <summary>
        /// Single delegate that is invoked after each spawn. Destroy clears it.
        /// </summary>
        public static Action<SI_BlocEnemy> EntitySpawned;

		public static SI_BlocEnemy CreateNew()
		{
			return CreateNew(null);
		}
		
		public static SI_BlocEnemy CreateNew(Layer layer)
		{
            // A null or empty content manager name counts as not initialized.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }

            SI_BlocEnemy instance = null;

            instance = mPool.GetNextAvailable();

            // When every pooled instance is in use, the pool grows by one new enemy.
            if (instance == null)
            {
                
                mPool.AddToPool(new SI_BlocEnemy(mContentManagerName, false));
                instance = mPool.GetNextAvailable();
            }

            // If you try to add a null value at the beginning of a method, MonoDevelop
            // will pick a type for it automatically, which may be wrong.  That's why
            // we're adding instance down here, after it's been assigned.  For some reason,
            // it will pick the wrong type even though we specify a return value at the beginning
            // of the method.  
            instance.AddToManagers(layer);

            // The instance joins every list that has been registered. If both Initialize overloads
            // were called, it joins both lists.
            if (mScreenListReference != null)
            {
                mScreenListReference.Add(instance);
            }

            if (mBaseScreenListReference != null)
            {
                mBaseScreenListReference.Add(instance);
            }

            // Runs last, after the instance is in the managers and the screen lists.
            if (EntitySpawned != null)
            {
                EntitySpawned(instance);
            }

            return instance;
		}
		
        // Note:  If you are using the concept of screens, then this will not be used.
        // Instead, call the InitializeEntities method in InitializeEditorObjects.
		public static void Initialize(PositionedObjectList<SI_BlocEnemy> listFromScreen, string contentManager)
		{
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;

            FactoryInitialize();
		}

        /// <summary>
        /// Each overload sets only its own list reference. Each call also adds another 20 pooled
        /// enemies.
        /// </summary>
        public static void Initialize(PositionedObjectList<BaseEnemy> listFromScreen, string contentManager)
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


        // We want to program in a generic way so that
        // we can just copy-paste applicable code into new factories.
        // Therefore, we'll store temporary values here.
        private static void FactoryInitialize()
        {
            // Adds 20 instances to the pool without clearing it, so calling Initialize twice
            // without Destroy leaves 40.
            for (int i = 0; i < 20; i++)
            {
                SI_BlocEnemy newEntity = new SI_BlocEnemy(mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }

        }

        public static void MakeUnused(SI_BlocEnemy objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }


        /// <summary>
        /// With callDestroy false, the instance goes back to the pool but Destroy is not called on
        /// it.
        /// </summary>
        public static void MakeUnused(SI_BlocEnemy objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);

            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }
	}
}
