using System.Collections.Generic;
using System.Linq;

namespace Obnevio.DistributedProcessing.Common.Utilities
{
    public static class StringUtility
    {
        /// <summary>
        /// Joins the items with ", ", each between the given quotes: ("a", "b") with "\"" gives
        /// "a", "b".
        /// </summary>
        public static string CreateSequenceString(IEnumerable<string> items, string quote)
        {
            return string.Join(", ", items.Select(item => quote + item + quote));
        }
    }
}
