using System;

namespace Obnevio.ClientAutomation
{
    /// <summary>
    /// Enum that defines sort direction
    /// </summary>
    public enum SortDirection
    {
        /// <summary>
        /// Sorts ascending
        /// </summary>
        Ascending = 0,
        /// <summary>
        /// Sorts descending
        /// </summary>
        Descending
    }
}
