using System;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Implemented by objects that support some level of search terms functionality
    /// </summary>
    /// <remarks>This interface is deprecated in favor of <see cref="IValidatable"/></remarks>
    [Obsolete]
    public interface ISupportFind
    {
        /// <summary>
        /// Gets the name of the search item.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Gets a short description of the search method.
        /// </summary>
        string Description { get; }
        /// <summary>
        /// Gets whether the object part of the collection captures the criteria successfully.
        /// </summary>
        bool IsValid { get; }
    }
}
