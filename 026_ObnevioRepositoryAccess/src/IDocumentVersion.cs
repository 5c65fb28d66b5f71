using Obnevio.RepositoryAccess.Upload;
using System;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents a a document version that has been loaded from the Obnevio Server.
    /// Read only.
    /// To change history version, you must first check out the document, and then use
    /// document.Checkin to place it into version control with version history.
    /// To remove a history version, please use <c>expungeToVersion</c> on the document info.
    /// </summary>
    public interface IDocumentVersion : IDocumentContents
    {
        /// <summary>
        /// Gets the session associated with this document version.
        /// </summary>
        ISession Session { get; }

        /// <summary>
        /// The document's associated entry id.
        /// </summary>
        int EntryId { get; }

        /// <summary>
        /// Gets the version number of the document.
        /// </summary>
        int Version { get; }

        /// <summary>
        /// True when properties such as Comment or labels have changed and Save has not yet been
        /// called.
        /// </summary>
        bool IsModified { get; }

        long ElecDocumentSize { get; }

        string Extension { get; }

        string MimeType { get; }

        DateTime ElecDocumentLastModifiedUtc { get; }

        /// <summary>
        /// Labels are managed through AddLabel, RemoveLabel and ClearLabels.
        /// </summary>
        ICollection<string> Labels { get; }

        /// <summary>
        /// Subjects of the signers on this version.
        /// </summary>
        ICollection<string> SignerSubjects { get; }

        /// <summary>
        /// Gets or sets the comment to be applied to this document.
        /// </summary>
        string Comment { get; set; }

        /// <summary>
        /// Gets the date the document revision was created, expressed in Local Time.
        /// </summary>
        DateTime CreateDate { get; }

        /// <summary>
        /// Gets the date the document revision was created, expressed in Utc Time.
        /// </summary>
        DateTime CreateDateUtc { get; }

        /// <summary>
        /// Gets the ObnevioSid of the account that created the document revision.
        /// </summary>
        MileVia.Security.Principal.LFSecurityIdentifier CreatorSid { get; }

        /// <summary>
        /// Gets the account in Obnevio that created the document.
        /// </summary>
        string Creator { get; }

        /// <summary>
        /// Gets a bool indicating whether the document is currently checked in.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// True when this version's content has been expunged, so only its history record is left.
        /// </summary>
        bool IsExpunged { get; }

        /// <summary>
        /// Gets the name of the template of this document version.
        /// </summary>
        string TemplateName { get; }

        /// <summary>
        /// Summary of the changes this version made.
        /// </summary>
        DocumentDifferenceReport ChangeReport { get; }

        /// <summary>
        /// Gets the number of pages containing image data, available after GetStatistics has been called.
        /// </summary>
        int ImagePages { get; }

        /// <summary>
        /// Gets the number of pages containing text data. Available only after GetStatistics has been called.
        /// </summary>
        int TextPages { get; }

        /// <summary>
        /// Gets knumber of pages containing locations data. Available only after GetStatistics has been called.
        /// </summary>
        int LocationPages { get; }

        /// <summary>
        /// Gets the number of pages containing thumbnails data, available after GetStatistics was called.
        /// </summary>
        int ThumbnailPages { get; }

        /// <summary>
        /// onConflict decides what happens when the label already exists.
        /// </summary>
        void AddLabel(string label, LabelConflictStrategy onConflict);

        void AddLabel(string label);

        void RemoveLabel(string label);

        void ClearLabels();

        /// <summary>
        /// Deletes this specific document version from the repository.
        /// Unlinks the workflows for the document that is about to be deleted.
        /// </summary>
        /// <param name="note">a reason for this change</param>
        void Delete(string note);

        /// <summary>
        /// Reloads cached info for this document version
        /// </summary>
        void Refresh();

        /// <summary>
        /// Saves any changes made to this document version back to the server.
        /// </summary>
        void Save();

        /// <summary>
        /// Copies selected pages of the document to the destination document.  If this document version
        /// represents a non-head (historic) version, call GetLatestVersion to set this document
        /// version to the version 
        /// </summary>
        /// <param name="pageRange">The page range.</param>
        /// <param name="destination">The destination document.</param>
        /// <param name="destPageNum">The position to insert the pages into the destination document.</param>
        void CopyPagesTo(
            PageRange pageRange,
            IDocumentInfo destination,
            int destPageNum);

        /// <summary>
        /// Page copies from a historic version need GetLatestVersion first. copyAnnotations chooses
        /// whether annotations come along with the pages.
        /// </summary>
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
        /// Copies this version as a new document and returns the new entry id. options control name
        /// collisions, and targetVol chooses the volume.
        /// </summary>
        int CopyTo(
            IFolderInfo parent,
            string name,
            EntryNameOption options);

        int CopyTo(
            IFolderInfo parent,
            string name,
            string targetVol,
            EntryNameOption options);

        /// <summary>
        /// Copies the document to the specified volume and path, and places it under version
        /// control.  The version number is incremented.
        /// </summary>
        /// <param name="newPath">The new path.</param>
        /// <param name="targetVol">The target vol.</param>
        /// <param name="realPath">The real path.</param>
        /// <param name="options">The options.</param>
        /// <returns>real path to the copied document</returns>
        int CopyTo(
            string newPath,
            string targetVol,
            out string realPath,
            EntryNameOption options);

        /// <summary>
        /// Gets the specified field information for this document.
        /// </summary>
        /// <param name="fieldName">The field's name.  If null, the field assigned to
        /// this document's object name will be retrieved.</param>
        /// <returns></returns>
        FieldInfo GetFieldInfo(string fieldName);

        /// <summary>
        /// Returns the geographic tag data for this version.
        /// </summary>
        EntryGeography GetGeographyData();

        /// <summary>
        /// Reads only the requested byte range of this version's electronic file.
        /// </summary>
        ObnevioReadStream ReadEdoc(StreamRange byteRange, out string contentType);

        /// <summary>
        /// Hides the base member so that it returns the interface types used by this version.
        /// </summary>
        new System.Collections.Generic.ICollection<IAnnotationBase> GetAnnotations();

        new IPageInfo GetPageInfo(int pageNum);

        new IPageInfoReader GetPageInfos();

        new IPageInfoReader GetPageInfos(PageRange pageRange);

        new IPageInfoReader GetPageInfos(PageSet pageSet);

        /// <summary>
        /// Returns one field value by name; GetFieldValues returns all the values together.
        /// </summary>
        object GetFieldValue(string fieldName);

        FieldValueCollection GetFieldValues();
    }
}
