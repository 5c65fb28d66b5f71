using Obnevio.HttpClient;
using System;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Enumerates a collection of <c>JournalEntry</c> objects.
    /// </summary>
    public sealed class JournalEntryReader : ObnevioObjectReader<JournalEntry>
    {
        private Journal journal;

        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;
        private JournalEntryReaderOptions options;

        internal JournalEntryReader(Journal journal, JournalEntryReaderOptions options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            this.journal = journal;
            this.options = options;

            // If Reset throws, whatever was opened is closed here, because the caller never
            // receives a reader it could close.
            bool success = false;
            try
            {
                this.request = journal.CreateRequest(options);
                // Reset sends the request and opens the XML stream; it requires journal to be set
                // first, since IsClosed depends on it.
                Reset();
                success = true;
            }
            finally
            {
                if (false == success)
                {
                    if (null != reader)
                        reader.Close();
                    if (null != response)
                        response.Close();
                    if (null != request)
                        request.Close();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if the <c>JournalEntryReader</c> is closed.
        /// </summary>
        /// <remarks>
        /// A <c>JournalEntryReader</c> is also considered closed if an unexpected error occurs
        /// while reading the journal entries, such as a connection reset or timeout error.
        /// </remarks>
        public override bool IsClosed
        {
            get
            {
                // The reader counts as closed once journal is null; Close clears it last.
                return journal == null;
            }
        }

        /// <summary>
        /// Close the JournalEntryReader.
        /// </summary>
        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (false == IsClosed)
            {
                current = null;
                // The XML reader is closed before the response and request that it reads from.
                if (null != reader)
                    reader.Close();
                reader = null;
                if (null != response)
                    response.Close();
                response = null;
                request.Close();
                request = null;
                journal = null;
            }
        }

        /// <summary>
        /// Advances the reader to the next journal entry.
        /// </summary>
        /// <returns>true if the next journal entry was read successfully; false if there are no more journal
        /// entries to read.</returns>
        /// <exception cref="InvalidOperationException">Thrown when the reader is closed.</exception>
        /// <exception cref="ObnevioRepositoryException">Thrown when a client or server error occurs
        /// while attempting to obtain the items.</exception>
        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsClosed)
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);

            // Scans forward to the next entry element in any position; false means the stream is
            // exhausted, not that the reader was closed.
            if (false == reader.ReadToFollowing(LegacyConstants.ELT_ENTRY, LegacyConstants.NS_CR))
                return false;

            // A new object for each entry, so items already returned are not changed by later
            // reads.
            current = new JournalEntry();
            current.FromXml(this.reader);
            return true;
        }

        /// <summary>
        /// Moves the reader to its initial position.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when the reader is closed.</exception>
        /// <exception cref="ObnevioRepositoryException">Thrown when a client or server error occurs
        /// while attempting to obtain the items.</exception>
        public override void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsClosed)
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);

            // On the first call from the constructor, reader and response are still null.
            if (null != reader)
            {
                reader.Close();
                reader = null;
            }
            if (null != response)
            {
                response.Close();
                response = null;
            }

            // Sends the same request again, so a reset returns the journal from the server's
            // current state, not a cached copy.
            response = this.journal.SendRequest(this.request);

            if (response.StatusCode != 200)
            {
                // The response is closed before decoding, so DecodeError reads it in its closed
                // state.
                response.Close();
                throw ProtocolUtil.DecodeError(response);
            }

            reader = XmlUtil.GetStdReader(response.GetResponseStream());
            // Clears the current item so Item throws until Read succeeds.
            current = null;
        }
    }
}
