using System.Collections.Generic;

namespace OfficeAddinMonitor
{
    /// <summary>
    /// The monitor's shared state, kept in memory for the life of the process: the files queued
    /// under an operation id and the status of each import under its token.
    /// </summary>
    public static class DataStore
    {
        private static readonly Dictionary<string, object> objects = new Dictionary<string, object>();

        /// <summary>
        /// Null when nothing is stored under the key.
        /// </summary>
        public static object GetObject(string key)
        {
            lock (objects)
            {
                return key != null && objects.TryGetValue(key, out var value) ? value : null;
            }
        }

        public static void SetObject(string key, object value)
        {
            lock (objects)
            {
                objects[key] = value;
            }
        }
    }
}
