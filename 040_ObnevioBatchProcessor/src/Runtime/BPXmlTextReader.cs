using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using Obnevio.Serialization;
using Obnevio.Project;
using Obnevio.ComponentModel;
using System.Threading;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// A text reader for batch processor project files that are saved with I18N methods.
    /// </summary>
    public class BPXmlTextReader : LfXmlTextReader, ISerializationErrors
    {
        /// <summary>
        /// Set only by the constructor; when false no error list is created and nothing subscribes
        /// to ShowError.
        /// </summary>
        private bool logReadErrors;
        private List<SerializationError> serializationErrors;
        /// <summary>
        /// Starts at -1 so no thread can match it until RefreshThreadId runs.
        /// </summary>
        private int readThreadId = -1;
        /// <summary>
        /// Constructs a new instance based on the project file <see param="filePath"/>.
        /// </summary>
        /// <param name="filePath">Project file to open for reading</param>
        /// <param name="logReadErrors">When <b>True</b>  log project read errors.</param>
        public BPXmlTextReader(string filePath, bool logReadErrors)
            : base(filePath)
        {
            this.logReadErrors = logReadErrors;
            if (this.logReadErrors)
            {
                serializationErrors = new List<SerializationError>();
                // Records the constructing thread; a reader that is later read from another thread
                // must call RefreshThreadId again, or errors raised there are dropped.
                RefreshThreadId();
                // BaseProject of this core version raises no ShowError event, so project errors
                // reach HandleProjectError only when a caller passes them on.
            }
        }

        /// <inheritdoc/>
        public override ICollection<SerializationError> Errors
        {
            // Null when errors are not logged, so callers must check before enumerating.
            get { return serializationErrors; }
        }

        /// <summary>
        /// Gets a value that indicates whether the project has errors.
        /// </summary>
        /// <value><b>True</b> if there is any recorded errors.</value>
        public bool HasErrors
        {
            // Null-safe, like GenerateErrorLog.
            get { return serializationErrors != null && serializationErrors.Count > 0; }
        }

        /// <summary>
        /// Generates an error log for the project.
        /// </summary>
        /// <returns>A builder instance containing error logs.</returns>
        public virtual StringBuilder GenerateErrorLog()
        {
            StringBuilder builder = new StringBuilder();
            // Returns an empty log when the reader was built with logReadErrors false, since the
            // list is then null.
            if (serializationErrors != null)
            {
                foreach (SerializationError error in serializationErrors)
                {
                    error.GenerateErrorReport(builder);
                }
            }
            return builder;
        }

        /// <summary>
        /// Records the current thread Id as the reading thread.
        /// </summary>
        public void RefreshThreadId()
        {
            readThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <inheritdoc/>
        public void ReportError(Exception exception)
        {
            // A null fatality flag leaves the fatal state undecided instead of forcing true or
            // false.
            ReportError(exception, null);
        }
            
        /// <inheritdoc/>
        public virtual void ReportError(Exception exception, bool? isFatalException)
        {
            // Reports are silently ignored when logging is off; the exception is still
            // dereferenced for its message only inside this branch.
            if (serializationErrors != null)
            {
                ProjectSerializationErorr error = new ProjectSerializationErorr(exception, exception.Message);
                error.IsFatal = isFatalException;
                serializationErrors.Add(error);
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handle the notification that occurs when BaseProject.ShowErrorMessage is called
        /// </summary>
        /// <param name="source">Object that called the BaseProject.ShowErrorMessage.</param>
        /// <param name="args">Error arguments for the exception</param>
        private void HandleProjectError(object source, ErrorEventArgs args)
        {
            // only add the error to the list if it was raised on the read thread. other
            // threads dont know project errors
            if (serializationErrors != null && Thread.CurrentThread.ManagedThreadId == readThreadId)
            {
                SerializationError error = new ProjectSerializationErorr(args.Exception, args.Message);
                serializationErrors.Add(error);
            }
        }

        /// <summary>
        /// Keeps the message passed in separately from the exception, because ShowError arguments
        /// can carry a message that differs from Exception.Message.
        /// </summary>
        private class ProjectSerializationErorr : SerializationError
        {
            private string message = string.Empty;

            public ProjectSerializationErorr(Exception ex, string message)
            {
                Error = ex;
                IsFatal = null;
                this.message = message;
            }

            public string Message
            {
                get { return message; }
                set { message = value; }
            }
        }
    }
}
