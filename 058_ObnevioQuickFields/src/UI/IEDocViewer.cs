using System.ComponentModel.Design;
using System.Windows.Forms;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.UI;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// Provides the interface to the EDocViewer.
    /// </summary>
    public interface IEDocViewer
    {
        /// <summary>
        /// Gets a value indicating whether this instance is viewing a document.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is viewing a document; otherwise, <c>false</c>.
        /// </value>
        bool IsViewingDocument
        {
            // Read-only; reports whether a document is currently loaded in the viewer.
            get;
        }

        /// <summary>
        /// Unloads the current document.
        /// </summary>
        void CloseDocument();

        /// <summary>
        /// Previews the specified document.
        /// </summary>
        /// <param name="doc">The document to view.</param>
        void ViewDocument(QFElectronicDocument doc);

        /// <summary>
        /// Gets the current viewer base.
        /// </summary>
        EdocViewerBase CurrentViewerBase { get; }

        /// <summary>
        /// Returns the current document being viewed.
        /// </summary>
        QFElectronicDocument CurrentDocument { get; }
          
        /// <summary>
        /// Sets the current document, but does not actually view.
        /// </summary>
        /// <param name="qFElectronicDocument">The document to load.</param>
        void SetDocument(QFElectronicDocument qFElectronicDocument);
        
        /// <summary>
        /// Previews the specified document with the specified options.
        /// </summary>
        /// <param name="doc">The document to view.</param>
        /// <param name="options">The options for the specified document.</param>
        void ViewDocument(QFElectronicDocument doc, EdocViewerOptions options);

    }
}
