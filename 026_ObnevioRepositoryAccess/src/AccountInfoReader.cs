/*
 * Streams account info records out of one HTTP response. The constructor builds a request from the
 * session and URL and calls Reset, which sends it, requires status 200 and positions an XmlReader
 * just past the opening col element. Each Read then jumps to the next trustee element in the NS_CR
 * namespace and stores the AccountInfo built from it in current. Reset can be called again to
 * resend the same request from the start. A null session marks the reader closed, and Close
 * releases the reader, response and request before clearing it.
 */
namespace Obnevio.RepositoryAccess
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml;
    using Obnevio.HttpClient;
    using Obnevio.RepositoryAccess.Properties;

    public sealed class AccountInfoReader : ObnevioObjectReader<IAccountInfo>, IAccountInfoReader
    {
        //
        // Fields
        //

        private ISession session;
        /// <summary>
        /// The request is built once and reused by every Reset; only the response and reader are
        /// replaced.
        /// </summary>
        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;

        /// <summary>
        /// A value indicating whether this reader is closed.
        /// </summary>
        /// <remarks>
        /// The default value is false.
        /// </remarks>
        /// <seealso cref="Close" />
        public override bool IsClosed
        {
            get { return this.session == null; }
        }

        //
        // Constructors/destructors
        //
        internal AccountInfoReader(HttpUrl url, ISession session)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // Must be set before Reset runs, because Reset treats a null session as a closed
            // reader and throws.
            this.session = session;

            bool success = false;
            try
            {
                this.request = SessionHelper.CreateRequest(session, url);
                this.Reset();
                success = true;
            }
            finally
            {
                // If CreateRequest or Reset threw, close whatever was opened so far; the exception
                // still reaches the caller.
                if (!success)
                {
                    if (this.reader != null)
                        this.reader.Close();
                    if (this.response != null)
                        this.response.Close();
                    if (this.request != null)
                        this.request.Close();
                }
            }
        }

        //
        // Methods
        //

        public override void Close()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.IsClosed)
                return;

            this.current = null;
            this.reader.Close();
            this.reader = null;
            this.response.Close();
            this.response = null;
            this.request.Close();
            this.request = null;
            this.session = null;
        }

        public override bool Read()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.IsClosed)
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            // ReadToFollowing skips any nodes in between, so each call consumes one trustee
            // element; when none is left it returns false and current keeps the last record.
            if (!this.reader.ReadToFollowing("trustee", XmlUtil.NS_CR))
                return false;

            AccountInfo info = null;
            AccountInfo.FromXml(reader, ref info, session);
            this.current = info;
            return true;
        }

        public override void Reset()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.IsClosed)
            {
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            }

            // Releasing the earlier reader and response lets a repeated Reset send the request
            // again from the start.
            if (this.reader != null)
                this.reader.Close();
            if (this.response != null)
                this.response.Close();

            this.response = SessionHelper.SendRequest(this.session, this.request, "C:\\agent01\\_work\\235\\s\\src\\Obnevio.RepositoryAccess\\AccountInfoReader.cs", "Reset");
            if (this.response.StatusCode != 200)
            {
                this.response.Close();
                throw ProtocolUtil.DecodeError(this.response);
            }

            this.reader = XmlUtil.GetStdReader(this.response.GetResponseStream());
            // A 200 response without a col element counts as malformed; the new reader stays open
            // until Close.
            if (!this.reader.ReadToFollowing("col", XmlUtil.NS_CR))
            {
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
            }

            this.current = null;
        }
    }
}
