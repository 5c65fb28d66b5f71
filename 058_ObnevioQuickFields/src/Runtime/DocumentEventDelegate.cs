using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// Represents a method for handling document events.
    /// </summary>
    /// <param name="document">The document.</param>
    public delegate void DocumentEventDelegate(IDocument document);

    /// <summary>
    /// Represents a method for handling Status Messages about the document.
    /// </summary>
    /// <param name="objectXml">The object XML to send in the message.</param>
    /// <param name="document">The document associated with the message.</param>
    /// <param name="page">The page associated with the message.</param>
    /// <param name="pageNumber">The page number associated with the message.</param>
    /// <param name="pageKey">The page key associated with the message.</param>
    public delegate void StatusMessagesEventHandler(string objectXml, IDocument document, Page page,int pageNumber, string pageKey);
}
