using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;

namespace Obnevio.Collections
{
    // Summary:
    //     Thread safe dictionary class
    public class ThreadSafeDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// Every member waits without timeout, since -1 means infinite. Each finally checks that
        /// the lock is held before releasing, so a failed acquire never leads to releasing a lock
        /// this thread does not hold.
        /// </summary>
        public ThreadSafeDictionary()
        { }

        public delegate TValue DefaultValueCallback(TKey key);

        public ICollection<TKey> Keys
        {
            get
            {
                try
                {
                    readWriteLock.AcquireReaderLock(-1);
                    // Returns a read-only snapshot taken under the lock, so later changes are not
                    // reflected and enumerating it needs no lock.
                    List<TKey> listOfKeys = new List<TKey>(this.innerDictionary.Keys);
                    return listOfKeys.AsReadOnly();
                }
                finally
                {
                    if (this.readWriteLock.IsReaderLockHeld) this.readWriteLock.ReleaseReaderLock();
                }
            }
        }

        ICollection<TValue> IDictionary<TKey, TValue>.Values
        {
            get
            {
                try
                {
                    readWriteLock.AcquireReaderLock(-1);
                    List<TValue> listOfValues = new List<TValue>(this.innerDictionary.Values);
                    return listOfValues.AsReadOnly();
                }
                finally
                {
                    if (this.readWriteLock.IsReaderLockHeld) this.readWriteLock.ReleaseReaderLock();
                }
            }
        }

        public Int32 Count
        {
            get
            {
                try
                {
                    readWriteLock.AcquireReaderLock(-1);
                    return this.innerDictionary.Count;
                }
                finally
                {
                    if (this.readWriteLock.IsReaderLockHeld) this.readWriteLock.ReleaseReaderLock();
                }
            }
        }

        Boolean ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Gives subclasses the raw dictionary. Access through it takes none of this class's locks.
        /// </summary>
        protected IDictionary<TKey, TValue> InnerDictionary
        {
            get { return this.innerDictionary; }
        }


        private Dictionary<TKey, TValue> innerDictionary = new Dictionary<TKey, TValue>();
        private ReaderWriterLock readWriteLock = new ReaderWriterLock();
        // Summary:
        //     Gets or sets the value associated with the specified key
        //
        // Parameters:
        //   key:
        //     value to get
        public TValue this[TKey key]
        {
            get
            {
                try
                {
                    readWriteLock.AcquireReaderLock(-1);
                    // A missing key throws KeyNotFoundException. The finally block still releases
                    // the reader lock.
                    TValue value = innerDictionary[key];
                    return value;
                }
                finally
                {
                    if (this.readWriteLock.IsReaderLockHeld) this.readWriteLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    readWriteLock.AcquireWriterLock(-1);
                    this.innerDictionary[key] = value;
                }
                finally
                {
                    if (this.readWriteLock.IsWriterLockHeld) this.readWriteLock.ReleaseWriterLock();
                }
            }
        }

        // Summary:
        //     Gets the value associated with the specified key
        //
        // Parameters:
        //   key:
        //     key to get
        //
        //   defaultValue:
        //     this value is returned if key is not found
        public TValue GetValue(TKey key, TValue defaultValue)
        {
            try
            {
                readWriteLock.AcquireReaderLock(-1);
                if (!innerDictionary.ContainsKey(key))
                {
                    // UpgradeToWriterLock can let another writer run before this thread gets the
                    // writer lock, so the key is checked again before adding.
                    readWriteLock.UpgradeToWriterLock(-1);
                    if (!innerDictionary.ContainsKey(key))
                        innerDictionary.Add(key, defaultValue);
                }
                TValue value = innerDictionary[key];
                return value;
            }
            finally
            {
                if (readWriteLock.IsWriterLockHeld)
                    readWriteLock.ReleaseWriterLock();
                else if (readWriteLock.IsReaderLockHeld)
                    readWriteLock.ReleaseReaderLock();
            }
        }


        // Summary:
        //     Gets the value associated with the specified key
        public TValue GetValue(TKey key, ThreadSafeDictionary<TKey, TValue>.DefaultValueCallback callback)
        {
            try
            {
                readWriteLock.AcquireReaderLock(-1);
                if (!innerDictionary.ContainsKey(key))
                {
                    readWriteLock.UpgradeToWriterLock(-1);
                    if (!innerDictionary.ContainsKey(key))
                    {
                        // The callback runs under the writer lock, so all other readers and
                        // writers wait until it returns. It is called only when the key is still
                        // absent after the upgrade.
                        TValue value = callback(key);
                        innerDictionary.Add(key, value);
                    }
                }
                TValue innerValue = innerDictionary[key];
                return innerValue;

            }
            finally
            {
                if (readWriteLock.IsWriterLockHeld)
                    readWriteLock.ReleaseWriterLock();
                else if (readWriteLock.IsReaderLockHeld)
                    readWriteLock.ReleaseReaderLock();
            }
        }

