using Obnevio.HttpClient;
using MileVia.Security.Principal;
using System;
using System.Globalization;
using System.Net;
using System.Security.Principal;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// A class that represents a business process entity. A business process can have multiple entities related to it; e.g., one instance
	/// is created for every new entry returned by a document selection query. Each entity has its own execution context and can be in a different
	/// state (error, paused, running).
	/// </summary>
	public static class BusinessProcessEntity
	{
		#region [Public] Methods: static (Factory)

		/// <summary>
		/// Create a new business process entity. The parent must already exist in the repository or this call will fail.
		/// </summary>
		/// <returns>The newly created business process entity.</returns>
		/// <param name="info">The values of the new business process entity.</param>
		/// <param name="session">The repository session that will be used to create the
		/// remote business process entity.</param>
		public static BusinessProcessEntityInfo Create(BusinessProcessEntityInfo info, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			// Every public entry point repeats this check so that servers older than LF_90 fail
			// locally instead of with an HTTP error.
			if (SessionHelper.GetLFVersion(session) < LFVersion.LF_90)
			{
				throw new UnsupportedFeatureException(LFVersion.LF_90);
			}

			// The caller's object is copied, so it never receives this session or the
			// server-assigned ID; only the returned copy does.
			BusinessProcessEntityInfo info2 = new BusinessProcessEntityInfo(info);
			info2.mySession = session;	// force the session to be set
			// Save() is left to pick the request and report failures; the argument and version
			// checks above must pass first.
			info2.Save(); // let Save() handle the other exceptions

			return info2;
		}

		/// <returns>The remote entity.</returns>
		/// <param name="id">The ID of a business process entity.</param>
		/// <param name="session">The repository session that will be used to retrieve the remote entity.</param>
		public static BusinessProcessEntityInfo GetInfo(long id, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			// Entity IDs are long and must be positive; the same rule appears as "< 1" in Update.
			if (id <= 0)
			{
				throw new ArgumentOutOfRangeException("id");
			}
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (SessionHelper.GetLFVersion(session) < LFVersion.LF_90)
			{
				throw new UnsupportedFeatureException(LFVersion.LF_90);
			}

			BusinessProcessEntityInfo info = new BusinessProcessEntityInfo(id, session);
			// The object starts with only an ID; Refresh loads the other values from the server
			// before it is returned.
			info.Refresh(false);

			return info;
		}

		/// <summary>
		/// Updates the business process entity with ID 'id' on the server with the values found in 'info'.
		/// </summary>
		/// <param name="id">The ID of the business process entity to be updated on the server.</param>
		/// <param name="info">The values to be updated on the server.</param>
		/// <param name="session"></param>
		public static void Update(long id, BusinessProcessEntityInfo info, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (id < 1)
			{
				throw new ArgumentOutOfRangeException("id");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (SessionHelper.GetLFVersion(session) < LFVersion.LF_90)
			{
				throw new UnsupportedFeatureException(LFVersion.LF_90);
			}

			// Unlike the business process Update, no property flags are set here, so what gets
			// sent depends on the state already held by info.
			SaveToServer(info, GetUri(id), false, session);
		}

		/// <summary>
		/// Deletes the business process entity with ID 'id' from the repository.
		/// </summary>
		/// <param name="id">The ID of the business process entity to be deleted.</param>
		/// <param name="session"></param>
		/// <returns>Returns true if the entity was successfully deleted.</returns>
		public static bool Delete(long id, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (id <= 0)
			{
				throw new ArgumentOutOfRangeException("id");
			}
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (SessionHelper.GetLFVersion(session) < LFVersion.LF_90)
			{
				throw new UnsupportedFeatureException(LFVersion.LF_90);
			}

			HttpUrl uri = new HttpUrl("/+LF/bpentity");
			uri.AddPathComponent(id);

			// True only when the server reports at least one deleted row; a 200 or 204 reply
			// without a row-count header gives false.
			return DeleteFromServer(uri, session) > 0;
		}

		/// <summary>
		/// Deletes business process entities whose parent business process is associated
		/// with the specified entry.
		///
		/// A business process is associated with one or more entries if it has the type
		/// "EntryAccrossRepository" (or its older name, "EntryBased"), and it has qualifiers that
		/// target the entry (the <c>EntryQualifier</c>) and/or the entry's ancestors (the
		/// <c>FolderQualifier</c>).
		/// </summary>
		/// <param name="entryId">The ID of the entry whose associated business processes are to be
		/// deleted. This must be the ID of an existing entry.</param>
		/// <param name="session">The repository session that will be used to perform the operation.</param>
		/// <returns>The number of entities that were deleted (i.e. the number of entries associated
		/// with the entry).</returns>
		public static int DeleteByEntry(int entryId, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (entryId <= 0)
			{
				throw new ArgumentOutOfRangeException("entryId");
			}
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (SessionHelper.GetLFVersion(session) < LFVersion.LF_90)
			{
				throw new UnsupportedFeatureException(LFVersion.LF_90);
			}

			HttpUrl uri = new HttpUrl("/+LF/bpentity");
			// This shares the "/+LF/bpentity?entryid=" URI with EnumByEntry; only the DELETE
			// method makes it remove entities instead of listing them.
			uri.InsertQuery("entryid", entryId);

			// The count comes from the X-LF-RowCount header and is 0 when the header is absent, so
			// 0 does not prove nothing matched.
			return DeleteFromServer(uri, session);
		}

		/// <summary>
		/// Deletes business process entities whose parent BP has a specific trustee.
		///
		/// If the business process is of type "TrusteeAssociated" (or its older name, "UserBased"),
		/// then read the business process' AssociatedTrustee.
		/// If the business process uses a "CreateNewTrusteeExplicitly" task, then build
		/// the trustee from the parameters specified in the task.
		/// </summary>
		/// <param name="sid">SID of the trustee.</param>
		/// <param name="session">The repository session that will be used to perform the operation.</param>
		/// <returns>The number of entities that were deleted.</returns>
		public static int DeleteByTrustee(LFSecurityIdentifier sid, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (sid == null)
			{
				throw new ArgumentNullException("sid");
			}
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (SessionHelper.GetLFVersion(session) < LFVersion.LF_90)
			{
				throw new UnsupportedFeatureException(LFVersion.LF_90);
			}

			HttpUrl uri = new HttpUrl("/+LF/bpentity");
			// The SID is passed to InsertQuery as an object, so the query value is whatever form
			// that call gives it.
			uri.InsertQuery("sid", sid);

			return DeleteFromServer(uri, session);
		}

		/// <summary>
		/// Deletes business process entities whose parent BP has a specific trustee.
		///
		/// If the business process is of type "TrusteeAssociated" (or its older name, "UserBased"),
		/// then read the business process' AssociatedTrustee.
		/// If the business process uses a "CreateNewTrusteeExplicitly" task, then build
		/// the trustee from the parameters specified in the task.
		/// </summary>
		/// <param name="sid">SID of the trustee.</param>
		/// <param name="session">The repository session that will be used to perform the operation.</param>
		/// <returns>The number of entities that were deleted.</returns>
		public static int DeleteByTrustee(SecurityIdentifier sid, ISession session)
		{
			// No null check here; a null SecurityIdentifier is handed to ToLFSid, and a null
			// result is rejected by the overload it calls.
			return DeleteByTrustee(LFSecurityIdentifier.ToLFSid(sid), session);
		}

		/// <summary>
		/// Deletes business process entities whose parent BP has a specific trustee.
		///
		/// If the business process is of type "TrusteeAssociated" (or its older name, "UserBased"),
		/// then read the business process' AssociatedTrustee.
		/// If the business process uses a "CreateNewTrusteeExplicitly" task, then build
		/// the trustee from the parameters specified in the task.
		/// </summary>
		/// <param name="acct">The account reference identifying the trustee.</param>
		/// <param name="session">The repository session that will be used to perform the operation.</param>
		/// <returns>The number of entities that were deleted.</returns>
		public static int DeleteByTrustee(AccountReference acct, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (acct == null)
			{
				throw new ArgumentNullException("acct");
			}

			// The account is converted to a SID first, so both overloads go through the same
			// validation and request.
			return DeleteByTrustee(acct.LFToSecurityIdentifier(), session);
		}
		#endregion

		#region Public Methods: static (Enumerate Info Reader)
		/// <summary>
		/// Creates a business process entity list reader that enumerates business process entities whose parent
		/// business process is associated with the specified source. A source can be an entry, or any object with
		/// a hierarchical location, such as SQL Server Record or a Obnevio Rio image fragment.
		///
		/// A business process is associated with a source if it has the type "EntryBased", and it has qualifiers
		/// that target the source (the <c>EntryQualifier</c>) and/or the source's parent (the
		/// <c>FolderQualifier</c>). EntityListReader may return an empty list if there are no associated
		/// business processes.
		/// </summary>
		/// <param name="sourceId">The <c>SourceId</c> of the source whose associated business processes are
		/// to be enumerated. If the source is an entry or folder, this is its entry ID. If no such source
		/// exists, an error will occur when the reader is used.</param>
		/// <param name="session">The repository session that will be used to retrieve the remote
		/// business process entity.</param>
		/// <returns>A list reader that can be used to retrieve the business process entities. The item
		/// type is <c>BusinessProcessEntityInfo</c>.</returns>
		/// <see cref="BusinessProcessInfo.BPType"/>
		/// <see cref="AssociatedQualifier.SourceId"/>
		/// <see cref="BusinessProcessEntityInfo.AssociatedSourceId"/>
		public static BusinessProcessEntityInfoReader EnumBySource(string sourceId, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			// Source IDs are strings because a source need not be an entry; an empty one is
			// rejected instead of being sent as an empty filter.
			if (string.IsNullOrEmpty(sourceId))
			{
				throw new ArgumentException("Source ID cannot be null or empty.", "sourceId");
			}
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (SessionHelper.GetLFVersion(session) < LFVersion.LF_90)
			{
				throw new UnsupportedFeatureException(LFVersion.LF_90);
			}

			HttpUrl uri = new HttpUrl("/+LF/bpentity");
			uri.InsertQuery("source", sourceId);

			// Nothing is sent yet; an unknown source shows up as an error only when the reader is
			// used.
			return new BusinessProcessEntityInfoReader(uri, session);
		}

		/// <summary>
		/// Creates a business process entity list reader that returns business process entities whose parent business process has the given
		/// parent ID. Combine this method with the EnumByEntry method to enumerate the entities of a particular business process that are processing
		/// a particular entry.
		///
		/// This method can be used to enumerate the entities whose parent business process was
		/// created using a "Start time" event. To enumerate the events whose parent business process
		/// was created using a "Running Now" event, use
		/// <see cref="BusinessProcessEntity.EnumBySource"/>.
		/// </summary>
		/// <param name="parentId">The ID of the business process whose entities will be enumerated.</param>
		/// <param name="session">The repository session that will be used to enumerate the business process entities.</param>
		/// <returns>A list reader that can be used to retrieve all the entities with the identical parent
		/// business process with ID 'parentid'.</returns>
		public static BusinessProcessEntityInfoReader EnumByParent(long parentId, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			// Only zero is rejected; negative parent IDs get through this check and are sent to
			// the server.
			if (parentId == 0)
			{
				throw new ArgumentOutOfRangeException("parentId");
			}
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (SessionHelper.GetLFVersion(session) < LFVersion.LF_90)
			{
				throw new UnsupportedFeatureException(LFVersion.LF_90);
			}

			HttpUrl uri = new HttpUrl("/+LF/bpentity");
			// Filtering by "parentid" selects the entities of one business process; this can be
			// combined with EnumByEntry to find one process's entities for one entry.
			uri.InsertQuery("parentid", parentId);

			return new BusinessProcessEntityInfoReader(uri, session);
		}

		/// <summary>
		/// Creates a business process entity list reader that returns business process entities whose associated source is an entry with the
		/// given entry ID. Combine this method with the EnumByParent method to enumerate the entities of a particular business process that
		/// are processing a particular entry.
		/// </summary>
		/// <returns>An entity list reader.</returns>
		/// <param name="entryId">The associated entry id.</param>
		/// <param name="session">The repository session that will be used to enumerate the business process entities.</param>
		public static BusinessProcessEntityInfoReader EnumByEntry(int entryId, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (entryId <= 0)
			{
				throw new ArgumentOutOfRangeException("entryId");
			}
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (SessionHelper.GetLFVersion(session) < LFVersion.LF_90)
			{
				throw new UnsupportedFeatureException(LFVersion.LF_90);
			}

			HttpUrl uri = new HttpUrl("/+LF/bpentity");
			uri.InsertQuery("entryid", entryId);

			return new BusinessProcessEntityInfoReader(uri, session);
		}

		/// <summary>
		/// Creates a business process entity list reader that enumerates entities whose
		/// parent business process has a specific trustee. Use Application.SystemUsers or
		/// Application.CurrentUser to enumerate processes for administrators, or
		/// enumerate processes for end users.
		/// 
		/// If the business process is of type "TrusteeAssociated" (or its older name, "UserBased"),
		/// then read the business process' AssociatedTrustee.
		/// If the business process uses a "CreateNewTrusteeExplicitly" task, then build
		/// the trustee from the parameters specified in the task.
		/// </summary>
		/// <param name="sid">SID of the trustee.</param>
		/// <param name="session">The repository session that will be used to perform the operation.</param>
		/// <returns>An entity list reader.</returns>
		public static BusinessProcessEntityInfoReader EnumByTrustee(LFSecurityIdentifier sid, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (sid == null)
			{
				throw new ArgumentNullException("sid");
			}
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (SessionHelper.GetLFVersion(session) < LFVersion.LF_90)
			{
				throw new UnsupportedFeatureException(LFVersion.LF_90);
			}

			HttpUrl uri = new HttpUrl("/+LF/bpentity");
			uri.InsertQuery("sid", sid);

			return new BusinessProcessEntityInfoReader(uri, session);
		}

		/// <summary>
		/// Creates a business process entity list reader that enumerates entities whose
		/// parent business process has a specific trustee. Use Application.SystemUsers or
		/// Application.CurrentUser to enumerate processes for administrators, or
		/// enumerate processes for end users.
		/// 
		/// If the business process is of type "TrusteeAssociated" (or its older name, "UserBased"),
		/// then read the business process' AssociatedTrustee.
		/// If the business process uses a "CreateNewTrusteeExplicitly" task, then build
		/// the trustee from the parameters specified in the task.
		/// </summary>
		/// <param name="sid">SID of the trustee.</param>
		/// <param name="session">The repository session that will be used to perform the operation.</param>
		/// <returns>An entity list reader.</returns>
		public static BusinessProcessEntityInfoReader EnumByTrustee(SecurityIdentifier sid, ISession session)
		{
			// No null check here; a null SecurityIdentifier is handed to ToLFSid, and a null
			// result is rejected by the overload it calls.
			return EnumByTrustee(LFSecurityIdentifier.ToLFSid(sid), session);
		}

		/// <summary>
		/// Creates a business process entity list reader that enumerates entities whose
		/// parent business process has a specific trustee. Use Application.SystemUsers or
		/// Application.CurrentUser to enumerate processes for administrators, or
		/// enumerate processes for end users.
		/// 
		/// If the business process is of type "TrusteeAssociated" (or its older name, "UserBased"),
		/// then read the business process' AssociatedTrustee.
		/// If the business process uses a "CreateNewTrusteeExplicitly" task, then build
		/// the trustee from the parameters specified in the task.
		/// </summary>
		/// <returns>An entity list reader.</returns>
		/// <param name="acct">The account reference identifying the trustee.</param>
		/// <param name="session">The repository session that will be used to perform the operation.</param>
		public static BusinessProcessEntityInfoReader EnumByTrustee(AccountReference acct, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (acct == null)
			{
				throw new ArgumentNullException("acct");
			}

			// The account is converted to a SID so that validation and the request stay in the
			// LFSecurityIdentifier overload.
			return EnumByTrustee(acct.LFToSecurityIdentifier(), session);
		}
		#endregion

		#region [Internal] Methods: static (Request specific)
		internal static void SaveToServer(BusinessProcessEntityInfo info, HttpUrl uri,  bool create, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			using (HttpRequest req = SessionHelper.CreateRequest(session, uri))
			{
				req.Method = create ? "POST" : "PUT";
				req.ContentType = "application/xml; charset=\"utf-8\"";

				// push the request data
				XmlWriter writer = XmlWriter.Create(req.GetRequestStream());
				info.ToXml(writer, create);
				// The XML must be closed and flushed into the request stream before the request is
				// sent, or the body is truncated.
				writer.Close();

				using (HttpResponse resp = SessionHelper.SendRequest(session, req))
				{
					bool sendError = false;
					if (create)
					{
						// in create mode, we expect an HTTP CREATED response
						sendError = (resp.StatusCode != HttpStatusCode.Created);
					}
					else
					{
						// in update mode, we expect an HTTP NO CONTENT or OK response
						sendError = (resp.StatusCode != HttpStatusCode.NoContent) && (resp.StatusCode != HttpStatusCode.OK);
					}
					if (sendError)
					{
						throw ProtocolUtil.DecodeError(resp);
					}

					if (create)
					{
						string newId = resp.GetResponseHeader("X-LF-ID");
						if (newId != null)
						{
							// The server ID is parsed as Int64, matching entity IDs elsewhere.
							info.Id = Int64.Parse(newId, NumberStyles.Integer, CultureInfo.InvariantCulture);
						}
					}
				}
			}
		}

		internal static void GetFromServer(BusinessProcessEntityInfo info, HttpUrl uri, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			using (HttpRequest req = SessionHelper.CreateRequest(session, uri))
			{
				using (HttpResponse resp = SessionHelper.SendRequest(session, req))
				{
					if (resp.StatusCode != HttpStatusCode.OK)
					{
						throw ProtocolUtil.DecodeError(resp);
					}

					// parse the response
					XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream());
					// If the response holds no bpentity element in this namespace, info is left
					// unchanged without an error.
					if (reader.ReadToFollowing("bpentity", "http://obnevio.com/namespaces/cr/"))
					{
						info.FromXml(reader);
					}
					reader.Close();
				}
			}
		}

		internal static int DeleteFromServer(HttpUrl uri, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			using (HttpRequest req = SessionHelper.CreateRequest(session, uri))
			{
				req.Method = "DELETE";
				using (HttpResponse resp = SessionHelper.SendRequest(session, req))
				{
					if (resp.StatusCode != HttpStatusCode.OK && resp.StatusCode != HttpStatusCode.NoContent)
					{
						throw ProtocolUtil.DecodeError(resp);
					}

					// The server reports how many entities were deleted in this header; a
					// single-ID delete and a filtered delete read it the same way.
					string val = resp.GetResponseHeader("X-LF-RowCount");
					if (val != null)
					{
						return Int32.Parse(val, NumberStyles.Integer, CultureInfo.InvariantCulture);
					}
					// A missing row-count header is treated as zero deletions, even on a
					// successful status.
					return 0;
				}
			}
		}

		#endregion

		#region [Internal] Methods: static (URI helpers)
		internal static HttpUrl GetUri()
		{
			return new HttpUrl("/+LF/bpentity");
		}

		/// <summary>
		/// Builds the item URI by appending the ID as a path segment, e.g. 7 gives
		/// "/+LF/bpentity/7".
		/// </summary>
		internal static HttpUrl GetUri(long bpentityId)
		{
			HttpUrl url = new HttpUrl("/+LF/bpentity");
			url.AddPathComponent(bpentityId);
			return url;
		}
		#endregion
	}
}
