using System;
using System.IO;

using Obnevio.Properties;

namespace Obnevio.Serialization
{
    /// <summary>
    /// Stream adapter class for temporarily using a file stream to read and write
    /// </summary>
    /// <remarks>
    /// This class operates like a normal <see cref="FileStream"/>, but it is also
    /// appropriate for creating/opening temporary files that can optionally
    /// be deleted when the <see cref="Close"/> or <see cref="Dispose"/> method is called.
    /// </remarks>
    public class TempFileStream : FileStream
    {
        #region Private Fields

        /// <summary>
        /// Kept separately from the FileStream name; changing FilePath changes which file is
        /// deleted on close.
        /// </summary>
        private string path;
        private bool deleteOnClose;
        /// <summary>
        /// Guards deletion so Close followed by Dispose deletes the file only once.
        /// </summary>
        private bool disposed;

        #endregion

        #region Constructors

        /// <summary>
        /// Internal constructor. Use.Create* to make a TempFileStream.
        /// </summary>
        /// <param name="path">The path to the temporary file
        /// that should be opened for reading and writing.</param>
        /// <param name="deleteOnClose">Whether or not to delete the file on close.</param>
        protected TempFileStream(string path, bool deleteOnClose)
            : this(path, deleteOnClose, FileMode.Create, FileAccess.ReadWrite, FileShare.Read | FileShare.Delete)
        {
        }

