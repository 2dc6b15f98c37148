using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using IxnoVik.Entities.ItemManagement.Droppables;
using IxnoVik.Performance;

namespace IxnoVik.Factories
{
    /// <summary>
    /// Hands out pooled SlowArea instances and adds them to whichever screen list was given at
    /// Initialize.
    /// </summary>
    public static class SlowAreaFactory
    {
         #region Fields

        // We use a PoolList to store the unused entities.  This is optional
        // but greatly improves performance.
        private static PoolList<SlowArea> mPool = new PoolList<SlowArea>();

        // By default, the Factory will add the Entity to the base-most
        // level list.
        static FlatRedBall.Math.PositionedObjectList<SlowArea> mScreenListReference;

        /// <summary>
        /// Base-type list, filled when initialized with the GenericZone overload.
        /// </summary>
        static FlatRedBall.Math.PositionedObjectList<GenericZone> mBaseScreenListReference;

        static string mContentManagerName;

        #endregion

        // The EntitySpawned Action can be set to
        // have code execute when an Entity is spawned.
        // This can be useful if you need to perform additional
        // work on the spawned Entity.
        // By default, this will be null, and when set will have
        // a single parameter for the spawned entity.
        public static Action<SlowArea> EntitySpawned;
        
        #region Methods
        public static SlowArea CreateNew()
        {
            return CreateNew(null);
        }
        
        /// <summary>
        /// Throws until an Initialize overload has set a content manager name.
        /// </summary>
        public static SlowArea CreateNew(FlatRedBall.Graphics.Layer layer)
        {
            // If this factory hasn't been initialized, we'll throw an exception because
            // we don't know what content manager to use.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception(
                    "You must first initialize the factory to use it.");
            }
        

            SlowArea instance = null;
            
            
            instance = mPool.GetNextAvailable();
            
            
            // When the pool is empty it grows by exactly one instance, which the next call then
            // takes.
            if (instance == null)
            {
                
                    mPool.AddToPool(new SlowArea(mContentManagerName, false));
                
                
                
                // Now that we've added a new instance, we can go back and try to get the
                // instance from the pool.  We won't use recursion because we don't want
                // to risk some form of infinite recursion.
                instance = mPool.GetNextAvailable();
            }
            
                // Recycled instances are added to the managers again on each spawn, on the given
                // layer or the default when null.
                instance.AddToManagers(layer);
            


            if (mScreenListReference != null)
            {
                mScreenListReference.Add(instance);
            }

            // Both lists can be set if both Initialize overloads were called; the instance is then
            // added to both.
            if (mBaseScreenListReference != null)
            {
                ((PositionedObjectList < GenericZone > )mBaseScreenListReference).Add(instance);
            }

            if (EntitySpawned != null)
            {
                EntitySpawned(instance);
            }

			return instance;
        }

        /// <summary>
        /// Each call pre-fills 20 more instances, so calling Initialize twice doubles the pool.
        /// </summary>
        public static void Initialize(PositionedObjectList<SlowArea> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            FactoryInitialize();
        }

        public static void Initialize(PositionedObjectList<GenericZone> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            
            
            
            mBaseScreenListReference = listFromScreen;

            FactoryInitialize();
        }

        /// <summary>
        /// Only the typed list reference is reset here; the base list reference is left as it was.
        /// </summary>
        public static void Destroy()
        {
            mContentManagerName = null;
            mScreenListReference = null;

            // We clear the pool because this lets our game continue to run normally
            // if the player loads an additional screen.  If we didn't clear the
            // pool, then any additional levels would use elements of this pool, might not
            // include the content for this entity, and would crash the game.
            mPool.Clear();

            EntitySpawned = null;
        }

        private static void FactoryInitialize()
        {

            // Twenty instances are created up front to avoid allocating during play.
            for (int i = 0; i < 20; i++)
            {
                SlowArea instance = new SlowArea(mContentManagerName, false);
                mPool.AddToPool(instance);
            }
            
        }
        
        /// <summary>
        /// Makes the argument object unused by the factory.  This causes the object to no longer be reused - things
        /// such as sounds will stop playing, scale and alpha changes that occurred during the Entity's natural "lifetime"
        /// will persist, etc.
        /// </summary>
        public static void MakeUnused(SlowArea objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        
        /// <summary>
        /// With callDestroy false the caller is responsible for tearing down the instance.
        /// </summary>
        public static void MakeUnused(SlowArea objectToMakeUnused, bool callDestroy)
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
