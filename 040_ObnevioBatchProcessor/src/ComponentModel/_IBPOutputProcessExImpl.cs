/*
 * Receives output-process events and passes them into the running session. Errors, warnings and
 * information go to ProcessingResults.LogMessage with the matching severity. Document and page
 * progress goes to the session processor held by BPManager.Instance. Errors and warnings are also
 * counted in the storing statistics whenever that object exists.
 */
using SelsaTo;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.BatchProcessor.ComponentModel
{
	// _IBPOutputProcessExImpl implements _IBPOutputProcessExEvents and forwards the events to the session processor.
	public class _IBPOutputProcessExImpl: _IBPOutputProcessExEvents
	{

        #region _IBPOutputProcessExEvents Members

        public void Error(string documentName, string message, int lErrorNumber)
        {
            // The error number is not passed on; only the document name and message text are
            // logged.
            ProcessingResults.LogMessage(documentName, message, OutputMessageType.Error);

            if (BPManager.Instance.SessionProcessor.StoringStats != null)
                    BPManager.Instance.SessionProcessor.StoringStats.RecordError();
        }

        public void Info(string documentName, string message)
        {
            ProcessingResults.LogMessage(documentName, message, OutputMessageType.Information);
        }

        public void Warning(string documentName, string message)
        {
            ProcessingResults.LogMessage(documentName, message, OutputMessageType.Warning);

            if (BPManager.Instance.SessionProcessor.StoringStats != null)
                BPManager.Instance.SessionProcessor.StoringStats.RecordWarning();
        }

        /// <summary>
        /// Passes the document name and page count to the session processor unchanged.
        /// </summary>
        public void OnDocumentStarted(string documentName, int pageCount)
        {
            BPManager.Instance.SessionProcessor.StartedStoringDocument(documentName, pageCount);

        }

        public void OnDocumentStored(string documentName)
        {
            BPManager.Instance.SessionProcessor.DoneStoringDocument(documentName);
        }

        public void OnPageStored(string documentName, int pageNumber)
        {
            BPManager.Instance.SessionProcessor.StoredPage(documentName, pageNumber);
        }

        #endregion
	}
}
