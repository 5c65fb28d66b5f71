using System;
using Obnevio.HttpClient;
using System.Xml;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Reads a listing of <see cref="SearchPlanInfo" />s from the connected server's database.
    /// </summary>
    /// <remarks>
    /// <para>This class is not thread-safe.</para>
    /// </remarks>
    public sealed class SearchPlanInfoReader : ObnevioObjectReader<SearchPlanInfo>
    {
        private ISession session;
        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;

        public override bool IsClosed
        {
            get { return session == null; }
        }

        internal SearchPlanInfoReader(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.session = session;

            // Releases partial resources if the first fetch fails, because the caller never
            // receives the reader.
            bool init = false;
            try
            {
                request = SessionHelper.CreateRequest(session, uri);

                Reset();
                init = true;
            }
            finally
            {
                if (!init)
                {
                    if (reader != null) { reader.Close(); }
                    if (response != null) { response.Close(); }
                    if (request != null) { request.Close(); }
                }
            }
        }

        /// <summary>
        /// Closes the <see cref="SearchPlanInfoReader" />.
        /// </summary>
        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsClosed)
            {
                current = null;

                if (reader != null)
                    reader.Close();
                reader = null;

                if (response != null)
                    response.Close();
                response = null;

                request.Close();
                request = null;

                session = null;
            }
        }

        /// <summary>
        /// Advances to the next <see cref="SearchPlanInfo" /> in the listing.
        /// </summary>
        /// <returns>true if the listing has advanced to a new valid item, false if the items have been exhausted.</returns>
        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsClosed)
            {
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            }
            // Looks for the next search-plan element from wherever FromXml stopped.
            if (!reader.ReadToFollowing("search-plan", XmlUtil.CR_NS))
            {
                return false;
            }

            current = new SearchPlanInfo(session);
            current.FromXml(reader);
            return true;
        }

        /// <summary>
        /// Resets the cursor to the beginning of the listing, as if the reader has just been opened.
        /// </summary>
        public override void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsClosed)
            {
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            }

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
            if (response.StatusCode != 200)
            {
                response.Close();
                throw ProtocolUtil.DecodeError(response);
            }

            reader = XmlUtil.GetStdReader(response.GetResponseStream());

            // The reader is left on the search-plans element, and the first Read searches forward
            // from there.
            if (!reader.ReadToFollowing("search-plans", XmlUtil.CR_NS))
            {
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
            }

            current = null;
        }
    }
}
