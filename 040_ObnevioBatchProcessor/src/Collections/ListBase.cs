using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Obnevio.Collections
{
    /// <summary>
    /// Base class of the model's lists: a <see cref="Collection{T}"/> whose changes subclasses can
    /// follow by overriding InsertItem, RemoveItem, SetItem and ClearItems.
    /// </summary>
    public class ListBase<T> : Collection<T>
    {
        public ListBase()
        {
        }

        public ListBase(IEnumerable<T> items)
        {
            foreach (T item in items)
                Add(item);
        }

        /// <summary>
        /// The list itself, whose changes subclasses make without the change notifications.
        /// </summary>
        protected IList<T> InnerList
        {
            get { return Items; }
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
                Add(item);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            OnItemInserted(index, item);
        }

        /// <summary>
        /// Called after an item is added or inserted.
        /// </summary>
        protected virtual void OnItemInserted(int index, T value)
        {
        }

        public T[] ToArray()
        {
            T[] array = new T[Count];
            CopyTo(array, 0);
            return array;
        }
    }
}
