using System;
using System.IO;
using System.Collections.Generic;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Represents the results of a show session dialog.
    /// </summary>
    public class ShowSessionDialogResults
    {
        string filePath;
        bool createBlankSession = false;
        SessionDisplayMode displayMode;
        bool importedSession = false;
        bool aborted = false;
        string source;
        bool openAfterPublish;

        /// <summary>
        /// Default constructor
        /// </summary>
        public ShowSessionDialogResults() { }

        /// <summary>
        /// Constructor that takes a file path as a parameter.  Should only be used when opening an existing session.
        /// Creation of a blank session should only be done through default constructor.
        /// </summary>
        /// <param name="filePath">The file path of the session to open.</param>
        public ShowSessionDialogResults(string filePath)
        {
            // An opened session is never blank; source and display mode keep their defaults.
            createBlankSession = false;
            this.filePath = filePath;
        }

        /// <summary>
        /// Constructor that takes a bool that indicates whether to create a blank session.
        /// If it does create a blank session, then consumers will get the current production document from the repository they need
        /// to create a new session from.
        /// </summary>
        /// <param name="createBlankSession">Whether to create a blank session</param>
        public ShowSessionDialogResults(bool createBlankSession)
        {
            this.createBlankSession = createBlankSession;
            // A blank session has no path yet, and its source is always "Computer".
            this.filePath = String.Empty;
            this.source = "Computer";
        }

        /// <summary>
        /// Constructor that takes the file path of the session and a bool that indicates whether to create a blank session.
        /// If it does create a blank session, then the consumer will get the current production document from the repository they need to
        /// create a new session from.
        /// </summary>
        /// <param name="filePath">The file path of the session to open.</param>
        /// <param name="createBlankSession">Whether to create a blank session</param>
        /// <param name="source">The source to open the document from.</param>
        /// <param name="openAfterPublish">Whether to open the document after published, only applicable for new session.</param>
        public ShowSessionDialogResults(string filePath, bool createBlankSession, string source, bool openAfterPublish)
        {
            this.createBlankSession = createBlankSession;
            this.filePath = filePath;
            this.source = source;
            this.openAfterPublish = openAfterPublish;
        }

        /// <summary>
        /// Constructor that takes the file path of the session and a bool that indicates whether to create a blank session.
        /// If it does create a blank session, then the consumer will get the current production document from the repository they need to
        /// create a new session from.
        /// </summary>
        /// <param name="filePath">The file path of the session to open.</param>
        /// <param name="createBlankSession">Whether to create a blank session</param>
        /// <param name="displayMode">The way the session should be displayed.</param>
        /// <param name="source">The source to open the document from.</param>
        public ShowSessionDialogResults(string filePath, bool createBlankSession, SessionDisplayMode displayMode, string source)
        {
            this.createBlankSession = createBlankSession;
            this.filePath = filePath;
            this.displayMode = displayMode;
            this.source = source;
        }

        /// <summary>
        /// Gets or sets whether the dialog was aborted before an exit value could be pulled.
        /// </summary>
        public bool Aborted
        {
            get { return aborted; }
            set { aborted = value; }
        }

        /// <summary>
        /// Gets whether the Session should be migrated when created
        /// </summary>
        /// <value>True if yes</value>
        public bool ShouldBeMigrated => string.Equals(Path.GetExtension(filePath), ".qfs", StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// Gets the file path the session should be opened from or saved to.
        /// </summary>
        public string Filepath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// Gets whether to create a blank session.
        /// </summary>
        /// <value></value>
        public bool CreateBlankSession
        {
            get { return createBlankSession; }
            set { createBlankSession = value; }
        }

        /// <summary>
        /// Gets how the session should be displayed
        /// </summary>
        public SessionDisplayMode DisplayMode
        {
            get { return displayMode; }
            set { displayMode = value; }
        }

        /// <summary>
        /// Gets whether the session was imported from another file format
        /// </summary>
        public bool ImportedFile
        {
            get { return importedSession; }
        }

        /// <summary>
        /// Returns an instance of ShowSessionDialogResults set up with the properties needed when
        /// a session is imported from a .tif.
        /// </summary>
        /// <returns></returns>
        public static ShowSessionDialogResults CreateImportedFileResults()
        {
            // importedSession has no setter, so this factory is the only way to set it.
            return new ShowSessionDialogResults() { importedSession = true, source = "Computer" };
        }

        /// <summary>
        /// Gets the string representation of the value of the current ShowSessionDialogResults object.
        /// </summary>
        /// <returns>A string that represents the value of this ShowSessionDialogResults object.</returns>
        public override string ToString()
        {
            // Can be null or empty, depending on which constructor was used.
            return filePath;
        }

        /// <summary>
        /// Creates the params that will be passed to Script to open a session.
        /// </summary>
        /// <returns></returns>
        internal Dictionary<string, object> CreateParams()
        {
            Dictionary<string, object> dialogResultParams = new Dictionary<string, object>
            {
                { "CreateBlankSession", createBlankSession },
                { "SessionFilePath", filePath },
                { "ShowSessionDialogResults", this },
                { "SessionCreateTime", DateTime.UtcNow },
                { "DisplayMode", displayMode },
                { "Source", source },
                { "OpenAfterPublish", openAfterPublish },
            };
            return dialogResultParams;
        }
    }
}
