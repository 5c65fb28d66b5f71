using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// A document manager that collects statistics about QF identified documents.
    /// </summary>
    public class QFDocumentManagerStats : DocumentManagerStats
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QFDocumentManagerStats"/> class.
        /// </summary>
        /// <param name="contextItem">The context item.</param>
        public QFDocumentManagerStats(IRevisionItem contextItem)
            : base(contextItem)
        {
        }

        /// <summary>
        /// Processes a document revision.
        /// </summary>
        /// <param name="documentRevision">The document revision.</param>
        protected override void ProcessDocumentRevision(DocumentRevision documentRevision)
        {
            if (documentRevision is QFDocumentRevision)
            {
                // For QF revisions the unidentified-documents folder is counted as well as the
                // normal folders.
                this.ProcessFolder(((QFDocumentRevision)documentRevision).UnidentifiedDocuments);
            }

            base.ProcessDocumentRevision(documentRevision);
        }

        /// <summary>
        /// Determines whether a document is identified.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        protected override bool IsDocumentIdentified(IDocument document)
        {
            // This cast assumes every document under this manager is a QFDocument; any other type
            // throws.
            return ((QFDocument)document).IsIdentified;
        }

        /// <summary>
        /// Determines whether a DocumentClass is identified.
        /// </summary>
        /// <param name="documentClass">The document class.</param>
        /// <returns></returns>
        protected override bool IsDocumentIdentified(DocumentClass documentClass)
        {
            // Id 255 is the id set by QFUnidentifiedDocumentClass, so documents in that class
            // count as unidentified, and a null class does too.
            return documentClass != null && documentClass.DocumentClassId != 255;
        }
    }
}
