/*
 * Hands out pooled BigTetromino enemies so a screen can spawn them without building a new object
 * each time. Initialize records a content manager name and a screen list, then fills the pool with
 * 20 instances. CreateNew takes a free instance, or grows the pool by one when none is free,
 * registers it with the managers on the given layer, adds it to whichever screen lists are set and
 * raises EntitySpawned. MakeUnused hands an instance back, and Destroy resets the factory so that
 * CreateNew throws until Initialize runs again.
 */
using System;


using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;


using IxnoVik.Entities.Enemies;
using IxnoVik.Performance;


using ContentManager = FlatRedBall.Content.ContentManager;

namespace IxnoVik.Factories
{
    public static class BigTetrominoFactory
    {
        /// <summary>
        /// Also serves as the initialized flag: CreateNew throws while this is null or empty, so a
        /// null or empty name passed to Initialize leaves the factory unusable.
        /// </summary>
        static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.BigTetromino> mScreenListReference;
        /// <summary>
        /// Set only by the BaseEnemy overload of Initialize; if both lists are set, each spawned
        /// instance is added to both.
        /// </summary>
        static FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> mBaseScreenListReference;
        static PoolList<BigTetromino> mPool = new PoolList<BigTetromino>();

        public static IxnoVik.Entities.Enemies.BigTetromino CreateNew()
        {
            return CreateNew((Layer)null);
        }

        public static IxnoVik.Entities.Enemies.BigTetromino CreateNew(Layer layer)
        {
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }
            else
            {
                IxnoVik.Entities.Enemies.BigTetromino toReturn = null;


                // GetNextAvailable returns null once every pooled instance is in use, and the
                // branch below handles that case.
                toReturn = mPool.GetNextAvailable();

                if (toReturn == null)
                {
                    // The pool grows instead of failing; for example, with the initial 20 all in
                    // use, the 21st request builds its instance here.
                    mPool.AddToPool(new IxnoVik.Entities.Enemies.BigTetromino(mContentManagerName, false));
                    toReturn = mPool.GetNextAvailable();
                }

                toReturn.AddToManagers(layer);

                if (mScreenListReference != null)
                { 
  
                    mScreenListReference.Add(toReturn); 
  
                } 

                if (mBaseScreenListReference != null)
                { 
  
                    mBaseScreenListReference.Add(toReturn); 
  
                } 
                // Handlers run after the instance is in the managers and the screen lists, so they
                // receive a registered object.
                if (EntitySpawned != null)
                {
                    EntitySpawned(toReturn);
                }
                return toReturn;
            }
        }

        public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.BigTetromino> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;

            mScreenListReference = listFromScreen;
            // Each Initialize call adds another 20 instances, so calling both overloads leaves 40
            // in the pool.
            FactoryInitialize();
        }

        public static void Initialize(FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.Enemies.BaseEnemy> listFromScreen, string contentManager)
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

        private static void FactoryInitialize()
        {

            for(int i = 0; i < 20; i++)
            {
                IxnoVik.Entities.Enemies.BigTetromino instance = new IxnoVik.Entities.Enemies.BigTetromino(mContentManagerName, false);

                mPool.AddToPool(instance);
            }
        }

        public static void MakeUnused(IxnoVik.Entities.Enemies.BigTetromino objectToMakeUnused)
        {
            // The default is true, so the instance is destroyed as well as returned to the pool.
            MakeUnused(objectToMakeUnused, true);
        }

        public static void MakeUnused(IxnoVik.Entities.Enemies.BigTetromino objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);

            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }

        /// <summary>
        /// Destroy sets this to null, which drops every handler attached before that call.
        /// </summary>
        public static System.Action<IxnoVik.Entities.Enemies.BigTetromino> EntitySpawned;
    }
}
