using System;
using System.Collections.Generic;

namespace Obnevio
{
    /// <summary>
    /// Small helpers on dictionaries and string lists.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds or replaces every entry of the other dictionary.
        /// </summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> entries)
        {
            foreach (KeyValuePair<TKey, TValue> entry in entries)
            {
                dictionary[entry.Key] = entry.Value;
            }
        }

        /// <summary>
        /// The value of the key, or the default value when the key is missing.
        /// </summary>
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Whether the list holds the text, compared the given way.
        /// </summary>
        public static bool Contains(this IEnumerable<string> values, string value, StringComparison comparison)
        {
            foreach (string item in values)
            {
                if (string.Equals(item, value, comparison))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
