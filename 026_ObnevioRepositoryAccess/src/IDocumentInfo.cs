using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Records;
using Obnevio.RepositoryAccess.Upload;
using System;
using System.IO;
using System.Security;
using System.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A live document entry. Page numbers are one based. Members declared with new replace the
    /// base versions so they return the writable page and annotation types.
    /// </summary>
    public interface IDocumentInfo : IEntryInfo, ISecureObnevioObject, IObnevioObject, IDisposable, IDocumentContents
    {
        /// <summary>
        /// Byte size of the attached electronic file, if there is one.
        /// </summary>
        long ElecDocumentSize { get; }

        string Extension { get; set; }

        DateTime ElecDocumentLastModifiedUtc { get; set; }

        DateTime ElecDocumentLastModified { get; set; }

        /// <summary>
        /// Gets a bool indicating whether an edoc exists.
        /// </summary>
        /// <value>Returns true if an edoc exists and false otherwise.</value>
        bool IsElectronicDocument { get; }

        /// <summary>
        /// True when the document is designated as a record; see SetRecord and UnsetRecord.
        /// </summary>
        bool IsRecord { get; }

        /// <summary>
        /// Gets or sets the MIME type of the electronic document.
        /// </summary>
        /// <value>
        /// Returns a string containing the MIME type of the document.
        /// </value>
        string MimeType { get; set; }

        /// <summary>
        /// Gets the page count of the HEAD revision of a document
        /// </summary>
        /// <value>The page count.</value>
        int PageCount { get; }

        /// <summary>
        /// A page set covering every page of the head revision.
        /// </summary>
        PageSet AllPages { get; }

        /// <summary>
        /// Gets the persistent lock on this entry.
        /// </summary>
        /// <value>
        /// The persistent lock.  There is at most one persistent lock
        /// associated with an entry returned here.  Null if no persistent
        /// lock exists on this entry.
        /// </value>
        IPersistentLock PersistentLock { get; }

        /// <summary>
        /// Gets a bool indicating whether the document is persistently locked.
        /// </summary>
        /// <value>Returns true if the document is persistently locked and false otherwise.</value>
        bool IsPersistentlyLocked { get; }

        /// <summary>
        /// Gets a bool indicating whether the document is checked out.
        /// </summary>
        /// <value>Returns true if the document is checked out and false otherwise.</value>
        bool IsCheckedOut { get; }

        /// <summary>
        /// Gets the current version.
        /// </summary>
        int CurrentVersion { get; }

        /// <summary>
        /// Gets the SID of the account that check the document out.
        /// </summary>
        /// <value>The checked out by.</value>
        SecurityIdentifier CheckedOutBy { get; }

        /// <summary>
        /// Gets the ObnevioSid that has this document checked out.
        /// </summary>
        MileVia.Security.Principal.LFSecurityIdentifier LFCheckedOutBy { get; }

        /// <summary>
        /// Returns a bool indicating if a document is under version control.
        /// </summary>
        bool IsUnderVersionControl { get; }

        /// <summary>
        /// Creates a document as a child of an existing folder in the repository.
        /// </summary>
        /// <param name="parent">The parent folder in which the new document will be created.</param>
        /// <param name="name">The name of the new document.</param>
        /// <param name="volumeName">The volume on which to create the document.</param>
        /// <param name="options">Additional options for the document.</param>
        void Create(IFolderInfo parent, string name, string volumeName, EntryNameOption options);

        /// <summary>
        /// Creates a document from the given content; createdContent receives the content as the
        /// repository stored it.
        /// </summary>
        void Create(CreateDocumentContent documentContent, out CreateDocumentContent createdContent);

        void Create(string path, string volumeName, EntryNameOption options);

        /// <summary>
        /// Append a page to this document, and return it.
        /// </summary>
        /// <returns>
        /// the page that was appended
        /// </returns>
        IPageInfo AppendPage();

        /// <summary>
        /// Copies pages into the destination document, inserting them at destPageNum. The overloads
        /// without copyAnnotations leave its value to the implementation.
        /// </summary>
        void CopyPagesTo(PageRange pageRange, IDocumentInfo destination, int destPageNum);

        void CopyPagesTo(
                    PageRange pageRange,
                    IDocumentInfo destination,
                    int destPageNum,
                    bool copyAnnotations);

        void CopyPagesTo(
                PageSet pageSet,
                IDocumentInfo destination,
                int destPageNum);

        void CopyPagesTo(
                    PageSet pageSet,
                    IDocumentInfo destination,
                    int destPageNum,
                    bool copyAnnotations);

        /// <summary>
        /// Deletes the page in this document specified by the given page number.
        /// </summary>
        /// <param name="pageNum">The page number, one based.</param>
        void DeletePage(int pageNum);

        /// <summary>
        /// Deletes the pages specified in the page set.
        /// </summary>
        /// <param name="pageSet">The page set.</param>
        void DeletePages(PageSet pageSet);

        /// <summary>
        /// Deletes the pages indicated in this page range.
        /// </summary>
        /// <param name="pageRange">The page range.</param>
        void DeletePages(PageRange pageRange);

        /// <summary>
        /// The options control how the pages are deleted.
        /// </summary>
        void DeletePage(int pageNum, PageDeletionOptions options);

        void DeletePages(PageSet pageSet, PageDeletionOptions options);

        void DeletePages(PageRange pageRange, PageDeletionOptions options);

        /// <summary>
        /// Designates this document as a record in the repository.  This implies that this
        /// document is not a template control document, or one document version of many
        /// in a version control scenario.
        /// </summary>
        /// <exception cref="InvalidOperationException">If the document is a template
        /// control document or one of many documents in a version control scenario.</exception>
        void SetRecord();

        /// <summary>
        /// Deletes the records management designation of this document.
        /// </summary>
        void UnsetRecord();

        /// <summary>
        /// Returns the records management properties; it is meaningful when IsRecord is true.
        /// </summary>
        IRecordProperties GetRecordProperties();

        /// <summary>
        /// Tries the get version group.
        /// </summary>
        /// <returns>version group</returns>
        VersionGroup TryGetVersionGroup();

        /// <summary>
        /// Inserts the page.
        /// </summary>
        /// <param name="newPageNumber">The new page number.</param>
        /// <returns>page</returns>
        IPageContents InsertPage(int newPageNumber);

        /// <summary>
        /// Widens the extent of an existing lock to the given extent.
        /// </summary>
        void ExpandLockExtent(LockExtent lextent);

        /// <summary>
        /// Releases every persistent lock on this entry.
        /// </summary>
        void UnlockAllPlocks();

        /// <summary>
        /// Locks this document persistently.
        /// </summary>
        /// <param name="comment">Comment that will be associated with the lock. This comment will displayed in Windows client.</param>
        /// <param name="lockExtent">Optional. A <b>LockExtent</b> flag specifying what should be persistently locked.</param>
        /// <returns>An object representing the persistent lock.  If this lock needs to be maintained, you must 
        /// retain the ID of the lock returned.</returns>
        IPersistentLock LockPersistently(string comment, LockExtent lockExtent = LockExtent.All);

        /// <summary>
        /// Locks this document persistently.
        /// </summary>
        /// <param name="comment">Comment that will be associated with the lock. This comment will displayed in Windows client.</param>
        /// <param name="lockExtent">Optional. A <b>LockExtent</b> flag specifying what should be persistently locked.</param>
        /// <returns>An object representing the persistent lock.  If this lock needs to be maintained, you must 
        /// retain the ID of the lock returned.</returns>
        IPersistentLock LockPersistentlyWithCheck(string comment, LockExtent lockExtent = LockExtent.All);

        /// <summary>
        /// Moves pages, so they leave this document and are inserted into the destination at
        /// destPageNum.
        /// </summary>
        void MovePagesTo(
            PageRange pageRange,
            IDocumentInfo destination,
            int destPageNum);

        void MovePagesTo(
                            PageSet pageSet,
                            IDocumentInfo destination,
                            int destPageNum);

        /// <summary>
        /// Reads only the given byte range of the electronic file; contentType receives its MIME
        /// type.
        /// </summary>
        ObnevioReadStream ReadEdoc(StreamRange byteRange, out string contentType);

        /// <summary>
        /// Populates an AlternateEdocHelper with AlternateEdocInfo objects corresponding to copies of the electronic
        /// document in different formats
        /// </summary>
        [Obsolete("please use GetAlternateEdocs()", false)]
        AlternateEdocReader GetAlternateEdocReader();

        /// <summary>
        /// Creates an alternate copy of the electronic file under the given name.
        /// </summary>
        AlternateEdoc CreateAlternateEdoc(string altEdocName);

        /// <summary>
        /// Returns a stream that the caller writes size bytes of content into. The overload that
        /// takes a Stream copies the content from it instead.
        /// </summary>
        Stream WriteEdoc(string contentType, long size);

        void WriteEdoc(string contentType, long size, Stream stream);

        /// <summary>
        /// Requests indexing of this document's content.
        /// </summary>
        void Index();

        TagWatermarkCollection GetTagWatermarks();

        /// <summary>
        /// Deletes the electronic document attached to a scanned document.
        /// </summary>
        void DeleteEdoc();

        /// <summary>
        /// Removes the alternate electronic file with the given name.
        /// </summary>
        void DeleteAlternateEdoc(string altEdocName);

        /// <summary>
        /// Populates a VersionHistoryInfo object with the entry number, version (in the case the document is not version
        /// controlled, the version will automatically be 1), creator, creation date, and comments.
        /// </summary>
        /// <returns>a VersionHistory object for this document</returns>
        VersionHistory GetVersionHistory(VersionStatisticsFlag versionStatisticsFlag = VersionStatisticsFlag.None);

        /// <summary>
        /// Returns the DocumentDifferenceReport from
        /// comparing two versions of a document.
        /// </summary>
        /// <param name="version1"></param>
        /// <param name="version2"></param>
        /// <returns></returns>
        DocumentDifferenceReport GetVersionDifferences(int version1, int version2);

        /// <summary>
        /// Compares one page between two versions, identified by page number or by a page id for
        /// each version.
        /// </summary>
        PageDifferenceReport GetVersionDifferences(
            int pageNumber,
            int version1,
            int version2);

        PageDifferenceReport GetVersionDifferences(
                    long pageId1,
                    long pageId2,
                    int version1,
                    int version2);

        /// <summary>
        /// Checks the stored content against its recorded checksums.
        /// </summary>
        DocumentChecksumReport VerifyChecksums();

        /// <summary>
        /// Version control flow: CheckOut, then make changes, then CheckIn, or use UndoCheckOut to
        /// drop the changes. Revert goes back to an earlier version number.
        /// </summary>
        void CheckOut();

        void CheckIn();

        void CheckIn(CheckInOptions options);

        void UndoCheckOut();

        void Revert(int version);

        void Revert(int version, RevertOptions options);

        /// <summary>
        /// Puts the document under version control; IsUnderVersionControl reports the state
        /// afterwards.
        /// </summary>
        void PutUnderVersionControl();

        /// <summary>
        /// Hides the base member so that it returns the mutable annotation interface.
        /// </summary>
        new System.Collections.Generic.ICollection<IAnnotationBase> GetAnnotations();

        new IPageInfo GetPageInfo(int pageNum);

        new IPageInfoReader GetPageInfos();

        new IPageInfoReader GetPageInfos(PageRange pageRange);

        new IPageInfoReader GetPageInfos(PageSet pageSet);

        /// <summary>
        /// Releases the lock this object holds on the document.
        /// </summary>
        void Unlock();
    }
}
