using System.Collections.Generic;

namespace Obnevio.Collections
{
    /// <summary>
    /// Counting for sequences that are not collections, such as the token lists of the query editor.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static int GetCount<T>(this IEnumerable<T> items)
        {
            ICollection<T> collection = items as ICollection<T>;
            if (collection != null)
            {
                return collection.Count;
            }
            int count = 0;
            using (IEnumerator<T> enumerator = items.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    count++;
                }
            }
            return count;
        }
    }
}
