using System.Collections.Generic;
using System.Collections;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Represents a session item whose children are all <see cref="IImageItem">images</see>.
    /// </summary>
    public interface ICompositeImageItem
    {
        /// <summary>
        /// Non-generic sequence of the images; the indexer returns them as IImageItem.
        /// </summary>
        IEnumerable Images { get; }
        int Count { get; }
        IImageItem this[int index] { get; }
    }
}
