/*
 * Lists the word hits for one page of one entry within a search. The constructor builds a request
 * from the search's UUID plus docid, pagenum, start and count, and Reset sends it and places the
 * XML reader just inside the word-founds element. Each Read moves to the next word-found element
 * and hands the shared XmlReader to SearchHitHighlight, which parses the hit and advances past its
 * closing tag, so the reader's position carries over from one Read to the next. Close releases the
 * reader, response and request and clears the session.
 */
using System;
using Obnevio.HttpClient;
using System.Xml;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Reads a listing of <see cref="SearchHitHighlight"/> for a given document within a given search operation.
    /// </summary>
    /// <remarks>
    /// <para>This class is not thread-safe.</para>
    /// </remarks>
    public class SearchHitHighlightReader : ObnevioObjectReader<SearchHitHighlight>
    {
        /// <summary>
        /// Also serves as the open flag: IsClosed is true once this is null.
        /// </summary>
        private ISession session;
        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;
        private int entryId;
        private int pageNumber;

        internal SearchHitHighlightReader(Search search, int entryId, int pageNumber, int start, int count, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            this.session = session;
            this.entryId = entryId;
            this.pageNumber = pageNumber;

            // If Reset throws, for example on a non-200 status or a response without word-founds,
            // the finally block closes whatever was already opened, because the caller never gets
            // an object to Close.
            bool init = false;
            try
            {
                HttpUrl uri = new HttpUrl("/+LF/search/words");
                uri.AddPathComponent(search.SearchUuid);
                uri.InsertQuery("docid", entryId);
                uri.InsertQuery("pagenum", pageNumber);
                uri.InsertQuery("start", start);
                uri.InsertQuery("count", count);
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

        public override bool IsClosed
        {
            get { return session == null; }
        }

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
        /// Advances to the next <see cref="SearchHitHighlight"/> in the listing.
        /// </summary>
        /// <returns>true if the listing has advanced to a new valid item, false if the items have been exhausted</returns>
        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsClosed)
            {
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            }

            // After the last hit, the highlight's parsing leaves the reader on the closing
            // word-founds tag, so this ends the listing instead of scanning on.
            if (reader.EOF || (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "word-founds"))
            {
                return false;
            }

            // The reader may sit on some node other than a word-found start tag, such as the first
            // child after Reset, so it skips forward; finding none means no more hits.
            if (reader.NodeType != XmlNodeType.Element || reader.NamespaceURI != XmlUtil.CR_NS || reader.LocalName != "word-found")
            {
                if (!reader.ReadToFollowing("word-found", XmlUtil.CR_NS))
                {
                    return false;
                }
            }

            // Only the reader's contents are parsed here; entryId and pageNumber come from this
            // reader's fields.
            current = new SearchHitHighlight(entryId, pageNumber, reader);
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

            // The same request object is re-sent, so a reset fetches the listing from the server
            // again rather than rewinding a cached stream.
            response = SessionHelper.SendRequest(session, request);
            if (response.StatusCode != 200)
            {
                response.Close();
                throw ProtocolUtil.DecodeError(response);
            }

            reader = XmlUtil.GetStdReader(response.GetResponseStream());

            if (!reader.ReadToFollowing("word-founds", XmlUtil.CR_NS))
            {
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
            }

            reader.Read(); // read passed <word-founds>

            current = null;
        }
    }
}
