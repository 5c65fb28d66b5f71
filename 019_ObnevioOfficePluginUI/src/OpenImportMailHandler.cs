using Obnevio.OfficePlugin.UI.Event;

namespace Obnevio.OfficePlugin.UI
{
    /// <summary>
    /// Delegate definition for an event
    /// </summary>
    public delegate void OpenImportMailHandler(OpenImportDocumentEventArgs args);
}
