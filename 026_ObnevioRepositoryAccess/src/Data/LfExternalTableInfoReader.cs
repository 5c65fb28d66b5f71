/*
 * Streams external table records from one HTTP request. The constructor sends the request, Reset
 * resends it and positions an XML reader at the external-dbs list, and each Read advances to the
 * next external-db element and builds a new LfExternalTableInfo from it. The request, response and
 * reader stay open between reads until Close releases them, and a null session marks the reader as
 * closed.
 */
using Obnevio.HttpClient;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Obnevio.RepositoryAccess.Data
{
    public class LfExternalTableInfoReader : ObnevioObjectReader<ILfExternalTableInfo>, ILfExternalTableInfoReader, IObnevioObjectReader<ILfExternalTableInfo>, IEnumerable<ILfExternalTableInfo>, IEnumerable, IDisposable
    {
        private ISession session;
        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;

        public override bool IsClosed
        {
            get
            {
                return (this.session == null);
            }
        }

        internal LfExternalTableInfoReader(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.session = session;
            // If CreateRequest or Reset throws, the finally block closes whatever was already
            // opened before the exception propagates.
            bool opened = false;
            try
            {
                this.request = SessionHelper.CreateRequest(session, uri);
                this.Reset();
                opened = true;
            }
            finally
            {
                if (!opened)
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
        }

        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // A second call does nothing, because the session is already null.
            if (!this.IsClosed)
            {
                this.current = default(ILfExternalTableInfo);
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
        }

        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsClosed)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }
            // Returns false once no further external-db element remains in the stream.
            if (!this.reader.ReadToFollowing("external-db", "http://repository.example/namespaces/cr/"))
            {
                return false;
            }
            // Each record is a new object bound to this reader's session and filled from the
            // element's attributes.
            this.current = new LfExternalTableInfo();
            ((LfExternalTableInfo)this.current).mySession = this.session;
            ((LfExternalTableInfo)this.current).FromXml(this.reader);
            return true;
        }

        /// <summary>
        /// Restarting resends the same request rather than rewinding, so the records come from a
        /// fresh server response.
        /// </summary>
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
            if (this.response != null)
            {
                this.response.Close();
                this.response = null;
            }
            this.response = SessionHelper.SendRequest(this.session, this.request);
            // Any status other than 200 closes the response and throws the error decoded from it.
            if ((int)this.response.StatusCode != 200)
            {
                this.response.Close();
                throw ProtocolUtil.DecodeError(this.response);
            }
            this.reader = XmlUtil.GetStdReader(this.response.GetResponseStream());
            // The response must contain an external-dbs element; the reader stops on it, so Read
            // searches the records that follow.
            if (!this.reader.ReadToFollowing("external-dbs", "http://repository.example/namespaces/cr/"))
            {
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            // current is cleared so that nothing is reported before the first Read.
            this.current = default(ILfExternalTableInfo);
        }
    }
}
