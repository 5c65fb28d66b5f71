using System;
using System.IO;
using System.Windows.Forms;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;
using IoUtility = System.IO.Path;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// The base class for importing document data from an external resource into a <see cref="SampleImage"/>.
    /// </summary>
    public class SampleImageImporter : IDisposable
    {
        private static SampleImageImportOptions defaultImportOptions;
        private static string defaultImportPath;

        /// <summary>
        /// Gets or sets the initial directory path for the open file dialog. 
        /// </summary>
        /// <value><b>System.Environment.SpecialFolder.MyPictures</b>  is the default value.</value>
        public static string DefaultImportPath
        {
            get
            {
                // Empty is treated like unset, so assigning an empty string restores the Pictures
                // folder on the next read.
                if (String.IsNullOrEmpty(defaultImportPath))
                {
                    defaultImportPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                }
                return defaultImportPath;
            }
            set { defaultImportPath = value; }
        }

        public static SampleImageImportOptions DefaultImportOptions
        {
            get
            {
                // Lazily created and shared by every importer; changing it alters the defaults for
                // all later imports.
                if (defaultImportOptions == null) { defaultImportOptions = new SampleImageImportOptions(); }
                return defaultImportOptions;
            }
            set { defaultImportOptions = value; }
        }

        /// <summary>
        /// Scans a new <see cref="SampleImage"/>  and marks it as modified in the current session.
        /// </summary>
        /// <returns>A <see cref="SampleImage"/>  that was scanned.</returns>
        public virtual SampleImage ScanNewSampleImage()
        {
            // A null page means nothing was scanned, and the method then returns null without
            // touching the session.
            Page page = BPManager.Instance.SessionProcessor.ScanSinglePage();
            if (page != null)
            {
                string image = page.ImageFile;
                string text = page.TextFile;
                string loc = page.LocationFile;
                // The sample is created before the source files are deleted, because it is built
                // from them.
                SampleImage sample = CreateNewSampleImage(image, text, loc);
                // Remove original files - the sample image contains pointers to copies of these in session folder
                if (!String.IsNullOrEmpty(image)) { TryDelete(image); }
                if (!String.IsNullOrEmpty(text)) { TryDelete(text); }
                if (!String.IsNullOrEmpty(loc)) { TryDelete(loc); }
                // Without a current session the sample is returned but not marked modified.
                if (BPManager.Instance.CurrentSession != null)
                {
                    BPManager.Instance.CurrentSession.MarkModified(sample);
                }
                return sample;
            }
            return null;
        }
        private static void TryDelete(string file)
        {
            try
            {
                File.Delete(file);
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Shows a file dialog box to allow importing of sample image.
        /// </summary>
        /// <returns>The new <see cref="SampleImage"/> instance.</returns>
        public virtual SampleImage ImportNewSampleImage()
        {
            return ImportNewSampleImage(BPManager.Instance.MainForm, DefaultImportOptions);
        }

        /// <overloads>
        /// Shows the a file dialog box to allow importing of a sample image.
        /// </overloads>
        /// <summary>
        /// Shows a file dialog box to allow importing of sample image and sets
        /// the owning window.
        /// </summary>
        /// <param name="parentWindow">Owning window of the dialog box.</param>
        /// <returns>The new <see cref="SampleImage"/> instance.</returns>
        public SampleImage ImportNewSampleImage(IWin32Window parentWindow)
        {
            return ImportNewSampleImage(parentWindow, DefaultImportOptions);
        }

        /// <summary>
        /// Shows a file dialog box to allow importing of sample image.
        /// </summary>
        /// <param name="options">The <see cref="SampleImageImportOptions"/> to use for import. </param>
        /// <returns>
        /// The <see cref="SampleImage"/> with import information.
        /// </returns>
        public SampleImage ImportNewSampleImage(SampleImageImportOptions options)
        {
            return ImportNewSampleImage(BPManager.Instance.MainForm, options);
        }

        /// <summary>
        /// Imports a new sample image in the provided window with the provided options..
        /// </summary>
        /// <param name="window">The owing window of the file import dialog.</param>
        /// <param name="options">The <see cref="SampleImageImportOptions"/> to use for import.</param>
        /// <returns>
        /// A new <see cref="SampleImage"/>  if the import was successful, 
        /// otherwise returns <b>null</b>.
        /// </returns>
        public virtual SampleImage ImportNewSampleImage(IWin32Window window, SampleImageImportOptions options)
        {
            // A blank sample is created up front and discarded if the dialog is cancelled or
            // suppressed.
            SampleImage document = CreateNewSampleImage();
            if (ImportSampleImage(window, document, options))
            {
                return document;
            }
            return null;
        }

        /// <overloads>
        /// Import the specified <see cref="SampleImage"/>.
        /// </overloads>
        /// <summary>
        /// Imports a document into the existing document instance.
        /// </summary>
        /// <param name="sampleImage">The <see cref="SampleImage"/> to import into.</param>
        /// <returns>
        /// <b>True</b>  if the import was successful, otherwise <b>false</b>.
        /// </returns>
        public bool ImportSampleImage(SampleImage sampleImage)
        {
            return ImportSampleImage(BPManager.Instance.MainForm, sampleImage, DefaultImportOptions);
        }

        /// <summary>
        /// Imports a document into the existing document instance.
        /// </summary>
        /// <param name="sampleImage">The <see cref="SampleImage"/> to import data into.</param>
        /// <param name="options">The <see cref="SampleImageImportOptions"/> to use for importing.</param>
        /// <returns>
        /// <b>True</b>  if the import was successful, otherwise <b>false</b>.
        /// </returns>
        public bool ImportSampleImage(SampleImage sampleImage, SampleImageImportOptions options)
        {
            return ImportSampleImage(BPManager.Instance.MainForm, sampleImage, options);
        }

        /// <summary>
        /// Imports a document into a specified window and the existing document instance.
        /// </summary>
        /// <param name="window">The parent dialog window for the file dialog.</param>
        /// <param name="sampleImage">The <see cref="SampleImage"/> to import data into.</param>
        /// <param name="options">The <see cref="SampleImageImportOptions"/> to use for importing.</param>
        /// <returns>
        /// <b>True</b>  if the import was successful, otherwise <b>false</b>.
        /// </returns>
        public virtual bool ImportSampleImage(IWin32Window window, SampleImage sampleImage, SampleImageImportOptions options)
        {
            if (sampleImage == null)
            {
                throw ER.NewArgumentNullException("sampleImage");
            }
            // if no parent, set it to the main dialog
            if (window == null)
            {
                window = BPManager.Instance.MainForm;
            }
            if (options == null)
            {
                options = DefaultImportOptions;
            }
            // The dialog is disposed on every path, including when OnBeforeShowFileDialog cancels.
            using (FileDialog fileDialog = CreateFileDialog(options))
            {
                // A derived class returning false here makes the import fail without showing
                // anything.
                if (OnBeforeShowFileDialog(fileDialog, sampleImage, options))
                {
                    DialogResult result = ShowFileDialog(fileDialog, window, sampleImage, options);
                    return OnAfterShowFileDialog(fileDialog, result, sampleImage, options);
                }
            }
            return false;
        }

        /// <summary>
        /// Disposes the resources being used by this <see cref="SampleImageImporter"/>.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="SampleImage"/> class to represent the
        /// parameters set for the import.
        /// </summary>
        /// <returns>The newly created <see cref="SampleImage"/>.</returns>
        protected virtual SampleImage CreateNewSampleImage()
        {
            return new SampleImage();
        }
        protected virtual SampleImage CreateNewSampleImage(string imageFile, string textFile, string locFile)
        {
            return new SampleImage(imageFile, textFile, locFile, true);
        }

        /// <summary>
        /// Creates a new intance of the <see cref="FileDialog"/> class.
        /// </summary>
        /// <returns>A new open file dialog configured with the specified options.</returns>
        protected virtual FileDialog CreateFileDialog(SampleImageImportOptions options)
        {
            return new OpenFileDialog()
            {
                AddExtension = options.AddExtension,
                DefaultExt = options.Extension,
                CheckFileExists = options.CheckFileExists,
                Title = options.Title,
                Filter = options.Filter,
                InitialDirectory = DefaultImportPath,
                RestoreDirectory = true
            };
        }

        /// <summary>
        /// Allows a derived class to modify the <see cref="FileDialog"/> before it is shown.
        /// </summary>
        /// <param name="filedDialog">The dialog that will be shown.</param>
        /// <param name="sampleImage">The <see cref="SampleImage"/> that the import data will be placed in.</param>
        /// <param name="options">The <see cref="SampleImageImportOptions"/> to use when import the file.</param>
        /// <returns><b>True</b>  if the dialog should be shown.</returns>
        protected virtual bool OnBeforeShowFileDialog(FileDialog filedDialog, SampleImage sampleImage, SampleImageImportOptions options)
        {
            return true;
        }

        /// <summary>
        /// Shows the file dialog located on the provided <see cref="IWin32Window"/>.
        /// </summary>
        /// <param name="fileDialog">The dialog box to show.</param>
        /// <param name="parent">
        /// An <see cref="IWin32Window"/>  that represents the top-level window that 
        /// will own the modal dialog box.
        /// </param>
        /// <param name="sampleImage">The document to import.</param>
        /// <param name="options">The <see cref="SampleImageImportOptions"/> to use when importing.</param>
        /// <returns>A <see cref="DialogResult"/>  based on the action from the dialog box.</returns>
        protected virtual DialogResult ShowFileDialog(FileDialog fileDialog, IWin32Window parent, SampleImage sampleImage, SampleImageImportOptions options)
        {
            return fileDialog.ShowDialog(parent);
        }

        /// <summary>
        /// Allows the importer to validate its' options or process the results of the import.
        /// </summary>
        /// <param name="fileDialog">The dialog box to show.</param>
        /// <param name="result">The result of showing the <paramref name="fileDialog"/>.</param>
        /// <param name="sampleImage">The <see cref="SampleImage"/>  used during the import.</param>
        /// <param name="options">The <see cref="SampleImageImportOptions"/> used during the import.</param>
        /// <returns><b>True</b>  if a file was selected.</returns>
        protected virtual bool OnAfterShowFileDialog(FileDialog fileDialog, DialogResult result, SampleImage sampleImage, SampleImageImportOptions options)
        {
            if (result == DialogResult.OK)
            {
                // Remembers the chosen folder so the next dialog starts there, for all importers.
                DefaultImportPath = IoUtility.GetDirectoryName(fileDialog.FileName);

                // Extension "txt" is compared without a dot, while the file check uses ".txt" and
                // is case-sensitive, so "A.TXT" is treated as an image unless the option says txt.
                if (options.Extension == "txt" || IoUtility.GetExtension(fileDialog.FileName) == ".txt")
                {
                    sampleImage.TextFile = fileDialog.FileName;
                }
                else
                {
                    sampleImage.ImageFile = fileDialog.FileName;
                }
            }

                return result == DialogResult.OK;
        }

        /// <summary>
        /// Disposes this instance of the <see cref="SampleImageImporter"/> class and disposses or
        /// releases only unmanaged resources if the <paramref name="disposing"/> value is true.
        /// </summary>
        /// <param name="disposing">Indicates whether or not the object is disposing and should release unmanaged
        /// resources.</param>
        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class SampleImageImportOptions
    {
        /// <summary>
        /// Defaults come from resources, so they follow the UI culture in effect when the options
        /// are created.
        /// </summary>
        private string extension = Resources.ImportSampleImageDefaultExt;
        private string title = Resources.ImportSampleImageTitle;
        private string filter = Resources.ImportSampleImageFilter;
        private bool checkFileExists = true;
        private bool addExtension = true;

        /// <summary>
        /// Gets or sets the default extension of the file to import.
        /// </summary>
        /// <value>The extension used by the import dialog when none is given.</value>
        public string Extension
        {
            get { return this.extension; }
            set { this.extension = value; }
        }

        /// <summary>
        /// Gets or sets the title of the import dialog.
        /// </summary>
        /// <value>The title for the dialog box.</value>
        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        /// <summary>
        /// Gets or sets a value to filter the files that will be displayed in the import dialog.
        /// </summary>
        /// <value>A standard Windows Explorer file filter.</value>
        /// <remarks>
        /// The format of the string is any number of <b>description|filter</b>  pairs.
        /// For instance to have a filter that will allow for PDFs and TIFFs the string would be <b>PDF|*.pdf| TIFF | *.tif | TIFF | *.tiff</b>. This will allow for the filter
        /// box to show the descriptions <b>PDF</b>, <b>TIFF</b> and <b>TIFF</b>  where as when the 
        /// filter is being applied it will be <b>*.pdf|*.tif|*.tiff</b>.
        /// </remarks>
        public string Filter
        {
            get { return this.filter; }
            set { this.filter = value; }
        }

        /// <summary>
        /// Gets or sets a value to enforce the file must exist when selected.
        /// </summary>
        /// <value><b>True</b>  makes the dialog warn when a file that does not exist is selected.</value>
        public bool CheckFileExists
        {
            get { return this.checkFileExists; }
            set { this.checkFileExists = value; }
        }

        /// <summary>
        /// Gets or sets a value to enforce that the user must add a file extension to the file.
        /// </summary>
        /// <value>If true, appends the extension set in <see cref="SampleImageImportOptions.Extension"/>  to the file name if is not set.</value>
        public bool AddExtension
        {
            get { return this.addExtension; }
            set { this.addExtension = value; }
        }
    }
}
