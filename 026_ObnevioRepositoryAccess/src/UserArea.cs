using System;
using System.Security.AccessControl;
using System.Security.Principal;

using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Class containing static methods used for working with UserAreas in a repository.
    /// </summary>
    public static class UserArea
    {
        /// <summary>
        /// Enum defining options for Enumerating all User Areas
        /// </summary>
        public enum EnumAreaOption : int
        {
            /// <summary>
            /// Return UserAreas owned by any globaluser.
            /// </summary>
            AnyOwner = 1
        }

        #region Public Methods

        /// <summary>
        /// Create a User Area. Throws an Exception on failure.
        /// </summary>
        /// <param name="info">UserArea Info.</param>
        /// <param name="session">The session to which to connect.</param>
        /// <returns>The created User Area</returns>
        public static UserAreaInfo Create(UserAreaInfo info, ISession session)
        {
            // Every public entry point traces first, then checks arguments, so a call that fails
            // validation still shows up in the trace.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }
            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            // The object that gets saved and returned is a new instance bound to this session, not
            // the caller's info argument.
            UserAreaInfo obj = new UserAreaInfo(info) { mySession = session };
            obj.Save();

            return obj;
        }


        /// <summary>
        /// Update a UserArea. Throws an Exception on failure.
        /// </summary>
        /// <param name="userAreaId">Id of the User Area to update.</param>
        /// <param name="info"> New UserArea Info.</param>
        /// <param name="session">The session to which to connect.</param>
        public static void Update(int userAreaId, UserAreaInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Ids below 1 are rejected here, so zero and negative ids never reach the server.
            if (userAreaId < 1)
            {
                throw new ArgumentOutOfRangeException("userAreaId");
            }
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }
            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            // The id from the parameter wins over any Id already set on info, and the update is
            // sent to that area's id URI.
            UserAreaInfo obj = new UserAreaInfo(info) { Id = userAreaId };
            // isCreate is false, so SaveToServer sends "Overwrite: T" and accepts 204, 200 or 207
            // instead of requiring 201.
            SaveToServer(obj, GetUri(userAreaId), false, session);
        }

        /// <summary>
        /// Delete a User Area, identified by it's id. Throws an Exception on failure.
        /// </summary>
        /// <param name="userAreaId">The id of the User Area.</param>
        /// <param name="session">The session to which to connect.</param>
        public static void Delete(int userAreaId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (userAreaId < 1)
            {
                throw new ArgumentOutOfRangeException("userAreaId");
            }
            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            // The request goes to "/+LF/uarea?id=<id>", and any status other than 204 is turned
            // into an exception.
            DeleteFromServer(GetUri(userAreaId), session);
        }

        /// <summary>
        /// Delete a User Area, identified by it's name. Throws an Exception on failure.
        /// </summary>
        /// <param name="userAreaName">The name of the userArea.</param>
        /// <param name="session">The session to which to connect.</param>
        public static void Delete(string userAreaName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(userAreaName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "userAreaName");
            }
            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            // By-name deletes address the area as a path segment, "/+LF/uarea/<name>", not as a
            // query.
            DeleteFromServer(GetUri(userAreaName), session);
        }

        /// <summary>
        /// Retrieve information about a UserArea, specified by it's id
        /// </summary>
        /// <param name="userAreaId">The id of the user area to get info about</param>
        /// <param name="session">The session to which to connect.</param>
        /// <returns>Information about a UserAreaInfo</returns>
        public static UserAreaInfo GetInfo(int userAreaId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (userAreaId < 1)
            {
                throw new ArgumentOutOfRangeException("userAreaId");
            }
            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            // Refresh(false) takes every field from the server, since a freshly built object has
            // nothing local to keep.
            UserAreaInfo obj = new UserAreaInfo(userAreaId, session);
            obj.Refresh(false);
            return obj;
        }

        /// <summary>
        /// Retrieve information about a UserArea, specified by it's name
        /// </summary>
        /// <param name="userAreaName">The name of the user area to get info about</param>
        /// <param name="session">The session to which to connect.</param>
        /// <returns>Information about a UserAreaInfo</returns>
        public static UserAreaInfo GetInfo(string userAreaName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(userAreaName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "userAreaName");
            }
            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            UserAreaInfo obj = new UserAreaInfo(userAreaName, session);
            obj.Refresh(false);
            return obj;
        }

        /// <summary>
        /// Retrieve information about a UserArea, specified by it's name
        /// </summary>
        /// <param name="userAreaName">The name of the user area to get info about</param>
        /// <param name="session">The session to which to connect.</param>
        /// <param name="sid">Owner of the requested user area</param>
        /// <returns>Information about a UserAreaInfo</returns>
        public static UserAreaInfo GetInfo(string userAreaName, MileVia.Security.Principal.LFSecurityIdentifier sid, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sid == null)
            {
                throw new ArgumentNullException("sid");
            }
            if (string.IsNullOrEmpty(userAreaName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "userAreaName");
            }
            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            // The area is looked up by name among the areas that sid owns.
            UserAreaInfo obj = new UserAreaInfo(userAreaName, sid, session);
            obj.Refresh(false);
            return obj;
        }

        /// <summary>
        /// Retrieve an object that enumerates all user areas
        /// </summary>
        /// <param name="session">The session to which to connect.</param>
        /// <returns>An enumerator that traverses all user areas owned by the current user</returns>
        public static UserAreaInfoReader EnumAll(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            // With no sid and no options, the reader lists only the current user's areas, as the
            // summary describes.
            return new UserAreaInfoReader(session);
        }

        /// <summary>
        /// Retrieve an object that enumerates all user areas, owned by the specified user
        /// </summary>
        /// <param name="sid">The SID of the owner of the user areas</param>
        /// <param name="session">The session to which to connect.</param>
        /// <returns>An enumerator that traverses all user areas owned by the specified user</returns>
        public static UserAreaInfoReader EnumAll(MileVia.Security.Principal.LFSecurityIdentifier sid, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sid == null)
            {
                throw new ArgumentNullException("sid");
            }
            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            return new UserAreaInfoReader(sid, false, session);
        }

        /// <summary>
        /// Retrieve an object that enumerates all user areas, owned by the specified user
        /// </summary>
        /// <param name="sid">The SID of the owner of the user areas</param>
        /// <param name="session">The session to which to connect.</param>
        /// <returns>An enumerator that traverses all user areas owned by the specified user</returns>
        public static UserAreaInfoReader EnumAll(SecurityIdentifier sid, ISession session)
        {
            // Windows SIDs are converted and passed to the LFSecurityIdentifier overload, so null
            // checks and tracing happen there.
            return EnumAll(MileVia.Security.Principal.LFSecurityIdentifier.ToLFSid(sid), session);
        }

        /// <summary>
        /// Retrieve an object that enumerates all user areas
        /// </summary>
        /// <param name="options">An Enum consisting of user area enumeration options</param>
        /// <param name="session">The session to which to connect.</param>
        /// <returns></returns>
        public static UserAreaInfoReader EnumAll(UserArea.EnumAreaOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            // AnyOwner has the value 1; any options value without that bit passes false, so the
            // reader runs with a null sid and no any-owner flag.
            return new UserAreaInfoReader(null, options.HasFlag(EnumAreaOption.AnyOwner), session);
        }

        #endregion Public Methods


        #region Internal Methods

        /// <summary>
        /// Static member used to DELETE a user area
        /// </summary>
        /// <param name="uri">The uri pointing to the object to delete</param>
        /// <param name="session">The session to which to connect.</param>
        internal static void DeleteFromServer(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (var req = SessionHelper.CreateRequest(session, uri))
            {
                req.Method = "DELETE";
                using (var res = SessionHelper.SendRequest(session, req))
                {
                    // Only 204 counts as success; even a 200 is decoded as an error.
                    if (res.StatusCode != System.Net.HttpStatusCode.NoContent)
                    {
                        throw ProtocolUtil.DecodeError(res);
                    }
                }
            }
        }


        /// <summary>
        /// Get the information about a userArea or userAreaEntry from the server
        /// </summary>
        /// <param name="info">The info used to extract the allocated variables.</param>
        /// <param name="uri">The URI of the userArea customdata</param>
        /// <param name="session">The session to which to connect.</param>
        internal static void GetFromServer(UserAreaInfo info, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (var req = SessionHelper.CreateRequest(session, uri))
            {
                req.Method = "GET";
                using (var res = SessionHelper.SendRequest(session, req))
                {
                    if (res.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(res);
                    }

                    // If the response has no userarea element in the database namespace, info is
                    // left unchanged and no error is raised.
                    var reader = XmlUtil.GetStdReader(res.GetResponseStream());
                    if (reader.ReadToFollowing("userarea", XmlUtil.CurrentDatabaseXmlNs))
                    {
                        info.FromXml(reader, false);
                    }
                    reader.Close();
                }
            }
        }


        /// <summary>
        /// Upload information about a userarea or userarea entry to the server.
        /// Called from the UserAreaInfo and UserAreaEntryInfo classes, respectively.
        /// </summary>
        /// <param name="info">The info used to update the server.</param>
        /// <param name="uri">The URI of the entry</param>
        /// <param name="isCreate">Is the save a create or an update?</param>
        /// <param name="session">The session to which to connect.</param>
        internal static void SaveToServer(UserAreaInfo info, HttpUrl uri, bool isCreate, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (var req = SessionHelper.CreateRequest(session, uri))
            {
                req.Method = "POST";
                req.ContentType = req.ContentType = "application/xml; charset=\"utf-8\"";
                // "F" on create and "T" on update. The header is set before the body is written,
                // because headers must be in place before the request stream is opened.
                req.Headers.Add("Overwrite", isCreate ? "F" : "T");
                // The XML body must be fully written and the writer closed before SendRequest, or
                // the request goes out incomplete.
                var writer = System.Xml.XmlWriter.Create(req.GetRequestStream());
                info.ToXml(writer);
                writer.Close();

                using (var res = SessionHelper.SendRequest(session, req))
                {
                    if (isCreate)
                    {
                        // Creating an area requires 201 Created; any other status, including 200,
                        // throws.
                        if (res.StatusCode != System.Net.HttpStatusCode.Created) // 201
                        {
                            throw ProtocolUtil.DecodeError(res);
                        }

                        // Parse the new userAreaInfo
                        var reader = XmlUtil.GetStdReader(res.GetResponseStream());
                        if (reader.ReadToFollowing("userarea", XmlUtil.CurrentDatabaseXmlNs))
                        {
                            // The true argument is the create-path flag of FromXml; the plain GET
                            // path passes false.
                            info.FromXml(reader, true);
                        }
                        reader.Close();
                    }
                    // Check the status
                    else if (res.StatusCode != System.Net.HttpStatusCode.NoContent &&
                             res.StatusCode != System.Net.HttpStatusCode.OK &&
                                res.StatusCode != (System.Net.HttpStatusCode)207)
                    {
                        throw ProtocolUtil.DecodeError(res);
                    }
                    // A 207 passes the status check above, but its body can still report failures,
                    // so it is inspected separately. On the create path this branch cannot run,
                    // because anything other than 201 has already thrown.
                    if (res.StatusCode == (System.Net.HttpStatusCode)207)
                    {
                        ProtocolUtil.CheckMultiStatusError(res);
                    }
                }
            }
        }

        #endregion

        #region UserArea Entry Methods

       /// <summary>
        /// Create a User Area Entry. Throws an Exception on failure.
        /// </summary>
        /// <param name="info">UserAreaInfo structure that indicates parent userarea on which to create an entry.</param>
        /// <param name="session">The session to which to connect.</param>
        /// <returns>The created User Area Entry</returns>
        public static UserAreaEntryInfo CreateUserAreaEntryInfo(UserAreaInfo info, int EntryID, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            // Entry ids must be positive. Zero is reserved as "no entry id" and makes GetUri leave
            // out the entryid query.
            if (EntryID <= 0)
            {
                throw new ArgumentNullException("EntryID");
            }

            // Nothing is sent yet. The entry stays new (no modification time) until Save sends it
            // as a create.
            UserAreaEntryInfo obj = new UserAreaEntryInfo(info, session);
            obj.EntryId = EntryID;

            //we don't do anything on the server until calling save
            return obj;
        }

        /// <summary>
        /// Retrieve information about a UserAreaEntry
        /// </summary>
        /// <param name="info">The userAreaInfo structure that contains information about the parent user area.</param>
        /// <param name="EntryID">Id of the user area to get info about.</param>
        /// <param name="session">The session to which to connect.</param>
        /// <returns>Information about a User Area Entry.</returns>
        public static UserAreaEntryInfo GetUserAreaEntryInfo(UserAreaInfo info, int EntryID, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            if (EntryID <= 0)
            {
                throw new ArgumentNullException("EntryID");
            }


            UserAreaEntryInfo obj = new UserAreaEntryInfo(info, session);
            obj.EntryId = EntryID;

            // EntryId is positive here, so GetUri adds "entryid" to the host area's URI.
            GetFromServer(obj, obj.GetUri(), session);

            return obj;
        }

        /// <summary>
        /// Upload information about a user area entry to the server.  
        /// </summary>
        /// <param name="info">The information used to update the server.</param>
        /// <param name="uri">The URI of the entry.</param>
        /// <param name="isCreate">Is the save a create or an update?</param>
        /// <param name="session">The session to which to connect.</param>
        /// <param name="overwrite">Overwrite the entry if it already exists?</param>
        /// <param name="addtotop">Add the entry to the top of the list.</param>
        internal static void SaveToServer(UserAreaEntryInfo info, HttpUrl uri, bool isCreate, ISession session, bool overwrite = false, bool addtotop = false)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (var req = SessionHelper.CreateRequest(session, uri))
            {
                req.Method = "POST";
                req.ContentType = req.ContentType = "application/xml; charset=\"utf-8\"";
                var writer = System.Xml.XmlWriter.Create(req.GetRequestStream());
                // The entry writes the whole operation list itself. Unlike the area save, no
                // Overwrite header is sent; overwrite and addtotop travel inside the XML.
                info.ToXml(writer, isCreate, overwrite ,addtotop);
                writer.Close();

                using (var res = SessionHelper.SendRequest(session, req))
                {
                    if (isCreate)
                    {
                        // Entry creates expect 200 OK, not the 201 required for area creates.
                        if (res.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(res);
                        }

                        // Parse the new userAreaInfo
                        var reader = XmlUtil.GetStdReader(res.GetResponseStream());
                        // Fields from the returned userareaentry element replace the local ones,
                        // which sets the modification time and so ends IsNew.
                        if (reader.ReadToFollowing("userareaentry", XmlUtil.CurrentDatabaseXmlNs))
                        {
                            info.FromXml(reader);
                        }
                        reader.Close();
                    }
                    // Check the status
                    else if (res.StatusCode != System.Net.HttpStatusCode.NoContent &&
                             res.StatusCode != System.Net.HttpStatusCode.OK &&
                             res.StatusCode != (System.Net.HttpStatusCode)207)
                    {
                        throw ProtocolUtil.DecodeError(res);
                    }
                    if (res.StatusCode == (System.Net.HttpStatusCode)207)
                    {
                        ProtocolUtil.CheckMultiStatusError(res);
                    }
                }
            }
        }

        /// <summary>
        /// Get the information about a userAreaEntry from the server
        /// </summary>
        /// <param name="info">The info used to extract the allocated variables from.</param>
        /// <param name="uri">The URI of the userArea.</param>
        /// <param name="session">The session to which to connect.</param>
        internal static void GetFromServer(UserAreaEntryInfo info, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (var req = SessionHelper.CreateRequest(session, uri))
            {
                req.Method = "GET";
                using (var res = SessionHelper.SendRequest(session, req))
                {
                    if (res.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(res);
                    }

                    var reader = XmlUtil.GetStdReader(res.GetResponseStream());
                    if (reader.ReadToFollowing("userareaentry", XmlUtil.CurrentDatabaseXmlNs))
                    {
                        info.FromXml(reader);
                    }
                    reader.Close();
                }
            }
        }

        #endregion //UserArea Entry Methods


        #region Internal Methods

        /// <summary>
        /// Get Uri for EnumAllUserAreas
        /// </summary>
        /// <returns>A HttpUrl pointing to /+LF/uarea</returns>
        internal static HttpUrl GetUri()
        {
            return new HttpUrl("/+LF/uarea");
        }

        /// <summary>
        /// Get Uri for User Area by id
        /// </summary>
        /// <param name="id"> The id of the UserArea.</param>
        /// <returns>A HttpUrl pointing to /+LF/uarea?id=i64UserAreaId</returns>
        internal static HttpUrl GetUri(int id)
        {
            // Example: id 5 gives "/+LF/uarea?id=5".
            HttpUrl uri = new HttpUrl("/+LF/uarea");
            uri.InsertQuery("id", id);
            return uri;
        }

        /// <summary>
        /// Get Uri for User Area by name
        /// </summary>
        /// <param name="name"> The name of the UserArea.</param>
        /// <returns>A HttpUrl pointing to /+LF/uarea/UserAreaName</returns>
        internal static HttpUrl GetUri(string name)
        {
            HttpUrl uri = new HttpUrl("/+LF/uarea");
            // Example: name "Notes" gives "/+LF/uarea/Notes"; the name becomes one path component.
            uri.AddPathComponent(name);
            return uri;
        }

        #endregion //Internal Methods
    }
}
