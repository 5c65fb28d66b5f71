using Obnevio.HttpClient;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Obnevio.RepositoryAccess.Records
{
    /// <summary>
    /// Provides static methods that work on CutoffCriterion objects.
    /// </summary>
    public static class CutoffCriterion
    {
        //----------------- Public static methods -------------------------/
        /// <summary>
        /// Creates a new CutoffCriterion from an existing CutoffCriterionInfo.
        /// </summary>
        /// <param name="info">CutoffCriterionInfo blueprint.</param>
        /// <param name="autoRename">Specifies whether to auto-rename the
        /// specified criterion should a name conflict arise.</param>
        /// <param name="session">A valid connected ISession object.</param>
        /// <returns>The CutoffCriterionInfo associated with the newly 
        /// created CutoffCriterion.</returns>
        public static CutoffCriterionInfo Create(
            CutoffCriterionInfo info,
            Boolean autoRename,
            ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (info == null)
                throw new ArgumentNullException("info");
            if (session == null)
                throw new ArgumentNullException("session");

            // A copy is saved so the caller's info is never changed; the copy drops the source ID,
            // so Save posts it as a new criterion.
            CutoffCriterionInfo newInfo = new CutoffCriterionInfo(info);
            newInfo.mySession = session;

            // With autoRename, a 9201 error means the name is taken; any other repository error is
            // rethrown at once.
            if (autoRename == true)
            {
                Boolean creationSucceeded = true;
                int renameAttempt = 0;
                // The flag is true while creation has not yet happened; despite its name, it turns
                // false only once Save succeeds.
                while (creationSucceeded == true)
                {
                    try
                    {
                        newInfo.Save();
                        creationSucceeded = false;
                    }
                    catch (ObnevioRepositoryException e)
                    {
                        if (e.ErrorCode == 9201) // name already exists
                        {
                            // Each retry derives a fresh candidate from the original name, never
                            // from the last candidate, with a 255-character limit, and counts up
                            // with no upper bound.
                            renameAttempt++;
                            newInfo.Name = LFUtil.GetCandidateName(
                                info.Name,
                                renameAttempt,
                                255);
                        }
                        else
                            throw;
                    }
                }
            }
            else
            {
                newInfo.Save();
            }

            return newInfo;
        }

        /// <summary>
        /// Updates a cutoff criterion based on the specified cutoff 
        /// criterion id.
        /// </summary>
        /// <param name="cutoffId">Cutoff criterion identifier.</param>
        /// <param name="info">Information object for the cutoff criterion.</param>
        /// <param name="session">A valid connected ISession object.</param>
        public static void Update(int cutoffId,
            CutoffCriterionInfo info,
            ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // IDs start at 1; zero means not yet saved.
            if (cutoffId < 1)
                throw new ArgumentOutOfRangeException("cutoffId");
            if (info == null)
                throw new ArgumentNullException("info");
            if (session == null)
                throw new ArgumentNullException("session");

            // Updates are sent as PUT, so no body is parsed back into info.
            CutoffCriterion.SaveToServer(
                info, CutoffCriterion.GetUri(cutoffId), false, session);
        }

        /// <summary>
        /// Updates a cutoff criterion based on the specified cutoff 
        /// criterion name.
        /// </summary>
        /// <param name="cutoffName">Cutoff criterion name.</param>
        /// <param name="info">Information object for the cutoff criterion.</param>
        /// <param name="session">A valid connected ISession object.</param>
        public static void Update(string cutoffName,
            CutoffCriterionInfo info,
            ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Empty names are rejected because the name becomes a URL path component.
            if (String.IsNullOrEmpty(cutoffName))
                throw new ArgumentException(
                    Properties.Resources.EIC_INVALID_NAME, "cutoffName");
            if (info == null)
                throw new ArgumentNullException("info");
            if (session == null)
                throw new ArgumentNullException("session");

            CutoffCriterion.SaveToServer(
                info, CutoffCriterion.GetUri(cutoffName), false, session);
        }

        /// <summary>
        /// Deletes a Cutoff criterion based on the specified cutoff 
        /// criterion id.
        /// </summary>
        /// <param name="cutoffId">Cutoff criterion identifier.</param>
        /// <param name="session">A valid connected ISession object.</param>
        public static void Delete(int cutoffId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (cutoffId < 1)
                throw new ArgumentOutOfRangeException("cutoffId");
            if (session == null)
                throw new ArgumentNullException("session");

            CutoffCriterion.DeleteFromServer(
                CutoffCriterion.GetUri(cutoffId), session);
        }

        /// <summary>
        /// Deletes a Cutoff criterion based on the specified cutoff 
        /// criterion name.
        /// </summary>
        /// <param name="cutoffName">Cutoff criterion name.</param>
        /// <param name="session">A valid connected ISession object.</param>
        public static void Delete(string cutoffName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(cutoffName))
                throw new ArgumentException(
                    Properties.Resources.EIC_INVALID_NAME, "cutoffName");
            if (session == null)
                throw new ArgumentNullException("session");

            CutoffCriterion.DeleteFromServer(
                CutoffCriterion.GetUri(cutoffName), session);
        }

        /// <summary>
        /// Returns full CutoffCriterionInfo for specified cutoff criterion.
        /// </summary>
        /// <param name="cutoffId">Cutoff Id.</param>
        /// <param name="session">A valid connected ISession object.</param>
        /// <returns>The CutoffCriterionInfo item for the specified cutoff
        /// criterion.</returns>
        public static CutoffCriterionInfo GetInfo(int cutoffId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (cutoffId < 1)
                throw new System.ArgumentOutOfRangeException("cutoffId");
            if (session == null)
                throw new System.ArgumentNullException("session");

            CutoffCriterionInfo info = new CutoffCriterionInfo(cutoffId, session);
            info.Refresh(false);

            return info;
        }

        /// <summary>
        /// Returns full CutoffCriterionInfo for specified cutoff criterion.
        /// </summary>
        /// <param name="cutoffName">Cutoff criterion name.</param>
        /// <param name="session">A valid connected ISession object.</param> 
        /// <returns>The CutoffCriterionInfo item for the specified cutoff
        /// criterion.</returns>
        public static CutoffCriterionInfo GetInfo(string cutoffName,
            ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(cutoffName))
                throw new System.ArgumentException(
                    Properties.Resources.EIC_INVALID_NAME, "cutoffName");
            if (session == null)
                throw new System.ArgumentNullException("session");

            CutoffCriterionInfo info = new CutoffCriterionInfo(cutoffName, session);
            info.Refresh(false);

            return info;
        }

        /// <summary>
        /// Returns reader for complete cutoff criterion info.
        /// </summary>
        /// <param name="session">A valid connected ISession object.</param> 
        /// <returns>A CutoffCriterionInfoReader for all available
        /// cutoff criterion/</returns>
        public static CutoffCriterionInfoReader EnumAll(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl uri = CutoffCriterion.GetUri();
            // The "l" query set to 1 is sent with the enumeration request; the reader returned
            // owns the request it opens.
            uri.InsertQuery("l", "1");

            return new CutoffCriterionInfoReader(uri, session);
        }
        //-----------------------------------------------------------------/

        //----------------- Property methods ------------------------------/
        /// <summary>
        /// Gets the cutoff criteria extended properties.
        /// </summary>
        /// <param name="cutoffId">Cutoff Id.</param>
        /// <param name="session">A valid connected ISession object.</param>
        /// <returns>A Dictionary containing the specified cutoff criterion's 
        /// property names and values.</returns>
        public static Dictionary<string, string> GetProperties(
            int cutoffId, ISession session)
        {
            // These property methods skip method tracing, unlike the rest of the class.
            if (cutoffId < 1)
                throw new ArgumentOutOfRangeException("cutoffId");
            if (session == null)
                throw new ArgumentNullException("session");

            // A null name list asks for all extended properties of the criterion.
            return RepositoryObjectProperty.SendD0PropfindRequest(
                GetUri(cutoffId), null, session);
        }

        /// <summary>
        /// Gets the value of a given cutoff criterion's specified 
        /// extended properties.
        /// </summary>
        /// <param name="cutoffId">Cutoff Id.</param>
        /// <param name="propertyNames">The property names to retrieve
        /// the values of.</param>
        /// <param name="session">A valid connected ISession object.</param>
        /// <returns>A Dictionary containing the specified cutoff criterion 
        /// property names and values.</returns>
        public static Dictionary<string, string> GetProperties(
            int cutoffId,
            IList<string> propertyNames,
            ISession session)
        {
            if (cutoffId < 1)
                throw new ArgumentOutOfRangeException("cutoffId");
            if (propertyNames == null)
                throw new ArgumentNullException("propertyNames");
            // An empty list is refused; pass none to the other overload to get every property.
            if (propertyNames.Count == 0)
                throw new ArgumentException("The list of property " +
                    "names cannot be empty.", "propertyNames");
            if (session == null)
                throw new ArgumentNullException("session");

            return RepositoryObjectProperty.SendD0PropfindRequest(
                CutoffCriterion.GetUri(cutoffId), propertyNames, session);
        }

        /// <summary>
        /// Sets and removes (if the value of the property is null) the 
        /// extended properties of a given cutoff criterion.
        /// </summary>
        /// <param name="cutoffId">Cutoff Id.</param>
        /// <param name="toSet">The properties to set/modify. Can be null.
        /// </param>
        /// <param name="toRemove">The properties to remove. Can be null.
        /// </param>
        /// <param name="session">A valid connected ISession object.</param>
        public static void SetProperties(
            int cutoffId,
            IDictionary<string, string> toSet,
            IList<string> toRemove,
            ISession session)
        {
            if (cutoffId < 1)
                throw new ArgumentOutOfRangeException("cutoffId");
            if (session == null)
                throw new ArgumentNullException("session");
            // When there is nothing to set or remove, no request is sent.
            if ((toSet == null || toSet.Count == 0)
                && (toRemove == null || toRemove.Count == 0))
                return;

            RepositoryObjectProperty.SendProppatchRequest(
                CutoffCriterion.GetUri(cutoffId), toSet, toRemove, session);
        }

        /// <summary>
        /// Returs the cutoff criteria's extended properties. Returns all 
        /// extended properties, including custom properties.
        /// </summary>
        /// <param name="session">A valid connected ISession object.</param>
        /// <returns>A list of PropResponse objects containing the values
        /// of all property names.</returns>
        public static List<PropResponse> GetExtendedProperties(
            ISession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            // Queries the collection URI rather than one criterion, so the result describes
            // criteria as a whole.
            return RepositoryObjectProperty.SendPropfindRequest(
                GetUri(), null, session);
        }

        /// <summary>
        /// Returns the value of a cutoff criterion's specified extended 
        /// properties.
        /// </summary>
        /// <param name="propertyNames">The property names to retrieve the 
        /// values of.</param>
        /// <param name="session">A valid connected ISession object.</param>
        /// <returns>A list of PropResponse objects containing the values
        /// of the requested property names.</returns>
        public static List<PropResponse> GetExtendedProperties(
            IList<PropValue> propertyNames,
            ISession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (propertyNames == null)
                throw new ArgumentNullException("propertyNames");
            if (propertyNames.Count == 0)
                throw new ArgumentException("The list of property " +
                    "names cannot be empty.", "propertyNames");

            return RepositoryObjectProperty.SendPropfindRequest(
                GetUri(), propertyNames, session);
        }
        //-----------------------------------------------------------------/

        //----------------- Internal static methods -----------------------/
        internal static void GetFromServer(
            CutoffCriterionInfo info, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The request and response are disposed even if decoding the error throws.
            using (HttpRequest trans = SessionHelper.CreateRequest(session, uri))
            using (HttpResponse response = SessionHelper.SendRequest(session, trans))
            {
                if (response.StatusCode != HttpStatusCode.OK)
                    throw ProtocolUtil.DecodeError(response);

                XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());

                // If the body has no "coffcrit" element, info is left unchanged and no error is
                // raised.
                if (reader.ReadToFollowing("coffcrit", BaseRepository.LFNamespace))
                    info.FromXml(reader);
                reader.Close();
            }
        }

        internal static void SaveToServer(
            CutoffCriterionInfo info, HttpUrl uri, bool isCreate, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                // POST creates on the collection URI; PUT replaces at an ID or name URI.
                request.Method = (isCreate ? "POST" : "PUT");
                request.ContentType = "application/xml; charset=\"utf-8\"";

                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                info.ToXml(writer);
                // The writer must be closed so the XML is flushed to the request stream before the
                // request is sent.
                writer.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Both 201 and 200 are treated as success for create and update alike.
                    if (response.StatusCode != HttpStatusCode.Created
                        && response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);

                    // Only a create reads the body back, to pick up the server-assigned ID.
                    if (isCreate == true)
                    {
                        XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                        if (reader.ReadToFollowing("coffcrit", BaseRepository.LFNamespace))
                            info.FromXml(reader);
                    }
                }
            }
        }

        internal static void DeleteFromServer(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "DELETE";

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Only 200 counts as a successful delete.
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }
        //-----------------------------------------------------------------/

        //----------------- Internal static methods -----------------------/
        internal static HttpUrl GetUri()
        {
            return new HttpUrl("/+LF/coffcrit");
        }

        internal static HttpUrl GetUri(int cutoffId)
        {
            HttpUrl uri = new HttpUrl("/+LF/coffcrit");
            // Invariant culture keeps the ID as plain digits whatever the thread's culture.
            uri.InsertQuery("id", cutoffId.ToString("", System.Globalization.CultureInfo.InvariantCulture));

            return uri;
        }

        internal static HttpUrl GetUri(string cutoffName)
        {
            HttpUrl path = new HttpUrl("/+LF/coffcrit");
            // The name is added as a path segment, for example "/+LF/coffcrit/" followed by the
            // name.
            path.AddPathComponent(cutoffName);

            return path;
        }

        internal static string RetentionTypeToString(RetentionType type)
        {
            // These one-letter codes are the wire form of the type and must match
            // StringToRetentionType both ways.
            switch (type)
            {
                case RetentionType.Time:
                    return "T";
                case RetentionType.Event:
                    return "E";
                case RetentionType.TimeAndEvent:
                    return "N";
                case RetentionType.Superseded:
                    return "S";
				case RetentionType.LinkedDisposition:
					return "L";
                case RetentionType.Interval:
                    return "I";
                case RetentionType.IntervalAndEvent:
                    return "R";
            }
            // Unknown, or any value without a code, cannot be written and throws.
            throw new InvalidOperationException();
        }

        internal static RetentionType StringToRetentionType(string str)
        {
            switch (str)
            {
                case "T":
                    return RetentionType.Time;
                case "E":
                    return RetentionType.Event;
                case "N":
                    return RetentionType.TimeAndEvent;
                case "S":
                    return RetentionType.Superseded;
				case "L":
					return RetentionType.LinkedDisposition;
                case "I":
                    return RetentionType.Interval;
                case "R":
                    return RetentionType.IntervalAndEvent;
            }
            // Unrecognized codes, null included, map to Unknown rather than throwing.
            return RetentionType.Unknown;
        }

        //-----------------------------------------------------------------/
    } // end class CutoffCriterion
    //-------------------------------------------------------------------/
}
