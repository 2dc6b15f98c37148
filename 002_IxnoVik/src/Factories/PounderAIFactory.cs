/*
 * Pools PounderAI objects so they can be handed out repeatedly without being rebuilt. Initialize
 * saves a content manager name and either the PounderAI list or the BaseAI list, then builds 20
 * PounderAI instances. CreateNew throws if that has not happened, otherwise reuses a free instance
 * or creates one more, adds it to the managers on a layer, appends it to the saved lists and
 * raises EntitySpawned. MakeUnused returns an instance to the pool, and Destroy resets the
 * factory.
 */
using System;


using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;


using IxnoVik.Entities.AI;
using IxnoVik.Performance;


using ContentManager = FlatRedBall.Content.ContentManager;

namespace IxnoVik.Factories
{
    public static class PounderAIFactory
    {
        static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.PounderAI> mScreenListReference;
        /// <summary>
        /// Set only through the BaseAI overload of Initialize, so PounderAI objects can join a list
        /// of mixed AI types.
        /// </summary>
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.BaseAI> mBaseScreenListReference;
        static PoolList<PounderAI> mPool = new PoolList<PounderAI>();

        public static IxnoVik.Entities.AI.PounderAI CreateNew()
        {
            return CreateNew((Layer)null);
        }

        public static IxnoVik.Entities.AI.PounderAI CreateNew(Layer layer)
        {
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }
            else
            {
                IxnoVik.Entities.AI.PounderAI toReturn = null;


                // Null here signals that all pooled PounderAI objects are in use.
                toReturn = mPool.GetNextAvailable();

                if (toReturn == null)
                {
                    // Uses the same constructor arguments as the pre-fill, so objects created on
                    // demand match the pre-built ones.
                    mPool.AddToPool(new IxnoVik.Entities.AI.PounderAI(mContentManagerName, false));
                    toReturn = mPool.GetNextAvailable();
                }

                // Runs for each object handed out, new or reused.
                toReturn.AddToManagers(layer);

                if (mScreenListReference != null)
                { 
  
                    mScreenListReference.Add(toReturn); 
  
                } 

                if (mBaseScreenListReference != null)
                { 
  
                    mBaseScreenListReference.Add(toReturn); 
  
                } 
                // Handlers see the object after registration and listing.
                if (EntitySpawned != null)
                {
                    EntitySpawned(toReturn);
                }
                return toReturn;
            }
        }

        public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.PounderAI> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;

            mScreenListReference = listFromScreen;
            // Pre-filling repeats on each Initialize, adding 20 objects per call.
            FactoryInitialize();
        }

        public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.AI.BaseAI> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;

            mBaseScreenListReference = listFromScreen;
            FactoryInitialize();
        }

        public static void Destroy()
        {
            mContentManagerName = null;
            mScreenListReference = null;

            // Clears the pool, so the next Initialize builds 20 new objects.
            mPool.Clear();


            EntitySpawned = null;
        }

        private static void FactoryInitialize()
        {

            for(int i = 0; i < 20; i++)
            {
                IxnoVik.Entities.AI.PounderAI instance = new IxnoVik.Entities.AI.PounderAI(mContentManagerName, false);

                mPool.AddToPool(instance);
            }
        }

        public static void MakeUnused(IxnoVik.Entities.AI.PounderAI objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

        public static void MakeUnused(IxnoVik.Entities.AI.PounderAI objectToMakeUnused, bool callDestroy)
        {
            // The object returns to the pool before an optional Destroy call.
            mPool.MakeUnused(objectToMakeUnused);

            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }

        /// <summary>
        /// Destroy nulls this, removing all handlers attached so far.
        /// </summary>
        public static System.Action<IxnoVik.Entities.AI.PounderAI> EntitySpawned;
    }
}
