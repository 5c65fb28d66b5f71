using System;
using System.Globalization;
using System.Diagnostics;
using System.IO;
using System.Text;
namespace Obnevio.Project
{
    /// <summary>
    /// Represents a simple implementation of a TraceListener that writes to a file.
    /// </summary>
    public class LogWriter : TraceListener
    {
        private string @extension = ".log";
        private TextWriter textWriter;
        private Exception logError;
        private string directory;
        private string logFilePath;
        private bool shouldBeUnique;
        #region LogWriter()
        /// <summary>
        /// Initializes a new instance of the LogWriter class.
        /// </summary>
        public LogWriter(): this(null, null, false)
        {
        }
        #endregion
        #region LogWriter(string directory)
        /// <summary>
        /// Initializes a new instance of the LogWriter class.
        /// </summary>
        /// <param name="directory">The directory where the log file will be created.</param>
        public LogWriter(string directory): this(directory, null, false)
        {
        }
        #endregion
        #region LogWriter(string directory, string filename)
        /// <summary>
        /// Initializes a new instance of the LogWriter class.
        /// </summary>
        /// <param name="directory">The directory where the log file wil be created.</param>
        /// <param name="filename">The name of the log file.</param>
        public LogWriter(string directory, string filename): this(directory, filename, false)
        {
        }
        #endregion
        #region LogWriter(string directory, string filename, boolean unique)
        /// <summary>
        /// Initializes a new instance of the LogWriter class.
        /// </summary>
        /// <param name="directory">The directory where the log file wil be created.</param>
        /// <param name="filename">The name of the log file.</param>
        /// <param name="unique">If true, LogWriter should uniquify the filename.</param>
        public LogWriter(string directory, string filename, bool unique)
        {
            // The file is not opened here; EnsureWriter opens it on the first write, flush through
            // Writer, or WriteLine, so a bad directory only shows up then as LogException.
            this.directory = directory;
            this.logFilePath = filename;
            this.shouldBeUnique = unique;
        }
        #endregion
        #region LogWriter(string directory, string filename, bool unique, string content)
        /// <summary>
        /// Initializes a new instance of the LogWriter class.
        /// </summary>
        /// <param name="directory">The directory where the log file wil be created.</param>
        /// <param name="filename">The name of the log file.</param>
        /// <param name="unique">If true, LogWriter should uniquify the filename.</param>
        /// <param name="content">The content to "write to file", to test writability of the written-to file.</param>
        public LogWriter(string directory, string filename, bool unique, string content) : 
            this(directory, filename, unique)
        {
            // Writes at once so that a path that cannot be written to is reported through
            // LogException and HasLogError as soon as the object is built, before any handler can
            // be attached to LogError.
            Write(content);
        }
        #endregion
        #region LogError
        /// <summary>
        /// Raised when the LogWriter is unable to write to the log.
        /// </summary>
        public event EventHandler LogError;
        #endregion
        #region LogException
        /// <summary>
        /// Gets the last exception the log encountered when trying to write to a file.
        /// </summary>
        public Exception LogException
        {
            get 
            { 
                return this.logError; 
            }
            protected set
            {
                // The event fires only when the stored exception changes to a different non-null
                // value, so the same exception object assigned twice raises LogError once.
                if (this.logError != value)
                {
                    this.logError = value;
                    if (this.logError != null)
                        FireLogError();
                }
            }
        }
        #endregion
        #region LogDirectory
        /// <summary>
        /// Gets or sets the path to the directory where the log will be created.
        /// </summary>
        public string LogDirectory
        {
            get 
            { 
                return this.directory; 
            }
            set 
            { 
                this.directory = value; 
            }
        }
        #endregion
        #region Filename
        /// <summary>
        /// Gets or sets the name of the log file.
        /// </summary>
        public string Filename
        {
            get 
            { 
                return this.logFilePath; 
            }
            set 
            { 
                this.logFilePath = value; 
            }
        }
        #endregion
        #region Extension
        /// <summary>
        /// Gets or sets the extension of the logfile.
        /// </summary>
        public string Extension
        {
            get
            {
                return this.extension;
            }
            set
            {
                this.extension = value;
            }
        }
        #endregion
        #region UniquelyNamed
        /// <summary>
        /// Gets or sets a value indicating whether the log file should be uniquely named.
        /// </summary>
        /// <remarks>
        /// Set this property to prevent the file used for logging to be the same file
        /// each time that the LogWriter gets disposed and recreated.
        /// 
        /// The uniquification algorithm is to simply append an artibrary value, starting
        /// a 0, to the log file if the file already exists, and continuing to increment
        /// the artibitrary value until a filename is reached that doesn't already exist.
        /// </remarks>
        public bool UniquelyNamed
        {
            get 
            { 
                return this.shouldBeUnique; 
            }
            set 
            { 
                this.shouldBeUnique = value; 
            }
        }
        #endregion
        #region HasLogError
        /// <summary>
        /// Gets a value indicating whether the log writer ran into an unexpected error while trying to write.
        /// </summary>
        public bool HasLogError
        {
            get 
            {
                return (this.logError != null); 
            }
        }
        #endregion
        #region Writer
        /// <summary>
        /// Gets the TextWriter associated with this LogWriter instance.
        /// </summary>
        /// <remarks>
        /// This method is protected by the unhandled exception boundary.
        /// </remarks>
        public TextWriter Writer
        {
            get
            {
                try
                {
                    // Each guarded call clears the previous error first, so HasLogError reflects
                    // only the most recent operation.
                    LogException = null;
                    EnsureWriter();
                }
                catch (Exception e)
                {
                    LogException = e;
                }

                // This can be null when EnsureWriter threw; callers must check before using it.
                return textWriter;
            }
            set
            {
                this.textWriter = value;
            }
        }
        #endregion
        #region Write(string message)
        /// <summary>
        /// Writes a string to the underlying TextWriter.
        /// </summary>
        /// <remarks>
        /// This method is protected by the unhandled exception boundary.
        /// </remarks>
        /// <param name="message">The string to be written.</param>
        public override void Write(string message)
        {
            try
            {
                // Clearing to null never fires LogError, because the setter only fires for a
                // non-null value.
                LogException = null;

                if (EnsureWriter())
                {
                    // NeedIndent and WriteIndent come from TraceListener, so IndentLevel and
                    // IndentSize apply to the first text written on each line.
                    if (NeedIndent) 
                        WriteIndent();

                    textWriter.Write(message);
                }
            }
            catch (Exception e)
            {
                LogException = e;
            }
        }
        #endregion
        #region WriteLine(string message)
        /// <summary>
        /// Writes a line to the underlying TextWriter.
        /// </summary>
        /// <remarks>
        /// This method is protected by the unhandled exception boundary.
        /// </remarks>
        /// <param name="message">The message to be written.</param>
        public override void WriteLine(string message)
        {
            try
            {
                LogException = null;

                if (EnsureWriter())
                {
                    if (NeedIndent) 
                        WriteIndent();

                    this.textWriter.WriteLine(message);
                    // The next write starts a new line, so it gets indented again.
                    NeedIndent = true;
                }
            }
            catch (Exception e)
            {
                LogException = e;
            }
        }
        #endregion
        #region Flush()
        /// <summary>
        /// Flushes the output buffer for the underlying TextWriter.
        /// </summary>
        /// <remarks>
        /// This method is protected by the unhandled exception boundary.
        /// </remarks>
        public override void Flush()
        {
            try
            {
                LogException = null;
                if (this.textWriter != null)
                {
                    this.textWriter.Flush();
                }
            }
            catch (Exception e)
            {
                LogException = e;
            }
        }
        #endregion
        #region Close()
        /// <summary>
        /// Closes the LogWriter.
        /// </summary>
        /// <remarks>
        /// This method is protected by the unhandled exception boundary.
        /// </remarks>
        public override void Close()
        {
            try
            {
                LogException = null;
                if (textWriter != null)
                {
                    textWriter.Close();
                    // Setting the writer to null lets a later Write reopen a file through
                    // EnsureWriter. When no Filename is set that is a new file, because the
                    // name is rebuilt from the clock.
                    textWriter = null;
                }
            }
            catch (Exception e)
            {
                LogException = e;
            }

            // Runs even when closing the writer threw, so the base listener is always closed.
            base.Close();
        }
        #endregion
        #region EnsureWriter()
        /// <summary>
        /// Ensures that a TextWriter exists.
        /// </summary>
        protected virtual bool EnsureWriter()
        {
            // Once a writer exists, directory and name changes are ignored until Close sets it to
            // null.
            if (textWriter != null)
                return true;

            string directoryToUse = this.directory;
            string filenameToUse = this.logFilePath;
            string logFileExtension = this.@extension;
            string filePathToUse;

            if (string.IsNullOrEmpty(directoryToUse))
                directoryToUse = Path.GetTempPath();

            // The redirect is applied after the temp-path fallback, so a subclass always receives
            // a non-empty directory.
            directoryToUse = PreProcessDirectory(directoryToUse);

            if (!Directory.Exists(directoryToUse))
            {
                try
                {
                    Directory.CreateDirectory(directoryToUse);
                }
                catch (Exception e)
                {
                    // The field is set directly, not through the property, so this failure does
                    // not raise LogError. A later successful call clears it.
                    logError = e;
                    // The fallback skips PreProcessDirectory, so a subclass redirect is lost when
                    // the directory cannot be created.
                    directoryToUse = Path.GetTempPath();
                }
            }

            // The trailing backslash is required because the path below is built by plain
            // concatenation, not Path.Combine.
            if (directoryToUse.EndsWith("\\"))
                this.directory = directoryToUse;
            else
                this.directory = directoryToUse + "\\";

            EnsureDirectoryCreated();

            // When no Filename was given, the name is the current tick count, for example
            // "638400000000000000.log".
            if (string.IsNullOrEmpty(filenameToUse))
                filenameToUse = DateTime.Now.Ticks.ToString(CultureInfo.InvariantCulture);

            // A non-unique name is opened in append mode, and a unique one is opened in truncate
            // mode, which is harmless because that file did not exist.
            if (!this.shouldBeUnique)
            {
                filePathToUse = this.directory + filenameToUse + logFileExtension;
            }
            else
            {
                string uniqueFile = this.directory + filenameToUse + logFileExtension;
                string fileSansExtension = Path.GetFileNameWithoutExtension(uniqueFile);

                int appendValue = 0;
                // The counter starts at 1, so "name.log" becomes "name(1).log", then
                // "name(2).log", and so on. This is not atomic, so two writers can race for the
                // same name.
                while (File.Exists(uniqueFile))
                {
                    uniqueFile = this.directory 
                        + string.Format(CultureInfo.CurrentCulture,
                        "{0}({1}){2}",
                        fileSansExtension, 
                        ++appendValue,
                        logFileExtension);
                }

                filePathToUse = uniqueFile;
            }
            
            // The subclass hook runs after the final path is known and before the file is opened.
            PreprocessFile();
            // Any exception thrown when opening the file reaches the caller's catch and becomes
            // LogException.
            textWriter = CreateTextWriter(filePathToUse, !this.shouldBeUnique, Encoding.UTF8);

            return true;
        }
        #endregion
        #region PreProcessDirectory(string directoryToUse)
        /// <summary>
        /// Allows subclasses to redirect the TextWriter to use a different directory.
        /// </summary>
        /// <param name="directoryToUse">The directory to be processed.</param>
        /// <returns>A processed, usable directory.</returns>
        protected virtual string PreProcessDirectory(string directoryToUse)
        {
            return directoryToUse;
        }
        #endregion
        #region EnsureDirectoryCreated
        /// <summary>
        /// Ensures that the directory specified by the Directory property exists.
        /// </summary>
        protected virtual void EnsureDirectoryCreated()
        {
            try
            {
                // When the directory already existed, LogException is left as it was, so the
                // earlier fallback error stays visible.
                if (!Directory.Exists(directory))
                {
                    LogException = null;
                    Directory.CreateDirectory(directory);
                }
            }
            catch (Exception e)
            {
                LogException = e;
            }
        }
        #endregion
        #region CreateTextWriter(string filepath)
        /// <summary>
        /// Create the TextWriter used by the LogWriter class.
        /// </summary>
        /// <param name="append">Indicates whether to append, or truncate, the output file.</param>
        /// <param name="filepath">The fully-qualified path to the log file.</param>
        /// <param name="encoding">The text encoding associated with the log writer.</param>
        /// <returns>An instantiated TextWriter object.</returns>
        protected virtual TextWriter CreateTextWriter(string filepath, bool append, Encoding encoding)
        {
            return new StreamWriter(filepath, append, encoding);
        }
        #endregion
        #region  Dispose(bool disposing) 
        /// <summary>
        /// Releases the resources associated with the LogWriter class.
        /// </summary>
        /// <param name="disposing">Indicates whether managed objects should be destroyed.</param>
        protected override void Dispose(bool disposing)
        {
            // Close swallows its own errors into LogException, so Dispose does not throw from the
            // writer.
            Close();
            base.Dispose(disposing);
        }
        #endregion
        #region  PreprocessFile() 
        /// <summary>
        /// Allows subclasses to perform an action before writing to a log file.
        /// </summary>
        protected virtual void PreprocessFile()
        {
        }
        #endregion
        #region FireLogError()
        /// <summary>
        /// Raises the LogError event.
        /// </summary>
        protected virtual void FireLogError()
        {
            if (LogError != null)
                LogError(this, EventArgs.Empty);
        }
        #endregion
    }
}
