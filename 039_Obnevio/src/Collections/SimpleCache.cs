using Obnevio.Threading;
using System;
using System.Collections.Generic;

namespace Obnevio.Collections
{
    // Summary:
    //     Implements a cache of key/value pairs. 
    public class SimpleCache<TKey, TValue>
    {
        private string name;
        private System.Collections.Generic.Dictionary<TKey, TValue> innerCache;
        private System.Func<TKey, System.Object[], TValue> defaultCallback;
        /// <summary>
        /// Stays null when threadSafe is false. Every method passes it unchanged to ReadLock and
        /// WriteLock.
        /// </summary>
        private System.Threading.ReaderWriterLockSlim myLock;

        // Summary:
        //     Creates a new instance of the cache.
        //
        // Parameters:
        //   name:
        //     The name of the cache used for debugging purposes.
        public SimpleCache(string name) : this(name, true, null, null)
        { }

        // Summary:
        //     Creates a new instance of the cahce.
        //
        // Parameters:
        //   name:
        //     The name of the cache used for debugging.
        //
        //   threadSafe:
        //     If we should be using locks when adding/removing items from the cache.
        public SimpleCache(string name, bool threadSafe) : this(name, threadSafe, null, null)
        { }

        // Summary:
        //     Creates a new simple cache with a name, thread safety flag, default value callback,
        //     and key comparison object.
        //
        // Parameters:
        //   name:
        //     The name of the cache used for debugging raesons.
        //
        //   threadSafe:
        //     If we use locks to ensure tha thte cache is thread-safe.
        //
        //   valueProviderCallback:
        //     A function that returns a value for a given key, with the specified userData.
        //
        //   keyComparer:
        //     THe key comparer implementation to use for this cache.
        public SimpleCache(string name, bool threadSafe, Func<TKey, object[], TValue> valueProviderCallback, System.Collections.Generic.IEqualityComparer<TKey> keyComparer)
        {
            this.name = name;
            if (keyComparer == null)
            {
                this.innerCache = new System.Collections.Generic.Dictionary<TKey, TValue>();
            }
            else
            {
                this.innerCache = new System.Collections.Generic.Dictionary<TKey, TValue>(keyComparer);
            }
            if (threadSafe)
            {
                this.myLock = new System.Threading.ReaderWriterLockSlim();
            }
            this.defaultCallback = valueProviderCallback;

        }

        // Summary:
        //     Retrieves the value at a given key, with a default provided if the value does
        //     not exist in the cache.
        //
        // Parameters:
        //   key:
        //     The key value used to retrieve the cached value.
        //
        //   defaultValue:
        //     The default value to return if the value does not exist in the cached values.
        //
        // Returns:
        //     The value if retrievable, or the default value.
        public TValue GetValueOrDefault(TKey key, TValue defaultValue)
        {
            TValue result;
            // A miss returns defaultValue without storing it, unlike GetValue.
            using (ReadLock l = new ReadLock(this.myLock))
            {
                if (innerCache.TryGetValue(key, out result))
                {
                    return result;
                }
            }
            return defaultValue;
            

        }
        // Summary:
        //     Gets a value out of the repository.
        //
        // Parameters:
        //   key:
        //     The key used to retrieve the value.
        //
        //   userData:
        //     Data to pass to the delegate that looks up the default value if it's not found.
        //     May be null.
        //
        // Returns:
        //     The value, or the default value if the value wasn't found.
        public TValue GetValue(TKey key, params Object[] userData)
        {
            TValue item;
            // The read lock is released before the value provider runs, so the provider never runs
            // under the cache lock. Two threads missing the same key may both compute a value.
            using (new ReadLock(this.myLock))
            {
                if (this.innerCache.TryGetValue(key, out item))
                {
                    return item;
                }

                // if we get here, no item was found - EXIT the read lock and go get a
                // default value
            }

            TValue value;
            if (this.defaultCallback != null)
            {
                // userData is an empty array when the caller passes no extra arguments, and null
                // only when null is passed explicitly.
                value = this.defaultCallback(key, userData);
            }
            else
            {
                value = this.GetDefaultValue(key, userData);
            }

            // Now we need to update the state.
            using (new WriteLock(this.myLock))
            {
                // Checked again under the write lock. If another thread stored the key first, its
                // value wins and the freshly computed one is discarded. All callers therefore get
                // the same stored value.
                if (!this.innerCache.TryGetValue(key, out item))
                {
                    item = value;
                    // A default(TValue) result is stored as well, so later lookups of that key hit
                    // the cache instead of recomputing.
                    this.innerCache[key] = item;
                }
            }

            return item;
        }

        // Summary:
        //     Removes an item from the cache. 
        //
        // Parameters:
        //   key:
        //     The key to remove from the cache
        //
        // Returns:
        //     True if the key was successfully removed.
        public Boolean RemoveValue(TKey key)
        {
            bool containsKey = false;
            // A cheap read-locked check avoids taking the write lock for absent keys. Remove still
            // returns false if another thread removed the key in between.
            using (new ReadLock(this.myLock))
            {
                containsKey = this.innerCache.ContainsKey(key);
            }
            if (containsKey)
            {
                bool success;
                using (new WriteLock(this.myLock))
                {
                    success = this.innerCache.Remove(key);
                }
                return success;
            }
            else
            {
                return false;
            }
        }

