namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    using System;
    using Base;
    using Base.Utility;

    /// <summary>
    /// Holds the three file paths of one comparison. Dispose deletes each file only when the temp
    /// file manager has it on its delete list; other files stay on disk.
    /// </summary>
    public class DocumentComparisonTask : IDisposable
    {
        public DocumentComparisonTask(string baseFile, string modifiedFile, string diffFile)
        {
            BaseFile = baseFile;
            ModifiedFile = modifiedFile;
            DiffFile = diffFile;
        }

        /// <summary>
        /// Gets or sets the base file
        /// </summary>
        public string BaseFile { get; private set; }

        /// <summary>
        /// Gets or sets the compare file
        /// </summary>
        public string ModifiedFile { get; private set; }

        /// <summary>
        /// Gets or sets the diff output
        /// </summary>
        public string DiffFile { get; private set; }

        public void Dispose()
        {
            TempFileManager.Instance.DeleteFileIfInDeleteList(BaseFile);
            TempFileManager.Instance.DeleteFileIfInDeleteList(ModifiedFile);
            TempFileManager.Instance.DeleteFileIfInDeleteList(DiffFile);
        }
    }
}
