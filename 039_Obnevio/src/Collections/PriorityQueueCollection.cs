using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
namespace Obnevio.Collections
{
    // Summary:
    //     PriorityQueueCollection is a collection of objects that will always output
    //     based on a priority order regardless of input order. Its order can be
    //     customized from lowest to highest or highest to lowest. 
    public class PriorityQueueCollection<T, Y> : IPriorityQueueCollection<T, Y>, IList<PriorityQueueItem<T, Y>>, ICollection<PriorityQueueItem<T, Y>>, IEnumerable<PriorityQueueItem<T, Y>>, IEnumerable, System.ICloneable where T : System.IComparable
    {
        /// <summary>
        /// Kept sorted in the current PriorityOrder, so index 0 is always the next item Pop or Peek
        /// returns. Only InnerInsert places items. Removal at any index never reorders the rest, so
        /// removals keep the list sorted.
        /// </summary>
        private List<PriorityQueueItem<T, Y>> innerList;
        /// <summary>
        /// Changing PriorityOrder only assigns this field. Items already in the list keep their
        /// positions, and only later inserts follow the new order.
        /// </summary>
        private PriorityQueueOrder order = PriorityQueueOrder.LowestToHighest;

        // Summary:
        //     Constructor for the PriorityQueueCollection class to instatiate the collection
        //     in order for the user to add Priority Queue objects to the collection.
        public PriorityQueueCollection()
        {
            innerList = new System.Collections.Generic.List<PriorityQueueItem<T, Y>>();
        }

        // Summary:
        //     Overriden Constructor to set capacity size you want for the collection.
        //
        // Parameters:
        //   capacity:
        //     The capacity the collection intially reserves for items.
        public PriorityQueueCollection(int capacity)
            : this()
        {
            // List.Capacity throws ArgumentOutOfRangeException for a negative value, since the
            // list is still empty here.
            innerList.Capacity = capacity;
        }

        // Summary:
        //     Indicates if current collection has items or is empty.
        //
        // Returns:
        //     Returns a boolean value where True indicates collection is empty and False
        //     indicates collection items are available.
        public bool IsEmpty
        {
            get
            {
                return innerList.Count == 0;
            }
        }


        /// <summary>
        /// Gets the number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"></see>.
        /// </summary>
        /// <returns>The number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"></see>.</returns>
        public int Count
        {
            get
            {
                return innerList.Count;
            }
        }



        /// <summary>
        /// Gets a value indicating whether the <see cref="T:System.Collections.Generic.ICollection`1"></see> is read-only.
        /// </summary>
        /// <returns>True if the <see cref="T:System.Collections.Generic.ICollection`1"></see> is read-only; otherwise, false.</returns>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }


        // Summary:
        //     Gets or sets the total numbers of elements the internal data structure can
        //     hold without resizing.
        //
        // Returns:
        //     Returns the number of elements that the collection can contain before resizing
        //     is required.
        public int Capacity
        {
            get
            {
                return this.innerList.Capacity;
            }
            set
            {
                this.innerList.Capacity = value;
            }
        }

        //
        // Summary:
        //     Indicates whether priority queue is set from Lowest to Highest priority or
        //     Highest to Lowest priority. By default priority queue is set to LowestToHighest
        //     which is the lowest value gets the highest priority.
        //
        public PriorityQueueOrder PriorityOrder
        {
            get { return order; }
            set { order = value; }
        }

        // Summary:
        //     Returns the item found at the index requested.
        //
        // Parameters:
        //   index:
        //     The indexed location of an item in the collection.
        //
        // Returns:
        //     Returns the PriorityQueueItem at index location requested.
        public PriorityQueueItem<T, Y> this[int index]
        {
            get
            {
                return innerList[index];
            }
            [EditorBrowsable(EditorBrowsableState.Never)]
            set
            {
                // Assigning at an index could put an item out of priority order, so the setter
                // always throws.
                throw ER.NewNotSupportedException();
            }
        }

        // Summary:
        //     Adds a element based on priority order.
        //
        // Parameters:
        //   priority:
        //     Priority of the item to be added.
        //
        //   item:
        //     Item to be added that will be sorted based on priority order.
        //
        // Returns:
        //     Index of where the PriorityQueueItem was placed in the collection.
        public int Enqueue(T priority, Y data)
        {
            // Equal priorities keep arrival order, so the returned index is after any items with
            // the same priority.
            PriorityQueueItem<T, Y> item = new PriorityQueueItem<T, Y>(priority, data);
            return this.InnerInsert(item);
        }

