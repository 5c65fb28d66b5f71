using System;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Data;
using System.Threading;
using Obnevio.RepositoryAccess;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess.Data
{
    /// <summary>
    /// Represents a command operation that executes against the repository
    /// </summary>
	public sealed class LfCommand : DbCommand
	{
		private LfConnection connection;
		private AsyncCommand asyncCommand;
		private string cmdText;
		private bool designTimeVisible = true;
		private int timeout = 600;
		private Guid operationUuid = Guid.Empty;
		private LfDbParameterCollection param = new LfDbParameterCollection(0);

        /// <summary>
        /// Initializes a new instance of the <see cref="LfCommand"/> class.
        /// </summary>
		public LfCommand() : this("")
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="LfCommand"/> class.
        /// </summary>
        /// <param name="cmdText">The database query string.</param>
        /// <exception cref="ArgumentNullException">The value is null.</exception>
		public LfCommand(string cmdText) : this(cmdText, (LfConnection)null)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="LfCommand"/> class.
        /// </summary>
        /// <param name="cmdText">The database query string.</param>
        /// <param name="connection">An <see cref="LfConnection"/> object representing a connection to the repository database.</param>
        /// <exception cref="ArgumentNullException"><paramref name="cmdText"/> is null.</exception>
		public LfCommand(string cmdText, LfConnection connection)
		{
			if (cmdText == null)
				throw new ArgumentNullException("cmdText");

			CommandText = cmdText;
			this.connection = connection;
		}

        /// <summary>
        /// (Not supported) Initiates the asynchronous execution of the Transact-SQL statement or stored procedure that is described by this LfCommand, using the current data in the LfParameterCollection, and creating an LfDataReader instance that can be used to retrieve the result set.
        ///  Calls to this operation must always be followed by a call to EndExecuteReader;
        /// </summary>
        /// <returns>An IAsyncResult that can be used to poll, wait for results, or both; this value is also needed when invoking EndExecuteReader, which returns an LfDataReader instance that can be used to retrieve the returned rows.</returns>
        /// <exception cref="T:System.InvalidOperationException">The connection is closed.</exception>
        public IAsyncResult BeginExecuteReader()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return BeginExecuteReader(null, null, CommandBehavior.Default);
        }

        /// <summary>
        /// (Not supported) Initiates the asynchronous execution of the Transact-SQL statement or stored procedure that is described by this LfCommand, using the current data in the LfParameterCollection, and creating an LfDataReader instance using one of the CommandBehavior values.
        /// Calls to this operation must always be followed by a call to EndExecuteReader;
        /// </summary>
        /// <param name="behavior">One of the CommandBehavior values.</param>
        /// <returns>An IAsyncResult that can be used to poll, wait for results, or both; this value is also needed when invoking EndExecuteReader, which returns an LfDataReader instance that can be used to retrieve the returned rows.</returns>
        /// <exception cref="T:System.InvalidOperationException">The connection is closed.</exception>
        public IAsyncResult BeginExecuteReader(CommandBehavior behavior)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return BeginExecuteReader(null, null, behavior);
        }

        /// <summary>
        /// (Not supported) Initiates the asynchronous execution of the Transact-SQL statement or stored procedure that is described by this LfCommand, using the current data in the LfParameterCollection, and creating an LfDataReader instance that can be used to retrieve the result set. The specified method is executed after a statement completes execution.
        /// Calls to this operation must always be followed by a call to EndExecuteReader;
        /// </summary>
        /// <param name="callback">The AsyncCallback to be invoked after the command has executed.</param>
        /// <param name="stateObject">A user-defined state object that is passed to the callback procedure. Retrieve this object from within the callback procedure using the AsyncState property.</param>
        /// <returns>An IAsyncResult that can be used to poll, wait for results, or both; this value is also needed when invoking EndExecuteReader, which returns an LfDataReader instance that can be used to retrieve the returned rows.</returns>
        /// <exception cref="T:System.InvalidOperationException">The connection is closed.</exception>
        public IAsyncResult BeginExecuteReader(AsyncCallback callback, object stateObject)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return BeginExecuteReader(callback, stateObject, CommandBehavior.Default);
        }

        /// <summary>
        /// (Not supported) Initiates the asynchronous execution of the Transact-SQL statement or stored procedure that is described by this LfCommand, using the current data in the LfParameterCollection, and creating an LfDataReader instance using one of the CommandBehavior values. The specified method is executed after a statement completes execution and data is available for reading
        /// Calls to this operation must always be followed by a call to EndExecuteReader;
        /// </summary>
        /// <param name="callback">The AsyncCallback to be invoked after the command has executed.</param>
        /// <param name="stateObject">A user-defined state object that is passed to the callback procedure. Retrieve this object from within the callback procedure using the AsyncState property.</param>
        /// <param name="behavior">One of the CommandBehavior values.</param>
        /// <returns>An IAsyncResult that can be used to poll, wait for results, or both; this value is also needed when invoking EndExecuteReader, which returns an LfDataReader instance that can be used to retrieve the returned rows.</returns>
        /// <exception cref="T:System.InvalidOperationException">The connection is closed.</exception>
        public IAsyncResult BeginExecuteReader(AsyncCallback callback, object stateObject, CommandBehavior behavior)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // A closed connection is opened on demand. Any state other than Open after that, such
            // as connecting or broken, is rejected.
            if (connection.State == ConnectionState.Closed)
                connection.Open();
            if (connection.State != ConnectionState.Open)
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);

            // Only one background execution per command may be active at a time. The check and the
            // assignment below are not done under the same lock.
            lock (this)
            {
                if (asyncCommand != null)
                    throw new InvalidOperationException(Resources.EIC_QUERY_ALREADY_RUNNING);
            }
            // The constructor queues the work on the thread pool immediately. Execution may
            // therefore begin before this assignment completes.
            return asyncCommand = new AsyncCommand(this, callback, stateObject);
        }

        /// <summary>
        /// Attempts to cancel the operation executed by this LfCommand.
        /// </summary>
        public override void Cancel()
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			// The flag is decided under the lock, but Cancel on the handle runs outside it. That
			// avoids holding this command's lock during the HTTP round trip.
			bool should_cancel = false;
			AsyncCommand pending = null;

			lock (this)
			{
				if (asyncCommand != null)
				{
					should_cancel = true;
					pending = asyncCommand;
				}
			}
            if (should_cancel)
			{
				pending.Cancel();
                lock (this)
                {
                    // The handle is dropped only after a cancel request that did not throw. A new
                    // BeginExecuteReader is then allowed.
                    asyncCommand = null;
                }
            }
		}

        /// <summary>
        /// Creates a new instance of an LfDbParameter object.
        /// </summary>
        /// <returns>An LfDbParameter object.</returns>
        public new LfDbParameter CreateParameter()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return new LfDbParameter();
        }
        /// <summary>
        /// Creates a new instance of a DbParameter object. (Overrides LfCommand.CreateParameter.)
        /// </summary>
        /// <returns>A DbParameter object.</returns>
        protected override DbParameter CreateDbParameter()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return CreateParameter();
        }

        /// <summary>
        /// Finishes asynchronous execution of a Transact-SQL statement, returning the requested LfDataReader.
        /// </summary>
        /// <param name="asyncResult">The IAsyncResult returned by the call to BeginExecuteReader, which is associated with the Transact-SQL statement or stored procedure to be completed.</param>
        /// <returns>An LfDataReader object that can be used to retrieve the requested rows.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="asyncResult">is null.</paramref></exception>
        public LfDataReader EndExecuteReader(IAsyncResult asyncResult)
		{
            MethodTracer.GetMethodTracer().TraceMethod();
            if (asyncResult == null)
				throw new ArgumentNullException("asyncResult");

			AsyncCommand command;
			lock (this)
			{
				// Only the handle returned by the latest BeginExecuteReader on this command is
				// accepted. Clearing the field under the lock means a second EndExecuteReader call
				// with the same handle fails instead of reading twice.
				if (asyncResult != asyncCommand)
					throw new InvalidOperationException();
				command = asyncCommand;
				asyncCommand = null;
			}

			// When the handle is not complete, this blocks until completion is signalled, either
			// by the worker thread in callback mode or by Cancel. Without a callback, the event is
			// set only by Cancel, so in that mode this wait can last indefinitely.
			if (!command.IsCompleted)
				command.AsyncWaitHandle.WaitOne();			

            // A failure on the worker thread surfaces here, on the caller's thread.
            if (command.Exception != null)
                throw command.Exception;
            
            // The reader is bound to the operation identifier that the server reported to the
            // background handle, or to this command's stored identifier when none was reported.
            return new LfDataReader(connection, command.OperationUuid != Guid.Empty ? command.OperationUuid : operationUuid, this.TableType);
		}

		/// <summary>
		/// Sends the query and returns the server's operation identifier through uuid. The
		/// identifier is empty when the 202 response has no body. Default tables send the query
		/// text in a SEARCH body to the execute endpoint. Other table types POST to the executeex
		/// endpoint of a previously parsed query, so Parse must have run first. Any status other
		/// than 202 is decoded into an exception.
		/// </summary>
		internal void Execute(bool waitUntilCompleted, out Guid uuid)
		{
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(connection.Session, GetExecuteUri(waitUntilCompleted)))
			{
                if (TableType == TableType.Default)
                {
                    request.Method = "SEARCH";
                    request.ContentType = "application/xml; charset=\"utf-8\"";
                    XmlWriter writer = XmlWriter.Create(request.GetRequestStream());

                    writer.WriteStartElement("D", "searchrequest", "DAV:");
                    writer.WriteAttributeString("xmlns", "LF", null, "http://obnevio.com/namespaces/cr/");
                    writer.WriteStartElement("LF", "query", "http://obnevio.com/namespaces/cr/");
                    writer.WriteValue(CommandText);
                    writer.WriteEndElement();
                    // The same flag is also sent in the URL for non-default table types. In that
                    // case there is no body, and the URL carries it instead.
                    writer.WriteElementString("LF", "wait-until-finished", "http://obnevio.com/namespaces/cr/", waitUntilCompleted ? "1" : "0");
                    writer.WriteElementString("LF", "timeout", "http://obnevio.com/namespaces/cr/", timeout.ToString(CultureInfo.InvariantCulture));
                    if (!string.IsNullOrEmpty(ComparisonCollationRule))
                    {
                       writer.WriteElementString("LF", "comparison-collation", "http://obnevio.com/namespaces/cr/", ComparisonCollationRule);
                    }
                    writer.WriteEndElement();
                    writer.Close();
                }
                else
                {
                    request.Method = "POST";
                }
                // The socket read/write timeout is fixed at 900 seconds regardless of
                // CommandTimeout. With the default CommandTimeout of 600, the server-side limit is
                // reached first.
                request.ReadWriteTimeout = TimeSpan.FromSeconds(900);
		
				// This is assigned before sending so that the out parameter is always set, even
				// when the response carries no body.
				uuid = Guid.Empty;

                using (HttpResponse response = SessionHelper.SendRequest(connection.Session, request))
				{
                    if ((int)response.StatusCode != 202)
                        throw ProtocolUtil.DecodeError(response);
                    else
                    {
                        // The body is buffered fully into memory before parsing. That copes with
                        // chunked responses whose ContentLength is unknown, and lets an empty body
                        // be detected and skipped.
                        if (response.ContentLength != 0)
                        {
                            MemoryStream data = new MemoryStream();

                            byte[] buffer = new byte[512];
                            while (true)
                            {
                                int n = response.GetResponseStream().Read(buffer, 0, buffer.Length);
                                if (n == 0)
                                    break;

                                data.Write(buffer, 0, n);
                            }

                            if (data.Length != 0)
                            {
                                data.Position = 0;
                                XmlReader reader = XmlUtil.GetStdReader(data);

                                LongOperationInfo opInfo = new LongOperationInfo(reader);
                                // The identifier is stored before CheckStatus. If the status
                                // reports an error, the caller still receives an identifier it can
                                // release.
                                uuid = opInfo.Id;
                                opInfo.CheckStatus();
                            }
                        }
                    }
				}
			}
		}

        /// <summary>
        /// Executes the DbCommand.CommandText against the Connection, and returns an LfDataReader.
        /// </summary>
        /// <param name="behavior">One of the CommandBehavior values.</param>
        /// <returns>A DbDataReader object.</returns>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
            MethodTracer.GetMethodTracer().TraceMethod();
            return ExecuteReader(behavior);
		}

        /// <summary>
        /// Executes the DbCommand.CommandText and returns an LfDataReader for processing database query results.
        /// </summary>
        /// <returns>An LfDataReader object.</returns>
        public new LfDataReader ExecuteReader()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return ExecuteReader(CommandBehavior.Default);
        }

        /// <summary>
        /// Executes the DbCommand.CommandText and returns an LfDataReader for processing database query results.
        /// </summary>
        /// <param name="behavior">One of the CommandBehavior values.</param>
        /// <returns>An LfDataReader object.</returns>
        public new LfDataReader ExecuteReader(CommandBehavior behavior)
		{
            MethodTracer.GetMethodTracer().TraceMethod();

            if (connection.State == ConnectionState.Closed)
				connection.Open();
			if (connection.State != ConnectionState.Open)
				throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);

			Guid uuid;
			Execute(true, out uuid);
			// The stored identifier is replaced only when the server returned one. For
			// bound-variable queries, the identifier from Parse stays in place.
			if (uuid != Guid.Empty)
				operationUuid = uuid;

			LfDataReader reader = new LfDataReader(connection, operationUuid, this.TableType, behavior);
			// With CloseConnection, the reader takes over the operation. Clearing the identifier
			// stops Close on this command from ending the server-side query that the reader still
			// uses.
			if ((behavior & CommandBehavior.CloseConnection) != 0)
				operationUuid = Guid.Empty;

			return reader;
		}

        /// <summary>
        /// (Not supported) Executes a Transact-SQL statement against the Connection and returns the number of rows affected.
        /// </summary>
        /// <returns>No value is returned.</returns>
        /// <remarks>No use for this in Obnevio repository databases</remarks>
        /// <exception cref="T:System.NotSupportedException">Method is not supported.</exception>
        public override int ExecuteNonQuery()
		{
			throw new NotSupportedException();
		}

        /// <summary>
        /// Executes the query, and returns the first column of the first row in the result set returned by the query. Extra columns or rows are ignored.
        /// </summary>
        /// <returns>The first column of the first row in the result set, or a null reference (Nothing in Visual Basic) if the result set is empty</returns>
        public override object ExecuteScalar()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			Guid uuid;
			Execute(true, out uuid);
			if (uuid != Guid.Empty)
				operationUuid = uuid;

			using (LfDataReader reader = new LfDataReader(connection, operationUuid, this.TableType, CommandBehavior.SingleRow))
			{
				// The reader now owns the operation and ends it when disposed. The command forgets
				// it so the operation is never released twice.
				operationUuid = Guid.Empty;

				if (reader.Read())
					return reader.GetValue(0);
			}

			return null;
		}
        
        /// <summary>
        /// Prepares or compiles the object at the data source to prepare for execution of the command.
        /// </summary>
        public override void Prepare()
		{
            MethodTracer.GetMethodTracer().TraceMethod();

            Parse();
            DescribeParameters();
		}

        /// <summary>
        /// Cancels execution and resets all the parameters.
        /// </summary>
        public void ResetParameters()
		{
            MethodTracer.GetMethodTracer().TraceMethod();
            if ((param != null) && (param.Count > 0) && (TableType == TableType.BindVariables))
			{
				// Free previous state
				if (operationUuid == Guid.Empty)
					throw new InvalidOperationException(Resources.EIC_QUERY_NOT_PARSED);

				HttpUrl url = new HttpUrl("/+LF/query/bindvariable");
				url.AddPathComponent(operationUuid);
                using (HttpRequest request = SessionHelper.CreateRequest(connection.Session, url))
				{
					request.Method = "DELETE";
                    using (HttpResponse response = SessionHelper.SendRequest(connection.Session, request))
					{
						if ((int)response.StatusCode != 202)
							throw ProtocolUtil.DecodeError(response);
					}

					param.Clear();
				}
			}
		}

        /// <summary>
        /// Parses the query.
        /// </summary>
		public void Parse()
		{
            MethodTracer.GetMethodTracer().TraceMethod();

            if (TableType == TableType.BindVariables || TableType == TableType.External)
			{
				if (operationUuid != Guid.Empty)
					throw new InvalidOperationException(Resources.EIC_QUERY_ALREADY_RUNNING);

                using (HttpRequest request = SessionHelper.CreateRequest(connection.Session, new HttpUrl("/+LF/query/parseex")))
				{
					request.Method = "SEARCH";
					request.ContentType = "application/xml; charset=\"utf-8\"";
					XmlWriter writer = XmlWriter.Create(request.GetRequestStream());

					writer.WriteStartElement("D", "searchrequest", "DAV:");
					writer.WriteAttributeString("xmlns", "LF", null, "http://obnevio.com/namespaces/cr/");
					writer.WriteStartElement("LF", "query", "http://obnevio.com/namespaces/cr/");

					// The text is escaped before WriteString, which escapes it again. The server
					// receives the escaped form as text, whereas Execute sends the raw text
					// through WriteValue.
					writer.WriteString(XmlUtil.EscapeXML(CommandText));
                    
					writer.WriteEndElement();
                    if (!string.IsNullOrEmpty(ComparisonCollationRule))
                    {
                        writer.WriteElementString("LF", "comparison-collation", "http://obnevio.com/namespaces/cr/", ComparisonCollationRule);
                    }
                    writer.WriteEndElement();
					writer.Close();
                    request.ReadWriteTimeout = TimeSpan.FromSeconds(900);

					using (HttpResponse response = SessionHelper.SendRequest(connection.Session, request))
					{
						if ((int)response.StatusCode != 202)
							throw ProtocolUtil.DecodeError(response);
						else
						{
							if (response.ContentLength == 0)
								throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
							XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
							LongOperationInfo opInfo = new LongOperationInfo(reader);
							operationUuid = opInfo.Id;
							opInfo.CheckStatus();
						}
					}
				}
			}
		}

        /// <summary>
        /// Executes a query against the database.
        /// </summary>
        /// <remarks>
        /// Commits all bind variables. Must be done when all values are added for variables.
        /// </remarks>
        public void FinishParameters()
		{
            MethodTracer.GetMethodTracer().TraceMethod();
            if ((param != null) && (param.Count > 0) && (TableType == TableType.BindVariables))
			{
				if (operationUuid == Guid.Empty)
					throw new InvalidOperationException(Resources.EIC_QUERY_NOT_PARSED);

				HttpUrl url = new HttpUrl("/+LF/query/bindvariable");
				url.AddPathComponent(operationUuid);
                using (HttpRequest request = SessionHelper.CreateRequest(connection.Session, url))
				{
					request.Method = "POST";
					request.ContentType = "application/xml; charset=\"utf-8\"";
					XmlWriter writer = XmlWriter.Create(request.GetRequestStream());

					writer.WriteStartElement("LF", "querybindvariables", "http://obnevio.com/namespaces/cr/");

					for (int i = 0; i < param.Count; i++)
					{
						LfDbParameter p = param[i];

						writer.WriteStartElement("LF", "querybindvariable", "http://obnevio.com/namespaces/cr/");
						writer.WriteAttributeString("querybindvariablepos", i.ToString(CultureInfo.InvariantCulture));
						writer.WriteAttributeString("querybindvariabletype", ((int)p.ValueType).ToString(CultureInfo.InvariantCulture));
						writer.WriteAttributeString("querybindvariablevalue", p.ValueToString());
						writer.WriteEndElement();
					}

					writer.WriteEndElement();
					writer.Close();

                    using (HttpResponse response = SessionHelper.SendRequest(connection.Session, request))
					{
						if ((int)response.StatusCode != 202)
							throw ProtocolUtil.DecodeError(response);
					}
				}
			}
		}

        /// <summary>
        /// Retrieves specification (MetaData) of the bind paramters.
        /// </summary>
		public void DescribeParameters()
		{
            MethodTracer.GetMethodTracer().TraceMethod();

            if ((param != null) && (param.Count > 0) && (TableType == TableType.BindVariables))
			{
				if (operationUuid == Guid.Empty)
					throw new InvalidOperationException(Resources.EIC_QUERY_NOT_PARSED);

				HttpUrl url = new HttpUrl("/+LF/query/bindvariable");
				url.AddPathComponent(operationUuid);
                using (HttpRequest request = SessionHelper.CreateRequest(connection.Session, url))
				{
					request.Method = "GET";
                    using (HttpResponse response = SessionHelper.SendRequest(connection.Session, request))
					{
						if ((int)response.StatusCode != 202)
							throw ProtocolUtil.DecodeError(response);
						else
						{
							if (response.ContentLength == 0)
								throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
							XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());

							if (!reader.ReadToFollowing("querybindvariables", "http://obnevio.com/namespaces/cr/"))
								throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

							string s = reader.GetAttribute("querybindvariablesize");
							if (s == null)
								throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
							if (XmlConvert.ToInt32(s) != param.Count)
								throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

							while (reader.ReadToFollowing("querybindvariable", "http://obnevio.com/namespaces/cr/"))
							{
								int i = 0;

								s = reader.GetAttribute("querybindvariablepos");
								if (s == null)
									throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
								i = XmlConvert.ToInt32(s);

								s = reader.GetAttribute("querybindvariabletype");
								if (s == null)
									throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
								param[i].LfDbType = (LfDbType)XmlConvert.ToInt32(s);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Performs an explicit close. Since this library permits implicit closes without
		/// freeing its resources properly, an explicit close is required to release
		/// any resources allocated to this session.
		/// </summary>
		public void Close()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

            // The server-side query is ended only while a live, authenticated session exists.
            // Otherwise there is nothing to send the request through, and the identifier is left
            // as it is.
            if (OperationUuid != Guid.Empty && connection.State != ConnectionState.Closed && connection.Session != null && connection.Session.IsAuthenticated)
			{
                using (HttpRequest request = SessionHelper.CreateRequest(connection.Session, new HttpUrl("/+LF/query/end/" + OperationUuid.ToString())))
				{
					request.Method = "POST";
                    using (HttpResponse response = SessionHelper.SendRequest(connection.Session, request))
					{
						// A 404 counts as success, since the operation is already gone on the
						// server. After either outcome the identifier is cleared, which lets
						// CommandText be changed again.
						if ((int)response.StatusCode != 200 && (int)response.StatusCode != 404)
							throw ProtocolUtil.DecodeError(response);
						operationUuid = Guid.Empty;
					}
				}
			}

            lock (this)
            {
                if (asyncCommand != null)
                {
                    asyncCommand.Dispose();
                    asyncCommand = null;
                }
            }
		}

		/// <summary>
		/// Default table queries go to a fixed endpoint and need no identifier. All other types
		/// address the parsed operation and carry the wait flag and the timeout in the query
		/// string.
		/// </summary>
		private HttpUrl GetExecuteUri(bool waitUntilCompleted)
		{
            if (TableType == TableType.Default)
            {
                return new HttpUrl("/+LF/query/execute");
            }
            
            if (operationUuid == Guid.Empty)
                throw new InvalidOperationException(Resources.EIC_QUERY_NOT_PARSED);

            HttpUrl url = new HttpUrl("/+LF/query/executeex");
            url.AddPathComponent(operationUuid);
            url.InsertQuery("wait", waitUntilCompleted ? "1" : "0");
            url.InsertQuery("timeout", timeout);
            return url;
        }

        /// <summary>
        /// Gets the name of the database query string for the instance.
        /// </summary>
        /// <value>The database query string for the instance; the default is an empty string ("").</value>
        /// <exception cref="ArgumentNullException">The value is null.</exception>
        public override string CommandText
		{
			get { return cmdText; }
			set
			{
				// The text cannot change while the server holds an operation for it. Close must
				// release that operation first.
				if (operationUuid != Guid.Empty)
					throw new InvalidOperationException(Resources.EIC_QUERY_ALREADY_RUNNING);

                if (value == null)
					throw new ArgumentNullException("value");

				cmdText = value;

                // The parameter collection is rebuilt from the new text, which discards any
                // parameters added earlier. When the text yields parameters, the table type
                // switches to BindVariables. It is never switched back when the new text has no
                // parameters.
                param = new LfDbParameterCollection(value);
                if (param.Count > 0)
                    TableType = TableType.BindVariables;
			}
		}

        /// <summary>
        ///  Gets or sets the wait time before terminating the attempt to execute a command and generating an error.
        /// </summary>
        /// <returns>The time in seconds to wait for the command to execute. The default is 600 seconds.</returns>
        /// <exception cref="ArgumentOutOfRangeException">The property was set to a new value that was outside the valid range of values.</exception>
        public override int CommandTimeout
		{
			get { return timeout; }
			set
			{
				// Zero is rejected as well, so there is no way to request an unlimited wait.
				if (value <= 0)
					throw new ArgumentOutOfRangeException("value");

				timeout = value;
			}
		}

        /// <summary>
        /// Gets or sets the comparison collation rule associated with the query.
        /// </summary>
        public string ComparisonCollationRule { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the type of results returned from the SQL statement executed. 
        /// This value will determine how results are parsed client-side. It must be set BEFORE calling Parse(), Prepare() or ExecuteReader().
        /// </summary>
        /// <returns>
        /// One of the TableType values. The default is Default.
        /// </returns>
        public TableType TableType { get; set; }

        /// <summary>
		/// This property is not supported and setting this value will result in an exception. 
        /// Use CommandType.Text.
        /// </summary>
        /// <returns>The default value for the property is CommandType.Text.</returns>
		/// <exception cref="T:System.NotSupportedException">The command is not a text command.</exception>
        public override System.Data.CommandType CommandType
		{
			get { return CommandType.Text; }
			set
			{
                if (value != CommandType.Text)
                    throw new NotSupportedException("Only CommandType.Text command types are supported.");
			}
		}

        /// <summary>
        /// Gets or sets the connection to the database.
        /// </summary>
        /// <value>
        /// The connection to a data source. The default value is null.
        /// </value>
        /// <exception cref="T:System.InvalidOperationException">The connection was not closed.</exception>
        public new LfConnection Connection
		{
			get { return connection; }
			set
			{
				lock (this)
				{
					// The connection cannot be swapped while a background execution is running on
					// it.
					if (asyncCommand != null)
						throw new InvalidOperationException(Resources.EIC_QUERY_ALREADY_RUNNING);
				}
				connection = value;
			}
		}
        /// <summary>
        /// Gets or sets the DbConnection used by this instance of the DbCommand. (Overrides LfCommand.Connection.)
        /// </summary>
        /// <value>The connection to a data source. The default value is a null reference (Nothing in Visual Basic).</value>
        protected override DbConnection DbConnection
		{
			get { return connection; }
			// This setter bypasses the running-execution check in Connection. A connection that is
			// not an LfConnection fails the cast.
			set { connection = (LfConnection)value; }
		}
        /// <summary>
        /// Gets the parameters of the SQL statement or stored procedure. (Overrides LfCommand.Parameters.)
        /// </summary>
        /// <value>The parameters of the SQL statement or stored procedure.</value>
        protected override DbParameterCollection DbParameterCollection
		{
			get { return param; }
		}
        /// <summary>
        /// Gets or sets the LfTransaction within which the LfCommand executes. (Overrides LfCommand.Transaction.)
        /// </summary>
        /// <value>
        /// The transaction within which a Command object of a .NET Framework data provider executes. The default value is a null reference (Nothing in Visual Basic).
        /// </value>
        /// <exception cref="T:System.NotSupportedException">The property is set to a transaction value.</exception>
        /// <remarks>
        /// Nested transactions are not supported
        /// </remarks>
        protected override DbTransaction DbTransaction
		{
			get { return null; }
			set
			{
				if (value != null)
					throw new NotSupportedException();
			}
		}
        /// <summary>
        /// Gets or sets whether the LfCommand should be visible in a Windows Form Designer control. (Overrides LfCommand.DesignTimeVisible.)
        /// </summary>
        /// <value><strong>true</strong> if the LfCommand should be visible in a control; otherwise <strong>false</strong>. The default is <strong>true</strong>.</value>
        public override bool DesignTimeVisible
		{
			get { return designTimeVisible; }
			set { designTimeVisible = value; }
		}
        /// <summary>
        /// Gets the parameters for the command.
        /// </summary>
        /// <value>
        /// A strongly-typed <see cref="LfDbParameterCollection"/>. 
        /// That is to say, use <see cref="LfDbParameterCollection.Add(LfDbParameter)"/> method to add parameters.
        /// </value>
        public LfDbParameterCollection Parameters
        {
            get { return param; }
        }
        /// <summary>
        /// Gets or sets how command results are applied to the DataRow when used by the DbDataAdapter.Update(DataSet) method of a DbDataAdapter. (Overrides LfCommand.UpdatedRowSource.)
        /// </summary>
        /// <value>One of the UpdateRowSource values.</value>
        /// <exception cref="T:System.NotSupportedException">This method is not supported. Attempting to set a value other than UpdateRowSource.None with cause the exception.</exception>
        public override UpdateRowSource UpdatedRowSource
		{
			get { return UpdateRowSource.None; }
			set
			{
				if (value != UpdateRowSource.None)
					throw new NotSupportedException();
			}
		}
        /// <summary>
        /// Gets the Guid uniquely identifying the asynchronous SQL query execution process, if any
        /// </summary>
        internal Guid OperationUuid
		{
			get
			{
				if (operationUuid != Guid.Empty)
				{
					return operationUuid;
				}
				lock (this)
				{
					if (asyncCommand != null)
					{
						return asyncCommand.OperationUuid;
					}
				}

                return Guid.Empty;
			}
		}

        /// <summary>
        /// Background execution handle returned by BeginExecuteReader. The query runs on a
        /// thread-pool thread. Completion is tracked by isCompleted, and waitHandle is created
        /// lazily when AsyncWaitHandle is first read. Every read or write of isCompleted,
        /// waitHandle and OperationUuid that may race with the worker thread is done under lock
        /// (this).
        /// </summary>
        private sealed class AsyncCommand : IAsyncResult, IDisposable
		{
			private LfCommand command;
			private AsyncCallback callback;
			private object stateObject;
			private bool isCompleted;
			private ManualResetEvent waitHandle;


            public AsyncCommand(LfCommand command, AsyncCallback callback, object stateObject)
			{
				MethodTracer.GetMethodTracer().TraceMethod();
				this.command = command;
				this.stateObject = stateObject;
				this.callback = callback;

				ThreadPool.QueueUserWorkItem(new WaitCallback(ExecuteInThread), this);
			}

			/// <summary>
			/// Asks the server to cancel the running operation. It does nothing when the operation
			/// has already completed or has no identifier yet. The server must answer 200; any
			/// other status is raised as an error and the local state is left unchanged. After a
			/// successful response the operation is marked complete and waiters are released. The
			/// check and the HTTP call are not atomic, so the operation may finish between them.
			/// </summary>
			public void Cancel()
			{
				MethodTracer.GetMethodTracer().TraceMethod();
				Guid operation_uuid;
				lock (this)
				{
					if (isCompleted || OperationUuid == Guid.Empty)
						return;
					operation_uuid = OperationUuid;
				}

                using (HttpRequest request =  SessionHelper.CreateRequest(command.Connection.Session, new HttpUrl("/+LF/cancelop/" + operation_uuid.ToString())))
                {
                    request.Method = "POST";
                    using (HttpResponse response = SessionHelper.SendRequest(command.Connection.Session, request))
                    {
                        if ((int)response.StatusCode != 200)
                            throw ProtocolUtil.DecodeError(response);

                        lock (this)
                        {
                            if (!isCompleted)
                            {
                                if (waitHandle != null)
                                {
                                    isCompleted = true;
                                    waitHandle.Set();
                                }
                                else
                                    isCompleted = true;
                            }
                        }
                    }
                }
			}

			public Exception Exception { get; private set; }

            /// <summary>
            /// Runs the query through the owning command. If it throws, the exception is stored for
            /// EndExecuteReader to rethrow, and whatever identifier was obtained is copied back to
            /// the command so that Close can still end it on the server. In blocking mode,
            /// completion is signalled here. In non-blocking mode, only the identifier is
            /// published, and completion is left to IsCompleted polling or Cancel.
            /// </summary>
            private void Execute(bool waitUntilCompleted)
			{
				MethodTracer.GetMethodTracer().TraceMethod();
				Guid uuid = Guid.Empty;

				try
				{
                    command.Execute(waitUntilCompleted, out uuid);
                }
				catch (Exception ex)
				{
					this.Exception = ex;
                    SetAsComplete();
                    // This writes the command's field directly, outside the command's lock.
                    command.operationUuid = uuid;
                }

				if (waitUntilCompleted)
				{
                    lock (this)
					{
						// The identifier and the completion flag are published under the same lock
						// that IsCompleted and Cancel take.
						this.OperationUuid = uuid;
						isCompleted = true;
						if (waitHandle != null)
							waitHandle.Set();
					}
				}
				else
				{
                    lock (this)
                    {
                        this.OperationUuid = uuid;
                    }
                }
			}

            /// <summary>
            /// Thread-pool entry point. When a callback is supplied, the query runs in blocking
            /// mode and the callback fires after the server has finished. Without a callback, the
            /// query is started without waiting, and this thread polls IsCompleted once per second.
            /// That keeps the completion flag moving for callers who only read it. Every exception
            /// is swallowed here, because an unhandled exception on a pool thread would end the
            /// process. Failures from the query itself are kept in Exception.
            /// </summary>
            private static void ExecuteInThread(object state)
			{
                try
                {
                    MethodTracer.GetMethodTracer().TraceMethod();
                    AsyncCommand command = (AsyncCommand)state;

                    if (command.callback != null)
                    {
                        command.Execute(true);
                        command.callback(command);
                    }
                    else
                    {
                        command.Execute(false);
                        // Each IsCompleted call may issue an HTTP status request, so this loop
                        // makes about one request per second until the operation finishes or is
                        // cancelled.
                        while (!command.IsCompleted)
                            Thread.Sleep(1000);
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        AsyncCommand failed = (AsyncCommand)state;
                        if (failed.callback == null && failed.Exception == null)
                        {
                            failed.Exception = ex;
                            failed.SetAsComplete();
                        }
                    }
                    catch
                    {
                    }
                }
			}
            
            public Guid OperationUuid { get; private set; }

			public object AsyncState { get { return stateObject; } }
			/// <summary>
			/// The event is created on first request with the current completion state. A late
			/// caller therefore gets an already-set handle instead of blocking forever.
			/// </summary>
			public WaitHandle AsyncWaitHandle
			{
				get
				{
					lock (this)
					{
						if (waitHandle == null)
							waitHandle = new ManualResetEvent(isCompleted);
					}
					return waitHandle;
				}
			}
			public bool CompletedSynchronously { get { return false; } }

			/// <summary>
			/// Sets the completion flag exactly once and releases any thread already waiting on the
			/// handle. If the handle does not exist yet, AsyncWaitHandle will later create it in
			/// the signalled state, because it is initialized from isCompleted.
			/// </summary>
			private void SetAsComplete()
			{
				lock (this)
				{
					if (!isCompleted && waitHandle != null)
					{
						isCompleted = true;
						waitHandle.Set();
						return;
					}
					isCompleted = true;
				}
			}

			/// <summary>
			/// Polls the server when the local flag is not yet set. It returns true once the
			/// operation's percent element reads 100. It also returns true when there is no
			/// connection or the session is not authenticated, since the server can no longer be
			/// asked. Each call may send an HTTP request, so a tight polling loop costs one round
			/// trip per iteration.
			/// </summary>
			public bool IsCompleted
			{
				get
				{
                    // Want to make sure we don't update this object's status outside a lock
					Guid uuid;
					// The flag and the identifier are read together under the lock. The HTTP call
					// that follows runs outside the lock so that it does not block Cancel or the
					// worker thread.
					lock (this)
					{
						if (isCompleted)
							return true;

                        uuid = OperationUuid;
                    }

                    // An empty identifier means the server has not yet reported the operation.
                    // Without it there is nothing to query, so the operation counts as still
                    // running.
                    if (uuid == Guid.Empty && command.TableType != TableType.Default)
                        uuid = command.operationUuid;
                    if (uuid == Guid.Empty)
                        return false;

                    LfConnection connection = command.Connection;
                    if (connection == null)
                    {
                        SetAsComplete();
                        return true;
                    }

                    ISession session = connection.Session;
                    if (session == null || !session.IsAuthenticated)
                    {
                        SetAsComplete();
                        return true;
                    }

                    using (HttpRequest request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/op/" + uuid.ToString())))
                    {
                        using (HttpResponse response = SessionHelper.SendRequest(session, request))
                        {
                            if ((int)response.StatusCode != 200)
                                throw ProtocolUtil.DecodeError(response);

                            if (response.ContentLength == 0)
                                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

                            XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/" && reader.LocalName == "percent")
                                {
                                    // Only the first percent element is examined. Any value other
                                    // than 100 stops the scan and the method reports not
                                    // completed.
                                    if (XmlConvert.ToInt32(reader.ReadString()) == 100)
                                    {
                                        SetAsComplete();
                                        return true;
                                    }
                                    else
                                        break;
                                }
                            }
                        }
                    }

					return false;
				}
			}

            public void Dispose()
			{
				MethodTracer.GetMethodTracer().TraceMethod();
				if (waitHandle != null)
					waitHandle.Close();
			}
		}

        /// <summary>
        /// Releases the unmanaged resources used by the LfCommand and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><strong>true</strong> to release both managed and unmanaged resources; <strong>false</strong> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			// Close runs only on an explicit dispose. It may make HTTP calls and throw.
			if (disposing)
				Close();
			base.Dispose(disposing);
		}
    }
}
