/*
 * Declares document lookups and operations addressed by entry id, path or parent folder. These
 * cover creating documents, fetching document and page info, reading the electronic document or
 * page parts as streams, managing persistent locks, and checking version groups and checksums.
 * Every member takes an ISession parameter instead of the factory holding one, so the caller picks
 * the session on each call.
 */
using Obnevio.RepositoryAccess.Upload;
using System;
using System.Collections.Generic;
using System.IO;

namespace Obnevio.RepositoryAccess
{
    public interface IDocumentFactory
    {
        /// <summary>
        /// All three Create overloads return an int. This is the only overload that leaves the
        /// volume unspecified.
        /// </summary>
        int Create(FolderInfo parentFolder, string name, EntryNameOption options, ISession session);

        int Create(FolderInfo parentFolder, string name, string volumeName, EntryNameOption options, ISession session);

        int Create(string documentPath, string volumeName, EntryNameOption options, ISession session);

        /// <summary>
        /// The extent defaults to LockExtent.All when omitted.
        /// </summary>
        IPersistentLock CreatePersistentLock(DocumentInfo doc, string comment, ISession session, LockExtent extent = LockExtent.All);

        AlternateEdoc GetAlternateEdoc(int entryId, string altEdocName, ISession session);

        IDocumentInfo GetDocumentInfo(FolderInfo parentFolder, string docName, ISession session);

        IDocumentInfo GetDocumentInfo(int entryId, ISession session);

        IDocumentInfo GetDocumentInfo(string path, ISession session);

        PageInfo GetPageInfo(int entryId, int pageNum, ISession session);

        PageInfoReader GetPageInfos(int entryId, PageRange pageRange, ISession session);

        PageInfoReader GetPageInfos(int entryId, PageSet pageSet, ISession session);

        PageInfoReader GetPageInfos(int entryId, ISession session);

        IPersistentLock GetPersistentLock(int entryId, ISession session);

        /// <summary>
        /// GetPersistentLock yields a single lock while this yields a list, so code that needs
        /// every lock on an entry should use this one.
        /// </summary>
        IList<IPersistentLock> GetPersistentLocks(int entryId, ISession session);

        TagWatermarkCollection GetTagWatermarks(int entryId, ISession session);

        void Index(int entryId, ISession session);

        /// <summary>
        /// The content type comes back as an out parameter next to the stream. ReadEdocRange does
        /// the same but limits the read with a StreamRange.
        /// </summary>
        ObnevioReadStream ReadEdoc(int entryId, out string contentType, ISession session);

        ObnevioReadStream ReadEdocRange(int entryId, StreamRange byteRange, out string contentType, ISession session);

        /// <summary>
        /// Retrieves the WordLocationsReader of a specified page number.
        /// </summary>
        /// <param name="entryId">the entry Id</param>
        /// <param name="pageNum">The page number.</param>
        /// <param name="session"></param>
        /// <returns></returns>
        WordLocationsReader ReadLocationsPagePart(
            int entryId,
            int pageNum,
            ISession session);

        /// <summary>
        /// locformat defaults to LocationDataFormat.Binary when omitted. ReadPagePartById below
        /// identifies the page by its long page id instead of its number.
        /// </summary>
        ObnevioReadStream ReadPagePart(
            int entryId,
            int pageNum,
            PagePart pagePart,
            ISession session,
            LocationDataFormat locformat = LocationDataFormat.Binary);

        ObnevioReadStream ReadPagePartById(int entryId, long pageId, PagePart pagePart, ISession session);

        ObnevioReadStream ReadPagePartRange(
            int entryId,
            int pageNum,
            PagePart pagePart,
            StreamRange byteRange,
            ISession session);

        /// <summary>
        /// The Range forms add a StreamRange to limit the bytes read, keyed by page number or by
        /// long page id.
        /// </summary>
        ObnevioReadStream ReadPagePartRangeById(
            int entryId,
            long pageId,
            PagePart pagePart,
            StreamRange byteRange,
            ISession session);

        StreamReader ReadTextPagePart(int entryId, int pageNum, ISession session);

        WordsReader ReadTextPagePartAsWords(int entryId, int pageNum, ISession session);

        Thumbnail ReadThumbnailPagePart(int entryId, int pageNum, ISession session);

        VersionGroup TryGetVersionGroup(int entryId, ISession session);

        DocumentChecksumReport VerifyChecksums(int entryId, ISession session);
    }
}