        // Summary:
        //     Removes and returns the highest priority item.
        //
        // Returns:
        //     Returns the item added to the queue with highest priority.
        public Y Pop()
        {
            // On an empty queue this returns default(Y), for example null. That cannot be told
            // apart from a stored default item, so check IsEmpty first when that matters.
            if (!IsEmpty)
            {
                Y item = innerList[0].Item;
                // RemoveAt(0) shifts every remaining item down one slot, so each Pop costs time in
                // proportion to Count.
                innerList.RemoveAt(0);
                return item;
            }
            return default(Y);
        }

        // Summary:
        //     Returns the highest priority item currently added in the collection.
        //
        // Returns:
        //     Returns the higher priority item.
        public Y Peek()
        {
            if (!IsEmpty)
            {
                return innerList[0].Item;
            }
            return default(Y);
        }

        // Summary:
        //     Checks if the collection contains the priority requested.
        //
        // Parameters:
        //   priority:
        //     Priority being requested for in the collection.
        //
        // Returns:
        //     Returns whether the item with the priority exists or not.
        public bool Contains(T priority)
        {
            for (int i = 0; i < this.innerList.Count; i++)
            {
                // Items whose priority is null are skipped, so a null priority never matches here.
                if (this.innerList[i].Priority != null)
                {
                    // Matching uses CompareTo returning 0, not Equals, so priorities that compare
                    // equal but differ otherwise still count as found.
                    if (this.innerList[i].Priority.CompareTo(priority) == 0)
                        return true;
                }
            }

            return false;

        }

        //
        // Summary:
        //     Checks if the collection contains specified object.
        //
        // Parameters:
        //   obj:
        //     Object being requested for in the collection.
        //
        // Returns:
        //     Returns whether the item exists in the collection or not.
        public bool Contains(Y obj)
        {
            for (int i = 0; i < this.innerList.Count; i++)
            {
                // Items that are null are skipped, so Contains(null) returns false even when a
                // null item was enqueued.
                if (this.innerList[i].Item != null)
                {
                    if (this.innerList[i].Item.Equals(obj))
                        return true;
                }
            }

            return false;

        }

        //
        // Summary:
        //     Gets the index of the specified PriorityQueueItem
        //
        // Parameters:
        //   item:
        //     The specified PriorityQueueItem that we want to find if it exists in the collection and
        //     its index value.
        //
        // Returns:
        //     The index (0-based) of the specified PriorityQueueItem, or -1 if the item
        //     is not found.
        public int IndexOf(PriorityQueueItem<T, Y> item)
        {
            // PriorityQueueItem does not override Equals, so IndexOf, Contains and Remove match
            // only the same item instance, not an equal priority and data pair.
            return innerList.IndexOf(item);
        }

        //
        // Summary:
        //     This function has no effect in the Priority Queue Collection and will throw an exception.
        //
        // Parameters:
        //   index:
        //     The zero-based index at which item should be inserted.
        //
        //   item:
        //     The object to insert into the IList<T>.
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Insert(int index, PriorityQueueItem<T, Y> item)
        {
            // Inserting at a caller-chosen index could break the sorted order, so this always
            // throws. Use Add or Enqueue.
            throw ER.NewNotSupportedException();
        }

        // Summary:
        //     Removes a PriorityQueueItem from the collection at the specified index.
        //
        // Parameters:
        //   index:
        //     The zero-based index of the item to remove.
        public void RemoveAt(int index)
        {
            this.innerList.RemoveAt(index);
        }

        // Summary:
        //     Adds a Priority Queue Item to the collection.
        //
        // Parameters:
        //   item:
        //     The Priority Queue Item to add to the collection.
        public void Add(PriorityQueueItem<T, Y> item)
        {
            this.InnerInsert(item);
        }

        //
        // Summary:
        //     Convenient function that allows users to add priority queue item to the collection.
        //
        // Parameters:
        //   priority:
        //     Priority of the item being added to the collection.
        //
        //   value:
        //     Item being added to the collection.
        public void Add(T priority, Y value)
        {
            PriorityQueueItem<T, Y> pri = new PriorityQueueItem<T, Y>(priority, value);
            this.InnerInsert(pri);
        }

