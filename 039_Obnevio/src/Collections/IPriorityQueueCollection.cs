using System.Collections.Generic;

namespace Obnevio.Collections
{
    /// <summary>
    /// Represents a basic interface that can be treated as a priority queue.
    /// </summary>
    /// <typeparam name="T">The type of the priority values.</typeparam>
    /// <typeparam name="Y">An item value.</typeparam>
    public interface IPriorityQueueCollection<T, Y> : IList<PriorityQueueItem<T, Y>>
    {
        /// <summary>Gets whether the collection is empty.</summary>
        bool IsEmpty { get; }

        /// <summary>Inserts an item into the appropriate location based on priority.</summary>
        /// <param name="priority">The priority of the item.</param>
        /// <param name="data">The item to enqueue.</param>
        /// <returns>The index of the item.</returns>
        int Enqueue(T priority, Y data);

        /// <summary>Removes and returns the item with the highest priority.</summary>
        /// <returns></returns>
        Y Pop();

        /// <summary>Returns the highest priority item.</summary>
        /// <returns></returns>
        Y Peek();

        /// <summary>Returns whether an item with the given priority exists.</summary>
        /// <param name="priority">The priority of the item.</param>
        /// <returns></returns>
        bool Contains(T priority);

        /// <summary>Returns whether an item with the given value exists.</summary>
        /// <param name="obj">The value to search for.</param>
        /// <returns></returns>
        bool Contains(Y obj);
    }

    /// <summary>
    /// Specifies the order in which items of a priority queue are kept.
    /// </summary>
    public enum PriorityQueueOrder
    {
        /// <summary>
        /// Items with the highest priority come first.
        /// </summary>
        HighestToLowest = 0,
        /// <summary>
        /// Items with the lowest priority come first.
        /// </summary>
        LowestToHighest = 1
    }
}
