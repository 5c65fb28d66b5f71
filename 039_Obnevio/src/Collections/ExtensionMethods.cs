using System;
using System.Collections.Generic;

namespace Obnevio.Collections
{
    /// <summary>
    /// Checks on collections.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Whether the sequence is null or holds nothing (a collection by its count).
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> items)
        {
            if (items == null)
            {
                return true;
            }
            ICollection<T> collection = items as ICollection<T>;
            if (collection != null)
            {
                return collection.Count == 0;
            }
            using (IEnumerator<T> enumerator = items.GetEnumerator())
            {
                return !enumerator.MoveNext();
            }
        }

        /// <summary>
        /// Whether both lists hold the same strings: in the same order when order counts, else
        /// the same number of each; letters compared by case only when case counts.
        /// </summary>
        public static bool HasSameContents(this IList<string> list, IList<string> other, bool orderMatters, bool caseSensitive)
        {
            StringComparer comparer = caseSensitive ? StringComparer.CurrentCulture : StringComparer.CurrentCultureIgnoreCase;
            return HasSameContents(list, other, orderMatters, (x, y) => comparer.Equals(x, y));
        }

        /// <summary>
        /// Whether both lists hold equal items by the given test: in the same order when order
        /// counts, else each item matched to one of the other's. Two null lists are the same.
        /// </summary>
        public static bool HasSameContents<T>(this IList<T> list, IList<T> other, bool orderMatters, Func<T, T, bool> equals)
        {
            if (list == null || other == null)
                return list == null && other == null;
            if (list.Count != other.Count)
                return false;
            if (orderMatters)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (!equals(list[i], other[i]))
                        return false;
                }
                return true;
            }
            List<T> unmatched = new List<T>(other);
            foreach (T item in list)
            {
                int index = unmatched.FindIndex(candidate => equals(item, candidate));
                if (index < 0)
                    return false;
                unmatched.RemoveAt(index);
            }
            return true;
        }
    }
}
