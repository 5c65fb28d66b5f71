using System.Collections.Generic;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Represents a session item that has child session items.
    /// </summary>
    public interface ICompositeTreeItem : ISessionItem
    {
        /// <summary>
        /// ChildCount and the indexer are assumed to match the Children sequence.
        /// </summary>
        IEnumerable<ISessionItem> Children { get; }

        int ChildCount { get; }

        /// <summary>
        /// Gives the position of a child among this item's children.
        /// </summary>
        int IndexOf(ISessionItem child);

        ISessionItem this[int index] { get; }
    }
}
