#region Using Statements
using Microsoft.Xna.Framework;
using FlatRedBall.Math;
using IxnoVik.Performance;
#endregion

namespace IxnoVik.Factories
{
    /// <summary>
    /// Factory for GenericZone; unlike the others it builds a fresh instance on every call and
    /// never draws from its pool.
    /// </summary>
    public static class GenericZoneFactory
    {
        private static PoolList<IxnoVik.Entities.ItemManagement.Droppables.GenericZone> mPool = new PoolList<IxnoVik.Entities.ItemManagement.Droppables.GenericZone>(); 


        private static string mContentManagerName;
        // Since there can be many GenericZone in the game, we'll use a type
        // tailored for screens, which means it will keep track of objects
        // that were not destroyed when the screen is destroyed.
        private static PositionedObjectList<IxnoVik.Entities.ItemManagement.Droppables.GenericZone> mScreenListReference;
        /// <summary>
        /// Invoked once per created zone, after it is added to the managers and screen list.
        /// </summary>
        public static System.Action<IxnoVik.Entities.ItemManagement.Droppables.GenericZone> EntitySpawned;
        
        // Even though CreateNew does the same thing as calling an entity's constructor,
        // you should still use this method because it provides built-in functionality
        // for automatic organization, as well as some error checking and optional
        // automatic adding to Screens.
        public static IxnoVik.Entities.ItemManagement.Droppables.GenericZone CreateNew()
        {
            return CreateNew(null);
        }
        public static IxnoVik.Entities.ItemManagement.Droppables.GenericZone CreateNew(FlatRedBall.Graphics.Layer layer)
        {

            // A null or empty name means the factory was never initialized or was destroyed.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new System.Exception("You must first initialize the factory to use it.");
            }

            IxnoVik.Entities.ItemManagement.Droppables.GenericZone newEntity = null;


            // Always a new instance; the pool is not consulted here.
            newEntity = new IxnoVik.Entities.ItemManagement.Droppables.GenericZone(mContentManagerName, false);
            newEntity.AddToManagers(layer);

            // potentially add to the Screen list
            if (mScreenListReference != null)
            {
                mScreenListReference.Add(newEntity);
            }
        

            if (EntitySpawned != null)
            {
                EntitySpawned(newEntity);
            }

            return newEntity;
        }
        
        /// <summary>
        /// Binds the list and content manager only; no instances are prebuilt.
        /// </summary>
        public static void Initialize(PositionedObjectList<IxnoVik.Entities.ItemManagement.Droppables.GenericZone> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
    
        }
        
        public static void Destroy()
        {
            mContentManagerName = null;
            mScreenListReference = null;
            // Clears the pool, which CreateNew never fills.
            mPool.Clear();

            EntitySpawned = null;
        }
        
        private static void FactoryInitialize()
        {
            int numberToAdd = 20; 

            for (int i = 0; i < numberToAdd; i++)
            {
                IxnoVik.Entities.ItemManagement.Droppables.GenericZone instance = new IxnoVik.Entities.ItemManagement.Droppables.GenericZone(mContentManagerName, false);
                mPool.AddToPool(instance);
            }

        }
        
        // This is used to remove the object from the screen's list.  Use it
        // if you want to make this object unused before the screen is over.
        public static void MakeUnused(IxnoVik.Entities.ItemManagement.Droppables.GenericZone objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        public static void MakeUnused(IxnoVik.Entities.ItemManagement.Droppables.GenericZone objectToMakeUnused, bool callDestroy)
        {

            // The flag is ignored and Destroy always runs; nothing is returned to the pool.
            objectToMakeUnused.Destroy();
        }
    }
}
