using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents the result of a <see cref="Search">Search</see>.
    /// </summary>
    /// <remarks>
    /// <para>This class is not thread-safe.</para>
    /// </remarks>
    [Serializable]
    public class SearchResultListing : EntryListingBase, ISearchResultListing
    {
        private Search search;
        private List<KeyValuePair<string, string>> headers;

        private ISearchResultListing Interface => this;

        /// <summary>
        /// Gets the original <see cref="Search" />, which generated this listing.
        /// </summary>
        public Search Search => (Search)Interface.Search;

        ISearch ISearchResultListing.Search => search;

        internal SearchResultListing(Search search, SearchListingSettings searchSettings)
            : this(search, searchSettings, 1)
        {
        }

        internal SearchResultListing(Search search, SearchListingSettings searchSettings, int preloadRows)
            : base(searchSettings, search.Session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            this.search = search;
            this.headers = new List<KeyValuePair<string, string>>();
            // Every row request carries this header. "T" asks the server to run the full-text
            // search again.
            KeyValuePair<string, string> headerEntry = new KeyValuePair<string, string>("X-LF-Refresh", searchSettings.Refresh ? "T" : "F");
            this.headers.Add(headerEntry);

            this.listingType = EntryListingType.SearchResults;

            GetListing(preloadRows);
        }

        /// <summary>
        /// Initializes a new <see cref="SearchResultListing"/>.
        /// </summary>
        /// <param name="info">Contains the data to deserialize the <see cref="SearchResultListing"/>.</param>
        /// <param name="context">Represents the source and destination of a given serialized stream, and provides an additional caller-defined context.</param>
        protected SearchResultListing(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Deserialization sets the type to SearchResults, as the other constructors and
            // GetObjectData do on this instance.
            this.listingType = EntryListingType.SearchResults;
            this.search = (Search)info.GetValue("Search", typeof(Search));
            this.headers = (List<KeyValuePair<string, string>>)info.GetValue("SearchHeaders", typeof(List<KeyValuePair<string, string>>));
        }

        [System.Security.SecurityCritical]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            this.listingType = EntryListingType.SearchResults;
            info.AddValue("Search", this.search);
            info.AddValue("SearchHeaders", this.headers);
        }

        internal override EntryListingRow[] GetInitialRowData(int preload)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            this.PrepareForSystemColumns();

            return GetRowsetData(GetUriString(), this.headers, 0, preload, EntryDepth.One);
        }

        internal override EntryListingRow[] GetMoreRowData(int rowIndex, int windowSize)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Row indexes start at 1 for callers, and the server is given the index minus 1. For
            // example, rowIndex 1 fetches from offset 0.
            if (rowIndex < 1)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }
            return GetRowsetData(GetUriString(), this.headers, rowIndex - 1, windowSize, EntryDepth.One);
        }

        /// <summary>
        /// Gets a <see cref="ContextHitListing">ContextHitListing</see> for the <see cref="EntryListingRow">EntryListingRow</see> at the specified location.
        /// </summary>
        /// <param name="rowNumber">The position of the <see cref="EntryListingRow">EntryListingRow</see> in the <see cref="EntryListingBase">EntryListingBase</see>'s cache.</param>
        /// <returns>
        /// The newly-created <see cref="ContextHitListing">ContextHitListing</see>.
        /// </returns>
        public ContextHitListing GetContextHitListing(int rowNumber)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return GetContextHitListing(rowNumber, Search.HITS_TO_PRELOAD);
        }

        /// <summary>
        /// Gets a <see cref="ContextHitListing">ContextHitListing</see> for the <see cref="EntryListingRow">EntryListingRow</see> at the specified location.
        /// </summary>
        /// <param name="rowNumber">The position of the <see cref="EntryListingRow">EntryListingRow</see> in the <see cref="EntryListingBase">EntryListingBase</see>'s cache.</param>
        /// <returns>
        /// The newly-created <see cref="ContextHitListing">ContextHitListing</see>.
        /// </returns>
        public ContextHitListing GetContextHitListing(int rowNumber, int rowsToPreload)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (rowNumber < 1)
            {
                throw new ArgumentOutOfRangeException("rowNumber");
            }
            if (rowsToPreload < 1)
            {
                throw new ArgumentOutOfRangeException("rowsToPreload");
            }
            // Context hits need a search that was started, which means one with a non-empty id.
            if (this.search == null || this.search.Id == Guid.Empty)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }
            return new ContextHitListing(search.Id, false, GetIdOfRow(rowNumber), rowsToPreload, this.Session);
        }

        private HttpUrl GetUriString()
        {
            // Rows can only be requested for a search that has an id. The URL itself is built from
            // SearchUuid.
            if (search.Id != Guid.Empty)
            {
                return new HttpUrl("/+LF/search/result/" + search.SearchUuid);
            }
            throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
        }
    }
}
