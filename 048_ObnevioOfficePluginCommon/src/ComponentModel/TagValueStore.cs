/*
 * Holds tag values as string pairs in a private Dictionary and exposes them both through
 * tag-oriented members and as a full IDictionary<string, string>. The public indexer sets the main
 * rule: reading a missing tag gives null, and writing null removes the tag. The explicit
 * dictionary indexer forwards to it, so both views behave alike there. The other explicit members
 * pass straight to the inner dictionary and keep its usual behaviour, such as Add throwing on a
 * duplicate key.
 */
using Obnevio.Metadata.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    public sealed class TagValueStore
        : ITagValueStore, IDictionary<string, string>
    {
        public int TagCount
        {
            get
            {
                return this.internalStore.Count;
            }
        }

        /// <summary>
        /// A live view of the inner keys, not a copy: changing the store while enumerating it
        /// throws InvalidOperationException.
        /// </summary>
        public Dictionary<string, string>.KeyCollection TagNames
        {
            get
            {
                return this.internalStore.Keys;
            }
        }

        /// <summary>
        /// Built with the default comparer, so tag names match case-sensitively even when the
        /// source dictionary given to the constructor used another comparer.
        /// </summary>
        private Dictionary<string, string> internalStore = new Dictionary<string, string>();

        public TagValueStore()
            : this(null)
        {
        }

        /// <summary>
        /// Copies the entries once, so later changes to the source are not seen; a null source
        /// gives an empty store.
        /// </summary>
        public TagValueStore(IDictionary<string, string> tagValues)
        {
            if (tagValues != null)
            {
                foreach(var tagValue in tagValues)
                {
                    this.internalStore.Add(tagValue.Key, tagValue.Value);
                }
            }
        }

        public bool ContainsTag(string tagName)
        {
            return this.internalStore.ContainsKey(tagName);
        }

        public string this[string tagName]
        {
            get
            {
                // Checks first so a missing tag returns null instead of throwing
                // KeyNotFoundException.
                if (this.ContainsTag(tagName))
                    return this.internalStore[tagName];
                else
                    return null;
            }
            set
            {
                // Null means remove, so the indexer never stores a null value: after store["a"] =
                // null, store["a"] returns null just as if it had never been set.
                if (value == null)
                    this.internalStore.Remove(tagName);
                else
                    this.internalStore[tagName] = value;
            }
        }

        /// <summary>
        /// Removing a tag that is not present does nothing.
        /// </summary>
        public void RemoveTag(string tagName)
        {
            this.internalStore.Remove(tagName);
        }

        public void Clear()
        {
            this.internalStore.Clear();
        }

        #region IDictionary<string, string> Members

        /// <summary>
        /// Unlike the indexer, this throws on a duplicate key and stores a null value as given.
        /// </summary>
        void IDictionary<string, string>.Add(string key, string value)
        {
            this.internalStore.Add(key, value);
        }

        bool IDictionary<string, string>.ContainsKey(string key)
        {
            return this.internalStore.ContainsKey(key);
        }

        ICollection<string> IDictionary<string, string>.Keys
        {
            get { return this.internalStore.Keys; }
        }

        bool IDictionary<string, string>.Remove(string key)
        {
            return this.internalStore.Remove(key);
        }

        bool IDictionary<string, string>.TryGetValue(string key, out string value)
        {
            return this.internalStore.TryGetValue(key, out value);
        }

        ICollection<string> IDictionary<string, string>.Values
        {
            get { return this.internalStore.Values; }
        }

        /// <summary>
        /// Routes through the public indexer, so dictionary callers also get null for a missing key
        /// and remove the entry by assigning null.
        /// </summary>
        string IDictionary<string, string>.this[string key]
        {
            get
            {
                return this[key];
            }
            set
            {
                this[key] = value;
            }
        }

        #endregion

        #region ICollection<KeyValuePair<string,string>> Members

        void ICollection<KeyValuePair<string, string>>.Add(KeyValuePair<string, string> item)
        {
            (this.internalStore as ICollection<KeyValuePair<string, string>>).Add(item);
        }

        void ICollection<KeyValuePair<string, string>>.Clear()
        {
            this.internalStore.Clear();
        }

        /// <summary>
        /// Matches on both key and value, so a pair with the right key but a different value is not
        /// found; Remove below behaves the same way.
        /// </summary>
        bool ICollection<KeyValuePair<string, string>>.Contains(KeyValuePair<string, string> item)
        {
            return (this.internalStore as ICollection<KeyValuePair<string, string>>).Contains(item);
        }

        void ICollection<KeyValuePair<string, string>>.CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
        {
            (this.internalStore as ICollection<KeyValuePair<string, string>>).CopyTo(array, arrayIndex);
        }

        int ICollection<KeyValuePair<string, string>>.Count
        {
            get { return this.internalStore.Count; }
        }

        bool ICollection<KeyValuePair<string, string>>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<KeyValuePair<string, string>>.Remove(KeyValuePair<string, string> item)
        {
            return (this.internalStore as ICollection<KeyValuePair<string, string>>).Remove(item);
        }

        #endregion

        #region IEnumerable<KeyValuePair<string,string>> Members

        IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator()
        {
            return (this.internalStore as IEnumerable<KeyValuePair<string, string>>).GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Yields the inner dictionary's entries as boxed KeyValuePair&lt;string, string&gt;
        /// values.
        /// </summary>
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.internalStore.GetEnumerator();
        }

        #endregion
    }
}
