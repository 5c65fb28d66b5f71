using System;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess.Records
{
    /// <summary>
    /// An class which wraps Location objects.
    /// </summary>
    /// <remarks>
    /// Obnevio Repository Access connects to the Obnevio Server and returns a LocationInfoReader instance if you use such APIs as <see cref="Location.GetLocations(Session,int)"/> , and <see cref="Location.GetLocations(Session)"/> method etc.
    /// </remarks>
    public sealed class LocationInfoReader : ObnevioObjectReader<ILocationInfo>,
        ILocationInfoReader
    {
        #region Private Fields

        /// <summary>
        /// A null session is the only signal that the reader is closed, so Close clears it last.
        /// </summary>
        private ISession session;
        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;

        #endregion

        #region Public Properties

        public override bool IsClosed
        {
            get { return (this.session == null); }
        }
        #endregion

        #region Constructors

        /// <summary> Internal constructor.</summary>
        /// <param name="uri">The resource to query.</param>
        /// <param name="session">The session object</param>
        internal LocationInfoReader(HttpUrl uri, ISession session)
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();
            this.session = session;
            // If CreateRequest or Reset throws, the finally block closes whichever resources were
            // already opened. Otherwise nothing else would release them.
            bool success = false;
            try
            {
                this.request = SessionHelper.CreateRequest(session, uri);
                this.Reset();
                // This flag is set only after both steps succeed, so an exception in either one
                // triggers the cleanup.
                success = true;
            }
            finally
            {
                if (success == false)
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    if (response != null)
                    {
                        response.Close();
                    }
                    if (request != null)
                    {
                        request.Close();
                    }
                }
            }
        }
        #endregion

        #region Reader implementation

        /// <summary>
        /// Closes this instance of LocationInfoReader. This method will dispose of allocated resources and disables this instance of LocationInfoReader.
        /// </summary>
        public override void Close()
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();
            // Calling Close a second time does nothing.
            if (false == IsClosed)
            {
                // The XML reader is closed before the response it reads from, and the response
                // before the request that produced it.
                current = null;
                if (this.reader != null)
                    this.reader.Close();
                this.reader = null;
                if (this.response != null)
                    this.response.Close();
                this.response = null;
                this.request.Close();
                this.request = null;
                this.session = null;
            }
        }
        /// <summary>
        /// Read a item from the server. There is no guarantee when resource will be freed and connections closed. VERY IMPORTANT: This method will return true until all of the data has been read. At this point it will return false and may close the connection to free resources.
        /// </summary>
        /// <returns>True if the read succeeded</returns>
        public override bool Read()
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();
            if (IsClosed == true)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }
            // This scans forward to the next location element at any depth. Running out of input
            // returns false but leaves the reader open until Close is called.
            if (reader.ReadToFollowing("location", "http://obnevio.com/namespaces/cr/") == false)
            {
                return false;
            }
            // Each call creates a new object, so items returned earlier are not overwritten. Each
            // one carries the reader's session so it can be saved or refreshed later.
            current = new LocationInfo(this.session);
            ((LocationInfo)current).FromXml(reader);
            return true;
        }
        /// <summary>
        /// Reset the reader such that reading will start over from the beginning by sending the request to the server again.
        /// </summary>
        public override void Reset()
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();
            if (IsClosed == true)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }
            // The previous reader and response are released before the request is sent again. That
            // lets Reset restart the listing without leaking the old stream.
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }
            if (response != null)
            {
                response.Close();
                response = null;
            }
            response = SessionHelper.SendRequest(session, request);

            // Any status other than OK is turned into an exception, after the response has been
            // closed.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                response.Close();
                throw ProtocolUtil.DecodeError(response);
            }
            reader = XmlUtil.GetStdReader(response.GetResponseStream());
            // A response without the col element is treated as malformed. After this check the
            // cursor sits inside the collection, ready for Read.
            if (reader.ReadToFollowing("col", "http://obnevio.com/namespaces/cr/") == false)
            {
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            // Nothing is current until the first successful Read.
            current = null;
        }
        #endregion
    }
}
