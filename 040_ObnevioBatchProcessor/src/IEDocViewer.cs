using System.Windows.Forms;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Represents a viewer for electronic documents.
    /// </summary>
    public interface IEDocViewer
    {
        /// <summary>
        /// The control that hosts the electronic document view.
        /// </summary>
        Control EDocViewerPanel { get; }
    }
}
