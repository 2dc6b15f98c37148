// Stand-in for the FlatRedBall engine: PoolList<T>, a fixed set of reusable objects. Objects are
// added once, handed out by GetNextAvailable and given back by MakeUnused.
using System.Collections.Generic;

namespace FlatRedBall.Performance
{
    public class PoolList<T> where T : IPoolable
    {
        readonly List<T> mPoolables = new List<T>();

        /// <summary>Adds an unused object to the pool.</summary>
        public void AddToPool(T poolableToAdd)
        {
            poolableToAdd.Index = mPoolables.Count;
            poolableToAdd.Used = false;
            mPoolables.Add(poolableToAdd);
        }

        /// <summary>
        /// Marks the first unused object as used and returns it; returns null (default) when
        /// every object is in use.
        /// </summary>
        public T GetNextAvailable()
        {
            for (int i = 0; i < mPoolables.Count; i++)
            {
                if (!mPoolables[i].Used)
                {
                    T poolable = mPoolables[i];
                    poolable.Used = true;
                    return poolable;
                }
            }
            return default(T);
        }

        /// <summary>Gives an object back to the pool.</summary>
        public void MakeUnused(T poolableToMakeUnused)
        {
            poolableToMakeUnused.Used = false;
        }

        /// <summary>Gives every object back to the pool.</summary>
        public void MakeAllUnused()
        {
            for (int i = 0; i < mPoolables.Count; i++)
            {
                T poolable = mPoolables[i];
                poolable.Used = false;
            }
        }
    }
}
