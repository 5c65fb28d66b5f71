using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// Called when a message has been written.
    /// </summary>
    public delegate void MessageWrittenCallback(string text, OutputMessageType type);

    /// <summary>
    /// Called when an object has been removed from the queue.
    /// </summary>
    public delegate void ObjectRemovedFromQueueDelegate(string objectId);

    /// <summary>
    /// Reads a page into the target document.
    /// </summary>
    public delegate void PageReader(IDocument targetDocument, int pageNumber, string pageXml);

    /// <summary>
    /// Processes the object with the specified id.
    /// </summary>
    public delegate void ProcessObjectDelegate(string objectId);
}