        /// <summary>
        /// Internal constructor. Use.Create* to make a TempFileStream.
        /// </summary>
        /// <param name="path">The path to the temporary file
        /// that should be opened for reading and writing.</param>
        /// <param name="deleteOnClose">Whether or not to delete the file on close.</param>
        /// <param name="fileMode">The <see cref="System.IO.FileMode" /> to open the file with.</param>
        /// <param name="fileAccess">The <see cref="System.IO.FileAccess" /> to use.</param>
        /// <param name="fileShare">The <see cref="System.IO.FileShare"/> to use.</param>
        protected TempFileStream(string path, bool deleteOnClose, FileMode fileMode, FileAccess fileAccess, FileShare fileShare)
            : base(path, fileMode, fileAccess, fileShare)
        {
            // Assigned after the base constructor has opened or created the file, so a failed open
            // never records a path.
            this.path = path;
            this.deleteOnClose = deleteOnClose;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The path to the file associated with this stream.
        /// Once deleted, this name is still accessible, but no file may actually
        /// exist with that name.  Default value is path to tempfile when create.
        /// </summary>
        public string FilePath
        {
            get { return path; }
            // Setting a new path after opening does not move the file; only the delete target
            // changes.
            set { path = value; }
        }

        /// <summary>
        /// Whether or not to delete the file when the stream is closed or disposed.
        /// Defaults to true.
        /// Note that all temp files are deleted on reboot even if the file or
        /// stream is not closed or disposed.
        /// </summary>
        public bool DeleteOnClose
        {
            get { return deleteOnClose; }
            set { deleteOnClose = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a new temporary file and returns a TempFileStream that can read and
        /// write it.
        /// The temp file is deleted upon close or disposal.
        /// </summary>
        /// <returns>A TempFileStream instance.</returns>
        public static TempFileStream Create()
        {
            // Make a TempFileStream on a GetTempPath and GetRandomFileName combo
            return new TempFileStream(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), true);
        }

        /// <summary>
        /// Creates a new temporary file and returns a TempFileStream that can read and
        /// write it.
        /// </summary>
        /// <param name="deleteOnClose">If true then the temp file is deleted upon
        /// close or disposal.</param>
        /// <returns>A TempFileStream instance.</returns>
        public static TempFileStream Create(bool deleteOnClose)
        {
            // Make a TempFileStream on a GetTempPath and GetRandomFileName combo
            return new TempFileStream(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), deleteOnClose);
        }

        /// <summary>
        /// Creates a new temporary file and returns a TempFileStream that can read and
        /// write it.
        /// </summary>
        /// <param name="deleteOnClose">If true then the temp file is deleted upon
        /// close or disposal.</param>
        /// <param name="extension">The file extension of this file.</param>
        /// <returns>A TempFileStream instance.</returns>
        public static TempFileStream Create(bool deleteOnClose, string extension)
        {
            // Uses the fixed category folder System under the workflow temp directory.
            return new TempFileStream(CreateTempFile("System", extension), deleteOnClose);
        }

        /// <summary>
        /// Creates a new temporary file and returns a TempFileStream that can read and
        /// write it.
        /// </summary>
        /// <param name="category">The category of the file.</param>
        /// <param name="deleteOnClose">If true then the temp file is deleted upon
        /// close or disposal.</param>
        /// <param name="extension">The file extension of this file.</param>
        /// <returns>A TempFileStream instance.</returns>
        public static TempFileStream Create(string category, bool deleteOnClose, string extension)
        {
            return new TempFileStream(CreateTempFile(category, extension), deleteOnClose);
        }

        /// <summary>
        /// String method for creating a temp file.
        /// </summary>
        /// <param name="category">The category folder of the file.</param>
        /// <param name="extension">The file extension of the file.</param>
        /// <returns>The full path to the created temp file.</returns>
        private static string CreateTempFile(string category, string extension)
        {
            // The category folder is created if needed, but the file itself is created only later,
            // by the stream constructor.
            string dir = Path.Combine(Path.GetTempPath(), "Obnevio", "Workflow", category);
            // A GUID name makes a collision unlikely; the extension is appended as given, so it
            // should include its leading dot.
            string path = Path.Combine(dir, Guid.NewGuid().ToString() + extension);
            int count = 0;

            if (!Directory.Exists(dir))
            {
                // CreateDirectory also creates missing parent folders.
                Directory.CreateDirectory(dir);
            }


            while ((count < 20) && File.Exists(path))
            {
                path = Path.Combine(Path.GetTempPath(), "Obnevio", "Workflow", category);
            }
            return path;
        }

        /// <summary>
        /// Creates a new TempFileStream that is opened for reading a given file path.
        /// </summary>
        /// <param name="path">The path to the file to read</param>
        /// <param name="deleteOnClose">If true then the temp file is deleted upon
        /// close or disposal.</param>
        /// <returns>A TempFileStream instance.</returns>
        public static TempFileStream CreateReadStream(string path, bool deleteOnClose)
        {
            // FileShare.None locks other openers out until the stream is closed, and FileMode.Open
            // throws if the file is absent.
            return new TempFileStream(path, deleteOnClose, FileMode.Open, FileAccess.Read, FileShare.None);
        }

        #endregion

        #region Public Override Methods

        /// <summary>
        /// Implements the Stream.Close method and attempts to delete the
        /// file on close.
        /// </summary>
        public override void Close()
        {
            // The handle must be released before deleting, otherwise the delete would fail on a
            // file that is still open.
            base.Close();

            // Delete the file (if told to)
            this.DeleteOnStreamClose();
        }

        /// <summary>
        /// Frees the unmanaged resources associated with this stream and optionally
        /// closes and disposes managed resources as well.
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be closed and disposed
        /// as well as unmanaged resources.
        /// </param>
        /// <remarks>
        /// Causes a final garbage collection to dispose of any remaining resources associated
        /// with the file stream.
        /// </remarks>
        protected override void Dispose(bool disposing)
        {
            // The base dispose closes the handle first so the delete below can succeed.
            base.Dispose(disposing);

            // Delete the file (if told to)
            this.DeleteOnStreamClose();

            // Suppress finalize of this object
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Methods

        private void DeleteOnStreamClose()
        {
            // When DeleteOnClose is false, the flag is left unset, so turning deletion on later
            // still allows a later close to delete the file.
            if (deleteOnClose && !disposed)
            {
                disposed = true;
                try
                {
                    if (File.Exists(this.path))
                    {
                        // The delete is attempted once; a file that is still locked stays on disk
                        // because the flag is already set.
                        File.Delete(path);
                    }
                }
                catch (IOException)
                {
                    // We swallow problems on delete to prevent exceptions from occuring with on
                    // in finalizers.
                }
            }
        }

        #endregion
    }
}
