using System.Collections;
using System.Collections.Generic;

namespace Obnevio.Collections
{
    /// <summary>
    /// Base class of keyed collections: subclasses keep their items in <see cref="InternalStore"/> and offer
    /// their own typed members; the collection enumerates the stored values.
    /// </summary>
    public class DictionaryBase<TKey, TValue> : IEnumerable<TValue>
    {
        readonly Dictionary<TKey, TValue> internalStore = new Dictionary<TKey, TValue>();

        protected Dictionary<TKey, TValue> InternalStore
        {
            get { return internalStore; }
        }

        public int Count
        {
            get { return internalStore.Count; }
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            return internalStore.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
