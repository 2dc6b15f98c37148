#region Using Statements
using Microsoft.Xna.Framework;
using FlatRedBall.Math;
using IxnoVik.Performance;
#endregion

namespace IxnoVik.Factories
{
    /// <summary>
    /// Static factory for NoLoot entities; all state is shared, so only one screen's lists and
    /// content manager are bound at a time.
    /// </summary>
    public static class NoLootFactory
    {
        /// <summary>
        /// Holds reusable NoLoot instances; CreateNew draws from here before constructing anything
        /// new.
        /// </summary>
        private static PoolList<IxnoVik.Entities.Loots.NoLoot> mPool = new PoolList<IxnoVik.Entities.Loots.NoLoot>(); 

        private static string mContentManagerName;
        // Since there can be many NoLoot in the game, we'll use a type
        // tailored for screens, which means it will keep track of objects
        // that were not destroyed when the screen is destroyed.
        private static PositionedObjectList<IxnoVik.Entities.Loots.NoLoot> mScreenListReference;

        private static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Loots.GenericLoot> mBaseScreenListReference;
        
        public static System.Action<IxnoVik.Entities.Loots.NoLoot> EntitySpawned;
        
        // Even though CreateNew does the same thing as calling an entity's constructor,
        // you should still use this method because it provides built-in functionality
        // for automatic organization, as well as some error checking and optional
        // automatic adding to Screens.
        public static IxnoVik.Entities.Loots.NoLoot CreateNew()
        {
            return CreateNew(null);
        }
        public static IxnoVik.Entities.Loots.NoLoot CreateNew(FlatRedBall.Graphics.Layer layer)
        {

            // A null or empty content manager name means Initialize has not run, or Destroy has
            // run since, so creation is refused.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new System.Exception("You must first initialize the factory to use it.");
            }

            IxnoVik.Entities.Loots.NoLoot newEntity = null;



            // If anything is in the pool, then we return it.
            // We do this because we want to list to go
            // at the top.
            newEntity = mPool.GetNextAvailable();
            // The pool is exhausted, so one more instance is added and then drawn, growing the
            // pool by one rather than failing.
            if (newEntity == null)
            {
                mPool.AddToPool(new IxnoVik.Entities.Loots.NoLoot(mContentManagerName, false));
                newEntity = mPool.GetNextAvailable();
            }

            // Entities come back from the pool without being in the managers, so each use re-adds
            // them; a null layer is passed through as-is.
            newEntity.AddToManagers(layer);

            // potentially add to the Screen list
            if (mScreenListReference != null)
            {
                mScreenListReference.Add(newEntity);
            }

            // The base list is filled independently of the typed list, so a screen can bind either
            // one or both.
            if(mBaseScreenListReference != null)
                mBaseScreenListReference.Add(newEntity);
        

            // Listeners run last, after the entity is already in the managers and any screen list.
            if (EntitySpawned != null)
            {
                EntitySpawned(newEntity);
            }

            return newEntity;
        }
        
        /// <summary>
        /// Binds the typed screen list and prefills the pool; each call adds another 20 instances.
        /// </summary>
        public static void Initialize(PositionedObjectList<IxnoVik.Entities.Loots.NoLoot> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            FactoryInitialize();
        }

        /// <summary>
        /// Same as the typed overload but binds the GenericLoot list instead; calling both keeps
        /// both lists bound.
        /// </summary>
        public static void Initialize(PositionedObjectList<IxnoVik.Entities.Loots.GenericLoot> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mBaseScreenListReference = listFromScreen;
            FactoryInitialize();
        }
        
        public static void Destroy()
        {
            // Only the typed screen list is cleared here; the base list reference stays set.
            mContentManagerName = null;
            mScreenListReference = null;
            mPool.Clear();

            EntitySpawned = null;
        }
        
        private static void FactoryInitialize()
        {
            // Fixed count of instances built up front, so early spawns skip construction.
            int numberToAdd = 20; 

            for (int i = 0; i < numberToAdd; i++)
            {
                IxnoVik.Entities.Loots.NoLoot instance = new IxnoVik.Entities.Loots.NoLoot(mContentManagerName, false);
                mPool.AddToPool(instance);
            }

        }
        
        // This is used to remove the object from the screen's list.  Use it
        // if you want to make this object unused before the screen is over.
        public static void MakeUnused(IxnoVik.Entities.Loots.NoLoot objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        public static void MakeUnused(IxnoVik.Entities.Loots.NoLoot objectToMakeUnused, bool callDestroy)
        {

            // Pool this object:
            mPool.MakeUnused(objectToMakeUnused);

            // With false, the entity returns to the pool but stays in the managers.
            if (callDestroy)
            {
                // Destroy supplies by default.
                objectToMakeUnused.Destroy();
            }
        }
    }
}
