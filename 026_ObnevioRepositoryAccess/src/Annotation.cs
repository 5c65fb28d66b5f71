/*
 * Reads, saves, moves and deletes document annotations, and reads and updates annotation reasons,
 * by sending HTTP requests through the session and parsing XML replies. Public readers check their
 * arguments, build an entry URL with query values such as "ann", "pg" or "pgid", and "l", then
 * call GetFromServer, which parses each returned annotation through RetrieveAnnotation and
 * CreateAnnotationWithType. After parsing, the readers attach the entry ID, page ID and session to
 * each annotation and, for page reads, drop items from other pages. Saves go through SaveToServer
 * and SendSaveRequest, which number annotations with temporary IDs so that RetrieveAnnotationId
 * can copy server-assigned IDs back onto newly created objects. Annotation reasons use a separate
 * fixed path that is not tied to any entry.
 */
using System;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using Obnevio.RepositoryAccess;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
	/// <summary>Provides static utility methods for retrieving, saving, and deleting annotations.</summary>
	/// <remarks>
	/// This class provides static methods for working with annotations.
	/// <para>
	/// The Web Access client sends requests to the server to get or modify
	/// annotations. Requests are always made against a specific entry and a specific page. It is up to
	/// the client to keep annotations saved on the server in sync with the annotations in its own UI.
	/// This class provides a mechanism to send simple commands.
	/// </para>
	/// </remarks>
	public static class Annotation
	{
		/// <summary>Gets the <see cref="AnnotationBase"/> with the specified ID.</summary>
		/// <param name="entryId">The entry ID of the document to annotate.</param>
		/// <param name="pageNumber">The page number of the document to annotate.</param>
		/// <param name="itemId">The ID of the annotation.</param>
		/// <param name="session">The session representing the user.</param>
		/// <returns>The <see cref="AnnotationBase"/> object with the given ID</returns>
		public static AnnotationBase GetInfo(int entryId, int pageNumber, int itemId, ISession session)
		{
			// Every method here registers itself with the method tracer first, before any argument
			// is checked.
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();

			// The checks run in order, so the first bad argument decides the exception: entryId 0
			// with a null session throws ArgumentOutOfRangeException for entryId, not
			// ArgumentNullException.
			if (entryId < 1)
			{
				throw new ArgumentOutOfRangeException("entryId");
			}
			else if (pageNumber < 1)
			{
				throw new ArgumentOutOfRangeException("pageNumber");
			}
			else if (itemId < 1)
			{
				throw new ArgumentOutOfRangeException("itemId");
			}
			else if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			// Servers at WebAccess8_5 or later are asked for this one item ID; older servers get
			// "all". Either way GetFromServer then picks the matching item by ID on the client
			// side.
			string annQueryArg = (SessionHelper.GetLFVersion(session) >= LfVersion.WebAccess8_5) ? itemId.ToString() : "all";

			HttpUrl url = Entry.GetUri(entryId);
			url.InsertQuery("ann", annQueryArg);
			url.InsertQuery("pg", pageNumber);
			// Each read URL in this class sets "l" to 0, as does the PUT save path; only the
			// create path leaves it out.
			url.InsertQuery("l", 0);
			// The page ID is passed as 0 and this overload never sets PageId afterwards, so the
			// returned annotation keeps the PageId that parsing gave it.
			AnnotationBase ret = GetFromServer(url, pageNumber, 0, itemId, session);
			ret.EntryId = entryId;
			ret.mySession = session;
			return ret;
		}

		/// <summary>Gets the <see cref="AnnotationBase"/> with the specified ID.</summary>
		/// <param name="entryId">The entry ID of the document to annotate.</param>
		/// <param name="pageId">The page ID of the document to annotate.</param>
		/// <param name="itemId">The ID of the annotation.</param>
		/// <param name="session">The session representing the user.</param>
		/// <returns>The annotation with the given ID</returns>
		public static AnnotationBase GetInfo(int entryId, long pageId, int itemId, ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();

			if (entryId < 1)
			{
				throw new ArgumentOutOfRangeException("entryId");
			}
			else if (pageId < 1)
			{
				throw new ArgumentOutOfRangeException("pageId");
			}
			else if (itemId < 1)
			{
				throw new ArgumentOutOfRangeException("itemId");
			}
			else if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			string annQueryArg = (SessionHelper.GetLFVersion(session) >= LfVersion.WebAccess8_5) ? itemId.ToString() : "all";

			HttpUrl url = Entry.GetUri(entryId);
			url.InsertQuery("ann", annQueryArg);
			url.InsertQuery("pgid", pageId);
			url.InsertQuery("l", 0);
			// This overload passes page number 0 and sets PageId from the argument after parsing,
			// which overrides whatever parsing left there.
			AnnotationBase ret = GetFromServer(url, 0, pageId, itemId, session);
			ret.PageId = pageId;
			ret.EntryId = entryId;
			ret.mySession = session;
			return ret;
		}

		/// <summary>Gets all of the annotations on the specified page.</summary>
		/// <param name="entryId">The entry ID of the document.</param>
		/// <param name="pageNumber">The page number of the document.</param>
		/// <param name="session">The session representing the user.</param>
		/// <returns>A collection of all annotations on the given page.</returns>
		public static ICollection<AnnotationBase> GetForPage(int entryId, int pageNumber, ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();

			if (entryId < 1)
			{
				throw new ArgumentOutOfRangeException("entryId");
			}
			else if (pageNumber < 1 || pageNumber > Int32.MaxValue-1)
			{
				throw new ArgumentOutOfRangeException("pageNumber");
			}
			else if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			// This lookup is a separate request made before the annotation read, and its only use
			// here is the PageId attached to each kept annotation.
			PageInfo pageInfo = Document.GetPageInfo(entryId, pageNumber, session);

			HttpUrl url = Entry.GetUri(entryId);
			url.InsertQuery("pg", pageNumber);
			url.InsertQuery("ann", "all");
			url.InsertQuery("l", 0);
			// Passing pageNumber makes RetrieveAnnotation preset each parsed annotation's page
			// number before its XML is read.
			ICollection<AnnotationBase> annList = GetFromServer(url, pageNumber, 0, session);


			// The capacity of 8 is only a starting size; the list grows as needed.
			List<AnnotationBase> result = new List<AnnotationBase>(8);
			foreach (AnnotationBase cur in annList)
			{
				// Items whose raw page number is 0 get the requested page. Then only items whose
				// raw page number equals the requested page are kept. For example, with page 3
				// requested, an item read with raw page 5 is dropped.
				if (cur.PageNumberRaw == 0)
				{
					cur.PageNumber = pageNumber;
				}
				if (cur.PageNumberRaw == pageNumber)
				{
					cur.PageId = pageInfo.PageId;
					cur.EntryId = entryId;
					cur.mySession = session;
					result.Add(cur);
				}
			}

			return result;
		}

		/// <summary>Gets all of the annotations on the specified page.</summary>
		/// <param name="entryId">The entry ID of the document.</param>
		/// <param name="pageId">The page ID of the document.</param>
		/// <param name="session">The session representing the user.</param>
		/// <returns>A collection of all the annotations on the given page.</returns>
		public static ICollection<AnnotationBase> GetForPage(int entryId, long pageId, ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();

			if (entryId < 1)
			{
				throw new ArgumentOutOfRangeException("entryId");
			}
			else if (pageId < 1)
			{
				throw new ArgumentOutOfRangeException("pageId");
			}
			else if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			// Looking the page up by ID supplies the page number, which the filter below needs
			// because the server reply is compared by page number, not by ID.
			PageInfo pageInfo = Document.GetPageInfo(entryId, pageId, session);

			HttpUrl url = Entry.GetUri(entryId);
			url.InsertQuery("pgid", pageId);
			url.InsertQuery("ann", "all");
			url.InsertQuery("l", 0);
			// Page number 0 is passed, so parsed items start with no page number; items left at
			// raw 0 are filled from pageInfo before filtering.
			ICollection<AnnotationBase> annList = GetFromServer(url, 0, pageId, session);


			List<AnnotationBase> result = new List<AnnotationBase>(8);
			foreach (AnnotationBase cur in annList)
			{
				if (cur.PageNumberRaw == 0)
				{
					cur.PageNumber = pageInfo.PageNumber;
				}
				if (cur.PageNumberRaw == pageInfo.PageNumber)
				{
					cur.EntryId = entryId;
					cur.PageId = pageId;
					cur.mySession = session;
					result.Add(cur);
				}
			}

			return result;
		}

        /// <summary>
        /// This overload makes no page lookup: the caller supplies both pageId and pageNumber and
        /// must keep them consistent, since filtering uses the number while the kept items are
        /// stamped with the ID. The version is passed to Entry.GetUri to build the request URL.
        /// </summary>
        public static ICollection<AnnotationBase> GetForPage(int entryId, int version, long pageId, int pageNumber, ISession session)
        {
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();

			if (entryId < 1)
			{
				throw new ArgumentOutOfRangeException("entryId");
			}
			else if (pageId < 1)
			{
				throw new ArgumentOutOfRangeException("pageId");
			}
			else if (pageNumber < 1 || pageNumber > 2147483646)
			{
				throw new ArgumentOutOfRangeException("pageNumber");
			}
			else if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			HttpUrl url = Entry.GetUri(entryId,version);
			url.InsertQuery("pg", pageNumber);
			url.InsertQuery("ann", "all");
			url.InsertQuery("l", 0);
			// Unlike the other page reads, both the page number and the page ID are passed, so
			// each parsed item is preset with both before its XML is read.
			ICollection<AnnotationBase> annList = GetFromServer(url, pageNumber, pageId, session);


			List<AnnotationBase> result = new List<AnnotationBase>(8);
			foreach (AnnotationBase cur in annList)
			{
				if (cur.PageNumberRaw == 0)
				{
					cur.PageNumber = pageNumber;
				}
				// Filtering matches the other page overloads. A raw 0 becomes pageNumber, and only
				// items on pageNumber are kept and stamped.
				if (cur.PageNumberRaw == pageNumber)
				{
					cur.PageId = pageId;
					cur.EntryId = entryId;
					cur.mySession = session;
					result.Add(cur);
				}
			}

			return result;
		}

		/// <summary>Gets all of the annotations on all the pages in the specified document.</summary>
		/// <param name="entryId">The entry ID of the document.</param>
		/// <param name="session">The session representing the user.</param>
		/// <returns>A collection of all the annotations on all the pages of the given document.</returns>
		public static ICollection<AnnotationBase> GetForDocument(int entryId, ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();

			if (entryId < 1)
			{
				throw new ArgumentOutOfRangeException("entryId");
			}
			else if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			HttpUrl url = Entry.GetUri(entryId);
			url.InsertQuery("ann", "all");
			url.InsertQuery("l", 0);
			// No page number or page ID is passed, so parsed items start with 0 for both. The list
			// is returned unfiltered and is the same collection GetFromServer built, with only the
			// entry ID and session added.
			ICollection<AnnotationBase> annList = GetFromServer(url, 0, 0, session);
			foreach (AnnotationBase cur in annList)
			{
				cur.EntryId = entryId;
				cur.mySession = session;
			}

			return annList;
		}

		/// <summary>Deletes the annotation with the given ID from the server.</summary>
		/// <param name="entryId">The entry ID of the document.</param>
		/// <param name="pageNumber">The page number of the document.</param>
		/// <param name="itemId">The ID of the annotation.</param>
		/// <param name="session">The session representing the user.</param>
		public static void Delete(int entryId, int pageNumber, int itemId, ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();

			if (entryId < 1)
			{
				throw new ArgumentOutOfRangeException("entryId");
			}
			else if (pageNumber < 1)
			{
				throw new ArgumentOutOfRangeException("pageNumber");
			}
			else if (itemId < 1)
			{
				throw new ArgumentOutOfRangeException("itemId");
			}
			else if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			// The item ID goes to every server version, as in AnnotationBase.Save: "all" here would
			// delete every annotation on the page.
			HttpUrl url = Entry.GetUri(entryId);
			url.InsertQuery("ann", itemId);
			url.InsertQuery("pg", pageNumber);
			url.InsertQuery("l", 0);
			// An empty lock token means DeleteFromServer sends no If header.
			DeleteFromServer(url, String.Empty, session);
		}

        /// <summary>
        /// Gets the repository's list of all existing annotation reasons.
        /// </summary>
        /// <param name="session">The session representing the user.</param>
        /// <returns>The annotation reasons on the repository</returns>
        public static ICollection<AnnotationReason> GetAnnotationReasons(ISession session)
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // Reasons live at one fixed path for the whole repository, so no entry or page is
            // involved.
            HttpUrl url = new HttpUrl("/+LF/annreason");

            using (HttpRequest req = SessionHelper.CreateRequest(session, url))
            {
                req.Method = "GET";

                using (HttpResponse resp = SessionHelper.SendRequest(session, req))
                {
                    if (resp.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(resp);
                    }

                    using (XmlReader rdr = XmlUtil.GetStdReader(resp.GetResponseStream()))
                    {
                        List<AnnotationReason> reasons = new List<AnnotationReason>();

                        // The loop advances by hand because ReadElementContentAsString already
                        // moves past the element it reads. The continue skips rdr.Read so that the
                        // node after a reason is not jumped over. An annreason element without an
                        // id attribute is stepped into by Read and passes without adding anything.
                        while (!rdr.EOF)
                        {
                            if (rdr.NodeType == XmlNodeType.Element && rdr.LocalName == "annreason")
                            {
                                string annReasonIdStr = rdr.GetAttribute("id");
                                if (annReasonIdStr != null)
                                {
                                    // A non-integer id makes XmlConvert.ToInt32 throw a
                                    // FormatException, which ends the whole read.
                                    int annReasonId = XmlConvert.ToInt32(annReasonIdStr);
                                    string text = rdr.ReadElementContentAsString();

                                    reasons.Add(new AnnotationReason { Id = annReasonId, Text = text });
                                    continue;
                                }
                            }

                            rdr.Read();
                        }

                        return reasons;
                    }
                }
            }
        }

        /// <summary>
        /// Updates and modifies annotation reasons.
        /// </summary>
        /// <param name="commands">Collection of operations</param>
        /// <param name="results">A collection in which to return the results of the batch operation.
        /// Must have the same number of items as <paramref name="commands"/> does.</param>
        /// <param name="session">The session representing the user</param>
        public static void UpdateAnnotationReasons(IList<AnnotationReasonCommand> commands, IList<AnnotationReasonCommandResult> results, ISession session)
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();

            if (commands == null)
            {
                throw new ArgumentNullException("operations");
            }
            if (results == null)
            {
                throw new ArgumentNullException("results");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // An empty command list is rejected before any request is built. A results list longer
            // than the commands is accepted, and its extra slots are never touched.
            if (commands.Count == 0)
            {
                throw new ArgumentException("Cannot have an empty annotation reason operations list.", "operations");
            }
            if (results.Count < commands.Count)
            {
                throw new ArgumentException("The results list is shorter than the operations list.", "results");
            }

            HttpUrl url = new HttpUrl("/+LF/annreason");
            
            using (HttpRequest req = SessionHelper.CreateRequest(session, url))
            {
                req.Method = "POST";
                req.ContentType = "application/xml; charset=\"utf-8\"";
            
                using (XmlWriter wr = XmlWriter.Create(req.GetRequestStream()))
                {
                    // Each command becomes one child element carrying a ref attribute equal to its
                    // index in commands. The reply uses that ref to say which command each status
                    // belongs to.
                    wr.WriteStartElement("LF", "annreasonupdate", "http://obnevio.com/namespaces/cr/");

                    for (int operationIx = 0; operationIx < commands.Count; operationIx++)
                    {
                        AnnotationReasonCommand command = commands[operationIx];

                        if (command.CommandType == AnnotationReasonCommandType.Add)
                        {
                            wr.WriteStartElement("add", "http://obnevio.com/namespaces/cr/");
                            wr.WriteStartElement("reason", "http://obnevio.com/namespaces/cr/");
                            wr.WriteAttributeString("ref", XmlConvert.ToString(operationIx));
                            // A null reason text is sent as an empty string, not omitted.
                            wr.WriteValue(command.Text ?? "");
                            wr.WriteEndElement();
                            wr.WriteEndElement();
                        }
                        else if (command.CommandType == AnnotationReasonCommandType.Update)
                        {
                            wr.WriteStartElement("set", "http://obnevio.com/namespaces/cr/");
                            wr.WriteStartElement("reason", "http://obnevio.com/namespaces/cr/");
                            wr.WriteAttributeString("ref", XmlConvert.ToString(operationIx));
                            wr.WriteAttributeString("id", XmlConvert.ToString(command.Id));
                            wr.WriteValue(command.Text ?? "");
                            wr.WriteEndElement();
                            wr.WriteEndElement();
                        }
                        else if (command.CommandType == AnnotationReasonCommandType.Delete)
                        {
                            wr.WriteStartElement("remove", "http://obnevio.com/namespaces/cr/");
                            wr.WriteStartElement("reason", "http://obnevio.com/namespaces/cr/");
                            wr.WriteAttributeString("ref", XmlConvert.ToString(operationIx));
                            wr.WriteAttributeString("id", XmlConvert.ToString(command.Id));
                            // XmlConvert writes the bool as "true" or "false".
                            wr.WriteAttributeString("force", XmlConvert.ToString(command.Force));
                            wr.WriteEndElement();
                            wr.WriteEndElement();
                        }
                        else
                        {
                            // An unknown command type throws while the body is still being
                            // written, before the request is sent, so no earlier command in the
                            // list reaches the server.
                            throw new ArgumentException("Unrecognized annotation reason operation.", "operations");
                        }
                    }
                    
                    wr.WriteEndElement();
                }

                // The writer's using block has ended by now, so the body is complete before the
                // request is sent.
                using (HttpResponse resp = req.SendRequest())
                {
                    if (resp.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(resp);
                    }

                    using (XmlReader rdr = XmlUtil.GetStdReader(resp.GetResponseStream()))
                    {
                        // Each opstatus element answers the command at index ref. Its slot is
                        // created if null, reset to Id 0 and ErrorCode 0, then filled from the
                        // optional attributes. For example, commands [Add "Draft", Delete 7] with
                        // replies ref=0 id=12 and ref=1 carrying lferrorcode give results[0].Id 12
                        // and a decoded results[1].ErrorCode. Slots with no reply keep their old
                        // values.
                        while (rdr.Read())
                        {
                            if (rdr.NodeType == XmlNodeType.Element && rdr.LocalName == "opstatus")
                            {
                                // A ref outside the results list makes the list indexer throw.
                                int operationRef = XmlConvert.ToInt32(rdr.GetAttribute("ref"));
                                if (results[operationRef] == null)
                                {
                                    results[operationRef] = new AnnotationReasonCommandResult();
                                }

                                results[operationRef].Id = 0;
                                results[operationRef].ErrorCode = 0;

                                string annReasonIdStr = rdr.GetAttribute("id");
                                if (annReasonIdStr != null)
                                {
                                    results[operationRef].Id = XmlConvert.ToInt32(annReasonIdStr);
                                }

                                string lfErrorCodeStr = rdr.GetAttribute("lferrorcode");
                                if (lfErrorCodeStr != null)
                                {
                                    results[operationRef].ErrorCode = (int)ProtocolUtil.DecodeErrorCode(lfErrorCodeStr);
                                }
                            }
                        }
                    }
                }
            }
        }

		#region Helper Methods

		/// <summary>
		/// Sends one GET to the given URL and turns the XML body into annotation objects. Any
		/// status other than 200 is turned into an exception by ProtocolUtil.DecodeError. The
		/// pageNumber and pageId are only passed on as starting values for each parsed item.
		/// </summary>
		internal static ICollection<AnnotationBase> GetFromServer(HttpUrl url, int pageNumber, long pageId, ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();

            ICollection<AnnotationBase> col = null;

			using (HttpRequest req = SessionHelper.CreateRequest(session, url))
			{
				req.Method = "GET";

				using (HttpResponse resp = SessionHelper.SendRequest(session, req))
				{
					if (resp.StatusCode != HttpStatusCode.OK)
					{
						throw ProtocolUtil.DecodeError(resp);
					}
					// The reader is closed explicitly once parsing returns, after which the
					// response is disposed.
					XmlReader xmlReader = XmlUtil.GetStdReader(resp.GetResponseStream());
                    col = RetrieveAnnotation(xmlReader, pageNumber, pageId, session);

					xmlReader.Close();
				}
			}
            return col;
		}

		/// <summary>
		/// Used to implement the GetInfo functions.
		/// pageNumber and pageId are optional, but must supply one of them.
		/// </summary>
		internal static AnnotationBase GetFromServer(HttpUrl url, int pageNumber, long pageId, int itemId, ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();

            // Every item the URL returns is scanned. If several carry the requested ID, the last
            // one wins; if none does, an ObjectNotFoundException is thrown.
            ICollection<AnnotationBase> annotations = GetFromServer(url, pageNumber, pageId, session);

            AnnotationBase annotation = null;
            foreach (AnnotationBase cur in annotations)
            {
                if (cur.ItemId == itemId)
                {
                    annotation = cur;
                }
            }

            if (annotation == null)
            {
                throw new ObjectNotFoundException(ExceptionMinorCode.EIC_ANN_ITEM_NOT_FOUND);
            }

            return annotation;
		}


		/// <summary>
		/// The caller's URL object is changed in place: pgid is always added, and then either
		/// op=createann for a POST that creates annotations, or ann=mult with l=0 for a PUT that
		/// updates existing ones.
		/// </summary>
		internal static void SaveToServer(HttpUrl url, long pageid, IEnumerable<AnnotationBase> col, string lockToken, bool created, ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			url.InsertQuery("pgid", pageid);

			if (created)	// post
			{
				url.InsertQuery("op", "createann");
			}
			else			// put
			{
				url.InsertQuery("ann", "mult");
				url.InsertQuery("l", 0);
			}
			SendSaveRequest(url, col, lockToken, created, session);
		}

		/// <summary>
		/// Wraps a single annotation in a one-item list so that single and batch saves share one
		/// path.
		/// </summary>
		internal static void SaveToServer(HttpUrl url, long pageid, AnnotationBase info, string lockToken, bool created, ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();

			List<AnnotationBase> col = new List<AnnotationBase>();
			col.Add(info);
			SaveToServer(url, pageid, col, lockToken, created, session);
		}

		/// <summary>
		/// The body holds one element per annotation, each tagged with a temporary ID that counts
		/// up from 1 in enumeration order. Three annotations get 1, 2 and 3, and the same numbers
		/// are recorded in dic so a create reply can be mapped back.
		/// </summary>
		internal static void SendSaveRequest(HttpUrl url, IEnumerable<AnnotationBase> col, string lockToken, bool created, ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();

			using (HttpRequest req = SessionHelper.CreateRequest(session, url))
			{
				if (created)
				{
					req.Method = "POST";
				}
				else
				{
					req.Method ="PUT";
				}

				// The lock token goes in an If header only when there is one; an empty or null
				// token sends the request unconditioned.
				if (!String.IsNullOrEmpty(lockToken))
				{
					req.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(lockToken));
				}

				req.ContentType = "application/xml; charset=\"utf-8\"";
				XmlWriter wr = XmlWriter.Create(req.GetRequestStream());
				wr.WriteStartElement("LF", "annotations", "http://obnevio.com/namespaces/cr/");
				Dictionary<int, AnnotationBase> dic = new Dictionary<int, AnnotationBase>(8);
				int aStartId = 1;

				foreach (AnnotationBase ann in col)
				{
					dic.Add(aStartId, ann);
					// The server version from the session is passed along so each annotation can
					// choose how to write itself.
					ann.ToXml(wr, aStartId, SessionHelper.GetLFVersion(session));
					aStartId++;
				}
				wr.WriteEndElement();
				// The writer must be closed before sending, so that the whole body is flushed into
				// the request stream.
				wr.Close();

				using (HttpResponse resp = SessionHelper.SendRequest(session, req))
				{

					// Both 200 and 201 count as success here, since a create may answer 201.
					if ((resp.StatusCode != HttpStatusCode.OK) && (resp.StatusCode != HttpStatusCode.Created))
					{
						throw ProtocolUtil.DecodeError(resp);
					}
					// Only creates read the reply, because only new annotations need their
					// server-assigned item IDs copied back.
					if (created)
					{
						XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream());
                        RetrieveAnnotationId(reader, dic);
                        reader.Close();
					}
				}
			}
		}

		/// <summary>
		/// Issues a MOVE for the annotation the URL names, sending the target page ID and entry ID
		/// in custom headers, and returns the new item ID from the X-LF-ID response header.
		/// </summary>
		internal static int MoveAnnotation(HttpUrl url, PageInfo targetPage, int srcEntryId, string sourceLock, string destLock, ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();

			int itemId;

			using (HttpRequest req = SessionHelper.CreateRequest(session, url))
			{
				req.Method = "MOVE";
				req.Headers.Add("X-LF-PageID", targetPage.PageId.ToString(CultureInfo.InvariantCulture));
				req.Headers.Add("X-LF-ID", targetPage.EntryId.ToString(CultureInfo.InvariantCulture));


				string ifToken = "";

				// When the move crosses entries, each non-empty lock is tagged with its entry
				// path, source first. Moving from entry 10 to entry 20 with both locks gives
				// "</+LF/entry/10> ", the source token and a space, then "</+LF/entry/20> " and
				// the destination token. Within one entry a single untagged token is sent, and the
				// source lock is preferred when both are given.
				if (targetPage.EntryId != srcEntryId)
				{
					if (!String.IsNullOrEmpty(sourceLock))
					{
						ifToken += "</+LF/entry/" + srcEntryId.ToString(CultureInfo.InvariantCulture) + "> " + ProtocolUtil.GetUntaggedIfToken(sourceLock) + " ";
					}
					if (!String.IsNullOrEmpty(destLock))
					{
						ifToken += "</+LF/entry/" + targetPage.EntryId.ToString(CultureInfo.InvariantCulture) + "> " + ProtocolUtil.GetUntaggedIfToken(destLock);
					}
				}
				else
				{
					if (!String.IsNullOrEmpty(sourceLock))
					{
						ifToken += ProtocolUtil.GetUntaggedIfToken(sourceLock);
					}
					else if (!String.IsNullOrEmpty(destLock))
					{
						ifToken += ProtocolUtil.GetUntaggedIfToken(destLock);
					}
				}

				// With no locks at all, the If header is left out.
				if (!String.IsNullOrEmpty(ifToken))
				{
					req.Headers.Add("If", ifToken);
				}

				using (HttpResponse resp = SessionHelper.SendRequest(session, req))
				{
					if (resp.StatusCode != HttpStatusCode.OK)
					{
						throw ProtocolUtil.DecodeError(resp);
					}

					String value = resp.GetResponseHeader("X-LF-ID");
					// A missing X-LF-ID header throws MalformedDataException; a non-integer value
					// makes Int32.Parse throw instead.
					if (value == null)
					{
						throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
					}
					itemId = Int32.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
				}
			}
			return itemId;
		}

		/// <summary>
		/// Sends a DELETE to the URL, adding an If header when a lock token is given. Only status
		/// 200 counts as success; any other status is decoded into an exception.
		/// </summary>
		internal static void DeleteFromServer(HttpUrl url, string lockToken, ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();

			using (HttpRequest req = SessionHelper.CreateRequest(session, url))
			{
				req.Method = "DELETE";

				if (!String.IsNullOrEmpty(lockToken))
				{
					req.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(lockToken));
				}

				using (HttpResponse resp = SessionHelper.SendRequest(session, req))
				{
					if (resp.StatusCode != HttpStatusCode.OK)
					{
						throw ProtocolUtil.DecodeError(resp);
					}
				}
			}
		}

		/// <summary>
		/// Walks the whole create reply to its end. For each ann element in the namespace, it reads
		/// the tempid and id attributes and gives the matching annotation from dic its server item
		/// ID. An element without tempid, or with a tempid not in dic, is ignored. An element
		/// without id sets the item ID to 0.
		/// </summary>
		internal static void RetrieveAnnotationId(XmlReader reader, IDictionary<int, AnnotationBase> dic)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();

			while (!reader.EOF)
			{
				if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "ann") && (reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"))
				{
					// -1 marks "no tempid seen", because real temporary IDs start at 1.
					int tempid = -1;
					int itemid = 0;
					while (reader.MoveToNextAttribute())
					{
						if (reader.LocalName == "tempid")
						{
							tempid = XmlConvert.ToInt32(reader.Value);
						}
						else if (reader.LocalName == "id")
						{
							itemid = XmlConvert.ToInt32(reader.Value);
						}
					}

					AnnotationBase ann = null;

					if ((tempid != -1) && (dic.TryGetValue(tempid, out ann)))
					{
						ann.ItemId = itemid;
					}
				}

				reader.Read();
			}
		}

		/// <summary>
		/// ReadToFollowing jumps from one ann element to the next anywhere in the reply and stops
		/// the loop when none is left.
		/// </summary>
		internal static ICollection<AnnotationBase> RetrieveAnnotation(XmlReader reader, int pageNumber, long pageId, ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
            List<AnnotationBase> col = new List<AnnotationBase>(8);

			while (!reader.EOF)
			{
				if (reader.ReadToFollowing("ann", "http://obnevio.com/namespaces/cr/"))
				{
					// Enum.ToObject accepts any integer, so an undefined type value reaches the
					// default case of CreateAnnotationWithType and throws NotSupportedException
					// there.
					AnnotationType annType = (AnnotationType)Enum.ToObject(typeof(AnnotationType), XmlConvert.ToInt32(reader.GetAttribute("anntype")));

					AnnotationBase newAnn = CreateAnnotationWithType(annType);
					newAnn.mySession = session;
					// The session, page number and page ID are set before FromXml runs. FromXml
					// comes last, so nothing here overwrites what it reads.
					newAnn.PageNumber = pageNumber;
					newAnn.PageId = pageId;
					newAnn.FromXml(reader);
                    col.Add(newAnn);
				}
				else
				{
					break;
				}
			}
            return col;
		}

		/// <summary>
		/// Static function to build annotations of a certain type.
		/// Used for obtaining annotations from the server.
		/// </summary>
		internal static AnnotationBase CreateAnnotationWithType(AnnotationType type)
		{
			AnnotationBase val;
			// Each supported type maps to one concrete subclass, with 14 cases in all. A type with
			// no case here cannot be read from the server, because the default case throws
			// NotSupportedException.
			switch (type)
			{
				case AnnotationType.Attachment:
					val = new AttachmentAnnotation();
					break;
				case AnnotationType.Bitmap:
					val = new BitmapAnnotation();
					break;
				case AnnotationType.Callout:
					val = new CalloutAnnotation();
					break;
				case AnnotationType.FreeHand:
					val = new FreeHandAnnotation();
					break;
				case AnnotationType.Highlight:
					val = new HighlightAnnotation();
					break;
				case AnnotationType.Line:
					val = new LineAnnotation();
					break;
				case AnnotationType.Note:
					val = new NoteAnnotation();
					break;
				case AnnotationType.Polyline:
					val = new PolylineAnnotation();
					break;
				case AnnotationType.Rectangle:
					val = new RectangleAnnotation();
					break;
                case AnnotationType.Redaction:
                    val = new RedactionAnnotation();
                    break;
				case AnnotationType.Stamp:
					val = new StampAnnotation();
					break;
				case AnnotationType.Strikeout:
					val = new StrikeoutAnnotation();
					break;
				case AnnotationType.TextBox:
					val = new TextBoxAnnotation();
					break;
				case AnnotationType.Underline:
					val = new UnderlineAnnotation();
					break;
				default:
					throw new NotSupportedException(Properties.Resources.EIC_ANNOTATION_INVALID_TYPE);
			}

			return val;
		}
		#endregion
	}

}
