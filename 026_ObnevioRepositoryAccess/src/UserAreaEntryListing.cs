/*
 * Presents the entries of one user area as a paged listing on top of EntryListingBase. The
 * constructor stores the area, sets the listing type and loads the first rows. The two row
 * overrides fetch windows of one-level rows from the area's id-based URI.
 */
using System;

namespace Obnevio.RepositoryAccess
{
    [Serializable]
    public class UserAreaEntryListing : EntryListingBase, Obnevio.RepositoryAccess.IUserAreaEntryListing
    {


        #region Public Properties
        public UserAreaInfo UserArea
        {
            get;
            private set;
        }
        #endregion //Public Properties

        #region Internal Methods
        internal override EntryListingRow[] GetMoreRowData(int rowIndex, int winSize)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The request starts at rowIndex minus one, so rowIndex 1 asks from offset 0, which is
            // also where GetInitialRowData starts.
            return GetRowsetData(this.GetUriString(), rowIndex - 1, winSize, EntryDepth.One);
        }

        internal override EntryListingRow[] GetInitialRowData(int preload)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // preload cached column info so we can identify system color column in following call to get row data
            this.PrepareForSystemColumns();
            return this.GetRowsetData(this.GetUriString(), 0, preload, EntryDepth.One);
        }
        #endregion

        #region Intialization
        /// <summary>
        /// Preloads one row by default.
        /// </summary>
        internal UserAreaEntryListing(UserAreaInfo userArea, EntryListingSettings settings, ISession session)
            : this(userArea, settings, 1, session)
        {
        }

        internal UserAreaEntryListing(UserAreaInfo userArea, EntryListingSettings settings, int preloadRows, ISession session)
            : base(settings, session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Set before GetListing so that any row fetch it triggers can build its URI from
            // UserArea.Id.
            this.UserArea = userArea;
            this.listingType = EntryListingType.UserArea;
            GetListing(preloadRows);
        }
        #endregion

        private HttpUrl GetUriString()
        {
            var uri = new HttpUrl("/+LF/uarea");
            uri.InsertQuery("id", this.UserArea.Id);
            return uri;
        }

        IUserAreaInfo IUserAreaEntryListing.UserArea
        {
            get { return UserArea; }
        }
    }
}
