using System;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess.Upload
{
    /// <summary>
    /// Enumerates existing upload files on the server.
    /// </summary>
    public sealed class UploadFileInfoReader : ObnevioObjectReader<RepositoryAccess.Upload.UploadFileInfo>
    {
        /// <summary>
        /// The Session the reader uses to query the server.
        /// </summary>
        ISession session;

        /// <summary>
        /// The web request made by this reader.
        /// </summary>
        private HttpRequest request;

        /// <summary>
        /// The web response made by the server.
        /// </summary>
        private HttpResponse response;

        /// <summary>
        /// The XML reader for the response.
        /// </summary>
        XmlReader reader;

        /// <summary>
        /// Gets whether the reader has been closed.
        /// </summary>
        public override bool IsClosed
        { get { return session == null; } }

        /// <summary>
        /// Creates the reader.
        /// </summary>
        /// <param name="uri">The URI corresponding to the object to read, as a parent.</param>
        /// <param name="session">The session to use.</param>
        internal UploadFileInfoReader(HttpUrl uri, ISession session)
        {
            // The session doubles as the open flag: IsClosed is true exactly when it is null.
            MethodTracer.GetMethodTracer().TraceMethod();
            this.session = session;

            // On any failure in this constructor, whatever was opened is closed here, so the
            // caller never gets a half-built reader to clean up.
            bool success = false;
            try
            {
                this.request = SessionHelper.CreateRequest(session, uri);
                // Reset sends the first request, so the constructor already positions the reader
                // inside the collection.
                this.Reset();
                success = true;
            }
            finally
            {
                if (!success)
                {
                    if (reader != null) reader.Close();
                    if (response != null) response.Close();
                    if (request != null) request.Close();
                }
            }
        }

        /// <summary>
        /// Closes the reader.
        /// </summary>
        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsClosed)
            {
                // Clears current so a closed reader never exposes the last item read.
                current = null;
                if (reader != null)
                    reader.Close();
                reader = null;
                if (response != null)
                    response.Close();
                response = null;
                request.Close();
                request = null;
                // Clearing the session last marks the reader closed for IsClosed, Read and Reset.
                session = null;
            }
        }

        /// <summary>
        /// Gets the next object.
        /// </summary>
        /// <returns>True if there are more objects.</returns>
        /// <exception cref="InvalidOperationException">Operation not running.</exception>
        /// <exception cref="InvalidResponseSyntaxException">The server returned invalid data.</exception>
        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed)
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);

            // Each call moves to the next uploadfile element; false at the end of the stream means
            // there are no more items, not an error.
            if (!reader.ReadToFollowing("uploadfile", "http://obnevio.com/namespaces/cr/"))
                return false;

            // Each item is a fresh object built on this reader's session, so earlier results stay
            // unchanged.
            current = new UploadFileInfo(session);
            current.FromXml(reader);
            return true;
        }

        /// <summary>
        /// Resets the reader.
        /// </summary>
        /// <exception cref="InvalidOperationException">Operation not running.</exception>
        /// <exception cref="InvalidResponseSyntaxException">Server returned invalid data.</exception>
        public override void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed)
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);

            // The old reader and response are closed before resending, so repeated Resets don't
            // leak connections.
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
            // The same request object is sent again to restart the listing.
            response = SessionHelper.SendRequest(session, request);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                response.Close();
                throw ProtocolUtil.DecodeError(response);
            }

            reader = XmlUtil.GetStdReader(response.GetResponseStream());
            // The reader must reach the col element first, or later Read calls would have nothing
            // to search in.
            if (!reader.ReadToFollowing("col", "http://obnevio.com/namespaces/cr/"))
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

            // No item is current until the first Read.
            this.current = null;
        }
    }
}
