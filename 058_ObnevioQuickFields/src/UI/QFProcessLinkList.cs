using Obnevio.BatchProcessor.UI;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// The process list Quick Fields' property viewer shows (QFProcessLinkListContainer creates it):
    /// the Batch Processor's process list, with nothing of its own added.
    /// </summary>
    public class QFProcessLinkList : ProcessLinkList2
    {
    }
}
