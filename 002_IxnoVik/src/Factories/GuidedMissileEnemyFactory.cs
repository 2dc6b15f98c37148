#region Using Statements
using Microsoft.Xna.Framework;
using FlatRedBall.Math;
using IxnoVik.Performance;
#endregion

namespace IxnoVik.Factories
{
    /// <summary>
    /// Static factory for GuidedMissileEnemy; like the other pooled factories it keeps one set of
    /// shared state for the active screen.
    /// </summary>
    public static class GuidedMissileEnemyFactory
    {
        /// <summary>
        /// Reusable enemies; CreateNew hands these out before constructing any new one.
        /// </summary>
        private static PoolList<IxnoVik.Entities.Enemies.GuidedMissileEnemy> mPool = new PoolList<IxnoVik.Entities.Enemies.GuidedMissileEnemy>(); 

        private static string mContentManagerName;
        // Since there can be many GuidedMissileEnemy in the game, we'll use a type
        // tailored for screens, which means it will keep track of objects
        // that were not destroyed when the screen is destroyed.
        private static PositionedObjectList<IxnoVik.Entities.Enemies.GuidedMissileEnemy> mScreenListReference;
        /// <summary>
        /// Optional list typed to the base enemy class, so one screen list can gather every enemy
        /// kind.
        /// </summary>
        private static PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> mBaseScreenListReference;
        public static System.Action<IxnoVik.Entities.Enemies.GuidedMissileEnemy> EntitySpawned;
        
        // Even though CreateNew does the same thing as calling an entity's constructor,
        // you should still use this method because it provides built-in functionality
        // for automatic organization, as well as some error checking and optional
        // automatic adding to Screens.
        public static IxnoVik.Entities.Enemies.GuidedMissileEnemy CreateNew()
        {
            return CreateNew(null);
        }
        public static IxnoVik.Entities.Enemies.GuidedMissileEnemy CreateNew(FlatRedBall.Graphics.Layer layer)
        {

            // Guards against use before Initialize or after Destroy, both of which leave the name
            // null.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new System.Exception("You must first initialize the factory to use it.");
            }

            IxnoVik.Entities.Enemies.GuidedMissileEnemy newEntity = null;

            // If anything is in the pool, then we return it.
            // We do this because we want to list to go
            // at the top.
            newEntity = mPool.GetNextAvailable();
            // When every pooled enemy is in use, a single new one is made and pooled, so the pool
            // only grows.
            if (newEntity == null)
            {
                mPool.AddToPool(new IxnoVik.Entities.Enemies.GuidedMissileEnemy(mContentManagerName, false));
                newEntity = mPool.GetNextAvailable();
            }

            // Pooled enemies are re-added to the managers on every reuse; a null layer is passed
            // straight through.
            newEntity.AddToManagers(layer);

            // potentially add to the Screen list
            if (mScreenListReference != null)
            {
                mScreenListReference.Add(newEntity);
            }

            if(mBaseScreenListReference != null)
                mBaseScreenListReference.Add(newEntity);
        

            // Subscribers see the enemy only after it is registered everywhere else.
            if (EntitySpawned != null)
            {
                EntitySpawned(newEntity);
            }

            return newEntity;
        }
        
        public static void Initialize(PositionedObjectList<IxnoVik.Entities.Enemies.GuidedMissileEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            FactoryInitialize();
        }

        /// <summary>
        /// Binds the BaseEnemy list; the typed list reference, if set earlier, is kept.
        /// </summary>
        public static void Initialize(PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mBaseScreenListReference = listFromScreen;
            // Every Initialize call prefills another 20, so initializing through both overloads
            // creates 40.
            FactoryInitialize();
        }
        
        public static void Destroy()
        {
            mContentManagerName = null;
            // The base list reference is not reset here and survives into the next Initialize.
            mScreenListReference = null;
            mPool.Clear();

            EntitySpawned = null;
        }
        
        private static void FactoryInitialize()
        {
            // Number of enemies constructed ahead of play.
            int numberToAdd = 20; 

            for (int i = 0; i < numberToAdd; i++)
            {
                IxnoVik.Entities.Enemies.GuidedMissileEnemy instance = new IxnoVik.Entities.Enemies.GuidedMissileEnemy(mContentManagerName, false);
                mPool.AddToPool(instance);
            }

    
        }
        
        // This is used to remove the object from the screen's list.  Use it
        // if you want to make this object unused before the screen is over.
        public static void MakeUnused(IxnoVik.Entities.Enemies.GuidedMissileEnemy objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        public static void MakeUnused(IxnoVik.Entities.Enemies.GuidedMissileEnemy objectToMakeUnused, bool callDestroy)
        {
            // Pool this object:
            mPool.MakeUnused(objectToMakeUnused);
            // Passing false pools the enemy without calling its Destroy.
            if (callDestroy)
            {
                // Destroy supplies by default.
                objectToMakeUnused.Destroy();
            }

        }
    }
}
