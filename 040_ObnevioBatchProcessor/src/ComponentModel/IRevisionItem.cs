namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// An item of the document revision tree (repository, folder, document, page): what the
    /// storing, counting and navigation code walks.
    /// </summary>
    public interface IRevisionItem : ISessionItem
    {
        string Name { get; }

        /// <summary>
        /// The page, document and invalid-document totals of the item.
        /// </summary>
        RevisionStats Stats { get; }

    }
}
