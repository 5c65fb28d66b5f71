namespace Obnevio
{
    using System;

    /// <summary>
    /// A class that marks exceptions as reported or logged and raises exception events.
    /// This class implements <c>DiagnosticException</c> and <c>ReportSilentUIError</c> methods.
    /// </summary>
    public static class ExceptionHandler
    {
        /// <summary>
        /// A property name to maintain reported exceptions within the exception.Data value. 
        /// </summary>
        public const string ExceptionReportedProperty = "AlreadyReported";

        /// <summary>
        /// A property name to maintain logged exceptions within the exception.Data value. 
        /// </summary>
        public const string ExceptionLoggedProperty = "AlreadyLogged";

        /// <summary>
        /// A function that is able to mark an exception as being reported.
        /// </summary>
        /// <param name="error">The exception to be marked.</param>
        public static void MarkExceptionReported(Exception error)
        {
            if (error != null)
            {
                // The mark lives in Exception.Data, so it stays with this exception object
                // wherever that object is rethrown. A new exception that wraps it has its own Data
                // and is not marked.
                error.Data[ExceptionReportedProperty] = true;
            }
        }

        /// <summary>
        /// A function that is able to mark an exception as being logged.
        /// </summary>
        /// <param name="error">The exception to be marked.</param>
        public static void MarkExceptionLogged(Exception error)
        {
            if (error != null)
            {
                // Same scheme as the reported mark, under its own key, so the two marks are
                // independent.
                error.Data[ExceptionLoggedProperty] = true;
            }
        }

        /// <summary>
        /// A function that returns a result of true if an exception has been marked as reported.
        /// </summary>
        /// <param name="error">
        /// The exception to check.
        /// </param>
        /// <returns>
        /// The status of the exception.
        /// </returns>
        public static bool HasExceptionBeenReported(Exception error)
        {
            // Only the presence of the key counts, so a stored false still reads as reported. A
            // null exception reads as not reported.
            return (error != null && error.Data.Contains(ExceptionReportedProperty));
        }

        /// <summary>
        /// A function that returns a result of true if an exception has been marked as logged.
        /// </summary>
        /// <param name="error">
        /// The exception to check.
        /// </param>
        /// <returns>
        /// The status of the exception.
        /// </returns>
        public static bool HasExceptionBeenLogged(Exception error)
        {
            return (error != null && error.Data.Contains(ExceptionLoggedProperty));
        }

        /// <summary>
        /// An exception raised during a debuging session.
        /// </summary>
        public static event EventHandler<EventArgs<Exception>> DiagnosticExceptionReported;

        /// <summary>
        /// An exception raised that will not be displayed to the user.
        /// </summary>
        public static event EventHandler<EventArgs<Exception>> SilentUIExceptionReported;

        /// <summary>
        /// Passes a diagnostic exception to the diagnostic exception event handler.
        /// </summary>
        /// <param name="error">Exception to pass to the event.</param>
        public static void DiagnosticException(Exception error)
        {
            DiagnosticException(null, error);
        }

        /// <summary>
        /// Passes a diagnostic exception to the diagnostic exception event handler.
        /// </summary>
        /// <param name="sender">Object raisong the exception.</param>
        /// <param name="error">The exception.</param>
        public static void DiagnosticException(object sender, Exception error)
        {
            // With no subscribers the exception is dropped without any trace.
            if (ExceptionHandler.DiagnosticExceptionReported != null)
            {
                ExceptionHandler.DiagnosticExceptionReported(null, new EventArgs<Exception>(error));
            }
        }

        /// <summary>
        /// Passes an exception that will not be shown to the UI to the event handler.
        /// </summary>
        /// <param name="error">The exception being thrown.</param>
        public static void ReportSilentUIError(Exception error)
        {
            if (ExceptionHandler.SilentUIExceptionReported != null)
            {
                // With no subscribers nothing happens to the exception.
                ExceptionHandler.SilentUIExceptionReported(null, new EventArgs<Exception>(error));
            }
        }
    }
}
