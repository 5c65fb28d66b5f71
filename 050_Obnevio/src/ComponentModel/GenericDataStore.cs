/*
 * A named in-memory store that maps string ids to objects in a Dictionary. Lookups differ on a
 * missing id: the indexer getter and GetData<T> throw KeyNotFoundException, GetData(string)
 * returns null, and both TryGetData forms return false. PerformUserRefresh and Dispose both empty
 * the store, and the store can still be used afterwards.
 */
using System;
using System.Collections.Generic;


namespace Obnevio.ComponentModel
{
    public class GenericDataStore : IDataStore, IDisposable
    {
        #region Constructor

        public GenericDataStore()
        {
            // Without a given name, each store gets a new Guid string, so unnamed stores always
            // have distinct names.
            name = Guid.NewGuid().ToString();
        }

        public GenericDataStore(string name)
        {
            this.name = name;
        }

        #endregion Constructor

        #region Members 

        string name;
        Dictionary<string, object> internalDataStore = new Dictionary<string, object>();

        #endregion Members

        #region IDataStore Members

        public virtual string Name
        {
            get { return name; }
        }

        public void PerformUserRefresh()
        {
            internalDataStore.Clear();
        }

        #endregion IDataStore Members

        #region Member Data

        /// <summary>
        /// The getter throws KeyNotFoundException for an id that was never stored. The setter adds
        /// a new entry or replaces an existing one.
        /// </summary>
        public object this[string dataId]
        {
            get { return internalDataStore[dataId]; }
            set { internalDataStore[dataId] = value; }
        }

        public object GetData(string dataId)
        {
            // A name that was never stored gives null, as IDataStore promises.
            object value;
            internalDataStore.TryGetValue(dataId, out value);
            return value;
        }

        public void SetData(string dataId, object value)
        {
            internalDataStore[dataId] = value;
        }

        /// <summary>
        /// Throws KeyNotFoundException when the id is missing and InvalidCastException when the
        /// stored value is not a T. It also throws NullReferenceException when a stored null is
        /// unboxed into a non-nullable value type.
        /// </summary>
        public T GetData<T>(string dataId)
        {
            return (T)internalDataStore[dataId];
        }

        public bool ContainsData(string dataId)
        {
            return internalDataStore.ContainsKey(dataId);
        }

        /// <summary>
        /// A null id gives false instead of the ArgumentNullException that Dictionary would throw.
        /// </summary>
        public bool TryGetData(string dataId, out object value)
        {
            if (dataId == null)
            {
                value = null;
                return false;
            }

            return internalDataStore.TryGetValue(dataId, out value);
        }

        /// <summary>
        /// Never throws on a type mismatch. For example, a stored int 5 read with T as long fails
        /// the is check, so the method returns false and value is 0.
        /// </summary>
        public bool TryGetData<T>(string dataId, out T value)
        {
            bool returnValue = false;
            value = default(T);
            if (dataId == null)
                return returnValue;

            object objectValue = null;
            if (internalDataStore.TryGetValue(dataId, out objectValue))
            {
                // A stored null counts as found only when T can hold null.
                if (objectValue is T || (objectValue == null && default(T) == null))
                {
                    value = (T) objectValue;
                    returnValue = true;
                }          
            }
            return returnValue;
        }

        #endregion Member Data

        #region IDisposable Members

        public void Dispose()
        {
            internalDataStore.Clear();
        }

        #endregion
    }
}
