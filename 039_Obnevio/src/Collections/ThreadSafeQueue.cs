using System.Collections.Generic;

namespace Obnevio.Collections
{
	/// <summary>
	/// Wrapper for the generic queue class that protects all operations with a lock object.
	/// </summary>
	public class ThreadSafeQueue<T> : Queue<T>
	{
		/// <summary>
		/// Used to synchronize threads.
		/// </summary>
		private object syncLock;

		/// <summary>
		/// Creates a new ThreadSafeQueue instance.
		/// </summary>
		public ThreadSafeQueue() : base ()
		{
			// Every constructor must create syncLock. A lock statement on a null object throws
			// ArgumentNullException.
			this.syncLock = new object();
		}

		/// <summary>
		/// Creates a new ThreadSafeQueue instance that is empty and has the specified initial capacity.
		/// </summary>
		/// <param name="capacity">The initial number of elements that the ThreadSafeQueue can contain.</param>
		public ThreadSafeQueue(int capacity) : base(capacity)
		{
			this.syncLock = new object();
		}

		/// <summary>
		/// Creates a new ThreadSafeQueue instance that contains elements copied from the specified collection and has sufficient capacity to accommodate the number of elements copied.
		/// </summary>
		/// <param name="collection">The collection whose elements are copied to the ThreadSafeQueue.</param>
		public ThreadSafeQueue(IEnumerable<T> collection) : base (collection)
		{
			this.syncLock = new object();
		}

		/// <summary>
		/// Gets a value indicating whether the ThreadSafeQueue contains no elements.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				lock (this.syncLock)
				{
					// this.Count takes syncLock again. Monitor locks are re-entrant on the same
					// thread, so nesting here is allowed.
					return this.Count == 0;
				}
			}
		}

		/// <summary>
		/// The number of elements actually contained in the ThreadSafeQueue.
		/// </summary>
		public new int Count
		{
			get
			{
				lock (this.syncLock)
				{
					return base.Count;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether access to the ThreadSafeQueue is synchronized (thread safe).
		/// </summary>
		/// <value><b>true</b> if access to the ThreadSafeQueue is synchronized (thread safe); otherwise, <b>false</b>.</value>
		public bool IsSynchronized
		{
			get { return true; }
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the ThreadSafeQueue.
		/// </summary>
		/// <value>An object that can be used to synchronize access to the ThreadSafeQueue.</value>
		public object SyncRoot
		{
			// SyncRoot is syncLock, the same object that the queue operations lock.
			get { return this.syncLock; }
		}

		/// <summary>
		/// Returns the object at the beginning of the ThreadSafeQueue without removing it.
		/// </summary>
		/// <returns>The object at the beginning of the ThreadSafeQueue.</returns>
		public new T Peek()
		{
			T peekItem = default(T);
			lock (this.syncLock)
			{
				// An empty queue gives default(T) instead of throwing, so a caller cannot tell it
				// from a stored default value.
				if (this.Count > 0)
				peekItem = base.Peek();
			}
			return peekItem;
		}

		/// <summary>
		/// Removes and returns the object at the beginning of the ThreadSafeQueue.
		/// </summary>
		/// <returns>The object that is removed from the beginning of the ThreadSafeQueue.</returns>
		public new T Dequeue()
		{
			T dequeueItem = default(T);
			lock (this.syncLock)
			{
				// On an empty queue Queue<T>.Dequeue throws InvalidOperationException. The lock
				// statement releases syncLock as the exception leaves.
				dequeueItem = base.Dequeue();
			}
			return dequeueItem;
		}

		/// <summary>
		/// Adds an object to the end of the ThreadSafeQueue.
		/// </summary>
		/// <param name="obj">The object to enqueue.</param>
		public new void Enqueue(T obj)
		{
			lock (this.syncLock)
			{
				base.Enqueue(obj);
			}
		}

		/// <summary>
		/// Removes all objects from the ThreadSafeQueue.
		/// </summary>
		public new void Clear()
		{
			lock (this.syncLock)
			{
				base.Clear();
			}
		}

		/// <summary>
		/// Copies the ThreadSafeQueue elements to a new array.
		/// </summary>
		/// <returns>A new array containing elements copied from the ThreadSafeQueue.</returns>
		public new T[] ToArray()
		{
			lock (this.syncLock)
			{
				return base.ToArray();
			}
		}

		/// <summary>
		/// Copies the ThreadSafeQueue elements to an existing one-dimensional Array, starting at the specified array index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from ThreadSafeQueue. The <see cref="Array"/> must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		/// <exception cref="ArgumentNullException"> array is a null reference (Nothing in Visual Basic). </exception>
		/// <exception cref="ArgumentOutOfRangeException"> index is negative. </exception>
		/// <exception cref="ArgumentException"> The number of elements in the source ThreadSafeQueue is greater than the available space from index to the end of the destination array.</exception>
		public new void CopyTo(T[] array, int index)
		{
			lock (this.syncLock)
			{
				// Holding the lock keeps the element count fixed while the copy runs, so the space
				// check and the copy agree.
				base.CopyTo(array, index);
			}
		}
	}
}