        // Summary:
        //     Adds an item to the cache using the key and value provided
        //
        // Parameters:
        //   key:
        //     key of item to add
        //
        //   value:
        //     value to add at key
        public void Add(TKey key, TValue value)
        {
            try
            {
                readWriteLock.AcquireWriterLock(-1);
                // Uses indexer assignment, so an existing key is overwritten instead of throwing
                // as Dictionary.Add would.
                innerDictionary[key] = value;


            }
            finally
            {
                if (readWriteLock.IsWriterLockHeld) readWriteLock.ReleaseWriterLock();
            }
        }

        // Summary:
        //     Determines whether the System.Collections.Generic.IDictionary contains an element
        //     with the specified key.
        //
        // Parameters:
        //   key:
        //     The key to locate in the System.Collections.Generic.IDictionary.
        //
        // Returns:
        //     true if the System.Collections.Generic.IDictionary contains an element with
        //     the key; otherwise, false.
        public bool ContainsKey(TKey key)
        {
            try
            {
                readWriteLock.AcquireReaderLock(-1);
                return innerDictionary.ContainsKey(key);
            }
            finally
            {
                if (this.readWriteLock.IsReaderLockHeld) this.readWriteLock.ReleaseReaderLock();
            }
        }

        // Summary:
        //     Removes the element with the specified key from the System.Collections.Generic.IDictionary.
        //
        // Parameters:
        //   key:
        //     The key of the element to remove.
        //
        // Returns:
        //     true if the element is successfully removed; otherwise, false. This method
        //     also returns false if key was not found in the original System.Collections.Generic.IDictionary.
        public bool Remove(TKey key)
        {
            try
            {
                readWriteLock.AcquireReaderLock(-1);
                if (innerDictionary.ContainsKey(key))
                {
                    // The upgrade can let another thread remove the key first. Remove then simply
                    // returns false.
                    readWriteLock.UpgradeToWriterLock(-1);
                    return innerDictionary.Remove(key);
                }
                return false;
            }
            finally
            {
                if (this.readWriteLock.IsWriterLockHeld) this.readWriteLock.ReleaseWriterLock();
                // ReleaseLock releases this thread's reader lock however many times it was
                // acquired.
                if (this.readWriteLock.IsReaderLockHeld) readWriteLock.ReleaseLock();
            }
        }

        // Summary:
        //     Gets the value associated with the specified key.
        //
        // Parameters:
        //   key:
        //     The key of the value to get.
        //
        //   value:
        //     When this method returns, contains the value associated with the specified key,
        //     if the key is found; otherwise, the default value for the type of the value parameter.
        //     This parameter is passed uninitialized.
        //
        // Returns:
        //     true if the object that implements System.Collections.Generic.IDictionary contains
        //     an element with the specified key; otherwise, false.
        bool IDictionary<TKey, TValue>.TryGetValue(TKey key, out TValue value)
        {
            try
            {
                value = default(TValue);
                readWriteLock.AcquireReaderLock(-1);
                return innerDictionary.TryGetValue(key, out value);
            }
            finally
            {
                if (this.readWriteLock.IsReaderLockHeld) readWriteLock.ReleaseLock();
            }
        }

        // Summary:
        //     Adds the given item to the collection.
        //
        // Parameters:
        //   item:
        //      item to add to dictionary
        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        // Summary:
        //     Clears the dictionary
        public void Clear()
        {
            try
            {
                readWriteLock.AcquireWriterLock(-1);
                this.innerDictionary.Clear();
            }
            finally
            {
                if (this.readWriteLock.IsWriterLockHeld) this.readWriteLock.ReleaseWriterLock();
            }
        }

        // Summary:
        //     Determines if the element is contained in the dictionary
        //
        // Parameters:
        //   item:
        //     value to check if exists in dictionary
        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            // Only the key is checked. The pair's value is ignored.
            return ContainsKey(item.Key);
        }

        // Summary:
        //     Throws an exception. Cannot execute this method on this class.
        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, Int32 arrayIndex)
        {
            // Always throws. Copy from the generic enumerator's snapshot instead.
            throw ER.NewNotImplementedException();
        }

        // Summary:
        //     Removes the element with the specified key from the dictionary
        //
        // Parameters:
        //   item:
        //     item to remove from the dictionary
        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            try
            {
                readWriteLock.AcquireWriterLock(-1);
                return ((ICollection<KeyValuePair<TKey, TValue>>)innerDictionary).Remove(item);
            }
            finally
            {
                if (this.readWriteLock.IsWriterLockHeld) this.readWriteLock.ReleaseWriterLock();
            }
        }

        // Summary:
        //     Getss an enumerator object
        //
        // Returns:
        //     enumerator object
        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            try
            {
                readWriteLock.AcquireReaderLock(-1);
                // Enumerates a snapshot copied under the reader lock. Iteration then holds no lock
                // and is not broken by concurrent writes, but it does not see them.
                List<KeyValuePair<TKey, TValue>> listOfItems = new List<KeyValuePair<TKey, TValue>>(this.innerDictionary);
                return listOfItems.GetEnumerator();
            }
            finally
            {
                if (this.readWriteLock.IsReaderLockHeld) this.readWriteLock.ReleaseReaderLock();
            }
        }

        // Summary:
        //     throws exception. Cannot execute this method on this class
        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Always throws, so code that enumerates through the non-generic IEnumerable fails.
            // Use the generic enumerator.
            throw ER.NewNotImplementedException();
        }
    }
}
