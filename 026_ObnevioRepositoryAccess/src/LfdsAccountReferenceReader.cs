/*
 * Streams account entries from an HTTP response through an XML reader positioned over a
 * collection. Construction stores the URL and calls Reset, which sends the request, checks for a
 * 200 status and moves the reader to the collection element. Read then advances to each following
 * account element and fills the current TrusteeInfo from it. Request, response and reader are
 * opened together and released together by Close and Reset.
 */
using System;
using System.Security.Principal;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    public sealed class LfdsAccountReferenceReader : ObnevioObjectReader<TrusteeInfo>
    {
        private ISession session;
        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;
        private HttpUrl savedUri;

        internal LfdsAccountReferenceReader(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.session = session;

            bool success = false;

            try
            {
                savedUri = uri;
                Reset();
                success = true;
            }
            finally
            {
                // If Reset throws partway through, the parts it had already opened are closed
                // here.
                if (!success)
                {
                    if (reader != null)
                        reader.Close();

                    if (response != null)
                        response.Close();

                    if (request != null)
                        request.Close();
                }
            }
        }

        public override bool IsClosed
        {
            get { return (session == null); }
        }

        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed)
                return;

            current = null;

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

            if (request != null)
            {
                request.Close();
                request = null;
            }
        }

        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed)
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);

            // ReadToFollowing searches forward from the current position at any depth; once no
            // account element remains it returns false, and current keeps the previous entry.
            if (!reader.ReadToFollowing(XmlUtil.ROOTVALUE_LFDSACCT, XmlUtil.LF_NAMESPACE))
                return false;

            current = new TrusteeInfo(this.session);
            current.FromXml(reader);

            return true;
        }

        public override void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Disposal runs reader, then response, then request, the reverse of the order in which
            // they are created.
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

            if (request != null)
            {
                request.Close();
                request = null;
            }

            request = SessionHelper.CreateRequest(session, savedUri);
            response = SessionHelper.SendRequest(session, request);

            // A non-OK status is turned into an exception decoded from the response.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                response.Close();
                throw ProtocolUtil.DecodeError(response);
            }

            reader = XmlUtil.GetStdReader(response.GetResponseStream());

            // The reader is left on the collection element and current is cleared, so the first
            // Read moves to the first account element.
            if (!reader.ReadToFollowing(XmlUtil.COLLECTION, XmlUtil.LF_NAMESPACE))
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
            current = null;
        }
    }
}
