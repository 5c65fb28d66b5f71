using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Xml;
using Microsoft.Win32;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;
using Obnevio.RepositoryAccess.Properties;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// An entry listing contains a set of rows, each of which represents information about an entry. The columns in each row contain properties of the entries, such as name and version. 
    /// <para>Use an entry listing when you need to retrieve a set of entries from a folder and/or need performance efficiency. Retrieving entries in this manner is faster than iterating through the folder's child objects and retrieving individual pieces of information because there is no network latency for retrieving individual pieces of information about each object. Entry listings may be refreshed at anytime.</para>
	/// </summary>
	[Serializable]
	public abstract class EntryListingBase : MarshalByRefObject, IEntryListingBase, IEnumerable, IDisposable, IEnumerable<EntryListingRow>
	{
		private ISession session;
		protected EntryListingBaseSettings setting;
		protected string continuationGuid;
		protected EntryDepth depth;
		protected int entryId;
		protected string entryPath;
		protected string realPath;
		protected EntryListingType listingType;
		private List<ColumnSpecifier> requiredColumns;
		private SortedDictionary<ColumnSpecifier, int> systemColTypeToColIndex;
		private Dictionary<string, string> nativeFileTypes;
		private List<ColumnDefinition> returnedColumns;
		private string listingGuid;
		private EntryCounts entryCounts;
		private ScrollingCache scrollingCache;
		private EntryListingRow[] currentRowset;
		private int currentRow;
		private int rowsetOffset;
		private List<int> multiTargets;
		private bool isClosed;

		internal abstract EntryListingRow[] GetInitialRowData(int preload);

		internal abstract EntryListingRow[] GetMoreRowData(int rowIndex, int windowSize);

		private IEntryListingBase Interface
		{
			get
			{
				return this;
			}
		}

		private int maximumRow = -1;
		private int minRowsRequested = 400;
		private int maxRowsRequested = 1000;

		protected EntryListingBase(EntryListingBaseSettings setting, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (setting == null)
			{
				throw new ArgumentNullException("setting");
			}
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			systemColTypeToColIndex = new SortedDictionary<ColumnSpecifier, int>();
			requiredColumns = new List<ColumnSpecifier>(8);
			nativeFileTypes = new Dictionary<string, string>(8);
			this.session = session;
			this.setting = setting;

			if (setting.CursorType == ListingCursorType.Scrollable)
			{
				scrollingCache = new ScrollingCache(1000, new ScrollingCache.RowDataCallBackFn(CacheLoadRowCallBack), this);
			}
		}

		/// <summary>
		/// Rebuilds derived state after deserialization. The cache callback is reattached, and the
		/// column index map is recomputed from settings through PrepareForSystemColumns rather than
		/// restored.
		/// </summary>
		protected EntryListingBase(SerializationInfo info, StreamingContext context)
		{
			session = (Session)info.GetValue("Session", typeof(Session));
			setting = (EntryListingBaseSettings)info.GetValue("Settings", typeof(EntryListingBaseSettings));
			continuationGuid = (string)info.GetValue("ContinuationGuid", typeof(string));
			depth = (EntryDepth)info.GetValue("Depth", typeof(EntryDepth));
			entryId = (int)info.GetValue("EntryId", typeof(int));
			entryPath = (string)info.GetValue("EntryPath", typeof(string));
			realPath = (string)info.GetValue("RealPath", typeof(string));
			listingType = (EntryListingType)info.GetValue("ListingType", typeof(EntryListingType));
			requiredColumns = (List<ColumnSpecifier>)info.GetValue("RequiredColumns", typeof(List<ColumnSpecifier>));
			returnedColumns = (List<ColumnDefinition>)info.GetValue("ReturnedColumns", typeof(List<ColumnDefinition>));
			maximumRow = (int)info.GetValue("MaximumRow", typeof(int));
			minRowsRequested = (int)info.GetValue("MinRowsRequested", typeof(int));
			maxRowsRequested = (int)info.GetValue("MaxRowsRequested", typeof(int));
			listingGuid = (string)info.GetValue("ListingGuid", typeof(string));
			currentRowset = (EntryListingRow[])info.GetValue("CurrentRowset", typeof(EntryListingRow[]));
			currentRow = (int)info.GetValue("CurrentRow", typeof(int));
			rowsetOffset = (int)info.GetValue("RowsetOffset", typeof(int));
			scrollingCache = (ScrollingCache)info.GetValue("ScrollingCache", typeof(ScrollingCache));

			if (setting.CursorType == ListingCursorType.Scrollable)
			{
				scrollingCache.SetCallback(new ScrollingCache.RowDataCallBackFn(CacheLoadRowCallBack), this);
			}

			systemColTypeToColIndex = new SortedDictionary<ColumnSpecifier, int>();
			nativeFileTypes = new Dictionary<string, string>(8);
			PrepareForSystemColumns();
		}

		[SecurityCritical]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Session", session);
			info.AddValue("Settings", setting);
			info.AddValue("ContinuationGuid", continuationGuid);
			info.AddValue("Depth", depth);
			info.AddValue("EntryId", entryId);
			info.AddValue("EntryPath", entryPath);
			info.AddValue("RealPath", realPath);
			info.AddValue("ListingType", listingType);
			info.AddValue("RequiredColumns", requiredColumns);
			info.AddValue("ReturnedColumns", returnedColumns);
			info.AddValue("MaximumRow", maximumRow);
			info.AddValue("MinRowsRequested", minRowsRequested);
			info.AddValue("MaxRowsRequested", maxRowsRequested);
			info.AddValue("ListingGuid", listingGuid);
			info.AddValue("CurrentRowset", currentRowset);
			info.AddValue("CurrentRow", currentRow);
			info.AddValue("RowsetOffset", rowsetOffset);
			info.AddValue("ScrollingCache", scrollingCache);
		}

        /// <summary>
        /// Fetches rows into the scrolling cache in requests of at most MaxRowsRequested rows each.
        /// The return value is always 0, and callers do not use it.
        /// </summary>
        private int PreloadData(int firstRowIndex, int rowCount)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (firstRowIndex < 1)
            {
                throw new ArgumentOutOfRangeException("firstRowIndex");
            }

            int itemIndex = firstRowIndex;
			int itemWindowSize = rowCount;

			// The first pass only checks whether any row in the caller's own range is uncached. If
			// every row is cached it returns without going to the server, even though the widened
			// window below might still have gaps.
			if (!ResizeRequestedWindow(ref itemIndex, ref itemWindowSize))
            {
                return 0;
            }

            // Both values are reset because the first resize changed them in place. The second
            // pass widens the window to at least MinRowsRequested rows, so a request for a single
            // row still fetches a useful block.
            itemIndex = firstRowIndex;
			itemWindowSize = rowCount > MinRowsRequested ? rowCount : MinRowsRequested;

			if (!ResizeRequestedWindow(ref itemIndex, ref itemWindowSize))
            {
                return 0;
            }

            int winSizeTemp = itemWindowSize;

            while (winSizeTemp > 0)
            {
				int win = winSizeTemp > MaxRowsRequested ? MaxRowsRequested : winSizeTemp;
                EntryListingRow[] data = GetMoreRowData(itemIndex, win);
                scrollingCache.CacheRowData(itemIndex, data);
                // The index advances by the number of rows the server actually returned, not by
                // win, so a short reply still keeps the next request lined up with the first
                // missing row.
                itemIndex += data.Length;
                winSizeTemp -= data.Length;

                // An empty reply ends the loop. Without this, winSizeTemp would never shrink and
                // the loop would never finish.
                if (data.Length == 0)
                {
                    break;
                }
            }

            return 0;
        }
        
        // ACCESSORS

		public Session Session
		{
			get
			{
				return (Session)Interface.Session;
			}
		}

        ISession IEntryListingBase.Session
		{
			get
			{
				return session;
			}
		}

		public EntryListingBaseSettings Settings
		{
			get
			{
				return setting;
			}
		}

		/// <summary>
		/// Marks the listing closed before the server call, so later row requests fail even if the
		/// XCLOSE request throws. The continuation id is cleared only after the server accepts the
		/// close.
		/// </summary>
		public void Close()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			isClosed = true;

			// nothing to close all items have been loaded
			if (String.IsNullOrEmpty(continuationGuid))
			{
				return;
			}

			HttpUrl url = new HttpUrl("/+LF/continuation/" + continuationGuid);
			using (HttpRequest request = SessionHelper.CreateRequest(session, url))
			{
				request.Method = "XCLOSE";

				using (HttpResponse response = SessionHelper.SendRequest(session, request))
				{
					if (response.StatusCode != HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(response);
				}
			}

			continuationGuid = null;
		}

        public int MaxRowsRequested
		{
			get
			{
				return maxRowsRequested;
			}
			set
			{
				// Values below MinRowsRequested are raised to it silently, so MinRowsRequested
				// never exceeds MaxRowsRequested.
				if (value < minRowsRequested)
				{
					maxRowsRequested = minRowsRequested;
				}
				else
				{
					maxRowsRequested = value;
				}
			}
		}

        public int MinRowsRequested
		{
			get
			{
				return minRowsRequested;
			}
			set
			{
				// MinRowsRequested must stay within 0..MaxRowsRequested. CacheLoadRowCallBack
				// loads twice this many rows around a missing row.
				if (value < 0 || value > maxRowsRequested)
				{
					throw new ArgumentOutOfRangeException("value", "Value must be a number between 0 to MaxRowsRequested.");
				}
				else
				{
					minRowsRequested = value;
				}
			}
		}

		/// <returns>The number of columns in the listing.</returns>
		public int ColumnCount
		{
			get
			{
				return requiredColumns.Count;
			}
		}

		/// <returns>Column collection</returns>
		public IList<ColumnSpecifier> Columns
		{
			get
			{
				return requiredColumns;
			}
		}

		public bool EndOfListing
		{
			get
			{
				// Only forward-only listings can report the end. Scrollable listings always return
				// false here.
				return (scrollingCache == null && currentRow == maximumRow) ? true : false;
			}
		}

		public int CurrentRowNumber
		{
			get
			{
				return currentRow;
			}
		}

        /// <summary>
        /// Deprecated - please use RowCount
        /// </summary>
        /// <returns>The total number of rows in the current listing.</returns>
        public int RowsCount
        {
            get
            {
                return RowCount;
            }
            internal set
            {
                RowCount = value;
            }
        }

        public int RowCount
		{
			get
			{
				return maximumRow;
			}
			internal set
			{
				maximumRow = value;
				// The setter writes through to the cache, so a forward-only listing, which has no
				// cache, throws NullReferenceException here.
				scrollingCache.RowCount = value;
			}
		}

		/// <returns>The number of marked rows in the current listing.</returns>
		public int MarkedRowCount
		{
			get
			{
				if (scrollingCache == null)
				{
					return 0;
				}
				else
				{
					return scrollingCache.GetMarkedRowCount();
				}
			}
		}

		public EntryListingType EntryListingType
		{
			get
			{
				return listingType;
			}
		}

		/// <summary>
		/// This property controls the maximum number of rows in the cache at any time. 
		/// Default value is 1000.
		/// </summary>
		/// <remarks>
		/// CacheLimit takes effect after the next call to GetRowData().
		/// Decreasing this value can slightly slow down performance.
		/// Increasing this value will use more memory.
		/// <para>Only available for scrollable listings.</para>
		/// </remarks>
		/// <exception cref="System.InvalidOperationException">Thrown when the current listing is not scrollable.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">Thrown when set to a value less than or equal to zero.</exception>
		public int CacheLimit
		{
			get
			{
				if (scrollingCache == null)
				{
					return 0;
				}
				else
				{
					return scrollingCache.CacheLimit;
				}
			}
			set
			{
				// Setting 0 on a non-scrollable listing gets past this check and then throws
				// ArgumentOutOfRangeException below.
				if (scrollingCache == null && value != 0)
				{
					throw new InvalidOperationException("Not a scrollable listing. Only scrollable listings support caching.");
				}
				else
				{
					if (value <= 0)
					{
						throw new ArgumentOutOfRangeException("value");
					}
					else
					{
						scrollingCache.CacheLimit = value;
					}
				}
			}
		}

        /// <summary>
        /// The marked rows in the current listing.
        /// </summary>
        /// <returns>Empty array if there's no marked rows. Null Reference if the listing is unscrollable.</returns>
        public IList<int> MarkedRows
        {
            get
            {
                if (scrollingCache == null)
                {
                    return null;
                }
                else
                {
                    return scrollingCache.GetMarkedRows();
                }
            }
        }

        /// <summary>
        /// The marked entry Ids in the current listing.
        /// </summary>
        /// <returns>Empty array if there's no marked rows. Null Reference if the listing is unscrollable.</returns>
        public IList<int> MarkedEntryIds
        {
            get
            {
                if (scrollingCache == null)
                {
                    return null;
                }
                else
                {
                    return scrollingCache.GetMarkedEntryIds();
                }
            }
        }

        /// <summary>
        /// Access the Entry Counts.
        /// <para>The method returns an EntryCounts object after the ReturnEntryCounts setting for the listing is set to true.</para>
        /// <para>Otherwise, it returns NULL if ReturnEntryCounts is set to false.</para>
        /// </summary>
        /// <seealso cref="EntryListingBaseSettings.ReturnEntryCounts"/>
        public EntryCounts EntryCounts
        {
            get
            {
                return entryCounts;
            }
        }

        internal List<int> MultiTargets
        {
            get
            {
                return multiTargets;
            }

            set
            {
                multiTargets = value;
            }
        }

		/// <summary>
		/// Frees the resources associated with a one or more rows. 
		/// <para>Use this method to remove a row or several rows when you know you are done working with the row(s) to free up more memory.
		/// If you have many true values in several columns and you are requesting many rows, you may want to remove rows you are done with to avoid memory issues. This method only applies to scrollable listings.</para>
		/// <para>If you remove a row that has been marked, then the row will be unmarked.</para>
		/// </summary>
		/// <param name="rowNumber">The one-based row number of the first row to remove from cache.</param>
		/// <param name="count">The number of rows to remove from cache.</param>
		/// <exception cref="System.InvalidOperationException">Thrown when the current listing is not scrollable.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">Thrown when the <paramref name="rowNumber"/> is less than or equal to zero.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">Thrown when the <paramref name="count"/> is less than zero.</exception>
		public void RemoveFromCache(int rowNumber, int count)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (scrollingCache == null)
			{
				throw new InvalidOperationException("Not a scrollable listing. Only scrollable listings support caching.");
			}
			else if (rowNumber <= 0)
			{
				throw new ArgumentOutOfRangeException("rowNumber");
			}
			else if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			else
			{
				scrollingCache.RemoveFromCache(rowNumber, count);
			}
		}

		/// <summary>
		/// Removes all the rows which have been cached.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">Thrown when the current listing is not scrollable.</exception>
		public void ClearCache()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (scrollingCache == null)
			{
				throw new InvalidOperationException("Not a scrollable listing. Only scrollable listings support caching.");
			}
			else
			{
				scrollingCache.Clear();
			}
		}

		/// <summary>
		/// Determine if the row is cached.
		/// </summary>
		/// <param name="rowNumber">The one-based row number of the row to check.</param>
		/// <returns>true if the row is loaded, false if the row is not loaded.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">Thrown when the <paramref name="rowNumber"/> is less than or equal to zero.</exception>
		public bool IsRowLoaded(int rowNumber)
		{
            if (scrollingCache == null)
            {
                return false;
            }

            if (rowNumber <= 0)
            {
                throw new ArgumentOutOfRangeException("rowNumber");
            }

            return scrollingCache.IsRowCached(rowNumber);
		}

		/// <summary>
		/// Mark a row. 
		/// <para>Marked rows can be used for allow an end user to select a row for an action. They can also be used to track an ordered list as the rows are scrolled.</para>
		/// </summary>
		/// <param name="rowNumber">The one-based row number of the row to mark.</param>
		/// <exception cref="System.InvalidOperationException">Thrown when the current listing is not scrollable.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">Thrown when the <paramref name="rowNumber"/> is less than or equal to zero.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">Thrown when the <paramref name="rowNumber"/> is greater than the row count.</exception>
		public void MarkRow(int rowNumber)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (scrollingCache == null)
			{
				throw new InvalidOperationException("Not a scrollable listing. Only scrollable listings support caching.");
			}
			else if (rowNumber <= 0 || rowNumber > scrollingCache.RowCount)
			{
				throw new ArgumentOutOfRangeException();
			}
			else
            {
                scrollingCache.MarkRow(rowNumber, GetIdOfRow(rowNumber));
			}
		}
		
		/// <summary>
		/// Unmarks the specified row and any rows after it.
		/// </summary>
		/// <param name="rowNumber">The one-based row number to start unmarking.</param>
		/// <returns>true if a row was unmarked; false otherwise.</returns>
		public bool UnmarkRow(int rowNumber)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (scrollingCache == null)
			{
				throw new InvalidOperationException("Not a scrollable listing. Only scrollable listings support caching.");
			}
			else if (rowNumber < 1)
			{
				throw new ArgumentOutOfRangeException("rowNumber");
			}
			else
			{
				return scrollingCache.UnmarkRow(rowNumber);
			}
		}

		/// <summary>
		/// Marks all the rows in the cache.
		/// </summary>
		public void MarkAllRows()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (scrollingCache == null)
			{
				throw new InvalidOperationException("Not a scrollable listing. Only scrollable listings support caching.");
			}
			else
			{
				int total = scrollingCache.RowCount;
                // Each MarkRow call reads the row's id, so marking all rows loads every row into
                // the cache.
                for (int idx = 1; idx <= total; ++idx)
                {
                    MarkRow(idx);
                }
			}

		}

		/// <summary>
		/// Unmarks all the rows in the cache.
		/// </summary>
		public void UnmarkAllRows()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (scrollingCache == null)
			{
				throw new InvalidOperationException("Not a scrollable listing. Only scrollable listings support caching.");
			}
			else
			{
				scrollingCache.UnmarkAllRows();
			}
		}

		/// <summary>
		/// Check to determine if an entry is marked.
		/// </summary>
		/// <param name="entryId">The entry ID of the entry to check.</param>
		/// <returns>true if the entry corresponding to the <paramref name="entryId"/> is marked; false otherwise.</returns>
		public bool IsEntryMarked(int entryId)
		{
            if (scrollingCache == null)
            {
                return false;
            }

            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }

            return scrollingCache.IsEntryMarked(entryId);
		}

		/// <summary>
		/// Determine if the row at the marked position is marked.
		/// </summary>
		/// <param name="rowNumber">The position among marked rows.</param>
		/// <returns>true if marked; false otherwise.</returns>
		public bool IsRowMarked(int rowNumber)
		{
            if (scrollingCache == null)
            {
                return false;
            }

            // rowNumber is a position among the marked rows, not a listing row number.
            if (rowNumber < 1 || rowNumber > scrollingCache.GetMarkedRowCount())
            {
                throw new ArgumentOutOfRangeException("rowNumber");
            }

            return scrollingCache.IsRowMarked(rowNumber);
        }

        /// <summary>
        /// Gets the column of the indicated column number.
        /// </summary>
        /// <param name="columnNumber">The one-based column number.</param>
        /// <returns>The column specifier.</returns>
        public ColumnSpecifier GetColumn(int columnNumber)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (columnNumber < 1 || columnNumber > requiredColumns.Count)
            {
                throw new ArgumentOutOfRangeException("column");
            }

            return requiredColumns[columnNumber - 1];
        }

        /// <summary>
        /// Gets the column number for the given system column type.
        /// </summary>
        /// <param name="columnType">One of the system columns.</param>
        /// <returns>The one-based column number or -1 if not found.</returns>
        public int GetColumnNumber(SystemColumn columnType)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            for (int i = 0; i < requiredColumns.Count; i++)
            {
                if (columnType == requiredColumns[i].ColumnType)
                {
                    return i + 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the column number for the given metadata field name.
        /// </summary>
        /// <param name="fieldName">The metadata field name.</param>
        /// <returns>The one-based column number or -1 if not found.</returns>
        public int GetColumnNumber(string fieldName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException("Field name cannot be null or empty.", "fieldName");
            }
            
            for (int i = 0; i < requiredColumns.Count; i++)
            {
                if (String.Compare(fieldName, requiredColumns[i].FieldName, true) == 0)
                {
                    return i + 1;
                }
            }
            return -1;
        }

		/// <summary>
		/// Check to determine if a column type is present in this listing.
		/// </summary>
		/// <param name="columnType">The system column type to check for.</param>
		/// <returns>true if the column is present; false otherwise.</returns>
		public bool IsColumnPresent(SystemColumn columnType)
		{
			return GetColumnNumber(columnType) == -1 ? false : true;
		}

        /// <summary>
        /// Returns the value count for the named field.
        /// </summary>
        /// <param name="rowNumber">The one-based row number.</param>
        /// <param name="fieldName">The metadata field name.</param>
        public int GetValueCount(int rowNumber, string fieldName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException("Field name cannot be null or empty.", "fieldName");
            }

            int columnNumber = -1;
            for (int i = 0; i < requiredColumns.Count; i++)
            {
                if (requiredColumns[i].IsFieldColumn && String.Compare(fieldName, requiredColumns[i].FieldName, true) == 0)
                {
                    columnNumber = i;
                    break;
                }
            }
            if (columnNumber == -1)
            {
                throw new ArgumentOutOfRangeException("fieldName");
            }

            EntryListingRow rowArray;
            if (scrollingCache != null)
            {
                if (rowNumber < 1 || rowNumber > RowCount)
                {
                    throw new ArgumentOutOfRangeException("rowNumber");
                }
                rowArray = scrollingCache.GetRowData(rowNumber);
            }
            else
            {
                if (currentRowset == null || rowsetOffset >= currentRowset.Length)
                {
                    throw new InvalidOperationException("End of listing.");
                }
                rowArray = currentRowset[rowsetOffset];
            }
            ColumnValue[] columnsValue = rowArray.data;
            return columnsValue[columnNumber].valueCount;
        }

        /// <summary>
        /// Get the datum corresponding to a given column and row number in the listing.
        /// </summary>
        /// <param name="rowNumber">The one-based row number.</param>
        /// <param name="columnNumber">The one-based column number.</param>
        /// <returns>The datum Object.</returns>
        public Object GetDatum(int rowNumber, int columnNumber)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (columnNumber < 1 || columnNumber > requiredColumns.Count)
            {
                throw new ArgumentOutOfRangeException("columnNumber");
            }

            // We can do lazyload so if rowNumbder is equal to currentRow+1, then 
            // it will move the cursor to the next rowset to get data. This is only 
            // valid when listing type is ForwardOnly.
            CheckRowForListingAdvancement(rowNumber);

            EntryListingRow rowArray;
            if (scrollingCache != null)
            {
                if (rowNumber < 1 || rowNumber > RowCount)
                {
                    throw new ArgumentOutOfRangeException("rowNumber");
                }
                rowArray = scrollingCache.GetRowData(rowNumber);
            }
            else
            {
                if (currentRowset == null || rowsetOffset >= currentRowset.Length)
                {
                    throw new InvalidOperationException("End of listing.");
                }
                rowArray = currentRowset[rowsetOffset];
            }

            columnNumber -= 1;
            // A row shorter than the column list means the column was not returned for this row.
            if (columnNumber < rowArray.Length)
            {
                SystemColumn systemColumn = requiredColumns[columnNumber].ColumnType;
                if (systemColumn == SystemColumn.FieldColumn)
                {
                    return GetFieldDatum(rowArray, requiredColumns[columnNumber].FieldName);
                }
                else
                {
                    return GetStandardDatum(rowArray, systemColumn);
                }
            }

            throw new ArgumentOutOfRangeException("columnNumber");
        }

        /// <summary>
        /// Get the standard datum corresponding to the given column type and row number in the listing.
        /// </summary>
        /// <param name="rowNumber">The one-based row number.</param>
        /// <param name="columnType">The standard column type.</param>
        public Object GetDatum(int rowNumber, SystemColumn columnType)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            CheckRowForListingAdvancement(rowNumber);

            EntryListingRow rowArray;
            if (scrollingCache != null)
            {
                if (rowNumber < 1 || rowNumber > RowCount)
                {
                    throw new ArgumentOutOfRangeException("rowNumber");
                }
                rowArray = scrollingCache.GetRowData(rowNumber);
            }
            else
            {
                if (currentRowset == null || rowsetOffset >= currentRowset.Length)
                {
                    throw new InvalidOperationException("End of listing.");
                }
                rowArray = currentRowset[rowsetOffset];
            }

            return GetStandardDatum(rowArray, columnType);
        }

        /// <summary>
        /// Get the datum corresponding to the given field name and row number in the listing.
        /// </summary>
        /// <param name="rowNumber">The one-based row number.</param>
        /// <param name="fieldName">The metadata field's name.</param>
        public Object GetDatum(int rowNumber, String fieldName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException("Field name cannot be null or empty.", "fieldName");
            }

            CheckRowForListingAdvancement(rowNumber);

            EntryListingRow rowArray;
            if (scrollingCache != null)
            {
                if (rowNumber < 1 || rowNumber > RowCount)
                {
                    throw new ArgumentOutOfRangeException("rowNumber");
                }
                rowArray = scrollingCache.GetRowData(rowNumber);
            }
            else
            {
                if (currentRowset == null || rowsetOffset >= currentRowset.Length)
                {
                    throw new InvalidOperationException("End of listing.");
                }
                rowArray = currentRowset[rowsetOffset];
            }

            for (int i = 0, count = requiredColumns.Count; i < count; ++i)
            {
                if (requiredColumns[i].IsFieldColumn && String.Compare(fieldName, requiredColumns[i].FieldName, true) == 0)
                {
                    // This returns the raw cell without type conversion, unlike the column-number
                    // overload.
                    return rowArray[i];
                }
            }

            throw new ArgumentOutOfRangeException("fieldName");
        }

        /// <summary>
		/// Get the string value corresponding to a given column and row number in the listing.
		/// </summary>
		/// <param name="rowNumber">The one-based row number.</param>
		/// <param name="columnNumber">The one-based column number.</param>
		/// <returns>The string.</returns>
		public String GetDatumAsString(int rowNumber, int columnNumber)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (columnNumber < 1 || columnNumber > requiredColumns.Count)
			{
				throw new ArgumentOutOfRangeException("columnNumber");
			}

			// We can do lazyload so if rowNumbder is equal to currentRow+1, then 
			// it will move the cursor to the next rowset to get data. This is only 
			// valid when listing type is ForwardOnly.
			CheckRowForListingAdvancement(rowNumber);

			EntryListingRow rowArray;
			if (scrollingCache != null)
			{
                if (rowNumber < 1 || rowNumber > RowCount)
                {
                    throw new ArgumentOutOfRangeException("rowNumber");
                }
                rowArray = scrollingCache.GetRowData(rowNumber);
			}
			else
			{
				if (currentRowset == null || rowsetOffset >= currentRowset.Length)
				{
					throw new InvalidOperationException("End of listing.");
				}
				rowArray = currentRowset[rowsetOffset];
			}

			SystemColumn systemColumn = requiredColumns[columnNumber - 1].ColumnType;
			if (systemColumn == SystemColumn.FieldColumn)
			{
				return GetFieldDatumAsString(rowArray, requiredColumns[columnNumber - 1].FieldName);
			}
			else
			{
				return GetStandardDatumAsString(rowArray, systemColumn);
			}
		}

		/// <summary>
		/// Get the string value corresponding to the given column type and row number in the listing.
		/// </summary>
		/// <param name="rowNumber">The one-based row number.</param>
		/// <param name="columnType">The standard column type.</param>
		public String GetDatumAsString(int rowNumber, SystemColumn columnType)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			CheckRowForListingAdvancement(rowNumber);

			EntryListingRow rowArray;
			if (scrollingCache != null)
			{
				if (rowNumber < 1 || rowNumber > RowCount)
				{
					throw new ArgumentOutOfRangeException("rowNumber");
				}
                rowArray = scrollingCache.GetRowData(rowNumber);
			}
			else
			{
				if (currentRowset == null || rowsetOffset >= currentRowset.Length)
				{
					throw new InvalidOperationException("End of listing.");
				}
				rowArray = currentRowset[rowsetOffset];
			}

			return GetStandardDatumAsString(rowArray, columnType);
		}

		/// <summary>
		/// Get the datum corresponding to the given field name and row number in the listing.
		/// </summary>
		/// <param name="rowNumber">The one-based row number.</param>
		/// <param name="fieldName">The metadata field's name.</param>
		public String GetDatumAsString(int rowNumber, string fieldName)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (String.IsNullOrEmpty(fieldName))
			{
				throw new ArgumentException("Field name cannot be null or empty.", "fieldName");
			}

			CheckRowForListingAdvancement(rowNumber);

			EntryListingRow rowArray;
			if (scrollingCache != null)
			{
                if (rowNumber < 1 || rowNumber > RowCount)
                {
                    throw new ArgumentOutOfRangeException("rowNumber");    
                }
                rowArray = scrollingCache.GetRowData(rowNumber);
			}
			else
			{
				if (currentRowset == null || rowsetOffset >= currentRowset.Length)
				{
					throw new InvalidOperationException("End of listing.");
				}
				rowArray = currentRowset[rowsetOffset];
			}
			
			return GetFieldDatumAsString(rowArray, fieldName);
        }

        /// <summary>
        /// Performs the initial request for a listing from the server.
        /// 
        /// This method performs the initial request for a listing from the server by calling a virtual method
        /// GetInitialRowData(). It will let the derived class to determine what to do next, GetMoreRowData().
        /// </summary>
        internal void GetListing(int preload)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (preload < 1)
            {
                throw new ArgumentOutOfRangeException("preload");
            }

            // The preload rows become rows 1..n of a cleared cache. A forward-only listing sets
            // its cursor to row 1 only when some rows came back.
            if (scrollingCache != null)
            {
                scrollingCache.Clear();
                EntryListingRow[] data = GetInitialRowData(preload);
                if (data != null)
                {
                    scrollingCache.CacheRowData(1, data);
                }
            }
            else
            {
                currentRowset = GetInitialRowData(preload);
                rowsetOffset = 0;
                if (currentRowset.Length != 0)
                {
                    currentRow = 1;
                }
            }
        }

        /// <summary>
        /// Returns the row number of the first row which has "Name" column value that starts with the 
        /// given prefix. Searching starts from the row number provided and proceeds forwards
        /// and is case-insensitive. Wrapping is performed if a row for the given prefix is not found after the startRow.
        /// </summary>
        /// <param name="prefix">The prefix string to search for.</param>
        /// <param name="startRow">The one-based row number to start from.</param>
        /// <returns>The one-based row number which matches or 0 if not found.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown when the listing is the wrong type.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when the <paramref name="startRow"/> is less than or equal to zero.</exception>
        public int GetRowNumberForName(String prefix, int startRow)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (scrollingCache == null)
            {
                throw new InvalidOperationException("GetRowNumberForName is only supported for scrollable listings.");
            }

            if (startRow < 1)
            {
                throw new ArgumentOutOfRangeException("startRow");
            }

            // An empty prefix matches every name, so the start row is returned.
            if (String.IsNullOrEmpty(prefix))
            {
                return startRow;
            }

            // When a continuation exists and the server supports x-rownum, the server does the
            // search and returns 0 if it sends no row number header. Otherwise every row name is
            // scanned locally, which can load the whole listing into the cache.
            if (!String.IsNullOrEmpty(continuationGuid) && session.SupportedFeatures.Contains("x-rownum"))
            {
                HttpUrl url = new HttpUrl("/+LF/continuation");
                url.AddPathComponent(continuationGuid);
                url.InsertQuery("offset", startRow);
                url.InsertQuery("prefix", prefix);
                using (HttpRequest request = SessionHelper.CreateRequest(session, url))
                {
                    request.Method = "XROWNUM";
                    using (HttpResponse response = SessionHelper.SendRequest(session, request))
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(response);
                        }

                        if (response.Headers.ContainsKey("X-LF-RowNum"))
                        {
                            return Int32.Parse(response.GetResponseHeader("X-LF-RowNum"), CultureInfo.InvariantCulture);
                        }
                    }
                }

                return 0;
            }

            for (int iRow = startRow; iRow <= RowCount; ++iRow)
            {
                if (GetDatumAsString(iRow, SystemColumn.Name).StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    return iRow;
                }
            }
            for (int iRow = 1; iRow < startRow; ++iRow)
            {
                if (GetDatumAsString(iRow, SystemColumn.Name).StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    return iRow;
                }
            }

            return 0;
        }

        /// <summary>
        /// Get the entry listing row data.
        /// </summary>
        /// <param name="rowNumber">The one-based row number.</param>
        /// <returns>A row object.</returns>
        public EntryListingRow GetRowData(int rowNumber)
        {
            return (EntryListingRow)Interface.GetRowData(rowNumber);
        }

        IEntryListingRow IEntryListingBase.GetRowData(int rowNumber)
        {
			MethodTracer.GetMethodTracer().TraceMethod();

            CheckRowForListingAdvancement(rowNumber);

            if (scrollingCache != null)
            {
                if (rowNumber < 1 || rowNumber > RowCount)
                {
                    throw new ArgumentOutOfRangeException("rowNumber");    
                }
                return scrollingCache.GetRowData(rowNumber);
            }
            else
            {
                if (currentRowset != null && rowsetOffset < currentRowset.Length)
                {
                    return currentRowset[rowsetOffset];
                }
				throw new InvalidOperationException("End of listing.");
            }
        }

        /// <summary>
        /// Retrieves multiple rows and returns the total number requested.
        /// <para>Be cautious when retrieving many rows that are scrollable. For example, if you have 2000 rows marked and try to use this method to fetch multiple rows; it will result in first retrieving 2000 rows, then the rows you wanted to return are returned.</para>
        /// </summary>
        /// <param name="rowNumber">The one-based index of the first row to use to return a blocked of rows.</param>
        /// <param name="maxRows">The number of rows to retrieve.</param>
        /// <returns>A collection of rows.</returns>
        public EntryListingRow[] GetRowsData(int rowNumber, int maxRows)
        {
            return (EntryListingRow[])Interface.GetRowsData(rowNumber, maxRows);
        }

        IEntryListingRow[] IEntryListingBase.GetRowsData(int rowNumber, int maxRows)
        {
			MethodTracer.GetMethodTracer().TraceMethod();

            if (maxRows < 1)
			{
				throw new ArgumentOutOfRangeException("winSize");
			}
			if (scrollingCache != null)
			{
				if (rowNumber < 1 || rowNumber > RowCount)
				{
					throw new ArgumentOutOfRangeException("rowNumber");
				}

				// Do not wrap the end
				int maxRow = scrollingCache.RowCount - rowNumber + 1;
				if (maxRows > maxRow)
				{
					maxRows = maxRow;
				}

				// Preloading first turns the loads into a few window-sized requests. Without it,
				// each GetRowData below could trigger its own cache callback.
				PreloadData(rowNumber, maxRows);

				EntryListingRow[] result = new EntryListingRow[maxRows];
				for (int idx = 0; idx < result.Length; ++idx)
				{
					result[idx] = (EntryListingRow)scrollingCache.GetRowData(rowNumber + idx);
				}
				return result;
			}
			else
			{
                // Fast path: the whole request lies inside the current rowset, so it is copied
                // without contacting the server. The strict < leaves at least one row, so
                // rowsetOffset never reaches the end of currentRowset here.
                if (currentRowset != null && rowsetOffset + maxRows < currentRowset.Length)
                {
                    EntryListingRow[] rowDatum = new EntryListingRow[maxRows];
                    Array.Copy(currentRowset, rowsetOffset, rowDatum, 0, maxRows);
                    currentRow += maxRows;
                    rowsetOffset += maxRows;
                    return rowDatum;
                }
				else if (currentRowset != null && rowsetOffset < currentRowset.Length)
				{
					// Rows left before the known end of the listing, counted from the cursor. This
					// assumes maximumRow has already been set from the server's row count.
					int maxRow = maximumRow - currentRow + 1;
					if (maxRows > maxRow)
					{
						maxRows = maxRow;
					}					
					
					EntryListingRow[] result = new EntryListingRow[maxRows];
					int firstBatchToCopy = currentRowset.Length - rowsetOffset;
					Array.Copy(currentRowset, rowsetOffset, result, 0, firstBatchToCopy);
					currentRow += firstBatchToCopy;
					maxRow = maxRows - firstBatchToCopy;
					if (maxRow == 0)
					{
						currentRowset = GetMoreRowData(currentRow, maxRowsRequested);
						rowsetOffset = 0;
					}
					
					int indexForResultArray = firstBatchToCopy;
					while (maxRow > 0)
					{
						// Forward-only listings keep only one rowset, so the rest of the request
						// is read in blocks of maxRowsRequested rows. Rows beyond what is needed
						// become the new currentRowset, so the cursor continues right after the
						// last returned row.
						EntryListingRow[] temporaryRowset = GetMoreRowData(currentRow, maxRowsRequested);
						if (temporaryRowset.Length > maxRow)
						{
							Array.Copy(temporaryRowset, 0, result, indexForResultArray, maxRow);
							currentRowset = new EntryListingRow[temporaryRowset.Length - maxRow];
							Array.Copy(temporaryRowset, maxRow, currentRowset, 0, currentRowset.Length);
							currentRow += maxRow;
							maxRow = 0;
							rowsetOffset = 0;
						}
						else if (temporaryRowset.Length != 0) // temporaryRowset.Length <= maxRow
						{
							Array.Copy(temporaryRowset, 0, result, indexForResultArray, temporaryRowset.Length);
							indexForResultArray += temporaryRowset.Length;
							currentRow += temporaryRowset.Length;
							maxRow -= temporaryRowset.Length;
							if (maxRow == 0)
							{
								// When a block ends exactly at the last needed row, the next
								// rowset is fetched now. This keeps currentRowset pointing at the
								// row after the cursor.
								currentRowset = GetMoreRowData(currentRow, maxRowsRequested);
								rowsetOffset = 0;
							}
						}
						else	// temporaryRowset.Length == 0
						{
							// The server returned no more rows. The result is trimmed to the rows
							// actually read, and maximumRow is reset to the cursor so EndOfListing
							// reports true.
							Array.Resize(ref result, indexForResultArray);
							rowsetOffset = 0;
							currentRowset = new EntryListingRow[0];
							maxRow = 0;
							maximumRow = currentRow;
						}
					}

					return result;
				}
				throw new InvalidOperationException("End of listing.");
			}
        }

        /// <summary>
        /// Get the entry information from the listing row.
        /// </summary>
        /// <remarks>
        /// This method must make a round-trip (HTTP request) to the server to retrieve the entry information.
        /// <para>This method takes the EntryType, Version, and IsLatestVersion fields into account.</para>
        /// </remarks>
        /// <returns>The information about the entry.</returns>
        public EntryInfo GetEntryInfo(int rowNumber)
        {
            return (EntryInfo)Interface.GetEntryInfo(rowNumber);
        }

        IEntryInfo IEntryListingBase.GetEntryInfo(int rowNumber)
        {
			MethodTracer.GetMethodTracer().TraceMethod();

            // Unboxing assumes the Id cell is always present and an Int32.
            int entryId = (int)GetDatum(rowNumber, SystemColumn.Id);
			return Entry.GetEntryInfo(entryId, session);
        }

        /// <summary>
        /// Retrieve the next rowset data and advance the cursor to the next row.
        /// </summary>
        /// <returns>true if the cursor was advanced; false if there are no more rows.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown when the listing is not a ForwardOnly listing.</exception>
        /// <seealso cref="EntryListingBaseSettings.CursorType">Cursor Type</seealso>
        public bool MoveNext()
		{
			if (scrollingCache != null)
			{
				throw new InvalidOperationException("MoveNext is only supported for forward-only listings.");
			}

			// Moving forward past the last row of the rowset fetches the next block. An empty
			// block means the listing is exhausted, and the next call then returns false because
			// rowsetOffset 0 is not less than a length of 0.
			if (rowsetOffset < currentRowset.Length)
			{
				++currentRow;
				if (++rowsetOffset == currentRowset.Length)
				{
					currentRowset = GetMoreRowData(currentRow, maxRowsRequested);
					rowsetOffset = 0;
					return currentRowset.Length != 0;
				}
				return true;
			}
			return false;
		}

        /// <summary>
        /// Get the field column definition.
        /// </summary>
        /// <param name="fieldName">The metadata field name.</param>
        /// <returns>The column definition; null if the field is not present in the listing.</returns>
        public ColumnDefinition GetFieldColumnDefinition(String fieldName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (fieldName == null)
            {
                throw new ArgumentNullException("fieldName");
            }

            for (int i = 0, Count = returnedColumns.Count; i < Count; ++i)
            {
                if (returnedColumns[i].id ==  ColumnID.Property
                    && String.Compare(returnedColumns[i].Name, fieldName, true) == 0)
                {
                    return returnedColumns[i];
                }
            }
            return null;
        }

        // INTERNAL METHODS

        internal void CheckRowForListingAdvancement(int requestedRow)
        {
            // This only applies to forward-only cursors. Scrollable listings read any row from the
            // cache. The AdvancementRule setting decides whether asking for another row moves the
            // cursor, is rejected, or is ignored.
            if (requestedRow != currentRow && setting.CursorType == ListingCursorType.ForwardOnly)
            {
                switch (setting.AdvancementRule)
                {
                    case ForwardCursorAdvancementRule.MoveNext:
                        {
                            // Nothing to do
                            return;
                        }

                    case ForwardCursorAdvancementRule.StrictlyIncremental:
                        {
                            if (requestedRow == currentRow + 1)
                            {
                                MoveNext();
                            }
                            else
                            {
                                // The format string uses placeholders {1} and {2}, so the message
                                // shows currentRow + 1 and requestedRow. The first argument,
                                // currentRow, is not shown.
                                throw new InvalidOperationException(String.Format("The row number was not incremented correctly. Expected: {1}, Actual {2}", currentRow, (currentRow + 1), requestedRow));
                            }
                            return;
                        }

                    case ForwardCursorAdvancementRule.RequestedRow:
                        {
                            if (requestedRow < currentRow)
                            {
                                throw new InvalidOperationException("The row number must be greater than or equal to the current row.");
                            }

                            // Steps forward one row at a time until the requested row is reached
                            // or the rows run out. A row past the end is left for the caller's
                            // "End of listing" check to reject.
                            while (!EndOfListing && currentRow < requestedRow && MoveNext())
                            {
                                // nothing to do until the requestedRow is greater than or equal to currentRow
                                // or if MoveNext returns false
                            }

                            // Just let GetRowsetData() handle an out-of-range currentRow.
                            return;
                        }

                    default:
                        {
                            return;
                        }
                }
            }
        }

        /// <summary>
        /// Follows the extension key under HKEY_CLASSES_ROOT to its class key and returns that
        /// key's default value. Any missing key or non-string value gives "".
        /// </summary>
        internal static String GetNativeFileType(String extension)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            RegistryKey classesRoot = null;
            RegistryKey subkey1 = null;
            RegistryKey subkey2 = null;

            try
            {
                classesRoot = Registry.ClassesRoot;
                if (classesRoot == null)
                {
                    return "";
                }

                subkey1 = classesRoot.OpenSubKey("." + extension);
                if (subkey1 == null)
                {
                    return "";
                }
                Object defaultValue1 = subkey1.GetValue("");
                if (defaultValue1 == null || defaultValue1.GetType() != typeof(String))
                {
                    return "";
                }

                subkey2 = classesRoot.OpenSubKey(defaultValue1.ToString());
                if (subkey2 == null)
                {
                    return "";
                }
                Object defaultValue2 = subkey2.GetValue("");
                if (defaultValue2 == null || defaultValue2.GetType() != typeof(String))
                {
                    return "";
                }

                return defaultValue2.ToString();
            }
            finally
            {
                if (classesRoot != null)
                {
                    classesRoot.Close();
                }
                if (subkey1 != null)
                {
                    subkey1.Close();
                }
                if (subkey2 != null)
                {
                    subkey2.Close();
                }
            }
        }

		internal bool HasColumn(SystemColumn type)
		{
			return requiredColumns.Contains(new ColumnSpecifier(type));
		}
		
		// PRIVATE METHODS

        private bool ResizeRequestedWindow(ref int rowIndex, ref int winSize)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (rowIndex < 1 || rowIndex > scrollingCache.RowCount || winSize < 0) throw new ArgumentOutOfRangeException();

            if (winSize == 0) return false;

			int orginalWinSize = winSize;
            // Clamps the window so it never reaches past the last row. Example: RowCount 100,
            // rowIndex 95 and winSize 20 gives winSize 6.
            if (rowIndex + winSize - 1 > scrollingCache.RowCount)
            {
                winSize = scrollingCache.RowCount - rowIndex + 1;
            }

            while (scrollingCache.IsRowCached(rowIndex))
            {
                ++rowIndex;
                if (--winSize == 0) return false; // In this case, all the rows have been cached
            }

            // This trims only cached rows at the end of the window. Cached rows in the middle stay
            // in the range and are fetched again.
            while (scrollingCache.IsRowCached(rowIndex + winSize - 1))
            {
                if (--winSize == 0) return false; // In this case, all the rows have been cached
            }

			// Only rows before rowIndex are reclaimed, and only up to the size requested. This
			// keeps the count of rows asked from the server close to what the caller wanted.
			while (rowIndex > 1 && winSize < orginalWinSize && !scrollingCache.IsRowCached(rowIndex - 1))
			{
				--rowIndex;
				++winSize;
			}

            return true;
        }

        internal virtual EntryListingRow[] GetRowsetData(HttpUrl url, int begin, int count, EntryDepth entryDepth)
        {
			MethodTracer.GetMethodTracer().TraceMethod();

            return GetRowsetData(url, null, begin, count, entryDepth);
        }

        /// <summary>
        /// Sends one XREPORT request and turns the reply into rows ordered like requiredColumns.
        /// Side effects: it updates continuationGuid, listingGuid, realPath, entryCounts,
        /// returnedColumns, and the row count. This throws once Close has been called, because the
        /// server-side continuation has already been released.
        /// </summary>
        internal virtual EntryListingRow[] GetRowsetData(HttpUrl url, IEnumerable<KeyValuePair<String, String>> requestHeaders, int begin, int count, EntryDepth entryDepth)
        {
			MethodTracer.GetMethodTracer().TraceMethod();

            if (isClosed)
            {
                throw new InvalidOperationException("This listing object is already closed");
            }

			// Only depth-one requests carry continue, filter, sort, and window elements. For other
			// depths the server gets just the columns, depth, and options.
			if (entryDepth == EntryDepth.One)
			{
				url.InsertQuery("continue", "T");
			}

			// Passing the continuation id back makes the server continue the same result set
			// instead of starting a new one.
			if (!String.IsNullOrEmpty(continuationGuid))
			{
				url.InsertQuery("continuationguid", continuationGuid);
			}

			if (setting.ExemptAutoClose)
			{
				url.InsertQuery("exemptautoclose", "T");
			}

			using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "XREPORT";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                request.Headers.Add("X-LF-Protocol", "report=3,2,1;lst=6,5,4,3,2,1");
                request.ReadWriteTimeout = TimeSpan.FromMinutes(2);

                // Check for input parameters in the requestHeader parameter
                if (requestHeaders != null)
                {
                    foreach (KeyValuePair<String, String> header in requestHeaders)
                    {
                        // Headers already set above, such as X-LF-Protocol, take precedence over
                        // the caller's headers with the same name.
                        if (!request.Headers.ContainsKey(header.Key))
                        {
                            request.Headers.Add(header.Key, header.Value);
                        }
                    }
                }
                

                XmlWriter xmlWriter = XmlWriter.Create(request.GetRequestStream());
                /* Request:

                  <LF:browse>
                            <columns>...</columns>
                            [<sortby>...</sortby>]
                            [<F:name sortasc="T|F" />]*
                            <depth>1</depth>
                            [<followshortcut>(T|F)</followshortcut>]
                            [<window>[n][,[end]]</window>]
                    </LF:browse>

                 */
                xmlWriter.WriteStartElement("LF", "browse", NS.LF);
                xmlWriter.WriteAttributeString("F", "xmlns", null, NS.FIELDS);
                xmlWriter.WriteStartElement("columns", NS.LF);
                // Columns are requested in requiredColumns order. Reply values are still matched
                // by column id or name below, not by position.
                foreach (ColumnSpecifier currentColumn in requiredColumns)
                {
                    if (currentColumn.ColumnType == SystemColumn.FieldColumn)
                    {
                        xmlWriter.WriteElementString("F", XmlUtil.ToWebDavName(currentColumn.FieldName), NS.FIELDS, "");
                    }
                    else
                    {
                        string systemColumnName = ColumnSpecifier.ColumnToString(currentColumn.ColumnType);
                        if (!String.IsNullOrEmpty(systemColumnName))
                        {
                            xmlWriter.WriteElementString("LF", systemColumnName, NS.LF, "");
                        }
                    }
                }
                xmlWriter.WriteEndElement();

                if (multiTargets != null)
                {
                    string allids = "";
                    foreach (int target in multiTargets)
                    {
                        if (allids != "")
                        {
                            allids +=  " ";
                        }
                        allids += target.ToString();
                    }
                    xmlWriter.WriteElementString("multitarget", NS.LF, allids);
                }

				if (entryDepth == EntryDepth.One)
				{
					if (setting.EntryFilter != EntryTypeFilter.ShowAll)
					{
						xmlWriter.WriteStartElement("filter", NS.LF);
						if (setting.EntryFilter == EntryTypeFilter.Folders)
						{
							xmlWriter.WriteElementString("fold", NS.LF, "");
						}
						else if (setting.EntryFilter == EntryTypeFilter.Documents)
						{
							xmlWriter.WriteElementString("doc", NS.LF, "");
						}
						else if (setting.EntryFilter == EntryTypeFilter.DocumentShortcuts)
						{
							xmlWriter.WriteElementString("docsc", NS.LF, "");
						}
						else if (setting.EntryFilter == EntryTypeFilter.FolderShortcuts)
						{
							xmlWriter.WriteElementString("foldsc", NS.LF, "");
						}
						else if (setting.EntryFilter == EntryTypeFilter.NotDocuments)
						{
							xmlWriter.WriteElementString("notdoc", NS.LF, "");
						}
						else if (setting.EntryFilter == EntryTypeFilter.NotFolders)
						{
							xmlWriter.WriteElementString("notfold", NS.LF, "");
						}
						else if (setting.EntryFilter == EntryTypeFilter.Shortcuts)
						{
							xmlWriter.WriteElementString("shortcut", NS.LF, "");
						}
						xmlWriter.WriteEndElement();
					}

					// Multi-column sort is used only when the server advertises it and more than
					// one sort column is set. Otherwise it falls back to the single SortColumn and
					// SortDirection.
					if (session.SupportedFeatures.Contains("multi-column-sort") && setting.SortColumnCount > 1)
					{
						xmlWriter.WriteStartElement("LF", "sortby", NS.LF);
						foreach (KeyValuePair<ColumnSpecifier, SortDirection> sortMap in setting.columnSorts)
						{
							if (sortMap.Key.ColumnType == SystemColumn.FieldColumn && !String.IsNullOrEmpty(sortMap.Key.FieldName))
							{
								xmlWriter.WriteStartElement("F", XmlUtil.ToWebDavName(sortMap.Key.FieldName), NS.FIELDS);
								xmlWriter.WriteAttributeString("sortasc", sortMap.Value == SortDirection.Ascending ? "T" : "F");
								xmlWriter.WriteEndElement();
							}
							else
							{
								string systemColumnName = ColumnSpecifier.ColumnToString(sortMap.Key.ColumnType);
								if (!String.IsNullOrEmpty(systemColumnName))
								{
									xmlWriter.WriteStartElement("LF", systemColumnName, NS.LF);
									xmlWriter.WriteAttributeString("sortasc", sortMap.Value == SortDirection.Ascending ? "T" : "F");
									xmlWriter.WriteEndElement();
								}
							}
						}
						xmlWriter.WriteEndElement();
					}
					else if (setting.SortColumn.ColumnType == SystemColumn.FieldColumn && !String.IsNullOrEmpty(setting.SortColumn.FieldName))
					{
						xmlWriter.WriteStartElement("sortby", NS.LF);
						xmlWriter.WriteElementString("F", XmlUtil.ToWebDavName(setting.SortColumn.FieldName), NS.FIELDS, "");
						xmlWriter.WriteEndElement();
						xmlWriter.WriteElementString("LF", "sortasc", NS.LF, (setting.SortDirection == SortDirection.Ascending ? "T" : "F"));
					}
					else
					{
						string systemColumnName = ColumnSpecifier.ColumnToString(setting.SortColumn.ColumnType);
						if (!String.IsNullOrEmpty(systemColumnName))
						{
							xmlWriter.WriteStartElement("sortby", NS.LF);
							xmlWriter.WriteElementString("LF", systemColumnName, NS.LF, "");
							xmlWriter.WriteEndElement();
							xmlWriter.WriteElementString("LF", "sortasc", NS.LF, (setting.SortDirection == SortDirection.Ascending ? "T" : "F"));
						}
					}
					
					xmlWriter.WriteElementString("omitoldversions", NS.LF, (setting.OmitOldVersions ? "T" : "F"));
					xmlWriter.WriteElementString("groupbyetype", NS.LF, (setting.GroupByEntryType ? "T" : "F"));
					xmlWriter.WriteElementString("includeshortcuts", NS.LF, (setting.IncludeShortcuts ? "T" : "F"));

					string str1 = begin.ToString(CultureInfo.InvariantCulture);
					string str2 = ",";
					// The window is an inclusive one-based range. Example: begin 401 and count 400
					// gives "401,800".
					string str3 = (begin + count - 1).ToString(CultureInfo.InvariantCulture);

					string window = str1 + str2 + str3;
					xmlWriter.WriteElementString("window", NS.LF, window);
				}

                xmlWriter.WriteElementString("depth", NS.LF, (entryDepth == EntryDepth.Children ? "0" : "1"));
                xmlWriter.WriteElementString("followshortcut", NS.LF, (setting.FollowShortcuts ? "T" : "F"));
                if (setting.ReturnEntryCounts)
                {
                    xmlWriter.WriteElementString("returnentrycounts", NS.LF, "T");
                }

                // Setting the Listing Guid
                if (!String.IsNullOrEmpty(listingGuid))
                {
                    xmlWriter.WriteElementString("listingid", NS.LF, listingGuid);
                }

                xmlWriter.WriteEndElement();
                xmlWriter.Close();


                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    if (response.GetResponseHeader("Content-Type") != "application/vnd.obnevio.lst")
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }

                    String realpath = response.GetResponseHeader("X-LF-Realname");
                    if (!String.IsNullOrEmpty(realpath))
                    {
                        this.realPath = EntryPath.ConvertFromUrl(realpath);
                    }

					// A continuation id is taken from X-LF-ContinuationGUID first, then from
					// X-LF-UUID. An empty header keeps the earlier id, so a follow-up request does
					// not lose it.
					String cont = response.GetResponseHeader("X-LF-ContinuationGUID");
					if (!String.IsNullOrEmpty(cont))
					{
						continuationGuid = cont;
					}
					else
					{
						cont = response.GetResponseHeader("X-LF-UUID");
						if (!String.IsNullOrEmpty(cont))
						{
							continuationGuid = cont;
						}
					}

                    String listingId = response.GetResponseHeader("X-LF-UUID");
                    if (!String.IsNullOrEmpty(listingId))
                    {
                        listingGuid = listingId;
                    }

                    // An empty body means no rows. maximumRow is set to 0 only if it is still
                    // unknown (-1), so an already known count is kept.
                    if (Int32.Parse(response.GetResponseHeader("Content-Length"), CultureInfo.InvariantCulture) == 0)
                    {
                        if (maximumRow == -1)
                        {
                            maximumRow = 0;
                        }
                        return new EntryListingRow[0];
                    }

                    Dictionary<ColumnSpecifier, int> systemColTypeToResultIndex;
                    List<ColumnValue[]> data;

                    using (EntryListReader lstn = new EntryListReader(response.GetResponseStream()))
                    {
                        if (!lstn.Parse())
                        {
                            throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                        }

                        this.entryCounts = lstn.EntryCounts;
                        data = lstn.GetValues();
                        this.returnedColumns = lstn.GetColumns();
                        systemColTypeToResultIndex = new Dictionary<ColumnSpecifier, int>(returnedColumns.Count);

                        for (int i = 0, Count = returnedColumns.Count; i < Count; ++i)
                        {
                            ColumnDefinition columnDef = returnedColumns[i];
                            ColumnSpecifier columnType;
                            if (columnDef.id == ColumnID.Property)
                            {
                                columnType = new ColumnSpecifier(columnDef.Name);
                            }
                            else
                            {
                                columnType = new ColumnSpecifier(ColumnSpecifier.ColumnIdToSystemColumn(columnDef.id));
                            }

                            // If the reply repeats a column, only its first position is kept,
                            // which later lookups use.
                            if (!systemColTypeToResultIndex.ContainsKey(columnType))
                            {
                                systemColTypeToResultIndex.Add(columnType, i);
                            }
                        }

                        Dictionary<String, Object> headers = lstn.GetHeaders();
                        if (headers.ContainsKey("entrylisting"))
                        {
                            Int32 tempRowSize = Convert.ToInt32(headers["entrylisting"]);
                            if (this.scrollingCache != null)
                            {
                                // A negative count from the server becomes 0 in the cache, but
                                // maximumRow keeps the raw value.
                                this.scrollingCache.RowCount = (tempRowSize > 0) ? tempRowSize : 0;
                            }
                            maximumRow = tempRowSize;
                        }
                        else
                        {
                            if (this.scrollingCache != null)
                            {
                                this.scrollingCache.RowCount = 0;
                            }
                        }
                    }

                    EntryListingRow[] result = new EntryListingRow[data.Count];

                    for (int i = 0, Count = data.Count; i < Count; ++i)
                    {
                        ColumnValue[] valueArray = (ColumnValue[])data[i];
                        // Rows are sized to systemColTypeToColIndex, which PrepareForSystemColumns
                        // builds from requiredColumns. Returned columns that were not requested
                        // are dropped, and requested columns the server omitted stay default.
                        ColumnValue[] reorgDatumArray = new ColumnValue[systemColTypeToColIndex.Count];

                        // Now re-order (re-sort) the values returned to the order requested
                        for (int j = 0, valueArrayLength = valueArray.Length; j < valueArrayLength; j++)
                        {
                            ColumnSpecifier columnType;

                            if (valueArray[j].id == ColumnID.Property)
                            {
                                columnType = new ColumnSpecifier(valueArray[j].name);
                            }
                            else
                            {
                                columnType = new ColumnSpecifier(ColumnSpecifier.ColumnIdToSystemColumn(valueArray[j].id));
                            }

                            int newIndex;
                            if (systemColTypeToColIndex.TryGetValue(columnType, out newIndex))
                            {
                                reorgDatumArray[newIndex] = valueArray[j];
                            }
                        }

                        result[i] = new EntryListingRow(this, reorgDatumArray);

                        // Now handle some special cases
                        for (int matchIdx = 0, fieldCount = requiredColumns.Count; matchIdx < fieldCount; matchIdx++)
                        {
                            if (requiredColumns[matchIdx].IsSystemColumn)
                            {
                                if ( requiredColumns[matchIdx].ColumnType == SystemColumn.HasSignature)
                                {                                    
                                    ColumnSpecifier docSigCount = new ColumnSpecifier(SystemColumn.DocSignatureCount);
                                    int docSigPosition = 0;
                                    if (!systemColTypeToResultIndex.TryGetValue(docSigCount, out docSigPosition)) break;
                                    if (valueArray[docSigPosition].value is Int32)
                                    {
                                        reorgDatumArray[matchIdx].value = ((Int32)valueArray[docSigPosition].value > 0);
                                    }
                                    else
                                    {
                                        reorgDatumArray[matchIdx].value = false;
                                    }
                                    break;
                                }
                            }
                        }
                    }


                    return result;
                }
            }
        }

        private static int CacheLoadRowCallBack(EntryListingBase caller, int rowIndex)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Loads a window of MinRowsRequested * 2 rows, starting MinRowsRequested rows before
            // the missing row and clamped to row 1, so scrolling either way from rowIndex finds
            // cached neighbours. With the default 400 and rowIndex 1000 the request covers rows
            // 600 to 1399, and PreloadData then trims it to the uncached part.
            return caller.PreloadData((rowIndex - caller.MinRowsRequested > 1) ? rowIndex - caller.MinRowsRequested : 1, caller.MinRowsRequested * 2);
        }

        internal virtual int GetIdOfRow(int rowIndex)
        {
			MethodTracer.GetMethodTracer().TraceMethod();

            return (int)GetDatum(rowIndex, SystemColumn.Id);
		}

        internal object GetFieldDatum(EntryListingRow rowArray, string fieldName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            for (int i = 0, Count = requiredColumns.Count; i < Count; ++i)
            {
                if (String.Equals(requiredColumns[i].FieldName, fieldName, StringComparison.OrdinalIgnoreCase))
                {
                    return (Object)rowArray[i];
                }
            }

            return null;
        }

		/// <summary>
		/// Adds the system columns which are needed for the listing.
		/// </summary>
		protected virtual void PrepareForSystemColumns()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			// Rebuilds the column list. Caller columns come first in their own order, so column
			// numbers match settings.columns. The columns this class needs internally are appended
			// without duplicates.
			requiredColumns.Clear();

			foreach (ColumnSpecifier cur in setting.columns)
			{
				if (!requiredColumns.Contains(cur)) requiredColumns.Add(cur);
			}

			ColumnSpecifier col;

			// Required for internal use
			col = new ColumnSpecifier(SystemColumn.Name);
			if (!requiredColumns.Contains(col)) requiredColumns.Add(col);

			col = new ColumnSpecifier(SystemColumn.Id);
			if (!requiredColumns.Contains(col)) requiredColumns.Add(col);

			col = new ColumnSpecifier(SystemColumn.ParentId);
			if (!requiredColumns.Contains(col)) requiredColumns.Add(col);

			col = new ColumnSpecifier(SystemColumn.EntryType);
			if (!requiredColumns.Contains(col)) requiredColumns.Add(col);

			col = new ColumnSpecifier(SystemColumn.LinkType);
			if (!requiredColumns.Contains(col)) requiredColumns.Add(col);

			// This column is needed for returning entry info
			col = new ColumnSpecifier(SystemColumn.ElecFileSize);
			if (!requiredColumns.Contains(col)) requiredColumns.Add(col);

			// This column is also needed to determine properties of fieldtypes like multivalue
			col = new ColumnSpecifier(SystemColumn.Extension);
			if (!requiredColumns.Contains(col)) requiredColumns.Add(col);

			// Check if version exists so we can make a comparison against latest version
			col = new ColumnSpecifier(SystemColumn.Version);
			// IsLatestVersion is added only when Version is requested, because it is used only to
			// mark the latest version in the version text.
			if (requiredColumns.Contains(col))
			{
				col = new ColumnSpecifier(SystemColumn.IsLatestVersion);
				if (!requiredColumns.Contains(col)) requiredColumns.Add(col);
			}

			// Signature count is returned instead of HasSignature
			// Add the signature count if the column exists
			col = new ColumnSpecifier(SystemColumn.HasSignature);
			// The server reports a signature count rather than HasSignature, so the count column
			// is required whenever HasSignature is requested.
			if (requiredColumns.Contains(col))
			{
				col = new ColumnSpecifier(SystemColumn.DocSignatureCount);
				if (!requiredColumns.Contains(col)) requiredColumns.Add(col);
			}

			// Just to be sure the sort column is included in the requested column set
			// If the listing does not contain the sort column, it will not sort correctly
			if (!requiredColumns.Contains(setting.SortColumn)) requiredColumns.Add(setting.SortColumn);

			// The index map must be rebuilt whenever requiredColumns changes. GetRowsetData and
			// GetValueWithSystemColumn both look up positions through it.
			systemColTypeToColIndex.Clear();
			for (int i = 0; i < requiredColumns.Count; i++)
			{
				systemColTypeToColIndex.Add(requiredColumns[i], i);
			}
		}

		internal string GetFieldDatumAsString(EntryListingRow rowArray, string fieldName)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			object val = GetFieldDatum(rowArray, fieldName);
			ColumnDefinition columnDefinition = GetFieldColumnDefinition(fieldName);
			if (columnDefinition == null)
			{
				throw new ArgumentOutOfRangeException("fieldName");
			}

			return FormatValueToString(val, columnDefinition);
		}

		internal object GetDatumByColumn(EntryListingRow rowArray, int column)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (column >= requiredColumns.Count || column < 0)
			{
				throw new ArgumentOutOfRangeException("column");
			}

			if (requiredColumns[column].ColumnType != SystemColumn.FieldColumn)
			{
				return GetStandardDatum(rowArray, requiredColumns[column].ColumnType);
			}
			else if (!String.IsNullOrEmpty(requiredColumns[column].FieldName))
			{
				return GetFieldDatum(rowArray, requiredColumns[column].FieldName);
			}
			return null;
		}

		internal virtual string GetDatumByColumnAsString(EntryListingRow rowArray, int column)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (column >= requiredColumns.Count || column < 0)
			{
				throw new ArgumentOutOfRangeException("column");
			}

			if (requiredColumns[column].ColumnType != SystemColumn.FieldColumn)
			{
				return GetStandardDatumAsString(rowArray, requiredColumns[column].ColumnType);
			}
			else if (!String.IsNullOrEmpty(requiredColumns[column].FieldName))
			{
				return GetFieldDatumAsString(rowArray, requiredColumns[column].FieldName);
			}
			return null;
		}

		/// <summary>
		/// Converts a raw cell into its typed value for the column, such as a color, rights enum,
		/// security identifier, Int64 size, Int32 count, local date, or boolean. Null means the
		/// cell is blank or does not apply to this entry type.
		/// </summary>
		internal virtual object GetStandardDatum(EntryListingRow rowArray, SystemColumn columnType)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			object val = GetValueWithSystemColumn(rowArray, columnType);
			if (val == null)
			{
				return null;
			}

			switch (columnType)
			{
				case SystemColumn.Color:
				case SystemColumn.TemplateColor:
					return Obnevio.RepositoryAccess.Common.LfColor.FromBgr((int)val);

				case SystemColumn.FeatureRights:
					return (FeatureRights)(Int32)val;

				case SystemColumn.AccessRights:
					return (EntryRights)(Int32)val;

				case SystemColumn.EntryType:
					return (EntryType)(Int32)val;

				case SystemColumn.CreatorSid:
				case SystemColumn.PLockOwnerSid:
				case SystemColumn.LockOwnerSid:
				case SystemColumn.OwnerSid:
				case SystemColumn.ModifierSid:
				case SystemColumn.CheckedOutBySid:
				case SystemColumn.CheckedOutBySid2:
					byte[] data = (byte[])val;
					// Byte arrays whose length is not strictly between the identifier's minimum
					// and maximum binary lengths are treated as having no identifier.
					if (data.Length <= LFSecurityIdentifier.MinBinaryLength || data.Length >= LFSecurityIdentifier.MaxBinaryLength)
					{
						return null;
					}
					return new LFSecurityIdentifier(data, 0);

					// BigIntegers
				case SystemColumn.ElecFileSize:
				case SystemColumn.TotalDocSize:
					return Convert.ToInt64(val, CultureInfo.InvariantCulture);

					// Integer
				case SystemColumn.PageCount:
				case SystemColumn.HighestPage:
				case SystemColumn.VolumeId:
				case SystemColumn.TemplateId:
				case SystemColumn.OcrPageCount:
				case SystemColumn.Version:
				case SystemColumn.LatestRevision:
				case SystemColumn.ClassificationLevel:
				case SystemColumn.DocSignatureCount:
				case SystemColumn.UAreaEntryPos:
					return Convert.ToInt32(val, CultureInfo.InvariantCulture);
				
					// Parent Id
				case SystemColumn.ParentId:
					return Convert.ToInt32(val, CultureInfo.InvariantCulture);

					// Dates
				case SystemColumn.CreationDate:
				case SystemColumn.LastModified:
				case SystemColumn.EdocLastModified:
				case SystemColumn.UAreaEntryModified:
				case SystemColumn.RecycleDate:
					// Assume server time in UTC, cast and convert to local time
					return Session.GetSessionLocale().ToLocalTime((DateTime)val);

					// Booleans
				case SystemColumn.IsLatestVersion:
				case SystemColumn.IsIndexed:
				case SystemColumn.EntryLinks:
				case SystemColumn.IsNotIndexable:
				case SystemColumn.IsFrozen:
				case SystemColumn.IsClosed:
				case SystemColumn.IsCutoff:
				case SystemColumn.IsVital:
				case SystemColumn.IsVersioned:
				case SystemColumn.IsCheckedOut:
				case SystemColumn.IsAutoversionChildren:
				case SystemColumn.IsDispositioned:
				case SystemColumn.HasEdoc:
				case SystemColumn.HasText:
				case SystemColumn.HasImage:
				case SystemColumn.HasThumbnail:
				case SystemColumn.HasLocation:
				case SystemColumn.IsMigrating:
					return Convert.ToBoolean(val, CultureInfo.InvariantCulture);

				// Alt Edoc, Signature Counts
				case SystemColumn.HasAltEdoc:
					return Convert.ToBoolean(val, CultureInfo.InvariantCulture);
				case SystemColumn.HasSignature:
					Int32 sigCount = Convert.ToInt32(val, CultureInfo.InvariantCulture);
					return (sigCount > 0);
			
					// If none of the types above, the value (default string) is returned
				default:
					return (Object)val;
			}
		}

		/// <summary>
		/// Turns a cell into display text. Blank or unknown values become "", and any conversion
		/// failure also returns "" through the catch below, so a bad cell never throws to the
		/// caller.
		/// </summary>
		internal virtual String GetStandardDatumAsString(EntryListingRow rowArray, SystemColumn columnType)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			object val = GetStandardDatum(rowArray, columnType);
			if (val == null)
			{
				return "";
			}
			string s = val as string;
			if (s != null)
			{
				return s;
			}

			String result = "";

			// Finds where the server returned this system column, because formatting uses the
			// returned column definition. If the column is not found, the result is "".
			int retIndex = -1;
			for (int i = 0; i < returnedColumns.Count; i++)
			{
				if (returnedColumns[i].id != ColumnID.Property &&
					ColumnSpecifier.ColumnIdToSystemColumn(returnedColumns[i].id) == columnType)
				{
					retIndex = i;
					break;
				}
			}

			try
			{
				switch (columnType)
				{
					case SystemColumn.AccessRights:
						return ObnevioResource.EntryRightsToString((EntryRights)val);

					case SystemColumn.FeatureRights:
						return ObnevioResource.FeatureRightsToString((FeatureRights)val);

					case SystemColumn.EntryType:
						EntryType type = (EntryType)val;
						if (type == EntryType.Shortcut)
						{
							object linkType = GetValueWithSystemColumn(rowArray, SystemColumn.LinkType);
							if (linkType != null)
							{
								// make sure the link type is an integer
								if (linkType.GetType() == typeof(Int32) || linkType.GetType() == typeof(Int16))
								{
									// A shortcut is described by the type of its target.
									type = (EntryType)linkType;
								}
							}
						}

						if (type == EntryType.RecordSeries)
						{
							result = Resources.IDS_ENTRY_TYPE_RECSERIES;
						}
						else if (type == EntryType.Folder)
						{
							if (GetValueWithSystemColumn(rowArray, SystemColumn.RecordFolderId) == null)
							{
								result = Resources.IDS_ENTRY_TYPE_FOLDER;
							}
							else
							{
								result = Resources.IDS_ENTRY_TYPE_RECFOLDER;
							}
						}
						else if (type == EntryType.Document)
						{
							object extObj = GetValueWithSystemColumn(rowArray, SystemColumn.Extension);
							if (extObj != null && extObj.GetType() == typeof(String) && (String)extObj != "")
							{
								// Registry lookups are cached per extension for the life of the
								// listing, including empty results.
								if (nativeFileTypes.ContainsKey(extObj.ToString()))
								{
									result = nativeFileTypes[extObj.ToString()];
								}
								else
								{
									result = GetNativeFileType(extObj.ToString());
									nativeFileTypes[extObj.ToString()] = result;
								}
							}
							else
							{
								result = Resources.IDS_ENTRY_TYPE_DOCUMENT;
							}
						}
						else
						{
							result = Resources.IDS_ENTRY_TYPE_UNKNOWN;
						}

						// An empty type name, from a document whose extension has no registered
						// file type, falls back to the electronic document label when the row has
						// an Int64 file size.
						if (result.Length == 0)
						{
							object elecSize = GetValueWithSystemColumn(rowArray, SystemColumn.ElecFileSize);
							if (elecSize != null && elecSize.GetType() == typeof(Int64))
							{
								result = Resources.IDS_ENTRY_TYPE_ELECT_DOCUMENT;
							}
						}

						return result;

					case SystemColumn.OcrPageCount:
						switch ((OcrState)val)
						{
							case OcrState.AllPages:
								return Resources.IDS_OCR_STATE_ALL;
							case OcrState.SomePages:
								return Resources.IDS_OCR_STATE_SOME;
							case OcrState.EmptyDocument:
								return Resources.IDS_OCR_STATE_NOPAGES;
							case OcrState.None:
								return Resources.IDS_OCR_STATE_NONE;
							default:
								return "";
						}

					case SystemColumn.Version:

						// Version 0 is shown as blank, and the latest version is wrapped in the
						// IDS_VERSION_IS_LATEST text.
						if ((int)val == 0)
						{
							return "";
						}

						object isLatestObj = GetValueWithSystemColumn(rowArray, SystemColumn.IsLatestVersion);
						bool isLatest = isLatestObj != null ? Convert.ToBoolean(isLatestObj) : false;
						if (retIndex < 0)
						{
							return "";
						}

						ColumnDefinition columnDef = returnedColumns[retIndex];
						String valueStr = FormatValueToString(val, columnDef);
						
						if (isLatest)
						{
							String[] parameters =
								{
									valueStr
								};

							return ObnevioResource.GetFormatedString(Resources.IDS_VERSION_IS_LATEST, parameters);
						}
						else
						{
							return valueStr;
						}

					case SystemColumn.CreatorSid:
					case SystemColumn.PLockOwnerSid:
					case SystemColumn.LockOwnerSid:
					case SystemColumn.OwnerSid:
					case SystemColumn.ModifierSid:
					case SystemColumn.CheckedOutBySid:
					case SystemColumn.CheckedOutBySid2:
						return val.ToString();

					case SystemColumn.DispositionType:
						switch ((Records.RetentionType)val)
						{
							case Records.RetentionType.Event:
								return Resources.IDS_DISPOSITION_TYPE_EVENT;
							case Records.RetentionType.Time:
								return Resources.IDS_DISPOSITION_TYPE_TIME;
							case Records.RetentionType.TimeAndEvent:
								return Resources.IDS_DISPOSITION_TYPE_TIME_EVENT;
							case Records.RetentionType.Superseded:
								return Resources.IDS_DISPOSITION_TYPE_SUPERSEDED;
							case Records.RetentionType.LinkedDisposition:
								return Resources.IDS_DISPOSITION_TYPE_LINKED_DISPOSITION;
							case Records.RetentionType.Interval:
								return Resources.IDS_DISPOSITION_TYPE_INTERVAL;
							case Records.RetentionType.IntervalAndEvent:
								return Resources.IDS_DISPOSITION_TYPE_INTERVAL_EVENT;
							default:
								return "";
						}

					case SystemColumn.DispositionAction:
						switch ((Records.DispositionType)val)
						{
							case Records.DispositionType.Accession:
								return Resources.IDS_DISPOSITION_ACTION_ACCESSION;
							case Records.DispositionType.Destroy:
								return Resources.IDS_DISPOSITION_ACTION_DESTROY;
							case Records.DispositionType.None:
								return Resources.IDS_DISPOSITION_ACTION_NONE;
						}
						break;

					case SystemColumn.Color:
					case SystemColumn.TemplateColor:
						return ((Common.LfColor)val).ToString();

					case SystemColumn.IsLatestVersion:
					case SystemColumn.IsVersioned:
					case SystemColumn.IsCheckedOut:
					case SystemColumn.HasEdoc:
					case SystemColumn.HasText:
					case SystemColumn.HasImage:
					case SystemColumn.HasThumbnail:
					case SystemColumn.HasLocation:
					case SystemColumn.HasSignature:
						// For some columns, such as version, they should be blank for folders and record series
						object linkTypeDate = GetValueWithSystemColumn(rowArray, SystemColumn.LinkType);
						if (linkTypeDate != null)
						{
							// make sure the link type is an integer
							if (linkTypeDate.GetType() == typeof(Int32) || linkTypeDate.GetType() == typeof(Int16))
							{
								EntryType typeDate = (EntryType)linkTypeDate;
								if (typeDate == EntryType.Folder || typeDate == EntryType.RecordSeries)
								{
									return "";
								}
							}
						}
						return (bool)val ? Resources.IDS_YES : Resources.IDS_NO;

					case SystemColumn.IsIndexed:
					case SystemColumn.EntryLinks:
					case SystemColumn.IsNotIndexable:
					case SystemColumn.IsFrozen:
					case SystemColumn.IsClosed:
					case SystemColumn.IsCutoff:
					case SystemColumn.IsVital:
					case SystemColumn.IsAutoversionChildren:
					case SystemColumn.IsDispositioned:
					case SystemColumn.IsMigrating:
						return (bool)val ? Resources.IDS_YES : Resources.IDS_NO;

						// These values can be blank for certain entry types
					case SystemColumn.ElecFileSize:
					case SystemColumn.TotalDocSize:
						// A size or count of 0 is shown as blank rather than "0". Other values
						// fall through to the column's own formatting.
						if ((Int64)val == 0)
						{
							return "";
						}
						break;

					case SystemColumn.PageCount:
					case SystemColumn.HighestPage:
					case SystemColumn.VolumeId:
					case SystemColumn.TemplateId:
					case SystemColumn.LatestRevision:
					case SystemColumn.ClassificationLevel:
					case SystemColumn.DocSignatureCount:
						if ((int)val == 0)
						{
							return "";
						}
						break;
				}

				// Convert the value to a string using the provided column information
				if (retIndex < 0)
				{
					return "";
				}

				return FormatValueToString(val, returnedColumns[retIndex]);
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Formats a value using the server's column type for system columns, or the field type for
		/// metadata fields. String and list values are returned as they are. Everything else goes
		/// through FieldInfo with the session locale.
		/// </summary>
		private String FormatValueToString(object value, ColumnDefinition column)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (value == null)
			{
				return "";
			}
			string s = value as string;
			if (s != null)
			{
				return s;
			}

			FieldType ftype = column.FieldType;
			if (column.id != ColumnID.Property)
			{
				if (column.type == ColumnDataType.Int8)
				{
					ftype = FieldType.LongInteger;
				}
				else if (column.type == ColumnDataType.Int || column.type == ColumnDataType.Double ||
						column.type == ColumnDataType.Decimal || column.type == ColumnDataType.Hresult)
				{
					ftype = FieldType.Number;
				}
				else if (column.type == ColumnDataType.Blob)
				{
					ftype = FieldType.Blob;
				}
				else if (column.type == ColumnDataType.Date)
				{
					ftype = FieldType.Date;
				}
				else if (column.type == ColumnDataType.DateTime)
				{
					ftype = FieldType.DateTime;
				}
				else if (column.type == ColumnDataType.Time)
				{
					ftype = FieldType.Time;
				}
				else if (column.type == ColumnDataType.String)
				{
					return value.ToString();
				}
			}
			else
			{
				if (ftype == FieldType.String || ftype == FieldType.List)
				{
					return value.ToString();
				}
			}
			FieldInfo fieldInfo = new FieldInfo(ftype);
			fieldInfo.isMultiValue = column.IsMultiValued;
			fieldInfo.format = column.Format;
			if (!String.IsNullOrEmpty(column.FormatPattern))
			{
				fieldInfo.formatPattern = column.FormatPattern;
			}
			if (!String.IsNullOrEmpty(column.Currency))
			{
				fieldInfo.currency = column.Currency;
			}
			return fieldInfo.ValueToString(value, session.GetSessionLocale());
		}

		/// <summary>
		/// Returns null for columns that do not apply to the entry's type, using the link type for
		/// shortcuts. Callers rely on this to show those cells as blank. This requires the
		/// EntryType and LinkType columns, which PrepareForSystemColumns always adds. Without them,
		/// the indexer throws KeyNotFoundException.
		/// </summary>
		private object GetValueWithSystemColumn(EntryListingRow rowArray, SystemColumn columnType)
		{
			if (rowArray == null)
			{
				return null;
			}

			MethodTracer.GetMethodTracer().TraceMethod();

			int entryTypeIdx = systemColTypeToColIndex[new ColumnSpecifier(SystemColumn.EntryType)];
			EntryType type = (EntryType)rowArray[entryTypeIdx];

			if (type == EntryType.Shortcut)
			{
				int linkTypeIdx = systemColTypeToColIndex[new ColumnSpecifier(SystemColumn.LinkType)];
				type = (EntryType)rowArray[linkTypeIdx];
			}

			if (type == EntryType.Document)
			{
				if (columnType == SystemColumn.HasChildFolders || columnType == SystemColumn.IsAutoversionChildren)
				{
					return null;
				}
			}
			else if (type == EntryType.RecordSeries || type == EntryType.Folder)
			{
				if (columnType == SystemColumn.DocSignatureCount || columnType == SystemColumn.ElecFileSize ||
					columnType == SystemColumn.HasEdoc || columnType == SystemColumn.HasImage || columnType == SystemColumn.HasLocation ||
					columnType == SystemColumn.HasSignature || columnType == SystemColumn.HasText || columnType == SystemColumn.HasThumbnail ||
					columnType == SystemColumn.HighestPage || columnType == SystemColumn.HitCount || columnType == SystemColumn.IsCheckedOut ||
					columnType == SystemColumn.IsLatestVersion || columnType == SystemColumn.LatestRevision || columnType == SystemColumn.OcrPageCount ||
					columnType == SystemColumn.PageCount || columnType == SystemColumn.TotalDocSize || columnType == SystemColumn.Version ||
					columnType == SystemColumn.HasAltEdoc)
				{
					return null;
				}
			}

			SystemColumn searchColType;
			// HasSignature reads the signature count column, and GetStandardDatum turns the count
			// into a boolean.
			if (columnType == SystemColumn.HasSignature)
			{
				searchColType = SystemColumn.DocSignatureCount;
			}
			else
			{
				searchColType = columnType;
			}

			ColumnSpecifier columnSpec = new ColumnSpecifier(searchColType);
			int index;
			if (systemColTypeToColIndex.TryGetValue(columnSpec, out index))
			{
				return rowArray[index];
			}
			return null;
		}

		public void Dispose()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			Close();
		}

		#region IEnumerable<EntryListingRow> Members

		public IEnumerator<EntryListingRow> GetEnumerator()
		{
			return new Enumerator(this);
		}

		#endregion 

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new Enumerator(this);
		}

		#endregion

		internal sealed class Enumerator : IEnumerator, IEnumerator<EntryListingRow>, IDisposable
		{
			private int currentRow = 0;
			private EntryListingBase entryListing;

			public Enumerator(EntryListingBase listingBase)
			{
				if (listingBase == null)
				{
					throw new ArgumentNullException("listingBase");
				}
				entryListing = listingBase;
			}

			#region IEnumerator Members

			Object System.Collections.IEnumerator.Current
			{
				get { return entryListing.GetRowData(this.currentRow); }
			}

			public void Dispose()
			{
			}

			/// <summary>
			/// Stops after RowCount rows. A repository error while reading a row also ends the
			/// enumeration instead of being thrown. On a forward-only listing, each row read goes
			/// through the cursor advancement rule.
			/// </summary>
			public bool MoveNext()
			{
				++currentRow;
				if (currentRow > entryListing.RowCount)
				{
					return false;
				}
				try
				{
					entryListing.GetRowData(this.currentRow);
				}
				catch (ObnevioRepositoryException)
				{
					return false;
				}
				return true;
			}

			public void Reset()
			{
				this.currentRow = 0;
			}

			#endregion

			#region IEnumerator<EntryListRow> Members
			public EntryListingRow Current
			{
				get { return entryListing.GetRowData(this.currentRow); }
			}
			#endregion
		}
	}
}
