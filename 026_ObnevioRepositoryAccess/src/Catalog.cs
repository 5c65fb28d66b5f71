using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents a full-text index, or "catalog" connected to a Obnevio Repository Server.
	/// </summary>
	public sealed class Catalog : ObnevioObject
	{
		/// <summary>
		/// Creates a new <see cref="Catalog"/> for use with LF 9.0 or newer servers.
		/// Note that modifications are not automatically sent to the server.  For
		/// that you must call <see cref="Catalog.Save()"/>.
		/// </summary>
		/// <param name="session">
		/// an active <see cref="ISession"/> that is connected to a repository
		/// server endpoint.
		/// </param>
		public Catalog(ISession session)
			: base(session)
		{
			// Loads the server's current state at construction, so a catalog built with a session
			// never starts empty. It throws NoConnectionException if the session is not connected.
			Refresh(false);
		}

		/// <summary>
		/// Creates a new, unconnected <see cref="Catalog"/>.  To use it, assign a 
		/// session and call methods as appropriate.
		/// </summary>
		public Catalog()
		{}

		/// <summary>
		/// Detaches the current <see cref="Catalog"/>. When detached, the catalog still 
		/// exist on the LF Repository Server, but is no longer being indexed.
		/// </summary>
		/// <exception cref="InvalidOperationException">If catalog has been marked for deletion.</exception>
		public void Detach()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			// The checks run in order: no connection, then a pending delete, then already
			// detached. A detached catalog returns without contacting the server.
			if (!IsConnected)
				throw new NoConnectionException();
			if (WillDelete)
				throw new InvalidOperationException("The catalog has been marked as deleted.");
			if (!IsAttached)
				return;

			//
			// first, set catalog to detached
			//
			using (HttpRequest request = SessionHelper.CreateRequest(Session, new HttpUrl("/+LF/catalog/detach")))
			{
				request.Method = "POST";
				using (HttpResponse response = SessionHelper.SendRequest(Session, request))
				{
					if (response.StatusCode != System.Net.HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(response);

					XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
					// With props = None, FromXml still reads catalog-id, catalog-exists and
					// catalog-data-node-num, because those three are never filtered.
					FromXml(reader, CatalogProperties.None);
					reader.Close();
				}
			}

			//
			// now, update the catalog.
			//
			Save();
		}

		/// <summary>
		/// Attach an new <see cref="Catalog"/> that exists at the given location.
		/// </summary>
		/// <param name="path">Full path to the catalog.</param>
		public void Attach(String path)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			// CatalogAttachOptions.None skips the version check in the overload, so this works
			// against servers older than 9.1.
			Attach(path, CatalogAttachOptions.None);
		}

		/// <summary>
		/// Attach a new <see cref="Catalog"/> that exists at the given location.
		/// </summary>
		/// <param name="path">Full path to the catalog.</param>
		/// <param name="options">Options for attaching the catalog. Please note that these
		/// options were introduced in LF 9.1. The server will accept the call, but ignore
		/// any options if they are specified but are unsupported by the server.</param>
		public void Attach(String path, CatalogAttachOptions options)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (path == null) throw new ArgumentNullException("path");
			if (!IsConnected)
				throw new NoConnectionException();
			// Options that are not None are refused on servers older than 9.1 before any request
			// is sent. None is accepted by every server version.
			if (options != CatalogAttachOptions.None && SessionHelper.GetLFVersion(this.Session) < LFVersion.LF_91)
				throw new UnsupportedFeatureException(LFVersion.LF_91);
			
			// AttachCatalog checks the connection again and pushes any pending basic edits before
			// it attaches.
			AttachCatalog(path, options);
		}

		/// <summary>
		/// Marks this catalog for deletion. The catalog is deleted when <see cref="Save"/> is called.
		/// </summary>
		public void Delete()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			// This only sets a flag and sends nothing. Save sends the DELETE, and Refresh(false)
			// clears the flag again.
			WillDelete = true;
		}

		/// <summary>
		/// Creates a brand new catalog on the server, using the current properties
		/// of the object as configuration parameters.
		/// </summary>
		/// <remarks>
		/// To attach new catalog in LF 9.0 or above use Attach() API instead.
		/// </remarks>
		public void Create()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			Create(CatalogCreationOptions.None);
		}

		/// <summary>
		/// Creates a brand new catalog on the server, using the current properties
		/// of the object as configuration parameters.
		/// </summary>
		/// <param name="options">
		/// Options for creation of this catalog. The new options were introduced in LF 9.0 and 9.1.
		/// LF servers before then will accept the API but ignore any options specified.
		/// </param>
		/// <remarks>
		/// To attach new catalog in LF 9.0 or above use Attach() API instead.
		/// </remarks>
		public void Create(CatalogCreationOptions options)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (!IsConnected)
				throw new NoConnectionException();
			// Options that are not None need 9.0 or newer. CreateCatalog then writes only the
			// elements that the connected version supports.
			if (options != CatalogCreationOptions.None && SessionHelper.GetLFVersion(this.Session) < LFVersion.LF_90)
				throw new UnsupportedFeatureException(LFVersion.LF_90);

			//
			// send what we have to the server.
			//
			CreateCatalog(options);

			//
			// see if we gotta do anything else
			//
			SetLanguageCode();

			// A successful create leaves nothing pending. Any exception above skips this, so the
			// pending state is kept for a retry.
			ClearPending();
		}

		/// <summary>
		/// Sends the pending changes. A delete wins over any edits, basic edits go out as one POST,
		/// and a language change goes out on its own. Every modification flag is cleared
		/// afterwards.
		/// </summary>
		public override void Save()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (!IsConnected)
				throw new NoConnectionException();

			//
			// determine what, exactly, we need to do.
			//
			if (!WillDelete && IsPropertyModified(CatalogProperties.Basic))
			{
				SaveToServer(false);
				SetLanguageCode();
			}
			else if (WillDelete)
				DeleteFromServer();
			else
				SetLanguageCode();

			//
			// clean-up
			//
			setProps = CatalogProperties.None;
			// This is reached only if every server call succeeded. An exception leaves setProps
			// and the pending state as they were.
			ClearPending();
		}

		/// <summary>
		/// With keepChanges true, fields edited locally keep their local values. The id, the
		/// attached flag and the data node number are always taken from the server.
		/// </summary>
		public override void Refresh(bool keepChanges) {
			MethodTracer.GetMethodTracer().TraceMethod();

			if (!IsConnected)
				throw new NoConnectionException();

			// Reads into a separate instance so that FromXml does not overwrite local edits.
			// Fields are then copied one by one, only where they are not modified.
			Catalog cat = new Catalog {Session = this.Session};
			GetFromServer(cat);

			// sync up data
			if (!keepChanges)
			{
				// Dropping the changes also cancels a pending Delete.
				WillDelete = false;
				setProps = CatalogProperties.None;
			}
			this.Id = cat.Id;
			if (!IsPropertyModified(CatalogProperties.Name))
				this.name = cat.name;
			if (!IsPropertyModified(CatalogProperties.Path))
				this.path = cat.path;
			if (!IsPropertyModified(CatalogProperties.Port))
				this.port = cat.port;
			if (!IsPropertyModified(CatalogProperties.Server))
				this.serverName = cat.serverName;
			if (!IsPropertyModified(CatalogProperties.Language))
				this.language = cat.language;
			if (!IsPropertyModified(CatalogProperties.ControllerUrl))
				this.controllerUrl = cat.controllerUrl;
			if (!IsPropertyModified(CatalogProperties.IndexerUrl))
				this.indexerUrl = cat.indexerUrl;
			attached = cat.attached;
			dataNodeNum = cat.dataNodeNum;

			//
			// see if we really need to pend
			//
			if (!WillDelete && setProps == CatalogProperties.None)
				ClearPending();
		}

		/// <summary>
		/// Gets the indexing and search status information of the FTS catalog.
		/// </summary>
		/// <returns>Information of the connectivity to the catalog.</returns>
		/// <exception cref="InvalidRepositoryIdException"></exception>
		public CatalogConnectionInfo GetConnectionInfo()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (!IsConnected)
				throw new NoConnectionException();
			// The connection-status endpoint exists only on 8.3 and newer servers, so older
			// servers fail here before a request is sent.
			if (SessionHelper.GetLFVersion(this.Session) < LFVersion.LF_83)
				throw new UnsupportedFeatureException(LFVersion.LF_83);

			using (HttpRequest request = SessionHelper.CreateRequest(Session, new HttpUrl("/+LF/catalogconnstatus")))
			{
				using (HttpResponse response = SessionHelper.SendRequest(Session, request))
				{
					if (response.StatusCode != System.Net.HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(response);
					// The response is parsed before the using blocks dispose it, because the
					// reader cannot be used after the stream closes.
					return new CatalogConnectionInfo(XmlUtil.GetStdReader(response.GetResponseStream()));
				}
			}
		}

		/// <summary>
		/// Sends the language only when it is flagged as modified, so calling this unconditionally
		/// after a create, attach or save is harmless.
		/// </summary>
		private void SetLanguageCode()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (!IsPropertyModified(CatalogProperties.Language))
				return;
			if (SessionHelper.GetLFVersion(this.Session) < LFVersion.LF_83)
				throw new UnsupportedFeatureException(LFVersion.LF_83, "catalog-lang-code");

			//
			// set language
			//
			HttpUrl uri = GetUri();
			uri.AddPathComponent("lang");
			using (HttpRequest request = SessionHelper.CreateRequest(Session, uri))
			{
				request.Method = "PUT";
				request.ContentType = "application/xml; charset=\"utf-8\"";
				XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
				writer.WriteStartElement("LF", "catalog", "http://obnevio.com/namespaces/cr/");
				// A null language is sent as an empty element.
				writer.WriteElementString("LF", "catalog-lang-code", "http://obnevio.com/namespaces/cr/", language??"");
				writer.WriteEndElement();
				writer.Close();

				using (HttpResponse response = SessionHelper.SendRequest(Session, request))
				{
					if (response.StatusCode != System.Net.HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(response);

					XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
					FromXml(reader, CatalogProperties.Language);
					reader.Close();
				}
			}
			// The Language bit is cleared only after a successful reply. A failed PUT leaves it
			// set for the next Save.
			setProps &= ~CatalogProperties.Language;
		}

		/// <summary>
		/// Gets a value that reports the current state of Partial Entry Protection.
		/// </summary>
		/// <returns>True if PEP is enabled on this repository, false otherwise.</returns>
		public bool GetPEPEnabled()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			// The result is not cached. Every call asks the server.
			bool pepEnabled = false;

			if (!IsConnected)
				throw new NoConnectionException();

			HttpUrl uri = new HttpUrl("/+LF/catalog/pep");

			using (HttpRequest request = SessionHelper.CreateRequest(Session, uri))
			{
				using (HttpResponse response = SessionHelper.SendRequest(Session, request))
				{
					if (response.StatusCode != System.Net.HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(response);

					XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
					// The reply must contain catalog-pep-enabled. Only the text "1" counts as
					// enabled, and any other value reads as false.
					if (!reader.ReadToFollowing("catalog-pep-enabled", "http://obnevio.com/namespaces/cr/"))
					{
						throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
					}
					pepEnabled = reader.ReadString() == "1";

				}
			}

			return pepEnabled;
		}

		/// <summary>
		/// Sets the Partial Entry Protection flag on the server to the specified value.
		/// </summary>
		/// <param name="enabled">Is PEP enabled?</param>
		public void SetPEPEnabled(bool enabled)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (!IsConnected)
				throw new NoConnectionException();

			HttpUrl uri = new HttpUrl("/+LF/catalog/pep");

			using (HttpRequest request = SessionHelper.CreateRequest(Session, uri))
			{
				// PEP is switched by verb on a single URL: PUT turns it on and DELETE turns it
				// off. No body is sent.
				request.Method = enabled ? "PUT" : "DELETE";

				using (HttpResponse response = SessionHelper.SendRequest(Session, request))
				{
					if (response.StatusCode != System.Net.HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(response);
				}
			}
		}

		/// <summary>
		/// Cache for IsUsingSSL. It is null until the first check or set, and it is updated only
		/// after the server confirms.
		/// </summary>
		private bool? isUsingSsl;

		/// <summary>
		/// Gets a value that reports whether this catalog is using SSL (TLS) or not.
		/// </summary>
		/// <returns>True if this catalog is using SSL (TLS), false otherwise.</returns>
		/// <remarks>
		/// Encrypted connection must be available between the Repository API Server and Repository Server when the Repository
		/// Server is specified to use a CA certificate.
		/// </remarks>
		/// <exception cref="NoConnectionException"></exception>
		/// <exception cref="MalformedDataException"></exception>
		/// <exception cref="ProtocolException"></exception>
		public bool CheckIfUsingSSL()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			bool usingSsl = false;

			if (!IsConnected)
				throw new NoConnectionException();

			HttpUrl uri = new HttpUrl("/+LF/catalogsecuredconn");
			using (HttpRequest request = SessionHelper.CreateRequest(Session, uri))
			{
				using (HttpResponse response = SessionHelper.SendRequest(Session, request))
				{
					if (response.StatusCode != System.Net.HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(response);

					XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
					if (!reader.ReadToFollowing("catalog-secured-connection",
						"http://obnevio.com/namespaces/cr/"))
					{
						throw new MalformedDataException(
							Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
					}
					// Only the text "1" counts as secured. The result is also stored so IsUsingSSL
					// can skip the request next time.
					usingSsl = reader.ReadString() == "1";
				}
			}
			isUsingSsl = usingSsl;

			return usingSsl;
		}

		/// <summary>
		/// Set whether this catalog is using SSL (TSL) or not.
		/// </summary>
		/// <param name="isSecured">True if this catalog is using SSL (TLS), false otherwise.</param>
		public void SetUseSSL(bool isSecured)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (!IsConnected)
				throw new NoConnectionException();

			HttpUrl uri = new HttpUrl("/+LF/catalogsecuredconn");
			// The flag goes in the query as secured=1 or secured=0, and the POST has no body.
			uri.InsertQuery("secured", isSecured  ? "1" : "0");

			using (HttpRequest request = SessionHelper.CreateRequest(Session, uri))
			{
				request.Method = "POST";

				using (HttpResponse response = SessionHelper.SendRequest(Session, request))
				{
					if (response.StatusCode != System.Net.HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(response);
				}
			}
			// The cache is updated only after an OK reply. A failure throws before this line and
			// the old value is kept.
			isUsingSsl = isSecured;
		}

		#region Private helpers -----------------------------------------------

		//
		// Retrieve data
		//
		private void GetFromServer(Catalog cat)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			using (HttpRequest request = SessionHelper.CreateRequest(Session, GetUri()))
			{
				using (HttpResponse response = SessionHelper.SendRequest(Session, request))
				{
					if (response.StatusCode != System.Net.HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(response);

					XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
					// Fills the caller's instance with every property, so Refresh can merge
					// selectively. Always called with a fresh Catalog that shares this session.
					cat.FromXml(reader, CatalogProperties.All);
					reader.Close();
				}
			}
		}

		/// <summary>
		/// Attach new catalog.
		/// </summary>
		/// <param name="path">Full path to the catalog.</param>
		/// <param name="options">Options for attaching the catalog.</param>
		private void AttachCatalog(String path, CatalogAttachOptions options)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (!IsConnected)
				throw new NoConnectionException();

			//
			// configure rest of catalog on server
			//
			if (IsPropertyModified(CatalogProperties.Basic))
				SaveToServer(false);

			//
			// finally, attach the catalog
			//
			using (HttpRequest request = SessionHelper.CreateRequest(Session, new HttpUrl("/+LF/catalog/attach")))
			{
				request.Method = "POST";
				request.ContentType = "application/xml; charset=\"utf-8\"";
				XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
				writer.WriteStartElement("LF", "catalog", "http://obnevio.com/namespaces/cr/");
				writer.WriteElementString("LF", "catalog-path", "http://obnevio.com/namespaces/cr/", path);
				// usetls is written only for 9.1 or newer, which matches the option check in
				// Attach.
				if (SessionHelper.GetLFVersion(this.Session) >= LFVersion.LF_91)
				{
					bool useSsl = (options & CatalogAttachOptions.UseSSL) == CatalogAttachOptions.UseSSL;
					writer.WriteElementString("LF", "usetls", "http://obnevio.com/namespaces/cr/",
						useSsl ? "1" : "0");
				}
				// Unlike in CreateCatalog, the URLs here are sent without a version check whenever
				// they are non-null.
				if (controllerUrl != null)
				{
					writer.WriteElementString("LF", "ftscontrollerurl", "http://obnevio.com/namespaces/cr/", controllerUrl);
				}
				if (indexerUrl != null)
				{
					writer.WriteElementString("LF", "ftsindexerurl", "http://obnevio.com/namespaces/cr/", indexerUrl);
				}
				writer.WriteEndElement();
				writer.Close();
				
				using (HttpResponse response = SessionHelper.SendRequest(Session, request))
				{
					if (response.StatusCode != System.Net.HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(response);

					XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
					// Only the path is taken from the attach reply. The id, the attached flag and
					// the data node number are always read, whatever props is.
					FromXml(reader, CatalogProperties.Path);
					reader.Close();
				}
			}

			//
			// see if we gotta do anything else
			//
			SetLanguageCode();

			ClearPending();
		}
		//
		// Create
		//
		private void CreateCatalog(CatalogCreationOptions options)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			using (HttpRequest request = SessionHelper.CreateRequest(Session, GetUri()))
			{
				request.Method = "PUT";
				request.ContentType = "application/xml; charset=\"utf-8\"";
				XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
				writer.WriteStartElement("LF", "catalog", "http://obnevio.com/namespaces/cr/");

				writer.WriteElementString("LF", "catalog-name", "http://obnevio.com/namespaces/cr/", this.Name);
				writer.WriteElementString("LF", "catalog-path", "http://obnevio.com/namespaces/cr/", this.Path);
				writer.WriteElementString("LF", "catalog-port", "http://obnevio.com/namespaces/cr/",
					XmlConvert.ToString(this.Port));
				writer.WriteElementString("LF", "catalog-server", "http://obnevio.com/namespaces/cr/", this.Server);
				// A null or empty language is left out of the request. A non-empty one needs 8.3
				// or newer and throws before anything is sent.
				if (!String.IsNullOrEmpty(language))
				{
					if (SessionHelper.GetLFVersion(this.Session) < LFVersion.LF_83)
						throw new UnsupportedFeatureException(LFVersion.LF_83, "catalog-lang-code");
					writer.WriteElementString("LF", "catalog-lang-code", "http://obnevio.com/namespaces/cr/",
						language);
				}
				// Each version gate adds elements cumulatively: 9.0 adds upgradesearchcat, 9.1
				// adds usetls, and 10.0 adds the data node number and the URLs.
				if (SessionHelper.GetLFVersion(this.Session) >= LFVersion.LF_90)
				{
					bool upgradeCat = (options & CatalogCreationOptions.UpgradeCatalog) == CatalogCreationOptions.UpgradeCatalog;
					writer.WriteElementString("LF", "upgradesearchcat", "http://obnevio.com/namespaces/cr/", 
						upgradeCat ? "1" : "0");
				}
				if (SessionHelper.GetLFVersion(this.Session) >= LFVersion.LF_91)
				{
					bool useSsl = (options & CatalogCreationOptions.UseSSL) == CatalogCreationOptions.UseSSL;
					writer.WriteElementString("LF", "usetls", "http://obnevio.com/namespaces/cr/", 
						useSsl ? "1" : "0");
				}
				if (SessionHelper.GetLFVersion(this.Session) >= LFVersion.LF_100)
				{
					// A DataNodeNumber of zero or below is not sent, so the server chooses the
					// value.
					if (DataNodeNumber > 0)
					{
						writer.WriteElementString("LF", "catalog-data-node-num", "http://obnevio.com/namespaces/cr/", DataNodeNumber.ToString());
					}
					if (controllerUrl != null)
					{
						writer.WriteElementString("LF", "ftscontrollerurl", "http://obnevio.com/namespaces/cr/", controllerUrl);
					}
					if (indexerUrl != null)
					{
						writer.WriteElementString("LF", "ftsindexerurl", "http://obnevio.com/namespaces/cr/", indexerUrl);
					}
				}
				writer.WriteEndElement();
				writer.Close();

				using (HttpResponse response = SessionHelper.SendRequest(Session, request))
				{
					if (response.StatusCode != System.Net.HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(response);

					XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
					FromXml(reader, CatalogProperties.Basic);
					reader.Close();
				}
			}

			// clean-up
			setProps &= ~CatalogProperties.Basic;
		}

		//
		// Save
		//
		private void SaveToServer(bool iscreate)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			using (HttpRequest request = SessionHelper.CreateRequest(Session, GetUri()))
			{
				// iscreate chooses PUT over POST. Every caller shown passes false.
				request.Method = iscreate ? "PUT" : "POST";
				request.ContentType = "application/xml; charset=\"utf-8\"";
				XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
				ToXml(writer, SessionHelper.GetLFVersion(this.Session));
				writer.Close();

				using (HttpResponse response = SessionHelper.SendRequest(Session, request))
				{
					if (response.StatusCode != System.Net.HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(response);

					XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
					// The reply refreshes the Basic fields, so the local values reflect what the
					// server stored.
					FromXml(reader, CatalogProperties.Basic);
					reader.Close();
				}
			}

			// clean-up
			setProps &= ~CatalogProperties.Basic;
		}

		//
		// Delete
		//
		private void DeleteFromServer()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (!IsConnected)
				throw new NoConnectionException();

			using (HttpRequest request = SessionHelper.CreateRequest(Session, GetUri()))
			{
				request.Method = "DELETE";
				using (HttpResponse response = SessionHelper.SendRequest(Session, request))
				{
					if (response.StatusCode != System.Net.HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(response);

					XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
					// The DELETE reply is parsed with All, which updates every field, including
					// the attached flag, from what the server returns.
					FromXml(reader, CatalogProperties.All);
					reader.Close();
				}
			}
		}

		// deserializer function
		private void FromXml(XmlReader reader, CatalogProperties props)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			// Servers before 10.0 send no data node number, so it is reset to 1 here. A 10.0
			// server's catalog-data-node-num element overrides this.
			if (SessionHelper.GetLFVersion(this.Session) < LFVersion.LF_100)
				dataNodeNum = 1;

			//
			// extract
			//
			if (!reader.ReadToFollowing("catalog", "http://obnevio.com/namespaces/cr/"))
			{
				throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
			}
			while (!reader.EOF)
			{
				// Only elements in the repository namespace are read. Other nodes and unknown
				// elements are skipped by reader.Read.
				if (reader.NodeType == XmlNodeType.Element
				    && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
				{
					if (reader.LocalName == "catalog-id")
						Id = reader.ReadString();
					else if (reader.LocalName == "catalog-path" && IncludeProperty(props, CatalogProperties.Path))
						this.path = reader.ReadString();
					else if (reader.LocalName == "catalog-name" && IncludeProperty(props, CatalogProperties.Name))
						this.name = reader.ReadString();
					else if (reader.LocalName == "catalog-port" && IncludeProperty(props, CatalogProperties.Port))
					{
						string txt = reader.ReadString();
						// An empty port element maps to 0. Non-numeric text makes XmlConvert
						// throw.
						this.port = txt.Length == 0 ? 0 : XmlConvert.ToInt32(txt);
					}
					else if (reader.LocalName == "catalog-server" && IncludeProperty(props, CatalogProperties.Server))
						this.serverName = reader.ReadString();
					else if (reader.LocalName == "catalog-exists")
						attached = reader.ReadString() == "1";
					else if (reader.LocalName == "catalog-data-node-num")
						dataNodeNum = XmlConvert.ToInt32(reader.ReadString());
					else if (reader.LocalName == "catalog-lang-code" && IncludeProperty(props, CatalogProperties.Language))
						this.language = reader.ReadString();
					else if (reader.LocalName == "ftscontrollerurl" && IncludeProperty(props, CatalogProperties.ControllerUrl))
						this.controllerUrl = reader.ReadString();
					else if (reader.LocalName == "ftsindexerurl" && IncludeProperty(props, CatalogProperties.IndexerUrl))
						this.indexerUrl = reader.ReadString();
				}
				// ReadString leaves the reader on the end tag, so this Read moves it to the next
				// sibling.
				reader.Read();
			}
		}

		// serializer function
		private void ToXml(XmlWriter writer, LFVersion lfVer)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			writer.WriteStartElement("LF", "catalog", "http://obnevio.com/namespaces/cr/");
			writer.WriteElementString("LF", "catalog-name", "http://obnevio.com/namespaces/cr/", this.Name);
			writer.WriteElementString("LF", "catalog-path", "http://obnevio.com/namespaces/cr/", this.Path);
			writer.WriteElementString("LF", "catalog-port", "http://obnevio.com/namespaces/cr/",
				XmlConvert.ToString(this.Port));
			writer.WriteElementString("LF", "catalog-server", "http://obnevio.com/namespaces/cr/", this.Server);
			// The language is written only when it is non-empty, and only to 8.3 or newer servers.
			if (!String.IsNullOrEmpty(this.language))
			{
				if (lfVer < LFVersion.LF_83)
					throw new UnsupportedFeatureException(LFVersion.LF_83, "catalog-lang-code");
				writer.WriteElementString("LF", "catalog-lang-code", "http://obnevio.com/namespaces/cr/",
					this.language);
			}
			if (controllerUrl != null)
			{
				writer.WriteElementString("LF", "ftscontrollerurl", "http://obnevio.com/namespaces/cr/", controllerUrl);
			}
			if (indexerUrl != null)
			{
				writer.WriteElementString("LF", "ftsindexerurl", "http://obnevio.com/namespaces/cr/", indexerUrl);
			}
			writer.WriteEndElement();
		}

		// the URL to our catalog
		private HttpUrl GetUri()
		{
			// Create, save, delete, refresh and language updates all go to this one URL. Language
			// updates add "lang" to the path.
			return new HttpUrl("/+LF/catalog");
		}

		// flags
		[Flags]
		private enum CatalogProperties
		{
			None = 0,
			Name = 1,
			Path = 2,
			Port = 4,
			Server = 8,
			/// <summary>
			/// 111 = 1 + 2 + 4 + 8 + 32 + 64, so Basic means Name, Path, Port, Server,
			/// ControllerUrl and IndexerUrl, without Language.
			/// </summary>
			Basic = 111,
			Language = 16,
			ControllerUrl = 32,
			IndexerUrl = 64,
			/// <summary>
			/// 127 = 1 + 2 + 4 + 8 + 16 + 32 + 64, every bit.
			/// </summary>
			All = 127

		};

		/// <summary>
		/// Records the edit so that IsModified, Save and Refresh treat this field as local, and
		/// marks the object as pending.
		/// </summary>
		private void NoteModification(CatalogProperties property)
		{
			setProps |= property;
			SetPending();
		}

		private bool IsPropertyModified(CatalogProperties property)
		{
			// This is true if any bit of a combined mask is set. For example, Basic reports
			// modified when only Port changed.
			return ((setProps&property) != 0);
		}

		private static bool IncludeProperty(CatalogProperties prop1, CatalogProperties prop2)
		{
			// Unlike IsPropertyModified, this needs every bit of prop2 to be present in prop1.
			return (prop1 & prop2) == (prop2);
		}

		#endregion

		#region Public members ------------------------------------------------

		/// <summary>
		/// Gets a value that reports whether the catalog has unsaved modifications.
		/// </summary>
		public override bool IsModified
		{
			get { return setProps != CatalogProperties.None; }
		}

		/// <summary>
		/// Gets a value that indicates whether the catalog object is new. A catalog is
		/// new until it is logically attached to a catalog on the repository server and
		/// saved.  This does not necessarily mark right before and after the catalog is
		/// actually attached and removed from the repository server.  To check if the 
		/// catalog is attached, use <see cref="IsAttached"/>.
		/// </summary>
		public override bool IsNew
		{
			// Is the same as not attached. A catalog that was created but not attached still
			// counts as new.
			get { return !attached; }
		}

		/// <summary>
		/// Gets a value that reports whether the catalog is attached on the repository server.
		/// </summary>
		/// <seealso cref="Save"/>
		/// <seealso cref="Detach"/>
		public bool IsAttached
		{
			get { return attached; }
		}

		/// <summary>
		/// Gets the unique ID of this <see cref="Catalog"/>
		/// </summary>
		public String Id { get; private set; }

		/// <summary>
		/// Gets or sets the name of the catalog.
		/// </summary>
		/// <exception cref="ArgumentException"></exception>
		/// <remarks>
		/// If the catalog is attached, this will return the name of the catalog
		/// on the server.  If the catalog is not attached, this will return the
		/// pending name of the catalog (for when it is eventually created).
		/// </remarks>
		public String Name
		{
			get { return name; }
			set
			{
				// Null and empty are both rejected. Setting the same value does not mark the name
				// modified.
				if (String.IsNullOrEmpty(value))
					throw new ArgumentException(Resources.EIC_INVALID_NAME, "value");
				if (value != this.name)
				{
					name = value;
					NoteModification(CatalogProperties.Name);
				}
			}
		}

		/// <summary>
		/// Gets or sets the full path to the catalog.
		/// </summary>
		/// <exception cref="ArgumentException"></exception>
		/// <remarks>
		/// If the catalog is attached, this will return the path to the catalog
		/// on the server.  If the catalog is not attached, this will return the
		/// pending path to the catalog (for when it is eventually created).
		/// </remarks>
		public String Path
		{
			get { return path; }
			set
			{
				// An empty string also throws ArgumentNullException here, not ArgumentException.
				if (String.IsNullOrEmpty(value))
					throw new ArgumentNullException("value");
				if (value != path)
				{
					path = value;
					NoteModification(CatalogProperties.Path);
				}
			}
		}

		/// <summary>
		/// Gets or sets the FTS Servlet URL where FTS documents are sent to be indexed.
		/// </summary>
		/// <remarks>
		/// This URL is used by the server to index new documents that entered the repository.
		/// The URL is generated by using information entered on the FTS Configuration
		/// dialog in LF. The FTS servlet URL has the following form:
		/// http://{FTS Serer}:{FTS Port}/{Servlet Name}
		///
		/// Changes to the property value will be sent to the server on save.
		/// </remarks>
		public string ControllerUrl
		{
			get { return controllerUrl; }
			set
			{
				// Null is accepted and keeps the URL out of create, attach and save requests.
				if (value == controllerUrl)
					return;
				controllerUrl = value;
				NoteModification(CatalogProperties.ControllerUrl);
			}
		}
		/// <summary>
		/// Gets or sets the FTS Servlet URL where the results are sent when searching.
		/// </summary>
		/// <remarks>
		/// This URL is also called the results URL, and is used by the server to retrieve
		/// its own URL that will be used to contact FTS each time a search occurs. The URL
		/// is generated by using information entered on the FTS Configuration dialog 
		/// in LF. The FTS Results Servlet URL has the following form:
		/// http://{QuabeLio}:{LF Port}/{Servlet Name}.
		///
		/// Changes to the property value will be sent to the server on save.
		/// </remarks>
		public string IndexerUrl
		{
			get { return indexerUrl; }
			set
			{
				if (value == indexerUrl)
					return;
				indexerUrl = value;
				NoteModification(CatalogProperties.IndexerUrl);
			}
		}

		/// <summary>
		/// Gets or sets the indexing port of the catalog.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Port number is less than 0 or greater than 65535.</exception>
		/// <remarks>
		/// If the catalog is attached, this will return the indexing port of the catalog
		/// on the server.  If the catalog is not attached, this will return the
		/// pending default port of the catalog (for when it is eventually created).
		/// Allowable values for the port are between 0 and 65535. Changes to the property
		/// value will be sent to the server on save.
		/// </remarks>
		public int Port
		{
			get { return port; }
			set
			{
				// The range 0 to 65535 is inclusive, so 0 is allowed.
				if (value < 0 || value > 65535)
					throw new ArgumentOutOfRangeException("value");
				if (value != port)
				{
					port = value;
					NoteModification(CatalogProperties.Port);
				}
			}
		}

		/// <summary>
		/// Gets or sets the indexing server of this <see cref="Catalog"/>.
		/// </summary>
		/// <exception cref="ArgumentException"></exception>
		/// <remarks>
		/// If the catalog is attached, this will return the name of the indexing server
		/// on the server.  If the catalog is not attached, this will return the
		/// default indexing server of the catalog (for when it is eventually created).
		/// </remarks>
		public String Server
		{
			get { return serverName; }
			set
			{
				if (String.IsNullOrEmpty(value))
					throw new ArgumentException(Resources.EIC_INVALID_NAME, "value");
				if (value != serverName)
				{
					serverName = value;
					NoteModification(CatalogProperties.Server);
				}
			}
		}

		/// <summary>
		/// Gets or sets the default language of this <see cref="Catalog"/>.
		/// </summary>
		/// <remarks>
		/// If the catalog is attached, this will return the language of the catalog
		/// on the server.  If the catalog is not attached, this will return the
		/// pending language of the catalog (for when it is eventually created).
		/// </remarks>
		public String DefaultLanguage
		{
			get { return language; }
			set
			{
				// Any change, including setting null or empty, flags Language. Save then sends the
				// change as an empty element.
				if (value == language)
					return;
				language = value;
				NoteModification(CatalogProperties.Language);
			}
		}

        /// <summary>
        /// Gets or sets the data node number.
        /// </summary>
        public int DataNodeNumber
        {
			get => dataNodeNum;
			// Is not tracked as a modification, so changing it alone does not make Save contact
			// the server. CreateCatalog on 10.0 or newer sends it only when it is above zero.
			set => dataNodeNum = value;
        }

		/// <summary>
		/// Gets a value that reports whether this catalog is using SSL (TLS) or not.
		/// </summary>
		/// <returns>True if this catalog is using SSL (TLS), false otherwise.</returns>
		public bool IsUsingSSL
		{
			get
			{
				if (!isUsingSsl.HasValue) 
				{
					// The first read contacts the server and can throw. Later reads use the cached
					// value.
					CheckIfUsingSSL();
				}
				return isUsingSsl.Value;
			}
		}


		// backing properties (defaults)
		private String name;
		private String path;
		private int port;
		private String serverName;
		private bool attached;
		/// <summary>
		/// Defaults to 1 so that a catalog on a server older than 10.0 reports a single node.
		/// </summary>
		private int dataNodeNum = 1;
		private string language;
		private string controllerUrl;
		private string indexerUrl;

		/// <summary>
		/// This attribute only has effect if the class is serialized, since it applies to fields
		/// alone.
		/// </summary>
		[NonSerialized]
		private CatalogProperties setProps = CatalogProperties.None;

		#endregion
	}
}
