/*
 * Presents the static Document class through IDocumentFactory, covering creation, lookup,
 * persistent locks, edoc and page-part reads, tag watermarks and checksum checks. Methods forward
 * their arguments and ISession unchanged and return Document's results as is. The one exception is
 * GetPersistentLocks, which copies Document's result into a new list. Streams and readers go
 * straight to the caller, and this class closes none of them and holds no fields.
 */
namespace Obnevio.RepositoryAccess
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Obnevio.HttpClient;
    using Obnevio.RepositoryAccess.Service;
    using Newtonsoft.Json.Linq;

    public class DocumentFactory : IDocumentFactory
    {
        /// <inheritdoc/>
        public int Create(FolderInfo parentFolder, string name, EntryNameOption options, ISession session)
        {
            // Creates under an existing FolderInfo and passes no volume name, so Document's own
            // choice applies. The int result is Document.Create's.
            return Document.Create(parentFolder, name, options, session);
        }

        /// <inheritdoc/>
        public int Create(FolderInfo parentFolder, string name, string volumeName, EntryNameOption options, ISession session)
        {
            // Adds an explicit volumeName to the folder-and-name form.
            return Document.Create(parentFolder, name, volumeName, options, session);
        }

        /// <inheritdoc/>
        public int Create(string documentPath, string volumeName, EntryNameOption options, ISession session)
        {
            // Names the target by a full documentPath instead of a parent folder plus name.
            return Document.Create(documentPath, volumeName, options, session);
        }

        /// <inheritdoc/>
        public IPersistentLock CreatePersistentLock(DocumentInfo doc, string comment, ISession session, LockExtent extent = LockExtent.All)
        {
            // extent defaults to LockExtent.All only for callers typed as DocumentFactory, because
            // interface callers get the interface's default.
            return Document.CreatePersistentLock(doc, comment, session, extent);
        }

        /// <inheritdoc/>
        public IDocumentInfo GetDocumentInfo(string path, ISession session)
        {
            return Document.GetDocumentInfo(path, session);
        }

        /// <inheritdoc/>
        public IDocumentInfo GetDocumentInfo(int entryId, ISession session)
        {
            return Document.GetDocumentInfo(entryId, session);
        }

        /// <inheritdoc/>
        public IDocumentInfo GetDocumentInfo(FolderInfo parentFolder, string docName, ISession session)
        {
            return Document.GetDocumentInfo(parentFolder, docName, session);
        }

        /// <inheritdoc/>
        public IPersistentLock GetPersistentLock(int entryId, ISession session)
        {
            return Document.GetPersistentLock(entryId, session);
        }

        /// <inheritdoc/>
        public IList<IPersistentLock> GetPersistentLocks(int entryId, ISession session)
        {
            // Cast checks each element as ToList enumerates it: an element that is not an
            // IPersistentLock throws InvalidCastException, and a null result makes Cast throw
            // ArgumentNullException. The list is a new copy, so three locks in give a three-item
            // list in the same order, and editing it does not touch Document's collection.
            return Document.GetPersistentLocks(entryId, session).Cast<IPersistentLock>().ToList();
        }

        /// <inheritdoc/>
        public VersionGroup TryGetVersionGroup(int entryId, ISession session)
        {
            // Whatever Document.TryGetVersionGroup returns, null included, is handed back
            // unchanged.
            return Document.TryGetVersionGroup(entryId, session);
        }

        /// <inheritdoc/>
        public void Index(int entryId, ISession session)
        {
            Document.Index(entryId, session);
        }

        /// <inheritdoc/>
        public ObnevioReadStream ReadEdoc(int entryId, out string contentType, ISession session)
        {
            // C# requires Document.ReadEdoc to assign contentType before it returns normally, so
            // the value the caller sees is always Document's.
            return Document.ReadEdoc(entryId, out contentType, session);
        }

        /// <inheritdoc/>
        public ObnevioReadStream ReadEdocRange(int entryId, StreamRange byteRange, out string contentType, ISession session)
        {
            // byteRange is passed as given and is not checked against the edoc's length here.
            return Document.ReadEdocRange(entryId, byteRange, out contentType, session);
        }

        /// <inheritdoc/>
        public PageInfo GetPageInfo(int entryId, int pageNum, ISession session)
        {
            return Document.GetPageInfo(entryId, pageNum, session);
        }

        /// <inheritdoc/>
        public PageInfoReader GetPageInfos(int entryId, ISession session)
        {
            // The three GetPageInfos overloads select all pages, a PageRange or a PageSet, and
            // each returns Document's reader directly.
            return Document.GetPageInfos(entryId, session);
        }

        /// <inheritdoc/>
        public PageInfoReader GetPageInfos(int entryId, PageRange pageRange, ISession session)
        {
            return Document.GetPageInfos(entryId, pageRange, session);
        }

        /// <inheritdoc/>
        public PageInfoReader GetPageInfos(int entryId, PageSet pageSet, ISession session)
        {
            return Document.GetPageInfos(entryId, pageSet, session);
        }

        /// <inheritdoc/>
        public WordLocationsReader ReadLocationsPagePart(int entryId, int pageNum, ISession session)
        {
            return Document.ReadLocationsPagePart(entryId, pageNum, session);
        }

        /// <inheritdoc/>
        public StreamReader ReadTextPagePart(int entryId, int pageNum, ISession session)
        {
            return Document.ReadTextPagePart(entryId, pageNum, session);
        }

        /// <inheritdoc/>
        public WordsReader ReadTextPagePartAsWords(int entryId, int pageNum, ISession session)
        {
            return Document.ReadTextPagePartAsWords(entryId, pageNum, session);
        }

        /// <inheritdoc/>
        public Thumbnail ReadThumbnailPagePart(int entryId, int pageNum, ISession session)
        {
            return Document.ReadThumbnailPagePart(entryId, pageNum, session);
        }

        /// <inheritdoc/>
        public ObnevioReadStream ReadPagePart(int entryId, int pageNum, PagePart pagePart, ISession session, LocationDataFormat locformat = LocationDataFormat.Binary)
        {
            // locformat defaults to Binary for callers typed as DocumentFactory; it is passed
            // along even for page parts that may not use it.
            return Document.ReadPagePart(entryId, pageNum, pagePart, session, locformat);
        }

        /// <inheritdoc/>
        public ObnevioReadStream ReadPagePartById(int entryId, long pageId, PagePart pagePart, ISession session)
        {
            // Addresses the page by a long pageId instead of by page number.
            return Document.ReadPagePartById(entryId, pageId, pagePart, session);
        }

        /// <inheritdoc/>
        public ObnevioReadStream ReadPagePartRange(int entryId, int pageNum, PagePart pagePart, StreamRange byteRange, ISession session)
        {
            // Combines a page number with a byte range and passes both unchanged.
            return Document.ReadPagePartRange(entryId, pageNum, pagePart, byteRange, session);
        }

        /// <inheritdoc/>
        public ObnevioReadStream ReadPagePartRangeById(int entryId, long pageId, PagePart pagePart, StreamRange byteRange, ISession session)
        {
            return Document.ReadPagePartRangeById(entryId, pageId, pagePart, byteRange, session);
        }

        /// <inheritdoc/>
        public TagWatermarkCollection GetTagWatermarks(int entryId, ISession session)
        {
            return Document.GetTagWatermarks(entryId, session);
        }

        /// <inheritdoc/>
        public AlternateEdoc GetAlternateEdoc(int entryId, string altEdocName, ISession session)
        {
            return Document.GetAlternateEdoc(entryId, altEdocName, session);
        }

        /// <inheritdoc/>
        public DocumentChecksumReport VerifyChecksums(int entryId, ISession session)
        {
            // Returns Document's checksum report and does not look at it here.
            return Document.VerifyChecksums(entryId, session);
        }
    }
}
