namespace Obnevio.RepositoryAccess
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net;
    using System.Xml;

    using Obnevio.HttpClient;
    using MileVia;
    using MileVia.Net;
    using MileVia.Security;
    using MileVia.Security.Principal;
    using MileVia.Xml;

    /// <summary>
    /// A read-forward cursor for reading user area information from a Repository.
    /// </summary>
    public sealed class UserAreaInfoReader : ObnevioObjectReader<UserAreaInfo>, IUserAreaInfoReader
    {
        // state
        private ISession session;

        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;

        /// <summary>
        /// Gets a value indicating whether this cursor is closed.
        /// </summary>
        public override bool IsClosed
        {
            get
            {
                // Closed state is tracked only by session being null. Close clears it, and then
                // Read and Reset throw.
                return this.session == null;
            }
        }

        internal UserAreaInfoReader(ISession session)
            : this(null!, false, session) { }

        internal UserAreaInfoReader(LFSecurityIdentifier sid, bool listAll, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            this.session = session;
            bool okay = false;
            // If sending the first request or parsing the response fails, everything opened so far
            // is closed before the exception propagates.
            try
            {
                HttpUrl uri = new HttpUrl("/+LF/uarea");
                // listall takes precedence over sid. With neither, the server's default listing is
                // requested.
                if (listAll)
                {
                    uri.InsertQuery("listall", "1");
                }
                else if (sid != null!)
                {
                    uri.InsertQuery("sid", sid.Value);
                }

                this.request = SessionHelper.CreateRequest(session, uri);

                // Reset issues the first request, so construction already performs network I/O.
                this.Reset();
                okay = true;
            }
            finally
            {
                if (!okay)
                {
                    this.reader?.Close();
                    this.response?.Close();
                    this.request?.Close();
                }
            }
        }

        /// <summary>Closes this cursor.</summary>
        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!this.IsClosed)
            {
                this.current = null!;
                this.reader?.Close();
                this.reader = null!;
                this.response?.Close();
                this.response = null!;
                this.request.Close();
                this.request = null!;
                this.session = null!;
            }
        }

        /// <summary>Gets the next item in this cursor.</summary>
        /// <returns>
        /// <see langword="true"/> if the next item is found; <see langword="false"/> if no item is found, which means 
        /// the end of the cursor has been reached or pulling data from the cursor has stalled.
        /// </returns>
        /// <exception cref="InvalidOperationException">The search is not running.</exception>
        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsClosed)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }

            // Each userarea element after the current position yields one item. False means no
            // further element was found.
            if (!this.reader.ReadToFollowing("userarea", Ns.Url))
            {
                return false;
            }

            this.current = new UserAreaInfo(this.session);
            // The reader is still on the userarea element, so FromXml reads its attributes.
            this.current.FromXml(this.reader, false);

            return true;
        }

        /// <summary>
        /// Repositions the cursor before the first item.
        /// </summary>
        /// <exception cref="InvalidOperationException">The search is not running.</exception>
        public override void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsClosed)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }

            this.reader?.Close();
            this.reader = null!;

            this.response?.Close();
            this.response = null!;

            // The same request object is sent again on every Reset, so the listing is fetched from
            // the server once more.
            this.response = SessionHelper.SendRequest(this.session, this.request);

            if (this.response.StatusCode != HttpStatusCode.OK)
            {
                // The response is closed before DecodeError reads it, and it stays assigned to the
                // field.
                this.response.Close();
                throw ProtocolUtil.DecodeError(this.response);
            }

            this.reader = XmlUtil.GetStdReader(this.response.GetResponseStream());

            // The response must contain a col element. Items are read only after it.
            if (!this.reader.ReadToFollowing("col", Ns.Url))
            {
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }

            this.current = null!;
        }

        IEnumerator<UserAreaInfo> IEnumerable<UserAreaInfo>.GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="UserAreaInfoReader"/>.
        /// </summary>
        /// <returns>
        /// An enumerator that iterates through the <see cref="UserAreaInfoReader"/>.
        /// </returns>
        public override IEnumerator<UserAreaInfo> GetEnumerator()
        {
            return new Enumerator(this);
        }
    }
}
