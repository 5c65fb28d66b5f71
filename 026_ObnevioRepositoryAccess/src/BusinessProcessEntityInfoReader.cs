namespace Obnevio.RepositoryAccess
{
    using System;
    using System.Xml;
    using Obnevio.HttpClient;
    using Obnevio.RepositoryAccess.Properties;

    /// <summary>
    /// Summary description for BusinessProcessEntityInfoReader.
    /// </summary>
    public sealed class BusinessProcessEntityInfoReader : ObnevioObjectReader<BusinessProcessEntityInfo>
    {
        private const string NamespaceCore = "http://repository.example/namespaces/cr/";

        private ISession session;
        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;

        internal BusinessProcessEntityInfoReader(HttpUrl uri, ISession session)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            this.session = session;
            // The ok flag lets the finally block release the request, response and reader only
            // when construction failed.
            bool ok = false;

            try
            {
                this.request = SessionHelper.CreateRequest(session, uri);
                // Reset sends the request at once, so the constructor blocks until the server
                // answers and the results list starts.
                this.Reset();
                ok = true;
            }
            finally
            {
                // We may need to clean up if something in the try went wrong
                if (!ok)
                {
                    if (this.reader != null)
                    {
                        this.reader.Close();
                    }
                    if (this.response != null)
                    {
                        this.response.Close();
                    }
                    if (this.request != null)
                    {
                        this.request.Close();
                    }
                }
            }
        } // BusinessProcessEntityInfoReader

        /// <summary>
        /// <b>True</b> if the reader has been closed.
        /// </summary>
        /// <value>The value is <b>true</b> if the reader is closed, otherwise <b>false</b>.</value>
        public override bool IsClosed
        {
            get
            {
                // A null session marks the reader as closed; Close sets it last.
                return (this.session == null);
            }
        } // IsClosed

        /// <summary>
        /// Closes the reader and releases all associated resources.
        /// </summary>
        public override void Close()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (!this.IsClosed)
            {
                this.current = null;
                if (this.reader != null)
                {
                    this.reader.Close();
                }
                this.reader = null;
                if (this.response != null)
                {
                    this.response.Close();
                }
                this.response = null;
                this.request.Close();
                this.request = null;
                this.session = null;
            }
        } // Close

        /// <summary>
        /// Advances the reader to the next <see cref="T:BusinessProcessEntityInfo"/>.
        /// </summary>
        /// <returns><b>True</b> if the reader found another object, otherwise <b>false</b>.</returns>
        public override bool Read()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.IsClosed)
            {
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            }

            // Each call moves to the next bpentity element; FromXml leaves the reader at its end
            // tag.
            if (!this.reader.ReadToFollowing("bpentity", NamespaceCore))
            {
                return false;
            }
            this.current = new BusinessProcessEntityInfo(this.session);
            this.current.FromXml(this.reader);
            return true;
        } // Read

        // Munch through any bits of XML we've read so far and reset to point at the beginning of the
        // results list.  If we wait for the first Read it might still be off the wire and if it takes
        // a while to generate we'll end up waiting.
        /// <summary>
        /// Resets the <see cref="BusinessProcessEntityInfoReader"/> to the beginning of the
        /// reading sequence.
        /// </summary>
        public override void Reset()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.IsClosed)
            {
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            }
            if (this.reader != null)
            {
                this.reader.Close();
                this.reader = null;
            }
            if (this.response != null)
            {
                this.response.Close();
                this.response = null;
            }
            // Each Reset sends the request again and reads the results from the start.
            this.response = SessionHelper.SendRequest(this.session, this.request);

            // Any status other than 200 is turned into an exception after the response is closed.
            if ((int)this.response.StatusCode != 200)
            {
                this.response.Close();
                throw ProtocolUtil.DecodeError(this.response);
            }
            this.reader = XmlUtil.GetStdReader(this.response.GetResponseStream());

            // The results must open with a col element, otherwise the response is treated as
            // malformed.
            if (!this.reader.ReadToFollowing("col", NamespaceCore))
            {
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
            }
            this.current = null;
        } // Reset
    }
}
