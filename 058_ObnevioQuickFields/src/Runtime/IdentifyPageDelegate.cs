using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// Represents a method for handling pages that need to be identified.
    /// </summary>
    /// <param name="shouldBeIdentified">If true, the page needs to be identified. If false, the page 
    /// does not need to be identified.</param>
    /// <param name="args">The <see cref="CancelEventArgs{T}"/> instance containing the event data.
    /// Use <see cref="CancelEventArgs{T}.Cancel"/> to cancel identifying the page.</param>
    public delegate void IdentifyPageDelegate(bool shouldBeIdentified, CancelEventArgs<string> args);

    /// <summary>
    /// Represents a method for handling pages
    /// </summary>
    /// <param name="page">The <see cref="Page"/> to send in the message.</param>
    public delegate void PageEventDelegate(Page page);

}
