using System;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents a progress dialog in which entries marked to update will be visible to the user.
    /// </summary>
    public interface IUpdateProgressDialog
    {
        /// <summary>
        /// Gets if the user would like to cancel the batch metadata editor.
        /// </summary>
        bool Cancelled
        {
            // Polled by the batch loop between steps; the dialog only reports the request and does
            // not stop the work itself.
            get;
        }

        /// <summary>
        /// Increments the document progress bar.
        /// </summary>
        /// <param name="documentString">The string that should be represented in the document bar label.</param>
        /// <param name="stepCount">The total number of steps left in the batch operation.</param>
        void IncrementDocumentProgress(string documentString, int stepCount);

        /// <summary>
        /// Increments the step progress bar.
        /// </summary>
        /// <param name="stepString">The string that should be represented in the step bar label.</param>
        void IncrementStepProgress(string stepString);

        /// <summary>
        /// Shows the progress dialog.
        /// </summary>
        void ShowProgressDialog();

        /// <summary>
        /// Closes the progress dialog.
        /// </summary>
        void CloseProgressDialog();

        /// <summary>
        /// Rasied when the progress bar is about to close.
        /// </summary>
        event EventHandler ClosingProgressDialog;
    }
}
