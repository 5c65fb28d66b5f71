using System;
using System.Runtime.Serialization;
using System.Security;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents a cached view of entry rows from a folder, with a cursor. Movement of the cursor is
    /// supported, and data access is supported through named columns from the
    /// cursor's current row.
    /// </summary>
    /// <remarks>
    /// 	The remote server attempts to cache a full view of the result set, but the
    /// 	client-facing cache is a sparse matrix.
    /// </remarks>
    [Serializable]
    public class FolderListing : EntryListingBase, IFolderListing
    {
        private FolderInfo parent;

        private IFolderListing Interface
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the folder.
        /// </summary>
        /// <value>The folder.</value>
        public FolderInfo Folder
        {
            get
            {
                return parent;
            }
        }

        IFolderInfo IFolderListing.Folder
        {
            get
            {
                return parent;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderListing"/> class.         
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="setting">The setting.</param>
        internal FolderListing(FolderInfo parent, EntryListingSettings setting) :
            this(parent, setting, 1)
        {
        }

        /// <summary>
        /// The base constructor runs first, and the parent, setting, ID and listing type must all
        /// be set before GetListing, which uses them to fetch the first rows.
        /// </summary>
        internal FolderListing(FolderInfo parent, EntryListingSettings setting, int preloadRows) :
            base(setting, parent.Session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            this.parent = parent;
            this.setting = setting;
            this.entryId = parent.Id;
            this.listingType = EntryListingType.Folder;

            GetListing(preloadRows);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderListing"/> class.         
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected FolderListing(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.listingType = EntryListingType.Folder;
            // The parent is stored under the key "Parent", which must match the key written in
            // GetObjectData.
            this.parent = (FolderInfo)info.GetValue("Parent", typeof(FolderInfo));
        }

        /// <summary>
        /// Populates the serialization info with the data of this listing.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        [SecurityCritical]
        public override void GetObjectData(
            SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("Parent", parent);
        }

        internal override object GetStandardDatum(EntryListingRow rowArray, SystemColumn columnType)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (columnType == SystemColumn.ParentId)
            {
                // Every row in a folder listing has this folder as its parent, so the parent ID
                // comes from the parent object and not from the row data.
                return parent.Id;
            }
            else
            {
                return base.GetStandardDatum(rowArray, columnType);
            }
        }

        internal override string GetStandardDatumAsString(EntryListingRow rowArray, SystemColumn columnType)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (columnType == SystemColumn.ParentId)
            {
                return this.Session.GetSessionLocale().Format(parent.Id, LocaleFormat.GeneralNumber);
            }
            else
            {
                return base.GetStandardDatumAsString(rowArray, columnType);
            }
        }

        internal override EntryListingRow[] GetMoreRowData(int rowIndex, int winSize)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The row index is taken as 1-based and converted to the 0-based offset the server
            // expects; depth One limits the fetch to direct children.
            return GetRowsetData(Entry.GetUri(this.entryId), rowIndex - 1, winSize, EntryDepth.One);
        }

        internal override EntryListingRow[] GetInitialRowData(int preload)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The system columns are prepared before the first fetch so that the initial request
            // includes them.
            PrepareForSystemColumns();

            return GetRowsetData(Entry.GetUri(this.entryId), 0, preload, EntryDepth.One);
        }
    }
}
