using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields
{

    /// <summary>
    /// Base class for Eletronic Document viewers.
    /// </summary>
    public abstract class EdocViewerBase : IDisposable
    {
        /// <summary>
        /// Set by subclasses when a document opens; it is not cleared here on close.
        /// </summary>
        private QFElectronicDocument currentDocument;
        /// <summary>
        /// Subclasses collect setup failures here instead of throwing.
        /// </summary>
        private List<Exception> errors = new List<Exception>();
        /// <summary>
        /// Gets the supported hosting methods of the viewer.
        /// </summary>
        public abstract EdocViewerHostMethods SupportedHostingMethods { get; }
        /// <summary>
        /// Gets the preferred hosting method for the viewer.
        /// </summary>	
        public abstract EdocViewerHostMethods PerferedHostingMethod { get; }
        /// <summary>
        /// Gets the native window handle.
        /// </summary>

        public abstract IntPtr ViewerHandle { get; }
        /// <summary>
        /// Gets the assoicated control.
        /// </summary>			
        public virtual Control ViewerControl { get { return null; } }

        /// <summary>
        /// Gets the errors encounterd while setting up viewer.
        /// </summary>
        public virtual IList<Exception> ViewerErrors { get { return this.errors; } }
        /// <summary>
        /// Opens the document in the control
        /// </summary>
        public abstract bool OpenDocument(Control hostPanel, QFElectronicDocument document);

        /// <summary>
        /// Closes the current opened document.s
        /// </summary>
        public abstract void CloseDocument();

        /// <summary>
        /// Gets the current document loaded.
        /// </summary>
        public QFElectronicDocument Document
        {
            get { return this.currentDocument; }
            protected set { this.currentDocument = value; }
        }

        /// <summary>
        /// Gets whether the viewer can be re-used when another document is opened
        /// </summary>
        public virtual bool Reusable
        {
            get { return false; }
        }

        public virtual bool OpenExternalWindow(IWin32Window parent, QFElectronicDocument document)
        {
            return false;
        }

        public virtual bool CanOpenDocument(QFElectronicDocument document)
        {
            // Matches the document's file extension against SupportedExtensions.
            return IsExtensionSupported(document, this.SupportedExtensions);
        }
        /// <summary>
        /// Gets the supported extensions of the viewer.
        /// </summary>
        protected abstract string[] SupportedExtensions { get; }

        public void Dispose()
        {
            // Disposing always closes the current document through the virtual overload.
            this.Dispose(true);
        }

        /// <summary>
        /// Client classes can provide custom validation for document extensions.
        /// </summary>
        protected virtual bool IsExtensionSupported(QFElectronicDocument document, string supportedExtension)
        {
            // The comparison ignores case. Path.GetExtension includes the dot, so entries must
            // look like ".pdf".
            return String.Compare(Path.GetExtension(document.ElectronicFile), supportedExtension, true) == 0;
        }

        protected virtual void OnEdocChanged()
        {
        }

        protected virtual bool IsExtensionSupported(QFElectronicDocument document, IEnumerable<string> supportedExtensions)
        {
            // All extensions are checked with no early exit. An empty list gives false.
            bool supported = false;
            foreach (string supportedExtension in supportedExtensions)
            {
                supported |= this.IsExtensionSupported(document, supportedExtension);
            }
            return supported;
        }

        protected virtual void Dispose(bool disposing)
        {
            this.CloseDocument();
        }
    }
}
