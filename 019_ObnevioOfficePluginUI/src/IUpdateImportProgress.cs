using Obnevio.OfficePlugin.Base;
using System;

namespace Obnevio.OfficePlugin.UI
{
    /// <summary>
    /// Represents a view that can be informed of import progress.
    /// </summary>
    public interface IUpdateImportProgress
    {
        /// <summary>
        /// Gets whether the user has indicated to abort the import.
        /// </summary>
        bool Cancelled { get; }

        /// <summary>
        /// Gets whether it is ready to close.
        /// </summary>
        bool IsReadyForClose { get; }

        /// <summary>
        /// Starts an import, initializing the view for progress
        /// </summary>
        /// <param name="documentCount">Total number of documents to be imported.</param>
        void StartImport(int documentCount);

        /// <summary>
        /// Stops an import
        /// </summary>
        void StopImport();

        /// <summary>
        /// Cancel the import.
        /// </summary>
        void CancelImport();


        /// <summary>
        /// Before importing the document.
        /// </summary>
        void BeforeImportDocument();

        /// <summary>
        /// After importing the document.
        /// </summary>
        void AfterImportDocument();

        /// <summary>
        /// Indicate the number of steps in the import
        /// </summary>
        /// <param name="stepCount">Number of steps.</param>
        void UpdateStepCount(int stepCount);

        /// <summary>
        /// Indicate that there is a new step in the process.
        /// </summary>
        /// <param name="stepTitle">Main title to show indicating the step.</param>
        void UpdateStepTitle(string stepTitle);

        /// <summary>
        /// Add item error to the list of errors
        /// </summary>
        /// <param name="error">import error</param>
        /// <param name="itemId">The GUID of the item that had the error, could potentially be Guid.Empty if no item has this error</param>
        void ReportError(ImportError error, Guid itemId);
    }
}
