using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess.Records {
    /// <summary>
    /// Contains methods for creating, modifying, and deleting disposition schedules.
    /// </summary>
    public static class DispositionSchedule {
        /// <summary>
        /// Creates a new disposition schedule under the Disposition_Schedules folder
        /// on the server with the specified values.
        /// </summary>
        /// <param name="info">Contains the disposition schedule values.</param>
        /// <param name="autoRename">if set to <c>true</c>, automatically rename the disposition schedule if the name is already in use.</param>
        /// <param name="session">The session to use.</param>
        public static DispositionScheduleInfo Create(DispositionScheduleInfo info, bool autoRename, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (info == null) {
                throw new ArgumentNullException("info");
            }
            if (session == null) {
                throw new ArgumentNullException("session");
            }

            // The server call works on a new object built from info, and that new object is the
            // one returned. When autoRename is true its Name may differ from info.Name.
            DispositionScheduleInfo newInfo = new DispositionScheduleInfo(info);
            // The new object needs this session so that Save can reach the server.
            newInfo.mySession = session;
            if (autoRename) {
                bool cont = true;
                int tryCount = 0;
                // The loop ends only when Save succeeds or fails with an error other than 9207.
                // Every other exception leaves the method unchanged.
                while (cont) {
                    try {
                        newInfo.Save();
                        cont = false;
                    } catch (ObnevioRepositoryException e) {
                        // if it's not a "name in use" error, rethrow
                        if (e.ErrorCode != 9207) {
                            throw;
                        }
                        // get a candidate name and retry
                        newInfo.Name = LFUtil.GetCandidateName(info.Name, ++tryCount, 255);
                    }
                }
            } else {
                // Without autoRename, a name clash reaches the caller as the server's exception.
                newInfo.Save();
            }
            return newInfo;
        }

        /// <summary>
        /// Updates the disposition schedule on the server with the information specified by <paramref name="info"/>.
        /// </summary>
        /// <param name="dispSchedId">Numeric identifier of the disposition schedule to update.</param>
        /// <param name="info">Contains the new disposition schedule values.</param>
        /// <param name="session">The session to use.</param>
        public static void Update(int dispSchedId, DispositionScheduleInfo info, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Identifiers below 1 are rejected locally, before any request is built.
            if (dispSchedId < 1) {
                throw new ArgumentOutOfRangeException("dispSchedId");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            // isNew is false, so the update goes out as a PUT to the id-based URL. The server's
            // reply may rewrite fields in info.
            SaveToServer(info, GetUri(dispSchedId), false, session);
        }

        /// <summary>
        /// Updates the disposition schedule on the server with the information specified by <paramref name="info"/>.
        /// </summary>
        /// <param name="name">The name of the disposition schedule to update.</param>
        /// <param name="info">Contains the new disposition schedule values.</param>
        /// <param name="session">The session to use.</param>
        public static void Update(string name, DispositionScheduleInfo info, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();

            // A null or empty name would produce a URL without a schedule component, so it is
            // rejected here.
            if (String.IsNullOrEmpty(name)) {
                throw new ArgumentException(Resources.EIC_INVALID_NAME, "name");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            // Same as the id overload, except the schedule is addressed by a path component
            // holding its name.
            SaveToServer(info, GetUri(name), false, session);
        }

        /// <summary>
        /// Deletes the disposition schedule with the dispSchedId specified from the server.
        /// </summary>
        /// <param name="dispSchedId">Numeric identifier of the disposition schedule to delete.</param>
        /// <param name="session">The session to use.</param>
        public static void Delete(int dispSchedId, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (dispSchedId < 1) {
                throw new ArgumentOutOfRangeException("dispSchedId");
            }
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            DeleteFromServer(GetUri(dispSchedId), session);
        }

        /// <summary>
        /// Deletes the disposition schedule with the name specified from the server.
        /// </summary>
        /// <param name="name">The name of the disposition schedule to delete.</param>
        /// <param name="session">The session to use.</param>
        public static void Delete(string name, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(name)) {
                throw new ArgumentException(Resources.EIC_INVALID_NAME, "name");
            }
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            DeleteFromServer(GetUri(name), session);
        }

        /// <summary>Gets the Disposition Schedule information object for the
        /// specified disposition schedule from the server.</summary>
        /// <param name="dispSchedId">Numeric identifier of the disposition schedule to retrieve.</param>
        /// <param name="session">The session to use.</param>
        public static DispositionScheduleInfo GetInfo(int dispSchedId, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (dispSchedId < 1) {
                throw new ArgumentOutOfRangeException("dispSchedId");
            }
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            DispositionScheduleInfo info = new DispositionScheduleInfo(dispSchedId, session);
            // Refresh loads the values from the server, so the returned object reflects the server
            // state at this call.
            info.Refresh(false);
            return info;
        }

        /// <summary>
        /// Gets the Disposition Schedule information object for the
        /// specified disposition schedule from the server.
        /// </summary>
        /// <param name="name">The disposition schedule name for which to obtain an information object for.</param>
        /// <param name="session">The session to use.</param>
        public static DispositionScheduleInfo GetInfo(string name, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(name)) {
                throw new ArgumentException(Resources.EIC_INVALID_NAME, "name");
            }
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            DispositionScheduleInfo info = new DispositionScheduleInfo(name, session);
            info.Refresh(false);
            return info;
        }

        /// <summary>
        /// Enumerates all disposition schedule information on the server.
        /// </summary>
        /// <param name="session">The session to use.</param>
        public static DispositionScheduleInfoReader EnumAll(ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (session == null) {
                throw new ArgumentNullException("session");
            }
            HttpUrl url = GetUri();
            // The listing request carries the query parameter l=1. Without it, the reader is
            // pointed at the bare collection URL.
            url.InsertQuery("l", "1");
            return new DispositionScheduleInfoReader(url, session);
        }

        /// <summary>
        /// Gets the built-in property for the disposition schedule.
        /// </summary>
        /// <returns>A dictionary containing a list of the built-in property names and values.</returns>
        /// <param name="dispSchedId">The id of the disposition schedule.</param>
        /// <param name="session">The session to use.</param>
        public static Dictionary<string, string> GetProperties(int dispSchedId, ISession session) {
            if (dispSchedId < 1) {
                throw new ArgumentOutOfRangeException("dispSchedId");
            }
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            // Passing null for the names requests every built-in property.
            return RepositoryObjectProperty.SendD0PropfindRequest(DispositionSchedule.GetUri(dispSchedId), null, session);
        }

        /// <summary>
        /// Gets the built-in property for the disposition schedule.
        /// </summary>
        /// <returns>A dictionary containing a list of the built-in property names and values.</returns>
        /// <param name="dispSchedId">The id of the disposition schedule.</param>
        /// <param name="propertyNames">A list of built-in properties.</param>
        /// <param name="session">The session to use.</param>
        public static Dictionary<string, string> GetProperties(int dispSchedId, IList<string> propertyNames, ISession session) {
            if (dispSchedId < 1) {
                throw new ArgumentOutOfRangeException("dispSchedId");
            }
            if (propertyNames == null) {
                throw new ArgumentNullException("propertyNames");
            }
            // An empty list is rejected instead of being sent, which keeps it distinct from the
            // null case that asks for everything.
            if (propertyNames.Count == 0) {
                throw new ArgumentException("The list of property names cannot be empty.", "propertyNames");
            }
            if (session == null) {
                throw new ArgumentNullException("session");
            }

            return RepositoryObjectProperty.SendD0PropfindRequest(DispositionSchedule.GetUri(dispSchedId), propertyNames, session);
        }

        /// <summary>
        /// Sets the built-in properties for the disposition schedule.
        /// </summary>
        /// <param name="dispSchedId">The id of the disposition schedule.</param>
        /// <param name="toSet">A dictionary of properties/values to set.</param>
        /// <param name="toRemove">A list of properties to remove.</param>
        /// <param name="session">The session to use.</param>
        public static void SetProperties(int dispSchedId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session) {
            if (dispSchedId < 1) {
                throw new ArgumentOutOfRangeException("dispSchedId");
            }
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            // When there is nothing to set or remove, no request is sent at all. Null and empty
            // collections count the same.
            if ((toSet == null || toSet.Count == 0) && (toRemove == null || toRemove.Count == 0)) {
                return;
            }

            RepositoryObjectProperty.SendProppatchRequest(DispositionSchedule.GetUri(dispSchedId), toSet, toRemove, session);
        }

        /// <summary>
        /// Gets the extended property for the root disposition schedule folder.
        /// </summary>
        /// <param name="session">The session to use.</param>
        public static List<PropResponse> GetExtendedProperties(ISession session) {
            if (session == null) {
                throw new ArgumentNullException("session");
            }

            // Extended properties are read from the root collection URL, not from an individual
            // schedule.
            return RepositoryObjectProperty.SendPropfindRequest(DispositionSchedule.GetUri(), null, session);
        }

        /// <summary>
        /// Gets the extended property for the root disposition schedule folder.
        /// </summary>
        /// <param name="propertyNames">A list of extended properties.</param>
        /// <param name="session">The session to use.</param>
        public static List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session) {
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            if (propertyNames == null) {
                throw new ArgumentNullException("propertyNames");
            }
            if (propertyNames.Count == 0) {
                throw new ArgumentException("The list of property names cannot be empty.", "propertyNames");
            }
            return RepositoryObjectProperty.SendPropfindRequest(DispositionSchedule.GetUri(), propertyNames, session);
        }


        internal static void DeleteFromServer(HttpUrl uri, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest req = SessionHelper.CreateRequest(session, uri)) {
                // Only 200 counts as a successful delete. Every other status is decoded into an
                // exception.
                req.Method = "DELETE";
                using (HttpResponse resp = SessionHelper.SendRequest(session, req)) {
                    if ((int)resp.StatusCode != 200) {
                        throw ProtocolUtil.DecodeError(resp);
                    }
                }
            }
        }

        internal static void SaveToServer(DispositionScheduleInfo info, HttpUrl uri, bool isNew, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();

            // build the request
            using (HttpRequest req = SessionHelper.CreateRequest(session, uri)) {
                // New schedules are posted and existing ones are replaced with PUT, both at the
                // URL the caller supplies.
                if (isNew) {
                    req.Method = "POST";
                } else {
                    req.Method = "PUT";
                }
                req.ContentType = "application/xml; charset=\"utf-8\"";
                System.Xml.XmlWriter writer = XmlWriter.Create(req.GetRequestStream());
                info.ToXml(writer);
                // The writer must be closed before the request is sent, so that the XML body is
                // fully flushed to the request stream.
                writer.Close();

                // send the request
                using (HttpResponse resp = SessionHelper.SendRequest(session, req)) {

                    // check response code
                    if ((int)resp.StatusCode != 200) {
                        throw ProtocolUtil.DecodeError(resp);
                    }

                    // get result
                    if (resp.ContentLength != 0) {
                        using (XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream())) {

                            // find disposition schedule to get its information
                            if (!reader.ReadToFollowing("dispsched", Namespace.LFCR)) {
                                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                            }

                            // The second argument is true after a save and false after a plain
                            // read (see GetFromServer). This is the only difference between the
                            // two parse calls.
                            info.FromXml(reader, true);

                            //reader closed here
                        }
                    }

                    //response closed here

                }
            }

        }

        internal static void GetFromServer(DispositionScheduleInfo info, HttpUrl uri, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();

            // build the request
            using (HttpRequest req = SessionHelper.CreateRequest(session, uri)) {

                // send the request
                using (HttpResponse resp = SessionHelper.SendRequest(session, req)) {

                    // check response code
                    if ((int)resp.StatusCode != 200) {
                        throw ProtocolUtil.DecodeError(resp);
                    }

                    // get result
                    using (XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream())) {

                        // find disposition schedule to get its information
                        if (!reader.ReadToFollowing("dispsched", Namespace.LFCR)) {
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                        }

                        info.FromXml(reader, false);

                        //reader closed here
                    }
                    //response closed here
                }
            }

        }

        internal static HttpUrl GetUri(int dispSchedId) {
            // Numeric ids go in the id query parameter, while names go in the path (see
            // GetUri(string)). Both forms share the same base path.
            HttpUrl url = new HttpUrl("/+LF/dispsched");
            url.InsertQuery("id", dispSchedId);
            return url;
        }

        internal static HttpUrl GetUri(string name) {
            HttpUrl uri = new HttpUrl("/+LF/dispsched");
            // The name is added as a path component, not as a query value.
            uri.AddPathComponent(name);
            return uri;
        }

        internal static HttpUrl GetUri() {
            return new HttpUrl("/+LF/dispsched");
        }

        /// <summary>
        /// These are the single-letter codes used on the wire. They must stay in step with
        /// ToRetentionInstructions, so that each value maps back to itself.
        /// </summary>
        internal static string ToString(RetentionInstructions action) {
            string value = null;
            switch (action) {
                case RetentionInstructions.RetainAll:
                    value = "P";
                    break;
                case RetentionInstructions.Delete:
                    value = "D";
                    break;
                case RetentionInstructions.RetainMetadataOnly:
                    value = "K";
                    break;
                // Values without a code, such as NotConfigured, cannot be written and throw here.
                default:
                    throw new NotSupportedException();
            }

            return value;
        }

        internal static string ToString(DispositionType type) {
            string value = null;
            // "D" also appears in the retention codes, and its meaning depends on which field it
            // is written to.
            switch (type) {
                case DispositionType.None:
                    value = "N";
                    break;
                case DispositionType.Accession:
                    value = "A";
                    break;
                case DispositionType.Destroy:
                    value = "D";
                    break;
                // Any enum value not listed here throws, so new members need a code before they
                // can be saved.
                default:
                    throw new NotSupportedException();
            }
            return value;
        }

        internal static RetentionInstructions ToRetentionInstructions(string action) {
            // note that it's OK for the value to be NULL - it just means that
            // the instructions are not configured
            switch (action) {
                case "P":
                    return RetentionInstructions.RetainAll;
                case "D":
                    return RetentionInstructions.Delete;
                case "K":
                    return RetentionInstructions.RetainMetadataOnly;
                default:
                    // Null, empty and unrecognised codes all map to NotConfigured, so parsing
                    // never throws.
                    return RetentionInstructions.NotConfigured;
            }

        }

        /// <summary>
        /// "N" has no case of its own: it falls to the default, as do null and unknown codes. All
        /// of them give None, which keeps the round trip with ToString(DispositionType) intact.
        /// </summary>
        internal static DispositionType ToDispositionType(string type) {
            switch (type) {
                case "A":
                    return DispositionType.Accession;
                case "D":
                    return DispositionType.Destroy;
                default:
                    return DispositionType.None;
            }
        }

    }
}
