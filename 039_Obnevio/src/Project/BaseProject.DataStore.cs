using System;
using System.Collections.Generic;
using Obnevio.ComponentModel;

namespace Obnevio.Project
{
    /// <summary>The named data stores the application's parts keep their cached data in, by store name.</summary>
    public static partial class BaseProject
    {
        private static readonly Dictionary<string, IDataStore> dataStores = new Dictionary<string, IDataStore>();

        /// <summary>
        /// Raised when the cached project data is to be loaded anew.
        /// </summary>
        public static event EventHandler ProjectDataCacheReset;

        /// <summary>
        /// Tells the holders of cached project data that it is out of date.
        /// </summary>
        public static void ResetProjectDataCache()
        {
            EventHandler handler = ProjectDataCacheReset;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }


        public static bool HasDataStore(string name)
        {
            lock (dataStores)
            {
                return dataStores.ContainsKey(name);
            }
        }

        /// <summary>
        /// Keeps the store under its name; a store of the same name is replaced.
        /// </summary>
        public static void SetDataStore(IDataStore store)
        {
            lock (dataStores)
            {
                dataStores[store.Name] = store;
            }
        }

        /// <summary>
        /// The store of that name, or null.
        /// </summary>
        public static IDataStore GetDataStore(string name)
        {
            IDataStore store;
            lock (dataStores)
            {
                dataStores.TryGetValue(name, out store);
            }
            return store;
        }
    }
}
