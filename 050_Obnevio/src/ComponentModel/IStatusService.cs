namespace Obnevio.ComponentModel
{
    using System;

    /// <summary>
    /// Provides support for status management.
    /// </summary>
    public interface IStatusService
    {
        /// <summary>
        /// Occurs when a cancel button on the status is clicked.
        /// </summary>
        event EventHandler Canceled;

        /// <summary>
        /// Causes the status message to be set.
        /// </summary>
        /// <param name="message">
        /// The status message
        /// </param>
        /// <returns>
        /// The previous status message.
        /// </returns>
        string SetStatusMessage(string message);

        /// <summary>
        /// Causes the progress value to be set.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="min">
        /// The min.
        /// </param>
        /// <param name="max">
        /// The max.
        /// </param>
        /// <param name="canCancel">
        /// <b>true</b> if cancel button is shown.
        /// </param>
        void SetStatusProgress(string message, int value, int min, int max, bool canCancel);
    }
}
