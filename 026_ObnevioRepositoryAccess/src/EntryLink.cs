using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Entry Links rest methods to call without requiring an instance of <see cref="EntryLinkInfo"/>.
    /// </summary>
    public static class EntryLink
    {
        #region Public Methods

        /// <summary>
        /// Creates a new entry link between the source and target entries.
        /// </summary>
        /// <param name="source">The source of this entry link.</param>
        /// <param name="target">The target of this entry link.</param>
        /// <param name="linkTypeId">The link type id of this entry link.</param>
        /// <param name="description">Text to be displayed as a description for this entry link.</param>
        /// <param name="session">The server session on which this action is performed.</param>
        /// <returns>An instance of <see cref="EntryLinkInfo"/> that represents details about the entry link that was just created.</returns>
        [DebuggerStepThrough]
        public static EntryLinkInfo Create(IEntryInfo source, IEntryInfo target, int linkTypeId, string description, ISession session)
        {
            // Builds the link info locally from the two entries and posts it against the source
            // entry's URI; the server assigns the link id, which the internal Create copies back
            // from the X-LF-ID header.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            // Link type ids start at 1, so zero or a negative id is rejected before any request is
            // sent.
            if (linkTypeId < 1)
            {
                throw new ArgumentOutOfRangeException("linkTypeId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Description is required to be non-null here even though an empty string is allowed;
            // the request only writes a comment attribute when it is non-empty.
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            // description_ is set directly, so the Description setter and its null check are
            // bypassed; the null case is already rejected above.
            EntryLinkInfo linkInfo = new EntryLinkInfo
            {
                SourcePath = source.Path,
                TargetPath = target.Path,
                SourceId = source.Id,
                TargetId = target.Id,
                EntryLinkTypeId = linkTypeId,
                description_ = description
            };
            // The XLINK request goes to the source entry, so the link belongs to the source side
            // and the target is named only by id in the body.
            return Create(Entry.GetUri(source.Id), linkInfo, session);
        }

        /// <summary>
        /// Deletes the specified entry link.
        /// </summary>
        /// <param name="sourceId">The source id of the entry link that will be deleted.</param>
        /// <param name="targetId">The target id of the entry link that will be deleted.</param>
        /// <param name="entryTypeId">The entry link type id of the entry link that will be deleted.</param>
        /// <param name="session">The server session on which this action is performed.</param>
        [DebuggerStepThrough]
        public static void Delete(int sourceId, int targetId, int entryTypeId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // All three ids must be 1 or more; a link is identified by source, type and target
            // together, not by its own link id.
            if (sourceId < 1)
            {
                throw new ArgumentOutOfRangeException("sourceId");
            }
            if (entryTypeId < 1)
            {
                throw new ArgumentOutOfRangeException("entryTypeId");
            }
            if (targetId < 1)
            {
                throw new ArgumentOutOfRangeException("targetId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The argument order changes here: the helper takes the type id before the target id.
            SendDeleteRequest(sourceId, entryTypeId, targetId, session);
        }

        /// <summary>
        /// Deletes the entry link that matches the specified entry link info.
        /// </summary>
        /// <param name="linkInfo">The entry link info that specifies the entry link that will be deleted.</param>
        /// <param name="session">The server session on which this action is performed.</param>
        [DebuggerStepThrough]
        public static void Delete(IEntryLinkInfo linkInfo, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (linkInfo == null)
            {
                throw new ArgumentNullException("linkInfo");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Only the ids are used; paths and description on the info are ignored for deletion.
            Delete(linkInfo.SourceId, linkInfo.TargetId, linkInfo.EntryLinkTypeId, session);
        }

        /// <summary>
        /// Updates the specified entry link info if there are any changes.
        /// </summary>
        /// <param name="linkInfo">The entry link info that will be used to perform the update.</param>
        /// <param name="session">The server session on which this action is performed.</param>
        [DebuggerStepThrough]
        public static void Update(IEntryLinkInfo linkInfo, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (linkInfo == null)
            {
                throw new ArgumentNullException("linkInfo");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The update is sent against the source id, so changing SourceId on the info moves
            // which entry the PUT addresses rather than relinking.
            UpdateRequest(linkInfo, session);
        }

        /// <summary>Retrieves links to and from the specified entry path</summary>
        /// <param name="entryId">The entry ID</param>
        /// <param name="session">The server session on which this action is performed.</param>
        /// <returns>An <see cref="EntryLinkCollection"/> of entry links to and from the entry at the specified path.</returns>
        [DebuggerStepThrough]
        public static EntryLinkCollection GetEntryLinks(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Paths are loaded by default, which can cost two extra entry lookups per link whose
            // paths the server did not return.
            return GetEntryLinksByEntry(Entry.GetUri(entryId), true, session);
        }

        /// <inheritdoc cref="GetEntryLinks(int,ISession)"/>
        /// <param name="entryId">The entry ID</param>
        /// <param name="ensurePathsLoaded">Specifies whether the source and target path should be loaded</param>
        /// <param name="session">The server session on which this action is performed.</param>
        [DebuggerStepThrough]
        public static EntryLinkCollection GetEntryLinks(int entryId, bool ensurePathsLoaded, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetEntryLinksByEntry(Entry.GetUri(entryId), ensurePathsLoaded, session);
        }

        /// <summary>Retrieves links to and from the specified entry path</summary>
        /// <param name="entryPath">The entry path</param>
        /// <param name="session">The server session on which this action is performed.</param>
        /// <returns>An <see cref="EntryLinkCollection"/> of entry links to and from the entry at the specified path.</returns>
        [DebuggerStepThrough]
        public static EntryLinkCollection GetEntryLinks(string entryPath, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Entry paths must be absolute, starting with a backslash; a relative or null path
            // throws ArgumentException rather than ArgumentNullException.
            if (entryPath == null || !entryPath.StartsWith("\\", StringComparison.Ordinal)) throw new ArgumentException("EntryPath is invalid.", "entryPath");
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetEntryLinksByEntry(Entry.GetUri(entryPath), true, session);
        }

        /// <inheritdoc cref="GetEntryLinks(string,ISession)"/>
        /// <param name="entryPath">The entry path</param>
        /// <param name="ensurePathsLoaded">Specifies whether the source and target path should be loaded</param>
        /// <param name="session">The server session on which this action is performed.</param>
        [DebuggerStepThrough]
        public static EntryLinkCollection GetEntryLinks(string entryPath, bool ensurePathsLoaded, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryPath == null || !entryPath.StartsWith("\\", StringComparison.Ordinal)) throw new ArgumentException("EntryPath is invalid.", "entryPath");
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetEntryLinksByEntry(Entry.GetUri(entryPath), ensurePathsLoaded, session);
        }

        /// <summary>Retrieves all properties of the specified entry link.</summary>
        /// <param name="entryLinkId">The id of the entry link.</param>
        /// <param name="session">The server session on which this action is performed.</param>
        /// <returns>
        /// A <see cref="IDictionary&lt;TKey,TValue&gt;"/> containing all properties of the entry link mapped to a <see cref="string"/>.
        /// Null values indicate that the property is available but there is no value for it.
        /// </returns>
        [DebuggerStepThrough]
        public static Dictionary<string, string> GetProperties(int entryLinkId, ISession session)
        {
            if (entryLinkId < 1)
            {
                throw new ArgumentOutOfRangeException("entryLinkId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // A null name list makes the helper ask for all properties with allprop.
            return SendPropfindRequest(entryLinkId, null, session);
        }

        /// <summary>Retrieves all properties of the specified entry link.</summary>
        /// <param name="entryLinkId">The id of the entry link.</param>
        /// <param name="propertyNames">A collection of all of the property names to be retrieved from the repository.</param>
        /// <param name="session">The server session on which this action is performed.</param>
        /// <returns>
        /// A <see cref="IDictionary&lt;TKey,TValue&gt;"/> containing the properties retrieved mapped to a <see cref="string"/>.
        /// If one of the specified properties wasn't returned by the server, that property won't exist in the returned dictionary.
        /// Null values indicate that the property is available but there is no value for it.
        /// </returns>
        [DebuggerStepThrough]
        public static Dictionary<string, string> GetProperties(int entryLinkId, IList<string> propertyNames, ISession session)
        {
            if (entryLinkId < 1)
            {
                throw new ArgumentOutOfRangeException("entryLinkId");
            }
            if (propertyNames == null)
            {
                throw new ArgumentNullException("propertyNames");
            }
            // An empty list is rejected because a null list already means "all properties", and an
            // empty prop element would ask for none.
            if (propertyNames.Count == 0)
            {
                throw new ArgumentException("The list of property names cannot be empty.", "propertyNames");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return SendPropfindRequest(entryLinkId, propertyNames, session);
        }

        /// <summary>Sets and removes properties of the specified entry link.</summary>
        /// <param name="entryLinkId">The id of the entry link.</param>
        /// <param name="toSet">A map of property names to new property values.  If this argument is null, no properties will be set.</param>
        /// <param name="toRemove">A list of property names to remove from the entry link.  If this argument is null, no properties will be removed.</param>
        /// <param name="session">The server session on which this action is performed.</param>
        [DebuggerStepThrough]
        public static void SetProperties(int entryLinkId, IDictionary<string, string> toSet,
            IList<string> toRemove, ISession session)
        {
            if (entryLinkId < 1)
            {
                throw new ArgumentOutOfRangeException("entryLinkId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Early return if there's no update to do
            if ((toSet == null || toSet.Count == 0) && (toRemove == null || toRemove.Count == 0))
                return;

            SendProppatchRequest(entryLinkId, toSet, toRemove, session);
        }

        #endregion Public Methods

        #region Internal Methods

        /// <exception cref="ArgumentNullException"><paramref name="info"/> or <paramref name="session"/> is null.</exception>
        /// <exception cref="RepositoryException">Communication with the repository failed.</exception>
        /// <exception cref="RepositoryOperationException">Failed to perform the operation on the repository.</exception>
        internal static void UpdateRequest(IEntryLinkInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Both the URI and the body address the link through its source entry; the notes query
            // flag is added on every update.
            using (HttpRequest request = SessionHelper.CreateRequest(session, GetUriWithNotes(info.SourceId)))
            {
                request.Method = "PUT";
                request.ContentType = XmlUtil.ContentTypeXmlUtf8;
                XmlWriter xw = XmlWriter.Create(request.GetRequestStream());
                xw.WriteStartElement("LF", "entrylink", XmlUtil.LfUriString);
                xw.WriteAttributeString("xmlns", XmlUtil.PrefixD, null, XmlUtil.DavUriString);
                xw.WriteElementString("linkto", XmlUtil.LfUriString, info.TargetId.ToString(CultureInfo.InvariantCulture));
                xw.WriteElementString("linktypeid", XmlUtil.LfUriString, info.EntryLinkTypeId.ToString(CultureInfo.InvariantCulture));
                // An empty description is left out of the body rather than sent as an empty
                // comment element.
                if (!string.IsNullOrEmpty(info.Description))
                {
                    xw.WriteElementString("comment", XmlUtil.LfUriString, info.Description);
                }
                xw.WriteEndElement();
                // The writer must be closed before sending so the whole XML body is flushed to the
                // request stream.
                xw.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Only 200 counts as success; any other status, including other 2xx codes, is
                    // decoded as an error.
                    if ((int)response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        /// <exception cref="ArgumentNullException"><paramref name="info"/> or <paramref name="session"/> is null.</exception>
        /// <exception cref="RepositoryException">Communication with the repository failed.</exception>
        /// <exception cref="RepositoryOperationException">Failed to perform the operation on the repository.</exception>
        internal static EntryLinkInfo Create(HttpUrl uri, EntryLinkInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "XLINK";
                request.ContentType = XmlUtil.ContentTypeXmlUtf8;
                // Overwrite F asks the server not to replace a link that already exists.
                request.Headers.Add("Overwrite", "F");
                XmlWriter xw = XmlWriter.Create(request.GetRequestStream());
                xw.WriteStartElement("LF", "linkoperations", XmlUtil.LfUriString);
                xw.WriteAttributeString("xmlns", XmlUtil.PrefixD, null, XmlUtil.DavUriString);
                xw.WriteStartElement("add", XmlUtil.LfUriString);
                // For creation the description travels as a comment attribute on add, while the
                // update path sends it as a comment element.
                if (!string.IsNullOrEmpty(info.Description))
                {
                    xw.WriteAttributeString("comment", info.Description);
                }
                xw.WriteElementString("linktypeid", XmlUtil.LfUriString, info.EntryLinkTypeId.ToString(CultureInfo.InvariantCulture));
                xw.WriteElementString("linkto", XmlUtil.LfUriString, info.TargetId.ToString(CultureInfo.InvariantCulture));
                xw.WriteEndElement();
                xw.WriteEndElement();
                xw.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    string value;
                    // If the server omits X-LF-ID the returned info keeps Id 0; the header must
                    // hold plain digits, since NumberStyles.None rejects signs and spaces.
                    if (response.Headers.TryGetValue("X-LF-ID", out value))
                    {
                        info.Id = int.Parse(value, NumberStyles.None, CultureInfo.InvariantCulture);
                    }
                }
                return info;
            }
        }

        /// <summary>
        /// The parameter is passed to Entry.GetUri, so callers pass an entry id; UpdateRequest
        /// passes the source id.
        /// </summary>
        internal static HttpUrl GetUriWithNotes(int linkId)
        {
            var uri = Entry.GetUri(linkId);
            uri.InsertQuery("notes", "1");
            return uri;
        }

        /// <exception cref="RepositoryException">Communication with the repository failed.</exception>
        /// <exception cref="RepositoryOperationException">Failed to perform the operation on the repository.</exception>
        internal static void SendDeleteRequest(int sourceId, int entryTypeId, int targetId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, Entry.GetUri(sourceId)))
            {
                request.Method = "XLINK";
                request.ContentType = XmlUtil.ContentTypeXmlUtf8;

                XmlWriter xw = XmlWriter.Create(request.GetRequestStream());

                // Unlike Create, no DAV namespace declaration is written on the root element here.
                xw.WriteStartElement("LF", "linkoperations", XmlUtil.LfUriString);
                xw.WriteStartElement("remove", XmlUtil.LfUriString);
                xw.WriteElementString("linktypeid", XmlUtil.LfUriString, entryTypeId.ToString(CultureInfo.InvariantCulture));
                xw.WriteElementString("linkto", XmlUtil.LfUriString, targetId.ToString(CultureInfo.InvariantCulture));
                xw.WriteEndElement();
                xw.WriteEndElement();
                xw.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="RepositoryException">Communication with the repository failed.</exception>
        /// <exception cref="RepositoryOperationException">Failed to perform the operation on the repository.</exception>
        /// <exception cref="MalformedDataException">The server returned malformed XML.</exception>
        internal static EntryLinkCollection GetEntryLinksByEntry(HttpUrl url, bool ensurePathsLoaded, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // This changes the caller's url object in place, so a url passed here is not reused
            // unchanged afterwards.
            url.InsertQuery("links", "src_cdest");
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "GET";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    var responseStream = response.GetResponseStream();
                    List<IEntryLinkInfo> entryLinkList = new List<IEntryLinkInfo>();
                    var xr = XmlUtil.GetStdReader(responseStream);
                    // Elements that are not entrylink are skipped whole, so only entrylink
                    // elements in the LF namespace produce results.
                    while (!xr.EOF)
                    {
                        if (xr.ReadToFollowing("entrylink", XmlUtil.LfUriString))
                        {
                            EntryLinkInfo linkInfo = new EntryLinkInfo();
                            var attr = xr.GetAttribute("linkid");
                            if (attr != null)
                                linkInfo.Id = int.Parse(attr, NumberStyles.None, CultureInfo.InvariantCulture);
                            // Moving past the start tag lets the inner loop stop at the matching
                            // end tag, so child elements are read only for this link.
                            xr.Read(); // go into the entrylink element
                            while (!xr.EOF)
                            {
                                // Every branch either reads or breaks, so the loop always advances
                                // and ends at this link's closing tag or at end of stream.
                                if (xr.NodeType == XmlNodeType.EndElement && xr.NamespaceURI == XmlUtil.LfUriString && xr.LocalName == "entrylink")
                                {
                                    break;
                                }
                                else if (xr.NodeType != XmlNodeType.Element)
                                {
                                    xr.Read();
                                }
                                else if (xr.NamespaceURI == XmlUtil.LfUriString && xr.LocalName == "id")
                                {
                                    // The id child holds the source entry id; the link's own id
                                    // comes from the linkid attribute read above.
                                    linkInfo.SourceId = xr.ReadElementContentAsInt();
                                }
                                else if (xr.NamespaceURI == XmlUtil.LfUriString && xr.LocalName == "linktypeid")
                                {
                                    linkInfo.EntryLinkTypeId = xr.ReadElementContentAsInt();
                                }
                                else if (xr.NamespaceURI == XmlUtil.LfUriString && xr.LocalName == "linkto")
                                {
                                    linkInfo.TargetId = xr.ReadElementContentAsInt();
                                }
                                else if (xr.NamespaceURI == XmlUtil.LfUriString && xr.LocalName == "comment")
                                {
                                    // Leading whitespace inside comment is skipped; an empty
                                    // comment element leaves no value node, so the description
                                    // becomes an empty string instead of null.
                                    xr.Read();
                                    while (!xr.EOF)
                                    {
                                        XmlNodeType nType = xr.NodeType;
                                        if (nType != XmlNodeType.Whitespace)
                                            break;
                                        xr.Read();
                                    }
                                    if (xr.HasValue)
                                        linkInfo.description_ = xr.ReadString();
                                    else linkInfo.description_ = string.Empty;
                                }
                                else if (xr.NamespaceURI == XmlUtil.LfUriString && xr.LocalName == "srcpath")
                                {
                                    linkInfo.SourcePath = ProtocolUtil.ToUserPath(xr.ReadString());
                                }
                                else if (xr.NamespaceURI == XmlUtil.LfUriString && xr.LocalName == "tgtpath")
                                {
                                    linkInfo.TargetPath = ProtocolUtil.ToUserPath(xr.ReadString());
                                }
                                else
                                {
                                    xr.Read();
                                }
                            }

                            // Missing paths are filled by one entry lookup each, so a long list
                            // can mean many extra round trips; a failing lookup aborts the whole
                            // listing.
                            if (ensurePathsLoaded)
                            {
                                if (string.IsNullOrEmpty(linkInfo.SourcePath))
                                {
                                    linkInfo.SourcePath = Entry.GetEntryInfo(linkInfo.SourceId, session).Path;
                                }
                                if (string.IsNullOrEmpty(linkInfo.TargetPath))
                                {
                                    linkInfo.TargetPath = Entry.GetEntryInfo(linkInfo.TargetId, session).Path;
                                }
                            }
                            entryLinkList.Add(linkInfo);
                        }
                        else
                        {
                            xr.Skip();
                        }
                    }
                    return new EntryLinkCollection(entryLinkList);
                }
            }
        }

        private static Dictionary<string, string> SendPropfindRequest(int entryLinkId, IList<string> propertyNames, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Link properties use a separate entrylink URI built from the link's own id, not the
            // entry URIs used for creating and deleting.
            using (HttpRequest request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/entrylink/" + entryLinkId.ToString(CultureInfo.InvariantCulture))))
            {
                request.Method = "PROPFIND";
                request.ContentType = XmlUtil.ContentTypeXmlUtf8;
                var xw = XmlWriter.Create(request.GetRequestStream());
                xw.WriteStartElement("D", "propfind", XmlUtil.DavUriString);
                if (propertyNames == null)
                {
                    xw.WriteStartElement("allprop", XmlUtil.DavUriString);
                    xw.WriteEndElement();
                }
                else
                {
                    xw.WriteStartElement("prop", XmlUtil.DavUriString);
                    for (int i = 0; i < propertyNames.Count; ++i)
                    {
                        // Property names are converted to WebDAV element names here and converted
                        // back with FromWebDavName when the response is read.
                        xw.WriteStartElement("LF", XmlUtil.ToWebDavName(propertyNames[i]), XmlUtil.LfFieldsUriString);
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();
                }
                xw.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // The server returns 207, not 200, which is technically correct
                    // according to both RFC 2518 and RFC 4918, but inconvenient.
                    if ((int)response.StatusCode != 200 && (int)response.StatusCode != 207)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    using (var xr = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        Dictionary<string, string> propertyDictionary = new Dictionary<string, string>();
                        // Each DAV response is gathered first and then assigned by its status,
                        // since the status element may come after the properties.
                        while (xr.ReadToFollowing("response", XmlUtil.DavUriString))
                        {
                            List<Tuple<string, string>> properties = new List<Tuple<string, string>>();
                            string statusCode = null;
                            while (!xr.EOF)
                            {
                                if (xr.NodeType == XmlNodeType.EndElement && xr.LocalName == "response" && xr.NamespaceURI == XmlUtil.DavUriString)
                                {
                                    break;
                                }
                                else if (xr.NodeType != XmlNodeType.Element)
                                {
                                    xr.Read();
                                }
                                else if (xr.LocalName == "status" && xr.NamespaceURI == XmlUtil.DavUriString)
                                {
                                    statusCode = xr.ReadElementContentAsString();
                                    // Each status decides for the properties of its own propstat block.
                                    foreach (Tuple<string, string> field in properties)
                                    {
                                        propertyDictionary.Add(field.Item1, statusCode.EndsWith("200 OK") ? field.Item2 : null);
                                    }
                                    properties.Clear();
                                    statusCode = null;
                                }
                                else if (xr.NamespaceURI == XmlUtil.LfFieldsUriString)
                                {
                                    string propertyName = XmlUtil.FromWebDavName(xr.LocalName);
                                    string propertyValue = xr.ReadElementContentAsString();
                                    properties.Add(new Tuple<string, string>(propertyName, propertyValue));
                                }
                                else
                                {
                                    xr.Read();
                                }
                            }

                            // Only a status ending in 200 OK keeps the values; properties under
                            // any other status are still reported, with null values.
                            if (statusCode != null && statusCode.EndsWith("200 OK"))
                            {
                                foreach (Tuple<string, string> field in properties)
                                {
                                    // Dictionary.Add throws if the same property name shows up
                                    // twice across responses.
                                    propertyDictionary.Add(field.Item1, field.Item2);
                                }
                            }
                            else
                            {
                                // This field was requested, but unavailable
                                foreach (Tuple<string, string> field in properties)
                                {
                                    propertyDictionary.Add(field.Item1, null);
                                }
                            }
                        }
                        return propertyDictionary;
                    }
                }
            }
        }

        private static void SendProppatchRequest(int entryLinkId, IDictionary<string, string> toSet,
            IList<string> toRemove, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/entrylink/" + entryLinkId.ToString(CultureInfo.InvariantCulture))))
            {
                request.Method = "PROPPATCH";
                request.ContentType = XmlUtil.ContentTypeXmlUtf8;
                var xw = XmlWriter.Create(request.GetRequestStream());
                xw.WriteStartElement("D", "propertyupdate", XmlUtil.DavUriString);

                // Write <set>
                if (toSet != null && toSet.Count > 0)
                {
                    xw.WriteStartElement("set", XmlUtil.DavUriString);
                    xw.WriteStartElement("prop", XmlUtil.DavUriString);
                    foreach (KeyValuePair<string, string> kvp in toSet)
                    {
                        // A null value is sent as an empty element, so setting null clears the
                        // text rather than removing the property.
                        xw.WriteElementString("F", XmlUtil.ToWebDavName(kvp.Key), XmlUtil.LfFieldsUriString, kvp.Value ?? "");
                    }
                    xw.WriteEndElement();
                    xw.WriteEndElement();
                }

                // Write <remove>
                if (toRemove != null && toRemove.Count > 0)
                {
                    xw.WriteStartElement("remove", XmlUtil.DavUriString);
                    xw.WriteStartElement("prop", XmlUtil.DavUriString);
                    for (int i = 0; i < toRemove.Count; ++i)
                    {
                        xw.WriteStartElement("F", XmlUtil.ToWebDavName(toRemove[i]), XmlUtil.LfFieldsUriString);
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();
                    xw.WriteEndElement();
                }

                // Close <propertyupdate>
                xw.WriteEndElement();
                xw.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // The server returns 207, not 200, which is technically correct
                    // according to both RFC 2518 and RFC 4918, but inconvenient.
                    if ((int)response.StatusCode == 207)
                    {
                        MultiStatusException ex = ProtocolUtil.DecodeMultiStatusError(response);
                        if (ex != null)
                            throw ex;
                    }
                    else if ((int)response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        #endregion
    }
}
