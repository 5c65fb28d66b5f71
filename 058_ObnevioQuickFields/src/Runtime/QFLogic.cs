using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// Controls program flow in QuickFields.
    /// </summary>
    public class QFLogic
    {
        /// <summary>
        /// Determines if a page has been identified and should be added to a document.
        /// </summary>
        /// <param name="pageXml">The XML string that describes the page.</param>
        /// <param name="identifiedClass">The document class assigned to the page, or null
        /// if the page is unidentified.</param>
        /// <returns>true if the page is identified; otherwise, false.</returns>
        public virtual bool IsPageIdentified(string pageXml, DocumentClass identifiedClass)
        {
            // Only the class matters here; pageXml is not read, though overrides may use it.
            return identifiedClass != null;
        }

        /// <summary>
        /// Determines if the specified page should be scanned to determine its document class.
        /// </summary>
        /// <param name="pageXml">The XML string that describes the page.</param>
        /// <param name="currentDocument">The current document.</param>
        /// <returns>true if the page should be scanned; otherwise, false.</returns>
        public virtual bool ShouldIdentifyPage(string pageXml, IDocument currentDocument)
        {
            // Scanning into a document puts every page in the current document, so no page is
            // identified.
            if (QFManager.Instance.SessionProcessor.ScanIntoDocument)
            {
                return false;
            }

            // A page needs no identification when the current identified document can find its own
            // end, by a fixed length or by enabled end identifications.
            if (currentDocument != null && currentDocument.DocumentClass != null && !IsUnidentifiedDocument(currentDocument))
            {
                if (currentDocument.DocumentClass.DocumentLength > 0 ||
                    currentDocument.DocumentClass.EndIdentifications.EnabledCount > 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Determines if a document should be classified.
        /// </summary>
        /// <param name="document">The document to classify.</param>
        public virtual bool ShouldClassifyDocument(IDocument document)
        {
            return document != null && document.DocumentClass == null;
        }

        /// <summary>
        /// Determines if the specified page indicates that a new document should be created.
        /// </summary>
        /// <param name="document">The document to test.</param>
        /// <param name="identifiedClass">The document class of the specified page.</param>
        /// <returns>true if a new document should be created; otherwise, false.</returns>
        public virtual bool ShouldCreateNewDocument(IDocument document, DocumentClass identifiedClass)
        {
            // When scanning into a document, a new document is only started if none exists yet.
            if (QFManager.Instance.SessionProcessor.ScanIntoDocument)
            {
                return document == null;
            }

            // A change of class, or no document at all, always starts a new document.
            if (document == null || document.DocumentClass != identifiedClass)
            {
                return true;
            }
            // With no length and no end identification, a document can only be split when a page
            // matches again; an enabled identification condition marks each matching page as a new
            // start.
            if (identifiedClass != null && identifiedClass.Identifications.EnabledCount > 0 &&
                identifiedClass.DocumentLength <= 0 &&
                identifiedClass.EndIdentifications.EnabledCount == 0)
            {
                foreach (ProcessProxy proxy in identifiedClass.Identifications)
                {
                    if (proxy.Enabled)
                    {
                        if (proxy is IIdentificationCondition)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Determines if the specified document is electronic.
        /// </summary>
        /// <param name="document">The document to test.</param>
        /// <returns>true if the document is electronic; otherwise, false.</returns>
        public virtual bool IsElectronicDocument(IDocument document)
        {
            return document is QFElectronicDocument || 
                document is QFUnidentifiedElectronicDocument;
        }

        /// <summary>
        /// Determines if the specified document is identified.
        /// </summary>
        /// <param name="document">The document to test.</param>
        /// <returns>true if the document is identified; otherwise, false.</returns>
        public virtual bool IsIdentifiedDocument(IDocument document)
        {
            // document must not be null here, unlike IsUnidentifiedDocument which accepts null and
            // returns false.
            return document.DocumentClass != null;
        }

        /// <summary>
        /// Determines if the specified document is unidentified.
        /// </summary>
        /// <param name="document">The document to test.</param>
        /// <returns>true if the document is unidentified; otherwise, false.</returns>
        public virtual bool IsUnidentifiedDocument(IDocument document)
        {
            // The unidentified types count as unidentified even when they carry a class.
            return document is QFUnidentifiedDocument 
                || document is QFUnidentifiedElectronicDocument
                || (document != null && document.DocumentClass == null);
        }

        /// <summary>
        /// Determines if the specified page indicates the end of a document.
        /// </summary>
        /// <param name="documentClassName">The class of the specified page.</param>
        /// <param name="pageContext">The page context of the specified page.</param>
        /// <param name="pageNumber">The page number of the specified page.</param>
        /// <returns>true if the page indicates the end of the document; otherwise, false.</returns>
        public virtual bool IsEndOfDocument(string documentClassName, string pageContext, int pageNumber)
        {
            // While scanning into a document, no page ends the document; otherwise the session
            // adapter decides.
            if (QFManager.Instance.SessionProcessor.ScanIntoDocument)
            {
                return false;
            }

            return QFManager.Instance.SessionProcessor.SessionAdapter.IsEndOfDocument(
                documentClassName, pageContext, pageNumber);
        }
    }
}
