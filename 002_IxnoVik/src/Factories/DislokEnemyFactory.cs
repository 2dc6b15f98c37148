#region Using Statements
using Microsoft.Xna.Framework;
using FlatRedBall.Math;
using IxnoVik.Performance;
#endregion

namespace IxnoVik.Factories
{
    /// <summary>
    /// Static factory for DislokEnemy; shared state ties it to one screen between Initialize and
    /// Destroy.
    /// </summary>
    public static class DislokEnemyFactory
    {
        /// <summary>
        /// Reuse pool for DislokEnemy; prefilled by FactoryInitialize and grown one at a time on
        /// demand.
        /// </summary>
        private static PoolList<IxnoVik.Entities.Enemies.DislokEnemy> mPool = new PoolList<IxnoVik.Entities.Enemies.DislokEnemy>(); 

        private static string mContentManagerName;
        // Since there can be many DislokEnemy in the game, we'll use a type
        // tailored for screens, which means it will keep track of objects
        // that were not destroyed when the screen is destroyed.
        private static PositionedObjectList<IxnoVik.Entities.Enemies.DislokEnemy> mScreenListReference;
        /// <summary>
        /// Base-typed list so the screen can hold all enemy kinds together.
        /// </summary>
        private static PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> mBaseScreenListReference;

        public static System.Action<IxnoVik.Entities.Enemies.DislokEnemy> EntitySpawned;
        
        // Even though CreateNew does the same thing as calling an entity's constructor,
        // you should still use this method because it provides built-in functionality
        // for automatic organization, as well as some error checking and optional
        // automatic adding to Screens.
        public static IxnoVik.Entities.Enemies.DislokEnemy CreateNew()
        {
            return CreateNew(null);
        }
        public static IxnoVik.Entities.Enemies.DislokEnemy CreateNew(FlatRedBall.Graphics.Layer layer)
        {

            // Creation is refused until Initialize has supplied a content manager name.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new System.Exception("You must first initialize the factory to use it.");
            }

            IxnoVik.Entities.Enemies.DislokEnemy newEntity = null;

            // If anything is in the pool, then we return it.
            // We do this because we want to list to go
            // at the top.
            newEntity = mPool.GetNextAvailable();
            // No free enemy left, so one new instance is pooled and taken right away.
            if (newEntity == null)
            {
                mPool.AddToPool(new IxnoVik.Entities.Enemies.DislokEnemy(mContentManagerName, false));
                newEntity = mPool.GetNextAvailable();
            }

            // Reused enemies need registering with the managers again; a null layer is passed on
            // unchanged.
            newEntity.AddToManagers(layer);

            // potentially add to the Screen list
            if (mScreenListReference != null)
            {
                mScreenListReference.Add(newEntity);
            }

            // Either list, both or neither may be bound; each bound list gets the enemy.
            if(mBaseScreenListReference != null)
                mBaseScreenListReference.Add(newEntity);

            // Spawn listeners fire only once the enemy is fully registered.
            if (EntitySpawned != null)
            {
                EntitySpawned(newEntity);
            }

            return newEntity;
        }
        
        public static void Initialize(PositionedObjectList<IxnoVik.Entities.Enemies.DislokEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            FactoryInitialize();
        }

        /// <summary>
        /// Binds the BaseEnemy list while keeping any typed list set earlier.
        /// </summary>
        public static void Initialize(PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mBaseScreenListReference = listFromScreen; 
            // Each Initialize prefills 20 more, even if the pool already holds instances.
            FactoryInitialize();
        }
        
        public static void Destroy()
        {
            mContentManagerName = null;
            // Only the typed list is dropped; the base list stays bound.
            mScreenListReference = null;
            mPool.Clear();

            EntitySpawned = null;
        }
        
        private static void FactoryInitialize()
        {
            
            // Prebuilt enemy count per Initialize call.
            int numberToAdd = 20; 

            for (int i = 0; i < numberToAdd; i++)
            {
                IxnoVik.Entities.Enemies.DislokEnemy instance = new IxnoVik.Entities.Enemies.DislokEnemy(mContentManagerName, false);
                mPool.AddToPool(instance);
            }

    
        }
        
        // This is used to remove the object from the screen's list.  Use it
        // if you want to make this object unused before the screen is over.
        public static void MakeUnused(IxnoVik.Entities.Enemies.DislokEnemy objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        public static void MakeUnused(IxnoVik.Entities.Enemies.DislokEnemy objectToMakeUnused, bool callDestroy)
        {
            // Pool this object:
            mPool.MakeUnused(objectToMakeUnused);


            // Without Destroy the enemy is freed in the pool but remains in the managers.
            if (callDestroy)
            {
                // Destroy supplies by default.
                objectToMakeUnused.Destroy();
            }
        }
    }
}
