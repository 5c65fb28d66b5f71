using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Common;
using Obnevio.RepositoryAccess.Records.CompatibilityLayer;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess.Records
{
    /// <summary>
    /// Static class representing methods that can be performed on the server for
    /// <see cref="CalendarCycleInfo"/> objects.
    /// </summary>
    public static class CalendarCycle
    {
        #region API

        /// <summary>
        /// Saves a new calendar cycle to the server, and returns a <see cref="CalendarCycleInfo"/> object representing the stored cycle.
        /// </summary>
        /// <param name="info">The <see cref="CalendarCycleInfo"/> that describes the cycle to store.</param>
        /// <param name="session">The session to operate on.</param>
        /// <returns>the stored cycle where available id is set.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="info"/> or <paramref name="session"/> is a <see langword="null"/> reference.</exception>
        /// <exception cref="ArgumentException">the code of <paramref name="info"/> is not specified.</exception> 
        /// <exception cref="RepositoryException">other repository related errors.</exception>
        /// <exception cref="NoConnectionException"><paramref name="session"/> is not connected.</exception>
        /// <exception cref="NetworkException">A network error has occurred.</exception>
        public static CalendarCycleInfo Create(CalendarCycleInfo info, ISession session)
        {
            // Create copies info instead of saving it, so the caller's object keeps no session and
            // its id stays unset; only the returned copy carries the server-assigned id.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // The code is checked before the session so a missing code is reported even when
            // session is also null; the copy constructor below skips an empty code, which would
            // leave the copy with no way to build a URI.
            if (String.IsNullOrEmpty(info.Code))
            {
                throw new ArgumentException(Resources.EIC_NOT_IDENTIFIED, "info");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // The copy starts with its own change flags set by the property setters, so Save sees
            // it as new and modified and issues a POST.
            CalendarCycleInfo savedInfo = new CalendarCycleInfo(info);
            // The session is attached only after copying because the copy constructor chains to
            // the session-less base constructor.
            savedInfo.mySession = session;
            savedInfo.Save();
            return savedInfo;
        }

        /// <summary>
        /// Updates the calendar cycle with the specified id.
        /// </summary>
        /// <param name="cycleId">The id of the calendar cycle to update.</param>
        /// <param name="info">The CalendarCycleInfo that holds the properties to update.</param>
        /// <param name="session">The session to operate on.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="cycleId"/> is not a valid id.</exception>
        /// <exception cref="ArgumentNullException">info is a <see langword="null"/> reference.</exception> 
        /// <exception cref="RepositoryException">other repository related errors.</exception>
        /// <exception cref="NoConnectionException"><paramref name="session"/> is not connected.</exception>
        /// <exception cref="NetworkException">A network error has occurred.</exception>
        public static void Update(Int32 cycleId, CalendarCycleInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Ids start at 1; zero is the value an unsaved cycle holds, so it cannot address a
            // stored one.
            if (cycleId < 1)
            {
                throw new ArgumentOutOfRangeException("cycleId");
            }
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // Passing isNew as false makes SaveToServer send a PUT and skip reading the response
            // body, so info is not refreshed with server values.
            CalendarCycle.SaveToServer(info, CalendarCycle.GetUri(cycleId), false, session);
        }

        /// <summary>
        /// Updates the calendar cycle with the specified code.
        /// </summary>
        /// <param name="code">The code of the calendar cycle to update.</param>
        /// <param name="info">The CalendarCycleInfo that holds the properties to update.</param>
        /// <param name="session">The session to operate on.</param>
        /// <exception cref="ArgumentNullException">info is a <see langword="null"/> reference.</exception>
        /// <exception cref="ArgumentException">code is not valid.</exception> 
        /// <exception cref="RepositoryException">other repository related errors.</exception>
        /// <exception cref="NoConnectionException"><paramref name="session"/> is not connected.</exception>
        /// <exception cref="NetworkException">A network error has occurred.</exception>
        public static void Update(String code, CalendarCycleInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Codes are one to three characters, matching the rule enforced by the Code property
            // setter.
            if (String.IsNullOrEmpty(code) || code.Length > 3)
            {
                throw new ArgumentException(Resources.EIC_INVALID_NAME, "code");
            }
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // The code becomes a path segment of the URI, whereas the id overload sends it as an
            // "id" query parameter.
            CalendarCycle.SaveToServer(info, CalendarCycle.GetUri(code), false, session);
        }

        /// <summary>
        /// Deletes the calendar cycle with the specified id.
        /// </summary>
        /// <param name="cycleId">The id of the calendar cycle to delete.</param>
        /// <param name="session">The session to operate on.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="cycleId"/> is not a valid id.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is a <see langword="null"/> reference.</exception>
        /// <exception cref="RepositoryException">other repository related errors.</exception>
        /// <exception cref="NoConnectionException"><paramref name="session"/> is not connected.</exception>
        /// <exception cref="NetworkException">A network error has occurred.</exception>
        public static void Delete(Int32 cycleId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (cycleId < 1)
            {
                throw new ArgumentOutOfRangeException("cycleId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            CalendarCycle.DeleteFromServer(CalendarCycle.GetUri(cycleId), session);
        }

        /// <summary>
        /// Deletes the calendar cycle with the specified code.
        /// </summary>
        /// <param name="code">The code of the calendar cycle to delete.</param>
        /// <param name="session">The session to operate on.</param>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is a <see langword="null"/> reference.</exception>
        /// <exception cref="ArgumentException"><paramref name="code"/> is not valid.</exception>
        /// <exception cref="RepositoryException">other repository related errors.</exception>
        /// <exception cref="NoConnectionException"><paramref name="session"/> is not connected.</exception>
        /// <exception cref="NetworkException">A network error has occurred.</exception>
        public static void Delete(String code, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(code) || code.Length > 3)
            {
                throw new ArgumentException(Resources.EIC_INVALID_NAME, "code");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            CalendarCycle.DeleteFromServer(CalendarCycle.GetUri(code), session);
        }

        /// <summary>
        /// Gets a <see cref="CalendarCycleInfo"/> that represents a cycle with the specified id.
        /// </summary>
        /// <param name="cycleId">The id of the cycle</param>
        /// <param name="session">The session to operate on.</param>
        /// <returns>The retrieved CalendarCycleInfo</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="cycleId"/> is not a valid id.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is a <see langword="null"/> reference.</exception>
        /// <exception cref="RepositoryException">other repository related errors.</exception>
        /// <exception cref="NoConnectionException"><paramref name="session"/> is not connected.</exception>
        /// <exception cref="NetworkException">A network error has occurred.</exception>
        public static CalendarCycleInfo GetInfo(Int32 cycleId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (cycleId < 1)
            {
                throw new ArgumentOutOfRangeException("cycleId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // The instance holds only the id, so Refresh must fill every other field; keepChanges
            // is false because there are no local edits to preserve.
            CalendarCycleInfo info = new CalendarCycleInfo(cycleId, session);
            info.Refresh(false);
            return info;
        }

        /// <summary>
        /// Gets a <see cref="CalendarCycleInfo"/> that represents a calendar cycle with the specified code.
        /// </summary>
        /// <param name="code">The code of the cycle</param>
        /// <param name="session">The session to operate on.</param>
        /// <returns>The retrieved CalendarCycleInfo</returns>
        /// <exception cref="ArgumentException"><paramref name="code"/> is not a valid code.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is a <see langword="null"/> reference.</exception>
        /// <exception cref="RepositoryException">other repository related errors.</exception>
        /// <exception cref="NoConnectionException"><paramref name="session"/> is not connected.</exception>
        /// <exception cref="NetworkException">A network error has occurred.</exception>
        public static CalendarCycleInfo GetInfo(String code, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(code) || code.Length > 3)
            {
                // This overload uses a literal message where the other code checks use the
                // EIC_INVALID_NAME resource.
                throw new ArgumentException("Code is invalid.", "code");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // With id 0 and an unmodified code, IsNew is false and GetUri addresses the cycle by
            // its code path, so Refresh can proceed.
            CalendarCycleInfo info = new CalendarCycleInfo(code, session);
            info.Refresh(false);
            return info;
        }

        /// <summary>
        /// Enumerates all of the calendar cycles in the current repository.  There is no guarantee
        /// either that all of the calendar cycles will be returned, or how many will be returned
        /// at once.  To ensure that all calendar cycles in the repository are looked at, you
        /// must call <see cref="CalendarCycleInfoReader"/>.<see cref="CalendarCycleInfoReader.GetNextInfo()"/> until it returns <see langword="null"/>.
        /// </summary>
        /// <param name="session">The session to operate EnumAll on.</param>
        /// <returns>Thr calender cycle reader object</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is a <see langword="null"/> reference.</exception>
        /// <exception cref="RepositoryException">other repository related errors.</exception>
        /// <exception cref="NoConnectionException"><paramref name="session"/> is not connected.</exception>
        /// <exception cref="NetworkException">A network error has occurred.</exception>
        public static CalendarCycleInfoReader EnumAll(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // The "l" query parameter set to "1" is part of the listing request handed to the
            // reader, which fetches results in batches.
            HttpUrl uri = CalendarCycle.GetUri();
            uri.InsertQuery("l", "1");
            return new CalendarCycleInfoReader(uri, session);
        }

        /// <summary>
        /// Gets the values of all properties for the specified calendar cycle.
        /// </summary>
        /// <param name="cycleId">The id of the cycle</param>
        /// <param name="session">The session to operate on.</param>
        /// <returns><see cref="Dictionary{TKey, TValue}"/> of text property names and values.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="cycleId"/> is not a valid id.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is a <see langword="null"/> reference.</exception>
        /// <exception cref="RepositoryException">other repository related errors.</exception>
        /// <exception cref="NoConnectionException"><paramref name="session"/> is not connected.</exception>
        /// <exception cref="NetworkException">A network error has occurred.</exception>
        public static Dictionary<String, String> GetProperties(Int32 cycleId, ISession session)
        {
            // These property methods do not call the method tracer, unlike the create, update,
            // delete and get methods above.
            if (cycleId < 1)
            {
                throw new ArgumentOutOfRangeException("cycleId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // A null name list asks for all properties of the cycle.
            return RepositoryObjectProperty.SendD0PropfindRequest(CalendarCycle.GetUri(cycleId), null, session);
        }

        /// <summary>
        /// Gets the values of the properties specified by <paramref name="propertyNames"/> for the specified calendar cycle.
        /// </summary>
        /// <param name="cycleId">The id of the cycle</param>
        /// <param name="session">The session to operate on.</param>
        /// <param name="propertyNames">A <see cref="IList{T}"/> of property names.</param>
        /// <returns><see cref="Dictionary{TKey, TValue}"/> of text property names and values.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="cycleId"/> is not a valid id.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="propertyNames"/> or <paramref name="session"/> is a <see langword="null"/> reference.</exception>
        /// <exception cref="ArgumentException"><paramref name="propertyNames"/> is empty.</exception>
        /// <exception cref="RepositoryException">other repository related errors.</exception>
        /// <exception cref="NoConnectionException"><paramref name="session"/> is not connected.</exception>
        /// <exception cref="NetworkException">A network error has occurred.</exception>
        public static Dictionary<String, String> GetProperties(Int32 cycleId, IList<String> propertyNames, ISession session)
        {
            if (cycleId < 1)
            {
                throw new ArgumentOutOfRangeException("cycleId");
            }
            if (propertyNames == null)
            {
                throw new ArgumentNullException("propertyNames");
            }
            // An empty list is rejected here because null already means "all properties"; an empty
            // list would otherwise be ambiguous.
            if (propertyNames.Count == 0)
            {
                throw new ArgumentException("The list of property names cannot be empty.", "propertyNames");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            return RepositoryObjectProperty.SendD0PropfindRequest(CalendarCycle.GetUri(cycleId), propertyNames, session);
        }

        /// <summary>
        /// Sets the values of the registered properties described by toSet for the specified calendar cycle.
        /// </summary>
        /// <param name="cycleId">The id of the cycle</param>
        /// <param name="toSet">A <see cref="IDictionary{TKey, TValue}"/> of property names and values to set.</param>
        /// <param name="toRemove">A <see cref="IList{T}"/> of property names to remove.</param>
        /// <param name="session">The session to operate on.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="cycleId"/> is not a valid id.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is a <see langword="null"/> reference.</exception>
        /// <exception cref="RepositoryException">other repository related errors.</exception>
        /// <exception cref="NoConnectionException"><paramref name="session"/> is not connected.</exception>
        /// <exception cref="NetworkException">A network error has occurred.</exception>
        public static void SetProperties(Int32 cycleId, IDictionary<String, String> toSet, IList<String> toRemove, ISession session)
        {
            if (cycleId < 1)
            {
                throw new ArgumentOutOfRangeException("cycleId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // When both collections are null or empty no request is sent, so a no-op call costs no
            // round trip and cannot fail on the server side.
            if ((toSet == null || toSet.Count == 0) && (toRemove == null || toRemove.Count == 0))
            {
                // No changes to properties.
                return;
            }

            RepositoryObjectProperty.SendProppatchRequest(CalendarCycle.GetUri(cycleId), toSet, toRemove, session);
        }

        /// <summary>
        /// Gets the values of all known cycle properties for the current repository.
        /// </summary>
        /// <param name="session">The session to operate on.</param>
        /// <returns><see cref="List{T}"/> of <see cref="PropResponse"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is a <see langword="null"/> reference.</exception>
        /// <exception cref="RepositoryException">other repository related errors.</exception>
        /// <exception cref="NoConnectionException"><paramref name="session"/> is not connected.</exception>
        /// <exception cref="NetworkException">A network error has occurred.</exception>
        public static List<PropResponse> GetExtendedProperties(ISession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // These target the collection URI without an id or code, so they describe cycle
            // properties for the whole repository, not one cycle.
            return RepositoryObjectProperty.SendPropfindRequest(CalendarCycle.GetUri(), null, session);
        }

        /// <summary>
        /// Gets the values of a set list of cycle properties for the current <see cref="ILFRepository"/>.
        /// </summary>
        /// <param name="session">The session to operate on.</param>
        /// <param name="propertyNames">A <see cref="IList{T}"/> of <see cref="PropValue"/> objects.</param>
        /// <returns><see cref="List{T}"/> of <see cref="PropResponse"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="propertyNames"/> is empty.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="propertyNames"/> or <paramref name="session"/> is a <see langword="null"/> reference.</exception>
        /// <exception cref="RepositoryException">other repository related errors.</exception>
        /// <exception cref="NoConnectionException"><paramref name="session"/> is not connected.</exception>
        /// <exception cref="NetworkException">A network error has occurred.</exception>
        public static List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session)
        {
            // The session is checked before the list here, the reverse of the order used in
            // GetProperties.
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

            return RepositoryObjectProperty.SendPropfindRequest(CalendarCycle.GetUri(), propertyNames, session);
        }

        #endregion

        #region Internal Methods

        // Used by API and CalendarCycleInfo.
        internal static void DeleteFromServer(HttpUrl uri, ISession session)
        {
            // Only HTTP 200 counts as success; any other status, including other 2xx codes, is
            // turned into an exception by DecodeError.
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "DELETE";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the cycle as XML; isNew picks POST to create or PUT to replace, and only a create
        /// reads back the stored cycle.
        /// </summary>
        internal static void SaveToServer(CalendarCycleInfo info, HttpUrl uri, bool isNew, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = isNew ? "POST" : "PUT";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // The writer must be closed before the request is sent so the full XML body is
                // flushed to the request stream.
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                info.ToXml(writer);
                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    if (isNew)
                    {
                        using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                        {
                            // A create response without a calcycle element is tolerated, and info
                            // then keeps no server-assigned id; GetFromServer treats the same case
                            // as an error.
                            if (reader.ReadToFollowing("calcycle", XmlUtil.NS_LF))
                            {
                                info.FromXml(reader);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills info from a GET response; a missing calcycle element raises MalformedDataException
        /// rather than returning an unfilled object.
        /// </summary>
        internal static void GetFromServer(CalendarCycleInfo info, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        if (!reader.ReadToFollowing("calcycle", XmlUtil.NS_LF))
                        {
                            throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                        }
                        info.FromXml(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a review interval unit to its one-letter wire code; an unlisted enum value throws
        /// instead of sending an unknown code.
        /// </summary>
        internal static String ToString(ReviewIntervalUnit action)
        {
            String actionForString = null;
            switch (action)
            {
                #region Convert each individual action to a string

                case ReviewIntervalUnit.NotApplicable:
                    actionForString = "N";
                    break;
                case ReviewIntervalUnit.Day:
                    actionForString = "D";
                    break;
                case ReviewIntervalUnit.Month:
                    actionForString = "M";
                    break;
                default:
                    throw new NotSupportedException();

                #endregion
            }
            return actionForString;
        }

        /// <summary>
        /// The reverse mapping is lenient: null or any unknown letter yields NotApplicable, so "N",
        /// "x" and null all give the same result.
        /// </summary>
        internal static ReviewIntervalUnit ToReviewIntervalUnit(String action)
        {
            if (action == "N")
            {
                return ReviewIntervalUnit.NotApplicable;
            }
            else if (action == "D")
            {
                return ReviewIntervalUnit.Day;
            }
            else if (action == "M")
            {
                return ReviewIntervalUnit.Month;
            }
            return ReviewIntervalUnit.NotApplicable;
        }

        #endregion

        #region Private Methods

        internal static HttpUrl GetUri(Int32 cycleId)
        {
            HttpUrl uri = GetUri();
            // An id of 7 gives the base path with an "id" query parameter of 7.
            uri.InsertQuery("id", cycleId);
            return uri;
        }

        internal static HttpUrl GetUri(String code)
        {
            HttpUrl uri = GetUri();
            // Code "ABC" gives the base path with a further path segment "ABC".
            uri.AddPathComponent(code);
            return uri;
        }

        internal static HttpUrl GetUri()
        {
            // Each call returns a new HttpUrl, so callers may add queries or path parts without
            // affecting other URIs.
            return new HttpUrl("/+LF/calcycle");
        }

        #endregion
    }
}
