using System;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Used to abort the current process.
    /// </summary>
    /// <returns>A value indicating whether or not to stop the process.</returns>
    public delegate bool StorageEventHandler(string name, int pages, EventArgs args);

    /// <summary>
    /// Reports an error, warning, info or status message during storage; the bool result follows
    /// StorageEventHandler.
    /// </summary>
    public delegate bool StorageMessageHandler(string name, string message, EventArgs args);

    /// <summary>
    /// Event handler for OutputProcess.DocumentStored.
    /// </summary>
    public delegate void StorageResultHandler(string name, int pages, Runtime.StoreDocumentResult result, EventArgs args);
}
