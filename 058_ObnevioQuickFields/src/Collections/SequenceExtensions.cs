using System.Collections.Generic;

namespace Obnevio.Collections
{
    /// <summary>
    /// Whether a sequence holds anything, for the selections and option lists of the dialogs.
    /// </summary>
    internal static class SequenceExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> items)
        {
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
    }
}
