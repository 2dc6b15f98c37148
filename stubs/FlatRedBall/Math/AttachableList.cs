// Stand-in for the FlatRedBall engine: AttachableList<T>, a list of positioned objects that
// knows its members (each member knows the lists it belongs to).
using System.Collections;
using System.Collections.Generic;

namespace FlatRedBall.Math
{
    public class AttachableList<T> : IList<T>, IAttachableListMembership where T : PositionedObject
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

        public bool IsReadOnly { get { return false; } }

        public T this[int index]
        {
            get { return mItems[index]; }
            set
            {
                T old = mItems[index];
                mItems[index] = value;
                if (old != null && !mItems.Contains(old))
                {
                    old.ListsBelongingTo.Remove(this);
                }
                Register(value);
            }
        }

        public void Add(T attachable)
        {
            mItems.Add(attachable);
            Register(attachable);
        }

        public void Insert(int index, T attachable)
        {
            mItems.Insert(index, attachable);
            Register(attachable);
        }

        public bool Remove(T attachable)
        {
            bool removed = mItems.Remove(attachable);
            if (removed && attachable != null && !mItems.Contains(attachable))
            {
                attachable.ListsBelongingTo.Remove(this);
            }
            return removed;
        }

        public void RemoveAt(int index)
        {
            Remove(mItems[index]);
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

        public bool Contains(T attachable)
        {
            return mItems.Contains(attachable);
        }

        public int IndexOf(T attachable)
        {
            return mItems.IndexOf(attachable);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            mItems.CopyTo(array, arrayIndex);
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
                while (mItems.Remove(item))
                {
                }
            }
        }

        void Register(T attachable)
        {
            if (attachable != null && !attachable.ListsBelongingTo.Contains(this))
            {
                attachable.ListsBelongingTo.Add(this);
            }
        }
    }
}
