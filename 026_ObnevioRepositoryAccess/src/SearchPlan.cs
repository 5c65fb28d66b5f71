using System;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Provides a collection of shared methods that perform operations on <see cref="SearchPlanInfo">SearchPlanInfos</see>.
    /// </summary>
    public static class SearchPlan
    {
        /// <summary>
        /// Creates a server-side <see cref="SearchPlanInfo" /> object representing an object in the repository.
        /// </summary>
        /// <param name="info">Contaning information on the server side object to create.</param>
        /// <param name="session"><see cref="ISession" /> object that is used to create server side.</param>
        /// <returns>A new <see cref="SearchPlanInfo" />.</returns>
        public static SearchPlanInfo Create(SearchPlanInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            else if (info.Session != null)
            {
                // Only an object without a session can be created, since the copy made below is
                // the one that gets bound to the session.
                throw new InvalidOperationException("Object must not have a session assigned.");
            }
            else if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // A copy is saved so that the caller's object stays unbound. Create returns the copy,
            // filled from the server response.
            SearchPlanInfo newTag = new SearchPlanInfo(info);
            newTag.mySession = session;

            SaveToServer(newTag, GetUri(), true, session);

            return newTag;
        }

        /// <summary>
        /// Updates server-side information for a specific <see cref="SearchPlanInfo" />.
        /// </summary>
        /// <param name="searchPlanId">ID of the server-side <see cref="SearchPlanInfo" /> to update.</param>
        /// <param name="info"><see cref="SearchPlanInfo" /> object representing an object in the repository.</param>
        /// <param name="session"><see cref="ISession" /> object that is used to identify to the server.</param>
        public static void Update(int searchPlanId, SearchPlanInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Ids below 1 are refused before any request is made.
            if (searchPlanId < 1)
            {
                throw new ArgumentOutOfRangeException("searchPlanId");
            }
            else if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            else if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            SaveToServer(info, GetUri(searchPlanId), false, session);
        }

        /// <summary>
        /// Deletes metadata for a specific <see cref="SearchPlanInfo" />.
        /// </summary>
        /// <param name="searchPlanId">ID of the server-side <see cref="SearchPlanInfo" /> to delete.</param>
        /// <param name="session"><see cref="ISession" /> object that is used to identify to the server.</param>
        public static void Delete(int searchPlanId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (searchPlanId < 1)
            {
                throw new ArgumentOutOfRangeException("searchPlanId");
            }
            else if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            DeleteFromServer(GetUri(searchPlanId), session);
        }

        /// <summary>
        /// Deletes metadata for a specific <see cref="SearchPlanInfo" />.
        /// </summary>
        /// <param name="searchPlanName">The name of the search plan to delete.</param>
        /// <param name="session"><see cref="ISession" /> object that is used to identify to the server.</param>
        public static void Delete(string searchPlanName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(searchPlanName))
            {
                throw new ArgumentException("Tag name cannot be null or empty.", "searchPlanName");
            }
            else if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            DeleteFromServer(GetUri(searchPlanName), session);
        }

        /// <summary>
        /// Retrieves server information on a <see cref="SearchPlanInfo" />.
        /// </summary>
        /// <param name="searchPlanId">ID of the server-side <see cref="SearchPlanInfo" /> to retrieve information on.</param>
        /// <param name="session"><see cref="ISession" /> object that is used to identify to the server.</param>
        /// <returns>Retrived <see cref="SearchPlanInfo" /> object.</returns>
        public static SearchPlanInfo GetInfo(int searchPlanId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (searchPlanId < 1)
            {
                throw new ArgumentOutOfRangeException("searchPlanId");
            }
            else if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            SearchPlanInfo spInfo = new SearchPlanInfo(session);
            GetFromServer(spInfo, GetUri(searchPlanId), session);

            return spInfo;
        }

        /// <summary>
        /// Retrieves server information on a <see cref="SearchPlanInfo" />.
        /// </summary>
        /// <param name="searchPlanName">Name of the server-side <see cref="SearchPlanInfo" /> to retrieve information on.</param>
        /// <param name="session"><see cref="ISession" /> object that is used to identify to the server.</param>
        /// <returns>Retrieved <see cref="SearchPlanInfo" /> object.</returns>
        public static SearchPlanInfo GetInfo(string searchPlanName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(searchPlanName))
            {
                throw new ArgumentException("Tag name cannot be null or empty.", "searchPlanName");
            }
            else if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            SearchPlanInfo spInfo = new SearchPlanInfo(session);
            GetFromServer(spInfo, GetUri(searchPlanName), session);

            return spInfo;
        }

        /// <summary>
        /// Prepares to enumerate all of the search plans on the connected database.
        /// </summary>
        /// <param name="session"><see cref="ISession" /> object that is used to identify to the server.</param>
        /// <returns><see cref="SearchPlanInfoReader" /> object that is used to retrieve list of <see cref="SearchPlanInfo" />.</returns>
        public static SearchPlanInfoReader EnumAll(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // Uses the same base path as GetUri(), without an id or name.
            return new SearchPlanInfoReader(new HttpUrl("/+LF/search/searchplan"), session);
        }

        internal static void GetFromServer(SearchPlanInfo info, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // check status
                    if (response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    // retrieve info
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    // Any XML before the search-plan element is skipped.
                    if (!reader.ReadToFollowing("search-plan", XmlUtil.CR_NS))
                    {
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                    }
                    info.FromXml(reader);
                    reader.Close();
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
                    // check status
                    if (response.StatusCode != 200 && response.StatusCode != 204)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        internal static void SaveToServer(SearchPlanInfo info, HttpUrl uri, bool create, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                // POST creates a plan and PUT updates one. The create flag also makes ToXml write
                // every writable field.
                request.Method = (create ? "POST" : "PUT");

                request.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream(ContentStreamOptions.None));
                info.ToXml(writer, create);
                // The writer must be closed to flush the body before the request is sent.
                writer.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // check status
                    if (response.StatusCode != 201 && response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    // retrieve new information
                    if (response.ContentLength > 0)
                    {
                        XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                        info.FromXml(reader);
                        reader.Close();
                    }
                }
            }
        }

        internal static HttpUrl GetUri()
        {
            return new HttpUrl("/+LF/search/searchplan");
        }

        internal static HttpUrl GetUri(int id)
        {
            HttpUrl uri = GetUri();
            // An id is passed as a query parameter, while a name becomes a path component.
            uri.InsertQuery("id", id);
            return uri;
        }

        internal static HttpUrl GetUri(string name)
        {
            HttpUrl uri = GetUri();
            uri.AddPathComponent(name);
            return uri;
        }
    }
}
