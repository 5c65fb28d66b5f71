/*
 * Streams event records from a repository collection request as IEventInfo objects. The
 * constructor builds an HTTP request for the session and calls Reset, which sends it, rejects any
 * status other than OK, and positions an XML reader on the collection's col element. Each Read
 * advances to the next eventtype element and fills a fresh EventInfo from it, leaving the reader
 * after that element's end. Close releases the reader, response and request, and the null session
 * then marks the reader closed, so further Read or Reset calls throw.
 */
namespace Obnevio.RepositoryAccess.Records
{
    using System;
    using System.IO;
    using System.Xml;

    using Obnevio.HttpClient;

    public sealed class EventInfoReader : ObnevioObjectReader<Records.IEventInfo> , IEventInfoReader
    {
        #region Public methods

        public override bool IsClosed
        {
            get
            {
                // A null session is the only closed marker; the constructor sets it before
                // anything can fail, and Close clears it last.
                return this.session == null;
            } 
        }

        #endregion

        #region Internal methods

        internal EventInfoReader(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.session = session;
            // Set to true only after Reset returns, so the finally block closes whatever
            // CreateRequest or a failed Reset left open.
            bool close = false;
            try
            {
                this.request = SessionHelper.CreateRequest(session, uri);
                this.Reset();
                close = true;
            }
            finally
            {
                if (!close)
                {
                    if (this.reader != null)
                    {
                        this.reader.Close();
                    }

                    if (this.response != default(HttpResponse))
                    {
                        this.response.Close();
                    }

                    if (this.request != default(HttpRequest))
                    {
                        this.request.Close();
                    }
                }
            }
        }

        #endregion

        #region Public methods

        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!this.IsClosed)
            {
                this.current = null;
                if (this.reader != null)
                {
                    this.reader.Close();
                }
                this.reader = null;
                if (this.response != default(HttpResponse))
                {
                    this.response.Close();
                }
                this.response = null;
                // Closed without a check because a constructed reader always holds a request while
                // it is open.
                this.request.Close();
                this.request = null;
                this.session = null;
            }
        }

        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsClosed)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }

            if (!this.reader.ReadToFollowing("eventtype", CrNamespace))
            {
                // Stream is finished
                return false;
            }

            // The object is filled only from the element's id, name and descrip, so its IsComplete
            // stays false until Refresh is called.
            this.current = new EventInfo(this.session);
            ((EventInfo)this.current).FromXml(this.reader);
            return true;
        }

        public override void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsClosed)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }

            if (this.reader != null)
            {
                this.reader.Close();
                this.reader = null;
            }
            if (this.response != default(HttpResponse))
            {
                this.response.Close();
                this.response = null;
            }
            
            // Resends the same request, so a later Reset restarts the stream from the first
            // record.
            this.response = SessionHelper.SendRequest(this.session, this.request);

            if (this.response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                this.response.Close();
                throw ProtocolUtil.DecodeError(this.response);
            }
            
            this.reader = XmlUtil.GetStdReader(this.response.GetResponseStream());
            // Records must sit inside a col element; a response without one is treated as
            // malformed.
            if (!this.reader.ReadToFollowing("col", CrNamespace))
            {
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }

            this.current = default(EventInfo);
        }
        #endregion

        #region Private varibles

        private const string CrNamespace = "http://obnevio.com/namespaces/cr/";

        private ISession session;
        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;

        #endregion
    }
}
