using System;
using System.Linq;
using Obnevio.HttpClient;
using System.Xml;
using System.IO;
using System.DirectoryServices;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Provides access to the indexing settings and status
	/// for a repository.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <see cref="IIndexConfiguration"/> is used to access the indexing status of
	/// a repository. It provides methods to query information
	/// like the time of last indexed content edit or get the size of the index queue,
	/// and administer tasks such as pausing and resuming indexing.
	/// </para>
	/// <para>
	/// <b>Reindexing</b>
	/// </para>
	/// <para>
	/// You can use the <see cref="Reindex"/> method to reindex the repository.
	/// </para>
	/// <para>
	/// <b>Getting the indexing status</b>
	/// </para>
	/// <para>
	/// The <see cref="GetIndexQueueLength()"/> method returns the an estimate of
	/// the number of tasks in the index queue.  The approximate number of items to
	/// be indexed is returned by the <see cref="GetIndexingStatus"/> method.
	/// </para>
	/// <para>
	/// <b>Saving changes</b>
	/// </para>
	/// <para>
	/// If you modify the settings in the IndexConfig object, uou must call the
	/// <see cref="Save"/> method in order for the changes to take effect.
	/// <b>IndexConfiguration</b> provides properties that allow users to modify the indexing
	/// settings such as <see cref="IndexConfiguration.WillAutoIndex">WillAutoIndex</see>, and <see cref="IndexToNewSearchEngine">IndexToNewSearchEngine</see>.
	/// </para>
	/// </remarks>
	public sealed class IndexConfiguration : MarshalByRefObject, IIndexConfiguration
	{
		/// <summary>
		/// Flags, so several pending changes can be held at once and tested bit by bit; Reset is
		/// written alone and replaces the others.
		/// </summary>
		[Flags]
		private enum IndexConfigProperties
		{
			None = 0,
			AutoIndex = 0x0001,
			Reset = 0x0002,
			IndexToFts = 0x0004,
			IndexToNewSearchEngine = 0x0008
		}

		private ISession mySession;

		/// <summary>
		/// The dirty set is not kept across serialization, so a copy would report no pending
		/// changes to Save.
		/// </summary>
		[NonSerialized]
		private IndexConfigProperties setprops;

		// Properties
		private bool isAutoIndex;
		private bool isIndexToFts;
		private bool isIndexToNewSearchEngine;

		/// <summary>
		/// Casts to the interface so the explicit IIndexConfiguration.Session can be reached from
		/// inside the class.
		/// </summary>
		IIndexConfiguration Interface
		{
			get { return this; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IndexConfiguration"/> class
		/// used to access and modify the indexing settings of a repository.
		/// </summary>
		/// <param name="session">The session.</param>
		public IndexConfiguration(ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			mySession = session;

			// Loads the server values straight away, so construction fails with
			// NoConnectionException when the session is not authenticated.
			Refresh(false);
		}

		/// <summary>
		/// The session the cached object acts for.
		/// </summary>
		public Session Session
		{
			// Throws InvalidCastException if the session given to the constructor is some other
			// ISession type.
			get { return (Session)Interface.Session; }
		}

		ISession IIndexConfiguration.Session
		{
			get { return mySession; }
		}

		/// <summary>
		/// Returns a value indicating whether the object is connected to a Obnevio
		/// Server repository.
		/// </summary>
		/// <value><c>true</c> if the object is connected to a Obnevio
		/// Server repository; otherwise, <c>false</c>.</value>
		public bool IsConnected
		{
			get
			{
				return this.Session != null && this.Session.IsAuthenticated;
			}
		}

		/// <summary>
		/// Specifies whether the server will automatically
		/// apply a sequential seach index to new documents.
		/// </summary>
		/// <value><c>true</c> if new documents will be indexed automatically; otherwise, <c>false</c>.</value>
		public bool WillAutoIndex
		{
			get { return isAutoIndex; }
			set
			{
				// Setting the same value again leaves the dirty flag alone, so Save can skip the
				// round trip.
				if (value != isAutoIndex)
				{
					isAutoIndex = value;
					NoteProperty(IndexConfigProperties.AutoIndex);
				}
			}
		}

		/// <summary>
		/// Specifies whether the server will index new items to FTS
		/// </summary>
		/// <value><c>true</c> if new items will be indexed to FTS; otherwise, <c>false</c>.</value>
		public bool IndexToFts
		{
			get { return isIndexToFts; }
			set
			{
				if (value != isIndexToFts)
				{
					isIndexToFts = value;
					NoteProperty(IndexConfigProperties.IndexToFts);
				}
			}
		}

		/// <summary>
		/// Specifies whether the server will index new items to the new search engine.
		/// </summary>
		/// <value><c>true</c> if new items will be indexed to the new search engine; otherwise, <c>false</c>.</value>
		public bool IndexToNewSearchEngine
		{
			get { return isIndexToNewSearchEngine; }
			set
			{
				if (value != isIndexToNewSearchEngine)
				{
					isIndexToNewSearchEngine = value;
					NoteProperty(IndexConfigProperties.IndexToNewSearchEngine);
				}
			}
		}

		/// <summary>
		/// Updates all of the properties with the latest values from the
		/// repository.
		/// </summary>
		/// <param name="keepChanges">
		/// Whether or not to preserve the values of the properties
		/// that have been modified, but not saved.  If false, any unsaved
		/// modified properties will be overwritten as unmodified.  If true,
		/// the modifications will be preserved.
		/// </param>
		/// <exception cref="Obnevio.RepositoryAccess.NoConnectionException">The object is not currently connected.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">The operation could not be completed using the credentials provided.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.TrusteeUndefinedException">The user was not found.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ResourceUnavailableException">The resource has been deleted or is
		/// in an unexpected state.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ServerException">An unknown error occurred on the server.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ClientException">An unknown error occurred after sending the instruction to the
		/// server.</exception>
		public void Refresh(bool keepChanges)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			if (!IsConnected)
				throw new NoConnectionException();

			// Each Refresh is a GET to the server; nothing is cached between calls.
			using (HttpRequest req = SessionHelper.CreateRequest(this.Session, new HttpUrl("/+LF/idxconfig")))
			using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
			{
				if (resp.StatusCode != 200)
					throw ProtocolUtil.DecodeError(resp);

				XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream());
				// A reply without the root element in the expected namespace counts as malformed
				// rather than as all settings off.
				if (!reader.ReadToFollowing("index-configuration", "http://obnevio.com/namespaces/cr/"))
					throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
				while (!reader.EOF)
				{
					if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
					{
						switch (reader.LocalName)
						{
							case "auto-index":
								// A server value overwrites a local edit unless the edit is
								// pending and keepChanges is true.
								if (!IsPropertyModified(IndexConfigProperties.AutoIndex) || !keepChanges)
									isAutoIndex = reader.ReadString() == "1";
								break;
							case "index-fts":
								if (!IsPropertyModified(IndexConfigProperties.IndexToFts) || !keepChanges)
									isIndexToFts = reader.ReadString() == "1";
								break;

							case "index-es":
								if (!IsPropertyModified(IndexConfigProperties.IndexToNewSearchEngine) || !keepChanges)
									isIndexToNewSearchEngine = reader.ReadString() == "1";
								break;
						}
					}
					// Read is called even after ReadString has advanced, so the node after each
					// element may be skipped; the settings sit in separate elements.
					reader.Read();
				}
				reader.Close();
			}

			// Clearing only when keepChanges is false keeps preserved edits marked dirty so a
			// later Save still sends them.
			if (!keepChanges)
				setprops = IndexConfigProperties.None;
		}

		/// <summary>
		/// Removes all tasks from the index queue.
		/// </summary>
		/// <remarks>
		/// This method removes all tasks from the queue. Do not use this method in the normal course of repository usage.
		/// It is intended for administrators who are dealing with extreme lag conditions in the index queue.
		/// </remarks>
		public void ClearQueue()
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			// A DELETE to the index status resource empties the queue; it does not check
			// IsConnected first.
			using (HttpRequest req = SessionHelper.CreateRequest(this.Session, new HttpUrl("/+LF/indexstatus")))
			{
				req.Method = "DELETE";
				using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
				{
					if (resp.StatusCode != 200)
						throw ProtocolUtil.DecodeError(resp);
				}
			}
		}

		/// <summary>
		/// Saves any changed values to the repository.
		/// Pending indexing configuration changes will be saved.
		/// </summary>
		/// <exception cref="Obnevio.RepositoryAccess.NoConnectionException">The object is not currently connected.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">The operation could not be completed using the credentials provided.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.TrusteeUndefinedException">The user was not found.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ResourceUnavailableException">The resource has been deleted or is
		/// in an unexpected state.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ServerException">An unknown error occurred on the server.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ClientException">An unknown error occurred after sending the instruction to the
		/// server.</exception>
		public void Save()
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			if (!IsConnected)
				throw new NoConnectionException();

			// With nothing changed no request is sent, so Save on an unmodified object makes no
			// server call.
			if (setprops == IndexConfigProperties.None)
				return;

			SaveToServer();
			// The flags are cleared only after the server call returns, so a failed save leaves
			// the changes pending for a retry.
			setprops = IndexConfigProperties.None;
		}

		/// <summary>
		/// Resets the settings to the default.
		/// </summary>
		/// <remarks>This method doesn't reindex content, i.e., it doesn't index existing documents.</remarks>
		/// <exception cref="Obnevio.RepositoryAccess.NoConnectionException">The object is not currently connected.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">The operation could not
		/// be completed using the credentials provided.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.TrusteeUndefinedException">The user was not found.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ResourceUnavailableException">The resource has been deleted or is
		/// in an unexpected state.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ServerException">An unknown error occurred on the server.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ClientException">An unknown error occurred after sending the instruction to the
		/// server.</exception>
		public void ResetToDefault()
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			// We refresh all of the in-memory properties
			// as well because otherwise it would be inconsistent
			// with the indexing settings on the server
			// (you would need to re-connect to the server in order
			// to get the new values)

			if (!IsConnected)
				throw new NoConnectionException();

			// Reset replaces any pending edits, and clearing afterwards drops them, so unsaved
			// property changes are lost.
			setprops = IndexConfigProperties.Reset;

			// SaveToServer reads the server's reply back into the properties, which keeps memory
			// in step without a separate Refresh.
			SaveToServer();

			setprops = IndexConfigProperties.None;
		}

		/// <summary>
		/// Gets the current indexing status.
		/// </summary>
		/// <returns>An <see cref="IndexingStatus"/> specifying the current indexing status.</returns>
		/// <exception cref="Obnevio.RepositoryAccess.NoConnectionException">The object is not currently connected.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">The operation could not
		/// be completed using the credentials provided.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.TrusteeUndefinedException">The user was not found.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ResourceUnavailableException">The resource has been deleted or is
		/// in an unexpected state.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ServerException">An unknown error occurred on the server.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ClientException">An unknown error occurred after sending the instruction to the
		/// server.</exception>
		public IndexingStatus GetIndexingStatus()
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			if (!IsConnected)
				throw new NoConnectionException();

			IndexingStatusReport isr = new IndexingStatusReport();
			isr.Refresh(this.Session);
			return isr.Status;
		}

		/// <summary>
		/// Creates a new <see cref="IndexingStatusReport"/> describing
		/// the current indexing status of the repository.
		/// </summary>
		/// <returns>An <see cref="IndexingStatusReport"/> describing the current indexing status.</returns>
		/// <exception cref="NoConnectionException">The object is not currently connected.</exception>
		/// <exception cref="AccessDeniedException">The operation could not be completed using the credentials provided.</exception>
		/// <exception cref="TrusteeUndefinedException">The user was not found.</exception>
		/// <exception cref="ResourceUnavailableException">The resource has been deleted or is
		/// in an unexpected state.</exception>
		/// <exception cref="ServerException">An unknown error occurred on the server.</exception>
		/// <exception cref="ClientException">An unknown error occurred after sending the instruction to the
		/// server.</exception>
		/// <exception cref="UnsupportedFeatureException">The server version does not support the
		/// <see cref="IndexingStatusReport"/>.</exception>
		public IndexingStatusReport GetIndexingStatusReport()
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			if (!IsConnected)
				throw new NoConnectionException();

			// Servers older than LF_83 are refused before any status request is sent.
			if (SessionHelper.GetLFVersion(this.Session) < LFVersion.LF_83)
				throw new UnsupportedFeatureException(LFVersion.LF_83);

			IndexingStatusReport isr = new IndexingStatusReport();
			isr.Refresh(this.Session);
			return isr;
		}

		/// <summary>
		/// Returns an estimate of the number of tasks left on the queue.
		/// </summary>
		/// <returns>An estimate of the number of tasks in the index queue.</returns>
		/// <exception cref="Obnevio.RepositoryAccess.NoConnectionException">The object is not currently connected.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">The operation could not
		/// be completed using the credentials provided.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.TrusteeUndefinedException">The user was not found.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ResourceUnavailableException">The resource has been deleted or is
		/// in an unexpected state.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ServerException">An unknown error occurred on the server.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ClientException">An unknown error occurred after sending the instruction to the
		/// server.</exception>
		public long GetIndexQueueLength()
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			bool tmp;
			return GetIndexQueueLength(out tmp);
		}

		/// <summary>
		/// Returns an estimate of the number of tasks left on the queue.
		/// </summary>
		/// <param name="isAccurate">Whether or not the length returned is accurate</param>
		/// <returns>An estimate of the number of tasks in the index queue.</returns>
		/// <exception cref="Obnevio.RepositoryAccess.NoConnectionException">The object is not currently connected.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">The operation could not
		/// be completed using the credentials provided.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.TrusteeUndefinedException">The user was not found.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ResourceUnavailableException">The resource has been deleted or is
		/// in an unexpected state.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ServerException">An unknown error occurred on the server.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ClientException">An unknown error occurred after sending the instruction to the
		/// server.</exception>
		public long GetIndexQueueLength(out bool isAccurate)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			// Stays true when the server omits the accuracy element.
			isAccurate = true; // All older repositories blocked the call so it was always accurate
			long ret = 0;
			using (HttpRequest req = SessionHelper.CreateRequest(this.Session, new HttpUrl("/+LF/indexlength")))
			using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
			{
				if (resp.StatusCode != 200)
					throw ProtocolUtil.DecodeError(resp);
				// An empty body is rejected here; a body without the length element returns 0.
				if (resp.ContentLength == 0)
					throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

				XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream());
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
					{
						if (reader.LocalName == "index-queue-length")
						{
							// XmlConvert.ToInt64 throws FormatException on text that is not an
							// integer.
							ret = XmlConvert.ToInt64(reader.ReadString());
						}
						else if (reader.LocalName == "index-queue-len-accurate")
						{
							isAccurate = XmlUtil.ToBoolean(reader.ReadString());
						}
					}
				}
				return ret;
			}
		}

		/// <summary>
		/// Instructs the server to pause the indexing.
		/// </summary>
		/// <exception cref="Obnevio.RepositoryAccess.NoConnectionException">The object is not currently connected.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">The operation could not
		/// be completed using the credentials provided.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.TrusteeUndefinedException">The user was not found.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ResourceUnavailableException">The resource has been deleted or is
		/// in an unexpected state.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ServerException">An unknown error occurred on the server.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ClientException">An unknown error occurred after sending the instruction to the
		/// server.</exception>
		public void PauseIndexing()
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			// The literal status strings are the server's wire values; "normal" resumes and
			// "paused" pauses.
			SendIndexingRequest("paused", this.Session);
		}

		/// <summary>
		/// Instructs the server to resume indexing.
		/// </summary>
		/// <exception cref="Obnevio.RepositoryAccess.NoConnectionException">The object is not currently connected.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">The operation could not
		/// be completed using the credentials provided.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.TrusteeUndefinedException">The user was not found.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ResourceUnavailableException">The resource has been deleted or is
		/// in an unexpected state.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ServerException">An unknown error occurred on the server.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ClientException">An unknown error occurred after sending the instruction to the
		/// server.</exception>
		public void ResumeIndexing()
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			SendIndexingRequest("normal", this.Session);
		}

		/// <overloads>
		/// <summary>
		/// Initates a reindexing operation.
		/// </summary>
		/// </overloads>
		/// <summary>
		/// Instructs the server to reindex all of the data in the repository.
		/// </summary>
		/// <param name="indexOpt">Specifies whether to reindex documents that have already
		/// been indexed, or only unindexed documents.</param>
		/// <exception cref="Obnevio.RepositoryAccess.NoConnectionException">The object is not currently connected.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">The operation could not
		/// be completed using the credentials provided.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.TrusteeUndefinedException">The user was not found.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ResourceUnavailableException">The resource has been deleted or is
		/// in an unexpected state.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ServerException">An unknown error occurred on the server.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ClientException">An unknown error occurred after sending the instruction to the
		/// server.</exception>
		public void Reindex(IndexOption indexOpt)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			// IndexOption.None sends nothing and returns quietly.
			if (indexOpt == IndexOption.None)
				return;

			SendReindexRequest(indexOpt, this.Session);
		}

		/// <summary>
		/// Instructs the server to reindex all of the data in the repository.
		/// </summary>
		/// <param name="indexOpt">Specifies whether to reindex documents that have already
		/// been indexed, or only unindexed documents.</param>
		/// <param name="skipFts">Skips reindexing the repository to full-text search</param>
		/// <param name="skipEs">Skips reindexing the repository to the new search engine (Elastic search).</param>
		/// <exception cref="Obnevio.RepositoryAccess.NoConnectionException">The object is not currently connected.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">The operation could not
		/// be completed using the credentials provided.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.TrusteeUndefinedException">The user was not found.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ResourceUnavailableException">The resource has been deleted or is
		/// in an unexpected state.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ServerException">An unknown error occurred on the server.</exception>
		/// <exception cref="Obnevio.RepositoryAccess.ClientException">An unknown error occurred after sending the instruction to the
		/// server.</exception>
		public void Reindex(IndexOption indexOpt, bool skipFts, bool skipEs)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			if (indexOpt == IndexOption.None)
				return;

			SendReindexRequest(indexOpt, this.Session, skipFts, skipEs);
		}

		/// <summary>
		/// Marks all entries as NOT indexed.
		/// </summary>
		/// <remarks>
		/// This method should be used when a repository's indexed files are moved or deleted and the content should no longer be indexed. Entry field data will not be removed, only the index.
		/// </remarks>
		public void MarkAllNotIndexed()
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			using (HttpRequest req = SessionHelper.CreateRequest(this.Session, new HttpUrl("/+LF/entry/all")))
			{
				// A custom HTTP verb; the header value "F" marks every entry as not indexed.
				req.Method = "XMARKINDEXED";
				req.Headers.Add("X-LF-IsIndexed", "F");
				using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
				{
					if (resp.StatusCode != 200)
						throw ProtocolUtil.DecodeError(resp);
				}
			}
		}

		private void SaveToServer()
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			using (HttpRequest req = SessionHelper.CreateRequest(this.Session, new HttpUrl("/+LF/idxconfig")))
			{
				req.Method = "PUT";
				req.ContentType = "application/xml; charset=\"utf-8\"";
				// The writer is closed before sending so the whole body is flushed into the
				// request stream.
				XmlWriter creq = XmlWriter.Create(req.GetRequestStream());
				creq.WriteStartElement("LF", "index-configuration", "http://obnevio.com/namespaces/cr/");
				if ((setprops & IndexConfigProperties.Reset) != 0)
				{
					// The reset element is sent empty; its presence alone asks for reset.
					creq.WriteElementString("reset-index", "http://obnevio.com/namespaces/cr/", null);
				}
				else
				{
					if ((setprops & IndexConfigProperties.AutoIndex) != 0)
						creq.WriteElementString("auto-index", "http://obnevio.com/namespaces/cr/", WillAutoIndex ? "T" : "F");
					if ((setprops & IndexConfigProperties.IndexToFts) != 0)
						creq.WriteElementString("index-fts", "http://obnevio.com/namespaces/cr/", IndexToFts ? "T" : "F");
					if ((setprops & IndexConfigProperties.IndexToNewSearchEngine) != 0)
						creq.WriteElementString("index-es", "http://obnevio.com/namespaces/cr/", IndexToNewSearchEngine ? "T" : "F");
				}
				creq.WriteEndElement();
				creq.Close();

				using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
				{
					if (resp.StatusCode != 200)
						throw ProtocolUtil.DecodeError(resp);
					if (resp.ContentLength == 0)
						throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

					XmlReader sresp = XmlUtil.GetStdReader(resp.GetResponseStream());
					if (!sresp.ReadToFollowing("index-configuration", "http://obnevio.com/namespaces/cr/"))
					{
						sresp.Close();
						throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
					}
					while (!sresp.EOF)
					{
						if (sresp.NodeType == XmlNodeType.Element && sresp.NamespaceURI == "http://obnevio.com/namespaces/cr/")
						{
							switch (sresp.LocalName)
							{
								case "auto-index":
									// Setting through the property marks the value dirty again
									// when the server's value differs from the local one, so a
									// later Save may resend it.
									WillAutoIndex = XmlConvert.ToBoolean(sresp.ReadElementContentAsString());
									break;
								case "index-fts":
									IndexToFts = XmlConvert.ToBoolean(sresp.ReadElementContentAsString());
									break;
								case "index-es":
									IndexToNewSearchEngine = XmlConvert.ToBoolean(sresp.ReadElementContentAsString());
									break;
								// Unknown elements are stepped over with Read;
								// ReadElementContentAsString already moves past known ones.
								default:
									sresp.Read();
									break;
							}
						}
						else
						{
							sresp.Read();
						}
					}
					sresp.Close();
				}
			}
		}

		private void NoteProperty(IndexConfigProperties prop)
		{
			setprops |= prop;
		}

		private bool IsPropertyModified(IndexConfigProperties prop)
		{
			// True only when every bit in prop is set, so passing combined flags asks whether all
			// of them changed.
			return (setprops & prop) == prop;
		}

		// Static

		private static void SendIndexingRequest(string status, ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			using (HttpRequest req = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/indexstatus")))
			{
				req.Method = "POST";
				req.ContentType = "application/xml; charset=\"utf-8\"";
				XmlWriter xreq = XmlWriter.Create(req.GetRequestStream());
				xreq.WriteStartElement("LF", "index-status-info", "http://obnevio.com/namespaces/cr/");
				xreq.WriteStartElement("index-status", "http://obnevio.com/namespaces/cr/");
				xreq.WriteString(status);
				xreq.WriteEndElement();
				xreq.WriteEndElement();
				xreq.Close();

				using (HttpResponse resp = SessionHelper.SendRequest(session, req))
				{
					if (resp.StatusCode != 200)
						throw ProtocolUtil.DecodeError(resp);
				}
			}
		}

		private static void SendReindexRequest(IndexOption indexOpt, ISession session)
		{
			SendReindexRequest(indexOpt, session, false, false);
		}

		private static void SendReindexRequest(IndexOption indexOpt, ISession session, bool skipFts, bool skipEs)
		{
			// Each skip flag adds its own query parameter after indexall; the URL always carries
			// indexall as 1 for IndexAll and 0 otherwise.
			string args = "";
			if (skipFts)
				args += "&skip-fts=1";
			if (skipEs)
				args += "&skip-es=1";
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			using (HttpRequest req = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/index/rep?indexall=" + (indexOpt == IndexOption.IndexAll ? "1" : "0") + args)))
			{
				req.Method = "POST";

				using (HttpResponse resp = SessionHelper.SendRequest(session, req))
				{
					if (resp.StatusCode != 200)
						throw ProtocolUtil.DecodeError(resp);
				}
			}
		}
	}
}
