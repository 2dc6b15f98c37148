using System;
using System.Collections.Generic;

namespace IxnoVik.Performance
{
    /// <summary>
    /// A pool of pre-built objects. The factories fill it up front with AddToPool, take objects
    /// with GetNextAvailable and give them back with MakeUnused, so entities are reused instead of
    /// being built during play. Each item's Index is its place in the pool and Used tells whether
    /// it is handed out.
    /// </summary>
    public class PoolList<T> where T : IPoolable
    {
        private List<T> mPoolables = new List<T>();

        /// <summary>
        /// Adds an unused item to the pool.
        /// </summary>
        public void AddToPool(T poolableToAdd)
        {
            poolableToAdd.Index = mPoolables.Count;
            poolableToAdd.Used = false;
            mPoolables.Add(poolableToAdd);
        }

        /// <summary>
        /// Marks the first unused item as used and returns it, or returns null (default) when
        /// every item is in use.
        /// </summary>
        public T GetNextAvailable()
        {
            for (int i = 0; i < mPoolables.Count; i++)
            {
                if (!mPoolables[i].Used)
                {
                    mPoolables[i].Used = true;
                    return mPoolables[i];
                }
            }
            return default(T);
        }

        /// <summary>
        /// Gives an item back to the pool, so GetNextAvailable can hand it out again.
        /// </summary>
        public void MakeUnused(T poolableToMakeUnused)
        {
            poolableToMakeUnused.Used = false;
        }

        /// <summary>
        /// Empties the pool.
        /// </summary>
        public void Clear()
        {
            mPoolables.Clear();
        }
    }
}
