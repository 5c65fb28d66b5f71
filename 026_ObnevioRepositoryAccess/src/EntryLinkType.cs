using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// EntryLinkType class methods that don't require an <see cref="EntryLinkTypeInfo"/> object.
    /// </summary>
    public static class EntryLinkType
    {
        #region Public Methods

        /// <summary>
        /// Creates a new link type.
        /// </summary>
        /// <param name="info">An <see cref="EntryLinkTypeInfo"/> object that represents the link type to create.</param>
        /// <param name="autoRename">Specifies whether the link type should be automatically renamed to a unique name if another link type with the same name already exists in the repository.</param>
        /// <param name="session">The server session on which this action is performed.</param>
        /// <returns>An instance of <see cref="EntryLinkTypeInfo"/> that represents details about the link type that was just created.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="info"/> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="RepositoryException">Communication with the repository failed.</exception>
        /// <exception cref="RepositoryOperationException">Failed to perform the operation on the repository.</exception>
        [DebuggerStepThrough]
        public static EntryLinkTypeInfo Create(IEntryLinkTypeInfo info, bool autoRename, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // The info to create must not be bound to a session; the copy made below is what gets
            // bound to the session passed in.
            if (info.Session != null)
            {
                // We really do mean "Object must not have a session", not
                // "Session must not be null", since the session is passed separately.
                throw new InvalidOperationException("Object must not have a session assigned.");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The caller's info is never changed; the copy receives the session, any new label and
            // the server id.
            var toCreateRepoObject = new EntryLinkTypeInfo(info);
            toCreateRepoObject.mySession = session;
            if (autoRename)
            {
                var needsRetry = true;
                var count = 0;
                // This loop has no upper bound: it retries until the server stops reporting a
                // duplicate, and any other exception ends it.
                while (needsRetry)
                {
                    try
                    {
                        SaveToServer(toCreateRepoObject, GetUri(), true, session);
                        needsRetry = false;
                    }
                    catch (DuplicateObjectException)
                    {
                        // Candidate names always come from the caller's original label with a
                        // rising counter, capped at 63 characters, so retries never build on an
                        // earlier candidate.
                        toCreateRepoObject.SourceLabel = LFUtil.GetCandidateName(info.SourceLabel, ++count, 63);
                    }
                }
            }
            else
            {
                SaveToServer(toCreateRepoObject, GetUri(), true, session);
            }
            return toCreateRepoObject;
        }

        /// <summary>
        /// Writes this object to the server.
        /// </summary>
        /// <param name="linkTypeId">The id of the link type to update.</param>
        /// <param name="info">The link type info to write to the server.</param>
        /// <param name="session">The server session on which this action is performed.</param>
        /// <exception cref="ArgumentNullException"><paramref name="info"/> or <paramref name="session"/> is null.</exception>
        /// <exception cref="RepositoryException">Communication with the repository failed.</exception>
        /// <exception cref="RepositoryOperationException">Failed to perform the operation on the repository.</exception>
        [DebuggerStepThrough]
        public static void Update(int linkTypeId, EntryLinkTypeInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (linkTypeId < 1)
            {
                throw new ArgumentOutOfRangeException("linkTypeId");
            }
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Update sends Overwrite T to the given id; the id inside info is not what picks the
            // target.
            SaveToServer(info, GetUri(linkTypeId), false, session);
        }

        /// <summary>
        /// Deletes this object on the server.  Any references to this object that are kept by the user
        /// will become invalid.
        /// </summary>
        /// <param name="linkTypeId">The id to the link type to delete.</param>
        /// <param name="session">The server session on which this action is performed.</param>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="RepositoryException">Communication with the repository failed.</exception>
        /// <exception cref="RepositoryOperationException">Failed to perform the operation on the repository.</exception>
        [DebuggerStepThrough]
        public static void Delete(int linkTypeId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (linkTypeId < 1)
            {
                throw new ArgumentOutOfRangeException("linkTypeId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            DeleteFromServer(GetUri(linkTypeId), session);
        }

        /// <summary>
        /// Forces retrieval of a link type from the repository.
        /// </summary>
        /// <param name="linkTypeId">The id of the link type to retrieve.</param>
        /// <param name="session">The server session on which this action is performed.</param>
        /// <returns>An instance of <see cref="EntryLinkTypeInfo"/> that represents details about the link type.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="RepositoryException">Communication with the repository failed.</exception>
        /// <exception cref="RepositoryOperationException">Failed to perform the operation on the repository.</exception>
        [DebuggerStepThrough]
        public static EntryLinkTypeInfo GetInfo(int linkTypeId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (linkTypeId < 1)
            {
                throw new ArgumentOutOfRangeException("linkTypeId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            EntryLinkTypeInfo repositoryObject = new EntryLinkTypeInfo(linkTypeId, session);
            // Passing false discards any local state; a freshly built object has none, so this
            // just loads the server's values.
            repositoryObject.Refresh(false); // always refresh without preserving local changes (there shouldn't be any)
            return repositoryObject;
        }

        /// <summary>
        /// Enumerates all link types.
        /// </summary>
        /// <param name="session">The server session on which this action is performed.</param>
        /// <returns>An <see cref="EntryLinkTypeInfoReader"/> that is used to access the link types returned by the query.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="RepositoryException">Communication with the repository failed.</exception>
        /// <exception cref="RepositoryOperationException">Failed to perform the operation on the repository.</exception>
        [DebuggerStepThrough]
        public static EntryLinkTypeInfoReader EnumAll(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The reader is returned unread, so the server is queried when it is used rather than
            // in this call.
            return new EntryLinkTypeInfoReader(session);
        }

        /// <summary>Retrieves all properties of the specified link type from the server.</summary>
        /// <param name="linkTypeId">The id of the link type.</param>
        /// <param name="session">The server session on which this action is performed.</param>
        /// <returns>
        /// A <see cref="IDictionary&lt;TKey,TValue&gt;"/> containing all properties of the link type mapped to a <see cref="string"/>.
        /// Null values indicate that the property is available but there is no value for it.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="linkTypeId"/> is invalid.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="RepositoryException">Communication with the repository failed.</exception>
        /// <exception cref="RepositoryOperationException">Failed to obtain the property from the server.</exception>
        [DebuggerStepThrough]
        public static Dictionary<string, string> GetProperties(int linkTypeId, ISession session)
        {
            if (linkTypeId < 1)
            {
                throw new ArgumentOutOfRangeException("linkTypeId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return RepositoryObjectProperty.SendD0PropfindRequest(GetUri(linkTypeId), null, session);
        }

        /// <summary>Retrieves the specified properties of the specified link type from the server.</summary>
        /// <param name="linkTypeId">The id of the link type.</param>
        /// <param name="propertyNames">A collection of all of the property names to be retrieved from the repository.</param>
        /// <param name="session">The server session on which this action is performed.</param>
        /// <returns>
        /// A <see cref="IDictionary&lt;TKey,TValue&gt;"/> containing the properties retrieved mapped to a <see cref="string"/>.
        /// If one of the specified properties wasn't returned by the server, that property won't exist in the returned dictionary.
        /// Null values indicate that the property is available but there is no value for it.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="linkTypeId"/> is invalid.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="propertyNames"/> or <paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="propertyNames"/> contained no elements.</exception>
        /// <exception cref="RepositoryException">Communication with the repository failed.</exception>
        /// <exception cref="RepositoryOperationException">Failed to obtain the property from the server.</exception>
        [DebuggerStepThrough]
        public static Dictionary<string, string> GetProperties(int linkTypeId, IList<string> propertyNames, ISession session)
        {
            if (linkTypeId < 1)
            {
                throw new ArgumentOutOfRangeException("linkTypeId");
            }
            if (propertyNames == null)
            {
                throw new ArgumentNullException("propertyNames");
            }
            if (propertyNames.Count == 0)
            {
                throw new ArgumentException("The list of property names cannot be empty.", "propertyNames");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return RepositoryObjectProperty.SendD0PropfindRequest(GetUri(linkTypeId), propertyNames, session);
        }

        /// <summary>Sets and removes properties of the specified link type on the server.</summary>
        /// <param name="linkTypeId">The id of the link type.</param>
        /// <param name="toSet">A map of property names to new property values.  If this argument is null, no properties will be set.</param>
        /// <param name="toRemove">A list of property names to remove from the entry.  If this argument is null, no properties will be removed.</param>
        /// <param name="session">The server session on which this action is performed.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="linkTypeId"/> is invalid.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="RepositoryException">Communication with the repository failed.</exception>
        /// <exception cref="RepositoryOperationException">Failed to perform the operation on the repository.</exception>
        [DebuggerStepThrough]
        public static void SetProperties(int linkTypeId, IDictionary<string, string> toSet,
            IList<string> toRemove, ISession session)
        {
            if (linkTypeId < 1)
            {
                throw new ArgumentOutOfRangeException("linkTypeId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Early return if there's no update to do
            if ((toSet == null || toSet.Count == 0) && (toRemove == null || toRemove.Count == 0))
                return;

            RepositoryObjectProperty.SendProppatchRequest(GetUri(linkTypeId), toSet, toRemove, session);
        }

        /// <summary>
        /// Performs a <see cref="PropfindType.AllProp"/> query for extended properties on this link type against the server and returns the result.
        /// </summary>
        /// <param name="session">The server session on which this action is performed.</param>
        /// <returns>All extended properties on this link type as reported by the server.</returns>
        /// <exception cref="NotSupportedException">This function isn't supported on the server.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="RepositoryOperationException">Failed to obtain the property from the server.</exception>
        [DebuggerStepThrough]
        public static List<PropResponse> GetExtendedProperties(ISession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The id-less link type URI is queried, so these extended properties describe the link
            // type collection, not one link type.
            return RepositoryObjectProperty.SendPropfindRequest(GetUri(), null, session);
        }

        /// <summary>
        /// Performs a <see cref="PropfindType.Prop"/> query for the specified properties on this link type against the server and returns the result.
        /// </summary>
        /// <param name="propertyNames">A collection of all of the extended property names to retrieve from the server.</param>
        /// <param name="session">The server session on which this action is performed.</param>
        /// <returns>The requested extended properties.</returns>
        /// <exception cref="NotSupportedException">This function isn't supported on the server.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="propertyNames"/> or <paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="propertyNames"/> contained no elements.</exception>
        /// <exception cref="RepositoryOperationException">Failed to obtain the property from the server.</exception>
        [DebuggerStepThrough]
        public static List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (propertyNames == null)
            {
                throw new ArgumentNullException("propertyNames");
            }
            if (propertyNames.Count == 0)
            {
                throw new ArgumentException("The list of property names cannot be empty.", "propertyNames");
            }
            return RepositoryObjectProperty.SendPropfindRequest(GetUri(), propertyNames, session);
        }

        #endregion

        #region Internal Methods

        /// <exception cref="ArgumentNullException"><paramref name="uri"/> or <paramref name="session"/> is null.</exception>
        /// <exception cref="RepositoryException">Communication with the repository failed.</exception>
        /// <exception cref="RepositoryOperationException">Failed to perform the operation on the repository.</exception>
        [DebuggerStepThrough]
        internal static void GetFromServer(EntryLinkTypeInfo info, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    var xr = XmlUtil.GetStdReader(response.GetResponseStream());
                    // With no linktype element in the reply the info is left unchanged and no
                    // error is raised.
                    if (xr.ReadToFollowing("linktype", XmlUtil.LfUriString))
                    {
                        info.FromXml(xr);
                    }
                    xr.Close();
                }
            }
        }

        /// <exception cref="ArgumentNullException"><paramref name="uri"/> or <paramref name="session"/> is null.</exception>
        /// <exception cref="RepositoryException">Communication with the repository failed.</exception>
        /// <exception cref="RepositoryOperationException">Failed to perform the operation on the repository.</exception>
        internal static void SaveToServer(EntryLinkTypeInfo info, HttpUrl uri, bool create, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "PUT";
                request.ContentType = XmlUtil.ContentTypeXmlUtf8;
                // Overwrite F on creation stops an existing link type from being replaced, which
                // is how a duplicate name surfaces for the auto-rename loop.
                request.Headers.Add("Overwrite", (create ? "F" : "T"));
                XmlWriter xw = XmlWriter.Create(request.GetRequestStream());
                info.ToXml(xw, create);
                xw.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // 200, 201 and 204 all count as success, since the server may answer a create
                    // or update with any of them.
                    if ((int)response.StatusCode != 201 && (int)response.StatusCode != 204 && (int)response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    if (create)
                    {
                        // A created link type has to come back with its new id, so an empty body
                        // is treated as malformed.
                        if (response.ContentLength == 0)
                        {
                            throw new MalformedDataException(RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                        }
                        var xr = XmlUtil.GetStdReader(response.GetResponseStream());
                        if (xr.ReadToFollowing("id", XmlUtil.LfUriString))
                        {
                            // XmlConvert parses the id culture-invariantly and throws on text that
                            // is not an integer.
                            info.Id = XmlConvert.ToInt32(xr.ReadString());
                        }
                        else
                        {
                            throw new MalformedDataException(RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                        }
                        xr.Close();
                    }
                }
            }
        }

        /// <exception cref="ArgumentNullException"><paramref name="uri"/> or <paramref name="session"/> is null.</exception>
        /// <exception cref="RepositoryException">Communication with the repository failed.</exception>
        /// <exception cref="RepositoryOperationException">Failed to perform the operation on the repository.</exception>
        internal static void DeleteFromServer(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "DELETE";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // A delete counts as done with or without a body: both 200 and 204 pass.
                    if ((int)response.StatusCode != 200 && (int)response.StatusCode != 204)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        internal static HttpUrl GetUri()
        {
            return new HttpUrl("/+LF/linktype");
        }

        internal static HttpUrl GetUri(int linkTypeId)
        {
            var uri = GetUri();
            // The id goes in the query string on the shared linktype path instead of being a path
            // segment.
            uri.InsertQuery("id", linkTypeId);
            return uri;
        }

        #endregion

    }
}