        // Summary:
        //     Clears out the entire cache. Any consumers using the cache after this would
        //     have to repopulate the entire cache from scratch.
        public void Clear()
        {
            using (new WriteLock(this.myLock))
            {
                innerCache.Clear();
                // The replacement keeps the cache's comparer. A reference obtained earlier from
                // GetInnerCacheUnsafe now points at the cleared old dictionary.
                innerCache = new System.Collections.Generic.Dictionary<TKey, TValue>(innerCache.Comparer);
            }

        }

        // Summary:
        //     When this method is called, all items are removed from the cache, and then
        //     a new internal cache is created, in case any further actions should be performed
        //     on the returned cache. This method is useful in thread-unsafe caches to create
        //     a copy of the cache for enumeration purposes.
        //
        // Returns:
        //     A cache of the values that were removed.
        public System.Collections.Generic.IDictionary<TKey, TValue> Detach()
        {
            using (new WriteLock(this.myLock))
            {
                System.Collections.Generic.Dictionary<TKey, TValue> previousCache = this.innerCache;
                // The comparer is kept for the new inner dictionary. The returned one is no longer
                // referenced by the cache, so the caller may read or change it without the lock.
                this.innerCache = new System.Collections.Generic.Dictionary<TKey, TValue>(previousCache.Comparer);
                
                return previousCache;
                
            }

        }
		
		// Summary:
        //     When this method is called, a copy of the cache is returned so that the user
        //     of t the method can iterate over the values in the cache without a lock.
        //
        // Returns:
        //     A cache of the values that were duplicated.
        public System.Collections.Generic.IDictionary<TKey, TValue> Copy()
        {
            using (new ReadLock(this.myLock))
            {
                // A shallow copy. It uses the default key comparer, not a custom one given to the
                // cache, so lookups in the copy can match keys differently.
                var copy = new System.Collections.Generic.Dictionary<TKey, TValue>(this.innerCache);

                return copy;
            }
        }

        // Summary:
        //     Attempts to retrieve a value from the cache without attempting to
        //     get the default value.
        //
        // Parameters:
        //   key:
        //     The key to lookup in the cache.
        //
        //   value:
        //     The value of the key if it is found in the cache.
        //
        // Returns:
        //     True it is found and false otherwise.
        public Boolean TryGetValue(TKey key, out TValue value)
        {
            using (new ReadLock(this.myLock))
            {
                return this.innerCache.TryGetValue(key, out value);
            }
        }

        // Summary:
        //     Unconditionally overwrites the value at the given key. Use this method to
        //     pre-populate the cache before consumers are pulling using the GetValue method.
        //
        // Parameters:
        //   key:
        //     The key to set.
        //
        //   value:
        //     The value to place in the cache at the given key.
        public void SetValue(TKey key, TValue value)
        {
            using (new WriteLock(this.myLock))
            {
                this.innerCache[key] = value;
            }
        }

        /// <summary>
        /// Returns whatever value ends up stored for the key. If another thread stored first
        /// between the two locks, the re-check under the write lock returns that value and the
        /// argument is dropped.
        /// </summary>
        public TValue SetValueIfNotExists(TKey key, TValue value)
        {
            using (new ReadLock(this.myLock))
            {
                TValue existingValue;
                if (this.innerCache.TryGetValue(key, out existingValue))
                {
                    return existingValue;
                }
            }

            using (new WriteLock(this.myLock))
            {
                TValue existingValue;
                if (this.innerCache.TryGetValue(key, out existingValue))
                {
                    return existingValue;
                }
                this.innerCache[key] = value;
                return value;
            }
        }

        // Summary:
        //     Opens the cache object for manipulation by obtaining a write lock on the entire cache.
        //
        // Returns:
        //     An object that can be disposed of to close the lock.
        public Obnevio.Threading.WriteLock OpenForWriting()
        {
            // Holds the write lock until the returned object is disposed. Dispose it on every
            // path, or all other cache access blocks.
            return new Obnevio.Threading.WriteLock(this.myLock);
        }

        // Summary:
        //     Gets the unsafe, raw data values inside the cache. This data should only be
        //     used for read purposes. 
        //
        // Returns:
        //     The raw internal cache. Care should be taken when mutating or reading this
        //     cache's values.
        public System.Collections.Generic.IDictionary<TKey, TValue> GetInnerCacheUnsafe()
        {
            // Returns the current dictionary without any lock. Clear and Detach replace it, after
            // which this reference no longer reflects the cache.
            return this.innerCache;
        }

        // Summary:
        //     This method is called if the calling consumer did not specify a default value
        //     callback and if the value is not found in the cache. This method returns the
        //     default value for that type.
        //
        // Parameters:
        //   key:
        //     The key that will be stored in the cache.
        //
        //   userData:
        //     The user data to construct the derived object with.
        //
        // Returns:
        //     The default value of the generic type T.
        protected virtual TValue GetDefaultValue(TKey key, System.Object[] userData)
        {
            // Used only when no value provider was given. Whatever it returns is stored in the
            // cache by GetValue.
            return default(TValue);
        }
    }
}
