using Obnevio.HttpClient;
using System;
using System.Xml;

namespace Obnevio.RepositoryAccess.Records
{
    //--------------------------------------------------------------------/
    /// <summary>
    /// TD 8185: Fix bug in calendar cycle enum. During enumeration, a 
    /// calendar cycle was being created for each element. Add the properties 
    /// during element creation, there is no need to create the item twice.
    /// </summary>
    public sealed class CalendarCycleInfoReader : ObnevioObjectReader<ICalendarCycleInfo>, ICalendarCycleInfoReader
    {
        /// <summary>
        /// The request is created once and resent by every Reset, so it lives as long as the reader
        /// and is closed only in Close.
        /// </summary>
        private HttpRequest request;
        private HttpResponse response;
        private ISession mySession;
        /// <summary>
        /// Reader over the current response stream; Read returns false on EOF but never reopens it,
        /// only Reset does.
        /// </summary>
        private XmlReader reader = null;

        /// <summary>
        /// Initializes a new CalendarCycleInfoReader object instance.
        /// </summary>
        internal CalendarCycleInfoReader(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // If Reset throws (bad status or missing "col" element), the request made here and any
            // response are closed so a failed constructor leaves no open connection.
            bool success = false;
            try
            {
                this.mySession = session;

                this.request = SessionHelper.CreateRequest(session, uri);
                this.Reset();
                success = true;
            }
            finally
            {
                if (!success && this.reader != null)
                    this.reader.Close();
                if (!success && this.request != null)
                    this.request.Close();
                if (!success && this.response != null)
                    this.response.Close();
            }
        }

        //----------------- Accessor methods ------------------------------/
        public override bool IsClosed
        {
            get
            {
                // Closed state is tracked by the session field alone; Close clears it last, so a
                // second Close returns at once.
                return (this.mySession == null);
            }
        }
        //----------------- Public methods --------------------------------/
        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Close is idempotent; the reader is closed before the response whose stream it reads.
            if (IsClosed) return;

            if (this.reader != null)
            {
                this.reader.Close();
                this.reader = null;
            }

            if (this.request != null)
            {
                this.request.Close();
                this.request = null;
            }

            if (this.response != null)
            {
                this.response.Close();
                this.response = null;
            }

            this.mySession = null;
        }

        /// <summary>
        /// Attempts to read another item object.
        /// </summary>
        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsClosed)
                throw new System.InvalidOperationException(
                    Properties.Resources.EIC_OPERATION_NOT_RUNNING);

            // Each call advances to the next "calcycle" element in the LF namespace; reaching the
            // end of the stream returns false and leaves the previous item in current.
            if (!this.reader.ReadToFollowing("calcycle",
                BaseRepository.LFNamespace))
                return false;

            // Each item is built once and filled straight from the XML, so one object is created
            // per element.
            this.current = new CalendarCycleInfo(this.mySession);
            ((CalendarCycleInfo)this.current).FromXml(this.reader);

            return true;
        }

        /// <summary>
        /// Resets the internal pointer to the beginning of the collection.
        /// </summary>
        public override void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsClosed)
                throw new System.InvalidOperationException(
                    Properties.Resources.EIC_OPERATION_NOT_RUNNING);

            // A previous response is closed first so that repeated Resets do not leave earlier
            // streams open.
            if (this.response != null)
            {
                this.response.Close();
                this.response = null;
            }

            this.response = SessionHelper.SendRequest(
                this.mySession, this.request);

            // Any status other than 200 is turned into a repository error and the reader stays
            // unusable until a Reset succeeds.
            if (this.response.StatusCode != HttpStatusCode.OK)
                throw ProtocolUtil.DecodeError(this.response);

            this.reader = XmlUtil.GetStdReader(this.response.GetResponseStream());

            // The response must contain a "col" element; items are searched for only after it.
            if (!this.reader.ReadToFollowing("col", BaseRepository.LFNamespace))
                throw new MalformedDataException(
                    Properties.Resources.EIC_BAD_RESPONSE);

            // Clearing current means no item is exposed until the first Read after a reset.
            this.current = null;
        }
        //-----------------------------------------------------------------/
    } // end class CalendarCycleInfoReader
    //-----------------------------------------------------------------/
}
