using System;
using System.Collections.Generic;
using System.Xml;
using System.Security;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;


namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// ListingBase is the base class that contains the functionality to retrieve,
	/// cache, and enumerate a repository listing. It is also extended to provide 
	/// listing-specific functionality.
	/// </summary>
	///
	/// <typeparam name="T">The type of the row elements in the listing.</typeparam>
	///
	public abstract class ListingBase<T> : MarshalByRefObject, IListingBase<T>,
		IEnumerable<T>, System.Collections.IEnumerable, IDisposable,
		System.Runtime.Serialization.ISerializable
	{
		// Retrieves the client session
		private ISession mySession;

		// Contains the indexes and IDs of the marked rows in the listing
		private SortedDictionary<int, int> markedRows;
		// Enumerator for walking through the marked row index
		private SortedDictionary<int, int>.Enumerator itorMarkedRow;

		// The total number of rows in the listing
		protected int rowCount_ = 0;

		// Cache limit for the listing
		private int cacheLimit = 500;
		// The URI the listing object will make the initial request from
		private string initUri;
		// Boolean flag indicating whether the listing has been loaded
		private bool isLoaded;
		// True if listing was transfered sequentially rows from the 1st, false if from the last
		private bool forward = true;

		// Cache for row data; the row index is the hash key
		private SortedDictionary<int, Object[]> rowCache;

		// Retrieves the server session
		private IListingBase<T> Interface
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Intializes a new instance of the ListingBase class.
		/// </summary>
		///
		/// <param name="initUri">
		/// A string containing the URI that the listing object will be constructed from.
		/// </param>
		/// 
		/// <param name="session">
		/// A <c>ISession</c> object through which server operations will be handled.
		/// </param>
		///
		/// <include file='../Central/Examples_LA.xml' path='RepositoryAccess/AbstractListing/Constructor/example' />
		///
		/// <exception cref="T:System.ArgumentNullException">
		/// Thrown when the <c>session</c> parameter is a null reference.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		protected ListingBase(string initUri, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			rowCache = new SortedDictionary<int, Object[]>();
			// Initialize the marked row lists
			markedRows = new SortedDictionary<int, int>();
			// The iterator is a snapshot enumerator. After markedRows changes, call
			// ResetMarkedRowIterator before GetNextMarkedRow. A SortedDictionary enumerator throws
			// InvalidOperationException on MoveNext once its dictionary has been modified.
			itorMarkedRow = markedRows.GetEnumerator();

			// Set initial member vars
			this.initUri = initUri;
			this.mySession = session;

			// Get the initial data from the server. The first response will indicate
			// exactly how many rows are in the listing.
			InitializeListing();
		}

		protected ListingBase(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
		{
			// Only the session, marks, count, limit, URI and direction are restored. isLoaded is
			// false and the cache is empty, so the first call that initializes the listing fetches
			// initUri from the server again.
			mySession = (Session)info.GetValue("Session", typeof(Session));

			// Marks travel as a KeyValuePair array rather than as the dictionary. This mirrors
			// GetObjectData, and the key names must stay identical on both sides.
			KeyValuePair<int, int>[] pairs = (KeyValuePair<int, int>[])info.GetValue("MarkedRows", typeof(KeyValuePair<int, int>[]));
			markedRows = new SortedDictionary<int, int>();
			for (int i = 0; i < pairs.Length; i++)
			{
				markedRows[pairs[i].Key] = pairs[i].Value;
			}
			// The marked-row iterator is not serialized, so a restored object starts before the
			// first marked row.
			itorMarkedRow = markedRows.GetEnumerator();

			// This restored count is kept only if the first fetch after deserializing returns no
			// row-count header and the restored value is positive.
			rowCount_ = (int)info.GetValue("rowCount", typeof(int));
			cacheLimit = (int)info.GetValue("cacheLimit", typeof(int));

			initUri = (string)info.GetValue("initUri", typeof(string));
			isLoaded = false;
			forward = (bool)info.GetValue("forward", typeof(bool));

			this.rowCache = new SortedDictionary<int, Object[]>();
		}

		// Object data for serialization
		[SecurityCritical]
		public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
		{
			// The property casts the stored ISession to Session, so serialization requires the
			// concrete Session type. The deserializing constructor reads it back with the same
			// type.
			info.AddValue("Session", this.Session);

			KeyValuePair<int, int>[] pairs = new KeyValuePair<int, int>[this.markedRows.Count];
			this.markedRows.CopyTo(pairs, 0);
			info.AddValue("MarkedRows", pairs);

			info.AddValue("rowCount", this.rowCount_);
			info.AddValue("cacheLimit", this.cacheLimit);

			info.AddValue("initUri", this.initUri);
			info.AddValue("forward", this.forward);
		}

		/// <summary>
		/// Returns the associated server session.
		/// </summary>
		/// 
		/// <returns>
		/// The server session that owns this listing object.
		/// </returns>
		///
		/// <include file='../Central/Examples_LA.xml' path='RepositoryAccess/AbstractListing/Session/example' />
		///
		public Session Session
		{
			get
			{
				// Cast to the concrete Session type. An ISession of another type fails here with
				// InvalidCastException.
				return (Session)Interface.Session;
			}
		}

		ISession IListingBase<T>.Session
		{
			get
			{
				return mySession;
			}
		}

		/// <summary>
		/// Gets or sets the maximum size of the client cache for the listing,
		/// in terms of number of rows. If the number of row entries exceeds the
		/// cache limit, the least recently accessed row that is not currently
		/// marked will be removed from the cache. Setting the cache limit to 0
		/// indicates that there is no cache limitation for the listing.
		/// </summary>
		/// 
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// Thrown when an attempt is made to set the cache limit to a negative value.
		/// </exception>
		public int CacheLimit
		{
			get
			{
				return cacheLimit;
			}

			set
			{
				// Only positive limits are accepted. The cache code still treats a limit of 0 or
				// less as unlimited.
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}

				cacheLimit = value;
			}
		}

		/// <summary>
		/// Retrieves the total number of rows in the listing.
		/// </summary>
		/// 
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		/// <include file='../Central/Examples_LA.xml' path='RepositoryAccess/AbstractListing/RowCount/example' />
		///
		public int RowCount
		{
			get
			{
				return rowCount_;
			}
		}

		/// <summary>
		/// Gets a collection of the indexes of the marked rows in the listing.
		/// </summary>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		/// <include file='../Central/Examples_LA.xml' path='RepositoryAccess/AbstractListing/GetMarkedIndexCollection/example' />
		///
		public ICollection<int> MarkedRows
		{
			get
			{
				// "markedRows" contains the marked row index and its ID (4:1022, 10:1055, etc).  
				// Since "markedRows" is a SortedDictionary, the row index will be sorted 
				// when a call "Keys" is invoked and return a KeyCollection.  It probably makes 
				// sense to allow user to access the value by keys.
				return markedRows.Keys;
			}
		}

		/// <summary>
		/// Gets a collection of the IDs of the marked rows in the listing.
		/// </summary>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		/// <include file='../Central/Examples_LA.xml' path='RepositoryAccess/AbstractListing/GetMarkedIdCollection/example' />
		///
		public ICollection<int> MarkedIds
		{
			get
			{
				return markedRows.Values;
			}
		}

		/// <summary>
		/// Retrieves the total number of rows currently in the marked list.
		/// </summary>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		/// <include file='../Central/Examples_LA.xml' path='RepositoryAccess/AbstractListing/MarkedRowCount/example' />
		///
		public int MarkedRowCount
		{
			get
			{
				return markedRows.Count;
			}
		}

		/// <summary>
		/// Resets the position of the iterator to the first marked row in the listing.
		/// </summary>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		/// <include file='../Central/Examples_LA.xml' path='RepositoryAccess/AbstractListing/ResetMarkedRowIterator/example' />
		///
		public void ResetMarkedRowIterator()
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			InitializeListing();
			// A fresh enumerator starts before the first marked row in ascending index order. This
			// is also the way to resume after any mark or unmark.
			itorMarkedRow = markedRows.GetEnumerator();
		}

		/// <summary>
		/// Provides a forward-only iterator for the marked rows in the listing.
		///
		/// Visual Basic programmers should use the <see cref="M:Obnevio.RepositoryAccess.ListingBase`1.GetNextMarkedRow(System.Int32@,System.Int32@)"/>function.
		/// </summary>
		///
		/// <param name="rowIndex">
		/// Upon success, this out parameter will contain the listing row index
		/// of the next marked row.  If there are no more rows, this will be set to 
		/// zero.
		/// </param>
		///
		/// <param name="itemId">
		/// Upon success, this out parameter will contain the listing row ID
		/// of the next marked row.  If there are no more rows, this will be set to 
		/// zero.
		/// </param>
		///
		/// <returns>
		/// True if the iterator has not exceeded the last marked row, false otherwise.
		/// </returns>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		/// <include file='../Central/Examples_LA.xml' path='RepositoryAccess/AbstractListing/GetNextMarkedRow/example' />
		///
		public bool GetNextMarkedRow(out int rowIndex, out int itemId)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			InitializeListing();

			// Returns marks in ascending row index because markedRows is sorted by key. Once the
			// iterator is exhausted, every later call returns false with both outputs 0 until
			// reset.
			if (itorMarkedRow.MoveNext())
			{
				rowIndex = itorMarkedRow.Current.Key;
				itemId = itorMarkedRow.Current.Value;
				return true;
			}

			// 0 is never a valid row index, since indexes run from 1 to rowCount_, so it cannot be
			// mistaken for a real row.
			rowIndex = 0;
			itemId = 0;
			return false;
		}

		/// <summary>
		/// Add a row to the list of marked rows.
		/// </summary>
		///
		/// <param name="rowIndex">
		/// The row to mark.
		/// </param>
		///
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// Thrown when the row index is not within the bounds of the listing.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		/// <include file='../Central/Examples_LA.xml' path='RepositoryAccess/AbstractListing/MarkRow/example' />
		///
		public void MarkRow(int rowIndex)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			InitializeListing();

			// Row indexes are 1-based, so 0 and rowCount_ + 1 are both rejected.
			if (rowIndex < 1 || rowIndex > rowCount_)
			{
				throw new ArgumentOutOfRangeException("rowIndex");
			}

			// Marking an already marked row replaces its stored ID rather than adding a duplicate.
			markedRows[rowIndex] = GetIDByRow(rowIndex);
		}

		/// <summary>
		/// Remove a row from the list of marked rows.
		/// </summary>
		///
		/// <param name="rowIndex">
		/// The row to unmark.
		/// </param>
		///
		/// <returns>
		/// True if rowIndex was marked, false otherwise.
		/// </returns>
		///
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// Thrown when the row index is not within the bounds of the listing.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		/// <include file='../Central/Examples_LA.xml' path='RepositoryAccess/AbstractListing/UnmarkRow/example' />
		///
		public bool UnmarkRow(int rowIndex)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			InitializeListing();

			if (rowIndex < 1 || rowIndex > rowCount_)
			{
				throw new ArgumentOutOfRangeException("rowIndex");
			}

			// An in-range row that was not marked gives false, not an exception.
			return markedRows.Remove(rowIndex);
		}

		/// <summary>
		/// Add every row in the listing to the list of marked rows.
		/// </summary>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		/// <include file='../Central/Examples_LA.xml' path='RepositoryAccess/AbstractListing/MarkAllRows/example' />
		///
		public void MarkAllRows()
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			InitializeListing();
			// This asks GetIDByRow once per row. That may fetch rows through the server and
			// trigger cache eviction for large listings.
			for (int i = 1; i <= rowCount_; i++)
			{
				markedRows[i] = GetIDByRow(i);
			}
		}

		/// <summary>
		/// Clear the marked rows list.
		/// </summary>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		/// <include file='../Central/Examples_LA.xml' path='RepositoryAccess/AbstractListing/UnmarkAllRows/example' />
		///
		public void UnmarkAllRows()
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			InitializeListing();
			// The marked-row enumerator is not reset here. Call ResetMarkedRowIterator before
			// walking the marks again.
			markedRows.Clear();
		}

		/// <summary>
		/// Tests whether a row index is in the marked list.
		/// </summary>
		///
		/// <param name="rowIndex">
		/// The row index to test.
		/// </param>
		///
		/// <returns>
		/// True if the row is marked, false otherwise.
		/// </returns>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		/// <include file='../Central/Examples_LA.xml' path='RepositoryAccess/AbstractListing/IsRowMarked/example' />
		///
		public bool IsRowMarked(int rowIndex)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			InitializeListing();
			// Unlike the other row methods, this has no bounds check, so an out-of-range index
			// simply returns false.
			return markedRows.ContainsKey(rowIndex);
		}

		/// <summary>
		/// Retrieves the ID associated with the marked row index passed in.
		/// </summary>
		///
		/// <param name="rowIndex">
		/// The marked row index that is queried for.
		/// </param>
		///
		/// <param name="markedId">
		/// The ID associated with the marked row, if found.
		/// </param>
		///
		/// <returns>
		/// True if rowIndex is in the marked list, false otherwise.
		/// </returns>
		///
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// Thrown when the row index is not within the bounds of the listing.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		public bool GetMarkedIdByRow(int rowIndex, ref int markedId)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			InitializeListing();
			if (rowIndex < 1 || rowIndex > rowCount_)
			{
				throw new ArgumentOutOfRangeException("rowIndex");
			}

			// markedId is left unchanged when the row is not marked.
			if (!markedRows.ContainsKey(rowIndex))
			{
				return false;
			}

			markedId = markedRows[rowIndex];
			return true;
		}

		/// <summary>
		/// Erases a range of rows from the cache.
		/// </summary>
		///
		/// <param name="count">
		/// The number of rows to erase.
		/// </param>
		/// 
		/// <param name="rowNumber">
		/// The number of the row to begin erasing, inclusive.
		/// </param>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		public void EraseFromCache(int rowNumber, int count)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			if (rowNumber <= 0)
			{
				throw new ArgumentOutOfRangeException("rowNumber");
			}

			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count");
			}

			// Each missing index is ignored. A count of 0 does nothing, and rowNumber is not
			// checked against rowCount_.
			for (int i = 0; i < count; i++)
			{
				rowCache.Remove(rowNumber + i);
			}
		}

		/// <summary>
		/// Clears the cache of the listing object. The listing object will requery from
		/// the server objects that are needed.
		/// </summary>
		/// 
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		/// <include file='../Central/Examples_LA.xml' path='RepositoryAccess/AbstractListing/ClearCache/example' />
		///
		public void ClearCache()
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			// Only cached row data is dropped. Marks, the row count and the loaded state stay, so
			// later reads go back to the server one row at a time.
			rowCache.Clear();
		}

		/// <summary>
		/// Releases the resources used by the listing object.
		/// </summary>
		///
		public void Dispose()
		{
			// Do nothing for now.
		}

		/// <summary>
		/// Retrieves the row data of the given index.
		/// </summary>
		///
		/// <param name="rowIndex">
		/// The index of the row that is queried for.
		/// </param>
		///
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// Thrown when the row index is not within the bounds of the listing.
		/// </exception>
		/// 
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		protected Object[] GetRowBaseData(int rowIndex)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			// Make sure the listing has been initialized
			InitializeListing();

			if (rowIndex < 1 || rowIndex > rowCount_)
			{
				throw new ArgumentOutOfRangeException("rowIndex");
			}

			// Return the data from the cache if it exists
			if (rowCache.ContainsKey(rowIndex))
			{
				return rowCache[rowIndex];
			}

			// Cache is missing the datum, get it from server.
			var rowData = GetListingRowsFromServer(GenerateRowUri(rowIndex));

			// Store the datum in the cache and remove old items if necessary
			CacheRowData(rowData, rowIndex, rowIndex, 1, forward);

			// Read back from the cache rather than from rowData, because CacheRowData stores
			// rowData[0] under rowIndex.
			return rowCache[rowIndex];
		}

		/// <summary>
		/// Retrieves row data over the given window.
		/// </summary>
		///
		/// <returns>
		/// A matrix of the requested data as objects. The
		/// first index is the row index of the result and the second
		/// index is the field index of the row.
		/// </returns>
		///
		/// <param name="rowIndex">
		///  The starting point of the row window.
		/// </param>
		///
		/// <param name="windowSize">
		/// The number of rows from the starting point to return.
		/// </param>
		///
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// Thrown when the row index is not within the bounds of the listing.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		protected Object[][] GetRowsBaseData(int rowIndex, int windowSize)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			// Make sure the listing has been initialized
			InitializeListing();

			if (rowIndex < 1 || rowIndex > rowCount_)
			{
				throw new ArgumentOutOfRangeException("rowIndex");
			}

			// windowSize is checked to be non-negative but not clipped to rowCount_. The server
			// decides how many rows come back.
			if (windowSize < 0)
			{
				throw new ArgumentOutOfRangeException("windowSize");
			}

			var rowData = GetListingRowsFromServer(GenerateRowsUri(rowIndex, windowSize));

			// Rows are stored from rowIndex upward. Passing 0, 0 makes the new data range the
			// eviction window.
			CacheRowData(rowData, rowIndex, 0, 0, forward);

			return rowData;
		}

		/// <summary>
		/// Retrieves the ID associated with the row index passed in.
		/// </summary>
		///
		/// <returns>
		/// The ID associated with the row.
		/// </returns>
		///
		/// <param name="rowIndex">
		/// The index of the row that is queried for.
		/// </param>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		protected virtual int GetIDByRow(int rowIndex)
		{
			// The base returns 0 for every row, so marks record ID 0 unless a derived class
			// overrides this.
			return 0;	// to be overridden
		}

		// Provides an enumerator function for all listing objects that extend ListingBase.
		public IEnumerator<T> GetEnumerator()
		{
			return new Enumerator(this);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return new Enumerator(this);
		}

		/// <summary>
		/// enumerates values of this listing
		/// </summary>
		///
		private sealed class Enumerator : System.Collections.IEnumerator,
			System.Collections.Generic.IEnumerator<T>, System.IDisposable
		{
			/// <summary>
			/// Starts at 0, before row 1. Current is meaningful only after MoveNext has returned
			/// true.
			/// </summary>
			private int rowIndex = 0;
			private ListingBase<T> listing;

			public Enumerator(ListingBase<T> listing)
			{
				this.listing = listing;
			}

			#region IEnumerator Members

			object System.Collections.IEnumerator.Current
			{
				get
				{
					// Each Current read calls GetRowData again rather than keeping a value, so it
					// may reach the server or the cache every time.
					return listing.GetRowData(rowIndex);
				}
			}
			#endregion

			#region IEnumerator Members

			public void Dispose()
			{
			}



			public bool MoveNext()
			{
				// Compared against the live rowCount_, so a count changed by a fetch during
				// enumeration moves the end point.
				if (++rowIndex > listing.rowCount_)
				{
					return false;
				}
				return true;
			}

			public void Reset()
			{
				rowIndex = 0;
			}
			#endregion

			#region IEnumerator<T> Members

			/// <summary>
			/// Gets current row
			/// </summary>
			///
			/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
			/// Thrown when the client session has already been disconnected.
			/// </exception>
			///
			/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
			/// Thrown when there occurs a non server-side Web exception.
			/// </exception>
			///
			/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
			/// Thrown when the session returns a malformed data.
			/// </exception>
			///
			public T Current
			{
				get
				{
					return listing.GetRowData(rowIndex);
				}
			}

			#endregion


		}

		/// <summary>
		/// generates row uri based row index
		/// </summary>
		///
		/// <param name="rowIndex">row index</param>
		///
		protected abstract string GenerateRowUri(int rowIndex);

		/// <summary>
		/// generates uri based on row number and a window size
		/// </summary>
		///
		/// <param name="rowIndex">row number</param>
		///
		/// <param name="windowSize">window surrounding row</param>
		///
		protected abstract string GenerateRowsUri(int rowIndex, int windowSize);

		/// <summary>
		/// Initializes the listing by requerying the server with the initial URI.
		/// </summary>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		private void InitializeListing()
		{
			// Every public marking and row method calls this first. Only the first call contacts
			// the server, and later calls return immediately once isLoaded is true.
			MethodTracer.GetMethodTracer().TraceMethod();
			// Only query the server if the listing has not been loaded yet
			if (!isLoaded)
			{
				// The URI has not been set yet
				if (initUri == null)
				{
					throw new InvalidOperationException("The target URI has not been initialized.");
				}

				// Open the stream and retrieve the stream reader
				var rowData = GetListingRowsFromServer(initUri);

				// In case window size was set to 0
				if (rowCount_ <= 0)
				{
					rowCount_ = rowData.Length;
				}

				// Fill the cache with the initial data
				CacheRowData(rowData, 1, 1, rowData.Length, forward);

				// Mark the listing as initialized
				isLoaded = true;
			}
		}

		/// <summary>
		/// Caches the row data of a given range into the row cache of the listing object.
		/// </summary>
		///
		/// <param name="rowData">
		/// A reference to the data intermediary that retrieves information from the
		/// data source and caches it in the listing object.
		/// </param>
		///
		/// <param name="windowSize">
		/// The number of rows surrounding the center row to keep in the cache when
		/// objects are removed to make room for new ones.
		/// </param>
		///
		/// <param name="windowRow">
		/// The center row of the window of rows to keep in the cache when objects are
		/// removed to make room for new ones.
		/// </param>
		///
		/// <remarks>
		/// This method supersedes the <c>CacheLimit</c> property. If the number of rows in the
		/// data intermediary alone is greater than the current cache size, the entire
		/// cache will be cleared and the presence of the cache limit will be ignored.
		/// Otherwise, the removal window will be used to determine which rows should
		/// be kept in the cache.
		/// </remarks>
		///
		private void CacheRowData(Object[][] rowData, int rowOffset, int windowRow, int windowSize, bool forward)
		{
			// rowOffset is the listing index of rowData[0], and rows are stored under rowOffset,
			// rowOffset + 1, and so on. ResizeCache is given rowOffset + 1 as its first new row.
			// Eviction happens before the store, so the new rows are never evicted by this call.
			MethodTracer.GetMethodTracer().TraceMethod();
			// Expand the cache if necessary
			ResizeCache((rowOffset + 1), rowData.Length, windowRow, windowSize, forward);

			// Cache the results
			for (int i = 0; i < rowData.Length; i++)
			{
				// An existing entry with the same index is overwritten, not duplicated. The cache
				// can therefore briefly exceed cacheLimit only by what ResizeCache did not manage
				// to remove.
				rowCache[i + rowOffset] = rowData[i];
			}
		}

		/// <summary>
		/// Resizes the row cache.
		/// </summary>
		///
		/// <param name="newDataSize">
		/// The number of rows to attempt to add to the cache.
		/// </param>
		///
		/// <param name="newDataRow">
		/// The index of the first row to attempt to add to the cache.
		/// </param>
		///
		/// <param name="windowRow">
		/// The center row of the window of rows to keep in the cache.
		/// 
		/// If set to 0, newDataRow will be used as the center row.
		/// </param>
		///
		/// <param name="windowSize">
		/// The number of rows surrounding the center row to keep in the cache.
		/// 
		/// If set to 0, newDataSize will be used as the window size.
		/// </param>
		///
		/// <remarks>
		/// Rows that do not exist in the range specified by <c>newDataRow</c> and <c>newDataSize</c>
		/// are chosen for removal in the following order: 1) outside the new data
		/// and outside the window, 2) outside the new data but inside the window,
		/// 3) inside the new data and outside the window. If the rows belong to the
		/// same group as the above description, then then removal will start from the row
		/// farthest from the middle row.
		/// 
		/// 
		/// If the removal window is a subset of the new data, then all of the rows
		/// in the cache may be removed (if the data load exceeds the cache limit), even
		/// if they exist in the new data.
		/// </remarks>
		///
		private void ResizeCache(int newDataRow, int newDataSize, int windowRow,
			int windowSize, bool forward)
		{
			// Eviction runs only when a cache limit is set, that is cacheLimit > 0. If the new
			// data alone is larger than the limit, the whole cache is dropped first. Otherwise
			// numToRemove is the overflow, for example 450 cached + 100 new - 500 limit = 50.
			MethodTracer.GetMethodTracer().TraceMethod();
			// Stays 0 when the cache is cleared outright or still fits, so the removal block below
			// is skipped.
			int numToRemove = 0;

			// If the new data set exceeds the cache limit, clear out the cache
			if (cacheLimit > 0 && newDataSize > cacheLimit)
			{
				rowCache.Clear();
			}
			// If the new data set exceeds the size of the current cache subtract out
			// the number of rows that exceed the cache size from either sequential group
			// of rows that will not already be eliminated from the window set.
			else if (cacheLimit > 0 && (rowCache.Count + newDataSize) > cacheLimit)
			{
				// Make the new row window default to the cached rows if not present
				if (windowRow == 0)
				{
					// A zero window row or size means no window was requested, so the new data
					// range acts as the window. GetRowsBaseData relies on this by passing 0, 0.
					windowRow = newDataRow;
				}

				if (windowSize == 0)
				{
					windowSize = newDataSize;
				}

				// Subtract out all the rows that clearly wouldn't fit into a list of
				// the current cache followed by the new data
				numToRemove = (rowCache.Count + newDataSize - cacheLimit);
			}

			// Remove the rows from the row cache
			if (0 < numToRemove)
			{
				// Keys are copied into a list because rows are removed from rowCache while these
				// positions are still read. The SortedDictionary keeps the list ascending, which
				// the block scan below relies on.
				List<int> rowKeyList = new List<int>(rowCache.Keys);

				// find the indexes in the sorted list to start removing cache entries
				int backIndex = -1;
				// frontIndex and frontNoRemoveIndex start at the last position and backIndex and
				// backNoRemoveIndex start at -1. With those starting values, a group that finds no
				// qualifying keys gives an empty removal range in the passes below.
				int frontIndex = rowKeyList.Count - 1;
				int backNoRemoveIndex = -1;
				int frontNoRemoveIndex = rowKeyList.Count - 1;

				for (int i = 0; i < rowKeyList.Count; i++)
				{
					// Each cached key that the new data will overwrite lowers the count. For
					// example, if 20 of the 450 cached rows fall inside the 100 new rows, only 30
					// rows need to go.
					if ((rowKeyList[i] >= newDataRow) &&
						(rowKeyList[i] < (newDataRow + newDataSize)))
						--numToRemove;

					// backNoRemoveIndex ends as the last position whose key lies more than one row
					// below windowRow.
					if (rowKeyList[i] < (windowRow - 1))
						backNoRemoveIndex = i;

					// frontIndex ends as the last position whose key lies beyond windowRow +
					// windowSize.
					if (rowKeyList[i] > (windowRow + windowSize))
						frontIndex = i;

					// if this is the end of a contiguous block of rows
					if ((i == (rowKeyList.Count - 1)) ||
						((rowKeyList[i] + 1) != rowKeyList[i + 1]))
					{
						// backIndex records only the end of a contiguous block below the window.
						// This lets removal work in whole blocks.
						if (rowKeyList[i] < (windowRow - 1))
							backIndex = i;

						if (rowKeyList[i] > (windowRow + windowSize))
							frontIndex = i;
					}
				}

				int removeFirstIndex;
				int removeLastIndex;

				// Remove extra items outside of the window
				if (0 < numToRemove)
				{
					// In the first pass, the side behind the reading direction is evicted first:
					// low keys when reading forward, high keys when reading backward. The count
					// may go below zero, which stops the later passes.
					if (forward)
					{
						numToRemove -= backIndex + 1;
						removeFirstIndex = 0;
						removeLastIndex = backIndex + 1;
					}
					else
					{
						numToRemove -= (rowKeyList.Count - frontIndex - 1);
						removeFirstIndex = frontIndex + 1;
						removeLastIndex = rowKeyList.Count;
					}

					for (int i = removeFirstIndex; i < removeLastIndex; i++)
					{
						rowCache.Remove(rowKeyList[i]);
					}
				}

				// Remove last items inside of the window
				if (0 < numToRemove)
				{
					// The second pass evicts the opposite side of the window, so rows ahead of the
					// reading direction are kept longest.
					if (forward)
					{
						numToRemove -= (rowKeyList.Count - frontIndex - 1);
						removeFirstIndex = frontIndex + 1;
						removeLastIndex = rowKeyList.Count;
					}
					else
					{
						numToRemove -= backIndex + 1;
						removeFirstIndex = 0;
						removeLastIndex = backIndex + 1;
					}

					for (int i = removeFirstIndex; i < removeLastIndex; i++)
					{
						rowCache.Remove(rowKeyList[i]);
					}
				}

				// removal backward window
				if (0 < numToRemove)
				{
					// The third and fourth passes evict between the no-remove positions and the
					// block ends. The range start is clamped to 0 because backNoRemoveIndex can
					// still be -1.
					if (forward)
					{
						numToRemove -= (backNoRemoveIndex - backIndex);
						removeFirstIndex = backNoRemoveIndex;
						removeLastIndex = backIndex + 1;
					}
					else
					{
						numToRemove -= (frontIndex - frontNoRemoveIndex);
						removeFirstIndex = frontIndex;
						removeLastIndex = frontNoRemoveIndex + 1;
					}

					if (removeFirstIndex < 0)
						removeFirstIndex = 0;

					for (int i = removeFirstIndex; i < removeLastIndex; i++)
					{
						rowCache.Remove(rowKeyList[i]);
					}
				}

				// removal forward window
				if (0 < numToRemove)
				{
					if (forward)
					{
						numToRemove -= (frontIndex - frontNoRemoveIndex);
						removeFirstIndex = frontIndex;
						removeLastIndex = frontNoRemoveIndex + 1;
					}
					else
					{
						numToRemove -= (backNoRemoveIndex - backIndex);
						removeFirstIndex = backNoRemoveIndex;
						removeLastIndex = backIndex + 1;
					}

					if (removeFirstIndex < 0)
						removeFirstIndex = 0;

					for (int i = removeFirstIndex; i < removeLastIndex; i++)
					{
						rowCache.Remove(rowKeyList[i]);
					}
				}
			}
		}

		// Retrieves the rows from the server
		private Object[][] GetListingRowsFromServer(String uriPath)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			Object[][] eRows = null;

			// Both the request and the response are disposed when this method returns, so the
			// readers below must finish reading before then.
			using (var request = SessionHelper.CreateRequest(Session, new HttpUrl(uriPath)))
			{
				request.Method = "XREPORT";
				// Both the custom XREPORT method and this header are sent on every row request,
				// including the initial one and window fetches.
				request.Headers.Add("X-LF-Protocol", "report=3,2,1;lst=6,5,4,3,2,1");

				using (var response = SessionHelper.SendRequest(Session, request))
				{
					if (response.StatusCode != System.Net.HttpStatusCode.OK)
					{
						throw ProtocolUtil.DecodeError(response);
					}

					// When present, this header resets rowCount_ on any fetch, not only the first.
					// A later fetch can therefore change the bounds used by all index checks.
					string sRowCount = response.GetResponseHeader("X-LF-RowCount");
					if (!String.IsNullOrEmpty(sRowCount))
					{
						// XmlConvert throws FormatException or OverflowException on a value that
						// is not a valid 32-bit integer.
						rowCount_ = XmlConvert.ToInt32(sRowCount);
					}

					// Retrieve and decode the report and/or list data
					string sContentType = response.GetResponseHeader("Content-Type");

					// If the stream was a report stream, get the inner stream of the
					// element data from the report stream
					if (sContentType == "application/vnd.obnevio.report")
					{
						var reader = XmlUtil.GetStdReader(new ReportReader(response.GetResponseStream()));
						// Parse the element information into a uniform row matrix Object structure
						eRows = GetRowDataFromXml(reader);
						reader.Close();
					}
					// If the stream was a row stream, we may directly retrieve the data
					// from the stream
					else if (sContentType == "application/xml")
					{
						var reader = XmlUtil.GetStdReader(response.GetResponseStream());
						eRows = GetRowDataFromXml(reader);
						reader.Close();
					}
					else
					{
						throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
					}
				}
			}
			// Every successful path assigns eRows. Each failure throws, so null is never returned
			// from a completed request.
			return eRows;
		}

		/// <summary>
		/// Retrieves the row data of the given index.
		/// </summary>
		///
		/// <param name="rowIndex">
		/// The index of the row that is queried for.
		/// </param>
		///
		/// <returns>
		/// The data for the row requested.
		/// </returns>
		///
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// Thrown when the row index is not within the bounds of the listing.
		/// </exception>
		/// 
		/// <exception cref="T:Obnevio.RepositoryAccess.ServerException">
		/// Thrown when the client session has already been disconnected.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.NetworkException">
		/// Thrown when there occurs a non server-side Web exception.
		/// </exception>
		///
		/// <exception cref="T:Obnevio.RepositoryAccess.MalformedDataException">
		/// Thrown when the session returns a malformed data.
		/// </exception>
		///
		protected abstract T GetRowData(int rowIndex);

		protected abstract Object[][] GetRowDataFromXml(XmlReader reader);

		void IDisposable.Dispose()
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			// Both Dispose entry points end in the same public method.
			Dispose();
		}

	}
}