        // Summary:
        //     Removes all items from the collection.
        public void Clear()
        {
            this.innerList.Clear();
        }


        // Summary:
        //     Checks if the specified Priority Queue Item exists in the collection.
        //
        // Parameters:
        //   item:
        //     A specific priority queue item that will be checked if it exists already in
        //     the collection.
        //
        // Returns:
        //     Returns whether the specified priority queue item already exists in the collection.
        public bool Contains(PriorityQueueItem<T, Y> item)
        {
            return innerList.Contains(item);
        }

        // Summary:
        //     Not supported; throws an exception. Copies the elements of the System.Collections.Generic.ICollection`1
        //     to an System.Array, starting at a particular System.Array index.
        //
        // Parameters:
        //   array:
        //     The one-dimensional System.Array that is the destination of the elements copied
        //     from ICollection<T>. The array must have zero-based indexing.
        //
        //   arrayIndex:
        //     The zero-based index in array at which copying begins.
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CopyTo(PriorityQueueItem<T, Y>[] array, int arrayIndex)
        {
            // Always throws, including for an empty queue. Enumerate with GetEnumerator instead.
            throw ER.NewNotSupportedException();
        }

        // Summary:
        //     Removes the specified priority queue item from the collection.
        //
        // Parameters:
        //   item:
        //     An existing priority queue item already in the collection that we want to remove from
        //     the collection.
        //
        // Returns:
        //     Returns True if the specified priority queue item was removed from the collection. Returns
        //     False if the specified priority queue item was not found in the collection. 
        public bool Remove(PriorityQueueItem<T, Y> item)
        {
            return innerList.Remove(item);

        }

        // Summary:
        //     Used to iterate over the collection.
        //
        // Returns:
        //     Returns an enumerator interface that allows users to iterate over the collection
        //     using the foreach operator.
        public IEnumerator<PriorityQueueItem<T, Y>> GetEnumerator()
        {
            return this.innerList.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.innerList.GetEnumerator();
        }

        //
        // Summary:
        //     Return a copy of a priority queue for cloning operations.
        //
        // Returns:
        //     Returns a cloned copy of the current Priority Queue.
        public object Clone()
        {
            PriorityQueueCollection<T, Y> queue = new PriorityQueueCollection<T, Y>();
            queue.order = this.order;
            // The clone gets its own list but shares the same PriorityQueueItem instances. Setting
            // Priority or Item through one queue is visible in the other. Capacity is not carried
            // over.
            queue.innerList.AddRange(this.innerList);
            return queue;
        }

        // Summary:
        //     Gets the item with the highest priority without removing the item from the queue.
        //
        // Returns:
        //     Returns the priority of the highest priority item in queue.
        protected T PeekPriority()
        {
            if (!this.IsEmpty)
            {
                return this.innerList[0].Priority;
            }
            // An empty queue yields default(T), for example 0 for int, which can equal a real
            // stored priority.
            return default(T);
        }

        /// <summary>
        /// Linear scan that inserts before the first existing item that must come strictly after
        /// the new one. Ties therefore go last among equals. Example, LowestToHighest, stored
        /// [1,3,3,5], new 3: it compares 1, then 3 (0), then 3 (0), then 5 (&gt;0), and inserts at
        /// index 3. Returns that index.
        /// </summary>
        private int InnerInsert(PriorityQueueItem<T, Y> newItem)
        {
            for (int i = 0; i < this.innerList.Count; i++)
            {


                if (this.order == PriorityQueueOrder.LowestToHighest)
                {
                    // CompareTo is called on the stored priority. A stored null priority of a
                    // reference type therefore throws here on any later insert. The first item
                    // into an empty list is never compared.
                    int result = this.innerList[i].Priority.CompareTo(newItem.Priority);
                    if (result > 0)
                    {
                        this.innerList.Insert(i, newItem);
                        return i;
                    }
                }
                else
                {
                    int result = this.innerList[i].Priority.CompareTo(newItem.Priority);
                    // HighestToLowest: the new item goes before the first stored item with a lower
                    // priority, and equal priorities again keep arrival order.
                    if (result < 0)
                    {
                        this.innerList.Insert(i, newItem);
                        return i;
                    }
                }


            }
            // Reached for an empty list, or when no stored item comes after the new one. The item
            // is appended and its index is Count - 1.
            this.innerList.Add(newItem);
            return this.innerList.Count - 1;
        }



    }
}
