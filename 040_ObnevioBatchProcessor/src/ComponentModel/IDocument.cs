using System.Collections.Generic;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Represents a document made up of pages.
    /// </summary>
    public interface IDocument : IRevisionItem, ISessionItem, INamedItem, IList<Page>, ICompositeImageItem, IStorageItem, IValidatedItem, IValidatableItem, IBookmark
    {
        /// <summary>
        /// The document's name, settable as for any named item.
        /// </summary>
        new string Name { get; set; }

        /// <summary>
        /// The number of pages (the same count as the image count).
        /// </summary>
        new int Count { get; }

        /// <summary>
        /// The page at the index (the same item as the image at that index).
        /// </summary>
        new Page this[int index] { get; set; }

        /// <summary>
        /// The folder path of the document.
        /// </summary>
        string FolderPath { get; set; }

        /// <summary>
        /// The pages as an enumeration, alongside the IList of pages.
        /// </summary>
        IEnumerable<Page> Pages { get; }

        TemplateProperties Template { get; set; }

        Tags Tags { get; set; }

        VolumeProperties Volume { get; set; }

        TokenDictionary Tokens { get; }

        DocumentClass DocumentClass { get; }

        string DocumentClassName { get; }

        /// <summary>
        /// A byte-sized id, so at most 256 values are possible.
        /// </summary>
        byte DocumentClassId { get; set; }

        BPFields Fields { get; set; }

        SendingDocumentOptions SendingDocumentOptions { get; set; }

        MetadataUpdateOptions MetadataUpdateOptions { get; set; }

        UpdatePageOptions UpdatePageOptions { get; set; }

        IDictionary<string, string> DocumentProperties { get; }

        bool HasBookmarkedPages { get; set; }

        /// <summary>
        /// Appends the pages of the other document; clone decides whether copies are added.
        /// </summary>
        void AppendPages(IDocument document, bool clone);

        void AssignProperties(object documentProperties);

        bool CanDrop(IDocument targetDoc);

        /// <summary>
        /// Copies the document starting at the given page index; movePages decides whether pages
        /// are moved instead of copied.
        /// </summary>
        IDocument CreateCopy(bool metadata, bool movePages, int indexOfFirstPage);

        /// <summary>
        /// Same as the copy above, but for an explicit list of pages.
        /// </summary>
        IDocument CreateCopy(bool metadata, bool movePages, List<Page> pages);

        DocumentProperties CreateDocumentProperties();

        /// <summary>
        /// Inserts the given image items at the insertion point.
        /// </summary>
        void InsertImageRange(int insertionPoint, IImageItem[] itemsToMove);

        /// <summary>
        /// The page index of the item within this document.
        /// </summary>
        int IndexOf(ISessionItem pageItem);

        Page CreatePage();
    }
}
