namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Statistics for a a folder. This inteface represents information about a single folder.
    /// </summary>
    public interface IFolderStatistics
    {
        /// <summary>
        /// Sizes are long while most counts are int; PageCount alone is a long count. Totals summed
        /// across many folders should be kept in long.
        /// </summary>
        long AttachmentFileSize { get; }

        int ChildFolderCount { get; }

        int DocumentCount { get; }

        /// <summary>
        /// Gets the number of electronic files.
        /// </summary>
        int ElectronicFileCount { get; }

        long ElectronicFileSize { get; }

        long ImageFileSize { get; }

        int ImagePageCount { get; }

        int IndexedChildEntryCount { get; }

        long LocationFileSize { get; }

        long PageCount { get; }

        int ShortcutCount { get; }

        int TemplateCount { get; }

        long TextFileSize { get; }

        int TextPageCount { get; }

        long ThumbnailFileSize { get; }

        long TotalFileSize { get; }

        long TotalPageFileSize { get; }
    }
}
