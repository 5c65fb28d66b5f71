using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.UI;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// Reassigns the specified document to a new document class.
    /// </summary>
    public class DocumentReassignment : System.IDisposable
    {
        /// <summary>
        /// Shared by every instance for the life of the process, not per document.
        /// </summary>
        static DocumentReassignmentData lastAssignment;
        /// <summary>
        /// Gets or sets the last assignment used.
        /// </summary>
        /// <value>The last assignment.</value>
        public static DocumentReassignmentData LastAssignment
        {
            get { return DocumentReassignment.lastAssignment; }
            set { DocumentReassignment.lastAssignment = value; }
        }

        /// <summary>
        /// Disposes the object of all resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Assigns the document to the document class using the specified reassignment data.
        /// </summary>
        /// <param name="document">The document to be reassigned.</param>
        /// <param name="data">The reassignment data to be used for the reassignment.</param>
        public void AssignDocument(QFDocument document, DocumentReassignmentData data)
        {
            // An unknown class name, or a class that is not a QFDocumentClass, makes this call do
            // nothing.
            QFDocumentClass documentClass = Obnevio.BatchProcessor.BPManager.Instance.CurrentSession.ClassManager.FindDocumentClass(data.DocumentClassName) as QFDocumentClass;
            QFSessionProcessor sessionProcessor = QFManager.Instance.SessionProcessor;

            if (documentClass != null)
            {
                var doc = sessionProcessor.AssignDocument(documentClass, document, data);

                // A document is unloaded after reassignment unless SelectDocument asks for it to
                // stay open for further processing.
                if (doc != null && !data.HasOption(DocumentReassignmentData.Options.SelectDocument))
                {
                    doc.UnloadDocument();
                }

                // The class count increases only for classes that use the count token.
                if (documentClass.DocumentProperties.UsesCountToken)
                {
                    sessionProcessor.IncrementDocumentClassCount(documentClass);
                }
            }
        }

        /// <summary>
        /// Disposes the object of all resources.
        /// </summary>
        /// <param name="disposing">If <see langword="true"/> the dispose method was called
        /// explicitly, otherwise <see langword="false"/>.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

    }

    /// <summary>
    /// Provides the document reassignment data used by an instance of <see cref="DocumentReassignment"/>.
    /// </summary>
    /// <seealso cref="DocumentReassignment"/>
    [MemberwiseSerializable]
    public class DocumentReassignmentData
    {
        string documentClassName;
        /// <summary>
        /// A parameterless instance starts with AssignMetadata and MoveToFolder set.
        /// </summary>
        Options options = Options.Default;

        /// <summary>
        /// Options for the document reassignment processor.
        /// </summary>
        [System.Flags]
        public enum Options
        {
            /// <summary>
            /// No options.
            /// </summary>
            None = 0x0,
            /// <summary>
            /// Specifies whether to run document identifications.
            /// </summary>
            RunIdentifications = 0x1,
            /// <summary>
            /// Specifies whether to run document processes.
            /// </summary>
            RunProcesses = 0x2,
            /// <summary>
            /// Specifies whether to assign metadata rules.
            /// </summary>
            AssignMetadata = 0x4,
            /// <summary>
            /// Specifies whether to move the document to the specified default save folder.
            /// </summary>
            MoveToFolder = 0x8,
            /// <summary>
            /// Specifies whether to select the document afterwards to resume processing.
            /// </summary>
            SelectDocument = 0x10,
            /// <summary>
            /// Specifies the default options: <see cref="AssignMetadata"/> and <see cref="MoveToFolder"/>.
            /// </summary>
            Default = AssignMetadata | MoveToFolder
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentReassignmentData"/> class.
        /// </summary>
        public DocumentReassignmentData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentReassignmentData"/> class
        /// with the specified options.
        /// </summary>
        /// <param name="docClass">The name of the document class to reassign to.</param>
        /// <param name="runProcesses">Specifies whether to run the processes.</param>
        /// <param name="runIdentifications">Specifies whether to run the identifications.</param>
        /// <param name="assignMetadata">Specifies whether to assign metadata.</param>
        /// <param name="moveToFolder">Specifies whether to move to a folder.</param>
        public DocumentReassignmentData(string docClass, bool runProcesses, bool runIdentifications, bool assignMetadata, bool moveToFolder)
        {
            this.documentClassName = docClass;
            // Starts from None, so Default does not apply here and SelectDocument can be set only
            // later through SetOption or OptionFlags.
            this.options = Options.None;
            if (runProcesses) this.options |= Options.RunProcesses;
            if (runIdentifications) this.options |= Options.RunIdentifications;
            if (assignMetadata) this.options |= Options.AssignMetadata;
            if (moveToFolder) this.options |= Options.MoveToFolder;
        }

        /// <summary>
        /// Gets or sets the name of the document class.
        /// </summary>
        /// <value>The name of the document class.</value>
        public string DocumentClassName
        {
            get { return this.documentClassName; }
            set { this.documentClassName = value; }
        }

        /// <summary>
        /// Gets or sets the option flags that serve as the reassignment options.
        /// </summary>
        /// <value>The option flags.</value>
        public Options OptionFlags
        {
            get { return this.options; }
            set { this.options = value; }
        }

        /// <summary>
        /// Determines whether the specified option is set in the <see cref="OptionFlags"/> property.
        /// </summary>
        /// <param name="option">The option flag to test.</param>
        /// <returns><see langword="true"/> if the flag is set, otherwise <see langword="false"/>.</returns>
        public bool HasOption(Options option)
        {
            // True only when every bit in option is set; a combined value such as Default needs
            // all its flags, and None always gives true.
            return ((this.options & option) == option);
        }

        /// <summary>
        /// Sets or clears the specified option. This operation modifies the <see cref="OptionFlags"/> property.
        /// </summary>
        /// <param name="option">The option flag to set or clear.</param>
        /// <param name="set"><see langword="true"/> to set the input option in the <c>OptionFlags</c> property,
        /// otherwise <see langword="false"/>.</param>
        public void SetOption(Options option, bool set)
        {
            if (set)
            {
                this.options |= option;
            }
            else
            {
                // Clears every bit in option while leaving the others as they are.
                this.options &= ~option;
            }
        }
    }
}
