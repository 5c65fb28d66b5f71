/*
 * Holds up to a fixed number of values sorted by key, with each key owning a FIFO queue. Enqueue
 * adds a value and then trims through Dequeue, which removes from the key FirstKey picks: the
 * smallest key when ascending, the largest otherwise. Values enumerates from that same end, so it
 * yields items in removal order.
 */
namespace Obnevio.DistributedComputingCluster.Common.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class OrderedWindowedQueue<TKey, TValue>
    {
        private int capacity;
        private bool ascending;
        /// <summary>
        /// No key is left with an empty queue, because Dequeue removes a key once its queue drains;
        /// this lets FirstKey always find a value to take.
        /// </summary>
        private SortedDictionary<TKey, Queue<TValue>> sortedValues = new SortedDictionary<TKey, Queue<TValue>>();

        public OrderedWindowedQueue(int capacity, bool ascending = true)
        {
            this.capacity = capacity;
            this.ascending = ascending;
        }

        /// <summary>
        /// Total of queued values across all keys; only Enqueue and Dequeue change it.
        /// </summary>
        public int Count { get; private set; }

        public IEnumerable<TValue> Values
        {
            get
            {
                var keysByOrder = this.ascending ? 
                      this.sortedValues.Keys 
                    : this.sortedValues.Keys.Reverse();

                foreach (var key in keysByOrder)
                {
                    foreach (var value in this.sortedValues[key])
                    {
                        yield return value;
                    }
                }
            }
        }

        private TKey FirstKey
        {
            get
            {
                return this.ascending ?
                    this.sortedValues.Keys.First()
                  : this.sortedValues.Keys.Last();
            }
        }

        public void Enqueue(TKey key, TValue value)
        {
            if (!this.sortedValues.ContainsKey(key))
            {
                this.sortedValues[key] = new Queue<TValue>();
            }
            this.sortedValues[key].Enqueue(value);
            this.Count++;

            // Example with capacity 2, ascending: after (5,a) and (3,b), adding (7,c) makes Count
            // 3, so Dequeue drops b from key 3, leaving a then c. With capacity 0 every value is
            // dropped at once.
            while (this.Count > this.capacity)
            {
                this.Dequeue();
            }
        }

        public TValue Dequeue()
        {
            if (this.Count <= 0)
            {
                throw new InvalidOperationException("The queue is empty.");
            }

            var firstKey = FirstKey;

            var firstOut = this.sortedValues[firstKey].Dequeue();
            this.Count--;

            if (this.sortedValues[firstKey].Count <= 0)
            {
                this.sortedValues.Remove(firstKey);
            }

            return firstOut;
        }
    }
}
