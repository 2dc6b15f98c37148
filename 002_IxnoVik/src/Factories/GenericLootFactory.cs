using System;
using IxnoVik.Entities.Loots;
using IxnoVik.Performance;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using Microsoft.Xna.Framework.Graphics;

namespace IxnoVik.Factories {
    /// <summary>
    /// Static factory that hands out pooled GenericLoot instances. Initialize must run before
    /// CreateNew.
    /// </summary>
    public static class GenericLootFactory {
        private static PoolList<GenericLoot> mPool = new PoolList<GenericLoot>();
        private static string mContentManagerName;

        // If screens recycle (which they should do), then it's important
        // to only add a reference before the list has been destroyed.  Therefore,
        // the screen should call both Initialize and Destroy to make sure
        // the reference is correct.
        private static PositionedObjectList<GenericLoot> mScreenListReference;

        public static Action<GenericLoot> EntitySpawned;

        public static GenericLoot CreateNew() {
            return CreateNew(null);
        }

        public static GenericLoot CreateNew(Layer layer) {
            // A null or empty content manager name counts as not initialized, so this throws.
            if (string.IsNullOrEmpty(mContentManagerName)) {
                throw new Exception("You must first initialize the factory to use it.");
            }

            GenericLoot instance = null;

            instance = mPool.GetNextAvailable();

            // When every pooled loot is in use, the pool grows by one new instance.
            if (instance == null) {

                mPool.AddToPool(new GenericLoot(mContentManagerName, false));
                instance = mPool.GetNextAvailable();
            }

            // If you try to add a null value at the beginning of a method, MonoDevelop
            // will pick a type for it automatically, which may be wrong.  That's why
            // we're adding instance down here, after it's been assigned.  For some reason,
            // it will pick the wrong type even though we specify a return value at the beginning
            // of the method.  
            instance.AddToManagers(layer);

            if (mScreenListReference != null) {
                mScreenListReference.Add(instance);
            }

            // Runs after the loot is added to the managers and the screen list.
            if (EntitySpawned != null) {
                EntitySpawned(instance);
            }

            return instance;
        }

        // Note:  If you are using the concept of screens, then this will not be used.
        // Instead, call the InitializeEntities method in InitializeEditorObjects.
        public static void Initialize(PositionedObjectList<GenericLoot> listFromScreen, string contentManager) {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;

            FactoryInitialize();
        }

        /// <summary>
        /// Empties the pool and drops the list and the callback. Initialize is needed again before
        /// the next CreateNew.
        /// </summary>
        public static void Destroy() {
            mContentManagerName = null;
            mScreenListReference = null;

            mPool.Clear();

            EntitySpawned = null;
        }


        // We want to program in a generic way so that
        // we can just copy-paste applicable code into new factories.
        // Therefore, we'll store temporary values here.
        private static void FactoryInitialize() {
            // Adds 20 loot instances on each Initialize, on top of any already pooled.
            for (int i = 0; i < 20; i++) {
                GenericLoot newEntity = new GenericLoot(mContentManagerName, false);
                mPool.AddToPool(newEntity);
            }

        }

        public static void MakeUnused(GenericLoot objectToMakeUnused) {
            MakeUnused(objectToMakeUnused, true);
        }


        /// <summary>
        /// With callDestroy false, the loot goes back to the pool but Destroy is not called on it.
        /// </summary>
        public static void MakeUnused(GenericLoot objectToMakeUnused, bool callDestroy) {
            mPool.MakeUnused(objectToMakeUnused);

            if (callDestroy) {
                objectToMakeUnused.Destroy();
            }
        }
    }
}
