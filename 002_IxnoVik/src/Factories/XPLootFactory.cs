/*
 * Spawns XPLoot pickups from a pool of reusable instances. One of the Initialize overloads has to
 * be called first. It records the content manager name and one screen list, either the XPLoot list
 * or the GenericLoot list, and pre-builds 20 pickups. CreateNew returns a free pickup, adding one
 * to the pool if none is free, after putting it in the managers and the recorded lists, and it
 * raises EntitySpawned last. MakeUnused recycles a pickup; Destroy resets the name, the XPLoot
 * list, the pool and the event.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Utilities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using IxnoVik.Entities;
using IxnoVik.Screens;
using IxnoVik.Performance;
using IxnoVik.Entities.Loots;
using Microsoft.Xna.Framework.Input;

namespace IxnoVik.Factories
{
    public static class XPLootFactory
    {
        static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<XPLoot> mScreenListReference;
        /// <summary>
        /// Lets XPLoot join a list that may hold other GenericLoot kinds. Only the GenericLoot
        /// overload of Initialize sets it, and Destroy does not clear it.
        /// </summary>
        static FlatRedBall.Math.PositionedObjectList<GenericLoot> mBaseScreenListReference;

        public static System.Action<XPLoot> EntitySpawned;

        static PoolList<XPLoot> mPool = new PoolList<XPLoot>();

        public static XPLoot CreateNew()
        {
            return CreateNew(null);
        }
        
        public static XPLoot CreateNew(Layer layer)
        {
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new Exception("You must first initialize the factory to use it.");
            }
            XPLoot instance = null;
            instance = mPool.GetNextAvailable();
            // Null means no pooled pickup is free, so the pool grows by one to meet the request.
            if (instance == null)
            {
                mPool.AddToPool(new XPLoot(mContentManagerName, false));
                instance = mPool.GetNextAvailable();
            }
            instance.AddToManagers(layer);

            if (mScreenListReference != null)
            {
                mScreenListReference.Add(instance);
            }

            if (mBaseScreenListReference != null)
            {
                // When both Initialize overloads have been called, the same pickup is added to
                // both lists.
                mBaseScreenListReference.Add(instance as GenericLoot);
            }

            if (EntitySpawned != null)
            {
                EntitySpawned(instance);
            }

            return instance;

        }


        public static void Initialize(FlatRedBall.Math.PositionedObjectList<XPLoot> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
            FactoryInitialize();

        }
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<GenericLoot> listFromScreen, string contentManager)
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
            // Every Initialize call pre-builds 20 pickups and adds them to whatever the pool
            // already holds.
            const int count = 20;
            for (int i = 0; i < count; i++)
            {
                XPLoot instance = new XPLoot(mContentManagerName, false);
                mPool.AddToPool(instance);
            }

        }

        public static void MakeUnused(XPLoot objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }
        
        public static void MakeUnused(XPLoot objectToMakeUnused, bool callDestroy)
        {
            mPool.MakeUnused(objectToMakeUnused);
            if (callDestroy)
            {
                objectToMakeUnused.Destroy();
            }
        }
    }
}
