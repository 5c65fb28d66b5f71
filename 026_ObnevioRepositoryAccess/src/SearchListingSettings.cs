using System;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Encapsulates state information used to configure a <see cref="SearchResultListing" />.
    /// </summary>
    /// <remarks>
    /// <para>This class is not thread-safe.</para>
    /// </remarks>
    [Serializable]
    public sealed class SearchListingSettings : EntryListingBaseSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether to reperform a full-text search when this listing is populated.  
        /// Performing a full-text search may update the <see cref="Search" /> object with better information.
        /// </summary>
        public bool Refresh { get; set; }
    }
}
