using System;
using System.Collections.Generic;

using System.Globalization;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Static methods related to tag management and search.
    /// </summary>
    /// 
    public static class Tag
    {
        /// <summary>
        /// Creates a tag based on the specified tag information.
        /// </summary>
        /// 
        /// <param name="info">The tag information.</param>
        /// 
        /// <param name="autoRename">
        /// If true, rename when a tag with the same name already exists.
        /// The tag name property is updated accordingly.
        /// </param>
        /// 
        /// <param name="session">The session to use.</param>
        /// 
        /// <returns>The tag info for the tag that was just created.</returns>
        /// 
        /// <exception cref="System.ArgumentNullException">info or session is null.</exception>
        /// 
        /// <exception cref="System.InvalidOperationException"><paramref name="info"/> already has a non-null session assigned to it.</exception>
        /// 
        public static TagInfo Create(TagInfo info, bool autoRename, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (info == null)
                throw new ArgumentNullException("info");
            // A TagInfo already bound to a session is refused, so the caller's object is never
            // rebound; the copy below gets the session instead.
            if (info.Session != null)
                throw new InvalidOperationException(L.Tag_ContainsSession);
            if (session == null)
                throw new ArgumentNullException("session");

            // The server call works on a copy, so Name and Id changes from renaming and creation
            // land on the returned object and leave info as it was.
            TagInfo newTag = new TagInfo(info);
            newTag.mySession = session;

            if (autoRename)
            {
                // The loop ends only after a save succeeds or a non-duplicate error propagates;
                // there is no retry cap, so a server that always reports a duplicate keeps this
                // spinning.
                bool repeat = true;
                int dotNumber = 0;
                while (repeat)
                {
                    try
                    {
                        SaveToServer(newTag, GetUri(newTag.Name), true, session);
                        repeat = false;
                    }
                    catch (DuplicateObjectException)
                    {
                        // Candidates are always built from the original info.Name, not from the
                        // last failed name, so suffixes do not pile up; the counter starts at 1
                        // and the name is capped at 63.
                        newTag.Name = LFUtil.GetCandidateName(info.Name, ++dotNumber, 63);
                        
                        // continue to try to create tag using a different name.
                    }
                }
            }
            else
            {
                // Without autoRename a name clash surfaces to the caller as the
                // DuplicateObjectException from SaveToServer.
                SaveToServer(newTag, GetUri(newTag.Name), true, session);
            }

            return newTag;
        }

        /// <summary>
        /// Updates the specified tag using the specified tag information.
        /// </summary>
        /// <remarks>This method will perform a PROPPATCH on the tag about common
        /// and non-null properties specified in the TagInfo.</remarks>
        /// <param name="tagId">The tag id.</param>
        /// <param name="info">The new tag information.</param>
        /// <param name="session">The session to use.</param>
        /// 
        /// <exception cref="System.ArgumentOutOfRangeException">tagId is less than one.</exception>
        /// <exception cref="System.ArgumentNullException">info or session is null.</exception>
        /// 
        public static void Update(int tagId, TagInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (tagId < 1)
                throw new ArgumentOutOfRangeException("tagId");
            if (info == null)
                throw new ArgumentNullException("info");
            if (session == null)
                throw new ArgumentNullException("session");

            // create is false here, so the PUT sends Overwrite: T and expects 200 OK; the Id of
            // info is not changed.
            SaveToServer(info, GetUri(tagId), false, session);
        }

        /// <summary>
        /// Deletes the specified tag.
        /// </summary>
        /// 
        /// <param name="tagId">The tag id.</param>
        /// <param name="session">The session to use.</param>
        /// 
        /// <exception cref="System.ArgumentOutOfRangeException">tagId is less than one.</exception>
        /// <exception cref="System.ArgumentNullException">session is null.</exception>
        /// 
        public static void Delete(int tagId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (tagId < 1)
                throw new ArgumentOutOfRangeException("tagId");
            if (session == null)
                throw new ArgumentNullException("session");

            DeleteFromServer(GetUri(tagId), session);
        }

        /// <summary>
        /// Deletes the specified tag.
        /// </summary>
        /// 
        /// <param name="tagName">The tag name.</param>
        /// <param name="session">The session to use.</param>
        /// 
        /// <exception cref="System.ArgumentException">tag name specified is null or empty.</exception>
        /// <exception cref="System.ArgumentNullException">session is null.</exception>
        /// 
        public static void Delete(string tagName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(tagName))
                throw new ArgumentException(L.Tag_EmptyTagName, "tagName");
            if (session == null)
                throw new ArgumentNullException("session");

            DeleteFromServer(GetUri(tagName), session);
        }

        /// <summary>
        /// Gets information about the specified tag.
        /// </summary>
        /// 
        /// <param name="tagId">The tag id.</param>
        /// <param name="session">The session to use.</param>
        /// 
        /// <returns>The tag information.</returns>
        /// 
        /// <exception cref="System.ArgumentOutOfRangeException">tagId is less than one.</exception>
        /// <exception cref="System.ArgumentNullException">session is null.</exception>
        /// 
        public static TagInfo GetInfo(int tagId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (tagId < 1)
                throw new ArgumentOutOfRangeException("tagId");
            if (session == null)
                throw new ArgumentNullException("session");

            // The object is built from id and session only; Refresh fills the rest from the
            // server, and any server error propagates from there.
            TagInfo info = new TagInfo(tagId, session);
            info.Refresh(false);
            return info;
        }

        /// <summary>
        /// Gets information about the specified tag.
        /// </summary>
        /// 
        /// <param name="tagName">The tag name.</param>
        /// <param name="session">The session to use.</param>
        /// 
        /// <returns>The tag information.</returns>
        /// 
        /// <exception cref="System.ArgumentException">tag name specified is null or empty.</exception>
        /// <exception cref="System.ArgumentNullException">session is null.</exception>
        /// 
        public static TagInfo GetInfo(string tagName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(tagName))
                throw new ArgumentException(L.Tag_EmptyTagName, "tagName");
            if (session == null)
                throw new ArgumentNullException("session");

            TagInfo info = new TagInfo(tagName, session);
            info.Refresh(false);
            return info;
        }

        /// <summary>
        /// Gets the security for the specified tag.
        /// </summary>
        /// 
        /// <param name="tagId">The tag id.</param>
        /// <param name="session">The session to use.</param>
        /// 
        /// <returns>Security for a tag.</returns>
        /// 
        /// <exception cref="System.ArgumentOutOfRangeException">tagId is less than one.</exception>
        /// <exception cref="System.ArgumentNullException">session is null.</exception>
        /// 
        public static TagEntrySecurity GetAccessControl(int tagId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (tagId < 1)
                throw new ArgumentOutOfRangeException("tagId");
            if (session == null)
                throw new ArgumentNullException("session");

            TagEntrySecurity tagRights = new TagEntrySecurity();
            // A fresh, empty security object is filled in place from the Access section on the
            // server.
            ObnevioObjectSecurity.GetSecurityFromServer(tagRights, GetUri(tagId), LFRightsSections.Access, session);
            return tagRights;
        }

        /// <summary>
        /// Gets the security for the specified tag.
        /// </summary>
        /// 
        /// <param name="tagName">The tag name.</param>
        /// <param name="session">The session to use.</param>
        /// 
        /// <returns>Security for a tag.</returns>
        /// 
        /// <exception cref="System.ArgumentException">name is null or empty.</exception>
        /// <exception cref="System.ArgumentNullException">session is null.</exception>
        /// 
        public static TagEntrySecurity GetAccessControl(string tagName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(tagName))
                throw new ArgumentException(L.Tag_EmptyTagName, "tagName");
            if (session == null)
                throw new ArgumentNullException("session");

            TagEntrySecurity tagRights = new TagEntrySecurity();
            ObnevioObjectSecurity.GetSecurityFromServer(tagRights, GetUri(tagName), LFRightsSections.Access, session);
            return tagRights;
        }

        /// <summary>
        /// Sets the security for the specified tag.
        /// </summary>
        /// 
        /// <param name="tagId">The tag id.</param>
        /// <param name="tagRights">The tag security to set.</param>
        /// <param name="session">The session to use.</param>
        /// 
        /// <exception cref="System.ArgumentOutOfRangeException">tagId is less than one.</exception>
        /// <exception cref="System.ArgumentNullException">tagRights or session is null.</exception>
        /// 
        public static void SetAccessControl(int tagId, TagEntrySecurity tagRights, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (tagId < 1)
                throw new ArgumentOutOfRangeException("tagId");
            if (tagRights == null)
                throw new ArgumentNullException("tagRights");
            if (session == null)
                throw new ArgumentNullException("session");

            ObnevioObjectSecurity.SaveSecurityToServer(tagRights, GetUri(tagId), session);
        }

        /// <summary>
        /// Sets the security for the specified tag.
        /// </summary>
        /// 
        /// <param name="tagName">The tag name.</param>
        /// <param name="tagRights">The tag security to set.</param>
        /// <param name="session">The session to use.</param>
        /// 
        /// <exception cref="System.ArgumentException">tag name specified is null or empty.</exception>
        /// <exception cref="System.ArgumentNullException">tagRights or session is null.</exception>
        /// 
        public static void SetAccessControl(string tagName, TagEntrySecurity tagRights, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(tagName))
                throw new ArgumentException(L.Tag_EmptyTagName, "tagName");
            if (tagRights == null)
                throw new ArgumentNullException("tagRights");
            if (session == null)
                throw new ArgumentNullException("session");

            ObnevioObjectSecurity.SaveSecurityToServer(tagRights, GetUri(tagName), session);
        }

        /// <summary>
        /// Enumerates all tags on the server, including ones for which
        /// the current user has no access.
        /// </summary>
        /// 
        /// <param name="session">The session to use.</param>
        /// 
        /// <returns>A tag info reader for the specified session.</returns>
        /// 
        /// <exception cref="System.ArgumentNullException">session is null.</exception>
        /// 
        public static TagInfoReader EnumAll(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            // EnumAll reads the plain tag collection address, while EnumAuthorized goes through
            // the session.
            return new TagInfoReader(GetUri(), session);
        }

        /// <summary>
        /// Enumerates the tags the current user is authorized for.
        /// </summary>
        /// 
        /// <param name="session">The session to use.</param>
        /// 
        /// <returns>A tag info reader for the specified session.</returns>
        /// 
        /// <exception cref="System.ArgumentNullException">session is null.</exception>
        /// 
        public static TagInfoReader EnumAuthorized(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            return session.EnumAuthorizedTags();
        }

        /// <summary>
        /// Gets all properties associated with a given tag.
        /// </summary>
        /// 
        /// <param name="tagId">the tag to retrieve the properties for.</param>
        /// <param name="session">the session used to make the request to the server.</param>
        /// 
        /// <returns>A dictionary of name value pairs of the tag's properties.</returns>
        /// 
        /// <exception cref="System.ArgumentOutOfRangeException">tagId is lower than one.</exception>
        /// <exception cref="System.ArgumentNullException">session is null.</exception>
        /// 
        public static System.Collections.Generic.Dictionary<string, string> GetProperties(int tagId, ISession session)
        {
            // Unlike most methods in this class, the property methods make no trace call.
            if (tagId < 1)
                throw new ArgumentOutOfRangeException("tagId");
            if (session == null)
                throw new ArgumentNullException("session");


            // A null name list asks the server for all properties of the tag.
            System.Collections.Generic.Dictionary<string, string> properties = RepositoryObjectProperty.SendD0PropfindRequest(GetUri(tagId), null, session);

            return properties;
        }

        /// <summary>
        /// Gets multiple properties of an tag at the same time.
        /// </summary>
        /// 
        /// <param name="tagId">the tag to retrieve the properties for.</param>
        /// <param name="propertyNames">the key representing each property. Custom properties
        /// are prepended with "custom:"</param>
        /// <param name="session">the session used to make the request to the server.</param>
        /// 
        /// <returns>A dictionary of property key and property value.</returns>
        /// 
        /// <exception cref="System.ArgumentOutOfRangeException">tagId is lower than one.</exception>
        /// <exception cref="System.ArgumentNullException">One or more null arguments are passed.</exception>
        /// <exception cref="System.ArgumentException">propertyNames is empty.</exception>
        public static System.Collections.Generic.Dictionary<string, string> GetProperties(int tagId, System.Collections.Generic.IList<string> propertyNames, ISession session)
        {
            if (tagId < 1)
                throw new ArgumentOutOfRangeException("tagId");
            if (propertyNames == null)
                throw new ArgumentNullException("propertyNames");
            if (propertyNames.Count == 0)
                throw new ArgumentException(L.PropertyNames_Empty, "propertyNames");
            if (session == null)
                throw new ArgumentNullException("session");

            System.Collections.Generic.Dictionary<string, string> properties = RepositoryObjectProperty.SendD0PropfindRequest(GetUri(tagId), propertyNames, session);

            return properties;
        }

        /// <summary>
        /// Sets one or more properties. Overwrites old properties.
        /// </summary>
        /// 
        /// <param name="tagId">the tag to set the properties for.</param>
        /// <param name="toSet">the properties to set. Custom properties are prepended
        /// with "custom:". </param>
        /// <param name="toRemove">a list of names of the properties to remove. Custom properties are
        /// prepended with "custom:".</param>
        /// <param name="session">the session used to make the request to the server.</param>
        /// 
        /// <exception cref="System.ArgumentOutOfRangeException">tagId is lower than one.</exception>
        /// <exception cref="System.ArgumentNullException">session is null.</exception>
        /// <exception cref="System.ArgumentException">Cannot pass in both null lists.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.PropertyNotSupportedException">A protected property was passed into toSet parameter or a not supported property was passed into either parameter.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.PropertyNotFoundException">A property to remove was not found.</exception>
        public static void SetProperties(int tagId, System.Collections.Generic.IDictionary<string, string> toSet, System.Collections.Generic.IList<string> toRemove, ISession session)
        {
            if (tagId < 1)
                throw new ArgumentOutOfRangeException("tagId");
            if (session == null)
                throw new ArgumentNullException("session");
            // When both lists are null or empty, this returns without a server call, so the
            // ArgumentException named in the comment above is never thrown.
            if ((toSet == null || toSet.Count == 0) && (toRemove == null || toRemove.Count == 0))
            {
                return;
            }

            RepositoryObjectProperty.SendProppatchRequest(GetUri(tagId), toSet, toRemove, session);
        }

        /// <summary>
        /// Gets all known dublin core, audit, and Office properties, along with any custom properties that
        /// users have set, that pertain to a Obnevio tag.
        /// </summary>
        /// 
        /// <param name="session">the session used to make the request to the server.</param>
        /// 
        /// <returns>A list of property descriptions. Each property description includes name, namespace, value, and type for a property. Custom properties return null for namespace.</returns>
        /// <exception cref="System.ArgumentNullException">session is null</exception>
        /// 
        public static System.Collections.Generic.List<PropResponse> GetExtendedProperties(ISession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            // These requests target the tag collection, not a single tag, so they describe the
            // properties tags can carry.
            return RepositoryObjectProperty.SendPropfindRequest(GetUri(), null, session);
        }

        /// <summary>
        /// Gets known dublin core, audit, and Office properties, along with any custom properties that
        /// users have set, that pertain to a Obnevio tag.
        /// </summary>
        /// 
        /// <param name="propertyNames">the list of property names to return details about</param>
        /// <param name="session">the session used to make the request to the server.</param>
        /// 
        /// <returns>A list of property descriptions. Each property description includes name, namespace, value, and type for a property. Custom properties return null for namespace.</returns>
        /// <exception cref="System.ArgumentNullException">One or more null arguments are passed</exception>
        /// <exception cref="System.ArgumentException">propertyNames is empty</exception>
        public static System.Collections.Generic.List<PropResponse> GetExtendedProperties(System.Collections.Generic.IList<PropValue> propertyNames, ISession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (propertyNames == null)
                throw new ArgumentNullException("propertyNames");
            if (propertyNames.Count == 0)
                throw new ArgumentException(L.PropertyNames_Empty, "propertyNames");

            return RepositoryObjectProperty.SendPropfindRequest(GetUri(), propertyNames, session);
        }

        internal static void GetFromServer(TagInfo info, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (var request = SessionHelper.CreateRequest(session, uri))
            using (var response = SessionHelper.SendRequest(session, request))
            {
                // Only 200 OK is accepted; any other status is turned into an exception by
                // ProtocolUtil.DecodeError.
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    throw ProtocolUtil.DecodeError(response);

                var reader = XmlUtil.GetStdReader(response.GetResponseStream());
                // If no tag element appears in the repository namespace, info is left unchanged
                // and no error is raised.
                if (reader.ReadToFollowing("tag", XmlUtil.RepositoryNS))
                {
                    info.FromXml(reader);
                }
                reader.Close();
            }
        }

        internal static void SaveToServer(TagInfo info, HttpUrl uri, bool create, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (var request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "PUT";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // Overwrite F on create makes the server reject an existing name, which Create
                // relies on for renaming; T on update allows replacing the tag.
                request.Headers.Add("Overwrite", create ? "F" : "T");

                // The writer is closed before sending so the whole XML body is flushed into the
                // request stream first.
                var writer = XmlWriter.Create(request.GetRequestStream());
                info.ToXml(writer, create);
                writer.Close();

                using (var response = SessionHelper.SendRequest(session, request))
                {
                    // Create expects 201 Created and update expects 200 OK; any other status, such
                    // as a name clash, becomes an exception.
                    if (response.StatusCode != (create ? System.Net.HttpStatusCode.Created : System.Net.HttpStatusCode.OK))
                        throw ProtocolUtil.DecodeError(response);

                    if (create)
                    {
                        // The new tag id comes back in the X-LF-ID header; if the header is
                        // absent, Id stays as it was.
                        string idStr = response.GetResponseHeader("X-LF-ID");
                        if (idStr != null)
                        {
                            // The invariant culture keeps the parse independent of the machine's
                            // locale; a malformed header value throws FormatException.
                            info.Id = int.Parse(idStr, NumberStyles.Integer, CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
        }

        internal static void DeleteFromServer(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (var request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "DELETE";
                using (var response = SessionHelper.SendRequest(session, request))
                {
                    // Both 200 OK and 204 No Content count as a successful delete.
                    if (response.StatusCode != System.Net.HttpStatusCode.OK
                        && response.StatusCode != System.Net.HttpStatusCode.NoContent)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        internal static HttpUrl GetUri()
        {
            // A new HttpUrl is built on each call, so the id and name overloads can change it
            // without affecting other callers.
            return new HttpUrl("/+LF/tag");
        }

        internal static HttpUrl GetUri(int tagId)
        {
            HttpUrl uri = GetUri();
            // A tag looked up by id is addressed through an id query parameter, formatted with the
            // invariant culture.
            uri.InsertQuery("id", tagId.ToString(CultureInfo.InvariantCulture));
            return uri;
        }

        internal static HttpUrl GetUri(string tagName)
        {
            HttpUrl uri = GetUri();
            // A tag looked up by name is addressed as an extra path segment below the tag
            // collection.
            uri.AddPathComponent(tagName);
            return uri;
        }
    }
}
