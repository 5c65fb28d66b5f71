using Obnevio.HttpClient;
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// A class that represents a business process. A business process is a visual workflow, which is defined
	/// using flow-charting objects such as button tasks and condition tasks.
	/// </summary>
	public static class BusinessProcess
	{
		#region [Public] Methods: static (Factory)

		/// <summary>
		/// Creates a new business process in the repository.
		/// </summary>
		/// <returns>The newly create business process.</returns>
		/// <param name="info">The values of the new business process.</param>
		/// <param name="session">The repository session that will be used to create
		/// the remote business process.</param>
		public static BusinessProcessInfo Create(BusinessProcessInfo info, ISession session)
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
			// locally with UnsupportedFeatureException instead of with an HTTP error.
			if (SessionHelper.GetLFVersion(session) < LFVersion.LF_90)
			{
				throw new UnsupportedFeatureException(LFVersion.LF_90);
			}
			// The caller's object is copied, so it is never given this session or the
			// server-assigned ID; only the returned copy is.
			BusinessProcessInfo info2 = new BusinessProcessInfo(info);
			info2.mySession = session;	// force the session to be set
			// Save() is left to choose the request and its failure modes; the argument and version
			// checks above must run first so a bad call never reaches the server.
			info2.Save(); // let Save() handle the other exceptions

			return info2;
		}

		/// <param name="id">The ID of the business process.</param>
		/// <returns>The remote business process.</returns>
		/// <param name="session">The repository session that will be used to retrieve the remote business process.</param>
		public static BusinessProcessInfo GetInfo(int id, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			// IDs start at 1; zero and negatives are rejected before any request is built.
			if (id < 1)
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

			BusinessProcessInfo info = new BusinessProcessInfo(id, session);
			// The object is constructed with only an ID; Refresh fills in the remaining values
			// from the server before it is returned.
			info.Refresh(false);

			return info;
		}

		/// <summary>
		/// Updates the business process with ID 'id' on the server with the values found in 'info'.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="info"></param>
		/// <param name="session"></param>
		public static void Update(int id, BusinessProcessInfo info, ISession session)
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

			// Marking every property as set makes the PUT carry the full object, so an info whose
			// flags were cleared still sends all values.
			info.setProps = BusinessProcessInfo.BPProperties.All;
			// Update always goes through the non-create path, so the server must answer 200 or 204
			// and no new ID is read back.
			SaveToServer(info, GetUri(id), false, session);
		}

		/// <summary>Enumerates all business processes in the repository. Use this method to enumerate the business
		/// processes asynchronously.</summary>
		/// <param name="session">The repository session that will be used to retrieve the
		/// business process from the repository.</param>
		public static BusinessProcessInfoReader EnumAll(ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (SessionHelper.GetLFVersion(session) < LFVersion.LF_90)
			{
				throw new UnsupportedFeatureException(LFVersion.LF_90);
			}

			// The reader is returned without sending anything; server errors appear only when the
			// caller reads from it.
			return new BusinessProcessInfoReader(new HttpUrl("/+LF/bizproc"), session);
		}

		public static BusinessProcessInfoReader EnumByName(string name, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			// An empty name is rejected here instead of being sent as an empty "name" query, which
			// the server might treat as no filter.
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("Name cannot be null or empty.", "name");
			}
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (SessionHelper.GetLFVersion(session) < LFVersion.LF_90)
			{
				throw new UnsupportedFeatureException(LFVersion.LF_90);
			}
			
			HttpUrl uri = new HttpUrl("/+LF/bizproc");
			uri.InsertQuery("name", name);

			return new BusinessProcessInfoReader(uri, session);
		}

		/// <summary>
		/// Deletes the the business process with ID 'id' from the repository.
		/// </summary>
		/// <param name="id">The ID of the business process.</param>
		/// <param name="session"></param>
		public static void Delete(int id, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (id < 1)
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

			DeleteFromServer(GetUri(id), session);
		}

		#endregion

		#region [Internal] Methods: static (Request specific)
		/// <summary>
		/// 'create' selects POST with a 201 Created reply and an ID header, or PUT with a 200 or
		/// 204 reply.
		/// </summary>
		internal static void SaveToServer(BusinessProcessInfo info, HttpUrl uri, bool create, ISession session)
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
				// sent, or the server receives a truncated body.
				writer.Close();

				using (HttpResponse resp = SessionHelper.SendRequest(session, req))
				{
					bool sendError = false;
					if (create)
					{
						// in create mode, we expect an HTTP CREATED response
						sendError = (resp.StatusCode != System.Net.HttpStatusCode.Created);
					}
					else
					{
						// in update mode, we expect an HTTP NO CONTENT or OK response
						sendError = (resp.StatusCode != System.Net.HttpStatusCode.NoContent) && (resp.StatusCode != System.Net.HttpStatusCode.OK);
					}
					if (sendError)
					{
						throw ProtocolUtil.DecodeError(resp);
					}

					if (create)
					{
						string newId = resp.GetResponseHeader("X-LF-ID");
						// A missing X-LF-ID header leaves info.Id unchanged instead of failing; a
						// non-numeric value makes Int32.Parse throw.
						if (newId != null)
						{
							// Invariant culture keeps the parse independent of the client's
							// regional settings.
							info.Id = Int32.Parse(newId, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
						}
					}
				}
			}
		}

		internal static void DeleteFromServer(HttpUrl uri, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			using (HttpRequest req = SessionHelper.CreateRequest(session, uri))
			{
				req.Method = "DELETE";
				using (HttpResponse resp = SessionHelper.SendRequest(session, req))
				{
					// DELETE accepts either 200 or 204; any other status is turned into an
					// exception.
					if ((resp.StatusCode != System.Net.HttpStatusCode.OK) && (resp.StatusCode != System.Net.HttpStatusCode.NoContent))
					{
						throw ProtocolUtil.DecodeError(resp);
					}
				}
			}
		}

		internal static void GetFromServer(BusinessProcessInfo info, HttpUrl uri, ISession session)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			using (HttpRequest req = SessionHelper.CreateRequest(session, uri))
			{
				using (HttpResponse resp = SessionHelper.SendRequest(session, req))
				{
					if (resp.StatusCode != System.Net.HttpStatusCode.OK)
					{
						throw ProtocolUtil.DecodeError(resp);
					}

					// parse the response
					XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream());
					// If the response holds no business-process element in this namespace, info is
					// left unchanged without an error.
					if (reader.ReadToFollowing("business-process", "http://obnevio.com/namespaces/cr/"))
					{
						info.FromXml(reader);
					}
					reader.Close();
				}
			}
		}

		#endregion

		#region [Internal] Methods: static (URI helpers)
		internal static HttpUrl GetUri()
		{
			return new HttpUrl("/+LF/bizproc");
		}

		/// <summary>
		/// Builds the item URI by appending the ID as a path segment, e.g. 42 gives
		/// "/+LF/bizproc/42".
		/// </summary>
		internal static HttpUrl GetUri(int bizprocId)
		{
			HttpUrl url = new HttpUrl("/+LF/bizproc");
			url.AddPathComponent(bizprocId);
			return url;
		}
		#endregion
	}
}
