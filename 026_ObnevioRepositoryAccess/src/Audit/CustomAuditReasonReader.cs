using System;
using HttpClient = Obnevio.HttpClient;
using System.Xml;

namespace Obnevio.RepositoryAccess.Audit
{
    /// <summary>
    /// Enumerates custom audit reasons from a server.
    /// </summary>
    public sealed class CustomAuditReasonReader : ObnevioObjectReader<CustomAuditReason>
    {
        // owned
        private ISession session;
        private HttpClient.HttpRequest request;
        private HttpClient.HttpResponse response;
        private XmlReader reader;

        /// <inheritdoc/>
        public override bool IsClosed
        {
            // The session reference doubles as the open/closed flag; Close clears it last, so
            // every other field is valid while it is non-null.
            get { return session == null; }
        }

        /// <summary>
        /// Creates a new custom audit reason reader for the specified session.
        /// </summary>
        /// <param name="session">The session that contains required information for making authenticated API calls.</param>
        public CustomAuditReasonReader(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            this.session = session;

            // Cleanup runs only when the constructor fails, since the caller never receives an
            // object to close; on success ownership passes to Close.
            bool success = false;
            try
            {
                // Create request
                request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/customaudit"));

                // The first request is sent here, so a failing server surfaces as an exception
                // from the constructor rather than from the first Read.
                Reset();
                success = true;
            }
            finally
            {
                if (!success)
                {
                    // cleanup on failure
                    if (reader != null)
                        reader.Close();
                    if (response != null)
                        response.Close();
                    if (request != null)
                        request.Close();
                }
            }
        }

        /// <inheritdoc/>
        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!IsClosed)
            {
                // The current item is dropped first so nothing refers to a reader that is about to
                // be closed.
                this.current = null;

                // close reader
                if (reader != null)
                    reader.Close();
                reader = null;

                // close response
                if (response != null)
                    response.Close();
                response = null;

                // close request
                request.Close();
                request = null;

                // release session
                this.session = null;
            }
        }

        /// <inheritdoc/>
        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsClosed)
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);

            // read until we find an elem node or run out
            if (!reader.ReadToFollowing("customauditreason", "http://docvendor.example/namespaces/cr/"))
                return false;

            // read customauditreason element
            this.current = new CustomAuditReason(this.session);
            // FromXml consumes the element from the shared reader, leaving it positioned for the
            // next ReadToFollowing.
            this.current.FromXml(reader);

            return true;
        }

        /// <inheritdoc/>
        public override void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsClosed)
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);

            // close old reader
            if (reader != null)
            {
                // A second Reset re-sends the same request, so the previous reader and response
                // must be released before the new response replaces them.
                reader.Close();
                reader = null;
            }

            // close old response
            if (response != null)
            {
                response.Close();
                response = null;
            }

            // Send request
            response = SessionHelper.SendRequest(session, request);

            // Evaluate response
            if (response.StatusCode != HttpClient.HttpStatus.Ok)
            {
                // cleanup and throw error
                response.Close();
                // The error is decoded from the response after Close, and the response field keeps
                // that closed object while the reader stays null.
                throw ProtocolUtil.DecodeError(response);
            }

            // Reads begin inside the collection element; if it is missing the response is rejected
            // instead of returning zero reasons.
            reader = XmlUtil.GetStdReader(response.GetResponseStream());

            // read until we find a collection node
            if (!reader.ReadToFollowing("col", "http://docvendor.example/namespaces/cr/"))
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

            // Until Read succeeds after a reset there is no current item.
            this.current = null;
        }
    }
}
