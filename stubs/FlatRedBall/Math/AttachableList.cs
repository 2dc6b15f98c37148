// Stand-in for the FlatRedBall engine: AttachableList<T>, a list of positioned objects that
// knows its members (each member knows the lists it belongs to, so it can leave all of them when
// it is removed from the engine).
using System.Collections;
using System.Collections.Generic;

namespace FlatRedBall.Math
{
    public class AttachableList<T> : IEnumerable<T>, IAttachableListMembership where T : PositionedObject
    {
        readonly List<T> mItems;

        public AttachableList()
        {
            mItems = new List<T>();
        }

        public AttachableList(int capacity)
        {
            mItems = new List<T>(capacity);
        }

        public int Count { get { return mItems.Count; } }

        public T this[int index]
        {
            get { return mItems[index]; }
        }

        public void Add(T attachable)
        {
            mItems.Add(attachable);
            if (attachable != null && !attachable.ListsBelongingTo.Contains(this))
            {
                attachable.ListsBelongingTo.Add(this);
            }
        }

        public void Remove(T attachable)
        {
            if (mItems.Remove(attachable) && attachable != null && !mItems.Contains(attachable))
            {
                attachable.ListsBelongingTo.Remove(this);
            }
        }

        public void Clear()
        {
            for (int i = 0; i < mItems.Count; i++)
            {
                if (mItems[i] != null)
                {
                    mItems[i].ListsBelongingTo.Remove(this);
                }
            }
            mItems.Clear();
        }

        /// <summary>The first member whose Name equals nameToSearchFor, or null.</summary>
        public T FindByName(string nameToSearchFor)
        {
            for (int i = 0; i < mItems.Count; i++)
            {
                if (mItems[i] != null && mItems[i].Name == nameToSearchFor)
                {
                    return mItems[i];
                }
            }
            return null;
        }

        public List<T>.Enumerator GetEnumerator()
        {
            return mItems.GetEnumerator();
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return mItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return mItems.GetEnumerator();
        }

        void IAttachableListMembership.RemoveMember(PositionedObject member)
        {
            T item = member as T;
            if (item != null)
            {
                mItems.RemoveAll(x => x == item);
            }
        }
    }
}
