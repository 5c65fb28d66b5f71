using System;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess.Records {
    /// <summary>
    /// Represents a cutoff criterion info reader.
    /// </summary>
    public sealed class CutoffCriterionInfoReader : ObnevioObjectReader<ICutoffCriterionInfo>, ICutoffCriterionInfoReader {
        /// <summary>
        /// Gets a value indicating whether this instance is closed.
        /// </summary>
        /// <value><c>true</c> if this instance is closed; otherwise, <c>false</c>.</value>
        public override bool IsClosed {
            get {
                // The reader counts as closed exactly when the session is null. Close clears the
                // session last, so every other field is released before the reader reports itself
                // closed.
                return (session == null);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CutoffCriterionInfoReader"/> class.
        /// </summary>
        /// <param name="uri">Describes the HTTP url.</param>
        /// <param name="session">Represents the session.</param>
        internal CutoffCriterionInfoReader(HttpUrl uri, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The session has to be stored before Reset runs, because Reset throws when IsClosed
            // is true.
            this.session = session;
            bool success = false;
            try {
                // create the request
                this.request = SessionHelper.CreateRequest(session, uri);
                this.Reset();
                success = true;
            } finally {
                // If CreateRequest or Reset throws, no instance reaches the caller, so whatever
                // was already opened is released here. Each field is checked because the failure
                // can happen before any of them is set.
                if (!success) {
                    if (this.reader != null) {
                        this.reader.Close();
                    }
                    if (this.response != null) {
                        this.response.Close();
                    }
                    if (this.request != null) {
                        this.request.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public override void Close() {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!(this.IsClosed)) {
                this.current = null;
                // The request is non-null while the session is set. Reader and response can be
                // null after a Reset that threw, so each of them is checked before closing.
                if (this.reader != null) {
                    this.reader.Close();
                    this.reader = null;
                }
                if (this.response != null) {
                    this.response.Close();
                    this.response = null;
                }
                this.request.Close();
                this.request = null;
                this.session = null;
            }
        }

        /// <summary>
        /// Reads this instance.
        /// </summary>
        /// <returns><c>true</c> if read; otherwise, false.</returns>
        public override bool Read() {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsClosed) {
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            }
            // look for the next element
            if (!(this.reader.ReadToFollowing("coffcrit", Namespace.LFCR))) {
                // there are no more elements
                return false;
            }

            // create the new object from the XML
            this.current = new CutoffCriterionInfo(this.session);
            ((CutoffCriterionInfo)this.current).FromXml(this.reader);

            // Each call moves forward to the next coffcrit element, so items are returned in
            // document order and a false result is final until Reset.
            return true;
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public override void Reset() {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsClosed) {
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            }
            // close any existing reader and response
            if (this.reader != null) {
                this.reader.Close();
                this.reader = null;
            }
            if (this.response != null) {
                this.response.Close();
                this.response = null;
            }
            // The same request object is sent again on each Reset, so enumeration restarts from
            // the first element of a fresh response.
            this.response = SessionHelper.SendRequest(this.session, this.request);
            // Any status other than 200, including other 2xx codes, is treated as a failure and
            // decoded into an exception.
            if ((int)this.response.StatusCode != 200) {
                this.response.Close();
                throw ProtocolUtil.DecodeError(response);
            }
            this.reader = XmlUtil.GetStdReader(this.response.GetResponseStream());

            // look for the collection that contains the records
            if (!(this.reader.ReadToFollowing("col", Namespace.LFCR))) {
                // The response has to contain a col element. Read then searches forward from this
                // position for each coffcrit entry.
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
            }

            // Clearing current means no item is exposed until the next successful Read.
            this.current = null;
        }

        private ISession session;
        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;
    }
}
