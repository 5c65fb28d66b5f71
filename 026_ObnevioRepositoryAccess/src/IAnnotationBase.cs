using Obnevio.RepositoryAccess.Upload;
using MileVia.Security.Principal;
using System;
using System.Runtime.Serialization;
using System.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// An interface for the Annotation object in LF EWSDK.
    /// </summary>
    public interface IAnnotationBase : IObnevioObject
    {
        /// <summary>
        /// Gets the document entry Id.
        /// </summary>
        int EntryId { get; }

        /// <summary>
        /// Gets the document version number.
        /// </summary>
        int Version { get; }

        /// <summary>
        /// Gets whether this annotation is read-only.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Gets the type of annotation.
        /// </summary>
        AnnotationType AnnotationType { get; }

        /// <summary>
        /// Gets the Obnevio page ID.
        /// </summary>
        long PageId { get; }

        /// <summary>
        /// Gets the page number.
        /// </summary>
        int PageNumber { get; }

        /// <summary>
        /// Gets the annotation unique ID.
        /// </summary>
        int ItemId { get; }

        /// <summary>
        /// Gets the creator.
        /// </summary>
        LFSecurityIdentifier LFCreator { get; }

        /// <summary>
        /// Gets the creator.
        /// </summary>
        SecurityIdentifier Creator { get; }

        /// <summary>
        /// Gets the create date.
        /// </summary>
        DateTime Created { get; }

        /// <summary>
        /// Gets the create date, but in Utc form.
        /// </summary>
        DateTime CreatedUtc { get; }

        /// <summary>
        /// Gets the last modified date.
        /// </summary>
        DateTime LastModified { get; }

        /// <summary>
        /// Gets the last modified date, but in Utc form.
        /// </summary>
        DateTime LastModifiedUtc { get; }

        /// <summary>
        /// Gets or sets whether this annotation cannot be deleted.
        /// </summary>
        bool IsProtected { get; set; }

        /// <summary>
        /// Gets or sets whether this annotation is private.
        /// </summary>
        bool IsPrivate { get; set; }

        /// <summary>
        /// Gets or Sets AnnotationVisibility.
        /// </summary>
        AnnotationVisibility Visibility { get; set; }

        /// <summary>
        /// Gets or sets user comment.
        /// </summary>
        string Comment { get; set; }

        /// <summary>
        /// Gets or sets custom data.
        /// </summary>
        string CustomData { get; set; }

        /// <summary>
        /// Gets or sets a number that determines whether this annotation is in the back or in the front, relative to other
        /// annotations.
        /// </summary>
        int ZOrder { get; set; }

        /// <summary>
        /// Gets or sets the Id of the annotation reason the annotation is saved with.
        /// </summary>
        int ReasonId { get; set; }

        /// <summary>
        /// Gets or sets a value defining the access control type to apply to this annotation.
        /// </summary>
        AnnotationAccessControlType AccessType { get; set; }

        /// <summary>
        /// Populates a <see langword="SerializationInfo"/> object with the data necessary to deserialize the annotation object.
        /// </summary>
        /// <param name="info">The <see langword="SerilazationInfo"/> to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        void GetObjectData(SerializationInfo info, StreamingContext context);

        /// <summary>
        /// Deletes this annotation from Obnevio.
        /// </summary>
        void Delete();

        /// <summary>
        /// Moves the annotation to the target page.
        /// </summary>
        /// <param name="targetPage">The target page.</param>
        void MoveAnnotationTo(PageInfo targetPage);

        /// <summary>
        /// Assigned the lock token that acts as a license to modify a locked Obnevio object.
        /// </summary>
        /// <param name="lockToken">The token returned from acquiring a lock.</param>
        void ImbueLock(string lockToken);
    }
}
