using System;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Handlers receive a new instance for each exported page.
    /// </summary>
    [Serializable]
    public class PageExportedEventArgs:EventArgs
    {

        /// <summary>
        /// Gets the page index in the document.
        /// </summary>
        public int PageIndex { get; private set; }

        /// <summary>
        /// Gets the page count in the temporary document.
        /// </summary>
        public int PageCount { get; private set; }

        /// <summary>
        /// Flag that can be set by the event handler to stop conversion.
        /// </summary>
        public bool StopProcessing { get; set; }

        /// <summary>
        /// Initializes the event arguments.
        /// </summary>
        /// <param name="pageIndex">The page index in the document.</param>
        /// <param name="pageCount">The page count in the temporary document.</param>
        public PageExportedEventArgs(int pageIndex, int pageCount)
        {
            // Values are stored as given, without a range check; the indexing base and how they
            // relate to each other are fixed by the caller.
            PageIndex = pageIndex;
            PageCount = pageCount;
        }
    }
}
