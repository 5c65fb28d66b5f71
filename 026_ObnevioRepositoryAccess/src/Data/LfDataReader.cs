/*
 * Reads the rows of a server-side query over HTTP and exposes them through the ADO.NET data-reader
 * interface. The constructor fetches the column header once and builds a schema table; its rows,
 * indexed by ordinal, drive FieldCount, names, types and how values are converted. Rows arrive in
 * batches into a fixed ring of row arrays. Read asks HasRows, which calls CacheResult to fetch
 * another batch only when the ring is drained, and then advances the current row. Blob, clob and
 * context-hit accessors make further requests keyed by the operation id and keep the object they
 * open, so the next row or the next such call disposes it. Close ends the server query and, when
 * asked, closes the connection or logs out.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess.Data {

	/// <summary>
	/// Values are stored as the raw element text from the server, or DBNull. The typed getters
	/// convert that text on demand, so a getter that does not match the column's format throws from
	/// XmlConvert rather than returning a wrong value.
	/// </summary>
	public class LfDataReader : DbDataReader, ILfDataReader {

		/// <summary>
		/// Size of the row ring. Each fetch requests one row fewer than this, so a full refill
		/// never makes the write position catch up with the read position.
		/// </summary>
		private const int	ROW_CACHE_SIZE	= 100;	// Number of rows per result batch.
		/// <summary>
		/// Set only by the connection-based constructors. Close prefers it over mySession, so a
		/// reader built directly from a session logs out instead of closing a connection.
		/// </summary>
		private LfConnection	connection		= null;	// The connection object
		/// <summary>
		/// Non-null means open. Close sets it to null, which is the whole test used by IsClosed.
		/// </summary>
		private ISession		mySession		= null;	// The backing session
		private Guid			operationUuid;			// The operation this data reader is proxying.
		/// <summary>
		/// Ring of ROW_CACHE_SIZE arrays, each FieldCount wide. The arrays are allocated once in
		/// the constructor and overwritten in place on every refill.
		/// </summary>
		private System.Object[][] data;					// The cached rows
		/// <summary>
		/// Ring index of the row the getters read. It starts at -1, so Read must succeed before any
		/// getter is used, otherwise data[-1] throws.
		/// </summary>
		private int				currentRow		= -1;	// Current row index
		/// <summary>
		/// Ring index where CacheResult writes the next fetched row. The ring is empty exactly when
		/// (currentRow + 1) % ROW_CACHE_SIZE equals this value.
		/// </summary>
		private int				currentPosition;		// The next position to fill rows
		private bool			isCompleted;			// Whether the query is completed.
		private DataTable		table;					// The schema table
		private CommandBehavior	behavior;				// The flags for executing this query
		private TableType		queryType;				// The table type for this query
		/// <summary>
		/// Holds the last stream or listing handed out. Keeping only one lets Read and the next
		/// blob, clob or context-hit call dispose it, so a caller must finish with a returned
		/// object before moving on.
		/// </summary>
		private IDisposable		disposableVal;			// A cached object used by the object accessors

		#region Construction

		/// <summary>
		/// Uses CommandBehavior.Default, so Close ends the query only for TableType.Query and never
		/// closes the connection.
		/// </summary>
		internal LfDataReader(LfConnection connection, Guid operationUuid, TableType queryType) 
			: this(connection, operationUuid, queryType, CommandBehavior.Default) {
			MethodTracer.GetMethodTracer().TraceMethod();
		}

		/// <summary>
		/// Takes the session from the connection, then stores the connection afterwards so Close
		/// can close it when CloseConnection is requested.
		/// </summary>
		internal LfDataReader(LfConnection connection, Guid operationUuid, TableType queryType, CommandBehavior behavior)  
			: this(connection.Session, operationUuid, queryType, behavior) {
			MethodTracer.GetMethodTracer().TraceMethod();
			this.connection = connection;
		}

		/// <summary>
		/// Makes one blocking header request. The schema table built here fixes FieldCount and the
		/// width of every cached row for the reader's whole life.
		/// </summary>
		internal LfDataReader(ISession session, Guid operationUuid, TableType queryType, CommandBehavior behavior) {
			MethodTracer.GetMethodTracer().TraceMethod();
			this.mySession = session;
			this.queryType = queryType;
			this.behavior = behavior;
			this.operationUuid = operationUuid;

			// Create the table object
			DataTable t = new DataTable();
			// Invariant locale keeps the schema table independent of the caller's culture
			// settings.
			t.Locale = CultureInfo.InvariantCulture;
			DataColumn nameCol = new DataColumn("ColumnName", typeof(string));
			DataColumn ordinalCol = new DataColumn("ColumnOrdinal", typeof(int));
			DataColumn typeCol = new DataColumn("DataType", typeof(Type));
			DataColumn extTypeCol = new DataColumn("ExtendedType", typeof(int));
			DataColumn sizeCol = new DataColumn(SchemaTableColumn.ColumnSize, typeof(int));
			DataColumn longCol = new DataColumn(SchemaTableColumn.IsLong, typeof(bool));
			// The order of these two AddRange calls fixes the column indices used everywhere: 0
			// name, 1 ordinal, 2 CLR type, 3 raw type code, 4 IsLong, 5 size. Both row[n] below
			// and table.Rows[ordinal][n] in the getters rely on it.
			t.Columns.AddRange(new DataColumn[] { nameCol, ordinalCol, typeCol, extTypeCol });
			t.Columns.AddRange(new DataColumn[] { longCol, sizeCol });

			HttpUrl url = new HttpUrl("/+LF/query/header");
			url.AddPathComponent(operationUuid);
			using (HttpRequest request = SessionHelper.CreateRequest(session, url)) {
				using (HttpResponse response = SessionHelper.SendRequest(session, request)) {
					// Anything other than 200 is turned into an exception by the protocol decoder,
					// and no reader is created.
					if (response.StatusCode != HttpStatusCode.OK) {
						throw ProtocolUtil.DecodeError(response);
					}
					// An empty body is rejected before parsing, because the XML reader would
					// otherwise fail with a less specific error.
					if (response.ContentLength == 0) {
						throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
					}
					XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
					if (reader.ReadToFollowing("query-header", ProtocolUtil.NAMESPACE_CR) == false) {
						throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
					}
					// Ordinals are assigned in document order of the srhcol elements. For example,
					// three columns become ordinals 0, 1 and 2, matching their positions in every
					// cached row.
					int ordinal = 0;
					// Walks every node to the end of the document. Only srhcol elements in the
					// protocol namespace add a column; all other nodes are skipped.
					while (!reader.EOF) {
						if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == ProtocolUtil.NAMESPACE_CR 
							&& reader.LocalName == "srhcol") {
							string name = reader.GetAttribute("colname");
							int typeInt = XmlConvert.ToInt32(reader.GetAttribute("coltype"));
							LfColumnMetadata metadata = LfColumnMetadata.Create(name, typeInt);
							DataRow row = t.NewRow();
							row[0] = name;
							row[1] = ordinal++;
							row[2] = metadata.CLRType;
							row[3] = typeInt;
							row[4] = metadata.IsLong;
							row[5] = metadata.Size;
							t.Rows.Add(row);
						}
						reader.Read();
					}
					reader.Close();
				}
			}
			this.table = t;
			// A query with no srhcol elements gives zero-width rows and FieldCount 0.
			int fieldCount = table.Rows.Count;

			// Initialize the data structures.
			this.data = new object[ROW_CACHE_SIZE][];
			for (int i = 0; i < data.Length; i++) {
				data[i] = new object[fieldCount];
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Builds a new LongOperation object on every access from the operation id and the session.
		/// </summary>
		public LongOperation Status {
			get {
				return new LongOperation(operationUuid, mySession);
			}
		}

		#endregion

		#region Overrides DbDataReader

		/// <summary>
		/// Idempotent. A second call, or the call made by Dispose, returns at once because IsClosed
		/// is already true. After Close, FieldCount is 0 because the schema rows are cleared.
		/// </summary>
		public override void Close() {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (IsClosed) {
				return;
			}
			// Disposes any blob stream or hit listing still handed out before the session it reads
			// from goes away.
			DisposeCachedObj();
			data = null;
			table.Clear();
			// The server-side query is ended for plain queries, or whenever the connection is
			// closed along with the reader.
			if (queryType == TableType.Query || (behavior & CommandBehavior.CloseConnection) == CommandBehavior.CloseConnection) {
				// End the query.
				ISession session = connection != null ? connection.Session : mySession;
				using (HttpRequest request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/query/end/" + operationUuid.ToString()))) {
					request.Method = "POST";
					using (HttpResponse response = SessionHelper.SendRequest(session, request)) {
						// A 405 response, or a repository error with code 9051, is tolerated so
						// that Close can finish. Any other failure is thrown before the connection
						// is closed and before the session is cleared, which leaves the reader
						// open.
						if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.MethodNotAllowed) {
							Exception e = ProtocolUtil.DecodeError(response);
							if (!(e is ObnevioRepositoryException) || ((ObnevioRepositoryException)e).ErrorCode != 9051) {
								throw e;
							}
						}
						// Clearing the id after the end request marks the operation as finished.
						operationUuid = Guid.Empty;
					}
				}
			}
			// Process close connection.
			if ((behavior & CommandBehavior.CloseConnection) == CommandBehavior.CloseConnection) {
				if (connection != null) {
					connection.Close();
				}
				else if (mySession != null) {
					mySession.LogOut();
				}
			}
			mySession = null;
			connection = null;
		}

		public override int Depth {
			get {
				return 0;
			}
		}

		public override int FieldCount {
			get {
				return table.Rows.Count;
			}
		}

		/// <summary>
		/// Returns null for a null column or an empty id without making a request. Otherwise the
		/// stream is also kept in disposableVal, so it becomes invalid after the next Read.
		/// </summary>
		public Stream GetBlob(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			Guid id = GetGuid(ordinal);
			if (id == Guid.Empty) {
				return null;
			}
			return GetBlobById(id);
		}

		public string GetBlobExtension(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			// Each of these blob info accessors makes its own request. Reading extension, MIME
			// type and type separately costs three round trips, while GetBlobInfo costs one.
			return QueryBlobInfo(ordinal).Extension;
		}

		public string GetBlobMimeType(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			return QueryBlobInfo(ordinal).MimeType;
		}

		public string GetBlobType(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			return QueryBlobInfo(ordinal).Type;
		}

		public BlobInfo GetBlobInfo(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			return QueryBlobInfo(ordinal);
		}

		/// <summary>
		/// The whole blob is buffered by the stream. Any object handed out earlier is disposed
		/// first, so only one blob stream is alive at a time.
		/// </summary>
		public Stream GetBlobById(Guid blobId) {
			MethodTracer.GetMethodTracer().TraceMethod();
			DisposeCachedObj();
			if (blobId == Guid.Empty) {
				return null;
			}
			HttpUrl url = new HttpUrl("/+LF/query/blob");
			url.AddPathComponent(operationUuid);
			url.InsertQuery("blobid", blobId);
			Stream blobStream = new ObnevioReadStream(url, mySession, ResponseStreamMode.BufferEntireResponse);
			this.disposableVal = blobStream;
			return blobStream;
		}

		public BlobInfo GetBlobInfoById(Guid blobId) {
			MethodTracer.GetMethodTracer().TraceMethod();
			return QueryBlobInfo(blobId);
		}

		/// <summary>
		/// A null column yields an empty string. Otherwise the stored server path is converted
		/// through ProtocolUtil.ToUserPath.
		/// </summary>
		public string GetEntryPath(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (IsDBNull(ordinal)) {
				return "";
			}
			return ProtocolUtil.ToUserPath((string)data[currentRow][ordinal]);
		}

		public override bool GetBoolean(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			// Null columns return the type's default (false, 0, '\0') instead of throwing, so
			// callers cannot tell null from a real default without IsDBNull.
			if (IsDBNull(ordinal)) {
				return false;
			}
			// XmlConvert accepts the XML Schema forms "true", "false", "1" and "0".
			return XmlConvert.ToBoolean((string)data[currentRow][ordinal]);
		}

		public override byte GetByte(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (IsDBNull(ordinal)) {
				return 0;
			}
			return XmlConvert.ToByte((string)data[currentRow][ordinal]);
		}

		/// <summary>
		/// Downloads the whole blob on every call and then seeks. For example, dataOffset 10 and
		/// length 20 on a 25-byte blob gives 30 &gt; 25, so it throws instead of returning a short
		/// read. The returned stream stays cached in disposableVal.
		/// </summary>
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			MethodTracer.GetMethodTracer().TraceMethod();
			DisposeCachedObj();
			Stream stream = GetBlob(ordinal);
			if (dataOffset + length > stream.Length) {
				throw new ArgumentOutOfRangeException("dataOffset");
			}
			stream.Position = dataOffset;
			return stream.Read(buffer, bufferOffset, length);
		}

		public override char GetChar(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (IsDBNull(ordinal)) {
				return '\0';
			}
			return XmlConvert.ToChar((string)data[currentRow][ordinal]);
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
			MethodTracer.GetMethodTracer().TraceMethod();
			DisposeCachedObj();
			Guid clobId = Guid.Empty;
			if (clobId == Guid.Empty) {
				return 0;
			}
			HttpUrl url = new HttpUrl("/+LF/query/clob");
			url.AddPathComponent(operationUuid);
			url.InsertQuery("clobid", clobId);
			using (Stream stream = new ObnevioReadStream(url, mySession, ResponseStreamMode.BufferEntireResponse)) {
				// This assumes 16 bit chars.
				if ((dataOffset + length) * 2 > stream.Length) {
					throw new ArgumentOutOfRangeException("dataOffset");
				}
				stream.Position = dataOffset * 2;
				return new StreamReader(stream, Encoding.Unicode, false).Read(buffer, bufferOffset, length);
			}
		}

		/// <summary>
		/// Returns null for a null column or an empty id. Otherwise it opens the clob through
		/// GetClobById.
		/// </summary>
		public TextReader GetClob(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			Guid clobId = GetGuid(ordinal);
			if (clobId == Guid.Empty) {
				return null;
			}
			return GetClobById(clobId);
		}

		/// <summary>
		/// Decodes the clob as UTF-16 little-endian. Only the underlying stream is tracked in
		/// disposableVal, so the returned reader stops working once that stream is disposed by the
		/// next Read or accessor call.
		/// </summary>
		public TextReader GetClobById(Guid clobId) {
			MethodTracer.GetMethodTracer().TraceMethod();
			DisposeCachedObj();
			HttpUrl url = new HttpUrl("/+LF/query/clob");
			url.AddPathComponent(operationUuid);
			url.InsertQuery("clobid", clobId);
			Stream clobStream = new ObnevioReadStream(url, mySession, ResponseStreamMode.BufferEntireResponse);
			this.disposableVal = clobStream;
			return new StreamReader(clobStream, Encoding.Unicode);
		}

		/// <summary>
		/// The column holds a hit descriptor as text rather than an id. An empty or null value
		/// yields null.
		/// </summary>
		public ContextHitListing GetContextHits(int ordinal, int preload) {
			MethodTracer.GetMethodTracer().TraceMethod();
			string id = GetString(ordinal);
			if (string.IsNullOrEmpty(id)) {
				return null;
			}
			return GetContextHitsById(id, preload);
		}

		public ContextHitListing GetContextHitsById(string id, int preload) {
			MethodTracer.GetMethodTracer().TraceMethod();
			// preload is checked before id, so an invalid preload throws even when the descriptor
			// is empty.
			if (preload < 1) {
				throw new ArgumentOutOfRangeException("preload");
			}
			if (string.IsNullOrEmpty(id)) {
				return null;
			}
			DisposeCachedObj();
			int first;	// The first context hit
			int last;	// The last context hit
			ContextHitListing hitList = null;
			// Possible formats: [Num of hits]; [Start hit].[Num of hits]; [Num of hits * -1].[PageSize]
			if (int.TryParse(id, out first)) {
				// This is the total hitCount
				if (first <= 0) {
					return null;
				}
				hitList = new ContextHitListing(operationUuid, true, first, preload, mySession);
			}
			else {
				// This is [Start hit].[Num of hits] or [Num of hits * -1].[PageSize] mode
				string[] fields = id.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
				if (fields.Length != 2) {
					return null;
				}
				if (!int.TryParse(fields[0], out first)) {
					return null;
				}
				if (!int.TryParse(fields[1], out last)) {
					return null;
				}
				hitList = new ContextHitListing(operationUuid, true, last, first, preload, mySession);
			}
			this.disposableVal = hitList;
			return hitList;
		}

		public override string GetDataTypeName(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			// Returns the CLR type's full name from schema column 2, for example "System.String",
			// not a server type name.
			return table.Rows[ordinal][2].ToString();
		}

		public override DateTime GetDateTime(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (IsDBNull(ordinal)) {
				return DateTime.MinValue;
			}
			// Parses in invariant culture and converts any stated offset to UTC. A null column
			// returns DateTime.MinValue.
			return DateTime.Parse((string)data[currentRow][ordinal], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
		}

		public override decimal GetDecimal(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (IsDBNull(ordinal)) {
				return 0;
			}
			return XmlConvert.ToDecimal((string)data[currentRow][ordinal]);
		}

		public override double GetDouble(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (IsDBNull(ordinal)) {
				return 0;
			}
			return XmlConvert.ToDouble((string)data[currentRow][ordinal]);
		}

		/// <summary>
		/// Enumerating advances this reader itself, so the enumerator and direct Read calls share
		/// one position.
		/// </summary>
		public override IEnumerator GetEnumerator() {
			return new Enumerator(this);
		}

		public override Type GetFieldType(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			return (Type)table.Rows[ordinal][2];
		}

		public override float GetFloat(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (IsDBNull(ordinal)) {
				return 0;
			}
			return XmlConvert.ToSingle((string)data[currentRow][ordinal]);
		}

		public override Guid GetGuid(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (IsDBNull(ordinal)) {
				return Guid.Empty;
			}
			return XmlConvert.ToGuid((string)data[currentRow][ordinal]);
		}

		public override short GetInt16(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (IsDBNull(ordinal)) {
				return 0;
			}
			return XmlConvert.ToInt16((string)data[currentRow][ordinal]);
		}

		public override int GetInt32(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (IsDBNull(ordinal)) {
				return 0;
			}
			return XmlConvert.ToInt32((string)data[currentRow][ordinal]);
		}

		public override long GetInt64(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (IsDBNull(ordinal)) {
				return 0;
			}
			return XmlConvert.ToInt64((string)data[currentRow][ordinal]);
		}

		public override string GetName(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			// A null name in the schema row is reported as an empty string.
			return table.Rows[ordinal][0] as string ?? "";
		}

		public override int GetOrdinal(string name) {
			MethodTracer.GetMethodTracer().TraceMethod();
			DataRowCollection rows = table.Rows;
			for (int i = 0; i < rows.Count; i++) {
				// Ordinal comparison, so the name must match exactly, including case. A linear
				// scan over the schema rows is done on every call, including the string indexer.
				if (string.CompareOrdinal(name, rows[i][0] as string) == 0) {
					return i;
				}
			}
			throw new ArgumentOutOfRangeException("name");
		}

		public override DataTable GetSchemaTable() {
			MethodTracer.GetMethodTracer().TraceMethod();
			// Returns a copy so callers cannot change the schema rows that the getters index into.
			return table.Copy();
		}

		public override string GetString(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (IsDBNull(ordinal)) {
				return "";
			}
			return (string)data[currentRow][ordinal];
		}

		public override object GetValue(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (IsDBNull(ordinal)) {
				return DBNull.Value;
			}
			// Dispatches on the raw type code from schema column 3. Blob-like columns return their
			// Guid id rather than content, and Decimal comes back as a double. Any code not
			// listed, such as string or trustee, returns the raw text.
			switch ((QueryColDataType)table.Rows[ordinal][3]) {
				case QueryColDataType.Boolean:
					return GetBoolean(ordinal);
				case QueryColDataType.Clob:
				case QueryColDataType.Blob:
				case QueryColDataType.Edoc:
				case QueryColDataType.Image:
				case QueryColDataType.Location:
				case QueryColDataType.Thumbnail:
				case QueryColDataType.PropBlob:
					return GetGuid(ordinal);
				case QueryColDataType.Date:
				case QueryColDataType.DateTime:
				case QueryColDataType.Time:
				case QueryColDataType.LiteralDate:
				case QueryColDataType.LiteralDateTime:
				case QueryColDataType.LiteralTime:
					return GetDateTime(ordinal);
				case QueryColDataType.Decimal:
					return GetDouble(ordinal);
				case QueryColDataType.Int:
				case QueryColDataType.LiteralInt:
					return GetInt32(ordinal);
				case QueryColDataType.Int64:
				case QueryColDataType.LiteralLong:
					return GetInt64(ordinal);
				case QueryColDataType.Path:
					return GetEntryPath(ordinal);
				default:
					return GetString(ordinal);
			}
		}

		public override int GetValues(object[] values) {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (values == null) {
				throw new ArgumentNullException("values");
			}
			// Copies only as many values as both sides hold. For example, 5 columns into a
			// 3-element array fills 3 and returns 3.
			int count = Math.Min(table.Rows.Count, values.Length);
			for (int i = 0; i < count; i++) {
				values[i] = GetValue(i);
			}
			return count;
		}

		/// <summary>
		/// Not a pure query. When the ring is empty it calls CacheResult, which may make a network
		/// request and overwrite ring slots.
		/// </summary>
		public override bool HasRows {
			get {
				if ((behavior & CommandBehavior.SchemaOnly) == CommandBehavior.SchemaOnly) {
					return false;
				}
				CacheResult();
				// With currentRow -1 and currentPosition 0 before the first fetch, (-1 + 1) % 100
				// equals 0, so the ring is empty. After 99 rows arrive, currentPosition is 99, so
				// rows remain.
				return ((currentRow + 1) % ROW_CACHE_SIZE != currentPosition);
			}
		}

		public override bool IsClosed {
			get { 
				return mySession == null;
			}
		}

		public override bool IsDBNull(int ordinal) {
			// Needs a current row. Before the first successful Read, currentRow is -1 and this
			// throws.
			return data[currentRow][ordinal] is System.DBNull;
		}

		public override bool NextResult() {
			return false;
		}

		public override bool Read() {
			if (HasRows) {
				// Wraps from 99 back to 0. The object handed out for the previous row is disposed
				// here, so streams from one row do not outlive the move to the next.
				currentRow = (currentRow + 1) % ROW_CACHE_SIZE;
				DisposeCachedObj();
				return true;
			}
			return false;
		}

		public override int RecordsAffected {
			get {
				return -1;
			}
		}

		public override object this[string name] {
			get {
				return GetValue(GetOrdinal(name));
			}
		}

		public override object this[int ordinal] {
			get {
				return GetValue(ordinal);
			}
		}

		#endregion

		#region Overrides DbDataReader - ProviderSpecific

		/// <summary>
		/// Only blob, clob and context-hit codes get special types. Other blob-like codes fall back
		/// to the base class result.
		/// </summary>
		public override Type GetProviderSpecificFieldType(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			switch ((QueryColDataType)table.Rows[ordinal][3]) {
				case QueryColDataType.Blob:
				case QueryColDataType.PropBlob:
					return typeof(Stream);
				case QueryColDataType.Clob:
					return typeof(TextReader);
				case QueryColDataType.ContextHit:
				case QueryColDataType.ContextHitEx:
					return typeof(ContextHitListing);
				default:
					return base.GetProviderSpecificFieldType(ordinal);
			}
		}

		public override object GetProviderSpecificValue(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			switch ((QueryColDataType)table.Rows[ordinal][3]) {
				case QueryColDataType.Clob:
					return GetClob(ordinal);
				case QueryColDataType.Blob:
					return GetBlob(ordinal);
				case QueryColDataType.ContextHit:
				case QueryColDataType.ContextHitEx:
					// Uses the ring size as the preload count for hit listings.
					return GetContextHits(ordinal, ROW_CACHE_SIZE);
				default:
					return base.GetProviderSpecificValue(ordinal);
			}
		}

		public override int GetProviderSpecificValues(object[] values) {
			throw new NotSupportedException();
		}

		#endregion

		#region Helpers

		/// <summary>
		/// This endpoint signals success with 202 Accepted. Any other status, including 200, is
		/// decoded as an error.
		/// </summary>
		private BlobInfo QueryBlobInfo(Guid blobid) {
			MethodTracer.GetMethodTracer().TraceMethod();
			HttpUrl url = new HttpUrl("/+LF/query/blobinfo");
			url.AddPathComponent(operationUuid);
			url.InsertQuery("blobid", blobid);
			BlobInfo info = new BlobInfo();
			using (HttpRequest request = SessionHelper.CreateRequest(mySession, url)) {
				using (HttpResponse response = SessionHelper.SendRequest(mySession, request)) {
					if (response.StatusCode != HttpStatusCode.Accepted) {
						throw ProtocolUtil.DecodeError(response);
					}
					using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream())) {
						if (reader.ReadToFollowing("query-blob-info", ProtocolUtil.NAMESPACE_CR) == false) {
							// No blobinfo is found.
							throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
						}
						// Unknown child elements are ignored. Fields whose element is missing keep
						// the BlobInfo defaults.
						while (!reader.EOF) {
							if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == ProtocolUtil.NAMESPACE_CR) {
								if (reader.LocalName == "extension") {
									info.Extension = reader.ReadString();
								}
								else if (reader.LocalName == "edocmime") {
									info.MimeType = reader.ReadString();
								}
								else if (reader.LocalName == "query-blob-type") {
									info.Type = reader.ReadString();
								}
							}
							reader.Read();
						}
					}
				}
			}
			return info;
		}

		private BlobInfo QueryBlobInfo(int ordinal) {
			MethodTracer.GetMethodTracer().TraceMethod();
			Guid blobId = GetGuid(ordinal);
			// A null column or an empty id yields an empty BlobInfo without making a request.
			if (blobId == Guid.Empty) {
				return new BlobInfo();
			}
			return QueryBlobInfo(blobId);
		}

		/// <summary>
		/// Fetches only when every cached row has been read. It then appends rows at
		/// currentPosition, wrapping around the ring. Once the query is marked completed it never
		/// requests again.
		/// </summary>
		private void CacheResult() {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (isCompleted) return;
			if ((currentRow + 1) % ROW_CACHE_SIZE != currentPosition) {
				return;
			}
			// Fetch more results.
			string urlString;
			if ((behavior & CommandBehavior.SingleRow) == CommandBehavior.SingleRow) {
				urlString = "/+LF/query/result/" + operationUuid.ToString() + "?num=1";
			}
			else {
				// Requests ROW_CACHE_SIZE - 1 rows. For example, after reading up to slot 98 with
				// currentPosition 99, a refill of 99 rows fills slots 99 and 0 through 97 and
				// stops just short of the read position.
				urlString = "/+LF/query/result/" + operationUuid.ToString() + "?num=" + (ROW_CACHE_SIZE - 1).ToString(CultureInfo.InvariantCulture);
			}
			using (HttpRequest request = SessionHelper.CreateRequest(mySession, new HttpUrl(urlString))) {
				using (HttpResponse response = SessionHelper.SendRequest(mySession, request)) {
					if (response.StatusCode != HttpStatusCode.OK) {
						throw ProtocolUtil.DecodeError(response);
					}
					// The completion flag is read from the response header. It is set to true only
					// when the header value is exactly "0".
					isCompleted = response.GetResponseHeader("X-LF-LFQLResultDone") == "0";
					using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream())) {
						if (reader.ReadToFollowing("query-result", ProtocolUtil.NAMESPACE_CR) == false) {
							throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
						}
						while (!reader.EOF) {
							if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == ProtocolUtil.NAMESPACE_CR && reader.LocalName == "srhrow") {
								string lastCol = "srhcol";
								int columnCount = 0;
								while (!reader.EOF) {
									// A srhcol element starts a cell. A null marker stores DBNull
									// at once and advances the column. Otherwise the type code,
									// preferring coltypeex over coltype, picks the element name
									// expected to carry the value.
									if (reader.LocalName == "srhcol" && reader.NamespaceURI == ProtocolUtil.NAMESPACE_CR && reader.NodeType == XmlNodeType.Element) {
										if (reader.GetAttribute("colisnull") == "1") {
											data[currentPosition][columnCount++] = DBNull.Value;
										}
										else {
											string coltypeEx = reader.GetAttribute("coltypeex");
											if (coltypeEx != null) {
												lastCol = GetColumnElement(XmlConvert.ToInt32(coltypeEx));
											}
											else {
												lastCol = GetColumnElement(XmlConvert.ToInt32(reader.GetAttribute("coltype")));
											}
										}
									}
									else if (reader.NamespaceURI == ProtocolUtil.NAMESPACE_CR && reader.NodeType == XmlNodeType.Element
										&& ((string.IsNullOrEmpty(lastCol) == true && reader.LocalName.StartsWith("col")) || reader.LocalName == lastCol)) {
										// Each stored value advances the column index, so more
										// cells than FieldCount would overflow the preallocated
										// row array.
										data[currentPosition][columnCount++] = reader.ReadString();
										// From now on there is no need to examine element name.
										lastCol = "srccol";
									}
									else if (reader.LocalName == "srhrow" && reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == ProtocolUtil.NAMESPACE_CR) {
										// This indicates the end of srhrow element.
										break;
									}
									reader.Read();
								}
								// Advance current position
								currentPosition = (currentPosition + 1) % ROW_CACHE_SIZE;
							}
							reader.Read();
						}
					}
				}
			}
			// A single-row request is treated as complete after one fetch, whatever the header
			// said.
			if ((behavior & CommandBehavior.SingleRow) == CommandBehavior.SingleRow) {
				isCompleted = true;
			}
		}

		private void DisposeCachedObj() {
			MethodTracer.GetMethodTracer().TraceMethod();
			if (disposableVal != null) {
				disposableVal.Dispose();
				disposableVal = null;
			}
		}

		/// <summary>
		/// Maps a type code to the element name that carries the value in a result row. Date, time
		/// and their literal forms all share "coldate". Unknown codes return an empty string, which
		/// the parser treats as any element starting with "col".
		/// </summary>
		private static string GetColumnElement(int type) {
			MethodTracer.GetMethodTracer().TraceMethod();
			switch ((QueryColDataType)type) {
				case QueryColDataType.Boolean:
					return "colbool";
				case QueryColDataType.Blob:
				case QueryColDataType.Edoc:
				case QueryColDataType.Image:
				case QueryColDataType.Location:
				case QueryColDataType.Thumbnail:
				case QueryColDataType.PropBlob:
					return "colblob";
				case QueryColDataType.Clob:
					return "colclob";
				case QueryColDataType.Date:
				case QueryColDataType.DateTime:
				case QueryColDataType.LiteralDate:
				case QueryColDataType.LiteralDateTime:
					return "coldate";
				case QueryColDataType.Decimal:
				case QueryColDataType.LiteralDecimal:
					return "coldec";
				case QueryColDataType.Int:
				case QueryColDataType.LiteralInt:
				case QueryColDataType.ContextHit:
					return "colint";
				case QueryColDataType.Int64:
				case QueryColDataType.LiteralLong:
					return "colint8";
				case QueryColDataType.Path:
					return "colpath";
				case QueryColDataType.Sid:
					return "colsid";
				case QueryColDataType.String:
				case QueryColDataType.LiteralString:
				case QueryColDataType.Text:
					return "colstr";
				case QueryColDataType.Time:
				case QueryColDataType.LiteralTime:
					return "coldate";
				case QueryColDataType.Trustee:
					return "coltrustee";
				case QueryColDataType.ContextHitEx:
					return "colstr";
				default:
					return "";
			}
		}

		#endregion

		#region Private

		// This is the enumerator used by the GetEnumerator() method.
		private sealed class Enumerator : IEnumerator {
			private LfDataReader reader;

			public Enumerator(LfDataReader reader) {
				this.reader = reader;
			}

			public bool MoveNext() {
				return reader.Read();
			}

			public void Reset() {
				throw new NotSupportedException();
			}

			public object Current {
				get {
					// Returns the live ring array itself, not a copy. Its contents are overwritten
					// when a later fetch reuses that slot.
					return reader.data[reader.currentRow];
				}
			}
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// Dispose always goes through Close, so disposing ends the query and honours
		/// CloseConnection just as Close does.
		/// </summary>
		protected override void Dispose(bool disposing) {
			MethodTracer.GetMethodTracer().TraceMethod();
			Close();
			base.Dispose(disposing);
		}
		#endregion
	}
}
