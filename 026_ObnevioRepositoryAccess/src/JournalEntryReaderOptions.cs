using System;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The class used to specify the options for reading journal entries.
    /// </summary>
    [Serializable()]
    public sealed class JournalEntryReaderOptions
    {
        /// <summary>
        /// Zero, the default, means no count limit is sent; see Journal.CreateRequest.
        /// </summary>
        private int count;
        /// <summary>
        /// Sent to the server as "maxid" and only when it is greater than 1.
        /// </summary>
        private long startEntry;

        /// <summary>
        /// Gets or sets a value that determines the number of journal entries to read.
        /// </summary>
        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                count = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that determines the identifier of the first journal entry to read.
        /// </summary>
        public long StartEntryId
        {
            get
            {
                return this.startEntry;
            }
            set
            {
                this.startEntry = value;
            }
        }
    }
}
