using System;
using System.Collections;
using System.Collections.Generic;

namespace Obnevio.Collections
{
    /// <summary>
    /// A double-ended queue that raises ContentsChanged whenever items are added or removed at
    /// either end or the queue is cleared. Squelch holds the notifications back until Unsquelch.
    /// </summary>
    public class NoisyDeque<T> : IEnumerable<T>
    {
        private readonly LinkedList<T> items = new LinkedList<T>();
        private int squelchCount;

        public event ContentsChangedEventHandler ContentsChanged;

        public int Count
        {
            get { return items.Count; }
        }

        public void AddFirst(T item)
        {
            items.AddFirst(item);
            OnContentsChanged(this, EventArgs.Empty);
        }

        public void AddLast(T item)
        {
            items.AddLast(item);
            OnContentsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Removes and returns the first item; throws InvalidOperationException when empty.
        /// </summary>
        public T RemoveFirst()
        {
            T item = PeekFirst();
            items.RemoveFirst();
            OnContentsChanged(this, EventArgs.Empty);
            return item;
        }

        /// <summary>
        /// Removes and returns the last item; throws InvalidOperationException when empty.
        /// </summary>
        public T RemoveLast()
        {
            T item = PeekLast();
            items.RemoveLast();
            OnContentsChanged(this, EventArgs.Empty);
            return item;
        }

        public T PeekFirst()
        {
            if (items.Count == 0)
            {
                throw new InvalidOperationException();
            }
            return items.First.Value;
        }

        public T PeekLast()
        {
            if (items.Count == 0)
            {
                throw new InvalidOperationException();
            }
            return items.Last.Value;
        }

        public void Clear()
        {
            items.Clear();
            OnContentsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Holds back ContentsChanged until the matching Unsquelch.
        /// </summary>
        public void Squelch()
        {
            squelchCount++;
        }

        /// <summary>
        /// Ends one Squelch; the last one raises ContentsChanged once.
        /// </summary>
        public void Unsquelch()
        {
            if (squelchCount > 0)
            {
                squelchCount--;
                OnContentsChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnContentsChanged(object sender, EventArgs e)
        {
            if (squelchCount == 0 && ContentsChanged != null)
            {
                ContentsChanged(sender, e);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public delegate void ContentsChangedEventHandler(object sender, EventArgs e);
    }
}
